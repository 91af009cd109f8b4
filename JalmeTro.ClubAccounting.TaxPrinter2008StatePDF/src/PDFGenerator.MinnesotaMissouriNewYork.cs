/*
 * Builds state partnership tax-return PDFs for Minnesota, Missouri and New York by stamping text
 * and checkboxes onto pages imported from embedded template PDFs with iText. Each renderer opens a
 * Document on the caller's stream and imports the template pages it needs. For every output page
 * it calls newPage, draws the template with an identity matrix, and writes values inside
 * beginText/endText blocks, calling setCheckbox only once the text block is closed. The MO and NY
 * entry points turn a member ID or ID list into the set to print, then hand off to a rendering
 * overload. The document is finished by close.
 */
using System;
using System.Collections;
using System.Data;
using java.io;
using com.lowagie.text;
using com.lowagie.text.pdf;
using JalmeTro.Util;
using JalmeTro.ClubAccounting;

namespace JalmeTro.ClubAccounting.TaxPrinter2008StatePDF
{
	public partial class PDFGenerator
	{
		#region MN

        /// <summary>
        /// Emits a cover page, then two M3 pages when iM3 is not null, then two KPI pages for each
        /// element of K1s. Every element of K1s must be a CKPI_MN, or the foreach cast throws
        /// InvalidCastException. A null K1s throws at K1s.Count or at the loop. os is passed by ref
        /// but is only written to, never reassigned.
        /// </summary>
        public void GenerateMN(ReportTaxPrinter2008.CM3MN iM3, ArrayList K1s, ref ByteArrayOutputStream os)
        {
            PdfReader reader_m3 = new PdfReader(GetSByteFromResource("IRSForms.MN.m3.pdf"));
            PdfReader reader_kp = new PdfReader(GetSByteFromResource("IRSForms.MN.kpi.pdf"));
            PdfReader reader_irs = new PdfReader(GetSByteFromResource("IRSForms.MN.irs_mn.pdf"));

            // Every page takes the size of the first M3 page. Templates from the other readers are
            // drawn at the origin of that page and are not rescaled.
            Document document = new Document(reader_m3.getPageSizeWithRotation(1));
            // The writer is bound to the caller's stream before open, so all generated bytes go
            // into os.
            PdfWriter writer = PdfWriter.getInstance(document, os);

            document.open();

            PdfContentByte cb = writer.getDirectContent();

            // Applies to pages begun by later newPage calls. It repeats the size given to the
            // constructor, so the page size stays the same.
            document.setPageSize(reader_m3.getPageSizeWithRotation(1));

            // Each imported page is stored once and can be stamped any number of times, which is
            // how the loop below reuses the KPI pages for every partner.
            PdfImportedPage page_m3_1 = writer.getImportedPage(reader_m3, 1);
            PdfImportedPage page_m3_2 = writer.getImportedPage(reader_m3, 2);
            PdfImportedPage page_kpi_1 = writer.getImportedPage(reader_kp, 1);
            PdfImportedPage page_kpi_2 = writer.getImportedPage(reader_kp, 2);
            PdfImportedPage page_irs_1 = writer.getImportedPage(reader_irs, 1);

            // CP1252 fonts that are not embedded can show only characters from the Windows-1252
            // set. Courier bold is used for the small corner tag and Helvetica bold for field
            // values.
            BaseFont bf1 = BaseFont.createFont(BaseFont.COURIER_BOLD, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
            BaseFont bf2 = BaseFont.createFont(BaseFont.COURIER, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
            BaseFont bf3 = BaseFont.createFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);

            // The cover page is emitted unconditionally, even when iM3 is null and K1s is empty.
            document.newPage();

            #region page1 - irs_mn

            // The matrix (1,0,0,1,0,0) is the identity: the template keeps its scale and its
            // lower-left corner sits at (0,0). All coordinates below are therefore template points
            // measured up from the bottom-left.
            cb.addTemplate(page_irs_1, 1f, 0, 0, 1f, 0, 0);

            #endregion

            #region page2,3 - m3

            if (iM3 != null)
            {
                #region page2 - m3

                document.newPage();
                cb.addTemplate(page_m3_1, 1f, 0, 0, 1f, 0, 0);

                cb.beginText();

                // The draft overlay is written inside the open text block, before any font is set
                // for the field values.
                if (IsDraftMN)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bf1, 8);
                // Because y counts upward from the bottom edge, y=25 places this tag near the foot
                // of the page.
                cb.showTextAligned(Element.ALIGN_LEFT, "#2001", 50, 25, 0);

                cb.setFontAndSize(bf3, 9);

                // Shifts the address block up by 25 points: the address lands at 635, the
                // city/state/zip row at 610, and the checkboxes below at 595.
                int extra = 25;

                cb.showTextAligned(Element.ALIGN_LEFT, iM3.club_name, 100, 680, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iM3.club_address, 100, (610 + extra), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iM3.club_city, 100, (585 + extra), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iM3.club_state, 260, (585 + extra), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iM3.club_zip, 310, (585 + extra), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, iM3.minn_id, 370, 680, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iM3.club_ein, 490, 680, 0);

                cb.showTextAligned(Element.ALIGN_LEFT, iM3.old_address, 370, (610 + extra), 0);

                // Prints the number of KPI entries being output next to the partner count held in
                // iM3; the two values come from different sources and can differ. Concatenating
                // with "" turns the int into a string.
                cb.showTextAligned(Element.ALIGN_LEFT, K1s.Count + "", 455, (585 + extra), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iM3.num_of_partners + "", 500, (585 + extra), 0);

                cb.endText();

                // The checkboxes are drawn only after endText, which keeps them outside the text
                // block.
                if (iM3.c1_2) setCheckbox(cb, 115, 570+extra);
                if (iM3.c1_3) setCheckbox(cb, 473, 570+extra);
                if (iM3.c1_4) setCheckbox(cb, 530, 570+extra);

                #endregion

                #region page3 - m3
                document.newPage();
                cb.addTemplate(page_m3_2, 1f, 0, 0, 1f, 0, 0);

                cb.beginText();

                if (IsDraftMN)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bf1, 8);
                cb.showTextAligned(Element.ALIGN_LEFT, "#2001", 50, 25, 0);

                cb.setFontAndSize(bf3, 9);

                cb.showTextAligned(Element.ALIGN_LEFT, iM3.club_name, 120, 765, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, iM3.club_ein, 430, 765, 0);

                cb.endText();

                #endregion
            }

            #endregion

            #region page4 - kpi

            foreach (ReportTaxPrinter2008.CKPI_MN k1 in K1s)
            {
                document.newPage();
                cb.addTemplate(page_kpi_1, 1f, 0, 0, 1f, 0, 0);

                cb.beginText();

                if (IsDraftMN)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bf1, 8);
                cb.showTextAligned(Element.ALIGN_LEFT, "#2001", 50, 25, 0);

                cb.setFontAndSize(bf3, 9);

                // Unlike the M3 page, the offset here is subtracted. The SSN lands at 623, the
                // name at 599, the address at 577 and the city row at 554.
                int extra = 24;

                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), 80, (647 - extra), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, k1.name, 80, (623 - extra), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, k1.address, 80, (601 - extra), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, k1.city, 80, (578 - extra), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, k1.state, 220, (578 - extra), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, k1.zip, 260, (578 - extra), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, k1.club_ein, 340, (647 - extra), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, k1.club_name, 340, (623 - extra), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, k1.club_address, 340, (601 - extra), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, k1.club_city, 340, (578 - extra), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, k1.club_state, 475, (578 - extra), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, k1.club_zip, 525, (578 - extra), 0);

                // Math.Round defaults to rounding midpoints to even, so an exact 0.125 becomes
                // 0.12. The "0.00" format pads whole values, so 5 prints as 5.00.
                cb.showTextAligned(Element.ALIGN_LEFT, Math.Round(k1.share, 2).ToString("0.00"), 525, (557 - extra), 0);

                // These two amounts use absolute y values that the offset does not shift.
                cb.showTextAligned(Element.ALIGN_LEFT, Math.Round(k1.line1, 2).ToString("0.00"), 400, 453, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, Math.Round(k1.line6, 2).ToString("0.00"), 400, 332, 0);

                cb.endText();

                // Set for every KPI page regardless of the data, at y 539.
                setCheckbox(cb, 217, 563 - extra);

                if (k1.amended)
                {
                    // The amended box sits at a fixed position near the top of the page, outside
                    // the shifted block.
                    setCheckbox(cb, 567, 659);
                }

                #endregion

                #region page5 - kpi

                // The second KPI page carries only the identifying names, SSN and EIN, at fixed
                // positions.
                document.newPage();
                cb.addTemplate(page_kpi_2, 1f, 0, 0, 1f, 0, 0);

                cb.beginText();

                if (IsDraftMN)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bf1, 8);
                cb.showTextAligned(Element.ALIGN_LEFT, "#2001", 50, 25, 0);

                cb.setFontAndSize(bf3, 9);

                cb.showTextAligned(Element.ALIGN_LEFT, k1.name, 50, 691, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, k1.club_name, 50, 664, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), 400, 691, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, k1.club_ein, 400, 664, 0);

                cb.endText();

                #endregion
            }

            // Closing finishes the PDF structure in os; nothing after this point can add pages.
            document.close();
        }

		#endregion // MN

		#region MO
        
        /// <summary>
        /// A member of 0 leaves the list empty. The list overload then treats that as "all members"
        /// when GenerateK1s is true.
        /// </summary>
        public void GenerateMO(bool Generate1065, bool GenerateK1s, int member, ref ByteArrayOutputStream os)
        {
            ArrayList list = new ArrayList();
            if (member != 0)
                list.Add(member);
            GenerateMO(Generate1065, GenerateK1s, list, ref os);
        }

        //тут передается список пайщиков ID которых нужно выводить на печать. Формируем список формуляров
        public void GenerateMO(bool Generate1065, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os)
        {
            // The report is built from the club field; it supplies both the 1065 data and each
            // member's K1 data.
            ReportTaxPrinter2008 report = new ReportTaxPrinter2008(club);

            // When Generate1065 is false, i1065 is null. The renderer then picks the resident
            // cover page and skips the 1065 and attachment pages.
            ReportTaxPrinter2008.C1065MO i1065 = Generate1065 ? report.get1065_MO() : null;

            if (GenerateK1s)
            {
                if (members.Count == 0)//если массив пустой, то выводим для всех, найденных в формуляре
                {
                    // Returns every member ID stored for this club in the prefixed MO K1 table.
                    // The club ID goes in as a parameter, while the prefix is concatenated into
                    // the SQL text.
                    IDbCommand cmd = club.DB.Cmd("select tmo2_member " +
                                                 "  from " + club.DB.Prefix + "ICA_TAX08_MO_K1 " +
                                                 "  where tmo2_club = @club");
                    club.DB.Param(cmd, "@club", club.ID);
                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // Adds to the caller's own ArrayList, so the caller sees the filled
                            // list afterwards. The cast works only if the column comes back as a
                            // boxed Int32.
                            members.Add((int)dr["tmo2_member"]); //создаем массив
                        }
                    }
                }


            }
            else
            {
                // Clears the caller's list as well, so no K1 pages are produced and the caller's
                // IDs are gone after the call.
                members.Clear();
            }

            ArrayList K1s = new ArrayList();
            // Unboxes each entry as int. A duplicate ID yields a duplicate K1 page, and a non-int
            // entry throws.
            foreach (int id in members)
            {
                ReportTaxPrinter2008.CNRP_MO k1 = report.getK1_MO(id);
                K1s.Add(k1);
            }

            // The report data is fully loaded before rendering starts, so any database or report
            // failure happens before any PDF bytes are written.
            GenerateMO(i1065, K1s, ref os);
        }

        /// <summary>
        /// Emits a cover page, then the 1065 page, the partner attachment page(s) and the optional
        /// attachments A and B when i1065 is not null, then one NRP page for each element of K1s,
        /// which must be CNRP_MO.
        /// </summary>
        public void GenerateMO(ReportTaxPrinter2008.C1065MO i1065, ArrayList K1s, ref ByteArrayOutputStream os)
        {
            PdfReader reader_1065 = new PdfReader(GetSByteFromResource("IRSForms.MO.m1065.pdf"));
            PdfReader reader_att = new PdfReader(GetSByteFromResource("IRSForms.MO.m1065att.pdf"));
            PdfReader reader_nrp = new PdfReader(GetSByteFromResource("IRSForms.MO.monrp.pdf"));
            PdfReader reader_irs_mo_res = new PdfReader(GetSByteFromResource("IRSForms.MO.irs_mo_res.pdf"));
            PdfReader reader_irs_mo_nonres = new PdfReader(GetSByteFromResource("IRSForms.MO.irs_mo_nonres.pdf"));
            PdfReader reader_att_A = new PdfReader(GetSByteFromResource("IRSForms.MO.att_A.pdf"));
            PdfReader reader_att_B = new PdfReader(GetSByteFromResource("IRSForms.MO.att_B.pdf"));

            Document document = new Document(reader_1065.getPageSizeWithRotation(1));
            PdfWriter writer = PdfWriter.getInstance(document, os);

            document.open();

            PdfContentByte cb = writer.getDirectContent();

            document.setPageSize(reader_1065.getPageSizeWithRotation(1));

            PdfImportedPage page_1065_1 = writer.getImportedPage(reader_1065, 1);
            PdfImportedPage page_1065_2 = writer.getImportedPage(reader_att, 1);
            PdfImportedPage page_K1 = writer.getImportedPage(reader_nrp, 1);
            PdfImportedPage page_irs_mo_res = writer.getImportedPage(reader_irs_mo_res, 1);
            PdfImportedPage page_irs_mo_nonres = writer.getImportedPage(reader_irs_mo_nonres, 1);
            PdfImportedPage page_att_A = writer.getImportedPage(reader_att_A, 1);
            PdfImportedPage page_att_B = writer.getImportedPage(reader_att_B, 1);

            BaseFont bf1 = BaseFont.createFont(BaseFont.COURIER_BOLD, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
            BaseFont bf2 = BaseFont.createFont(BaseFont.COURIER, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
            BaseFont bf3 = BaseFont.createFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);

            #region page1 - irs_mo_

            document.newPage();
            // Picks the resident cover template when there is no 1065 or c6 is false, and the
            // nonresident one otherwise. c6 also drives a checkbox on the next page.
            if (i1065 == null || !i1065.c6)
            {
                cb.addTemplate(page_irs_mo_res, 1f, 0, 0, 1f, 0, 0);
            }
            else
            {
                cb.addTemplate(page_irs_mo_nonres, 1f, 0, 0, 1f, 0, 0);
            }
            #endregion

            #region page2,3 - 1065
            if (i1065 != null)
            {
                #region page2
                document.newPage();
                cb.addTemplate(page_1065_1, 1f, 0, 0, 1f, 0, 0);

                cb.beginText();
                if (IsDraftMO)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bf1, 8);
                cb.showTextAligned(Element.ALIGN_LEFT, "#248", 120, 25, 0);

                if (IsDraftMO)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bf3, 9);

                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_name, 50, 671, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_addr1, 50, 645, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_addr2, 50, 622, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), 460, 625, 0);

                int extra = 12;
                // Right alignment makes x the end of each value, so amounts of different widths
                // line up on their right edge.
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.line4, 435, 500, 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.line6, 565, 475, 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.line10, 565, (427 + extra), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.line11, 435, (405 + extra), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.line13, 565, (380 + extra), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.line17, 565, (332 + extra), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.line18, 565, (320 + extra), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i1065.line19, 565, (308 + extra), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, "SEE ATTACHMENT", 50, (248 + extra), 0);

                cb.endText();

                if (i1065.is_amended)
                    setCheckbox(cb, 30, 700);

                if (i1065.is_final)
                    setCheckbox(cb, 138, 700);

                if (i1065.is_name_change)
                    setCheckbox(cb, 227, 700);

                if (i1065.c4)
                    setCheckbox(cb, 384, 602);

                if (i1065.c5)
                    setCheckbox(cb, 420, 602);

                if (i1065.c6)
                    setCheckbox(cb, 384, 590);

                if (i1065.c7)
                    setCheckbox(cb, 420, 590);
                #endregion

                #region page3
                document.newPage();
                cb.addTemplate(page_1065_2, 1f, 0, 0, 1f, 0, 0);

                // The addition and subtraction boxes are drawn before the text block opens. They
                // are drawn again on every overflow page.
                if (i1065.addition)
                    setCheckbox(cb, 450, 672);

                if (i1065.subtraction)
                    setCheckbox(cb, 502, 672);

                cb.beginText();
                cb.setFontAndSize(bf3, 9);

                // Rows are 27 points apart starting at y 645, with 22 rows per page. Row 0 prints
                // at 645 and row 21 at 78, and the 23rd partner starts a fresh page.
                int row = 0;

                // Partners are listed from the last index down to index 0. With zero partners, the
                // attachment page still appears with only its checkboxes.
                for (int index = i1065.getNumOfPartners() - 1; index >= 0; index--)
                {
                    ReportTaxPrinter2008.C1065record_MO partner = i1065.getPartner(index);
                    // On overflow, the open text block is closed first, then a new copy of the
                    // same template page is started and the text state is restored.
                    if (row == 22)
                    {
                        row = 0;
                        cb.endText();

                        document.newPage();
                        cb.addTemplate(page_1065_2, 1f, 0, 0, 1f, 0, 0);

                        if (i1065.addition)
                            setCheckbox(cb, 450, 672);

                        if (i1065.subtraction)
                            setCheckbox(cb, 502, 672);


                        cb.beginText();
                        cb.setFontAndSize(bf3, 9);

                    }
                    int offset = row * 27;
                    cb.showTextAligned(Element.ALIGN_LEFT, partner.name, 70, (645 - offset), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(partner.ssn), 310, (645 - offset), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.share, 430, (645 - offset), 0);
                    cb.showTextAligned(Element.ALIGN_RIGHT, partner.adjustment, 510, (645 - offset), 0);

                    // A text block is open at the top of every iteration. It is closed here for
                    // the checkbox and reopened after it, and the endText after the loop closes
                    // the last one.
                    cb.endText();

                    // Only nonresident partners get a mark, at x 270 on their own row.
                    if (!partner.resident)
                        setCheckbox(cb, 270, (645 - offset));

                    cb.beginText();
                    row++;


                }
                cb.endText();

                // Attachment A is added only when line4 is not empty, and always before attachment
                // B. A null line4 would throw here.
                if (i1065.line4.Length > 0)
                {
                    document.newPage();
                    cb.addTemplate(page_att_A, 1f, 0, 0, 1f, 0, 0);
                    cb.beginText();
                    cb.setFontAndSize(bf3, 9);
                    cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_name, 120, 709, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), 400, 709, 0);
                    cb.endText();
                }

                // Attachment B depends on line11 in the same way. Both attachments repeat the club
                // name and formatted EIN at y 709.
                if (i1065.line11.Length > 0)
                {
                    document.newPage();
                    cb.addTemplate(page_att_B, 1f, 0, 0, 1f, 0, 0);
                    cb.beginText();
                    cb.setFontAndSize(bf3, 9);
                    cb.showTextAligned(Element.ALIGN_LEFT, i1065.club_name, 120, 709, 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), 400, 709, 0);
                    cb.endText();
                }
                #endregion
            }

            #endregion

            #region page4 - nrp
            // Each K1 produces exactly one NRP page, in list order.
            foreach (ReportTaxPrinter2008.CNRP_MO k1 in K1s)
            {
                document.newPage();
                cb.addTemplate(page_K1, 1f, 0, 0, 1f, 0, 0);

                cb.beginText();

                if (IsDraftMO)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bf1, 8);
                cb.showTextAligned(Element.ALIGN_LEFT, "#248", 100, 20, 0);

                if (IsDraftMO)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(bf3, 9);

                // Raises every amount row by 10 points: line5 prints at 539 and t_line19 at 250.
                // Values are right-aligned in two columns, ending at x 355 and x 507.
                int extra = 10;
                cb.showTextAligned(Element.ALIGN_LEFT, k1.club_name, 50, 680, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(k1.club_ein), 490, 680, 0);

                cb.showTextAligned(Element.ALIGN_LEFT, k1.member_name, 50, 657, 0);
                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), 470, 657, 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, k1.line5, 355, (529 + extra), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, k1.line11, 355, (506 + extra), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, k1.line13a, 355, (482 + extra), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, k1.line13b, 355, (466 + extra), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, k1.line5_k1, 507, (529 + extra), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, k1.line11_k1, 507, (506 + extra), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, k1.line13a_k1, 507, (482 + extra), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, k1.line13b_k1, 507, (466 + extra), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, k1.t_line6, 355, (378 + extra), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, k1.t_line10, 355, (341 + extra), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, k1.t_line13, 355, (315 + extra), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, k1.t_line17, 355, (267 + extra), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, k1.t_line18, 355, (253 + extra), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, k1.t_line19, 355, (240 + extra), 0);

                cb.showTextAligned(Element.ALIGN_RIGHT, k1.line18, 507, (253 + extra), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, k1.line19, 507, (240 + extra), 0);

                cb.endText();

            }

            #endregion

            // Finishes the Missouri PDF in os.
            document.close();
        }

		#endregion //MO
        
		#region NY
        
        /// <summary>
        /// Same convention as MO: a member of 0 means no specific member, which the list overload
        /// expands to all partners when GenerateK1s is true.
        /// </summary>
        public void GenerateNY(bool Generate1065, bool GenerateK1s, int member, ref ByteArrayOutputStream os)
        {
            ArrayList list = new ArrayList();
            if (member != 0)
                list.Add(member);
            GenerateNY(Generate1065, GenerateK1s, list, ref os);
        }

        public void GenerateNY(bool Generate1065, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os)
        {
            ReportTaxPrinter2008 report = new ReportTaxPrinter2008(club);

            // The 204 data is always loaded, even when Generate1065 is false. Its partner list is
            // needed to build the default member set.
            ReportTaxPrinter2008.C204NY i = report.get204_NY();

            // Instead of passing null as MO does, the choice to print the 204 is carried as a flag
            // on the loaded object.
            i.generated = Generate1065;

            if (GenerateK1s)
            {
                if (members.Count == 0)//если массив пустой, то выводим для всех, найденных в формуляре
                {
                    // The default set comes from the partner IDs in the loaded 204 data, not from
                    // a database query, and is added to the caller's own list.
                    for (int j = 0; j < i.getNumOfPartners(); j++)
                    {
                        int partID = i.getPartner(j).id;
                        members.Add(partID); //создаем массив
                    }
                }
            }
            else
            {
                // Clears the caller's list, so no partner forms are requested.
                members.Clear();
            }
            
            // Hands over member IDs rather than built K1 objects, so the receiving overload
            // resolves each partner itself.
            GenerateNY(i, members, ref os);
        }
		#endregion // NY
    }
}
