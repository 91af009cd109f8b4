/*
 * Builds a New Jersey return as one PDF by importing pages from template PDFs embedded as
 * resources and drawing values from a C1065NJ and a list of CK1_NJ records at coordinates looked
 * up by key. When return data is supplied, it writes these pages in order: one or two lead pages
 * chosen by the online flag, form page 1, a landscape roster of the first three records, landscape
 * continuation sheets of four records each, a landscape schedule page, and two Part 100 pages.
 * Every record whose print flag is set then gets its own page, whether or not return data was
 * given. The document writes straight into the caller's stream. A font is copied to a temporary
 * file for the run and deleted once the document is closed.
 */
using System;
using System.IO;
using System.Collections;

using com.lowagie.text;
using com.lowagie.text.pdf;

using static JalmeTro.ClubAccounting.ReportTaxPrinter2008;
using JalmeTro.Util;
using java.io;

namespace JalmeTro.ClubAccounting.TaxPrinter2008StatePDF
{
	public partial class PDFGenerator
	{
		/// <summary>
		/// Writes the PDF into os. i1065 may be null, and then only the per-record pages are
		/// produced. Every element of K1s is cast to CK1_NJ, so any other element type throws
		/// InvalidCastException when it is reached.
		/// </summary>
		public void GenerateNJ(C1065NJ i1065, ArrayList K1s, ref ByteArrayOutputStream os)
		{
			// Selects the "nj" location set. It runs before every LocationX/LocationY lookup
			// below, and those lookups supply all drawing coordinates in this method.
			LoadLocations("nj");
            // This main template supplies pages 1, 2, 3, 4 and 10 as templates. The size of page
            // 11 is also read and used for the landscape pages.
            PdfReader reader = new PdfReader(GetSByteFromResource(@"IRSForms.NJ.NJ-1065.pdf"));
            // Has the same role as page 1 of the main template, and is used when i1065.online is
            // true.
            PdfReader online = new PdfReader(GetSByteFromResource(@"IRSForms.NJ.NJ-1065_online.pdf"));
            PdfReader k1Part100 = new PdfReader(GetSByteFromResource(@"IRSForms.NJ.NJ-PART100.pdf"));
            // The non-online path uses page 1 of this file. The online path uses both pages of the
            // next file.
            PdfReader k1_1_2 = new PdfReader(GetSByteFromResource(@"IRSForms.NJ.irs_nj.pdf"));
            PdfReader k1_2_2 = new PdfReader(GetSByteFromResource(@"IRSForms.NJ.irs_online_nj.pdf"));

            // The first page takes the size of template page 1. Later pages change size through
            // setPageSize, which takes effect at the following newPage.
            Document document = new Document(reader.getPageSizeWithRotation(1));
            // All output goes into os, and it is complete only after document.close() at the end.
            PdfWriter writer = PdfWriter.getInstance(document, os);

			// The document must be open before any page content is added.
			document.open();

			// One direct-content object serves the whole run: after each newPage, the same cb
			// draws onto the new page.
			PdfContentByte cb = writer.getDirectContent();
			// Variable names do not follow template page order. For example, page_2_p_2 is page 10
			// and page_3_p_1 is page 4, so check the page argument before changing which template
			// a section uses.
			PdfImportedPage page_1_p_1 = writer.getImportedPage(reader, 1);
            PdfImportedPage page_1_p_1_ol = writer.getImportedPage(online, 1);
			PdfImportedPage page_1_p_2 = writer.getImportedPage(reader, 2);
			PdfImportedPage page_2_p_1 = writer.getImportedPage(reader, 3);
			PdfImportedPage page_2_p_2 = writer.getImportedPage(reader, 10);
			PdfImportedPage page_3_p_1 = writer.getImportedPage(reader, 4);
            PdfImportedPage page_1_p_k1_1 = writer.getImportedPage(k1Part100, 1);
            PdfImportedPage page_1_p_k1_2 = writer.getImportedPage(k1Part100, 2);
            PdfImportedPage page_1_p_k1_1_3 = writer.getImportedPage(k1_1_2, 1);
            PdfImportedPage page_1_p_k1_2_3 = writer.getImportedPage(k1_2_2, 1);
            PdfImportedPage page_2_p_k1_2_3 = writer.getImportedPage(k1_2_2, 2);

            BaseFont font_Courier_Bold_Base = BaseFont.createFont("Courier-Bold", BaseFont.CP1252, false);
            BaseFont font_Courier_Base = BaseFont.createFont("Courier", BaseFont.CP1252, false); 

            // Every setFontAndSize call below uses this Helvetica-Bold font, in sizes 9, 10 or 12.
            BaseFont font_Helvetica_Base = BaseFont.createFont("Helvetica-Bold", BaseFont.CP1252, false);

            // createFont is given a file path here, so the font bytes held as a resource are first
            // written to a temporary file with a .TTF extension.
            byte[] font_OCRAEXT = GetByteFromResource("OCRAEXT.TTF");
            string tempFilePath = Path.GetTempFileName()+".TTF";
            FileStream fs = System.IO.File.Create(tempFilePath);
            fs.Write(font_OCRAEXT, 0, font_OCRAEXT.Length);
            fs.Close();

            // Identity-H encoding with EMBEDDED means this font would be embedded as a Unicode
            // font wherever it is used.
            BaseFont font_OCRAEXT_Base = BaseFont.createFont(tempFilePath, BaseFont.IDENTITY_H, BaseFont.EMBEDDED);

			// Only page 1 adds this vertical offset to its coordinates. It is set to 5 before page
			// 1 text is drawn, which moves all page 1 text and checkboxes up by 5 points.
			int adj_locY = 0;
			// Row index on the first roster page. It runs from 0 to at most 2.
			int ys;

			// All return-level pages sit inside this block. Without return data, execution goes
			// straight to the per-record loop.
			if (i1065 != null) 
			{
				// The lead pages are drawn at identity scale with no offset, on the page size
				// taken from template page 1.
				document.newPage();
                // Non-online returns get a single lead page. Online returns get two lead pages,
                // each on its own page.
                if (!i1065.online)
                {
                    cb.addTemplate(page_1_p_k1_1_3, 1, 0, 0, 1, 0, 0);
                }
                else
                {
                    cb.addTemplate(page_1_p_k1_2_3, 1, 0, 0, 1, 0, 0);
                    document.newPage();
                    cb.addTemplate(page_2_p_k1_2_3, 1, 0, 0, 1, 0, 0);
                }

				// This is form page 1, taken from the online or the main template according to the
				// same flag.
				document.newPage();

                if (!i1065.online)
                {
                    cb.addTemplate(page_1_p_1, 0, 0);
                }
                else
                {
                    cb.addTemplate(page_1_p_1_ol, 0, 0);
                }

				// Text is shown only between beginText and endText. The draft overlay, when
				// IsDraftNJ is set, is drawn inside this block before the font is set.
				cb.beginText();

                if (IsDraftNJ) { ShowDraftText(ref cb); }

                cb.setFontAndSize(font_Helvetica_Base, 10);
				// All page 1 Y coordinates below add these 5 points to their looked-up value.
				adj_locY = 5;

				// start page1
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein, LocationX("p1_club_ein"), LocationY("p1_club_ein") + adj_locY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_activity, LocationX("p1_club_activity"), LocationY("p1_club_activity") + adj_locY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_start_date, LocationX("p1_club_start_date"), LocationY("p1_club_start_date") + adj_locY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("p1_club_name"), LocationY("p1_club_name") + adj_locY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_address, LocationX("p1_club_address"), LocationY("p1_club_address") + adj_locY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_city, LocationX("p1_club_city"), LocationY("p1_club_city") + adj_locY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_state, LocationX("p1_club_state"), LocationY("p1_club_state") + adj_locY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_zip, LocationX("p1_club_zip"), LocationY("p1_club_zip") + adj_locY, 0);

				// Counts are right-aligned integers, and zero prints as "0".
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.num_res.ToString(), LocationX("p1_num_res"), LocationY("p1_num_res") + adj_locY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.num_with.ToString(), LocationX("p1_num_with"), LocationY("p1_num_with") + adj_locY, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.num_without.ToString(), LocationX("p1_num_without"), LocationY("p1_num_without") + adj_locY, 0);
			    // Amounts arrive as strings. Only the exact text "0.00" is left blank; other text
			    // has its decimal point replaced by a space, so "1234.56" prints as "1234 56".
			    // Values such as "0" or "" are not treated as zero and print as they are.
			    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line5 == "0.00")?"":i1065.line5.Replace(".", " "), LocationX("p1_line5"), LocationY("p1_line5") + adj_locY, 0);
			    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line6 == "0.00")?"":i1065.line6.Replace(".", " "), LocationX("p1_line6"), LocationY("p1_line6") + adj_locY, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line8 == "0.00") ? "" : i1065.line8.Replace(".", " "), LocationX("p1_line8"), LocationY("p1_line8") + adj_locY, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line10 == "0.00") ? "" : i1065.line10.Replace(".", " "), LocationX("p1_line10"), LocationY("p1_line10") + adj_locY, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line11 == "0.00") ? "" : i1065.line11.Replace(".", " "), LocationX("p1_line11"), LocationY("p1_line11") + adj_locY, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line12 == "0.00") ? "" : i1065.line12.Replace(".", " "), LocationX("p1_line12"), LocationY("p1_line12") + adj_locY, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line13b == "0.00") ? "" : i1065.line13b.Replace(".", " "), LocationX("p1_line13b"), LocationY("p1_line13b") + adj_locY, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line13c == "0.00") ? "" : i1065.line13c.Replace(".", " "), LocationX("p1_line13c"), LocationY("p1_line13c") + adj_locY, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line14 == "0.00") ? "" : i1065.line14.Replace(".", " "), LocationX("p1_line14"), LocationY("p1_line14") + adj_locY, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line15h == "0.00") ? "" : i1065.line15h.Replace(".", " "), LocationX("p1_line15h"), LocationY("p1_line15h") + adj_locY, 0);
			    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line15g == "0.00")?"":i1065.line15g.Replace(".", " "), LocationX("p1_line15g"), LocationY("p1_line15g") + adj_locY, 0);
                // The "Exempt gains" label appears only when line15g is non-empty and not "0.00".
                // The same test leaves the amount itself blank just above.
                if (i1065.line15g.Equals("0.00") == false && i1065.line15g.Length > 0)
                {
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Exempt gains", LocationX("p1_exempt_gains"), LocationY("p1_exempt_gains") + adj_locY, 0);
		        }
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.interest_us == "0.00") ? "" : i1065.interest_us.Replace(".", " "), LocationX("p1_interest_us"), LocationY("p1_interest_us") + adj_locY, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.interest_nj == "0.00") ? "" : i1065.interest_nj.Replace(".", " "), LocationX("p1_interest_nj"), LocationY("p1_interest_nj") + adj_locY, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line16 == "0.00") ? "" : i1065.line16.Replace(".", " "), LocationX("p1_line16"), LocationY("p1_line16") + adj_locY, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line16b == "0.00") ? "" : i1065.line16b.Replace(".", " "), LocationX("p1_line16b"), LocationY("p1_line16b") + adj_locY, 0);
                // line16b is drawn twice, at two different locations, with the same value and the
                // same blanking rule.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line16b == "0.00") ? "" : i1065.line16b.Replace(".", " "), LocationX("p1_line16b_2"), LocationY("p1_line16b_2") + adj_locY, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line19 == "0.00") ? "" : i1065.line19.Replace(".", " "), LocationX("p1_line19"), LocationY("p1_line19") + adj_locY, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line21 == "0.00") ? "" : i1065.line21.Replace(".", " "), LocationX("p1_line21"), LocationY("p1_line21") + adj_locY, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line19b == "0.00") ? "" : i1065.line19b.Replace(".", " "), LocationX("p1_line19b"), LocationY("p1_line19b") + adj_locY, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.line21b == "0.00") ? "" : i1065.line21b.Replace(".", " "), LocationX("p1_line21b"), LocationY("p1_line21b") + adj_locY, 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.schL_line12d != 0) ? i1065.schL_line12d.ToString("0.00").Replace(".", " ") : "", LocationX("p1_line23"), LocationY("p1_line23") + adj_locY, 0);
    			// The text block ends before the checkboxes are drawn. Each box is drawn only when
    			// its flag is true and uses the same +5 page 1 offset.
    			cb.endText();

				// check boxes "X"
				if (i1065.c1) {setCheckbox(cb, LocationX("p1_c1"), LocationY("p1_c1") + adj_locY);}
				if (i1065.c2) {setCheckbox(cb, LocationX("p1_c2"), LocationY("p1_c2") + adj_locY);}
				if (i1065.c3) {setCheckbox(cb, LocationX("p1_c3"), LocationY("p1_c3") + adj_locY);}
				if (i1065.c4) {setCheckbox(cb, LocationX("p1_c4"), LocationY("p1_c4") + adj_locY);}
				if (i1065.c5) {setCheckbox(cb, LocationX("p1_c5"), LocationY("p1_c5") + adj_locY);}
				if (i1065.c6) {setCheckbox(cb, LocationX("p1_c6"), LocationY("p1_c6") + adj_locY);}
				if (i1065.c7) {setCheckbox(cb, LocationX("p1_c7"), LocationY("p1_c7") + adj_locY);}
				if (i1065.c8) {setCheckbox(cb, LocationX("p1_c8"), LocationY("p1_c8") + adj_locY);}
				if (i1065.c9) {setCheckbox(cb, LocationX("p1_c9"), LocationY("p1_c9") + adj_locY);}
				if (i1065.c10) {setCheckbox(cb, LocationX("p1_c10"), LocationY("p1_c10") + adj_locY);}

				// The liquidation box is marked only when both schL_c1 and schL_c2 are true.
				if (i1065.schL_c1 && i1065.schL_c2) {setCheckbox(cb, LocationX("p1_c_liquidation"), LocationY("p1_c_liquidation") + adj_locY);}

				// start page4   
				document.setPageSize(reader.getPageSizeWithRotation(11));
				// The preceding setPageSize makes this new page as large as template page 11, so
				// it is a landscape page for the rotated roster.
				document.newPage();
				// The matrix (0,1,-1,0,width,0) maps template point (x,y) to (width−y, x), which
				// rotates the page 90° and shifts it right by the page width so it stays on the
				// sheet. For example, the template origin lands at (width, 0). The text below is
				// not rotated, so its coordinates are in page space.
				cb.addTemplate(page_1_p_2, 0f, 1, -1, 0f, reader.getPageSizeWithRotation(11).width(), 0f);
				cb.beginText();

                if (IsDraftNJ) { ShowDraftText(ref cb); }

                cb.setFontAndSize(font_Helvetica_Base, 10);
				// Roster header with the club name, EIN and factor at unadjusted positions.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("p4_club_name"), LocationY("p4_club_name"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein, LocationX("p4_club_ein"), LocationY("p4_club_ein"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_factor, LocationX("p4_club_factor"), LocationY("p4_club_factor"), 0);

				// This first roster page lists at most three records, indexes 0 to 2. Any further
				// records go to the continuation sheets below.
				for (ys = 0; ys < ((K1s.Count > 3) ? 3 : K1s.Count); ys++)
				{
					CK1_NJ kk1 = (CK1_NJ)K1s[ys];
					// Each row moves down by one step. Row ys draws at the key's Y minus ys ×
					// LocationY("p4_step"); for example, row 2 draws two steps below row 0.
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, kk1.d1_2, LocationX("p4_d1_2"), LocationY("p4_d1_2") - ys * LocationY("p4_step"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (kk1.c1)?"Y":"", LocationX("p4_c1"), LocationY("p4_c1") - ys * LocationY("p4_step"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, kk1.res_status, LocationX("p4_res_status"), LocationY("p4_res_status") - ys * LocationY("p4_step"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(kk1.ssn), LocationX("p4_ssn"), LocationY("p4_ssn") - ys * LocationY("p4_step"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, kk1.name, LocationX("p4_name"), LocationY("p4_name") - ys * LocationY("p4_step"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, kk1.address, LocationX("p4_address"), LocationY("p4_address") - ys * LocationY("p4_step"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, kk1.city + " " + kk1.state + " " + kk1.zip, LocationX("p4_city"), LocationY("p4_city") - ys * LocationY("p4_step"), 0);
					
					// TryParse leaves 0 when parsing fails, so an unreadable line4 or line6 counts
					// as zero. Parsing follows the current culture.
					double itogo6 = 0;
					Double.TryParse(kk1.line6, out itogo6);
					double itogo4 = 0;
					Double.TryParse(kk1.line4, out itogo4);
					

					// The first amount column shows line4 minus line6. For example, "500.00" and
					// "200.00" give "300.00". Unlike the amounts on page 1, a zero result prints
					// as "0.00".
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (itogo4-itogo6).ToString("0.00"), LocationX("p4_line4"), LocationY("p4_line4") - ys * LocationY("p4_step"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, kk1.line4b, LocationX("p4_line4b"), LocationY("p4_line4b") - ys * LocationY("p4_step"), 0);
				
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, kk1.line6, LocationX("p4_line6"), LocationY("p4_line6") - ys * LocationY("p4_step"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, kk1.line6b, LocationX("p4_line6b"), LocationY("p4_line6b") - ys * LocationY("p4_step"), 0);
				}
			

			    // This closes the roster text block before the continuation sheets start their own
			    // blocks.
			    cb.endText();

				// start page5+
                for (int i = 3; i < K1s.Count; i++)
				{
					// Records from index 3 onward go onto continuation sheets, four per sheet. The
					// loop does not run when there are three or fewer records.
					CK1_NJ kk1 = (CK1_NJ)K1s[i];
					// k is the row on the current sheet, from 0 to 3. The division is integer
					// division before the cast, so Floor has no effect. For example, i=8 gives
					// i−3=5, 5/4=1, and k=5−4=1.
					int k = (i - 3) - (int)Math.Floor((decimal)((i - 3) / 4)) * 4;
					// Sheet number, starting at 2 for the first continuation sheet. For example,
					// i=3 to 6 give 2 and i=7 gives 3.
					int page = (int)Math.Floor((decimal)((i - 3) / 4)) + 2;
					// Total sheet count. For example, 7 records give (7−4)/4+2 = 2, matching
					// indexes 3 to 6 on sheet 2. Eight records give 3, because index 7 starts
					// sheet 3.
					int page_total = (int)Math.Floor((decimal)((K1s.Count - 4) / 4)) + 2;
					// A new sheet and its header are drawn only for the first row of each group of
					// four.
					if (k == 0)
					{
						document.setPageSize(reader.getPageSizeWithRotation(11));
						document.newPage();
						// This continuation template, page 3, is rotated onto the landscape page
						// with the same matrix as the roster page.
						cb.addTemplate(page_2_p_1, 0f, 1, -1, 0f, reader.getPageSizeWithRotation(11).width(), 0f);
						cb.beginText();

                        if (IsDraftNJ) { ShowDraftText(ref cb); }

                        cb.setFontAndSize(font_Helvetica_Base, 10);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("p5_club_name"), LocationY("p5_club_name"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein, LocationX("p5_club_ein"), LocationY("p5_club_ein"), 0);
						// Prints "page X of Y" numbers computed above, as text.
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (page) + "", LocationX("p5_page_cur"), LocationY("p5_page_cur"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (page_total) + "", LocationX("p5_pages_total"), LocationY("p5_pages_total"), 0);
										cb.endText();
					}

					// Each of the four rows gets its own extra vertical adjustment on top of the
					// regular step. k never exceeds 3, so the index stays in range.
					float[] shifts = { LocationY("p5_shift_1"), LocationY("p5_shift_2"), LocationY("p5_shift_3"), LocationY("p5_shift_4") };

					// Each record opens its own text block and sets the font again, because the
					// header block above has already ended. Draft text is not repeated here; it
					// was drawn once per sheet in the header.
					cb.beginText();
					cb.setFontAndSize(font_Helvetica_Base, 10);
                    // Row Y is the key's Y minus k × LocationY("p5_step") plus shifts[k].
                    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, kk1.d1_2, LocationX("p5_d1_2"), LocationY("p5_d1_2") - k * LocationY("p5_step") + shifts[k], 0);
                    cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (kk1.c1)?"Y":"", LocationX("p5_c1"), LocationY("p5_c1") - k * LocationY("p5_step") + shifts[k], 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, kk1.res_status, LocationX("p5_res_status"), LocationY("p5_res_status") - k * LocationY("p5_step") + shifts[k], 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(kk1.ssn), LocationX("p5_ssn"), LocationY("p5_ssn") - k * LocationY("p5_step") + shifts[k], 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, kk1.name, LocationX("p5_name"), LocationY("p5_name") - k * LocationY("p5_step") + shifts[k], 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, kk1.address, LocationX("p5_address"), LocationY("p5_address") - k * LocationY("p5_step") + shifts[k], 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, kk1.city + " " + kk1.state + " " + kk1.zip, LocationX("p5_city"), LocationY("p5_city") - k * LocationY("p5_step") + shifts[k], 0);
					
					// This is the same line4 minus line6 difference as on the first roster page,
					// with unparseable values counted as zero.
					double itogo6 = 0;
					Double.TryParse(kk1.line6, out itogo6);
					double itogo4 = 0;
					Double.TryParse(kk1.line4, out itogo4);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (itogo4-itogo6).ToString("0.00"), LocationX("p5_line4"), LocationY("p5_line4") - k * LocationY("p5_step") + shifts[k], 0);
					

					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, kk1.line4b, LocationX("p5_line4b"), LocationY("p5_line4b") - k * LocationY("p5_step") + shifts[k], 0);
				
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, kk1.line6, LocationX("p5_line6"), LocationY("p5_line6") - k * LocationY("p5_step") + shifts[k], 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, kk1.line6b, LocationX("p5_line6b"), LocationY("p5_line6b") - k * LocationY("p5_step") + shifts[k], 0);
					cb.endText();
				}

				
				// start page6
				document.setPageSize(reader.getPageSizeWithRotation(11));
				// This schedule page also uses the landscape size of page 11, set just above.
				document.newPage();
				// Template page 10 is rotated onto the page with the same matrix used for the
				// roster pages.
				cb.addTemplate(page_2_p_2, 0f, 1, -1, 0f, reader.getPageSizeWithRotation(11).width(), 0f);
				cb.beginText();

                if (IsDraftNJ) { ShowDraftText(ref cb); }

                // The header reuses the continuation sheet's name and EIN locations, raised by 4
                // points, in 9-point type.
                cb.setFontAndSize(font_Helvetica_Base, 9);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("p5_club_name"), LocationY("p5_club_name") + 4, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein, LocationX("p5_club_ein"), LocationY("p5_club_ein") + 4, 0);
			
				// These amounts are numbers. Zero prints blank and any other value prints with two
				// decimals and a dot, for example 150 becomes "150.00".
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.schL_line5a == 0) ? "" : i1065.schL_line5a.ToString("0.00"), LocationX("schL_line5a"), LocationY("schL_line5a"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.schL_line6a == 0) ? "" : i1065.schL_line6a.ToString("0.00"), LocationX("schL_line6a"), LocationY("schL_line6a"), 0);

				// The 5a and 6a values are drawn a second time, at the 5f and 6f locations.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.schL_line5a == 0) ? "" : i1065.schL_line5a.ToString("0.00"), LocationX("schL_line5f"), LocationY("schL_line5f"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.schL_line6a == 0) ? "" : i1065.schL_line6a.ToString("0.00"), LocationX("schL_line6f"), LocationY("schL_line6f"), 0);
				
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.schL_line8a == 0) ? "" : i1065.schL_line8a.ToString("0.00"), LocationX("schL_line8a"), LocationY("schL_line8a"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.schL_line8b == 0) ? "" : i1065.schL_line8b.ToString("0.00"), LocationX("schL_line8b"), LocationY("schL_line8b"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.schL_line8c == 0) ? "" : i1065.schL_line8c.ToString("0.00"), LocationX("schL_line8c"), LocationY("schL_line8c"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.schL_line8d == 0) ? "" : i1065.schL_line8d.ToString("0.00"), LocationX("schL_line8d"), LocationY("schL_line8d"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.schL_line8f == 0) ? "" : i1065.schL_line8f.ToString("0.00"), LocationX("schL_line8f"), LocationY("schL_line8f"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.schL_line10a == 0) ? "" : i1065.schL_line10a.ToString("0.00"), LocationX("schL_line10a"), LocationY("schL_line10a"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.schL_line10f == 0) ? "" : i1065.schL_line10f.ToString("0.00"), LocationX("schL_line10f"), LocationY("schL_line10f"), 0);
				
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.schL_line11a == 0) ? "" : i1065.schL_line11a.ToString("0.00"), LocationX("schL_line11a"), LocationY("schL_line11a"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.schL_line11f == 0) ? "" : i1065.schL_line11f.ToString("0.00"), LocationX("schL_line11f"), LocationY("schL_line11f"), 0);
				
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.schL_line12d == 0) ? "" : i1065.schL_line12d.ToString("0.00"), LocationX("schL_line12d"), LocationY("schL_line12d"), 0);
				
				// Date strings print as given, with no formatting.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c1_date_1, LocationX("schL_c1_date_1"), LocationY("schL_c1_date_1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c1_date_2, LocationX("schL_c1_date_2"), LocationY("schL_c1_date_2"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c1_date_3, LocationX("schL_c1_date_3"), LocationY("schL_c1_date_3"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c2_date_1, LocationX("schL_c2_date_1"), LocationY("schL_c2_date_1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c2_date_2, LocationX("schL_c2_date_2"), LocationY("schL_c2_date_2"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.schL_c2_date_3, LocationX("schL_c2_date_3"), LocationY("schL_c2_date_3"), 0);
				cb.endText();

				// One box of each yes/no pair is always marked: yes when the flag is true, no
				// otherwise.
				if (i1065.schL_c1) {setCheckbox(cb, LocationX("schL_c1_yes"), LocationY("schL_c1_yes"));}
				else {setCheckbox(cb, LocationX("schL_c1_no"), LocationY("schL_c1_no"));}

				if (i1065.schL_c2) {setCheckbox(cb, LocationX("schL_c2_yes"), LocationY("schL_c2_yes"));}
				else {setCheckbox(cb, LocationX("schL_c2_no"), LocationY("schL_c2_no"));}

				if (i1065.schL_c3) {setCheckbox(cb, LocationX("schL_c3_yes"), LocationY("schL_c3_yes"));}
				else  {setCheckbox(cb, LocationX("schL_c3_no"), LocationY("schL_c3_no"));}

				// start page part100
				document.setPageSize(k1Part100.getPageSizeWithRotation(1));
				// The next two pages take the size of the Part 100 template's first page. They are
				// drawn without rotation.
				document.newPage();
				cb.addTemplate(page_1_p_k1_1, 0f, 0f);
				cb.beginText();

                if (IsDraftNJ) { ShowDraftText(ref cb); }

                cb.setFontAndSize(font_Helvetica_Base, 9);
				// Part 100 uses its own p100_ name and address fields, not the club fields used on
				// page 1.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_club_name, LocationX("p100_club_name"), LocationY("p100_club_name"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_club_address, LocationX("p100_club_address"), LocationY("p100_club_address"), 0);
			
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_club_city, LocationX("p100_club_city"), LocationY("p100_club_city"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_club_state, LocationX("p100_club_state"), LocationY("p100_club_state"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_club_zip, LocationX("p100_club_zip"), LocationY("p100_club_zip"), 0);
				cb.setFontAndSize(font_Helvetica_Base, 9);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.p100_ein, LocationX("p100_ein"), LocationY("p100_ein"), 0);
			
				// Amounts on this page use 12-point type. A zero amount prints "0" directly. Any
				// other amount is rounded to a whole number and passed to getExtendedString,
				// together with the integer part of LocationX("p100_extension"); for example,
				// 1234.4 becomes "1234" before that call.
				cb.setFontAndSize(font_Helvetica_Base, 12);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.p100_line1 == 0) ? "0" : getExtendedString(i1065.p100_line1.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line1"), LocationY("p100_line1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.p100_line2 == 0) ? "0" : getExtendedString(i1065.p100_line2.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line2"), LocationY("p100_line2"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.p100_line3 == 0) ? "0" : getExtendedString(i1065.p100_line3.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line3"), LocationY("p100_line3"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.p100_line4 == 0) ? "0" : getExtendedString(i1065.p100_line4.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line4"), LocationY("p100_line4"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.p100_line5 == 0) ? "0" : getExtendedString(i1065.p100_line5.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line5"), LocationY("p100_line5"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.p100_line6 == 0) ? "0" : getExtendedString(i1065.p100_line6.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line6"), LocationY("p100_line6"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.p100_line7 == 0) ? "0" : getExtendedString(i1065.p100_line7.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line7"), LocationY("p100_line7"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.p100_line8 == 0) ? "0" : getExtendedString(i1065.p100_line8.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line8"), LocationY("p100_line8"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.p100_line9 == 0) ? "0" : getExtendedString(i1065.p100_line9.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_line9"), LocationY("p100_line9"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.p100_refund == 0) ? "0" : getExtendedString(i1065.p100_refund.ToString("0"), (int)LocationX("p100_extension"), true), LocationX("p100_refund"), LocationY("p100_refund"), 0);
                // These five locations always print "0", whatever the data.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_line6new"), LocationY("p100_line6new"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_line7new"), LocationY("p100_line7new"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_line10new"), LocationY("p100_line10new"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_line11new"), LocationY("p100_line11new"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_line14new"), LocationY("p100_line14new"), 0);
		        // The font goes back to 9 points before the text block ends.
		        cb.setFontAndSize(font_Helvetica_Base, 9);
				cb.endText();


				// Marks are drawn outside the text block. The "final" mark follows i1065.c2, the
				// same flag as page 1 checkbox c2.
				if (i1065.p100_amended) {setCross(cb, LocationX("p100_amended"), LocationY("p100_amended"));}
				if (i1065.c2) {setCross(cb, LocationX("p100_final"), LocationY("p100_final"));}

				// The second Part 100 page keeps the same size and is also drawn without rotation.
				document.newPage();
				cb.addTemplate(page_1_p_k1_2, 0f, 0f);
				cb.beginText();

                if (IsDraftNJ) { ShowDraftText(ref cb); }

                cb.setFontAndSize(font_Helvetica_Base, 9);
				// The count columns print the num_res and num_with counts only when the matching
				// money amount is nonzero. Otherwise they print "0".
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.p100_money_res == 0) ? "0" : i1065.num_res.ToString(), LocationX("p100_money_res"), LocationY("p100_money_res"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.p100_money_with == 0) ? "0" : i1065.num_with.ToString(), LocationX("p100_money_with"), LocationY("p100_money_with"), 0);
				// The num_without count prints without any condition.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.num_without.ToString(), LocationX("p100_num_without"), LocationY("p100_num_without"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.p100_money_res == 0) ? "0" : i1065.p100_money_res.ToString("0"), LocationX("p100_money_res_2"), LocationY("p100_money_res_2"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.p100_money_with == 0) ? "0" : i1065.p100_money_with.ToString("0"), LocationX("p100_money_with_2"), LocationY("p100_money_with_2"), 0);
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.p100_money_without == 0) ? "0" : i1065.p100_money_without.ToString("0"), LocationX("p100_money_without_2"), LocationY("p100_money_without_2"), 0);
                // Total paid always prints "0".
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("p100_total_paid"), LocationY("p100_total_paid"), 0);
                // The factor prints with default ToString formatting, not a fixed number of
                // decimals.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.p100_corporate_factor.ToString(), LocationX("p100_corporate_factor"), LocationY("p100_corporate_factor"), 0);
                // A zero total fee prints "0". Other values are rounded to a whole number.
                cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (i1065.p100_total_fee == 0) ? "0" : i1065.p100_total_fee.ToString("0"), LocationX("p100_total_fee"), LocationY("p100_total_fee"), 0);
                cb.endText();
			}


			// This loop runs whether or not return data was given. Records whose print flag is
			// false produce no page.
			foreach (CK1_NJ k1nj in K1s) { if (k1nj.print)
			{
				// start page all
				document.setPageSize(reader.getPageSizeWithRotation(4));
				// Each record gets a page sized from template page 4, and the template is placed
				// at identity with no rotation.
				document.newPage();
				cb.addTemplate(page_3_p_1, 0f, 0f);
				cb.beginText();

                if (IsDraftNJ) { ShowDraftText(ref cb); }

                cb.setFontAndSize(font_Helvetica_Base, 10);
				// These record pages use the record's own club fields, not the fields of i1065.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1nj.ssn), LocationX("k1_ssn"), LocationY("k1_ssn"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1nj.name, LocationX("k1_name"), LocationY("k1_name"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1nj.address, LocationX("k1_address"), LocationY("k1_address"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1nj.city, LocationX("k1_city"), LocationY("k1_city"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1nj.state, LocationX("k1_state"), LocationY("k1_state"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1nj.zip, LocationX("k1_zip"), LocationY("k1_zip"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1nj.res_status, LocationX("k1_res_status"), LocationY("k1_res_status"), 0);

				// The start date is split into month, day and year boxes with no zero padding. For
				// example, March 5 prints as "3", "5" and the year.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1nj.start_date.Month.ToString(), LocationX("k1_start_date_month"), LocationY("k1_start_date_month"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1nj.start_date.Day.ToString(), LocationX("k1_start_date_day"), LocationY("k1_start_date_day"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1nj.start_date.Year.ToString(), LocationX("k1_start_date_year"), LocationY("k1_start_date_year"), 0);

				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1nj.club_ein, LocationX("k1_club_ein"), LocationY("k1_club_ein"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1nj.club_name, LocationX("k1_club_name"), LocationY("k1_club_name"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1nj.club_address, LocationX("k1_club_address"), LocationY("k1_club_address"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1nj.club_city, LocationX("k1_club_city"), LocationY("k1_club_city"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1nj.club_state, LocationX("k1_club_state"), LocationY("k1_club_state"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1nj.club_zip, LocationX("k1_club_zip"), LocationY("k1_club_zip"), 0);

				// The d fields are strings and print as given, so "0.00" is not blanked here.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1nj.d1_1, LocationX("k1_d1_1"), LocationY("k1_d1_1"), 0);
			    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1nj.d1_2, LocationX("k1_d1_2"), LocationY("k1_d1_2"), 0);

		        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1nj.d2_1, LocationX("k1_d2_1"), LocationY("k1_d2_1"), 0);
		        cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1nj.d2_2, LocationX("k1_d2_2"), LocationY("k1_d2_2"), 0);

			    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1nj.d3_1, LocationX("k1_d3_1"), LocationY("k1_d3_1"), 0);
			    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1nj.d3_2, LocationX("k1_d3_2"), LocationY("k1_d3_2"), 0);
			    
				// The line4 minus line6 difference is computed again, with unparseable values
				// counted as zero.
				double itogo6 = 0;
				Double.TryParse(k1nj.line6, out itogo6);
				double itogo4 = 0;
				Double.TryParse(k1nj.line4, out itogo4);

				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (itogo4-itogo6) == 0 ? "" : (itogo4-itogo6).ToString("0.00"), LocationX("k1_line1"), LocationY("k1_line1"), 0);
				// String amounts equal to exactly "0.00" are left blank. Anything else prints as
				// given.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1nj.line1b == "0.00" ? "" : k1nj.line1b, LocationX("k1_line1b"), LocationY("k1_line1b"), 0);

			    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (itogo4-itogo6) == 0 ? "" : (itogo4-itogo6).ToString("0.00"), LocationX("k1_line4"), LocationY("k1_line4"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1nj.line4b == "0.00"? "":k1nj.line4b, LocationX("k1_line4b"), LocationY("k1_line4b"), 0);
			    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1nj.line6 == "0.00"? "":k1nj.line6, LocationX("k1_line6"), LocationY("k1_line6"), 0);
			    cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1nj.line6b == "0.00"? "":k1nj.line6b, LocationX("k1_line6b"), LocationY("k1_line6b"), 0);

				// The checkboxes are drawn after the text block ends, each only when its flag is
				// true.
				cb.endText();

                if (k1nj.c1) {setCheckbox(cb, LocationX("k1_c1"), LocationY("k1_c1"));}
                if (k1nj.c2) {setCheckbox(cb, LocationX("k1_c2"), LocationY("k1_c2"));}
                if (k1nj.c3) {setCheckbox(cb, LocationX("k1_c3"), LocationY("k1_c3"));}
			}}
			// Closing the document finishes the PDF in os. No pages can be added after this point.
			document.close();
            // The temporary font file is removed only after the document is closed.
            System.IO.File.Delete(tempFilePath);
        }
    }
}
