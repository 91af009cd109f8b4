/*
 * Recomputes a club's tax return and saves it to the database. CalculateReport calls an overload
 * that fills a C1065 form object, a CSchedD object and a list of C1065K1 objects through out
 * parameters. It then opens a transaction with DB.BeginTran, deletes the club's rows from six
 * tables, and rebuilds them by calling Insert1065, then InsertSchedD, then InsertK1 once per K-1.
 * Every row written or deleted is keyed by the shared club.ID field, and all commands come from
 * DB.Cmd with values bound through DB.Param. The three insert helpers are called here only inside
 * that transaction, after the deletes.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2007 : Report
	{
		/// <summary>
		/// Inserts the main row of the form, reads back its identity value, and then writes the
		/// three single-kind attachment lists and the i23 list. It returns the new ID, or 0 without
		/// writing any attachments when the identity value cannot be read.
		/// </summary>
		private int Insert1065(C1065 i1065)
		{
			// ID stays 0 unless the identity query returns a row, and that 0 is the signal for the
			// early return below.
			int ID=0;
			// Se inserta el pliego
			IDbCommand cmd=DB.Cmd(
				"insert into "+DB.Prefix+"ICA_TAX07_1065 ("+
				"		ct1_club, "+
				"		ct1_f1_4, "+
				"		ct1_f1_5, "+
				"		ct1_f1_7, "+
				"		ct1_f1_58, "+
				"		ct1_f1_9, "+
				"		ct1_f1_10, "+
				"		ct1_c1_1, "+
				"		ct1_c1_2, "+
				"		ct1_c1_3, "+
				"		ct1_c1_4, "+
				"		ct1_c1_7, "+
				"		ct1_f1_15, "+
				"		ct1_f2_201, "+
				"		ct1_f2_202, "+
				"		ct1_f2_18, "+
				"		ct1_f2_19, "+
				"		ct1_f2_20, "+
				"		ct1_f2_21, "+
				"		ct1_f2_22, "+
				"		ct1_f2_101, "+
				"		ct1_c2_10, "+
				"		ct1_c2_12, "+
				"		ct1_c2_14, "+
				"		ct1_c2_11, "+
				"		ct1_c2_13, "+
				"		ct1_c2_15, "+
				"		ct1_c2_16, "+
				"		ct1_c2_26, "+
				"		ct1_c2_17, "+
				"		ct1_c2_27, "+
				"		ct1_c2_18, "+
				"		ct1_c2_28, "+
				"		ct1_c2_19, "+
				"		ct1_c2_29, "+
				"		ct1_c2_20, "+
				"		ct1_c2_30, "+
				"		ct1_c2_21, "+
				"		ct1_c2_31, "+
				"		ct1_c2_22, "+
				"		ct1_c2_32, "+
				"		ct1_c2_23, "+
				"		ct1_c2_33, "+
				"		ct1_c2_24, "+
				"		ct1_c2_34, "+
				"		ct1_c2_25, "+
				"		ct1_c2_35, "+
				"		ct1_f3_11, "+
				"		ct1_f3_12, "+
				"		ct1_f3_13, "+
				"		ct1_f3_14, "+
				"		ct1_f3_102, "+
				"		ct1_f3_101, "+
				"		ct1_f3_17, "+
				"		ct1_f3_18, "+
				"		ct1_f3_19, "+
				"		ct1_f3_20, "+
				"		ct1_f3_21, "+
				"		ct1_f3_22, "+
				"		ct1_f3_29, "+
				"		ct1_f3_30, "+
				"		ct1_f3_33, "+
				"		ct1_f3_34, "+
				"		ct1_f3_103, "+
				"		ct1_f3_104, "+
				"		ct1_f3_91, "+
				"		ct1_f3_92, "+
				"		ct1_f3_95, "+
				"		ct1_f3_96, "+
				"		ct1_f3_97, "+
				"		ct1_f3_98, "+
				"		ct1_f3_99, "+
				"		ct1_f3_100, "+
				"		ct1_f3_85, "+
				"		ct1_f3_86, "+
				"		ct1_f3_201, "+
				"		ct1_f3_202, "+
				"		ct1_f3_55, "+
				"		ct1_f3_56, "+
				"		ct1_f3_57, "+
				"		ct1_f3_58, "+
				"		ct1_f4_201, "+
				"		ct1_f4_202, "+
				"		ct1_f4_1, "+
				"		ct1_f4_2, "+
				"		ct1_f4_4, "+
				"		ct1_f4_10, "+
				"		ct1_f3_107) "+
				" values ("+
				"		@club, "+
				"		@f1_4, "+
				"		@f1_5, "+
				"		@f1_7, "+
				"		@f1_58, "+
				"		@f1_9, "+
				"		@f1_10, "+
				"		@c1_1, "+
				"		@c1_2, "+
				"		@c1_3, "+
				"		@c1_4, "+
				"		@c1_7, "+
				"		@f1_15, "+
				"		@f2_201, "+
				"		@f2_202, "+
				"		@f2_18, "+
				"		@f2_19, "+
				"		@f2_20, "+
				"		@f2_21, "+
				"		@f2_22, "+
				"		@f2_101, "+
				"		@c2_10, "+
				"		@c2_12, "+
				"		@c2_14, "+
				"		@c2_11, "+
				"		@c2_13, "+
				"		@c2_15, "+
				"		@c2_16, "+
				"		@c2_26, "+
				"		@c2_17, "+
				"		@c2_27, "+
				"		@c2_18, "+
				"		@c2_28, "+
				"		@c2_19, "+
				"		@c2_29, "+
				"		@c2_20, "+
				"		@c2_30, "+
				"		@c2_21, "+
				"		@c2_31, "+
				"		@c2_22, "+
				"		@c2_32, "+
				"		@c2_23, "+
				"		@c2_33, "+
				"		@c2_24, "+
				"		@c2_34, "+
				"		@c2_25, "+
				"		@c2_35, "+
				"		@f3_11, "+
				"		@f3_12, "+
				"		@f3_13, "+
				"		@f3_14, "+
				"		@f3_102, "+
				"		@f3_101, "+
				"		@f3_17, "+
				"		@f3_18, "+
				"		@f3_19, "+
				"		@f3_20, "+
				"		@f3_21, "+
				"		@f3_22, "+
				"		@f3_29, "+
				"		@f3_30, "+
				"		@f3_33, "+
				"		@f3_34, "+
				"		@f3_103, "+
				"		@f3_104, "+
				"		@f3_91, "+
				"		@f3_92, "+
				"		@f3_95, "+
				"		@f3_96, "+
				"		@f3_97, "+
				"		@f3_98, "+
				"		@f3_99, "+
				"		@f3_100, "+
				"		@f3_85, "+
				"		@f3_86, "+
				"		@f3_201, "+
				"		@f3_202, "+
				"		@f3_55, "+
				"		@f3_56, "+
				"		@f3_57, "+
				"		@f3_58, "+
				"		@f4_201, "+
				"		@f4_202, "+
				"		@f4_1, "+
				"		@f4_2, "+
				"		@f4_4, "+
				"		@f4_10, "+
				"		@f3_107) "
				);

			// Each placeholder in the statement gets one Param call, but not in statement order:
			// @f3_107 is last in the SQL and is bound right after @f3_202 here. Adding or moving a
			// column means editing the column list, the values list and these calls together.
			DB.Param(cmd,"@club", club.ID);
			// Most text values get StringFormat(15); wider fields get 30, 50, 80, 100 or 200. Each
			// size belongs to its own column, so a value copied to another field must keep the
			// size of the field it lands in.
			DB.Param(cmd,"@f1_4",new StringFormat(100),i1065.f1_4);
			DB.Param(cmd,"@f1_5",new StringFormat(100),i1065.f1_5);
			DB.Param(cmd,"@f1_7",new StringFormat(100),i1065.f1_7);
			DB.Param(cmd,"@f1_58",new StringFormat(15),i1065.f1_58);
			DB.Param(cmd,"@f1_9",new StringFormat(30),i1065.f1_9);
			DB.Param(cmd,"@f1_10",new StringFormat(15),i1065.f1_10);
			// The c1_ and c2_ values are passed without a StringFormat, so DB.Param receives them
			// as they are typed on C1065.
			DB.Param(cmd,"@c1_1",i1065.c1_1);
			DB.Param(cmd,"@c1_2",i1065.c1_2);
			DB.Param(cmd,"@c1_3",i1065.c1_3);
			DB.Param(cmd,"@c1_4",i1065.c1_4);
			DB.Param(cmd,"@c1_7",i1065.c1_7);
			DB.Param(cmd,"@f1_15",new StringFormat(15),i1065.f1_15);
			DB.Param(cmd,"@f2_201",new StringFormat(200),i1065.f2_201);
			DB.Param(cmd,"@f2_202",new StringFormat(30),i1065.f2_202);
			DB.Param(cmd,"@f2_18",new StringFormat(50),i1065.f2_18);
			DB.Param(cmd,"@f2_19",new StringFormat(80),i1065.f2_19);
			DB.Param(cmd,"@f2_20",new StringFormat(30),i1065.f2_20);
			DB.Param(cmd,"@f2_21",new StringFormat(100),i1065.f2_21);
			DB.Param(cmd,"@f2_22",new StringFormat(100),i1065.f2_22);
			DB.Param(cmd,"@f2_101",new StringFormat(50),i1065.f2_101);
			DB.Param(cmd,"@c2_10",i1065.c2_10);
			DB.Param(cmd,"@c2_12",i1065.c2_12);
			DB.Param(cmd,"@c2_14",i1065.c2_14);
			DB.Param(cmd,"@c2_11",i1065.c2_11);
			DB.Param(cmd,"@c2_13",i1065.c2_13);
			DB.Param(cmd,"@c2_15",i1065.c2_15);
			DB.Param(cmd,"@c2_16",i1065.c2_16);
			DB.Param(cmd,"@c2_26",i1065.c2_26);
			DB.Param(cmd,"@c2_17",i1065.c2_17);
			DB.Param(cmd,"@c2_27",i1065.c2_27);
			DB.Param(cmd,"@c2_18",i1065.c2_18);
			DB.Param(cmd,"@c2_28",i1065.c2_28);
			DB.Param(cmd,"@c2_19",i1065.c2_19);
			DB.Param(cmd,"@c2_29",i1065.c2_29);
			DB.Param(cmd,"@c2_20",i1065.c2_20);
			DB.Param(cmd,"@c2_30",i1065.c2_30);
			DB.Param(cmd,"@c2_21",i1065.c2_21);
			DB.Param(cmd,"@c2_31",i1065.c2_31);
			DB.Param(cmd,"@c2_22",i1065.c2_22);
			DB.Param(cmd,"@c2_32",i1065.c2_32);
			DB.Param(cmd,"@c2_23",i1065.c2_23);
			DB.Param(cmd,"@c2_33",i1065.c2_33);
			DB.Param(cmd,"@c2_24",i1065.c2_24);
			DB.Param(cmd,"@c2_34",i1065.c2_34);
			DB.Param(cmd,"@c2_25",i1065.c2_25);
			DB.Param(cmd,"@c2_35",i1065.c2_35);
			DB.Param(cmd,"@f3_11",new StringFormat(15),i1065.f3_11);
			DB.Param(cmd,"@f3_12",new StringFormat(15),i1065.f3_12);
			DB.Param(cmd,"@f3_13",new StringFormat(15),i1065.f3_13);
			DB.Param(cmd,"@f3_14",new StringFormat(15),i1065.f3_14);
			DB.Param(cmd,"@f3_102",new StringFormat(15),i1065.f3_102);
			DB.Param(cmd,"@f3_101",new StringFormat(15),i1065.f3_101);
			DB.Param(cmd,"@f3_17",new StringFormat(15),i1065.f3_17);
			DB.Param(cmd,"@f3_18",new StringFormat(15),i1065.f3_18);
			DB.Param(cmd,"@f3_19",new StringFormat(15),i1065.f3_19);
			DB.Param(cmd,"@f3_20",new StringFormat(15),i1065.f3_20);
			DB.Param(cmd,"@f3_21",new StringFormat(15),i1065.f3_21);
			DB.Param(cmd,"@f3_22",new StringFormat(15),i1065.f3_22);
			DB.Param(cmd,"@f3_29",new StringFormat(15),i1065.f3_29);
			DB.Param(cmd,"@f3_30",new StringFormat(15),i1065.f3_30);
			DB.Param(cmd,"@f3_33",new StringFormat(15),i1065.f3_33);
			DB.Param(cmd,"@f3_34",new StringFormat(15),i1065.f3_34);
			DB.Param(cmd,"@f3_103",new StringFormat(15),i1065.f3_103);
			DB.Param(cmd,"@f3_104",new StringFormat(15),i1065.f3_104);
			DB.Param(cmd,"@f3_91",new StringFormat(15),i1065.f3_91);
			DB.Param(cmd,"@f3_92",new StringFormat(15),i1065.f3_92);
			DB.Param(cmd,"@f3_95",new StringFormat(15),i1065.f3_95);
			DB.Param(cmd,"@f3_96",new StringFormat(15),i1065.f3_96);
			DB.Param(cmd,"@f3_97",new StringFormat(15),i1065.f3_97);
			DB.Param(cmd,"@f3_98",new StringFormat(15),i1065.f3_98);
			DB.Param(cmd,"@f3_99",new StringFormat(15),i1065.f3_99);
			DB.Param(cmd,"@f3_100",new StringFormat(15),i1065.f3_100);
			DB.Param(cmd,"@f3_85",new StringFormat(15),i1065.f3_85);
			DB.Param(cmd,"@f3_86",new StringFormat(15),i1065.f3_86);
			DB.Param(cmd,"@f3_201",new StringFormat(200),i1065.f3_201);
			DB.Param(cmd,"@f3_202",new StringFormat(30),i1065.f3_202);
			DB.Param(cmd,"@f3_107",new StringFormat(15),i1065.f3_107);
			DB.Param(cmd,"@f3_55",new StringFormat(15),i1065.f3_55);
			DB.Param(cmd,"@f3_56",new StringFormat(15),i1065.f3_56);
			DB.Param(cmd,"@f3_57",new StringFormat(15),i1065.f3_57);
			DB.Param(cmd,"@f3_58",new StringFormat(15),i1065.f3_58);
			DB.Param(cmd,"@f4_201",new StringFormat(200),i1065.f4_201);
			DB.Param(cmd,"@f4_202",new StringFormat(30),i1065.f4_202);
			DB.Param(cmd,"@f4_1",new StringFormat(15),i1065.f4_1);
			DB.Param(cmd,"@f4_2",new StringFormat(15),i1065.f4_2);
			DB.Param(cmd,"@f4_4",new StringFormat(15),i1065.f4_4);
			DB.Param(cmd,"@f4_10",new StringFormat(15),i1065.f4_10);
			// The main row must be inserted before the identity query, which reads the value
			// generated by this insert.
			cmd.ExecuteNonQuery();
			// @@IDENTITY is the SQL Server value for the last identity generated in the current
			// session. It is taken as this row's ID.
			using(IDataReader dr=DB.Cmd("select \t@@IDENTITY").ExecuteReader()){
				// No row leaves ID at 0. If the value is DBNull, ToString gives an empty string
				// and int.Parse throws a FormatException, which leaves CalculateReport before
				// CommitTran.
				if(dr.Read())
					ID=int.Parse(dr[0].ToString());
			}
			// With a zero ID no attachment rows are written, but the caller carries on with
			// Schedule D and the K-1 rows.
			if(ID==0){
				return 0;
			}
			// Se crean los atributos
			cmd=DB.Cmd(
				"insert into "+DB.Prefix+"ICA_TAX07_1065_ATT1 ("+
				"	ct5_club,"+
				"	ct5_type,"+
				"	ct5_line, "+
				"	ct5_a, "+
				"	ct5_b, "+
				"	ct5_c) "+
				" values ("+
				"	@club, "+
				"	@type, "+
				"	@line, "+
				"	@a, "+
				"	@b, "+
				"	@c) "
				);
			// One command serves all three lists below, and only its parameters change per row.
			// Attachment rows are keyed by club, type and line, not by the ID just read.
			C1065aux1record i1record=null;

			for(int i=0;i<i1065.i4f.records.Count;i++){
				// records is read through an untyped indexer, so each element is cast, and any
				// element that is not a C1065aux1record throws InvalidCastException.
				i1record=(C1065aux1record)i1065.i4f.records[i];
				// Clearing removes the previous row's parameters before the same names are bound
				// again for this row.
				cmd.Parameters.Clear();
				DB.Param(cmd,"@club", club.ID);
				DB.Param(cmd,"@type",(byte)0);
				DB.Param(cmd,"@line",i+1);
				DB.Param(cmd,"@a",new StringFormat(25),i1record.a);
				DB.Param(cmd,"@b",new StringFormat(50),i1record.b);
				DB.Param(cmd,"@c",new StringFormat(50),i1record.c);
				cmd.ExecuteNonQuery();
			} 
			// Same pattern as above, with type 1 for the i10 list.
			for(int i=0;i<i1065.i10.records.Count;i++){
				i1record=(C1065aux1record)i1065.i10.records[i];
				cmd.Parameters.Clear();
				DB.Param(cmd,"@club", club.ID);
				DB.Param(cmd,"@type",(byte)1);
				DB.Param(cmd,"@line",i+1);
				DB.Param(cmd,"@a",new StringFormat(25),i1record.a);
				DB.Param(cmd,"@b",new StringFormat(50),i1record.b);
				DB.Param(cmd,"@c",new StringFormat(50),i1record.c);
				cmd.ExecuteNonQuery();
			} 
			// Same pattern, with type 2 for the i22 list.
			for(int i=0;i<i1065.i22.records.Count;i++){
				i1record=(C1065aux1record)i1065.i22.records[i];
				cmd.Parameters.Clear();
				DB.Param(cmd,"@club", club.ID);
				DB.Param(cmd,"@type",(byte)2);
				DB.Param(cmd,"@line",i+1);
				DB.Param(cmd,"@a",new StringFormat(25),i1record.a);
				DB.Param(cmd,"@b",new StringFormat(50),i1record.b);
				DB.Param(cmd,"@c",new StringFormat(50),i1record.c);
				cmd.ExecuteNonQuery();
			} 

			// Atributos del segundo anexo
			cmd=DB.Cmd(
				"insert into "+DB.Prefix+"ICA_TAX07_1065_ATT2 ("+
				"	ct6_club,"+
				"	ct6_line, "+
				"	ct6_a, "+
				"	ct6_b, "+
				"	ct6_c, "+
				"	ct6_d, "+
				"	ct6_e, "+
				"	ct6_f) "+
				" values ("+
				"	@club, "+
				"	@line, "+
				"	@a, "+
				"	@b, "+
				"	@c, "+
				"	@d, "+
				"	@e, "+
				"	@f) "
				);
			// The i23 list goes to its own table, which has no type column and six value columns.
			// Its rows are told apart only by club and line.
			C1065aux2record i2record=null;

			// Lines run 1..Count in list order. An empty i23 list writes nothing to this table.
			for(int i=0;i<i1065.i23.records.Count;i++){
				i2record=(C1065aux2record)i1065.i23.records[i];
				cmd.Parameters.Clear();
				DB.Param(cmd,"@club", club.ID);
				DB.Param(cmd,"@line",i+1);
				DB.Param(cmd,"@a",new StringFormat(15),i2record.a);
				DB.Param(cmd,"@b",new StringFormat(50),i2record.b);
				DB.Param(cmd,"@c",new StringFormat(30),i2record.c);
				DB.Param(cmd,"@d",new StringFormat(30),i2record.d);
				DB.Param(cmd,"@e",new StringFormat(30),i2record.e);
				DB.Param(cmd,"@f",new StringFormat(30),i2record.f);
				cmd.ExecuteNonQuery();
			} 
			// This is the identity value read after the main insert, known to be nonzero at this
			// point.
			return ID;
	
		}
		/// <summary>
		/// Inserts one K-1 row for a single member. The caller runs it once for every element of
		/// the K-1 list.
		/// </summary>
		private void InsertK1(C1065K1 k1)
		{

			// The member id comes from the K-1 object itself, not from the ssnmembers table passed
			// to CalculateReport. It is stored with club.ID on the row.
			int memId=k1.memId;
			IDbCommand cmd=DB.Cmd(
					"insert into "+DB.Prefix+"ICA_TAX07_K1 ("+
					"	ct2_club, "+
					"	ct2_member, "+
					"	ct2_f1_4, "+
					"	ct2_f1_5, "+
					"	ct2_f1_10, "+
					"	ct2_f1_11, "+
					"	ct2_f1_12, "+
					"	ct2_f1_6, "+
					"	ct2_f1_7, "+
					"	ct2_f1_8, "+
					"	ct2_f1_9, "+
					"	ct2_f1_13, "+
					"	ct2_f1_14, "+
					"	ct2_f1_15, "+
					"	ct2_f1_16, "+
					"	ct2_f1_17, "+
					"	ct2_f1_18, "+
					"	ct2_f1_33, "+
					"	ct2_f1_34, "+
					"	ct2_f1_48, "+
					"	ct2_f1_36, "+
					"	ct2_f1_38, "+
					"	ct2_f1_39, "+
					"	ct2_f1_43, "+
					"	ct2_f1_45, "+
					"	ct2_f2_15, "+
					"	ct2_f2_14, "+
					"	ct2_f2_23, "+
					"	ct2_f2_27, "+
					"	ct2_f2_29, "+
					"	ct2_f2_30, "+
					"	ct2_f2_31, "+
					"	ct2_f2_2, "+
					"	ct2_f2_3, "+
					"	ct2_c1_1, "+
					"	ct2_c1_2, "+
					"	ct2_c1_3, "+
					"	ct2_c1_4, "+
					"	ct2_c1_5, "+
					"	ct2_c1_7, "+
					"	ct2_c1_8, "+
					"	ct2_f1_51, "+
					"	ct2_f1_52, "+
					"	ct2_irs_center) "+
					" values ("+
					"	@club, "+
					"	@member, "+
					"	@f1_4, "+
					"	@f1_5, "+
					"	@f1_10, "+
					"	@f1_11, "+
					"	@f1_12, "+
					"	@f1_6, "+
					"	@f1_7, "+
					"	@f1_8, "+
					"	@f1_9, "+
					"	@f1_13, "+
					"	@f1_14, "+
					"	@f1_15, "+
					"	@f1_16, "+
					"	@f1_17, "+
					"	@f1_18, "+
					"	@f1_33, "+
					"	@f1_34, "+
					"	@f1_48, "+
					"	@f1_36, "+
					"	@f1_38, "+
					"	@f1_39, "+
					"	@f1_43, "+
					"	@f1_45, "+
					"	@f2_15, "+
					"	@f2_14, "+
					"	@f2_23, "+
					"	@f2_27, "+
					"	@f2_29, "+
					"	@f2_30, "+
					"	@f2_31, "+
					"	@f2_2, "+
					"	@f2_3, "+
					"	@c1_1, "+
					"	@c1_2, "+
					"	@c1_3, "+
					"	@c1_4, "+
					"	@c1_5, "+
					"	@c1_7, "+
					"	@c1_8, "+
					"	@f1_51, "+
					"	@f1_52, "+
					"	@IRSCenter) "
					);
				// As in Insert1065, every placeholder has exactly one Param call. Here @IRSCenter
				// feeds the ct2_irs_center column, the only case where the parameter name differs
				// from the column suffix.
				DB.Param(cmd,"@club", club.ID);
				DB.Param(cmd,"@member", memId);
				// Sizes follow the columns: 30 for f1_4 and f1_5, 200 for the text blocks f1_7 to
				// f1_12, 50 for f1_6, and 15 for the amounts.
				DB.Param(cmd,"@f1_4",new StringFormat(30),k1.f1_4);
				DB.Param(cmd,"@f1_5",new StringFormat(30),k1.f1_5);
				DB.Param(cmd,"@f1_10",new StringFormat(200),k1.f1_10);
				DB.Param(cmd,"@f1_11",new StringFormat(200),k1.f1_11);
				DB.Param(cmd,"@f1_12",new StringFormat(200),k1.f1_12);
				DB.Param(cmd,"@f1_6",new StringFormat(50),k1.f1_6);
				DB.Param(cmd,"@f1_7",new StringFormat(200),k1.f1_7);
				DB.Param(cmd,"@f1_8",new StringFormat( 200),k1.f1_8);
				DB.Param(cmd,"@f1_9",new StringFormat(200),k1.f1_9);
				DB.Param(cmd,"@f1_13",new StringFormat(15),k1.f1_13);
				DB.Param(cmd,"@f1_14",new StringFormat(15),k1.f1_14);
				DB.Param(cmd,"@f1_15",new StringFormat(15),k1.f1_15);
				DB.Param(cmd,"@f1_16",new StringFormat(15),k1.f1_16);
				DB.Param(cmd,"@f1_17",new StringFormat(15),k1.f1_17);
				DB.Param(cmd,"@f1_18",new StringFormat(15),k1.f1_18);
				DB.Param(cmd,"@f1_33",new StringFormat(15),k1.f1_33);
				DB.Param(cmd,"@f1_34",new StringFormat(15),k1.f1_34);
				DB.Param(cmd,"@f1_48",new StringFormat(15),k1.f1_48);
				DB.Param(cmd,"@f1_36",new StringFormat(15),k1.f1_36);
				DB.Param(cmd,"@f1_38",new StringFormat(15),k1.f1_38);
				DB.Param(cmd,"@f1_39",new StringFormat(15),k1.f1_39);
				DB.Param(cmd,"@f1_43",new StringFormat(15),k1.f1_43);
				DB.Param(cmd,"@f1_45",new StringFormat(15),k1.f1_45);
				DB.Param(cmd,"@f2_15",new StringFormat(15),k1.f2_15);
				DB.Param(cmd,"@f2_14",new StringFormat(15),k1.f2_14);
				DB.Param(cmd,"@f2_23",new StringFormat(15),k1.f2_23);
				DB.Param(cmd,"@f2_27",new StringFormat(15),k1.f2_27);
				DB.Param(cmd,"@f2_29",new StringFormat(15),k1.f2_29);
				DB.Param(cmd,"@f2_30",new StringFormat(15),k1.f2_30);
				DB.Param(cmd,"@f2_31",new StringFormat(15),k1.f2_31);
				DB.Param(cmd,"@f2_2",new StringFormat(15),k1.f2_2);
				DB.Param(cmd,"@f2_3",new StringFormat(15),k1.f2_3);
				// The c1_ flags are bound raw, without a StringFormat, in the same way as the c1_
				// values of the form row.
				DB.Param(cmd,"@c1_1",k1.c1_1);
				DB.Param(cmd,"@c1_2",k1.c1_2);
				DB.Param(cmd,"@c1_3",k1.c1_3);
				DB.Param(cmd,"@c1_4",k1.c1_4);
				DB.Param(cmd,"@c1_5",k1.c1_5);
				DB.Param(cmd,"@c1_7",k1.c1_7);
				DB.Param(cmd,"@c1_8",k1.c1_8);
				DB.Param(cmd,"@f1_51",new StringFormat(15),k1.f1_51);
				DB.Param(cmd,"@f1_52",new StringFormat(15),k1.f1_52);
				DB.Param(cmd,"@IRSCenter",new StringFormat(30),k1.IRSCenter);
				// Only the one row is written, and nothing is read back.
				cmd.ExecuteNonQuery();
				
		
		}
		/// <summary>
		/// Writes the Schedule D summary row for the club, then its detail lines: first the
		/// short-term list, then the long-term list, both into one table.
		/// </summary>
		private void InsertSchedD(CSchedD SchedD)
		{
			IDbCommand cmd=DB.Cmd(
				"insert into "+DB.Prefix+"ICA_TAX07_SCHED_D ("+
				"	ct3_club, "+
				"	ct3_club_name, "+
				"	ct3_tin0, "+
				"	ct3_tin1, "+
				"	ct3_stcg_all, "+
				"	ct3_ltcg_all, "+
				"	ct3_gain_dis) "+
				" values ("+
				"	@club, "+
				"	@club_name, "+
				"	@tin0, "+
				"	@tin1, "+
				"	@stcg_all, "+
				"	@ltcg_all, "+
				"	@gain_dis) "
				);
			
				// The summary row carries the name, two tin values and three totals, each sized by
				// its own StringFormat.
				DB.Param(cmd,"@club", club.ID);
				DB.Param(cmd,"@club_name",new StringFormat(200),SchedD.club_name);
				DB.Param(cmd,"@tin0",new StringFormat(15),SchedD.tin0);
				DB.Param(cmd,"@tin1",new StringFormat(30),SchedD.tin1);
				DB.Param(cmd,"@stcg_all",new StringFormat(15),SchedD.stcg_all);
				DB.Param(cmd,"@ltcg_all",new StringFormat(15),SchedD.ltcg_all);
				DB.Param(cmd,"@gain_dis",new StringFormat(15),SchedD.gain_dis);
				// The summary insert runs before the detail rows. Both are keyed by club, so their
				// relative order is not needed to link them.
				cmd.ExecuteNonQuery();
			
			// Se mete el anexo del shed D
			cmd=DB.Cmd(
				"insert into "+DB.Prefix+"ICA_TAX07_SCHED_D_ATT ("+
				"	ct4_club, "+
				"	ct4_type, "+
				"	ct4_line, "+
				"	ct4_a, "+
				"	ct4_b, "+
				"	ct4_c,"+
				"	ct4_d, "+
				"	ct4_e, "+
				"	ct4_f) "+
				" values ("+
				"	@club, "+
				"	@type, "+
				"	@line, "+
				"	@a, "+
				"	@b, "+
				"	@c,"+
				"	@d, "+
				"	@e, "+
				"	@f) "
				);
			// The type column takes TAccount.DIST_US_STCG or DIST_US_LTCG cast to byte. These two
			// constants must fit in a byte and must differ, or the two lists cannot be told apart.
			CSchedDrecord record=null;
			// Short-term lines are numbered from 1 in list order. Clearing the parameters lets the
			// one command be rebound for every row.
			for(int i=0;i<SchedD.stcgRecords.Count;i++){
				// Elements are cast from an untyped list to CSchedDrecord. An element of any other
				// type throws here.
				record=(CSchedDrecord)SchedD.stcgRecords[i];
				cmd.Parameters.Clear();
				DB.Param(cmd,"@club", club.ID);
				DB.Param(cmd,"@type",(byte)TAccount.DIST_US_STCG);
				DB.Param(cmd,"@line",i+1);
				// Column a is sized 50 and the five columns b to f are sized 15.
				DB.Param(cmd,"@a",new StringFormat(50),record.a);
				DB.Param(cmd,"@b",new StringFormat(15),record.b);
				DB.Param(cmd,"@c",new StringFormat(15),record.c);
				DB.Param(cmd,"@d",new StringFormat(15),record.d);
				DB.Param(cmd,"@e",new StringFormat(15),record.e);
				DB.Param(cmd,"@f",new StringFormat(15),record.f);
				cmd.ExecuteNonQuery();
			} 
			for(int i=0;i<SchedD.ltcgRecords.Count;i++){
				record=(CSchedDrecord)SchedD.ltcgRecords[i];
				cmd.Parameters.Clear();
				DB.Param(cmd,"@club", club.ID);
				DB.Param(cmd,"@type",(byte)TAccount.DIST_US_LTCG);
				DB.Param(cmd,"@line",i+1);
				DB.Param(cmd,"@a",new StringFormat(50),record.a);
				DB.Param(cmd,"@b",new StringFormat(15),record.b);
				DB.Param(cmd,"@c",new StringFormat(15),record.c);
				DB.Param(cmd,"@d",new StringFormat(15),record.d);
				DB.Param(cmd,"@e",new StringFormat(15),record.e);
				DB.Param(cmd,"@f",new StringFormat(15),record.f);
				cmd.ExecuteNonQuery();
			} 


		}
		/// <summary>
		/// Recomputes and stores the club's whole return. After the recalculation, everything saved
		/// earlier for this club is deleted and the new rows are inserted, in one transaction.
		/// </summary>
		public void CalculateReport(
			string	ClubName, 
			string	EIN,
			string 	Street,
			string 	City,
			string 	State,
			string 	Zip,
			DateTime FoundingDate,
			int		SchedB1,
			string	SchedB1Other,
			bool	SchedB2,
			bool	SchedB3,
			bool	SchedB4,
			string	SchedB4Name,
			string	SchedB4SSN,
			string	SchedB4Street,
			string	SchedB4City,
			string	SchedB4State,
			string	SchedB4Zip,
			bool	SchedB5,
			bool	SchedB6,
			bool	SchedB7,
			bool	SchedB8,
			string	SchedB8ForeignCountry,
			bool 	SchedB9,
			bool 	SchedB10,
			string	IRScenter,
			bool	Amended,
			double  hurricane_donations,
			Hashtable ssnmembers)
		{

			// Se inicializan datos
			C1065 i1065=new C1065();
			// The overload below must assign all three out parameters, so these starting instances
			// are always replaced before they are used.
			CSchedD SchedD=new CSchedD();
			ArrayList arrayK1=new ArrayList();

			// Se calculan los datos
			CalculateReport(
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
				out i1065,
				out SchedD,
				out arrayK1);

			// Se meten los registros en la base de datos
			IDisposable dbTran = DB.BeginTran();
			// There is no catch block: any exception from a delete or an insert propagates to the
			// caller after the finally block has disposed the transaction handle, and CommitTran
			// is skipped.
			try
			{
				// Se borran los datos
				IDbCommand cmd=DB.Cmd(""+
					"delete from	"+DB.Prefix+"ICA_TAX07_1065_ATT2        where ct6_club =      @club");
				// The deletes clear the attachment tables before their parent tables, in this
				// order: ATT2, ATT1, SCHED_D_ATT, SCHED_D, K1 and then 1065. All of them are
				// filtered by club.ID alone, so every earlier row for the club goes, whatever its
				// type or line.
				DB.Param(cmd,"@club", club.ID);
				cmd.ExecuteNonQuery();
				
				cmd=DB.Cmd(""+
					"delete from	"+DB.Prefix+"ICA_TAX07_1065_ATT1        where ct5_club =      @club");
				// The ATT1 delete removes the rows of all three attachment types at once.
				DB.Param(cmd,"@club", club.ID);
				cmd.ExecuteNonQuery();
				
				cmd=DB.Cmd(""+
					"delete from	"+DB.Prefix+"ICA_TAX07_SCHED_D_ATT      where ct4_club =      @club");
				// The Schedule D detail delete covers both the STCG and LTCG rows.
				DB.Param(cmd,"@club", club.ID);
				cmd.ExecuteNonQuery();
				
				cmd=DB.Cmd(""+
					"delete from	"+DB.Prefix+"ICA_TAX07_SCHED_D          where ct3_club =      @club");
				// The Schedule D summary delete runs after its detail rows are gone.
				DB.Param(cmd,"@club", club.ID);
				cmd.ExecuteNonQuery();
			
				cmd=DB.Cmd(""+
					"delete from	"+DB.Prefix+"ICA_TAX07_K1               where ct2_club =      @club");
				// The K-1 delete removes every member's K-1 row for the club, so members absent
				// from the new list leave no row behind.
				DB.Param(cmd,"@club", club.ID);
				cmd.ExecuteNonQuery();
				
				cmd=DB.Cmd(""+
					"delete from	"+DB.Prefix+"ICA_TAX07_1065             where ct1_club =      @club");
				DB.Param(cmd,"@club", club.ID);
				// The main 1065 row is deleted last, after all the tables listed before it. Its
				// new row is inserted first below.
				cmd.ExecuteNonQuery();

				// 1065
				Insert1065(i1065);
				// Sched D
				InsertSchedD(SchedD);
				// K1
				foreach(C1065K1 k1 in arrayK1){
					// arrayK1 is an ArrayList, so foreach casts each element to C1065K1, and an
					// element of another type throws. An empty list writes no K-1 rows.
					InsertK1(k1);
				}
				// CommitTran is reached only after all six deletes and all inserts have run
				// without throwing.
				DB.CommitTran();
			}
			finally
			{
				// The null check guards the handle returned by DB.BeginTran. Dispose runs whether
				// or not CommitTran was reached.
				if (dbTran != null)
				{	
					dbTran.Dispose();
				}
			}

		}
	}
}
