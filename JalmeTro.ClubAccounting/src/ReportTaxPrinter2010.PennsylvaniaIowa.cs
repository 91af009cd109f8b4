/*
 * Writes a club's Pennsylvania 1065 and K-1 figures into the tax tables, lists the members that
 * have a stored Pennsylvania K-1, and builds and stores the club's Iowa partnership return. Every
 * row written, read or deleted here is keyed by club.ID, so clubs sharing a database never see
 * each other's rows. The Iowa path has two overloads. The one with an out parameter only computes:
 * it turns club-wide distribution totals into return lines, and each member's unit share and
 * allocations into a partner record. The other overload calls it, then replaces the stored Iowa
 * rows with the new return and its partner records.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Data;

using System.Web;
using System.Web.Services;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2010: Report
    {
        #region vars
        /// <summary>
        /// Stores one Pennsylvania K-1 as a single row. Names, address, SSN parts, club identity
        /// and checkbox flags are copied from the CK1_PA object as they stand; nothing is computed
        /// or checked here.
        /// </summary>
        private void InsertK1_PA(CK1_PA k1)
        {
            int memId = k1.memId;
            // Only the table prefix is concatenated into the SQL; every value goes in through a
            // named parameter. Each column lines up by position with the value at the same place
            // in the values list, so adding a field means adding it to both lists and binding a
            // matching parameter below.
            IDbCommand cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX10_PA_K1 " +
                "(                                                " +
                "   tpa2_club         , 	                        " +
                "	tpa2_member       ,                         " +
                "   tpa2_first_name , 	                        " +
                "	tpa2_last_name ,                            " +
                "   tpa2_ssn1 ,                                 " +
                "   tpa2_ssn2 ,                                 " +
                "   tpa2_ssn3 ,                                 " +
                "   tpa2_address ,                              " +
                "   tpa2_city ,                                 " +
                "   tpa2_state ,                                " +
                "   tpa2_zip ,                                  " +
                "   tpa2_club_name ,                            " +
                "   tpa2_club_ein1 ,                            " +
                "   tpa2_club_ein2 ,                            " +
                "   tpa2_club_city ,                            " +
                "   tpa2_club_state ,                           " +
                "   tpa2_club_zip ,                             " +
                "   tpa2_club_account ,                         " +
                "   tpa2_res_code ,                             " +
                "   tpa2_d1 ,                                   " +
                "   tpa2_d2 ,                                   " +
                "   tpa2_d3 ,                                   " +
                "   tpa2_line2 ,                                " +
                "   tpa2_line3 ,                                " +
                "   tpa2_line4 ,                                " +
                "   tpa2_line8 ,                                " +
                "	tpa2_line10 ,                               " +
                "	tpa2_line16 ,                               " +
                "	tpa2_c_loss ,                               " +
                "	tpa2_c_final ,                              " +
                "	tpa2_c_amended ,                            " +
                "   tpa2_c_individual ,                         " +
                "   tpa2_c_general ,                            " +
                "   tpa2_c_limited ,                            " +
                "   tpa2_c_partnership ,                        " +
                "   tpa2_c_llc)                                 " +

                " values                                        " +
                "( " +
                "   @club         , 	                        " +
                "	@member       ,                         " +
                "   @first_name , 	                        " +
                "	@last_name ,                            " +
                "   @ssn1 ,                                 " +
                "   @ssn2 ,                                 " +
                "   @ssn3 ,                                 " +
                "   @address ,                              " +
                "   @city ,                                 " +
                "   @state ,                                " +
                "   @zip ,                                  " +
                "   @club_name ,                            " +
                "   @club_ein1 ,                            " +
                "   @club_ein2 ,                            " +
                "   @club_city ,                            " +
                "   @club_state ,                           " +
                "   @club_zip ,                             " +
                "   @club_account ,                         " +
                "   @res_code ,                             " +
                "   @d1 ,                                   " +
                "   @d2 ,                                   " +
                "   @d3 ,                                   " +
                "   @line2 ,                                " +
                "	@line3 ,                                " +
                "	@line4 ,                                " +
                "	@line8 ,                                " +
                "	@line10 ,                               " +
                "	@line16 ,                               " +
                "	@c_loss ,                               " +
                "	@c_final ,                              " +
                "	@c_amended ,                            " +
                "   @c_individual ,                         " +
                "   @c_general ,                            " +
                "   @c_limited ,                            " +
                "   @c_partnership ,                        " +
                "   @c_llc) "

            );
            // The club column comes from club.ID rather than from the K-1 object, so a K-1 is
            // always filed under the club this report was built for.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", memId);
            // Text fields are bound with a StringFormat(100) descriptor. The SSN goes in as three
            // separate parts and the club EIN as two, matching the split columns.
            club.DB.Param(cmd, "@first_name", new StringFormat(100), k1.first_name);
            club.DB.Param(cmd, "@last_name", new StringFormat(100), k1.last_name);
            club.DB.Param(cmd, "@ssn1", new StringFormat(100), k1.ssn1);
            club.DB.Param(cmd, "@ssn2", new StringFormat(100), k1.ssn2);
            club.DB.Param(cmd, "@ssn3", new StringFormat(100), k1.ssn3);
            club.DB.Param(cmd, "@address", new StringFormat(100), k1.address);
            club.DB.Param(cmd, "@city", new StringFormat(100), k1.city);
            club.DB.Param(cmd, "@state", new StringFormat(100), k1.state);
            club.DB.Param(cmd, "@zip", new StringFormat(100), k1.zip);
            club.DB.Param(cmd, "@club_name", new StringFormat(100), k1.club_name);
            club.DB.Param(cmd, "@club_ein1", new StringFormat(100), k1.club_ein1);
            club.DB.Param(cmd, "@club_ein2", new StringFormat(100), k1.club_ein2);
            club.DB.Param(cmd, "@club_city", new StringFormat(100), k1.club_city);
            club.DB.Param(cmd, "@club_state", new StringFormat(100), k1.club_state);
            club.DB.Param(cmd, "@club_zip", new StringFormat(100), k1.club_zip);
            club.DB.Param(cmd, "@club_account", new StringFormat(100), k1.club_account);
            club.DB.Param(cmd, "@res_code", new StringFormat(100), k1.res_code);
            club.DB.Param(cmd, "@d1", new StringFormat(100), k1.d1);
            club.DB.Param(cmd, "@d2", new StringFormat(100), k1.d2);
            club.DB.Param(cmd, "@d3", new StringFormat(100), k1.d3);
            // Amounts are doubles on the K-1 object and are cast to decimal for the 19,6 column
            // format. A C# double-to-decimal cast throws OverflowException for NaN, infinity or
            // magnitudes beyond decimal's range, so such a value aborts the insert.
            club.DB.Param(cmd, "@line2", new DecimalFormat(19, 6), (decimal)k1.line2);
            club.DB.Param(cmd, "@line3", new DecimalFormat(19, 6), (decimal)k1.line3);
            club.DB.Param(cmd, "@line4", new DecimalFormat(19, 6), (decimal)k1.line4);
            club.DB.Param(cmd, "@line8", new DecimalFormat(19, 6), (decimal)k1.line8);
            club.DB.Param(cmd, "@line10", new DecimalFormat(19, 6), (decimal)k1.line10);
            club.DB.Param(cmd, "@line16", new DecimalFormat(19, 6), (decimal)k1.line16);
            // Checkbox flags are bound directly with no format descriptor, unlike the text and
            // amount fields above.
            club.DB.Param(cmd, "@c_loss", k1.c_loss);
            club.DB.Param(cmd, "@c_final", k1.c_final);
            club.DB.Param(cmd, "@c_amended", k1.c_amended);
            club.DB.Param(cmd, "@c_individual", k1.c_individual);
            club.DB.Param(cmd, "@c_general", k1.c_general);
            club.DB.Param(cmd, "@c_limited", k1.c_limited);
            club.DB.Param(cmd, "@c_partnership", k1.c_partnership);
            club.DB.Param(cmd, "@c_llc", k1.c_llc);
            // Runs the insert immediately on the club's connection. Nothing is returned, and any
            // database error propagates to the caller.
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Stores the club-level Pennsylvania 1065 as one row and returns the identity value the
        /// database assigned to it. If the identity query returns no row, the result is 0.
        /// </summary>
        private int Insert1065_PA(C1065PA i1065)
        {
            int ident = 0;
            // Columns are grouped by form section: header, main lines, checkboxes, then the pa_,
            // pb_, pd1_ to pd4_ and pm1_ blocks. Each group must stay in the same order in the
            // values list.
            IDbCommand cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX10_PA_1065                   " +
                "(                                                                     " +
                "      tpa1_club,                                                      " +
                "      tpa1_club_ein1,                                                 " +
                "      tpa1_club_ein2,                                                 " +
                "      tpa1_club_name,                                                 " +      
                "      tpa1_pa_account,                                                " +
                "      tpa1_naic_code,                                                 " +
                "      tpa1_club_address,                                              " +
                "      tpa1_club_city,                                                 " +
                "      tpa1_club_state,                                                " +
                "      tpa1_club_zip,                                                  " +
                "      tpa1_start_date,                                                " +
                "      tpa1_line3,                                                     " +
                "      tpa1_line4,                                                     " +
                "      tpa1_line5b,                                                    " +
                "      tpa1_line9,                                                     " +
                "      tpa1_line10,                                                    " +
                "      tpa1_line11,                                                    " +
                "      tpa1_line12,                                                    " +
                "      tpa1_line15,                                                    " +


                "      tpa1_c_p65,                                                     " +
                "      tpa1_c_cash,                                                    " +
                "      tpa1_c_initial,                                                 " +
                "      tpa1_c_final,                                                   " +
                "      tpa1_c_addresschange,                                           " +
                "      tpa1_c_amended,                                                 " +

                "      tpa1_c2,                                                        " +
                "      tpa1_c3,                                                        " +
                "      tpa1_c4,                                                        " +
                "      tpa1_c5,                                                        " +
                "      tpa1_c6,                                                        " +
                "      tpa1_c7,                                                        " +
                "      tpa1_c8,                                                        " +
                "      tpa1_c9,                                                        " +
                "      tpa1_c10,                                                       " +
                "      tpa1_c11,                                                       " +

                "      tpa1_pa_line1,                                                  " +
                "      tpa1_pa_line3,                                                  " +
                "      tpa1_pa_line4,                                                  " +
                "      tpa1_pa_line6,                                                  " +
                "      tpa1_pa_line7,                                                  " +
                "      tpa1_pa_line8,                                                  " +
                "      tpa1_pa_us_interest_message,                                    " +
                "      tpa1_pa_pa_interest_message,                                    " +

                "      tpa1_pb_line1 ,                                                 " +
                "      tpa1_pb_line3 ,                                                 " +
                "      tpa1_pb_line4 ,                                                 " +
                "      tpa1_pb_line6 ,                                                 " +
                "      tpa1_pb_line7 ,                                                 " +
                "      tpa1_pb_line8 ,                                                 " +
                "      tpa1_pb_line9 ,                                                 " +
                "      tpa1_pb_us_dividend_message,                                    " +
                "      tpa1_pb_pa_dividend_message,                                    " +

                "      tpa1_pd1_line3 ,                                                " +
                "      tpa1_pd1_line4 ,                                                " +
                "      tpa1_pd1_line7 ,                                                " +
                "      tpa1_pd1_line8 ,                                                " +
                "	   tpa1_pd1_line10,                                                " +
                "	   tpa1_pd1_line12,                                                " +
                "	   tpa1_pd1_line14,                                                " +
                "	   tpa1_pd1_line16,                                                " +
                "      tpa1_pd1_line17,                                                " +
                "      tpa1_pd1_line18,                                                " +

                "      tpa1_pd2_c_blank,                                               " +
                "      tpa1_pd3_c_blank,                                               " +
                "      tpa1_pd4_c_blank,                                               " +

                "	   tpa1_pm1_line4a,                                                " +
                "      tpa1_pm1_line4c,                                                " +
                "      tpa1_pm1_line5a,                                                " +
                "      tpa1_pm1_line5d,                                                " +
                "      tpa1_pm1_line7a,                                                " +
                "      tpa1_pm1_line7e,                                                " +
                "      tpa1_pm1_line8a,                                                " +
                "      tpa1_pm1_line8d,                                                " +
                "      tpa1_pm1_line8e,                                                " +
                "      tpa1_pm1_line11a,                                               " +
                "      tpa1_pm1_line11c,                                               " +
                "      tpa1_pm1_line12a,                                               " +
                "      tpa1_pm1_line12c,                                               " +
                "      tpa1_pm1_line12d,                                               " +
                "      tpa1_pm1_line12e) " +
                
                " values " +
                "(    " +
                "      @club              ,                                                 " +
                "      @club_ein1,                                                     " +
                "      @club_ein2,                                                     " +
                "      @club_name,                                                     " +
                "      @pa_account,                                                    " +
                "      @naic_code,                                                     " +
                "      @club_address,                                                  " +
                "      @club_city,                                                     " +
                "      @club_state,                                                    " +
                "      @club_zip,                                                      " +
                "      @start_date,                                                    " +
                "      @line3,                                                         " +
                "      @line4,                                                         " +
                "      @line5b,                                                        " +
                "      @line9,                                                         " +
                "      @line10,                                                        " +
                "      @line11,                                                        " +
                "      @line12,                                                        " +
                "      @line15,                                                        " +


                "      @c_p65,                                                         " +
                "      @c_cash,                                                        " +
                "      @c_initial,                                                     " +
                "      @c_final,                                                       " +
                "      @c_addresschange,                                               " +
                "      @c_amended,                                                     " +

                "      @c2,                                                            " +
                "      @c3,                                                            " +
                "      @c4,                                                            " +
                "      @c5,                                                            " +
                "      @c6,                                                            " +
                "      @c7,                                                            " +
                "      @c8,                                                            " +
                "      @c9,                                                            " +
                "      @c10,                                                           " +
                "      @c11,                                                           " +

                "      @pa_line1,                                                      " +
                "      @pa_line3,                                                      " +
                "      @pa_line4,                                                      " +
                "      @pa_line6,                                                      " +
                "      @pa_line7,                                                      " +
                "      @pa_line8,                                                      " +
                "      @pa_us_interest_message,                                        " +
                "      @pa_pa_interest_message,                                        " +

                "      @pb_line1 ,                                                     " +
                "      @pb_line3 ,                                                     " +
                "      @pb_line4 ,                                                     " +
                "      @pb_line6 ,                                                     " +
                "      @pb_line7 ,                                                     " +
                "      @pb_line8 ,                                                     " +
                "      @pb_line9 ,                                                     " +
                "      @pb_us_dividend_message,                                        " +
                "      @pb_pa_dividend_message,                                        " +

                "      @pd1_line3 ,                                                    " +
                "      @pd1_line4 ,                                                    " +
                "      @pd1_line7 ,                                                    " +
                "      @pd1_line8 ,                                                    " +
                "	   @pd1_line10,                                                    " +
                "	   @pd1_line12,                                                    " +
                "	   @pd1_line14,                                                    " +
                "	   @pd1_line16,                                                    " +
                "      @pd1_line17,                                                    " +
                "      @pd1_line18,                                                    " +

                "      @pd2_c_blank,                                                   " +
                "      @pd3_c_blank,                                                   " +
                "      @pd4_c_blank,                                                   " +

                "	   @pm1_line4a,                                                    " +
                "      @pm1_line4c,                                                    " +
                "      @pm1_line5a,                                                    " +
                "      @pm1_line5d,                                                    " +
                "      @pm1_line7a,                                                    " +
                "      @pm1_line7e,                                                    " +
                "      @pm1_line8a,                                                    " +
                "      @pm1_line8d,                                                    " +
                "      @pm1_line8e,                                                    " +
                "      @pm1_line11a,                                                   " +
                "      @pm1_line11c,                                                   " +
                "      @pm1_line12a,                                                   " +
                "      @pm1_line12c,                                                   " +
                "      @pm1_line12d,                                                   " +
                "      @pm1_line12e)"
                );
           

            // As with K-1 rows, the club column is taken from club.ID, not from the C1065PA
            // object.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@club_ein1", new StringFormat(100), i1065.club_ein1);
            club.DB.Param(cmd, "@club_ein2", new StringFormat(100), i1065.club_ein2);
            club.DB.Param(cmd, "@club_name", new StringFormat(100), i1065.club_name);
            club.DB.Param(cmd, "@pa_account", new StringFormat(100), i1065.pa_account);
            club.DB.Param(cmd, "@naic_code", new StringFormat(100), i1065.naic_code);
            club.DB.Param(cmd, "@club_address", new StringFormat(100), i1065.club_address);
            club.DB.Param(cmd, "@club_city", new StringFormat(100), i1065.club_city);
            club.DB.Param(cmd, "@club_state", new StringFormat(100), i1065.club_state);
            club.DB.Param(cmd, "@club_zip", new StringFormat(100), i1065.club_zip);
            club.DB.Param(cmd, "@start_date", new StringFormat(100), i1065.start_date);
            // Each main-form amount is cast from double to decimal before binding, so a non-finite
            // or out-of-range double throws here, before the insert runs.
            club.DB.Param(cmd, "@line3", new DecimalFormat(19, 6), (decimal)i1065.line3);
            club.DB.Param(cmd, "@line4", new DecimalFormat(19, 6), (decimal)i1065.line4);
            club.DB.Param(cmd, "@line5b", new DecimalFormat(19, 6), (decimal)i1065.line5b);
            club.DB.Param(cmd, "@line9", new DecimalFormat(19, 6), (decimal)i1065.line9);
            club.DB.Param(cmd, "@line10", new DecimalFormat(19, 6), (decimal)i1065.line10);
            club.DB.Param(cmd, "@line11", new DecimalFormat(19, 6), (decimal)i1065.line11);
            club.DB.Param(cmd, "@line12", new DecimalFormat(19, 6), (decimal)i1065.line12);
            club.DB.Param(cmd, "@line15", new DecimalFormat(19, 6), (decimal)i1065.line15);


            // These form checkboxes and the c2 to c11 flags are passed through unchanged, without
            // a format descriptor.
            club.DB.Param(cmd, "@c_p65", i1065.c_p65);
            club.DB.Param(cmd, "@c_cash", i1065.c_cash);
            club.DB.Param(cmd, "@c_initial", i1065.c_initial);
            club.DB.Param(cmd, "@c_final", i1065.c_final);
            club.DB.Param(cmd, "@c_addresschange", i1065.c_addresschange);
            club.DB.Param(cmd, "@c_amended", i1065.c_amended);

            club.DB.Param(cmd, "@c2", i1065.c2);
            club.DB.Param(cmd, "@c3", i1065.c3);
            club.DB.Param(cmd, "@c4", i1065.c4);
            club.DB.Param(cmd, "@c5", i1065.c5);
            club.DB.Param(cmd, "@c6", i1065.c6);
            club.DB.Param(cmd, "@c7", i1065.c7);
            club.DB.Param(cmd, "@c8", i1065.c8);
            club.DB.Param(cmd, "@c9", i1065.c9);
            club.DB.Param(cmd, "@c10", i1065.c10);
            club.DB.Param(cmd, "@c11", i1065.c11);

            // The pa_ block pairs numeric lines with two free-text message fields, so amounts and
            // strings are bound with different formats inside the same block.
            club.DB.Param(cmd, "@pa_line1", new DecimalFormat(19, 6), (decimal)i1065.pa_line1);
            club.DB.Param(cmd, "@pa_line3", new DecimalFormat(19, 6), (decimal)i1065.pa_line3);
            club.DB.Param(cmd, "@pa_line4", new DecimalFormat(19, 6), (decimal)i1065.pa_line4);
            club.DB.Param(cmd, "@pa_line6", new DecimalFormat(19, 6), (decimal)i1065.pa_line6);
            club.DB.Param(cmd, "@pa_line7", new DecimalFormat(19, 6), (decimal)i1065.pa_line7);
            club.DB.Param(cmd, "@pa_line8", new DecimalFormat(19, 6), (decimal)i1065.pa_line8);
            // Message fields get the same 100-length string format as the header text fields.
            club.DB.Param(cmd, "@pa_us_interest_message", new StringFormat(100), i1065.pa_us_interest_message);
            club.DB.Param(cmd, "@pa_pa_interest_message", new StringFormat(100), i1065.pa_pa_interest_message);

            club.DB.Param(cmd, "@pb_line1 ", new DecimalFormat(19, 6), (decimal)i1065.pb_line1);
            club.DB.Param(cmd, "@pb_line3 ", new DecimalFormat(19, 6), (decimal)i1065.pb_line3);
            club.DB.Param(cmd, "@pb_line4 ", new DecimalFormat(19, 6), (decimal)i1065.pb_line4);
            club.DB.Param(cmd, "@pb_line6 ", new DecimalFormat(19, 6), (decimal)i1065.pb_line6);
            club.DB.Param(cmd, "@pb_line7 ", new DecimalFormat(19, 6), (decimal)i1065.pb_line7);
            club.DB.Param(cmd, "@pb_line8 ", new DecimalFormat(19, 6), (decimal)i1065.pb_line8);
            club.DB.Param(cmd, "@pb_line9 ", new DecimalFormat(19, 6), (decimal)i1065.pb_line9);
            club.DB.Param(cmd, "@pb_us_dividend_message", new StringFormat(100), i1065.pb_us_dividend_message);
            club.DB.Param(cmd, "@pb_pa_dividend_message", new StringFormat(100), i1065.pb_pa_dividend_message);

            club.DB.Param(cmd, "@pd1_line3 ", new DecimalFormat(19, 6), (decimal)i1065.pd1_line3);
            club.DB.Param(cmd, "@pd1_line4 ", new DecimalFormat(19, 6), (decimal)i1065.pd1_line4);
            club.DB.Param(cmd, "@pd1_line7 ", new DecimalFormat(19, 6), (decimal)i1065.pd1_line7);
            club.DB.Param(cmd, "@pd1_line8 ", new DecimalFormat(19, 6), (decimal)i1065.pd1_line8);
            club.DB.Param(cmd, "@pd1_line10", new DecimalFormat(19, 6), (decimal)i1065.pd1_line10);
            club.DB.Param(cmd, "@pd1_line12", new DecimalFormat(19, 6), (decimal)i1065.pd1_line12);
            club.DB.Param(cmd, "@pd1_line14", new DecimalFormat(19, 6), (decimal)i1065.pd1_line14);
            club.DB.Param(cmd, "@pd1_line16", new DecimalFormat(19, 6), (decimal)i1065.pd1_line16);
            club.DB.Param(cmd, "@pd1_line17", new DecimalFormat(19, 6), (decimal)i1065.pd1_line17);
            club.DB.Param(cmd, "@pd1_line18", new DecimalFormat(19, 6), (decimal)i1065.pd1_line18);

            // The three pd*_c_blank values are flags, bound without a format like the other
            // checkboxes.
            club.DB.Param(cmd, "@pd2_c_blank", i1065.pd2_c_blank);
            club.DB.Param(cmd, "@pd3_c_blank", i1065.pd3_c_blank);
            club.DB.Param(cmd, "@pd4_c_blank", i1065.pd4_c_blank);

            // The pm1_ amounts close the column list. Their order here need not match the SQL
            // text, because binding is by name, but every name must appear in the statement.
            club.DB.Param(cmd, "@pm1_line4a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line4a);
            club.DB.Param(cmd, "@pm1_line4c", new DecimalFormat(19, 6), (decimal)i1065.pm1_line4c);
            club.DB.Param(cmd, "@pm1_line5a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line5a);
            club.DB.Param(cmd, "@pm1_line5d", new DecimalFormat(19, 6), (decimal)i1065.pm1_line5d);
            club.DB.Param(cmd, "@pm1_line7a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line7a);
            club.DB.Param(cmd, "@pm1_line7e", new DecimalFormat(19, 6), (decimal)i1065.pm1_line7e);
            club.DB.Param(cmd, "@pm1_line8a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line8a);
            club.DB.Param(cmd, "@pm1_line8d", new DecimalFormat(19, 6), (decimal)i1065.pm1_line8d);
            club.DB.Param(cmd, "@pm1_line8e", new DecimalFormat(19, 6), (decimal)i1065.pm1_line8e);
            club.DB.Param(cmd, "@pm1_line11a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line11a);
            club.DB.Param(cmd, "@pm1_line11c", new DecimalFormat(19, 6), (decimal)i1065.pm1_line11c);
            club.DB.Param(cmd, "@pm1_line12a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line12a);
            club.DB.Param(cmd, "@pm1_line12c", new DecimalFormat(19, 6), (decimal)i1065.pm1_line12c);
            club.DB.Param(cmd, "@pm1_line12d", new DecimalFormat(19, 6), (decimal)i1065.pm1_line12d);
            club.DB.Param(cmd, "@pm1_line12e", new DecimalFormat(19, 6), (decimal)i1065.pm1_line12e);
            

            // The insert has to finish before the identity query, so that @@IDENTITY reflects this
            // row on the same connection.
            cmd.ExecuteNonQuery();
            // The identity query runs as a separate command on club.DB. The reader is disposed by
            // the using block whether or not a row is read.
            using (IDataReader rdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (rdr.Read())
                {
                    // In SQL Server, @@IDENTITY comes back as a numeric value rather than an int,
                    // so it is converted through its string form before parsing.
                    ident = int.Parse(rdr[0].ToString());
                }
            }
            // Callers get 0 when no identity row was read, which never matches a real identity
            // value of 1 or more.
            return ident;
        }

        /// <summary>
        /// Returns the Member objects, loaded for the club, that have a Pennsylvania K-1 row stored
        /// for this club. The result follows the row order of the query, and K-1 rows whose member
        /// ID matches no loaded member are skipped.
        /// </summary>
        public ArrayList MembersWithK1s_PA()
        {
            // Only the member ID column is needed; the matching Member objects come from the
            // in-memory list loaded below.
            IDbCommand cmd = club.DB.Cmd(
                "select tpa2_member " +
                "  from " + club.DB.Prefix + "ICA_TAX10_PA_K1 " +
                "  where tpa2_club =      @club");
            // The club filter keeps K-1 rows of other clubs in the same table out of the result.
            club.DB.Param(cmd, "@club", club.ID);

            // Load all members into membersArray
            ArrayList membersArray = club.loadAllMembers();
            // Initialize the return value
            ArrayList retVal = new ArrayList();

            using (IDataReader rdr = cmd.ExecuteReader())
            {
                while (rdr.Read())
                {
                    // The unboxing cast needs the column to come back as a boxed int; a different
                    // numeric type would throw InvalidCastException.
                    int memId = (int)rdr["tpa2_member"];
                    // Each K-1 row triggers a linear scan of all members. The break adds at most
                    // one Member per row, but two K-1 rows for the same member would add that
                    // member twice.
                    foreach (Member memb in membersArray)
                        if (memb.ID == memId)
                        {
                            retVal.Add(memb);
                            break;
                        }
                }
            }
            // The result is empty, not null, when the club has no Pennsylvania K-1 rows or none of
            // them match a loaded member.
            return retVal;
        }

        #endregion
        
        #region Iowa

        /// <summary>
        /// Rebuilds this club's Iowa return and K-1s, and then deletes the stored ones and stores
        /// the new set. The deletes run inside the transaction. If the calculation or an insert
        /// fails, the club keeps its stored Iowa return.
        /// </summary>
        public void CalculateReportIA(string ClubName, string EIN, string Street, string City, string State, string Zip,
            DateTime FoundingDate,
            int C1, string InterestIowa, string InterestFederal, string Income3yAgo, string Income2yAgo, string Income1yAgo,
            Hashtable ssnmembers, Hashtable residents, 
            bool Amended, bool AddressChange, bool IncomeWithinIowa, bool RentWithinIowa, bool OtherActivity,
            string ContactPerson, string ContactPersonPhone)
        {
            C1065IA i1065 = new C1065IA();

            // The whole return is computed before the transaction below opens, so a failure in the
            // calculation throws before any delete statement has been issued.
            CalculateReportIA(ClubName, EIN, Street, City, State, Zip, FoundingDate,
            C1, InterestIowa, InterestFederal, Income3yAgo, Income2yAgo, Income1yAgo,
            ssnmembers, residents,
            Amended, AddressChange, IncomeWithinIowa, RentWithinIowa, OtherActivity,
            ContactPerson, ContactPersonPhone,
            out i1065);

            // CommitTran is reached only after both deletes, the 1065 insert and every partner K-1
            // insert have succeeded. An exception leaves the using block without that call.
            using (IDisposable tran = club.DB.BeginTran())
            {
                // K-1 rows are deleted before the 1065 row. Both deletes are restricted to this
                // club's ID, so other clubs' Iowa rows are left alone.
                IDbCommand cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX10_IA_K1               " +
                    "  where tia2_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();
                // The command variable is reused for the second delete. A new command and
                // parameter are built rather than rebinding the first one.
                cmd = club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX10_IA_1065              " +
                    "  where tia1_club =      @club");
                club.DB.Param(cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // insert 1065 into database
                Insert1065_IA(i1065);

                // insert K1 for each partner
                for(int i = 0; i < i1065.getNumOfPartners(); i++)
                    InsertK1_IA(i1065.getPartner(i));

                // The explicit commit is the step that keeps the deletes and inserts. Disposing
                // the transaction object at the end of the using block comes after it.
                club.DB.CommitTran();
            }
        }

        /// <summary>
        /// Builds a complete Iowa return in memory from the club's distribution totals, the
        /// caller's form answers and each member's unit share. Nothing is written to the database.
        /// The caller receives the result through i1065 and decides whether to store it.
        /// </summary>
        public void CalculateReportIA(string ClubName, string EIN, string Street, string City, string State, string Zip,
           DateTime FoundingDate, 
           int C1, string InterestIowa, string InterestFederal, string Income3yAgo, string Income2yAgo, string Income1yAgo,
           Hashtable ssnmembers, Hashtable residents, 
           bool Amended, bool AddressChange, bool IncomeWithinIowa, bool RentWithinIowa, bool OtherActivity,
           string ContactPerson, string ContactPersonPhone,
           out C1065IA i1065)
         {
            // declare basic starting report - same elements for all states
            C1065 i1065main = new C1065();
            CSchedD iSchedD = new CSchedD();
            Load(i1065main, iSchedD);

            // create new report
            i1065 = new C1065IA();

            // C1 picks the entity type: 1 is partnership, 2 is LLC, 3 is LLP. Any other value
            // leaves all three flags false.
            i1065.partnership = (C1 == 1);
            i1065.llc = (C1 == 2);
            i1065.llp = (C1 == 3);
            i1065.amended = Amended;
            i1065.address_change = AddressChange;
            i1065.contact_person = ContactPerson;
            i1065.contact_person_phone = ContactPersonPhone;
            i1065.income_within_iowa = IncomeWithinIowa;
            i1065.rent_within_iowa = RentWithinIowa;
            i1065.other_activity = OtherActivity;

            // This counts every entry in Members. After the loop it equals residents plus
            // non_residents, since each member falls into exactly one of the two.
            i1065.num_of_partners = Members.Keys.Count;
            // ToShortDateString formats with the current culture, so the stored start date text
            // depends on the server's culture settings.
            i1065.date_started = FoundingDate.ToShortDateString();

            // These are club-wide totals by distribution type. Dividends combine ordinary and
            // money-market dividend distributions into one figure.
            double iowaInterest = GetDistributionTotal(TAccount.DIST_INTEREST);
            double iowaDividends = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double iowaShortCapitalGains = GetDistributionTotal(TAccount.DIST_US_STCG);
            double iowaLongCapitalGains = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double iowa5yCapitalGains = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double iowaIncome = GetDistributionTotal(TAccount.DIST_INCOME);

            // line1 is the sum of interest, dividends, short-term, long-term and five-year capital
            // gains, and ordinary income. For example, 100 + 250 + 0 + 400 + 0 + 50 gives 800.
            i1065.line1 = iowaInterest + iowaDividends +
                iowaShortCapitalGains + iowaLongCapitalGains + iowa5yCapitalGains +
                iowaIncome;
            // NumberStyles.Number with a null provider parses in the current culture and accepts
            // thousands separators, so "1,200.50" becomes 1200.5. On a blank or unparsable string,
            // TryParse sets the out field to 0, and the ignored return value means no error is
            // raised.
            double.TryParse(InterestIowa, NumberStyles.Number, null, out i1065.line2);
            // Iowa interest is carried to line4 unchanged, and federal interest to line7 likewise,
            // so line8 below is simply their difference.
            i1065.line4 = i1065.line2;
            double.TryParse(InterestFederal, NumberStyles.Number, null, out i1065.line5);
            i1065.line7 = i1065.line5;
            // line8 is Iowa interest minus federal interest. With 1200.50 and 300, it is 900.50.
            // It goes negative when the federal figure is larger.
            i1065.line8 = i1065.line4 - i1065.line7;
            // line9 adds that interest adjustment to the club-wide total. With line1 = 800 and
            // line8 = 900.50, line9 = 1700.50. These two lines are what each partner's share is
            // taken from.
            i1065.line9 = i1065.line1 + i1065.line8;

            // The three prior-year income figures are only parsed and stored. A blank entry
            // becomes 0, the same as for the interest inputs.
            double.TryParse(Income3yAgo, NumberStyles.Number, null, out i1065.income_3y_ago);
            double.TryParse(Income2yAgo, NumberStyles.Number, null, out i1065.income_2y_ago);
            double.TryParse(Income1yAgo, NumberStyles.Number, null, out i1065.income_1y_ago);

            // Iowa
            foreach (int memId in Members.Keys)
            {
                // Members maps member ID to DistMember, and each entry becomes exactly one partner
                // record on the return.
                DistMember member = (DistMember)Members[memId];

                // A caller-supplied SSN only fills a member whose stored SSN is the empty string.
                // The assignment changes the DistMember held in Members, so the SSN stays set on
                // that object after this call.
                if(member.SSN == "" && ssnmembers.ContainsKey(memId))
                    member.SSN = (string)ssnmembers[memId];

                // Totals below 0.003 units, negative totals included, count as zero, so every
                // member's share becomes 0 instead of dividing by a near-zero total. The value is
                // the same on every pass through the loop.
                double dEnd2 = totalEndUnitsPlusAnnounced < 0.003 ? 0 : totalEndUnitsPlusAnnounced;

                // The share is a percentage of ending units plus announced units. A member with 25
                // of 100 total units gets 25. When the total was forced to 0, every member gets 0.
                double unitfracEnd2 = dEnd2 != 0 ? 100 * member.EndUnitsPlusAnnounced / dEnd2 : 0;

                // Per-member allocations use the same distribution types as the club totals above.
                // Dividends are again the sum of ordinary and money-market dividends.
                double alluncomeInterest = GetMemberAllocation(memId, TAccount.DIST_INTEREST);
                double alluncomeDividends = GetMemberAllocation(memId, TAccount.DIST_DIVIDEND) + GetMemberAllocation(memId, TAccount.DIST_MMDIVIDEND);
                double allIowaShortCapitalGains = GetMemberAllocation(memId, TAccount.DIST_US_STCG);
                double allIowaLongCapitalGains = GetMemberAllocation(memId, TAccount.DIST_US_LTCG);
                double allIowaIncome = GetMemberAllocation(memId, TAccount.DIST_INCOME);
                // Charity and expense allocations have their sign flipped, so an allocation of -40
                // becomes 40. These two are combined into line13 below.
                double allIowaCharity = -GetMemberAllocation(memId, TAccount.DIST_CHARITY);
                double allIowaExpense = -GetMemberAllocation(memId, TAccount.DIST_EXPENSE);

                C1065record_IA p1065 = new C1065record_IA();
                // Parts are joined with single spaces without trimming, so an empty Street2 leaves
                // a trailing space in the address.
                p1065.name = member.FirstName + " " + member.LastName;
                p1065.address = member.Street1 + " " + member.Street2;
                p1065.address2 = member.City + " " + member.State + " " + member.Zip;
                // Residency is decided only by whether the member ID is a key in residents; the
                // stored values are never read. The count at the end of the loop uses the same
                // test.
                p1065.resident = residents.ContainsKey(memId);
                p1065.ssn = member.SSN;

                // The percentage is turned back into a fraction, so 25 becomes 0.25. This fraction
                // scales the club-wide lines into the partner's columns.
                p1065.percent = unitfracEnd2 / 100;
                // col5 is the partner's share of the interest adjustment, and col6 the share of
                // line9. With line8 = 900.50, line9 = 1700.50 and 0.25, that is 225.125 and
                // 425.125, with no rounding.
                p1065.col5 = i1065.line8 * p1065.percent;
                p1065.col6 = i1065.line9 * p1065.percent;
                // col7 repeats col6 for Iowa residents and is 0 for nonresidents. Its club total
                // therefore covers resident partners only.
                p1065.col7 = p1065.resident ? p1065.col6 : 0;
                
                p1065.memId = memId;

                // The club column totals are running sums of the unrounded partner values, built
                // up in the order Members enumerates its keys.
                i1065.col5_sum += p1065.col5;
                i1065.col6_sum += p1065.col6;
                i1065.col7_sum += p1065.col7;


                p1065.line5 = alluncomeInterest;
                p1065.line6 = alluncomeDividends;
                p1065.line8 = allIowaShortCapitalGains;
                p1065.line9 = allIowaLongCapitalGains;
                p1065.line11 = allIowaIncome;
                // line13 is the sign-flipped charity plus sign-flipped expense. Allocations of -40
                // and -10 give 50.
                p1065.line13 = allIowaCharity + allIowaExpense;
                p1065.line17 = p1065.col5;
                p1065.line18 = 0;
                p1065.line19 = 0;
                // The public overload later inserts partners by index from 0 up to
                // getNumOfPartners, so the stored K-1 rows follow the order partners are added
                // here.
                i1065.addPartner(p1065);

                // This uses the same residents test as the resident flag, keeping the resident and
                // nonresident counts consistent with the partner records.
                if(residents.ContainsKey(memId))
                    i1065.residents++;
                else
                    i1065.non_residents++;

            }
            // The club header fields come straight from the caller's arguments and are set after
            // the loop, since no partner calculation reads them.
            i1065.club_name = ClubName;
            i1065.club_address = Street;
            i1065.club_city = City;
            i1065.club_state = State;
            i1065.club_zip = Zip;
            i1065.club_ein = EIN;
        }

        #endregion
    }

}
