/*
 * Fills Missouri and New York partnership tax forms into a PDF by stamping text and check marks at
 * fixed coordinates onto pages imported from embedded PDF templates. For Missouri, the first
 * GenerateMO overload loads the 1065 record and one record per member, then passes both to the
 * second overload, which writes every page into the caller's stream. For New York, the
 * single-member overload wraps its number in a list. The list overload then loads the club's
 * record, fills the member list from its partners and hands both on. The caller's members list is
 * changed in place: it is either filled or cleared.
 */
using System.Collections;
using System.Data;

using com.lowagie.text;
using com.lowagie.text.pdf;
using java.io;

using JalmeTro.Util;

namespace JalmeTro.ClubAccounting.TaxPrinter2007StatePDF
{
	public partial class PDFGenerator
	{
		#region MO

		/// <summary>
		/// When Generate1065 is false the 1065 record stays null, so only member pages are written.
		/// </summary>
		public void GenerateMO( bool Generate1065, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os )
		{
			ReportTaxPrinter2007 rtp = new ReportTaxPrinter2007( club );

			// get the 1065 record

			ReportTaxPrinter2007.C1065MO rec_1065 = (Generate1065 ? rtp.get1065_MO() : null);
			
			// get the k1 records

			if ( GenerateK1s ) // a list of member numbers is built
			{
				// An empty list means every member, giving one K-1 per row of the club's MO K-1
				// table.
				if ( members.Count == 0 ) // no members were passed, so we'll get all of them using a query
				{		
					IDbCommand cmd = club.DB.Cmd ( "select tmo2_member "
							+ "  from " + club.DB.Prefix + "ICA_TAX07_MO_K1 "
							+ "  where tmo2_club = @club" );
					// The club ID is bound as a parameter; only the table prefix is joined into
					// the SQL text.
					club.DB.Param ( cmd, "@club", club.ID );

					using( IDataReader reader = cmd.ExecuteReader() )
					{
						while ( reader.Read() )
						{
							// The column value is unboxed as int, so it must come back as a 32-bit
							// integer.
							members.Add ( (int)reader["tmo2_member"] );
						}
					}
				}
			}
			else // no k-1s needed.  just clear that list
			{
				// Clearing leaves the loop below with nothing to load, so the second overload
				// writes no member pages.
				members.Clear();
			}

			// now create a list of the k1 records (whether from the passed list, or from the query)

			ArrayList recs_K1 = new ArrayList();
			// K-1 pages follow the list's order; after the query, that is the reader's row order.
			foreach ( int member in members )
			{
				ReportTaxPrinter2007.CNRP_MO rec_K1 = rtp.getK1_MO ( member );
				recs_K1.Add ( rec_K1 );
			}

			GenerateMO ( rec_1065, recs_K1, ref os );

		}

		/// <summary>
		/// Pages come out in this order: the resident or nonresident cover, form page 1, then one
		/// or more partner attachment pages. Attachments A and B follow when needed, then one page
		/// per K-1 record.
		/// </summary>
		public void GenerateMO( ReportTaxPrinter2007.C1065MO i1065, ArrayList K1s, ref ByteArrayOutputStream os )
		{
			PdfReader reader_1065 = new PdfReader( GetSByteFromResource( "IRSForms.MO.m1065.pdf" ) );
			PdfReader reader_1065Att = new PdfReader( GetSByteFromResource( "IRSForms.MO.m1065att.pdf" ) );
			PdfReader reader_NRP = new PdfReader( GetSByteFromResource( "IRSForms.MO.monrp.pdf" ) );
			PdfReader reader_Res = new PdfReader( GetSByteFromResource( "IRSForms.MO.irs_mo_res.pdf" ) );
			PdfReader reader_NonRes = new PdfReader( GetSByteFromResource( "IRSForms.MO.irs_mo_nonres.pdf" ) );
			PdfReader reader_attA = new PdfReader( GetSByteFromResource( "IRSForms.MO.att_A.pdf" ) );
			PdfReader reader_attB = new PdfReader( GetSByteFromResource( "IRSForms.MO.att_B.pdf" ) );
			// The document takes its size from the first 1065 template page. Every template is
			// drawn unscaled at the origin through the identity matrix 1,0,0,1,0,0.
			Document document = new Document( reader_1065.getPageSizeWithRotation(1) );
			PdfWriter writer = PdfWriter.getInstance( document, os );
			document.open();
			PdfContentByte cb = writer.getDirectContent();

			// Set the page size to the size of the form.
			document.setPageSize( reader_1065.getPageSizeWithRotation( 1 ) );
			// Load the form w/o fields.
			PdfImportedPage form1065 = writer.getImportedPage( reader_1065, 1 );
			
			// Load attachment page
			PdfImportedPage att1065 = writer.getImportedPage( reader_1065Att, 1 );
			
			// Load the k-1 form
			PdfImportedPage form_nrp = writer.getImportedPage( reader_NRP, 1 );

			// load the resident / nonresident pages and the attachments
			PdfImportedPage form1065_resident = writer.getImportedPage( reader_Res, 1 );
			PdfImportedPage form1065_nonresident = writer.getImportedPage( reader_NonRes, 1 );
			PdfImportedPage att_A = writer.getImportedPage( reader_attA, 1 );
			PdfImportedPage att_B = writer.getImportedPage( reader_attB, 1 );

			BaseFont courierBold = BaseFont.createFont( BaseFont.COURIER_BOLD, "Cp1252", false ); 
			BaseFont courier = BaseFont.createFont( BaseFont.COURIER, "Cp1252", false ); 
			BaseFont helvetica = BaseFont.createFont( BaseFont.HELVETICA_BOLD, "Cp1252", false );

			if ( i1065 != null )
			{
				document.newPage();
				// The c6 flag picks the nonresident cover; the same flag also ticks a box on page
				// 1.
				if ( !i1065.c6 )
				{
					cb.addTemplate( form1065_resident, 1, 0, 0, 1, 0, 0 );
				}
				else
				{
					cb.addTemplate( form1065_nonresident, 1, 0, 0, 1, 0, 0 );
				}
			}

			if ( i1065 != null )
			{
				// page 1
				document.newPage();
				cb.addTemplate( form1065, 1, 0, 0, 1, 0, 0 );
			
				cb.beginText();
				cb.setFontAndSize( helvetica, 9 );
				// Coordinates are PDF points measured from the lower-left corner of the page.
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_name, 50, 671, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_addr1, 50, 645, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_addr2, 50, 622, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, CUtils.formatEIN( i1065.club_ein ),  460, 625, 0 );
 
				// Right-aligned amounts end at x, which gives two money columns, one at 435 and
				// one at 565.
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.line4, 435, 500, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.line6, 565, 475, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.line10, 565, 427, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.line11, 435, 405, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.line13, 565, 380, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.line17, 565, 332, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.line18, 565, 320, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, i1065.line19, 565, 308, 0 );
				// The per-partner detail is printed on the attachment pages that follow.
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, "SEE ATTACHMENT", 50, 248, 0 );

				cb.endText();

				// checkboxes
				if ( i1065.is_amended )
				{
					setCheckbox( cb, 30, 700);
				}
				if ( i1065.is_final )
				{
					setCheckbox( cb, 138, 700);
				}
				if ( i1065.is_name_change )
				{
					setCheckbox( cb, 227, 700);
				}
				if ( i1065.c4 )
				{
					setCheckbox( cb, 384, 602);
				}
				if ( i1065.c5 )
				{
					setCheckbox( cb, 420, 602);
				}
				if ( i1065.c6 )
				{
					setCheckbox( cb, 384, 590);
				}
				if ( i1065.c7 )
				{
					setCheckbox( cb, 420, 590);
				}


				// page 2
				document.newPage();
				cb.addTemplate( att1065, 1, 0, 0, 1, 0, 0 );

				if ( i1065.addition )
				{
					setCheckbox( cb, 450, 672 );
				}
				if ( i1065.subtraction )
				{
					setCheckbox( cb, 502, 672 );
				}

				cb.beginText();
				cb.setFontAndSize( helvetica, 9 );

				int count = 0;
				// Partners are walked from the highest index down, so the last partner is printed
				// in the top row.
				for ( int i = i1065.getNumOfPartners()-1; i>=0; i-- )
				{
					ReportTaxPrinter2007.C1065record_MO p = i1065.getPartner( i );

					// Each page holds 22 rows. The 23rd partner starts a new attachment page,
					// which repeats the addition and subtraction boxes. Rows are 27 points apart,
					// so row 0 sits at y 645 and row 21 at 645 - 567 = 78.
					if ( count == 22 )
					{
						count = 0;
						cb.endText();
						document.newPage();
						cb.addTemplate( att1065, 1, 0, 0, 1, 0, 0 );

						if ( i1065.addition )
						{
							setCheckbox( cb, 450, 672 );
						}
						if ( i1065.subtraction )
						{
							setCheckbox( cb, 502, 672 );
						}
						cb.beginText();
						cb.setFontAndSize( helvetica, 9 );
					}

					// For example, count 3 gives j = 81, so that row prints at y 564.
					int j = count * 27;
					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, p.name, 70, (645-j), 0 );
					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, CUtils.formatSSN( p.ssn ), 310, (645-j), 0 );
					cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, p.share, 430, (645-j), 0 );
					cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, p.adjustment, 510, (645-j), 0 );
					// The text object is closed before the check mark is drawn and reopened after
					// it.
					cb.endText();

					// A nonresident partner gets a mark at x 270 on its own row.
					if ( !p.resident )
					{
						setCheckbox( cb, 270, (645-j) );
					}

					// Reopened so the next row, the page break or the closing endText is matched.
					cb.beginText();
			
					count++;
				}
				cb.endText();

				if ( i1065.line4.Length > 0 )
				{
					document.newPage();
					cb.addTemplate( att_A, 1, 0, 0, 1, 0, 0 );
			
					cb.beginText();
					cb.setFontAndSize( helvetica, 9 );
					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_name, 120, 709, 0 );
					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, CUtils.formatEIN( i1065.club_ein ),  400, 709, 0 );
					cb.endText();
				}

				if ( i1065.line11.Length > 0 )
				{
					document.newPage();
					cb.addTemplate( att_B, 1, 0, 0, 1, 0, 0 );
			
					cb.beginText();
					cb.setFontAndSize( helvetica, 9 );
					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, i1065.club_name, 120, 709, 0 );
					cb.showTextAligned( PdfContentByte.ALIGN_LEFT, CUtils.formatEIN( i1065.club_ein ),  400, 709, 0 );
					cb.endText();
				}
			}

			// These pages are written whether or not a 1065 record was given; an empty list adds
			// none. Each element is cast to CNRP_MO.
			foreach ( ReportTaxPrinter2007.CNRP_MO iNRP in K1s )
			{
				document.newPage();
				cb.addTemplate( form_nrp, 1, 0, 0, 1, 0, 0 );
			
				cb.beginText();
				cb.setFontAndSize( helvetica, 9 );
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, iNRP.club_name, 50, 675, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, CUtils.formatEIN( iNRP.club_ein ),  490, 675, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, iNRP.member_name, 50, 652, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_LEFT, CUtils.formatSSN( iNRP.ssn ),  470, 652, 0 );
				// Each line has two values: the first column ends at x 355 and the K-1 column at x
				// 507.
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, iNRP.line5, 355, 529, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, iNRP.line11, 355, 506, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, iNRP.line13a, 355, 482, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, iNRP.line13b, 355, 470, 0 );

				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, iNRP.line5_k1, 507, 529, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, iNRP.line11_k1, 507, 506, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, iNRP.line13a_k1, 507, 482, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, iNRP.line13b_k1, 507, 470, 0 );

				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, iNRP.t_line6, 355, 388, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, iNRP.t_line10, 355, 338, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, iNRP.t_line13, 355, 315, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, iNRP.t_line17, 355, 267, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, iNRP.t_line18, 355, 255, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, iNRP.t_line19, 355, 243, 0 );

				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, iNRP.line18, 507, 255, 0 );
				cb.showTextAligned( PdfContentByte.ALIGN_RIGHT, iNRP.line19, 507, 243, 0 );

				cb.endText();
			}

			// Closing the document finishes the PDF written into os.
			document.close();
		}

		#endregion

		#region NY 
		/// <summary>
		/// A member of 0 gives an empty list. With GenerateK1s true, the list overload reads an
		/// empty list as every partner.
		/// </summary>
		public void GenerateNY( bool Generate1065, bool GenerateK1s, int member, ref ByteArrayOutputStream os )
		{
			ArrayList mems = new ArrayList();
			if ( member != 0 )
			{
				mems.Add( member );
			}
			GenerateNY ( Generate1065, GenerateK1s, mems, ref os );
		}

		public void GenerateNY( bool Generate1065, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os )
		{
			ReportTaxPrinter2007 rtp = new ReportTaxPrinter2007( club );

			// The NY record is loaded even when Generate1065 is false, because its partner list
			// supplies the member IDs. The generated flag carries the caller's choice.
			ReportTaxPrinter2007.C204NY rec_NY = rtp.get204_NY();
			rec_NY.generated = Generate1065; // we really shouldn't give them the 1065, but we won't know how many others will need it

			if ( GenerateK1s )
			{
				if ( members.Count == 0 )
				{
					// For example, three partners add their IDs in index order 0, 1, 2.
					for ( int i = 0; i < rec_NY.getNumOfPartners(); i++ )
					{
						int mem = rec_NY.getPartner( i ).id;
						members.Add( mem );
					}
				}
			}
			else
			{
				// Cleared so that no member pages are produced.
				members.Clear();
			}

			// Passes the record and member list on to the GenerateNY overload that takes the
			// record.
			GenerateNY ( rec_NY, members, ref os );

		}
		#endregion

	}

}
