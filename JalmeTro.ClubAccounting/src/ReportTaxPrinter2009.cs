/*
 * Reads one club's stored partnership tax-form data, plus member and withdrawal facts, from the
 * database for a single reporting year. It returns the results as form objects and member lists.
 * Every query is a parameterized select built through club.DB, with table names prefixed by
 * club.DB.Prefix and filtered by club.ID, and nothing is written back. The
 * CalculateNextYearShortReturn flag moves the StartDate/EndDate window one year later.
 * MembersWithAllocation reads that window, while MemberWithdrawals rebuilds its own range from the
 * flag. Member lists are resolved by matching row IDs against club.loadAllMembers().
 */
using System;
using System.Collections;
using System.Data;

using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
  public partial class ReportTaxPrinter2009 : Report
  {
    /// <summary>
    /// Assigns through the property rather than the field, so the setter also recomputes StartDate
    /// and EndDate for the chosen year.
    /// </summary>
    public ReportTaxPrinter2009(Club club, bool calculateNextYearShortReturn) : base(club) {
      this.club = club;
      this.CalculateNextYearShortReturn = calculateNextYearShortReturn;
    }
    /// <summary>
    /// Leaves the flag false and keeps the field-initializer dates, which are the same values the
    /// setter would produce for false.
    /// </summary>
    public ReportTaxPrinter2009(Club club) : base(club) {
      this.club = club;
    }

    private bool calculateNextYearShortReturn = false;
    public bool CalculateNextYearShortReturn {
      get { return calculateNextYearShortReturn; }
      // Changing the flag always rebuilds both bounds, so callers can toggle it after construction
      // without leaving a stale window.
      set {
        calculateNextYearShortReturn = value;
        // The start is the first day of the base year, or of the following year when the flag is
        // set. For example, true gives base year plus 1 here and base year plus 2 for EndDate.
        StartDate = new DateTime(2009 + (calculateNextYearShortReturn ? 1 : 0), 1, 1);
        // The end is the first day of the year after the start, so the window spans one calendar
        // year with that boundary day as its upper limit.
        EndDate = new DateTime(2009 + (calculateNextYearShortReturn ? 2 : 1), 1, 1);
      }
    }

    /// <summary>
    /// Narrows the allocation list to members whose SSN field equals an empty string.
    /// </summary>
    public ArrayList MembersWithoutSSN() { return MembersWithAllocation(true); }
    public ArrayList MembersWithAllocation() { return MembersWithAllocation(false); }
    /// <summary>
    /// Finds members who received a nonzero distribution of a nonzero type inside the
    /// StartDate/EndDate window. With no_ssn_only set, it keeps only those with no SSN recorded.
    /// </summary>
    private ArrayList MembersWithAllocation(bool no_ssn_only) {
      ArrayList al = new ArrayList();

      ArrayList all_members = club.loadAllMembers();
      // The date test is exclusive at StartDate and inclusive at EndDate. A row dated exactly on
      // the window's first day is left out, while one dated on the EndDate boundary day is
      // counted.
      IDbCommand cmd = club.DB.Cmd(
        "select distinct cdm_member " +
        "  from " + club.DB.Prefix + "ica_distribution_to_member where cdm_club=@club and " +
        "       cdm_date>@start_date and " +
        "       cdm_date<=@end_date and " +
        "       cdm_type <> 0 and " +
        "       cdm_amount <> 0");
      club.DB.Param(cmd, "@club", club.ID);
      club.DB.Param(cmd, "@start_date", StartDate);
      club.DB.Param(cmd, "@end_date", EndDate);
      using (IDataReader rs = cmd.ExecuteReader()) {
        while (rs.Read()) {
          // DISTINCT in the query means each member ID arrives at most once, so a member can be
          // added only once.
          int member_id = (int)rs["cdm_member"];
          // Linear scan of the loaded members. An ID with no matching Member is silently dropped.
          foreach (Member m in all_members) {
            if (m.ID == member_id) {
              // When filtering for missing SSNs and the member has one, nothing is added and the
              // scan continues past this member without breaking.
              if (!no_ssn_only || m.SSN == "") {
                al.Add(m);
                break;
              }
            }
          }
        }
      }
      
      // Sorting uses the Member type's own comparison. ArrayList.Sort throws if the elements
      // cannot be compared.
      al.Sort();
      return al;
    }

    //=== 1065 Form Attachment 1: ===
    public C1065K1 get1065K1(int MemberID) {
      IDbCommand cmd = club.DB.Cmd(
        "select *" +
        "  from " + club.DB.Prefix + "ICA_TAX09_K1" +
        "  where ct2_club = " +
        "      @club and ct2_member=@member");
      club.DB.Param(cmd, "@club", club.ID);
      club.DB.Param(cmd, "@member", MemberID);

      C1065K1 k1 = new C1065K1();
      using (IDataReader rs = cmd.ExecuteReader()) {
        if (rs.Read()) {
          k1.f1_4 = (string)rs["ct2_f1_4"];
          k1.f1_5 = (string)rs["ct2_f1_5"];
          k1.f1_6 = (string)rs["ct2_f1_6"];
          k1.f1_7 = (string)rs["ct2_f1_7"];
          k1.f1_8 = (string)rs["ct2_f1_8"];
          k1.f1_9 = (string)rs["ct2_f1_9"];
          k1.f1_10 = (string)rs["ct2_f1_10"];
          k1.f1_11 = (string)rs["ct2_f1_11"];
          k1.f1_12 = (string)rs["ct2_f1_12"];
          k1.f1_13 = (string)rs["ct2_f1_13"];
          k1.f1_14 = (string)rs["ct2_f1_14"];
          k1.f1_15 = (string)rs["ct2_f1_15"];
          k1.f1_16 = (string)rs["ct2_f1_16"];
          k1.f1_17 = (string)rs["ct2_f1_17"];
          k1.f1_18 = (string)rs["ct2_f1_18"];
          k1.f1_33 = (string)rs["ct2_f1_33"];
          k1.f1_34 = (string)rs["ct2_f1_34"];
          k1.f1_48 = (string)rs["ct2_f1_48"];
          k1.f1_36 = (string)rs["ct2_f1_36"];
          k1.f1_38 = (string)rs["ct2_f1_38"];
          k1.f1_39 = (string)rs["ct2_f1_39"];
          k1.f1_43 = (string)rs["ct2_f1_43"];
          k1.f1_45 = (string)rs["ct2_f1_45"];
          k1.f2_15 = (string)rs["ct2_f2_15"];
          k1.f2_14 = (string)rs["ct2_f2_14"];
          k1.f2_23 = (string)rs["ct2_f2_23"];
          k1.f2_27 = (string)rs["ct2_f2_27"];
          k1.f2_29 = (string)rs["ct2_f2_29"];
          k1.f2_30 = (string)rs["ct2_f2_30"];
          k1.f2_31 = (string)rs["ct2_f2_31"];
          k1.f2_2 = (string)rs["ct2_f2_2"];
          k1.f2_3 = (string)rs["ct2_f2_3"];
          k1.f1_51 = (string)rs["ct2_f1_51"];
          k1.f1_52 = (string)rs["ct2_f1_52"];
          k1.c1_1 = (bool)rs["ct2_c1_1"];
          k1.c1_2 = (bool)rs["ct2_c1_2"];
          k1.c1_3 = (bool)rs["ct2_c1_3"];
          k1.c1_4 = (bool)rs["ct2_c1_4"];
          k1.c1_5 = (bool)rs["ct2_c1_5"];
          k1.c1_7 = (bool)rs["ct2_c1_7"];
          k1.c1_8 = (bool)rs["ct2_c1_8"];
          // The IRS center text is copied alongside the form fields, so the caller gets it from
          // the same object.
          k1.IRSCenter = (string) rs["ct2_irs_center"];
        }
      }
      return k1;
    }

    //=== 1065 Form: ===
    public C1065 get1065() {
      IDbCommand cmd = club.DB.Cmd(
        "select *" +
        "  from " + club.DB.Prefix + "ICA_TAX09_1065" +
        "  where ct1_club = " +
        "      @club");
      club.DB.Param(cmd, "@club", club.ID);

      C1065 c1065 = new C1065();
      using (IDataReader rs = cmd.ExecuteReader()) {
        // A missing main row leaves the form fields at their defaults but still continues on to
        // load the attachments.
        if (rs.Read()) {
          c1065.f1_4 = (string)rs["ct1_f1_4"];
          c1065.f1_5 = (string)rs["ct1_f1_5"];
          c1065.f1_7 = (string)rs["ct1_f1_7"];
          c1065.f1_58 = (string)rs["ct1_f1_58"];
          c1065.f1_9 = (string)rs["ct1_f1_9"];
          c1065.f1_10 = (string)rs["ct1_f1_10"];
          c1065.f1_15 = (string)rs["ct1_f1_15"];
          c1065.c1_1 = (bool)rs["ct1_c1_1"];
          c1065.c1_3 = (bool)rs["ct1_c1_3"];
          c1065.c1_7 = (bool)rs["ct1_c1_7"];
          c1065.c1_2 = (bool)rs["ct1_c1_2"];
          c1065.c1_4 = (bool)rs["ct1_c1_4"];
          c1065.f2_201 = (string)rs["ct1_f2_201"];
          c1065.f2_202 = (string)rs["ct1_f2_202"];
          c1065.f2_18 = (string)rs["ct1_f2_18"];
          c1065.f2_101 = (string)rs["ct1_f2_101"];
          c1065.f2_102 = (string)rs["ct1_f2_102"];
          c1065.f2_103 = (string)rs["ct1_f2_103"];
          c1065.f2_104 = (string)rs["ct1_f2_104"];
          c1065.f2_19 = (string)rs["ct1_f2_19"];
          c1065.f2_20 = (string)rs["ct1_f2_20"];
          c1065.f2_21 = (string)rs["ct1_f2_21"];
          c1065.f2_22 = (string)rs["ct1_f2_22"];
          c1065.c2_10 = (bool)rs["ct1_c2_10"];
          c1065.c2_11 = (bool)rs["ct1_c2_11"];
          c1065.c2_12 = (bool)rs["ct1_c2_12"];
          c1065.c2_13 = (bool)rs["ct1_c2_13"];
          c1065.c2_14 = (bool)rs["ct1_c2_14"];
          c1065.c2_15 = (bool)rs["ct1_c2_15"];
          c1065.c2_16 = (bool)rs["ct1_c2_16"];
          c1065.c2_17 = (bool)rs["ct1_c2_17"];
          c1065.c2_18 = (bool)rs["ct1_c2_18"];
          c1065.c2_19 = (bool)rs["ct1_c2_19"];
          c1065.c2_20 = (bool)rs["ct1_c2_20"];
          c1065.c2_21 = (bool)rs["ct1_c2_21"];
          c1065.c2_22 = (bool)rs["ct1_c2_22"];
          c1065.c2_23 = (bool)rs["ct1_c2_23"];
          c1065.c2_24 = (bool)rs["ct1_c2_24"];
          c1065.c2_25 = (bool)rs["ct1_c2_25"];
          c1065.c2_26 = (bool)rs["ct1_c2_26"];
          c1065.c2_27 = (bool)rs["ct1_c2_27"];
          c1065.c2_28 = (bool)rs["ct1_c2_28"];
          c1065.c2_29 = (bool)rs["ct1_c2_29"];
          c1065.c2_30 = (bool)rs["ct1_c2_30"];
          c1065.c2_31 = (bool)rs["ct1_c2_31"];
          c1065.c2_32 = (bool)rs["ct1_c2_32"];
          c1065.c2_33 = (bool)rs["ct1_c2_33"];
          c1065.c2_34 = (bool)rs["ct1_c2_34"];
          c1065.c2_35 = (bool)rs["ct1_c2_35"];
          c1065.f3_201 = (string)rs["ct1_f3_201"];
          c1065.f3_202 = (string)rs["ct1_f3_202"];
          c1065.f3_11 = (string)rs["ct1_f3_11"];
          c1065.f3_12 = (string)rs["ct1_f3_12"];
          c1065.f3_13 = (string)rs["ct1_f3_13"];
          c1065.f3_14 = (string)rs["ct1_f3_14"];
          c1065.f3_17 = (string)rs["ct1_f3_17"];
          c1065.f3_18 = (string)rs["ct1_f3_18"];
          c1065.f3_19 = (string)rs["ct1_f3_19"];
          c1065.f3_20 = (string)rs["ct1_f3_20"];
          c1065.f3_102 = (string)rs["ct1_f3_102"];
          c1065.f3_107 = (string)rs["ct1_f3_107"];
          c1065.f3_101 = (string)rs["ct1_f3_101"];
          c1065.f3_21 = (string)rs["ct1_f3_21"];
          c1065.f3_22 = (string)rs["ct1_f3_22"];
          c1065.f3_29 = (string)rs["ct1_f3_29"];
          c1065.f3_30 = (string)rs["ct1_f3_30"];
          c1065.f3_33 = (string)rs["ct1_f3_33"];
          c1065.f3_34 = (string)rs["ct1_f3_34"];
          c1065.f3_103 = (string)rs["ct1_f3_103"];
          c1065.f3_104 = (string)rs["ct1_f3_104"];
          c1065.f3_91 = (string)rs["ct1_f3_91"];
          c1065.f3_92 = (string)rs["ct1_f3_92"];
          c1065.f3_95 = (string)rs["ct1_f3_95"];
          c1065.f3_96 = (string)rs["ct1_f3_96"];
          c1065.f3_97 = (string)rs["ct1_f3_97"];
          c1065.f3_98 = (string)rs["ct1_f3_98"];
          c1065.f3_99 = (string)rs["ct1_f3_99"];
          c1065.f3_100 = (string)rs["ct1_f3_100"];
          c1065.f3_85 = (string)rs["ct1_f3_85"];
          c1065.f3_86 = (string)rs["ct1_f3_86"];
          c1065.f3_55 = (string)rs["ct1_f3_55"];
          c1065.f3_56 = (string)rs["ct1_f3_56"];
          c1065.f3_57 = (string)rs["ct1_f3_57"];
          c1065.f3_58 = (string)rs["ct1_f3_58"];
          c1065.f4_201 = (string)rs["ct1_f4_201"];
          c1065.f4_202 = (string)rs["ct1_f4_202"];
          c1065.f4_1 = (string)rs["ct1_f4_1"];
          c1065.f4_2 = (string)rs["ct1_f4_2"];
          c1065.f4_4 = (string)rs["ct1_f4_4"];
          c1065.f4_10 = (string)rs["ct1_f4_10"];
        }
      }
      // Runs after the reader is closed, so it applies whether or not a main row was found. Each
      // of the four attachment sections gets the same caption: field f4_201, a comma and a space,
      // then f4_202.
      c1065.i10.clubName = c1065.i22.clubName = c1065.i23.clubName = c1065.i4f.clubName = c1065.f4_201 + ", " + c1065.f4_202;

      // Ordering by line number keeps records in stored order within each attachment section they
      // are routed to.
      cmd = club.DB.Cmd(
        "select *" +
        "  from " + club.DB.Prefix + "ICA_TAX09_1065_ATT1" +
        "  where ct5_club = " +
        "      @club " +
        "  order by ct5_line ");
      club.DB.Param(cmd, "@club", club.ID);

      using (IDataReader rs = cmd.ExecuteReader()) {
        while (rs.Read()) {
          // The type byte selects the target section: 0 goes to i4f, 1 to i10 and 2 to i22. Any
          // other value is ignored.
          byte type = (byte)rs["ct5_type"];
          if (type == 0) {
            c1065.i4f.addRecord((string)rs["ct5_a"],
                                (string)rs["ct5_b"],
                                (string)rs["ct5_c"]);
          } else if (type == 1) {
            c1065.i10.addRecord((string)rs["ct5_a"],
                                (string)rs["ct5_b"],
                                (string)rs["ct5_c"]);
          } else if (type == 2) {
            c1065.i22.addRecord((string)rs["ct5_a"],
                                (string)rs["ct5_b"],
                                (string)rs["ct5_c"]);
          }
        }
      }

      // Every row of this second attachment table goes into i23, which takes six text columns
      // instead of three.
      cmd = club.DB.Cmd(
        "select *" +
        "  from " + club.DB.Prefix + "ICA_TAX09_1065_ATT2" +
        "  where ct6_club = " +
        "      @club " +
        "  order by ct6_line ");
      club.DB.Param(cmd, "@club", club.ID);

      using (IDataReader rs = cmd.ExecuteReader()) {
        while (rs.Read()) {
          c1065.i23.addRecord((string)rs["ct6_a"],
                              (string)rs["ct6_b"],
                              (string)rs["ct6_c"],
                              (string)rs["ct6_d"],
                              (string)rs["ct6_e"],
                              (string)rs["ct6_f"]);
        }
      }

      return c1065;
    }

    /// <summary>
    /// Loads the capital gains schedule. The single header row is read first, then detail rows are
    /// split into short-term and long-term lists.
    /// </summary>
    public CSchedD getSchedD() {
      IDbCommand cmd = club.DB.Cmd(
        "select *" +
        "  from " + club.DB.Prefix + "ICA_TAX09_SCHED_D" +
        "  where ct3_club = " +
        "      @club");
      club.DB.Param(cmd, "@club", club.ID);

      CSchedD k = new CSchedD();
      using (IDataReader rs = cmd.ExecuteReader()) {
        // With no header row, the name, TIN parts and totals keep their defaults and club_name_ein
        // is never built.
        if (rs.Read()) {
          k.club_name = (string)rs["ct3_club_name"];
          k.tin0 = (string)rs["ct3_tin0"];
          k.tin1 = (string)rs["ct3_tin1"];
          // Combined caption: the club name, a comma and a space, then the two TIN parts joined
          // with a hyphen.
          k.club_name_ein = k.club_name + ", " + k.tin0 + "-" + k.tin1;
          k.stcg_all = (string)rs["ct3_stcg_all"];
          k.ltcg_all = (string)rs["ct3_ltcg_all"];
          k.gain_dis = (string)rs["ct3_gain_dis"];
        }
      }

      cmd = club.DB.Cmd(
        "select *" +
        "  from " + club.DB.Prefix + "ICA_TAX09_SCHED_D_ATT" +
        "  where ct4_club = " +
        "      @club" +
        "  order by ct4_line");
      club.DB.Param(cmd, "@club", club.ID);

      using (IDataReader rs = cmd.ExecuteReader()) {
        while (rs.Read()) {
          // Detail rows are matched against the TAccount distribution constants. Rows of any other
          // type are skipped, and line order is preserved within each list.
          byte type = (byte)rs["ct4_type"];
          if (type == TAccount.DIST_US_STCG) {
            k.addStcgRecord((string)rs["ct4_a"],
                          (string)rs["ct4_b"],
                          (string)rs["ct4_c"],
                          (string)rs["ct4_d"],
                          (string)rs["ct4_e"],
                          (string)rs["ct4_f"]);
          } else if (type == TAccount.DIST_US_LTCG) {
            k.addLtcgRecord((string)rs["ct4_a"],
                          (string)rs["ct4_b"],
                          (string)rs["ct4_c"],
                          (string)rs["ct4_d"],
                          (string)rs["ct4_e"],
                          (string)rs["ct4_f"]);
          }
        }
      }

      return k;
    }

    /// <summary>
    /// Returns the members that have a stored K1 row, in the order the reader yields them. The
    /// result is not sorted, unlike MembersWithAllocation.
    /// </summary>
    public ArrayList MembersWithK1s() {
      IDbCommand cmd = club.DB.Cmd(
        "select ct2_member" +
        "  from " + club.DB.Prefix + "ICA_TAX09_K1" +
        "  where ct2_club = " +
        "      @club");
      club.DB.Param(cmd, "@club", club.ID);

      ArrayList all_members = club.loadAllMembers();
      ArrayList al = new ArrayList();
      using (IDataReader rs = cmd.ExecuteReader()) {
        while (rs.Read()) {
          int member_id = (int)rs["ct2_member"];
          foreach (Member m in all_members) {
            // K1 rows whose member ID is not among the loaded members add nothing.
            if (m.ID == member_id) {
              al.Add(m);
              break;
            }
          }
        }
      }
      return al;
    }


    /// <summary>
    /// Lists a member's withdrawal transactions in the report year. Joining the unit ledger on
    /// club, transaction ID and date limits results to transactions with a ledger line for this
    /// member.
    /// </summary>
    public ArrayList MemberWithdrawals(int MemberID) {
      IDbCommand cmd = club.DB.Cmd(
        "select ctx_id, ctx_date" +
        "  from " + club.DB.Prefix + "ICA_TRANSACTION T" +
        "  inner join " + club.DB.Prefix + "ICA_UNIT_LEDGER UL" +
        "    on T.ctx_club = UL.cul_club and T.ctx_id=UL.cul_transaction and T.ctx_date=UL.cul_date" +
        "  where ctx_club = " +
        "      @club and " +
        "        ctx_date>=@start_date and " +
        "        ctx_date<=@end_date and " +
        "        ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_VALUE + ") and " +
        "        cul_member = " +
        "      @member");
      club.DB.Param(cmd, "@club", club.ID);
      club.DB.Param(cmd, "@member", MemberID);
      // This range is recomputed from the flag instead of using StartDate/EndDate, and both ends
      // are inclusive. With the flag false it runs from the first to the last day of the base
      // year; with it true, of the following year.
      club.DB.Param(cmd, "@start_date", new DateTime(2009 + (calculateNextYearShortReturn ? 1 : 0), 1, 1));
      club.DB.Param(cmd, "@end_date", new DateTime(2009 + (calculateNextYearShortReturn ? 1 : 0), 12, 31));
      ArrayList al = new ArrayList();
      using (IDataReader rs = cmd.ExecuteReader()) {
        while (rs.Read()) {
          int Transaction = (int)rs["ctx_id"];
          DateTime Date = (DateTime)rs["ctx_date"];
          // Only the transaction ID and date are filled in. The caller must look up any amounts
          // separately.
          CWithdrawal w = new CWithdrawal();
          w.Date = Date;
          w.Transaction = Transaction;
          al.Add(w);
        }
      }
      return al;
    }
    /// <summary>
    /// Covers all of the club's withdrawals regardless of the report year, taking the newest by
    /// date.
    /// </summary>
    public String LastWithdrawal() {
      IDbCommand cmd = club.DB.Cmd(
        "select top 1 ctx_date" +
        "  from " + club.DB.Prefix + "ICA_TRANSACTION T" +
        "  where ctx_club = " +
        "  @club and " +
        "         ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_VALUE + ") order by ctx_date desc");
      club.DB.Param(cmd, "@club", club.ID);
      using (IDataReader rs = cmd.ExecuteReader()) {
        if (rs.Read()) {
          DateTime Date = (DateTime)rs["ctx_date"];
          // The date is formatted with the current culture's short date pattern, so the text
          // depends on the machine's settings.
          return Date.ToShortDateString();
        }
      }
      // An empty string means the club has no withdrawal transaction at all.
      return "";
    }

    /// <summary>
    /// Returns true as soon as the club has any row in the same main form table that get1065 reads,
    /// without looking at its contents.
    /// </summary>
    public bool AlreadyGenerated() {
      IDbCommand cmd = club.DB.Cmd(
        "select *" +
        "  from " + club.DB.Prefix + "ICA_TAX09_1065" +
        "  where ct1_club = " +
        "      @club");
      club.DB.Param(cmd, "@club", club.ID);

      using (IDataReader rs = cmd.ExecuteReader()) {
        if (rs.Read()) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Report window read by MembersWithAllocation. These initial values match what the
    /// CalculateNextYearShortReturn setter produces for false.
    /// </summary>
    DateTime StartDate = new DateTime(2009, 1, 1);
    DateTime EndDate = new DateTime(2010, 1, 1);

    ArrayList Allocations = new ArrayList();
    Hashtable Members = new Hashtable();

    double cashDist = 0;
    double TotalAssets = 0;
    double TotalCashWithdrawn = 0;
    double TotalStockWithdrawn = 0;
    double TotalForTax = 0;
    double TotalCashContributions = 0;
    double totalStartUnits = 0;
    double totalEndUnits = 0;
    double totalStartUnitsPlusAnnounced = 0;
    double totalEndUnitsPlusAnnounced = 0;
    double totalDistributed = 0;
  }
}
