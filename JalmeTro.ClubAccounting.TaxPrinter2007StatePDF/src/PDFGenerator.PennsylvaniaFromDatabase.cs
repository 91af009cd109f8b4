/*
 * Produces Pennsylvania partnership tax output in a byte stream. The single-member overload wraps
 * its member number in a list. The list overload loads 1065 data and per-member K-1 data, then
 * passes both to the GeneratePA overload taking the report objects.
 */
namespace JalmeTro.ClubAccounting.TaxPrinter2007StatePDF

{

public partial class PDFGenerator
{
    public void GeneratePA(bool Generate1065, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)
    {
        System.Collections.ArrayList members = new System.Collections.ArrayList();
        // A member of 0 leaves the list empty, which later selects every member of the club.
        if (member != 0)
            members.Add(member);
        GeneratePA(Generate1065, GenerateK1s, members, ref os);
    }
    public void GeneratePA(bool Generate1065, bool GenerateK1s, System.Collections.ArrayList members, ref java.io.ByteArrayOutputStream os)
    {
        ReportTaxPrinter2007 rpt = new ReportTaxPrinter2007(club);
        
        // get the tax data for the 1065
        ReportTaxPrinter2007.C1065PA a = null;
        if (Generate1065)
            a = rpt.get1065_PA();

        // get the tax data for the K1s
        if (GenerateK1s || Generate1065)
        {
            // An empty list means all members with a PA K-1 row for this club; the caller's
            // ArrayList is filled in place.
            if (members.Count == 0)
            {
                System.Data.IDbCommand cmd = club.DB.Cmd("select tpa2_member " +
                    "  from " + club.DB.Prefix + "ICA_TAX07_PA_K1 " +
                    "  where tpa2_club = @club");
                club.DB.Param(cmd, "@club", club.ID);
                using (System.Data.IDataReader rd = cmd.ExecuteReader())
                {
                    while (rd.Read())
                        members.Add((int)rd["tpa2_member"]);
                }
            }
        }
        else
            members.Clear();

        System.Collections.ArrayList list = new System.Collections.ArrayList();
        foreach (int m in members)
        {
            ReportTaxPrinter2007.CK1_PA ck = rpt.getK1_PA(m);
            // When only the 1065 is requested, K-1 data is still loaded, but each K-1 is marked
            // not to print.
            if (!GenerateK1s)
                ck.print = false;
            list.Add(ck);
        }
        GeneratePA(a, list, ref os);
    }

}

}
