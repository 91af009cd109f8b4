/*
 * Builds Missouri partnership return PDFs by stamping text and checkboxes onto imported blank form
 * pages, and prepares the member selection for New York output. GenerateMO takes page 1 of each
 * embedded form resource and writes a cover sheet. When return data is present it then adds the
 * main form, a partner attachment split across pages of 22 rows, and optional schedule pages. It
 * ends with one page per K-1 record. The NY overloads turn a single member or a member list into
 * the set of partners to print, build the report data from `club` and pass it on to another
 * overload.
 */
using System;
using java.io;

using System.Collections;

using JalmeTro.ClubAccounting;
using JalmeTro.Util;

using com.lowagie.text;
using com.lowagie.text.pdf;

namespace JalmeTro.ClubAccounting.TaxPrinter2012StatePDF
{
    public partial class PDFGenerator
    {
        /// <summary>
        /// i1065 may be null, which yields only the cover sheet and K-1 pages; K1s must not be null
        /// and must hold only CNRP_MO items, or the foreach cast throws.
        /// </summary>
        public void GenerateMO(ReportTaxPrinter2012.C1065MO i1065, ArrayList K1s, ref ByteArrayOutputStream os)
        {
            // Each reader loads a named embedded resource through GetSByteFromResource; only page
            // 1 of each form is imported below.
            PdfReader r1 = new PdfReader(GetSByteFromResource(@"IRSForms.MO.m1065.pdf"));
            PdfReader r1A = new PdfReader(GetSByteFromResource(@"IRSForms.MO.m1065att.pdf"));
            PdfReader r2 = new PdfReader(GetSByteFromResource(@"IRSForms.MO.monrp.pdf"));
            PdfReader r1R = new PdfReader(GetSByteFromResource(@"IRSForms.MO.irs_mo_res.pdf"));
            PdfReader r1NR = new PdfReader(GetSByteFromResource(@"IRSForms.MO.irs_mo_nonres.pdf"));
            PdfReader r1A_A = new PdfReader(GetSByteFromResource(@"IRSForms.MO.att_A.pdf"));
            PdfReader r1A_B = new PdfReader(GetSByteFromResource(@"IRSForms.MO.att_B.pdf"));

            // Every page uses the size of page 1 of the m1065 form, and each template is drawn at
            // the origin with an identity transform.
            Document document = new Document(r1.getPageSizeWithRotation(1));
            // Output goes straight into os; the PDF is only complete once document.close() runs at
            // the end.
            PdfWriter writer = PdfWriter.getInstance(document, os);
            document.open();
            // The same content byte object is drawn on after each newPage, so every addTemplate
            // and text call lands on the page most recently started.
            PdfContentByte cb = writer.getDirectContent();
            document.setPageSize(r1.getPageSizeWithRotation(1));

            PdfImportedPage m1065_1 = writer.getImportedPage(r1, 1);
            PdfImportedPage m1065_2 = writer.getImportedPage(r1A, 1);
            PdfImportedPage mo_2 = writer.getImportedPage(r2, 1);
            PdfImportedPage mo_res = writer.getImportedPage(r1R, 1);
            PdfImportedPage mo_nonres = writer.getImportedPage(r1NR, 1);
            PdfImportedPage mo_A = writer.getImportedPage(r1A_A, 1);
            PdfImportedPage mo_B = writer.getImportedPage(r1A_B, 1);

            // Standard fonts with CP1252 encoding, created with the embed flag set to false.
            BaseFont bfCB8 = BaseFont.createFont(BaseFont.COURIER_BOLD, BaseFont.CP1252, false);
            BaseFont bfC = BaseFont.createFont(BaseFont.COURIER, BaseFont.CP1252, false);
            BaseFont bfHB9 = BaseFont.createFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, false);

            document.newPage();
            // A null return gets the resident cover; c6 both selects the nonresident cover and
            // ticks its own box on the main form.
            if (i1065 == null || !i1065.c6)
                cb.addTemplate(mo_res, 1, 0, 0, 1, 0, 0);
            else
                cb.addTemplate(mo_nonres, 1, 0, 0, 1, 0, 0);

            if (i1065 != null)
            {
                document.newPage();
                cb.addTemplate(m1065_1, 1, 0, 0, 1, 0, 0);
                cb.beginText();

                if (IsDraftMO) ShowDraftText(ref cb);
                cb.setFontAndSize(bfCB8, 8);
                // Form number footer, centred at x=320, y=25 here and at y=20 on K-1 pages.
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER, "#248", 320, 25, 0);
                if (IsDraftMO) ShowDraftText(ref cb);

                cb.setFontAndSize(bfHB9, 9);

                //[IRS Page 1 - Header Part]
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, 70, 668, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_addr1, 70, 645, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_addr2, 70, 622, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), 460, 625, 0);

                //[IRS Page 1 - Income Part]
                int std_shift = 12;

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line4, 435, 500, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line6, 565, 475, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line10, 565, 427 + std_shift, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line11, 435, 405 + std_shift, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line13, 565, 380 + std_shift, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line17, 565, 332 + std_shift, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line18, 565, 320 + std_shift, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line19, 565, 308 + std_shift, 0);
                
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "SEE ATTACHMENT", 70, 248 + std_shift, 0);
                // The text block is closed before the checkboxes are drawn, the same pattern the
                // partner rows use.
                cb.endText();

                if (i1065.is_amended) setCheckbox(cb, 30, 700);
                if (i1065.is_final) setCheckbox(cb, 138, 700);
                if (i1065.is_name_change) setCheckbox(cb, 227, 700);
                if (i1065.c4) setCheckbox(cb, 384, 602);
                if (i1065.c5) setCheckbox(cb, 420, 602);
                if (i1065.c6) setCheckbox(cb, 384, 590);
                if (i1065.c7) setCheckbox(cb, 420, 590);
                
                // The partner attachment starts on its own page; the addition/subtraction boxes
                // are repeated on every continuation page.
                document.newPage();
                cb.addTemplate(m1065_2, 1, 0, 0, 1, 0, 0);
                if (i1065.addition) setCheckbox(cb, 450, 672);
                if (i1065.subtraction) setCheckbox(cb, 502, 672);

                cb.beginText();
                cb.setFontAndSize(bfHB9, 9);
                int line_no = 0;
                // Partners are walked from last to first, so the last partner prints in the top
                // row.
                for (int i = i1065.getNumOfPartners() - 1; i >= 0; i--)
                {
                    ReportTaxPrinter2012.C1065record_MO partner = i1065.getPartner(i);
                    
                    // Twenty-two rows fit per page: row 0 sits at y=645 and row 21 at 645-567=78.
                    // The check runs before a row is drawn, so exactly 22 partners need no extra
                    // empty page, while the 23rd starts a fresh attachment page at y=645.
                    if (line_no == 22)
                    {
                        line_no = 0;
                        cb.endText();
                        document.newPage();

                        cb.addTemplate(m1065_2, 1, 0, 0, 1, 0, 0);
                        if (i1065.addition) setCheckbox(cb, 450, 672);
                        if (i1065.subtraction) setCheckbox(cb, 502, 672);
                        
                        cb.beginText();
                        cb.setFontAndSize(bfHB9, 9);
                    }

                    // Rows are 27 points apart, e.g. line_no 3 gives y=81 and a baseline of 564.
                    int y = 27 * line_no;
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.name, 70, 645 - y, 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(partner.ssn), 310, 645 - y, 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, partner.share, 430, 645 - y, 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, partner.adjustment, 510, 645 - y, 0);
                    
                    // Text is closed around each row so the nonresident checkbox at x=270 can be
                    // drawn on that row's baseline, then reopened for the next row.
                    cb.endText();
                    
                    if (!partner.resident)
                        setCheckbox(cb, 270, 645 - y);

                    cb.beginText();

                    line_no++;
                }
                cb.endText();

                // Schedule A is added only when line4 has text; a null line4 would throw here, and
                // the same holds for line11 below.
                if (i1065.line4.Length > 0)
                {
                    document.newPage();
                    cb.addTemplate(mo_A, 1, 0, 0, 1, 0, 0);
                    cb.beginText();
                    cb.setFontAndSize(bfHB9, 9);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, 120, 709, 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), 400, 709, 0);
                    cb.endText();
                }
                if (i1065.line11.Length > 0)
                {
                    // Schedule B carries the same club name and EIN header as schedule A.
                    document.newPage();
                    cb.addTemplate(mo_B, 1, 0, 0, 1, 0, 0);
                    cb.beginText();
                    cb.setFontAndSize(bfHB9, 9);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, 120, 709, 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), 400, 709, 0);
                    cb.endText();
                }
            }

            // K-1 pages are written whether or not a return was supplied.
            foreach (ReportTaxPrinter2012.CNRP_MO k1 in K1s)
            {
                document.newPage();
                cb.addTemplate(mo_2, 1, 0, 0, 1, 0, 0);
                cb.beginText();
                if (IsDraftMO) ShowDraftText(ref cb);
                cb.setFontAndSize(bfCB8, 8);
                cb.showTextAligned(PdfContentByte.ALIGN_CENTER, "#248", 320, 20, 0);
                if (IsDraftMO) ShowDraftText(ref cb);

                cb.setFontAndSize(bfHB9, 9);

                int total_shift = 10;
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_name, 70, 680, 0);                
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(k1.club_ein), 470, 680 , 0);                
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.member_name, 70, 657, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), 470, 657, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line5, 355, 529 + total_shift, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line11, 355, 506 + total_shift, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13a, 355, 482 + total_shift, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13b, 355, 466 + total_shift, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line5_k1, 507, 529 + total_shift, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line11_k1, 507, 506 + total_shift, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13a_k1, 507, 482 + total_shift, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line13b_k1, 507, 466 + total_shift, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.t_line6, 355, 378 + total_shift, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.t_line10, 355, 341 + total_shift, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.t_line13, 355, 315 + total_shift, 0);
                
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.t_line17, 355, 267 + total_shift, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.t_line18, 355, 253 + total_shift, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.t_line19, 355, 240 + total_shift, 0);

                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line18, 507, 253 + total_shift, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line19, 507, 240 + total_shift, 0);

                cb.endText();
            }

            // Closing the document flushes the finished PDF into os.
            document.close();
        }

        /// <summary>
        /// A member id of 0 means no specific member. It leaves the list empty, which the list
        /// overload expands to every partner when GenerateK1s is true.
        /// </summary>
        public void GenerateNY(Boolean Generate1065, Boolean GenerateK1s, int member, ref ByteArrayOutputStream os)
        {
            ArrayList a = new ArrayList();
            if (member != 0) a.Add(member);
            GenerateNY(Generate1065, GenerateK1s, a, ref os);
        }

        public void GenerateNY(Boolean Generate1065, Boolean GenerateK1s, ArrayList members, ref ByteArrayOutputStream os)
        {
            // The report data is built fresh from the `club` field on each call.
            ReportTaxPrinter2012 i204 = new ReportTaxPrinter2012(club);
            ReportTaxPrinter2012.C204NY i204_NY = i204.get204_NY();

            // The flag telling the later step whether the return itself is wanted travels inside
            // the report object.
            i204_NY.generated = Generate1065;

			if (GenerateK1s)
			{
                // An empty list means all partners. Their ids are appended to the caller's own
                // ArrayList, so that list is changed by this call.
                if (members.Count == 0)
                {
                    for (int i = 0; i < i204_NY.getNumOfPartners(); i++)
                    {
                        int member_id = i204_NY.getPartner(i).id;                        
                        members.Add(member_id);
                    }
                }
			}
			else
			{
                // With no K-1s requested the caller's list is emptied, so no member pages are
                // passed on.
                members.Clear();
			}

            // Hands the prepared data and member ids to the overload that takes the C204NY object.
            GenerateNY(i204_NY, members, ref os);
        }
    }
}
