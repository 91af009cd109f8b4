/*
 * Builds one multi-page Pennsylvania PDF by laying imported template pages into a single output
 * and writing text fields over them at looked-up coordinates. The finished PDF goes into the
 * caller's output stream. When a return object is supplied, the output starts with a cover page,
 * then the three main form pages, the PA and PB pages, four Schedule D pages, two Schedule M
 * pages, and a roster listing partners six rows to a page. After that it adds one partner sheet
 * for each K1s entry whose print flag is set, then up to two conditional attachment pages. Every
 * field position is a per-page shift plus a per-field offset read by key, so the layout depends on
 * LoadLocations running before any lookup. An OCR font is copied to a temporary file for the
 * stamping and deleted once the document has been closed.
 */
using System;
using System.IO;
using com.lowagie.text;
using com.lowagie.text.pdf;
using System.Collections;
using static JalmeTro.ClubAccounting.ReportTaxPrinter2012;

namespace JalmeTro.ClubAccounting.TaxPrinter2012StatePDF
{
    public partial class PDFGenerator
    {
        #region PDF Generator - PA


        /// <summary>
        /// i1065 may be null; then only the partner sheets from K1s are produced. Every K1s entry
        /// is cast to CK1_PA, so the list must hold only that type. os receives the PDF bytes
        /// through the writer, and the document is complete only after the close call at the end.
        /// </summary>
        public void GeneratePA(C1065PA i1065, ArrayList K1s, ref java.io.ByteArrayOutputStream os)
        {
            // Called ahead of every LocationX and LocationY lookup in this method. Every
            // coordinate used below comes from those lookups, so moving this call later would
            // break all of them.
            LoadLocations("pa");

            // With UseGridsForPA set, "_grid" is inserted before ".pdf" in the first five template
            // names, e.g. "IRSForms.PA.2012_pa20s65_scanband_grid.pdf". The other five resources
            // load the same file either way.
            PdfReader reader0020_pa_pa = new PdfReader(GetSByteFromResource("IRSForms.PA.2012_pa20s65_scanband" + (UseGridsForPA ? "_grid" : "") + ".pdf"));
            PdfReader reader0065_pa_nr = new PdfReader(GetSByteFromResource("IRSForms.PA.2012_pa65_nrk_scnbnd" + (UseGridsForPA ? "_grid" : "") + ".pdf"));
            PdfReader reader0065_pa_p = new PdfReader(GetSByteFromResource("IRSForms.PA.2012_pa65_pms_scnbnd" + (UseGridsForPA ? "_grid" : "") + ".pdf"));
            PdfReader reader0065_pa_r = new PdfReader(GetSByteFromResource("IRSForms.PA.2012_pa65_rk_scnbnd" + (UseGridsForPA ? "_grid" : "") + ".pdf"));
            PdfReader reader0065_pa_sch_d = new PdfReader(GetSByteFromResource("IRSForms.PA.2012_pa65_sch_d_scnbnd" + (UseGridsForPA ? "_grid" : "") + ".pdf"));
            // The PA, PB and PM templates are opened here with fixed names and sized on their own
            // later through setPageSize.
            PdfReader reader_PA8879PA = new PdfReader(GetSByteFromResource("IRSForms.PA.pa-20s-pa-65a.pdf"));
            PdfReader reader_PA8879PB = new PdfReader(GetSByteFromResource("IRSForms.PA.pa-20s-pa-65b.pdf"));
            PdfReader reader_PA8879PM = new PdfReader(GetSByteFromResource("IRSForms.PA.pa-20s-pa-65m.pdf"));
            PdfReader reader_IRSPA = new PdfReader(GetSByteFromResource("IRSForms.PA.irs_pa.pdf"));
            // All ten readers are opened up front, whether or not i1065 is null, because the
            // imported pages below are taken from them before any branching.
            PdfReader reader_PAATTACH = new PdfReader(GetSByteFromResource("IRSForms.PA.Attachments.pdf"));

            // Create Document
            Document document = new Document(reader0020_pa_pa.getPageSizeWithRotation(1));
            // The document starts at the size of page 1 of the main form. That size stays in force
            // until the first setPageSize call, and it is the only size used when i1065 is null.
            PdfWriter writer = PdfWriter.getInstance(document, os);
            // The document must be open before the direct content is fetched and pages are
            // imported from the readers.
            document.open();

            // cb is the single content layer shared by every page. Each page follows the same
            // order: newPage, then addTemplate to lay down the blank form, then one or more
            // beginText/endText blocks drawn over it.
            PdfContentByte cb = writer.getDirectContent();
            // Imported pages are fetched once and reused as templates. Page numbers are 1-based:
            // the main form supplies three pages, Schedule D four, PM two, and every other
            // template one.
            PdfImportedPage page20pap1 = writer.getImportedPage(reader0020_pa_pa, 1);
            PdfImportedPage page20pap2 = writer.getImportedPage(reader0020_pa_pa, 2);
            PdfImportedPage page20pap3 = writer.getImportedPage(reader0020_pa_pa, 3);
            PdfImportedPage page65pa8879PA = writer.getImportedPage(reader_PA8879PA, 1);
            PdfImportedPage page65pa8879PB = writer.getImportedPage(reader_PA8879PB, 1);
            PdfImportedPage page65pds1 = writer.getImportedPage(reader0065_pa_sch_d, 1);
            PdfImportedPage page65pds2 = writer.getImportedPage(reader0065_pa_sch_d, 2);
            PdfImportedPage page65pds3 = writer.getImportedPage(reader0065_pa_sch_d, 3);
            PdfImportedPage page65pds4 = writer.getImportedPage(reader0065_pa_sch_d, 4);
            PdfImportedPage page65pam1 = writer.getImportedPage(reader_PA8879PM, 1);
            PdfImportedPage page65pam2 = writer.getImportedPage(reader_PA8879PM, 2);

            // page65pap is reused for every group of six roster rows. page65par and page65pan are
            // the two partner sheet layouts, chosen per partner by whether res_code is "NR".
            PdfImportedPage page65pap = writer.getImportedPage(reader0065_pa_p, 1);
            PdfImportedPage page65par = writer.getImportedPage(reader0065_pa_r, 1);
            PdfImportedPage page65pan = writer.getImportedPage(reader0065_pa_nr, 1);

            // The irs_pa page is stamped with no text of its own. The attachments page is used
            // only when one of four PA/PB amounts is nonzero.
            PdfImportedPage page_irspa = writer.getImportedPage(reader_IRSPA, 1);
            PdfImportedPage page_pattach = writer.getImportedPage(reader_PAATTACH, 1);

            BaseFont fLarge1 = BaseFont.createFont(BaseFont.COURIER_BOLD, BaseFont.CP1252, false);
            BaseFont fBig = BaseFont.createFont(BaseFont.COURIER, BaseFont.CP1252, false);
            // fSmall, 10-point Helvetica bold, is used only for the Schedule M statement page at
            // the end. Every form field uses fOCR.
            BaseFont fSmall = BaseFont.createFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, false);

            // createFont is given a file path below, so the font bytes from the embedded resource
            // are first copied to a file on disk.
            byte[] abByte = GetByteFromResource("OCRAEXT.TTF");
            // GetTempFileName creates an empty file to reserve a unique name. The font goes into a
            // second file named after it with ".TTF" appended, and both files are deleted at the
            // end of the method.
            String tempname = Path.GetTempFileName();
            String fontname = tempname + ".TTF";
            FileStream fontfile = File.Create(fontname);
            fontfile.Write(abByte, 0, abByte.Length);
            // The stream is closed before createFont reads the file, so all bytes are on disk when
            // the font is loaded.
            fontfile.Close();
            // IDENTITY_H with embedding set to true puts the font data into the output PDF. The
            // stamped fields then do not depend on the font being installed where the file is
            // opened.
            BaseFont fOCR = BaseFont.createFont(fontname, BaseFont.IDENTITY_H, true);

            // d is assigned only near the end, as the Schedule M difference that decides whether
            // the statement page is added.
            double d;

            // Each pair is a page-level offset added to every field drawn on that page, so a whole
            // page can be nudged without editing each field key. For example, a shift of (2, -3)
            // and a field at (100, 500) draws the text at (102, 497).
            float dxp65_shift = LocationX("p65_1_shift");
            float dyp65_shift = LocationY("p65_1_shift");
            float dxp65_2_shift = LocationX("p65_2_shift");
            float dyp65_2_shift = LocationY("p65_2_shift");
            float dxp65_3_shift = LocationX("p65_3_shift");
            float dyp65_3_shift = LocationY("p65_3_shift");
            float dxpds1_shift = LocationX("pd1_shift");
            float dypds1_shift = LocationY("pd1_shift");
            float dxpds2_shift = LocationX("pd2_shift");
            float dypds2_shift = LocationY("pd2_shift");
            float dxpds3_shift = LocationX("pd3_shift");
            float dypds3_shift = LocationY("pd3_shift");
            float dxpds4_shift = LocationX("pd4_shift");
            float dypds4_shift = LocationY("pd4_shift");
            // The psd pair applies to the roster header and all six row slots. The pnr and pr
            // pairs apply to the two partner sheet variants.
            float dxpsd_shift = LocationX("psd_shift");
            float dypsd_shift = LocationY("psd_shift");
            float dxpnr_shift = LocationX("pnr_shift");
            float dypnr_shift = LocationY("pnr_shift");
            float dxpr_shift = LocationX("pr_shift");
            float dypr_shift = LocationY("pr_shift");
            float dxpa_shift = LocationX("pa_shift");
            float dypa_shift = LocationY("pa_shift");
            float dxpb_shift = LocationX("pb_shift");
            float dypb_shift = LocationY("pb_shift");
            float dxpm_shift = LocationX("pm_shift");
            float dypm_shift = LocationY("pm_shift");
            float dxpm2_shift = LocationX("pm2_shift");
            float dypm2_shift = LocationY("pm2_shift");

            // Everything from the cover page to the roster needs the return object. When i1065 is
            // null, control goes straight to the partner sheet loop.
            if (i1065 != null)
            {
                // The irs_pa template is placed between this call and the next newPage, so it
                // occupies its own page ahead of the main form.
                document.newPage();

                // Replace first page
                cb.addTemplate(page_irspa, 1, 0, 0, 1, 0, 0);
                // The main form's first page starts here, at the document's initial size, which
                // was taken from this same template.
                document.newPage();


                // The two-argument addTemplate places the page at the origin unscaled, the same
                // placement as the identity matrix used for the cover page.
                cb.addTemplate(page20pap1, 0, 0);

                // beginText must precede every showTextAligned in the block. ShowDraftText runs
                // inside the open text block when IsDraftPA is set.
                cb.beginText();
                if (IsDraftPA)
                {
                    ShowDraftText(ref cb);
                }
                // The font is set after the draft call, so the 12-point OCR font is in force for
                // every field whatever the draft call leaves set. The same order is repeated on
                // each page.
                cb.setFontAndSize(fOCR, 12);

                // Names and places are uppercased. Left-aligned text starts at the computed point
                // and runs right from it.
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_name.ToUpper(), dxp65_shift + LocationX("p65_1_club_name"), dyp65_shift + LocationY("p65_1_club_name"), 0);
                // Periods and hash signs become spaces, so "Apt. #4" prints as "APT   4" and the
                // character count is unchanged.
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_address.ToUpper().Replace('.', ' ').Replace('#', ' '), dxp65_shift + LocationX("p65_1_club_address"), dyp65_shift + LocationY("p65_1_club_address"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_city.ToUpper(), dxp65_shift + LocationX("p65_1_club_city"), dyp65_shift + LocationY("p65_1_club_city"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_state.ToUpper(), dxp65_shift + LocationX("p65_1_club_state"), dyp65_shift + LocationY("p65_1_club_state"), 0);
                // Only the first five characters of a longer zip are printed, so "12345-6789"
                // becomes "12345". Shorter values print whole, and a null zip throws on Length.
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_zip.Length > 5 ? i1065.club_zip.Substring(0, 5) : i1065.club_zip, dxp65_shift + LocationX("p65_1_club_zip"), dyp65_shift + LocationY("p65_1_club_zip"), 0);
                // On the main form pages the two EIN parts are joined with no separator. On the
                // PA, PB and PM pages each part goes to its own position.
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, dxp65_shift + LocationX("p65_1_club_ein1"), dyp65_shift + LocationY("p65_1_club_ein1"), 0);
                // pa_account is printed exactly as stored. Page 3 uses it again to decide which
                // identifier to print.
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.pa_account, dxp65_shift + LocationX("p65_1_pa_account"), dyp65_shift + LocationY("p65_1_pa_account"), 0);

                // The NAICS code and start date are strings drawn as stored, with no formatting or
                // length check.
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.naic_code, dxp65_shift + LocationX("p65_1_naic_code"), dyp65_shift + LocationY("p65_1_naic_code"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.start_date, dxp65_shift + LocationX("p65_1_start_date"), dyp65_shift + LocationY("p65_1_start_date"), 0);

                // Amounts are right-aligned, so the digits end at the field's right edge. Format
                // "0" prints a whole number with no grouping; for example, 1234.4 becomes "1234"
                // and a negative value keeps its minus sign.
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.line3.ToString("0"), dxp65_shift + LocationX("p65_1_line3"), dyp65_shift + LocationY("p65_1_line3"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.line4.ToString("0"), dxp65_shift + LocationX("p65_1_line4"), dyp65_shift + LocationY("p65_1_line4"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.line5b.ToString("0"), dxp65_shift + LocationX("p65_1_line5b"), dyp65_shift + LocationY("p65_1_line5b"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.line9.ToString("0"), dxp65_shift + LocationX("p65_1_line9"), dyp65_shift + LocationY("p65_1_line9"), 0);

                // None of these lines is read from the return object. Each one prints a fixed "0",
                // so the form fields are filled rather than left empty.
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line1a"), dyp65_shift + LocationY("p65_1_line1a"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line1b"), dyp65_shift + LocationY("p65_1_line1b"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line1c"), dyp65_shift + LocationY("p65_1_line1c"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line1d"), dyp65_shift + LocationY("p65_1_line1d"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line1e"), dyp65_shift + LocationY("p65_1_line1e"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line2a"), dyp65_shift + LocationY("p65_1_line2a"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line2e"), dyp65_shift + LocationY("p65_1_line2e"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line2b"), dyp65_shift + LocationY("p65_1_line2b"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line2f"), dyp65_shift + LocationY("p65_1_line2f"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line2c"), dyp65_shift + LocationY("p65_1_line2c"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line2g"), dyp65_shift + LocationY("p65_1_line2g"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line2d"), dyp65_shift + LocationY("p65_1_line2d"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line2h"), dyp65_shift + LocationY("p65_1_line2h"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line5a"), dyp65_shift + LocationY("p65_1_line5a"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line6a"), dyp65_shift + LocationY("p65_1_line6a"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line6b"), dyp65_shift + LocationY("p65_1_line6b"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line7a"), dyp65_shift + LocationY("p65_1_line7a"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line7b"), dyp65_shift + LocationY("p65_1_line7b"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line8a"), dyp65_shift + LocationY("p65_1_line8a"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_shift + LocationX("p65_1_line8b"), dyp65_shift + LocationY("p65_1_line8b"), 0);
                // "2012".Substring(2) is "12", so the period prints as "010112" and "123112". The
                // year appears as a literal here and again in the two partner sheet branches.
                cb.showTextAligned(Element.ALIGN_RIGHT, "0101" + "2012".Substring(2), dxp65_shift + LocationX("p65_1_fiscal_start_date"), dyp65_shift + LocationY("p65_1_fiscal_start_date"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "1231" + "2012".Substring(2), dxp65_shift + LocationX("p65_1_fiscal_end_date"), dyp65_shift + LocationY("p65_1_fiscal_end_date"), 0);
                // The accounting method prints "C" when c_cash is set and "A" otherwise. The flags
                // after it each print "Y" or "N".
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c_cash ? "C" : "A"), dxp65_shift + LocationX("p65_1_c_cash"), dyp65_shift + LocationY("p65_1_c_cash"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c_p65 ? "Y" : "N"), dxp65_shift + LocationX("p65_1_c_p65"), dyp65_shift + LocationY("p65_1_c_p65"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c_pa20s ? "Y" : "N"), dxp65_shift + LocationX("p65_1_c_pa20s"), dyp65_shift + LocationY("p65_1_c_pa20s"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c_koz ? "Y" : "N"), dxp65_shift + LocationX("p65_1_c_koz"), dyp65_shift + LocationY("p65_1_c_koz"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c_initial ? "Y" : "N"), dxp65_shift + LocationX("p65_1_c_initial"), dyp65_shift + LocationY("p65_1_c_initial"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c_final ? "Y" : "N"), dxp65_shift + LocationX("p65_1_c_final"), dyp65_shift + LocationY("p65_1_c_final"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c_addresschange ? "Y" : "N"), dxp65_shift + LocationX("p65_1_c_addresschange"), dyp65_shift + LocationY("p65_1_c_addresschange"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c_amended ? "Y" : "N"), dxp65_shift + LocationX("p65_1_c_amended"), dyp65_shift + LocationY("p65_1_c_amended"), 0);
                // These four flags are not read from the return and always print "N".
                cb.showTextAligned(Element.ALIGN_LEFT, "N", dxp65_shift + LocationX("p65_1_c_code_change"), dyp65_shift + LocationY("p65_1_c_code_change"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "N", dxp65_shift + LocationX("p65_1_c_extension_requested"), dyp65_shift + LocationY("p65_1_c_extension_requested"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "N", dxp65_shift + LocationX("p65_1_c_fiscal_year"), dyp65_shift + LocationY("p65_1_c_fiscal_year"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "N", dxp65_shift + LocationX("p65_1_c_short_year"), dyp65_shift + LocationY("p65_1_c_short_year"), 0);
                // Closing the text block before newPage keeps each page's text operators balanced
                // inside its own content stream.
                cb.endText();

                // Page 2 of the main form keeps the current document size, because no setPageSize
                // precedes it.
                document.newPage();
                cb.addTemplate(page20pap2, 0, 0);

                cb.beginText();
                if (IsDraftPA)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(fOCR, 12);

                // Pages 2 and 3 repeat the joined EIN and the club name at their own positions,
                // offset by their own page shifts.
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, dxp65_2_shift + LocationX("p65_2_club_ein1"), dyp65_2_shift + LocationY("p65_2_club_ein1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_name.ToUpper(), dxp65_2_shift + LocationX("p65_2_club_name"), dyp65_2_shift + LocationY("p65_2_club_name"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.line10.ToString("0"), dxp65_2_shift + LocationX("p65_2_line10"), dyp65_2_shift + LocationY("p65_2_line10"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.line11.ToString("0"), dxp65_2_shift + LocationX("p65_2_line11"), dyp65_2_shift + LocationY("p65_2_line11"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.line12.ToString("0"), dxp65_2_shift + LocationX("p65_2_line12"), dyp65_2_shift + LocationY("p65_2_line12"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.line15.ToString("0"), dxp65_2_shift + LocationX("p65_2_line15"), dyp65_2_shift + LocationY("p65_2_line15"), 0);

                // The c2 through c12 flags map one to one onto position keys with the same
                // suffixes.
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c2 ? "Y" : "N"), dxp65_2_shift + LocationX("p65_2_c2"), dyp65_2_shift + LocationY("p65_2_c2"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c3 ? "Y" : "N"), dxp65_2_shift + LocationX("p65_2_c3"), dyp65_2_shift + LocationY("p65_2_c3"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c4 ? "Y" : "N"), dxp65_2_shift + LocationX("p65_2_c4"), dyp65_2_shift + LocationY("p65_2_c4"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c5 ? "Y" : "N"), dxp65_2_shift + LocationX("p65_2_c5"), dyp65_2_shift + LocationY("p65_2_c5"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c6 ? "Y" : "N"), dxp65_2_shift + LocationX("p65_2_c6"), dyp65_2_shift + LocationY("p65_2_c6"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c7 ? "Y" : "N"), dxp65_2_shift + LocationX("p65_2_c7"), dyp65_2_shift + LocationY("p65_2_c7"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c8 ? "Y" : "N"), dxp65_2_shift + LocationX("p65_2_c8"), dyp65_2_shift + LocationY("p65_2_c8"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c9 ? "Y" : "N"), dxp65_2_shift + LocationX("p65_2_c9"), dyp65_2_shift + LocationY("p65_2_c9"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c10 ? "Y" : "N"), dxp65_2_shift + LocationX("p65_2_c10"), dyp65_2_shift + LocationY("p65_2_c10"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c11 ? "Y" : "N"), dxp65_2_shift + LocationX("p65_2_c11"), dyp65_2_shift + LocationY("p65_2_c11"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c12 ? "Y" : "N"), dxp65_2_shift + LocationX("p65_2_c12"), dyp65_2_shift + LocationY("p65_2_c12"), 0);

                // The apportionment field gets the fixed seven-character string "0000000". It is
                // left-aligned, unlike the amount fields.
                cb.showTextAligned(Element.ALIGN_LEFT, "0000000", dxp65_2_shift + LocationX("p65_2_pa_apportionment"), dyp65_2_shift + LocationY("p65_2_pa_apportionment"), 0);

                // These page 2 lines print a right-aligned "0" whatever the return holds.
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_2_shift + LocationX("p65_2_line13a"), dyp65_2_shift + LocationY("p65_2_line13a"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_2_shift + LocationX("p65_2_line13b"), dyp65_2_shift + LocationY("p65_2_line13b"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_2_shift + LocationX("p65_2_line14a"), dyp65_2_shift + LocationY("p65_2_line14a"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_2_shift + LocationX("p65_2_line14b"), dyp65_2_shift + LocationY("p65_2_line14b"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_2_shift + LocationX("p65_2_line14c"), dyp65_2_shift + LocationY("p65_2_line14c"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_2_shift + LocationX("p65_2_line16"), dyp65_2_shift + LocationY("p65_2_line16"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_2_shift + LocationX("p65_2_line17"), dyp65_2_shift + LocationY("p65_2_line17"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_2_shift + LocationX("p65_2_line18"), dyp65_2_shift + LocationY("p65_2_line18"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_2_shift + LocationX("p65_2_line19"), dyp65_2_shift + LocationY("p65_2_line19"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_2_shift + LocationX("p65_2_line20"), dyp65_2_shift + LocationY("p65_2_line20"), 0);
                cb.endText();

                // Page 3 carries no amounts from the return. Apart from the EIN, the name, the
                // preparer number and the identifier, every value on it is fixed.
                document.newPage();
                cb.addTemplate(page20pap3, 0, 0);

                cb.beginText();
                if (IsDraftPA)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(fOCR, 12);

                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, dxp65_3_shift + LocationX("p65_3_club_ein1"), dyp65_3_shift + LocationY("p65_3_club_ein1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_name.ToUpper(), dxp65_3_shift + LocationX("p65_3_club_name"), dyp65_3_shift + LocationY("p65_3_club_name"), 0);

                // Each of the "aaa" and "aep" positions receives a fixed "0".
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_3_shift + LocationX("p65_3_line1aaa"), dyp65_3_shift + LocationY("p65_3_line1aaa"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_3_shift + LocationX("p65_3_line2aaa"), dyp65_3_shift + LocationY("p65_3_line2aaa"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_3_shift + LocationX("p65_3_line3aaa"), dyp65_3_shift + LocationY("p65_3_line3aaa"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_3_shift + LocationX("p65_3_line4aaa"), dyp65_3_shift + LocationY("p65_3_line4aaa"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_3_shift + LocationX("p65_3_line5aaa"), dyp65_3_shift + LocationY("p65_3_line5aaa"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_3_shift + LocationX("p65_3_line6aaa"), dyp65_3_shift + LocationY("p65_3_line6aaa"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_3_shift + LocationX("p65_3_line7aaa"), dyp65_3_shift + LocationY("p65_3_line7aaa"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_3_shift + LocationX("p65_3_line8aaa"), dyp65_3_shift + LocationY("p65_3_line8aaa"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_3_shift + LocationX("p65_3_line1aep"), dyp65_3_shift + LocationY("p65_3_line1aep"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_3_shift + LocationX("p65_3_line3aep"), dyp65_3_shift + LocationY("p65_3_line3aep"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_3_shift + LocationX("p65_3_line5aep"), dyp65_3_shift + LocationY("p65_3_line5aep"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_3_shift + LocationX("p65_3_line6aep"), dyp65_3_shift + LocationY("p65_3_line6aep"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_3_shift + LocationX("p65_3_line7aep"), dyp65_3_shift + LocationY("p65_3_line7aep"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxp65_3_shift + LocationX("p65_3_line8aep"), dyp65_3_shift + LocationY("p65_3_line8aep"), 0);

                // The discuss flag is fixed at "N".
                cb.showTextAligned(Element.ALIGN_LEFT, "N", dxp65_3_shift + LocationX("p65_3_c_discuss"), dyp65_3_shift + LocationY("p65_3_c_discuss"), 0);

                // preparer_ssn is printed as stored, without splitting or formatting.
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.preparer_ssn, dxp65_3_shift + LocationX("p65_3_ssn"), dyp65_3_shift + LocationY("p65_3_ssn"), 0);
                // A non-empty pa_account prints with a "PA" prefix, e.g. account "1234" prints as
                // "PA1234". An empty string falls back to the joined EIN instead.
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.pa_account != "" ? "PA" + i1065.pa_account : i1065.club_ein1 + i1065.club_ein2), dxp65_3_shift + LocationX("p65_3_ein"), dyp65_3_shift + LocationY("p65_3_ein"), 0);

                cb.endText();


                // setPageSize takes effect only at the next newPage, so it must come before that
                // call. This page gets the PA template's size.
                document.setPageSize(reader_PA8879PA.getPageSizeWithRotation(1));
                document.newPage();

                // Templates are placed at the origin, so the PA page is stamped at its own size
                // with no offset.
                cb.addTemplate(page65pa8879PA, 0, 0);

                cb.beginText();
                if (IsDraftPA)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(fOCR, 12);

                // The PA page reads its header positions with the pa shift pair and its own pa_
                // keys.
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein1, dxpa_shift + LocationX("pa_club_ein1"), dypa_shift + LocationY("pa_club_ein1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein2, dxpa_shift + LocationX("pa_club_ein2"), dypa_shift + LocationY("pa_club_ein2"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_name.ToUpper(), dxpa_shift + LocationX("pa_club_name"), dypa_shift + LocationY("pa_club_name"), 0);

                // These amounts come from the pa_ fields of the return and use the same
                // whole-number format as the main form.
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pa_line1.ToString("0"), dxpa_shift + LocationX("pa_line1"), dypa_shift + LocationY("pa_line1"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pa_line3.ToString("0"), dxpa_shift + LocationX("pa_line3"), dypa_shift + LocationY("pa_line3"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pa_line4.ToString("0"), dxpa_shift + LocationX("pa_line4"), dypa_shift + LocationY("pa_line4"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pa_line6.ToString("0"), dxpa_shift + LocationX("pa_line6"), dypa_shift + LocationY("pa_line6"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pa_line7.ToString("0"), dxpa_shift + LocationX("pa_line7"), dypa_shift + LocationY("pa_line7"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pa_line8.ToString("0"), dxpa_shift + LocationX("pa_line8"), dypa_shift + LocationY("pa_line8"), 0);
                // The two message strings are drawn left-aligned exactly as stored, with no case
                // change or length limit.
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.pa_us_interest_message, dxpa_shift + LocationX("pa_us_interest_message"), dypa_shift + LocationY("pa_us_interest_message"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.pa_pa_interest_message, dxpa_shift + LocationX("pa_pa_interest_message"), dypa_shift + LocationY("pa_pa_interest_message"), 0);

                cb.endText();

                // PB gets its own template size, set in the same setPageSize-then-newPage order.
                document.setPageSize(reader_PA8879PB.getPageSizeWithRotation(1));
                document.newPage();

                cb.addTemplate(page65pa8879PB, 0, 0);

                cb.beginText();
                if (IsDraftPA)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(fOCR, 12);

                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein1, dxpa_shift + LocationX("pb_club_ein1"), dypa_shift + LocationY("pb_club_ein1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein2, dxpa_shift + LocationX("pb_club_ein2"), dypa_shift + LocationY("pb_club_ein2"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_name.ToUpper(), dxpa_shift + LocationX("pb_club_name"), dypa_shift + LocationY("pb_club_name"), 0);

                // The PB amounts come from the pb_ fields and use the pb shift pair, so they move
                // with that shift.
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pb_line1.ToString("0"), dxpb_shift + LocationX("pb_line1"), dypb_shift + LocationY("pb_line1"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pb_line3.ToString("0"), dxpb_shift + LocationX("pb_line3"), dypb_shift + LocationY("pb_line3"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pb_line4.ToString("0"), dxpb_shift + LocationX("pb_line4"), dypb_shift + LocationY("pb_line4"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pb_line6.ToString("0"), dxpb_shift + LocationX("pb_line6"), dypb_shift + LocationY("pb_line6"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pb_line7.ToString("0"), dxpb_shift + LocationX("pb_line7"), dypb_shift + LocationY("pb_line7"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pb_line8.ToString("0"), dxpb_shift + LocationX("pb_line8"), dypb_shift + LocationY("pb_line8"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pb_line9.ToString("0"), dxpb_shift + LocationX("pb_line9"), dypb_shift + LocationY("pb_line9"), 0);
                // The dividend messages are drawn as stored, like the PA page's interest messages.
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.pb_us_dividend_message, dxpb_shift + LocationX("pb_us_dividend_message"), dypb_shift + LocationY("pb_us_dividend_message"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.pb_pa_dividend_message, dxpb_shift + LocationX("pb_pa_dividend_message"), dypb_shift + LocationY("pb_pa_dividend_message"), 0);

                cb.endText();



                // The size goes back to the main form's size before the four Schedule D pages,
                // which follow in template order.
                document.setPageSize(reader0020_pa_pa.getPageSizeWithRotation(1));
                document.newPage();

                cb.addTemplate(page65pds1, 0, 0);

                cb.beginText();
                if (IsDraftPA)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(fOCR, 12);

                // Each Schedule D page repeats the joined EIN, the name and the amended flag. The
                // flag comes from the same c_amended value printed on the main form.
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, dxpds1_shift + LocationX("pd1_club_ein1"), dypds1_shift + LocationY("pd1_club_ein1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_name.ToUpper(), dxpds1_shift + LocationX("pd1_club_name"), dypds1_shift + LocationY("pd1_club_name"), 0);

                // On the first Schedule D page the blank flag is a fixed "N". The other three
                // pages read pd2_c_blank, pd3_c_blank and pd4_c_blank from the return.
                cb.showTextAligned(Element.ALIGN_LEFT, "N", dxpds1_shift + LocationX("pd1_is_blank"), dypds1_shift + LocationY("pd1_is_blank"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c_amended ? "Y" : "N"), dxpds1_shift + LocationX("pd1_is_amended"), dypds1_shift + LocationY("pd1_is_amended"), 0);

                // Ten amounts on this page come from pd1_ fields. The remaining numbered lines,
                // drawn below, are fixed zeros.
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pd1_line3.ToString("0"), dxpds1_shift + LocationX("pd1_line3"), dypds1_shift + LocationY("pd1_line3"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pd1_line4.ToString("0"), dxpds1_shift + LocationX("pd1_line4"), dypds1_shift + LocationY("pd1_line4"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pd1_line7.ToString("0"), dxpds1_shift + LocationX("pd1_line7"), dypds1_shift + LocationY("pd1_line7"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pd1_line8.ToString("0"), dxpds1_shift + LocationX("pd1_line8"), dypds1_shift + LocationY("pd1_line8"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pd1_line10.ToString("0"), dxpds1_shift + LocationX("pd1_line10"), dypds1_shift + LocationY("pd1_line10"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pd1_line12.ToString("0"), dxpds1_shift + LocationX("pd1_line12"), dypds1_shift + LocationY("pd1_line12"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pd1_line14.ToString("0"), dxpds1_shift + LocationX("pd1_line14"), dypds1_shift + LocationY("pd1_line14"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pd1_line16.ToString("0"), dxpds1_shift + LocationX("pd1_line16"), dypds1_shift + LocationY("pd1_line16"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pd1_line17.ToString("0"), dxpds1_shift + LocationX("pd1_line17"), dypds1_shift + LocationY("pd1_line17"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pd1_line18.ToString("0"), dxpds1_shift + LocationX("pd1_line18"), dypds1_shift + LocationY("pd1_line18"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds1_shift + LocationX("pd1_line1"), dypds1_shift + LocationY("pd1_line1"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds1_shift + LocationX("pd1_line2"), dypds1_shift + LocationY("pd1_line2"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds1_shift + LocationX("pd1_line5"), dypds1_shift + LocationY("pd1_line5"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds1_shift + LocationX("pd1_line6"), dypds1_shift + LocationY("pd1_line6"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds1_shift + LocationX("pd1_line9"), dypds1_shift + LocationY("pd1_line9"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds1_shift + LocationX("pd1_line11"), dypds1_shift + LocationY("pd1_line11"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds1_shift + LocationX("pd1_line13"), dypds1_shift + LocationY("pd1_line13"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds1_shift + LocationX("pd1_line15"), dypds1_shift + LocationY("pd1_line15"), 0);
                cb.endText();

                // The size set for Schedule D page 1 carries over to pages 2 through 4. Only the
                // template changes.
                document.newPage();
                cb.addTemplate(page65pds2, 0, 0);

                cb.beginText();
                if (IsDraftPA)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(fOCR, 12);

                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, dxpds2_shift + LocationX("pd2_club_ein1"), dypds2_shift + LocationY("pd2_club_ein1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_name.ToUpper(), dxpds2_shift + LocationX("pd2_club_name"), dypds2_shift + LocationY("pd2_club_name"), 0);

                // The amended flag and the blank flag appear on every Schedule D page after the
                // first.
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c_amended ? "Y" : "N"), dxpds2_shift + LocationX("pd2_is_amended"), dypds2_shift + LocationY("pd2_is_amended"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.pd2_c_blank ? "Y" : "N"), dxpds2_shift + LocationX("pd2_c_blank"), dypds2_shift + LocationY("pd2_c_blank"), 0);

                // The page holds a five-by-four grid of positions, f1_1 through f5_4. Each gets a
                // left-aligned "0".
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f1_1"), dypds2_shift + LocationY("pd2_f1_1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f1_2"), dypds2_shift + LocationY("pd2_f1_2"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f1_3"), dypds2_shift + LocationY("pd2_f1_3"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f1_4"), dypds2_shift + LocationY("pd2_f1_4"), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f2_1"), dypds2_shift + LocationY("pd2_f2_1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f2_2"), dypds2_shift + LocationY("pd2_f2_2"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f2_3"), dypds2_shift + LocationY("pd2_f2_3"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f2_4"), dypds2_shift + LocationY("pd2_f2_4"), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f3_1"), dypds2_shift + LocationY("pd2_f3_1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f3_2"), dypds2_shift + LocationY("pd2_f3_2"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f3_3"), dypds2_shift + LocationY("pd2_f3_3"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f3_4"), dypds2_shift + LocationY("pd2_f3_4"), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f4_1"), dypds2_shift + LocationY("pd2_f4_1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f4_2"), dypds2_shift + LocationY("pd2_f4_2"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f4_3"), dypds2_shift + LocationY("pd2_f4_3"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f4_4"), dypds2_shift + LocationY("pd2_f4_4"), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f5_1"), dypds2_shift + LocationY("pd2_f5_1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f5_2"), dypds2_shift + LocationY("pd2_f5_2"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f5_3"), dypds2_shift + LocationY("pd2_f5_3"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds2_shift + LocationX("pd2_f5_4"), dypds2_shift + LocationY("pd2_f5_4"), 0);
                cb.endText();

                // On Schedule D page 3 every numbered line is a fixed, right-aligned "0".
                document.newPage();
                cb.addTemplate(page65pds3, 0, 0);

                cb.beginText();
                if (IsDraftPA)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(fOCR, 12);

                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, dxpds3_shift + LocationX("pd3_club_ein1"), dypds3_shift + LocationY("pd3_club_ein1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_name.ToUpper(), dxpds3_shift + LocationX("pd3_club_name"), dypds3_shift + LocationY("pd3_club_name"), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c_amended ? "Y" : "N"), dxpds3_shift + LocationX("pd3_is_amended"), dypds3_shift + LocationY("pd3_is_amended"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.pd3_c_blank ? "Y" : "N"), dxpds3_shift + LocationX("pd3_c_blank"), dypds3_shift + LocationY("pd3_c_blank"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds3_shift + LocationX("pd3_line1"), dypds3_shift + LocationY("pd3_line1"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds3_shift + LocationX("pd3_line2"), dypds3_shift + LocationY("pd3_line2"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds3_shift + LocationX("pd3_line3"), dypds3_shift + LocationY("pd3_line3"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds3_shift + LocationX("pd3_line4"), dypds3_shift + LocationY("pd3_line4"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds3_shift + LocationX("pd3_line5"), dypds3_shift + LocationY("pd3_line5"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds3_shift + LocationX("pd3_line6"), dypds3_shift + LocationY("pd3_line6"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds3_shift + LocationX("pd3_line7"), dypds3_shift + LocationY("pd3_line7"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds3_shift + LocationX("pd3_line8"), dypds3_shift + LocationY("pd3_line8"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds3_shift + LocationX("pd3_line9"), dypds3_shift + LocationY("pd3_line9"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds3_shift + LocationX("pd3_line10"), dypds3_shift + LocationY("pd3_line10"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds3_shift + LocationX("pd3_line11"), dypds3_shift + LocationY("pd3_line11"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds3_shift + LocationX("pd3_line12"), dypds3_shift + LocationY("pd3_line12"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds3_shift + LocationX("pd3_line13"), dypds3_shift + LocationY("pd3_line13"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds3_shift + LocationX("pd3_line14"), dypds3_shift + LocationY("pd3_line14"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds3_shift + LocationX("pd3_line15"), dypds3_shift + LocationY("pd3_line15"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpds3_shift + LocationX("pd3_line16"), dypds3_shift + LocationY("pd3_line16"), 0);
                cb.endText();

                // Schedule D page 4 repeats page 2's grid layout under pd4_ keys and its own
                // shift.
                document.newPage();
                cb.addTemplate(page65pds4, 0, 0);

                cb.beginText();
                if (IsDraftPA)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(fOCR, 12);

                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, dxpds4_shift + LocationX("pd4_club_ein1"), dypds4_shift + LocationY("pd4_club_ein1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_name.ToUpper(), dxpds4_shift + LocationX("pd4_club_name"), dypds4_shift + LocationY("pd4_club_name"), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.c_amended ? "Y" : "N"), dxpds4_shift + LocationX("pd4_is_amended"), dypds4_shift + LocationY("pd4_is_amended"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, (i1065.pd4_c_blank ? "Y" : "N"), dxpds4_shift + LocationX("pd4_c_blank"), dypds4_shift + LocationY("pd4_c_blank"), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f1_1"), dypds4_shift + LocationY("pd4_f1_1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f1_2"), dypds4_shift + LocationY("pd4_f1_2"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f1_3"), dypds4_shift + LocationY("pd4_f1_3"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f1_4"), dypds4_shift + LocationY("pd4_f1_4"), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f2_1"), dypds4_shift + LocationY("pd4_f2_1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f2_2"), dypds4_shift + LocationY("pd4_f2_2"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f2_3"), dypds4_shift + LocationY("pd4_f2_3"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f2_4"), dypds4_shift + LocationY("pd4_f2_4"), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f3_1"), dypds4_shift + LocationY("pd4_f3_1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f3_2"), dypds4_shift + LocationY("pd4_f3_2"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f3_3"), dypds4_shift + LocationY("pd4_f3_3"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f3_4"), dypds4_shift + LocationY("pd4_f3_4"), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f4_1"), dypds4_shift + LocationY("pd4_f4_1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f4_2"), dypds4_shift + LocationY("pd4_f4_2"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f4_3"), dypds4_shift + LocationY("pd4_f4_3"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f4_4"), dypds4_shift + LocationY("pd4_f4_4"), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f5_1"), dypds4_shift + LocationY("pd4_f5_1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f5_2"), dypds4_shift + LocationY("pd4_f5_2"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f5_3"), dypds4_shift + LocationY("pd4_f5_3"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, "0", dxpds4_shift + LocationX("pd4_f5_4"), dypds4_shift + LocationY("pd4_f5_4"), 0);
                cb.endText();


                // The PM size applies from here on. No later setPageSize follows, so when a return
                // is given, the roster pages, partner sheets and attachment pages all use this
                // size.
                document.setPageSize(reader_PA8879PM.getPageSizeWithRotation(1));
                document.newPage();

                cb.addTemplate(page65pam1, 0, 0);

                cb.beginText();
                if (IsDraftPA)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(fOCR, 12);

                // As on PA and PB, the two EIN parts are drawn at separate positions.
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein1, dxpm_shift + LocationX("pm1_club_ein1"), dypm_shift + LocationY("pm1_club_ein1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein2, dxpm_shift + LocationX("pm1_club_ein2"), dypm_shift + LocationY("pm1_club_ein2"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_name.ToUpper(), dxpm_shift + LocationX("pm1_club_name"), dypm_shift + LocationY("pm1_club_name"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pm1_line4a.ToString("0"), dxpm_shift + LocationX("pm1_line4a"), dypm_shift + LocationY("pm1_line4a"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pm1_line4c.ToString("0"), dxpm_shift + LocationX("pm1_line4c"), dypm_shift + LocationY("pm1_line4c"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pm1_line5a.ToString("0"), dxpm_shift + LocationX("pm1_line5a"), dypm_shift + LocationY("pm1_line5a"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pm1_line5d.ToString("0"), dxpm_shift + LocationX("pm1_line5d"), dypm_shift + LocationY("pm1_line5d"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pm1_line7a.ToString("0"), dxpm_shift + LocationX("pm1_line7a"), dypm_shift + LocationY("pm1_line7a"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pm1_line7e.ToString("0"), dxpm_shift + LocationX("pm1_line7e"), dypm_shift + LocationY("pm1_line7e"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pm1_line8a.ToString("0"), dxpm_shift + LocationX("pm1_line8a"), dypm_shift + LocationY("pm1_line8a"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pm1_line8d.ToString("0"), dxpm_shift + LocationX("pm1_line8d"), dypm_shift + LocationY("pm1_line8d"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pm1_line8e.ToString("0"), dxpm_shift + LocationX("pm1_line8e"), dypm_shift + LocationY("pm1_line8e"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pm1_line11a.ToString("0"), dxpm_shift + LocationX("pm1_line11a"), dypm_shift + LocationY("pm1_line11a"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pm1_line11c.ToString("0"), dxpm_shift + LocationX("pm1_line11c"), dypm_shift + LocationY("pm1_line11c"), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pm1_line12a.ToString("0"), dxpm_shift + LocationX("pm1_line12a"), dypm_shift + LocationY("pm1_line12a"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pm1_line12c.ToString("0"), dxpm_shift + LocationX("pm1_line12c"), dypm_shift + LocationY("pm1_line12c"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pm1_line12d.ToString("0"), dxpm_shift + LocationX("pm1_line12d"), dypm_shift + LocationY("pm1_line12d"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.pm1_line12e.ToString("0"), dxpm_shift + LocationX("pm1_line12e"), dypm_shift + LocationY("pm1_line12e"), 0);

                cb.endText();

                // The second PM page carries only the identifying header, with its own shift pair.
                document.newPage();
                cb.addTemplate(page65pam2, 0, 0);

                cb.beginText();
                if (IsDraftPA)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(fOCR, 12);

                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein1, dxpm2_shift + LocationX("pm2_club_ein1"), dypm2_shift + LocationY("pm2_club_ein1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein2, dxpm2_shift + LocationX("pm2_club_ein2"), dypm2_shift + LocationY("pm2_club_ein2"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_name.ToUpper(), dxpm2_shift + LocationX("pm2_club_name"), dypm2_shift + LocationY("pm2_club_name"), 0);
                cb.endText();



                // The roster lists every K1s entry, including those whose print flag is off, six
                // rows to a template page. An empty list adds no roster page at all.
                for (int i = 0; i < K1s.Count; i++)
                {
                    // The cast throws InvalidCastException if an entry is not a CK1_PA.
                    CK1_PA r = (CK1_PA)K1s[i];
                    // s is i modulo 6, computed through floating point. For i = 7, 7 / 6f is about
                    // 1.167, floor gives 1, and 7 - 6 = 1, so the eighth entry takes row 1 of the
                    // second roster page.
                    int s = (i - ((int)(Math.Floor((double)(i / 6f))) * 6));
                    // Row 0 starts a new roster page and stamps its header. Rows 1 to 5 are drawn
                    // onto the page opened by the most recent row 0.
                    if (s == 0)
                    {
                        document.newPage();
                        cb.addTemplate(page65pap, 0, 0);

                        cb.beginText();
                        if (IsDraftPA)
                        {
                            // Draft text appears once per roster page, in the header block. The
                            // row blocks below do not call it.
                            ShowDraftText(ref cb);
                        }
                        cb.setFontAndSize(fOCR, 12);


                        // Each roster page header shows the return's joined EIN and name, using
                        // the psd shift.
                        cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, dxpsd_shift + LocationX("psd_club_ein1"), dypsd_shift + LocationY("psd_club_ein1"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_name.ToUpper(), dxpsd_shift + LocationX("psd_club_name"), dypsd_shift + LocationY("psd_club_name"), 0);
                        cb.endText();
                    }

                    // Each row sits s steps below row 0. If psd_step's Y value is 40, dypstep is
                    // -40 and row 3 is drawn 120 units lower than row 0.
                    float dypstep = -LocationY("psd_step");

                    // Each row opens and closes its own text block, because the header block has
                    // already ended. The font is set again because a new block starts here.
                    cb.beginText();
                    cb.setFontAndSize(fOCR, 12);

                    // res_code is printed as stored. The same value later chooses the partner
                    // sheet template.
                    cb.showTextAligned(Element.ALIGN_LEFT, r.res_code, dxpsd_shift + LocationX("psd_res_code"), dypsd_shift + LocationY("psd_res_code") + dypstep * s, 0);
                    // The three SSN parts are joined with no separators.
                    cb.showTextAligned(Element.ALIGN_LEFT, r.ssn1 + r.ssn2 + r.ssn3, dxpsd_shift + LocationX("psd_ssn"), dypsd_shift + LocationY("psd_ssn") + dypstep * s, 0);
                    // "000" is prefixed to d3 with no length check, so "25" prints as "00025" and
                    // "100" as "000100", right-aligned.
                    cb.showTextAligned(Element.ALIGN_RIGHT, "000" + r.d3, dxpsd_shift + LocationX("psd_ownership"), dypsd_shift + LocationY("psd_ownership") + dypstep * s, 0);

                    // The name prints as first name then last name, uppercased, with one space
                    // between.
                    cb.showTextAligned(Element.ALIGN_LEFT, r.first_name.ToUpper() + " " + r.last_name.ToUpper(), dxpsd_shift + LocationX("psd_name"), dypsd_shift + LocationY("psd_name") + dypstep * s, 0);
                    // The whole address goes into one field: the street with periods and hashes
                    // turned to spaces, then city, state and the full zip. Here the zip is not cut
                    // to five characters.
                    cb.showTextAligned(Element.ALIGN_LEFT, r.address.ToUpper().Replace('.', ' ').Replace('#', ' ') + " " + r.city.ToUpper() + " " + r.state.ToUpper() + " " + r.zip, dxpsd_shift + LocationX("psd_address"), dypsd_shift + LocationY("psd_address") + dypstep * s, 0);
                    cb.endText();
                }
            }

            // This loop runs whether or not i1065 was supplied. Only entries with print set get a
            // sheet, one page each, in list order.
            foreach (CK1_PA r in K1s)
            {
                if (r.print)
                {
                    // Each sheet starts on a fresh page at whatever size is then in force.
                    document.newPage();


                    // Only the exact, case-sensitive string "NR" selects the NR template. Any
                    // other res_code, including an empty or null one, gets the R template.
                    if (r.res_code == "NR")
                        cb.addTemplate(page65pan, 0, 0);
                    else
                        cb.addTemplate(page65par, 0, 0);

                    cb.beginText();
                    if (IsDraftPA)
                    {
                        ShowDraftText(ref cb);
                    }
                    cb.setFontAndSize(fOCR, 12);

                    // The same "NR" test picks the pnr_ or pr_ position keys and shift, so the
                    // positions always match the template placed above.
                    if (r.res_code == "NR")
                    {
                        cb.showTextAligned(Element.ALIGN_LEFT, r.phone, dxpnr_shift + LocationX("pnr_phone"), dypnr_shift + LocationY("pnr_phone"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.ssn1 + r.ssn2 + r.ssn3, dxpnr_shift + LocationX("pnr_ssn"), dypnr_shift + LocationY("pnr_ssn"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.last_name.ToUpper(), dxpnr_shift + LocationX("pnr_last_name"), dypnr_shift + LocationY("pnr_last_name"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.first_name.ToUpper(), dxpnr_shift + LocationX("pnr_first_name"), dypnr_shift + LocationY("pnr_first_name"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.address.ToUpper().Replace('.', ' ').Replace('#', ' '), dxpnr_shift + LocationX("pnr_address"), dypnr_shift + LocationY("pnr_address"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.city.ToUpper(), dxpnr_shift + LocationX("pnr_city"), dypnr_shift + LocationY("pnr_city"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.state.ToUpper(), dxpnr_shift + LocationX("pnr_state"), dypnr_shift + LocationY("pnr_state"), 0);
                        // The partner zip is cut to five characters, the same way as the club zip.
                        cb.showTextAligned(Element.ALIGN_LEFT, r.zip.Length > 5 ? r.zip.Substring(0, 5) : r.zip, dxpnr_shift + LocationX("pnr_zip"), dypnr_shift + LocationY("pnr_zip"), 0);
                        // The final and amended flags print "Y" or "N" from the partner record,
                        // not from the return.
                        cb.showTextAligned(Element.ALIGN_LEFT, (r.c_final ? "Y" : "N"), dxpnr_shift + LocationX("pnr_c_final"), dypnr_shift + LocationY("pnr_c_final"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, (r.c_amended ? "Y" : "N"), dxpnr_shift + LocationX("pnr_c_amended"), dypnr_shift + LocationY("pnr_c_amended"), 0);
                        // The individual marker prints "1" when set and a space otherwise, so the
                        // position is written either way.
                        cb.showTextAligned(Element.ALIGN_LEFT, r.c_individual ? "1" : " ", dxpnr_shift + LocationX("pnr_c_individual"), dypnr_shift + LocationY("pnr_c_individual"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, (r.c_general ? "Y" : "N"), dxpnr_shift + LocationX("pnr_c_general"), dypnr_shift + LocationY("pnr_c_general"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, (r.c_limited ? "Y" : "N"), dxpnr_shift + LocationX("pnr_c_limited"), dypnr_shift + LocationY("pnr_c_limited"), 0);
                        // The entity code prints "P" when c_partnership is set, "L" when only
                        // c_llc is set, and a space when neither is set. Partnership wins if both
                        // are set.
                        cb.showTextAligned(Element.ALIGN_LEFT, (r.c_partnership ? "P" : (r.c_llc ? "L" : " ")), dxpnr_shift + LocationX("pnr_c_entity"), dypnr_shift + LocationY("pnr_c_entity"), 0);
                        // The fiscal flag is fixed at "Y" and the liquidation flag at "N".
                        cb.showTextAligned(Element.ALIGN_LEFT, "Y", dxpnr_shift + LocationX("pnr_c_fiscal"), dypnr_shift + LocationY("pnr_c_fiscal"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, "N", dxpnr_shift + LocationX("pnr_c_liquid"), dypnr_shift + LocationY("pnr_c_liquid"), 0);

                        // Substring(2, 2) gives the same "12" as on the main form, so these print
                        // "010112" and "123112".
                        cb.showTextAligned(Element.ALIGN_LEFT, "0101" + "2012".Substring(2, 2), dxpnr_shift + LocationX("pnr_fiscal_year_start"), dypnr_shift + LocationY("pnr_fiscal_year_start"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, "1231" + "2012".Substring(2, 2), dxpnr_shift + LocationX("pnr_fiscal_year_end"), dypnr_shift + LocationY("pnr_fiscal_year_end"), 0);
                        // The d fields are strings, drawn right-aligned as stored with no number
                        // formatting.
                        cb.showTextAligned(Element.ALIGN_RIGHT, r.d1, dxpnr_shift + LocationX("pnr_d4"), dypnr_shift + LocationY("pnr_d4"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, r.d1, dxpnr_shift + LocationX("pnr_d5"), dypnr_shift + LocationY("pnr_d5"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, r.d1, dxpnr_shift + LocationX("pnr_d1"), dypnr_shift + LocationY("pnr_d1"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, r.d2, dxpnr_shift + LocationX("pnr_d2"), dypnr_shift + LocationY("pnr_d2"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, r.d3, dxpnr_shift + LocationX("pnr_d3"), dypnr_shift + LocationY("pnr_d3"), 0);

                        // The club details come from the partner record itself, not from i1065.
                        // This lets the loop run without a return object.
                        cb.showTextAligned(Element.ALIGN_LEFT, r.club_name.ToUpper(), dxpnr_shift + LocationX("pnr_club_name"), dypnr_shift + LocationY("pnr_club_name"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.club_city.ToUpper(), dxpnr_shift + LocationX("pnr_club_city"), dypnr_shift + LocationY("pnr_club_city"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.club_state.ToUpper(), dxpnr_shift + LocationX("pnr_club_state"), dypnr_shift + LocationY("pnr_club_state"), 0);
                        // The club zip is cut to five characters when it is longer.
                        cb.showTextAligned(Element.ALIGN_LEFT, r.club_zip.Length > 5 ? r.club_zip.Substring(0, 5) : r.club_zip.ToUpper(), dxpnr_shift + LocationX("pnr_club_zip"), dypnr_shift + LocationY("pnr_club_zip"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.club_ein1 + r.club_ein2, dxpnr_shift + LocationX("pnr_club_ein"), dypnr_shift + LocationY("pnr_club_ein"), 0);
                        // club_account is printed as stored, without the "PA" prefix used on page
                        // 3 of the main form.
                        cb.showTextAligned(Element.ALIGN_LEFT, r.club_account, dxpnr_shift + LocationX("pnr_club_account"), dypnr_shift + LocationY("pnr_club_account"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, r.line8.ToString("0"), dxpnr_shift + LocationX("pnr_line8"), dypnr_shift + LocationY("pnr_line8"), 0);

                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpnr_shift + LocationX("pnr_line1"), dypnr_shift + LocationY("pnr_line1"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpnr_shift + LocationX("pnr_line2"), dypnr_shift + LocationY("pnr_line2"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpnr_shift + LocationX("pnr_line3"), dypnr_shift + LocationY("pnr_line3"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpnr_shift + LocationX("pnr_line4"), dypnr_shift + LocationY("pnr_line4"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpnr_shift + LocationX("pnr_line5"), dypnr_shift + LocationY("pnr_line5"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpnr_shift + LocationX("pnr_line6"), dypnr_shift + LocationY("pnr_line6"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpnr_shift + LocationX("pnr_line7"), dypnr_shift + LocationY("pnr_line7"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpnr_shift + LocationX("pnr_line9"), dypnr_shift + LocationY("pnr_line9"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpnr_shift + LocationX("pnr_line10"), dypnr_shift + LocationY("pnr_line10"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpnr_shift + LocationX("pnr_line11"), dypnr_shift + LocationY("pnr_line11"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpnr_shift + LocationX("pnr_line12"), dypnr_shift + LocationY("pnr_line12"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpnr_shift + LocationX("pnr_line13"), dypnr_shift + LocationY("pnr_line13"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpnr_shift + LocationX("pnr_line14"), dypnr_shift + LocationY("pnr_line14"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpnr_shift + LocationX("pnr_line15"), dypnr_shift + LocationY("pnr_line15"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpnr_shift + LocationX("pnr_line16"), dypnr_shift + LocationY("pnr_line16"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpnr_shift + LocationX("pnr_line17"), dypnr_shift + LocationY("pnr_line17"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpnr_shift + LocationX("pnr_line18"), dypnr_shift + LocationY("pnr_line18"), 0);

                        // The short-period flag is fixed at "N".
                        cb.showTextAligned(Element.ALIGN_LEFT, "N", dxpnr_shift + LocationX("pnr_short"), dypnr_shift + LocationY("pnr_short"), 0);

                    }
                    else
                    {
                        // The R sheet fills the same identifying fields as the NR sheet, under pr_
                        // keys and the pr shift.
                        cb.showTextAligned(Element.ALIGN_LEFT, r.phone, dxpr_shift + LocationX("pr_phone"), dypr_shift + LocationY("pr_phone"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.ssn1 + r.ssn2 + r.ssn3, dxpr_shift + LocationX("pr_ssn"), dypr_shift + LocationY("pr_ssn"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.last_name.ToUpper(), dxpr_shift + LocationX("pr_last_name"), dypr_shift + LocationY("pr_last_name"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.first_name.ToUpper(), dxpr_shift + LocationX("pr_first_name"), dypr_shift + LocationY("pr_first_name"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.address.ToUpper().Replace('.', ' ').Replace('#', ' '), dxpr_shift + LocationX("pr_address"), dypr_shift + LocationY("pr_address"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.city.ToUpper(), dxpr_shift + LocationX("pr_city"), dypr_shift + LocationY("pr_city"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.state.ToUpper(), dxpr_shift + LocationX("pr_state"), dypr_shift + LocationY("pr_state"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.zip.Length > 5 ? r.zip.Substring(0, 5) : r.zip, dxpr_shift + LocationX("pr_zip"), dypr_shift + LocationY("pr_zip"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, (r.c_final ? "Y" : "N"), dxpr_shift + LocationX("pr_c_final"), dypr_shift + LocationY("pr_c_final"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, (r.c_amended ? "Y" : "N"), dxpr_shift + LocationX("pr_c_amended"), dypr_shift + LocationY("pr_c_amended"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.c_individual ? "1" : " ", dxpr_shift + LocationX("pr_c_individual"), dypr_shift + LocationY("pr_c_individual"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, (r.c_general ? "Y" : "N"), dxpr_shift + LocationX("pr_c_general"), dypr_shift + LocationY("pr_c_general"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, (r.c_limited ? "Y" : "N"), dxpr_shift + LocationX("pr_c_limited"), dypr_shift + LocationY("pr_c_limited"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, (r.c_partnership ? "P" : (r.c_llc ? "L" : " ")), dxpr_shift + LocationX("pr_c_entity"), dypr_shift + LocationY("pr_c_entity"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, "Y", dxpr_shift + LocationX("pr_c_fiscal"), dypr_shift + LocationY("pr_c_fiscal"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, "N", dxpr_shift + LocationX("pr_c_liquid"), dypr_shift + LocationY("pr_c_liquid"), 0);

                        cb.showTextAligned(Element.ALIGN_LEFT, "0101" + "2012".Substring(2, 2), dxpr_shift + LocationX("pr_fiscal_year_start"), dypr_shift + LocationY("pr_fiscal_year_start"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, "1231" + "2012".Substring(2, 2), dxpr_shift + LocationX("pr_fiscal_year_end"), dypr_shift + LocationY("pr_fiscal_year_end"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, r.d1, dxpr_shift + LocationX("pr_d4"), dypr_shift + LocationY("pr_d4"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, r.d1, dxpr_shift + LocationX("pr_d5"), dypr_shift + LocationY("pr_d5"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, r.d1, dxpr_shift + LocationX("pr_d1"), dypr_shift + LocationY("pr_d1"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, r.d2, dxpr_shift + LocationX("pr_d2"), dypr_shift + LocationY("pr_d2"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, r.d3, dxpr_shift + LocationX("pr_d3"), dypr_shift + LocationY("pr_d3"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.club_name.ToUpper(), dxpr_shift + LocationX("pr_club_name"), dypr_shift + LocationY("pr_club_name"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.club_city.ToUpper(), dxpr_shift + LocationX("pr_club_city"), dypr_shift + LocationY("pr_club_city"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.club_state.ToUpper(), dxpr_shift + LocationX("pr_club_state"), dypr_shift + LocationY("pr_club_state"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.club_zip.Length > 5 ? r.club_zip.Substring(0, 5) : r.club_zip, dxpr_shift + LocationX("pr_club_zip"), dypr_shift + LocationY("pr_club_zip"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.club_ein1 + r.club_ein2, dxpr_shift + LocationX("pr_club_ein"), dypr_shift + LocationY("pr_club_ein"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, r.club_account, dxpr_shift + LocationX("pr_club_account"), dypr_shift + LocationY("pr_club_account"), 0);

                        cb.showTextAligned(Element.ALIGN_RIGHT, r.line2.ToString("0"), dxpr_shift + LocationX("pr_line2"), dypr_shift + LocationY("pr_line2"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, r.line3.ToString("0"), dxpr_shift + LocationX("pr_line3"), dypr_shift + LocationY("pr_line3"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, r.line4.ToString("0"), dxpr_shift + LocationX("pr_line4"), dypr_shift + LocationY("pr_line4"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, r.line10.ToString("0"), dxpr_shift + LocationX("pr_line10"), dypr_shift + LocationY("pr_line10"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, r.line16.ToString("0"), dxpr_shift + LocationX("pr_line16"), dypr_shift + LocationY("pr_line16"), 0);

                        // The remaining R sheet lines print fixed zeros.
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpr_shift + LocationX("pr_line1"), dypr_shift + LocationY("pr_line1"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpr_shift + LocationX("pr_line5"), dypr_shift + LocationY("pr_line5"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpr_shift + LocationX("pr_line6"), dypr_shift + LocationY("pr_line6"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpr_shift + LocationX("pr_line7"), dypr_shift + LocationY("pr_line7"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpr_shift + LocationX("pr_line8"), dypr_shift + LocationY("pr_line8"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpr_shift + LocationX("pr_line9"), dypr_shift + LocationY("pr_line9"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpr_shift + LocationX("pr_line11"), dypr_shift + LocationY("pr_line11"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpr_shift + LocationX("pr_line12"), dypr_shift + LocationY("pr_line12"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpr_shift + LocationX("pr_line13"), dypr_shift + LocationY("pr_line13"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpr_shift + LocationX("pr_line14"), dypr_shift + LocationY("pr_line14"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpr_shift + LocationX("pr_line15"), dypr_shift + LocationY("pr_line15"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpr_shift + LocationX("pr_line17"), dypr_shift + LocationY("pr_line17"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpr_shift + LocationX("pr_line18"), dypr_shift + LocationY("pr_line18"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpr_shift + LocationX("pr_line19"), dypr_shift + LocationY("pr_line19"), 0);
                        cb.showTextAligned(Element.ALIGN_RIGHT, "0", dxpr_shift + LocationX("pr_line20"), dypr_shift + LocationY("pr_line20"), 0);

                        cb.showTextAligned(Element.ALIGN_LEFT, "N", dxpr_shift + LocationX("pr_short"), dypr_shift + LocationY("pr_short"), 0);
                    }
                    // One endText closes the block for either branch.
                    cb.endText();
                }
            }

            // The attachment pages read the return object, so they are skipped when i1065 is null.
            if (i1065 != null)
            {
                // The attachments page is added when any of the four amounts is nonzero; when all
                // four are zero there is no page. Unlike the form pages, it has no draft text and
                // its positions have no page shift.
                if (i1065.pa_line4 != 0 || i1065.pa_line7 != 0 || i1065.pb_line4 != 0 || i1065.pb_line8 != 0)
                {
                    document.newPage();

                    cb.addTemplate(page_pattach, 0, 0);
                    cb.beginText();
                    cb.setFontAndSize(fOCR, 12);

                    // The attachment header takes its coordinates directly from the pat_ keys.
                    cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, LocationX("pat_club_ein"), LocationY("pat_club_ein"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_name.ToUpper(), LocationX("pat_club_name"), LocationY("pat_club_name"), 0);

                    cb.endText();
                }

                // For example, 8a = 1000, 8d = 200 and 8e = 700 give d = 100, so the statement
                // page is added. Any nonzero d, positive or negative, adds it.
                d = i1065.pm1_line8a - i1065.pm1_line8d - i1065.pm1_line8e;
                if (d != 0)
                {
                    // No template is placed here, so the statement is typed onto a blank page of
                    // the current size.
                    document.newPage();

                    cb.beginText();
                    // The statement uses 10-point Helvetica bold instead of the OCR font.
                    cb.setFontAndSize(fSmall, 10);

                    cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, LocationX("pam_club_ein"), LocationY("pam_club_ein"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_name.ToUpper(), LocationX("pam_club_name"), LocationY("pam_club_name"), 0);

                    // Each text fragment is drawn at its own keyed position. showTextAligned does
                    // not wrap text, so the sentence is split across six fixed lines here.
                    cb.showTextAligned(Element.ALIGN_LEFT, "2012 Form PA-20S-PA-65", LocationX("pam_line1"), LocationY("pam_line1"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, "Attachment to Schedule M", LocationX("pam_line2"), LocationY("pam_line2"), 0);
                    // "$0.00" prints a literal dollar sign and two decimals with no grouping, so
                    // 1234.5 prints as "$1234.50".
                    cb.showTextAligned(Element.ALIGN_LEFT, "The amount of Federal long-term capital gain (loss) reported on line 8, column a, " + i1065.pm1_line8a.ToString("$0.00") + ", includes ", LocationX("pam_line3"), LocationY("pam_line3"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, d.ToString("$0.00") + " of capital gain (loss) from sale of tax-exempt obligations which were originally issued", LocationX("pam_line4"), LocationY("pam_line4"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, "before February 1, 1994. This exempt gain (loss) has been excluded from the amount of", LocationX("pam_line5"), LocationY("pam_line5"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, "Pennsylvania gain or loss from sales reported on line 8, column e, " + i1065.pm1_line8e.ToString("$0.00") + ".", LocationX("pam_line6"), LocationY("pam_line6"), 0);

                    cb.endText();

                }
            }





            // close finishes the PDF into os. Nothing can be drawn after this call.
            document.close();

            // The font copy is deleted only after close has finished the document. The second
            // Delete removes the empty file that GetTempFileName created to reserve the name.
            File.Delete(fontname);
            File.Delete(tempname);
        }

        #endregion

    }
}
