/*
 * Saves New York partnership return data for the current club to a header table and a per-partner
 * attachment table. It reads back the member ids stored in that attachment table, and rebuilds the
 * stored Massachusetts return rows. Every query is scoped to `club.ID`, and each table name is
 * `club.DB.Prefix` followed by a fixed name. `Insert204_NY` must write the header row and read its
 * identity before any partner row goes in. `MembersWithK1s_NY` only finds rows that `Insert204_NY`
 * has written. `CalculateReportMA` calculates first and then swaps the stored MA rows inside one
 * transaction.
 */
using System;
using System.Collections;
using System.Data;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
    /// <summary>
    /// Used in partnership tax printing
    /// </summary>

    public partial class ReportTaxPrinter2011 : Report
    {

        /// <summary>
        /// Inserts one header row from `i204`, reads back its identity, and then inserts one
        /// attachment row per partner. It returns that identity, or 0 when none could be read, in
        /// which case no partner rows are written. Partner rows carry no header id; they are keyed
        /// only by club, member and the partner's position in `i204`.
        /// </summary>
        private int Insert204_NY(C204NY i204)
        {
            // Stays 0 unless the identity query returns a row, and 0 is the caller's signal that
            // nothing beyond the header was stored.
            int id = 0;

            // The column list and the values list are matched by position, so a column added,
            // removed or moved in one list must be changed the same way in the other, and it also
            // needs a matching Param call below.
            IDbCommand cmd = club.DB.Cmd(@"
insert into " + club.DB.Prefix + @"ICA_TAX11_NY_204 
       (tny1_club        , 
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
      (@club           , 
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
       @c1_1        ,  
	   @c1_2        ,  
	   @c1_3        ,  
	   @c1_4        ,  
	   @c1_5        , 
	   @c2_1        , 
	   @c2_2        , 
	   @c2_3        ,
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
       @s3          ) ");

            // The club key comes from `club.ID`, not from `i204`, so the row always belongs to the
            // club this report runs for, whatever data the form object holds.
            club.DB.Param(cmd, "@club", club.ID);
            // Text fields are bound with a `StringFormat` size: 100 for name, address, city and
            // reason, 10 for state and zip, and 20 for EIN and start date. These sizes should
            // agree with the column widths of the header table.
            club.DB.Param(cmd, "@club_name   ", new StringFormat(100), i204.club_name);
            club.DB.Param(cmd, "@club_address", new StringFormat(100), i204.club_address);
            club.DB.Param(cmd, "@club_city   ", new StringFormat(100), i204.club_city);
            club.DB.Param(cmd, "@club_state  ", new StringFormat(10), i204.club_state);
            club.DB.Param(cmd, "@club_zip    ", new StringFormat(10), i204.club_zip);
            club.DB.Param(cmd, "@club_ein    ", new StringFormat(20), i204.club_ein);
            club.DB.Param(cmd, "@date_started", new StringFormat(20), i204.date_started);
            club.DB.Param(cmd, "@reason      ", new StringFormat(100), i204.reason);
            // The header's page scan lines are all bound with size 30, wider than the size 20 used
            // for the partner scan lines further down.
            club.DB.Param(cmd, "@p1_scan_line", new StringFormat(30), i204.p1_scan_line);
            club.DB.Param(cmd, "@p2_scan_line", new StringFormat(30), i204.p2_scan_line);
            club.DB.Param(cmd, "@p3_scan_line", new StringFormat(30), i204.p3_scan_line);
            club.DB.Param(cmd, "@p4_scan_line", new StringFormat(30), i204.p4_scan_line);
            club.DB.Param(cmd, "@p5_scan_line", new StringFormat(30), i204.p5_scan_line);
            club.DB.Param(cmd, "@p6_scan_line", new StringFormat(30), i204.p6_scan_line);
            club.DB.Param(cmd, "@p7_scan_line", new StringFormat(30), i204.p7_scan_line);
            club.DB.Param(cmd, "@p8_scan_line", new StringFormat(30), i204.p8_scan_line);
            club.DB.Param(cmd, "@patt_scan_line", new StringFormat(30), i204.patt_scan_line);
            // These fields are bound with no format object, so the `Param` overload chosen depends
            // on each field's own type rather than on an explicit size.
            club.DB.Param(cmd, "@c1_1        ", i204.c1_1);
            club.DB.Param(cmd, "@c1_2        ", i204.c1_2);
            club.DB.Param(cmd, "@c1_3        ", i204.c1_3);
            club.DB.Param(cmd, "@c1_4        ", i204.c1_4);
            club.DB.Param(cmd, "@c1_5        ", i204.c1_5);
            club.DB.Param(cmd, "@c2_1        ", i204.c2_1);
            club.DB.Param(cmd, "@c2_2        ", i204.c2_2);
            club.DB.Param(cmd, "@c2_3        ", i204.c2_3);
            club.DB.Param(cmd, "@c2_4        ", i204.c2_4);
            club.DB.Param(cmd, "@c3_1        ", i204.c3_1);
            club.DB.Param(cmd, "@c3_2        ", i204.c3_2);
            club.DB.Param(cmd, "@c3_3        ", i204.c3_3);
            club.DB.Param(cmd, "@c3_4        ", i204.c3_4);
            club.DB.Param(cmd, "@lineB1      ", i204.lineB1);
            club.DB.Param(cmd, "@lineG1      ", i204.lineG1);
            club.DB.Param(cmd, "@lineG2      ", i204.lineG2);
            club.DB.Param(cmd, "@lineH       ", i204.lineH);
            club.DB.Param(cmd, "@lineI       ", i204.lineI);
            club.DB.Param(cmd, "@lineJ       ", i204.lineJ);
            club.DB.Param(cmd, "@lineK       ", i204.lineK);
            club.DB.Param(cmd, "@lineL       ", i204.lineL);
            club.DB.Param(cmd, "@lineM       ", i204.lineM);
            club.DB.Param(cmd, "@lineN       ", i204.lineN);
            club.DB.Param(cmd, "@lineO       ", i204.lineO);
            club.DB.Param(cmd, "@line117     ", i204.line117);
            // Amounts are cast to decimal and bound with `DecimalFormat(19, 6)`, which is 19
            // digits in total with 6 after the point. If a field is a floating type, a NaN,
            // infinity or out-of-range value makes the cast throw `OverflowException` before the
            // insert runs.
            club.DB.Param(cmd, "@line91            ", new DecimalFormat(19, 6), (decimal)i204.line91);
            club.DB.Param(cmd, "@line92            ", new DecimalFormat(19, 6), (decimal)i204.line92);
            club.DB.Param(cmd, "@line94            ", new DecimalFormat(19, 6), (decimal)i204.line94);
            club.DB.Param(cmd, "@line95            ", new DecimalFormat(19, 6), (decimal)i204.line95);
            club.DB.Param(cmd, "@line97            ", new DecimalFormat(19, 6), (decimal)i204.line97);
            club.DB.Param(cmd, "@line99            ", new DecimalFormat(19, 6), (decimal)i204.line99);
            club.DB.Param(cmd, "@line102           ", new DecimalFormat(19, 6), (decimal)i204.line102);
            club.DB.Param(cmd, "@line103           ", new DecimalFormat(19, 6), (decimal)i204.line103);
            club.DB.Param(cmd, "@line104           ", new DecimalFormat(19, 6), (decimal)i204.line104);
            club.DB.Param(cmd, "@line106           ", new DecimalFormat(19, 6), (decimal)i204.line106);
            club.DB.Param(cmd, "@line106b_1        ", new DecimalFormat(19, 6), (decimal)i204.line106b_1);
            club.DB.Param(cmd, "@line106b_2        ", new DecimalFormat(19, 6), (decimal)i204.line106b_2);
            // Unlike the amounts on either side, `line106f_1` and `line106f_2` get no
            // `DecimalFormat` and no cast, so they bind by their own type.
            club.DB.Param(cmd, "@line106f_1        ", i204.line106f_1);
            club.DB.Param(cmd, "@line106f_2        ", i204.line106f_2);
            club.DB.Param(cmd, "@line107a          ", new DecimalFormat(19, 6), (decimal)i204.line107a);
            // `line107b` and `line109b` sit among the amounts but are bound as text of size 20, as
            // are the `_num` fields below.
            club.DB.Param(cmd, "@line107b          ", new StringFormat(20), i204.line107b);
            club.DB.Param(cmd, "@line108           ", new DecimalFormat(19, 6), (decimal)i204.line108);
            club.DB.Param(cmd, "@line109a          ", new DecimalFormat(19, 6), (decimal)i204.line109a);
            club.DB.Param(cmd, "@line109b          ", new StringFormat(20), i204.line109b);
            club.DB.Param(cmd, "@line110           ", new DecimalFormat(19, 6), (decimal)i204.line110);
            club.DB.Param(cmd, "@line107_num", new StringFormat(20), i204.line107_num);
            club.DB.Param(cmd, "@line109_num", new StringFormat(20), i204.line109_num);
            club.DB.Param(cmd, "@a3          ", new DecimalFormat(19, 6), (decimal)i204.a3);
            club.DB.Param(cmd, "@s3          ", new DecimalFormat(19, 6), (decimal)i204.s3);

            // The header insert must finish before the identity query, or the id read next would
            // not belong to this row.
            cmd.ExecuteNonQuery();

            // In SQL Server, `@@IDENTITY` gives the last identity value produced in the session
            // for any table. If an insert trigger writes to another table with an identity column,
            // that table's value comes back instead of the header's.
            using (IDataReader r = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (r.Read())
                {
                    // The value is turned into text and then parsed. With no identity in the
                    // session, `r[0]` is DBNull, whose text is empty, and `int.Parse` throws
                    // `FormatException` instead of leaving `id` at 0.
                    id = int.Parse(r[0].ToString());
                }
            }

            // Returning 0 here skips every partner insert, so a header without a readable id never
            // gets attachment rows.
            if (id == 0) { return 0; }

            // The partner insert command is built once and reused for every partner, with only its
            // parameters replaced on each pass.
            cmd = club.DB.Cmd(@"
insert into "+ club.DB.Prefix +  @"ICA_TAX11_NY_204_ATT1
   (   tny2_club,	   
       tny2_member,	   
       tny2_line,	   
       tny2_name, 	   
       tny2_address1, 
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
	   tny2_amended		 ,   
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
	   tny2_yonkers_full   
   )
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
	@amended		 ,   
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
	@yonkers_full       
)");

            // With zero partners the loop body never runs, and the method still returns the header
            // id.
            for (int i = 0; i < i204.getNumOfPartners(); ++i)
            {
                C204record_NY i204r = i204.getPartner(i);

                // Clearing is needed because the same command is reused. Without it, each pass
                // would add a second set of parameters with the same names on top of the previous
                // partner's values.
                cmd.Parameters.Clear();
                club.DB.Param(cmd, "@club", club.ID);
                club.DB.Param(cmd, "@member", i204r.id);
                club.DB.Param(cmd, "@line", i);
                // All name and address parts are bound with size 100, including state and zip,
                // which the header binds with size 10.
                club.DB.Param(cmd, "@name", new StringFormat(100), i204r.name);
                club.DB.Param(cmd, "@address1", new StringFormat(100), i204r.address1);
                club.DB.Param(cmd, "@address2", new StringFormat(100), i204r.address2);
                club.DB.Param(cmd, "@city", new StringFormat(100), i204r.city);
                club.DB.Param(cmd, "@state", new StringFormat(100), i204r.state);
                club.DB.Param(cmd, "@zip", new StringFormat(100), i204r.zip);
                club.DB.Param(cmd, "@ssn", new StringFormat(20), i204r.ssn);
                // Partner scan lines use size 20, not the 30 used for the header scan lines.
                club.DB.Param(cmd, "@p1_scan_line", new StringFormat(20), i204r.p1_scan_line);
                club.DB.Param(cmd, "@p2_scan_line", new StringFormat(20), i204r.p2_scan_line);
                club.DB.Param(cmd, "@p3_scan_line", new StringFormat(20), i204r.p3_scan_line);
                club.DB.Param(cmd, "@p4_scan_line", new StringFormat(20), i204r.p4_scan_line);
                // `percent` and the `d`/`line` amounts follow the same decimal cast and 19,6
                // format as the header amounts, with the same overflow rule.
                club.DB.Param(cmd, "@percent", new DecimalFormat(19, 6), (decimal)i204r.percent);
                club.DB.Param(cmd, "@d1_1", new DecimalFormat(19, 6), (decimal)i204r.d1_1);
                club.DB.Param(cmd, "@d1_2", new DecimalFormat(19, 6), (decimal)i204r.d1_2);
                club.DB.Param(cmd, "@d1_3", new DecimalFormat(19, 6), (decimal)i204r.d1_3);
                club.DB.Param(cmd, "@d2_1", new DecimalFormat(19, 6), (decimal)i204r.d2_1);
                club.DB.Param(cmd, "@d2_2", new DecimalFormat(19, 6), (decimal)i204r.d2_2);
                club.DB.Param(cmd, "@d2_3", new DecimalFormat(19, 6), (decimal)i204r.d2_3);
                club.DB.Param(cmd, "@line_5", new DecimalFormat(19, 6), (decimal)i204r.line_5);
                club.DB.Param(cmd, "@line_6", new DecimalFormat(19, 6), (decimal)i204r.line_6);
                club.DB.Param(cmd, "@line_8", new DecimalFormat(19, 6), (decimal)i204r.line_8);
                club.DB.Param(cmd, "@line_9", new DecimalFormat(19, 6), (decimal)i204r.line_9);
                club.DB.Param(cmd, "@line_11", new DecimalFormat(19, 6), (decimal)i204r.line_11);
                club.DB.Param(cmd, "@line_13", new DecimalFormat(19, 6), (decimal)i204r.line_13);
                club.DB.Param(cmd, "@line_16", new DecimalFormat(19, 6), (decimal)i204r.line_16);
                club.DB.Param(cmd, "@line_17", new DecimalFormat(19, 6), (decimal)i204r.line_17);
                club.DB.Param(cmd, "@line_18", new DecimalFormat(19, 6), (decimal)i204r.line_18);
                club.DB.Param(cmd, "@line_20a", new DecimalFormat(19, 6), (decimal)i204r.line_20a);
                // `line_20b` and `line_22b` are text of size 20 placed between decimal amounts,
                // matching the `107b`/`109b` pattern of the header.
                club.DB.Param(cmd, "@line_20b", new StringFormat(20), i204r.line_20b);
                club.DB.Param(cmd, "@line_21", new DecimalFormat(19, 6), (decimal)i204r.line_21);
                club.DB.Param(cmd, "@line_22a", new DecimalFormat(19, 6), (decimal)i204r.line_22a);
                club.DB.Param(cmd, "@line_22b", new StringFormat(20), i204r.line_22b);
                club.DB.Param(cmd, "@line_23", new DecimalFormat(19, 6), (decimal)i204r.line_23);
                club.DB.Param(cmd, "@line_20_num", new StringFormat(20), i204r.line_20_num);
                club.DB.Param(cmd, "@line_22_num", new StringFormat(20), i204r.line_22_num);
                club.DB.Param(cmd, "@start_date", new StringFormat(20), i204r.start_date);
                club.DB.Param(cmd, "@end_date", new StringFormat(20), i204r.end_date);
                // The date range ends above, and these status and residency values are bound with
                // no format, so each one binds by its field type.
                club.DB.Param(cmd, "@final", i204r.final);
                club.DB.Param(cmd, "@amended", i204r.amended);
                club.DB.Param(cmd, "@lineA_investment", i204r.lineA_investment);
                club.DB.Param(cmd, "@lineD_general", i204r.lineD_general);
                club.DB.Param(cmd, "@lineD_limited", i204r.lineD_limited);
                club.DB.Param(cmd, "@lineE_individual", i204r.lineE_individual);
                club.DB.Param(cmd, "@lineG", i204r.lineG);
                club.DB.Param(cmd, "@nys_nonres", i204r.nys_nonres);
                club.DB.Param(cmd, "@yonkers_nonres", i204r.yonkers_nonres);
                club.DB.Param(cmd, "@nys_part", i204r.nys_part);
                club.DB.Param(cmd, "@nyc_part", i204r.nyc_part);
                club.DB.Param(cmd, "@yonkers_part", i204r.yonkers_part);
                club.DB.Param(cmd, "@nys_full", i204r.nys_full);
                club.DB.Param(cmd, "@nyc_full", i204r.nyc_full);
                club.DB.Param(cmd, "@yonkers_full", i204r.yonkers_full);

                // No transaction wraps this method, so if one partner insert throws, the header
                // row and the partners already inserted stay in the database and the exception
                // reaches the caller.
                cmd.ExecuteNonQuery();
            }

            return id;
        }

        /// <summary>
        /// Returns the club's `Member` objects that have a row in the NY attachment table, in the
        /// order the reader yields the rows. A member listed twice in the table appears twice in
        /// the result. An id with no matching member in `loadAllMembers` is skipped, and with no
        /// rows the list is empty.
        /// </summary>
        public System.Collections.ArrayList MembersWithK1s_NY()
        {
            IDbCommand cmd = club.DB.Cmd(@"select tny2_member
  from " + club.DB.Prefix + @"ICA_TAX11_NY_204_ATT1
  where tny2_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);

            ArrayList members_all = club.loadAllMembers();
            System.Collections.ArrayList members_k1 = new System.Collections.ArrayList();

            using (IDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    // The unboxing cast needs the column to come back as a 32-bit int. A DBNull or
                    // a wider integer type throws `InvalidCastException`.
                    int m_id = (int)r["tny2_member"];

                    // Each row causes a linear scan of all members, which stops at the first
                    // matching ID. For 50 rows and 200 members, that is at most 10,000
                    // comparisons.
                    foreach (Member m in members_all)
                    {
                        if (m.ID == m_id)
                        {
                            members_k1.Add(m);
                            break;
                        }
                    }
                }
            }

            return members_k1;
        }

        #region MAPartnership
        #region New Calc MA K-1
        /// <summary>
        /// Rebuilds the MA return for this club. It runs the calculating overload, then deletes
        /// the stored K-1 and F3 rows and inserts the new F3 and K-1 rows in one transaction. It
        /// returns the calculation's result.
        /// </summary>
        public bool CalculateReportMA(string ClubName, string EIN, string Street, string City,
         string State, string Zip, int Type, bool Audit, bool Amended, bool Final, bool Initial,
         bool NameChange, bool AddressChange, string MAInterest, string GovInterest, string NonMAInterest, System.Collections.Hashtable ssnmembers,
         System.Collections.Hashtable residents)
        {
            // These starting objects are replaced, because the overload below fills both through
            // `out` parameters.
            CF3MA f3_ma = new CF3MA();
            ArrayList k1_ma = new ArrayList();
            // The storing below runs whatever `blnresults` holds; the flag is only passed back to
            // the caller at the end.
            bool blnresults = CalculateReportMA(ClubName, EIN, Street, City, State, Zip, Type, Audit, Amended, Final, Initial,
            NameChange, AddressChange, MAInterest, GovInterest, NonMAInterest, ssnmembers, residents,
            out f3_ma, out k1_ma);
            //after getting good back from calculation, let's store the info
            IDisposable tran = club.DB.BeginTran();
            // Because the cleanup sits in `finally`, `tran` is disposed whether the deletes and
            // inserts succeed or throw. `CommitTran` is reached only when every statement before
            // it succeeded.
            try
            {
                //first clear residual information
                IDbCommand clearcmd = club.DB.Cmd(@"delete from " + club.DB.Prefix + @"ICA_TAX11_MA_K1
              where tma2_club =      @club");
                // Both deletes filter on `club.ID`, so stored MA rows of other clubs are not
                // touched.
                club.DB.Param(clearcmd, "@club", club.ID);
                clearcmd.ExecuteNonQuery();
                // The F3 rows are removed after the K-1 rows, and new rows are inserted only after
                // both deletes. The tables therefore never hold old and new rows for this club
                // together.
                clearcmd = club.DB.Cmd(@"delete from " + club.DB.Prefix + @"ICA_TAX11_MA_F3
              where tma1_club =      @club");
                club.DB.Param(clearcmd, "@club", club.ID);
                clearcmd.ExecuteNonQuery();
                //end clear

                InsertF3_MA(f3_ma);
                // The `foreach` casts each `ArrayList` element to `CK1_MA`, so an element of any
                // other type throws `InvalidCastException` before commit. An empty list stores the
                // F3 row alone.
                foreach (CK1_MA k1 in k1_ma) { InsertK1_MA(k1); }
                // Commit happens only after the F3 row and every K-1 row have been inserted.
                club.DB.CommitTran();
            }
            finally
            {
                // The null check covers a `BeginTran` call that returned nothing, so `finally`
                // does not throw `NullReferenceException` and hide the original exception.
                if (tran != null) tran.Dispose();
            }
            // The returned value is the calculating overload's result, and it is returned even
            // though the stored rows were replaced no matter what that result was.
            return blnresults;
        }
        #endregion
        #endregion //end MAPartnership
    }
}
