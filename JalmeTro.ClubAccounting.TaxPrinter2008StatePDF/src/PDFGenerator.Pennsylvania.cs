/*
 * Fills Pennsylvania partnership tax forms by stamping text onto pages imported from embedded PDF
 * templates and streams the finished PDF into the caller's output stream. Each page repeats the
 * same steps: import a template, draw it at a per-page shift, open a text block, add draft text if
 * requested, then place every value at the shift plus a named coordinate from the location table.
 * When a summary is given, the main return, its schedules and a six-per-page member list come
 * first. Per-member pages for each K-1 flagged for printing follow. Attachment pages come last,
 * added only when certain summary amounts are nonzero.
 */
using System;
using System.IO;
using System.Collections;
using com.lowagie.text;
using com.lowagie.text.pdf;
using JalmeTro.ClubAccounting;
using static JalmeTro.ClubAccounting.ReportTaxPrinter2008;

namespace JalmeTro.ClubAccounting.TaxPrinter2008StatePDF
{
	public partial class PDFGenerator
	{
		#region GeneratePA	- Generate State PDF Return



		/// <summary>
		/// Provided Pennsylvania summary and K-1 inform\ation from ClubManagerWS Server, generate PDF tax from based on PA template.
		/// This function assumes, all the valis is validated.
		/// </summary>
		/// <param name="i1065">PA Summary</param>
		/// <param name="K1s">Must be array of CK1_PA objects.</param>
		/// <param name="os">is output Stream.</param>
		public  void GeneratePA( ReportTaxPrinter2008.C1065PA i1065, ArrayList K1s, ref java.io.ByteArrayOutputStream os)
		{
			// Called before any LocationX/LocationY lookup, because every coordinate used below is
			// read from this "pa" location set by key. Calling those lookups first would read
			// whatever set was loaded before.
			LoadLocations("pa");

			// UseGridsForPA only chooses between two file names for the main template, the plain
			// one and the one with "_grid" appended. Both files must have the same page order,
			// because pages 1 to 10 of this reader are imported below by fixed index.
			PdfReader p65                       = new PdfReader(GetSByteFromResource(@"IRSForms.PA.pa20s65_scanband_final" + (UseGridsForPA ? "_grid" : "") +".pdf"));
			PdfReader p65_1                     = new PdfReader(GetSByteFromResource(@"IRSForms.PA.pa-20s-pa-65a-b.pdf"));
			PdfReader p65_2                     = new PdfReader(GetSByteFromResource(@"IRSForms.PA.pa-20s-pa-65m.pdf"));
			// The public preamble page and the attachment page come from their own single-page
			// templates. Only page 1 of each is imported.
			PdfReader p65_pd_public				= new PdfReader(GetSByteFromResource(@"IRSForms.PA.irs_pa.pdf"));
			PdfReader p65_attachments			= new PdfReader(GetSByteFromResource(@"IRSForms.PA.Attachments.pdf"));
 
			// The document starts with the size and rotation of page 1 of the main template. Later
			// schedules switch the size with setPageSize before their newPage.
			Document doc = new Document(p65.getPageSizeWithRotation(1));
			// The writer streams the document into os as pages are finished. os is passed by ref
			// but is never reassigned here, so the caller keeps the same stream object.
			PdfWriter writer = PdfWriter.getInstance(doc, os);

			// The document is opened before any page is imported or drawn. The direct content
			// below and each newPage call act on the open document.
			doc.open();
  
			// This one direct-content object is reused for every page. After each doc.newPage()
			// its drawing goes onto the new current page, so every page block below begins with
			// newPage and only then draws.
			PdfContentByte cb = writer.getDirectContent();
			// Imports are by page index, and the index order differs from the output order. Main
			// template pages 1–3 are the return pages, 4–7 are the schedule pages, 10 is the
			// member list, 8 is the resident K-1 and 9 is the nonresident K-1.
			PdfImportedPage page1   = writer.getImportedPage(p65, 1);
			PdfImportedPage page2   = writer.getImportedPage(p65, 2);
			PdfImportedPage page3   = writer.getImportedPage(p65, 3);
			PdfImportedPage page11  = writer.getImportedPage(p65_1, 1);
			PdfImportedPage sd1a    = writer.getImportedPage(p65, 4);
			PdfImportedPage sd2     = writer.getImportedPage(p65, 5);
			PdfImportedPage sd3     = writer.getImportedPage(p65, 6);
			PdfImportedPage sd4     = writer.getImportedPage(p65, 7);
			PdfImportedPage page21  = writer.getImportedPage(p65_2, 1);
			PdfImportedPage page22  = writer.getImportedPage(p65_2, 2);
			PdfImportedPage pd1_for = writer.getImportedPage(p65, 10);
			PdfImportedPage page_r  = writer.getImportedPage(p65, 8);
			PdfImportedPage page_nr = writer.getImportedPage(p65, 9);
			PdfImportedPage pd = writer.getImportedPage(p65_pd_public, 1);
			PdfImportedPage page_attach = writer.getImportedPage(p65_attachments, 1);
			
			// Of these three standard fonts, only the Helvetica-Bold one (bf3) is drawn with, on
			// the capital-gain attachment page at the end. Form fields use the OCR font created
			// below.
			BaseFont bf1 = BaseFont.createFont("Courier-Bold", BaseFont.CP1252, false);
			BaseFont bf2 = BaseFont.createFont("Courier", BaseFont.CP1252, false);		
			BaseFont bf3 = BaseFont.createFont("Helvetica-Bold", BaseFont.CP1252, false);		

			// The OCR font is read from an embedded resource as raw bytes. The code then writes it
			// to a temporary .TTF file so createFont can load it by path.
			byte[] arr = GetByteFromResource(@"OCRAEXT.TTF");

			// GetTempFileName itself creates an empty file. The font goes to a second path with
			// ".TTF" appended, so two files exist on disk, and both are deleted only after the
			// document is closed.
			String filename_tmp = System.IO.Path.GetTempFileName();
			String filename_ocr = filename_tmp + ".TTF";
			FileStream fs = System.IO.File.Create( filename_ocr);
			fs.Write(arr, 0, arr.Length);
			fs.Close();

			// IDENTITY_H with EMBEDDED puts the font data into the PDF. That is why the font file
			// is deleted only after doc.close(), when the embedded font is written out.
			BaseFont OCR = BaseFont.createFont( filename_ocr, BaseFont.IDENTITY_H, BaseFont.EMBEDDED);

			// Print Form PA-20S+PA-65
			float x1 = this.LocationX("p65_1_shift");
			// Each page has a "_shift" entry that moves the whole template and its text together.
			// A page can then be realigned by editing one location entry instead of every field.
			float y1 = this.LocationY("p65_1_shift");
			float x2 = this.LocationX("p65_2_shift");
			float y2 = this.LocationY("p65_2_shift");
			float x3 = this.LocationX("p65_3_shift");
			float y3 = this.LocationY("p65_3_shift");

			// For K-1 PD 1,2,3
			float xd1 = this.LocationX("pd1_shift");
			// Each of the four schedule pages drawn from main template pages 4–7 has its own
			// shift. The shift is used both as the template origin and as the base for that page's
			// field positions.
			float yd1 = this.LocationY("pd1_shift");
			float xd2 = this.LocationX("pd2_shift");
			float yd2 = this.LocationY("pd2_shift");
			float xd3 = this.LocationX("pd3_shift");
			float yd3 = this.LocationY("pd3_shift");
			float xd4 = this.LocationX("pd4_shift");
			float yd4 = this.LocationY("pd4_shift");

			// For Schedule D
			float xsd = this.LocationX("psd_shift");
			// This shift belongs to the member list page. It is adjusted and restored inside the
			// list loop so that it stays unchanged from one list entry to the next.
			float ysd = this.LocationY("psd_shift");

			// For Schedule NR
			float xnr = this.LocationX("pnr_shift");
			// The nonresident and resident K-1 shifts are kept apart because the two templates are
			// offset differently. Each branch of the per-member loop changes and then restores
			// only its own pair.
			float ynr = this.LocationY("pnr_shift");

			// For Schedule R
			float xr = this.LocationX("pr_shift");
			// The resident K-1 page uses this shift. Its text origin is moved by (-16, -37), while
			// the nonresident origin is moved by (-19, -37).
			float yr = this.LocationY("pr_shift");

			// With no summary, the return pages, schedules and member list are all skipped. The
			// per-member K-1 loop after this block still runs on K1s alone, and the attachment
			// block is skipped too.
			if (i1065 != null)
			{
				#region Page p65-1
			
				// The public preamble template is drawn with an identity matrix, so it sits at the
				// page origin with no scaling or shift. A second newPage then starts the first
				// return page.
				doc.newPage();

				// Page Preamble 
				cb.addTemplate(pd, 1f, 0, 0, 1, 0, 0);								
				doc.newPage();			

				// The template is drawn at the page shift. Text then uses the same shift less 18
				// and 45 points, so fields move with the form image whenever the shift changes.
				cb.addTemplate(page1, x1, y1);
				cb.beginText();

				// Draft text is drawn inside the open text block, before the OCR font is set. The
				// same check repeats on every form page but not on the two attachment pages at the
				// end.
				if (IsDraftPA) 
					ShowDraftText(ref cb);

				// Every value on the scanned form pages uses the 12-point OCR font.
				cb.setFontAndSize(OCR,  12f);
				// This is a worked position: with shift (5, 3) and p65_1_club_name at (100, 700),
				// the name lands at (5-18+100, 3-45+700) = (87, 658). These subtractions are never
				// undone because x1 and y1 are not used again after this page.
				x1 -= 18;
				y1 -= 45;

				// Text is upper-cased before printing, so "Main Street" appears as "MAIN STREET".
				// Any null field among these string properties would throw on ToUpper.
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(),		x1 + LocationX("p65_1_club_name"),		y1 + LocationY("p65_1_club_name"),		0);
				// After upper-casing, each '.' and '#' becomes a space. For example, "12 Main St.
				// #4" prints as "12 MAIN ST   4", with three spaces because the existing space
				// stays.
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_address.ToUpper().Replace('.', ' ').Replace('#', ' '),	x1 + LocationX("p65_1_club_address"),	y1 + LocationY("p65_1_club_address"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_city.ToUpper(),		x1 + LocationX("p65_1_club_city"),		y1 + LocationY("p65_1_club_city"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_state.ToUpper(),		x1 + LocationX("p65_1_club_state"),		y1 + LocationY("p65_1_club_state"),		0);
				// A ZIP longer than five characters is cut to its first five, so "191031234"
				// prints "19103". The length check keeps Substring from throwing on a shorter ZIP,
				// which prints unchanged.
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.club_zip.Length > 5? i1065.club_zip.Substring(0,5): i1065.club_zip),			x1 + LocationX("p65_1_club_zip"),		y1 + LocationY("p65_1_club_zip"),		0);
				// The two EIN parts are joined with no separator into one string. The string is
				// left-aligned at the first EIN position, which suits a form with a single boxed
				// EIN field.
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2,	x1 + LocationX("p65_1_club_ein1"),		y1 + LocationY("p65_1_club_ein1"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.pa_account,				x1 + LocationX("p65_1_pa_account"),	y1 + LocationY("p65_1_pa_account"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.naic_code,					x1 + LocationX("p65_1_naic_code"),		y1 + LocationY("p65_1_naic_code"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.start_date,				x1 + LocationX("p65_1_start_date"),	y1 + LocationY("p65_1_start_date"),	0);

				// Amounts use the "0" format, which rounds to a whole number with no thousands
				// separators or decimals. They are right-aligned so the last digit sits at the
				// field coordinate whatever the number's width.
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.line3.ToString("0"),		x1 + LocationX("p65_1_line3"),			y1 + LocationY("p65_1_line3"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.line4.ToString("0"),		x1 + LocationX("p65_1_line4"),			y1 + LocationY("p65_1_line4"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.line5b.ToString("0"),		x1 + LocationX("p65_1_line5b"),			y1 + LocationY("p65_1_line5b"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.line9.ToString("0"),		x1 + LocationX("p65_1_line9"),			y1 + LocationY("p65_1_line9"),				0);
				// These lines are filled with a literal "0" rather than a summary value, so each
				// of these boxes prints zero on every return.
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line1a"),			y1 + LocationY("p65_1_line1a"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line1b"),			y1 + LocationY("p65_1_line1b"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line1c"),			y1 + LocationY("p65_1_line1c"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line1d"),			y1 + LocationY("p65_1_line1d"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line1e"),			y1 + LocationY("p65_1_line1e"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line2a"),		y1 + LocationY("p65_1_line2a"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line2e"),		y1 + LocationY("p65_1_line2e"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line2b"),		y1 + LocationY("p65_1_line2b"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line2f"),		y1 + LocationY("p65_1_line2f"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line2c"),		y1 + LocationY("p65_1_line2c"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line2g"),		y1 + LocationY("p65_1_line2g"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line2d"),		y1 + LocationY("p65_1_line2d"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line2h"),		y1 + LocationY("p65_1_line2h"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line5a"),			y1 + LocationY("p65_1_line5a"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line6a"),			y1 + LocationY("p65_1_line6a"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line6b"),			y1 + LocationY("p65_1_line6b"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line7a"),			y1 + LocationY("p65_1_line7a"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line7b"),			y1 + LocationY("p65_1_line7b"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line8a"),			y1 + LocationY("p65_1_line8a"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",	x1 + LocationX("p65_1_line8b"),			y1 + LocationY("p65_1_line8b"),				0);

				// The tax-year dates are built as month-day plus the last two digits of "2008".
				// "0101" + "08" gives "010108" and "1231" + "08" gives "123108".
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0101"    + "2008".Substring(2),	x1 + LocationX("p65_1_fiscal_start_date"),			y1 + LocationY("p65_1_fiscal_start_date"),				0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "1231"    + "2008".Substring(2),	x1 + LocationX("p65_1_fiscal_end_date"),			y1 + LocationY("p65_1_fiscal_end_date"),				0);

				// Flags print as single letters in their boxes. The accounting method shows "C"
				// when c_cash is set and "A" otherwise. The other flags show "Y" or "N".
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.c_cash?"C":"A",			x1 + LocationX("p65_1_c_cash"),		y1 + LocationY("p65_1_c_cash"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.c_p65?"Y":"N",				x1 + LocationX("p65_1_c_p65"),		y1 + LocationY("p65_1_c_p65"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.c_pa20s?"Y":"N",			x1 + LocationX("p65_1_c_pa20s"),		y1 + LocationY("p65_1_c_pa20s"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.c_koz?"Y":"N",				x1 + LocationX("p65_1_c_koz"),		y1 + LocationY("p65_1_c_koz"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.c_initial?"Y":"N",			x1 + LocationX("p65_1_c_initial"),	y1 + LocationY("p65_1_c_initial"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.c_final?"Y":"N",			x1 + LocationX("p65_1_c_final"),		y1 + LocationY("p65_1_c_final"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.c_addresschange?"Y":"N",	x1 + LocationX("p65_1_c_addresschange"),	y1 + LocationY("p65_1_c_addresschange"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.c_amended?"Y":"N",			x1 + LocationX("p65_1_c_amended"),	y1 + LocationY("p65_1_c_amended"), 0);
				// Code change and extension always print "N" and the fiscal-year box always prints
				// "Y", whatever the summary holds.
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "N",								x1 + LocationX("p65_1_c_code_change"),		y1 + LocationY("p65_1_c_code_change"),		0);

				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "N",								x1 + LocationX("p65_1_c_extension_requested"),			y1 + LocationY("p65_1_c_extension_requested"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "Y",								x1 + LocationX("p65_1_c_fiscal_year"),			y1 + LocationY("p65_1_c_fiscal_year"),		0);

				cb.endText();
				#endregion

				#region Page p65-2
				// The second return page has its own shift, and its text origin drops 46 points
				// instead of 45. The EIN and name repeat at the top of this page.
				doc.newPage();

				cb.addTemplate(page2, x2, y2);
				cb.beginText();

				if (IsDraftPA) 
					ShowDraftText(ref cb);

				cb.setFontAndSize(OCR,  12f);
				x2 -= 18;
				y2 -= 46;

				// Header fields repeat on every page of the return, each at its own page-specific
				// location key.
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, x2 + LocationX("p65_2_club_ein1"),		y2 + LocationY("p65_2_club_ein1"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), x2 + LocationX("p65_2_club_name"),		y2 + LocationY("p65_2_club_name"), 0);
			
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.line10.ToString("0"), x2 + LocationX("p65_2_line10"), y2 + LocationY("p65_2_line10"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.line11.ToString("0"), x2 + LocationX("p65_2_line11"), y2 + LocationY("p65_2_line11"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.line12.ToString("0"), x2 + LocationX("p65_2_line12"), y2 + LocationY("p65_2_line12"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.line15.ToString("0"), x2 + LocationX("p65_2_line15"), y2 + LocationY("p65_2_line15"), 0);

				// Questions c2 to c12 print "Y" when true and "N" when false, each left-aligned in
				// its own answer box.
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.c2? "Y" : "N"),		x2 + LocationX("p65_2_c2"), y2 + LocationY("p65_2_c2"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.c3? "Y" : "N"),		x2 + LocationX("p65_2_c3"), y2 + LocationY("p65_2_c3"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.c4? "Y" : "N"),		x2 + LocationX("p65_2_c4"), y2 + LocationY("p65_2_c4"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.c5? "Y" : "N"),		x2 + LocationX("p65_2_c5"), y2 + LocationY("p65_2_c5"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.c6? "Y" : "N"),		x2 + LocationX("p65_2_c6"), y2 + LocationY("p65_2_c6"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.c7? "Y" : "N"),		x2 + LocationX("p65_2_c7"), y2 + LocationY("p65_2_c7"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.c8? "Y" : "N"),		x2 + LocationX("p65_2_c8"), y2 + LocationY("p65_2_c8"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.c9? "Y" : "N"),		x2 + LocationX("p65_2_c9"), y2 + LocationY("p65_2_c9"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.c10?"Y" : "N"),		x2 + LocationX("p65_2_c10"), y2 + LocationY("p65_2_c10"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.c11?"Y" : "N"),		x2 + LocationX("p65_2_c11"), y2 + LocationY("p65_2_c11"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.c12?"Y" : "N"),		x2 + LocationX("p65_2_c12"), y2 + LocationY("p65_2_c12"),	0);

				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",x2 + LocationX("p65_2_line13a"), y2 + LocationY("p65_2_line13a"),0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",x2 + LocationX("p65_2_line13b"), y2 + LocationY("p65_2_line13b"),0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",x2 + LocationX("p65_2_line14a"), y2 + LocationY("p65_2_line14a"),0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",x2 + LocationX("p65_2_line14b"), y2 + LocationY("p65_2_line14b"),0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",x2 + LocationX("p65_2_line14c"), y2 + LocationY("p65_2_line14c"),0);

				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",x2 + LocationX("p65_2_line16"), y2 + LocationY("p65_2_line16"),0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",x2 + LocationX("p65_2_line17"), y2 + LocationY("p65_2_line17"),0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",x2 + LocationX("p65_2_line18"), y2 + LocationY("p65_2_line18"),0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",x2 + LocationX("p65_2_line19"), y2 + LocationY("p65_2_line19"),0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",x2 + LocationX("p65_2_line20"), y2 + LocationY("p65_2_line20"),0);
				cb.endText();
				#endregion

				#region Page p65-3
				// The third return page follows the same shift-then-offset pattern, dropping 45
				// points.
				doc.newPage();

				cb.addTemplate(page3, x3, y3);
				cb.beginText();

				if (IsDraftPA) 
					ShowDraftText(ref cb);

				cb.setFontAndSize(OCR,  12f);
				x3 -= 18;
				y3 -= 45;

				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2,	x3 + LocationX("p65_3_club_ein1"),		y3 + LocationY("p65_3_club_ein1"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(),		x3 + LocationX("p65_3_club_name"),		y3 + LocationY("p65_3_club_name"),	0);

				// Both column groups on this page (the "aaa" and "aep" keys) print literal zeros
				// for every line shown.
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", x3 + LocationX("p65_3_line1aaa"), y3 + LocationY("p65_3_line1aaa"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", x3 + LocationX("p65_3_line2aaa"), y3 + LocationY("p65_3_line2aaa"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", x3 + LocationX("p65_3_line3aaa"), y3 + LocationY("p65_3_line3aaa"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", x3 + LocationX("p65_3_line4aaa"), y3 + LocationY("p65_3_line4aaa"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", x3 + LocationX("p65_3_line5aaa"), y3 + LocationY("p65_3_line5aaa"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", x3 + LocationX("p65_3_line6aaa"), y3 + LocationY("p65_3_line6aaa"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", x3 + LocationX("p65_3_line7aaa"), y3 + LocationY("p65_3_line7aaa"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", x3 + LocationX("p65_3_line8aaa"), y3 + LocationY("p65_3_line8aaa"), 0);

				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", x3 + LocationX("p65_3_line1aep"), y3 + LocationY("p65_3_line1aep"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", x3 + LocationX("p65_3_line3aep"), y3 + LocationY("p65_3_line3aep"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", x3 + LocationX("p65_3_line5aep"), y3 + LocationY("p65_3_line5aep"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", x3 + LocationX("p65_3_line6aep"), y3 + LocationY("p65_3_line6aep"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", x3 + LocationX("p65_3_line7aep"), y3 + LocationY("p65_3_line7aep"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", x3 + LocationX("p65_3_line8aep"), y3 + LocationY("p65_3_line8aep"), 0);

				// The discussion answer always prints "N".
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "N", x3 + LocationX("p65_3_c_discuss"), y3 + LocationY("p65_3_c_discuss"), 0);

				cb.endText();
				#endregion

				#region Page p65-1.1
				// The page size must be set before newPage, because setPageSize only takes effect
				// on the next page started. This page uses the size of the separate schedule
				// template.
				doc.setPageSize(p65_1.getPageSizeWithRotation(1));
				doc.newPage();
				// This template is drawn at the origin with no shift, and its fields use absolute
				// location keys with no offset arithmetic. The EIN is printed in two separate
				// parts here.
				cb.addTemplate(page11, 0, 0);
				cb.beginText();

				if (IsDraftPA) 
					ShowDraftText(ref cb);

				cb.setFontAndSize(OCR,  12f);

				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_ein1,			LocationX("pa_club_ein1"),		LocationY("pa_club_ein1"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_ein2,			LocationX("pa_club_ein2"),		LocationY("pa_club_ein2"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(),			LocationX("pa_club_name"),		LocationY("pa_club_name"),		0);
				
				// Two sections are filled from the pa_* and pb_* summary values. Each section
				// prints its whole-number amounts and two message strings, which are printed as
				// given with no upper-casing.
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pa_line1.ToString("0"),		LocationX("pa_line1"),			LocationY("pa_line1"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pa_line3.ToString("0"),		LocationX("pa_line3"),			LocationY("pa_line3"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pa_line4.ToString("0"),		LocationX("pa_line4"),			LocationY("pa_line4"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pa_line6.ToString("0"),		LocationX("pa_line6"),		LocationY("pa_line6"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pa_line7.ToString("0"),		LocationX("pa_line7"),		LocationY("pa_line7"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pa_line8.ToString("0"),		LocationX("pa_line8"),		LocationY("pa_line8"),			0);

				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.pa_us_interest_message,							LocationX("pa_us_interest_message"),		LocationY("pa_us_interest_message"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.pa_pa_interest_message,							LocationX("pa_pa_interest_message"),		LocationY("pa_pa_interest_message"),		0);

				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pb_line1.ToString("0"),		LocationX("pb_line1"),			LocationY("pb_line1"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pb_line3.ToString("0"),		LocationX("pb_line3"),			LocationY("pb_line3"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pb_line4.ToString("0"),		LocationX("pb_line4"),			LocationY("pb_line4"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pb_line6.ToString("0"),		LocationX("pb_line6"),		LocationY("pb_line6"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pb_line7.ToString("0"),		LocationX("pb_line7"),		LocationY("pb_line7"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pb_line8.ToString("0"),		LocationX("pb_line8"),		LocationY("pb_line8"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pb_line9.ToString("0"),		LocationX("pb_line9"),		LocationY("pb_line9"),			0);

				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.pb_us_dividend_message,								LocationX("pb_us_dividend_message"),		LocationY("pb_us_dividend_message"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.pb_pa_dividend_message,							LocationX("pb_pa_dividend_message"),		LocationY("pb_pa_dividend_message"),		0);

				cb.endText();
				#endregion
		
				#region Page p65-1.2
				// The size switches back to that of main template page 4 before the next four
				// schedule pages. Those pages come from the main template again.
				doc.setPageSize(p65.getPageSizeWithRotation(4));
				doc.newPage();

				// The text origin for this schedule is offset by (-18, -42) from its shift. The
				// blank indicator always prints "N", and the amended box mirrors the return's
				// c_amended flag.
				cb.addTemplate(sd1a, xd1, yd1);
				cb.beginText();

				if (IsDraftPA) 
					ShowDraftText(ref cb);

				cb.setFontAndSize(OCR,  12f);
				xd1 -= 18;
				yd1 -= 42;

				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2,	xd1 + LocationX("pd1_club_ein1"),		yd1 + LocationY("pd1_club_ein1"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(),		xd1 + LocationX("pd1_club_name"),		yd1 + LocationY("pd1_club_name"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "N",		xd1 + LocationX("pd1_is_blank"),		yd1 + LocationY("pd1_is_blank"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.c_amended?"Y":"N"),		xd1 + LocationX("pd1_is_amended"),		yd1 + LocationY("pd1_is_amended"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pd1_line3.ToString("0"), xd1 + LocationX("pd1_line3"), yd1 + LocationY("pd1_line3"), 0);

				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pd1_line4.ToString("0"),			xd1 + LocationX("pd1_line4"),		yd1 + LocationY("pd1_line4"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pd1_line7.ToString("0"),			xd1 + LocationX("pd1_line7"),		yd1 + LocationY("pd1_line7"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pd1_line8.ToString("0"),			xd1 + LocationX("pd1_line8"),		yd1 + LocationY("pd1_line8"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pd1_line10.ToString("0"),			xd1 + LocationX("pd1_line10"),	yd1 + LocationY("pd1_line10"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pd1_line12.ToString("0"),			xd1 + LocationX("pd1_line12"),	yd1 + LocationY("pd1_line12"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pd1_line14.ToString("0"),			xd1 + LocationX("pd1_line14"),	yd1 + LocationY("pd1_line14"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pd1_line16.ToString("0"),			xd1 + LocationX("pd1_line16"),	yd1 + LocationY("pd1_line16"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pd1_line17.ToString("0"),			xd1 + LocationX("pd1_line17"),	yd1 + LocationY("pd1_line17"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pd1_line18.ToString("0"),			xd1 + LocationX("pd1_line18"),	yd1 + LocationY("pd1_line18"),	0);

				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",			xd1 + LocationX("pd1_line1"),		yd1 + LocationY("pd1_line1"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",			xd1 + LocationX("pd1_line2"),		yd1 + LocationY("pd1_line2"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",			xd1 + LocationX("pd1_line5"),		yd1 + LocationY("pd1_line5"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",			xd1 + LocationX("pd1_line6"),		yd1 + LocationY("pd1_line6"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",			xd1 + LocationX("pd1_line9"),		yd1 + LocationY("pd1_line9"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",			xd1 + LocationX("pd1_line11"),	yd1 + LocationY("pd1_line11"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",			xd1 + LocationX("pd1_line13"),	yd1 + LocationY("pd1_line13"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",			xd1 + LocationX("pd1_line15"),	yd1 + LocationY("pd1_line15"),	0);

				cb.endText();
				#endregion

				#region Page p65-1.3
				// This schedule page carries only the header, the amended flag and its own blank
				// flag (pd2_c_blank). Its text origin drops 37 points.
				doc.newPage();
				cb.addTemplate(sd2, xd2, yd2);
				cb.beginText();

				if (IsDraftPA) 
					ShowDraftText(ref cb);

				cb.setFontAndSize(OCR,  12f);
				xd2 -= 18;
				yd2 -= 37;

				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2,	xd2 + LocationX("pd2_club_ein1"),		yd2 + LocationY("pd2_club_ein1"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(),		xd2 + LocationX("pd2_club_name"),		yd2 + LocationY("pd2_club_name"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.c_amended?"Y":"N"),		xd2 + LocationX("pd2_is_amended"),		yd2 + LocationY("pd2_is_amended"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.pd2_c_blank?"Y":"N"),	xd2 + LocationX("pd2_c_blank"),	yd2 + LocationY("pd2_c_blank"),	0);

				cb.endText();
				#endregion

				#region Page p65-1.4
				// This page's blank flag comes from pd3_c_blank, and its text origin drops 39
				// points.
				doc.newPage();
				cb.addTemplate(sd3, xd3, yd3);
				cb.beginText();

				if (IsDraftPA) 
					ShowDraftText(ref cb);

				cb.setFontAndSize(OCR,  12f);
				xd3 -= 18;
				yd3 -= 39;

				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2,	xd3 + LocationX("pd3_club_ein1"),		yd3 + LocationY("pd3_club_ein1"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(),		xd3 + LocationX("pd3_club_name"),		yd3 + LocationY("pd3_club_name"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.c_amended?"Y":"N"),		xd3 + LocationX("pd3_is_amended"),		yd3 + LocationY("pd3_is_amended"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.pd3_c_blank?"Y":"N"),	xd3 + LocationX("pd3_c_blank"),	yd3 + LocationY("pd3_c_blank"),	0);

				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xd3 + LocationX("pd3_line1"), yd3 + LocationY("pd3_line1"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xd3 + LocationX("pd3_line2"), yd3 + LocationY("pd3_line2"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xd3 + LocationX("pd3_line3"), yd3 + LocationY("pd3_line3"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xd3 + LocationX("pd3_line4"), yd3 + LocationY("pd3_line4"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xd3 + LocationX("pd3_line5"), yd3 + LocationY("pd3_line5"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xd3 + LocationX("pd3_line6"), yd3 + LocationY("pd3_line6"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xd3 + LocationX("pd3_line7"), yd3 + LocationY("pd3_line7"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xd3 + LocationX("pd3_line8"), yd3 + LocationY("pd3_line8"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xd3 + LocationX("pd3_line9"), yd3 + LocationY("pd3_line9"), 0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xd3 + LocationX("pd3_line10"),yd3 + LocationY("pd3_line10"),0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",xd3 + LocationX("pd3_line11"),yd3 + LocationY("pd3_line11"),0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",xd3 + LocationX("pd3_line12"),yd3 + LocationY("pd3_line12"),0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",xd3 + LocationX("pd3_line13"),yd3 + LocationY("pd3_line13"),0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",xd3 + LocationX("pd3_line14"),yd3 + LocationY("pd3_line14"),0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",xd3 + LocationX("pd3_line15"),yd3 + LocationY("pd3_line15"),0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",xd3 + LocationX("pd3_line16"),yd3 + LocationY("pd3_line16"),0);

				cb.endText();
				#endregion

				#region Page p65-1.6
				// This schedule page has the same layout as the pd2 page but uses the pd4 keys and
				// flag. Its text origin also drops 39 points.
				doc.newPage();
				cb.addTemplate(sd4, xd4, yd4);
				cb.beginText();

				if (IsDraftPA) 
					ShowDraftText(ref cb);

				cb.setFontAndSize(OCR,  12f);
				xd4 -= 18;
				yd4 -= 39;

				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2,	xd4 + LocationX("pd4_club_ein1"),		yd4 + LocationY("pd4_club_ein1"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(),		xd4 + LocationX("pd4_club_name"),		yd4 + LocationY("pd4_club_name"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.c_amended?"Y":"N"),		xd4 + LocationX("pd4_is_amended"),		yd4 + LocationY("pd4_is_amended"),	0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (i1065.pd4_c_blank?"Y":"N"),	xd4 + LocationX("pd4_c_blank"),	yd4 + LocationY("pd4_c_blank"),	0);
		
				cb.endText();
				#endregion

				#region Page p65-2
				// The size now switches to the second separate schedule template. No later code
				// calls setPageSize, so every page after this one, including the member list and
				// K-1 pages, keeps this size.
				doc.setPageSize(p65_2.getPageSizeWithRotation(1));
				doc.newPage();
				cb.addTemplate(page21, 0, 0);
				cb.beginText();
				if (IsDraftPA) 
					ShowDraftText(ref cb);
				cb.setFontAndSize(OCR,  12f);

				// Like the earlier separate schedule, this page is drawn unshifted at absolute
				// coordinates with the EIN split in two.
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_ein1,LocationX("pm1_club_ein1"),		LocationY("pm1_club_ein1"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_ein2,LocationX("pm1_club_ein2"),		LocationY("pm1_club_ein2"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(),				LocationX("pm1_club_name"),		LocationY("pm1_club_name"),		0);
				// These pm1 values are also used at the end. pm1_line8a, 8d and 8e decide whether
				// the capital-gain attachment page is added.
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pm1_line4a.ToString("0"),	LocationX("pm1_line4a"),			LocationY("pm1_line4a"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pm1_line4c.ToString("0"),LocationX("pm1_line4c"),			LocationY("pm1_line4c"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pm1_line5a.ToString("0"),					LocationX("pm1_line5a"),			LocationY("pm1_line5a"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pm1_line5d.ToString("0"),	LocationX("pm1_line5d"),			LocationY("pm1_line5d"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pm1_line7a.ToString("0"),					LocationX("pm1_line7a"),			LocationY("pm1_line7a"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pm1_line7e.ToString("0"),	LocationX("pm1_line7e"),			LocationY("pm1_line7e"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pm1_line8a.ToString("0"),					LocationX("pm1_line8a"),			LocationY("pm1_line8a"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pm1_line8d.ToString("0"),	LocationX("pm1_line8d"),			LocationY("pm1_line8d"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pm1_line8e.ToString("0"),	LocationX("pm1_line8e"),			LocationY("pm1_line8e"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pm1_line11a.ToString("0"),				LocationX("pm1_line11a"),			LocationY("pm1_line11a"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pm1_line11c.ToString("0"),	LocationX("pm1_line11c"),			LocationY("pm1_line11c"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pm1_line12a.ToString("0"),				LocationX("pm1_line12a"),			LocationY("pm1_line12a"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pm1_line12c.ToString("0"),	LocationX("pm1_line12c"),			LocationY("pm1_line12c"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pm1_line12d.ToString("0"),	LocationX("pm1_line12d"),			LocationY("pm1_line12d"),			0);
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.pm1_line12e.ToString("0"),	LocationX("pm1_line12e"),			LocationY("pm1_line12e"),			0);
				cb.endText();
				#endregion

				#region Page p65-2.2
				// The second page of this schedule prints only the EIN parts and the club name.
				doc.newPage();
				cb.addTemplate(page22, 0, 0);
				cb.beginText();
				if (IsDraftPA) 
					ShowDraftText(ref cb);
				cb.setFontAndSize(OCR,  12f);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_ein1,LocationX("pm2_club_ein1"),		LocationY("pm2_club_ein1"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_ein2,LocationX("pm2_club_ein2"),		LocationY("pm2_club_ein2"),		0);
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(),				LocationX("pm2_club_name"),		LocationY("pm2_club_name"),		0);
				cb.endText();
				#endregion

				#region Show K-1 PA
				// The counter i numbers every entry in K1s, including entries whose print flag is
				// false, so all members appear in this list.
				int i = 0;
				// foreach casts each element to CK1_PA. A null K1s throws, and an element of any
				// other type throws InvalidCastException.
				foreach(CK1_PA k1pa  in K1s)
				{
					// row_rel is i mod 6, the row slot on the current list page. For i = 7,
					// Math.Floor(7/6f) is 1, so row_rel = 7 - 6 = 1, the second row.
					int row_rel = i - (int)Math.Floor(i / 6f)* 6;

                    // A new list page starts at entries 0, 6, 12 and so on. The template and
                    // header are drawn only then, and later entries on that page add only their
                    // row text.
                    if (row_rel == 0)
                    {
                        doc.newPage();

                        cb.addTemplate(pd1_for, xsd, ysd);
                        cb.beginText();

                        if (IsDraftPA) 
							ShowDraftText(ref cb);

                        cb.setFontAndSize(OCR, 12f);
                        // The header uses the same (-18, -32) text offset as the rows. The offset
                        // is undone right after, so the shift stays unchanged for the row code
                        // that follows.
                        xsd -= 18;
                        ysd -= 32;

                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2, xsd + LocationX("psd_club_ein1"), ysd + LocationY("psd_club_ein1"), 0);
                        cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(), xsd + LocationX("psd_club_name"), ysd + LocationY("psd_club_name"), 0);
                        xsd += 18;
                        ysd += 32;
                        cb.endText();
                    }

					// yd is minus the step, and each row is moved by yd times row_rel. With a step
					// of 20 the rows sit 0, -20, -40, down to -100 points from the first row.
					float yd = -LocationY("psd_step");
					cb.beginText();
					cb.setFontAndSize(OCR,  12f);
					// A new text block is opened for each row, because the header block above was
					// closed, or no block was opened when row_rel is not zero.
					xsd -= 18;
					ysd -= 32;

					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.res_code,		xsd + LocationX("psd_res_code"),		ysd + LocationY("psd_res_code")		+ yd * row_rel,	0);
					// The three SSN parts are joined with no separators.
					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.ssn1 + k1pa.ssn2 + k1pa.ssn3,xsd + LocationX("psd_ssn"),ysd + LocationY("psd_ssn") + yd * row_rel,		0);
					// The ownership value is prefixed with "000" and right-aligned. With d3 = "25"
					// it prints "00025".
					cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "000" + k1pa.d3 ,		xsd + LocationX("psd_ownership"),		ysd + LocationY("psd_ownership")		+ yd * row_rel,	0);
					// The member name prints first name, a space, then last name, all upper-cased,
					// in one field.
					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.first_name.ToUpper() + " " + k1pa.last_name.ToUpper()	, xsd + LocationX("psd_name"),ysd + LocationY("psd_name") + yd * row_rel,	0);
					// The address, city, state and ZIP are joined with spaces into one field. Only
					// the street part has '.' and '#' replaced, and the ZIP is not cut here.
					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.address.ToUpper().Replace('.', ' ').Replace('#', ' ') + " " + k1pa.city.ToUpper() + " " + k1pa.state.ToUpper() + " " + k1pa.zip		,xsd + LocationX("psd_address"),ysd + LocationY("psd_address")+ yd * row_rel,0);

					// Restoring the offset here keeps xsd and ysd equal to the original shift at
					// the start of every iteration. Without it, each entry would drift another 18
					// and 32 points.
					xsd += 18;
					ysd += 32;

					cb.endText();

					// i only increases, so the pagination in row_rel counts every entry in K1s.
					i++;
				}

				#endregion

			}
			// Show K-1 PD1, PD2, PD3 forms			
			foreach(CK1_PA k1pa  in K1s)
			{
				// Only K-1 records with print set get an individual page. The loop runs even when
				// the summary is null.
				if (k1pa.print)
				{
					doc.newPage();
				
					// An exact, case-sensitive match on "NR" picks the nonresident template (main
					// template page 9). Any other res_code, including "nr" or null, gets the
					// resident template (page 8).
					if(k1pa.res_code == "NR" )
						cb.addTemplate(page_nr, xnr, ynr);
					else
						cb.addTemplate(page_r, xr, yr);

					cb.beginText();

					if (IsDraftPA) 
						ShowDraftText(ref cb);

					cb.setFontAndSize(OCR,  12f);

					// The two branches print similar fields at keys with different prefixes
					// ("pnr_" and "pr_"). Each branch changes and restores only its own shift
					// pair.
					if(k1pa.res_code == "NR" )
					{
						// The nonresident text origin sits 19 left and 37 down from its shift, and
						// the offset is undone at the end of the branch.
						xnr -= 19;
						ynr -= 37;

						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.ssn1 + k1pa.ssn2 + k1pa.ssn3,		xnr + LocationX("pnr_ssn"),				ynr  + LocationY("pnr_ssn"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.last_name.ToUpper(),	xnr + LocationX("pnr_last_name"),		ynr + LocationY("pnr_last_name"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.first_name.ToUpper(),	xnr + LocationX("pnr_first_name"),	ynr + LocationY("pnr_first_name"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.address.ToUpper().Replace('.', ' ').Replace('#', ' '),	xnr + LocationX("pnr_address"),			ynr + LocationY("pnr_address"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.city.ToUpper(),			xnr + LocationX("pnr_city"),				ynr + LocationY("pnr_city"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.state.ToUpper(),				xnr + LocationX("pnr_state"),			ynr + LocationY("pnr_state"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (k1pa.zip.Length > 5? k1pa.zip.Substring(0,5) : k1pa.zip),					xnr + LocationX("pnr_zip"),				ynr + LocationY("pnr_zip"),	0);

						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (k1pa.c_final?"Y":"N"),		xnr + LocationX("pnr_c_final"),	ynr + LocationY("pnr_c_final"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (k1pa.c_amended?"Y":"N"),		xnr + LocationX("pnr_c_amended"),	ynr + LocationY("pnr_c_amended"),	0);
						// The individual box prints "1" when set and a space otherwise, rather
						// than Y or N.
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (k1pa.c_individual?"1":" "),				xnr + LocationX("pnr_c_individual"),				ynr + LocationY("pnr_c_individual"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (k1pa.c_general?"Y":"N"),			xnr + LocationX("pnr_c_general"),		ynr + LocationY("pnr_c_general"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (k1pa.c_limited?"Y":"N"),			xnr + LocationX("pnr_c_limited"),		ynr + LocationY("pnr_c_limited"),	0);
						// The entity code prints "P" for a partnership, else "L" for an LLC, else
						// a space. When both flags are set, partnership takes precedence.
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (k1pa.c_partnership ? "P" : k1pa.c_llc ? "L" : " "),		xnr + LocationX("pnr_c_entity"),	ynr + LocationY("pnr_c_entity"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "Y",		xnr + LocationX("pnr_c_fiscal"),	ynr + LocationY("pnr_c_fiscal"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "N",		xnr + LocationX("pnr_c_liquid"),	ynr + LocationY("pnr_c_liquid"),	0);
						
						// The tax-year start and end are fixed strings here, not built from parts
						// like the dates on the first return page.
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "010108",xnr + LocationX("pnr_fiscal_year_start"),	ynr + LocationY("pnr_fiscal_year_start"), 0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "123108", xnr + LocationX("pnr_fiscal_year_end"),		ynr + LocationY("pnr_fiscal_year_end"),	0);

						// The d fields are strings and print right-aligned as given, with no
						// formatting.
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, (k1pa.d1), xnr + LocationX("pnr_d4"),			ynr + LocationY("pnr_d4"), 0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, (k1pa.d1), xnr + LocationX("pnr_d5"),			ynr + LocationY("pnr_d5"), 0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, (k1pa.d1), xnr + LocationX("pnr_d1"),			ynr + LocationY("pnr_d1"), 0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, (k1pa.d2), xnr + LocationX("pnr_d2"),			ynr + LocationY("pnr_d2"), 0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, (k1pa.d3), xnr + LocationX("pnr_d3"),			ynr + LocationY("pnr_d3"), 0);

						// The partnership's own name, city, state, ZIP, EIN and account come from
						// the K-1 record itself, not from the summary, so this page can be printed
						// without one.
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.club_name.ToUpper(),	xnr + LocationX("pnr_club_name"),		ynr + LocationY("pnr_club_name"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.club_city.ToUpper(),			xnr + LocationX("pnr_club_city"),		ynr + LocationY("pnr_club_city"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.club_state.ToUpper(),			xnr + LocationX("pnr_club_state"),		ynr + LocationY("pnr_club_state"),	0);
						// In this branch only, a ZIP of five characters or fewer is also
						// upper-cased. A longer one is cut to five characters as elsewhere.
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (k1pa.club_zip.Length > 5? k1pa.club_zip.Substring(0,5) : k1pa.club_zip.ToUpper()),			xnr + LocationX("pnr_club_zip"),			ynr + LocationY("pnr_club_zip"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.club_ein1 + k1pa.club_ein2,					xnr + LocationX("pnr_club_ein"),		ynr + LocationY("pnr_club_ein"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.club_account,					xnr + LocationX("pnr_club_account"),		ynr + LocationY("pnr_club_account"),	0);

						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, k1pa.line8.ToString("0"),		xnr + LocationX("pnr_line8"),			ynr + LocationY("pnr_line8"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",		xnr + LocationX("pnr_line1"),			ynr + LocationY("pnr_line1"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",		xnr + LocationX("pnr_line2"),			ynr + LocationY("pnr_line2"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",		xnr + LocationX("pnr_line3"),			ynr + LocationY("pnr_line3"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",		xnr + LocationX("pnr_line4"),			ynr + LocationY("pnr_line4"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",		xnr + LocationX("pnr_line5"),			ynr + LocationY("pnr_line5"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",		xnr + LocationX("pnr_line6"),			ynr + LocationY("pnr_line6"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",		xnr + LocationX("pnr_line7"),			ynr + LocationY("pnr_line7"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",		xnr + LocationX("pnr_line9"),			ynr + LocationY("pnr_line9"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",		xnr + LocationX("pnr_line10"),		ynr + LocationY("pnr_line10"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",		xnr + LocationX("pnr_line11"),		ynr + LocationY("pnr_line11"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",		xnr + LocationX("pnr_line12"),		ynr + LocationY("pnr_line12"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",		xnr + LocationX("pnr_line13"),		ynr + LocationY("pnr_line13"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",		xnr + LocationX("pnr_line14"),		ynr + LocationY("pnr_line14"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",		xnr + LocationX("pnr_line15"),		ynr + LocationY("pnr_line15"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",		xnr + LocationX("pnr_line16"),		ynr + LocationY("pnr_line16"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",		xnr + LocationX("pnr_line17"),		ynr + LocationY("pnr_line17"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0",		xnr + LocationX("pnr_line18"),		ynr + LocationY("pnr_line18"),	0);

						// Restoring the nonresident shift keeps the next nonresident K-1 page
						// aligned the same way as this one.
						xnr += 19;
						ynr += 37;
					}
					else
					{
						// The resident text origin is offset by (-16, -37), and the offset is
						// undone at the end of the branch.
						xr -= 16;
						yr -= 37;
					
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.ssn1 + k1pa.ssn2 + k1pa.ssn3,		xr + LocationX("pr_ssn"),				yr  + LocationY("pr_ssn"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.last_name.ToUpper(),	xr + LocationX("pr_last_name"),		yr + LocationY("pr_last_name"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.first_name.ToUpper(),	xr + LocationX("pr_first_name"),	yr + LocationY("pr_first_name"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.address.ToUpper().Replace('.', ' ').Replace('#', ' '),	xr + LocationX("pr_address"),			yr + LocationY("pr_address"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.city.ToUpper(),			xr + LocationX("pr_city"),				yr + LocationY("pr_city"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.state.ToUpper(),				xr + LocationX("pr_state"),			yr + LocationY("pr_state"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (k1pa.zip.Length > 5? k1pa.zip.Substring(0,5) : k1pa.zip),					xr + LocationX("pr_zip"),				yr + LocationY("pr_zip"),	0);

						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (k1pa.c_final?"Y":"N"),		xr + LocationX("pr_c_final"),	yr + LocationY("pr_c_final"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (k1pa.c_amended?"Y":"N"),		xr + LocationX("pr_c_amended"),	yr + LocationY("pr_c_amended"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (k1pa.c_individual?"1":" "),				xr + LocationX("pr_c_individual"),				yr + LocationY("pr_c_individual"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (k1pa.c_general?"Y":"N"),			xr + LocationX("pr_c_general"),		yr + LocationY("pr_c_general"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (k1pa.c_limited?"Y":"N"),			xr + LocationX("pr_c_limited"),		yr + LocationY("pr_c_limited"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, ( k1pa.c_partnership ? "P" : k1pa.c_llc ? "L" : " "),		xr + LocationX("pr_c_entity"),	yr + LocationY("pr_c_entity"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "Y",		xr + LocationX("pr_c_fiscal"),	yr + LocationY("pr_c_fiscal"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "N",		xr + LocationX("pr_c_liquid"),	yr + LocationY("pr_c_liquid"),	0);
						
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "010108",xr + LocationX("pr_fiscal_year_start"),	yr + LocationY("pr_fiscal_year_start"), 0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "123108", xr + LocationX("pr_fiscal_year_end"),		yr + LocationY("pr_fiscal_year_end"),	0);

						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, (k1pa.d1), xr + LocationX("pr_d4"),			yr + LocationY("pr_d4"), 0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, (k1pa.d1), xr + LocationX("pr_d5"),			yr + LocationY("pr_d5"), 0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, (k1pa.d1), xr + LocationX("pr_d1"),			yr + LocationY("pr_d1"), 0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, (k1pa.d2), xr + LocationX("pr_d2"),			yr + LocationY("pr_d2"), 0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, (k1pa.d3), xr + LocationX("pr_d3"),			yr + LocationY("pr_d3"), 0);

						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.club_name.ToUpper(),	xr + LocationX("pr_club_name"),		yr + LocationY("pr_club_name"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.club_city.ToUpper(),			xr + LocationX("pr_club_city"),		yr + LocationY("pr_club_city"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.club_state.ToUpper(),			xr + LocationX("pr_club_state"),		yr + LocationY("pr_club_state"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, (k1pa.club_zip.Length > 5? k1pa.club_zip.Substring(0,5) : k1pa.club_zip),					xr + LocationX("pr_club_zip"),			yr + LocationY("pr_club_zip"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.club_ein1 + k1pa.club_ein2,					xr + LocationX("pr_club_ein"),		yr + LocationY("pr_club_ein"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_LEFT, k1pa.club_account,					xr + LocationX("pr_club_account"),		yr + LocationY("pr_club_account"),	0);

						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, k1pa.line2.ToString("0"),		xr + LocationX("pr_line2"),			yr + LocationY("pr_line2"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, k1pa.line3.ToString("0"),		xr + LocationX("pr_line3"),			yr + LocationY("pr_line3"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, k1pa.line4.ToString("0"),		xr + LocationX("pr_line4"),			yr + LocationY("pr_line4"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, k1pa.line10.ToString("0"),	xr + LocationX("pr_line10"),			yr + LocationY("pr_line10"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, k1pa.line16.ToString("0"),		xr + LocationX("pr_line16"),			yr + LocationY("pr_line16"),	0);

						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xr + LocationX("pr_line1"),		yr + LocationY("pr_line1"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xr + LocationX("pr_line5"),		yr + LocationY("pr_line5"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xr + LocationX("pr_line6"),		yr + LocationY("pr_line6"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xr + LocationX("pr_line7"),		yr + LocationY("pr_line7"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xr + LocationX("pr_line8"),		yr + LocationY("pr_line8"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xr + LocationX("pr_line9"),		yr + LocationY("pr_line9"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xr + LocationX("pr_line11"),		yr + LocationY("pr_line11"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xr + LocationX("pr_line12"),		yr + LocationY("pr_line12"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xr + LocationX("pr_line13"),		yr + LocationY("pr_line13"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xr + LocationX("pr_line14"),		yr + LocationY("pr_line14"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xr + LocationX("pr_line15"),		yr + LocationY("pr_line15"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xr + LocationX("pr_line17"),		yr + LocationY("pr_line17"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xr + LocationX("pr_line18"),		yr + LocationY("pr_line18"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xr + LocationX("pr_line19"),		yr + LocationY("pr_line19"),	0);
						cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, "0", xr + LocationX("pr_line20"),		yr + LocationY("pr_line20"),	0);
					
						xr += 16;
						yr += 37;
					}

					// A single endText closes the block for whichever branch ran, so both branches
					// must stay inside the same beginText and endText pair.
					cb.endText();
				}
			}

			// Show public PD1.
			if (i1065 != null)
			{
				// The attachment template page is added when any one of pa_line4, pa_line7,
				// pb_line4 or pb_line8 is nonzero. It carries only the EIN and club name.
				if (i1065.pa_line4 != 0 || i1065.pa_line7 != 0 || i1065.pb_line4 != 0 || i1065.pb_line8 != 0 )
				{
					doc.newPage();
					cb.addTemplate(page_attach, 0, 0);
					cb.beginText();			
					
					cb.setFontAndSize(OCR,  12f);

					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2,LocationX("pat_club_ein"),		LocationY("pat_club_ein"), 0);
					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(),	LocationX("pat_club_name"),		LocationY("pat_club_name"), 0);
		
					cb.endText();
				}

				double v1 = i1065.pm1_line8a - i1065.pm1_line8d - i1065.pm1_line8e;

				if ( v1 != 0)
				{
					// No template is drawn here. The page is blank except for text placed by
					// location keys, in 10-point Helvetica-Bold rather than the OCR font.
					doc.newPage();
					cb.beginText();			
					
					cb.setFontAndSize(bf3,  10f);

					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_ein1 + i1065.club_ein2,LocationX("pam_club_ein"),		LocationY("pam_club_ein"), 0);
					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_name.ToUpper(),	LocationX("pam_club_name"),		LocationY("pam_club_name"), 0);

					// The explanation is split over fixed lines, each at its own location key,
					// because showTextAligned does not wrap text.
					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "2008 Form PA-20S-PA-65",												LocationX("pam_line1"),		LocationY("pam_line1"), 0);
					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "Attachment to Schedule M",												LocationX("pam_line2"),		LocationY("pam_line2"), 0);
					// Amounts here use the "$0.00" format, so 1000 prints "$1000.00" and a
					// negative value prints with a leading minus sign, as in "-$100.00".
					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "The amount of Federal long-term capital gain (loss) reported on line 8, column a, " + i1065.pm1_line8a.ToString("$0.00") + ", includes ", LocationX("pam_line3"),		LocationY("pam_line3"), 0);

					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, v1.ToString("$0.00") + " of capital gain (loss) from sale of tax-exempt obligations which were originally issued",LocationX("pam_line4"),			LocationY("pam_line4"), 0);

					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "before February 1, 1994. This exempt gain (loss) has been excluded from the amount of",LocationX("pam_line5"),			LocationY("pam_line5"), 0);
					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "Pennsylvania gain or loss from sales reported on line 8, column e, " + i1065.pm1_line8e.ToString("$0.00") + ".",LocationX("pam_line6"),			LocationY("pam_line6"), 0);
					cb.endText();
				}
			}

			
			// Closing the document writes the last page and the embedded font into os. This is the
			// point at which the caller's stream holds a complete PDF.
			doc.close();
			// Both temporary files, the font copy and the empty file made by GetTempFileName, are
			// deleted after the close, once the embedded font has been written out.
			File.Delete( filename_ocr);
			File.Delete( filename_tmp);
		}
	}
	#endregion
}
