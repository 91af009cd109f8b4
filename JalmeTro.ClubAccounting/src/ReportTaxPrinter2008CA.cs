/*
 * Builds the club's C565 return, its CSchedD object and one C565K1 per member, and stores them.
 * The persisting overload of CalculateReportCA calls the computing overload through out
 * parameters. It then deletes the club's rows from six tables and inserts the new objects, all
 * inside one database transaction. The computing overload loads the C1065 figures and CSchedD
 * through Load and copies their record lists onto the C565. It sums the shared Allocations records
 * by distribution type for club lines and per member for each C565K1. Allocations, Members and the
 * unit totals must be filled before it runs.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;
using JalmeTro.Util;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Linq;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2008 : Report
    {
        /// <summary>
        /// Adds the amount of every Allocations record whose type equals DistType, across all
        /// members. It returns 0 when Allocations is empty or nothing matches. For example,
        /// interest records of 40 and 60 give 100.
        /// </summary>
        double GetDistributionTotal(int DistType)
        {
            double r = 0;

            foreach (CDistRecord cdr in Allocations)
            {
                if (cdr.type == DistType)
                    r += cdr.amount;
            }

            return r;
        }

        /// <summary>
        /// Same scan as GetDistributionTotal, but a record must match both the member and the type.
        /// A member with no matching records gets 0.
        /// </summary>
        double GetMemberAllocation(int Member, int DistType)
        {
            double r = 0;

            foreach (CDistRecord cdr in Allocations)
            {
                if (cdr.type == DistType && cdr.member == Member)
                    r += cdr.amount;
            }

            return r;
        }

        /// <summary>
        /// Returns true at the first record for the member, whatever its type or amount, so a
        /// record with a zero amount still counts.
        /// </summary>
        bool MemberHasAllocations(int Member)
        {
            foreach (CDistRecord cdr in Allocations)
            {
                if (cdr.member == Member)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Counts the club's WITHDRAWAL and WITHDRAWAL_PAYMENT transactions dated after StartDate,
        /// with StartDate itself excluded, up to and including EndDate. The two type codes are
        /// joined into the SQL text, while the club and the dates are bound as parameters.
        /// </summary>
        public bool IsThereAWithdrawalThisYear()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select count(*) as num_of_withd " +
                "  from " + club.DB.Prefix + "ICA_TRANSACTION " +
                "  where ctx_club = @club and " +
                "        ctx_date > @start_date and " +
                "        ctx_date <= @end_date and " +
                "        ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_PAYMENT + ")");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);
            int numWithd = 0;
            using (IDataReader dr = cmd.ExecuteReader())
            {
                // A count query yields one row, so the loop reads one value; if no row came back,
                // numWithd stays 0 and the method returns false.
                while (dr.Read())
                {
                    numWithd = (int)dr["num_of_withd"];
                }
            }
            if (numWithd <= 0)
                return false;
            return true;
        }

        /// <summary>
        /// Static: it works only on the passed club, loading its members at two fixed year ends and
        /// comparing each balance with .0001.
        /// </summary>
        public static bool ClubDissolvedNextYear(Club club)
        {
            // hasMoney stays true only when no member at the first year end holds more than .0001;
            // any larger balance clears it.
            bool hasMoney = true;
            foreach (Member m in club.loadAllMembers(new DateTime(2008, 12, 31)))
            {
                if (m.Balance > .0001)
                    hasMoney = false;
            }

            // When no member had money at the first year end the answer is false. Otherwise the
            // club counts as dissolved only if every member at the second year end is at or below
            // .0001.
            if (hasMoney)
                return false;

            foreach (Member m in club.loadAllMembers(new DateTime(2009, 12, 31)))
            {
                if (m.Balance > .0001)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces the club's stored forms: it works out the new forms, then clears the old rows
        /// and inserts the new ones in one transaction.
        /// </summary>
        public void CalculateReportCA(String ClubName,
    String EIN,
    String Street,
    String City,
    String State,
    String Zip,
    DateTime FoundingDate,
    int SchedB1,
    String SchedB1Other,
    bool SchedB2,
    bool SchedB3,
    bool SchedB4,
    bool SchedB5,
    bool SchedB6,
    bool SchedB7,
    bool SchedB8,
    bool SchedB9,
    bool SchedB10,
    bool SchedB11,
    bool SchedB12,
    bool SchedB13,
    bool Amended,
    double gov_interest,
    double gov_dividend,
    double tf_interest,
    double tf_dividend,
    Hashtable ssnmembers,
    Hashtable residents)
        {
            // Left unassigned here because the out parameters of the computing overload always
            // assign all three.
            C565 d565;
            CSchedD dD;
            ArrayList dK1s;

            CalculateReportCA(ClubName,
                EIN,
                Street,
                City,
                State,
                Zip,
                FoundingDate,
                SchedB1,
                SchedB1Other,
                SchedB2,
                SchedB3,
                SchedB4,
                SchedB5,
                SchedB6,
                SchedB7,
                SchedB8,
                SchedB9,
                SchedB10,
                SchedB11,
                SchedB12,
                SchedB13,
                Amended,
                gov_interest,
                gov_dividend,
                tf_interest,
                tf_dividend,
                ssnmembers,
                residents,
                out d565,
                out dD,
                out dK1s);

            // The six deletes and all inserts share this transaction. CommitTran is reached only
            // after every statement has run, because an exception skips it.
            using (club.DB.BeginTran())
            {
                // Deleting all of the club's stored rows first means a rerun replaces the earlier
                // forms instead of adding a second set. Attachment tables are cleared before their
                // parent form tables.
                IDbCommand delCmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX08_CA_565_ATT2 " +
                    "        where tca6_club =      @club");
                club.DB.Param(delCmd, "@club", club.ID);
                delCmd.ExecuteNonQuery();
                delCmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX08_CA_565_ATT1 " +
                    "        where tca5_club =      @club");
                club.DB.Param(delCmd, "@club", club.ID);
                delCmd.ExecuteNonQuery();
                delCmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX08_CA_SCHED_D_ATT " +
                    "     where tca4_club =      @club");
                club.DB.Param(delCmd, "@club", club.ID);
                delCmd.ExecuteNonQuery();
                delCmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX08_CA_SCHED_D " +
                    "         where tca3_club =      @club");
                club.DB.Param(delCmd, "@club", club.ID);
                delCmd.ExecuteNonQuery();
                delCmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX08_CA_K1 " +
                    "              where tca2_club =      @club");
                club.DB.Param(delCmd, "@club", club.ID);
                delCmd.ExecuteNonQuery();
                delCmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX08_CA_565 " +
                    "             where tca1_club =      @club");
                club.DB.Param(delCmd, "@club", club.ID);
                delCmd.ExecuteNonQuery();

                // The inserts follow the deletes so the new rows are the only ones left for the
                // club. Every C565K1 in dK1s is inserted after the C565 and CSchedD rows.
                Insert565_CA(d565);
                InsertSchedD_CA(dD);

                foreach (C565K1 k1 in dK1s)
                    InsertK1_CA(k1);

                club.DB.CommitTran();
            }
        }


        /// <summary>
        /// Computes without writing to the database in its own body; it only reads through Load and
        /// the club's load methods. i565, SchedD and K1s are always assigned, though K1s may be
        /// empty.
        /// </summary>
        public void CalculateReportCA(String ClubName,
            String EIN,
            String Street,
            String City,
            String State,
            String Zip,
            DateTime FoundingDate,
            int SchedB1,
            String SchedB1Other,
            bool SchedB2,
            bool SchedB3,
            bool SchedB4,
            bool SchedB5,
            bool SchedB6,
            bool SchedB7,
            bool SchedB8,
            bool SchedB9,
            bool SchedB10,
            bool SchedB11,
            bool SchedB12,
            bool SchedB13,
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
            C1065 i1065 = new C1065();
            SchedD = new CSchedD();
            // Load fills both i1065 and SchedD, so SchedD already carries loaded data before the
            // name, TIN and amended fields are set below.
            this.Load(i1065, SchedD, true);

            string[] TIN = new string[2] { "", "" };
            // Keeps only the digits of EIN. For example, "12-3456789" becomes "123456789", which
            // splits into TIN[0] "12" and TIN[1] "3456789".
            string tintmp = ""; //Strip out all but the numbers
            foreach (char ch in EIN)
            {
                if (ch >= '0' && ch <= '9')
                    tintmp += ch;
            }

            // With fewer than two digits both parts stay empty; with exactly two, TIN[1] stays
            // empty.
            if (tintmp.Length >= 2)
                TIN[0] = tintmp.Substring(0, 2);

            if (tintmp.Length > 2)
                TIN[1] = tintmp.Substring(2);

            if (Amended)
                SchedD.amended = "amended";

            SchedD.club_name = ClubName;
            SchedD.tin0 = TIN[0];
            SchedD.tin1 = TIN[1];

            i565 = new C565();
            // Copies the records of the four C1065 lists one by one into the matching C565 lists,
            // which keeps their order.
            foreach (C1065aux1record rec in i1065.i4f.records)
                i565.i4f.addRecord(rec.a, rec.b, rec.c);
            foreach (C1065aux1record rec in i1065.i10.records)
                i565.i10.addRecord(rec.a, rec.b, rec.c);
            foreach (C1065aux1record rec in i1065.i22.records)
                i565.i22.addRecord(rec.a, rec.b, rec.c);
            foreach (C1065aux2record rec in i1065.i23.records)
                i565.i23.addRecord(rec.a, rec.b, rec.c, rec.d, rec.e, rec.f);
            // SchedB1 values 1 to 5 each tick one of c2_10 to c2_14; any other value, such as 0 or
            // 6, ticks c2_15.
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

            // Each SchedB flag ticks exactly one box of its pair: the first box when true, the
            // second when false. The pair for SchedB2 is c2_40 and c2_60.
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

            FoundingDate.ToShortDateString();

            // Adds the cost basis of all securities and the balances of the loaded accounts at
            // EndDate. The total is then compared with 600000 to choose between c2_19 and c2_29.
            double sophisVal = 0;
            foreach (Security sec in club.loadAllSecurities(EndDate))
                sophisVal += sec.cost_basis;
            foreach (CAccount ac in club.loadAllAccounts(EndDate, true, false, false))
                sophisVal += ac.balance;

            if (sophisVal < 600000)
                i565.c2_19 = true;
            else
                i565.c2_29 = true;

            // Club-wide totals for each distribution type. j2 merges the DIST_DIVIDEND and
            // DIST_MMDIVIDEND types.
            double j1 = GetDistributionTotal(TAccount.DIST_INTEREST);
            double j2 = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double j3 = GetDistributionTotal(TAccount.DIST_US_STCG);
            double j4 = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double j5 = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double j6 = GetDistributionTotal(TAccount.DIST_INCOME);
            // Charity, expense and foreign-tax totals are negated, so their form values have the
            // opposite sign of the stored allocations.
            double j7 = -GetDistributionTotal(TAccount.DIST_CHARITY);
            double j8 = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            double j9 = j1 + j2 + j6;
            double j10 = j8;
            double j11 = TotalForTax;
            double j12 = 0;
            double j13 = -GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double j14 = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
            double j15 = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
            double j16 = TotalCashWithdrawn;
            double j17 = TotalStockWithdrawn;

            // This first j18 adds the tf minus gov interest and dividend differences; j19 keeps
            // that value. j18 is recomputed below without them. For example, with j1 100,
            // tf_interest 50 and gov_interest 20 and the rest 0, j19 is 130 while the later j18 is
            // 100.
            double j18 = j1 + j2 + j3 + j4 + j5 + j6 - j8 + tf_interest - gov_interest + tf_dividend - gov_dividend;
            double j19 = j18;

            // Counts every key in Members, including members later skipped for having nothing to
            // report.
            int numMembers = Members.Keys.Count;

            // c1_1 is set only when the founding year equals the year fixed here. c1_3 stays true
            // only if no member at EndDate has a balance above .001, which includes an empty
            // member list.
            i565.c1_1 = FoundingDate.Year == 2008;
            i565.c1_3 = true;
            foreach (Member member in club.loadAllMembers(EndDate))
            {
                if (member.Balance > .001)
                    i565.c1_3 = false;
            }
            i565.c1_7 = Amended;

            // True whenever j13 is below .01, which includes zero and negative values.
            i565.c3_1 = j13 < .01;

            i565.generated = true;
            // One chained assignment puts the club name on four pages of the C565.
            i565.f1_4 = i565.f2_201 = i565.f3_201 = i565.f4_201 = ClubName;
            i565.f1_5 = Street;
            i565.f1_7 = City;
            i565.f1_60 = Zip;
            i565.f1_58 = TIN[0];
            i565.f1_9 = TIN[1];
            i565.f2_202 = i565.f3_202 = i565.f4_202 = EIN;
            i565.f1_10 = FoundingDate.ToShortDateString();
            i565.f1_15 = numMembers + "";
            i565.f2_18 = SchedB1Other;

            j18 = j1 + j2 + j3 + j4 + j5 + j6 - j8;

            // Each amount fills a pair of fields through CUtils.getIntPart and
            // CUtils.getFloatPart.
            i565.f3_11 = CUtils.getIntPart(j1, true);
            i565.f3_12 = CUtils.getFloatPart(j1, true);
            i565.f3_13 = CUtils.getIntPart(j2, true);
            i565.f3_14 = CUtils.getFloatPart(j2, true);

            // Fields ending in c hold the tf minus gov difference alone. Fields ending in t hold
            // the base amount plus that difference, so f3_11t uses j1 plus the interest
            // difference.
            i565.f3_11c = CUtils.getIntPart(tf_interest - gov_interest, true);
            i565.f3_12c = CUtils.getFloatPart(tf_interest - gov_interest, true);
            i565.f3_13c = CUtils.getIntPart(tf_dividend - gov_dividend, true);
            i565.f3_14c = CUtils.getFloatPart(tf_dividend - gov_dividend, true);

            i565.f3_11t = CUtils.getIntPart(tf_interest - gov_interest + j1, true);
            i565.f3_12t = CUtils.getFloatPart(tf_interest - gov_interest + j1, true);
            i565.f3_13t = CUtils.getIntPart(tf_dividend - gov_dividend + j2, true);
            i565.f3_14t = CUtils.getFloatPart(tf_dividend - gov_dividend + j2, true);

            i565.f3_17 = CUtils.getIntPart(j3, true);
            i565.f3_18 = CUtils.getFloatPart(j3, true);
            i565.f3_19 = CUtils.getIntPart(j4 + j5, true);
            i565.f3_20 = CUtils.getFloatPart(j4 + j5, true);
            // f3_75 holds the Format.Financial text of j5 and is blanked when j5 rounds to 0.00.
            i565.f3_75 = Format.Financial(j5);
            if (Math.Round(j5, 2) == 0)
                i565.f3_75 = "";
            i565.f3_21 = CUtils.getIntPart(j6, true);
            i565.f3_22 = CUtils.getFloatPart(j6, true);
            i565.f3_29 = CUtils.getIntPart(j7, true);
            i565.f3_30 = CUtils.getFloatPart(j7, true);

            i565.f3_33 = CUtils.getIntPart(j8, true);
            i565.f3_34 = CUtils.getFloatPart(j8, true);
            i565.f3_55 = CUtils.getIntPart(j9, true);
            i565.f3_56 = CUtils.getFloatPart(j9, true);

            i565.f3_55c = CUtils.getIntPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f3_56c = CUtils.getFloatPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);

            i565.f3_55t = CUtils.getIntPart(j9 + tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f3_56t = CUtils.getFloatPart(j9 + tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f3_57 = CUtils.getIntPart(j10, true);
            i565.f3_58 = CUtils.getFloatPart(j10, true);

            i565.f3_103 = CUtils.getIntPart(j12, true);
            i565.f3_104 = CUtils.getFloatPart(j12, true);
            // j11 is TotalForTax; its field is blanked in the same way when it rounds to 0.00.
            i565.f3_101 = Format.Financial(j11);
            if (Math.Round(j11, 2) == 0)
                i565.f3_101 = "";

            i565.f3_85 = CUtils.getIntPart(j13, true);
            i565.f3_86 = CUtils.getFloatPart(j13, true);
            i565.f3_91 = CUtils.getIntPart(j14, true);
            i565.f3_92 = CUtils.getFloatPart(j14, true);
            // The tax-free interest column uses -tf_interest, and its t pair adds j14 to it.
            i565.f3_91c = CUtils.getIntPart(-tf_interest, true);
            i565.f3_92c = CUtils.getFloatPart(-tf_interest, true);
            i565.f3_91t = CUtils.getIntPart(-tf_interest + j14, true);
            i565.f3_92t = CUtils.getFloatPart(-tf_interest + j14, true);

            // The t pair here uses -tf_dividend alone with no base amount added, so it matches the
            // c pair.
            i565.f3_93c = CUtils.getIntPart(-tf_dividend, true);
            i565.f3_94c = CUtils.getFloatPart(-tf_dividend, true);
            i565.f3_93t = CUtils.getIntPart(-tf_dividend, true);
            i565.f3_94t = CUtils.getFloatPart(-tf_dividend, true);

            i565.f3_95 = CUtils.getIntPart(-j15, true);
            i565.f3_96 = CUtils.getFloatPart(-j15, true);
            i565.f3_97 = CUtils.getIntPart(j16, true);
            i565.f3_98 = CUtils.getFloatPart(j16, true);
            i565.f3_99 = CUtils.getIntPart(j17, true);
            i565.f3_100 = CUtils.getFloatPart(j17, true);
            // Uses the recomputed j18, which leaves out the tf and gov amounts; the c and t pairs
            // add the difference back.
            i565.f4_1 = CUtils.getIntPart(j18, true);
            i565.f4_2 = CUtils.getFloatPart(j18, true);
            i565.f4_1c = CUtils.getIntPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f4_2c = CUtils.getFloatPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f4_1t = CUtils.getIntPart(j18 + tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            i565.f4_2t = CUtils.getFloatPart(j18 + tf_dividend - gov_dividend + tf_interest - gov_interest, true);
            // SchedB1 values 2, 3 and 4 place j19 in f4_10; every other value places it in f4_4.
            if (SchedB1 == 2 || SchedB1 == 3 || SchedB1 == 4)
                i565.f4_10 = Format.Financial(j19);
            else
                i565.f4_4 = Format.Financial(j19);

            // Holds one C565K1 per member who passes the non-zero test below, in the order of
            // Members.Keys.
            K1s = new ArrayList();

            foreach (int member in Members.Keys)
            {
                DistMember distm = (DistMember)Members[member];
                C565K1 k1 = new C565K1();
                // The unit totals are the same for every member. The end totals are zeroed below
                // .003 so a tiny leftover makes pend and paend 0 instead of a huge percentage;
                // negative totals are zeroed too.
                double y1 = totalStartUnits;
                double y2 = totalEndUnits;
                if (y2 < .003)
                    y2 = 0;
                double y3 = totalStartUnitsPlusAnnounced;
                double y4 = totalEndUnitsPlusAnnounced;
                if (y4 < .003)
                    y4 = 0;

                // Percent shares of units. A zero total gives 0 instead of dividing by zero. For
                // example, EndUnits 25 out of y2 200 gives pend 12.5.
                double pstart = y1 != 0 ? (100 * distm.StartUnits / y1) : 0;
                double pend = y2 != 0 ? (100 * distm.EndUnits / y2) : 0;
                double pastart = y3 != 0 ? (100 * distm.StartUnitsPlusAnnounced / y3) : 0;
                double paend = y4 != 0 ? (100 * distm.EndUnitsPlusAnnounced / y4) : 0;

                // The tf and gov amounts are split by the end share. With tf_interest 1000 and
                // pend 12.5, pintincome is 125.
                double pintincome = tf_interest * pend / 100;
                double pdivincome = tf_dividend * pend / 100;
                double pgovintincome = gov_interest * pend / 100;
                double pgovdvdincome = gov_dividend * pend / 100;

                double a1 = GetMemberAllocation(member, TAccount.DIST_INTEREST);
                double a2 = GetMemberAllocation(member, TAccount.DIST_DIVIDEND) + GetMemberAllocation(member, TAccount.DIST_MMDIVIDEND);
                double a3 = GetMemberAllocation(member, TAccount.DIST_US_STCG);
                double a4 = GetMemberAllocation(member, TAccount.DIST_US_LTCG);
                double a5 = GetMemberAllocation(member, TAccount.DIST_US_5YCG);
                double a6 = GetMemberAllocation(member, TAccount.DIST_INCOME);
                double a7 = -GetMemberAllocation(member, TAccount.DIST_CHARITY);
                double a8 = -GetMemberAllocation(member, TAccount.DIST_EXPENSE);
                double a9 = a1 + a2 + a6;
                double a10 = a8;
                // a11 is this member's end-share part of TotalForTax. a12 is always 0, so its
                // field is always blank.
                double a11 = TotalForTax * pend / 100;
                double a12 = 0;
                double a13 = -GetMemberAllocation(member, TAccount.DIST_FOREIGN_TAX);
                double a14 = GetMemberAllocation(member, TAccount.DIST_TAX_FREE_INTEREST);
                double a15 = GetMemberAllocation(member, TAccount.DIST_EXPENSE_NODEDUCT);
                double a16 = distm.CashWithdrawn;
                double a17 = distm.StockWithdrawn;

                //Only if there is some to distribute
                if (Math.Abs(pstart) >= .00001 || Math.Abs(pend) >= .00001 ||
                    Math.Abs(pastart) >= .00001 || Math.Abs(paend) >= .00001 ||
                    Math.Abs(a1) >= .00001 || Math.Abs(a2) >= .00001 ||
                    Math.Abs(a3) >= .00001 || Math.Abs(a4) >= .00001 ||
                    Math.Abs(a5) >= .00001 || Math.Abs(a6) >= .00001 ||
                    Math.Abs(a7) >= .00001 || Math.Abs(a8) >= .00001 ||
                    Math.Abs(a9) >= .00001 || Math.Abs(a10) >= .00001 ||
                    Math.Abs(a11) >= .00001 || Math.Abs(a12) >= .00001 ||
                    Math.Abs(a13) >= .00001 || Math.Abs(a14) >= .00001 ||
                    Math.Abs(a15) >= .00001 || Math.Abs(a16) >= .00001 ||
                    Math.Abs(a17) >= .00001)
                {

                    // Reached only when at least one of the four shares or 17 amounts has a
                    // magnitude of at least .00001. Other members get no C565K1 at all.
                    bool withdrawn = distm.Withdrawn;
                    String memberName = distm.FirstName + " " + distm.LastName;
                    string memberStreet = distm.Street1 + " " + distm.Street2;
                    string memberCityStateZip = distm.City + " " + distm.State + " " + distm.Zip;
                    String SSN = distm.SSN;
                    // The stored SSN is replaced from ssnmembers only when it is the empty string
                    // and the map has this member.
                    if (SSN == "" && ssnmembers.ContainsKey(member))
                        SSN = (String)ssnmembers[member];
                    string clubName = ClubName;
                    string clubStreet = Street;
                    string clubCityStateZip = City + "  " + State + " " + Zip;
                    // Joins the member name and the result of CUtils.formatSSN with " , ".
                    k1.userName = memberName + " , " + CUtils.formatSSN(SSN);
                    k1.f1_6 = SSN;
                    k1.f1_7 = memberName;
                    k1.f1_8 = memberStreet;
                    k1.f1_9 = memberCityStateZip;
                    k1.f1_4 = TIN[0];
                    k1.f1_5 = TIN[1];
                    k1.f1_10 = clubName;
                    k1.f1_11 = clubStreet;
                    k1.f1_12 = clubCityStateZip;
                    // Both start-share fields show pstart and both end-share fields show pend,
                    // with the announced shares beside them. Shares are always written, even as
                    // "0.00".
                    k1.f1_13 = Math.Round(pstart, 2).ToString("0.00");
                    k1.f1_14 = Math.Round(pstart, 2).ToString("0.00");
                    k1.f1_15 = Math.Round(pastart, 2).ToString("0.00");
                    k1.f1_16 = Math.Round(pend, 2).ToString("0.00");
                    k1.f1_17 = Math.Round(pend, 2).ToString("0.00");
                    k1.f1_18 = Math.Round(paend, 2).ToString("0.00");
                    // Amount fields round to two decimals and are left blank when the result is
                    // 0.00. For example, 0.004 gives "" while 0.005 or more gives "0.01" under
                    // Math.Round's default rounding.
                    k1.f1_33 = Math.Round(a1, 2) != 0 ? Math.Round(a1, 2).ToString("0.00") : "";
                    k1.f1_34 = Math.Round(a2, 2) != 0 ? Math.Round(a2, 2).ToString("0.00") : "";
                    // As on the C565, c fields carry the member's share of tf minus gov and t
                    // fields add the member's own allocation.
                    k1.f1_33c = Math.Round(pintincome - pgovintincome, 2) != 0 ? Math.Round(pintincome - pgovintincome, 2).ToString("0.00") : "";
                    k1.f1_34c = Math.Round(pdivincome - pgovdvdincome, 2) != 0 ? Math.Round(pdivincome - pgovdvdincome, 2).ToString("0.00") : "";
                    k1.f1_33t = Math.Round(a1 + pintincome - pgovintincome, 2) != 0 ? Math.Round(a1 + pintincome - pgovintincome, 2).ToString("0.00") : "";
                    k1.f1_34t = Math.Round(a2 + pdivincome - pgovdvdincome, 2) != 0 ? Math.Round(a2 + pdivincome - pgovdvdincome, 2).ToString("0.00") : "";
                    k1.f1_36 = Math.Round(a3, 2) != 0 ? Math.Round(a3, 2).ToString("0.00") : "";
                    // f1_38 shows a4 plus a5, while f1_37 shows a5 alone.
                    k1.f1_38 = Math.Round(a4 + a5, 2) != 0 ? Math.Round(a4 + a5, 2).ToString("0.00") : "";
                    k1.f1_37 = Math.Round(a5, 2) != 0 ? Math.Round(a5, 2).ToString("0.00") : "";
                    k1.f1_39 = Math.Round(a6, 2) != 0 ? Math.Round(a6, 2).ToString("0.00") : "";
                    k1.f1_43 = Math.Round(a7, 2) != 0 ? Math.Round(a7, 2).ToString("0.00") : "";
                    k1.f1_45 = Math.Round(a8, 2) != 0 ? Math.Round(a8, 2).ToString("0.00") : "";

                    k1.f2_2 = Math.Round(a9, 2) != 0 ? Math.Round(a9, 2).ToString("0.00") : "";
                    k1.f2_2c = Math.Round(pintincome - pgovintincome + pdivincome - pgovdvdincome, 2) != 0 ? Math.Round(pintincome - pgovintincome + pdivincome - pgovdvdincome, 2).ToString("0.00") : "";
                    k1.f2_2t = Math.Round(a9 + pintincome - pgovintincome + pdivincome - pgovdvdincome, 2) != 0 ? Math.Round(a9 + pintincome - pgovintincome + pdivincome - pgovdvdincome, 2).ToString("0.00") : "";
                    k1.f2_3 = Math.Round(a10, 2) != 0 ? Math.Round(a10, 2).ToString("0.00") : "";
                    k1.f2_14 = Math.Round(a12, 2) != 0 ? Math.Round(a12, 2).ToString("0.00") : "";
                    k1.f2_15 = Math.Round(a11, 2) != 0 ? Math.Round(a11, 2).ToString("0.00") : "";
                    k1.f2_23 = Math.Round(a13, 2) != 0 ? Math.Round(a13, 2).ToString("0.00") : "";
                    k1.f2_27 = Math.Round(a14, 2) != 0 ? Math.Round(a14, 2).ToString("0.00") : "";
                    // Tax-free columns use the negated share. f2_28t repeats f2_28c because no
                    // member dividend allocation is added to it.
                    k1.f2_27c = Math.Round(-pintincome, 2) != 0 ? Math.Round(-pintincome, 2).ToString("0.00") : "";
                    k1.f2_27t = Math.Round(a14 - pintincome, 2) != 0 ? Math.Round(a14 - pintincome, 2).ToString("0.00") : "";
                    k1.f2_28c = Math.Round(-pdivincome, 2) != 0 ? Math.Round(-pdivincome, 2).ToString("0.00") : "";
                    k1.f2_28t = Math.Round(-pdivincome, 2) != 0 ? Math.Round(-pdivincome, 2).ToString("0.00") : "";
                    k1.f2_29 = Math.Round(-a15, 2) != 0 ? Math.Round(-a15, 2).ToString("0.00") : "";
                    k1.f2_30 = Math.Round(a16, 2) != 0 ? Math.Round(a16, 2).ToString("0.00") : "";
                    k1.f2_31 = Math.Round(a17, 2) != 0 ? Math.Round(a17, 2).ToString("0.00") : "";

                    // SchedB1 values 3 and 4 tick c1_3, and 2 ticks c1_2; both clear c1_1. Any
                    // other value leaves these boxes as C565K1 sets them.
                    if (SchedB1 == 3 || SchedB1 == 4)
                    {
                        k1.c1_1 = false;
                        k1.c1_3 = true;
                    }
                    else if (SchedB1 == 2)
                    {
                        k1.c1_1 = false;
                        k1.c1_2 = true;
                    }
                    // Ticked when the member's foreign-tax amount is not 0.00 after rounding.
                    k1.c2_1 = Math.Round(a13, 2) == 0 ? false : true;
                    if (Amended)
                        k1.c1_8 = true;
                    k1.c1_7 = withdrawn;
                    // Exactly one of c1_9 and c1_10 is ticked; c1_10 is ticked when residents
                    // contains the member's key.
                    k1.c1_10 = residents.ContainsKey(member);
                    k1.c1_9 = !k1.c1_10;

                    // memId keeps the Members key with the C565K1.
                    k1.memId = member;

                    K1s.Add(k1);
                }
            }
        }
    }
}
