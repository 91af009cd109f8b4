/*
 * Stores one club's calculated form results in the database. The public CalculateReport first runs
 * its overload with out parameters, which fills a C1065, a CSchedD and an ArrayList of C1065K1
 * objects. Then, inside one transaction, it deletes that club's rows from six tables and writes
 * the new ones. Insert1065 writes the main row, reads back its identity, and then writes numbered
 * detail rows from three aux1 lists and one aux2 list. InsertSchedD writes a summary row plus
 * short-term and long-term detail rows, and InsertK1 writes one row per member. Every row is keyed
 * by club.ID, so the delete step is what lets a rerun replace the earlier results rather than add
 * to them.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2006 : Report
	{
		// the following insert routines store the calculated form components in the database,
		// which separates the calculation and print stages of the report.
        private int Insert1065(C1065 i1065)
        {
            // Insert1065 writes the C1065 to the main table and then its detail rows to the two
            // attachment tables. It returns the identity read back after the main insert, or 0
            // when none was read, in which case no detail rows are written. lastID starts at 0 so
            // that a reader returning no row leads straight to that early return.
            int lastID = 0;

            // insert the primary form record      
            IDbCommand cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX06_1065 ( " +
                "		ct1_club, " +
                "		ct1_f1_4, " +
                "		ct1_f1_5, " +
                "		ct1_f1_7, " +
                "		ct1_f1_58, " +
                "		ct1_f1_9, " +
                "		ct1_f1_10, " +
                "		ct1_c1_1, " +
                "		ct1_c1_2, " +
                "		ct1_c1_3, " +
                "		ct1_c1_4, " +
                "		ct1_c1_7, " +
                "		ct1_f1_15, " +
                "		ct1_f2_201, " +
                "		ct1_f2_202, " +
                "		ct1_f2_18, " +
                "		ct1_f2_19, " +
                "		ct1_f2_20, " +
                "		ct1_f2_21, " +
                "		ct1_f2_22, " +
                "		ct1_f2_101, " +
                "		ct1_c2_10, " +
                "		ct1_c2_12, " +
                "		ct1_c2_14, " +
                "		ct1_c2_11, " +
                "		ct1_c2_13, " +
                "		ct1_c2_15, " +
                "		ct1_c2_16, " +
                "		ct1_c2_26, " +
                "		ct1_c2_17, " +
                "		ct1_c2_27, " +
                "		ct1_c2_18, " +
                "		ct1_c2_28, " +
                "		ct1_c2_19, " +
                "		ct1_c2_29, " +
                "		ct1_c2_20, " +
                "		ct1_c2_30, " +
                "		ct1_c2_21, " +
                "		ct1_c2_31, " +
                "		ct1_c2_22, " +
                "		ct1_c2_32, " +
                "		ct1_c2_23, " +
                "		ct1_c2_33, " +
                "		ct1_c2_24, " +
                "		ct1_c2_34, " +
                "		ct1_c2_25, " +
                "		ct1_c2_35, " +
                "		ct1_f3_11, " +
                "		ct1_f3_12, " +
                "		ct1_f3_13, " +
                "		ct1_f3_14, " +
                "		ct1_f3_102, " +
                "		ct1_f3_101, " +
                "		ct1_f3_17, " +
                "		ct1_f3_18, " +
                "		ct1_f3_19, " +
                "		ct1_f3_20, " +
                "		ct1_f3_21, " +
                "		ct1_f3_22, " +
                "		ct1_f3_29, " +
                "		ct1_f3_30, " +
                "		ct1_f3_33, " +
                "		ct1_f3_34, " +
                "		ct1_f3_103, " +
                "		ct1_f3_104, " +
                "		ct1_f3_91, " +
                "		ct1_f3_92, " +
                "		ct1_f3_95, " +
                "		ct1_f3_96, " +
                "		ct1_f3_97, " +
                "		ct1_f3_98, " +
                "		ct1_f3_99, " +
                "		ct1_f3_100, " +
                "		ct1_f3_85, " +
                "		ct1_f3_86, " +
                "		ct1_f3_201, " +
                "		ct1_f3_202, " +
                "		ct1_f3_55, " +
                "		ct1_f3_56, " +
                "		ct1_f3_57, " +
                "		ct1_f3_58, " +
                "		ct1_f4_201, " +
                "		ct1_f4_202, " +
                "		ct1_f4_1, " +
                "		ct1_f4_2, " +
                "		ct1_f4_4, " +
                "		ct1_f4_10, " +
                "		ct1_f3_107) " +
            " values ( " +
                "		@club, " +
                "		@f1_4, " +
                "		@f1_5, " +
                "		@f1_7, " +
                "		@f1_58, " +
                "		@f1_9, " +
                "		@f1_10, " +
                "		@c1_1, " +
                "		@c1_2, " +
                "		@c1_3, " +
                "		@c1_4, " +
                "		@c1_7, " +
                "		@f1_15, " +
                "		@f2_201, " +
                "		@f2_202, " +
                "		@f2_18, " +
                "		@f2_19, " +
                "		@f2_20, " +
                "		@f2_21, " +
                "		@f2_22, " +
                "		@f2_101, " +
                "		@c2_10, " +
                "		@c2_12, " +
                "		@c2_14, " +
                "		@c2_11, " +
                "		@c2_13, " +
                "		@c2_15, " +
                "		@c2_16, " +
                "		@c2_26, " +
                "		@c2_17, " +
                "		@c2_27, " +
                "		@c2_18, " +
                "		@c2_28, " +
                "		@c2_19, " +
                "		@c2_29, " +
                "		@c2_20, " +
                "		@c2_30, " +
                "		@c2_21, " +
                "		@c2_31, " +
                "		@c2_22, " +
                "		@c2_32, " +
                "		@c2_23, " +
                "		@c2_33, " +
                "		@c2_24, " +
                "		@c2_34, " +
                "		@c2_25, " +
                "		@c2_35, " +
                "		@f3_11, " +
                "		@f3_12, " +
                "		@f3_13, " +
                "		@f3_14, " +
                "		@f3_102, " +
                "		@f3_101, " +
                "		@f3_17, " +
                "		@f3_18, " +
                "		@f3_19, " +
                "		@f3_20, " +
                "		@f3_21, " +
                "		@f3_22, " +
                "		@f3_29, " +
                "		@f3_30, " +
                "		@f3_33, " +
                "		@f3_34, " +
                "		@f3_103, " +
                "		@f3_104, " +
                "		@f3_91, " +
                "		@f3_92, " +
                "		@f3_95, " +
                "		@f3_96, " +
                "		@f3_97, " +
                "		@f3_98, " +
                "		@f3_99, " +
                "		@f3_100, " +
                "		@f3_85, " +
                "		@f3_86, " +
                "		@f3_201, " +
                "		@f3_202, " +
                "		@f3_55, " +
                "		@f3_56, " +
                "		@f3_57, " +
                "		@f3_58, " +
                "		@f4_201, " +
                "		@f4_202, " +
                "		@f4_1, " +
                "		@f4_2, " +
                "		@f4_4, " +
                "		@f4_10, " +
                "		@f3_107) " );
            // The club key comes from club.ID, not from the C1065, so every row this method writes
            // belongs to the club this report object was built for.
            club.DB.Param( cmd, "@club", club.ID);
            // Text fields are bound with a StringFormat that carries their width, here 100. Widths
            // differ per field: 15 for most f3 and f4 amounts, 200 for the 201 fields, 30 for the
            // 202 fields. Adding a field therefore needs a column and placeholder in the statement
            // plus a Param call with its width.
            club.DB.Param( cmd, "@f1_4", new StringFormat( 100 ), i1065.f1_4);
            club.DB.Param( cmd, "@f1_5", new StringFormat( 100 ), i1065.f1_5);
            club.DB.Param( cmd, "@f1_7", new StringFormat( 100 ), i1065.f1_7);
            club.DB.Param( cmd, "@f1_58", new StringFormat( 15 ), i1065.f1_58);
            club.DB.Param( cmd, "@f1_9", new StringFormat( 30 ), i1065.f1_9);
            club.DB.Param( cmd, "@f1_10", new StringFormat( 15 ), i1065.f1_10);
            // Unlike the f-prefixed text fields, the c-prefixed fields are passed with no width,
            // through the Param overload that takes only a name and a value.
            club.DB.Param( cmd, "@c1_1", i1065.c1_1);
            club.DB.Param( cmd, "@c1_2", i1065.c1_2);
            club.DB.Param( cmd, "@c1_3", i1065.c1_3);
            club.DB.Param( cmd, "@c1_4", i1065.c1_4);
            club.DB.Param( cmd, "@c1_7", i1065.c1_7);
            club.DB.Param( cmd, "@f1_15", new StringFormat( 15 ), i1065.f1_15);
            club.DB.Param( cmd, "@f2_201", new StringFormat( 200 ), i1065.f2_201);
            club.DB.Param( cmd, "@f2_202", new StringFormat( 30 ), i1065.f2_202);
            club.DB.Param( cmd, "@f2_18", new StringFormat( 50 ), i1065.f2_18);
            club.DB.Param( cmd, "@f2_19", new StringFormat( 80 ), i1065.f2_19);
            club.DB.Param( cmd, "@f2_20", new StringFormat( 30 ), i1065.f2_20);
            club.DB.Param( cmd, "@f2_21", new StringFormat( 100 ), i1065.f2_21);
            club.DB.Param( cmd, "@f2_22", new StringFormat( 100 ), i1065.f2_22);
            club.DB.Param( cmd, "@f2_101", new StringFormat( 50 ), i1065.f2_101);
            // The c2 bindings follow the interleaved order of the column list: 10, 12, 14, 11, 13,
            // 15, then the pairs 16 and 26, 17 and 27, up to 25 and 35. Keeping them in step with
            // the statement makes it easy to check that each placeholder has exactly one binding.
            club.DB.Param( cmd, "@c2_10", i1065.c2_10);
            club.DB.Param( cmd, "@c2_12", i1065.c2_12);
            club.DB.Param( cmd, "@c2_14", i1065.c2_14);
            club.DB.Param( cmd, "@c2_11", i1065.c2_11);
            club.DB.Param( cmd, "@c2_13", i1065.c2_13);
            club.DB.Param( cmd, "@c2_15", i1065.c2_15);
            club.DB.Param( cmd, "@c2_16", i1065.c2_16);
            club.DB.Param( cmd, "@c2_26", i1065.c2_26);
            club.DB.Param( cmd, "@c2_17", i1065.c2_17);
            club.DB.Param( cmd, "@c2_27", i1065.c2_27);
            club.DB.Param( cmd, "@c2_18", i1065.c2_18);
            club.DB.Param( cmd, "@c2_28", i1065.c2_28);
            club.DB.Param( cmd, "@c2_19", i1065.c2_19);
            club.DB.Param( cmd, "@c2_29", i1065.c2_29);
            club.DB.Param( cmd, "@c2_20", i1065.c2_20);
            club.DB.Param( cmd, "@c2_30", i1065.c2_30);
            club.DB.Param( cmd, "@c2_21", i1065.c2_21);
            club.DB.Param( cmd, "@c2_31", i1065.c2_31);
            club.DB.Param( cmd, "@c2_22", i1065.c2_22);
            club.DB.Param( cmd, "@c2_32", i1065.c2_32);
            club.DB.Param( cmd, "@c2_23", i1065.c2_23);
            club.DB.Param( cmd, "@c2_33", i1065.c2_33);
            club.DB.Param( cmd, "@c2_24", i1065.c2_24);
            club.DB.Param( cmd, "@c2_34", i1065.c2_34);
            club.DB.Param( cmd, "@c2_25", i1065.c2_25);
            club.DB.Param( cmd, "@c2_35", i1065.c2_35);
            // Every f3 amount from here to f3_86 is bound 15 wide; only f3_201 and f3_202 break
            // that pattern.
            club.DB.Param( cmd, "@f3_11", new StringFormat( 15 ), i1065.f3_11);
            club.DB.Param( cmd, "@f3_12", new StringFormat( 15 ), i1065.f3_12);
            club.DB.Param( cmd, "@f3_13", new StringFormat( 15 ), i1065.f3_13);
            club.DB.Param( cmd, "@f3_14", new StringFormat( 15 ), i1065.f3_14);
            club.DB.Param( cmd, "@f3_102", new StringFormat( 15 ), i1065.f3_102);
            club.DB.Param( cmd, "@f3_101", new StringFormat( 15 ), i1065.f3_101);
            club.DB.Param( cmd, "@f3_17", new StringFormat( 15 ), i1065.f3_17);
            club.DB.Param( cmd, "@f3_18", new StringFormat( 15 ), i1065.f3_18);
            club.DB.Param( cmd, "@f3_19", new StringFormat( 15 ), i1065.f3_19);
            club.DB.Param( cmd, "@f3_20", new StringFormat( 15 ), i1065.f3_20);
            club.DB.Param( cmd, "@f3_21", new StringFormat( 15 ), i1065.f3_21);
            club.DB.Param( cmd, "@f3_22", new StringFormat( 15 ), i1065.f3_22);
            club.DB.Param( cmd, "@f3_29", new StringFormat( 15 ), i1065.f3_29);
            club.DB.Param( cmd, "@f3_30", new StringFormat( 15 ), i1065.f3_30);
            club.DB.Param( cmd, "@f3_33", new StringFormat( 15 ), i1065.f3_33);
            club.DB.Param( cmd, "@f3_34", new StringFormat( 15 ), i1065.f3_34);
            club.DB.Param( cmd, "@f3_103", new StringFormat( 15 ), i1065.f3_103);
            club.DB.Param( cmd, "@f3_104", new StringFormat( 15 ), i1065.f3_104);
            club.DB.Param( cmd, "@f3_91", new StringFormat( 15 ), i1065.f3_91);
            club.DB.Param( cmd, "@f3_92", new StringFormat( 15 ), i1065.f3_92);
            club.DB.Param( cmd, "@f3_95", new StringFormat( 15 ), i1065.f3_95);
            club.DB.Param( cmd, "@f3_96", new StringFormat( 15 ), i1065.f3_96);
            club.DB.Param( cmd, "@f3_97", new StringFormat( 15 ), i1065.f3_97);
            club.DB.Param( cmd, "@f3_98", new StringFormat( 15 ), i1065.f3_98);
            club.DB.Param( cmd, "@f3_99", new StringFormat( 15 ), i1065.f3_99);
            club.DB.Param( cmd, "@f3_100", new StringFormat( 15 ), i1065.f3_100);
            club.DB.Param( cmd, "@f3_85", new StringFormat( 15 ), i1065.f3_85);
            club.DB.Param( cmd, "@f3_86", new StringFormat( 15 ), i1065.f3_86);
            // f3_201 and f3_202 take the same 200 and 30 widths as their f2 and f4 counterparts,
            // so the three pairs stay interchangeable in size.
            club.DB.Param( cmd, "@f3_201", new StringFormat( 200 ), i1065.f3_201);
            club.DB.Param( cmd, "@f3_202", new StringFormat( 30 ), i1065.f3_202);
            club.DB.Param( cmd, "@f3_107", new StringFormat( 15 ), i1065.f3_107);
            club.DB.Param( cmd, "@f3_55", new StringFormat( 15 ), i1065.f3_55);
            club.DB.Param( cmd, "@f3_56", new StringFormat( 15 ), i1065.f3_56);
            club.DB.Param( cmd, "@f3_57", new StringFormat( 15 ), i1065.f3_57);
            club.DB.Param( cmd, "@f3_58", new StringFormat( 15 ), i1065.f3_58);
            // The f4 block repeats the pattern of the other blocks: a 200-wide and a 30-wide text
            // field, followed by 15-wide amounts.
            club.DB.Param( cmd, "@f4_201", new StringFormat( 200 ), i1065.f4_201);
            club.DB.Param( cmd, "@f4_202", new StringFormat( 30 ), i1065.f4_202);
            club.DB.Param( cmd, "@f4_1", new StringFormat( 15 ), i1065.f4_1);
            club.DB.Param( cmd, "@f4_2", new StringFormat( 15 ), i1065.f4_2);
            club.DB.Param( cmd, "@f4_4", new StringFormat( 15 ), i1065.f4_4);
            club.DB.Param( cmd, "@f4_10", new StringFormat( 15 ), i1065.f4_10);            
            // The main row must be written before the identity query below, which reads the value
            // this insert produced.
            cmd.ExecuteNonQuery();

            // get the LastID being used for the next set of inserts
            using( IDataReader dr = club.DB.Cmd("select      @@IDENTITY").ExecuteReader()) {
                // @@IDENTITY is a SQL Server value holding the last identity generated on the
                // connection, so it is queried straight after the insert. The value is read as
                // text and parsed. If the reader yields no row, lastID keeps its 0.
                if(dr.Read()) lastID = Int32.Parse( dr[0].ToString() );
            }
            // Returning here skips every attachment insert. The caller goes on to write Schedule D
            // and the K1 rows whatever this method returns.
            if( lastID == 0 ) return 0;
            
            //Insert first attached statements
            cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX06_1065_ATT1 (" +
                "    ct5_club, " +
                "    ct5_type, " +
                "    ct5_line, " +
                "	ct5_a, " +
                "	ct5_b, " +
                "	ct5_c) " +
                " values ( " +
                "    @club, " + 
                "     @type, " + 
                "     @line, " + 
                "	@a, " +
                "	@b, " +
                "	@c) ");

            {	
                // Both record variables are declared once and reassigned per row: aux1 serves the
                // three ATT1 lists and aux2 serves the single ATT2 list.
                C1065aux1record aux1RecordToInsert = null;
                C1065aux2record aux2RecordToInsert = null;

                for(int i = 0; i < i1065.i4f.records.Count; ++i)
                {
                    // The list holds untyped items, so this cast throws InvalidCastException if
                    // any item is not a C1065aux1record.
                    aux1RecordToInsert = (C1065aux1record) i1065.i4f.records[i];
                    // One command is executed once per row, so its parameters are cleared first;
                    // each execution then carries only this row's club, type, line and three
                    // values.
                    cmd.Parameters.Clear();
                    club.DB.Param( cmd, "@club", club.ID);
                    club.DB.Param( cmd, "@type", (byte) 0);
                    club.DB.Param( cmd, "@line", (i + 1));
                    // Column a is 25 wide, b and c are 50 wide; the same widths are used in all
                    // three ATT1 loops.
                    club.DB.Param( cmd, "@a", new StringFormat(25), aux1RecordToInsert.a);
                    club.DB.Param( cmd, "@b", new StringFormat(50), aux1RecordToInsert.b);
                    club.DB.Param( cmd, "@c", new StringFormat(50), aux1RecordToInsert.c);
                    cmd.ExecuteNonQuery();
                }

                for(int i = 0; i < i1065.i10.records.Count; ++i)
                {
                    aux1RecordToInsert = (C1065aux1record) i1065.i10.records[i];
                    cmd.Parameters.Clear();
                    club.DB.Param( cmd, "@club", club.ID);
                    club.DB.Param( cmd, "@type", (byte) 1);
                    club.DB.Param( cmd, "@line", (i + 1));                    
                    club.DB.Param( cmd, "@a", new StringFormat(25), aux1RecordToInsert.a);
                    club.DB.Param( cmd, "@b", new StringFormat(50), aux1RecordToInsert.b);
                    club.DB.Param( cmd, "@c", new StringFormat(50), aux1RecordToInsert.c);
                    cmd.ExecuteNonQuery();
                }

                // Third ATT1 list, stored with type 2; its line numbers also restart at 1.
                for(int i = 0; i < i1065.i22.records.Count; ++i)
                {
                    aux1RecordToInsert = (C1065aux1record) i1065.i22.records[i];
                    cmd.Parameters.Clear();
                    club.DB.Param( cmd, "@club", club.ID);
                    club.DB.Param( cmd, "@type", (byte) 2);
                    club.DB.Param( cmd, "@line", (i + 1));                    
                    club.DB.Param( cmd, "@a", new StringFormat(25), aux1RecordToInsert.a);
                    club.DB.Param( cmd, "@b", new StringFormat(50), aux1RecordToInsert.b);
                    club.DB.Param( cmd, "@c", new StringFormat(50), aux1RecordToInsert.c);
                    cmd.ExecuteNonQuery();
                }

                //Insert second attached statements
                cmd = club.DB.Cmd(
                    "insert into " + club.DB.Prefix + "ICA_TAX06_1065_ATT2 (" +
                    "    ct6_club, " +
                    "    ct6_line, " +
                    "	ct6_a, " +
                    "	ct6_b, " +
                    "	ct6_c, " +
                    "	ct6_d, " +
                    "	ct6_e, " +
                    "	ct6_f) " +
                    " values ( " +
                    "    @club, " + 
                    "     @line, " + 
                    "	@a, " +
                    "	@b, " +
                    "	@c, " +
                    "	@d, " +
                    "	@e, " +
                    "	@f) ");  

                // ATT2 has no type column, so only the i23 list goes into it and the line number
                // alone orders its rows within the club.
                for(int i = 0; i < i1065.i23.records.Count; ++i)
                {
                    // The cast throws InvalidCastException if an i23 item is not a
                    // C1065aux2record.
                    aux2RecordToInsert = (C1065aux2record) i1065.i23.records[i];
                    // As in the ATT1 loops, the parameters are cleared so that each execution
                    // binds only the current row.
                    cmd.Parameters.Clear();
                    club.DB.Param( cmd, "@club", club.ID);
                    club.DB.Param( cmd, "@line", (i + 1));                    
                    // Column a is 15 wide, b is 50, and c through f are 30 each.
                    club.DB.Param( cmd, "@a", new StringFormat(15), aux2RecordToInsert.a);
                    club.DB.Param( cmd, "@b", new StringFormat(50), aux2RecordToInsert.b);
                    club.DB.Param( cmd, "@c", new StringFormat(30), aux2RecordToInsert.c);
                    club.DB.Param( cmd, "@d", new StringFormat(30), aux2RecordToInsert.d);
                    club.DB.Param( cmd, "@e", new StringFormat(30), aux2RecordToInsert.e);
                    club.DB.Param( cmd, "@f", new StringFormat(30), aux2RecordToInsert.f);
                    cmd.ExecuteNonQuery();
                }       
                // The identity is returned only after all four lists are written. An empty list
                // simply contributes no rows.
                return lastID;
            }
        }

        /// <summary>
        /// InsertK1 writes one row to the K1 table for a single C1065K1, keyed by club.ID and the
        /// member id. It reads nothing back and writes no detail rows, so the caller runs it once
        /// per K1 object.
        /// </summary>
        private void InsertK1(C1065K1 k1)
        {
            // memId is bound as @member, the column that tells apart the K1 rows of one club.
            int memberID = k1.memId;

            IDbCommand cmd=club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX06_K1 (" +
                "    ct2_club, " +
                "	ct2_member, " +
                "	ct2_f1_4, " +
                "	ct2_f1_5, " +
                "	ct2_f1_10, " +
                "	ct2_f1_11, " +
                "	ct2_f1_12, " +
                "	ct2_f1_6, " +
                "	ct2_f1_7, " +
                "	ct2_f1_8, " +
                "	ct2_f1_9, " +
                "	ct2_f1_13, " +
                "	ct2_f1_14, " +
                "	ct2_f1_15, " +
                "	ct2_f1_16, " +
                "	ct2_f1_17, " +
                "	ct2_f1_18, " +
                "	ct2_f1_33, " +
                "	ct2_f1_34, " +
                "	ct2_f1_48, " +
                "	ct2_f1_36, " +
                "	ct2_f1_38, " +
                "	ct2_f1_39, " +
                "	ct2_f1_43, " +
                "	ct2_f1_45, " +
                "	ct2_f2_15, " +
                "	ct2_f2_14, " +
                "	ct2_f2_23, " +
                "	ct2_f2_27, " +
                "	ct2_f2_29, " +
                "	ct2_f2_30, " +
                "	ct2_f2_31, " +
                "	ct2_f2_2, " +
                "	ct2_f2_3, " +
                "	ct2_c1_1, " +
                "	ct2_c1_2, " +
                "	ct2_c1_3, " +
                "	ct2_c1_4, " +
                "	ct2_c1_5, " +
                "	ct2_c1_7, " +
                "	ct2_c1_8, " +
                "	ct2_f1_51, " +
                "	ct2_f1_52, " +
                "	ct2_irs_center) " +
                " values ( " +
                "    @club, " + 
                "	@member, " +
                "	@f1_4, " +
                "	@f1_5, " +
                "	@f1_10, " +
                "	@f1_11, " +
                "	@f1_12, " +
                "	@f1_6, " +
                "	@f1_7, " +
                "	@f1_8, " +
                "	@f1_9, " +
                "	@f1_13, " +
                "	@f1_14, " +
                "	@f1_15, " +
                "	@f1_16, " +
                "	@f1_17, " +
                "	@f1_18, " +
                "	@f1_33, " +
                "	@f1_34, " +
                "	@f1_48, " +
                "	@f1_36, " +
                "	@f1_38, " +
                "	@f1_39, " +
                "	@f1_43, " +
                "	@f1_45, " +
                "	@f2_15, " +
                "	@f2_14, " +
                "	@f2_23, " +
                "	@f2_27, " +
                "	@f2_29, " +
                "	@f2_30, " +
                "	@f2_31, " +
                "	@f2_2, " +
                "	@f2_3, " +
                "	@c1_1, " +
                "	@c1_2, " +
                "	@c1_3, " +
                "	@c1_4, " +
                "	@c1_5, " +
                "	@c1_7, " +
                "	@c1_8, " +
                "	@f1_51, " +
                "	@f1_52, " +
                "    @IRSCenter) ");
            club.DB.Param( cmd, "@club", club.ID);
            club.DB.Param( cmd, "@member", memberID);
            // Widths follow the field: 30 for f1_4 and f1_5, 200 for f1_7 to f1_12, 50 for f1_6,
            // and 15 for the amounts from f1_13 onward and all f2 fields.
            club.DB.Param( cmd, "@f1_4", new StringFormat(30), k1.f1_4 );
            club.DB.Param( cmd, "@f1_5", new StringFormat(30), k1.f1_5);
            club.DB.Param( cmd, "@f1_10", new StringFormat(200), k1.f1_10 );
            club.DB.Param( cmd, "@f1_11", new StringFormat(200), k1.f1_11 );
            club.DB.Param( cmd, "@f1_12", new StringFormat(200), k1.f1_12 );
            // f1_6 is the one 50-wide field among the 200-wide f1_7 to f1_12 group.
            club.DB.Param( cmd, "@f1_6", new StringFormat(50), k1.f1_6);
            club.DB.Param( cmd, "@f1_7", new StringFormat(200), k1.f1_7);
            club.DB.Param( cmd, "@f1_8", new StringFormat(200), k1.f1_8 );
            club.DB.Param( cmd, "@f1_9", new StringFormat(200), k1.f1_9);
            club.DB.Param( cmd, "@f1_13", new StringFormat(15), k1.f1_13 );
            club.DB.Param( cmd, "@f1_14", new StringFormat(15), k1.f1_14 );
            club.DB.Param( cmd, "@f1_15", new StringFormat(15), k1.f1_15);
            club.DB.Param( cmd, "@f1_16", new StringFormat(15), k1.f1_16);
            club.DB.Param( cmd, "@f1_17", new StringFormat(15), k1.f1_17);
            club.DB.Param( cmd, "@f1_18", new StringFormat(15), k1.f1_18);
            club.DB.Param( cmd, "@f1_33", new StringFormat(15), k1.f1_33);
            club.DB.Param( cmd, "@f1_34", new StringFormat(15), k1.f1_34);
            club.DB.Param( cmd, "@f1_48", new StringFormat(15), k1.f1_48);
            club.DB.Param( cmd, "@f1_36", new StringFormat(15), k1.f1_36);
            club.DB.Param( cmd, "@f1_38", new StringFormat(15), k1.f1_38);
            club.DB.Param( cmd, "@f1_39", new StringFormat(15), k1.f1_39);
            club.DB.Param( cmd, "@f1_43", new StringFormat(15), k1.f1_43);
            club.DB.Param( cmd, "@f1_45", new StringFormat(15), k1.f1_45);
            club.DB.Param( cmd, "@f2_15", new StringFormat(15), k1.f2_15);
            club.DB.Param( cmd, "@f2_14", new StringFormat(15), k1.f2_14);
            club.DB.Param( cmd, "@f2_23", new StringFormat(15), k1.f2_23);
            club.DB.Param( cmd, "@f2_27", new StringFormat(15), k1.f2_27);
            club.DB.Param( cmd, "@f2_29", new StringFormat(15), k1.f2_29);
            club.DB.Param( cmd, "@f2_30", new StringFormat(15), k1.f2_30);
            club.DB.Param( cmd, "@f2_31", new StringFormat(15), k1.f2_31);
            club.DB.Param( cmd, "@f2_2", new StringFormat(15), k1.f2_2);
            club.DB.Param( cmd, "@f2_3", new StringFormat(15), k1.f2_3);
            // The c1 fields are bound without a width, like the c fields of the 1065 row.
            club.DB.Param( cmd, "@c1_1", k1.c1_1);
            club.DB.Param( cmd, "@c1_2", k1.c1_2);
            club.DB.Param( cmd, "@c1_3", k1.c1_3);
            club.DB.Param( cmd, "@c1_4", k1.c1_4);
            club.DB.Param( cmd, "@c1_5", k1.c1_5);
            club.DB.Param( cmd, "@c1_7", k1.c1_7);
            club.DB.Param( cmd, "@c1_8", k1.c1_8);
            // f1_51 and f1_52 come after the c1 fields in both the column list and the bindings,
            // and are 15 wide like the other amounts.
            club.DB.Param( cmd, "@f1_51", new StringFormat(15), k1.f1_51);
            club.DB.Param( cmd, "@f1_52", new StringFormat(15), k1.f1_52);
            // IRSCenter is bound under @IRSCenter, which the statement maps to column
            // ct2_irs_center, 30 wide. The same field name must not be reused as another
            // placeholder.
            club.DB.Param( cmd, "@IRSCenter", new StringFormat(30), k1.IRSCenter);            
            // Each call writes exactly one row. Several calls for the same club differ only by
            // member.
            cmd.ExecuteNonQuery();    
        }


        /// <summary>
        /// InsertSchedD writes one summary row for the club, then one detail row per short-term and
        /// long-term record. No identity is read back: detail rows are linked to their summary only
        /// through club.ID.
        /// </summary>
        private void InsertSchedD(CSchedD SchedD)
        {    
            IDbCommand cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX06_SCHED_D (" +
                "    ct3_club, " +
                "	ct3_club_name, " +
                "	ct3_tin0, " +
                "	ct3_tin1, " +
                "	ct3_stcg_all, " +
                "	ct3_ltcg_all, " +
                "	ct3_gain_dis) " +
                " values ( " +
                "    @club, " + 
                "	@club_name, " +
                "	@tin0, " +
                "	@tin1, " +
                "	@stcg_all, " +
                "	@ltcg_all, " +
                "	@gain_dis) " );  
            // The summary row carries the club name and two TIN fields (15 and 30 wide), plus
            // three 15-wide totals.
            club.DB.Param( cmd, "@club", club.ID);
            club.DB.Param( cmd, "@club_name", new StringFormat(200), SchedD.club_name);
            club.DB.Param( cmd, "@tin0", new StringFormat(15), SchedD.tin0);
            club.DB.Param( cmd, "@tin1", new StringFormat(30), SchedD.tin1);
            club.DB.Param( cmd, "@stcg_all", new StringFormat(15), SchedD.stcg_all);
            club.DB.Param( cmd, "@ltcg_all", new StringFormat(15), SchedD.ltcg_all);
            club.DB.Param( cmd, "@gain_dis", new StringFormat(15), SchedD.gain_dis); 

            // The summary is executed before cmd is reassigned to the detail statement below.
            cmd.ExecuteNonQuery();

            // A new command replaces the summary one. It is reused for every detail row of both
            // lists, with type and line telling the rows apart.
            cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX06_SCHED_D_ATT (" +
                "    ct4_club, " +
                "    ct4_type, " +
                "    ct4_line, " +
                "	ct4_a, " +
                "	ct4_b, " +
                "	ct4_c, " +
                "	ct4_d, " +
                "	ct4_e, " +
                "	ct4_f) " +
                " values ( " +
                "    @club, " + 
                "     @type, " + 
                "     @line, " + 
                "	@a, " +
                "	@b, " +
                "	@c, " +
                "	@d, " +
                "	@e, " +
                "	@f) ");   

            // One variable is reused for both loops, since both lists hold CSchedDrecord items.
            CSchedDrecord recToInsert = null;

            for(int i = 0; i < SchedD.stcgRecords.Count; ++i)
            {
                // The cast throws InvalidCastException if an item is not a CSchedDrecord.
                recToInsert = (CSchedDrecord) SchedD.stcgRecords[i];
                // Clearing the parameters before each row keeps every execution bound to one
                // record only.
                cmd.Parameters.Clear();
                club.DB.Param( cmd, "@club", club.ID);
                club.DB.Param( cmd, "@type", (byte) TAccount.DIST_US_STCG);
                club.DB.Param( cmd, "@line", (i + 1));                    
                // Column a is 50 wide; b through f are 15 wide. The long-term loop uses the same
                // widths.
                club.DB.Param( cmd, "@a", new StringFormat(50), recToInsert.a);
                club.DB.Param( cmd, "@b", new StringFormat(15), recToInsert.b);
                club.DB.Param( cmd, "@c", new StringFormat(15), recToInsert.c);
                club.DB.Param( cmd, "@d", new StringFormat(15), recToInsert.d);
                club.DB.Param( cmd, "@e", new StringFormat(15), recToInsert.e);
                club.DB.Param( cmd, "@f", new StringFormat(15), recToInsert.f);
                cmd.ExecuteNonQuery();
            }

            // Line numbering restarts at 1 for the long-term list, so the DIST_US_LTCG type is
            // what separates these rows from the short-term ones.
            for(int i = 0; i < SchedD.ltcgRecords.Count; ++i)
            {
                recToInsert = (CSchedDrecord) SchedD.ltcgRecords[i];
                cmd.Parameters.Clear();
                club.DB.Param( cmd, "@club", club.ID);
                club.DB.Param( cmd, "@type", (byte) TAccount.DIST_US_LTCG);
                club.DB.Param( cmd, "@line", (i + 1));                    
                club.DB.Param( cmd, "@a", new StringFormat(50), recToInsert.a);
                club.DB.Param( cmd, "@b", new StringFormat(15), recToInsert.b);
                club.DB.Param( cmd, "@c", new StringFormat(15), recToInsert.c);
                club.DB.Param( cmd, "@d", new StringFormat(15), recToInsert.d);
                club.DB.Param( cmd, "@e", new StringFormat(15), recToInsert.e);
                club.DB.Param( cmd, "@f", new StringFormat(15), recToInsert.f);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// This overload passes every form input, including the ssnmembers table, unchanged to the
        /// calculating overload, and adds only the storage step. Because the calculation runs
        /// before any transaction or delete, an exception while calculating leaves the stored rows
        /// as they were.
        /// </summary>
        public void CalculateReport(string ClubName, 
            string EIN, 
            string Street, 
            string City, 
            string State, 
            string Zip,
            DateTime FoundingDate, 
            int SchedB1,
            string SchedB1Other,
            bool SchedB2,
            bool SchedB3,
            bool SchedB4,
            string SchedB4Name,
            string SchedB4SSN,
            string SchedB4Street,
            string SchedB4City,
            string SchedB4State,
            string SchedB4Zip,
            bool SchedB5,
            bool SchedB6,
            bool SchedB7,
            bool SchedB8,
            string SchedB8ForeignCountry,
            bool SchedB9,
            bool SchedB10,
            string IRScenter,
            bool Amended,
            double hurricane_donations,
            Hashtable ssnmembers)
        {
            // The three outputs are filled through out parameters. After the call they hold the
            // computed 1065, the Schedule D, and the list of K1 objects that the inserts below
            // read.
            C1065 output1065 = new C1065();
            CSchedD outputSchedD = new CSchedD();
            // outputK1s is an ArrayList whose items are later enumerated as C1065K1.
            ArrayList outputK1s = new ArrayList();

			// the main business logic is separated from the actual
			// insert stage.  This way, we can calculate the form data
			// and use the return values to save the values in the database.
			this.CalculateReport(
				ClubName, 
				EIN, 
				Street, 
				City, 
				State, 
				Zip,
				FoundingDate, 
				SchedB1,
				SchedB1Other,
				SchedB2,
				SchedB3,
				SchedB4,
				SchedB4Name,
				SchedB4SSN,
				SchedB4Street,
				SchedB4City,
				SchedB4State,
				SchedB4Zip,
				SchedB5,
				SchedB6,
				SchedB7,
				SchedB8,
				SchedB8ForeignCountry,
				SchedB9,
				SchedB10,
				IRScenter,
				Amended,
				hurricane_donations,
				ssnmembers,
				out output1065,
				out outputSchedD,
				out outputK1s);

            // The object BeginTran returns is disposed at the end of the block. CommitTran is
            // reached only when every delete and insert before it has finished without throwing.
            using( club.DB.BeginTran()) {
                // remove the rows for this club for its unique keys and any dependants
                // The earlier results for this club are removed after the new ones are calculated,
                // inside the transaction that inserts them.
                // Attachment tables are cleared before the form tables they hang from (ATT2 and ATT1
                // before the 1065, SCHED_D_ATT before SCHED_D), so no detail row is left behind
                // without its parent record.
                IDbCommand cmd =
                    club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_1065_ATT2 " +
                    "       where ct6_club =      @club");
                // Each delete is filtered by club.ID alone, so it removes all of that club's rows
                // in the table: every attachment line and every member's K1.
                club.DB.Param( cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd =
                    club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_1065_ATT1 " +
                    "       where ct5_club =      @club");
                club.DB.Param( cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd =
                    club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_SCHED_D_ATT " +
                    "       where ct4_club =      @club");
                club.DB.Param( cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd =
                    club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_SCHED_D " +
                    "       where ct3_club =      @club");
                club.DB.Param( cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                // K1 rows are removed for all members. A member with no object in the new
                // outputK1s is left with no row rather than a stale one.
                cmd =
                    club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_K1 " +
                    "       where ct2_club =      @club");
                club.DB.Param( cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                cmd =
                    club.DB.Cmd(
                    "delete from " + club.DB.Prefix + "ICA_TAX06_1065 " +
                    "       where ct1_club =      @club");
                club.DB.Param( cmd, "@club", club.ID);
                cmd.ExecuteNonQuery();

                    // The 1065 and its attachments are written first. Schedule D and the K1 rows
                    // follow whatever Insert1065 returns.
                    this.Insert1065(output1065);

                // Schedule D is written with its own short-term and long-term detail rows, inside
                // the same transaction.
                this.InsertSchedD(outputSchedD);

                // A foreach over an ArrayList with a typed loop variable casts each item, throwing
                // InvalidCastException on any other type. An empty list writes no K1 rows.
                foreach(C1065K1 outputK1 in outputK1s)
                {
                    // Each K1 goes in as its own insert, so n members produce n rows for this
                    // club.
                    this.InsertK1(outputK1);
                }
                // Committing last puts the six deletes and all new rows into one commit.
                club.DB.CommitTran();
            }
        }
	}
}
