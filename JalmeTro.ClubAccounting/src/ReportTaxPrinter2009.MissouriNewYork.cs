/*
 * Builds and stores club tax-return data for the Missouri and New York forms. On the Missouri
 * side, get1065_MO reads the saved 1065 header row and its ordered partner attachment rows,
 * AlreadyGenerated_MO checks whether a header row exists, Insert1065_MO writes a header and then
 * its attachment rows, and InsertK1_MO writes member K1 rows that MembersWithK1s_MO maps back to
 * Member objects. On the New York side, the out-parameter CalculateReportNY builds a C204NY from
 * the club's distribution totals, the members' unit shares and the caller's lookup tables, with
 * ScanLineNY producing each page's scan line. The other overload runs that build and replaces the
 * stored return. Each table query is keyed on club.ID.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;
using JalmeTro.Testing;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2009 : Report
    {
        /// <summary>
        /// Reads the club's saved 1065 header, then appends its partner attachment rows. With no
        /// header row, the returned object keeps its default field values, and partners are still
        /// added. A NULL in any cast column makes the cast throw, because DBNull is not Boolean or
        /// String.
        /// </summary>
        public ReportTaxPrinter2009.C1065MO get1065_MO()
        {
            IDbCommand cmd = club.DB.Cmd("select * " +
                                    " from " + club.DB.Prefix + "ICA_TAX09_MO_1065 " +
                                    " where tmo1_club = " +
                                    "      @club");
            club.DB.Param(cmd, "@club", club.ID);
            C1065MO line = new C1065MO();
            using (IDataReader rs = cmd.ExecuteReader())
            {
                // Only the first row is read. Any further rows for the same club are ignored.
                if (rs.Read())
                {
                    line.is_amended = (Boolean)rs["tmo1_is_amended"];
                    line.is_final = (Boolean)rs["tmo1_is_final"];
                    line.is_name_change = (Boolean)rs["tmo1_is_name_change"];

                    line.c4 = (Boolean)rs["tmo1_c4"];
                    line.c5 = (Boolean)rs["tmo1_c5"];
                    line.c6 = (Boolean)rs["tmo1_c6"];
                    line.c7 = (Boolean)rs["tmo1_c7"];

                    line.addition = (Boolean)rs["tmo1_addition"];
                    line.subtraction = (Boolean)rs["tmo1_subtraction"];

                    line.club_name = (String)rs["tmo1_club_name"];
                    line.club_addr1 = (String)rs["tmo1_club_addr1"];
                    line.club_addr2 = (String)rs["tmo1_club_addr2"];
                    line.club_ein = (String)rs["tmo1_club_ein"];

                    line.line4 = (String)rs["tmo1_line4"];
                    line.line6 = (String)rs["tmo1_line6"];
                    line.line10 = (String)rs["tmo1_line10"];
                    line.line11 = (String)rs["tmo1_line11"];
                    line.line13 = (String)rs["tmo1_line13"];
                    line.line17 = (String)rs["tmo1_line17"];
                    line.line18 = (String)rs["tmo1_line18"];
                    line.line19 = (String)rs["tmo1_line19"];
                }
            }

            // Ordering by tmo3_line restores the partners in the order Insert1065_MO wrote them,
            // since it stores each partner's 0-based list index in that column.
            cmd = club.DB.Cmd("select * " +
                                " from " + club.DB.Prefix + "ICA_TAX09_MO_1065_ATT1 " +
                                " where tmo3_club = " +
                                "      @club" +
                                " order by tmo3_line ");
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    line.addPartner((String)rs["tmo3_name"], (Boolean)rs["tmo3_resident"], (String)rs["tmo3_ssn"], (String)rs["tmo3_share"], (String)rs["tmo3_adjustment"]);
                }
            }

            return line;
        }

        /// <summary>
        /// Returns true as soon as one header row exists for the club. It does not look at the
        /// attachment or K1 tables.
        /// </summary>
        public bool AlreadyGenerated_MO()
        {
            IDbCommand cmd = club.DB.Cmd("select * " +
                                    " from " + club.DB.Prefix + "ICA_TAX09_MO_1065 " +
                                    " where tmo1_club = " +
                                    "      @club");
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                if (rs.Read())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes one K1 row for k1.memId under the current club. MembersWithK1s_MO reads the
        /// tmo2_member values written here.
        /// </summary>
        private void InsertK1_MO(CNRP_MO k1)
        {
            int memId = k1.memId;

            IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX09_MO_K1 (" +
                "    tmo2_club         , " +
                "	tmo2_member       , " +
                "    tmo2_club_name   , " +
                "	tmo2_club_ein    , " +
                "    tmo2_member_name , " +
                "    tmo2_ssn         , " +
                "    tmo2_line5       , " +
                "    tmo2_line11      , " +
                "    tmo2_line13a     , " +
                "    tmo2_line13b     , " +
                "    tmo2_line5_k1    , " +
                "    tmo2_line11_k1   , " +
                "    tmo2_line13a_k1  , " +
                "    tmo2_line13b_k1  , " +
                "    tmo2_t_line6     , " +
                "    tmo2_t_line10    , " +
                "    tmo2_t_line13    , " +
                "    tmo2_t_line17    , " +
                "    tmo2_t_line18    , " +
                "    tmo2_t_line19    , " +
                "    tmo2_line18      , " +
                "    tmo2_line19      " +
                " ) " +
                " values ( " +
                "   @club        , " +
                "	@member      , " +
                "    @club_name   , " +
                "	@club_ein    , " +
                "    @member_name , " +
                "    @ssn         , " +
                "    @line5       , " +
                "    @line11      , " +
                "    @line13a     , " +
                "    @line13b     , " +
                "    @line5_k1    , " +
                "    @line11_k1   , " +
                "    @line13a_k1  , " +
                "    @line13b_k1  , " +
                "    @t_line6     , " +
                "    @t_line10    , " +
                "    @t_line13    , " +
                "    @t_line17    , " +
                "    @t_line18    , " +
                "    @t_line19    , " +
                "    @line18      , " +
                "    @line19      " +
                " ) ");
            // Each string value is passed with a StringFormat of the size shown, next to its
            // placeholder in the values list. Club and member ids go in as plain values.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", memId);
            club.DB.Param(cmd, "@club_name  ", new StringFormat(50), k1.club_name);
            club.DB.Param(cmd, "@club_ein   ", new StringFormat(20), k1.club_ein);
            club.DB.Param(cmd, "@member_name", new StringFormat(50), k1.member_name);
            club.DB.Param(cmd, "@ssn        ", new StringFormat(20), k1.ssn);
            club.DB.Param(cmd, "@line5      ", new StringFormat(15), k1.line5);
            club.DB.Param(cmd, "@line11     ", new StringFormat(15), k1.line11);
            club.DB.Param(cmd, "@line13a    ", new StringFormat(15), k1.line13a);
            club.DB.Param(cmd, "@line13b    ", new StringFormat(15), k1.line13b);
            club.DB.Param(cmd, "@line5_k1   ", new StringFormat(15), k1.line5_k1);
            club.DB.Param(cmd, "@line11_k1  ", new StringFormat(15), k1.line11_k1);
            club.DB.Param(cmd, "@line13a_k1 ", new StringFormat(15), k1.line13a_k1);
            club.DB.Param(cmd, "@line13b_k1 ", new StringFormat(15), k1.line13b_k1);
            club.DB.Param(cmd, "@t_line6    ", new StringFormat(15), k1.t_line6);
            club.DB.Param(cmd, "@t_line10   ", new StringFormat(15), k1.t_line10);
            club.DB.Param(cmd, "@t_line13   ", new StringFormat(15), k1.t_line13);
            club.DB.Param(cmd, "@t_line17   ", new StringFormat(15), k1.t_line17);
            club.DB.Param(cmd, "@t_line18   ", new StringFormat(15), k1.t_line18);
            club.DB.Param(cmd, "@t_line19   ", new StringFormat(15), k1.t_line19);
            club.DB.Param(cmd, "@line18     ", new StringFormat(15), k1.line18);
            club.DB.Param(cmd, "@line19     ", new StringFormat(15), k1.line19);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts the 1065 header and then one attachment row per partner. It returns the new
        /// header's identity value, or 0 when none was read back.
        /// </summary>
        private int Insert1065_MO(C1065MO i1065)
        {
            int id = 0;
            IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX09_MO_1065 (" +
                "   tmo1_club           , " +
                "   tmo1_is_amended    , " +
                "   tmo1_is_final      , " +
                "   tmo1_is_name_change, " +
                "   tmo1_c4            , " +
                "   tmo1_c5            , " +
                "   tmo1_c6            , " +
                "   tmo1_c7            , " +
                "   tmo1_addition      , " +
                "   tmo1_subtraction   , " +
                "   tmo1_club_name     , " +
                "   tmo1_club_addr1    , " +
                "   tmo1_club_addr2    , " +
                "   tmo1_club_ein      , " +
                "   tmo1_line4         , " +
                "   tmo1_line6         , " +
                "   tmo1_line10        , " +
                "   tmo1_line11        , " +
                "   tmo1_line13        , " +
                "   tmo1_line17        , " +
                "   tmo1_line18        , " +
                "   tmo1_line19        " +
                " ) " +
                " values (" +
                "  @club           , " +
                "   @is_amended     , " +
                "   @is_final       , " +
                "   @is_name_change , " +
                "   @c4             , " +
                "   @c5             , " +
                "   @c6             , " +
                "   @c7             , " +
                "   @addition       , " +
                "   @subtraction    , " +
                "   @club_name      , " +
                "   @club_addr1     , " +
                "   @club_addr2     , " +
                "   @club_ein       , " +
                "   @line4          , " +
                "   @line6          , " +
                "   @line10         , " +
                "   @line11         , " +
                "   @line13         , " +
                "   @line17         , " +
                "   @line18         , " +
                "   @line19         " +
                " ) ");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@is_amended    ", i1065.is_amended);
            club.DB.Param(cmd, "@is_final      ", i1065.is_final);
            club.DB.Param(cmd, "@is_name_change", i1065.is_name_change);

            club.DB.Param(cmd, "@c4            ", i1065.c4);
            club.DB.Param(cmd, "@c5            ", i1065.c5);
            club.DB.Param(cmd, "@c6            ", i1065.c6);
            club.DB.Param(cmd, "@c7            ", i1065.c7);

            club.DB.Param(cmd, "@addition      ", i1065.addition);
            club.DB.Param(cmd, "@subtraction   ", i1065.subtraction);

            club.DB.Param(cmd, "@club_name     ", new StringFormat(100), i1065.club_name);
            club.DB.Param(cmd, "@club_addr1    ", new StringFormat(100), i1065.club_addr1);
            club.DB.Param(cmd, "@club_addr2    ", new StringFormat(100), i1065.club_addr2);
            club.DB.Param(cmd, "@club_ein      ", new StringFormat(100), i1065.club_ein);

            club.DB.Param(cmd, "@line4         ", new StringFormat(15), i1065.line4);
            club.DB.Param(cmd, "@line6         ", new StringFormat(15), i1065.line6);
            club.DB.Param(cmd, "@line10        ", new StringFormat(15), i1065.line10);
            club.DB.Param(cmd, "@line11        ", new StringFormat(15), i1065.line11);
            club.DB.Param(cmd, "@line13        ", new StringFormat(15), i1065.line13);
            club.DB.Param(cmd, "@line17        ", new StringFormat(15), i1065.line17);
            club.DB.Param(cmd, "@line18        ", new StringFormat(15), i1065.line18);
            club.DB.Param(cmd, "@line19        ", new StringFormat(15), i1065.line19);

            cmd.ExecuteNonQuery();

            // @@IDENTITY is the last identity value generated on this connection. The id read here
            // belongs to the header insert just above.
            using (IDataReader rs = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (rs.Read())
                {
                    id = int.Parse(rs[0].ToString());
                }
            }

            // When no identity is read back, the method returns 0 before any partner rows are
            // written.
            if (id == 0)
            {
                return 0;
            }           // no error message

            cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX09_MO_1065_ATT1 (" +
                "    tmo3_club," +
                "    tmo3_line," +
                "    tmo3_name," +
                "    tmo3_resident, " +
                "	tmo3_ssn, " +
                "	tmo3_share, " +
                "	tmo3_adjustment" +
                ") " +
                " values ( " +
                "    @club," +
                "    @line," +
                "    @name," +
                "    @resident, " +
                "	@ssn, " +
                "	@share, " +
                "	@adjustment" +
                ") ");
            // One command is reused for every partner. Clearing Parameters each pass keeps
            // placeholders from piling up across rows. With zero partners, only the header is
            // written.
            for (int i = 0; i < i1065.getNumOfPartners(); i++)
            {
                C1065record_MO r = i1065.getPartner(i);
                cmd.Parameters.Clear();
                club.DB.Param(cmd, "@club", club.ID);
                club.DB.Param(cmd, "@line", i);
                club.DB.Param(cmd, "@name", new StringFormat(50), r.name);
                club.DB.Param(cmd, "@resident", r.resident);
                club.DB.Param(cmd, "@ssn", new StringFormat(15), r.ssn);
                club.DB.Param(cmd, "@share", new StringFormat(15), r.share);
                club.DB.Param(cmd, "@adjustment", new StringFormat(15), r.adjustment);
                cmd.ExecuteNonQuery();
            }

            return id;
        }

        /// <summary>
        /// Maps each K1 row of the club to its Member by a linear scan of loadAllMembers. A member
        /// id with no matching Member is dropped. The same id on two K1 rows adds that member
        /// twice, and the result follows the query's row order.
        /// </summary>
        public System.Collections.ArrayList MembersWithK1s_MO()
        {
            IDbCommand cmd = club.DB.Cmd("select tmo2_member " +
                                        " from " + club.DB.Prefix + "ICA_TAX09_MO_K1 " +
                                        " where tmo2_club = " +
                                        "      @club");
            club.DB.Param(cmd, "@club", club.ID);
            System.Collections.ArrayList all = club.loadAllMembers();
            System.Collections.ArrayList r = new System.Collections.ArrayList();
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    int id = (int)rs["tmo2_member"];
                    foreach (Member m in all)
                    {
                        if (m.ID == id)
                        {
                            r.Add(m);
                            break;
                        }
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Builds a scan line of the form "form_id  tax_id  check". Dashes are removed, form_id is
        /// cut or left-padded with zeros to 10 characters, and tax_id is cut or left-padded to 9.
        /// </summary>
        string ScanLineNY(string form_id, string tax_id)
        {
            tax_id = tax_id.Replace("-", "");
            form_id = form_id.Replace("-", "");
            if (form_id.Length > 10) {
                form_id = form_id.Substring(0, 10);
            }
            if (form_id.Length < 10) {
                // l keeps the original length, so the loop adds exactly 10 - l zeros. For "123" it
                // adds seven, giving "0000000123".
                for (int l = form_id.Length, i = 0; i < (10 - l); i++) {
                    form_id = "0" + form_id;
                }
            }
            if (tax_id.Length > 9) {
                tax_id = tax_id.Substring(0, 9);
            }
            if (tax_id.Length < 9) {
                for (int l = tax_id.Length, i = 0; i < (9 - l); i++) {
                    tax_id = "0" + tax_id;
                }
            }
            // Each digit is weighted by its 1-based position. A character that is not a digit adds
            // nothing but still takes its position.
            int sum = 0;
            for (int i = 0; i < tax_id.Length; i++) {
                int digit = 0;
                if (Int32.TryParse(tax_id[i] + "", out digit)) {
                    sum = sum + digit * (i + 1);
                }
            }
            // For tax_id "123456789" the sum is 1·1 + 2·2 + … + 9·9 = 285. 285 mod 9 is 6, so
            // check is 3. A remainder of 0 gives check 9, so a blank id padded to "000000000" ends
            // in 9.
            int mod = 0;
            int quo = Math.DivRem(sum, 9, out mod);
            int check = 9 - mod;
            return form_id + "  " + tax_id + "  " + check;
        }

        /// <summary>
        /// Computes the New York return again, then clears the club's saved return and its partner
        /// attachment and saves the new return in one transaction, so each run replaces the stored
        /// data. A failed insert rolls the deletes back and leaves the saved return in place.
        /// </summary>
        public void CalculateReportNY(string ClubName, string EIN, string Street,
            string City, string State, string Zip,
            DateTime FoundingDate, bool NewAddress,
            int C1, bool Amended, bool Final, bool y2003, bool y2004, string Reason,
            bool Audit, string TFInterest, string GovInterest,
            Hashtable ssnmembers, Hashtable residents, Hashtable residents2, Hashtable residents3, Hashtable partner_status)
        {
            C204NY i204;
            IDbCommand cmd;

            // Everything is computed before the transaction opens. Only the deletes and the insert
            // run inside it.
            CalculateReportNY(ClubName, EIN, Street, City, State, Zip, FoundingDate, NewAddress,
                C1, Amended, Final, y2003, y2004, Reason, Audit, TFInterest, GovInterest,
                ssnmembers, residents, residents2, residents3, partner_status, out i204);
            using (IDisposable tn = club.DB.BeginTran())
            {
                // The attachment rows are deleted before the header rows. The new return is
                // inserted only after both deletes, so the club is left with just the new data.
                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX09_NY_204_ATT1 " +
                    "         where tny2_club = " +
                    "      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX09_NY_204 " +
                    "              where tny1_club = " +
                    "      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                Insert204_NY(i204);
                club.DB.CommitTran();
            }
        }

        /// <summary>
        /// Fills a C204NY without touching the database. It uses club-level distribution totals for
        /// the return lines and per-member allocations and unit shares for each partner record.
        /// Members with no share and no allocations are left out.
        /// </summary>
        public void CalculateReportNY(string ClubName, string EIN, string Street,
            string City, string State, string Zip,
            DateTime FoundingDate, bool NewAddress,
            int C1, bool Amended, bool Final, bool y2005, bool y2006, string Reason,
            bool Audit, string TFInterest, string GovInterest,
            Hashtable ssnmembers, Hashtable residents, Hashtable residents2, Hashtable residents3, Hashtable partner_status,
            out C204NY i204)
        {
            C1065 i1065 = new C1065();
            CSchedD schedD = new CSchedD();
            Load(i1065, schedD);

            i204 = new C204NY();
            // C1 picks one of five boxes. C1 = 3 sets only c1_3, and a value outside 1–5 leaves
            // all five false.
            i204.c1_1 = C1 == 1;
            i204.c1_2 = C1 == 2;
            i204.c1_3 = C1 == 3;
            i204.c1_4 = C1 == 4;
            i204.c1_5 = C1 == 5;
            i204.c2_1 = NewAddress;
            // c2_2 is set only when the founding year equals the year checked here. Otherwise it
            // keeps its default.
            if (FoundingDate.Year == 2009)
            {
                i204.c2_2 = true;
            }

            // The date is written as a two-digit month and day followed by a four-digit year,
            // separated by dashes.
            i204.date_started = FoundingDate.ToString("MM-dd-yyyy");
            i204.c2_3 = Amended;
            i204.c2_4 = Final;
            i204.reason = Reason;
            // Each flag is paired with its negation, so exactly one box of each pair is set.
            i204.c3_1 = y2005;
            i204.c3_2 = !y2005;
            i204.c3_3 = y2006;
            i204.c3_4 = !y2006;

            // The parse result is ignored. On failure TryParse leaves line107a at 0, so blank or
            // invalid text counts as no interest. NumberStyles.Number with a null provider uses
            // the current culture, so "1,234.50" parses as 1234.5 under an en-US culture.
            if (!double.TryParse(TFInterest, System.Globalization.NumberStyles.Number, null, out i204.line107a)) { }
            i204.line107b = (i204.line107a != 0.0) ? "" : "";
            // "3" is written only when the parsed amount is nonzero. line108 carries the same
            // amount.
            i204.line107_num = (i204.line107a != 0.0) ? "3" : "";
            i204.line108 = i204.line107a;

            // Same handling as the line above, for GovInterest into line109a and line110.
            if (!double.TryParse(GovInterest, System.Globalization.NumberStyles.Number, null, out i204.line109a)) { }
            i204.line109b = (i204.line109a != 0.0) ? "" : "";
            i204.line109_num = (i204.line109a != 0.0) ? "3" : "";
            i204.line110 = i204.line109a;

            i204.lineL = IsThereAWithdrawalThisYear();
            i204.lineN = Audit;

            double interest = GetDistributionTotal(TAccount.DIST_INTEREST);
            double ordidiv = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double qdiv = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
            double lts = GetDistributionTotal(TAccount.DIST_US_STCG);
            double ltl = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double ltsp55 = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
            double ltlp55 = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
            double ltp5 = GetDistributionTotal(TAccount.DIST_US_5YCG);
            // Charity and expense totals are negated before use, so line99 holds their
            // sign-flipped sum.
            double contr = -GetDistributionTotal(TAccount.DIST_CHARITY);
            double ordi = GetDistributionTotal(TAccount.DIST_INCOME);
            double iexp = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            double foret = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double tfi = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
            double other = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);

            // With totalDistributed 10000, nondeductible expense 200 and tax-free interest 300,
            // line106 becomes 9500.
            double nytaxadj = totalDistributed - other - tfi;
            i204.line91 = interest;
            i204.line92 = ordidiv;
            i204.line94 = lts;
            i204.line95 = ltl;
            i204.line97 = ordi;
            i204.line99 = contr + iexp;
            i204.line102 = tfi + other;
            i204.line103 = TotalCashWithdrawn;
            i204.line104 = TotalStockWithdrawn;
            i204.line106 = nytaxadj;

            // Each return page gets its own scan line from a fixed form id and the club EIN.
            // patt_scan_line is for the attachment page.
            i204.p1_scan_line = ScanLineNY("2041071248", EIN);
            i204.p2_scan_line = ScanLineNY("2042071248", EIN);
            i204.p3_scan_line = ScanLineNY("2043071248", EIN);
            i204.p4_scan_line = ScanLineNY("2044071248", EIN);
            i204.p5_scan_line = ScanLineNY("2045071248", EIN);
            i204.p6_scan_line = ScanLineNY("2046071248", EIN);
            i204.p7_scan_line = ScanLineNY("2047071248", EIN);
            i204.p8_scan_line = ScanLineNY("2048071248", EIN);
            i204.patt_scan_line = ScanLineNY("2441071248", EIN);

            // gp counts partners not marked limited, including those with no status entry. lp
            // counts limited partners.
            int gp = 0;
            int lp = 0;
            foreach (int id in this.Members.Keys)
            {
                DistMember mi = (DistMember)Members[id];
                // A member with an empty SSN takes the value from ssnmembers when that table has
                // the id. Otherwise the SSN stays empty.
                if (mi.SSN == "")
                {
                    if (ssnmembers.ContainsKey(id))
                    {
                        mi.SSN = (String)ssnmembers[id];
                    }
                }

                double stwd = totalStartUnits;
                double enwd = totalEndUnits;
                // An end total below 0.003 is treated as zero. The end share then becomes 0
                // instead of a large ratio from a near-empty total.
                if (enwd < 0.003)
                {
                    enwd = 0.0;
                }
                double pswd = totalStartUnitsPlusAnnounced;
                double pewd = totalEndUnitsPlusAnnounced;
                if (pewd < 0.003)
                {
                    pewd = 0.0;
                }
                // Each share is a percent of the matching club total, and a zero total gives 0.
                // For example, 25 of 200 start units gives start = 12.5.
                double start = stwd != 0 ? 100.0 * mi.StartUnits / stwd : 0.0;
                double end = enwd != 0 ? 100.0 * mi.EndUnits / enwd : 0.0;
                double sstart = pswd != 0 ? 100.0 * mi.StartUnitsPlusAnnounced / pswd : 0.0;
                double send = pewd != 0 ? 100.0 * mi.EndUnitsPlusAnnounced / pewd : 0.0;

                // A member is skipped only when all four shares are below 0.00001 percent and
                // MemberHasAllocations reports none.
                if (Math.Abs(start) < 0.00001 && Math.Abs(end) < 0.00001 &&
                            Math.Abs(sstart) < 0.00001 && Math.Abs(send) < 0.00001 &&
                            !MemberHasAllocations(id))
                {
                    continue;
                }

                C204record_NY i = new C204record_NY();
                i.id = id;
                i.name = mi.FirstName + " " + mi.LastName;
                // The street lines are joined with a space even when Street2 is empty.
                i.address1 = mi.Street1 + " " + mi.Street2;
                i.city = mi.City;
                i.state = mi.State;
                i.zip = mi.Zip;
                i.ssn = mi.SSN;
                i.percent = end;
                // In the residency tables, value "1" marks full-year and "2" marks part-year. An
                // id missing from residents or residents3 marks nonresident for that area.
                // residents2 sets no nonresident flag, and any other present value sets none of
                // the three.
                i.nys_full = residents.Contains(id) && residents[id].ToString() == "1";
                i.nyc_full = residents2.Contains(id) && residents2[id].ToString() == "1";
                i.yonkers_full = residents3.Contains(id) && residents3[id].ToString() == "1";
                i.nys_part = residents.Contains(id) && residents[id].ToString() == "2";
                i.nyc_part = residents2.Contains(id) && residents2[id].ToString() == "2";
                i.yonkers_part = residents3.Contains(id) && residents3[id].ToString() == "2";
                i.nys_nonres = !residents.Contains(id);
                i.yonkers_nonres = !residents3.Contains(id);
                // A partner is final when the end share with announced units rounds to 0.00. A
                // share of 0.004 counts as final.
                i.final = (Math.Round(send, 2) == 0);
                i.amended = Amended;
                i.lineG = i.final;

                // d1_1 and d1_2 both hold the start share, and d2_1 and d2_2 both hold the end
                // share, rounded to four decimals. d1_3 and d2_3 use the shares with announced
                // units.
                i.d1_1 = Math.Round(start, 4);
                i.d1_2 = Math.Round(start, 4);
                i.d1_3 = Math.Round(sstart, 4);
                i.d2_1 = Math.Round(end, 4);
                i.d2_2 = Math.Round(end, 4);
                i.d2_3 = Math.Round(send, 4);

                double a_interest = GetMemberAllocation(id, TAccount.DIST_INTEREST);
                double a_ordidiv = GetMemberAllocation(id, TAccount.DIST_DIVIDEND) + GetMemberAllocation(id, TAccount.DIST_MMDIVIDEND);
                double a_qdiv = GetMemberAllocation(id, TAccount.DIST_QDIVIDEND);
                double a_lts = GetMemberAllocation(id, TAccount.DIST_US_STCG);
                double a_ltsp55 = GetMemberAllocation(id, TAccount.DIST_US_STCG_POST_55);
                double a_ltl = GetMemberAllocation(id, TAccount.DIST_US_LTCG);
                double a_ltlp55 = GetMemberAllocation(id, TAccount.DIST_US_LTCG_POST_55);
                double a_ltp5 = GetMemberAllocation(id, TAccount.DIST_US_5YCG);
                double a_ordi = GetMemberAllocation(id, TAccount.DIST_INCOME);
                double a_contr = -GetMemberAllocation(id, TAccount.DIST_CHARITY);
                double a_iexp = -GetMemberAllocation(id, TAccount.DIST_EXPENSE);
                double a_halloc = TotalForTax * end / 100.0;
                double a_ftax = GetMemberAllocation(id, TAccount.DIST_FOREIGN_TAX);
                double a_tfi = GetMemberAllocation(id, TAccount.DIST_TAX_FREE_INTEREST);
                double a_other = GetMemberAllocation(id, TAccount.DIST_EXPENSE_NODEDUCT);

                i.line_5 = a_interest;
                i.line_6 = a_ordidiv;
                i.line_8 = a_lts;
                i.line_9 = a_ltl;
                i.line_11 = a_ordi;
                // Charity and expense allocations are negated before they are summed, matching
                // line99 on the club return.
                i.line_13 = a_contr + a_iexp;
                i.line_16 = a_tfi + a_other;

                i.line_17 = mi.CashWithdrawn;
                i.line_18 = mi.StockWithdrawn;
                // Club tax-free interest is split by the end share and rounded to cents. With a
                // share of 12.5 and line107a of 400, line_20a is 50.00, and line_21 repeats it.
                i.line_20a = Math.Round(i.percent * i204.line107a / 100.0, 2);
                i.line_20_num = i.line_20a != 0 ? "3" : "";
                i.line_20b = i.line_20a != 0 ? "" : "";
                i.line_21 = i.line_20a;

                // Same split for government interest, so a partner's line_22a is its share of
                // line109a.
                i.line_22a = Math.Round(i.percent * i204.line109a / 100.0, 2);
                i.line_22_num = i.line_22a != 0 ? "3" : "";
                i.line_22b = i.line_22a != 0 ? "" : "";
                i.line_23 = i.line_22a;

                // Status "1" marks a general partner and "2" a limited one. Any limited partner
                // sets lineJ on the club return.
                i.lineD_general = partner_status.ContainsKey(id) && partner_status[id].ToString() == "1";
                i.lineD_limited = partner_status.ContainsKey(id) && partner_status[id].ToString() == "2";
                if (i.lineD_limited)
                {
                    i204.lineJ = true;
                    lp++;
                }
                else
                {
                    gp++;
                }
                // The partner's scan lines use the SSN. A blank SSN pads to nine zeros and gets
                // check digit 9.
                i.p1_scan_line = ScanLineNY("1181071248", i.ssn);
                i.p2_scan_line = ScanLineNY("1182071248", i.ssn);
                i.p3_scan_line = ScanLineNY("1183071248", i.ssn);
                i.p4_scan_line = ScanLineNY("1184071248", i.ssn);

                i204.addPartner(i);
            }
            // line106 goes to the general column only when general partners outnumber limited
            // ones. A tie, such as 2 and 2, puts it in line106b_2.
            i204.line106f_1 = gp;
            i204.line106f_2 = lp;
            if (gp > lp)
            {
                i204.line106b_1 = i204.line106;
            }
            else
            {
                i204.line106b_2 = i204.line106;
            }

            // The club identity fields are copied last. None of the calculations above read them.
            i204.club_name = ClubName;
            i204.club_address = Street;
            i204.club_city = City; ;
            i204.club_state = State; ;
            i204.club_zip = Zip; ;
            i204.club_ein = EIN;
        }
    }
}
