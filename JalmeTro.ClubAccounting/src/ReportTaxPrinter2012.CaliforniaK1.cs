/*
 * Saves one California K-1 record to the database as a single inserted row. The row is keyed by
 * the current club and the record's member. The command is built with the table prefix taken from
 * club.DB, and every value is bound as a named parameter rather than written into the SQL text.
 * The method returns nothing and reads no result from the database.
 */
using System.Data;
using System.Web;
using System.Security.Principal;
using JalmeTro.Data;
using JalmeTro.Util;



namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2012 : Report
	{
		/// <summary>
		/// Builds one INSERT command, binds all 56 parameters and runs it once, so each call
		/// attempts to add a new row for this record.
		/// </summary>
		private void InsertK1_CA(C565K1 k1)
		{
			// The member key comes from the record itself, while the club key below comes from the
			// surrounding report's club.
			int member = k1.memId;		
			IDbCommand sc;			
			// Only the table name is joined into the SQL text, with club.DB.Prefix in front of
			// ICA_TAX12_CA_K1. The column list and the VALUES list pair up by position, so both
			// must keep the same count and order. For example, tca2_f2_15 comes before tca2_f2_14
			// in the column list, and @f2_15 comes before @f2_14 in the values to match. Adding a
			// field means editing both lists and adding a matching Param call.
			sc= club.DB.Cmd("insert into "+club.DB.Prefix+"ICA_TAX12_CA_K1 "+
				"(    tca2_club   , 	tca2_member ,    tca2_f1_4   ,    tca2_f1_5   ,    tca2_f1_6   ,    tca2_f1_7   ,    tca2_f1_8   ,    tca2_f1_9   ,    tca2_f1_10  ,    tca2_f1_11  ,    tca2_f1_12  ,    tca2_f1_13  ,    tca2_f1_14  ,    tca2_f1_15  ,    tca2_f1_16  ,    tca2_f1_17  ,    tca2_f1_18  ,    tca2_f1_33  ,    tca2_f1_34  ,    tca2_f1_33c ,    tca2_f1_34c ,    tca2_f1_33t ,    tca2_f1_34t ,    tca2_f1_36  ,    tca2_f1_37  ,    tca2_f1_38  ,    tca2_f1_39  ,    tca2_f1_43  ,    tca2_f1_45  ,    tca2_f1_47  ,    tca2_f2_2   ,    tca2_f2_2c  ,    tca2_f2_2t  ,    tca2_f2_3   ,    tca2_f2_15  ,    tca2_f2_14  ,    tca2_f2_23  ,    tca2_f2_27  ,    tca2_f2_27c ,    tca2_f2_27t ,    tca2_f2_28c ,    tca2_f2_28t ,    tca2_f2_29  ,    tca2_f2_30  ,    tca2_f2_31  ,    tca2_username  ,    tca2_c1_1   ,    tca2_c1_2   ,    tca2_c1_3   ,    tca2_c1_4   ,    tca2_c1_5   ,    tca2_c1_7   ,    tca2_c1_8   ,    tca2_c1_9   ,    tca2_c1_10   ,    tca2_c2_1   ) "+ 
				" values (	@club, 	@member, 		@f1_4  , 		@f1_5  , 		@f1_6  , 		@f1_7  , 		@f1_8  , 		@f1_9  , 		@f1_10 , 		@f1_11 , 		@f1_12 , 		@f1_13  , 		@f1_14  , 		@f1_15  , 		@f1_16  , 		@f1_17  , 		@f1_18  , 		@f1_33  , 		@f1_34  , 		@f1_33c , 		@f1_34c , 		@f1_33t , 		@f1_34t , 		@f1_36  , 		@f1_37  , 		@f1_38  , 		@f1_39  , 		@f1_43  , 		@f1_45  , 		@f1_47  , 		@f2_2   , 		@f2_2c  , 		@f2_2t  , 		@f2_3   , 		@f2_15  , 		@f2_14  , 		@f2_23  , 		@f2_27  , 		@f2_27c , 		@f2_27t, 		@f2_28c, 		@f2_28t, 		@f2_29 , 		@f2_30 , 		@f2_31 , 		@username , 		@c1_1  , 		@c1_2  , 		@c1_3  , 		@c1_4  , 		@c1_5  , 		@c1_7  , 		@c1_8  , 		@c1_9  , 		@c1_10  , 		@c2_1  ) ");
			
			// club.ID ties the row to the club this report belongs to, not to anything carried on
			// the K-1 object.
			club.DB.Param(sc,"@club",club.ID);
			club.DB.Param(sc,"@member",member);
			// String fields are bound with a StringFormat built from a number that differs by
			// field. Here it is 30, 50 or 200 for the earlier f1 fields and 15 for the rest of the
			// f1 and f2 fields. The parameter name string must match the @ name used in the VALUES
			// list.
			club.DB.Param(sc,"@f1_4",  	 	 new StringFormat(30), k1.f1_4);
			club.DB.Param(sc,"@f1_5",  	 	 new StringFormat(30), k1.f1_5);
			club.DB.Param(sc,"@f1_6",  	 	 new StringFormat(50), k1.f1_6);
			club.DB.Param(sc,"@f1_7",  	 	 new StringFormat(200), k1.f1_7);
			club.DB.Param(sc,"@f1_8",  	 	 new StringFormat(200), k1.f1_8);
			club.DB.Param(sc,"@f1_9",  	 	 new StringFormat(200), k1.f1_9);
			club.DB.Param(sc,"@f1_10", 	 	 new StringFormat(200), k1.f1_10);
			club.DB.Param(sc,"@f1_11", 	 	 new StringFormat(200), k1.f1_11);
			club.DB.Param(sc,"@f1_12", 	 	 new StringFormat(200), k1.f1_12);
			club.DB.Param(sc,"@f1_13", 	 	 new StringFormat(15), k1.f1_13);
			club.DB.Param(sc,"@f1_14", 	 	 new StringFormat(15), k1.f1_14);
			club.DB.Param(sc,"@f1_15", 	 	 new StringFormat(15), k1.f1_15);
			club.DB.Param(sc,"@f1_16", 	 	 new StringFormat(15), k1.f1_16);
			club.DB.Param(sc,"@f1_17", 	 	 new StringFormat(15), k1.f1_17);
			club.DB.Param(sc,"@f1_18", 	 	 new StringFormat(15), k1.f1_18);
			club.DB.Param(sc,"@f1_33", 	 	 new StringFormat(15), k1.f1_33);
			club.DB.Param(sc,"@f1_34", 	 	 new StringFormat(15), k1.f1_34);
			club.DB.Param(sc,"@f1_33c",	 	 new StringFormat(15), k1.f1_33c);
			club.DB.Param(sc,"@f1_34c",	 	 new StringFormat(15), k1.f1_34c);
			club.DB.Param(sc,"@f1_33t",	 	 new StringFormat(15), k1.f1_33t);
			club.DB.Param(sc,"@f1_34t",	 	 new StringFormat(15), k1.f1_34t);
			club.DB.Param(sc,"@f1_36", 	 	 new StringFormat(15), k1.f1_36);
			club.DB.Param(sc,"@f1_37", 	 	 new StringFormat(15), k1.f1_37);
			club.DB.Param(sc,"@f1_38", 	 	 new StringFormat(15), k1.f1_38);
			club.DB.Param(sc,"@f1_39", 	 	 new StringFormat(15), k1.f1_39);
			club.DB.Param(sc,"@f1_43", 	 	 new StringFormat(15), k1.f1_43);
			club.DB.Param(sc,"@f1_45", 	 	 new StringFormat(15), k1.f1_45);
			club.DB.Param(sc,"@f1_47", 	 	 new StringFormat(15), k1.f1_47);
			club.DB.Param(sc,"@f2_2",  	 	 new StringFormat(15), k1.f2_2);
			club.DB.Param(sc,"@f2_2c",  	 new StringFormat(15), k1.f2_2c);
			club.DB.Param(sc,"@f2_2t",	 	 new StringFormat(15), k1.f2_2t);
			club.DB.Param(sc,"@f2_3",  	 	 new StringFormat(15), k1.f2_3);
			club.DB.Param(sc,"@f2_15", 	 	 new StringFormat(15), k1.f2_15);
			club.DB.Param(sc,"@f2_14",	 	 new StringFormat(15), k1.f2_14);
			club.DB.Param(sc,"@f2_23", 	 	 new StringFormat(15), k1.f2_23);
			club.DB.Param(sc,"@f2_27", 	 	 new StringFormat(15), k1.f2_27);
			club.DB.Param(sc,"@f2_27c",	 	 new StringFormat(15), k1.f2_27c);
			club.DB.Param(sc,"@f2_27t",	 	 new StringFormat(15), k1.f2_27t);
			club.DB.Param(sc,"@f2_28c",	 	 new StringFormat(15), k1.f2_28c);
			club.DB.Param(sc,"@f2_28t",		 new StringFormat(15), k1.f2_28t);
			club.DB.Param(sc,"@f2_29", 	 	 new StringFormat(15), k1.f2_29);
			club.DB.Param(sc,"@f2_30", 	 	 new StringFormat(15), k1.f2_30);
			club.DB.Param(sc,"@f2_31", 	 	 new StringFormat(15), k1.f2_31);
			// The user name gets its own StringFormat argument of 100, which differs from every
			// other field.
			club.DB.Param(sc,"@username",  new StringFormat(100), k1.userName);
			// The c fields are passed without a StringFormat, so the Param overload used depends
			// on each field's own type.
			club.DB.Param(sc,"@c1_1",  	 	 k1.c1_1);
			club.DB.Param(sc,"@c1_2",  	 	 k1.c1_2);
			club.DB.Param(sc,"@c1_3",  	 	 k1.c1_3);
			club.DB.Param(sc,"@c1_4",  	 	 k1.c1_4);
			club.DB.Param(sc,"@c1_5",  	 	 k1.c1_5);
			club.DB.Param(sc,"@c1_7",  	 	 k1.c1_7);
			club.DB.Param(sc,"@c1_8",  	 	 k1.c1_8);
			club.DB.Param(sc,"@c1_9",  	 	 k1.c1_9);
			club.DB.Param(sc,"@c1_10",  	 k1.c1_10);
			club.DB.Param(sc,"@c2_1",  	 	 k1.c2_1);
			
			// Runs the insert with no try block and no check of the affected row count, so any
			// database error reaches the caller.
			sc.ExecuteNonQuery();
		}
	}
}
