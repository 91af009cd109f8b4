/*
 * Fills state partnership tax forms for an investment club by drawing text and check marks onto
 * blank PDF templates loaded from embedded resources, writing the finished document into a
 * ByteArrayOutputStream. Massachusetts, Colorado and Wisconsin each follow the same chain. A thin
 * overload turns a single member id into a list, a loader decides which members to include and
 * fetches their figures through ReportTaxPrinter2007, and a renderer lays out the pages. Every
 * renderer opens its document, puts a fixed info page first, adds form and per-member pages in a
 * set order, and must call document.close() at the end so the stream holds a complete PDF.
 */
using System;
using JalmeTro.Data;
using com.lowagie.text;
using com.lowagie.text.pdf;
using System.Collections;
using java.io;

namespace JalmeTro.ClubAccounting.TaxPrinter2007StatePDF
{
	public partial class PDFGenerator
	{
		/// <summary>
		/// Single-member convenience overload. A member id of 0 means no member was named, so the
		/// list stays empty and the next overload reads an empty list as every member. For example,
		/// member 42 produces [42], and only that member's K-1 is built.
		/// </summary>
		public void GenerateMA(bool GenerateF3, bool GenerateK1s, int member, ref ByteArrayOutputStream os) {
			ArrayList members = new ArrayList();
			if (member != 0) {
				members.Add(member);
			}
			GenerateMA(GenerateF3, GenerateK1s, members, ref os);
		}

		/// <summary>
		/// The caller's list is changed in place. It is cleared when K-1s are off, and it is filled
		/// from the database when it arrives empty. A non-empty list is used exactly as given.
		/// </summary>
		public void GenerateMA(bool GenerateF3, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os) {
			DataSource db = club.DB;
			ReportTaxPrinter2007 oReport = new ReportTaxPrinter2007(club);

			ReportTaxPrinter2007.CF3MA F3 = null;

			// F3 stays null when GenerateF3 is false. The renderer then skips form 3 pages 1 to 4
			// and both appendix pages.
			if (GenerateF3) F3 = oReport.getF3_MA();
			if (!GenerateK1s) members.Clear();
			else {
				// An empty list means every member with a row for this club in the MA K-1 table,
				// whose name is prefixed by db.Prefix. The club id is bound as a parameter rather
				// than concatenated into the SQL text.
				if (members.Count == 0) {
					System.Data.IDbCommand cmd = db.Cmd(
						"select tma2_member " +
						"  from " + db.Prefix + "ICA_TAX07_MA_K1 " +
						"  where tma2_club = @club");
					db.Param(cmd, "@club", club.ID);
					using (System.Data.IDataReader rs = cmd.ExecuteReader()) {
						while (rs.Read())
							members.Add((int)rs["tma2_member"]);
					}
				}
			}

			ReportTaxPrinter2007.CK1_MA k1;
			ArrayList k1s = new ArrayList();
			// One K-1 object is built per id, in list order, and that order becomes the order of
			// the K-1 pages in the PDF. A duplicate id gives a duplicate pair of pages.
			foreach(int memId in members) {
				k1 = oReport.getK1_MA(memId);
				k1s.Add(k1);
			}

			GenerateMA(F3, k1s, ref os);
		}

		/// <summary>
		/// Page order is the info page, then form 3 pages 1 to 4 if iF3 is set, then appendix A if
		/// f17 is non-empty, then appendix B if f18 is non-empty, then two pages for each K-1. For
		/// example, 3 K-1s with F3 and both appendices gives 1+4+2+6 = 13 pages, and 3 K-1s without
		/// F3 gives 1+6 = 7.
		/// </summary>
		public void GenerateMA(ReportTaxPrinter2007.CF3MA iF3, ArrayList K1s, ref ByteArrayOutputStream os) {
			PdfReader f3 = new PdfReader(GetSByteFromResource("IRSForms.MA.e_form3.pdf"));
			PdfReader k1i = new PdfReader(GetSByteFromResource("IRSForms.MA.e_k1.pdf"));
			PdfReader irs = new PdfReader(GetSByteFromResource("IRSForms.MA.irs_ma.pdf"));
			PdfReader app_A = new PdfReader(GetSByteFromResource("IRSForms.MA.app_A.pdf"));
			PdfReader app_B = new PdfReader(GetSByteFromResource("IRSForms.MA.app_B.pdf"));
			
			// Page 1 of the form 3 template sets the size of every page, including pages drawn
			// from the other templates.
			Document document = new Document(f3.getPageSizeWithRotation(1));
			PdfWriter writer = PdfWriter.getInstance(document, os);
			document.open();
			PdfContentByte cb = writer.getDirectContent();
			document.setPageSize(f3.getPageSizeWithRotation(1));
			// Each template page is imported once and reused. The matrix 1,0,0,1,0,0 in
			// addTemplate draws it at the page origin with no scaling or rotation.
			PdfImportedPage f3f1 = writer.getImportedPage(f3, 1);
			PdfImportedPage f3f2 = writer.getImportedPage(f3, 2);
			PdfImportedPage f3f3 = writer.getImportedPage(f3, 3);
			PdfImportedPage f3f4 = writer.getImportedPage(f3, 4);
			PdfImportedPage k1f1 = writer.getImportedPage(k1i, 1);
			PdfImportedPage k1f2 = writer.getImportedPage(k1i, 2);
			PdfImportedPage irsf1 = writer.getImportedPage(irs, 1);
			PdfImportedPage appA = writer.getImportedPage(app_A, 1);
			PdfImportedPage appB = writer.getImportedPage(app_B, 1);

			BaseFont regB = BaseFont.createFont(BaseFont.COURIER_BOLD, BaseFont.CP1252,false);
			BaseFont reg = BaseFont.createFont(BaseFont.COURIER, BaseFont.CP1252, false);
			BaseFont hv = BaseFont.createFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, false);

			///// ADD IRS INFO PAGE
			document.newPage();
			// The info page is always written, even with no F3 and no K-1s, so the output is never
			// an empty document.
			cb.addTemplate(irsf1,1, 0, 0, 1, 0, 0);

			if (iF3 != null) {
				document.newPage();
				cb.addTemplate(f3f1,1, 0, 0, 1, 0, 0);

				// Coordinates are in PDF points from the bottom-left corner. ALIGN_RIGHT at x=569
				// makes each amount end at the same right edge.
				cb.beginText();
				cb.setFontAndSize(hv, 12);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA0700711248", 144, 649, 0);
				// The stamp uses the current time and culture's short formats, so two runs or two
				// machines produce different bytes for the same data.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString()+"  "+System.DateTime.Now.ToShortTimeString(), 110, 50, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "01012007", 96, 613, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "12312007", 182, 613, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_name, 51, 566, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, 289, 566, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_address, 51, 554, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_city, 231, 554, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_state, 409, 554, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_zip, 432, 554, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_date, 132, 506, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.gross_income, true), 569, 422, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Investment Club", 160, 410, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "1", 511, 314, 0); // line 41
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "000000", 529, 314, 0); // line 41
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, iF3.num_of_partners+"", 569, 266, 0); // line 48
				cb.endText();

				// Each flag is tested on its own, so several marks can appear at once. The marks
				// are drawn after endText, outside the text block.
				if (iF3.c1_1) setCross(cb, 152f, 493f);
				if (iF3.c1_2) setCross(cb, 217f, 493f);
				if (iF3.c1_3) setCross(cb, 281f, 493f);
				if (iF3.c1_4) setCross(cb, 353f, 493f);
				if (iF3.c1_5) setCross(cb, 152f, 481f);
				if (iF3.c1_6) setCross(cb, 138f, 457f);
				if (iF3.c1_7) setCross(cb, 411f, 385f);
				if (iF3.c1_8) setCross(cb, 447f, 361f);
				if (iF3.c1_9) setCross(cb, 447f, 349f);
				if (iF3.c1_10) setCross(cb, 447f, 324f);
				if (iF3.c1_12) setCross(cb, 447f, 301f);

				// page 2

				document.newPage();
				cb.addTemplate(f3f2,1, 0, 0, 1, 0, 0);

				cb.beginText();
				cb.setFontAndSize(hv, 12);
				// Pages 2 to 4 each start with a fixed code string and repeat the club EIN at the
				// same point, so every form 3 page carries the EIN.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA0700721248", 51, 637, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString()+"  "+System.DateTime.Now.ToShortTimeString(), 110, 50, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, 55, 601, 0);
				cb.endText();

				// page 3

				document.newPage();
				cb.addTemplate(f3f3,1, 0, 0, 1, 0, 0);

				cb.beginText();
				cb.setFontAndSize(hv, 12);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA0700731248", 51, 637, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString()+"  "+System.DateTime.Now.ToShortTimeString(), 110, 50, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, 55, 601, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f15, false), 569, 566, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f16, false), 569, 555, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f17, false), 569, 542, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f18, false), 569, 530, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f19, false), 569, 517, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, chopCents(iF3.f22, false), 569, 494, 0);
				// The minus sign is added only when the flag is set and the value is non-empty.
				// With c23_neg true and f23 empty, the line prints nothing instead of a lone "-".
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ((iF3.c23_neg && iF3.f23.Length>0) ? "-" : "")+chopCents(iF3.f23, false), 569, 482, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, ((iF3.c26_neg && iF3.f26.Length>0) ? "-" : "")+chopCents(iF3.f26, false), 569, 422, 0);
				cb.endText();

				// page 4

				document.newPage();
				cb.addTemplate(f3f4,1, 0, 0, 1, 0, 0);

				cb.beginText();
				cb.setFontAndSize(hv, 12);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA0700741248", 51, 637, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString()+"  "+System.DateTime.Now.ToShortTimeString(), 110, 50, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, 55, 601, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_name, 55, 566, 0);
				cb.endText();

				// Appendix A depends on f17 alone and appendix B on f18 alone. Either, both or
				// neither can appear, and A always comes first. Both use a smaller 9-point font.
				if (iF3.f17.Length > 0) {
					document.newPage();
					cb.addTemplate(appA,1, 0, 0, 1, 0, 0);

					cb.beginText();
					cb.setFontAndSize(hv, 9);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_name, 120, 697, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, 400, 697, 0);
			
					cb.endText();
				}

				if (iF3.f18.Length > 0) {
					document.newPage();
					cb.addTemplate(appB,1, 0, 0, 1, 0, 0);

					cb.beginText();
					cb.setFontAndSize(hv, 9);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_name, 120, 697, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, iF3.club_ein, 400, 697, 0);
			
					cb.endText();
				}
			}

			// Each K-1 always yields exactly two pages. This loop runs whether or not iF3 was
			// given, so a K-1-only run is the info page plus the member pairs.
			foreach (ReportTaxPrinter2007.CK1_MA k1 in K1s) {
					document.newPage();
					cb.addTemplate(k1f1,1, 0, 0, 1, 0, 0);

					cb.beginText();
					cb.setFontAndSize(hv, 12);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA073K111248", 189, 649, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString()+"  "+System.DateTime.Now.ToShortTimeString(), 110, 50, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "01012007", 96, 613, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "12312007", 182, 613, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.name, 51, 566, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), 289, 566, 0);
					// The member address is cut to its first 25 characters, so a 30-character
					// address loses its last 5. The city starts at x=231 on the same line.
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.address.Length <= 25 ? k1.address : k1.address.Substring(0, 25), 51, 554, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.city, 231, 554, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.state, 409, 554, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.zip, 432, 554, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_name, 51, 542, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_ein, 289, 542, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_address, 51, 530, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_city, 231, 530, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_state, 409, 530, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.club_zip, 432, 530, 0);
					// K-1 amounts are printed as the strings they arrive in, without chopCents,
					// unlike the form 3 amounts.
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.f8, 569, 218, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.f9, 569, 206, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.f10, 569, 194, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.f11, 569, 181, 0);
					cb.endText();

					if (k1.c1_1) setCross(cb, 122f, 505f);
					if (k1.c1_2) setCross(cb, 209f, 505f);
					if (k1.c1_3) setCross(cb, 109f, 481f);
					if (k1.c1_4) setCross(cb, 152f, 481f);

					document.newPage();
					cb.addTemplate(k1f2,1, 0, 0, 1, 0, 0);

					cb.beginText();
					cb.setFontAndSize(hv, 12);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MA073K121248", 51, 637, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, System.DateTime.Now.ToShortDateString()+"  "+System.DateTime.Now.ToShortTimeString(), 110, 50, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(k1.ssn), 55, 601, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.f14, 569, 554, 0);
					// Unlike form 3, the minus sign here depends only on the flag, not on whether
					// the value is empty.
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (k1.c15 ? "-" : "")+k1.f15, 569, 542, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (k1.c18 ? "-" : "")+k1.f18, 569, 506, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (k1.c25 ? "-" : "")+k1.f25, 569, 374, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (k1.c26 ? "-" : "")+k1.f26, 569, 362, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (k1.c27 ? "-" : "")+k1.f27, 569, 350, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.f28, 569, 338, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.f29, 569, 326, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, (k1.c30 ? "-" : "")+k1.f30, 569, 314, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.f31_1, 431, 278, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.f31_2, 440, 278, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.f31_3, 525, 278, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.f31_4, 533, 278, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.f32_1, 431, 266, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.f32_2, 440, 266, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.f32_3, 525, 266, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.f32_4, 533, 266, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.f33_1, 431, 254, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.f33_2, 440, 254, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, k1.f33_3, 525, 254, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, k1.f33_4, 533, 254, 0);
					cb.endText();
			}

			// Closing the document flushes the remaining content and the trailer through the
			// writer into os.
			document.close();
		}

		/// <summary>
		/// Colorado takes no member filter. It always loads form 106 and every member in the club's
		/// CO K-1 table, and copies each member's record into F106 as a partner with addPartner.
		/// </summary>
		public void GenerateCO(ref ByteArrayOutputStream os) {
			DataSource db = club.DB;
			ReportTaxPrinter2007 oReport = new ReportTaxPrinter2007(club);
			
			ReportTaxPrinter2007.C106CO F106 = oReport.get106_CO();
			System.Data.IDbCommand cmd = db.Cmd(
				"select tco2_member " +
				"  from " + db.Prefix + "ICA_TAX07_CO_K1 " +
				"  where tco2_club = @club");
			db.Param(cmd, "@club", club.ID);
			System.Collections.ArrayList members = new System.Collections.ArrayList();

			using (System.Data.IDataReader rs = cmd.ExecuteReader()) {
				while (rs.Read())
					members.Add((int)rs["tco2_member"]);
			}

			ReportTaxPrinter2007.C106record_CO k1;
			foreach(int memId in members) {
				k1 = oReport.get106record_CO(memId);
				// Partners are added in the order the reader returns rows. That order decides the
				// attachment rows and the extra pages, and the query sets no ORDER BY.
				F106.addPartner(k1.name, k1.address1, k1.address2, k1.ssn, k1.percent, k1.memId);
			}

			GenerateCO(F106, ref os);
		}

		/// <summary>
		/// Page order is the info page, then form 106 page 1, then one or more attachment pages of
		/// up to 16 partners each. Then, only if f1_9 is non-zero, one text-only page per partner
		/// follows. Everything after the info page is skipped when i106 is null.
		/// </summary>
		public void GenerateCO(ReportTaxPrinter2007.C106CO i106, ref ByteArrayOutputStream os) {
			PdfReader f104 = new PdfReader(GetSByteFromResource("IRSForms.CO.f106.pdf"));
			PdfReader f104att = new PdfReader(GetSByteFromResource("IRSForms.CO.f106att.pdf"));
			PdfReader irs = new PdfReader(GetSByteFromResource("IRSForms.CO.irs_co.pdf"));
			
			Document document = new Document(f104.getPageSizeWithRotation(1));
			PdfWriter writer = PdfWriter.getInstance(document, os);
			document.open();
			PdfContentByte cb = writer.getDirectContent();
			document.setPageSize(f104.getPageSizeWithRotation(1));
			
			PdfImportedPage f104Page1 = writer.getImportedPage(f104, 1);
			PdfImportedPage f104attPage1 = writer.getImportedPage(f104att, 1);
			PdfImportedPage irsPage1 = writer.getImportedPage(irs, 1);
			
			BaseFont regB = BaseFont.createFont(BaseFont.COURIER_BOLD, BaseFont.CP1252,false);
			BaseFont reg = BaseFont.createFont(BaseFont.COURIER, BaseFont.CP1252, false);
			BaseFont hv = BaseFont.createFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, false);
			
			///// ADD IRS INFO PAGE
			document.newPage();
			cb.addTemplate(irsPage1,1, 0, 0, 1, 0, 0);

			if (i106 != null) {
				// page 1
				document.newPage();
				cb.addTemplate(f104Page1,1, 0, 0, 1, 0, 0);

				cb.beginText();
				// Page 1 uses 8-point text, while the attachment pages use 9 points.
				cb.setFontAndSize(hv, 8);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_ein, 400, 570, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.colorado_id, 400, 610, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_name, 90, 620, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_address, 90, 580, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_city+" "+i106.club_state+" "+i106.club_zip, 90, 560, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.date_started, 210, 504, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Finance", 160, 513, 0);
				
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", 300, 532, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", 300, 522, 0);
				
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.getNumOfPartners()+"", 270, 460, 0);
				
				// Amounts go through CUtils.getIntPart before printing and are right-aligned to
				// x=549.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_2, false), 549, 415, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_3, false), 549, 403, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_4, false), 549, 391, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_5, false), 549, 379, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_6, false), 549, 367, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_7, false), 549, 355, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_8, false), 549, 343, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_9, false), 549, 320, 0);

				cb.endText();

				// The mark at (227,547) is always drawn. Final and adjustment each choose one of
				// two positions, so exactly one box in each pair is marked. Amended is marked only
				// when set.
				setCheckbox(cb, 227, 547);
				if (i106.chb_final) setCheckbox(cb, 155, 497);
				else setCheckbox(cb, 198, 497);

				if (i106.chb_amended) setCheckbox(cb, 50, 672);
				if (i106.chb_adj) setCheckbox(cb, 202, 475);
				else setCheckbox(cb, 237, 475);

				// page 2

				document.newPage();
				cb.addTemplate(f104attPage1,1, 0, 0, 1, 0, 0);

				cb.beginText();
				cb.setFontAndSize(hv, 9);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_name, 120, 770, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_ein, 420, 770, 0);
			
				// pos counts partner rows on the current attachment page. When it reaches 16, a
				// fresh attachment page is started with the header repeated and pos reset to 0.
				// With 20 partners, the first page holds 16 rows and the second holds 4. With zero
				// partners, one attachment page is still written with only the header.
				int pos = 0;
				for (int i = 0; i < i106.getNumOfPartners(); i++) {
					ReportTaxPrinter2007.C106record_CO partner = i106.getPartner(i);
					if (pos == 16) {
						pos = 0;
						cb.endText();
						document.newPage();
						cb.addTemplate(f104attPage1,1, 0, 0, 1, 0, 0);
						cb.beginText();
						cb.setFontAndSize(hv, 9);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_name, 120, 770, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_ein, 420, 770, 0);
					}

					// Each row is 36 points tall. Row 0 puts the name at y=643, and row 15 puts it
					// at 643-540 = 103.
					int rowOffset = pos*36;
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.name, 60, 643-rowOffset, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.address1, 60, 630-rowOffset, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.address2, 60, 620-rowOffset, 0);

					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(partner.ssn), 315, 630-rowOffset, 0);
					// The percent is rounded to 3 places and then formatted with 2. For example,
					// 33.3333 becomes 33.333, which prints as "33.33", using the current culture's
					// decimal separator.
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(partner.percent, 3).ToString("0.00"), 465, 630-rowOffset, 0);

					cb.endText();
					cb.beginText();

					pos++;
				}

				cb.endText();

				// These pages have no template underneath. Each share is percent times the club
				// amount divided by 100, rounded to 2 places.
				if (i106.f1_9 != 0) {
					for (int j = 0; j < i106.getNumOfPartners(); j++) {
						ReportTaxPrinter2007.C106record_CO partner = i106.getPartner(j);
						document.newPage();

						cb.beginText();
						cb.setFontAndSize(hv, 12);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Additional Information for Use in Preparing 2007 CO Form 104", 50, 750, 0);
						cb.setFontAndSize(hv, 9);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CLUB NAME : " + i106.club_name, 50, 730, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CLUB ADDRESS : " + i106.club_address+" "+i106.club_city+" "+i106.club_state+" "+i106.club_zip, 50, 710, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CLUB TAX ID : " + i106.club_ein, 50, 690, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "TAX YEAR : " + "2007", 50, 670, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "TAX FORM : " + "106", 50, 650, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "PARTNER NAME: " + partner.name, 50, 580, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "PARTNER ADDRESS: " + partner.address1 + " " + partner.address2, 50, 560, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "PARTNER SSN: " + CUtils.formatSSN(partner.ssn), 50, 540, 0);
						// For example, a partner at 12.5 percent with f1_3 of 800 gets
						// 12.5*800/100 = 100, printed as "100.00". The same formula applies to
						// f1_6 and ex_colorado_gain below.
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Municipal interest from sources outside of Colorado (report on Form 104, line 3): " +
							Math.Round(partner.percent*i106.f1_3/100, 2).ToString("0.00"), 50, 520, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "US government interest (report on Form 104, line 6): " +
							Math.Round(partner.percent*i106.f1_6/100, 2).ToString("0.00"), 50, 500, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Colorado source capital gain (report on Form 104, line 9): " +
							Math.Round(partner.percent*i106.ex_colorado_gain/100, 2).ToString("0.00"), 50, 480, 0);
				
						cb.endText();
					}
				}
			}

			// Closing completes the PDF in os. Without it the stream would lack the document's
			// final structure.
			document.close();
		}

		/// <summary>
		/// Same rule as the Massachusetts overload: a member id of 0 leaves the list empty, so the
		/// loader picks all members.
		/// </summary>
		public void GenerateWI(bool Generate1065, bool GenerateK1s, int member, ref ByteArrayOutputStream os) {
			ArrayList members = new ArrayList();
			if (member != 0) {
				members.Add(member);
			}
			GenerateWI(Generate1065, GenerateK1s, members, ref os);
		}

		/// <summary>
		/// Unlike Massachusetts, members are looked up whenever either the 1065 or the K-1s are
		/// requested. When only the 1065 is requested, every member's K-1 is still loaded but
		/// marked print = false. The caller's list is cleared or filled in place under the same
		/// rules.
		/// </summary>
		public void GenerateWI(bool Generate1065, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os) {
			DataSource db = club.DB;
			ReportTaxPrinter2007 oReport = new ReportTaxPrinter2007(club);

			ReportTaxPrinter2007.C1065WI F1065 = null;

			if (Generate1065) F1065 = oReport.get1065_WI();
			// An empty list is filled from the club's WI K-1 table. A non-empty list is kept as
			// given.
			if (GenerateK1s || Generate1065) {
				if (members.Count == 0) {
					System.Data.IDbCommand cmd = db.Cmd(
						"select twi2_member " +
						"  from " + db.Prefix + "ICA_TAX07_WI_K1 " +
						"  where twi2_club = @club");
					db.Param(cmd, "@club", club.ID);
					using (System.Data.IDataReader rs = cmd.ExecuteReader()) {
						while (rs.Read())
							members.Add((int)rs["twi2_member"]);
					}
				}
			}
			else {
				// With neither form requested, the list is emptied, so no K-1 records are loaded
				// and F1065 stays null.
				members.Clear();
			}

			ReportTaxPrinter2007.CK1_WI k1;
			ArrayList k1s = new ArrayList();
			foreach(int memId in members) {
				k1 = oReport.getK1_WI(memId);
				// Clearing print keeps the record in the list while flagging that its K-1 is not
				// wanted.
				if (!GenerateK1s) k1.print = false;
				k1s.Add(k1);
			}

			GenerateWI(F1065, k1s, ref os);
		}

	}
}
