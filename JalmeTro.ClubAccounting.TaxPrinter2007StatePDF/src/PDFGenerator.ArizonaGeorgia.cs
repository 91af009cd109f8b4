/*
 * Builds PDF tax packets for a club. It stamps text and checkboxes over pages imported from blank
 * form PDFs that are embedded as resources, in two families, AZ and GA. Each family has three
 * overloads chained in order: a single-member wrapper turns one id (0 meaning none) into a list; a
 * middle overload reads the club's K-1 member ids from the database and builds report objects
 * through ReportTaxPrinter2007; the last overload writes pages to the caller's stream. Every
 * packet starts with a reference page, then the main return pages when a return object is given,
 * then the partner pages. The stream holds a finished PDF only after document.close() at the end
 * of the last overload.
 */
using System;
using System.Collections;
using java.io;
using com.lowagie.text;
using com.lowagie.text.pdf;
using System.Data;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.TaxPrinter2007StatePDF;

namespace JalmeTro.ClubAccounting.TaxPrinter2007StatePDF
{
	public partial class PDFGenerator
	{
		/// <summary>
		/// Wraps one member id into a list for the list overload. Member 0 leaves the list empty,
		/// and the list overload flags every member's K-1 for printing when the list is empty.
		/// Example: member 42 gives [42], so only that member's K-1 prints.
		/// </summary>
		public void GenerateAZ(bool Generate165, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)
		{
			ArrayList _members = new ArrayList();
			if (member != 0)
			{
				_members.Add(member);
			}
			GenerateAZ(Generate165, GenerateK1s, _members, ref os);
		}

		/// <summary>
		/// Builds a K-1 object for every member id in the club's AZ K-1 table, not only the
		/// requested ones, because the Schedule E listing in the page overload names all of them.
		/// The members list only sets each object's print flag. The list passed in is changed when
		/// GenerateK1s is false.
		/// </summary>
		public void GenerateAZ(bool Generate165, bool GenerateK1s, ArrayList members, ref java.io.ByteArrayOutputStream os)
		{
			// Adding -1 makes the list non-empty, so the "Count == 0 means all" rule below no
			// longer applies. Unless a member id equals -1, every print flag ends up false and no
			// K-1 pages are emitted, while the partner listing still gets its data.
			if (!GenerateK1s)
				members.Add(-1);

			ReportTaxPrinter2007 taxReport = new ReportTaxPrinter2007(club);
			// A null return object makes the page overload skip both 165 pages and the Schedule E
			// listing.
			ReportTaxPrinter2007.C165AZ c165AZ = Generate165 ? taxReport.get165_AZ() : null;

			//now get K-1s	
			//i'll get the k-1 ids from xxx_AZ_K1 table
			ArrayList allMemberIDs = new ArrayList();
			// Member ids come from this club's rows in the prefixed AZ K-1 table, and the cast
			// below expects the column to hold ints.
			IDbCommand Command = club.DB.Cmd("select taz2_member " +
				"  from " + club.DB.Prefix + "ICA_TAX07_AZ_K1 " +
				"  where taz2_club = @club");
			club.DB.Param(Command, "@club", club.ID);
			using (IDataReader DataReader = Command.ExecuteReader())
			{
				while (DataReader.Read())
				{
					allMemberIDs.Add((int)DataReader["taz2_member"]);
				}
			}
			ReportTaxPrinter2007.C165K1_AZ c165K1;
			ArrayList c165K1s = new ArrayList();

			
			foreach (int m in allMemberIDs)
			{
				c165K1 = taxReport.get165K1_AZ(m);
				// Examples: members [] prints every K-1; members [5] prints only member 5; members
				// [-1] prints none.
				c165K1.print = members.Contains(m) || members.Count == 0;
				c165K1s.Add(c165K1);
			}
				
			GenerateAZ(c165AZ, c165K1s, ref os);
		}

		/// <summary>
		/// Renders the packet into os page by page. First the reference page, then 165 pages 1 and
		/// 2 plus the Schedule E listing when i165 is non-null, then one K-1 page for each object
		/// whose print flag is set, on the resident or nonresident template. Text goes at
		/// coordinates looked up by key through LocationX and LocationY.
		/// </summary>
		public void GenerateAZ(ReportTaxPrinter2007.C165AZ i165, ArrayList K1s, ref java.io.ByteArrayOutputStream os)
		{
			// Runs before every LocationX/LocationY call in this method, and all the keys used
			// below belong to the az set.
			LoadLocations( "az" );
			PdfReader reader165 = new PdfReader(GetSByteFromResource("IRSForms.AZ.165.pdf"));
			PdfReader reader165k1 = new PdfReader(GetSByteFromResource("IRSForms.AZ.165_SchK-1.pdf"));
			PdfReader reader165k1nr = new PdfReader(GetSByteFromResource("IRSForms.AZ.165_SchK-1NR.pdf"));
			PdfReader taxReference_Sched = new PdfReader(GetSByteFromResource("IRSForms.AZ.irs_az.pdf"));

			Document document = new Document(reader165.getPageSizeWithRotation(1));
			PdfWriter docw = PdfWriter.getInstance(document, os);

			document.open();
			PdfContentByte cb = docw.getDirectContent();
			document.setPageSize(reader165.getPageSizeWithRotation(1));

			// Each imported page is stamped as a template at scale 1 with no offset, so all
			// stamped coordinates are in the blank form's own point space.
			PdfImportedPage pgi165_1 = docw.getImportedPage(reader165,1);
			PdfImportedPage pgi165_2 = docw.getImportedPage(reader165,2);
			PdfImportedPage pgi165k1 = docw.getImportedPage(reader165k1,1);
			PdfImportedPage pgi165k1nr = docw.getImportedPage(reader165k1nr,1);
			PdfImportedPage pgi165ref = docw.getImportedPage(taxReference_Sched,1);

			BaseFont bfCourierBold = BaseFont.createFont("Courier-Bold", BaseFont.CP1252, false);
			BaseFont bfCourier = BaseFont.createFont("Courier", BaseFont.CP1252, false);
			BaseFont bfHeading = BaseFont.createFont("Helvetica-Bold", BaseFont.CP1252, false);

			// The reference page always comes first, whether or not any return or K-1 pages
			// follow.
			document.newPage();
			cb.addTemplate(pgi165ref, 1, 0 , 0 , 1, 0, 0);

			if (i165 != null)
			{
				document.newPage();
				cb.addTemplate(pgi165_1, 1, 0 , 0 , 1, 0, 0);

				cb.beginText();
				cb.setFontAndSize(bfHeading, 9); 

				// "2007".Substring(2) is "07", so period dates are filled only when the start date
				// does not end in 07. Dates are read as two-digit month, day and year at offsets
				// 0, 3 and 6, with "20" put before the year. For example "07/01/06" gives "07",
				// "01" and "2006".
				if (i165.start_date.EndsWith("2007".Substring(2)) == false)
				{
					
					cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(i165.start_date.Substring(0,2),1)      , LocationX("165_start_date_1"), LocationY("165_start_date_1"), 0); 
					cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(i165.start_date.Substring(3,2),1)      , LocationX("165_start_date_2"), LocationY("165_start_date_2"), 0); 
					cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString("20"+i165.start_date.Substring(6,2),1) , LocationX("165_start_date_3"), LocationY("165_start_date_3"), 0); 

					cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(i165.end_date.Substring(0,2),1)      , LocationX("165_end_date_1"), LocationY("165_end_date_1"), 0); 
					cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(i165.end_date.Substring(3,2),1)      , LocationX("165_end_date_2"), LocationY("165_end_date_2"), 0); 
					cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString("20"+i165.end_date.Substring(6,2),1) , LocationX("165_end_date_3"), LocationY("165_end_date_3"), 0); 

				}
				// The page 1 text fields are all drawn in the one text block opened above. The
				// checkboxes are drawn only after endText.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.club_name          , LocationX("165_club_name"), LocationY("165_club_name"), 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.club_addr1         , LocationX("165_club_addr1"), LocationY("165_club_addr1"), 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.club_addr2         , LocationX("165_club_addr2"), LocationY("165_club_addr2"), 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i165.ein)         , LocationX("165_ein"), LocationY("165_ein"), 0);
				// The business code is a fixed literal and is not read from i165.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "525990"                , LocationX("165_business_code"), LocationY("165_business_code"), 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.num_of_partners_nr + ""    , LocationX("165_num_of_partners_nr"), LocationY("165_num_of_partners_nr"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.num_of_partners_r + ""     , LocationX("165_num_of_partners_r"), LocationY("165_num_of_partners_r"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(i165.club_start_date,2).Replace("/",""), LocationX("165_club_start_date"), LocationY("165_club_start_date"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.c2_text            , LocationX("165_c2_text"), LocationY("165_c2_text"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.c3_text            , LocationX("165_c3_text"), LocationY("165_c3_text"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.c5_text            , LocationX("165_c5_text"), LocationY("165_c5_text"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.c6_text            , LocationX("165_c6_text"), LocationY("165_c6_text"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i165.c7_text            , LocationX("165_c7_text"), LocationY("165_c7_text"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj1)               , LocationX("165_adj1"), LocationY("165_adj1"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj2)               , LocationX("165_adj2"), LocationY("165_adj2"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj3)               , LocationX("165_adj3"), LocationY("165_adj3"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj4)               , LocationX("165_adj4"), LocationY("165_adj4"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj5)               , LocationX("165_adj5"), LocationY("165_adj5"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.adj6)               , LocationX("165_adj6"), LocationY("165_adj6"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.a2)                 , LocationX("165_a2"), LocationY("165_a2"), 0);
				// i165.a2 is drawn a second time at the 165_a6 position, and i165.b3 likewise at
				// 165_b10 just below.
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.a2)                 , LocationX("165_a6"), LocationY("165_a6"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.b3)                 , LocationX("165_b3"), LocationY("165_b3"), 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(i165.b3)                 , LocationX("165_b10"), LocationY("165_b10"), 0);

				cb.endText();

				// The calendar-year and composite-return boxes are checked on every 165, whatever
				// i165 holds.
				setCheckbox(cb, LocationX("165_calendar_year"),LocationY("165_calendar_year"));

				if (i165.amended == false)
				{
					setCheckbox(cb, LocationX("165_original"),LocationY("165_original"));
				}
				else
				{
					setCheckbox(cb, LocationX("165_amended"),LocationY("165_amended"));
				}
				// A club start date ending in 07 marks this as a first return.
				if (i165.club_start_date.EndsWith("07"))
				{
					setCheckbox(cb, LocationX("165_first_return"),LocationY("165_first_return"));
				}
				if (i165.address_change)
				{
					setCheckbox(cb, LocationX("165_address_change"),LocationY("165_address_change"));
				}
				setCheckbox(cb, LocationX("165_composite_return"),LocationY("165_composite_return"));
				if (i165.c1)
				{
					setCheckbox(cb, LocationX("165_c1_yes"),LocationY("165_c1_yes"));
				}
				else
				{
					setCheckbox(cb, LocationX("165_c1_no"),LocationY("165_c1_no"));
				}
				// The c2 mapping runs the other way from the other questions: true checks the No
				// box and false checks Yes.
				if (i165.c2)
				{
					setCheckbox(cb, LocationX("165_c2_no"),LocationY("165_c2_no"));
				}
				else
				{
					setCheckbox(cb, LocationX("165_c2_yes"),LocationY("165_c2_yes"));
				}
				if (i165.c3)
				{
					setCheckbox(cb, LocationX("165_c3_yes"),LocationY("165_c3_yes"));
				}
				else
				{
					setCheckbox(cb, LocationX("165_c3_no"),LocationY("165_c3_no"));
				}
				if (i165.c4)
				{
					setCheckbox(cb, LocationX("165_c4_yes"),LocationY("165_c4_yes"));
				}
				else
				{
					setCheckbox(cb, LocationX("165_c4_no"),LocationY("165_c4_no"));
				}
				if (i165.c5)
				{
					setCheckbox(cb, LocationX("165_c5_yes"),LocationY("165_c5_yes"));
				}
				else
				{
					setCheckbox(cb, LocationX("165_c5_no"),LocationY("165_c5_no"));
				}

				// Page 2 carries only the club name and EIN over the second form page.
				document.newPage();
				cb.addTemplate(pgi165_2, 1, 0 , 0 , 1, 0, 0);

				cb.beginText();
				cb.setFontAndSize(bfHeading, 9); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,  i165.club_name               , LocationX("165_p2_club_name"), LocationY("165_p2_club_name"), 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT,  CUtils.formatEIN(i165.ein)              , LocationX("165_p2_ein"), LocationY("165_p2_ein"), 0); 
				cb.endText();

				// The Schedule E listing is drawn on blank pages, not over a template. It lists
				// every object in K1s regardless of its print flag, nine partners per page, and
				// appears only when i165 is given.
				document.newPage();
				cb.beginText();
				cb.setFontAndSize(bfHeading, 12); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Schedule E - Partner Information", 50 , 750 , 0);
				cb.setFontAndSize(bfHeading, 9); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Club Name: " + i165.club_name   , 50, 730 , 0);
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Club EIN:  " + CUtils.formatEIN(i165.ein)  , 50, 710 , 0);
				// The total page count is ceil(count / 9). For 20 partners, 20 / 9 = 2.22 rounds
				// up to 3.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Page 1 of " + Math.Round(Math.Ceiling((K1s.Count + 0.0) / 9),0), 500, 750 , 0);

				int partnerCount = 0;
				for (int i=0; i<K1s.Count; i++)
				{
					ReportTaxPrinter2007.C165K1_AZ K1 = (ReportTaxPrinter2007.C165K1_AZ)K1s[i];

					// When nine partners fill a page, the text block is closed before newPage and
					// reopened after it. The header is then redrawn with this page's number: i = 9
					// gives ceil(9/9 + 1) = 2, and i = 18 gives 3.
					if (partnerCount == 9)
					{						
						partnerCount = 0;
						cb.endText();
						document.newPage();
						cb.beginText();
						cb.setFontAndSize(bfHeading, 12); 
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Schedule E - Partner Information", 50 , 750 , 0);
						cb.setFontAndSize(bfHeading, 9); 
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Club Name: " + i165.club_name   , 50, 730 , 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Club EIN:  " + CUtils.formatEIN(i165.ein)  , 50, 710 , 0);
						cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Page " + Math.Round(Math.Ceiling((i+0.0)/9+1),0) + " of " + Math.Round(Math.Ceiling((K1s.Count + 0.0) / 9),0), 500, 750 , 0);
					}

					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Partner's info:  " + K1.addr1 + ", " + K1.addr2 + ", " + K1.addr3, 50, 680 - partnerCount*70, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Partner's ssn:  " + CUtils.formatSSN(K1.ssn) , 50, 665 - partnerCount*70, 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Pro rata share of line 5 amount: " + K1.ppa + "%" , 50, 650 - partnerCount*70, 0);
					partnerCount++;
				}

				cb.endText();

			}

			// K-1 pages follow whether or not i165 was given. Objects with print set to false are
			// skipped, so when none are flagged the packet ends after the reference page and any
			// 165 pages.
			foreach (ReportTaxPrinter2007.C165K1_AZ K1 in K1s)
			{
				if (K1.print == false)
					continue;

				bool resident = K1.resident;
				document.newPage();
				if (resident)
				{
					cb.addTemplate(pgi165k1, 1, 0 , 0 , 1, 0, 0);
				}
				else
				{
					cb.addTemplate(pgi165k1nr, 1, 0 , 0 , 1, 0, 0);
				}
				
				// One text block serves both branches, and each branch closes it with endText
				// before drawing its checkboxes.
				cb.beginText();

				cb.setFontAndSize(bfHeading, 9);

				if (resident)
				{
					// Same date rule as on the 165: period dates appear only when the start date
					// does not end in 07.
					if (K1.start_date.EndsWith("2007".Substring(2)) == false)
					{
						
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(K1.start_date.Substring(0,2),1)      , LocationX("res_start_date_1"), LocationY("res_start_date_1"), 0); 
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(K1.start_date.Substring(3,2),1)      , LocationX("res_start_date_2"), LocationY("res_start_date_2"), 0); 
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString("20"+K1.start_date.Substring(6,2),1) , LocationX("res_start_date_3"), LocationY("res_start_date_3"), 0); 

						cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(K1.end_date.Substring(0,2),1)      , LocationX("res_end_date_1"), LocationY("res_end_date_1"), 0); 
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(K1.end_date.Substring(3,2),1)      , LocationX("res_end_date_2"), LocationY("res_end_date_2"), 0); 
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString("20"+K1.end_date.Substring(6,2),1) , LocationX("res_end_date_3"), LocationY("res_end_date_3"), 0); 

					}
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(K1.ein)             , LocationX("res_ein"), LocationY("res_ein"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_addr1             , LocationX("res_club_addr1"), LocationY("res_club_addr1"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_addr2             , LocationX("res_club_addr2"), LocationY("res_club_addr2"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_addr3             , LocationX("res_club_addr3"), LocationY("res_club_addr3"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(K1.ssn)              , LocationX("res_ssn"), LocationY("res_ssn"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.addr1                  , LocationX("res_addr1"), LocationY("res_addr1"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.addr2                  , LocationX("res_addr2"), LocationY("res_addr2"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.addr3                  , LocationX("res_addr3"), LocationY("res_addr3"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.ppb                    , LocationX("res_ppb"), LocationY("res_ppb"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.ppa                    , LocationX("res_ppa"), LocationY("res_ppa"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.plb                    , LocationX("res_plb"), LocationY("res_plb"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.pla                    , LocationX("res_pla"), LocationY("res_pla"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.pob                    , LocationX("res_pob"), LocationY("res_pob"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.poa                    , LocationX("res_poa"), LocationY("res_poa"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Individual"              , LocationX("res_individual"), LocationY("res_individual"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(K1.line1)               , LocationX("res_line1"), LocationY("res_line1"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.getIntPart(K1.line2)                , LocationX("res_line2_p1"), LocationY("res_line2_p1"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, getExtendedString(CUtils.getFloatPart(K1.line2,false,false,6),4)          , LocationX("res_line2_p2"), LocationY("res_line2_p2"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, CUtils.getIntPart(Math.Round(K1.line3,0),false,true)               , LocationX("res_line3"), LocationY("res_line3"), 0);

					cb.endText();

					setCheckbox(cb, LocationX("res_calendar_year"),LocationY("res_calendar_year"));

					if (K1.amended == false)
					{
						setCheckbox(cb, LocationX("res_original"),LocationY("res_original"));
					}
					else
					{
						setCheckbox(cb, LocationX("res_amended"),LocationY("res_amended"));
					}
				}
				else
				{
					if (K1.start_date.EndsWith("2007".Substring(2)) == false)
					{
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(K1.start_date.Substring(0,2),1)      , LocationX("nr_start_date_1"), LocationY("nr_start_date_1"), 0); 
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(K1.start_date.Substring(3,2),1)      , LocationX("nr_start_date_2"), LocationY("nr_start_date_2"), 0); 
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString("20"+K1.start_date.Substring(6,2),1) , LocationX("nr_start_date_3"), LocationY("nr_start_date_3"), 0); 

						cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(K1.end_date.Substring(0,2),1)      , LocationX("nr_end_date_1"), LocationY("nr_end_date_1"), 0); 
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString(K1.end_date.Substring(3,2),1)      , LocationX("nr_end_date_2"), LocationY("nr_end_date_2"), 0); 
						cb.showTextAligned(PdfContentByte.ALIGN_CENTER, getExtendedString("20"+K1.end_date.Substring(6,2),1) , LocationX("nr_end_date_3"), LocationY("nr_end_date_3"), 0); 
					}
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(K1.ein)             , LocationX("nr_ein"), LocationY("nr_ein"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_addr1             , LocationX("nr_club_addr1"), LocationY("nr_club_addr1"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_addr2             , LocationX("nr_club_addr2"), LocationY("nr_club_addr2"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.club_addr3             , LocationX("nr_club_addr3"), LocationY("nr_club_addr3"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(K1.ssn)              , LocationX("nr_ssn"), LocationY("nr_ssn"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.addr1                  , LocationX("nr_addr1"), LocationY("nr_addr1"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.addr2                  , LocationX("nr_addr2"), LocationY("nr_addr2"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.addr3                  , LocationX("nr_addr3"), LocationY("nr_addr3"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.ppb                    , LocationX("nr_ppb"), LocationY("nr_ppb"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.ppa                    , LocationX("nr_ppa"), LocationY("nr_ppa"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.plb                    , LocationX("nr_plb"), LocationY("nr_plb"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.pla                    , LocationX("nr_pla"), LocationY("nr_pla"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.pob                    , LocationX("nr_pob"), LocationY("nr_pob"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, K1.poa                    , LocationX("nr_poa"), LocationY("nr_poa"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Individual"              , LocationX("nr_individual"), LocationY("nr_individual"), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_CENTER, K1.line12a                 , LocationX("nr_line12a"), LocationY("nr_line12a"), 0);

					cb.endText();

					setCheckbox(cb, LocationX("nr_calendar_year"),LocationY("nr_calendar_year"));

					if (K1.amended == false)
					{
						setCheckbox(cb, LocationX("nr_original"),LocationY("nr_original"));
					}
					else
					{
						setCheckbox(cb, LocationX("nr_amended"),LocationY("nr_amended"));
					}
				}

			}

			// Closing the document finishes writing the PDF into os. Before this call the stream
			// does not hold a complete file.
			document.close();
			return;
		}

		/// <summary>
		/// Same wrapper as GenerateAZ: member 0 yields an empty list. When GenerateK1s is true, the
		/// list overload treats an empty list as every member in the GA table.
		/// </summary>
		public void GenerateGA(bool Generate700, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)
		{
			ArrayList _members = new ArrayList();
			if (member != 0)
			{
				_members.Add(member);
			}
			GenerateGA(Generate700, GenerateK1s, _members, ref os);
		}

		/// <summary>
		/// Unlike the AZ path, only the listed members get K-1 objects, and every object built is
		/// drawn on the attachment; there is no per-member print flag. The caller's list is filled
		/// or cleared in place.
		/// </summary>
		public void GenerateGA(bool Generate700, bool GenerateK1s, ArrayList members, ref java.io.ByteArrayOutputStream os)
		{
			ReportTaxPrinter2007 taxReport = new ReportTaxPrinter2007(club);
			ReportTaxPrinter2007.C700GA c700GA = Generate700 ? taxReport.get700_GA() : null;

			#region Calculate what members are to be printed (if applicable)
			if (GenerateK1s)
			{
				// An empty list gets every member id from the club's GA K-1 table appended to it.
				if (members.Count == 0)
				{
					IDbCommand Command = club.DB.Cmd("select tga2_member " +
						"  from " + club.DB.Prefix + "ICA_TAX07_GA_K1 " +
						"  where tga2_club = @club");
					club.DB.Param(Command, "@club", club.ID);
					using (IDataReader DataReader = Command.ExecuteReader())
					{
						while (DataReader.Read())
						{
							members.Add((int)DataReader["tga2_member"]);
						}
					}
				}
			}
			else
			{
				// With GenerateK1s false the list is emptied, so no K-1 objects are built and the
				// attachment is skipped.
				members.Clear();
			}
			#endregion

			ReportTaxPrinter2007.C700K1_GA c700K1;
			ArrayList c700K1s = new ArrayList();
			
			foreach (int m in members)
			{
				// One report object is fetched per listed id, in list order, and that order also
				// sets the row numbers on the attachment.
				c700K1 = taxReport.get700K1_GA(m);
				c700K1s.Add(c700K1);
			}
				
			GenerateGA(c700GA, c700K1s, ref os);
		}

		/// <summary>
		/// Writes the reference page, then the three 700 pages when i700 is non-null, then
		/// attachment pages listing K1s. Unlike the AZ path, positions here are literal point
		/// coordinates, not location keys.
		/// </summary>
		public void GenerateGA(ReportTaxPrinter2007.C700GA i700, ArrayList K1s, ref java.io.ByteArrayOutputStream os)
		{
			PdfReader reader700 = new PdfReader(GetSByteFromResource("IRSForms.GA.700.pdf"));
			PdfReader readerAttach = new PdfReader(GetSByteFromResource("IRSForms.GA.Attachment.pdf"));
			PdfReader taxReference_Sched = new PdfReader(GetSByteFromResource("IRSForms.GA.irs_ga.pdf"));

			Document document = new Document(reader700.getPageSizeWithRotation(1));
			PdfWriter docw = PdfWriter.getInstance(document, os);

			document.open();
			PdfContentByte cb = docw.getDirectContent();
			document.setPageSize(reader700.getPageSizeWithRotation(1));

			PdfImportedPage pgi700_1 = docw.getImportedPage(reader700,1);
			PdfImportedPage pgi700_2 = docw.getImportedPage(reader700,2);
			PdfImportedPage pgi700_3 = docw.getImportedPage(reader700,3);
			PdfImportedPage pgattach = docw.getImportedPage(readerAttach,1);
			PdfImportedPage pgiGAref = docw.getImportedPage(taxReference_Sched,1);

			BaseFont bfCourierBold = BaseFont.createFont("Courier-Bold", BaseFont.CP1252, false);
			BaseFont bfCourier = BaseFont.createFont("Courier", BaseFont.CP1252, false);
			BaseFont bfHeading = BaseFont.createFont("Helvetica-Bold", BaseFont.CP1252, false);

			document.newPage();
			cb.addTemplate(pgiGAref, 1, 0 , 0 , 1, 0, 0);

			if (i700 != null)
			{
				document.newPage();
				cb.addTemplate(pgi700_1, 1, 0 , 0 , 1, 0, 0);

				cb.beginText();
				cb.setFontAndSize(bfHeading, 9); 

				// Page 1 fields sit at fixed x,y pairs in points. Any change to the blank form's
				// layout means editing these numbers here.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i700.f1_1)        , 55, 582, 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_2             , 265, 582, 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_3             , 430, 582, 0); 

				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_4             , 205, 552, 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_5             , 500, 552, 0); 
				
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_6             , 195, 502, 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_7             , 325, 502, 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_8             , 365, 502, 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_9             , 433, 502, 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_10            , 505, 502, 0); 

				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.old_addr         , 60, 471, 0);

				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "525990"              , 60, 440, 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "Investment Club"             , 270, 440, 0); 
				
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_18             , 440, 410, 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f1_19             , 200, 410, 0); 

				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f1_13             , 550, 340, 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f1_14             , 550, 322, 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f1_15             , 550, 304, 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f1_16              , 550, 250, 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f1_17              , 550, 232, 0); 
				cb.endText();

				// Each checkbox is drawn only when its flag is true. A false flag leaves that box
				// empty and does not check any opposite box.
				if (i700.c1_1)			setCheckbox(cb, 40,618);
				if (i700.c1_2)			setCheckbox(cb, 140,618);
				if (i700.c1_3)			setCheckbox(cb, 258,618);
				if (i700.c1_4)			setCheckbox(cb, 356,618);
				if (i700.c1_8)			setCheckbox(cb, 404,442);
				if (i700.c1_6)			setCheckbox(cb, 290,410);
				if (i700.c1_7)			setCheckbox(cb, 333,410);

				document.newPage();
				cb.addTemplate(pgi700_2, 1, 0 , 0 , 1, 0, 0);
				cb.beginText();
				cb.setFontAndSize(bfHeading, 9); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f2_1             , 245, 742, 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i700.f2_2)        , 462, 742, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f2_5             , 550, 145, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f2_6             , 550, 47, 0);
				// Page 2 refers the reader to the attachment instead of listing partners inline.
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, "See attachment"            , 100, 413, 0); 
				cb.endText();

				document.newPage();
				cb.addTemplate(pgi700_3, 1, 0 , 0 , 1, 0, 0);
				cb.beginText();
				cb.setFontAndSize(bfHeading, 9); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, i700.f3_1           , 230, 750, 0); 
				cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatEIN(i700.f3_2)     , 450, 750, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_3            , 550, 713, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_4           , 550, 647, 0);

				// adjust moves the lower block of page 3 up by 73 points, so f3_5 lands at 230 +
				// 73 = 303 and f3_14 at 59 + 73 = 132.
				int adjust = 73;

				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_5           , 550, 230+adjust, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_6           , 550, 217+adjust, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_7           , 550, 191+adjust, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_8           , 550, 178+adjust, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_9           , 550, 165+adjust, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_10           , 550, 113+adjust, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_11           , 550, 100+adjust, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_12           , 550, 87+adjust, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_13           , 550, 74+adjust, 0);
				cb.showTextAligned(PdfContentByte.ALIGN_RIGHT, i700.f3_14           , 550, 59+adjust, 0);

				cb.endText();
			}

			// The attachment is drawn whenever K1s has entries, even when i700 is null.
			if (K1s.Count > 0)
			{
				document.newPage();
				cb.addTemplate(pgattach, 1, 0 , 0 , 1, 0, 0);

				int partnerCount = 0;
				for (int i=0; i<K1s.Count; i++)
				{
					ReportTaxPrinter2007.C700K1_GA K1 = (ReportTaxPrinter2007.C700K1_GA)K1s[i];
					// partnerCount is raised before the check, so it runs from 1 to 13 on each
					// page. The fourteenth partner resets it to 1 on a new attachment page.
					// Example: 30 partners fill pages of 13, 13 and 4.
					partnerCount++;
					if (partnerCount==14)
					{
						partnerCount = 1;
						document.newPage();
						cb.addTemplate(pgattach, 1, 0 , 0 , 1, 0, 0);
					}

					// Each partner gets its own text block, opened and closed for every row.
					cb.beginText();
					cb.setFontAndSize(bfHeading, 9);
					// Rows are 46.7 points apart, truncated to whole points after multiplying. The
					// second row is offset 46, and the thirteenth 12 * 46.7 = 560.4, so 560, which
					// puts its first line at 716 - 560 = 156.
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.f1, 100, 716 - (int)((partnerCount-1)*46.7), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.f2, 100, 705 - (int)((partnerCount-1)*46.7), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.f3, 100, 694 - (int)((partnerCount-1)*46.7), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, CUtils.formatSSN(K1.f4), 100, 682 - (int)((partnerCount-1)*46.7), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.f5, 350, 716 - (int)((partnerCount-1)*46.7), 0);
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, K1.f6, 470, 716 - (int)((partnerCount-1)*46.7), 0);
					// The row number is the running index across all pages, not the position on
					// the page, so the first row of page 2 shows 14.
					cb.showTextAligned(PdfContentByte.ALIGN_LEFT, (i+1)+"", 60, 700 - (int)((partnerCount-1)*46.7), 0);
					cb.endText();
				}
			}

			// Closing the document completes the PDF in os.
			document.close();
			return;
		}

	}
}
