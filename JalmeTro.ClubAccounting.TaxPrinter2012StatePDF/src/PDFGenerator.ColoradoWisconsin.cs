/*
 * Builds a Colorado partnership return as a PDF by stamping values from a form-106 data object
 * onto pages imported from PDF templates loaded as resources, and turns Wisconsin member
 * selections into K1 objects. GenerateCO writes everything into the caller's stream in a fixed
 * page order: the single page of the second template, then page 1 with header fields and
 * checkboxes, one or more partner attachment pages holding 16 rows each, page 3, and, when f1_8 is
 * nonzero, one generated information page per partner. Field positions come from the table that
 * LoadLocations("co") fills, so it runs before any oneField, LocationY or setCheckbox call. Text
 * is written between beginText and endText, and the code keeps every setCheckbox call outside
 * those blocks. The two GenerateWI overloads resolve the requested members into K1 objects and
 * hand them, with an optional 1065 object, to a third overload.
 */
using System;

using System.Data;

using JalmeTro.ClubAccounting;

using com.lowagie.text;
using com.lowagie.text.pdf;

namespace JalmeTro.ClubAccounting.TaxPrinter2012StatePDF
{
    public partial class PDFGenerator
    {
        /// <summary>
        /// When i106 is null, only the page from the second template is written before the document
        /// is closed, so the caller still gets a valid one-page PDF.
        /// </summary>
        public void GenerateCO(ReportTaxPrinter2012.C106CO i106, ref java.io.ByteArrayOutputStream os)
        {
            // Must run first: every field name used below is looked up in the location table this
            // call loads.
            LoadLocations("co");

            // The first template supplies three pages (main form, partner attachment, page 3), and
            // the second supplies one page.
            PdfReader reader = new PdfReader(GetSByteFromResource(@"IRSForms.CO.f106.pdf"));
            PdfReader r1 = new PdfReader(GetSByteFromResource(@"IRSForms.CO.irs_co.pdf"));

            // The document takes its size from page 1 of the main template, and setPageSize below
            // repeats that size so every new page matches the imported pages.
            Document doc = new Document(reader.getPageSizeWithRotation(1));

            PdfWriter w = PdfWriter.getInstance(doc, os);

            doc.open();

            PdfContentByte cb = w.getDirectContent();

            doc.setPageSize(reader.getPageSizeWithRotation(1));

            PdfImportedPage pageIrs = w.getImportedPage(reader, 1);
            PdfImportedPage pageIrs1 = w.getImportedPage(reader, 2);
            PdfImportedPage pageIrs2 = w.getImportedPage(reader, 3);

            PdfImportedPage pageExt = w.getImportedPage(r1, 1);

            // Courier-Bold is used only for the fixed number in the top field of each page, and
            // Helvetica-Bold for all data fields.
            BaseFont bfcb = BaseFont.createFont("Courier-Bold", BaseFont.CP1252, false);
            BaseFont bfc = BaseFont.createFont("Courier", BaseFont.CP1252, false);
            BaseFont bfhb = BaseFont.createFont("Helvetica-Bold", BaseFont.CP1252, false);


            // This page is written whether or not i106 is null.
            doc.newPage();
            cb.addTemplate(pageExt, 1, 0, 0, 1, 0, 0);

            if (i106 != null)
            {
                doc.newPage();
                cb.addTemplate(pageIrs, 1, 0, 0, 1, 0, 0);

                cb.beginText();

                if (IsDraftCO)
                    ShowDraftText(ref cb);

                oneField(ref cb, "1248", "cyveno_num", bfcb, 10, Element.ALIGN_LEFT);

                oneField(ref cb, i106.club_ein, "club_ein", bfhb, 8, Element.ALIGN_LEFT);
                oneField(ref cb, i106.colorado_id, "colorado_id", bfhb, 8, Element.ALIGN_LEFT);
                oneField(ref cb, i106.club_name, "club_name", bfhb, 8, Element.ALIGN_LEFT);
                oneField(ref cb, i106.club_address, "club_address", bfhb, 8, Element.ALIGN_LEFT);
                oneField(ref cb, i106.club_city, "club_city", bfhb, 8, Element.ALIGN_LEFT);
                oneField(ref cb, i106.club_state, "club_state", bfhb, 8, Element.ALIGN_LEFT);
                oneField(ref cb, i106.club_zip, "club_zip", bfhb, 8, Element.ALIGN_LEFT);

                oneField(ref cb, i106.date_started, "date_started", bfhb, 8, Element.ALIGN_LEFT);
                oneField(ref cb, "Finance", "finance", bfhb, 8, Element.ALIGN_LEFT);

                oneField(ref cb, "0", "zero1", bfhb, 8, Element.ALIGN_LEFT);
                oneField(ref cb, "0", "zero2", bfhb, 8, Element.ALIGN_LEFT);

                // Concatenating with an empty string turns the integer partner count into text.
                oneField(ref cb, "" + i106.getNumOfPartners(), "num_of_partners", bfhb, 8, Element.ALIGN_LEFT);

                // Amount fields are printed as integer parts and right-aligned so the digits line
                // up against the right edge of each box.
                oneField(ref cb, CUtils.getIntPart(i106.f1_2, false), "f1_2", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, CUtils.getIntPart(i106.f1_3, false), "f1_3", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, CUtils.getIntPart(i106.f1_4, false), "f1_4", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, CUtils.getIntPart(i106.f1_5, false), "f1_5", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, CUtils.getIntPart(i106.f1_6, false), "f1_6", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, CUtils.getIntPart(i106.f1_7, false), "f1_7", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, CUtils.getIntPart(i106.f1_8, false), "f1_8", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f1_9", bfhb, 8, Element.ALIGN_RIGHT);

                // Set if any partner's second address line, uppercased, contains neither " CO "
                // nor " COLORADO " with a space on both sides. So "DENVER CO 80202" counts as
                // Colorado, while a line ending in ", CO" with nothing after it does not. A null
                // address2 throws on ToUpper.
                bool foreign_partners = false;
                for (int i = 0; i < i106.getNumOfPartners(); i++)
                {
                    ReportTaxPrinter2012.C106record_CO partner = i106.getPartner(i);
                    if (!partner.address2.ToUpper().Contains(" CO ") && !partner.address2.ToUpper().Contains(" COLORADO "))
                    {
                        foreign_partners = true;
                    }
                }

                // With no out-of-state partners, these four fields stay blank rather than showing
                // zero.
                if (foreign_partners)
                {
                    oneField(ref cb, "0", "f1_10", bfhb, 8, Element.ALIGN_RIGHT);
                    oneField(ref cb, "0", "f1_11", bfhb, 8, Element.ALIGN_RIGHT);
                    oneField(ref cb, "0", "f1_15", bfhb, 8, Element.ALIGN_RIGHT);
                    oneField(ref cb, "0", "f1_16", bfhb, 8, Element.ALIGN_RIGHT);
                }

                // The text block is closed before the checkboxes are drawn.
                cb.endText();

                // The partnership and part 4 boxes are ticked on every return; the other three
                // follow the flags on i106.
                setCheckbox(cb, "c_partnership");

                if (i106.chb_final)
                    setCheckbox(cb, "c_final");

                if (i106.chb_amended)
                    setCheckbox(cb, "c_amended");

                if (i106.chb_adj)
                    setCheckbox(cb, "c_adj");

                setCheckbox(cb, "c_part4");

                doc.newPage();
                cb.addTemplate(pageIrs1, 1, 0, 0, 1, 0, 0);

                cb.beginText();

                // The attachment page repeats the number field, club name and EIN, and the
                // page-break branch below writes them again on each continuation page.
                oneField(ref cb, "1248", "att_cyveno_num", bfcb, 10, Element.ALIGN_LEFT);

                oneField(ref cb, i106.club_name, "att_club_name", bfhb, 9, Element.ALIGN_LEFT);
                oneField(ref cb, i106.club_ein, "att_club_ein", bfhb, 9, Element.ALIGN_LEFT);


                // Counts rows on the current attachment page. When it reaches 16, a fresh copy of
                // the attachment page is started. For example, 20 partners give rows 0 to 15 on
                // the first copy and rows 0 to 3 on the second.
                int index = 0; // for new page logic
                for (int i = 0; i < i106.getNumOfPartners(); i++)
                {
                    ReportTaxPrinter2012.C106record_CO partner = i106.getPartner(i);

                    if (index == 16)
                    {
                        index = 0;
                        cb.endText();
                        doc.newPage();
                        cb.addTemplate(pageIrs1, 1, 0, 0, 1, 0, 0);

                        cb.beginText();

                        oneField(ref cb, "1248", "att_cyveno_num", bfcb, 10, Element.ALIGN_LEFT);

                        oneField(ref cb, i106.club_name, "att_club_name", bfhb, 9, Element.ALIGN_LEFT);
                        oneField(ref cb, i106.club_ein, "att_club_ein", bfhb, 9, Element.ALIGN_LEFT);
                    }

                    // Vertical offset for this row, passed to every field and checkbox in the row.
                    // The cast truncates toward zero, so row 3 with a spacing of 30.5 gives 91.
                    int shift = (int)(index * LocationY("att_shift"));

                    oneField(ref cb, partner.name, "att_rec_name", bfhb, 9, Element.ALIGN_LEFT, shift);
                    oneField(ref cb, partner.address1, "att_rec_address1", bfhb, 9, Element.ALIGN_LEFT, shift);
                    oneField(ref cb, partner.address2, "att_rec_address2", bfhb, 9, Element.ALIGN_LEFT, shift);
                    oneField(ref cb, CUtils.formatSSN(partner.ssn), "att_rec_ssn", bfhb, 9, Element.ALIGN_LEFT, shift);
                    // The percent is rounded to three places and then formatted to two, so 33.3333
                    // becomes 33.333 and then prints as "33.33".
                    oneField(ref cb, Math.Round(partner.percent, 3).ToString("0.00"), "att_rec_percent", bfhb, 9, Element.ALIGN_RIGHT, shift);

                    // The text block is closed for each partner so the composite checkbox can be
                    // drawn, and reopened afterwards. That leaves exactly one open block for the
                    // endText after the loop, even when there are no partners.
                    cb.endText();

                    // Same out-of-state test as the earlier scan: a partner whose address2 lacks "
                    // CO " and " COLORADO " gets the composite box ticked on its row.
                    if (!partner.address2.ToUpper().Contains(" CO ") && !partner.address2.ToUpper().Contains(" COLORADO "))
                    {
                        setCheckbox(cb, "att_rec_composite", shift);
                    }

                    cb.beginText();
                    index++;
                }
                cb.endText();

                doc.newPage();
                cb.addTemplate(pageIrs2, 1, 0, 0, 1, 0, 0);

                cb.beginText();

                oneField(ref cb, "1248", "p3_cyveno_num", bfcb, 10, Element.ALIGN_LEFT);

                // Page 3 repeats f1_8 as its first amount and fills most remaining lines with
                // literal zeros.
                oneField(ref cb, CUtils.getIntPart(i106.f1_8, false), "f3_1", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_11", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_16", bfhb, 8, Element.ALIGN_RIGHT);

                oneField(ref cb, "0", "f3_2_1", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_2_2", bfhb, 8, Element.ALIGN_RIGHT);

                oneField(ref cb, "0", "f3_3_1", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_3_2", bfhb, 8, Element.ALIGN_RIGHT);

                oneField(ref cb, "0", "f3_4_1", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_4_2", bfhb, 8, Element.ALIGN_RIGHT);

                oneField(ref cb, "0", "f3_5_1", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_5_2", bfhb, 8, Element.ALIGN_RIGHT);

                oneField(ref cb, "0", "f3_6_1", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_6_2", bfhb, 8, Element.ALIGN_RIGHT);

                oneField(ref cb, "0", "f3_7_1", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_7_2", bfhb, 8, Element.ALIGN_RIGHT);

                oneField(ref cb, "0", "f3_8_1", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_8_2", bfhb, 8, Element.ALIGN_RIGHT);

                oneField(ref cb, "0", "f3_9_1", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_9_2", bfhb, 8, Element.ALIGN_RIGHT);

                oneField(ref cb, "0", "f3_10_1", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_10_2", bfhb, 8, Element.ALIGN_RIGHT);

                oneField(ref cb, "0", "f3_12_a", bfhb, 8, Element.ALIGN_RIGHT);
                // These amounts pass an extra true argument to getIntPart, unlike the page 1
                // amounts.
                oneField(ref cb, CUtils.getIntPart(i106.f3_12_b, false, true), "f3_12_b", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, CUtils.getIntPart(i106.f3_12_c, false, true), "f3_12_c", bfhb, 8, Element.ALIGN_RIGHT);

                oneField(ref cb, "0", "f3_12_d", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_12_e", bfhb, 8, Element.ALIGN_RIGHT);

                oneField(ref cb, CUtils.getIntPart(i106.f3_12_f, false, true), "f3_12_f", bfhb, 8, Element.ALIGN_RIGHT);

                oneField(ref cb, CUtils.getIntPart(i106.f3_13, false, true), "f3_13", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_14", bfhb, 8, Element.ALIGN_RIGHT);

                oneField(ref cb, "0", "f3_15_a", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_15_b", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_15_c", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_15_d", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_15_e", bfhb, 8, Element.ALIGN_RIGHT);
                oneField(ref cb, "0", "f3_15_f", bfhb, 8, Element.ALIGN_RIGHT);

                cb.endText();

                // Per-partner information pages are produced only when f1_8 is nonzero. Each page
                // is drawn on a blank page at fixed coordinates, with no template.
                if (i106.f1_8 != 0)
                {
                    for (int i = 0; i < i106.getNumOfPartners(); i++)
                    {
                        ReportTaxPrinter2012.C106record_CO partner = i106.getPartner(i);
                        doc.newPage();

                        cb.beginText();

                        //page text
                        cb.setFontAndSize(bfhb, 12);
                        cb.showTextAligned(Element.ALIGN_LEFT, @"Additional Information for Use in Preparing 2012 CO Form 104", 50, 750, 0);
                        cb.setFontAndSize(bfhb, 9);

                        cb.showTextAligned(Element.ALIGN_LEFT, @"CLUB NAME : " + i106.club_name, 50, 730, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, @"CLUB ADDRESS : " + i106.club_address + " " + i106.club_city + " " + i106.club_state + " " + i106.club_zip, 50, 710, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, @"CLUB TAX ID : " + i106.club_ein, 50, 690, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, @"TAX YEAR : 2012", 50, 670, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, @"TAX FORM : 106", 50, 650, 0);

                        cb.showTextAligned(Element.ALIGN_LEFT, @"PARTNER NAME: " + partner.name, 50, 580, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, @"PARTNER ADDRESS: " + partner.address1 + " " + partner.address2, 50, 560, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, @"PARTNER SSN: " + CUtils.formatSSN(partner.ssn), 50, 540, 0);

                        // Each amount is the partner's percentage share of the club total, rounded
                        // to cents. For example, 25 percent of a 1000 total gives 250.00.
                        cb.showTextAligned(Element.ALIGN_LEFT, "Municipal interest from sources outside of Colorado (report on Form 104, line 3): " + Math.Round(((partner.percent * i106.f1_3) / 100), 2).ToString("0.00"), 50, 520, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, "US government interest (report on Form 104, line 6): " + Math.Round(((partner.percent * i106.f1_6) / 100), 2).ToString("0.00"), 50, 500, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, "Colorado source capital gain (report on Form 104, line 9): " + Math.Round(((partner.percent * i106.ex_colorado_gain) / 100), 2).ToString("0.00"), 50, 480, 0);

                        cb.endText();
                    }
                }
            }

            // Closing the document finishes writing the PDF into os, on both the null and non-null
            // paths.
            doc.close();
        }

        /// <summary>
        /// A member of 0 leaves the list empty, which makes the list-based overload load every
        /// member from the database when either flag is set.
        /// </summary>
        public void GenerateWI(bool Generate1065, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)
        {
            System.Collections.ArrayList members = new System.Collections.ArrayList();

            if (member != 0)
            {
                members.Add(member);
            }

            GenerateWI(Generate1065, GenerateK1s, members, ref os);
        }

        public void GenerateWI(bool Generate1065, bool GenerateK1s, System.Collections.ArrayList members, ref java.io.ByteArrayOutputStream os)
        {
            // Every K1 object and the optional 1065 object come from this one report instance for
            // the current club.
            ReportTaxPrinter2012 tp12 = new ReportTaxPrinter2012(club);

            // The 1065 object is built only when requested; otherwise null is passed on.
            ReportTaxPrinter2012.C1065WI i1065 = (Generate1065) ? tp12.get1065_WI() : null;

            System.Data.IDbCommand cmd;

            if (GenerateK1s || Generate1065)
            {
                // An empty list with either flag set is filled with every member that has a
                // Wisconsin K1 row for this club. The rows are added to the caller's own
                // ArrayList, so the caller sees them afterwards.
                if (members.Count == 0)
                {
                    cmd = club.DB.Cmd("select twi2_member " +
                    "  from " + club.DB.Prefix + "ICA_TAX12_WI_K1 " +
                    "  where twi2_club = @club");
                    club.DB.Param(cmd, "@club", club.ID);

                    using (System.Data.IDataReader rd = cmd.ExecuteReader())
                        while (rd.Read())
                        {
                            members.Add((int)rd["twi2_member"]);
                        }
                }
            }
            else
            {
                // With neither flag set, the caller's list is emptied, so no K1 objects are built
                // and only the null 1065 object is passed on.
                members.Clear();
            }
            System.Collections.ArrayList K1s = new System.Collections.ArrayList();

            ReportTaxPrinter2012.CK1_WI k;
            // Each element is unboxed to int, so the list must hold only int values.
            foreach (int ID in members)
            {
                k = tp12.getK1_WI(ID);
                // When only the 1065 is wanted, K1 objects are still built and passed on, but
                // marked not to print.
                if (!GenerateK1s)
                {
                    k.print = false;
                }
                K1s.Add(k);
            }
            // The resolved 1065 object, which may be null, and the K1 list go to the overload that
            // takes them directly.
            GenerateWI(i1065, K1s, ref os);

        }
    }
}
