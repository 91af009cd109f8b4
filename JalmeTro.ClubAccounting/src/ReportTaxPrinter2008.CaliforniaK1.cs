/*
 * Writes one row per call into the prefixed ICA_TAX08_CA_K1 table, taking every value from a
 * single C565K1 object. The SQL text is built once with named placeholders, then each placeholder
 * is filled through club.DB.Param, and the insert runs at the end. Only the table prefix is joined
 * into the SQL string; member data always travels as parameters. The method returns nothing and
 * never reads the table first. Calling it twice for the same member sends two inserts, and whether
 * the second one succeeds depends on the table's own keys.
 */
using System.Data;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2008 : Report
    {
        
        /// <summary>
        /// Takes a filled C565K1 and stores it for the current club. It has no side effects beyond
        /// the insert, and it depends on club.DB being ready to create and run commands.
        /// </summary>
        private void InsertK1_CA(C565K1 k1)
        {
            // The member id is copied into a local before binding, and it is the only value here
            // not read straight into a Param call. Together with club.ID it ties the row to one
            // member of one club.
            int memId = k1.memId;

            // The column list and the values list are matched by position, not by name. Adding,
            // removing or moving a column therefore needs the same change at the same place in
            // both lists, plus a matching Param call below. f2_15 comes before f2_14 in both
            // lists, so that pair lines up. The extra spaces and the tab inside the string pieces
            // are only whitespace in the SQL text.
            IDbCommand sql = club.DB.Cmd("insert into " + club.DB.Prefix +
                "ICA_TAX08_CA_K1 (" +
                "    tca2_club   , " +
                "\ttca2_member ," +
                "    tca2_f1_4   ," +
                "    tca2_f1_5   ," +
                "    tca2_f1_6   ," +
                "    tca2_f1_7   ," +
                "    tca2_f1_8   ," +
                "    tca2_f1_9   ," +
                "    tca2_f1_10  ," +
                "    tca2_f1_11  ," +
                "    tca2_f1_12  ," +
                "    tca2_f1_13  ," +
                "    tca2_f1_14  ," +
                "    tca2_f1_15  ," +
                "    tca2_f1_16  ," +
                "    tca2_f1_17  ," +
                "    tca2_f1_18  ," +
                "    tca2_f1_33  ," +
                "    tca2_f1_34  ," +
                "    tca2_f1_33c ," +
                "    tca2_f1_34c ," +
                "    tca2_f1_33t ," +
                "    tca2_f1_34t ," +
                "    tca2_f1_36  ," +
                "    tca2_f1_37  ," +
                "    tca2_f1_38  ," +
                "    tca2_f1_39  ," +
                "    tca2_f1_43  ," +
                "    tca2_f1_45  ," +
                "    tca2_f1_47  ," +
                "    tca2_f2_2   ," +
                "    tca2_f2_2c  ," +
                "    tca2_f2_2t  ," +
                "    tca2_f2_3   ," +
                "    tca2_f2_15  ," +
                "    tca2_f2_14  ," +
                "    tca2_f2_23  ," +
                "    tca2_f2_27  ," +
                "    tca2_f2_27c ," +
                "    tca2_f2_27t ," +
                "    tca2_f2_28c ," +
                "    tca2_f2_28t ," +
                "    tca2_f2_29  ," +
                "    tca2_f2_30  ," +
                "    tca2_f2_31  ," +
                "    tca2_username  ," +
                "    tca2_c1_1   ," +
                "    tca2_c1_2   ," +
                "    tca2_c1_3   ," +
                "    tca2_c1_4   ," +
                "    tca2_c1_5   ," +
                "    tca2_c1_7   ," +
                "    tca2_c1_8   ," +
                "    tca2_c1_9   ," +
                "    tca2_c1_10   ," +
                "    tca2_c2_1   ) " +
                " values (" +
                "        @club, " +
                "	@member, " +
                "         @f1_4" + "," +
                "         @f1_5" + "," +
                "         @f1_6" + "," +
                "         @f1_7" + "," +
                "         @f1_8" + "," +
                "         @f1_9" + "," +
                "         @f1_10" + "," +
                "         @f1_11" + "," +
                "         @f1_12" + "," +
                "         @f1_13" + "," +
                "         @f1_14" + "," +
                "         @f1_15" + "," +
                "         @f1_16" + "," +
                "         @f1_17" + "," +
                "         @f1_18" + "," +
                "         @f1_33" + "," +
                "         @f1_34" + "," +
                "         @f1_33c" + "," +
                "         @f1_34c" + "," +
                "         @f1_33t" + "," +
                "         @f1_34t" + "," +
                "         @f1_36" + "," +
                "         @f1_37" + "," +
                "         @f1_38" + "," +
                "         @f1_39" + "," +
                "         @f1_43" + "," +
                "         @f1_45" + "," +
                "         @f1_47" + "," +
                "         @f2_2" + "," +
                "         @f2_2c" + "," +
                "         @f2_2t" + "," +
                "         @f2_3" + "," +
                "         @f2_15" + "," +
                "         @f2_14" + "," +
                "         @f2_23" + "," +
                "         @f2_27" + "," +
                "         @f2_27c" + "," +
                "         @f2_27t"+ "," +
                "         @f2_28c"+ "," +
                "         @f2_28t"+ "," +
                "         @f2_29" + "," +
                "         @f2_30" + "," +
                "         @f2_31" + "," +
                "         @username" + "," +
                "         @c1_1" + "," +
                "         @c1_2" + "," +
                "         @c1_3" + "," +
                "         @c1_4" + "," +
                "         @c1_5" + "," +
                "         @c1_7" + "," +
                "         @c1_8" + "," +
                "         @c1_9" + "," +
                "         @c1_10" + "," +
                "         @c2_1" + ") " 
                );
            // club.ID comes from the report's club rather than from k1, so the club column always
            // follows the club this report runs for.
            club.DB.Param(sql, "@club", club.ID);
            club.DB.Param(sql, "@member", memId);
            // Each text field is bound with a StringFormat whose number changes by group: 30 for
            // f1_4 and f1_5, 50 for f1_6, and 200 for f1_7 through f1_12. Keep the number in step
            // with the column when a field is added or a column is resized.
            club.DB.Param(sql, "@f1_4", new JalmeTro.Data.StringFormat(30), k1.f1_4);
            club.DB.Param(sql, "@f1_5", new JalmeTro.Data.StringFormat(30), k1.f1_5);
            club.DB.Param(sql, "@f1_6", new JalmeTro.Data.StringFormat(50), k1.f1_6);
            club.DB.Param(sql, "@f1_7", new JalmeTro.Data.StringFormat(200), k1.f1_7);
            club.DB.Param(sql, "@f1_8", new JalmeTro.Data.StringFormat(200), k1.f1_8);
            club.DB.Param(sql, "@f1_9", new JalmeTro.Data.StringFormat(200), k1.f1_9);
            club.DB.Param(sql, "@f1_10", new JalmeTro.Data.StringFormat(200), k1.f1_10);
            club.DB.Param(sql, "@f1_11", new JalmeTro.Data.StringFormat(200), k1.f1_11);
            club.DB.Param(sql, "@f1_12", new JalmeTro.Data.StringFormat(200), k1.f1_12);
            // From f1_13 on, each f1 and f2 value is bound with 15. This includes the c and t
            // variants such as f1_33c and f2_28t, which get the same 15 as their plain
            // counterparts.
            club.DB.Param(sql, "@f1_13", new JalmeTro.Data.StringFormat(15), k1.f1_13);
            club.DB.Param(sql, "@f1_14", new JalmeTro.Data.StringFormat(15), k1.f1_14);
            club.DB.Param(sql, "@f1_15", new JalmeTro.Data.StringFormat(15), k1.f1_15);
            club.DB.Param(sql, "@f1_16", new JalmeTro.Data.StringFormat(15), k1.f1_16);
            club.DB.Param(sql, "@f1_17", new JalmeTro.Data.StringFormat(15), k1.f1_17);
            club.DB.Param(sql, "@f1_18", new JalmeTro.Data.StringFormat(15), k1.f1_18);
            club.DB.Param(sql, "@f1_33", new JalmeTro.Data.StringFormat(15), k1.f1_33);
            club.DB.Param(sql, "@f1_34", new JalmeTro.Data.StringFormat(15), k1.f1_34);
            club.DB.Param(sql, "@f1_33c", new JalmeTro.Data.StringFormat(15), k1.f1_33c);
            club.DB.Param(sql, "@f1_34c", new JalmeTro.Data.StringFormat(15), k1.f1_34c);
            club.DB.Param(sql, "@f1_33t", new JalmeTro.Data.StringFormat(15), k1.f1_33t);
            club.DB.Param(sql, "@f1_34t", new JalmeTro.Data.StringFormat(15), k1.f1_34t);
            club.DB.Param(sql, "@f1_36", new JalmeTro.Data.StringFormat(15), k1.f1_36);
            club.DB.Param(sql, "@f1_37", new JalmeTro.Data.StringFormat(15), k1.f1_37);
            club.DB.Param(sql, "@f1_38", new JalmeTro.Data.StringFormat(15), k1.f1_38);
            club.DB.Param(sql, "@f1_39", new JalmeTro.Data.StringFormat(15), k1.f1_39);
            club.DB.Param(sql, "@f1_43", new JalmeTro.Data.StringFormat(15), k1.f1_43);
            club.DB.Param(sql, "@f1_45", new JalmeTro.Data.StringFormat(15), k1.f1_45);
            club.DB.Param(sql, "@f1_47", new JalmeTro.Data.StringFormat(15), k1.f1_47);
            // The f2 group starts here. Its order follows the SQL lists, including f2_15 before
            // f2_14. A placeholder name that appears in the SQL but gets no Param call is left
            // unbound when the command runs.
            club.DB.Param(sql, "@f2_2", new JalmeTro.Data.StringFormat(15), k1.f2_2);
            club.DB.Param(sql, "@f2_2c", new JalmeTro.Data.StringFormat(15), k1.f2_2c);
            club.DB.Param(sql, "@f2_2t", new JalmeTro.Data.StringFormat(15), k1.f2_2t);
            club.DB.Param(sql, "@f2_3", new JalmeTro.Data.StringFormat(15), k1.f2_3);
            club.DB.Param(sql, "@f2_15", new JalmeTro.Data.StringFormat(15), k1.f2_15);
            club.DB.Param(sql, "@f2_14", new JalmeTro.Data.StringFormat(15), k1.f2_14);
            club.DB.Param(sql, "@f2_23", new JalmeTro.Data.StringFormat(15), k1.f2_23);
            club.DB.Param(sql, "@f2_27", new JalmeTro.Data.StringFormat(15), k1.f2_27);
            club.DB.Param(sql, "@f2_27c", new JalmeTro.Data.StringFormat(15), k1.f2_27c);
            club.DB.Param(sql, "@f2_27t", new JalmeTro.Data.StringFormat(15), k1.f2_27t);
            club.DB.Param(sql, "@f2_28c", new JalmeTro.Data.StringFormat(15), k1.f2_28c);
            club.DB.Param(sql, "@f2_28t", new JalmeTro.Data.StringFormat(15), k1.f2_28t);
            club.DB.Param(sql, "@f2_29", new JalmeTro.Data.StringFormat(15), k1.f2_29);
            club.DB.Param(sql, "@f2_30", new JalmeTro.Data.StringFormat(15), k1.f2_30);
            club.DB.Param(sql, "@f2_31", new JalmeTro.Data.StringFormat(15), k1.f2_31);
            // The user name is the one text field bound with 100. Its parameter is @username, and
            // its value is read from k1.userName rather than from an f or c field.
            club.DB.Param(sql, "@username", new JalmeTro.Data.StringFormat(100), k1.userName);
            // The c1 and c2 values use the Param overload without a StringFormat, unlike every
            // text field above. There are no c1_6 placeholder or column, and the SQL lists and
            // these calls both skip it in the same way.
            club.DB.Param(sql, "@c1_1", k1.c1_1);
            club.DB.Param(sql, "@c1_2", k1.c1_2);
            club.DB.Param(sql, "@c1_3", k1.c1_3);
            club.DB.Param(sql, "@c1_4", k1.c1_4);
            club.DB.Param(sql, "@c1_5", k1.c1_5);
            club.DB.Param(sql, "@c1_7", k1.c1_7);
            club.DB.Param(sql, "@c1_8", k1.c1_8);
            club.DB.Param(sql, "@c1_9", k1.c1_9);
            club.DB.Param(sql, "@c1_10", k1.c1_10);
            club.DB.Param(sql, "@c2_1", k1.c2_1);
            // Runs the insert. The affected-row count is discarded, and nothing here catches an
            // exception, so a provider error such as a key clash goes straight to the caller.
            sql.ExecuteNonQuery();
        }

    }
}
