/*
 * Produces New Jersey return output by loading the club's return data when requested, collecting
 * member K-1 records and passing both to another GenerateNJ overload that writes to the stream. An
 * empty member list means every member row stored for the club, and when neither output is wanted
 * the list is cleared so no K-1 is loaded.
 */
using java.io;
using System;
using System.Data;
using System.Collections;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting.TaxPrinter2012StatePDF
{
    public partial class PDFGenerator
    {
        public void GenerateNJ(bool Generate1065, bool GenerateK1s, ArrayList members, ref ByteArrayOutputStream os)
        {
            ReportTaxPrinter2012 rt = new ReportTaxPrinter2012(club);

            ReportTaxPrinter2012.C1065NJ c1065NJ = null;
            // This stays null when the return isn't requested, and the overload receives that
            // null.
            if (Generate1065) c1065NJ = rt.get1065_NJ();

            if (GenerateK1s || Generate1065)
            {
                // The caller's list is filled or cleared in place, so the caller sees these
                // changes.
                if (members.Count == 0)
                {
                    IDbCommand cmd = club.DB.Cmd("select tnj2_member " +
                      "  from " + club.DB.Prefix + "ICA_TAX12_NJ_K1 " +
                      "  where tnj2_club = @club");
                    club.DB.Param(cmd, "@club", club.ID);
                    using (IDataReader r = cmd.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            members.Add((Int32)r["tnj2_member"]);
                        }
                    }

                }
            }
            else members.Clear();

            ArrayList currentMembers = new ArrayList();
            foreach (int m in members)
            {
                ReportTaxPrinter2012.CK1_NJ k1NJ = rt.getK1_NJ(m);
                // With only the return requested, K-1s are still loaded but marked not to print.
                if (!GenerateK1s) k1NJ.print = false;
                currentMembers.Add(k1NJ);
            }
            GenerateNJ(c1065NJ, currentMembers, ref os);
        }

    }

}
