/*
 * Fills in the Massachusetts partnership return by drawing text and check marks over blank form
 * pages loaded from embedded PDF resources, and prepares Colorado partner data for a second
 * generator. GenerateMA imports every template page once and opens one Document on the caller's
 * stream. It then always emits the cover page, adds ten form pages and up to two schedule pages
 * when the return object is present, and adds three pages for each K-1 record. Field positions
 * come from named LocationX/LocationY keys. GenerateCO reads the flagged members from the
 * database, adds them as partners and hands the result to another GenerateCO overload.
 */
#region using

using System;
using System.Data;
using System.Collections;
using JalmeTro.ClubAccounting;

using com.lowagie.text;
using com.lowagie.text.pdf;

#endregion using


namespace JalmeTro.ClubAccounting.TaxPrinter2012StatePDF
{
	public partial class PDFGenerator
	{
		#region methodsCurrent
		// Current.

        public void GenerateMA(ReportTaxPrinter2012.CF3MA iF3, ArrayList K1s, ref java.io.ByteArrayOutputStream os)
        {
            // UseGridsForMA picks the "_grids" resource variants, but only for the form3 and K-1
            // templates; the cover and both schedule templates below always come from the same
            // resources.
            PdfReader readerForm3 = new PdfReader(GetSByteFromResource(UseGridsForMA ? "IRSForms.MA.e_form3_grids.pdf" : "IRSForms.MA.e_form3.pdf"));
            PdfReader readerK1 = new PdfReader(GetSByteFromResource(UseGridsForMA ? "IRSForms.MA.e_k1_grids.pdf" : "IRSForms.MA.e_k1.pdf"));
            // Each of these templates is imported from its first page only, so any further pages
            // in those resources never reach the output.
            PdfReader readerMA = new PdfReader(GetSByteFromResource("IRSForms.MA.irs_ma.pdf"));
            PdfReader readerMAApp_A = new PdfReader(GetSByteFromResource("IRSForms.MA.app_A.pdf"));
            PdfReader readerMAApp_B = new PdfReader(GetSByteFromResource("IRSForms.MA.app_B.pdf"));

            // The Document takes its initial size from page 1 of the chosen form3 template, so the
            // cover page is laid out at that size even though it comes from a different resource.
            Document document = new Document(readerForm3.getPageSizeWithRotation(1));

            //Create the writer object using the doc object 
            //and file stream object of the pdf file. 
            PdfWriter writer = PdfWriter.getInstance(document, os);
            // The writer must be attached before open(), and pages can only be imported and drawn
            // once the document is open, so this order is required.
            document.open();
            // This single direct-content layer is reused for every page: whatever is drawn goes
            // onto whichever page the most recent newPage() made current.
            PdfContentByte cb = writer.getDirectContent();

            //Set the page size of the document to the 
            //dimensions of the first page in the document Index 1 
            document.setPageSize(readerForm3.getPageSizeWithRotation(1));

            //Get the first page in the existing form3 document 
            PdfImportedPage page1form3 = writer.getImportedPage(readerForm3, 1);

            //Get the second page in the existing form3 document
            PdfImportedPage page2form3 = writer.getImportedPage(readerForm3, 2);

            //Get the third page in the existing form3 document
            PdfImportedPage page3form3 = writer.getImportedPage(readerForm3, 3);

            //Get the fourth page in the existing form3 document
            PdfImportedPage page4form3 = writer.getImportedPage(readerForm3, 4);

            //Get the fifth page in the existing form3 document
            PdfImportedPage page5form3 = writer.getImportedPage(readerForm3, 5);

            //Get the sixth page in the existing form3 document
            PdfImportedPage page6form3 = writer.getImportedPage(readerForm3, 6);

            //Get the seventh page in the existing form3 document
            PdfImportedPage page7form3 = writer.getImportedPage(readerForm3, 7);

            //Get the eighth page in the existing form3 document
            PdfImportedPage page8form3 = writer.getImportedPage(readerForm3, 8);

            //Get the ninth page in the existing form3 document
            PdfImportedPage page9form3 = writer.getImportedPage(readerForm3, 9);

            //Get the tenth page in the existing form3 document
            PdfImportedPage page10form3 = writer.getImportedPage(readerForm3, 10);

            //Get the first page in the existing K1 document 
            PdfImportedPage page1k1form3 = writer.getImportedPage(readerK1, 1);

            //Get the second page in the existing K1 document
            PdfImportedPage page2k1form3 = writer.getImportedPage(readerK1, 2);

            //Get the third page in the existing K1 document
            PdfImportedPage page3k1form3 = writer.getImportedPage(readerK1, 3);

            // These three single-page templates are the cover (placed first) and the two optional
            // schedules added after page 10.
            PdfImportedPage pageMA = writer.getImportedPage(readerMA, 1);
            PdfImportedPage pageMAApp_A = writer.getImportedPage(readerMAApp_A, 1);
            PdfImportedPage pageMAApp_B = writer.getImportedPage(readerMAApp_B, 1);

            //---------------------------------> DRAW FONTS <---------------------

            BaseFont bfBold = BaseFont.createFont(BaseFont.COURIER_BOLD, BaseFont.CP1252, false);
            BaseFont bf = BaseFont.createFont(BaseFont.COURIER, BaseFont.CP1252, false);
            // Every field on the form and K-1 pages is drawn in this Helvetica Bold face; the
            // schedule pages also use it, at a smaller size.
            BaseFont bfHelveticaBold = BaseFont.createFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, false);

            // page 1
            document.newPage();
            // The cover page is always the first output page, even when iF3 is null and K1s is
            // empty; the identity matrix places the template unscaled at the origin.
            cb.addTemplate(pageMA, 1f, 0, 0, 1f, 0, 0);

            //Load these CSVs here
            LoadLocations("ma");

            // A null iF3 skips the ten form pages and both schedules, but the K-1 loop below still
            // runs, so the output can hold just the cover and the K-1 pages.
            if (iF3 != null)
            {
                // Every form page follows the same order: start a page, stamp its template, open a
                // text block, add the optional draft overlay, set the font, draw the fields, close
                // the block.
                document.newPage();
                cb.addTemplate(page1form3, 1f, 0, 0, 1f, 0, 0);
                cb.beginText();

                // When IsDraftMA is set, each form3 and K-1 page gets the draft overlay; the
                // schedule pages never receive it.
                if (IsDraftMA)
                    ShowDraftText(ref cb);

                // The font is set after the draft overlay, so all fields on the page are drawn in
                // Helvetica Bold 12, whatever the overlay used.
                cb.setFontAndSize(bfHelveticaBold, 12);
                // "2012".Substring(2) yields "12", so this draws "MA1200711248". Each later page
                // differs only in the eight-character suffix.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2012".Substring(2) + "00711248", LocationX("p1_bar_code_text"), LocationY("p1_bar_code_text"), 0);
                // The stamp reads DateTime.Now separately on every page and uses the current
                // culture's short formats, so pages produced across a minute boundary can show
                // different times.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), LocationX("p1_date_time"), LocationY("p1_date_time"), 0);
                // MMddyyyy gives eight digits with no separators; a start date of 1 March 2012 is
                // drawn as "03012012".
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.StartDate.ToString("MMddyyyy"), LocationX("p1_start_date"), LocationY("p1_start_date"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.EndDate.ToString("MMddyyyy"), LocationX("p1_end_date"), LocationY("p1_end_date"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_name, LocationX("p1_club_name"), LocationY("p1_club_name"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p1_club_ein"), LocationY("p1_club_ein"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_address, LocationX("p1_club_address"), LocationY("p1_club_address"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_city, LocationX("p1_club_city"), LocationY("p1_club_city"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_state, LocationX("p1_club_state"), LocationY("p1_club_state"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_zip, LocationX("p1_club_zip"), LocationY("p1_club_zip"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_date, LocationX("p1_club_date"), LocationY("p1_club_date"), 0);
                // Right alignment makes the text end at the location point, so amounts of any
                // length line up on their right edge; only this call passes true to chopCents.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.gross_income, true), LocationX("p1_gross_income"), LocationY("p1_gross_income"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Investment Club", LocationX("p1_investment_club"), LocationY("p1_investment_club"), 0);
                // These two fixed strings are drawn on every return, whatever the club data holds.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "1", LocationX("p1_percentage_1"), LocationY("p1_percentage_1"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "000000", LocationX("p1_percentage_2"), LocationY("p1_percentage_2"), 0);
                // Concatenating with "" converts the numeric partner count to a string for
                // showTextAligned.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.num_of_partners + "", LocationX("p1_num_of_partners"), LocationY("p1_num_of_partners"), 0);
                cb.endText();

                // checkmarks page 1
                if (iF3.c1_1)
                    setCross(cb, LocationX("p1_c1_1"), LocationY("p1_c1_1"));
                // Each c1_ flag is tested on its own, so any combination of these boxes can be
                // marked, including none.
                if (iF3.c1_2)
                    setCross(cb, LocationX("p1_c1_2"), LocationY("p1_c1_2"));
                if (iF3.c1_3)
                    setCross(cb, LocationX("p1_c1_3"), LocationY("p1_c1_3"));
                if (iF3.c1_4)
                    setCross(cb, LocationX("p1_c1_4"), LocationY("p1_c1_4"));
                if (iF3.c1_5)
                    setCross(cb, LocationX("p1_c1_5"), LocationY("p1_c1_5"));
                if (iF3.c1_6)
                    setCross(cb, LocationX("p1_c1_6"), LocationY("p1_c1_6"));
                if (iF3.c1_7)
                    setCross(cb, LocationX("p1_c1_7"), LocationY("p1_c1_7"));
                if (iF3.c1_8)
                    setCross(cb, LocationX("p1_c1_8"), LocationY("p1_c1_8"));
                if (iF3.c1_9)
                    setCross(cb, LocationX("p1_c1_9"), LocationY("p1_c1_9"));
                if (iF3.c1_10)
                    setCross(cb, LocationX("p1_c1_10"), LocationY("p1_c1_10"));
                if (iF3.c1_12)
                    setCross(cb, LocationX("p1_c1_12"), LocationY("p1_c1_12"));

                // The partnership box is marked on every return, with no condition.
                setCross(cb, LocationX("p1_c_partnership"), LocationY("p1_c_partnership"));

                // page 2
                document.newPage();
                // Page 2 carries only the barcode text, the time stamp, the EIN and the audit
                // answer.
                cb.addTemplate(page2form3, 1f, 0, 0, 1f, 0, 0);
                cb.beginText();

                if (IsDraftMA)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bfHelveticaBold, 12);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2012".Substring(2) + "00721248", LocationX("p2_bar_code_text"), LocationY("p2_bar_code_text"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), LocationX("p2_date_time"), LocationY("p2_date_time"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p2_club_ein"), LocationY("p2_club_ein"), 0);

                // Exactly one audit box is marked: "yes" when audit is true, otherwise "no".
                if (iF3.audit)
                {
                    setCross(cb, LocationX("p2_c_audit_yes"), LocationY("p2_c_audit_yes"));
                }
                else
                {
                    setCross(cb, LocationX("p2_c_audit_no"), LocationY("p2_c_audit_no"));
                }
                cb.endText();

                // page 3
                document.newPage();
                cb.addTemplate(page3form3, 1f, 0, 0, 1f, 0, 0);
                cb.beginText();

                if (IsDraftMA)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bfHelveticaBold, 12);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2012".Substring(2) + "00731248", LocationX("p3_bar_code_text"), LocationY("p3_bar_code_text"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), LocationX("p3_date_time"), LocationY("p3_date_time"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p3_club_ein"), LocationY("p3_club_ein"), 0);
                // Lines f15 through f22 go through chopCents with false and are drawn
                // right-aligned; an empty value simply leaves the field blank.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f15, false), LocationX("p3_f15"), LocationY("p3_f15"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f16, false), LocationX("p3_f16"), LocationY("p3_f16"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f17, false), LocationX("p3_f17"), LocationY("p3_f17"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f18, false), LocationX("p3_f18"), LocationY("p3_f18"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f19, false), LocationX("p3_f19"), LocationY("p3_f19"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f22, false), LocationX("p3_f22"), LocationY("p3_f22"), 0);
                // The minus sign is added only when the negative flag is set and the amount is
                // non-empty. With c23_neg true and f23 "250.00", the text is "-" followed by
                // chopCents' output; with f23 empty, no lone "-" appears.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (iF3.c23_neg && iF3.f23.Length > 0 ? "-":"") + chopCents(iF3.f23, false), LocationX("p3_f23"), LocationY("p3_f23"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (iF3.c26_neg && iF3.f26.Length > 0 ? "-":"") + chopCents(iF3.f26, false), LocationX("p3_f26"), LocationY("p3_f26"), 0);
                cb.endText();

                // page 4
                document.newPage();
                cb.addTemplate(page4form3, 1f, 0, 0, 1f, 0, 0);
                cb.beginText();

                if (IsDraftMA)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bfHelveticaBold, 12);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2012".Substring(2) + "00741248", LocationX("p4_bar_code_text"), LocationY("p4_bar_code_text"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), LocationX("p4_date_time"), LocationY("p4_date_time"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p4_club_ein"), LocationY("p4_club_ein"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_name, LocationX("p4_club_name"), LocationY("p4_club_name"), 0);
                cb.endText();

                // page 5
                document.newPage();
                cb.addTemplate(page5form3, 1f, 0, 0, 1f, 0, 0);
                cb.beginText();

                if (IsDraftMA)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bfHelveticaBold, 12);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2012".Substring(2) + "00751248", LocationX("p5_bar_code_text"), LocationY("p5_bar_code_text"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), LocationX("p5_date_time"), LocationY("p5_date_time"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p5_club_ein"), LocationY("p5_club_ein"), 0);

                // The cancelled-debt box is marked on every return, with no condition on the data.
                setCross(cb, LocationX("p5_cancelled_debt"), LocationY("p5_cancelled_debt"));
                cb.endText();

                // page 6
                document.newPage();
                cb.addTemplate(page6form3, 1f, 0, 0, 1f, 0, 0);
                cb.beginText();

                if (IsDraftMA)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bfHelveticaBold, 12);
                // From page 6 onward the barcode suffix changes from the "00" series to the "US"
                // series; here the text becomes "MA12US711248".
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2012".Substring(2) + "US711248", LocationX("p6_bar_code_text"), LocationY("p6_bar_code_text"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), LocationX("p6_date_time"), LocationY("p6_date_time"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p6_club_ein"), LocationY("p6_club_ein"), 0);
                cb.endText();

                // page 7
                document.newPage();
                cb.addTemplate(page7form3, 1f, 0, 0, 1f, 0, 0);
                cb.beginText();

                if (IsDraftMA)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bfHelveticaBold, 12);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2012".Substring(2) + "US721248", LocationX("p7_bar_code_text"), LocationY("p7_bar_code_text"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), LocationX("p7_date_time"), LocationY("p7_date_time"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p7_club_ein"), LocationY("p7_club_ein"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_name, LocationX("p7_club_name"), LocationY("p7_club_name"), 0);

                // Entity type 2, 3 and 4 mark the limited, LLC and LLP boxes. Any other value,
                // including 1 or 0, falls through to the general box, so exactly one box is
                // marked.
                if (iF3.type == 2)
                {
                    setCross(cb, LocationX("p7_limited"), LocationY("p7_limited"));
                }
                else if (iF3.type == 3)
                {
                    setCross(cb, LocationX("p7_llc"), LocationY("p7_llc"));
                }
                else if (iF3.type == 4)
                {
                    setCross(cb, LocationX("p7_llp"), LocationY("p7_llp"));
                }
                else
                {
                    setCross(cb, LocationX("p7_general"), LocationY("p7_general"));
                }

                // These six "no" boxes are marked unconditionally; nothing on iF3 can switch them
                // to "yes".
                setCross(cb, LocationX("p7_c32_no"), LocationY("p7_c32_no"));
                setCross(cb, LocationX("p7_c33_no"), LocationY("p7_c33_no"));
                setCross(cb, LocationX("p7_c34_no"), LocationY("p7_c34_no"));
                setCross(cb, LocationX("p7_c35_no"), LocationY("p7_c35_no"));
                setCross(cb, LocationX("p7_c36_no"), LocationY("p7_c36_no"));
                setCross(cb, LocationX("p7_c37_no"), LocationY("p7_c37_no"));

                // The fed_ values are drawn as stored, without chopCents, so their formatting
                // depends entirely on what the return object holds.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_42, LocationX("p7_f42"), LocationY("p7_f42"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_43a, LocationX("p7_f43a"), LocationY("p7_f43a"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_43b, LocationX("p7_f43b"), LocationY("p7_f43b"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_45, LocationX("p7_f45"), LocationY("p7_f45"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_46a, LocationX("p7_f46a"), LocationY("p7_f46a"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_48, LocationX("p7_f48"), LocationY("p7_f48"), 0);

                cb.endText();

                // page 8
                document.newPage();
                cb.addTemplate(page8form3, 1f, 0, 0, 1f, 0, 0);
                cb.beginText();
                
                if (IsDraftMA)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bfHelveticaBold, 12);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2012".Substring(2) + "US731248", LocationX("p8_bar_code_text"), LocationY("p8_bar_code_text"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), LocationX("p8_date_time"), LocationY("p8_date_time"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p8_club_ein"), LocationY("p8_club_ein"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_50d, LocationX("p8_f50d"), LocationY("p8_f50d"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_51c, LocationX("p8_f51c"), LocationY("p8_f51c"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_52a, LocationX("p8_f52a"), LocationY("p8_f52a"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_52b, LocationX("p8_f52b"), LocationY("p8_f52b"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_53a, LocationX("p8_f53a"), LocationY("p8_f53a"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_53b, LocationX("p8_f53b"), LocationY("p8_f53b"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_54, LocationX("p8_f54"), LocationY("p8_f54"), 0);
                if (iF3.type == 2 || iF3.type == 3 || iF3.type == 4)
                {
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_54, LocationX("p8_f55b_2"), LocationY("p8_f55b_2"), 0);
                }
                else
                {
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_54, LocationX("p8_f55a_2"), LocationY("p8_f55a_2"), 0);
                }
                cb.endText();

                // page 9
                document.newPage();
                cb.addTemplate(page9form3, 1f, 0, 0, 1f, 0, 0);
                cb.beginText();
                
                if (IsDraftMA)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bfHelveticaBold, 12);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2012".Substring(2) + "US741248", LocationX("p9_bar_code_text"), LocationY("p9_bar_code_text"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), LocationX("p9_date_time"), LocationY("p9_date_time"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p9_club_ein"), LocationY("p9_club_ein"), 0);

                cb.endText();

                // page 10
                document.newPage();
                cb.addTemplate(page10form3, 1f, 0, 0, 1f, 0, 0);
                cb.beginText();
                
                if (IsDraftMA)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bfHelveticaBold, 12);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2012".Substring(2) + "US751248", LocationX("p10_bar_code_text"), LocationY("p10_bar_code_text"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), LocationX("p10_date_time"), LocationY("p10_date_time"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p10_club_ein"), LocationY("p10_club_ein"), 0);

                cb.endText();

                // Schedule A is added only when f17 is non-empty. It goes after page 10 and before
                // any K-1 pages, and it has no draft overlay.
                if (iF3.f17.Length > 0)
                {
                    // Schedule A - 2K-1
                    document.newPage();
                    cb.addTemplate(pageMAApp_A, 1f, 0, 0, 1f, 0, 0);
                    cb.beginText();
                    // The schedule pages use 9-point text at fixed coordinates (x 120 for the
                    // name, x 400 for the EIN, both at y 697) instead of the location table.
                    cb.setFontAndSize(bfHelveticaBold, 9);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_name, 120, 697, 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, 400, 697, 0);
                    cb.endText();
                }

                // Schedule B follows the same rule, keyed on f18; when both lines are filled, A
                // comes before B.
                if (iF3.f18.Length > 0)
                {
                    // Schedule B - 2K-1T
                    document.newPage();
                    cb.addTemplate(pageMAApp_B, 1f, 0, 0, 1f, 0, 0);
                    cb.beginText();
                    cb.setFontAndSize(bfHelveticaBold, 9);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_name, 120, 697, 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, 400, 697, 0);
                    cb.endText();
                }
            } // if F3 not null

            // page 3k1
            foreach (ReportTaxPrinter2012.CK1_MA K1 in K1s)
            {
                // Each K-1 record adds three pages, so five records give fifteen pages. The
                // foreach casts every ArrayList element to CK1_MA, so an element of another type
                // throws InvalidCastException.
                document.newPage();
                cb.addTemplate(page1k1form3, 1f, 0, 0, 1f, 0, 0);
                cb.beginText();
                
                if (IsDraftMA)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bfHelveticaBold, 12);
                // With the year prefix this draws "MA123K111248"; the second and third K-1 pages
                // use the 3K12 and 3K13 suffixes.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2012".Substring(2) + "3K111248", LocationX("k1p1_bar_code_text"), LocationY("k1p1_bar_code_text"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), LocationX("k1p1_date_time"), LocationY("k1p1_date_time"), 0);
                // The K-1 dates come from each record, not from iF3, which is why this loop still
                // works when iF3 is null.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.StartDate.ToString("MMddyyyy"), LocationX("k1p1_start_date"), LocationY("k1p1_start_date"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.EndDate.ToString("MMddyyyy"), LocationX("k1p1_end_date"), LocationY("k1p1_end_date"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.name, LocationX("k1p1_name"), LocationY("k1p1_name"), 0);
                // The SSN goes through CUtils.formatSSN on each of the three K-1 pages, so all
                // three show the same formatted text.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(K1.ssn), LocationX("k1p1_ssn"), LocationY("k1p1_ssn"), 0);
                // Addresses longer than 25 characters are cut to their first 25; a 30-character
                // address loses its last 5 characters, and shorter ones pass through unchanged.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.address.Length <= 25 ? K1.address: K1.address.Substring(0, 25), LocationX("k1p1_address"), LocationY("k1p1_address"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.city, LocationX("k1p1_city"), LocationY("k1p1_city"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.state, LocationX("k1p1_state"), LocationY("k1p1_state"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.zip, LocationX("k1p1_zip"), LocationY("k1p1_zip"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_name, LocationX("k1p1_club_name"), LocationY("k1p1_club_name"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_ein, LocationX("k1p1_club_ein"), LocationY("k1p1_club_ein"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_address, LocationX("k1p1_club_address"), LocationY("k1p1_club_address"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_city, LocationX("k1p1_club_city"), LocationY("k1p1_club_city"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_state, LocationX("k1p1_club_state"), LocationY("k1p1_club_state"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_zip, LocationX("k1p1_club_zip"), LocationY("k1p1_club_zip"), 0);

                cb.endText();

                // As on the form's first page, each of the four flags marks its own box on its
                // own.
                if (K1.c1_1)
                    setCross(cb, LocationX("k1p1_c1_1"), LocationY("k1p1_c1_1"));
                if (K1.c1_2)
                    setCross(cb, LocationX("k1p1_c1_2"), LocationY("k1p1_c1_2"));
                if (K1.c1_3)
                    setCross(cb, LocationX("k1p1_c1_3"), LocationY("k1p1_c1_3"));
                if (K1.c1_4)
                    setCross(cb, LocationX("k1p1_c1_4"), LocationY("k1p1_c1_4"));

                // page 3k2
                document.newPage();
                cb.addTemplate(page2k1form3, 1f, 0, 0, 1f, 0, 0);

                cb.beginText();
                
                if (IsDraftMA)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bfHelveticaBold, 12);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2012".Substring(2) + "3K121248", LocationX("k1p2_bar_code_text"), LocationY("k1p2_bar_code_text"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), LocationX("k1p2_date_time"), LocationY("k1p2_date_time"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(K1.ssn), LocationX("k1p2_ssn"), LocationY("k1p2_ssn"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.f8, LocationX("k1p1_f8"), LocationY("k1p1_f8"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.f9, LocationX("k1p1_f9"), LocationY("k1p1_f9"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.f10, LocationX("k1p1_f10"), LocationY("k1p1_f10"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.f11, LocationX("k1p1_f11"), LocationY("k1p1_f11"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.f14, LocationX("k1p2_f14"), LocationY("k1p2_f14"), 0);

                // Here a set sign flag always adds "-", with no length check. If c15 is true and
                // f15 is empty, a lone "-" is drawn.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (K1.c15 ? "-":"") + K1.f15, LocationX("k1p2_f15"), LocationY("k1p2_f15"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (K1.c18 ? "-":"") + K1.f18, LocationX("k1p2_f18"), LocationY("k1p2_f18"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (K1.c25 ? "-":"") + K1.f25, LocationX("k1p2_f25"), LocationY("k1p2_f25"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (K1.c26 ? "-":"") + K1.f26, LocationX("k1p2_f26"), LocationY("k1p2_f26"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (K1.c27 ? "-":"") + K1.f27, LocationX("k1p2_f27"), LocationY("k1p2_f27"), 0);
                // f28 and f29 have no sign flag, so they are drawn exactly as stored.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.f28, LocationX("k1p2_f28"), LocationY("k1p2_f28"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.f29, LocationX("k1p2_f29"), LocationY("k1p2_f29"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (K1.c30 ? "-":"") + K1.f30, LocationX("k1p2_f30"), LocationY("k1p2_f30"), 0);
                cb.endText();

                // page 3k3
                document.newPage();
                cb.addTemplate(page3k1form3, 1f, 0, 0, 1f, 0, 0);

                cb.beginText();
                
                if (IsDraftMA)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bfHelveticaBold, 12);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2012".Substring(2) + "3K131248", LocationX("k1p3_bar_code_text"), LocationY("k1p3_bar_code_text"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString() + "  " + System.DateTime.Now.ToShortTimeString(), LocationX("k1p3_date_time"), LocationY("k1p3_date_time"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(K1.ssn), LocationX("k1p3_ssn"), LocationY("k1p3_ssn"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.f31_1, LocationX("k1p2_f31_1"), LocationY("k1p2_f31_1"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.f31_2, LocationX("k1p2_f31_2"), LocationY("k1p2_f31_2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.f31_3, LocationX("k1p2_f31_3"), LocationY("k1p2_f31_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.f31_4, LocationX("k1p2_f31_4"), LocationY("k1p2_f31_4"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.f32_1, LocationX("k1p2_f32_1"), LocationY("k1p2_f32_1"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.f32_2, LocationX("k1p2_f32_2"), LocationY("k1p2_f32_2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.f32_3, LocationX("k1p2_f32_3"), LocationY("k1p2_f32_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.f32_4, LocationX("k1p2_f32_4"), LocationY("k1p2_f32_4"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.f33_1, LocationX("k1p2_f33_1"), LocationY("k1p2_f33_1"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.f33_2, LocationX("k1p2_f33_2"), LocationY("k1p2_f33_2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.f33_3, LocationX("k1p2_f33_3"), LocationY("k1p2_f33_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.f33_4, LocationX("k1p2_f33_4"), LocationY("k1p2_f33_4"), 0);
                cb.endText();
            }

            // Closing the document completes the PDF in os. The stream is passed by ref but is not
            // reassigned here, so the caller's buffer holds the finished bytes.
            document.close();
        }

        /// <summary>
        /// Builds the Colorado form object, adds one partner for each member listed in
        /// ICA_TAX12_CO_K1 for this club, and passes the filled object to the other GenerateCO
        /// overload to write the PDF.
        /// </summary>
        public void GenerateCO(ref java.io.ByteArrayOutputStream os)
        {
            // The report object is built from the current club and supplies both the form header
            // and the per-member records used in the loop below.
            ReportTaxPrinter2012 RptTaxPrinter2012 = new ReportTaxPrinter2012(club);
            ReportTaxPrinter2012.C106CO f106CO = RptTaxPrinter2012.get106_CO();

            // get the members flagged for CO K-1 
            IDbCommand dbcmd = club.DB.Cmd(
                "select tco2_member " +
                "  from " + club.DB.Prefix + "ICA_TAX12_CO_K1 " +
                "  where tco2_club = @club"
             );
            // The club ID is bound as a parameter rather than concatenated; only the table prefix
            // is built into the SQL text.
            club.DB.Param(dbcmd, "@club", club.ID);
            ArrayList mems = new ArrayList();
            // All member IDs are collected before any per-member lookup, so the reader is disposed
            // before get106record_CO runs. The query has no ORDER BY, so partners are added in
            // whatever order the database returns rows.
            using (IDataReader drd = dbcmd.ExecuteReader())
            {
                while (drd.Read())
                {
                    // The unboxing cast requires the column to come back as a 32-bit int; any
                    // other numeric type throws InvalidCastException.
                    mems.Add((int)drd["tco2_member"]);
                }
            }
            // loop through and add each member as a partner
            foreach (int mem in mems)
            {
                // A member listed twice in the table is looked up and added twice; with no rows,
                // no partners are added and the PDF is still written.
                ReportTaxPrinter2012.C106record_CO rec = RptTaxPrinter2012.get106record_CO(mem);
                f106CO.addPartner(rec.name, rec.address1, rec.address2, rec.ssn, rec.percent, rec.memId);
            }
            // write a single PDF for all listed members combined
            GenerateCO(f106CO, ref os);
        }
		#endregion methodsCurrent

	} // class
} // namespace
