/*
 * Builds Pennsylvania partnership tax PDF output for the club into os. The single-member overload
 * wraps its id in a list. The list overload loads the 1065 and K-1 data and passes both to another
 * GeneratePA overload.
 */
using System.Collections;
using System.Data;
using JalmeTro.ClubAccounting;

namespace JalmeTro.ClubAccounting.TaxPrinter2012StatePDF 
{
	/// <summary>
	/// Generates the PDF to download.
	/// </summary>
	public partial class PDFGenerator
	{
        public void GeneratePA(bool Generate1065, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)
		{
			ArrayList members = new ArrayList();
			// A member of 0 leaves the list empty, which later selects every member.
			if (member!=0)
				members.Add(member);

			GeneratePA(Generate1065, GenerateK1s, members, ref os);
		}

		public void GeneratePA(bool Generate1065, bool GenerateK1s, ArrayList members, ref java.io.ByteArrayOutputStream os)
		{
			ReportTaxPrinter2012 report = new ReportTaxPrinter2012(club);
			ReportTaxPrinter2012.C1065PA j1065 = null;
			if (Generate1065)
				j1065 = report.get1065_PA();

			// Make up member data

			if (GenerateK1s || Generate1065)
			{
				IDbCommand cmd;
				// An empty list is filled in place, so a caller's list gains every member id
				// stored for this club.
				if (members.Count==0)
				{
					cmd = club.DB.Cmd(@"select tpa2_member
 from " + club.DB.Prefix + @"ICA_TAX12_PA_K1
 where tpa2_club = @club");
					club.DB.Param(cmd, "@club", club.ID);
					using (IDataReader RS = cmd.ExecuteReader())
					{
						while(RS.Read())
						{
							members.Add((int)RS["tpa2_member"]);
						}
					}
				}
			}
			else
			{
				// When neither form is requested, no K-1 data is loaded.
				members.Clear();
			}

			ArrayList K1s = new ArrayList();
			foreach(int memberId in members)
			{
				ReportTaxPrinter2012.CK1_PA k1 = report.getK1_PA(memberId);
				// K-1s are still built when only the 1065 is requested, but they are flagged not
				// to print.
				if (!GenerateK1s)
					k1.print = false;
				K1s.Add(k1);
			}

			GeneratePA(j1065, K1s, ref os);		

		}
	}
}
