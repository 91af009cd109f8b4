/*
 * Holds part of ReportTaxPrinter2012: two private methods that each write one tax form row to the
 * database, plus the nested data-holder classes the report fills with form fields. Insert65_IN
 * stores a partnership return row in the ICA_TAX12_IN_1065 table and returns the identity value it
 * created. InsertK1_IN stores one row per member in the ICA_TAX12_IN_K1 table, keyed by the
 * report's club ID and the member ID carried on the K-1 object. Both build their SQL with
 * club.DB.Prefix in front of the table name and bind every value through club.DB.Param. The nested
 * classes have only fields, simple constructors and small list helpers, except that C1065K1 can be
 * sorted by a name parsed from one of its text fields.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
  public partial class ReportTaxPrinter2012 : Report
  {
    /// <summary>
    /// Writes a single K-1 row for one member and returns nothing; calling it twice with the same
    /// object inserts two rows, since no existence check is made here.
    /// </summary>
    private void InsertK1_IN(CK1_IN k1)
    {
      // The member key comes from the K-1 object, while the club key comes from the report's own
      // club, so one call cannot write a row for another club.
      int mem = k1.memId;
      // Columns and values pair up by position in SQL, so any column added, removed or reordered
      // in the first list must be matched at the same place in the values list and given a Param
      // call with the same placeholder name.
      IDbCommand cmd = club.DB.Cmd(
        "insert into " + club.DB.Prefix + "ICA_TAX12_IN_K1 (" +
        "    tin2_club         , " +
        "	tin2_member       , " +
        "    tin2_year_start_month	  , " +
        "    tin2_year_start_day	  , " +
        "    tin2_year_end_month 		  , " +
        "    tin2_year_end_day	  , " +
        "    tin2_year_end_year	" +
        @"	  , " +
        @"    tin2_club_ein 	  , " +
        @"    tin2_club_name  , " +
        @"    tin2_ssn   , " +
        @"    tin2_first_name 	  , " +
        @"    tin2_last_name   , " +
        @"    tin2_state   , " +
        @"    tin2_tax_withheld   , " +
        @"    tin2_resident   , " +
        @"    tin2_percentage 		  , " +
        @"    tin2_line5 	  , " +
        @"    tin2_line6 	  , " +
        @"    tin2_line8 		  , " +
        @"    tin2_line9a 		  , " +
        @"    tin2_line11  , " +
        @"    tin2_line14  , " +
        @"    tin2_line15_2e   , " +
        @"    tin2_line15a		  )  values (   " +
        @"   @club         , 	" +
        @"	@member       , " +
        @"    @year_start_month	  , " +
        @"    @year_start_day	  , " +
        @"    @year_end_month 		  , " +
        @"    @year_end_day	  , " +
        @"    @year_end_year		  , " +
        @"    @club_ein 	  , " +
        @"    @club_name  , " +
        @"    @ssn   , " +
        @"    @first_name 	  , " +
        @"    @last_name   , " +
        @"    @state   , " +
        @"    @tax_withheld   , " +
        @"    @resident   , " +
        @"    @percentage 		  , " +
        @"    @line5 	  , " +
        @"    @line6 	  , " +
        @"    @line8 		  , " +
        @"    @line9a 		  , " +
        @"    @line11  , " +
        @"    @line14  , " +
        @"    @line15_2e   , " +
        @"    @line15a 		  ) ");
      // IDs and the resident flag are bound without a format object, unlike the text and decimal
      // fields below.
      club.DB.Param(cmd, "@club", club.ID);
      club.DB.Param(cmd, "@member", mem);
      // Every text field, including the date parts and names, is bound with the same
      // StringFormat(100) argument, so widening one column means changing only its own binding.
      club.DB.Param(cmd, "@year_start_month", new StringFormat(100), k1.year_start_month);
      club.DB.Param(cmd, "@year_start_day", new StringFormat(100), k1.year_start_day);
      club.DB.Param(cmd, "@year_end_month", new StringFormat(100), k1.year_end_month);
      club.DB.Param(cmd, "@year_end_day", new StringFormat(100), k1.year_end_day);
      club.DB.Param(cmd, "@year_end_year", new StringFormat(100), k1.year_end_year);
      club.DB.Param(cmd, "@club_ein", new StringFormat(100), k1.club_ein);
      club.DB.Param(cmd, "@club_name", new StringFormat(100), k1.club_name);
      club.DB.Param(cmd, "@ssn", new StringFormat(100), k1.ssn);
      club.DB.Param(cmd, "@first_name", new StringFormat(100), k1.first_name);
      club.DB.Param(cmd, "@last_name", new StringFormat(100), k1.last_name);
      club.DB.Param(cmd, "@state", new StringFormat(100), k1.state);
      club.DB.Param(cmd, "@tax_withheld", new StringFormat(100), k1.tax_withheld);
      // The resident value is passed through as it is, with no format argument.
      club.DB.Param(cmd, "@resident", k1.resident);
      // Each numeric line is cast to decimal before binding, and all of them share the same
      // DecimalFormat(19,6) arguments.
      club.DB.Param(cmd, "@percentage", new DecimalFormat(19,6), (decimal)k1.percentage);
      club.DB.Param(cmd, "@line5", new DecimalFormat(19,6), (decimal)k1.line5);
      club.DB.Param(cmd, "@line6", new DecimalFormat(19,6), (decimal)k1.line6);
      club.DB.Param(cmd, "@line8", new DecimalFormat(19,6), (decimal)k1.line8);
      club.DB.Param(cmd, "@line9a", new DecimalFormat(19,6), (decimal)k1.line9a);
      club.DB.Param(cmd, "@line11", new DecimalFormat(19,6), (decimal)k1.line11);
      club.DB.Param(cmd, "@line14", new DecimalFormat(19,6), (decimal)k1.line14);
      club.DB.Param(cmd, "@line15_2e", new DecimalFormat(19,6), (decimal)k1.line15_2e);
      club.DB.Param(cmd, "@line15a", new DecimalFormat(19,6), (decimal)k1.line15a);
      // No identity is read back after this insert, unlike Insert65_IN; callers get no key for the
      // K-1 row.
      cmd.ExecuteNonQuery();
    }

    /// <summary>
    /// Inserts one partnership return row and returns the identity value produced by that insert,
    /// or 0 when the follow-up query yields no row.
    /// </summary>
    private int Insert65_IN(C65IN i1065)
    {
      // Stays 0 unless the identity query returns a row.
      int ident = 0;
      // The thirty-two columns are matched to the values list by position; the blank padding
      // strings between values only add whitespace to the SQL.
      IDbCommand cmd = club.DB.Cmd(          
        "insert into " + club.DB.Prefix + "ICA_TAX12_IN_1065 (" +
        "       tin1_club  			    " +
        "       , tin1_club_name" +
        "       , tin1_club_ein" +
        "       , tin1_club_address" +
        "       , tin1_club_business_code" +
        "       , tin1_club_city" +
        "       , tin1_club_state" +
        "       , tin1_club_zip" +
        "       , tin1_club_phone " +
        "       , tin1_club_county" +
        "       , tin1_club_founding_state" +
        "       , tin1_club_founding_year" +
        "       , tin1_initial_return_year" +
        "       , tin1_year_start_month" +
        "       , tin1_year_start_day" +
        "       , tin1_year_end_month" +
        "       , tin1_year_end_day" +
        "       , tin1_year_end_year" +
        "       , tin1_c_llc" +
        "       , tin1_c_amended" +
        "       , tin1_c_final" +
        "       , tin1_c_initial" +
        "       , tin1_c_cash" +
        "       , tin1_c_extension" +
        "       , tin1_c_member_of_other" +
        "       , tin1_num_partners" +
        "       , tin1_num_nonres_partners" +
        "       , tin1_line1" +
        "       , tin1_line2e" +
        "       , tin1_line2g" +
        "       , tin1_line3" +
        "       , tin1_line4" +
        "   )  values (" +
        "   @club         , 	" +
        "       @club_name    " +
        "		, @club_ein    " +
        "		, @club_address	" +
        "		    " +
        "		, @club_business_code	" +
        "		    " +
        "		, @club_city    " +
        "		, @club_state    " +
        "		, @club_zip    " +
        "		, @club_phone " +
        "			    " +
        "			    " +
        "			, @club_county			" +
        "			, @club_founding_state	" +
        "			, @club_founding_year	" +
        "			, @initial_return_year	" +
        "			, @year_start_month		" +
        "			, @year_start_day" +
        "			, @year_end_month" +
        "			, @year_end_day" +
        "			, @year_end_year  	" +
        "			, @c_llc  	" +
        "			, @c_amended		" +
        "			, @c_final			" +
        "			, @c_initial" +
        "			, @c_cash  	" +
        "			, @c_extension  	" +
        "			, @c_member_of_other" +
        "			, @num_partners" +
        "			, @num_nonres_partners  	" +
        "			, @line1  	" +
        "			, @line2e" +
        "			, @line2g  	" +
        "			, @line3  	" +
        "			, @line4  	" +
        "			)");
      // The club key again comes from the report, not from the C65IN object.
      club.DB.Param(cmd, "@club", club.ID);
      club.DB.Param(cmd, "@club_name", new StringFormat(100), i1065.club_name);
      club.DB.Param(cmd, "@club_ein", new StringFormat(100), i1065.club_ein);
      club.DB.Param(cmd, "@club_address", new StringFormat(100), i1065.club_address);
      club.DB.Param(cmd, "@club_business_code", new StringFormat(100), i1065.club_business_code);
      club.DB.Param(cmd, "@club_city", new StringFormat(100), i1065.club_city);
      club.DB.Param(cmd, "@club_state", new StringFormat(100), i1065.club_state);
      club.DB.Param(cmd, "@club_zip", new StringFormat(100), i1065.club_zip);
      club.DB.Param(cmd, "@club_phone", new StringFormat(100), i1065.club_phone);
      club.DB.Param(cmd, "@club_county", new StringFormat(100), i1065.club_county);
      club.DB.Param(cmd, "@club_founding_state", new StringFormat(100), i1065.club_founding_state);
      club.DB.Param(cmd, "@club_founding_year", new StringFormat(100), i1065.club_founding_year);
      club.DB.Param(cmd, "@initial_return_year", new StringFormat(100), i1065.initial_return_year);
      club.DB.Param(cmd, "@year_start_month", new StringFormat(100), i1065.year_start_month);
      club.DB.Param(cmd, "@year_start_day", new StringFormat(100), i1065.year_start_day);
      club.DB.Param(cmd, "@year_end_month", new StringFormat(100), i1065.year_end_month);
      club.DB.Param(cmd, "@year_end_day", new StringFormat(100), i1065.year_end_day);
      club.DB.Param(cmd, "@year_end_year", new StringFormat(100), i1065.year_end_year);
      // The checkbox-style values and the two partner counts are bound without a format object.
      club.DB.Param(cmd, "@c_llc", i1065.c_llc);
      club.DB.Param(cmd, "@c_amended", i1065.c_amended);
      club.DB.Param(cmd, "@c_final", i1065.c_final);
      club.DB.Param(cmd, "@c_initial", i1065.c_initial);
      club.DB.Param(cmd, "@c_cash", i1065.c_cash);
      club.DB.Param(cmd, "@c_extension", i1065.c_extension);
      club.DB.Param(cmd, "@c_member_of_other", i1065.c_member_of_other);
      club.DB.Param(cmd, "@num_partners", i1065.num_partners);
      club.DB.Param(cmd, "@num_nonres_partners", i1065.num_nonres_partners);
      // Money lines are cast to decimal and bound with the same DecimalFormat(19,6) arguments as
      // the K-1 lines.
      club.DB.Param(cmd, "@line1", new DecimalFormat(19,6), (decimal)i1065.line1);
      club.DB.Param(cmd, "@line2e", new DecimalFormat(19,6), (decimal)i1065.line2e);
      club.DB.Param(cmd, "@line2g", new DecimalFormat(19,6), (decimal)i1065.line2g);
      club.DB.Param(cmd, "@line3", new DecimalFormat(19,6), (decimal)i1065.line3);
      club.DB.Param(cmd, "@line4", new DecimalFormat(19,6), (decimal)i1065.line4);

      // The insert must run before the identity query, because @@IDENTITY reports the last
      // identity value generated in the connection's session.
      cmd.ExecuteNonQuery();
      // The command variable is reused for the second statement; the first command is no longer
      // needed after it has run.
      cmd = club.DB.Cmd("select @@IDENTITY");
      // The value is read as text and parsed, so an identity of 42 returned as a numeric value
      // prints as "42" and parses to 42.
      using(IDataReader r = cmd.ExecuteReader())
          if(r.Read())
            ident = int.Parse(r[0].ToString());
      return ident;
    }

    /// <summary>
    /// Holds the text and checkbox fields for one member's K-1, and implements IComparable so a
    /// list of them can be sorted by member name.
    /// </summary>
    public class C1065K1 : IComparable
    {
      /// <summary>
      /// Defaults to 0 until the caller sets the member key.
      /// </summary>
      public int memId = 0;
      public bool c1_2 = false;   public bool c1_3 = false;
      public bool c1_5 = false;   public bool c1_7 = false;
      public bool c1_8 = false;   public bool c2_1 = false;
      public string userName = "";
      public string f1_4 = "";    public string f1_5 = "";
      public string f1_6 = "";    public string f1_7 = "";
      public string f1_8 = "";    public string f1_9 = "";
      public string f1_10 = "";   public string f1_11 = "";
      public string f1_12 = "";   public string f1_13 = "";
      public string f1_14 = "";   public string f1_15 = "";
      public string f1_16 = "";   public string f1_17 = "";
      public string f1_18 = "";   public string f1_33 = "";
      public string f1_34 = "";   public string f1_36 = "";
      public string f1_37 = "";   public string f1_38 = "";
      public string f1_39 = "";   public string f1_43 = "";
      public string f1_45 = "";   public string f1_47 = "";
      public string f1_48 = "";   public string f1_49 = "";
      public string f1_50 = "";   public string f1_51 = "";
      public string f1_52 = "";   public string f2_2 = "";
      public string f2_3 = "";    public string f2_15 = "";
      public string f2_14 = "";   public string f2_23 = "";
      public string f2_27 = "";   public string f2_29 = "";
      public string f2_30 = "";   public string f2_31 = "";
      /// <summary>
      /// These two checkboxes start checked, while every other checkbox in this class starts
      /// unchecked.
      /// </summary>
      public bool c1_1 = true;
      public bool c1_4 = true;
      public string IRSCenter = "";
      public C1065K1()
      {
      }

      /// <summary>
      /// Orders by the last name parsed from f1_7, then by the first name when the last names
      /// match.
      /// </summary>
      public int CompareTo(object obj)
      {
       // Any other object type is treated as equal, so mixed lists keep no defined order for it.
       if (!(obj is C1065K1))
         return 0;
       C1065K1 o = obj as C1065K1;//we're comparing 2 C1065K1
       // Example: "Ann Lee" and "Bob Lee" have equal last names, so "Ann" is compared to "Bob" and
       // Ann sorts first; "Ann Lee" against "Cy Moe" sorts by "Lee" versus "Moe".
       if(_last_name != o._last_name)
        return _last_name.CompareTo(o._last_name);
       else
        return _first_name.CompareTo(o._first_name);
      }

      /// <summary>
      /// Takes the second space-separated word of f1_7 as the last name.
      /// </summary>
      private string _last_name
      {
        get
        {
         // Splits on single spaces only, so "Mary Ann Lee" gives "Ann" here and "Mary" as the
         // first name, and a single word such as "Lee" gives an empty string for both names.
         string[] names = f1_7.Split(' ');
         if (names.Length <= 1)
          return "";
          else
          return names[1];
        }
      }
      /// <summary>
      /// Takes the first space-separated word of f1_7, with the same one-word rule as _last_name.
      /// </summary>
      private string _first_name
      {
        get
        {
        string[] names = f1_7.Split(' ');
         if (names.Length <= 1)
          return "";
          else
          return names[0];
        }
      }
    }

    /// <summary>
    /// Holds the fields of the partnership return: text fields start empty, checkboxes start
    /// unchecked except c1_2, and three supplements plus one list hold the extra pages.
    /// </summary>
    public class C1065
    {
      public bool c1_1 = false;
      public bool c1_3 = false;        public bool c1_7 = false;
      public bool c1_4 = false;

      public string f1_4 = "";         public string f1_5 = "";
      public string f1_7 = "";         public string f1_58 = "";
      public string f1_9 = "";         public string f1_10 = "";
      public string f1_15 = "";        public string f2_201 = "";
      public string f2_202 = "";       public string f2_101 = "";
      public string f2_102 = "";       public string f2_103 = "";
      public string f2_104 = "";       public string f2_18 = "";
      public string f2_19 = "";        public string f2_20 = "";
      public string f2_21 = "";        public string f2_22 = "";
      public string f3_201 = "";       public string f3_202 = "";
      public string f3_75 = "";        public string f3_11 = "";
      public string f3_12 = "";        public string f3_13 = "";
      public string f3_14 = "";        public string f3_17 = "";
      public string f3_18 = "";        public string f3_19 = "";
      public string f3_20 = "";        public string f3_21 = "";
      public string f3_22 = "";        public string f3_29 = "";
      public string f3_30 = "";        public string f3_33 = "";
      public string f3_34 = "";        public string f3_55 = "";
      public string f3_56 = "";        public string f3_57 = "";
      public string f3_58 = "";        public string f3_103 = "";
      public string f3_104 = "";       public string f3_85 = "";
      public string f3_86 = "";        public string f3_91 = "";
      public string f3_92 = "";        public string f3_95 = "";
      public string f3_96 = "";        public string f3_97 = "";
      public string f3_98 = "";        public string f3_99 = "";
      public string f3_100 = "";       public string f3_101 = "";
      public string f3_102 = "";       public string f3_105 = "";
      public string f3_106 = "";       public string f3_107 = "";
      public string f4_201 = "";       public string f4_202 = "";
      public string f4_1 = "";         public string f4_2 = "";
      public string f4_4 = "";         public string f4_10 = "";

      /// <summary>
      /// The only checkbox in this class that starts checked.
      /// </summary>
      public bool c1_2 = true;
      public bool c2_10 = false;      public bool c2_11 = false;
      public bool c2_12 = false;      public bool c2_13 = false;
      public bool c2_14 = false;      public bool c2_15 = false;
      public bool c2_16 = false;      public bool c2_17 = false;
      public bool c2_18 = false;      public bool c2_19 = false;
      public bool c2_20 = false;      public bool c2_21 = false;
      public bool c2_22 = false;      public bool c2_23 = false;
      public bool c2_24 = false;      public bool c2_25 = false;
      public bool c2_26 = false;      public bool c2_27 = false;
      public bool c2_28 = false;      public bool c2_29 = false;
      public bool c2_30 = false;      public bool c2_31 = false;
      public bool c2_32 = false;      public bool c2_33 = false;
      public bool c2_34 = false;      public bool c2_35 = false;

      /// <summary>
      /// Each supplement is created with its page titles and the Schedule K line it backs; passing
      /// an empty last argument replaces C1065aux1's default "Source" value with an empty string.
      /// </summary>
      public C1065aux1 i4f = new C1065aux1("SUPPLEMENT FOR SCHEDULE K", "OTHER PORTFOLIO INCOME","2012","Line 11","");
      public C1065aux1 i10 = new C1065aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO INCOME","DEDUCTIONS 2012","Line 13d","");
      public C1065aux1 i22 = new C1065aux1("SUPPLEMENT FOR SCHEDULE K", "PORTFOLIO DISTRIBUTIONS","OF MONEY 2012","Line 19a","");
      /// <summary>
      /// Holds six-column rows, unlike the three-column rows of the C1065aux1 supplements.
      /// </summary>
      public C1065aux2 i23 = new C1065aux2();
      public bool c3_1 = false;

    }

    /// <summary>
    /// Schedule D
    /// </summary>
    public class CSchedD
    {
      /// <summary>
      /// Text fields start empty; the two lists below collect the detail rows for short-term and
      /// long-term gains.
      /// </summary>
      public string amended = "";
      public string club_name = "";
      public string club_name_ein = "";
      public string tin0 = "";
      public string tin1 = "";
      public string stcg_all = "";
      public string gain_dis = "";
      public string ltcg_all = "";
      public string gains_all = "";
      /// <summary>
      /// Both lists hold CSchedDrecord objects added through the helper methods; ArrayList does not
      /// enforce that type.
      /// </summary>
      public ArrayList stcgRecords = new ArrayList();
      public ArrayList ltcgRecords = new ArrayList();

      /// <summary>
      /// Adds a short-term row with only the six text columns, leaving id, shares, status and
      /// adjustment at their defaults.
      /// </summary>
      public void addStcgRecord(string a,string b,string c, string d, string e, string f)
      {
        stcgRecords.Add(new CSchedDrecord(a,b,c,d,e,f));
      }
      /// <summary>
      /// Adds a short-term row that also carries an id, a share count, a status and an adjustment.
      /// </summary>
      public void addStcgRecord(string id, double shares, string status, string adjustment, string a,string b,string c, string d, string e, string f)
      {
        stcgRecords.Add(new CSchedDrecord(id,shares,status,adjustment,a,b,c,d,e,f));
      }
      /// <summary>
      /// Same as the six-column short-term helper, but the row goes to the long-term list.
      /// </summary>
      public void addLtcgRecord(string a,string b,string c, string d, string e, string f)
      {
        ltcgRecords.Add(new CSchedDrecord(a,b,c,d,e,f));
      }
      /// <summary>
      /// Same as the ten-argument short-term helper, but the row goes to the long-term list.
      /// </summary>
      public void addLtcgRecord(string id, double shares, string status, string adjustment, string a,string b,string c, string d, string e, string f)
      {
        ltcgRecords.Add(new CSchedDrecord(id,shares,status,adjustment,a,b,c,d,e,f));
      }
    }

    /// <summary>
    /// One row of Schedule D detail: six text columns plus optional id, share count, status and
    /// adjustment values.
    /// </summary>
    public class CSchedDrecord
    {
      public string a = "";
      public string b = "";
      public string c = "";
      public string d = "";
      public string e = "";
      public string f = "";
      public string id = "";
      /// <summary>
      /// Stays 0 when the row is built with the six-column constructor.
      /// </summary>
      public double shares = 0;
      public string status = "";
      public string adjustment = "";

      public CSchedDrecord(string a,string b,string c, string d, string e, string f)
      {
        this.a = a;
        this.b = b;
        this.c = c;
        this.d = d;
        this.e = e;
        this.f = f;
      }
      /// <summary>
      /// Sets the six text columns first through the shorter constructor, then fills in the four
      /// extra values.
      /// </summary>
      public CSchedDrecord(string id, double shares, string status, string adjustment, string a,string b,string c, string d, string e, string f)
        : this(a,b,c,d,e,f)
      {
        this.id = id;
        this.shares = shares;
        this.status = status;
        this.adjustment = adjustment;
      }
    }

    /// <summary>
    /// aux1
    /// </summary>
    public class C1065aux1
    {
      /// <summary>
      /// A supplement page with three title lines, the return line it supports, and a list of
      /// three-column rows.
      /// </summary>
      public string clubName = "";
      public string title1 = "";
      public string title2 = "";
      public string title3 = "";
      public string line1065 = "";
      /// <summary>
      /// The only constructor always overwrites this default with its last argument.
      /// </summary>
      public string blinker = "Source";

      /// <summary>
      /// Filled through addRecord with C1065aux1record objects.
      /// </summary>
      public ArrayList records = new ArrayList();

      public C1065aux1(string title1, string title2, string title3, string line1065, string blinker)
      {
        this.title1 = title1;
        this.title2 = title2;
        this.title3 = title3;
        this.line1065 = line1065;
        this.blinker = blinker;
      }

      /// <summary>
      /// Appends one three-column row at the end of the list, so rows keep the order they were
      /// added in.
      /// </summary>
      public void addRecord(string a,string b,string c)
      {
        records.Add(new C1065aux1record(a,b,c));
      }
    }

    /// <summary>
    /// C1065aux1record
    /// </summary>
    public class C1065aux1record
    {
      /// <summary>
      /// One three-column supplement row; all values are stored as text.
      /// </summary>
      public string a = "";
      public string b = "";
      public string c = "";
      public C1065aux1record(string a, string b, string c)
      {
        this.a = a;
        this.b = b;
        this.c = c;
      }

    }

    /// <summary>
    /// C1065aux2
    /// </summary>
    public class C1065aux2
    {
      /// <summary>
      /// A supplement made only of six-column rows, with no titles of its own; the name starts
      /// empty.
      /// </summary>
      public string clubName = "";

      public ArrayList records = new ArrayList();

      public C1065aux2()
      {
      }

      /// <summary>
      /// Appends one six-column row at the end of the list.
      /// </summary>
      public void addRecord(string a, string b, string c, string d, string e, string f)
      {
        records.Add(new C1065aux2record(a, b, c, d, e, f));
      }
    }

    /// <summary>
    /// One six-column row for C1065aux2; all values are stored as text.
    /// </summary>
    public class C1065aux2record
    {
      public string a = "";
      public string b = "";
      public string c = "";
      public string d = "";
      public string e = "";
      public string f = "";
      public C1065aux2record(string a, string b, string c, string d, string e, string f)
      {
        this.a = a;
        this.b = b;
        this.c = c;
        this.d = d;
        this.e = e;
        this.f = f;
      }
    }

    public class CWithdrawal
    {
      /// <summary>
      /// Defaults to the moment the object is created, not to any transaction date, until the
      /// caller sets it.
      /// </summary>
      public DateTime Date = DateTime.Now;
      public int Transaction = 0;
    }

    /// <summary>
    /// One distribution amount for a member, with a numeric type code; all three values are set
    /// only by the constructor's arguments.
    /// </summary>
    public class CDistRecord
    {
      public int member = 0;
      public int type = 0;
      public double amount = 0;

      public CDistRecord(int member, int type, double amount)
      {
        this.member = member;
        this.type = type;
        this.amount = amount;
      }
    }

    /// <summary>
    /// Collects contact details and unit and distribution totals for one member; the numeric totals
    /// start at 0 and are filled in by the caller.
    /// </summary>
    public class DistMember
    {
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
      public bool Withdrawn = false;
      public double CashWithdrawn = 0;
      public double StockWithdrawn = 0;
      public double StartUnits = 0;
      public double EndUnits = 0;
      public double StartUnitsPlusAnnounced = 0;
      public double EndUnitsPlusAnnounced = 0;
      public double TotalDistributed = 0;

      /// <summary>
      /// Sets only the name; all address, contact and total fields keep their empty or zero
      /// defaults.
      /// </summary>
      public DistMember(string FirstName, string LastName)
      {
        this.FirstName = FirstName;
        this.LastName = LastName;
      }

      /// <summary>
      /// Copies the name, address, SSN and home phone from a Member and marks the member as
      /// withdrawn from the balance.
      /// </summary>
      public DistMember(Member member)
      {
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
        // Only an exact zero balance counts as withdrawn, so a balance of 0.01 leaves Withdrawn
        // false.
        Withdrawn = member.Balance == 0;
      }
    }

    /// <summary>
    /// A merger lot for Form 8949, matched with the capital gain distribution paid on it.
    /// </summary>
    public class Merger8949
    {
      public string symbol = "";
      public string name = "";
      /// <summary>
      /// Both dates are default(DateTime) until the caller sets them.
      /// </summary>
      public DateTime tax_date;
      public DateTime date;
      public double cost_basis = 0;
      public double sale_basis = 0;
      public double gain = 0;
      public double shares = 0;
      /// <summary>
      /// A value of 0 means no distribution has been matched to this lot yet.
      /// </summary>
      public double additional_gain = 0;
      public int transaction = 0;
      public int security = 0;
      public int tax_lot = 0;

      /// <summary>
      /// Worked out again on every read from the two dates and additional_gain, so changing any of
      /// them changes the result.
      /// </summary>
      public int gain_type
      {
        get { return Main.Get_Gain_Type(date, tax_date, additional_gain); }
      }

      /// <summary>
      /// Any nonzero amount counts as set, including a negative one such as -5.
      /// </summary>
      public bool is_gain_set
      {
        get { return additional_gain != 0; }
      }
    }

    /// <summary>
    /// A capital gain distribution that may belong to a merger.
    /// </summary>
    public class Gain8949
    {
      /// <summary>
      /// Identifies the distribution by security and date; the processed flag starts false and is
      /// left for the caller to set.
      /// </summary>
      public int security = 0;
      public DateTime date;
      public double amount = 0;
      public int type = 0;
      public bool processed = false;
    }

    public partial class C565
    {

      /// <summary>
      /// Every field in this part starts false, including the generated flag.
      /// </summary>
      public bool generated = false;   public bool c1_1 = false;
      public bool c1_3 = false;        public bool c1_7 = false;
      public bool c1_4 = false;

      public bool c2_10 = false;       public bool c2_11 = false;
      public bool c2_12 = false;       public bool c2_13 = false;
      public bool c2_14 = false;       public bool c2_15 = false;
      public bool c2_16 = false;       public bool c2_17 = false;
      public bool c2_18 = false;       public bool c2_19 = false;
      public bool c2_20 = false;       public bool c2_21 = false;
      public bool c2_22 = false;       public bool c2_23 = false;
      public bool c2_24 = false;       public bool c2_25 = false;
      public bool c2_26 = false;       public bool c2_27 = false;
      public bool c2_28 = false;       public bool c2_29 = false;
      public bool c2_30 = false;       public bool c2_31 = false;
      public bool c2_32 = false;       public bool c2_33 = false;
      public bool c2_34 = false;       public bool c2_35 = false;
      public bool c2_40 = false;       public bool c2_41 = false;
      public bool c2_42 = false;       public bool c2_44 = false;
      public bool c2_45 = false;       public bool c2_46 = false;
      public bool c2_47 = false;       public bool c2_48 = false;
      public bool c2_49 = false;       public bool c2_50 = false;
      public bool c2_51 = false;       public bool c2_53 = false;
      public bool c2_54 = false;       public bool c2_60 = false;
      public bool c2_61 = false;       public bool c2_62 = false;
      public bool c2_63 = false;       public bool c2_64 = false;
      public bool c2_65 = false;       public bool c2_66 = false;
      public bool c2_67 = false;       public bool c2_68 = false;
      public bool c2_69 = false;       public bool c2_70 = false;
      public bool c2_71 = false;       public bool c2_72 = false;
      public bool c2_74 = false;

      /// <summary>
      /// Starts unchecked like the other checkboxes here.
      /// </summary>
      public bool c3_1 = false;
    }//Class C565
  }
}
