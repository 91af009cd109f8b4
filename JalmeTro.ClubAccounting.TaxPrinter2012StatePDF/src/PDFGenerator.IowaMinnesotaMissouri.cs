/*
 * Stamps text and checkboxes onto PDF templates loaded from embedded resources to produce the IA,
 * MN and MO forms, writing each result into the caller's ByteArrayOutputStream. The IA form is
 * drawn by one method that takes field positions from a named location table. MN and MO each use a
 * chain of overloads: an int member is wrapped into a list, and the list version fetches the
 * club-level form and per-member records from ReportTaxPrinter2012, querying member IDs when none
 * are given. The MN records then go to an overload that draws them at fixed coordinates, and the
 * MO records to GenerateMO(form1065, K1s, ref os). Each generated document starts with a cover
 * page taken from its own template, and the IsDraftIA or IsDraftMN flag adds draft text to each
 * form page.
 */
using System;
using System.Collections;
using System.Data;
using com.lowagie.text;
using com.lowagie.text.pdf;
using java.io;

namespace JalmeTro.ClubAccounting.TaxPrinter2012StatePDF {
    public partial class PDFGenerator {
        #region IA-1065
        /// <summary>
        /// The output always starts with the cover page from irs_ia.pdf, so a null i1065 still
        /// yields a one-page document. Otherwise page 1 of IA1065.pdf is filled next, followed by
        /// one filled copy of page 2 for each partner.
        /// </summary>
        public void GenerateIA(ReportTaxPrinter2012.C1065IA i1065, ref ByteArrayOutputStream os) {
            PdfReader reader = new PdfReader(GetSByteFromResource(@"IRSForms.IA.IA1065.pdf"));
            PdfReader reader1 = new PdfReader(GetSByteFromResource(@"IRSForms.IA.irs_ia.pdf"));
            // The page size comes from the first template page, and the writer binds the document
            // to os, so everything drawn goes into the caller's stream.
            Document doc = new Document(reader.getPageSizeWithRotation(1));
            PdfWriter writer = PdfWriter.getInstance(doc, os);
            doc.open();
            PdfContentByte cb = writer.getDirectContent();

            doc.setPageSize(reader.getPageSizeWithRotation(1));
            // Imported pages act as reusable templates, so page2 can be stamped again for every
            // partner without reading the file again.
            PdfImportedPage page1 = writer.getImportedPage(reader, 1);
            PdfImportedPage page2 = writer.getImportedPage(reader, 2);
            PdfImportedPage page3 = writer.getImportedPage(reader1, 1);

            BaseFont bf_bold = BaseFont.createFont("Courier-Bold", BaseFont.CP1252, false);
            BaseFont bf_normal = BaseFont.createFont("Courier", BaseFont.CP1252, false);
            BaseFont bf_Helvetica_Bold = BaseFont.createFont("Helvetica-Bold", BaseFont.CP1252, false);

            // Each newPage starts a blank page, and the identity matrix (1,0,0,1,0,0) lays the
            // template over it unscaled at the origin, beneath any text drawn afterwards.
            doc.newPage();
            cb.addTemplate(page3, 1, 0, 0, 1, 0, 0);

            // Must run before any LocationX or LocationY call; keys starting "1065_" are used on
            // the form page and keys starting "k1_" on the partner pages.
            LoadLocations("ia");

            if (i1065 != null) {
                doc.newPage();
                cb.addTemplate(page1, 1, 0, 0, 1, 0, 0);
                // Every showTextAligned call on this page sits between beginText and endText, and
                // the draft text is written inside the same text block.
                cb.beginText();
                if (IsDraftIA)
                    ShowDraftText(ref cb);
                cb.setFontAndSize(bf_bold, 10);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CYVENO", LocationX("1065_CYVENO"), LocationY("1065_CYVENO"), 0);
                cb.setFontAndSize(bf_Helvetica_Bold, 8);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("1065_club_ein"), LocationY("1065_club_ein"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("1065_club_name"), LocationY("1065_club_name"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_address, LocationX("1065_club_address"), LocationY("1065_club_address"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_city + ", " + i1065.club_state + " " + i1065.club_zip, LocationX("1065_club_address2"), LocationY("1065_club_address2"), 0);

                // Amounts are rounded to two places and then formatted, so 1234.567 prints as
                // "1234.57"; right alignment makes each location the right edge of its field.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(i1065.line1, 2).ToString("0.00"), LocationX("1065_line1"), LocationY("1065_line1"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(i1065.line2, 2).ToString("0.00"), LocationX("1065_line2"), LocationY("1065_line2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(i1065.line4, 2).ToString("0.00"), LocationX("1065_line4"), LocationY("1065_line4"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(i1065.line5, 2).ToString("0.00"), LocationX("1065_line5"), LocationY("1065_line5"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(i1065.line7, 2).ToString("0.00"), LocationX("1065_line7"), LocationY("1065_line7"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(i1065.line8, 2).ToString("0.00"), LocationX("1065_line8"), LocationY("1065_line8"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(i1065.line9, 2).ToString("0.00"), LocationX("1065_line9"), LocationY("1065_line9"), 0);

                // The three prior-year incomes are left-aligned at their locations, unlike the
                // line amounts above.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, Math.Round(i1065.income_3y_ago, 2).ToString("0.00"), LocationX("1065_income_3y_ago"), LocationY("1065_income_3y_ago"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, Math.Round(i1065.income_2y_ago, 2).ToString("0.00"), LocationX("1065_income_2y_ago"), LocationY("1065_income_2y_ago"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, Math.Round(i1065.income_1y_ago, 2).ToString("0.00"), LocationX("1065_income_1y_ago"), LocationY("1065_income_1y_ago"), 0);

                // The phone field is rebuilt from its digits only, so "(515) 555-1234" becomes
                // "5155551234" and splits into "515", "555" and "1234". A part is filled only when
                // enough digits exist: "5551234" yields "555" and "123" with an empty third part,
                // and digits past the tenth are dropped.
                string work_phone = "";
                string phone1 = "";
                string phone2 = "";
                string phone3 = "";
                string phone_temp = i1065.contact_person_phone;
                foreach (char ch in phone_temp)
                    if (ch >= '0' && ch <= '9')
                        work_phone += ch;
                if (work_phone.Length >= 3)
                    phone1 = work_phone.Substring(0, 3);
                if (work_phone.Length >= 6)
                    phone2 = work_phone.Substring(3, 3);
                if (work_phone.Length >= 10)
                    phone3 = work_phone.Substring(6, 4);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, phone1, LocationX("1065_contact_person_phone1"), LocationY("1065_contact_person_phone1"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, phone2, LocationX("1065_contact_person_phone2"), LocationY("1065_contact_person_phone2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, phone3, LocationX("1065_contact_person_phone3"), LocationY("1065_contact_person_phone3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.contact_person, LocationX("1065_contact_person"), LocationY("1065_contact_person"), 0);
                // The business code, activity text and "bar" amount are constants, printed the
                // same for every club.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "525990", LocationX("1065_business_code"), LocationY("1065_business_code"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Investment", LocationX("1065_activity"), LocationY("1065_activity"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0.00", LocationX("1065_bar"), LocationY("1065_bar"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.num_of_partners.ToString("0"), LocationX("1065_num_of_partners"), LocationY("1065_num_of_partners"), 0);
                cb.endText();



                // Checkboxes are drawn after endText closes the text block. The single flags mark
                // their box only when true and leave it blank otherwise.
                if (i1065.partnership)
                    setCheckbox(cb, LocationX("1065_partnership"), LocationY("1065_partnership"));
                if (i1065.llc)
                    setCheckbox(cb, LocationX("1065_llc"), LocationY("1065_llc"));
                if (i1065.llp)
                    setCheckbox(cb, LocationX("1065_llp"), LocationY("1065_llp"));
                if (i1065.amended)
                    setCheckbox(cb, LocationX("1065_amended"), LocationY("1065_amended"));
                if (i1065.address_change)
                    setCheckbox(cb, LocationX("1065_address_change"), LocationY("1065_address_change"));
                // Each yes/no question marks exactly one of its two boxes, so the no box is
                // checked whenever the flag is false.
                if (i1065.income_within_iowa)
                    setCheckbox(cb, LocationX("1065_income_within_iowa_yes"), LocationY("1065_income_within_iowa_yes"));
                else
                    setCheckbox(cb, LocationX("1065_income_within_iowa_no"), LocationY("1065_income_within_iowa_no"));

                if (i1065.rent_within_iowa)
                    setCheckbox(cb, LocationX("1065_rent_within_iowa_yes"), LocationY("1065_rent_within_iowa_yes"));
                else
                    setCheckbox(cb, LocationX("1065_rent_within_iowa_no"), LocationY("1065_rent_within_iowa_no"));

                if (i1065.other_activity)
                    setCheckbox(cb, LocationX("1065_other_activity_yes"), LocationY("1065_other_activity_yes"));
                else
                    setCheckbox(cb, LocationX("1065_other_activity_no"), LocationY("1065_other_activity_no"));

                // The number of partner pages comes from getNumOfPartners(), not from the
                // num_of_partners value printed on the form page, and each partner adds one page.
                for (int i = 0; i < i1065.getNumOfPartners(); i++) {
                    ReportTaxPrinter2012.C1065record_IA k1 = i1065.getPartner(i);
                    doc.newPage();
                    cb.addTemplate(page2, 1, 0, 0, 1, 0, 0);
                    cb.beginText();
                    if (IsDraftIA)
                        ShowDraftText(ref cb);

                    cb.setFontAndSize(bf_bold, 10);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CYVENO", LocationX("k1_CYVENO"), LocationY("k1_CYVENO"), 0);
                    cb.setFontAndSize(bf_Helvetica_Bold, 9);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("k1_club_name"), LocationY("k1_club_name"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("k1_club_ein"), LocationY("k1_club_ein"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.name, LocationX("k1_name"), LocationY("k1_name"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), LocationX("k1_ssn"), LocationY("k1_ssn"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(k1.line5, 2).ToString("0.00"), LocationX("k1_line5"), LocationY("k1_line5"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(k1.line6, 2).ToString("0.00"), LocationX("k1_line6"), LocationY("k1_line6"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(k1.line8, 2).ToString("0.00"), LocationX("k1_line8"), LocationY("k1_line8"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(k1.line9, 2).ToString("0.00"), LocationX("k1_line9"), LocationY("k1_line9"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(k1.line10, 2).ToString("0.00"), LocationX("k1_line10"), LocationY("k1_line10"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(k1.line11, 2).ToString("0.00"), LocationX("k1_line11"), LocationY("k1_line11"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(k1.line5 + k1.line6 + k1.line8 + k1.line9 + k1.line10 + k1.line11, 2).ToString("0.00"), LocationX("k1_total_income"), LocationY("k1_total_income"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(k1.line13, 2).ToString("0.00"), LocationX("k1_line13"), LocationY("k1_line13"), 0);
                    // Total deduction is line13 alone, and the balance below is total income minus
                    // line13, so 150 and 30 give "120.00".
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(k1.line13, 2).ToString("0.00"), LocationX("k1_total_deduction"), LocationY("k1_total_deduction"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(k1.line5 + k1.line6 + k1.line8 + k1.line9 + k1.line10 + k1.line11 - k1.line13, 2).ToString("0.00"), LocationX("k1_balance"), LocationY("k1_balance"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(k1.line17, 2).ToString("0.00"), LocationX("k1_line17"), LocationY("k1_line17"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(k1.line18, 2).ToString("0.00"), LocationX("k1_line18"), LocationY("k1_line18"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(k1.line19, 2).ToString("0.00"), LocationX("k1_line19"), LocationY("k1_line19"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.address, LocationX("k1_address"), LocationY("k1_address"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.address2, LocationX("k1_address2"), LocationY("k1_address2"), 0);
                    // The percent is held as a fraction and scaled for display: 0.25 prints as
                    // "25.00".
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (k1.percent * 100).ToString("0.00"), LocationX("k1_ownership_percent"), LocationY("k1_ownership_percent"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0.00", LocationX("k1_bar"), LocationY("k1_bar"), 0);


                    cb.endText();

                    // The K1 amended box follows the club-level flag. The individual box is
                    // checked on every partner page, and resident and non-resident are mutually
                    // exclusive.
                    if (i1065.amended)
                        setCheckbox(cb, LocationX("k1_amended"), LocationY("k1_amended"));
                    setCheckbox(cb, LocationX("k1_individual"), LocationY("k1_individual"));
                    if (k1.resident)
                        setCheckbox(cb, LocationX("k1_resident"), LocationY("k1_resident"));
                    else
                        setCheckbox(cb, LocationX("k1_non_resident"), LocationY("k1_non_resident"));
                }
            }

            // Closing the document finishes writing the PDF into os; until then the stream does
            // not hold a complete file.
            doc.close();
        }
        #endregion




        #region Overloads
        /// <summary>
        /// A member of 0 leaves the list empty, which makes the list overload load every member in
        /// the K1 table when GenerateK1s is true. A nonzero member limits the K1s to that one
        /// member.
        /// </summary>
        public void GenerateMN(bool GenerateM3, bool GenerateK1s, int member, ref ByteArrayOutputStream os) {
            ArrayList members = new ArrayList();
            if (member != 0)
                members.Add(member);
            GenerateMN(GenerateM3, GenerateK1s, members, ref os);
        }
        #endregion Overloads

        #region MN-M3_K1
        /// <summary>
        /// The M3 data is fetched only when GenerateM3 is true; otherwise m3 stays null and the
        /// rendering overload skips the two M3 pages.
        /// </summary>
        public void GenerateMN(bool GenerateM3, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os) {
            ReportTaxPrinter2012 rep = new ReportTaxPrinter2012(club);
            ReportTaxPrinter2012.CM3MN m3 = GenerateM3 ? rep.getM3_MN() : null;

            // An empty list together with GenerateK1s loads every member ID stored for this club
            // in ICA_TAX12_MN_K1. The caller's list is filled in place, and it is cleared in place
            // when GenerateK1s is false, so the caller sees either change.
            if (GenerateK1s) {                 
                if (members.Count == 0) {
                    IDbCommand cmd = club.DB.Cmd("SELECT tmn2_member " +
                       "  FROM " + club.DB.Prefix + "ICA_TAX12_MN_K1 " +
                       "  WHERE tmn2_club = @club");
                    club.DB.Param(cmd, "@club", club.ID);

                    using (IDataReader reader = cmd.ExecuteReader()) {
                        while (reader.Read()) {
                            // The cast succeeds only if the column value comes back as a boxed
                            // Int32.
                            members.Add((int)reader["tmn2_member"]);
                        }
                    }               
                }
            } else
                members.Clear();

            // One record is fetched for each ID in list order, so the K1 pages come out in the
            // same order as the IDs.
            ArrayList K1s = new ArrayList();
            foreach (int id in members) {
                ReportTaxPrinter2012.CKPI_MN k1 = rep.getKPI_MN(id);
                K1s.Add(k1);
            }

            GenerateMN(m3, K1s, ref os);
        }

        /// <summary>
        /// Always draws the notice cover page first, then both M3 pages when iM3 is non-null, then
        /// two pages for each K1 record. Unlike IA, every field sits at fixed coordinates in points
        /// measured from the bottom-left corner, not in a location table.
        /// </summary>
        public void GenerateMN(ReportTaxPrinter2012.CM3MN iM3, ArrayList K1s, ref ByteArrayOutputStream os) {
            PdfReader reader = new PdfReader(GetSByteFromResource(@"IRSForms.MN.m3.pdf"));
            PdfReader reader1 = new PdfReader(GetSByteFromResource(@"IRSForms.MN.kpi.pdf"));
            PdfReader readerCover = new PdfReader(GetSByteFromResource(@"IRSForms.MN.irs_mn.pdf"));
            Document doc = new Document(reader.getPageSizeWithRotation(1));
            PdfWriter writer = PdfWriter.getInstance(doc, os);
            doc.open();
            PdfContentByte cb = writer.getDirectContent();

            doc.setPageSize(reader.getPageSizeWithRotation(1));
            PdfImportedPage page1_M3 = writer.getImportedPage(reader, 1);
            PdfImportedPage page2_M3 = writer.getImportedPage(reader, 2);
            PdfImportedPage page1_K1 = writer.getImportedPage(reader1, 1);
            PdfImportedPage page2_K1 = writer.getImportedPage(reader1, 2);
            PdfImportedPage page3_Notice = writer.getImportedPage(readerCover, 1);

            BaseFont bf_bold = BaseFont.createFont("Courier-Bold", BaseFont.CP1252, false);
            BaseFont bf_normal = BaseFont.createFont("Courier", BaseFont.CP1252, false);
            BaseFont bf_Helvetica_Bold = BaseFont.createFont("Helvetica-Bold", BaseFont.CP1252, false);

            doc.newPage();
            cb.addTemplate(page3_Notice, 1, 0, 0, 1, 0, 0);
            if (iM3 != null) {
                doc.newPage();
                cb.addTemplate(page1_M3, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftMN)
                    ShowDraftText(ref cb);
                cb.setFontAndSize(bf_bold, 8);
                // "#2001" is stamped at the same spot near the bottom of every MN form page.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "#2001", 290, 25, 0);
                cb.setFontAndSize(bf_Helvetica_Bold, 9);

                // h shifts the address rows upward by adding to their y values: 610 + 25 puts the
                // address at 635, and 585 + 25 puts the city line at 610.
                int h = 25;

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_name, 100, 680, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_address, 100, 610 + h, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_city, 100, 585 + h, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_state, 260, 585 + h, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_zip, 310, 585 + h, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.minn_id, 490, 680, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_ein, 370, 680, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.old_address, 370, 610 + h, 0);

                // The printed count is the number of K1 records actually passed in, placed beside
                // the stored num_of_partners value.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1s.Count + "", 455, 585 + h, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.num_of_partners + "", 500, 585 + h, 0);

                cb.endText();

                // The checkbox rows use the same h offset as the address text, so both move
                // together.
                if (iM3.c1_2)
                    setCheckbox(cb, 513, 570 + h);
                if (iM3.c1_3)
                    setCheckbox(cb, 468, 570 + h);
                if (iM3.c1_4)
                    setCheckbox(cb, 115, 570 + h);


                doc.newPage();
                cb.addTemplate(page2_M3, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftMN)
                    ShowDraftText(ref cb);
                cb.setFontAndSize(bf_bold, 8);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "#2001", 290, 25, 0);
                cb.setFontAndSize(bf_Helvetica_Bold, 9);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_name, 120, 765, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_ein, 430, 765, 0);

                cb.endText();

            }


            // Each element is cast to CKPI_MN as the loop runs, and any element of another type
            // throws InvalidCastException.
            foreach (ReportTaxPrinter2012.CKPI_MN k1 in K1s) {
                doc.newPage();
                cb.addTemplate(page1_K1, 1, 0, 0, 1, 0, 0);

                cb.beginText();
                if (IsDraftMN)
                    ShowDraftText(ref cb);
                cb.setFontAndSize(bf_bold, 8);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "#2001", 290, 25, 0);
                cb.setFontAndSize(bf_Helvetica_Bold, 9);

                // On K1 pages h is subtracted, so 647 - 24 places the SSN at 623 and 578 - 24
                // places the city line at 554.
                int h = 24;

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), 80, 647 - h, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.name, 80, 623 - h, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.address, 80, 601 - h, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.city, 80, 578 - h, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.state, 220, 578 - h, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.zip, 260, 578 - h, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_ein, 340, 647 - h, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_name, 340, 623 - h, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_address, 340, 601 - h, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_city, 340, 578 - h, 0);                
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_state, 475, 578 - h, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_zip, 525, 578 - h, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_minn_id, 490, 647 - h, 0);

                // Share is printed with two decimals as stored, without the ×100 scaling used for
                // the IA ownership percent.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, Math.Round(k1.share, 2).ToString("0.00"), 525, 557 - h, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, Math.Round(k1.line1, 2).ToString("0.00"), 400, 463, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, Math.Round(k1.line6, 2).ToString("0.00"), 400, 275, 0);

                cb.endText();

                // The box at x = 217 is checked on every K1. The amended box uses a fixed y of 659
                // that the h offset does not shift.
                setCheckbox(cb, 217, 563 - h);
                if (k1.amended)
                    setCheckbox(cb, 567, 659);

                // The second K1 page repeats the member and club identifiers at their own fixed
                // positions.
                doc.newPage();
                cb.addTemplate(page2_K1, 1, 0, 0, 1, 0, 0);

                cb.beginText();
                if (IsDraftMN)
                    ShowDraftText(ref cb);
                cb.setFontAndSize(bf_bold, 8);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "#2001", 290, 25, 0);
                cb.setFontAndSize(bf_Helvetica_Bold, 9);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.name, 50, 691, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_name, 50, 664, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), 400, 691, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_ein, 400, 664, 0);

                cb.endText();

            }

            // Closing writes the finished document into os; with no M3 and no K1s it holds only
            // the notice page.
            doc.close();
        }
        #endregion MN-M3_K1


        #region Overloads
        /// <summary>
        /// As with MN, a member of 0 leaves the list empty, so all members from the MO K1 table are
        /// used when GenerateK1s is true.
        /// </summary>
        public void GenerateMO(bool Generate1065, bool GenerateK1s, int member, ref ByteArrayOutputStream os) {
            ArrayList members = new ArrayList();
            if (member != 0)
                members.Add(member);
            GenerateMO(Generate1065, GenerateK1s, members, ref os);
        }
        #endregion Overloads

        #region MO-Form1065_K1
        /// <summary>
        /// form1065 is fetched only when Generate1065 is true and stays null otherwise.
        /// </summary>
        public void GenerateMO(bool Generate1065, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os) {
            ReportTaxPrinter2012 rep = new ReportTaxPrinter2012(club);
            ReportTaxPrinter2012.C1065MO form1065 = Generate1065 ? rep.get1065_MO() : null;

            // An empty list with GenerateK1s fills the caller's list in place from ICA_TAX12_MO_K1
            // for this club, and a false GenerateK1s clears it in place.
            if (GenerateK1s) {
                if (members.Count == 0) {
                    IDbCommand cmd = club.DB.Cmd("SELECT tmo2_member " +
                       "  FROM " + club.DB.Prefix + "ICA_TAX12_MO_K1 " +
                       "  WHERE tmo2_club = @club");
                    club.DB.Param(cmd, "@club", club.ID);

                    using (IDataReader reader = cmd.ExecuteReader()) {
                        while (reader.Read()) {
                            members.Add((int)reader["tmo2_member"]);
                        }
                    }
                }
            }
            else
                members.Clear();

            // One MO record is built per ID in list order, and these records are passed with
            // form1065 to the overload that renders them.
            ArrayList K1s = new ArrayList();
            foreach (int id in members) {
                ReportTaxPrinter2012.CNRP_MO k1 = rep.getK1_MO(id);
                K1s.Add(k1);
            }

            GenerateMO(form1065, K1s, ref os);
        }
        #endregion MO-Form1065_K1
    }
}
