using System.Collections;
using System.Data;

namespace JalmeTro.ClubAccounting.TaxPrinter2008StatePDF
{
	/// <summary>
	/// Generates PDFs with state tax forms 2008
	/// </summary>
	public partial class PDFGenerator : PDFGeneratorBase
	{
		private Club				club;

		public static bool IsDraftAZ;
		public static bool IsDraftCA;
		public static bool IsDraftCO;
		public static bool IsDraftGA;
		public static bool IsDraftIA;
		public static bool IsDraftIN;
		public static bool IsDraftMA;
		public static bool IsDraftMD;
		public static bool IsDraftMN;
		public static bool IsDraftMO;
		public static bool IsDraftNJ;
		public static bool IsDraftNY;
		public static bool IsDraftPA;
		public static bool IsDraftWI;

        public static bool UseGridsForMA = false;
        public static bool UseGridsForPA = false;
        public static bool UseGridsForNY = false;

		public PDFGenerator( Club club )
		{
			this.club = club;
		}

		#region California
		/// <summary>
		/// Generates PDF for California
		/// </summary>
		/// <param name="Generate565">Should generate form 565</param>
		/// <param name="GenerateSchedD">Should generate schedule D</param>
		/// <param name="GenerateK1s">Should generate K-1</param>
		/// <param name="member">member ID for which to generate form; if 0 - all members</param>
		/// <param name="os">output PDF will be stored in this stream</param>
		public void GenerateCA( bool Generate565, bool GenerateSchedD, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os )
		{
			ArrayList members = new ArrayList( );
			// Member 0 is not added, which leaves the list empty and selects every member.
			if( member != 0 )
				members.Add( member );
			this.GenerateCA( Generate565, GenerateSchedD, GenerateK1s, members, ref os );
		}

		/// <summary>
		/// Generates PDF for California
		/// </summary>
		public void GenerateCA( bool Generate565, bool GenerateSchedD, bool GenerateK1s, ArrayList members, ref java.io.ByteArrayOutputStream os )
		{
			ReportTaxPrinter2008	rep = new ReportTaxPrinter2008( this.club );
			// A form that is not requested stays null and is passed on that way to the overload
			// that writes the PDF.
			ReportTaxPrinter2008.C565	c565	= Generate565?	rep.get565_CA( )	:	null;
			ReportTaxPrinter2008.CSchedD schedD	= GenerateSchedD? rep.getSchedD_CA( )	:	null;
			if( GenerateK1s )
			{		// if no member is selected - find all members who have k-1s and add to the list
				// An empty list means all members: it is filled from the club's K-1 rows. A
				// single-member call with 0 arrives here empty too.
				if( members.Count == 0 )
				{
					IDbCommand cmd	= club.DB.Cmd("select tca2_member" +
						"   from "+ club.DB.Prefix+ "ICA_TAX08_CA_K1" +
						"   where tca2_club = @club" );
					club.DB.Param( cmd, "@club", club.ID);
					using( IDataReader reader = cmd.ExecuteReader( ) )
					{
						while( reader.Read( ) )
						{
							// The column is unboxed straight to int, so it must come back as a
							// 32-bit integer and never be null.
							members.Add( (int) reader[ "tca2_member" ] );
						}
					}
				}
			}
			else
				members.Clear( );

			ArrayList al		= new ArrayList( );
			// One K-1 is fetched per list entry in list order; a member listed twice gets two
			// statements.
			foreach( int memberI in members )
			{
				ReportTaxPrinter2008.C565K1 k1	= rep.get565K1_CA( memberI );
				al.Add( k1 );
			}

			GenerateCA( c565, schedD, al, ref os );
		}
		#endregion
	}
}
