/*
 * Fills WI and NJ state tax forms as PDF output. GenerateWI writes every page through one
 * PdfContentByte: it starts each page with newPage, lays a template page on it with addTemplate,
 * then draws text between beginText and endText at positions that LocationX and LocationY look up
 * by key in the set LoadLocations loaded first. The return pages are written only for a non-null
 * return object, followed by two pages for each printed schedule, and close finishes the PDF in
 * os. For NJ, the single-member overload wraps its member in a list, and the list overload fills
 * that list from the database when it is empty, reads one schedule per entry through a
 * ReportTaxPrinter2011 built on club, and passes the return and schedules on to a third GenerateNJ
 * overload. Whether a draft mark is drawn on a page depends on the shared IsDraftWI flag.
 */
using System;
using com.lowagie.text;
using com.lowagie.text.pdf;
using java.io;
using JalmeTro;
using System.Data;
using System.Collections;
using JalmeTro.ClubAccounting;

namespace JalmeTro.ClubAccounting.TaxPrinter2011StatePDF
{
    public partial class PDFGenerator
    {
        /// <summary>
        /// Writes the WI packet into os. The return pages come first when i1065 is set, then two
        /// pages for each schedule marked to print. Every K1s item must be a CK1_WI, or the foreach
        /// cast throws. Every string that goes through ToUpper must be non-null.
        /// </summary>
        public void GenerateWI(ReportTaxPrinter2011.C1065WI i1065, ArrayList K1s, ref ByteArrayOutputStream os)
        {
            // Every location key below is looked up in the set loaded here, so this must run
            // before any LocationX or LocationY call. The header_ keys are shared by all the
            // continuation pages.
            LoadLocations("wi");
            // All six templates are opened before the i1065 check, so a run that writes only
            // member schedules still reads every one of these resources.
            PdfReader reader = new PdfReader(this.GetSByteFromResource("IRSForms.WI.ip-030.pdf"));
            PdfReader reader2 = new PdfReader(this.GetSByteFromResource("IRSForms.WI.ip-032.pdf"));
            PdfReader reader3 = new PdfReader(GetSByteFromResource("IRSForms.WI.irs_wi.pdf"));
            // The reader numbering skips values; reader4, reader9 and reader11 are just the names
            // the later imports refer to.
            PdfReader reader4 = new PdfReader(GetSByteFromResource("IRSForms.WI.waiver_wi.pdf"));
            PdfReader reader9 = new PdfReader(GetSByteFromResource("IRSForms.WI.eft-102f.pdf"));
            PdfReader reader11 = new PdfReader(GetSByteFromResource("IRSForms.WI.attachment.pdf"));

            // Every page takes this size until setPageSize is called for the first printed
            // schedule. That size then holds for every later page.
            Document document = new Document(reader.getPageSizeWithRotation(1));
            // The writer streams into the caller's os, and the caller's ref variable still points
            // to the same stream, so the caller reads the finished bytes from its own object after
            // this method returns.
            PdfWriter writer = PdfWriter.getInstance(document, os);
            // In iText, open must come before any newPage or drawing on the document.
            document.open();



            // One direct content stream serves every page. Each newPage moves it to the new page,
            // so anything drawn must come after the newPage of the page it belongs to.
            PdfContentByte cb = writer.getDirectContent();

            // Pages one to four of the return template are each imported once, here, and then
            // placed on the four return pages in order, so that template needs at least four
            // pages.
            PdfImportedPage p1 = writer.getImportedPage(reader, 1);
            PdfImportedPage p2 = writer.getImportedPage(reader, 2);
            PdfImportedPage p3 = writer.getImportedPage(reader, 3);
            PdfImportedPage p4 = writer.getImportedPage(reader, 4);

            // An imported page is a reusable template, so these two pages go into the output once
            // and every printed schedule refers to them, however many members there are.
            PdfImportedPage k1 = writer.getImportedPage(reader2, 1);
            PdfImportedPage k2 = writer.getImportedPage(reader2, 2);


            // Each of these single-page templates is placed as it is, and only the waiver and the
            // attachment get text drawn on top of them.
            PdfImportedPage i3 = writer.getImportedPage(reader3, 1);
            PdfImportedPage i4 = writer.getImportedPage(reader4, 1);
            PdfImportedPage i9 = writer.getImportedPage(reader9, 1);
            PdfImportedPage i11 = writer.getImportedPage(reader11, 1);

            // These are standard PDF base fonts with CP1252 encoding and no embedding, so the
            // viewer supplies the glyphs, and characters outside that code page cannot be shown as
            // written.
            BaseFont fontCourierBold = BaseFont.createFont(BaseFont.COURIER_BOLD, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
            BaseFont fontCourier = BaseFont.createFont(BaseFont.COURIER, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
            BaseFont fontHelveticaBold = BaseFont.createFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);

            // With i1065 null, only the member schedules are written.
            if (i1065 != null)
            {

                //WAIVER
                document.newPage();
                // iText ignores newPage while the current page is still empty, so the first call
                // leaves no blank page. The 1,0,0,1,0,0 matrix is the identity, the same as
                // placing the template at 0,0.
                cb.addTemplate(i4, 1, 0, 0, 1, 0, 0);
                // The waiver page uses its own waiver_ keys and gets no draft mark, whatever
                // IsDraftWI is.
                cb.beginText();
                cb.setFontAndSize(fontHelveticaBold, 10);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), LocationX("waiver_club_name"), LocationY("waiver_club_name"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_address.ToUpper(), LocationX("waiver_club_address"), LocationY("waiver_club_address"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_city.ToUpper(), LocationX("waiver_club_city"), LocationY("waiver_club_city"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_state.ToUpper(), LocationX("waiver_club_state"), LocationY("waiver_club_state"), 0);
                // Here the zip is upper-cased, but on the return page that follows it is printed
                // unchanged.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_zip.ToUpper(), LocationX("waiver_club_zip"), LocationY("waiver_club_zip"), 0);
                cb.endText();
                // This page, and the one started by the next newPage, get a template but no text
                // and no draft mark.
                document.newPage();
                cb.addTemplate(i9, 1, 0, 0, 1, 0, 0);

                //F3-030
                document.newPage();
                cb.addTemplate(i3, 1, 0, 0, 1, 0, 0);

                document.newPage();
                // The two-argument form places the template at 0,0, the same result as the
                // identity matrix used on the earlier pages.
                cb.addTemplate(p1, 0, 0);
                cb.beginText();
                cb.setFontAndSize(fontCourierBold, 10);
                // Drawn in Courier bold, before the switch to Helvetica bold for the club fields.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "ICC 1248", LocationX("f3_CYVENO"), LocationY("f3_CYVENO"), 0);
                // ShowDraftText is called while the text object is still open, here and on every
                // other page that has a draft mark.
                if (IsDraftWI == true)
                    ShowDraftText(ref cb);
                // The font is set again after the draft mark, so the fields do not depend on the
                // font state that ShowDraftText leaves behind.
                cb.setFontAndSize(fontHelveticaBold, 10);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), LocationX("f3_club_name"), LocationY("f3_club_name"), 0);
                // The EIN is printed exactly as stored on this page, while the continuation
                // headers pass it through CUtils.formatEIN first.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein, LocationX("f3_club_ein"), LocationY("f3_club_ein"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_address.ToUpper(), LocationX("f3_club_address"), LocationY("f3_club_address"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_business_code, LocationX("f3_club_business_code"), LocationY("f3_club_business_code"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_city.ToUpper(), LocationX("f3_club_city"), LocationY("f3_club_city"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_state.ToUpper(), LocationX("f3_club_state"), LocationY("f3_club_state"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_zip, LocationX("f3_club_zip"), LocationY("f3_club_zip"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_formation_state, LocationX("f3_club_formation_state"), LocationY("f3_club_formation_state"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_formation_year, LocationX("f3_club_formation_year"), LocationY("f3_club_formation_year"), 0);
                // A count of zero prints as "0". The "0" format shows no decimal places, so any
                // fractional part is rounded.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.num_partners.ToString("0"), LocationX("f3_num_partners"), LocationY("f3_num_partners"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.num_nonres_partners.ToString("0"), LocationX("f3_num_nonres_partners"), LocationY("f3_num_nonres_partners"), 0);

                cb.endText();
                // Checkboxes are drawn after endText, so whatever setCheckbox draws lands outside
                // the text object. Each flag is tested on its own, so more than one box can be
                // ticked.
                if (i1065.c1_partnership) setCheckbox(cb, LocationX("f3_c1_partnership"), LocationY("f3_c1_partnership"));
                // None of these flags clears another, so the form shows exactly the combination
                // held in i1065.
                if (i1065.c2_llp) setCheckbox(cb, LocationX("f3_c2_llp"), LocationY("f3_c2_llp"));
                if (i1065.c3_lp) setCheckbox(cb, LocationX("f3_c3_lp"), LocationY("f3_c3_lp"));
                if (i1065.c4_llc) setCheckbox(cb, LocationX("f3_c4_llc"), LocationY("f3_c4_llc"));
                if (i1065.c5_other) setCheckbox(cb, LocationX("f3_c5_other"), LocationY("f3_c5_other"));
                if (i1065.c_amended) setCheckbox(cb, LocationX("f3_c_amended"), LocationY("f3_c_amended"));
                if (i1065.c_final) setCheckbox(cb, LocationX("f3_c_final"), LocationY("f3_c_final"));

                document.newPage();
                // The three continuation pages all reuse the header_ keys, so the club name and
                // EIN sit in the same spot on each page.
                cb.addTemplate(p2, 0, 0);
                cb.beginText();
                if (IsDraftWI == true)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(fontHelveticaBold, 10);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), LocationX("header_club_name"), LocationY("header_club_name"), 0);
                // CUtils.formatEIN is applied to the header EIN on every continuation page and on
                // the attachment, but not on the first return page.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("header_club_ein"), LocationY("header_club_ein"), 0);
                // On this page and the next, a zero amount is left blank. ToString("0") rounds to
                // whole units: 1234.56 prints as 1235.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line5 == 0 ? "" : i1065.line5.ToString("0"), LocationX("f3_line5"), LocationY("f3_line5"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line5_2 == 0 ? "" : i1065.line5_2.ToString("0"), LocationX("f3_line5_2"), LocationY("f3_line5_2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line5_3 == 0 ? "" : i1065.line5_3.ToString("0"), LocationX("f3_line5_3"), LocationY("f3_line5_3"), 0);

                // Only an exact zero is blanked. If the field holds fractions, a value of 0.3 is
                // not zero, so it still prints, as "0".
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
                cb.addTemplate(p3, 0, 0);
                cb.beginText();
                if (IsDraftWI == true)
                    ShowDraftText(ref cb);
                // The draft mark and font order here match the page before: mark first, then the
                // font set again for the fields.
                cb.setFontAndSize(fontHelveticaBold, 10);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), LocationX("header_club_name"), LocationY("header_club_name"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("header_club_ein"), LocationY("header_club_ein"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line16d == 0 ? "" : i1065.line16d.ToString("0"), LocationX("f3_line16d"), LocationY("f3_line16d"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line16d_3 == 0 ? "" : i1065.line16d_3.ToString("0"), LocationX("f3_line16d_3"), LocationY("f3_line16d_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line16l == 0 ? "" : i1065.line16l.ToString("0"), LocationX("f3_line16l"), LocationY("f3_line16l"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line16l_3 == 0 ? "" : i1065.line16l_3.ToString("0"), LocationX("f3_line16l_3"), LocationY("f3_line16l_3"), 0);
                cb.endText();
                // The paid box follows the line16l amount and is ticked whenever that amount is
                // non-zero, negative values included.
                if (i1065.line16l != 0) setCheckbox(cb, LocationX("f3_c_paid"), LocationY("f3_c_paid"));

                document.newPage();
                cb.addTemplate(p4, 0, 0);
                cb.beginText();
                if (IsDraftWI == true)
                    ShowDraftText(ref cb);
                cb.setFontAndSize(fontHelveticaBold, 10);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), LocationX("header_club_name"), LocationY("header_club_name"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("header_club_ein"), LocationY("header_club_ein"), 0);
                // Unlike the two pages before it, this page and the attachment print a zero amount
                // as "0".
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
                // The attachment reuses the shared header keys, but it gets no draft mark, unlike
                // the three continuation pages before it.
                cb.addTemplate(i11, 0, 0);
                cb.beginText();
                cb.setFontAndSize(fontHelveticaBold, 10);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), LocationX("header_club_name"), LocationY("header_club_name"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("header_club_ein"), LocationY("header_club_ein"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.att_col1.ToString("0"), LocationX("att_col1"), LocationY("att_col1"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.att_col2.ToString("0"), LocationX("att_col2"), LocationY("att_col2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.att_col3.ToString("0"), LocationX("att_col3"), LocationY("att_col3"), 0);

                cb.endText();

            }

            //K1
            foreach (ReportTaxPrinter2011.CK1_WI k1WI in K1s)
            {
                // A schedule with print false is skipped entirely and takes no pages.
                if (k1WI.print == true)
                {
                    // setPageSize only takes effect at the next newPage, so it must come first.
                    // Both pages of the schedule use this size.
                    document.setPageSize(reader2.getPageSizeWithRotation(1));
                    // The page started here is the first of the schedule's two pages, and every
                    // field before the next newPage belongs to it.
                    document.newPage();
                    cb.addTemplate(k1, 0, 0);
                    cb.beginText();
                    cb.setFontAndSize(fontCourierBold, 10);
                    // This is the same fixed literal drawn on the first return page, in Courier
                    // bold at its own k1_ key.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "ICC 1248", LocationX("k1_CYVENO"), LocationY("k1_CYVENO"), 0);
                    if (IsDraftWI == true)
                        ShowDraftText(ref cb);
                    cb.setFontAndSize(fontHelveticaBold, 10);

                    // The raw EIN goes on this page, while the formatted EIN goes in the header of
                    // the second schedule page.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.club_ein, LocationX("k1_club_ein"), LocationY("k1_club_ein"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.club_name.ToUpper(), LocationX("k1_club_name"), LocationY("k1_club_name"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.club_address.ToUpper(), LocationX("k1_club_address"), LocationY("k1_club_address"), 0);
                    // City, state and zip are joined on one line as "CITY, ST zip". The zip is not
                    // upper-cased.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.club_city.ToUpper() + ", " + k1WI.club_state.ToUpper() + " " + k1WI.club_zip, LocationX("k1_club_address2"), LocationY("k1_club_address2"), 0);

                    // The SSN is passed through CUtils.formatSSN rather than printed as stored.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1WI.ssn), LocationX("k1_ssn"), LocationY("k1_ssn"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.name.ToUpper(), LocationX("k1_name"), LocationY("k1_name"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.address.ToUpper(), LocationX("k1_address"), LocationY("k1_address"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.city.ToUpper() + ", " + k1WI.state.ToUpper() + " " + k1WI.zip, LocationX("k1_address2"), LocationY("k1_address2"), 0);

                    // These three strings are printed as given, with no upper-casing, unlike the
                    // name and address lines above them.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.partner_type, LocationX("k1_partner_type"), LocationY("k1_partner_type"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.res_state, LocationX("k1_res_state"), LocationY("k1_res_state"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.irs_center, LocationX("k1_irs_center"), LocationY("k1_irs_center"), 0);

                    // "0.00" keeps two decimals: 12.5 prints as 12.50.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.d1_1.ToString("0.00"), LocationX("k1_d1_1"), LocationY("k1_d1_1"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.d1_2.ToString("0.00"), LocationX("k1_d1_2"), LocationY("k1_d1_2"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.d1_3.ToString("0.00"), LocationX("k1_d1_3"), LocationY("k1_d1_3"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.d2_1.ToString("0.00"), LocationX("k1_d2_1"), LocationY("k1_d2_1"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.d2_2.ToString("0.00"), LocationX("k1_d2_2"), LocationY("k1_d2_2"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.d2_3.ToString("0.00"), LocationX("k1_d2_3"), LocationY("k1_d2_3"), 0);

                    // app_percentage is a string and is drawn right-aligned as given, with no
                    // numeric formatting.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.app_percentage, LocationX("k1_app_percentage"), LocationY("k1_app_percentage"), 0);

                    // Unlike the return continuation pages, the schedule rows print a zero amount
                    // as "0" rather than leaving it blank.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line5.ToString("0"), LocationX("k1_line5"), LocationY("k1_line5"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line5_2.ToString("0"), LocationX("k1_line5_2"), LocationY("k1_line5_2"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line5_3.ToString("0"), LocationX("k1_line5_3"), LocationY("k1_line5_3"), 0);
                    // The _4 columns are strings and are printed exactly as given.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line5_4, LocationX("k1_line5_4"), LocationY("k1_line5_4"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line6.ToString("0"), LocationX("k1_line6"), LocationY("k1_line6"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line6_3.ToString("0"), LocationX("k1_line6_3"), LocationY("k1_line6_3"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line6_4, LocationX("k1_line6_4"), LocationY("k1_line6_4"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line8.ToString("0"), LocationX("k1_line8"), LocationY("k1_line8"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line8_3.ToString("0"), LocationX("k1_line8_3"), LocationY("k1_line8_3"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line8_4, LocationX("k1_line8_4"), LocationY("k1_line8_4"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line9.ToString("0"), LocationX("k1_line9"), LocationY("k1_line9"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line9_3.ToString("0"), LocationX("k1_line9_3"), LocationY("k1_line9_3"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line9_4, LocationX("k1_line9_4"), LocationY("k1_line9_4"), 0);

                    // An optional row prints only when its label is non-empty. With an empty
                    // label, the row's amounts are not printed even when they are non-zero.
                    if (k1WI.line11_text != "")
                    {
                        // The label is printed as given, with no upper-casing. It is left-aligned
                        // at its own key, while the amounts are right-aligned.
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.line11_text, LocationX("k1_line11_text"), LocationY("k1_line11_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line11.ToString("0"), LocationX("k1_line11"), LocationY("k1_line11"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line11_3.ToString("0"), LocationX("k1_line11_3"), LocationY("k1_line11_3"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line11_4, LocationX("k1_line11_4"), LocationY("k1_line11_4"), 0);
                    }
                    cb.endText();

                    // These boxes belong to the first schedule page, so they have to stay above
                    // the newPage that follows.
                    if (k1WI.c_general) setCheckbox(cb, LocationX("k1_c_general"), LocationY("k1_c_general"));
                    if (k1WI.c_limited) setCheckbox(cb, LocationX("k1_c_limited"), LocationY("k1_c_limited"));
                    if (k1WI.c_domestic) setCheckbox(cb, LocationX("k1_c_domestic"), LocationY("k1_c_domestic"));
                    if (k1WI.c_final) setCheckbox(cb, LocationX("k1_c_final"), LocationY("k1_c_final"));
                    if (k1WI.c_amended) setCheckbox(cb, LocationX("k1_c_amended"), LocationY("k1_c_amended"));
                    if (k1WI.c_apportionment) setCheckbox(cb, LocationX("k1_c_apportionment"), LocationY("k1_c_apportionment"));

                    document.newPage();
                    // No setPageSize call comes before this newPage, so the second schedule page
                    // keeps the size set at the top of the loop.
                    cb.addTemplate(k2, 0, 0);
                    cb.beginText();
                    if (IsDraftWI == true)
                        ShowDraftText(ref cb);
                    cb.setFontAndSize(fontHelveticaBold, 10);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.club_name.ToUpper(), LocationX("header_club_name"), LocationY("header_club_name"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(k1WI.club_ein), LocationX("header_club_ein"), LocationY("header_club_ein"), 0);

                    // Each of the rows 13a to 13c and 16a to 16c has a base amount, a _3 amount
                    // and a _4 string, and each row depends on its own label only.
                    if (k1WI.line13a_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.line13a_text, LocationX("k1_line13a_text"), LocationY("k1_line13a_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line13a.ToString("0"), LocationX("k1_line13a"), LocationY("k1_line13a"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line13a_3.ToString("0"), LocationX("k1_line13a_3"), LocationY("k1_line13a_3"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line13a_4, LocationX("k1_line13a_4"), LocationY("k1_line13a_4"), 0);
                    }
                    if (k1WI.line13b_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.line13b_text, LocationX("k1_line13b_text"), LocationY("k1_line13b_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line13b.ToString("0"), LocationX("k1_line13b"), LocationY("k1_line13b"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line13b_3.ToString("0"), LocationX("k1_line13b_3"), LocationY("k1_line13b_3"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line13b_4, LocationX("k1_line13b_4"), LocationY("k1_line13b_4"), 0);
                    }
                    if (k1WI.line13c_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.line13c_text, LocationX("k1_line13c_text"), LocationY("k1_line13c_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line13c.ToString("0"), LocationX("k1_line13c"), LocationY("k1_line13c"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line13c_3.ToString("0"), LocationX("k1_line13c_3"), LocationY("k1_line13c_3"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line13c_4, LocationX("k1_line13c_4"), LocationY("k1_line13c_4"), 0);
                    }

                    if (k1WI.line16a_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.line16a_text, LocationX("k1_line16a_text"), LocationY("k1_line16a_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line16a.ToString("0"), LocationX("k1_line16a"), LocationY("k1_line16a"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line16a_3.ToString("0"), LocationX("k1_line16a_3"), LocationY("k1_line16a_3"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line16a_4, LocationX("k1_line16a_4"), LocationY("k1_line16a_4"), 0);
                    }
                    if (k1WI.line16b_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.line16b_text, LocationX("k1_line16b_text"), LocationY("k1_line16b_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line16b.ToString("0"), LocationX("k1_line16b"), LocationY("k1_line16b"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line16b_3.ToString("0"), LocationX("k1_line16b_3"), LocationY("k1_line16b_3"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line16b_4, LocationX("k1_line16b_4"), LocationY("k1_line16b_4"), 0);
                    }
                    if (k1WI.line16c_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.line16c_text, LocationX("k1_line16c_text"), LocationY("k1_line16c_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line16c.ToString("0"), LocationX("k1_line16c"), LocationY("k1_line16c"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line16c_3.ToString("0"), LocationX("k1_line16c_3"), LocationY("k1_line16c_3"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line16c_4, LocationX("k1_line16c_4"), LocationY("k1_line16c_4"), 0);
                    }

                    // Rows 18a and 18c have no label check and print all three amounts, even when
                    // they are zero.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line18a.ToString("0"), LocationX("k1_line18a"), LocationY("k1_line18a"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line18a_2.ToString("0"), LocationX("k1_line18a_2"), LocationY("k1_line18a_2"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line18a_3.ToString("0"), LocationX("k1_line18a_3"), LocationY("k1_line18a_3"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line18c.ToString("0"), LocationX("k1_line18c"), LocationY("k1_line18c"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line18c_2.ToString("0"), LocationX("k1_line18c_2"), LocationY("k1_line18c_2"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line18c_3.ToString("0"), LocationX("k1_line18c_3"), LocationY("k1_line18c_3"), 0);

                    // Rows 19a, 19b and 20 carry _2 and _3 amounts instead of a _4 string, and
                    // each one needs a non-empty label to print.
                    if (k1WI.line19a_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.line19a_text, LocationX("k1_line19a_text"), LocationY("k1_line19a_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line19a.ToString("0"), LocationX("k1_line19a"), LocationY("k1_line19a"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line19a_2.ToString("0"), LocationX("k1_line19a_2"), LocationY("k1_line19a_2"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line19a_3.ToString("0"), LocationX("k1_line19a_3"), LocationY("k1_line19a_3"), 0);
                    }
                    if (k1WI.line19b_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.line19b_text, LocationX("k1_line19b_text"), LocationY("k1_line19b_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line19b.ToString("0"), LocationX("k1_line19b"), LocationY("k1_line19b"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line19b_2.ToString("0"), LocationX("k1_line19b_2"), LocationY("k1_line19b_2"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line19b_3.ToString("0"), LocationX("k1_line19b_3"), LocationY("k1_line19b_3"), 0);
                    }
                    if (k1WI.line20_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1WI.line20_text, LocationX("k1_line20_text"), LocationY("k1_line20_text"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line20.ToString("0"), LocationX("k1_line20"), LocationY("k1_line20"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line20_2.ToString("0"), LocationX("k1_line20_2"), LocationY("k1_line20_2"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line20_3.ToString("0"), LocationX("k1_line20_3"), LocationY("k1_line20_3"), 0);
                    }
                    // line21 is always printed, even as "0".
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line21.ToString("0"), LocationX("k1_line21"), LocationY("k1_line21"), 0);
                    if (k1WI.line21 != 0)
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1WI.line5_4, LocationX("k1_line21_4"), LocationY("k1_line21_4"), 0);
                    // This endText closes the second page's text object, so the next schedule
                    // starts with no text object open.
                    cb.endText();
                }
            }

            // close writes the rest of the PDF into os. iText will not close a document with no
            // pages, and that happens when i1065 is null and no schedule is marked to print.
            document.close();



        }
        /// <summary>
        /// Single-member entry point. A member of 0 adds nothing, so the other overload gets an
        /// empty list and loads every member's schedule.
        /// </summary>
        public void GenerateNJ(Boolean Generate1065, Boolean GenerateK1s, int member, ref ByteArrayOutputStream os)
        {
            // The list holds boxed ints, the element type that the list overload's foreach
            // unboxes.
            ArrayList members = new ArrayList();
            // Only zero is treated as "no member"; a negative number is added and looked up like
            // any other.
            if (member != 0)
                members.Add(member);
            GenerateNJ(Generate1065, GenerateK1s, members, ref os);
        }
        /// <summary>
        /// Builds the NJ schedule list and passes it, with the return figures, to the overload that
        /// takes finished objects. members is the caller's own list, so the caller sees both
        /// changes made here: it is cleared when neither flag is set, and it is filled from the
        /// database when it arrives empty.
        /// </summary>
        public void GenerateNJ(Boolean Generate1065, Boolean GenerateK1s, ArrayList members, ref ByteArrayOutputStream os)
        {

            // One report object serves both the return figures and every schedule, and it is built
            // from this instance's club.
            ReportTaxPrinter2011 x = new ReportTaxPrinter2011(this.club);
            // When Generate1065 is off, the return is never read, and null is passed on in its
            // place.
            ReportTaxPrinter2011.C1065NJ o1065 = Generate1065 ? x.get1065_NJ() : null;

            // The lookup runs when either flag is set, so a return-only run still fills an empty
            // list from the database.
            if (GenerateK1s || Generate1065)
            {
                // An empty list means every member that has a stored NJ schedule row for this
                // club. A caller that wants no schedules must turn both flags off, because an
                // empty list does not mean "none".
                if (members.Count == 0)
                {
                    // The table prefix is joined into the SQL text, while the club ID goes in as a
                    // parameter.
                    IDbCommand sel = club.DB.Cmd("select tnj2_member   from " + club.DB.Prefix + "ICA_TAX11_NJ_K1   where tnj2_club = @club");
                    // Only rows for the current club are returned.
                    club.DB.Param(sel, "@club", club.ID);
                    using (IDataReader r = sel.ExecuteReader())
                    {
                        // The query has no ORDER BY, so the order of members, and so of schedules,
                        // is whatever order the database returns. A member with two rows is added
                        // twice and gets two schedules.
                        while (r.Read())
                        {
                            // The unboxing cast needs the column to hold an Int32. A DBNull, or a
                            // value boxed as a wider integer type, throws InvalidCastException.
                            members.Add((int)r["tnj2_member"]);
                        }
                    }
                }
            }
            else
            {
                // With neither part wanted, no schedules are built, and the final overload gets a
                // null return and an empty list.
                members.Clear();
            }
            // oK1s receives one schedule object per entry in members, in the same order.
            ArrayList oK1s = new ArrayList();
            // Every entry must be a boxed int. Any other type throws InvalidCastException here.
            foreach (Int32 m in members)
            {
                // getK1_NJ is called once per entry, so a member listed twice is read twice.
                ReportTaxPrinter2011.CK1_NJ oK1 = x.getK1_NJ(m);
                // With Generate1065 on and GenerateK1s off, a schedule is still read for every
                // member and passed along, but each one is marked not to print.
                if (GenerateK1s == false)
                    oK1.print = false;
                oK1s.Add(oK1);
            }
            // When both flags are off, this call gets a null return and an empty schedule list.
            GenerateNJ(o1065, oK1s, ref os);


        }
    }


}
