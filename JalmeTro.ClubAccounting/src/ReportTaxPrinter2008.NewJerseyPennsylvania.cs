/*
 * Reads and writes one club's state partnership tax records in the database. Insert1065_NJ turns a
 * C1065NJ object into a single parameterised insert into the prefixed NJ 1065 table, then reads
 * back the identity value the insert produced. MembersWithK1s_NJ reads the member IDs stored in
 * the NJ K-1 table for the current club and maps them to Member objects from club.loadAllMembers.
 * CalculateReportPA runs the PA calculation through its out overload. It then, inside one
 * transaction, deletes the club's PA K-1 and PA 1065 rows and inserts the new return and its K-1
 * records. The insert, the select and both deletes take club.ID as their @club value, and every
 * table name is built from club.DB.Prefix.
 */
using System;
using System.Data;
using System.Collections;

namespace JalmeTro.ClubAccounting {
	public partial class ReportTaxPrinter2008:Report{
			
		//Returns new tnj1_id created
		private int Insert1065_NJ (C1065NJ i1065) {
			// The method returns 0 if the identity query yields no row.
			int id=0;
			// The VALUES list is positional, so the Nth column name pairs with the Nth @parameter.
			// Adding or removing a field means changing both lists at the same position and adding
			// or removing the matching Param call below. A few value fragments put their commas at
			// the end rather than the start, but they still give exactly one separator between
			// neighbouring parameters.
			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX08_NJ_1065 (" +
				@"       tnj1_club  			    " +
				@"       ,       tnj1_online 			    " +
				@"       ,       tnj1_club_ein 			" +
				@"       ,       tnj1_club_factor 		" +
				@"       ,       tnj1_club_activity 		" +
				@"       ,       tnj1_club_start_date 	" +
				@"       ,       tnj1_club_name 			" +
				@"       ,       tnj1_club_address 		" +
				@"       ,       tnj1_club_city 			" +
				@"       ,       tnj1_club_state 	   	    " +
				@"       ,       tnj1_club_zip 			" +
				@"       ,       tnj1_num_res 			" +
				@"       ,       tnj1_num_with 			" +
				@"       ,       tnj1_num_without 		" +
				@"       ,       tnj1_line5 				" +
				@"       ,       tnj1_line6 				" +
				@"       ,       tnj1_line8 				" +
				@"       ,       tnj1_line10 				" +
				@"       ,       tnj1_line11 				" +
				@"       ,       tnj1_line12 				" +
				@"       ,       tnj1_line13b 			" +
				@"       ,       tnj1_line13c 			" +
				@"       ,       tnj1_line14 			    " +
				@"       ,       tnj1_interest_us 		" +
				@"       ,       tnj1_interest_nj 		" +
				@"       ,       tnj1_line15g 			" +
				@"       ,       tnj1_line15h 			" +
				@"       ,       tnj1_line16 			    " +
				@"       ,       tnj1_line16b 			" +
				@"       ,       tnj1_line19 			    " +
				@"       ,       tnj1_line19b 			" +
				@"       ,       tnj1_line21 			    " +
				@"       ,       tnj1_line21b 				" +
				@"       ,       tnj1_c1 						" +
				@"       ,       tnj1_c2 						" +
				@"       ,       tnj1_c3 						" +
				@"       ,       tnj1_c4 						" +
				@"       ,       tnj1_c5 						" +
				@"       ,       tnj1_c6 						" +
				@"       ,       tnj1_c7 						" +
				@"       ,       tnj1_c8 						" +
				@"       ,       tnj1_c9 						" +
				@"       ,       tnj1_c10 	   		        " +
				@"       ,       tnj1_schL_line5a 	   		        " +
				@"       ,       tnj1_schL_line6a 	   		        " +
				@"       ,       tnj1_schL_line8a 	   		        " +
				@"       ,       tnj1_schL_line8b 	   		        " +
				@"       ,       tnj1_schL_line8c 	   		        " +
				@"       ,       tnj1_schL_line8d 	   		        " +
				@"       ,       tnj1_schL_line8f 	   		        " +
				@"       ,       tnj1_schL_line10a 	   		        " +
				@"       ,       tnj1_schL_line10f 	   		        " +
				@"       ,       tnj1_schL_line11a 	   		        " +
				@"       ,       tnj1_schL_line11f 	   		        " +
				@"       ,       tnj1_schL_line12d 	   		        " +
				@"       ,       tnj1_schL_c1	 	   		        " +
				@"       ,       tnj1_schL_c2	 	   		        " +
				@"       ,       tnj1_schL_c3	 	   		        " +
				@"       ,       tnj1_schL_c1_date_1 	   		        " +
				@"       ,       tnj1_schL_c1_date_2 	   		        " +
				@"       ,       tnj1_schL_c1_date_3 	   		        " +
				@"       ,       tnj1_schL_c2_date_1 	   		        " +
				@"       ,       tnj1_schL_c2_date_2 	   		        " +
				@"       ,       tnj1_schL_c2_date_3 	   		        " +
				@"       ,       tnj1_p100_num_res 		" +
				@"       ,       tnj1_p100_num_with 		" +
				@"       ,       tnj1_p100_num_without 	" +
				@"       ,       tnj1_p100_money_res 		" +
				@"       ,       tnj1_p100_money_with 	" +
				@"       ,       tnj1_p100_money_without 	" +
				@"       ,       tnj1_p100_corporate_factor   " +
				@"       ,       tnj1_p100_total_fee 	  	" +
				@"       ,       tnj1_p100_club_name 		" +
				@"       ,       tnj1_p100_club_address 	" +
				@"       ,       tnj1_p100_club_city 	" +
				@"       ,       tnj1_p100_club_state 	" +
				@"       ,       tnj1_p100_club_zip 	" +
				@"       ,       tnj1_p100_line1 				" +
				@"       ,       tnj1_p100_line2 				" +
				@"       ,       tnj1_p100_line3 				" +
				@"       ,       tnj1_p100_line4 				" +
				@"       ,       tnj1_p100_line5 				" +
				@"       ,       tnj1_p100_line6 				" +
				@"       ,       tnj1_p100_line7 				" +
				@"       ,       tnj1_p100_line8 				" +
				@"       ,       tnj1_p100_line9 				" +
				@"       ,       tnj1_p100_vendor_id		" +
				@"       ,       tnj1_p100_scanband_line 	" +
				@"       ,       tnj1_p100_ein 			" +
				@"       ,       tnj1_p100_amended 		" +
				@"       ,       tnj1_p100_refund 		" +
			")  values (  " +
				@"      @club                " +
				@"       ,       @online 			    " +
				@"       ,       @club_ein 			" +
				@"       ,       @club_factor 		" +
				@"       ,       @club_activity 		" +
				@"       ,       @club_start_date 	" +
				@"       ,       @club_name 			" +
				@"       ,       @club_address 		" +
				@"       ,       @club_city 			" +
				@"       ,       @club_state 	   	    " +
				@"       ,       @club_zip 			" +
				@"       ,       @num_res 			" +
				@"       ,       @num_with 			" +
				@"       ,       @num_without 		" +
				@"       ,       @line5 				" +
				@"       ,       @line6 				" +
				@"       ,       @line8 				" +
				@"       ,       @line10 				" +
				@"       ,       @line11 				" +
				@"       ,       @line12 				" +
				@"       ,       @line13b 			" +
				@"       ,       @line13c 			" +
				@"       ,       @line14 			    " +
				@"       ,       @interest_us 		" +
				@"       ,       @interest_nj 		" +
				@"       ,       @line15g 			" +
				@"       ,       @line15h 			" +
				@"       ,       @line16 			    " +
				@"       ,       @line16b 			" +
				@"       ,       @line19 			    " +
				@"       ,       @line19b 			" +
		@",  	   @line21 			    , " +
		@"  	   @line21b 			, " +
		@"  	   @c1 					, " +
		@"  	   @c2 					" +
				@"       ,       @c3 						" +
				@"       ,       @c4 						" +
				@"       ,       @c5 						" +
				@"       ,       @c6 						" +
				@"       ,       @c7 						" +
				@"       ,       @c8 						" +
				@"       ,       @c9 						" +
				@"       ,       @c10 	   		        " +
				@"       ,       @schL_line5a 	   		        " +
				@"       ,       @schL_line6a 	   		        " +
				@"       ,       @schL_line8a 	   		        " +
				@"       ,       @schL_line8b 	   		        " +
				@"       ,       @schL_line8c 	   		        " +
				@"       ,       @schL_line8d 	   		        " +
				@"       ,       @schL_line8f 	   		        " +
				@"       ,       @schL_line10a 	   		        " +
				@"       ,       @schL_line10f 	   		        " +
				@"       ,       @schL_line11a 	   		        " +
				@"       ,       @schL_line11f 	   		        " +
				@"       ,       @schL_line12d 	   		        " +
				@"       ,       @schL_c1	 	   		        " +
				@"       ,       @schL_c2	 	   		        " +
				@"       ,       @schL_c3	 	   		        " +
				@"       ,       @schL_c1_date_1 	   		        " +
				@"       ,       @schL_c1_date_2 	   		        " +
				@"       ,       @schL_c1_date_3 	   		        " +
				@"       ,       @schL_c2_date_1 	   		        " +
				@"       ,       @schL_c2_date_2 	   		        " +
				@"       ,       @schL_c2_date_3 	   		        " +
				@"       ,       @p100_num_res 		" +
				@"       ,       @p100_num_with 		" +
				@"       ,       @p100_num_without 	" +
				@"       ,       @p100_money_res 		" +
				@"       ,       @p100_money_with 	" +
				@"       ,       @p100_money_without 	" +
				@"       ,       @p100_corporate_factor" +
				@"       ,       @p100_total_fee 	  	" +
				@"       ,       @p100_club_name 		" +
				@"       ,       @p100_club_address 	" +
				@"       ,       @p100_club_city 	" +
				@"       ,       @p100_club_state 	" +
				@"       ,       @p100_club_zip 	" +
				@"       ,       @p100_line1 				" +
				@"       ,       @p100_line2 				" +
				@"       ,       @p100_line3 				" +
				@"       ,       @p100_line4 				" +
				@"       ,       @p100_line5 				" +
				@"       ,       @p100_line6 				" +
				@"       ,       @p100_line7 				" +
				@"       ,       @p100_line8 				" +
				@"       ,       @p100_line9 				" +
				@"       ,       @p100_vendor_id		" +
				@"       ,       @p100_scanband_line 	" +
				@"       ,       @p100_ein 			" +
				@"       ,       @p100_amended 		" +
				@"       ,       @p100_refund 		" +
			")");
			
			// The club column comes from the current club, not from i1065, so the row is always
			// filed under the club this printer works for.
			club.DB.Param(cmd,"@club",club.ID);
			club.DB.Param(cmd,"@online",i1065.online);

			// Identity and address fields are bound with StringFormat(100), while the numbered
			// line values further down use StringFormat(50).
			club.DB.Param(cmd,"@club_ein",new JalmeTro.Data.StringFormat(100),i1065.club_ein);
			club.DB.Param(cmd,"@club_factor",new JalmeTro.Data.StringFormat(100),i1065.club_factor);
			
			club.DB.Param(cmd,"@club_activity",new JalmeTro.Data.StringFormat(100),i1065.club_activity);
			club.DB.Param(cmd,"@club_start_date",new JalmeTro.Data.StringFormat(100),i1065.club_start_date);

			club.DB.Param(cmd,"@club_name",new JalmeTro.Data.StringFormat(100),i1065.club_name);
			club.DB.Param(cmd,"@club_address",new JalmeTro.Data.StringFormat(100),i1065.club_address);
			club.DB.Param(cmd,"@club_city",new JalmeTro.Data.StringFormat(100),i1065.club_city);
			club.DB.Param(cmd,"@club_state",new JalmeTro.Data.StringFormat(100),i1065.club_state);
			club.DB.Param(cmd,"@club_zip",new JalmeTro.Data.StringFormat(100),i1065.club_zip);

			// The member counts are bound without a format argument, so the Param overload chosen
			// depends on the field's own type.
			club.DB.Param(cmd,"@num_res",i1065.num_res);
			club.DB.Param(cmd,"@num_with",i1065.num_with);
			club.DB.Param(cmd,"@num_without",i1065.num_without);

			// These line amounts are stored as strings, unlike the Schedule L and p100 amounts,
			// which are cast to decimal and bound with DecimalFormat(19,6).
			club.DB.Param(cmd,"@line5", new JalmeTro.Data.StringFormat(50),i1065.line5);
			club.DB.Param(cmd,"@line6", new JalmeTro.Data.StringFormat(50),i1065.line6);
			club.DB.Param(cmd,"@line8", new JalmeTro.Data.StringFormat(50),i1065.line8);
			club.DB.Param(cmd,"@line10", new JalmeTro.Data.StringFormat(50),i1065.line10);
			club.DB.Param(cmd,"@line11", new JalmeTro.Data.StringFormat(50),i1065.line11);
			club.DB.Param(cmd,"@line12", new JalmeTro.Data.StringFormat(50),i1065.line12);
			club.DB.Param(cmd,"@line13b", new JalmeTro.Data.StringFormat(50),i1065.line13b);
			club.DB.Param(cmd,"@line13c", new JalmeTro.Data.StringFormat(50),i1065.line13c);
			club.DB.Param(cmd,"@line14", new JalmeTro.Data.StringFormat(50),i1065.line14);
			club.DB.Param(cmd,"@interest_us", new JalmeTro.Data.StringFormat(50),i1065.interest_us);
			club.DB.Param(cmd,"@interest_nj", new JalmeTro.Data.StringFormat(50),i1065.interest_nj);
			club.DB.Param(cmd,"@line15g", new JalmeTro.Data.StringFormat(50),i1065.line15g);
			club.DB.Param(cmd,"@line15h", new JalmeTro.Data.StringFormat(50),i1065.line15h);
			club.DB.Param(cmd,"@line16", new JalmeTro.Data.StringFormat(50),i1065.line16);
			club.DB.Param(cmd,"@line16b", new JalmeTro.Data.StringFormat(50),i1065.line16b);
			club.DB.Param(cmd,"@line19", new JalmeTro.Data.StringFormat(50),i1065.line19);
			club.DB.Param(cmd,"@line19b", new JalmeTro.Data.StringFormat(50),i1065.line19b);
			club.DB.Param(cmd,"@line21", new JalmeTro.Data.StringFormat(50),i1065.line21);
			club.DB.Param(cmd,"@line21b", new JalmeTro.Data.StringFormat(50),i1065.line21b);

			// The c1 to c10 values are bound as they are, with no format.
			club.DB.Param(cmd,"@c1", i1065.c1);
			club.DB.Param(cmd,"@c2", i1065.c2);
			club.DB.Param(cmd,"@c3", i1065.c3);
			club.DB.Param(cmd,"@c4", i1065.c4);
			club.DB.Param(cmd,"@c5", i1065.c5);
			club.DB.Param(cmd,"@c6", i1065.c6);
			club.DB.Param(cmd,"@c7", i1065.c7);
			club.DB.Param(cmd,"@c8", i1065.c8);
			club.DB.Param(cmd,"@c9", i1065.c9);
			club.DB.Param(cmd,"@c10", i1065.c10);
			
			// Each Schedule L amount is explicitly cast to decimal so it matches the
			// DecimalFormat(19,6) binding.
			club.DB.Param(cmd,"@schL_line5a", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.schL_line5a);
			club.DB.Param(cmd,"@schL_line6a", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.schL_line6a);
			club.DB.Param(cmd,"@schL_line8a", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.schL_line8a);
			club.DB.Param(cmd,"@schL_line8b", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.schL_line8b);
			club.DB.Param(cmd,"@schL_line8c", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.schL_line8c);
			club.DB.Param(cmd,"@schL_line8d", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.schL_line8d);
			club.DB.Param(cmd,"@schL_line8f", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.schL_line8f);
			club.DB.Param(cmd,"@schL_line10a", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.schL_line10a);
			club.DB.Param(cmd,"@schL_line10f", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.schL_line10f);
			club.DB.Param(cmd,"@schL_line11a", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.schL_line11a);
			club.DB.Param(cmd,"@schL_line11f", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.schL_line11f);
			club.DB.Param(cmd,"@schL_line12d", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.schL_line12d);

			// Like c1 to c10, the Schedule L c values are bound without a format.
			club.DB.Param(cmd,"@schL_c1", i1065.schL_c1);
			club.DB.Param(cmd,"@schL_c2", i1065.schL_c2);
			club.DB.Param(cmd,"@schL_c3", i1065.schL_c3);
			
			// The Schedule L date fields are bound as strings with StringFormat(50), not as date
			// values.
			club.DB.Param(cmd,"@schL_c1_date_1", new JalmeTro.Data.StringFormat(50), i1065.schL_c1_date_1);
			club.DB.Param(cmd,"@schL_c1_date_2", new JalmeTro.Data.StringFormat(50), i1065.schL_c1_date_2);
			club.DB.Param(cmd,"@schL_c1_date_3", new JalmeTro.Data.StringFormat(50), i1065.schL_c1_date_3);
			club.DB.Param(cmd,"@schL_c2_date_1", new JalmeTro.Data.StringFormat(50), i1065.schL_c2_date_1);
			club.DB.Param(cmd,"@schL_c2_date_2", new JalmeTro.Data.StringFormat(50), i1065.schL_c2_date_2);
			club.DB.Param(cmd,"@schL_c2_date_3", new JalmeTro.Data.StringFormat(50), i1065.schL_c2_date_3);
			
			
			// The p100 counts follow the same pattern as num_res, num_with and num_without above:
			// bound without a format, while the matching money amounts are cast to decimal.
			club.DB.Param(cmd,"@p100_num_res", i1065.p100_num_res);
			club.DB.Param(cmd,"@p100_num_with", i1065.p100_num_with);
			club.DB.Param(cmd,"@p100_num_without", i1065.p100_num_without);
			club.DB.Param(cmd,"@p100_money_res", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.p100_money_res);
			club.DB.Param(cmd,"@p100_money_with", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.p100_money_with);
			club.DB.Param(cmd,"@p100_money_without", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.p100_money_without);
			// The corporate factor is bound without a format, unlike the p100 money amounts around
			// it.
			club.DB.Param(cmd,"@p100_corporate_factor", i1065.p100_corporate_factor);
			club.DB.Param(cmd,"@p100_total_fee", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.p100_total_fee);
			
			// The p100 name and address fields are bound separately from the club_* fields above,
			// with the same StringFormat(100).
			club.DB.Param(cmd,"@p100_club_name", new JalmeTro.Data.StringFormat(100), i1065.p100_club_name);
			club.DB.Param(cmd,"@p100_club_address", new JalmeTro.Data.StringFormat(100), i1065.p100_club_address);
			club.DB.Param(cmd,"@p100_club_city", new JalmeTro.Data.StringFormat(100), i1065.p100_club_city);
			club.DB.Param(cmd,"@p100_club_state", new JalmeTro.Data.StringFormat(100), i1065.p100_club_state);
			club.DB.Param(cmd,"@p100_club_zip", new JalmeTro.Data.StringFormat(100), i1065.p100_club_zip);
			
			// All nine p100 line amounts go through the same decimal cast and DecimalFormat(19,6).
			club.DB.Param(cmd,"@p100_line1", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.p100_line1);
			club.DB.Param(cmd,"@p100_line2", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.p100_line2);
			club.DB.Param(cmd,"@p100_line3", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.p100_line3);
			club.DB.Param(cmd,"@p100_line4", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.p100_line4);
			club.DB.Param(cmd,"@p100_line5", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.p100_line5);
			club.DB.Param(cmd,"@p100_line6", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.p100_line6);
			club.DB.Param(cmd,"@p100_line7", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.p100_line7);
			club.DB.Param(cmd,"@p100_line8", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.p100_line8);
			club.DB.Param(cmd,"@p100_line9", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.p100_line9);
			
			// The vendor id, scanband line and p100 EIN are bound as strings with
			// StringFormat(100).
			club.DB.Param(cmd,"@p100_vendor_id", new JalmeTro.Data.StringFormat(100), i1065.p100_vendor_id);
			
			club.DB.Param(cmd,"@p100_scanband_line", new JalmeTro.Data.StringFormat(100), i1065.p100_scanband_line);
			club.DB.Param(cmd,"@p100_ein", new JalmeTro.Data.StringFormat(100), i1065.p100_ein);
			
			// The amended value is bound as it is; refund, the last parameter, is a decimal
			// amount.
			club.DB.Param(cmd,"@p100_amended", i1065.p100_amended);
			club.DB.Param(cmd,"@p100_refund", new JalmeTro.Data.DecimalFormat(19,6), (decimal)i1065.p100_refund);
			
			
			// The insert must run before the identity query, because @@IDENTITY reports the last
			// identity value created in the session.
			cmd.ExecuteNonQuery();
			// @@IDENTITY gives the last identity value generated in the current session in any
			// scope. The value read here therefore depends on this command sharing the insert's
			// session, with no other identity-producing insert in between.
			using(IDataReader dr = club.DB.Cmd("select @@IDENTITY").ExecuteReader()){
				if (dr.Read()) {
					// @@IDENTITY is a numeric value, so it is converted through ToString and
					// int.Parse. If the session has no identity value the result is NULL, and the
					// parse throws.
					id = int.Parse(dr[0].ToString());
				}
			}
			return id;
		}		
	

		/// <summary>
		/// Returns the Member objects of the current club that have a row in the NJ K-1 table, in
		/// the order the reader returns the rows. An ID with no matching Member is skipped. An ID
		/// that appears in two K-1 rows puts the same Member into the result twice.
		/// </summary>
		public ArrayList MembersWithK1s_NJ() {
			IDbCommand cmd = club.DB.Cmd(
				@"select tnj2_member " +
				@"  from " + club.DB.Prefix + "ICA_TAX08_NJ_K1 " +
				@"  where tnj2_club =      @club"
			);
			
			club.DB.Param(cmd,"@club",club.ID);
			// The full member list is loaded once and searched linearly for every K-1 row. With 30
			// K-1 rows and 200 members, that is at most 6,000 comparisons.
			ArrayList allMembers = club.loadAllMembers();
			ArrayList filteredMembers = new ArrayList();
			using (IDataReader dataReader = cmd.ExecuteReader()) {
				while (dataReader.Read()) {
					// The unboxing cast needs the column to come back as an int; a NULL or another
					// numeric type throws InvalidCastException.
					int memberID = (int) dataReader["tnj2_member"];
					foreach (Member member in allMembers) {
						if (member.ID == memberID) {
							filteredMembers.Add(member);
							// The search stops at the first member with the matching ID, so each
							// K-1 row adds at most one Member.
							break;
						}
					}
				}
			}
			return filteredMembers;
		}
		
		/// <summary>
		/// Rebuilds the club's PA partnership return and member K-1 records from scratch. Existing
		/// PA rows for the club are always deleted before the new ones are inserted, so calling this
		/// again replaces the old result instead of adding duplicates. ssnmembers and residents are
		/// passed through to the calculation unchanged.
		/// </summary>
		public void CalculateReportPA (string ClubName, string EIN, string Street,
  								       string City, string State, string Zip, 
  									   DateTime ClubStartDate, int PartnershipType, 
									   string AccountNum, bool Amended, bool Final, bool Initial,
									   bool AddressChange, string InterestUS, string InterestPA, 
									   string DividendUS, string DividendPA, string Gain, bool C2, 
									   bool C3, bool C4, bool C5, bool C6, bool C7, bool C8, bool C9, 
									   bool C10, bool C11, Hashtable ssnmembers, Hashtable residents) {
			C1065PA c1065PA = new C1065PA();
			ArrayList ck1PAs = new ArrayList();
			
			// The overload with the two out parameters does the calculation and assigns both
			// variables. From that point c1065PA is the return to save and ck1PAs is the list the
			// foreach below walks as CK1_PA items.
			CalculateReportPA (ClubName, EIN, Street, City, State, Zip, ClubStartDate, 
							   PartnershipType, AccountNum, Amended, Final, Initial,
							   AddressChange, InterestUS, InterestPA, DividendUS, DividendPA, 
							   Gain, C2, C3, C4, C5, C6, C7, C8, C9, C10, C11, ssnmembers, 
							   residents, out c1065PA, out ck1PAs);
			
			// The two deletes and the inserts run inside the transaction. The calculation has
			// already happened, so if an insert fails and the transaction is rolled back, the club
			// keeps its saved PA records.
			using(club.DB.BeginTran()) {
				// Clear current set of PA reports
				IDbCommand cmd = club.DB.Cmd(
					@"delete from " + club.DB.Prefix + "ICA_TAX08_PA_K1" +
					@"              where tpa2_club =      @club"
				);
				// Both deletes are limited to the current club's ID, so rows belonging to other
				// clubs are untouched.
				club.DB.Param(cmd,"@club",club.ID);
				cmd.ExecuteNonQuery();
			
				// The K-1 rows are removed first, then the club's return row, before anything new
				// is written.
				cmd = club.DB.Cmd(
					@"delete from " + club.DB.Prefix + "ICA_TAX08_PA_1065" +
					@"            where tpa1_club =      @club"
				);
				club.DB.Param(cmd,"@club",club.ID);
				cmd.ExecuteNonQuery();

				// The return row is written before the K-1 records. An empty ck1PAs list leaves
				// the club with a return row and no K-1 rows.
				Insert1065_PA(c1065PA);
				foreach (CK1_PA k1PA in ck1PAs) {
					// The foreach casts every element to CK1_PA, so an element of any other type
					// throws InvalidCastException partway through the inserts.
					InsertK1_PA(k1PA);
				}
				// The commit runs only if both deletes and every insert finished without throwing.
				// An exception skips it and leaves the using block with the transaction
				// uncommitted.
				club.DB.CommitTran();
			}
		}
	}
}
