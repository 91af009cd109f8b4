/*
 * Saves a New York 204 header row and one row per partner for the current club, reads back the
 * members that have stored partner rows, and replaces the club's saved Massachusetts form and K1
 * rows. Insert204_NY writes the header, reads the generated identity, and writes partner rows only
 * when that identity is nonzero. MembersWithK1s_NY turns stored partner member ids back into
 * Member objects. The MA method computes its form and schedules through its overload, then deletes
 * and rewrites the saved rows in one transaction. Every statement names its table as
 * club.DB.Prefix plus a fixed name and binds its values through club.DB.Param.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2008 : Report
	{
        /// <summary>
        /// Writes one header row from i204, then one attachment row per partner, and returns the
        /// header's generated identity, or 0 when none could be read. With a 0 identity it returns
        /// right after the header insert, so no partner rows are written for that header. With zero
        /// partners it writes only the header and still returns the identity. The method deletes
        /// nothing first, so repeated calls for the same club add more rows rather than replacing
        /// them.
        /// </summary>
        private int Insert204_NY(C204NY i204)
        {
            // Stays 0 unless the identity query yields a row, and 0 is the value the caller
            // receives for failure.
            int parentID = 0;

            // The column list and the value list are matched by position, so a column added or
            // removed here needs the same change in the values list and a matching Param call
            // below, or the insert fails or fills the wrong column.
            IDbCommand cmd = club.DB.Cmd(
                   "insert into " + club.DB.Prefix + "ICA_TAX08_NY_204 " +
                   "       (tny1_club        , " +
                   "       tny1_club_name   , " +
                   "       tny1_club_address, " +
                   "       tny1_club_city   , " +
                   "       tny1_club_state  , " +
                   "       tny1_club_zip    , " +
                   "       tny1_club_ein    , " +
                   "       tny1_date_started, " +
                   "       tny1_reason      , " +
                   "       tny1_p1_scan_line, " +
                   "       tny1_p2_scan_line, " +
                   "       tny1_p3_scan_line, " +
                   "       tny1_p4_scan_line, " +
                   "       tny1_p5_scan_line, " +
                   "       tny1_p6_scan_line, " +
                   "       tny1_p7_scan_line, " +
                   "       tny1_p8_scan_line, " +
                   "       tny1_patt_scan_line, " +
                   "       tny1_c1_1        , " +
                   "       tny1_c1_2        , " +
                   "       tny1_c1_3        , " +
                   "       tny1_c1_4        , " +
                   "       tny1_c1_5        , " +
                   "       tny1_c2_1        , " +
                   "       tny1_c2_2        , " +
                   "       tny1_c2_3        , " +
                   "       tny1_c2_4        , " +
                   "       tny1_c3_1        , " +
                   "       tny1_c3_2        , " +
                   "       tny1_c3_3        , " +
                   "       tny1_c3_4        , " +
                   "       tny1_lineB1      , " +
                   "       tny1_lineG1      , " +
                   "       tny1_lineG2      , " +
                   "       tny1_lineH       , " +
                   "       tny1_lineI       , " +
                   "       tny1_lineJ       , " +
                   "       tny1_lineK       , " +
                   "       tny1_lineL       , " +
                   "       tny1_lineM       , " +
                   "       tny1_lineN       , " +
                   "       tny1_lineO       , " +
                   "       tny1_line117     , " +
                   "       tny1_line91      , " +
                   "       tny1_line92      , " +
                   "       tny1_line94      , " +
                   "       tny1_line95      , " +
                   "       tny1_line97      , " +
                   "       tny1_line99      , " +
                   "       tny1_line102     , " +
                   "       tny1_line103     , " +
                   "       tny1_line104     , " +
                   "       tny1_line106     , " +
                   "       tny1_line106b_1  , " +
                   "       tny1_line106b_2  , " +
                   "       tny1_line106f_1  , " +
                   "       tny1_line106f_2  , " +
                   "       tny1_line107a    , " +
                   "       tny1_line107b    , " +
                   "       tny1_line108     , " +
                   "       tny1_line109a    , " +
                   "       tny1_line109b    , " +
                   "       tny1_line110     , " +
                   "       tny1_line107_num , " +
                   "       tny1_line109_num , " +
                   "       tny1_a3          , " +
                   "       tny1_s3          ) " +
                   " values " +
                   "      (@club           , " +
                   "       @club_name   , " +
                   "       @club_address, " +
                   "       @club_city   , " +
                   "       @club_state  , " +
                   "       @club_zip    , " +
                   "       @club_ein    , " +
                   "       @date_started, " +
                   "       @reason      , " +
                   "       @p1_scan_line, " +
                   "       @p2_scan_line, " +
                   "       @p3_scan_line, " +
                   "       @p4_scan_line, " +
                   "       @p5_scan_line, " +
                   "       @p6_scan_line, " +
                   "       @p7_scan_line, " +
                   "       @p8_scan_line, " +
                   "       @patt_scan_line, " +
                   "       @c1_1        ,  " +
                   "       @c1_2        ,  " +
                   "       @c1_3        ,  " +
                   "       @c1_4        ,  " +
                   "       @c1_5        , " +
                   "       @c2_1        , " +
                   "       @c2_2        , " +
                   "       @c2_3        , " +
                   "       @c2_4        , " +
                   "       @c3_1        , " +
                   "       @c3_2        , " +
                   "       @c3_3        , " +
                   "       @c3_4        , " +
                   "       @lineB1      , " +
                   "       @lineG1      , " +
                   "       @lineG2      , " +
                   "       @lineH       , " +
                   "       @lineI       , " +
                   "       @lineJ       , " +
                   "       @lineK       , " +
                   "       @lineL       , " +
                   "       @lineM       , " +
                   "       @lineN       , " +
                   "       @lineO       , " +
                   "       @line117     , " +
                   "       @line91      , " +
                   "       @line92      , " +
                   "       @line94      , " +
                   "       @line95      , " +
                   "       @line97      , " +
                   "       @line99      , " +
                   "       @line102     , " +
                   "       @line103     , " +
                   "       @line104     , " +
                   "       @line106     , " +
                   "       @line106b_1  , " +
                   "       @line106b_2  , " +
                   "       @line106f_1  , " +
                   "       @line106f_2  , " +
                   "       @line107a    , " +
                   "       @line107b    , " +
                   "       @line108     , " +
                   "       @line109a    , " +
                   "       @line109b    , " +
                   "       @line110     , " +
                   "       @line107_num , " +
                   "       @line109_num , " +
                   "       @a3          , " +
                   "       @s3          ) ");

            // @club comes from club.ID, not from i204, so the header is always filed under the
            // club this report belongs to.
            club.DB.Param(cmd, "@club", club.ID);
            // Each StringFormat carries a size: 100 for names, address, city and reason, 10 for
            // state and zip, 20 for EIN and start date. When changing a width here, keep it in
            // step with the column it feeds.
            club.DB.Param(cmd, "@club_name   ", new StringFormat(100), i204.club_name);
            club.DB.Param(cmd, "@club_address", new StringFormat(100), i204.club_address);
            club.DB.Param(cmd, "@club_city   ", new StringFormat(100), i204.club_city);
            club.DB.Param(cmd, "@club_state  ", new StringFormat(10), i204.club_state);
            club.DB.Param(cmd, "@club_zip    ", new StringFormat(10), i204.club_zip);
            club.DB.Param(cmd, "@club_ein    ", new StringFormat(20), i204.club_ein);
            club.DB.Param(cmd, "@date_started", new StringFormat(20), i204.date_started);
            club.DB.Param(cmd, "@reason      ", new StringFormat(100), i204.reason);
            club.DB.Param(cmd, "@p1_scan_line", new StringFormat(30), i204.p1_scan_line);
            club.DB.Param(cmd, "@p2_scan_line", new StringFormat(30), i204.p2_scan_line);
            club.DB.Param(cmd, "@p3_scan_line", new StringFormat(30), i204.p3_scan_line);
            club.DB.Param(cmd, "@p4_scan_line", new StringFormat(30), i204.p4_scan_line);
            club.DB.Param(cmd, "@p5_scan_line", new StringFormat(30), i204.p5_scan_line);
            club.DB.Param(cmd, "@p6_scan_line", new StringFormat(30), i204.p6_scan_line);
            club.DB.Param(cmd, "@p7_scan_line", new StringFormat(30), i204.p7_scan_line);
            club.DB.Param(cmd, "@p8_scan_line", new StringFormat(30), i204.p8_scan_line);
            club.DB.Param(cmd, "@patt_scan_line", new StringFormat(30), i204.patt_scan_line);

            // The c1, c2 and c3 values go in without a format argument, so they reach Param as
            // whatever type the C204NY fields hold, unlike the string and decimal fields around
            // them.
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

            // The lettered lines are also bound as their raw field values with no explicit format.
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

            // line117 is the one numbered line here bound without a DecimalFormat, so it keeps its
            // field's own type.
            club.DB.Param(cmd, "@line117     ", i204.line117);
            // Each amount is cast to decimal and bound with DecimalFormat(19, 6), which gives 19
            // digits in all with 6 after the point. For example, 1234.5 is stored as 1234.500000,
            // and a value needing more than 13 digits before the point does not fit.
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
            // The two 106f values are bound raw, between decimal neighbours on both sides.
            club.DB.Param(cmd, "@line106f_1        ", i204.line106f_1);
            club.DB.Param(cmd, "@line106f_2        ", i204.line106f_2);
            club.DB.Param(cmd, "@line107a          ", new DecimalFormat(19, 6), (decimal)i204.line107a);
            // line107b and line109b are text, 20 wide, even though the a-parts beside them are
            // decimals.
            club.DB.Param(cmd, "@line107b          ", new StringFormat(20), i204.line107b);
            club.DB.Param(cmd, "@line108           ", new DecimalFormat(19, 6), (decimal)i204.line108);
            club.DB.Param(cmd, "@line109a          ", new DecimalFormat(19, 6), (decimal)i204.line109a);
            club.DB.Param(cmd, "@line109b          ", new StringFormat(20), i204.line109b);
            club.DB.Param(cmd, "@line110           ", new DecimalFormat(19, 6), (decimal)i204.line110);
            // The two _num values are text fields of width 20, bound like the other short strings.
            club.DB.Param(cmd, "@line107_num", new StringFormat(20), i204.line107_num);
            club.DB.Param(cmd, "@line109_num", new StringFormat(20), i204.line109_num);
            club.DB.Param(cmd, "@a3          ", new DecimalFormat(19, 6), (decimal)i204.a3);
            club.DB.Param(cmd, "@s3          ", new DecimalFormat(19, 6), (decimal)i204.s3);

            // The header must be written before the identity query below runs, since that query
            // reports the identity generated by the most recent insert.
            cmd.ExecuteNonQuery();

            // SELECT @@IDENTITY is the SQL Server value for the last identity created in the
            // session. It is read through ToString and int.Parse, so a NULL result, which arrives
            // as DBNull, makes int.Parse throw FormatException instead of leaving parentID at 0.
            using (IDataReader rdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
                if (rdr.Read())
                    parentID = int.Parse(rdr[0].ToString());

            // Reaching here with 0 means the reader returned no row or the identity was 0. The
            // header stays in the table, but no partner rows are written.
            if (parentID == 0) return 0;

            // The partner insert is built once and reused for every partner, and only its
            // parameters change between passes. Like the header, its column and value lists are
            // matched by position.
            cmd = club.DB.Cmd(
                    "insert into " + club.DB.Prefix + "ICA_TAX08_NY_204_ATT1 (     " +
                    "tny2_club,              tny2_member,       tny2_line,         " +
                    "tny2_name,         " +
                    "tny2_address1,     tny2_address2,     tny2_city,     tny2_state,     tny2_zip,      	" +
                    "tny2_ssn,       	" +
                    "tny2_p1_scan_line,       	" +
                    "tny2_p2_scan_line,       	" +
                    "tny2_p3_scan_line,       	" +
                    "tny2_p4_scan_line,       	" +
                    "tny2_percent,   	" +
                    "tny2_d1_1    ,   	" +
                    "tny2_d1_2    ,   	" +
                    "tny2_d1_3    ,   	" +
                    "tny2_d2_1    ,   	" +
                    "tny2_d2_2    ,   	" +
                    "tny2_d2_3    ,   	" +
                    "tny2_line_5  ,   	" +
                    "tny2_line_6  ,   	" +
                    "tny2_line_8  ,   	" +
                    "tny2_line_9  ,   	" +
                    "tny2_line_11 ,   	" +
                    "tny2_line_13 ,   	" +
                    "tny2_line_16 ,   	" +
                    "tny2_line_17 ,   	" +
                    "tny2_line_18 ,   	" +
                    "tny2_line_20a,   	" +
                    "tny2_line_20b,   	" +
                    "tny2_line_21 ,   	" +
                    "tny2_line_22a,   	" +
                    "tny2_line_22b,   	" +
                    "tny2_line_23 ,   	" +
                    "tny2_line_20_num ,   	" +
                    "tny2_line_22_num ,   	" +
                    "tny2_start_date  ,   	" +
                    "tny2_end_date    ,   	" +
                    "tny2_final,   	" +
                    "tny2_amended		    ,   	" +
                    "tny2_lineA_investment    ,   	" +
                    "tny2_lineD_general	    ,   	" +
                    "tny2_lineD_limited	    ,   	" +
                    "tny2_lineE_individual    ,   	" +
                    "tny2_lineG		    ,   	" +
                    "tny2_nys_nonres,        tny2_yonkers_nonres, 	" +
                    "tny2_nys_part,       	" +
                    "tny2_nyc_part,          tny2_yonkers_part,   	" +
                    "tny2_nys_full,       	" +
                    "tny2_nyc_full,          tny2_yonkers_full)    values (   " +
                    "@club,             @member,           @line,             " +
                    "@name,             " +
                    "@address1,      	@address2,      	@city,      	@state,      	@zip,      	" +
                    "@ssn,           	" +
                    "@p1_scan_line,           	" +
                    "@p2_scan_line,           	" +
                    "@p3_scan_line,           	" +
                    "@p4_scan_line,           	" +
                    "@percent,       	" +
                    "@d1_1    ,   	" +
                    "@d1_2    ,   	" +
                    "@d1_3    ,   	" +
                    "@d2_1    ,   	" +
                    "@d2_2    ,   	" +
                    "@d2_3    ,   	" +
                    "@line_5  ,   	" +
                    "@line_6  ,   	" +
                    "@line_8  ,   	" +
                    "@line_9  ,   	" +
                    "@line_11 ,   	" +
                    "@line_13 ,   	" +
                    "@line_16 ,   	" +
                    "@line_17 ,   	" +
                    "@line_18 ,   	" +
                    "@line_20a,   	" +
                    "@line_20b,   	" +
                    "@line_21 ,   	" +
                    "@line_22a,   	" +
                    "@line_22b,   	" +
                    "@line_23 ,   	" +
                    "@line_20_num ,   	" +
                    "@line_22_num ,   	" +
                    "@start_date  ,   	" +
                    "@end_date    ,   	" +
                    "@final,   	" +
                    "@amended		    ,   	" +
                    "@lineA_investment    ,   	" +
                    "@lineD_general	    ,   	" +
                    "@lineD_limited	    ,   	" +
                    "@lineE_individual    ,   	" +
                    "@lineG		      ,   	" +
                    "@nys_nonres,        @yonkers_nonres, 	" +
                    "@nys_part,       	" +
                    "@nyc_part,          @yonkers_part,   	" +
                    "@nys_full,           	" +
                    "@nyc_full,           	@yonkers_full       )");

            // getNumOfPartners is called again on every pass, and partners are read by index from
            // 0 upward.
            for (int i = 0; i < i204.getNumOfPartners(); i++)
            {
                // The partner's id becomes the stored member id that MembersWithK1s_NY later
                // matches against club members.
                C204record_NY ny = i204.getPartner(i);
                // The parameters are cleared so each pass binds a fresh set instead of adding to
                // the previous partner's values on the same command.
                cmd.Parameters.Clear();
                club.DB.Param(cmd, "@club", club.ID);
                club.DB.Param(cmd, "@member", ny.id);
                // @line stores the partner's zero-based position, so the first partner gets 0 and
                // the third gets 2.
                club.DB.Param(cmd, "@line", i);
                club.DB.Param(cmd, "@name", new StringFormat(100), ny.name);
                club.DB.Param(cmd, "@address1", new StringFormat(100), ny.address1);
                club.DB.Param(cmd, "@address2", new StringFormat(100), ny.address2);
                club.DB.Param(cmd, "@city", new StringFormat(100), ny.city);
                // State and zip are bound 100 wide here, while the header binds its own state and
                // zip only 10 wide.
                club.DB.Param(cmd, "@state", new StringFormat(100), ny.state);
                club.DB.Param(cmd, "@zip", new StringFormat(100), ny.zip);
                club.DB.Param(cmd, "@ssn", new StringFormat(20), ny.ssn);
                // Partner scan lines are 20 wide, against 30 for the header's scan lines.
                club.DB.Param(cmd, "@p1_scan_line", new StringFormat(20), ny.p1_scan_line);
                club.DB.Param(cmd, "@p2_scan_line", new StringFormat(20), ny.p2_scan_line);
                club.DB.Param(cmd, "@p3_scan_line", new StringFormat(20), ny.p3_scan_line);
                club.DB.Param(cmd, "@p4_scan_line", new StringFormat(20), ny.p4_scan_line);
                // The ownership percent keeps six decimal places, so 33.3333333 is stored as
                // 33.333333.
                club.DB.Param(cmd, "@percent", new DecimalFormat(19, 6), (decimal)ny.percent);
                club.DB.Param(cmd, "@d1_1", new DecimalFormat(19, 6), (decimal)ny.d1_1);
                club.DB.Param(cmd, "@d1_2", new DecimalFormat(19, 6), (decimal)ny.d1_2);
                club.DB.Param(cmd, "@d1_3", new DecimalFormat(19, 6), (decimal)ny.d1_3);
                club.DB.Param(cmd, "@d2_1", new DecimalFormat(19, 6), (decimal)ny.d2_1);
                club.DB.Param(cmd, "@d2_2", new DecimalFormat(19, 6), (decimal)ny.d2_2);
                club.DB.Param(cmd, "@d2_3", new DecimalFormat(19, 6), (decimal)ny.d2_3);
                club.DB.Param(cmd, "@line_5", new DecimalFormat(19, 6), (decimal)ny.line_5);
                club.DB.Param(cmd, "@line_6", new DecimalFormat(19, 6), (decimal)ny.line_6);
                club.DB.Param(cmd, "@line_8", new DecimalFormat(19, 6), (decimal)ny.line_8);
                club.DB.Param(cmd, "@line_9", new DecimalFormat(19, 6), (decimal)ny.line_9);
                club.DB.Param(cmd, "@line_11", new DecimalFormat(19, 6), (decimal)ny.line_11);
                club.DB.Param(cmd, "@line_13", new DecimalFormat(19, 6), (decimal)ny.line_13);
                club.DB.Param(cmd, "@line_16", new DecimalFormat(19, 6), (decimal)ny.line_16);
                club.DB.Param(cmd, "@line_17", new DecimalFormat(19, 6), (decimal)ny.line_17);
                club.DB.Param(cmd, "@line_18", new DecimalFormat(19, 6), (decimal)ny.line_18);
                club.DB.Param(cmd, "@line_20a", new DecimalFormat(19, 6), (decimal)ny.line_20a);
                // line_20b and line_22b are text, 20 wide, while the a-parts beside them are
                // decimals.
                club.DB.Param(cmd, "@line_20b", new StringFormat(20), ny.line_20b);
                club.DB.Param(cmd, "@line_21", new DecimalFormat(19, 6), (decimal)ny.line_21);
                club.DB.Param(cmd, "@line_22a", new DecimalFormat(19, 6), (decimal)ny.line_22a);
                club.DB.Param(cmd, "@line_22b", new StringFormat(20), ny.line_22b);
                club.DB.Param(cmd, "@line_23", new DecimalFormat(19, 6), (decimal)ny.line_23);
                club.DB.Param(cmd, "@line_20_num", new StringFormat(20), ny.line_20_num);
                club.DB.Param(cmd, "@line_22_num", new StringFormat(20), ny.line_22_num);
                club.DB.Param(cmd, "@start_date", new StringFormat(20), ny.start_date);
                club.DB.Param(cmd, "@end_date", new StringFormat(20), ny.end_date);
                // The final and amended flags, the line A to G markers and the residency flags are
                // bound raw, so their column types must accept the field types as they are.
                club.DB.Param(cmd, "@final", ny.final);
                club.DB.Param(cmd, "@amended", ny.amended);
                club.DB.Param(cmd, "@lineA_investment", ny.lineA_investment);
                club.DB.Param(cmd, "@lineD_general", ny.lineD_general);
                club.DB.Param(cmd, "@lineD_limited", ny.lineD_limited);
                club.DB.Param(cmd, "@lineE_individual", ny.lineE_individual);
                club.DB.Param(cmd, "@lineG", ny.lineG);
                club.DB.Param(cmd, "@nys_nonres", ny.nys_nonres);
                club.DB.Param(cmd, "@yonkers_nonres", ny.yonkers_nonres);
                club.DB.Param(cmd, "@nys_part", ny.nys_part);
                club.DB.Param(cmd, "@nyc_part", ny.nyc_part);
                club.DB.Param(cmd, "@yonkers_part", ny.yonkers_part);
                club.DB.Param(cmd, "@nys_full", ny.nys_full);
                club.DB.Param(cmd, "@nyc_full", ny.nyc_full);
                club.DB.Param(cmd, "@yonkers_full", ny.yonkers_full);

                // Each partner row is committed by its own execute call. If one fails partway
                // through, the header and any earlier partner rows stay written.
                cmd.ExecuteNonQuery();
            }
            // The partner rows do not store this identity. They are linked to the club only
            // through club.ID, the member id and the position.
            return parentID;
        }

        /// <summary>
        /// Returns the club's Member objects whose ids appear in the stored partner rows, in the
        /// order the reader returns those rows. A row whose id matches no loaded member is skipped,
        /// and an id stored twice adds that member twice. The lookup is a linear scan, so the cost
        /// is the number of rows times the number of members.
        /// </summary>
        public System.Collections.ArrayList MembersWithK1s_NY()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select tny2_member " +
                "  from " + club.DB.Prefix + "ICA_TAX08_NY_204_ATT1 " +
                "  where tny2_club =      @club");
            // Filtering on club.ID keeps other clubs' partner rows out of the result.
            club.DB.Param(cmd, "@club", club.ID);

            // All members are loaded once, before the reader opens, so the loop below matches
            // against that single list.
            ArrayList allmembers = club.loadAllMembers();
            ArrayList res = new ArrayList();
            using (IDataReader rdr = cmd.ExecuteReader())
            {
                while (rdr.Read())
                {
                    // The (int) unboxing requires the column value to be a boxed int. Another
                    // numeric type or DBNull throws InvalidCastException.
                    int id = (int)rdr["tny2_member"];
                    // Members are matched by ID against the list loaded above, not looked up in
                    // the database again.
                    foreach (Member m in allmembers)
                        if (m.ID == id)
                        {
                            res.Add(m);
                            // The loop stops at the first member with that ID, so one row adds at
                            // most one member.
                            break;
                        }
                }
            }
            // The result is empty when the club has no partner rows or none of their ids match a
            // loaded member.
            return res;
        }

        /// <summary>
        /// Computes the Massachusetts form and K1 list through the overload with out parameters,
        /// saves them in place of the club's previous MA rows, and returns the overload's result.
        /// The save runs whatever that result is. An exception during the save stops the method
        /// before it returns, and the existing comment below covers what happens to the saved rows.
        /// </summary>
        public bool CalculateReportMA(
			string ClubName, string EIN, string Street, string City, string State, string Zip,
			bool Amended, bool Final, bool Initial, bool NameChange, bool AddressChange, 
			string MAInterest, string GovInterest, string NonMAInterest,
			Hashtable ssnmembers, Hashtable residents
			)
		{
                // Filled only by the overload's out parameter.
                CF3MA form;
                // The overload must assign K1s through out, so this empty list is always replaced
                // before use.
                ArrayList K1s = new ArrayList();
			    // All the form inputs, including the ssnmembers and residents tables, go straight
			    // to the overload, which produces both the return value and the two objects saved
			    // below.
			    bool result = CalculateReportMA(ClubName, EIN, Street, City, State, Zip, Amended, Final, Initial,
				    NameChange, AddressChange, MAInterest, GovInterest, NonMAInterest,
				    ssnmembers, residents,
				    out form, out K1s );

			    // The deletes and the inserts run inside this transaction, so the saved copies
			    // stay if the new form and schedules cannot be written.
			    IDisposable tran = club.DB.BeginTran();
			    // CommitTran is reached only when both deletes and every insert succeed, and any
			    // exception skips it on its way to the finally block.
			    try
			    {
				    // The partner schedules are cleared before the return because both are keyed
				    // only by club.
				    IDbCommand cmd = club.DB.Cmd(
					    "delete from " + club.DB.Prefix + "ICA_TAX08_MA_K1 " +
					    "              where tma2_club =      @club");
				    // Both deletes filter only on club.ID, so every MA row for this club is
				    // removed, not just the rows from one run.
				    club.DB.Param(cmd, "@club", club.ID);
				    cmd.ExecuteNonQuery();

				    cmd = club.DB.Cmd(
					    "delete from " + club.DB.Prefix + "ICA_TAX08_MA_F3 " +
					    "              where tma1_club =      @club");
				    club.DB.Param(cmd, "@club", club.ID);
				    // The form rows are deleted after the K1 rows, so the partner schedules are
				    // cleared before the return they belong to.
				    cmd.ExecuteNonQuery();

				    // The form row is inserted before its K1 rows, the same order Insert204_NY
				    // uses for the header and its partners.
				    InsertF3_MA(form);
				    // One insert per K1 in list order. An empty list leaves the club with a form
				    // row and no K1 rows.
				    foreach(CK1_MA k1 in K1s)
					    InsertK1_MA(k1);
				    // Only after this commit do the deletes and inserts take effect together.
				    club.DB.CommitTran();
			    }
			    finally
			    {
				    // Disposing the transaction handle runs on both paths, after a commit and
				    // after an exception. The null check guards the case where BeginTran returned
				    // null.
				    if (tran != null) tran.Dispose();
			    }

			// This is the computed result from the overload. It does not report whether the save
			// succeeded, since a failed save throws before reaching this line.
			return result;
		}
	}
}
