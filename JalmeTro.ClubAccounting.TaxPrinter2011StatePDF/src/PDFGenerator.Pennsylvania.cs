/*
 * Builds the Pennsylvania partnership return as one PDF by drawing text over embedded form
 * templates and writing the result to the caller's output stream. GeneratePA loads a coordinate
 * set, opens each template, imports the pages it needs into one writer, then emits pages in a
 * fixed order: a cover page, three return pages, schedules A, B, D and M, an owner list six rows
 * per page, one page per printable owner record, and up to two conditional attachments. Every text
 * position is a per-page shift plus a per-field location looked up by key. A temporary OCR-A font
 * file is created first and deleted after the document closes.
 */
using System;
using System.Linq;

namespace JalmeTro.ClubAccounting.TaxPrinter2011StatePDF
{
	public partial class PDFGenerator
	{
		/// <summary>
		/// Generates the Pennsylvania State Tax report for the club specified in the 1065 parameter.
		/// The report is generated from a series of PDF templates that are printed over.  The following
		/// PDF templates are used.
        /// 
        /// pa-20s-pa-65[a,b,m].pdf
        /// 
        /// 2011_pa20s65_scanband.pdf
        /// 2011_pa65_nrk_scnbnd.pdf
        /// 2011_pa65_pms_scnbnd.pdf
        /// 2011_pa65_rk_scnbnd.pdf
        /// 2011_pa65_sch_d_scnbnd.pdf
		/// </summary>
        public void GeneratePA(ReportTaxPrinter2011.C1065PA i1065, System.Collections.ArrayList K1s, ref java.io.ByteArrayOutputStream os)
        {
            // Runs before any LocationX or LocationY call, so every coordinate read below comes
            // from the "pa" set. Each field key is resolved by name, so a renamed key here must
            // also be renamed in the coordinate data.
            LoadLocations("pa");

            // UseGridsForPA only changes the resource name. When it is true,
            // "2011_pa20s65_scanband.pdf" becomes "2011_pa20s65_scanband_grid.pdf", so both
            // variants must exist as resources with identical page layouts, or page imports
            // further down will fail or misalign.
            com.lowagie.text.pdf.PdfReader outputPA = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.PA.2011_pa20s65_scanband" + (UseGridsForPA ? "_grid" : "") + ".pdf"));
            // The nonresident, owner-list, resident and Schedule D templates follow the same grid
            // or no-grid naming rule as the main return. Each reader stays open until the document
            // is closed, because the imported pages are only written out then.
            com.lowagie.text.pdf.PdfReader outputNR = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.PA.2011_pa65_nrk_scnbnd" + (UseGridsForPA ? "_grid" : "") + ".pdf"));
            com.lowagie.text.pdf.PdfReader outputPMS = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.PA.2011_pa65_pms_scnbnd" + (UseGridsForPA ? "_grid" : "") + ".pdf"));
            com.lowagie.text.pdf.PdfReader outputRK = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.PA.2011_pa65_rk_scnbnd" + (UseGridsForPA ? "_grid" : "") + ".pdf"));
            com.lowagie.text.pdf.PdfReader outputSCHD = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.PA.2011_pa65_sch_d_scnbnd" + (UseGridsForPA ? "_grid" : "") + ".pdf"));

            // Schedules A, B and M, the cover page and the attachment form have no grid variant.
            // They always load the same resource whatever UseGridsForPA says.
            com.lowagie.text.pdf.PdfReader oImportA = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.PA.pa-20s-pa-65a.pdf"));
            com.lowagie.text.pdf.PdfReader oImportB = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.PA.pa-20s-pa-65b.pdf"));
            com.lowagie.text.pdf.PdfReader oImportM = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.PA.pa-20s-pa-65m.pdf"));
            // This cover template is drawn as the first page of the output, before the three
            // return pages, and only when i1065 is present.
            com.lowagie.text.pdf.PdfReader oImportBlank = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.PA.irs_pa.pdf"));

            // The attachment template is used only for the interest attachment near the end. The
            // Schedule M attachment is drawn on a page with no template.
            com.lowagie.text.pdf.PdfReader oImportAttachments = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.PA.Attachments.pdf"));

            // The document starts with the size and rotation of page 1 of the main return. Pages
            // that come from templates of another size change it later with setPageSize.
            com.lowagie.text.Document doc = new com.lowagie.text.Document(outputPA.getPageSizeWithRotation(1));
            // The writer streams into os, which the caller owns. The caller reads the finished
            // bytes from os after this method returns; nothing here closes os directly.
            com.lowagie.text.pdf.PdfWriter writer = com.lowagie.text.pdf.PdfWriter.getInstance(doc, os);

            // The document must be open before any page is started or any template imported, so
            // the steps below depend on this call coming first.
            doc.open();

            // The direct content is one canvas shared by every page. Each page below starts a new
            // page and then draws its template and text onto cb, so all text must fall between
            // beginText and endText pairs on that canvas.
            com.lowagie.text.pdf.PdfContentByte cb = writer.getDirectContent();

            // The three pages of the main return are imported once and reused as templates. Page
            // numbers start at 1 in the reader, so page 1 is the first page of the resource.
            com.lowagie.text.pdf.PdfImportedPage page1 = writer.getImportedPage(outputPA, 1);
            com.lowagie.text.pdf.PdfImportedPage page2 = writer.getImportedPage(outputPA, 2);
            com.lowagie.text.pdf.PdfImportedPage page3 = writer.getImportedPage(outputPA, 3);

            // Schedule A, Schedule B and the two Schedule M pages come from separate resources.
            // Schedule D's four pages come from one resource, pages 1 to 4, so that resource must
            // have at least four pages.
            com.lowagie.text.pdf.PdfImportedPage pagePA = writer.getImportedPage(oImportA, 1);
            com.lowagie.text.pdf.PdfImportedPage pagePB = writer.getImportedPage(oImportB, 1);
            com.lowagie.text.pdf.PdfImportedPage pagePD1 = writer.getImportedPage(outputSCHD, 1);
            com.lowagie.text.pdf.PdfImportedPage pagePD2 = writer.getImportedPage(outputSCHD, 2);
            com.lowagie.text.pdf.PdfImportedPage pagePD3 = writer.getImportedPage(outputSCHD, 3);
            com.lowagie.text.pdf.PdfImportedPage pagePD4 = writer.getImportedPage(outputSCHD, 4);
            com.lowagie.text.pdf.PdfImportedPage pagePM1 = writer.getImportedPage(oImportM, 1);
            com.lowagie.text.pdf.PdfImportedPage pagePM2 = writer.getImportedPage(oImportM, 2);
            // The owner-list page and the two per-owner pages are imported once but drawn many
            // times: pageP once per group of six owners, and pageNR or pageR once for each printed
            // owner record.
            com.lowagie.text.pdf.PdfImportedPage pageP = writer.getImportedPage(outputPMS, 1);
            com.lowagie.text.pdf.PdfImportedPage pageR = writer.getImportedPage(outputRK, 1);
            com.lowagie.text.pdf.PdfImportedPage pageNR = writer.getImportedPage(outputNR, 1);
            // The cover page is imported like the others, but it is drawn with an explicit
            // identity matrix instead of an x and y offset.
            com.lowagie.text.pdf.PdfImportedPage pageBLANK = writer.getImportedPage(oImportBlank, 1);

            // Imported even when no interest attachment is needed, so the resource must load for
            // every call.
            com.lowagie.text.pdf.PdfImportedPage pageAttachments = writer.getImportedPage(oImportAttachments, 1);

            // The Courier faces are created but no text below selects them. All form text uses the
            // OCR-A font, and the Schedule M attachment uses Helvetica Bold.
            com.lowagie.text.pdf.BaseFont bf_COURIER_BOLD = com.lowagie.text.pdf.BaseFont.createFont("Courier-Bold", com.lowagie.text.pdf.BaseFont.CP1252, false);
            com.lowagie.text.pdf.BaseFont bf_COURIER = com.lowagie.text.pdf.BaseFont.createFont("Courier", com.lowagie.text.pdf.BaseFont.CP1252, false);

            // Used only for the Schedule M attachment text, at size 10. That page has no template,
            // so this font and the fixed lines make up the whole page.
            com.lowagie.text.pdf.BaseFont bf_HELVETICA_BOLD = com.lowagie.text.pdf.BaseFont.createFont("Helvetica-Bold", com.lowagie.text.pdf.BaseFont.CP1252, false);

            // The OCR-A font ships as a resource, but createFont below is given a file path, so
            // the bytes are first written to disk.
            byte[] arrOCRA = GetByteFromResource("OCRAEXT.TTF");
            // GetTempFileName creates a zero-byte file with a unique name. That file is kept only
            // to reserve the name; the font goes to a second path built from it, and both paths
            // are deleted at the end.
            string strTempFile = System.IO.Path.GetTempFileName();
            // Adding ".TTF" gives the font file an extension that identifies it as a TrueType font
            // when its path is passed to createFont.
            string strTempFileOCRA = strTempFile + ".TTF";

            // The font bytes are written in full and the stream is closed before createFont opens
            // the same path. Opening it while this stream was still open could find the file
            // incomplete or locked.
            System.IO.FileStream outputFileOCRA = System.IO.File.Create(strTempFileOCRA);
            outputFileOCRA.Write(arrOCRA, 0, arrOCRA.Length);
            outputFileOCRA.Close();

            // IDENTITY_H with embedding set to true puts the font into the PDF, so the printed
            // OCR-A characters do not depend on fonts installed on the reader's machine.
            com.lowagie.text.pdf.BaseFont bf_OCRA = com.lowagie.text.pdf.BaseFont.createFont(strTempFileOCRA, com.lowagie.text.pdf.BaseFont.IDENTITY_H, true);

            // Each page has its own shift, read once here. A field's final position is shift plus
            // field location, for example a shift of (2, -3) with a field at (100, 700) draws at
            // (102, 697), so one entry can move every field on that page.
            float p65_1_shift_x = LocationX("p65_1_shift");
            float p65_1_shift_y = LocationY("p65_1_shift");
            float p65_2_shift_x = LocationX("p65_2_shift");
            float p65_2_shift_y = LocationY("p65_2_shift");
            float p65_3_shift_x = LocationX("p65_3_shift");
            float p65_3_shift_y = LocationY("p65_3_shift");

            // Schedule D has a separate shift for each of its four pages, so one page can be
            // realigned without touching the other three.
            float pd1_shift_x = LocationX("pd1_shift");
            float pd1_shift_y = LocationY("pd1_shift");
            float pd2_shift_x = LocationX("pd2_shift");
            float pd2_shift_y = LocationY("pd2_shift");
            float pd3_shift_x = LocationX("pd3_shift");
            float pd3_shift_y = LocationY("pd3_shift");
            float pd4_shift_x = LocationX("pd4_shift");
            float pd4_shift_y = LocationY("pd4_shift");

            // The owner-list shift applies to the page heading and to every owner row. The rows
            // then add their own downward step.
            float psd_shift_x = LocationX("psd_shift");
            float psd_shift_y = LocationY("psd_shift");

            // The nonresident and resident owner pages have separate shifts, matching their
            // separate templates.
            float pnr_shift_x = LocationX("pnr_shift");
            float pnr_shift_y = LocationY("pnr_shift");

            float pr_shift_x = LocationX("pr_shift");
            float pr_shift_y = LocationY("pr_shift");

            // Schedules A and B each have one shift. Schedule M has one for each of its two pages.
            float pa_shift_x = LocationX("pa_shift");
            float pa_shift_y = LocationY("pa_shift");

            float pb_shift_x = LocationX("pb_shift");
            float pb_shift_y = LocationY("pb_shift");

            float pm_shift_x = LocationX("pm_shift");
            float pm_shift_y = LocationY("pm_shift");

            float pm2_shift_x = LocationX("pm2_shift");
            float pm2_shift_y = LocationY("pm2_shift");

            // The cover, return and schedule pages and the owner list are drawn only when a return
            // object is present. The per-owner pages further down are outside this check and are
            // still drawn from K1s when i1065 is null.
            if (i1065 != null)
            {
                // This is the first page request after doc.open(), so the cover template becomes
                // the first page of the output.
                doc.newPage();
                // The six numbers are the identity transform, so the template is drawn unscaled,
                // unrotated and at the page origin, the same result as the x and y form used for
                // the other pages.
                cb.addTemplate(pageBLANK, 1, 0, 0, 1, 0, 0);

                //===========================================
                //=== HANDLE THE STATE SPECIFIC VALUES
                //===========================================

                //=== PAGE 1
                doc.newPage();
                // Every return page follows the same order: new page, template, beginText,
                // optional draft marking, font, fields, endText. setFontAndSize must come after
                // beginText and before the first showTextAligned, so this order has to stay.
                cb.addTemplate(page1, 0, 0);
                cb.beginText();

                // ShowDraftText is called inside the open text block, so whatever it draws shares
                // the text state. The font is set after it, so the fields do not inherit whatever
                // it selected.
                if (IsDraftPA) { ShowDraftText(ref cb); }

                // OCR-A at 12 points is set again on every page because font state does not carry
                // over between text blocks.
                cb.setFontAndSize(bf_OCRA, 12);
                // Text fields use left alignment at their coordinate, so the location marks where
                // the text begins. Amount fields further down use right alignment, so their
                // location marks where the digits end.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_name.ToUpper(), p65_1_shift_x + LocationX("p65_1_club_name"), p65_1_shift_y + LocationY("p65_1_club_name"), 0);
                // Periods and number signs in the address are replaced with spaces before drawing;
                // for example "12 N. MAIN ST #4" becomes "12 N  MAIN ST  4". The letters are
                // uppercased first, as for the other text fields.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_address.ToUpper().Replace('.',' ').Replace('#',' '), p65_1_shift_x + LocationX("p65_1_club_address"), p65_1_shift_y + LocationY("p65_1_club_address"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_city.ToUpper(), p65_1_shift_x + LocationX("p65_1_club_city"), p65_1_shift_y + LocationY("p65_1_club_city"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_state.ToUpper(), p65_1_shift_x + LocationX("p65_1_club_state"), p65_1_shift_y + LocationY("p65_1_club_state"), 0);
                // Only the first five characters of a longer ZIP are drawn; "123456789" prints as
                // "12345". A ZIP of five characters or fewer prints as it is and is not
                // uppercased.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.club_zip.Length > 5 ? i1065.club_zip.Substring(0, 5) : i1065.club_zip), p65_1_shift_x + LocationX("p65_1_club_zip"), p65_1_shift_y + LocationY("p65_1_club_zip"), 0);
                // On the three return pages and on Schedule D both EIN parts are joined and drawn
                // at one location. Schedules A and M draw the two parts at separate locations.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, p65_1_shift_x + LocationX("p65_1_club_ein1"), p65_1_shift_y + LocationY("p65_1_club_ein1"), 0);
                // The account number, classification code and start date are drawn exactly as
                // stored, without case changes or trimming.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.pa_account, p65_1_shift_x + LocationX("p65_1_pa_account"), p65_1_shift_y + LocationY("p65_1_pa_account"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.naic_code, p65_1_shift_x + LocationX("p65_1_naic_code"), p65_1_shift_y + LocationY("p65_1_naic_code"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.start_date, p65_1_shift_x + LocationX("p65_1_start_date"), p65_1_shift_y + LocationY("p65_1_start_date"), 0);

                // Amounts use the "0" format, which rounds to a whole number with no separators or
                // currency sign; for example 1234.4 prints as "1234" and -12 as "-12". Right
                // alignment keeps the last digit at the same point whatever the number of digits.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.line3.ToString("0"), p65_1_shift_x + LocationX("p65_1_line3"), p65_1_shift_y + LocationY("p65_1_line3"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.line4.ToString("0"), p65_1_shift_x + LocationX("p65_1_line4"), p65_1_shift_y + LocationY("p65_1_line4"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.line5b.ToString("0"), p65_1_shift_x + LocationX("p65_1_line5b"), p65_1_shift_y + LocationY("p65_1_line5b"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.line9.ToString("0"), p65_1_shift_x + LocationX("p65_1_line9"), p65_1_shift_y + LocationY("p65_1_line9"), 0);
                // These line entries print the literal "0" whatever values i1065 holds, so the
                // form shows zeros in these boxes rather than leaving them empty.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line1a"), p65_1_shift_y + LocationY("p65_1_line1a"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line1b"), p65_1_shift_y + LocationY("p65_1_line1b"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line1c"), p65_1_shift_y + LocationY("p65_1_line1c"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line1d"), p65_1_shift_y + LocationY("p65_1_line1d"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line1e"), p65_1_shift_y + LocationY("p65_1_line1e"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line2a"), p65_1_shift_y + LocationY("p65_1_line2a"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line2e"), p65_1_shift_y + LocationY("p65_1_line2e"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line2b"), p65_1_shift_y + LocationY("p65_1_line2b"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line2f"), p65_1_shift_y + LocationY("p65_1_line2f"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line2c"), p65_1_shift_y + LocationY("p65_1_line2c"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line2g"), p65_1_shift_y + LocationY("p65_1_line2g"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line2d"), p65_1_shift_y + LocationY("p65_1_line2d"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line2h"), p65_1_shift_y + LocationY("p65_1_line2h"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line5a"), p65_1_shift_y + LocationY("p65_1_line5a"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line6a"), p65_1_shift_y + LocationY("p65_1_line6a"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line6b"), p65_1_shift_y + LocationY("p65_1_line6b"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line7a"), p65_1_shift_y + LocationY("p65_1_line7a"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line7b"), p65_1_shift_y + LocationY("p65_1_line7b"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line8a"), p65_1_shift_y + LocationY("p65_1_line8a"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_1_shift_x + LocationX("p65_1_line8b"), p65_1_shift_y + LocationY("p65_1_line8b"), 0);
                // The fiscal dates add the characters of FORM_YEAR from index 2 onward to a
                // month-day prefix; with a FORM_YEAR of "2011" this prints "010111" and "123111".
                // Here Substring(2) takes the rest of the string, while the owner pages take
                // exactly two characters.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0101" + ReportTaxPrinter2011.FORM_YEAR.Substring(2), p65_1_shift_x + LocationX("p65_1_fiscal_start_date"), p65_1_shift_y + LocationY("p65_1_fiscal_start_date"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "1231" + ReportTaxPrinter2011.FORM_YEAR.Substring(2), p65_1_shift_x + LocationX("p65_1_fiscal_end_date"), p65_1_shift_y + LocationY("p65_1_fiscal_end_date"), 0);
                // The accounting method prints as a single letter: "C" when c_cash is true,
                // otherwise "A".
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c_cash ? "C" : "A"), p65_1_shift_x + LocationX("p65_1_c_cash"), p65_1_shift_y + LocationY("p65_1_c_cash"), 0);
                // Boolean flags print as "Y" or "N" at their box location. A false flag still
                // prints "N", so each of these boxes always receives a mark.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c_p65 ? "Y" : "N"), p65_1_shift_x + LocationX("p65_1_c_p65"), p65_1_shift_y + LocationY("p65_1_c_p65"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c_pa20s ? "Y" : "N"), p65_1_shift_x + LocationX("p65_1_c_pa20s"), p65_1_shift_y + LocationY("p65_1_c_pa20s"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c_koz ? "Y" : "N"), p65_1_shift_x + LocationX("p65_1_c_koz"), p65_1_shift_y + LocationY("p65_1_c_koz"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c_initial ? "Y" : "N"), p65_1_shift_x + LocationX("p65_1_c_initial"), p65_1_shift_y + LocationY("p65_1_c_initial"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c_final ? "Y" : "N"), p65_1_shift_x + LocationX("p65_1_c_final"), p65_1_shift_y + LocationY("p65_1_c_final"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c_addresschange ? "Y" : "N"), p65_1_shift_x + LocationX("p65_1_c_addresschange"), p65_1_shift_y + LocationY("p65_1_c_addresschange"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c_amended ? "Y" : "N"), p65_1_shift_x + LocationX("p65_1_c_amended"), p65_1_shift_y + LocationY("p65_1_c_amended"), 0);
                // The code-change, extension, fiscal-year and short-year boxes print fixed answers
                // and ignore i1065.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "N", p65_1_shift_x + LocationX("p65_1_c_code_change"), p65_1_shift_y + LocationY("p65_1_c_code_change"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "N", p65_1_shift_x + LocationX("p65_1_c_extension_requested"), p65_1_shift_y + LocationY("p65_1_c_extension_requested"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "Y", p65_1_shift_x + LocationX("p65_1_c_fiscal_year"), p65_1_shift_y + LocationY("p65_1_c_fiscal_year"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "N", p65_1_shift_x + LocationX("p65_1_c_short_year"), p65_1_shift_y + LocationY("p65_1_c_short_year"), 0);

                // Closing the text block before the next newPage keeps each page's text inside its
                // own block.
                cb.endText();

                //=== PAGE 2
                doc.newPage();
                // Page 2 uses the same shift for all its fields. It repeats the joined EIN and the
                // uppercased club name, as each later return page does.
                cb.addTemplate(page2, 0, 0);
                cb.beginText();

                if (IsDraftPA) { ShowDraftText(ref cb); }

                cb.setFontAndSize(bf_OCRA, 12);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, p65_2_shift_x + LocationX("p65_2_club_ein1"), p65_2_shift_y + LocationY("p65_2_club_ein1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_name.ToUpper(), p65_2_shift_x + LocationX("p65_2_club_name"), p65_2_shift_y + LocationY("p65_2_club_name"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.line10.ToString("0"), p65_2_shift_x + LocationX("p65_2_line10"), p65_2_shift_y + LocationY("p65_2_line10"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.line11.ToString("0"), p65_2_shift_x + LocationX("p65_2_line11"), p65_2_shift_y + LocationY("p65_2_line11"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.line12.ToString("0"), p65_2_shift_x + LocationX("p65_2_line12"), p65_2_shift_y + LocationY("p65_2_line12"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.line15.ToString("0"), p65_2_shift_x + LocationX("p65_2_line15"), p65_2_shift_y + LocationY("p65_2_line15"), 0);
                // The numbered flags c2 to c12 each map to the key of the same name, so every flag
                // and its coordinate key must change together.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c2 ? "Y" : "N"), p65_2_shift_x + LocationX("p65_2_c2"), p65_2_shift_y + LocationY("p65_2_c2"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c3 ? "Y" : "N"), p65_2_shift_x + LocationX("p65_2_c3"), p65_2_shift_y + LocationY("p65_2_c3"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c4 ? "Y" : "N"), p65_2_shift_x + LocationX("p65_2_c4"), p65_2_shift_y + LocationY("p65_2_c4"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c5 ? "Y" : "N"), p65_2_shift_x + LocationX("p65_2_c5"), p65_2_shift_y + LocationY("p65_2_c5"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c6 ? "Y" : "N"), p65_2_shift_x + LocationX("p65_2_c6"), p65_2_shift_y + LocationY("p65_2_c6"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c7 ? "Y" : "N"), p65_2_shift_x + LocationX("p65_2_c7"), p65_2_shift_y + LocationY("p65_2_c7"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c8 ? "Y" : "N"), p65_2_shift_x + LocationX("p65_2_c8"), p65_2_shift_y + LocationY("p65_2_c8"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c9 ? "Y" : "N"), p65_2_shift_x + LocationX("p65_2_c9"), p65_2_shift_y + LocationY("p65_2_c9"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c10 ? "Y" : "N"), p65_2_shift_x + LocationX("p65_2_c10"), p65_2_shift_y + LocationY("p65_2_c10"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c11 ? "Y" : "N"), p65_2_shift_x + LocationX("p65_2_c11"), p65_2_shift_y + LocationY("p65_2_c11"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c12 ? "Y" : "N"), p65_2_shift_x + LocationX("p65_2_c12"), p65_2_shift_y + LocationY("p65_2_c12"), 0);
                // A fixed seven-character string of zeros is printed in this box regardless of
                // i1065.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0000000", p65_2_shift_x + LocationX("p65_2_pa_apportionment"), p65_2_shift_y + LocationY("p65_2_pa_apportionment"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_2_shift_x + LocationX("p65_2_line13a"), p65_2_shift_y + LocationY("p65_2_line13a"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_2_shift_x + LocationX("p65_2_line13b"), p65_2_shift_y + LocationY("p65_2_line13b"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_2_shift_x + LocationX("p65_2_line14a"), p65_2_shift_y + LocationY("p65_2_line14a"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_2_shift_x + LocationX("p65_2_line14b"), p65_2_shift_y + LocationY("p65_2_line14b"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_2_shift_x + LocationX("p65_2_line14c"), p65_2_shift_y + LocationY("p65_2_line14c"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_2_shift_x + LocationX("p65_2_line16"), p65_2_shift_y + LocationY("p65_2_line16"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_2_shift_x + LocationX("p65_2_line17"), p65_2_shift_y + LocationY("p65_2_line17"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_2_shift_x + LocationX("p65_2_line18"), p65_2_shift_y + LocationY("p65_2_line18"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_2_shift_x + LocationX("p65_2_line19"), p65_2_shift_y + LocationY("p65_2_line19"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_2_shift_x + LocationX("p65_2_line20"), p65_2_shift_y + LocationY("p65_2_line20"), 0);
                // Ends page 2's text before the next newPage call, keeping each page's text in its
                // own block.
                cb.endText();

                //=== PAGE 3
                doc.newPage();
                // Page 3 carries the preparer and filer identifiers and a further set of literal
                // zero lines.
                cb.addTemplate(page3, 0, 0);
                cb.beginText();

                if (IsDraftPA) { ShowDraftText(ref cb); }

                cb.setFontAndSize(bf_OCRA, 12);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, p65_3_shift_x + LocationX("p65_3_club_ein1"), p65_3_shift_y + LocationY("p65_3_club_ein1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_name.ToUpper(), p65_3_shift_x + LocationX("p65_3_club_name"), p65_3_shift_y + LocationY("p65_3_club_name"), 0);
                // The "aaa" and "aep" line entries all print "0"; none of them read from i1065.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_3_shift_x + LocationX("p65_3_line1aaa"), p65_3_shift_y + LocationY("p65_3_line1aaa"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_3_shift_x + LocationX("p65_3_line2aaa"), p65_3_shift_y + LocationY("p65_3_line2aaa"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_3_shift_x + LocationX("p65_3_line3aaa"), p65_3_shift_y + LocationY("p65_3_line3aaa"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_3_shift_x + LocationX("p65_3_line4aaa"), p65_3_shift_y + LocationY("p65_3_line4aaa"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_3_shift_x + LocationX("p65_3_line5aaa"), p65_3_shift_y + LocationY("p65_3_line5aaa"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_3_shift_x + LocationX("p65_3_line6aaa"), p65_3_shift_y + LocationY("p65_3_line6aaa"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_3_shift_x + LocationX("p65_3_line7aaa"), p65_3_shift_y + LocationY("p65_3_line7aaa"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_3_shift_x + LocationX("p65_3_line8aaa"), p65_3_shift_y + LocationY("p65_3_line8aaa"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_3_shift_x + LocationX("p65_3_line1aep"), p65_3_shift_y + LocationY("p65_3_line1aep"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_3_shift_x + LocationX("p65_3_line3aep"), p65_3_shift_y + LocationY("p65_3_line3aep"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_3_shift_x + LocationX("p65_3_line5aep"), p65_3_shift_y + LocationY("p65_3_line5aep"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_3_shift_x + LocationX("p65_3_line6aep"), p65_3_shift_y + LocationY("p65_3_line6aep"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_3_shift_x + LocationX("p65_3_line7aep"), p65_3_shift_y + LocationY("p65_3_line7aep"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", p65_3_shift_x + LocationX("p65_3_line8aep"), p65_3_shift_y + LocationY("p65_3_line8aep"), 0);
                // The discussion box is always "N".
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "N", p65_3_shift_x + LocationX("p65_3_c_discuss"), p65_3_shift_y + LocationY("p65_3_c_discuss"), 0);
                // The preparer SSN is drawn as stored; any separators it contains are printed too.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.preparer_ssn, p65_3_shift_x + LocationX("p65_3_ssn"), p65_3_shift_y + LocationY("p65_3_ssn"), 0);
                // When pa_account is not the empty string the box shows "PA" followed by the
                // account; for example an account of "1234" prints "PA1234". An empty account
                // falls back to the joined EIN.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.pa_account != "" ? "PA" + i1065.pa_account : (i1065.club_ein1 + i1065.club_ein2)), p65_3_shift_x + LocationX("p65_3_ein"), p65_3_shift_y + LocationY("p65_3_ein"), 0);
                cb.endText();

                //===========================================
                //=== HANDLE THE TAX PAYER SPECIFIC VALUES
                //===========================================

                //=== PAGE PA
                doc.setPageSize(oImportA.getPageSizeWithRotation(1));
                // setPageSize on the line above must come before newPage, because a new size takes
                // effect only on the next page started; reversing the two would draw Schedule A on
                // a page of the previous size.
                doc.newPage();
                // Schedule A uses its own shift, pa_shift, and prints the EIN as two separate
                // fields.
                cb.addTemplate(pagePA, 0, 0);
                cb.beginText();

                if (IsDraftPA) { ShowDraftText(ref cb); }

                cb.setFontAndSize(bf_OCRA, 12);
                // The first and second EIN parts go to separate positions here, unlike the joined
                // EIN on the return pages.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_ein1, pa_shift_x + LocationX("pa_club_ein1"), pa_shift_y + LocationY("pa_club_ein1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_ein2, pa_shift_x + LocationX("pa_club_ein2"), pa_shift_y + LocationY("pa_club_ein2"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_name.ToUpper(), pa_shift_x + LocationX("pa_club_name"), pa_shift_y + LocationY("pa_club_name"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pa_line1.ToString("0"), pa_shift_x + LocationX("pa_line1"), pa_shift_y + LocationY("pa_line1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pa_line3.ToString("0"), pa_shift_x + LocationX("pa_line3"), pa_shift_y + LocationY("pa_line3"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pa_line4.ToString("0"), pa_shift_x + LocationX("pa_line4"), pa_shift_y + LocationY("pa_line4"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pa_line6.ToString("0"), pa_shift_x + LocationX("pa_line6"), pa_shift_y + LocationY("pa_line6"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pa_line7.ToString("0"), pa_shift_x + LocationX("pa_line7"), pa_shift_y + LocationY("pa_line7"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pa_line8.ToString("0"), pa_shift_x + LocationX("pa_line8"), pa_shift_y + LocationY("pa_line8"), 0);
                // The two interest messages are drawn left-aligned as stored, so an empty message
                // leaves the area blank.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.pa_us_interest_message, pa_shift_x + LocationX("pa_us_interest_message"), pa_shift_y + LocationY("pa_us_interest_message"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.pa_pa_interest_message, pa_shift_x + LocationX("pa_pa_interest_message"), pa_shift_y + LocationY("pa_pa_interest_message"), 0);
                cb.endText();

                //=== PAGE PB
                doc.setPageSize(oImportB.getPageSizeWithRotation(1));
                // Schedule B changes the page size to its own template first, then starts its
                // page, using the same order as Schedule A.
                doc.newPage();
                cb.addTemplate(pagePB, 0, 0);
                cb.beginText();

                if (IsDraftPA) { ShowDraftText(ref cb); }

                cb.setFontAndSize(bf_OCRA, 12);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pb_line1.ToString("0"), pb_shift_x + LocationX("pb_line1"), pb_shift_y + LocationY("pb_line1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pb_line3.ToString("0"), pb_shift_x + LocationX("pb_line3"), pb_shift_y + LocationY("pb_line3"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pb_line4.ToString("0"), pb_shift_x + LocationX("pb_line4"), pb_shift_y + LocationY("pb_line4"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pb_line6.ToString("0"), pb_shift_x + LocationX("pb_line6"), pb_shift_y + LocationY("pb_line6"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pb_line7.ToString("0"), pb_shift_x + LocationX("pb_line7"), pb_shift_y + LocationY("pb_line7"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pb_line8.ToString("0"), pb_shift_x + LocationX("pb_line8"), pb_shift_y + LocationY("pb_line8"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pb_line9.ToString("0"), pb_shift_x + LocationX("pb_line9"), pb_shift_y + LocationY("pb_line9"), 0);
                // The dividend messages are drawn left-aligned as stored, the same as the interest
                // messages on Schedule A.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.pb_us_dividend_message, pb_shift_x + LocationX("pb_us_dividend_message"), pb_shift_y + LocationY("pb_us_dividend_message"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.pb_pa_dividend_message, pb_shift_x + LocationX("pb_pa_dividend_message"), pb_shift_y + LocationY("pb_pa_dividend_message"), 0);
                cb.endText();

                //=== PAGE PD1
                doc.setPageSize(outputPA.getPageSizeWithRotation(1));
                // Schedule D goes back to the main return's page size before its first page, since
                // the previous page used Schedule B's size. Pages D2 to D4 keep that size without
                // another call.
                doc.newPage();
                cb.addTemplate(pagePD1, 0, 0);
                cb.beginText();

                if (IsDraftPA) { ShowDraftText(ref cb); }

                cb.setFontAndSize(bf_OCRA, 12);
                // Each Schedule D page repeats the joined EIN and uppercased club name under its
                // own shift.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, pd1_shift_x + LocationX("pd1_club_ein1"), pd1_shift_y + LocationY("pd1_club_ein1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_name.ToUpper(), pd1_shift_x + LocationX("pd1_club_name"), pd1_shift_y + LocationY("pd1_club_name"), 0);
                // On page D1 the blank box is always "N". Pages D2 to D4 print their own
                // pd2_c_blank, pd3_c_blank and pd4_c_blank flags instead.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "N", pd1_shift_x + LocationX("pd1_is_blank"), pd1_shift_y + LocationY("pd1_is_blank"), 0);
                // The amended flag printed on every Schedule D page is the same c_amended value
                // used on return page 1.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c_amended ? "Y" : "N"), pd1_shift_x + LocationX("pd1_is_amended"), pd1_shift_y + LocationY("pd1_is_amended"), 0);
                // D1 prints ten lines from i1065 and then eight more lines as literal zeros.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pd1_line3.ToString("0"), pd1_shift_x + LocationX("pd1_line3"), pd1_shift_y + LocationY("pd1_line3"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pd1_line4.ToString("0"), pd1_shift_x + LocationX("pd1_line4"), pd1_shift_y + LocationY("pd1_line4"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pd1_line7.ToString("0"), pd1_shift_x + LocationX("pd1_line7"), pd1_shift_y + LocationY("pd1_line7"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pd1_line8.ToString("0"), pd1_shift_x + LocationX("pd1_line8"), pd1_shift_y + LocationY("pd1_line8"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pd1_line10.ToString("0"), pd1_shift_x + LocationX("pd1_line10"), pd1_shift_y + LocationY("pd1_line10"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pd1_line12.ToString("0"), pd1_shift_x + LocationX("pd1_line12"), pd1_shift_y + LocationY("pd1_line12"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pd1_line14.ToString("0"), pd1_shift_x + LocationX("pd1_line14"), pd1_shift_y + LocationY("pd1_line14"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pd1_line16.ToString("0"), pd1_shift_x + LocationX("pd1_line16"), pd1_shift_y + LocationY("pd1_line16"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pd1_line17.ToString("0"), pd1_shift_x + LocationX("pd1_line17"), pd1_shift_y + LocationY("pd1_line17"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pd1_line18.ToString("0"), pd1_shift_x + LocationX("pd1_line18"), pd1_shift_y + LocationY("pd1_line18"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd1_shift_x + LocationX("pd1_line1"), pd1_shift_y + LocationY("pd1_line1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd1_shift_x + LocationX("pd1_line2"), pd1_shift_y + LocationY("pd1_line2"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd1_shift_x + LocationX("pd1_line5"), pd1_shift_y + LocationY("pd1_line5"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd1_shift_x + LocationX("pd1_line6"), pd1_shift_y + LocationY("pd1_line6"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd1_shift_x + LocationX("pd1_line9"), pd1_shift_y + LocationY("pd1_line9"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd1_shift_x + LocationX("pd1_line11"), pd1_shift_y + LocationY("pd1_line11"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd1_shift_x + LocationX("pd1_line13"), pd1_shift_y + LocationY("pd1_line13"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd1_shift_x + LocationX("pd1_line15"), pd1_shift_y + LocationY("pd1_line15"), 0);
                cb.endText();

                //=== PAGE PD2
                doc.newPage();
                // Page D2 fills a grid keyed f1_1 to f5_4, five rows of four cells, each printed
                // as a left-aligned "0".
                cb.addTemplate(pagePD2, 0, 0);
                cb.beginText();

                if (IsDraftPA) { ShowDraftText(ref cb); }

                cb.setFontAndSize(bf_OCRA, 12);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, pd2_shift_x + LocationX("pd2_club_ein1"), pd2_shift_y + LocationY("pd2_club_ein1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_name.ToUpper(), pd2_shift_x + LocationX("pd2_club_name"), pd2_shift_y + LocationY("pd2_club_name"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c_amended ? "Y" : "N"), pd2_shift_x + LocationX("pd2_is_amended"), pd2_shift_y + LocationY("pd2_is_amended"), 0);
                // The blank flag comes from i1065 on this page, unlike D1 where it is fixed.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.pd2_c_blank ? "Y" : "N"), pd2_shift_x + LocationX("pd2_c_blank"), pd2_shift_y + LocationY("pd2_c_blank"), 0);
                // Grid cells are left-aligned, unlike the right-aligned amount lines, so their
                // keys mark where each "0" begins.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f1_1"), pd2_shift_y + LocationY("pd2_f1_1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f1_2"), pd2_shift_y + LocationY("pd2_f1_2"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f1_3"), pd2_shift_y + LocationY("pd2_f1_3"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f1_4"), pd2_shift_y + LocationY("pd2_f1_4"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f2_1"), pd2_shift_y + LocationY("pd2_f2_1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f2_2"), pd2_shift_y + LocationY("pd2_f2_2"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f2_3"), pd2_shift_y + LocationY("pd2_f2_3"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f2_4"), pd2_shift_y + LocationY("pd2_f2_4"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f3_1"), pd2_shift_y + LocationY("pd2_f3_1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f3_2"), pd2_shift_y + LocationY("pd2_f3_2"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f3_3"), pd2_shift_y + LocationY("pd2_f3_3"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f3_4"), pd2_shift_y + LocationY("pd2_f3_4"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f4_1"), pd2_shift_y + LocationY("pd2_f4_1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f4_2"), pd2_shift_y + LocationY("pd2_f4_2"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f4_3"), pd2_shift_y + LocationY("pd2_f4_3"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f4_4"), pd2_shift_y + LocationY("pd2_f4_4"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f5_1"), pd2_shift_y + LocationY("pd2_f5_1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f5_2"), pd2_shift_y + LocationY("pd2_f5_2"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f5_3"), pd2_shift_y + LocationY("pd2_f5_3"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd2_shift_x + LocationX("pd2_f5_4"), pd2_shift_y + LocationY("pd2_f5_4"), 0);
                cb.endText();

                //=== PAGE PD3
                doc.newPage();
                // Page D3 has the same heading fields as D2, followed by sixteen numbered lines.
                cb.addTemplate(pagePD3, 0, 0);
                cb.beginText();

                if (IsDraftPA) { ShowDraftText(ref cb); }

                cb.setFontAndSize(bf_OCRA, 12);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, pd3_shift_x + LocationX("pd3_club_ein1"), pd3_shift_y + LocationY("pd3_club_ein1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_name.ToUpper(), pd3_shift_x + LocationX("pd3_club_name"), pd3_shift_y + LocationY("pd3_club_name"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c_amended ? "Y" : "N"), pd3_shift_x + LocationX("pd3_is_amended"), pd3_shift_y + LocationY("pd3_is_amended"), 0);
                // pd3_c_blank is printed from i1065 as "Y" or "N".
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.pd3_c_blank ? "Y" : "N"), pd3_shift_x + LocationX("pd3_c_blank"), pd3_shift_y + LocationY("pd3_c_blank"), 0);
                // All sixteen D3 lines print a right-aligned "0".
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd3_shift_x + LocationX("pd3_line1"), pd3_shift_y + LocationY("pd3_line1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd3_shift_x + LocationX("pd3_line2"), pd3_shift_y + LocationY("pd3_line2"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd3_shift_x + LocationX("pd3_line3"), pd3_shift_y + LocationY("pd3_line3"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd3_shift_x + LocationX("pd3_line4"), pd3_shift_y + LocationY("pd3_line4"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd3_shift_x + LocationX("pd3_line5"), pd3_shift_y + LocationY("pd3_line5"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd3_shift_x + LocationX("pd3_line6"), pd3_shift_y + LocationY("pd3_line6"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd3_shift_x + LocationX("pd3_line7"), pd3_shift_y + LocationY("pd3_line7"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd3_shift_x + LocationX("pd3_line8"), pd3_shift_y + LocationY("pd3_line8"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd3_shift_x + LocationX("pd3_line9"), pd3_shift_y + LocationY("pd3_line9"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd3_shift_x + LocationX("pd3_line10"), pd3_shift_y + LocationY("pd3_line10"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd3_shift_x + LocationX("pd3_line11"), pd3_shift_y + LocationY("pd3_line11"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd3_shift_x + LocationX("pd3_line12"), pd3_shift_y + LocationY("pd3_line12"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd3_shift_x + LocationX("pd3_line13"), pd3_shift_y + LocationY("pd3_line13"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd3_shift_x + LocationX("pd3_line14"), pd3_shift_y + LocationY("pd3_line14"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd3_shift_x + LocationX("pd3_line15"), pd3_shift_y + LocationY("pd3_line15"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pd3_shift_x + LocationX("pd3_line16"), pd3_shift_y + LocationY("pd3_line16"), 0);
                cb.endText();

                //=== PAGE PD4
                doc.newPage();
                // Page D4 repeats the D2 layout: heading fields, then a five-by-four grid of zeros
                // under the pd4 keys.
                cb.addTemplate(pagePD4, 0, 0);
                cb.beginText();

                if (IsDraftPA) { ShowDraftText(ref cb); }

                cb.setFontAndSize(bf_OCRA, 12);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, pd4_shift_x + LocationX("pd4_club_ein1"), pd4_shift_y + LocationY("pd4_club_ein1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_name.ToUpper(), pd4_shift_x + LocationX("pd4_club_name"), pd4_shift_y + LocationY("pd4_club_name"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.c_amended ? "Y" : "N"), pd4_shift_x + LocationX("pd4_is_amended"), pd4_shift_y + LocationY("pd4_is_amended"), 0);
                // pd4_c_blank is printed from i1065 as "Y" or "N".
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (i1065.pd4_c_blank ? "Y" : "N"), pd4_shift_x + LocationX("pd4_c_blank"), pd4_shift_y + LocationY("pd4_c_blank"), 0);

                // Each cell key pd4_fR_C gives row R and column C, and each cell gets a
                // left-aligned "0".
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f1_1"), pd4_shift_y + LocationY("pd4_f1_1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f1_2"), pd4_shift_y + LocationY("pd4_f1_2"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f1_3"), pd4_shift_y + LocationY("pd4_f1_3"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f1_4"), pd4_shift_y + LocationY("pd4_f1_4"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f2_1"), pd4_shift_y + LocationY("pd4_f2_1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f2_2"), pd4_shift_y + LocationY("pd4_f2_2"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f2_3"), pd4_shift_y + LocationY("pd4_f2_3"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f2_4"), pd4_shift_y + LocationY("pd4_f2_4"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f3_1"), pd4_shift_y + LocationY("pd4_f3_1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f3_2"), pd4_shift_y + LocationY("pd4_f3_2"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f3_3"), pd4_shift_y + LocationY("pd4_f3_3"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f3_4"), pd4_shift_y + LocationY("pd4_f3_4"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f4_1"), pd4_shift_y + LocationY("pd4_f4_1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f4_2"), pd4_shift_y + LocationY("pd4_f4_2"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f4_3"), pd4_shift_y + LocationY("pd4_f4_3"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f4_4"), pd4_shift_y + LocationY("pd4_f4_4"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f5_1"), pd4_shift_y + LocationY("pd4_f5_1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f5_2"), pd4_shift_y + LocationY("pd4_f5_2"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f5_3"), pd4_shift_y + LocationY("pd4_f5_3"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0", pd4_shift_x + LocationX("pd4_f5_4"), pd4_shift_y + LocationY("pd4_f5_4"), 0);
                cb.endText();

                //=== PAGE PM1
                doc.setPageSize(oImportM.getPageSizeWithRotation(1));
                // Schedule M sets its page size before its first page. Page M2 is started without
                // another size change, so it takes the same size.
                doc.newPage();
                cb.addTemplate(pagePM1, 0, 0);
                cb.beginText();

                if (IsDraftPA) { ShowDraftText(ref cb); }

                cb.setFontAndSize(bf_OCRA, 12);
                // Page M1 uses pm_shift and M2 uses pm2_shift. Both print the EIN as two separate
                // fields.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_ein1, pm_shift_x + LocationX("pm1_club_ein1"), pm_shift_y + LocationY("pm1_club_ein1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_ein2, pm_shift_x + LocationX("pm1_club_ein2"), pm_shift_y + LocationY("pm1_club_ein2"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_name.ToUpper(), pm_shift_x + LocationX("pm1_club_name"), pm_shift_y + LocationY("pm1_club_name"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pm1_line4a.ToString("0"), pm_shift_x + LocationX("pm1_line4a"), pm_shift_y + LocationY("pm1_line4a"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pm1_line4c.ToString("0"), pm_shift_x + LocationX("pm1_line4c"), pm_shift_y + LocationY("pm1_line4c"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pm1_line5a.ToString("0"), pm_shift_x + LocationX("pm1_line5a"), pm_shift_y + LocationY("pm1_line5a"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pm1_line5d.ToString("0"), pm_shift_x + LocationX("pm1_line5d"), pm_shift_y + LocationY("pm1_line5d"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pm1_line7a.ToString("0"), pm_shift_x + LocationX("pm1_line7a"), pm_shift_y + LocationY("pm1_line7a"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pm1_line7e.ToString("0"), pm_shift_x + LocationX("pm1_line7e"), pm_shift_y + LocationY("pm1_line7e"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pm1_line8a.ToString("0"), pm_shift_x + LocationX("pm1_line8a"), pm_shift_y + LocationY("pm1_line8a"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pm1_line8d.ToString("0"), pm_shift_x + LocationX("pm1_line8d"), pm_shift_y + LocationY("pm1_line8d"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pm1_line8e.ToString("0"), pm_shift_x + LocationX("pm1_line8e"), pm_shift_y + LocationY("pm1_line8e"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pm1_line11a.ToString("0"), pm_shift_x + LocationX("pm1_line11a"), pm_shift_y + LocationY("pm1_line11a"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pm1_line11c.ToString("0"), pm_shift_x + LocationX("pm1_line11c"), pm_shift_y + LocationY("pm1_line11c"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pm1_line12a.ToString("0"), pm_shift_x + LocationX("pm1_line12a"), pm_shift_y + LocationY("pm1_line12a"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pm1_line12c.ToString("0"), pm_shift_x + LocationX("pm1_line12c"), pm_shift_y + LocationY("pm1_line12c"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pm1_line12d.ToString("0"), pm_shift_x + LocationX("pm1_line12d"), pm_shift_y + LocationY("pm1_line12d"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, i1065.pm1_line12e.ToString("0"), pm_shift_x + LocationX("pm1_line12e"), pm_shift_y + LocationY("pm1_line12e"), 0);
                cb.endText();

                //=== PAGE PM2
                doc.newPage();
                // Page M2 prints only the EIN parts and the club name; the template supplies
                // everything else.
                cb.addTemplate(pagePM2, 0, 0);
                cb.beginText();

                if (IsDraftPA) { ShowDraftText(ref cb); }

                cb.setFontAndSize(bf_OCRA, 12);
                // M2 keys use pm2_shift, so M2 can be aligned apart from M1.
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_ein1, pm2_shift_x + LocationX("pm2_club_ein1"), pm2_shift_y + LocationY("pm2_club_ein1"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_ein2, pm2_shift_x + LocationX("pm2_club_ein2"), pm2_shift_y + LocationY("pm2_club_ein2"), 0);
                cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_name.ToUpper(), pm2_shift_x + LocationX("pm2_club_name"), pm2_shift_y + LocationY("pm2_club_name"), 0);
                cb.endText();

                //=== PAGE PSD
                for (int i = 0; i < K1s.Count; i++)
                {
                    // Each K1s element is cast to CK1_PA; an element of any other type throws
                    // InvalidCastException here and stops the document part way through. An empty
                    // list adds no owner-list pages.
                    ReportTaxPrinter2011.CK1_PA oK1 = (ReportTaxPrinter2011.CK1_PA)K1s[i];

                    // i / 6 is integer division, so q is the remainder of i divided by 6, the row
                    // on the current page. For i = 7: 7 / 6 = 1, 1 * 6 = 6, and q = 7 - 6 = 1, the
                    // second row of the second page.
                    int q = i - (System.Convert.ToInt32(System.Math.Floor(System.Convert.ToDecimal(i / 6)) * 6)); //list index
                    // A row index of 0 means a new group of six, so a fresh owner-list page with
                    // its heading is started before that row. Thirteen owners produce three pages,
                    // with six, six and one rows.
                    if (q == 0)
                    {
                        // The owner list never calls setPageSize, so it keeps the main return size
                        // set before Schedule D, not Schedule M's.
                        doc.newPage();
                        cb.addTemplate(pageP, 0, 0);
                        cb.beginText();

                        if (IsDraftPA) { ShowDraftText(ref cb); }

                        cb.setFontAndSize(bf_OCRA, 12);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, psd_shift_x + LocationX("psd_club_ein1"), psd_shift_y + LocationY("psd_club_ein1"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_name.ToUpper(), psd_shift_x + LocationX("psd_club_name"), psd_shift_y + LocationY("psd_club_name"), 0);
                        // The heading block is closed here and each row opens its own block below,
                        // so rows on the first line of a page and rows on later lines are drawn
                        // the same way.
                        cb.endText();
                    }



                    // The configured step is negated and multiplied by q. PDF y values grow
                    // upward, so a positive step of 20 puts row q = 2 40 points below row 0.
                    float psd_step = -LocationY("psd_step");

                    // Each row opens its own text block and sets the font again, because the
                    // heading block was closed and font state does not carry over.
                    cb.beginText();
                    cb.setFontAndSize(bf_OCRA, 12);
                    // Residency code, SSN, ownership, name and address for each owner are all
                    // moved by the same row offset, so the fields of one row stay level.
                    cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.res_code, psd_shift_x + LocationX("psd_res_code"), psd_shift_y + LocationY("psd_res_code") + (psd_step * q), 0);
                    // The three SSN parts are joined without separators before drawing.
                    cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, (oK1.ssn1 + oK1.ssn2 + oK1.ssn3), psd_shift_x + LocationX("psd_ssn"), psd_shift_y + LocationY("psd_ssn") + (psd_step * q), 0);
                    // Three zeros are put in front of d3 and the result is right-aligned, so the
                    // last character of d3 stays at the column edge whatever its length.
                    cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "000" + oK1.d3, psd_shift_x + LocationX("psd_ownership"), psd_shift_y + LocationY("psd_ownership") + (psd_step * q), 0);
                    // The name prints as uppercased first name, a space, then uppercased last
                    // name.
                    cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.first_name.ToUpper() + " " + oK1.last_name.ToUpper(), psd_shift_x + LocationX("psd_name"), psd_shift_y + LocationY("psd_name") + (psd_step * q), 0);
                    // The address, city, state and ZIP are joined with single spaces on one line.
                    // The address has its periods and number signs replaced, as on return page 1,
                    // but this ZIP is not cut to five characters.
                    cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.address.ToUpper().Replace('.',' ').Replace('#',' ') + " " + oK1.city.ToUpper() + " " + oK1.state.ToUpper() + " " + oK1.zip, psd_shift_x + LocationX("psd_address"), psd_shift_y + LocationY("psd_address") + (psd_step * q), 0);
                    cb.endText();
                }
            }

            //=== PAGE NR
            foreach (ReportTaxPrinter2011.CK1_PA oK1 in K1s)
            {
                // Only records with print set to true get a page of their own. Every record in
                // K1s, printed or not, was already listed on the owner pages when i1065 was
                // present.
                if (oK1.print == true)
                {
                    // These pages keep the page size last set, which is the main return size when
                    // i1065 is present.
                    doc.newPage();
                    // res_code must equal "NR" exactly, with case, for the nonresident template;
                    // any other value, including "nr", an empty string or null, gets the resident
                    // template.
                    if (oK1.res_code == "NR")
                    {
                        cb.addTemplate(pageNR, 0, 0);
                    }
                    else
                    {
                        cb.addTemplate(pageR, 0, 0);
                    }
                    // The same "NR" test is made again below to choose the field set, so both
                    // tests must change together or a nonresident template could get resident
                    // coordinates.
                    cb.beginText();

                    if (IsDraftPA) { ShowDraftText(ref cb); }

                    cb.setFontAndSize(bf_OCRA, 12);

                    // The nonresident branch uses pnr_ keys and pnr_shift; the resident branch
                    // mirrors it with pr_ keys and pr_shift.
                    if (oK1.res_code == "NR")
                    {
                        // The phone is drawn as stored. The SSN parts are joined without
                        // separators, the same as on the owner list.
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.phone, pnr_shift_x + LocationX("pnr_phone"), pnr_shift_y + LocationY("pnr_phone"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.ssn1 + oK1.ssn2 + oK1.ssn3, pnr_shift_x + LocationX("pnr_ssn"), pnr_shift_y + LocationY("pnr_ssn"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.last_name.ToUpper(), pnr_shift_x + LocationX("pnr_last_name"), pnr_shift_y + LocationY("pnr_last_name"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.first_name.ToUpper(), pnr_shift_x + LocationX("pnr_first_name"), pnr_shift_y + LocationY("pnr_first_name"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.address.ToUpper().Replace('.',' ').Replace('#',' '), pnr_shift_x + LocationX("pnr_address"), pnr_shift_y + LocationY("pnr_address"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.city.ToUpper(), pnr_shift_x + LocationX("pnr_city"), pnr_shift_y + LocationY("pnr_city"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.state.ToUpper(), pnr_shift_x + LocationX("pnr_state"), pnr_shift_y + LocationY("pnr_state"), 0);
                        // The owner's ZIP is cut to five characters when longer, the same rule as
                        // the club ZIP on return page 1.
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.zip.Length > 5 ? oK1.zip.Substring(0, 5) : oK1.zip, pnr_shift_x + LocationX("pnr_zip"), pnr_shift_y + LocationY("pnr_zip"), 0);

                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.c_final ? "Y" : "N", pnr_shift_x + LocationX("pnr_c_final"), pnr_shift_y + LocationY("pnr_c_final"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.c_amended ? "Y" : "N", pnr_shift_x + LocationX("pnr_c_amended"), pnr_shift_y + LocationY("pnr_c_amended"), 0);
                        // Individual status prints "1" when true and a single space when false,
                        // rather than the "Y"/"N" used by the other boxes.
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.c_individual ? "1" : " ", pnr_shift_x + LocationX("pnr_c_individual"), pnr_shift_y + LocationY("pnr_c_individual"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.c_general ? "Y" : "N", pnr_shift_x + LocationX("pnr_c_general"), pnr_shift_y + LocationY("pnr_c_general"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.c_limited ? "Y" : "N", pnr_shift_x + LocationX("pnr_c_limited"), pnr_shift_y + LocationY("pnr_c_limited"), 0);
                        // Partnership takes precedence: when both c_partnership and c_llc are true
                        // the entity box shows "P". "L" appears only when c_partnership is false
                        // and c_llc is true, and a space appears when both are false.
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.c_partnership ? "P" : (oK1.c_llc ? "L" : " "), pnr_shift_x + LocationX("pnr_c_entity"), pnr_shift_y + LocationY("pnr_c_entity"), 0);
                        // The fiscal box is always "Y" and the liquidation box always "N",
                        // whatever the record holds.
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "Y", pnr_shift_x + LocationX("pnr_c_fiscal"), pnr_shift_y + LocationY("pnr_c_fiscal"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "N", pnr_shift_x + LocationX("pnr_c_liquid"), pnr_shift_y + LocationY("pnr_c_liquid"), 0);
                        // Exactly two characters of FORM_YEAR from index 2 are taken, so this
                        // needs a FORM_YEAR of at least four characters; "2011" gives "010111" and
                        // "123111".
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0101" + ReportTaxPrinter2011.FORM_YEAR.Substring(2, 2), pnr_shift_x + LocationX("pnr_fiscal_year_start"), pnr_shift_y + LocationY("pnr_fiscal_year_start"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "1231" + ReportTaxPrinter2011.FORM_YEAR.Substring(2, 2), pnr_shift_x + LocationX("pnr_fiscal_year_end"), pnr_shift_y + LocationY("pnr_fiscal_year_end"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, oK1.d1, pnr_shift_x + LocationX("pnr_d4"), pnr_shift_y + LocationY("pnr_d4"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, oK1.d1, pnr_shift_x + LocationX("pnr_d5"), pnr_shift_y + LocationY("pnr_d5"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, oK1.d1, pnr_shift_x + LocationX("pnr_d1"), pnr_shift_y + LocationY("pnr_d1"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, oK1.d2, pnr_shift_x + LocationX("pnr_d2"), pnr_shift_y + LocationY("pnr_d2"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, oK1.d3, pnr_shift_x + LocationX("pnr_d3"), pnr_shift_y + LocationY("pnr_d3"), 0);
                        // The club name, city, state, ZIP, EIN and account are read from the owner
                        // record, not from i1065, so these pages can be drawn when i1065 is null.
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.club_name.ToUpper(), pnr_shift_x + LocationX("pnr_club_name"), pnr_shift_y + LocationY("pnr_club_name"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.club_city.ToUpper(), pnr_shift_x + LocationX("pnr_club_city"), pnr_shift_y + LocationY("pnr_club_city"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.club_state.ToUpper(), pnr_shift_x + LocationX("pnr_club_state"), pnr_shift_y + LocationY("pnr_club_state"), 0);
                        // A club ZIP longer than five characters is cut to five; a shorter one is
                        // uppercased and printed in full.
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.club_zip.Length > 5 ? oK1.club_zip.Substring(0, 5) : oK1.club_zip.ToUpper(), pnr_shift_x + LocationX("pnr_club_zip"), pnr_shift_y + LocationY("pnr_club_zip"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.club_ein1 + oK1.club_ein2, pnr_shift_x + LocationX("pnr_club_ein"), pnr_shift_y + LocationY("pnr_club_ein"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.club_account, pnr_shift_x + LocationX("pnr_club_account"), pnr_shift_y + LocationY("pnr_club_account"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, oK1.line8.ToString("0"), pnr_shift_x + LocationX("pnr_line8"), pnr_shift_y + LocationY("pnr_line8"), 0);

                        // These right-aligned zeros fill the nonresident lines that are not taken
                        // from the record.
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pnr_shift_x + LocationX("pnr_line1"), pnr_shift_y + LocationY("pnr_line1"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pnr_shift_x + LocationX("pnr_line2"), pnr_shift_y + LocationY("pnr_line2"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pnr_shift_x + LocationX("pnr_line3"), pnr_shift_y + LocationY("pnr_line3"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pnr_shift_x + LocationX("pnr_line4"), pnr_shift_y + LocationY("pnr_line4"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pnr_shift_x + LocationX("pnr_line5"), pnr_shift_y + LocationY("pnr_line5"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pnr_shift_x + LocationX("pnr_line6"), pnr_shift_y + LocationY("pnr_line6"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pnr_shift_x + LocationX("pnr_line7"), pnr_shift_y + LocationY("pnr_line7"), 0);

                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pnr_shift_x + LocationX("pnr_line9"), pnr_shift_y + LocationY("pnr_line9"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pnr_shift_x + LocationX("pnr_line10"), pnr_shift_y + LocationY("pnr_line10"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pnr_shift_x + LocationX("pnr_line11"), pnr_shift_y + LocationY("pnr_line11"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pnr_shift_x + LocationX("pnr_line12"), pnr_shift_y + LocationY("pnr_line12"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pnr_shift_x + LocationX("pnr_line13"), pnr_shift_y + LocationY("pnr_line13"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pnr_shift_x + LocationX("pnr_line14"), pnr_shift_y + LocationY("pnr_line14"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pnr_shift_x + LocationX("pnr_line15"), pnr_shift_y + LocationY("pnr_line15"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pnr_shift_x + LocationX("pnr_line16"), pnr_shift_y + LocationY("pnr_line16"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pnr_shift_x + LocationX("pnr_line17"), pnr_shift_y + LocationY("pnr_line17"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pnr_shift_x + LocationX("pnr_line18"), pnr_shift_y + LocationY("pnr_line18"), 0);
                        // The short-year box is always "N".
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "N", pnr_shift_x + LocationX("pnr_short"), pnr_shift_y + LocationY("pnr_short"), 0);
                    }
                    else
                    {
                        // The resident branch prints the same owner and club fields as the
                        // nonresident branch, at pr_ coordinates.
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.phone, pr_shift_x + LocationX("pr_phone"), pr_shift_y + LocationY("pr_phone"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.ssn1 + oK1.ssn2 + oK1.ssn3, pr_shift_x + LocationX("pr_ssn"), pr_shift_y + LocationY("pr_ssn"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.last_name.ToUpper(), pr_shift_x + LocationX("pr_last_name"), pr_shift_y + LocationY("pr_last_name"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.first_name.ToUpper(), pr_shift_x + LocationX("pr_first_name"), pr_shift_y + LocationY("pr_first_name"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.address.ToUpper().Replace('.', ' ').Replace('#', ' '), pr_shift_x + LocationX("pr_address"), pr_shift_y + LocationY("pr_address"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.city.ToUpper(), pr_shift_x + LocationX("pr_city"), pr_shift_y + LocationY("pr_city"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.state.ToUpper(), pr_shift_x + LocationX("pr_state"), pr_shift_y + LocationY("pr_state"), 0);
                        // Same five-character cut as the nonresident ZIP.
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.zip.Length > 5 ? oK1.zip.Substring(0, 5) : oK1.zip, pr_shift_x + LocationX("pr_zip"), pr_shift_y + LocationY("pr_zip"), 0);

                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.c_final ? "Y" : "N", pr_shift_x + LocationX("pr_c_final"), pr_shift_y + LocationY("pr_c_final"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.c_amended ? "Y" : "N", pr_shift_x + LocationX("pr_c_amended"), pr_shift_y + LocationY("pr_c_amended"), 0);
                        // Same "1" or space rule as the nonresident individual box.
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.c_individual ? "1" : " ", pr_shift_x + LocationX("pr_c_individual"), pr_shift_y + LocationY("pr_c_individual"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.c_general ? "Y" : "N", pr_shift_x + LocationX("pr_c_general"), pr_shift_y + LocationY("pr_c_general"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.c_limited ? "Y" : "N", pr_shift_x + LocationX("pr_c_limited"), pr_shift_y + LocationY("pr_c_limited"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.c_partnership ? "P" : (oK1.c_llc ? "L" : " "), pr_shift_x + LocationX("pr_c_entity"), pr_shift_y + LocationY("pr_c_entity"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "Y", pr_shift_x + LocationX("pr_c_fiscal"), pr_shift_y + LocationY("pr_c_fiscal"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "N", pr_shift_x + LocationX("pr_c_liquid"), pr_shift_y + LocationY("pr_c_liquid"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "0101" + ReportTaxPrinter2011.FORM_YEAR.Substring(2, 2), pr_shift_x + LocationX("pr_fiscal_year_start"), pr_shift_y + LocationY("pr_fiscal_year_start"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "1231" + ReportTaxPrinter2011.FORM_YEAR.Substring(2, 2), pr_shift_x + LocationX("pr_fiscal_year_end"), pr_shift_y + LocationY("pr_fiscal_year_end"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, oK1.d1, pr_shift_x + LocationX("pr_d4"), pr_shift_y + LocationY("pr_d4"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, oK1.d1, pr_shift_x + LocationX("pr_d5"), pr_shift_y + LocationY("pr_d5"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, oK1.d1, pr_shift_x + LocationX("pr_d1"), pr_shift_y + LocationY("pr_d1"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, oK1.d2, pr_shift_x + LocationX("pr_d2"), pr_shift_y + LocationY("pr_d2"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, oK1.d3, pr_shift_x + LocationX("pr_d3"), pr_shift_y + LocationY("pr_d3"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.club_name.ToUpper(), pr_shift_x + LocationX("pr_club_name"), pr_shift_y + LocationY("pr_club_name"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.club_city.ToUpper(), pr_shift_x + LocationX("pr_club_city"), pr_shift_y + LocationY("pr_club_city"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.club_state.ToUpper(), pr_shift_x + LocationX("pr_club_state"), pr_shift_y + LocationY("pr_club_state"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.club_zip.Length > 5 ? oK1.club_zip.Substring(0, 5) : oK1.club_zip, pr_shift_x + LocationX("pr_club_zip"), pr_shift_y + LocationY("pr_club_zip"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.club_ein1 + oK1.club_ein2, pr_shift_x + LocationX("pr_club_ein"), pr_shift_y + LocationY("pr_club_ein"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, oK1.club_account, pr_shift_x + LocationX("pr_club_account"), pr_shift_y + LocationY("pr_club_account"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, oK1.line2.ToString("0"), pr_shift_x + LocationX("pr_line2"), pr_shift_y + LocationY("pr_line2"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, oK1.line3.ToString("0"), pr_shift_x + LocationX("pr_line3"), pr_shift_y + LocationY("pr_line3"), 0); 
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, oK1.line4.ToString("0"), pr_shift_x + LocationX("pr_line4"), pr_shift_y + LocationY("pr_line4"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, oK1.line10.ToString("0"), pr_shift_x + LocationX("pr_line10"), pr_shift_y + LocationY("pr_line10"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, oK1.line16.ToString("0"), pr_shift_x + LocationX("pr_line16"), pr_shift_y + LocationY("pr_line16"), 0);


                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pr_shift_x + LocationX("pr_line1"), pr_shift_y + LocationY("pr_line1"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pr_shift_x + LocationX("pr_line5"), pr_shift_y + LocationY("pr_line5"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pr_shift_x + LocationX("pr_line6"), pr_shift_y + LocationY("pr_line6"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pr_shift_x + LocationX("pr_line7"), pr_shift_y + LocationY("pr_line7"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pr_shift_x + LocationX("pr_line8"), pr_shift_y + LocationY("pr_line8"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pr_shift_x + LocationX("pr_line9"), pr_shift_y + LocationY("pr_line9"), 0);

                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pr_shift_x + LocationX("pr_line11"), pr_shift_y + LocationY("pr_line11"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pr_shift_x + LocationX("pr_line12"), pr_shift_y + LocationY("pr_line12"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pr_shift_x + LocationX("pr_line13"), pr_shift_y + LocationY("pr_line13"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pr_shift_x + LocationX("pr_line14"), pr_shift_y + LocationY("pr_line14"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pr_shift_x + LocationX("pr_line15"), pr_shift_y + LocationY("pr_line15"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pr_shift_x + LocationX("pr_line17"), pr_shift_y + LocationY("pr_line17"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pr_shift_x + LocationX("pr_line18"), pr_shift_y + LocationY("pr_line18"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pr_shift_x + LocationX("pr_line19"), pr_shift_y + LocationY("pr_line19"), 0);
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_RIGHT, "0", pr_shift_x + LocationX("pr_line20"), pr_shift_y + LocationY("pr_line20"), 0);
                        // The short-year box is always "N" on the resident page too.
                        cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "N", pr_shift_x + LocationX("pr_short"), pr_shift_y + LocationY("pr_short"), 0);
                    }

                    // A single endText closes the block for both branches, so any new fields must
                    // stay inside the if and else and before this line.
                    cb.endText();
                }


            }

            //===========================================
            //=== ADD ATTACHMENTS
            //===========================================
            


            if (i1065 != null)
            {
                bool pat_total_us_interest = (i1065.pa_line4 != 0 || i1065.pa_line7 != 0 || i1065.pb_line4 != 0 || i1065.pb_line8 != 0);
                // This test sits inside the second i1065 check, so attachments are never added for
                // a null return even when owner pages were drawn.
                if (pat_total_us_interest)
                {
                    doc.newPage();
                    // The attachment keeps the last page size set and has no draft marking, unlike
                    // the form pages.
                    cb.addTemplate(pageAttachments, 0, 0);
                    cb.beginText();

                    cb.setFontAndSize(bf_OCRA, 12);
                    // The attachment coordinates take no shift, so only their own location entries
                    // move them.
                    cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, LocationX("pat_club_ein"), LocationY("pat_club_ein"), 0);
                    cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_name.ToUpper(), LocationX("pat_club_name"), LocationY("pat_club_name"), 0);

                    cb.endText();
                }

                double pam_includes_exempt_gain_loss = i1065.pm1_line8a - i1065.pm1_line8d - i1065.pm1_line8e;
                // An exact comparison with zero decides the page, so any non-zero difference,
                // positive or negative, adds it.
                if (pam_includes_exempt_gain_loss != 0)
                {
                    // No template is drawn on this page, so it contains only the text below on a
                    // blank page of the current size.
                    doc.newPage();

                    // Text is set inside one block with a single font, the same pattern as the
                    // form pages but without draft marking.
                    cb.beginText();

                    // Helvetica Bold at 10 points is used here instead of OCR-A. Each sentence is
                    // split across fixed line keys, because showTextAligned draws one line and
                    // does not wrap.
                    cb.setFontAndSize(bf_HELVETICA_BOLD, 10);
                    cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, LocationX("pam_club_ein"), LocationY("pam_club_ein"), 0);
                    cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, i1065.club_name.ToUpper(), LocationX("pam_club_name"), LocationY("pam_club_name"), 0);
                    // The heading lines are fixed text and do not read FORM_YEAR.
                    cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "2011 Form PA-20S-PA-65", LocationX("pam_line1"), LocationY("pam_line1"), 0);
                    cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT,  "Attachment to Schedule M", LocationX("pam_line2"), LocationY("pam_line2"), 0);
                    // The "$0.00" format puts a literal dollar sign before a value with two
                    // decimals and no thousands separator; 1500 prints as "$1500.00" and -250 as
                    // "-$250.00".
                    cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "The amount of Federal long-term capital gain (loss) reported on line 8, column a, " + i1065.pm1_line8a.ToString("$0.00") + ", includes ", LocationX("pam_line3"), LocationY("pam_line3"), 0);
                    // The computed exempt amount goes at the start of this line with the same
                    // currency format.
                    cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, pam_includes_exempt_gain_loss.ToString("$0.00") + " of capital gain (loss) from sale of tax-exempt obligations which were originally issued", LocationX("pam_line4"), LocationY("pam_line4"), 0);
                    cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "before February 1, 1994. This exempt gain (loss) has been excluded from the amount of", LocationX("pam_line5"), LocationY("pam_line5"), 0);
                    cb.showTextAligned(com.lowagie.text.Element.ALIGN_LEFT, "Pennsylvania gain or loss from sales reported on line 8, column e, " + i1065.pm1_line8e.ToString("$0.00") + ".", LocationX("pam_line6"), LocationY("pam_line6"), 0);

                    // Closes the last text block; the document must not be closed while a text
                    // block is still open on the canvas.
                    cb.endText();
                }
            }

            //===========================================
            //=== CLOSE THE PDF
            //===========================================

            doc.close();
            // The font file is deleted only after the document is closed, since the embedded font
            // may still be read from this path while the document is being written.
            System.IO.File.Delete(strTempFileOCRA);
            // The zero-byte file created to reserve the temporary name is deleted as well, so
            // neither file remains after a run that reaches this point.
            System.IO.File.Delete(strTempFile);
        }		
	}
}
