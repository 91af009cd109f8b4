/*
 * Stores and builds the club's Pennsylvania and Iowa partnership tax data for 2012. The two
 * Pennsylvania inserts write one club return row and one member share row into tables whose names
 * carry the database prefix. MembersWithK1s_PA maps the stored member share rows back to Member
 * objects. For Iowa, the overload with the out parameter fills a C1065IA from the club's
 * distribution totals and each member's allocations, adding one record per member. The other
 * overload then swaps the club's stored Iowa rows for the new ones inside one transaction. Each
 * SQL statement in this file binds club.ID, so each club's rows stay separate.
 */
using System;
using System.Data;
using System.Collections;
using System.Globalization;

using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2012 : Report
	{
		/// <summary>
		/// Writes one member's Pennsylvania share as a single row keyed by club and member id; it
		/// adds a row and removes none, so calling it twice for the same member stores two rows.
		/// </summary>
		private void InsertK1_PA(CK1_PA k1)
		{
			int memId = k1.memId;
			// The column list and the values list must stay in the same order and have the same
			// length, because the database pairs them by position; each @name must also match a
			// Param call below.
			IDbCommand cmd = club.DB.Cmd("insert into "+club.DB.Prefix+"ICA_TAX12_PA_K1 ("
			+ "    tpa2_club         , "
			+ "	tpa2_member       ,"
			+ "    tpa2_first_name , "
			+ "	tpa2_last_name ,"
			+ "    tpa2_ssn1 ,"
			+ "    tpa2_ssn2 ,"
			+ "    tpa2_ssn3 ,"
			+ "    tpa2_address ,"
			+ "    tpa2_city ,"
			+ "    tpa2_state ,"
			+ "    tpa2_zip ,"
			+ "    tpa2_club_name ,"
			+ "    tpa2_club_ein1 ,"
			+ "    tpa2_club_ein2 ,"
			+ "    tpa2_club_city ,"
			+ "    tpa2_club_state ,"
			+ "    tpa2_club_zip ,"
			+ "    tpa2_club_account ,"
			+ "    tpa2_res_code ,"
			+ "    tpa2_d1 ,"
			+ "    tpa2_d2 ,"
			+ "    tpa2_d3 ,"
			+ "    tpa2_line2 ,"
			+ "    tpa2_line3 ,"
			+ "    tpa2_line4 ,"
			+ "    tpa2_line8 ,"
			+ "    tpa2_line10 ,"
			+ "    tpa2_line16 ,"
			+ "    tpa2_c_loss ,"
			+ "    tpa2_c_final ,"
			+ "    tpa2_c_amended ,"
			+ "    tpa2_c_individual ,"
			+ "    tpa2_c_general ,"
			+ "    tpa2_c_limited ,"
			+ "    tpa2_c_partnership ,"
			+ "    tpa2_c_llc"
			+") "
			+" values"
			+" ("
			+"   @club         , "
			+"	@member       ,"
			+"    @first_name , "
			+"	@last_name ,"
			+"    @ssn1 ,   "
			+"    @ssn2 ,    "
			+"    @ssn3 ,    "
			+"    @address ,    "
			+"    @city ,    "
			+"    @state ,    "
			+"    @zip ,    "
			+"    @club_name ,    "
			+"    @club_ein1 ,    "
			+"    @club_ein2 ,    "
			+"    @club_city ,    "
			+"    @club_state ,    "
			+"    @club_zip ,    "
			+"    @club_account ,    "
			+"    @res_code ,    "
			+"    @d1 ,    "
			+"    @d2 ,    "
			+"    @d3 ,    "
			+"    @line2 ,    "
			+"    @line3 ,    "
			+"    @line4 ,    "
			+"    @line8 ,    "
			+"    @line10 ,    "
			+"    @line16 ,    "
			+"    @c_loss ,    "
			+"    @c_final ,    "
			+"    @c_amended ,    "
			+"    @c_individual ,    "
			+"    @c_general ,    "
			+"    @c_limited ,    "
			+"    @c_partnership ,    "
			+"    @c_llc"
			+") "
			);
		
			// The club and member ids are bound without a format object, unlike the text and
			// amount fields below.
			club.DB.Param(cmd, "@club"			, club.ID);
			club.DB.Param(cmd, "@member"		, memId);
			// Text fields are bound with StringFormat(100), so every name, SSN part, address, EIN
			// part and code uses the same 100 width.
			club.DB.Param(cmd, "@first_name"	, new StringFormat(100), k1.first_name);
			club.DB.Param(cmd, "@last_name"		, new StringFormat(100), k1.last_name);
			club.DB.Param(cmd, "@ssn1"			, new StringFormat(100), k1.ssn1);
			club.DB.Param(cmd, "@ssn2"			, new StringFormat(100), k1.ssn2);
			club.DB.Param(cmd, "@ssn3"			, new StringFormat(100), k1.ssn3);
			club.DB.Param(cmd, "@address"		, new StringFormat(100), k1.address);
			club.DB.Param(cmd, "@city"			, new StringFormat(100), k1.city);
			club.DB.Param(cmd, "@state"			, new StringFormat(100), k1.state);
			club.DB.Param(cmd, "@zip"			, new StringFormat(100), k1.zip);
			club.DB.Param(cmd, "@club_name"		, new StringFormat(100), k1.club_name);
			club.DB.Param(cmd, "@club_ein1"		, new StringFormat(100), k1.club_ein1);
			club.DB.Param(cmd, "@club_ein2"		, new StringFormat(100), k1.club_ein2);
			club.DB.Param(cmd, "@club_city"		, new StringFormat(100), k1.club_city);
			club.DB.Param(cmd, "@club_state"	, new StringFormat(100), k1.club_state);
			club.DB.Param(cmd, "@club_zip"		, new StringFormat(100), k1.club_zip);
			club.DB.Param(cmd, "@club_account"	, new StringFormat(100), k1.club_account);
			club.DB.Param(cmd, "@res_code"		, new StringFormat(100), k1.res_code);
			club.DB.Param(cmd, "@d1"			, new StringFormat(100), k1.d1);
			club.DB.Param(cmd, "@d2"			, new StringFormat(100), k1.d2);
			club.DB.Param(cmd, "@d3"			, new StringFormat(100), k1.d3);
			// Amounts are cast to Decimal and bound as DecimalFormat(19,6), so a double such as
			// 1234.5 is sent as the decimal 1234.500000.
			club.DB.Param(cmd, "@line2"			, new DecimalFormat(19,6), (Decimal)(k1.line2));
			club.DB.Param(cmd, "@line3"			, new DecimalFormat(19,6), (Decimal)(k1.line3));
			club.DB.Param(cmd, "@line4"			, new DecimalFormat(19,6), (Decimal)(k1.line4));
			club.DB.Param(cmd, "@line8"			, new DecimalFormat(19,6), (Decimal)(k1.line8));
			club.DB.Param(cmd, "@line10"		, new DecimalFormat(19,6), (Decimal)(k1.line10));
			club.DB.Param(cmd, "@line16"		, new DecimalFormat(19,6), (Decimal)(k1.line16));
			// The c_ check fields are passed through as they are, with no format object, like the
			// ids.
			club.DB.Param(cmd, "@c_loss"		, k1.c_loss);
			club.DB.Param(cmd, "@c_final"		, k1.c_final);
			club.DB.Param(cmd, "@c_amended"		, k1.c_amended);
			club.DB.Param(cmd, "@c_individual"	, k1.c_individual);
			club.DB.Param(cmd, "@c_general"		, k1.c_general);
			club.DB.Param(cmd, "@c_limited"		, k1.c_limited);
			club.DB.Param(cmd, "@c_partnership"	, k1.c_partnership);
			club.DB.Param(cmd, "@c_llc"			, k1.c_llc);

			// The insert runs on its own; it commits only if the caller's transaction or
			// connection does.
			cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Writes the club-level Pennsylvania return and returns the id the database generated for
		/// that row, or 0 if the identity query returns no row.
		/// </summary>
		private int Insert1065_PA(C1065PA i1065)
		{
			// Stays 0 unless the identity query below returns a row.
			int id = 0;

			// The values list must follow the column list's order exactly. Columns are grouped by
			// their prefix: tpa1_pa_, tpa1_pb_, tpa1_pd1_ through tpa1_pd4_, and tpa1_pm1_.
			IDbCommand cmd = club.DB.Cmd("insert into "+club.DB.Prefix+"ICA_TAX12_PA_1065" 
				+" ("
				+"    tpa1_club,"
				+"    tpa1_club_ein1,"
				+"    tpa1_club_ein2,"
				+"    tpa1_club_name,"
				+"    tpa1_pa_account,"
				+"    tpa1_naic_code,"
				+"    tpa1_club_address,"
				+"    tpa1_club_city,"
				+"    tpa1_club_state,"
				+"    tpa1_club_zip,"
				+"    tpa1_start_date,"
				+"    tpa1_line3,"
				+"    tpa1_line4,"
				+"    tpa1_line5b,"
				+"    tpa1_line9,"
				+"    tpa1_line10,"
				+"    tpa1_line11,"
				+"    tpa1_line12,"
				+"    tpa1_line15,"
				+"    tpa1_c_p65,"
				+"    tpa1_c_cash,"
				+"    tpa1_c_initial,"
				+"    tpa1_c_final,"
				+"    tpa1_c_addresschange,"
				+"    tpa1_c_amended,"
				+"    tpa1_c2,"
				+"    tpa1_c3,"
				+"    tpa1_c4,"
				+"    tpa1_c5,"
				+"    tpa1_c6,"
				+"    tpa1_c7,"
				+"    tpa1_c8,"
				+"    tpa1_c9,"
				+"    tpa1_c10,"
				+"    tpa1_c11,"
				+"    tpa1_pa_line1,"
				+"    tpa1_pa_line3,"
				+"    tpa1_pa_line4,"
				+"    tpa1_pa_line6,"
				+"    tpa1_pa_line7,"
				+"    tpa1_pa_line8,"
				+"    tpa1_pa_us_interest_message,"
				+"    tpa1_pa_pa_interest_message,"
				+"    tpa1_pb_line1 ,"
				+"    tpa1_pb_line3 ,"
				+"    tpa1_pb_line4 ,"
				+"    tpa1_pb_line6 ,"
				+"    tpa1_pb_line7 ,"
				+"    tpa1_pb_line8 ,"
				+"    tpa1_pb_line9 ,"
				+"    tpa1_pb_us_dividend_message,"
				+"    tpa1_pb_pa_dividend_message,"
				+"    tpa1_pd1_line3 ,"
				+"    tpa1_pd1_line4 ,"
				+"    tpa1_pd1_line7 ,"
				+"    tpa1_pd1_line8 ,"
				+"	  tpa1_pd1_line10,"
				+"	  tpa1_pd1_line12,"
				+"	  tpa1_pd1_line14,"
				+"	  tpa1_pd1_line16,"
				+"    tpa1_pd1_line17,"
				+"    tpa1_pd1_line18,"
				+"    tpa1_pd2_c_blank,"
				+"    tpa1_pd3_c_blank,"
				+"    tpa1_pd4_c_blank,"
				+"    tpa1_pm1_line4a,"
				+"    tpa1_pm1_line4c,"
				+"    tpa1_pm1_line5a,"
				+"    tpa1_pm1_line5d,"
				+"    tpa1_pm1_line7a,"
				+"    tpa1_pm1_line7e,"
				+"    tpa1_pm1_line8a,"
				+"    tpa1_pm1_line8d,"
				+"    tpa1_pm1_line8e,"
				+"    tpa1_pm1_line11a,"
				+"    tpa1_pm1_line11c,"
				+"    tpa1_pm1_line12a,"
				+"    tpa1_pm1_line12c,"
				+"    tpa1_pm1_line12d,"
				+"    tpa1_pm1_line12e"
				+") "
				+" values"
				+" ("
				+"   @club                ,"
				+"    @club_ein1,"
				+"    @club_ein2,"
				+"    @club_name,"
				+"    @pa_account,"
				+"    @naic_code,"
				+"    @club_address,"
				+"    @club_city,"
				+"    @club_state,"
				+"    @club_zip,"
				+"    @start_date,"
				+"    @line3,"
				+"    @line4,"
				+"    @line5b,"
				+"    @line9,"
				+"    @line10,"
				+"    @line11,"
				+"    @line12,"
				+"    @line15,"
				+"    @c_p65,"
				+"    @c_cash,"
				+"    @c_initial,"
				+"    @c_final,"
				+"    @c_addresschange,"
				+"    @c_amended,"
				+"    @c2,"
				+"    @c3,"
				+"    @c4,"
				+"    @c5,"
				+"    @c6,"
				+"    @c7,"
				+"    @c8,"
				+"    @c9,"
				+"    @c10,"
				+"    @c11,"
				+"    @pa_line1,"
				+"    @pa_line3,"
				+"    @pa_line4,"
				+"    @pa_line6,"
				+"    @pa_line7,"
				+"    @pa_line8,"
				+"    @pa_us_interest_message,"
				+"    @pa_pa_interest_message,"
				+"    @pb_line1 ,"
				+"    @pb_line3 ,"
				+"    @pb_line4 ,"
				+"    @pb_line6 ,"
				+"    @pb_line7 ,"
				+"    @pb_line8 ,"
				+"    @pb_line9 ,"
				+"    @pb_us_dividend_message,"
				+"    @pb_pa_dividend_message,"
				+"    @pd1_line3 ,"
				+"    @pd1_line4 ,"
				+"    @pd1_line7 ,"
				+"    @pd1_line8 ,"
				+"	  @pd1_line10,"
				+"	  @pd1_line12,"
				+"	  @pd1_line14,"
				+"	  @pd1_line16,"
				+"    @pd1_line17,"
				+"    @pd1_line18,"
				+"    @pd2_c_blank,"
				+"    @pd3_c_blank,"
				+"    @pd4_c_blank,"
				+"    @pm1_line4a,"
				+"    @pm1_line4c,"
				+"    @pm1_line5a,"
				+"    @pm1_line5d,"
				+"    @pm1_line7a,"
				+"    @pm1_line7e,"
				+"    @pm1_line8a,"
				+"    @pm1_line8d,"
				+"    @pm1_line8e,"
				+"    @pm1_line11a,"
				+"    @pm1_line11c,"
				+"    @pm1_line12a,"
				+"    @pm1_line12c,"
				+"    @pm1_line12d,"
				+"    @pm1_line12e"
				+")"
				);

			// This insert binds no member id, because the return describes the whole club and
			// belongs to no single member.
			club.DB.Param(cmd, "@club"					 , club.ID);
			club.DB.Param(cmd, "@club_ein1"				 , new StringFormat(100), i1065.club_ein1);
			club.DB.Param(cmd, "@club_ein2"				 , new StringFormat(100), i1065.club_ein2);
			club.DB.Param(cmd, "@club_name"				 , new StringFormat(100), i1065.club_name);
			club.DB.Param(cmd, "@pa_account"			 , new StringFormat(100), i1065.pa_account);
			club.DB.Param(cmd, "@naic_code"				 , new StringFormat(100), i1065.naic_code);
			club.DB.Param(cmd, "@club_address"			 , new StringFormat(100), i1065.club_address);
			club.DB.Param(cmd, "@club_city"				 , new StringFormat(100), i1065.club_city);
			club.DB.Param(cmd, "@club_state"			 , new StringFormat(100), i1065.club_state);
			club.DB.Param(cmd, "@club_zip"				 , new StringFormat(100), i1065.club_zip);
			club.DB.Param(cmd, "@start_date"			 , new StringFormat(100), i1065.start_date);
			// Every numeric line uses the same Decimal(19,6) binding as the member rows, so the
			// return and member share amounts are stored with matching precision.
			club.DB.Param(cmd, "@line3"					 , new DecimalFormat(19,6), (Decimal)i1065.line3);
			club.DB.Param(cmd, "@line4"					 , new DecimalFormat(19,6), (Decimal)i1065.line4);
			club.DB.Param(cmd, "@line5b"				 , new DecimalFormat(19,6), (Decimal)i1065.line5b);
			club.DB.Param(cmd, "@line9"					 , new DecimalFormat(19,6), (Decimal)i1065.line9);
			club.DB.Param(cmd, "@line10"				 , new DecimalFormat(19,6), (Decimal)i1065.line10);
			club.DB.Param(cmd, "@line11"				 , new DecimalFormat(19,6), (Decimal)i1065.line11);
			club.DB.Param(cmd, "@line12"				 , new DecimalFormat(19,6), (Decimal)i1065.line12);
			club.DB.Param(cmd, "@line15"				 , new DecimalFormat(19,6), (Decimal)i1065.line15);
			// The c_, c2 to c11 and pd*_c_blank check fields are bound as they are, with no format
			// object.
			club.DB.Param(cmd, "@c_p65"					 , i1065.c_p65);
			club.DB.Param(cmd, "@c_cash"				 , i1065.c_cash);
			club.DB.Param(cmd, "@c_initial"				 , i1065.c_initial);
			club.DB.Param(cmd, "@c_final"				 , i1065.c_final);
			club.DB.Param(cmd, "@c_addresschange"		 , i1065.c_addresschange);
			club.DB.Param(cmd, "@c_amended"				 , i1065.c_amended);
			club.DB.Param(cmd, "@c2"					 , i1065.c2);
			club.DB.Param(cmd, "@c3"					 , i1065.c3);
			club.DB.Param(cmd, "@c4"					 , i1065.c4);
			club.DB.Param(cmd, "@c5"					 , i1065.c5);
			club.DB.Param(cmd, "@c6"					 , i1065.c6);
			club.DB.Param(cmd, "@c7"					 , i1065.c7);
			club.DB.Param(cmd, "@c8"					 , i1065.c8);
			club.DB.Param(cmd, "@c9"					 , i1065.c9);
			club.DB.Param(cmd, "@c10"					 , i1065.c10);
			club.DB.Param(cmd, "@c11"					 , i1065.c11);
			club.DB.Param(cmd, "@pa_line1"				 , new DecimalFormat(19,6), (Decimal)i1065.pa_line1);
			club.DB.Param(cmd, "@pa_line3"				 , new DecimalFormat(19,6), (Decimal)i1065.pa_line3);
			club.DB.Param(cmd, "@pa_line4"				 , new DecimalFormat(19,6), (Decimal)i1065.pa_line4);
			club.DB.Param(cmd, "@pa_line6"				 , new DecimalFormat(19,6), (Decimal)i1065.pa_line6);
			club.DB.Param(cmd, "@pa_line7"				 , new DecimalFormat(19,6), (Decimal)i1065.pa_line7);
			club.DB.Param(cmd, "@pa_line8"				 , new DecimalFormat(19,6), (Decimal)i1065.pa_line8);
			club.DB.Param(cmd, "@pa_us_interest_message" , new StringFormat(100)  , i1065.pa_us_interest_message);
			club.DB.Param(cmd, "@pa_pa_interest_message" , new StringFormat(100)  , i1065.pa_pa_interest_message);
			club.DB.Param(cmd, "@pb_line1 "				 , new DecimalFormat(19,6), (Decimal)i1065.pb_line1);
			club.DB.Param(cmd, "@pb_line3 "				 , new DecimalFormat(19,6), (Decimal)i1065.pb_line3);
			club.DB.Param(cmd, "@pb_line4 "				 , new DecimalFormat(19,6), (Decimal)i1065.pb_line4);
			club.DB.Param(cmd, "@pb_line6 "				 , new DecimalFormat(19,6), (Decimal)i1065.pb_line6);
			club.DB.Param(cmd, "@pb_line7 "				 , new DecimalFormat(19,6), (Decimal)i1065.pb_line7);
			club.DB.Param(cmd, "@pb_line8 "				 , new DecimalFormat(19,6), (Decimal)i1065.pb_line8);
			club.DB.Param(cmd, "@pb_line9 "				 , new DecimalFormat(19,6), (Decimal)i1065.pb_line9);
			club.DB.Param(cmd, "@pb_us_dividend_message" , new StringFormat(100)  , i1065.pb_us_dividend_message);
			club.DB.Param(cmd, "@pb_pa_dividend_message" , new StringFormat(100)  , i1065.pb_pa_dividend_message);
			club.DB.Param(cmd, "@pd1_line3 "			 , new DecimalFormat(19,6), (Decimal)i1065.pd1_line3);
			club.DB.Param(cmd, "@pd1_line4 "			 , new DecimalFormat(19,6), (Decimal)i1065.pd1_line4);
			club.DB.Param(cmd, "@pd1_line7 "			 , new DecimalFormat(19,6), (Decimal)i1065.pd1_line7);
			club.DB.Param(cmd, "@pd1_line8 "			 , new DecimalFormat(19,6), (Decimal)i1065.pd1_line8);
			club.DB.Param(cmd, "@pd1_line10"			 , new DecimalFormat(19,6), (Decimal)i1065.pd1_line10);
			club.DB.Param(cmd, "@pd1_line12"			 , new DecimalFormat(19,6), (Decimal)i1065.pd1_line12);
			club.DB.Param(cmd, "@pd1_line14"			 , new DecimalFormat(19,6), (Decimal)i1065.pd1_line14);
			club.DB.Param(cmd, "@pd1_line16"			 , new DecimalFormat(19,6), (Decimal)i1065.pd1_line16);
			club.DB.Param(cmd, "@pd1_line17"			 , new DecimalFormat(19,6), (Decimal)i1065.pd1_line17);
			club.DB.Param(cmd, "@pd1_line18"			 , new DecimalFormat(19,6), (Decimal)i1065.pd1_line18);
			club.DB.Param(cmd, "@pd2_c_blank"			 , i1065.pd2_c_blank);
			club.DB.Param(cmd, "@pd3_c_blank"			 , i1065.pd3_c_blank);
			club.DB.Param(cmd, "@pd4_c_blank"			 , i1065.pd4_c_blank);
			club.DB.Param(cmd, "@pm1_line4a"			 , new DecimalFormat(19,6), (Decimal)i1065.pm1_line4a);
			club.DB.Param(cmd, "@pm1_line4c"			 , new DecimalFormat(19,6), (Decimal)i1065.pm1_line4c);
			club.DB.Param(cmd, "@pm1_line5a"			 , new DecimalFormat(19,6), (Decimal)i1065.pm1_line5a);
			club.DB.Param(cmd, "@pm1_line5d"			 , new DecimalFormat(19,6), (Decimal)i1065.pm1_line5d);
			club.DB.Param(cmd, "@pm1_line7a"			 , new DecimalFormat(19,6), (Decimal)i1065.pm1_line7a);
			club.DB.Param(cmd, "@pm1_line7e"			 , new DecimalFormat(19,6), (Decimal)i1065.pm1_line7e);
			club.DB.Param(cmd, "@pm1_line8a"			 , new DecimalFormat(19,6), (Decimal)i1065.pm1_line8a);
			club.DB.Param(cmd, "@pm1_line8d"			 , new DecimalFormat(19,6), (Decimal)i1065.pm1_line8d);
			club.DB.Param(cmd, "@pm1_line8e"			 , new DecimalFormat(19,6), (Decimal)i1065.pm1_line8e);
			club.DB.Param(cmd, "@pm1_line11a"			 , new DecimalFormat(19,6), (Decimal)i1065.pm1_line11a);
			club.DB.Param(cmd, "@pm1_line11c"			 , new DecimalFormat(19,6), (Decimal)i1065.pm1_line11c);
			club.DB.Param(cmd, "@pm1_line12a"			 , new DecimalFormat(19,6), (Decimal)i1065.pm1_line12a);
			club.DB.Param(cmd, "@pm1_line12c"			 , new DecimalFormat(19,6), (Decimal)i1065.pm1_line12c);
			club.DB.Param(cmd, "@pm1_line12d"			 , new DecimalFormat(19,6), (Decimal)i1065.pm1_line12d);
			club.DB.Param(cmd, "@pm1_line12e"			 , new DecimalFormat(19,6), (Decimal)i1065.pm1_line12e);
			
			// The insert must run before the identity query, because that query reads the last
			// identity value this connection generated.
			cmd.ExecuteNonQuery();

			// "@@IDENTITY" returns the most recent identity value on the connection; that value
			// comes from the row inserted just above only if nothing else on the connection has
			// inserted a row since.
			using (IDataReader r = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
			{
				if (r.Read()) 
				{
					// The value is parsed through its text form, so a numeric identity of any
					// provider type becomes an int; a value too large for int throws.
					id = int.Parse(r[0].ToString());
				}
			}
			return id;
		}
		/// <summary>
		/// Returns the Member objects that have a Pennsylvania share row for this club, in the
		/// order the reader yields the rows.
		/// </summary>
		public ArrayList MembersWithK1s_PA()
		{
			// Only the member id is selected; names and addresses come from the loaded Member
			// objects, not from the stored row.
			IDbCommand cmd = club.DB.Cmd("select tpa2_member "
				+"  from "+club.DB.Prefix+"ICA_TAX12_PA_K1 "
				+" where tpa2_club =      @club");
			
			club.DB.Param(cmd, "@club", club.ID);

			// All members are loaded once before the loop, so each row is matched in memory
			// instead of with a query per row.
			ArrayList members = club.loadAllMembers();
			ArrayList ret = new ArrayList();

			using (IDataReader r = cmd.ExecuteReader())
			{
				// A member with two share rows is added twice, and a row whose member id matches
				// no loaded member adds nothing.
				while(r.Read()) {
					int memId = (int)r["tpa2_member"];
					// A linear search with break: the first Member whose ID matches is added, so n
					// rows and m members cost up to n×m comparisons.
					foreach (Member m in members)
						if (m.ID == memId) {
							ret.Add(m);
							break;
						}
				}
			}
			// Returns an empty list when the club has no Pennsylvania share rows.
			return ret;
		}
		/// <summary>
		/// Computes the Iowa return and stores it in place of the club's earlier Iowa rows; the out
		/// overload below does the computing.
		/// </summary>
		public void CalculateReportIA(
			 string   ClubName
			,string   EIN
			,string   Street
			,string   City
			,string   State
			,string   Zip
			,DateTime FoundingDate
			,int      C1
			,string   InterestIowa
			,string   InterestFederal
			,string   Income3yAgo
			,string   Income2yAgo
			,string   Income1yAgo
			,Hashtable ssnmembers
			,Hashtable residents
			,bool     Amended
			,bool     AddressChange
			,bool     IncomeWithinIowa
			,bool     RentWithinIowa
			,bool     OtherActivity
			,string   ContactPerson
			,string   ContactPersonPhone)
		
		{
			// The overload below assigns a new C1065IA to i1065 through its out parameter,
			// replacing the object created here.
			C1065IA i1065 = new C1065IA();
			
			
			CalculateReportIA(
				ClubName,
				EIN,
				Street,
				City,
				State,
				Zip,
				FoundingDate,
				C1,
				InterestIowa,
				InterestFederal,
				Income3yAgo,
				Income2yAgo,
				Income1yAgo,
				ssnmembers,
				residents,
				Amended,
				AddressChange,
				IncomeWithinIowa,
				RentWithinIowa,
				OtherActivity,
				ContactPerson,
				ContactPersonPhone,
				out i1065);

			// Calculation happens before the transaction opens, so a failure while computing
			// touches no stored rows.
			using (club.DB.BeginTran()) {
				// Removes the earlier state rows for this club after recalculating, so each club
				// keeps one return and one set of member shares. These deletes run inside this
				// transaction, so a failure while inserting leaves the earlier rows in place.
				IDbCommand cmd = club.DB.Cmd("delete from "+club.DB.Prefix+"ICA_TAX12_IA_K1 "
					+"              where tia2_club =      @club");
				club.DB.Param(cmd, "@club"			, club.ID);
				cmd.ExecuteNonQuery();
				cmd = club.DB.Cmd("delete from "+club.DB.Prefix+"ICA_TAX12_IA_1065 "
					+"             where tia1_club =      @club");
				club.DB.Param(cmd, "@club"			, club.ID);
				cmd.ExecuteNonQuery();
				
				// The club return is inserted before its member records, so the return row exists
				// before any member row is written.
				Insert1065_IA(i1065);
				// Writes one member record for each partner added by the calculating overload, in
				// the order they were added.
				for (int i=0; i<i1065.getNumOfPartners(); i++) 
					InsertK1_IA(i1065.getPartner(i));
				// Commit comes last; if any insert throws, CommitTran is skipped and the using
				// block ends the transaction.
				club.DB.CommitTran();
			}
		}
		/// <summary>
		/// Builds the Iowa return in memory and writes nothing to the database. Club totals come
		/// from GetDistributionTotal, each member's share comes from GetMemberAllocation, and form
		/// answers come from the parameters.
		/// </summary>
		public void CalculateReportIA(
			string   ClubName
			,string   EIN
			,string   Street
			,string   City
			,string   State
			,string   Zip
			,DateTime FoundingDate
			,int      C1
			,string   InterestIowa
			,string   InterestFederal
			,string   Income3yAgo
			,string   Income2yAgo
			,string   Income1yAgo
			,Hashtable ssnmembers
			,Hashtable residents
			,bool     Amended
			,bool     AddressChange
			,bool     IncomeWithinIowa
			,bool     RentWithinIowa
			,bool     OtherActivity
			,string   ContactPerson
			,string   ContactPersonPhone
			,out C1065IA i1065)
		{
			// Load runs before any totals are read below; f1065 and fSchedD are not read again in
			// this method.
			C1065 f1065 = new C1065();
			CSchedD fSchedD = new CSchedD();
			Load(f1065, fSchedD);

			i1065 = new C1065IA();
			// C1 picks the entity kind: 1 partnership, 2 LLC, 3 LLP; any other value leaves all
			// three flags false.
			i1065.partnership				= C1==1;
			i1065.llc						= C1==2;
			i1065.llp						= C1==3;
			i1065.amended					= Amended;
			i1065.address_change			= AddressChange;
			i1065.contact_person			= ContactPerson;
			i1065.contact_person_phone		= ContactPersonPhone;
			i1065.income_within_iowa		= IncomeWithinIowa;	// IA
			i1065.rent_within_iowa			= RentWithinIowa;		// IA
			i1065.other_activity			= OtherActivity;		// IA
			// Equals the number of records added below, because the loop adds one record for every
			// key in Members.
			i1065.num_of_partners			= Members.Keys.Count;	// IA
			// The date uses the current culture's short date format, so the stored text depends on
			// the machine's culture settings.
			i1065.date_started				= FoundingDate.ToShortDateString();	//IA


			// Dividends combine the ordinary and money-market dividend totals, and the member
			// dividends below are combined the same way.
			double interest					= GetDistributionTotal(TAccount.DIST_INTEREST);
			double dividend					= GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double short_term_capital_gains	= GetDistributionTotal(TAccount.DIST_US_STCG);
			double long_term_capital_gains	= GetDistributionTotal(TAccount.DIST_US_LTCG);
			double non_qualified_capital	= GetDistributionTotal(TAccount.DIST_US_5YCG);
			double other_income				= GetDistributionTotal(TAccount.DIST_INCOME);
			// Charity and expense are read with their sign flipped; they feed club_total below but
			// not line1.
			double charity					= -GetDistributionTotal(TAccount.DIST_CHARITY);
			double expense					= -GetDistributionTotal(TAccount.DIST_EXPENSE);

			// line1 includes the non-qualified capital total but not charity or expense, so it
			// differs from club_total inside the loop.
			i1065.line1						= interest + dividend + short_term_capital_gains
				+ long_term_capital_gains + non_qualified_capital	+ other_income;
			// TryParse uses the current culture and allows thousands separators; text that fails
			// to parse, or a null string, leaves the line at 0 without raising an error. For
			// example, "1,234.50" gives 1234.5 under a culture that uses "." for decimals.
			double.TryParse(InterestIowa,		NumberStyles.Number, null, out i1065.line2);
			// line4 and line7 copy line2 and line5 unchanged.
			i1065.line4 = i1065.line2;
			double.TryParse(InterestFederal,	NumberStyles.Number, null, out i1065.line5);
			i1065.line7 = i1065.line5;
			// Example: with line1 = 1000, Iowa interest "200" and federal interest "50", line8 =
			// 200 − 50 = 150 and line9 = 1000 + 150 = 1150.
			i1065.line8 = i1065.line4 - i1065.line7;
			i1065.line9 = i1065.line1 + i1065.line8;
			// The three prior-year incomes are parsed the same way, so blank or invalid text
			// becomes 0.
			double.TryParse(Income3yAgo,		NumberStyles.Number, null, out i1065.income_3y_ago);
			double.TryParse(Income2yAgo,		NumberStyles.Number, null, out i1065.income_2y_ago);
			double.TryParse(Income1yAgo,		NumberStyles.Number, null, out i1065.income_1y_ago);

			// Each key in Members gets exactly one record, including a member whose share is zero.
			foreach (int id in Members.Keys) {
				
				DistMember dm = (DistMember)Members[id];

				// A member with a blank SSN takes one from ssnmembers when that table has the
				// member's id; a non-blank SSN is never replaced.
				if (dm.SSN == "" && ssnmembers.ContainsKey(id)) dm.SSN = (string)ssnmembers[id];

				double club_startunits = totalStartUnits;
				// Totals under 0.003 units count as zero, so a tiny leftover unit balance gives
				// every member a 0% share instead of a huge one. For example, 0.001 remaining
				// units gives endIn = 0.
				double club_endunits = totalEndUnits < 0.003 ? 0 : totalEndUnits;
				double club_startunits_announced = totalStartUnitsPlusAnnounced;
				double club_endunits_announced = totalEndUnitsPlusAnnounced < 0.003 ? 0 : totalEndUnitsPlusAnnounced;
				
				// Each share is a percentage of the club's units, and any share whose club total
				// is zero is set to 0 instead of dividing.
				double startIn = (club_startunits == 0) ? 0.0 : (100.0 * dm.StartUnits / club_startunits);
				double endIn = (club_endunits == 0) ? 0.0 : (100.0 * dm.EndUnits / club_endunits);
				double startIn_Announced = (club_startunits_announced == 0) ? 0.0 : (100.0 * dm.StartUnitsPlusAnnounced / club_startunits_announced);
				double endIn_Announced = (club_endunits_announced == 0) ? 0.0 : (100.0 * dm.EndUnitsPlusAnnounced / club_endunits_announced);
				
				// Member allocations use the same distribution kinds as the club totals above,
				// with charity and expense also sign-flipped; there is no member non-qualified
				// capital term.
				double memberInterest				= GetMemberAllocation(id, TAccount.DIST_INTEREST);
				double memberDividend				= GetMemberAllocation(id, TAccount.DIST_DIVIDEND) + GetMemberAllocation(id, TAccount.DIST_MMDIVIDEND);
				double memberShort_term_capital_gains	= GetMemberAllocation(id, TAccount.DIST_US_STCG);
				double memberLong_term_capital_gains	= GetMemberAllocation(id, TAccount.DIST_US_LTCG);
				double memberOther_income				= GetMemberAllocation(id, TAccount.DIST_INCOME);
				double memberCharity					= -GetMemberAllocation(id, TAccount.DIST_CHARITY);
				double memberExpense					= -GetMemberAllocation(id, TAccount.DIST_EXPENSE);

				C1065record_IA rec = new C1065record_IA();

				// Empty parts still leave their separating spaces, so a member with no Street2
				// gets an address with a trailing space.
				rec.name				= dm.FirstName + " " + dm.LastName;
				rec.address				= dm.Street1 + " " + dm.Street2;
				rec.address2			= dm.City + " " + dm.State + " " + dm.Zip;
				// Residency comes only from whether the residents table contains the member's id;
				// the values stored in that table are not read.
				rec.resident			= residents.ContainsKey(id);
				rec.ssn					= dm.SSN;

				// Used only in the conditional percent just below.
				double club_total		= interest + dividend + short_term_capital_gains
					+ long_term_capital_gains + other_income
					+ charity + expense;
				double member_total		= memberInterest + memberDividend + memberShort_term_capital_gains
					+ memberLong_term_capital_gains + memberOther_income
					+ memberCharity + memberExpense;

				rec.percent				= club_total != 0
					? member_total / club_total
					: endIn_Announced / 100.0;
				// The final percent is the member's end units plus announced, over the club's: 25
				// of 200 units gives endIn_Announced = 12.5 and a percent of 0.125.
				rec.percent				= endIn_Announced / 100.0;
				// With percent 0.125, line8 = 150 and line9 = 1150, col5 = 18.75 and col6 =
				// 143.75.
				rec.col5				= i1065.line8 * rec.percent;
				rec.col6				= i1065.line9 * rec.percent;
				// Only residents get column 7, so col7_sum counts resident shares of line9 only.
				rec.col7				= rec.resident ? rec.col6 : 0;
				rec.memId				= id;
				
				// The sums add up each member's rounded-off double, so they can differ slightly
				// from line8 and line9 even when the percents add up to 1.
				i1065.col5_sum			+= rec.col5;
				i1065.col6_sum			+= rec.col6;
				i1065.col7_sum			+= rec.col7;
				rec.line5				= memberInterest;
				rec.line6				= memberDividend;
				rec.line8				= memberShort_term_capital_gains;
				rec.line9				= memberLong_term_capital_gains;
				rec.line11				= memberOther_income;
				// Charity and expense share one line on the member record, with both already
				// sign-flipped.
				rec.line13				= memberCharity + memberExpense;
				// line17 repeats the member's share of the Iowa-minus-federal interest difference
				// from col5.
				rec.line17				= rec.col5;
				rec.line18				= 0;
				rec.line19				= 0;
				
				i1065.addPartner(rec);

				// Every member is counted as either a resident or a non-resident, so residents +
				// non_residents equals num_of_partners.
				if (residents.ContainsKey(id))	
					i1065.residents++;			// IA
				else
					i1065.non_residents++;		// IA

			}
			// Club identity fields are set after the loop, which reads none of them; moving these
			// lines before the loop would not change the result.
			i1065.club_name					= ClubName;
			i1065.club_address				= Street;
			i1065.club_city					= City;
			i1065.club_state				= State;
			i1065.club_zip					= Zip;
			i1065.club_ein					= EIN;
		}
	}
}
