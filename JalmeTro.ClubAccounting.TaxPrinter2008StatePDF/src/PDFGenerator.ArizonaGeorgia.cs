/*
 * Builds the Arizona and Georgia partnership PDFs by stamping text and checkmarks onto blank form
 * pages loaded from embedded resources, writing the result into a caller-supplied output stream.
 * Each state has three overloads that chain together. The member-ID overload wraps one ID into a
 * list. The list overload reads data through ReportTaxPrinter2008 and the club database. The
 * object overload lays out the pages. Both layouts start with an instructions page, then add the
 * main return pages if a return object is given, then the K-1 or attachment pages. Arizona looks
 * up field positions by key after LoadLocations, while Georgia uses fixed coordinates.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using java.io;
using com.lowagie.text;
using com.lowagie.text.pdf;

using JalmeTro.ClubAccounting;

namespace JalmeTro.ClubAccounting.TaxPrinter2008StatePDF
{
    public partial class PDFGenerator
	{
        /// <summary>
        /// Generates an AZ PDF file based on the specified parameters.
        /// </summary>
        /// <param name="Generate165">Whether or not to generate an AZ-165 at all.</param>
        /// <param name="GenerateK1s">Whether or not to generate any K-1s at all.</param>
        /// <param name="member">If 0, generate the K-1 for all members; otherwise, generate the K-1 for this member ID.</param>
        public void GenerateAZ(bool Generate165, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)
        {
            // A member of 0 leaves the list empty, and the next overload reads an empty list as
            // "all members". For example, member 42 becomes the list [42] and member 0 becomes [].
            System.Collections.ArrayList member_values = new System.Collections.ArrayList();
            if (member != 0)
            {
                member_values.Add(member);
            }
            // The stream is passed on by reference so the final overload's writer fills the
            // caller's stream.
            GenerateAZ(Generate165, GenerateK1s, member_values, ref os);
        }
        /// <summary>
        /// Generates an AZ PDF file based on the specified parameters.
        /// </summary>
        /// <param name="Generate165">Whether or not to generate an AZ-165 at all.</param>
        /// <param name="GenerateK1s">Whether or not to generate any K-1s at all.</param>
        /// <param name="members">The member IDs to generate K-1s for. If empty, generate for all.</param>
        public void GenerateAZ(bool Generate165, bool GenerateK1s, System.Collections.ArrayList members, ref java.io.ByteArrayOutputStream os)
        {
            // Adding -1 makes the list non-empty, so the "empty means all" rule below no longer
            // applies and only a member ID of -1 could match. This adds to the list the caller
            // passed in.
            if (!GenerateK1s)
                members.Add(-1);
            // One report object supplies both the 165 data and every K-1, all built for the same
            // club.
            ReportTaxPrinter2008 rep = new ReportTaxPrinter2008(club);
            //Passing null rather than an empty 165 disables the generation of the 165, if Generate165 is false.
            ReportTaxPrinter2008.C165AZ i165 = Generate165 ? rep.get165_AZ() : null;

            // Every member with an AZ K-1 row for this club is read here, whatever was requested.
            // The Schedule E listing later needs all partners, not just the ones whose K-1s will
            // print.
            ArrayList members_in_db = new ArrayList();
            IDbCommand cmd = club.DB.Cmd("select taz2_member" + "   from " + club.DB.Prefix + "ICA_TAX08_AZ_K1" + "   where taz2_club = @club");
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    // The cast expects the member column to come back as an int.
                    members_in_db.Add((int)rs["taz2_member"]);
                }
            }
            ArrayList K1s = new ArrayList();
            // A K-1 object is built for every member in the database, including ones that will not
            // get their own K-1 page.
            foreach (int member_id in members_in_db)
            {
                ReportTaxPrinter2008.C165K1_AZ K1 = rep.get165K1_AZ(member_id);
                // print is true when the list is empty or names this member. Examples: [] prints
                // all, [7] prints only member 7, and [-1] (K-1s turned off) prints none.
                K1.print = (members.Contains(member_id) || members.Count == 0);
                K1s.Add(K1);

            }

            // The K-1 list still holds every member so the partner listing stays complete, and
            // each K-1 page is controlled by its print flag.
            GenerateAZ(i165, K1s, ref os);
        }

        /// <summary>
        /// Generates an AZ PDF file based on the existing 165, and all K-1s willing to be printed.
        /// </summary>
        /// <param name="i165">The entire AZ-165 object, or null to not generate the 165 at all.</param>
        /// <param name="K1s">The ArrayList of AZ K-1 objects, of which each is marked "print = true" or "print = false".</param>
        public void GenerateAZ(ReportTaxPrinter2008.C165AZ i165, System.Collections.ArrayList K1s, ref java.io.ByteArrayOutputStream os)
        {
            // LoadLocations("az") must run before any LocationX/LocationY call below, because
            // those resolve keys such as "165_club_name" and "res_ssn" against the loaded
            // positions.
            LoadLocations("az");
            // Each form comes from an embedded resource: the 165, the resident K-1, the
            // nonresident K-1 and the instructions page.
            PdfReader IRSForm = new PdfReader(GetSByteFromResource("IRSForms.AZ.165.pdf"));
            PdfReader IRSFormK1 = new PdfReader(GetSByteFromResource("IRSForms.AZ.165_SchK-1.pdf"));
            PdfReader IRSFormK1NR = new PdfReader(GetSByteFromResource("IRSForms.AZ.165_SchK-1NR.pdf"));
            PdfReader IRSFormE = new PdfReader(GetSByteFromResource("IRSForms.AZ.irs_az.pdf"));
            // The document takes its page size from page 1 of the 165 form, so every output page,
            // including the plain partner listing, uses that size.
            com.lowagie.text.Document doc = new com.lowagie.text.Document(IRSForm.getPageSizeWithRotation(1));
            // The writer sends its PDF output into os. The file is only complete after doc.close
            // at the end of this method.
            PdfWriter writer = PdfWriter.getInstance(doc, os);

            doc.open();
            PdfContentByte cb = writer.getDirectContent();

            // Pages started by later newPage calls use this size.
            doc.setPageSize(IRSForm.getPageSizeWithRotation(1));

            //FILING INFORMATION ONLY
            PdfImportedPage p165 = writer.getImportedPage(IRSForm, 1);
            // An imported page can be stamped onto many output pages. For example, p165k1 backs
            // every resident K-1 page.
            PdfImportedPage p165p2 = writer.getImportedPage(IRSForm, 2);
            PdfImportedPage p165k1 = writer.getImportedPage(IRSFormK1, 1);
            PdfImportedPage p165k1nr = writer.getImportedPage(IRSFormK1NR, 1);

            //INSTRUCTIONS ONLY
            PdfImportedPage pirs = writer.getImportedPage(IRSFormE, 1);
            
            BaseFont courierBold = BaseFont.createFont("Courier-Bold", BaseFont.CP1252, false);
            BaseFont courier = BaseFont.createFont("Courier", BaseFont.CP1252, false);
            // Only helveticaBold is used for the text drawn in this method. The fonts use the
            // CP1252 encoding and are created with embedding turned off.
            BaseFont helveticaBold = BaseFont.createFont("Helvetica-Bold", BaseFont.CP1252, false);

            // The instructions page is added first and always, even when the 165 is null and no
            // K-1 is marked to print.
            doc.newPage();
            
            // The identity matrix (1,0,0,1,0,0) draws the imported page at its own size from the
            // origin.
            cb.addTemplate(pirs, 1f, 0, 0, 1, 0, 0);

            // A null i165 skips the 165's two pages and the partner listing. The K-1 loop below
            // still runs.
            if (i165 != null)
            {
                doc.newPage();
                cb.addTemplate(p165, 1f, 0, 0, 1, 0, 0);

                // Every showTextAligned call must sit between beginText and endText. This block
                // stays open until the 165's first-page text is done.
                cb.beginText();
                // Draft text is added to each form page when IsDraftAZ is set.
                if (IsDraftAZ) ShowDraftText(ref cb);

                cb.setFontAndSize(helveticaBold, 9);
                // "2008".Substring(2) is "08", so the date fields are filled only when start_date
                // does not end in 08. The dates are read as MM/DD/YY. For example, "07/01/07"
                // gives month "07", day "01" and year "2007". The end date is printed under the
                // same start-date test, and a shorter string would make Substring throw.
                if (!i165.start_date.EndsWith ("2008".Substring (2))) {
                // Month
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(i165.start_date.Substring(0, 2), 1),
                    LocationX("165_start_date_1"), LocationY("165_start_date_1"), 0);
                // Day
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(i165.start_date.Substring(3, 2), 1),
                    LocationX("165_start_date_2"), LocationY("165_start_date_2"), 0);
                // Year
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString("20" + i165.start_date.Substring(6, 2), 1),
                    LocationX("165_start_date_3"), LocationY("165_start_date_3"), 0);
                // Month
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(i165.end_date.Substring(0, 2), 1),
                    LocationX("165_end_date_1"), LocationY("165_end_date_1"), 0);
                // Day
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(i165.end_date.Substring(3, 2), 1),
                    LocationX("165_end_date_2"), LocationY("165_end_date_2"), 0);
                // Year
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString("20" + i165.end_date.Substring(6, 2), 1),
                    LocationX("165_end_date_3"), LocationY("165_end_date_3"), 0);
                } // if the tax period does not start in 2008

                // The club's name
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.club_name,
                    LocationX("165_club_name"), LocationY("165_club_name"), 0);
                // Permanent Mailing Address 1
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.club_addr1,
                    LocationX("165_club_addr1"), LocationY("165_club_addr1"), 0);
                // Permanent Mailing Address 2
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.club_addr2,
                    LocationX("165_club_addr2"), LocationY("165_club_addr2"), 0);

                // EIN
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i165.ein),
                    LocationX("165_ein"), LocationY("165_ein"), 0);
                
                // Business Code Number
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "525990",
                    LocationX("165_business_code"), LocationY("165_business_code"), 0);

                // Number of non-resident partners
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.num_of_partners_nr + "",
                    LocationX("165_num_of_partners_nr"), LocationY("165_num_of_partners_nr"), 0);
                // Number of resident partners
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.num_of_partners_r + "",
                    LocationX("165_num_of_partners_r"), LocationY("165_num_of_partners_r"), 0);
                
                // Date club opened
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(i165.club_start_date, 2).Replace("/",""),
                    LocationX("165_club_start_date"), LocationY("165_club_start_date"), 0);

                // C2 text
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.c2_text,
                    LocationX("165_c2_text"), LocationY("165_c2_text"), 0);

                // C3 text
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.c3_text,
                    LocationX("165_c3_text"), LocationY("165_c3_text"), 0);

                // C5 text
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.c5_text,
                    LocationX("165_c5_text"), LocationY("165_c5_text"), 0);

                // C6 text
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.c6_text,
                    LocationX("165_c6_text"), LocationY("165_c6_text"), 0);

                // C7 text
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.c7_text,
                    LocationX("165_c7_text"), LocationY("165_c7_text"), 0);

                // Line 4
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj1),
                    LocationX("165_adj1"), LocationY("165_adj1"), 0);

                // Line 5
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj2),
                    LocationX("165_adj2"), LocationY("165_adj2"), 0);

                // Line 6
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj3),
                    LocationX("165_adj3"), LocationY("165_adj3"), 0);

                // Line 7
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj4),
                    LocationX("165_adj4"), LocationY("165_adj4"), 0);

                // Line 8
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj5),
                    LocationX("165_adj5"), LocationY("165_adj5"), 0);

                // Line 9
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj6),
                    LocationX("165_adj6"), LocationY("165_adj6"), 0);

                // Withholding sum
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.a2),
                    LocationX("165_a2"), LocationY("165_a2"), 0);

                // The Sum of A1 Through A2
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.b3),
                    LocationX("165_b3"), LocationY("165_b3"), 0);

                // The text block has to be closed here because setCheckbox draws outside text
                // mode.
                cb.endText();

                //Add the check here so that writing the text does not wipe it off
                //Calendar Year Limit Filers Only
                setCheckbox(cb, LocationX("165_calendar_year"), LocationY("165_calendar_year"));

                // Exactly one of the Original and Amended boxes is marked.
                if (!i165.amended)
                {
                    setCheckbox(cb, LocationX("165_original"), LocationY("165_original"));
                }
                else
                {
                    setCheckbox(cb, LocationX("165_amended"), LocationY("165_amended"));
                }
                
                // A club_start_date such as "03/15/08" marks the first-return box. Any other year
                // leaves it empty.
                if((i165.club_start_date.EndsWith("08")))
                {//Mark the first return only if the club started in 2008
                    setCheckbox(cb, LocationX("165_first_return"), LocationY("165_first_return"));
                }
                
                if (i165.address_change)
                {
                    setCheckbox(cb, LocationX("165_address_change"), LocationY("165_address_change"));
                }

                // The composite-return box is marked on every 165, with no condition.
                setCheckbox(cb, LocationX("165_composite_return"), LocationY("165_composite_return"));

                //C1 YES?
                if (i165.c1)
                {
                    // For C1, C3, C4 and C5, exactly one of the Yes or No boxes is marked, chosen
                    // directly from the matching boolean.
                    setCheckbox(cb, LocationX("165_c1_yes"), LocationY("165_c1_yes"));
                }
                else
                {
                    setCheckbox(cb, LocationX("165_c1_no"), LocationY("165_c1_no"));
                }
                
                //C2 YES?
                if (!i165.c2)
                {
                    setCheckbox(cb, LocationX("165_c2_yes"), LocationY("165_c2_yes"));
                }
                else
                {
                    setCheckbox(cb, LocationX("165_c2_no"), LocationY("165_c2_no"));
                }

                //C3 YES?
                if (i165.c3)
                {
                    setCheckbox(cb, LocationX("165_c3_yes"), LocationY("165_c3_yes"));
                }
                else
                {
                    setCheckbox(cb, LocationX("165_c3_no"), LocationY("165_c3_no"));
                }

                //C4 YES?
                if (i165.c4)
                {
                    setCheckbox(cb, LocationX("165_c4_yes"), LocationY("165_c4_yes"));
                }
                else
                {
                    setCheckbox(cb, LocationX("165_c4_no"), LocationY("165_c4_no"));
                }

                //C5 YES?
                if (i165.c5)
                {
                    setCheckbox(cb, LocationX("165_c5_yes"), LocationY("165_c5_yes"));
                }
                else
                {
                    setCheckbox(cb, LocationX("165_c5_no"), LocationY("165_c5_no"));
                }
                
                // The second page of the 165 repeats only the club name and EIN on its own
                // template.
                doc.newPage();

                cb.addTemplate(p165p2, 1f, 0, 0, 1, 0, 0);

                cb.beginText();
                if (IsDraftAZ) ShowDraftText(ref cb);
                // The font is set again because each beginText block starts with its own text
                // state.
                cb.setFontAndSize (helveticaBold, 9);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.club_name,
                    LocationX("165_p2_club_name"), LocationY("165_p2_club_name"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i165.ein),
                    LocationX("165_p2_ein"), LocationY("165_p2_ein"), 0);

                // This closes page 2's text before the partner listing starts a new page.
                cb.endText();

                //Extra PDF page listing the partners
                doc.newPage();
                // The partner listing has no template. Its header and entries are plain text at
                // fixed coordinates.
                cb.beginText();

                cb.setFontAndSize(helveticaBold, 12);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Schedule E - Partner Information", 50f, 750f, 0);

                cb.setFontAndSize(helveticaBold, 9);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Club Name: " + i165.club_name, 50f, 730f, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Club EIN:  " + CUtils.formatEIN(i165.ein), 50f, 710f, 0);
                // The total page count is ceil(K1s.Count / 9), because each listing page holds 9
                // partners. For example, 20 K-1s gives ceil(2.22) = 3, shown as "Page 1 of 3".
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Page 1 of " + Math.Round(Math.Ceiling((double)(K1s.Count + 0) / 9), 0), 500f, 750f, 0);

                // counter is the slot (0 to 8) on the current listing page. It sets each entry's
                // vertical offset.
                int counter = 0;
                ReportTaxPrinter2008.C165K1_AZ K1_R;
                // Every K-1 is listed here whether or not its print flag is set, so the listing
                // covers all partners.
                for (int p = 0; p < K1s.Count; p++)
                {
                    K1_R = (ReportTaxPrinter2008.C165K1_AZ)(K1s[p]);
                    // A counter of 9 means slots 0 to 8 are used, so a fresh page with the same
                    // header is started before this entry is drawn.
                    if (counter == 9)
                    {//PDF page is full, so start a new page
                        counter = 0;

                        // The text block is closed before newPage and reopened after it, so text
                        // never spans two pages.
                        cb.endText();
                        doc.newPage();
                        cb.beginText();

                        cb.setFontAndSize(helveticaBold, 12);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Schedule E - Partner Information", 50f, 750f, 0);

                        cb.setFontAndSize(helveticaBold, 9);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Club Name: " + i165.club_name, 50f, 730f, 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Club EIN:  " + CUtils.formatEIN(i165.ein), 50f, 710f, 0);
                        // At this point p is a multiple of 9, so p/9 + 1 is the new page number.
                        // For example, p = 9 gives "Page 2" and p = 18 gives "Page 3".
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Page " + Math.Round(Math.Ceiling((double)(p + 0) / 9 + 1), 0) +
                            " of " + Math.Round(Math.Ceiling((double)(K1s.Count + 0) / 9), 0), 500f, 750f, 0);
                    }

                    // Each entry takes 70 points and three lines, 15 points apart. Slot 0 draws at
                    // 680, 665 and 650, and slot 8 at 120, 105 and 90.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT,
                        "Partner's info:  " + K1_R.addr1 + ", " + K1_R.addr2 + ", " + K1_R.addr3, 50f, 680 - (counter * 70), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT,
                        "Partner's ssn:  " + CUtils.formatSSN(K1_R.ssn), 50f, 665 - (counter * 70), 0);

                    // ppa is printed as given with a percent sign added. No formatting is applied
                    // here.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT,
                        "Pro rata share of line 5 amount: " + K1_R.ppa + "%",
                        50f, 650 - (counter * 70), 0);

                    counter++;
                }
                // This closes the last listing page's text block.
                cb.endText();
            } //PRINT 165 CASE // i165 != null


            // This loop runs whether or not the 165 was drawn. Each K-1 whose print flag is true
            // gets exactly one page.
            foreach (ReportTaxPrinter2008.C165K1_AZ K1 in K1s) {
                if (K1.print) {
                    bool resident = K1.resident;
                    doc.newPage();
                    // The resident flag picks both the template and the key prefix used below:
                    // "res_" for residents and "nr_" for nonresidents.
                    if (resident) {
                        cb.addTemplate(p165k1, 1f, 0, 0, 1, 0, 0);
                    } else {
                        cb.addTemplate(p165k1nr, 1f, 0, 0, 1, 0, 0);
                    }

                    cb.beginText();
                    if (IsDraftAZ) ShowDraftText(ref cb);
                    cb.setFontAndSize(helveticaBold, 9);

                    if (resident) {
                        // Same date rule as on the 165: a start date ending in "08" leaves both
                        // period dates blank.
                        if (!K1.start_date.EndsWith ("2008".Substring (2))) {
                            // Month
                            cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(K1.start_date.Substring(0, 2), 1),
                                LocationX("res_start_date_1"), LocationY("res_start_date_1"), 0);
                            // Day
                            cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(K1.start_date.Substring(3, 2), 1),
                                LocationX("res_start_date_2"), LocationY("res_start_date_2"), 0);
                            // Year
                            cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString("20" + K1.start_date.Substring(6, 2), 1),
                                LocationX("res_start_date_3"), LocationY("res_start_date_3"), 0);
                            // Month
                            cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(K1.end_date.Substring(0, 2), 1),
                                LocationX("res_end_date_1"), LocationY("res_end_date_1"), 0);
                            // Day
                            cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(K1.end_date.Substring(3, 2), 1),
                                LocationX("res_end_date_2"), LocationY("res_end_date_2"), 0);
                            // Year
                            cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString("20" + K1.end_date.Substring(6, 2), 1),
                                LocationX("res_end_date_3"), LocationY("res_end_date_3"), 0);
                        } 

                        // The club's EIN and address come from the K-1 object itself, not from
                        // i165, so K-1 pages can be drawn when i165 is null.
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(K1.ein),
                            LocationX("res_ein"), LocationY("res_ein"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_addr1,
                            LocationX("res_club_addr1"), LocationY("res_club_addr1"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_addr2,
                            LocationX("res_club_addr2"), LocationY("res_club_addr2"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_addr3,
                            LocationX("res_club_addr3"), LocationY("res_club_addr3"), 0);

                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(K1.ssn),
                            LocationX("res_ssn"), LocationY("res_ssn"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.addr1,
                            LocationX("res_addr1"), LocationY("res_addr1"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.addr2,
                            LocationX("res_addr2"), LocationY("res_addr2"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.addr3,
                            LocationX("res_addr3"), LocationY("res_addr3"), 0);

                        // The profit, loss and ownership percentages (ppb, ppa, plb, pla, pob,
                        // poa) are printed right-aligned exactly as the strings hold them.
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.ppb,
                            LocationX("res_ppb"), LocationY("res_ppb"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.ppa,
                            LocationX("res_ppa"), LocationY("res_ppa"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.plb,
                            LocationX("res_plb"), LocationY("res_plb"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.pla,
                            LocationX("res_pla"), LocationY("res_pla"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.pob,
                            LocationX("res_pob"), LocationY("res_pob"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.poa,
                            LocationX("res_poa"), LocationY("res_poa"), 0);

                        // The partner type is printed as the fixed word "Individual" for every
                        // resident K-1.
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Individual",
                            LocationX("res_individual"), LocationY("res_individual"), 0);

                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(K1.line1),
                            LocationX("res_line1"), LocationY("res_line1"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.getIntPart(K1.line2),
                            LocationX("res_line2_p1"), LocationY("res_line2_p1"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, getExtendedString(CUtils.getFloatPart(K1.line2, false, false, 6), 4),
                            LocationX("res_line2_p2"), LocationY("res_line2_p2"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(Math.Round (K1.line3, 0), false, true),
                            LocationX("res_line3"), LocationY("res_line3"), 0);

                        // This closes the resident text block so the checkboxes after it are drawn
                        // outside text mode.
                        cb.endText();

                        //Calendar Year Limit Filers Only
                        setCheckbox(cb, LocationX("res_calendar_year"), LocationY("res_calendar_year"));
                        // Exactly one of Original and Amended is marked on each resident K-1.
                        if (!K1.amended)
                        {
                            setCheckbox(cb, LocationX("res_original"), LocationY("res_original"));
                        }
                        else
                        {
                            setCheckbox(cb, LocationX("res_amended"), LocationY("res_amended"));
                        }
                    } else {
                        // The nonresident page uses the same "08" date rule, with nr_ location
                        // keys.
                        if (!K1.start_date.EndsWith ("2008".Substring (2))) {
                        // Month
                        cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(K1.start_date.Substring(0, 2), 1),
                            LocationX("nr_start_date_1"), LocationY("nr_start_date_1"), 0);
                        // Day
                        cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(K1.start_date.Substring(3, 2), 1),
                            LocationX("nr_start_date_2"), LocationY("nr_start_date_2"), 0);
                        // Year
                        cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString("20" + K1.start_date.Substring(6, 2), 1),
                            LocationX("nr_start_date_3"), LocationY("nr_start_date_3"), 0);
                        // Month
                        cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(K1.end_date.Substring(0, 2), 1),
                            LocationX("nr_end_date_1"), LocationY("nr_end_date_1"), 0);
                        // Day
                        cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(K1.end_date.Substring(3, 2), 1),
                            LocationX("nr_end_date_2"), LocationY("nr_end_date_2"), 0);
                        // Year
                        cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString("20" + K1.end_date.Substring(6, 2), 1),
                            LocationX("nr_end_date_3"), LocationY("nr_end_date_3"), 0);
                        } // if("2008")

                        // The nonresident page repeats the resident layout for the club and
                        // partner identity fields, with its own coordinates.
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(K1.ein),
                            LocationX("nr_ein"), LocationY("nr_ein"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_addr1,
                            LocationX("nr_club_addr1"), LocationY("nr_club_addr1"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_addr2,
                            LocationX("nr_club_addr2"), LocationY("nr_club_addr2"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_addr3,
                            LocationX("nr_club_addr3"), LocationY("nr_club_addr3"), 0);

                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(K1.ssn),
                            LocationX("nr_ssn"), LocationY("nr_ssn"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.addr1,
                            LocationX("nr_addr1"), LocationY("nr_addr1"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.addr2,
                            LocationX("nr_addr2"), LocationY("nr_addr2"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.addr3,
                            LocationX("nr_addr3"), LocationY("nr_addr3"), 0);

						// The six percentage strings are printed right-aligned as given, just like
						// on the resident form.
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.ppb,
							LocationX("nr_ppb"), LocationY("nr_ppb"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.ppa,
							LocationX("nr_ppa"), LocationY("nr_ppa"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.plb,
							LocationX("nr_plb"), LocationY("nr_plb"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.pla,
							LocationX("nr_pla"), LocationY("nr_pla"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.pob,
                            LocationX("nr_pob"), LocationY("nr_pob"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.poa,
                            LocationX("nr_poa"), LocationY("nr_poa"), 0);
                        
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Individual",
                            LocationX("nr_individual"), LocationY("nr_individual"), 0);

                        //12(A)
                        cb.showTextAligned(PdfContentByte.ALIGN_CENTER, K1.line12a,
                            LocationX("nr_line12a"), LocationY("nr_line12a"), 0);
                        
                        // This closes the nonresident text block before its checkboxes are drawn.
                        cb.endText();
                        //Calendar Year Limit Filers Only
                        setCheckbox(cb, LocationX("nr_calendar_year"), LocationY("nr_calendar_year"));
                                
                        // Exactly one of Original and Amended is marked on each nonresident K-1.
                        if(!K1.amended)
                        {
                            setCheckbox(cb, LocationX("nr_original"), LocationY("nr_original"));
                        }
                        else
                        {
                            setCheckbox(cb, LocationX("nr_amended"), LocationY("nr_amended"));
                        }
                    }
                }
            }

            // Closing the document finishes the PDF in os. Nothing more can be added to doc after
            // this.
            doc.close();
        }

        /// <summary>
        /// Generates a GA PDF file based on the specified parameters.
        /// </summary>
        /// <param name="Generate700">Whether or not to generate a GA-700 at all.</param>
        /// <param name="GenerateK1s">Whether or not to generate any K-1s at all.</param>
        /// <param name="member">If 0, generate the K-1 for all members; otherwise, generate the K-1 for this member ID.</param>
        public void GenerateGA(bool Generate700, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)
        {
            // As in the AZ wrapper, 0 means an empty list, which the next overload reads as "all
            // members".
            System.Collections.ArrayList member_values = new System.Collections.ArrayList();
            if (member != 0)
            {
                member_values.Add(member);
            }
            // The stream is passed through by reference to the list overload.
            GenerateGA(Generate700, GenerateK1s, member_values, ref os);
        }

        /// <summary>
        /// Generates a GA PDF file based on the specified parameters.
        /// </summary>
        /// <param name="Generate700">Whether or not to generate a GA-700 at all.</param>
        /// <param name="GenerateK1s">Whether or not to generate any K-1s at all.</param>
        /// <param name="members">The member IDs to generate K-1s for. If empty, generate for all.</param>
        public void GenerateGA(bool Generate700, bool GenerateK1s, System.Collections.ArrayList members, ref java.io.ByteArrayOutputStream os)
        {
            // One report object supplies the 700 and every GA K-1 for this club.
            ReportTaxPrinter2008 rep = new ReportTaxPrinter2008(club);
            // A null i700 tells the layout overload to skip the 700 pages.
            ReportTaxPrinter2008.C700GA i700 = Generate700 ? rep.get700_GA() : null;

            IDbCommand cmd;
            // Three cases are handled here. With K-1s on and an empty list, the list is filled
            // from the database. With K-1s on and a non-empty list, the list is used as given.
            // With K-1s off, the list is emptied. In each case the caller's list itself is
            // changed.
            if (GenerateK1s)
            {
                if (members.Count == 0)
                { // If the array is empty, pull all members for whom K-1s exist
                    // This picks every member with a GA K-1 row for this club. It runs only when
                    // no members were named.
                    cmd = club.DB.Cmd("select tga2_member" + "   from " + club.DB.Prefix + "ICA_TAX08_GA_K1" + "   where tga2_club = @club");
                    club.DB.Param(cmd, "@club", club.ID);
                    using (IDataReader rs = cmd.ExecuteReader())
                    {
                        while (rs.Read())
                        {
                            // The cast expects the member column to come back as an int.
                            members.Add((int)rs["tga2_member"]);
                        }
                    }
                }
            }
            else
            {
                // Clearing the list leaves K1s empty below, which is what keeps the attachment
                // pages out.
                members.Clear();
            }

            ArrayList K1s = new ArrayList();
            // Unlike AZ, there is no print flag. Only the members in the list get a K-1 object, so
            // the attachment lists exactly these members.
            foreach (int member_id in members)
            {
                ReportTaxPrinter2008.C700K1_GA K1 = rep.get700K1_GA(member_id);
                K1s.Add(K1);
            }
            // The layout overload draws only what it is handed: the 700 if i700 is non-null and an
            // attachment row for each K-1.
            GenerateGA(i700, K1s, ref os);
        }

        /// <summary>
        /// Generates a GA PDF file based on the existing 700, and all K-1s willing to be printed.
        /// </summary>
        /// <param name="i700">The entire GA-700 object, or null to not generate the 700 at all.</param>
        /// <param name="K1s">The ArrayList of GA K-1 objects. No object (not even null) should remain in the array if it should not be printed.</param>
        public void GenerateGA(ReportTaxPrinter2008.C700GA i700, System.Collections.ArrayList K1s, ref java.io.ByteArrayOutputStream os)
        {
            // GA does not call LoadLocations. Every field position below is a hard-coded point
            // coordinate on the form.
            PdfReader IRSFormK1 = new PdfReader(GetSByteFromResource("IRSForms.GA.700.pdf"));
            PdfReader IRSFormK1ASch = new PdfReader(GetSByteFromResource("IRSForms.GA.Attachment.pdf"));
            PdfReader IRSFormE = new PdfReader(GetSByteFromResource("IRSForms.GA.irs_ga.pdf"));
            // The document takes its page size from page 1 of the 700 form, and later pages use
            // the same size.
            com.lowagie.text.Document doc = new com.lowagie.text.Document(IRSFormK1.getPageSizeWithRotation(1));
            PdfWriter writer = PdfWriter.getInstance(doc, os);

            doc.open();
            PdfContentByte cb = writer.getDirectContent();

            doc.setPageSize(IRSFormK1.getPageSizeWithRotation(1));

            //FILING INFORMATION ONLY
            PdfImportedPage pFirst = writer.getImportedPage(IRSFormK1, 1);
            // The 700's three pages are imported separately, along with one attachment page that
            // is reused for every attachment sheet.
            PdfImportedPage pSecond = writer.getImportedPage(IRSFormK1, 2);
            PdfImportedPage pThird = writer.getImportedPage(IRSFormK1, 3);
            PdfImportedPage pAttAtt = writer.getImportedPage(IRSFormK1ASch, 1);

            //INSTRUCTIONS ONLY
            PdfImportedPage pirs = writer.getImportedPage(IRSFormE, 1);

            BaseFont courierBold = BaseFont.createFont("Courier-Bold", BaseFont.CP1252, false);
            BaseFont courier = BaseFont.createFont("Courier", BaseFont.CP1252, false);
            // Only helveticaBold is used for the text drawn in this method. The fonts use CP1252
            // and are not embedded.
            BaseFont helveticaBold = BaseFont.createFont("Helvetica-Bold", BaseFont.CP1252, false);

            // The instructions page comes first and always, whatever else is printed.
            doc.newPage();
            cb.addTemplate(pirs, 1f, 0, 0, 1, 0, 0);

            if (i700 != null)
            {//the GA-700 prints whenever it was requested

                // The first page of the 700 holds the identity fields, address, codes and summary
                // amounts.
                doc.newPage();
                cb.addTemplate(pFirst, 1f, 0, 0, 1, 0, 0);

                cb.beginText();
                if (IsDraftGA) ShowDraftText(ref cb);
                cb.setFontAndSize(helveticaBold, 9);

                // Coordinates are PDF points measured from the bottom-left corner of the page. For
                // example, the EIN sits 55 points from the left and 582 points up.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i700.f1_1), 55, 582, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_2, 265, 582, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_3, 430, 582, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_4, 205, 552, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_5, 500, 552, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_6, 195, 502, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_7, 325, 502, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_8, 365, 502, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_9, 433, 502, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_10, 505, 502, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.old_addr, 60, 471, 0);

                // A fixed code and the words "Investment Club" are printed on every 700.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "525990", 60, 440, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Investment Club", 270, 440, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_18, 440, 410, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_19, 200, 410, 0);

                // The amount fields f1_13 to f1_17 are right-aligned so their last digits line up
                // at x = 550.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f1_13, 550, 340, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f1_14, 550, 322, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f1_15, 550, 304, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f1_16, 550, 250, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f1_17, 550, 232, 0);

                cb.endText();

                // Each GA checkbox is drawn only when its flag is true. A false flag leaves the
                // box blank, and no paired "No" box is marked.
                if (i700.c1_1)
                {
                    setCheckbox(cb, 40, 618);
                }
                if (i700.c1_2)
                {
                    setCheckbox(cb, 140, 618);
                }
                if (i700.c1_3)
                {
                    setCheckbox(cb, 258, 618);
                }
                if (i700.c1_4)
                {
                    setCheckbox(cb, 356, 618);
                }
                if (i700.c1_8)
                {
                    setCheckbox(cb, 404, 442);
                }

                if (i700.c1_6)
                {
                    setCheckbox(cb, 290, 410);
                }
                if (i700.c1_7)
                {
                    setCheckbox(cb, 333, 410);
                }

                // Page 2 repeats the name and EIN and carries two amounts.
                doc.newPage();
                cb.addTemplate(pSecond, 1f, 0, 0, 1, 0, 0);

                cb.beginText();
                if (IsDraftGA) ShowDraftText(ref cb);
                cb.setFontAndSize(helveticaBold, 9);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f2_1, 245, 742, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i700.f2_2), 462, 742, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f2_5, 550, 145, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f2_6, 550, 47, 0);

                // This fixed text points to the attachment pages this method adds after the 700
                // when K-1s are present.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "See attachment", 100, 413, 0);

                cb.endText();

                // Page 3 holds the income and apportionment lines.
                doc.newPage();
                cb.addTemplate(pThird, 1f, 0, 0, 1, 0, 0);

                cb.beginText();
                if (IsDraftGA) ShowDraftText(ref cb);
                cb.setFontAndSize(helveticaBold, 9);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f3_1, 230, 750, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i700.f3_2), 450, 750, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_3, 550, 713, 0); //Ordinary income (loss)

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_4, 550, 647, 0); //63(9A) Partnership Income (loss)

                // add shifts the listed y values up by 254 points. For example, f3_5 lands at 230
                // + 254 = 484, and f3_14 at 59 + 254 = 313.
                int add = 254;

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_5, 550, 230 + add, 0); //Sum of 9A and 9B

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_6, 550, 217 + add, 0); //0% (Apportionment) 10A

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_7, 550, 191 + add, 0); //63 (10C) Total apportionment

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_8, 550, 178 + add, 0); //Nonresidents

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_9, 550, 165 + add, 0); //63 (10E) Non-Residents' share of income

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_10, 550, 113 + add, 0); //10A (pro rata Share income)

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_11, 550, 100 + add, 0); //10J Total Apportionment

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_12, 550, 87 + add, 0); //Residents

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_13, 550, 74 + add, 0); //63 (10K) Residents' share of income

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_14, 550, 59 + add, 0); //63 (10L) Tax Payable to Georgia on behalf of NR Partners
                
                cb.endText();

            }

            // The attachment is added whenever there are K-1s, whether or not the 700 was printed.
            // An empty list adds no attachment page.
            if (K1s.Count > 0)
            {
                doc.newPage();
                cb.addTemplate(pAttAtt, 1f, 0, 0, 1, 0, 0);
                // row is the 1-based slot on the current attachment sheet.
                int row = 0;
                for (int p = 0; p < K1s.Count; p++)
                {
                    ReportTaxPrinter2008.C700K1_GA K1_R = (ReportTaxPrinter2008.C700K1_GA)(K1s[p]);
                    // row counts from 1 to 13 on each page. Reaching 14 starts a new attachment
                    // page, and that entry becomes row 1 there. So 13 partners fit per page, and
                    // 27 partners fill 3 pages.
                    row++;
                    if (row == 14)
                    {//Place on the second GA Attachment A

                        row = 1;
                        doc.newPage();
                        cb.addTemplate(pAttAtt, 1f, 0, 0, 1, 0, 0);
                    }

                    // Each partner row opens and closes its own text block, so the draft text is
                    // redrawn once per row when IsDraftGA is set.
                    cb.beginText();
                    if (IsDraftGA) ShowDraftText(ref cb);
                    cb.setFontAndSize(helveticaBold, 9);

                    // Each row is offset by (row - 1) * 46.7 points, truncated to an int. Row 1
                    // starts at 716, row 2 at 716 - 46 = 670, and row 13 at 716 - 560 = 156.
                    // Within a row, f1 to f3 step down 11 points each, and the SSN sits at offset
                    // 682.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1_R.f1, 100, 716 - (int)((row - 1) * 46.7), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1_R.f2, 100, 705 - (int)((row - 1) * 46.7), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1_R.f3, 100, 694 - (int)((row - 1) * 46.7), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(K1_R.f4), 100, 682 - (int)((row - 1) * 46.7), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1_R.f5, 350, 716 - (int)((row - 1) * 46.7), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1_R.f6, 470, 716 - (int)((row - 1) * 46.7), 0);
                    // The printed sequence number is p + 1, so it keeps counting across sheets.
                    // For example, the 14th partner appears as 14 in row 1 of the second sheet.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (p + 1) + "", 60, 700 - (int)((row - 1) * 46.7), 0);
                    cb.endText();
                }
            }

            // Closing the document completes the PDF in os.
            doc.close();
        }
    }
}
