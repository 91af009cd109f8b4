/*
 * Loads and saves one club's Indiana partnership return data through club.DB, and defines plain
 * holders for federal return pages, supplements and distribution figures. get65_IN and
 * AlreadyGenerated_IN run the same lookup on the 1065 table keyed by club.ID, so a true result
 * from AlreadyGenerated_IN means get65_IN will find a row. Insert65_IN writes that row and then
 * reads back the new identity value. InsertK1_IN writes one row per member to the K1 table, and
 * MembersWithK1s_IN maps those rows back onto the club's loaded Member objects. The nested classes
 * are field bags filled elsewhere, most with string or flag defaults and ArrayLists of records.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
public partial class ReportTaxPrinter2010 : Report {

	#region 1065

	/// <summary>
	/// Returns the information for the indiana 1065 form.
	/// </summary>
	/// <returns></returns>
	public C65IN get65_IN()
	{
		// summary
		C65IN i1065 = new C65IN();
		// Filters only by club, so every column of the matching row is returned; only the first
		// row is ever read below.
		IDbCommand cmd = club.DB.Cmd(
			 "select * "
			+ "from " + club.DB.Prefix + "ICA_TAX10_IN_1065 "
			+ "where tin1_club =      @club");
		club.DB.Param(cmd,"@club",club.ID);
		using (IDataReader rdr = cmd.ExecuteReader()) { 
			// With no row the object is returned as constructed; with several rows for the club,
			// only the first one the reader yields is used.
			if(rdr.Read()) {
				// Direct casts assume no column is NULL: a DBNull value makes the cast throw
				// InvalidCastException.
				i1065.club_name = (string) rdr["tin1_club_name"];
				i1065.club_ein = (string) rdr["tin1_club_ein"];
				i1065.club_address = (string) rdr["tin1_club_address"];
				i1065.club_business_code = (string) rdr["tin1_club_business_code"];
				i1065.club_city = (string) rdr["tin1_club_city"];
				i1065.club_state = (string) rdr["tin1_club_state"];
				i1065.club_zip = (string) rdr["tin1_club_zip"];
				i1065.club_phone = (string) rdr["tin1_club_phone"];
				i1065.club_county = (string) rdr["tin1_club_county"];
				i1065.club_founding_state = (string) rdr["tin1_club_founding_state"];
				i1065.club_founding_year = (string) rdr["tin1_club_founding_year"];
				i1065.initial_return_year	= (string) rdr["tin1_initial_return_year"];
				i1065.year_start_month = (string) rdr["tin1_year_start_month"];
				i1065.year_start_day = (string) rdr["tin1_year_start_day"];
				i1065.year_end_month = (string) rdr["tin1_year_end_month"];
				i1065.year_end_day = (string) rdr["tin1_year_end_day"];
				i1065.year_end_year = (string) rdr["tin1_year_end_year"];
				i1065.c_llc = (bool) rdr["tin1_c_llc"];
				i1065.c_amended = (bool) rdr["tin1_c_amended"];
				i1065.c_final = (bool) rdr["tin1_c_final"];
				i1065.c_initial = (bool) rdr["tin1_c_initial"];
				i1065.c_cash = (bool) rdr["tin1_c_cash"];
				i1065.c_extension = (bool) rdr["tin1_c_extension"];
				i1065.c_member_of_other = (bool) rdr["tin1_c_member_of_other"];
				// Unboxing needs the column to come back as Int32 exactly; any other integer width
				// throws InvalidCastException.
				i1065.num_partners = (int) rdr["tin1_num_partners"];
				i1065.num_nonres_partners = (int) rdr["tin1_num_nonres_partners"];
				// Money columns arrive boxed as decimal, so they are unboxed to decimal first and
				// then converted; a direct (double) cast of the boxed value would throw.
				// Converting to double can drop digits beyond about 15 significant figures.
				i1065.line1 = (double) (decimal) rdr["tin1_line1"];
				i1065.line2e = (double) (decimal) rdr["tin1_line2e"];
				i1065.line2g = (double) (decimal) rdr["tin1_line2g"];
				i1065.line3 = (double) (decimal) rdr["tin1_line3"];
				i1065.line4 = (double) (decimal) rdr["tin1_line4"];
			}
		}
		// Callers get a non-null object even when no row exists, so use AlreadyGenerated_IN to
		// tell a stored return from an empty one.
		return i1065;
	}

	/// <summary>
	/// Inserts one 1065 row for the current club and returns its identity value. It does not check
	/// for an existing row, so a second call for the same club adds another row, and get65_IN then
	/// reads whichever comes first.
	/// </summary>
	private int Insert65_IN(C65IN i1065)
	{
		// Stays 0 if the identity query returns no row.
		int id = 0;

		// Columns and values are matched by position, so a column added or moved here must be
		// added or moved at the same place in the values list and given a parameter below.
		IDbCommand cmda = club.DB.Cmd(
			"insert into " + club.DB.Prefix + "ICA_TAX10_IN_1065 "
			+ "       (tin1_club  "
			+ "       			   , tin1_club_name,"
			+ "					   tin1_club_ein,"
			+ "					   tin1_club_address,"
			+ "					   tin1_club_business_code,"
			+ "					   tin1_club_city,"
			+ "					   tin1_club_state,"
			+ "					   tin1_club_zip,"
			+ "					   tin1_club_phone,"
			+ "					   tin1_club_county,"
			+ "					   tin1_club_founding_state,"
			+ "					   tin1_club_founding_year,"
			+ "					   tin1_initial_return_year,"
			+ "					   tin1_year_start_month,"
			+ "					   tin1_year_start_day,"
			+ "					   tin1_year_end_month,"
			+ "					   tin1_year_end_day,"
			+ "					   tin1_year_end_year,"
			+ "					   tin1_c_llc,"
			+ "					   tin1_c_amended,"
			+ "					   tin1_c_final,"
			+ "					   tin1_c_initial,"
			+ "					   tin1_c_cash,"
			+ "					   tin1_c_extension,"
			+ "					   tin1_c_member_of_other,"
			+ "					   tin1_num_partners,"
			+ "					   tin1_num_nonres_partners,"
			+ "					   tin1_line1,"
			+ "					   tin1_line2e,"
			+ "					   tin1_line2g,"
			+ "					   tin1_line3,"
			+ "					   tin1_line4"
			+ "   )"
			+ " values ("
			+ " @club                ,"
			+ " @club_name    ,"
			+ " @club_ein    ,"
			+ " @club_address	    ,"
			+ " @club_business_code		    ,"
			+ " @club_city    ,"
			+ " @club_state    ,"
			+ " @club_zip    ,"
			+ " @club_phone 			    ,"
			+ " @club_county			    ,"
			+ " @club_founding_state	    ,"
			+ " @club_founding_year	    ,"
			+ " @initial_return_year	    ,"
			+ " @year_start_month	    ,"
			+ " @year_start_day,"
			+ " @year_end_month,"
			+ " @year_end_day,"
			+ " @year_end_year    ,"
			+ " @c_llc    ,"
			+ " @c_amended	    ,"
			+ " @c_final			    ,"
			+ " @c_initial,"
			+ " @c_cash    ,"
			+ " @c_extension    ,"
			+ " @c_member_of_other,"
			+ " @num_partners,"
			+ " @num_nonres_partners    ,"
			+ " @line1    ,"
			+ " @line2e,"
			+ " @line2g    ,"
			+ " @line3    ,"
			+ " @line4    )");
		// The club key comes from the current club, not from the passed object.
		club.DB.Param(cmda,"@club",club.ID);
		club.DB.Param(cmda,"@club_name",new StringFormat(100),i1065.club_name);
		club.DB.Param(cmda,"@club_ein",new StringFormat(100),i1065.club_ein);
		club.DB.Param(cmda,"@club_address",new StringFormat(100),i1065.club_address);
		club.DB.Param(cmda,"@club_business_code",new StringFormat(100),i1065.club_business_code);
		club.DB.Param(cmda,"@club_city",new StringFormat(100),i1065.club_city);
		club.DB.Param(cmda,"@club_state",new StringFormat(100),i1065.club_state);
		club.DB.Param(cmda,"@club_zip",new StringFormat(100),i1065.club_zip);
		club.DB.Param(cmda,"@club_phone",new StringFormat(100),i1065.club_phone);
		club.DB.Param(cmda,"@club_county",new StringFormat(100),i1065.club_county);
		club.DB.Param(cmda,"@club_founding_state",new StringFormat(100),i1065.club_founding_state);
		club.DB.Param(cmda,"@club_founding_year",new StringFormat(100),i1065.club_founding_year);
		club.DB.Param(cmda,"@initial_return_year",new StringFormat(100),i1065.initial_return_year);
		club.DB.Param(cmda,"@year_start_month",new StringFormat(100),i1065.year_start_month);
		club.DB.Param(cmda,"@year_start_day",new StringFormat(100),i1065.year_start_day);
		club.DB.Param(cmda,"@year_end_month",new StringFormat(100),i1065.year_end_month);
		club.DB.Param(cmda,"@year_end_day",new StringFormat(100),i1065.year_end_day);
		club.DB.Param(cmda,"@year_end_year",new StringFormat(100),i1065.year_end_year);
		// Flags and counts use the Param overload without a format object.
		club.DB.Param(cmda,"@c_llc",i1065.c_llc);
		club.DB.Param(cmda,"@c_amended",i1065.c_amended);
		club.DB.Param(cmda,"@c_final",i1065.c_final);
		club.DB.Param(cmda,"@c_initial",i1065.c_initial);
		club.DB.Param(cmda,"@c_cash",i1065.c_cash);
		club.DB.Param(cmda,"@c_extension",i1065.c_extension);
		club.DB.Param(cmda,"@c_member_of_other",i1065.c_member_of_other);
		club.DB.Param(cmda,"@num_partners",i1065.num_partners);
		club.DB.Param(cmda,"@num_nonres_partners",i1065.num_nonres_partners);
		// The double-to-decimal conversion throws OverflowException for NaN, infinity or values
		// outside the decimal range; an ordinary value such as 1234.5 becomes 1234.5m.
		club.DB.Param(cmda,"@line1",new DecimalFormat(19,6),(decimal) i1065.line1);
		club.DB.Param(cmda,"@line2e",new DecimalFormat(19,6),(decimal) i1065.line2e);
		club.DB.Param(cmda,"@line2g",new DecimalFormat(19,6),(decimal) i1065.line2g);
		club.DB.Param(cmda,"@line3",new DecimalFormat(19,6),(decimal) i1065.line3);
		club.DB.Param(cmda,"@line4",new DecimalFormat(19,6),(decimal) i1065.line4);
		// The affected-row count is not used.
		cmda.ExecuteNonQuery();

		// get the new id
		using (IDataReader rdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) {
			// @@IDENTITY is typed numeric and comes back as a decimal, which a direct int cast
			// would reject; going through text works instead, e.g. 42m becomes "42" and then 42. A
			// value above int.MaxValue throws OverflowException.
			if(rdr.Read()) id = int.Parse(rdr[0].ToString());
		}
		return id;
	}

	/// <summary>
	/// Returns an ArrayList with the investment clubs records for the
	/// Indiana 1065.
	/// </summary>
	/// <returns></returns>
	public ArrayList MembersWithK1s_IN()
	{
		// get ids
		IDbCommand cmd = club.DB.Cmd(
			"select tin2_member "
			+ "  from " + club.DB.Prefix + "ICA_TAX10_IN_K1 "
			+ "  where tin2_club =      @club");
		// Binds the current club's id, so only this club's K1 rows are read.
		club.DB.Param(cmd,"@club",club.ID);
		// All members are loaded once and searched linearly for each K1 row, so the cost grows
		// with rows times members.
		ArrayList members = club.loadAllMembers();
		ArrayList members_return = new ArrayList();
		using (IDataReader rdr = cmd.ExecuteReader()) {
			while(rdr.Read()) {
				// Throws InvalidCastException if the member column is NULL or not Int32.
				int member_id = (int) rdr["tin2_member"];
				// A K1 member id with no matching loaded member is skipped with no error; two K1
				// rows for one member add the same Member object twice. Output order follows the
				// reader, not the member list.
				foreach (Member member in members) {
					if(member.ID == member_id) {
						members_return.Add(member);
						// Stops at the first member with a matching ID.
						break;
					}
				}
			}
		}
		return members_return;
	}

	/// <summary>
	/// Writes one K1 row for the current club and k1.memId. Like Insert65_IN it does not look for
	/// an existing row, and it returns nothing, so repeated calls add duplicate rows that
	/// MembersWithK1s_IN will report twice.
	/// </summary>
	private void InsertK1_IN(CK1_IN k1)
	{
		// get some plain values to use
		int member_id = k1.memId;

		// insert
		IDbCommand cmdx = club.DB.Cmd(
			"insert into " + club.DB.Prefix + "ICA_TAX10_IN_K1 "
			+ "        (tin2_club         , "
			+ "\ttin2_member       , "
			+ "   tin2_year_start_month"
			+ "	  , tin2_year_start_day"
			+ "	  , tin2_year_end_month "
			+ "		  , tin2_year_end_day"
			+ "	  , tin2_year_end_year"
			+ "\t\t  , tin2_club_ein "
			+ "	  , tin2_club_name  "
			+ "	  , tin2_ssn   "
			+ "	  , tin2_first_name "
			+ "	  , tin2_last_name   "
			+ "	  , tin2_state   "
			+ "	  , tin2_tax_withheld   "
			+ "	  , tin2_resident   "
			+ "	  , tin2_percentage "
			+ "		  , tin2_line5 "
			+ "	  , tin2_line6 "
			+ "	  , tin2_line8 "
			+ "		  , tin2_line9a "
			+ "		  , tin2_line11  "
			+ "	  , tin2_line14  "
			+ "	  , tin2_line15_2e   "
			+ "	  , tin2_line15a"
			+ "		  )"
			+ " values ( "
			+ "  @club         , "
			+ "	@member       , "
			+ " @year_start_month"
			+ "	  , @year_start_day"
			+ "	  , @year_end_month "
			+ "		  , @year_end_day"
			+ "	  , @year_end_year"
			+ "		  , @club_ein "
			+ "	  , @club_name  "
			+ "	  , @ssn   "
			+ "	  , @first_name "
			+ "	  , @last_name   "
			+ "	  , @state   "
			+ "	  , @tax_withheld   "
			+ "	  , @resident   "
			+ "	  , @percentage "
			+ "		  , @line5 "
			+ "	  , @line6 "
			+ "	  , @line8 "
			+ "		  , @line9a "
			+ "		  , @line11  "
			+ "	  , @line14  "
			+ "	  , @line15_2e   "
			+ "	  , @line15a "
			+ "		  ) ");

		// Columns and values again pair by position; keep both lists and the parameters below in
		// step.
		club.DB.Param(cmdx,"@club",club.ID);
		club.DB.Param(cmdx,"@member",member_id);
		club.DB.Param(cmdx,"@year_start_month",new StringFormat(100),k1.year_start_month);
		club.DB.Param(cmdx,"@year_start_day",new StringFormat(100),k1.year_start_day);
		club.DB.Param(cmdx,"@year_end_month",new StringFormat(100),k1.year_end_month);
		club.DB.Param(cmdx,"@year_end_day",new StringFormat(100),k1.year_end_day);
		club.DB.Param(cmdx,"@year_end_year",new StringFormat(100),k1.year_end_year);
		club.DB.Param(cmdx,"@club_ein",new StringFormat(100),k1.club_ein);
		club.DB.Param(cmdx,"@club_name",new StringFormat(100),k1.club_name);
		club.DB.Param(cmdx,"@ssn",new StringFormat(100),k1.ssn);
		club.DB.Param(cmdx,"@first_name",new StringFormat(100),k1.first_name);
		club.DB.Param(cmdx,"@last_name",new StringFormat(100),k1.last_name);
		club.DB.Param(cmdx,"@state",new StringFormat(100),k1.state);
		club.DB.Param(cmdx,"@tax_withheld",new StringFormat(100),k1.tax_withheld);
		// The resident flag is bound without a format object, unlike the text fields around it.
		club.DB.Param(cmdx,"@resident",k1.resident);
		// Same conversion rule as in Insert65_IN: NaN, infinity or out-of-range doubles throw
		// OverflowException before the insert runs.
		club.DB.Param(cmdx,"@percentage",new DecimalFormat(19,6),(decimal) k1.percentage);
		club.DB.Param(cmdx,"@line5",new DecimalFormat(19,6),(decimal) k1.line5);
		club.DB.Param(cmdx,"@line6",new DecimalFormat(19,6),(decimal) k1.line6);
		club.DB.Param(cmdx,"@line8",new DecimalFormat(19,6),(decimal) k1.line8);
		club.DB.Param(cmdx,"@line9a",new DecimalFormat(19,6),(decimal) k1.line9a);
		club.DB.Param(cmdx,"@line11",new DecimalFormat(19,6),(decimal) k1.line11);
		club.DB.Param(cmdx,"@line14",new DecimalFormat(19,6),(decimal) k1.line14);
		club.DB.Param(cmdx,"@line15_2e",new DecimalFormat(19,6),(decimal) k1.line15_2e);
		club.DB.Param(cmdx,"@line15a",new DecimalFormat(19,6),(decimal) k1.line15a);
		// If this throws, no row is written for this member; rows written by earlier calls are not
		// undone here.
		cmdx.ExecuteNonQuery();
	}

	/// <summary>
	/// Returns whether the forms have been generated for the club already.
	/// </summary>
	/// <returns>true or false.</returns>
	public bool AlreadyGenerated_IN()
	{
		// Uses the same query and key as get65_IN so the two agree on whether a return exists.
		IDbCommand cmd = club.DB.Cmd(
			 "select * "
			+ "from " + club.DB.Prefix + "ICA_TAX10_IN_1065 "
			+ "where tin1_club =      @club");
		club.DB.Param(cmd,"@club",club.ID);
		using (IDataReader rdr = cmd.ExecuteReader()) { 
			if(rdr.Read()) {
				// Returning inside the using block still disposes the reader.
				return true;
			}
		}
		return false;
	}

	#endregion 

	#region 53461

	/// <summary>
	/// Field values for the federal 1065 pages; f1_1, f1_2, f1_3 and c1_2 start prefilled and the
	/// rest start empty or false until set elsewhere.
	/// </summary>
	public class C1065 {
		// global info
		public bool generated = false;
		public string f1_1 = "Finance";
		public string f1_2 = "Investment Club";
		public string f1_3 = "525990";
		public string f1_4 = "";
		public string f1_5 = "";
		public bool c1_1 = false;
		public string f1_7 = "";
		public bool c1_2 = true;
		public string f1_58 = "";
		public bool c1_3 = false;
		public string f1_9 = "";
		public string f1_10 = "";
		public bool c1_4 = false;
		public string f1_15 = "";
		public string f2_201 = "";
		public string f2_202 = "";
		public bool c1_7 = false;
		public string f2_101 = "";
		public string f2_102 = "";
		public string f2_103 = "";
		public string f2_104 = "";
		// Q2
		public bool c2_10 = false;
		public bool c2_11 = false;
		public bool c2_12 = false;
		public bool c2_13 = false;
		public bool c2_14 = false;
		public bool c2_15 = false;
		public bool c2_16 = false;
		public bool c2_17 = false;
		public string f2_18  = "";
		public string f2_19  = "";
		public string f2_20  = "";
		public string f2_21  = "";
		public string f2_22  = "";
		public bool c2_18 = false;
		public bool c2_19 = false;
		public bool c2_20 = false;
		public bool c2_21 = false;
		public bool c2_22 = false;
		public bool c2_23 = false;
		public bool c2_24 = false;
		public bool c2_25 = false;
		public string f3_201  = "";
		public string f3_202  = "";
		public bool c2_26 = false;
		public string f3_75  = "";
		public string f3_11  = "";
		public string f3_12  = "";
		public string f3_13  = "";
		public string f3_14  = "";
		public bool c2_27 = false;
		public bool c2_28 = false;
		public string f3_17  = "";
		public string f3_18  = "";
		public string f3_19  = "";
		public string f3_20  = "";
		public string f3_21  = "";
		public string f3_22  = "";
		public string f3_29  = "";
		public string f3_30  = "";
		public string f3_33  = "";
		public string f3_34  = "";
		public bool c2_29 = false;
		public bool c2_30 = false;
		public bool c2_31 = false;
		public bool c2_32 = false;
		public string f3_55  = "";
		public string f3_56  = "";
		public string f3_57  = "";
		public string f3_58  = "";
		public bool c2_33 = false;
		public bool c2_34 = false;
		public bool c2_35 = false;
		public string f3_103  = "";
		public string f3_104  = "";
		public string f3_85  = "";
		public string f3_86  = "";
		public string f3_91  = "";
		public string f3_92  = "";
		public string f3_95  = "";
		public string f3_96  = "";
		public string f3_97  = "";
		public string f3_98  = "";
		public string f3_99  = "";
		public string f3_100  = "";
		public string f3_101  = "";
		public string f3_102  = "";
		public string f3_105  = "";
		public string f3_106  = "";
		public string f3_107  = "";
		public string f4_201  = "";
		public string f4_202 = "";
		public bool c3_1 = false;
		public string f4_1  = "";
		public string f4_2  = "";
		public string f4_4  = "";
		public string f4_10  = "";
		/// <summary>
		/// Three supplements are built with their title lines and line reference; passing an empty
		/// last argument replaces the "Source" default that C1065aux1 otherwise keeps.
		/// </summary>
		public ReportTaxPrinter2010.C1065aux1 i4f = 
			new ReportTaxPrinter2010.C1065aux1("SUPPLEMENT FOR SCHEDULE K", 
			                               "OTHER PORTFOLIO INCOME",
			                               "2010", "Line 11", "");
		public ReportTaxPrinter2010.C1065aux1 i10 = 
			new ReportTaxPrinter2010.C1065aux1("SUPPLEMENT FOR SCHEDULE K", 
			                               "PORTFOLIO INCOME",
			                               "DEDUCTIONS 2010", "Line 13d", "");
		public ReportTaxPrinter2010.C1065aux1 i22 = 
			new ReportTaxPrinter2010.C1065aux1("SUPPLEMENT FOR SCHEDULE K", 
			                               "PORTFOLIO DISTRIBUTIONS",
			                               "OF MONEY 2010", "Line 19a", "");
		public ReportTaxPrinter2010.C1065aux2 i23 = 
			new ReportTaxPrinter2010.C1065aux2();
	}

	/// <summary>
	/// K-1 page data for one member; IComparable lets an ArrayList.Sort of these order pages by the
	/// last and then the first name taken from f1_7.
	/// </summary>
	public class C1065K1 : System.IComparable {
		public int memId;
		public string userName = "";
		public string f1_4 = "";
		public bool c1_1 = true;
		public string f1_5 = "";
		public bool c1_2 = false;
		public bool c1_3 = false;
		public string f1_6 = "";
		public string f1_7 = "";
		public string f1_8 = "";
		public string f1_9 = "";
		public string f1_10 = "";
		public string f1_11 = "";
		public string f1_12 = "";
		public string f1_13 = "";
		public string f1_14 = "";
		public string f1_15 = "";
		public string f1_16 = "";
		public string f1_17 = "";
		public string f1_18 = "";
		public string f2_2 = "";
		public string f2_3 = "";
		public string f2_15 = "";
		public bool c1_4 = true;
		public bool c1_5 = false;
		public bool c1_7 = false;
		public bool c1_8 = false;
		public string f2_14 = "";
		public string f1_33 = "";
		public string f2_23 = "";
		public string f1_34 = "";
		public string f1_36 = "";
		public string f1_37 = "";
		public string f1_38 = "";
		public string f1_39 = "";
		public string f2_27 = "";
		public string f1_43 = "";
		public string f1_45 = "";
		public string f2_29 = "";
		public string f2_30 = "";
		public string f2_31 = "";
		public string f1_47 = "";
		public string f1_48 = "";
		public string f1_49 = "";
		public string f1_50 = "";
		public string f1_51 = "";
		public string f1_52 = "";
		public bool c2_1 = false;
		public string IRSCenter = "";

		public int CompareTo (object obj) 
		{
			// Any object of another type compares as equal, so mixed lists do not throw here but
			// sort unpredictably.
			if(!(obj is C1065K1)) return 0;
			C1065K1 b = obj as C1065K1;
			// The != test is ordinal, while CompareTo uses culture-aware ordering. Example: "Ann
			// Lee" and "Bob Lee" share last name "Lee", so first names decide and "Ann" sorts
			// before "Bob".
			if (_last_name != b._last_name) {
				return _last_name.CompareTo(b._last_name);
			} 
			return _first_name.CompareTo(b._first_name);
		}

		/// <summary>
		/// Takes the second space-separated word of f1_7: "Mary Ann Smith" gives "Ann", a single
		/// word gives an empty name, and a double space yields an empty token. A null f1_7 throws
		/// NullReferenceException.
		/// </summary>
		private string _last_name
		{
			get {
				string[] names = f1_7.Split(' ');
				if (names.Length <= 1) return "";
				return names[1];
			}
		}
		
		/// <summary>
		/// Returns the first word only when f1_7 has at least two words, so a one-word name gives
		/// empty first and last names and sorts ahead of full names.
		/// </summary>
		private string _first_name
		{
			get {
				string[] names = f1_7.Split(' ');
				if (names.Length <= 1) return "";
				return names[0];
			}
		}
	}

	/// <summary>
	/// One supplement page: three title lines, a 1065 line reference, a column label and rows of
	/// three strings; generated marks that it was filled.
	/// </summary>
	public class C1065aux1 {
		public bool generated = false;
		public string clubName = "";
		public string title1 = "";
		public string title2 = "";
		public string title3 = "";
		public string line1065 = "";
		public string blinker = "Source";
		public ArrayList records = new ArrayList();
		/// <summary>
		/// The parameterless form keeps every default, including the "Source" label.
		/// </summary>
		public C1065aux1(){}
		public C1065aux1(string title1, string title2, 
						 string title3, string line1065, 
						 string blinker)
		{
			this.title1 = title1;
			this.title2 = title2;
			this.title3 = title3;
			this.line1065 = line1065;
			this.blinker = blinker;
		}
		public void addRecord(C1065aux1record record)
		{
			records.Add(record);
		}
		public void addRecord(string a, string b, string c)
		{
			records.Add(new C1065aux1record(a,b,c));
		}
		public C1065aux1record getRecord(int i)
		{
			// Throws ArgumentOutOfRangeException for an index outside 0..Count-1, and
			// InvalidCastException if something other than a C1065aux1record was added to records
			// directly.
			return (C1065aux1record) records[i];
		}
	}

	/// <summary>
	/// One three-column row of a C1065aux1 supplement.
	/// </summary>
	public class C1065aux1record {
		public string a = "";
		public string b = "";
		public string c = "";
		public C1065aux1record(){}
		public C1065aux1record(string a, string b, string c)
		{
			this.a = a;
			this.b = b;
			this.c = c;
		}
	}

	/// <summary>
	/// Supplement with six-column rows; unlike C1065aux1 it has no title fields.
	/// </summary>
	public class C1065aux2 {
		public bool generated = false;
		public string clubName = "";
		public string line1065 = "Line 19b";
		public ArrayList records = new ArrayList();
		public C1065aux2(){}
		public void addRecord(C1065aux2record record)
		{
			records.Add(record);
		}
		public void addRecord(string a, string b, string c, 
			                  string d, string e, string f)
		{
			records.Add(new C1065aux2record(a,b,c,d,e,f));
		}
		public C1065aux2record getRecord(int i)
		{
			// Same index and cast rules as C1065aux1.getRecord.
			return (C1065aux2record) records[i];
		}
	}

	/// <summary>
	/// One six-column row of a C1065aux2 supplement.
	/// </summary>
	public class C1065aux2record {
		public string a = "";
		public string b = "";
		public string c = "";
		public string d = "";
		public string e = "";
		public string f = "";
		public C1065aux2record(){}
		public C1065aux2record(string a, string b, string c, 
							   string d, string e, string f)
		{
			this.a = a;
			this.b = b;
			this.c = c;
			this.d = d;
			this.e = e;
			this.f = f;
		}
	}

	/// <summary>
	/// Two independent record lists with parallel add and get methods; the summary strings are set
	/// by callers.
	/// </summary>
	public class CSchedD {
		public bool generated = false;
		public string amended = "";
		public string club_name = "";
		public string club_name_ein = "";
		public string tin0 = "";
		public string tin1 = "";
		public string stcg_all = "";
		public string stcg_all_pm5 = "";
		public string gain_dis = "";
		public string gain_dis_pm5 = "";
		public string ltcg_all = "";
		public string ltcg_all_pm5 = "";
		public string gains_all = "";
		public ArrayList stcgRecords = new ArrayList();
		public ArrayList ltcgRecords = new ArrayList();
		public void addStcgRecord(CSchedDrecord record) 
		{
			stcgRecords.Add(record);
		}
		/// <summary>
		/// Index overloads insert before the given position; index must be 0 to Count, where Count
		/// appends, otherwise ArgumentOutOfRangeException.
		/// </summary>
		public void addStcgRecord(CSchedDrecord record, int index) 
		{
			stcgRecords.Insert(index,record);
		}
		public void addStcgRecord(string a, string b, string c, 
								  string d, string e, string f)
		{
			stcgRecords.Add(new CSchedDrecord(a,b,c,d,e,f));
		}
		public void addStcgRecord(string a, string b, string c, 
			string d, string e, string f, int index)
		{
			stcgRecords.Insert(index, new CSchedDrecord(a,b,c,d,e,f));
		}
		/// <summary>
		/// Throws for an index outside 0..Count-1 or a non-CSchedDrecord element.
		/// </summary>
		public CSchedDrecord getStcgRecord(int i)
		{
			return (CSchedDrecord) stcgRecords[i];
		}
		public void addLtcgRecord(CSchedDrecord record) 
		{
			ltcgRecords.Add(record);
		}
		public void addLtcgRecord(CSchedDrecord record, int index) 
		{
			ltcgRecords.Insert(index,record);
		}
		public void addLtcgRecord(string a, string b, string c, 
			string d, string e, string f)
		{
			ltcgRecords.Add(new CSchedDrecord(a,b,c,d,e,f));
		}
		public void addLtcgRecord(string a, string b, string c, 
			string d, string e, string f, int index)
		{
			ltcgRecords.Insert(index,new CSchedDrecord(a,b,c,d,e,f));
		}
		public CSchedDrecord getLtcgRecord(int i)
		{
			return (CSchedDrecord) ltcgRecords[i];
		}
	}

	/// <summary>
	/// One six-column row stored in either CSchedD list.
	/// </summary>
	public class CSchedDrecord {
		public string a = "";
		public string b = "";
		public string c = "";
		public string d = "";
		public string e = "";
		public string f = "";
		public CSchedDrecord(){}
		public CSchedDrecord(string a, string b, string c, 
			string d, string e, string f)
		{
			this.a = a;
			this.b = b;
			this.c = c;
			this.d = d;
			this.e = e;
			this.f = f;
		}
	}

	public partial class C565 {
		// global info
		public bool generated = false;
		/// <summary>
		/// Every flag here starts false; only flags set true by callers change the printed page.
		/// </summary>
		public bool c1_1 = false;
		public bool c1_3 = false;
		public bool c1_4 = false;
		public bool c1_7 = false;

		//Q2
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
	/// Data structure to hold a withdrawal from the bank.
	/// </summary>
	public class CWithdrawal {
		/// <summary>
		/// Date takes DateTime.Now, local time, when the object is created, so an unset withdrawal
		/// carries its creation time.
		/// </summary>
		public int Transaction = 0;
		public DateTime Date = DateTime.Now;
	}

	/// <summary>
	/// One distribution amount for a member id; type is an int code not interpreted in this class.
	/// </summary>
	public class CDistRecord {
		public int member;
		public int type;
		public double amount;
		public CDistRecord(int member, int type, double amount)
		{
			this.member = member;
			this.type = type;
			this.amount = amount;
		}
	}

	/// <summary>
	/// Data structure to hold info on each member for 
	/// the 1093 and 2106 forms.
	/// </summary>
	public class DistMember {
		/// <summary>
		/// Totals and unit counts start at zero and the contact strings at empty until filled by
		/// callers.
		/// </summary>
		public bool Withdrawn = false;
		public double CashWithdrawn = 0;
		public double StockWithdrawn = 0;
		public double StartUnits = 0;
		public double EndUnits = 0;
		public double StartUnitsPlusAnnounced = 0;
		public double EndUnitsPlusAnnounced = 0;
		public double TotalDistributed = 0;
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
		/// Sets only the names; address fields stay empty and Withdrawn stays false.
		/// </summary>
		public DistMember(string FirstName, string LastName)
		{
			this.FirstName = FirstName;
			this.LastName = LastName;
		}
		/// <summary>
		/// Copies the member's contact details, taking the phone from HomePh.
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
			// Exact equality: any nonzero balance, however small, leaves Withdrawn false.
			Withdrawn = (member.Balance == 0);
		}
	}

	#endregion
}

}
