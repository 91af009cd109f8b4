/*
 * Builds a club's state partnership return from its distribution data and stores the result. The
 * first CalculateReportCA overload calls the out-parameter overload. That overload fills a C565
 * return, a CSchedD schedule and a list of C565K1 member statements from Load, club-wide
 * GetDistributionTotal sums and per-member GetMemberAllocation sums. The first overload then
 * replaces the club's stored rows with these objects inside one transaction. Club, StartDate,
 * EndDate, Members and the unit and withdrawal totals are shared class state that must hold the
 * report period's values before these methods run. Two small queries sit alongside: one counts
 * withdrawals in the period, the other checks member balances at two fixed year-ends.
 */
using System;
using System.Collections.Generic;
using JalmeTro.ClubAccounting;
using JalmeTro.Util;
using System.Collections;
using JalmeTro.Data;
using System.Data;


namespace JalmeTro.ClubAccounting
{
    // reporting

    public partial class ReportTaxPrinter2009:Report
    {
        /// <summary>
        /// Returns true when the club has at least one transaction whose type is
        /// TAccount.WITHDRAWAL or TAccount.WITHDRAWAL_PAYMENT in the report period, and false when
        /// the count is zero.
        /// </summary>
        public bool IsThereAWithdrawalThisYear()
        {
            // The two type codes are concatenated into the SQL text, while club and dates are
            // bound as parameters. The range is open at the start and closed at the end, so a
            // withdrawal dated exactly StartDate is not counted but one dated exactly EndDate is.
            IDbCommand cmd = club.DB.Cmd("select count(*) as num_of_withd " +
                                     "from " + club.DB.Prefix + "ICA_TRANSACTION " +
                                     "where ctx_club =       @club and " +
                                     "      ctx_date >       @start_date and " +
                                     "      ctx_date <=      @end_date and " +
                                     "      ctx_type in ("+TAccount.WITHDRAWAL +","+TAccount.WITHDRAWAL_PAYMENT+")");


                                     
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);

            // Starts at zero so that a reader returning no row still yields false.
            int withdrawalCount = 0;
            using (IDataReader dr = cmd.ExecuteReader())
            {
                // count(*) yields a single row; the loop keeps whatever value the last row read
                // holds.
                while (dr.Read())
                {
                    withdrawalCount = (int)dr["num_of_withd"];
                }
            }

            if (withdrawalCount <= 0)
                return false;
            else
                return true;
        }


        /// <summary>
        /// Static check over member balances at two hard-coded year-ends. It returns true only when
        /// some member held more than 0.0001 at the first year-end and no member holds more than
        /// 0.0001 at the second. Example: balances {0, 500} then {0, 0} give true; {0, 0} at the
        /// first year-end gives false without loading the second year; {0, 500} then {0, 20} gives
        /// false.
        /// </summary>
        public static bool ClubDissolvedNextYear(Club club)
        {
            bool ZeroBalance = true;
            ArrayList members2009 = club.loadAllMembers(new DateTime(2009, 12, 31));
            foreach (Member m in members2009)
            {
                // Only balances above the threshold count, so rounding residue and negative
                // balances are treated as zero.
                if (m.Balance > 0.0001)
                    ZeroBalance = false;
            }
            if (ZeroBalance)
                return false;

            // Reached only when the first year-end had a positive balance.
            ArrayList members2010 = club.loadAllMembers(new DateTime(2010, 12, 31));
            foreach (Member m in members2010)
            {
                // Returns on the first member still holding a balance; the rest are not examined.
                if (m.Balance > 0.0001)
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Recomputes the return and replaces the club's stored results. Earlier rows for this club
        /// are deleted, then the new return, its Schedule D and every member statement are
        /// inserted, all together in one transaction.
        /// </summary>
        public void CalculateReportCA(string ClubName,
                                string EIN,
                                string Street, string City, string State, string Zip,
                                DateTime FoundingDate,
                                int SchedB1, string SchedB1Other,
                                bool SchedB2, bool SchedB3, bool SchedB4, bool SchedB5, bool SchedB6, bool SchedB7, bool SchedB8,
                                bool SchedB9, bool SchedB10, bool SchedB11, bool SchedB12, bool SchedB13,
                                bool Amended,
                                double gov_interest,
                                double gov_dividend,
                                double tf_interest,
                                double tf_dividend,
                               Hashtable ssnmembers,
                               Hashtable residents
                                  )
        {
            C565 r565 = new C565();
            CSchedD SchedD = new CSchedD();
            ArrayList K1s = new ArrayList();

            // All computation happens here, before the transaction opens, so the reads done by
            // Load and the loaders run outside it. Only the deletes and inserts below are grouped.
            CalculateReportCA(  ClubName,
                                EIN,
                                Street, City, State, Zip,
                                FoundingDate,
                                SchedB1, SchedB1Other,
                                SchedB2, SchedB3, SchedB4, SchedB5, SchedB6, SchedB7, SchedB8,
                                SchedB9, SchedB10, SchedB11, SchedB12, SchedB13,
                                Amended,
                                gov_interest,
                                gov_dividend,
                                tf_interest,
                                tf_dividend,
                                ssnmembers,
                                residents,
                                out r565,
                                out SchedD,
                                out K1s
                            );

            // The deletes and all inserts run in one transaction, which is committed only after
            // every member statement has been inserted.
            using (club.DB.BeginTran())
            {
                // The six deletes remove every earlier result row for this club across the
                // attachment, schedule, K1 and main tables. This makes a rerun replace the stored
                // results instead of adding to them.
                IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX09_CA_565_ATT2 " +
                                             "        where tca6_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX09_CA_565_ATT1 " +
                                  "        where tca5_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX09_CA_SCHED_D_ATT " +
                                  "        where tca4_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX09_CA_SCHED_D " +
                                  "        where tca3_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX09_CA_K1 " +
                                  "        where tca2_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX09_CA_565 " +
                                  "        where tca1_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // Main return first, then Schedule D, then one insert per member statement in the
                // order the list was built.
                Insert565_CA(r565);
                InsertSchedD_CA(SchedD);
                foreach (C565K1 K1 in K1s)
                    InsertK1_CA(K1);
                // Reached only after every insert returns; an exception from any delete or insert
                // skips the commit.
                club.DB.CommitTran();
            }


        }


        /// <summary>
        /// Computes the return without writing to the database. Load fills a C1065 and the
        /// schedule. The EIN is split into digit groups, and checkbox pairs are set from the SchedB
        /// flags. Club-wide sums then fill the i565 fields, and one statement per member is built,
        /// skipping members whose figures are all zero. Totals are written as paired fields through
        /// CUtils.getIntPart and getFloatPart on the return, and as rounded "0.00" strings on
        /// member statements.
        /// </summary>
        public void CalculateReportCA(  string ClubName,                                
                                string EIN,
                                string Street, string City, string State, string Zip,
                                DateTime FoundingDate,
                                int SchedB1, string SchedB1Other,
                                bool SchedB2, bool SchedB3, bool SchedB4, bool SchedB5, bool SchedB6, bool SchedB7, bool SchedB8, 
                                bool SchedB9, bool SchedB10, bool SchedB11, bool SchedB12, bool SchedB13, 
                                bool Amended,
                                double gov_interest,
                                double gov_dividend,
                                double tf_interest,
                                double tf_dividend,
                                Hashtable ssnmembers,
                                Hashtable residents,
                                out C565 i565,
                                out CSchedD SchedD,
                                out ArrayList K1s
            )
        {

            // Scratch container filled by Load; afterwards this method reads only its i4f, i10,
            // i22 and i23 record lists.
            C1065 Data = new C1065();
            SchedD = new CSchedD();

            // Load fills both Data and SchedD. The club name and TIN fields set on SchedD below
            // overwrite anything Load put there. The amended field is overwritten only when
            // Amended is true.
            Load(Data, SchedD, true);

            string[] ein;
            string einraw;
            ein = new string[2];
            ein[0] = ""; ein[1] = "";
            einraw = "";
            // Keeps only the digits of the EIN. "12-3456789" gives einraw "123456789", then ein[0]
            // "12" and ein[1] "3456789". Exactly two digits leave ein[1] empty, and fewer than two
            // leave both parts empty. A null EIN throws at the foreach.
            foreach (char c in EIN)
            {
                if (c >= '0' && c <= '9')
                    einraw += c;
            }
            if (einraw.Length >= 2)
                ein[0] = einraw.Substring(0, 2);
            if (einraw.Length > 2)
                ein[1] = einraw.Substring(2);

            if (Amended)
                SchedD.amended = "amended";
            SchedD.club_name = ClubName;
            SchedD.tin0 = ein[0];
            SchedD.tin1 = ein[1];


            // A fresh return object; the aux record lists are copied field by field from Data in
            // their original order, three fields for i4f, i10 and i22 and six for i23.
            i565 = new C565();
            foreach (C1065aux1record r in Data.i4f.records)
                i565.i4f.addRecord(r.a, r.b, r.c);
            foreach (C1065aux1record r in Data.i10.records)
                i565.i10.addRecord(r.a, r.b, r.c);
            foreach (C1065aux1record r in Data.i22.records)
                i565.i22.addRecord(r.a, r.b, r.c);
            foreach (C1065aux2record r in Data.i23.records)
                i565.i23.addRecord(r.a, r.b, r.c, r.d, r.e, r.f);



            // Info
            // net tangible assets at the end of the year
            if (SchedB1 == 1)
                i565.c2_10 = true;
            else if (SchedB1 == 2)
                i565.c2_11 = true;
            else if (SchedB1 == 3)
                i565.c2_12 = true;
            else if (SchedB1 == 4)
                i565.c2_13 = true;
            else if (SchedB1 == 5)
                i565.c2_14 = true;
            else
                i565.c2_15 = true;

            // Each SchedB2..SchedB13 flag ticks exactly one box of a pair: true sets the
            // c2_4x/c2_5x field and false sets its c2_6x/c2_7x partner. The SchedB1 chain before
            // this ticks c2_10..c2_14 for values 1 to 5, and c2_15 for any other value, such as 0
            // or 9.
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

            // ToShortDateString follows the current thread culture, so the stored founding date
            // text depends on the machine's regional settings.
            string txtFoundingDate = FoundingDate.ToShortDateString();



            // is club assets less than 600000

            double TotalResources = 0;
            // Sums securities at cost basis, not market value, plus the balances of accounts
            // loaded at EndDate with the given flags. Exactly 600000 falls to c2_29, and anything
            // below ticks c2_19.
            foreach (Security s in club.loadAllSecurities(EndDate))
                TotalResources += s.cost_basis;
            foreach (CAccount a in club.loadAllAccounts(EndDate, true, false, false))
                TotalResources += a.balance;

            if (TotalResources < 600000)
                i565.c2_19 = true;
            else
                i565.c2_29 = true;


            // Club-wide sums per distribution type. Charity, expense and foreign tax are negated,
            // so a total of -250 becomes 250 here.
            double TotalInterest = GetDistributionTotal(TAccount.DIST_INTEREST);
            double TotalDividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) +
                                    GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double TotalSecST = GetDistributionTotal(TAccount.DIST_US_STCG);
            double TotalSecLT = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double Total5yLoss = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double TotalIncome = GetDistributionTotal(TAccount.DIST_INCOME);
            double TotalCharity = -GetDistributionTotal(TAccount.DIST_CHARITY);
            double TotalExpense = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            // Example: interest 100, dividend 50 and income 10 give TotalQ1 160.
            double TotalQ1 = TotalInterest + TotalDividend + TotalIncome;
            double TotalQ2 = TotalExpense;
            // TotalForTax, TotalCashWithdrawn and TotalStockWithdrawn are class fields read as
            // they stand; they must already hold this period's values.
            double TotalF2 = TotalForTax;
            double TotalCorpFedIncome = 0;
            double TotalTaxFee = -GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double TotalTaxableInterest = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
            double TotalOtherDeduct = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
            double TotalCash = TotalCashWithdrawn;
            double TotalStockInKind = TotalStockWithdrawn;
            // Includes the tf-minus-gov adjustments. Example: interest 100, dividend 50,
            // short-term 20, long-term 30, five-year 0, income 10, expense 15, tf_interest 8,
            // gov_interest 3 and no dividend adjustment give 200. TotalUSsrc keeps this 200, and
            // the recomputation further down, without adjustments, gives 195.
            double TotalNonMemberCorpss = TotalInterest + TotalDividend + TotalSecST + TotalSecLT + Total5yLoss +
                                            TotalIncome - TotalExpense + tf_interest - gov_interest + tf_dividend - gov_dividend;
            double TotalUSsrc = TotalNonMemberCorpss;
            // Counts every key in Members, not the entries of the residents table.
            int NumOfResidents = Members.Keys.Count;


            // True only when the founding year equals the year fixed in this comparison.
            i565.c1_1 = (FoundingDate.Year == 2009);


            // club is its final year?
            i565.c1_3 = true; // initially ...
            // The final-year flag stays true only when no member at EndDate holds more than 0.001.
            // This threshold is larger than the 0.0001 used in ClubDissolvedNextYear.
            ArrayList members2009 = club.loadAllMembers(EndDate);
            foreach (Member m in members2009)
            {
                if (m.Balance > 0.001)
                    i565.c1_3 = false; // there are more members than the ones distributed .. so still active             
            }

            i565.c1_7 = Amended;

            // True for any foreign-tax total below one cent, negative values included.
            i565.c3_1 = TotalTaxFee < 0.01;

            i565.generated = true;
            // insert into the structure the data we got

            // 565 report
            i565.f1_4 = i565.f2_201 = i565.f3_201 = i565.f4_201 = ClubName;
            i565.f1_5 = Street;
            i565.f1_7 = City;
            i565.f1_60 = Zip;
            i565.f1_58 = ein[0];
            i565.f1_9 = ein[1];
            // These fields get the EIN exactly as passed, punctuation included, unlike the digit
            // groups in f1_58 and f1_9.
            i565.f2_202 = i565.f3_202 = i565.f4_202 = EIN;
            i565.f1_10 = txtFoundingDate;
            // Concatenation with "" converts the count to text.
            i565.f1_15 = NumOfResidents + "";



            // Schedule B
            i565.f2_18 = SchedB1Other;

            // Schedule D
            TotalNonMemberCorpss = TotalInterest + TotalDividend + TotalSecST + TotalSecLT + Total5yLoss + TotalIncome - TotalExpense;

            // Each amount is written through a getIntPart and getFloatPart pair into two adjacent
            // fields.
            i565.f3_11 = CUtils.getIntPart(TotalInterest, true);
            i565.f3_12 = CUtils.getFloatPart(TotalInterest, true);
            i565.f3_13 = CUtils.getIntPart(TotalDividend, true);
            i565.f3_14 = CUtils.getFloatPart(TotalDividend, true);

            // The "c" fields hold the tf-minus-gov adjustment, and the "t" fields hold base plus
            // adjustment. Example: interest 100, tf_interest 8 and gov_interest 3 give f3_11 from
            // 100, f3_11c from 5 and f3_11t from 105.
            i565.f3_11c = CUtils.getIntPart(tf_interest - gov_interest, true);
            i565.f3_12c = CUtils.getFloatPart(tf_interest - gov_interest, true);
            i565.f3_13c = CUtils.getIntPart(tf_dividend - gov_dividend, true);
            i565.f3_14c = CUtils.getFloatPart(tf_dividend - gov_dividend, true);

            i565.f3_11t = CUtils.getIntPart(tf_interest - gov_interest + TotalInterest, true);
            i565.f3_12t = CUtils.getFloatPart(tf_interest - gov_interest + TotalInterest, true);
            i565.f3_13t = CUtils.getIntPart(tf_dividend - gov_dividend + TotalDividend, true);
            i565.f3_14t = CUtils.getFloatPart(tf_dividend - gov_dividend + TotalDividend, true);

            i565.f3_17 = CUtils.getIntPart(TotalSecST, true);
            i565.f3_18 = CUtils.getFloatPart(TotalSecST, true);
            // Long-term and five-year gains share one field pair. f3_75 shows the five-year amount
            // alone and is blanked when it rounds to 0.00, for instance 0.004.
            i565.f3_19 = CUtils.getIntPart(TotalSecLT + Total5yLoss, true);
            i565.f3_20 = CUtils.getFloatPart(TotalSecLT + Total5yLoss, true);
            i565.f3_75 = Format.Financial(Total5yLoss);
            if (Math.Round(Total5yLoss,2) == 0)
                i565.f3_75 = "";
            i565.f3_21 = CUtils.getIntPart(TotalIncome, true);
            i565.f3_22 = CUtils.getFloatPart(TotalIncome, true);
            i565.f3_29 = CUtils.getIntPart(TotalCharity, true);
            i565.f3_30 = CUtils.getFloatPart(TotalCharity, true);
            i565.f3_33 = CUtils.getIntPart(TotalExpense, true);
            i565.f3_34 = CUtils.getFloatPart(TotalExpense, true);
            i565.f3_55 = CUtils.getIntPart(TotalQ1, true);
            i565.f3_56 = CUtils.getFloatPart(TotalQ1, true);

            // Sum of both dividend and interest adjustments; the "t" pair below adds TotalQ1 to
            // it.
            i565.f3_55c = CUtils.getIntPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f3_56c = CUtils.getFloatPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);

            i565.f3_55t = CUtils.getIntPart(TotalQ1 + tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f3_56t = CUtils.getFloatPart(TotalQ1 + tf_dividend - gov_dividend + tf_interest - gov_interest, true);

            i565.f3_57 = CUtils.getIntPart(TotalQ2, true);
            i565.f3_58 = CUtils.getFloatPart(TotalQ2, true);
            i565.f3_103 = CUtils.getIntPart(TotalCorpFedIncome, true);
            i565.f3_104 = CUtils.getFloatPart(TotalCorpFedIncome, true);


            // Formatted with Format.Financial rather than split into a pair, and blanked when it
            // rounds to zero.
            i565.f3_101 = Format.Financial(TotalF2);
            if (Math.Round(TotalF2,2) == 0.0)
                i565.f3_101 = "";
            i565.f3_85 = CUtils.getIntPart(TotalTaxFee, true);
            i565.f3_86 = CUtils.getFloatPart(TotalTaxFee, true);
            i565.f3_91 = CUtils.getIntPart(TotalTaxableInterest, true);
            i565.f3_92 = CUtils.getFloatPart(TotalTaxableInterest, true);

            // The tax-free interest enters negated. The "t" pair is TotalTaxableInterest minus
            // tf_interest; for example, 40 and 8 give 32.
            i565.f3_91c = CUtils.getIntPart(-tf_interest, true);
            i565.f3_92c = CUtils.getFloatPart(-tf_interest, true);

            i565.f3_91t = CUtils.getIntPart(-tf_interest + TotalTaxableInterest, true);
            i565.f3_92t = CUtils.getFloatPart(-tf_interest + TotalTaxableInterest, true);

            i565.f3_93c = CUtils.getIntPart(-tf_dividend, true);
            i565.f3_94c = CUtils.getFloatPart(-tf_dividend, true);

            i565.f3_93t = CUtils.getIntPart(-tf_dividend, true);
            i565.f3_94t = CUtils.getFloatPart(-tf_dividend, true);

            // Negated, so the form shows the opposite sign of the distribution total.
            i565.f3_95 = CUtils.getIntPart(-TotalOtherDeduct, true);
            i565.f3_96 = CUtils.getFloatPart(-TotalOtherDeduct, true);
            // Whole-club withdrawals taken from the class fields copied earlier.
            i565.f3_97 = CUtils.getIntPart(TotalCash, true);
            i565.f3_98 = CUtils.getFloatPart(TotalCash, true);
            i565.f3_99 = CUtils.getIntPart(TotalStockInKind, true);
            i565.f3_100 = CUtils.getFloatPart(TotalStockInKind, true);

            // Uses the recomputed TotalNonMemberCorpss without adjustments. Adding them back in
            // the "t" pair reproduces TotalUSsrc; in the earlier example, 195 + 5 = 200.
            i565.f4_1 = CUtils.getIntPart(TotalNonMemberCorpss, true);
            i565.f4_2 = CUtils.getFloatPart(TotalNonMemberCorpss, true);

            i565.f4_1c = CUtils.getIntPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f4_2c = CUtils.getFloatPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);

            i565.f4_1t = CUtils.getIntPart(TotalNonMemberCorpss + tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f4_2t = CUtils.getFloatPart(TotalNonMemberCorpss + tf_dividend - gov_dividend + tf_interest - gov_interest, true);

            // SchedB1 values 2, 3 and 4 put the amount in f4_10; any other value puts it in f4_4.
            // The other field is left as it was.
            if (SchedB1 == 2 || SchedB1 == 3 || SchedB1 == 4)
                i565.f4_10 = Format.Financial(TotalUSsrc);
            else
                i565.f4_4 = Format.Financial(TotalUSsrc);



            // Processing the k1s
            K1s = new ArrayList();


            // Hashtable enumeration order is unspecified, so the K1 list, and the insert order
            // that follows it, need not follow member ids.
            foreach (int memId in Members.Keys)
            {
                // Each value in Members must be a DistMember, or the cast throws.
                DistMember member = (DistMember)Members[memId];

                C565K1 r1065K1 = new C565K1();
                // End totals below 0.003 are snapped to zero, so residue such as 0.002 yields 0
                // percent instead of a large share of almost nothing. Start totals are not
                // snapped.
                double myTotalStartUnits = totalStartUnits;
                double myTotalEndUnits = totalEndUnits;
                if (myTotalEndUnits < 0.003)
                    myTotalEndUnits = 0;
                double myTotalStartUnitsPlusAnnounced = totalStartUnitsPlusAnnounced;
                double myTotalEndUnitsPlusAnnounced = totalEndUnitsPlusAnnounced;
                if (myTotalEndUnitsPlusAnnounced < 0.003)
                    myTotalEndUnitsPlusAnnounced = 0;

                // Each share is 100 × member units / total units, and a zero total gives 0.
                // Example: 25 of 200 units gives 12.5.
                double p1prc = (myTotalStartUnits == 0) ? 0 : (100 * member.StartUnits / myTotalStartUnits);
                double p2prc = (myTotalEndUnits == 0) ? 0 : (100 * member.EndUnits / myTotalEndUnits);
                double p3prc = (myTotalStartUnitsPlusAnnounced == 0) ? 0 : (100 * member.StartUnitsPlusAnnounced / myTotalStartUnitsPlusAnnounced);
                double p4prc = (myTotalEndUnitsPlusAnnounced == 0) ? 0 : (100 * member.EndUnitsPlusAnnounced / myTotalEndUnitsPlusAnnounced);

                // Tax-free and government amounts are apportioned by the end-of-year share p2prc.
                // Example: tf_interest 80 at 12.5 percent gives 10.
                double MemberTaxFreeInterest = tf_interest * p2prc / 100;
                double MemberTaxFreeDividend = tf_dividend * p2prc / 100;
                double MemberGovInterest = gov_interest * p2prc / 100;
                double MemberGovDividend = gov_dividend * p2prc / 100;


                // Calculate all of each member distributions.
                TotalInterest = GetMemberAllocation(memId, TAccount.DIST_INTEREST);
                // From here the club-wide Total variables are reused for this member's
                // allocations. The i565 fields are already filled, so the club values are no
                // longer read.
                TotalDividend = GetMemberAllocation(memId, TAccount.DIST_DIVIDEND) +
                                GetMemberAllocation(memId, TAccount.DIST_MMDIVIDEND);
                TotalSecST = GetMemberAllocation(memId, TAccount.DIST_US_STCG);
                TotalSecLT = GetMemberAllocation(memId, TAccount.DIST_US_LTCG);
                Total5yLoss = GetMemberAllocation(memId, TAccount.DIST_US_5YCG);
                TotalIncome = GetMemberAllocation(memId, TAccount.DIST_INCOME);
                TotalCharity = -GetMemberAllocation(memId, TAccount.DIST_CHARITY);
                TotalExpense = -GetMemberAllocation(memId, TAccount.DIST_EXPENSE);
                TotalQ1 = TotalInterest + TotalDividend + TotalIncome;
                TotalQ2 = TotalExpense;
                // Unlike the other amounts, this one is prorated from the class field by the
                // end-of-year share rather than fetched per member.
                TotalF2 = TotalForTax * p2prc / 100;
                TotalCorpFedIncome = 0;
                TotalTaxFee = -GetMemberAllocation(memId, TAccount.DIST_FOREIGN_TAX);
                TotalTaxableInterest = GetMemberAllocation(memId, TAccount.DIST_TAX_FREE_INTEREST);
                TotalOtherDeduct = GetMemberAllocation(memId, TAccount.DIST_EXPENSE_NODEDUCT);
                // The member's own withdrawals, not a share of the club totals.
                TotalCash = member.CashWithdrawn;
                TotalStockInKind = member.StockWithdrawn;

                // A member is skipped only when every share and every amount is within 0.00001 of
                // zero. Any single non-zero value includes them; for example, a member with all
                // shares 0 but 500 cash withdrawn still gets a statement.
                if (!((Math.Abs(p1prc) < 0.00001) &&
                    (Math.Abs(p2prc) < 0.00001) &&
                    (Math.Abs(p3prc) < 0.00001) &&
                    (Math.Abs(p4prc) < 0.00001) &&

                    (Math.Abs(TotalInterest) < 0.00001) &&
                    (Math.Abs(TotalDividend) < 0.00001) &&
                    (Math.Abs(TotalSecST) < 0.00001) &&
                    (Math.Abs(TotalSecLT) < 0.00001) &&
                    (Math.Abs(Total5yLoss) < 0.00001) &&
                    (Math.Abs(TotalIncome) < 0.00001) &&
                    (Math.Abs(TotalCharity) < 0.00001) &&
                    (Math.Abs(TotalExpense) < 0.00001) &&
                    (Math.Abs(TotalQ1) < 0.00001) &&
                    (Math.Abs(TotalQ2) < 0.00001) &&
                    (Math.Abs(TotalF2) < 0.00001) &&
                    (Math.Abs(TotalCorpFedIncome) < 0.00001) &&
                    (Math.Abs(TotalTaxFee) < 0.00001) &&
                    (Math.Abs(TotalTaxableInterest) < 0.00001) &&
                    (Math.Abs(TotalOtherDeduct) < 0.00001) &&
                    (Math.Abs(TotalCash) < 0.00001) &&
                    (Math.Abs(TotalStockInKind) < 0.00001)))
                {

                    bool Withdrawn = member.Withdrawn;
                    string MemberName = member.FirstName + " " + member.LastName;
                    string MemberAddress = member.Street1 + " " + member.Street2;
                    string MemberCSZ = member.City + " " + member.State + " " + member.Zip;
                    string MemberSSN = member.SSN;
                    // The fallback applies only when the stored SSN is exactly empty; a null SSN
                    // stays null. The ssnmembers table is consulted only in that case, and its
                    // value must be a string.
                    if (MemberSSN == "" && ssnmembers.ContainsKey(memId))
                        MemberSSN = (string)ssnmembers[memId];

                    string ClubFullName =  ClubName;
                    string ClubAddress =  Street;
                    // The club line separates city and state with two spaces, while the member
                    // line uses one.
                    string ClubCSZ =  City + "  " + State + " " + Zip;


                    // Label built from the name and the SSN as formatted by CUtils.formatSSN.
                    r1065K1.userName = MemberName + " , " + CUtils.formatSSN(MemberSSN);

                    r1065K1.f1_6 = MemberSSN;
                    r1065K1.f1_7 = MemberName;
                    r1065K1.f1_8 = MemberAddress;
                    r1065K1.f1_9 = MemberCSZ;

                    // Reuses the two digit groups split from the EIN at the top of the method.
                    r1065K1.f1_4 = ein[0];
                    r1065K1.f1_5 = ein[1];

                    r1065K1.f1_10 = ClubFullName;
                    r1065K1.f1_11 = ClubAddress;
                    r1065K1.f1_12 = ClubCSZ;

                    // Shares are rounded to two decimals and always printed, zero included.
                    // 33.3333 becomes "33.33". f1_13 and f1_14 both take the start share, and
                    // f1_16 and f1_17 both take the end share.
                    r1065K1.f1_13 = Math.Round(p1prc, 2).ToString("0.00");
                    r1065K1.f1_14 = Math.Round(p1prc, 2).ToString("0.00");
                    r1065K1.f1_15 = Math.Round(p3prc, 2).ToString("0.00");
                    r1065K1.f1_16 = Math.Round(p2prc, 2).ToString("0.00");
                    r1065K1.f1_17 = Math.Round(p2prc, 2).ToString("0.00");
                    r1065K1.f1_18 = Math.Round(p4prc, 2).ToString("0.00");
                    
                    // Each amount is rounded to cents and left blank when the rounded value is
                    // zero; otherwise it is formatted "0.00" in the current culture. 0.004 gives
                    // "" and 12.3449 gives "12.34".
                    r1065K1.f1_33 = Math.Round(TotalInterest, 2) != 0 ? Math.Round(TotalInterest, 2).ToString("0.00") : "";
                    r1065K1.f1_34 = Math.Round(TotalDividend, 2) != 0 ? Math.Round(TotalDividend, 2).ToString("0.00") : "";

                    // The member's apportioned adjustment. Example: tax-free interest 10 and
                    // government interest 2 give "8.00"; the "t" field adds the member's interest
                    // allocation.
                    r1065K1.f1_33c = Math.Round(MemberTaxFreeInterest - MemberGovInterest, 2) != 0 ? Math.Round(MemberTaxFreeInterest - MemberGovInterest, 2).ToString("0.00") : "";
                    r1065K1.f1_34c = Math.Round(MemberTaxFreeDividend - MemberGovDividend, 2) != 0 ? Math.Round(MemberTaxFreeDividend - MemberGovDividend, 2).ToString("0.00") : "";

                    r1065K1.f1_33t = Math.Round(TotalInterest + MemberTaxFreeInterest - MemberGovInterest, 2) != 0 ? Math.Round(TotalInterest + MemberTaxFreeInterest - MemberGovInterest, 2).ToString("0.00") : "";
                    r1065K1.f1_34t = Math.Round(TotalDividend + MemberTaxFreeDividend - MemberGovDividend, 2) != 0 ? Math.Round(TotalDividend + MemberTaxFreeDividend - MemberGovDividend, 2).ToString("0.00") : "";

                    r1065K1.f1_36 = Math.Round(TotalSecST, 2) != 0 ? Math.Round(TotalSecST, 2).ToString("0.00") : "";
                    // f1_38 combines long-term and five-year gains, while f1_37 shows the
                    // five-year part alone.
                    r1065K1.f1_38 = Math.Round(TotalSecLT + Total5yLoss, 2) != 0 ? Math.Round(TotalSecLT + Total5yLoss, 2).ToString("0.00") : "";
                    r1065K1.f1_37 = Math.Round(Total5yLoss, 2) != 0 ? Math.Round(Total5yLoss, 2).ToString("0.00") : "";

                    r1065K1.f1_39 = Math.Round(TotalIncome, 2) != 0 ? Math.Round(TotalIncome, 2).ToString("0.00") : "";
                    r1065K1.f1_43 = Math.Round(TotalCharity, 2) != 0 ? Math.Round(TotalCharity, 2).ToString("0.00") : "";
                    r1065K1.f1_45 = Math.Round(TotalExpense, 2) != 0 ? Math.Round(TotalExpense, 2).ToString("0.00") : "";
                    r1065K1.f2_2 = Math.Round(TotalQ1, 2) != 0 ? Math.Round(TotalQ1, 2).ToString("0.00") : "";

                    // Both adjustments combined; f2_2t adds them to the member's TotalQ1.
                    r1065K1.f2_2c =Math.Round(MemberTaxFreeInterest - MemberGovInterest + MemberTaxFreeDividend - MemberGovDividend, 2) != 0 ? Math.Round(MemberTaxFreeInterest - MemberGovInterest + MemberTaxFreeDividend - MemberGovDividend, 2).ToString("0.00") : "";
                                   
                    r1065K1.f2_2t =Math.Round(TotalQ1 + MemberTaxFreeInterest - MemberGovInterest
                        + MemberTaxFreeDividend - MemberGovDividend, 2) != 0 ? Math.Round(TotalQ1 + MemberTaxFreeInterest - MemberGovInterest + MemberTaxFreeDividend - MemberGovDividend, 2).ToString("0.00") : "";
                    
                    r1065K1.f2_3 = Math.Round(TotalQ2, 2) != 0 ? Math.Round(TotalQ2, 2).ToString("0.00") : "";
                    r1065K1.f2_14 = Math.Round(TotalCorpFedIncome, 2) != 0 ? Math.Round(TotalCorpFedIncome, 2).ToString("0.00") : "";
                    r1065K1.f2_15 = Math.Round(TotalF2, 2) != 0 ? Math.Round(TotalF2, 2).ToString("0.00") : "";
                    r1065K1.f2_23 = Math.Round(TotalTaxFee, 2) != 0 ? Math.Round(TotalTaxFee, 2).ToString("0.00") : "";
                    r1065K1.f2_27 = Math.Round(TotalTaxableInterest, 2) != 0 ? Math.Round(TotalTaxableInterest, 2).ToString("0.00") : "";

                    // Tax-free amounts appear negated. The interest "t" field subtracts the
                    // member's tax-free interest from the TotalTaxableInterest allocation.
                    r1065K1.f2_27c = Math.Round(-MemberTaxFreeInterest, 2) != 0 ? Math.Round(-MemberTaxFreeInterest, 2).ToString("0.00") : "";
                    r1065K1.f2_27t = Math.Round(TotalTaxableInterest - MemberTaxFreeInterest, 2) != 0 ? Math.Round(TotalTaxableInterest - MemberTaxFreeInterest, 2).ToString("0.00") : "";

                    r1065K1.f2_28c = Math.Round(-MemberTaxFreeDividend, 2) != 0 ? Math.Round(-MemberTaxFreeDividend, 2).ToString("0.00") : "";
                    r1065K1.f2_28t = Math.Round(-MemberTaxFreeDividend, 2) != 0 ? Math.Round(-MemberTaxFreeDividend, 2).ToString("0.00") : "";

                    // Negated like the club-level f3_95 pair.
                    r1065K1.f2_29 = Math.Round(-TotalOtherDeduct, 2) != 0 ? Math.Round(-TotalOtherDeduct, 2).ToString("0.00") : "";
                    r1065K1.f2_30 = Math.Round(TotalCash, 2) != 0 ? Math.Round(TotalCash, 2).ToString("0.00") : "";
                    r1065K1.f2_31 = Math.Round(TotalStockInKind, 2) != 0 ? Math.Round(TotalStockInKind, 2).ToString("0.00") : "";

                    // SchedB1 3 or 4 clears c1_1 and sets c1_3, and 2 clears c1_1 and sets c1_2.
                    // For any other value, none of these three boxes is assigned here.
                    if (SchedB1 == 3 || SchedB1 == 4)
                    {
                        r1065K1.c1_1 = false;
                        r1065K1.c1_3 = true;
                    }
                    if (SchedB1 == 2)
                    {
                        r1065K1.c1_1 = false;
                        r1065K1.c1_2 = true;
                    }
                    // True when the member's foreign-tax amount rounds to a non-zero cent value,
                    // positive or negative.
                    r1065K1.c2_1 = !(Math.Round(TotalTaxFee, 2) == 0);
                    // Assigned only when Amended is true; otherwise the field keeps whatever
                    // C565K1 starts with.
                    if (Amended)
                        r1065K1.c1_8 = true;

                    r1065K1.c1_7 = Withdrawn;

                    // Exactly one of c1_10 and c1_9 is true. Residents keys must be boxed int
                    // values equal to memId, since a key of another numeric type does not match.
                    r1065K1.c1_10 = residents.ContainsKey(memId);
                    r1065K1.c1_9 = !r1065K1.c1_10;
                    // The member id stays on the statement for use when it is inserted.
                    r1065K1.memId = memId;
                    K1s.Add(r1065K1);

                }
            }
        }
    }
}
