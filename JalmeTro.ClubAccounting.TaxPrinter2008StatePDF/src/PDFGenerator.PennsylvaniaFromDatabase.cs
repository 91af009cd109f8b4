/*
 * Gathers Pennsylvania 1065 header and member K-1 data from the club's database and hands it to
 * the overload of GeneratePA that takes a header and K-1 list. The single-member overload wraps a
 * nonzero id in a list. The list overload fills an empty list with every member in the club's PA
 * K-1 table and loads each member's K-1.
 */
using System.Data;
using JalmeTro.Util;
using System.Collections;

namespace JalmeTro.ClubAccounting.TaxPrinter2008StatePDF
{
	public partial class PDFGenerator
	{

        #region PA

        public void GeneratePA(bool Generate1065, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)
        {
            ArrayList ar = new ArrayList();
            // A member of 0 leaves the list empty, which the list overload treats as every member
            // of the club.
            if (member != 0)
                ar.Add(member);
            GeneratePA(Generate1065, GenerateK1s, ar, ref os);
        }

        public void GeneratePA(bool Generate1065, bool GenerateK1s, ArrayList members, ref java.io.ByteArrayOutputStream os)
        {
            ReportTaxPrinter2008 r = new ReportTaxPrinter2008(club);

            ReportTaxPrinter2008.C1065PA header = Generate1065 ? r.get1065_PA() : null;
            
            if (GenerateK1s || Generate1065)
            {
                // Only an empty list is filled from the database; the caller's list is modified in
                // place.
                if (members.Count == 0)
                {
                    IDbCommand cmd = club.DB.Cmd(
                        "select tpa2_member " +
                        "from " + club.DB.Prefix + "ICA_TAX08_PA_K1 " +
                        "where tpa2_club = @club");
                    club.DB.Param(cmd, "@club", club.ID);

                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            members.Add((int)dr["tpa2_member"]);
                        }
                    }
                }
            }
            else
            {
                // With neither form requested, the header is null and clearing the list leaves no
                // K-1 entries.
                members.Clear();
            }

            ArrayList ks = new ArrayList();
            foreach (int member in members)
            {
                ReportTaxPrinter2008.CK1_PA k = r.getK1_PA(member);
				// When only the 1065 is requested, K-1s are still loaded for each member but
				// marked not to print.
				if ( ! GenerateK1s )
				{
					k.print = false;
				}
				ks.Add( k );
            }
            GeneratePA(header, ks, ref os);
        }

        #endregion


    }
}
