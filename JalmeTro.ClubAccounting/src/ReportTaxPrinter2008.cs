/*
 * Reads one club's stored tax-return data back out of the database and into printable form
 * objects, and lists the members who belong on those forms. Each public method builds a
 * parameterized query with club.DB.Cmd, binds the club ID and sometimes a member ID or dates with
 * club.DB.Param, and copies the reader's columns into a C1065, C1065K1 or CSchedD object, or
 * matches member IDs against club.loadAllMembers(). CalculateNextYearShortReturn is the one piece
 * of shared state: setting it moves StartDate and EndDate, which MembersWithAllocation uses, while
 * MemberWithdrawals works out its own range from the same flag. Set the flag, through the
 * constructor or the property, before calling the member-list methods.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;

using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2008 : Report
    {
        #region Constructors

        /// <summary>
        /// Assigns through the property rather than the field so that StartDate and EndDate move
        /// with the flag; passing true gives a window of 2009-01-01 to 2010-01-01.
        /// </summary>
        public ReportTaxPrinter2008(Club club, bool calculateNextYearShortReturn)
            : base(club)
        {
            // Every query below reads club.ID, club.DB and club.DB.Prefix through this club
            // reference.
            this.club = club;
            CalculateNextYearShortReturn = calculateNextYearShortReturn;
        }
        /// <summary>
        /// Leaves the flag at its field default of false, so StartDate and EndDate keep their
        /// initial 2008-01-01 and 2009-01-01 values.
        /// </summary>
        public ReportTaxPrinter2008(Club club)
            : base(club)
        {
            this.club = club;
        }
		
        #endregion

        #region Properties

        /// <summary>
        /// Only the setter has side effects: each assignment recomputes the reporting window, even
        /// when the value does not change.
        /// </summary>
        public bool CalculateNextYearShortReturn
        {
            get
            {
                return this.calculateNextYearShortReturn;
            }
            set
            {
                this.calculateNextYearShortReturn = value;
                // Worked example: false gives StartDate 2008-01-01 and EndDate 2009-01-01; true
                // shifts both by one year to 2009-01-01 and 2010-01-01. The allocation query
                // treats StartDate as exclusive and EndDate as inclusive.
                StartDate = new DateTime(2008 + (value ? 1 : 0), 1, 1);
                EndDate = new DateTime(2008 + (value ? 2 : 1), 1, 1);
            }
        }
        
        #endregion

        #region Member functions

        /// <summary>
        /// Returns the members with a nonzero distribution in the window whose SSN equals the empty
        /// string. A member whose SSN is null does not match that test and is not returned.
        /// </summary>
        public ArrayList MembersWithoutSSN()
        {
            return MembersWithAllocation(true);
        }

        /// <summary>
        /// Returns every loaded member with a nonzero distribution in the window, whatever their
        /// SSN.
        /// </summary>
        public ArrayList MembersWithAllocation()
        {
            return MembersWithAllocation(false);
        }
        	
        /// <summary>
        /// Loads the full member list, queries the distinct member IDs that have a distribution row
        /// in the window, then finds each ID by a linear scan of that list, so the work grows with
        /// rows times members. An ID with no loaded member is silently dropped.
        /// </summary>
        private ArrayList MembersWithAllocation(bool no_ssn_only)
        {
            ArrayList mark = new ArrayList();

            ArrayList members = club.loadAllMembers();

            // The rows must have a nonzero type and a nonzero amount, and the date tests are
            // cdm_date > start and cdm_date <= end. A row dated exactly on StartDate is therefore
            // left out, while one dated exactly on EndDate is counted.
            IDbCommand get_stock_members_cmd = club.DB.Cmd(
                " "
                + "select distinct cdm_member " +
                " from " + club.DB.Prefix + "ica_distribution_to_member " +
                " where cdm_club=@club and " +
                "       cdm_date>@start_date and " +
                "       cdm_date<=@end_date and " +
                "       cdm_type <> 0 and " +
                "       cdm_amount <> 0 "
            );

            // The dates are bound as parameters, so the window comes from whatever StartDate and
            // EndDate hold at call time.
            club.DB.Param(get_stock_members_cmd, "@club", club.ID);
            club.DB.Param(get_stock_members_cmd, "@start_date", StartDate);
            club.DB.Param(get_stock_members_cmd, "@end_date", EndDate);

            using (IDataReader m = get_stock_members_cmd.ExecuteReader())
            {
                while (m.Read())
                {
                    // The cast requires the column to come back as a non-null int; any other type
                    // throws InvalidCastException.
                    int memberId = (int)m["cdm_member"];
                    foreach (Member u in members)
                    {
                        if (u.ID == memberId)
                        {
                            // When no_ssn_only is false the condition is always true, so any
                            // matched member is added.
                            if (no_ssn_only ? u.SSN == "" : true)
                            {
                                // The break stops the scan at the first member with this ID.
                                // Because the query is distinct, each member ID contributes at
                                // most one entry.
                                mark.Add(u); break;
                            }
                        }
                    }
                }
            }
            // ArrayList.Sort orders the list by the elements' own IComparable implementation, so
            // the result order depends on how Member compares.
            mark.Sort();
            return mark;
        }

        /// <summary>
        /// Reads this member's stored row for the club and copies each ct2_ column into the
        /// same-named field of a new C1065K1. If no row exists, the object is returned with its
        /// field defaults untouched. Only the first row is read if several match.
        /// </summary>
        public C1065K1 get1065K1(int MemberID)
        {
            IDbCommand stat_file =
                club.DB.Cmd(
                "select *" +
                "  from " + club.DB.Prefix + "ICA_TAX08_K1 " +
                "  where ct2_club = " +
                "     @club and ct2_member=@member"
                );

            club.DB.Param(stat_file, "@club", club.ID);
            club.DB.Param(stat_file, "@member", MemberID);

            C1065K1 returns = new C1065K1();

            using (IDataReader d = stat_file.ExecuteReader())
            {
                // The single Read means one row at most is copied; an empty result skips every
                // assignment below.
                if (d.Read())
                {
                    // Each string cast throws InvalidCastException if the column holds DBNull, so
                    // every copied column must be non-null.
                    returns.f1_4 = (string)d["ct2_f1_4"];
                    returns.f1_5 = (string)d["ct2_f1_5"];
                    returns.f1_6 = (string)d["ct2_f1_6"];
                    returns.f1_7 = (string)d["ct2_f1_7"];
                    returns.f1_8 = (string)d["ct2_f1_8"];
                    returns.f1_9 = (string)d["ct2_f1_9"];
                    returns.f1_10 = (string)d["ct2_f1_10"];
                    returns.f1_11 = (string)d["ct2_f1_11"];
                    returns.f1_12 = (string)d["ct2_f1_12"];
                    returns.f1_13 = (string)d["ct2_f1_13"];
                    returns.f1_14 = (string)d["ct2_f1_14"];
                    returns.f1_15 = (string)d["ct2_f1_15"];
                    returns.f1_16 = (string)d["ct2_f1_16"];
                    returns.f1_17 = (string)d["ct2_f1_17"];
                    returns.f1_18 = (string)d["ct2_f1_18"];
                    returns.f1_33 = (string)d["ct2_f1_33"];
                    returns.f1_34 = (string)d["ct2_f1_34"];
                    returns.f1_48 = (string)d["ct2_f1_48"];
                    returns.f1_36 = (string)d["ct2_f1_36"];
                    returns.f1_38 = (string)d["ct2_f1_38"];
                    returns.f1_39 = (string)d["ct2_f1_39"];
                    returns.f1_43 = (string)d["ct2_f1_43"];
                    returns.f1_45 = (string)d["ct2_f1_45"];
                    returns.f2_15 = (string)d["ct2_f2_15"];
                    returns.f2_14 = (string)d["ct2_f2_14"];
                    returns.f2_23 = (string)d["ct2_f2_23"];
                    returns.f2_27 = (string)d["ct2_f2_27"];
                    returns.f2_29 = (string)d["ct2_f2_29"];
                    returns.f2_30 = (string)d["ct2_f2_30"];
                    returns.f2_31 = (string)d["ct2_f2_31"];
                    returns.f2_2 = (string)d["ct2_f2_2"];
                    returns.f2_3 = (string)d["ct2_f2_3"];
                    returns.f1_51 = (string)d["ct2_f1_51"];
                    returns.f1_52 = (string)d["ct2_f1_52"];
                    // The bool casts likewise require non-null boolean columns.
                    returns.c1_1 = (bool)d["ct2_c1_1"];
                    returns.c1_2 = (bool)d["ct2_c1_2"];
                    returns.c1_3 = (bool)d["ct2_c1_3"];
                    returns.c1_4 = (bool)d["ct2_c1_4"];
                    returns.c1_5 = (bool)d["ct2_c1_5"];
                    returns.c1_7 = (bool)d["ct2_c1_7"];
                    returns.c1_8 = (bool)d["ct2_c1_8"];
                    // The IRS center is copied as a plain string alongside the numbered form
                    // fields.
                    returns.IRSCenter = (string)d["ct2_irs_center"];
                }
            }
            return returns;
        }

        /// <summary>
        /// Runs three queries in sequence, reusing the stat_file variable: the main row, then two
        /// attachment tables whose rows are appended to the i4f, i10, i22 and i23 sub-objects. Each
        /// using block disposes its reader before the next command executes.
        /// </summary>
        public C1065 get1065()
        {
            IDbCommand stat_file =
                club.DB.Cmd(
                "select *" +
                "  from " + club.DB.Prefix + "ICA_TAX08_1065 " +
                "  where ct1_club = " +
                "     @club"
                );

            club.DB.Param(stat_file, "@club", club.ID);

            C1065 returns = new C1065();

            using (IDataReader d = stat_file.ExecuteReader())
            {
                // As in get1065K1, a missing row leaves the C1065 with its defaults, and the later
                // attachment queries still run.
                if (d.Read())
                {
                    returns.f1_4 = (string)d["ct1_f1_4"];
                    returns.f1_5 = (string)d["ct1_f1_5"];
                    returns.f1_7 = (string)d["ct1_f1_7"];
                    returns.f1_58 = (string)d["ct1_f1_58"];
                    returns.f1_9 = (string)d["ct1_f1_9"];
                    returns.f1_10 = (string)d["ct1_f1_10"];
                    returns.f1_15 = (string)d["ct1_f1_15"];
                    returns.c1_1 = (bool)d["ct1_c1_1"];
                    returns.c1_3 = (bool)d["ct1_c1_3"];
                    returns.c1_7 = (bool)d["ct1_c1_7"];
                    returns.c1_2 = (bool)d["ct1_c1_2"];
                    returns.c1_4 = (bool)d["ct1_c1_4"];
                    returns.f2_201 = (string)d["ct1_f2_201"];
                    returns.f2_202 = (string)d["ct1_f2_202"];
                    returns.f2_18 = (string)d["ct1_f2_18"];
                    returns.f2_101 = (string)d["ct1_f2_101"];
                    returns.f2_102 = (string)d["ct1_f2_102"];
                    returns.f2_103 = (string)d["ct1_f2_103"];
                    returns.f2_104 = (string)d["ct1_f2_104"];
                    returns.f2_19 = (string)d["ct1_f2_19"];
                    returns.f2_20 = (string)d["ct1_f2_20"];
                    returns.f2_21 = (string)d["ct1_f2_21"];
                    returns.f2_22 = (string)d["ct1_f2_22"];
                    returns.c2_10 = (bool)d["ct1_c2_10"];
                    returns.c2_11 = (bool)d["ct1_c2_11"];
                    returns.c2_12 = (bool)d["ct1_c2_12"];
                    returns.c2_13 = (bool)d["ct1_c2_13"];
                    returns.c2_14 = (bool)d["ct1_c2_14"];
                    returns.c2_15 = (bool)d["ct1_c2_15"];
                    returns.c2_16 = (bool)d["ct1_c2_16"];
                    returns.c2_17 = (bool)d["ct1_c2_17"];
                    returns.c2_18 = (bool)d["ct1_c2_18"];
                    returns.c2_19 = (bool)d["ct1_c2_19"];
                    returns.c2_20 = (bool)d["ct1_c2_20"];
                    returns.c2_21 = (bool)d["ct1_c2_21"];
                    returns.c2_22 = (bool)d["ct1_c2_22"];
                    returns.c2_23 = (bool)d["ct1_c2_23"];
                    returns.c2_24 = (bool)d["ct1_c2_24"];
                    returns.c2_25 = (bool)d["ct1_c2_25"];
                    returns.c2_26 = (bool)d["ct1_c2_26"];
                    returns.c2_27 = (bool)d["ct1_c2_27"];
                    returns.c2_28 = (bool)d["ct1_c2_28"];
                    returns.c2_29 = (bool)d["ct1_c2_29"];
                    returns.c2_30 = (bool)d["ct1_c2_30"];
                    returns.c2_31 = (bool)d["ct1_c2_31"];
                    returns.c2_32 = (bool)d["ct1_c2_32"];
                    returns.c2_33 = (bool)d["ct1_c2_33"];
                    returns.c2_34 = (bool)d["ct1_c2_34"];
                    returns.c2_35 = (bool)d["ct1_c2_35"];
                    returns.f3_201 = (string)d["ct1_f3_201"];
                    returns.f3_202 = (string)d["ct1_f3_202"];
                    returns.f3_11 = (string)d["ct1_f3_11"];
                    returns.f3_12 = (string)d["ct1_f3_12"];
                    returns.f3_13 = (string)d["ct1_f3_13"];
                    returns.f3_14 = (string)d["ct1_f3_14"];
                    returns.f3_17 = (string)d["ct1_f3_17"];
                    returns.f3_18 = (string)d["ct1_f3_18"];
                    returns.f3_19 = (string)d["ct1_f3_19"];
                    returns.f3_20 = (string)d["ct1_f3_20"];
                    returns.f3_102 = (string)d["ct1_f3_102"];
                    returns.f3_107 = (string)d["ct1_f3_107"];
                    returns.f3_101 = (string)d["ct1_f3_101"];
                    returns.f3_21 = (string)d["ct1_f3_21"];
                    returns.f3_22 = (string)d["ct1_f3_22"];
                    returns.f3_29 = (string)d["ct1_f3_29"];
                    returns.f3_30 = (string)d["ct1_f3_30"];
                    returns.f3_33 = (string)d["ct1_f3_33"];
                    returns.f3_34 = (string)d["ct1_f3_34"];
                    returns.f3_103 = (string)d["ct1_f3_103"];
                    returns.f3_104 = (string)d["ct1_f3_104"];
                    returns.f3_91 = (string)d["ct1_f3_91"];
                    returns.f3_92 = (string)d["ct1_f3_92"];
                    returns.f3_95 = (string)d["ct1_f3_95"];
                    returns.f3_96 = (string)d["ct1_f3_96"];
                    returns.f3_97 = (string)d["ct1_f3_97"];
                    returns.f3_98 = (string)d["ct1_f3_98"];
                    returns.f3_99 = (string)d["ct1_f3_99"];
                    returns.f3_100 = (string)d["ct1_f3_100"];
                    returns.f3_85 = (string)d["ct1_f3_85"];
                    returns.f3_86 = (string)d["ct1_f3_86"];
                    returns.f3_55 = (string)d["ct1_f3_55"];
                    returns.f3_56 = (string)d["ct1_f3_56"];
                    returns.f3_57 = (string)d["ct1_f3_57"];
                    returns.f3_58 = (string)d["ct1_f3_58"];
                    returns.f4_201 = (string)d["ct1_f4_201"];
                    returns.f4_202 = (string)d["ct1_f4_202"];
                    returns.f4_1 = (string)d["ct1_f4_1"];
                    returns.f4_2 = (string)d["ct1_f4_2"];
                    returns.f4_4 = (string)d["ct1_f4_4"];
                    returns.f4_10 = (string)d["ct1_f4_10"];
                }
            }
            // The same heading is given to all four attachment objects and is built even when no
            // main row was read. Example: f4_201 "A" and f4_202 "B" give "A, B". If both are null
            // or empty the result is ", ", because concatenating null adds nothing.
            returns.i10.clubName = returns.i22.clubName = returns.i23.clubName = returns.i4f.clubName =
                returns.f4_201 + ", " + returns.f4_202;

            // Ordering by ct5_line makes the addRecord calls append in line order, which is the
            // order the attachment records are kept in.
            stat_file = club.DB.Cmd(
              "select *" +
              "  from " + club.DB.Prefix + "ICA_TAX08_1065_ATT1 " +
              "  where ct5_club = " +
              "     @club" +
              "   order by ct5_line "
              );

            club.DB.Param(stat_file, "@club", club.ID);

            using (IDataReader d = stat_file.ExecuteReader())
            {
                while (d.Read())
                {
                    // The type column must come back as a byte. Values 0, 1 and 2 route the row to
                    // i4f, i10 and i22 respectively, and any other value is skipped.
                    byte attachment_type = (byte)d["ct5_type"];
                    if (attachment_type == 0)
                        returns.i4f.addRecord(
                            (string)d["ct5_a"],
                            (string)d["ct5_b"],
                            (string)d["ct5_c"]);
                    else if (attachment_type == 1)
                        returns.i10.addRecord(
                            (string)d["ct5_a"],
                            (string)d["ct5_b"],
                            (string)d["ct5_c"]);
                    else if (attachment_type == 2)
                        returns.i22.addRecord(
                            (string)d["ct5_a"],
                            (string)d["ct5_b"],
                            (string)d["ct5_c"]);
                }
            }

            // Every row of the second attachment table goes to i23, with six columns per record
            // instead of three, also in line order.
            stat_file = club.DB.Cmd(
              "select *" +
              "  from " + club.DB.Prefix + "ICA_TAX08_1065_ATT2 " +
              "  where ct6_club = " +
              "     @club" +
              "   order by ct6_line "
              );

            club.DB.Param(stat_file, "@club", club.ID);

            using (IDataReader d = stat_file.ExecuteReader())
            {
                while (d.Read())
                {
                    returns.i23.addRecord(
                        (string)d["ct6_a"],
                        (string)d["ct6_b"],
                        (string)d["ct6_c"],
                        (string)d["ct6_d"],
                        (string)d["ct6_e"],
                        (string)d["ct6_f"]);
                }
            }


            return returns;
        }
       
    

        /// <summary>
        /// Reads the club's stored Schedule D row and then its attachment rows. The attachment rows
        /// are split into short-term and long-term lists by their type code.
        /// </summary>
        public CSchedD getSchedD()
        {
            IDbCommand stat_file =
                club.DB.Cmd(
                "select *" +
                "  from " + club.DB.Prefix + "ICA_TAX08_SCHED_D " +
                "  where ct3_club = " +
                "     @club"
                );

            club.DB.Param(stat_file, "@club", club.ID);

            CSchedD returns = new CSchedD();

            using (IDataReader d = stat_file.ExecuteReader())
            {
                // When no row is found, club_name, the tin parts and club_name_ein all stay at
                // their CSchedD defaults.
                if (d.Read())
                {
                    returns.club_name = (string)d["ct3_club_name"];
                    returns.tin0 = (string)d["ct3_tin0"];
                    returns.tin1 = (string)d["ct3_tin1"];
                    // Example: name "N", tin0 "1" and tin1 "2" give "N, 1-2".
                    returns.club_name_ein =
                        returns.club_name + ", " + returns.tin0 + "-" + returns.tin1;
                    returns.stcg_all = (string)d["ct3_stcg_all"];
                    returns.ltcg_all = (string)d["ct3_ltcg_all"];
                    returns.gain_dis = (string)d["ct3_gain_dis"];
                }
            }

            stat_file = club.DB.Cmd(
              "select *" +
              "  from " + club.DB.Prefix + "ICA_TAX08_SCHED_D_ATT " +
              "  where ct4_club = " +
              "     @club" +
              "  order by ct4_line"
              );

            club.DB.Param(stat_file, "@club", club.ID);

            using (IDataReader d = stat_file.ExecuteReader())
            {
                while (d.Read())
                {
                    byte distribution_type = (byte)d["ct4_type"];
                    // The type is compared against the TAccount distribution constants. A row
                    // whose type matches neither constant is ignored, and ordering by ct4_line
                    // keeps each list in line order.
                    if (distribution_type == TAccount.DIST_US_STCG)
                        returns.addStcgRecord(
                            (string)d["ct4_a"],
                            (string)d["ct4_b"],
                            (string)d["ct4_c"],
                            (string)d["ct4_d"],
                            (string)d["ct4_e"],
                            (string)d["ct4_f"]
                            );
                    else if (distribution_type == TAccount.DIST_US_LTCG)
                        returns.addLtcgRecord(
                            (string)d["ct4_a"],
                            (string)d["ct4_b"],
                            (string)d["ct4_c"],
                            (string)d["ct4_d"],
                            (string)d["ct4_e"],
                            (string)d["ct4_f"]);
                }
            }

            return returns;
        }
		
        /// <summary>
        /// Returns the loaded members that have a stored row in the K1 table for this club. The
        /// list is not sorted and follows the reader's row order, which the query does not fix. A
        /// member with more than one K1 row would appear once per row.
        /// </summary>
        public ArrayList MembersWithK1s()
        {
            IDbCommand ctC1s =
                club.DB.Cmd(
                "select ct2_member" +
                "  from " + club.DB.Prefix + "ICA_TAX08_K1 " +
                "  where ct2_club = " +
                "     @club"
                );

            club.DB.Param(ctC1s, "@club", club.ID);

            // Matching is by a linear scan per row, as in MembersWithAllocation, and IDs with no
            // loaded member are dropped.
            ArrayList members = club.loadAllMembers();

            ArrayList returns = new ArrayList();

            using (IDataReader d = ctC1s.ExecuteReader())
            {
                while (d.Read())
                {
                    int memberId = (int)d["ct2_member"];
                    foreach (Member u in members)
                    {
                        if (u.ID == memberId)
                        {
                            returns.Add(u); break;
                        }
                    }
                }
            }
            return returns;
        }

        /// <summary>
        /// Lists one member's withdrawal transactions for the tax year. The date range comes
        /// straight from the flag rather than from StartDate and EndDate: January 1 through
        /// December 31 of 2008, or of 2009 when the flag is set, with both ends inclusive.
        /// </summary>
        public ArrayList MemberWithdrawals(int MemberID)
        {
            // The inner join keeps only transactions that have a unit-ledger row for this member,
            // matched on club, transaction ID and date. A transaction with several such ledger
            // rows for the member would come back once per row.
            IDbCommand withdrawals_cmd = club.DB.Cmd(
               "select ctx_id, ctx_date " +
               "  from " + club.DB.Prefix + "ICA_TRANSACTION T " +
               "  inner join " + club.DB.Prefix + "ICA_UNIT_LEDGER UL " +
               "    on T.ctx_club = UL.cul_club and T.ctx_id=UL.cul_transaction and T.ctx_date=UL.cul_date " +
               "  where ctx_club = " +
               "     @club and " +
               "        ctx_date>=@start_date and " +
               "        ctx_date<=@end_date and " +
               "        ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_VALUE + ") and " +
               "        cul_member = " +
               "     @member"
            );

            club.DB.Param(withdrawals_cmd, "@club", club.ID);
            club.DB.Param(withdrawals_cmd, "@member", MemberID);
            // Example: with the flag false the range is 2008-01-01 to 2008-12-31; with it true,
            // 2009-01-01 to 2009-12-31.
            club.DB.Param(withdrawals_cmd, "@start_date", new DateTime(
                2008 + (calculateNextYearShortReturn ? 1 : 0), 1, 1));
            club.DB.Param(withdrawals_cmd, "@end_date", new DateTime(
                2008 + (calculateNextYearShortReturn ? 1 : 0), 12, 31));

            ArrayList returns = new ArrayList();

            using (IDataReader w = withdrawals_cmd.ExecuteReader())
            {
                while (w.Read())
                {
                    int T_id = (int)w["ctx_id"];
                    DateTime T_date = (DateTime)w["ctx_date"];

                    // Each result carries only the transaction's date and ID, in the order the
                    // reader returns them.
                    CWithdrawal r = new CWithdrawal();
                    r.Date = T_date;
                    r.Transaction = T_id;
                    returns.Add(r);

                }
            }

            return returns;
        }
      
        /// <summary>
        /// Returns the date of the club's most recent withdrawal of either type, across all members
        /// and all years, as a short date string in the current culture. It returns an empty string
        /// when there is none. "top 1" with "order by ctx_date desc" is SQL Server syntax for
        /// taking the latest row.
        /// </summary>
        public string LastWithdrawal()
        {
            IDbCommand withdrawal_cmd = club.DB.Cmd(
               "select top 1 ctx_date " +
               "  from " + club.DB.Prefix + "ICA_TRANSACTION T " +
               "  where ctx_club = " +
               "     @club and " +
               "         ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_VALUE + ") order by ctx_date desc"
            );

            club.DB.Param(withdrawal_cmd, "@club", club.ID);

            using (IDataReader w = withdrawal_cmd.ExecuteReader())
            {
                // The return inside the loop means at most one row is used, so the loop acts as an
                // if.
                while (w.Read())
                {
                    return ((DateTime)w["ctx_date"]).ToShortDateString();
                }
            }

            return "";
        }

        /// <summary>
        /// Reports whether a stored return row already exists for this club. It uses the same table
        /// and filter as get1065's first query, so true means get1065 will find a main row.
        /// </summary>
        public bool AlreadyGenerated()
        {
            IDbCommand ctC1 =
                club.DB.Cmd(
                "select *" +
                "  from " + club.DB.Prefix + "ICA_TAX08_1065 " +
                "  where ct1_club = " +
                "     @club"
                );

            club.DB.Param(ctC1, "@club", club.ID);

            using (IDataReader d = ctC1.ExecuteReader())
            {
                if (d.Read())
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Fields

        /// <summary>
        /// The defaults below match the window the setter produces for false, so an instance built
        /// without the flag already covers 2008.
        /// </summary>
        private bool calculateNextYearShortReturn = false;
        /// <summary>
        /// In MembersWithAllocation, StartDate is the exclusive lower bound and EndDate the
        /// inclusive upper bound.
        /// </summary>
        private DateTime StartDate = new DateTime(2008, 1, 1);
        private DateTime EndDate = new DateTime(2009, 1, 1);
        private ArrayList Allocations = new ArrayList();
        private Hashtable Members = new Hashtable();
        private double cashDist = 0;


        private double TotalAssets = 0;
        private double TotalCashWithdrawn = 0;
        private double TotalStockWithdrawn = 0;
        private double TotalForTax = 0;
        private double TotalCashContributions = 0;
        private double totalStartUnits = 0;
        private double totalEndUnits = 0;
        private double totalStartUnitsPlusAnnounced = 0;
        private double totalEndUnitsPlusAnnounced = 0;
        private double totalDistributed = 0;

        #endregion
    }
}
