/*
 * Builds a New York IT-204 partnership return as one PDF, written to the caller's stream `os`. It
 * lays template pages read from embedded resources, and over them draws text and X-marks at
 * coordinates looked up by key. GenerateNY loads the "ny" coordinate set and imports each template
 * page once. If i204 is marked generated, it emits a schedule page, eight IT-204 pages, a paged
 * partner attachment and, when any partner is a nonresident, a plain text page. After that it adds
 * four IT-204-K1 pages for each partner whose id is in members. The OCR-A font is kept in a
 * temporary TrueType file until the document is closed.
 */
namespace JalmeTro.ClubAccounting.TaxPrinter2007StatePDF 
{ 
	using System;

	using System.IO;


	using System.Collections;

	using System.Resources;

	

	using com.lowagie.text;

	using com.lowagie.text.pdf;


	using JalmeTro.Util;
	
	using static JalmeTro.ClubAccounting.ReportTaxPrinter2007;

	
	public partial class PDFGenerator
	{
		// ***** New York State *****

		/// <summary>
		/// Generate New York State forms IT-204 in PDF format
		/// </summary>
		public void GenerateNY(C204NY i204, 
			ArrayList members,
			ref java.io.ByteArrayOutputStream os)
		{
			// Loads the "ny" set of field positions. Every LocationX/LocationY key used below,
			// such as "p1_club_name" or "att_2_shift", is looked up after this call, so it has to
			// run before any drawing.
			this.LoadLocations("ny");

			// reading PDF templates from assembly
			PdfReader reader_it204 = new PdfReader(GetSByteFromResource("IRSForms.NY.it204.pdf"));
			// Each template is a separate PDF read by resource name. Its pages are imported below
			// and reused through addTemplate rather than copied one at a time.
			PdfReader reader_it204att = new PdfReader(GetSByteFromResource("IRSForms.NY.it204att.pdf"));
			PdfReader reader_it204k1 = new PdfReader(GetSByteFromResource("IRSForms.NY.it204k1.pdf"));
			PdfReader reader_irs_ny = new PdfReader(GetSByteFromResource("IRSForms.NY.irs_ny.pdf"));

			// create document instance
			Document d = new Document(reader_it204.getPageSizeWithRotation(1));

			// create PDF writer instance
			PdfWriter w = PdfWriter.getInstance(d, os);

			// open document for writting
			d.open();

			// get contect of PDF
			PdfContentByte cb = w.getDirectContent();

			// set size of document
			d.setPageSize(reader_it204.getPageSizeWithRotation(1));

			// ***** IT-204 FORM *****

			// import pages
			PdfImportedPage page1_it204 = w.getImportedPage(reader_it204, 1);	// front page of main form
			// The eight IT-204 pages are imported by page number 1 to 8, so the template has to
			// provide that many pages. Each imported page can be placed on any output page any
			// number of times.
			PdfImportedPage page2_it204 = w.getImportedPage(reader_it204, 2);	// next page of main form
			PdfImportedPage page3_it204 = w.getImportedPage(reader_it204, 3);	// next page of main form
			PdfImportedPage page4_it204 = w.getImportedPage(reader_it204, 4);	// next page of main form
			PdfImportedPage page5_it204 = w.getImportedPage(reader_it204, 5);	// next page of main form
			PdfImportedPage page6_it204 = w.getImportedPage(reader_it204, 6);	// next page of main form
			PdfImportedPage page7_it204 = w.getImportedPage(reader_it204, 7);	// next page of main form
			PdfImportedPage page8_it204 = w.getImportedPage(reader_it204, 8);	// next page of main form
			
			// ***** IT-204att FORM *****

			// import pages
			PdfImportedPage page1_it204att = w.getImportedPage(reader_it204att, 1);	// attachment 1
			// The second attachment page is the template for every continuation page of the
			// partner list, so it may be placed several times.
			PdfImportedPage page2_it204att = w.getImportedPage(reader_it204att, 2);	// attachment 2

			// ***** it204k1 Form *****

			// import pages
			PdfImportedPage page1_it204k1 = w.getImportedPage(reader_it204k1, 1);	// attachment k1 page 1
			// The four K-1 pages are placed again for every selected partner, which makes the K-1
			// output four pages per partner.
			PdfImportedPage page2_it204k1 = w.getImportedPage(reader_it204k1, 2);	// attachment k1 page 2
			PdfImportedPage page3_it204k1 = w.getImportedPage(reader_it204k1, 3);	// attachment k1 page 3
			PdfImportedPage page4_it204k1 = w.getImportedPage(reader_it204k1, 4);	// attachment k1 page 4

			// ***** IRS_NY schedule state data page *****
			
			// import page
			PdfImportedPage page1_irs_ny = w.getImportedPage(reader_irs_ny, 1);	// irs_ny schedules page

			// ***** some parameters *****

			// fonts
			BaseFont courierBold = BaseFont.createFont("Courier-Bold", BaseFont.CP1252, false);
			// The standard fonts use the CP1252 encoding and are not embedded (the last argument
			// is false). The OCR-A font below is embedded with Identity-H encoding.
			BaseFont courier = BaseFont.createFont("Courier", BaseFont.CP1252, false);
			BaseFont helveticaBold = BaseFont.createFont("Helvetica-Bold", BaseFont.CP1252, false);

			// ***** OCR-A Extended Font ***** 
			byte[] buffer  = this.GetByteFromResource("OCRAEXT.TTF");

			// create tempfilename
			string tempfile = Path.GetTempFileName() + ".TTF";
			
			// create file
			FileStream f = File.Create(tempfile);

			// write file
			f.Write(buffer, 0, buffer.Length);
			// The font bytes are written to disk because createFont is given a file path here. The
			// file is deleted only after d.close() at the end of the method, so it exists for the
			// whole time the document is being written.
			f.Close();

			// create font
			BaseFont ocra_BaseFont = BaseFont.createFont(tempfile, BaseFont.IDENTITY_H, true);
			
			// common temp variables
			string str = "";
			// str collects only the digits of the club EIN on page 1. j is the shared loop index
			// for that EIN loop and for the per-partner SSN loop in the attachment.
			int j;
			
			// ***** Generation *****


				// generate IT-204 main forms and attachments if club tax data exists
				if (i204!=null && i204.generated)
				{
					// ***** IT-204 FORM *****

					
					d.newPage();

					// The schedule page comes first in the output, ahead of IT-204 page 1. The
					// matrix (1,0,0,1,0,0) places the template unscaled at the page origin, so
					// template and output page sizes have to match for the coordinates to line up.
					cb.addTemplate(page1_irs_ny, 1, 0, 0, 1, 0, 0);

					// Each newPage starts a fresh output page, and the next addTemplate draws that
					// page's form underneath the text that follows.
					d.newPage();
            
					cb.addTemplate(page1_it204, 1, 0, 0, 1, 0, 0);

					// page 1
					cb.beginText();

					// set font
					cb.setFontAndSize(ocra_BaseFont,10);
					// When two setFontAndSize calls follow each other, the last one is in effect,
					// so the text on this page is drawn in Courier 10.
					cb.setFontAndSize(courier,10);

					// General Information
					cb.showTextAligned(Element.ALIGN_LEFT, i204.club_name, LocationX("p1_club_name"), LocationY("p1_club_name"), 0); // Name of partnership
					// Club fields are printed as stored, left-aligned at their keyed positions. A
					// null string would be passed straight to showTextAligned.
					cb.showTextAligned(Element.ALIGN_LEFT, i204.club_address, LocationX("p1_club_address"), LocationY("p1_club_address"), 0); // Business address (number and street)
					cb.showTextAligned(Element.ALIGN_LEFT, i204.club_city, LocationX("p1_club_city"), LocationY("p1_club_city"), 0); // City
					cb.showTextAligned(Element.ALIGN_LEFT, i204.club_state, LocationX("p1_club_state"), LocationY("p1_club_state"), 0);   // State/country
					cb.showTextAligned(Element.ALIGN_LEFT, i204.club_zip, LocationX("p1_club_zip"), LocationY("p1_club_zip"), 0); // ZIP Code

					// Employer Identification Number
					for (j = 0; j < i204.club_ein.Length; j++) 
						if (i204.club_ein[j] >='0' && i204.club_ein[j] <= '9') 
							str += i204.club_ein[j];
					// Non-digit characters are dropped before formatting. For example "12-3456789"
					// becomes "123456789" and then goes to CUtils.formatEIN.
					cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(str), LocationX("p1_club_ein"), LocationY("p1_club_ein"), 0); // EIN

					// business activity
					cb.showTextAligned(Element.ALIGN_LEFT, "Finance", LocationX("p1_business_activity"), LocationY("p1_business_activity"), 0); 

					// principal product
					cb.showTextAligned(Element.ALIGN_LEFT, "Investment Club", LocationX("p1_principal_product"), LocationY("p1_principal_product"), 0); 

					// principal NAIC code
					cb.showTextAligned(Element.ALIGN_LEFT, "525990", LocationX("p1_naic_code"), LocationY("p1_naic_code"), 0); 

					// date_started
					cb.showTextAligned(Element.ALIGN_LEFT, i204.date_started, LocationX("p1_date_started"), LocationY("p1_date_started"), 0); 

					// If C3=2 or 4 enter reason
					if (i204.c3_2 || i204.c3_4) cb.showTextAligned(Element.ALIGN_LEFT, i204.reason, LocationX("p1_reason"), LocationY("p1_reason"), 0); 

			
					// Number of persons (partners)
					cb.showTextAligned(Element.ALIGN_RIGHT, i204.getNumOfPartners() + "", LocationX("p1_num_of_partners_1"), LocationY("p1_num_of_partners_1"), 0); 

					// Number of persons (partners)
					cb.showTextAligned(Element.ALIGN_RIGHT, i204.getNumOfPartners() + "", LocationX("p1_num_of_partners_4"), LocationY("p1_num_of_partners_4"), 0); 


					// Counts partners flagged as full-year or part-year New York State residents.
					// A partner with both flags set counts once, and the total is printed in the
					// resident-partners box.
					int resp = 0;
					for (int p = 0; p < i204.getNumOfPartners(); p++)
					{
						C204record_NY part = i204.getPartner(p);

						if (part.nys_full || part.nys_part) resp++;
					}

					// Counts are right-aligned, so the last digit sits at the keyed X coordinate
					// whether the number has one digit or three.
					cb.showTextAligned(Element.ALIGN_RIGHT, resp + "", LocationX("p1_num_of_res_partners"), LocationY("p1_num_of_res_partners"), 0); 

					// The text block is ended before the setCross calls. The method keeps this
					// order at every X-mark: X-marks are drawn only between endText and the next
					// beginText.
					cb.endText();
		

					// Entity Information

					// C1 check
					if (i204.c1_1) setCross(cb, LocationX("p1_c1_gp"), LocationY("p1_c1_gp"), true);
					// Each C1 flag is checked on its own. If more than one flag is true, more than
					// one entity box is marked, and if none is true, no box is marked.
					if (i204.c1_2) setCross(cb, LocationX("p1_c1_llp"), LocationY("p1_c1_llp"), true);
					if (i204.c1_3) setCross(cb, LocationX("p1_c1_lp"), LocationY("p1_c1_lp"), true);
					if (i204.c1_4) setCross(cb, LocationX("p1_c1_llc"), LocationY("p1_c1_llc"), true);
					if (i204.c1_5) setCross(cb, LocationX("p1_c1_other"), LocationY("p1_c1_other"), true);
		
					// C2 check
					if (i204.c2_1) setCross(cb, LocationX("p1_NewAddress"), LocationY("p1_NewAddress"), true);
					if (i204.c2_2) setCross(cb, LocationX("p1_Initial"), LocationY("p1_Initial"), true);
					if (i204.c2_3) setCross(cb, LocationX("p1_Amended"), LocationY("p1_Amended"), true);
					if (i204.c2_4) setCross(cb, LocationX("p1_Final"), LocationY("p1_Final"), true);

					// C3 check
					if (i204.c3_1) setCross(cb, LocationX("p1_2YearsAgo_Yes"), LocationY("p1_2YearsAgo_Yes"), true);
					if (i204.c3_2) setCross(cb, LocationX("p1_2YearsAgo_No"), LocationY("p1_2YearsAgo_No"), true);
					if (i204.c3_3) setCross(cb, LocationX("p1_1YearAgo_Yes"), LocationY("p1_1YearAgo_Yes"), true);
					if (i204.c3_4) setCross(cb, LocationX("p1_1YearAgo_No"), LocationY("p1_1YearAgo_No"), true);

			
					// B1: Entity is:
					setCross(cb, LocationX("p1_lineB1_No"), LocationY("p1_lineB1_No"), true);
		
					// General info: doing business in foreign country or US possession
					setCross(cb, LocationX("p1_lineG1_No"), LocationY("p1_lineG1_No"), true);
		
					// General info: foreign partners
					setCross(cb, LocationX("p1_lineG2_No"), LocationY("p1_lineG2_No"), true);

					// General info: H
					setCross(cb, LocationX("p1_line_HNo"), LocationY("p1_line_HNo"), true);

					// General info: I
					setCross(cb, LocationX("p1_line_INo"), LocationY("p1_line_INo"), true);

					// General info: K
					setCross(cb, LocationX("p1_line_KNo"), LocationY("p1_line_KNo"), true);

					// General info: M
					setCross(cb, LocationX("p1_line_MNo"), LocationY("p1_line_MNo"), true);

					// General info: O
					setCross(cb, LocationX("p1_line_ONo"), LocationY("p1_line_ONo"), true);			 

					// General info: D1
					setCross(cb, LocationX("p1_line_D1No"), LocationY("p1_line_D1No"), true);			 

					// General info: J Final return;
					if (i204.lineJ) setCross(cb, LocationX("p1_line_JYes"), LocationY("p1_line_JYes"), true);
					
					// General info: L
					if (i204.lineL) setCross(cb, LocationX("p1_line_LYes"), LocationY("p1_line_LYes"), true);

					// General info: N
					if (i204.lineN) setCross(cb, LocationX("p1_line_NYes"), LocationY("p1_line_NYes"), true);


					// General info: J
					if (!i204.lineJ) setCross(cb, LocationX("p1_line_JNo"), LocationY("p1_line_JNo"), true);

					// General info: L
					if (!i204.lineL) setCross(cb, LocationX("p1_line_LNo"), LocationY("p1_line_LNo"), true);

					// General info: N
					if (!i204.lineN) setCross(cb, LocationX("p1_line_NNo"), LocationY("p1_line_NNo"), true);

					// create new page
					d.newPage();

					// Pages 2, 3, 4, 7 and 8 of IT-204 take no values from i204. On each of them
					// only the blank form is placed, inside an empty text block.
					cb.addTemplate(page2_it204, 1, 0, 0, 1, 0, 0);

					// page 2
					cb.beginText();

					cb.setFontAndSize(ocra_BaseFont,10);

					cb.endText();

					// create new page
					d.newPage();

					cb.addTemplate(page3_it204, 1, 0, 0, 1, 0, 0);

					// page 3
					cb.beginText();

					cb.setFontAndSize(ocra_BaseFont,10);

					cb.endText();

					// create new page
					d.newPage();

					cb.addTemplate(page4_it204, 1, 0, 0, 1, 0, 0);

					// page 4
					cb.beginText();

					cb.setFontAndSize(ocra_BaseFont,10);

					cb.endText();

					// create new page
					d.newPage();

					cb.addTemplate(page5_it204, 1, 0, 0, 1, 0, 0);

					// page 5
					cb.beginText();

					cb.setFontAndSize(ocra_BaseFont,10);
					cb.setFontAndSize(courier,10);

					// Zero amounts print nothing. Other amounts are rounded to whole numbers and
					// end in a period. For example 1234.6 prints "1235." and -12.4 prints "-12.".
					// Right alignment lines up the last digit at the keyed column.
					cb.showTextAligned(Element.ALIGN_RIGHT, i204.line91==0 ? "" : i204.line91.ToString("0") + ".", LocationX("p5_line91"), LocationY("p5_line91"), 0); 
					cb.showTextAligned(Element.ALIGN_RIGHT, i204.line92==0 ? "" : i204.line92.ToString("0") + ".", LocationX("p5_line92"), LocationY("p5_line92"), 0); 
					cb.showTextAligned(Element.ALIGN_RIGHT, i204.line94==0 ? "" : i204.line94.ToString("0") + ".", LocationX("p5_line94"), LocationY("p5_line94"), 0); 
					cb.showTextAligned(Element.ALIGN_RIGHT, i204.line95==0 ? "" : i204.line95.ToString("0") + ".", LocationX("p5_line95"), LocationY("p5_line95"), 0); 
					cb.showTextAligned(Element.ALIGN_RIGHT, i204.line97==0 ? "" : i204.line97.ToString("0") + ".", LocationX("p5_line97"), LocationY("p5_line97"), 0); 
					cb.showTextAligned(Element.ALIGN_RIGHT, i204.line99==0 ? "" : i204.line99.ToString("0") + ".", LocationX("p5_line99"), LocationY("p5_line99"), 0); 
					cb.showTextAligned(Element.ALIGN_RIGHT, i204.line102==0 ? "" : i204.line102.ToString("0") + ".", LocationX("p5_line102"), LocationY("p5_line102"), 0); 
					cb.showTextAligned(Element.ALIGN_RIGHT, i204.line103==0 ? "" : i204.line103.ToString("0") + ".", LocationX("p5_line103"), LocationY("p5_line103"), 0); 
					cb.showTextAligned(Element.ALIGN_RIGHT, i204.line104==0 ? "" : i204.line104.ToString("0") + ".", LocationX("p5_line104"), LocationY("p5_line104"), 0); 
					cb.showTextAligned(Element.ALIGN_RIGHT, i204.line106==0 ? "" : i204.line106.ToString("0") + ".", LocationX("p5_line106"), LocationY("p5_line106"), 0); 
					cb.showTextAligned(Element.ALIGN_RIGHT, i204.line106b_1==0 ? "" : i204.line106b_1.ToString("0") + ".", LocationX("p5_line106b_1"), LocationY("p5_line106b_1"), 0); 
					cb.showTextAligned(Element.ALIGN_RIGHT, i204.line106b_2==0 ? "" : i204.line106b_2.ToString("0") + ".", LocationX("p5_line106b_2"), LocationY("p5_line106b_2"), 0); 

					cb.endText();

					// create new page
					d.newPage();

					cb.addTemplate(page6_it204, 1, 0, 0, 1, 0, 0);

					// page 6
					cb.beginText();
					cb.setFontAndSize(ocra_BaseFont,10);
					cb.setFontAndSize(courier,10);

					cb.showTextAligned(Element.ALIGN_LEFT, i204.line107_num, LocationX("p6_line107_num"), LocationY("p6_line107_num"), 0);
					cb.showTextAligned(Element.ALIGN_LEFT, i204.line107a==0 ? "" : i204.line107a.ToString("0") + ".", LocationX("p6_line107a"), LocationY("p6_line107a"), 0); 
					cb.showTextAligned(Element.ALIGN_LEFT, i204.line107b, LocationX("p6_line107b"), LocationY("p6_line107b"), 0); 
					cb.showTextAligned(Element.ALIGN_LEFT, i204.line108==0 ? "" : i204.line108.ToString("0") + ".", LocationX("p6_line108"), LocationY("p6_line108"), 0);
					cb.showTextAligned(Element.ALIGN_LEFT, i204.line109_num, LocationX("p6_line109_num"), LocationY("p6_line109_num"), 0); 
					cb.showTextAligned(Element.ALIGN_LEFT, i204.line109a==0 ? "" : i204.line109a.ToString("0") + ".", LocationX("p6_line109a"), LocationY("p6_line109a"), 0); 
					cb.showTextAligned(Element.ALIGN_LEFT, i204.line109b, LocationX("p6_line109b"), LocationY("p6_line109b"), 0); 
					cb.showTextAligned(Element.ALIGN_LEFT, i204.line110==0 ? "" : i204.line110.ToString("0") + ".", LocationX("p6_line110"), LocationY("p6_line110"), 0); 

					cb.endText();

					// create new page
					d.newPage();

					cb.addTemplate(page7_it204, 1, 0, 0, 1, 0, 0);

					// page 7
					cb.beginText();

					cb.setFontAndSize(ocra_BaseFont, 10);

					cb.endText();

					// No for 117
					setCross(cb, LocationX("p7_line_117No"), LocationY("p7_line_117No"), true);

					// create new page
					d.newPage();

					cb.addTemplate(page8_it204, 1, 0, 0, 1, 0, 0);

					// page 8
					cb.beginText();

					cb.setFontAndSize(ocra_BaseFont,10);

					cb.endText();

					// ***** ATTACHMENT TO IT-204 (Pages 1 & 2) *****

					// create new page
					d.newPage();

					// The attachment lists every partner who is not flagged nys_nonres. Page 1
					// holds 9 rows and every continuation page holds 10.
					cb.addTemplate(page1_it204att, 1, 0, 0, 1, 0, 0);

					// page 1
					cb.beginText();

					// cpart counts the partners that will have a row in the attachment, which is
					// the number needed to work out the page total before any row is drawn.
					int cpart = 0;

					for (int p = 0; p < i204.getNumOfPartners(); p++)
					{
						C204record_NY part = i204.getPartner(p);

						if (!part.nys_nonres) cpart++;
					}

					// Adding 1 makes up for the first page having one row fewer: n pages hold
					// 10n-1 rows. For example cpart=9 gives ceil(10/10)=1 page, cpart=10 gives
					// ceil(11/10)=2, and cpart=0 gives ceil(0.1)=1.
					int pages = (int)System.Math.Round(System.Math.Ceiling((((double)(cpart + 1)) / 10)),0);

					// Always add one more page, or the last page of the document does not show up
																	
					// produce at least 1 page
					if (pages == 0) pages = 1;

					// set font
					cb.setFontAndSize(ocra_BaseFont, 10);
					// Courier, set last, is the font used for the header fields and the rows on
					// this page.
					cb.setFontAndSize(courier, 10);


					// club name
					cb.showTextAligned(Element.ALIGN_LEFT, i204.club_name, LocationX("att_club_name"), LocationY("att_club_name"), 0);
					// The EIN here is formatted from club_ein as stored, without the digit
					// filtering applied for page 1.
					cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i204.club_ein), LocationX("att_ein"), LocationY("att_ein"), 0);
					
					// total count of pages
					cb.showTextAligned(Element.ALIGN_LEFT, 1 + "", LocationX("att_page_num"), LocationY("att_page_num"), 0);
					// Page 1 always shows "1" as its own number and the computed total.
					// Continuation pages print pagecounter in the same way.
					cb.showTextAligned(Element.ALIGN_LEFT, pages + "", LocationX("att_num_of_pages"), LocationY("att_num_of_pages"), 0);
				
					// Calculate number of pages
					// Define number of records
					// Define curr record line

					int line = 0;
					// line is the row index on the current page and starts again at 0 on each new
					// page. partner_num is the row number printed on the form and keeps counting
					// across pages and into the blank filler rows.
					int partner_num = 1;

					// nonres counts the partners left out of the list. When it is not zero, it
					// triggers the extra statement page and appears in that page's text.
					int nonres = 0;
					int pagecounter = 1;

					// fill partners
					for (int p = 0; p < i204.getNumOfPartners(); p++)
					{
						// get partner num p
						C204record_NY part = i204.getPartner(p);

						if (part.nys_nonres) nonres ++;
						else
						{
							if ( (pagecounter != 1 && line == 10) || (pagecounter == 1 && line == 9) )
							{
								// close text
								pagecounter++;
								line = 0;
								// The open text block is closed before the page break, and a new
								// block is opened on the continuation page, so begin and end calls
								// stay paired.
								cb.endText();

								// create interceptor for next page							
								d.newPage();

								// create next page
								cb.addTemplate(page2_it204att, 1, 0, 0, 1, 0, 0);

								// next page
								cb.beginText();

								// set font
								cb.setFontAndSize(ocra_BaseFont, 10);
								// Continuation pages use keys prefixed "att_2_" because their form
								// layout differs from page 1, which uses plain "att_".
								cb.setFontAndSize(courier, 10);

								// page numbers
								cb.showTextAligned(Element.ALIGN_LEFT,pagecounter + "", LocationX("att_2_page_num"), LocationY("att_2_page_num"), 0);
								cb.showTextAligned(Element.ALIGN_LEFT, pages + "", LocationX("att_2_num_of_pages"), LocationY("att_2_num_of_pages"), 0);	
							}


							// text
							string part_ssn = "";

							// The same digit filtering as the EIN is applied to each partner SSN
							// before CUtils.formatSSN.
							for (j = 0; j < part.ssn.Length; j++) 
								if (part.ssn[j] >='0' && part.ssn[j] <= '9') 
									part_ssn += part.ssn[j];
				

							// print 3 times in firts column
							cb.showTextAligned(Element.ALIGN_RIGHT, partner_num + "", LocationX("att_" + (pagecounter==1 ? "" : "2_")+"partner_num_1"), LocationY("att_" + (pagecounter==1 ? "" : "2_")+"partner_num_1") - line * LocationY("att_" + (pagecounter==1 ? "" : "2_")+"shift"), 0); 
							cb.showTextAligned(Element.ALIGN_RIGHT, partner_num + "", LocationX("att_" + (pagecounter==1 ? "" : "2_")+"partner_num_2"), LocationY("att_" + (pagecounter==1 ? "" : "2_")+"partner_num_2") - line * LocationY("att_" + (pagecounter==1 ? "" : "2_")+"shift"), 0);
							cb.showTextAligned(Element.ALIGN_RIGHT, partner_num + "", LocationX("att_" + (pagecounter==1 ? "" : "2_")+"partner_num_3"), LocationY("att_" + (pagecounter==1 ? "" : "2_")+"partner_num_3") - line * LocationY("att_" + (pagecounter==1 ? "" : "2_")+"shift"), 0);
							cb.showTextAligned(Element.ALIGN_LEFT, part.name, LocationX("att_" + (pagecounter==1 ? "" : "2_")+"name"), LocationY("att_" + (pagecounter==1 ? "" : "2_")+"name") - line * LocationY("att_" + (pagecounter==1 ? "" : "2_")+"shift"), 0);
							cb.showTextAligned(Element.ALIGN_LEFT, part.address1, LocationX("att_" + (pagecounter==1 ? "" : "2_")+"address"), LocationY("att_" + (pagecounter==1 ? "" : "2_")+"address") - line * LocationY("att_" + (pagecounter==1 ? "" : "2_")+"shift"), 0);	
							// City, state and ZIP are joined with single spaces into one second
							// address line.
							cb.showTextAligned(Element.ALIGN_LEFT, part.city + " " + part.state + " " + part.zip, LocationX("att_" + (pagecounter==1 ? "" : "2_")+"address2"), LocationY("att_" + (pagecounter==1 ? "" : "2_")+"address2") - line * LocationY("att_" + (pagecounter==1 ? "" : "2_")+"shift"), 0);	
							cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatSSN(part_ssn), LocationX("att_" + (pagecounter==1 ? "" : "2_")+"ssn"), LocationY("att_" + (pagecounter==1 ? "" : "2_")+"ssn") - line * LocationY("att_" + (pagecounter==1 ? "" : "2_")+"shift"), 0);	
							// The ownership percent is printed with two decimals, for example 12.5
							// as "12.50".
							cb.showTextAligned(Element.ALIGN_RIGHT, part.percent.ToString("0.00"), LocationX("att_" + (pagecounter==1 ? "" : "2_")+"percent"), LocationY("att_" + (pagecounter==1 ? "" : "2_")+"percent") - line * LocationY("att_" + (pagecounter==1 ? "" : "2_")+"shift"), 0);	

							// Text mode is closed so the residency X-marks can be drawn. It is
							// reopened afterwards so the next row or page break finds an open text
							// block.
							cb.endText();
					
							// X-mark for NYS
							if (part.nys_full || part.nys_part) setCross(cb, LocationX("att_" + (pagecounter==1 ? "" : "2_")+"nys"), LocationY("att_" + (pagecounter==1 ? "" : "2_")+"nys") - line * LocationY("att_" + (pagecounter==1 ? "" : "2_")+"shift"), true);
							// X-mark for NYC
							if (part.nyc_full || part.nyc_part) setCross(cb, LocationX("att_" + (pagecounter==1 ? "" : "2_")+"nyc"), LocationY("att_" + (pagecounter==1 ? "" : "2_")+"nyc") - line * LocationY("att_" + (pagecounter==1 ? "" : "2_")+"shift"), true);
							// X-mark for Yonkers
							if (part.yonkers_full || part.yonkers_part) setCross(cb, LocationX("att_" + (pagecounter==1 ? "" : "2_")+"yonkers"), LocationY("att_" + (pagecounter==1 ? "" : "2_")+"yonkers") - line * LocationY("att_" + (pagecounter==1 ? "" : "2_")+"shift"), true);

							// reestablish text mode

							cb.beginText();

							// increment current line
							line++;
							// line and partner_num advance only for listed partners, so
							// nonresidents leave no gaps in the numbering.
							partner_num++;
						}
					}
		
					// fill rest of lines
					int line2 = line;
					
					while (line2 < (pagecounter==1 ? 9 : 10))
					{
						// These filler rows use `line` for their position, and line2 only limits
						// the loop. Both values start equal and increase together.
						cb.showTextAligned(Element.ALIGN_RIGHT, partner_num + "", LocationX("att_" + (pagecounter==1 ? "" : "2_")+"partner_num_1"), LocationY("att_" + (pagecounter==1 ? "" : "2_")+"partner_num_1") - line * LocationY("att_" + (pagecounter==1 ? "" : "2_")+"shift"), 0);
						cb.showTextAligned(Element.ALIGN_RIGHT, partner_num + "", LocationX("att_" + (pagecounter==1 ? "" : "2_")+"partner_num_2"), LocationY("att_" + (pagecounter==1 ? "" : "2_")+"partner_num_2") - line * LocationY("att_" + (pagecounter==1 ? "" : "2_")+"shift"), 0);
						cb.showTextAligned(Element.ALIGN_RIGHT, partner_num + "", LocationX("att_" + (pagecounter==1 ? "" : "2_")+"partner_num_3"), LocationY("att_" + (pagecounter==1 ? "" : "2_")+"partner_num_3") - line * LocationY("att_" + (pagecounter==1 ? "" : "2_")+"shift"), 0);

						// increment counter
						partner_num++;
						line++;
						line2++;
					}
		
					// This closes the text block that is open after the last partner row, or after
					// the header when no row was drawn.
					cb.endText();
			

					// ADDITIONAL PAGE FOR NONRESIDENTS
					if (nonres != 0)
					{
						// The nonresident statement page has no template. Its text uses fixed
						// coordinates in points, measured from the bottom-left corner of the page,
						// instead of keyed locations.
						d.newPage();

						cb.beginText();
				
						// set font
						cb.setFontAndSize(helveticaBold, 12);
						// Only the title is 12 point. The header and bullet lines after it are
						// Helvetica-Bold at 9 point, with 20 points between lines.
						cb.showTextAligned(Element.ALIGN_LEFT, "Attachment to 2007 Form IT-204", 50, 750, 0);

						cb.setFontAndSize(helveticaBold, 9);
						cb.showTextAligned(Element.ALIGN_LEFT, "CLUB NAME : " + i204.club_name, 50, 730, 0);
						cb.showTextAligned(Element.ALIGN_LEFT, "CLUB ADDRESS : " + i204.club_address + " " + i204.club_city + " " + i204.club_state + " " + i204.club_zip, 50, 710, 0);
						cb.showTextAligned(Element.ALIGN_LEFT, "CLUB TAX ID : " + CUtils.formatEIN(i204.club_ein), 50, 690, 0);
						 
						cb.showTextAligned(Element.ALIGN_LEFT, "• This partnership has no income derived from New York sources. ", 50, 580, 0);
						cb.showTextAligned(Element.ALIGN_LEFT, "• All other Article 22 partners in the partnership are nonresidents of New York State", 50, 560, 0);
						// The count printed here is the number of partners skipped in the
						// attachment because nys_nonres is set.
						cb.showTextAligned(Element.ALIGN_LEFT, "• There are a total of " + nonres + " nonresident partners.", 50, 540, 0);
						cb.showTextAligned(Element.ALIGN_LEFT, "• If at any time in the course of an audit it is deemed necessary to have copies of " , 50, 520, 0);
						cb.showTextAligned(Element.ALIGN_LEFT, "  Forms IT-204-IP for nonresident partners, we will supply this information.", 50, 500, 0);
				
						cb.endText(); 
					}
				}

				// K partners report

				if (i204!=null && members.Count>0)
				{

					// Unlike the IT-204 section, this part runs even when i204.generated is false.
					// It needs only a non-null i204 and a non-empty members list.
					for (int p = 0; p < i204.getNumOfPartners(); p++)
					{
						C204record_NY part = i204.getPartner(p);

						// Output follows the partner order in i204, not the order of members. An
						// id listed twice in members still produces one K-1, and ids that match no
						// partner are ignored.
						if (members.Contains(part.id))
						{
							// ***** IT-204K1 FORM *****

							d.newPage();

							// Each selected partner gets the same four imported K-1 pages, placed
							// one after another.
							cb.addTemplate(page1_it204k1, 1, 0, 0, 1, 0, 0);

							cb.beginText();

							// set font
							cb.setFontAndSize(ocra_BaseFont, 10);
							cb.setFontAndSize(courier, 10);

							// club info
							cb.showTextAligned(Element.ALIGN_LEFT, i204.club_name, LocationX("k1_p1_club_name"), LocationY("k1_p1_club_name"), 0);
							cb.showTextAligned(Element.ALIGN_LEFT, CUtils.formatEIN(i204.club_ein), LocationX("k1_p1_club_ein"), LocationY("k1_p1_club_ein"), 0);

							// partner info
							cb.showTextAligned(Element.ALIGN_LEFT, part.name, LocationX("k1_p1_name"), LocationY("k1_p1_name"), 0);
							// On the K-1, the two address lines are joined with a space. The
							// attachment above uses only address1.
							cb.showTextAligned(Element.ALIGN_LEFT, part.address1 + " " + part.address2, LocationX("k1_p1_address"), LocationY("k1_p1_address"), 0);
						
							// formatted ssn
							string ssn = CUtils.formatSSN(part.ssn);

							// The K-1 SSN is formatted from part.ssn as stored, without the digit
							// filtering used in the attachment.
							cb.showTextAligned(Element.ALIGN_LEFT, ssn, LocationX("k1_p1_ssn"), LocationY("k1_p1_ssn"), 0);

							// city, state, zip

							cb.showTextAligned(Element.ALIGN_LEFT, part.city, LocationX("k1_p1_city"), LocationY("k1_p1_city"), 0);
							cb.showTextAligned(Element.ALIGN_LEFT, part.state, LocationX("k1_p1_state"), LocationY("k1_p1_state"), 0);
							cb.showTextAligned(Element.ALIGN_LEFT, part.zip, LocationX("k1_p1_zip"), LocationY("k1_p1_zip"), 0);

							// 1) Distributive share items

							cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(part.d1_1, false, true) + ".", LocationX("k1_p1_d1_1_int"), LocationY("k1_p1_d1_1_int"), 0);
							cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(part.d1_1, false, true), LocationX("k1_p1_d1_1_float"), LocationY("k1_p1_d1_1_float"), 0);

							cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(part.d1_2, false, true) + ".", LocationX("k1_p1_d1_2_int"), LocationY("k1_p1_d1_2_int"), 0);
							cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(part.d1_2, false, true), LocationX("k1_p1_d1_2_float"), LocationY("k1_p1_d1_2_float"), 0);

							cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(part.d1_3, false, true) + ".", LocationX("k1_p1_d1_3_int"), LocationY("k1_p1_d1_3_int"), 0);
							cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(part.d1_3, false, true), LocationX("k1_p1_d1_3_float"), LocationY("k1_p1_d1_3_float"), 0);

							// 2) Additions and subtractions - New York

							cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(part.d2_1, false, true) + ".", LocationX("k1_p1_d2_1_int"), LocationY("k1_p1_d2_1_int"), 0);
							cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(part.d2_1, false, true), LocationX("k1_p1_d2_1_float"), LocationY("k1_p1_d2_1_float"), 0);

							cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(part.d2_2, false, true) + ".", LocationX("k1_p1_d2_2_int"), LocationY("k1_p1_d2_2_int"), 0);
							cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(part.d2_2, false, true), LocationX("k1_p1_d2_2_float"), LocationY("k1_p1_d2_2_float"), 0);

							cb.showTextAligned(Element.ALIGN_RIGHT, CUtils.getIntPart(part.d2_3, false, true) + ".", LocationX("k1_p1_d2_3_int"), LocationY("k1_p1_d2_3_int"), 0);
							cb.showTextAligned(Element.ALIGN_LEFT, CUtils.getFloatPart(part.d2_3, false, true), LocationX("k1_p1_d2_3_float"), LocationY("k1_p1_d2_3_float"), 0);

							// D3 - start-end date

							cb.showTextAligned(Element.ALIGN_LEFT, part.start_date, LocationX("k1_p1_start_date"), LocationY("k1_p1_start_date"), 0);
							// Start and end dates are strings printed as given.
							cb.showTextAligned(Element.ALIGN_LEFT, part.end_date, LocationX("k1_p1_end_date"), LocationY("k1_p1_end_date"), 0);

							// Text mode is closed before the K-1 X-marks, in the same order used
							// on IT-204 page 1.
							cb.endText();
				

							// X-marks

							// final
							if (part.final) setCross(cb, LocationX("k1_p1_final"), LocationY("k1_p1_final"), true);

							// amended
							if (part.amended) setCross(cb, LocationX("k1_p1_amended"), LocationY("k1_p1_amended"), true);

							// item D: general partner
							if (part.lineD_general) setCross(cb, LocationX("k1_p1_lineD_general"), LocationY("k1_p1_lineD_general"), true);

							// item D: limited partner
							if (part.lineD_limited) setCross(cb, LocationX("k1_p1_lineD_limited"), LocationY("k1_p1_lineD_limited"), true);

							// item E: partner is always an individual
							setCross(cb, LocationX("k1_p1_lineE_individual"), LocationY("k1_p1_lineE_individual"), true);

							// item G
							if (part.lineG) setCross(cb, LocationX("k1_p1_lineGYes"), LocationY("k1_p1_lineGYes"), true);
							else setCross(cb, LocationX("k1_p1_lineGNo"), LocationY("k1_p1_lineGNo"), true);

							// N
							if (part.nyc_full) setCross(cb, LocationX("k1_p1_nyc_full"), LocationY("k1_p1_nyc_full"), true);

							// O
							if (part.nys_full) setCross(cb, LocationX("k1_p1_nys_full"), LocationY("k1_p1_nys_full"), true);

							// P
							if (part.yonkers_full) setCross(cb, LocationX("k1_p1_yonkers_full"), LocationY("k1_p1_yonkers_full"), true);

							// Q
							if (part.nyc_part) setCross(cb, LocationX("k1_p1_nyc_part"), LocationY("k1_p1_nyc_part"), true);

							// R
							if (part.nys_part) setCross(cb, LocationX("k1_p1_nys_part"), LocationY("k1_p1_nys_part"), true);

							// S
							if (part.yonkers_part) setCross(cb, LocationX("k1_p1_yonkers_part"), LocationY("k1_p1_yonkers_part"), true);

							// U
							if (part.nys_nonres) setCross(cb, LocationX("k1_p1_nys_nonres"), LocationY("k1_p1_nys_nonres"), true);

							// V
							if (part.yonkers_nonres) setCross(cb, LocationX("k1_p1_yonkers_nonres"), LocationY("k1_p1_yonkers_nonres"), true);

							// ***** next page it204k1 page 2 *****

							d.newPage();

							// Page 2 of the K-1 holds the partner's whole-number line amounts.
							cb.addTemplate(page2_it204k1, 1, 0, 0, 1, 0, 0);

							cb.beginText();

							// set font
							cb.setFontAndSize(ocra_BaseFont, 10);
							cb.setFontAndSize(courier, 10);

							// 5) business adjustments

							cb.showTextAligned(Element.ALIGN_RIGHT, part.line_5.ToString("0") == "0" ? "" : part.line_5.ToString("0") + ".", LocationX("k1_p2_line_5"), LocationY("k1_p2_line_5"), 0);
							cb.showTextAligned(Element.ALIGN_RIGHT, part.line_6.ToString("0") == "0" ? "" : part.line_6.ToString("0") + ".", LocationX("k1_p2_line_6"), LocationY("k1_p2_line_6"), 0);
							cb.showTextAligned(Element.ALIGN_RIGHT, part.line_8.ToString("0") == "0" ? "" : part.line_8.ToString("0") + ".", LocationX("k1_p2_line_8"), LocationY("k1_p2_line_8"), 0);
							cb.showTextAligned(Element.ALIGN_RIGHT, part.line_9.ToString("0") == "0" ? "" : part.line_9.ToString("0") + ".", LocationX("k1_p2_line_9"), LocationY("k1_p2_line_9"), 0);
							cb.showTextAligned(Element.ALIGN_RIGHT, part.line_11.ToString("0") == "0" ? "" : part.line_11.ToString("0") + ".", LocationX("k1_p2_line_11"), LocationY("k1_p2_line_11"), 0);

							cb.showTextAligned(Element.ALIGN_RIGHT, part.line_13.ToString("0") == "0" ? "" : part.line_13.ToString("0") + ".", LocationX("k1_p2_line_13"), LocationY("k1_p2_line_13"), 0);
							cb.showTextAligned(Element.ALIGN_RIGHT, part.line_16.ToString("0") == "0" ? "" : part.line_16.ToString("0") + ".", LocationX("k1_p2_line_16"), LocationY("k1_p2_line_16"), 0);
							cb.showTextAligned(Element.ALIGN_RIGHT, part.line_17.ToString("0") == "0" ? "" : part.line_17.ToString("0") + ".", LocationX("k1_p2_line_17"), LocationY("k1_p2_line_17"), 0);
							cb.showTextAligned(Element.ALIGN_RIGHT, part.line_18.ToString("0") == "0" ? "" : part.line_18.ToString("0") + ".", LocationX("k1_p2_line_18"), LocationY("k1_p2_line_18"), 0);

							// The `_num` and `b` entries are strings printed right-aligned as
							// given. Only the amount entries use the rounding and blank-if-zero
							// rule.
							cb.showTextAligned(Element.ALIGN_RIGHT, part.line_20_num, LocationX("k1_p2_line_20_num"), LocationY("k1_p2_line_20_num"), 0);

							// The condition is reversed compared with the lines above, but the
							// result is the same: a value that rounds to zero prints blank, and
							// any other value prints with a trailing period.
							cb.showTextAligned(Element.ALIGN_RIGHT, part.line_20a.ToString("0") != "0" ? part.line_20a.ToString("0") + "." : "", LocationX("k1_p2_line_20a"), LocationY("k1_p2_line_20a"), 0);
							cb.showTextAligned(Element.ALIGN_RIGHT, part.line_20b, LocationX("k1_p2_line_20b"), LocationY("k1_p2_line_20b"), 0);
							cb.showTextAligned(Element.ALIGN_RIGHT, part.line_21.ToString("0") != "0" ? part.line_21.ToString("0") + "." : "", LocationX("k1_p2_line_21"), LocationY("k1_p2_line_21"), 0);

							cb.endText();

							// next page

							d.newPage();

							cb.addTemplate(page3_it204k1, 1, 0, 0, 1, 0, 0);

							cb.beginText();
							// set font
							cb.setFontAndSize(ocra_BaseFont, 10);
							cb.setFontAndSize(courier, 10);

							// 22) New York resident itemized

							cb.showTextAligned(Element.ALIGN_RIGHT, part.line_22_num, LocationX("k1_p3_line_22_num"), LocationY("k1_p3_line_22_num"), 0);
							cb.showTextAligned(Element.ALIGN_RIGHT, part.line_22a.ToString("0") != "0" ? part.line_22a.ToString("0") + "." : "", LocationX("k1_p3_line_22a"), LocationY("k1_p3_line_22a"), 0);
							cb.showTextAligned(Element.ALIGN_RIGHT, part.line_22b, LocationX("k1_p3_line_22b"), LocationY("k1_p3_line_22b"), 0);

							// 23) All other items
							
							cb.showTextAligned(Element.ALIGN_RIGHT, part.line_23.ToString("0") != "0" ? part.line_23.ToString("0") + "." : "", LocationX("k1_p3_line_23"), LocationY("k1_p3_line_23"), 0);

							cb.endText();
							// next page
							d.newPage();

							// Page 4 of the K-1 is placed as a blank form only. Its text block
							// draws nothing.
							cb.addTemplate(page4_it204k1, 1, 0, 0, 1, 0, 0);

							cb.beginText();
							// set font
							cb.setFontAndSize(ocra_BaseFont, 10);

							// Each K-1 ends with its text block closed, so the next partner, or
							// d.close(), starts with no text block open.
							cb.endText();
					
						}
					}
				}

			// close document
			d.close();

			// deleting temp font file
			File.Delete(tempfile);
		}


	}
}
