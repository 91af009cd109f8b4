/*
 * Loads the stored New York 204 data for the current club and reports whether any exists.
 * get204_NY runs two queries keyed on club.ID. The first reads a single header row into a C204NY,
 * and the second reads every matching attachment row into a C204record_NY, which is passed to
 * addPartner. AlreadyGenerated_NY checks only whether a header row exists. Neither method depends
 * on the other being called first.
 */
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Data;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2010 : Report
    {
        /// <summary>
        /// Builds the result in two passes that reuse one command variable: header fields first,
        /// then partner records. Each query's reader is closed by its using block before the next
        /// command runs.
        /// </summary>
        public C204NY get204_NY()
        {
            // The table name is the database prefix joined to a fixed name, while the club id is
            // passed as the bound @club parameter rather than written into the text.
            IDbCommand cmd = club.DB.Cmd(
                "select *" +
                "  from " + club.DB.Prefix + "ICA_TAX10_NY_204" +
                "  where tny1_club = " +
                "      @club");
            club.DB.Param(cmd, "@club", club.ID);
            C204NY t = new C204NY();
            using (IDataReader rdr = cmd.ExecuteReader())
            {
                // Only the first returned row is read. If the club has no header row, t keeps
                // whatever values the C204NY constructor gives it, and the partner query still
                // runs.
                if (rdr.Read())
                {
                    // These are direct casts on the boxed column values. A database NULL arrives
                    // as DBNull, which can't be cast to string, bool or decimal, so that row would
                    // throw InvalidCastException.
                    t.club_name = (string)rdr["tny1_club_name"];
                    t.club_address = (string)rdr["tny1_club_address"];
                    t.club_city = (string)rdr["tny1_club_city"];
                    t.club_state = (string)rdr["tny1_club_state"];
                    t.club_zip = (string)rdr["tny1_club_zip"];
                    t.club_ein = (string)rdr["tny1_club_ein"];
                    t.date_started = (string)rdr["tny1_date_started"];
                    t.reason = (string)rdr["tny1_reason"];
                    t.p1_scan_line = (string)rdr["tny1_p1_scan_line"];
                    t.p2_scan_line = (string)rdr["tny1_p2_scan_line"];
                    t.p3_scan_line = (string)rdr["tny1_p3_scan_line"];
                    t.p4_scan_line = (string)rdr["tny1_p4_scan_line"];
                    t.p5_scan_line = (string)rdr["tny1_p5_scan_line"];
                    t.p6_scan_line = (string)rdr["tny1_p6_scan_line"];
                    t.p7_scan_line = (string)rdr["tny1_p7_scan_line"];
                    t.p8_scan_line = (string)rdr["tny1_p8_scan_line"];
                    t.patt_scan_line = (string)rdr["tny1_patt_scan_line"];
                    t.c1_1 = (bool)rdr["tny1_c1_1"];
                    t.c1_2 = (bool)rdr["tny1_c1_2"];
                    t.c1_2 = (bool)rdr["tny1_c1_2"];
                    t.c1_3 = (bool)rdr["tny1_c1_3"];
                    t.c1_4 = (bool)rdr["tny1_c1_4"];
                    t.c1_5 = (bool)rdr["tny1_c1_5"];
                    t.c2_1 = (bool)rdr["tny1_c2_1"];
                    t.c2_2 = (bool)rdr["tny1_c2_2"];
                    t.c2_3 = (bool)rdr["tny1_c2_3"];
                    t.c2_4 = (bool)rdr["tny1_c2_4"];
                    t.c3_1 = (bool)rdr["tny1_c3_1"];
                    t.c3_2 = (bool)rdr["tny1_c3_2"];
                    t.c3_3 = (bool)rdr["tny1_c3_3"];
                    t.c3_4 = (bool)rdr["tny1_c3_4"];
                    t.lineB1 = (bool)rdr["tny1_lineB1"];
                    t.lineG1 = (bool)rdr["tny1_lineG1"];
                    t.lineG2 = (bool)rdr["tny1_lineG2"];
                    t.lineH = (bool)rdr["tny1_lineH"];
                    t.lineI = (bool)rdr["tny1_lineI"];
                    t.lineJ = (bool)rdr["tny1_lineJ"];
                    t.lineK = (bool)rdr["tny1_lineK"];
                    t.lineL = (bool)rdr["tny1_lineL"];
                    t.lineM = (bool)rdr["tny1_lineM"];
                    t.lineN = (bool)rdr["tny1_lineN"];
                    t.lineO = (bool)rdr["tny1_lineO"];
                    t.line117 = (bool)rdr["tny1_line117"];
                    // A decimal column comes back as a boxed decimal, which can only be unboxed as
                    // decimal; casting it straight to double would throw. So it is unboxed first
                    // and then converted, for example 1234.50m becomes 1234.5.
                    t.a3 = (double)(decimal)rdr["tny1_a3"];
                    t.s3 = (double)(decimal)rdr["tny1_s3"];
                    t.line91 = (double)(decimal)rdr["tny1_line91"];
                    t.line92 = (double)(decimal)rdr["tny1_line92"];
                    t.line94 = (double)(decimal)rdr["tny1_line94"];
                    t.line95 = (double)(decimal)rdr["tny1_line95"];
                    t.line97 = (double)(decimal)rdr["tny1_line97"];
                    t.line99 = (double)(decimal)rdr["tny1_line99"];
                    t.line102 = (double)(decimal)rdr["tny1_line102"];
                    t.line103 = (double)(decimal)rdr["tny1_line103"];
                    t.line104 = (double)(decimal)rdr["tny1_line104"];
                    t.line106 = (double)(decimal)rdr["tny1_line106"];
                    t.line106b_1 = (double)(decimal)rdr["tny1_line106b_1"];
                    t.line106b_2 = (double)(decimal)rdr["tny1_line106b_2"];
                    // These two columns are unboxed as int, so each must hold a 32-bit integer. A
                    // decimal or long value here would throw.
                    t.line106f_1 = (int)rdr["tny1_line106f_1"];
                    t.line106f_2 = (int)rdr["tny1_line106f_2"];
                    t.line107a = (double)(decimal)rdr["tny1_line107a"];
                    // The text fields line107b, line109b, line107_num and line109_num sit among
                    // the numeric lines but are read as strings, not amounts.
                    t.line107b = (string)rdr["tny1_line107b"];
                    t.line108 = (double)(decimal)rdr["tny1_line108"];
                    t.line109a = (double)(decimal)rdr["tny1_line109a"];
                    t.line109b = (string)rdr["tny1_line109b"];
                    t.line110 = (double)(decimal)rdr["tny1_line110"];
                    t.line107_num = (string)rdr["tny1_line107_num"];
                    t.line109_num = (string)rdr["tny1_line109_num"];
                }
            }
            // The second query reads the attachment table for the same club. Its order by
            // tny2_line decides the order in which partners reach addPartner.
            cmd = club.DB.Cmd(
                "select *" +
                "  from " + club.DB.Prefix + "ICA_TAX10_NY_204_ATT1" +
                "  where tny2_club = " +
                "      @club" +
                "  order by tny2_line " );
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader rdr = cmd.ExecuteReader())
            {
                // Each row produces a new record. If no rows match, addPartner is never called.
                while (rdr.Read())
                {
                    C204record_NY n = new C204record_NY();
                    // The record's id comes from the tny2_member column, not from tny2_line.
                    n.id = (int)rdr["tny2_member"];
                    n.name = (string)rdr["tny2_name"];
                    n.address1 = (string)rdr["tny2_address1"];
                    n.address2 = (string)rdr["tny2_address2"];
                    n.city = (string)rdr["tny2_city"];
                    n.state = (string)rdr["tny2_state"];
                    n.zip = (string)rdr["tny2_zip"];
                    n.ssn = (string)rdr["tny2_ssn"];
                    n.p1_scan_line = (string)rdr["tny2_p1_scan_line"];
                    n.p2_scan_line = (string)rdr["tny2_p2_scan_line"];
                    n.p3_scan_line = (string)rdr["tny2_p3_scan_line"];
                    n.p4_scan_line = (string)rdr["tny2_p4_scan_line"];
                    // The percentage is unboxed as decimal and then converted, the same way as the
                    // header amounts.
                    n.percent = (double)(decimal)rdr["tny2_percent"];
                    n.nys_full = (bool)rdr["tny2_nys_full"];
                    n.nyc_full = (bool)rdr["tny2_nyc_full"];
                    n.yonkers_full = (bool)rdr["tny2_yonkers_full"];
                    n.nys_part = (bool)rdr["tny2_nys_part"];
                    n.nyc_part = (bool)rdr["tny2_nyc_part"];
                    n.yonkers_part = (bool)rdr["tny2_yonkers_part"];
                    n.nys_nonres = (bool)rdr["tny2_nys_nonres"];
                    n.yonkers_nonres = (bool)rdr["tny2_yonkers_nonres"];
                    n.final = (bool)rdr["tny2_final"];
                    n.amended = (bool)rdr["tny2_amended"];
                    n.lineA_investment = (bool)rdr["tny2_lineA_investment"];
                    n.lineD_general = (bool)rdr["tny2_lineD_general"];
                    n.lineD_limited = (bool)rdr["tny2_lineD_limited"];
                    n.lineE_individual = (bool)rdr["tny2_lineE_individual"];
                    n.lineG = (bool)rdr["tny2_lineG"];
                    n.d1_1 = (double)(decimal)rdr["tny2_d1_1"];
                    n.d1_2 = (double)(decimal)rdr["tny2_d1_2"];
                    n.d1_3 = (double)(decimal)rdr["tny2_d1_3"];
                    n.d2_1 = (double)(decimal)rdr["tny2_d2_1"];
                    n.d2_2 = (double)(decimal)rdr["tny2_d2_2"];
                    n.d2_3 = (double)(decimal)rdr["tny2_d2_3"];
                    n.line_5 = (double)(decimal)rdr["tny2_line_5"];
                    n.line_6 = (double)(decimal)rdr["tny2_line_6"];
                    n.line_8 = (double)(decimal)rdr["tny2_line_8"];
                    n.line_9 = (double)(decimal)rdr["tny2_line_9"];
                    n.line_11 = (double)(decimal)rdr["tny2_line_11"];
                    n.line_13 = (double)(decimal)rdr["tny2_line_13"];
                    n.line_16 = (double)(decimal)rdr["tny2_line_16"];
                    n.line_17 = (double)(decimal)rdr["tny2_line_17"];
                    n.line_18 = (double)(decimal)rdr["tny2_line_18"];
                    n.line_20a = (double)(decimal)rdr["tny2_line_20a"];
                    n.line_20b = (string)rdr["tny2_line_20b"];
                    n.line_21 = (double)(decimal)rdr["tny2_line_21"];
                    n.line_22a = (double)(decimal)rdr["tny2_line_22a"];
                    n.line_22b = (string)rdr["tny2_line_22b"];
                    n.line_23 = (double)(decimal)rdr["tny2_line_23"];
                    n.line_20_num = (string)rdr["tny2_line_20_num"];
                    n.line_22_num = (string)rdr["tny2_line_22_num"];

                    // Each record is handed to t in query order, so a record's position matches
                    // the ascending tny2_line order.
                    t.addPartner(n);
                }
            }
            // t is returned whether or not either query found rows, so callers can't tell an empty
            // result from stored values by the return alone.
            return t;
        }

        /// <summary>
        /// Returns true when at least one header row exists for club.ID. The attachment table isn't
        /// checked, so partner rows with no header row still give false.
        /// </summary>
        public bool AlreadyGenerated_NY()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select *" +
                "  from " + club.DB.Prefix + "ICA_TAX10_NY_204" +
                "  where tny1_club = " +
                "      @club");
            club.DB.Param(cmd, "@club", club.ID);
            // Only whether the reader can advance matters here. The selected column values are
            // never read.
            using (IDataReader rdr = cmd.ExecuteReader())
            {
                if (rdr.Read())
                {
                    // Returning inside the using block still disposes the reader before control
                    // leaves the method.
                    return true;
                }
            }
            return false;
        }
    }
}
