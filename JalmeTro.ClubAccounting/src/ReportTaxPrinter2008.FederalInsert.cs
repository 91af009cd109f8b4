/*
 * Writes prepared tax-form data for one club into database tables and returns the new main row's
 * identity where one is produced. Insert1065 inserts one wide row from a C1065 object, reads back
 * its identity, and then adds attachment rows from four record lists into two attachment tables.
 * InsertK1 writes a single row for one member, and InsertSchedD writes one summary row plus one
 * attachment row per record in two record lists. All three use the shared club field: club.ID keys
 * every row, club.DB.Prefix is prepended to each table name, and club.DB builds commands and binds
 * parameters. Each method only inserts rows; none of them deletes or updates existing rows for the
 * club.
 */
using System.Data;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	
	public partial class ReportTaxPrinter2008 : Report {

        /// <summary>
        /// Inserts the main row and its attachments for one C1065 object. It returns the identity
        /// read back after the main insert, or 0 if none could be read. When 0 is returned, no
        /// attachment rows are written.
        /// </summary>
        private int Insert1065(C1065 i1065) {
            // Stays 0 unless the identity query returns a row. The method uses 0 to signal that
            // the attachment inserts should be skipped.
            int line = 0;
            IDbCommand cmd;
            // Builds the column list and the @-named value list in matching order, so each ct1_
            // column receives the same-named parameter. If a column is added or removed, both
            // lists and the Param calls below must change together.
            cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX08_1065 " +
                "( " +
                "\t\tct1_club, " +
                "\t\tct1_f1_4, " +
                "\t\tct1_f1_5, " +
                "\t\tct1_f1_7, " +
                "\t\tct1_f1_58, " +
                "\t\tct1_f1_9, " +
                "\t\tct1_f1_10, " +
                "\t\tct1_c1_1, " +
                "\t\tct1_c1_2, " +
                "\t\tct1_c1_3, " +
                "\t\tct1_c1_4, " +
                "\t\tct1_c1_7, " +
                "\t\tct1_f1_15, " +
                "\t\tct1_f2_201, " +
                "\t\tct1_f2_202, " +
                "\t\tct1_f2_18, " +
                "\t\tct1_f2_19, " +
                "\t\tct1_f2_20, " +
                "\t\tct1_f2_21, " +
                "\t\tct1_f2_22, " +
                "\t\tct1_f2_101, " +
                "\t\tct1_f2_102, " +
                "\t\tct1_f2_103, " +
                "\t\tct1_f2_104, " +
                "\t\tct1_c2_10, " +
                "\t\tct1_c2_12, " +
                "\t\tct1_c2_14, " +
                "\t\tct1_c2_11, " +
                "\t\tct1_c2_13, " +
                "\t\tct1_c2_15, " +
                "\t\tct1_c2_16, " +
                "\t\tct1_c2_26, " +
                "\t\tct1_c2_17, " +
                "\t\tct1_c2_27, " +
                "\t\tct1_c2_18, " +
                "\t\tct1_c2_28, " +
                "\t\tct1_c2_19, " +
                "\t\tct1_c2_29, " +
                "\t\tct1_c2_20, " +
                "\t\tct1_c2_30, " +
                "\t\tct1_c2_21, " +
                "\t\tct1_c2_31, " +
                "\t\tct1_c2_22, " +
                "\t\tct1_c2_32, " +
                "\t\tct1_c2_23, " +
                "\t\tct1_c2_33, " +
                "\t\tct1_c2_24, " +
                "\t\tct1_c2_34, " +
                "\t\tct1_c2_25, " +
                "\t\tct1_c2_35, " +
                "\t\tct1_f3_11, " +
                "\t\tct1_f3_12, " +
                "\t\tct1_f3_13, " +
                "\t\tct1_f3_14, " +
                "\t\tct1_f3_102, " +
                "\t\tct1_f3_101, " +
                "\t\tct1_f3_17, " +
                "\t\tct1_f3_18, " +
                "\t\tct1_f3_19, " +
                "\t\tct1_f3_20, " +
                "\t\tct1_f3_21, " +
                "\t\tct1_f3_22, " +
                "\t\tct1_f3_29, " +
                "\t\tct1_f3_30, " +
                "\t\tct1_f3_33, " +
                "\t\tct1_f3_34, " +
                "\t\tct1_f3_103, " +
                "\t\tct1_f3_104, " +
                "\t\tct1_f3_91, " +
                "\t\tct1_f3_92, " +
                "\t\tct1_f3_95, " +
                "\t\tct1_f3_96, " +
                "\t\tct1_f3_97, " +
                "\t\tct1_f3_98, " +
                "\t\tct1_f3_99, " +
                "\t\tct1_f3_100, " +
                "\t\tct1_f3_85, " +
                "\t\tct1_f3_86, " +
                "\t\tct1_f3_201, " +
                "\t\tct1_f3_202, " +
                "\t\tct1_f3_55, " +
                "\t\tct1_f3_56, " +
                "\t\tct1_f3_57, " +
                "\t\tct1_f3_58, " +
                "\t\tct1_f4_201, " +
                "\t\tct1_f4_202, " +
                "\t\tct1_f4_1, " +
                "\t\tct1_f4_2, " +
                "\t\tct1_f4_4, " +
                "\t\tct1_f4_10, " +
                "\t\tct1_f3_107) " +
                " values ( " +
                "\t\t@club, " +
                "\t\t@f1_4, " +
                "\t\t@f1_5, " +
                "\t\t@f1_7, " +
                "\t\t@f1_58, " +
                "\t\t@f1_9, " +
                "\t\t@f1_10, " +
                "\t\t@c1_1, " +
                "\t\t@c1_2, " +
                "\t\t@c1_3, " +
                "\t\t@c1_4, " +
                "\t\t@c1_7, " +
                "\t\t@f1_15, " +
                "\t\t@f2_201, " +
                "\t\t@f2_202, " +
                "\t\t@f2_18, " +
                "\t\t@f2_19, " +
                "\t\t@f2_20, " +
                "\t\t@f2_21, " +
                "\t\t@f2_22, " +
                "\t\t@f2_101, " +
                "\t\t@f2_102, " +
                "\t\t@f2_103, " +
                "\t\t@f2_104, " +
                "\t\t@c2_10, " +
                "\t\t@c2_12, " +
                "\t\t@c2_14, " +
                "\t\t@c2_11, " +
                "\t\t@c2_13, " +
                "\t\t@c2_15, " +
                "\t\t@c2_16, " +
                "\t\t@c2_26, " +
                "\t\t@c2_17, " +
                "\t\t@c2_27, " +
                "\t\t@c2_18, " +
                "\t\t@c2_28, " +
                "\t\t@c2_19, " +
                "\t\t@c2_29, " +
                "\t\t@c2_20, " +
                "\t\t@c2_30, " +
                "\t\t@c2_21, " +
                "\t\t@c2_31, " +
                "\t\t@c2_22, " +
                "\t\t@c2_32, " +
                "\t\t@c2_23, " +
                "\t\t@c2_33, " +
                "\t\t@c2_24, " +
                "\t\t@c2_34, " +
                "\t\t@c2_25, " +
                "\t\t@c2_35, " +
                "\t\t@f3_11, " +
                "\t\t@f3_12, " +
                "\t\t@f3_13, " +
                "\t\t@f3_14, " +
                "\t\t@f3_102, " +
                "\t\t@f3_101, " +
                "\t\t@f3_17, " +
                "\t\t@f3_18, " +
                "\t\t@f3_19, " +
                "\t\t@f3_20, " +
                "\t\t@f3_21, " +
                "\t\t@f3_22, " +
                "\t\t@f3_29, " +
                "\t\t@f3_30, " +
                "\t\t@f3_33, " +
                "\t\t@f3_34, " +
                "\t\t@f3_103, " +
                "\t\t@f3_104, " +
                "\t\t@f3_91, " +
                "\t\t@f3_92, " +
                "\t\t@f3_95, " +
                "\t\t@f3_96, " +
                "\t\t@f3_97, " +
                "\t\t@f3_98, " +
                "\t\t@f3_99, " +
                "\t\t@f3_100, " +
                "\t\t@f3_85, " +
                "\t\t@f3_86, " +
                "\t\t@f3_201, " +
                "\t\t@f3_202, " +
                "\t\t@f3_55, " +
                "\t\t@f3_56, " +
                "\t\t@f3_57, " +
                "\t\t@f3_58, " +
                "\t\t@f4_201, " +
                "\t\t@f4_202, " +
                "\t\t@f4_1, " +
                "\t\t@f4_2, " +
                "\t\t@f4_4, " +
                "\t\t@f4_10, " +
                "\t\t@f3_107) " +
                "");
            // The club key comes from the shared club field and not from i1065, so the row belongs
            // to whichever club this report is running for.
            club.DB.Param(cmd, "@club", club.ID);
            // Text values are bound with a StringFormat whose number varies by column (15, 30, 50,
            // 100 or 200 in this method). Changing a column's size in the table means changing
            // that number here as well.
            club.DB.Param(cmd, "@f1_4", new StringFormat(100), i1065.f1_4);
            club.DB.Param(cmd, "@f1_5", new StringFormat(100), i1065.f1_5);
            club.DB.Param(cmd, "@f1_7", new StringFormat(100), i1065.f1_7);
            club.DB.Param(cmd, "@f1_58", new StringFormat(15), i1065.f1_58);
            club.DB.Param(cmd, "@f1_9", new StringFormat(30), i1065.f1_9);
            club.DB.Param(cmd, "@f1_10", new StringFormat(15), i1065.f1_10);
            // The c1_ and c2_ values are bound without a StringFormat, so club.DB.Param receives
            // them in whatever type the C1065 fields have.
            club.DB.Param(cmd, "@c1_1", i1065.c1_1);
            club.DB.Param(cmd, "@c1_2", i1065.c1_2);
            club.DB.Param(cmd, "@c1_3", i1065.c1_3);
            club.DB.Param(cmd, "@c1_4", i1065.c1_4);
            club.DB.Param(cmd, "@c1_7", i1065.c1_7);
            club.DB.Param(cmd, "@f1_15", new StringFormat(15), i1065.f1_15);
            club.DB.Param(cmd, "@f2_201", new StringFormat(200), i1065.f2_201);
            club.DB.Param(cmd, "@f2_202", new StringFormat(30), i1065.f2_202);
            club.DB.Param(cmd, "@f2_18", new StringFormat(50), i1065.f2_18);
            club.DB.Param(cmd, "@f2_19", new StringFormat(80), i1065.f2_19);
            club.DB.Param(cmd, "@f2_20", new StringFormat(30), i1065.f2_20);
            club.DB.Param(cmd, "@f2_21", new StringFormat(100), i1065.f2_21);
            club.DB.Param(cmd, "@f2_22", new StringFormat(100), i1065.f2_22);
            club.DB.Param(cmd, "@f2_101", new StringFormat(50), i1065.f2_101);
            club.DB.Param(cmd, "@f2_102", new StringFormat(50), i1065.f2_102);
            club.DB.Param(cmd, "@f2_103", new StringFormat(50), i1065.f2_103);
            club.DB.Param(cmd, "@f2_104", new StringFormat(50), i1065.f2_104);
            club.DB.Param(cmd, "@c2_10", i1065.c2_10);
            club.DB.Param(cmd, "@c2_12", i1065.c2_12);
            club.DB.Param(cmd, "@c2_14", i1065.c2_14);
            club.DB.Param(cmd, "@c2_11", i1065.c2_11);
            club.DB.Param(cmd, "@c2_13", i1065.c2_13);
            club.DB.Param(cmd, "@c2_15", i1065.c2_15);
            club.DB.Param(cmd, "@c2_16", i1065.c2_16);
            club.DB.Param(cmd, "@c2_26", i1065.c2_26);
            club.DB.Param(cmd, "@c2_17", i1065.c2_17);
            club.DB.Param(cmd, "@c2_27", i1065.c2_27);
            club.DB.Param(cmd, "@c2_18", i1065.c2_18);
            club.DB.Param(cmd, "@c2_28", i1065.c2_28);
            club.DB.Param(cmd, "@c2_19", i1065.c2_19);
            club.DB.Param(cmd, "@c2_29", i1065.c2_29);
            club.DB.Param(cmd, "@c2_20", i1065.c2_20);
            club.DB.Param(cmd, "@c2_30", i1065.c2_30);
            club.DB.Param(cmd, "@c2_21", i1065.c2_21);
            club.DB.Param(cmd, "@c2_31", i1065.c2_31);
            club.DB.Param(cmd, "@c2_22", i1065.c2_22);
            club.DB.Param(cmd, "@c2_32", i1065.c2_32);
            club.DB.Param(cmd, "@c2_23", i1065.c2_23);
            club.DB.Param(cmd, "@c2_33", i1065.c2_33);
            club.DB.Param(cmd, "@c2_24", i1065.c2_24);
            club.DB.Param(cmd, "@c2_34", i1065.c2_34);
            club.DB.Param(cmd, "@c2_25", i1065.c2_25);
            club.DB.Param(cmd, "@c2_35", i1065.c2_35);
            club.DB.Param(cmd, "@f3_11", new StringFormat(15), i1065.f3_11);
            club.DB.Param(cmd, "@f3_12", new StringFormat(15), i1065.f3_12);
            club.DB.Param(cmd, "@f3_13", new StringFormat(15), i1065.f3_13);
            club.DB.Param(cmd, "@f3_14", new StringFormat(15), i1065.f3_14);
            club.DB.Param(cmd, "@f3_102", new StringFormat(15), i1065.f3_102);
            club.DB.Param(cmd, "@f3_101", new StringFormat(15), i1065.f3_101);
            club.DB.Param(cmd, "@f3_17", new StringFormat(15), i1065.f3_17);
            club.DB.Param(cmd, "@f3_18", new StringFormat(15), i1065.f3_18);
            club.DB.Param(cmd, "@f3_19", new StringFormat(15), i1065.f3_19);
            club.DB.Param(cmd, "@f3_20", new StringFormat(15), i1065.f3_20);
            club.DB.Param(cmd, "@f3_21", new StringFormat(15), i1065.f3_21);
            club.DB.Param(cmd, "@f3_22", new StringFormat(15), i1065.f3_22);
            club.DB.Param(cmd, "@f3_29", new StringFormat(15), i1065.f3_29);
            club.DB.Param(cmd, "@f3_30", new StringFormat(15), i1065.f3_30);
            club.DB.Param(cmd, "@f3_33", new StringFormat(15), i1065.f3_33);
            club.DB.Param(cmd, "@f3_34", new StringFormat(15), i1065.f3_34);
            club.DB.Param(cmd, "@f3_103", new StringFormat(15), i1065.f3_103);
            club.DB.Param(cmd, "@f3_104", new StringFormat(15), i1065.f3_104);
            club.DB.Param(cmd, "@f3_91", new StringFormat(15), i1065.f3_91);
            club.DB.Param(cmd, "@f3_92", new StringFormat(15), i1065.f3_92);
            club.DB.Param(cmd, "@f3_95", new StringFormat(15), i1065.f3_95);
            club.DB.Param(cmd, "@f3_96", new StringFormat(15), i1065.f3_96);
            club.DB.Param(cmd, "@f3_97", new StringFormat(15), i1065.f3_97);
            club.DB.Param(cmd, "@f3_98", new StringFormat(15), i1065.f3_98);
            club.DB.Param(cmd, "@f3_99", new StringFormat(15), i1065.f3_99);
            club.DB.Param(cmd, "@f3_100", new StringFormat(15), i1065.f3_100);
            club.DB.Param(cmd, "@f3_85", new StringFormat(15), i1065.f3_85);
            club.DB.Param(cmd, "@f3_86", new StringFormat(15), i1065.f3_86);
            club.DB.Param(cmd, "@f3_201", new StringFormat(200), i1065.f3_201);
            club.DB.Param(cmd, "@f3_202", new StringFormat(30), i1065.f3_202);
            club.DB.Param(cmd, "@f3_107", new StringFormat(15), i1065.f3_107);
            club.DB.Param(cmd, "@f3_55", new StringFormat(15), i1065.f3_55);
            club.DB.Param(cmd, "@f3_56", new StringFormat(15), i1065.f3_56);
            club.DB.Param(cmd, "@f3_57", new StringFormat(15), i1065.f3_57);
            club.DB.Param(cmd, "@f3_58", new StringFormat(15), i1065.f3_58);
            club.DB.Param(cmd, "@f4_201", new StringFormat(200), i1065.f4_201);
            club.DB.Param(cmd, "@f4_202", new StringFormat(30), i1065.f4_202);
            club.DB.Param(cmd, "@f4_1", new StringFormat(15), i1065.f4_1);
            club.DB.Param(cmd, "@f4_2", new StringFormat(15), i1065.f4_2);
            club.DB.Param(cmd, "@f4_4", new StringFormat(15), i1065.f4_4);
            club.DB.Param(cmd, "@f4_10", new StringFormat(15), i1065.f4_10);
            // Runs the main insert. Only after this can the identity query below return this row's
            // key.
            cmd.ExecuteNonQuery();
			// Reads the last identity value through a second command on the same club.DB, right
			// after the insert. No other insert may run on that connection between the two steps,
			// or the identity read back would belong to a different row.
			using (IDataReader dr = club.DB.Cmd("select      @@IDENTITY").ExecuteReader()) {
				// The value is converted through ToString and int.Parse, so a numeric identity
				// such as 57 becomes line = 57. A value that does not parse as an int throws here,
				// and nothing after this point runs.
				if (dr.Read()) line = int.Parse (dr[0].ToString());
			}
        	// If no identity came back, the method returns 0 before writing any attachments. The
        	// main row stays inserted.
        	if (line == 0) return 0;

            // One command object is reused for all three ATT1 record lists. Each row is told apart
            // by @type (0, 1 or 2, depending on the source list) and @line.
            cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX08_1065_ATT1 " +
                "(    " +
                "ct5_club,    " +
                "ct5_type,    " +
                "ct5_line, " +
                "\tct5_a, " +
                "\tct5_b, " +
                "\tct5_c)" +
                " values (    " +
                "    @club,     " +
                "    @type,     " +
                "    @line, " +
                "\t@a, " +
                "\t@b, " +
                "\t@c) " +
                "");
            { C1065aux1record ar=null;
            	// The first list, i4f, is written with type 0. If i4f has 2 records and i10 has 3,
            	// the resulting rows are (0,1), (0,2), (1,1), (1,2) and (1,3), shown as (type,
            	// line).
            	for (int i=0; i<i1065.i4f.records.Count; i++)
            	{
					// The records collection is indexed and cast explicitly. An element that is
					// not a C1065aux1record throws InvalidCastException partway through, leaving
					// the earlier rows already inserted.
					ar = (C1065aux1record) i1065.i4f.records[i];
					// Clearing removes the previous row's bindings before this row's values are
					// bound, so each execution carries only one set of parameters.
					cmd.Parameters.Clear();
					club.DB.Param(cmd, "@club", club.ID);
					club.DB.Param(cmd, "@type", (byte)0);
					// @line is the 1-based position within this list, not the identity returned
					// above. It restarts at 1 for each list and type.
					club.DB.Param(cmd, "@line", i+1);
					club.DB.Param(cmd, "@a", new StringFormat(25), ar.a);
					club.DB.Param(cmd, "@b", new StringFormat(50), ar.b);
					club.DB.Param(cmd, "@c", new StringFormat(50), ar.c);
					cmd.ExecuteNonQuery();
            	}
            	// The i10 list uses the same command and column sizes as i4f, but with type 1.
            	for (int i=0; i<i1065.i10.records.Count; i++)
            	{
					ar = (C1065aux1record) i1065.i10.records[i];
					cmd.Parameters.Clear();
					club.DB.Param(cmd, "@club", club.ID);
					club.DB.Param(cmd, "@type", (byte)1);
					club.DB.Param(cmd, "@line", i+1);
					club.DB.Param(cmd, "@a", new StringFormat(25), ar.a);
					club.DB.Param(cmd, "@b", new StringFormat(50), ar.b);
					club.DB.Param(cmd, "@c", new StringFormat(50), ar.c);
					cmd.ExecuteNonQuery();
            	}
            	// The i22 list is written as type 2. These are the last rows that go to the ATT1
            	// table.
            	for (int i=0; i<i1065.i22.records.Count; i++)
            	{
					ar = (C1065aux1record) i1065.i22.records[i];
					cmd.Parameters.Clear();
					club.DB.Param(cmd, "@club", club.ID);
					club.DB.Param(cmd, "@type", (byte)2);
					club.DB.Param(cmd, "@line", i+1);
					club.DB.Param(cmd, "@a", new StringFormat(25), ar.a);
					club.DB.Param(cmd, "@b", new StringFormat(50), ar.b);
					club.DB.Param(cmd, "@c", new StringFormat(50), ar.c);
					cmd.ExecuteNonQuery();
            	}
    			
				// ATT2 has no type column, because only the i23 list feeds it. The variable cmd is
				// reassigned here, so the ATT1 command is no longer used after this point.
				cmd = club.DB.Cmd(
					"insert into " + club.DB.Prefix + "ICA_TAX08_1065_ATT2 " +
					"(    " +
					"ct6_club,    " +
					"ct6_line, " +
					"\tct6_a, " +
					"\tct6_b, " +
					"\tct6_c, " +
					"\tct6_d, " +
					"\tct6_e, " +
					"\tct6_f)" +
					" values (    " +
					"    @club,     " +
					"    @line, " +
					"\t@a, " +
					"\t@b, " +
					"\t@c, " +
					"\t@d, " +
					"\t@e, " +
					"\t@f) " +
					"");
				{ C1065aux2record a2r=null;
					// Writes one ATT2 row per i23 record, with @line numbered from 1. An empty
					// list writes nothing.
					for (int i=0; i<i1065.i23.records.Count; i++)
					{
						a2r = (C1065aux2record) i1065.i23.records[i];
						cmd.Parameters.Clear();
						club.DB.Param(cmd, "@club", club.ID);
						// As with ATT1, @line is the record's position in the list and is
						// unrelated to the main row's identity.
						club.DB.Param(cmd, "@line", i+1);
						club.DB.Param(cmd, "@a", new StringFormat(15), a2r.a);
						club.DB.Param(cmd, "@b", new StringFormat(50), a2r.b);
						club.DB.Param(cmd, "@c", new StringFormat(30), a2r.c);
						club.DB.Param(cmd, "@d", new StringFormat(30), a2r.d);
						club.DB.Param(cmd, "@e", new StringFormat(30), a2r.e);
						club.DB.Param(cmd, "@f", new StringFormat(30), a2r.f);
						cmd.ExecuteNonQuery();
					}
				}
			}
			// Returns the identity parsed after the main insert. The attachment inserts do not
			// change it.
			return line;
		}

        /// <summary>
        /// Inserts a single K1 row for one member of the club. It returns nothing and writes no
        /// attachment rows.
        /// </summary>
        private void InsertK1(C1065K1 k1)
        {
            // The member key is taken from the C1065K1 object itself, while the club key comes
            // from the shared club field.
            int member = k1.memId;
            IDbCommand cmd;
            // The column list and the @-named value list follow the same order. The last column,
            // ct2_irs_center, is filled from a parameter named @IRSCenter rather than an f or c
            // name.
            cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX08_K1 " +
                "(    " +
                "ct2_club, " +
                "\tct2_member, " +
                "\tct2_f1_4, " +
                "\tct2_f1_5, " +
                "\tct2_f1_10, " +
                "\tct2_f1_11, " +
                "\tct2_f1_12, " +
                "\tct2_f1_6, " +
                "\tct2_f1_7, " +
                "\tct2_f1_8, " +
                "\tct2_f1_9, " +
                "\tct2_f1_13, " +
                "\tct2_f1_14, " +
                "\tct2_f1_15, " +
                "\tct2_f1_16, " +
                "\tct2_f1_17, " +
                "\tct2_f1_18, " +
                "\tct2_f1_33, " +
                "\tct2_f1_34, " +
                "\tct2_f1_48, " +
                "\tct2_f1_36, " +
                "\tct2_f1_38, " +
                "\tct2_f1_39, " +
                "\tct2_f1_43, " +
                "\tct2_f1_45, " +
                "\tct2_f2_15, " +
                "\tct2_f2_14, " +
                "\tct2_f2_23, " +
                "\tct2_f2_27, " +
                "\tct2_f2_29, " +
                "\tct2_f2_30, " +
                "\tct2_f2_31, " +
                "\tct2_f2_2, " +
                "\tct2_f2_3, " +
                "\tct2_c1_1, " +
                "\tct2_c1_2, " +
                "\tct2_c1_3, " +
                "\tct2_c1_4, " +
                "\tct2_c1_5, " +
                "\tct2_c1_7, " +
                "\tct2_c1_8, " +
                "\tct2_f1_51, " +
                "\tct2_f1_52, " +
                "\tct2_irs_center)" +
                " values (    " +
                "    @club, " +
                "\t@member, " +
                "\t@f1_4, " +
                "\t@f1_5, " +
                "\t@f1_10, " +
                "\t@f1_11, " +
                "\t@f1_12, " +
                "\t@f1_6, " +
                "\t@f1_7, " +
                "\t@f1_8, " +
                "\t@f1_9, " +
                "\t@f1_13, " +
                "\t@f1_14, " +
                "\t@f1_15, " +
                "\t@f1_16, " +
                "\t@f1_17, " +
                "\t@f1_18, " +
                "\t@f1_33, " +
                "\t@f1_34, " +
                "\t@f1_48, " +
                "\t@f1_36, " +
                "\t@f1_38, " +
                "\t@f1_39, " +
                "\t@f1_43, " +
                "\t@f1_45, " +
                "\t@f2_15, " +
                "\t@f2_14, " +
                "\t@f2_23, " +
                "\t@f2_27, " +
                "\t@f2_29, " +
                "\t@f2_30, " +
                "\t@f2_31, " +
                "\t@f2_2, " +
                "\t@f2_3, " +
                "\t@c1_1, " +
                "\t@c1_2, " +
                "\t@c1_3, " +
                "\t@c1_4, " +
                "\t@c1_5, " +
                "\t@c1_7, " +
                "\t@c1_8, " +
                "\t@f1_51, " +
                "\t@f1_52, " +
                "\t@IRSCenter)" +
                "");
            // Together, @club and @member identify whose row this is. Calling this method twice
            // for the same member inserts two rows.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", member);
            club.DB.Param(cmd, "@f1_4", new StringFormat(30), k1.f1_4);
            club.DB.Param(cmd, "@f1_5", new StringFormat(30), k1.f1_5);
            club.DB.Param(cmd, "@f1_10", new StringFormat(200), k1.f1_10);
            club.DB.Param(cmd, "@f1_11", new StringFormat(200), k1.f1_11);
            club.DB.Param(cmd, "@f1_12", new StringFormat(200), k1.f1_12);
            club.DB.Param(cmd, "@f1_6", new StringFormat(50), k1.f1_6);
            club.DB.Param(cmd, "@f1_7", new StringFormat(200), k1.f1_7);
            club.DB.Param(cmd, "@f1_8", new StringFormat(200), k1.f1_8);
            club.DB.Param(cmd, "@f1_9", new StringFormat(200), k1.f1_9);
            club.DB.Param(cmd, "@f1_13", new StringFormat(15), k1.f1_13);
            club.DB.Param(cmd, "@f1_14", new StringFormat(15), k1.f1_14);
            club.DB.Param(cmd, "@f1_15", new StringFormat(15), k1.f1_15);
            club.DB.Param(cmd, "@f1_16", new StringFormat(15), k1.f1_16);
            club.DB.Param(cmd, "@f1_17", new StringFormat(15), k1.f1_17);
            club.DB.Param(cmd, "@f1_18", new StringFormat(15), k1.f1_18);
            club.DB.Param(cmd, "@f1_33", new StringFormat(15), k1.f1_33);
            club.DB.Param(cmd, "@f1_34", new StringFormat(15), k1.f1_34);
            club.DB.Param(cmd, "@f1_48", new StringFormat(15), k1.f1_48);
            club.DB.Param(cmd, "@f1_36", new StringFormat(15), k1.f1_36);
            club.DB.Param(cmd, "@f1_38", new StringFormat(15), k1.f1_38);
            club.DB.Param(cmd, "@f1_39", new StringFormat(15), k1.f1_39);
            club.DB.Param(cmd, "@f1_43", new StringFormat(15), k1.f1_43);
            club.DB.Param(cmd, "@f1_45", new StringFormat(15), k1.f1_45);
            club.DB.Param(cmd, "@f2_15", new StringFormat(15), k1.f2_15);
            club.DB.Param(cmd, "@f2_14", new StringFormat(15), k1.f2_14);
            club.DB.Param(cmd, "@f2_23", new StringFormat(15), k1.f2_23);
            club.DB.Param(cmd, "@f2_27", new StringFormat(15), k1.f2_27);
            club.DB.Param(cmd, "@f2_29", new StringFormat(15), k1.f2_29);
            club.DB.Param(cmd, "@f2_30", new StringFormat(15), k1.f2_30);
            club.DB.Param(cmd, "@f2_31", new StringFormat(15), k1.f2_31);
            club.DB.Param(cmd, "@f2_2", new StringFormat(15), k1.f2_2);
            club.DB.Param(cmd, "@f2_3", new StringFormat(15), k1.f2_3);
            // The c1_ values are bound without a StringFormat, just as the c1_ values are in
            // Insert1065.
            club.DB.Param(cmd, "@c1_1", k1.c1_1);
            club.DB.Param(cmd, "@c1_2", k1.c1_2);
            club.DB.Param(cmd, "@c1_3", k1.c1_3);
            club.DB.Param(cmd, "@c1_4", k1.c1_4);
            club.DB.Param(cmd, "@c1_5", k1.c1_5);
            club.DB.Param(cmd, "@c1_7", k1.c1_7);
            club.DB.Param(cmd, "@c1_8", k1.c1_8);
            club.DB.Param(cmd, "@f1_51", new StringFormat(15), k1.f1_51);
            club.DB.Param(cmd, "@f1_52", new StringFormat(15), k1.f1_52);
            // IRSCenter is bound as text with a StringFormat of 30.
            club.DB.Param(cmd, "@IRSCenter", new StringFormat(30), k1.IRSCenter);
            // A single execution inserts the row. There is no identity read-back, unlike
            // Insert1065.
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Writes one summary row from a CSchedD object, followed by one attachment row per record
        /// in its two record lists.
        /// </summary>
        private void InsertSchedD(CSchedD SchedD)
        {
            IDbCommand cmd;
            // The summary table receives the club key plus six text values from SchedD.
            cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX08_SCHED_D " +
                "(    " +
                "ct3_club, " +
                "\tct3_club_name, " +
                "\tct3_tin0, " +
                "\tct3_tin1, " +
                "\tct3_stcg_all, " +
                "\tct3_ltcg_all, " +
                "\tct3_gain_dis)" +
                " values (    " +
                "    @club, " +
                "\t@club_name, " +
                "\t@tin0, " +
                "\t@tin1, " +
                "\t@stcg_all, " +
                "\t@ltcg_all, " +
                "\t@gain_dis) " +
                "");
            // The club key again comes from the shared club field, not from SchedD.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@club_name", new StringFormat(200), SchedD.club_name);
            club.DB.Param(cmd, "@tin0", new StringFormat(15), SchedD.tin0);
            club.DB.Param(cmd, "@tin1", new StringFormat(30), SchedD.tin1);
            club.DB.Param(cmd, "@stcg_all", new StringFormat(15), SchedD.stcg_all);
            club.DB.Param(cmd, "@ltcg_all", new StringFormat(15), SchedD.ltcg_all);
            club.DB.Param(cmd, "@gain_dis", new StringFormat(15), SchedD.gain_dis);
            // The summary row is inserted before any attachment rows. If an attachment insert
            // fails later, the summary row is already written.
            cmd.ExecuteNonQuery();

            // One command serves both record lists. Rows are told apart by @type, taken from the
            // TAccount constants, and by a @line that restarts at 1 for each list.
            cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX08_SCHED_D_ATT " +
                "(    " +
                "ct4_club,    " +
                "ct4_type,    " +
                "ct4_line, " +
                "\tct4_a, " +
                "\tct4_b, " +
                "\tct4_c, " +
                "\tct4_d, " +
                "\tct4_e, " +
                "\tct4_f)" +
                " values (    " +
                "    @club,     " +
                "    @type,     " +
                "    @line, " +
                "\t@a, " +
                "\t@b, " +
                "\t@c, " +
                "\t@d, " +
                "\t@e, " +
                "\t@f) " +
                "");
            // A single CSchedDrecord variable is reused by both loops, and each element is cast
            // from its list.
            CSchedDrecord r = null;
            // Writes one row per record in stcgRecords. An empty list writes no rows of this type.
            for (int i=0; i<SchedD.stcgRecords.Count; i++)
            {
                r = (CSchedDrecord) SchedD.stcgRecords[i];
                cmd.Parameters.Clear();
                club.DB.Param(cmd, "@club", club.ID);
                // The TAccount constant is cast to byte before binding, so its value must fit in a
                // byte.
                club.DB.Param(cmd, "@type", (byte)TAccount.DIST_US_STCG);
                club.DB.Param(cmd, "@line", i+1);
                club.DB.Param(cmd, "@a", new StringFormat(50), r.a);
                club.DB.Param(cmd, "@b", new StringFormat(15), r.b);
                club.DB.Param(cmd, "@c", new StringFormat(15), r.c);
                club.DB.Param(cmd, "@d", new StringFormat(15), r.d);
                club.DB.Param(cmd, "@e", new StringFormat(15), r.e);
                club.DB.Param(cmd, "@f", new StringFormat(15), r.f);
                cmd.ExecuteNonQuery();
            }
            // Writes one row per record in ltcgRecords, using the same column sizes as the first
            // list.
            for (int i=0; i<SchedD.ltcgRecords.Count; i++)
            {
                r = (CSchedDrecord) SchedD.ltcgRecords[i];
                cmd.Parameters.Clear();
                club.DB.Param(cmd, "@club", club.ID);
                club.DB.Param(cmd, "@type", (byte)TAccount.DIST_US_LTCG);
                club.DB.Param(cmd, "@line", i+1);
                club.DB.Param(cmd, "@a", new StringFormat(50), r.a);
                club.DB.Param(cmd, "@b", new StringFormat(15), r.b);
                club.DB.Param(cmd, "@c", new StringFormat(15), r.c);
                club.DB.Param(cmd, "@d", new StringFormat(15), r.d);
                club.DB.Param(cmd, "@e", new StringFormat(15), r.e);
                club.DB.Param(cmd, "@f", new StringFormat(15), r.f);
                // Ends the last attachment row. Nothing is returned, so callers cannot tell from
                // the result how many rows were written.
                cmd.ExecuteNonQuery();
            }
        }

	}

}
