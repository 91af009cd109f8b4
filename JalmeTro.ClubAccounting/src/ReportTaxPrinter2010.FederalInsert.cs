/*
 * Writes a club's prepared tax-return data into database tables whose names are club.DB.Prefix
 * plus a fixed table name. Insert1065 stores one main 1065 row and reads back the identity value
 * it produced. Only if that value is nonzero does it write three lists of three-column attachment
 * rows, tagged 0, 1 and 2, and then one list of six-column rows. InsertK1 writes one row per call
 * for the member in k1.memId. InsertSchedD writes a summary row and then detail rows from its
 * stcgRecords and ltcgRecords lists. Every row is stamped with club.ID, and each reused detail
 * command has its parameters cleared and rebound for every row.
 */
using System.Data;

using System.Data.SqlClient;
using System.Web;
using JalmeTro.Util;
using JalmeTro.Data;
using JalmeTro.Testing;

namespace JalmeTro.ClubAccounting
{
	//*******************************
	public partial class ReportTaxPrinter2010 : Report
	{
		//***************************************************
		int Insert1065(  C1065 i1065)
		{
			// devuelve el identificador de la declaración 1065
			
			int id1065 = 0;

			// Each column in the first list pairs by position with the same-suffixed @parameter in
			// the values list, and ct1_f3_107 closes both lists. A new field has to be added to
			// both lists at the same position and also bound below.
			IDbCommand cmd =
				club.DB.Cmd( @"insert into " + club.DB.Prefix + "ICA_TAX10_1065 " + 
				"	( \t\t" + 
				@"	ct1_club,  	 " + 
				@" 	ct1_f1_4,  " + 
				@" 	ct1_f1_5,  " + 
				@" 	ct1_f1_7,  " + 
				@" 	ct1_f1_58, " + 
				@" 	ct1_f1_9,  " + 
				@" 	ct1_f1_10, " + 
				@" 	ct1_c1_1,  " + 
				@" 	ct1_c1_2,  " + 
				@" 	ct1_c1_3,  " + 
				@" 	ct1_c1_4,  " + 
				@" 	ct1_c1_7,  " + 
				@" 	ct1_f1_15,  " + 
				@" 	ct1_f2_201,  " + 
				@" 	ct1_f2_202,  " + 
				@" 	ct1_f2_18,  " + 
				@" 	ct1_f2_19,  " + 
				@" 	ct1_f2_20,  " + 
				@" 	ct1_f2_21,  " + 
				@" 	ct1_f2_22,  " + 
				@" 	ct1_f2_101,  " + 
				@" 	ct1_f2_102,  " + 
				@" 	ct1_f2_103,  " + 
				@" 	ct1_f2_104,  " + 
				@" 	ct1_c2_10,  " + 
				@" 	ct1_c2_12,  " + 
				@" 	ct1_c2_14,  " + 
				@" 	ct1_c2_11,  " + 
				@" 	ct1_c2_13,  " + 
				@" 	ct1_c2_15,  " + 
				@" 	ct1_c2_16,  " + 
				@" 	ct1_c2_26,  " + 
				@" 	ct1_c2_17,  " + 
				@" 	ct1_c2_27,  " + 
				@" 	ct1_c2_18,  " + 
				@" 	ct1_c2_28,  " + 
				@" 	ct1_c2_19,  " + 
				@" 	ct1_c2_29,  " + 
				@" 	ct1_c2_20,  " + 
				@" 	ct1_c2_30,  " + 
				@" 	ct1_c2_21,  " + 
				@" 	ct1_c2_31,  " + 
				@" 	ct1_c2_22,  " + 
				@" 	ct1_c2_32,  " + 
				@" 	ct1_c2_23,  " + 
				@" 	ct1_c2_33,  " + 
				@" 	ct1_c2_24,  " + 
				@" 	ct1_c2_34,  " + 
				@" 	ct1_c2_25,  " + 
				@" 	ct1_c2_35,  " + 
				@" 	ct1_f3_11,  " + 
				@" 	ct1_f3_12,  " + 
				@" 	ct1_f3_13,  " + 
				@" 	ct1_f3_14,  " + 
				@" 	ct1_f3_102,  " + 
				@" 	ct1_f3_101,  " + 
				@" 	ct1_f3_17,  " + 
				@" 	ct1_f3_18,  " + 
				@" 	ct1_f3_19,  " + 
				@" 	ct1_f3_20,  " + 
				@" 	ct1_f3_21,  " + 
				@" 	ct1_f3_22,  " + 
				@" 	ct1_f3_29,  " + 
				@" 	ct1_f3_30,  " + 
				@" 	ct1_f3_33,  " + 
				@" 	ct1_f3_34,  " + 
				@" 	ct1_f3_103,  " + 
				@" 	ct1_f3_104,  " + 
				@" 	ct1_f3_91,  " + 
				@" 	ct1_f3_92,  " + 
				@" 	ct1_f3_95,  " + 
				@" 	ct1_f3_96,  " + 
				@" 	ct1_f3_97,  " + 
				@" 	ct1_f3_98,  " + 
				@" 	ct1_f3_99,  " + 
				@" 	ct1_f3_100,  " + 
				@" 	ct1_f3_85,  " + 
				@" 	ct1_f3_86,  " + 
				@" 	ct1_f3_201,  " + 
				@" 	ct1_f3_202,  " + 
				@" 	ct1_f3_55,  " + 
				@" 	ct1_f3_56,  " + 
				@" 	ct1_f3_57,  " + 
				@" 	ct1_f3_58,  " + 
				@" 	ct1_f4_201,  " + 
				@" 	ct1_f4_202,  " + 
				@" 	ct1_f4_1,  " + 
				@" 	ct1_f4_2,  " + 
				@" 	ct1_f4_4,  " + 
				@" 	ct1_f4_10,  " + 
				@" 	ct1_f3_107)  " + 
				@"values ( " + 
				@"	@club,  " + 
				@"	@f1_4,  " + 
				@"	@f1_5,  " + 
				@"	@f1_7,  " + 
				@"	@f1_58,  " + 
				@"	@f1_9,  " + 
				@"	@f1_10,  " + 
				@"	@c1_1,  " + 
				@"	@c1_2,  " + 
				@"	@c1_3,  " + 
				@"	@c1_4,  " + 
				@"	@c1_7,  " + 
				@"	@f1_15,  " + 
				@"	@f2_201,  " + 
				@"	@f2_202,  " + 
				@"	@f2_18,  " + 
				@"	@f2_19,  " + 
				@"	@f2_20,  " + 
				@"	@f2_21,  " + 
				@"	@f2_22,  " + 
				@"	@f2_101,  " + 
				@"	@f2_102,  " + 
				@"	@f2_103,  " + 
				@"	@f2_104,  " + 
				@"	@c2_10,  " + 
				@"	@c2_12,  " + 
				@"	@c2_14,  " + 
				@"	@c2_11,  " + 
				@"	@c2_13,  " + 
				@"	@c2_15,  " + 
				@"	@c2_16,  " + 
				@"	@c2_26,  " + 
				@"	@c2_17,  " + 
				@"	@c2_27,  " + 
				@"	@c2_18,  " + 
				@"	@c2_28,  " + 
				@"	@c2_19,  " + 
				@"	@c2_29,  " + 
				@"	@c2_20,  " + 
				@"	@c2_30,  " + 
				@"	@c2_21,  " + 
				@"	@c2_31,  " + 
				@"	@c2_22,  " + 
				@"	@c2_32,  " + 
				@"	@c2_23,  " + 
				@"	@c2_33,  " + 
				@"	@c2_24,  " + 
				@"	@c2_34,  " + 
				@"	@c2_25,  " + 
				@"	@c2_35,  " + 
				@"	@f3_11,  " + 
				@"	@f3_12,  " + 
				@"	@f3_13,  " + 
				@"	@f3_14,  " + 
				@"	@f3_102,  " + 
				@"	@f3_101,  " + 
				@"	@f3_17,  " + 
				@"	@f3_18,  " + 
				@"	@f3_19,  " + 
				@"	@f3_20,  " + 
				@"	@f3_21,  " + 
				@"	@f3_22,  " + 
				@"	@f3_29,  " + 
				@"	@f3_30,  " + 
				@"	@f3_33,  " + 
				@"	@f3_34,  " + 
				@"	@f3_103,  " + 
				@"	@f3_104,  " + 
				@"	@f3_91,  " + 
				@"	@f3_92,  " + 
				@"	@f3_95,  " + 
				@"	@f3_96,  " + 
				@"	@f3_97,  " + 
				@"	@f3_98,  " + 
				@"	@f3_99,  " + 
				@"	@f3_100,  " + 
				@"	@f3_85,  " + 
				@"	@f3_86,  " + 
				@"	@f3_201,  " + 
				@"	@f3_202,  " + 
				@"	@f3_55,  " + 
				@"	@f3_56,  " + 
				@"	@f3_57,  " + 
				@"	@f3_58,  " + 
				@"	@f4_201,  " + 
				@"	@f4_202,  " + 
				@"	@f4_1,  " + 
				@"	@f4_2,  " + 
				@"	@f4_4,  " + 
				@"	@f4_10,  " + 
				@"	@f3_107) " );

			// The club id comes from the report's own club, not from i1065, so the row belongs to
			// whichever club this report was built for.
			club.DB.Param( cmd, "@club", club.ID );
			// Text values pass through a StringFormat built with a per-column number, for example
			// 100 for f1_4 and 15 for f1_58. Keep each number in step with its column when the
			// table changes.
			club.DB.Param( cmd, "@f1_4",  new StringFormat(100),  i1065.f1_4 );
			club.DB.Param( cmd, "@f1_5",  new StringFormat(100),  i1065.f1_5 );
			club.DB.Param( cmd, "@f1_7",  new StringFormat(100),  i1065.f1_7 );
			club.DB.Param( cmd, "@f1_58", new StringFormat(15),   i1065.f1_58 );
			club.DB.Param( cmd, "@f1_9",  new StringFormat(30),  i1065.f1_9 );
			club.DB.Param( cmd, "@f1_10",  new StringFormat(15),  i1065.f1_10 );
			// The c-prefixed values are bound bare, without a StringFormat, so they keep the type
			// they have on C1065.
			club.DB.Param( cmd, "@c1_1",  i1065.c1_1 );
			club.DB.Param( cmd, "@c1_2",  i1065.c1_2 );
			club.DB.Param( cmd, "@c1_3",  i1065.c1_3 );
			club.DB.Param( cmd, "@c1_4",  i1065.c1_4 );
			club.DB.Param( cmd, "@c1_7",  i1065.c1_7 );
			club.DB.Param( cmd, "@f1_15",  new StringFormat(15),  i1065.f1_15 );
			club.DB.Param( cmd, "@f2_201",  new StringFormat(200),  i1065.f2_201 );
			club.DB.Param( cmd, "@f2_202",  new StringFormat(30),  i1065.f2_202 );
			club.DB.Param( cmd, "@f2_18",  new StringFormat(50),  i1065.f2_18 );
			club.DB.Param( cmd, "@f2_19",  new StringFormat(80),  i1065.f2_19 );
			club.DB.Param( cmd, "@f2_20",  new StringFormat(30),  i1065.f2_20 );
			club.DB.Param( cmd, "@f2_21",  new StringFormat(100),  i1065.f2_21 );
			club.DB.Param( cmd, "@f2_22",  new StringFormat(100),  i1065.f2_22 );
			club.DB.Param( cmd, "@f2_101",  new StringFormat(50),  i1065.f2_101 );
			club.DB.Param( cmd, "@f2_102",  new StringFormat(50),  i1065.f2_102 );
			club.DB.Param( cmd, "@f2_103",  new StringFormat(50),  i1065.f2_103 );
			club.DB.Param( cmd, "@f2_104",  new StringFormat(50),  i1065.f2_104 );
			club.DB.Param( cmd, "@c2_10",  i1065.c2_10 );
			club.DB.Param( cmd, "@c2_12",  i1065.c2_12 );
			club.DB.Param( cmd, "@c2_14",  i1065.c2_14 );
			club.DB.Param( cmd, "@c2_11",  i1065.c2_11 );
			club.DB.Param( cmd, "@c2_13",  i1065.c2_13 );
			club.DB.Param( cmd, "@c2_15",  i1065.c2_15 );
			club.DB.Param( cmd, "@c2_16",  i1065.c2_16 );
			club.DB.Param( cmd, "@c2_26",  i1065.c2_26 );
			club.DB.Param( cmd, "@c2_17",  i1065.c2_17 );
			club.DB.Param( cmd, "@c2_27",  i1065.c2_27 );
			club.DB.Param( cmd, "@c2_18",  i1065.c2_18 );
			club.DB.Param( cmd, "@c2_28",  i1065.c2_28 );
			club.DB.Param( cmd, "@c2_19",  i1065.c2_19 );
			club.DB.Param( cmd, "@c2_29",  i1065.c2_29 );
			club.DB.Param( cmd, "@c2_20",  i1065.c2_20 );
			club.DB.Param( cmd, "@c2_30",  i1065.c2_30 );
			club.DB.Param( cmd, "@c2_21",  i1065.c2_21 );
			club.DB.Param( cmd, "@c2_31",  i1065.c2_31 );
			club.DB.Param( cmd, "@c2_22",  i1065.c2_22 );
			club.DB.Param( cmd, "@c2_32",  i1065.c2_32 );
			club.DB.Param( cmd, "@c2_23",  i1065.c2_23 );
			club.DB.Param( cmd, "@c2_33",  i1065.c2_33 );
			club.DB.Param( cmd, "@c2_24",  i1065.c2_24 );
			club.DB.Param( cmd, "@c2_34",  i1065.c2_34 );
			club.DB.Param( cmd, "@c2_25",  i1065.c2_25 );
			club.DB.Param( cmd, "@c2_35",  i1065.c2_35 );
			// The f3 amounts all use 15, except f3_201 and f3_202 further down, which use 200 and
			// 30.
			club.DB.Param( cmd, "@f3_11",  new StringFormat(15),  i1065.f3_11 );
			club.DB.Param( cmd, "@f3_12",  new StringFormat(15),  i1065.f3_12 );
			club.DB.Param( cmd, "@f3_13",  new StringFormat(15),  i1065.f3_13 );
			club.DB.Param( cmd, "@f3_14",  new StringFormat(15),  i1065.f3_14 );
			club.DB.Param( cmd, "@f3_102",  new StringFormat(15),  i1065.f3_102 );
			club.DB.Param( cmd, "@f3_101",  new StringFormat(15),  i1065.f3_101 );
			club.DB.Param( cmd, "@f3_17",  new StringFormat(15),  i1065.f3_17 );
			club.DB.Param( cmd, "@f3_18",  new StringFormat(15),  i1065.f3_18 );
			club.DB.Param( cmd, "@f3_19",  new StringFormat(15),  i1065.f3_19 );
			club.DB.Param( cmd, "@f3_20",  new StringFormat(15),  i1065.f3_20 );
			club.DB.Param( cmd, "@f3_21",  new StringFormat(15),  i1065.f3_21 );
			club.DB.Param( cmd, "@f3_22",  new StringFormat(15),  i1065.f3_22 );
			club.DB.Param( cmd, "@f3_29",  new StringFormat(15),  i1065.f3_29 );
			club.DB.Param( cmd, "@f3_30",  new StringFormat(15),  i1065.f3_30 );
			club.DB.Param( cmd, "@f3_33",  new StringFormat(15),  i1065.f3_33 );
			club.DB.Param( cmd, "@f3_34",  new StringFormat(15),  i1065.f3_34 );
			club.DB.Param( cmd, "@f3_103",  new StringFormat(15),  i1065.f3_103 );
			club.DB.Param( cmd, "@f3_104",  new StringFormat(15),  i1065.f3_104 );
			club.DB.Param( cmd, "@f3_91",  new StringFormat(15),  i1065.f3_91 );
			club.DB.Param( cmd, "@f3_92",  new StringFormat(15),  i1065.f3_92 );
			club.DB.Param( cmd, "@f3_95",  new StringFormat(15),  i1065.f3_95 );
			club.DB.Param( cmd, "@f3_96",  new StringFormat(15),  i1065.f3_96 );
			club.DB.Param( cmd, "@f3_97",  new StringFormat(15),  i1065.f3_97 );
			club.DB.Param( cmd, "@f3_98",  new StringFormat(15),  i1065.f3_98 );
			club.DB.Param( cmd, "@f3_99",  new StringFormat(15),  i1065.f3_99 );
			club.DB.Param( cmd, "@f3_100",  new StringFormat(15),  i1065.f3_100 );
			club.DB.Param( cmd, "@f3_85",  new StringFormat(15),  i1065.f3_85 );
			club.DB.Param( cmd, "@f3_86",  new StringFormat(15),  i1065.f3_86 );
			club.DB.Param( cmd, "@f3_201",  new StringFormat(200),  i1065.f3_201 );
			club.DB.Param( cmd, "@f3_202",  new StringFormat(30),  i1065.f3_202 );
			// @f3_107 is bound between f3_202 and f3_55, although its column is last in both
			// insert lists. When adding fields, match each one by its parameter name, not by its
			// position in this block.
			club.DB.Param( cmd, "@f3_107",  new StringFormat(15),  i1065.f3_107 );
			club.DB.Param( cmd, "@f3_55",  new StringFormat(15),  i1065.f3_55 );
			club.DB.Param( cmd, "@f3_56",  new StringFormat(15),  i1065.f3_56 );
			club.DB.Param( cmd, "@f3_57",  new StringFormat(15),  i1065.f3_57 );
			club.DB.Param( cmd, "@f3_58",  new StringFormat(15),  i1065.f3_58 );
			club.DB.Param( cmd, "@f4_201",  new StringFormat(200),  i1065.f4_201 );
			club.DB.Param( cmd, "@f4_202",  new StringFormat(30),  i1065.f4_202 );
			club.DB.Param( cmd, "@f4_1",  new StringFormat(15),  i1065.f4_1 );
			club.DB.Param( cmd, "@f4_2",  new StringFormat(15),  i1065.f4_2 );
			club.DB.Param( cmd, "@f4_4",  new StringFormat(15),  i1065.f4_4 );
			club.DB.Param( cmd, "@f4_10",  new StringFormat(15),  i1065.f4_10 );
			
			// The main row is inserted once. After this point, the method only reads its identity
			// and writes attachment rows.
			cmd.ExecuteNonQuery();
		
			// inser dentro de la tabla de declaraciones 1065 principal
		

			using (IDataReader rdr = club.DB.Cmd( "select      @@IDENTITY" ).ExecuteReader())
			{
				// @@IDENTITY returns the last identity value generated in the current session, in
				// any scope. The main insert therefore has to be the most recent
				// identity-producing statement before this query. If no row comes back, id1065
				// stays 0.
				if (rdr.Read()){
			
					// The value is turned into text and parsed as an int; for example, an identity
					// of 42 becomes "42" and then 42.
					id1065 = int.Parse(rdr[0].ToString());
				}
			}
		
			// A zero id ends the method before any attachment row is written. A 0 return therefore
			// means this call wrote no attachments.
			if (id1065 == 0){
			
				return 0;
			}

		

			// One command serves all three type-tagged attachment lists. These rows carry the club
			// id, a type code and a line number, but not id1065, so they are linked to the main
			// return only through the club.
			cmd =
				club.DB.Cmd( @"insert into " + club.DB.Prefix + "ICA_TAX10_1065_ATT1 " + 
				@"	( " + 
				@"	ct5_club,  " + 
				@"	ct5_type,  " + 
				@"	ct5_line, " + 
				@"	ct5_a, " + 
				@"	ct5_b, " + 
				@"	ct5_c)  " + 
				@"values ( " + 
				@"	@club,  " + 
				@"	@type,  " + 
				@"	@line, " + 
				@"	@a, " + 
				@"	@b, " + 
				@"	@c) " );

			{
				// These are declared once and reassigned per row. Each list item is cast to the
				// record class, so an item of any other type throws InvalidCastException and stops
				// the inserts that remain.
				C1065aux1record atta1 = null;
				C1065aux2record atta2 = null;
			
				// insertar attachment 4f
			
				for (int row1 = 0 ; row1 < i1065.i4f.records.Count ; row1 ++)
				{
					atta1 = (C1065aux1record) (i1065.i4f.records[row1]);
			
					// The same command object is reused for every row, so its parameters are
					// emptied first. Otherwise the previous row's bindings would still be on it
					// when this row's values are added.
					cmd.Parameters.Clear();

					club.DB.Param( cmd, "@club", club.ID );
					// Type 0 marks rows from i4f; the following loops use 1 for i10 and 2 for i22.
					// Anything that reads the table back must use the same codes.
					club.DB.Param( cmd, "@type", (byte) 0 );
					club.DB.Param( cmd, "@line", row1 + 1 );
					club.DB.Param( cmd, "@a",  new StringFormat(25),  atta1.a );
					club.DB.Param( cmd, "@b",  new StringFormat(50),  atta1.b );
					club.DB.Param( cmd, "@c",  new StringFormat(50),  atta1.c );
			
					cmd.ExecuteNonQuery();
				}
				
				// insertar attachment 10
				
				for (int row1 = 0 ; row1 < i1065.i10.records.Count ; row1 ++)
				{
					atta1 = (C1065aux1record) (i1065.i10.records[row1]);
			
					cmd.Parameters.Clear();

					club.DB.Param( cmd, "@club", club.ID );
					// This loop has the same body as the i4f loop, except that it uses type code
					// 1.
					club.DB.Param( cmd, "@type", (byte) 1 );
					club.DB.Param( cmd, "@line", row1 + 1 );
					club.DB.Param( cmd, "@a",  new StringFormat(25),  atta1.a );
					club.DB.Param( cmd, "@b",  new StringFormat(50),  atta1.b );
					club.DB.Param( cmd, "@c",  new StringFormat(50),  atta1.c );
			
					cmd.ExecuteNonQuery();
				}
				
				// insertar attachment 22
				
				for (int row1 = 0 ; row1 < i1065.i22.records.Count ; row1 ++)
				{
					atta1 = (C1065aux1record) (i1065.i22.records[row1]);
			
					cmd.Parameters.Clear();

					club.DB.Param( cmd, "@club", club.ID );
					// This loop has the same body again, with type code 2 for i22's records.
					club.DB.Param( cmd, "@type", (byte) 2 );
					club.DB.Param( cmd, "@line", row1 + 1 );
					club.DB.Param( cmd, "@a",  new StringFormat(25),  atta1.a );
					club.DB.Param( cmd, "@b",  new StringFormat(50),  atta1.b );
					club.DB.Param( cmd, "@c",  new StringFormat(50),  atta1.c );
			
					cmd.ExecuteNonQuery();
				}
			
			

				// A new command is built for the six-column attachment table. That table has no
				// type column, so only i23's records go into it.
				cmd =
					club.DB.Cmd( @"insert into " + club.DB.Prefix + "ICA_TAX10_1065_ATT2 " + 
					@"	( " + 
					@"	ct6_club,  " + 
					@"	ct6_line, " + 
					@"	ct6_a, " + 
					@"	ct6_b, " + 
					@"	ct6_c, " + 
					@"	ct6_d, " + 
					@"	ct6_e, " + 
					@"	ct6_f)  " + 
					@"values ( " + 
					@"	@club,  " + 
					@"	@line, " + 
					@"	@a, " + 
					@"	@b, " + 
					@"	@c, " + 
					@"	@d, " + 
					@"	@e, " + 
					@"	@f) " );

				for (int row2 = 0 ; row2 < i1065.i23.records.Count ; row2 ++)
				{
					// Items here must be C1065aux2record, the six-field record class, rather than
					// the three-field class used above.
					atta2 = (C1065aux2record) (i1065.i23.records[row2]);
			
					cmd.Parameters.Clear();

					club.DB.Param( cmd, "@club", club.ID );
					// Lines are numbered from 1, as with the other attachments. Column a uses 15,
					// b uses 50, and c through f use 30.
					club.DB.Param( cmd, "@line", row2 + 1 );
					club.DB.Param( cmd, "@a",  new StringFormat(15),  atta2.a );
					club.DB.Param( cmd, "@b",  new StringFormat(50),  atta2.b );
					club.DB.Param( cmd, "@c",  new StringFormat(30),  atta2.c );
					club.DB.Param( cmd, "@d",  new StringFormat(30),  atta2.d );
					club.DB.Param( cmd, "@e",  new StringFormat(30),  atta2.e );
					club.DB.Param( cmd, "@f",  new StringFormat(30),  atta2.f );
			
					cmd.ExecuteNonQuery();
				}
			
				// This line is reached only after every attachment list has been written, so a
				// nonzero return means all four loops finished.
				return id1065;
			}
		}

		//***************************************************
		void InsertK1(  C1065K1 k1)
		{
			// The member id carried on the K1 object becomes ct2_member, pairing this row with one
			// member of the club.
			int cid = k1.memId;

			// As in the 1065 insert, the column list and the @parameter list run in the same
			// order. They end with ct2_irs_center, which is fed from @IRSCenter, a parameter whose
			// name does not follow the column suffix.
			IDbCommand cmd = 
				club.DB.Cmd( @"insert into " + club.DB.Prefix + "ICA_TAX10_K1 " + 
				@"	( " + 
				@"	ct2_club, " + 
				@"	ct2_member, " + 
				@"	ct2_f1_4, " + 
				@"	ct2_f1_5, " + 
				@"	ct2_f1_10, " + 
				@"	ct2_f1_11, " + 
				@"	ct2_f1_12, " + 
				@"	ct2_f1_6, " + 
				@"	ct2_f1_7, " + 
				@"	ct2_f1_8, " + 
				@"	ct2_f1_9, " + 
				@"	ct2_f1_13, " + 
				@"	ct2_f1_14, " + 
				@"	ct2_f1_15, " + 
				@"	ct2_f1_16, " + 
				@"	ct2_f1_17, " + 
				@"	ct2_f1_18, " + 
				@"	ct2_f1_33, " + 
				@"	ct2_f1_34, " + 
				@"	ct2_f1_48, " + 
				@"	ct2_f1_36, " + 
				@"	ct2_f1_38, " + 
				@"	ct2_f1_39, " + 
				@"	ct2_f1_43, " + 
				@"	ct2_f1_45, " + 
				@"	ct2_f2_15, " + 
				@"	ct2_f2_14, " + 
				@"	ct2_f2_23, " + 
				@"	ct2_f2_27, " + 
				@"	ct2_f2_29, " + 
				@"	ct2_f2_30, " + 
				@"	ct2_f2_31, " + 
				@"	ct2_f2_2, " + 
				@"	ct2_f2_3, " + 
				@"	ct2_c1_1, " + 
				@"	ct2_c1_2, " + 
				@"	ct2_c1_3, " + 
				@"	ct2_c1_4, " + 
				@"	ct2_c1_5, " + 
				@"	ct2_c1_7, " + 
				@"	ct2_c1_8, " + 
				@"	ct2_f1_51, " + 
				@"	ct2_f1_52, " + 
				@"	ct2_irs_center)  " + 
				@"values ( " + 
				@"	@club,  " + 
				@"	@member,  " + 
				@"	@f1_4,  " + 
				@"	@f1_5,  " + 
				@"	@f1_10,  " + 
				@"	@f1_11,  " + 
				@"	@f1_12,  " + 
				@"	@f1_6,  " + 
				@"	@f1_7,  " + 
				@"	@f1_8,  " + 
				@"	@f1_9,  " + 
				@"	@f1_13,  " + 
				@"	@f1_14,  " + 
				@"	@f1_15,  " + 
				@"	@f1_16,  " + 
				@"	@f1_17,  " + 
				@"	@f1_18,  " + 
				@"	@f1_33,  " + 
				@"	@f1_34,  " + 
				@"	@f1_48,  " + 
				@"	@f1_36,  " + 
				@"	@f1_38,  " + 
				@"	@f1_39,  " + 
				@"	@f1_43,  " + 
				@"	@f1_45,  " + 
				@"	@f2_15,  " + 
				@"	@f2_14,  " + 
				@"	@f2_23,  " + 
				@"	@f2_27,  " + 
				@"	@f2_29,  " + 
				@"	@f2_30,  " + 
				@"	@f2_31,  " + 
				@"	@f2_2,  " + 
				@"	@f2_3,  " + 
				@"	@c1_1,  " + 
				@"	@c1_2,  " + 
				@"	@c1_3,  " + 
				@"	@c1_4,  " + 
				@"	@c1_5,  " + 
				@"	@c1_7,  " + 
				@"	@c1_8,  " + 
				@"	@f1_51,  " + 
				@"	@f1_52,  " + 
				@"	@IRSCenter) " );

			club.DB.Param( cmd, "@club", club.ID );
			club.DB.Param( cmd, "@member", cid );
			// Name and address-like text fields here use 30, 50 or 200, while the f1 and f2 amount
			// fields below use 15.
			club.DB.Param( cmd, "@f1_4",  new StringFormat(30),  k1.f1_4 );
			club.DB.Param( cmd, "@f1_5",  new StringFormat(30),  k1.f1_5 );
			club.DB.Param( cmd, "@f1_10",  new StringFormat(200),  k1.f1_10 );
			club.DB.Param( cmd, "@f1_11",  new StringFormat(200),  k1.f1_11 );
			club.DB.Param( cmd, "@f1_12",  new StringFormat(200),  k1.f1_12 );
			club.DB.Param( cmd, "@f1_6",  new StringFormat(50),  k1.f1_6 );
			club.DB.Param( cmd, "@f1_7",  new StringFormat(200),  k1.f1_7 );
			club.DB.Param( cmd, "@f1_8",  new StringFormat(200),  k1.f1_8 );
			club.DB.Param( cmd, "@f1_9",  new StringFormat(200),  k1.f1_9 );
			club.DB.Param( cmd, "@f1_13",  new StringFormat(15),  k1.f1_13 );
			club.DB.Param( cmd, "@f1_14",  new StringFormat(15),  k1.f1_14 );
			club.DB.Param( cmd, "@f1_15",  new StringFormat(15),  k1.f1_15 );
			club.DB.Param( cmd, "@f1_16",  new StringFormat(15),  k1.f1_16 );
			club.DB.Param( cmd, "@f1_17",  new StringFormat(15),  k1.f1_17 );
			club.DB.Param( cmd, "@f1_18",  new StringFormat(15),  k1.f1_18 );
			club.DB.Param( cmd, "@f1_33",  new StringFormat(15),  k1.f1_33 );
			club.DB.Param( cmd, "@f1_34",  new StringFormat(15),  k1.f1_34 );
			club.DB.Param( cmd, "@f1_48",  new StringFormat(15),  k1.f1_48 );
			club.DB.Param( cmd, "@f1_36",  new StringFormat(15),  k1.f1_36 );
			club.DB.Param( cmd, "@f1_38",  new StringFormat(15),  k1.f1_38 );
			club.DB.Param( cmd, "@f1_39",  new StringFormat(15),  k1.f1_39 );
			club.DB.Param( cmd, "@f1_43",  new StringFormat(15),  k1.f1_43 );
			club.DB.Param( cmd, "@f1_45",  new StringFormat(15),  k1.f1_45 );
			club.DB.Param( cmd, "@f2_15",  new StringFormat(15),  k1.f2_15 );
			club.DB.Param( cmd, "@f2_14",  new StringFormat(15),  k1.f2_14 );
			club.DB.Param( cmd, "@f2_23",  new StringFormat(15),  k1.f2_23 );
			club.DB.Param( cmd, "@f2_27",  new StringFormat(15),  k1.f2_27 );
			club.DB.Param( cmd, "@f2_29",  new StringFormat(15),  k1.f2_29 );
			club.DB.Param( cmd, "@f2_30",  new StringFormat(15),  k1.f2_30 );
			club.DB.Param( cmd, "@f2_31",  new StringFormat(15),  k1.f2_31 );
			club.DB.Param( cmd, "@f2_2",  new StringFormat(15),  k1.f2_2 );
			club.DB.Param( cmd, "@f2_3",  new StringFormat(15),  k1.f2_3 );
			// The c1 values are bound without a StringFormat, so they keep the type they have on
			// C1065K1.
			club.DB.Param( cmd, "@c1_1",  k1.c1_1 );
			club.DB.Param( cmd, "@c1_2",  k1.c1_2 );
			club.DB.Param( cmd, "@c1_3",  k1.c1_3 );
			club.DB.Param( cmd, "@c1_4",  k1.c1_4 );
			club.DB.Param( cmd, "@c1_5",  k1.c1_5 );
			club.DB.Param( cmd, "@c1_7",  k1.c1_7 );
			club.DB.Param( cmd, "@c1_8",  k1.c1_8 );
			club.DB.Param( cmd, "@f1_51",  new StringFormat(15),  k1.f1_51 );
			club.DB.Param( cmd, "@f1_52",  new StringFormat(15),  k1.f1_52 );
			club.DB.Param( cmd, "@IRSCenter",  new StringFormat(30),  k1.IRSCenter );
			
			// No identity is read back and nothing is returned. Calling this twice for the same
			// member inserts two rows unless the table itself refuses the second.
			cmd.ExecuteNonQuery();
		}

		//***************************************************
		void InsertSchedD(  CSchedD SchedD)
		{
			// This is the summary row for the schedule: the club name, the tin0 and tin1 fields,
			// and the three totals, all bound through StringFormat.
			IDbCommand cmd = 
				club.DB.Cmd( @"insert into " + club.DB.Prefix + "ICA_TAX10_SCHED_D " + 
				@"	( " + 
				@"	ct3_club, " + 
				@"	ct3_club_name, " + 
				@"	ct3_tin0, " + 
				@"	ct3_tin1, " + 
				@"	ct3_stcg_all, " + 
				@"	ct3_ltcg_all, " + 
				@"	ct3_gain_dis)  " + 
				@"values ( " + 
				@"	@club,  " + 
				@"	@club_name,  " + 
				@"	@tin0,  " + 
				@"	@tin1,  " + 
				@"	@stcg_all,  " + 
				@"	@ltcg_all,  " + 
				@"	@gain_dis) " );

			club.DB.Param( cmd, "@club", club.ID );
			// The club name is bound with 200 and tin1 with 30, while tin0 and the three totals
			// use 15.
			club.DB.Param( cmd, "@club_name",  new StringFormat(200),  SchedD.club_name );
			club.DB.Param( cmd, "@tin0",  new StringFormat(15),  SchedD.tin0 );
			club.DB.Param( cmd, "@tin1",  new StringFormat(30),  SchedD.tin1 );
			club.DB.Param( cmd, "@stcg_all",  new StringFormat(15),  SchedD.stcg_all );
			club.DB.Param( cmd, "@ltcg_all",  new StringFormat(15),  SchedD.ltcg_all );
			club.DB.Param( cmd, "@gain_dis",  new StringFormat(15),  SchedD.gain_dis );
			
			// The summary is written before the detail rows. The detail rows do not refer to it
			// and are tied to the club only through ct4_club.
			cmd.ExecuteNonQuery();

			// One detail command is reused for both stcgRecords and ltcgRecords, and ct4_type
			// tells their rows apart.
			cmd = 
				club.DB.Cmd( @"insert into " + club.DB.Prefix + "ICA_TAX10_SCHED_D_ATT " + 
				@"	( " + 
				@"	ct4_club, " + 
				@"	ct4_type, " + 
				@"	ct4_line, " + 
				@"	ct4_a, " + 
				@"	ct4_b, " + 
				@"	ct4_c, " + 
				@"	ct4_d, " + 
				@"	ct4_e, " + 
				@"	ct4_f)  " + 
				@"values ( " + 
				@"	@club,  " + 
				@"	@type,  " + 
				@"	@line, " + 
				@"	@a, " + 
				@"	@b, " + 
				@"	@c, " + 
				@"	@d, " + 
				@"	@e, " + 
				@"	@f) " );

			{
				// Each list item is cast to CSchedDrecord, so an item of another type throws
				// before its row is written.
				CSchedDrecord record = null;
	
				for (int row = 0 ; row < SchedD.stcgRecords.Count ; row ++)
				{
					record = (CSchedDrecord) (SchedD.stcgRecords[row]);
			
					// Clearing before binding keeps the previous row's parameters from staying on
					// the reused command.
					cmd.Parameters.Clear();

					club.DB.Param( cmd, "@club", club.ID );
					// The type code is TAccount.DIST_US_STCG narrowed to byte, and the ltcg loop
					// uses DIST_US_LTCG. The two values must still differ after the cast, or the
					// two lists' rows could not be told apart.
					club.DB.Param( cmd, "@type", (byte) TAccount.DIST_US_STCG );
					club.DB.Param( cmd, "@line", row + 1 );
					club.DB.Param( cmd, "@a",  new StringFormat(50),  record.a );
					club.DB.Param( cmd, "@b",  new StringFormat(15),  record.b );
					club.DB.Param( cmd, "@c",  new StringFormat(15),  record.c );
					club.DB.Param( cmd, "@d",  new StringFormat(15),  record.d );
					club.DB.Param( cmd, "@e",  new StringFormat(15),  record.e );
					club.DB.Param( cmd, "@f",  new StringFormat(15),  record.f );
			
					cmd.ExecuteNonQuery();
				}
		
				// This loop runs after the stcg loop on the same command. The Clear inside it
				// drops the last stcg row's parameters before the first ltcg row is bound.
				for (int row = 0 ; row < SchedD.ltcgRecords.Count ; row ++)
				{
					record = (CSchedDrecord) (SchedD.ltcgRecords[row]);
			
					cmd.Parameters.Clear();

					club.DB.Param( cmd, "@club", club.ID );
					// Only the type constant differs from the stcg loop; the StringFormat numbers
					// are the same: 50 for a and 15 for b through f.
					club.DB.Param( cmd, "@type", (byte) TAccount.DIST_US_LTCG );
					club.DB.Param( cmd, "@line", row + 1 );
					club.DB.Param( cmd, "@a",  new StringFormat(50),  record.a );
					club.DB.Param( cmd, "@b",  new StringFormat(15),  record.b );
					club.DB.Param( cmd, "@c",  new StringFormat(15),  record.c );
					club.DB.Param( cmd, "@d",  new StringFormat(15),  record.d );
					club.DB.Param( cmd, "@e",  new StringFormat(15),  record.e );
					club.DB.Param( cmd, "@f",  new StringFormat(15),  record.f );
			
					cmd.ExecuteNonQuery();
				}
			}
		}
	}

	//***************************************************************************

}
