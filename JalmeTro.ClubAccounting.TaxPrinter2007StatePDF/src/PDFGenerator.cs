/*
 * Builds the state (CA) tax PDF for one club. Depending on the flags, it fetches the 565 form,
 * Schedule D and per-member K1 reports from ReportTaxPrinter2007, then passes them to another
 * GenerateCA overload that writes into the stream.
 */
using System.Data;
using System.Collections;

namespace JalmeTro.ClubAccounting.TaxPrinter2007StatePDF
{
	/// <summary>
	/// A PDF generator using iTextSharp
	/// </summary>
	public partial class PDFGenerator : PDFGeneratorBase
	{
		private Club club;

        public PDFGenerator(Club club)
		{
			this.club = club;
        }
		
		#region CA generate
		public void GenerateCA(bool Generate565, bool GenerateSchedD, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)
		{
			ArrayList members = new ArrayList();
			// A member of 0 leaves the list empty, which later selects every member with a K1 row.
			if (member != 0)
			{
				members.Add(member);
			}
			GenerateCA(Generate565, GenerateSchedD, GenerateK1s, members, ref os);
		}

		public void GenerateCA(bool Generate565, bool GenerateSchedD, bool GenerateK1s, ArrayList members, ref java.io.ByteArrayOutputStream os)
		{
			ReportTaxPrinter2007 a = new ReportTaxPrinter2007(club);
			// A report that is not requested is passed on as null.
			ReportTaxPrinter2007.C565 CA = Generate565 ? a.get565_CA() : null;
			ReportTaxPrinter2007.CSchedD SD = GenerateSchedD ? a.getSchedD_CA() : null;

			if (GenerateK1s)
			{
				// An empty list means all members found in the club's K1 table.
				if (members.Count == 0)
				{
					IDbCommand cmdcnt = club.DB.Cmd("select tca2_member " +
						"  from " + club.DB.Prefix + "ICA_TAX07_CA_K1 " +
						"  where tca2_club = @club");
					club.DB.Param(cmdcnt, "@club", club.ID);
					using (IDataReader r = cmdcnt.ExecuteReader())
					{
						while (r.Read())
						{
							members.Add((int)r["tca2_member"]);
						}
					}
				}
			}
			else
			{
				// This stops any K1 reports being built when K1s are not wanted, even if members
				// were passed in.
				members.Clear();
			}
			ArrayList k1s = new ArrayList();
			foreach (int memb in members)
			{
				ReportTaxPrinter2007.C565K1 K1A = a.get565K1_CA(memb);
				k1s.Add(K1A);
			}

			GenerateCA(CA, SD, k1s, ref os);
		}
		#endregion
	}
}
