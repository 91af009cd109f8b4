/*
 * Fills a set of PDF forms embedded as resources under IRSForms.WI by stamping text and checkboxes
 * onto imported template pages, and writes the result into the caller's output stream. GenerateWI
 * loads a table of named coordinates first, then places each value with LocationX and LocationY
 * under a key named after the field. The return object supplies the leading pages and the
 * ArrayList of partner records supplies two pages per printed record. A single PdfContentByte
 * draws on whichever page newPage last started. The NJ overload here only wraps one member number
 * in a list and hands off to another GenerateNJ.
 */
using System;
using static JalmeTro.ClubAccounting.ReportTaxPrinter2012;
using com.lowagie.text;
using com.lowagie.text.pdf;
using java.io;

namespace JalmeTro.ClubAccounting.TaxPrinter2012StatePDF
{
    public partial class PDFGenerator
    {
        /// <summary>
        /// Builds the whole document in one pass. It reads six templates, opens a Document bound to
        /// os, adds the return pages when i1065 is non-null, then two partner pages for each record
        /// whose print flag is set, and finally closes the document. K1s must be non-null, and
        /// every element must be a CK1_WI or the foreach cast throws InvalidCastException.
        /// </summary>
        public void GenerateWI(C1065WI i1065, System.Collections.ArrayList K1s, ref ByteArrayOutputStream os)
        {
            // This must run before any LocationX or LocationY call. Every coordinate used below
            // comes from the table it loads under "wi", looked up by string key, so a misspelled
            // key here and in that table changes where a value lands.
            LoadLocations("wi");
            // Each reader parses the bytes of one embedded resource. Four pages are taken from
            // this form, two from the ip-032 form and one from each of the others; a resource with
            // fewer pages would make the getImportedPage calls below fail.
            PdfReader p_F3   = new PdfReader(GetSByteFromResource("IRSForms.WI.ip-030.pdf"));
            PdfReader p_K1   = new PdfReader(GetSByteFromResource("IRSForms.WI.ip-032.pdf"));
            PdfReader p_C1   = new PdfReader(GetSByteFromResource("IRSForms.WI.irs_wi.pdf"));
            PdfReader p_C2   = new PdfReader(GetSByteFromResource("IRSForms.WI.waiver_wi.pdf"));
            PdfReader p_EFT  = new PdfReader(GetSByteFromResource("IRSForms.WI.eft-102f.pdf"));
            PdfReader p_Att  = new PdfReader(GetSByteFromResource("IRSForms.WI.attachment.pdf"));

            //we need the measurements of the 1065, since the doc starts with it
            Document document = new Document(p_F3.getPageSizeWithRotation(1));

            //Create a writer that listens to the doc and writes to Stream
            PdfWriter writer = PdfWriter.getInstance(document, os);

            // The document opens with the first p_F3 page size taken from the constructor; real
            // pages only appear through the newPage calls below, each followed by a template and
            // its text.
            document.open();//recommended 
            // This one content object is shared by every page. After each newPage it draws on the
            // new page, so a page's template and text must all be written between its newPage and
            // the next one.
            PdfContentByte cb = writer.getDirectContent();

            //IMPORTS
            PdfImportedPage page1 = writer.getImportedPage(p_F3, 1);
            // Each template page is imported once and can be stamped any number of times with
            // addTemplate, which is how the two partner pages are reused for every printed record
            // without reading the form again.
            PdfImportedPage page2 = writer.getImportedPage(p_F3, 2);
            PdfImportedPage page3 = writer.getImportedPage(p_F3, 3);
            PdfImportedPage page4 = writer.getImportedPage(p_F3, 4);

            PdfImportedPage page5 = writer.getImportedPage(p_K1, 1);
            PdfImportedPage page6 = writer.getImportedPage(p_K1, 2);

            PdfImportedPage page7 = writer.getImportedPage(p_C1, 1);
            PdfImportedPage page8 = writer.getImportedPage(p_C2, 1);
            PdfImportedPage pageEft = writer.getImportedPage(p_EFT, 1);
            PdfImportedPage page10 = writer.getImportedPage(p_Att, 1);

            // courierBold prints only the "ICC 1248" marker. helveticaBold prints all field
            // values.
            BaseFont courierBold = BaseFont.createFont(BaseFont.COURIER_BOLD, BaseFont.CP1252, false);
            BaseFont courier = BaseFont.createFont(BaseFont.COURIER, BaseFont.CP1252, false);
            BaseFont helveticaBold = BaseFont.createFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, false);

            // With no return object, none of the return pages are written and the output holds
            // only partner pages. Otherwise the order is fixed: waiver, EFT form, irs_wi form, the
            // four p_F3 pages, then the attachment page.
            if (i1065 != null)
            {
                document.newPage();
                // The six numbers form the identity matrix, so the template is placed unscaled and
                // unrotated at the page origin, the same result as the addTemplate(page, 0, 0)
                // calls used for later pages.
                cb.addTemplate(page8, 1, 0, 0, 1, 0, 0);

                //FEDERAL WAIVER
                cb.beginText();
                // The waiver page gets only the club's name and address in helveticaBold; no
                // marker and no draft text are drawn on it.
                cb.setFontAndSize(helveticaBold, 10);

                // ALIGN_LEFT makes the location the start of the text. The ToUpper calls need
                // non-null strings; a null club field throws NullReferenceException before
                // anything else is drawn on the page.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), LocationX("waiver_club_name"), LocationY("waiver_club_name"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_address.ToUpper(), LocationX("waiver_club_address"), LocationY("waiver_club_address"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_city.ToUpper(), LocationX("waiver_club_city"), LocationY("waiver_club_city"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_state.ToUpper(), LocationX("waiver_club_state"), LocationY("waiver_club_state"), 0);
                // The zip is uppercased on the waiver but printed as given on the first p_F3 page
                // and in the partner address lines.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_zip.ToUpper(), LocationX("waiver_club_zip"), LocationY("waiver_club_zip"), 0);
                
                cb.endText(); 

                // The EFT page and the irs_wi page that follows are stamped as templates only,
                // with no text over them.
                document.newPage();
                cb.addTemplate(pageEft, 1, 0, 0, 1, 0, 0);

                document.newPage();
                cb.addTemplate(page7, 1, 0, 0, 1, 0, 0);

                document.newPage();
                // The first p_F3 page takes the document's starting size, which the constructor
                // copied from this same form.
                cb.addTemplate(page1, 0, 0);

                cb.beginText();
                cb.setFontAndSize(courierBold, 10);
                // The marker uses courierBold at the "f3_CYVENO" position, and every page of p_F3
                // shares that key.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "ICC 1248", LocationX("f3_CYVENO"), LocationY("f3_CYVENO"), 0);

                // Draft text is drawn inside the open text block, right after the marker. This
                // happens on all four p_F3 pages and both partner pages, but never on the waiver,
                // EFT, irs_wi or attachment pages.
                if (IsDraftWI)
                {
                    ShowDraftText(ref cb);
                }
                
                // The font is set again after the marker and the draft text, so field values
                // always use helveticaBold whatever was active before.
                cb.setFontAndSize(helveticaBold, 10);

                //1-5
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), LocationX("f3_club_name"), LocationY("f3_club_name"), 0);
                // Here the EIN is printed exactly as stored; the header on the later pages passes
                // it through CUtils.formatEIN instead.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein, LocationX("f3_club_ein"), LocationY("f3_club_ein"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_address.ToUpper(), LocationX("f3_club_address"), LocationY("f3_club_address"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_business_code, LocationX("f3_club_business_code"), LocationY("f3_club_business_code"), 0);
                
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_city.ToUpper(), LocationX("f3_club_city"), LocationY("f3_club_city"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_state.ToUpper(), LocationX("f3_club_state"), LocationY("f3_club_state"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_zip, LocationX("f3_club_zip"), LocationY("f3_club_zip"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_formation_state, LocationX("f3_club_formation_state"), LocationY("f3_club_formation_state"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_formation_year, LocationX("f3_club_formation_year"), LocationY("f3_club_formation_year"), 0);
                // The partner counts print even when they are zero, unlike the amounts on the
                // second and third p_F3 pages, which are left blank for zero.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.num_partners.ToString("0"), LocationX("f3_num_partners"), LocationY("f3_num_partners"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.num_nonres_partners.ToString("0"), LocationX("f3_num_nonres_partners"), LocationY("f3_num_nonres_partners"), 0);

                cb.endText();

                // Checkboxes are placed only after endText, outside the text block. Each flag is
                // tested on its own, so if several entity flags are true, several boxes are
                // marked; nothing here limits them to one.
                if (i1065.c1_partnership) { setCheckbox(cb, LocationX("f3_c1_partnership"), LocationY("f3_c1_partnership")); }
                if (i1065.c2_llp)         { setCheckbox(cb, LocationX("f3_c2_llp"), LocationY("f3_c2_llp")); }
                if (i1065.c3_lp)          { setCheckbox(cb, LocationX("f3_c3_lp"), LocationY("f3_c3_lp")); }
                if (i1065.c4_llc)         { setCheckbox(cb, LocationX("f3_c4_llc"), LocationY("f3_c4_llc")); }
                if (i1065.c5_other)       { setCheckbox(cb, LocationX("f3_c5_other"), LocationY("f3_c5_other")); }
                if (i1065.c_amended)      { setCheckbox(cb, LocationX("f3_c_amended"), LocationY("f3_c_amended")); }
                if (i1065.c_final)        { setCheckbox(cb, LocationX("f3_c_final"), LocationY("f3_c_final")); }
                
                // Each later p_F3 page repeats the same order: new page, template, marker in
                // courierBold, optional draft text, font reset, header, fields, endText.
                document.newPage();
                cb.addTemplate(page2, 0, 0);

                cb.beginText();
                cb.setFontAndSize(courierBold, 10);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "ICC 1248", LocationX("f3_CYVENO"), LocationY("f3_CYVENO"), 0);
                
                if (IsDraftWI)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(helveticaBold, 10);

                //top header
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), LocationX("header_club_name"), LocationY("header_club_name"), 0);
                // The header keys are shared by the later p_F3 pages, the attachment page and the
                // second partner page. One table entry therefore positions the header on all of
                // them.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("header_club_ein"), LocationY("header_club_ein"), 0);

                //12-13
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line5 == 0 ? "" : i1065.line5.ToString("0"), LocationX("f3_line5"), LocationY("f3_line5"), 0);
                // A zero amount becomes an empty string, so the box stays blank instead of showing
                // 0. Any other value is formatted with "0", which shows no decimals; a fractional
                // 1234.6 would appear as 1235. ALIGN_RIGHT makes the location the right edge of
                // the number.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line5_2 == 0 ? "" : i1065.line5_2.ToString("0"), LocationX("f3_line5_2"), LocationY("f3_line5_2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line5_3 == 0 ? "" : i1065.line5_3.ToString("0"), LocationX("f3_line5_3"), LocationY("f3_line5_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line6 == 0 ? "" : i1065.line6.ToString("0"), LocationX("f3_line6"), LocationY("f3_line6"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line6_3 == 0 ? "" : i1065.line6_3.ToString("0"), LocationX("f3_line6_3"), LocationY("f3_line6_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line8 == 0 ? "" : i1065.line8.ToString("0"), LocationX("f3_line8"), LocationY("f3_line8"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line8_3 == 0 ? "" : i1065.line8_3.ToString("0"), LocationX("f3_line8_3"), LocationY("f3_line8_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line9 == 0 ? "" : i1065.line9.ToString("0"), LocationX("f3_line9"), LocationY("f3_line9"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line9_3 == 0 ? "" : i1065.line9_3.ToString("0"), LocationX("f3_line9_3"), LocationY("f3_line9_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line11 == 0 ? "" : i1065.line11.ToString("0"), LocationX("f3_line11"), LocationY("f3_line11"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line11_3 == 0 ? "" : i1065.line11_3.ToString("0"), LocationX("f3_line11_3"), LocationY("f3_line11_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line13a == 0 ? "" : i1065.line13a.ToString("0"), LocationX("f3_line13a"), LocationY("f3_line13a"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line13a_3 == 0 ? "" : i1065.line13a_3.ToString("0"), LocationX("f3_line13a_3"), LocationY("f3_line13a_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line13d == 0 ? "" : i1065.line13d.ToString("0"), LocationX("f3_line13d"), LocationY("f3_line13d"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line13d_3 == 0 ? "" : i1065.line13d_3.ToString("0"), LocationX("f3_line13d_3"), LocationY("f3_line13d_3"), 0);
                
                cb.endText();

                document.newPage();
                cb.addTemplate(page3, 0, 0);

                cb.beginText();
                cb.setFontAndSize(courierBold, 10);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "ICC 1248", LocationX("f3_CYVENO"), LocationY("f3_CYVENO"), 0);
                if (IsDraftWI)
                {
                    ShowDraftText(ref cb);
                }

                cb.setFontAndSize(helveticaBold, 10);

                //top header
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), LocationX("header_club_name"), LocationY("header_club_name"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("header_club_ein"), LocationY("header_club_ein"), 0);

                //14-15
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line16d == 0 ? "" : i1065.line16d.ToString("0"), LocationX("f3_line16d"), LocationY("f3_line16d"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line16d_3 == 0 ? "" : i1065.line16d_3.ToString("0"), LocationX("f3_line16d_3"), LocationY("f3_line16d_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line16l == 0 ? "" : i1065.line16l.ToString("0"), LocationX("f3_line16l"), LocationY("f3_line16l"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line16l_3 == 0 ? "" : i1065.line16l_3.ToString("0"), LocationX("f3_line16l_3"), LocationY("f3_line16l_3"), 0);

                cb.endText();
                // The paid box is tied only to line16l being non-zero, so it is marked exactly
                // when that amount is printed.
                if (i1065.line16l != 0) { setCheckbox(cb, LocationX("f3_c_paid"), LocationY("f3_c_paid")); }

                
                document.newPage();
                cb.addTemplate(page4, 0, 0);

                cb.beginText();
                cb.setFontAndSize(courierBold, 10);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "ICC 1248", LocationX("f3_CYVENO"), LocationY("f3_CYVENO"), 0);
                if (IsDraftWI)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(helveticaBold, 10);

                //top header
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), LocationX("header_club_name"), LocationY("header_club_name"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("header_club_ein"), LocationY("header_club_ein"), 0);

                //17-21
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_18a.ToString("0"), LocationX("f3_line_18a"), LocationY("f3_line_18a"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_18a_2.ToString("0"), LocationX("f3_line_18a_2"), LocationY("f3_line_18a_2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_18a_3.ToString("0"), LocationX("f3_line_18a_3"), LocationY("f3_line_18a_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_18c.ToString("0"), LocationX("f3_line_18c"), LocationY("f3_line_18c"), 0);
                
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_18c_3.ToString("0"), LocationX("f3_line_18c_3"), LocationY("f3_line_18c_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_19a.ToString("0"), LocationX("f3_line_19a"), LocationY("f3_line_19a"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_19a_3.ToString("0"), LocationX("f3_line_19a_3"), LocationY("f3_line_19a_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_19b.ToString("0"), LocationX("f3_line_19b"), LocationY("f3_line_19b"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_19b_3.ToString("0"), LocationX("f3_line_19b_3"), LocationY("f3_line_19b_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_20a.ToString("0"), LocationX("f3_line_20a"), LocationY("f3_line_20a"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_20a_2.ToString("0"), LocationX("f3_line_20a_2"), LocationY("f3_line_20a_2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_20a_3.ToString("0"), LocationX("f3_line_20a_3"), LocationY("f3_line_20a_3"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_20b.ToString("0"), LocationX("f3_line_20b"), LocationY("f3_line_20b"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_20b_3.ToString("0"), LocationX("f3_line_20b_3"), LocationY("f3_line_20b_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_21.ToString("0"), LocationX("f3_line_21"), LocationY("f3_line_21"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_21_3.ToString("0"), LocationX("f3_line_21_3"), LocationY("f3_line_21_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_22_3.ToString("0"), LocationX("f3_line_22_3"), LocationY("f3_line_22_3"), 0);

                cb.endText();

                document.newPage();
                // The attachment page carries no marker and no draft text, so the font is set here
                // directly to helveticaBold for the header and the three columns.
                cb.addTemplate(page10, 0, 0);

                cb.beginText();
                cb.setFontAndSize(helveticaBold, 10);

                //top header
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), LocationX("header_club_name"), LocationY("header_club_name"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("header_club_ein"), LocationY("header_club_ein"), 0);

                // The three attachment columns are right-aligned whole numbers, printed even when
                // zero.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.att_col1.ToString("0"), LocationX("att_col1"), LocationY("att_col1"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.att_col2.ToString("0"), LocationX("att_col2"), LocationY("att_col2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.att_col3.ToString("0"), LocationX("att_col3"), LocationY("att_col3"), 0);

                cb.endText();
            }

            // Records are printed in list order. A record whose print flag is false adds no pages
            // at all. Each printed one adds exactly two pages, so n printed records add 2n pages
            // after the return pages.
            foreach (CK1_WI k1 in K1s)
            {
                if (k1.print)
                {
                    // The size is set before newPage because a page size only takes effect when
                    // the next page starts. The return pages keep the p_F3 size and every partner
                    // page uses the first p_K1 page's size.
                    document.setPageSize(p_K1.getPageSizeWithRotation(1));
                    document.newPage();
                    cb.addTemplate(page5, 0, 0);

                    cb.beginText();
                    cb.setFontAndSize(courierBold, 10);
                    // The partner marker uses its own k1_CYVENO key, so it can sit in a different
                    // spot from the marker on the p_F3 pages.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "ICC 1248", LocationX("k1_CYVENO"), LocationY("k1_CYVENO"), 0);
                    if (IsDraftWI)
                    {
                        ShowDraftText(ref cb);
                    }

                    cb.setFontAndSize(helveticaBold, 10);

                    // The club EIN is printed raw on this page and formatted with CUtils.formatEIN
                    // in the header of the second partner page.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_ein, LocationX("k1_club_ein"), LocationY("k1_club_ein"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_name.ToUpper(), LocationX("k1_club_name"), LocationY("k1_club_name"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_address.ToUpper(), LocationX("k1_club_address"), LocationY("k1_club_address"), 0);
                    // City and state are uppercased and joined with the zip as "CITY, STATE ZIP"
                    // on one line. The partner's own address on the line further down is built the
                    // same way.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_city.ToUpper() + ", " + k1.club_state.ToUpper() + " " + k1.club_zip, LocationX("k1_club_address2"), LocationY("k1_club_address2"), 0);
                    // The partner's SSN goes through CUtils.formatSSN, while the partner type,
                    // residence state and IRS center strings print as given.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), LocationX("k1_ssn"), LocationY("k1_ssn"), 0);
                    
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.name.ToUpper(), LocationX("k1_name"), LocationY("k1_name"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.address.ToUpper(), LocationX("k1_address"), LocationY("k1_address"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.city.ToUpper() + ", " + k1.state.ToUpper() + " " + k1.zip, LocationX("k1_address2"), LocationY("k1_address2"), 0);
                    
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.partner_type, LocationX("k1_partner_type"), LocationY("k1_partner_type"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.res_state, LocationX("k1_res_state"), LocationY("k1_res_state"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.irs_center, LocationX("k1_irs_center"), LocationY("k1_irs_center"), 0);
                    
                    // These six d values use two decimals, so 0.5 prints as "0.50". Unlike the
                    // whole-number amounts, they are never blanked.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d1_1.ToString("0.00"), LocationX("k1_d1_1"), LocationY("k1_d1_1"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d1_2.ToString("0.00"), LocationX("k1_d1_2"), LocationY("k1_d1_2"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d1_3.ToString("0.00"), LocationX("k1_d1_3"), LocationY("k1_d1_3"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d2_1.ToString("0.00"), LocationX("k1_d2_1"), LocationY("k1_d2_1"), 0);
                    
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d2_2.ToString("0.00"), LocationX("k1_d2_2"), LocationY("k1_d2_2"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d2_3.ToString("0.00"), LocationX("k1_d2_3"), LocationY("k1_d2_3"), 0);
                    // The app_percentage field and the column 4 fields (line5_4, line6_4 and the
                    // rest) are strings placed as they come, right-aligned at their keys.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.app_percentage, LocationX("k1_app_percentage"), LocationY("k1_app_percentage"), 0);

                    // Partner amounts print even when zero, so an empty line shows "0" in each of
                    // its columns.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line5.ToString("0"), LocationX("k1_line5"), LocationY("k1_line5"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line5_2.ToString("0"), LocationX("k1_line5_2"), LocationY("k1_line5_2"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line5_3.ToString("0"), LocationX("k1_line5_3"), LocationY("k1_line5_3"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line5_4, LocationX("k1_line5_4"), LocationY("k1_line5_4"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line6.ToString("0"), LocationX("k1_line6"), LocationY("k1_line6"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line6_3.ToString("0"), LocationX("k1_line6_3"), LocationY("k1_line6_3"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line6_4, LocationX("k1_line6_4"), LocationY("k1_line6_4"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line8.ToString("0"), LocationX("k1_line8"), LocationY("k1_line8"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line8_3.ToString("0"), LocationX("k1_line8_3"), LocationY("k1_line8_3"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line8_4, LocationX("k1_line8_4"), LocationY("k1_line8_4"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line9.ToString("0"), LocationX("k1_line9"), LocationY("k1_line9"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line9_3.ToString("0"), LocationX("k1_line9_3"), LocationY("k1_line9_3"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line9_4, LocationX("k1_line9_4"), LocationY("k1_line9_4"), 0);

                    // An optional row is drawn only when its description text is non-empty. If the
                    // text is empty, its amounts are not printed even when they are non-zero.
                    if (k1.line11_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line11_text, LocationX("k1_line11_text"), LocationY("k1_line11_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line11.ToString("0"), LocationX("k1_line11"), LocationY("k1_line11"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line11_3.ToString("0"), LocationX("k1_line11_3"), LocationY("k1_line11_3"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line11_4, LocationX("k1_line11_4"), LocationY("k1_line11_4"), 0);
                    }

                    cb.endText();

                    // As on the p_F3 pages, partner checkboxes are placed after endText and each
                    // flag is tested independently.
                    if (k1.c_general) { setCheckbox(cb, LocationX("k1_c_general"), LocationY("k1_c_general")); }
                    if (k1.c_limited) { setCheckbox(cb, LocationX("k1_c_limited"), LocationY("k1_c_limited")); }
                    if (k1.c_domestic) { setCheckbox(cb, LocationX("k1_c_domestic"), LocationY("k1_c_domestic")); }
                    if (k1.c_final) { setCheckbox(cb, LocationX("k1_c_final"), LocationY("k1_c_final")); }
                    if (k1.c_amended) { setCheckbox(cb, LocationX("k1_c_amended"), LocationY("k1_c_amended")); }
                    if (k1.c_apportionment) { setCheckbox(cb, LocationX("k1_c_apportionment"), LocationY("k1_c_apportionment")); }


                    // The second partner page uses the K1 size already set for this record, so no
                    // setPageSize call is needed before this newPage.
                    document.newPage();
                    cb.addTemplate(page6, 0, 0);

                    cb.beginText();
                    cb.setFontAndSize(courierBold, 10);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "ICC 1248", LocationX("k1_CYVENO"), LocationY("k1_CYVENO"), 0);
                    if (IsDraftWI)
                    {
                        ShowDraftText(ref cb);
                    }

                    cb.setFontAndSize(helveticaBold, 10);

                    //top header
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_name.ToUpper(), LocationX("header_club_name"), LocationY("header_club_name"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(k1.club_ein), LocationX("header_club_ein"), LocationY("header_club_ein"), 0);

                    // The three 13 rows and the three 16 rows are each gated on their own text. A
                    // record can show any mix of them, and a skipped row leaves its slot empty
                    // rather than moving later rows up.
                    if (k1.line13a_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line13a_text, LocationX("k1_line13a_text"), LocationY("k1_line13a_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13a.ToString("0"), LocationX("k1_line13a"), LocationY("k1_line13a"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13a_3.ToString("0"), LocationX("k1_line13a_3"), LocationY("k1_line13a_3"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13a_4, LocationX("k1_line13a_4"), LocationY("k1_line13a_4"), 0);
                    }
                    if (k1.line13b_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line13b_text, LocationX("k1_line13b_text"), LocationY("k1_line13b_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13b.ToString("0"), LocationX("k1_line13b"), LocationY("k1_line13b"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13b_3.ToString("0"), LocationX("k1_line13b_3"), LocationY("k1_line13b_3"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13b_4, LocationX("k1_line13b_4"), LocationY("k1_line13b_4"), 0);
                    }
                    if (k1.line13c_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line13c_text, LocationX("k1_line13c_text"), LocationY("k1_line13c_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13c.ToString("0"), LocationX("k1_line13c"), LocationY("k1_line13c"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13c_3.ToString("0"), LocationX("k1_line13c_3"), LocationY("k1_line13c_3"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13c_4, LocationX("k1_line13c_4"), LocationY("k1_line13c_4"), 0);
                    }
                    if (k1.line16a_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line16a_text, LocationX("k1_line16a_text"), LocationY("k1_line16a_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16a.ToString("0"), LocationX("k1_line16a"), LocationY("k1_line16a"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16a_3.ToString("0"), LocationX("k1_line16a_3"), LocationY("k1_line16a_3"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16a_4, LocationX("k1_line16a_4"), LocationY("k1_line16a_4"), 0);
                    }
                    if (k1.line16b_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line16b_text, LocationX("k1_line16b_text"), LocationY("k1_line16b_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16b.ToString("0"), LocationX("k1_line16b"), LocationY("k1_line16b"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16b_3.ToString("0"), LocationX("k1_line16b_3"), LocationY("k1_line16b_3"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16b_4, LocationX("k1_line16b_4"), LocationY("k1_line16b_4"), 0);
                    }
                    if (k1.line16c_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line16c_text, LocationX("k1_line16c_text"), LocationY("k1_line16c_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16c.ToString("0"), LocationX("k1_line16c"), LocationY("k1_line16c"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16c_3.ToString("0"), LocationX("k1_line16c_3"), LocationY("k1_line16c_3"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16c_4, LocationX("k1_line16c_4"), LocationY("k1_line16c_4"), 0);
                    }
                    // The 18a and 18c rows always print, in three columns each, whether or not
                    // they carry any value.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18a.ToString("0"), LocationX("k1_line18a"), LocationY("k1_line18a"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18a_2.ToString("0"), LocationX("k1_line18a_2"), LocationY("k1_line18a_2"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18a_3.ToString("0"), LocationX("k1_line18a_3"), LocationY("k1_line18a_3"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18c.ToString("0"), LocationX("k1_line18c"), LocationY("k1_line18c"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18c_2.ToString("0"), LocationX("k1_line18c_2"), LocationY("k1_line18c_2"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18c_3.ToString("0"), LocationX("k1_line18c_3"), LocationY("k1_line18c_3"), 0);
                    // The 19a, 19b and 20 rows carry columns 2 and 3 but no column 4, and each is
                    // drawn only when its text is non-empty.
                    if (k1.line19a_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line19a_text, LocationX("k1_line19a_text"), LocationY("k1_line19a_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line19a.ToString("0"), LocationX("k1_line19a"), LocationY("k1_line19a"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line19a_2.ToString("0"), LocationX("k1_line19a_2"), LocationY("k1_line19a_2"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line19a_3.ToString("0"), LocationX("k1_line19a_3"), LocationY("k1_line19a_3"), 0);
                    }
                    if (k1.line19b_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line19b_text, LocationX("k1_line19b_text"), LocationY("k1_line19b_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line19b.ToString("0"), LocationX("k1_line19b"), LocationY("k1_line19b"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line19b_2.ToString("0"), LocationX("k1_line19b_2"), LocationY("k1_line19b_2"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line19b_3.ToString("0"), LocationX("k1_line19b_3"), LocationY("k1_line19b_3"), 0);

                    }
                    if (k1.line20_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line20_text, LocationX("k1_line20_text"), LocationY("k1_line20_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line20.ToString("0"), LocationX("k1_line20"), LocationY("k1_line20"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line20_2.ToString("0"), LocationX("k1_line20_2"), LocationY("k1_line20_2"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line20_3.ToString("0"), LocationX("k1_line20_3"), LocationY("k1_line20_3"), 0);
                    }
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line21.ToString("0"), LocationX("k1_line21"), LocationY("k1_line21"), 0);
                    if (k1.line21 != 0)
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line5_4, LocationX("k1_line21_4"), LocationY("k1_line21_4"), 0);
                    }
                    
                    cb.endText();
                }
            }

            // Closing finishes the PDF and writes the rest into os, so the caller should read the
            // stream only after this returns. Nothing can be drawn on the document afterwards.
            document.close();
        }
        
        /// <summary>
        /// Overload that takes a single member number instead of a list and passes the same flags
        /// and stream on to the list-based GenerateNJ.
        /// </summary>
        public void GenerateNJ(Boolean Generate1065, Boolean GenerateK1s, int member, ref ByteArrayOutputStream os)
        {
            System.Collections.ArrayList l = new System.Collections.ArrayList();
            // A member of 0 adds nothing and passes an empty list. Any other value is boxed into a
            // list of one, so 7 becomes a list holding the single int 7.
            if (member != 0)
            {
                l.Add(member);
            }
            GenerateNJ(Generate1065, GenerateK1s, l, ref os);
        }
    }
}
