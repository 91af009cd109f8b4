/*
 * Reads, writes and computes one club's Massachusetts and Colorado state tax records, always
 * filtered by club.ID. For Massachusetts, the F3 table holds the club-level form and the K1 table
 * holds one row per member. getF3_MA and AlreadyGenerated_MA read the F3 table, InsertF3_MA and
 * InsertK1_MA each write one row, and MembersWithK1s_MA maps stored K1 member ids back to loaded
 * Member objects. For Colorado, the out-parameter overload of CalculateReportCO builds a C106CO in
 * memory from distribution totals, unit totals and Members. The other overload saves that result
 * in one transaction, replacing the club's stored rows, and get106record_CO reads one member's row
 * back.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// Generates Reports for the Comprehensive Report Package.
	/// </summary>
	public partial class ReportTaxPrinter2012: Report
	{
        #region Massachusetts Methods

        /// <summary>
        /// Reads the stored Massachusetts F3 row for the current club into a new CF3MA. Only the
        /// first row the reader returns is used. When there is no row, the CF3MA comes back as
        /// constructed, with none of the fields below set. Each column is cast straight to its
        /// field type, so a database NULL in any column read here makes the cast throw instead of
        /// giving a default.
        /// </summary>
        public CF3MA getF3_MA()
        {
            // Uses the same filter as AlreadyGenerated_MA. The tma1_ column names read below must
            // match the ones InsertF3_MA writes.
            IDbCommand cmd = club.DB.Cmd(
				"select * " +
				"  from " + club.DB.Prefix + "ICA_TAX12_MA_F3 " + 
				"  where tma1_club =      @club" );
			club.DB.Param( cmd, "@club", club.ID );

            CF3MA F3 = new CF3MA();
			using ( IDataReader rs = cmd.ExecuteReader() )
			{
                if (rs.Read())
                {

                    //F2
                    F3.club_name = (string) rs["tma1_club_name"];
                    F3.club_ein = (string) rs["tma1_club_ein"];
                    F3.club_address = (string) rs["tma1_club_address"];
                    F3.club_city = (string) rs["tma1_club_city"];
                    F3.club_state = (string) rs["tma1_club_state"];
                    F3.club_zip = (string) rs["tma1_club_zip"];

                    //F3
                    F3.gross_income = (string) rs["tma1_gross_income"];
                    // The dates are unboxed directly as DateTime, so these columns must hold date
                    // values.
                    F3.StartDate = (DateTime) rs["tma1_start_date"];
                    F3.EndDate = (DateTime) rs["tma1_end_date"];

                    // Form amounts are kept as the stored strings; nothing is parsed or totalled
                    // here.
                    F3.f15 = (string) rs["tma1_f15"];
                    F3.f16 = (string) rs["tma1_f16"];
                    F3.f17 = (string) rs["tma1_f17"];
                    F3.f18 = (string) rs["tma1_f18"];
                    F3.f19 = (string) rs["tma1_f19"];
                    F3.f21 = (string) rs["tma1_f21"];
                    F3.f22 = (string) rs["tma1_f22"];
                    F3.f23 = (string) rs["tma1_f23"];
                    F3.f26 = (string) rs["tma1_f26"];

                    // The tma1_f42 to tma1_f54 columns load into the fed_ fields, the same pairing
                    // InsertF3_MA uses when it writes them.
                    F3.fed_42 = (string) rs["tma1_f42"];
                    F3.fed_43a = (string) rs["tma1_f43a"];
                    F3.fed_43b = (string) rs["tma1_f43b"];
                    F3.fed_45 = (string) rs["tma1_f45"];
                    F3.fed_46a = (string) rs["tma1_f46a"];
                    F3.fed_48 = (string) rs["tma1_f48"];
                    F3.fed_50d = (string) rs["tma1_f50d"];
                    F3.fed_51c = (string) rs["tma1_f51c"];
                    F3.fed_52a = (string) rs["tma1_f52a"];
                    F3.fed_52b = (string) rs["tma1_f52b"];
                    F3.fed_53a = (string) rs["tma1_f53a"];
                    F3.fed_53b = (string) rs["tma1_f53b"];
                    F3.fed_54 = (string) rs["tma1_f54"];
                    // audit must be a bit column and type and num_of_partners int columns; the
                    // unboxing casts fail for any other stored type.
                    F3.audit = (bool) rs["tma1_audit"];
                    F3.type = (int) rs["tma1_type"];
                    F3.num_of_partners = (int) rs["tma1_num_of_partners"];

                    // The twelve c1_ checkbox values are read one column per flag.
                    F3.c1_1 = (bool) rs["tma1_c1_1"];
                    F3.c1_2 = (bool) rs["tma1_c1_2"];
                    F3.c1_3 = (bool) rs["tma1_c1_3"];
                    F3.c1_4 = (bool) rs["tma1_c1_4"];
                    F3.c1_5 = (bool) rs["tma1_c1_5"];
                    F3.c1_6 = (bool) rs["tma1_c1_6"];
                    F3.c1_7 = (bool) rs["tma1_c1_7"];
                    F3.c1_8 = (bool) rs["tma1_c1_8"];
                    F3.c1_9 = (bool) rs["tma1_c1_9"];
                    F3.c1_10 = (bool) rs["tma1_c1_10"];
                    F3.c1_11 = (bool) rs["tma1_c1_11"];
                    F3.c1_12 = (bool) rs["tma1_c1_12"];

                    F3.c23_neg = (bool) rs["tma1_c23_neg"];
                    F3.c26_neg = (bool) rs["tma1_c26_neg"];

                    // The gains are stored as decimal, so the boxed value is first unboxed as
                    // decimal and then converted. Casting the object straight to double would
                    // throw.
                    F3.stcg = (double) (decimal)rs["tma1_stcg"];
                    F3.stcl = (double) (decimal)rs["tma1_stcl"];
                }

			}
            // The object is returned whether or not a row was found. AlreadyGenerated_MA runs the
            // same query when the two cases need to be told apart.
            return F3;

        }


        /// <summary>
        /// Returns true as soon as the first F3 row for the club is read, and false when the query
        /// returns nothing.
        /// </summary>
        public bool AlreadyGenerated_MA()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select * " +
                "  from " + club.DB.Prefix + "ICA_TAX12_MA_F3 " +
                "  where tma1_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);

            using (IDataReader rs = cmd.ExecuteReader())
            {
                if (rs.Read())
                {
                    // Returning inside the using block still disposes the reader.
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Inserts one Massachusetts K1 row for a single member of the current club. Nothing here
        /// checks for an existing row, so each call adds another row even for the same member.
        /// </summary>
        private void InsertK1_MA(CK1_MA k1)
        {
            // The member id comes from the K1 object and is written to tma2_member.
            // MembersWithK1s_MA later matches that column against Member IDs.
            int member = k1.memId; 

	        // The column list and the values list are matched by position: the n-th column gets
	        // the n-th parameter. Adding or removing a column therefore needs the same change in
	        // the values list and a matching Param call below.
	        IDbCommand cmd = club.DB.Cmd( 
		        "insert into " + club.DB.Prefix + "ICA_TAX12_MA_K1 (  " +
		        "    tma2_club   , \t" +
		        "    tma2_member ,  " +
		        "    tma2_name         , \t" +
		        "    tma2_ssn          ,  " +
		        "    tma2_address      ,  " +
		        "    tma2_city         ,  " +
		        "    tma2_state        ,  " +
		        "    tma2_zip          ,  " +
		        "    tma2_club_name    ,  " +
		        "    tma2_club_ein     ,  " +
		        "    tma2_club_address ,  " +
		        "    tma2_club_city    ,  " +
		        "    tma2_club_state   ,  " +
		        "    tma2_club_zip     ,  " +
                "    tma2_start_date     ,  " +
                "    tma2_end_date     ,  " +
		        "    tma2_f8           ,  " +
		        "    tma2_f9           ,  " +
		        "    tma2_f10          ,  " +
		        "    tma2_f11          ,  " +
		        "    tma2_f13          ,  " +
		        "    tma2_f14          ,  " +
		        "    tma2_f15          ,  " +
		        "    tma2_f18          ,  " +
		        "    tma2_f25          ,  " +
		        "    tma2_f26          ,  " +
		        "    tma2_f27          ,  " +
		        "    tma2_f28          ,  " +
		        "    tma2_f29          ,  " +
		        "    tma2_f30          ,  " +
		        "    tma2_c1_1         ,  " +
		        "    tma2_c1_2         ,  " +
		        "    tma2_c1_3         , \t" +
		        "    tma2_c1_4         , \t" +
		        "    tma2_c15          ,  " +
		        "    tma2_c18          ,  " +
		        "    tma2_c25          ,  " +
		        "    tma2_c26          ,  " +
		        "    tma2_c27          ,  " +
		        "    tma2_c30          ,  " +

		        "    tma2_f31_1        ,  " +
		        "    tma2_f31_2        ,  " +
		        "    tma2_f31_3        ,  " +
		        "    tma2_f31_4        ,  " +
		        "    tma2_f32_1        ,  " +
		        "    tma2_f32_2        ,  " +
		        "    tma2_f32_3        ,  " +
		        "    tma2_f32_4        ,  " +
		        "    tma2_f33_1        ,  " +
		        "    tma2_f33_2        ,  " +
		        "    tma2_f33_3        ,  " +
		        "    tma2_f33_4        )  " +

		        "values (  " +
		        "   @club         , \t" +
		        "   @member          , \t" +
		        "   @name         , \t" +
		        "   @ssn          ,  " +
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
		        "   @c1_3         , \t" +
		        "   @c1_4         , \t" +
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
		        "   @f33_4        ) " );
	
	        /*
	        setValue the parameters for the insert
	        */
	
	        
		    club.DB.Param( cmd, "@club", club.ID );
		    // The club and member ids are passed without a format object.
		    club.DB.Param( cmd, "@member", member );
		
		    // Name and address texts are passed with a StringFormat of 100, while the form amounts
		    // below use 15. How that width is applied is up to club.DB.Param.
		    club.DB.Param( cmd, "@name        ", new StringFormat(100), k1.name);
		    club.DB.Param( cmd, "@ssn         ", new StringFormat(100), k1.ssn);
		    club.DB.Param( cmd, "@address     ", new StringFormat(100), k1.address);
		    club.DB.Param( cmd, "@city        ", new StringFormat(100), k1.city);
		    club.DB.Param( cmd, "@state       ", new StringFormat(100), k1.state);
		    club.DB.Param( cmd, "@zip         ", new StringFormat(100), k1.zip);
		    club.DB.Param( cmd, "@club_name   ", new StringFormat(100), k1.club_name);
		    club.DB.Param( cmd, "@club_ein    ", new StringFormat(100), k1.club_ein);
		    club.DB.Param( cmd, "@club_address", new StringFormat(100), k1.club_address);
		    club.DB.Param( cmd, "@club_city   ", new StringFormat(100), k1.club_city);
		    club.DB.Param( cmd, "@club_state  ", new StringFormat(100), k1.club_state);
		    club.DB.Param( cmd, "@club_zip    ", new StringFormat(100), k1.club_zip);
		    // The period dates go in as DateTime with no format object.
		    club.DB.Param( cmd, "@start_date  ", k1.StartDate);
		    club.DB.Param( cmd, "@end_date  ", k1.EndDate);

		    // Amounts stay strings here, each with the narrower StringFormat of 15.
		    club.DB.Param( cmd, "@f8          ", new StringFormat(15), k1.f8);
		    club.DB.Param( cmd, "@f9          ", new StringFormat(15), k1.f9);
		    club.DB.Param( cmd, "@f10         ", new StringFormat(15), k1.f10);
		    club.DB.Param( cmd, "@f11         ", new StringFormat(15), k1.f11);
		    club.DB.Param( cmd, "@f13         ", new StringFormat(15), k1.f13);
		    club.DB.Param( cmd, "@f14         ", new StringFormat(15), k1.f14);
		    club.DB.Param( cmd, "@f15         ", new StringFormat(15), k1.f15);
		    club.DB.Param( cmd, "@f18         ", new StringFormat(15), k1.f18);
		    club.DB.Param( cmd, "@f25         ", new StringFormat(15), k1.f25);
		    club.DB.Param( cmd, "@f26         ", new StringFormat(15), k1.f26);
		    club.DB.Param( cmd, "@f27         ", new StringFormat(15), k1.f27);
		    club.DB.Param( cmd, "@f28         ", new StringFormat(15), k1.f28);
		    club.DB.Param( cmd, "@f29         ", new StringFormat(15), k1.f29);
		    club.DB.Param( cmd, "@f30         ", new StringFormat(15), k1.f30);
		    // Checkbox values are passed as the K1's own values, without a format object.
		    club.DB.Param( cmd, "@c1_1        ", k1.c1_1);
		    club.DB.Param( cmd, "@c1_2        ", k1.c1_2);
		    club.DB.Param( cmd, "@c1_3        ", k1.c1_3);
		    club.DB.Param( cmd, "@c1_4        ", k1.c1_4);
		    club.DB.Param( cmd, "@c15         ", k1.c15);
		    club.DB.Param( cmd, "@c18         ", k1.c18);
		    club.DB.Param( cmd, "@c25         ", k1.c25);
		    club.DB.Param( cmd, "@c26         ", k1.c26);
		    club.DB.Param( cmd, "@c27         ", k1.c27);
		    club.DB.Param( cmd, "@c30         ", k1.c30);
		    // The f31 to f33 groups each hold four parts, written in the same order as the
		    // columns.
		    club.DB.Param( cmd, "@f31_1       ", new StringFormat(15), k1.f31_1);
		    club.DB.Param( cmd, "@f31_2       ", new StringFormat(15), k1.f31_2);
		    club.DB.Param( cmd, "@f31_3       ", new StringFormat(15), k1.f31_3);
		    club.DB.Param( cmd, "@f31_4       ", new StringFormat(15), k1.f31_4);
		    club.DB.Param( cmd, "@f32_1       ", new StringFormat(15), k1.f32_1);
		    club.DB.Param( cmd, "@f32_2       ", new StringFormat(15), k1.f32_2);
		    club.DB.Param( cmd, "@f32_3       ", new StringFormat(15), k1.f32_3);
		    club.DB.Param( cmd, "@f32_4       ", new StringFormat(15), k1.f32_4);
		    club.DB.Param( cmd, "@f33_1       ", new StringFormat(15), k1.f33_1);
		    club.DB.Param( cmd, "@f33_2       ", new StringFormat(15), k1.f33_2);
		    club.DB.Param( cmd, "@f33_3       ", new StringFormat(15), k1.f33_3);
		    club.DB.Param( cmd, "@f33_4       ", new StringFormat(15), k1.f33_4);

		    // Executes the single insert; the affected-row count it returns is ignored.
		    cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts one Massachusetts F3 row for the current club. Returns the identity value the
        /// database produced for it, or 0 when that lookup reads no row.
        /// </summary>
        private int InsertF3_MA(CF3MA iF3)
        {
            // Stays 0 unless the identity query below returns a row.
            int id = 0;
            // Columns and values are matched by position, as in InsertK1_MA. Here tma1_audit and
            // tma1_type sit between f26 and f42 in both lists. That differs from the order
            // getF3_MA reads them, which does not matter because reads go by column name.
            IDbCommand cmd = club.DB.Cmd( 
		        "insert into " + club.DB.Prefix + "ICA_TAX12_MA_F3 (   " +
		        "       tma1_club           ,   " +
		
		        "       tma1_club_name      ,   " +
		        "       tma1_club_ein       ,   " +
		        "       tma1_club_address   ,   " +
		        "       tma1_club_city      ,   " +
		        "       tma1_club_state     ,   " +
		        "       tma1_club_zip       ,   " +

		        "       tma1_gross_income   ,   " +
                "       tma1_start_date   ,   " +
                "       tma1_end_date   ,   " +
		        "       tma1_f15            ,   " +
		        "       tma1_f16            ,   " +
		        "       tma1_f17            ,   " +
		        "       tma1_f18            ,   " +
		        "       tma1_f19            ,   " +
		        "       tma1_f21            ,   " +
		        "       tma1_f22            ,   " +
		        "       tma1_f23            ,   " +
		        "       tma1_f26            ,   " +

		        "       tma1_audit             ,   " +
		        "       tma1_type             ,   " +

		        "       tma1_f42             ,   " +
		        "       tma1_f43a            ,   " +
		        "       tma1_f43b            ,   " +
		        "       tma1_f45             ,   " +
		        "       tma1_f46a            ,   " +
		        "       tma1_f48             ,   " +
		        "       tma1_f50d            ,   " +
		        "       tma1_f51c            ,   " +
		        "       tma1_f52a            ,   " +
		        "       tma1_f52b            ,   " +
		        "       tma1_f53a            ,   " +
		        "       tma1_f53b            ,   " +
		        "       tma1_f54             ,   " +

		        "       tma1_num_of_partners,   " +

		        "       tma1_c1_1           ,   " +
		        "       tma1_c1_2           ,   " +
		        "       tma1_c1_3           ,   " +
		        "       tma1_c1_4           ,   " +
		        "       tma1_c1_5           ,   " +
		        "       tma1_c1_6           ,   " +
		        "       tma1_c1_7           ,   " +
		        "       tma1_c1_8           , \t  " +
		        "       tma1_c1_9           , \t  " +
		        "       tma1_c1_10          , \t  " +
		        "       tma1_c1_11          , \t  " +
		        "       tma1_c1_12          ,   " +
		        "       tma1_c23_neg        ,  " +
		        "       tma1_c26_neg        ,  " +
		        "       tma1_stcg           ,  " +
		        "       tma1_stcl           )  " +

                "values (  " +
		        "      @club           ,  " +

		        "      @club_name      ,   " +
		        "      @club_ein       ,   " +
		        "      @club_address   ,   " +
		        "      @club_city      ,   " +
		        "      @club_state     ,   " +
		        "      @club_zip       ,   " +

		        "      @gross_income   ,        " +
                "      @start_date   ,        " +
                "      @end_date   ,        " +
		        "      @f15            ,        " +
		        "      @f16            ,        " +
		        " \t   @f17            , " +
		        " \t   @f18            , " +
		        " \t   @f19            , " +
		        " \t   @f21            ,        " +
		        "      @f22            ,        " +
		        "      @f23            ,        " +
		        "      @f26            ,        " +

		        "      @audit             ,        " +
		        "      @type             ,        " +

		        "      @f42             ,        " +
		        "      @f43a            ,        " +
		        "      @f43b            ,        " +
		        "      @f45             ,        " +
		        "      @f46a            ,        " +
		        "      @f48             ,        " +
		        "      @f50d            ,        " +
		        "      @f51c            ,        " +
		        "      @f52a            ,        " +
		        "      @f52b            ,        " +
		        "      @f53a            ,        " +
		        "      @f53b            ,        " +
		        "      @f54             ,        " +

		        "      @num_of_partners,        " +

		        "      @c1_1           ,        " +
		        "      @c1_2           ,        " +
		        "      @c1_3           ,        " +
		        "      @c1_4           ,        " +
		        "      @c1_5           ,        " +
		        "      @c1_6           ,        " +
		        "      @c1_7           ,        " +
		        "      @c1_8           ,        " +
		        "      @c1_9           ,        " +
		        "      @c1_10          ,        " +
		        "      @c1_11          ,        " +
		        "      @c1_12          ,       " +
                "      @c23_neg        ,       " +
                "      @c26_neg        ,       " +
                "      @stcg           ,       " +
                "      @stcl           ) " );
	    
            // The club id links this row to the club filter used by getF3_MA and
            // AlreadyGenerated_MA.
            club.DB.Param( cmd, "@club", club.ID );

		    club.DB.Param( cmd, "@club_name      ", new StringFormat(100), iF3.club_name);
		    club.DB.Param( cmd, "@club_ein       ", new StringFormat(100), iF3.club_ein);
		    club.DB.Param( cmd, "@club_address   ", new StringFormat(100), iF3.club_address);
		    club.DB.Param( cmd, "@club_city      ", new StringFormat(100), iF3.club_city);
		    club.DB.Param( cmd, "@club_state     ", new StringFormat(100), iF3.club_state);
		    club.DB.Param( cmd, "@club_zip       ", new StringFormat(100), iF3.club_zip);

		    // Gross income is stored as text with a width of 100, like the address fields, rather
		    // than the 15 used for the other amounts.
		    club.DB.Param( cmd, "@gross_income   ", new StringFormat(100), iF3.gross_income);
            // The period dates go in as DateTime with no format object.
            club.DB.Param(cmd, "@start_date   ", iF3.StartDate);
            club.DB.Param(cmd, "@end_date   ", iF3.EndDate);

		    club.DB.Param( cmd, "@f15            ", new StringFormat(15), iF3.f15);
		    club.DB.Param( cmd, "@f16            ", new StringFormat(15), iF3.f16);
		    club.DB.Param( cmd, "@f17            ", new StringFormat(15), iF3.f17);
		    club.DB.Param( cmd, "@f18            ", new StringFormat(15), iF3.f18);
		    club.DB.Param( cmd, "@f19            ", new StringFormat(15), iF3.f19);
		    club.DB.Param( cmd, "@f21            ", new StringFormat(15), iF3.f21);
		    club.DB.Param( cmd, "@f22            ", new StringFormat(15), iF3.f22);
		    club.DB.Param( cmd, "@f23            ", new StringFormat(15), iF3.f23);
		    club.DB.Param( cmd, "@f26            ", new StringFormat(15), iF3.f26);

		    // audit and type are passed as bool and int, with no format object.
		    club.DB.Param( cmd, "@audit             ", iF3.audit);
		    club.DB.Param( cmd, "@type             ", iF3.type);

		    // The fed_ fields are written to the tma1_f42 to tma1_f54 columns, the same mapping
		    // getF3_MA reads back.
		    club.DB.Param( cmd, "@f42             ", new StringFormat(15), iF3.fed_42);
		    club.DB.Param( cmd, "@f43a            ", new StringFormat(15), iF3.fed_43a);
		    club.DB.Param( cmd, "@f43b            ", new StringFormat(15), iF3.fed_43b);
		    club.DB.Param( cmd, "@f45             ", new StringFormat(15), iF3.fed_45);
		    club.DB.Param( cmd, "@f46a            ", new StringFormat(15), iF3.fed_46a);
		    club.DB.Param( cmd, "@f48             ", new StringFormat(15), iF3.fed_48);
		    club.DB.Param( cmd, "@f50d            ", new StringFormat(15), iF3.fed_50d);
		    club.DB.Param( cmd, "@f51c            ", new StringFormat(15), iF3.fed_51c);
		    club.DB.Param( cmd, "@f52a            ", new StringFormat(15), iF3.fed_52a);
		    club.DB.Param( cmd, "@f52b            ", new StringFormat(15), iF3.fed_52b);
		    club.DB.Param( cmd, "@f53a            ", new StringFormat(15), iF3.fed_53a);
		    club.DB.Param( cmd, "@f53b            ", new StringFormat(15), iF3.fed_53b);
		    club.DB.Param( cmd, "@f54             ", new StringFormat(15), iF3.fed_54);

		    // The partner count is stored as given; nothing here compares it with the K1 rows.
		    club.DB.Param( cmd, "@num_of_partners", iF3.num_of_partners);

		    // The twelve checkbox flags are passed in the same order as their columns.
		    club.DB.Param( cmd, "@c1_1           ", iF3.c1_1);
		    club.DB.Param( cmd, "@c1_2           ", iF3.c1_2);
		    club.DB.Param( cmd, "@c1_3           ", iF3.c1_3);
		    club.DB.Param( cmd, "@c1_4           ", iF3.c1_4);
		    club.DB.Param( cmd, "@c1_5           ", iF3.c1_5);
		    club.DB.Param( cmd, "@c1_6           ", iF3.c1_6);
		    club.DB.Param( cmd, "@c1_7           ", iF3.c1_7);
		    club.DB.Param( cmd, "@c1_8           ", iF3.c1_8);
		    club.DB.Param( cmd, "@c1_9           ", iF3.c1_9);
		    club.DB.Param( cmd, "@c1_10          ", iF3.c1_10);
		    club.DB.Param( cmd, "@c1_11          ", iF3.c1_11);
		    club.DB.Param( cmd, "@c1_12          ", iF3.c1_12);

		    // The two negative-sign flags go to their own columns next to the checkboxes.
		    club.DB.Param( cmd, "@c23_neg        ", iF3.c23_neg);
		    club.DB.Param( cmd, "@c26_neg        ", iF3.c26_neg);
		    // The double gains are converted to decimal to match the decimal column getF3_MA
		    // unboxes. The conversion throws OverflowException for NaN, infinity or values outside
		    // decimal's range.
		    club.DB.Param( cmd, "@stcg           ", new DecimalFormat(19,6), (decimal)iF3.stcg);
		    club.DB.Param( cmd, "@stcl           ", new DecimalFormat(19,6), (decimal)iF3.stcl);

		    // The insert must finish before the identity query below, because that query reads the
		    // value this insert generated.
		    cmd.ExecuteNonQuery();

            // @@IDENTITY is the SQL Server value for the last identity generated in the current
            // session. This select must therefore run right after the insert, on the same
            // connection. Any identity made in between, including one created inside a trigger,
            // would be returned instead.
            IDbCommand getId = club.DB.Cmd("select @@IDENTITY");
            using (IDataReader rs = getId.ExecuteReader())
            {
                if ( rs.Read() )
			    {
					// The identity arrives as a numeric object, so it is turned into text and
					// parsed as int.
					id = int.Parse( rs[0].ToString() );
                }
			}

            // The identity is returned to the caller; nothing else in this method uses it.
            return id;

        }

		/// <summary>
		///	Get all members who have K_1s.
		/// </summary>
		/// <returns>
		///	An array of Members.
		/// </returns>
		public ArrayList MembersWithK1s_MA()
		{
            //get all MA K1's from database
            IDbCommand cmd = club.DB.Cmd(
                  "select tma2_member " +
                  "   from " + club.DB.Prefix + "ICA_TAX12_MA_K1 " +
                  "   where tma2_club =      @club");
            // Only the member ids of the club's K1 rows are read. The Member objects themselves
            // come from club.loadAllMembers below.
            club.DB.Param( cmd, "@club", club.ID );

            //get all members in club and save to ArrayList
            ArrayList members = club.loadAllMembers();
            // The result follows the order in which the reader returns K1 rows, not the order of
            // the loaded member list.
            ArrayList membersWithK1s = new ArrayList();
            using (IDataReader rs = cmd.ExecuteReader())
			{
				// Each K1 row triggers a linear scan of all members, so the work grows with K1
				// rows times members. For example, 50 K1 rows and 60 members take up to 3,000
				// comparisons.
				while ( rs.Read() )
				{
                    //for each id, find it in members array and add to membersWithK1s.
                    int id = (int)rs["tma2_member"];
                    // The foreach casts every element of the loaded list to Member.
                    foreach (Member m in members)
                    {
                        // A K1 id with no matching member adds nothing. Two K1 rows for the same
                        // member add that member twice.
                        if (m.ID == id)
                        {
                            membersWithK1s.Add(m);
                            // Stops scanning at the first member with a matching ID.
                            break;
                        }
                    }
				}
			}
			// Returns an empty list when the club has no K1 rows.
			return membersWithK1s;
		}

        #endregion Massachusetts Methods
        #region Colorado Methods

        /// <summary>
        /// Creates database records. Must delete all previous records that match in Year, Club.
        /// </summary>
        public void CalculateReportCO(string ClubName, string EIN, string Street, string City, string State, string Zip, string ColoradoID, DateTime FoundingDate,
           bool Final, bool Amended, bool Adjustments, string Line3, string Line6, string ExColoradoGain,
            Hashtable ssnmembers)
        {
            
            //declaring the object that is the COLORADO doc version
            C106CO i106; 
            
            //creates and fills this with actual data.
            CalculateReportCO(ClubName, EIN, Street, City, State, Zip, ColoradoID, FoundingDate, Final, Amended, Adjustments, Line3, Line6, ExColoradoGain, ssnmembers, out i106);
            
                //save all new records
                using (club.DB.BeginTran())
                {

                    //delete old db records
                    IDbCommand cmd = club.DB.Cmd(
                        "delete from " + club.DB.Prefix + "ICA_TAX12_CO_K1               " +
                        "  where tco2_club =      @club");
                    // The calculation overload has already built i106 before the transaction
                    // opened, so a failure there leaves the stored rows untouched. Inside the
                    // transaction, all of the club's Colorado K1 rows are removed first, then its
                    // 106 rows. The inserts below then replace the stored set instead of adding to
                    // it.
                    club.DB.Param(cmd, "@club", club.ID);
                    cmd.ExecuteNonQuery();
                    // The same variable is reused for a new command, which needs its own @club
                    // parameter.
                    cmd = club.DB.Cmd(
                        "delete from " + club.DB.Prefix + "ICA_TAX12_CO_106              " +
                        "  where tco1_club =      @club");
                    club.DB.Param(cmd, "@club", club.ID);
                    cmd.ExecuteNonQuery();

                    //save master record
                    Insert106_CO(i106);
                    //save partner records
                    for (int i = 0; i < i106.getNumOfPartners(); i++)
                     {
                        // Partners are saved by index from 0 up to getNumOfPartners(), with one
                        // InsertK1_CO call each, after the master record has been inserted.
                        InsertK1_CO(i106.getPartner(i));
                    }
                    // The commit runs only after every delete and insert has completed. An
                    // exception before it leaves the using block without committing.
                    club.DB.CommitTran();
                }
        }

        /// <summary>
        /// Creates objects based on system data. Does not save to database.
        /// </summary>
        /// <param name="i106"></param>
        public void CalculateReportCO(
            string ClubName, string EIN,
            string Street, string City, string State, string Zip,
            string ColoradoID, DateTime FoundingDate,
            bool Final, bool Amended, bool Adjustments, 
            string Line3, string Line6, string ExColoradoGain,
            Hashtable ssnmembers,
            out C106CO i106)
        {
            // Builds i106 in memory only; nothing is written to the database here. The fresh C1065
            // and CSchedD objects are not read again in this method. Load must run before the
            // distribution totals, unit totals and Members are read below.
            C1065 C1065Data = new C1065();
            CSchedD CSchedDData = new CSchedD();
            Load(C1065Data, CSchedDData);
            // i106 is created only after Load returns, and every field below is filled on this new
            // object.
            i106 = new C106CO();

            // The caller's flags and Colorado id are copied without checks.
            i106.chb_final = Final;
            i106.chb_amended = Amended;
            i106.chb_adj = Adjustments;
            // The founding date is formatted with the current culture's short date pattern.
            i106.date_started = FoundingDate.ToShortDateString();
            i106.colorado_id = ColoradoID;

            // NumberStyles.Number with a null provider uses the current culture's signs, thousands
            // separators and decimal point. For example, "1,250.50" gives 1250.5 under a culture
            // that uses those separators. Null or unparsable text makes TryParse set the field to
            // 0, with no error.
            double.TryParse(Line3, System.Globalization.NumberStyles.Number, null, out i106.f1_3);
            double.TryParse(Line6, System.Globalization.NumberStyles.Number, null, out i106.f1_6);
            double.TryParse(ExColoradoGain, System.Globalization.NumberStyles.Number, null, out i106.ex_colorado_gain);
            //Line 2
            double line2cells = 0.0;
            // Each line variable starts at 0 and is overwritten by a distribution total below.
            double line2b = 0.0;		// Distributions - Interest
			double line2c = 0.0;		// Distributions - Dividends
			double line2d = 0.0;		// Distributions - Short Term Gains
			double line2e = 0.0;		// Distributions - Long Term Gains
			double line2f = 0.0;		// Distributions - 5+ year Capital Gains
            double line2i = 0.0;        //plowback
            //Line 5
            double line5cells = 0.0;
            double line5d = 0.0;		// Management Fees - Brokerage
            //VARS
            double totalend = 0.0;
            double totalstart = 0.0;
            double totalendplusPar = 0.0;
            double totalstartplusPar = 0.0;


            // Each income line takes the club's total for one distribution account type from
            // GetDistributionTotal.
            line2b = GetDistributionTotal( TAccount.DIST_INTEREST);
            // Ordinary and money-market dividends are combined into one dividend line.
            line2c = GetDistributionTotal(TAccount.DIST_DIVIDEND) +
                     GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            line2d = GetDistributionTotal( TAccount.DIST_US_STCG);
            line2e = GetDistributionTotal( TAccount.DIST_US_LTCG);
            line2f = GetDistributionTotal( TAccount.DIST_US_5YCG);
            line2i = GetDistributionTotal( TAccount.DIST_INCOME);
            line5d =-GetDistributionTotal( TAccount.DIST_EXPENSE);

            line2cells = line2b + line2c + line2d + line2i + line2e + line2f;
            line5cells = line2cells + i106.f1_3;
            
            
            i106.f1_2 = line2cells;
            i106.f1_4 = line5cells;
            //5a - expenses
            i106.f1_5 = line5d;
            //7/7a - total deductions
            i106.f1_7 = i106.f1_5 + i106.f1_6;
            //8/8a - COLORADO BUSINESS INCOME
            i106.f1_8 = i106.f1_4 - i106.f1_7;
            //9/9a - Applicable Colorado Additions (Subtractions)
            i106.f1_9 = 0.0;


            //Other Income - 12b-12c total WE USE FOR LOSSES
            i106.f3_12_b = line2d + line2e + line2f;
            // Continuing the example: f3_12_b = 350 (all capital gains), f3_12_c = 300 (interest
            // plus dividends), f3_12_f = 650, and f3_13 = 620 - 650 = -30. Colorado income can
            // therefore come out negative.
            i106.f3_12_c = line2b + line2c;
            //Other Income - 12f total
            i106.f3_12_f = i106.f3_12_b + i106.f3_12_c;
            //SUBTRACT DIVIDENDS AND CAPITAL GAINS FROM LINE 8/8a FOR COLORADO INCOME
            i106.f3_13 = i106.f1_8 - i106.f3_12_f;
            //Profit/Losses



            totalstart = totalStartUnits;
            // The club-wide unit totals are read from this report's fields.
            totalend = totalEndUnits;
                // An end total below 0.003, including any negative total, is treated as zero. The
                // end percentages below then fall to 0 instead of dividing by a tiny or negative
                // total. The start totals get no such clamp.
                if (totalend < .003)
                   totalend = 0;

                totalstartplusPar = totalStartUnitsPlusAnnounced;
                totalendplusPar = totalEndUnitsPlusAnnounced;
                if (totalendplusPar < .003)
                    totalendplusPar = 0;

            // These are reassigned for every member inside the loop.
            double startPercentage;
            double endPercentage;
            double startPercentageplusPar;
            double endPercentageplusPar;

            // Each key is cast to int and each value to DistMember, so Members must hold those
            // types.
            foreach (int mem_id in Members.Keys)
            {

                DistMember member = (DistMember)this.Members[mem_id];
                // Fills the SSN only when it is an empty string and the caller supplied one for
                // that id. This changes the DistMember stored in Members, so the value persists
                // beyond this call. ssnmembers is only consulted for members with an empty SSN.
                if (member.SSN == "" && ssnmembers.ContainsKey(mem_id))
                    member.SSN = (string)ssnmembers[mem_id];


                // Each percentage is 100 × member units / club total, or 0 when the total is zero.
                // For example, 25 start units out of 200 gives 12.5.
                startPercentage = totalstart != 0 ? 100 * member.StartUnits / totalstart : 0;
                endPercentage = totalend != 0 ? 100 * member.EndUnits / totalend : 0;
                startPercentageplusPar = totalstartplusPar != 0 ? 100 * member.StartUnitsPlusAnnounced / totalstartplusPar : 0;
                endPercentageplusPar = totalendplusPar != 0 ? 100 * member.EndUnitsPlusAnnounced / totalendplusPar : 0;

                // A member is included when any of the four percentages is at least 0.01 in
                // absolute value. A member who held units only at the start is therefore still
                // listed.
                if (Math.Abs(endPercentage) >= 0.01 || 
                    Math.Abs(endPercentageplusPar) >= 0.01 ||
                    Math.Abs(startPercentageplusPar) >= 0.01 ||
                    Math.Abs(startPercentage) >= 0.01)
                {

                    // The percentage stored for each partner is the end-plus-announced one, so a
                    // member listed only for a start share can carry 0 here. Name, street and city
                    // lines are joined with single spaces; an empty Street2 leaves a trailing
                    // space.
                    i106.addPartner(member.FirstName +" " + member.LastName, member.Street1 + " " + member.Street2, member.City + " " + member.State + " " + member.Zip, member.SSN, endPercentageplusPar, mem_id);
                }
            }

            // The club identity fields are set last; they do not depend on the calculation above.
            i106.club_name = ClubName;
            i106.club_address = Street;
            i106.club_city = City;
            i106.club_state = State;
            i106.club_zip = Zip;
            i106.club_ein = EIN;
        }

        /// <summary>
        /// Reads the stored Colorado K1 row for one member of the current club. Only the first row
        /// is used. When there is none, a new C106record_CO is returned with its fields unset.
        /// </summary>
        public C106record_CO get106record_CO(int MemberID)
        {
            IDbCommand cmd = club.DB.Cmd(
                "select *   " +
                "  from " + club.DB.Prefix + "ICA_TAX12_CO_K1   " +
                "  where tco2_club = @club and tco2_member = @member");

            // Both the club and the member id must match for a row to be returned.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", MemberID);

            C106record_CO MemberRecord = new C106record_CO();
            using (IDataReader rs = cmd.ExecuteReader())
            {
                if (rs.Read())
                {
                    // Texts are cast straight to string, so a NULL column makes the cast throw.
                    MemberRecord.name = (string)rs["tco2_name"];
                    MemberRecord.address1 = (string)rs["tco2_address1"];
                    MemberRecord.address2 = (string)rs["tco2_address2"];
                    MemberRecord.ssn = (string)rs["tco2_ssn"];
                    // The percent is stored as decimal, so it is unboxed as decimal before the
                    // conversion to double, as in getF3_MA.
                    MemberRecord.percent = (double)(decimal)rs["tco2_percent"];

                }
            }
            // The same object is returned whether or not a row was read.
            return MemberRecord;
        }

        #endregion Colorado Methods
	}
}
