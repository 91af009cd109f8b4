/*
 * Builds the Massachusetts partnership return as one PDF and gathers Colorado partner data for a
 * later render step. The bool-flag GenerateMA decides which member K-1s to print, loads the form
 * and K-1 data from ReportTaxPrinter2011, and hands them to the second GenerateMA overload. That
 * overload stamps text and check marks onto pages imported from embedded PDF templates. Each item
 * is placed at coordinates looked up by key after LoadLocations("ma"), and the finished PDF is
 * written into the caller's stream. GenerateCO reads every member id for the club from the
 * Colorado K-1 table, adds each one as a partner to the form data and passes the result to
 * GenerateCO(i106CO, ref os).
 */
using System;
using System.Data;
using com.lowagie.text.pdf;
using com.lowagie.text;
using java.io;
using System.Collections;
using JalmeTro.ClubAccounting;

namespace JalmeTro.ClubAccounting.TaxPrinter2011StatePDF
{
	public partial class PDFGenerator
	{
		#region MA
		/// <summary>
		/// Turns the two flags into data for the rendering overload. This method changes the
		/// caller's members list: it fills an empty list from the database when K-1s are wanted,
		/// and it clears the list when they are not. Each element must be a boxed int, because the
		/// foreach unboxes every entry. When GenerateF3 is false, iF3 stays null, and the overload
		/// prints no form pages.
		/// </summary>
		public void GenerateMA(bool GenerateF3, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os)
		{
			// A fresh report object is built from the club field on every call, so all form and
			// K-1 data below reflects the club's current state.
			ReportTaxPrinter2011 report = new ReportTaxPrinter2011(club);

			// A null here is the overload's signal to skip the ten form pages and both appendix
			// pages.
			ReportTaxPrinter2011.CF3MA iF3 = GenerateF3 ? report.getF3_MA() : null;

			if (GenerateK1s)
			{
				// An empty list means "all members". Every member row stored for this club in the
				// Massachusetts K-1 table is loaded instead, in the order the reader returns them,
				// since the query has no ORDER BY.
				if (members.Count == 0)
				{
					// The table name is built from the database prefix, and the club id is bound
					// as the @club parameter rather than concatenated into the SQL.
					IDbCommand select = club.DB.Cmd("select tma2_member  " +
						" from " + club.DB.Prefix + "ICA_TAX11_MA_K1  " +
						" where tma2_club = @club");
					club.DB.Param(select, "@club", club.ID);
					using (IDataReader r = select.ExecuteReader())
					{
						while (r.Read())
						{
							// An unboxing cast, so the column must come back as Int32 or the cast
							// throws InvalidCastException.
							members.Add((int)r["tma2_member"]);
						}
					}
				}
			}
			else
			{
				// With K-1s turned off, the list is emptied so the loop below builds nothing; the
				// caller sees its own list cleared.
				members.Clear();
			}


			// One K-1 object is built per list entry, in list order, so a member id listed twice
			// yields two identical sets of K-1 pages.
			ArrayList iK1s = new ArrayList();
			ReportTaxPrinter2011.CK1_MA iMK1;
			foreach (int member in members)
			{
				iMK1 = report.getK1_MA(member);
				iK1s.Add(iMK1);
			}

			// The rendering overload writes everything into os; this method produces no output of
			// its own.
			GenerateMA(iF3, iK1s, ref os);

			return;
		}

		/// <summary>
		/// Writes the PDF in a fixed order: the Massachusetts cover page, then the ten form pages
		/// and optional appendices when iF3 is not null, then three pages for each K-1 in K1s. The
		/// stream reference is not reassigned. The document is closed at the end, so os holds a
		/// complete PDF when this returns.
		/// </summary>
		public void GenerateMA(ReportTaxPrinter2011.CF3MA iF3, ArrayList K1s, ref ByteArrayOutputStream os)
		{
			// UseGridsForMA swaps in the grid variants of the form and K-1 templates; the cover
			// and appendix templates have one version each.
			PdfReader eformReader = new PdfReader(GetSByteFromResource(
				UseGridsForMA ? "IRSForms.MA.e_form3_grids.pdf" : "IRSForms.MA.e_form3.pdf"));

			PdfReader ek1Reader = new PdfReader(GetSByteFromResource(
				UseGridsForMA ? "IRSForms.MA.e_k1_grids.pdf" : "IRSForms.MA.e_k1.pdf"));

			PdfReader mareader = new PdfReader(GetSByteFromResource("IRSForms.MA.irs_ma.pdf"));

			PdfReader appAReader = new PdfReader(GetSByteFromResource("IRSForms.MA.app_A.pdf"));

			PdfReader appBReader = new PdfReader(GetSByteFromResource("IRSForms.MA.app_B.pdf"));

			// The size of form page 1 becomes the page size for the whole document, including the
			// cover, appendix and K-1 pages.
			Document doc = new Document(eformReader.getPageSizeWithRotation(1)); ;

			// The writer binds the document to os. All later text and marks go through
			// directContent, which draws on top of whatever imported page is placed first.
			PdfWriter writer = PdfWriter.getInstance(doc, os);
			doc.open();
			PdfContentByte directContent = writer.getDirectContent();
			// In iText a page size set after open applies to pages started by later newPage calls,
			// so every page keeps the form page 1 size.
			doc.setPageSize(eformReader.getPageSizeWithRotation(1));

			// Imported pages are reusable templates: each one is stored once in the output, and
			// every K-1 iteration below references the same three imported K-1 pages.
			PdfImportedPage eform_page1 = writer.getImportedPage(eformReader, 1);
			PdfImportedPage eform_page2 = writer.getImportedPage(eformReader, 2);
			PdfImportedPage eform_page3 = writer.getImportedPage(eformReader, 3);
			PdfImportedPage eform_page4 = writer.getImportedPage(eformReader, 4);
			PdfImportedPage eform_page5 = writer.getImportedPage(eformReader, 5);
			PdfImportedPage eform_page6 = writer.getImportedPage(eformReader, 6);
			PdfImportedPage eform_page7 = writer.getImportedPage(eformReader, 7);
			PdfImportedPage eform_page8 = writer.getImportedPage(eformReader, 8);
			PdfImportedPage eform_page9 = writer.getImportedPage(eformReader, 9);
			PdfImportedPage eform_page10 = writer.getImportedPage(eformReader, 10);

			PdfImportedPage ek1_page1 = writer.getImportedPage(ek1Reader, 1);
			PdfImportedPage ek1_page2 = writer.getImportedPage(ek1Reader, 2);
			PdfImportedPage ek1_page3 = writer.getImportedPage(ek1Reader, 3);

			PdfImportedPage marep_page1 = writer.getImportedPage(mareader, 1);

			PdfImportedPage pageAppA = writer.getImportedPage(appAReader, 1);

			PdfImportedPage pageAppB = writer.getImportedPage(appBReader, 1);

			string fontCourierBold = "Courier-Bold";
			string fontCourier = "Courier";
			string fontHelveticaBold = "Helvetica-Bold";

			// Standard Type 1 fonts with Windows-1252 encoding, not embedded (the false argument).
			// Characters outside that code page cannot be shown.
			BaseFont bfCourierBold = BaseFont.createFont(fontCourierBold, BaseFont.CP1252, false);
			BaseFont bfCourier = BaseFont.createFont(fontCourier, BaseFont.CP1252, false);
			BaseFont bfHelveticaBold = BaseFont.createFont(fontHelveticaBold, BaseFont.CP1252, false);


			// The cover page is always the first page, whatever iF3 and K1s hold. This also means
			// the document always has at least one page when it is closed.
			doc.newPage();
			// The identity matrix (1,0,0,1) with offset 0,0 places the imported page unscaled at
			// the page origin; every template below is placed the same way.
			directContent.addTemplate(marep_page1, 1, 0, 0, 1, 0, 0);
			

			// The location set must be loaded before the first LocationX/LocationY call. Every key
			// used below ("p1_…", "k1p1_…", and so on) is resolved from the "ma" set.
			LoadLocations("ma");

			if (iF3 != null)
			{
				doc.newPage();
				directContent.addTemplate(eform_page1, 1, 0, 0, 1, 0, 0);

				// Text drawn between beginText and endText uses the font set just below; each page
				// repeats the font setup because it opens a new text block.
				directContent.beginText();

				// When the draft flag is set, draft text is added to every form and K-1 page, but
				// not to the cover or appendix pages.
				if (IsDraftMA)
					ShowDraftText(ref directContent);

				directContent.setFontAndSize(bfHelveticaBold, 12);
				// "2011".Substring(2) yields "11", so the string is "MA11" followed by a fixed
				// suffix. Each page uses a different suffix, so the text changes from page to
				// page.
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2011".Substring(2) + "00711248", LocationX("p1_bar_code_text"), LocationY("p1_bar_code_text"), 0);
				// The timestamp uses the server's current culture for the short date and time
				// formats, so its layout depends on locale and it differs between runs.
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, DateTime.Now.ToShortDateString() + "  " + DateTime.Now.ToShortTimeString(), LocationX("p1_date_time"), LocationY("p1_date_time"), 0);
				// MMddyyyy gives eight digits with no separators; for example, 31 December 2011
				// prints as 12312011.
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.StartDate.ToString("MMddyyyy"), LocationX("p1_start_date"), LocationY("p1_start_date"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.EndDate.ToString("MMddyyyy"), LocationX("p1_end_date"), LocationY("p1_end_date"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_name, LocationX("p1_club_name"), LocationY("p1_club_name"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p1_club_ein"), LocationY("p1_club_ein"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_address, LocationX("p1_club_address"), LocationY("p1_club_address"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_city, LocationX("p1_club_city"), LocationY("p1_club_city"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_state, LocationX("p1_club_state"), LocationY("p1_club_state"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_zip, LocationX("p1_club_zip"), LocationY("p1_club_zip"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_date, LocationX("p1_club_date"), LocationY("p1_club_date"), 0);
				// Right-aligned, so the amount ends at the location's x coordinate and its digits
				// line up regardless of length.
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.gross_income, true), LocationX("p1_gross_income"), LocationY("p1_gross_income"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, "Investment Club", LocationX("p1_investment_club"), LocationY("p1_investment_club"), 0);
				// Fixed values: "1" and "000000" go into two separate slots, whatever the club
				// data holds.
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, "1", LocationX("p1_percentage_1"), LocationY("p1_percentage_1"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, "000000", LocationX("p1_percentage_2"), LocationY("p1_percentage_2"), 0);

				// Concatenating with "" turns the partner count into a string for showTextAligned.
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.num_of_partners + "", LocationX("p1_num_of_partners"), LocationY("p1_num_of_partners"), 0);

				directContent.endText();

				// Each true flag draws a cross at its own box; false flags leave the box blank.
				if (iF3.c1_1) setCross(directContent, LocationX("p1_c1_1"), LocationY("p1_c1_1"));
				if (iF3.c1_2) setCross(directContent, LocationX("p1_c1_2"), LocationY("p1_c1_2"));
				if (iF3.c1_3) setCross(directContent, LocationX("p1_c1_3"), LocationY("p1_c1_3"));
				if (iF3.c1_4) setCross(directContent, LocationX("p1_c1_4"), LocationY("p1_c1_4"));
				if (iF3.c1_5) setCross(directContent, LocationX("p1_c1_5"), LocationY("p1_c1_5"));
				if (iF3.c1_6) setCross(directContent, LocationX("p1_c1_6"), LocationY("p1_c1_6"));
				if (iF3.c1_7) setCross(directContent, LocationX("p1_c1_7"), LocationY("p1_c1_7"));
				if (iF3.c1_8) setCross(directContent, LocationX("p1_c1_8"), LocationY("p1_c1_8"));
				if (iF3.c1_9) setCross(directContent, LocationX("p1_c1_9"), LocationY("p1_c1_9"));
				if (iF3.c1_10) setCross(directContent, LocationX("p1_c1_10"), LocationY("p1_c1_10"));
				if (iF3.c1_12) setCross(directContent, LocationX("p1_c1_12"), LocationY("p1_c1_12"));

				// The partnership box is crossed unconditionally.
				setCross(directContent, LocationX("p1_c_partnership"), LocationY("p1_c_partnership"));

				doc.newPage();
				directContent.addTemplate(eform_page2, 1, 0, 0, 1, 0, 0);

				directContent.beginText();

				if (IsDraftMA)
					ShowDraftText(ref directContent);

				directContent.setFontAndSize(bfHelveticaBold, 12);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2011".Substring(2) + "00721248", LocationX("p2_bar_code_text"), LocationY("p2_bar_code_text"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, DateTime.Now.ToShortDateString() + "  " + DateTime.Now.ToShortTimeString(), LocationX("p2_date_time"), LocationY("p2_date_time"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p2_club_ein"), LocationY("p2_club_ein"), 0);

				// Exactly one of the yes and no boxes is crossed, chosen by the audit flag.
				if (iF3.audit)
				{
					setCross(directContent, LocationX("p2_c_audit_yes"), LocationY("p2_c_audit_yes"));
				}
				else
				{
					setCross(directContent, LocationX("p2_c_audit_no"), LocationY("p2_c_audit_no"));
				}

				directContent.endText();

				doc.newPage();
				directContent.addTemplate(eform_page3, 1, 0, 0, 1, 0, 0);

				directContent.beginText();

				if (IsDraftMA)
					ShowDraftText(ref directContent);

				directContent.setFontAndSize(bfHelveticaBold, 12);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2011".Substring(2) + "00731248", LocationX("p3_bar_code_text"), LocationY("p3_bar_code_text"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, DateTime.Now.ToShortDateString() + "  " + DateTime.Now.ToShortTimeString(), LocationX("p3_date_time"), LocationY("p3_date_time"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p3_club_ein"), LocationY("p3_club_ein"), 0);

				// Page 3 amounts are passed through chopCents with false, unlike the gross income
				// on page 1, which uses true.
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f15, false), LocationX("p3_f15"), LocationY("p3_f15"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f16, false), LocationX("p3_f16"), LocationY("p3_f16"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f17, false), LocationX("p3_f17"), LocationY("p3_f17"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f18, false), LocationX("p3_f18"), LocationY("p3_f18"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f19, false), LocationX("p3_f19"), LocationY("p3_f19"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f22, false), LocationX("p3_f22"), LocationY("p3_f22"), 0);
				// The minus sign is added only when the negative flag is set and the amount string
				// is non-empty, so an empty field never prints a lone "-". For example, c23_neg
				// true and f23 "1500" print "-" followed by chopCents of "1500".
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, (iF3.c23_neg && iF3.f23.Length > 0 ? "-" : "") + chopCents(iF3.f23, false), LocationX("p3_f23"), LocationY("p3_f23"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, (iF3.c26_neg && iF3.f26.Length > 0 ? "-" : "") + chopCents(iF3.f26, false), LocationX("p3_f26"), LocationY("p3_f26"), 0);

				directContent.endText();

				doc.newPage();
				directContent.addTemplate(eform_page4, 1, 0, 0, 1, 0, 0);

				directContent.beginText();

				if (IsDraftMA)
					ShowDraftText(ref directContent);

				directContent.setFontAndSize(bfHelveticaBold, 12);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2011".Substring(2) + "00741248", LocationX("p4_bar_code_text"), LocationY("p4_bar_code_text"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, DateTime.Now.ToShortDateString() + "  " + DateTime.Now.ToShortTimeString(), LocationX("p4_date_time"), LocationY("p4_date_time"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p4_club_ein"), LocationY("p4_club_ein"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_name, LocationX("p4_club_name"), LocationY("p4_club_name"), 0);

				directContent.endText();

				doc.newPage();
				directContent.addTemplate(eform_page5, 1, 0, 0, 1, 0, 0);

				directContent.beginText();

				if (IsDraftMA)
					ShowDraftText(ref directContent);

				directContent.setFontAndSize(bfHelveticaBold, 12);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2011".Substring(2) + "00751248", LocationX("p5_bar_code_text"), LocationY("p5_bar_code_text"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, DateTime.Now.ToShortDateString() + "  " + DateTime.Now.ToShortTimeString(), LocationX("p5_date_time"), LocationY("p5_date_time"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p5_club_ein"), LocationY("p5_club_ein"), 0);

				// The cancelled-debt box is crossed on every run.
				setCross(directContent, LocationX("p5_cancelled_debt"), LocationY("p5_cancelled_debt"));

				directContent.endText();

				doc.newPage();
				directContent.addTemplate(eform_page6, 1, 0, 0, 1, 0, 0);

				directContent.beginText();

				if (IsDraftMA)
					ShowDraftText(ref directContent);

				directContent.setFontAndSize(bfHelveticaBold, 12);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2011".Substring(2) + "US711248", LocationX("p6_bar_code_text"), LocationY("p6_bar_code_text"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, DateTime.Now.ToShortDateString() + "  " + DateTime.Now.ToShortTimeString(), LocationX("p6_date_time"), LocationY("p6_date_time"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p6_club_ein"), LocationY("p6_club_ein"), 0);

				directContent.endText();

				doc.newPage();
				directContent.addTemplate(eform_page7, 1, 0, 0, 1, 0, 0);

				directContent.beginText();

				if (IsDraftMA)
					ShowDraftText(ref directContent);

				directContent.setFontAndSize(bfHelveticaBold, 12);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2011".Substring(2) + "US721248", LocationX("p7_bar_code_text"), LocationY("p7_bar_code_text"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, DateTime.Now.ToShortDateString() + "  " + DateTime.Now.ToShortTimeString(), LocationX("p7_date_time"), LocationY("p7_date_time"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p7_club_ein"), LocationY("p7_club_ein"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_name, LocationX("p7_club_name"), LocationY("p7_club_name"), 0);

				// type 2, 3 and 4 select the limited, LLC and LLP boxes. Any other value,
				// including 0 and 1, falls through to the general box, so exactly one box is
				// crossed.
				if (iF3.type == 2) setCross(directContent, LocationX("p7_limited"), LocationY("p7_limited"));
				else if (iF3.type == 3) setCross(directContent, LocationX("p7_llc"), LocationY("p7_llc"));
				else if (iF3.type == 4) setCross(directContent, LocationX("p7_llp"), LocationY("p7_llp"));
				else setCross(directContent, LocationX("p7_general"), LocationY("p7_general"));

				// Questions 32 through 37 are always answered "no".
				setCross(directContent, LocationX("p7_c32_no"), LocationY("p7_c32_no"));
				setCross(directContent, LocationX("p7_c33_no"), LocationY("p7_c33_no"));
				setCross(directContent, LocationX("p7_c34_no"), LocationY("p7_c34_no"));
				setCross(directContent, LocationX("p7_c35_no"), LocationY("p7_c35_no"));
				setCross(directContent, LocationX("p7_c36_no"), LocationY("p7_c36_no"));
				setCross(directContent, LocationX("p7_c37_no"), LocationY("p7_c37_no"));

				// The fed_ values are printed exactly as the report supplies them, without
				// chopCents.
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_42, LocationX("p7_f42"), LocationY("p7_f42"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_43a, LocationX("p7_f43a"), LocationY("p7_f43a"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_43b, LocationX("p7_f43b"), LocationY("p7_f43b"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_45, LocationX("p7_f45"), LocationY("p7_f45"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_46a, LocationX("p7_f46a"), LocationY("p7_f46a"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_48, LocationX("p7_f48"), LocationY("p7_f48"), 0);

				directContent.endText();

				doc.newPage();
				directContent.addTemplate(eform_page8, 1, 0, 0, 1, 0, 0);

				directContent.beginText();

				if (IsDraftMA)
					ShowDraftText(ref directContent);

				directContent.setFontAndSize(bfHelveticaBold, 12);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2011".Substring(2) + "US731248", LocationX("p8_bar_code_text"), LocationY("p8_bar_code_text"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, DateTime.Now.ToShortDateString() + "  " + DateTime.Now.ToShortTimeString(), LocationX("p8_date_time"), LocationY("p8_date_time"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p8_club_ein"), LocationY("p8_club_ein"), 0);

				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_50d, LocationX("p8_f50d"), LocationY("p8_f50d"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_51c, LocationX("p8_f51c"), LocationY("p8_f51c"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_52a, LocationX("p8_f52a"), LocationY("p8_f52a"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_52b, LocationX("p8_f52b"), LocationY("p8_f52b"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_53a, LocationX("p8_f53a"), LocationY("p8_f53a"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_53b, LocationX("p8_f53b"), LocationY("p8_f53b"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_54, LocationX("p8_f54"), LocationY("p8_f54"), 0);
				// The fed_54 amount is repeated into either the 55b or the 55a slot, using the
				// same type 2/3/4 split as the page 7 entity boxes.
				if (iF3.type == 2 || iF3.type == 3 || iF3.type == 4)
					directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_54, LocationX("p8_f55b_2"), LocationY("p8_f55b_2"), 0);
				else directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.fed_54, LocationX("p8_f55a_2"), LocationY("p8_f55a_2"), 0);

				directContent.endText();

				doc.newPage();
				directContent.addTemplate(eform_page9, 1, 0, 0, 1, 0, 0);

				directContent.beginText();

				if (IsDraftMA)
					ShowDraftText(ref directContent);

				directContent.setFontAndSize(bfHelveticaBold, 12);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2011".Substring(2) + "US741248", LocationX("p9_bar_code_text"), LocationY("p9_bar_code_text"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, DateTime.Now.ToShortDateString() + "  " + DateTime.Now.ToShortTimeString(), LocationX("p9_date_time"), LocationY("p9_date_time"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p9_club_ein"), LocationY("p9_club_ein"), 0);

				directContent.endText();

				doc.newPage();
				directContent.addTemplate(eform_page10, 1, 0, 0, 1, 0, 0);

				directContent.beginText();

				if (IsDraftMA)
					ShowDraftText(ref directContent);

				directContent.setFontAndSize(bfHelveticaBold, 12);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2011".Substring(2) + "US751248", LocationX("p10_bar_code_text"), LocationY("p10_bar_code_text"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, DateTime.Now.ToShortDateString() + "  " + DateTime.Now.ToShortTimeString(), LocationX("p10_date_time"), LocationY("p10_date_time"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, LocationX("p10_club_ein"), LocationY("p10_club_ein"), 0);

				directContent.endText();

				// The appendix A page is added only when f17 is non-empty, and appendix B below
				// only when f18 is non-empty. Both stamp name and EIN at fixed coordinates (x 120
				// and 400, y 697) in 9-point type instead of using the location table.
				if (iF3.f17.Length > 0)
				{
					doc.newPage();
					directContent.addTemplate(pageAppA, 1, 0, 0, 1, 0, 0);

					directContent.beginText();

					directContent.setFontAndSize(bfHelveticaBold, 9);
					directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_name, 120, 697, 0);
					directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, 400, 697, 0);

					directContent.endText();
				}

				if (iF3.f18.Length > 0)
				{
					doc.newPage();
					directContent.addTemplate(pageAppB, 1, 0, 0, 1, 0, 0);

					directContent.beginText();

					directContent.setFontAndSize(bfHelveticaBold, 9);
					directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_name, 120, 697, 0);
					directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, 400, 697, 0);

					directContent.endText();
				}
			}

			// Every K-1 gets the same three template pages in turn. The foreach casts each
			// element, so K1s must hold only CK1_MA objects. An empty list adds no pages.
			foreach (ReportTaxPrinter2011.CK1_MA iMK1 in K1s)
			{
				doc.newPage();
				directContent.addTemplate(ek1_page1, 1, 0, 0, 1, 0, 0);

				directContent.beginText();

				if (IsDraftMA)
					ShowDraftText(ref directContent);

				directContent.setFontAndSize(bfHelveticaBold, 12);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2011".Substring(2) + "3K111248", LocationX("k1p1_bar_code_text"), LocationY("k1p1_bar_code_text"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, DateTime.Now.ToShortDateString() + "  " + DateTime.Now.ToShortTimeString(), LocationX("k1p1_date_time"), LocationY("k1p1_date_time"), 0);
				// Same MMddyyyy layout as the form's start and end dates.
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.StartDate.ToString("MMddyyyy"), LocationX("k1p1_start_date"), LocationY("k1p1_start_date"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.EndDate.ToString("MMddyyyy"), LocationX("k1p1_end_date"), LocationY("k1p1_end_date"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.name, LocationX("k1p1_name"), LocationY("k1p1_name"), 0);
				// The SSN is printed through CUtils.formatSSN on all three K-1 pages, so any
				// change to that formatting shows up on each page.
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(iMK1.ssn), LocationX("k1p1_ssn"), LocationY("k1p1_ssn"), 0);
				// Addresses longer than 25 characters are cut to their first 25; a 30-character
				// address loses its last 5 characters, and shorter ones print whole.
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.address.Length <= 25 ? iMK1.address : iMK1.address.Substring(0, 25), LocationX("k1p1_address"), LocationY("k1p1_address"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.city, LocationX("k1p1_city"), LocationY("k1p1_city"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.state, LocationX("k1p1_state"), LocationY("k1p1_state"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.zip, LocationX("k1p1_zip"), LocationY("k1p1_zip"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.club_name, LocationX("k1p1_club_name"), LocationY("k1p1_club_name"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.club_ein, LocationX("k1p1_club_ein"), LocationY("k1p1_club_ein"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.club_address, LocationX("k1p1_club_address"), LocationY("k1p1_club_address"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.club_city, LocationX("k1p1_club_city"), LocationY("k1p1_club_city"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.club_state, LocationX("k1p1_club_state"), LocationY("k1p1_club_state"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.club_zip, LocationX("k1p1_club_zip"), LocationY("k1p1_club_zip"), 0);

				directContent.endText();

				// Only boxes 1 through 4 are drawn for a K-1, each only when its flag is true.
				if (iMK1.c1_1) setCross(directContent, LocationX("k1p1_c1_1"), LocationY("k1p1_c1_1"));
				if (iMK1.c1_2) setCross(directContent, LocationX("k1p1_c1_2"), LocationY("k1p1_c1_2"));
				if (iMK1.c1_3) setCross(directContent, LocationX("k1p1_c1_3"), LocationY("k1p1_c1_3"));
				if (iMK1.c1_4) setCross(directContent, LocationX("k1p1_c1_4"), LocationY("k1p1_c1_4"));

				doc.newPage();
				directContent.addTemplate(ek1_page2, 1, 0, 0, 1, 0, 0);

				directContent.beginText();

				if (IsDraftMA)
					ShowDraftText(ref directContent);

				directContent.setFontAndSize(bfHelveticaBold, 12);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2011".Substring(2) + "3K121248", LocationX("k1p2_bar_code_text"), LocationY("k1p2_bar_code_text"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, DateTime.Now.ToShortDateString() + "  " + DateTime.Now.ToShortTimeString(), LocationX("k1p2_date_time"), LocationY("k1p2_date_time"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(iMK1.ssn), LocationX("k1p2_ssn"), LocationY("k1p2_ssn"), 0);

				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iMK1.f8, LocationX("k1p1_f8"), LocationY("k1p1_f8"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iMK1.f9, LocationX("k1p1_f9"), LocationY("k1p1_f9"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iMK1.f10, LocationX("k1p1_f10"), LocationY("k1p1_f10"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iMK1.f11, LocationX("k1p1_f11"), LocationY("k1p1_f11"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iMK1.f14, LocationX("k1p2_f14"), LocationY("k1p2_f14"), 0);
				// Here the minus sign depends only on the c flag; the amount string is not checked
				// for emptiness as it is on form page 3.
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, (iMK1.c15 ? "-" : "") + iMK1.f15, LocationX("k1p2_f15"), LocationY("k1p2_f15"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, (iMK1.c18 ? "-" : "") + iMK1.f18, LocationX("k1p2_f18"), LocationY("k1p2_f18"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, (iMK1.c25 ? "-" : "") + iMK1.f25, LocationX("k1p2_f25"), LocationY("k1p2_f25"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, (iMK1.c26 ? "-" : "") + iMK1.f26, LocationX("k1p2_f26"), LocationY("k1p2_f26"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, (iMK1.c27 ? "-" : "") + iMK1.f27, LocationX("k1p2_f27"), LocationY("k1p2_f27"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iMK1.f28, LocationX("k1p2_f28"), LocationY("k1p2_f28"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iMK1.f29, LocationX("k1p2_f29"), LocationY("k1p2_f29"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, (iMK1.c30 ? "-" : "") + iMK1.f30, LocationX("k1p2_f30"), LocationY("k1p2_f30"), 0);

				directContent.endText();

				doc.newPage();
				directContent.addTemplate(ek1_page3, 1, 0, 0, 1, 0, 0);

				directContent.beginText();

				if (IsDraftMA)
					ShowDraftText(ref directContent);

				directContent.setFontAndSize(bfHelveticaBold, 12);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA" + "2011".Substring(2) + "3K131248", LocationX("k1p3_bar_code_text"), LocationY("k1p3_bar_code_text"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, DateTime.Now.ToShortDateString() + "  " + DateTime.Now.ToShortTimeString(), LocationX("k1p3_date_time"), LocationY("k1p3_date_time"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(iMK1.ssn), LocationX("k1p3_ssn"), LocationY("k1p3_ssn"), 0);

				// Within each row, the _1 and _3 values are right-aligned and the _2 and _4 values
				// are left-aligned at their own location keys.
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iMK1.f31_1, LocationX("k1p2_f31_1"), LocationY("k1p2_f31_1"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.f31_2, LocationX("k1p2_f31_2"), LocationY("k1p2_f31_2"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iMK1.f31_3, LocationX("k1p2_f31_3"), LocationY("k1p2_f31_3"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.f31_4, LocationX("k1p2_f31_4"), LocationY("k1p2_f31_4"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iMK1.f32_1, LocationX("k1p2_f32_1"), LocationY("k1p2_f32_1"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.f32_2, LocationX("k1p2_f32_2"), LocationY("k1p2_f32_2"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iMK1.f32_3, LocationX("k1p2_f32_3"), LocationY("k1p2_f32_3"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.f32_4, LocationX("k1p2_f32_4"), LocationY("k1p2_f32_4"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iMK1.f33_1, LocationX("k1p2_f33_1"), LocationY("k1p2_f33_1"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.f33_2, LocationX("k1p2_f33_2"), LocationY("k1p2_f33_2"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_RIGHT, iMK1.f33_3, LocationX("k1p2_f33_3"), LocationY("k1p2_f33_3"), 0);
				directContent.showTextAligned(PdfContentByte.ALIGN_LEFT, iMK1.f33_4, LocationX("k1p2_f33_4"), LocationY("k1p2_f33_4"), 0);
				directContent.endText();
		}
			

			// Closing the document finishes the PDF and writes the remaining bytes into os.
			// Nothing more can be added after this call.
			doc.close();

		}

		#endregion MA

		/// <summary>
		/// Unlike the Massachusetts path, there is no member list or form flag: every Colorado K-1
		/// row stored for the club is always included.
		/// </summary>
		public void GenerateCO(ref ByteArrayOutputStream os)
		{
			ReportTaxPrinter2011 report = new ReportTaxPrinter2011(club);


			// The form data object is created first so that each partner record below can be
			// attached to it.
			ReportTaxPrinter2011.C106CO i106CO = report.get106_CO();

			// Same pattern as the Massachusetts query: the table name is built from the prefix,
			// and the club id is bound as a parameter.
			IDbCommand select = club.DB.Cmd("select tco2_member  " +
				" from " + club.DB.Prefix + "ICA_TAX11_CO_K1  " +
				" where tco2_club = @club");
			club.DB.Param(select, "@club", club.ID);

			ArrayList members = new ArrayList();
			using (IDataReader r = select.ExecuteReader())
			{
				while (r.Read())
				{
					// Unboxing cast, so the column must be Int32. The ids are collected first and
					// the reader is disposed before any report calls run.
					members.Add((int)r["tco2_member"]);
				}
			}

			ReportTaxPrinter2011.C106record_CO iK1;
			// Partners are added in the order the reader returned the ids, since the query has no
			// ORDER BY.
			foreach (int member in members)
			{
				iK1 = report.get106record_CO(member);
				// Each member's name, both address lines, SSN, percentage and member id are copied
				// into the form's partner list.
				i106CO.addPartner(iK1.name, iK1.address1, iK1.address2, iK1.ssn, iK1.percent, iK1.memId);
			}

			// Rendering and writing to os happen in the GenerateCO overload that takes the
			// completed form data.
			GenerateCO(i106CO, ref os);
		}
	}
}
