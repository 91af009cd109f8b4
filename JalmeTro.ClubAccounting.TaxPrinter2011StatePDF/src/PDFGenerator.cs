/*
 * Builds California tax output for a club. It gathers the requested 565 data, Schedule D data and
 * per-member K-1 data from a ReportTaxPrinter2011, then passes them to a further GenerateCA
 * overload that writes into the caller's byte stream. Members for K-1s come from the caller, or
 * from the club's stored California K-1 rows when none are given.
 */
namespace JalmeTro.ClubAccounting.TaxPrinter2011StatePDF
{
    public partial class PDFGenerator : PDFGeneratorBase {
        private Club club;

        /// <summary>
        /// These flags are static, so every instance shares them rather than each club having its
        /// own.
        /// </summary>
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

        public static bool UseGridsForIN;

        public static bool UseGridsForMA;

        public static bool UseGridsForPA;

        public static bool UseGridsForNY;

        public PDFGenerator(Club club) {
            this.club = club;
        }

        public void GenerateCA(bool Generate565, bool GenerateSchedD, bool GenerateK1s, int member, ref java.io.ByteArrayOutputStream os)
        {
            System.Collections.ArrayList members = new System.Collections.ArrayList();
            // A member of 0 leaves the list empty, so the list overload will load every member
            // that has K-1 rows.
            if (member != 0) { members.Add(member); }
            GenerateCA(Generate565, GenerateSchedD, GenerateK1s, members, ref os);
        }

        public void GenerateCA(bool Generate565, bool GenerateSchedD, bool GenerateK1s, System.Collections.ArrayList members, ref java.io.ByteArrayOutputStream os)
        {
            ReportTaxPrinter2011 reportTaxPrinter = new ReportTaxPrinter2011(club);
            // A part that is not requested stays null and is passed on as null.
            ReportTaxPrinter2011.C565 c565 = (Generate565 ? reportTaxPrinter.get565_CA() : null);
            ReportTaxPrinter2011.CSchedD c565SchedD = (GenerateSchedD ? reportTaxPrinter.getSchedD_CA() : null);

            System.Data.IDbCommand cmd;
            if (!GenerateK1s)
            {
                // This clears the caller's own list in place, so the caller also sees it emptied
                // and no K-1s are built.
                members.Clear();
            }
            else
            if (members.Count == 0)
            {
                cmd = club.DB.Cmd("select tca2_member " +
                                  "  from " + club.DB.Prefix + "ICA_TAX11_CA_K1 " +
                                  "  where tca2_club = @club");
                club.DB.Param(cmd, "@club", club.ID);
                using (System.Data.IDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        members.Add((int)dr["tca2_member"]);
                    }
                }
            }

            System.Collections.ArrayList K1s = new System.Collections.ArrayList();
            foreach (int m in members)
            {
                // One K-1 is built per list entry, in list order, so a repeated member yields a
                // repeated K-1.
                ReportTaxPrinter2011.C565K1 k1 = reportTaxPrinter.get565K1_CA(m);
                K1s.Add(k1);
            }

            GenerateCA(c565, c565SchedD, K1s, ref os);
        }
    }
}
