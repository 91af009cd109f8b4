/*
 * Produces filled-in state partnership tax forms as PDF by stamping text and checkmarks onto pages
 * imported from template PDFs, placing each value at coordinates looked up by field key.
 * GenerateWI takes an already built return object and a list of per-member K-1 objects and writes
 * an optional return section followed by one two-page K-1 for each member flagged to print, all
 * into the caller's output stream. The GenerateNJ overloads gather data instead: they turn one
 * member ID or a member list into K-1 objects through ReportTaxPrinter2007 and the shared club
 * field, then hand the results to the GenerateNJ overload that takes the return object and the K-1
 * list. LoadLocations must run before any LocationX or LocationY lookup, because those coordinates
 * come from the location set it loads.
 */
using System.Data;
using System.Collections;
using JalmeTro.Util;
using JalmeTro.ClubAccounting;
using com.lowagie.text;
using com.lowagie.text.pdf;
using java.io;

namespace JalmeTro.ClubAccounting.TaxPrinter2007StatePDF
{
	public partial class PDFGenerator
	{
        /// <summary>
        /// Writes the whole document to os: when i1065 is not null, an instruction page and four
        /// return pages, then two pages for each K-1 in K1s whose print flag is set. Every element
        /// of K1s is cast to CK1_WI by the foreach, so any other element type throws
        /// InvalidCastException.
        /// </summary>
        public void GenerateWI(ReportTaxPrinter2007.C1065WI i1065, ArrayList K1s, ref ByteArrayOutputStream os)
        {
            //open and locate all resources
            LoadLocations("wi");
            // Each template PDF is read from an embedded resource by name; the readers stay open
            // until the method ends, because imported pages refer back to them.
            PdfReader pdfReader07ip030 = new PdfReader(GetSByteFromResource("IRSForms.WI.07ip-030.pdf"));
            PdfReader pdfReader07ip032 = new PdfReader(GetSByteFromResource("IRSForms.WI.07ip-032.pdf"));
            PdfReader pdfReaderK1 = new PdfReader(GetSByteFromResource("IRSForms.WI.irs_wi.pdf"));
            PdfReader pdfReaderK1supp = new PdfReader(GetSByteFromResource("IRSForms.WI.attachment.pdf"));

            {
                // The first page size comes from page 1 of the first return template, including
                // its rotation, and stays in force until setPageSize changes it in the K-1 loop.
                Document document = new Document(pdfReader07ip030.getPageSizeWithRotation(1));
                // The writer is bound to the caller's stream, so everything drawn below lands in
                // os and the file is finished only when document.close runs.
                PdfWriter writer = PdfWriter.getInstance(document, os);
                document.open();
                // One direct content layer, cb, is reused for every page; each newPage starts a
                // fresh page, and later drawing on cb goes onto that new page.
                PdfContentByte cb = writer.getDirectContent();

                //add all necessary pages
                PdfImportedPage page1 = writer.getImportedPage(pdfReader07ip030, 1);
                // Imported pages are 1-based page numbers in their source reader, and each can be
                // stamped onto any number of output pages as a template.
                PdfImportedPage page2 = writer.getImportedPage(pdfReader07ip030, 2);
                PdfImportedPage page3 = writer.getImportedPage(pdfReader07ip030, 3);
                // The two pages of the second template make up the K-1, and the loop reuses them
                // for every printed member.
                PdfImportedPage page4 = writer.getImportedPage(pdfReader07ip032, 1);
                PdfImportedPage page5 = writer.getImportedPage(pdfReader07ip032, 2);
                // The page from irs_wi.pdf is shown as the opening instruction page of the return
                // section, not inside the K-1 loop.
                PdfImportedPage pageK1 = writer.getImportedPage(pdfReaderK1, 1);
                PdfImportedPage pageK1_sup = writer.getImportedPage(pdfReaderK1supp, 1); 

                BaseFont fCourierBold = BaseFont.createFont(BaseFont.COURIER_BOLD, BaseFont.CP1252, false);
                BaseFont fCourier = BaseFont.createFont(BaseFont.COURIER, BaseFont.CP1252, false);
                // Despite its name, fHelvetica is bold Helvetica; it is the font set at size 10
                // for all text drawn in this method, encoded as Windows-1252 and not embedded.
                BaseFont fHelvetica = BaseFont.createFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, false);

                //*** print 1065 if so asked ***
                if (i1065 != null)
                {
                    //show instructions
                    document.newPage();
                    // The matrix 1,0,0,1,0,0 is the identity, so this places the page at the
                    // origin unscaled, the same as the addTemplate(page, 0, 0) form used for the
                    // other pages.
                    cb.addTemplate(pageK1, 1, 0, 0, 1, 0, 0);

                    // Because the instruction page already has content, this newPage starts a
                    // separate page for the first return page instead of drawing over it.
                    document.newPage();

                    //render 1065
                    cb.addTemplate(page1, 0, 0);

                    // showTextAligned is only valid between beginText and endText, and the font
                    // must be set inside that block before the first string is drawn.
                    cb.beginText();
                    cb.setFontAndSize(fHelvetica, 10);

                    //fill in membership 1065 template
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("f3_club_name"), LocationY("f3_club_name"), 0);
                    // The EIN is printed here exactly as stored, while the page headers further on
                    // pass it through CUtils.formatEIN first.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein, LocationX("f3_club_ein"), LocationY("f3_club_ein"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_address, LocationX("f3_club_address"), LocationY("f3_club_address"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_business_code, LocationX("f3_club_business_code"), LocationY("f3_club_business_code"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_city, LocationX("f3_club_city"), LocationY("f3_club_city"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_state, LocationX("f3_club_state"), LocationY("f3_club_state"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_zip, LocationX("f3_club_zip"), LocationY("f3_club_zip"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_formation_state, LocationX("f3_club_formation_state"), LocationY("f3_club_formation_state"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_formation_year, LocationX("f3_club_formation_year"), LocationY("f3_club_formation_year"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.contact_person, LocationX("f3_contact_person"), LocationY("f3_contact_person"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.contact_phone, LocationX("f3_contact_phone"), LocationY("f3_contact_phone"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.contact_fax, LocationX("f3_contact_fax"), LocationY("f3_contact_fax"), 0);

                    // Partner counts are always printed, so a club with no nonresident partners
                    // shows "0" rather than a blank.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.num_partners.ToString("0"), LocationX("f3_num_partners"), LocationY("f3_num_partners"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.num_nonres_partners.ToString("0"), LocationX("f3_num_nonres_partners"), LocationY("f3_num_nonres_partners"), 0);

                    // Money lines on this page are blanked when zero and otherwise rounded to
                    // whole numbers by the "0" format: 0 prints nothing, 1500 prints "1500", and a
                    // fractional 1234.6 would print "1235".
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line5 == 0 ? "" : i1065.line5.ToString("0")), LocationX("f3_line5"), LocationY("f3_line5"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line5_2 == 0 ? "" : i1065.line5_2.ToString("0")), LocationX("f3_line5_2"), LocationY("f3_line5_2"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line5_3 == 0 ? "" : i1065.line5_3.ToString("0")), LocationX("f3_line5_3"), LocationY("f3_line5_3"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line6 == 0 ? "" : i1065.line6.ToString("0")), LocationX("f3_line6"), LocationY("f3_line6"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line6_3 == 0 ? "" : i1065.line6_3.ToString("0")), LocationX("f3_line6_3"), LocationY("f3_line6_3"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line8 == 0 ? "" : i1065.line8.ToString("0")), LocationX("f3_line8"), LocationY("f3_line8"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line8_3 == 0 ? "" : i1065.line8_3.ToString("0")), LocationX("f3_line8_3"), LocationY("f3_line8_3"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line9 == 0 ? "" : i1065.line9.ToString("0")), LocationX("f3_line9"), LocationY("f3_line9"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line9_3 == 0 ? "" : i1065.line9_3.ToString("0")), LocationX("f3_line9_3"), LocationY("f3_line9_3"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line11 == 0 ? "" : i1065.line11.ToString("0")), LocationX("f3_line11"), LocationY("f3_line11"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line11_3 == 0 ? "" : i1065.line11_3.ToString("0")), LocationX("f3_line11_3"), LocationY("f3_line11_3"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line13a == 0 ? "" : i1065.line13a.ToString("0")), LocationX("f3_line13a"), LocationY("f3_line13a"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line13a_3 == 0 ? "" : i1065.line13a_3.ToString("0")), LocationX("f3_line13a_3"), LocationY("f3_line13a_3"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line13d == 0 ? "" : i1065.line13d.ToString("0")), LocationX("f3_line13d"), LocationY("f3_line13d"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line13d_3 == 0 ? "" : i1065.line13d_3.ToString("0")), LocationX("f3_line13d_3"), LocationY("f3_line13d_3"), 0);

                    cb.endText();

                    // Checkmarks are drawn only after endText has closed the text block, so
                    // whatever setCheckbox puts on cb sits outside the beginText/endText pair;
                    // each flag that is set marks its own box, and several can be marked at once.
                    if (i1065.c1_partnership)
                        setCheckbox(cb, LocationX("f3_c1_partnership"), LocationY("f3_c1_partnership"));
                    if (i1065.c2_llp)
                        setCheckbox(cb, LocationX("f3_c2_llp"), LocationY("f3_c2_llp"));
                    if (i1065.c3_lp)
                        setCheckbox(cb, LocationX("f3_c3_lp"), LocationY("f3_c3_lp"));
                    if (i1065.c4_llc)
                        setCheckbox(cb, LocationX("f3_c4_llc"), LocationY("f3_c4_llc"));
                    if (i1065.c5_other)
                        setCheckbox(cb, LocationX("f3_c5_other"), LocationY("f3_c5_other"));
                    if (i1065.c_amended)
                        setCheckbox(cb, LocationX("f3_c_amended"), LocationY("f3_c_amended"));
                    if (i1065.c_final)
                        setCheckbox(cb, LocationX("f3_c_final"), LocationY("f3_c_final"));

                    //render 1065
                    document.newPage();
                    // The second return page gets the same template-then-text sequence, starting
                    // with the club name and EIN at the shared header coordinates.
                    cb.addTemplate(page2, 0, 0);

                    //fill in header of second page
                    cb.beginText();
                    cb.setFontAndSize(fHelvetica, 10);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("header_club_name"), LocationY("header_club_name"), 0);
                    // The header keys are the same on every continuation page, so the second page,
                    // the third page and the attachment, plus the second K-1 page, all put name
                    // and EIN at identical positions.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("header_club_ein"), LocationY("header_club_ein"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line16d == 0 ? "" : i1065.line16d.ToString("0")), LocationX("f3_line16d"), LocationY("f3_line16d"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line16d_3 == 0 ? "" : i1065.line16d_3.ToString("0")), LocationX("f3_line16d_3"), LocationY("f3_line16d_3"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line16l == 0 ? "" : i1065.line16l.ToString("0")), LocationX("f3_line16l"), LocationY("f3_line16l"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line16l_3 == 0 ? "" : i1065.line16l_3.ToString("0")), LocationX("f3_line16l_3"), LocationY("f3_line16l_3"), 0);

                    cb.endText();

                    // The paid checkbox depends only on whether line16l is nonzero; a negative
                    // amount marks it too.
                    if (i1065.line16l != 0)
                        setCheckbox(cb, LocationX("f3_c_paid"), LocationY("f3_c_paid"));

                    //render a page
                    document.newPage();
                    cb.addTemplate(page3, 0, 0);

                    //fill in page header
                    cb.beginText();
                    cb.setFontAndSize(fHelvetica, 10);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("header_club_name"), LocationY("header_club_name"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("header_club_ein"), LocationY("header_club_ein"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line_18a.ToString("0")), LocationX("f3_line_18a"), LocationY("f3_line_18a"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line_18a_2.ToString("0")), LocationX("f3_line_18a_2"), LocationY("f3_line_18a_2"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line_18a_3.ToString("0")), LocationX("f3_line_18a_3"), LocationY("f3_line_18a_3"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line_18c.ToString("0")), LocationX("f3_line_18c"), LocationY("f3_line_18c"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line_18c_3.ToString("0")), LocationX("f3_line_18c_3"), LocationY("f3_line_18c_3"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line_19a.ToString("0")), LocationX("f3_line_19a"), LocationY("f3_line_19a"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line_19a_3.ToString("0")), LocationX("f3_line_19a_3"), LocationY("f3_line_19a_3"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line_19b.ToString("0")), LocationX("f3_line_19b"), LocationY("f3_line_19b"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line_19b_3.ToString("0")), LocationX("f3_line_19b_3"), LocationY("f3_line_19b_3"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line_20a.ToString("0")), LocationX("f3_line_20a"), LocationY("f3_line_20a"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line_20a_2.ToString("0")), LocationX("f3_line_20a_2"), LocationY("f3_line_20a_2"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line_20a_3.ToString("0")), LocationX("f3_line_20a_3"), LocationY("f3_line_20a_3"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line_20b.ToString("0")), LocationX("f3_line_20b"), LocationY("f3_line_20b"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line_20b_3.ToString("0")), LocationX("f3_line_20b_3"), LocationY("f3_line_20b_3"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line_21.ToString("0")), LocationX("f3_line_21"), LocationY("f3_line_21"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line_21_3.ToString("0")), LocationX("f3_line_21_3"), LocationY("f3_line_21_3"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line_22_3.ToString("0")), LocationX("f3_line_22_3"), LocationY("f3_line_22_3"), 0);

                    cb.endText();

                    //render a page
                    document.newPage();
                    // The attachment page closes the return section; its three column totals below
                    // are likewise printed even when zero.
                    cb.addTemplate(pageK1_sup, 0, 0);

                    //fill in page header
                    cb.beginText();
                    cb.setFontAndSize(fHelvetica, 10);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("header_club_name"), LocationY("header_club_name"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("header_club_ein"), LocationY("header_club_ein"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.att_col1.ToString("0")), LocationX("att_col1"), LocationY("att_col1"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.att_col2.ToString("0")), LocationX("att_col2"), LocationY("att_col2"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.att_col3.ToString("0")), LocationX("att_col3"), LocationY("att_col3"), 0);

                    cb.endText();
                }


                //*** Print K1s ***
                foreach (ReportTaxPrinter2007.CK1_WI k1 in K1s)
                {
                    // Members whose print flag is false are skipped entirely and add no pages.
                    if (k1.print)
                    {
                        // setPageSize takes effect on the next newPage, so it is called before
                        // newPage to give each K-1 page the size of the K-1 template.
                        document.setPageSize(pdfReader07ip032.getPageSizeWithRotation(1));

                        document.newPage();
                        cb.addTemplate(page4, 0, 0);

                        cb.beginText();
                        cb.setFontAndSize(fHelvetica, 10);
                        // K-1 page one prints the EIN raw, while the header on K-1 page two
                        // formats it with CUtils.formatEIN.
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_ein, LocationX("k1_club_ein"), LocationY("k1_club_ein"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_name, LocationX("k1_club_name"), LocationY("k1_club_name"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_address, LocationX("k1_club_address"), LocationY("k1_club_address"), 0);
                        // City, state and zip are joined into one line, so "Town", "ST" and
                        // "12345" give "Town, ST 12345".
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_city + ", " + k1.club_state + " " + k1.club_zip, LocationX("k1_club_address2"), LocationY("k1_club_address2"), 0);

                        // The member's SSN goes through CUtils.formatSSN before printing, unlike
                        // the name and address strings, which print as stored.
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), LocationX("k1_ssn"), LocationY("k1_ssn"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.name, LocationX("k1_name"), LocationY("k1_name"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.address, LocationX("k1_address"), LocationY("k1_address"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.city + ", " + k1.state + " " + k1.zip, LocationX("k1_address2"), LocationY("k1_address2"), 0);

                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.partner_type, LocationX("k1_partner_type"), LocationY("k1_partner_type"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.res_state, LocationX("k1_res_state"), LocationY("k1_res_state"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.irs_center, LocationX("k1_irs_center"), LocationY("k1_irs_center"), 0);

                        // These amounts use two decimals, so 12.5 prints as "12.50" and zero
                        // prints as "0.00".
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d1_1.ToString("0.00"), LocationX("k1_d1_1"), LocationY("k1_d1_1"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d1_2.ToString("0.00"), LocationX("k1_d1_2"), LocationY("k1_d1_2"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d1_3.ToString("0.00"), LocationX("k1_d1_3"), LocationY("k1_d1_3"), 0);

                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d2_1.ToString("0.00"), LocationX("k1_d2_1"), LocationY("k1_d2_1"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d2_2.ToString("0.00"), LocationX("k1_d2_2"), LocationY("k1_d2_2"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d2_3.ToString("0.00"), LocationX("k1_d2_3"), LocationY("k1_d2_3"), 0);

                        // The apportionment percentage is a string and is right-aligned as given,
                        // with no formatting applied.
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.app_percentage, LocationX("k1_app_percentage"), LocationY("k1_app_percentage"), 0);

                        // Each K-1 line row has numeric columns rounded to whole numbers and
                        // printed even when zero, plus a fourth column that is a string drawn
                        // unchanged.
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


                        if (k1.line11_text != "")
                        {
                            cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line11_text, LocationX("k1_line11_text"), LocationY("k1_line11_text"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line11.ToString("0"), LocationX("k1_line11"), LocationY("k1_line11"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line11_3.ToString("0"), LocationX("k1_line11_3"), LocationY("k1_line11_3"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line11_4, LocationX("k1_line11_4"), LocationY("k1_line11_4"), 0);
                        }

                        cb.endText();

                        // The K-1 checkboxes follow the same rule as the return page: each one is
                        // drawn after endText, only when its flag is true.
                        if (k1.c_general)
                            setCheckbox(cb, LocationX("k1_c_general"), LocationY("k1_c_general"));
                        if (k1.c_limited)
                            setCheckbox(cb, LocationX("k1_c_limited"), LocationY("k1_c_limited"));
                        if (k1.c_domestic)
                            setCheckbox(cb, LocationX("k1_c_domestic"), LocationY("k1_c_domestic"));
                        if (k1.c_final)
                            setCheckbox(cb, LocationX("k1_c_final"), LocationY("k1_c_final"));
                        if (k1.c_amended)
                            setCheckbox(cb, LocationX("k1_c_amended"), LocationY("k1_c_amended"));
                        if (k1.c_apportionment)
                            setCheckbox(cb, LocationX("k1_c_apportionment"), LocationY("k1_c_apportionment"));

                        //second pg of K1
                        document.newPage();
                        // The second K-1 page uses the header coordinates shared with the
                        // continuation pages of the return.
                        cb.addTemplate(page5, 0, 0);

                        cb.beginText();
                        cb.setFontAndSize(fHelvetica, 10);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_name, LocationX("header_club_name"), LocationY("header_club_name"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(k1.club_ein), LocationX("header_club_ein"), LocationY("header_club_ein"), 0);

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


                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18a.ToString("0"), LocationX("k1_line18a"), LocationY("k1_line18a"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18a_2.ToString("0"), LocationX("k1_line18a_2"), LocationY("k1_line18a_2"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18a_3.ToString("0"), LocationX("k1_line18a_3"), LocationY("k1_line18a_3"), 0);

                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18c.ToString("0"), LocationX("k1_line18c"), LocationY("k1_line18c"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18c_2.ToString("0"), LocationX("k1_line18c_2"), LocationY("k1_line18c_2"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18c_3.ToString("0"), LocationX("k1_line18c_3"), LocationY("k1_line18c_3"), 0);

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

                        // Closes the text block of the second K-1 page before the loop moves on to
                        // the next member.
                        cb.endText();
                    }
                }

                // Closing the document writes the remaining PDF structure into os; until then the
                // stream holds an incomplete file.
                document.close();
            }





        }
        /// <summary>
        /// A member of 0 means no particular member, so the list stays empty and the list overload
        /// then loads every K-1 member of the club; any other value, say 42, produces a list
        /// holding only 42.
        /// </summary>
        public void GenerateNJ(bool Generate1065, bool GenerateK1s, int member, ref ByteArrayOutputStream os)
        {
            ArrayList members = new ArrayList();

            if (member != 0)
                members.Add(member);

            // Delegates with the one-element or empty list, so both entry points share one code
            // path.
            GenerateNJ(Generate1065, GenerateK1s, members, ref os);
        }

        /// <summary>
        /// Builds the return object and K-1 objects for the club held in the club field and passes
        /// them on. The members list is changed in place, by filling it from the database or
        /// clearing it, and because ArrayList is a reference type the caller sees those changes.
        /// </summary>
        public void GenerateNJ(bool Generate1065, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os)
        {
            // One report instance serves both the return and every K-1 lookup below.
            ReportTaxPrinter2007 rtp = new ReportTaxPrinter2007(club);
            // The return object is fetched only when requested; otherwise null goes downstream.
            ReportTaxPrinter2007.C1065NJ i1065 = Generate1065 ? rtp.get1065_NJ() : null;
            // If either flag is set, an empty list is filled from the database; if neither is set,
            // the list is cleared, so no K-1 objects are built and only a null return object is
            // passed on.
            if (GenerateK1s || Generate1065)
            {
                //get all k1's if neccessary
                if (members.Count == 0)
                {
                    // Selects every member that has a K-1 row for this club; the table name gets
                    // the database prefix through string concatenation, while the club ID is bound
                    // as the @club parameter.
                    IDbCommand cmd = club.DB.Cmd(
                                        "select tnj2_member " +
                                        "  from " + club.DB.Prefix + "ICA_TAX07_NJ_K1 " +
                                        "  where tnj2_club = @club");
                    // Binds club.ID to @club so the query is limited to this club's rows.
                    club.DB.Param(cmd, "@club", club.ID);
                    // The using block disposes the reader even if a row fails to convert.
                    using (IDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The unboxing cast needs the column to come back as a 32-bit integer;
                            // any other type throws InvalidCastException.
                            members.Add((int)reader["tnj2_member"]);
                        }
                    }
                }
            }
            else
                members.Clear();

            // Every member in the list gets a K-1 object, whether or not K-1s are requested.
            ArrayList K1s = new ArrayList();
            foreach (int memberID in members)
            {
                // Each member's K-1 data comes from the report object; when only the return is
                // requested, the print flag is cleared on that object before it is added, so the
                // member stays in the list but is marked not to print.
                ReportTaxPrinter2007.CK1_NJ k1 = rtp.getK1_NJ(memberID);

                //not generating k1's
                if (!GenerateK1s)
                    k1.print = false;

                K1s.Add(k1);
            }

            // Passes the possibly null return object and the K-1 list to the overload that writes
            // the pages into os.
            GenerateNJ(i1065, K1s, ref os);
        }
    }
}
