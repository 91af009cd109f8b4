/*
 * Stores the club's 2009 New York 204 figures and per-partner attachment rows, lists the members
 * that have attachment rows, and recalculates and stores the Massachusetts F3 and K1 data.
 * Insert204_NY writes one header row from a C204NY, reads back its identity, and then writes one
 * attachment row per partner with a single reused command. MembersWithK1s_NY reads member ids from
 * that attachment table and matches them against the club's loaded members. CalculateReportMA
 * calls another overload to fill an F3 object and a K1 list, then replaces the club's stored MA
 * rows inside one transaction through InsertF3_MA and InsertK1_MA. Every query adds club.DB.Prefix
 * to its table names and filters or tags rows by club.ID.
 */
using System.Data;
using System.Collections;
using JalmeTro.Data;
namespace JalmeTro.ClubAccounting
{
    // Tax Printer
    public partial class ReportTaxPrinter2009 : Report
    {
        
        /// <summary>
        /// Inserts one ICA_TAX09_NY_204 header row for the current club, then one
        /// ICA_TAX09_NY_204_ATT1 row for each partner in i204. It returns the header row's identity
        /// value, or 0 if that value could not be read, in which case no partner rows are written.
        /// The partner rows carry the club id, member id and partner index, but not the returned
        /// header id.
        /// </summary>
        private int Insert204_NY(C204NY i204)
        {
            // Stays 0 unless the identity query below returns a row, and the early return depends
            // on that.
            int i204id=0;
            // The column list and the values list match by position. A new column needs a
            // placeholder in the same position and a matching Param call below, or values land in
            // the wrong columns.
            System.Data.IDbCommand icmd = club.DB.Cmd("insert into "+club.DB.Prefix+"ICA_TAX09_NY_204 " +
                "(" +
                "tny1_club        ,"+
                "tny1_club_name   ,"+
                "tny1_club_address,"+
                "tny1_club_city   ,"+
                "tny1_club_state  ,"+
                "tny1_club_zip    ,"+
                "tny1_club_ein    ,"+
                "tny1_date_started,"+
                "tny1_reason      ,"+
                "tny1_p1_scan_line,"+
                "tny1_p2_scan_line,"+
                "tny1_p3_scan_line,"+
                "tny1_p4_scan_line,"+
                "tny1_p5_scan_line,"+
                "tny1_p6_scan_line,"+
                "tny1_p7_scan_line,"+
                "tny1_p8_scan_line,"+
                "tny1_patt_scan_line,"+
                "tny1_c1_1        ,"+
                "tny1_c1_2        ,"+
                "tny1_c1_3        ,"+
                "tny1_c1_4        ,"+
                "tny1_c1_5        ,"+
				"tny1_c2_1        ,"+
				"tny1_c2_2        ,"+
				"tny1_c2_3        ,"+
                "tny1_c2_4        ,"+
                "tny1_c3_1        ,"+
                "tny1_c3_2        ,"+
                "tny1_c3_3        ,"+
                "tny1_c3_4        ,"+
                "tny1_lineB1      ,"+
                "tny1_lineG1      ,"+
                "tny1_lineG2      ,"+
                "tny1_lineH       ,"+
                "tny1_lineI       ,"+
                "tny1_lineJ       ,"+
                "tny1_lineK       ,"+
                "tny1_lineL       ,"+
                "tny1_lineM       ,"+
                "tny1_lineN       ,"+
                "tny1_lineO       ,"+
                "tny1_line117     ,"+
                "tny1_line91      ,"+
                "tny1_line92      ,"+
                "tny1_line94      ,"+
                "tny1_line95      ,"+
                "tny1_line97      ,"+
                "tny1_line99      ,"+
                "tny1_line102     ,"+
                "tny1_line103     ,"+
                "tny1_line104     ,"+
                "tny1_line106     ,"+
                "tny1_line106b_1  ,"+
                "tny1_line106b_2  ,"+
                "tny1_line106f_1  ,"+
                "tny1_line106f_2  ,"+
                "tny1_line107a    ,"+
                "tny1_line107b    ,"+
                "tny1_line108     ,"+
                "tny1_line109a    ,"+
                "tny1_line109b    ,"+
                "tny1_line110     ,"+
                "tny1_line107_num ,"+
                "tny1_line109_num ,"+
                "tny1_a3          ,"+
                "tny1_s3          " +
                ")" +
                " values " +
                "(" +
                "@club           ,"+
                "@club_name   ,"+
                "@club_address,"+
                "@club_city   ,"+
                "@club_state  ,"+
                "@club_zip    ,"+
                "@club_ein    ,"+
                "@date_started,"+
                "@reason      ,"+
                "@p1_scan_line,"+
                "@p2_scan_line,"+
                "@p3_scan_line,"+
                "@p4_scan_line,"+
                "@p5_scan_line,"+
                "@p6_scan_line,"+
                "@p7_scan_line,"+
                "@p8_scan_line,"+
                "@patt_scan_line,"+
                "@c1_1        ,"+
                "@c1_2        ,"+
                "@c1_3        ,"+
                "@c1_4        ,"+
                "@c1_5        ,"+
				"@c2_1        ,"+
				"@c2_2        ,"+
				"@c2_3        ,"+
                "@c2_4        ,"+
                "@c3_1        ,"+
                "@c3_2        ,"+
                "@c3_3        ,"+
                "@c3_4        ,"+
                "@lineB1      ,"+
                "@lineG1      ,"+
                "@lineG2      ,"+
                "@lineH       ,"+
                "@lineI       ,"+
                "@lineJ       ,"+
                "@lineK       ,"+
                "@lineL       ,"+
                "@lineM       ,"+
                "@lineN       ,"+
                "@lineO       ,"+
                "@line117     ,"+
                "@line91      ,"+
                "@line92      ,"+
                "@line94      ,"+
                "@line95      ,"+
                "@line97      ,"+
                "@line99      ,"+
                "@line102     ,"+
                "@line103     ,"+
                "@line104     ,"+
                "@line106     ,"+
                "@line106b_1  ,"+
                "@line106b_2  ,"+
                "@line106f_1  ,"+
                "@line106f_2  ,"+
                "@line107a    ,"+
                "@line107b    ,"+
                "@line108     ,"+
                "@line109a    ,"+
                "@line109b    ,"+
                "@line110     ,"+
                "@line107_num ,"+
                "@line109_num ,"+
                "@a3          ,"+
                "@s3          " +
                ") ");
            // @club is bound from club.ID rather than from i204, so the header row is always filed
            // under the current club.
            club.DB.Param(icmd, "@club", club.ID);
            // Text fields are bound with a StringFormat whose argument differs by field: 100 for
            // name, address, city and reason, 10 for state and zip, 20 for EIN and start date, and
            // 30 for the scan lines.
            club.DB.Param(icmd, "@club_name   " , new StringFormat(100), i204.club_name   );
            club.DB.Param(icmd, "@club_address" , new StringFormat(100), i204.club_address);
            club.DB.Param(icmd, "@club_city   " , new StringFormat(100), i204.club_city   );
            club.DB.Param(icmd, "@club_state  " , new StringFormat(10), i204.club_state  );
            club.DB.Param(icmd, "@club_zip    " , new StringFormat(10), i204.club_zip    );
            club.DB.Param(icmd, "@club_ein    " , new StringFormat(20), i204.club_ein    );
            club.DB.Param(icmd, "@date_started" , new StringFormat(20), i204.date_started);
            club.DB.Param(icmd, "@reason      " , new StringFormat(100), i204.reason      );
            club.DB.Param(icmd, "@p1_scan_line" , new StringFormat(30), i204.p1_scan_line);
            club.DB.Param(icmd, "@p2_scan_line" , new StringFormat(30), i204.p2_scan_line);
            club.DB.Param(icmd, "@p3_scan_line" , new StringFormat(30), i204.p3_scan_line);
            club.DB.Param(icmd, "@p4_scan_line" , new StringFormat(30), i204.p4_scan_line);
            club.DB.Param(icmd, "@p5_scan_line" , new StringFormat(30), i204.p5_scan_line);
            club.DB.Param(icmd, "@p6_scan_line" , new StringFormat(30), i204.p6_scan_line);
            club.DB.Param(icmd, "@p7_scan_line" , new StringFormat(30), i204.p7_scan_line);
            club.DB.Param(icmd, "@p8_scan_line" , new StringFormat(30), i204.p8_scan_line);
            club.DB.Param(icmd, "@patt_scan_line" , new StringFormat(30), i204.patt_scan_line);
            // The c1_*, c2_*, c3_* and lettered line values are bound without a format object,
            // unlike the text and amount fields around them.
            club.DB.Param(icmd, "@c1_1        " , i204.c1_1);
            club.DB.Param(icmd, "@c1_2        " , i204.c1_2);
            club.DB.Param(icmd, "@c1_3        " , i204.c1_3);
            club.DB.Param(icmd, "@c1_4        " , i204.c1_4);
            club.DB.Param(icmd, "@c1_5        " , i204.c1_5);
            club.DB.Param(icmd, "@c2_1        " , i204.c2_1);
            club.DB.Param(icmd, "@c2_2        " , i204.c2_2);
            club.DB.Param(icmd, "@c2_3        " , i204.c2_3);
            club.DB.Param(icmd, "@c2_4        " , i204.c2_4);
            club.DB.Param(icmd, "@c3_1        " , i204.c3_1);
            club.DB.Param(icmd, "@c3_2        " , i204.c3_2);
            club.DB.Param(icmd, "@c3_3        " , i204.c3_3);
            club.DB.Param(icmd, "@c3_4        " , i204.c3_4);
            club.DB.Param(icmd, "@lineB1      " , i204.lineB1);
            club.DB.Param(icmd, "@lineG1      " , i204.lineG1);
            club.DB.Param(icmd, "@lineG2      " , i204.lineG2);
            club.DB.Param(icmd, "@lineH       " , i204.lineH);
            club.DB.Param(icmd, "@lineI       " , i204.lineI);
            club.DB.Param(icmd, "@lineJ       " , i204.lineJ);
            club.DB.Param(icmd, "@lineK       " , i204.lineK);
            club.DB.Param(icmd, "@lineL       " , i204.lineL);
            club.DB.Param(icmd, "@lineM       " , i204.lineM);
            club.DB.Param(icmd, "@lineN       " , i204.lineN);
            club.DB.Param(icmd, "@lineO       " , i204.lineO);
            club.DB.Param(icmd, "@line117     " , i204.line117);
            // Numbered amount lines are cast to decimal and bound with DecimalFormat(19, 6).
            club.DB.Param(icmd, "@line91            ", new DecimalFormat(19, 6), (decimal)i204.line91);
            club.DB.Param(icmd, "@line92            ", new DecimalFormat(19, 6), (decimal)i204.line92);
            club.DB.Param(icmd, "@line94            ", new DecimalFormat(19, 6), (decimal)i204.line94);
            club.DB.Param(icmd, "@line95            ", new DecimalFormat(19, 6), (decimal)i204.line95);
            club.DB.Param(icmd, "@line97            ", new DecimalFormat(19, 6), (decimal)i204.line97);
            club.DB.Param(icmd, "@line99            ", new DecimalFormat(19, 6), (decimal)i204.line99);
            club.DB.Param(icmd, "@line102           ", new DecimalFormat(19, 6), (decimal)i204.line102);
            club.DB.Param(icmd, "@line103           ", new DecimalFormat(19, 6), (decimal)i204.line103);
            club.DB.Param(icmd, "@line104           ", new DecimalFormat(19, 6), (decimal)i204.line104);
            club.DB.Param(icmd, "@line106           ", new DecimalFormat(19, 6), (decimal)i204.line106);
            club.DB.Param(icmd, "@line106b_1        ", new DecimalFormat(19, 6), (decimal)i204.line106b_1);
            club.DB.Param(icmd, "@line106b_2        ", new DecimalFormat(19, 6), (decimal)i204.line106b_2);
            // line106f_1 and line106f_2 are bound without a format or cast, unlike line106b_1 and
            // line106b_2 just above.
            club.DB.Param(icmd, "@line106f_1        " , i204.line106f_1);
            club.DB.Param(icmd, "@line106f_2        " , i204.line106f_2);
            club.DB.Param(icmd, "@line107a          ", new DecimalFormat(19, 6), (decimal)i204.line107a);
            club.DB.Param(icmd, "@line107b          ", new StringFormat(20), i204.line107b);
            club.DB.Param(icmd, "@line108           ", new DecimalFormat(19, 6), (decimal)i204.line108);
            club.DB.Param(icmd, "@line109a          ", new DecimalFormat(19, 6), (decimal)i204.line109a);
            club.DB.Param(icmd, "@line109b          ", new StringFormat(20), i204.line109b);
            club.DB.Param(icmd, "@line110           ", new DecimalFormat(19, 6), (decimal)i204.line110);
            club.DB.Param(icmd, "@line107_num" , new StringFormat(20), i204.line107_num);
            club.DB.Param(icmd, "@line109_num" , new StringFormat(20), i204.line109_num);
            club.DB.Param(icmd, "@a3          ", new DecimalFormat(19, 6), (decimal)i204.a3);
            club.DB.Param(icmd, "@s3          ", new DecimalFormat(19, 6), (decimal)i204.s3);
            // The header insert has to run before the identity query, because that query reads the
            // value this insert generates.
            icmd.ExecuteNonQuery();
            // @@IDENTITY reports the last identity value generated in the session, so no other
            // insert may run between ExecuteNonQuery and this query. SQL Server returns it as a
            // numeric value, so it goes through ToString and int.Parse: an identity of 57 comes
            // back as the decimal 57, then "57", then the int 57.
            using (IDataReader idr=club.DB.Cmd("select @@IDENTITY").ExecuteReader())
                if (idr.Read()) i204id=int.Parse(idr[0].ToString());
            // If no row was read, the method returns 0 and skips the partner rows. The header row
            // inserted above stays in the table.
            if (i204id==0) return 0;

            // The attachment insert is built once and reused for each partner. Only its parameters
            // change between iterations.
            icmd = club.DB.Cmd("insert into "+club.DB.Prefix+"ICA_TAX09_NY_204_ATT1 " +
                "(" +
				"    tny2_club,         "+
				"    tny2_member,       "+
				"    tny2_line,         "+
                "    tny2_name,         "+
                "    tny2_address1,     "+
                "    tny2_address2,     "+
                "    tny2_city,     "+
                "    tny2_state,     "+
                "    tny2_zip,  "+
                "	tny2_ssn,       "+
                "	tny2_p1_scan_line,       "+
                "	tny2_p2_scan_line,       "+
                "	tny2_p3_scan_line,       "+
                "	tny2_p4_scan_line,       "+
                "	tny2_percent,   "+
                "	tny2_d1_1    ,   "+
                "	tny2_d1_2    ,   "+
                "	tny2_d1_3    ,   "+
                "	tny2_d2_1    ,   "+
                "	tny2_d2_2    ,   "+
                "	tny2_d2_3    ,   "+
                "	tny2_line_5  ,   "+
                "	tny2_line_6  ,   "+
                "	tny2_line_8  ,   "+
                "	tny2_line_9  ,   "+
                "	tny2_line_11 ,   "+
                "	tny2_line_13 ,   "+
                "	tny2_line_16 ,   "+
                "	tny2_line_17 ,   "+
                "	tny2_line_18 ,   "+
                "	tny2_line_20a,   "+
                "	tny2_line_20b,   "+
                "	tny2_line_21 ,   "+
                "	tny2_line_22a,   "+
                "	tny2_line_22b,   "+
                "	tny2_line_23 ,   "+
                "	tny2_line_20_num ,   "+
                "	tny2_line_22_num ,   "+
                "	tny2_start_date  ,   "+
                "	tny2_end_date    ,   "+
                "	tny2_final,   "+
				"	tny2_amended	    ,   "+
				"	tny2_lineA_investment    ,   "+
				"	tny2_lineD_general	    ,   "+
				"	tny2_lineD_limited	    ,   "+
				"	tny2_lineE_individual    ,   "+
				"	tny2_lineG		    ,   "+
                "   tny2_nys_nonres,        "+
                "   tny2_yonkers_nonres, "+
                "	tny2_nys_part,       " +
                "	tny2_nyc_part,          "+
                "   tny2_yonkers_part,   " +
                "	tny2_nys_full,       "+
                "	tny2_nyc_full,          "+
                "   tny2_yonkers_full       "+
                ")" +
                " values " +
                "(" +
				"   @club,             "+
				"   @member,           "+
				"   @line,             "+
                "   @name,             "+
                "   @address1,      	"+
                "   @address2,      	"+
                "   @city,      	"+
                "   @state,      	"+
                "   @zip,      	"+
                "   @ssn,           	"+
                "   @p1_scan_line,           	"+
                "   @p2_scan_line,           	"+
                "   @p3_scan_line,           	"+
                "   @p4_scan_line,           	"+
                "   @percent,       	"+
                "   @d1_1    ,   	"+
                "   @d1_2    ,   	"+
                "   @d1_3    ,   	"+
                "   @d2_1    ,   	"+
                "   @d2_2    ,   	"+
                "   @d2_3    ,   	"+
                "   @line_5  ,   	"+
                "   @line_6  ,   	"+
                "   @line_8  ,   	"+
                "   @line_9  ,   	"+
                "   @line_11 ,   	"+
                "   @line_13 ,   	"+
                "   @line_16 ,   	"+
                "   @line_17 ,   	"+
                "   @line_18 ,   	"+
                "   @line_20a,   	"+
                "   @line_20b,   	"+
                "   @line_21 ,   	"+
                "   @line_22a,   	"+
                "   @line_22b,   	"+
                "   @line_23 ,   	"+
                "   @line_20_num ,   	"+
                "   @line_22_num ,   	"+
                "   @start_date  ,   	"+
                "   @end_date    ,   	"+
                "   @final,   	"+
				"   @amended	    ,   	"+
				"   @lineA_investment    ,   	"+
				"   @lineD_general	    ,   	"+
				"   @lineD_limited	    ,   	"+
				"   @lineE_individual    ,   	"+
				"   @lineG		      ,   	"+
                "   @nys_nonres,        "+
                "   @yonkers_nonres, "+
                "   @nys_part,       "+
                "   @nyc_part,          "+
                "	@yonkers_part,   "+
                "   @nys_full,           "+
                "   @nyc_full,           "+
                "	@yonkers_full       "+
                ")");
            // Walks the partners by index p from 0 to getNumOfPartners() - 1. With zero partners,
            // no attachment rows are written and the header id is still returned.
            for (int p=0; p<i204.getNumOfPartners(); p++)
            {
                // Each partner record comes from i204 by its index, and that index is also what
                // gets stored as @line.
                C204record_NY par=i204.getPartner(p);
                // Parameters must be cleared because the command object is reused. Otherwise the
                // second partner would add a second set of parameters with the same names.
                icmd.Parameters.Clear();
                club.DB.Param(icmd, "@club"        , club.ID);
                // The member id stored here is the value MembersWithK1s_NY later reads back to
                // find the members with attachment rows.
                club.DB.Param(icmd, "@member"      , par.id);
                club.DB.Param(icmd, "@line"        , p);
                club.DB.Param(icmd, "@name"        , new StringFormat(100), par.name);
                club.DB.Param(icmd, "@address1"    , new StringFormat(100), par.address1);
                club.DB.Param(icmd, "@address2"    , new StringFormat(100), par.address2);
                club.DB.Param(icmd, "@city"        , new StringFormat(100), par.city);
                // State and zip are bound here with StringFormat(100), while the header bound them
                // with 10.
                club.DB.Param(icmd, "@state"       , new StringFormat(100), par.state);
                club.DB.Param(icmd, "@zip"         , new StringFormat(100), par.zip);
                club.DB.Param(icmd, "@ssn"         , new StringFormat(20), par.ssn);
                // Partner scan lines use StringFormat(20), while the header scan lines use 30.
                club.DB.Param(icmd, "@p1_scan_line", new StringFormat(20), par.p1_scan_line);
                club.DB.Param(icmd, "@p2_scan_line", new StringFormat(20), par.p2_scan_line);
                club.DB.Param(icmd, "@p3_scan_line", new StringFormat(20), par.p3_scan_line);
                club.DB.Param(icmd, "@p4_scan_line", new StringFormat(20), par.p4_scan_line);
                // The percentage, the d1_* and d2_* values, and the numbered lines are cast to
                // decimal and bound with DecimalFormat(19, 6), the same as the header amounts.
                club.DB.Param(icmd, "@percent", new DecimalFormat(19, 6), (decimal)par.percent);
                club.DB.Param(icmd, "@d1_1", new DecimalFormat(19, 6), (decimal)par.d1_1);
                club.DB.Param(icmd, "@d1_2", new DecimalFormat(19, 6), (decimal)par.d1_2);
                club.DB.Param(icmd, "@d1_3", new DecimalFormat(19, 6), (decimal)par.d1_3);
                club.DB.Param(icmd, "@d2_1", new DecimalFormat(19, 6), (decimal)par.d2_1);
                club.DB.Param(icmd, "@d2_2", new DecimalFormat(19, 6), (decimal)par.d2_2);
                club.DB.Param(icmd, "@d2_3", new DecimalFormat(19, 6), (decimal)par.d2_3);
                club.DB.Param(icmd, "@line_5"      , new DecimalFormat(19, 6), (decimal)par.line_5);
                club.DB.Param(icmd, "@line_6"      , new DecimalFormat(19, 6), (decimal)par.line_6);
                club.DB.Param(icmd, "@line_8"      , new DecimalFormat(19, 6), (decimal)par.line_8);
                club.DB.Param(icmd, "@line_9"      , new DecimalFormat(19, 6), (decimal)par.line_9);
                club.DB.Param(icmd, "@line_11"     , new DecimalFormat(19, 6), (decimal)par.line_11);
                club.DB.Param(icmd, "@line_13"     , new DecimalFormat(19, 6), (decimal)par.line_13);
                club.DB.Param(icmd, "@line_16"     , new DecimalFormat(19, 6), (decimal)par.line_16);
                club.DB.Param(icmd, "@line_17"     , new DecimalFormat(19, 6), (decimal)par.line_17);
                club.DB.Param(icmd, "@line_18"     , new DecimalFormat(19, 6), (decimal)par.line_18);
                club.DB.Param(icmd, "@line_20a"    , new DecimalFormat(19, 6), (decimal)par.line_20a);
                club.DB.Param(icmd, "@line_20b"    , new StringFormat(20), par.line_20b);
                club.DB.Param(icmd, "@line_21"     , new DecimalFormat(19, 6), (decimal)par.line_21);
                club.DB.Param(icmd, "@line_22a"    , new DecimalFormat(19, 6), (decimal)par.line_22a);
                club.DB.Param(icmd, "@line_22b"    , new StringFormat(20), par.line_22b);
                club.DB.Param(icmd, "@line_23"     , new DecimalFormat(19, 6), (decimal)par.line_23);
                // Number, start date and end date values are text with StringFormat(20), so they
                // are stored exactly as the partner record holds them.
                club.DB.Param(icmd, "@line_20_num" , new StringFormat(20), par.line_20_num);
                club.DB.Param(icmd, "@line_22_num" , new StringFormat(20), par.line_22_num);
                club.DB.Param(icmd, "@start_date"  , new StringFormat(20), par.start_date);
                club.DB.Param(icmd, "@end_date"    , new StringFormat(20), par.end_date);
				// The final and amended values, the lettered A, D, E and G values and the NYS, NYC
				// and Yonkers values are bound without a format object.
				club.DB.Param(icmd, "@final"	   , par.final);
				club.DB.Param(icmd, "@amended"	   , par.amended);
				club.DB.Param(icmd, "@lineA_investment", par.lineA_investment);
				club.DB.Param(icmd, "@lineD_general"   , par.lineD_general);
				club.DB.Param(icmd, "@lineD_limited"   , par.lineD_limited);
				club.DB.Param(icmd, "@lineE_individual", par.lineE_individual);
				club.DB.Param(icmd, "@lineG"		   , par.lineG);
                club.DB.Param(icmd, "@nys_nonres"  , par.nys_nonres);
                club.DB.Param(icmd, "@yonkers_nonres", par.yonkers_nonres);
                club.DB.Param(icmd, "@nys_part"    , par.nys_part);
                club.DB.Param(icmd, "@nyc_part"    , par.nyc_part);
                club.DB.Param(icmd, "@yonkers_part", par.yonkers_part);
                club.DB.Param(icmd, "@nys_full"    , par.nys_full);
                club.DB.Param(icmd, "@nyc_full"    , par.nyc_full);
                club.DB.Param(icmd, "@yonkers_full", par.yonkers_full);
                // One insert runs per partner. This method opens no transaction itself, so if an
                // insert throws, rows already written stay unless the caller wrapped the call in a
                // transaction.
                icmd.ExecuteNonQuery();
            }
            // The header identity is returned whether zero or many partner rows were written.
            return i204id;
        }

        /// <summary>
        /// Returns the Member objects from club.loadAllMembers() whose IDs appear in tny2_member
        /// for this club, in the order the rows come back. The query has no ORDER BY. A member with
        /// two attachment rows is added twice, and an id with no matching member is skipped.
        /// </summary>
        public System.Collections.ArrayList MembersWithK1s_NY()
        {

            // Reads only the member column of this club's attachment rows, so other clubs sharing
            // the prefixed table are excluded.
            IDbCommand icmd = club.DB.Cmd("select tny2_member " +
                "  from "+club.DB.Prefix+"ICA_TAX09_NY_204_ATT1 " +
                "  where tny2_club =      @club" +
                "");
            club.DB.Param(icmd, "@club", club.ID);

            // 1) load members
            ArrayList AllMembers = club.loadAllMembers();

            // 2) store NY members
            ArrayList NYmembers = new ArrayList();

            // For each row, the loop scans the whole member list, so the work grows with rows
            // times members. With 3 rows and 50 members there are at most 150 comparisons.
            using (IDataReader idr = icmd.ExecuteReader())
                while (idr.Read())
                {
                    // The direct (int) cast requires the column to come back as an int. A null or
                    // a value of another type throws.
                    int mymemberID = (int)idr["tny2_member"];
                    foreach (Member mb in AllMembers)
                        if (mb.ID == mymemberID)
                        {
                            NYmembers.Add(mb);
                            // break stops at the first member with a matching ID, so each row adds
                            // at most one member.
                            break;
                        }
                }
            return NYmembers;
        }

        /// <summary>
        /// Runs the MA calculation overload that returns its results through out parameters,
        /// then deletes the club's stored MA F3 and K1 rows and saves the new F3 and K1s in one
        /// transaction.
        /// </summary>
        public bool
            CalculateReportMA(string ClubName,
                 string EIN, string Street, string City, string State, string Zip,
                 bool Amended, bool Final, bool Initial, bool NameChange, bool AddressChange,
                 string MAInterest, 	
                 string GovInterest, 	
                 string NonMAInterest,
                 System.Collections.Hashtable ssnmembers,
                 System.Collections.Hashtable residents)
             {
            // These starting objects are replaced through the out parameters of the overload
            // called below. Only what that overload assigns reaches the inserts.
            CF3MA F3 = new CF3MA();
            ArrayList K1s = new ArrayList();

            // ret is passed back unchanged. The delete and insert steps below run whether it is
            // true or false.
            bool ret = CalculateReportMA(ClubName, EIN, Street, City, State, Zip,
                Amended, Final, Initial, NameChange, AddressChange,
                MAInterest, GovInterest, NonMAInterest,
                ssnmembers, residents, out F3, out K1s);
            // The old rows are deleted and all new MA rows are written inside one transaction.
            // CommitTran is reached only after the F3 row and every K1 row have been inserted.
            using (club.DB.BeginTran())
            {
                // K1 rows are deleted before the F3 row. Both deletes are filtered by club.ID, so
                // only this club's MA rows are replaced.
                IDbCommand imda = club.DB.Cmd("delete from "+club.DB.Prefix+"ICA_TAX09_MA_K1 " +
                    "  where tma2_club =      @club" +
                    "");
                club.DB.Param(imda, "@club", club.ID);
                // Without these deletes, each run would add another F3 row and another set of K1
                // rows for the club.
                imda.ExecuteNonQuery();

                imda = club.DB.Cmd("delete from "+club.DB.Prefix+"ICA_TAX09_MA_F3 " +
                    "  where tma1_club =      @club" +
                    "");
                club.DB.Param(imda, "@club", club.ID);
                imda.ExecuteNonQuery();

                // InsertF3_MA and InsertK1_MA are called while the transaction opened above is
                // still open.
                InsertF3_MA(F3);
                // Each element of K1s is cast to CK1_MA by the foreach, so any other element type
                // throws at this point. An empty list stores only the F3 row.
                foreach (CK1_MA k1 in K1s)
                {
                    InsertK1_MA(k1);
                }
                // Leaving the using block disposes the object BeginTran returned, whether or not
                // this commit was reached.
                club.DB.CommitTran();
            }
            // The caller gets the calculation's own result, not a flag for whether the stored rows
            // were saved.
            return ret;
        }
    }
}
