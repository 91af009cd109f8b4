/*
 * Fills New Jersey partnership forms by stamping values onto pages imported from PDF templates
 * held as embedded resources, and writes the result through an iText Document and PdfWriter into
 * the caller's stream. GenerateNJ calls LoadLocations("nj") first and then places every text field
 * and checkbox through LocationX and LocationY keyed by name, so the coordinates live in that
 * lookup rather than in this code. When i1065 is supplied, the output holds these pages in order:
 * one or two irs_nj pages chosen by the online flag, the main NJ-1065 page, a rotated partner
 * schedule, a rotated schedule L page and two PART-100 pages. The partner schedule puts three K1s
 * records on its first page and four on each continuation page. Whether or not i1065 is null, each
 * K1s record whose print flag is set then gets its own page from NJ-1065 page 7. The document is
 * then closed and the temporary font file deleted.
 */
using System;
using System.Collections;
using System.IO;

using com.lowagie.text;
using com.lowagie.text.pdf;

using static JalmeTro.ClubAccounting.ReportTaxPrinter2012;

namespace JalmeTro.ClubAccounting.TaxPrinter2012StatePDF
{
	public partial class PDFGenerator
	{
        /// <summary>
        /// Pages go into os, which the caller supplies, and the method closes the Document itself
        /// at the end. i1065 may be null, and then only the per-record pages are produced. Every
        /// element of K1s is cast to CK1_NJ in both loops, so any other element type raises
        /// InvalidCastException.
        /// </summary>
        public void GenerateNJ(C1065NJ i1065, ArrayList K1s, ref java.io.ByteArrayOutputStream os)
        {
            // Runs before any LocationX or LocationY call in this method. The keys used below
            // carry a prefix such as p1_, p4_, p5_, schL_, p100_ or k1_, matching the template
            // page each one is drawn on.
            LoadLocations("nj");

            // Five readers are opened over embedded resources. The NJ-1065 reader supplies pages
            // 1, 4, 5, 7 and 15 and the size of page 24; each of the other readers supplies one or
            // two pages.
            com.lowagie.text.pdf.PdfReader rNJ_1065 = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.NJ.NJ-1065.pdf"));
            com.lowagie.text.pdf.PdfReader rNJ_1065_online = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.NJ.NJ-1065_online.pdf"));
            com.lowagie.text.pdf.PdfReader rNJ_PART100 = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.NJ.NJ-PART100.pdf"));
            com.lowagie.text.pdf.PdfReader rNJ_K1 = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.NJ.irs_nj.pdf"));
            com.lowagie.text.pdf.PdfReader rNJ_K1_online = new com.lowagie.text.pdf.PdfReader(GetSByteFromResource("IRSForms.NJ.irs_online_nj.pdf"));

            // The output starts at the size of NJ-1065 page 1. Later sections call setPageSize
            // before newPage, because a new size only applies to the next page that is started.
            Document document = new Document(rNJ_1065.getPageSizeWithRotation(1));
            PdfWriter writer = PdfWriter.getInstance(document, os);
            document.open();
            // All drawing goes through this one direct content layer. On each page the template is
            // added first and the text afterwards, so the values are drawn over the form image.
            PdfContentByte cb = writer.getDirectContent();
            // An imported page is created once and can be stamped any number of times; pNJ_K1 is
            // reused for every printed K-1 record.
            PdfImportedPage pNJ_1065 = writer.getImportedPage(rNJ_1065, 1);
            PdfImportedPage pNJ_1065_online = writer.getImportedPage(rNJ_1065_online, 1);
            // Pages 4, 5 and 15 of NJ-1065 are later drawn rotated onto landscape-sized pages, and
            // page 7 serves as the template for each K-1 record page.
            PdfImportedPage pNJ_SCHA = writer.getImportedPage(rNJ_1065, 4);
            PdfImportedPage pNJ_SCHA_2 = writer.getImportedPage(rNJ_1065, 5);
            PdfImportedPage pNJ_SCHA_3 = writer.getImportedPage(rNJ_1065, 15);
            PdfImportedPage pNJ_K1 = writer.getImportedPage(rNJ_1065, 7);
            PdfImportedPage pNJ_PART100_1 = writer.getImportedPage(rNJ_PART100, 1);
            PdfImportedPage pNJ_PART100_2 = writer.getImportedPage(rNJ_PART100, 2);
            // The regular irs_nj template contributes one page and the online one two pages; the
            // online flag below chooses between them.
            PdfImportedPage rNJ_K1_pdf = writer.getImportedPage(rNJ_K1, 1);
            PdfImportedPage rNJ_K1_online_pdf = writer.getImportedPage(rNJ_K1_online, 1);
            PdfImportedPage rNJ_K1_online_2_pdf = writer.getImportedPage(rNJ_K1_online, 2);

            BaseFont bfCourierBold = BaseFont.createFont("Courier-Bold", BaseFont.CP1252, false);
            BaseFont bfCourier = BaseFont.createFont("Courier", BaseFont.CP1252, false);

            // Every setFontAndSize call in this method uses this font, at size 9, 10 or 12
            // depending on the page.
            BaseFont bfHelveticaBold = BaseFont.createFont("Helvetica-Bold", BaseFont.CP1252, false);

            // This createFont call loads the OCR-A font from a file path, so the resource bytes
            // are first written to disk. The path is the name from GetTempFileName with ".TTF"
            // appended, and it is deleted only after document.close at the end.
            byte[] fileData = GetByteFromResource("OCRAEXT.TTF");
            string jar = System.IO.Path.GetTempFileName();
            jar += ".TTF";
            System.IO.FileStream fsw = System.IO.File.Create(jar);
            fsw.Write(fileData, 0, fileData.Length);
            fsw.Close();
            // The font is loaded with Identity-H encoding and embedding turned on.
            BaseFont ocraFont = BaseFont.createFont(jar, BaseFont.IDENTITY_H, true);

            // Everything in this block reads i1065. When it is null the output holds only the K-1
            // record pages from the loop after this block.
            if (i1065 != null)
            {
                // The first output pages come from the irs_nj templates: one page when online is
                // false, two consecutive pages when it is true.
                document.newPage();
				
                if (!(i1065.online))
                {
                    // The arguments 1,0,0,1,0,0 form the identity transform, so the template lands
                    // at the page origin unchanged.
                    cb.addTemplate(rNJ_K1_pdf, 1, 0, 0, 1, 0, 0);
                }
                else
                {
                    // In the online case the second template page needs its own newPage so that
                    // the two pages do not draw over each other.
                    cb.addTemplate(rNJ_K1_online_pdf, 1, 0, 0, 1, 0, 0);

                    document.newPage();

                    cb.addTemplate(rNJ_K1_online_2_pdf, 1, 0, 0, 1, 0, 0);
                }

                // The main form page follows, using page 1 of the regular or online NJ-1065
                // template according to the same online flag.
                document.newPage();

                if (!(i1065.online))
                {
                    cb.addTemplate(pNJ_1065, 0, 0);
                }
                else
                {
                    cb.addTemplate(pNJ_1065_online, 0, 0);
                }

                // When IsDraftNJ is set, the draft text is emitted inside the text block before
                // any field value on this page. Each later page repeats the same check.
                cb.beginText();
                if (IsDraftNJ)
                {
                    this.ShowDraftText(ref cb);
                }

                cb.setFontAndSize(bfHelveticaBold, 10);

                // Every page-1 Y coordinate is raised by x, which is 5 units, so a field stored at
                // Y 700 is drawn at Y 705. The checkboxes after endText use the same offset.
                int x = 5;

                // Identity and address fields are left-aligned at their anchor. The counts and
                // amounts further down are right-aligned, so their last character ends at the
                // anchor X.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein,
                    LocationX("p1_club_ein"), LocationY("p1_club_ein") + x, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_activity,
                    LocationX("p1_club_activity"), LocationY("p1_club_activity") + x, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_start_date,
                    LocationX("p1_club_start_date"), LocationY("p1_club_start_date") + x, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name,
                    LocationX("p1_club_name"), LocationY("p1_club_name") + x, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_address,
                    LocationX("p1_club_address"), LocationY("p1_club_address") + x, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_city,
                    LocationX("p1_club_city"), LocationY("p1_club_city") + x, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_state,
                    LocationX("p1_club_state"), LocationY("p1_club_state") + x, 0) ;

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_zip,
                    LocationX("p1_club_zip"), LocationY("p1_club_zip") + x, 0) ;

                // num_res, num_with and num_without are printed with ToString even when they are
                // zero, unlike the money lines below, which blank out a zero.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.num_res.ToString(),
                    LocationX("p1_num_res"), LocationY("p1_num_res") + x, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.num_with.ToString(),
                    LocationX("p1_num_with"), LocationY("p1_num_with") + x, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.num_without.ToString(),
                    LocationX("p1_num_without"), LocationY("p1_num_without") + x, 0);

                // Money lines arrive as strings. Exactly "0.00" prints nothing; any other value
                // has its decimal point replaced by a space, so "1234.56" is drawn as "1234 56". A
                // value like "0" has no point and prints as is.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line5 == "0.00" ? "" : i1065.line5.Replace(".", " "),
                    LocationX("p1_line5"), LocationY("p1_line5") + x, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line6 =="0.00" ? "" : i1065.line6.Replace(".", " "),
                    LocationX("p1_line6"), LocationY("p1_line6") + x, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line8 == "0.00" ? "" : i1065.line8.Replace(".", " "),
                    LocationX("p1_line8"), LocationY("p1_line8") + x, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line10 == "0.00" ? "" : i1065.line10.Replace(".", " "),
                    LocationX("p1_line10"), LocationY("p1_line10") + x,  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line11 == "0.00" ? "" : i1065.line11.Replace(".", " "),
                    LocationX("p1_line11"), LocationY("p1_line11") + x,  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line12 == "0.00" ? "" : i1065.line12.Replace(".", " "),
                    LocationX("p1_line12"), LocationY("p1_line12") + x,  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line13b == "0.00" ? "" : i1065.line13b.Replace(".", " "),
                    LocationX("p1_line13b"), LocationY("p1_line13b") + x,  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line13c == "0.00" ? "" : i1065.line13c.Replace(".", " "),
                    LocationX("p1_line13c"), LocationY("p1_line13c") + x,  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line14 == "0.00" ? "" : i1065.line14.Replace(".", " "),
                    LocationX("p1_line14"), LocationY("p1_line14") + x,  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line15h == "0.00" ? "" : i1065.line15h.Replace(".", " "),
                    LocationX("p1_line15h"), LocationY("p1_line15h") + x,  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line15g == "0.00" ? "" : i1065.line15g.Replace(".", " "),
                    LocationX("p1_line15g"), LocationY("p1_line15g") + x,  0);

                // The "Exempt gains" label is added only when line15g is neither "0.00" nor empty.
                // An empty string passes the Equals test but fails the length test.
                if (!i1065.line15g.Equals("0.00")&&i1065.line15g.Length > 0)
                {
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT,
                        "Exempt gains",
                        LocationX("p1_exempt_gains"), LocationY("p1_exempt_gains") + x, 0);
                }

                // The interest_us and interest_nj amounts follow the same blank-or-split rule as
                // the numbered lines.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.interest_us == "0.00" ? "" : i1065.interest_us.Replace(".", " "),
                    LocationX("p1_interest_us"), LocationY("p1_interest_us") + x,  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.interest_nj == "0.00" ? "" : i1065.interest_nj.Replace(".", " "),
                    LocationX("p1_interest_nj"), LocationY("p1_interest_nj") + x,  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line16 == "0.00" ? "" : i1065.line16.Replace(".", " "),
                    LocationX("p1_line16"), LocationY("p1_line16") + x, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line16b == "0.00" ? "" : i1065.line16b.Replace(".", " "),
                    LocationX("p1_line16b"), LocationY("p1_line16b") + x,  0);

                // line16b is drawn a second time at a separate anchor, p1_line16b_2, so the same
                // amount appears in two places on the page.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line16b == "0.00" ? "" : i1065.line16b.Replace(".", " "),
                    LocationX("p1_line16b_2"), LocationY("p1_line16b_2")+ x,  0);

                // line19, line21, line19b and line21b each go to the anchor with the matching
                // name.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line19 == "0.00" ? "" : i1065.line19.Replace(".", " "),
                    LocationX("p1_line19"), LocationY("p1_line19") + x, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line21 == "0.00" ? "" : i1065.line21.Replace(".", " "),
                    LocationX("p1_line21"), LocationY("p1_line21") + x,  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line19b == "0.00" ? "" : i1065.line19b.Replace(".", " "),
                    LocationX("p1_line19b"), LocationY("p1_line19b")+ x,  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.line21b == "0.00" ? "" : i1065.line21b.Replace(".", " "),
                    LocationX("p1_line21b"), LocationY("p1_line21b")+ x,  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.schL_line12d != 0D ? i1065.schL_line12d.ToString("0.00").Replace(".", " ") : "",
                    LocationX("p1_line23"), LocationY("p1_line23")+ x,  0);

                // The checkboxes are placed after endText, outside the text block.
                cb.endText();

                // Each of c1 through c10 marks its own box when true. When a flag is false nothing
                // is drawn, and the printed box stays empty.
                if (i1065.c1) setCheckbox(cb, LocationX("p1_c1"), LocationY("p1_c1") + x);
                if (i1065.c2) setCheckbox(cb, LocationX("p1_c2"), LocationY("p1_c2") + x);
                if (i1065.c3) setCheckbox(cb, LocationX("p1_c3"), LocationY("p1_c3") + x);
                if (i1065.c4) setCheckbox(cb, LocationX("p1_c4"), LocationY("p1_c4") + x);
                if (i1065.c5) setCheckbox(cb, LocationX("p1_c5"), LocationY("p1_c5") + x);
                if (i1065.c6) setCheckbox(cb, LocationX("p1_c6"), LocationY("p1_c6") + x);
                if (i1065.c7) setCheckbox(cb, LocationX("p1_c7"), LocationY("p1_c7") + x);
                if (i1065.c8) setCheckbox(cb, LocationX("p1_c8"), LocationY("p1_c8") + x);
                if (i1065.c9) setCheckbox(cb, LocationX("p1_c9"), LocationY("p1_c9") + x);
                if (i1065.c10)setCheckbox(cb, LocationX("p1_c10"), LocationY("p1_c10") + x);

                // The liquidation box on page 1 is marked only when both schL_c1 and schL_c2 are
                // true.
                if (i1065.schL_c1 && i1065.schL_c2) setCheckbox(cb, LocationX("p1_c_liquidation"), LocationY("p1_c_liquidation") + x);

                // The size is switched before newPage so that the next page takes the dimensions
                // of NJ-1065 page 24, and the rotated template below is offset by that same width.
                document.setPageSize(rNJ_1065.getPageSizeWithRotation(24));
                document.newPage();

                // The transform 0,1,-1,0,width,0 maps a template point (x, y) to (width - y, x).
                // That is a quarter turn counter-clockwise, shifted right by the page width so the
                // result lands on the page. With width 612, the template corner (0, 0) goes to
                // (612, 0).
                cb.addTemplate(pNJ_SCHA, 0, 1, -1, 0, rNJ_1065.getPageSizeWithRotation(24).width(), 0);
                cb.beginText();
                if (IsDraftNJ)
                {
                    this.ShowDraftText(ref cb);
                }
                
                // Schedule page anchors are used as stored, without the +5 offset that page 1
                // applies.
                cb.setFontAndSize(bfHelveticaBold, 10);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name,
                    LocationX("p4_club_name"), LocationY("p4_club_name"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein,
                    LocationX("p4_club_ein"), LocationY("p4_club_ein"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_factor,
                    LocationX("p4_club_factor"),LocationY("p4_club_factor"),0);


                // The first schedule page holds at most three records, because the bound is the
                // smaller of K1s.Count and 3. With five records only indexes 0 to 2 are drawn
                // here. Every record is listed, whether or not its print flag is set.
                for (int t = 0; t < (K1s.Count > 3 ? 3 : K1s.Count); t++)
                {
                    CK1_NJ i = (CK1_NJ)K1s[t];

                    // Row t is drawn at the first row's Y minus t times p4_step. With a step of
                    // 30, the third row (t = 2) sits 60 units below the first.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.d1_2,
                        LocationX("p4_d1_2"), LocationY("p4_d1_2") - t * LocationY("p4_step"), 0);

                    // c1 is shown as the letter Y when true and left blank otherwise.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.c1 ? "Y" : "",
                        LocationX("p4_c1"), LocationY("p4_c1") - t * LocationY("p4_step"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.res_status,
                        LocationX("p4_res_status"), LocationY("p4_res_status") - t * LocationY("p4_step"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(i.ssn),
                        LocationX("p4_ssn"), LocationY("p4_ssn") - t * LocationY("p4_step"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.name,
                        LocationX("p4_name"), LocationY("p4_name") - t * LocationY("p4_step"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.address,
                        LocationX("p4_address"), LocationY("p4_address") - t * LocationY("p4_step"), 0);

                    // City, state and zip share one anchor, joined with single spaces.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.city + " " + i.state + " " + i.zip,
                        LocationX("p4_city"), LocationY("p4_city") - t * LocationY("p4_step"), 0);
                    
                    // line4 and line6 are parsed with double.TryParse under the current culture,
                    // and a value that fails to parse counts as 0. With line4 "1500.00" and line6
                    // "200.00" the column shows 1300.00. When the two are equal it shows 0.00
                    // rather than a blank.
                    double line6 = 0D;
                    double.TryParse(i.line6, out line6);

                    double line4 = 0D;
                    double.TryParse(i.line4, out line4);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (line4-line6).ToString("0.00"),
                        LocationX("p4_line4"), LocationY("p4_line4") - t * LocationY("p4_step"), 0);

                    // line4b, line6 and line6b are drawn exactly as stored, without the
                    // zero-blanking used on page 1.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.line4b,
                        LocationX("p4_line4b"), LocationY("p4_line4b") - t * LocationY("p4_step"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.line6,
                        LocationX("p4_line6"), LocationY("p4_line6") - t * LocationY("p4_step"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.line6b,
                        LocationX("p4_line6b"), LocationY("p4_line6b") - t * LocationY("p4_step"), 0);
                }
                cb.endText();

                // Records from index 3 onward fill continuation pages of four rows each. When
                // K1s.Count is 3 or less this loop does not run and no continuation page is made.
                for (int k = 3; k < K1s.Count; k++)
                {
                    CK1_NJ i = (CK1_NJ)K1s[k];

                    // cur is the row on the current continuation page, which is (k - 3) mod 4.
                    // runp is that page's number, counting the first schedule page as 1. For k = 3
                    // to 6, cur runs 0 to 3 with runp 2; k = 7 gives cur 0 and runp 3.
                    int cur = (k-3) - (int)(Math.Floor((k-3)/4.0)*4);
                    int runp = (int)(Math.Floor((k-3)/4.0) + 2);
                    // allp is the total page count, floor((Count - 4) / 4) + 2. With 7 records
                    // that is 0 + 2 = 2: three records on page 1 and four on page 2. With 8
                    // records it is 1 + 2 = 3, and the eighth record starts page 3.
                    int allp = (int)(Math.Floor((K1s.Count-4)/4.0) + 2);
                    
                    // A new rotated page with the page-5 template and its header is started only
                    // for the first row of each group of four. The header's page number and total
                    // therefore appear once per continuation page.
                    if (cur==0)
                    {
                        document.setPageSize(rNJ_1065.getPageSizeWithRotation(24));
                        document.newPage();
                        cb.addTemplate(pNJ_SCHA_2, 0, 1, -1, 0, rNJ_1065.getPageSizeWithRotation(24).width(), 0);

                        cb.beginText();
                        if (IsDraftNJ)
                        {
                            this.ShowDraftText(ref cb);
                        }
                        cb.setFontAndSize(bfHelveticaBold, 10);

                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name,
                            LocationX("p5_club_name"), LocationY("p5_club_name"), 0);

                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein,
                            LocationX("p5_club_ein"), LocationY("p5_club_ein"), 0);

                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, runp+"",
                            LocationX("p5_page_cur"), LocationY("p5_page_cur"), 0);

                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, allp+"",
                            LocationX("p5_pages_total"), LocationY("p5_pages_total"), 0);

                        cb.endText();
                    }
					// shifts adds a separate Y correction for each of the four rows, indexed by
					// cur, which is always 0 to 3 here. Each row can then move independently of
					// the even p5_step spacing.
					float[] shifts = {LocationY("p5_shift_1"), LocationY("p5_shift_2"), LocationY("p5_shift_3"), LocationY("p5_shift_4")};
					
                    // Every row opens and closes its own text block and sets the font itself,
                    // whether or not a header block was just drawn on this page.
                    cb.beginText();
                    cb.setFontAndSize(bfHelveticaBold, 10);

                    // A row's Y is the anchor minus cur times p5_step plus shifts[cur]. The fields
                    // and their formatting mirror the first schedule page.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.d1_2,
                        LocationX("p5_d1_2"), LocationY("p5_d1_2") - cur * LocationY("p5_step") + shifts[cur], 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.c1 ? "Y" : "",
                        LocationX("p5_c1"), LocationY("p5_c1") - cur * LocationY("p5_step")+ shifts[cur], 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.res_status,
                        LocationX("p5_res_status"), LocationY("p5_res_status") - cur * LocationY("p5_step") + shifts[cur], 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(i.ssn),
                        LocationX("p5_ssn"), LocationY("p5_ssn") - cur * LocationY("p5_step") + shifts[cur], 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.name,
                        LocationX("p5_name"), LocationY("p5_name") - cur * LocationY("p5_step") + shifts[cur], 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.address,
                        LocationX("p5_address"), LocationY("p5_address") - cur * LocationY("p5_step") + shifts[cur], 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.city + " " + i.state + " " + i.zip,
                        LocationX("p5_city"), LocationY("p5_city") - cur * LocationY("p5_step") + shifts[cur], 0);
                    
                    double line6 = 0D;
                    double.TryParse(i.line6, out line6);

                    double line4 = 0D;
                    double.TryParse(i.line4, out line4);

                    // The same line4 minus line6 difference as on the first schedule page, printed
                    // as 0.00 when the two are equal.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (line4-line6).ToString("0.00"),
                        LocationX("p5_line4"), LocationY("p5_line4") - cur * LocationY("p5_step") + shifts[cur], 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.line4b,
                        LocationX("p5_line4b"), LocationY("p5_line4b") - cur * LocationY("p5_step") + shifts[cur], 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.line6,
                        LocationX("p5_line6"), LocationY("p5_line6") - cur * LocationY("p5_step") + shifts[cur], 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.line6b,
                        LocationX("p5_line6b"), LocationY("p5_line6b") - cur * LocationY("p5_step") + shifts[cur], 0);
                    
                    cb.endText();

                }

                // After any continuation pages, page 15 of NJ-1065 is drawn with the same rotation
                // and page size. This page is added whatever the number of K-1 records.
                document.setPageSize(rNJ_1065.getPageSizeWithRotation(24));
                document.newPage();
                cb.addTemplate(pNJ_SCHA_3, 0, 1, -1, 0, rNJ_1065.getPageSizeWithRotation(24).width(), 0);

                cb.beginText();
                if (IsDraftNJ)
                {
                    this.ShowDraftText(ref cb);
                }
                // The header reuses the p5_club_name and p5_club_ein anchors, lifted 4 units and
                // drawn at size 9.
                cb.setFontAndSize(bfHelveticaBold, 9);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name,
                    LocationX("p5_club_name"), LocationY("p5_club_name") + 4, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein,
                    LocationX("p5_club_ein"), LocationY("p5_club_ein") + 4, 0);

                // These schL amounts are numbers. Exactly zero prints nothing; anything else is
                // formatted to two decimals and keeps its decimal point, unlike page 1, so 1234.5
                // prints as 1234.50.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.schL_line5a == 0 ? "" : i1065.schL_line5a.ToString("0.00"),
                    LocationX("schL_line5a"), LocationY("schL_line5a"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.schL_line6a == 0 ? "" : i1065.schL_line6a.ToString("0.00"),
                    LocationX("schL_line6a"), LocationY("schL_line6a"), 0);

                // schL_line5a and schL_line6a are drawn a second time, at the schL_line5f and
                // schL_line6f anchors.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.schL_line5a == 0 ? "" : i1065.schL_line5a.ToString("0.00"),
                    LocationX("schL_line5f"), LocationY("schL_line5f"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.schL_line6a == 0 ? "" : i1065.schL_line6a.ToString("0.00"),
                    LocationX("schL_line6f"), LocationY("schL_line6f"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.schL_line8a == 0 ? "" : i1065.schL_line8a.ToString("0.00"),
                    LocationX("schL_line8a"), LocationY("schL_line8a"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.schL_line8b == 0 ? "" : i1065.schL_line8b.ToString("0.00"),
                    LocationX("schL_line8b"), LocationY("schL_line8b"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.schL_line8c == 0 ? "" : i1065.schL_line8c.ToString("0.00"),
                    LocationX("schL_line8c"), LocationY("schL_line8c"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.schL_line8d == 0 ? "" : i1065.schL_line8d.ToString("0.00"),
                    LocationX("schL_line8d"), LocationY("schL_line8d"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.schL_line8f == 0 ? "" : i1065.schL_line8f.ToString("0.00"),
                    LocationX("schL_line8f"), LocationY("schL_line8f"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.schL_line10a == 0 ? "" : i1065.schL_line10a.ToString("0.00"),
                    LocationX("schL_line10a"), LocationY("schL_line10a"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.schL_line10f == 0 ? "" : i1065.schL_line10f.ToString("0.00"),
                    LocationX("schL_line10f"), LocationY("schL_line10f"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.schL_line11a == 0 ? "" : i1065.schL_line11a.ToString("0.00"),
                    LocationX("schL_line11a"), LocationY("schL_line11a"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.schL_line11f == 0 ? "" : i1065.schL_line11f.ToString("0.00"),
                    LocationX("schL_line11f"), LocationY("schL_line11f"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.schL_line12d == 0 ? "" : i1065.schL_line12d.ToString("0.00"),
                    LocationX("schL_line12d"), LocationY("schL_line12d"), 0);

                // The six schL date fields are strings and are printed left-aligned as given.
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c1_date_1,
                    LocationX("schL_c1_date_1"), LocationY("schL_c1_date_1"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c1_date_2,
                    LocationX("schL_c1_date_2"), LocationY("schL_c1_date_2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c1_date_3,
                    LocationX("schL_c1_date_3"), LocationY("schL_c1_date_3"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c2_date_1,
                    LocationX("schL_c2_date_1"), LocationY("schL_c2_date_1"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c2_date_2,
                    LocationX("schL_c2_date_2"), LocationY("schL_c2_date_2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c2_date_3,
                    LocationX("schL_c2_date_3"), LocationY("schL_c2_date_3"), 0);

                cb.endText();

                // Each of the three schL questions marks exactly one box: yes when its flag is
                // true, no otherwise.
                if (i1065.schL_c1) this.setCheckbox(cb, LocationX("schL_c1_yes"), LocationY("schL_c1_yes"));
                else this.setCheckbox(cb, LocationX("schL_c1_no"), LocationY("schL_c1_no"));
                if (i1065.schL_c2) this.setCheckbox(cb, LocationX("schL_c2_yes"), LocationY("schL_c2_yes"));
                else this.setCheckbox(cb, LocationX("schL_c2_no"), LocationY("schL_c2_no"));
                if (i1065.schL_c3) this.setCheckbox(cb, LocationX("schL_c3_yes"), LocationY("schL_c3_yes"));
                else this.setCheckbox(cb, LocationX("schL_c3_no"), LocationY("schL_c3_no"));

                // PART-100 uses its own page size, set before newPage. The second PART-100 page
                // below keeps that size, so it needs no further setPageSize.
                document.setPageSize(rNJ_PART100.getPageSizeWithRotation(1));
                document.newPage();
                cb.addTemplate(pNJ_PART100_1, 0, 0);

                cb.beginText();
                if (IsDraftNJ)
                {
                    this.ShowDraftText(ref cb);
                }
                cb.setFontAndSize(bfHelveticaBold, 9);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_club_name,
                    LocationX("p100_club_name"), LocationY("p100_club_name"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_club_address,
                    LocationX("p100_club_address"), LocationY("p100_club_address"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_club_city,
                    LocationX("p100_club_city"), LocationY("p100_club_city"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_club_state,
                    LocationX("p100_club_state"), LocationY("p100_club_state"), 0);

                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_club_zip,
                    LocationX("p100_club_zip"), LocationY("p100_club_zip"), 0);

                cb.setFontAndSize(bfHelveticaBold, 9);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_ein,
                    LocationX("p100_ein"), LocationY("p100_ein"), 0);

                // Amounts on this page use size 12. Zero prints as "0"; any other value is rounded
                // to a whole number by ToString("0"), so 1234.6 becomes "1235". It is then passed
                // to getExtendedString with the integer part of LocationX("p100_extension") and
                // true before being right-aligned.
                cb.setFontAndSize(bfHelveticaBold, 12);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.p100_line1 == 0D ? "0" : getExtendedString(i1065.p100_line1.ToString("0"),(int)LocationX("p100_extension"), true),
                    LocationX("p100_line1"), LocationY("p100_line1"),  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.p100_line2 == 0D ? "0" : getExtendedString(i1065.p100_line2.ToString("0"),(int)LocationX("p100_extension"), true),
                    LocationX("p100_line2"), LocationY("p100_line2"),  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.p100_line3 == 0D ? "0" : getExtendedString(i1065.p100_line3.ToString("0"),(int)LocationX("p100_extension"), true),
                    LocationX("p100_line3"), LocationY("p100_line3"),  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.p100_line4 == 0D ? "0" : getExtendedString(i1065.p100_line4.ToString("0"),(int)LocationX("p100_extension"), true),
                    LocationX("p100_line4"), LocationY("p100_line4"),  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.p100_line5 == 0D ? "0" : getExtendedString(i1065.p100_line5.ToString("0"),(int)LocationX("p100_extension"), true),
                    LocationX("p100_line5"), LocationY("p100_line5"),  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.p100_line6 == 0D ? "0" : getExtendedString(i1065.p100_line6.ToString("0"),(int)LocationX("p100_extension"), true),
                    LocationX("p100_line6"), LocationY("p100_line6"),  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.p100_line7 == 0D ? "0" : getExtendedString(i1065.p100_line7.ToString("0"),(int)LocationX("p100_extension"), true),
                    LocationX("p100_line7"), LocationY("p100_line7"),  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.p100_line8 == 0D ? "0" : getExtendedString(i1065.p100_line8.ToString("0"),(int)LocationX("p100_extension"), true),
                    LocationX("p100_line8"), LocationY("p100_line8"),  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.p100_line9 == 0D ? "0" : getExtendedString(i1065.p100_line9.ToString("0"),(int)LocationX("p100_extension"), true),
                    LocationX("p100_line9"), LocationY("p100_line9"),  0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.p100_refund == 0D ? "0" : getExtendedString(i1065.p100_refund.ToString("0"),(int)LocationX("p100_extension"), true),
                    LocationX("p100_refund"), LocationY("p100_refund"),  0);

                // Five fields are always filled with a literal "0", whatever i1065 holds.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,"0",
                    LocationX("p100_line6new"), LocationY("p100_line6new"),  0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,"0",
                    LocationX("p100_line7new"), LocationY("p100_line7new"),  0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,"0",
                    LocationX("p100_line10new"), LocationY("p100_line10new"),  0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,"0",
                    LocationX("p100_line11new"), LocationY("p100_line11new"),  0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,"0",
                    LocationX("p100_line14new"), LocationY("p100_line14new"),  0);

                cb.setFontAndSize(bfHelveticaBold, 9);
                cb.endText();

                // The amended and final marks use setCross rather than setCheckbox. The final mark
                // follows i1065.c2, the same flag as box c2 on page 1.
                if (i1065.p100_amended) this.setCross(cb,LocationX("p100_amended"),LocationY("p100_amended"));
                if (i1065.c2) this.setCross(cb,LocationX("p100_final"),LocationY("p100_final"));

                // The second PART-100 page is added at the size already set for the first.
                document.newPage();
                cb.addTemplate(pNJ_PART100_2, 0, 0);

                cb.beginText();
                if (IsDraftNJ)
                {
                    this.ShowDraftText(ref cb);
                }
                cb.setFontAndSize(bfHelveticaBold, 9);

                // The first two count fields print the matching head count only when the paired
                // money amount is nonzero, and "0" otherwise. num_res 3 with p100_money_res 0
                // therefore prints "0". num_without is printed without that check.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.p100_money_res == 0D ? "0" :i1065.num_res.ToString() ,
                    LocationX("p100_money_res"), LocationY("p100_money_res"),  0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.p100_money_with == 0D ? "0" : i1065.num_with.ToString(),
                    LocationX("p100_money_with"), LocationY("p100_money_with"),  0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.num_without.ToString(),
                    LocationX("p100_num_without"), LocationY("p100_num_without"),  0);

                // The three money columns are rounded to whole numbers, and zero prints as "0".
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT,
                    i1065.p100_money_res == 0D ? "0" : i1065.p100_money_res.ToString("0"),
                    LocationX("p100_money_res_2"), LocationY("p100_money_res_2"),  0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.p100_money_with == 0D ? "0" : i1065.p100_money_with.ToString("0"),
                    LocationX("p100_money_with_2"), LocationY("p100_money_with_2"),  0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.p100_money_without == 0D ? "0" : i1065.p100_money_without.ToString("0"),
                    LocationX("p100_money_without_2"), LocationY("p100_money_without_2"),  0);

                // Total paid is always "0". The corporate factor is printed with its default
                // ToString, without the whole-number rounding of the other amounts.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    "0",
                    LocationX("p100_total_paid"), LocationY("p100_total_paid"),  0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.p100_corporate_factor.ToString(),
                    LocationX("p100_corporate_factor"), LocationY("p100_corporate_factor"),  0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, 
                    i1065.p100_total_fee == 0D ? "0" : i1065.p100_total_fee.ToString("0"),
                    LocationX("p100_total_fee"), LocationY("p100_total_fee"),  0);
  
                cb.endText();
            }

            // This loop runs whether or not i1065 was null, adding one page for each record whose
            // print flag is set. Records with print false were still listed on the schedule pages
            // but get no page here.
            foreach (CK1_NJ i in K1s) if (i.print)
            {
                    // The size is reset to NJ-1065 page 1 before each record, because the page
                    // before it may be a PART-100 page or a rotated schedule page.
                    document.setPageSize(rNJ_1065.getPageSizeWithRotation(1));
                    document.newPage();
                    cb.addTemplate(pNJ_K1, 0, 0);

                    cb.beginText();
                    if (IsDraftNJ)
                    {
                        this.ShowDraftText(ref cb);
                    }
                    cb.setFontAndSize(bfHelveticaBold, 10);

                    // Text on this page uses the anchors as stored, with no offset; the SSN is
                    // passed through CUtils.formatSSN.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(i.ssn), LocationX("k1_ssn"), LocationY("k1_ssn"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.name, LocationX("k1_name"), LocationY("k1_name"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.address, LocationX("k1_address"), LocationY("k1_address"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.city, LocationX("k1_city"), LocationY("k1_city"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.state, LocationX("k1_state"), LocationY("k1_state"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.zip, LocationX("k1_zip"), LocationY("k1_zip"), 0);

                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.res_status, LocationX("k1_res_status"), LocationY("k1_res_status"), 0);

                    // start_date is split across three fields, and each part is printed as a plain
                    // number, so a March 5 date shows 3 and 5 with no leading zero.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.start_date.Month.ToString(), LocationX("k1_start_date_month"), LocationY("k1_start_date_month"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.start_date.Day.ToString(), LocationX("k1_start_date_day"), LocationY("k1_start_date_day"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.start_date.Year.ToString(), LocationX("k1_start_date_year"), LocationY("k1_start_date_year"), 0);

                    // The club fields come from the record itself rather than from i1065, which
                    // may be null at this point.
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.club_ein, LocationX("k1_club_ein"), LocationY("k1_club_ein"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.club_name, LocationX("k1_club_name"), LocationY("k1_club_name"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.club_address, LocationX("k1_club_address"), LocationY("k1_club_address"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.club_city, LocationX("k1_club_city"), LocationY("k1_club_city"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.club_state, LocationX("k1_club_state"), LocationY("k1_club_state"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i.club_zip, LocationX("k1_club_zip"), LocationY("k1_club_zip"), 0);

                    // The d1 to d3 string fields are right-aligned and printed exactly as stored.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.d1_1, LocationX("k1_d1_1"), LocationY("k1_d1_1"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.d1_2, LocationX("k1_d1_2"), LocationY("k1_d1_2"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.d2_1, LocationX("k1_d2_1"), LocationY("k1_d2_1"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.d2_2, LocationX("k1_d2_2"), LocationY("k1_d2_2"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.d3_1, LocationX("k1_d3_1"), LocationY("k1_d3_1"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.d3_2, LocationX("k1_d3_2"), LocationY("k1_d3_2"), 0);
                    
                    double line6 = 0D;
                    double.TryParse(i.line6, out line6);

                    double line4 = 0D;
                    double.TryParse(i.line4, out line4);

                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (line4-line6) == 0D ? "" : (line4-line6).ToString("0.00"),
						LocationX("k1_line1"), LocationY("k1_line1"), 0);
                    // String amounts are blanked only when they equal exactly "0.00"; any other
                    // value is printed as stored, decimal point included.
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.line1b == "0.00" ? "" : i.line1b,
						LocationX("k1_line1b"), LocationY("k1_line1b"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (line4-line6) == 0D ? "" : (line4-line6).ToString("0.00"),
						LocationX("k1_line4"), LocationY("k1_line4"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.line4b == "0.00" ? "" : i.line4b,
						LocationX("k1_line4b"), LocationY("k1_line4b"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.line6 == "0.00" ? "" : i.line6,
						LocationX("k1_line6"), LocationY("k1_line6"), 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i.line6b == "0.00" ? "" : i.line6b,
						LocationX("k1_line6b"), LocationY("k1_line6b"), 0);

                    cb.endText();
                    // Each of c1, c2 and c3 marks its own box when true, drawn after endText like
                    // the other checkboxes.
                    if (i.c1) this.setCheckbox(cb, LocationX("k1_c1"), LocationY("k1_c1"));
                    if (i.c2) this.setCheckbox(cb, LocationX("k1_c2"), LocationY("k1_c2"));
                    if (i.c3) this.setCheckbox(cb, LocationX("k1_c3"), LocationY("k1_c3"));

                }

            // Closing finishes the PDF written to os; nothing can be added to cb after this point.
            document.close();

            // The font file is deleted only after document.close, the last use of the document and
            // its fonts.
            System.IO.File.Delete(jar);

        }
    }
} 
