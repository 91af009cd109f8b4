/*
 * Reads and writes a club's stored tax data in two tables, ICA_TAX11_WI_1065 and ICA_TAX11_WI_K1,
 * through the shared club object. Every query is built the same way: the table name gets
 * club.DB.Prefix in front, the text goes to club.DB.Cmd, and values are bound with club.DB.Param
 * before the command runs. get1065_WI and AlreadyGenerated_WI run the same select, filtered by
 * club.ID, on the 1065 table. One copies the first matching row into a C1065WI object; the other
 * only asks whether such a row exists. InsertK1_WI goes the other way and writes the fields of one
 * CK1_WI object as a new row of the K1 table, tagged with the club ID and the member ID.
 */
using System.Data;
using JalmeTro.Testing;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
    /// <summary>
    /// Computes tax reports.
    /// </summary>
    public partial class ReportTaxPrinter2011 : Report
    {
      #region Wicsonsin Form 1065 Data Collection
      /// <summary>
      /// Builds a C1065WI from the stored 1065 row of the current club. If no row matches, the
      /// object comes back just as its constructor left it, with no field filled from the database.
      /// If several rows match, only the first one the reader returns is used.
      /// </summary>
      public C1065WI get1065_WI()
        {
          // The object is created before the query runs, so callers get a non-null result even
          // when the club has no stored row.
          C1065WI f = new C1065WI();
          
          // Collect tax data from the DB.
          IDbCommand cmd = club.DB.Cmd(
            "select *" +
            "   from " + club.DB.Prefix + "ICA_TAX11_WI_1065" +
            "   where twi1_club =      @club");
          // club.ID is the only filter, so the result is limited to the current club's data and
          // never mixes in another club's rows.
          club.DB.Param(cmd,"@club",club.ID);

          // The using block disposes the reader whether or not a row was found. Read() is called
          // once, so any later rows for the same club are ignored.
          using(IDataReader r = cmd.ExecuteReader())
            if (r.Read())
            {
              // Each column is cast straight to the field's type. A NULL column arrives as
              // DBNull.Value, and that cast throws InvalidCastException, so every column read here
              // must hold a value.
              f.club_name = (string)r["twi1_club_name"];
              f.club_ein = (string)r["twi1_club_ein"];
              f.club_address = (string)r["twi1_club_address"];
              f.club_business_code = (string)r["twi1_club_business_code"];
              f.club_city = (string)r["twi1_club_city"];
              f.club_state = (string)r["twi1_club_state"];
              f.club_zip = (string)r["twi1_club_zip"];
              f.club_formation_state = (string)r["twi1_club_formation_state"];
              f.club_formation_year = (string)r["twi1_club_formation_year"];
              f.contact_person = (string)r["twi1_contact_person"];
              f.contact_phone = (string)r["twi1_contact_phone"];
              f.contact_fax = (string)r["twi1_contact_fax"];
              // The c1 to c5 flags and c_amended/c_final are unboxed as bool, so these columns
              // must come back from the provider as booleans.
              f.c1_partnership = (bool)r["twi1_c1_partnership"];
              f.c2_llp = (bool)r["twi1_c2_llp"];
              f.c3_lp = (bool)r["twi1_c3_lp"];
              f.c4_llc = (bool)r["twi1_c4_llc"];
              f.c5_other = (bool)r["twi1_c5_other"];
              f.c_amended = (bool)r["twi1_c_amended"];
              f.c_final = (bool)r["twi1_c_final"];
              // The partner counts are unboxed as int. A column the provider returns as another
              // integer width would make this cast throw.
              f.num_partners = (int)r["twi1_num_partners"];
              f.num_nonres_partners = (int)r["twi1_num_nonres_partners"];
              // An unboxing cast must name the exact boxed type, so the value is unboxed as
              // decimal first and then converted to double. For example, a stored 1234.56 becomes
              // the double nearest to 1234.56. Digits beyond what a double can hold are rounded
              // away.
              f.line5 = (double)(decimal)r["twi1_line5"];
              f.line5_2 = (double)(decimal)r["twi1_line5_2"];
              f.line5_3 = (double)(decimal)r["twi1_line5_3"];
              f.line6 = (double)(decimal)r["twi1_line6"];
              f.line6_3 = (double)(decimal)r["twi1_line6_3"];
              f.line8 = (double)(decimal)r["twi1_line8"];
              f.line8_3 = (double)(decimal)r["twi1_line8_3"];
              f.line9 = (double)(decimal)r["twi1_line9"];
              f.line9_3 = (double)(decimal)r["twi1_line9_3"];
              f.line11 = (double)(decimal)r["twi1_line11"];
              f.line11_3 = (double)(decimal)r["twi1_line11_3"];
              f.line13a = (double)(decimal)r["twi1_line13a"];
              f.line13a_3 = (double)(decimal)r["twi1_line13a_3"];
              f.line13d = (double)(decimal)r["twi1_line13d"];
              f.line13d_3 = (double)(decimal)r["twi1_line13d_3"];
              f.line16d = (double)(decimal)r["twi1_line16d"];
              f.line16d_3 = (double)(decimal)r["twi1_line16d_3"];
              f.line16l = (double)(decimal)r["twi1_line16l"];
              f.line16l_3 = (double)(decimal)r["twi1_line16l_3"];
              // c_paid is the only flag stored among the money lines. It is read as bool, like the
              // check boxes above.
              f.c_paid = (bool)r["twi1_c_paid"];
              // From here on, the field and column names put an underscore before the line number.
              // The pairing still follows the names exactly, so new columns must use the same
              // spelling on both sides.
              f.line_18a = (double)(decimal)r["twi1_line_18a"];
              f.line_18a_2 = (double)(decimal)r["twi1_line_18a_2"];
              f.line_18a_3 = (double)(decimal)r["twi1_line_18a_3"];
              f.line_18c = (double)(decimal)r["twi1_line_18c"];
              f.line_18c_3 = (double)(decimal)r["twi1_line_18c_3"];
              f.line_19a = (double)(decimal)r["twi1_line_19a"];
              f.line_19a_3 = (double)(decimal)r["twi1_line_19a_3"];
              f.line_19b = (double)(decimal)r["twi1_line_19b"];
              f.line_19b_3 = (double)(decimal)r["twi1_line_19b_3"];
              f.line_20a = (double)(decimal)r["twi1_line_20a"];
              f.line_20a_2 = (double)(decimal)r["twi1_line_20a_2"];
              f.line_20a_3 = (double)(decimal)r["twi1_line_20a_3"];
              f.line_20b = (double)(decimal)r["twi1_line_20b"];
              f.line_20b_3 = (double)(decimal)r["twi1_line_20b_3"];
              f.line_21 = (double)(decimal)r["twi1_line_21"];
              f.line_21_3 = (double)(decimal)r["twi1_line_21_3"];
              f.line_22_3 = (double)(decimal)r["twi1_line_22_3"];
              // The three att_col values go through the same decimal-to-double conversion as the
              // line amounts.
              f.att_col1 = (double)(decimal)r["twi1_att_col1"];
              f.att_col2 = (double)(decimal)r["twi1_att_col2"];
              f.att_col3 = (double)(decimal)r["twi1_att_col3"];
            } // if IDataReader.Read() - Form 1065 Data

          // The caller always gets this object, whether it was filled from the row or left at its
          // defaults.
          return f;
        } // get1065 - 1065 Data

        /// <summary>
        /// Returns true when at least one 1065 row is stored for the current club, and false
        /// otherwise. It runs the same select as get1065_WI, so the two always agree on whether
        /// data exists.
        /// </summary>
        public bool AlreadyGenerated_WI()
        {
          // Collect tax data from the DB.
          IDbCommand cmd = club.DB.Cmd(
            "select *" +
            "   from " + club.DB.Prefix + "ICA_TAX11_WI_1065" +
            "   where twi1_club =      @club");
          // Same binding as in get1065_WI, so the existence check covers exactly the row that
          // get1065_WI would read.
          club.DB.Param(cmd,"@club",club.ID);
          
          // Only whether Read() succeeds matters here; no column value is looked at. The using
          // block still disposes the reader on the early return.
          using(IDataReader r = cmd.ExecuteReader()) // WI - Wiscinsin - Form 1065 Data 
            if (r.Read()) return true;

          // Reached only when the reader returned no row for this club.
          return false;
        }

      #endregion
      #region Wicsonsin Form 1065 - K1 Data Collection

      /// <summary>
      /// Writes one CK1_WI as a single new row of ICA_TAX11_WI_K1, keyed by the current club's ID
      /// and the member ID the object carries. It does not look for an existing row first, so
      /// calling it twice for the same member tries to insert twice. Whether that is refused
      /// depends on the table.
      /// </summary>
      private void InsertK1_WI(CK1_WI k1)
        {
          // The member ID is taken from the K1 object itself, not from a separate argument, so
          // memId must be set before the call.
          int member = k1.memId;
          
          // The column list and the values list are matched by position. Adding or removing a
          // field means changing both lists at the same place and adding or removing the matching
          // Param call below. Otherwise values land in the wrong columns, or the command fails.
          IDbCommand cmd = club.DB.Cmd(
            "insert into " + club.DB.Prefix + "ICA_TAX11_WI_K1 (" +
            "    twi2_club         " +
            "	 ,	twi2_member       " +
            "    ,    twi2_club_ein " +
            "    ,    twi2_club_name " +
            "    ,    twi2_club_address " +
            "    ,    twi2_club_city " +
            "    ,    twi2_club_state " +
            "    ,    twi2_club_zip " +
            "    ,    twi2_ssn " +
            "    ,    twi2_name " +
            "    ,    twi2_address " +
            "    ,    twi2_city " +
            "    ,    twi2_state " +
            "    ,    twi2_zip " +
            "    ,    twi2_irs_center " +
            "    ,    twi2_c_general " +
            "    ,    twi2_c_limited " +
            "    ,    twi2_c_domestic " +
            "    ,    twi2_partner_type " +
            "    ,    twi2_d1_1 " +
            "    ,    twi2_d1_2 " +
            "    ,    twi2_d1_3 " +
            "    ,    twi2_d2_1 " +
            "    ,    twi2_d2_2 " +
            "    ,    twi2_d2_3 " +
            "    ,    twi2_res_state " +
            "    ,    twi2_c_apportionment " +
            "    ,    twi2_app_percentage " +
            "    ,    twi2_c_final " +
            "    ,    twi2_c_amended " +
            "    ,    twi2_line5 " +
            "    ,    twi2_line5_2 " +
            "    ,    twi2_line5_3 " +
            "    ,    twi2_line5_4 " +
            "    ,    twi2_line6 " +
            "    ,    twi2_line6_3 " +
            "    ,    twi2_line6_4 " +
            "    ,    twi2_line8 " +
            "    ,    twi2_line8_3 " +
            "    ,    twi2_line8_4 " +
            "    ,    twi2_line9 " +
            "    ,    twi2_line9_3 " +
            "    ,    twi2_line9_4 " +
            "    ,    twi2_line11_text " +
            "    ,    twi2_line11 " +
            "    ,    twi2_line11_3 " +
            "    ,    twi2_line11_4 " +
            "    ,    twi2_line13a_text " +
            "    ,    twi2_line13a " +
            "    ,    twi2_line13a_3 " +
            "    ,    twi2_line13a_4 " +
            "    ,    twi2_line13b_text " +
            "    ,    twi2_line13b " +
            "    ,    twi2_line13b_3 " +
            "    ,    twi2_line13b_4 " +
            "    ,    twi2_line13c_text " +
            "    ,    twi2_line13c " +
            "    ,    twi2_line13c_3 " +
            "    ,    twi2_line13c_4 " +
            "    ,    twi2_line16a_text " +
            "    ,    twi2_line16a " +
            "    ,    twi2_line16a_3 " +
            "    ,    twi2_line16a_4 " +
            "    ,    twi2_line16b_text " +
            "    ,    twi2_line16b " +
            "    ,    twi2_line16b_3 " +
            "    ,    twi2_line16b_4 " +
            "    ,    twi2_line16c_text " +
            "    ,    twi2_line16c " +
            "    ,    twi2_line16c_3 " +
            "    ,    twi2_line16c_4 " +
            "    ,    twi2_line18a " +
            "    ,    twi2_line18a_2 " +
            "    ,    twi2_line18a_3 " +
            "    ,    twi2_line18b " +
            "    ,    twi2_line18b_2 " +
            "    ,    twi2_line18b_3 " +
            "    ,    twi2_line18c " +
            "    ,    twi2_line18c_2 " +
            "    ,    twi2_line18c_3 " +
            "    ,    twi2_line19a_text " +
            "    ,    twi2_line19a " +
            "    ,    twi2_line19a_2 " +
            "    ,    twi2_line19a_3 " +
            "    ,    twi2_line19b_text " +
            "    ,    twi2_line19b " +
            "    ,    twi2_line19b_2 " +
            "    ,    twi2_line19b_3 " +
            "    ,    twi2_line20_text " +
            "    ,    twi2_line20 " +
            "    ,    twi2_line20_2 " +
            "    ,    twi2_line20_3 " +
            "    ,    twi2_line21 " +
            "    ) " +
            " values (" +
            "   @club        " +
            ", @member       " +
            ",   @club_ein" +
            ",   @club_name" +
            ",   @club_address" +
            ",   @club_city" +
            ",   @club_state" +
            ",   @club_zip" +
            ",   @ssn" +
            ",   @name" +
            ",   @address" +
            ",   @city" +
            ",   @state" +
            ",   @zip" +
            ",   @irs_center" +
            ",   @c_general" +
            ",   @c_limited" +
            ",   @c_domestic" +
            ",   @partner_type" +
            ",   @d1_1" +
            ",   @d1_2" +
            ",   @d1_3" +
            ",   @d2_1" +
            ",   @d2_2" +
            ",   @d2_3" +
            ",   @res_state" +
            ",   @c_apportionment" +
            ",   @app_percentage" +
            ",   @c_final" +
            ",   @c_amended" +
            ",   @line5" +
            ",   @line5_2" +
            ",   @line5_3" +
            ",   @line5_4" +
            ",   @line6" +
            ",   @line6_3" +
            ",   @line6_4" +
            ",   @line8" +
            ",   @line8_3" +
            ",   @line8_4" +
            ",   @line9" +
            ",   @line9_3" +
            ",   @line9_4" +
            ",   @line11_text" +
            ",   @line11" +
            ",   @line11_3" +
            ",   @line11_4" +
            ",   @line13a_text" +
            ",   @line13a" +
            ",   @line13a_3" +
            ",   @line13a_4" +
            ",   @line13b_text" +
            ",   @line13b" +
            ",   @line13b_3" +
            ",   @line13b_4" +
            ",   @line13c_text" +
            ",   @line13c" +
            ",   @line13c_3" +
            ",   @line13c_4" +
            ",   @line16a_text" +
            ",   @line16a" +
            ",   @line16a_3" +
            ",   @line16a_4" +
            ",   @line16b_text" +
            ",   @line16b" +
            ",   @line16b_3" +
            ",   @line16b_4" +
            ",   @line16c_text" +
            ",   @line16c" +
            ",   @line16c_3" +
            ",   @line16c_4" +
            ",   @line18a" +
            ",   @line18a_2" +
            ",   @line18a_3" +
            ",   @line18b" +
            ",   @line18b_2" +
            ",   @line18b_3" +
            ",   @line18c" +
            ",   @line18c_2" +
            ",   @line18c_3" +
            ",   @line19a_text" +
            ",   @line19a" +
            ",   @line19a_2" +
            ",   @line19a_3" +
            ",   @line19b_text" +
            ",   @line19b" +
            ",   @line19b_2" +
            ",   @line19b_3" +
            ",   @line20_text" +
            ",   @line20" +
            ",   @line20_2" +
            ",   @line20_3" +
            ",   @line21" +
            ") ");

          // The club and member keys are bound without a format argument, unlike the text and
          // decimal fields that follow.
          club.DB.Param(cmd,"@club",club.ID);
          club.DB.Param(cmd, "@member", member);
          // All text fields are bound with StringFormat(100), including the identifiers, names and
          // addresses of both the club and the partner.
          club.DB.Param(cmd, "@club_ein", new StringFormat(100), k1.club_ein);
          club.DB.Param(cmd, "@club_name", new StringFormat(100), k1.club_name);
          club.DB.Param(cmd, "@club_address", new StringFormat(100), k1.club_address);
          club.DB.Param(cmd, "@club_city", new StringFormat(100), k1.club_city);
          club.DB.Param(cmd, "@club_state", new StringFormat(100), k1.club_state);
          club.DB.Param(cmd, "@club_zip", new StringFormat(100), k1.club_zip);
          club.DB.Param(cmd, "@ssn", new StringFormat(100), k1.ssn);
          club.DB.Param(cmd, "@name", new StringFormat(100), k1.name);
          club.DB.Param(cmd, "@address", new StringFormat(100), k1.address);
          club.DB.Param(cmd, "@city", new StringFormat(100), k1.city);
          club.DB.Param(cmd, "@state", new StringFormat(100), k1.state);
          club.DB.Param(cmd, "@zip", new StringFormat(100), k1.zip);
          club.DB.Param(cmd, "@irs_center", new StringFormat(100), k1.irs_center);
          // The c_ check boxes are passed as they stand, with no format argument, like the two key
          // values.
          club.DB.Param(cmd, "@c_general", k1.c_general);
          club.DB.Param(cmd, "@c_limited", k1.c_limited);
          club.DB.Param(cmd, "@c_domestic", k1.c_domestic);
          club.DB.Param(cmd, "@partner_type", new StringFormat(100), k1.partner_type);
          // Each double is converted to decimal before binding with DecimalFormat(19, 6).
          // Converting NaN, infinity or a value outside decimal's range throws OverflowException,
          // so these fields must hold finite amounts. For example, 0.125 becomes 0.125m.
          club.DB.Param(cmd, "@d1_1", new DecimalFormat(19, 6), (decimal)k1.d1_1);
          club.DB.Param(cmd, "@d1_2", new DecimalFormat(19, 6), (decimal)k1.d1_2);
          club.DB.Param(cmd, "@d1_3", new DecimalFormat(19, 6), (decimal)k1.d1_3);
          club.DB.Param(cmd, "@d2_1", new DecimalFormat(19, 6), (decimal)k1.d2_1);
          club.DB.Param(cmd, "@d2_2", new DecimalFormat(19, 6), (decimal)k1.d2_2);
          club.DB.Param(cmd, "@d2_3", new DecimalFormat(19, 6), (decimal)k1.d2_3);
          // The resident state is stored as text next to the partner's address fields.
          club.DB.Param(cmd, "@res_state", new StringFormat(100), k1.res_state);
          club.DB.Param(cmd, "@c_apportionment", k1.c_apportionment);
          // app_percentage is bound as text with StringFormat(100), not as a decimal, so it is
          // stored exactly as the object holds it.
          club.DB.Param(cmd, "@app_percentage", new StringFormat(100), k1.app_percentage);
          club.DB.Param(cmd, "@c_final", k1.c_final);
          club.DB.Param(cmd, "@c_amended", k1.c_amended);
          club.DB.Param(cmd, "@line5", new DecimalFormat(19, 6), (decimal)k1.line5);
          club.DB.Param(cmd, "@line5_2", new DecimalFormat(19, 6), (decimal)k1.line5_2);
          club.DB.Param(cmd, "@line5_3", new DecimalFormat(19, 6), (decimal)k1.line5_3);
          // The _4 values are strings, bound with StringFormat(100), while the plain, _2 and _3
          // values of the same line are decimals.
          club.DB.Param(cmd, "@line5_4", new StringFormat(100), k1.line5_4);
          club.DB.Param(cmd, "@line6", new DecimalFormat(19, 6), (decimal)k1.line6);
          club.DB.Param(cmd, "@line6_3", new DecimalFormat(19, 6), (decimal)k1.line6_3);
          club.DB.Param(cmd, "@line6_4", new StringFormat(100), k1.line6_4);
          club.DB.Param(cmd, "@line8", new DecimalFormat(19, 6), (decimal)k1.line8);
          club.DB.Param(cmd, "@line8_3", new DecimalFormat(19, 6), (decimal)k1.line8_3);
          club.DB.Param(cmd, "@line8_4", new StringFormat(100), k1.line8_4);
          club.DB.Param(cmd, "@line9", new DecimalFormat(19, 6), (decimal)k1.line9);
          club.DB.Param(cmd, "@line9_3", new DecimalFormat(19, 6), (decimal)k1.line9_3);
          club.DB.Param(cmd, "@line9_4", new StringFormat(100), k1.line9_4);
          club.DB.Param(cmd, "@line11_text", new StringFormat(100), k1.line11_text);
          club.DB.Param(cmd, "@line11", new DecimalFormat(19, 6), (decimal)k1.line11);
          club.DB.Param(cmd, "@line11_3", new DecimalFormat(19, 6), (decimal)k1.line11_3);
          club.DB.Param(cmd, "@line11_4", new StringFormat(100), k1.line11_4);
          club.DB.Param(cmd, "@line13a_text", new StringFormat(100), k1.line13a_text);
          club.DB.Param(cmd, "@line13a", new DecimalFormat(19, 6), (decimal)k1.line13a);
          club.DB.Param(cmd, "@line13a_3", new DecimalFormat(19, 6), (decimal)k1.line13a_3);
          club.DB.Param(cmd, "@line13a_4", new StringFormat(100), k1.line13a_4);
          club.DB.Param(cmd, "@line13b_text", new StringFormat(100), k1.line13b_text);
          club.DB.Param(cmd, "@line13b", new DecimalFormat(19, 6), (decimal)k1.line13b);
          club.DB.Param(cmd, "@line13b_3", new DecimalFormat(19, 6), (decimal)k1.line13b_3);
          club.DB.Param(cmd, "@line13b_4", new StringFormat(100), k1.line13b_4);
          club.DB.Param(cmd, "@line13c_text", new StringFormat(100), k1.line13c_text);
          club.DB.Param(cmd, "@line13c", new DecimalFormat(19, 6), (decimal)k1.line13c);
          club.DB.Param(cmd, "@line13c_3", new DecimalFormat(19, 6), (decimal)k1.line13c_3);
          club.DB.Param(cmd, "@line13c_4", new StringFormat(100), k1.line13c_4);
          club.DB.Param(cmd, "@line16a_text", new StringFormat(100), k1.line16a_text);
          club.DB.Param(cmd, "@line16a", new DecimalFormat(19, 6), (decimal)k1.line16a);
          club.DB.Param(cmd, "@line16a_3", new DecimalFormat(19, 6), (decimal)k1.line16a_3);
          club.DB.Param(cmd, "@line16a_4", new StringFormat(100), k1.line16a_4);
          club.DB.Param(cmd, "@line16b_text", new StringFormat(100), k1.line16b_text);
          club.DB.Param(cmd, "@line16b", new DecimalFormat(19, 6), (decimal)k1.line16b);
          club.DB.Param(cmd, "@line16b_3", new DecimalFormat(19, 6), (decimal)k1.line16b_3);
          club.DB.Param(cmd, "@line16b_4", new StringFormat(100), k1.line16b_4);
          club.DB.Param(cmd, "@line16c_text", new StringFormat(100), k1.line16c_text);
          club.DB.Param(cmd, "@line16c", new DecimalFormat(19, 6), (decimal)k1.line16c);
          club.DB.Param(cmd, "@line16c_3", new DecimalFormat(19, 6), (decimal)k1.line16c_3);
          club.DB.Param(cmd, "@line16c_4", new StringFormat(100), k1.line16c_4);
          club.DB.Param(cmd, "@line18a", new DecimalFormat(19, 6), (decimal)k1.line18a);
          club.DB.Param(cmd, "@line18a_2", new DecimalFormat(19, 6), (decimal)k1.line18a_2);
          club.DB.Param(cmd, "@line18a_3", new DecimalFormat(19, 6), (decimal)k1.line18a_3);
          club.DB.Param(cmd, "@line18b", new DecimalFormat(19, 6), (decimal)k1.line18b);
          club.DB.Param(cmd, "@line18b_2", new DecimalFormat(19, 6), (decimal)k1.line18b_2);
          club.DB.Param(cmd, "@line18b_3", new DecimalFormat(19, 6), (decimal)k1.line18b_3);
          club.DB.Param(cmd, "@line18c", new DecimalFormat(19, 6), (decimal)k1.line18c);
          club.DB.Param(cmd, "@line18c_2", new DecimalFormat(19, 6), (decimal)k1.line18c_2);
          club.DB.Param(cmd, "@line18c_3", new DecimalFormat(19, 6), (decimal)k1.line18c_3);
          club.DB.Param(cmd, "@line19a_text", new StringFormat(100), k1.line19a_text);
          club.DB.Param(cmd, "@line19a", new DecimalFormat(19, 6), (decimal)k1.line19a);
          club.DB.Param(cmd, "@line19a_2", new DecimalFormat(19, 6), (decimal)k1.line19a_2);
          club.DB.Param(cmd, "@line19a_3", new DecimalFormat(19, 6), (decimal)k1.line19a_3);
          club.DB.Param(cmd, "@line19b_text", new StringFormat(100), k1.line19b_text);
          club.DB.Param(cmd, "@line19b", new DecimalFormat(19, 6), (decimal)k1.line19b);
          club.DB.Param(cmd, "@line19b_2", new DecimalFormat(19, 6), (decimal)k1.line19b_2);
          club.DB.Param(cmd, "@line19b_3", new DecimalFormat(19, 6), (decimal)k1.line19b_3);
          club.DB.Param(cmd, "@line20_text", new StringFormat(100), k1.line20_text);
          club.DB.Param(cmd, "@line20", new DecimalFormat(19, 6), (decimal)k1.line20);
          club.DB.Param(cmd, "@line20_2", new DecimalFormat(19, 6), (decimal)k1.line20_2);
          club.DB.Param(cmd, "@line20_3", new DecimalFormat(19, 6), (decimal)k1.line20_3);
          club.DB.Param(cmd, "@line21", new DecimalFormat(19, 6), (decimal)k1.line21);

          // The returned row count is not checked. Any provider error, such as a rejected value or
          // a key conflict, comes out of this call as an exception.
          cmd.ExecuteNonQuery();

        }
      #endregion

    } // Class ReportTaxPrinter2011.
}
