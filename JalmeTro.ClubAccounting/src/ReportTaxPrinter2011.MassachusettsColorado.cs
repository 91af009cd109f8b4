/*
 * Reads and writes a club's saved MA and CO tax records in the prefixed ICA_TAX11 tables. For MA,
 * getF3_MA loads the club's F3 row into a CF3MA, AlreadyGenerated_MA only tests that the row
 * exists, two private inserters write F3 and K1 rows, and MembersWithK1s_MA maps stored K1 member
 * IDs back to Member objects. For CO, the out overload of CalculateReportCO builds a C106CO from
 * distribution totals and member unit shares. The other overload then replaces the stored 106 and
 * K1 rows inside one transaction, and get106_CO, get106record_CO and AlreadyGenerated_CO read them
 * back. The table queries bind club.ID as @club, so each club sees only its own rows.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using JalmeTro.Data;
using JalmeTro.Util;
namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2011 : Report
	{
        /// <summary>
        /// Returns the club's MA F3 row as a CF3MA, using only the first row read. With no row it
        /// returns a new CF3MA whose fields keep their defaults instead of null. Each column is
        /// unboxed with a direct cast, so a NULL value, or a stored type other than the one the
        /// cast expects, throws InvalidCastException. The whole row must therefore be filled in
        /// before it is read here.
        /// </summary>
        public CF3MA getF3_MA()
        {
            IDbCommand cmd;
            CF3MA F3;

            cmd = club.DB.Cmd("select " +
                "*" +
                " from " + club.DB.Prefix + "ICA_TAX11_MA_F3 " +
                " where tma1_club = " +
                "     @club");
            club.DB.Param(cmd, "@club", club.ID);

            // Created before the read so the caller gets an object even when the club has no saved
            // F3.
            F3 = new CF3MA();
            using (IDataReader data = cmd.ExecuteReader())
            {
                if (data.Read())
                {
                    F3.club_name = (string)data["tma1_club_name"];
                    F3.club_ein = (string)data["tma1_club_ein"];
                    F3.club_address = (string)data["tma1_club_address"];
                    F3.club_city = (string)data["tma1_club_city"];
                    F3.club_state = (string)data["tma1_club_state"];
                    F3.club_zip = (string)data["tma1_club_zip"];
                    F3.gross_income = (string)data["tma1_gross_income"];
                    F3.StartDate = (DateTime)data["tma1_start_date"];
                    F3.EndDate = (DateTime)data["tma1_end_date"];
                    F3.f15 = (string)data["tma1_f15"];
                    F3.f16 = (string)data["tma1_f16"];
                    F3.f17 = (string)data["tma1_f17"];
                    F3.f18 = (string)data["tma1_f18"];
                    F3.f19 = (string)data["tma1_f19"];
                    F3.f21 = (string)data["tma1_f21"];
                    F3.f22 = (string)data["tma1_f22"];
                    F3.f23 = (string)data["tma1_f23"];
                    F3.f26 = (string)data["tma1_f26"];
                    // The fed_ fields are read from the columns tma1_f42 through tma1_f54;
                    // InsertF3_MA writes them with the same pairing, so a rename must change both
                    // places.
                    F3.fed_42 = (string)data["tma1_f42"];
                    F3.fed_43a = (string)data["tma1_f43a"];
                    F3.fed_43b = (string)data["tma1_f43b"];
                    F3.fed_45 = (string)data["tma1_f45"];
                    F3.fed_46a = (string)data["tma1_f46a"];
                    F3.fed_48 = (string)data["tma1_f48"];
                    F3.fed_50d = (string)data["tma1_f50d"];
                    F3.fed_51c = (string)data["tma1_f51c"];
                    F3.fed_52a = (string)data["tma1_f52a"];
                    F3.fed_52b = (string)data["tma1_f52b"];
                    F3.fed_53a = (string)data["tma1_f53a"];
                    F3.fed_53b = (string)data["tma1_f53b"];
                    F3.fed_54 = (string)data["tma1_f54"];
                    // These casts need audit and the two c groups stored as boolean values and
                    // type and num_of_partners stored as int.
                    F3.audit = (bool)data["tma1_audit"];
                    F3.type = (int)data["tma1_type"];
                    F3.num_of_partners = (int)data["tma1_num_of_partners"];
                    F3.c1_1 = (bool)data["tma1_c1_1"];
                    F3.c1_2 = (bool)data["tma1_c1_2"];
                    F3.c1_3 = (bool)data["tma1_c1_3"];
                    F3.c1_4 = (bool)data["tma1_c1_4"];
                    F3.c1_5 = (bool)data["tma1_c1_5"];
                    F3.c1_6 = (bool)data["tma1_c1_6"];
                    F3.c1_7 = (bool)data["tma1_c1_7"];
                    F3.c1_8 = (bool)data["tma1_c1_8"];
                    F3.c1_9 = (bool)data["tma1_c1_9"];
                    F3.c1_10 = (bool)data["tma1_c1_10"];
                    F3.c1_11 = (bool)data["tma1_c1_11"];
                    F3.c1_12 = (bool)data["tma1_c1_12"];
                    F3.c23_neg = (bool)data["tma1_c23_neg"];
                    F3.c26_neg = (bool)data["tma1_c26_neg"];
                    // The reader returns these columns as decimal, so they are unboxed as decimal
                    // first; casting the boxed value straight to double would throw.
                    F3.stcg = (double)(decimal)data["tma1_stcg"];
                    F3.stcl = (double)(decimal)data["tma1_stcl"];
                }
            }

            return F3;
        }

        /// <summary>
        /// Runs the same select as getF3_MA but only tests whether any row comes back, so a caller
        /// can check for a saved F3 before loading or regenerating it. Returning from inside the
        /// using block still disposes the reader.
        /// </summary>
        public bool AlreadyGenerated_MA()
        {
            IDbCommand cmd;

            cmd = club.DB.Cmd("select " +
                "*" +
                " from " + club.DB.Prefix + "ICA_TAX11_MA_F3 " +
                " where tma1_club = " +
                "     @club");
            club.DB.Param(cmd, "@club", club.ID);

            using (IDataReader data = cmd.ExecuteReader())
            {
                if (data.Read())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Inserts one MA K1 row for k1.memId under the current club, copying member, club, date, f
        /// and c fields from k1. It does not check for an existing row for the same club and
        /// member, so calling it twice for one member stores two rows. MembersWithK1s_MA then lists
        /// that member twice.
        /// </summary>
        private void InsertK1_MA(CK1_MA k1)
        {
            int member = k1.memId;
            IDbCommand cmd;

            // The column list and the VALUES list are matched by position. A new field must be
            // added to both at the same place and must also get a Param call.
            cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX11_MA_K1 ( " +
                "   tma2_club   , " +
                "	tma2_member ,  " +
                "   tma2_name         , " +
                "	tma2_ssn          ,  " +
                "   tma2_address      ,  " +
                "   tma2_city         ,  " +
                "   tma2_state        ,  " +
                "   tma2_zip          ,  " +
                "   tma2_club_name    ,  " +
                "   tma2_club_ein     ,  " +
                "   tma2_club_address ,  " +
                "   tma2_club_city    ,  " +
                "   tma2_club_state   ,  " +
                "   tma2_club_zip     ,  " +
                "   tma2_start_date     ,  " +
                "   tma2_end_date     ,  " +
                "   tma2_f8           ,  " +
                "   tma2_f9           ,  " +
                "   tma2_f10          ,  " +
                "   tma2_f11          ,  " +
                "   tma2_f13          ,  " +
                "   tma2_f14          ,  " +
                "   tma2_f15          ,  " +
                "   tma2_f18          ,  " +
                "   tma2_f25          ,  " +
                "   tma2_f26          ,  " +
                "   tma2_f27          ,  " +
                "   tma2_f28          , " +
                "   tma2_f29          ,  " +
                "   tma2_f30          ,  " +
                "   tma2_c1_1         ,  " +
                "   tma2_c1_2         ,  " +
                "   tma2_c1_3         ,  " +
                "   tma2_c1_4         ,  " +
                "   tma2_c15          ,  " +
                "   tma2_c18          ,  " +
                "   tma2_c25          ,  " +
                "   tma2_c26          ,  " +
                "   tma2_c27          ,  " +
                "   tma2_c30          ,  " +
                "   tma2_f31_1        ,  " +
                "   tma2_f31_2        ,  " +
                "   tma2_f31_3        ,  " +
                "   tma2_f31_4        ,  " +
                "   tma2_f32_1        ,  " +
                "   tma2_f32_2        ,  " +
                "   tma2_f32_3        ,  " +
                "   tma2_f32_4        ,  " +
                "   tma2_f33_1        ,  " +
                "   tma2_f33_2        ,  " +
                "   tma2_f33_3        ,  " +
                "   tma2_f33_4        )  " +
                "values ( " +
                "   @club         , " +
                "	@member          ,  " +
                "   @name         , " +
                "	@ssn          ,  " +
                "   @address      ,  " +
                "   @city         ,  " +
                "   @state        ,  " +
                "   @zip          ,  " +
                "   @club_name    ,  " +
                "   @club_ein     ,  " +
                "   @club_address ,  " +
                "   @club_city    ,  " +
                "   @club_state   ,  " +
                "   @club_zip     ,  " +
                "   @start_date   ,  " +
                "   @end_date     ,  " +
                "   @f8           ,  " +
                "   @f9           ,  " +
                "   @f10          ,  " +
                "   @f11          ,  " +
                "   @f13          ,  " +
                "   @f14          ,  " +
                "   @f15          ,  " +
                "   @f18          ,  " +
                "   @f25          ,  " +
                "   @f26          ,  " +
                "   @f27          ,  " +
                "   @f28          ,  " +
                "   @f29          ,  " +
                "   @f30          ,  " +
                "   @c1_1         ,  " +
                "   @c1_2         ,  " +
                "   @c1_3         ,  " +
                "   @c1_4         ,  " +
                "   @c15          ,  " +
                "   @c18          ,  " +
                "   @c25          ,  " +
                "   @c26          ,  " +
                "   @c27          ,  " +
                "   @c30          ,  " +
                "   @f31_1        ,  " +
                "   @f31_2        ,  " +
                "   @f31_3        ,  " +
                "   @f31_4        ,  " +
                "   @f32_1        ,  " +
                "   @f32_2        ,  " +
                "   @f32_3        ,  " +
                "   @f32_4        ,  " +
                "   @f33_1        ,  " +
                "   @f33_2        ,  " +
                "   @f33_3        ,  " +
                "   @f33_4        ) " +
                "");

            // Club and member are bound as plain values. Names, addresses and club details use
            // StringFormat(100), and the f fields use StringFormat(15).
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", member);

            club.DB.Param(cmd, "@name        ", new StringFormat(100),k1.name);
            club.DB.Param(cmd, "@ssn         ", new StringFormat(100),k1.ssn);
            club.DB.Param(cmd, "@address     ", new StringFormat(100),k1.address);
            club.DB.Param(cmd, "@city        ", new StringFormat(100),k1.city);
            club.DB.Param(cmd, "@state       ", new StringFormat(100),k1.state);
            club.DB.Param(cmd, "@zip         ", new StringFormat(100),k1.zip);
            club.DB.Param(cmd, "@club_name   ", new StringFormat(100),k1.club_name);
            club.DB.Param(cmd, "@club_ein    ", new StringFormat(100),k1.club_ein);
            club.DB.Param(cmd, "@club_address", new StringFormat(100),k1.club_address);
            club.DB.Param(cmd, "@club_city   ", new StringFormat(100),k1.club_city);
            club.DB.Param(cmd, "@club_state  ", new StringFormat(100),k1.club_state);
            club.DB.Param(cmd, "@club_zip    ", new StringFormat(100),k1.club_zip);
            club.DB.Param(cmd, "@start_date  ", k1.StartDate);
            club.DB.Param(cmd, "@end_date  ", k1.EndDate);
            club.DB.Param(cmd, "@f8          ", new StringFormat(15),k1.f8);
            club.DB.Param(cmd, "@f9          ", new StringFormat(15),k1.f9);
            club.DB.Param(cmd, "@f10         ", new StringFormat(15),k1.f10);
            club.DB.Param(cmd, "@f11         ", new StringFormat(15),k1.f11);
            club.DB.Param(cmd, "@f13         ", new StringFormat(15),k1.f13);
            club.DB.Param(cmd, "@f14         ", new StringFormat(15),k1.f14);
            club.DB.Param(cmd, "@f15         ", new StringFormat(15),k1.f15);
            club.DB.Param(cmd, "@f18         ", new StringFormat(15),k1.f18);
            club.DB.Param(cmd, "@f25         ", new StringFormat(15),k1.f25);
            club.DB.Param(cmd, "@f26         ", new StringFormat(15),k1.f26);
            club.DB.Param(cmd, "@f27         ", new StringFormat(15),k1.f27);
            club.DB.Param(cmd, "@f28         ", new StringFormat(15),k1.f28);
            club.DB.Param(cmd, "@f29         ", new StringFormat(15),k1.f29);
            club.DB.Param(cmd, "@f30         ", new StringFormat(15),k1.f30);
            club.DB.Param(cmd, "@c1_1        ", k1.c1_1);
            club.DB.Param(cmd, "@c1_2        ", k1.c1_2);
            club.DB.Param(cmd, "@c1_3        ", k1.c1_3);
            club.DB.Param(cmd, "@c1_4        ", k1.c1_4);
            club.DB.Param(cmd, "@c15         ", k1.c15);
            club.DB.Param(cmd, "@c18         ", k1.c18);
            club.DB.Param(cmd, "@c25         ", k1.c25);
            club.DB.Param(cmd, "@c26         ", k1.c26);
            club.DB.Param(cmd, "@c27         ", k1.c27);
            club.DB.Param(cmd, "@c30         ", k1.c30);
            club.DB.Param(cmd, "@f31_1       ", new StringFormat(15),k1.f31_1);
            club.DB.Param(cmd, "@f31_2       ", new StringFormat(15),k1.f31_2);
            club.DB.Param(cmd, "@f31_3       ", new StringFormat(15),k1.f31_3);
            club.DB.Param(cmd, "@f31_4       ", new StringFormat(15),k1.f31_4);
            club.DB.Param(cmd, "@f32_1       ", new StringFormat(15),k1.f32_1);
            club.DB.Param(cmd, "@f32_2       ", new StringFormat(15),k1.f32_2);
            club.DB.Param(cmd, "@f32_3       ", new StringFormat(15),k1.f32_3);
            club.DB.Param(cmd, "@f32_4       ", new StringFormat(15),k1.f32_4);
            club.DB.Param(cmd, "@f33_1       ", new StringFormat(15),k1.f33_1);
            club.DB.Param(cmd, "@f33_2       ", new StringFormat(15),k1.f33_2);
            club.DB.Param(cmd, "@f33_3       ", new StringFormat(15),k1.f33_3);
            club.DB.Param(cmd, "@f33_4       ", new StringFormat(15),k1.f33_4);

            // Runs the insert and reads no identity back, unlike InsertF3_MA.
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts the club's MA F3 row from iF3 and returns the identity value of the new row, or
        /// 0 if the identity select returns nothing. It does not remove an earlier row for the
        /// club. Because getF3_MA reads only the first row, a second insert leaves it reading
        /// whichever row the database returns first.
        /// </summary>
        private int InsertF3_MA(CF3MA iF3)
        {
            int id = 0;
            IDbCommand cmd;

            // The column list and the VALUES list must line up position by position. The fed_
            // fields of iF3 go into the tma1_f42 to tma1_f54 columns.
            cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX11_MA_F3 ( " +
                "       tma1_club           , "+
			    "       tma1_club_name      , " +
			    "       tma1_club_ein       , " +
			    "       tma1_club_address   , " +
			    "       tma1_club_city      , " +
			    "       tma1_club_state     , " +
			    "       tma1_club_zip       , " +
                "       tma1_gross_income   , " +
                "       tma1_start_date   , " +
                "       tma1_end_date   , " +
			    "       tma1_f15            , " +
			    "       tma1_f16            , " +
			    "       tma1_f17            , " +
			    "       tma1_f18            , " +
			    "       tma1_f19            , " +
			    "       tma1_f21            , " +
			    "       tma1_f22            , " +
			    "       tma1_f23            , " +
			    "       tma1_f26            , " +
			    "       tma1_audit             , " +
			    "       tma1_type             , " +
			    "       tma1_f42             , " +
			    "       tma1_f43a            , " +
			    "       tma1_f43b            , " +
			    "       tma1_f45             , " +
			    "       tma1_f46a            , " +
			    "       tma1_f48             , " +
			    "       tma1_f50d            , " +
			    "       tma1_f51c            , " +
			    "       tma1_f52a            , " +
			    "       tma1_f52b            , " +
			    "       tma1_f53a            , " +
			    "       tma1_f53b            , " +
			    "       tma1_f54             , " +
			    "       tma1_num_of_partners,"+
			    "       tma1_c1_1           , " +
			    "       tma1_c1_2           , " +
			    "       tma1_c1_3           , " +
			    "       tma1_c1_4           , " +
			    "       tma1_c1_5           , " +
			    "       tma1_c1_6           , " +
			    "       tma1_c1_7           , " +
			    "       tma1_c1_8           , " +
				"	   tma1_c1_9           , " +
				"	   tma1_c1_10          , " +
				"	   tma1_c1_11          , " +
				"	   tma1_c1_12          , " +
			    "       tma1_c23_neg        , " +
			    "       tma1_c26_neg        , " +
			    "       tma1_stcg           , " +
			    "       tma1_stcl           )  " +
                "values (" +
                "      @club           , " +
                "      @club_name      , " +
                "      @club_ein       , " +
                "      @club_address   , " +
                "      @club_city      , " +
                "      @club_state     , " +
                "      @club_zip       , " +
                "      @gross_income   , " +
                "      @start_date   , " +
                "      @end_date   , " +
                "      @f15            , " +
                "      @f16            , " +
                " 	   @f17            , " +
                "	   @f18            , " +
                "	   @f19            , " +
                "	   @f21            , " +
                "      @f22            , " +
                "      @f23            , " +
                "      @f26            , " +
                "      @audit             , " +
                "      @type             , " +
                "      @f42             , " +
                "      @f43a            , " +
                "      @f43b            , " +
                "      @f45             , " +
                "      @f46a            , " +
				"      @f48             , " +
				"      @f50d            , " +
                "      @f51c            , " +
                "      @f52a            , " +
                "      @f52b            , " +
                "      @f53a            , " +
                "      @f53b            , " +
                "      @f54             , " +
                "      @num_of_partners," +
                "      @c1_1           , " +
                "      @c1_2           , " +
                "      @c1_3           , " +
                "      @c1_4           , " +
                "      @c1_5           , " +
                "      @c1_6           , " +
                "      @c1_7           , " +
                "      @c1_8           , " +
                "      @c1_9           , " +
                "      @c1_10          , " +
                "      @c1_11          , " +
                "      @c1_12          , " +
                "      @c23_neg        , " +
                "      @c26_neg        , " +
                "      @stcg           , " +
				"      @stcl           ) ");

            // Only the club ID comes from the current club; every other value comes from iF3.
            club.DB.Param(cmd, "@club", club.ID);

            club.DB.Param(cmd, "@club_name      ", new StringFormat(100), iF3.club_name);
            club.DB.Param(cmd, "@club_ein       ", new StringFormat(100), iF3.club_ein);
            club.DB.Param(cmd, "@club_address   ", new StringFormat(100), iF3.club_address);
            club.DB.Param(cmd, "@club_city      ", new StringFormat(100), iF3.club_city);
            club.DB.Param(cmd, "@club_state     ", new StringFormat(100), iF3.club_state);
            club.DB.Param(cmd, "@club_zip       ", new StringFormat(100), iF3.club_zip);
            club.DB.Param(cmd, "@gross_income   ", new StringFormat(100), iF3.gross_income);
            club.DB.Param(cmd, "@start_date   ", iF3.StartDate);
            club.DB.Param(cmd, "@end_date   ",iF3.EndDate);
            club.DB.Param(cmd, "@f15            ", new StringFormat(15), iF3.f15);
            club.DB.Param(cmd, "@f16            ", new StringFormat(15), iF3.f16);
            club.DB.Param(cmd, "@f17            ", new StringFormat(15), iF3.f17);
            club.DB.Param(cmd, "@f18            ", new StringFormat(15), iF3.f18);
            club.DB.Param(cmd, "@f19            ", new StringFormat(15), iF3.f19);
            club.DB.Param(cmd, "@f21            ", new StringFormat(15), iF3.f21);
            club.DB.Param(cmd, "@f22            ", new StringFormat(15), iF3.f22);
            club.DB.Param(cmd, "@f23            ", new StringFormat(15), iF3.f23);
            club.DB.Param(cmd, "@f26            ", new StringFormat(15), iF3.f26);
            club.DB.Param(cmd, "@audit             ", iF3.audit);
            club.DB.Param(cmd, "@type             ", iF3.type);
            club.DB.Param(cmd, "@f42             ", new StringFormat(15), iF3.fed_42);
            club.DB.Param(cmd, "@f43a            ", new StringFormat(15), iF3.fed_43a);
            club.DB.Param(cmd, "@f43b            ", new StringFormat(15), iF3.fed_43b);
            club.DB.Param(cmd, "@f45             ", new StringFormat(15), iF3.fed_45);
            club.DB.Param(cmd, "@f46a            ", new StringFormat(15), iF3.fed_46a);
            club.DB.Param(cmd, "@f48             ", new StringFormat(15), iF3.fed_48);
            club.DB.Param(cmd, "@f50d            ", new StringFormat(15), iF3.fed_50d);
            club.DB.Param(cmd, "@f51c            ", new StringFormat(15), iF3.fed_51c);
            club.DB.Param(cmd, "@f52a            ", new StringFormat(15), iF3.fed_52a);
            club.DB.Param(cmd, "@f52b            ", new StringFormat(15), iF3.fed_52b);
            club.DB.Param(cmd, "@f53a            ", new StringFormat(15), iF3.fed_53a);
            club.DB.Param(cmd, "@f53b            ", new StringFormat(15), iF3.fed_53b);
            club.DB.Param(cmd, "@f54             ", new StringFormat(15), iF3.fed_54);
            club.DB.Param(cmd, "@num_of_partners", iF3.num_of_partners);
            club.DB.Param(cmd, "@c1_1           ", iF3.c1_1);
            club.DB.Param(cmd, "@c1_2           ", iF3.c1_2);
            club.DB.Param(cmd, "@c1_3           ", iF3.c1_3);
            club.DB.Param(cmd, "@c1_4           ", iF3.c1_4);
            club.DB.Param(cmd, "@c1_5           ", iF3.c1_5);
            club.DB.Param(cmd, "@c1_6           ", iF3.c1_6);
            club.DB.Param(cmd, "@c1_7           ", iF3.c1_7);
            club.DB.Param(cmd, "@c1_8           ", iF3.c1_8);
            club.DB.Param(cmd, "@c1_9           ", iF3.c1_9);
            club.DB.Param(cmd, "@c1_10          ", iF3.c1_10);
            club.DB.Param(cmd, "@c1_11          ", iF3.c1_11);
            club.DB.Param(cmd, "@c1_12          ", iF3.c1_12);
            club.DB.Param(cmd, "@c23_neg        ", iF3.c23_neg);
            club.DB.Param(cmd, "@c26_neg        ", iF3.c26_neg);
            // stcg and stcl are held as double on CF3MA and cast to decimal for this parameter,
            // and getF3_MA converts them back. A NaN, infinite or out-of-range double makes this
            // cast throw OverflowException before anything is sent.
            club.DB.Param(cmd, "@stcg           ", new DecimalFormat(19, 6), (decimal)iF3.stcg);
            club.DB.Param(cmd, "@stcl           ", new DecimalFormat(19, 6), (decimal)iF3.stcl);

            cmd.ExecuteNonQuery();

            // select @@IDENTITY returns the last identity value created on the connection. It has
            // to run directly after ExecuteNonQuery, with no other insert between them, so that
            // the value belongs to this F3 row.
            using (IDataReader data = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (data.Read())
                {
                    // @@IDENTITY comes back as a numeric value rather than int, so it is parsed
                    // from its text. For example, a decimal 42 prints as "42" and parses to 42.
                    id = int.Parse(data[0].ToString());
                }
            }

            return id;
        }

        /// <summary>
        /// Returns the Member objects of every member that has an MA K1 row for this club, in the
        /// order the K1 rows come back. All members are loaded once, and each K1 member ID is
        /// matched by a linear scan of that list, so the cost grows with rows times members. An ID
        /// with no matching Member is dropped, and a member with two K1 rows appears twice.
        /// </summary>
        public ArrayList MembersWithK1s_MA()
        {
            IDbCommand cmd;

            cmd = club.DB.Cmd("select tma2_member" +
                "   from " + club.DB.Prefix + "ICA_TAX11_MA_K1 " +
                "   where tma2_club = " +
                "     @club");
            club.DB.Param(cmd, "@club", club.ID);

            // The member list is fetched once, before the reader opens, and is not fetched again
            // for each row.
            ArrayList members = club.loadAllMembers();
            ArrayList memberwithk1s = new ArrayList();

            using (IDataReader data = cmd.ExecuteReader())
            {
                while (data.Read())
                {
                    // The cast needs tma2_member to be a non-null int; a NULL throws
                    // InvalidCastException.
                    int mid = (int)data["tma2_member"];

                    foreach (Member m in members)
                    {
                        if (m.ID == mid)
                        {
                            memberwithk1s.Add(m);
                            // break stops at the first match, so each K1 row adds at most one
                            // Member.
                            break;
                        }
                    }
                }
            }
            return memberwithk1s;
        }

        /// <summary>
        /// This replaces the club's saved Colorado records. It recomputes the form, then deletes
        /// the existing K1 and 106 rows and writes the new rows in one transaction.
        /// </summary>
        public void CalculateReportCO(string ClubName, string EIN, string Street, string City, string State, string Zip, string ColoradoID, DateTime FoundingDate, bool Final, bool Amended, bool Adjustments, string Line3, string Line6, string ExColoradoGain, Hashtable ssnmembers)
		{
            C106CO i106;

            IDbCommand cmdCO;

            // The calculation runs before the transaction opens, so an exception while computing
            // leaves the stored CO rows as they were.
            CalculateReportCO(ClubName, EIN, Street, City, State, Zip, ColoradoID, FoundingDate, Final, Amended, Adjustments, Line3, Line6, ExColoradoGain, ssnmembers, out i106);

            using (club.DB.BeginTran())
            {
                // The deletes run inside the transaction. If an insert fails, the old Colorado rows
                // stay.
                cmdCO = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX11_CO_K1" +
                    "               where tco2_club = " +
                    "     @club");
                club.DB.Param(cmdCO, "@club", club.ID);

                cmdCO.ExecuteNonQuery();

                cmdCO = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX11_CO_106" +
                    "              where tco1_club = " +
                    "     @club");
                club.DB.Param(cmdCO, "@club", club.ID);

                cmdCO.ExecuteNonQuery();

                // The 106 row is written before the partner rows, and each partner is then taken
                // from i106 by index.
                Insert106_CO(i106);

                // Writes one CO K1 row for each partner that i106 reports, in index order from 0.
                for (int i = 0; i < i106.getNumOfPartners(); i++)
                {
                    InsertK1_CO(i106.getPartner(i));
                }

                // Commits only after both deletes and every insert have run without throwing.
                club.DB.CommitTran();
            }
		}

        public void CalculateReportCO(string ClubName, string EIN, string Street, string City, string State, string Zip, string ColoradoID, DateTime FoundingDate, bool Final, bool Amended, bool Adjustments, string Line3, string Line6, string ExColoradoGain, Hashtable ssnmembers, out C106CO i106)
		{
            C1065 report;
            CSchedD sched;

			//
			// Load the report with data
			//
            report = new C1065();
            sched = new CSchedD();

            // Load is called before the GetDistributionTotal calls, the unit totals and the
            // Members loop below.
            Load(report, sched);

            i106 = new C106CO();

            i106.chb_final = Final;
            i106.chb_amended = Amended;
            i106.chb_adj = Adjustments;
            // ToShortDateString formats with the current culture, so the stored text for the start
            // date depends on the server's culture settings.
            i106.date_started = FoundingDate.ToShortDateString();
            i106.colorado_id = ColoradoID;

            // The TryParse results are ignored. Empty or unparsable text sets the field to 0, so
            // "abc" gives 0. Under a culture that uses comma for thousands, "1,250.50" gives
            // 1250.5, because NumberStyles.Number allows separators and the null provider means
            // the current culture.
            double.TryParse(Line3, System.Globalization.NumberStyles.Number, null, out i106.f1_3);
            double.TryParse(Line6, System.Globalization.NumberStyles.Number, null, out i106.f1_6);
            double.TryParse(ExColoradoGain, System.Globalization.NumberStyles.Number, null, out i106.ex_colorado_gain);

            // Each total is read once per call. DIST_DIVIDEND and DIST_MMDIVIDEND are added
            // together into one dividend figure.
            double income_interest = this.GetDistributionTotal(TAccount.DIST_INTEREST);
            double income_dividend = this.GetDistributionTotal(TAccount.DIST_DIVIDEND) +
                this.GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double income_stcg = this.GetDistributionTotal(TAccount.DIST_US_STCG);
            double income_ltcg = this.GetDistributionTotal(TAccount.DIST_US_LTCG);
            double income_5ycg = this.GetDistributionTotal(TAccount.DIST_US_5YCG);
            double income_highincome = this.GetDistributionTotal(TAccount.DIST_INCOME);
            // The expense total is negated before it is stored in f1_5; for example, an expense
            // total of -300 gives costs of 300.
            double costs = -this.GetDistributionTotal(TAccount.DIST_EXPENSE);

            // Worked example: interest 100, dividends 200, gains and other income 0, Line3 50,
            // costs 30 and Line6 20 give f1_2 = 300, f1_4 = 350, f1_5 = 30, f1_7 = 50 and f1_8 =
            // f1_9 = 300.
            i106.f1_2 = income_interest +
                income_dividend +
                income_stcg +
                income_highincome +
                income_ltcg +
                income_5ycg;
            i106.f1_4 = i106.f1_2 + i106.f1_3;
            i106.f1_5 = costs;
            i106.f1_7 = i106.f1_5 + i106.f1_6;
            i106.f1_8 = i106.f1_4 - i106.f1_7;
            i106.f1_9 = i106.f1_8;

            double _totalStartUnits = totalStartUnits;
            double _totalEndUnits = totalEndUnits;

            // End totals under 0.003 are set to zero, which makes every end share below come out
            // as 0. The start totals get no such floor.
            if (_totalEndUnits < 0.003) _totalEndUnits = 0;

            //the next two calculations do not represent the average
            //number of units, they represent the sum of unit-percentages
            //(i.e. for two 50% members on the same week could lead to 100%)
            double _totalStartUnitsPlusAnnounced = totalStartUnitsPlusAnnounced;
            double _totalEndUnitsPlusAnnounced = totalEndUnitsPlusAnnounced;

            if (_totalEndUnitsPlusAnnounced < 0.003) _totalEndUnitsPlusAnnounced = 0;

            foreach (int key in Members.Keys)
            {
                DistMember member = (DistMember)Members[key];

                // A number from ssnmembers is used only when the member's own SSN is empty, so a
                // stored SSN is never replaced. ContainsKey is reached only for members with an
                // empty SSN. A null ssnmembers is therefore used only when at least one member has
                // an empty SSN.
                if (member.SSN == "" && ssnmembers.ContainsKey(key))
                {
                    member.SSN = (string)ssnmembers[key];
                }

                // Each share is a percentage of the matching total, or 0 when that total is 0. For
                // example, 25 end units out of 200 gives pend = 12.5.
                double pstart = _totalStartUnits != 0 ? 100 * member.StartUnits / _totalStartUnits : 0;
                double pend = _totalEndUnits != 0 ? 100 * member.EndUnits / _totalEndUnits : 0;
                double pstartplus =
                    _totalStartUnitsPlusAnnounced != 0 ?
                         100 * member.StartUnitsPlusAnnounced / _totalStartUnitsPlusAnnounced :
                         0;
                double pendplus =
                    _totalEndUnitsPlusAnnounced != 0 ?
                        100 * member.EndUnitsPlusAnnounced / _totalEndUnitsPlusAnnounced :
                        0;

                // A member is skipped only when all four shares are under 0.01 percent; any single
                // share at or above that keeps the member.
                if (Math.Abs(pend) < 0.01 &&
                    Math.Abs(pendplus) < 0.01 &&
                    Math.Abs(pstartplus) < 0.01 &&
                    Math.Abs(pstart) < 0.01)
                    continue;
                // Only pendplus is passed on as the partner's share; the other three shares serve
                // just the skip test above. Name, street and city lines are joined with single
                // spaces, so an empty Street2 leaves a trailing space on the address.
                i106.addPartner(member.FirstName + " " + member.LastName,
                    member.Street1 + " " + member.Street2,
                    member.City + " " +
                    member.State + " " +
                    member.Zip,
                    member.SSN,
                    pendplus,
                    key);
            }

            // The club fields are set last, and nothing earlier in the calculation reads them.
            i106.club_name = ClubName;
            i106.club_address = Street;
            i106.club_city = City;
            i106.club_state = State;
            i106.club_zip = Zip;
            i106.club_ein = EIN;
		}

        /// <summary>
        /// Reads the CO K1 row for one member of this club into a C106record_CO, using only the
        /// first matching row. If no row exists, the record keeps its defaults. The percent column
        /// comes back as decimal and is converted to double, and a NULL in any column throws
        /// InvalidCastException.
        /// </summary>
        public C106record_CO get106record_CO(int MemberID)
        {
            IDbCommand cmd;
            C106record_CO record;

            cmd = club.DB.Cmd("select " +
                "*" +
                " from " + club.DB.Prefix + "ICA_TAX11_CO_K1 " +
                " where tco2_club = @club and tco2_member = @member");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", MemberID);

            record = new C106record_CO();
            using (IDataReader data = cmd.ExecuteReader())
            {
                if (data.Read())
                {
                    record.name = (string)data["tco2_name"];
                    record.address1 = (string)data["tco2_address1"];
                    record.address2 = (string)data["tco2_address2"];
                    record.ssn = (string)data["tco2_ssn"];
                    record.percent = (double)(decimal)data["tco2_percent"];
                }
            }

            return record;
        }

        /// <summary>
        /// Loads the club's stored CO 106 row from the first row read, or returns a default C106CO
        /// when there is none. No partners are added to the returned object; per-member rows come
        /// from get106record_CO. date_started comes back as the text that ToShortDateString
        /// produced during the calculation.
        /// </summary>
        public C106CO get106_CO()
        {
            IDbCommand cmd;
            C106CO iCO106;

            cmd = club.DB.Cmd("select " +
                "*" +
                " from " + club.DB.Prefix + "ICA_TAX11_CO_106 " +
                " where tco1_club = " +
                "     @club");
            club.DB.Param(cmd, "@club", club.ID);

            iCO106 = new C106CO();
            using (IDataReader data = cmd.ExecuteReader())
            {
                if (data.Read())
                {
                    iCO106.chb_adj = (bool)data["tco1_chb_adj"];
                    iCO106.chb_final = (bool)data["tco1_chb_final"];
                    iCO106.chb_amended = (bool)data["tco1_chb_amended"];
                    iCO106.club_name = (string)data["tco1_club_name"];
                    iCO106.club_address = (string)data["tco1_club_address"];
                    iCO106.club_city = (string)data["tco1_club_city"];
                    iCO106.club_state = (string)data["tco1_club_state"];
                    iCO106.club_zip = (string)data["tco1_club_zip"];
                    iCO106.club_ein = (string)data["tco1_club_ein"];
                    iCO106.colorado_id = (string)data["tco1_colorado_id"];
                    iCO106.date_started = (string)data["tco1_date_started"];
                    iCO106.f1_2 = (double)(decimal)data["tco1_f1_2"];
                    iCO106.f1_3 = (double)(decimal)data["tco1_f1_3"];
                    iCO106.f1_4 = (double)(decimal)data["tco1_f1_4"];
                    iCO106.f1_5 = (double)(decimal)data["tco1_f1_5"];
                    iCO106.f1_6 = (double)(decimal)data["tco1_f1_6"];
                    iCO106.f1_7 = (double)(decimal)data["tco1_f1_7"];
                    iCO106.f1_8 = (double)(decimal)data["tco1_f1_8"];
                    iCO106.f1_9 = (double)(decimal)data["tco1_f1_9"];
                    iCO106.ex_colorado_gain = (double)(decimal)data["tco1_ex_colorado_gain"];
                }
            }

            return iCO106;
        }

        /// <summary>
        /// Returns true when at least one CO 106 row exists for the club. It does not look at the
        /// K1 rows, which CalculateReportCO deletes and writes in the same transaction as the 106
        /// row.
        /// </summary>
        public bool AlreadyGenerated_CO()
        {
            IDbCommand cmd;

            cmd = club.DB.Cmd("select " +
                "*" +
                " from " + club.DB.Prefix + "ICA_TAX11_CO_106 " +
                " where tco1_club = " +
                "     @club");
            club.DB.Param(cmd, "@club", club.ID);

            using (IDataReader data = cmd.ExecuteReader())
            {
                if (data.Read())
                {
                    return true;
                }
            }

            return false;
        }
	}
}
