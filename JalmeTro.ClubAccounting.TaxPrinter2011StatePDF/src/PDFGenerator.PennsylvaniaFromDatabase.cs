/*
 * Produces Pennsylvania partnership return output for a club into a byte stream. The single-member
 * overload wraps its argument in a list, and the list overload resolves which members to include,
 * loads each member's K-1 data from the report, then passes the return and the K-1s to another
 * GeneratePA overload.
 */
using System.Collections;
using System.Data;
using java.io;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting.TaxPrinter2011StatePDF
{
    public partial class PDFGenerator
    {
#region PA
		public void GeneratePA(bool Generate1065, bool GenerateK1s, int member, ref ByteArrayOutputStream os)
		{
			ArrayList members = new ArrayList();
			// Zero adds nothing, so the list stays empty and every member is loaded from the
			// database.
			if (member != 0) members.Add(member);
			GeneratePA(Generate1065, GenerateK1s, members, ref os);
		}

		public void GeneratePA(bool Generate1065, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os)
		{
			ReportTaxPrinter2011 report = new ReportTaxPrinter2011(club);
			ReportTaxPrinter2011.C1065PA x1065 = Generate1065 ? report.get1065_PA() : null;

			if(GenerateK1s || Generate1065)
			{
				// An empty list means all members with a PA K-1 row for this club.
				if(members.Count==0)
				{
					IDbCommand cmd = club.DB.Cmd("select tpa2_member " +
						"  from "+club.DB.Prefix+"ICA_TAX11_PA_K1 " +
						"  where tpa2_club = @club");
					club.DB.Param(cmd, "@club", club.ID);
					using(IDataReader result = cmd.ExecuteReader())
					{
						while(result.Read())
						{
							members.Add((int)result["tpa2_member"]);
						}
					}
				}
			}
			else
			{
				// This also empties the caller's list.
				members.Clear();
			}

			ArrayList x1065_K1PAs = new ArrayList();
			foreach(int member in members)
			{
				ReportTaxPrinter2011.CK1_PA k1pa = report.getK1_PA(member);
				// With only the return requested, K-1 data is still collected but marked not to
				// print.
				if(!GenerateK1s) k1pa.print = false;
				x1065_K1PAs.Add(k1pa);
			}
			GeneratePA(x1065, x1065_K1PAs, ref os);
		}
#endregion
    }
}
