/*
 * Stores one member's K1 figures as a single row in the ICA_TAX11_CA_K1 table, whose name is
 * prefixed with the club database's table prefix. InsertK1_CA takes a C565K1 record, builds one
 * parameterized insert statement, binds the club id, the member id and every field of the record,
 * then runs the statement once. All database access goes through the club's DB object.
 */
using System.Data;
using JalmeTro.Data;


namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2011 : Report
    {
        /// <summary>
        /// Each call adds a new row and does not check for an existing one, so calling it twice for
        /// the same member stores two rows. The row is tied to the current club through club.ID and
        /// to the member through k1.memId. Any database failure from ExecuteNonQuery reaches the
        /// caller, because nothing here catches it.
        /// </summary>
        private void InsertK1_CA(ReportTaxPrinter2011.C565K1 k1)
        {
            // The member id is read once and bound to @member below.
            int memId = k1.memId;

            // Only the table prefix is joined into the SQL text, and every value goes through a
            // named parameter. The column list and the values list pair up by position: the Nth
            // column gets the Nth placeholder. Both lists hold 56 entries in the same order,
            // including f2_15 before f2_14. Adding a column therefore needs a matching placeholder
            // at the same place and a matching Param call below.
            IDbCommand cmd = club.DB.Cmd ("insert into " + club.DB.Prefix + "ICA_TAX11_CA_K1 (" +
            "    tca2_club   , " +
            "	tca2_member ," +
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
            "    tca2_c2_1   " +
            ")" +
            "  values (" +
            "        @club, " +
            "	@member, " +
            "         @f1_4  ," +
            "         @f1_5  ," +
            "         @f1_6  ," +
            "         @f1_7  ," +
            "         @f1_8  ," +
            "         @f1_9  ," +
            "         @f1_10 ," +
            "         @f1_11 ," +
            "         @f1_12 ," +
            "         @f1_13  ," +
            "         @f1_14  ," +
            "         @f1_15  ," +
            "         @f1_16  ," +
            "         @f1_17  ," +
            "         @f1_18  ," +
            "         @f1_33  ," +
            "         @f1_34  ," +
            "         @f1_33c ," +
            "         @f1_34c ," +
            "         @f1_33t ," +
            "         @f1_34t ," +
            "         @f1_36  ," +
            "         @f1_37  ," +
            "         @f1_38  ," +
            "         @f1_39  ," +
            "         @f1_43  ," +
            "         @f1_45  ," +
            "         @f1_47  ," +
            "         @f2_2   ," +
            "         @f2_2c  ," +
            "         @f2_2t  ," +
            "         @f2_3   ," +
            "         @f2_15  ," +
            "         @f2_14  ," +
            "         @f2_23  ," +
            "         @f2_27  ," +
            "         @f2_27c ," +
            "         @f2_27t, " +
            "        @f2_28c, " +
            "        @f2_28t, " +
            "        @f2_29 , " +
            "        @f2_30 , " +
            "        @f2_31 , " +
            "        @username , " +
            "         @c1_1  ," +
            "         @c1_2  ," +
            "         @c1_3  ," +
            "         @c1_4  ," +
            "         @c1_5  ," +
            "         @c1_7  ," +
            "         @c1_8  ," +
            "         @c1_9  ," +
            "         @c1_10  ," +
            "         @c2_1  " +
            ") ");

            // Parameter names must match the placeholders exactly, "@" included. The order of the
            // Param calls need not follow the SQL, because binding is by name.
            club.DB.Param (cmd, "@club", club.ID);
            club.DB.Param (cmd, "@member", memId);
            // Text fields are bound with a StringFormat whose width depends on the field. f1_4 and
            // f1_5 use 30, f1_6 uses 50, and f1_7 through f1_12 use 200. Every f1 and f2 field
            // from f1_13 onward uses 15.
            club.DB.Param (cmd, "@f1_4", new StringFormat (30), k1.f1_4);
            club.DB.Param (cmd, "@f1_5", new StringFormat (30), k1.f1_5);
            club.DB.Param (cmd, "@f1_6", new StringFormat (50), k1.f1_6);
            club.DB.Param (cmd, "@f1_7", new StringFormat (200), k1.f1_7);
            club.DB.Param (cmd, "@f1_8", new StringFormat (200), k1.f1_8);
            club.DB.Param (cmd, "@f1_9", new StringFormat (200), k1.f1_9);
            club.DB.Param (cmd, "@f1_10", new StringFormat (200), k1.f1_10);
            club.DB.Param (cmd, "@f1_11", new StringFormat (200), k1.f1_11);
            club.DB.Param (cmd, "@f1_12", new StringFormat (200), k1.f1_12);
            club.DB.Param (cmd, "@f1_13", new StringFormat (15), k1.f1_13);
            club.DB.Param (cmd, "@f1_14", new StringFormat (15), k1.f1_14);
            club.DB.Param (cmd, "@f1_15", new StringFormat (15), k1.f1_15);
            club.DB.Param (cmd, "@f1_16", new StringFormat (15), k1.f1_16);
            club.DB.Param (cmd, "@f1_17", new StringFormat (15), k1.f1_17);
            club.DB.Param (cmd, "@f1_18", new StringFormat (15), k1.f1_18);
            club.DB.Param (cmd, "@f1_33", new StringFormat (15), k1.f1_33);
            club.DB.Param (cmd, "@f1_34", new StringFormat (15), k1.f1_34);
            club.DB.Param (cmd, "@f1_33c", new StringFormat (15), k1.f1_33c);
            club.DB.Param (cmd, "@f1_34c", new StringFormat (15), k1.f1_34c);
            club.DB.Param (cmd, "@f1_33t", new StringFormat (15), k1.f1_33t);
            club.DB.Param (cmd, "@f1_34t", new StringFormat (15), k1.f1_34t);
            club.DB.Param (cmd, "@f1_36", new StringFormat (15), k1.f1_36);
            club.DB.Param (cmd, "@f1_37", new StringFormat (15), k1.f1_37);
            club.DB.Param (cmd, "@f1_38", new StringFormat (15), k1.f1_38);
            club.DB.Param (cmd, "@f1_39", new StringFormat (15), k1.f1_39);
            club.DB.Param (cmd, "@f1_43", new StringFormat (15), k1.f1_43);
            club.DB.Param (cmd, "@f1_45", new StringFormat (15), k1.f1_45);
            club.DB.Param (cmd, "@f1_47", new StringFormat (15), k1.f1_47);
            // The f2 fields continue with width 15, keeping the order of the insert statement,
            // including the 27/27c/27t and 28c/28t groups.
            club.DB.Param (cmd, "@f2_2", new StringFormat (15), k1.f2_2);
            club.DB.Param (cmd, "@f2_2c", new StringFormat (15), k1.f2_2c);
            club.DB.Param (cmd, "@f2_2t", new StringFormat (15), k1.f2_2t);
            club.DB.Param (cmd, "@f2_3", new StringFormat (15), k1.f2_3);
            club.DB.Param (cmd, "@f2_15", new StringFormat (15), k1.f2_15);
            club.DB.Param (cmd, "@f2_14", new StringFormat (15), k1.f2_14);
            club.DB.Param (cmd, "@f2_23", new StringFormat (15), k1.f2_23);
            club.DB.Param (cmd, "@f2_27", new StringFormat (15), k1.f2_27);
            club.DB.Param (cmd, "@f2_27c", new StringFormat (15), k1.f2_27c);
            club.DB.Param (cmd, "@f2_27t", new StringFormat (15), k1.f2_27t);
            club.DB.Param (cmd, "@f2_28c", new StringFormat (15), k1.f2_28c);
            club.DB.Param (cmd, "@f2_28t", new StringFormat (15), k1.f2_28t);
            club.DB.Param (cmd, "@f2_29", new StringFormat (15), k1.f2_29);
            club.DB.Param (cmd, "@f2_30", new StringFormat (15), k1.f2_30);
            club.DB.Param (cmd, "@f2_31", new StringFormat (15), k1.f2_31);

            // The user name is bound with a width of 100, the widest after the 200-wide f1_7 to
            // f1_12 group.
            club.DB.Param (cmd, "@username", new StringFormat (100), k1.userName);
            // The c fields are passed without a StringFormat, so the compiler chooses the Param
            // overload from each field's declared type rather than a text width. c1_6 is absent
            // from both the SQL and these calls, so the numbering of the bindings has a gap
            // between c1_5 and c1_7.
            club.DB.Param (cmd, "@c1_1", k1.c1_1);
            club.DB.Param (cmd, "@c1_2", k1.c1_2);
            club.DB.Param (cmd, "@c1_3", k1.c1_3);
            club.DB.Param (cmd, "@c1_4", k1.c1_4);
            club.DB.Param (cmd, "@c1_5", k1.c1_5);
            club.DB.Param (cmd, "@c1_7", k1.c1_7);
            club.DB.Param (cmd, "@c1_8", k1.c1_8);
            club.DB.Param (cmd, "@c1_9", k1.c1_9);
            club.DB.Param (cmd, "@c1_10", k1.c1_10);
            // c2_1 is the last parameter and matches the last column, tca2_c2_1.
            club.DB.Param (cmd, "@c2_1", k1.c2_1);
            // The insert runs here, after every parameter is bound. A placeholder without a bound
            // parameter would make this call fail at the database rather than at compile time.
            cmd.ExecuteNonQuery ();
        }
    }
}
