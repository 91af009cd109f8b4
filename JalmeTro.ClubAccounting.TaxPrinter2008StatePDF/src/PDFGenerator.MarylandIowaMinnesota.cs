/*
 * Builds state partnership tax return PDFs for one club for Maryland, Iowa and Minnesota. The MD
 * and IA methods with only an output stream read the club's member IDs from a per-state K1 table,
 * add one partner record per member to a form object from ReportTaxPrinter2008, and pass it to the
 * overload that draws the PDF. The drawing overloads stamp embedded blank form pages as templates
 * and write text at coordinates looked up by LocationX/LocationY, so LoadLocations must run before
 * any lookup. The MN methods only build the member list and per-member KPI records and pass them,
 * with an optional M3 object, to another overload.
 */
using System;
using java.io;
using System.Collections;
using System.Data;


using JalmeTro.Util;
using com.lowagie.text.pdf;
using com.lowagie.text;



namespace JalmeTro.ClubAccounting.TaxPrinter2008StatePDF 
{
	public partial class PDFGenerator
	{
		//========= PUBLIC METHODS ============

		public void GenerateMD(ref ByteArrayOutputStream os)
		{
			// Reads the club-level 510 data first; partner rows are appended to it below before
			// drawing.
			ReportTaxPrinter2008 reporter = new ReportTaxPrinter2008(club);
			
			// get 510
			ReportTaxPrinter2008.C510MD _510 = reporter.get510_MD();

			// get list of members
			IDbCommand cmd = club.DB.Cmd(
				"select tmd2_member " +
				"  from " + club.DB.Prefix + "ICA_TAX08_MD_K1 " +
				"  where tmd2_club = @club");
			club.DB.Param(cmd, "@club", club.ID);
			
			// Member IDs are collected in full and the reader is disposed before any per-member
			// lookup runs, so those lookups never overlap this open reader.
			ArrayList members = new ArrayList();
			using (IDataReader dr = cmd.ExecuteReader()) 
			{
				while (dr.Read())
				{
					// The unboxing cast needs the column to come back as Int32; any other numeric
					// type throws InvalidCastException.
					members.Add((int)dr["tmd2_member"]);
				}
			}
			
			ReportTaxPrinter2008.C510record_MD partner;
			foreach(int member in members)
			{
				// Each record's fields are copied into the 510 object in a fixed order. The
				// drawing overload later reads them back with getPartner, in the order of the
				// query result.
				partner = reporter.get510record_MD(member);
				_510.addPartner
					( 
					partner.name, 
					partner.address1, 
					partner.address2, 
					partner.ssn,
					partner.percent,
					partner.resident,
					partner.memId
					);
			}
           
			GenerateMD(_510, ref os);
		}         

		
		/// <summary>
		/// With a null i510 the output holds only the draft cover page. Otherwise it writes page 1,
		/// page 2, partner attachment pages of 20 rows each, and, when interest is present, one
		/// extra page per partner. All text goes through the shared content byte, and
		/// document.close finishes writing into os.
		/// </summary>
		public void GenerateMD(ReportTaxPrinter2008.C510MD i510, ref ByteArrayOutputStream os)
		{
			// Loads the "md" coordinate set that every LocationX/LocationY call below reads.
			LoadLocations("md");

			PdfReader main = new PdfReader(this.GetSByteFromResource("IRSForms.MD.510.pdf"));
			PdfReader att = new PdfReader(this.GetSByteFromResource("IRSForms.MD.510att.pdf"));
			PdfReader draft = new PdfReader(this.GetSByteFromResource("IRSForms.MD.irs_md.pdf"));
			
			// The document starts at the size of page 1 of the main form, so each imported page is
			// placed at the origin with an identity matrix and no scaling.
			Document document = new Document(main.getPageSizeWithRotation(1));
			PdfWriter writer = PdfWriter.getInstance(document, os);
			
			document.open();
			PdfContentByte cb = writer.getDirectContent();
			document.setPageSize(main.getPageSizeWithRotation(1));
			
			PdfImportedPage page1 = writer.getImportedPage(main, 1);
			PdfImportedPage page2 = writer.getImportedPage(main, 2);
			PdfImportedPage pageAtt = writer.getImportedPage(att, 1);
			PdfImportedPage pageDraft = writer.getImportedPage(draft, 1);
			
			BaseFont bfData = BaseFont.createFont("Courier-Bold", BaseFont.CP1252, false);
			BaseFont bfDebug = BaseFont.createFont("Courier", BaseFont.CP1252, false);
			BaseFont bfText = BaseFont.createFont("Helvetica-Bold", BaseFont.CP1252, false);
			
			// write draft
			document.newPage();
			// The draft form page is always written first, even when there is no 510 data.
			cb.addTemplate(pageDraft, 1, 0, 0, 1, 0, 0);

			if(i510 != null)
			{
				
				// write page 1
				document.newPage();
				cb.addTemplate(page1, 1, 0, 0, 1, 0, 0);

				cb.beginText();
				// Draft text is drawn inside the open text block, so it must come after beginText.
				if(IsDraftMD)
				{
					this.ShowDraftText(ref cb);
				}
				cb.setFontAndSize(bfText, 8);
				
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i510.club_ein), LocationX("p1_ein"), LocationY("p1_ein"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.club_name, LocationX("p1_club_name"), LocationY("p1_club_name"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.club_address, LocationX("p1_club_address"), LocationY("p1_club_address"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.club_city, LocationX("p1_club_city"), LocationY("p1_club_city"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.club_state, LocationX("p1_club_state"), LocationY("p1_club_state"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.club_zip, LocationX("p1_club_zip"), LocationY("p1_club_zip"), 0);
				
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.date_started, LocationX("p1_date_started"), LocationY("p1_date_started"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "525990", LocationX("p1_business_code"), LocationY("p1_business_code"), 0);
				
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.residents+"", LocationX("p1_residents"), LocationY("p1_residents"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.non_residents+"", LocationX("p1_non_residents"), LocationY("p1_non_residents"), 0);
				// The total is computed here as residents plus non-residents rather than read from
				// the data.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, ((i510.non_residents + i510.residents)+""), LocationX("p1_non_residents_and_residents"), LocationY("p1_non_residents_and_residents"), 0);
				
				// The amount is split by the CUtils helpers: the integer part is right-aligned to
				// one spot and the fractional part left-aligned at another.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i510.line2, true), LocationX("p1_line2_int"), LocationY("p1_line2_int"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.getFloatPart(i510.line2, true), LocationX("p1_line2_float"), LocationY("p1_line2_float"), 0);
				
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i510.line4, true), LocationX("p1_line4_int"), LocationY("p1_line4_int"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.getFloatPart(i510.line4, true), LocationX("p1_line4_float"), LocationY("p1_line4_float"), 0);
				
				// The text block is closed before setCheckbox. On every page, checkboxes are only
				// drawn outside beginText/endText.
				cb.endText();
				
				if(i510.c1_1) this.setCheckbox(cb, LocationX("p1_partnership"), LocationY("p1_partnership"));
				if(i510.c1_2) this.setCheckbox(cb, LocationX("p1_llc"), LocationY("p1_llc"));
				if(i510.c2_1) this.setCheckbox(cb, LocationX("p1_name_change"), LocationY("p1_name_change"));
				if(i510.c2_2) this.setCheckbox(cb, LocationX("p1_first_return"), LocationY("p1_first_return"));
				if(i510.c2_3) this.setCheckbox(cb, LocationX("p1_final"), LocationY("p1_final"));
				if(i510.c2_4) this.setCheckbox(cb, LocationX("p1_amended"), LocationY("p1_amended"));
				
				
				// write page 2 

				document.newPage();
				cb.addTemplate(page2, 1, 0, 0, 1, 0, 0);
				
				cb.beginText();
				
				if(IsDraftMD)
				{
					this.ShowDraftText(ref cb);
				}
				cb.setFontAndSize(bfText, 9);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.phone, LocationX("p2_phone"), LocationY("p2_phone"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "MARYLAND", LocationX("p2_maryland"), LocationY("p2_maryland"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.years, LocationX("p2_years"), LocationY("p2_years"), 0);
				
				cb.endText();
				
				// Exactly one of the yes/no boxes is always marked, so a false flag prints an
				// explicit "no".
				if(i510.chb_adj)
				{
					this.setCheckbox(cb, LocationX("p2_adj_yes"), LocationY("p2_adj_yes"));
				}
				else
				{
					this.setCheckbox(cb, LocationX("p2_adj_no"), LocationY("p2_adj_no"));
				}
				
				if(i510.chb_passthrough)
				{
					this.setCheckbox(cb, LocationX("p2_passthrough_yes"), LocationY("p2_passthrough_yes"));
				}
				else
				{
					this.setCheckbox(cb, LocationX("p2_passthrough_no"), LocationY("p2_passthrough_no"));
				}			
				
				
				// write attachments

				document.newPage();
				cb.addTemplate(pageAtt, 1, 0, 0, 1, 0, 0);
				
				cb.beginText();
				
				cb.setFontAndSize(bfText, 9);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.club_name, LocationX("b_club_name"), LocationY("b_club_name"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i510.club_ein), LocationX("b_club_ein"), LocationY("b_club_ein"), 0);
				
				// pos counts rows on the current attachment page, while i counts partners overall.
				// The printed row number (i + 1) keeps counting across pages, so the 21st partner
				// shows "21" in the first row of the second page.
				int pos = 0;
				ReportTaxPrinter2008.C510record_MD partner;
				for(int i = 0; i < i510.getNumOfPartners(); i++)
				{
					partner = i510.getPartner(i);
					
					// A full page of 20 rows starts a fresh attachment page and repeats the club
					// name and EIN header. The draft text is not repeated here.
					if(pos == 20)
					{
						pos = 0;

						cb.endText();
						
						document.newPage();
						
						cb.addTemplate(pageAtt, 1, 0, 0, 1, 0, 0);
					
						cb.beginText();
					
						cb.setFontAndSize(bfText, 9);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i510.club_name, LocationX("b_club_name"), LocationY("b_club_name"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i510.club_ein), LocationX("b_club_ein"), LocationY("b_club_ein"), 0);
					}
					
					// Each row moves down by pos times the step plus a fixed offset. Each term is
					// truncated to an int on its own. For example, with a step of 24.5 and pos 3,
					// the product 73.5 becomes 73 before the offset is added.
					int shift = (int)(pos * LocationY("b_step")) + (int)LocationY("b_step_shift");
					
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (i + 1)+"", LocationX("b_number"), LocationY("b_number") - shift, 0);
					
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.name, LocationX("b_name"), LocationY("b_name") - shift, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.address1, LocationX("b_address1"), LocationY("b_address1") - shift, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.address2, LocationX("b_address2"), LocationY("b_address2") - shift, 0);
					
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(partner.ssn), LocationX("b_ssn"), LocationY("b_ssn") - shift, 0);				
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(partner.percent), LocationX("b_percent_int"), LocationY("b_percent_int") - shift, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.getFloatPart(partner.percent), LocationX("b_percent_float"), LocationY("b_percent_float") - shift, 0);
					
					// The text block is closed around each row's resident checkbox and reopened
					// afterwards. This keeps the block open at the top of the next iteration and
					// at the endText after the loop.
					cb.endText();
					
					if(partner.resident)
					{
						setCheckbox(cb, LocationX("b_resident_yes"), LocationY("b_resident_yes") - shift);
					}
					else
					{
						setCheckbox(cb, LocationX("b_resident_no"), LocationY("b_resident_no") - shift);
					}
					cb.beginText();
					
					pos++;
				}
				cb.endText();

				// additional pages
				if(!(i510.tf_interest == 0.0 && i510.gov_interest == 0.0))
				{
					for(int i = 0; i < i510.getNumOfPartners(); i++)
					{
						ReportTaxPrinter2008.C510record_MD prt = i510.getPartner(i);
						// These pages use no form template; all text is placed at fixed page
						// coordinates.
						document.newPage();
						cb.beginText();
						
						
						cb.setFontAndSize(bfText, 12);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Additional Information for Use in Preparing 2008 MD Forms 502/505", 50, 750, 0);
						cb.setFontAndSize(bfText, 9);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CLUB NAME : " + i510.club_name, 50, 730, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CLUB ADDRESS : " + i510.club_address + " " + i510.club_city + " " + i510.club_state + " " + i510.club_zip, 50, 710, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CLUB TAX ID : " + CUtils.formatEIN(i510.club_ein), 50, 690, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "TAX YEAR : 2008", 50, 670, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "TAX FORM : 510", 50, 650, 0);
					       
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "", 25, 580 - (pos *60), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "PARTNER NAME: " + prt.name, 50, 580, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "PARTNER ADDRESS: " +prt.address1 +" " +prt.address2, 50, 560, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "PARTNER SSN: " + CUtils.formatSSN(prt.ssn), 50, 540, 0);
						// The partner's share is percent divided by line2, times the interest,
						// rounded to two places. For example, percent 10, line2 100 and
						// tf_interest 250 print 25.
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Non-MD muni interest allocated to partner: "+ Math.Round(((prt.percent/i510.line2)*i510.tf_interest),2), 50, 520, 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Interest on US Government bonds and obligations allocated to partner: "+ Math.Round(((prt.percent/i510.line2)*i510.gov_interest),2), 50, 500, 0);
						cb.endText();
					}
				}
			}

			document.close();
		}
	
		
		public void GenerateIA(ref ByteArrayOutputStream os) 
		{
			// Same flow as the MD builder: load the club-level form, then add one partner record
			// per member ID from the Iowa K1 table.
			ReportTaxPrinter2008 reporter = new ReportTaxPrinter2008(club);
			ReportTaxPrinter2008.C1065IA _1065 = reporter.get1065_IA();
			
			// get list of members
			IDbCommand cmd = club.DB.Cmd(
				"select tia2_member " +
				"  from " + club.DB.Prefix + "ICA_TAX08_IA_K1 " +
				"  where tia2_club = @club");
			
			club.DB.Param(cmd, "@club", club.ID);
			ArrayList members = new ArrayList();
			
			using (IDataReader dr = cmd.ExecuteReader())
			{
				while (dr.Read())
				{
					members.Add((int)dr["tia2_member"]);
				}
			}
			ReportTaxPrinter2008.C1065record_IA partner;
			foreach(int member in members)
			{
				partner = reporter.get1065record_IA(member);
				// Unlike MD, the whole record object is handed to addPartner rather than its
				// separate fields.
				_1065.addPartner(partner);
			}
			GenerateIA(_1065, ref os);
		}
		
		/// <summary>
		/// With a null i1065 only the draft page is produced. Otherwise it writes page 1, rotated
		/// partner-schedule pages of 8 rows each, and one K-1 page for each non-resident partner,
		/// in that order.
		/// </summary>
		public void GenerateIA(ReportTaxPrinter2008.C1065IA i1065, ref ByteArrayOutputStream os) 
		{
			
			PdfReader main = new PdfReader(GetSByteFromResource("IRSForms.IA.IA1065.pdf"));
			PdfReader att = new PdfReader(GetSByteFromResource("IRSForms.IA.PartnerSchedule.pdf"));
			PdfReader draft = new PdfReader(GetSByteFromResource("IRSForms.IA.irs_ia.pdf"));
			Document document = new Document(main.getPageSizeWithRotation(1));
			PdfWriter writer = PdfWriter.getInstance(document, os);
			
			document.open();
			PdfContentByte cb = writer.getDirectContent();
			
			document.setPageSize(main.getPageSizeWithRotation(1));
			
			PdfImportedPage page1 = writer.getImportedPage(main, 1);
			PdfImportedPage page2 = writer.getImportedPage(main, 2);
			PdfImportedPage pageAtt = writer.getImportedPage(att, 1);
			PdfImportedPage pageDraft = writer.getImportedPage(draft, 1);
            
			BaseFont bfData = BaseFont.createFont("Courier-Bold", BaseFont.CP1252, false);
			BaseFont bfDebug = BaseFont.createFont("Courier", BaseFont.CP1252, false);
			BaseFont bfText = BaseFont.createFont("Helvetica-Bold", BaseFont.CP1252, false);
			
			// write draft
			document.newPage();
			cb.addTemplate(pageDraft, 1, 0, 0, 1, 0, 0);

			// Here the "ia" coordinates are loaded after the draft page. The draft page needs no
			// lookups, and every LocationX/LocationY call comes after this line.
			LoadLocations("ia");
			
			if(i1065 != null)
			{
				
				// write page 1
				document.newPage();
				cb.addTemplate(page1, 1, 0, 0, 1, 0, 0);
				
				cb.beginText();
				if(IsDraftIA)
				{
					this.ShowDraftText(ref cb);
				}
				// The CYVENO marker uses the Courier-Bold data font at size 10, while the rest of
				// the page uses Helvetica-Bold at size 8.
				cb.setFontAndSize(bfData, 10);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CYVENO", LocationX("1065_CYVENO"), LocationY("1065_CYVENO"), 0);
				
				cb.setFontAndSize(bfText, 8);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("1065_club_ein"), LocationY("1065_club_ein"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("1065_club_name"), LocationY("1065_club_name"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_address, LocationX("1065_club_address"), LocationY("1065_club_address"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_city, LocationX("1065_club_city"), LocationY("1065_club_city"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_state, LocationX("1065_club_state"), LocationY("1065_club_state"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_zip, LocationX("1065_club_zip"), LocationY("1065_club_zip"), 0);
				
				// Amounts are rounded to two places and formatted with "0.00", so 12.5 prints as
				// "12.50" and 0 as "0.00".
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(i1065.line1, 2).ToString("0.00"), LocationX("1065_line1"), LocationY("1065_line1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(i1065.line2, 2).ToString("0.00"), LocationX("1065_line2"), LocationY("1065_line2"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(i1065.line4, 2).ToString("0.00"), LocationX("1065_line4"), LocationY("1065_line4"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(i1065.line5, 2).ToString("0.00"), LocationX("1065_line5"), LocationY("1065_line5"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(i1065.line7, 2).ToString("0.00"), LocationX("1065_line7"), LocationY("1065_line7"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(i1065.line8, 2).ToString("0.00"), LocationX("1065_line8"), LocationY("1065_line8"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(i1065.line9, 2).ToString("0.00"), LocationX("1065_line9"), LocationY("1065_line9"), 0);
				
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "See Attached", LocationX("1065_attached"), LocationY("1065_attached"), 0);

				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, Math.Round(i1065.col5_sum, 2).ToString("0.00"), LocationX("1065_col5_sum"), LocationY("1065_col5_sum"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, Math.Round(i1065.col6_sum, 2).ToString("0.00"), LocationX("1065_col6_sum"), LocationY("1065_col6_sum"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, Math.Round(i1065.col7_sum, 2).ToString("0.00"), LocationX("1065_col7_sum"), LocationY("1065_col7_sum"), 0);
				
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, Math.Round(i1065.income_3y_ago, 2).ToString("0.00"), LocationX("1065_income_3y_ago"), LocationY("1065_income_3y_ago"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, Math.Round(i1065.income_2y_ago, 2).ToString("0.00"), LocationX("1065_income_2y_ago"), LocationY("1065_income_2y_ago"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, Math.Round(i1065.income_1y_ago, 2).ToString("0.00"), LocationX("1065_income_1y_ago"), LocationY("1065_income_1y_ago"), 0);
				cb.endText();
				
				if(i1065.partnership) this.setCheckbox(cb, LocationX("1065_partnership"), LocationY("1065_partnership"));
				if(i1065.llc) this.setCheckbox(cb, LocationX("1065_llc"), LocationY("1065_llc"));
				// The business and attachment boxes are always marked, whatever the data holds.
				this.setCheckbox(cb, LocationX("1065_business"), LocationY("1065_business"));
				this.setCheckbox(cb, LocationX("1065_attachment"), LocationY("1065_attachment"));
				
				// write attachments
				document.setPageSize(att.getPageSizeWithRotation(1));
				document.newPage();
				
				// The matrix (0, 1, -1, 0, width, 0) maps a point (x, y) to (width - y, x). This
				// rotates the schedule a quarter turn and shifts it right by the page width so it
				// lands inside the page. For example, the origin (0, 0) lands at (width, 0).
				cb.addTemplate(pageAtt, 0, 1, -1, 0, att.getPageSizeWithRotation(1).width(), 0);
				
				cb.beginText();
				cb.setFontAndSize(bfData, 10);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CYVENO", LocationX("1065Att_CYVENO"), LocationY("1065Att_CYVENO"), 0);
				
				cb.setFontAndSize(bfText, 9);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("1065Att_club_name"), LocationY("1065Att_club_name"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("1065Att_club_ein"), LocationY("1065Att_club_ein"), 0);
				
				int pos = 0;
				ReportTaxPrinter2008.C1065record_IA partner;
				for(int i = 0; i < i1065.getNumOfPartners(); i++)
				{
					partner = i1065.getPartner(i);
					
					// The Iowa partner schedule holds 8 rows per page. A full page starts a
					// rotated copy of the schedule and repeats the CYVENO marker, the header and
					// the draft text.
					if(pos == 8)
					{
						pos = 0;

						cb.endText();
						
						document.newPage();
						
						cb.addTemplate(pageAtt, 0, 1, -1, 0, att.getPageSizeWithRotation(1).width(), 0);
					
						cb.beginText();
						if(IsDraftIA)
						{
							this.ShowDraftText(ref cb);
						}
						cb.setFontAndSize(bfData, 10);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CYVENO", LocationX("1065Att_CYVENO"), LocationY("1065Att_CYVENO"), 0);
					
						cb.setFontAndSize(bfText, 9);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("1065Att_club_name"), LocationY("1065Att_club_name"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("1065Att_club_ein"), LocationY("1065Att_club_ein"), 0);
					}
					
					// Unlike MD, there is no extra offset: the row shift is just the step times
					// pos, truncated. Row 0 sits exactly at the base coordinates.
					int shift = (int)(LocationY("1065Att_shift") * pos);
					
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.name, LocationX("1065Att_name"), LocationY("1065Att_name") - shift, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.address, LocationX("1065Att_address"), LocationY("1065Att_address") - shift, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, partner.resident ? "R" : "N", LocationX("1065Att_resident"), LocationY("1065Att_resident") - shift, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(partner.ssn), LocationX("1065Att_ssn"), LocationY("1065Att_ssn") - shift, 0);
					// The percent is treated as a fraction and scaled by 100, so 0.125 prints as
					// "12.50%".
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (Math.Round(partner.percent * 100, 2).ToString("0.00")) + "%", LocationX("1065Att_percent"), LocationY("1065Att_percent") - shift, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(partner.col5, 2).ToString("0.00"), LocationX("1065Att_col5"), LocationY("1065Att_col5") - shift, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(partner.col6, 2).ToString("0.00"), LocationX("1065Att_col6"), LocationY("1065Att_col6") - shift, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(partner.col7, 2).ToString("0.00"), LocationX("1065Att_col7"), LocationY("1065Att_col7") - shift, 0);
					
					pos++;
				}
				cb.endText();
				
				// write K1s
				document.setPageSize(main.getPageSizeWithRotation(2));
				ReportTaxPrinter2008.C1065record_IA prt;

				for(int i = 0; i < i1065.getNumOfPartners(); i++)
				{
					prt = i1065.getPartner(i);
					
					// Only non-resident partners get a K-1 page. If every partner is a resident,
					// no K-1 pages are written.
					if(!prt.resident)
					{
						document.newPage();
						// Page 2 of the main form serves as the K-1 template for every
						// non-resident, and each gets a fresh page.
						cb.addTemplate(page2, 1, 0, 0, 1, 0, 0);
						cb.beginText();
						
						if(IsDraftIA)
						{
							this.ShowDraftText(ref cb);
						}
						cb.setFontAndSize(bfData, 10);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "CYVENO", LocationX("k1_CYVENO"), LocationY("k1_CYVENO"), 0);
	
						cb.setFontAndSize(bfText, 9);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i1065.club_name, LocationX("k1_club_name"), LocationY("k1_club_name"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i1065.club_ein), LocationX("k1_club_ein"), LocationY("k1_club_ein"), 0);
						
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, prt.name, LocationX("k1_name"), LocationY("k1_name"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(prt.ssn), LocationX("k1_ssn"), LocationY("k1_ssn"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(prt.line5, 2).ToString("0.00"), LocationX("k1_line5"), LocationY("k1_line5"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(prt.line6, 2).ToString("0.00"), LocationX("k1_line6"), LocationY("k1_line6"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(prt.line8, 2).ToString("0.00"), LocationX("k1_line8"), LocationY("k1_line8"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(prt.line9, 2).ToString("0.00"), LocationX("k1_line9"), LocationY("k1_line9"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(prt.line10, 2).ToString("0.00"), LocationX("k1_line10"), LocationY("k1_line10"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(prt.line11, 2).ToString("0.00"), LocationX("k1_line11"), LocationY("k1_line11"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(prt.line13, 2).ToString("0.00"), LocationX("k1_line13"), LocationY("k1_line13"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(prt.line17, 2).ToString("0.00"), LocationX("k1_line17"), LocationY("k1_line17"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(prt.line18, 2).ToString("0.00"), LocationX("k1_line18"), LocationY("k1_line18"), 0);
						cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, Math.Round(prt.line19, 2).ToString("0.00"), LocationX("k1_line19"), LocationY("k1_line19"), 0);
						
						cb.endText();
					}
				}
			}

			document.close();
		}
		
		/// <summary>
		/// A member value of 0 means no specific member. This leaves the list empty, which the list
		/// overload reads as "all members" when GenerateK1s is true.
		/// </summary>
		public void GenerateMN(bool GenerateM3, bool GenerateK1s, int member, ref ByteArrayOutputStream os)
		{
			ArrayList members = new ArrayList();
			
			if(member != 0) members.Add(member);
			
			GenerateMN(GenerateM3, GenerateK1s, members, ref os);
		}

		/// <summary>
		/// Builds the M3 object only when GenerateM3 is set (null otherwise) and one KPI record per
		/// member. It then hands both to the overload that takes them. The members list is read and
		/// may be changed in place.
		/// </summary>
		public void GenerateMN(bool GenerateM3, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os)
		{
			ReportTaxPrinter2008 reporter = new ReportTaxPrinter2008(club);
			ReportTaxPrinter2008.CM3MN m3 = GenerateM3 ? reporter.getM3_MN() : null;
			
			if(GenerateK1s)
			{
				// A caller-supplied non-empty list limits output to those members. Only an empty
				// list is filled from the Minnesota K1 table.
				if(members.Count == 0)
				{
					// get list of members
					IDbCommand cmd = club.DB.Cmd(
						"select tmn2_member " +
						"  from " + club.DB.Prefix + "ICA_TAX08_MN_K1 " +
						"  where tmn2_club = @club");
					club.DB.Param(cmd, "@club", club.ID);
					
					using (IDataReader dr = cmd.ExecuteReader())
					{
						while (dr.Read())
						{
							members.Add((int)dr["tmn2_member"]);
						}
					}
				}
			}
			else
			{
				// Without K1s the caller's own list is emptied, so no KPI records are built and
				// the list the caller passed in is left empty.
				members.Clear();
			}
				
			ArrayList kpis = new ArrayList();
			ReportTaxPrinter2008.CKPI_MN kpi;
			
			foreach(int member in members)
			{
				// KPI records are built in list order; with an empty list, kpis stays empty.
				kpi = reporter.getKPI_MN(member);
				kpis.Add(kpi);
			}
			
			GenerateMN(m3, kpis, ref os);
		}

	}
}
