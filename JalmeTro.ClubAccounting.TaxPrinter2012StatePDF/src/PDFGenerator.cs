/*
 * Builds the CA state return output for one club. It takes Form 565, Schedule D and per-member K-1
 * data from a ReportTaxPrinter2012 report and passes them to another GenerateCA overload, which
 * writes into the caller's byte stream. The single-member overload wraps its id in a list. The
 * list overload fills that list from the database when K-1s are requested but no members are
 * named. The public static per-state flags are shared by every instance.
 */
using System.Collections;
using com.lowagie.text;
using com.lowagie.text.pdf;
using JalmeTro.Util;
using JalmeTro.ClubAccounting;
using System.Data.SqlClient;

namespace JalmeTro.ClubAccounting.TaxPrinter2012StatePDF {
    public partial class PDFGenerator : PDFGeneratorBase {
        private Club club;

        public static bool IsDraftAZ = false;
        public static bool IsDraftCA = false;
        public static bool IsDraftCO = false;
        public static bool IsDraftGA = false;
        public static bool IsDraftIA = false;
        public static bool IsDraftIN = false;
        public static bool IsDraftMA = false;
        public static bool IsDraftMD = false;
        public static bool IsDraftMN = false;
        public static bool IsDraftMO = false;
        public static bool IsDraftNJ = false;
        public static bool IsDraftNY = false;
        public static bool IsDraftPA = false;
        public static bool IsDraftWI = false;

        public static bool UseGridsForIN = false;
        public static bool UseGridsForMA = false;
        public static bool UseGridsForPA = false;
        public static bool UseGridsForNY = false;

        public PDFGenerator(Club club) {
            this.club = club;
        }

        public void GenerateCA(bool Generate565, bool GenerateSchedD, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os) {
            ArrayList members = new ArrayList();
            // A member of 0 leaves the list empty, so the list overload selects every member of
            // the club.
            if (member != 0) {
                members.Add(member);
            }
            this.GenerateCA(Generate565, GenerateSchedD, GenerateK1s, members, ref os);
        }

        public void GenerateCA(bool Generate565, bool GenerateSchedD, bool GenerateK1s, ArrayList members, ref java.io.ByteArrayOutputStream os) {
            JalmeTro.ClubAccounting.ReportTaxPrinter2012 report = new JalmeTro.ClubAccounting.ReportTaxPrinter2012(club);
            // Sections that were not requested stay null and are passed on as null.
            JalmeTro.ClubAccounting.ReportTaxPrinter2012.C565 Form565 = Generate565 ? report.get565_CA() : null;
            JalmeTro.ClubAccounting.ReportTaxPrinter2012.CSchedD SchedD = GenerateSchedD ? report.getSchedD_CA() : null;
            if (GenerateK1s) {
                // An empty list means all members, so every tca2_member with a K-1 row for this
                // club is added to the caller's own list.
                if (members.Count == 0) {
                    System.Data.IDbCommand c = club.DB.Cmd("select tca2_member" +
                        "   from " + club.DB.Prefix + "ICA_TAX12_CA_K1" +
                        "   where tca2_club = @club");
                    club.DB.Param(c, "@club", club.ID);
                    using (System.Data.IDataReader r = c.ExecuteReader()) {
                        while (r.Read()) {
                            members.Add((int)r["tca2_member"]);
                        }
                    }
                }
            } else {
                // This clears the caller's list as well, so no K-1s are built below.
                members.Clear();
            }
            ArrayList K1s = new ArrayList();
            // One K-1 is built per list entry, in list order, so a repeated member id yields a
            // repeated K-1.
            foreach (int member in members) {
                ReportTaxPrinter2012.C565K1 K1 = report.get565K1_CA(member);
                K1s.Add(K1);
            }
            this.GenerateCA(Form565, SchedD, K1s, ref os);
        }
    }
}
