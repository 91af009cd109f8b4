/*
 * Writes one member's California K-1 figures from a C565K1 record into the club's database as a
 * single new row. The insert goes into a table whose name is built from the database prefix, and
 * the row is keyed by the current club's ID and the record's member ID. Each text field is bound
 * together with a StringFormat carrying a size, while the c fields are bound without one. Nothing
 * here reads the row back, so later steps must query the table themselves.
 */
using System.Data;

using JalmeTro.Data;


namespace JalmeTro.ClubAccounting {
	public partial class ReportTaxPrinter2007 : Report {
		


		/// <summary>
		/// Builds and runs a single parameterised insert for the given record. It returns nothing,
		/// and the affected-row count is not checked, so the caller gets no signal that the row was
		/// written apart from the absence of an exception.
		/// </summary>
		private void InsertK1_CA(C565K1 k1) {
			// The member ID is read once into a local and bound to @member below, so the row is
			// tied to whatever memId holds at the moment of the call.
			int member = k1.memId;
			// Columns and values are matched by position, so the nth column receives the nth
			// placeholder. The order of f2_15 before f2_14 is the same in both lists and must stay
			// that way. Adding a field needs a column, a placeholder at the same position and a
			// matching Param call, or the insert will not line up.
			IDbCommand cmd = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX07_CA_K1 (" +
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
				") " +
				" values (" +
				"    @club, " +
				"	@member, " +
				"     @f1_4  ," +
				"     @f1_5  ," +
				"     @f1_6  ," +
				"     @f1_7  ," +
				"     @f1_8  ," +
				"     @f1_9  ," +
				"     @f1_10 ," +
				"     @f1_11 ," +
				"     @f1_12 ," +
				"     @f1_13  ," +
				"     @f1_14  ," +
				"     @f1_15  ," +
				"     @f1_16  ," +
				"     @f1_17  ," +
				"     @f1_18  ," +
				"     @f1_33  ," +
				"     @f1_34  ," +
				"     @f1_33c ," +
				"     @f1_34c ," +
				"     @f1_33t ," +
				"     @f1_34t ," +
				"     @f1_36  ," +
				"     @f1_37  ," +
				"     @f1_38  ," +
				"     @f1_39  ," +
				"     @f1_43  ," +
				"     @f1_45  ," +
				"     @f1_47  ," +
				"     @f2_2   ," +
				"     @f2_2c  ," +
				"     @f2_2t  ," +
				"     @f2_3   ," +
				"     @f2_15  ," +
				"     @f2_14  ," +
				"     @f2_23  ," +
				"     @f2_27  ," +
				"     @f2_27c ," +
				"     @f2_27t," +
				"     @f2_28c," +
				"     @f2_28t," +
				"     @f2_29 ," +
				"     @f2_30 ," +
				"     @f2_31 ," +
				"     @username ," +
				"     @c1_1  ," +
				"     @c1_2  ," +
				"     @c1_3  ," +
				"     @c1_4  ," +
				"     @c1_5  ," +
				"     @c1_7  ," +
				"     @c1_8  ," +
				"     @c1_9  ," +
				"     @c1_10  ," +
				"     @c2_1  " +
				") "
				);
			// The club comes from the report's own club object rather than from the K-1 record, so
			// every row written here is filed under the current club.
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", member);
			// Each text field is bound with a StringFormat whose number changes with the field: 30
			// or 50 for the first few, 200 for f1_7 through f1_12, 15 for the amount-style fields
			// and 100 for the user name. Keep each number matched to its column when editing.
			club.DB.Param(cmd, "@f1_4", new StringFormat(30), k1.f1_4);
			club.DB.Param(cmd, "@f1_5", new StringFormat(30), k1.f1_5);
			club.DB.Param(cmd, "@f1_6", new StringFormat(50), k1.f1_6);
			club.DB.Param(cmd, "@f1_7", new StringFormat(200), k1.f1_7);
			club.DB.Param(cmd, "@f1_8", new StringFormat(200), k1.f1_8);
			club.DB.Param(cmd, "@f1_9", new StringFormat(200), k1.f1_9);
			club.DB.Param(cmd, "@f1_10", new StringFormat(200), k1.f1_10);
			club.DB.Param(cmd, "@f1_11", new StringFormat(200), k1.f1_11);
			club.DB.Param(cmd, "@f1_12", new StringFormat(200), k1.f1_12);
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
			// The user name comes from the record itself, so it is stored exactly as the record
			// carries it.
			club.DB.Param(cmd, "@username", new StringFormat(100), k1.userName);
			// The c fields are bound without a StringFormat, so the Param overload is picked from
			// each field's own type.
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
			// The statement runs at once on the command's connection. There is no catch, so a
			// database error propagates to the caller.
			cmd.ExecuteNonQuery();

		}
	}
}
