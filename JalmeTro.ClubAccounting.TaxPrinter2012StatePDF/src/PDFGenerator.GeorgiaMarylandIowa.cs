/*
 * Builds state tax-return PDFs for a club by drawing text and check marks onto pages imported from
 * form PDFs embedded as resources, and writes the result into the caller's output stream. Each
 * drawing method first loads field positions for its state, binds a Document to the stream and
 * always places a cover page first. It then stamps each form page as an unscaled template and
 * writes values at the coordinates looked up for each field key. Text is written inside
 * beginText/endText blocks, and check marks are drawn between those blocks. The Maryland and Iowa
 * entry points that take no return object query the club's stored partner ids, build the return
 * with one partner per id, then pass it to the overload that draws it.
 */
using System;
using java.io;
using com.lowagie.text.pdf;
using System.Collections;
using System.Data;
using com.lowagie.text;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting.TaxPrinter2012StatePDF
{
    /// <summary>
    /// Class for generating other state PDF files
    /// </summary>
    public partial class PDFGenerator
    {
        /// <summary>
        /// Writes the cover page, then the three 700 pages when i700 is given, then partner rows on
        /// the attachment page at 13 per page when K1s is non-empty. K1s is read unconditionally
        /// through Count, so it must be a list, possibly empty, of C700K1_GA items.
        /// </summary>
        public void GenerateGA(ReportTaxPrinter2012.C700GA i700, ArrayList K1s, ref ByteArrayOutputStream os)
        {
            // Runs before any LocationX or LocationY lookup below, which turn field keys such as
            // f1_2 into page coordinates.
            LoadLocations("ga");
            // The main return supplies three pages, the attachment supplies one page reused for
            // each block of partner rows, and the third form supplies the cover.
            PdfReader reader = new PdfReader(GetSByteFromResource("IRSForms.GA.700.pdf"));
            PdfReader reader2 = new PdfReader(GetSByteFromResource("IRSForms.GA.Attachment.pdf"));
            PdfReader reader3 = new PdfReader(GetSByteFromResource("IRSForms.GA.irs_ga.pdf"));

            // The document takes the main form's first page size and rotation. The writer sends
            // pages into os as they are finished, so os holds a complete PDF only after
            // doc.close().
            Document doc = new Document(reader.getPageSizeWithRotation(1));
            PdfWriter copy = PdfWriter.getInstance(doc, os);
            doc.open();
            PdfContentByte cb = copy.getDirectContent();
            doc.setPageSize(reader.getPageSizeWithRotation(1));
            // An imported page can be stamped any number of times; page3 is drawn again for every
            // attachment page.
            PdfImportedPage page0 = copy.getImportedPage(reader, 1);
            PdfImportedPage page1 = copy.getImportedPage(reader, 2);
            PdfImportedPage page2 = copy.getImportedPage(reader, 3);
            PdfImportedPage page3 = copy.getImportedPage(reader2, 1);
            PdfImportedPage page4 = copy.getImportedPage(reader3, 1);

            BaseFont bfbold = BaseFont.createFont("Courier-Bold", "Cp1252", false);
            BaseFont bf = BaseFont.createFont("Courier", "Cp1252", false);
            BaseFont bf2 = BaseFont.createFont("Helvetica-Bold", "Cp1252", false);

            // The cover is placed unconditionally, so even a call with null i700 and no K1s yields
            // a one-page PDF.
            doc.newPage();
            // The matrix 1,0,0,1,0,0 is the identity, so the template is drawn unscaled with its
            // lower-left corner at the page origin.
            cb.addTemplate(page4, 1, 0, 0, 1, 0, 0);

            if (i700 != null)
            {
                doc.newPage();
                cb.addTemplate(page0, 1, 0, 0, 1, 0, 0);
                // One text object holds all text for the page, and the draft marker is written
                // first while that object is open.
                cb.beginText();
                if (IsDraftGA)
                {
                    ShowDraftText(ref cb);
                }
                // 9-point Helvetica-Bold is used for every field on this page; the font must be
                // set inside the text object before showTextAligned.
                cb.setFontAndSize(bf2, 9);
                // The EIN goes through CUtils.formatEIN; the other fields below are printed as
                // stored.
                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i700.f1_1), LocationX("club_ein"), LocationY("club_ein"), 0); // ein
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_2, LocationX("f1_2"), LocationY("f1_2"), 0); // name
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_3, LocationX("f1_3"), LocationY("f1_3"), 0); // address
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_4, LocationX("f1_4"), LocationY("f1_4"), 0); // city
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_5, LocationX("f1_5"), LocationY("f1_5"), 0); // state
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_6, LocationX("f1_6"), LocationY("f1_6"), 0); // zip
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_7, LocationX("f1_7"), LocationY("f1_7"), 0); // phone
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_9, LocationX("f1_9"), LocationY("f1_9"), 0); // date
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_10, LocationX("f1_10"), LocationY("f1_10"), 0); // nature of business
                cb.showTextAligned(Element.ALIGN_LEFT, i700.old_addr, LocationX("old_addr"), LocationY("old_addr"), 0); // old addres
                cb.showTextAligned(Element.ALIGN_LEFT, i700.old_name, LocationX("old_name"), LocationY("old_name"), 0); // old name
                cb.showTextAligned(Element.ALIGN_LEFT, i700.old_city, LocationX("old_city"), LocationY("old_city"), 0); // old city
                cb.showTextAligned(Element.ALIGN_LEFT, i700.old_state, LocationX("old_state"), LocationY("old_state"), 0); // old state
                cb.showTextAligned(Element.ALIGN_LEFT, i700.old_zip, LocationX("old_zip"), LocationY("old_zip"), 0); // old zip
                // These two values are fixed literals rather than fields of i700, so every return
                // prints them.
                cb.showTextAligned(Element.ALIGN_LEFT, "525990", LocationX("v525990"), LocationY("v525990"), 0); // business code
                cb.showTextAligned(Element.ALIGN_LEFT, "Investment Club", LocationX("investment_club"), LocationY("investment_club"), 0); // Our club type
                // first sign
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_18, LocationX("f1_18"), LocationY("f1_18"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f1_19, LocationX("f1_19"), LocationY("f1_19"), 0);
                // second sign
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f1_13, LocationX("f1_13"), LocationY("f1_13"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f1_14, LocationX("f1_14"), LocationY("f1_14"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f1_15, LocationX("f1_15"), LocationY("f1_15"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f1_16, LocationX("f1_16"), LocationY("f1_16"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f1_17, LocationX("f1_17"), LocationY("f1_17"), 0);
                // The text object is closed before the check marks, so each setCheckbox call runs
                // outside it.
                cb.endText();
                // Each true flag marks its box; a false flag leaves the box blank.
                if (i700.c1_1) { setCheckbox(cb, LocationX("c1_1"), LocationY("c1_1")); }
                if (i700.c1_2) { setCheckbox(cb, LocationX("c1_2"), LocationY("c1_2")); }
                if (i700.c1_3) { setCheckbox(cb, LocationX("c1_3"), LocationY("c1_3")); }
                if (i700.c1_4) { setCheckbox(cb, LocationX("c1_4"), LocationY("c1_4")); }
                if (i700.c1_6) { setCheckbox(cb, LocationX("c1_6"), LocationY("c1_6")); }
                if (i700.c1_7) { setCheckbox(cb, LocationX("c1_7"), LocationY("c1_7")); }
                if (i700.c1_8) { setCheckbox(cb, LocationX("c1_8"), LocationY("c1_8")); }
                // Each new page repeats the same sequence: stamp the template, open text, optional
                // draft marker, set the font.
                doc.newPage();
                cb.addTemplate(page1, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftGA)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(bf2, 9);
                cb.showTextAligned(Element.ALIGN_LEFT, i700.f2_1, LocationX("f2_1"), LocationY("f2_1"), 0);
                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i700.f2_2), LocationX("f2_2"), LocationY("f2_2"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f2_5, LocationX("f2_5"), LocationY("f2_5"), 0);
                // A fixed pointer to the attachment is printed in place of listed data.
                cb.showTextAligned(Element.ALIGN_LEFT, "See attachment", LocationX("see_attachment"), LocationY("see_attachment"), 0);
                cb.endText();
                doc.newPage();
                cb.addTemplate(page2, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftGA)
                {
                    ShowDraftText(ref cb);
                }
                cb.setFontAndSize(bf2, 9);
                // f2_6 is placed on the third form page, next to the f3 fields.
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f2_6, LocationX("f2_6"), LocationY("f2_6"), 0);

                cb.showTextAligned(Element.ALIGN_LEFT, i700.f3_1, LocationX("f3_1"), LocationY("f3_1"), 0); // name
                cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i700.f3_2), LocationX("f3_2"), LocationY("f3_2"), 0); // ein
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_3, LocationX("f3_3"), LocationY("f3_3"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_4, LocationX("f3_4"), LocationY("f3_4"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_5, LocationX("f3_5"), LocationY("f3_5"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_6, LocationX("f3_6"), LocationY("f3_6"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_7, LocationX("f3_7"), LocationY("f3_7"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_8, LocationX("f3_8"), LocationY("f3_8"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_9, LocationX("f3_9"), LocationY("f3_9"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_10, LocationX("f3_10"), LocationY("f3_10"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_11, LocationX("f3_11"), LocationY("f3_11"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_12, LocationX("f3_12"), LocationY("f3_12"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_13, LocationX("f3_13"), LocationY("f3_13"), 0);
                cb.showTextAligned(Element.ALIGN_RIGHT, i700.f3_14, LocationX("f3_14"), LocationY("f3_14"), 0);
                cb.endText();

            }
            // Partner rows start on a fresh attachment page, and they are drawn even when i700 is
            // null.
            if (K1s.Count > 0)
            {
                doc.newPage();
                cb.addTemplate(page3, 1, 0, 0, 1, 0, 0);
                // rowCount is increased before the check, so rows 1 to 13 fill a page. The 14th
                // record resets it to 1 on a new copy of page3; for example, record index 13 lands
                // on page two, row 1.
                int rowCount = 0;
                for (int i = 0; i < K1s.Count; i++)
                {
                    // The cast throws InvalidCastException if K1s holds any item of another type.
                    ReportTaxPrinter2012.C700K1_GA record = (ReportTaxPrinter2012.C700K1_GA)K1s[i];
                    rowCount++;
                    if (rowCount == 14)
                    {
                        rowCount = 1;
                        doc.newPage();
                        cb.addTemplate(page3, 1, 0, 0, 1, 0, 0);
                    }
                    // Each record gets its own text object, opened after any page break, so the
                    // break never falls inside an open block; the draft marker is therefore
                    // written again for every record.
                    cb.beginText();
                    if (IsDraftGA)
                    {
                        ShowDraftText(ref cb);
                    }
                    cb.setFontAndSize(bf2, 9);
                    // Rows are 46.7 points apart, truncated to an integer. Row 3 gives 716 -
                    // (int)(2 * 46.7) = 716 - 93 = 623 for the first line, and the next three
                    // lines sit 11, 22 and 34 points lower.
                    cb.showTextAligned(Element.ALIGN_LEFT, record.f1, 100, 716 - (int)((rowCount - 1) * 46.7), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, record.f2, 100, 705 - (int)((rowCount - 1) * 46.7), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, record.f3, 100, 694 - (int)((rowCount - 1) * 46.7), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(record.f4), 100, 682 - (int)((rowCount - 1) * 46.7), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, record.f5, 350, 716 - (int)((rowCount - 1) * 46.7), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, record.f6, 470, 716 - (int)((rowCount - 1) * 46.7), 0);
                    // The sequence number comes from i + 1, not rowCount, so numbering continues
                    // across pages: the first row on page two shows 14.
                    cb.showTextAligned(Element.ALIGN_LEFT, i + 1 + "", 60, 700 - (int)((rowCount - 1) * 46.7), 0);

                    cb.endText();
                }
            }
            // Closing the document finishes the last page and writes the rest of the file into os.
            doc.close();
        }

        /// <summary>
        /// A member of 0 leaves the list empty, which the drawing overload treats as all partners
        /// when making K-1s. Any other value limits the K-1s to that one member id.
        /// </summary>
        public void GenerateMD(bool Generate510, bool GenerateK1s, int member, ref ByteArrayOutputStream os)
        {
            ArrayList members = new ArrayList();
            if (member != 0)
            {
                members.Add(member);
            }
            GenerateMD(Generate510, GenerateK1s, members, ref os);
        }

        public void GenerateMD(bool Generate510, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os)
        {
            // The report object for the current club supplies the return totals and the per-member
            // records.
            ReportTaxPrinter2012 report = new ReportTaxPrinter2012(club);

            ReportTaxPrinter2012.C510MD i510 = report.get510_MD();

            // Selects the member ids stored in the state K-1 table for this club. The table name
            // carries the database prefix, and the club id is bound as a parameter.
            IDbCommand cmd = club.DB.Cmd("select tmd2_member " +
                                          "   from " + club.DB.Prefix + "ICA_TAX12_MD_K1 " +
                                          "   where tmd2_club = @club");
            club.DB.Param(cmd, "@club", club.ID);
            // All ids are read and the reader is disposed before any get510record_MD call, so
            // those lookups never run while this reader is open.
            ArrayList ids = new ArrayList();
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    ids.Add((int)rs["tmd2_member"]);
                }
            }
            // Partners are added in the order the query returns them, and that order sets the
            // numbering on the partner list and the order of the K-1 pages.
            foreach (int id in ids)
            {
                ReportTaxPrinter2012.C510record_MD record = report.get510record_MD(id);
                i510.addPartner(record.name, record.address1, record.city, record.state, record.zip, record.ssn, record.percent, record.resident, record.memId);
            }
            GenerateMD(Generate510, GenerateK1s, members, i510, ref os);

        }


        /// <summary>
        /// Draws the cover, then the three 510 pages when i510 is non-null and Generate510 is set,
        /// then a two-page K-1 for each selected partner when GenerateK1s is set. An empty members
        /// list selects every partner.
        /// </summary>
        public void GenerateMD(bool Generate510, bool GenerateK1s, ArrayList members, ReportTaxPrinter2012.C510MD i510, ref ByteArrayOutputStream os)
        {

            // Must precede every LocationX and LocationY lookup in this method, including the row
            // step values read for the partner table.
            LoadLocations("md");
            PdfReader reader = new PdfReader(GetSByteFromResource("IRSForms.MD.510.pdf"));
            PdfReader reader2 = new PdfReader(GetSByteFromResource("IRSForms.MD.510K-1.pdf"));
            PdfReader reader3 = new PdfReader(GetSByteFromResource("IRSForms.MD.irs_md.pdf"));

            Document doc = new Document(reader.getPageSizeWithRotation(1));
            PdfWriter copy = PdfWriter.getInstance(doc, os);
            doc.open();
            PdfContentByte cb = copy.getDirectContent();
            doc.setPageSize(reader.getPageSizeWithRotation(1));
            PdfImportedPage page0 = copy.getImportedPage(reader, 1);
            PdfImportedPage page1 = copy.getImportedPage(reader, 2);
            PdfImportedPage page2 = copy.getImportedPage(reader, 3);
            // The K-1 form supplies a front and a back; the back is stamped after each front.
            PdfImportedPage page3 = copy.getImportedPage(reader2, 1);
            PdfImportedPage page4 = copy.getImportedPage(reader2, 2);
            PdfImportedPage page5 = copy.getImportedPage(reader3, 1);

            BaseFont bfbold = BaseFont.createFont("Courier-Bold", "Cp1252", false);
            BaseFont bf = BaseFont.createFont("Courier", "Cp1252", false);
            BaseFont bf2 = BaseFont.createFont("Helvetica-Bold", "Cp1252", false);

            doc.newPage();
            // The cover comes first, whatever the flags are.
            cb.addTemplate(page5, 1, 0, 0, 1, 0, 0);

            if (i510 != null)
            {
                if (Generate510)
                {
                    doc.newPage();
                    cb.addTemplate(page0, 1, 0, 0, 1, 0, 0);
                    cb.beginText();
                    if (IsDraftMD)
                    {
                        ShowDraftText(ref cb);
                    }
                    // The first page uses 8 points, smaller than the 9 points used on the later
                    // pages.
                    cb.setFontAndSize(bf2, 8);

                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i510.club_ein), LocationX("p1_ein"), LocationY("p1_ein"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, i510.club_name, LocationX("p1_club_name"), LocationY("p1_club_name"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, i510.club_address, LocationX("p1_club_address"), LocationY("p1_club_address"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, i510.club_city, LocationX("p1_club_city"), LocationY("p1_club_city"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, i510.club_state, LocationX("p1_club_state"), LocationY("p1_club_state"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, i510.club_zip, LocationX("p1_club_zip"), LocationY("p1_club_zip"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, i510.date_started, LocationX("p1_date_started"), LocationY("p1_date_started"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, "525990", LocationX("p1_business_code"), LocationY("p1_business_code"), 0);
                    // The counts are joined to an empty string so they print as text. The next
                    // line prints their sum, so 7 residents and 2 non-residents print 9.
                    cb.showTextAligned(Element.ALIGN_LEFT, i510.residents + "", LocationX("p1_residents"), LocationY("p1_residents"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, i510.non_residents + "", LocationX("p1_non_residents"), LocationY("p1_non_residents"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, (i510.non_residents + i510.residents) + "", LocationX("p1_non_residents_and_residents"), LocationY("p1_non_residents_and_residents"), 0);

                    // Each amount is printed as two pieces at two positions: the getIntPart result
                    // right-aligned and the getFloatPart result left-aligned, both called with
                    // false.
                    cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i510.line2, false), LocationX("p1_line2_int"), LocationY("p1_line2_int"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(i510.line2, false), LocationX("p1_line2_float"), LocationY("p1_line2_float"), 0);

                    cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i510.line4, false), LocationX("p1_line4_int"), LocationY("p1_line4_int"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(i510.line4, false), LocationX("p1_line4_float"), LocationY("p1_line4_float"), 0);
                    // The 705 marker appears only when there is at least one non-resident. The
                    // font rises to 12 points for it and then returns to 8.
                    if (i510.non_residents > 0)
                    {
                        cb.setFontAndSize(bf2, 12);
                        cb.showTextAligned(Element.ALIGN_LEFT, "705", LocationX("p1_705"), LocationY("p1_705"), 0);
                        cb.setFontAndSize(bf2, 8);
                    }
                    cb.endText();
                    // checkboxes
                    if (i510.c1_1) { setCheckbox(cb, LocationX("p1_partnership"), LocationY("p1_partnership")); }
                    if (i510.c1_2) { setCheckbox(cb, LocationX("p1_llc"), LocationY("p1_llc")); }
                    if (i510.c2_1) { setCheckbox(cb, LocationX("p1_name_change"), LocationY("p1_name_change")); }
                    if (i510.c2_2) { setCheckbox(cb, LocationX("p1_first_return"), LocationY("p1_first_return")); }
                    if (i510.c2_3) { setCheckbox(cb, LocationX("p1_final"), LocationY("p1_final")); }
                    if (i510.c2_4) { setCheckbox(cb, LocationX("p1_amended"), LocationY("p1_amended")); }
                    doc.newPage();
                    cb.addTemplate(page1, 1, 0, 0, 1, 0, 0);
                    cb.beginText();
                    if (IsDraftMD)
                    {
                        ShowDraftText(ref cb);
                    }
                    cb.setFontAndSize(bf2, 9);
                    cb.showTextAligned(Element.ALIGN_LEFT, i510.phone, LocationX("p2_phone"), LocationY("p2_phone"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, "MARYLAND", LocationX("p2_maryland"), LocationY("p2_maryland"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, i510.years, LocationX("p2_years"), LocationY("p2_years"), 0);
                    cb.endText();
                    // checkboxes
                    if (i510.chb_adj)
                    {
                        setCheckbox(cb, LocationX("p2_adj_yes"), LocationY("p2_adj_yes"));
                    }
                    else
                    {
                        setCheckbox(cb, LocationX("p2_adj_no"), LocationY("p2_adj_no"));
                    }
                    if (i510.chb_passthrough)
                    {
                        setCheckbox(cb, LocationX("p2_passthrough_yes"), LocationY("p2_passthrough_yes"));
                    }
                    else
                    {
                        setCheckbox(cb, LocationX("p2_passthrough_no"), LocationY("p2_passthrough_no"));
                    }
                    // The third page repeats the club name and EIN above the partner table and,
                    // unlike the earlier pages, carries no draft marker.
                    doc.newPage();
                    cb.addTemplate(page2, 1, 0, 0, 1, 0, 0);
                    cb.beginText();
                    cb.setFontAndSize(bf2, 9);
                    cb.showTextAligned(Element.ALIGN_LEFT, i510.club_name, LocationX("b_club_name"), LocationY("b_club_name"), 0);
                    cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i510.club_ein), LocationX("b_club_ein"), LocationY("b_club_ein"), 0);

                    // rowCount is checked before drawing, so 16 partners fill a page. At i = 16 a
                    // fresh copy of the page is stamped, the header is redrawn and the partner
                    // lands on row 0.
                    int rowCount = 0;
                    for (int i = 0; i < i510.getNumOfPartners(); i++)
                    {
                        ReportTaxPrinter2012.C510record_MD record = i510.getPartner(i);
                        if (rowCount == 16)
                        {
                            rowCount = 0;
                            // The open text object is closed before the page break, and a new one
                            // is opened with the font and header reset.
                            cb.endText();
                            doc.newPage();
                            cb.addTemplate(page2, 1, 0, 0, 1, 0, 0);
                            cb.beginText();
                            cb.setFontAndSize(bf2, 9);
                            cb.showTextAligned(Element.ALIGN_LEFT, i510.club_name, LocationX("b_club_name"), LocationY("b_club_name"), 0);

                            cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i510.club_ein), LocationX("b_club_ein"), LocationY("b_club_ein"), 0);
                        }
                        string partnerName = record.name;
                        // Names longer than 21 characters are cut to 20 and get two dots: a
                        // 25-character name prints as 22 characters, while a name of exactly 21
                        // characters prints unchanged.
                        if (partnerName.Length > 21)
                        {
                            partnerName = partnerName.Substring(0, 20) + "..";
                        }
                        // The row offset is built from two located values. With b_step 12 and
                        // b_step_shift 3, row 2 gives (int)(2 * 12) + 3 = 27 points below each
                        // field's base Y.
                        int shift = (int)(rowCount * LocationY("b_step")) + (int)LocationY("b_step_shift");
                        // Numbering uses i + 1 and keeps counting across pages.
                        cb.showTextAligned(Element.ALIGN_LEFT, i + 1 + "", LocationX("b_number"), LocationY("b_number") - shift, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, partnerName, LocationX("b_name"), LocationY("b_name") - shift, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, record.address1, LocationX("b_address1"), LocationY("b_address1") - shift, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, record.address2, LocationX("b_address2"), LocationY("b_address2") - shift, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(record.ssn), LocationX("b_ssn"), LocationY("b_ssn") - shift, 0);

                        // Percent is split into two pieces like the page-one amounts, but through
                        // the one-argument getIntPart and getFloatPart.
                        cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(record.percent), LocationX("b_percent_int"), LocationY("b_percent_int") - shift, 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(record.percent), LocationX("b_percent_float"), LocationY("b_percent_float") - shift, 0);

                        // Text is closed around the resident mark and reopened afterwards, so the
                        // next row or the final endText always finds an open object.
                        cb.endText();
                        // checkboxes
                        if (record.resident)
                        {
                            setCheckbox(cb, LocationX("b_resident_yes"), LocationY("b_resident_yes") - shift);
                        }
                        else
                        {
                            setCheckbox(cb, LocationX("b_resident_no"), LocationY("b_resident_no") - shift);
                        }
                        cb.beginText();
                        rowCount++;
                    }
                    // Closes the object opened for the header or reopened after the last row; with
                    // no partners it closes the header's object.
                    cb.endText();
                }
            }
            // Runs whether or not Generate510 is set, taking partners from i510.
            if (GenerateK1s)
            {
                for (int i = 0; i < i510.getNumOfPartners(); i++)
                {
                    ReportTaxPrinter2012.C510record_MD record = i510.getPartner(i);
                    // An empty list selects everyone. Otherwise Contains compares each boxed entry
                    // with record.memId by Equals, and only matches get a K-1.
                    if (members.Count == 0 || members.Contains(record.memId))
                    {
                        doc.newPage();
                        cb.addTemplate(page3, 1, 0, 0, 1, 0, 0);
                        cb.beginText();
                        cb.setFontAndSize(bf2, 9);
                        cb.showTextAligned(Element.ALIGN_LEFT, i510.club_name, LocationX("k1_club_name"), LocationY("k1_club_name"), 0);
                        // The EIN is printed here as stored, without formatEIN, unlike on the 510
                        // pages.
                        cb.showTextAligned(Element.ALIGN_LEFT, i510.club_ein, LocationX("k1_club_ein"), LocationY("k1_club_ein"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, i510.club_address, LocationX("k1_club_address"), LocationY("k1_club_address"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, i510.club_city, LocationX("k1_club_city"), LocationY("k1_club_city"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, i510.club_state, LocationX("k1_club_state"), LocationY("k1_club_state"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, i510.club_zip, LocationX("k1_club_zip"), LocationY("k1_club_zip"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, record.name, LocationX("k1_member_name"), LocationY("k1_member_name"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, record.address1, LocationX("k1_member_address"), LocationY("k1_member_address"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, record.city, LocationX("k1_member_city"), LocationY("k1_member_city"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, record.state, LocationX("k1_member_state"), LocationY("k1_member_state"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, record.zip, LocationX("k1_member_zip"), LocationY("k1_member_zip"), 0);
                        cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(record.ssn), LocationX("k1_member_ssn"), LocationY("k1_member_ssn"), 0);
                        // The share is record.percent times 100 over line2, rounded to two places:
                        // percent 1500 with line2 6000 prints 25.00. When line2 is zero, 0.00 is
                        // printed instead of dividing.
                        if (i510.line2 != 0)
                        {
                            cb.showTextAligned(Element.ALIGN_LEFT, Math.Round((record.percent * 100) / i510.line2, 2).ToString("0.00"), LocationX("k1_member_percent"), LocationY("k1_member_percent"), 0);
                        }
                        else
                        {
                            cb.showTextAligned(Element.ALIGN_LEFT, "0.00", LocationX("k1_member_percent"), LocationY("k1_member_percent"), 0);
                        }
                        // Replacing the point with three spaces spaces out whole and fractional
                        // digits in the right-aligned string: 1234.50 prints as 1234   50.
                        cb.showTextAligned(Element.ALIGN_RIGHT, record.percent.ToString("0.00").Replace(".", "   "), LocationX("k1_member_line_a1"), LocationY("k1_member_line_a1"), 0);

                        if (i510.line2 != 0)
                        {
                            // Each line applies the partner's fraction of line2 to a club total.
                            // Percent 1500, line2 6000 and tf_interest 200 give 0.25 * 200 =
                            // 50.00, printed as 50   00.
                            cb.showTextAligned(Element.ALIGN_RIGHT, Math.Round(((record.percent) / i510.line2) * i510.tf_interest, 2).ToString("0.00").Replace(".", "   "), LocationX("k1_member_line_b1"), LocationY("k1_member_line_b1"), 0);
                            cb.showTextAligned(Element.ALIGN_RIGHT, Math.Round(((record.percent) / i510.line2) * i510.gov_interest, 2).ToString("0.00").Replace(".", "   "), LocationX("k1_member_line_c1"), LocationY("k1_member_line_c1"), 0);
                        }
                        else
                        {
                            // A zero line2 prints fixed zeros in the same spaced form.
                            cb.showTextAligned(Element.ALIGN_RIGHT, "0.00".Replace(".", "   "), LocationX("k1_member_line_b1"), LocationY("k1_member_line_b1"), 0);
                            cb.showTextAligned(Element.ALIGN_RIGHT, "0.00".Replace(".", "   "), LocationX("k1_member_line_c1"), LocationY("k1_member_line_c1"), 0);
                        }




                        cb.endText();
                        // Exactly one residency box is marked on each K-1.
                        if (record.resident)
                        {
                            setCheckbox(cb, LocationX("k1_member_resident_yes"), LocationY("k1_member_resident_yes"));
                        }
                        else
                        {
                            setCheckbox(cb, LocationX("k1_member_resident_no"), LocationY("k1_member_resident_no"));
                        }
                        // The back page is added after every front and gets only an empty text
                        // block, so each selected partner always takes two pages.
                        doc.newPage();
                        cb.addTemplate(page4, 1, 0, 0, 1, 0, 0);
                        cb.beginText();
                        cb.setFontAndSize(bf2, 9);
                        cb.endText();
                    }
                }
            }
            // Closing finishes the last page and completes the PDF in os.
            doc.close();

        }

        /// <summary>
        /// Follows the same steps as the flag-driven Maryland entry: load the return, add one
        /// partner for each member stored in the IA K-1 table for this club, then pass the filled
        /// return to the GenerateIA overload that draws it.
        /// </summary>
        public void GenerateIA(ref ByteArrayOutputStream os)
        {
            ReportTaxPrinter2012 report = new ReportTaxPrinter2012(club);

            ReportTaxPrinter2012.C1065IA i1065 = report.get1065_IA();

            // Selects the stored member ids for this club; the club id is bound as a parameter.
            IDbCommand cmd = club.DB.Cmd("select tia2_member " +
                                          "   from " + club.DB.Prefix + "ICA_TAX12_IA_K1 " +
                                          "   where tia2_club = @club");
            club.DB.Param(cmd, "@club", club.ID);
            // The ids are collected and the reader disposed before get1065record_IA runs its own
            // lookups.
            ArrayList ids = new ArrayList();
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    ids.Add((int)rs["tia2_member"]);
                }
            }
            foreach (int id in ids)
            {
                ReportTaxPrinter2012.C1065record_IA record = report.get1065record_IA(id);
                // The whole record is passed, while the Maryland path passes its fields one by
                // one.
                i1065.addPartner(record);
            }
            GenerateIA(i1065, ref os);
        }

    }
}
