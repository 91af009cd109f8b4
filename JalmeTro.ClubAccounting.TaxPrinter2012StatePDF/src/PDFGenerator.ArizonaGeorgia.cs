/*
 * Produces a state partnership tax return PDF into a caller-supplied stream for Arizona, and loads
 * the Georgia return data for the current club. For each state, an int overload wraps one member
 * ID in a list, and a list overload loads the return and per-member K-1 records through
 * ReportTaxPrinter2012, reading member IDs from the club database where needed. The Arizona
 * renderer imports template pages from embedded PDF resources and stamps text and checkboxes on
 * them at coordinates looked up by key. The Georgia list overload passes its data to a
 * three-argument GenerateGA overload. Every path reads the shared club field, and the Arizona path
 * also reads IsDraftAZ and the location table that LoadLocations fills.
 */
using System;
using System.Collections;
using System.Data;

using JalmeTro.Util;
using JalmeTro.ClubAccounting;

namespace JalmeTro.ClubAccounting.TaxPrinter2012StatePDF
{
    public partial class PDFGenerator
    {
        #region  AZ PDF

        /// <summary>
        /// Single-member entry point for Arizona. A member value of 0 leaves the list empty, which
        /// the list overload treats as "print a K-1 for every member".
        /// </summary>
        public void GenerateAZ(bool Generate165, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)
        {
            ArrayList a_memberList = new ArrayList();

            // Zero is the "all members" sentinel, so it is not put in the list.
            if (member != 0)
            {
                a_memberList.Add(member);
            }

            GenerateAZ(Generate165, GenerateK1s, a_memberList, ref os);
        }

        /// <summary>
        /// Collects the Form 165 data when Generate165 is set, plus a K-1 record for every member
        /// on file for the club. Only K-1 records whose member is in members, or every record when
        /// members is empty, are flagged for printing. The list passed in is modified in place when
        /// GenerateK1s is false.
        /// </summary>
        public void GenerateAZ(bool Generate165, bool GenerateK1s, ArrayList members, ref java.io.ByteArrayOutputStream os)
        {

            // Appending -1 makes the list non-empty, so the "empty means all" rule below no longer
            // applies. Only member IDs already in the list, plus -1, can then match.
            if (!GenerateK1s)
            {
               members.Add(-1);
            }

            // One report instance serves both the return and every K-1 lookup below.
            ReportTaxPrinter2012 r = new ReportTaxPrinter2012(club);
            ReportTaxPrinter2012.C165AZ c165AZ = null;

            // When Generate165 is false, c165AZ stays null and the renderer skips every Form 165
            // page, including the Schedule E listing.
            if (Generate165)
            {
                c165AZ = r.get165_AZ();
            }

            ArrayList allMembers = new ArrayList();

            // Loads every member with an Arizona K-1 row for this club, whatever was requested.
            // The Schedule E pages list all of them, while only flagged ones get their own K-1
            // page.
            IDbCommand cmd = club.DB.Cmd("select taz2_member " +
                               "  from " + club.DB.Prefix + "ICA_TAX12_AZ_K1 " +
                               "  where taz2_club = @club");
            club.DB.Param(cmd, "@club", club.ID);


            // The using block disposes the reader once all rows have been copied into allMembers.
            using (IDataReader read = cmd.ExecuteReader())
            {
                while (read.Read())
                {
                    allMembers.Add((Int32)read["taz2_member"]);
                }
            }

            ArrayList c165K1AZs = new ArrayList();

            // Each member costs one get165K1_AZ call, in database row order. That row order is
            // also the order of the Schedule E listing and the K-1 pages.
            foreach (int i in allMembers)
            {
                ReportTaxPrinter2012.C165K1_AZ c165K1AZ = r.get165K1_AZ(i);
                // For example, members = {42} flags only member 42. An empty list flags everyone.
                // A list holding only -1 (K-1s off) flags nobody, as long as no member ID is -1.
                c165K1AZ.print = members.Contains(i) || members.Count == 0;

                c165K1AZs.Add(c165K1AZ);
            }


            this.GenerateAZ(c165AZ, c165K1AZs, ref os);
            

        }

        /// <summary>
        /// Writes the whole Arizona PDF to os. The first page is always the irs_az template. The
        /// Form 165 pages and the Schedule E listing follow when i165 is not null. Last comes one
        /// Schedule K-1 page for each entry in K1s whose print flag is set.
        /// </summary>
        public void GenerateAZ(ReportTaxPrinter2012.C165AZ i165, ArrayList K1s, ref java.io.ByteArrayOutputStream os)
        {
            // LocationX and LocationY look up coordinates in the table loaded here, so this call
            // must run before any field is placed.
            this.LoadLocations("az");

            // Four embedded templates are read: the two-page Form 165, the resident K-1, the
            // nonresident K-1, and the single-page irs_az form.
            com.lowagie.text.pdf.PdfReader reader = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.AZ.165.pdf"));
            com.lowagie.text.pdf.PdfReader reader2 = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.AZ.165_SchK-1.pdf"));
            com.lowagie.text.pdf.PdfReader reader3 = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.AZ.165_SchK-1NR.pdf"));
            com.lowagie.text.pdf.PdfReader reader4 = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.AZ.irs_az.pdf"));

            // The document takes its page size from page 1 of Form 165, and every later page keeps
            // that size.
            com.lowagie.text.Document document = new com.lowagie.text.Document(reader.getPageSizeWithRotation(1));
            com.lowagie.text.pdf.PdfWriter writer = com.lowagie.text.pdf.PdfWriter.getInstance(document, os);
            document.open();
            com.lowagie.text.pdf.PdfContentByte cb = writer.getDirectContent();

            document.setPageSize(reader.getPageSizeWithRotation(1));

            // Imported pages are reusable templates, so page3 and page4 can be stamped once per
            // partner without reading the files again.
            com.lowagie.text.pdf.PdfImportedPage page = writer.getImportedPage(reader, 1);
            com.lowagie.text.pdf.PdfImportedPage page2 = writer.getImportedPage(reader, 2);

            com.lowagie.text.pdf.PdfImportedPage page3 = writer.getImportedPage(reader2, 1);

            com.lowagie.text.pdf.PdfImportedPage page4 = writer.getImportedPage(reader3, 1);
            com.lowagie.text.pdf.PdfImportedPage page5 = writer.getImportedPage(reader4, 1);

            // All three fonts use the standard Type 1 base fonts with Cp1252 encoding and are not
            // embedded. Only Helvetica-Bold is used below.
            com.lowagie.text.pdf.BaseFont courierBold = com.lowagie.text.pdf.BaseFont.createFont("Courier-Bold", "Cp1252", false);
            com.lowagie.text.pdf.BaseFont courier = com.lowagie.text.pdf.BaseFont.createFont("Courier", "Cp1252", false);
            com.lowagie.text.pdf.BaseFont helveticaBold = com.lowagie.text.pdf.BaseFont.createFont("Helvetica-Bold", "Cp1252", false);

            // This page is added before the i165 check, so even a K-1-only run starts with the
            // irs_az page.
            document.newPage();
            cb.addTemplate(page5, 1, 0, 0, 1, 0, 0);

            // Everything up to the K-1 loop is Form 165 content and needs the return data.
            if (i165 != null)
            {
                document.newPage();
                cb.addTemplate(page, 1, 0, 0, 1, 0, 0);

                cb.beginText();
                // The draft marking is drawn inside the same text block, before the field font is
                // set.
                if (IsDraftAZ)
                {
                    this.ShowDraftText(ref cb);
                }
                cb.setFontAndSize(helveticaBold, 9);

                // "2012".Substring(2) is "12". When start_date does not end in "12", the dates are
                // written in three parts. For example, "07/01/11" gives "07", "01" and "2011".
                // Dates must have at least eight characters, or Substring throws.
                if ((i165.start_date.EndsWith("2012".Substring(2))) == false)
                {
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString(i165.start_date.Substring(0, 2), 1), LocationX("165_start_date_1"), LocationY("165_start_date_1"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString(i165.start_date.Substring(3, 2), 1), LocationX("165_start_date_2"), LocationY("165_start_date_2"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString("20" + i165.start_date.Substring(6, 2), 1), LocationX("165_start_date_3"), LocationY("165_start_date_3"), 0);

                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString(i165.end_date.Substring(0, 2), 1), LocationX("165_end_date_1"), LocationY("165_end_date_1"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString(i165.end_date.Substring(3, 2), 1), LocationX("165_end_date_2"), LocationY("165_end_date_2"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString("20" + i165.end_date.Substring(6, 2), 1), LocationX("165_end_date_3"), LocationY("165_end_date_3"), 0);
                }

                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i165.club_name, LocationX("165_club_name"), LocationY("165_club_name"), 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i165.club_addr1, LocationX("165_club_addr1"), LocationY("165_club_addr1"), 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i165.club_addr2, LocationX("165_club_addr2"), LocationY("165_club_addr2"), 0);

                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i165.ein), LocationX("165_ein"), LocationY("165_ein"), 0);
                // The business code is a fixed literal, not a value taken from i165.
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, "525990", LocationX("165_business_code"), LocationY("165_business_code"), 0);                
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, (i165.num_of_partners_nr) + "", LocationX("165_num_of_partners_nr"), LocationY("165_num_of_partners_nr"), 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, (i165.num_of_partners_r) + "", LocationX("165_num_of_partners_r"), LocationY("165_num_of_partners_r"), 0);

                // The slashes become spaces, and each character is followed by two spaces. For
                // example, "03/15/05" becomes "0  3     1  5     0  5  ", which is then centred on
                // its location.
                string club_start_date = "";

                string date_start_replace = i165.club_start_date.Replace("/", " ");

                foreach (char space_between_date in date_start_replace)
                {
                    club_start_date += space_between_date + "  ";
                }

                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, club_start_date, LocationX("165_club_start_date"), LocationY("165_club_start_date"), 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i165.c2_text, LocationX("165_c2_text"), LocationY("165_c2_text"), 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i165.c3_text, LocationX("165_c3_text"), LocationY("165_c3_text"), 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i165.c5_text, LocationX("165_c5_text"), LocationY("165_c5_text"), 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i165.c6_text, LocationX("165_c6_text"), LocationY("165_c6_text"), 0);

                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i165.c7_street, LocationX("165_c7_street"), LocationY("165_c7_street"), 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i165.c7_city, LocationX("165_c7_city"), LocationY("165_c7_city"), 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i165.c7_state, LocationX("165_c7_state"), LocationY("165_c7_state"), 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i165.c7_zip, LocationX("165_c7_zip"), LocationY("165_c7_zip"), 0);

                // The adjustment and line amounts are right-aligned and printed through
                // CUtils.getIntPart, so they line up on the right edge of the form's amount
                // column.
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj1), LocationX("165_adj1"), LocationY("165_adj1"), 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj2), LocationX("165_adj2"), LocationY("165_adj2"), 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj3), LocationX("165_adj3"), LocationY("165_adj3"), 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj4), LocationX("165_adj4"), LocationY("165_adj4"), 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj5), LocationX("165_adj5"), LocationY("165_adj5"), 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj6), LocationX("165_adj6"), LocationY("165_adj6"), 0);

                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.a2), LocationX("165_a2"), LocationY("165_a2"), 0);

                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.b3), LocationX("165_b3"), LocationY("165_b3"), 0);
                // The text block is ended here, and the checkbox marks below are drawn after it
                // through setCheckbox.
                cb.endText();


                // The calendar-year box is always ticked, whatever the dates show.
                setCheckbox(cb, LocationX("165_calendar_year"), LocationY("165_calendar_year"));

                if (i165.amended == false)  //original
                {
                    setCheckbox(cb, LocationX("165_original"), LocationY("165_original"));
                }
                else //amended
                {
                    setCheckbox(cb, LocationX("165_amended"), LocationY("165_amended"));
                }


                // Mirrors the date test above: a club start date ending in "12" ticks the
                // first-return box.
                if (i165.club_start_date.EndsWith("2012".Substring(2)))
                {
                    setCheckbox(cb, LocationX("165_first_return"), LocationY("165_first_return"));
                }

                if (i165.address_change)
                {
                    setCheckbox(cb, LocationX("165_address_change"), LocationY("165_address_change"));
                }

                // The composite-return box is ticked on every return.
                setCheckbox(cb, LocationX("165_composite_return"), LocationY("165_composite_return"));



                if (i165.c1)
                {
                    setCheckbox(cb, LocationX("165_c1_yes"), LocationY("165_c1_yes"));
                }
                else
                {
                    setCheckbox(cb, LocationX("165_c1_no"), LocationY("165_c1_no"));
                }


                // Unlike c1, c3, c4 and c5, a false c2 ticks the yes box and a true c2 ticks the
                // no box.
                if (i165.c2 == false)
                {
                    setCheckbox(cb, LocationX("165_c2_yes"), LocationY("165_c2_yes"));
                }
                else
                {
                    setCheckbox(cb, LocationX("165_c2_no"), LocationY("165_c2_no"));
                }

                if (i165.c3)
                {
                    setCheckbox(cb, LocationX("165_c3_yes"), LocationY("165_c3_yes"));
                }
                else
                {
                    setCheckbox(cb, LocationX("165_c3_no"), LocationY("165_c3_no"));
                }

                if (i165.c4)
                {
                    setCheckbox(cb, LocationX("165_c4_yes"), LocationY("165_c4_yes"));
                }
                else
                {
                    setCheckbox(cb, LocationX("165_c4_no"), LocationY("165_c4_no"));
                }

                if (i165.c5)
                {
                    setCheckbox(cb, LocationX("165_c5_yes"), LocationY("165_c5_yes"));
                }
                else
                {
                    setCheckbox(cb, LocationX("165_c5_no"), LocationY("165_c5_no"));
                }

                // Page 2 of Form 165 repeats only the club name and EIN.
                document.newPage();
                cb.addTemplate(page2, 1, 0, 0, 1, 0, 0);

                cb.beginText();
                if (IsDraftAZ)
                {
                    this.ShowDraftText(ref cb);
                }
                cb.setFontAndSize(helveticaBold, 9);

                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i165.club_name, LocationX("165_p2_club_name"), LocationY("165_p2_club_name"), 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i165.ein), LocationX("165_p2_ein"), LocationY("165_p2_ein"), 0);


                cb.endText();


                // The Schedule E listing goes on blank pages with no template, drawn at fixed
                // coordinates rather than from the location table.
                document.newPage();
                cb.beginText();
                cb.setFontAndSize(helveticaBold, 12);

                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, "Schedule E - Partner Information", 50, 750, 0);
                cb.setFontAndSize(helveticaBold, 9);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, "Club Name: " + i165.club_name, 50, 730, 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, "Club EIN:  " + CUtils.formatEIN(i165.ein), 50, 710, 0);
                // Nine partners fit on a page, so the total is ceil(count / 9). For example, 20
                // K-1s gives ceil(2.22) = 3, printed as "Page 1 of 3".
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, "Page 1 of " + (Math.Round(Math.Ceiling((K1s.Count + 0.0) / 9.0), 0)), 500, 750, 0);


                // Counts the slot (0 to 8) on the current listing page. It covers every K-1,
                // whatever its print flag.
                int c5_extra_page = 0;
                for (int c5_count = 0; c5_count < K1s.Count; c5_count++)
                {

                    ReportTaxPrinter2012.C165K1_AZ K1 = (ReportTaxPrinter2012.C165K1_AZ)K1s[c5_count];

                    // When the tenth slot would be used, the text block is closed, a new page is
                    // started and the heading is repeated.
                    if (c5_extra_page == 9)
                    {
                        c5_extra_page = 0;
                        cb.endText();

                        document.newPage();
                        cb.beginText();
                        cb.setFontAndSize(helveticaBold, 12);

                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, "Schedule E - Partner Information", 50, 750, 0);
                        cb.setFontAndSize(helveticaBold, 9);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, "Club Name: " + i165.club_name, 50, 730, 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, "Club EIN:  " + CUtils.formatEIN(i165.ein), 50, 710, 0);
                        // c5_count is a multiple of 9 here, so the page number is count / 9 + 1.
                        // For example, c5_count = 9 gives page 2 and c5_count = 18 gives page 3.
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, "Page " + (Math.Round(Math.Ceiling(((c5_count + 0.0) / 9.0) + 1), 0)) + " of " + (Math.Round(Math.Ceiling((K1s.Count + 0.0) / 9.0), 0)), 500, 750, 0);
                    }

                    // Each partner entry takes three lines, 15 points apart, and entries are 70
                    // points apart. Slot 0 starts at y = 680 and slot 8 at 680 - 560 = 120.
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, "Partner's info:  " + K1.addr1 + ", " + K1.addr2 + ", " + K1.addr3, 50, 680 - (c5_extra_page * 70), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, "Partner's ssn:  " + CUtils.formatSSN(K1.ssn), 50, 665 - (c5_extra_page * 70), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, "Pro rata share of line 5 amount: " + K1.ppa + "%", 50, 650 - (c5_extra_page * 70), 0);

                    c5_extra_page++;
                }
                cb.endText();

            }

            // Runs even when i165 is null, so K-1 pages can be produced on their own. Unflagged
            // records were needed only for the Schedule E listing.
            foreach (ReportTaxPrinter2012.C165K1_AZ K1 in K1s)
            {
                if (K1.print)
                {
                    bool resident = K1.resident;

                    document.newPage();

                    // The resident flag chooses the template here and the set of location keys
                    // below ("res_" or "nr_"), so both must agree.
                    if (resident)
                    {
                        cb.addTemplate(page3, 1, 0, 0, 1, 0, 0);
                    }
                    else
                    {
                        cb.addTemplate(page4, 1, 0, 0, 1, 0, 0);
                    }

                    cb.beginText();
                    if (IsDraftAZ)
                    {
                        this.ShowDraftText(ref cb);
                    }
                    cb.setFontAndSize(helveticaBold, 9);


                    if (resident)
                    {
                        // Uses the same "ends in 12" rule and the same MM/DD/YY slicing as Form
                        // 165, but with the K-1's own dates.
                        if ((K1.start_date.EndsWith("2012".Substring(2))) == false)
                        {
                            cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString(K1.start_date.Substring(0, 2), 1), LocationX("res_start_date_1"), LocationY("res_start_date_1"), 0);
                            cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString(K1.start_date.Substring(3, 2), 1), LocationX("res_start_date_2"), LocationY("res_start_date_2"), 0);
                            cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString("20" + K1.start_date.Substring(6, 2), 1), LocationX("res_start_date_3"), LocationY("res_start_date_3"), 0);

                            cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString(K1.end_date.Substring(0, 2), 1), LocationX("res_end_date_1"), LocationY("res_end_date_1"), 0);
                            cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString(K1.end_date.Substring(3, 2), 1), LocationX("res_end_date_2"), LocationY("res_end_date_2"), 0);
                            cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString("20" + K1.end_date.Substring(6, 2), 1), LocationX("res_end_date_3"), LocationY("res_end_date_3"), 0);

                        }


                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(K1.ein), LocationX("res_ein"), LocationY("res_ein"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, K1.club_addr1, LocationX("res_club_addr1"), LocationY("res_club_addr1"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, K1.club_addr2, LocationX("res_club_addr2"), LocationY("res_club_addr2"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, K1.club_addr3, LocationX("res_club_addr3"), LocationY("res_club_addr3"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(K1.ssn), LocationX("res_ssn"), LocationY("res_ssn"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, K1.addr1, LocationX("res_addr1"), LocationY("res_addr1"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, K1.addr2, LocationX("res_addr2"), LocationY("res_addr2"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, K1.addr3, LocationX("res_addr3"), LocationY("res_addr3"), 0);

                        // The ppb through poa fields are printed right-aligned exactly as stored
                        // on the K-1 record, without CUtils formatting.
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, K1.ppb, LocationX("res_ppb"), LocationY("res_ppb"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, K1.ppa, LocationX("res_ppa"), LocationY("res_ppa"), 0);


                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, K1.plb, LocationX("res_plb"), LocationY("res_plb"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, K1.pla, LocationX("res_pla"), LocationY("res_pla"), 0);

                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, K1.pob, LocationX("res_pob"), LocationY("res_pob"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, K1.poa, LocationX("res_poa"), LocationY("res_poa"), 0);

                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, "Individual", LocationX("res_individual"), LocationY("res_individual"), 0);


                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(K1.line1), LocationX("res_line1"), LocationY("res_line1"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, CUtils.getIntPart(K1.line2), LocationX("res_line2_p1"), LocationY("res_line2_p1"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, getExtendedString(CUtils.getFloatPart(K1.line2, false, false, 6), 4), LocationX("res_line2_p2"), LocationY("res_line2_p2"), 0);

                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(Math.Round(K1.line3, 0), false, true), LocationX("res_line3"), LocationY("res_line3"), 0);


                        cb.endText();


                        // As on Form 165, the calendar-year box is always ticked, and exactly one
                        // of original or amended is ticked.
                        setCheckbox(cb, LocationX("res_calendar_year"), LocationY("res_calendar_year"));

                        if (K1.amended == false)
                        {
                            setCheckbox(cb, LocationX("res_original"), LocationY("res_original")); //original
                        }
                        else
                        {
                            setCheckbox(cb, LocationX("res_amended"), LocationY("res_amended")); //amended
                        }


                    }
                    else //Not Resident
                    {
                        // The nonresident branch repeats the resident steps using the "nr_"
                        // location keys.
                        if ((K1.start_date.EndsWith("2012".Substring(2))) == false)
                        {
                            cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString(K1.start_date.Substring(0, 2), 1), LocationX("nr_start_date_1"), LocationY("nr_start_date_1"), 0);
                            cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString(K1.start_date.Substring(3, 2), 1), LocationX("nr_start_date_2"), LocationY("nr_start_date_2"), 0);
                            cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString("20" + K1.start_date.Substring(6, 2), 1), LocationX("nr_start_date_3"), LocationY("nr_start_date_3"), 0);

                            cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString(K1.end_date.Substring(0, 2), 1), LocationX("nr_end_date_1"), LocationY("nr_end_date_1"), 0);
                            cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString(K1.end_date.Substring(3, 2), 1), LocationX("nr_end_date_2"), LocationY("nr_end_date_2"), 0);
                            cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, this.getExtendedString("20" + K1.end_date.Substring(6, 2), 1), LocationX("nr_end_date_3"), LocationY("nr_end_date_3"), 0);

                        }


                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(K1.ein), LocationX("nr_ein"), LocationY("nr_ein"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, K1.club_addr1, LocationX("nr_club_addr1"), LocationY("nr_club_addr1"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, K1.club_addr2, LocationX("nr_club_addr2"), LocationY("nr_club_addr2"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, K1.club_addr3, LocationX("nr_club_addr3"), LocationY("nr_club_addr3"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(K1.ssn), LocationX("nr_ssn"), LocationY("nr_ssn"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, K1.addr1, LocationX("nr_addr1"), LocationY("nr_addr1"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, K1.addr2, LocationX("nr_addr2"), LocationY("nr_addr2"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, K1.addr3, LocationX("nr_addr3"), LocationY("nr_addr3"), 0);

                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, K1.ppb, LocationX("nr_ppb"), LocationY("nr_ppb"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, K1.ppa, LocationX("nr_ppa"), LocationY("nr_ppa"), 0);


                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, K1.plb, LocationX("nr_plb"), LocationY("nr_plb"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, K1.pla, LocationX("nr_pla"), LocationY("nr_pla"), 0);

                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, K1.pob, LocationX("nr_pob"), LocationY("nr_pob"), 0);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, K1.poa, LocationX("nr_poa"), LocationY("nr_poa"), 0);

                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, "Individual", LocationX("nr_individual"), LocationY("nr_individual"), 0);

                        // Line12a is a ready-made string, centred on its location.
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_CENTER, K1.line12a, LocationX("nr_line12a"), LocationY("nr_line12a"), 0);

                        cb.endText();


                        setCheckbox(cb, LocationX("nr_calendar_year"), LocationY("nr_calendar_year"));

                        if (K1.amended == false)
                        {
                            setCheckbox(cb, LocationX("nr_original"), LocationY("nr_original")); //original
                        }
                        else
                        {
                            setCheckbox(cb, LocationX("nr_amended"), LocationY("nr_amended")); //amended
                        }


                    }
                }
            }
            // Closing the document completes the PDF in os. The caller reads the result from the
            // same stream it passed in.
            document.close();
        }


        #endregion

        #region  Georgia PDF

        /// <summary>
        /// Single-member entry point for Georgia. As with Arizona, 0 leaves the list empty, which
        /// the list overload turns into "every member".
        /// </summary>
        public void GenerateGA(bool Generate700, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)
        {
            ArrayList a_memberList = new ArrayList();

            if (member != 0)
            {
                a_memberList.Add(member);
            }

            GenerateGA(Generate700, GenerateK1s, a_memberList, ref os);
        }

        /// <summary>
        /// Builds the Form 700 data when Generate700 is set, plus one K-1 for each member ID.
        /// Unlike Arizona, only the selected members are loaded, and the caller's list may be
        /// filled or cleared in place.
        /// </summary>
        public void GenerateGA(bool Generate700, bool GenerateK1s, ArrayList members, ref java.io.ByteArrayOutputStream os)
        {
            

            ReportTaxPrinter2012 r = new ReportTaxPrinter2012(club);
            ReportTaxPrinter2012.C700GA c700GA = null;

            if (Generate700)
            {
                c700GA = r.get700_GA();
            }

            // An empty list with K-1s on is filled from the club's Georgia K-1 rows. A non-empty
            // list is used as given, so duplicate IDs give duplicate K-1 records.
            if (GenerateK1s)
            {
                if (members.Count == 0)
                {
                    IDbCommand cmd = club.DB.Cmd("select tga2_member " +
                                   "  from " + club.DB.Prefix + "ICA_TAX12_GA_K1 " +
                                   "  where tga2_club = @club");
                    club.DB.Param(cmd, "@club", club.ID);


                    using (IDataReader read = cmd.ExecuteReader())
                    {
                        while (read.Read())
                        {
                            members.Add((Int32)read["tga2_member"]);
                        }
                    }
                }
            }
            else
            {
                // With K-1s off, the list is emptied, so no get700K1_GA calls are made.
                members.Clear();
            }

            ArrayList c700K1GAs = new ArrayList();

            // The K-1 records keep the order of the member list, which for a database fill is row
            // order.
            foreach (int i in members)
            {
                ReportTaxPrinter2012.C700K1_GA c700K1GA = r.get700K1_GA(i);

                c700K1GAs.Add(c700K1GA);
            }
            
            // The three-argument GenerateGA overload does the rendering. c700GA is null when
            // Generate700 is false.
            this.GenerateGA(c700GA, c700K1GAs, ref os);
        }

      

        #endregion

    }
}
