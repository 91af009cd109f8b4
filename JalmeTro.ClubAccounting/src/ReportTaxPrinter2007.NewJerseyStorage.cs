/*
 * Stores and loads a club's state tax return data in two tables whose names start with the
 * database prefix: one row per club for the return, and one row per club and member for each
 * member's share statement. CK1_NJ and C1065NJ only hold fields. getK1_NJ and get1065_NJ fill them
 * from the first matching row and leave the holder's initial values when nothing matches.
 * AlreadyGenerated_NJ runs the same club query as get1065_NJ but only reports whether a row
 * exists. InsertK1_NJ writes one member row as a new insert, keyed by the current club ID and the
 * holder's memId.
 */
using System;
using System.Data;
using System.Web;
using JalmeTro.Data;
using JalmeTro.Util;
using System.Data.SqlClient;

namespace JalmeTro.ClubAccounting {
	public partial class ReportTaxPrinter2007 : Report {

		/******************************************* START NJ ROUTINES ************************************************/

		public class CK1_NJ {
			/// <summary>
			/// Member key that InsertK1_NJ writes into tnj2_member; together with the club ID it
			/// picks the row getK1_NJ reads.
			/// </summary>
			public int memId;
			public string name = "";
			public string ssn = "";
			public string address = "";
			public string city = "";
			public string state = "";
			public string zip = "";
			public string club_name = "";
			public string club_ein = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string res_status = "";
			/// <summary>
			/// Read and written as a real DateTime, unlike the return's club_start_date, which is
			/// kept as a string.
			/// </summary>
			public DateTime start_date;
			/// <summary>
			/// The d and line fields hold their values as text, not numbers, both when read and
			/// when inserted, so any arithmetic on them needs parsing first.
			/// </summary>
			public string d1_1 = "";
			public string d1_2 = "";
			public string d2_1 = ""; 
			public string d2_2 = "";
			public string d3_1 = "";
			public string d3_2 = "";
			public string line1 = "";
			public string line1b = "";
			public string line4 = "";
			public string line4b = "";
			public string line6 = "";
			public string line6b = "";
			/// <summary>
			/// The three flags map one to one onto tnj2_c1 to tnj2_c3, and the reader unboxes them
			/// with a bool cast, so those columns must hold booleans.
			/// </summary>
			public bool c1;
			public bool c2;
			public bool c3;
			/// <summary>
			/// Not a column: getK1_NJ and InsertK1_NJ neither read nor write it, so it is true on
			/// every holder getK1_NJ returns.
			/// </summary>
			public bool print = true;
		}


		/// <summary>
		/// Loads the saved share statement for one member of this club. If no row matches, a
		/// new CK1_NJ is returned: strings empty, bools false, start_date DateTime.MinValue and
		/// memId 0. A caller cannot tell "not saved" from a real row by the return value alone.
		/// </summary>
		public CK1_NJ getK1_NJ(int MemberID) {
			CK1_NJ k1 = new CK1_NJ();
			// Only the prefix is joined into the SQL text; the club and member values are sent as
			// parameters.
			IDbCommand getJ1 = club.DB.Cmd(
			"select *" +
			"  from " + club.DB.Prefix + "ICA_TAX07_NJ_K1" +
			"  where tnj2_club =      @club and tnj2_member=@member");
			club.DB.Param(getJ1, "@club", club.ID); 
			club.DB.Param(getJ1, "@member", MemberID);
			using (IDataReader reader = getJ1.ExecuteReader()) {
				// Only the first row is read. If one club and member have several rows, as
				// repeated InsertK1_NJ calls can produce, which row comes first is up to the
				// database, because the query has no order by.
				if(reader.Read()) {
					// Each cast unboxes the column value directly, so a column holding DBNull or a
					// value of another type throws InvalidCastException instead of leaving the
					// field's initial value.
					k1.name = (string) reader["tnj2_name"];
					k1.ssn = (string) reader["tnj2_ssn"];
					k1.address = (string) reader["tnj2_address"];
					k1.city = (string) reader["tnj2_city"];
					k1.state = (string) reader["tnj2_state"];
					k1.zip = (string) reader["tnj2_zip"];
					k1.club_name = (string) reader["tnj2_club_name"];
					k1.club_ein = (string) reader["tnj2_club_ein"];
					k1.club_address = (string) reader["tnj2_club_address"];
					k1.club_city = (string) reader["tnj2_club_city"];
					k1.club_state = (string) reader["tnj2_club_state"];
					k1.club_zip = (string) reader["tnj2_club_zip"];
					k1.res_status = (string) reader["tnj2_res_status"];
					k1.start_date = (DateTime) reader["tnj2_start_date"];
					k1.d1_1 = (string) reader["tnj2_d1_1"];
					k1.d1_2 = (string) reader["tnj2_d1_2"];
					k1.d2_1 = (string) reader["tnj2_d2_1"];
					k1.d2_2 = (string) reader["tnj2_d2_2"];
					k1.d3_1 = (string) reader["tnj2_d3_1"];
					k1.d3_2 = (string) reader["tnj2_d3_2"];
					k1.line1 = (string) reader["tnj2_line1"];
					k1.line1b = (string) reader["tnj2_line1b"];
					k1.line4 = (string) reader["tnj2_line4"];
					k1.line4b = (string) reader["tnj2_line4b"];
					k1.line6 = (string) reader["tnj2_line6"];
					k1.line6b = (string) reader["tnj2_line6b"];
					k1.c1 = (bool) reader["tnj2_c1"];
					k1.c2 = (bool) reader["tnj2_c2"];
					k1.c3 = (bool) reader["tnj2_c3"];
				} 
			}
			return k1;
		}
		/// <summary>
		/// Field holder for the club-level return, with a p100 group and a Schedule L group.
		/// Amounts outside those two groups are strings; the amounts inside them are doubles.
		/// </summary>
		public class C1065NJ {
			public bool online;
			public string club_ein = "";
			/// <summary>
			/// These two initial values last only when no row exists; a loaded row overwrites both
			/// with the stored text, so an empty caller gets "0" and "Finance" here rather than
			/// empty strings.
			/// </summary>
			public string club_factor = "0";
			public string club_activity = "Finance";
			public string club_start_date = "";
			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			/// <summary>
			/// Whole counts, unboxed with an int cast, so these columns must hold 32-bit integers.
			/// </summary>
			public int num_res;
			public int num_with;
			public int num_without;
			public string line5 = "";
			public string line6 = "";
			public string line8 = "";
			public string line10 = "";
			public string line11 = "";
			public string line12 = "";
			public string line13b = "";
			public string line13c = "";
			public string line14 = "";
			public string interest_us = "";
			public string interest_nj = "";
			public string line15g = "";
			public string line15h = "";
			public string line16 = "";
			public string line16b = "";
			public string line19 = "";
			public string line19b = "";
			public string line21 = "";
			public string line21b = "";
			public bool c1;
			public bool c2;
			public bool c3;
			public bool c4;
			public bool c5;
			public bool c6;
			public bool c7;
			public bool c8;
			public bool c9;
			public bool c10;
			// Parcipant 100 (NJRTT)
			public int p100_num_res;
			public int p100_num_with;
			public int p100_num_without;
			/// <summary>
			/// Money amounts in this group and in Schedule L come from decimal columns and are kept
			/// as double. A stored 1234.56 becomes the nearest double, so printing may need
			/// rounding to show exactly 1234.56 again.
			/// </summary>
			public double p100_money_res;
			public double p100_money_with;
			public double p100_money_without;
			public int p100_corporate_factor;
			public double p100_total_fee;
			public string p100_club_name = "";
			public string p100_club_address = "";
			public string p100_club_city = "";
			public string p100_club_state = "";
			public string p100_club_zip = "";
			public double p100_line1;
			public double p100_line2;
			public double p100_line3;
			public double p100_line4;
			public double p100_line5;
			public double p100_line6;
			public double p100_line7;
			public double p100_line8;
			public double p100_line9;
			public string p100_vendor_id = "";
			public string p100_scanband_line = "";
			public string p100_ein = "";
			public bool p100_amended;
			public double p100_refund;
			// Schedule L 
			public string schL_c1_date_1 = "";
			/// <summary>
			/// Schedule L dates are text, copied as stored, with no parsing or checking.
			/// </summary>
			public string schL_c1_date_2 = "";
			public string schL_c1_date_3 = "";
			public string schL_c2_date_1 = "";
			public string schL_c2_date_2 = "";
			public string schL_c2_date_3 = "";
			public double schL_line5a;
			public double schL_line6a;
			public double schL_line8a;
			public double schL_line8b;
			public double schL_line8c;
			public double schL_line8d;
			public double schL_line8f;
			public double schL_line10a;
			public double schL_line10f;
			public double schL_line11a;
			public double schL_line11f;
			public double schL_line12d;
			public bool schL_c1;
			public bool schL_c2;
			public bool schL_c3;
		}
		/// <summary>
		/// Loads this club's saved return. With no saved row, every field keeps its
		/// default: empty strings, zero numbers, false flags.
		/// </summary>
		public C1065NJ get1065_NJ() {
			C1065NJ a = new C1065NJ();
			// Same query text as AlreadyGenerated_NJ. Both match on the club column alone, and
			// here only the first returned row is used if there are more.
			IDbCommand cmd = club.DB.Cmd(
			"select *" +
			"  from " + club.DB.Prefix + "ICA_TAX07_NJ_1065" +
			"  where tnj1_club =      @club");
			club.DB.Param(cmd, "@club", club.ID); 
			using (IDataReader reader = cmd.ExecuteReader()) {
				if(reader.Read()) {
					// As in getK1_NJ, each cast unboxes the exact column type and throws on DBNull
					// or a mismatched type.
					a.online = (bool)reader["tnj1_online"];
					a.club_ein = (string)reader["tnj1_club_ein"];
					a.club_factor = (string)reader["tnj1_club_factor"];
					a.club_activity = (string)reader["tnj1_club_activity"];
					a.club_start_date = (string)reader["tnj1_club_start_date"];
					a.club_name = (string)reader["tnj1_club_name"];
					a.club_address = (string)reader["tnj1_club_address"];
					a.club_city = (string)reader["tnj1_club_city"];
					a.club_state = (string)reader["tnj1_club_state"];
					a.club_zip = (string)reader["tnj1_club_zip"];
					a.num_res = (int)reader["tnj1_num_res"];
					a.num_with = (int)reader["tnj1_num_with"];
					a.num_without = (int)reader["tnj1_num_without"];
					a.line5 = (string)reader["tnj1_line5"];
					a.line6 = (string)reader["tnj1_line6"];
					a.line8 = (string)reader["tnj1_line8"];
					a.line10 = (string)reader["tnj1_line10"];
					a.line11 = (string)reader["tnj1_line11"];
					a.line12 = (string)reader["tnj1_line12"];
					a.line13b = (string)reader["tnj1_line13b"];
					a.line13c = (string)reader["tnj1_line13c"];
					a.line14 = (string)reader["tnj1_line14"];
					a.interest_us = (string)reader["tnj1_interest_us"];
					a.interest_nj = (string)reader["tnj1_interest_nj"];
					a.line15g = (string)reader["tnj1_line15g"];
					a.line15h = (string)reader["tnj1_line15h"];
					a.line16 = (string)reader["tnj1_line16"];
					a.line16b = (string)reader["tnj1_line16b"];
					a.line19 = (string)reader["tnj1_line19"];
					a.line19b = (string)reader["tnj1_line19b"];
					a.line21 = (string)reader["tnj1_line21"];
					a.line21b = (string)reader["tnj1_line21b"];
					a.c1 = (bool)reader["tnj1_c1"];
					a.c2 = (bool)reader["tnj1_c2"];
					a.c3 = (bool)reader["tnj1_c3"];
					a.c4 = (bool)reader["tnj1_c4"];
					a.c5 = (bool)reader["tnj1_c5"];
					a.c6 = (bool)reader["tnj1_c6"];
					a.c7 = (bool)reader["tnj1_c7"];
					a.c8 = (bool)reader["tnj1_c8"];
					a.c9 = (bool)reader["tnj1_c9"];
					a.c10 = (bool)reader["tnj1_c10"];

					a.p100_num_res = (int)reader["tnj1_p100_num_res"];
					a.p100_num_with = (int)reader["tnj1_p100_num_with"];
					a.p100_num_without = (int)reader["tnj1_p100_num_without"];
					// Both casts are needed: a boxed decimal cannot be unboxed straight to double,
					// so it is unboxed as decimal first and then converted.
					a.p100_money_res = (double)(decimal)reader["tnj1_p100_money_res"];
					a.p100_money_with = (double)(decimal)reader["tnj1_p100_money_with"];
					a.p100_money_without = (double)(decimal)reader["tnj1_p100_money_without"];
					a.p100_corporate_factor = (int)reader["tnj1_p100_corporate_factor"];
					a.p100_total_fee = (double)(decimal)reader["tnj1_p100_total_fee"];
					a.p100_club_name = (string)reader["tnj1_p100_club_name"];
					a.p100_club_address = (string)reader["tnj1_p100_club_address"];
					a.p100_club_city = (string)reader["tnj1_p100_club_city"];
					a.p100_club_state = (string)reader["tnj1_p100_club_state"];
					a.p100_club_zip = (string)reader["tnj1_p100_club_zip"];
					a.p100_line1 = (double)(decimal)reader["tnj1_p100_line1"];
					a.p100_line2 = (double)(decimal)reader["tnj1_p100_line2"];
					a.p100_line3 = (double)(decimal)reader["tnj1_p100_line3"];
					a.p100_line4 = (double)(decimal)reader["tnj1_p100_line4"];
					a.p100_line5 = (double)(decimal)reader["tnj1_p100_line5"];
					a.p100_line6 = (double)(decimal)reader["tnj1_p100_line6"];
					a.p100_line7 = (double)(decimal)reader["tnj1_p100_line7"];
					a.p100_line8 = (double)(decimal)reader["tnj1_p100_line8"];
					a.p100_line9 = (double)(decimal)reader["tnj1_p100_line9"];
					a.p100_vendor_id = (string)reader["tnj1_p100_vendor_id"];
					a.p100_scanband_line = (string)reader["tnj1_p100_scanband_line"];
					a.p100_ein = (string)reader["tnj1_p100_ein"];
					a.p100_amended = (bool)reader["tnj1_p100_amended"];
					a.p100_refund = (double)(decimal)reader["tnj1_p100_refund"];

					a.schL_c1_date_1 = (string)reader["tnj1_schL_c1_date_1"];
					a.schL_c1_date_2 = (string)reader["tnj1_schL_c1_date_2"];
					a.schL_c1_date_3 = (string)reader["tnj1_schL_c1_date_3"];
					a.schL_c2_date_1 = (string)reader["tnj1_schL_c2_date_1"];
					a.schL_c2_date_2 = (string)reader["tnj1_schL_c2_date_2"];
					a.schL_c2_date_3 = (string)reader["tnj1_schL_c2_date_3"];
					a.schL_line5a = (double)(decimal)reader["tnj1_schL_line5a"];
					a.schL_line6a = (double)(decimal)reader["tnj1_schL_line6a"];
					a.schL_line8a = (double)(decimal)reader["tnj1_schL_line8a"];
					a.schL_line8b = (double)(decimal)reader["tnj1_schL_line8b"];
					a.schL_line8c = (double)(decimal)reader["tnj1_schL_line8c"];
					a.schL_line8d = (double)(decimal)reader["tnj1_schL_line8d"];
					a.schL_line8f = (double)(decimal)reader["tnj1_schL_line8f"];
					a.schL_line10a = (double)(decimal)reader["tnj1_schL_line10a"];
					a.schL_line10f = (double)(decimal)reader["tnj1_schL_line10f"];
					a.schL_line11a = (double)(decimal)reader["tnj1_schL_line11a"];
					a.schL_line11f = (double)(decimal)reader["tnj1_schL_line11f"];
					a.schL_line12d = (double)(decimal)reader["tnj1_schL_line12d"];
					a.schL_c1 = (bool)reader["tnj1_schL_c1"];
					a.schL_c2 = (bool)reader["tnj1_schL_c2"];
					a.schL_c3 = (bool)reader["tnj1_schL_c3"];
				}
			}
			return a;
		}
		/// <summary>
		/// Returns true when the club has at least one row in the return table, false otherwise.
		/// The using block disposes the reader before the value reaches the caller, the early
		/// return included.
		/// </summary>
		public bool AlreadyGenerated_NJ() {
			IDbCommand cmd = club.DB.Cmd(
			"select *" +
			"  from " + club.DB.Prefix + "ICA_TAX07_NJ_1065" +
			"  where tnj1_club =      @club");
			club.DB.Param(cmd, "@club", club.ID); 
			using (IDataReader reader = cmd.ExecuteReader()) {
				// One successful Read is enough; none of the selected columns is looked at.
				if(reader.Read()) 
					return true;
			}
			return false;
		}
		#region InsertK1_NJ
		void InsertK1_NJ(CK1_NJ k1) {
			// memId must be set by the caller. getK1_NJ never fills it, so a CK1_NJ loaded from
			// the database still has memId 0 until it is assigned.
			int id = k1.memId;

			// The column list and the values list pair up by position: 31 columns and 31
			// placeholders, each bound below by name. A new field has to be added to both lists in
			// the same position and bound as well.
			IDbCommand updateJ1 = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX07_NJ_K1 (" +
				" tnj2_club         , 	tnj2_member       ,    tnj2_name 		  , 	tnj2_ssn 		  ,    tnj2_address  	  ,    tnj2_city 		  ,    tnj2_state 		  ,    tnj2_zip 		  ,    tnj2_club_name 	  ,    tnj2_club_ein 	  ,    tnj2_club_address ,    tnj2_club_city 	  ,    tnj2_club_state   ,    tnj2_club_zip 	  ,    tnj2_res_status   ,    tnj2_start_date   ,    tnj2_d1_1 		  ,    tnj2_d1_2 		  ,    tnj2_d2_1 		  ,    tnj2_d2_2 		  ,    tnj2_d3_1 		  ,    tnj2_d3_2 		  ,    tnj2_line1 		  ,    tnj2_line1b 	  ,    tnj2_line4 		  ,    tnj2_line4b 	  ,    tnj2_line6 		  ,    tnj2_line6b 	  ,    tnj2_c1 		  ,    tnj2_c2 		  ,    tnj2_c3 		  ) " + 
				" values (" +
				" @club         , 	@member       ,    @name 		  , 	@ssn 		  ,    @address  	  ,    @city 		  ,    @state 		  ,    @zip 		  ,    @club_name 	  ,    @club_ein 	  ,    @club_address ,    @club_city 	  ,    @club_state   ,    @club_zip 	  ,    @res_status   ,    @start_date   ,    @d1_1 		  ,    @d1_2 		  ,    @d2_1 		  ,    @d2_2 		  ,    @d3_1 		  ,    @d3_2 		  ,    @line1 		  ,    @line1b 	  ,    @line4 		  ,    @line4b 	  ,    @line6 		  ,    @line6b 	  ,    @c1 		  ,    @c2 		  ,    @c3 		" + 
				"  ) ");
			// The club key is the current report's club ID, not k1.club_ein or the other k1.club_*
			// fields, which are only stored as text.
			club.DB.Param(updateJ1, "@club", club.ID); 
			club.DB.Param(updateJ1, "@member", id);
			// Text fields up to club_zip get StringFormat(100); res_status and every field after
			// it get StringFormat(50).
			club.DB.Param(updateJ1, "@name", new StringFormat(100), k1.name);
			club.DB.Param(updateJ1, "@ssn", new StringFormat(100), k1.ssn);
			club.DB.Param(updateJ1, "@address", new StringFormat(100), k1.address);
			club.DB.Param(updateJ1, "@city", new StringFormat(100), k1.city);
			club.DB.Param(updateJ1, "@state", new StringFormat(100), k1.state);
			club.DB.Param(updateJ1, "@zip", new StringFormat(100), k1.zip);
			club.DB.Param(updateJ1, "@club_name", new StringFormat(100), k1.club_name);
			club.DB.Param(updateJ1, "@club_ein", new StringFormat(100), k1.club_ein);
			club.DB.Param(updateJ1, "@club_address", new StringFormat(100), k1.club_address);
			club.DB.Param(updateJ1, "@club_city", new StringFormat(100), k1.club_city);
			club.DB.Param(updateJ1, "@club_state", new StringFormat(100), k1.club_state);
			club.DB.Param(updateJ1, "@club_zip", new StringFormat(100), k1.club_zip);
			club.DB.Param(updateJ1, "@res_status", new StringFormat(50), k1.res_status);
			// The date is sent as is. A CK1_NJ that was never loaded carries DateTime.MinValue,
			// which some SQL date types cannot store.
			club.DB.Param(updateJ1, "@start_date", k1.start_date);
			club.DB.Param(updateJ1, "@d1_1", new StringFormat(50), k1.d1_1);
			club.DB.Param(updateJ1, "@d1_2", new StringFormat(50), k1.d1_2);
			club.DB.Param(updateJ1, "@d2_1", new StringFormat(50), k1.d2_1);
			club.DB.Param(updateJ1, "@d2_2", new StringFormat(50), k1.d2_2);
			club.DB.Param(updateJ1, "@d3_1", new StringFormat(50), k1.d3_1);
			club.DB.Param(updateJ1, "@d3_2", new StringFormat(50), k1.d3_2);
			club.DB.Param(updateJ1, "@line1", new StringFormat(50), k1.line1);
			club.DB.Param(updateJ1, "@line1b", new StringFormat(50), k1.line1b);
			club.DB.Param(updateJ1, "@line4", new StringFormat(50), k1.line4);
			club.DB.Param(updateJ1, "@line4b", new StringFormat(50), k1.line4b);
			club.DB.Param(updateJ1, "@line6", new StringFormat(50), k1.line6);
			club.DB.Param(updateJ1, "@line6b", new StringFormat(50), k1.line6b);
			// Flags are bound without a format; getK1_NJ reads them back through a bool cast.
			club.DB.Param(updateJ1, "@c1", k1.c1);
			club.DB.Param(updateJ1, "@c2", k1.c2);
			club.DB.Param(updateJ1, "@c3", k1.c3);
			// Runs a single insert with no check for an existing row. Calling it twice for the
			// same member adds a second row unless the table rejects it, and getK1_NJ then returns
			// whichever of the two comes first.
			updateJ1.ExecuteNonQuery();
		}
		#endregion
	}
}
