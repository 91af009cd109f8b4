/*
 * Fills New York partnership return pages (IT-204, its attachment sheet and IT-204 K-1 forms) by
 * drawing text and check marks over pages imported from embedded template PDFs, and turns
 * Massachusetts requests into a member list for another generator. GenerateNY opens the templates
 * and writes each page the same way. It adds an imported page as the background, then draws values
 * at coordinates looked up by key from the location set loaded at its start. It then closes the
 * document into the output stream. The two GenerateMA overloads turn the member selection into a
 * list of member numbers, fetch one K-1 object per member, and pass them with the optional F3
 * object to a further GenerateMA overload.
 */
using System;
using System.IO;
using System.Linq;
using com.lowagie.text;
using com.lowagie.text.pdf;
using java.io;

namespace JalmeTro.ClubAccounting.TaxPrinter2008StatePDF
{
    public partial class PDFGenerator
    {
        /// <summary>
        /// Writes the return pages for i204, plus K-1 pages for each selected partner, into os. The
        /// return section needs i204.generated. The K-1 section runs whenever i204 is non-null and
        /// members is non-empty, whatever generated says. A null i204 skips both sections, so the
        /// document reaches close with no pages added.
        /// </summary>
        public void GenerateNY(ReportTaxPrinter2008.C204NY i204, System.Collections.ArrayList members, ref ByteArrayOutputStream os)
        {
            // Must run before any LocationX or LocationY call below, because every field position
            // on the form pages is looked up by key from the "ny" location set.
            LoadLocations("ny");

            // Always include cover sheets
            bool GenerateCover = true;

            // The _grid suffix picks another set of template files when UseGridsForNY is on. The
            // same switch applies to all three form templates, while the cover sheet below has a
            // single file.
            PdfReader OriginalPDF1 = new PdfReader(GetSByteFromResource("IRSForms.NY.it204" + (UseGridsForNY ? "_grid" : "") + ".pdf"));
            PdfReader OriginalPDF2 = new PdfReader(GetSByteFromResource("IRSForms.NY.it204att" + (UseGridsForNY ? "_grid" : "") + ".pdf"));
            PdfReader OriginalPDF3 = new PdfReader(GetSByteFromResource("IRSForms.NY.it204k1" + (UseGridsForNY ? "_grid" : "") + ".pdf"));
            //cover sheet
            PdfReader OriginalPDF4 = new PdfReader(GetSByteFromResource("IRSForms.NY.irs_ny.pdf"));

            // The page size comes from page 1 of the first template, so every page takes that
            // size, including the attachment sheet drawn without a template.
            Document doc = new Document(OriginalPDF1.getPageSizeWithRotation(1));
            // The writer sends its output into os; the PDF in os is only complete after doc.close
            // at the end of the method.
            PdfWriter writer = PdfWriter.getInstance(doc, os);
            doc.open();

            // One direct content layer is reused for the whole document; after each doc.newPage it
            // draws onto the new current page.
            PdfContentByte cb = writer.getDirectContent();
            doc.setPageSize(OriginalPDF1.getPageSizeWithRotation(1));

            // Each imported page is created once and added as a template wherever needed, so the
            // K-1 pages repeated for several partners reuse the same imported pages.
            PdfImportedPage page1 = writer.getImportedPage(OriginalPDF1, 1);
            PdfImportedPage page2 = writer.getImportedPage(OriginalPDF1, 2);
            PdfImportedPage page3 = writer.getImportedPage(OriginalPDF1, 3);
            PdfImportedPage page4 = writer.getImportedPage(OriginalPDF1, 4);
            PdfImportedPage page5 = writer.getImportedPage(OriginalPDF1, 5);
            PdfImportedPage page6 = writer.getImportedPage(OriginalPDF1, 6);
            PdfImportedPage page7 = writer.getImportedPage(OriginalPDF1, 7);
            PdfImportedPage page8 = writer.getImportedPage(OriginalPDF1, 8);

            // The two attachment template pages are imported but not placed on any page below.
            PdfImportedPage page9 = writer.getImportedPage(OriginalPDF2, 1);
            PdfImportedPage page10 = writer.getImportedPage(OriginalPDF2, 2);

            // Four K-1 template pages; every selected partner gets all four, in this order.
            PdfImportedPage page11 = writer.getImportedPage(OriginalPDF3, 1);
            PdfImportedPage page12 = writer.getImportedPage(OriginalPDF3, 2);
            PdfImportedPage page13 = writer.getImportedPage(OriginalPDF3, 3);
            PdfImportedPage page14 = writer.getImportedPage(OriginalPDF3, 4);

            // Cover sheet template, placed before the return pages.
            PdfImportedPage page15 = writer.getImportedPage(OriginalPDF4, 1);

            BaseFont fontBold = BaseFont.createFont(BaseFont.COURIER_BOLD, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);

            BaseFont font = BaseFont.createFont(BaseFont.COURIER, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);

            // Helvetica bold is used only on the attachment sheet, at 12 and 9 points.
            BaseFont font2 = BaseFont.createFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);


            // OCR Extended routines
            byte[] b_ocr = GetByteFromResource("OCRAEXT.TTF");
            // GetTempFileName creates a file and returns its path. Appending .TTF gives a second
            // path, which File.Create makes to hold the font bytes. That second path is deleted
            // after doc.close at the end of the method.
            string fn_ocr = Path.GetTempFileName() + ".TTF";
            FileStream fs_ocr = System.IO.File.Create(fn_ocr);
            fs_ocr.Write(b_ocr, 0, b_ocr.Length);
            fs_ocr.Close();

            // The font loaded from the temp file is replaced on the next line by Courier, so every
            // later setFontAndSize(base_ocr, ...) selects Courier.
            BaseFont base_ocr = BaseFont.createFont(fn_ocr, BaseFont.IDENTITY_H, BaseFont.EMBEDDED);
            base_ocr = BaseFont.createFont(BaseFont.COURIER, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);

            // IRS 1065
            #region IRS1065
            string ein = "";

            // The return section and the K-1 section each test i204 for null on their own.
            if (i204 != null)
            {
                // The cover, return pages and attachment are written only when generated is set;
                // without it, only K-1 pages can appear.
                if (i204.generated)
                {
                    // GenerateCover is set to true above, so the cover sheet is added whenever the
                    // return is.
                    if (GenerateCover)
                    {
                        doc.newPage();
                        cb.addTemplate(page15, 1.0f, 0, 0, 1.0f, 0, 0);
                    }

                    doc.newPage();
                    // Each form page follows the same steps: newPage, addTemplate with an identity
                    // transform (scale 1, no offset) to lay the template as background, beginText,
                    // the optional draft overlay, the values, then endText. beginText and endText
                    // must stay paired, because the text calls between them belong to one text
                    // block.
                    cb.addTemplate(page1, 1.0f, 0, 0, 1.0f, 0, 0);
                    cb.beginText();
                    // ShowDraftText is called inside the open text block, so it has to stay after
                    // beginText.
                    if (IsDraftNY) ShowDraftText(ref cb);

                    // base_ocr is set, then immediately replaced by font; the page 1 text uses the
                    // 10-point Courier from font.
                    cb.setFontAndSize(base_ocr, 10.0f);

                    cb.setFontAndSize(font, 10.0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i204.club_name, LocationX("p1_club_name"), LocationY("p1_club_name"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i204.club_address, LocationX("p1_club_address"), LocationY("p1_club_address"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i204.club_city, LocationX("p1_club_city"), LocationY("p1_club_city"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i204.club_state, LocationX("p1_club_state"), LocationY("p1_club_state"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i204.club_zip, LocationX("p1_club_zip"), LocationY("p1_club_zip"), 0);

                    // Keeps only the ASCII digits of club_ein before formatting. For example,
                    // "12-3456789" becomes "123456789". The K-1 pages and the attachment sheet
                    // pass club_ein to formatEIN as stored.
                    for (int i = 0; i < i204.club_ein.Length; i++)
                    {
                        if (i204.club_ein[i] >= '0' && i204.club_ein[i] <= '9')
                        {
                            ein = ein + i204.club_ein[i];
                        }
                    }

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(ein), LocationX("p1_club_ein"), LocationY("p1_club_ein"), 0);
                    // Activity, product and the 525990 code are fixed strings printed for every
                    // club, not values from i204.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Finance", LocationX("p1_business_activity"), LocationY("p1_business_activity"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Investment Club", LocationX("p1_principal_product"), LocationY("p1_principal_product"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "525990", LocationX("p1_naic_code"), LocationY("p1_naic_code"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i204.date_started, LocationX("p1_date_started"), LocationY("p1_date_started"), 0);

                    // The reason is printed only when one of the two No answers to question 3
                    // (c3_2 or c3_4) is checked.
                    if (i204.c3_2 || i204.c3_4) { cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i204.reason, LocationX("p1_reason"), LocationY("p1_reason"), 0); }

                    // The same partner count goes in two places on page 1.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "" + i204.getNumOfPartners(), LocationX("p1_num_of_partners_1"), LocationY("p1_num_of_partners_1"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "" + i204.getNumOfPartners(), LocationX("p1_num_of_partners_4"), LocationY("p1_num_of_partners_4"), 0);
                    // Counts partners flagged as full-year or part-year State residents. A partner
                    // with both flags counts once, so flags (full), (full and part) and (neither)
                    // across three partners give 2.
                    int num_NY_resident = 0;
                    for (int i = 0; i < i204.getNumOfPartners(); i++)
                    {
                        ReportTaxPrinter2008.C204record_NY partner = i204.getPartner(i);
                        if (partner.nys_full || partner.nys_part) num_NY_resident++;
                    }
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "" + num_NY_resident, LocationX("p1_num_of_res_partners"), LocationY("p1_num_of_res_partners"), 0);

                    /* question 1 */
                    if (i204.c1_1) setCrossNY(cb, LocationX("p1_c1_gp"), LocationY("p1_c1_gp"), true);
                    if (i204.c1_2) setCrossNY(cb, LocationX("p1_c1_llp"), LocationY("p1_c1_llp"), true);
                    if (i204.c1_3) setCrossNY(cb, LocationX("p1_c1_lp"), LocationY("p1_c1_lp"), true);
                    if (i204.c1_4) setCrossNY(cb, LocationX("p1_c1_llc"), LocationY("p1_c1_llc"), true);
                    if (i204.c1_5) setCrossNY(cb, LocationX("p1_c1_other"), LocationY("p1_c1_other"), true);

                    /* question 2 */
                    if (i204.c2_1) setCrossNY(cb, LocationX("p1_NewAddress"), LocationY("p1_NewAddress"), true);
                    if (i204.c2_2) setCrossNY(cb, LocationX("p1_Initial"), LocationY("p1_Initial"), true);
                    if (i204.c2_3) setCrossNY(cb, LocationX("p1_Amended"), LocationY("p1_Amended"), true);

                    if (i204.c2_4) setCrossNY(cb, LocationX("p1_Final"), LocationY("p1_Final"), true);

                    /* question 3 */
                    if (i204.c3_1) setCrossNY(cb, LocationX("p1_2YearsAgo_Yes"), LocationY("p1_2YearsAgo_Yes"), true);
                    if (i204.c3_2) setCrossNY(cb, LocationX("p1_2YearsAgo_No"), LocationY("p1_2YearsAgo_No"), true);
                    if (i204.c3_3) setCrossNY(cb, LocationX("p1_1YearAgo_Yes"), LocationY("p1_1YearAgo_Yes"), true);
                    if (i204.c3_4) setCrossNY(cb, LocationX("p1_1YearAgo_No"), LocationY("p1_1YearAgo_No"), true);


                    /* question B, 1 */
                    setCrossNY(cb, LocationX("p1_lineB1_No"), LocationY("p1_lineB1_No"), true);
                    // These boxes, and the B1 box just above, are checked No for every return,
                    // whatever the i204 flags hold.
                    setCrossNY(cb, LocationX("p1_lineG1_No"), LocationY("p1_lineG1_No"), true);
                    setCrossNY(cb, LocationX("p1_lineG2_No"), LocationY("p1_lineG2_No"), true);
                    setCrossNY(cb, LocationX("p1_line_HNo"), LocationY("p1_line_HNo"), true);
                    setCrossNY(cb, LocationX("p1_line_INo"), LocationY("p1_line_INo"), true);
                    setCrossNY(cb, LocationX("p1_line_KNo"), LocationY("p1_line_KNo"), true);
                    setCrossNY(cb, LocationX("p1_line_MNo"), LocationY("p1_line_MNo"), true);
                    setCrossNY(cb, LocationX("p1_line_ONo"), LocationY("p1_line_ONo"), true);

                    setCrossNY(cb, LocationX("p1_line_D1No"), LocationY("p1_line_D1No"), true);

                    // J, L and N each get exactly one box: Yes when the flag is set, otherwise the
                    // matching No below.
                    if (i204.lineJ) setCrossNY(cb, LocationX("p1_line_JYes"), LocationY("p1_line_JYes"), true);
                    if (i204.lineL) setCrossNY(cb, LocationX("p1_line_LYes"), LocationY("p1_line_LYes"), true);
                    if (i204.lineN) setCrossNY(cb, LocationX("p1_line_NYes"), LocationY("p1_line_NYes"), true);

                    if (!i204.lineJ) setCrossNY(cb, LocationX("p1_line_JNo"), LocationY("p1_line_JNo"), true);
                    if (!i204.lineL) setCrossNY(cb, LocationX("p1_line_LNo"), LocationY("p1_line_LNo"), true);
                    if (!i204.lineN) setCrossNY(cb, LocationX("p1_line_NNo"), LocationY("p1_line_NNo"), true);

                    cb.endText();


                    // Pages 2 to 4 carry no values; they are added with only the draft overlay
                    // when IsDraftNY is set.
                    doc.newPage();
                    cb.addTemplate(page2, 1.0f, 0, 0, 1.0f, 0, 0);
                    cb.beginText();
                    if (IsDraftNY) ShowDraftText(ref cb);
                    cb.setFontAndSize(base_ocr, 10.0f);
                    cb.endText();

                    doc.newPage();
                    cb.addTemplate(page3, 1.0f, 0, 0, 1.0f, 0, 0);
                    cb.beginText();
                    if (IsDraftNY) ShowDraftText(ref cb);
                    cb.setFontAndSize(base_ocr, 10.0f);
                    cb.endText();

                    doc.newPage();
                    cb.addTemplate(page4, 1.0f, 0, 0, 1.0f, 0, 0);
                    cb.beginText();
                    if (IsDraftNY) ShowDraftText(ref cb);
                    cb.setFontAndSize(base_ocr, 10.0f);
                    cb.endText();

                    doc.newPage();
                    cb.addTemplate(page5, 1.0f, 0, 0, 1.0f, 0, 0);
                    cb.beginText();
                    if (IsDraftNY) ShowDraftText(ref cb);
                    cb.setFontAndSize(base_ocr, 10.0f);

                    /* page 5 */
                    cb.setFontAndSize(font, 10.0f);
                    // Amounts are right-aligned and formatted with ToString("0"), so they have no
                    // decimal places, a fractional value is rounded, and a trailing period is
                    // added. For example, 1234 prints as "1234.". A value equal to 0 prints blank.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i204.line91 == 0 ? "" : i204.line91.ToString("0") + ".", LocationX("p5_line91"), LocationY("p5_line91"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i204.line92 == 0 ? "" : i204.line92.ToString("0") + ".", LocationX("p5_line92"), LocationY("p5_line92"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i204.line94 == 0 ? "" : i204.line94.ToString("0") + ".", LocationX("p5_line94"), LocationY("p5_line94"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i204.line95 == 0 ? "" : i204.line95.ToString("0") + ".", LocationX("p5_line95"), LocationY("p5_line95"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i204.line97 == 0 ? "" : i204.line97.ToString("0") + ".", LocationX("p5_line97"), LocationY("p5_line97"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i204.line99 == 0 ? "" : i204.line99.ToString("0") + ".", LocationX("p5_line99"), LocationY("p5_line99"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i204.line102 == 0 ? "" : i204.line102.ToString("0") + ".", LocationX("p5_line102"), LocationY("p5_line102"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i204.line103 == 0 ? "" : i204.line103.ToString("0") + ".", LocationX("p5_line103"), LocationY("p5_line103"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i204.line104 == 0 ? "" : i204.line104.ToString("0") + ".", LocationX("p5_line104"), LocationY("p5_line104"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i204.line106 == 0 ? "" : i204.line106.ToString("0") + ".", LocationX("p5_line106"), LocationY("p5_line106"), 0);
                    // Same rule written with the test reversed: nonzero prints the number with a
                    // period, zero prints blank.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i204.line106b_1 != 0 ? i204.line106b_1.ToString("0") + "." : "", LocationX("p5_line106b_1"), LocationY("p5_line106b_1"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i204.line106b_2 != 0 ? i204.line106b_2.ToString("0") + "." : "", LocationX("p5_line106b_2"), LocationY("p5_line106b_2"), 0);

                    cb.endText();

                    doc.newPage();
                    cb.addTemplate(page6, 1.0f, 0, 0, 1.0f, 0, 0);
                    cb.beginText();
                    if (IsDraftNY) ShowDraftText(ref cb);
                    cb.setFontAndSize(base_ocr, 10.0f);

                    /* page 6 */
                    cb.setFontAndSize(font, 10.0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i204.line107_num, LocationX("p6_line107_num"), LocationY("p6_line107_num"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i204.line107a != 0 ? i204.line107a.ToString("0") + "." : "", LocationX("p6_line107a"), LocationY("p6_line107a"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i204.line107b, LocationX("p6_line107b"), LocationY("p6_line107b"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i204.line108 != 0 ? i204.line108.ToString("0") + "." : "", LocationX("p6_line108"), LocationY("p6_line108"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i204.line109_num, LocationX("p6_line109_num"), LocationY("p6_line109_num"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i204.line109a != 0 ? i204.line109a.ToString("0") + "." : "", LocationX("p6_line109a"), LocationY("p6_line109a"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i204.line109b, LocationX("p6_line109b"), LocationY("p6_line109b"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i204.line110 != 0 ? i204.line110.ToString("0") + "." : "", LocationX("p6_line110"), LocationY("p6_line110"), 0);

                    cb.endText();

                    doc.newPage();
                    cb.addTemplate(page7, 1.0f, 0, 0, 1.0f, 0, 0);
                    cb.beginText();
                    if (IsDraftNY) ShowDraftText(ref cb);
                    cb.setFontAndSize(base_ocr, 10.0f);

                    /* page 7 */
                    setCrossNY(cb, LocationX("p7_line_117No"), LocationY("p7_line_117No"), true);
                    cb.endText();

                    doc.newPage();
                    cb.addTemplate(page8, 1.0f, 0, 0, 1.0f, 0, 0);
                    cb.beginText();
                    if (IsDraftNY) ShowDraftText(ref cb);
                    cb.setFontAndSize(base_ocr, 10.0f);
                    cb.endText();

                    /* partners list */
                    int num_NYs_partners = 0;
                    // Counts partners flagged nys_nonres. A nonzero count adds the attachment
                    // sheet and is printed on it.
                    for (int i = 0; i < i204.getNumOfPartners(); i++)
                    {
                        ReportTaxPrinter2008.C204record_NY partner = i204.getPartner(i);
                        if (partner.nys_nonres) num_NYs_partners++;
                    }

                    // With no nonresident partners the return ends at page 8 with no attachment.
                    if (num_NYs_partners != 0)
                    {
                        // The attachment page has no template background and no draft overlay. Its
                        // text sits at fixed coordinates, not location keys, with x at 50 and y
                        // falling from 750 down the page.
                        doc.newPage();
                        cb.beginText();

                        // The 12-point title is followed by the club lines in 9 point.
                        cb.setFontAndSize(font2, 12.0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Attachment to 2008 Form IT-204", 50.0f, 750, 0);

                        cb.setFontAndSize(font2, 9.0f);

                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CLUB NAME : " + i204.club_name, 50.0f, 730, 0);

                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CLUB ADDRESS : " + i204.club_address + " " + i204.club_city + " " + i204.club_state + " " + i204.club_zip, 50.0f, 710, 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CLUB TAX ID : " + CUtils.formatEIN(i204.club_ein), 50.0f, 690, 0);

                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "• This partnership has no income derived from New York sources. ", 50.0f, 580, 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "• All other Article 22 partners in the partnership are nonresidents of New York State", 50.0f, 560, 0);
                        // Prints the nonresident count from the loop above; for example, with two
                        // nonresident partners the line reads "There are a total of 2 nonresident
                        // partners."
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "• There are a total of " + num_NYs_partners + " nonresident partners.", 50.0f, 540, 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "• If at any time in the course of an audit it is deemed necessary to have copies of ", 50.0f, 520, 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "  Forms IT-204-IP for nonresident partners, we will supply this information.", 50.0f, 500, 0);


                        cb.endText();
                    }
                }
            }
            #endregion
            // IRS K-1
            #region IRS1065-K1

            if (i204 != null)
            {
                // An empty members list writes no K-1 pages in this method; there is no fall-back
                // to every partner here.
                if (members.Count > 0)
                {
                    // K-1 pages come out in i204's partner order, not the order of entries in
                    // members.
                    for (int i = 0; i < i204.getNumOfPartners(); i++)
                    {

                        // The partner is included only when its id is in members.
                        // ArrayList.Contains compares boxed values with Equals, so entries must be
                        // the same type as k1.id to match; a boxed long 5 does not equal a boxed
                        // int 5.
                        ReportTaxPrinter2008.C204record_NY k1 = i204.getPartner(i);
                        //this k1 has been selected
                        if (members.Contains(k1.id))
                        {
                            // Each selected partner gets the four K-1 pages in sequence, each
                            // built with the same newPage, template, text-block steps as the
                            // return pages.
                            doc.newPage();
                            cb.addTemplate(page11, 1.0f, 0, 0, 1.0f, 0, 0);
                            cb.beginText();
                            if (IsDraftNY) ShowDraftText(ref cb);
                            cb.setFontAndSize(base_ocr, 10.0f);

                            cb.setFontAndSize(font, 10.0f);

                            cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i204.club_name, LocationX("k1_p1_club_name"), LocationY("k1_p1_club_name"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i204.club_ein), LocationX("k1_p1_club_ein"), LocationY("k1_p1_club_ein"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.name, LocationX("k1_p1_name"), LocationY("k1_p1_name"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.address1 + " " + k1.address2, LocationX("k1_p1_address"), LocationY("k1_p1_address"), 0);
                            // The SSN is passed through formatSSN as stored on the partner record.
                            cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), LocationX("k1_p1_ssn"), LocationY("k1_p1_ssn"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.city, LocationX("k1_p1_city"), LocationY("k1_p1_city"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.state, LocationX("k1_p1_state"), LocationY("k1_p1_state"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.zip, LocationX("k1_p1_zip"), LocationY("k1_p1_zip"), 0);

                            // Each of the six d values is drawn in two pieces. The integer part
                            // ends in a period and is right-aligned at its _int key. The
                            // fractional part, requested with 4 digits, is left-aligned at its
                            // _float key. Together they read as one number split at the period.
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(k1.d1_1, false, true) + ".", LocationX("k1_p1_d1_1_int"), LocationY("k1_p1_d1_1_int"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.getFloatPart(k1.d1_1, false, true, 4), LocationX("k1_p1_d1_1_float"), LocationY("k1_p1_d1_1_float"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(k1.d1_2, false, true) + ".", LocationX("k1_p1_d1_2_int"), LocationY("k1_p1_d1_2_int"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.getFloatPart(k1.d1_2, false, true, 4), LocationX("k1_p1_d1_2_float"), LocationY("k1_p1_d1_2_float"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(k1.d1_3, false, true) + ".", LocationX("k1_p1_d1_3_int"), LocationY("k1_p1_d1_3_int"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.getFloatPart(k1.d1_3, false, true, 4), LocationX("k1_p1_d1_3_float"), LocationY("k1_p1_d1_3_float"), 0);

                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(k1.d2_1, false, true) + ".", LocationX("k1_p1_d2_1_int"), LocationY("k1_p1_d2_1_int"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.getFloatPart(k1.d2_1, false, true, 4), LocationX("k1_p1_d2_1_float"), LocationY("k1_p1_d2_1_float"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(k1.d2_2, false, true) + ".", LocationX("k1_p1_d2_2_int"), LocationY("k1_p1_d2_2_int"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.getFloatPart(k1.d2_2, false, true, 4), LocationX("k1_p1_d2_2_float"), LocationY("k1_p1_d2_2_float"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(k1.d2_3, false, true) + ".", LocationX("k1_p1_d2_3_int"), LocationY("k1_p1_d2_3_int"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.getFloatPart(k1.d2_3, false, true, 4), LocationX("k1_p1_d2_3_float"), LocationY("k1_p1_d2_3_float"), 0);

                            cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.start_date, LocationX("k1_p1_start_date"), LocationY("k1_p1_start_date"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.end_date, LocationX("k1_p1_end_date"), LocationY("k1_p1_end_date"), 0);

                            if (k1.final) setCrossNY(cb, LocationX("k1_p1_final"), LocationY("k1_p1_final"), true);
                            if (k1.amended) setCrossNY(cb, LocationX("k1_p1_amended"), LocationY("k1_p1_amended"), true);

                            if (k1.lineD_general) setCrossNY(cb, LocationX("k1_p1_lineD_general"), LocationY("k1_p1_lineD_general"), true);
                            if (k1.lineD_limited) setCrossNY(cb, LocationX("k1_p1_lineD_limited"), LocationY("k1_p1_lineD_limited"), true);
                            // The individual entity box is checked for every partner, with no flag
                            // tested.
                            setCrossNY(cb, LocationX("k1_p1_lineE_individual"), LocationY("k1_p1_lineE_individual"), true);

                            // Line G always gets one box: Yes when lineG is set, otherwise No.
                            if (k1.lineG) setCrossNY(cb, LocationX("k1_p1_lineGYes"), LocationY("k1_p1_lineGYes"), true); else setCrossNY(cb, LocationX("k1_p1_lineGNo"), LocationY("k1_p1_lineGNo"), true);

                            // Each residency box is tested on its own, so one partner can have
                            // several boxes checked.
                            if (k1.nyc_full) setCrossNY(cb, LocationX("k1_p1_nyc_full"), LocationY("k1_p1_nyc_full"), true);
                            if (k1.nys_full) setCrossNY(cb, LocationX("k1_p1_nys_full"), LocationY("k1_p1_nys_full"), true);
                            if (k1.yonkers_full) setCrossNY(cb, LocationX("k1_p1_yonkers_full"), LocationY("k1_p1_yonkers_full"), true);
                            if (k1.nyc_part) setCrossNY(cb, LocationX("k1_p1_nyc_part"), LocationY("k1_p1_nyc_part"), true);
                            if (k1.nys_part) setCrossNY(cb, LocationX("k1_p1_nys_part"), LocationY("k1_p1_nys_part"), true);
                            if (k1.yonkers_part) setCrossNY(cb, LocationX("k1_p1_yonkers_part"), LocationY("k1_p1_yonkers_part"), true);
                            if (k1.nys_nonres) setCrossNY(cb, LocationX("k1_p1_nys_nonres"), LocationY("k1_p1_nys_nonres"), true);
                            if (k1.yonkers_nonres) setCrossNY(cb, LocationX("k1_p1_yonkers_nonres"), LocationY("k1_p1_yonkers_nonres"), true);

                            cb.endText();


                            doc.newPage();
                            cb.addTemplate(page12, 1.0f, 0, 0, 1.0f, 0, 0);
                            cb.beginText();
                            if (IsDraftNY) ShowDraftText(ref cb);
                            cb.setFontAndSize(base_ocr, 10.0f);

                            cb.setFontAndSize(font, 10.0f);

                            // Here the blank test compares the formatted text with "0", not the
                            // value with 0. If the field holds fractions, a value such as 0.3
                            // rounds to "0" and prints blank, whereas the page 5 amounts of the
                            // return test the value itself and would print "0.".
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line_5.ToString("0") == "0" ? "" : k1.line_5.ToString("0") + ".", LocationX("k1_p2_line_5"), LocationY("k1_p2_line_5"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line_6.ToString("0") == "0" ? "" : k1.line_6.ToString("0") + ".", LocationX("k1_p2_line_6"), LocationY("k1_p2_line_6"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line_8.ToString("0") == "0" ? "" : k1.line_8.ToString("0") + ".", LocationX("k1_p2_line_8"), LocationY("k1_p2_line_8"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line_9.ToString("0") == "0" ? "" : k1.line_9.ToString("0") + ".", LocationX("k1_p2_line_9"), LocationY("k1_p2_line_9"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line_11.ToString("0") == "0" ? "" : k1.line_11.ToString("0") + ".", LocationX("k1_p2_line_11"), LocationY("k1_p2_line_11"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line_13.ToString("0") == "0" ? "" : k1.line_13.ToString("0") + ".", LocationX("k1_p2_line_13"), LocationY("k1_p2_line_13"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line_16.ToString("0") == "0" ? "" : k1.line_16.ToString("0") + ".", LocationX("k1_p2_line_16"), LocationY("k1_p2_line_16"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line_17.ToString("0") == "0" ? "" : k1.line_17.ToString("0") + ".", LocationX("k1_p2_line_17"), LocationY("k1_p2_line_17"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line_18.ToString("0") == "0" ? "" : k1.line_18.ToString("0") + ".", LocationX("k1_p2_line_18"), LocationY("k1_p2_line_18"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line_20_num, LocationX("k1_p2_line_20_num"), LocationY("k1_p2_line_20_num"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line_20a.ToString("0") != "0" ? k1.line_20a.ToString("0") + "." : "", LocationX("k1_p2_line_20a"), LocationY("k1_p2_line_20a"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line_20b, LocationX("k1_p2_line_20b"), LocationY("k1_p2_line_20b"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line_21.ToString("0") != "0" ? k1.line_21.ToString("0") + "." : "", LocationX("k1_p2_line_21"), LocationY("k1_p2_line_21"), 0);


                            cb.endText();

                            doc.newPage();
                            cb.addTemplate(page13, 1.0f, 0, 0, 1.0f, 0, 0);
                            cb.beginText();
                            if (IsDraftNY) ShowDraftText(ref cb);
                            cb.setFontAndSize(base_ocr, 10.0f);

                            cb.setFontAndSize(font, 10.0f);

                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line_22_num, LocationX("k1_p3_line_22_num"), LocationY("k1_p3_line_22_num"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line_22a.ToString("0") != "0" ? k1.line_22a.ToString("0") + "." : "", LocationX("k1_p3_line_22a"), LocationY("k1_p3_line_22a"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line_22b, LocationX("k1_p3_line_22b"), LocationY("k1_p3_line_22b"), 0);
                            cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line_23.ToString("0") != "0" ? k1.line_23.ToString("0") + "." : "", LocationX("k1_p3_line_23"), LocationY("k1_p3_line_23"), 0);

                            cb.endText();

                            doc.newPage();
                            cb.addTemplate(page14, 1.0f, 0, 0, 1.0f, 0, 0);
                            cb.beginText();
                            if (IsDraftNY) ShowDraftText(ref cb);
                            // The last K-1 page carries no values, only the draft overlay when
                            // IsDraftNY is set.
                            cb.setFontAndSize(base_ocr, 10.0f);
                            cb.endText();
                        }
                    }
                }
            }
            #endregion

            // doc.close writes the rest of the PDF into os; the temp font file is removed only
            // after that.
            doc.close();
            System.IO.File.Delete(fn_ocr);
        }

        /// <summary>
        /// Generate for MA
        /// </summary>
        /// <param name="GenerateF3">true to generate the F3 sheets</param>
        /// <param name="GenerateK1s">true to generate the K1 forms</param>
        /// <param name="member">0 for all members or 1+ member number</param>
        /// <param name="os">output stream</param>
        public void GenerateMA(bool GenerateF3, bool GenerateK1s, int member, ref ByteArrayOutputStream os)
        {
            // A member of 0 leaves the list empty, which the list overload reads as every member
            // when K-1s are requested; member 7 gives the list [7].
            System.Collections.ArrayList members = new System.Collections.ArrayList();
            if (member != 0) members.Add(member);
            // Passes the list on; that overload can add to it or clear it.
            GenerateMA(GenerateF3, GenerateK1s, members, ref os);
        }

        /// <summary>
        /// Generate for MA
        /// </summary>
        /// <param name="GenerateF3">true to generate the F3 sheets</param>
        /// <param name="GenerateK1s">true to generate the K1 forms</param>
        /// <param name="members">select members
        /// Leave empty in order to have all members.
        /// If !GenerateK1s then add clearing, so it doesn't matter
        /// If GenerateK1s Then leave empty in order to have all members</param>
        /// <param name="os">output stream</param>
        public void GenerateMA(bool GenerateF3, bool GenerateK1s, System.Collections.ArrayList members, ref ByteArrayOutputStream os)
        {
            // load tax objects
            ReportTaxPrinter2008 r = new ReportTaxPrinter2008(club);
            // F3 data is loaded only when asked for; otherwise null is passed down with the K-1
            // list.
            ReportTaxPrinter2008.CF3MA f3 = (GenerateF3) ? r.getF3_MA() : null;
            System.Data.IDbCommand c;
            //now select WHERE in
            if (GenerateK1s)
            {
                // An empty list with GenerateK1s means every member that has a stored K-1 row for
                // this club. The caller's own list object is filled in place.
                if (members.Count == 0)
                {
                    // The table name is joined with the database prefix in the SQL text, while the
                    // club id is bound as the @club parameter.
                    c = club.DB.Cmd("select tma2_member " +
                        "  from " + club.DB.Prefix + "ICA_TAX08_MA_K1 " +
                        "  where tma2_club = @club");
                    club.DB.Param(c, "@club", club.ID);
                    using (System.Data.IDataReader dr = c.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // The (int) unboxing needs the column to come back as a 32-bit
                            // integer; any other numeric type throws InvalidCastException.
                            members.Add((int)dr["tma2_member"]);
                        }
                    }
                }
            }
            else
            {
                // Without K-1s the caller's list is emptied, so no K-1 objects are fetched and any
                // members passed in are ignored.
                members.Clear();
            }

            // get k1s and generate
            System.Collections.ArrayList k1s = new System.Collections.ArrayList();
            // foreach with an int loop variable casts each element, so the list must hold boxed
            // ints. The int overload and the query both add ints.
            foreach (int key in members)
            {
                // Fetches one K-1 object per member, in list order, so the K-1 list keeps the
                // member order.
                ReportTaxPrinter2008.CK1_MA k1 = r.getK1_MA(key);
                k1s.Add(k1);
            }
            // Passes the F3 object (or null) and the K-1 list, which can be empty, to the overload
            // that writes the output.
            GenerateMA(f3, k1s, ref os);
        }
    }
}
