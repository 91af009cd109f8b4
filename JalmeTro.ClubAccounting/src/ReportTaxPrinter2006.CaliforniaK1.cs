/*
 * Adds to the ReportTaxPrinter2006 partial class a private step that stores one C565K1 record as a
 * single row of the ICA_TAX06_CA_K1 table, keyed by the current club's ID and the record's member
 * ID. The method builds an insert command through club.DB, binds every record field as a named
 * parameter, and runs it at once. It returns nothing and reads nothing back. The only shared state
 * it touches is the club field, whose DB supplies the command, the table prefix and the parameter
 * binding.
 */
namespace JalmeTro.ClubAccounting
{
    #region Using directives

    using System.Data;

    using JalmeTro.Testing;
    using JalmeTro.Util;
    using JalmeTro.Data;

    #endregion

    /// <summary>
    ///     Runs Tax for a Club.
    /// </summary>
    public partial class ReportTaxPrinter2006 : Report
    {

        /// <summary>
        /// Turns one C565K1 record into exactly one inserted row. It does not check for an existing
        /// row, so calling it twice for the same club and member sends two inserts.
        /// </summary>
        private void InsertK1_CA( ReportTaxPrinter2006.C565K1 k1 )
        {
// The member ID is read once into a local and used only as the @member key.
int memId = k1.memId;
      
      // The table name is the club database's prefix joined to ICA_TAX06_CA_K1. Columns and
      // placeholders match by position, 56 in each list, and f2_15 comes before f2_14 in both. A
      // new field needs a column and a placeholder at the same position in both lists, plus its
      // own Param call below.
      IDbCommand loCmd = club.DB.Cmd("" +
           "insert into " + club.DB.Prefix + "ICA_TAX06_CA_K1 (" +
           "    tca2_club   , 	tca2_member ,"+
           "    tca2_f1_4   ,"+
           "    tca2_f1_5   ,"+
           "    tca2_f1_6   ,"+
           "    tca2_f1_7   ,"+
           "    tca2_f1_8   ,"+
           "    tca2_f1_9   ,"+
           "    tca2_f1_10  ,"+
           "    tca2_f1_11  ,"+
           "    tca2_f1_12  ,"+
           "    tca2_f1_13  ,"+
           "    tca2_f1_14  ,"+
           "    tca2_f1_15  ,"+
           "    tca2_f1_16  ,"+
           "    tca2_f1_17  ,"+
           "    tca2_f1_18  ,"+
           "    tca2_f1_33  ,"+
           "    tca2_f1_34  ,"+
           "    tca2_f1_33c ,"+
           "    tca2_f1_34c ,"+
           "    tca2_f1_33t ,"+
           "    tca2_f1_34t ,"+
           "    tca2_f1_36  ,"+
           "    tca2_f1_37  ,"+
           "    tca2_f1_38  ,"+
           "    tca2_f1_39  ,"+
           "    tca2_f1_43  ,"+
           "    tca2_f1_45  ,"+
           "    tca2_f1_47  ,"+
           "    tca2_f2_2   ,"+
           "    tca2_f2_2c  ,"+
           "    tca2_f2_2t  ,"+
           "    tca2_f2_3   ,"+
           "    tca2_f2_15  ,"+
           "    tca2_f2_14  ,"+
           "    tca2_f2_23  ,"+
           "    tca2_f2_27  ,"+
           "    tca2_f2_27c ,"+
           "    tca2_f2_27t ,"+
           "    tca2_f2_28c ,"+
           "    tca2_f2_28t ,"+
           "    tca2_f2_29  ,"+
           "    tca2_f2_30  ,"+
           "    tca2_f2_31  ,"+
           "    tca2_username  ,"+
           "    tca2_c1_1   ,"+
           "    tca2_c1_2   ,"+
           "    tca2_c1_3   ,"+
           "    tca2_c1_4   ,"+
           "    tca2_c1_5   ,"+
           "    tca2_c1_7   ,"+
           "    tca2_c1_8   ,"+
           "    tca2_c1_9   ,"+
           "    tca2_c1_10   ,"+
           "    tca2_c2_1   )" +
           " values (" + 
           "        @club, 	@member, " +
           "        @f1_4  ," +
           "        @f1_5  ," +
           "        @f1_6  ," +
           "        @f1_7  ," +
           "        @f1_8  ," +
           "        @f1_9  ," +
           "        @f1_10 ," +
           "        @f1_11 ," +
           "        @f1_12 ," +
           "        @f1_13  ," +
           "        @f1_14  ," +
           "        @f1_15  ," +
           "        @f1_16  ," +
           "        @f1_17  ," +
           "        @f1_18  ," +
           "        @f1_33  ," +
           "        @f1_34  ," +
           "        @f1_33c ," +
           "        @f1_34c ," +
           "        @f1_33t ," +
           "        @f1_34t ," +
           "        @f1_36  ," +
           "        @f1_37  ," +
           "        @f1_38  ," +
           "        @f1_39  ," +
           "        @f1_43  ," +
           "        @f1_45  ," +
           "        @f1_47  ," +
           "        @f2_2   ," +
           "        @f2_2c  ," +
           "        @f2_2t  ," +
           "        @f2_3   ," +
           "        @f2_15  ," +
           "        @f2_14  ," +
           "        @f2_23  ," +
           "        @f2_27  ," +
           "        @f2_27c ," +
           "        @f2_27t,"+
           "        @f2_28c,"+
           "        @f2_28t,"+
           "        @f2_29 ," +
           "        @f2_30 ," +
           "        @f2_31 ," +
           "        @username ," +
           "        @c1_1  ," +
           "        @c1_2  ," +
           "        @c1_3  ," +
           "        @c1_4  ," +
           "        @c1_5  ," +
           "        @c1_7  ," +
           "        @c1_8  ," +
           "        @c1_9  ," +
           "        @c1_10  ," +
           "        @c2_1  ) ");
                       
            // The club ID and member ID are the row's identifying pair. They are bound without a
            // format object, unlike the text fields that follow.
            club.DB.Param(loCmd, "@club", club.ID);
            club.DB.Param(loCmd, "@member", memId);

            // Each text field is bound with a StringFormat that carries a size: 30 for f1_4 and
            // f1_5, 50 for f1_6, 200 for f1_7 through f1_12, and 15 for every later f field. If a
            // column's width changes, the matching size here should change with it.
            club.DB.Param(loCmd, "@f1_4", new StringFormat(30), k1.f1_4);
            club.DB.Param(loCmd, "@f1_5", new StringFormat(30), k1.f1_5);
            // f1_6 is the only field that gets size 50.
            club.DB.Param(loCmd, "@f1_6", new StringFormat(50), k1.f1_6);
            // The six fields f1_7 to f1_12 each get size 200, the widest of all the bindings.
            club.DB.Param(loCmd, "@f1_7", new StringFormat(200), k1.f1_7);
            club.DB.Param(loCmd, "@f1_8", new StringFormat(200), k1.f1_8);
            club.DB.Param(loCmd, "@f1_9", new StringFormat(200), k1.f1_9);
            club.DB.Param(loCmd, "@f1_10", new StringFormat(200), k1.f1_10);
            club.DB.Param(loCmd, "@f1_11", new StringFormat(200), k1.f1_11);
            club.DB.Param(loCmd, "@f1_12", new StringFormat(200), k1.f1_12);
            // From f1_13 onward every f field gets size 15, including the c and t variants of 33,
            // 34, f2_2, f2_27 and f2_28.
            club.DB.Param(loCmd, "@f1_13", new StringFormat(15), k1.f1_13);
            club.DB.Param(loCmd, "@f1_14", new StringFormat(15), k1.f1_14);
            club.DB.Param(loCmd, "@f1_15", new StringFormat(15), k1.f1_15);
            club.DB.Param(loCmd, "@f1_16", new StringFormat(15), k1.f1_16);
            club.DB.Param(loCmd, "@f1_17", new StringFormat(15), k1.f1_17);
            club.DB.Param(loCmd, "@f1_18", new StringFormat(15), k1.f1_18);
            club.DB.Param(loCmd, "@f1_33", new StringFormat(15), k1.f1_33);
            club.DB.Param(loCmd, "@f1_34", new StringFormat(15), k1.f1_34);
            club.DB.Param(loCmd, "@f1_33c", new StringFormat(15), k1.f1_33c);
            club.DB.Param(loCmd, "@f1_34c", new StringFormat(15), k1.f1_34c);
            club.DB.Param(loCmd, "@f1_33t", new StringFormat(15), k1.f1_33t);
            club.DB.Param(loCmd, "@f1_34t", new StringFormat(15), k1.f1_34t);
            club.DB.Param(loCmd, "@f1_36", new StringFormat(15), k1.f1_36);
            club.DB.Param(loCmd, "@f1_37", new StringFormat(15), k1.f1_37);
            club.DB.Param(loCmd, "@f1_38", new StringFormat(15), k1.f1_38);
            club.DB.Param(loCmd, "@f1_39", new StringFormat(15), k1.f1_39);
            club.DB.Param(loCmd, "@f1_43", new StringFormat(15), k1.f1_43);
            club.DB.Param(loCmd, "@f1_45", new StringFormat(15), k1.f1_45);
            club.DB.Param(loCmd, "@f1_47", new StringFormat(15), k1.f1_47);
            club.DB.Param(loCmd, "@f2_2", new StringFormat(15), k1.f2_2);
            club.DB.Param(loCmd, "@f2_2c", new StringFormat(15), k1.f2_2c);
            club.DB.Param(loCmd, "@f2_2t", new StringFormat(15), k1.f2_2t);
            club.DB.Param(loCmd, "@f2_3", new StringFormat(15), k1.f2_3);
            club.DB.Param(loCmd, "@f2_15", new StringFormat(15), k1.f2_15);
            club.DB.Param(loCmd, "@f2_14", new StringFormat(15), k1.f2_14);
            club.DB.Param(loCmd, "@f2_23", new StringFormat(15), k1.f2_23);
            club.DB.Param(loCmd, "@f2_27", new StringFormat(15), k1.f2_27);
            club.DB.Param(loCmd, "@f2_27c", new StringFormat(15), k1.f2_27c);
            club.DB.Param(loCmd, "@f2_27t", new StringFormat(15), k1.f2_27t);
            club.DB.Param(loCmd, "@f2_28c", new StringFormat(15), k1.f2_28c);
            club.DB.Param(loCmd, "@f2_28t", new StringFormat(15), k1.f2_28t);
            club.DB.Param(loCmd, "@f2_29", new StringFormat(15), k1.f2_29);
            club.DB.Param(loCmd, "@f2_30", new StringFormat(15), k1.f2_30);
            club.DB.Param(loCmd, "@f2_31", new StringFormat(15), k1.f2_31);
            // The @username placeholder takes k1.userName, whose casing differs from the other
            // fields, with size 100.
            club.DB.Param(loCmd, "@username", new StringFormat(100), k1.userName);

            // The c fields are bound without a StringFormat, the same call form used for the club
            // and member keys. Their numbering skips c1_6 in the columns, the placeholders and
            // these bindings alike, so all three stay matched.
            club.DB.Param(loCmd, "@c1_1", k1.c1_1);
            club.DB.Param(loCmd, "@c1_2", k1.c1_2);
            club.DB.Param(loCmd, "@c1_3", k1.c1_3);
            club.DB.Param(loCmd, "@c1_4", k1.c1_4);
            club.DB.Param(loCmd, "@c1_5", k1.c1_5);
            club.DB.Param(loCmd, "@c1_7", k1.c1_7);
            club.DB.Param(loCmd, "@c1_8", k1.c1_8);
            club.DB.Param(loCmd, "@c1_9", k1.c1_9);
            club.DB.Param(loCmd, "@c1_10", k1.c1_10);
            club.DB.Param(loCmd, "@c2_1", k1.c2_1);

            // Parameters are bound by name, so the order of the Param calls above does not matter.
            // Only the column and placeholder lists must line up. There is no try or catch here,
            // so any exception from the database reaches the caller.
            loCmd.ExecuteNonQuery();
        }

    }
}
