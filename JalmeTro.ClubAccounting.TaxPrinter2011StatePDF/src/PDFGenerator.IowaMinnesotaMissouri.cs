/*
 * Builds Iowa, Minnesota and Missouri state tax filings as PDFs by stamping data onto template
 * pages loaded from embedded resources. Each PDF starts with a state cover page, then a return
 * page (or pages) and one K-1 style page group per partner. The Iowa method takes a ready report
 * object and finds field positions through LocationX/LocationY keys. The Minnesota code uses fixed
 * coordinates. The Minnesota and Missouri overloads work in a chain: a single member id is wrapped
 * in a list, the list is filled from the database when empty, each id is turned into a report
 * record, and the records go to the overload that writes the PDF.
 */
using System;
using JalmeTro.Util;
using JalmeTro.ClubAccounting;
using System.Data;
using System.Collections;

using com.lowagie.text;
using com.lowagie.text.pdf;

namespace JalmeTro.ClubAccounting.TaxPrinter2011StatePDF
{
    public partial class PDFGenerator
    {
        /// <summary>
        /// Writes the Iowa partnership return and one K-1 page per partner into os. The cover page
        /// is written even when i1065 is null, so a null return still produces a one-page document.
        /// </summary>
        public void GenerateIA(ReportTaxPrinter2011.C1065IA i1065, ref java.io.ByteArrayOutputStream os)
        {
            // The first template supplies the return (page 1) and the partner page (page 2); the
            // second supplies only the cover page.
            PdfReader reader = new PdfReader(GetSByteFromResource("IRSForms.IA.IA1065.pdf"));
            PdfReader reader2 = new PdfReader(GetSByteFromResource("IRSForms.IA.irs_ia.pdf"));

            // The document starts at the size of the return's first page, and every page below is
            // drawn over a template taken from the same readers.
            Document document = new Document(reader.getPageSizeWithRotation(1));
            java.io.OutputStream outputStream = os;
            PdfWriter writer = PdfWriter.getInstance(document, outputStream);

            document.open();
            PdfContentByte cb = writer.getDirectContent();

            // Setting the size again after open fixes the size used by the pages that newPage
            // creates from here on.
            document.setPageSize(reader.getPageSizeWithRotation(1));

            PdfImportedPage page1 = writer.getImportedPage(reader, 1);
            PdfImportedPage page22 = writer.getImportedPage(reader, 2);
            PdfImportedPage page_header = writer.getImportedPage(reader2, 1);

            // Courier bold is used for the fixed marker text and Helvetica bold for all filled-in
            // values.
            BaseFont bf_bold = BaseFont.createFont(BaseFont.COURIER_BOLD, BaseFont.CP1252, false);
            BaseFont bf_normal = BaseFont.createFont(BaseFont.COURIER, BaseFont.CP1252, false);
            BaseFont bf_name = BaseFont.createFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, false);

            document.newPage();
            // The matrix 1,0,0,1,0,0 is the identity transform, so each template is drawn unscaled
            // at the page origin.
            cb.addTemplate(page_header, 1, 0, 0, 1, 0, 0);
            // Runs before the first LocationX/LocationY lookup; all later keys carry the 1065_ or
            // k1_ prefix.
            LoadLocations("ia");

            if (i1065 != null)
            {
                document.newPage();
                cb.addTemplate(page1, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                // The draft marker is drawn inside the open text block, before the field font is
                // set.
                if (IsDraftIA)
                    ShowDraftText(ref cb);
                cb.setFontAndSize(bf_bold, 10);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CYVENO", LocationX("1065_CYVENO"), LocationY("1065_CYVENO"), 0);
                cb.setFontAndSize(bf_name, 8);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("1065_club_ein"), LocationY("1065_club_ein"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("1065_club_name"), LocationY("1065_club_name"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_address, LocationX("1065_club_address"), LocationY("1065_club_address"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_city + ", " + i1065.club_state + " " + i1065.club_zip, LocationX("1065_club_address2"), LocationY("1065_club_address2"), 0);
                // Money lines are right-aligned so the decimal points line up; Math.Round to 2
                // places followed by "0.00" turns 1234.5 into "1234.50".
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(i1065.line1, 2).ToString("0.00"), LocationX("1065_line1"), LocationY("1065_line1"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (Math.Round(i1065.line2, 2)).ToString("0.00"), LocationX("1065_line2"), LocationY("1065_line2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (Math.Round(i1065.line4, 2)).ToString("0.00"), LocationX("1065_line4"), LocationY("1065_line4"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (Math.Round(i1065.line5, 2)).ToString("0.00"), LocationX("1065_line5"), LocationY("1065_line5"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (Math.Round(i1065.line7, 2)).ToString("0.00"), LocationX("1065_line7"), LocationY("1065_line7"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (Math.Round(i1065.line8, 2)).ToString("0.00"), LocationX("1065_line8"), LocationY("1065_line8"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (Math.Round(i1065.line9, 2)).ToString("0.00"), LocationX("1065_line9"), LocationY("1065_line9"), 0);
                // The three prior-year income figures are left-aligned, unlike the numbered lines
                // above.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (Math.Round(i1065.income_3y_ago, 2)).ToString("0.00"), LocationX("1065_income_3y_ago"), LocationY("1065_income_3y_ago"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (Math.Round(i1065.income_2y_ago, 2)).ToString("0.00"), LocationX("1065_income_2y_ago"), LocationY("1065_income_2y_ago"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (Math.Round(i1065.income_1y_ago, 2)).ToString("0.00"), LocationX("1065_income_1y_ago"), LocationY("1065_income_1y_ago"), 0);
                // Removes every non-digit from the phone number, so "(515) 555-1234" becomes
                // "5155551234".
                String tmp = "";

                foreach (char ch in i1065.contact_person_phone)
                {
                    if (ch >= '0' && ch <= '9')
                        tmp = tmp + ch;
                }

                String phone_area = "";
                String phone_part1 = "";
                String phone_part2 = "";
                // Splits the digits into 3, 3 and 4 characters, and each part is filled only when
                // enough digits exist. With "5155551234" the parts are "515", "555" and "1234".
                // With 7 digits, "5551234", the parts are "555", "123" and an empty last part,
                // because the length is not above 9.
                if (tmp.Length > 2)
                    phone_area = tmp.Substring(0, 3);
                if (tmp.Length > 5)
                    phone_part1 = tmp.Substring(3, 3);
                if (tmp.Length > 9)
                    phone_part2 = tmp.Substring(6, 4);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, phone_area, LocationX("1065_contact_person_phone1"), LocationY("1065_contact_person_phone1"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, phone_part1, LocationX("1065_contact_person_phone2"), LocationY("1065_contact_person_phone2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, phone_part2, LocationX("1065_contact_person_phone3"), LocationY("1065_contact_person_phone3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.contact_person, LocationX("1065_contact_person"), LocationY("1065_contact_person"), 0);
                // The business code, the activity text and the "0.00" value are the same for every
                // club.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "525990", LocationX("1065_business_code"), LocationY("1065_business_code"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Investment", LocationX("1065_activity"), LocationY("1065_activity"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0.00", LocationX("1065_bar"), LocationY("1065_bar"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.num_of_partners.ToString("0"), LocationX("1065_num_of_partners"), LocationY("1065_num_of_partners"), 0);
                // The text block is closed before any checkbox is drawn, and each later page
                // repeats this order.
                cb.endText();

                if (i1065.partnership == true)
                    setCheckbox(cb, LocationX("1065_partnership"), LocationY("1065_partnership"));
                if (i1065.llc == true)
                    setCheckbox(cb, LocationX("1065_llc"), LocationY("1065_llc"));
                if (i1065.llp == true)
                    setCheckbox(cb, LocationX("1065_llp"), LocationY("1065_llp"));
                if (i1065.amended == true)
                    setCheckbox(cb, LocationX("1065_amended"), LocationY("1065_amended"));
                if (i1065.address_change == true)
                    setCheckbox(cb, LocationX("1065_address_change"), LocationY("1065_address_change"));
                // Each yes/no question always gets exactly one mark, unlike the entity-type boxes
                // above, which stay empty when false.
                if (i1065.income_within_iowa == true)
                    setCheckbox(cb, LocationX("1065_income_within_iowa_yes"), LocationY("1065_income_within_iowa_yes"));
                else
                    setCheckbox(cb, LocationX("1065_income_within_iowa_no"), LocationY("1065_income_within_iowa_no"));
                if (i1065.rent_within_iowa == true)
                    setCheckbox(cb, LocationX("1065_rent_within_iowa_yes"), LocationY("1065_rent_within_iowa_yes"));
                else
                    setCheckbox(cb, LocationX("1065_rent_within_iowa_no"), LocationY("1065_rent_within_iowa_no"));
                if (i1065.other_activity == true)
                    setCheckbox(cb, LocationX("1065_other_activity_yes"), LocationY("1065_other_activity_yes"));
                else
                    setCheckbox(cb, LocationX("1065_other_activity_no"), LocationY("1065_other_activity_no"));

                // Partners are read by index up to getNumOfPartners, and each one gets its own
                // page drawn over template page 2.
                for (int i = 0; i < i1065.getNumOfPartners(); i++)
                {
                    ReportTaxPrinter2011.C1065record_IA partner = i1065.getPartner(i);

                    document.newPage();
                    cb.addTemplate(page22, 1, 0, 0, 1, 0, 0);
                    cb.beginText();
                    if (IsDraftIA)
                        ShowDraftText(ref cb);
                    cb.setFontAndSize(bf_bold, 10);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CYVENO", LocationX("k1_CYVENO"), LocationY("k1_CYVENO"), 0);
                    cb.setFontAndSize(bf_name, 9);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("k1_club_name"), LocationY("k1_club_name"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("k1_club_ein"), LocationY("k1_club_ein"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.name, LocationX("k1_name"), LocationY("k1_name"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(partner.ssn), LocationX("k1_ssn"), LocationY("k1_ssn"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(partner.line5, 2).ToString("0.00"), LocationX("k1_line5"), LocationY("k1_line5"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(partner.line6, 2).ToString("0.00"), LocationX("k1_line6"), LocationY("k1_line6"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(partner.line8, 2).ToString("0.00"), LocationX("k1_line8"), LocationY("k1_line8"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(partner.line9, 2).ToString("0.00"), LocationX("k1_line9"), LocationY("k1_line9"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(partner.line10, 2).ToString("0.00"), LocationX("k1_line10"), LocationY("k1_line10"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(partner.line11, 2).ToString("0.00"), LocationX("k1_line11"), LocationY("k1_line11"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round((partner.line5 + partner.line6 + partner.line8 + partner.line9 + partner.line10 + partner.line11), 2).ToString("0.00"), LocationX("k1_total_income"), LocationY("k1_total_income"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(partner.line13, 2).ToString("0.00"), LocationX("k1_line13"), LocationY("k1_line13"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(partner.line13, 2).ToString("0.00"), LocationX("k1_total_deduction"), LocationY("k1_total_deduction"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round((partner.line5 + partner.line6 + partner.line8 + partner.line9 + partner.line10 + partner.line11 - partner.line13), 2).ToString("0.00"), LocationX("k1_balance"), LocationY("k1_balance"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(partner.line17, 2).ToString("0.00"), LocationX("k1_line17"), LocationY("k1_line17"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(partner.line18, 2).ToString("0.00"), LocationX("k1_line18"), LocationY("k1_line18"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(partner.line19, 2).ToString("0.00"), LocationX("k1_line19"), LocationY("k1_line19"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.address, LocationX("k1_address"), LocationY("k1_address"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.address2, LocationX("k1_address2"), LocationY("k1_address2"), 0);
                    // The percent is stored as a fraction and shown times 100, so 0.125 prints as
                    // "12.50" through the "0.00" format.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (partner.percent * 100).ToString("0.00"), LocationX("k1_ownership_percent"), LocationY("k1_ownership_percent"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0.00", LocationX("k1_bar"), LocationY("k1_bar"), 0);
                    cb.endText();

                    // The amended mark on each partner page follows the return-level flag, not a
                    // per-partner one.
                    if (i1065.amended == true)
                        setCheckbox(cb, LocationX("k1_amended"), LocationY("k1_amended"));
                    // The individual box is checked for every partner with no condition.
                    setCheckbox(cb, LocationX("k1_individual"), LocationY("k1_individual"));
                    // Exactly one of resident and non-resident is marked for each partner.
                    if (partner.resident == true)
                        setCheckbox(cb, LocationX("k1_resident"), LocationY("k1_resident"));
                    else
                        setCheckbox(cb, LocationX("k1_non_resident"), LocationY("k1_non_resident"));
                }
            }
            // Closing the document completes the PDF written into os.
            document.close();
        }


        /// <summary>
        /// Wraps a single member id in a list. A member of 0 leaves the list empty, which the next
        /// overload reads as "all members" when K-1s are requested.
        /// </summary>
        public void GenerateMN(bool GenerateM3, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)
        {
            ArrayList members = new ArrayList();
            if (member != 0)
                members.Add(member);

            GenerateMN(GenerateM3, GenerateK1s, members, ref os);
        }

        /// <summary>
        /// The members list passed in is changed in place: it is filled from the database when
        /// empty, or cleared when no K-1s are wanted.
        /// </summary>
        public void GenerateMN(bool GenerateM3, bool GenerateK1s, ArrayList members, ref java.io.ByteArrayOutputStream os)
        {
            ReportTaxPrinter2011 report = new ReportTaxPrinter2011(club);
            // When the return is not wanted, m3mn stays null and the writer skips the return
            // pages.
            ReportTaxPrinter2011.CM3MN m3mn = GenerateM3 ? report.getM3_MN() : null;

            // Requesting K-1s with an empty list loads every K-1 member of this club; not
            // requesting them empties the list, so no partner pages are made.
            if (GenerateK1s)
            {
                if (members.Count == 0)
                {
                    // The table name takes the database prefix, and the club id is bound as the
                    // @club parameter.
                    IDbCommand cmd = club.DB.Cmd("select tmn2_member"
                        + "   from " + club.DB.Prefix + "ICA_TAX11_MN_K1"
                        + "   where tmn2_club = @club");
                    club.DB.Param(cmd, "@club", club.ID);
                    // The cast unboxes the column value, so it must come back as a 32-bit integer.
                    using (IDataReader dr = cmd.ExecuteReader())
                        while (dr.Read())
                            members.Add((int)dr["tmn2_member"]);
                }
            }
            else
                members.Clear();

            {
                // One report object serves all lookups, and the records keep the order of the
                // members list.
                ArrayList kpimns = new ArrayList();
                foreach (int id in members)
                {
                    ReportTaxPrinter2011.CKPI_MN k1 = report.getKPI_MN(id);
                    kpimns.Add(k1);
                }

                // Hands off to the overload that writes the PDF.
                GenerateMN(m3mn, kpimns, ref os);
            }

        }

        /// <summary>
        /// Writes the Minnesota cover page, the two return pages when iM3 is not null, and two
        /// pages for each K-1 record. All positions are fixed coordinates in PDF points measured
        /// from the bottom-left corner.
        /// </summary>
        public void GenerateMN(ReportTaxPrinter2011.CM3MN iM3, ArrayList K1s, ref java.io.ByteArrayOutputStream os)
        {
            // The return and K-1 templates each supply two pages, and the header template supplies
            // one.
            PdfReader readerM3 = new PdfReader(GetSByteFromResource("IRSForms.MN.m3.pdf"));
            PdfReader readerK1 = new PdfReader(GetSByteFromResource("IRSForms.MN.kpi.pdf"));
            PdfReader readerHeader = new PdfReader(GetSByteFromResource("IRSForms.MN.irs_mn.pdf"));

            // Page size comes from the return template, whether or not the return is printed.
            Document document = new Document(readerM3.getPageSizeWithRotation(1));
            java.io.OutputStream outputStream = os;
            PdfWriter writer = PdfWriter.getInstance(document, outputStream);

            document.open();
            PdfContentByte cb = writer.getDirectContent();

            document.setPageSize(readerM3.getPageSizeWithRotation(1));

            PdfImportedPage mImportedPage1 = writer.getImportedPage(readerM3, 1);
            PdfImportedPage mImportedPage2 = writer.getImportedPage(readerM3, 2);
            PdfImportedPage kpiImportedPage1 = writer.getImportedPage(readerK1, 1);
            PdfImportedPage kpiImportedPage2 = writer.getImportedPage(readerK1, 2);
            PdfImportedPage headerPage = writer.getImportedPage(readerHeader, 1);

            BaseFont bf_bold = BaseFont.createFont(BaseFont.COURIER_BOLD, BaseFont.CP1252, false);
            BaseFont bf_normal = BaseFont.createFont(BaseFont.COURIER, BaseFont.CP1252, false);
            BaseFont bf_name = BaseFont.createFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, false);

            // The cover page is always written first, so empty input still produces a one-page
            // PDF.
            document.newPage();
            cb.addTemplate(headerPage, 1, 0, 0, 1, 0, 0);

            if (iM3 != null)
            {
                document.newPage();
                cb.addTemplate(mImportedPage1, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftMN)
                    ShowDraftText(ref cb);
                cb.setFontAndSize(bf_bold, 8);
                // The same "#2001" marker is stamped near the bottom-left of every Minnesota page
                // except the cover.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "#2001", 50, 25, 0);
                cb.setFontAndSize(bf_name, 9);
                // The offset moves the address block up. For example, the street line lands at y =
                // 610 + 25 = 635, while name, id and EIN stay at a fixed 680.
                int offset = 25;
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_name, 100, 680, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_address, 100, 610+offset, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_city, 100, 585+offset, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_state, 260, 585 + offset, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_zip, 310, 585 + offset, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.minn_id, 490, 680, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_ein, 370, 680, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.old_address, 370, 610 + offset, 0);
                // Shows the number of K-1 records being printed next to the club's own partner
                // count; these two can differ when only some members are selected.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "" + K1s.Count, 455, 585 + offset, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "" + iM3.num_of_partners, 500, 585 + offset, 0);
                cb.endText();
                // The three checkboxes share the shifted row at y = 595, and each is drawn only
                // when its flag is true.
                if (iM3.c1_2 == true)
                    setCheckbox(cb, 513, 570+offset);
                if (iM3.c1_3 == true)
                    setCheckbox(cb, 468, 570 + offset);
                if (iM3.c1_4 == true)
                    setCheckbox(cb, 115, 570 + offset);

                // The second return page repeats only the club name and EIN at the top.
                document.newPage();
                cb.addTemplate(mImportedPage2, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftMN)
                    ShowDraftText(ref cb);
                cb.setFontAndSize(bf_bold, 8);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "#2001", 50, 25, 0);
                cb.setFontAndSize(bf_name, 9);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_name, 120, 765, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_ein, 430, 765, 0);
                cb.endText();
            }

            // Each record is cast to CKPI_MN during the loop, so K1s must hold only that type.
            foreach (ReportTaxPrinter2011.CKPI_MN K1 in K1s)
            {

                document.newPage();
                cb.addTemplate(kpiImportedPage1, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftMN)
                    ShowDraftText(ref cb);
                cb.setFontAndSize(bf_bold, 8);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "#2001", 50, 25, 0);
                cb.setFontAndSize(bf_name, 9);
                // This offset is subtracted instead. For example, the SSN row goes from 647 to
                // 623, and the city/state/zip row goes from 578 to 554.
                int offset = 24;
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(K1.ssn), 80, 647 - offset, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.name, 80, 623 - offset, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.address, 80, 601 - offset, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.city, 80, 578 - offset, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.state, 220, 578 - offset, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.zip, 260, 578 - offset, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_ein, 340, 647 - offset, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_name, 340, 623 - offset, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_address, 340, 601 - offset, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_city, 340, 578 - offset, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_state, 475, 578 - offset, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_zip, 525, 578 - offset, 0);
                // The share value is rounded and printed with two decimals, not scaled by 100.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, Math.Round(K1.share, 2).ToString("0.00"), 525, 557 - offset, 0);
                // These two amounts use fixed y values that the offset does not move.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, Math.Round(K1.line1, 2).ToString("0.00"), 400, 463, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, Math.Round(K1.line6, 2).ToString("0.00"), 400, 275, 0);
                cb.endText();
                // This box at (217, 539) is checked on every K-1 with no condition.
                setCheckbox(cb, 217, 563 - offset);
                // The amended mark uses a fixed position that the offset does not move.
                if (K1.amended == true)
                    setCheckbox(cb, 567, 659);

                // The second K-1 page repeats the partner and club identifiers for the same
                // record.
                document.newPage();
                cb.addTemplate(kpiImportedPage2, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftMN)
                    ShowDraftText(ref cb);
                cb.setFontAndSize(bf_bold, 8);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "#2001", 50, 25, 0);
                cb.setFontAndSize(bf_name, 9);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.name, 50, 691, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_name, 50, 664, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(K1.ssn), 400, 691, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_ein, 400, 664, 0);
                cb.endText();
            }

            // Closing here completes the Minnesota PDF in os.
            document.close();
        }

        #region 1065 Filer ======================================================
        /// <summary>
        /// A member of 0 leaves the list empty, which means all Missouri K-1 members when K-1s are
        /// requested.
        /// </summary>
        public void GenerateMO(bool Generate1065, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)
        {
            ArrayList members = new ArrayList();
            if (member != 0)
                members.Add(member);

            GenerateMO(Generate1065, GenerateK1s, members, ref os);
        }
        /// <summary>
        /// Follows the same flow as the Minnesota overload and changes the caller's members list in
        /// place in the same way.
        /// </summary>
        public void GenerateMO(bool Generate1065, bool GenerateK1s, ArrayList members, ref java.io.ByteArrayOutputStream os)
        {
            ReportTaxPrinter2011 report = new ReportTaxPrinter2011(club);
            // m1065 is null when the return is not wanted, and it is passed on as null.
            ReportTaxPrinter2011.C1065MO m1065 = Generate1065 ? report.get1065_MO() : null;

            // An empty list with K-1s requested is filled from the Missouri K-1 table for this
            // club; otherwise the list is cleared.
            if (GenerateK1s)
            {
                if (members.Count == 0)
                {
                    // The prefix is joined into the table name, and the club id is bound as a
                    // parameter.
                    IDbCommand cmd = club.DB.Cmd("select tmo2_member"
                        + "   from " + club.DB.Prefix + "ICA_TAX11_MO_K1"
                        + "   where tmo2_club = @club");
                    club.DB.Param(cmd, "@club", club.ID);
                    // The unboxing cast requires the column to be read as a 32-bit integer.
                    using (IDataReader dr = cmd.ExecuteReader())
                        while (dr.Read())
                            members.Add((int)dr["tmo2_member"]);
                }
            }
            else
                members.Clear();

            {
                // Builds one record per member id, in list order, from the shared report object.
                ArrayList nms = new ArrayList();
                foreach (int id in members)
                {
                    ReportTaxPrinter2011.CNRP_MO k1 = report.getK1_MO(id);
                    nms.Add(k1);
                }
                // Passes the return and the records to the overload that writes the PDF.
                GenerateMO(m1065, nms, ref os);
            }

        }
        #endregion

    }
}
