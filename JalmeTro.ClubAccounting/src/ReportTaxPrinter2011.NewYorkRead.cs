/*
 * Loads the club's stored New York 204 tax data for 2011 from two database tables and reports
 * whether that data exists. get204_NY first reads a single header row into a C204NY, then reads
 * the attachment rows in line order and hands each one to the header object through addPartner.
 * Both queries select on the club's ID and build the table name from the database prefix, so each
 * club has its own set of rows. AlreadyGenerated_NY runs the same header query but only tests
 * whether any row comes back.
 */
using System.Data;
using System.Data.OleDb;

namespace JalmeTro.ClubAccounting {
    public partial class ReportTaxPrinter2011 : Report {

        /// <summary>
        /// Returns a C204NY for the current club. If no header row exists, the object is returned
        /// without header values copied in, but any attachment rows for the club are still read and
        /// added to it.
        /// </summary>
        public C204NY get204_NY() {
            // The table name is built by concatenating club.DB.Prefix, while the club ID is bound
            // as the @club parameter below.
            IDbCommand cmd = club.DB.Cmd(
                "select * "
                + "  from " + club.DB.Prefix + "ICA_TAX11_NY_204 "
                + "  where tny1_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);
            // The object is created before the read so the method always has something to return,
            // even when the header query finds no row.
            C204NY h = new C204NY();
            using (IDataReader idr = cmd.ExecuteReader()) {
                // Only the first matching header row is copied, because this is an if and not a
                // loop. Any further rows for the same club are ignored.
                if (idr.Read()) {
                    // Each (string) cast needs the column to hold a string. A DBNull value in any
                    // of these columns throws InvalidCastException, so the header row must have
                    // every text column filled, even if only with empty strings.
                    h.club_name = (string)idr["tny1_club_name"];
                    h.club_address = (string)idr["tny1_club_address"];
                    h.club_city = (string)idr["tny1_club_city"];
                    h.club_state = (string)idr["tny1_club_state"];
                    h.club_zip = (string)idr["tny1_club_zip"];
                    h.club_ein = (string)idr["tny1_club_ein"];
                    h.date_started = (string)idr["tny1_date_started"];
                    h.reason = (string)idr["tny1_reason"];
                    h.p1_scan_line = (string)idr["tny1_p1_scan_line"];
                    h.p2_scan_line = (string)idr["tny1_p2_scan_line"];
                    h.p3_scan_line = (string)idr["tny1_p3_scan_line"];
                    h.p4_scan_line = (string)idr["tny1_p4_scan_line"];
                    h.p5_scan_line = (string)idr["tny1_p5_scan_line"];
                    h.p6_scan_line = (string)idr["tny1_p6_scan_line"];
                    h.p7_scan_line = (string)idr["tny1_p7_scan_line"];
                    h.p8_scan_line = (string)idr["tny1_p8_scan_line"];
                    h.patt_scan_line = (string)idr["tny1_patt_scan_line"];

                    // The (bool) unboxing casts need the provider to return a boxed bool for these
                    // flag columns. Any other boxed type, or DBNull, throws InvalidCastException.
                    h.c1_1 = (bool)idr["tny1_c1_1"];
                    h.c1_2 = (bool)idr["tny1_c1_2"];
                    h.c1_2 = (bool)idr["tny1_c1_2"];
                    h.c1_3 = (bool)idr["tny1_c1_3"];
                    h.c1_4 = (bool)idr["tny1_c1_4"];
                    h.c1_5 = (bool)idr["tny1_c1_5"];
                    h.c2_1 = (bool)idr["tny1_c2_1"];
                    h.c2_2 = (bool)idr["tny1_c2_2"];
                    h.c2_3 = (bool)idr["tny1_c2_3"];
                    h.c2_4 = (bool)idr["tny1_c2_4"];
                    h.c3_1 = (bool)idr["tny1_c3_1"];
                    h.c3_2 = (bool)idr["tny1_c3_2"];
                    h.c3_3 = (bool)idr["tny1_c3_3"];
                    h.c3_4 = (bool)idr["tny1_c3_4"];

                    h.lineB1 = (bool)idr["tny1_lineB1"];
                    h.lineG1 = (bool)idr["tny1_lineG1"];
                    h.lineG2 = (bool)idr["tny1_lineG2"];
                    h.lineH = (bool)idr["tny1_lineH"];
                    h.lineI = (bool)idr["tny1_lineI"];
                    h.lineJ = (bool)idr["tny1_lineJ"];
                    h.lineK = (bool)idr["tny1_lineK"];
                    h.lineL = (bool)idr["tny1_lineL"];
                    h.lineM = (bool)idr["tny1_lineM"];
                    h.lineN = (bool)idr["tny1_lineN"];
                    h.lineO = (bool)idr["tny1_lineO"];
                    h.line117 = (bool)idr["tny1_line117"];
                    // Amounts are unboxed as decimal and then converted to double. The column must
                    // come back as decimal exactly. For example, a stored 1234.50 becomes the
                    // double 1234.5, and a null amount throws instead of becoming zero.
                    h.a3 = (double)(decimal)idr["tny1_a3"];
                    h.s3 = (double)(decimal)idr["tny1_s3"];
                    h.line91 = (double)(decimal)idr["tny1_line91"];
                    h.line92 = (double)(decimal)idr["tny1_line92"];
                    h.line94 = (double)(decimal)idr["tny1_line94"];
                    h.line95 = (double)(decimal)idr["tny1_line95"];
                    h.line97 = (double)(decimal)idr["tny1_line97"];
                    h.line99 = (double)(decimal)idr["tny1_line99"];
                    h.line102 = (double)(decimal)idr["tny1_line102"];
                    h.line103 = (double)(decimal)idr["tny1_line103"];
                    h.line104 = (double)(decimal)idr["tny1_line104"];
                    h.line106 = (double)(decimal)idr["tny1_line106"];
                    h.line106b_1 = (double)(decimal)idr["tny1_line106b_1"];
                    h.line106b_2 = (double)(decimal)idr["tny1_line106b_2"];
                    // These two fields are unboxed straight to int, so the columns must be
                    // returned as a 32-bit integer type and not as decimal.
                    h.line106f_1 = (int)idr["tny1_line106f_1"];
                    h.line106f_2 = (int)idr["tny1_line106f_2"];
                    h.line107a = (double)(decimal)idr["tny1_line107a"];
                    h.line107b = (string)idr["tny1_line107b"];
                    h.line108 = (double)(decimal)idr["tny1_line108"];
                    h.line109a = (double)(decimal)idr["tny1_line109a"];
                    h.line109b = (string)idr["tny1_line109b"];
                    h.line110 = (double)(decimal)idr["tny1_line110"];

                    // These text fields are read after the amount fields. Reading them by column
                    // name means their position in the select list does not matter.
                    h.line107_num = (string)idr["tny1_line107_num"];
                    h.line109_num = (string)idr["tny1_line109_num"];
                }
            }
            // The header command variable is reused for the second query. The attachment query
            // runs whether or not a header row was found above.
            cmd = club.DB.Cmd(
                "select * "
                + "  from " + club.DB.Prefix + "ICA_TAX11_NY_204_ATT1 "
                + "  where tny2_club =      @club"
                + "  order by tny2_line ");
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader idr = cmd.ExecuteReader()) {
                // One C204record_NY is built for each attachment row. With zero rows, the header
                // object gets no partners.
                while (idr.Read()) {
                    C204record_NY partner = new C204record_NY();
                    // tny2_member is unboxed as int into the partner's id, so the column must be a
                    // 32-bit integer and must not be null.
                    partner.id = (int)idr["tny2_member"];
                    partner.name = (string)idr["tny2_name"];
                    partner.address1 = (string)idr["tny2_address1"];
                    partner.address2 = (string)idr["tny2_address2"];
                    partner.city = (string)idr["tny2_city"];
                    partner.state = (string)idr["tny2_state"];
                    partner.zip = (string)idr["tny2_zip"];
                    partner.ssn = (string)idr["tny2_ssn"];
                    partner.p1_scan_line = (string)idr["tny2_p1_scan_line"];
                    partner.p2_scan_line = (string)idr["tny2_p2_scan_line"];
                    partner.p3_scan_line = (string)idr["tny2_p3_scan_line"];
                    partner.p4_scan_line = (string)idr["tny2_p4_scan_line"];
                    // The share percent follows the same decimal-to-double conversion as the
                    // header amounts.
                    partner.percent = (double)(decimal)idr["tny2_percent"];
                    partner.nys_full = (bool)idr["tny2_nys_full"];
                    partner.nyc_full = (bool)idr["tny2_nyc_full"];
                    partner.yonkers_full = (bool)idr["tny2_yonkers_full"];
                    partner.nys_part = (bool)idr["tny2_nys_part"];
                    partner.nyc_part = (bool)idr["tny2_nyc_part"];
                    partner.yonkers_part = (bool)idr["tny2_yonkers_part"];
                    partner.nys_nonres = (bool)idr["tny2_nys_nonres"];
                    partner.yonkers_nonres = (bool)idr["tny2_yonkers_nonres"];
                    partner.final = (bool)idr["tny2_final"];
                    partner.amended = (bool)idr["tny2_amended"];
                    partner.lineA_investment = (bool)idr["tny2_lineA_investment"];
                    partner.lineD_general = (bool)idr["tny2_lineD_general"];
                    partner.lineD_limited = (bool)idr["tny2_lineD_limited"];
                    partner.lineE_individual = (bool)idr["tny2_lineE_individual"];
                    partner.lineG = (bool)idr["tny2_lineG"];
                    partner.d1_1 = (double)(decimal)idr["tny2_d1_1"];
                    partner.d1_2 = (double)(decimal)idr["tny2_d1_2"];
                    partner.d1_3 = (double)(decimal)idr["tny2_d1_3"];
                    partner.d2_1 = (double)(decimal)idr["tny2_d2_1"];
                    partner.d2_2 = (double)(decimal)idr["tny2_d2_2"];
                    partner.d2_3 = (double)(decimal)idr["tny2_d2_3"];
                    partner.line_5 = (double)(decimal)idr["tny2_line_5"];
                    partner.line_6 = (double)(decimal)idr["tny2_line_6"];
                    partner.line_8 = (double)(decimal)idr["tny2_line_8"];
                    partner.line_9 = (double)(decimal)idr["tny2_line_9"];
                    partner.line_11 = (double)(decimal)idr["tny2_line_11"];
                    partner.line_13 = (double)(decimal)idr["tny2_line_13"];
                    partner.line_16 = (double)(decimal)idr["tny2_line_16"];
                    partner.line_17 = (double)(decimal)idr["tny2_line_17"];
                    partner.line_18 = (double)(decimal)idr["tny2_line_18"];
                    partner.line_20a = (double)(decimal)idr["tny2_line_20a"];
                    partner.line_20b = (string)idr["tny2_line_20b"];
                    partner.line_21 = (double)(decimal)idr["tny2_line_21"];
                    partner.line_22a = (double)(decimal)idr["tny2_line_22a"];
                    partner.line_22b = (string)idr["tny2_line_22b"];
                    partner.line_23 = (double)(decimal)idr["tny2_line_23"];

                    partner.line_20_num = (string)idr["tny2_line_20_num"];
                    partner.line_22_num = (string)idr["tny2_line_22_num"];

                    // addPartner receives each record after all its fields are set, so the header
                    // object gets fully populated partners in tny2_line order.
                    h.addPartner(partner);

                }
            }
            // The same header object is returned whether or not either query found rows.
            return h;
        }

        /// <summary>
        /// Returns true when at least one header row exists for the club. It reads no columns and
        /// does not look at the attachment table, so a header row with no partners still counts as
        /// generated.
        /// </summary>
        public bool AlreadyGenerated_NY() {
            IDbCommand cmd = club.DB.Cmd(
                "select * "
                + "  from " + club.DB.Prefix + "ICA_TAX11_NY_204 "
                + "  where tny1_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader idr = cmd.ExecuteReader()) {
                // Returning from inside the using block still disposes the reader before the
                // method exits.
                if (idr.Read()) {
                    return true;
                }
            }
            return false;
        }

    }
}
