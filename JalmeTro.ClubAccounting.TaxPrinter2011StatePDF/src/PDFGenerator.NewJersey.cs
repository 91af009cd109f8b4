/*
 * Fills New Jersey partnership tax forms for a club and writes the result as one PDF into the
 * caller's byte stream. The blank forms are embedded PDF resources: each needed page is imported
 * once as a template, stamped onto a new output page, and then overlaid with text and checkbox
 * marks. Every field position comes from the LocationX/LocationY lookups, so LoadLocations must
 * run first. When the return object is present, the pages come out in this order: partner form
 * page(s), the main return page, the partner listing pages, Schedule L and the two-page PART-100.
 * Then one individual partner page is added for each partner marked for printing, whether or not a
 * return object was given.
 */
using System;
using System.Collections;

using static JalmeTro.ClubAccounting.ReportTaxPrinter2011;

namespace JalmeTro.ClubAccounting.TaxPrinter2011StatePDF
{
    public partial class PDFGenerator
    {

        /// <summary>
        /// Draws the whole NJ package onto the stream passed in os; the stream holds the finished
        /// PDF once document.close runs at the end. i1065 may be null, in which case only the
        /// individual partner pages are drawn from K1s. Every element of K1s is cast to CK1_NJ, so
        /// any other type in the list throws InvalidCastException. A helper font file is written to
        /// the temp folder and removed at the end.
        /// </summary>
        public void GenerateNJ(C1065NJ i1065, ArrayList K1s, ref java.io.ByteArrayOutputStream os)
        {
            // This is called before any LocationX/LocationY lookup below, so every coordinate used
            // in this method depends on it.
            LoadLocations("nj");

            // Each reader loads one embedded template PDF. nj_1065 is used both for its pages and
            // for the page sizes applied later with setPageSize.
            com.lowagie.text.pdf.PdfReader nj_1065 = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.NJ.NJ-1065.pdf"));
            com.lowagie.text.pdf.PdfReader newj_1065 = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.NJ.NJ-1065_online.pdf"));
            com.lowagie.text.pdf.PdfReader nj_100 = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.NJ.NJ-PART100.pdf"));
            com.lowagie.text.pdf.PdfReader nj_k1_form = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.NJ.irs_nj.pdf"));
            com.lowagie.text.pdf.PdfReader nj_k1_form_online = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.NJ.irs_online_nj.pdf"));
            // The output starts with the size of the first page of nj_1065. Later sections call
            // setPageSize before newPage whenever they switch to a template with a different size.
            com.lowagie.text.Document document = new com.lowagie.text.Document(nj_1065.getPageSizeWithRotation(1));
            //--instantiate pdf writer

            com.lowagie.text.pdf.PdfWriter pdfWriter = com.lowagie.text.pdf.PdfWriter.getInstance(document, os);
            // The document must be open before newPage and addTemplate can put content on pages.
            document.open();

            // This single direct-content layer is reused for every page. After each
            // document.newPage, drawing through cb lands on the new page.
            com.lowagie.text.pdf.PdfContentByte cb = pdfWriter.getDirectContent();

            // Each template page is imported once and can then be stamped any number of times,
            // which is how the partner listing sheet is repeated for every group of four partners.
            com.lowagie.text.pdf.PdfImportedPage page0 = pdfWriter.getImportedPage(nj_1065, 1);
            com.lowagie.text.pdf.PdfImportedPage page0online = pdfWriter.getImportedPage(newj_1065, 1);
            com.lowagie.text.pdf.PdfImportedPage page25_1 = pdfWriter.getImportedPage(nj_1065, 4);
            com.lowagie.text.pdf.PdfImportedPage page25_2 = pdfWriter.getImportedPage(nj_1065, 5);
            com.lowagie.text.pdf.PdfImportedPage page25_3 = pdfWriter.getImportedPage(nj_1065, 15);
            com.lowagie.text.pdf.PdfImportedPage page4 = pdfWriter.getImportedPage(nj_1065, 7);

            com.lowagie.text.pdf.PdfImportedPage page5 = pdfWriter.getImportedPage(nj_100, 1);
            com.lowagie.text.pdf.PdfImportedPage page5_2 = pdfWriter.getImportedPage(nj_100, 2);

            com.lowagie.text.pdf.PdfImportedPage page6 = pdfWriter.getImportedPage(nj_k1_form, 1);

            com.lowagie.text.pdf.PdfImportedPage page6online = pdfWriter.getImportedPage(nj_k1_form_online, 1);
            com.lowagie.text.pdf.PdfImportedPage page6online2 = pdfWriter.getImportedPage(nj_k1_form_online, 2);


            // The three standard fonts are built-in PDF fonts with WinAnsi encoding and are not
            // embedded. Only black (Helvetica-Bold) is used for the text drawn below.
            com.lowagie.text.pdf.BaseFont formfont = com.lowagie.text.pdf.BaseFont.createFont("Courier-Bold", com.lowagie.text.pdf.BaseFont.WINANSI, false);
            com.lowagie.text.pdf.BaseFont digit = com.lowagie.text.pdf.BaseFont.createFont("Courier", com.lowagie.text.pdf.BaseFont.WINANSI, false);
            com.lowagie.text.pdf.BaseFont black = com.lowagie.text.pdf.BaseFont.createFont("Helvetica-Bold", com.lowagie.text.pdf.BaseFont.WINANSI, false);

            //--we save the font file in the system to use it later
            byte[] OCRAEXT = GetByteFromResource("OCRAEXT.TTF");
            // GetTempFileName creates an empty file at tempBase. The font goes into a second file
            // with the same name plus ".TTF", and both paths are deleted after the document is
            // closed.
            string tempBase = System.IO.Path.GetTempFileName();
            string tempin = tempBase + ".TTF";
            System.IO.FileStream output = System.IO.File.Create(tempin);
            output.Write(OCRAEXT, 0, OCRAEXT.Length);
            output.Close();

            // Loads the TrueType font from the temporary path with Identity-H encoding and
            // embedding on, so the temp file has to exist while the font is in use.
            com.lowagie.text.pdf.BaseFont ocraFont = com.lowagie.text.pdf.BaseFont.createFont(tempin, com.lowagie.text.pdf.BaseFont.IDENTITY_H, true);
            
            // Without a return object the method skips every return, schedule and PART-100 page
            // and goes straight to the individual partner pages.
            if (i1065 != null)
            {
                // The online flag picks the template set: the paper variant adds one partner form
                // page, and the online variant adds two consecutive pages from its own PDF.
                document.newPage();
                if (!i1065.online)
                    cb.addTemplate(page6, 1, 0, 0, 1, 0, 0);
                else
                {
                    // Matrix (1,0,0,1,0,0) is the identity, so the template is placed unscaled at
                    // the page origin.
                    cb.addTemplate(page6online, 1, 0, 0, 1, 0, 0);
                    document.newPage();
                    cb.addTemplate(page6online2, 1, 0, 0, 1, 0, 0);
                }
                // The main return page is taken from the paper or the online PDF, using the same
                // online flag.
                document.newPage();
                if (!i1065.online)
                    cb.addTemplate(page0, 0, 0);
                else
                    cb.addTemplate(page0online, 0, 0);

                // All page-one text is drawn inside one beginText/endText block. Checkbox marks
                // are drawn only after endText, outside the text block.
                cb.beginText();

                // When IsDraftNJ is set, the draft marking is drawn inside the same text block as
                // each page's fields. Every page in this method repeats this check.
                if (IsDraftNJ)
                    ShowDraftText(ref cb);

                // Page-one fields are drawn in 10-point Helvetica-Bold.
                cb.setFontAndSize(black, 10);
                // Every page-one field is raised 5 points above its table coordinate. This offset
                // is applied only on this page and its checkboxes, not on the later pages.
                int shiftY = 5;

                // Name, address and identifier fields are left-aligned at their anchor point,
                // while the numeric fields below are right-aligned so their last digit ends at the
                // anchor.
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.club_ein, LocationX("p1_club_ein"), LocationY("p1_club_ein") + shiftY, 0); // ein
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.club_activity, LocationX("p1_club_activity"), LocationY("p1_club_activity") + shiftY, 0); // activity
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.club_start_date, LocationX("p1_club_start_date"), LocationY("p1_club_start_date") + shiftY, 0); // date
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("p1_club_name"), LocationY("p1_club_name") + shiftY, 0); // clubname
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.club_address, LocationX("p1_club_address"), LocationY("p1_club_address") + shiftY, 0); // address
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.club_city, LocationX("p1_club_city"), LocationY("p1_club_city") + shiftY, 0); // City
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.club_state, LocationX("p1_club_state"), LocationY("p1_club_state") + shiftY, 0); // state
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.club_zip, LocationX("p1_club_zip"), LocationY("p1_club_zip") + shiftY, 0); // zip
                // Partner counts are printed as plain integers, and a count of zero still shows as
                // "0".
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.num_res.ToString(), LocationX("p1_num_res"), LocationY("p1_num_res") + shiftY, 0); // res
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.num_with.ToString(), LocationX("p1_num_with"), LocationY("p1_num_with") + shiftY, 0); // with
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.num_without.ToString(), LocationX("p1_num_without"), LocationY("p1_num_without") + shiftY, 0); // without
                // Amount strings equal to "0.00" are left blank. Other amounts have the decimal
                // point replaced by a space, so "1234.56" prints as "1234 56". Any other zero
                // spelling, such as "0" or "", is printed unchanged.
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line5 == "0.00" ? "" : i1065.line5.Replace(".", " "), LocationX("p1_line5"), LocationY("p1_line5") + shiftY, 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line6 == "0.00" ? "" : i1065.line6.Replace(".", " "), LocationX("p1_line6"), LocationY("p1_line6") + shiftY, 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line8 == "0.00" ? "" : i1065.line8.Replace(".", " "), LocationX("p1_line8"), LocationY("p1_line8") + shiftY, 0); // line 8
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line10 == "0.00" ? "" : i1065.line10.Replace(".", " "), LocationX("p1_line10"), LocationY("p1_line10") + shiftY, 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line11 == "0.00" ? "" : i1065.line11.Replace(".", " "), LocationX("p1_line11"), LocationY("p1_line11") + shiftY, 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line12 == "0.00" ? "" : i1065.line12.Replace(".", " "), LocationX("p1_line12"), LocationY("p1_line12") + shiftY, 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line13b == "0.00" ? "" : i1065.line13b.Replace(".", " "), LocationX("p1_line13b"), LocationY("p1_line13b") + shiftY, 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line13c == "0.00" ? "" : i1065.line13c.Replace(".", " "), LocationX("p1_line13c"), LocationY("p1_line13c") + shiftY, 0);  // 13 
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line14 == "0.00" ? "" : i1065.line14.Replace(".", " "), LocationX("p1_line14"), LocationY("p1_line14") + shiftY, 0); // 14
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line15h == "0.00" ? "" : i1065.line15h.Replace(".", " "), LocationX("p1_line15h"), LocationY("p1_line15h") + shiftY, 0); // 15h
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line15g == "0.00" ? "" : i1065.line15g.Replace(".", " "), LocationX("p1_line15g"), LocationY("p1_line15g") + shiftY, 0); // 15 g
                if (!i1065.line15g.Equals("0.00") && i1065.line15g.Length > 0)
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, "Exempt gains", LocationX("p1_exempt_gains"), LocationY("p1_exempt_gains") + shiftY, 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.interest_us == "0.00" ? "" : i1065.interest_us.Replace(".", " "), LocationX("p1_interest_us"), LocationY("p1_interest_us") + shiftY, 0); // 16 us
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.interest_nj == "0.00" ? "" : i1065.interest_nj.Replace(".", " "), LocationX("p1_interest_nj"), LocationY("p1_interest_nj") + shiftY, 0); // 16 nj
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line16 == "0.00" ? "" : i1065.line16.Replace(".", " "), LocationX("p1_line16"), LocationY("p1_line16") + shiftY, 0); // 16
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line16b == "0.00" ? "" : i1065.line16b.Replace(".", " "), LocationX("p1_line16b"), LocationY("p1_line16b") + shiftY, 0); // 16b
                // The line16b value is printed a second time at the p1_line16b_2 position, using
                // the same blank-on-"0.00" rule.
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line16b == "0.00" ? "" : i1065.line16b.Replace(".", " "), LocationX("p1_line16b_2"), LocationY("p1_line16b_2") + shiftY, 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line19 == "0.00" ? "" : i1065.line19.Replace(".", " "), LocationX("p1_line19"), LocationY("p1_line19") + shiftY, 0); //19
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line21 == "0.00" ? "" : i1065.line21.Replace(".", " "), LocationX("p1_line21"), LocationY("p1_line21") + shiftY, 0); //21
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line19b == "0.00" ? "" : i1065.line19b.Replace(".", " "), LocationX("p1_line19b"), LocationY("p1_line19b") + shiftY, 0); // 19b
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.line21b == "0.00" ? "" : i1065.line21b.Replace(".", " "), LocationX("p1_line21b"), LocationY("p1_line21b") + shiftY, 0); // 21b
                                // Unlike the string amounts above, schL_line12d is numeric: zero
                                // prints blank, and any other value is formatted with two decimals
                                // before its point becomes a space, so 250.5 prints as "250 50".
                                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.schL_line12d != 0 ? i1065.schL_line12d.ToString("0.00").Replace(".", " ") : "", LocationX("p1_line23"), LocationY("p1_line23") + shiftY, 0);

                // The text block is closed before any checkbox is drawn.
                cb.endText();

                // Each true flag from c1 through c10 marks its own box, shifted up by the same 5
                // points as the text. False flags leave the box empty.
                if (i1065.c1)
                    setCheckbox(cb, LocationX("p1_c1"), LocationY("p1_c1") + shiftY);
                if (i1065.c2)
                    setCheckbox(cb, LocationX("p1_c2"), LocationY("p1_c2") + shiftY);
                if (i1065.c3)
                    setCheckbox(cb, LocationX("p1_c3"), LocationY("p1_c3") + shiftY);
                if (i1065.c4)
                    setCheckbox(cb, LocationX("p1_c4"), LocationY("p1_c4") + shiftY);
                if (i1065.c5)
                    setCheckbox(cb, LocationX("p1_c5"), LocationY("p1_c5") + shiftY);
                if (i1065.c6)
                    setCheckbox(cb, LocationX("p1_c6"), LocationY("p1_c6") + shiftY);
                if (i1065.c7)
                    setCheckbox(cb, LocationX("p1_c7"), LocationY("p1_c7") + shiftY);
                if (i1065.c8)
                    setCheckbox(cb, LocationX("p1_c8"), LocationY("p1_c8") + shiftY);
                if (i1065.c9)
                    setCheckbox(cb, LocationX("p1_c9"), LocationY("p1_c9") + shiftY);
                if (i1065.c10)
                    setCheckbox(cb, LocationX("p1_c10"), LocationY("p1_c10") + shiftY);
                // The liquidation box on page one is marked only when both Schedule L answers c1
                // and c2 are true.
                if (i1065.schL_c1 && i1065.schL_c2)
                    setCheckbox(cb, LocationX("p1_c_liquidation"), LocationY("p1_c_liquidation") + shiftY);


                // setPageSize only takes effect on the next page, so it has to come before
                // newPage. The size is page 24's rotated size, not the size of the imported page
                // itself.
                document.setPageSize(nj_1065.getPageSizeWithRotation(24));
                document.newPage();
                // The matrix (0,1,-1,0,width,0) turns the template a quarter turn and then shifts
                // it right by the page width, so the rotated sheet lands inside the visible page
                // area.
                cb.addTemplate(page25_1, 0, 1, -1, 0, nj_1065.getPageSizeWithRotation(24).width(), 0);
  
                //add text
                cb.beginText();

                if (IsDraftNJ)
                    ShowDraftText(ref cb);

                // The first partner listing sheet carries the club name, the identifier and the
                // club factor, followed by up to three partner rows.
                cb.setFontAndSize(black, 10);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("p4_club_name"), LocationY("p4_club_name"), 0); //club name
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.club_ein, LocationX("p4_club_ein"), LocationY("p4_club_ein"), 0); //ein
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.club_factor, LocationX("p4_club_factor"), LocationY("p4_club_factor"), 0); //club partner factor here
                // Only the first three partners (indexes 0–2) go on this sheet. With fewer
                // partners the loop runs fewer times, and with none it draws no rows. Row i is
                // moved down by i times the p4_step value, so row 2 sits two steps below row 0.
                for (int i = 0; i < (K1s.Count > 3 ? 3 : K1s.Count); i++)
                {
                    CK1_NJ k1 = (CK1_NJ)K1s[i];
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.d1_2, LocationX("p4_d1_2"), LocationY("p4_d1_2") - i * LocationY("p4_step"), 0);
                    // The c1 flag is shown as the letter "Y", and a false flag prints as an empty
                    // string.
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.c1 ? "Y" : "", LocationX("p4_c1"), LocationY("p4_c1") - i * LocationY("p4_step"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.res_status, LocationX("p4_res_status"), LocationY("p4_res_status") - i * LocationY("p4_step"), 0);
                    // The SSN is passed through CUtils.formatSSN before it is printed.
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), LocationX("p4_ssn"), LocationY("p4_ssn") - i * LocationY("p4_step"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.name, LocationX("p4_name"), LocationY("p4_name") - i * LocationY("p4_step"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.address, LocationX("p4_address"), LocationY("p4_address") - i * LocationY("p4_step"), 0);
                    // City, state and zip share one field, separated by single spaces.
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.city + " " + k1.state + " " + k1.zip, LocationX("p4_city"), LocationY("p4_city") - i * LocationY("p4_step"), 0);
                    
                    // TryParse sets the value to 0 when parsing fails, so an empty or unreadable
                    // line4 or line6 counts as zero. For example, line4 "1500.00" and line6
                    // "200.00" print "1300.00". This column always prints, even "0.00", unlike the
                    // individual partner page.
                    double line6Value = 0;
                    double.TryParse(k1.line6, out line6Value);
                    double line4Value = 0;
                    double.TryParse(k1.line4, out line4Value);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, (line4Value - line6Value).ToString("0.00"), LocationX("p4_line4"), LocationY("p4_line4") - i * LocationY("p4_step"), 0);
                    // line4b, line6 and line6b are printed exactly as stored, without the blanking
                    // used on page one.
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.line4b, LocationX("p4_line4b"), LocationY("p4_line4b") - i * LocationY("p4_step"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.line6, LocationX("p4_line6"), LocationY("p4_line6") - i * LocationY("p4_step"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.line6b, LocationX("p4_line6b"), LocationY("p4_line6b") - i * LocationY("p4_step"), 0);

                    
                }
                cb.endText();

                
                //k1 part
                for (int i = 3; i < K1s.Count; i++)
                {
                    CK1_NJ k1 = (CK1_NJ)K1s[i];
                    // shift is (i - 3) mod 4, the row slot from 0 to 3 on the current continuation
                    // sheet. For i = 8, 5 - 1*4 = 1, so this partner takes the second slot.
                    int shift = ((i - 3) - ((int)Math.Floor(((i - 3) / 4.0f)) * 4));
                    // Continuation sheets are numbered from 2, because the first listing sheet
                    // counts as page 1. Indexes 3–6 land on page 2 and indexes 7–10 on page 3.
                    int cur_page = (int)Math.Floor(((i - 3) / 4.0f)) + 2;
                    // Total sheet count: with 10 partners, floor(6/4) + 2 = 3, which matches
                    // indexes 3–6 on page 2 and 7–9 on page 3. With exactly 4 partners the total
                    // is floor(0/4) + 2 = 2. The value is the same on every pass through the loop.
                    int total_pages = (int)Math.Floor(((K1s.Count - 4) / 4.0f)) + 2;

                    // Only the first partner in each group of four starts a new rotated sheet and
                    // writes its header, page number and total. The other three are drawn onto
                    // that same page.
                    if (shift == 0)
                    {
                        document.setPageSize(nj_1065.getPageSizeWithRotation(24));
                        document.newPage();
                        cb.addTemplate(page25_2, 0, 1, -1, 0, nj_1065.getPageSizeWithRotation(24).width(), 0);

                        //add text
                        cb.beginText();

                        if (IsDraftNJ)
                            ShowDraftText(ref cb);

                        // The header text block is closed before the partner row below opens its
                        // own block.
                        cb.setFontAndSize(black, 10);
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("p5_club_name"), LocationY("p5_club_name"), 0); //club name
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.club_ein, LocationX("p5_club_ein"), LocationY("p5_club_ein"), 0); //ein
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, cur_page + "", LocationX("p5_page_cur"), LocationY("p5_page_cur"), 0); //current page
                        cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, total_pages + "", LocationX("p5_pages_total"), LocationY("p5_pages_total"), 0); //total pages

                        cb.endText();
                    }

                    // Each of the four slots gets its own extra vertical adjustment from the
                    // location table, added on top of the regular shift * p5_step spacing.
                    float[] k1_shift = new float[4] { LocationY("p5_shift_1"), LocationY("p5_shift_2"), LocationY("p5_shift_3"), LocationY("p5_shift_4") };
                    
                    // Each continuation row opens and closes its own text block and sets the font
                    // again, so it does not depend on the state left by the header block.
                    cb.beginText();
                    
                    cb.setFontAndSize(black, 10);
                    
                    // The row's y position is the base coordinate, minus shift steps, plus that
                    // slot's adjustment. The fields match the first listing sheet, but use the p5
                    // anchors.
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.d1_2, LocationX("p5_d1_2"), LocationY("p5_d1_2") - shift * LocationY("p5_step") + k1_shift[shift], 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.c1 ? "Y" : "", LocationX("p5_c1"), LocationY("p5_c1") - shift * LocationY("p5_step") + k1_shift[shift], 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.res_status, LocationX("p5_res_status"), LocationY("p5_res_status") - shift * LocationY("p5_step") + k1_shift[shift], 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), LocationX("p5_ssn"), LocationY("p5_ssn") - shift * LocationY("p5_step") + k1_shift[shift], 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.name, LocationX("p5_name"), LocationY("p5_name") - shift * LocationY("p5_step") + k1_shift[shift], 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.address, LocationX("p5_address"), LocationY("p5_address") - shift * LocationY("p5_step") + k1_shift[shift], 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.city + " " + k1.state + " " + k1.zip, LocationX("p5_city"), LocationY("p5_city") - shift * LocationY("p5_step") + k1_shift[shift], 0);

                    // The line4 minus line6 difference is worked out the same way as on the first
                    // listing sheet, with unparseable values treated as 0.
                    double line6Value = 0;
                    double.TryParse(k1.line6, out line6Value);
                    double line4Value = 0;
                    double.TryParse(k1.line4, out line4Value);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, (line4Value - line6Value).ToString("0.00"), LocationX("p5_line4"), LocationY("p5_line4") - shift * LocationY("p5_step") + k1_shift[shift], 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.line4b, LocationX("p5_line4b"), LocationY("p5_line4b") - shift * LocationY("p5_step") + k1_shift[shift], 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.line6, LocationX("p5_line6"), LocationY("p5_line6") - shift * LocationY("p5_step") + k1_shift[shift], 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.line6b, LocationX("p5_line6b"), LocationY("p5_line6b") - shift * LocationY("p5_step") + k1_shift[shift], 0);
                    cb.endText();
                }

                //schedule L
                document.setPageSize(nj_1065.getPageSizeWithRotation(24));
                document.newPage();
                cb.addTemplate(page25_3, 0, 1, -1, 0, nj_1065.getPageSizeWithRotation(24).width(), 0);

                //add text
                cb.beginText();

                if (IsDraftNJ)
                    ShowDraftText(ref cb);

                // Schedule L text is drawn at 9 points. Its header reuses the continuation-sheet
                // name and identifier anchors, raised by 4 points.
                cb.setFontAndSize(black, 9);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("p5_club_name"), LocationY("p5_club_name") + 4, 0); //club name
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.club_ein, LocationX("p5_club_ein"), LocationY("p5_club_ein") + 4, 0); //ein
                
                //line 5
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.schL_line5a == 0 ? "" : i1065.schL_line5a.ToString("0.00"), LocationX("schL_line5a"), LocationY("schL_line5a"), 0); // 5a
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.schL_line6a == 0 ? "" : i1065.schL_line6a.ToString("0.00"), LocationX("schL_line6a"), LocationY("schL_line6a"), 0); // 6a
                // The 5f and 6f positions are filled from the schL_line5a and schL_line6a values.
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.schL_line5a == 0 ? "" : i1065.schL_line5a.ToString("0.00"), LocationX("schL_line5f"), LocationY("schL_line5f"), 0); // 5f
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.schL_line6a == 0 ? "" : i1065.schL_line6a.ToString("0.00"), LocationX("schL_line6f"), LocationY("schL_line6f"), 0); // 6f

                //line 8
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.schL_line8a == 0 ? "" : i1065.schL_line8a.ToString("0.00"), LocationX("schL_line8a"), LocationY("schL_line8a"), 0); //8a
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.schL_line8b == 0 ? "" : i1065.schL_line8b.ToString("0.00"), LocationX("schL_line8b"), LocationY("schL_line8b"), 0); //8b
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.schL_line8c == 0 ? "" : i1065.schL_line8c.ToString("0.00"), LocationX("schL_line8c"), LocationY("schL_line8c"), 0); //8c
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.schL_line8d == 0 ? "" : i1065.schL_line8d.ToString("0.00"), LocationX("schL_line8d"), LocationY("schL_line8d"), 0); //8d
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.schL_line8f == 0 ? "" : i1065.schL_line8f.ToString("0.00"), LocationX("schL_line8f"), LocationY("schL_line8f"), 0); //8f
                
                // line 10
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.schL_line10a == 0 ? "" : i1065.schL_line10a.ToString("0.00"), LocationX("schL_line10a"), LocationY("schL_line10a"), 0); //line 10a
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.schL_line10f == 0 ? "" : i1065.schL_line10f.ToString("0.00"), LocationX("schL_line10f"), LocationY("schL_line10f"), 0); //10f
                
                // line 11
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.schL_line11a == 0 ? "" : i1065.schL_line11a.ToString("0.00"), LocationX("schL_line11a"), LocationY("schL_line11a"), 0); //line 11a
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.schL_line11f == 0 ? "" : i1065.schL_line11f.ToString("0.00"), LocationX("schL_line11f"), LocationY("schL_line11f"), 0); //11f

                // line 12
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.schL_line12d == 0 ? "" : i1065.schL_line12d.ToString("0.00"), LocationX("schL_line12d"), LocationY("schL_line12d"), 0); //line 12

                // c 1 dates
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.schL_c1_date_1, LocationX("schL_c1_date_1"), LocationY("schL_c1_date_1"), 0); // c1 date
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.schL_c1_date_2, LocationX("schL_c1_date_2"), LocationY("schL_c1_date_2"), 0); // c1 date 2
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.schL_c1_date_3, LocationX("schL_c1_date_3"), LocationY("schL_c1_date_3"), 0); // c1 date 3

                // c 2 dates
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.schL_c2_date_1, LocationX("schL_c2_date_1"), LocationY("schL_c2_date_1"), 0); // c2 date
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.schL_c2_date_2, LocationX("schL_c2_date_2"), LocationY("schL_c2_date_2"), 0); //c2 date 2
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.schL_c2_date_3, LocationX("schL_c2_date_3"), LocationY("schL_c2_date_3"), 0); //c2 date 3
                
                // Schedule L checkboxes are drawn after its text block is closed.
                cb.endText();

                //checkboxes
                if (i1065.schL_c1)
                    setCheckbox(cb, LocationX("schL_c1_yes"), LocationY("schL_c1_yes"));
                else
                    setCheckbox(cb, LocationX("schL_c1_no"), LocationY("schL_c1_no"));

                if (i1065.schL_c2)
                    setCheckbox(cb, LocationX("schL_c2_yes"), LocationY("schL_c2_yes"));
                else
                    setCheckbox(cb, LocationX("schL_c2_no"), LocationY("schL_c2_no"));

                if (i1065.schL_c3)
                    setCheckbox(cb, LocationX("schL_c3_yes"), LocationY("schL_c3_yes"));
                else
                    setCheckbox(cb, LocationX("schL_c3_no"), LocationY("schL_c3_no"));
                
                //part100
                document.setPageSize(nj_100.getPageSizeWithRotation(1));
                document.newPage();
                // Both PART-100 pages are stamped unrotated at the origin.
                cb.addTemplate(page5, 0, 0);

                cb.beginText();

                if (IsDraftNJ)
                    ShowDraftText(ref cb);
                
                cb.setFontAndSize(black, 9);

                // part 100
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.p100_club_name, LocationX("p100_club_name"), LocationY("p100_club_name"), 0); // name
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.p100_club_address, LocationX("p100_club_address"), LocationY("p100_club_address"), 0); // address
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.p100_club_city, LocationX("p100_club_city"), LocationY("p100_club_city"), 0); // city
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.p100_club_state, LocationX("p100_club_state"), LocationY("p100_club_state"), 0); // state
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.p100_club_zip, LocationX("p100_club_zip"), LocationY("p100_club_zip"), 0); // zip
                cb.setFontAndSize(black, 9);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, i1065.p100_ein, LocationX("p100_ein"), LocationY("p100_ein"), 0); // ein
                cb.setFontAndSize(black, 12);
                // Each PART-100 amount prints as "0" when it is zero. Otherwise the amount is
                // formatted with no decimal places and passed to getExtendedString, along with the
                // p100_extension table value cast to int.
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.p100_line1 == 0 ? "0" : getExtendedString(i1065.p100_line1.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line1"), LocationY("p100_line1"), 0); // Line 1
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.p100_line2 == 0 ? "0" : getExtendedString(i1065.p100_line2.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line2"), LocationY("p100_line2"), 0); // Line 2
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.p100_line3 == 0 ? "0" : getExtendedString(i1065.p100_line3.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line3"), LocationY("p100_line3"), 0); // Line 3
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.p100_line4 == 0 ? "0" : getExtendedString(i1065.p100_line4.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line4"), LocationY("p100_line4"), 0); // Line 4 
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.p100_line5 == 0 ? "0" : getExtendedString(i1065.p100_line5.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line5"), LocationY("p100_line5"), 0); // Line 5
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.p100_line6 == 0 ? "0" : getExtendedString(i1065.p100_line6.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line6"), LocationY("p100_line6"), 0); // Line 6
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.p100_line7 == 0 ? "0" : getExtendedString(i1065.p100_line7.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line7"), LocationY("p100_line7"), 0); // Line 7
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.p100_line8 == 0 ? "0" : getExtendedString(i1065.p100_line8.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line8"), LocationY("p100_line8"), 0); // Line 8
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.p100_line9 == 0 ? "0" : getExtendedString(i1065.p100_line9.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line9"), LocationY("p100_line9"), 0); // Line 9
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.p100_refund == 0 ? "0" : getExtendedString(i1065.p100_refund.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_refund"), LocationY("p100_refund"), 0); // Refund 
                // These five fields always print the literal "0", whatever the return data
                // contains.
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_line6new"), LocationY("p100_line6new"), 0); // Line 6 new
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_line7new"), LocationY("p100_line7new"), 0); // Line 7 new
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_line10new"), LocationY("p100_line10new"), 0); // Line 10  new
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_line11new"), LocationY("p100_line11new"), 0); // Line 11 new
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_line14new"), LocationY("p100_line14new"), 0); // Line 14 new
                
                // The font is reset to 9 points before the block closes, so any text drawn after
                // it uses that size.
                cb.setFontAndSize(black, 9);
                cb.endText();

                // PART-100 uses cross marks instead of checkboxes. The final-return cross uses the
                // same c2 flag that marks box c2 on page one.
                if (i1065.p100_amended)
                    setCross(cb, LocationX("p100_amended"), LocationY("p100_amended"));
                if (i1065.c2)
                    setCross(cb, LocationX("p100_final"), LocationY("p100_final"));

                //pg2 of 100
                document.newPage();
                cb.addTemplate(page5_2, 0, 0);

                cb.beginText();

                if (IsDraftNJ)
                    ShowDraftText(ref cb);

                cb.setFontAndSize(black, 9);

                // part 100 p2
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.p100_money_res == 0 ? "0" : i1065.num_res.ToString(), LocationX("p100_money_res"), LocationY("p100_money_res"),0); // num residents
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.p100_money_with == 0 ? "0" : i1065.num_with.ToString(), LocationX("p100_money_with"), LocationY("p100_money_with"), 0);
                // The count of partners without payment is printed whether or not it is zero.
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.num_without.ToString(), LocationX("p100_num_without"), LocationY("p100_num_without"), 0);

                // sums paid to nj
                //res section
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.p100_money_res == 0 ? "0" : i1065.p100_money_res.ToString("0"), LocationX("p100_money_res_2"), LocationY("p100_money_res_2"), 0); //res
                //non-res section
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.p100_money_with == 0 ? "0" : i1065.p100_money_with.ToString("0"), LocationX("p100_money_with_2"), LocationY("p100_money_with_2"), 0); //with
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.p100_money_without == 0 ? "0" : i1065.p100_money_without.ToString("0"), LocationX("p100_money_without_2"), LocationY("p100_money_without_2"), 0); //without

                // The total-paid field always prints the literal "0".
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_total_paid"), LocationY("p100_total_paid"), 0);
                // The corporate factor is printed with default ToString, so it carries as many
                // digits as the number has.
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.p100_corporate_factor.ToString(), LocationX("p100_corporate_factor"), LocationY("p100_corporate_factor"), 0);
                cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, i1065.p100_total_fee == 0 ? "0" : i1065.p100_total_fee.ToString("0"), LocationX("p100_total_fee"), LocationY("p100_total_fee"), 0); // total tax to pay
                
                cb.endText();
                
            }

            //k-1 part
            foreach (CK1_NJ k1 in K1s)
            {
                if (k1.print)
                {
                    // The page size goes back to the first page of nj_1065, because the page
                    // before this one may have been a rotated listing or PART-100 page.
                    document.setPageSize(nj_1065.getPageSizeWithRotation(1));

                    document.newPage();
                    // Each printed partner gets a fresh unrotated copy of the partner page
                    // template (page 7 of nj_1065).
                    cb.addTemplate(page4, 0, 0);

                    cb.beginText();

                    if (IsDraftNJ)
                        ShowDraftText(ref cb);

                    cb.setFontAndSize(black, 10);
                    
                    // k-1 part
                    
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), LocationX("k1_ssn"), LocationY("k1_ssn"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.name, LocationX("k1_name"), LocationY("k1_name"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.address, LocationX("k1_address"), LocationY("k1_address"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.city, LocationX("k1_city"), LocationY("k1_city"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.state, LocationX("k1_state"), LocationY("k1_state"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.zip, LocationX("k1_zip"), LocationY("k1_zip"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.res_status, LocationX("k1_res_status"), LocationY("k1_res_status"), 0);
                    // Month, day and year are printed without zero padding, so March 5 shows as
                    // "3" and "5".
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.start_date.Month.ToString(), LocationX("k1_start_date_month"), LocationY("k1_start_date_month"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.start_date.Day.ToString(), LocationX("k1_start_date_day"), LocationY("k1_start_date_day"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.start_date.Year.ToString(), LocationX("k1_start_date_year"), LocationY("k1_start_date_year"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.club_ein, LocationX("k1_club_ein"), LocationY("k1_club_ein"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.club_name, LocationX("k1_club_name"), LocationY("k1_club_name"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.club_address, LocationX("k1_club_address"), LocationY("k1_club_address"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.club_city, LocationX("k1_club_city"), LocationY("k1_club_city"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.club_state, LocationX("k1_club_state"), LocationY("k1_club_state"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_LEFT, k1.club_zip, LocationX("k1_club_zip"), LocationY("k1_club_zip"), 0);

                    // The d1 to d3 pairs are printed exactly as stored, right-aligned.
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.d1_1, LocationX("k1_d1_1"), LocationY("k1_d1_1"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.d1_2, LocationX("k1_d1_2"), LocationY("k1_d1_2"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.d2_1, LocationX("k1_d2_1"), LocationY("k1_d2_1"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.d2_2, LocationX("k1_d2_2"), LocationY("k1_d2_2"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.d3_1, LocationX("k1_d3_1"), LocationY("k1_d3_1"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.d3_2, LocationX("k1_d3_2"), LocationY("k1_d3_2"), 0);
                    // As on the listing sheets, line4 and line6 are parsed with failures treated
                    // as 0, but here a difference of exactly zero prints blank.
                    double line6Value = 0;
                    double.TryParse(k1.line6, out line6Value);
                    double line4Value = 0;
                    double.TryParse(k1.line4, out line4Value);
                    // The same line4 minus line6 difference fills both the k1_line1 and k1_line4
                    // positions.
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, line4Value - line6Value == 0 ? "" : (line4Value - line6Value).ToString("0.00"), LocationX("k1_line1"), LocationY("k1_line1"), 0);
                    // Stored amounts equal to "0.00" are blanked, but unlike page one their
                    // decimal point stays, so "12.50" prints as "12.50".
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.line1b == "0.00" ? "" : k1.line1b, LocationX("k1_line1b"), LocationY("k1_line1b"), 0);

                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, line4Value - line6Value == 0 ? "" : (line4Value - line6Value).ToString("0.00"), LocationX("k1_line4"), LocationY("k1_line4"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.line4b == "0.00" ? "" : k1.line4b, LocationX("k1_line4b"), LocationY("k1_line4b"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.line6 == "0.00" ? "" : k1.line6, LocationX("k1_line6"), LocationY("k1_line6"), 0);
                    cb.showTextAligned(com.lowagie.text.pdf.PdfContentByte.ALIGN_RIGHT, k1.line6b == "0.00" ? "" : k1.line6b, LocationX("k1_line6b"), LocationY("k1_line6b"), 0);
                    
                    // The partner page's checkboxes are drawn after its text block closes, one for
                    // each true flag among c1, c2 and c3.
                    cb.endText();
                    
                    if (k1.c1)
                        setCheckbox(cb, LocationX("k1_c1"), LocationY("k1_c1"));
                    if (k1.c2)
                        setCheckbox(cb, LocationX("k1_c2"), LocationY("k1_c2"));
                    if (k1.c3)
                        setCheckbox(cb, LocationX("k1_c3"), LocationY("k1_c3"));

                }
            }

            // Closing the document finishes writing the PDF into os. The two temp files are
            // removed only afterwards, once the font loaded from tempin has been used.
            document.close();
            System.IO.File.Delete(tempin);
            System.IO.File.Delete(tempBase);
        }

       
    }
        
}
