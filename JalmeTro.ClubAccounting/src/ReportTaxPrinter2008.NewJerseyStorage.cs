/*
 * Reads and writes a club's New Jersey tax data, kept in two tables named from `club.DB.Prefix`:
 * one K1 row per member and one 1065 row per club. `getK1_NJ` and `get1065_NJ` each run a
 * parameterised select keyed on `club.ID` and copy the first matching row's columns into a new
 * result object. `AlreadyGenerated_NJ` reports whether the club's 1065 row exists, and
 * `InsertK1_NJ` writes one member's K1 row. All four methods share the `club` instance for the
 * connection, the table prefix and the club key.
 */
using System;
using JalmeTro.ClubAccounting;
using JalmeTro.Data;
using JalmeTro.Util;
using System.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2008 : Report
	{
		#region NJ

		/// <summary>
		/// Returns a new `CK1_NJ` for the member within the current club; when no row matches, the
		/// object comes back with its default field values.
		/// </summary>
		public CK1_NJ getK1_NJ(int MemberID)
		{
			CK1_NJ res = new CK1_NJ();

			// Only the table name is spliced into the SQL text, from `club.DB.Prefix`; the club
			// and member values travel as parameters.
			IDbCommand cmd = club.DB.Cmd("select *" +
				" from " + club.DB.Prefix + "ICA_TAX08_NJ_K1" +
				" where tnj2_club = @club and tnj2_member=@member");
			
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);
			using(IDataReader reader = cmd.ExecuteReader())
			{
				// Only the first matching row is read; any further rows for the same club and
				// member are ignored.
				if(reader.Read())
				{
					// Each column is cast directly to its field type, so a database NULL
					// (`DBNull`) in any of these columns throws `InvalidCastException` instead of
					// yielding null.
					res.name = (string)reader["tnj2_name"];
					res.ssn = (string)reader["tnj2_ssn"];
					res.address = (string)reader["tnj2_address"];
					res.city = (string)reader["tnj2_city"];
					res.state = (string)reader["tnj2_state"];
					res.zip = (string)reader["tnj2_zip"];
					res.club_name = (string)reader["tnj2_club_name"];
					res.club_ein = (string)reader["tnj2_club_ein"];
					res.club_address = (string)reader["tnj2_club_address"];
					res.club_city = (string)reader["tnj2_club_city"];
					res.club_state = (string)reader["tnj2_club_state"];
					res.club_zip = (string)reader["tnj2_club_zip"];
					res.res_status = (string)reader["tnj2_res_status"];
					// The start date is read as a `DateTime` here, while the 1065 table holds its
					// club start date as a string.
					res.start_date = (DateTime)reader["tnj2_start_date"];
					res.d1_1 = (string)reader["tnj2_d1_1"];
					res.d1_2 = (string)reader["tnj2_d1_2"];
					res.d2_1 = (string)reader["tnj2_d2_1"];
					res.d2_2 = (string)reader["tnj2_d2_2"];
					res.d3_1 = (string)reader["tnj2_d3_1"];
					res.d3_2 = (string)reader["tnj2_d3_2"];
					res.line1 = (string)reader["tnj2_line1"];
					res.line1b = (string)reader["tnj2_line1b"];
					res.line4 = (string)reader["tnj2_line4"];
					res.line4b = (string)reader["tnj2_line4b"];
					res.line6 = (string)reader["tnj2_line6"];
					res.line6b = (string)reader["tnj2_line6b"];
					// The three check flags are `bool` columns; unboxing needs the provider to
					// return a real `bool`.
					res.c1 = (bool)reader["tnj2_c1"];
					res.c2 = (bool)reader["tnj2_c2"];
					res.c3 = (bool)reader["tnj2_c3"];

				}
			}

			return res;
		}

		/// <summary>
		/// Returns a new `C1065NJ` for the current club, keyed on the club alone; like `getK1_NJ`,
		/// it leaves default values when no row exists.
		/// </summary>
		public C1065NJ get1065_NJ()
		{
			C1065NJ res = new C1065NJ();

			IDbCommand cmd = club.DB.Cmd("select *" +
				" from " + club.DB.Prefix + "ICA_TAX08_NJ_1065" +
				" where tnj1_club = @club");
			club.DB.Param(cmd, "@club", club.ID);
			using(IDataReader reader = cmd.ExecuteReader())
			{
				if(reader.Read())
				{
					// Most line values in this first block are stored and returned as strings; the
					// counts below are unboxed as `int`.
					res.online = (bool)reader["tnj1_online"];
					res.club_ein = (string)reader["tnj1_club_ein"];
					res.club_factor = (string)reader["tnj1_club_factor"];
					res.club_activity = (string)reader["tnj1_club_activity"];
					res.club_start_date = (string)reader["tnj1_club_start_date"];
					res.club_name = (string)reader["tnj1_club_name"];
					res.club_address = (string)reader["tnj1_club_address"];
					res.club_city = (string)reader["tnj1_club_city"];
					res.club_state = (string)reader["tnj1_club_state"];
					res.club_zip = (string)reader["tnj1_club_zip"];
					// The resident and with/without counts must come back from the provider as
					// `int`; another numeric type would fail the unboxing cast.
					res.num_res = (int)reader["tnj1_num_res"];
					res.num_with = (int)reader["tnj1_num_with"];
					res.num_without = (int)reader["tnj1_num_without"];
					res.line5 = (string)reader["tnj1_line5"];
					res.line6 = (string)reader["tnj1_line6"];
					res.line8 = (string)reader["tnj1_line8"];
					res.line10 = (string)reader["tnj1_line10"];
					res.line11 = (string)reader["tnj1_line11"];
					res.line12 = (string)reader["tnj1_line12"];
					res.line13b = (string)reader["tnj1_line13b"];
					res.line13c = (string)reader["tnj1_line13c"];
					res.line14 = (string)reader["tnj1_line14"];
					res.interest_us = (string)reader["tnj1_interest_us"];
					res.interest_nj = (string)reader["tnj1_interest_nj"];
					res.line15g = (string)reader["tnj1_line15g"];
					res.line15h = (string)reader["tnj1_line15h"];
					res.line16 = (string)reader["tnj1_line16"];
					res.line16b = (string)reader["tnj1_line16b"];
					res.line19 = (string)reader["tnj1_line19"];
					res.line19b = (string)reader["tnj1_line19b"];
					res.line21 = (string)reader["tnj1_line21"];
					res.line21b = (string)reader["tnj1_line21b"];
					res.c1 = (bool)reader["tnj1_c1"];
					res.c2 = (bool)reader["tnj1_c2"];
					res.c3 = (bool)reader["tnj1_c3"];
					res.c4 = (bool)reader["tnj1_c4"];
					res.c5 = (bool)reader["tnj1_c5"];
					res.c6 = (bool)reader["tnj1_c6"];
					res.c7 = (bool)reader["tnj1_c7"];
					res.c8 = (bool)reader["tnj1_c8"];
					res.c9 = (bool)reader["tnj1_c9"];
					res.c10 = (bool)reader["tnj1_c10"];

					// The p100 block mixes `int` counts, money amounts, address strings and
					// identifiers in the same row.
					res.p100_num_res = (int)reader["tnj1_p100_num_res"];
					res.p100_num_with = (int)reader["tnj1_p100_num_with"];
					res.p100_num_without = (int)reader["tnj1_p100_num_without"];
					// Money columns are unboxed as `decimal` first, because unboxing needs the
					// exact stored type, and then converted to `double`; for example 0.1m becomes
					// the nearest double, so exact cents are not guaranteed after conversion.
					res.p100_money_res = (double)(decimal)reader["tnj1_p100_money_res"];
					res.p100_money_with = (double)(decimal)reader["tnj1_p100_money_with"];
					res.p100_money_without = (double)(decimal)reader["tnj1_p100_money_without"];
					// The corporate factor is an integer here, while `club_factor` above is read
					// as a string.
					res.p100_corporate_factor = (int)reader["tnj1_p100_corporate_factor"];
					res.p100_total_fee = (double)(decimal)reader["tnj1_p100_total_fee"];
					res.p100_club_name = (string)reader["tnj1_p100_club_name"];
					res.p100_club_address = (string)reader["tnj1_p100_club_address"];
					res.p100_club_city	 = (string)reader["tnj1_p100_club_city"];
					res.p100_club_state = (string)reader["tnj1_p100_club_state"];
					res.p100_club_zip = (string)reader["tnj1_p100_club_zip"];
					res.p100_line1 = (double)(decimal)reader["tnj1_p100_line1"];
					res.p100_line2 = (double)(decimal)reader["tnj1_p100_line2"];
					res.p100_line3 = (double)(decimal)reader["tnj1_p100_line3"];
					res.p100_line4 = (double)(decimal)reader["tnj1_p100_line4"];
					res.p100_line5 = (double)(decimal)reader["tnj1_p100_line5"];
					res.p100_line6 = (double)(decimal)reader["tnj1_p100_line6"];
					res.p100_line7 = (double)(decimal)reader["tnj1_p100_line7"];
					res.p100_line8 = (double)(decimal)reader["tnj1_p100_line8"];
					res.p100_line9 = (double)(decimal)reader["tnj1_p100_line9"];
					res.p100_vendor_id = (string)reader["tnj1_p100_vendor_id"];
					res.p100_scanband_line = (string)reader["tnj1_p100_scanband_line"];
					res.p100_ein = (string)reader["tnj1_p100_ein"];
					res.p100_amended = (bool)reader["tnj1_p100_amended"];
					res.p100_refund = (double)(decimal)reader["tnj1_p100_refund"];
					// Schedule L dates are kept as strings, three per check item, and are not
					// parsed.
					res.schL_c1_date_1 = (string)reader["tnj1_schL_c1_date_1"];
					res.schL_c1_date_2 = (string)reader["tnj1_schL_c1_date_2"];
					res.schL_c1_date_3 = (string)reader["tnj1_schL_c1_date_3"];
					res.schL_c2_date_1 = (string)reader["tnj1_schL_c2_date_1"];
					res.schL_c2_date_2 = (string)reader["tnj1_schL_c2_date_2"];
					res.schL_c2_date_3 = (string)reader["tnj1_schL_c2_date_3"];
					// Schedule L amounts follow the same decimal-then-double conversion as the
					// p100 amounts.
					res.schL_line5a = (double)(decimal)reader["tnj1_schL_line5a"];
					res.schL_line6a = (double)(decimal)reader["tnj1_schL_line6a"];
					res.schL_line8a = (double)(decimal)reader["tnj1_schL_line8a"];
					res.schL_line8b = (double)(decimal)reader["tnj1_schL_line8b"];
					res.schL_line8c = (double)(decimal)reader["tnj1_schL_line8c"];
					res.schL_line8d = (double)(decimal)reader["tnj1_schL_line8d"];
					res.schL_line8f = (double)(decimal)reader["tnj1_schL_line8f"];
					res.schL_line10a = (double)(decimal)reader["tnj1_schL_line10a"];
					res.schL_line10f = (double)(decimal)reader["tnj1_schL_line10f"];
					res.schL_line11a = (double)(decimal)reader["tnj1_schL_line11a"];
					res.schL_line11f = (double)(decimal)reader["tnj1_schL_line11f"];
					res.schL_line12d = (double)(decimal)reader["tnj1_schL_line12d"];
					// The Schedule L check flags are unboxed as `bool`, like the other check
					// columns.
					res.schL_c1 = (bool)reader["tnj1_schL_c1"];
					res.schL_c2 = (bool)reader["tnj1_schL_c2"];
					res.schL_c3 = (bool)reader["tnj1_schL_c3"];
				}
			}

			// The caller receives a fresh object on every call; nothing is cached between calls.
			return res;
		}

		/// <summary>
		/// True when at least one 1065 row exists for the current club; the K1 table is not
		/// consulted.
		/// </summary>
		public bool AlreadyGenerated_NJ()
		{

			// Uses the same query as `get1065_NJ` but only tests for a row, without reading any
			// column.
			IDbCommand cmd = club.DB.Cmd("select *" +
				" from " + club.DB.Prefix + "ICA_TAX08_NJ_1065" +
				" where tnj1_club = @club");
			club.DB.Param(cmd, "@club", club.ID);
			using(IDataReader reader = cmd.ExecuteReader())
			{
				if(reader.Read())
				{
					// Returning inside the `using` block still disposes the reader before the
					// method exits.
					return true;
				}
			}

			return false;
		}


		/// <summary>
		/// Inserts one K1 row; the club key comes from `club.ID` and the member key from
		/// `k1.memId`, while the `club_*` fields of `k1` are stored as plain data.
		/// </summary>
		private void InsertK1_NJ(CK1_NJ k1)
		{
			int memId = k1.memId;
			// The column list and the values list are matched by position: both hold 31 entries in
			// the same order, so adding or moving a column means changing both lists and the
			// parameter bindings below.
			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX08_NJ_K1 (" +
				"    tnj2_club         , 	tnj2_member       ,"+
				"    tnj2_name 		  , 	tnj2_ssn 		  ,"+
				"    tnj2_address  	  ,    tnj2_city 		  ,"+
				"    tnj2_state 		  ,    tnj2_zip 		  ,"+
				"    tnj2_club_name 	  ,    tnj2_club_ein 	  ,"+
				"    tnj2_club_address ,    tnj2_club_city 	  ,"+
				"    tnj2_club_state   ,    tnj2_club_zip 	  ,"+
				"    tnj2_res_status   ,    tnj2_start_date   ,"+
				"    tnj2_d1_1 		  ,    tnj2_d1_2 		  ,"+
				"    tnj2_d2_1 		  ,    tnj2_d2_2 		  ,"+
				"    tnj2_d3_1 		  ,    tnj2_d3_2 		  ,"+
				"    tnj2_line1 		  ,    tnj2_line1b 	  ,"+
				"    tnj2_line4 		  ,    tnj2_line4b 	  ,"+
				"    tnj2_line6 		  ,    tnj2_line6b 	  ,"+
				"    tnj2_c1 		  ,    tnj2_c2 		  ,"+
				"    tnj2_c3 		  )  values ("+
				
				"   @club         , 	@member       ,"+
				"    @name 		  , 	@ssn 		  ,"+
				"    @address  	  ,    @city 		  ,"+
				"    @state 		  ,    @zip 		  ,"+
				"    @club_name 	  ,    @club_ein 	  ,"+
				"    @club_address ,    @club_city 	  ,"+
				"    @club_state   ,    @club_zip 	  ,"+
				"    @res_status   ,    @start_date   ,"+
				"    @d1_1 		  ,    @d1_2 		  ,"+
				"    @d2_1 		  ,    @d2_2 		  ,"+
				"    @d3_1 		  ,    @d3_2 		  ,"+
				"    @line1 		  ,    @line1b 	  ,"+
				"    @line4 		  ,    @line4b 	  ,"+
				"    @line6 		  ,    @line6b 	  ,"+
				"    @c1 		  ,    @c2 		  ,"+
				"    @c3 		  ) "
				);

			// `@club` and `@member` are bound without a `StringFormat`, as are the date and flag
			// parameters further down.
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", memId);

			// Name, identity and address strings are bound with `StringFormat(100)`; the status, d
			// and line strings further down use `StringFormat(50)`.
			club.DB.Param(cmd, "@name", new StringFormat(100), k1.name);
			club.DB.Param(cmd, "@ssn", new StringFormat(100), k1.ssn);
			club.DB.Param(cmd, "@address", new StringFormat(100), k1.address);
			club.DB.Param(cmd, "@city", new StringFormat(100), k1.city);
			club.DB.Param(cmd, "@state", new StringFormat(100), k1.state);
			club.DB.Param(cmd, "@zip", new StringFormat(100), k1.zip);
			club.DB.Param(cmd, "@club_name", new StringFormat(100), k1.club_name);
			club.DB.Param(cmd, "@club_ein", new StringFormat(100), k1.club_ein);
			club.DB.Param(cmd, "@club_address", new StringFormat(100), k1.club_address);
			club.DB.Param(cmd, "@club_city", new StringFormat(100), k1.club_city);
			club.DB.Param(cmd, "@club_state", new StringFormat(100), k1.club_state);
			club.DB.Param(cmd, "@club_zip", new StringFormat(100), k1.club_zip);
			// The residency status is the first of the fields bound with the smaller
			// `StringFormat(50)`.
			club.DB.Param(cmd, "@res_status", new StringFormat(50), k1.res_status);
			// The start date is passed as a `DateTime` with no format argument, matching the
			// `DateTime` cast used when reading it back.
			club.DB.Param(cmd, "@start_date", k1.start_date);
			club.DB.Param(cmd, "@d1_1", new StringFormat(50), k1.d1_1);
			club.DB.Param(cmd, "@d1_2", new StringFormat(50), k1.d1_2);
			club.DB.Param(cmd, "@d2_1", new StringFormat(50), k1.d2_1);
			club.DB.Param(cmd, "@d2_2", new StringFormat(50), k1.d2_2);
			club.DB.Param(cmd, "@d3_1", new StringFormat(50), k1.d3_1);
			club.DB.Param(cmd, "@d3_2", new StringFormat(50), k1.d3_2);
			club.DB.Param(cmd, "@line1", new StringFormat(50), k1.line1);
			club.DB.Param(cmd, "@line1b", new StringFormat(50), k1.line1b);
			club.DB.Param(cmd, "@line4", new StringFormat(50), k1.line4);
			club.DB.Param(cmd, "@line4b", new StringFormat(50), k1.line4b);
			club.DB.Param(cmd, "@line6", new StringFormat(50), k1.line6);
			club.DB.Param(cmd, "@line6b", new StringFormat(50), k1.line6b);
			// The three flags are bound as `bool`, matching the casts in `getK1_NJ`.
			club.DB.Param(cmd, "@c1", k1.c1);
			club.DB.Param(cmd, "@c2", k1.c2);
			club.DB.Param(cmd, "@c3", k1.c3);
			// A plain insert with no check for an existing row; if a second row is added for the
			// same member, `getK1_NJ` returns only the first row the query yields.
			cmd.ExecuteNonQuery();
			
		}


		#endregion
	}
}
