/*
 * Fills state partnership tax forms for Maryland, Iowa and Minnesota as PDF, and provides a
 * Missouri entry point that passes its arguments on. Each state has a loader that builds the form
 * data with ReportTaxPrinter2007 for the current club and, where partners come from the database,
 * reads member IDs from that state's K1 table. It then calls a renderer overload that stamps text
 * and checkboxes over template pages imported from embedded resources. Each renderer writes into
 * the caller's ByteArrayOutputStream: a cover sheet first, then form pages and per-partner pages.
 * The output is complete only after document.close().
 */
using System;
using System.Data;
using System.Collections;

using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.TaxPrinter2007StatePDF;
using com.lowagie.text;
using com.lowagie.text.pdf;
using java.io;

using ReportTaxPrinter2007 = JalmeTro.ClubAccounting.ReportTaxPrinter2007;

namespace JalmeTro.ClubAccounting.TaxPrinter2007StatePDF
{
	public partial class PDFGenerator
	{
		/// <summary>
		/// Builds the Maryland 510 data and adds one partner for each member row in the club's MD
		/// K1 table, in reader order, then renders it. With no rows the form is rendered with no
		/// partners.
		/// </summary>
		public void GenerateMD(ref ByteArrayOutputStream os)
		{
			ReportTaxPrinter2007 TaxPrinter = new ReportTaxPrinter2007(club);
			ReportTaxPrinter2007.C510MD i510;
			i510 = TaxPrinter.get510_MD();

			ReportTaxPrinter2007.C510record_MD partner;
			IDbCommand c = club.DB.Cmd(
				@"select tmd2_member
				  from " + club.DB.Prefix + @"ICA_TAX07_MD_K1
				  where tmd2_club = @club"
				);
			club.DB.Param(c, "@club", club.ID);
			// Member IDs are collected first and the reader is disposed before any get510record_MD
			// call runs. The (int) cast throws if the column value is DBNull or not a boxed int.
			ArrayList partnerList = new ArrayList();
			using (IDataReader partnerReader = c.ExecuteReader())
			{
				while (partnerReader.Read())
				{
					partnerList.Add((int)partnerReader["tmd2_member"]);
				}
			}

			foreach(int memberID in partnerList)
			{
				partner = TaxPrinter.get510record_MD(memberID);
				// The record's fields are copied one by one into i510, which owns the partner list
				// the renderer walks later.
				i510.addPartner(partner.name, partner.address1, partner.address2, partner.ssn, partner.percent, partner.resident, partner.memId);
			}
			GenerateMD(i510, ref os);
		}
		/// <summary>
		/// Renders a prepared 510 into os. Page order is cover sheet, then the two 510 pages, then
		/// the partner statement pages, then an optional page per partner. Passing null produces
		/// only the cover sheet.
		/// </summary>
		public void GenerateMD(ReportTaxPrinter2007.C510MD i510, ref ByteArrayOutputStream os)
		{
			PdfReader file510 = new PdfReader(GetSByteFromResource("IRSForms.MD.510.pdf"));
			PdfReader file510att = new PdfReader(GetSByteFromResource("IRSForms.MD.510att.pdf"));
			PdfReader coverSheet = new PdfReader(GetSByteFromResource("IRSForms.MD.irs_md.pdf"));

			// The writer must be bound to the document before open(), or the pages built below
			// never reach os.
			Document document = new Document(file510.getPageSizeWithRotation(1));
			PdfWriter writer = PdfWriter.getInstance(document, os);
			document.open();
			PdfContentByte cb = writer.getDirectContent();

			// Small offsets applied to the y coordinates of the first 510 page. minX2 is also
			// added to y values, not x.
			int minY = -2;
			int minX2 = -5;

			document.setPageSize(file510.getPageSizeWithRotation(1));
			// Imported page numbers are 1-based. These templates can be reused any number of
			// times; the statement loop re-adds page510att_0 on each new page.
			PdfImportedPage page510_0 = writer.getImportedPage(file510, 1);
			PdfImportedPage page510_1 = writer.getImportedPage(file510, 2);
			PdfImportedPage page510att_0 = writer.getImportedPage(file510att, 1);
			PdfImportedPage coverSheetPage = writer.getImportedPage(coverSheet, 1);
			BaseFont courierBold = BaseFont.createFont(BaseFont.COURIER_BOLD, "Cp1252", false);
			BaseFont Courier = BaseFont.createFont(BaseFont.COURIER, "Cp1252", false);			
			BaseFont helvb = BaseFont.createFont(BaseFont.HELVETICA_BOLD, "Cp1252", false);

			// Shifts the x position of the header fields on the first 510 page 20 points to the
			// right.
			int cmAdd= 20;

			// The cover sheet is always the first page, whether or not i510 is null.
			document.newPage();
			cb.addTemplate(coverSheetPage, 1,0,0,1,0,0);

			#region printing 510
			if (i510 != null)
			{
				document.newPage();
				cb.addTemplate(page510_0, 1,0,0,1,0,0);
				cb.beginText();

				cb.setFontAndSize(helvb, 8);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i510.club_ein), 50 + cmAdd, 640 + minX2, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.club_name, 50 + cmAdd, 700 + minX2, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.club_address, 50 + cmAdd, 680 + minX2, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.club_city, 50 + cmAdd, 660 + minX2, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.club_state, 250, 660 + minX2, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.club_zip, 277, 660 + minX2, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.date_started, 50 + cmAdd, 600 + minX2, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "525990", 190 + cmAdd, 600 + minX2, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.residents + "", 330, 542 + minY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.non_residents + "", 330, 529 + minY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (i510.non_residents + i510.residents) + "", 540, 529 + minY, 0);
				// Each amount is split into two parts so the figure straddles the form's divider.
				// The integer part is right-aligned to end at x=550, and the fractional part is
				// left-aligned from x=560.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i510.line2, true), 550, 507 + minY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.getFloatPart(i510.line2, true), 560, 507 + minY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i510.line4, true), 550, 438 + minY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.getFloatPart(i510.line4, true), 560, 438 + minY, 0);
				cb.endText();
				// Checkboxes are drawn only after endText(). Every setCheckbox call in this file
				// is made outside a text block.
				if (i510.c1_1)
				{
					setCheckbox(cb, 220, 585 + minY);
				}
				if (i510.c1_2)
				{
					setCheckbox(cb, 288, 585 + minY);
				}
				if (i510.c2_1)
				{
					setCheckbox(cb, 130, 572 + minY);
				}
				if (i510.c2_2)
				{
					setCheckbox(cb, 258, 572 + minY);
				}
				if (i510.c2_3)
				{
					setCheckbox(cb, 432, 572 + minY);
				}
				if (i510.c2_4)
				{
					setCheckbox(cb, 556, 563 + minY);
				}
				document.newPage();
				cb.addTemplate(page510_1, 1,0,0,1,0,0);
				cb.beginText();
				cb.setFontAndSize(helvb, 9);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.phone, 250, 287, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MARYLAND", 250, 272, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.years, 170, 235, 0);
				cb.endText();

				// Exactly one of each pair of boxes is always marked, the left box when the flag
				// is true and the right box otherwise.
				if (i510.chb_adj)
				{
					setCheckbox(cb, 521, 257);
				}
				else
				{
					setCheckbox(cb, 555, 257);
				}
				if (i510.chb_passthrough)
				{
					setCheckbox(cb, 521, 221);
				}
				else
				{
					setCheckbox(cb, 555, 221);
				}


				#region printing statement
				// Moves every line of the partner statement 11 points down, including the repeated
				// club header.
				int shiftY = -11;
				document.newPage();
				cb.addTemplate(page510att_0, 1, 0, 0, 1, 0, 0);
				cb.beginText();
				cb.setFontAndSize(helvb, 9);

				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.club_name, 50, 690 + shiftY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i510.club_ein), 470, 690 + shiftY, 0);

				// i counts rows on the current statement page and resets at each page break.
				// partnerIndex counts across all pages, so the printed row number keeps rising
				// from page to page.
				int i = 0;
				for (int partnerIndex = 0; partnerIndex < i510.getNumOfPartners(); partnerIndex++)
				{
					ReportTaxPrinter2007.C510record_MD partner = i510.getPartner(partnerIndex);
					// After 20 rows a fresh statement page starts with the club name and EIN
					// repeated. For example, 45 partners fill three pages with 20, 20 and 5 rows.
					if (i == 20)
					{
						i = 0;
						cb.endText();
						document.newPage();
						cb.addTemplate(page510att_0, 1, 0, 0, 1, 0, 0);
						cb.beginText();
						cb.setFontAndSize(helvb, 9);

						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.club_name, 50, 690 + shiftY, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i510.club_ein), 470, 690 + shiftY, 0);
					}
					// Rows are 28.75 points apart, truncated to int, and start 30 points below the
					// base line. For i=1 this gives 58. For i=19 it gives 546+30=576, so that
					// row's first line sits at 645-576-11=58.
					int actualShiftY = (int) (i * 28.75) + 30;
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (partnerIndex + 1) + "", 50, 645 - actualShiftY + shiftY, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.name, 80, 645 - actualShiftY + shiftY, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.address1, 235, 645 - actualShiftY + shiftY, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.address2, 235, 629 - actualShiftY + shiftY, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(partner.ssn), 80, 629 - actualShiftY + shiftY, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(partner.percent), 485, 645 - actualShiftY + shiftY, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.getFloatPart(partner.percent), 500, 645 - actualShiftY + shiftY, 0);
					// The text block is closed around the checkbox and reopened at the end of the
					// loop body. With zero partners the block opened before the loop is still
					// matched by the endText after it.
					cb.endText();
					if (partner.resident)
					{
						setCheckbox(cb, 407, 650 - actualShiftY + shiftY);
					}
					else
					{
						setCheckbox(cb, 425, 650 - actualShiftY + shiftY);
					}
					cb.beginText();
					i++;
				}
				cb.endText();
				#endregion

				#region printing attachment
				// Attachment pages are produced only when at least one of the two interest totals
				// is nonzero. Then every partner gets its own page.
				if ((i510.tf_interest != 0) || (i510.gov_interest != 0))
				{
					for (int partnerIndex = 0; partnerIndex < i510.getNumOfPartners(); partnerIndex++)
					{
						ReportTaxPrinter2007.C510record_MD partner = i510.getPartner(partnerIndex);
						// No template is added here, so these pages hold only the text printed
						// below.
						document.newPage();
						cb.beginText();
						cb.setFontAndSize(helvb, 12);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Additional Information for Use in Preparing 2007 MD Forms 502/505", 50, 750, 0);
						cb.setFontAndSize(helvb, 9);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CLUB NAME : " + i510.club_name, 50, 730, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CLUB ADDRESS : " + i510.club_address + " " + i510.club_city + " " + i510.club_state + " " + i510.club_zip, 50, 710, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CLUB TAX ID : " + CUtils.formatEIN(i510.club_ein), 50, 690, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "TAX YEAR : 2007", 50, 670, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "TAX FORM : 510", 50, 650, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "", 25, 580 - i * 60, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "PARTNER NAME: " + partner.name, 50, 580, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "PARTNER ADDRESS: " + partner.address1 + " " + partner.address2, 50, 560, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "PARTNER SSN: " + CUtils.formatSSN(partner.ssn), 50, 540, 0);
						// The partner's share is partner.percent divided by line2 and multiplied
						// by the interest total, then rounded to 2 decimals. The government
						// interest line below uses the same ratio.
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Non-MD muni interest allocated to partner: " + System.Math.Round(((partner.percent / i510.line2) * i510.tf_interest), 2), 50, 520, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Interest on US Government bonds and obligations allocated to partner: " + System.Math.Round(((partner.percent / i510.line2) * i510.gov_interest), 2), 50, 500, 0);
						cb.endText();
					}
				}
			}
				#endregion
			#endregion
			// Closing the document finishes the PDF in os. Until then the stream does not hold a
			// complete file.
			document.close();
		}
		/// <summary>
		/// Builds the Iowa 1065 data and adds each member row from the club's IA K1 table as a
		/// partner record, then renders it. The IDs are read fully and the reader disposed before
		/// the per-member lookups.
		/// </summary>
		public void GenerateIA(ref ByteArrayOutputStream os)
		{
			ReportTaxPrinter2007 TaxPrinter = new ReportTaxPrinter2007(club);
			ReportTaxPrinter2007.C1065IA i1065;
			i1065 = TaxPrinter.get1065_IA();
			ReportTaxPrinter2007.C1065record_IA partner;
			IDbCommand c = club.DB.Cmd(
				@"select tia2_member
				  from " + club.DB.Prefix + @"ICA_TAX07_IA_K1
				  where tia2_club = @club"
				);
			club.DB.Param(c, "@club", club.ID);
			ArrayList partnerList = new ArrayList();
			using(IDataReader partnerReader = c.ExecuteReader())
			{
				while (partnerReader.Read())
				{
					partnerList.Add((int) partnerReader["tia2_member"]);
				}
			}

			foreach (int memberID in partnerList)
			{
				partner = TaxPrinter.get1065record_IA(memberID);
				// Unlike the Maryland loader, the whole record object is handed to addPartner
				// rather than its fields.
				i1065.addPartner(partner);
			}
			GenerateIA(i1065, ref os);
		}
		/// <summary>
		/// Renders a prepared Iowa 1065. Page order is cover sheet, the filled first page, the
		/// partner list pages, then a K1 page for each nonresident partner. Coordinates come from
		/// the location table loaded for "ia" rather than from literals.
		/// </summary>
		public void GenerateIA(ReportTaxPrinter2007.C1065IA i1065, ref ByteArrayOutputStream os)
		{
			PdfReader file1065 = new PdfReader(GetSByteFromResource("IRSForms.IA.IA1065.pdf"));
			PdfReader fileK1= new PdfReader(GetSByteFromResource("IRSForms.IA.PartnerSchedule.pdf"));
			PdfReader coverSheet = new PdfReader(GetSByteFromResource("IRSForms.IA.irs_ia.pdf"));

			Document document = new Document(file1065.getPageSizeWithRotation(1));
			PdfWriter writer = PdfWriter.getInstance(document, os);
			document.open();
			PdfContentByte cb = writer.getDirectContent();

			document.setPageSize(file1065.getPageSizeWithRotation(1));
			PdfImportedPage page1065_0 = writer.getImportedPage(file1065, 1);
			PdfImportedPage page1065_1 = writer.getImportedPage(file1065, 2);
			PdfImportedPage pageK1_0 = writer.getImportedPage(fileK1, 1);
			PdfImportedPage coverSheetPage = writer.getImportedPage(coverSheet, 1);
			BaseFont courierBold = BaseFont.createFont(BaseFont.COURIER_BOLD, "Cp1252", false);
			BaseFont Courier = BaseFont.createFont(BaseFont.COURIER, "Cp1252", false);			
			BaseFont helvb = BaseFont.createFont(BaseFont.HELVETICA_BOLD, "Cp1252", false);

			// The cover sheet always comes first, even when i1065 is null.
			document.newPage();
			cb.addTemplate(coverSheetPage, 1,0,0,1,0,0);

			#region printing 1065
			// The location table must be loaded before the first LocationX or LocationY call
			// below. Every position on these pages is looked up by key.
			LoadLocations("ia");
			if (i1065 != null)
			{
				#region First page
				document.newPage();
				cb.addTemplate(page1065_0, 1,0,0,1,0,0);
				cb.beginText();

				cb.setFontAndSize(helvb, 8);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("1065_club_ein"), LocationY("1065_club_ein"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("1065_club_name"), LocationY("1065_club_name"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_address, LocationX("1065_club_address"), LocationY("1065_club_address"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_city, LocationX("1065_club_city"), LocationY("1065_club_city"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_state, LocationX("1065_club_state"), LocationY("1065_club_state"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_zip, LocationX("1065_club_zip"), LocationY("1065_club_zip"), 0);

				// Amounts are rounded to 2 places and formatted with two decimals, for example
				// 1234.5 becomes "1234.50". They are right-aligned so the figures end at the
				// looked-up x.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(i1065.line1, 2).ToString("0.00"), LocationX("1065_line1"), LocationY("1065_line1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(i1065.line2, 2).ToString("0.00"), LocationX("1065_line2"), LocationY("1065_line2"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(i1065.line4, 2).ToString("0.00"), LocationX("1065_line4"), LocationY("1065_line4"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(i1065.line5, 2).ToString("0.00"), LocationX("1065_line5"), LocationY("1065_line5"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(i1065.line7, 2).ToString("0.00"), LocationX("1065_line7"), LocationY("1065_line7"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(i1065.line8, 2).ToString("0.00"), LocationX("1065_line8"), LocationY("1065_line8"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(i1065.line9, 2).ToString("0.00"), LocationX("1065_line9"), LocationY("1065_line9"), 0);

				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "See Attached", LocationX("1065_attached"), LocationY("1065_attached"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.Math.Round(i1065.col5_sum, 2).ToString("0.00"), LocationX("1065_col5_sum"), LocationY("1065_col5_sum"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.Math.Round(i1065.col6_sum, 2).ToString("0.00"), LocationX("1065_col6_sum"), LocationY("1065_col6_sum"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.Math.Round(i1065.col7_sum, 2).ToString("0.00"), LocationX("1065_col7_sum"), LocationY("1065_col7_sum"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.Math.Round(i1065.income_3y_ago, 2).ToString("0.00"), LocationX("1065_income_3y_ago"), LocationY("1065_income_3y_ago"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.Math.Round(i1065.income_2y_ago, 2).ToString("0.00"), LocationX("1065_income_2y_ago"), LocationY("1065_income_2y_ago"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.Math.Round(i1065.income_1y_ago, 2).ToString("0.00"), LocationX("1065_income_1y_ago"), LocationY("1065_income_1y_ago"), 0);

				cb.endText();
				if (i1065.partnership)
					setCheckbox(cb, LocationX("1065_partnership"), LocationY("1065_partnership"));
				if (i1065.llc)
					setCheckbox(cb, LocationX("1065_llc"), LocationY("1065_llc"));
				// These two boxes are marked on every 1065, unlike the partnership and llc boxes
				// above.
				setCheckbox(cb, LocationX("1065_business"), LocationY("1065_business"));
				setCheckbox(cb, LocationX("1065_attachment"), LocationY("1065_attachment"));
				#endregion
				
				#region attachment(list of partners)
				// The new page size applies from the next newPage(), so it is set before that
				// call.
				document.setPageSize(fileK1.getPageSizeWithRotation(1));
				document.newPage();
				// The matrix (0,1,-1,0,width,0) maps a point (x,y) to (width-y, x). This turns the
				// schedule page a quarter turn and shifts it right by the page width so it stays
				// on the page.
				cb.addTemplate(pageK1_0, 0, 1, -1, 0, fileK1.getPageSizeWithRotation(1).width(), 0);
				cb.beginText();
				cb.setFontAndSize(helvb, 9);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("1065Att_club_name"), LocationY("1065Att_club_name"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("1065Att_club_ein"), LocationY("1065Att_club_ein"), 0);

				int i = 0;
				for(int x = 0; x < i1065.getNumOfPartners(); x++)
				{
					ReportTaxPrinter2007.C1065record_IA partner = i1065.getPartner(x);
					// The partner list holds 8 rows per page. For 10 partners the first page gets
					// 8 rows and a new page with the club header repeated gets the last 2.
					if (i == 8)
					{
						i = 0;
						cb.endText();
						document.newPage();
						cb.addTemplate(pageK1_0, 0, 1, -1, 0, fileK1.getPageSizeWithRotation(1).width(), 0);
						cb.beginText();
						cb.setFontAndSize(helvb, 9);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("1065Att_club_name"), LocationY("1065Att_club_name"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("1065Att_club_ein"), LocationY("1065Att_club_ein"), 0);
					}
					// The "1065Att_shift" y value serves as the row pitch. Row i is drawn that
					// many pitches below each field's base position, truncated to int.
					int shiftY = (int) (LocationY("1065Att_shift") * i);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.name, LocationX("1065Att_name"), LocationY("1065Att_name") - shiftY, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.address, LocationX("1065Att_address"), LocationY("1065Att_address") - shiftY, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.resident ? "R" : "N", LocationX("1065Att_resident"), LocationY("1065Att_resident") - shiftY, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(partner.ssn), LocationX("1065Att_ssn"), LocationY("1065Att_ssn") - shiftY, 0);
					// percent is multiplied by 100 before printing, so 0.125 prints as "12.50%".
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.Math.Round(partner.percent * 100, 2).ToString("0.00") + "%", LocationX("1065Att_percent"), LocationY("1065Att_percent") - shiftY, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(partner.col5, 2).ToString("0.00"), LocationX("1065Att_col5"), LocationY("1065Att_col5") - shiftY, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(partner.col6, 2).ToString("0.00"), LocationX("1065Att_col6"), LocationY("1065Att_col6") - shiftY, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(partner.col7, 2).ToString("0.00"), LocationX("1065Att_col7"), LocationY("1065Att_col7") - shiftY, 0);
					i++;
				}
				cb.endText();
				#endregion

				#region k1s
				// K1 pages use the size of the 1065's second page, whose template is stamped for
				// each one.
				document.setPageSize(file1065.getPageSizeWithRotation(2));
				for(int partnerIndex = 0; partnerIndex < i1065.getNumOfPartners(); partnerIndex++)
				{
					ReportTaxPrinter2007.C1065record_IA partner = i1065.getPartner(partnerIndex);
					// Resident partners get no K1 page. They appear only in the partner list above
					// with "R".
					if (!partner.resident)
					{
						document.newPage();
						cb.addTemplate(page1065_1, 1,0,0,1,0,0);
						cb.beginText();

						cb.setFontAndSize(helvb, 9);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("k1_club_name"), LocationY("k1_club_name"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("k1_club_ein"), LocationY("k1_club_ein"), 0);

						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.name, LocationX("k1_name"), LocationY("k1_name"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(partner.ssn), LocationX("k1_ssn"), LocationY("k1_ssn"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(partner.line5, 2).ToString("0.00"), LocationX("k1_line5"), LocationY("k1_line5"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(partner.line6, 2).ToString("0.00"), LocationX("k1_line6"), LocationY("k1_line6"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(partner.line8, 2).ToString("0.00"), LocationX("k1_line8"), LocationY("k1_line8"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(partner.line9, 2).ToString("0.00"), LocationX("k1_line9"), LocationY("k1_line9"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(partner.line10, 2).ToString("0.00"), LocationX("k1_line10"), LocationY("k1_line10"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(partner.line11, 2).ToString("0.00"), LocationX("k1_line11"), LocationY("k1_line11"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(partner.line13, 2).ToString("0.00"), LocationX("k1_line13"), LocationY("k1_line13"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(partner.line17, 2).ToString("0.00"), LocationX("k1_line17"), LocationY("k1_line17"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(partner.line18, 2).ToString("0.00"), LocationX("k1_line18"), LocationY("k1_line18"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, System.Math.Round(partner.line19, 2).ToString("0.00"), LocationX("k1_line19"), LocationY("k1_line19"), 0);

						cb.endText();
					}
				}
				#endregion
			}
			#endregion
			document.close();
		}
		/// <summary>
		/// Wraps a single member ID. A value of 0 adds nothing, which the list overload treats as
		/// "all members" when K1s are requested.
		/// </summary>
		public void GenerateMN(bool GenerateM3, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)
		{
			ArrayList members = new ArrayList();
			if (member != 0)
				members.Add(member);
			GenerateMN(GenerateM3, GenerateK1s, members, ref os);
		}
		/// <summary>
		/// Resolves which M3 and K1 data to render. The caller's list is modified in place: it may
		/// be filled from the database or cleared.
		/// </summary>
		public void GenerateMN(bool GenerateM3, bool GenerateK1s, ArrayList members, ref java.io.ByteArrayOutputStream os)
		{
			ReportTaxPrinter2007 TaxPrinter = new ReportTaxPrinter2007(club);
			ReportTaxPrinter2007.CM3MN m3;
			m3 = GenerateM3 ? TaxPrinter.getM3_MN() : null;
			ReportTaxPrinter2007.CKPI_MN k1;
			if (GenerateK1s)
			{
				// An empty list means every member in the club's MN K1 table. A non-empty list is
				// used as given.
				if (members.Count == 0)
				{
					IDbCommand c = club.DB.Cmd(
						@"select tmn2_member
						  from " + club.DB.Prefix + @"ICA_TAX07_MN_K1
						  where tmn2_club = @club"
						);
					club.DB.Param(c, "@club", club.ID);
					using(IDataReader partnerReader = c.ExecuteReader())
					{
						while (partnerReader.Read())
						{
							members.Add((int) partnerReader["tmn2_member"]);
						}
					}
				}
			}
			else
				members.Clear();
			// When GenerateK1s is false the list was cleared, so k1s stays empty and only the M3
			// (if requested) and the cover sheet are rendered.
			ArrayList k1s = new ArrayList();
			foreach (int memberId in members)
			{
				k1 = TaxPrinter.getKPI_MN(memberId);
				k1s.Add(k1);
			}

			GenerateMN(m3, k1s, ref os);
		}
		/// <summary>
		/// Renders the Minnesota pages: cover sheet, two M3 pages when iM3 is not null, then two
		/// pages for each K1 in list order. K1s must contain only CKPI_MN items, or the foreach
		/// cast throws.
		/// </summary>
		public void GenerateMN(ReportTaxPrinter2007.CM3MN iM3, ArrayList K1s, ref ByteArrayOutputStream os)
		{
			PdfReader fileM3 = new PdfReader(GetSByteFromResource("IRSForms.MN.m3.pdf"));
			PdfReader fileK1 = new PdfReader(GetSByteFromResource("IRSForms.MN.kpi.pdf"));
			PdfReader coverSheet = new PdfReader(GetSByteFromResource("IRSForms.MN.irs_mn.pdf"));

			Document document = new Document(fileM3.getPageSizeWithRotation(1));
			PdfWriter writer = PdfWriter.getInstance(document, os);
			document.open();
			PdfContentByte cb = writer.getDirectContent();

			document.setPageSize(fileM3.getPageSizeWithRotation(1));
			PdfImportedPage pageM3_0 = writer.getImportedPage(fileM3, 1);
			PdfImportedPage pageM3_1 = writer.getImportedPage(fileM3, 2);
			PdfImportedPage pageK1_0 = writer.getImportedPage(fileK1, 1);
			PdfImportedPage pageK1_1 = writer.getImportedPage(fileK1, 2);
			PdfImportedPage coverSheetPage = writer.getImportedPage(coverSheet, 1);
			BaseFont courierBold = BaseFont.createFont(BaseFont.COURIER_BOLD, "Cp1252", false);
			BaseFont Courier = BaseFont.createFont(BaseFont.COURIER, "Cp1252", false);			
			BaseFont helvb = BaseFont.createFont(BaseFont.HELVETICA_BOLD, "Cp1252", false);

			document.newPage();
			cb.addTemplate(coverSheetPage, 1,0,0,1,0,0);

			#region printing m3
			if (iM3 != null)
			{
				document.newPage();
				cb.addTemplate(pageM3_0, 1,0,0,1,0,0);
				cb.beginText();

				cb.setFontAndSize(helvb, 9);
				// Raises the address and checkbox rows on the first M3 page by 25 points. The
				// name, ID and EIN row at 680 is not shifted.
				int minY = 25;
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_name, 100, 680, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_address, 100, 610 + minY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_city, 100, 585 + minY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_state, 260, 585 + minY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_zip, 310, 585 + minY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.minn_id, 370, 680, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_ein, 490, 680, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.old_address, 370, 610 + minY, 0);
				// The number of K1s being produced is printed next to the partner count held in
				// the M3 data, so the two can differ when only some K1s are generated.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1s.Count + "", 455, 585 + minY, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.num_of_partners + "", 500, 585 + minY, 0);

				cb.endText();
				if (iM3.c1_2)
					setCheckbox(cb, 115, 570 + minY);
				if (iM3.c1_3)
					setCheckbox(cb, 475, 570 + minY);
				if (iM3.c1_4)
					setCheckbox(cb, 535, 570 + minY);

				document.newPage();
				cb.addTemplate(pageM3_1, 1,0,0,1,0,0);
				cb.beginText();
				cb.setFontAndSize(helvb, 9);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_name, 120, 765, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iM3.club_ein, 430, 765, 0);
				cb.endText();
			}
			#endregion
			#region printing k1s
			// Each K1 takes a front page and a back page. The back repeats the partner and club
			// identifiers.
			foreach (ReportTaxPrinter2007.CKPI_MN k1 in K1s)
			{
				document.newPage();
				cb.addTemplate(pageK1_0, 1,0,0,1,0,0);
				cb.beginText();
				cb.setFontAndSize(helvb, 9);

				// Lowers the identification block by 24 points. The line1 and line6 amounts and
				// the amended box use fixed positions.
				int delta = 24;
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), 80, 647 - delta, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.name, 80, 623 - delta, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.address, 80, 601 - delta, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.city, 80, 578 - delta, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.state, 220, 578 - delta, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.zip, 260, 578 - delta, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_ein, 340, 647 - delta, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_name, 340, 623 - delta, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_address, 340, 601 - delta, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_city, 340, 578 - delta, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_state, 475, 578 - delta, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_zip, 525, 578 - delta, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.Math.Round(k1.share,2).ToString("0.00"), 525, 557 - delta, 0);

				
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.Math.Round(k1.line1,2).ToString("0.00"), 400, 453, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.Math.Round(k1.line6,2).ToString("0.00"), 400, 332, 0);

				cb.endText();

				// This box is marked on every K1. The one at 567 depends on the amended flag.
				setCheckbox(cb, 217, 563 - delta);
				if (k1.amended)
					setCheckbox(cb, 567, 659);

				document.newPage();
				cb.addTemplate(pageK1_1, 1,0,0,1,0,0);
				cb.beginText();
				cb.setFontAndSize(helvb, 9);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.name, 50, 691, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_name, 50, 664, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), 400, 691, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_ein, 400, 664, 0);
				cb.endText();
			}
			#endregion
			document.close();
		}
		/// <summary>
		/// Missouri counterpart of the single-member wrapper. A member of 0 passes an empty list to
		/// the list overload.
		/// </summary>
		public void GenerateMO(bool Generate1065, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)
		{
			ArrayList members = new ArrayList();
			if (member != 0)
				members.Add(member);
			GenerateMO(Generate1065, GenerateK1s, members, ref os);
		}
		
	}
}
