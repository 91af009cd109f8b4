/*
 * Loads and saves New Jersey tax form data for the current club in two tables named with the
 * club's database prefix: one club-level row in ICA_TAX10_NJ_1065 and one row per member in
 * ICA_TAX10_NJ_K1. getK1_NJ and get1065_NJ run parameterized selects keyed on club.ID (and the
 * member ID for K1) and copy the first matching row into a new form object. AlreadyGenerated_NJ
 * runs the same club-level query only to test whether a row exists. InsertK1_NJ writes one member
 * row from a CK1_NJ; its column list matches the one getK1_NJ reads back.
 */
using System;
using System.Data;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting 
{
	/// <summary>
	/// Creates tax forms for printing.
	/// </summary>
	public partial class ReportTaxPrinter2010 : Report
	{
		/// <summary>
		/// Returns a new CK1_NJ filled from the row matching both the current club and MemberID;
		/// when no row matches, the object keeps its constructor defaults instead of being null, so
		/// callers get no signal that nothing was found.
		/// </summary>
		public CK1_NJ getK1_NJ(int MemberID)
		{
			CK1_NJ ret = new CK1_NJ();
			
			// The table name is joined with club.DB.Prefix as text, while the club and member
			// values go in as @club and @member parameters bound just below.
			IDbCommand dbCmd = club.DB.Cmd(
				"select * " + 
				" from "+club.DB.Prefix+"ICA_TAX10_NJ_K1 " + 
				" where tnj2_club = " +
				"	@club and tnj2_member="+
				"	@member");

			club.DB.Param(dbCmd, "@club", club.ID);
			club.DB.Param(dbCmd, "@member", MemberID);
			using (IDataReader dr = dbCmd.ExecuteReader()) 
			{
				// Only the first row is read, so if several rows share the same club and member,
				// the rest are ignored; each direct cast throws InvalidCastException on DBNull, so
				// every column read here must be non-null.
				if (dr.Read()) 
				{
					ret.name = (string)dr["tnj2_name"];
					ret.ssn = (string)dr["tnj2_ssn"];
					ret.address = (string)dr["tnj2_address"];
					ret.city = (string)dr["tnj2_city"];
					ret.state = (string)dr["tnj2_state"];
					ret.zip = (string)dr["tnj2_zip"];
					ret.club_name = (string)dr["tnj2_club_name"];
					ret.club_ein = (string)dr["tnj2_club_ein"];
					ret.club_address = (string)dr["tnj2_club_address"];
					ret.club_city = (string)dr["tnj2_club_city"];
					ret.club_state = (string)dr["tnj2_club_state"];
					ret.club_zip = (string)dr["tnj2_club_zip"];
					ret.res_status = (string)dr["tnj2_res_status"];
					// start_date is the one DateTime field in this object, and InsertK1_NJ writes
					// it back through the same field, so the column must come back as a DateTime
					// value.
					ret.start_date = (DateTime)dr["tnj2_start_date"];
					ret.d1_1 = (string)dr["tnj2_d1_1"];
					ret.d1_2 = (string)dr["tnj2_d1_2"];
					ret.d2_1 = (string)dr["tnj2_d2_1"];
					ret.d2_2 = (string)dr["tnj2_d2_2"];
					ret.d3_1 = (string)dr["tnj2_d3_1"];
					ret.d3_2 = (string)dr["tnj2_d3_2"];
					ret.line1 = (string)dr["tnj2_line1"];
					ret.line1b = (string)dr["tnj2_line1b"];
					ret.line4 = (string)dr["tnj2_line4"];
					ret.line4b = (string)dr["tnj2_line4b"];
					ret.line6 = (string)dr["tnj2_line6"];
					ret.line6b = (string)dr["tnj2_line6b"];
					// c1 to c3 are unboxed straight to bool, so the provider must return these
					// columns as System.Boolean; a numeric flag type would make the cast throw.
					ret.c1 = (bool)dr["tnj2_c1"];
					ret.c2 = (bool)dr["tnj2_c2"];
					ret.c3 = (bool)dr["tnj2_c3"];
				}

			}
			return ret;
		}

		/// <summary>
		/// Returns a new C1065NJ filled from the current club's club-level row, or a default object
		/// when the club has none; the fields below are copied in a fixed order but the order has
		/// no effect.
		/// </summary>
		public C1065NJ get1065_NJ() 
		{
			C1065NJ ret= new C1065NJ();
			
			IDbCommand dbCmd = club.DB.Cmd(
				"select * " + 
				" from "+club.DB.Prefix+"ICA_TAX10_NJ_1065 " + 
				" where tnj1_club = " +
				"	@club");

			club.DB.Param(dbCmd, "@club", club.ID);
			using (IDataReader dr = dbCmd.ExecuteReader()) 
			{
				// Only the first matching row is used; all casts below are exact unboxing, so a
				// null or differently typed column throws rather than being converted.
				if (dr.Read()) 
				{
					ret.online = (bool)dr["tnj1_online"];
					ret.club_ein = (string)dr["tnj1_club_ein"];
					ret.club_factor = (string)dr["tnj1_club_factor"];
					ret.club_activity = (string)dr["tnj1_club_activity"];
					// club_start_date is read as a string here, unlike the K1 start_date, which is
					// a DateTime.
					ret.club_start_date = (string)dr["tnj1_club_start_date"];
					ret.club_name = (string)dr["tnj1_club_name"];
					ret.club_address = (string)dr["tnj1_club_address"];
					ret.club_city = (string)dr["tnj1_club_city"];
					ret.club_state = (string)dr["tnj1_club_state"];
					ret.club_zip = (string)dr["tnj1_club_zip"];
					// The counts are unboxed as Int32, so a column that comes back as a wider or
					// narrower integer type would make this cast fail.
					ret.num_res = (int)dr["tnj1_num_res"];
					ret.num_with = (int)dr["tnj1_num_with"];
					ret.num_without = (int)dr["tnj1_num_without"];
					ret.line5 = (string)dr["tnj1_line5"];
					ret.line6 = (string)dr["tnj1_line6"];
					ret.line8 = (string)dr["tnj1_line8"];
					ret.line10 = (string)dr["tnj1_line10"];
					ret.line11 = (string)dr["tnj1_line11"];
					ret.line12 = (string)dr["tnj1_line12"];
					ret.line13b = (string)dr["tnj1_line13b"];
					ret.line13c = (string)dr["tnj1_line13c"];
					ret.line14 = (string)dr["tnj1_line14"];
					ret.interest_us = (string)dr["tnj1_interest_us"];
					ret.interest_nj = (string)dr["tnj1_interest_nj"];
					ret.line15g = (string)dr["tnj1_line15g"];
					ret.line15h = (string)dr["tnj1_line15h"];
					ret.line16 = (string)dr["tnj1_line16"];
					ret.line16b = (string)dr["tnj1_line16b"];
					ret.line19 = (string)dr["tnj1_line19"];
					ret.line19b = (string)dr["tnj1_line19b"];
					ret.line21 = (string)dr["tnj1_line21"];
					ret.line21b = (string)dr["tnj1_line21b"];
					ret.c1 = (bool)dr["tnj1_c1"];
					ret.c2 = (bool)dr["tnj1_c2"];
					ret.c3 = (bool)dr["tnj1_c3"];
					ret.c4 = (bool)dr["tnj1_c4"];
					ret.c5 = (bool)dr["tnj1_c5"];
					ret.c6 = (bool)dr["tnj1_c6"];
					ret.c7 = (bool)dr["tnj1_c7"];
					ret.c8 = (bool)dr["tnj1_c8"];
					ret.c9 = (bool)dr["tnj1_c9"];
					ret.c10 = (bool)dr["tnj1_c10"];
					ret.p100_num_res = (int)dr["tnj1_p100_num_res"];
					ret.p100_num_with = (int)dr["tnj1_p100_num_with"];
					ret.p100_num_without = (int)dr["tnj1_p100_num_without"];
					// A boxed decimal can only be unboxed as decimal, so the inner (decimal) cast
					// is required before converting to double; writing (double) alone would throw,
					// and the double result may not hold the stored amount exactly (0.10 becomes
					// the nearest binary fraction).
					ret.p100_money_res = (double)(decimal)dr["tnj1_p100_money_res"];
					ret.p100_money_with = (double)(decimal)dr["tnj1_p100_money_with"];
					ret.p100_money_without = (double)(decimal)dr["tnj1_p100_money_without"];
					// p100_corporate_factor is unboxed as int, whereas the similarly named
					// club_factor above is read as a string.
					ret.p100_corporate_factor = (int)dr["tnj1_p100_corporate_factor"];
					ret.p100_total_fee = (double)(decimal)dr["tnj1_p100_total_fee"];
					ret.p100_club_name = (string)dr["tnj1_p100_club_name"];
					ret.p100_club_address = (string)dr["tnj1_p100_club_address"];
					ret.p100_club_city = (string)dr["tnj1_p100_club_city"];
					ret.p100_club_state = (string)dr["tnj1_p100_club_state"];
					ret.p100_club_zip = (string)dr["tnj1_p100_club_zip"];
					ret.p100_line1 = (double)(decimal)dr["tnj1_p100_line1"];
					ret.p100_line2 = (double)(decimal)dr["tnj1_p100_line2"];
					ret.p100_line3 = (double)(decimal)dr["tnj1_p100_line3"];
					ret.p100_line4 = (double)(decimal)dr["tnj1_p100_line4"];
					ret.p100_line5 = (double)(decimal)dr["tnj1_p100_line5"];
					ret.p100_line6 = (double)(decimal)dr["tnj1_p100_line6"];
					ret.p100_line7 = (double)(decimal)dr["tnj1_p100_line7"];
					ret.p100_line8 = (double)(decimal)dr["tnj1_p100_line8"];
					ret.p100_line9 = (double)(decimal)dr["tnj1_p100_line9"];
					ret.p100_vendor_id = (string)dr["tnj1_p100_vendor_id"];
					ret.p100_scanband_line = (string)dr["tnj1_p100_scanband_line"];
					ret.p100_ein = (string)dr["tnj1_p100_ein"];
					ret.p100_amended = (bool)dr["tnj1_p100_amended"];
					ret.p100_refund = (double)(decimal)dr["tnj1_p100_refund"];
					// The schedule L date fields are kept as strings, so no date parsing or format
					// check happens when they are loaded.
					ret.schL_c1_date_1 = (string)dr["tnj1_schL_c1_date_1"];
					ret.schL_c1_date_2 = (string)dr["tnj1_schL_c1_date_2"];
					ret.schL_c1_date_3 = (string)dr["tnj1_schL_c1_date_3"];
					ret.schL_c2_date_1 = (string)dr["tnj1_schL_c2_date_1"];
					ret.schL_c2_date_2 = (string)dr["tnj1_schL_c2_date_2"];
					ret.schL_c2_date_3 = (string)dr["tnj1_schL_c2_date_3"];
					ret.schL_line5a = (double)(decimal)dr["tnj1_schL_line5a"];
					ret.schL_line6a = (double)(decimal)dr["tnj1_schL_line6a"];
					ret.schL_line8a = (double)(decimal)dr["tnj1_schL_line8a"];
					ret.schL_line8b = (double)(decimal)dr["tnj1_schL_line8b"];
					ret.schL_line8c = (double)(decimal)dr["tnj1_schL_line8c"];
					ret.schL_line8d = (double)(decimal)dr["tnj1_schL_line8d"];
					ret.schL_line8f = (double)(decimal)dr["tnj1_schL_line8f"];
					ret.schL_line10a = (double)(decimal)dr["tnj1_schL_line10a"];
					ret.schL_line10f = (double)(decimal)dr["tnj1_schL_line10f"];
					ret.schL_line11a = (double)(decimal)dr["tnj1_schL_line11a"];
					ret.schL_line11f = (double)(decimal)dr["tnj1_schL_line11f"];
					ret.schL_line12d = (double)(decimal)dr["tnj1_schL_line12d"];
					// The last three flags follow the same bool unboxing rule as c1 to c10 above.
					ret.schL_c1 = (bool)dr["tnj1_schL_c1"];
					ret.schL_c2 = (bool)dr["tnj1_schL_c2"];
					ret.schL_c3 = (bool)dr["tnj1_schL_c3"];
				}

			}
			return ret;
		}

		/// <summary>
		/// Returns true as soon as the current club has at least one club-level row; it does not
		/// look at the member K1 table, so member rows may exist while this returns false.
		/// </summary>
		public bool AlreadyGenerated_NJ() 
		{
			// The query selects every column only so that Read can report whether any row came
			// back; no value is used.
			IDbCommand dbCmd = club.DB.Cmd(
				"select * " + 
				" from "+club.DB.Prefix+"ICA_TAX10_NJ_1065 " + 
				" where tnj1_club = " +
				"	@club");

			club.DB.Param(dbCmd, "@club", club.ID);
			using (IDataReader dr = dbCmd.ExecuteReader()) 
			{
				if (dr.Read()) 
					return true;
			}
			return false;
		}


		/// <summary>
		/// Adds one member row for the current club; nothing here checks whether a row for that
		/// club and member already exists.
		/// </summary>
		private void InsertK1_NJ(CK1_NJ k1) 
		{
			// The member key comes from k1.memId rather than a method argument, so the caller must
			// set it before calling, or the row is stored under whatever value memId holds.
			int memId = k1.memId;
			// The column names and the values placeholders must stay in the same order, one to
			// one; adding a field means changing both lists, adding a Param call below and adding
			// the matching read in getK1_NJ.
			IDbCommand dbCmd = club.DB.Cmd( 
				"insert into "+club.DB.Prefix+"ICA_TAX10_NJ_K1 " +
				" (" +
				" tnj2_club " +
				", " +
				" tnj2_member " +
				", " +
				" tnj2_name" +
				"		  , " +
				" tnj2_ssn" +
				"		  , " +
				" tnj2_address" +
				"  , " +
				" tnj2_city" +
				"		  , " +
				" tnj2_state" +
				"		  , " +
				" tnj2_zip" +
				"		  , " +
				" tnj2_club_name" +
				"	  , " +
				" tnj2_club_ein" +
				"	  , " +
				" tnj2_club_address" +
				", " +
				" tnj2_club_city" +
				"	  , " +
				" tnj2_club_state" +
				"   , " +
				" tnj2_club_zip" +
				"	  , " +
				" tnj2_res_status" +
				"   , " +
				" tnj2_start_date" +
				"   , " +
				" tnj2_d1_1" +
				"		  , " +
				" tnj2_d1_2" +
				"		  , " +
				" tnj2_d2_1" +
				"		  , " +
				" tnj2_d2_2" +
				"		  , " +
				" tnj2_d3_1" +
				"		  , " +
				" tnj2_d3_2" +
				"		  , " +
				" tnj2_line1" +
				"		  , " +
				" tnj2_line1b" +
				"	  , " +
				" tnj2_line4" +
				"		  , " +
				" tnj2_line4b" +
				"	  , " +
				" tnj2_line6" +
				"		  , " +
				" tnj2_line6b" +
				"	  , " +
				" tnj2_c1" +
				"		  , " +
				" tnj2_c2" +
				"		  , " +
				" tnj2_c3" +
				"		  ) " +
				" values " +
				" ( " +
				" @club " +
				", " +
				" @member " +
				", " +
				" @name" +
				"		  , " +
				" @ssn" +
				"		  , " +
				" @address" +
				"  , " +
				" @city" +
				"		  , " +
				" @state" +
				"		  , " +
				" @zip" +
				"		  , " +
				" @club_name" +
				"	  , " +
				" @club_ein" +
				"	  , " +
				" @club_address" +
				", " +
				" @club_city" +
				"	  , " +
				" @club_state" +
				"   , " +
				" @club_zip" +
				"	  , " +
				" @res_status" +
				"   , " +
				" @start_date" +
				"   , " +
				" @d1_1" +
				"		  , " +
				" @d1_2" +
				"		  , " +
				" @d2_1" +
				"		  , " +
				" @d2_2" +
				"		  , " +
				" @d3_1" +
				"		  , " +
				" @d3_2" +
				"		  , " +
				" @line1" +
				"		  , " +
				" @line1b" +
				"	  , " +
				" @line4" +
				"		  , " +
				" @line4b" +
				"	  , " +
				" @line6" +
				"		  , " +
				" @line6b" +
				"	  , " +
				" @c1" +
				"		  , " +
				" @c2" +
				"		  , " +
				" @c3" +
				"		  ) " +
				""
				);

			// The club key always comes from the current club, not from the k1 object, so the row
			// belongs to this club whatever club fields k1 carries.
			club.DB.Param(dbCmd, "@club", club.ID);
			club.DB.Param(dbCmd, "@member", memId);
			// Identity and address fields are bound with a StringFormat built with 100, while the
			// status, date-code and line fields further down use 50.
			club.DB.Param(dbCmd, "@name", new StringFormat(100), k1.name);
			club.DB.Param(dbCmd, "@ssn", new StringFormat(100), k1.ssn);
			club.DB.Param(dbCmd, "@address", new StringFormat(100),k1.address);
			club.DB.Param(dbCmd, "@city", new StringFormat(100),k1.city);
			club.DB.Param(dbCmd, "@state", new StringFormat(100),k1.state);
			club.DB.Param(dbCmd, "@zip", new StringFormat(100),k1.zip);
			club.DB.Param(dbCmd, "@club_name", new StringFormat(100),k1.club_name);
			club.DB.Param(dbCmd, "@club_ein", new StringFormat(100),k1.club_ein);
			club.DB.Param(dbCmd, "@club_address", new StringFormat(100),k1.club_address);
			club.DB.Param(dbCmd, "@club_city", new StringFormat(100),k1.club_city);
			club.DB.Param(dbCmd, "@club_state", new StringFormat(100),k1.club_state);
			club.DB.Param(dbCmd, "@club_zip", new StringFormat(100),k1.club_zip);
			club.DB.Param(dbCmd, "@res_status", new StringFormat(50),k1.res_status);
			// start_date and the c1 to c3 flags are bound without a StringFormat, using the plain
			// value overload of Param.
			club.DB.Param(dbCmd, "@start_date", k1.start_date);
			club.DB.Param(dbCmd, "@d1_1", new StringFormat(50),k1.d1_1);
			club.DB.Param(dbCmd, "@d1_2", new StringFormat(50),k1.d1_2);
			club.DB.Param(dbCmd, "@d2_1", new StringFormat(50),k1.d2_1);
			club.DB.Param(dbCmd, "@d2_2", new StringFormat(50),k1.d2_2);
			club.DB.Param(dbCmd, "@d3_1", new StringFormat(50),k1.d3_1);
			club.DB.Param(dbCmd, "@d3_2", new StringFormat(50),k1.d3_2);
			club.DB.Param(dbCmd, "@line1", new StringFormat(50),k1.line1);
			club.DB.Param(dbCmd, "@line1b", new StringFormat(50),k1.line1b);
			club.DB.Param(dbCmd, "@line4", new StringFormat(50),k1.line4);
			club.DB.Param(dbCmd, "@line4b", new StringFormat(50),k1.line4b);
			club.DB.Param(dbCmd, "@line6", new StringFormat(50),k1.line6);
			club.DB.Param(dbCmd, "@line6b", new StringFormat(50),k1.line6b);
			club.DB.Param(dbCmd, "@c1", k1.c1);
			club.DB.Param(dbCmd, "@c2", k1.c2);
			club.DB.Param(dbCmd, "@c3", k1.c3);

			// The insert runs on its own with no transaction in this method, so a failure throws
			// to the caller and no partial row handling happens here.
			dbCmd.ExecuteNonQuery();

		}

	}
}
