/*
 * Loads and stores a club's rows in the ICA_TAX09_IN_1065 and ICA_TAX09_IN_K1 tables, and declares
 * the plain data classes that carry tax-form field values between the database and the printer.
 * get65_IN reads the club's 1065 row into a C65IN object. AlreadyGenerated_IN tells whether that
 * row exists. Insert65_IN writes one such row and returns its new identity value. InsertK1_IN
 * writes one member's K-1 row, and MembersWithK1s_IN maps the stored K-1 rows back to Member
 * objects. All database work goes through club.DB: its Prefix is prepended to each table name and
 * its Param binds the named @ parameters, with club.ID scoping every row to the current club.
 */
using System;
using System.Web;
using System.Collections;
using System.Data;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {

  public partial class ReportTaxPrinter2009 : Report {



    
/************************/
/******** 1065 IN ********/
/************************/
    public C65IN get65_IN() {
      // i1065 starts with its default field values, and those defaults are what is returned when
      // the club has no row, so a caller cannot tell a missing row from a stored one without
      // AlreadyGenerated_IN.
      C65IN i1065 = new C65IN();
      // Only the table prefix is concatenated into the SQL text; the club ID is bound as a
      // parameter. The query has no ORDER BY and only one Read is done, so if the club has several
      // rows, whichever comes first is used.
      IDbCommand cmd2 = club.DB.Cmd(
        "select *   from "+club.DB.Prefix+"ICA_TAX09_IN_1065   where tin1_club =      @club");
      club.DB.Param(cmd2, "@club"                          , club.ID);

      // The using block closes the reader on exit, including when a cast below throws midway and
      // leaves i1065 partly filled.
      using(IDataReader read2 = cmd2.ExecuteReader()) {
        if (read2.Read()) {
          // Each field is taken by a direct unboxing cast, so a NULL column (DBNull) or a column
          // whose stored type differs from the cast (string, bool, int) throws
          // InvalidCastException instead of yielding a default.
          i1065.club_name                    = (string)read2["tin1_club_name"];
          i1065.club_ein                     = (string)read2["tin1_club_ein"];
          i1065.club_address                 = (string)read2["tin1_club_address"];
          i1065.club_business_code           = (string)read2["tin1_club_business_code"];
          i1065.club_city                    = (string)read2["tin1_club_city"];
          i1065.club_state                   = (string)read2["tin1_club_state"];
          i1065.club_zip                     = (string)read2["tin1_club_zip"];
          i1065.club_phone                   = (string)read2["tin1_club_phone"];
          i1065.club_county                  = (string)read2["tin1_club_county"];
          i1065.club_founding_state          = (string)read2["tin1_club_founding_state"];
          i1065.club_founding_year           = (string)read2["tin1_club_founding_year"];
          i1065.initial_return_year          = (string)read2["tin1_initial_return_year"] ;
          i1065.year_start_month             = (string)read2["tin1_year_start_month"];
          i1065.year_start_day               = (string)read2["tin1_year_start_day"];
          i1065.year_end_month               = (string)read2["tin1_year_end_month"];
          i1065.year_end_day                 = (string)read2["tin1_year_end_day"];
          i1065.year_end_year                = (string)read2["tin1_year_end_year"];
          i1065.c_llc                        = (bool)read2["tin1_c_llc"];
          i1065.c_amended                    = (bool)read2["tin1_c_amended"];
          i1065.c_final                      = (bool)read2["tin1_c_final"];
          i1065.c_initial                    = (bool)read2["tin1_c_initial"];
          i1065.c_cash                       = (bool)read2["tin1_c_cash"];
          i1065.c_extension                  = (bool)read2["tin1_c_extension"];
          i1065.c_member_of_other            = (bool)read2["tin1_c_member_of_other"];
          // The partner counts must be stored as 32-bit integer columns; a column of any other
          // integer width fails this unboxing cast.
          i1065.num_partners                 = (int)read2["tin1_num_partners"];
          i1065.num_nonres_partners          = (int)read2["tin1_num_nonres_partners"];
          // Money columns come back boxed as decimal, so they are unboxed to decimal first and
          // then converted; casting the boxed value straight to double would throw. For example, a
          // stored 1234.500000 becomes the double 1234.5.
          i1065.line1                        = (double)(decimal)read2["tin1_line1"];
          i1065.line2e                       = (double)(decimal)read2["tin1_line2e"];
          i1065.line2g                       = (double)(decimal)read2["tin1_line2g"];
          i1065.line3                        = (double)(decimal)read2["tin1_line3"];
          i1065.line4                        = (double)(decimal)read2["tin1_line4"];
        }
      }
      // The same object is returned whether or not a row was read.
      return i1065;
    }

    /// <summary>
    /// Runs the same club-scoped query as get65_IN but only tests for a first row: true when at
    /// least one 1065 row exists for club.ID, false when none does.
    /// </summary>
    public bool AlreadyGenerated_IN() {
      IDbCommand cmd2 = club.DB.Cmd(
        "select *   from "+club.DB.Prefix+"ICA_TAX09_IN_1065   where tin1_club =      @club");
      club.DB.Param(cmd2, "@club"                          , club.ID);
      using(IDataReader read2 = cmd2.ExecuteReader()) {
        // Returning from inside the using block still disposes the reader before the value leaves
        // the method.
        if (read2.Read()) return true;
      }
      return false;
    }

    /// <summary>
    /// Holds one member's K-1 field values under the form's own field names. The defaults leave
    /// every text field empty and only c1_1 and c1_4 checked, so a new instance already has those
    /// two boxes set.
    /// </summary>
    public class C1065K1 : IComparable {
      public int     memId = 0;
      public string  userName = "";
      public string  f1_4 = "";
      public string  f1_5 = "";
      public string  f1_6 = "";
      public string  f1_7 = "";
      public string  f1_8 = "";
      public string  f1_9 = "";
      public string  f1_10 = "";
      public string  f1_11 = "";
      public string  f1_12 = "";
      public string  f1_13 = "";
      public string  f1_14 = "";
      public string  f1_15 = "";
      public string  f1_16 = "";
      public string  f1_17 = "";
      public string  f1_18 = "";
      public string  f1_33 = "";
      public string  f1_34 = "";
      public string  f1_36 = "";
      public string  f1_37 = "";
      public string  f1_38 = "";
      public string  f1_39 = "";
      public string  f1_43 = "";
      public string  f1_45 = "";
      public string  f1_47 = "";
      public string  f1_48 = "";
      public string  f1_49 = "";
      public string  f1_50 = "";
      public string  f1_51 = "";
      public string  f1_52 = "";
      public string  f2_2 = "";
      public string  f2_3 = "";
      public string  f2_15 = "";
      public string  f2_14 = "";
      public string  f2_23 = "";
      public string  f2_27 = "";
      public string  f2_29 = "";
      public string  f2_30 = "";
      public string  f2_31 = "";
      public bool    c1_1 = true;
      public bool    c1_2 = false;
      public bool    c1_3 = false;
      public bool    c1_4 = true;
      public bool    c1_5 = false;
      public bool    c1_7 = false;
      public bool    c1_8 = false;
      public bool    c2_1 = false;
      /// <summary>
      /// IRSCenter defaults to an empty string and is not read by any code in this class.
      /// </summary>
      public string  IRSCenter = "";

      // [FirstName] [blankspace] [LastName]
      string  _last_name { get { string[] name = f1_7.Split(' '); if (name.Length <= 1) { return ""; } return name[1]; }  }
      /// <summary>
      /// Both name properties split f1_7 on single spaces. "Ann Lee" gives first "Ann" and last
      /// "Lee"; a one-word value such as "Ann" gives "" for both; "Mary Ann Lee" gives first "Mary"
      /// and last "Ann", with later words ignored. A null f1_7 throws NullReferenceException.
      /// </summary>
      string  _first_name { get { string[] name = f1_7.Split(' '); if (name.Length <= 1) { return ""; } return name[0]; }  }
      /// <summary>
      /// Orders K-1 records by last name, then by first name, using culture-sensitive string
      /// comparison, so an ArrayList of them can be put in name order with Sort(). Any object that
      /// is not a C1065K1, null included, compares as equal (0) instead of throwing.
      /// </summary>
      public int CompareTo(object obj) {
        if (!(obj is C1065K1)) { return 0; }
        C1065K1 otherC1065K1 = (C1065K1)obj;
        // The first name is consulted only when the last names are identical strings. Two records
        // whose f1_7 values are both single words therefore tie completely and keep no defined
        // relative order under Sort().
        if (_last_name != otherC1065K1._last_name) {
          return _last_name.CompareTo(otherC1065K1._last_name);
        } else {
          return _first_name.CompareTo(otherC1065K1._first_name);
        }
      }
    }

    /// <summary>
    /// Holds the 1065 field values, grouped by page prefix (f1_/c1_ on page 1, f2_/c2_ on page 2,
    /// and so on). Apart from the preset text in f1_1 to f1_3 and the checked c1_2, everything
    /// starts empty or unchecked until filled. The generated flag starts false.
    /// </summary>
    public class C1065 {

      public bool    generated = false;

      public string  f1_1 = "Finance";
      public string  f1_2 = "Investment Club";
      public string  f1_3 = "525990";
      public string  f1_4 = "";
      public string  f1_5 = "";
      public bool    c1_1 = false;
      public bool    c1_2 = true;
      public bool    c1_3 = false;
      public string  f1_7 = "";
      public bool    c1_4 = false;
      public string  f1_58 = "";
      public string  f1_9 = "";
      public string  f1_10 = "";
      public bool    c1_7 = false;
      public string  f1_15 = "";

      public string  f2_201 = "";
      public string  f2_202 = "";
      public string  f2_101 = "";
      public string  f2_102 = "";
      public string  f2_103 = "";
      public string  f2_104 = "";
      public bool    c2_10 = false;
      public bool    c2_11 = false;
      public bool    c2_12 = false;
      public bool    c2_13 = false;
      public bool    c2_14 = false;
      public bool    c2_15 = false;
      public bool    c2_16 = false;
      public bool    c2_17 = false;
      public bool    c2_18 = false;
      public bool    c2_19 = false;
      public bool    c2_20 = false;
      public bool    c2_21 = false;
      public bool    c2_22 = false;
      public bool    c2_23 = false;
      public bool    c2_24 = false;
      public bool    c2_25 = false;
      public bool    c2_26 = false;
      public bool    c2_27 = false;
      public bool    c2_28 = false;
      public bool    c2_29 = false;
      public bool    c2_30 = false;
      public bool    c2_31 = false;
      public bool    c2_32 = false;
      public bool    c2_33 = false;
      public bool    c2_34 = false;
      public bool    c2_35 = false;
      public string  f2_18 = "";
      public string  f2_19 = "";
      public string  f2_20 = "";
      public string  f2_21 = "";
      public string  f2_22 = "";

      public string  f3_201 = "";
      public string  f3_202 = "";
      public string  f3_75 = "";
      public string  f3_11 = "";
      public string  f3_12 = "";
      public string  f3_13 = "";
      public string  f3_14 = "";
      public bool    c3_1 = false;
      public string  f3_17 = "";
      public string  f3_18 = "";
      public string  f3_19 = "";
      public string  f3_20 = "";
      public string  f3_21 = "";
      public string  f3_22 = "";
      public string  f3_29 = "";
      public string  f3_30 = "";
      public string  f3_33 = "";
      public string  f3_34 = "";
      public string  f3_55 = "";
      public string  f3_56 = "";
      public string  f3_57 = "";
      public string  f3_58 = "";
      public string  f3_103 = "";
      public string  f3_104 = "";
      public string  f3_85 = "";
      public string  f3_86 = "";
      public string  f3_91 = "";
      public string  f3_92 = "";
      public string  f3_95 = "";
      public string  f3_96 = "";
      public string  f3_97 = "";
      public string  f3_98 = "";
      public string  f3_99 = "";
      public string  f3_100 = "";
      public string  f3_101 = "";
      public string  f3_102 = "";
      public string  f3_105 = "";
      public string  f3_106 = "";
      public string  f3_107 = "";

      public string  f4_201 = "";
      public string  f4_202 = "";
      public string  f4_1 = "";
      public string  f4_2 = "";
      public string  f4_4 = "";
      public string  f4_10 = "";

      /// <summary>
      /// Each supplement list is built with its own titles and line label, and each passes "" as
      /// blinker, which replaces the "Source" default set by the field initializer.
      /// </summary>
      public C1065aux1 i4f = new C1065aux1("SUPPLEMENT FOR SCHEDULE K", "OTHER PORTFOLIO INCOME", "2009", "Line 11", "");
      public C1065aux1 i10 = new C1065aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO INCOME", "DEDUCTIONS 2009", "Line 13d", "");
      public C1065aux1 i22 = new C1065aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO DISTRIBUTIONS", "OF MONEY 2009", "Line 19a", "");
      public C1065aux2 i23 = new C1065aux2();
    }

    /// <summary>
    /// A titled list of three-column rows. records is an untyped ArrayList, so getRecord casts each
    /// entry back. An index outside 0..Count-1 throws ArgumentOutOfRangeException, and an entry of
    /// another type placed directly into records throws InvalidCastException.
    /// </summary>
    public class C1065aux1 {
      public bool     generated = false;
      public string   clubName = "";
      public string   title1 = "";
      public string   title2 = "";
      public string   title3 = "";
      public string   line1065 = "";
      /// <summary>
      /// The "Source" default survives only with the parameterless constructor; the five-argument
      /// constructor always overwrites it with its last argument, even when that is "".
      /// </summary>
      public string   blinker = "Source";
      public ArrayList records=new ArrayList();
      public C1065aux1() { }
      /// <summary>
      /// Stores the three titles, the line label and blinker exactly as passed; generated, clubName
      /// and records keep their defaults.
      /// </summary>
      public C1065aux1(string title1, string title2, string title3, string line1065, string blinker) {
        this.title1 = title1;
        this.title2 = title2;
        this.title3 = title3;
        this.line1065 = line1065;
        this.blinker = blinker;
      }
      /// <summary>
      /// Both addRecord overloads append at the end, so rows are kept in the order they were added.
      /// </summary>
      public void addRecord(C1065aux1record record) {
        records.Add(record);
      }
      public void addRecord(string a, string b, string c) {
        records.Add(new C1065aux1record(a,b,c));
      }
      public C1065aux1record getRecord(int i) {
        return (C1065aux1record)records[i];
      }
    }
    /// <summary>
    /// One supplement row of three free-text columns, each empty unless set.
    /// </summary>
    public class C1065aux1record  {
      public string   a = "";
      public string   b = "";
      public string   c = "";
      public C1065aux1record() { }
      public C1065aux1record(string a, string b, string c) {
        this.a = a;
        this.b = b;
        this.c = c;
      }
    }
    /// <summary>
    /// Same pattern as C1065aux1 but for six-column rows, with a fixed default line label and no
    /// titles.
    /// </summary>
    public class C1065aux2 {
      public bool     generated = false;
      public string   clubName = "";
      public string   line1065 = "Line 19b";
      public ArrayList records=new ArrayList();
      public C1065aux2() { }
      public void addRecord(C1065aux2record record) {
        records.Add(record);
      }
      public void addRecord(string a, string b, string c, string d, string e, string f) {
        records.Add(new C1065aux2record(a,b,c,d,e,f));
      }
      /// <summary>
      /// Throws ArgumentOutOfRangeException for an index outside 0..Count-1, as ArrayList indexing
      /// does.
      /// </summary>
      public C1065aux2record getRecord(int i) {
        return (C1065aux2record)records[i];
      }
    }
    /// <summary>
    /// One six-column supplement row; the parameterless constructor leaves every column "".
    /// </summary>
    public class C1065aux2record {
      public string  a = "";
      public string  b = "";
      public string  c = "";
      public string  d = "";
      public string  e = "";
      public string  f = "";
      public C1065aux2record() {}
      public C1065aux2record(string a, string b, string c, string d, string e, string f) {
        this.a = a;
        this.b = b;
        this.c = c;
        this.d = d;
        this.e = e;
        this.f = f;
      }
    }

    /// <summary>
    /// Holds two independent row lists, stcgRecords and ltcgRecords, each with its own text total
    /// fields. The add overloads without an index append. Those with an index use ArrayList.Insert:
    /// it shifts later rows down, accepts 0..Count (Count is the same as appending), and throws
    /// ArgumentOutOfRangeException otherwise. For example, inserting at 0 into a list of 3 moves
    /// the old rows to positions 1..3.
    /// </summary>
    public class CSchedD {
      public bool      generated = false;
      public string    amended = "";
      public string    club_name = "";
      public string    club_name_ein = "";
      public string    tin0 = "";
      public string    tin1 = "";
      public ArrayList stcgRecords=new ArrayList();
      public string    stcg_all = "";
      public string    stcg_all_pm5 = "";
      public string    gain_dis = "";
      public string    gain_dis_pm5 = "";
      public ArrayList ltcgRecords=new ArrayList();
      public string    ltcg_all = "";
      public string    ltcg_all_pm5 = "";
      public string    gains_all = "";
      public CSchedD() { }
      public void addStcgRecord(CSchedDrecord record) {
        stcgRecords.Add(record);
      }
      public void addStcgRecord(CSchedDrecord record, int index) {
        stcgRecords.Insert(index, record);
      }
      /// <summary>
      /// Builds a fresh CSchedDrecord from the six strings and appends it to the stcg list.
      /// </summary>
      public void addStcgRecord(string a, string b, string c, string d, string e, string f) {
        stcgRecords.Add(new CSchedDrecord(a,b,c,d,e,f));
      }
      public void addStcgRecord(string a, string b, string c, string d, string e, string f, int index) {
        stcgRecords.Insert(index, new CSchedDrecord(a,b,c,d,e,f));
      }
      public CSchedDrecord getStcgRecord(int i) {
        return (CSchedDrecord)stcgRecords[i];
      }
      public void addLtcgRecord(CSchedDrecord record) {
        ltcgRecords.Add(record);
      }
      public void addLtcgRecord(CSchedDrecord record, int index) {
        ltcgRecords.Insert(index, record);
      }
      public void addLtcgRecord(string a, string b, string c, string d, string e, string f) {
        ltcgRecords.Add(new CSchedDrecord(a,b,c,d,e,f));
      }
      public void addLtcgRecord(string a, string b, string c, string d, string e, string f, int index) {
        ltcgRecords.Insert(index, new CSchedDrecord(a,b,c,d,e,f));
      }
      /// <summary>
      /// Reads from the ltcg list only; an index valid for stcgRecords may be out of range here.
      /// </summary>
      public CSchedDrecord getLtcgRecord(int i) {
        return (CSchedDrecord)ltcgRecords[i];
      }
    }

    /// <summary>
    /// One six-column row used by both CSchedD lists; columns default to "".
    /// </summary>
    public class CSchedDrecord {
      public string    a = "";
      public string    b = "";
      public string    c = "";
      public string    d = "";
      public string    e = "";
      public string    f = "";
      public CSchedDrecord() { }
      public CSchedDrecord(string a, string b, string c, string d, string e, string f) {
        this.a = a;
        this.b = b;
        this.c = c;
        this.d = d;
        this.e = e;
        this.f = f;
      }
    }

    /// <summary>
    /// Date is set from DateTime.Now (local time) when the instance is created, not when it is
    /// used, unless a caller assigns it.
    /// </summary>
    public class CWithdrawal {
      public int      Transaction = 0;
      public DateTime Date = DateTime.Now;
    }

    /// <summary>
    /// One distribution entry pairing a member number and a type code with an amount; all three
    /// must be given to the constructor.
    /// </summary>
    public class CDistRecord {
      public int member, type;
      public double amount;
      public CDistRecord(int member, int type, double amount) {
        this.member = member;
        this.type = type;
        this.amount = amount;
      }
    }

    /// <summary>
    /// Working record for one member's distribution figures. The unit and withdrawal amounts start
    /// at 0 and are left for the caller to fill; neither constructor sets them.
    /// </summary>
    public class DistMember {
      public bool   Withdrawn = false;
      public double CashWithdrawn = 0;
      public double StockWithdrawn = 0;
      public double StartUnits = 0;
      public double EndUnits = 0;
      public double StartUnitsPlusAnnounced = 0;
      public double EndUnitsPlusAnnounced = 0;
      public string FirstName = "";
      public string LastName = "";
      public string Street1 = "";
      public string Street2 = "";
      public string State = "";
      public string City = "";
      public string Zip = "";
      public string Country = "";
      public string SSN = "";
      public string Phone = "";
      /// <summary>
      /// Only the names are set; address, SSN and phone stay "" and Withdrawn stays false.
      /// </summary>
      public DistMember(string FirstName, string LastName) {
        this.FirstName = FirstName;
        this.LastName = LastName;
      }
      /// <summary>
      /// Copies contact and identity fields from the Member, taking Phone from HomePh. Withdrawn is
      /// set true only when Balance is exactly zero; any nonzero balance, even a tiny one, leaves
      /// it false.
      /// </summary>
      public DistMember(Member member) {
        FirstName = member.FirstName;
        LastName = member.LastName;
        Zip = member.Zip;
        Street1 = member.Street1;
        Street2 = member.Street2;
        City = member.City;
        State = member.State;
        Country = member.Country;
        SSN = member.SSN;
        Phone = member.HomePh;
        if (member.Balance == 0) Withdrawn = true;
      }
    }

    public partial class C565 {
      /// <summary>
      /// Checkbox flags for this form. Each starts false, generated included, so an instance
      /// records nothing checked until a caller sets the boxes.
      /// </summary>
      public bool generated = false;
      public bool c1_1 = false;
      public bool c1_3 = false;
      public bool c1_7 = false;
      public bool c1_4 = false;
      public bool c2_10 = false;
      public bool c2_11 = false;
      public bool c2_12 = false;
      public bool c2_13 = false;
      public bool c2_14 = false;
      public bool c2_15 = false;
      public bool c2_16 = false;
      public bool c2_17 = false;
      public bool c2_18 = false;
      public bool c2_19 = false;
      public bool c2_20 = false;
      public bool c2_21 = false;
      public bool c2_22 = false;
      public bool c2_23 = false;
      public bool c2_24 = false;
      public bool c2_25 = false;
      public bool c2_26 = false;
      public bool c2_27 = false;
      public bool c2_28 = false;
      public bool c2_29 = false;
      public bool c2_30 = false;
      public bool c2_31 = false;
      public bool c2_32 = false;
      public bool c2_33 = false;
      public bool c2_34 = false;
      public bool c2_35 = false;
      public bool c2_40 = false;
      public bool c2_41 = false;
      public bool c2_42 = false;
      public bool c2_44 = false;
      public bool c2_45 = false;
      public bool c2_46 = false;
      public bool c2_47 = false;
      public bool c2_48 = false;
      public bool c2_49 = false;
      public bool c2_50 = false;
      public bool c2_51 = false;
      public bool c2_53 = false;
      public bool c2_54 = false;
      public bool c2_60 = false;
      public bool c2_61 = false;
      public bool c2_62 = false;
      public bool c2_63 = false;
      public bool c2_64 = false;
      public bool c2_65 = false;
      public bool c2_66 = false;
      public bool c2_67 = false;
      public bool c2_68 = false;
      public bool c2_69 = false;
      public bool c2_70 = false;
      public bool c2_71 = false;
      public bool c2_72 = false;
      public bool c2_74 = false;
      public bool c3_1 = false;
    }

    /// <summary>
    /// Inserts one K-1 row for k1.memId under club.ID on every call. Nothing checks for an existing
    /// row, so calling it twice for the same member stores two rows, which MembersWithK1s_IN would
    /// then report twice.
    /// </summary>
    private void InsertK1_IN(CK1_IN k1) {

      int memId = k1.memId;

      // The column list and the VALUES list must keep the same order and count. Adding a field
      // takes a column name, a matching @ placeholder and a Param call, or the insert fails or
      // puts values in the wrong columns.
      IDbCommand cmd2 = club.DB.Cmd(
        "insert into "+club.DB.Prefix+"ICA_TAX09_IN_K1 (    "+
        "tin2_club         , "+
        "	tin2_member       ,    "+
        "tin2_year_start_month	  ,    "+
        "tin2_year_start_day	  ,    "+
        "tin2_year_end_month 		  ,    "+
        "tin2_year_end_day	  ,    "+
        "tin2_year_end_year		  ,    "+
        "tin2_club_ein 	  ,    "+
        "tin2_club_name  ,    "+
        "tin2_ssn   ,    "+
        "tin2_first_name 	  ,    "+
        "tin2_last_name   ,    "+
        "tin2_state   ,    "+
        "tin2_tax_withheld   ,    "+
        "tin2_resident   ,    "+
        "tin2_percentage 		  ,    "+
        "tin2_line5 	  ,    "+
        "tin2_line6 	  ,    "+
        "tin2_line8 		  ,    "+
        "tin2_line9a 		  ,    "+
        "tin2_line11  ,    "+
        "tin2_line14  ,    "+
        "tin2_line15_2e   ,    "+
        "tin2_line15a		  "+
        ")  values (   "+
        "@club         , "+
        "	@member       ,    "+
        "@year_start_month	  ,    "+
        "@year_start_day	  ,    "+
        "@year_end_month 		  ,    "+
        "@year_end_day	  ,    "+
        "@year_end_year		  ,    "+
        "@club_ein 	  ,    "+
        "@club_name  ,    "+
        "@ssn   ,    "+
        "@first_name 	  ,    "+
        "@last_name   ,    "+
        "@state   ,    "+
        "@tax_withheld   ,    "+
        "@resident   ,    "+
        "@percentage 		  ,    "+
        "@line5 	  ,    "+
        "@line6 	  ,    "+
        "@line8 		  ,    "+
        "@line9a 		  ,    "+
        "@line11  ,    "+
        "@line14  ,    "+
        "@line15_2e   ,    "+
        "@line15a 		  "+
        ") ");

        // Club and member IDs are bound without a format, while text values below use
        // StringFormat(100).
        club.DB.Param(cmd2, "@club", club.ID);
        club.DB.Param(cmd2, "@member", memId);
        club.DB.Param(cmd2, "@year_start_month", new StringFormat(100), k1.year_start_month);
        club.DB.Param(cmd2, "@year_start_day", new StringFormat(100), k1.year_start_day);
        club.DB.Param(cmd2, "@year_end_month", new StringFormat(100), k1.year_end_month);
        club.DB.Param(cmd2, "@year_end_day", new StringFormat(100), k1.year_end_day);
        club.DB.Param(cmd2, "@year_end_year", new StringFormat(100), k1.year_end_year);
        club.DB.Param(cmd2, "@club_ein", new StringFormat(100), k1.club_ein);
        club.DB.Param(cmd2, "@club_name", new StringFormat(100), k1.club_name);
        club.DB.Param(cmd2, "@ssn", new StringFormat(100), k1.ssn);
        club.DB.Param(cmd2, "@first_name", new StringFormat(100), k1.first_name);
        club.DB.Param(cmd2, "@last_name", new StringFormat(100), k1.last_name);
        club.DB.Param(cmd2, "@state", new StringFormat(100), k1.state);
        club.DB.Param(cmd2, "@tax_withheld", new StringFormat(100), k1.tax_withheld);
        // resident is bound without a format, as the checkbox flags are in Insert65_IN.
        club.DB.Param(cmd2, "@resident", k1.resident);
        // The double amounts are cast to decimal for DecimalFormat(19,6). That cast throws
        // OverflowException for NaN, infinity or values beyond decimal's range, so such a value
        // stops the insert before any SQL runs.
        club.DB.Param(cmd2, "@percentage", new DecimalFormat(19,6), (decimal)k1.percentage);
        club.DB.Param(cmd2, "@line5", new DecimalFormat(19,6), (decimal)k1.line5);
        club.DB.Param(cmd2, "@line6", new DecimalFormat(19,6), (decimal)k1.line6);
        club.DB.Param(cmd2, "@line8", new DecimalFormat(19,6), (decimal)k1.line8);
        club.DB.Param(cmd2, "@line9a", new DecimalFormat(19,6), (decimal)k1.line9a);
        club.DB.Param(cmd2, "@line11", new DecimalFormat(19,6), (decimal)k1.line11);
        club.DB.Param(cmd2, "@line14", new DecimalFormat(19,6), (decimal)k1.line14);
        club.DB.Param(cmd2, "@line15_2e", new DecimalFormat(19,6), (decimal)k1.line15_2e);
        club.DB.Param(cmd2, "@line15a", new DecimalFormat(19,6), (decimal)k1.line15a);

        // Any database error propagates to the caller; nothing is caught here.
        cmd2.ExecuteNonQuery();
    }

    /// <summary>
    /// Inserts one 1065 row for club.ID from i1065 and returns the new row's identity value, or 0
    /// if none is read back. It does not check AlreadyGenerated_IN first, so repeated calls add
    /// further rows for the same club.
    /// </summary>
    private int Insert65_IN(C65IN i1065) {

      // Stays 0 when the identity query returns no row.
      int i1065_id = 0;

      IDbCommand cmd2 = club.DB.Cmd(
        "insert into "+club.DB.Prefix+"ICA_TAX09_IN_1065 (       "+
        "tin1_club  			    "+
        ",       tin1_club_name"+
        ",       tin1_club_ein"+
        ",       tin1_club_address"+
        ",       tin1_club_business_code"+
        ",       tin1_club_city"+
        ",       tin1_club_state"+
        ",       tin1_club_zip"+
        ",       tin1_club_phone"+
        ",       tin1_club_county"+
        ",       tin1_club_founding_state"+
        ",       tin1_club_founding_year"+
        ",       tin1_initial_return_year"+
        ",       tin1_year_start_month"+
        ",       tin1_year_start_day"+
        ",       tin1_year_end_month"+
        ",       tin1_year_end_day"+
        ",       tin1_year_end_year"+
        ",       tin1_c_llc"+
        ",       tin1_c_amended"+
        ",       tin1_c_final"+
        ",       tin1_c_initial"+
        ",       tin1_c_cash"+
        ",       tin1_c_extension"+
        ",       tin1_c_member_of_other"+
        ",       tin1_num_partners"+
        ",       tin1_num_nonres_partners"+
        ",       tin1_line1"+
        ",       tin1_line2e"+
        ",       tin1_line2g"+
        ",       tin1_line3"+
        ",       tin1_line4   "+
        ")  values (  "+
        "    @club                "+
        ",       @club_name    "+
        ",       @club_ein    "+
        ",       @club_address	    "+
        ",       @club_business_code		    "+
        ",       @club_city    "+
        ",       @club_state    "+
        ",       @club_zip    "+
        ",       @club_phone 			    "+
        ",       @club_county			    "+
        ",       @club_founding_state	    "+
        ",       @club_founding_year	    "+
        ",       @initial_return_year	    "+
        ",       @year_start_month	    "+
        ",       @year_start_day"+
        ",       @year_end_month"+
        ",       @year_end_day"+
        ",       @year_end_year    "+
        ",       @c_llc    "+
        ",       @c_amended	    "+
        ",       @c_final			    "+
        ",       @c_initial"+
        ",       @c_cash    "+
        ",       @c_extension    "+
        ",       @c_member_of_other"+
        ",       @num_partners"+
        ",       @num_nonres_partners    "+
        ",       @line1    "+
        ",       @line2e"+
        ",       @line2g    "+
        ",       @line3    "+
        ",       @line4    "+
        ")"
      );

      // The parameter order follows the VALUES list, and each name must match its placeholder
      // exactly.
      club.DB.Param(cmd2, "@club", club.ID);
      club.DB.Param(cmd2, "@club_name", new StringFormat(100), i1065.club_name);
      club.DB.Param(cmd2, "@club_ein", new StringFormat(100), i1065.club_ein);
      club.DB.Param(cmd2, "@club_address", new StringFormat(100), i1065.club_address);
      club.DB.Param(cmd2, "@club_business_code", new StringFormat(100), i1065.club_business_code);
      club.DB.Param(cmd2, "@club_city", new StringFormat(100), i1065.club_city);
      club.DB.Param(cmd2, "@club_state", new StringFormat(100), i1065.club_state);
      club.DB.Param(cmd2, "@club_zip", new StringFormat(100), i1065.club_zip);
      club.DB.Param(cmd2, "@club_phone", new StringFormat(100), i1065.club_phone);
      club.DB.Param(cmd2, "@club_county", new StringFormat(100), i1065.club_county);
      club.DB.Param(cmd2, "@club_founding_state", new StringFormat(100), i1065.club_founding_state);
      club.DB.Param(cmd2, "@club_founding_year", new StringFormat(100), i1065.club_founding_year);
      club.DB.Param(cmd2, "@initial_return_year", new StringFormat(100), i1065.initial_return_year);
      club.DB.Param(cmd2, "@year_start_month", new StringFormat(100), i1065.year_start_month);
      club.DB.Param(cmd2, "@year_start_day", new StringFormat(100), i1065.year_start_day);
      club.DB.Param(cmd2, "@year_end_month", new StringFormat(100), i1065.year_end_month);
      club.DB.Param(cmd2, "@year_end_day", new StringFormat(100), i1065.year_end_day);
      club.DB.Param(cmd2, "@year_end_year", new StringFormat(100), i1065.year_end_year);
      // The checkbox flags and partner counts are bound without a format, unlike the text and
      // decimal values around them.
      club.DB.Param(cmd2, "@c_llc",                     i1065.c_llc);
      club.DB.Param(cmd2, "@c_amended",                 i1065.c_amended);
      club.DB.Param(cmd2, "@c_final",                   i1065.c_final);
      club.DB.Param(cmd2, "@c_initial",                 i1065.c_initial);
      club.DB.Param(cmd2, "@c_cash",                    i1065.c_cash);
      club.DB.Param(cmd2, "@c_extension",               i1065.c_extension);
      club.DB.Param(cmd2, "@c_member_of_other",         i1065.c_member_of_other);
      club.DB.Param(cmd2, "@num_partners",              i1065.num_partners);
      club.DB.Param(cmd2, "@num_nonres_partners",       i1065.num_nonres_partners);
      // Same double-to-decimal conversion as in InsertK1_IN: NaN or infinity throws
      // OverflowException before the insert.
      club.DB.Param(cmd2, "@line1", new DecimalFormat(19,6), (decimal)i1065.line1);
      club.DB.Param(cmd2, "@line2e", new DecimalFormat(19,6), (decimal)i1065.line2e);
      club.DB.Param(cmd2, "@line2g", new DecimalFormat(19,6), (decimal)i1065.line2g);
      club.DB.Param(cmd2, "@line3", new DecimalFormat(19,6), (decimal)i1065.line3);
      club.DB.Param(cmd2, "@line4", new DecimalFormat(19,6), (decimal)i1065.line4);

      // The insert must run immediately before the identity query, with no other insert in
      // between.
      cmd2.ExecuteNonQuery();

      // @@IDENTITY (SQL Server) returns the last identity value generated on the current
      // connection, including one generated by a trigger. It is NULL when none was generated;
      // NULL's ToString() is "", which int.Parse rejects with FormatException.
      using(IDataReader read2 = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
        if (read2.Read()) 
          i1065_id = int.Parse(read2[0].ToString());

       return i1065_id;
    }

    /// <summary>
    /// Returns the Member objects that have stored K-1 rows for this club, in the order the query
    /// returns the rows. For each row it scans the full member list for a matching ID. A row with
    /// no matching member is skipped, and two rows for one member add that Member twice. For
    /// example, rows 7, 3, 7 with members 3 and 7 give [member 7, member 3, member 7].
    /// </summary>
    public ArrayList MembersWithK1s_IN() {
      IDbCommand cmd2 = club.DB.Cmd(
        "select tin2_member   from "+club.DB.Prefix+"ICA_TAX09_IN_K1   where tin2_club =      @club");
      club.DB.Param(cmd2, "@club"                          , club.ID);
      // The full member list is loaded before the reader opens, so each match is a linear scan of
      // this in-memory list, costing rows × members comparisons.
      ArrayList allMembers = club.loadAllMembers();
      ArrayList res = new ArrayList();
      using(IDataReader read2 = cmd2.ExecuteReader()) {
        while(read2.Read()) {
          // A NULL or non-int tin2_member throws InvalidCastException here.
          int curr = (int)read2["tin2_member"];
          foreach (Member member in allMembers) {
            if (member.ID == curr) {
              res.Add(member);
              // break stops at the first member with that ID, so at most one Member is added per
              // row.
              break;
            }
          }
        }
      }
      // An empty list is returned when the club has no K-1 rows.
      return res;
    }

  }

}
