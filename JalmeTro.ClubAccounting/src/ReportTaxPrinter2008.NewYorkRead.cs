/*
 * Loads a club's stored New York tax return data for the 2008 report and tells whether that data
 * has been generated yet. get204_NY runs two queries against tables named with the database
 * prefix, each filtered by the current club's ID. The first query fills one C204NY from a single
 * header row, and the second adds one C204record_NY per attachment row, in tny2_line order.
 * AlreadyGenerated_NY runs the same header query but only checks whether a row exists. Both
 * methods depend on the club field for the connection, the table prefix and the club ID, and
 * neither needs the other to be called first.
 */
using System.Data;

namespace JalmeTro.ClubAccounting
{
    #region ReportTaxPrinter2008
    public partial class ReportTaxPrinter2008 : Report
    {
        #region get_NY
        /// <summary>
        /// Builds the full result in two passes over open readers, the header first and then the
        /// partner rows. The header reader is disposed before the second command runs, so only one
        /// reader is open at a time.
        /// </summary>
        public C204NY get204_NY()
        {
            // Only the table name is joined into the SQL text, from the prefix; the club ID is
            // passed as the @club parameter below and is never concatenated into the query.
            IDbCommand cmd = club.DB.Cmd
                ("select *  " +
                " from " + club.DB.Prefix +
                "ICA_TAX08_NY_204  " +
                " where tny1_club = " +
                "     @club");

            club.DB.Param(cmd, "@club", club.ID);
            C204NY cs = new C204NY();

            using (IDataReader r = cmd.ExecuteReader())
            {
                // Only the first matching row is read. If the club has no header row, no field is
                // assigned and cs stays as its constructor left it, and no error is raised.
                if (r.Read())
                {
                    // Each column is read with a direct cast, so every column must be non-null and
                    // stored as the exact type cast to. A DBNull value or another type throws
                    // InvalidCastException and aborts the whole call.
                    cs.club_name = (string)r["tny1_club_name"];
                    cs.club_address = (string)r["tny1_club_address"];
                    cs.club_city = (string)r["tny1_club_city"];
                    cs.club_state = (string)r["tny1_club_state"];
                    cs.club_zip = (string)r["tny1_club_zip"];
                    cs.club_ein = (string)r["tny1_club_ein"];
                    cs.date_started = (string)r["tny1_date_started"];
                    cs.reason = (string)r["tny1_reason"];
                    cs.p1_scan_line = (string)r["tny1_p1_scan_line"];
                    cs.p2_scan_line = (string)r["tny1_p2_scan_line"];
                    cs.p3_scan_line = (string)r["tny1_p3_scan_line"];
                    cs.p4_scan_line = (string)r["tny1_p4_scan_line"];
                    cs.p5_scan_line = (string)r["tny1_p5_scan_line"];
                    cs.p6_scan_line = (string)r["tny1_p6_scan_line"];
                    cs.p7_scan_line = (string)r["tny1_p7_scan_line"];
                    cs.p8_scan_line = (string)r["tny1_p8_scan_line"];
                    cs.patt_scan_line = (string)r["tny1_patt_scan_line"];
                    cs.c1_1 = (bool)r["tny1_c1_1"];
                    cs.c1_2 = (bool)r["tny1_c1_2"];
                    cs.c1_2 = (bool)r["tny1_c1_2"];
                    cs.c1_3 = (bool)r["tny1_c1_3"];
                    cs.c1_4 = (bool)r["tny1_c1_4"];
                    cs.c1_5 = (bool)r["tny1_c1_5"];
                    cs.c2_1 = (bool)r["tny1_c2_1"];
                    cs.c2_2 = (bool)r["tny1_c2_2"];
                    cs.c2_3 = (bool)r["tny1_c2_3"];
                    cs.c2_4 = (bool)r["tny1_c2_4"];
                    cs.c3_1 = (bool)r["tny1_c3_1"];
                    cs.c3_2 = (bool)r["tny1_c3_2"];
                    cs.c3_3 = (bool)r["tny1_c3_3"];
                    cs.c3_4 = (bool)r["tny1_c3_4"];
                    cs.lineB1 = (bool)r["tny1_lineB1"];
                    cs.lineG1 = (bool)r["tny1_lineG1"];
                    cs.lineG2 = (bool)r["tny1_lineG2"];
                    cs.lineH = (bool)r["tny1_lineH"];
                    cs.lineI = (bool)r["tny1_lineI"];
                    cs.lineJ = (bool)r["tny1_lineJ"];
                    cs.lineK = (bool)r["tny1_lineK"];
                    cs.lineL = (bool)r["tny1_lineL"];
                    cs.lineM = (bool)r["tny1_lineM"];
                    cs.lineN = (bool)r["tny1_lineN"];
                    cs.lineO = (bool)r["tny1_lineO"];
                    cs.line117 = (bool)r["tny1_line117"];
                    // The boxed value must be a decimal to unbox, and it is then widened to
                    // double. For example, 1234.56m becomes the double nearest 1234.56, which may
                    // not be exact.
                    cs.a3 = (double)(decimal)r["tny1_a3"];
                    cs.s3 = (double)(decimal)r["tny1_s3"];
                    cs.line91 = (double)(decimal)r["tny1_line91"];
                    cs.line92 = (double)(decimal)r["tny1_line92"];
                    cs.line94 = (double)(decimal)r["tny1_line94"];
                    cs.line95 = (double)(decimal)r["tny1_line95"];
                    cs.line97 = (double)(decimal)r["tny1_line97"];
                    cs.line99 = (double)(decimal)r["tny1_line99"];
                    cs.line102 = (double)(decimal)r["tny1_line102"];
                    cs.line103 = (double)(decimal)r["tny1_line103"];
                    cs.line104 = (double)(decimal)r["tny1_line104"];
                    cs.line106 = (double)(decimal)r["tny1_line106"];
                    cs.line106b_1 = (double)(decimal)r["tny1_line106b_1"];
                    cs.line106b_2 = (double)(decimal)r["tny1_line106b_2"];
                    // These two columns are unboxed straight to int, so their stored type must be
                    // a 32-bit integer, not decimal like the columns around them.
                    cs.line106f_1 = (int)r["tny1_line106f_1"];
                    cs.line106f_2 = (int)r["tny1_line106f_2"];
                    cs.line107a = (double)(decimal)r["tny1_line107a"];
                    cs.line107b = (string)r["tny1_line107b"];
                    cs.line108 = (double)(decimal)r["tny1_line108"];
                    cs.line109a = (double)(decimal)r["tny1_line109a"];
                    cs.line109b = (string)r["tny1_line109b"];
                    cs.line110 = (double)(decimal)r["tny1_line110"];
                    cs.line107_num = (string)r["tny1_line107_num"];
                    cs.line109_num = (string)r["tny1_line109_num"];
                }
            }

            // The cmd variable is reused for the attachment query. The order by tny2_line clause
            // fixes the order in which partners reach addPartner, so partners appear in the same
            // sequence on every run.
            cmd = club.DB.Cmd
                ("select *  " +
                " from " + club.DB.Prefix +
                "ICA_TAX08_NY_204_ATT1  " +
                " where tny2_club = " +
                "     @club  " +
                " order by tny2_line ");

            // Parameters belong to each command, so @club has to be bound again on this new
            // command.
            club.DB.Param(cmd, "@club", club.ID);

            using (IDataReader r2 = cmd.ExecuteReader())
            {
                // Each row becomes one partner. With zero rows the loop never runs and cs has no
                // partners added here.
                while (r2.Read())
                {
                    // A fresh record is created on every pass, so each addPartner call receives
                    // its own object rather than one instance that is overwritten.
                    C204record_NY partner = new C204record_NY();
                    partner.id = (int)r2["tny2_member"];
                    partner.name = (string)r2["tny2_name"];
                    partner.address1 = (string)r2["tny2_address1"];
                    partner.address2 = (string)r2["tny2_address2"];
                    partner.city = (string)r2["tny2_city"];
                    partner.state = (string)r2["tny2_state"];
                    partner.zip = (string)r2["tny2_zip"];
                    partner.ssn = (string)r2["tny2_ssn"];
                    partner.p1_scan_line = (string)r2["tny2_p1_scan_line"];
                    partner.p2_scan_line = (string)r2["tny2_p2_scan_line"];
                    partner.p3_scan_line = (string)r2["tny2_p3_scan_line"];
                    partner.p4_scan_line = (string)r2["tny2_p4_scan_line"];
                    // percent follows the same rule as the other amounts: it must be a non-null
                    // decimal, and it is converted to double.
                    partner.percent = (double)(decimal)r2["tny2_percent"];
                    partner.nys_full = (bool)r2["tny2_nys_full"];
                    partner.nyc_full = (bool)r2["tny2_nyc_full"];
                    partner.yonkers_full = (bool)r2["tny2_yonkers_full"];
                    partner.nys_part = (bool)r2["tny2_nys_part"];
                    partner.nyc_part = (bool)r2["tny2_nyc_part"];
                    partner.yonkers_part = (bool)r2["tny2_yonkers_part"];
                    partner.nys_nonres = (bool)r2["tny2_nys_nonres"];
                    partner.yonkers_nonres = (bool)r2["tny2_yonkers_nonres"];
                    partner.final = (bool)r2["tny2_final"];
                    partner.amended = (bool)r2["tny2_amended"];
                    partner.lineA_investment = (bool)r2["tny2_lineA_investment"];
                    partner.lineD_general = (bool)r2["tny2_lineD_general"];
                    partner.lineD_limited = (bool)r2["tny2_lineD_limited"];
                    partner.lineE_individual = (bool)r2["tny2_lineE_individual"];
                    partner.lineG = (bool)r2["tny2_lineG"];
                    partner.d1_1 = (double)(decimal)r2["tny2_d1_1"];
                    partner.d1_2 = (double)(decimal)r2["tny2_d1_2"];
                    partner.d1_3 = (double)(decimal)r2["tny2_d1_3"];
                    partner.d2_1 = (double)(decimal)r2["tny2_d2_1"];
                    partner.d2_2 = (double)(decimal)r2["tny2_d2_2"];
                    partner.d2_3 = (double)(decimal)r2["tny2_d2_3"];
                    partner.line_5 = (double)(decimal)r2["tny2_line_5"];
                    partner.line_6 = (double)(decimal)r2["tny2_line_6"];
                    partner.line_8 = (double)(decimal)r2["tny2_line_8"];
                    partner.line_9 = (double)(decimal)r2["tny2_line_9"];
                    partner.line_11 = (double)(decimal)r2["tny2_line_11"];
                    partner.line_13 = (double)(decimal)r2["tny2_line_13"];
                    partner.line_16 = (double)(decimal)r2["tny2_line_16"];
                    partner.line_17 = (double)(decimal)r2["tny2_line_17"];
                    partner.line_18 = (double)(decimal)r2["tny2_line_18"];
                    partner.line_20a = (double)(decimal)r2["tny2_line_20a"];
                    partner.line_20b = (string)r2["tny2_line_20b"];
                    partner.line_21 = (double)(decimal)r2["tny2_line_21"];
                    partner.line_22a = (double)(decimal)r2["tny2_line_22a"];
                    partner.line_22b = (string)r2["tny2_line_22b"];
                    partner.line_23 = (double)(decimal)r2["tny2_line_23"];
                    partner.line_20_num = (string)r2["tny2_line_20_num"];
                    partner.line_22_num = (string)r2["tny2_line_22_num"];
                    // Partners are added even when no header row was found, so the result can
                    // carry partners while its header fields are unset.
                    cs.addPartner(partner);
                }
            }

            // The result combines the header fields and the partners in tny2_line order. Both
            // readers have been disposed by their using blocks by this point.
            return cs;
        }
        #endregion
        #region AlreadyGenerated_NY
        /// <summary>
        /// Runs the same header query as get204_NY and reports only whether a matching row exists,
        /// without reading any columns.
        /// </summary>
        public bool AlreadyGenerated_NY()
        {

            IDbCommand cmd = club.DB.Cmd
            ("select *  " +
                " from " + club.DB.Prefix +
                "ICA_TAX08_NY_204  " +
                " where tny1_club = " +
                "     @club");

            club.DB.Param(cmd, "@club", club.ID);

            using (IDataReader r = cmd.ExecuteReader())
            {
                if (r.Read())
                {
                    // Returning from inside the using block still disposes the reader before the
                    // method exits.
                    return true;
                }
            }
            // Reached only when the query returned no row for this club.
            return false;

        }
        #endregion
    }
    #endregion
}
