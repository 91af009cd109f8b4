/*
 * Stores computed partnership tax data for the current club in tables named with the club database
 * prefix, and reads it back. Insert1065_NJ binds every field of one computed return object to a
 * parameterized insert and then reads back the identity of the new row. MembersWithK1s_NJ matches
 * the member ids stored in the K1 table against the club's loaded members. CalculateReportPA calls
 * an overload that computes a return and its K1 list, then replaces the club's stored rows with
 * the new ones inside one transaction. All three methods work through the shared club object,
 * which supplies the club ID, the prefix and the command and parameter helpers.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using JalmeTro.Data;
namespace JalmeTro.ClubAccounting {
	public partial class ReportTaxPrinter2010:Report
		{	
		/// <summary>
		/// Writes one return row and returns its key. The column list, the @-parameter list and the
		/// Param calls below must stay in the same order and match one to one, so any new column
		/// has to be added in all three places.
		/// </summary>
		private int Insert1065_NJ(C1065NJ i1065) {
			// Stays 0 when the identity query returns no row, so callers can get 0 back even after
			// the insert has run.
			int newKey = 0;
			// The table name is built from club.DB.Prefix, and every value is passed as a
			// parameter, so no field text is ever joined into the SQL itself.
			IDbCommand cmd = club.DB.Cmd(
				"insert into "+club.DB.Prefix+"ICA_TAX10_NJ_1065 ("+
				"       tnj1_club  		    "+
				"       ,       tnj1_online 			    "+
				"       ,       tnj1_club_ein 			"+
				"       ,       tnj1_club_factor 		"+
				"       ,       tnj1_club_activity 		"+
				"       ,       tnj1_club_start_date 	"+
				"       ,       tnj1_club_name 			"+
				"       ,       tnj1_club_address 		"+
				"       ,       tnj1_club_city 			"+
				"       ,       tnj1_club_state 	   	    "+
				"       ,       tnj1_club_zip 			"+
				"       ,       tnj1_num_res 			"+
				"       ,       tnj1_num_with 			"+
				"       ,       tnj1_num_without 		"+
				"       ,       tnj1_line5 				"+
				"       ,       tnj1_line6 				"+
				"       ,       tnj1_line8 				"+
				"       ,       tnj1_line10 				"+
				"       ,       tnj1_line11 				"+
				"       ,       tnj1_line12 				"+
				"       ,       tnj1_line13b 			"+
				"       ,       tnj1_line13c 			"+
				"       ,       tnj1_line14 			    "+
				"       ,       tnj1_interest_us 		"+
				"       ,       tnj1_interest_nj 		"+
				"       ,       tnj1_line15g 			"+
				"       ,       tnj1_line15h 			"+
				"       ,       tnj1_line16 			    "+
				"       ,       tnj1_line16b 			"+
				"       ,       tnj1_line19 			    "+
				"       ,       tnj1_line19b 			"+
				"       ,       tnj1_line21 			    "+
				"       ,       tnj1_line21b 				"+
				"       ,       tnj1_c1 						"+
				"       ,       tnj1_c2 						"+
				"       ,       tnj1_c3 						"+
				"       ,       tnj1_c4 						"+
				"       ,       tnj1_c5 						"+
				"       ,       tnj1_c6 						"+
				"       ,       tnj1_c7 						"+
				"       ,       tnj1_c8 						"+
				"       ,       tnj1_c9 						"+
				"       ,       tnj1_c10 	   		        "+
				"       ,       tnj1_schL_line5a 	   		        "+
				"       ,       tnj1_schL_line6a 	   		        "+
				"       ,       tnj1_schL_line8a 	   		        "+
				"       ,       tnj1_schL_line8b 	   		        "+
				"       ,       tnj1_schL_line8c 	   		        "+
				"       ,       tnj1_schL_line8d 	   		        "+
				"       ,       tnj1_schL_line8f 	   		        "+
				"       ,       tnj1_schL_line10a 	   		        "+
				"       ,       tnj1_schL_line10f 	   		        "+
				"       ,       tnj1_schL_line11a 	   		        "+
				"       ,       tnj1_schL_line11f 	   		        "+
				"       ,       tnj1_schL_line12d 	   		        "+
				"       ,       tnj1_schL_c1	 	   		        "+
				"       ,       tnj1_schL_c2	 	   		        "+
				"       ,       tnj1_schL_c3	 	   		        "+
				"       ,       tnj1_schL_c1_date_1 	   		        "+
				"       ,       tnj1_schL_c1_date_2 	   		        "+
				"       ,       tnj1_schL_c1_date_3 	   		        "+
				"       ,       tnj1_schL_c2_date_1 	   		        "+
				"       ,       tnj1_schL_c2_date_2 	   		        "+
				"       ,       tnj1_schL_c2_date_3 	   		        "+
				"       ,       tnj1_p100_num_res 		"+
				"       ,       tnj1_p100_num_with 		"+
				"       ,       tnj1_p100_num_without 	    "+
				"       ,       tnj1_p100_money_res 		    "+
				"       ,       tnj1_p100_money_with 	    "+
				"       ,       tnj1_p100_money_without 	    "+
				"       ,       tnj1_p100_corporate_factor   "+
				"       ,       tnj1_p100_total_fee 	  	    "+
				"       ,       tnj1_p100_club_name 		    "+
				"       ,       tnj1_p100_club_address 	    "+
				"       ,       tnj1_p100_club_city 	        "+
				"       ,       tnj1_p100_club_state 	    "+
				"       ,       tnj1_p100_club_zip 	        "+
				"       ,       tnj1_p100_line1 				"+
				"       ,       tnj1_p100_line2 				"+
				"       ,       tnj1_p100_line3 				"+
				"       ,       tnj1_p100_line4 				"+
				"       ,       tnj1_p100_line5 				"+
				"       ,       tnj1_p100_line6 				"+
				"       ,       tnj1_p100_line7 				"+
				"       ,       tnj1_p100_line8 				"+
				"       ,       tnj1_p100_line9 				"+
				"       ,       tnj1_p100_vendor_id		    "+
				"       ,       tnj1_p100_scanband_line 	    "+
				"       ,       tnj1_p100_ein 			    "+
				"       ,       tnj1_p100_amended 		    "+
				"       ,       tnj1_p100_refund 		    "+
				"       )  values (      "+
				"  @club                "+
				"       ,       @online 			    "+
				"       ,       @club_ein 			"+
				"       ,       @club_factor 		"+
				"       ,       @club_activity 		"+
				"       ,       @club_start_date 	"+
				"       ,       @club_name 			"+
				"       ,       @club_address 		"+
				"       ,       @club_city 			"+
				"       ,       @club_state 	   	    "+
				"       ,       @club_zip 			"+
				"       ,       @num_res 			"+
				"       ,       @num_with 			"+
				"       ,       @num_without 		"+
				"       ,       @line5 				"+
				"       ,       @line6 				"+
				"       ,       @line8 				"+
				"       ,       @line10 				"+
				"       ,       @line11 				"+
				"       ,       @line12 				"+
				"       ,       @line13b 			"+
				"       ,       @line13c 			"+
				"       ,       @line14 			    "+
				"       ,       @interest_us 		"+
				"       ,       @interest_nj 		"+
				"       ,       @line15g 			"+
				"       ,       @line15h 			"+
				"       ,       @line16 			    "+
				"       ,       @line16b 			"+
				"       ,       @line19 			    "+
				"       ,       @line19b 			"+
				"  ,	   @line21 			    "+
				"  ,	   @line21b 			"+
				"  ,	   @c1 						"+
				"  ,	   @c2 						"+
				"       ,       @c3 						"+
				"       ,       @c4 						"+
				"       ,       @c5 						"+
				"       ,       @c6 						"+
				"       ,       @c7 						"+
				"       ,       @c8 						"+
				"       ,       @c9 						"+
				"       ,       @c10 	   		    "+
				"       ,       @schL_line5a 	   		        "+
				"       ,       @schL_line6a 	   		        "+
				"       ,       @schL_line8a 	   		        "+
				"       ,       @schL_line8b 	   		        "+
				"       ,       @schL_line8c 	   		        "+
				"       ,       @schL_line8d 	   		        "+
				"       ,       @schL_line8f 	   		        "+
				"       ,       @schL_line10a 	   		        "+
				"       ,       @schL_line10f 	   		        "+
				"       ,       @schL_line11a 	   		        "+
				"       ,       @schL_line11f 	   		        "+
				"       ,       @schL_line12d 	   		        "+
				"       ,       @schL_c1	 	   		        "+
				"       ,       @schL_c2	 	   		        "+
				"       ,       @schL_c3	 	   		        "+
				"       ,       @schL_c1_date_1 	   		        "+
				"       ,       @schL_c1_date_2 	   		        "+
				"       ,       @schL_c1_date_3 	   		        "+
				"       ,       @schL_c2_date_1 	   		        "+
				"       ,       @schL_c2_date_2 	   		        "+
				"       ,       @schL_c2_date_3 	   		        "+
				"       ,       @p100_num_res 		"+
				"       ,       @p100_num_with 		"+
				"       ,       @p100_num_without 	    "+
				"       ,       @p100_money_res 		    "+
				"       ,       @p100_money_with 	    "+
				"       ,       @p100_money_without 	    "+
				"       ,       @p100_corporate_factor,       "+
				"       @p100_total_fee 	  	    "+
				"       ,       @p100_club_name 		    "+
				"       ,       @p100_club_address 	    "+
				"       ,       @p100_club_city 	        "+
				"       ,       @p100_club_state 	    "+
				"       ,       @p100_club_zip 	        "+
				"       ,       @p100_line1 				"+
				"       ,       @p100_line2 				"+
				"       ,       @p100_line3 				"+
				"       ,       @p100_line4 				"+
				"       ,       @p100_line5 				"+
				"       ,       @p100_line6 				"+
				"       ,       @p100_line7 				"+
				"       ,       @p100_line8 				"+
				"       ,       @p100_line9 				"+
				"       ,       @p100_vendor_id		    "+
				"       ,       @p100_scanband_line 	    "+
				"       ,       @p100_ein 			    "+
				"       ,       @p100_amended 		    "+
				"       ,       @p100_refund 		    "+
				"       )");
				// The club key comes from club.ID rather than from i1065, so the row always
				// belongs to the club this report is running for.
				club.DB.Param(cmd,"@club",club.ID);
				// Parameters bound without a format object, such as this one and the counts and c1
				// to c10 below, pass the field value as it is.
				club.DB.Param(cmd,"@online",i1065.online);
				// Identity and address text is bound with StringFormat(100), while the return's
				// line values further down use StringFormat(50). A column that needs a different
				// width has to be changed in these calls as well.
				club.DB.Param(cmd,"@club_ein",new StringFormat(100),i1065.club_ein);
				club.DB.Param(cmd,"@club_factor",new StringFormat(100),i1065.club_factor);
				club.DB.Param(cmd,"@club_activity",new StringFormat(100),i1065.club_activity);
				club.DB.Param(cmd,"@club_start_date",new StringFormat(100),i1065.club_start_date);
				club.DB.Param(cmd,"@club_name",new StringFormat(100),i1065.club_name);
				club.DB.Param(cmd,"@club_address",new StringFormat(100),i1065.club_address);
				club.DB.Param(cmd,"@club_city",new StringFormat(100),i1065.club_city);
				club.DB.Param(cmd,"@club_state",new StringFormat(100),i1065.club_state);
				club.DB.Param(cmd,"@club_zip",new StringFormat(100),i1065.club_zip);
				club.DB.Param(cmd,"@num_res",i1065.num_res);
				club.DB.Param(cmd,"@num_with",i1065.num_with);
				club.DB.Param(cmd,"@num_without",i1065.num_without);
				// These return lines are bound as text. The Schedule L and p100 amounts further
				// down are bound as decimals, so the two groups are stored in different types.
				club.DB.Param(cmd,"@line5",new StringFormat(50),i1065.line5);
				club.DB.Param(cmd,"@line6",new StringFormat(50),i1065.line6);
				club.DB.Param(cmd,"@line8",new StringFormat(50),i1065.line8);
				club.DB.Param(cmd,"@line10",new StringFormat(50),i1065.line10);
				club.DB.Param(cmd,"@line11",new StringFormat(50),i1065.line11);
				club.DB.Param(cmd,"@line12",new StringFormat(50),i1065.line12);
				club.DB.Param(cmd,"@line13b",new StringFormat(50),i1065.line13b);
				club.DB.Param(cmd,"@line13c",new StringFormat(50),i1065.line13c);
				club.DB.Param(cmd,"@line14",new StringFormat(50),i1065.line14);
				club.DB.Param(cmd,"@interest_us",new StringFormat(50),i1065.interest_us);
				club.DB.Param(cmd,"@interest_nj",new StringFormat(50),i1065.interest_nj);
				club.DB.Param(cmd,"@line15g",new StringFormat(50),i1065.line15g);
				club.DB.Param(cmd,"@line15h",new StringFormat(50),i1065.line15h);
				club.DB.Param(cmd,"@line16",new StringFormat(50),i1065.line16);
				club.DB.Param(cmd,"@line16b",new StringFormat(50),i1065.line16b);
				club.DB.Param(cmd,"@line19",new StringFormat(50),i1065.line19);
				club.DB.Param(cmd,"@line19b",new StringFormat(50),i1065.line19b);
				club.DB.Param(cmd,"@line21",new StringFormat(50),i1065.line21);
				club.DB.Param(cmd,"@line21b",new StringFormat(50),i1065.line21b);
				// The c1 to c10 flags are bound unformatted, as are the schL_c flags and
				// p100_amended below.
				club.DB.Param(cmd,"@c1",i1065.c1);
				club.DB.Param(cmd,"@c2",i1065.c2);
				club.DB.Param(cmd,"@c3",i1065.c3);
				club.DB.Param(cmd,"@c4",i1065.c4);
				club.DB.Param(cmd,"@c5",i1065.c5);
				club.DB.Param(cmd,"@c6",i1065.c6);
				club.DB.Param(cmd,"@c7",i1065.c7);
				club.DB.Param(cmd,"@c8",i1065.c8);
				club.DB.Param(cmd,"@c9",i1065.c9);
				club.DB.Param(cmd,"@c10",i1065.c10);
				// Each Schedule L amount is cast to decimal and bound with DecimalFormat(19,6). If
				// the field is a double, the cast throws OverflowException for NaN, infinity or
				// values outside decimal's range, and this happens before the insert runs.
				club.DB.Param(cmd,"@schL_line5a",new DecimalFormat(19,6),(decimal)i1065.schL_line5a);
				club.DB.Param(cmd,"@schL_line6a",new DecimalFormat(19,6),(decimal)i1065.schL_line6a);
				club.DB.Param(cmd,"@schL_line8a",new DecimalFormat(19,6),(decimal)i1065.schL_line8a);
				club.DB.Param(cmd,"@schL_line8b",new DecimalFormat(19,6),(decimal)i1065.schL_line8b);
				club.DB.Param(cmd,"@schL_line8c",new DecimalFormat(19,6),(decimal)i1065.schL_line8c);
				club.DB.Param(cmd,"@schL_line8d",new DecimalFormat(19,6),(decimal)i1065.schL_line8d);
				club.DB.Param(cmd,"@schL_line8f",new DecimalFormat(19,6),(decimal)i1065.schL_line8f);
				club.DB.Param(cmd,"@schL_line10a",new DecimalFormat(19,6),(decimal)i1065.schL_line10a);
				club.DB.Param(cmd,"@schL_line10f",new DecimalFormat(19,6),(decimal)i1065.schL_line10f);
				club.DB.Param(cmd,"@schL_line11a",new DecimalFormat(19,6),(decimal)i1065.schL_line11a);
				club.DB.Param(cmd,"@schL_line11f",new DecimalFormat(19,6),(decimal)i1065.schL_line11f);
				club.DB.Param(cmd,"@schL_line12d",new DecimalFormat(19,6),(decimal)i1065.schL_line12d);
				// These three Schedule L flags are bound the same way as c1 to c10.
				club.DB.Param(cmd,"@schL_c1",i1065.schL_c1);
				club.DB.Param(cmd,"@schL_c2",i1065.schL_c2);
				club.DB.Param(cmd,"@schL_c3",i1065.schL_c3);
				// The Schedule L dates are bound as text of width 50 and not as DateTime values,
				// so the stored format is whatever the string fields hold.
				club.DB.Param(cmd,"@schL_c1_date_1",new StringFormat(50),i1065.schL_c1_date_1);
				club.DB.Param(cmd,"@schL_c1_date_2",new StringFormat(50),i1065.schL_c1_date_2);
				club.DB.Param(cmd,"@schL_c1_date_3",new StringFormat(50),i1065.schL_c1_date_3);
				club.DB.Param(cmd,"@schL_c2_date_1",new StringFormat(50),i1065.schL_c2_date_1);
				club.DB.Param(cmd,"@schL_c2_date_2",new StringFormat(50),i1065.schL_c2_date_2);
				club.DB.Param(cmd,"@schL_c2_date_3",new StringFormat(50),i1065.schL_c2_date_3);
				// The p100 counts are bound unformatted, while the three money amounts that follow
				// are decimals.
				club.DB.Param(cmd,"@p100_num_res",i1065.p100_num_res);
				club.DB.Param(cmd,"@p100_num_with",i1065.p100_num_with);
				club.DB.Param(cmd,"@p100_num_without",i1065.p100_num_without);
				club.DB.Param(cmd,"@p100_money_res",new DecimalFormat(19,6),(decimal)i1065.p100_money_res);
				club.DB.Param(cmd,"@p100_money_with",new DecimalFormat(19,6),(decimal)i1065.p100_money_with);
				club.DB.Param(cmd,"@p100_money_without",new DecimalFormat(19,6),(decimal)i1065.p100_money_without);
				// The corporate factor is the only p100 numeric field bound without DecimalFormat.
				club.DB.Param(cmd,"@p100_corporate_factor",i1065.p100_corporate_factor);
				club.DB.Param(cmd,"@p100_total_fee",new DecimalFormat(19,6),(decimal)i1065.p100_total_fee);
				// The p100 name and address fields are bound from their own properties, separately
				// from club_name and the other club fields above, so the two sets can hold
				// different values in the same row.
				club.DB.Param(cmd,"@p100_club_name",new StringFormat(100),i1065.p100_club_name);
				club.DB.Param(cmd,"@p100_club_address",new StringFormat(100),i1065.p100_club_address);
				club.DB.Param(cmd,"@p100_club_city",new StringFormat(100),i1065.p100_club_city);
				club.DB.Param(cmd,"@p100_club_state",new StringFormat(100),i1065.p100_club_state);
				club.DB.Param(cmd,"@p100_club_zip",new StringFormat(100),i1065.p100_club_zip);
				club.DB.Param(cmd,"@p100_line1",new DecimalFormat(19,6),(decimal)i1065.p100_line1);
				club.DB.Param(cmd,"@p100_line2",new DecimalFormat(19,6),(decimal)i1065.p100_line2);
				club.DB.Param(cmd,"@p100_line3",new DecimalFormat(19,6),(decimal)i1065.p100_line3);
				club.DB.Param(cmd,"@p100_line4",new DecimalFormat(19,6),(decimal)i1065.p100_line4);
				club.DB.Param(cmd,"@p100_line5",new DecimalFormat(19,6),(decimal)i1065.p100_line5);
				club.DB.Param(cmd,"@p100_line6",new DecimalFormat(19,6),(decimal)i1065.p100_line6);
				club.DB.Param(cmd,"@p100_line7",new DecimalFormat(19,6),(decimal)i1065.p100_line7);
				club.DB.Param(cmd,"@p100_line8",new DecimalFormat(19,6),(decimal)i1065.p100_line8);
				club.DB.Param(cmd,"@p100_line9",new DecimalFormat(19,6),(decimal)i1065.p100_line9);
				// The vendor id, scanband line and EIN copies are text of width 100.
				club.DB.Param(cmd,"@p100_vendor_id",new StringFormat(100),i1065.p100_vendor_id);
				club.DB.Param(cmd,"@p100_scanband_line",new StringFormat(100),i1065.p100_scanband_line);
				club.DB.Param(cmd,"@p100_ein",new StringFormat(100),i1065.p100_ein);
				// The amended flag is bound as it is, while the refund amount is bound as a
				// decimal.
				club.DB.Param(cmd,"@p100_amended",i1065.p100_amended);
				club.DB.Param(cmd,"@p100_refund",new DecimalFormat(19,6),(decimal)i1065.p100_refund);
			// The insert has to finish before the identity query runs, because that query reads
			// the identity the insert produced.
			cmd.ExecuteNonQuery();
			// select @@IDENTITY runs as a separate command through the same club.DB object. The
			// result goes through ToString and int.Parse, so an identity of 42 comes back as
			// newKey 42.
			using (IDataReader rdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader()){
				if (rdr.Read())
					newKey=int.Parse(rdr[0].ToString());
			}
			return newKey;
		}
		/// <summary>
		/// Returns Member objects in the order the reader gives the K1 rows. A member id that
		/// appears in two K1 rows is added twice, and an id with no matching loaded member is
		/// skipped. An empty K1 table gives an empty list.
		/// </summary>
		public ArrayList MembersWithK1s_NJ() {
        	IDbCommand cmd = club.DB.Cmd(
                "select tnj2_member	" +
                "from "+club.DB.Prefix+"ICA_TAX10_NJ_K1	" +
                "where tnj2_club =      @club");
			club.DB.Param(cmd, "@club", club.ID);
			// All members are loaded once before the rows are read. Each K1 row is then matched by
			// a linear scan, so the work grows as the number of K1 rows times the number of
			// members.
			ArrayList Members = club.loadAllMembers();
			ArrayList MembersWithK1s = new ArrayList();
			using (IDataReader rdr = cmd.ExecuteReader()){
				while (rdr.Read()){
					// Unboxing with (int) requires the column to come back as a non-null int. A
					// null or a value of another type throws InvalidCastException.
					int memberid = (int)rdr["tnj2_member"];
					foreach (Member m in Members){
						if (m.ID == memberid) {
							MembersWithK1s.Add(m);
							// The scan stops at the first member with a matching ID, so only one
							// Member is added for each K1 row.
							break;
						}
					}
				}
			}
			return MembersWithK1s;
		}
		/// <summary>
		/// Rebuilds the second state's return for this club. It recalculates the statements and
		/// return from the given inputs, then clears the stored ones and inserts the new rows. The
		/// ssnmembers and residents tables are passed through to the calculation unchanged.
		/// </summary>
		public void CalculateReportPA(string ClubName, string EIN, string Street, 
			string City, string State, string Zip, DateTime ClubStartDate, 
			int PartnershipType, string AccountNum, bool Amended, bool Final, 
			bool Initial, bool AddressChange, string InterestUS, string InterestPA, 
			string DividendUS, string DividendPA, string Gain, 
			bool C2, bool C3, bool C4, bool C5, bool C6, bool C7, bool C8, 
			bool C9, bool C10, bool C11,
			string preparer_ssn, Hashtable ssnmembers, Hashtable residents) {
			// These starting values are replaced by the out arguments of the overload, which must
			// assign both before it returns.
			C1065PA i1065 = new C1065PA();
			ArrayList K1s = new ArrayList();
			// The full calculation runs before any database change. If it throws, the club's
			// stored PA return and K1 rows are left as they were.
			CalculateReportPA(ClubName, EIN, Street, 
				City, State, Zip, ClubStartDate, 
				PartnershipType, AccountNum, Amended, Final, 
				Initial, AddressChange, InterestUS, InterestPA, 
				DividendUS, DividendPA, Gain, 
				C2, C3, C4, C5, C6, C7, C8, 
				C9, C10, C11,
				preparer_ssn, ssnmembers, residents, 
				out i1065, out K1s);		
			// CommitTran is reached only after both deletes and every insert have completed
			// without an exception, so the old and new rows are swapped as a single unit of work.
			using (this.club.DB.BeginTran()) {
				// The K1 rows are deleted before the return row. The whole set for this club is
				// removed, whatever K1 list the calculation produced.
				IDbCommand cmd = club.DB.Cmd(
					"delete from "+club.DB.Prefix+"ICA_TAX10_PA_K1	" +
					"              where tpa2_club =      @club");
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();
				// cmd is replaced by a new command, so the @club parameter has to be bound again
				// on it.
				cmd = club.DB.Cmd(
					"delete from "+club.DB.Prefix+"ICA_TAX10_PA_1065  " +
					"            where tpa1_club =      @club");
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();
				// The new return row is inserted before its K1 rows, which keeps the same order in
				// which the old rows were deleted.
				this.Insert1065_PA(i1065);
				// Each K1 is inserted on its own. An empty list leaves the club with a return row
				// and no K1 rows.
				foreach (CK1_PA k1 in K1s) {
					this.InsertK1_PA(k1);
				}
				// The commit is the last step, and nothing in the method runs after the rows are
				// saved.
				this.club.DB.CommitTran();
			}
		}
	}
}
