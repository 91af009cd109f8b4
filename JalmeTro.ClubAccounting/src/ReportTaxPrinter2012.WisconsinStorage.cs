/*
 * Reads and writes a club's WI tax rows in two tables: ICA_TAX12_WI_1065 holds club-level figures
 * and ICA_TAX12_WI_K1 holds per-member rows. get1065_WI copies the club's row into a C1065WI.
 * AlreadyGenerated_WI runs the same query only to learn whether such a row exists. InsertK1_WI
 * writes one member's CK1_WI as a new K1 row. All three build table names from club.DB.Prefix and
 * key rows by club.ID, so they need the class's club field to be set with an open database before
 * they are called.
 */
using System.Data;
using System.Web;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting {
    public partial class ReportTaxPrinter2012 : Report {

        #region Wisconsin Functions
        /// <summary>
        /// Returns the club's 1065 data as a C1065WI. The result is never null: when no row
        /// matches, the object comes back as constructed, with none of the assignments below
        /// applied. When several rows match, only the first row the reader returns is used. Callers
        /// that must tell "no row" apart from "row of defaults" should call AlreadyGenerated_WI
        /// first, because this method gives no signal of its own.
        /// </summary>
        public C1065WI get1065_WI ()
        {
            // Created before the query so that the no-row path still has an object to return.
            C1065WI data = new C1065WI();
            // Only the table prefix is concatenated into the SQL. The club value goes in as a
            // bound parameter, so the statement text is the same for every club.
            IDbCommand cmdSel = club.DB.Cmd (
                "select *" +
                "   from " + club.DB.Prefix + "ICA_TAX12_WI_1065" +
                "   where twi1_club =      @club");
            // Binds @club with no format argument, unlike the typed string and decimal bindings in
            // InsertK1_WI.
            club.DB.Param(cmdSel, "@club", club.ID);
            
            // The using block disposes the reader on every exit path, including an exception
            // thrown by any of the casts below.
            using (IDataReader rd = cmdSel.ExecuteReader()) {
                // A single Read, not a loop: any rows after the first are ignored.
                if (rd.Read()) {
                    // Direct casts from the reader's object value. A NULL column comes back as
                    // DBNull, and casting DBNull to string throws InvalidCastException, so every
                    // text column read here must be non-null in the table.
                    data.club_name = (string)rd["twi1_club_name"];
                    data.club_ein = (string)rd["twi1_club_ein"];
                    data.club_address = (string)rd["twi1_club_address"];
                    data.club_business_code = (string)rd["twi1_club_business_code"];
                    data.club_city = (string)rd["twi1_club_city"];
                    data.club_state = (string)rd["twi1_club_state"];
                    data.club_zip = (string)rd["twi1_club_zip"];
                    data.club_formation_state = (string)rd["twi1_club_formation_state"];
                    data.club_formation_year = (string)rd["twi1_club_formation_year"];
                    data.contact_person = (string)rd["twi1_contact_person"];
                    data.contact_phone = (string)rd["twi1_contact_phone"];
                    data.contact_fax = (string)rd["twi1_contact_fax"];

                    // Flags are unboxed straight to bool, which only works when the provider
                    // returns a boxed Boolean for these columns. Any other boxed type, or DBNull,
                    // throws.
                    data.c1_partnership = (bool)rd["twi1_c1_partnership"];
                    data.c2_llp = (bool)rd["twi1_c2_llp"];
                    data.c3_lp = (bool)rd["twi1_c3_lp"];
                    data.c4_llc = (bool)rd["twi1_c4_llc"];
                    data.c5_other = (bool)rd["twi1_c5_other"];
                    data.c_amended = (bool)rd["twi1_c_amended"];
                    data.c_final = (bool)rd["twi1_c_final"];
                    // The partner counts must come back as a boxed Int32. A boxed Int64 or Int16
                    // would make this cast throw.
                    data.num_partners = (int)rd["twi1_num_partners"];
                    data.num_nonres_partners = (int)rd["twi1_num_nonres_partners"];

                    // Each amount is unboxed as decimal first, then converted to double. Unboxing
                    // must name the exact boxed type, so a direct (double) cast on a decimal
                    // column would throw. The double conversion can drop digits past about 15 to
                    // 17 significant places. For example, 1234.567890 read as a decimal becomes
                    // the double 1234.56789.
                    data.line5 = (double)(decimal)rd["twi1_line5"];
                    data.line5_2 = (double)(decimal)rd["twi1_line5_2"];
                    data.line5_3 = (double)(decimal)rd["twi1_line5_3"];
                    data.line6 = (double)(decimal)rd["twi1_line6"];
                    data.line6_3 = (double)(decimal)rd["twi1_line6_3"];
                    data.line8 = (double)(decimal)rd["twi1_line8"];
                    data.line8_3 = (double)(decimal)rd["twi1_line8_3"];
                    data.line9 = (double)(decimal)rd["twi1_line9"];
                    data.line9_3 = (double)(decimal)rd["twi1_line9_3"];
                    data.line11 = (double)(decimal)rd["twi1_line11"];
                    data.line11_3 = (double)(decimal)rd["twi1_line11_3"];
                    data.line13a = (double)(decimal)rd["twi1_line13a"];
                    data.line13a_3 = (double)(decimal)rd["twi1_line13a_3"];
                    data.line13d = (double)(decimal)rd["twi1_line13d"];
                    data.line13d_3 = (double)(decimal)rd["twi1_line13d_3"];
                    data.line16d = (double)(decimal)rd["twi1_line16d"];
                    data.line16d_3 = (double)(decimal)rd["twi1_line16d_3"];
                    data.line16l = (double)(decimal)rd["twi1_line16l"];
                    data.line16l_3 = (double)(decimal)rd["twi1_line16l_3"];
                    // The paid flag sits among the amounts in the table, but it is read as a bool
                    // like the other flags.
                    data.c_paid = (bool)rd["twi1_c_paid"];
                    data.line_18a = (double)(decimal)rd["twi1_line_18a"];
                    data.line_18a_2 = (double)(decimal)rd["twi1_line_18a_2"];
                    data.line_18a_3 = (double)(decimal)rd["twi1_line_18a_3"];
                    data.line_18c = (double)(decimal)rd["twi1_line_18c"];
                    data.line_18c_3 = (double)(decimal)rd["twi1_line_18c_3"];

                    // The 19a and 19b pairs follow the same decimal-to-double pattern. Each plain
                    // column has a matching _3 column and no _2 column.
                    data.line_19a = (double)(decimal)rd["twi1_line_19a"];
                    data.line_19a_3 = (double)(decimal)rd["twi1_line_19a_3"];
                    data.line_19b = (double)(decimal)rd["twi1_line_19b"];
                    data.line_19b_3 = (double)(decimal)rd["twi1_line_19b_3"];

                    // 20a has _2 and _3 variants, while 20b has only _3. Each value is copied into
                    // the field of the same name.
                    data.line_20a = (double)(decimal)rd["twi1_line_20a"];
                    data.line_20a_2 = (double)(decimal)rd["twi1_line_20a_2"];
                    data.line_20a_3 = (double)(decimal)rd["twi1_line_20a_3"];
                    data.line_20b = (double)(decimal)rd["twi1_line_20b"];
                    data.line_20b_3 = (double)(decimal)rd["twi1_line_20b_3"];

                    data.line_21 = (double)(decimal)rd["twi1_line_21"];
                    data.line_21_3 = (double)(decimal)rd["twi1_line_21_3"];

                    data.line_22_3 = (double)(decimal)rd["twi1_line_22_3"];

                    // The three att_col columns are amounts and use the same decimal-to-double
                    // conversion.
                    data.att_col1 = (double)(decimal)rd["twi1_att_col1"];
                    data.att_col2 = (double)(decimal)rd["twi1_att_col2"];
                    data.att_col3 = (double)(decimal)rd["twi1_att_col3"];
                } // if
            } // using
            // Reached both after a successful read and when no row matched. The returned object
            // looks the same in both cases apart from the assigned fields.
            return data;
        } // get1065_WI
        
        /// <summary>
        /// Returns true when at least one 1065 row exists for this club, and false otherwise. It
        /// uses the same query text as get1065_WI. The whole row is fetched, but only whether a
        /// first row exists is checked, so no column casts can fail here.
        /// </summary>
        public bool AlreadyGenerated_WI () {
            IDbCommand cmd = club.DB.Cmd (
                "select *" +
                "   from " + club.DB.Prefix + "ICA_TAX12_WI_1065" +
                "   where twi1_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);
            
            // The using block disposes the reader even on the early return inside it.
            using (IDataReader rd = cmd.ExecuteReader()) {
                if (rd.Read()) {
                    // Returning from inside the using still runs the reader's Dispose before
                    // control leaves the method.
                    return true;
                } // if
            } // using
            // Reached only when Read finds no row for this club.
            return false;
        } // AlreadyGenerated_WI
        
        /// <summary>
        /// Writes one new K1 row for the member and club carried by k1. Every column in the list
        /// below has a parameter of the same name in the values list and one Param call further
        /// down. Adding or removing a column means editing all three places in the same order, or
        /// the statement will fail or bind values to the wrong columns. No existing-row check runs
        /// before the insert.
        /// </summary>
        private void InsertK1_WI (CK1_WI k1) {
            // The member key stored in twi2_member comes from k1 itself, not from a separate
            // argument.
            int member = k1.memId;

            // The column list and the values list are written in the same order, pairing each
            // column with its @-parameter by position. The two lists must keep the same count.
            IDbCommand cmdIns = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX12_WI_K1" +
                "   (    twi2_club         , 	twi2_member       " +
                "    ,    twi2_club_ein 		  " +
                "    ,    twi2_club_name 		  " +
                "    ,    twi2_club_address 		  " +
                "    ,    twi2_club_city 		  " +
                "    ,    twi2_club_state 		  " +
                "    ,    twi2_club_zip 		  " +
                "    ,    twi2_ssn 		  " +
                "    ,    twi2_name 		  " +
                "    ,    twi2_address 		  " +
                "    ,    twi2_city 		  " +
                "    ,    twi2_state 		  " +
                "    ,    twi2_zip 		  " +
                "    ,    twi2_irs_center 		  " +
                "    ,    twi2_c_general 		  " +
                "    ,    twi2_c_limited 		  " +
                "    ,    twi2_c_domestic 		  " +
                "    ,    twi2_partner_type 		  " +
                "    ,    twi2_d1_1 		  " +
                "    ,    twi2_d1_2 		  " +
                "    ,    twi2_d1_3 		  " +
                "    ,    twi2_d2_1 		  " +
                "    ,    twi2_d2_2 		  " +
                "    ,    twi2_d2_3 		  " +
                "    ,    twi2_res_state 		  " +
                "    ,    twi2_c_apportionment 		  " +
                "    ,    twi2_app_percentage 		  " +
                "    ,    twi2_c_final 		  " +
                "    ,    twi2_c_amended 		  " +
                "    ,    twi2_line5 		  " +
                "    ,    twi2_line5_2 		  " +
                "    ,    twi2_line5_3 		  " +
                "    ,    twi2_line5_4 		  " +
                "    ,    twi2_line6 		  " +
                "    ,    twi2_line6_3 		  " +
                "    ,    twi2_line6_4 		  " +
                "    ,    twi2_line8 		  " +
                "    ,    twi2_line8_3 		  " +
                "    ,    twi2_line8_4 		  " +
                "    ,    twi2_line9 		  " +
                "    ,    twi2_line9_3 		  " +
                "    ,    twi2_line9_4 		  " +
                "    ,    twi2_line11_text 		  " +
                "    ,    twi2_line11 		  " +
                "    ,    twi2_line11_3 		  " +
                "    ,    twi2_line11_4 		  " +
                "    ,    twi2_line13a_text 		  " +
                "    ,    twi2_line13a 		  " +
                "    ,    twi2_line13a_3 		  " +
                "    ,    twi2_line13a_4 		  " +
                "    ,    twi2_line13b_text 		  " +
                "    ,    twi2_line13b 		  " +
                "    ,    twi2_line13b_3 		  " +
                "    ,    twi2_line13b_4 		  " +
                "    ,    twi2_line13c_text 		  " +
                "    ,    twi2_line13c 		  " +
                "    ,    twi2_line13c_3 		  " +
                "    ,    twi2_line13c_4 		  " +
                "    ,    twi2_line16a_text 		  " +
                "    ,    twi2_line16a 		  " +
                "    ,    twi2_line16a_3 		  " +
                "    ,    twi2_line16a_4 		  " +
                "    ,    twi2_line16b_text 		  " +
                "    ,    twi2_line16b 		  " +
                "    ,    twi2_line16b_3 		  " +
                "    ,    twi2_line16b_4 		  " +
                "    ,    twi2_line16c_text 		  " +
                "    ,    twi2_line16c 		  " +
                "    ,    twi2_line16c_3 		  " +
                "    ,    twi2_line16c_4 		  " +
                "    ,    twi2_line18a 		  " +
                "    ,    twi2_line18a_2 		  " +
                "    ,    twi2_line18a_3 		  " +
                "    ,    twi2_line18b 		  " +
                "    ,    twi2_line18b_2 		  " +
                "    ,    twi2_line18b_3 		  " +
                "    ,    twi2_line18c 		  " +
                "    ,    twi2_line18c_2 		  " +
                "    ,    twi2_line18c_3 		  " +
                "    ,    twi2_line19a_text 		  " +
                "    ,    twi2_line19a 		  " +
                "    ,    twi2_line19a_2 		  " +
                "    ,    twi2_line19a_3 		  " +
                "    ,    twi2_line19b_text 		  " +
                "    ,    twi2_line19b 		  " +
                "    ,    twi2_line19b_2 		  " +
                "    ,    twi2_line19b_3 		  " +
                "    ,    twi2_line20_text 		  " +
                "    ,    twi2_line20 		  " +
                "    ,    twi2_line20_2 		  " +
                "    ,    twi2_line20_3 		  " +
                "    ,    twi2_line21 		  " +
                "    )  values " +
                "   (    @club         , 	@member       " +
                "    ,    @club_ein 		  " +
                "    ,    @club_name 		  " +
                "    ,    @club_address 		  " +
                "    ,    @club_city 		  " +
                "    ,    @club_state 		  " +
                "    ,    @club_zip 		  " +
                "    ,    @ssn 		  " +
                "    ,    @name 		  " +
                "    ,    @address 		  " +
                "    ,    @city 		  " +
                "    ,    @state 		  " +
                "    ,    @zip 		  " +
                "    ,    @irs_center 		  " +
                "    ,    @c_general 		  " +
                "    ,    @c_limited 		  " +
                "    ,    @c_domestic 		  " +
                "    ,    @partner_type 		  " +
                "    ,    @d1_1 		  " +
                "    ,    @d1_2 		  " +
                "    ,    @d1_3 		  " +
                "    ,    @d2_1 		  " +
                "    ,    @d2_2 		  " +
                "    ,    @d2_3 		  " +
                "    ,    @res_state 		  " +
                "    ,    @c_apportionment 		  " +
                "    ,    @app_percentage 		  " +
                "    ,    @c_final 		  " +
                "    ,    @c_amended 		  " +
                "    ,    @line5 		  " +
                "    ,    @line5_2 		  " +
                "    ,    @line5_3 		  " +
                "    ,    @line5_4 		  " +
                "    ,    @line6 		  " +
                "    ,    @line6_3 		  " +
                "    ,    @line6_4 		  " +
                "    ,    @line8 		  " +
                "    ,    @line8_3 		  " +
                "    ,    @line8_4 		  " +
                "    ,    @line9 		  " +
                "    ,    @line9_3 		  " +
                "    ,    @line9_4 		  " +
                "    ,    @line11_text 		  " +
                "    ,    @line11 		  " +
                "    ,    @line11_3 		  " +
                "    ,    @line11_4 		  " +
                "    ,    @line13a_text 		  " +
                "    ,    @line13a 		  " +
                "    ,    @line13a_3 		  " +
                "    ,    @line13a_4 		  " +
                "    ,    @line13b_text 		  " +
                "    ,    @line13b 		  " +
                "    ,    @line13b_3 		  " +
                "    ,    @line13b_4 		  " +
                "    ,    @line13c_text 		  " +
                "    ,    @line13c 		  " +
                "    ,    @line13c_3 		  " +
                "    ,    @line13c_4 		  " +
                "    ,    @line16a_text 		  " +
                "    ,    @line16a 		  " +
                "    ,    @line16a_3 		  " +
                "    ,    @line16a_4 		  " +
                "    ,    @line16b_text 		  " +
                "    ,    @line16b 		  " +
                "    ,    @line16b_3 		  " +
                "    ,    @line16b_4 		  " +
                "    ,    @line16c_text 		  " +
                "    ,    @line16c 		  " +
                "    ,    @line16c_3 		  " +
                "    ,    @line16c_4 		  " +
                "    ,    @line18a 		  " +
                "    ,    @line18a_2 		  " +
                "    ,    @line18a_3 		  " +
                "    ,    @line18b 		  " +
                "    ,    @line18b_2 		  " +
                "    ,    @line18b_3 		  " +
                "    ,    @line18c 		  " +
                "    ,    @line18c_2 		  " +
                "    ,    @line18c_3 		  " +
                "    ,    @line19a_text 		  " +
                "    ,    @line19a 		  " +
                "    ,    @line19a_2 		  " +
                "    ,    @line19a_3 		  " +
                "    ,    @line19b_text 		  " +
                "    ,    @line19b 		  " +
                "    ,    @line19b_2 		  " +
                "    ,    @line19b_3 		  " +
                "    ,    @line20_text 		  " +
                "    ,    @line20 		  " +
                "    ,    @line20_2 		  " +
                "    ,    @line20_3 		  " +
                "    ,    @line21 		  " +
                "    ) ");
            // As in the select, club and member are bound without a format argument. Club comes
            // from this instance and member from k1.memId.
            club.DB.Param(cmdIns, "@club", club.ID);
            club.DB.Param(cmdIns, "@member", member);
            // Each text value is bound with a StringFormat(100) argument. The club identity fields
            // come from k1, not from the 1065 row, so this row holds whatever values the caller
            // placed in k1.
            club.DB.Param(cmdIns, "@club_ein", new StringFormat(100), k1.club_ein);
            club.DB.Param(cmdIns, "@club_name", new StringFormat(100), k1.club_name);
            club.DB.Param(cmdIns, "@club_address", new StringFormat(100), k1.club_address);
            club.DB.Param(cmdIns, "@club_city", new StringFormat(100), k1.club_city);
            club.DB.Param(cmdIns, "@club_state", new StringFormat(100), k1.club_state);
            club.DB.Param(cmdIns, "@club_zip", new StringFormat(100), k1.club_zip);
            club.DB.Param(cmdIns, "@ssn", new StringFormat(100), k1.ssn);
            club.DB.Param(cmdIns, "@name", new StringFormat(100), k1.name);
            club.DB.Param(cmdIns, "@address", new StringFormat(100), k1.address);
            club.DB.Param(cmdIns, "@city", new StringFormat(100), k1.city);
            club.DB.Param(cmdIns, "@state", new StringFormat(100), k1.state);
            club.DB.Param(cmdIns, "@zip", new StringFormat(100), k1.zip);
            club.DB.Param(cmdIns, "@irs_center", new StringFormat(100), k1.irs_center);
            // The three checkbox values are bound as plain values with no format argument, the
            // same way as club and member.
            club.DB.Param(cmdIns, "@c_general", k1.c_general);
            club.DB.Param(cmdIns, "@c_limited", k1.c_limited);
            club.DB.Param(cmdIns, "@c_domestic", k1.c_domestic);
            // partner_type is stored as text, unlike the bool flags on either side of it.
            club.DB.Param(cmdIns, "@partner_type", new StringFormat(100), k1.partner_type);
            // Double fields are cast to decimal before binding with DecimalFormat(19, 6). This
            // cast throws OverflowException when the double is NaN, infinity or outside decimal's
            // range. An ordinary value such as 0.25 becomes 0.25m unchanged.
            club.DB.Param(cmdIns, "@d1_1", new DecimalFormat(19, 6), (decimal)k1.d1_1);
            club.DB.Param(cmdIns, "@d1_2", new DecimalFormat(19, 6), (decimal)k1.d1_2);
            club.DB.Param(cmdIns, "@d1_3", new DecimalFormat(19, 6), (decimal)k1.d1_3);
            club.DB.Param(cmdIns, "@d2_1", new DecimalFormat(19, 6), (decimal)k1.d2_1);
            club.DB.Param(cmdIns, "@d2_2", new DecimalFormat(19, 6), (decimal)k1.d2_2);
            club.DB.Param(cmdIns, "@d2_3", new DecimalFormat(19, 6), (decimal)k1.d2_3);
            // res_state is bound as text with the same StringFormat(100) used for the other
            // strings.
            club.DB.Param(cmdIns, "@res_state", new StringFormat(100), k1.res_state);
            // The apportionment flag is a plain bool binding, like c_final and c_amended just
            // below.
            club.DB.Param(cmdIns, "@c_apportionment", k1.c_apportionment);
            // app_percentage is bound as a string, not as a decimal amount, so it is stored
            // exactly as the caller formatted it.
            club.DB.Param(cmdIns, "@app_percentage", new StringFormat(100), k1.app_percentage);
            club.DB.Param(cmdIns, "@c_final", k1.c_final);
            club.DB.Param(cmdIns, "@c_amended", k1.c_amended);
            club.DB.Param(cmdIns, "@line5", new DecimalFormat(19, 6), (decimal)k1.line5);
            club.DB.Param(cmdIns, "@line5_2", new DecimalFormat(19, 6), (decimal)k1.line5_2);
            club.DB.Param(cmdIns, "@line5_3", new DecimalFormat(19, 6), (decimal)k1.line5_3);
            club.DB.Param(cmdIns, "@line5_4", new StringFormat(100), k1.line5_4);
            club.DB.Param(cmdIns, "@line6", new DecimalFormat(19, 6), (decimal)k1.line6);
            club.DB.Param(cmdIns, "@line6_3", new DecimalFormat(19, 6), (decimal)k1.line6_3);
            club.DB.Param(cmdIns, "@line6_4", new StringFormat(100), k1.line6_4);
            club.DB.Param(cmdIns, "@line8", new DecimalFormat(19, 6), (decimal)k1.line8);
            club.DB.Param(cmdIns, "@line8_3", new DecimalFormat(19, 6), (decimal)k1.line8_3);
            club.DB.Param(cmdIns, "@line8_4", new StringFormat(100), k1.line8_4);
            club.DB.Param(cmdIns, "@line9", new DecimalFormat(19, 6), (decimal)k1.line9);
            club.DB.Param(cmdIns, "@line9_3", new DecimalFormat(19, 6), (decimal)k1.line9_3);
            club.DB.Param(cmdIns, "@line9_4", new StringFormat(100), k1.line9_4);
            // The _text columns hold a text label bound beside each numeric line value. They
            // follow the same StringFormat(100) pattern.
            club.DB.Param(cmdIns, "@line11_text", new StringFormat(100), k1.line11_text);
            club.DB.Param(cmdIns, "@line11", new DecimalFormat(19, 6), (decimal)k1.line11);
            club.DB.Param(cmdIns, "@line11_3", new DecimalFormat(19, 6), (decimal)k1.line11_3);
            club.DB.Param(cmdIns, "@line11_4", new StringFormat(100), k1.line11_4);
            club.DB.Param(cmdIns, "@line13a_text", new StringFormat(100), k1.line13a_text);
            club.DB.Param(cmdIns, "@line13a", new DecimalFormat(19, 6), (decimal)k1.line13a);
            club.DB.Param(cmdIns, "@line13a_3", new DecimalFormat(19, 6), (decimal)k1.line13a_3);
            club.DB.Param(cmdIns, "@line13a_4", new StringFormat(100), k1.line13a_4);
            club.DB.Param(cmdIns, "@line13b_text", new StringFormat(100), k1.line13b_text);
            club.DB.Param(cmdIns, "@line13b", new DecimalFormat(19, 6), (decimal)k1.line13b);
            club.DB.Param(cmdIns, "@line13b_3", new DecimalFormat(19, 6), (decimal)k1.line13b_3);
            club.DB.Param(cmdIns, "@line13b_4", new StringFormat(100), k1.line13b_4);
            club.DB.Param(cmdIns, "@line13c_text", new StringFormat(100), k1.line13c_text);
            club.DB.Param(cmdIns, "@line13c", new DecimalFormat(19, 6), (decimal)k1.line13c);
            club.DB.Param(cmdIns, "@line13c_3", new DecimalFormat(19, 6), (decimal)k1.line13c_3);
            club.DB.Param(cmdIns, "@line13c_4", new StringFormat(100), k1.line13c_4);
            club.DB.Param(cmdIns, "@line16a_text", new StringFormat(100), k1.line16a_text);
            club.DB.Param(cmdIns, "@line16a", new DecimalFormat(19, 6), (decimal)k1.line16a);
            club.DB.Param(cmdIns, "@line16a_3", new DecimalFormat(19, 6), (decimal)k1.line16a_3);
            club.DB.Param(cmdIns, "@line16a_4", new StringFormat(100), k1.line16a_4);
            club.DB.Param(cmdIns, "@line16b_text", new StringFormat(100), k1.line16b_text);
            club.DB.Param(cmdIns, "@line16b", new DecimalFormat(19, 6), (decimal)k1.line16b);
            club.DB.Param(cmdIns, "@line16b_3", new DecimalFormat(19, 6), (decimal)k1.line16b_3);
            club.DB.Param(cmdIns, "@line16b_4", new StringFormat(100), k1.line16b_4);
            club.DB.Param(cmdIns, "@line16c_text", new StringFormat(100), k1.line16c_text);
            club.DB.Param(cmdIns, "@line16c", new DecimalFormat(19, 6), (decimal)k1.line16c);
            club.DB.Param(cmdIns, "@line16c_3", new DecimalFormat(19, 6), (decimal)k1.line16c_3);
            club.DB.Param(cmdIns, "@line16c_4", new StringFormat(100), k1.line16c_4);
            club.DB.Param(cmdIns, "@line18a", new DecimalFormat(19, 6), (decimal)k1.line18a);
            club.DB.Param(cmdIns, "@line18a_2", new DecimalFormat(19, 6), (decimal)k1.line18a_2);
            club.DB.Param(cmdIns, "@line18a_3", new DecimalFormat(19, 6), (decimal)k1.line18a_3);
            club.DB.Param(cmdIns, "@line18b", new DecimalFormat(19, 6), (decimal)k1.line18b);
            club.DB.Param(cmdIns, "@line18b_2", new DecimalFormat(19, 6), (decimal)k1.line18b_2);
            club.DB.Param(cmdIns, "@line18b_3", new DecimalFormat(19, 6), (decimal)k1.line18b_3);
            club.DB.Param(cmdIns, "@line18c", new DecimalFormat(19, 6), (decimal)k1.line18c);
            club.DB.Param(cmdIns, "@line18c_2", new DecimalFormat(19, 6), (decimal)k1.line18c_2);
            club.DB.Param(cmdIns, "@line18c_3", new DecimalFormat(19, 6), (decimal)k1.line18c_3);
            club.DB.Param(cmdIns, "@line19a_text", new StringFormat(100), k1.line19a_text);
            club.DB.Param(cmdIns, "@line19a", new DecimalFormat(19, 6), (decimal)k1.line19a);
            club.DB.Param(cmdIns, "@line19a_2", new DecimalFormat(19, 6), (decimal)k1.line19a_2);
            club.DB.Param(cmdIns, "@line19a_3", new DecimalFormat(19, 6), (decimal)k1.line19a_3);
            club.DB.Param(cmdIns, "@line19b_text", new StringFormat(100), k1.line19b_text);
            club.DB.Param(cmdIns, "@line19b", new DecimalFormat(19, 6), (decimal)k1.line19b);
            club.DB.Param(cmdIns, "@line19b_2", new DecimalFormat(19, 6), (decimal)k1.line19b_2);
            club.DB.Param(cmdIns, "@line19b_3", new DecimalFormat(19, 6), (decimal)k1.line19b_3);
            club.DB.Param(cmdIns, "@line20_text", new StringFormat(100), k1.line20_text);
            club.DB.Param(cmdIns, "@line20", new DecimalFormat(19, 6), (decimal)k1.line20);
            club.DB.Param(cmdIns, "@line20_2", new DecimalFormat(19, 6), (decimal)k1.line20_2);
            club.DB.Param(cmdIns, "@line20_3", new DecimalFormat(19, 6), (decimal)k1.line20_3);
            // line21 is a single decimal amount with no suffixed companions or text label.
            club.DB.Param(cmdIns, "@line21", new DecimalFormat(19, 6), (decimal)k1.line21);
           
            // Runs the insert. Any database error propagates to the caller, and no transaction or
            // retry is set up here, so inserting K1 rows for several members is not atomic within
            // this method.
            cmdIns.ExecuteNonQuery();
	    } // InsertK1_WI
        #endregion
        
    } // class
} // ns
