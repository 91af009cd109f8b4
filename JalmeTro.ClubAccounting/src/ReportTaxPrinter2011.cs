/*
 * Reads one club's stored year-end tax form data for Form 1065, its Schedule D and the per-member
 * K-1s from prefix-named database tables, and rebuilds each into a form object for printing. Every
 * query is bound to the club's ID. The form loaders ignore dates, while the allocation query
 * filters by a window that CalculateNextYearShortReturn shifts forward by one year. Lists of
 * members are built by loading all of the club's members once and matching the IDs a query returns
 * against that list.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
    /// <summary>
    /// This class is used to print the full set of year-end
    /// tax reports for an investment club.
    /// 
    /// It loads the stored data of these reports:
    /// 
    /// 1. IRS Form 1065 and its attachments
    /// 2. IRS Schedule D (Form 1065) and its attachment
    /// 3. IRS K-1 (Form 1065) for each member
    /// 
    /// </summary>
    public partial class ReportTaxPrinter2011 : Report {

        /// <summary>
        /// Backing field for CalculateNextYearShortReturn; it stays false when the single-argument
        /// constructor is used, so StartDate and EndDate keep their field-initializer values.
        /// </summary>
        bool calculateNextYearShortReturn;

        /// <summary>
        /// Assigns through the property rather than the field so the setter also moves StartDate
        /// and EndDate; field initializers run before this body, so the setter's dates replace the
        /// defaults.
        /// </summary>
        public ReportTaxPrinter2011(Club club, bool calculateNextYearShortReturn) : base(club) {
            this.club = club;
            this.CalculateNextYearShortReturn = calculateNextYearShortReturn;
        }

        /// <summary>
        /// Leaves the short-return flag false, so the allocation window stays from 2011-01-01 to
        /// 2012-01-01.
        /// </summary>
        public ReportTaxPrinter2011(Club club) : base(club) {
            this.club = club;
        }

        /// <summary>
        /// Setting the flag moves StartDate and EndDate together with it, so callers must set it
        /// before running the allocation queries.
        /// </summary>
        public bool CalculateNextYearShortReturn {
            get { return this.calculateNextYearShortReturn; }
            set {
                this.calculateNextYearShortReturn = value;
                // For false the window becomes 2011-01-01 to 2012-01-01; for true it becomes
                // 2012-01-01 to 2013-01-01, one year later with the same length.
                this.StartDate = new DateTime(2011 + (this.calculateNextYearShortReturn ? 1 : 0), 1, 1);
                this.EndDate = new DateTime(2011 + (this.calculateNextYearShortReturn ? 2 : 1), 1, 1);
            }
        }
        /// <summary>
        /// Window bounds read by MembersWithAllocation, where StartDate is exclusive and EndDate
        /// inclusive; MemberWithdrawals computes its own bounds instead.
        /// </summary>
        DateTime StartDate = new DateTime(2011, 1, 1);
        DateTime EndDate = new DateTime(2012, 1, 1);

        ArrayList Allocations = new ArrayList();

        double cashDist = 0;
        double TotalAssets;
        double TotalCashWithdrawn;
        double TotalStockWithdrawn;

        double TotalForTax;
        double TotalCashContributions;
        double totalStartUnits;
        double totalEndUnits;
        double totalStartUnitsPlusAnnounced;
        double totalEndUnitsPlusAnnounced;

        Hashtable Members = new Hashtable();

        double totalDistributed;

        /// <summary>
        /// Lists members who received a nonzero allocation in the window and whose SSN is the empty
        /// string; a null SSN does not match that comparison.
        /// </summary>
        public ArrayList MembersWithoutSSN()
        {
            return this.MembersWithAllocation(true, false);
        }

        /// <summary>
        /// Lists every member who received a nonzero allocation in the window, whatever their SSN.
        /// </summary>
        public ArrayList MembersWithAllocation() {
            return this.MembersWithAllocation(false, false);
        }

        /// <summary>
        /// Finds distinct member IDs in the distribution table for the window, maps each to a
        /// loaded Member by a linear scan of all members, and returns them sorted; IDs with no
        /// loaded member are dropped.
        /// </summary>
        public ArrayList MembersWithAllocation(bool no_ssn_only, bool countZeroAllocations) {
            ArrayList arr = new ArrayList();
            ArrayList all = this.club.loadAllMembers();

            // The window is cdm_date > StartDate and <= EndDate, so with the defaults a
            // distribution dated 2011-01-01 is excluded and one dated 2012-01-01 is included.
            // Unless countZeroAllocations is set, rows whose type or amount is 0 are filtered out,
            // so a member with only such rows is not listed.
            IDbCommand selectCmd = this.club.DB.Cmd("select distinct cdm_member "
                + " from " + this.club.DB.Prefix + "ica_distribution_to_member "
                + "where cdm_club=@club and "
                + "      cdm_date>@start_date and "
                + "      cdm_date<=@end_date "
                + (countZeroAllocations ? "" : " and cdm_type <> 0 and cdm_amount <> 0 "));
            this.club.DB.Param(selectCmd, "@club", this.club.ID);
            this.club.DB.Param(selectCmd, "@start_date", this.StartDate);
            this.club.DB.Param(selectCmd, "@end_date", this.EndDate);
            using (IDataReader reader = selectCmd.ExecuteReader()) {
                while (reader.Read()) {
                    // The direct cast requires cdm_member to come back as an int; another numeric
                    // type would throw InvalidCastException.
                    int id = (int)reader["cdm_member"];
                    foreach (Member m in all) {
                        if (m.ID == id)
                        {
                            // With no_ssn_only false every matched member passes; with it true
                            // only members whose SSN equals "" are added, and a match that has an
                            // SSN keeps scanning without adding anything.
                            if (!no_ssn_only || m.SSN == "") 
                            {
                                arr.Add(m);
                                // Stops at the first member with this ID, so duplicate IDs in the
                                // loaded list add the member once; the query's distinct keeps each
                                // ID to one row.
                                break;
                            }
                        }
                    }
                }
            }
            // ArrayList.Sort uses the default comparer, so the order comes from Member's own
            // comparison and requires Member to implement IComparable whenever two or more are
            // listed.
            arr.Sort();
            return arr;
        }

        /// <summary>
        /// Reads the stored K-1 row for one member of this club with no date filter; only the first
        /// row returned is used.
        /// </summary>
        public C1065K1 get1065K1(int MemberID) {
            IDbCommand selectCmd = this.club.DB.Cmd("select * "
                + " from " + this.club.DB.Prefix + "ICA_TAX11_K1 "
                + "where ct2_club =      @club and "
                + "      ct2_member=@member");
            this.club.DB.Param(selectCmd, "@club", this.club.ID);
            this.club.DB.Param(selectCmd, "@member", MemberID);
            // When no row exists the freshly constructed C1065K1 is returned unchanged, so callers
            // get its defaults rather than null.
            C1065K1 k1 = new C1065K1();

            using (IDataReader reader = selectCmd.ExecuteReader()) {
                if (reader.Read()) {
                    // Each column is cast directly, so a DBNull value in any of these columns
                    // throws InvalidCastException instead of yielding an empty field.
                    k1.f1_4 = (String)reader["ct2_f1_4"];
                    k1.f1_5 = (String)reader["ct2_f1_5"];
                    k1.f1_6 = (String)reader["ct2_f1_6"];
                    k1.f1_7 = (String)reader["ct2_f1_7"];
                    k1.f1_8 = (String)reader["ct2_f1_8"];
                    k1.f1_9 = (String)reader["ct2_f1_9"];
                    k1.f1_10 = (String)reader["ct2_f1_10"];
                    k1.f1_11 = (String)reader["ct2_f1_11"];
                    k1.f1_12 = (String)reader["ct2_f1_12"];
                    k1.f1_13 = (String)reader["ct2_f1_13"];
                    k1.f1_14 = (String)reader["ct2_f1_14"];
                    k1.f1_15 = (String)reader["ct2_f1_15"];
                    k1.f1_16 = (String)reader["ct2_f1_16"];
                    k1.f1_17 = (String)reader["ct2_f1_17"];
                    k1.f1_18 = (String)reader["ct2_f1_18"];
                    k1.f1_33 = (String)reader["ct2_f1_33"];
                    k1.f1_34 = (String)reader["ct2_f1_34"];
                    k1.f1_48 = (String)reader["ct2_f1_48"];
                    k1.f1_36 = (String)reader["ct2_f1_36"];
                    k1.f1_38 = (String)reader["ct2_f1_38"];
                    k1.f1_39 = (String)reader["ct2_f1_39"];
                    k1.f1_43 = (String)reader["ct2_f1_43"];
                    k1.f1_45 = (String)reader["ct2_f1_45"];
                    k1.f2_15 = (String)reader["ct2_f2_15"];
                    k1.f2_14 = (String)reader["ct2_f2_14"];
                    k1.f2_23 = (String)reader["ct2_f2_23"];
                    k1.f2_27 = (String)reader["ct2_f2_27"];
                    k1.f2_29 = (String)reader["ct2_f2_29"];
                    k1.f2_30 = (String)reader["ct2_f2_30"];
                    k1.f2_31 = (String)reader["ct2_f2_31"];
                    k1.f2_2 = (String)reader["ct2_f2_2"];
                    k1.f2_3 = (String)reader["ct2_f2_3"];
                    k1.f1_51 = (String)reader["ct2_f1_51"];
                    k1.f1_52 = (String)reader["ct2_f1_52"];
                    k1.c1_1 = (bool)reader["ct2_c1_1"];
                    k1.c1_2 = (bool)reader["ct2_c1_2"];
                    k1.c1_3 = (bool)reader["ct2_c1_3"];
                    k1.c1_4 = (bool)reader["ct2_c1_4"];
                    k1.c1_5 = (bool)reader["ct2_c1_5"];
                    k1.c1_7 = (bool)reader["ct2_c1_7"];
                    k1.c1_8 = (bool)reader["ct2_c1_8"];
                    k1.IRSCenter = (String)reader["ct2_irs_center"];
                }
            }
            return k1;
        }

        /// <summary>
        /// Builds the Form 1065 object in three reads: the main row, then the typed attachment
        /// rows, then the six-column attachment rows, each bound to this club only.
        /// </summary>
        public C1065 get1065() {
            IDbCommand selectCmd = this.club.DB.Cmd("select * "
                + " from " + this.club.DB.Prefix + "ICA_TAX11_1065 "
                + "where ct1_club =      @club");
            this.club.DB.Param(selectCmd, "@club", this.club.ID);
            C1065 f1065 = new C1065();

            using (IDataReader reader = selectCmd.ExecuteReader()) {
                // Only the first main row is read; without one the C1065 keeps its constructed
                // values and the attachment reads still run.
                if (reader.Read()) {
                    f1065.f1_4 = (String)reader["ct1_f1_4"];
                    f1065.f1_5 = (String)reader["ct1_f1_5"];
                    f1065.f1_7 = (String)reader["ct1_f1_7"];
                    f1065.f1_58 = (String)reader["ct1_f1_58"];
                    f1065.f1_9 = (String)reader["ct1_f1_9"];
                    f1065.f1_10 = (String)reader["ct1_f1_10"];
                    f1065.f1_15 = (String)reader["ct1_f1_15"];
                    f1065.c1_1 = (bool)reader["ct1_c1_1"];
                    f1065.c1_3 = (bool)reader["ct1_c1_3"];
                    f1065.c1_7 = (bool)reader["ct1_c1_7"];
                    f1065.c1_2 = (bool)reader["ct1_c1_2"];
                    f1065.c1_4 = (bool)reader["ct1_c1_4"];
                    f1065.f2_201 = (String)reader["ct1_f2_201"];
                    f1065.f2_202 = (String)reader["ct1_f2_202"];
                    f1065.f2_18 = (String)reader["ct1_f2_18"];
                    f1065.f2_101 = (String)reader["ct1_f2_101"];
                    f1065.f2_102 = (String)reader["ct1_f2_102"];
                    f1065.f2_103 = (String)reader["ct1_f2_103"];
                    f1065.f2_104 = (String)reader["ct1_f2_104"];
                    f1065.f2_19 = (String)reader["ct1_f2_19"];
                    f1065.f2_20 = (String)reader["ct1_f2_20"];
                    f1065.f2_21 = (String)reader["ct1_f2_21"];
                    f1065.f2_22 = (String)reader["ct1_f2_22"];
                    f1065.c2_10 = (bool)reader["ct1_c2_10"];
                    f1065.c2_11 = (bool)reader["ct1_c2_11"];
                    f1065.c2_12 = (bool)reader["ct1_c2_12"];
                    f1065.c2_13 = (bool)reader["ct1_c2_13"];
                    f1065.c2_14 = (bool)reader["ct1_c2_14"];
                    f1065.c2_15 = (bool)reader["ct1_c2_15"];
                    f1065.c2_16 = (bool)reader["ct1_c2_16"];
                    f1065.c2_17 = (bool)reader["ct1_c2_17"];
                    f1065.c2_18 = (bool)reader["ct1_c2_18"];
                    f1065.c2_19 = (bool)reader["ct1_c2_19"];
                    f1065.c2_20 = (bool)reader["ct1_c2_20"];
                    f1065.c2_21 = (bool)reader["ct1_c2_21"];
                    f1065.c2_22 = (bool)reader["ct1_c2_22"];
                    f1065.c2_23 = (bool)reader["ct1_c2_23"];
                    f1065.c2_24 = (bool)reader["ct1_c2_24"];
                    f1065.c2_25 = (bool)reader["ct1_c2_25"];
                    f1065.c2_26 = (bool)reader["ct1_c2_26"];
                    f1065.c2_27 = (bool)reader["ct1_c2_27"];
                    f1065.c2_28 = (bool)reader["ct1_c2_28"];
                    f1065.c2_29 = (bool)reader["ct1_c2_29"];
                    f1065.c2_30 = (bool)reader["ct1_c2_30"];
                    f1065.c2_31 = (bool)reader["ct1_c2_31"];
                    f1065.c2_32 = (bool)reader["ct1_c2_32"];
                    f1065.c2_33 = (bool)reader["ct1_c2_33"];
                    f1065.c2_34 = (bool)reader["ct1_c2_34"];
                    f1065.c2_35 = (bool)reader["ct1_c2_35"];
                    f1065.f3_201 = (String)reader["ct1_f3_201"];
                    f1065.f3_202 = (String)reader["ct1_f3_202"];
                    f1065.f3_11 = (String)reader["ct1_f3_11"];
                    f1065.f3_12 = (String)reader["ct1_f3_12"];
                    f1065.f3_13 = (String)reader["ct1_f3_13"];
                    f1065.f3_14 = (String)reader["ct1_f3_14"];
                    f1065.f3_17 = (String)reader["ct1_f3_17"];
                    f1065.f3_18 = (String)reader["ct1_f3_18"];
                    f1065.f3_19 = (String)reader["ct1_f3_19"];
                    f1065.f3_20 = (String)reader["ct1_f3_20"];
                    f1065.f3_102 = (String)reader["ct1_f3_102"];
                    f1065.f3_107 = (String)reader["ct1_f3_107"];
                    f1065.f3_101 = (String)reader["ct1_f3_101"];
                    f1065.f3_21 = (String)reader["ct1_f3_21"];
                    f1065.f3_22 = (String)reader["ct1_f3_22"];
                    f1065.f3_29 = (String)reader["ct1_f3_29"];
                    f1065.f3_30 = (String)reader["ct1_f3_30"];
                    f1065.f3_33 = (String)reader["ct1_f3_33"];
                    f1065.f3_34 = (String)reader["ct1_f3_34"];
                    f1065.f3_103 = (String)reader["ct1_f3_103"];
                    f1065.f3_104 = (String)reader["ct1_f3_104"];
                    f1065.f3_91 = (String)reader["ct1_f3_91"];
                    f1065.f3_92 = (String)reader["ct1_f3_92"];
                    f1065.f3_95 = (String)reader["ct1_f3_95"];
                    f1065.f3_96 = (String)reader["ct1_f3_96"];
                    f1065.f3_97 = (String)reader["ct1_f3_97"];
                    f1065.f3_98 = (String)reader["ct1_f3_98"];
                    f1065.f3_99 = (String)reader["ct1_f3_99"];
                    f1065.f3_100 = (String)reader["ct1_f3_100"];
                    f1065.f3_85 = (String)reader["ct1_f3_85"];
                    f1065.f3_86 = (String)reader["ct1_f3_86"];
                    f1065.f3_55 = (String)reader["ct1_f3_55"];
                    f1065.f3_56 = (String)reader["ct1_f3_56"];
                    f1065.f3_57 = (String)reader["ct1_f3_57"];
                    f1065.f3_58 = (String)reader["ct1_f3_58"];
                    f1065.f4_201 = (String)reader["ct1_f4_201"];
                    f1065.f4_202 = (String)reader["ct1_f4_202"];
                    f1065.f4_1 = (String)reader["ct1_f4_1"];
                    f1065.f4_2 = (String)reader["ct1_f4_2"];
                    f1065.f4_4 = (String)reader["ct1_f4_4"];
                    f1065.f4_10 = (String)reader["ct1_f4_10"];
                }
            }
            // The chained assignment gives all four attachment objects the same caption, f4_201
            // and f4_202 joined by a comma and a space; it runs even when no main row was read.
            f1065.i10.clubName =
                   f1065.i22.clubName =
                   f1065.i23.clubName =
                   f1065.i4f.clubName =
                   f1065.f4_201 + ", " + f1065.f4_202;
            // Rows come back in ct5_line order, so each attachment receives its records in stored
            // line order.
            selectCmd = this.club.DB.Cmd("select * "
                + " from " + this.club.DB.Prefix + "ICA_TAX11_1065_ATT1 "
                + "where ct5_club =      @club "
                + "  order by ct5_line ");
            this.club.DB.Param(selectCmd, "@club", this.club.ID);
            using (IDataReader reader = selectCmd.ExecuteReader()) {
                while (reader.Read()) {
                    // The cast requires ct5_type to be returned as a byte. Type 0 goes to i4f, 1
                    // to i10 and 2 to i22; rows of any other type are skipped without error.
                    byte type = (byte)reader["ct5_type"];
                    if (type == 0)
                        f1065.i4f.addRecord((String)reader["ct5_a"], (String)reader["ct5_b"], (String)reader["ct5_c"]);
                    else if (type == 1)
                        f1065.i10.addRecord((String)reader["ct5_a"], (String)reader["ct5_b"], (String)reader["ct5_c"]);
                    else if (type == 2)
                        f1065.i22.addRecord((String)reader["ct5_a"], (String)reader["ct5_b"], (String)reader["ct5_c"]);
                }
            }
            // Every row of this table goes to i23 with six columns, again in ct6_line order.
            selectCmd = this.club.DB.Cmd("select * "
                + " from " + this.club.DB.Prefix + "ICA_TAX11_1065_ATT2 "
                + "where ct6_club =      @club "
                + "  order by ct6_line ");
            this.club.DB.Param(selectCmd, "@club", this.club.ID);
            using (IDataReader reader = selectCmd.ExecuteReader()) {
                while (reader.Read()) {
                    f1065.i23.addRecord((String)reader["ct6_a"], (String)reader["ct6_b"],
                        (String)reader["ct6_c"], (String)reader["ct6_d"],
                        (String)reader["ct6_e"], (String)reader["ct6_f"]);
                }
            }
            return f1065;
        }

        /// <summary>
        /// Loads the Schedule D header row and then its attachment rows for this club; a missing
        /// header row leaves the constructed object's values in place while the attachment read
        /// still runs.
        /// </summary>
        public CSchedD getSchedD() {
            IDbCommand selectCmd = this.club.DB.Cmd("select * "
                + " from " + this.club.DB.Prefix + "ICA_TAX11_SCHED_D "
                + "where ct3_club =      @club");
            this.club.DB.Param(selectCmd, "@club", this.club.ID);
            CSchedD sd = new CSchedD();

            using (IDataReader reader = selectCmd.ExecuteReader()) {
                if (reader.Read()) {
                    sd.club_name = (String)reader["ct3_club_name"];
                    sd.tin0 = (String)reader["ct3_tin0"];
                    sd.tin1 = (String)reader["ct3_tin1"];
                    // For example club_name "Oak", tin0 "11" and tin1 "2222222" give "Oak,
                    // 11-2222222"; the caption is built only when a header row exists.
                    sd.club_name_ein = sd.club_name + ", " + sd.tin0 + "-" + sd.tin1;
                    sd.stcg_all = (String)reader["ct3_stcg_all"];
                    sd.ltcg_all = (String)reader["ct3_ltcg_all"];
                    sd.gain_dis = (String)reader["ct3_gain_dis"];
                }
            }
            selectCmd = this.club.DB.Cmd("select * "
                + " from " + this.club.DB.Prefix + "ICA_TAX11_SCHED_D_ATT "
                + "where ct4_club =      @club "
                + "  order by ct4_line");
            this.club.DB.Param(selectCmd, "@club", this.club.ID);
            using (IDataReader reader = selectCmd.ExecuteReader()) {
                while (reader.Read()) {
                    // ct4_type must be returned as a byte; it is compared against the TAccount
                    // short-term and long-term distribution constants, and rows matching neither
                    // are ignored.
                    byte type = (byte)reader["ct4_type"];
                    if (type == TAccount.DIST_US_STCG) 
                        sd.addStcgRecord((String)reader["ct4_a"], (String)reader["ct4_b"],
                            (String)reader["ct4_c"], (String)reader["ct4_d"],
                            (String)reader["ct4_e"], (String)reader["ct4_f"]);
                    else if (type == TAccount.DIST_US_LTCG)
                        sd.addLtcgRecord((String)reader["ct4_a"], (String)reader["ct4_b"],
                            (String)reader["ct4_c"], (String)reader["ct4_d"],
                            (String)reader["ct4_e"], (String)reader["ct4_f"]);
                }
            }
            return sd;
        }

        /// <summary>
        /// Returns the members that have a stored K-1 row for this club, matched against the full
        /// member list; unlike MembersWithAllocation it neither sorts nor filters by date or SSN.
        /// </summary>
        public ArrayList MembersWithK1s() {
            IDbCommand memberIDs = this.club.DB.Cmd("select ct2_member"
                + " from " + this.club.DB.Prefix + "ICA_TAX11_K1 "
                + "where ct2_club =      @club");
            this.club.DB.Param(memberIDs, "@club", this.club.ID);
            ArrayList all = this.club.loadAllMembers();
            ArrayList memK1 = new ArrayList();
            // The query has no order by or distinct, so the result follows the database's row
            // order, and an ID appearing in several rows adds that member once per row.
            using (IDataReader reader = memberIDs.ExecuteReader()) {
                while (reader.Read()) {
                    int id = (int)reader["ct2_member"];
                    foreach (Member m in all) {
                        if (m.ID == id) {
                            memK1.Add(m);
                            break;
                        }
                    }
                }
            }
            return memK1;
        }

        /// <summary>
        /// Lists a member's withdrawal transactions in the report year by joining transactions to
        /// unit ledger rows on club, transaction ID and date, keeping only the two withdrawal types
        /// and the ledger rows for this member.
        /// </summary>
        public ArrayList MemberWithdrawals(int MemberID) {
            IDbCommand selectCmd = this.club.DB.Cmd("select ctx_id, ctx_date "
                + " from " + this.club.DB.Prefix + "ICA_TRANSACTION T "
                + "  inner join " + this.club.DB.Prefix + "ICA_UNIT_LEDGER UL "
                + "    on T.ctx_club = UL.cul_club and T.ctx_id=UL.cul_transaction and T.ctx_date=UL.cul_date "
                + "where ctx_club =      @club and "
                + "        ctx_date>=@start_date and "
                + "        ctx_date<=@end_date and "
                + "        ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_VALUE
                + ") and "
                + "        cul_member =      @member");
            this.club.DB.Param(selectCmd, "@club", this.club.ID);
            this.club.DB.Param(selectCmd, "@member", MemberID);
            // Bounds are computed here rather than taken from StartDate and EndDate: both ends are
            // inclusive, from January 1 to December 31 of 2011, or of 2012 when the short-return
            // flag is set.
            this.club.DB.Param(selectCmd, "@start_date", new DateTime(2011 + (this.CalculateNextYearShortReturn ? 1 : 0), 1, 1));
            this.club.DB.Param(selectCmd, "@end_date", new DateTime(2011 + (this.CalculateNextYearShortReturn ? 1 : 0), 12, 31));
            ArrayList withdraw = new ArrayList();
            using (IDataReader reader = selectCmd.ExecuteReader()) {
                while (reader.Read()) {
                    int trans = (int)reader["ctx_id"];
                    DateTime date = (DateTime)reader["ctx_date"];
                    // One CWithdrawal is made per joined row, so a transaction with several ledger
                    // rows for this member is listed once per row.
                    CWithdrawal w = new CWithdrawal();
                    w.Date = date;
                    w.Transaction = trans;
                    withdraw.Add(w);
                }
            }
            return withdraw;
        }

        /// <summary>
        /// Returns the date of the club's most recent withdrawal of either type in any year,
        /// formatted with the current culture's short date pattern, or "" when the club has none.
        /// </summary>
        public String LastWithdrawal() {
            IDbCommand selectCmd = this.club.DB.Cmd("select top 1 ctx_date "
                + " from " + this.club.DB.Prefix + "ICA_TRANSACTION T "
                + "where ctx_club =  @club and "
                + "        ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_VALUE + ") order by ctx_date desc");
            this.club.DB.Param(selectCmd, "@club", this.club.ID);
            using (IDataReader reader = selectCmd.ExecuteReader()) {
                // The loop returns on the first row, so its body runs at most once; falling
                // through means the query returned no rows.
                while (reader.Read()) {
                    string date = ((DateTime)reader["ctx_date"]).ToShortDateString();
                    return date;
                }
            }
            return "";
        }

        /// <summary>
        /// Reports whether a Form 1065 row is stored for this club; the check ignores the date
        /// window and the short-return flag.
        /// </summary>
        public bool AlreadyGenerated() {
            IDbCommand selectCmd = this.club.DB.Cmd("select * "
                + " from " + this.club.DB.Prefix + "ICA_TAX11_1065 "
                + "where ct1_club =      @club");
            this.club.DB.Param(selectCmd, "@club", this.club.ID);
            using (IDataReader reader = selectCmd.ExecuteReader()) {
                if (reader.Read()) {
                    return true;
                }
            }
            return false;
        }
    }
}
