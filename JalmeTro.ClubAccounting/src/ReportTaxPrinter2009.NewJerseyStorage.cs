/*
 * Loads and saves a club's NJ tax data from two tables named with the DB prefix: ICA_TAX09_NJ_1065
 * holds one row per club, and ICA_TAX09_NJ_K1 holds one row per club member. get1065_NJ and
 * getK1_NJ each run a parameterized select scoped to club.ID and copy the first matching row into
 * a new data object. AlreadyGenerated_NJ runs the same 1065 query but only checks whether a row
 * exists. InsertK1_NJ writes one K-1 row. All four methods rely on the club field shared across
 * this partial class, and on its DB helper for commands and parameters.
 */
using JalmeTro.Data;
using System;
using System.Data;
using System.Web;


namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2009:Report
	{
        /// <summary>
        /// Reads the K-1 row for one member, keyed on both club.ID and MemberID, because the K1
        /// table holds one row for each member of each club. If no row matches, the method returns
        /// the freshly constructed CK1_NJ unchanged, so callers cannot tell a missing row from an
        /// empty one. It does not set memId on the result.
        /// </summary>
        public CK1_NJ getK1_NJ(int MemberID)
		{
			CK1_NJ k1 = new CK1_NJ();

			// The table prefix is concatenated into the SQL text, while the club and member values
			// are bound as named parameters in the next two calls. The parameter names must match
			// the placeholders exactly.
			IDbCommand sqlDel = this.club.DB.Cmd(
								  "select *" +
								  "   from "+club.DB.Prefix+"ICA_TAX09_NJ_K1" +
								  "   where tnj2_club =       @club"+
								  "   and tnj2_member=@member");
			club.DB.Param(sqlDel,"@club" , club.ID);
			club.DB.Param(sqlDel,"@member" , MemberID);
			using (IDataReader rec = sqlDel.ExecuteReader())
			{
				// Only the first matching row is copied, and any further matches are ignored. Each
				// field is unboxed with a direct cast, so the column must be non-null and of
				// exactly that type. A DBNull value cannot be cast to string, DateTime or bool, so
				// it throws InvalidCastException.
				if (rec.Read())
				{
					k1.name = (string)rec["tnj2_name"];
					k1.ssn = (string)rec["tnj2_ssn"];
					k1.address = (string)rec["tnj2_address"];
					k1.city = (string)rec["tnj2_city"];
					k1.state = (string)rec["tnj2_state"];
					k1.zip = (string)rec["tnj2_zip"];
					k1.club_name = (string)rec["tnj2_club_name"];
					k1.club_ein = (string)rec["tnj2_club_ein"];
					k1.club_address = (string)rec["tnj2_club_address"];
					k1.club_city = (string)rec["tnj2_club_city"];
					k1.club_state = (string)rec["tnj2_club_state"];
					k1.club_zip = (string)rec["tnj2_club_zip"];
					k1.res_status = (string)rec["tnj2_res_status"];
					// In this table the start date is read as a DateTime. The 1065 table stores
					// its club start date as a string instead.
					k1.start_date = (DateTime)rec["tnj2_start_date"];
					k1.d1_1 = (string)rec["tnj2_d1_1"];
					k1.d1_2 = (string)rec["tnj2_d1_2"];
					k1.d2_1 = (string)rec["tnj2_d2_1"];
					k1.d2_2 = (string)rec["tnj2_d2_2"];
					k1.d3_1 = (string)rec["tnj2_d3_1"];
					k1.d3_2 = (string)rec["tnj2_d3_2"];
					k1.line1 = (string)rec["tnj2_line1"];
					k1.line1b = (string)rec["tnj2_line1b"];
					k1.line4 = (string)rec["tnj2_line4"];
					k1.line4b = (string)rec["tnj2_line4b"];
					k1.line6 = (string)rec["tnj2_line6"];
					k1.line6b = (string)rec["tnj2_line6b"];
					k1.c1 = (bool)rec["tnj2_c1"];
					k1.c2 = (bool)rec["tnj2_c2"];
					k1.c3 = (bool)rec["tnj2_c3"];
				}
			}
			 // This is reached whether or not a row was read. The using block has already disposed
			 // the reader by this point.
			 return k1;
		}

        /// <summary>
        /// Reads the single 1065 row for the current club into a new C1065NJ. As in getK1_NJ, when
        /// no row exists the caller gets the object exactly as its constructor left it.
        /// </summary>
        public C1065NJ get1065_NJ()
		{
			C1065NJ p = new C1065NJ();

			IDbCommand sqlDel = this.club.DB.Cmd(
								  "select *" +
								  "   from "+club.DB.Prefix+"ICA_TAX09_NJ_1065" +
								  "   where tnj1_club =       @club");
			club.DB.Param(sqlDel,"@club" , club.ID);
			using (IDataReader rec = sqlDel.ExecuteReader())
			{
				if (rec.Read())
				{
					p.online = (bool)rec["tnj1_online"];
					p.club_ein = (string)rec["tnj1_club_ein"];
					p.club_factor = (string)rec["tnj1_club_factor"];
					p.club_activity = (string)rec["tnj1_club_activity"];
					p.club_start_date = (string)rec["tnj1_club_start_date"];
					p.club_name = (string)rec["tnj1_club_name"];
					p.club_address = (string)rec["tnj1_club_address"];
					p.club_city = (string)rec["tnj1_club_city"];
					p.club_state = (string)rec["tnj1_club_state"];
					p.club_zip = (string)rec["tnj1_club_zip"];
					// Member counts are unboxed as int, so these columns must be stored as 32-bit
					// integers.
					p.num_res = (int)rec["tnj1_num_res"];
					p.num_with = (int)rec["tnj1_num_with"];
					p.num_without = (int)rec["tnj1_num_without"];
					p.line5 = (string)rec["tnj1_line5"];
					p.line6 = (string)rec["tnj1_line6"];
					p.line8 = (string)rec["tnj1_line8"];
					p.line10 = (string)rec["tnj1_line10"];
					p.line11 = (string)rec["tnj1_line11"];
					p.line12 = (string)rec["tnj1_line12"];
					p.line13b = (string)rec["tnj1_line13b"];
					p.line13c = (string)rec["tnj1_line13c"];
					p.line14 = (string)rec["tnj1_line14"];
					p.interest_us = (string)rec["tnj1_interest_us"];
					p.interest_nj = (string)rec["tnj1_interest_nj"];
					p.line15g = (string)rec["tnj1_line15g"];
					p.line15h = (string)rec["tnj1_line15h"];
					p.line16 = (string)rec["tnj1_line16"];
					p.line16b = (string)rec["tnj1_line16b"];
					p.line19 = (string)rec["tnj1_line19"];
					p.line19b = (string)rec["tnj1_line19b"];
					p.line21 = (string)rec["tnj1_line21"];
					p.line21b = (string)rec["tnj1_line21b"];
					p.c1 = (bool)rec["tnj1_c1"];
					p.c2 = (bool)rec["tnj1_c2"];
					p.c3 = (bool)rec["tnj1_c3"];
					p.c4 = (bool)rec["tnj1_c4"];
					p.c5 = (bool)rec["tnj1_c5"];
					p.c6 = (bool)rec["tnj1_c6"];
					p.c7 = (bool)rec["tnj1_c7"];
					p.c8 = (bool)rec["tnj1_c8"];
					p.c9 = (bool)rec["tnj1_c9"];
					p.c10 = (bool)rec["tnj1_c10"];
					p.p100_num_res = (int)rec["tnj1_p100_num_res"];
					p.p100_num_with = (int)rec["tnj1_p100_num_with"];
					p.p100_num_without = (int)rec["tnj1_p100_num_without"];
					// Money columns arrive from the reader boxed as decimal. A boxed value can
					// only be unboxed to its exact type, so the code unboxes to decimal first and
					// then converts to double; a direct (double) cast would throw. For example, a
					// stored 1234.50 becomes the double 1234.5.
					p.p100_money_res = (double)(decimal)rec["tnj1_p100_money_res"];
					p.p100_money_with = (double)(decimal)rec["tnj1_p100_money_with"];
					p.p100_money_without = (double)(decimal)rec["tnj1_p100_money_without"];
					p.p100_corporate_factor = (int)rec["tnj1_p100_corporate_factor"];
					p.p100_total_fee = (double)(decimal)rec["tnj1_p100_total_fee"];
					p.p100_club_name = (string)rec["tnj1_p100_club_name"];
					p.p100_club_address = (string)rec["tnj1_p100_club_address"];
					p.p100_club_city = (string)rec["tnj1_p100_club_city"];
					p.p100_club_state = (string)rec["tnj1_p100_club_state"];
					p.p100_club_zip = (string)rec["tnj1_p100_club_zip"];
					p.p100_line1 = (double)(decimal)rec["tnj1_p100_line1"];
					p.p100_line2 = (double)(decimal)rec["tnj1_p100_line2"];
					p.p100_line3 = (double)(decimal)rec["tnj1_p100_line3"];
					p.p100_line4 = (double)(decimal)rec["tnj1_p100_line4"];
					p.p100_line5 = (double)(decimal)rec["tnj1_p100_line5"];
					p.p100_line6 = (double)(decimal)rec["tnj1_p100_line6"];
					p.p100_line7 = (double)(decimal)rec["tnj1_p100_line7"];
					p.p100_line8 = (double)(decimal)rec["tnj1_p100_line8"];
					p.p100_line9 = (double)(decimal)rec["tnj1_p100_line9"];
					p.p100_vendor_id = (string)rec["tnj1_p100_vendor_id"];
					p.p100_scanband_line = (string)rec["tnj1_p100_scanband_line"];
					p.p100_ein = (string)rec["tnj1_p100_ein"];
					p.p100_amended = (bool)rec["tnj1_p100_amended"];
					p.p100_refund = (double)(decimal)rec["tnj1_p100_refund"];
					// The schedule L dates are kept as strings, while the schedule L amounts below
					// go through the same decimal-to-double conversion as the p100 amounts.
					p.schL_c1_date_1 = (string)rec["tnj1_schL_c1_date_1"];
					p.schL_c1_date_2 = (string)rec["tnj1_schL_c1_date_2"];
					p.schL_c1_date_3 = (string)rec["tnj1_schL_c1_date_3"];
					p.schL_c2_date_1 = (string)rec["tnj1_schL_c2_date_1"];
					p.schL_c2_date_2 = (string)rec["tnj1_schL_c2_date_2"];
					p.schL_c2_date_3 = (string)rec["tnj1_schL_c2_date_3"];
					p.schL_line5a = (double)(decimal)rec["tnj1_schL_line5a"];
					p.schL_line6a = (double)(decimal)rec["tnj1_schL_line6a"];
					p.schL_line8a = (double)(decimal)rec["tnj1_schL_line8a"];
					p.schL_line8b = (double)(decimal)rec["tnj1_schL_line8b"];
					p.schL_line8c = (double)(decimal)rec["tnj1_schL_line8c"];
					p.schL_line8d = (double)(decimal)rec["tnj1_schL_line8d"];
					p.schL_line8f = (double)(decimal)rec["tnj1_schL_line8f"];
					p.schL_line10a = (double)(decimal)rec["tnj1_schL_line10a"];
					p.schL_line10f = (double)(decimal)rec["tnj1_schL_line10f"];
					p.schL_line11a = (double)(decimal)rec["tnj1_schL_line11a"];
					p.schL_line11f = (double)(decimal)rec["tnj1_schL_line11f"];
					p.schL_line12d = (double)(decimal)rec["tnj1_schL_line12d"];
					p.schL_c1 = (bool)rec["tnj1_schL_c1"];
					p.schL_c2 = (bool)rec["tnj1_schL_c2"];
					p.schL_c3 = (bool)rec["tnj1_schL_c3"];
				}
			}
			 return p;
		}

		/// <summary>
		/// Runs the same query as get1065_NJ but reads no columns. It returns true as soon as one
		/// 1065 row exists for the club. Returning from inside the using block still disposes the
		/// reader. Only the 1065 table is checked, not the K1 table.
		/// </summary>
		public bool AlreadyGenerated_NJ()
		{
			IDbCommand sqlDel = this.club.DB.Cmd(
								  "select *" +
								  "   from "+club.DB.Prefix+"ICA_TAX09_NJ_1065" +
								  "   where tnj1_club =       @club");
			club.DB.Param(sqlDel,"@club" , club.ID);
			using (IDataReader rec = sqlDel.ExecuteReader())
			{
				if (rec.Read())
				{
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Inserts one K-1 row for the current club without looking for an existing row first. The
        /// member ID comes from k1.memId. Because getK1_NJ never fills memId, a caller that passes
        /// an object read from that method must set memId before calling this.
        /// </summary>
        private void InsertK1_NJ(CK1_NJ k1)
		{
			int memId = k1.memId;
			// The column list and the values list each have 31 entries and must stay in the same
			// order. Adding a field means adding a column here, a placeholder in the values list,
			// a Param call below and a read in getK1_NJ.
			IDbCommand sql = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX09_NJ_K1 ("		  +
				"	tnj2_club			," +
				"	tnj2_member			,"	 +
                "  tnj2_name		  ,"	 +
                "  tnj2_ssn		  ,"	 +
                "  tnj2_address  	  ,"	 +
                "  tnj2_city		  ,"	 +
                "  tnj2_state		  ,"	 +
                "  tnj2_zip		  ,"	 +
                "  tnj2_club_name	  ,"	 +
                "  tnj2_club_ein	  ,"	 +
                "  tnj2_club_address ,"	 +
                "  tnj2_club_city	  ,"	 +
                "  tnj2_club_state   ,"	 +
                "  tnj2_club_zip	  ,"	 +
                "  tnj2_res_status   ,"	 +
                "  tnj2_start_date   ,"	 +
                "  tnj2_d1_1		  ,"	 +
                "  tnj2_d1_2		  ,"	 +
                "  tnj2_d2_1		  ,"	 +
                "  tnj2_d2_2		  ,"	 +
                "  tnj2_d3_1		  ,"	 +
                "  tnj2_d3_2		  ,"	 +
                "  tnj2_line1		  ,"	 +
                "  tnj2_line1b	  ,"	 +
                "  tnj2_line4		  ,"	 +
                "  tnj2_line4b	  ,"	 +
                "  tnj2_line6		  ,"	 +
                "  tnj2_line6b	  ,"	 +
                "  tnj2_c1		  ,"	 +
                "  tnj2_c2		  ,"	 +
                "  tnj2_c3		  )"	 +
                "  values ("	 +
				"	@club			," +
                "	@member			," +
                "   @name		  ," +
                "   @ssn		  ," +
                "   @address  	  ," +
                "   @city		  ," +
                "   @state		  ," +
                "   @zip		  ," +
                "   @club_name	  ," +
                "   @club_ein	  ," +
                "   @club_address ," +
                "   @club_city	  ," +
                "   @club_state   ," +
                "   @club_zip	  ," +
                "   @res_status   ," +
                "   @start_date   ," +
                "   @d1_1		  ," +
                "   @d1_2		  ," +
                "   @d2_1		  ," +
                "   @d2_2		  ," +
                "   @d3_1		  ," +
                "   @d3_2		  ," +
                "   @line1		  ," +
                "   @line1b	  ," +
                "   @line4		  ," +
                "   @line4b	  ," +
                "   @line6		  ," +
                "   @line6b	  ," +
                "   @c1		  ," +
                "   @c2		  ," +
                "   @c3		  )");
			// The club and member IDs are bound without a StringFormat, so they go in as their own
			// numeric types.
			club.DB.Param(sql, "@club",			club.ID);
			club.DB.Param(sql, "@member",			memId);
			// Name, SSN, address and club identity fields are bound with StringFormat(100). The
			// status, date-part and line fields below use StringFormat(50).
			club.DB.Param(sql, "@name",new StringFormat(100),    k1.name);
			club.DB.Param(sql, "@ssn",new StringFormat(100),    k1.ssn);
			club.DB.Param(sql, "@address",new StringFormat(100),    k1.address);
			club.DB.Param(sql, "@city",new StringFormat(100),    k1.city);
			club.DB.Param(sql, "@state",new StringFormat(100),   k1.state);
			club.DB.Param(sql, "@zip",new StringFormat(100),     k1.zip);
			club.DB.Param(sql, "@club_name",new StringFormat(100),   k1.club_name);
			club.DB.Param(sql, "@club_ein",new StringFormat(100),    k1.club_ein);
			club.DB.Param(sql, "@club_address",new StringFormat(100), k1.club_address);
			club.DB.Param(sql, "@club_city",new StringFormat(100),    k1.club_city);
			club.DB.Param(sql, "@club_state",new StringFormat(100),   k1.club_state);
			club.DB.Param(sql, "@club_zip",new StringFormat(100),     k1.club_zip);
			club.DB.Param(sql, "@res_status",new StringFormat(50),	k1.res_status);
			// start_date is bound as a DateTime with no StringFormat, which matches the DateTime
			// cast used when getK1_NJ reads it back.
			club.DB.Param(sql, "@start_date",                         k1.start_date);
			club.DB.Param(sql, "@d1_1",new StringFormat(50),			k1.d1_1);
			club.DB.Param(sql, "@d1_2",new StringFormat(50),			k1.d1_2);
			club.DB.Param(sql, "@d2_1",new StringFormat(50),			k1.d2_1);
			club.DB.Param(sql, "@d2_2",new StringFormat(50),			k1.d2_2);
			club.DB.Param(sql, "@d3_1",new StringFormat(50),			k1.d3_1);
			club.DB.Param(sql, "@d3_2",new StringFormat(50),			k1.d3_2);
			club.DB.Param(sql, "@line1",new StringFormat(50),		k1.line1);
			club.DB.Param(sql, "@line1b",new StringFormat(50),	k1.line1b);
			club.DB.Param(sql, "@line4",new StringFormat(50),		k1.line4);
			club.DB.Param(sql, "@line4b",new StringFormat(50),	k1.line4b);
			club.DB.Param(sql, "@line6",new StringFormat(50),		k1.line6);
			club.DB.Param(sql, "@line6b",new StringFormat(50),	k1.line6b);
			// The three flags are bound as bool, which matches the bool casts in getK1_NJ.
			club.DB.Param(sql, "@c1",											k1.c1);
			club.DB.Param(sql, "@c2",											k1.c2);
			club.DB.Param(sql, "@c3",											k1.c3);
			// The insert runs once and the affected-row count it returns is not checked.
			sql.ExecuteNonQuery();
		}

	}
}
