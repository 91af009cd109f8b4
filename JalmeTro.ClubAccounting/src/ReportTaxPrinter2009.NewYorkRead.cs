/*
 * Loads a club's saved New York partnership tax data from two prefixed database tables: one header
 * table keyed by club, and one attachment table of per-partner rows. get204_NY copies the header
 * columns into a C204NY, then builds a C204record_NY for each attachment row and passes it to
 * addPartner. AlreadyGenerated_NY runs the same header query only to test whether a row exists.
 * Both methods depend on the inherited club object for its DB helper, table prefix and ID.
 */
using System;
using System.Data;

namespace JalmeTro.ClubAccounting
{
    #region ReportTaxPrinter2009

    public partial class ReportTaxPrinter2009 : Report
    {
        /// <summary>
        /// Runs two queries in sequence and reuses one command variable for both. The header query
        /// uses at most one row. The attachment query then reads every partner row. If no header
        /// row exists, the returned object keeps its default field values, but partners are still
        /// loaded. Each reader is disposed by its using block before the next command executes.
        /// </summary>
        public C204NY get204_NY()
        {
            // Only the table prefix is concatenated into the SQL text. The club ID is always
            // supplied through the @club parameter.
            IDbCommand q = club.DB.Cmd(
                  "select *" +
                  "   from " + club.DB.Prefix + "ICA_TAX09_NY_204" +
                  "  where tny1_club =      @club");
            club.DB.Param(q, "@club", club.ID);
            C204NY ret = new C204NY();
            using (IDataReader rs = q.ExecuteReader())
            {
                // Only the first matching row is copied. Any further rows for the same club are
                // never read.
                if (rs.Read())
                {
                    // Every cast here is a direct unbox or cast. A DBNull value or a column of
                    // another type throws InvalidCastException instead of leaving a default in the
                    // field.
                    ret.club_name = (string)rs["tny1_club_name"];
                    ret.club_address = (string)rs["tny1_club_address"];
                    ret.club_city = (string)rs["tny1_club_city"];
                    ret.club_state = (string)rs["tny1_club_state"];
                    ret.club_zip = (string)rs["tny1_club_zip"];
                    ret.club_ein = (string)rs["tny1_club_ein"];
                    ret.date_started = (string)rs["tny1_date_started"];
                    ret.reason = (string)rs["tny1_reason"];
                    ret.p1_scan_line = (string)rs["tny1_p1_scan_line"];
                    ret.p2_scan_line = (string)rs["tny1_p2_scan_line"];
                    ret.p3_scan_line = (string)rs["tny1_p3_scan_line"];
                    ret.p4_scan_line = (string)rs["tny1_p4_scan_line"];
                    ret.p5_scan_line = (string)rs["tny1_p5_scan_line"];
                    ret.p6_scan_line = (string)rs["tny1_p6_scan_line"];
                    ret.p7_scan_line = (string)rs["tny1_p7_scan_line"];
                    ret.p8_scan_line = (string)rs["tny1_p8_scan_line"];
                    ret.patt_scan_line = (string)rs["tny1_patt_scan_line"];
                    ret.c1_1 = (bool)rs["tny1_c1_1"];
                    ret.c1_2 = (bool)rs["tny1_c1_2"];
                    ret.c1_2 = (bool)rs["tny1_c1_2"];
                    ret.c1_3 = (bool)rs["tny1_c1_3"];
                    ret.c1_4 = (bool)rs["tny1_c1_4"];
                    ret.c1_5 = (bool)rs["tny1_c1_5"];
                    ret.c2_1 = (bool)rs["tny1_c2_1"];
                    ret.c2_2 = (bool)rs["tny1_c2_2"];
                    ret.c2_3 = (bool)rs["tny1_c2_3"];
                    ret.c2_4 = (bool)rs["tny1_c2_4"];
                    ret.c3_1 = (bool)rs["tny1_c3_1"];
                    ret.c3_2 = (bool)rs["tny1_c3_2"];
                    ret.c3_3 = (bool)rs["tny1_c3_3"];
                    ret.c3_4 = (bool)rs["tny1_c3_4"];
                    ret.lineB1 = (bool)rs["tny1_lineB1"];
                    ret.lineG1 = (bool)rs["tny1_lineG1"];
                    ret.lineG2 = (bool)rs["tny1_lineG2"];
                    ret.lineH = (bool)rs["tny1_lineH"];
                    ret.lineI = (bool)rs["tny1_lineI"];
                    ret.lineJ = (bool)rs["tny1_lineJ"];
                    ret.lineK = (bool)rs["tny1_lineK"];
                    ret.lineL = (bool)rs["tny1_lineL"];
                    ret.lineM = (bool)rs["tny1_lineM"];
                    ret.lineN = (bool)rs["tny1_lineN"];
                    ret.lineO = (bool)rs["tny1_lineO"];
                    ret.line117 = (bool)rs["tny1_line117"];
                    // Money columns come back boxed as decimal. They must be unboxed to decimal
                    // first, because unboxing a boxed decimal straight to double throws. The
                    // decimal is then converted to double.
                    ret.a3 = (double)(decimal)rs["tny1_a3"];
                    ret.s3 = (double)(decimal)rs["tny1_s3"];
                    ret.line91 = (double)(decimal)rs["tny1_line91"];
                    ret.line92 = (double)(decimal)rs["tny1_line92"];
                    ret.line94 = (double)(decimal)rs["tny1_line94"];
                    ret.line95 = (double)(decimal)rs["tny1_line95"];
                    ret.line97 = (double)(decimal)rs["tny1_line97"];
                    ret.line99 = (double)(decimal)rs["tny1_line99"];
                    ret.line102 = (double)(decimal)rs["tny1_line102"];
                    ret.line103 = (double)(decimal)rs["tny1_line103"];
                    ret.line104 = (double)(decimal)rs["tny1_line104"];
                    ret.line106 = (double)(decimal)rs["tny1_line106"];
                    ret.line106b_1 = (double)(decimal)rs["tny1_line106b_1"];
                    ret.line106b_2 = (double)(decimal)rs["tny1_line106b_2"];
                    // These two columns are unboxed as int, so they must hold 32-bit integers. A
                    // boxed long or decimal here would throw on unboxing.
                    ret.line106f_1 = (int)rs["tny1_line106f_1"];
                    ret.line106f_2 = (int)rs["tny1_line106f_2"];
                    ret.line107a = (double)(decimal)rs["tny1_line107a"];
                    ret.line107b = (string)rs["tny1_line107b"];
                    ret.line108 = (double)(decimal)rs["tny1_line108"];
                    ret.line109a = (double)(decimal)rs["tny1_line109a"];
                    ret.line109b = (string)rs["tny1_line109b"];
                    ret.line110 = (double)(decimal)rs["tny1_line110"];
                    ret.line107_num = (string)rs["tny1_line107_num"];
                    ret.line109_num = (string)rs["tny1_line109_num"];
                }
            }
            // The same command variable now points at the attachment query. The header reader is
            // already closed, so the connection is free for a new reader.
            q = club.DB.Cmd(
               "select *" +
               "   from " + club.DB.Prefix + "ICA_TAX09_NY_204_ATT1" +
               "  where tny2_club =      @club" +
               "  order by tny2_line ");
            // The same club ID filters the attachment rows, so the partners always belong to the
            // same club as the header row.
            club.DB.Param(q, "@club", club.ID);
            using (IDataReader rs = q.ExecuteReader())
            {
                while (rs.Read())
                {
                    // A fresh record is created on each pass, so every partner row gets its own
                    // object and no values carry over from the previous row.
                    C204record_NY rec = new C204record_NY();
                    rec.id = (int)rs["tny2_member"];
                    rec.name = (string)rs["tny2_name"];
                    rec.address1 = (string)rs["tny2_address1"];
                    rec.address2 = (string)rs["tny2_address2"];
                    rec.city = (string)rs["tny2_city"];
                    rec.state = (string)rs["tny2_state"];
                    rec.zip = (string)rs["tny2_zip"];
                    rec.ssn = (string)rs["tny2_ssn"];
                    rec.p1_scan_line = (string)rs["tny2_p1_scan_line"];
                    rec.p2_scan_line = (string)rs["tny2_p2_scan_line"];
                    rec.p3_scan_line = (string)rs["tny2_p3_scan_line"];
                    rec.p4_scan_line = (string)rs["tny2_p4_scan_line"];
                    // The percent column follows the same decimal-to-double path as the other
                    // numeric fields.
                    rec.percent = (double)(decimal)rs["tny2_percent"];
                    rec.nys_full = (bool)rs["tny2_nys_full"];
                    rec.nyc_full = (bool)rs["tny2_nyc_full"];
                    rec.yonkers_full = (bool)rs["tny2_yonkers_full"];
                    rec.nys_part = (bool)rs["tny2_nys_part"];
                    rec.nyc_part = (bool)rs["tny2_nyc_part"];
                    rec.yonkers_part = (bool)rs["tny2_yonkers_part"];
                    rec.nys_nonres = (bool)rs["tny2_nys_nonres"];
                    rec.yonkers_nonres = (bool)rs["tny2_yonkers_nonres"];
                    rec.final = (bool)rs["tny2_final"];
                    rec.amended = (bool)rs["tny2_amended"];
                    rec.lineA_investment = (bool)rs["tny2_lineA_investment"];
                    rec.lineD_general = (bool)rs["tny2_lineD_general"];
                    rec.lineD_limited = (bool)rs["tny2_lineD_limited"];
                    rec.lineE_individual = (bool)rs["tny2_lineE_individual"];
                    rec.lineG = (bool)rs["tny2_lineG"];
                    rec.d1_1 = (double)(decimal)rs["tny2_d1_1"];
                    rec.d1_2 = (double)(decimal)rs["tny2_d1_2"];
                    rec.d1_3 = (double)(decimal)rs["tny2_d1_3"];
                    rec.d2_1 = (double)(decimal)rs["tny2_d2_1"];
                    rec.d2_2 = (double)(decimal)rs["tny2_d2_2"];
                    rec.d2_3 = (double)(decimal)rs["tny2_d2_3"];
                    rec.line_5 = (double)(decimal)rs["tny2_line_5"];
                    rec.line_6 = (double)(decimal)rs["tny2_line_6"];
                    rec.line_8 = (double)(decimal)rs["tny2_line_8"];
                    rec.line_9 = (double)(decimal)rs["tny2_line_9"];
                    rec.line_11 = (double)(decimal)rs["tny2_line_11"];
                    rec.line_13 = (double)(decimal)rs["tny2_line_13"];
                    rec.line_16 = (double)(decimal)rs["tny2_line_16"];
                    rec.line_17 = (double)(decimal)rs["tny2_line_17"];
                    rec.line_18 = (double)(decimal)rs["tny2_line_18"];
                    rec.line_20a = (double)(decimal)rs["tny2_line_20a"];
                    rec.line_20b = (string)rs["tny2_line_20b"];
                    rec.line_21 = (double)(decimal)rs["tny2_line_21"];
                    rec.line_22a = (double)(decimal)rs["tny2_line_22a"];
                    rec.line_22b = (string)rs["tny2_line_22b"];
                    rec.line_23 = (double)(decimal)rs["tny2_line_23"];
                    rec.line_20_num = (string)rs["tny2_line_20_num"];
                    rec.line_22_num = (string)rs["tny2_line_22_num"];
                    // Records are added in the order the query returned them, which is tny2_line
                    // order.
                    ret.addPartner(rec);
                }
            }
            // The result is returned even when both queries matched nothing: a default header with
            // no partners added.
            return ret;
        }

        //
        // See if we've already set any data for this schedule
        //
        public Boolean AlreadyGenerated_NY()
        {
            // This uses the same table and filter as the header query in get204_NY. A true result
            // therefore means get204_NY will find a header row to copy.
            IDbCommand q = club.DB.Cmd(
                  "select *" +
                  "   from " + club.DB.Prefix + "ICA_TAX09_NY_204" +
                  "  where tny1_club =      @club");
            

            // The club ID is bound the same way as in get204_NY, so both methods look at the same
            // club's row.
            club.DB.Param(q, "@club", club.ID);
            using (IDataReader rs = q.ExecuteReader())
            {
                if (rs.Read())
                {
                    // Returning from inside the using block still disposes the reader before the
                    // method exits.
                    return true;
                }
            }
            // No header row for this club means nothing has been stored yet, even if attachment
            // rows exist, because only the header table is checked.
            return false;
        }
    }

    #endregion
}
