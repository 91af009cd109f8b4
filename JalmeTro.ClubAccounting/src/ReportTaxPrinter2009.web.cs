/*
 * Saves one member's 2009 California K-1 data as a single row in a club-scoped table, as part of
 * the tax report class. The only method copies a C565K1 object field by field into named
 * parameters of one insert command, tags the row with the club and member ids, and runs the
 * command once. It reads nothing back and returns nothing.
 */
using System.Data;
using JalmeTro.Data;
using JalmeTro.Util;
using System.Security.Cryptography.X509Certificates;

namespace JalmeTro.ClubAccounting
{
    /// <summary>
    /// This provides an example Tax 2009 printer.
    /// </summary>
    public partial class ReportTaxPrinter2009 : Report
    {
        #region K-1


		/// <summary>
		/// Writes one new row per call, so calling it twice for the same member adds a second row
		/// because nothing here checks for an existing one. Every field of k1 is read, so k1 must
		/// be non-null.
		/// </summary>
		private void InsertK1_CA( C565K1 k1) {
			// The member id comes from the K-1 object itself, while the club id comes from the
			// report's own club, so the row pairs this club with whichever member k1 names.
			int memberId = k1.memId;
			// The table name joins the database prefix to a fixed suffix, so each prefix writes to
			// its own table. The column list and the values list are positional and hold the same
			// 56 names in the same order, including f2_15 before f2_14. A name added to or moved
			// in one list must change in the other in the same way, or values land in the wrong
			// columns.
			IDbCommand  cmd = club.DB.Cmd("insert into "+club.DB.Prefix+"ICA_TAX09_CA_K1 " +
				"(    tca2_club   , " +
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
				"    tca2_c2_1   ) " +

				" values " +
				"("+
				"        @club, " +
				"	@member,"+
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
				"         @f2_27t," + 
				"         @f2_28c," + 
				"         @f2_28t," + 
				"         @f2_29 ," + 
				"         @f2_30 ," + 
				"         @f2_31 ," + 
				"         @username ," + 
				"         @c1_1  ," + 
				"         @c1_2  ," + 
				"         @c1_3  ," + 
				"         @c1_4  ," + 
				"         @c1_5  ," + 
				"         @c1_7  ," + 
				"         @c1_8  ," + 
				"         @c1_9  ," + 
				"         @c1_10  ," + 
				"         @c2_1  ) "

				) ;
			

			// Every value below is bound as a named parameter rather than written into the SQL
			// text. Each name must match a placeholder in the values list above.
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", memberId);
			// Text fields go through a StringFormat built with a size: 30, 50, 200, 15 or 100
			// depending on the field. The sizes differ from field to field, so a new field needs
			// its own size picked to fit its column.
			club.DB.Param(cmd, "@f1_4", new StringFormat(30), k1.f1_4);
			club.DB.Param(cmd, "@f1_5", new StringFormat(30), k1.f1_5);
			// This field alone uses size 50, between the two size-30 fields before it and the
			// 200-size fields after it.
			club.DB.Param(cmd, "@f1_6", new StringFormat(50), k1.f1_6);
			// Six fields in a row, f1_7 to f1_12, use size 200, the largest here.
			club.DB.Param(cmd, "@f1_7", new StringFormat(200), k1.f1_7);
			club.DB.Param(cmd, "@f1_8", new StringFormat(200), k1.f1_8);
			club.DB.Param(cmd, "@f1_9", new StringFormat(200), k1.f1_9);
			club.DB.Param(cmd, "@f1_10", new StringFormat(200), k1.f1_10);
			club.DB.Param(cmd, "@f1_11", new StringFormat(200), k1.f1_11);
			club.DB.Param(cmd, "@f1_12", new StringFormat(200), k1.f1_12);
			// From here through f2_31, every text field uses size 15.
			club.DB.Param(cmd, "@f1_13", new StringFormat(15), k1.f1_13);
			club.DB.Param(cmd, "@f1_14", new StringFormat(15), k1.f1_14);
			club.DB.Param(cmd, "@f1_15", new StringFormat(15), k1.f1_15);
			club.DB.Param(cmd, "@f1_16", new StringFormat(15), k1.f1_16);
			club.DB.Param(cmd, "@f1_17", new StringFormat(15), k1.f1_17);
			club.DB.Param(cmd, "@f1_18", new StringFormat(15), k1.f1_18);
			club.DB.Param(cmd, "@f1_33", new StringFormat(15), k1.f1_33);
			club.DB.Param(cmd, "@f1_34", new StringFormat(15), k1.f1_34);
			club.DB.Param(cmd, "@f1_33c", new StringFormat(15), k1.f1_33c);
			club.DB.Param(cmd, "@f1_34c", new StringFormat(15), k1.f1_34c);
			club.DB.Param(cmd, "@f1_33t", new StringFormat(15), k1.f1_33t);
			club.DB.Param(cmd, "@f1_34t", new StringFormat(15), k1.f1_34t);
			club.DB.Param(cmd, "@f1_36", new StringFormat(15), k1.f1_36);
			club.DB.Param(cmd, "@f1_37", new StringFormat(15), k1.f1_37);
			club.DB.Param(cmd, "@f1_38", new StringFormat(15), k1.f1_38);
			club.DB.Param(cmd, "@f1_39", new StringFormat(15), k1.f1_39);
			club.DB.Param(cmd, "@f1_43", new StringFormat(15), k1.f1_43);
			club.DB.Param(cmd, "@f1_45", new StringFormat(15), k1.f1_45);
			club.DB.Param(cmd, "@f1_47", new StringFormat(15), k1.f1_47);
			club.DB.Param(cmd, "@f2_2", new StringFormat(15), k1.f2_2);
			club.DB.Param(cmd, "@f2_2c", new StringFormat(15), k1.f2_2c);
			club.DB.Param(cmd, "@f2_2t", new StringFormat(15), k1.f2_2t);
			club.DB.Param(cmd, "@f2_3", new StringFormat(15), k1.f2_3);
			club.DB.Param(cmd, "@f2_15", new StringFormat(15), k1.f2_15);
			club.DB.Param(cmd, "@f2_14", new StringFormat(15), k1.f2_14);
			club.DB.Param(cmd, "@f2_23", new StringFormat(15), k1.f2_23);
			club.DB.Param(cmd, "@f2_27", new StringFormat(15), k1.f2_27);
			club.DB.Param(cmd, "@f2_27c", new StringFormat(15), k1.f2_27c);
			club.DB.Param(cmd, "@f2_27t", new StringFormat(15), k1.f2_27t);
			club.DB.Param(cmd, "@f2_28c", new StringFormat(15), k1.f2_28c);
			club.DB.Param(cmd, "@f2_28t", new StringFormat(15), k1.f2_28t);
			club.DB.Param(cmd, "@f2_29", new StringFormat(15), k1.f2_29);
			club.DB.Param(cmd, "@f2_30", new StringFormat(15), k1.f2_30);
			club.DB.Param(cmd, "@f2_31", new StringFormat(15), k1.f2_31);
			// The user name is bound with size 100 and goes into the column placed between the f2
			// fields and the c fields.
			club.DB.Param(cmd, "@username", new StringFormat(100), k1.userName);
			// The c1 and c2 values are bound without a StringFormat, unlike the text fields above,
			// so they go through the plain overload of Param.
			club.DB.Param(cmd, "@c1_1", k1.c1_1);
			club.DB.Param(cmd, "@c1_2", k1.c1_2);
			club.DB.Param(cmd, "@c1_3", k1.c1_3);
			club.DB.Param(cmd, "@c1_4", k1.c1_4);
			club.DB.Param(cmd, "@c1_5", k1.c1_5);
			club.DB.Param(cmd, "@c1_7", k1.c1_7);
			club.DB.Param(cmd, "@c1_8", k1.c1_8);
			club.DB.Param(cmd, "@c1_9", k1.c1_9);
			club.DB.Param(cmd, "@c1_10", k1.c1_10);
			club.DB.Param(cmd, "@c2_1", k1.c2_1);
			// Runs the insert once. A failure from the database is not caught here and passes to
			// the caller, and no row count is checked.
			cmd.ExecuteNonQuery();
		}

        #endregion


    }
}
