/*
 * Builds a New York partnership return as a PDF by drawing values onto imported pages of blank
 * form PDFs and writing the result into the caller's byte stream. GenerateNY first loads the named
 * field coordinates for "ny", which every later LocationX/LocationY lookup depends on. It then
 * opens one iText document on the stream and, when the return was generated, adds an instruction
 * page, eight stamped IT-204 pages and an optional attachment page. Next come four K-1 pages for
 * each selected partner, then the document is closed and the temporary font file is deleted.
 * GenerateMA turns a single member id into a list and passes it on to the list-based overload.
 */
using System;
using System.IO;
using System.Collections;

using com.lowagie.text;
using com.lowagie.text.pdf;
using java.io;



namespace JalmeTro.ClubAccounting.TaxPrinter2011StatePDF
{
    public partial class PDFGenerator
    {
        /// <summary>
        /// Writes the whole NY package into os through a PdfWriter. Nothing is returned, and os is
        /// not reassigned. The IT-204 pages are produced only when i204 is non-null and its
        /// generated flag is set. The K-1 pages depend only on i204 being non-null and members
        /// being non-empty, so K-1s can be written without the main form. Each stamped page follows
        /// the same order: newPage, addTemplate, beginText, optional draft text, the fields, then
        /// endText.
        /// </summary>
        public void GenerateNY(ReportTaxPrinter2011.C204NY i204, System.Collections.ArrayList members, ref java.io.ByteArrayOutputStream os)
        {
            // This must run before any LocationX or LocationY call, because those calls resolve
            // keys such as "p1_club_name" to page coordinates.
            LoadLocations("ny");
            
            // Nothing in this method changes this flag, so the instruction page is always placed
            // ahead of form page 1.
            bool FirstPage = true;            

            // When UseGridsForNY is set, a "_grid" variant of the form resource is chosen; both
            // variants are read through GetSByteFromResource. The field keys and coordinates are
            // the same for either variant.
            PdfReader readerBlank = new PdfReader(GetSByteFromResource("IRSForms.NY.it204" + ((UseGridsForNY) ? "_grid" : "") + ".pdf"));
            PdfReader readerBlankK1 = new PdfReader(GetSByteFromResource("IRSForms.NY.it204k1" + ((UseGridsForNY) ? "_grid" : "") + ".pdf"));
            PdfReader readerInstructions = new PdfReader(GetSByteFromResource("IRSForms.NY.irs_ny.pdf"));

            // The output page size comes from page 1 of the blank IT-204, including its rotation,
            // so the stamped form pages line up with the imported templates.
            Document doc = new Document(readerBlank.getPageSizeWithRotation(1));

            // Binding the writer to the document makes everything added between open and close
            // stream into os. The direct content byte object cb is the single drawing surface used
            // for all pages.
            PdfWriter writer = PdfWriter.getInstance(doc, os);
            doc.open();
            PdfContentByte cb = writer.getDirectContent();

            // Setting the size again after open applies it to the pages that newPage creates
            // later, including the attachment page, which has no template.
            doc.setPageSize(readerBlank.getPageSizeWithRotation(1));

            // first import the Form 204
            PdfImportedPage page1 = writer.getImportedPage(readerBlank, 1);
            // Each imported page is a reusable template. The K-1 pages below are stamped once for
            // every selected partner without being imported again.
            PdfImportedPage page2 = writer.getImportedPage(readerBlank, 2);
            PdfImportedPage page3 = writer.getImportedPage(readerBlank, 3);
            PdfImportedPage page4 = writer.getImportedPage(readerBlank, 4);
            PdfImportedPage page5 = writer.getImportedPage(readerBlank, 5);
            PdfImportedPage page6 = writer.getImportedPage(readerBlank, 6);
            PdfImportedPage page7 = writer.getImportedPage(readerBlank, 7);
            PdfImportedPage page8 = writer.getImportedPage(readerBlank, 8);

            // now import form 204K1
            PdfImportedPage pageK1_1 = writer.getImportedPage(readerBlankK1, 1);
            PdfImportedPage pageK1_2 = writer.getImportedPage(readerBlankK1, 2);
            PdfImportedPage pageK1_3 = writer.getImportedPage(readerBlankK1, 3);
            PdfImportedPage pageK1_4 = writer.getImportedPage(readerBlankK1, 4);

            // now import the Instructtions
            PdfImportedPage pageI204_1 = writer.getImportedPage(readerInstructions, 1);

            // The default no-embed fonts are not PDF/A or PDF/X compliant and should be avoided under normal circumstances. The best solution is to embed the fonts.
            BaseFont bfCourierBold = BaseFont.createFont(BaseFont.COURIER_BOLD, "Cp1252", BaseFont.NOT_EMBEDDED);
            // Courier is the face used for nearly all field values, and Helvetica Bold is used
            // only on the attachment page.
            BaseFont bfCourier = BaseFont.createFont(BaseFont.COURIER, "Cp1252", BaseFont.NOT_EMBEDDED);
            BaseFont bfHelveticaBold = BaseFont.createFont(BaseFont.HELVETICA_BOLD, "Cp1252", BaseFont.NOT_EMBEDDED);

            // createFont is given a file path here, so the embedded OCR font bytes are first
            // written to a temp file with a .TTF extension. That file is deleted only at the very
            // end of the method.
            byte[] ocraFont = GetByteFromResource("OCRAEXT.TTF");
            string FontFileName = (System.IO.Path.GetTempFileName() + ".TTF");
            System.IO.BinaryWriter fontFile = new System.IO.BinaryWriter(System.IO.File.Create(FontFileName));
            fontFile.Write(ocraFont, 0, ocraFont.Length);
            fontFile.Close();

            // Note, when you try to bring down this font, in Acrobat It says that this font can not be embedded because of it's licensing information.
            // Also, when I view it in IText, I can't get unicode characters to work.  For now I'm not going to embed this font
            BaseFont bfOCRA = BaseFont.createFont(FontFileName, BaseFont.IDENTITY_H, BaseFont.EMBEDDED);

            // This replaces the OCR font with plain non-embedded Courier. Every later
            // setFontAndSize(bfOCRA, 10) therefore selects Courier at size 10.
            bfOCRA = BaseFont.createFont(BaseFont.COURIER, "Cp1252", BaseFont.NOT_EMBEDDED);

            
            // Declared outside the if so it starts empty. It collects only the digit characters of
            // the club EIN.
            string sEIN = "";

            // A null or not-generated return skips the instruction page, the eight form pages and
            // the attachment, but K-1 generation below can still run.
            if (i204 != null && i204.generated)
            {
                if (FirstPage)
                {
                    doc.newPage();      // move the page forward first
                    // The identity matrix (1, 0, 0, 1, 0, 0) places the imported page at the
                    // origin without scaling or rotation.
                    cb.addTemplate(pageI204_1, 1, 0, 0, 1, 0, 0);
                }

                doc.newPage();      // move the page forward first
                cb.addTemplate(page1, 1, 0, 0, 1, 0, 0);

                // showTextAligned is only valid between beginText and endText, so the draft text,
                // field values and crosses are all drawn inside this block.
                cb.beginText();
                if (IsDraftNY) {
                    ShowDraftText(ref cb);
                }
                
                cb.setFontAndSize(bfOCRA, 10);
                // The later setFontAndSize call sets the active font, so the field values on this
                // page are drawn in Courier at size 10.
                cb.setFontAndSize(bfCourier, 10);

                // Each value is left-aligned at the coordinate found under its key. A longer value
                // grows to the right and is not clipped.
                cb.showTextAligned(Element.ALIGN_LEFT, i204.club_name, LocationX("p1_club_name"), LocationY("p1_club_name"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i204.club_address, LocationX("p1_club_address"), LocationY("p1_club_address"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i204.club_city, LocationX("p1_club_city"), LocationY("p1_club_city"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i204.club_state, LocationX("p1_club_state"), LocationY("p1_club_state"), 0);                
                cb.showTextAligned(Element.ALIGN_LEFT, i204.club_zip, LocationX("p1_club_zip"), LocationY("p1_club_zip"), 0);
                // The country is always printed as "US", whatever the club's state or address
                // fields contain.
                cb.showTextAligned(Element.ALIGN_LEFT, "US", LocationX("p1_club_country"), LocationY("p1_club_country"), 0);

                // Non-digit characters are stripped before formatting. For example, "12-3456789"
                // or "12 3456789" both become "123456789" before being passed to CUtils.formatEIN.
                for (int i = 0; i < i204.club_ein.Length; ++i )
                {
                    if (i204.club_ein[i] >= '0' && i204.club_ein[i] <= '9')
                    {
                        sEIN += i204.club_ein[i];
                    }
                }
                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(sEIN), LocationX("p1_club_ein"), LocationY("p1_club_ein"), 0);
                // These three entries are fixed text and do not depend on any field of i204.
                cb.showTextAligned(Element.ALIGN_LEFT, "Finance", LocationX("p1_business_activity"), LocationY("p1_business_activity"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "Investment Club", LocationX("p1_principal_product"), LocationY("p1_principal_product"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "525990", LocationX("p1_naic_code"), LocationY("p1_naic_code"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i204.date_started, LocationX("p1_date_started"), LocationY("p1_date_started"), 0);
   
                // The reason text is printed only when one of the c3_2 or c3_4 boxes is set; those
                // are the two "No" answers crossed further down.
                if (i204.c3_2 || i204.c3_4)
                {
                    cb.showTextAligned(Element.ALIGN_LEFT, i204.reason, LocationX("p1_reason"), LocationY("p1_reason"), 0);
                }
                
                // The same partner count appears in two places on page 1, both right-aligned so
                // the last digit sits at the location.
                cb.showTextAligned(Element.ALIGN_RIGHT, i204.getNumOfPartners() + "", LocationX("p1_num_of_partners_1"), LocationY("p1_num_of_partners_1"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, i204.getNumOfPartners() + "", LocationX("p1_num_of_partners_4"), LocationY("p1_num_of_partners_4"), 0);

                // A partner flagged as both full-year and part-year NY resident is counted only
                // once, because the test is a single OR per partner.
                int NumOfRes = 0;
                for (int i = 0; i < i204.getNumOfPartners(); ++i) {
                    ReportTaxPrinter2011.C204record_NY rec = i204.getPartner(i);
                    if (rec.nys_full || rec.nys_part)
                    {
                        NumOfRes++;
                    }
                }
                cb.showTextAligned(Element.ALIGN_RIGHT, NumOfRes + "", LocationX("p1_num_of_res_partners"), LocationY("p1_num_of_res_partners"), 0);


                // set the crosses in the index
                if (i204.c1_1)
                {
                    // Each set flag draws one cross at its box. Several flags in the same group
                    // can be set, and then several boxes are crossed, because the checks are
                    // independent.
                    setCrossNY(cb, LocationX("p1_c1_gp"), LocationY("p1_c1_gp"), true);
                }
                if (i204.c1_2)
                {
                    setCrossNY(cb, LocationX("p1_c1_llp"), LocationY("p1_c1_llp"), true);
                }
                if (i204.c1_3)
                {
                    setCrossNY(cb, LocationX("p1_c1_lp"), LocationY("p1_c1_lp"), true);
                }
                if (i204.c1_4)
                {
                    setCrossNY(cb, LocationX("p1_c1_llc"), LocationY("p1_c1_llc"), true);
                }
                if (i204.c1_5)
                {
                    setCrossNY(cb, LocationX("p1_c1_other"), LocationY("p1_c1_other"), true);
                }
                if (i204.c2_1)
                {
                    setCrossNY(cb, LocationX("p1_NewAddress"), LocationY("p1_NewAddress"), true);
                }
                if (i204.c2_2)
                {
                    setCrossNY(cb, LocationX("p1_Initial"), LocationY("p1_Initial"), true);
                }
                if (i204.c2_3)
                {
                    setCrossNY(cb, LocationX("p1_Amended"), LocationY("p1_Amended"), true);
                }
                if (i204.c2_4)
                {
                    setCrossNY(cb, LocationX("p1_Final"), LocationY("p1_Final"), true);
                }
                if (i204.c3_1)
                {
                    setCrossNY(cb, LocationX("p1_2YearsAgo_Yes"), LocationY("p1_2YearsAgo_Yes"), true);
                }
                if (i204.c3_2)
                {
                    setCrossNY(cb, LocationX("p1_2YearsAgo_No"), LocationY("p1_2YearsAgo_No"), true);
                }
                if (i204.c3_3)
                {
                    setCrossNY(cb, LocationX("p1_1YearAgo_Yes"), LocationY("p1_1YearAgo_Yes"), true);
                }
                if (i204.c3_4)
                {
                    setCrossNY(cb, LocationX("p1_1YearAgo_No"), LocationY("p1_1YearAgo_No"), true);
                }
                // These "No" boxes are crossed on every return, and no field of i204 can change
                // them.
                setCrossNY(cb, LocationX("p1_lineB1_No"), LocationY("p1_lineB1_No"), true);
                setCrossNY(cb, LocationX("p1_lineG1_No"), LocationY("p1_lineG1_No"), true);
                setCrossNY(cb, LocationX("p1_lineG2_No"), LocationY("p1_lineG2_No"), true);
                setCrossNY(cb, LocationX("p1_line_HNo"), LocationY("p1_line_HNo"), true);
                setCrossNY(cb, LocationX("p1_line_INo"), LocationY("p1_line_INo"), true);
                setCrossNY(cb, LocationX("p1_line_KNo"), LocationY("p1_line_KNo"), true);
                setCrossNY(cb, LocationX("p1_line_MNo"), LocationY("p1_line_MNo"), true);
                setCrossNY(cb, LocationX("p1_line_ONo"), LocationY("p1_line_ONo"), true);
                setCrossNY(cb, LocationX("p1_line_D1No"), LocationY("p1_line_D1No"), true);
                // For lines J, L and N, exactly one of Yes or No is crossed, because the later
                // blocks test the negated flag.
                if (i204.lineJ)
                {
                    setCrossNY(cb, LocationX("p1_line_JYes"), LocationY("p1_line_JYes"), true);
                }
                if (i204.lineL)
                {
                    setCrossNY(cb, LocationX("p1_line_LYes"), LocationY("p1_line_LYes"), true);
                }
                if (i204.lineN)
                {
                    setCrossNY(cb, LocationX("p1_line_NYes"), LocationY("p1_line_NYes"), true);
                }
                if (!i204.lineJ)
                {
                    setCrossNY(cb, LocationX("p1_line_JNo"), LocationY("p1_line_JNo"), true);
                }
                if (!i204.lineL)
                {
                    setCrossNY(cb, LocationX("p1_line_LNo"), LocationY("p1_line_LNo"), true);
                }
                if (!i204.lineN)
                {
                    setCrossNY(cb, LocationX("p1_line_NNo"), LocationY("p1_line_NNo"), true);
                }
                setCrossNY(cb, LocationX("p1_line_PNo"), LocationY("p1_line_PNo"), true);


                cb.endText();

                // Pages 2, 3 and 4 receive only the template and, in draft mode, the draft text.
                // Their text blocks set a font but draw no values.
                doc.newPage();      // page 2
                cb.addTemplate(page2, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftNY) {
                    ShowDraftText(ref cb);
                }

                cb.setFontAndSize(bfOCRA, 10);
                cb.endText();

                doc.newPage();      // page 3
                cb.addTemplate(page3, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftNY) {
                    ShowDraftText(ref cb);
                }

                cb.setFontAndSize(bfOCRA, 10);
                cb.endText();

                doc.newPage();      // page 4
                cb.addTemplate(page4, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftNY) {
                    ShowDraftText(ref cb);
                }

                cb.setFontAndSize(bfOCRA, 10);
                cb.endText();

                doc.newPage();      // page 5
                cb.addTemplate(page5, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftNY) {
                    ShowDraftText(ref cb);
                }

                cb.setFontAndSize(bfOCRA, 10);
                cb.setFontAndSize(bfCourier, 10);

                // The "#,###,###" format has no zero placeholders and no decimal places. For
                // example, 1234567 prints as "1,234,567." and a fractional part, if any, is
                // rounded away. A zero value is replaced by an empty string so the box is left
                // blank rather than showing a lone period. Right alignment puts the trailing
                // period at the field location.
                cb.showTextAligned(Element.ALIGN_RIGHT, (i204.line91 == 0) ? "" : i204.line91.ToString("#,###,###") + ".", LocationX("p5_line91"), LocationY("p5_line91"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, (i204.line92 == 0) ? "" : i204.line92.ToString("#,###,###") + ".", LocationX("p5_line92"), LocationY("p5_line92"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, (i204.line94 == 0) ? "" : i204.line94.ToString("#,###,###") + ".", LocationX("p5_line94"), LocationY("p5_line94"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, (i204.line95 == 0) ? "" : i204.line95.ToString("#,###,###") + ".", LocationX("p5_line95"), LocationY("p5_line95"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, (i204.line97 == 0) ? "" : i204.line97.ToString("#,###,###") + ".", LocationX("p5_line97"), LocationY("p5_line97"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, (i204.line99 == 0) ? "" : i204.line99.ToString("#,###,###") + ".", LocationX("p5_line99"), LocationY("p5_line99"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, (i204.line102 == 0) ? "" : i204.line102.ToString("#,###,###") + ".", LocationX("p5_line102"), LocationY("p5_line102"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, (i204.line103 == 0) ? "" : i204.line103.ToString("#,###,###") + ".", LocationX("p5_line103"), LocationY("p5_line103"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, (i204.line104 == 0) ? "" : i204.line104.ToString("#,###,###") + ".", LocationX("p5_line104"), LocationY("p5_line104"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, (i204.line106 == 0) ? "" : i204.line106.ToString("#,###,###") + ".", LocationX("p5_line106"), LocationY("p5_line106"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, (i204.line106b_1 == 0) ? "" : i204.line106b_1.ToString("#,###,###") + ".", LocationX("p5_line106b_1"), LocationY("p5_line106b_1"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, (i204.line106b_2 == 0) ? "" : i204.line106b_2.ToString("#,###,###") + ".", LocationX("p5_line106b_2"), LocationY("p5_line106b_2"), 0);

                cb.endText();

                doc.newPage();      // page 6
                cb.addTemplate(page6, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftNY) {
                    ShowDraftText(ref cb);
                }

                cb.setFontAndSize(bfOCRA, 10);
                cb.setFontAndSize(bfCourier, 10);

                cb.showTextAligned(Element.ALIGN_LEFT, i204.line107_num, LocationX("p6_line107_num"), LocationY("p6_line107_num"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, (i204.line107a == 0) ? "" : i204.line107a.ToString("#,###,###") + ".", LocationX("p6_line107a"), LocationY("p6_line107a"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i204.line107b, LocationX("p6_line107b"), LocationY("p6_line107b"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, (i204.line108 == 0) ? "" : i204.line108.ToString("#,###,###") + ".", LocationX("p6_line108"), LocationY("p6_line108"), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, i204.line109_num, LocationX("p6_line109_num"), LocationY("p6_line109_num"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, (i204.line109a == 0) ? "" : i204.line109a.ToString("#,###,###") + ".", LocationX("p6_line109a"), LocationY("p6_line109a"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i204.line109b, LocationX("p6_line109b"), LocationY("p6_line109b"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, (i204.line110 == 0) ? "" : i204.line110.ToString("#,###,###") + ".", LocationX("p6_line110"), LocationY("p6_line110"), 0);


                cb.endText();

                doc.newPage();      // page 7
                cb.addTemplate(page7, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftNY) {
                    ShowDraftText(ref cb);
                }

                cb.setFontAndSize(bfOCRA, 10);

                setCrossNY(cb, LocationX("p7_line_117No"), LocationY("p7_line_117No"), true);
                cb.endText();

                doc.newPage();      // page 8
                cb.addTemplate(page8, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftNY) {
                    ShowDraftText(ref cb);
                }

                cb.setFontAndSize(bfOCRA, 10);


                cb.endText();

                // Only the nys_nonres flag is counted here. The resident count above used nys_full
                // and nys_part instead, so a partner with none of the three flags is in neither
                // count.
                int NumOfNonRes = 0;
                for (int i = 0; i < i204.getNumOfPartners(); ++i)
                {
                    ReportTaxPrinter2011.C204record_NY rec = i204.getPartner(i);
                    if (rec.nys_nonres)
                    {
                        NumOfNonRes++;
                    }
                }

                // The extra page is added only when at least one nonresident partner exists. It
                // has no template, so the text is drawn onto a blank page of the document's page
                // size.
                if (NumOfNonRes != 0)
                {
                    doc.newPage();      // page 9
                    cb.beginText();

                    // Coordinates here are fixed numbers in points measured from the bottom-left
                    // corner of the page, not keys from the location table.
                    cb.setFontAndSize(bfHelveticaBold, 12);
                    cb.showTextAligned(Element.ALIGN_LEFT, "Attachment to 2011 Form IT-204", 50, 750, 0);

                    cb.setFontAndSize(bfHelveticaBold, 9);
                    cb.showTextAligned(Element.ALIGN_LEFT, "CLUB NAME : " + i204.club_name, 50, 730, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, "CLUB ADDRESS : " + i204.club_address + " " + i204.club_city + " " + i204.club_state + " " + i204.club_zip, 50, 710, 0);
                    // This line formats the raw club_ein, not the digits-only sEIN used on page 1,
                    // so any separators already in the stored value reach CUtils.formatEIN.
                    cb.showTextAligned(Element.ALIGN_LEFT, "CLUB TAX ID : " + CUtils.formatEIN(i204.club_ein), 50, 690, 0);

                    cb.showTextAligned(Element.ALIGN_LEFT, "• This partnership has no income derived from New York sources. ", 50, 580, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, "• All other Article 22 partners in the partnership are nonresidents of New York State", 50, 560, 0);
                    // The bullet text is fixed except for the nonresident count. For example, 3
                    // such partners gives "There are a total of 3 nonresident partners."
                    cb.showTextAligned(Element.ALIGN_LEFT, "• There are a total of " + NumOfNonRes + " nonresident partners.", 50, 540, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, "• If at any time in the course of an audit it is deemed necessary to have copies of ", 50, 520, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, "  Forms IT-204-IP for nonresident partners, we will supply this information.", 50, 500, 0);

                    cb.endText();
                }
            }


            // The K-1 pages follow the IT-204 pages, or start the document when the return was not
            // generated.
            if ((i204 != null) && (members.Count > 0))
            {
                // now we need to add Form 204K1's

                // loop through every member we got in the report
                for (int i = 0; i < i204.getNumOfPartners(); ++i)
                {
                    ReportTaxPrinter2011.C204record_NY rec = i204.getPartner(i);

                    // if this member is in the list of members we have to prepare K1's for
                    if (members.Contains(rec.id))
                    {
                        // Each selected partner always adds exactly four pages, stamped from the
                        // same four imported K-1 templates.
                        doc.newPage();      // page 1
                        cb.addTemplate(pageK1_1, 1, 0, 0, 1, 0, 0);
                        cb.beginText();
                        if (IsDraftNY) {
                            ShowDraftText(ref cb);
                        }

                        cb.setFontAndSize(bfOCRA, 10);
                        cb.setFontAndSize(bfCourier, 10);

                        // member's information
                        cb.showTextAligned(Element.ALIGN_LEFT, i204.club_name, LocationX("k1_p1_club_name"), LocationY("k1_p1_club_name"), 0);
                        // The K-1 formats club_ein directly, unlike page 1 of the IT-204, which
                        // formats the digits-only copy.
                        cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i204.club_ein), LocationX("k1_p1_club_ein"), LocationY("k1_p1_club_ein"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, rec.name, LocationX("k1_p1_name"), LocationY("k1_p1_name"), 0);                        
                        // The two address lines share one field, joined by a single space. If
                        // address2 is empty, a trailing space remains.
                        cb.showTextAligned(Element.ALIGN_LEFT, rec.address1 + " " + rec.address2, LocationX("k1_p1_address"), LocationY("k1_p1_address"), 0);                        
                        cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(rec.ssn), LocationX("k1_p1_ssn"), LocationY("k1_p1_ssn"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, rec.city, LocationX("k1_p1_city"), LocationY("k1_p1_city"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, rec.state, LocationX("k1_p1_state"), LocationY("k1_p1_state"), 0);                                                
                        cb.showTextAligned(Element.ALIGN_LEFT, rec.zip, LocationX("k1_p1_zip"), LocationY("k1_p1_zip"), 0);                        

                        // Each share value is split across two cells. The integer part plus a
                        // period is right-aligned at the "_int" location, and the result of
                        // getFloatPart with 4 as its last argument is left-aligned at the "_float"
                        // location. Together they read as one number across the printed boxes.
                        cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(rec.d1_1, false, true) + ".", LocationX("k1_p1_d1_1_int"), LocationY("k1_p1_d1_1_int"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(rec.d1_1, false, true, 4), LocationX("k1_p1_d1_1_float"), LocationY("k1_p1_d1_1_float"), 0);

                        cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(rec.d1_2, false, true) + ".", LocationX("k1_p1_d1_2_int"), LocationY("k1_p1_d1_2_int"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(rec.d1_2, false, true, 4), LocationX("k1_p1_d1_2_float"), LocationY("k1_p1_d1_2_float"), 0);

                        cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(rec.d1_3, false, true) + ".", LocationX("k1_p1_d1_3_int"), LocationY("k1_p1_d1_3_int"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(rec.d1_3, false, true, 4), LocationX("k1_p1_d1_3_float"), LocationY("k1_p1_d1_3_float"), 0);



                        cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(rec.d2_1, false, true) + ".", LocationX("k1_p1_d2_1_int"), LocationY("k1_p1_d2_1_int"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(rec.d2_1, false, true, 4), LocationX("k1_p1_d2_1_float"), LocationY("k1_p1_d2_1_float"), 0);

                        cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(rec.d2_2, false, true) + ".", LocationX("k1_p1_d2_2_int"), LocationY("k1_p1_d2_2_int"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(rec.d2_2, false, true, 4), LocationX("k1_p1_d2_2_float"), LocationY("k1_p1_d2_2_float"), 0);

                        cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(rec.d2_3, false, true) + ".", LocationX("k1_p1_d2_3_int"), LocationY("k1_p1_d2_3_int"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(rec.d2_3, false, true, 4), LocationX("k1_p1_d2_3_float"), LocationY("k1_p1_d2_3_float"), 0);


                        cb.showTextAligned(Element.ALIGN_LEFT, rec.start_date, LocationX("k1_p1_start_date"), LocationY("k1_p1_start_date"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, rec.end_date, LocationX("k1_p1_end_date"), LocationY("k1_p1_end_date"), 0);

                        if (rec.final)
                        {
                            setCrossNY(cb, LocationX("k1_p1_final"), LocationY("k1_p1_final"), true);
                        }
                        if (rec.amended)
                        {
                            setCrossNY(cb, LocationX("k1_p1_amended"), LocationY("k1_p1_amended"), true);
                        }
                        if (rec.lineD_general)
                        {
                            setCrossNY(cb, LocationX("k1_p1_lineD_general"), LocationY("k1_p1_lineD_general"), true);
                        }
                        if (rec.lineD_limited)
                        {
                            setCrossNY(cb, LocationX("k1_p1_lineD_limited"), LocationY("k1_p1_lineD_limited"), true);
                        }

                        // The individual partner-type box is crossed for every partner.
                        setCrossNY(cb, LocationX("k1_p1_lineE_individual"), LocationY("k1_p1_lineE_individual"), true);

                        // Line G always gets exactly one cross, Yes when lineG is set and
                        // otherwise No.
                        if (rec.lineG)
                        {
                            setCrossNY(cb, LocationX("k1_p1_lineGYes"), LocationY("k1_p1_lineGYes"), true);
                        }
                        else
                        {
                            setCrossNY(cb, LocationX("k1_p1_lineGNo"), LocationY("k1_p1_lineGNo"), true);
                        }

                        // The NYC, NYS and Yonkers residency boxes are independent. Every flag
                        // that is set draws its own cross, so full, part and nonresident boxes can
                        // appear together if the record allows it.
                        if (rec.nyc_full)
                        {
                            setCrossNY(cb, LocationX("k1_p1_nyc_full"), LocationY("k1_p1_nyc_full"), true);
                        }
                        if (rec.nys_full)
                        {
                            setCrossNY(cb, LocationX("k1_p1_nys_full"), LocationY("k1_p1_nys_full"), true);
                        }
                        if (rec.yonkers_full)
                        {
                            setCrossNY(cb, LocationX("k1_p1_yonkers_full"), LocationY("k1_p1_yonkers_full"), true);
                        }

                        if (rec.nyc_part)
                        {
                            setCrossNY(cb, LocationX("k1_p1_nyc_part"), LocationY("k1_p1_nyc_part"), true);
                        }
                        if (rec.nys_part)
                        {
                            setCrossNY(cb, LocationX("k1_p1_nys_part"), LocationY("k1_p1_nys_part"), true);
                        }
                        if (rec.yonkers_part)
                        {
                            setCrossNY(cb, LocationX("k1_p1_yonkers_part"), LocationY("k1_p1_yonkers_part"), true);
                        }
                        if (rec.nys_nonres)
                        {
                            setCrossNY(cb, LocationX("k1_p1_nys_nonres"), LocationY("k1_p1_nys_nonres"), true);
                        }
                        if (rec.yonkers_nonres)
                        {
                            setCrossNY(cb, LocationX("k1_p1_yonkers_nonres"), LocationY("k1_p1_yonkers_nonres"), true);
                        }                        
                        cb.endText();

                        doc.newPage();      // page 2
                        cb.addTemplate(pageK1_2, 1, 0, 0, 1, 0, 0);
                        cb.beginText();
                        if (IsDraftNY) {
                            ShowDraftText(ref cb);
                        }

                        cb.setFontAndSize(bfOCRA, 10);
                        cb.setFontAndSize(bfCourier, 10);

                        // This tests the formatted string instead of comparing the number with
                        // zero. Because "#,###,###" yields an empty string for zero, the box is
                        // left blank in that case; otherwise the amount gets a trailing period,
                        // for example 2500 prints as "2,500.".
                        cb.showTextAligned(Element.ALIGN_RIGHT, (rec.line_5.ToString("#,###,###") == "") ? "" : rec.line_5.ToString("#,###,###") + ".", LocationX("k1_p2_line_5"), LocationY("k1_p2_line_5"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, (rec.line_6.ToString("#,###,###") == "") ? "" : rec.line_6.ToString("#,###,###") + ".", LocationX("k1_p2_line_6"), LocationY("k1_p2_line_6"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, (rec.line_8.ToString("#,###,###") == "") ? "" : rec.line_8.ToString("#,###,###") + ".", LocationX("k1_p2_line_8"), LocationY("k1_p2_line_8"), 0);
 
                        cb.showTextAligned(Element.ALIGN_RIGHT, (rec.line_9.ToString("#,###,###") == "") ? "" : rec.line_9.ToString("#,###,###") + ".", LocationX("k1_p2_line_9"), LocationY("k1_p2_line_9"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, (rec.line_11.ToString("#,###,###") == "") ? "" : rec.line_11.ToString("#,###,###") + ".", LocationX("k1_p2_line_11"), LocationY("k1_p2_line_11"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, (rec.line_13.ToString("#,###,###") == "") ? "" : rec.line_13.ToString("#,###,###") + ".", LocationX("k1_p2_line_13"), LocationY("k1_p2_line_13"), 0);

                        cb.showTextAligned(Element.ALIGN_RIGHT, (rec.line_16.ToString("#,###,###") == "") ? "" : rec.line_16.ToString("#,###,###") + ".", LocationX("k1_p2_line_16"), LocationY("k1_p2_line_16"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, (rec.line_17.ToString("#,###,###") == "") ? "" : rec.line_17.ToString("#,###,###") + ".", LocationX("k1_p2_line_17"), LocationY("k1_p2_line_17"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, (rec.line_18.ToString("#,###,###") == "") ? "" : rec.line_18.ToString("#,###,###") + ".", LocationX("k1_p2_line_18"), LocationY("k1_p2_line_18"), 0);

                        cb.showTextAligned(Element.ALIGN_RIGHT, rec.line_20_num, LocationX("k1_p2_line_20_num"), LocationY("k1_p2_line_20_num"), 0);
                        // The same blank-when-empty test is written here with the branches
                        // swapped: a non-empty formatted value gets a trailing period, and an
                        // empty one prints nothing.
                        cb.showTextAligned(Element.ALIGN_RIGHT, (rec.line_20a.ToString("#,###,###") != "") ? rec.line_20a.ToString("#,###,###") + ".": "", LocationX("k1_p2_line_20a"), LocationY("k1_p2_line_20a"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, rec.line_20b, LocationX("k1_p2_line_20b"), LocationY("k1_p2_line_20b"), 0);

                        cb.showTextAligned(Element.ALIGN_RIGHT, (rec.line_21.ToString("#,###,###") != "") ? rec.line_21.ToString("#,###,###") + "." : "", LocationX("k1_p2_line_21"), LocationY("k1_p2_line_21"), 0);

                        cb.endText();

                        doc.newPage();      // page 3
                        cb.addTemplate(pageK1_3, 1, 0, 0, 1, 0, 0);
                        cb.beginText();
                        if (IsDraftNY) {
                            ShowDraftText(ref cb);
                        }

                        cb.setFontAndSize(bfOCRA, 10);
                        cb.setFontAndSize(bfCourier, 10);

                        cb.showTextAligned(Element.ALIGN_RIGHT, rec.line_22_num, LocationX("k1_p3_line_22_num"), LocationY("k1_p3_line_22_num"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, (rec.line_22a.ToString("#,###,###") != "") ? rec.line_22a.ToString("#,###,###") + "." : "", LocationX("k1_p3_line_22a"), LocationY("k1_p3_line_22a"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, rec.line_22b, LocationX("k1_p3_line_22b"), LocationY("k1_p3_line_22b"), 0);

                        cb.showTextAligned(Element.ALIGN_RIGHT, (rec.line_23.ToString("#,###,###") != "") ? rec.line_23.ToString("#,###,###") + "." : "", LocationX("k1_p3_line_23"), LocationY("k1_p3_line_23"), 0);
                        cb.endText();

                        // Page 4 carries only the template and, in draft mode, the draft text.
                        doc.newPage();      // page 4
                        cb.addTemplate(pageK1_4, 1, 0, 0, 1, 0, 0);
                        cb.beginText();
                        if (IsDraftNY) {
                            ShowDraftText(ref cb);
                        }

                        cb.setFontAndSize(bfOCRA, 10);
                        cb.endText();
                    }
                }
                
            }

            // Closing the document finishes the PDF and flushes it into os. Drawing on cb after
            // this point is not possible.
            doc.close();

            // The temp font file is removed only after close, so it exists for the whole time the
            // document is open.
            System.IO.File.Delete(FontFileName);
        }


        /// <summary>
        /// Wraps one member id in a list so the list-based GenerateMA overload can handle it. A
        /// member value of 0 leaves the list empty, which means no specific member is selected.
        /// </summary>
        public void GenerateMA(bool GenerateF3, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)

        {
            System.Collections.ArrayList members = new System.Collections.ArrayList();
            if (member != 0)
            {
                members.Add(member);
            }

            // The same stream is passed on by ref, so whatever the list overload writes ends up in
            // the caller's os.
            GenerateMA(GenerateF3, GenerateK1s, members, ref os);
        }

    }
}
