/*
 * Copies one CK1_WI object into a single new row of the prefixed ICA_TAX08_WI_K1 table, adding the
 * current club's ID and the member ID carried by the object. InsertK1_WI builds one parameterised
 * INSERT whose column list and placeholder list run in the same order. It then binds every
 * placeholder through club.DB.Param and executes the command once. Text fields, flag fields and
 * amounts are bound with different format arguments, and each amount field is cast to decimal
 * before binding. No value is computed or checked here, so whatever the caller placed in the
 * object is what gets stored.
 */
using System.Data;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2008 : Report
    {
        /// <summary>
        /// Returns nothing and runs the insert at once on the club's DB object. A failure in
        /// creating the command, binding a parameter or executing it surfaces as an exception from
        /// that call. Nothing here reads or deletes an existing row. Two calls with the same k1, or
        /// with two objects sharing a memId, therefore issue two separate inserts, and whether the
        /// second one succeeds is left to the table itself.
        /// </summary>
        private void InsertK1_WI(CK1_WI k1)
        {
            // The member key comes from the object rather than from a separate argument, so the
            // caller has to fill memId before calling. If it was never set, the field's default
            // value is stored as the member. Bound as @member next to club.ID, it ties the row to
            // one member of the current club.
            int memberId = k1.memId;
            // Only the table name is concatenated in, from club.DB.Prefix; every value goes
            // through a named placeholder. The INSERT pairs columns with values by position, so
            // the Nth twi2_ column receives the Nth @ placeholder. Adding, removing or reordering
            // a field means editing both lists at the same position and adding a matching Param
            // call below; otherwise values land in the wrong columns or the statement fails. The
            // tabs and runs of spaces in the literal are only whitespace to SQL.
            IDbCommand DBcmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX08_WI_K1 " +
                " (" +
                " \ttwi2_club \t\t , \ttwi2_member       " +
                " \t,    twi2_club_ein " +
                " \t\t  ,    twi2_club_name " +
                " \t\t  ,    twi2_club_address " +
                " \t\t  ,    twi2_club_city " +
                " \t\t  ,    twi2_club_state " +
                " \t\t  ,    twi2_club_zip " +
                " \t\t  ,    twi2_ssn " +
                " \t\t  ,    twi2_name " +
                " \t\t  ,    twi2_address " +
                " \t\t  ,    twi2_city " +
                " \t\t  ,    twi2_state " +
                " \t\t  ,    twi2_zip " +
                " \t\t  ,    twi2_irs_center " +
                " \t\t  ,    twi2_c_general " +
                " \t\t  ,    twi2_c_limited " +
                " \t\t  ,    twi2_c_domestic " +
                " \t\t  ,    twi2_partner_type " +
                " \t\t  ,    twi2_d1_1 " +
                " \t\t  ,    twi2_d1_2 " +
                " \t\t  ,    twi2_d1_3 " +
                " \t\t  ,    twi2_d2_1 " +
                " \t\t  ,    twi2_d2_2 " +
                " \t\t  ,    twi2_d2_3 " +
                " \t\t  ,    twi2_res_state " +
                " \t\t  ,    twi2_c_apportionment " +
                " \t\t  ,    twi2_app_percentage " +
                " \t\t  ,    twi2_c_final " +
                " \t\t  ,    twi2_c_amended " +
                " \t\t  ,    twi2_line5 " +
                " \t\t  ,    twi2_line5_2 " +
                " \t\t  ,    twi2_line5_3 " +
                " \t\t  ,    twi2_line5_4 " +
                " \t\t  ,    twi2_line6 " +
                " \t\t  ,    twi2_line6_3 " +
                " \t\t  ,    twi2_line6_4 " +
                " \t\t  ,    twi2_line8 " +
                " \t\t  ,    twi2_line8_3 " +
                " \t\t  ,    twi2_line8_4 " +
                " \t\t  ,    twi2_line9 " +
                " \t\t  ,    twi2_line9_3 " +
                " \t\t  ,    twi2_line9_4 " +
                " \t\t  ,    twi2_line11_text " +
                " \t\t  ,    twi2_line11 " +
                " \t\t  ,    twi2_line11_3 " +
                " \t\t  ,    twi2_line11_4 " +
                " \t\t  ,    twi2_line13a_text " +
                " \t\t  ,    twi2_line13a " +
                " \t\t  ,    twi2_line13a_3 " +
                " \t\t  ,    twi2_line13a_4 " +
                " \t\t  ,    twi2_line13b_text " +
                " \t\t  ,    twi2_line13b " +
                " \t\t  ,    twi2_line13b_3 " +
                " \t\t  ,    twi2_line13b_4 " +
                " \t\t  ,    twi2_line13c_text " +
                " \t\t  ,    twi2_line13c " +
                " \t\t  ,    twi2_line13c_3 " +
                " \t\t  ,    twi2_line13c_4 " +
                " \t\t  ,    twi2_line16a_text " +
                " \t\t  ,    twi2_line16a " +
                " \t\t  ,    twi2_line16a_3 " +
                " \t\t  ,    twi2_line16a_4 " +
                " \t\t  ,    twi2_line16b_text " +
                " \t\t  ,    twi2_line16b " +
                " \t\t  ,    twi2_line16b_3 " +
                " \t\t  ,    twi2_line16b_4 " +
                " \t\t  ,    twi2_line16c_text " +
                " \t\t  ,    twi2_line16c " +
                " \t\t  ,    twi2_line16c_3 " +
                " \t\t  ,    twi2_line16c_4 " +
                " \t\t  ,    twi2_line18a " +
                " \t\t  ,    twi2_line18a_2 " +
                " \t\t  ,    twi2_line18a_3 " +
                " \t\t  ,    twi2_line18b " +
                " \t\t  ,    twi2_line18b_2 " +
                " \t\t  ,    twi2_line18b_3 " +
                " \t\t  ,    twi2_line18c " +
                " \t\t  ,    twi2_line18c_2 " +
                " \t\t  ,    twi2_line18c_3 " +
                " \t\t  ,    twi2_line19a_text " +
                " \t\t  ,    twi2_line19a " +
                " \t\t  ,    twi2_line19a_2 " +
                " \t\t  ,    twi2_line19a_3 " +
                " \t\t  ,    twi2_line19b_text " +
                " \t\t  ,    twi2_line19b " +
                " \t\t  ,    twi2_line19b_2 " +
                " \t\t  ,    twi2_line19b_3 " +
                " \t\t  ,    twi2_line20_text " +
                " \t\t  ,    twi2_line20 " +
                " \t\t  ,    twi2_line20_2 " +
                " \t\t  ,    twi2_line20_3 " +
                " \t\t  ,    twi2_line21 " +
                " \t\t  " +
                " \t)  values (   @club         " +
                " \t, \t@member       " +
                " \t,    @club_ein " +
                " \t\t  ,    @club_name " +
                " \t\t  ,    @club_address " +
                " \t\t  ,    @club_city " +
                " \t\t  ,    @club_state " +
                " \t\t  ,    @club_zip " +
                " \t\t  ,    @ssn " +
                " \t\t  ,    @name " +
                " \t\t  ,    @address " +
                " \t\t  ,    @city " +
                " \t\t  ,    @state " +
                " \t\t  ,    @zip " +
                " \t\t  ,    @irs_center " +
                " \t\t  ,    @c_general " +
                " \t\t  ,    @c_limited " +
                " \t\t  ,    @c_domestic " +
                " \t\t  ,    @partner_type " +
                " \t\t  ,    @d1_1 " +
                " \t\t  ,    @d1_2 " +
                " \t\t  ,    @d1_3 " +
                " \t\t  ,    @d2_1 " +
                " \t\t  ,    @d2_2 " +
                " \t\t  ,    @d2_3 " +
                " \t\t  ,    @res_state " +
                " \t\t  ,    @c_apportionment " +
                " \t\t  ,    @app_percentage " +
                " \t\t  ,    @c_final " +
                " \t\t  ,    @c_amended " +
                " \t\t  ,    @line5 " +
                " \t\t  ,    @line5_2 " +
                " \t\t  ,    @line5_3 " +
                " \t\t  ,    @line5_4 " +
                " \t\t  ,    @line6 " +
                " \t\t  ,    @line6_3 " +
                " \t\t  ,    @line6_4 " +
                " \t\t  ,    @line8 " +
                " \t\t  ,    @line8_3 " +
                " \t\t  ,    @line8_4 " +
                " \t\t  ,    @line9 " +
                " \t\t  ,    @line9_3 " +
                " \t\t  ,    @line9_4 " +
                " \t\t  ,    @line11_text " +
                " \t\t  ,    @line11 " +
                " \t\t  ,    @line11_3 " +
                " \t\t  ,    @line11_4 " +
                " \t\t  ,    @line13a_text " +
                " \t\t  ,    @line13a " +
                " \t\t  ,    @line13a_3 " +
                " \t\t  ,    @line13a_4 " +
                " \t\t  ,    @line13b_text " +
                " \t\t  ,    @line13b " +
                " \t\t  ,    @line13b_3 " +
                " \t\t  ,    @line13b_4 " +
                " \t\t  ,    @line13c_text " +
                " \t\t  ,    @line13c " +
                " \t\t  ,    @line13c_3 " +
                " \t\t  ,    @line13c_4 " +
                " \t\t  ,    @line16a_text " +
                " \t\t  ,    @line16a " +
                " \t\t  ,    @line16a_3 " +
                " \t\t  ,    @line16a_4 " +
                " \t\t  ,    @line16b_text " +
                " \t\t  ,    @line16b " +
                " \t\t  ,    @line16b_3 " +
                " \t\t  ,    @line16b_4 " +
                " \t\t  ,    @line16c_text " +
                " \t\t  ,    @line16c " +
                " \t\t  ,    @line16c_3 " +
                " \t\t  ,    @line16c_4 " +
                " \t\t  ,    @line18a " +
                " \t\t  ,    @line18a_2 " +
                " \t\t  ,    @line18a_3 " +
                " \t\t  ,    @line18b " +
                " \t\t  ,    @line18b_2 " +
                " \t\t  ,    @line18b_3 " +
                " \t\t  ,    @line18c " +
                " \t\t  ,    @line18c_2 " +
                " \t\t  ,    @line18c_3 " +
                " \t\t  ,    @line19a_text " +
                " \t\t  ,    @line19a " +
                " \t\t  ,    @line19a_2 " +
                " \t\t  ,    @line19a_3 " +
                " \t\t  ,    @line19b_text " +
                " \t\t  ,    @line19b " +
                " \t\t  ,    @line19b_2 " +
                " \t\t  ,    @line19b_3 " +
                " \t\t  ,    @line20_text " +
                " \t\t  ,    @line20 " +
                " \t\t  ,    @line20_2 " +
                " \t\t  ,    @line20_3 " +
                " \t\t  ,    @line21 " +
                " \t\t  " +
                " \t) "
                );
            // The club and member keys are bound without a format argument, so the Param overload
            // is picked from the argument's own type. club.ID comes from the owning club, not from
            // k1.
            club.DB.Param( DBcmd, "@club", club.ID );
            club.DB.Param( DBcmd, "@member", memberId );
            // Identifying text for the club and the member uses the same StringFormat(100)
            // descriptor. Each call names its placeholder, so the calls need not follow the SQL's
            // order. Each name must still match a placeholder in the statement exactly, including
            // the leading @.
            club.DB.Param( DBcmd, "@club_ein", new StringFormat(100), k1.club_ein );
            club.DB.Param( DBcmd, "@club_name", new StringFormat(100), k1.club_name );
            club.DB.Param( DBcmd, "@club_address", new StringFormat(100), k1.club_address );
            club.DB.Param( DBcmd, "@club_city", new StringFormat(100), k1.club_city );
            club.DB.Param( DBcmd, "@club_state", new StringFormat(100), k1.club_state );
            club.DB.Param( DBcmd, "@club_zip", new StringFormat(100), k1.club_zip );
            club.DB.Param( DBcmd, "@ssn", new StringFormat(100), k1.ssn );
            club.DB.Param( DBcmd, "@name", new StringFormat(100), k1.name );
            club.DB.Param( DBcmd, "@address", new StringFormat(100), k1.address );
            club.DB.Param( DBcmd, "@city", new StringFormat(100), k1.city );
            club.DB.Param( DBcmd, "@state", new StringFormat(100), k1.state );
            club.DB.Param( DBcmd, "@zip", new StringFormat(100), k1.zip );
            club.DB.Param( DBcmd, "@irs_center", new StringFormat(100), k1.irs_center );
            // The three c_ flags, like c_apportionment, c_final and c_amended further down, are
            // passed with no format descriptor. Their parameter type therefore follows the fields
            // themselves, and they are stored as the object holds them.
            club.DB.Param( DBcmd, "@c_general",  k1.c_general );
            club.DB.Param( DBcmd, "@c_limited",  k1.c_limited );
            club.DB.Param( DBcmd, "@c_domestic",  k1.c_domestic );
            club.DB.Param( DBcmd, "@partner_type", new StringFormat(100), k1.partner_type );
            // Each amount goes through an explicit (decimal) cast and the DecimalFormat(19, 6)
            // descriptor, so the field's own numeric type is converted before binding. If that
            // type is floating-point, a value outside decimal's range, an infinity or NaN makes
            // the cast throw OverflowException. That happens before ExecuteNonQuery, so no row is
            // written for that object.
            club.DB.Param( DBcmd, "@d1_1", new DecimalFormat(19, 6), (decimal)k1.d1_1 );
            club.DB.Param( DBcmd, "@d1_2", new DecimalFormat(19, 6), (decimal)k1.d1_2 );
            club.DB.Param( DBcmd, "@d1_3", new DecimalFormat(19, 6), (decimal)k1.d1_3 );
            club.DB.Param( DBcmd, "@d2_1", new DecimalFormat(19, 6), (decimal)k1.d2_1 );
            club.DB.Param( DBcmd, "@d2_2", new DecimalFormat(19, 6), (decimal)k1.d2_2 );
            club.DB.Param( DBcmd, "@d2_3", new DecimalFormat(19, 6), (decimal)k1.d2_3 );
            // res_state and app_percentage are both bound as text. app_percentage is stored
            // exactly as the string in the object, with no numeric parsing or range check on this
            // path.
            club.DB.Param( DBcmd, "@res_state", new StringFormat(100), k1.res_state );
            club.DB.Param( DBcmd, "@c_apportionment",  k1.c_apportionment );
            club.DB.Param( DBcmd, "@app_percentage", new StringFormat(100), k1.app_percentage );
            club.DB.Param( DBcmd, "@c_final",  k1.c_final );
            club.DB.Param( DBcmd, "@c_amended",  k1.c_amended );
            club.DB.Param( DBcmd, "@line5", new DecimalFormat(19, 6), (decimal)k1.line5 );
            club.DB.Param( DBcmd, "@line5_2", new DecimalFormat(19, 6), (decimal)k1.line5_2 );
            club.DB.Param( DBcmd, "@line5_3", new DecimalFormat(19, 6), (decimal)k1.line5_3 );
            // line5_4 is bound as text with StringFormat(100) and is not cast, unlike line5_2 and
            // line5_3. Every _4 field below follows the same rule.
            club.DB.Param( DBcmd, "@line5_4", new StringFormat(100), k1.line5_4 );
            club.DB.Param( DBcmd, "@line6", new DecimalFormat(19, 6), (decimal)k1.line6 );
            club.DB.Param( DBcmd, "@line6_3", new DecimalFormat(19, 6), (decimal)k1.line6_3 );
            club.DB.Param( DBcmd, "@line6_4", new StringFormat(100), k1.line6_4 );
            club.DB.Param( DBcmd, "@line8", new DecimalFormat(19, 6), (decimal)k1.line8 );
            club.DB.Param( DBcmd, "@line8_3", new DecimalFormat(19, 6), (decimal)k1.line8_3 );
            club.DB.Param( DBcmd, "@line8_4", new StringFormat(100), k1.line8_4 );
            club.DB.Param( DBcmd, "@line9", new DecimalFormat(19, 6), (decimal)k1.line9 );
            club.DB.Param( DBcmd, "@line9_3", new DecimalFormat(19, 6), (decimal)k1.line9_3 );
            club.DB.Param( DBcmd, "@line9_4", new StringFormat(100), k1.line9_4 );
            club.DB.Param( DBcmd, "@line11_text", new StringFormat(100), k1.line11_text );
            club.DB.Param( DBcmd, "@line11", new DecimalFormat(19, 6), (decimal)k1.line11 );
            club.DB.Param( DBcmd, "@line11_3", new DecimalFormat(19, 6), (decimal)k1.line11_3 );
            club.DB.Param( DBcmd, "@line11_4", new StringFormat(100), k1.line11_4 );
            club.DB.Param( DBcmd, "@line13a_text", new StringFormat(100), k1.line13a_text );
            club.DB.Param( DBcmd, "@line13a", new DecimalFormat(19, 6), (decimal)k1.line13a );
            club.DB.Param( DBcmd, "@line13a_3", new DecimalFormat(19, 6), (decimal)k1.line13a_3 );
            club.DB.Param( DBcmd, "@line13a_4", new StringFormat(100), k1.line13a_4 );
            club.DB.Param( DBcmd, "@line13b_text", new StringFormat(100), k1.line13b_text );
            club.DB.Param( DBcmd, "@line13b", new DecimalFormat(19, 6), (decimal)k1.line13b );
            club.DB.Param( DBcmd, "@line13b_3", new DecimalFormat(19, 6), (decimal)k1.line13b_3 );
            club.DB.Param( DBcmd, "@line13b_4", new StringFormat(100), k1.line13b_4 );
            club.DB.Param( DBcmd, "@line13c_text", new StringFormat(100), k1.line13c_text );
            club.DB.Param( DBcmd, "@line13c", new DecimalFormat(19, 6), (decimal)k1.line13c );
            club.DB.Param( DBcmd, "@line13c_3", new DecimalFormat(19, 6), (decimal)k1.line13c_3 );
            club.DB.Param( DBcmd, "@line13c_4", new StringFormat(100), k1.line13c_4 );
            club.DB.Param( DBcmd, "@line16a_text", new StringFormat(100), k1.line16a_text );
            club.DB.Param( DBcmd, "@line16a", new DecimalFormat(19, 6), (decimal)k1.line16a );
            club.DB.Param( DBcmd, "@line16a_3", new DecimalFormat(19, 6), (decimal)k1.line16a_3 );
            club.DB.Param( DBcmd, "@line16a_4", new StringFormat(100), k1.line16a_4 );
            club.DB.Param( DBcmd, "@line16b_text", new StringFormat(100), k1.line16b_text );
            club.DB.Param( DBcmd, "@line16b", new DecimalFormat(19, 6), (decimal)k1.line16b );
            club.DB.Param( DBcmd, "@line16b_3", new DecimalFormat(19, 6), (decimal)k1.line16b_3 );
            club.DB.Param( DBcmd, "@line16b_4", new StringFormat(100), k1.line16b_4 );
            club.DB.Param( DBcmd, "@line16c_text", new StringFormat(100), k1.line16c_text );
            club.DB.Param( DBcmd, "@line16c", new DecimalFormat(19, 6), (decimal)k1.line16c );
            club.DB.Param( DBcmd, "@line16c_3", new DecimalFormat(19, 6), (decimal)k1.line16c_3 );
            club.DB.Param( DBcmd, "@line16c_4", new StringFormat(100), k1.line16c_4 );
            club.DB.Param( DBcmd, "@line18a", new DecimalFormat(19, 6), (decimal)k1.line18a );
            club.DB.Param( DBcmd, "@line18a_2", new DecimalFormat(19, 6), (decimal)k1.line18a_2 );
            club.DB.Param( DBcmd, "@line18a_3", new DecimalFormat(19, 6), (decimal)k1.line18a_3 );
            club.DB.Param( DBcmd, "@line18b", new DecimalFormat(19, 6), (decimal)k1.line18b );
            club.DB.Param( DBcmd, "@line18b_2", new DecimalFormat(19, 6), (decimal)k1.line18b_2 );
            club.DB.Param( DBcmd, "@line18b_3", new DecimalFormat(19, 6), (decimal)k1.line18b_3 );
            club.DB.Param( DBcmd, "@line18c", new DecimalFormat(19, 6), (decimal)k1.line18c );
            club.DB.Param( DBcmd, "@line18c_2", new DecimalFormat(19, 6), (decimal)k1.line18c_2 );
            club.DB.Param( DBcmd, "@line18c_3", new DecimalFormat(19, 6), (decimal)k1.line18c_3 );
            club.DB.Param( DBcmd, "@line19a_text", new StringFormat(100), k1.line19a_text );
            club.DB.Param( DBcmd, "@line19a", new DecimalFormat(19, 6), (decimal)k1.line19a );
            club.DB.Param( DBcmd, "@line19a_2", new DecimalFormat(19, 6), (decimal)k1.line19a_2 );
            club.DB.Param( DBcmd, "@line19a_3", new DecimalFormat(19, 6), (decimal)k1.line19a_3 );
            club.DB.Param( DBcmd, "@line19b_text", new StringFormat(100), k1.line19b_text );
            club.DB.Param( DBcmd, "@line19b", new DecimalFormat(19, 6), (decimal)k1.line19b );
            club.DB.Param( DBcmd, "@line19b_2", new DecimalFormat(19, 6), (decimal)k1.line19b_2 );
            club.DB.Param( DBcmd, "@line19b_3", new DecimalFormat(19, 6), (decimal)k1.line19b_3 );
            club.DB.Param( DBcmd, "@line20_text", new StringFormat(100), k1.line20_text );
            club.DB.Param( DBcmd, "@line20", new DecimalFormat(19, 6), (decimal)k1.line20 );
            club.DB.Param( DBcmd, "@line20_2", new DecimalFormat(19, 6), (decimal)k1.line20_2 );
            club.DB.Param( DBcmd, "@line20_3", new DecimalFormat(19, 6), (decimal)k1.line20_3 );
            // line21 is the last column and the last placeholder in the statement, with no _2, _3
            // or text companion. A new trailing field goes after it in both SQL lists and after
            // this call.
            club.DB.Param( DBcmd, "@line21", new DecimalFormat(19, 6), (decimal)k1.line21 );
            // Runs the single INSERT. The affected-row count it returns is not used, so success
            // shows only as the absence of an exception.
            DBcmd.ExecuteNonQuery();
        }
    }
}
