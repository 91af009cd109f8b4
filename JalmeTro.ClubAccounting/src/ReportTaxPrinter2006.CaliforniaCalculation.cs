/*
 * Computes California partnership tax data for a club's 2006 report: the 565 return, its Schedule
 * D and one K1 per member, plus two yes/no checks used around that report. The overload with out
 * parameters builds everything in memory. It starts from the federal 1065 data and Schedule D that
 * Load fills. It then adds club-wide distribution totals and user-entered tax-free and government
 * amounts. The other overload calls it, then inside one transaction deletes the club's earlier
 * rows from six tables and inserts the new ones. All methods read shared class state: the club,
 * the StartDate/EndDate period, Members and the unit totals.
 */
using System;
using System.Data;
using System.Web;
using System.Collections;
using System.Security.Cryptography;
using JalmeTro.Util;
using JalmeTro.ClubAccounting;
using JalmeTro.Data;
using JalmeTro.Testing;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2006 : Report
    {
        // Checks if the club has any withdrawal in the report period.
        public bool IsThereAWithdrawalThisYear()
        {
            // Counts this club's transactions of the two withdrawal types in the period. The start
            // bound is exclusive and the end bound inclusive, so a withdrawal dated exactly
            // StartDate is not counted but one on EndDate is.
            IDbCommand cmd1 = club.DB.Cmd(
                @"select count(*) as num_of_withd " +
                "  from " + club.DB.Prefix + "ICA_TRANSACTION" +
                @"  where ctx_club =       @club and                    
                            ctx_date >       @start_date and              
                            ctx_date <=      @end_date and                
                            ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_PAYMENT + ")");
            // Club ID and period bounds are bound as parameters. Only the table prefix and the two
            // type constants are concatenated into the SQL text.
            club.DB.Param(cmd1, "@club", club.ID);
            club.DB.Param(cmd1, "@start_date", StartDate);
            club.DB.Param(cmd1, "@end_date", EndDate);
            int count = 0;
            // count(*) yields a single row, so the loop body runs once. If no row came back, count
            // would stay 0 and the method would return false.
            using (IDataReader reader = cmd1.ExecuteReader())
            {
                while (reader.Read())
                {
                    count = (int)reader["num_of_withd"];
                }
            }

            if (count > 0)
            {
                return true;
            }
            return false;
        }

        // Checks if club will be ending because reached zero membership with zero balance.
        public static bool ClubDissolvedNextYear(Club club)
        {
            // Is there any balance left for such (final) members?

            bool there_are_members = true;
            // Get Members with balances after EOY
            foreach (Member member in club.loadAllMembers(new DateTime(2006, 12, 31)))
            {
                // A balance counts as nonzero only above 0.0001, so rounding residue below that is
                // ignored.
                if (member.Balance > 0.0001)
                {
                    // Going by the code, the flag stays true only when no member held a balance at
                    // the end of 2006; any member with money clears it.
                    there_are_members = false;
                }
            }

            // With no balances at the end of 2006 the club is not reported as dissolving, and the
            // 2007 check is skipped.
            if (there_are_members)
            {
                return false;
            }

            // Get Members with balances after EOY+1
            foreach (Member member in club.loadAllMembers(new DateTime(2007, 12, 31)))
            {
                // Any single member still holding more than 0.0001 at the end of 2007 means the
                // club continues, so the answer is false.
                if (member.Balance > 0.0001)
                {
                    return false;
                }
            }

            // Reached only when someone held a balance at the end of 2006 and nobody does at the
            // end of 2007.
            return true;
        }

        /// <summary>
        /// Recomputes and stores the CA 565, its Schedule D and one K1 per member who has something
        /// to report. Any earlier results for the club are wiped in the transaction that stores the
        /// new ones, so running this again replaces them rather than adding duplicates.
        /// </summary>
        public void CalculateReportCA(
          string ClubName,
          string EIN,
          string Street, string City, string State, string Zip,
          DateTime FoundingDate,
          // Schedule B.
          int SchedB1, // int = 1 <=> d, ..., int=5 <=> h
          string SchedB1Other,
          bool SchedB2, bool SchedB3, bool SchedB4, bool SchedB5, bool SchedB6, bool SchedB7, bool SchedB8, bool SchedB9, bool SchedB10, bool SchedB11, bool SchedB12, bool SchedB13,
          // Amended
          bool Amended,
          // Tax-free income stuff.
          double gov_interest,
          double gov_dividend,
          double tf_interest,
          double tf_dividend,
          // SSNs.
          Hashtable ssnmembers,
          // Residents.
          Hashtable residents)
        {
            // These three are filled by the overload below. This method only persists them.
            JalmeTro.ClubAccounting.ReportTaxPrinter2006.C565 i565;
            JalmeTro.ClubAccounting.ReportTaxPrinter2006.CSchedD SchedD;
            ArrayList K1s;

            // All computation runs before the transaction opens, and every database write below
            // happens inside it.
            this.CalculateReportCA(ClubName, EIN, Street, City, State, Zip, FoundingDate,
              SchedB1, SchedB1Other,
              SchedB2, SchedB3, SchedB4, SchedB5, SchedB6, SchedB7, SchedB8, SchedB9, SchedB10, SchedB11, SchedB12, SchedB13,
              Amended, gov_interest, gov_dividend, tf_interest, tf_dividend, ssnmembers,
              residents, out i565, out SchedD, out K1s);

            //
            // INSERT
            //

            using (IDisposable dummy = club.DB.BeginTran())
            {
                // Delete all previously calculated reports of the club.

                // Tax CA 565 (att 2)
                IDbCommand cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_CA_565_ATT2 " +
                    @"where tca6_club = @club");
                // Each delete is limited to this club's ID, so other clubs' rows in the same
                // tables are left in place.
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // Tax CA 565 (att 1)
                cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_CA_565_ATT1 " +
                    @"where tca5_club = @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // Tax CA Sched D (att)
                cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_CA_SCHED_D_ATT " +
                    @"where tca4_club = @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // Tax CA Sched D
                cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_CA_SCHED_D " +
                    @"where tca3_club = @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // Tax CA K1
                cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_CA_K1 " +
                    @"where tca2_club = @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // Tax CA 565
                cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_CA_565 " +
                    @"where tca1_club = @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // Inserts follow the deletes in the same transaction, so the club ends with one
                // 565, one Schedule D and exactly the K1s just produced.
                Insert565_CA(i565);
                InsertSchedD_CA(SchedD);
                // K1s holds only members that passed the all-zero filter in the overload, so
                // skipped members get no K1 row at all.
                foreach (JalmeTro.ClubAccounting.ReportTaxPrinter2006.C565K1 k1 in K1s)
                {
                    InsertK1_CA(k1);
                }

                // The commit is the last step in the using block. If any delete or insert throws
                // first, CommitTran is never reached.
                club.DB.CommitTran();
            }
        }

        /// <summary>
        /// Builds the 565, Schedule D and K1 list without writing to the database. It loads the
        /// federal data, copies the 1065 attachment records, and maps the Schedule B answers onto
        /// paired check boxes. It fills the page totals from club-wide distribution totals, then
        /// creates one K1 per member from that member's own allocations and unit percentages. The
        /// tax-free and government amounts are passed in rather than read from the ledger; the 565
        /// shows them as club totals and each K1 prorates them by end units.
        /// </summary>
        public void CalculateReportCA(
          string ClubName,
          string EIN,
          string Street, string City, string State, string Zip,
          DateTime FoundingDate,
          // Schedule B.
          int SchedB1, // int = 1 <=> d, ..., int=5 <=> h
          string SchedB1Other,
          bool SchedB2, bool SchedB3, bool SchedB4, bool SchedB5, bool SchedB6, bool SchedB7, bool SchedB8, bool SchedB9, bool SchedB10, bool SchedB11, bool SchedB12, bool SchedB13,
          // Amended
          bool Amended,
          // Tax-free income stuff.
          double gov_interest,
          double gov_dividend,
          double tf_interest,
          double tf_dividend,
          // SSNs.
          Hashtable ssnmembers,
          // Residents.
          Hashtable residents,
          out JalmeTro.ClubAccounting.ReportTaxPrinter2006.C565 i565,
          out JalmeTro.ClubAccounting.ReportTaxPrinter2006.CSchedD SchedD,
          out ArrayList K1s)
        {
            // i1065 serves only as a source here: its four record lists are copied into the 565
            // and the object is not returned.
            JalmeTro.ClubAccounting.ReportTaxPrinter2006.C1065 i1065 = new JalmeTro.ClubAccounting.ReportTaxPrinter2006.C1065();
            SchedD = new JalmeTro.ClubAccounting.ReportTaxPrinter2006.CSchedD();
            // Load fills both objects, and passing true selects its California variant. SchedD is
            // returned as Load filled it, plus the amended marker, name and TIN set below.
            this.Load(i1065, SchedD, /* ca = */ true);

            // Split up EIN XX-YYYYYYY into two components
            string[] EIN_parts = new string[2] { "", "" };
            // Only the first two dash-separated pieces are used. "12-3456789" gives "12" and
            // "3456789". An undashed "123456789" is longer than two characters, so it is cut into
            // "12" and "3456789". An undashed value of two characters or fewer stays whole in part
            // 0, with part 1 left empty.
            EIN_parts[0] = EIN.Split('-')[0];
            if (EIN.Split('-').Length > 1)
            {
                EIN_parts[1] = EIN.Split('-')[1];
            }
            else if (EIN_parts[0].Length > 2)
            {
                EIN_parts[1] = EIN_parts[0].Substring(2);
                EIN_parts[0] = EIN_parts[0].Substring(0, 2);
            }

            // Amended can only set the marker. When it is false, whatever Load put into amended is
            // kept.
            if (Amended)
            {
                SchedD.amended = "amended";
            }

            SchedD.club_name = ClubName;
            SchedD.tin0 = EIN_parts[0];
            if (EIN_parts.Length > 1)
                SchedD.tin1 = EIN_parts[1];

            // Create $565 from $1065 data
            i565 = new JalmeTro.ClubAccounting.ReportTaxPrinter2006.C565();
            // The four attachment lists are carried over field by field through addRecord rather
            // than by sharing the 1065's lists.
            foreach (JalmeTro.ClubAccounting.ReportTaxPrinter2006.C1065aux1record rec in i1065.i4f.records)
                i565.i4f.addRecord(rec.a, rec.b, rec.c);
            foreach (JalmeTro.ClubAccounting.ReportTaxPrinter2006.C1065aux1record rec in i1065.i10.records)
                i565.i10.addRecord(rec.a, rec.b, rec.c);
            foreach (JalmeTro.ClubAccounting.ReportTaxPrinter2006.C1065aux1record rec in i1065.i22.records)
                i565.i22.addRecord(rec.a, rec.b, rec.c);
            foreach (JalmeTro.ClubAccounting.ReportTaxPrinter2006.C1065aux2record rec in i1065.i23.records)
                i565.i23.addRecord(rec.a, rec.b, rec.c, rec.d, rec.e, rec.f);

            #region Schedule B

            // Exactly one of six boxes is set. Values 1 to 5 map to c2_10 through c2_14, and any
            // other value, such as 0 or 6, falls to c2_15.
            switch (SchedB1)
            {
                case 1: i565.c2_10 = true; break;
                case 2: i565.c2_11 = true; break;
                case 3: i565.c2_12 = true; break;
                case 4: i565.c2_13 = true; break;
                case 5: i565.c2_14 = true; break;
                default: i565.c2_15 = true; break;
            }

            // Each yes/no answer sets exactly one box of a pair, and the no box is always the yes
            // box number plus 20. For example, SchedB13 false sets c2_74 and leaves c2_54
            // untouched.
            if (SchedB2)
                i565.c2_40 = true;
            else
                i565.c2_60 = true;

            if (SchedB3)
                i565.c2_41 = true;
            else
                i565.c2_61 = true;

            if (SchedB4)
                i565.c2_42 = true;
            else
                i565.c2_62 = true;

            if (SchedB5)
                i565.c2_44 = true;
            else
                i565.c2_64 = true;

            if (SchedB6)
                i565.c2_45 = true;
            else
                i565.c2_65 = true;

            if (SchedB7)
                i565.c2_46 = true;
            else
                i565.c2_66 = true;

            if (SchedB8)
                i565.c2_47 = true;
            else
                i565.c2_67 = true;

            if (SchedB9)
                i565.c2_48 = true;
            else
                i565.c2_68 = true;

            if (SchedB10)
                i565.c2_49 = true;
            else
                i565.c2_69 = true;

            if (SchedB11)
                i565.c2_50 = true;
            else
                i565.c2_70 = true;

            if (SchedB12)
                i565.c2_51 = true;
            else
                i565.c2_71 = true;

            if (SchedB13)
                i565.c2_54 = true;
            else
                i565.c2_74 = true;

            #endregion

            // Page 2 / Schedule B.
            string FoundingDate_str = FoundingDate.ToShortDateString();

            // Assets at EndDate are security cost basis plus account balances. For example, 550000
            // in securities and 60000 in accounts gives 610000, which is not below 600000, so
            // c2_29 is set instead of c2_19.
            double memberAssets = 0.0;
            foreach (Security sec in club.loadAllSecurities(EndDate))
            {
                memberAssets += sec.cost_basis;
            }

            foreach (CAccount account in club.loadAllAccounts(EndDate, true, false, false))
            {
                memberAssets += account.balance;
            }

            if (memberAssets < 600000.00)
            {
                i565.c2_19 = true;
            }
            else
            {
                i565.c2_29 = true;
            }

            // Page 4

            double interestDistribution = this.GetDistributionTotal(TAccount.DIST_INTEREST);
            // Club-wide totals by distribution type. The dividend figure adds ordinary and
            // money-market dividends together.
            double div = this.GetDistributionTotal(TAccount.DIST_DIVIDEND) + this.GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double stcap = this.GetDistributionTotal(TAccount.DIST_US_STCG);
            double ltcap = this.GetDistributionTotal(TAccount.DIST_US_LTCG);
            double sofound = this.GetDistributionTotal(TAccount.DIST_US_5YCG);
            double otherincome = this.GetDistributionTotal(TAccount.DIST_INCOME);
            // Negative values
            double donation = -this.GetDistributionTotal(TAccount.DIST_CHARITY);
            // Charity, expense and foreign-tax totals are negated so the form fields print them as
            // positive amounts; a total of -150 becomes 150.
            double expenses = -this.GetDistributionTotal(TAccount.DIST_EXPENSE);
            // This total covers interest, dividends and other income only, with no capital gains.
            double total = interestDistribution + div + otherincome;
            double totalLoss = expenses;
            double totalBasis = this.TotalForTax;
            double investmentsInUSFunds = 0.00;
            // Negative values.
            double foreignTax = -this.GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double TaxFreeInterest = this.GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
            double Unrelated_expense = this.GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
            double CashWithdrawals = this.TotalCashWithdrawn;
            double StockWithdrawn = this.TotalStockWithdrawn;

            // Page 4

            double total1 = interestDistribution + div + stcap + ltcap + sofound + otherincome - expenses + tf_interest - gov_interest + tf_dividend - gov_dividend;
            // total2 captures this first formula, which includes the tax-free and government
            // adjustments. total1 is recomputed further down without them, so total2 is the value
            // that reaches f4_10 or f4_4.
            double total2 = total1;

            // Page 1

            int membersinphase2 = this.Members.Keys.Count;

            // The member count is every key in Members, including members who later get no K1
            // because all their amounts are zero.
            int m565NumOfMembers = membersinphase2;

            // c1_1 is checked only for a founding date in 2006.
            i565.c1_1 = FoundingDate.Year == 2006;

            // c1_3 starts true and is cleared by any member holding more than 0.001 at EndDate.
            // This threshold is looser than the 0.0001 used in ClubDissolvedNextYear.
            i565.c1_3 = true;
            foreach (Member member in club.loadAllMembers(EndDate))
            {
                if (member.Balance > 0.001)
                {
                    i565.c1_3 = false;
                }
            }


            i565.c1_7 = Amended;
            // The box is checked when the positive foreign tax is below 0.01, which includes a
            // foreign tax of zero.
            i565.c3_1 = foreignTax < 0.01;

            i565.generated = true;

            // Ready
            i565.f1_4 = i565.f2_201 = i565.f3_201 = i565.f4_201 = ClubName;
            i565.f1_5 = Street;
            i565.f1_7 = City;
            i565.f1_60 = Zip;
            // Page 1 takes the EIN in its two pieces, while pages 2 to 4 receive the string
            // exactly as entered.
            i565.f1_58 = EIN_parts[0];
            i565.f1_9 = EIN_parts[1];
            i565.f2_202 = i565.f3_202 = i565.f4_202 = EIN;
            i565.f1_10 = FoundingDate_str;
            i565.f1_15 = m565NumOfMembers.ToString();
            i565.f2_18 = SchedB1Other;

            // Page 4
            total1 = interestDistribution + div + stcap + ltcap + sofound + otherincome - expenses;
            // CUtils splits each amount into whole-dollar and cents fields. The c fields hold
            // tax-free minus government amounts, and the t fields add them to the ledger figure.
            // Example: interest 200, tf_interest 50 and gov_interest 20 give c = 30 and t = 230.
            // total1 has already been recomputed here without the adjustments.
            i565.f3_11 = CUtils.getIntPart(interestDistribution, true);
            i565.f3_12 = CUtils.getFloatPart(interestDistribution, true);
            i565.f3_13 = CUtils.getIntPart(div, true);
            i565.f3_14 = CUtils.getFloatPart(div, true);

            i565.f3_11c = CUtils.getIntPart(tf_interest - gov_interest, true);
            i565.f3_12c = CUtils.getFloatPart(tf_interest - gov_interest, true);
            i565.f3_13c = CUtils.getIntPart(tf_dividend - gov_dividend, true);
            i565.f3_14c = CUtils.getFloatPart(tf_dividend - gov_dividend, true);

            i565.f3_11t = CUtils.getIntPart(tf_interest - gov_interest + interestDistribution, true);
            i565.f3_12t = CUtils.getFloatPart(tf_interest - gov_interest + interestDistribution, true);
            i565.f3_13t = CUtils.getIntPart(tf_dividend - gov_dividend + div, true);
            i565.f3_14t = CUtils.getFloatPart(tf_dividend - gov_dividend + div, true);

            i565.f3_17 = CUtils.getIntPart(stcap, true);
            i565.f3_18 = CUtils.getFloatPart(stcap, true);
            // f3_19 is the combined capital gain: short-term plus long-term plus five-year gains.
            i565.f3_19 = CUtils.getIntPart(ltcap + sofound + stcap, true);
            i565.f3_20 = CUtils.getFloatPart(ltcap + sofound + stcap, true);
            // Also set hidden
            i565.f3_75 = Format.Financial(sofound);
            // Hidden fields are blanked when the amount rounds to 0.00. For example, 0.004 prints
            // empty, while 0.01 prints through Format.Financial.
            if (System.Math.Round(sofound, 2) == 0.0)
            {
                i565.f3_75 = "";
            }

            i565.f3_21 = CUtils.getIntPart(otherincome, true);
            i565.f3_22 = CUtils.getFloatPart(otherincome, true);
            i565.f3_29 = CUtils.getIntPart(donation, true);
            i565.f3_30 = CUtils.getFloatPart(donation, true);
            i565.f3_33 = CUtils.getIntPart(expenses, true);
            i565.f3_34 = CUtils.getFloatPart(expenses, true);
            // total here is still the club-wide interest, dividends and other income. The c and t
            // variants below add the net tax-free adjustments as above.
            i565.f3_55 = CUtils.getIntPart(total, true);
            i565.f3_56 = CUtils.getFloatPart(total, true);

            i565.f3_55c = CUtils.getIntPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f3_56c = CUtils.getFloatPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f3_55t = CUtils.getIntPart(total + tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f3_56t = CUtils.getFloatPart(total + tf_dividend - gov_dividend + tf_interest - gov_interest, true);

            i565.f3_57 = CUtils.getIntPart(totalLoss, true);
            i565.f3_58 = CUtils.getFloatPart(totalLoss, true);
            i565.f3_103 = CUtils.getIntPart(investmentsInUSFunds, true);
            i565.f3_104 = CUtils.getFloatPart(investmentsInUSFunds, true);

            // Hidden!
            i565.f3_101 = Format.Financial(totalBasis);
            // The basis uses the same blank-when-zero rule: a TotalForTax that rounds to 0.00
            // leaves f3_101 empty.
            if (System.Math.Round(totalBasis, 2) == 0.00)
            {
                i565.f3_101 = "";
            }

            i565.f3_85 = CUtils.getIntPart(foreignTax, true);
            i565.f3_86 = CUtils.getFloatPart(foreignTax, true);
            i565.f3_91 = CUtils.getIntPart(TaxFreeInterest, true);
            i565.f3_92 = CUtils.getFloatPart(TaxFreeInterest, true);

            // The tax-free interest c line is the negated user-entered tf_interest. The t line
            // adds the ledger's tax-free interest to it, so ledger 80 and tf_interest 50 give 30.
            i565.f3_91c = CUtils.getIntPart(-tf_interest, true);
            i565.f3_92c = CUtils.getFloatPart(-tf_interest, true);
            i565.f3_91t = CUtils.getIntPart(-tf_interest + TaxFreeInterest, true);
            i565.f3_92t = CUtils.getFloatPart(-tf_interest + TaxFreeInterest, true);

            // Both the c and t dividend lines carry only the negated tf_dividend.
            i565.f3_93c = CUtils.getIntPart(-tf_dividend, true);
            i565.f3_94c = CUtils.getFloatPart(-tf_dividend, true);
            i565.f3_93t = CUtils.getIntPart(-tf_dividend, true);
            i565.f3_94t = CUtils.getFloatPart(-tf_dividend, true);

            // The non-deductible expense total is negated before printing, like the other negative
            // totals.
            i565.f3_95 = CUtils.getIntPart(-Unrelated_expense, true);
            i565.f3_96 = CUtils.getFloatPart(-Unrelated_expense, true);
            i565.f3_97 = CUtils.getIntPart(CashWithdrawals, true);
            i565.f3_98 = CUtils.getFloatPart(CashWithdrawals, true);
            i565.f3_99 = CUtils.getIntPart(StockWithdrawn, true);
            i565.f3_100 = CUtils.getFloatPart(StockWithdrawn, true);

            // The page 4 line uses the later total1, which has no adjustments; its c and t
            // variants add the net tax-free and government amounts back.
            i565.f4_1 = CUtils.getIntPart(total1, true);
            i565.f4_2 = CUtils.getFloatPart(total1, true);

            i565.f4_1c = CUtils.getIntPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f4_2c = CUtils.getFloatPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f4_1t = CUtils.getIntPart(total1 + tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f4_2t = CUtils.getFloatPart(total1 + tf_dividend - gov_dividend + tf_interest - gov_interest, true);

            // SchedB1 values 2, 3 and 4 route total2 to f4_10. Value 1, 5 or any other value puts
            // it in f4_4.
            if (SchedB1 == 2 || SchedB1 == 3 || SchedB1 == 4)
            {
                i565.f4_10 = Format.Financial(total2);
            }
            else
            {
                i565.f4_4 = Format.Financial(total2);
            }
            // Load K1s
            K1s = new ArrayList();
            foreach (int memId in Members.Keys)
            {
                DistMember member = (DistMember)Members[memId];
                C565K1 k1 = new C565K1();

                // The club unit totals are the same for every member. They are re-read each pass
                // because the floor below changes only the local copies.
                double totalStart = this.totalStartUnits;
                double totalEnd = this.totalEndUnits;

                // EPS.. Don't want this kind of noise.
                if (totalEnd < 0.003)
                {
                    // End totals below 0.003 count as zero, so percentages become 0 instead of a
                    // huge ratio from a near-zero divisor. The start totals get no such floor.
                    totalEnd = 0.0;
                }

                double totalStart2 = this.totalStartUnitsPlusAnnounced;
                double totalEnd2 = this.totalEndUnitsPlusAnnounced;

                if (totalEnd2 < 0.003)
                {
                    totalEnd2 = 0.0;
                }

                // Each percentage is the member's share of the matching club total. For example,
                // 25 of 200 start units gives 12.5. A zero total yields 0 rather than a division
                // by zero.
                double unitsPct = ((totalStart != 0.00) ? (100 * member.StartUnits / totalStart) : 0);
                double unitsPct2 = ((totalEnd != 0.00) ? (100 * member.EndUnits / totalEnd) : 0);
                double unitsPct3 = ((totalStart2 != 0.00) ? (100 * member.StartUnitsPlusAnnounced / totalStart2) : 0);
                double unitsPct4 = ((totalEnd2 != 0.00) ? (100 * member.EndUnitsPlusAnnounced / totalEnd2) : 0);

                // INTERNAL

                double TaxFreeInterestAllocation = tf_interest * unitsPct2 / 100;
                double TaxFreeDividendAllocation = tf_dividend * unitsPct2 / 100;
                double GovFreeInterestAllocation = gov_interest * unitsPct2 / 100;
                double GovFreeDividendAllocation = gov_dividend * unitsPct2 / 100;

                // The club-wide variables are reused and overwritten with this member's
                // allocations. The 565 fields that needed the club-wide values were already set
                // above.
                interestDistribution = this.GetMemberAllocation(memId, TAccount.DIST_INTEREST);
                div = this.GetMemberAllocation(memId, TAccount.DIST_DIVIDEND) + this.GetMemberAllocation(memId, TAccount.DIST_MMDIVIDEND);
                stcap = this.GetMemberAllocation(memId, TAccount.DIST_US_STCG);
                ltcap = this.GetMemberAllocation(memId, TAccount.DIST_US_LTCG);
                sofound = this.GetMemberAllocation(memId, TAccount.DIST_US_5YCG);
                otherincome = this.GetMemberAllocation(memId, TAccount.DIST_INCOME);
                donation = -this.GetMemberAllocation(memId, TAccount.DIST_CHARITY);
                expenses = -this.GetMemberAllocation(memId, TAccount.DIST_EXPENSE);
                total = interestDistribution + div + otherincome;
                totalLoss = expenses;
                // The basis is prorated by end units like the tax-free amounts, not taken from a
                // per-member allocation.
                totalBasis = this.TotalForTax * unitsPct2 / 100;
                investmentsInUSFunds = 0.00;
                foreignTax = -this.GetMemberAllocation(memId, TAccount.DIST_FOREIGN_TAX);
                TaxFreeInterest = this.GetMemberAllocation(memId, TAccount.DIST_TAX_FREE_INTEREST);
                Unrelated_expense = this.GetMemberAllocation(memId, TAccount.DIST_EXPENSE_NODEDUCT);
                CashWithdrawals = member.CashWithdrawn;
                StockWithdrawn = member.StockWithdrawn;

                // A member is skipped only when every percentage and amount is within 0.00001 of
                // zero. Any single nonzero value, for example a cash withdrawal, keeps the member.
                // The prorated tax-free amounts are not tested here, but they scale with
                // unitsPct2, which is.
                if (System.Math.Abs(unitsPct) < 0.00001
                    && System.Math.Abs(unitsPct2) < 0.00001
                    && System.Math.Abs(unitsPct3) < 0.00001
                    && System.Math.Abs(unitsPct4) < 0.00001
                    && System.Math.Abs(interestDistribution) < 0.00001
                    && System.Math.Abs(div) < 0.00001
                    && System.Math.Abs(stcap) < 0.00001
                    && System.Math.Abs(ltcap) < 0.00001
                    && System.Math.Abs(sofound) < 0.00001
                    && System.Math.Abs(otherincome) < 0.00001
                    && System.Math.Abs(donation) < 0.00001
                    && System.Math.Abs(expenses) < 0.00001
                    && System.Math.Abs(total) < 0.00001
                    && System.Math.Abs(totalLoss) < 0.00001
                    && System.Math.Abs(totalBasis) < 0.00001
                    && System.Math.Abs(investmentsInUSFunds) < 0.00001
                    && System.Math.Abs(foreignTax) < 0.00001
                    && System.Math.Abs(TaxFreeInterest) < 0.00001
                    && System.Math.Abs(Unrelated_expense) < 0.00001
                    && System.Math.Abs(CashWithdrawals) < 0.00001
                    && System.Math.Abs(StockWithdrawn) < 0.00001)
                {
                    // Member has no gains or withdrawals, so ignore.
                    continue;
                }

                bool withdrawn = member.Withdrawn;
                string memName = member.FirstName + " " + member.LastName;
                string memAddress1 = member.Street1 + " " + member.Street2;
                string memAddress2 = member.City + " " + member.State + " " + member.Zip;

                string memSSN = member.SSN;
                // The SSN on the member record wins. ssnmembers is consulted only when that is
                // empty, and a missing key leaves the SSN empty.
                if (memSSN == "" && ssnmembers.ContainsKey(memId))
                {
                    memSSN = (string)ssnmembers[memId];
                }
                string s1 = ClubName;
                string s2 = Street;
                // The club's city line puts two spaces between city and state, unlike the member
                // address lines.
                string s3 = City + "  " + State + " " + Zip;

                // userName joins the name and SSN with " , ", so an empty SSN leaves a trailing
                // separator.
                k1.userName = memName + " , " + memSSN;
                k1.f1_6 = memSSN;
                k1.f1_7 = memName;
                k1.f1_8 = memAddress1;
                k1.f1_9 = memAddress2;

                k1.f1_4 = EIN_parts[0];
                k1.f1_5 = EIN_parts[1];
                k1.f1_10 = s1;
                k1.f1_11 = s2;
                k1.f1_12 = s3;

                // Percentages are rounded to two decimals in a fixed order: start, start again,
                // start-plus-announced, end, end again, end-plus-announced.
                k1.f1_13 = System.Math.Round(unitsPct, 2).ToString("0.00");
                k1.f1_14 = System.Math.Round(unitsPct, 2).ToString("0.00");
                k1.f1_15 = System.Math.Round(unitsPct3, 2).ToString("0.00");
                k1.f1_16 = System.Math.Round(unitsPct2, 2).ToString("0.00");
                k1.f1_17 = System.Math.Round(unitsPct2, 2).ToString("0.00");
                k1.f1_18 = System.Math.Round(unitsPct4, 2).ToString("0.00");

                // Hide too (> 0.00, else "")

                k1.f1_33 = ((System.Math.Round(interestDistribution, 2) != 0.00) ? System.Math.Round(interestDistribution, 2).ToString("0.00") : "");
                // Each K1 amount is rounded to cents and left empty only when it rounds to 0.00,
                // so negative amounts still print. For example, -3.456 prints as -3.46.
                k1.f1_34 = ((System.Math.Round(div, 2) != 0.00) ? System.Math.Round(div, 2).ToString("0.00") : "");

                k1.f1_33c = ((System.Math.Round(TaxFreeInterestAllocation - GovFreeInterestAllocation, 2) != 0.00) ? System.Math.Round(TaxFreeInterestAllocation - GovFreeInterestAllocation, 2).ToString("0.00") : "");
                k1.f1_34c = ((System.Math.Round(TaxFreeDividendAllocation - GovFreeDividendAllocation, 2) != 0.00) ? System.Math.Round(TaxFreeDividendAllocation - GovFreeDividendAllocation, 2).ToString("0.00") : "");

                k1.f1_33t = ((System.Math.Round(interestDistribution + TaxFreeInterestAllocation - GovFreeInterestAllocation, 2) != 0.00) ? System.Math.Round(interestDistribution + TaxFreeInterestAllocation - GovFreeInterestAllocation, 2).ToString("0.00") : "");
                k1.f1_34t = ((System.Math.Round(div + TaxFreeDividendAllocation - GovFreeDividendAllocation, 2) != 0.00) ? System.Math.Round(div + TaxFreeDividendAllocation - GovFreeDividendAllocation, 2).ToString("0.00") : "");

                k1.f1_36 = ((System.Math.Round(stcap, 2) != 0.00) ? System.Math.Round(stcap, 2).ToString("0.00") : "");
                // f1_38 is the combined gain of all three kinds, while f1_37 holds the five-year
                // gain on its own.
                k1.f1_38 = ((System.Math.Round(ltcap + sofound + stcap, 2) != 0.00) ? System.Math.Round(ltcap + sofound + stcap, 2).ToString("0.00") : "");
                k1.f1_37 = ((System.Math.Round(sofound, 2) != 0.00) ? System.Math.Round(sofound, 2).ToString("0.00") : "");
                k1.f1_39 = ((System.Math.Round(otherincome, 2) != 0.00) ? System.Math.Round(otherincome, 2).ToString("0.00") : "");
                k1.f1_43 = ((System.Math.Round(donation, 2) != 0.00) ? System.Math.Round(donation, 2).ToString("0.00") : "");
                k1.f1_45 = ((System.Math.Round(expenses, 2) != 0.00) ? System.Math.Round(expenses, 2).ToString("0.00") : "");
                k1.f2_2 = ((System.Math.Round(total, 2) != 0.00) ? System.Math.Round(total, 2).ToString("0.00") : "");

                // The c and t totals combine the member's net prorated tax-free interest and
                // dividends the same way the 565's f3_55c and f3_55t do.
                k1.f2_2c = ((System.Math.Round(TaxFreeInterestAllocation - GovFreeInterestAllocation + TaxFreeDividendAllocation - GovFreeDividendAllocation, 2) != 0.00) ? System.Math.Round(TaxFreeInterestAllocation - GovFreeInterestAllocation + TaxFreeDividendAllocation - GovFreeDividendAllocation, 2).ToString("0.00") : "");
                k1.f2_2t = ((System.Math.Round(total + TaxFreeInterestAllocation - GovFreeInterestAllocation + TaxFreeDividendAllocation - GovFreeDividendAllocation, 2) != 0.00) ? System.Math.Round(total + TaxFreeInterestAllocation - GovFreeInterestAllocation + TaxFreeDividendAllocation - GovFreeDividendAllocation, 2).ToString("0.00") : "");

                k1.f2_3 = ((System.Math.Round(totalLoss, 2) != 0.00) ? System.Math.Round(totalLoss, 2).ToString("0.00") : "");
                k1.f2_14 = ((System.Math.Round(investmentsInUSFunds, 2) != 0.00) ? System.Math.Round(investmentsInUSFunds, 2).ToString("0.00") : "");
                k1.f2_15 = ((System.Math.Round(totalBasis, 2) != 0.00) ? System.Math.Round(totalBasis, 2).ToString("0.00") : "");
                k1.f2_23 = ((System.Math.Round(foreignTax, 2) != 0.00) ? System.Math.Round(foreignTax, 2).ToString("0.00") : "");

                k1.f2_27 = ((System.Math.Round(TaxFreeInterest, 2) != 0.00) ? System.Math.Round(TaxFreeInterest, 2).ToString("0.00") : "");
                // The prorated tax-free interest is negated. The t line nets it against the
                // member's ledger tax-free interest.
                k1.f2_27c = ((System.Math.Round(-TaxFreeInterestAllocation, 2) != 0.00) ? System.Math.Round(-TaxFreeInterestAllocation, 2).ToString("0.00") : "");
                k1.f2_27t = ((System.Math.Round(TaxFreeInterest - TaxFreeInterestAllocation, 2) != 0.00) ? System.Math.Round(TaxFreeInterest - TaxFreeInterestAllocation, 2).ToString("0.00") : "");

                k1.f2_28c = ((System.Math.Round(-TaxFreeDividendAllocation, 2) != 0.00) ? System.Math.Round(-TaxFreeDividendAllocation, 2).ToString("0.00") : "");
                k1.f2_28t = ((System.Math.Round(-TaxFreeDividendAllocation, 2) != 0.00) ? System.Math.Round(-TaxFreeDividendAllocation, 2).ToString("0.00") : "");
                k1.f2_29 = ((System.Math.Round(-Unrelated_expense, 2) != 0.00) ? System.Math.Round(-Unrelated_expense, 2).ToString("0.00") : "");
                k1.f2_30 = ((System.Math.Round(CashWithdrawals, 2) != 0.00) ? System.Math.Round(CashWithdrawals, 2).ToString("0.00") : "");
                k1.f2_31 = ((System.Math.Round(StockWithdrawn, 2) != 0.00) ? System.Math.Round(StockWithdrawn, 2).ToString("0.00") : "");

                // Select report state

                if (SchedB1 == 3 || SchedB1 == 4)
                {
                    // SchedB1 3 or 4 clears c1_1 and sets c1_3, and 2 clears c1_1 and sets c1_2.
                    // Any other value leaves the boxes as a new C565K1 has them.
                    k1.c1_1 = false;
                    k1.c1_3 = true;
                }
                else if (SchedB1 == 2)
                {
                    k1.c1_1 = false;
                    k1.c1_2 = true;
                }

                // The foreign-tax box follows the same cents rounding as its amount, so a value
                // that prints blank leaves the box unchecked.
                k1.c2_1 = System.Math.Round(foreignTax, 2) != 0.00;

                // As on the 565, Amended can only set the box and never clears it.
                if (Amended)
                {
                    k1.c1_8 = Amended;
                }

                k1.c1_7 = withdrawn;
                // Residency depends only on whether memId is a key in residents; the values are
                // never read. c1_9 is always the opposite box.
                k1.c1_10 = residents.ContainsKey(memId);
                k1.c1_9 = !k1.c1_10;

                k1.memId = memId;

                // Add to collection
                K1s.Add(k1);
            }
        }
    }
}
