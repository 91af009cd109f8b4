/*
 * Builds a New Jersey partnership return as one PDF written into the caller's stream, by stamping
 * pages imported from template PDFs held as resources and drawing text and marks at coordinates
 * looked up by key. After the readers, writer and fonts are set up, a non-null return object
 * produces, in order: K-1 cover pages, form page 1, the partner list (three partners on one
 * template page, the rest four per continuation page), Schedule L and two PART-100 pages. One
 * partner page then follows for every partner flagged to print, whether or not the return object
 * was given. Everything is drawn through one shared content byte, where each group of strings sits
 * between beginText and endText and each page size is set before the newPage that uses it. Closing
 * the document finishes the output, and the temporary font file is deleted last.
 */
using System;
using static JalmeTro.ClubAccounting.ReportTaxPrinter2007;
using java.io;
using com.lowagie.text.pdf;
using com.lowagie.text;
using System.Collections;
using JalmeTro.Util;
using System.Windows.Forms;
using System.IO;

namespace JalmeTro.ClubAccounting.TaxPrinter2007StatePDF
{
    public partial class PDFGenerator
    {

        /// <summary>
        /// Fills the output stream os with the whole document; the ref on os is never used to
        /// replace the stream, only to write into it. i1065 may be null, in which case only partner
        /// pages are produced. K1s must not be null, since the final loop iterates it. Every
        /// element must be a CK1_NJ, or the casts below throw. The list order sets the partner-list
        /// row order and the order of the partner pages.
        /// </summary>
        public void GenerateNJ(C1065NJ i1065, ArrayList K1s, ref ByteArrayOutputStream os)
        {
            
            // Called with the key "nj" before any LocationX or LocationY lookup; all later keys
            // carry prefixes such as p1_, p4_, p5_, schL_, p100_ and k1_.
            LoadLocations("nj");
            

            #region create readers
            // Each template PDF is read from an embedded resource by name. Pages 1, 2, 3, 4 and 10
            // are imported from this reader below, so the resource needs at least ten pages or
            // getImportedPage fails.
            PdfReader pdfR1065 = new PdfReader(GetSByteFromResource("IRSForms.NJ.NJ-1065.pdf"));
            // Alternate first page, used instead of page 1 of the form above when the return's
            // online flag is set.
            PdfReader pdfR1065O = new PdfReader(GetSByteFromResource("IRSForms.NJ.NJ-1065_online.pdf"));
            PdfReader pdfRNJ100 = new PdfReader(GetSByteFromResource("IRSForms.NJ.NJ-PART100.pdf"));
            // Two K-1 cover templates: the plain one gives one page and the online one gives two
            // pages.
            PdfReader pdfRK1 = new PdfReader(GetSByteFromResource("IRSForms.NJ.irs_nj.pdf"));
            PdfReader pdfRK1O = new PdfReader(GetSByteFromResource("IRSForms.NJ.irs_online_nj.pdf"));

            // The document starts at the size of the form's first page. The first newPage below
            // uses this size, and the later sections set their own sizes.
            Document document = new Document(pdfR1065.getPageSizeWithRotation(1));
            // The writer is bound to os, so every page drawn from here on is written into the
            // caller's stream.
            PdfWriter writer = PdfWriter.getInstance(document, os);

            document.open();
            // One direct content byte is shared by every page. Each template and string is drawn
            // onto whatever page is current when the call is made.
            PdfContentByte cb = writer.getDirectContent();
            // Each page is imported once and can then be stamped as a template any number of
            // times, as the continuation and partner pages are.
            PdfImportedPage pdfI1065P1 = writer.getImportedPage(pdfR1065, 1);
            PdfImportedPage pdfI1065OP1 = writer.getImportedPage(pdfR1065O, 1);
            PdfImportedPage pdfI1065P2 = writer.getImportedPage(pdfR1065, 2);
            PdfImportedPage pdfI1065P3 = writer.getImportedPage(pdfR1065, 3);
            PdfImportedPage pdfI1065P10 = writer.getImportedPage(pdfR1065, 10);
            PdfImportedPage pdfI1065P4 = writer.getImportedPage(pdfR1065, 4);
            PdfImportedPage pdfINJ100P1 = writer.getImportedPage(pdfRNJ100, 1);
            PdfImportedPage pdfINJ100P2 = writer.getImportedPage(pdfRNJ100, 2);
            PdfImportedPage pdfIK1P1 = writer.getImportedPage(pdfRK1, 1);
            PdfImportedPage pdfIK1OP1 = writer.getImportedPage(pdfRK1O, 1);
            PdfImportedPage pdfIK1OP2 = writer.getImportedPage(pdfRK1O, 2);

            #endregion

            #region create font
            BaseFont bfCourierBold = BaseFont.createFont(BaseFont.COURIER_BOLD, BaseFont.CP1252, false);
            BaseFont bfCourier = BaseFont.createFont(BaseFont.COURIER, BaseFont.CP1252, false);
            BaseFont bfHelvetica = BaseFont.createFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, false);
            // BaseFont.createFont is given a file path here, so the embedded font bytes are first
            // written to a temporary file. That file is deleted after the document is closed at
            // the end.
            byte[] ocraextBytes = GetByteFromResource("OCRAEXT.TTF");
            // The file name is the temporary file name with ".TTF" appended.
            string fOut = string.Concat(Path.GetTempFileName(), ".TTF");
            FileStream fs = File.Create(fOut);
            fs.Write(ocraextBytes, 0, ocraextBytes.Length);
            fs.Close();
            // Loaded with IDENTITY_H encoding and embedded in the output.
            BaseFont bfOCR = BaseFont.createFont(fOut, BaseFont.IDENTITY_H, BaseFont.EMBEDDED);
            #endregion

            // All return-level sections depend on this object. Without it the output holds only
            // the partner pages.
            if (i1065 != null)
            {
                #region K-1 COVER PAGES
                // Offline returns get a single cover page. Online returns get two pages from the
                // online template, with each one filled by its own newPage.
                document.newPage();
                if (!i1065.online)
                {
                    // The matrix 1,0,0,1,0,0 is the identity, so the template is placed unscaled
                    // and unrotated at the origin.
                    cb.addTemplate(pdfIK1P1, 1, 0, 0, 1, 0, 0);
                }
                else
                {
                    cb.addTemplate(pdfIK1OP1, 1, 0, 0, 1, 0, 0);
                    document.newPage();
                    cb.addTemplate(pdfIK1OP2, 1, 0, 0, 1, 0, 0);
                }
                #endregion

                #region FORM PAGE 1
                document.newPage();
                if (!i1065.online)
                {
                    cb.addTemplate(pdfI1065P1, 0, 0);
                }
                else
                {                    
                    cb.addTemplate(pdfI1065OP1, 0, 0);
                }

                cb.beginText();
                cb.setFontAndSize(bfHelvetica, 10);

                // Added to every y coordinate on page 1, for the text and the checkboxes alike, so
                // the whole page moves up by five units together.
                Int32 Y_SHIFT = 5;

                // Identity fields are drawn left-aligned, so the x coordinate marks where the text
                // starts.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein, LocationX("p1_club_ein"), LocationY("p1_club_ein") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_activity, LocationX("p1_club_activity"), LocationY("p1_club_activity") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_start_date, LocationX("p1_club_start_date"), LocationY("p1_club_start_date") + Y_SHIFT, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("p1_club_name"), LocationY("p1_club_name") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_address, LocationX("p1_club_address"), LocationY("p1_club_address") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_city, LocationX("p1_club_city"), LocationY("p1_club_city") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_state, LocationX("p1_club_state"), LocationY("p1_club_state") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_zip, LocationX("p1_club_zip"), LocationY("p1_club_zip") + Y_SHIFT, 0);

                // Counts are drawn right-aligned, so the x coordinate is where the number ends.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.num_res.ToString(), LocationX("p1_num_res"), LocationY("p1_num_res") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.num_with.ToString(), LocationX("p1_num_with"), LocationY("p1_num_with") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.num_without.ToString(), LocationX("p1_num_without"), LocationY("p1_num_without") + Y_SHIFT, 0);

                // Amount strings equal to "0.00" are left blank. Any other amount has its decimal
                // point replaced by a space, so "1234.56" is drawn as "1234 56". This is a plain
                // string comparison, so "0" or "0.0" would still be drawn.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line5 == "0.00" ? "" : i1065.line5.Replace(".", " "), LocationX("p1_line5"), LocationY("p1_line5") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line6 == "0.00" ? "" : i1065.line6.Replace(".", " "), LocationX("p1_line6"), LocationY("p1_line6") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line8 == "0.00" ? "" : i1065.line8.Replace(".", " "), LocationX("p1_line8"), LocationY("p1_line8") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line10 == "0.00" ? "" : i1065.line10.Replace(".", " "), LocationX("p1_line10"), LocationY("p1_line10") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line11 == "0.00" ? "" : i1065.line11.Replace(".", " "), LocationX("p1_line11"), LocationY("p1_line11") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line12 == "0.00" ? "" : i1065.line12.Replace(".", " "), LocationX("p1_line12"), LocationY("p1_line12") + Y_SHIFT, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line13b == "0.00" ? "" : i1065.line13b.Replace(".", " "), LocationX("p1_line13b"), LocationY("p1_line13b") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line13c == "0.00" ? "" : i1065.line13c.Replace(".", " "), LocationX("p1_line13c"), LocationY("p1_line13c") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line14 == "0.00" ? "" : i1065.line14.Replace(".", " "), LocationX("p1_line14"), LocationY("p1_line14") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line15h == "0.00" ? "" : i1065.line15h.Replace(".", " "), LocationX("p1_line15h"), LocationY("p1_line15h") + Y_SHIFT, 0);

                // The label below appears only when line15g is neither "0.00" nor empty. Null
                // would throw at the Replace in this line before the check is reached.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line15g == "0.00" ? "" : i1065.line15g.Replace(".", " "), LocationX("p1_line15g"), LocationY("p1_line15g") + Y_SHIFT, 0);
                if (!i1065.line15g.Equals("0.00") && i1065.line15g.Length > 0)
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Exempt gains", LocationX("p1_exempt_gains"), LocationY("p1_exempt_gains") + Y_SHIFT, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.interest_us == "0.00" ? "" : i1065.interest_us.Replace(".", " "), LocationX("p1_interest_us"), LocationY("p1_interest_us") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.interest_nj == "0.00" ? "" : i1065.interest_nj.Replace(".", " "), LocationX("p1_interest_nj"), LocationY("p1_interest_nj") + Y_SHIFT, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line16 == "0.00" ? "" : i1065.line16.Replace(".", " "), LocationX("p1_line16"), LocationY("p1_line16") + Y_SHIFT, 0);

                // The same line16b value is drawn at two positions, p1_line16b and p1_line16b_2.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line16b == "0.00" ? "" : i1065.line16b.Replace(".", " "), LocationX("p1_line16b"), LocationY("p1_line16b") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line16b == "0.00" ? "" : i1065.line16b.Replace(".", " "), LocationX("p1_line16b_2"), LocationY("p1_line16b_2") + Y_SHIFT, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line19 == "0.00" ? "" : i1065.line19.Replace(".", " "), LocationX("p1_line19"), LocationY("p1_line19") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line21 == "0.00" ? "" : i1065.line21.Replace(".", " "), LocationX("p1_line21"), LocationY("p1_line21") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line19b == "0.00" ? "" : i1065.line19b.Replace(".", " "), LocationX("p1_line19b"), LocationY("p1_line19b") + Y_SHIFT, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line21b == "0.00" ? "" : i1065.line21b.Replace(".", " "), LocationX("p1_line21b"), LocationY("p1_line21b") + Y_SHIFT, 0);

                // This field is numeric, unlike the string amounts above. It is formatted to two
                // decimals before the point is replaced, so 1500 becomes "1500.00" and then "1500
                // 00". Zero draws nothing. It goes at the key p1_line23.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.schL_line12d != 0 ? i1065.schL_line12d.ToString("0.00").Replace(".", " ") : "", LocationX("p1_line23"), LocationY("p1_line23") + Y_SHIFT, 0);
                
                // The text object is closed before any setCheckbox call, so the marks are drawn
                // outside beginText and endText.
                cb.endText();

                // Each true flag marks one box. False flags draw nothing, so the printed form
                // shows no mark for them.
                if (i1065.c1)
                    setCheckbox(cb, LocationX("p1_c1"), LocationY("p1_c1") + Y_SHIFT);
                if (i1065.c2)
                    setCheckbox(cb, LocationX("p1_c2"), LocationY("p1_c2") + Y_SHIFT);
                if (i1065.c3)
                    setCheckbox(cb, LocationX("p1_c3"), LocationY("p1_c3") + Y_SHIFT);
                if (i1065.c4)
                    setCheckbox(cb, LocationX("p1_c4"), LocationY("p1_c4") + Y_SHIFT);
                if (i1065.c5)
                    setCheckbox(cb, LocationX("p1_c5"), LocationY("p1_c5") + Y_SHIFT);
                if (i1065.c6)
                    setCheckbox(cb, LocationX("p1_c6"), LocationY("p1_c6") + Y_SHIFT);
                if (i1065.c7)
                    setCheckbox(cb, LocationX("p1_c7"), LocationY("p1_c7") + Y_SHIFT);
                if (i1065.c8)
                    setCheckbox(cb, LocationX("p1_c8"), LocationY("p1_c8") + Y_SHIFT);
                if (i1065.c9)
                    setCheckbox(cb, LocationX("p1_c9"), LocationY("p1_c9") + Y_SHIFT);
                if (i1065.c10)
                    setCheckbox(cb, LocationX("p1_c10"), LocationY("p1_c10") + Y_SHIFT);
                // The liquidation box is marked only when both Schedule L flags c1 and c2 are
                // true.
                if (i1065.schL_c1 && i1065.schL_c2)
                    setCheckbox(cb, LocationX("p1_c_liquidation"), LocationY("p1_c_liquidation") + Y_SHIFT);

                #endregion

                #region PARTNER LIST
                // The size must be set before newPage, because the new page takes the size current
                // at that call.
                document.setPageSize(pdfR1065.getPageSizeWithRotation(2));
                document.newPage();

                // The matrix 0,1,-1,0 rotates the imported page a quarter turn counter-clockwise,
                // which would put it left of the origin. The x offset of the page width moves it
                // back onto the page. The same pattern is used for pages 3 and 10.
                cb.addTemplate(pdfI1065P2, 0, 1, -1, 0, pdfR1065.getPageSizeWithRotation(2).width(), 0);

                cb.beginText();
                cb.setFontAndSize(bfHelvetica, 10);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("p4_club_name"), LocationY("p4_club_name"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein, LocationX("p4_club_ein"), LocationY("p4_club_ein"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_factor, LocationX("p4_club_factor"), LocationY("p4_club_factor"), 0);

                // Only the first three partners go on this page, or fewer when the list is
                // shorter. With an empty list this page shows only the club header.
                for (int i = 0; i < (K1s.Count > 3 ? 3 : K1s.Count); ++i)
                {
                    CK1_NJ k1 = (CK1_NJ)K1s[i];
                    // Row i moves down by i times the value stored under p4_step. If that value
                    // were 20, the third partner (i = 2) would sit 40 units below the first.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d1_2, LocationX("p4_d1_2"), LocationY("p4_d1_2") - i * LocationY("p4_step"), 0);

                    // The c1 flag is shown as the letter "Y", or as nothing when it is false.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.c1 ? "Y" : "", LocationX("p4_c1"), LocationY("p4_c1") - i * LocationY("p4_step"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.res_status, LocationX("p4_res_status"), LocationY("p4_res_status") - i * LocationY("p4_step"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), LocationX("p4_ssn"), LocationY("p4_ssn") - i * LocationY("p4_step"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.name, LocationX("p4_name"), LocationY("p4_name") - i * LocationY("p4_step"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.address, LocationX("p4_address"), LocationY("p4_address") - i * LocationY("p4_step"), 0);
                    // City, state and zip are joined with single spaces into one string, so the
                    // parts "a", "b" and "c" give "a b c".
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (k1.city + " " + k1.state + " " + k1.zip), LocationX("p4_city"), LocationY("p4_city") - i * LocationY("p4_step"), 0);

                    // double.TryParse leaves the value at 0 when parsing fails, so an empty or
                    // unparsable line6 or line4 counts as zero. Parsing uses the current culture.
                    double line6 = 0;
                    double.TryParse(k1.line6, out line6);

                    double line4 = 0;
                    double.TryParse(k1.line4, out line4);

                    // The drawn line4 column holds line4 minus line6, always with two decimals.
                    // For example, "1000.00" and "250.00" give "750.00", and two blank strings
                    // give "0.00".
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (line4 - line6).ToString("0.00"), LocationX("p4_line4"), LocationY("p4_line4") - i * LocationY("p4_step"), 0);
                    // These raw strings are drawn without the "0.00" blanking used on page 1 and
                    // the partner pages.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line4b, LocationX("p4_line4b"), LocationY("p4_line4b") - i * LocationY("p4_step"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line6, LocationX("p4_line6"), LocationY("p4_line6") - i * LocationY("p4_step"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line6b, LocationX("p4_line6b"), LocationY("p4_line6b") - i * LocationY("p4_step"), 0);
                }

                cb.endText();
                #endregion

                #region PARTNER LIST CONTINUED
                // Partners from index 3 onward go on continuation pages, four per page. With three
                // or fewer partners this loop does not run.
                for (int i = 3; i < K1s.Count; ++i)
                {
                    CK1_NJ k1 = (CK1_NJ)K1s[i];
                    // j is the row on the current continuation page, (i - 3) mod 4. Index 3 gives
                    // row 0, index 6 gives row 3 and index 7 gives row 0 again. A new page is
                    // started only when j is 0.
                    int j = (int)((i - 3) - (Math.Floor((double)((i - 3) / 4.0))) * 4);
                    // The continuation pages are numbered from 2, because the first partner-list
                    // page counts as page 1. Index 3 falls on page 2, index 7 on page 3 and index
                    // 11 on page 4.
                    int pages_cur = (int)(Math.Floor((double)((i - 3) / 4.0))) + 2;
                    // Total pages are floor((Count - 4) / 4) + 2. Seven partners give floor(3/4) +
                    // 2 = 2, eight give 1 + 2 = 3 and ten give 3, which agrees with the page of
                    // the last index.
                    int pages_total = (int)(Math.Floor((double)((K1s.Count - 4) / 4.0))) + 2;
                    // PAGE
                    if (j == 0)
                    {
                        document.setPageSize(pdfR1065.getPageSizeWithRotation(3));
                        document.newPage();

                        cb.addTemplate(pdfI1065P3, 0, 1, -1, 0, pdfR1065.getPageSizeWithRotation(3).width(), 0);

                        cb.beginText();
                        cb.setFontAndSize(bfHelvetica, 10);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("p5_club_name"), LocationY("p5_club_name"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein, LocationX("p5_club_ein"), LocationY("p5_club_ein"), 0);
                        // The page number and the total are drawn only in the header, once per
                        // continuation page.
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (pages_cur) + "", LocationX("p5_page_cur"), LocationY("p5_page_cur"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (pages_total) + "", LocationX("p5_pages_total"), LocationY("p5_pages_total"), 0);
                        cb.endText();
                    }

                    // Each row has its own extra y offset in addition to the regular step. The
                    // array is built anew for every partner, and j is always between 0 and 3, so
                    // it stays within its four entries.
                    float[] LOCATION_Y_SHIFTS = {
                                      LocationY("p5_shift_1"),
                                      LocationY("p5_shift_2"),
                                      LocationY("p5_shift_3"),
                                      LocationY("p5_shift_4")
                                  };
                    // Each partner's row gets its own text object, separate from the page header
                    // text above.
                    cb.beginText();
                    cb.setFontAndSize(bfHelvetica, 10);
                    // The y position is the base, minus j steps, plus the row's own shift. The
                    // per-row shift lets the four rows be spaced unevenly.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d1_2, LocationX("p5_d1_2"), LocationY("p5_d1_2") - j * LocationY("p5_step") + LOCATION_Y_SHIFTS[j], 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.c1 ? "Y" : "", LocationX("p5_c1"), LocationY("p5_c1") - j * LocationY("p5_step") + LOCATION_Y_SHIFTS[j], 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.res_status, LocationX("p5_res_status"), LocationY("p5_res_status") - j * LocationY("p5_step") + LOCATION_Y_SHIFTS[j], 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), LocationX("p5_ssn"), LocationY("p5_ssn") - j * LocationY("p5_step") + LOCATION_Y_SHIFTS[j], 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.name, LocationX("p5_name"), LocationY("p5_name") - j * LocationY("p5_step") + LOCATION_Y_SHIFTS[j], 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.address, LocationX("p5_address"), LocationY("p5_address") - j * LocationY("p5_step") + LOCATION_Y_SHIFTS[j], 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (k1.city + " " + k1.state + " " + k1.zip), LocationX("p5_city"), LocationY("p5_city") - j * LocationY("p5_step") + LOCATION_Y_SHIFTS[j], 0);


                    double line6 = 0;
                    double.TryParse(k1.line6, out line6);

                    double line4 = 0;
                    double.TryParse(k1.line4, out line4);

                    // The same line4 minus line6 difference is drawn here as on the first
                    // partner-list page.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (line4 - line6).ToString("0.00"), LocationX("p5_line4"), LocationY("p5_line4") - j * LocationY("p5_step") + LOCATION_Y_SHIFTS[j], 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line4b, LocationX("p5_line4b"), LocationY("p5_line4b") - j * LocationY("p5_step") + LOCATION_Y_SHIFTS[j], 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line6, LocationX("p5_line6"), LocationY("p5_line6") - j * LocationY("p5_step") + LOCATION_Y_SHIFTS[j], 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line6b, LocationX("p5_line6b"), LocationY("p5_line6b") - j * LocationY("p5_step") + LOCATION_Y_SHIFTS[j], 0);
                    cb.endText();
                }
                #endregion

                #region SCHEDULE L
                // Schedule L is imported from page 10 of the form and rotated the same way as the
                // partner-list pages.
                document.setPageSize(pdfR1065.getPageSizeWithRotation(10));
                document.newPage();

                cb.addTemplate(pdfI1065P10, 0, 1, -1, 0, pdfR1065.getPageSizeWithRotation(10).width(), 0);

                cb.beginText();
                cb.setFontAndSize(bfHelvetica, 9);

                // The header reuses the continuation-page keys p5_club_name and p5_club_ein,
                // raised by four units. The figures below get no such shift.
                Int32 Y_SHIFTX = 4;
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("p5_club_name"), LocationY("p5_club_name") + Y_SHIFTX, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein, LocationX("p5_club_ein"), LocationY("p5_club_ein") + Y_SHIFTX, 0);



                // Schedule L amounts keep their decimal point, unlike page 1, and zero draws
                // nothing. For example, 42 is drawn as "42.00".
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.schL_line5a == 0 ? "" : i1065.schL_line5a.ToString("0.00"), LocationX("schL_line5a"), LocationY("schL_line5a"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.schL_line6a == 0 ? "" : i1065.schL_line6a.ToString("0.00"), LocationX("schL_line6a"), LocationY("schL_line6a"), 0);

                // The same 5a and 6a values are drawn again at the 5f and 6f positions.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.schL_line5a == 0 ? "" : i1065.schL_line5a.ToString("0.00"), LocationX("schL_line5f"), LocationY("schL_line5f"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.schL_line6a == 0 ? "" : i1065.schL_line6a.ToString("0.00"), LocationX("schL_line6f"), LocationY("schL_line6f"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.schL_line8a == 0 ? "" : i1065.schL_line8a.ToString("0.00"), LocationX("schL_line8a"), LocationY("schL_line8a"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.schL_line8b == 0 ? "" : i1065.schL_line8b.ToString("0.00"), LocationX("schL_line8b"), LocationY("schL_line8b"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.schL_line8c == 0 ? "" : i1065.schL_line8c.ToString("0.00"), LocationX("schL_line8c"), LocationY("schL_line8c"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.schL_line8d == 0 ? "" : i1065.schL_line8d.ToString("0.00"), LocationX("schL_line8d"), LocationY("schL_line8d"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.schL_line8f == 0 ? "" : i1065.schL_line8f.ToString("0.00"), LocationX("schL_line8f"), LocationY("schL_line8f"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.schL_line10a == 0 ? "" : i1065.schL_line10a.ToString("0.00"), LocationX("schL_line10a"), LocationY("schL_line10a"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.schL_line10f == 0 ? "" : i1065.schL_line10f.ToString("0.00"), LocationX("schL_line10f"), LocationY("schL_line10f"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.schL_line11a == 0 ? "" : i1065.schL_line11a.ToString("0.00"), LocationX("schL_line11a"), LocationY("schL_line11a"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.schL_line11f == 0 ? "" : i1065.schL_line11f.ToString("0.00"), LocationX("schL_line11f"), LocationY("schL_line11f"), 0);

                // schL_line12d is also drawn on page 1 at the p1_line23 key, there with its point
                // replaced by a space.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.schL_line12d == 0 ? "" : i1065.schL_line12d.ToString("0.00"), LocationX("schL_line12d"), LocationY("schL_line12d"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c1_date_1, LocationX("schL_c1_date_1"), LocationY("schL_c1_date_1"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c1_date_2, LocationX("schL_c1_date_2"), LocationY("schL_c1_date_2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c1_date_3, LocationX("schL_c1_date_3"), LocationY("schL_c1_date_3"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c2_date_1, LocationX("schL_c2_date_1"), LocationY("schL_c2_date_1"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c2_date_2, LocationX("schL_c2_date_2"), LocationY("schL_c2_date_2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c2_date_3, LocationX("schL_c2_date_3"), LocationY("schL_c2_date_3"), 0);
                cb.endText();

                // Each of the three Schedule L flags always marks exactly one box, yes when the
                // flag is true and no when it is false.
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


                #endregion

                #region PART-100 PAGES
                // The first PART-100 page is stamped unrotated at its own page size. The second
                // page, started below, keeps that same size.
                document.setPageSize(pdfRNJ100.getPageSizeWithRotation(1));
                document.newPage();

                cb.addTemplate(pdfINJ100P1, 0, 0);

                cb.beginText();
                cb.setFontAndSize(bfHelvetica, 9);


                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_club_name, LocationX("p100_club_name"), LocationY("p100_club_name"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_club_address, LocationX("p100_club_address"), LocationY("p100_club_address"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_club_city, LocationX("p100_club_city"), LocationY("p100_club_city"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_club_state, LocationX("p100_club_state"), LocationY("p100_club_state"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_club_zip, LocationX("p100_club_zip"), LocationY("p100_club_zip"), 0);

                cb.setFontAndSize(bfHelvetica, 9);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_ein, LocationX("p100_ein"), LocationY("p100_ein"), 0);

                // The figures are drawn at size 12. The font is set back to size 9 before the text
                // object closes.
                cb.setFontAndSize(bfHelvetica, 12);
                // Zero is drawn as a plain "0". Any other value is rounded to a whole number by
                // the "0" format, so 1234.6 becomes "1235". It is then passed to getExtendedString
                // together with the integer part of LocationX("p100_extension") and true, before
                // being drawn right-aligned.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_line1 == 0 ? "0" : getExtendedString(i1065.p100_line1.ToString("0"), (Int32)LocationX("p100_extension"), true), LocationX("p100_line1"), LocationY("p100_line1"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_line2 == 0 ? "0" : getExtendedString(i1065.p100_line2.ToString("0"), (Int32)LocationX("p100_extension"), true), LocationX("p100_line2"), LocationY("p100_line2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_line3 == 0 ? "0" : getExtendedString(i1065.p100_line3.ToString("0"), (Int32)LocationX("p100_extension"), true), LocationX("p100_line3"), LocationY("p100_line3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_line4 == 0 ? "0" : getExtendedString(i1065.p100_line4.ToString("0"), (Int32)LocationX("p100_extension"), true), LocationX("p100_line4"), LocationY("p100_line4"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_line5 == 0 ? "0" : getExtendedString(i1065.p100_line5.ToString("0"), (Int32)LocationX("p100_extension"), true), LocationX("p100_line5"), LocationY("p100_line5"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_line6 == 0 ? "0" : getExtendedString(i1065.p100_line6.ToString("0"), (Int32)LocationX("p100_extension"), true), LocationX("p100_line6"), LocationY("p100_line6"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_line7 == 0 ? "0" : getExtendedString(i1065.p100_line7.ToString("0"), (Int32)LocationX("p100_extension"), true), LocationX("p100_line7"), LocationY("p100_line7"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_line8 == 0 ? "0" : getExtendedString(i1065.p100_line8.ToString("0"), (Int32)LocationX("p100_extension"), true), LocationX("p100_line8"), LocationY("p100_line8"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_line9 == 0 ? "0" : getExtendedString(i1065.p100_line9.ToString("0"), (Int32)LocationX("p100_extension"), true), LocationX("p100_line9"), LocationY("p100_line9"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_refund == 0 ? "0" : getExtendedString(i1065.p100_refund.ToString("0"), (Int32)LocationX("p100_extension"), true), LocationX("p100_refund"), LocationY("p100_refund"), 0);

                // These five positions always show a fixed "0", whatever the return holds.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_line6new"), LocationY("p100_line6new"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_line7new"), LocationY("p100_line7new"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_line10new"), LocationY("p100_line10new"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_line11new"), LocationY("p100_line11new"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_line14new"), LocationY("p100_line14new"), 0);


                cb.setFontAndSize(bfHelvetica, 9);

                cb.endText();

                // The PART-100 flags are marked with setCross instead of setCheckbox. The final
                // cross follows the same c2 flag that marks box c2 on page 1.
                if (i1065.p100_amended)
                    setCross(cb, LocationX("p100_amended"), LocationY("p100_amended"));
                if (i1065.c2)
                    setCross(cb, LocationX("p100_final"), LocationY("p100_final"));

                document.newPage();
                cb.addTemplate(pdfINJ100P2, 0, 0);

                cb.beginText();
                cb.setFontAndSize(bfHelvetica, 9);

                // Each count is drawn only when the matching money amount is nonzero, and "0" is
                // drawn otherwise. The count of partners without money is drawn as it is.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_money_res == 0 ? "0" : i1065.num_res.ToString(), LocationX("p100_money_res"), LocationY("p100_money_res"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_money_with == 0 ? "0" : i1065.num_with.ToString(), LocationX("p100_money_with"), LocationY("p100_money_with"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.num_without.ToString(), LocationX("p100_num_without"), LocationY("p100_num_without"), 0);

                // The money amounts are rounded to whole numbers by the "0" format, and zero is
                // drawn as "0".
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_money_res == 0 ? "0" : i1065.p100_money_res.ToString("0"), LocationX("p100_money_res_2"), LocationY("p100_money_res_2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_money_with == 0 ? "0" : i1065.p100_money_with.ToString("0"), LocationX("p100_money_with_2"), LocationY("p100_money_with_2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_money_without == 0 ? "0" : i1065.p100_money_without.ToString("0"), LocationX("p100_money_without_2"), LocationY("p100_money_without_2"), 0);

                // Total paid is always drawn as a fixed "0". The corporate factor is drawn with
                // its default ToString formatting.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_total_paid"), LocationY("p100_total_paid"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_corporate_factor.ToString(), LocationX("p100_corporate_factor"), LocationY("p100_corporate_factor"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_total_fee == 0 ? "0" : i1065.p100_total_fee.ToString("0"), LocationX("p100_total_fee"), LocationY("p100_total_fee"),0);
                


                cb.endText();
                #endregion


            }

            #region PARTNER PAGES
            // This loop runs whether or not i1065 was null. Each partner with print set gets one
            // unrotated page from page 4 of the form, in list order. Partners without print get no
            // page but still appear in the partner list above.
            foreach (CK1_NJ k1 in K1s)
            {
                if (k1.print)
                {
                    // The size must be reset here, because the previous page may have been a
                    // rotated partner-list or Schedule L page.
                    document.setPageSize(pdfR1065.getPageSizeWithRotation(4));
                    document.newPage();
                    cb.addTemplate(pdfI1065P4, 0, 0);

                    cb.beginText();
                    cb.setFontAndSize(bfHelvetica, 10);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), LocationX("k1_ssn"), LocationY("k1_ssn"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.name, LocationX("k1_name"), LocationY("k1_name"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.address, LocationX("k1_address"), LocationY("k1_address"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.city, LocationX("k1_city"), LocationY("k1_city"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.state, LocationX("k1_state"), LocationY("k1_state"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.zip, LocationX("k1_zip"), LocationY("k1_zip"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.res_status, LocationX("k1_res_status"), LocationY("k1_res_status"), 0);

                    // The start date is split into month, day and year with no zero padding, so 5
                    // March is drawn as "3" and "5".
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.start_date.Month.ToString(), LocationX("k1_start_date_month"), LocationY("k1_start_date_month"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.start_date.Day.ToString(), LocationX("k1_start_date_day"), LocationY("k1_start_date_day"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.start_date.Year.ToString(), LocationX("k1_start_date_year"), LocationY("k1_start_date_year"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_ein, LocationX("k1_club_ein"), LocationY("k1_club_ein"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_name, LocationX("k1_club_name"), LocationY("k1_club_name"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_address, LocationX("k1_club_address"), LocationY("k1_club_address"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_city, LocationX("k1_club_city"), LocationY("k1_club_city"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_state, LocationX("k1_club_state"), LocationY("k1_club_state"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_zip, LocationX("k1_club_zip"), LocationY("k1_club_zip"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d1_1, LocationX("k1_d1_1"), LocationY("k1_d1_1"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d1_2, LocationX("k1_d1_2"), LocationY("k1_d1_2"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d2_1, LocationX("k1_d2_1"), LocationY("k1_d2_1"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d2_2, LocationX("k1_d2_2"), LocationY("k1_d2_2"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d3_1, LocationX("k1_d3_1"), LocationY("k1_d3_1"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.d3_2, LocationX("k1_d3_2"), LocationY("k1_d3_2"), 0);

                    // Amounts equal to "0.00" are left blank, while all others keep their decimal
                    // point, unlike the space replacement on page 1.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line1 == "0.00" ? "" : k1.line1, LocationX("k1_line1"), LocationY("k1_line1"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line1b == "0.00" ? "" : k1.line1b, LocationX("k1_line1b"), LocationY("k1_line1b"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line4 == "0.00" ? "" : k1.line4, LocationX("k1_line4"), LocationY("k1_line4"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line4b == "0.00" ? "" : k1.line4b, LocationX("k1_line4b"), LocationY("k1_line4b"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line6 == "0.00" ? "" : k1.line6, LocationX("k1_line6"), LocationY("k1_line6"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line6b == "0.00" ? "" : k1.line6b, LocationX("k1_line6b"), LocationY("k1_line6b"), 0);

                    cb.endText();

                    // Each true flag marks one box, and false flags leave their box empty.
                    if (k1.c1)
                        setCheckbox(cb, LocationX("k1_c1"), LocationY("k1_c1"));
                    if (k1.c2)
                        setCheckbox(cb, LocationX("k1_c2"), LocationY("k1_c2"));
                    if (k1.c3)
                        setCheckbox(cb, LocationX("k1_c3"), LocationY("k1_c3"));
                }
            }
            #endregion

            // Closing the document finishes writing the PDF into os. The temporary font file is
            // deleted only after the close, because it was in use until then.
            document.close();
            File.Delete(fOut);

        }
    }
}
