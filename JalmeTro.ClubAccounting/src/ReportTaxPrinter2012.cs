/*
 * Reads a club's stored 1065, K-1 and Schedule D form values and their attachment rows from tables
 * keyed by club, and lists the members that had allocations, K-1s or withdrawals. The reporting
 * window lives in StartDate and EndDate, and CalculateNextYearShortReturn moves it one year
 * forward. MembersWithAllocation reads that window, while MemberWithdrawals builds its own date
 * bounds from the same flag. Each get method creates a new form object and fills it only if a row
 * exists for the club, so a club without stored data gets an unfilled object back.
 */
namespace JalmeTro.ClubAccounting {
using System;
using System.Data;
using System.Collections;

public partial class ReportTaxPrinter2012:Report {

  /// <summary>
  /// Backing field for CalculateNextYearShortReturn. MemberWithdrawals also reads it directly, so
  /// it affects that query even though it never touches StartDate or EndDate.
  /// </summary>
  private bool calculateNextYearShortReturn;

  private double cashDist;
  private double TotalAssets;
  private double TotalCashWithdrawn;
  private double TotalStockWithdrawn;
  private double TotalForTax;
  private double TotalCashContributions;
  private double totalStartUnits;
  private double totalEndUnits;
  private double totalStartUnitsPlusAnnounced;
  private double totalEndUnitsPlusAnnounced;
  private double totalDistributed;

  /// <summary>
  /// Goes through the property rather than the field so that the setter also moves StartDate and
  /// EndDate. Setting only the field would leave the window at its 2012 initial values.
  /// </summary>
  public ReportTaxPrinter2012(Club club, bool calculateNextYearShortReturn):base(club) {
    this.club = club;
    this.CalculateNextYearShortReturn = calculateNextYearShortReturn;
  }

  /// <summary>
  /// Keeps the field initializer window of 2012-01-01 to 2013-01-01, the same as passing false to
  /// the other constructor.
  /// </summary>
  public ReportTaxPrinter2012(Club club):base(club) {
    this.club = club;
  }

  /*When set, the reporting period is moved to the year following the return year.*/
  public bool CalculateNextYearShortReturn {
    get { return calculateNextYearShortReturn; }
    set {
      calculateNextYearShortReturn = value;
      // With the flag true the window becomes 2013-01-01 to 2014-01-01; with it false it becomes
      // 2012-01-01 to 2013-01-01. EndDate is always the first day of the year after the start
      // year, so the queries that use it must handle that day through their comparison operators.
      StartDate= new DateTime(2012 + (calculateNextYearShortReturn ? 1 : 0), 1, 1);
      EndDate = new DateTime(2012 + (calculateNextYearShortReturn ? 2 : 1), 1, 1);

    }
  }

  /// <summary>
  /// Field initializers run before any constructor body, so the property setter called by the
  /// flagged constructor overwrites these values.
  /// </summary>
  private DateTime StartDate = new DateTime(2012, 1, 1);
  private DateTime EndDate = new DateTime(2013, 1, 1);

  /*This method returns all the members to which an allocation (Distribution to member) was issued during the reporting period, and
  for which no SSN is available.*/
  public ArrayList MembersWithoutSSN() {
    return MembersWithAllocation(true, false);
  }

  /*This method returns all the members to which an allocation (Distribution to member) was issued during the reporting period.*/
  public ArrayList MembersWithAllocation() {
    return MembersWithAllocation(false, false);
  }

  /*This method returns all the members to which an allocation (Distribution to member) was issued during the reporting period.  If
  no_ssn_only is set to true, the members shoud not have a valid SSN attached.  If countZeroAllocations is set to true,
  the zero-value allocations are counted.*/
  public ArrayList MembersWithAllocation(bool no_ssn_only, bool countZeroAllocations) {
    ArrayList members=new ArrayList();
    ArrayList mbrs=club.loadAllMembers();

    // Start is compared with > and end with <=. For the 2012 window, an allocation dated
    // 2012-01-01 is left out and one dated 2013-01-01 is counted. When countZeroAllocations is
    // false, rows with type 0 or amount 0 are filtered out. distinct yields each member id once.
    IDbCommand cmd = club.DB.Cmd("select distinct cdm_member "+
                                  " from "+club.DB.Prefix+"ica_distribution_to_member where cdm_club=@club and "+
                                  "       cdm_date>@start_date and "+
                                  "       cdm_date<=@end_date "+
         (countZeroAllocations?"":" and cdm_type <> 0 and cdm_amount <> 0 "));

    club.DB.Param(cmd, "@club", club.ID);
    club.DB.Param(cmd, "@start_date", StartDate);
    club.DB.Param(cmd, "@end_date", EndDate);
    using (IDataReader dr=cmd.ExecuteReader()) {
      while (dr.Read()) {
        // Each id is matched to the member list by a linear scan. An id with no loaded member is
        // dropped without notice.
        int mID=(int)dr["cdm_member"];
        foreach (Member m in mbrs) {
          if (m.ID==mID) {
            // With no_ssn_only false every matched member is added. With it true, only members
            // whose SSN equals the empty string are added; a null SSN does not match.
            if (no_ssn_only? m.SSN=="":true) {
              members.Add(m);
              // Member ids are unique in the list, so the scan stops at the first match.
              break;
            }
          }
        }
      }
    }
    // The ordering comes from the comparison implemented by Member, which ArrayList.Sort needs.
    members.Sort();
    return members;
  }

  //General utility parameters
  private ArrayList Allocations=new ArrayList();
  private Hashtable Members=new Hashtable();


  //*******************************************************

  /*Loads the stored K-1 form data of the given member.*/
  public C1065K1 get1065K1(int MemberID) {
    // Looks up the one K-1 row for this club and member; there is no tax-year filter. If no row
    // exists, k1 is returned with its fields as the constructor left them.
    IDbCommand cmd = club.DB.Cmd("select * "+
                                 "  from "+club.DB.Prefix+"ICA_TAX12_K1 "+
                                 "  where ct2_club = "+
                                 "     @club and ct2_member=@member");
    club.DB.Param(cmd, "@club", club.ID);
    club.DB.Param(cmd, "@member", MemberID);
    C1065K1 k1=new C1065K1();
    using (IDataReader dr=cmd.ExecuteReader()) {
      if (dr.Read()) {
        // Each value is cast directly, so a NULL column (DBNull) throws InvalidCastException.
        // Every text column must hold a string, even an empty one.
        k1.f1_4=(string)dr["ct2_f1_4"];
        k1.f1_5=(string)dr["ct2_f1_5"];
        k1.f1_6=(string)dr["ct2_f1_6"];
        k1.f1_7=(string)dr["ct2_f1_7"];
        k1.f1_8=(string)dr["ct2_f1_8"];
        k1.f1_9=(string)dr["ct2_f1_9"];
        k1.f1_10=(string)dr["ct2_f1_10"];
        k1.f1_11=(string)dr["ct2_f1_11"];
        k1.f1_12=(string)dr["ct2_f1_12"];
        k1.f1_13=(string)dr["ct2_f1_13"];
        k1.f1_14=(string)dr["ct2_f1_14"];
        k1.f1_15=(string)dr["ct2_f1_15"];
        k1.f1_16=(string)dr["ct2_f1_16"];
        k1.f1_17=(string)dr["ct2_f1_17"];
        k1.f1_18=(string)dr["ct2_f1_18"];
        k1.f1_33=(string)dr["ct2_f1_33"];
        k1.f1_34=(string)dr["ct2_f1_34"];
        k1.f1_48=(string)dr["ct2_f1_48"];
        k1.f1_36=(string)dr["ct2_f1_36"];
        k1.f1_38=(string)dr["ct2_f1_38"];
        k1.f1_39=(string)dr["ct2_f1_39"];
        k1.f1_43=(string)dr["ct2_f1_43"];
        k1.f1_45=(string)dr["ct2_f1_45"];
        k1.f2_15=(string)dr["ct2_f2_15"];
        k1.f2_14=(string)dr["ct2_f2_14"];
        k1.f2_23=(string)dr["ct2_f2_23"];
        k1.f2_27=(string)dr["ct2_f2_27"];
        k1.f2_29=(string)dr["ct2_f2_29"];
        k1.f2_30=(string)dr["ct2_f2_30"];
        k1.f2_31=(string)dr["ct2_f2_31"];
        k1.f2_2=(string)dr["ct2_f2_2"];
        k1.f2_3=(string)dr["ct2_f2_3"];
        k1.f1_51=(string)dr["ct2_f1_51"];
        k1.f1_52=(string)dr["ct2_f1_52"];
        // The checkbox columns must come back as booleans for these casts to succeed.
        k1.c1_1=(bool)dr["ct2_c1_1"];
        k1.c1_2=(bool)dr["ct2_c1_2"];
        k1.c1_3=(bool)dr["ct2_c1_3"];
        k1.c1_4=(bool)dr["ct2_c1_4"];
        k1.c1_5=(bool)dr["ct2_c1_5"];
        k1.c1_7=(bool)dr["ct2_c1_7"];
        k1.c1_8=(bool)dr["ct2_c1_8"];
        k1.IRSCenter=(string)dr["ct2_irs_center"];
      }
    }
    return k1;
  }

  /*Loads the stored 1065 form data of the club, together with its attachments.*/
  public C1065 get1065() {
    // Reads the single 1065 row for the club. As with get1065K1, a missing row leaves the form
    // unfilled, but the attachment queries below still run.
    IDbCommand cmd = club.DB.Cmd("select * "+
                                 "  from "+club.DB.Prefix+"ICA_TAX12_1065 "+
                                 "  where ct1_club = "+
                                 "     @club");
    club.DB.Param(cmd, "@club", club.ID);
    C1065 form=new C1065();
    using (IDataReader dr=cmd.ExecuteReader()) {
      if (dr.Read()) {
        //Page 1
        form.f1_4=(string)dr["ct1_f1_4"];
        form.f1_5=(string)dr["ct1_f1_5"];
        form.f1_7=(string)dr["ct1_f1_7"];
        form.f1_58=(string)dr["ct1_f1_58"];
        form.f1_9=(string)dr["ct1_f1_9"];
        form.f1_10=(string)dr["ct1_f1_10"];
        form.f1_15=(string)dr["ct1_f1_15"];
        form.c1_1=(bool)dr["ct1_c1_1"];
        form.c1_3=(bool)dr["ct1_c1_3"];
        form.c1_7=(bool)dr["ct1_c1_7"];
        form.c1_2=(bool)dr["ct1_c1_2"];
        form.c1_4=(bool)dr["ct1_c1_4"];
        //Page 2
        form.f2_201=(string)dr["ct1_f2_201"];
        form.f2_202=(string)dr["ct1_f2_202"];
        form.f2_18=(string)dr["ct1_f2_18"];
        form.f2_101=(string)dr["ct1_f2_101"];
        form.f2_102=(string)dr["ct1_f2_102"];
        form.f2_103=(string)dr["ct1_f2_103"];
        form.f2_104=(string)dr["ct1_f2_104"];
        form.f2_19=(string)dr["ct1_f2_19"];
        form.f2_20=(string)dr["ct1_f2_20"];
        form.f2_21=(string)dr["ct1_f2_21"];
        form.f2_22=(string)dr["ct1_f2_22"];
        form.c2_10=(bool)dr["ct1_c2_10"];
        form.c2_11=(bool)dr["ct1_c2_11"];
        form.c2_12=(bool)dr["ct1_c2_12"];
        form.c2_13=(bool)dr["ct1_c2_13"];
        form.c2_14=(bool)dr["ct1_c2_14"];
        form.c2_15=(bool)dr["ct1_c2_15"];
        form.c2_16=(bool)dr["ct1_c2_16"];
        form.c2_17=(bool)dr["ct1_c2_17"];
        form.c2_18=(bool)dr["ct1_c2_18"];
        form.c2_19=(bool)dr["ct1_c2_19"];
        form.c2_20=(bool)dr["ct1_c2_20"];
        form.c2_21=(bool)dr["ct1_c2_21"];
        form.c2_22=(bool)dr["ct1_c2_22"];
        form.c2_23=(bool)dr["ct1_c2_23"];
        form.c2_24=(bool)dr["ct1_c2_24"];
        form.c2_25=(bool)dr["ct1_c2_25"];
        form.c2_26=(bool)dr["ct1_c2_26"];
        form.c2_27=(bool)dr["ct1_c2_27"];
        form.c2_28=(bool)dr["ct1_c2_28"];
        form.c2_29=(bool)dr["ct1_c2_29"];
        form.c2_30=(bool)dr["ct1_c2_30"];
        form.c2_31=(bool)dr["ct1_c2_31"];
        form.c2_32=(bool)dr["ct1_c2_32"];
        form.c2_33=(bool)dr["ct1_c2_33"];
        form.c2_34=(bool)dr["ct1_c2_34"];
        form.c2_35=(bool)dr["ct1_c2_35"];
        //Page 3
        form.f3_201=(string)dr["ct1_f3_201"];
        form.f3_202=(string)dr["ct1_f3_202"];
        form.f3_11=(string)dr["ct1_f3_11"];
        form.f3_12=(string)dr["ct1_f3_12"];
        form.f3_13=(string)dr["ct1_f3_13"];
        form.f3_14=(string)dr["ct1_f3_14"];
        form.f3_17=(string)dr["ct1_f3_17"];
        form.f3_18=(string)dr["ct1_f3_18"];
        form.f3_19=(string)dr["ct1_f3_19"];
        form.f3_20=(string)dr["ct1_f3_20"];
        form.f3_102=(string)dr["ct1_f3_102"];
        form.f3_107=(string)dr["ct1_f3_107"];
        form.f3_101=(string)dr["ct1_f3_101"];
        form.f3_21=(string)dr["ct1_f3_21"];
        form.f3_22=(string)dr["ct1_f3_22"];
        form.f3_29=(string)dr["ct1_f3_29"];
        form.f3_30=(string)dr["ct1_f3_30"];
        form.f3_33=(string)dr["ct1_f3_33"];
        form.f3_34=(string)dr["ct1_f3_34"];
        form.f3_103=(string)dr["ct1_f3_103"];
        form.f3_104=(string)dr["ct1_f3_104"];
        form.f3_91=(string)dr["ct1_f3_91"];
        form.f3_92=(string)dr["ct1_f3_92"];
        form.f3_95=(string)dr["ct1_f3_95"];
        form.f3_96=(string)dr["ct1_f3_96"];
        form.f3_97=(string)dr["ct1_f3_97"];
        form.f3_98=(string)dr["ct1_f3_98"];
        form.f3_99=(string)dr["ct1_f3_99"];
        form.f3_100=(string)dr["ct1_f3_100"];
        form.f3_85=(string)dr["ct1_f3_85"];
        form.f3_86=(string)dr["ct1_f3_86"];
        form.f3_55=(string)dr["ct1_f3_55"];
        form.f3_56=(string)dr["ct1_f3_56"];
        form.f3_57=(string)dr["ct1_f3_57"];
        form.f3_58=(string)dr["ct1_f3_58"];
        //Page 4
        form.f4_201=(string)dr["ct1_f4_201"];
        form.f4_202=(string)dr["ct1_f4_202"];
        form.f4_1=(string)dr["ct1_f4_1"];
        form.f4_2=(string)dr["ct1_f4_2"];
        form.f4_4=(string)dr["ct1_f4_4"];
        form.f4_10=(string)dr["ct1_f4_10"];
      }
    }

    //Attachments
    form.i10.clubName=form.i22.clubName=form.i23.clubName=form.i4f.clubName=form.f4_201+", "+form.f4_202;

    // Before this query, the clubName of all four attachments is set from f4_201 and f4_202 joined
    // with a comma. Without a 1065 row, that gives whatever those fields hold by default plus ",
    // ". Rows come in line order and are routed by type: 0 goes to i4f, 1 to i10 and 2 to i22. Any
    // other type is skipped.
    cmd = club.DB.Cmd("select * "+
                      "  from "+club.DB.Prefix+"ICA_TAX12_1065_ATT1 "+
                      "  where ct5_club = "+
                      "     @club"+
                      "  order by ct5_line ");
    club.DB.Param(cmd, "@club", club.ID);
    using (IDataReader dr=cmd.ExecuteReader()) {
      while (dr.Read()) {
        // The unboxing cast requires ct5_type to be read as a byte; a wider integer column would
        // throw.
        byte aT=(byte)dr["ct5_type"];
        if (aT==0) {
          form.i4f.addRecord((string)dr["ct5_a"],(string)dr["ct5_b"],(string)dr["ct5_c"]);
        } else if (aT==1) {
          form.i10.addRecord((string)dr["ct5_a"],(string)dr["ct5_b"],(string)dr["ct5_c"]);
        } else if (aT==2) {
          form.i22.addRecord((string)dr["ct5_a"],(string)dr["ct5_b"],(string)dr["ct5_c"]);
        }
      }
    }

    // Every second-attachment row carries six text columns and goes into i23 in line order, with
    // no type routing.
    cmd = club.DB.Cmd("select * "+
                      "  from "+club.DB.Prefix+"ICA_TAX12_1065_ATT2 "+
                      "  where ct6_club = "+
                      "     @club"+
                      "  order by ct6_line ");
    club.DB.Param(cmd, "@club", club.ID);
    using (IDataReader dr=cmd.ExecuteReader()) {
      while (dr.Read()) {
        form.i23.addRecord((string)dr["ct6_a"],(string)dr["ct6_b"],(string)dr["ct6_c"],
                           (string)dr["ct6_d"],(string)dr["ct6_e"],(string)dr["ct6_f"]);
      }
    }

    return form;
  }

  /// <summary>
  /// Fills the Schedule D summary from its single row, then adds short- and long-term records from
  /// the attachment table.
  /// </summary>
  public CSchedD getSchedD() {
    CSchedD CSD=new CSchedD();

    IDbCommand cmd = club.DB.Cmd("select *  "+
                                 "  from "+club.DB.Prefix+"ICA_TAX12_SCHED_D "+
                                 "  where ct3_club = "+
                                 "     @club");
    club.DB.Param(cmd, "@club", club.ID);
    using (IDataReader dr=cmd.ExecuteReader()) {
      if (dr.Read()) {
        CSD.club_name=(string)dr["ct3_club_name"];
        CSD.tin0=(string)dr["ct3_tin0"];
        CSD.tin1=(string)dr["ct3_tin1"];
        // The combined heading is built only when the row exists; for example, name "A", tin0 "12"
        // and tin1 "345" give "A, 12-345".
        CSD.club_name_ein=CSD.club_name+", "+CSD.tin0+"-"+CSD.tin1;
        CSD.stcg_all=(string)dr["ct3_stcg_all"];
        CSD.ltcg_all=(string)dr["ct3_ltcg_all"];
        CSD.gain_dis=(string)dr["ct3_gain_dis"];
      }
    }

    // Rows are matched against TAccount.DIST_US_STCG and DIST_US_LTCG; any other type is ignored.
    // Each record is passed an empty string and 0 as its first two arguments, ahead of the stored
    // text columns.
    cmd = club.DB.Cmd("select *  "+
                                 "  from "+club.DB.Prefix+"ICA_TAX12_SCHED_D_ATT "+
                                 "  where ct4_club = "+
                                 "     @club"+
                                 "  order by ct4_line");
    club.DB.Param(cmd, "@club", club.ID);
    using (IDataReader dr=cmd.ExecuteReader()) {
      while (dr.Read()) {
        byte dT=(byte)dr["ct4_type"];
        if (dT==TAccount.DIST_US_STCG) {
            CSD.addStcgRecord("",0,(string)dr["ct4_status"],(string)dr["ct4_adjustment"],
                            (string)dr["ct4_a"],(string)dr["ct4_b"],(string)dr["ct4_c"],(string)dr["ct4_d"],(string)dr["ct4_e"],(string)dr["ct4_f"]);
        } else if (dT==TAccount.DIST_US_LTCG) {
            CSD.addLtcgRecord("",0,(string)dr["ct4_status"],(string)dr["ct4_adjustment"],
                           (string)dr["ct4_a"],(string)dr["ct4_b"],(string)dr["ct4_c"],(string)dr["ct4_d"],(string)dr["ct4_e"],(string)dr["ct4_f"]);
        }
      }
    }

    return CSD;
  }
  //*******************************************************


  public ArrayList MembersWithK1s() {
    // Returns every member with a stored K-1 row for the club, with no date filter. The list keeps
    // database read order and is not sorted, unlike MembersWithAllocation.
    IDbCommand cmd = club.DB.Cmd("select ct2_member "+
                                 "  from "+club.DB.Prefix+"ICA_TAX12_K1 "+
                                 "  where ct2_club = "+
                                 "     @club");
    club.DB.Param(cmd, "@club", club.ID);
    ArrayList mbrs=club.loadAllMembers();
    ArrayList al=new ArrayList();
    using (IDataReader dr=cmd.ExecuteReader()) {
      while (dr.Read()) {
        // A K-1 row whose member is not in the loaded list is skipped.
        int mID=(int)dr["ct2_member"];
        foreach (Member m in mbrs) {
          if (m.ID==mID) {
            al.Add(m);
            break;
          }
        }
      }
    }
    return al;
  }


  /// <summary>
  /// Joins withdrawal transactions to the unit ledger on club, transaction id and date so that only
  /// this member's ledger entries count. There is no distinct, so if the member has several ledger
  /// rows for the same transaction, that transaction appears once per row.
  /// </summary>
  public ArrayList MemberWithdrawals(int MemberID) {
    IDbCommand cmd = club.DB.Cmd("select ctx_id, ctx_date "+
                                 "  from "+club.DB.Prefix+"ICA_TRANSACTION T "+
                                 "  inner join "+club.DB.Prefix+"ICA_UNIT_LEDGER UL "+
                                 "    on T.ctx_club = UL.cul_club and T.ctx_id=UL.cul_transaction and T.ctx_date=UL.cul_date "+
                                 "  where ctx_club = "+
                                 "     @club and "+
                                 "        ctx_date>=@start_date and "+
                                 "        ctx_date<=@end_date and "+
                                 "        ctx_type in ("+TAccount.WITHDRAWAL+","+TAccount.WITHDRAWAL_VALUE+") and "+
                                 "        cul_member = "+
                                 "     @member");
    club.DB.Param(cmd, "@club", club.ID);
    club.DB.Param(cmd, "@member", MemberID);
    // These bounds are built here from the flag, not taken from StartDate and EndDate. Both ends
    // are inclusive and run from January 1 to December 31 of 2012, or of 2013 when the flag is
    // set.
    club.DB.Param(cmd, "@start_date", new DateTime(2012 + (calculateNextYearShortReturn ? 1 : 0), 1, 1));
    club.DB.Param(cmd, "@end_date", new DateTime(2012 + (calculateNextYearShortReturn ? 1 : 0), 12, 31));

    ArrayList al=new ArrayList();

    using (IDataReader dr=cmd.ExecuteReader()) {
      while (dr.Read()) {
        int trxID=(int)dr["ctx_id"];
        DateTime d=(DateTime)dr["ctx_date"];
        // Each result carries only the transaction id and its date.
        CWithdrawal c=new CWithdrawal();
        c.Date=d;
        c.Transaction=trxID;
        al.Add(c);
      }
    }
    return al;

  }

  /*Returns an empty string if there were no withdrawals, otherwise
  returns the date of the last withdrawal.*/
  public String LastWithdrawal() {
    // "top 1" with "order by ctx_date desc" picks the most recent withdrawal of the club. The
    // reporting window is not applied, so a withdrawal from any year can be returned.
    IDbCommand cmd = club.DB.Cmd("select top 1 ctx_date "+
                                 "  from "+club.DB.Prefix+"ICA_TRANSACTION T "+
                                 "  where ctx_club =  @club and "+
                                 "        ctx_type in ("+TAccount.WITHDRAWAL+","+TAccount.WITHDRAWAL_VALUE+") order by ctx_date desc");
    club.DB.Param(cmd, "@club", club.ID);

    using (IDataReader dr=cmd.ExecuteReader()) {
      if (dr.Read()) {
        DateTime d=(DateTime)dr["ctx_date"];
        // ToShortDateString formats the date using the current culture.
        return d.ToShortDateString();
      }
    }

    return "";
    
  }

  /// <summary>
  /// Returns true once any 1065 row exists for the club. Like get1065, it ignores the year window
  /// and the next-year flag.
  /// </summary>
  public bool AlreadyGenerated() {
    IDbCommand cmd = club.DB.Cmd("select *  "+
                                 "  from "+club.DB.Prefix+"ICA_TAX12_1065 "+
                                 "  where ct1_club = "+
                                 "     @club");
    club.DB.Param(cmd, "@club", club.ID);
    using (IDataReader dr=cmd.ExecuteReader()) {
      if (dr.Read()) {
        return true;
      }
    }
    return false;
  }
}
}
