/*
 * Produces the AZ tax return as a PDF in the caller's stream, and prepares the member K1 lists for
 * the GA return. Each public entry point turns a member selection into report objects built by
 * ReportTaxPrinter2011, then hands them to an overload that draws text and checkboxes over form
 * templates. In the AZ flow, the K1 list holds every club K1, and a per-item print flag decides
 * which K-1 pages appear. Field positions come from the "az" location table, so LoadLocations has
 * to run before any LocationX or LocationY lookup. The GA flow uses the same selection steps but
 * builds K1s only for the selected members.
 */
using System;
using System.Data;
using System.Collections;

using java.io;

using com.lowagie.text;
using com.lowagie.text.pdf;

using JalmeTro.ClubAccounting;

namespace JalmeTro.ClubAccounting.TaxPrinter2011StatePDF {
	public partial class PDFGenerator {
		
		/// <summary>
		/// A member id of 0 means no selection: the list stays empty, and the list overload treats
		/// an empty selection as all members. Any other id becomes a one-item selection.
		/// </summary>
		public void GenerateAZ (bool Generate165, bool GenerateK1s, int member, ref ByteArrayOutputStream os) {
			ArrayList members = new ArrayList ();
			if (member != 0) members.Add(member);
			GenerateAZ(Generate165, GenerateK1s, members, ref os);
		}
		
		/// <summary>
		/// Builds the 165 object when Generate165 is true and a K1 object for every member row the
		/// club has in the AZ K1 table. Every K1 goes into the list whether it prints or not,
		/// because the Schedule E pages list each entry of that list, while only the print flag
		/// decides which K-1 pages appear. The selection list passed in is modified in place.
		/// </summary>
		public void GenerateAZ (bool Generate165, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os) {

			//A member id that never matches, so no K1 gets printed
			if (!GenerateK1s) members.Add(-1);

			ReportTaxPrinter2011 report = new ReportTaxPrinter2011(this.club);

			//1.a) Generate the clubs 165
			ReportTaxPrinter2011.C165AZ c165 = Generate165 ? report.get165_AZ() : null;
			
			//2.a) Determine if there are any K1s to generate
			ArrayList list = new ArrayList();
			// The table prefix is joined into the SQL text, while the club id is bound as the
			// @club parameter.
			IDbCommand cmd = club.DB.Cmd("select taz2_member   from " + club.DB.Prefix +
				"ICA_TAX11_AZ_K1   where taz2_club = @club");
			club.DB.Param(cmd, "@club", club.ID);
			// The reader is disposed by the using block. Each taz2_member value is unboxed with an
			// int cast, which throws InvalidCastException if the column holds any other type.
			using (IDataReader dr = cmd.ExecuteReader()) {
				while (dr.Read()) list.Add ((int)dr["taz2_member"]);
			}
			
			//2.b) For each member generate the k1
			ReportTaxPrinter2011.C165K1_AZ k1;
			ArrayList k1List = new ArrayList();
			foreach(int id in list){
				k1 = report.get165K1_AZ (id);
				// An empty selection prints every K1; a non-empty one prints only the listed ids.
				// Example: with selection {12} and rows 12 and 40, both K1s are built, with print
				// true for 12 and false for 40. An empty selection combined with GenerateK1s false
				// became {-1} above, so it reaches the Contains test instead of the all-members
				// rule.
				k1.print = members.Contains(id) || members.Count == 0;
				k1List.Add (k1);
			}
			
			//3.b) Generate the return with these K1s
			GenerateAZ (c165, k1List, ref os);
		}
			
		/// <summary>
		/// Writes the whole PDF into os in one pass. i165 may be null, which skips the 165 pages
		/// and Schedule E. K1s must hold only C165K1_AZ objects, since both loops cast every entry.
		/// </summary>
		public void GenerateAZ (ReportTaxPrinter2011.C165AZ i165, ArrayList K1s, ref ByteArrayOutputStream os){

			// Loads the key-to-position table that every later LocationX/LocationY call, such as
			// "165_ein", reads from.
			LoadLocations("az");

			// Each template is read from an embedded resource. The K-1 has separate resident and
			// non-resident templates, picked per partner further down.
			PdfReader reader_165     = new PdfReader(GetSByteFromResource("IRSForms.AZ.165.pdf"));
			PdfReader reader_165K1   = new PdfReader(GetSByteFromResource("IRSForms.AZ.165_SchK-1.pdf"));
			PdfReader reader_165K1NR = new PdfReader(GetSByteFromResource("IRSForms.AZ.165_SchK-1NR.pdf")); //Non-Res
			PdfReader reader_irs     = new PdfReader(GetSByteFromResource("IRSForms.AZ.irs_az.pdf"));
			
			// Every page takes the size of page 1 of the 165 template, both here and through
			// setPageSize after open. Pages imported from the other templates are placed unscaled
			// at the origin on that size.
			Document document = new Document(reader_165.getPageSizeWithRotation(1));
			// The writer binds the document to os, so all drawing below ends up in the caller's
			// stream.
			PdfWriter writer = PdfWriter.getInstance(document, os);
			document.open();
			// cb is the single direct-content layer for the whole document. Each document.newPage
			// moves it to the new page, so templates and text must always be drawn after the
			// matching newPage.
			PdfContentByte cb = writer.getDirectContent();
			document.setPageSize(reader_165.getPageSizeWithRotation(1));

			PdfImportedPage page_165_1 = writer.getImportedPage(reader_165, 1);
			PdfImportedPage page_165_2 = writer.getImportedPage(reader_165, 2);
			
			PdfImportedPage page_165K1   = writer.getImportedPage(reader_165K1, 1);
			PdfImportedPage page_165K1NR = writer.getImportedPage(reader_165K1NR, 1);
			PdfImportedPage page_irs     = writer.getImportedPage(reader_irs, 1);

			// Standard Type 1 fonts in Cp1252 encoding, not embedded because the third argument is
			// false.
			BaseFont font1 = BaseFont.createFont("Courier-Bold", "Cp1252", false);
			BaseFont font2 = BaseFont.createFont("Courier", "Cp1252", false);
			BaseFont font3 = BaseFont.createFont("Helvetica-Bold", "Cp1252", false);

			//Instructions page
			document.newPage();
			// The instructions page is always first, even when i165 is null and no K1 prints, so
			// the output always has at least one page.
			cb.addTemplate(page_irs, 1, 0, 0, 1, 0, 0);

			int row;
			ReportTaxPrinter2011.C165K1_AZ partner;
			bool resident;

			//Write the Form 165
			if (i165 != null){
				document.newPage();
				cb.addTemplate(page_165_1, 1, 0, 0, 1, 0, 0);
				// When IsDraftAZ is set, the draft text is drawn inside the text block just
				// opened, before the field font is chosen.
				cb.beginText(); if (IsDraftAZ) ShowDraftText(ref cb);
				cb.setFontAndSize (font3, 9);
				
				//Dates
				if (!i165.start_date.EndsWith(ReportTaxPrinter2011.TAX_YEAR.Substring(2))) {
					// Dates are cut at fixed positions as a two-digit month, day and year
					// separated by single characters, with "20" prefixed to the year. Example:
					// "07/01/10" gives 07, 01 and 2010. These boxes are filled only when
					// start_date does not end with the tax year's text from its third character
					// on.
					cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString(i165.start_date.Substring(0,2), 1), LocationX("165_start_date_1"), LocationY("165_start_date_1"), 0);
					cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString(i165.start_date.Substring(3,2), 1), LocationX("165_start_date_2"), LocationY("165_start_date_2"), 0);
					cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString("20"+i165.start_date.Substring(6,2),1), LocationX("165_start_date_3"), LocationY("165_start_date_3"), 0);
					
					cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString(i165.end_date.Substring(0,2), 1), LocationX("165_end_date_1"), LocationY("165_end_date_1"), 0);
					cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString(i165.end_date.Substring(3,2), 1), LocationX("165_end_date_2"), LocationY("165_end_date_2"), 0);
					cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString("20"+i165.end_date.Substring(6,2),1), LocationX("165_end_date_3"), LocationY("165_end_date_3"), 0);
				}
				
				//Club info
				cb.showTextAligned(Element.ALIGN_LEFT, i165.club_name, LocationX("165_club_name"), LocationY("165_club_name"), 0);
				cb.showTextAligned(Element.ALIGN_LEFT, i165.club_addr1, LocationX("165_club_addr1"), LocationY("165_club_addr1"), 0);
				cb.showTextAligned(Element.ALIGN_LEFT, i165.club_addr2, LocationX("165_club_addr2"), LocationY("165_club_addr2"), 0);
				cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i165.ein), LocationX("165_ein"), LocationY("165_ein"), 0);
				cb.showTextAligned(Element.ALIGN_LEFT, "525990", LocationX("165_business_code"), LocationY("165_business_code"), 0);
				// Appending "" turns the partner counts into text.
				cb.showTextAligned(Element.ALIGN_LEFT, i165.num_of_partners_nr + "", LocationX("165_num_of_partners_nr"), LocationY("165_num_of_partners_nr"), 0);
				cb.showTextAligned(Element.ALIGN_LEFT, i165.num_of_partners_r + "", LocationX("165_num_of_partners_r"), LocationY("165_num_of_partners_r"), 0);
				// Slashes become spaces, so "03/15/11" prints as "03 15 11".
				cb.showTextAligned(Element.ALIGN_CENTER, i165.club_start_date.Replace("/", " "), LocationX("165_club_start_date"), LocationY("165_club_start_date"), 0);
				
				//Questions
				cb.showTextAligned(Element.ALIGN_LEFT, i165.c2_text, LocationX("165_c2_text"), LocationY("165_c2_text"), 0);
				cb.showTextAligned(Element.ALIGN_LEFT, i165.c3_text, LocationX("165_c3_text"), LocationY("165_c3_text"), 0);
				cb.showTextAligned(Element.ALIGN_LEFT, i165.c5_text, LocationX("165_c5_text"), LocationY("165_c5_text"), 0);
				cb.showTextAligned(Element.ALIGN_LEFT, i165.c6_text, LocationX("165_c6_text"), LocationY("165_c6_text"), 0);
				cb.showTextAligned(Element.ALIGN_LEFT, i165.c7_text, LocationX("165_c7_text"), LocationY("165_c7_text"), 0);
				
				//Adjustments
				cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i165.adj1), LocationX("165_adj1"), LocationY("165_adj1"), 0);
				cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i165.adj2), LocationX("165_adj2"), LocationY("165_adj2"), 0);
				cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i165.adj3), LocationX("165_adj3"), LocationY("165_adj3"), 0);
				cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i165.adj4), LocationX("165_adj4"), LocationY("165_adj4"), 0);
				cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i165.adj5), LocationX("165_adj5"), LocationY("165_adj5"), 0);
				cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i165.adj6), LocationX("165_adj6"), LocationY("165_adj6"), 0);
				cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i165.a2), LocationX("165_a2"), LocationY("165_a2"), 0);
				cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(i165.b3), LocationX("165_b3"), LocationY("165_b3"), 0);
				
				// The text block is closed before the checkboxes, so every setCheckbox call runs
				// outside beginText/endText.
				cb.endText();
				
				// The calendar-year box is checked on every 165, and so is the composite-return
				// box further down.
				setCheckbox(cb, LocationX("165_calendar_year"), LocationY("165_calendar_year"));
				
				if (!i165.amended) setCheckbox(cb, LocationX("165_original"), LocationY("165_original"));
				else setCheckbox(cb, LocationX("165_amended"), LocationY("165_amended"));
				
				// Uses the same tax-year suffix test as the date boxes, but applied to
				// club_start_date instead of start_date.
				if (i165.club_start_date.EndsWith(ReportTaxPrinter2011.TAX_YEAR.Substring(2))) setCheckbox(cb, LocationX("165_first_return"), LocationY("165_first_return"));
				
				if (i165.address_change) setCheckbox(cb, LocationX("165_address_change"), LocationY("165_address_change"));
				
				setCheckbox(cb, LocationX("165_composite_return"), LocationY("165_composite_return"));
				
				if (i165.c1) setCheckbox(cb, LocationX("165_c1_yes"), LocationY("165_c1_yes"));
				else setCheckbox(cb, LocationX("165_c1_no"), LocationY("165_c1_no"));
				
				if (!i165.c2) setCheckbox(cb, LocationX("165_c2_yes"), LocationY("165_c2_yes"));
				else setCheckbox(cb, LocationX("165_c2_no"), LocationY("165_c2_no"));
				
				if (i165.c3) setCheckbox(cb, LocationX("165_c3_yes"), LocationY("165_c3_yes"));
				else setCheckbox(cb, LocationX("165_c3_no"), LocationY("165_c3_no"));
				
				if (i165.c4) setCheckbox(cb, LocationX("165_c4_yes"), LocationY("165_c4_yes"));
				else setCheckbox(cb, LocationX("165_c4_no"), LocationY("165_c4_no"));
				
				if (i165.c5) setCheckbox(cb, LocationX("165_c5_yes"), LocationY("165_c5_yes"));
				else setCheckbox(cb, LocationX("165_c5_no"), LocationY("165_c5_no"));
				
				//Page 2
				document.newPage();
				// Page 2 only repeats the club name and EIN at their page-2 positions.
				cb.addTemplate(page_165_2, 1, 0, 0, 1, 0, 0);
				cb.beginText(); if (IsDraftAZ) ShowDraftText(ref cb);
				cb.setFontAndSize (font3, 9);
				cb.showTextAligned(Element.ALIGN_LEFT, i165.club_name, LocationX("165_p2_club_name"), LocationY("165_p2_club_name"), 0);
				cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i165.ein), LocationX("165_p2_ein"), LocationY("165_p2_ein"), 0);
				cb.endText();
				
				//Schedule E - nine partners per page
				document.newPage();
				// Schedule E has no template: the header and partner rows are drawn as plain text
				// at fixed coordinates on a blank page.
				cb.beginText();
				cb.setFontAndSize (font3, 12);
				cb.showTextAligned(Element.ALIGN_LEFT, "Schedule E - Partner Information", 50, 750, 0);
				cb.setFontAndSize (font3, 9);
				cb.showTextAligned(Element.ALIGN_LEFT, "Club Name: " + i165.club_name, 50, 730, 0);
				cb.showTextAligned(Element.ALIGN_LEFT, "Club EIN:  " + CUtils.formatEIN(i165.ein), 50, 710, 0);
				// The total is ceil(K1s.Count / 9), so 20 entries give 3 pages. It counts every K1
				// in the list, whether or not it prints.
				cb.showTextAligned(Element.ALIGN_LEFT, "Page 1 of " + Math.Round(Math.Ceiling(K1s.Count / 9d), 0), 500, 750, 0);
				
				row = 0;
				for (int i = 0; i < K1s.Count; i++) {
					partner = (ReportTaxPrinter2011.C165K1_AZ)K1s[i];
					// After nine rows the text block closes, a new page starts and the header
					// repeats. This happens at i = 9, 18 and so on, so i / 9 + 1 is the page
					// number; for example, i = 18 gives page 3.
					if (row == 9) {
						row = 0;
						cb.endText();
						document.newPage();
						cb.beginText();
						cb.setFontAndSize (font3, 12);
						cb.showTextAligned(Element.ALIGN_LEFT, "Schedule E - Partner Information", 50, 750, 0);
						cb.setFontAndSize (font3, 9);
						cb.showTextAligned(Element.ALIGN_LEFT, "Club Name: " + i165.club_name, 50, 730, 0);
						cb.showTextAligned(Element.ALIGN_LEFT, "Club EIN:  " + CUtils.formatEIN(i165.ein), 50, 710, 0);
						cb.showTextAligned(Element.ALIGN_LEFT, "Page " + Math.Round(Math.Ceiling(i / 9d + 1d), 0) + " of " + Math.Round(Math.Ceiling(K1s.Count / 9d), 0), 500, 750, 0);
					}
					cb.showTextAligned(Element.ALIGN_LEFT, "Partner's info:  " + partner.addr1 + ", " + partner.addr2 + ", " + partner.addr3, 50, 680 - row * 70, 0);
					cb.showTextAligned(Element.ALIGN_LEFT, "Partner's ssn:  " + CUtils.formatSSN(partner.ssn), 50, 665 - row * 70, 0);
					// ppa is printed as given, followed by a percent sign.
					cb.showTextAligned(Element.ALIGN_LEFT, "Pro rata share of line 5 amount: " + partner.ppa + "%", 50, 650 - row * 70, 0);
					row++;
				}
				// Closes the text block of the last Schedule E page, whether or not any row was
				// drawn.
				cb.endText();
			}
			
			// Write each of the K-1s
			foreach(ReportTaxPrinter2011.C165K1_AZ k1 in K1s) {
				// Only K1s flagged to print get a page; unflagged ones appear only in the Schedule
				// E rows.
				if (k1.print){
					resident = k1.resident;
					
					//Setup the appropriate form K-1 and write to the PDF
					document.newPage();
					// resident picks both the template and the location-key prefix: res_ for the
					// resident form, nr_ for the non-resident one.
					if (resident) cb.addTemplate(page_165K1, 1, 0, 0, 1, 0, 0);
					else cb.addTemplate(page_165K1NR, 1, 0, 0, 1, 0, 0);
					cb.beginText(); if (IsDraftAZ) ShowDraftText(ref cb);
					cb.setFontAndSize (font3, 9);
					
					if (resident) {
						//Dates
						if (!k1.start_date.EndsWith(ReportTaxPrinter2011.TAX_YEAR.Substring(2))) {
							cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString(k1.start_date.Substring(0,2), 1), LocationX("res_start_date_1"), LocationY("res_start_date_1"), 0);
							cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString(k1.start_date.Substring(3,2), 1), LocationX("res_start_date_2"), LocationY("res_start_date_2"), 0);
							cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString("20"+k1.start_date.Substring(6,2),1), LocationX("res_start_date_3"), LocationY("res_start_date_3"), 0);
							cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString(k1.end_date.Substring(0,2), 1), LocationX("res_end_date_1"), LocationY("res_end_date_1"), 0);
							cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString(k1.end_date.Substring(3,2), 1), LocationX("res_end_date_2"), LocationY("res_end_date_2"), 0);
							cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString("20"+k1.end_date.Substring(6,2),1), LocationX("res_end_date_3"), LocationY("res_end_date_3"), 0);
						}
						
						//Club
						cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(k1.ein), LocationX("res_ein"), LocationY("res_ein"), 0);
						cb.showTextAligned(Element.ALIGN_LEFT, k1.club_addr1, LocationX("res_club_addr1"), LocationY("res_club_addr1"), 0);
						cb.showTextAligned(Element.ALIGN_LEFT, k1.club_addr2, LocationX("res_club_addr2"), LocationY("res_club_addr2"), 0);
						cb.showTextAligned(Element.ALIGN_LEFT, k1.club_addr3, LocationX("res_club_addr3"), LocationY("res_club_addr3"), 0);
						
						//Partner
						cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), LocationX("res_ssn"), LocationY("res_ssn"), 0);
						cb.showTextAligned(Element.ALIGN_LEFT, k1.addr1, LocationX("res_addr1"), LocationY("res_addr1"), 0);
						cb.showTextAligned(Element.ALIGN_LEFT, k1.addr2, LocationX("res_addr2"), LocationY("res_addr2"), 0);
						cb.showTextAligned(Element.ALIGN_LEFT, k1.addr3, LocationX("res_addr3"), LocationY("res_addr3"), 0);
						
						//Percentages
						cb.showTextAligned(Element.ALIGN_RIGHT, k1.ppb, LocationX("res_ppb"), LocationY("res_ppb"), 0);
						cb.showTextAligned(Element.ALIGN_RIGHT, k1.ppa, LocationX("res_ppa"), LocationY("res_ppa"), 0);
						cb.showTextAligned(Element.ALIGN_RIGHT, k1.plb, LocationX("res_plb"), LocationY("res_plb"), 0);
						cb.showTextAligned(Element.ALIGN_RIGHT, k1.pla, LocationX("res_pla"), LocationY("res_pla"), 0);
						cb.showTextAligned(Element.ALIGN_RIGHT, k1.pob, LocationX("res_pob"), LocationY("res_pob"), 0);
						cb.showTextAligned(Element.ALIGN_RIGHT, k1.poa, LocationX("res_poa"), LocationY("res_poa"), 0);
						cb.showTextAligned(Element.ALIGN_LEFT, "Individual", LocationX("res_individual"), LocationY("res_individual"), 0);
						
						//Lines
						cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(k1.line1), LocationX("res_line1"), LocationY("res_line1"), 0);
						cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getIntPart(k1.line2), LocationX("res_line2_p1"), LocationY("res_line2_p1"), 0);
						cb.showTextAligned(Element.ALIGN_LEFT, getExtendedString(CUtils.getFloatPart(k1.line2, false, false, 6), 4), LocationX("res_line2_p2"), LocationY("res_line2_p2"), 0);
						cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(Math.Round(k1.line3, 0), false, true), LocationX("res_line3"), LocationY("res_line3"), 0);
						
						cb.endText();
						
						// Like the 165, every K-1 checks the calendar-year box and exactly one of
						// original or amended.
						setCheckbox(cb, LocationX("res_calendar_year"), LocationY("res_calendar_year"));
						if (!k1.amended) setCheckbox(cb, LocationX("res_original"), LocationY("res_original"));
						else setCheckbox(cb, LocationX("res_amended"), LocationY("res_amended"));
					}
					else {
						//Dates
						if (!k1.start_date.EndsWith(ReportTaxPrinter2011.TAX_YEAR.Substring(2))) {
							cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString(k1.start_date.Substring(0,2), 1), LocationX("nr_start_date_1"), LocationY("nr_start_date_1"), 0);
							cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString(k1.start_date.Substring(3,2), 1), LocationX("nr_start_date_2"), LocationY("nr_start_date_2"), 0);
							cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString("20"+k1.start_date.Substring(6,2),1), LocationX("nr_start_date_3"), LocationY("nr_start_date_3"), 0);
							cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString(k1.end_date.Substring(0,2), 1), LocationX("nr_end_date_1"), LocationY("nr_end_date_1"), 0);
							cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString(k1.end_date.Substring(3,2), 1), LocationX("nr_end_date_2"), LocationY("nr_end_date_2"), 0);
							cb.showTextAligned(Element.ALIGN_CENTER, getExtendedString("20"+k1.end_date.Substring(6,2),1), LocationX("nr_end_date_3"), LocationY("nr_end_date_3"), 0);
						}
						
						//Club
						cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(k1.ein), LocationX("nr_ein"), LocationY("nr_ein"), 0);
						cb.showTextAligned(Element.ALIGN_LEFT, k1.club_addr1, LocationX("nr_club_addr1"), LocationY("nr_club_addr1"), 0);
						cb.showTextAligned(Element.ALIGN_LEFT, k1.club_addr2, LocationX("nr_club_addr2"), LocationY("nr_club_addr2"), 0);
						cb.showTextAligned(Element.ALIGN_LEFT, k1.club_addr3, LocationX("nr_club_addr3"), LocationY("nr_club_addr3"), 0);
						
						//Partner
						cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), LocationX("nr_ssn"), LocationY("nr_ssn"), 0);
						cb.showTextAligned(Element.ALIGN_LEFT, k1.addr1, LocationX("nr_addr1"), LocationY("nr_addr1"), 0);
						cb.showTextAligned(Element.ALIGN_LEFT, k1.addr2, LocationX("nr_addr2"), LocationY("nr_addr2"), 0);
						cb.showTextAligned(Element.ALIGN_LEFT, k1.addr3, LocationX("nr_addr3"), LocationY("nr_addr3"), 0);
						
						//Percentages
						cb.showTextAligned(Element.ALIGN_RIGHT, k1.ppb, LocationX("nr_ppb"), LocationY("nr_ppb"), 0);
						cb.showTextAligned(Element.ALIGN_RIGHT, k1.ppa, LocationX("nr_ppa"), LocationY("nr_ppa"), 0);
						cb.showTextAligned(Element.ALIGN_RIGHT, k1.plb, LocationX("nr_plb"), LocationY("nr_plb"), 0);
						cb.showTextAligned(Element.ALIGN_RIGHT, k1.pla, LocationX("nr_pla"), LocationY("nr_pla"), 0);
						cb.showTextAligned(Element.ALIGN_RIGHT, k1.pob, LocationX("nr_pob"), LocationY("nr_pob"), 0);
						cb.showTextAligned(Element.ALIGN_RIGHT, k1.poa, LocationX("nr_poa"), LocationY("nr_poa"), 0);
						cb.showTextAligned(Element.ALIGN_LEFT, "Individual", LocationX("nr_individual"), LocationY("nr_individual"), 0);
						
						//Lines
						cb.showTextAligned(Element.ALIGN_CENTER, k1.line12a, LocationX("nr_line12a"), LocationY("nr_line12a"), 0);
						
						cb.endText();
						
						setCheckbox(cb, LocationX("nr_calendar_year"), LocationY("nr_calendar_year"));
						if (!k1.amended) setCheckbox(cb, LocationX("nr_original"), LocationY("nr_original"));
						else setCheckbox(cb, LocationX("nr_amended"), LocationY("nr_amended"));
					}
				}
			}
			
			// Closing the document writes the rest of the PDF structure to os. The stream is
			// complete only after this call.
			document.close();
		}
		
		/// <summary>
		/// Same selection rule as the AZ wrapper: 0 means all members, and any other id is a
		/// one-item selection.
		/// </summary>
		public void GenerateGA (bool Generate700, bool GenerateK1s, int member, ref ByteArrayOutputStream os) {
			ArrayList members = new ArrayList ();
			if (member != 0) members.Add(member);
			GenerateGA(Generate700, GenerateK1s, members, ref os);
		}
		
		/// <summary>
		/// Unlike the AZ flow, this overload builds K1 objects only for the selected members and
		/// sets no print flag, so the list it passes on holds exactly the K1s to output. With
		/// GenerateK1s false the selection is cleared and the list is empty. With it true and an
		/// empty selection, every GA K1 member id for the club is added to the caller's own list.
		/// </summary>
		public void GenerateGA (bool Generate700, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os) {

			ReportTaxPrinter2011 report = new ReportTaxPrinter2011(this.club);

			//1.a) Generate the clubs 700
			ReportTaxPrinter2011.C700GA c700 = Generate700 ? report.get700_GA() : null;
			
			//2.a) Without a member selection, use every member with a K1
			IDbCommand cmd;
			if (GenerateK1s) {
				if (members.Count == 0) {
					// This query runs only when K1s are wanted and nothing was selected; the club
					// id is bound as the @club parameter.
					cmd = club.DB.Cmd("select tga2_member   from " + club.DB.Prefix +
						"ICA_TAX11_GA_K1   where tga2_club = @club");
					club.DB.Param(cmd, "@club", club.ID);
					// As in the AZ query, the int cast throws if tga2_member is not stored as a
					// boxed int.
					using (IDataReader dr = cmd.ExecuteReader()) {
						while (dr.Read()) members.Add ((int)dr["tga2_member"]);
					}
				}
			}
			else members.Clear();
			
			//2.b) For each member generate the k1
			ReportTaxPrinter2011.C700K1_GA k1;
			ArrayList k1List = new ArrayList();
			foreach(int id in members){
				// Ids supplied by the caller are used as given, without a check against the GA K1
				// table.
				k1 = report.get700K1_GA (id);
				k1List.Add (k1);
			}
			
			//3.b) Generate the return with these K1s
			GenerateGA (c700, k1List, ref os);
		}
		
	}//Class
}
