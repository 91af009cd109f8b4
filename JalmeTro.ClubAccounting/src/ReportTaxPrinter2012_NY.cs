/*
 * Adds NY and MA filing storage to the partial ReportTaxPrinter2012 class, working against the
 * shared club field, its ID and its DB helper. Insert204_NY stores a computed NY 204 return as one
 * header row plus one attachment row per partner. MembersWithK1s_NY later reads the member ids
 * from those attachment rows and maps them back to Member objects. CalculateReportMA runs the MA
 * calculation through an overload with out parameters, then replaces the club's stored F3 and K1
 * rows inside one transaction using InsertF3_MA and InsertK1_MA. Every query puts the
 * club.DB.Prefix before its table name, is filtered or keyed by club.ID, and binds its values as
 * named parameters through club.DB.Param.
 */
using System;
using System.Collections;
using System.Data;

using JalmeTro.Util;
using JalmeTro.Data;
using JalmeTro.ClubAccounting;

namespace JalmeTro.ClubAccounting {
	/// <summary>
	/// Methods added to ReportTaxPrinter2012 for NY and MA filing.
	/// </summary>
    public partial class ReportTaxPrinter2012
    {
        //INSERT
        private int Insert204_NY(C204NY i204)
        {
            // id stays 0 unless the identity query below returns a row, and 0 is also what callers
            // get when no usable id comes back.
            int id = 0;
            // The column list and the values list must stay in the same order, one to one; a new
            // field needs an entry in both lists and a matching Param call below.
            IDbCommand cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX12_NY_204 (" +
                "       tny1_club        ," +
                "       tny1_club_name   ," +
                "       tny1_club_address," +
                "       tny1_club_city   ," +
                "       tny1_club_state  ," +
                "       tny1_club_zip    ," +
                "       tny1_club_ein    ," +
                "       tny1_date_started," +
                "       tny1_reason      ," +
                "       tny1_p1_scan_line," +
                "       tny1_p2_scan_line," +
                "       tny1_p3_scan_line," +
                "       tny1_p4_scan_line," +
                "       tny1_p5_scan_line," +
                "       tny1_p6_scan_line," +
                "       tny1_p7_scan_line," +
                "       tny1_p8_scan_line," +
                "       tny1_patt_scan_line," +
                "       tny1_c1_1        ," +
                "       tny1_c1_2        ," +
                "       tny1_c1_3        ," +
                "       tny1_c1_4        ," +
                "       tny1_c1_5        ," +
                "       tny1_c2_1        ," +
                "       tny1_c2_2        ," +
                "       tny1_c2_3        ," +
                "       tny1_c2_4        ," +
                "       tny1_c3_1        ," +
                "       tny1_c3_2        ," +
                "       tny1_c3_3        ," +
                "       tny1_c3_4        ," +
                "       tny1_lineB1      ," +
                "       tny1_lineG1      ," +
                "       tny1_lineG2      ," +
                "       tny1_lineH       ," +
                "       tny1_lineI       ," +
                "       tny1_lineJ       ," +
                "       tny1_lineK       ," +
                "       tny1_lineL       ," +
                "       tny1_lineM       ," +
                "       tny1_lineN       ," +
                "       tny1_lineO       ," +
                "       tny1_line117     ," +
                "       tny1_line91      ," +
                "       tny1_line92      ," +
                "       tny1_line94      ," +
                "       tny1_line95      ," +
                "       tny1_line97      ," +
                "       tny1_line99      ," +
                "       tny1_line102     ," +
                "       tny1_line103     ," +
                "       tny1_line104     ," +
                "       tny1_line106     ," +
                "       tny1_line106b_1  ," +
                "       tny1_line106b_2  ," +
                "       tny1_line106f_1  ," +
                "       tny1_line106f_2  ," +
                "       tny1_line107a    ," +
                "       tny1_line107b    ," +
                "       tny1_line108     ," +
                "       tny1_line109a    ," +
                "       tny1_line109b    ," +
                "       tny1_line110     ," +
                "       tny1_line107_num ," +
                "       tny1_line109_num ," +
                "       tny1_a3          ," +
                "       tny1_s3          " +
                ")  values (" +
                "      @club           ," +
                "      @club_name   ," +
                "      @club_address," +
                "      @club_city   ," +
                "      @club_state  ," +
                "      @club_zip    ," +
                "      @club_ein    ," +
                "      @date_started," +
                "      @reason      ," +
                "      @p1_scan_line," +
                "      @p2_scan_line," +
                "      @p3_scan_line," +
                "      @p4_scan_line," +
                "      @p5_scan_line," +
                "      @p6_scan_line," +
                "      @p7_scan_line," +
                "      @p8_scan_line," +
                "      @patt_scan_line," +
                "      @c1_1        ," +
                "      @c1_2        ," +
                "      @c1_3        ," +
                "      @c1_4        ," +
                "      @c1_5        ," +
                "      @c2_1        ," +
                "      @c2_2        ," +
                "      @c2_3        ," +
                "      @c2_4        ," +
                "      @c3_1        ," +
                "      @c3_2        ," +
                "      @c3_3        ," +
                "      @c3_4        ," +
                "      @lineB1      ," +
                "      @lineG1      ," +
                "      @lineG2      ," +
                "      @lineH       ," +
                "      @lineI       ," +
                "      @lineJ       ," +
                "      @lineK       ," +
                "      @lineL       ," +
                "      @lineM       ," +
                "      @lineN       ," +
                "      @lineO       ," +
                "      @line117     ," +
                "      @line91      ," +
                "      @line92      ," +
                "      @line94      ," +
                "      @line95      ," +
                "      @line97      ," +
                "      @line99      ," +
                "      @line102     ," +
                "      @line103     ," +
                "      @line104     ," +
                "      @line106     ," +
                "      @line106b_1  ," +
                "      @line106b_2  ," +
                "      @line106f_1  ," +
                "      @line106f_2  ," +
                "      @line107a    ," +
                "      @line107b    ," +
                "      @line108     ," +
                "      @line109a    ," +
                "      @line109b    ," +
                "      @line110     ," +
                "      @line107_num ," +
                "      @line109_num ," +
                "      @a3          ," +
                "      @s3          " +
				") ");
			// The club key comes from club.ID, not from the i204 object, so the header row is
			// always filed under the current club.
			club.DB.Param(cmd, "@club", club.ID);
            // Text fields are bound with StringFormat sizes: 100 for name, address, city and
            // reason, 10 for state and zip, 20 for EIN and start date, and 30 for each page scan
            // line.
            club.DB.Param(cmd, "@club_name   ", new StringFormat(100), i204.club_name    );
            club.DB.Param(cmd, "@club_address", new StringFormat(100), i204.club_address );
            club.DB.Param(cmd, "@club_city   ", new StringFormat(100), i204.club_city    );
            club.DB.Param(cmd, "@club_state  ", new StringFormat( 10), i204.club_state   );
            club.DB.Param(cmd, "@club_zip    ", new StringFormat( 10), i204.club_zip     );
            club.DB.Param(cmd, "@club_ein    ", new StringFormat( 20), i204.club_ein     );
            club.DB.Param(cmd, "@date_started", new StringFormat( 20), i204.date_started );
            club.DB.Param(cmd, "@reason      ", new StringFormat(100), i204.reason       );
            club.DB.Param(cmd, "@p1_scan_line", new StringFormat( 30), i204.p1_scan_line );
            club.DB.Param(cmd, "@p2_scan_line", new StringFormat( 30), i204.p2_scan_line );
            club.DB.Param(cmd, "@p3_scan_line", new StringFormat( 30), i204.p3_scan_line );
            club.DB.Param(cmd, "@p4_scan_line", new StringFormat( 30), i204.p4_scan_line );
            club.DB.Param(cmd, "@p5_scan_line", new StringFormat( 30), i204.p5_scan_line );
            club.DB.Param(cmd, "@p6_scan_line", new StringFormat( 30), i204.p6_scan_line );
            club.DB.Param(cmd, "@p7_scan_line", new StringFormat( 30), i204.p7_scan_line );
            club.DB.Param(cmd, "@p8_scan_line", new StringFormat( 30), i204.p8_scan_line );
            club.DB.Param(cmd, "@patt_scan_line",new StringFormat(30), i204.patt_scan_line);
            // The c grid values, the lettered lines and line117 are bound without a format
            // argument, so the Param overload chosen depends on each field's own C# type.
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
            // Money lines are cast to decimal and bound with DecimalFormat(19, 6). The explicit
            // cast makes the call reach the decimal-format overload, whatever numeric type the
            // field is declared as.
            club.DB.Param(cmd, "@line91            ", new DecimalFormat(19, 6), (decimal)i204.line91  );
            club.DB.Param(cmd, "@line92            ", new DecimalFormat(19, 6), (decimal)i204.line92  );
            club.DB.Param(cmd, "@line94            ", new DecimalFormat(19, 6), (decimal)i204.line94  );
            club.DB.Param(cmd, "@line95            ", new DecimalFormat(19, 6), (decimal)i204.line95  );
            club.DB.Param(cmd, "@line97            ", new DecimalFormat(19, 6), (decimal)i204.line97  );
            club.DB.Param(cmd, "@line99            ", new DecimalFormat(19, 6), (decimal)i204.line99  );
            club.DB.Param(cmd, "@line102           ", new DecimalFormat(19, 6), (decimal)i204.line102 );
            club.DB.Param(cmd, "@line103           ", new DecimalFormat(19, 6), (decimal)i204.line103 );
            club.DB.Param(cmd, "@line104           ", new DecimalFormat(19, 6), (decimal)i204.line104 );
            club.DB.Param(cmd, "@line106           ", new DecimalFormat(19, 6), (decimal)i204.line106 );
            club.DB.Param(cmd, "@line106b_1        ", new DecimalFormat(19, 6), (decimal)i204.line106b_1);
            club.DB.Param(cmd, "@line106b_2        ", new DecimalFormat(19, 6), (decimal)i204.line106b_2);
            // Unlike the 106b pair above, line106f_1 and line106f_2 skip both the cast and the
            // format, so they are bound by their own type.
            club.DB.Param(cmd, "@line106f_1        ", i204.line106f_1);
            club.DB.Param(cmd, "@line106f_2        ", i204.line106f_2);
            club.DB.Param(cmd, "@line107a          ", new DecimalFormat(19, 6), (decimal)i204.line107a);
            // line107b and line109b are text, not amounts. They go in as 20-character strings
            // beside the 107a and 109a amounts, as do the 107 and 109 number fields further down.
            club.DB.Param(cmd, "@line107b          ", new StringFormat(20), i204.line107b);
            club.DB.Param(cmd, "@line108           ", new DecimalFormat(19, 6), (decimal)i204.line108);
            club.DB.Param(cmd, "@line109a          ", new DecimalFormat(19, 6), (decimal)i204.line109a);
            club.DB.Param(cmd, "@line109b          ", new StringFormat(20), i204.line109b);
            club.DB.Param(cmd, "@line110           ", new DecimalFormat(19, 6), (decimal)i204.line110);
            club.DB.Param(cmd, "@line107_num", new StringFormat(20), i204.line107_num);
            club.DB.Param(cmd, "@line109_num", new StringFormat(20), i204.line109_num);
            club.DB.Param(cmd, "@a3          ", new DecimalFormat(19, 6), (decimal)i204.a3);
            club.DB.Param(cmd, "@s3          ", new DecimalFormat(19, 6), (decimal)i204.s3);
            // Executes the header insert. Its identity has to be read next, before any other
            // insert in the session changes the value that @@IDENTITY reports.
            cmd.ExecuteNonQuery();

            // select @@IDENTITY returns the last identity value generated in the session. Reading
            // it right after the insert is how this method learns the new header row's id.
            using (IDataReader dr = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) {
                if (dr.Read()) {
                    // The id is parsed from the value's text. For example, an identity of 57
                    // becomes "57" and then 57. A DBNull result turns into an empty string, which
                    // int.Parse rejects with a FormatException instead of leaving id at 0.
                    id = int.Parse(dr[0].ToString());
                }
            }
            // When id is 0, no partner rows are written and the method returns 0.
            if (id == 0) {
                return 0;
            }
            // One command is built for the attachment table and reused for every partner. Its rows
            // carry club, member and line index but not the header id, so they are tied to the
            // header only through the club.
            cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX12_NY_204_ATT1 (" +
                "    tny2_club," +
                "    tny2_member," +
                "    tny2_line," +
                "    tny2_name," +
                "    tny2_address1," +
                "    tny2_address2," +
                "    tny2_city," +
                "    tny2_state," +
                "    tny2_zip," +
                "	tny2_ssn	," +
                "	tny2_p1_scan_line	," +
                "	tny2_p2_scan_line	," +
                "	tny2_p3_scan_line	," +
                "	tny2_p4_scan_line	," +
                "	tny2_percent	," +
                "	tny2_d1_1	," +
                "	tny2_d1_2	," +
                "	tny2_d1_3	," +
                "	tny2_d2_1	," +
                "	tny2_d2_2	," +
                "	tny2_d2_3	," +
                "	tny2_line_5	," +
                "	tny2_line_6	," +
                "	tny2_line_8	," +
                "	tny2_line_9	," +
                "	tny2_line_11	," +
                "	tny2_line_13	," +
                "	tny2_line_16	," +
                "	tny2_line_17	," +
                "	tny2_line_18	," +
                "	tny2_line_20a	," +
                "	tny2_line_20b	," +
                "	tny2_line_21	," +
                "	tny2_line_22a	," +
                "	tny2_line_22b	," +
                "	tny2_line_23	," +
                "	tny2_line_20_num	," +
                "	tny2_line_22_num	," +
                "	tny2_start_date	," +
                "	tny2_end_date	," +
                "	tny2_final,	" +
                "	tny2_amended		," +
                "	tny2_lineA_investment		," +
                "	tny2_lineD_general		," +
                "	tny2_lineD_limited		," +
                "	tny2_lineE_individual		," +
                "	tny2_lineG		," +
                "	tny2_nys_nonres," +
                "	tny2_yonkers_nonres," +
                "	tny2_nys_part," +
                "	tny2_nyc_part," +
                "	tny2_yonkers_part," +
                "	tny2_nys_full," +
                "	tny2_nyc_full," +
                "	tny2_yonkers_full" +
                ")  values (" +
                "   @club," +
                "   @member," +
                "   @line," +
                "   @name," +
                "   @address1," +
                "   @address2," +
                "   @city," +
                "   @state," +
                "   @zip," +
                "	@ssn," +
                "	@p1_scan_line," +
                "	@p2_scan_line," +
                "	@p3_scan_line," +
                "	@p4_scan_line," +
                "	@percent," +
                "	@d1_1," +
                "	@d1_2," +
                "	@d1_3," +
                "	@d2_1," +
                "	@d2_2," +
                "	@d2_3," +
                "	@line_5," +
                "	@line_6," +
                "	@line_8," +
                "	@line_9," +
                "	@line_11," +
                "	@line_13," +
                "	@line_16," +
                "	@line_17," +
                "	@line_18," +
                "	@line_20a," +
                "	@line_20b," +
                "	@line_21," +
                "	@line_22a," +
                "	@line_22b," +
                "	@line_23," +
                "	@line_20_num," +
                "	@line_22_num," +
                "	@start_date," +
                "	@end_date," +
                "	@final,	" +
                "	@amended		," +
                "	@lineA_investment		," +
                "	@lineD_general		," +
                "	@lineD_limited		," +
                "	@lineE_individual		," +
                "	@lineG		," +
                "	@nys_nonres," +
                "	@yonkers_nonres," +
                "	@nys_part," +
                "	@nyc_part," +
                "	@yonkers_part," +
                "	@nys_full," +
                "	@nyc_full," +
                "	@yonkers_full" +
                ")"
                );

            // getNumOfPartners is called on every pass, so the count is read again each iteration.
            // With zero partners the body never runs, and only the header row is stored.
            for (int i = 0; i < i204.getNumOfPartners(); i++) {
                C204record_NY part = i204.getPartner(i);

                // Because the same command is reused, the previous partner's parameters must be
                // cleared first. Otherwise this pass would add a second set of the same names.
                cmd.Parameters.Clear();
                club.DB.Param(cmd, "@club", club.ID);
                // part.id is stored as tny2_member, the value that MembersWithK1s_NY later matches
                // against Member.ID.
                club.DB.Param(cmd, "@member", part.id);
                // line is the zero-based position in the partner list: the first partner gets 0
                // and the third gets 2.
                club.DB.Param(cmd, "@line", i);
                club.DB.Param(cmd, "@name", new StringFormat(100), part.name);
                club.DB.Param(cmd, "@address1", new StringFormat(100), part.address1);
                club.DB.Param(cmd, "@address2", new StringFormat(100), part.address2);
                club.DB.Param(cmd, "@city", new StringFormat(100), part.city);
                club.DB.Param(cmd, "@state", new StringFormat(100), part.state);
                club.DB.Param(cmd, "@zip", new StringFormat(100), part.zip);

                // Partner SSN and the four page scan lines are bound at 20 characters, which is
                // narrower than the 30 used for the header's scan lines.
                club.DB.Param(cmd, "@ssn"	    , new StringFormat(20), part.ssn);
                club.DB.Param(cmd, "@p1_scan_line"	, new StringFormat(20), part.p1_scan_line);
                club.DB.Param(cmd, "@p2_scan_line"	, new StringFormat(20), part.p2_scan_line);
                club.DB.Param(cmd, "@p3_scan_line"	, new StringFormat(20), part.p3_scan_line);
                club.DB.Param(cmd, "@p4_scan_line"	, new StringFormat(20), part.p4_scan_line);
                // percent and all the d and line amounts are bound as decimals with
                // DecimalFormat(19, 6).
                club.DB.Param(cmd, "@percent"    , new DecimalFormat(19, 6), (decimal)part.percent);
                club.DB.Param(cmd, "@d1_1"	, new DecimalFormat(19, 6), (decimal)part.d1_1);
                club.DB.Param(cmd, "@d1_2"	, new DecimalFormat(19, 6), (decimal)part.d1_2);
                club.DB.Param(cmd, "@d1_3"	, new DecimalFormat(19, 6), (decimal)part.d1_3);
                club.DB.Param(cmd, "@d2_1"	, new DecimalFormat(19, 6), (decimal)part.d2_1);
                club.DB.Param(cmd, "@d2_2"	, new DecimalFormat(19, 6), (decimal)part.d2_2);
                club.DB.Param(cmd, "@d2_3"	, new DecimalFormat(19, 6), (decimal)part.d2_3);
                club.DB.Param(cmd, "@line_5"	, new DecimalFormat(19, 6), (decimal)part.line_5);
                club.DB.Param(cmd, "@line_6"	, new DecimalFormat(19, 6), (decimal)part.line_6);
                club.DB.Param(cmd, "@line_8"	, new DecimalFormat(19, 6), (decimal)part.line_8);
                club.DB.Param(cmd, "@line_9"	, new DecimalFormat(19, 6), (decimal)part.line_9);
                club.DB.Param(cmd, "@line_11"	, new DecimalFormat(19, 6), (decimal)part.line_11);
                club.DB.Param(cmd, "@line_13"	, new DecimalFormat(19, 6), (decimal)part.line_13);
                club.DB.Param(cmd, "@line_16"	, new DecimalFormat(19, 6), (decimal)part.line_16);
                club.DB.Param(cmd, "@line_17"	, new DecimalFormat(19, 6), (decimal)part.line_17);
                club.DB.Param(cmd, "@line_18"	, new DecimalFormat(19, 6), (decimal)part.line_18);
                club.DB.Param(cmd, "@line_20a"    , new DecimalFormat(19, 6), (decimal)part.line_20a);
                // line_20b and line_22b are strings at 20 characters, beside their decimal a
                // counterparts, as are the _num and date fields below.
                club.DB.Param(cmd, "@line_20b"    , new StringFormat(20), part.line_20b);
                club.DB.Param(cmd, "@line_21"	, new DecimalFormat(19, 6), (decimal)part.line_21);
                club.DB.Param(cmd, "@line_22a"    , new DecimalFormat(19, 6), (decimal)part.line_22a);
                club.DB.Param(cmd, "@line_22b"    , new StringFormat(20), part.line_22b);
                club.DB.Param(cmd, "@line_23"	, new DecimalFormat(19, 6), (decimal)part.line_23);
                club.DB.Param(cmd, "@line_20_num"	, new StringFormat(20), part.line_20_num);
                club.DB.Param(cmd, "@line_22_num"	, new StringFormat(20), part.line_22_num);
                club.DB.Param(cmd, "@start_date"	, new StringFormat(20), part.start_date);
                club.DB.Param(cmd, "@end_date"	, new StringFormat(20), part.end_date);
                // The remaining fields are bound by their own types with no format: final,
                // amended, the lettered boxes, and the NYS, NYC and Yonkers residency flags.
                club.DB.Param(cmd, "@final"	, part.final);
                club.DB.Param(cmd, "@amended"	, part.amended);
                club.DB.Param(cmd, "@lineA_investment"	, part.lineA_investment);
                club.DB.Param(cmd, "@lineD_general"	, part.lineD_general);
                club.DB.Param(cmd, "@lineD_limited"	, part.lineD_limited);
                club.DB.Param(cmd, "@lineE_individual"	, part.lineE_individual);
                club.DB.Param(cmd, "@lineG"	, part.lineG);
                club.DB.Param(cmd, "@nys_nonres", part.nys_nonres);
                club.DB.Param(cmd, "@yonkers_nonres", part.yonkers_nonres);
                club.DB.Param(cmd, "@nys_part", part.nys_part);
                club.DB.Param(cmd, "@nyc_part", part.nyc_part);
                club.DB.Param(cmd, "@yonkers_part", part.yonkers_part);
                club.DB.Param(cmd, "@nys_full", part.nys_full);
                club.DB.Param(cmd, "@nyc_full", part.nyc_full);
                club.DB.Param(cmd, "@yonkers_full", part.yonkers_full);

                // Writes one attachment row per partner, each executed on its own.
                cmd.ExecuteNonQuery();
            }
            // Returns the identity of the header row, not of any attachment row.
            return id;
        }

        /// <summary>
        /// Returns a list of members(of type Member) for which a K-1 should be prepared
        /// </summary>
        public System.Collections.ArrayList MembersWithK1s_NY()
        {
            // Only member ids are read from the NY attachment table, filtered to this club. The
            // query has no ORDER BY, so rows come back in whatever order the database chooses.
            IDbCommand cmd = club.DB.Cmd(
               "select tny2_member " +
                "  from " + club.DB.Prefix + "ICA_TAX12_NY_204_ATT1 " +
                "  where tny2_club =      @club"
                );
            // The filter uses club.ID, the same key Insert204_NY wrote into tny2_club.
            club.DB.Param(cmd, "@club", club.ID);
            // Load all the members in this club
            System.Collections.ArrayList list = club.loadAllMembers();
            // loop thru members in table tny2_member and get those in list of members !
            System.Collections.ArrayList retval = new System.Collections.ArrayList();
            // The reader is disposed at the end of the using block, including when a cast below
            // throws.
            using (IDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    // The cast expects the column to come back as a boxed int. A DBNull or another
                    // numeric type throws InvalidCastException here.
                    int mem_id = (int)dr["tny2_member"];
                    // Each row triggers a linear search over all loaded members, so the cost grows
                    // with rows times members. An id with no matching Member is dropped, and an id
                    // stored in two rows adds the same Member twice.
                    foreach (Member m in list)
                    {
                        if (m.ID == mem_id)
                        {
                            retval.Add(m);
                            // break stops at the first match, so each row adds at most one Member.
                            break;
                        }
                    }
                }
            }
            // Members are returned in attachment-row order, not in the order loadAllMembers
            // produced.
            return retval;
        }

        /// <summary>
        /// Deletes old data, creates new F3 and K1 tax forms
        /// </summary>
        public bool CalculateReportMA(String ClubName, String EIN, String Street, String City, String State, String Zip, Int32 Type,
            bool Audit, bool Amended, bool Final, bool Initial, bool NameChange, bool AddressChange, String MAInterest, String GovInterest, String NonMAInterest,
            System.Collections.Hashtable ssnmembers, System.Collections.Hashtable residents)
        {
            // These starting objects are replaced by the overload below, because a method with out
            // parameters must assign them before it returns.
            CF3MA f3 = new CF3MA();
            // The foreach below casts every element of K1arrays to CK1_MA, so any other element
            // type throws InvalidCastException at that point.
            System.Collections.ArrayList K1arrays = new System.Collections.ArrayList();

            // Perform the report calcs
            bool retval = CalculateReportMA(
                ClubName, EIN, Street, City, State, Zip, Type, 
                Audit, Amended, Final, Initial, NameChange, AddressChange, 
                MAInterest, GovInterest, NonMAInterest, ssnmembers, residents,
                out f3, out K1arrays);
            
            // Store them into the Database
            using (club.DB.BeginTran())
            {
                // Tidy up any old report data that shouldn't be there
                IDbCommand cmd2 = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX12_MA_K1 " +
                    "  where tma2_club =      @club"
                    );
                // K1 rows for the club are removed before the F3 rows. Both deletes are part of
                // this transaction, so they only take effect with the commit.
                club.DB.Param(cmd2, "@club", club.ID);
                cmd2.ExecuteNonQuery();

                // The F3 rows are matched on tma1_club, while the K1 delete above uses tma2_club.
                // Each table has its own club column prefix.
                cmd2 = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX12_MA_F3 " +
                    "  where tma1_club =      @club"
                    );
                club.DB.Param(cmd2, "@club", club.ID);
                // After both deletes, the club has no MA F3 or K1 rows left within this
                // transaction. The inserts below therefore never add to stale copies.
                cmd2.ExecuteNonQuery();

                // The new F3 is stored before the K1 rows. It goes in through the same club.DB,
                // inside the open transaction.
                InsertF3_MA(f3);

                // The calculation's data is written whether retval came back true or false; retval
                // is only handed back to the caller.
                foreach (CK1_MA k1 in K1arrays)
                {
                    // Each K1 produced by the calculation becomes one stored row, in list order.
                    InsertK1_MA(k1);
                }

                // CommitTran is the last step. An exception from any delete or insert above leaves
                // the block before this line is reached.
                club.DB.CommitTran();
            }
            // Returns the flag from the calculation, not a status of the database writes.
            return retval;
        }

    }
}
