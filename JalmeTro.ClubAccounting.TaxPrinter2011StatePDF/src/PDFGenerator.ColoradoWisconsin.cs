/*
 * Builds Colorado and Wisconsin state tax PDFs for a club by drawing text and check marks over
 * imported template pages with iText, writing the result into the caller's output stream.
 * GenerateCO looks up each field's position from the coordinate set loaded for "co". It writes a
 * cover page, then, when 106 data is given, page 1, partner attachment pages of 16 rows each, page
 * 3, and per-partner summary pages if f1_9 is nonzero. The two GenerateWI overloads decide which
 * members get K-1s, reading them from the database when none are named. They then pass the 1065
 * data and the K-1 list to the GenerateWI overload that takes those objects.
 */
using System;
using System.Collections;
using System.Data;


using java.io;
using com.lowagie.text.pdf;
using com.lowagie.text;

namespace JalmeTro.ClubAccounting.TaxPrinter2011StatePDF
{
	public partial class PDFGenerator
	{
		#region GenerateCO
		public void GenerateCO(ReportTaxPrinter2011.C106CO i106, ref ByteArrayOutputStream os)
		{
			// The "co" coordinates are loaded before any LocationX/LocationY lookup below.
			LoadLocations("co");
			PdfReader pdf106 = new PdfReader(GetSByteFromResource("IRSForms.CO.f106.pdf"));
			PdfReader pdfCover = new PdfReader(GetSByteFromResource("IRSForms.CO.irs_co.pdf"));

			// The page size comes from the first page of the 106 template, and every page here,
			// including the cover, is drawn at that size.
			Document document = new Document(pdf106.getPageSizeWithRotation(1));
			PdfWriter writer = PdfWriter.getInstance(document, os);
			document.open();
			// get the direct content of the writer
			PdfContentByte cb = writer.getDirectContent();

			// set their page size to the same size of our new PDF document
			document.setPageSize(pdf106.getPageSizeWithRotation(1));

			// get the pages
			PdfImportedPage page1_106 = writer.getImportedPage(pdf106, 1);
			PdfImportedPage page2_106 = writer.getImportedPage(pdf106, 2);
			PdfImportedPage page3_106 = writer.getImportedPage(pdf106, 3);
			PdfImportedPage pageCover = writer.getImportedPage(pdfCover, 1);

			// Standard Type 1 fonts with CP1252 encoding; the false argument leaves them
			// unembedded.
			BaseFont bfBoldCourier = BaseFont.createFont(BaseFont.COURIER_BOLD, BaseFont.CP1252, false);
			BaseFont bfCourier = BaseFont.createFont(BaseFont.COURIER, BaseFont.CP1252, false);
			BaseFont bfBoldHelv = BaseFont.createFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1252, false);

			// The cover page is written before the null check, so a null i106 yields a PDF holding
			// only the cover.
			document.newPage();
			cb.addTemplate(pageCover, 1.0F, 0, 0, 1.0F, 0, 0);

			if (i106 != null)
			{
				//page 1
				document.newPage();
				// add our "background page"
				cb.addTemplate(page1_106, 1.0F, 0, 0, 1.0F, 0, 0);
				// add text

				cb.beginText();
                // Draft text is drawn inside the same text block, before the font is set for the
                // fields.
                if (IsDraftCO)
                    ShowDraftText(ref cb);
				cb.setFontAndSize(bfBoldCourier, 10);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "1248", LocationX("cyveno_num"), LocationY("cyveno_num"), 0);
				cb.setFontAndSize(bfBoldHelv, 8);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_ein, LocationX("club_ein"), LocationY("club_ein"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.colorado_id, LocationX("colorado_id"), LocationY("colorado_id"), 0);

				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_name, LocationX("club_name"), LocationY("club_name"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_address, LocationX("club_address"), LocationY("club_address"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_city, LocationX("club_city"), LocationY("club_city"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_state, LocationX("club_state"), LocationY("club_state"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_zip, LocationX("club_zip"), LocationY("club_zip"), 0);

				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.date_started, LocationX("date_started"), LocationY("date_started"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Finance", LocationX("finance"), LocationY("finance"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("zero1"), LocationY("zero1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "0", LocationX("zero2"), LocationY("zero2"), 0);

				// The partner count is turned into a string by concatenation with the empty
				// string.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "" + i106.getNumOfPartners(), LocationX("num_of_partners"), LocationY("num_of_partners"), 0);
				// f1_2
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_2, false), LocationX("f1_2"), LocationY("f1_2"), 0);
				// f1_3
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_3, false), LocationX("f1_3"), LocationY("f1_3"), 0);
				// f1_4
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_4, false), LocationX("f1_4"), LocationY("f1_4"), 0);
				// f1_5
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_5, false), LocationX("f1_5"), LocationY("f1_5"), 0);
				// f1_6
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_6, false), LocationX("f1_6"), LocationY("f1_6"), 0);
				// f1_7
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_7, false), LocationX("f1_7"), LocationY("f1_7"), 0);
				// f1_8
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_8, false), LocationX("f1_8"), LocationY("f1_8"), 0);
				// f1_9
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i106.f1_9, false), LocationX("f1_9"), LocationY("f1_9"), 0);

				// The text block is closed before the check marks are drawn; the partnership box
				// is marked every time, the others only when their flags are set.
				cb.endText();

				setCheckbox(cb, LocationX("c_partnership"), LocationY("c_partnership"));
				if (i106.chb_final)
					setCheckbox(cb, LocationX("c_final"), LocationY("c_final"));
				if (i106.chb_amended)
					setCheckbox(cb, LocationX("c_amended"), LocationY("c_amended"));
				if (i106.chb_adj)
					setCheckbox(cb, LocationX("c_adj"), LocationY("c_adj"));

				//page 2
				document.newPage();
				// add our "background page"
				cb.addTemplate(page2_106, 1.0F, 0, 0, 1.0F, 0, 0);

				cb.beginText();

				cb.setFontAndSize(bfBoldCourier, 10);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "1248", LocationX("att_cyveno_num"), LocationY("att_cyveno_num"), 0);
				cb.setFontAndSize(bfBoldHelv, 9);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_name, LocationX("att_club_name"), LocationY("att_club_name"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_ein, LocationX("att_club_ein"), LocationY("att_club_ein"), 0);

				// j counts rows on the current attachment page, while i walks all partners. At 16
				// rows a new page is started from the same template and j resets. For example, 20
				// partners put partners 0–15 on the first page and partners 16–19 in rows 0–3 of a
				// second page. Continuation pages repeat the club name and EIN but not the 1248
				// value.
				int j = 0;
				ReportTaxPrinter2011.C106record_CO record;
				for (int i = 0; i < i106.getNumOfPartners(); i++)
				{
					record = i106.getPartner(i);
					if (j == 16)
					{
						j = 0;
						cb.endText();
						document.newPage();
						// add our "background page"
						cb.addTemplate(page2_106, 1.0F, 0, 0, 1.0F, 0, 0);

						cb.beginText();

						cb.setFontAndSize(bfBoldHelv, 9);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_name, LocationX("att_club_name"), LocationY("att_club_name"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i106.club_ein, LocationX("att_club_ein"), LocationY("att_club_ein"), 0);
					}

					// Each row sits j steps below the base positions; the offset is truncated to
					// an int, so att_shift 18.5 at j = 3 gives 55.5, then 55.
					int shift = (int) (j * LocationY("att_shift"));
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, record.name, LocationX("att_rec_name"), LocationY("att_rec_name") - shift, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, record.address1, LocationX("att_rec_address1"), LocationY("att_rec_address1") - shift, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, record.address2, LocationX("att_rec_address2"), LocationY("att_rec_address2") - shift, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(record.ssn), LocationX("att_rec_ssn"), LocationY("att_rec_ssn") - shift, 0);
					// The percent is rounded to three places and then formatted with two, so
					// 12.3456 becomes 12.346 and then "12.35".
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(record.percent, 3).ToString("0.00"), LocationX("att_rec_percent"), LocationY("att_rec_percent") - shift, 0);
					// Closing and reopening the text block after each row leaves one block open
					// when the loop ends. The page-break branch and the endText after the loop
					// both rely on that open block.
					cb.endText();

					cb.beginText();
					j++;
				}
				cb.endText();
				//page 3
				document.newPage();
				// add our "background page"
				cb.addTemplate(page3_106, 1.0F, 0, 0, 1.0F, 0, 0);

				// Summary pages are produced only when f1_9 is nonzero. Each partner gets a blank
				// page with no template, and the text sits at fixed coordinates instead of
				// looked-up ones.
				if (i106.f1_9 != 0)
				{
					for (int i = 0; i < i106.getNumOfPartners(); i++)
					{
						record = i106.getPartner(i);
						document.newPage();

						cb.beginText();

						cb.setFontAndSize(bfBoldHelv, 12);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Additional Information for Use in Preparing 2011 CO Form 104", 50, 750, 0);
						cb.setFontAndSize(bfBoldHelv, 9);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CLUB NAME : " + i106.club_name, 50, 730, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CLUB ADDRESS : " + i106.club_address + " " + i106.club_city + " " + i106.club_state + " " + i106.club_zip, 50, 710, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CLUB TAX ID : " + i106.club_ein, 50, 690, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "TAX YEAR : 2011", 50, 670, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "TAX FORM : 106", 50, 650, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "PARTNER NAME: " + record.name, 50, 580, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "PARTNER ADDRESS: " + record.address1 + " " + record.address2, 50, 560, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "PARTNER SSN: " + CUtils.formatSSN(record.ssn), 50, 540, 0);
						// Each share is percent × total / 100, rounded to cents; a 25 percent
						// partner with f1_3 of 1000 shows 250.00.
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Municipal interest from sources outside of Colorado (report on Form 104, line 3): " + Math.Round(record.percent * i106.f1_3 / 100, 2).ToString("0.00"), 50, 520, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "US government interest (report on Form 104, line 6): " + Math.Round(record.percent * i106.f1_6 / 100, 2).ToString("0.00"), 50, 500, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Colorado source capital gain (report on Form 104, line 9): " + Math.Round(record.percent * i106.ex_colorado_gain / 100, 2).ToString("0.00"), 50, 480, 0);

						cb.endText();
					}
				}
			}
			// finally close the document
			document.close();
		}
		#endregion

		#region GenerateWI
		/// <summary>
		/// A member of 0 means no member was named. The list stays empty, and the other overload
		/// then reads every member from the database.
		/// </summary>
		public void GenerateWI(bool Generate1065, bool GenerateK1s, int member, ref ByteArrayOutputStream os)
		{
			ArrayList members = new ArrayList();
			if (member != 0)
				members.Add(member);

			GenerateWI(Generate1065, GenerateK1s, members, ref os);
		}

		/// <summary>
		/// The 1065 data is built only when Generate1065 is set; otherwise f stays null. The
		/// members list passed in is changed in place: it is filled from the database when empty
		/// and either flag is set, and it is cleared when neither flag is set, so no K-1s are
		/// built.
		/// </summary>
		public void GenerateWI(bool Generate1065, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os)
		{
			ReportTaxPrinter2011 ti = new ReportTaxPrinter2011(club);
			ReportTaxPrinter2011.C1065WI f = null;
			if (Generate1065)
				f = ti.get1065_WI();

			if (GenerateK1s || Generate1065)
			{
				if(members.Count == 0)
				{
					// Selects every K-1 member row in ICA_TAX11_WI_K1 for this club, with the club
					// ID passed as a parameter.
					IDbCommand cmd = club.DB.Cmd("select twi2_member " +
						"  from " + club.DB.Prefix + "ICA_TAX11_WI_K1 " +
						"  where twi2_club = @club");
					club.DB.Param(cmd, "@club", club.ID);
					using (IDataReader rd = cmd.ExecuteReader())
					{
						while (rd.Read())
						{
							// The column value is unboxed directly, so it must come back as an
							// int.
							members.Add((int)rd["twi2_member"]);
						}
					}
				}
			}
			else
			{
				members.Clear();
			}

			ReportTaxPrinter2011.CK1_WI k;
			ArrayList k1s = new ArrayList();
			foreach (int member in members)
			{
				// A K-1 is still built for each member when only the 1065 is requested, but it is
				// marked not to print.
				k = ti.getK1_WI(member);
				if (!GenerateK1s)
					k.print = false;
				k1s.Add(k);
			}
			GenerateWI(f, k1s, ref os);
		}

		#endregion

	}
}
