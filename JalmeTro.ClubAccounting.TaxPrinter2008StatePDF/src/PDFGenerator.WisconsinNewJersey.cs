/*
 * Produces Wisconsin partnership return PDFs by stamping text and check marks over blank form
 * pages that are read from embedded resources, and prepares New Jersey output by collecting the
 * return and per-member statements for a third GenerateNJ overload. GenerateWI writes its pages
 * through one PdfWriter and one direct-content object into the caller's stream. It writes a cover,
 * three form pages and an attachment only when a return object is supplied, and then two pages for
 * each share statement flagged for printing. Every coordinate comes from LocationX and LocationY
 * lookups on string keys. The IsDraftWI flag decides whether ShowDraftText adds its marking to
 * most pages. The NJ overloads build their data from the club field: the int overload wraps one
 * member id, and the list overload fills an empty list from the database.
 */
namespace JalmeTro.ClubAccounting.TaxPrinter2008StatePDF
{
    using System;
    using System.Collections;
    using System.Data;
    using com.lowagie.text;
    using com.lowagie.text.pdf;
    using JalmeTro.ClubAccounting;

    public partial class PDFGenerator
    {
        /// <summary>
        /// Writes the full Wisconsin document into os and closes it. The i1065 argument may be
        /// null, in which case only the share statement pages are written. Every element of K1s
        /// must be a CK1_WI; the foreach cast throws InvalidCastException for any other type.
        /// Statements whose print flag is false add no pages. The caller keeps ownership of os and
        /// reads the finished PDF from it after the method returns.
        /// </summary>
        public void GenerateWI(ReportTaxPrinter2008.C1065WI i1065, ArrayList K1s, ref java.io.ByteArrayOutputStream os)
        {
            // Runs before anything else so that every LocationX and LocationY key used below
            // resolves against the "wi" set, including the "header_" keys that all the
            // continuation pages share.
            this.LoadLocations("wi");
            // Each blank form is read from a resource name into its own PdfReader. These readers
            // are the sources for the imported pages created below, which are stamped onto output
            // pages until document.close.
            PdfReader readerForm = new PdfReader(this.GetSByteFromResource("IRSForms.WI.ip-030.pdf"));
            PdfReader readerK1 = new PdfReader(this.GetSByteFromResource("IRSForms.WI.ip-032.pdf"));
            PdfReader readerCover = new PdfReader(this.GetSByteFromResource("IRSForms.WI.irs_wi.pdf"));
            PdfReader readerAttachment = new PdfReader(this.GetSByteFromResource("IRSForms.WI.attachment.pdf"));
            // The first page size is taken from page 1 of the main form, with rotation applied.
            // The share statement pages change it later by calling setPageSize before each of
            // their pages.
            Document document = new Document(readerForm.getPageSizeWithRotation(1));
            // The writer is bound to the caller's stream, so pages are written into os as the
            // document is built, and the PDF is only complete after document.close at the end.
            PdfWriter writer = PdfWriter.getInstance(document, os);
            document.open();
            // This one content object is used for every page. After each newPage it draws on the
            // new current page, so every stamp must follow the newPage call for its page.
            PdfContentByte cb = writer.getDirectContent();
            // Each imported page is fetched once and reused as a template. Every share statement
            // stamps the same pageK1_1 and pageK1_2 objects rather than importing them again.
            PdfImportedPage pageForm1 = writer.getImportedPage(readerForm, 1);
            PdfImportedPage pageForm2 = writer.getImportedPage(readerForm, 2);
            PdfImportedPage pageForm3 = writer.getImportedPage(readerForm, 3);
            PdfImportedPage pageK1_1 = writer.getImportedPage(readerK1, 1);
            PdfImportedPage pageK1_2 = writer.getImportedPage(readerK1, 2);
            PdfImportedPage pageCover = writer.getImportedPage(readerCover, 1);
            PdfImportedPage pageAttachment = writer.getImportedPage(readerAttachment, 1);
            // The fonts are built with the Cp1252 encoding and the embed flag set to false.
            // Courier-Bold is used for the fixed "ICC 1248" marker, and Helvetica-Bold for all
            // data text.
            BaseFont courBold = BaseFont.createFont("Courier-Bold", "Cp1252", false);
            BaseFont courier = BaseFont.createFont("Courier", "Cp1252", false);
            BaseFont helveticaBold = BaseFont.createFont("Helvetica-Bold", "Cp1252", false);
            // The cover, the three return pages and the attachment are written only when a return
            // object is present. The share statement loop after this block runs either way.
            if (i1065 != null)
            {
                document.newPage();
                // The cover is placed with the identity matrix (1,0,0,1,0,0), which has the same
                // effect as placing it at offset 0,0 like the other templates.
                cb.addTemplate(pageCover, 1f, 0f, 0f, 1f, 0f, 0f);
                document.newPage();
                cb.addTemplate(pageForm1, 0f, 0f);
                cb.beginText();
                cb.setFontAndSize(courBold, 10f);
                // The marker is written in Courier-Bold before the font is switched to
                // Helvetica-Bold for the data fields. The share statement page repeats this same
                // order.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "ICC 1248", this.LocationX("f3_CYVENO"), this.LocationY("f3_CYVENO"), 0f);
                // The draft marking is added inside the open text block on every form and
                // statement page. It is not added to the cover or the attachment page.
                if (IsDraftWI)
                {
                    this.ShowDraftText(ref cb);
                }
                cb.setFontAndSize(helveticaBold, 10f);
                // Text fields go through ToUpper. A null club name, address, city or state would
                // therefore throw a NullReferenceException here and stop the document part way
                // through.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), this.LocationX("f3_club_name"), this.LocationY("f3_club_name"), 0f);
                // On this page the EIN is printed exactly as stored. The continuation pages pass
                // it through CUtils.formatEIN first.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein, this.LocationX("f3_club_ein"), this.LocationY("f3_club_ein"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_address.ToUpper(), this.LocationX("f3_club_address"), this.LocationY("f3_club_address"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_business_code, this.LocationX("f3_club_business_code"), this.LocationY("f3_club_business_code"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_city.ToUpper(), this.LocationX("f3_club_city"), this.LocationY("f3_club_city"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_state.ToUpper(), this.LocationX("f3_club_state"), this.LocationY("f3_club_state"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_zip, this.LocationX("f3_club_zip"), this.LocationY("f3_club_zip"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_formation_state, this.LocationX("f3_club_formation_state"), this.LocationY("f3_club_formation_state"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_formation_year, this.LocationX("f3_club_formation_year"), this.LocationY("f3_club_formation_year"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.contact_person, this.LocationX("f3_contact_person"), this.LocationY("f3_contact_person"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.contact_phone, this.LocationX("f3_contact_phone"), this.LocationY("f3_contact_phone"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.contact_fax, this.LocationX("f3_contact_fax"), this.LocationY("f3_contact_fax"), 0f);
                // Counts are formatted with "0", which prints whole numbers with no separators.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.num_partners.ToString("0"), this.LocationX("f3_num_partners"), this.LocationY("f3_num_partners"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.num_nonres_partners.ToString("0"), this.LocationX("f3_num_nonres_partners"), this.LocationY("f3_num_nonres_partners"), 0f);
                // On pages 1 and 2, each amount of exactly 0.0 is left blank, and any other value
                // is rounded to a whole number. For example, 0.0 gives "", 1520.4 gives "1520" and
                // -75.6 gives "-76". Right alignment makes the looked-up x coordinate the right
                // edge of the number.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line5 == 0.0) ? "" : i1065.line5.ToString("0"), this.LocationX("f3_line5"), this.LocationY("f3_line5"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line5_2 == 0.0) ? "" : i1065.line5_2.ToString("0"), this.LocationX("f3_line5_2"), this.LocationY("f3_line5_2"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line5_3 == 0.0) ? "" : i1065.line5_3.ToString("0"), this.LocationX("f3_line5_3"), this.LocationY("f3_line5_3"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line6 == 0.0) ? "" : i1065.line6.ToString("0"), this.LocationX("f3_line6"), this.LocationY("f3_line6"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line6_3 == 0.0) ? "" : i1065.line6_3.ToString("0"), this.LocationX("f3_line6_3"), this.LocationY("f3_line6_3"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line8 == 0.0) ? "" : i1065.line8.ToString("0"), this.LocationX("f3_line8"), this.LocationY("f3_line8"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line8_3 == 0.0) ? "" : i1065.line8_3.ToString("0"), this.LocationX("f3_line8_3"), this.LocationY("f3_line8_3"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line9 == 0.0) ? "" : i1065.line9.ToString("0"), this.LocationX("f3_line9"), this.LocationY("f3_line9"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line9_3 == 0.0) ? "" : i1065.line9_3.ToString("0"), this.LocationX("f3_line9_3"), this.LocationY("f3_line9_3"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line11 == 0.0) ? "" : i1065.line11.ToString("0"), this.LocationX("f3_line11"), this.LocationY("f3_line11"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line11_3 == 0.0) ? "" : i1065.line11_3.ToString("0"), this.LocationX("f3_line11_3"), this.LocationY("f3_line11_3"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line13a == 0.0) ? "" : i1065.line13a.ToString("0"), this.LocationX("f3_line13a"), this.LocationY("f3_line13a"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line13a_3 == 0.0) ? "" : i1065.line13a_3.ToString("0"), this.LocationX("f3_line13a_3"), this.LocationY("f3_line13a_3"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line13d == 0.0) ? "" : i1065.line13d.ToString("0"), this.LocationX("f3_line13d"), this.LocationY("f3_line13d"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line13d_3 == 0.0) ? "" : i1065.line13d_3.ToString("0"), this.LocationX("f3_line13d_3"), this.LocationY("f3_line13d_3"), 0f);
                // The text block is closed before any setCheckbox call. Throughout this method
                // check marks are placed only outside a beginText/endText pair.
                cb.endText();
                // Each entity-type flag is tested on its own. If several flags are true, several
                // boxes are marked; if none is true, none is marked.
                if (i1065.c1_partnership)
                {
                    this.setCheckbox(cb, this.LocationX("f3_c1_partnership"), this.LocationY("f3_c1_partnership"));
                }
                if (i1065.c2_llp)
                {
                    this.setCheckbox(cb, this.LocationX("f3_c2_llp"), this.LocationY("f3_c2_llp"));
                }
                if (i1065.c3_lp)
                {
                    this.setCheckbox(cb, this.LocationX("f3_c3_lp"), this.LocationY("f3_c3_lp"));
                }
                if (i1065.c4_llc)
                {
                    this.setCheckbox(cb, this.LocationX("f3_c4_llc"), this.LocationY("f3_c4_llc"));
                }
                if (i1065.c5_other)
                {
                    this.setCheckbox(cb, this.LocationX("f3_c5_other"), this.LocationY("f3_c5_other"));
                }
                if (i1065.c_amended)
                {
                    this.setCheckbox(cb, this.LocationX("f3_c_amended"), this.LocationY("f3_c_amended"));
                }
                if (i1065.c_final)
                {
                    this.setCheckbox(cb, this.LocationX("f3_c_final"), this.LocationY("f3_c_final"));
                }
                document.newPage();
                cb.addTemplate(pageForm2, 0f, 0f);
                cb.beginText();
                if (IsDraftWI)
                {
                    this.ShowDraftText(ref cb);
                }
                cb.setFontAndSize(helveticaBold, 10f);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), this.LocationX("header_club_name"), this.LocationY("header_club_name"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), this.LocationX("header_club_ein"), this.LocationY("header_club_ein"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line16d == 0.0) ? "" : i1065.line16d.ToString("0"), this.LocationX("f3_line16d"), this.LocationY("f3_line16d"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line16d_3 == 0.0) ? "" : i1065.line16d_3.ToString("0"), this.LocationX("f3_line16d_3"), this.LocationY("f3_line16d_3"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line16l == 0.0) ? "" : i1065.line16l.ToString("0"), this.LocationX("f3_line16l"), this.LocationY("f3_line16l"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line16l_3 == 0.0) ? "" : i1065.line16l_3.ToString("0"), this.LocationX("f3_line16l_3"), this.LocationY("f3_line16l_3"), 0f);
                cb.endText();
                // The paid box uses the same nonzero test that decides whether line16l is printed,
                // so the box is marked exactly when a line16l amount appears.
                if (i1065.line16l != 0.0)
                {
                    this.setCheckbox(cb, this.LocationX("f3_c_paid"), this.LocationY("f3_c_paid"));
                }
                document.newPage();
                cb.addTemplate(pageForm3, 0f, 0f);
                cb.beginText();
                if (IsDraftWI)
                {
                    this.ShowDraftText(ref cb);
                }
                cb.setFontAndSize(helveticaBold, 10f);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), this.LocationX("header_club_name"), this.LocationY("header_club_name"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), this.LocationX("header_club_ein"), this.LocationY("header_club_ein"), 0f);
                // On page 3 there is no blank-on-zero check, so a zero amount prints as "0".
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_18a.ToString("0"), this.LocationX("f3_line_18a"), this.LocationY("f3_line_18a"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_18a_2.ToString("0"), this.LocationX("f3_line_18a_2"), this.LocationY("f3_line_18a_2"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_18a_3.ToString("0"), this.LocationX("f3_line_18a_3"), this.LocationY("f3_line_18a_3"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_18c.ToString("0"), this.LocationX("f3_line_18c"), this.LocationY("f3_line_18c"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_18c_3.ToString("0"), this.LocationX("f3_line_18c_3"), this.LocationY("f3_line_18c_3"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_19a.ToString("0"), this.LocationX("f3_line_19a"), this.LocationY("f3_line_19a"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_19a_3.ToString("0"), this.LocationX("f3_line_19a_3"), this.LocationY("f3_line_19a_3"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_19b.ToString("0"), this.LocationX("f3_line_19b"), this.LocationY("f3_line_19b"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_19b_3.ToString("0"), this.LocationX("f3_line_19b_3"), this.LocationY("f3_line_19b_3"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_20a.ToString("0"), this.LocationX("f3_line_20a"), this.LocationY("f3_line_20a"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_20a_2.ToString("0"), this.LocationX("f3_line_20a_2"), this.LocationY("f3_line_20a_2"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_20a_3.ToString("0"), this.LocationX("f3_line_20a_3"), this.LocationY("f3_line_20a_3"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_20b.ToString("0"), this.LocationX("f3_line_20b"), this.LocationY("f3_line_20b"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_20b_3.ToString("0"), this.LocationX("f3_line_20b_3"), this.LocationY("f3_line_20b_3"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_21.ToString("0"), this.LocationX("f3_line_21"), this.LocationY("f3_line_21"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_21_3.ToString("0"), this.LocationX("f3_line_21_3"), this.LocationY("f3_line_21_3"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line_22_3.ToString("0"), this.LocationX("f3_line_22_3"), this.LocationY("f3_line_22_3"), 0f);
                cb.endText();
                // The attachment page has the club header and three column totals. ShowDraftText
                // is not called here, so it carries no draft marking even when IsDraftWI is set.
                document.newPage();
                cb.addTemplate(pageAttachment, 0f, 0f);
                cb.beginText();
                cb.setFontAndSize(helveticaBold, 10f);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), this.LocationX("header_club_name"), this.LocationY("header_club_name"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), this.LocationX("header_club_ein"), this.LocationY("header_club_ein"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.att_col1.ToString("0"), this.LocationX("att_col1"), this.LocationY("att_col1"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.att_col2.ToString("0"), this.LocationX("att_col2"), this.LocationY("att_col2"), 0f);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.att_col3.ToString("0"), this.LocationX("att_col3"), this.LocationY("att_col3"), 0f);
                cb.endText();
            }
            // Each entry is cast to CK1_WI. The loop runs whether or not i1065 was null, so a call
            // with a null return and a non-empty list produces statements only.
            foreach (ReportTaxPrinter2008.CK1_WI k1 in K1s)
            {
                // Entries with print set to false are skipped completely, so they add no pages at
                // all.
                if (k1.print)
                {
                    // The page size is set before newPage because setPageSize applies to the next
                    // page that is started. Doing it on each pass keeps both statement pages at
                    // the statement form's size after the return pages.
                    document.setPageSize(readerK1.getPageSizeWithRotation(1));
                    document.newPage();
                    cb.addTemplate(pageK1_1, 0f, 0f);
                    cb.beginText();
                    cb.setFontAndSize(courBold, 10f);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "ICC 1248", this.LocationX("k1_CYVENO"), this.LocationY("k1_CYVENO"), 0f);
                    if (IsDraftWI)
                    {
                        this.ShowDraftText(ref cb);
                    }
                    cb.setFontAndSize(helveticaBold, 10f);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_ein, this.LocationX("k1_club_ein"), this.LocationY("k1_club_ein"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_name.ToUpper(), this.LocationX("k1_club_name"), this.LocationY("k1_club_name"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_address.ToUpper(), this.LocationX("k1_club_address"), this.LocationY("k1_club_address"), 0f);
                    // The second address line is built as city, a comma and a space, then state, a
                    // space and zip. City and state are upper-cased; zip is printed as stored.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (k1.club_city.ToUpper() + ", " + k1.club_state.ToUpper()) + " " + k1.club_zip, this.LocationX("k1_club_address2"), this.LocationY("k1_club_address2"), 0f);
                    // The SSN is passed through CUtils.formatSSN, while the club EIN at the top of
                    // this page is printed raw.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), this.LocationX("k1_ssn"), this.LocationY("k1_ssn"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.name.ToUpper(), this.LocationX("k1_name"), this.LocationY("k1_name"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.address.ToUpper(), this.LocationX("k1_address"), this.LocationY("k1_address"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (k1.city.ToUpper() + ", " + k1.state.ToUpper()) + " " + k1.zip, this.LocationX("k1_address2"), this.LocationY("k1_address2"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.partner_type, this.LocationX("k1_partner_type"), this.LocationY("k1_partner_type"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.res_state, this.LocationX("k1_res_state"), this.LocationY("k1_res_state"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.irs_center, this.LocationX("k1_irs_center"), this.LocationY("k1_irs_center"), 0f);
                    // These d amounts use "0.00", so they keep two decimals; for example 0.5
                    // prints as "0.50". The app_percentage value that follows is already a string
                    // and is printed as given.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d1_1.ToString("0.00"), this.LocationX("k1_d1_1"), this.LocationY("k1_d1_1"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d1_2.ToString("0.00"), this.LocationX("k1_d1_2"), this.LocationY("k1_d1_2"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d1_3.ToString("0.00"), this.LocationX("k1_d1_3"), this.LocationY("k1_d1_3"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d2_1.ToString("0.00"), this.LocationX("k1_d2_1"), this.LocationY("k1_d2_1"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d2_2.ToString("0.00"), this.LocationX("k1_d2_2"), this.LocationY("k1_d2_2"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d2_3.ToString("0.00"), this.LocationX("k1_d2_3"), this.LocationY("k1_d2_3"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.app_percentage, this.LocationX("k1_app_percentage"), this.LocationY("k1_app_percentage"), 0f);
                    // On statements, amounts print even when zero, so an empty amount shows "0".
                    // The _4 fields are strings placed right-aligned without any formatting.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line5.ToString("0"), this.LocationX("k1_line5"), this.LocationY("k1_line5"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line5_2.ToString("0"), this.LocationX("k1_line5_2"), this.LocationY("k1_line5_2"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line5_3.ToString("0"), this.LocationX("k1_line5_3"), this.LocationY("k1_line5_3"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line5_4, this.LocationX("k1_line5_4"), this.LocationY("k1_line5_4"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line6.ToString("0"), this.LocationX("k1_line6"), this.LocationY("k1_line6"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line6_3.ToString("0"), this.LocationX("k1_line6_3"), this.LocationY("k1_line6_3"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line6_4, this.LocationX("k1_line6_4"), this.LocationY("k1_line6_4"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line8.ToString("0"), this.LocationX("k1_line8"), this.LocationY("k1_line8"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line8_3.ToString("0"), this.LocationX("k1_line8_3"), this.LocationY("k1_line8_3"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line8_4, this.LocationX("k1_line8_4"), this.LocationY("k1_line8_4"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line9.ToString("0"), this.LocationX("k1_line9"), this.LocationY("k1_line9"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line9_3.ToString("0"), this.LocationX("k1_line9_3"), this.LocationY("k1_line9_3"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line9_4, this.LocationX("k1_line9_4"), this.LocationY("k1_line9_4"), 0f);
                    // This optional row is written only when its description text is non-empty. An
                    // empty string hides the description and all of its amounts, even when those
                    // amounts are nonzero.
                    if (k1.line11_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line11_text, this.LocationX("k1_line11_text"), this.LocationY("k1_line11_text"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line11.ToString("0"), this.LocationX("k1_line11"), this.LocationY("k1_line11"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line11_3.ToString("0"), this.LocationX("k1_line11_3"), this.LocationY("k1_line11_3"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line11_4, this.LocationX("k1_line11_4"), this.LocationY("k1_line11_4"), 0f);
                    }
                    // The text block is closed before the statement check boxes are placed,
                    // following the same rule as on the return pages.
                    cb.endText();
                    if (k1.c_general)
                    {
                        this.setCheckbox(cb, this.LocationX("k1_c_general"), this.LocationY("k1_c_general"));
                    }
                    if (k1.c_limited)
                    {
                        this.setCheckbox(cb, this.LocationX("k1_c_limited"), this.LocationY("k1_c_limited"));
                    }
                    if (k1.c_domestic)
                    {
                        this.setCheckbox(cb, this.LocationX("k1_c_domestic"), this.LocationY("k1_c_domestic"));
                    }
                    if (k1.c_final)
                    {
                        this.setCheckbox(cb, this.LocationX("k1_c_final"), this.LocationY("k1_c_final"));
                    }
                    if (k1.c_amended)
                    {
                        this.setCheckbox(cb, this.LocationX("k1_c_amended"), this.LocationY("k1_c_amended"));
                    }
                    if (k1.c_apportionment)
                    {
                        this.setCheckbox(cb, this.LocationX("k1_c_apportionment"), this.LocationY("k1_c_apportionment"));
                    }
                    // The second statement page reuses the pageK1_2 template imported once at the
                    // top. It begins with the club name and formatted EIN at the shared header
                    // positions.
                    document.newPage();
                    cb.addTemplate(pageK1_2, 0f, 0f);
                    cb.beginText();
                    if (IsDraftWI)
                    {
                        this.ShowDraftText(ref cb);
                    }
                    cb.setFontAndSize(helveticaBold, 10f);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_name.ToUpper(), this.LocationX("header_club_name"), this.LocationY("header_club_name"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(k1.club_ein), this.LocationX("header_club_ein"), this.LocationY("header_club_ein"), 0f);
                    if (k1.line13a_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line13a_text, this.LocationX("k1_line13a_text"), this.LocationY("k1_line13a_text"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13a.ToString("0"), this.LocationX("k1_line13a"), this.LocationY("k1_line13a"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13a_3.ToString("0"), this.LocationX("k1_line13a_3"), this.LocationY("k1_line13a_3"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13a_4, this.LocationX("k1_line13a_4"), this.LocationY("k1_line13a_4"), 0f);
                    }
                    if (k1.line13b_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line13b_text, this.LocationX("k1_line13b_text"), this.LocationY("k1_line13b_text"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13b.ToString("0"), this.LocationX("k1_line13b"), this.LocationY("k1_line13b"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13b_3.ToString("0"), this.LocationX("k1_line13b_3"), this.LocationY("k1_line13b_3"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13b_4, this.LocationX("k1_line13b_4"), this.LocationY("k1_line13b_4"), 0f);
                    }
                    if (k1.line13c_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line13c_text, this.LocationX("k1_line13c_text"), this.LocationY("k1_line13c_text"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13c.ToString("0"), this.LocationX("k1_line13c"), this.LocationY("k1_line13c"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13c_3.ToString("0"), this.LocationX("k1_line13c_3"), this.LocationY("k1_line13c_3"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13c_4, this.LocationX("k1_line13c_4"), this.LocationY("k1_line13c_4"), 0f);
                    }
                    if (k1.line16a_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line16a_text, this.LocationX("k1_line16a_text"), this.LocationY("k1_line16a_text"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16a.ToString("0"), this.LocationX("k1_line16a"), this.LocationY("k1_line16a"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16a_3.ToString("0"), this.LocationX("k1_line16a_3"), this.LocationY("k1_line16a_3"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16a_4, this.LocationX("k1_line16a_4"), this.LocationY("k1_line16a_4"), 0f);
                    }
                    if (k1.line16b_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line16b_text, this.LocationX("k1_line16b_text"), this.LocationY("k1_line16b_text"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16b.ToString("0"), this.LocationX("k1_line16b"), this.LocationY("k1_line16b"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16b_3.ToString("0"), this.LocationX("k1_line16b_3"), this.LocationY("k1_line16b_3"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16b_4, this.LocationX("k1_line16b_4"), this.LocationY("k1_line16b_4"), 0f);
                    }
                    if (k1.line16c_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line16c_text, this.LocationX("k1_line16c_text"), this.LocationY("k1_line16c_text"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16c.ToString("0"), this.LocationX("k1_line16c"), this.LocationY("k1_line16c"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16c_3.ToString("0"), this.LocationX("k1_line16c_3"), this.LocationY("k1_line16c_3"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line16c_4, this.LocationX("k1_line16c_4"), this.LocationY("k1_line16c_4"), 0f);
                    }
                    // The 18a and 18c rows are not tied to any text field, so all six amounts
                    // print on every statement, zeros included.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18a.ToString("0"), this.LocationX("k1_line18a"), this.LocationY("k1_line18a"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18a_2.ToString("0"), this.LocationX("k1_line18a_2"), this.LocationY("k1_line18a_2"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18a_3.ToString("0"), this.LocationX("k1_line18a_3"), this.LocationY("k1_line18a_3"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18c.ToString("0"), this.LocationX("k1_line18c"), this.LocationY("k1_line18c"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18c_2.ToString("0"), this.LocationX("k1_line18c_2"), this.LocationY("k1_line18c_2"), 0f);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18c_3.ToString("0"), this.LocationX("k1_line18c_3"), this.LocationY("k1_line18c_3"), 0f);
                    // The 19a, 19b and 20 rows print their text and three amount columns only when
                    // the matching text is non-empty. These rows have no _4 string column.
                    if (k1.line19a_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line19a_text, this.LocationX("k1_line19a_text"), this.LocationY("k1_line19a_text"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line19a.ToString("0"), this.LocationX("k1_line19a"), this.LocationY("k1_line19a"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line19a_2.ToString("0"), this.LocationX("k1_line19a_2"), this.LocationY("k1_line19a_2"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line19a_3.ToString("0"), this.LocationX("k1_line19a_3"), this.LocationY("k1_line19a_3"), 0f);
                    }
                    if (k1.line19b_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line19b_text, this.LocationX("k1_line19b_text"), this.LocationY("k1_line19b_text"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line19b.ToString("0"), this.LocationX("k1_line19b"), this.LocationY("k1_line19b"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line19b_2.ToString("0"), this.LocationX("k1_line19b_2"), this.LocationY("k1_line19b_2"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line19b_3.ToString("0"), this.LocationX("k1_line19b_3"), this.LocationY("k1_line19b_3"), 0f);
                    }
                    if (k1.line20_text != "")
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.line20_text, this.LocationX("k1_line20_text"), this.LocationY("k1_line20_text"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line20.ToString("0"), this.LocationX("k1_line20"), this.LocationY("k1_line20"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line20_2.ToString("0"), this.LocationX("k1_line20_2"), this.LocationY("k1_line20_2"), 0f);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line20_3.ToString("0"), this.LocationX("k1_line20_3"), this.LocationY("k1_line20_3"), 0f);
                    }
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line21.ToString("0"), this.LocationX("k1_line21"), this.LocationY("k1_line21"), 0f);
                    if (k1.line21 != 0.0)
                    {
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line5_4, this.LocationX("k1_line21_4"), this.LocationY("k1_line21_4"), 0f);
                    }
                    cb.endText();
                }
            }
            // Closing the document finishes the PDF in os. Every page drawn above must come before
            // this call.
            document.close();
        }

        /// <summary>
        /// Wraps a single member id in a list. A member value of 0 produces an empty list, which
        /// the list overload treats as "all members". For example, 42 gives [42], and 0 gives [],
        /// which is then filled from the database.
        /// </summary>
        public void GenerateNJ(bool Generate1065, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)
        {
            ArrayList members = new ArrayList();
            if (member != 0)
            {
                members.Add(member);
            }
            this.GenerateNJ(Generate1065, GenerateK1s, members, ref os);
        }

        /// <summary>
        /// Builds the return and statement objects and passes them to the GenerateNJ overload that
        /// takes a C1065NJ and a list. Because ArrayList is passed by reference, the Add and Clear
        /// calls below change the caller's own list.
        /// </summary>
        public void GenerateNJ(bool Generate1065, bool GenerateK1s, ArrayList members, ref java.io.ByteArrayOutputStream os)
        {
            // The printer is built from this generator's club. The return object is fetched only
            // when Generate1065 is true; otherwise it stays null.
            ReportTaxPrinter2008 printer = new ReportTaxPrinter2008(this.club);
            ReportTaxPrinter2008.C1065NJ c1065NJ = Generate1065 ? printer.get1065_NJ() : null;
            // Member ids are needed whenever either output is requested, because statements are
            // built even for a return-only run. When both flags are false, the list is emptied so
            // that no statements are built.
            if (GenerateK1s || Generate1065)
            {
                if (members.Count == 0)
                {
                    // Selects every member id stored for this club, in the table named with
                    // DB.Prefix. The club id is bound as the @club parameter rather than joined
                    // into the SQL text. The query has no ORDER BY, so ids come back in whatever
                    // order the database returns them, and duplicate rows yield duplicate
                    // statements.
                    IDbCommand dbCommand = this.club.DB.Cmd("select tnj2_member   from " + this.club.DB.Prefix + "ICA_TAX08_NJ_K1   where tnj2_club = @club");
                    this.club.DB.Param(dbCommand, "@club", this.club.ID);
                    using (IDataReader reader = dbCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The column value is unboxed with an (int) cast, so the column must
                            // come back as a 32-bit integer or the cast throws
                            // InvalidCastException.
                            members.Add((int) reader["tnj2_member"]);
                        }
                    }
                }
            }
            else
            {
                members.Clear();
            }
            // When Generate1065 is true, GenerateK1s is false and the list is empty, every stored
            // member still gets a statement object, but with print cleared. Each element is
            // unboxed to int by the foreach loop, so a caller-supplied list must hold ints.
            ArrayList k1s = new ArrayList();
            foreach (int memberId in members)
            {
                ReportTaxPrinter2008.CK1_NJ k1NJ = printer.getK1_NJ(memberId);
                if (!GenerateK1s)
                {
                    // The print flag is cleared only after getK1_NJ returns, so the object still
                    // carries all of its data, and only its print flag marks it as not for
                    // printing.
                    k1NJ.print = false;
                }
                k1s.Add(k1NJ);
            }
            // c1065NJ is null whenever Generate1065 was false. k1s holds one entry per member id,
            // in list order, each with its print flag already set.
            this.GenerateNJ(c1065NJ, k1s, ref os);
        }
    }
}
