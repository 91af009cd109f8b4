/*
 * Writes one club's tax-return results to the database through the club's DB helper, with every
 * statement filtered or tagged by club.ID and every table name built from club.DB.Prefix.
 * Insert565_CA stores a CA 565 record in three steps: it writes the main row, reads back that
 * row's identity, and then writes the record's attachment lists as separate rows.
 * MembersWithK1s_CA turns the member IDs stored in the club's CA K1 rows into Member objects.
 * CalculateReportAZ finishes the whole AZ calculation first, then opens a transaction, deletes the
 * old AZ rows and inserts the new ones.
 */
using System;
using System.Collections;
using System.Data;
using System.Resources;

using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	public partial class ReportTaxPrinter2006: Report {
		/// <summary>
		/// Returns the identity of the new 565 row, or 0 when none could be read. When it is 0, no
		/// attachment rows are written. Attachment rows are keyed by club, type and line, not by
		/// that identity.
		/// </summary>
		private int Insert565_CA(C565 i565) {
			int r = 0;
			
			// Each column in this list pairs by position with the parameter at the same spot in
			// the values list. To add a field, put it in both lists at the same place and bind it
			// below.
			IDbCommand c = club.DB.Cmd(@"insert into " + club.DB.Prefix + @"ICA_TAX06_CA_565 
(
	tca1_club,
	tca1_f1_4  ,
	tca1_f1_5  ,
	tca1_f1_7  ,
	tca1_f1_58 ,
	tca1_f1_9  ,
	tca1_f1_10 ,
	tca1_f1_15 ,
	tca1_f1_60 ,

	tca1_f2_201,
	tca1_f2_202,
	tca1_f2_101,
	tca1_f2_18 ,
	tca1_f2_19 ,
	tca1_f2_20 ,
	tca1_f2_21 ,
	tca1_f2_22 ,

	tca1_f3_201,
	tca1_f3_202,
	tca1_f3_75 ,
	tca1_f3_11 ,
	tca1_f3_12 ,
	tca1_f3_13 ,
	tca1_f3_14 ,
	tca1_f3_11c,
	tca1_f3_12c,
	tca1_f3_13c,
	tca1_f3_14c,
	tca1_f3_11t,
	tca1_f3_12t,
	tca1_f3_13t,
	tca1_f3_14t,
	tca1_f3_17 ,
	tca1_f3_18 ,
	tca1_f3_19 ,
	tca1_f3_20 ,
	tca1_f3_21 ,
	tca1_f3_22 ,
	tca1_f3_29 ,
	tca1_f3_30 ,
	tca1_f3_33 ,
	tca1_f3_34 ,
	tca1_f3_55 ,
	tca1_f3_56 ,
	tca1_f3_55c,
	tca1_f3_56c,
	tca1_f3_55t,
	tca1_f3_56t,
	tca1_f3_57 ,
	tca1_f3_58 ,
	tca1_f3_103,
	tca1_f3_104,
	tca1_f3_85 ,
	tca1_f3_86 ,
	tca1_f3_91 ,
	tca1_f3_92 ,
	tca1_f3_91c,
	tca1_f3_92c,
	tca1_f3_91t,
	tca1_f3_92t,
	tca1_f3_93c,
	tca1_f3_94c,
	tca1_f3_93t,
	tca1_f3_94t,
	tca1_f3_95 ,
	tca1_f3_96 ,
	tca1_f3_97 ,
	tca1_f3_98 ,
	tca1_f3_99 ,
	tca1_f3_100,
	tca1_f3_101,

	tca1_f4_201,
	tca1_f4_202,
	tca1_f4_1  ,
	tca1_f4_2  ,
	tca1_f4_1c ,
	tca1_f4_2c ,
	tca1_f4_1t ,
	tca1_f4_2t ,
	tca1_f4_4  ,
	tca1_f4_10 ,

	tca1_c1_1  ,
	tca1_c1_3  ,
	tca1_c1_7  ,
	tca1_c1_2  ,
	tca1_c1_4  ,
	
	tca1_c2_10 ,
	tca1_c2_11 ,
	tca1_c2_12 ,
	tca1_c2_13 ,
	tca1_c2_14 ,
	tca1_c2_15 ,
	tca1_c2_16 ,
	tca1_c2_17 ,
	tca1_c2_18 ,
	tca1_c2_19 ,
	tca1_c2_20 ,
	tca1_c2_21 ,
	tca1_c2_22 ,
	tca1_c2_23 ,
	tca1_c2_24 ,
	tca1_c2_25 ,
	tca1_c2_26 ,
	tca1_c2_27 ,
	tca1_c2_28 ,
	tca1_c2_29 ,
	tca1_c2_30 ,
	tca1_c2_31 ,
	tca1_c2_32 ,
	tca1_c2_33 ,
	tca1_c2_34 ,
	tca1_c2_35 ,
	tca1_c2_40 ,
	tca1_c2_41 ,
	tca1_c2_42 ,
	tca1_c2_43 ,
	tca1_c2_44 ,
	tca1_c2_45 ,
	tca1_c2_46 ,
	tca1_c2_47 ,
	tca1_c2_48 ,
	tca1_c2_49 ,
	tca1_c2_50 ,
	tca1_c2_51 ,
	tca1_c2_52 ,
	tca1_c2_53 ,
	tca1_c2_54 ,
	tca1_c2_60 ,
	tca1_c2_61 ,
	tca1_c2_62 ,
	tca1_c2_63 ,
	tca1_c2_64 ,
	tca1_c2_65 ,
	tca1_c2_66 ,
	tca1_c2_67 ,
	tca1_c2_68 ,
	tca1_c2_69 ,
	tca1_c2_70 ,
	tca1_c2_71 ,
	tca1_c2_72 ,
	tca1_c2_73 ,
	tca1_c2_74 ,		
	
	tca1_c3_1  ,
	
	tca1_tf_interest  ,
	tca1_gov_interest ,
	tca1_tf_dividend  ,
	tca1_gov_dividend
)
values 
(
	@club,
	@f1_4  ,
	@f1_5  ,
	@f1_7  ,
	@f1_58 ,
	@f1_9  ,
	@f1_10 ,
	@f1_15 ,
	@f1_60 ,

	@f2_201,
	@f2_202,
	@f2_101,
	@f2_18 ,
	@f2_19 ,
	@f2_20 ,
	@f2_21 ,
	@f2_22 ,

	@f3_201,
	@f3_202,
	@f3_75 ,
	@f3_11 ,
	@f3_12 ,
	@f3_13 ,
	@f3_14 ,
	@f3_11c,
	@f3_12c,
	@f3_13c,
	@f3_14c,
	@f3_11t,
	@f3_12t,
	@f3_13t,
	@f3_14t,
	@f3_17 ,
	@f3_18 ,
	@f3_19 ,
	@f3_20 ,
	@f3_21 ,
	@f3_22 ,
	@f3_29 ,
	@f3_30 ,
	@f3_33 ,
	@f3_34 ,
	@f3_55 ,
	@f3_56 ,
	@f3_55c,
	@f3_56c,
	@f3_55t,
	@f3_56t,
	@f3_57 ,
	@f3_58 ,
	@f3_103,
	@f3_104,
	@f3_85 ,
	@f3_86 ,
	@f3_91 ,
	@f3_92 ,
	@f3_91c,
	@f3_92c,
	@f3_91t,
	@f3_92t,
	@f3_93c,
	@f3_94c,
	@f3_93t,
	@f3_94t,
	@f3_95 ,
	@f3_96 ,
	@f3_97 ,
	@f3_98 ,
	@f3_99 ,
	@f3_100,
	@f3_101,

	@f4_201,
	@f4_202,
	@f4_1  ,
	@f4_2  ,
	@f4_1c ,
	@f4_2c ,
	@f4_1t ,
	@f4_2t ,
	@f4_4  ,
	@f4_10 ,

	@c1_1  ,
	@c1_3  ,
	@c1_7  ,
	@c1_2  ,
	@c1_4  ,
	
	@c2_10 ,
	@c2_11 ,
	@c2_12 ,
	@c2_13 ,
	@c2_14 ,
	@c2_15 ,
	@c2_16 ,
	@c2_17 ,
	@c2_18 ,
	@c2_19 ,
	@c2_20 ,
	@c2_21 ,
	@c2_22 ,
	@c2_23 ,
	@c2_24 ,
	@c2_25 ,
	@c2_26 ,
	@c2_27 ,
	@c2_28 ,
	@c2_29 ,
	@c2_30 ,
	@c2_31 ,
	@c2_32 ,
	@c2_33 ,
	@c2_34 ,
	@c2_35 ,
	@c2_40 ,
	@c2_41 ,
	@c2_42 ,
	@c2_43 ,
	@c2_44 ,
	@c2_45 ,
	@c2_46 ,
	@c2_47 ,
	@c2_48 ,
	@c2_49 ,
	@c2_50 ,
	@c2_51 ,
	@c2_52 ,
	@c2_53 ,
	@c2_54 ,
	@c2_60 ,
	@c2_61 ,
	@c2_62 ,
	@c2_63 ,
	@c2_64 ,
	@c2_65 ,
	@c2_66 ,
	@c2_67 ,
	@c2_68 ,
	@c2_69 ,
	@c2_70 ,
	@c2_71 ,
	@c2_72 ,
	@c2_73 ,
	@c2_74 ,		
	
	@c3_1  ,

	@tf_interest  ,
	@gov_interest ,
	@tf_dividend  ,
	@gov_dividend
)");
			// Text fields get a StringFormat width of 100 for all f1 and f2 fields and for the f3
			// and f4 201 and 202 fields. Every other f3 and f4 field, and each interest and
			// dividend field, gets a width of 15.
			club.DB.Param(c, "@club", club.ID);
			club.DB.Param(c, "@f1_4", new StringFormat(100), i565.f1_4);
			club.DB.Param(c, "@f1_5", new StringFormat(100), i565.f1_5);
			club.DB.Param(c, "@f1_7", new StringFormat(100), i565.f1_7);
			club.DB.Param(c, "@f1_58", new StringFormat(100), i565.f1_58);
			club.DB.Param(c, "@f1_9", new StringFormat(100), i565.f1_9);
			club.DB.Param(c, "@f1_10", new StringFormat(100), i565.f1_10);
			club.DB.Param(c, "@f1_15", new StringFormat(100), i565.f1_15);
			club.DB.Param(c, "@f1_60", new StringFormat(100), i565.f1_60);
			club.DB.Param(c, "@f2_201", new StringFormat(100), i565.f2_201);
			club.DB.Param(c, "@f2_202", new StringFormat(100), i565.f2_202);
			club.DB.Param(c, "@f2_101", new StringFormat(100), i565.f2_101);
			club.DB.Param(c, "@f2_18", new StringFormat(100), i565.f2_18);
			club.DB.Param(c, "@f2_19", new StringFormat(100), i565.f2_19);
			club.DB.Param(c, "@f2_20", new StringFormat(100), i565.f2_20);
			club.DB.Param(c, "@f2_21", new StringFormat(100), i565.f2_21);
			club.DB.Param(c, "@f2_22", new StringFormat(100), i565.f2_22);
			club.DB.Param(c, "@f3_201", new StringFormat(100), i565.f3_201);
			club.DB.Param(c, "@f3_202", new StringFormat(100), i565.f3_202);
			club.DB.Param(c, "@f3_75", new StringFormat(15), i565.f3_75);
			club.DB.Param(c, "@f3_11", new StringFormat(15), i565.f3_11);
			club.DB.Param(c, "@f3_12", new StringFormat(15), i565.f3_12);
			club.DB.Param(c, "@f3_13", new StringFormat(15), i565.f3_13);
			club.DB.Param(c, "@f3_14", new StringFormat(15), i565.f3_14);
			club.DB.Param(c, "@f3_11c", new StringFormat(15), i565.f3_11c);
			club.DB.Param(c, "@f3_12c", new StringFormat(15), i565.f3_12c);
			club.DB.Param(c, "@f3_13c", new StringFormat(15), i565.f3_13c);
			club.DB.Param(c, "@f3_14c", new StringFormat(15), i565.f3_14c);
			club.DB.Param(c, "@f3_11t", new StringFormat(15), i565.f3_11t);
			club.DB.Param(c, "@f3_12t", new StringFormat(15), i565.f3_12t);
			club.DB.Param(c, "@f3_13t", new StringFormat(15), i565.f3_13t);
			club.DB.Param(c, "@f3_14t", new StringFormat(15), i565.f3_14t);
			club.DB.Param(c, "@f3_17", new StringFormat(15), i565.f3_17);
			club.DB.Param(c, "@f3_18", new StringFormat(15), i565.f3_18);
			club.DB.Param(c, "@f3_19", new StringFormat(15), i565.f3_19);
			club.DB.Param(c, "@f3_20", new StringFormat(15), i565.f3_20);
			club.DB.Param(c, "@f3_21", new StringFormat(15), i565.f3_21);
			club.DB.Param(c, "@f3_22", new StringFormat(15), i565.f3_22);
			club.DB.Param(c, "@f3_29", new StringFormat(15), i565.f3_29);
			club.DB.Param(c, "@f3_30", new StringFormat(15), i565.f3_30);
			club.DB.Param(c, "@f3_33", new StringFormat(15), i565.f3_33);
			club.DB.Param(c, "@f3_34", new StringFormat(15), i565.f3_34);
			club.DB.Param(c, "@f3_55", new StringFormat(15), i565.f3_55);
			club.DB.Param(c, "@f3_56", new StringFormat(15), i565.f3_56);
			club.DB.Param(c, "@f3_55c", new StringFormat(15), i565.f3_55c);
			club.DB.Param(c, "@f3_56c", new StringFormat(15), i565.f3_56c);
			club.DB.Param(c, "@f3_55t", new StringFormat(15), i565.f3_55t);
			club.DB.Param(c, "@f3_56t", new StringFormat(15), i565.f3_56t);
			club.DB.Param(c, "@f3_57", new StringFormat(15), i565.f3_57);
			club.DB.Param(c, "@f3_58", new StringFormat(15), i565.f3_58);
			club.DB.Param(c, "@f3_103", new StringFormat(15), i565.f3_103);
			club.DB.Param(c, "@f3_104", new StringFormat(15), i565.f3_104);
			club.DB.Param(c, "@f3_85", new StringFormat(15), i565.f3_85);
			club.DB.Param(c, "@f3_86", new StringFormat(15), i565.f3_86);
			club.DB.Param(c, "@f3_91", new StringFormat(15), i565.f3_91);
			club.DB.Param(c, "@f3_92", new StringFormat(15), i565.f3_92);
			club.DB.Param(c, "@f3_91c", new StringFormat(15), i565.f3_91c);
			club.DB.Param(c, "@f3_92c", new StringFormat(15), i565.f3_92c);
			club.DB.Param(c, "@f3_91t", new StringFormat(15), i565.f3_91t);
			club.DB.Param(c, "@f3_92t", new StringFormat(15), i565.f3_92t);
			club.DB.Param(c, "@f3_93c", new StringFormat(15), i565.f3_93c);
			club.DB.Param(c, "@f3_94c", new StringFormat(15), i565.f3_94c);
			club.DB.Param(c, "@f3_93t", new StringFormat(15), i565.f3_93t);
			club.DB.Param(c, "@f3_94t", new StringFormat(15), i565.f3_94t);
			club.DB.Param(c, "@f3_95", new StringFormat(15), i565.f3_95);
			club.DB.Param(c, "@f3_96", new StringFormat(15), i565.f3_96);
			club.DB.Param(c, "@f3_97", new StringFormat(15), i565.f3_97);
			club.DB.Param(c, "@f3_98", new StringFormat(15), i565.f3_98);
			club.DB.Param(c, "@f3_99", new StringFormat(15), i565.f3_99);
			club.DB.Param(c, "@f3_100", new StringFormat(15), i565.f3_100);
			club.DB.Param(c, "@f3_101", new StringFormat(15), i565.f3_101);
			club.DB.Param(c, "@f4_201", new StringFormat(100), i565.f4_201);
			club.DB.Param(c, "@f4_202", new StringFormat(100), i565.f4_202);
			club.DB.Param(c, "@f4_1", new StringFormat(15), i565.f4_1);
			club.DB.Param(c, "@f4_2", new StringFormat(15), i565.f4_2);
			club.DB.Param(c, "@f4_1c", new StringFormat(15), i565.f4_1c);
			club.DB.Param(c, "@f4_2c", new StringFormat(15), i565.f4_2c);
			club.DB.Param(c, "@f4_1t", new StringFormat(15), i565.f4_1t);
			club.DB.Param(c, "@f4_2t", new StringFormat(15), i565.f4_2t);
			club.DB.Param(c, "@f4_4", new StringFormat(15), i565.f4_4);
			club.DB.Param(c, "@f4_10", new StringFormat(15), i565.f4_10);
			// The c1, c2 and c3 values are bound without a StringFormat, so the Param overload
			// that matches each value's own type decides how it is sent.
			club.DB.Param(c, "@c1_1", i565.c1_1);
			club.DB.Param(c, "@c1_3", i565.c1_3);
			club.DB.Param(c, "@c1_7", i565.c1_7);
			club.DB.Param(c, "@c1_2", i565.c1_2);
			club.DB.Param(c, "@c1_4", i565.c1_4);
			club.DB.Param(c, "@c2_10", i565.c2_10);
			club.DB.Param(c, "@c2_11", i565.c2_11);
			club.DB.Param(c, "@c2_12", i565.c2_12);
			club.DB.Param(c, "@c2_13", i565.c2_13);
			club.DB.Param(c, "@c2_14", i565.c2_14);
			club.DB.Param(c, "@c2_15", i565.c2_15);
			club.DB.Param(c, "@c2_16", i565.c2_16);
			club.DB.Param(c, "@c2_17", i565.c2_17);
			club.DB.Param(c, "@c2_18", i565.c2_18);
			club.DB.Param(c, "@c2_19", i565.c2_19);
			club.DB.Param(c, "@c2_20", i565.c2_20);
			club.DB.Param(c, "@c2_21", i565.c2_21);
			club.DB.Param(c, "@c2_22", i565.c2_22);
			club.DB.Param(c, "@c2_23", i565.c2_23);
			club.DB.Param(c, "@c2_24", i565.c2_24);
			club.DB.Param(c, "@c2_25", i565.c2_25);
			club.DB.Param(c, "@c2_26", i565.c2_26);
			club.DB.Param(c, "@c2_27", i565.c2_27);
			club.DB.Param(c, "@c2_28", i565.c2_28);
			club.DB.Param(c, "@c2_29", i565.c2_29);
			club.DB.Param(c, "@c2_30", i565.c2_30);
			club.DB.Param(c, "@c2_31", i565.c2_31);
			club.DB.Param(c, "@c2_32", i565.c2_32);
			club.DB.Param(c, "@c2_33", i565.c2_33);
			club.DB.Param(c, "@c2_34", i565.c2_34);
			club.DB.Param(c, "@c2_35", i565.c2_35);
			club.DB.Param(c, "@c2_40", i565.c2_40);
			club.DB.Param(c, "@c2_41", i565.c2_41);
			club.DB.Param(c, "@c2_42", i565.c2_42);
			club.DB.Param(c, "@c2_43", i565.c2_43);
			club.DB.Param(c, "@c2_44", i565.c2_44);
			club.DB.Param(c, "@c2_45", i565.c2_45);
			club.DB.Param(c, "@c2_46", i565.c2_46);
			club.DB.Param(c, "@c2_47", i565.c2_47);
			club.DB.Param(c, "@c2_48", i565.c2_48);
			club.DB.Param(c, "@c2_49", i565.c2_49);
			club.DB.Param(c, "@c2_50", i565.c2_50);
			club.DB.Param(c, "@c2_51", i565.c2_51);
			club.DB.Param(c, "@c2_52", i565.c2_52);
			club.DB.Param(c, "@c2_53", i565.c2_53);
			club.DB.Param(c, "@c2_54", i565.c2_54);
			club.DB.Param(c, "@c2_60", i565.c2_60);
			club.DB.Param(c, "@c2_61", i565.c2_61);
			club.DB.Param(c, "@c2_62", i565.c2_62);
			club.DB.Param(c, "@c2_63", i565.c2_63);
			club.DB.Param(c, "@c2_64", i565.c2_64);
			club.DB.Param(c, "@c2_65", i565.c2_65);
			club.DB.Param(c, "@c2_66", i565.c2_66);
			club.DB.Param(c, "@c2_67", i565.c2_67);
			club.DB.Param(c, "@c2_68", i565.c2_68);
			club.DB.Param(c, "@c2_69", i565.c2_69);
			club.DB.Param(c, "@c2_70", i565.c2_70);
			club.DB.Param(c, "@c2_71", i565.c2_71);
			club.DB.Param(c, "@c2_72", i565.c2_72);
			club.DB.Param(c, "@c2_73", i565.c2_73);
			club.DB.Param(c, "@c2_74", i565.c2_74);
			club.DB.Param(c, "@c3_1", i565.c3_1);
			club.DB.Param(c, "@tf_interest", new StringFormat(15), i565.tf_interest);
			club.DB.Param(c, "@tf_dividend", new StringFormat(15), i565.tf_dividend);
			club.DB.Param(c, "@gov_interest", new StringFormat(15), i565.gov_interest);
			club.DB.Param(c, "@gov_dividend", new StringFormat(15), i565.gov_dividend);

			// The insert must run before the identity query so that @@IDENTITY refers to this row.
			c.ExecuteNonQuery();
			// The first column is read as text and parsed to an int. If the query returns no row,
			// r stays 0.
			using (IDataReader reader = club.DB.Cmd("select      @@IDENTITY").ExecuteReader()) {
				if (reader.Read()) {
					r = int.Parse(reader[0].ToString());
				}
			}
			// Returning 0 here skips every attachment insert, so a caller can test the result to
			// learn whether the main row was recorded.
			if (r == 0) return 0;
			
			// One ATT1 command serves three lists, and the type column tells their rows apart: 0
			// for i4f, 1 for i10 and 2 for i22.
			c = club.DB.Cmd(@"insert into " + club.DB.Prefix + @"ICA_TAX06_CA_565_ATT1
(
    tca5_club,
    tca5_type,
    tca5_line,
	tca5_a,
	tca5_b,
	tca5_c
)
values
(
    @club,
    @type,
    @line,
	@a,
	@b,
	@c
)");
			
			C565aux1record record1 = null;
			C565aux2record record2 = null;
			int i = 0;
			
			for (i = 0; i < i565.i4f.records.Count; i++) {
				// The cast assumes every element is a C565aux1record. Any other element throws
				// InvalidCastException, which stops the remaining inserts, and rows already
				// written stay written.
				record1 = (C565aux1record)i565.i4f.records[i];
				
				// The same command object is reused for every row, so its parameters are cleared
				// and bound again on each pass.
				c.Parameters.Clear();
				club.DB.Param(c, "@club", club.ID);
				club.DB.Param(c, "@type", (byte)0);
				club.DB.Param(c, "@line", i + 1);
				// ATT1 text widths are 25 for a and 50 for both b and c, in all three lists.
				club.DB.Param(c, "@a", new StringFormat(25), record1.a);
				club.DB.Param(c, "@b", new StringFormat(50), record1.b);
				club.DB.Param(c, "@c", new StringFormat(50), record1.c);
				
				c.ExecuteNonQuery();
			}

			// Same loop as above, with type 1 for the i10 records.
			for (i = 0; i < i565.i10.records.Count; i++) {
				record1 = (C565aux1record)i565.i10.records[i];
				
				c.Parameters.Clear();
				club.DB.Param(c, "@club", club.ID);
				club.DB.Param(c, "@type", (byte)1);
				club.DB.Param(c, "@line", i + 1);
				club.DB.Param(c, "@a", new StringFormat(25), record1.a);
				club.DB.Param(c, "@b", new StringFormat(50), record1.b);
				club.DB.Param(c, "@c", new StringFormat(50), record1.c);
				
				c.ExecuteNonQuery();
			}
			
			// Same loop again, with type 2 for the i22 records; it runs on the same command, so it
			// also clears and rebinds its parameters.
			for (i = 0; i < i565.i22.records.Count; i++) {
				record1 = (C565aux1record)i565.i22.records[i];
				
				c.Parameters.Clear();
				club.DB.Param(c, "@club", club.ID);
				club.DB.Param(c, "@type", (byte)2);
				club.DB.Param(c, "@line", i + 1);
				club.DB.Param(c, "@a", new StringFormat(25), record1.a);
				club.DB.Param(c, "@b", new StringFormat(50), record1.b);
				club.DB.Param(c, "@c", new StringFormat(50), record1.c);
				
				c.ExecuteNonQuery();
			}

			
			// ATT2 has no type column; it holds only the i23 records, each with six text fields a
			// through f.
			c = club.DB.Cmd(@"insert into " + club.DB.Prefix + @"ICA_TAX06_CA_565_ATT2
(
    tca6_club,
    tca6_line,
	tca6_a,
	tca6_b,
	tca6_c,
	tca6_d,
	tca6_e,
	tca6_f
)
values
(
    @club,
    @line,
	@a,
	@b,
	@c,
	@d,
	@e,
	@f
)");
			
			// Lines here also start at 1, so i23 rows are ordered by line within the club.
			for (i = 0; i < i565.i23.records.Count; i++) {
				record2 = (C565aux2record)i565.i23.records[i];
				
				c.Parameters.Clear();
				club.DB.Param(c, "@club", club.ID);
				club.DB.Param(c, "@line", i + 1);
				// ATT2 widths are 15 for a, 50 for b and 30 for each of c through f.
				club.DB.Param(c, "@a", new StringFormat(15), record2.a);
				club.DB.Param(c, "@b", new StringFormat(50), record2.b);
				club.DB.Param(c, "@c", new StringFormat(30), record2.c);
				club.DB.Param(c, "@d", new StringFormat(30), record2.d);
				club.DB.Param(c, "@e", new StringFormat(30), record2.e);
				club.DB.Param(c, "@f", new StringFormat(30), record2.f);
				
				c.ExecuteNonQuery();
			}
			
			// This is reached only after all four attachment loops have run without an exception.
			return r;
		}
		
		/// <summary>
		/// Returns the Member objects whose IDs appear in the club's CA K1 rows, in the order the
		/// reader returns them. If the club has no K1 rows, the list is empty.
		/// </summary>
		public ArrayList MembersWithK1s_CA() {
			IDbCommand c = club.DB.Cmd(@"select tca2_member  
	from " + club.DB.Prefix + @"ICA_TAX06_CA_K1  
	where tca2_club =      @club");
			club.DB.Param(c, "@club", club.ID);
			
			// All members are loaded once and then searched linearly for each K1 row, so the cost
			// grows with the number of K1 rows times the number of members.
			ArrayList allMembers = club.loadAllMembers();
			ArrayList members = new ArrayList();
			
			using (IDataReader reader = c.ExecuteReader()) {
				while (reader.Read()) {
					// The cast expects tca2_member to come back as an int.
					int member = (int)reader["tca2_member"];
					foreach (Member m in allMembers) {
						// A K1 member ID with no matching member is skipped. The break adds at
						// most one Member per K1 row, so a member with two K1 rows appears twice.
						if (m.ID == member) {
							members.Add(m);
							break;
						}
					}
				}
			}
			
			return members;
		}

		/// <summary>
		/// Replaces this club's stored AZ return. The overload with out parameters does the
		/// calculation, then both AZ tables are cleared and the results saved in one transaction.
		/// </summary>
		public void CalculateReportAZ(
			string ClubName, 
			string EIN, 
			string Street, 
			string City, 
			string State, 
			string Zip, 
			DateTime FoundingDate, 
			bool C1, 
			string C2_Text, 
			string C3_Text, 
			bool C4, 
			string C5_Text, 
			bool C6, 
			string C6_Text, 
			string C7_Text, 
			string C8_Text, 
			string C9_Text, 
			bool Amended,
			Hashtable ssnmembers,
			Hashtable residents
		) {
			// These initial values are replaced through the out parameters of the calculating
			// overload before anything reads them.
			C165AZ r165 = new C165AZ();
			ArrayList k1s = new ArrayList();
			
			// otro CalculateReport que no tiene queries y sí calcula.
			CalculateReportAZ(ClubName, EIN, Street, City, State, Zip, FoundingDate, C1, C2_Text, C3_Text, C4, C5_Text, C6, C6_Text, C7_Text, C8_Text, C9_Text, Amended, ssnmembers, residents, out r165, out k1s);
			
			// puro, final. Ahora todo se inserta LUEGO DE HABER CALCULADO.
			IDisposable tran = club.DB.BeginTran();
			// All database writes happen after the calculation, so an exception thrown while
			// calculating leaves the stored AZ rows unchanged.
			try {
				// puro, comienzo.  Primero borro lo que exista.
				IDbCommand c1 = club.DB.Cmd(@"delete from " + club.DB.Prefix + @"ICA_TAX06_AZ_K1
			where taz2_club =      @club");
				// The deletes run inside the transaction, so if the later inserts fail the club keeps
				// its old AZ results.
				club.DB.Param(c1, "@club", club.ID);
				// The K1 rows are deleted before the 165 row, and further down the 165 row is
				// inserted before its K1 rows.
				c1.ExecuteNonQuery();
				
				c1 = club.DB.Cmd(@"delete from " + club.DB.Prefix + @"ICA_TAX06_AZ_165
			where taz1_club =      @club");
				club.DB.Param(c1, "@club", club.ID);
				c1.ExecuteNonQuery();
				// Insert165_AZ and InsertK1_AZ run while the transaction is open, so their writes
				// share its outcome with the deletes above.
				Insert165_AZ(r165);
				
				// Each computed K1 is inserted on its own. An empty list leaves the club with only
				// the new 165 row.
				foreach (C165K1_AZ k1 in k1s) {
					InsertK1_AZ(k1);
				}
				
				// CommitTran is reached only when every delete and insert above has finished
				// without throwing.
				club.DB.CommitTran();
			}
			finally {
				// Dispose runs whether the block succeeded or failed; after a failure it runs
				// without CommitTran having been called.
				if (tran != null) tran.Dispose();
			}

			
		}
		
	}
}
