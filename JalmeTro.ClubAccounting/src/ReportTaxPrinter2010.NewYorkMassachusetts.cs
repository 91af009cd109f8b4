/*
 * Stores and reads New York and Massachusetts partnership tax-return data for one club in tables
 * whose names start with club.DB.Prefix. For New York, Insert204_NY writes one header row from a
 * C204NY, reads back its identity value, and then writes one attachment row per partner.
 * MembersWithK1s_NY reads those attachment rows back and maps each stored member id to a Member
 * from the club's loaded member list. For Massachusetts, CalculateReportMA runs the calculating
 * overload, then, inside one transaction, deletes the club's K1 and F3 rows and inserts the newly
 * calculated ones. Each row written, deleted or selected is tied to the club by binding club.ID to
 * @club.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{

	public partial class ReportTaxPrinter2010 : Report
	{		
		/// <summary>
		/// Inserts one New York header row and its partner attachment rows, and returns the
		/// header's identity value, or 0 when none could be read. The method opens no transaction
		/// itself, so the header and partner inserts are separate statements.
		/// </summary>
		private int Insert204_NY(C204NY i204)
		{
			// id stays 0 unless the identity query returns a row, and 0 is the failure value this
			// method returns.
			int id = 0;

			IDbCommand cmd;

			// The column list and the VALUES list must keep the same order and count, because SQL
			// pairs them by position. Each @name also needs a matching Param call below.
			cmd = club.DB.Cmd(@"insert into " + club.DB.Prefix + @"ICA_TAX10_NY_204 
			(       tny1_club        ,
			tny1_club_name   ,
			tny1_club_address,
			tny1_club_city   ,
			tny1_club_state  ,
			tny1_club_zip    ,
			tny1_club_ein    ,
			tny1_date_started,
			tny1_reason      ,
			tny1_p1_scan_line,
			tny1_p2_scan_line,
			tny1_p3_scan_line,
			tny1_p4_scan_line,
			tny1_p5_scan_line,
			tny1_p6_scan_line,
			tny1_p7_scan_line,
			tny1_p8_scan_line,
			tny1_patt_scan_line,
			tny1_c1_1        ,
			tny1_c1_2        ,
			tny1_c1_3        ,
			tny1_c1_4        ,
			tny1_c1_5        ,
			tny1_c2_1        ,
			tny1_c2_2        ,
			tny1_c2_3        ,
			tny1_c2_4        ,
			tny1_c3_1        ,
			tny1_c3_2        ,
			tny1_c3_3        ,
			tny1_c3_4        ,
			tny1_lineB1      ,
			tny1_lineG1      ,
			tny1_lineG2      ,
			tny1_lineH       ,
			tny1_lineI       ,
			tny1_lineJ       ,
			tny1_lineK       ,
			tny1_lineL       ,
			tny1_lineM       ,
			tny1_lineN       ,
			tny1_lineO       ,
			tny1_line117     ,
			tny1_line91      ,
			tny1_line92      ,
			tny1_line94      ,
			tny1_line95      ,
			tny1_line97      ,
			tny1_line99      ,
			tny1_line102     ,
			tny1_line103     ,
			tny1_line104     ,
			tny1_line106     ,
			tny1_line106b_1  ,
			tny1_line106b_2  ,
			tny1_line106f_1  ,
			tny1_line106f_2  ,
			tny1_line107a    ,
			tny1_line107b    ,
			tny1_line108     ,
			tny1_line109a    ,
			tny1_line109b    ,
			tny1_line110     ,
			tny1_line107_num ,
			tny1_line109_num ,
			tny1_a3          ,
			tny1_s3          )

			values

			(      @club           ,
			@club_name   ,
			@club_address,
			@club_city   ,
			@club_state  ,
			@club_zip    ,
			@club_ein    ,
			@date_started,
			@reason      ,
			@p1_scan_line,
			@p2_scan_line,
			@p3_scan_line,
			@p4_scan_line,
			@p5_scan_line,
			@p6_scan_line,
			@p7_scan_line,
			@p8_scan_line,
			@patt_scan_line,
			@c1_1        ,  	   @c1_2        ,  	   @c1_3        ,  	   @c1_4        ,  	   @c1_5        , 	   @c2_1        , 	   @c2_2        , 	   @c2_3        ,
			@c2_4        ,
			@c3_1        ,
			@c3_2        ,
			@c3_3        ,
			@c3_4        ,
			@lineB1      ,
			@lineG1      ,
			@lineG2      ,
			@lineH       ,
			@lineI       ,
			@lineJ       ,
			@lineK       ,
			@lineL       ,
			@lineM       ,
			@lineN       ,
			@lineO       ,
			@line117     ,
			@line91      ,
			@line92      ,
			@line94      ,
			@line95      ,
			@line97      ,
			@line99      ,
			@line102     ,
			@line103     ,
			@line104     ,
			@line106     ,
			@line106b_1  ,
			@line106b_2  ,
			@line106f_1  ,
			@line106f_2  ,
			@line107a    ,
			@line107b    ,
			@line108     ,
			@line109a    ,
			@line109b    ,
			@line110     ,
			@line107_num ,
			@line109_num ,
			@a3          ,
			@s3          )" + " "
				);

				// club.ID fills the club column instead of anything in i204, so the row always
				// belongs to the current club.
				club.DB.Param(cmd,"@club" ,club.ID);
				// Text fields pass a StringFormat sized per field: 100 for the name, address, city
				// and reason, 10 for state and zip, 20 for the EIN and start date, and 30 for the
				// scan lines.
				club.DB.Param(cmd,"@club_name   ",  new StringFormat(100), i204.club_name);
				club.DB.Param(cmd,"@club_address", new StringFormat(100), i204.club_address);
				club.DB.Param(cmd,"@club_city   ",  new StringFormat(100), i204.club_city);
				club.DB.Param(cmd,"@club_state  ",  new StringFormat(10), i204.club_state);
				club.DB.Param(cmd,"@club_zip    ",  new StringFormat(10), i204.club_zip);
				club.DB.Param(cmd,"@club_ein    ",  new StringFormat(20), i204.club_ein);
				club.DB.Param(cmd,"@date_started",  new StringFormat(20), i204.date_started);
				club.DB.Param(cmd,"@reason      ",  new StringFormat(100), i204.reason);
				club.DB.Param(cmd,"@p1_scan_line",  new StringFormat(30), i204.p1_scan_line);
				club.DB.Param(cmd,"@p2_scan_line",  new StringFormat(30), i204.p2_scan_line);
				club.DB.Param(cmd,"@p3_scan_line",  new StringFormat(30), i204.p3_scan_line);
				club.DB.Param(cmd,"@p4_scan_line",  new StringFormat(30), i204.p4_scan_line);
				club.DB.Param(cmd,"@p5_scan_line",  new StringFormat(30), i204.p5_scan_line);
				club.DB.Param(cmd,"@p6_scan_line",  new StringFormat(30), i204.p6_scan_line);
				club.DB.Param(cmd,"@p7_scan_line",  new StringFormat(30), i204.p7_scan_line);
				club.DB.Param(cmd,"@p8_scan_line",  new StringFormat(30), i204.p8_scan_line);
				club.DB.Param(cmd,"@patt_scan_line",  new StringFormat(30), i204.patt_scan_line);
				// The c1_* to c3_* values, lineB1 to lineO and line117 are bound without a format,
				// so each gets its database type from the Param overload that matches the field's
				// own type.
				club.DB.Param(cmd,"@c1_1        ",  i204.c1_1);
				club.DB.Param(cmd,"@c1_2        ",  i204.c1_2);
				club.DB.Param(cmd,"@c1_3        ",  i204.c1_3);
				club.DB.Param(cmd,"@c1_4        ",  i204.c1_4);
				club.DB.Param(cmd,"@c1_5        ",  i204.c1_5);
				club.DB.Param(cmd,"@c2_1        ",  i204.c2_1);
				club.DB.Param(cmd,"@c2_2        ",  i204.c2_2);
				club.DB.Param(cmd,"@c2_3        ",  i204.c2_3);
				club.DB.Param(cmd,"@c2_4        ",  i204.c2_4);
				club.DB.Param(cmd,"@c3_1        ",  i204.c3_1);
				club.DB.Param(cmd,"@c3_2        ",  i204.c3_2);
				club.DB.Param(cmd,"@c3_3        ",  i204.c3_3);
				club.DB.Param(cmd,"@c3_4        ",  i204.c3_4);
				club.DB.Param(cmd,"@lineB1      ",  i204.lineB1);
				club.DB.Param(cmd,"@lineG1      ",  i204.lineG1);
				club.DB.Param(cmd,"@lineG2      ",  i204.lineG2);
				club.DB.Param(cmd,"@lineH       ",  i204.lineH);
				club.DB.Param(cmd,"@lineI       ",  i204.lineI);
				club.DB.Param(cmd,"@lineJ       ",  i204.lineJ);
				club.DB.Param(cmd,"@lineK       ",  i204.lineK);
				club.DB.Param(cmd,"@lineL       ",  i204.lineL);
				club.DB.Param(cmd,"@lineM       ",  i204.lineM);
				club.DB.Param(cmd,"@lineN       ",  i204.lineN);
				club.DB.Param(cmd,"@lineO       ",  i204.lineO);
				club.DB.Param(cmd,"@line117     ",  i204.line117);
				// Amounts are cast to decimal and bound with DecimalFormat(19,6). Nearby fields
				// differ: line106f_1 and line106f_2 have no format, and line107b and line109b are
				// 20-character text, so check the column type before changing any of them.
				club.DB.Param(cmd,"@line91            ", new DecimalFormat(19,6), (decimal)i204.line91);
				club.DB.Param(cmd,"@line92            ", new DecimalFormat(19,6), (decimal)i204.line92);
				club.DB.Param(cmd,"@line94            ", new DecimalFormat(19,6), (decimal)i204.line94);
				club.DB.Param(cmd,"@line95            ", new DecimalFormat(19,6), (decimal)i204.line95);
				club.DB.Param(cmd,"@line97            ", new DecimalFormat(19,6), (decimal)i204.line97);
				club.DB.Param(cmd,"@line99            ", new DecimalFormat(19,6), (decimal)i204.line99);
				club.DB.Param(cmd,"@line102           ", new DecimalFormat(19,6), (decimal)i204.line102);
				club.DB.Param(cmd,"@line103           ", new DecimalFormat(19,6), (decimal)i204.line103);
				club.DB.Param(cmd,"@line104           ", new DecimalFormat(19,6), (decimal)i204.line104);
				club.DB.Param(cmd,"@line106           ", new DecimalFormat(19,6), (decimal)i204.line106);
				club.DB.Param(cmd,"@line106b_1        ", new DecimalFormat(19,6), (decimal)i204.line106b_1);
				club.DB.Param(cmd,"@line106b_2        ", new DecimalFormat(19,6), (decimal)i204.line106b_2);
				club.DB.Param(cmd,"@line106f_1        ",  i204.line106f_1);
				club.DB.Param(cmd,"@line106f_2        ",  i204.line106f_2);
				club.DB.Param(cmd,"@line107a          ", new DecimalFormat(19,6), (decimal)i204.line107a);
				club.DB.Param(cmd,"@line107b          ", new StringFormat(20), i204.line107b);
				club.DB.Param(cmd,"@line108           ", new DecimalFormat(19,6), (decimal)i204.line108);
				club.DB.Param(cmd,"@line109a          ", new DecimalFormat(19,6), (decimal)i204.line109a);
				club.DB.Param(cmd,"@line109b          ", new StringFormat(20), i204.line109b);
				club.DB.Param(cmd,"@line110           ", new DecimalFormat(19,6), (decimal)i204.line110);
				club.DB.Param(cmd,"@line107_num",  new StringFormat(20), i204.line107_num);
				club.DB.Param(cmd,"@line109_num",  new StringFormat(20), i204.line109_num);
				club.DB.Param(cmd,"@a3          ", new DecimalFormat(19,6), (decimal)i204.a3);
				club.DB.Param(cmd,"@s3          ", new DecimalFormat(19,6), (decimal)i204.s3);

				// The header must be inserted before the identity query, because that query reads
				// the value this insert generates.
				cmd.ExecuteNonQuery();



				// SQL Server's @@IDENTITY is the last identity value generated in the session for
				// any table, so no other insert may run between the header insert and this query.
				// The value is read as text and parsed; an identity of 57 arrives as "57" and
				// becomes 57.
				using (IDataReader dr = club.DB.Cmd("select @@IDENTITY").ExecuteReader()){

					// read was done
					if (dr.Read()){
						// get the new row ID
						id = int.Parse(dr[0].ToString());

					}

				} // dispose reader if not already    

				// When no identity was read, no partner row is written and the caller receives 0.
				if (id == 0)
				{
					return 0;
				}


				// The attachments!!!

				cmd = club.DB.Cmd(@"insert into " + club.DB.Prefix +
					@"ICA_TAX10_NY_204_ATT1 (" + @"
					tny2_club,         " + @"
					tny2_member,       " + @"
					tny2_line,         " + @"
					tny2_name,         " + @"
					tny2_address1,     " + @"
					tny2_address2,
					tny2_city,
					tny2_state,
					tny2_zip,
  					tny2_ssn,       
  					tny2_p1_scan_line,
  					tny2_p2_scan_line,
  					tny2_p3_scan_line,
  					tny2_p4_scan_line,
  					tny2_percent,   
  					tny2_d1_1    , 
  					tny2_d1_2    , 
  					tny2_d1_3    , 
  					tny2_d2_1    , 
  					tny2_d2_2    , 
  					tny2_d2_3    , 
  					tny2_line_5  , 
  					tny2_line_6  , 
  					tny2_line_8  , 
  					tny2_line_9  , 
  					tny2_line_11 , 
  					tny2_line_13 , 
  					tny2_line_16 , 
  					tny2_line_17 , 
  					tny2_line_18 , 
  					tny2_line_20a, 
  					tny2_line_20b, 
  					tny2_line_21 , 
  					tny2_line_22a, 
  					tny2_line_22b, 
  					tny2_line_23 , 
  					tny2_line_20_num , 
  					tny2_line_22_num , 
  					tny2_start_date  , 
  					tny2_end_date    , 
  					tny2_final, 
  					tny2_amended		    , 
  					tny2_lineA_investment    , 
  					tny2_lineD_general	    , 
  					tny2_lineD_limited	    , 
  					tny2_lineE_individual    , 
  					tny2_lineG		    , 
  					tny2_nys_nonres,      
  					tny2_yonkers_nonres, 
  					tny2_nys_part,     
  					tny2_nyc_part,        
  					tny2_yonkers_part, 
  					tny2_nys_full,     
  					tny2_nyc_full,        
  					tny2_yonkers_full)  
  					values (
  					@club,             
  					@member,           
  					@line,             
  					@name,             
  					@address1,      	
  					@address2,      	
  					@city,      	
  					@state,      	
  					@zip,      	
  					@ssn,           	
  					@p1_scan_line,           	
  					@p2_scan_line,           	
  					@p3_scan_line,           	
  					@p4_scan_line,           	
  					@percent,       	
  					@d1_1    , 	
  					@d1_2    , 	
  					@d1_3    , 	
  					@d2_1    , 	
  					@d2_2    , 	
  					@d2_3    , 	
  					@line_5  , 	
  					@line_6  , 	
  					@line_8  , 	
  					@line_9  , 	
  					@line_11 , 	
  					@line_13 , 	
  					@line_16 , 	
  					@line_17 , 	
  					@line_18 , 	
  					@line_20a, 	
  					@line_20b, 	
  					@line_21 , 	
  					@line_22a, 	
  					@line_22b, 	
  					@line_23 , 	
  					@line_20_num , 	
  					@line_22_num , 	
  					@start_date  , 	
  					@end_date    , 	
  					@final, 	
  					@amended		    , 	
  					@lineA_investment    , 	
  					@lineD_general	    , 	
  					@lineD_limited	    , 	
  					@lineE_individual    , 	
  					@lineG		      , 	
  					@nys_nonres,        
  					@yonkers_nonres, 	
  					@nys_part,       	
  					@nyc_part,          
  					@yonkers_part,   	
  					@nys_full,           	
  					@nyc_full,           	
  					@yonkers_full       )");

					// getNumOfPartners() is evaluated on each pass. With zero partners the loop is
					// skipped and only the header row exists. One command, built once with the
					// ATT1 insert text, is reused for every partner.
					for (int i = 0; i < i204.getNumOfPartners(); i++)
					{
						// make the inserts!
						C204record_NY rec = i204.getPartner(i);

						// Clearing the parameters gives each pass an empty parameter set instead
						// of the previous partner's values on the reused command.
						cmd.Parameters.Clear();

						club.DB.Param(cmd,"@club" ,club.ID);
						// tny2_member holds rec.id, and MembersWithK1s_NY later matches this value
						// against Member.ID.
						club.DB.Param(cmd,"@member" ,rec.id);
						club.DB.Param(cmd,"@line" ,i);
						club.DB.Param(cmd,"@name",new StringFormat(100),rec.name);
						club.DB.Param(cmd,"@address1",new StringFormat(100),rec.address1);
						club.DB.Param(cmd,"@address2",new StringFormat(100),rec.address2);
						club.DB.Param(cmd,"@city",new StringFormat(100),rec.city);
						// State and zip use StringFormat(100) here, while the header binds its own
						// state and zip with 10.
						club.DB.Param(cmd,"@state",new StringFormat(100),rec.state);
						club.DB.Param(cmd,"@zip",new StringFormat(100),rec.zip);
						club.DB.Param(cmd,"@ssn",new StringFormat(20),rec.ssn);
						// Partner scan lines are bound with size 20, while the header's scan lines
						// use 30.
						club.DB.Param(cmd,"@p1_scan_line",new StringFormat(20),rec.p1_scan_line);
						club.DB.Param(cmd,"@p2_scan_line",new StringFormat(20),rec.p2_scan_line);
						club.DB.Param(cmd,"@p3_scan_line",new StringFormat(20),rec.p3_scan_line);
						club.DB.Param(cmd,"@p4_scan_line",new StringFormat(20),rec.p4_scan_line);
						// percent and the d* and line_* amounts use DecimalFormat(19,6). The
						// exceptions are line_20b and line_22b, which are stored as 20-character
						// text.
						club.DB.Param(cmd,"@percent",new DecimalFormat(19,6),(decimal)rec.percent);
						club.DB.Param(cmd,"@d1_1",new DecimalFormat(19,6),(decimal)rec.d1_1);
						club.DB.Param(cmd,"@d1_2",new DecimalFormat(19,6),(decimal)rec.d1_2);
						club.DB.Param(cmd,"@d1_3",new DecimalFormat(19,6),(decimal)rec.d1_3);
						club.DB.Param(cmd,"@d2_1",new DecimalFormat(19,6),(decimal)rec.d2_1);
						club.DB.Param(cmd,"@d2_2",new DecimalFormat(19,6),(decimal)rec.d2_2);
						club.DB.Param(cmd,"@d2_3",new DecimalFormat(19,6),(decimal)rec.d2_3);
						club.DB.Param(cmd,"@line_5",new DecimalFormat(19,6),(decimal)rec.line_5);
						club.DB.Param(cmd,"@line_6",new DecimalFormat(19,6),(decimal)rec.line_6);
						club.DB.Param(cmd,"@line_8",new DecimalFormat(19,6),(decimal)rec.line_8);
						club.DB.Param(cmd,"@line_9",new DecimalFormat(19,6),(decimal)rec.line_9);
						club.DB.Param(cmd,"@line_11",new DecimalFormat(19,6),(decimal)rec.line_11);
						club.DB.Param(cmd,"@line_13",new DecimalFormat(19,6),(decimal)rec.line_13);
						club.DB.Param(cmd,"@line_16",new DecimalFormat(19,6),(decimal)rec.line_16);
						club.DB.Param(cmd,"@line_17",new DecimalFormat(19,6),(decimal)rec.line_17);
						club.DB.Param(cmd,"@line_18",new DecimalFormat(19,6),(decimal)rec.line_18);
						club.DB.Param(cmd,"@line_20a",new DecimalFormat(19,6),(decimal)rec.line_20a);
						club.DB.Param(cmd,"@line_20b",new StringFormat(20),rec.line_20b);
						club.DB.Param(cmd,"@line_21",new DecimalFormat(19,6),(decimal)rec.line_21);
						club.DB.Param(cmd,"@line_22a",new DecimalFormat(19,6),(decimal)rec.line_22a);
						club.DB.Param(cmd,"@line_22b",new StringFormat(20),rec.line_22b);
						club.DB.Param(cmd,"@line_23",new DecimalFormat(19,6),(decimal)rec.line_23);
						club.DB.Param(cmd,"@line_20_num",new StringFormat(20),rec.line_20_num);
						club.DB.Param(cmd,"@line_22_num",new StringFormat(20),rec.line_22_num);
						club.DB.Param(cmd,"@start_date",new StringFormat(20),rec.start_date);
						club.DB.Param(cmd,"@end_date",new StringFormat(20),rec.end_date);
						// The flags and residency fields from final through yonkers_full are bound
						// without a format, so each takes the type of its field.
						club.DB.Param(cmd,"@final",   rec.final);
						club.DB.Param(cmd,"@amended",   rec.amended);
						club.DB.Param(cmd,"@lineA_investment",   rec.lineA_investment);
						club.DB.Param(cmd,"@lineD_general",   rec.lineD_general);
						club.DB.Param(cmd,"@lineD_limited",   rec.lineD_limited);
						club.DB.Param(cmd,"@lineE_individual",   rec.lineE_individual);
						club.DB.Param(cmd,"@lineG",   rec.lineG);
						club.DB.Param(cmd,"@nys_nonres",   rec.nys_nonres);
						club.DB.Param(cmd,"@yonkers_nonres",   rec.yonkers_nonres);
						club.DB.Param(cmd,"@nys_part",   rec.nys_part);
						club.DB.Param(cmd,"@nyc_part",   rec.nyc_part);
						club.DB.Param(cmd,"@yonkers_part",   rec.yonkers_part);
						club.DB.Param(cmd,"@nys_full",   rec.nys_full);
						club.DB.Param(cmd,"@nyc_full",   rec.nyc_full);
						club.DB.Param(cmd,"@yonkers_full",   rec.yonkers_full);

						// Each partner is inserted as soon as its parameters are bound. If an
						// insert throws, the header and earlier partner rows stay written unless a
						// surrounding transaction rolls them back.
						cmd.ExecuteNonQuery();
					}

					// The header id is returned even when the loop ran zero times.
					return id;
				}

				/// <summary>
				/// Returns the Member objects that have rows in this club's New York attachment
				/// table, in the order the reader yields those rows. Each row is matched by a
				/// linear scan of the full member list, so the cost grows with rows times members.
				/// A member with two attachment rows appears twice, and a row whose id matches no
				/// loaded Member is dropped. With no rows the result is an empty list.
				/// </summary>
				public ArrayList MembersWithK1s_NY()
				{
					IDbCommand cmd = club.DB.Cmd(
						@"select tny2_member 
						  from " + club.DB.Prefix + @"ICA_TAX10_NY_204_ATT1 
						  where tny2_club =      @club");

					club.DB.Param(cmd,"@club", club.ID);
							
					// All of the club's members are loaded before the query is read, and this list
					// is the only source of the Member objects that are returned.
					ArrayList members = club.loadAllMembers();
					ArrayList result = new ArrayList();

					using (IDataReader dr = cmd.ExecuteReader()){
						while (dr.Read())
						{
							// see how many o f these guys we got
							int memberID = (int)(dr["tny2_member"]);

							foreach (Member member in members)
							{
								if (member.ID == memberID)
								{
									result.Add(member);
									// break stops at the first Member with that ID, so a single
									// row adds at most one entry even if the loaded list holds
									// that ID more than once.
									break;
								}
							}
						}
					}


					return result;
				}


				/// <summary>
				/// Replaces this club's stored Massachusetts return. It recalculates through the
				/// overload that fills f3 and k1, then deletes the existing K1 and F3 rows and
				/// inserts the new rows inside a transaction. The returned flag is the calculation result.
				/// The rows are saved whether it is true or false.
				/// </summary>
				public bool CalculateReportMA(
					string ClubName,
					string EIN,
					string Street,
					string City,
					string State,
					string Zip,
					int Type,
					bool Audit,
					bool Amended,
					bool Final,
					bool Initial,
					bool NameChange,
					bool AddressChange,
					string MAInterest, 
					string GovInterest,
					string NonMAInterest,
					Hashtable ssnmembers,
					Hashtable residents
					)
				{

					// f3 and k1 are replaced through the out arguments of the overload call below,
					// and those replaced values are what gets written.
					CF3MA f3 = new CF3MA();
					ArrayList k1 = new ArrayList();

					IDbCommand cmd;


					// The overload receives the same arguments plus out f3 and out k1. Its bool is
					// kept only for the return value and does not gate the save.
					bool bSucceeded = CalculateReportMA(ClubName, EIN,
						Street, City, State,
						Zip, Type, Audit, Amended,
						Final, Initial, 
						NameChange, AddressChange, MAInterest,
						GovInterest, NonMAInterest, ssnmembers, residents,
						out f3, out k1);


					// transaction to save
					using (this.club.DB.BeginTran())
					{
						// first delete all
						// Partner schedule rows are removed before the F3 rows. Both deletes run
						// inside the transaction, so they only take effect with the commit.
						cmd = club.DB.Cmd(@"delete from " + club.DB.Prefix + @"ICA_TAX10_MA_K1 
						  where tma2_club =      @club");

						// The same club.ID scopes both deletes, so only this club's Massachusetts
						// rows are removed and other clubs' rows are untouched.
						club.DB.Param(cmd,"@club" ,club.ID);
						cmd.ExecuteNonQuery();

						cmd = club.DB.Cmd(@"delete from " + club.DB.Prefix + @"ICA_TAX10_MA_F3 
						  where tma1_club =      @club");

						club.DB.Param(cmd,"@club" ,club.ID);
						cmd.ExecuteNonQuery();

						// first insert f3
						InsertF3_MA(f3);

						// now all the k1s
						foreach (CK1_MA record in k1)
						{
							// foreach casts each k1 element to CK1_MA, so any other element type
							// throws InvalidCastException before the commit is reached.
							InsertK1_MA(record);
						}
						
						// commit
						club.DB.CommitTran();
					}

					// bSucceeded reports only the calculation. A database error during the save
					// surfaces as an exception, not as a false return.
					return bSucceeded;
				}	

			}
		}
