/*
 * Fills Indiana IT-65 partnership forms into one PDF that is written to the caller's stream. Three
 * embedded template PDFs are imported as page backgrounds, and text and checkboxes are stamped on
 * them at coordinates looked up by field key. When a return object is given, the output is a cover
 * page, then IT-65 page 1, then nonresident supplemental pages if any K-1 entry is nonresident. A
 * K-1 page is then added for each entry flagged to print, whether or not a return was given.
 */
using System;
using System.Collections;
using System.Globalization;
using com.lowagie.text;
using com.lowagie.text.pdf;

namespace JalmeTro.ClubAccounting.TaxPrinter2012StatePDF
{
	public partial class PDFGenerator
	{
		/// <summary>
		/// Builds the whole document in one pass and closes it at the end, so the stream holds a
		/// finished PDF on return. K1s must hold only CK1_IN items, because the foreach loops and
		/// the indexed cast below throw InvalidCastException on anything else.
		/// </summary>
		public void GenerateIN(ReportTaxPrinter2012.C65IN i65, ArrayList K1s, ref java.io.ByteArrayOutputStream os) {
			// Runs before any LocationX or LocationY call, because every position in this method
			// is fetched from those lookups by a field key.
			LoadLocations("in");
			PdfReader reader1 = new PdfReader(GetSByteFromResource("IRSForms.IN.IT_65.pdf"));
			PdfReader reader2 = new PdfReader(GetSByteFromResource("IRSForms.IN.IT_65comp.pdf"));
			PdfReader reader3 = new PdfReader(GetSByteFromResource("IRSForms.IN.irs_in.pdf"));
			// The page size comes from page 1 of the IT_65 template and stays in force until the
			// K-1 loop switches sizes.
			Document document = new Document(reader1.getPageSizeWithRotation(1));
			PdfWriter writer = PdfWriter.getInstance(document, os);
			document.open();
			PdfContentByte cb = writer.getDirectContent();
			// Imported pages act as reusable templates: page1 and page21 are pages 1 and 2 of
			// IT_65, page1_2 is the supplemental form, and page3 is the cover. page21 is stamped
			// once per K-1 and page1_2 once per supplemental page.
			PdfImportedPage page1 = writer.getImportedPage(reader1, 1);
			PdfImportedPage page1_2 = writer.getImportedPage(reader2, 1);
			PdfImportedPage page21 = writer.getImportedPage(reader1, 2);
			PdfImportedPage page3 = writer.getImportedPage(reader3, 1);

			// These are standard Type 1 fonts in Cp1252 encoding, created without embedding;
			// Courier-Bold is used for the fixed "1248" header and draft text, and Helvetica-Bold
			// for data.
			BaseFont courierBold = BaseFont.createFont("Courier-Bold", "Cp1252", false);
			BaseFont courier = BaseFont.createFont("Courier", "Cp1252", false);
			BaseFont helveticaBold = BaseFont.createFont("Helvetica-Bold", "Cp1252", false);

			//*** 65_IN BEGIN
			if (i65 != null) {
				//Loop through K1s to see if have NonResidents Supplemental Page
				bool haveNonResidents = false;
				foreach (ReportTaxPrinter2012.CK1_IN k1 in K1s) 
					if (!k1.resident) {
						haveNonResidents = true;
						break;
					}

				// The cover page comes first and is drawn with an identity transform at the
				// origin.
				document.newPage();
				cb.addTemplate(page3, 1, 0, 0, 1, 0, 0);

				document.newPage();
				cb.addTemplate(page1, 0, 0);

				cb.beginText();
				cb.setFontAndSize(courierBold, 10);
				//nactp
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "1248", LocationX("nactp"), LocationY("nactp"), 0);
				cb.setFontAndSize(courierBold, 10);
				// The draft text is drawn inside the same text block as the form fields, after a
				// font has been set.
				if (IsDraftIN)
					ShowDraftText(ref cb);

				cb.setFontAndSize(helveticaBold, 8);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.year_start_day, LocationX("year_start_day"), LocationY("year_start_day"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.year_start_month, LocationX("year_start_month"), LocationY("year_start_month"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.year_end_day, LocationX("year_end_day"), LocationY("year_end_day"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.year_end_month, LocationX("year_end_month"), LocationY("year_end_month"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.year_end_year, LocationX("year_end_year"), LocationY("year_end_year"), 0);

				// The club name is uppercased on the main form but printed as given on the
				// supplemental pages.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.club_name.ToUpper(), LocationX("club_name"), LocationY("club_name"), 0f);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.club_ein, LocationX("club_ein"), LocationY("club_ein"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.club_address.ToUpper(), LocationX("club_address"), LocationY("club_address"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.club_business_code, LocationX("club_business_code"), LocationY("club_business_code"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.club_city.ToUpper(), LocationX("club_city"), LocationY("club_city"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.club_state.ToUpper(), LocationX("club_state"), LocationY("club_state"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.club_zip, LocationX("club_zip"), LocationY("club_zip"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.club_phone, LocationX("club_phone"), LocationY("club_phone"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.club_county, LocationX("club_county"), LocationY("club_county"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.initial_return_year, LocationX("initial_return_year"), LocationY("initial_return_year"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.club_founding_state, LocationX("club_founding_state"), LocationY("club_founding_state"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.club_founding_year, LocationX("club_founding_year"), LocationY("club_founding_year"), 0);
				// The "0" format prints whole numbers; a fractional value would be rounded, so 3.6
				// would print as 4.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.num_partners.ToString("0"), LocationX("num_partners"), LocationY("num_partners"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.num_nonres_partners.ToString("0"), LocationX("num_nonres_partners"), LocationY("num_nonres_partners"), 0);

				// Zero amounts leave the box blank here, while the K-1 amounts further down print
				// "0".
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i65.line1 == 0 ? "" : i65.line1.ToString("0"), LocationX("line1"), LocationY("line1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i65.line2e == 0 ? "" : i65.line2e.ToString("0"), LocationX("line2e"), LocationY("line2e"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i65.line2g == 0 ? "" : i65.line2g.ToString("0"), LocationX("line2g"), LocationY("line2g"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i65.line3 == 0 ? "" : i65.line3.ToString("0"), LocationX("line3"), LocationY("line3"), 0);

				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("line4_int"), LocationY("line4_int"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "00", LocationX("line4_float"), LocationY("line4_float"), 0);

				// These zeros appear only when the return has a nonresident partner.
				if (haveNonResidents) {
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("line6"), LocationY("line6"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("line7"), LocationY("line7"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("line8"), LocationY("line8"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("line10"), LocationY("line10"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "0", LocationX("line14"), LocationY("line14"), 0);
				}

				// The text object is closed before any checkbox is drawn, so setCheckbox always
				// runs outside a beginText/endText pair.
				cb.endText();

				// Yes/no questions always get exactly one mark, so an answer is never left blank.
				if (i65.c_llc)
					setCheckbox(cb, LocationX("c_llc_yes"), LocationY("c_llc_yes"));
				else
					setCheckbox(cb, LocationX("c_llc_no"), LocationY("c_llc_no"));
				if (i65.c_amended)
					setCheckbox(cb, LocationX("c_amended"), LocationY("c_amended"));
				if (i65.c_final)
					setCheckbox(cb, LocationX("c_final"), LocationY("c_final"));
				if (i65.c_initial)
					setCheckbox(cb, LocationX("c_initial"), LocationY("c_initial"));
				// The cash box is marked on every return, whatever the data says.
				setCheckbox(cb, LocationX("c_cash"), LocationY("c_cash"));
				if (i65.c_extension)
					setCheckbox(cb, LocationX("c_extension_yes"), LocationY("c_extension_yes"));
				else
					setCheckbox(cb, LocationX("c_extension_no"), LocationY("c_extension_no"));
				if (i65.c_member_of_other)
					setCheckbox(cb, LocationX("c_member_of_other_yes"), LocationY("c_member_of_other_yes"));
				else
					setCheckbox(cb, LocationX("c_member_of_other_no"), LocationY("c_member_of_other_no"));

				// Each supplemental page holds 20 nonresident rows, as set in height, and every
				// page repeats the header, club name, EIN and zero totals.
				if (haveNonResidents) {
					//Nonresident supplemental page
					int height = 20;
					document.newPage();
					cb.addTemplate(page1_2, 0, 0);

					cb.beginText();
					cb.setFontAndSize(courierBold, 10);
					if (IsDraftIN)
						ShowDraftText(ref cb);
					cb.setFontAndSize(courierBold, 10);
					//nactp
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "1248", LocationX("comp_nactp"), LocationY("comp_nactp"), 0);
					cb.setFontAndSize(helveticaBold, 8);

					int page = 1;
					// The page total comes from i65.num_nonres_partners rather than from counting
					// K1s. For example, 45 nonresidents give 45/20 = 2.25, which rounds up to 3
					// pages.
					int pageNum = (int)Math.Round(Math.Ceiling(i65.num_nonres_partners * 1.0 / height), 0);
					// "Page 1 of n" is shown only when there is more than one page; a single page
					// gets no page number.
					if (i65.num_nonres_partners > height)
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Page 1 of " + pageNum, LocationX("comp_page_num"), LocationY("comp_page_num"), 0);

					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.club_name, LocationX("comp_club_name"), LocationY("comp_club_name"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.club_ein, LocationX("comp_club_ein"), LocationY("comp_club_ein"), 0);

					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_22d"), LocationY("comp_22d"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_22e"), LocationY("comp_22e"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_22f"), LocationY("comp_22f"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_22g"), LocationY("comp_22g"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_23e"), LocationY("comp_23e"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_23g"), LocationY("comp_23g"), 0);

					int lineNum = 0;
					// Residents are skipped, so lineNum counts only printed rows and never reaches
					// height twice without a page break.
					for (int i = 0; i < K1s.Count; i++) {
						ReportTaxPrinter2012.CK1_IN k1 = (ReportTaxPrinter2012.CK1_IN)K1s[i];
						if (!k1.resident) {
							// When a page has filled 20 rows, the open text block is closed, a new
							// supplemental page is started, and the header is redrawn before the
							// 21st row is written at lineNum 0.
							if (lineNum == height) {
								page++;
								lineNum = 0;
								cb.endText();
								document.newPage();
								cb.addTemplate(page1_2, 0, 0);
								cb.beginText();
								cb.setFontAndSize(courierBold, 10);
								if (IsDraftIN)
									ShowDraftText(ref cb);
								cb.setFontAndSize(courierBold, 10);
								//nactp
								cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "1248", LocationX("comp_nactp"), LocationY("comp_nactp"), 0);
								cb.setFontAndSize(helveticaBold, 8);
								// Continuation pages always print their number, for example "Page
								// 2 of 3".
								cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Page " + page + " of " + pageNum, LocationX("comp_page_num"), LocationY("comp_page_num"), 0);
								cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.club_name, LocationX("comp_club_name"), LocationY("comp_club_name"), 0);
								cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i65.club_ein, LocationX("comp_club_ein"), LocationY("comp_club_ein"), 0);

								cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_22d"), LocationY("comp_22d"), 0);
								cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_22e"), LocationY("comp_22e"), 0);
								cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_22f"), LocationY("comp_22f"), 0);
								cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_22g"), LocationY("comp_22g"), 0);
								cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_23e"), LocationY("comp_23e"), 0);
								cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_23g"), LocationY("comp_23g"), 0);
							}
							// Each row is placed lineNum steps below the first row, with the step
							// size taken from LocationX("comp_step"). With a step of s, the fourth
							// row on a page (lineNum 3) sits 3·s below the base Y.
							cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.first_name + " " + k1.last_name, LocationX("comp_name"), LocationY("comp_name") - lineNum * LocationX("comp_step"), 0);
							cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_a"), LocationY("comp_a") - lineNum * LocationX("comp_step"), 0);
							cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_b"), LocationY("comp_b") - lineNum * LocationX("comp_step"), 0);
							cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_c"), LocationY("comp_c") - lineNum * LocationX("comp_step"), 0);
							cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_d"), LocationY("comp_d") - lineNum * LocationX("comp_step"), 0);
							cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_e"), LocationY("comp_e") - lineNum * LocationX("comp_step"), 0);
							cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_f"), LocationY("comp_f") - lineNum * LocationX("comp_step"), 0);
							cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("comp_g"), LocationY("comp_g") - lineNum * LocationX("comp_step"), 0);
							lineNum++;
						}
					}

					// This closes whichever text block is still open, either the one from the
					// first supplemental page or the one from the last page break.
					cb.endText();
				}
			}
			//*** 65 END


			foreach (ReportTaxPrinter2012.CK1_IN k1 in K1s) {
				// Only entries flagged print get a K-1 page; residency does not affect this loop.
				if (k1.print) {
					// The new size applies to the page started next, which is why it is set before
					// newPage; every K-1 page uses the size of IT_65 page 2.
					document.setPageSize(reader1.getPageSizeWithRotation(2));
					document.newPage();
					cb.addTemplate(page21, 0, 0);

					cb.beginText();
					cb.setFontAndSize(courierBold, 10);
					if (IsDraftIN)
						ShowDraftText(ref cb);

					cb.setFontAndSize(courierBold, 10);
					//nactp
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "1248", LocationX("k1_nactp"), LocationY("k1_nactp"), 0);
					cb.setFontAndSize(helveticaBold, 8);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.year_start_day, LocationX("k1_year_start_day"), LocationY("k1_year_start_day"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.year_start_month, LocationX("k1_year_start_month"), LocationY("k1_year_start_month"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.year_end_day, LocationX("k1_year_end_day"), LocationY("k1_year_end_day"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.year_end_month, LocationX("k1_year_end_month"), LocationY("k1_year_end_month"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.year_end_year, LocationX("k1_year_end_year"), LocationY("k1_year_end_year"), 0);

					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_ein, LocationX("k1_club_ein"), LocationY("k1_club_ein"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_name.ToUpper(), LocationX("k1_club_name"), LocationY("k1_club_name"), 0);

					// The SSN is passed through CUtils.formatSSN before printing; the names and
					// state are uppercased.
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), LocationX("k1_ssn"), LocationY("k1_ssn"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.first_name.ToUpper(), LocationX("k1_first_name"), LocationY("k1_first_name"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.last_name.ToUpper(), LocationX("k1_last_name"), LocationY("k1_last_name"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.state.ToUpper(), LocationX("k1_state"), LocationY("k1_state"), 0);

					// Amounts on the K-1 use size 10, larger than the size 8 used for the
					// identifying fields above them.
					cb.setFontAndSize(helveticaBold, 10);
					// Each amount is right-aligned at its box's X, so numbers of different lengths
					// line up on their last digit.
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line5.ToString("0"), LocationX("k1_line5"), LocationY("k1_line5"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line6.ToString("0"), LocationX("k1_line6"), LocationY("k1_line6"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line8.ToString("0"), LocationX("k1_line8"), LocationY("k1_line8"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line9a.ToString("0"), LocationX("k1_line9a"), LocationY("k1_line9a"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line11.ToString("0"), LocationX("k1_line11"), LocationY("k1_line11"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line14.ToString("0"), LocationX("k1_line14"), LocationY("k1_line14"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line15_2e.ToString("0"), LocationX("k1_line15_2e"), LocationY("k1_line15_2e"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.line15a.ToString("0"), LocationX("k1_line15a"), LocationY("k1_line15a"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.tax_withheld, LocationX("k1_tax_withheld"), LocationY("k1_tax_withheld"), 0);
					// The share is split at the decimal point into whole and hundredths parts for
					// the two boxes; for example 12.5 formats as "12.50", giving "12" and "50".
					// The "0.00" format uses the invariant culture so it always produces a "." for
					// this split.
					string percA = k1.percentage.ToString("0.00", CultureInfo.InvariantCulture).Substring(0, k1.percentage.ToString("0.00", CultureInfo.InvariantCulture).IndexOf("."));
					string percB = k1.percentage.ToString("0.00", CultureInfo.InvariantCulture).Substring(k1.percentage.ToString("0.00", CultureInfo.InvariantCulture).IndexOf(".") + 1);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, percA, LocationX("k1_percentage_int"), LocationY("k1_percentage_int"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, percB, LocationX("k1_percentage_float"), LocationY("k1_percentage_float"), 0);
					cb.endText();
				}
			}
			// Closing the document finishes the PDF in os; no page can be added after this point.
			document.close();
		}
	}
}
