/*
 * Builds one PDF of Pennsylvania return pages by stamping values from a return record and a list
 * of per-person records onto pages imported from template PDFs. The form pages are written first,
 * in a fixed order, and only when a return record is given: a cover page, three main pages, a page
 * from the A/B template, four schedule pages, two pages from the M template, and summary pages
 * listing the person records six to a page. A page is then added for each printable person record,
 * with the template chosen by its res_code, followed by up to two optional attachment pages for
 * the return. Every text position is a named value from the location table, usually added to a
 * per-page shift. Page size, the current page and the text state are all shared through one
 * Document and one content byte, so each setPageSize must come before its newPage, and each
 * beginText must be closed by endText before the next page is started.
 */
using System;
using System.IO;
using System.Collections;
using System.Data.OleDb;

using com.lowagie.text;
using com.lowagie.text.pdf;


namespace JalmeTro.ClubAccounting.TaxPrinter2007StatePDF
{
	public partial class PDFGenerator
	{
		#region PENNSYLVANIA

		/// <summary>
		/// Writes the whole PDF into os and closes the document before returning; os is only
		/// written to, never replaced. i1065 may be null, and then only the person pages are
		/// produced, but K1s is read in both cases and must hold only CK1_PA items, or the casts
		/// throw.
		/// </summary>
		public void GeneratePA(
			ReportTaxPrinter2007.C1065PA i1065, 
			ArrayList K1s,
			ref java.io.ByteArrayOutputStream os)
		{
			// Selects the "pa" location set and runs before any LocationX or LocationY call below.
			LoadLocations("pa");
					
			// Four template PDFs and the attachment page are loaded through GetSByteFromResource;
			// the main reader supplies ten pages, used below at indexes 1 to 10.
			PdfReader reader = new PdfReader(GetSByteFromResource("IRSForms.PA.2007_pa20s65_scanband_final.pdf"));
			PdfReader reader65ab = new PdfReader(GetSByteFromResource("IRSForms.PA.2007_pa-20s-pa-65a-b.pdf"));
			PdfReader reader65m = new PdfReader(GetSByteFromResource("IRSForms.PA.2007_pa-20s-pa-65m.pdf"));
			PdfReader reader20d = new PdfReader(GetSByteFromResource("IRSForms.PA.irs_pa.pdf"));
			PdfReader readerAtt = new PdfReader(GetSByteFromResource("IRSForms.PA.Attachments.pdf"));

			// The first page size comes from page 1 of the main template and holds until the first
			// setPageSize call below.
			Document doc = new Document(reader.getPageSizeWithRotation(1));
			// The writer must be attached to the Document before open, and getImportedPage can
			// only be called once the writer exists.
			PdfWriter writer = PdfWriter.getInstance(doc, os);
			doc.open();
			PdfContentByte cb = writer.getDirectContent();

			// Imported pages are built once and reused as templates, so each person page that uses
			// pageNR or pageRE stamps the same imported page again.
			PdfImportedPage page65_1 = writer.getImportedPage(reader, 1);
			PdfImportedPage page65_2 = writer.getImportedPage(reader, 2);
			PdfImportedPage page65_3 = writer.getImportedPage(reader, 3);
			PdfImportedPage pagePA = writer.getImportedPage(reader65ab, 1);
			PdfImportedPage pageD1 = writer.getImportedPage(reader, 4);
			PdfImportedPage pageD2 = writer.getImportedPage(reader, 5);
			PdfImportedPage pageD3 = writer.getImportedPage(reader, 6);
			PdfImportedPage pageD4 = writer.getImportedPage(reader, 7);
			PdfImportedPage pagePM1 = writer.getImportedPage(reader65m, 1);
			PdfImportedPage pagePM2 = writer.getImportedPage(reader65m, 2);
			// Page indexes on the main reader are not in declaration order: 10 is the summary
			// template, 8 the page used for any res_code other than "NR", and 9 the "NR" page.
			PdfImportedPage pageShedD = writer.getImportedPage(reader, 10);
			PdfImportedPage pageRE = writer.getImportedPage(reader, 8);
			PdfImportedPage pageNR = writer.getImportedPage(reader, 9); 
			PdfImportedPage page20D = writer.getImportedPage(reader20d, 1);
			PdfImportedPage pageAtt = writer.getImportedPage(readerAtt, 1);

			// Standard Type 1 fonts with the CP1252 encoding, not embedded; bf2 is used only for
			// the text-only attachment page near the end.
			BaseFont bf = BaseFont.createFont(BaseFont.COURIER_BOLD, BaseFont.CP1252, false);
			BaseFont bfC = BaseFont.createFont(BaseFont.COURIER, BaseFont.CP1252, false);
			BaseFont bf2 = BaseFont.createFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, false);

			// The font bytes are written to a temp file because createFont is given a file path
			// here, not a byte array.
			byte [] binary = GetByteFromResource("OCRAEXT.TTF");
			// A ".TTF" extension is added to the temporary file name before the font is created.
			// Both the returned temp file and the path with the extension are deleted at the end.
			string tmpName = Path.GetTempFileName();
			// tmpName is the file GetTempFileName creates on disk, while tmpPath names a second
			// file; the two are deleted separately at the end.
			string tmpPath = tmpName + ".TTF";
			FileStream fs = File.Create(tmpPath);
			fs.Write(binary, 0, binary.Length);
			fs.Close();

			// Identity-H encoding with embedding set to true, so the glyphs used are stored in the
			// output PDF; this font is used for every stamped field except the text-only
			// attachment page.
			BaseFont bE = BaseFont.createFont(tmpPath, BaseFont.IDENTITY_H, true);

			#region LOCATIONS
			// Each shift pair is the offset at which a template page is drawn; the text on that
			// page is placed relative to the same offset, so one shift value moves the template
			// and its fields together.
			float shiftMain65_1_X = this.LocationX("p65_1_shift");
			float shiftMain65_1_Y = this.LocationY("p65_1_shift");

			float shiftMain65_2_X = this.LocationX("p65_2_shift");
			float shiftMain65_2_Y = this.LocationY("p65_2_shift");

			float shiftMain65_3_X = this.LocationX("p65_3_shift");
			float shiftMain65_3_Y = this.LocationY("p65_3_shift");

			float shiftD1_X = this.LocationX("pd1_shift");
			float shiftD1_Y = this.LocationY("pd1_shift");

			float shiftD2_X = this.LocationX("pd2_shift");
			float shiftD2_Y = this.LocationY("pd2_shift");

			float shiftD3_X = this.LocationX("pd3_shift");
			float shiftD3_Y = this.LocationY("pd3_shift");

			float shiftD4_X = this.LocationX("pd4_shift");
			float shiftD4_Y = this.LocationY("pd4_shift");

			float shiftShedD_X = this.LocationX("psd_shift");
			float shiftShedD_Y = this.LocationY("psd_shift");

			float shiftNR_X = this.LocationX("pnr_shift");
			float shiftNR_Y = this.LocationY("pnr_shift");

			float shiftRE_X = this.LocationX("pr_shift");
			float shiftRE_Y = this.LocationY("pr_shift");
			#endregion

			// Every form page for the return is inside this block, so a null i1065 skips all of
			// them, including the summary pages, even when K1s has entries.
			if(i1065 != null)
			{
				// Each newPage takes the size set most recently with setPageSize; here it is still
				// the first page of the main template.
				doc.newPage();
				// Drawn with the identity matrix at the origin, so this page ignores every shift
				// value.
				cb.addTemplate(page20D, 1f, 0f, 0f, 1f, 0, 0);

				doc.newPage();
				// The template is drawn at the unadjusted shift; the shift is lowered only
				// afterwards, for text.
				cb.addTemplate(page65_1, shiftMain65_1_X, shiftMain65_1_Y);

				// beginText must be paired with endText before the next newPage or addTemplate.
				cb.beginText();
				cb.setFontAndSize(bE, 12);
				// The text origin is set 18 left and 45 below the template offset, and each field
				// key is added to that; for example, with a shift of (10, 20) and a club_name key
				// of (100, 700), the name is drawn at (92, 675). These locals are changed once and
				// never read again for another page.
				shiftMain65_1_X -= 18;
				shiftMain65_1_Y -= 45;
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), shiftMain65_1_X + this.LocationX("p65_1_club_name"), shiftMain65_1_Y + this.LocationY("p65_1_club_name"), 0);
				// The address is upper-cased, with each '.' and '#' turned into a space.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_address.ToUpper().Replace('.',' ').Replace('#',' '), shiftMain65_1_X + this.LocationX("p65_1_club_address"), shiftMain65_1_Y + this.LocationY("p65_1_club_address"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_city.ToUpper(), shiftMain65_1_X + this.LocationX("p65_1_club_city"), shiftMain65_1_Y + this.LocationY("p65_1_club_city"), 0);				
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_state.ToUpper(), shiftMain65_1_X + this.LocationX("p65_1_club_state"), shiftMain65_1_Y + this.LocationY("p65_1_club_state"), 0);
				// A longer ZIP is cut to its first five characters, so "123456789" prints as
				// "12345"; a value of five or fewer prints as it is.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_zip.Length > 5 ? i1065.club_zip.Substring(0,5) : i1065.club_zip, shiftMain65_1_X + this.LocationX("p65_1_club_zip"), shiftMain65_1_Y + this.LocationY("p65_1_club_zip"), 0);
				// The two EIN parts are joined into one string here, while the A/B and M pages
				// below print them at two separate keys.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, shiftMain65_1_X + this.LocationX("p65_1_club_ein1"), shiftMain65_1_Y + this.LocationY("p65_1_club_ein1"), 0);
							
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.pa_account, shiftMain65_1_X + this.LocationX("p65_1_pa_account"), shiftMain65_1_Y + this.LocationY("p65_1_pa_account"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.naic_code, shiftMain65_1_X + this.LocationX("p65_1_naic_code"), shiftMain65_1_Y + this.LocationY("p65_1_naic_code"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.start_date, shiftMain65_1_X + this.LocationX("p65_1_start_date"), shiftMain65_1_Y + this.LocationY("p65_1_start_date"), 0);
				// Amounts are formatted with "0", which rounds to a whole number with no
				// separators, so 1234.56 prints as "1235" and -7.4 as "-7"; right alignment puts
				// the last digit at the key's X.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line3.ToString("0"), shiftMain65_1_X + this.LocationX("p65_1_line3"), shiftMain65_1_Y + this.LocationY("p65_1_line3"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line4.ToString("0"), shiftMain65_1_X + this.LocationX("p65_1_line4"), shiftMain65_1_Y + this.LocationY("p65_1_line4"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line5b.ToString("0"), shiftMain65_1_X + this.LocationX("p65_1_line5b"), shiftMain65_1_Y + this.LocationY("p65_1_line5b"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line9.ToString("0"), shiftMain65_1_X + this.LocationX("p65_1_line9"), shiftMain65_1_Y + this.LocationY("p65_1_line9"), 0);

				// The cash flag prints "C" when set and "A" otherwise.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c_cash ? "C" : "A" , shiftMain65_1_X + this.LocationX("p65_1_c_cash"), shiftMain65_1_Y + this.LocationY("p65_1_c_cash"), 0);
				// Each boolean flag on these pages is printed as "Y" or "N".
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c_initial ? "Y" : "N" , shiftMain65_1_X + this.LocationX("p65_1_c_initial"), shiftMain65_1_Y + this.LocationY("p65_1_c_initial"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c_final ? "Y" : "N" , shiftMain65_1_X + this.LocationX("p65_1_c_final"), shiftMain65_1_Y + this.LocationY("p65_1_c_final"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c_addresschange ? "Y" : "N" , shiftMain65_1_X + this.LocationX("p65_1_c_addresschange"), shiftMain65_1_Y + this.LocationY("p65_1_c_addresschange"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c_amended ? "Y" : "N" , shiftMain65_1_X + this.LocationX("p65_1_c_amended"), shiftMain65_1_Y + this.LocationY("p65_1_c_amended"), 0);
				// This field always prints "N", whatever the return record holds.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "N" , shiftMain65_1_X + this.LocationX("p65_1_c_code_change"), shiftMain65_1_Y + this.LocationY("p65_1_c_code_change"), 0);
				
				cb.endText();

				doc.newPage();
				// Same pattern as the first main page, but its text origin is lowered by 46
				// instead of 45.
				cb.addTemplate(page65_2, shiftMain65_2_X, shiftMain65_2_Y);

				cb.beginText();
				cb.setFontAndSize(bE, 12);
				shiftMain65_2_X -= 18;
				shiftMain65_2_Y -= 46;
				// Only EIN, name, four amounts and ten Y/N flags are stamped on this page.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, shiftMain65_2_X + this.LocationX("p65_2_club_ein1"), shiftMain65_2_Y + this.LocationY("p65_2_club_ein1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), shiftMain65_2_X + this.LocationX("p65_2_club_name"), shiftMain65_2_Y + this.LocationY("p65_2_club_name"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line10.ToString("0"), shiftMain65_2_X + this.LocationX("p65_2_line10"), shiftMain65_2_Y + this.LocationY("p65_2_line10"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line11.ToString("0"), shiftMain65_2_X + this.LocationX("p65_2_line11"), shiftMain65_2_Y + this.LocationY("p65_2_line11"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line12.ToString("0"), shiftMain65_2_X + this.LocationX("p65_2_line12"), shiftMain65_2_Y + this.LocationY("p65_2_line12"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.line15.ToString("0"), shiftMain65_2_X + this.LocationX("p65_2_line15"), shiftMain65_2_Y + this.LocationY("p65_2_line15"), 0);

				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c2 ? "Y" : "N", shiftMain65_2_X + this.LocationX("p65_2_c2"), shiftMain65_2_Y + this.LocationY("p65_2_c2"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c3 ? "Y" : "N", shiftMain65_2_X + this.LocationX("p65_2_c3"), shiftMain65_2_Y + this.LocationY("p65_2_c3"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c4 ? "Y" : "N", shiftMain65_2_X + this.LocationX("p65_2_c4"), shiftMain65_2_Y + this.LocationY("p65_2_c4"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c5 ? "Y" : "N", shiftMain65_2_X + this.LocationX("p65_2_c5"), shiftMain65_2_Y + this.LocationY("p65_2_c5"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c6 ? "Y" : "N", shiftMain65_2_X + this.LocationX("p65_2_c6"), shiftMain65_2_Y + this.LocationY("p65_2_c6"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c7 ? "Y" : "N", shiftMain65_2_X + this.LocationX("p65_2_c7"), shiftMain65_2_Y + this.LocationY("p65_2_c7"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c8 ? "Y" : "N", shiftMain65_2_X + this.LocationX("p65_2_c8"), shiftMain65_2_Y + this.LocationY("p65_2_c8"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c9 ? "Y" : "N", shiftMain65_2_X + this.LocationX("p65_2_c9"), shiftMain65_2_Y + this.LocationY("p65_2_c9"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c10 ? "Y" : "N", shiftMain65_2_X + this.LocationX("p65_2_c10"), shiftMain65_2_Y + this.LocationY("p65_2_c10"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c11 ? "Y" : "N", shiftMain65_2_X + this.LocationX("p65_2_c11"), shiftMain65_2_Y + this.LocationY("p65_2_c11"), 0);

				cb.endText();
				
				doc.newPage();
				// The third main page gets only the EIN and the name.
				cb.addTemplate(page65_3, shiftMain65_3_X, shiftMain65_3_Y);

				cb.beginText();
				cb.setFontAndSize(bE, 12);
				shiftMain65_3_X -= 18;
				shiftMain65_3_Y -= 45;
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, shiftMain65_3_X + this.LocationX("p65_3_club_ein1"), shiftMain65_3_Y + this.LocationY("p65_3_club_ein1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), shiftMain65_3_X + this.LocationX("p65_3_club_name"), shiftMain65_3_Y + this.LocationY("p65_3_club_name"), 0);
				cb.endText();

				// setPageSize only affects pages started after it, so it must come before this
				// newPage for the A/B page to take its own template size.
				doc.setPageSize(reader65ab.getPageSizeWithRotation(1));
				doc.newPage();
				// This page and the two M pages are drawn at the origin and their field keys are
				// used as absolute coordinates, with no shift.
				cb.addTemplate(pagePA, 0f, 0f);

				cb.beginText();
				cb.setFontAndSize(bE, 12);
				// EIN parts go to separate keys here, unlike the joined EIN on the shifted pages.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein1, this.LocationX("pa_club_ein1"), this.LocationY("pa_club_ein1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein2, this.LocationX("pa_club_ein2"), this.LocationY("pa_club_ein2"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), this.LocationX("pa_club_name"), this.LocationY("pa_club_name"), 0);
				// The pa_ keys and the pb_ keys both fill fields on this one page.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pa_line1.ToString("0"), this.LocationX("pa_line1"), this.LocationY("pa_line1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pa_line3.ToString("0"), this.LocationX("pa_line3"), this.LocationY("pa_line3"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pa_line4.ToString("0"), this.LocationX("pa_line4"), this.LocationY("pa_line4"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pa_line6.ToString("0"), this.LocationX("pa_line6"), this.LocationY("pa_line6"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pa_line7.ToString("0"), this.LocationX("pa_line7"), this.LocationY("pa_line7"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pa_line8.ToString("0"), this.LocationX("pa_line8"), this.LocationY("pa_line8"), 0);
				// Message fields are printed as given, without upper-casing or trimming.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.pa_us_interest_message, this.LocationX("pa_us_interest_message"), this.LocationY("pa_us_interest_message"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.pa_pa_interest_message, this.LocationX("pa_pa_interest_message"), this.LocationY("pa_pa_interest_message"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pb_line1.ToString("0"), this.LocationX("pb_line1"), this.LocationY("pb_line1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pb_line3.ToString("0"), this.LocationX("pb_line3"), this.LocationY("pb_line3"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pb_line4.ToString("0"), this.LocationX("pb_line4"), this.LocationY("pb_line4"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pb_line6.ToString("0"), this.LocationX("pb_line6"), this.LocationY("pb_line6"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pb_line7.ToString("0"), this.LocationX("pb_line7"), this.LocationY("pb_line7"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pb_line8.ToString("0"), this.LocationX("pb_line8"), this.LocationY("pb_line8"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pb_line9.ToString("0"), this.LocationX("pb_line9"), this.LocationY("pb_line9"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.pb_us_dividend_message, this.LocationX("pb_us_dividend_message"), this.LocationY("pb_us_dividend_message"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.pb_pa_dividend_message, this.LocationX("pb_pa_dividend_message"), this.LocationY("pb_pa_dividend_message"), 0);
				cb.endText();			
			
				// Switches back to the main template size, taken from page 4, before the first of
				// the four schedule pages starts.
				doc.setPageSize(reader.getPageSizeWithRotation(4));
				doc.newPage();
				// The four schedule pages share one pattern, with the text origin lowered by 18 on
				// X and by 42, 37, 39 and 39 on Y in turn.
				cb.addTemplate(pageD1, shiftD1_X, shiftD1_Y);

				cb.beginText();
				cb.setFontAndSize(bE, 12);
				shiftD1_X -= 18;
				shiftD1_Y -= 42;
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, shiftD1_X + this.LocationX("pd1_club_ein1"), shiftD1_Y + this.LocationY("pd1_club_ein1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), shiftD1_X + this.LocationX("pd1_club_name"), shiftD1_Y + this.LocationY("pd1_club_name"), 0);
				// pd1_is_blank always prints "N", while pages two to four print their own
				// pd2/pd3/pd4_c_blank flags.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "N", shiftD1_X + this.LocationX("pd1_is_blank"), shiftD1_Y + this.LocationY("pd1_is_blank"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c_amended ? "Y" : "N", shiftD1_X + this.LocationX("pd1_is_amended"), shiftD1_Y + this.LocationY("pd1_is_amended"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pd1_line3.ToString("0"), shiftD1_X + this.LocationX("pd1_line3"), shiftD1_Y + this.LocationY("pd1_line3"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pd1_line4.ToString("0"), shiftD1_X + this.LocationX("pd1_line4"), shiftD1_Y + this.LocationY("pd1_line4"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pd1_line7.ToString("0"), shiftD1_X + this.LocationX("pd1_line7"), shiftD1_Y + this.LocationY("pd1_line7"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pd1_line8.ToString("0"), shiftD1_X + this.LocationX("pd1_line8"), shiftD1_Y + this.LocationY("pd1_line8"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pd1_line10.ToString("0"), shiftD1_X + this.LocationX("pd1_line10"), shiftD1_Y + this.LocationY("pd1_line10"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pd1_line12.ToString("0"), shiftD1_X + this.LocationX("pd1_line12"), shiftD1_Y + this.LocationY("pd1_line12"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pd1_line14.ToString("0"), shiftD1_X + this.LocationX("pd1_line14"), shiftD1_Y + this.LocationY("pd1_line14"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pd1_line16.ToString("0"), shiftD1_X + this.LocationX("pd1_line16"), shiftD1_Y + this.LocationY("pd1_line16"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pd1_line17.ToString("0"), shiftD1_X + this.LocationX("pd1_line17"), shiftD1_Y + this.LocationY("pd1_line17"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pd1_line18.ToString("0"), shiftD1_X + this.LocationX("pd1_line18"), shiftD1_Y + this.LocationY("pd1_line18"), 0);
				cb.endText();

				doc.newPage();
				cb.addTemplate(pageD2, shiftD2_X, shiftD2_Y);

				cb.beginText();
				cb.setFontAndSize(bE, 12);
				shiftD2_X -= 18;
				shiftD2_Y -= 37;
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, shiftD2_X + this.LocationX("pd2_club_ein1"), shiftD2_Y + this.LocationY("pd2_club_ein1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), shiftD2_X + this.LocationX("pd2_club_name"), shiftD2_Y + this.LocationY("pd2_club_name"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c_amended ? "Y" : "N", shiftD2_X + this.LocationX("pd2_is_amended"), shiftD2_Y + this.LocationY("pd2_is_amended"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.pd2_c_blank ? "Y" : "N", shiftD2_X + this.LocationX("pd2_c_blank"), shiftD2_Y + this.LocationY("pd2_c_blank"), 0);
				cb.endText();

				doc.newPage();
				cb.addTemplate(pageD3, shiftD3_X, shiftD3_Y);

				cb.beginText();
				cb.setFontAndSize(bE, 12);
				shiftD3_X -= 18;
				shiftD3_Y -= 39;
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, shiftD3_X + this.LocationX("pd3_club_ein1"), shiftD3_Y + this.LocationY("pd3_club_ein1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), shiftD3_X + this.LocationX("pd3_club_name"), shiftD3_Y + this.LocationY("pd3_club_name"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c_amended ? "Y" : "N", shiftD3_X + this.LocationX("pd3_is_amended"), shiftD3_Y + this.LocationY("pd3_is_amended"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.pd3_c_blank ? "Y" : "N", shiftD3_X + this.LocationX("pd3_c_blank"), shiftD3_Y + this.LocationY("pd3_c_blank"), 0);
				cb.endText();

				doc.newPage();
				cb.addTemplate(pageD4, shiftD4_X, shiftD4_Y);

				cb.beginText();
				cb.setFontAndSize(bE, 12);
				shiftD4_X -= 18;
				shiftD4_Y -= 39;
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, shiftD4_X + this.LocationX("pd4_club_ein1"), shiftD4_Y + this.LocationY("pd4_club_ein1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), shiftD4_X + this.LocationX("pd4_club_name"), shiftD4_Y + this.LocationY("pd4_club_name"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.c_amended ? "Y" : "N", shiftD4_X + this.LocationX("pd4_is_amended"), shiftD4_Y + this.LocationY("pd4_is_amended"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.pd4_c_blank ? "Y" : "N", shiftD4_X + this.LocationX("pd4_c_blank"), shiftD4_Y + this.LocationY("pd4_c_blank"), 0);
				cb.endText();

				// The M template size is set here and no later call changes it, so the summary
				// pages, person pages and attachment pages all take this size.
				doc.setPageSize(reader65m.getPageSizeWithRotation(1));
				doc.newPage();
				// Drawn at the origin with absolute field keys, like the A/B page.
				cb.addTemplate(pagePM1, 0f, 0f);
				
				cb.beginText();
				cb.setFontAndSize(bE, 12);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein1, this.LocationX("pm1_club_ein1"), this.LocationY("pm1_club_ein1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein2, this.LocationX("pm1_club_ein2"), this.LocationY("pm1_club_ein2"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), this.LocationX("pm1_club_name"), this.LocationY("pm1_club_name"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pm1_line4a.ToString("0"), this.LocationX("pm1_line4a"), this.LocationY("pm1_line4a"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pm1_line4c.ToString("0"), this.LocationX("pm1_line4c"), this.LocationY("pm1_line4c"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pm1_line5a.ToString("0"), this.LocationX("pm1_line5a"), this.LocationY("pm1_line5a"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pm1_line5d.ToString("0"), this.LocationX("pm1_line5d"), this.LocationY("pm1_line5d"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pm1_line7a.ToString("0"), this.LocationX("pm1_line7a"), this.LocationY("pm1_line7a"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pm1_line7e.ToString("0"), this.LocationX("pm1_line7e"), this.LocationY("pm1_line7e"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pm1_line8a.ToString("0"), this.LocationX("pm1_line8a"), this.LocationY("pm1_line8a"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pm1_line8d.ToString("0"), this.LocationX("pm1_line8d"), this.LocationY("pm1_line8d"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pm1_line8e.ToString("0"), this.LocationX("pm1_line8e"), this.LocationY("pm1_line8e"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pm1_line11a.ToString("0"), this.LocationX("pm1_line11a"), this.LocationY("pm1_line11a"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pm1_line11c.ToString("0"), this.LocationX("pm1_line11c"), this.LocationY("pm1_line11c"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pm1_line12a.ToString("0"), this.LocationX("pm1_line12a"), this.LocationY("pm1_line12a"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pm1_line12c.ToString("0"), this.LocationX("pm1_line12c"), this.LocationY("pm1_line12c"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pm1_line12d.ToString("0"), this.LocationX("pm1_line12d"), this.LocationY("pm1_line12d"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i1065.pm1_line12e.ToString("0"), this.LocationX("pm1_line12e"), this.LocationY("pm1_line12e"), 0);
				cb.endText();

				doc.newPage();
				cb.addTemplate(pagePM2, 0f, 0f);

				cb.beginText();
				cb.setFontAndSize(bE, 12);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein1, this.LocationX("pm2_club_ein1"), this.LocationY("pm2_club_ein1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein2, this.LocationX("pm2_club_ein2"), this.LocationY("pm2_club_ein2"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), this.LocationX("pm2_club_name"), this.LocationY("pm2_club_name"), 0);
				cb.endText();

				// Lists every entry of K1s, whether or not its print flag is set, six rows to a
				// page.
				for (int i = 0; i < K1s.Count; i++)
				{
					ReportTaxPrinter2007.CK1_PA ck1p_pa = (ReportTaxPrinter2007.CK1_PA) K1s[i];
				
					// current is i modulo 6 worked out through float division and Floor; for i =
					// 7, 7/6 = 1.17, Floor gives 1, and 7 - 6 = 1, so the record lands in the
					// second row of the second page.
					int current = i - (((int)Math.Floor((double)(((float)(i)) / 6)))*6);
					// Only rows 0, 6, 12 and so on start a new summary page, so eight records give
					// two pages holding six and two rows.
					if (current == 0)
					{
						doc.newPage();
						// The summary template is drawn at the unadjusted shift each time, which
						// is why the shift is restored after every text block below.
						cb.addTemplate(pageShedD, shiftShedD_X, shiftShedD_Y);

						cb.beginText();
						cb.setFontAndSize(bE, 12);
						// The header is moved by -18 and -32 and then put back, so the next
						// summary page and every row start from the same shift.
						shiftShedD_X -= 18;
						shiftShedD_Y -= 32;
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, shiftShedD_X + this.LocationX("psd_club_ein1"), shiftShedD_Y + this.LocationY("psd_club_ein1"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), shiftShedD_X + this.LocationX("psd_club_name"), shiftShedD_Y + this.LocationY("psd_club_name"), 0);
						shiftShedD_X += 18;
						shiftShedD_Y += 32;
						cb.endText();
					}
					
					// Rows are spaced by psd_step; with a positive psd_step of 30, the row with
					// current 2 is drawn 60 below the first row's keys.
					float shiftStep =  -this.LocationY("psd_step");

					cb.beginText();
					cb.setFontAndSize(bE, 12);
					// Lowered again for the row text and restored after it, because shiftShedD_X
					// and shiftShedD_Y keep their values across loop passes.
					shiftShedD_X -= 18;
					shiftShedD_Y -= 32;
					// Every field in the row adds the same shiftStep * current to its Y key, so
					// all columns of a row move down together.
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.res_code, shiftShedD_X + this.LocationX("psd_res_code"), shiftShedD_Y + this.LocationY("psd_res_code") + (shiftStep * current), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.ssn1 + ck1p_pa.ssn2 + ck1p_pa.ssn3, shiftShedD_X + this.LocationX("psd_ssn"), shiftShedD_Y + this.LocationY("psd_ssn") + (shiftStep * current), 0);
					// "000" is joined in front of d3 and the result is right-aligned, so the
					// leading zeros run to the left of the value.
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, "000" + ck1p_pa.d3, shiftShedD_X + this.LocationX("psd_ownership"), shiftShedD_Y + this.LocationY("psd_ownership") + (shiftStep * current), 0);
					// First and last name are joined with one space and upper-cased.
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.first_name.ToUpper() + " " + ck1p_pa.last_name.ToUpper(), shiftShedD_X + this.LocationX("psd_name"), shiftShedD_Y + this.LocationY("psd_name") + (shiftStep * current), 0);
					// Street, city, state and ZIP share one field here; the street gets the same
					// '.' and '#' replacement as elsewhere, and the ZIP is not shortened.
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.address.ToUpper().Replace('.',' ').Replace('#',' ') + " " + ck1p_pa.city.ToUpper() + " " + ck1p_pa.state.ToUpper() + " " + ck1p_pa.zip, shiftShedD_X + this.LocationX("psd_address"), shiftShedD_Y + this.LocationY("psd_address") + (shiftStep * current), 0);
				
					shiftShedD_X += 18;
					shiftShedD_Y += 32;
					cb.endText();
				}
			}

			// Runs whether or not i1065 is null and adds one page for each record whose print flag
			// is set, in K1s order.
			foreach (ReportTaxPrinter2007.CK1_PA ck1p_pa in K1s)
			{
				if (ck1p_pa.print)
				{
					doc.newPage();
					// res_code must equal "NR" exactly, by case-sensitive ordinal comparison; any
					// other value, including null, gets the page 8 template.
					if (ck1p_pa.res_code == "NR")
					{
						cb.addTemplate(pageNR, shiftNR_X, shiftNR_Y);
					}
					else
					{
						cb.addTemplate(pageRE, shiftRE_X, shiftRE_Y);							
					}

					// One text block covers both branches and is closed after the if/else.
					cb.beginText();
					cb.setFontAndSize(bE, 12);
					if (ck1p_pa.res_code == "NR")
					{
						// The "NR" page lowers its origin by 19 and 37 and restores both at the
						// end of the branch, so the next "NR" record starts from the same shift.
						shiftNR_X -= 19;
						shiftNR_Y -= 37;
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.ssn1 + ck1p_pa.ssn2 + ck1p_pa.ssn3, shiftNR_X + this.LocationX("pnr_ssn"), shiftNR_Y + this.LocationY("pnr_ssn"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.last_name.ToUpper(), shiftNR_X + this.LocationX("pnr_last_name"), shiftNR_Y + this.LocationY("pnr_last_name"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.first_name.ToUpper(), shiftNR_X + this.LocationX("pnr_first_name"), shiftNR_Y + this.LocationY("pnr_first_name"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.address.ToUpper().Replace('.',' ').Replace('#',' '), shiftNR_X + this.LocationX("pnr_address"), shiftNR_Y + this.LocationY("pnr_address"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.city.ToUpper(), shiftNR_X + this.LocationX("pnr_city"), shiftNR_Y + this.LocationY("pnr_city"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.state.ToUpper(), shiftNR_X + this.LocationX("pnr_state"), shiftNR_Y + this.LocationY("pnr_state"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.zip.Length > 5 ? ck1p_pa.zip.Substring(0,5) : ck1p_pa.zip, shiftNR_X + this.LocationX("pnr_zip"), shiftNR_Y + this.LocationY("pnr_zip"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.c_final ? "Y" : "N", shiftNR_X + this.LocationX("pnr_c_final"), shiftNR_Y + this.LocationY("pnr_c_final"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.c_amended ? "Y" : "N", shiftNR_X + this.LocationX("pnr_c_amended"), shiftNR_Y + this.LocationY("pnr_c_amended"), 0);
						// The individual flag prints "1" when set and a single space otherwise,
						// not "Y" or "N".
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.c_individual ? "1" : " ", shiftNR_X + this.LocationX("pnr_c_individual"), shiftNR_Y + this.LocationY("pnr_c_individual"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.c_general ? "Y" : "N", shiftNR_X + this.LocationX("pnr_c_general"), shiftNR_Y + this.LocationY("pnr_c_general"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.c_limited ? "Y" : "N", shiftNR_X + this.LocationX("pnr_c_limited"), shiftNR_Y + this.LocationY("pnr_c_limited"), 0);
						// The partnership flag wins over the LLC flag, so when both are set "P" is
						// printed; when neither is set a space is printed.
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.c_partnership ? "P" : ck1p_pa.c_llc ? "L" : " ", shiftNR_X + this.LocationX("pnr_c_entity"), shiftNR_Y + this.LocationY("pnr_c_entity"), 0);
						// These four fields print the same fixed values for every record, no
						// matter what the record holds.
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Y", shiftNR_X + this.LocationX("pnr_c_fiscal"), shiftNR_Y + this.LocationY("pnr_c_fiscal"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "N", shiftNR_X + this.LocationX("pnr_c_liquid"), shiftNR_Y + this.LocationY("pnr_c_liquid"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "010107", shiftNR_X + this.LocationX("pnr_fiscal_year_start"), shiftNR_Y + this.LocationY("pnr_fiscal_year_start"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "123107", shiftNR_X + this.LocationX("pnr_fiscal_year_end"), shiftNR_Y + this.LocationY("pnr_fiscal_year_end"), 0);
						// d1 is printed at three keys, pnr_d4, pnr_d5 and pnr_d1, and d2 and d3 at
						// their own keys, as strings without number formatting.
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ck1p_pa.d1, shiftNR_X + this.LocationX("pnr_d4"), shiftNR_Y + this.LocationY("pnr_d4"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ck1p_pa.d1, shiftNR_X + this.LocationX("pnr_d5"), shiftNR_Y + this.LocationY("pnr_d5"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ck1p_pa.d1, shiftNR_X + this.LocationX("pnr_d1"), shiftNR_Y + this.LocationY("pnr_d1"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ck1p_pa.d2, shiftNR_X + this.LocationX("pnr_d2"), shiftNR_Y + this.LocationY("pnr_d2"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ck1p_pa.d3, shiftNR_X + this.LocationX("pnr_d3"), shiftNR_Y + this.LocationY("pnr_d3"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.club_name.ToUpper(), shiftNR_X + this.LocationX("pnr_club_name"), shiftNR_Y + this.LocationY("pnr_club_name"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.club_city.ToUpper(), shiftNR_X + this.LocationX("pnr_club_city"), shiftNR_Y + this.LocationY("pnr_club_city"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.club_state.ToUpper(), shiftNR_X + this.LocationX("pnr_club_state"), shiftNR_Y + this.LocationY("pnr_club_state"), 0);
						// A ZIP of five characters or fewer is upper-cased; a longer one is cut to
						// its first five characters.
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.club_zip.Length > 5 ? ck1p_pa.club_zip.Substring(0,5) : ck1p_pa.club_zip.ToUpper(), shiftNR_X + this.LocationX("pnr_club_zip"), shiftNR_Y + this.LocationY("pnr_club_zip"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.club_ein1 + ck1p_pa.club_ein2, shiftNR_X + this.LocationX("pnr_club_ein"), shiftNR_Y + this.LocationY("pnr_club_ein"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.club_account, shiftNR_X + this.LocationX("pnr_club_account"), shiftNR_Y + this.LocationY("pnr_club_account"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ck1p_pa.line8.ToString("0"), shiftNR_X + this.LocationX("pnr_line8"), shiftNR_Y + this.LocationY("pnr_line8"), 0);
						// Restores the shift that was lowered at the start of this branch.
						shiftNR_X += 19;
						shiftNR_Y += 37;
					}
					else
					{
						// The other template lowers its origin by 16 on X, compared with 19 on the
						// "NR" page, and by the same 37 on Y.
						shiftRE_X -= 16;
						shiftRE_Y -= 37;
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.ssn1 + ck1p_pa.ssn2 + ck1p_pa.ssn3, shiftRE_X + this.LocationX("pr_ssn"), shiftRE_Y + this.LocationY("pr_ssn"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.last_name.ToUpper(), shiftRE_X + this.LocationX("pr_last_name"), shiftRE_Y + this.LocationY("pr_last_name"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.first_name.ToUpper(), shiftRE_X + this.LocationX("pr_first_name"), shiftRE_Y + this.LocationY("pr_first_name"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.address.ToUpper().Replace('.',' ').Replace('#',' '), shiftRE_X + this.LocationX("pr_address"), shiftRE_Y + this.LocationY("pr_address"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.city.ToUpper(), shiftRE_X + this.LocationX("pr_city"), shiftRE_Y + this.LocationY("pr_city"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.state.ToUpper(), shiftRE_X + this.LocationX("pr_state"), shiftRE_Y + this.LocationY("pr_state"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.zip.Length > 5 ? ck1p_pa.zip.Substring(0,5) : ck1p_pa.zip, shiftRE_X + this.LocationX("pr_zip"), shiftRE_Y + this.LocationY("pr_zip"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.c_final ? "Y" : "N", shiftRE_X + this.LocationX("pr_c_final"), shiftRE_Y + this.LocationY("pr_c_final"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.c_amended ? "Y" : "N", shiftRE_X + this.LocationX("pr_c_amended"), shiftRE_Y + this.LocationY("pr_c_amended"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.c_individual ? "1" : " ", shiftRE_X + this.LocationX("pr_c_individual"), shiftRE_Y + this.LocationY("pr_c_individual"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.c_general ? "Y" : "N", shiftRE_X + this.LocationX("pr_c_general"), shiftRE_Y + this.LocationY("pr_c_general"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.c_limited ? "Y" : "N", shiftRE_X + this.LocationX("pr_c_limited"), shiftRE_Y + this.LocationY("pr_c_limited"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.c_partnership ? "P" : ck1p_pa.c_llc ? "L" : " ", shiftRE_X + this.LocationX("pr_c_entity"), shiftRE_Y + this.LocationY("pr_c_entity"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Y", shiftRE_X + this.LocationX("pr_c_fiscal"), shiftRE_Y + this.LocationY("pr_c_fiscal"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "N", shiftRE_X + this.LocationX("pr_c_liquid"), shiftRE_Y + this.LocationY("pr_c_liquid"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "010107", shiftRE_X + this.LocationX("pr_fiscal_year_start"), shiftRE_Y + this.LocationY("pr_fiscal_year_start"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "123107", shiftRE_X + this.LocationX("pr_fiscal_year_end"), shiftRE_Y + this.LocationY("pr_fiscal_year_end"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ck1p_pa.d1, shiftRE_X + this.LocationX("pr_d4"), shiftRE_Y + this.LocationY("pr_d4"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ck1p_pa.d1, shiftRE_X + this.LocationX("pr_d5"), shiftRE_Y + this.LocationY("pr_d5"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ck1p_pa.d1, shiftRE_X + this.LocationX("pr_d1"), shiftRE_Y + this.LocationY("pr_d1"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ck1p_pa.d2, shiftRE_X + this.LocationX("pr_d2"), shiftRE_Y + this.LocationY("pr_d2"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ck1p_pa.d3, shiftRE_X + this.LocationX("pr_d3"), shiftRE_Y + this.LocationY("pr_d3"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.club_name.ToUpper(), shiftRE_X + this.LocationX("pr_club_name"), shiftRE_Y + this.LocationY("pr_club_name"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.club_city.ToUpper(), shiftRE_X + this.LocationX("pr_club_city"), shiftRE_Y + this.LocationY("pr_club_city"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.club_state.ToUpper(), shiftRE_X + this.LocationX("pr_club_state"), shiftRE_Y + this.LocationY("pr_club_state"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.club_zip.Length > 5 ? ck1p_pa.club_zip.Substring(0,5) : ck1p_pa.club_zip, shiftRE_X + this.LocationX("pr_club_zip"), shiftRE_Y + this.LocationY("pr_club_zip"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.club_ein1 + ck1p_pa.club_ein2, shiftRE_X + this.LocationX("pr_club_ein"), shiftRE_Y + this.LocationY("pr_club_ein"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ck1p_pa.club_account, shiftRE_X + this.LocationX("pr_club_account"), shiftRE_Y + this.LocationY("pr_club_account"), 0);
						// Amounts use the same "0" whole-number format as the return pages.
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ck1p_pa.line2.ToString("0"), shiftRE_X + this.LocationX("pr_line2"), shiftRE_Y + this.LocationY("pr_line2"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ck1p_pa.line3.ToString("0"), shiftRE_X + this.LocationX("pr_line3"), shiftRE_Y + this.LocationY("pr_line3"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ck1p_pa.line4.ToString("0"), shiftRE_X + this.LocationX("pr_line4"), shiftRE_Y + this.LocationY("pr_line4"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ck1p_pa.line10.ToString("0"), shiftRE_X + this.LocationX("pr_line10"), shiftRE_Y + this.LocationY("pr_line10"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ck1p_pa.line16.ToString("0"), shiftRE_X + this.LocationX("pr_line16"), shiftRE_Y + this.LocationY("pr_line16"), 0);
						// Restores the shift so the next non-"NR" record is placed the same way.
						shiftRE_X += 16;
						shiftRE_Y += 37;
					}
					// Closes the text block opened before the branch, on both paths.
					cb.endText();
				}			
			}

			// The attachments depend on return values, so they are skipped when there is no return
			// record.
			if (i1065 != null)
			{
				// The attachment page is added when at least one of pa_line4, pa_line7, pb_line4
				// or pb_line8 is not zero; when all four are zero it is skipped.
				if ((i1065.pa_line4 != 0) || (i1065.pa_line7 != 0) ||
					(i1065.pb_line4 != 0) || (i1065.pb_line8 != 0))	
				{
					// Uses the M template size set earlier, because no later call resets it.
					doc.newPage();
					cb.addTemplate(pageAtt, 0, 0);
					cb.beginText();
					cb.setFontAndSize(bE, 12);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, this.LocationX("pat_club_ein"), this.LocationY("pat_club_ein"), 0);				
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), this.LocationX("pat_club_name"), this.LocationY("pat_club_name"), 0);
					cb.endText();
				}
				// For example, 8a = 1000, 8d = 200 and 8e = 700 give 100, which is printed as
				// "$100.00".
				double capGainMinus1994 = i1065.pm1_line8a - i1065.pm1_line8d - i1065.pm1_line8e;
				// Compared with exact floating equality, so any nonzero result, however small,
				// adds the page.
				if (capGainMinus1994 != 0)
				{
					// No template is drawn on this page, so it holds only the text lines stamped
					// below.
					doc.newPage();
					cb.beginText();
					// Uses the non-embedded Helvetica Bold at size 10 instead of the embedded font
					// used on every other page.
					cb.setFontAndSize(bf2, 10);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, this.LocationX("pam_club_ein"), this.LocationY("pam_club_ein"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), this.LocationX("pam_club_name"), this.LocationY("pam_club_name"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "2007 Form PA-20S-PA-65", this.LocationX("pam_line1"), this.LocationY("pam_line1"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Attachment to Schedule M", this.LocationX("pam_line2"), this.LocationY("pam_line2"), 0);
					// The "$0.00" format always shows two decimals, and a negative value prints
					// with a leading minus sign, for example "-$12.50".
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "The amount of Federal long-term capital gain (loss) reported on line 8, column a, " + i1065.pm1_line8a.ToString("$0.00") + ", includes ", this.LocationX("pam_line3"), this.LocationY("pam_line3"), 0);
					// The difference computed above is printed inside the sentence that continues
					// from the line before it.
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, capGainMinus1994.ToString("$0.00") + " of capital gain (loss) from sale of tax-exempt obligations which were originally issued", this.LocationX("pam_line4"), this.LocationY("pam_line4"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "before February 1, 1994. This exempt gain (loss) has been excluded from the amount of", this.LocationX("pam_line5"), this.LocationY("pam_line5"), 0);
					// The "$0.00" format is used again, this time for pm1_line8e.
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Pennsylvania gain or loss from sales reported on line 8, column e, " + i1065.pm1_line8e.ToString("$0.00") + ".", this.LocationX("pam_line6"), this.LocationY("pam_line6"), 0);
					cb.endText();
				}
			}

			// Closing the document finishes writing the PDF to os; nothing is written to os after
			// this point.
			doc.close();
				
			// The temp files are removed only after the document is closed, and the call is made
			// for both names.
			File.Delete(tmpPath);			
			File.Delete(tmpName);
		}

		#endregion
	}
}
