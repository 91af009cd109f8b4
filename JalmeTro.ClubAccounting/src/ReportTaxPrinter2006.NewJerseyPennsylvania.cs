/*
 * Writes a club's New Jersey partnership tax data to its tables and rebuilds the saved
 * Pennsylvania return. Two private helpers each turn an in-memory form object into one
 * parameterized insert: one NJ K-1 row per member, and one NJ partnership-return row whose new
 * identity is read back. A query lists the club's members that already have NJ K-1 rows by
 * matching stored member IDs against the loaded member list. The public PA entry point first
 * computes the return and K-1 list through an overload, then in one transaction deletes the club's
 * PA rows and inserts the new return before its K-1s.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Xml;
using System.Xml.Xsl;
using JalmeTro.Data;
using JalmeTro.Testing;
using JalmeTro.Util;


namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2006 : Report
	{

        /// <summary>
        /// Inserts one New Jersey K-1 row for a single member of the current club. It does not
        /// check for an existing row, so calling it twice for the same member gives two rows,
        /// unless the table itself rejects the second one. The club column comes from club.ID, not
        /// from the K-1 object, so the row always belongs to the club this printer was built for.
        /// </summary>
        private void InsertK1_NJ( CK1_NJ k1 )
        {
            // The member ID is copied into a local first so that it can be bound as the @member
            // parameter next to @club.
            int memberID = k1.memId;

            IDbCommand cmd;

            // Column names and @ placeholders are paired only by position: the nth column gets the
            // nth value. Adding or removing a field therefore takes three matching edits: the
            // column list, the values list and a club.DB.Param call below. The table name is built
            // from club.DB.Prefix, while every value is bound as a parameter rather than joined
            // into the text.
            cmd = club.DB.Cmd(

                                                  "insert into " + club.DB.Prefix + "ICA_TAX06_NJ_K1 " +
                                                  "(    tnj2_club         , " +
                                                  "	tnj2_member       ," +
                                                  "    tnj2_name 		  , " +
                                                  "	tnj2_ssn 		  ," +
                                                  "    tnj2_address  	  ," +
                                                  "    tnj2_city 		  ," +
                                                  "    tnj2_state 		  ," +
                                                  "    tnj2_zip 		  ," +
                                                  "    tnj2_club_name 	  ," +
                                                  "    tnj2_club_ein 	  ," +
                                                  "    tnj2_club_address ," +
                                                  "    tnj2_club_city 	  ," +
                                                  "    tnj2_club_state   ," +
                                                  "    tnj2_club_zip 	  ," +
                                                  "    tnj2_res_status   ," +
                                                  "    tnj2_start_date   ," +
                                                  "    tnj2_d1_1 		  ," +
                                                  "    tnj2_d1_2 		  ," +
                                                  "    tnj2_d2_1 		  ," +
                                                  "    tnj2_d2_2 		  ," +
                                                  "    tnj2_d3_1 		  ," +
                                                  "    tnj2_d3_2 		  ," +
                                                  "    tnj2_line1 		  ," +
                                                  "    tnj2_line1b 	  ," +
                                                  "    tnj2_line4 		  ," +
                                                  "    tnj2_line4b 	  ," +
                                                  "    tnj2_c1 		  ," +
                                                  "    tnj2_c2 		  ," +
                                                  "    tnj2_c3 		  )" +
                                                  "  values (" +
                                                  "   @club         , " +
                                                  "	@member       ," +
                                                  "    @name 		  , " +
                                                  "	@ssn 		  ," +
                                                  "    @address  	  ," +
                                                  "    @city 		  ," +
                                                  "    @state 		  ," +
                                                  "    @zip 		  ," +
                                                  "    @club_name 	  ," +
                                                  "    @club_ein 	  ," +
                                                  "    @club_address ," +
                                                  "    @club_city 	  ," +
                                                  "    @club_state   ," +
                                                  "    @club_zip 	  ," +
                                                  "    @res_status   ," +
                                                  "    @start_date   ," +
                                                  "    @d1_1 		  ," +
                                                  "    @d1_2 		  ," +
                                                  "    @d2_1 		  ," +
                                                  "    @d2_2 		  ," +
                                                  "    @d3_1 		  ," +
                                                  "    @d3_2 		  ," +
                                                  "    @line1 		  ," +
                                                  "    @line1b 	  ," +
                                                  "    @line4 		  ," +
                                                  "    @line4b 	  ," +
                                                  "    @c1 		  ," +
                                                  "    @c2 		  ," +
                                                  "    @c3 		  ) "
                                                  );
            // Binds the owning club from the printer's club, so the row is tied to club.ID
            // whatever the K-1 object holds.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", memberID);
            // Text fields, including the SSN, the address parts, the residency status and the d
            // and line amounts, are all bound with the same new StringFormat(100).
            club.DB.Param(cmd, "@name", new StringFormat(100), k1.name );
            club.DB.Param(cmd, "@ssn", new StringFormat(100), k1.ssn );
            club.DB.Param(cmd, "@address", new StringFormat(100), k1.address );
            club.DB.Param(cmd, "@city", new StringFormat(100), k1.city );
            club.DB.Param(cmd, "@state", new StringFormat(100), k1.state );
            club.DB.Param(cmd, "@zip", new StringFormat(100), k1.zip );
            club.DB.Param(cmd, "@club_name", new StringFormat(100), k1.club_name );
            club.DB.Param(cmd, "@club_ein", new StringFormat(100), k1.club_ein );
            club.DB.Param(cmd, "@club_address", new StringFormat(100), k1.club_address );
            club.DB.Param(cmd, "@club_city", new StringFormat(100), k1.club_city );
            club.DB.Param(cmd, "@club_state", new StringFormat(100), k1.club_state );
            club.DB.Param(cmd, "@club_zip", new StringFormat(100), k1.club_zip );
            club.DB.Param(cmd, "@res_status", new StringFormat(100), k1.res_status );
            // The start date is bound without a format argument, unlike the text fields around it.
            // The form object's own value is passed straight to Param.
            club.DB.Param(cmd, "@start_date", k1.start_date );
            club.DB.Param(cmd, "@d1_1", new StringFormat(100), k1.d1_1 );
            club.DB.Param(cmd, "@d1_2", new StringFormat(100), k1.d1_2 );
            club.DB.Param(cmd, "@d2_1", new StringFormat(100), k1.d2_1 );
            club.DB.Param(cmd, "@d2_2", new StringFormat(100), k1.d2_2 );
            club.DB.Param(cmd, "@d3_1", new StringFormat(100), k1.d3_1 );
            club.DB.Param(cmd, "@d3_2", new StringFormat(100), k1.d3_2 );
            club.DB.Param(cmd, "@line1", new StringFormat(100), k1.line1 );
            club.DB.Param(cmd, "@line1b", new StringFormat(100), k1.line1b );
            club.DB.Param(cmd, "@line4", new StringFormat(100), k1.line4 );       
            club.DB.Param(cmd, "@line4b", new StringFormat(100), k1.line4b );
            // The three c fields are bound without a format argument, the same way as the date.
            // Their type comes from the K-1 object's fields.
            club.DB.Param(cmd, "@c1", k1.c1 );
            club.DB.Param(cmd, "@c2", k1.c2 );
            club.DB.Param(cmd, "@c3", k1.c3 );
            
            // Runs the insert; the affected-row count it returns is not read. A failure surfaces
            // as an exception to the caller, and no transaction is opened in this method.
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts the club's single New Jersey partnership-return row and returns the identity the
        /// database reports for it. It returns 0 when the identity query yields no row. As with the
        /// K-1 insert, it does not delete or check for an earlier row first.
        /// </summary>
        private int Insert1065_NJ( C1065NJ i1065 )
        {
            // Starts at 0, so a caller gets 0 whenever the identity read below finds no row.
            int id = 0;

            IDbCommand cmd;

            // The values list is laid out several placeholders per line, while the column list has
            // one name per line. Both lists must still follow the same order for every column,
            // from the club column through to the refund column, or values land in the wrong
            // columns.
            cmd = club.DB.Cmd(

                                                "insert into " + club.DB.Prefix + "ICA_TAX06_NJ_1065 " +
                                                "(       tnj1_club  			    " +
                                                "   ,       tnj1_online 			" +
                                                "   ,       tnj1_club_ein 			" +
                                                "   ,       tnj1_club_factor 		" +
                                                "   ,       tnj1_club_activity 		" +
                                                "   ,       tnj1_club_start_date 	" +
                                                "   ,       tnj1_club_name 			" +
                                                "   ,       tnj1_club_address 		" +
                                                "   ,       tnj1_club_city 			" +
                                                "   ,       tnj1_club_state 	   	" +
                                                "   ,       tnj1_club_zip 			" +
                                                "   ,       tnj1_num_res 			" +
                                                "   ,       tnj1_num_with 			" +
                                                "   ,       tnj1_num_without 		" +
                                                "   ,       tnj1_line5 				" +
                                                "   ,       tnj1_line6 				" +
                                                "   ,       tnj1_line8 				" +
                                                "   ,       tnj1_line10 				" +
                                                "   ,       tnj1_line11 				" +
                                                "   ,       tnj1_line12 				" +
                                                "   ,       tnj1_line13b 			" +
                                                "   ,       tnj1_line13c 			" +
                                                "   ,       tnj1_line14 			    " +
                                                "   ,       tnj1_interest_us 		" +
                                                "   ,       tnj1_interest_nj 		" +
                                                "   ,       tnj1_line15g 			" +
                                                "   ,       tnj1_line15h 			" +
                                                "   ,       tnj1_line16 			    " +
                                                "   ,       tnj1_line16b 			" +
                                                "   ,       tnj1_line19 			    " +
                                                "   ,       tnj1_line19b 			" +
                                                "   ,       tnj1_line21 			    " +
                                                "   ,       tnj1_line21b 			" +
                                                "   ,       tnj1_c1 						" +
                                                "   ,       tnj1_c2 						" +
                                                "   ,       tnj1_c3 						" +
                                                "   ,       tnj1_c4 						" +
                                                "   ,       tnj1_c5 						" +
                                                "   ,       tnj1_c6 						" +
                                                "   ,       tnj1_c7 						" +
                                                "   ,       tnj1_c8 						" +
                                                "   ,       tnj1_c9 						" +
                                                "   ,       tnj1_c10 	   		        " +
                                                "   ,       tnj1_p100_num_res 		" +
                                                "   ,       tnj1_p100_num_with 		" +
                                                "   ,       tnj1_p100_num_without 	" +
                                                "   ,       tnj1_p100_money_res 	" +
                                                "   ,       tnj1_p100_money_with 	" +
                                                "   ,       tnj1_p100_money_without 	" +
                                                "   ,       tnj1_p100_corporate_factor" +
                                                "   ,       tnj1_p100_total_fee 	  	" +
                                                "   ,       tnj1_p100_club_name 		" +
                                                "   ,       tnj1_p100_club_address 	" +
                                                "   ,       tnj1_p100_club_address2 	" +
                                                "   ,       tnj1_p100_line1 				" +
                                                "   ,       tnj1_p100_line2 				" +
                                                "   ,       tnj1_p100_line3 			" +
                                                "   ,       tnj1_p100_line4 			" +
                                                "   ,       tnj1_p100_line5 			" +
                                                "   ,       tnj1_p100_line6 			" +
                                                "   ,       tnj1_p100_line7 			" +
                                                "   ,       tnj1_p100_line8 			" +
                                                "   ,       tnj1_p100_line9 			" +
                                                "   ,       tnj1_p100_vendor_id		" +
                                                "   ,       tnj1_p100_scanband_line 	" +
                                                "   ,       tnj1_p100_ein 			" +
                                                "   ,       tnj1_p100_amended 		" +
                                                "   ,       tnj1_p100_refund 		)" +
                                                "values " +
                                                "      (      @club                ," +
                                                "   @online 			    ," +
                                                "   @club_ein 			" +
                                                "   ,@club_factor 		,@club_activity 		,@club_start_date 	" +
                                                "   ,@club_name 			,@club_address 		,@club_city 			" +
                                                "   ,@club_state 	   	,@club_zip 			,@num_res 			" +
                                                "   ,@num_with 			,@num_without 		,@line5 				" +
                                                "   ,@line6 				,@line8 				,@line10 			" +
                                                "   ,@line11 				,@line12 				,@line13b 			" +
                                                "   ,@line13c 			,@line14 			    ,@interest_us 		" +
                                                "   ,@interest_nj 		,@line15g 			,@line15h 			" +
                                                "   ,@line16 			    ,@line16b 			,@line19 			" +
                                                "   ,@line19b 			,@line21 			    ,@line21b 			" +
                                                "   ,@c1 					,@c2 					,@c3 					" +
                                                "   ,@c4 					,@c5 					,@c6 					" +
                                                "   ,@c7 					,@c8 					,@c9 					" +
                                                "   ,@c10 	   		    ,@p100_num_res 		,@p100_num_with 		" +
                                                "   ,@p100_num_without 	,@p100_money_res 	,@p100_money_with 	" +
                                                "   ,@p100_money_without 	,@p100_corporate_factor" +
                                                "   ,@p100_total_fee 	  	,@p100_club_name 		,@p100_club_address 	" +
                                                "   ,@p100_club_address2 	,@p100_line1 			    ,@p100_line2 			" +
                                                "   ,@p100_line3        	,@p100_line4 			    ,@p100_line5 			" +
                                                "   ,@p100_line6        	,@p100_line7 			    ,@p100_line8 			" +
                                                "   ,@p100_line9        	,@p100_vendor_id		    ,@p100_scanband_line 	" +
                                                "   ,@p100_ein 			,@p100_amended 		    ,@p100_refund 		)");
            // The club and online columns are bound from the printer's club and from the form
            // object, with no format argument.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@online", i1065.online);
            // The club identity fields and the line amounts are bound as text with
            // StringFormat(100), the same as in the K-1 insert.
            club.DB.Param( cmd, "@club_ein", new StringFormat(100), i1065.club_ein);
            club.DB.Param( cmd, "@club_factor", new StringFormat(100), i1065.club_factor);
            club.DB.Param( cmd, "@club_activity", new StringFormat(100), i1065.club_activity);
            club.DB.Param( cmd, "@club_start_date", new StringFormat(100), i1065.club_start_date);
            club.DB.Param( cmd, "@club_name", new StringFormat(100), i1065.club_name);
            club.DB.Param( cmd, "@club_address", new StringFormat(100), i1065.club_address);
            club.DB.Param( cmd, "@club_city", new StringFormat(100), i1065.club_city);
            club.DB.Param( cmd, "@club_state", new StringFormat(100), i1065.club_state);
            club.DB.Param( cmd, "@club_zip", new StringFormat(100), i1065.club_zip);
            // The three member counts are bound without a format, so they keep the type of the
            // form object's fields.
            club.DB.Param( cmd, "@num_res", i1065.num_res);
            club.DB.Param( cmd, "@num_with", i1065.num_with);
            club.DB.Param( cmd, "@num_without", i1065.num_without);
            club.DB.Param( cmd, "@line5", new StringFormat(100), i1065.line5);
            club.DB.Param( cmd, "@line6", new StringFormat(100), i1065.line6);
            club.DB.Param( cmd, "@line8", new StringFormat(100), i1065.line8);
            club.DB.Param( cmd, "@line10", new StringFormat(100), i1065.line10);
            club.DB.Param( cmd, "@line11", new StringFormat(100), i1065.line11);
            club.DB.Param( cmd, "@line12", new StringFormat(100), i1065.line12);
            club.DB.Param( cmd, "@line13b", new StringFormat(100), i1065.line13b);
            club.DB.Param( cmd, "@line13c", new StringFormat(100), i1065.line13c);

            club.DB.Param( cmd, "@line14", new StringFormat(100), i1065.line14);
            club.DB.Param( cmd, "@interest_us", new StringFormat(100), i1065.interest_us);
            club.DB.Param( cmd, "@interest_nj", new StringFormat(100), i1065.interest_nj);
            club.DB.Param( cmd, "@line15g", new StringFormat(100), i1065.line15g);

            club.DB.Param( cmd, "@line15h", new StringFormat(100), i1065.line15h);
            club.DB.Param( cmd, "@line16", new StringFormat(100), i1065.line16);
            club.DB.Param( cmd, "@line16b", new StringFormat(100), i1065.line16b);
            club.DB.Param( cmd, "@line19", new StringFormat(100), i1065.line19);

            club.DB.Param( cmd, "@line19b", new StringFormat(100), i1065.line19b);
            club.DB.Param( cmd, "@line21", new StringFormat(100), i1065.line21);
            club.DB.Param( cmd, "@line21b", new StringFormat(100), i1065.line21b);

            // The ten c flags are bound without a format. Their order here must match @c1 to @c10
            // in the values list.
            club.DB.Param( cmd, "@c1",  i1065.c1);
            club.DB.Param( cmd, "@c2", i1065.c2);
            club.DB.Param(cmd, "@c3", i1065.c3);
            club.DB.Param(cmd, "@c4", i1065.c4);
            club.DB.Param(cmd, "@c5", i1065.c5);
            club.DB.Param(cmd, "@c6", i1065.c6);
            club.DB.Param(cmd, "@c7", i1065.c7);
            club.DB.Param(cmd, "@c8", i1065.c8);
            club.DB.Param(cmd, "@c9", i1065.c9);
            club.DB.Param(cmd, "@c10", i1065.c10);
            // The p100 member counts and the corporate factor below are bound without a format,
            // like the counts on the main return.
            club.DB.Param( cmd, "@p100_num_res", i1065.p100_num_res);
            club.DB.Param( cmd, "@p100_num_with", i1065.p100_num_with);
            club.DB.Param( cmd, "@p100_num_without", i1065.p100_num_without);
            // The p100 money amounts, the total fee and the nine p100 lines are each cast to
            // decimal and bound with DecimalFormat(19, 6). The explicit cast makes the
            // DecimalFormat overload receive a decimal, whatever numeric type the field has.
            club.DB.Param( cmd, "@p100_money_res", new DecimalFormat(19, 6), (decimal)i1065.p100_money_res);
            club.DB.Param( cmd, "@p100_money_with", new DecimalFormat(19, 6), (decimal)i1065.p100_money_with);
            club.DB.Param( cmd, "@p100_money_without", new DecimalFormat(19, 6), (decimal)i1065.p100_money_without);
            club.DB.Param( cmd, "@p100_corporate_factor", i1065.p100_corporate_factor);
            club.DB.Param( cmd, "@p100_total_fee", new DecimalFormat(19, 6), (decimal)i1065.p100_total_fee);
            club.DB.Param( cmd, "@p100_club_name", new StringFormat(100), i1065.p100_club_name);
            club.DB.Param(cmd, "@p100_club_address", new StringFormat(100), i1065.p100_club_address);
            club.DB.Param(cmd, "@p100_club_address2", new StringFormat(100), i1065.p100_club_address2);
            club.DB.Param(cmd, "@p100_line1", new DecimalFormat(19, 6), (decimal)i1065.p100_line1);
            club.DB.Param(cmd, "@p100_line2", new DecimalFormat(19, 6), (decimal)i1065.p100_line2);
            club.DB.Param(cmd, "@p100_line3", new DecimalFormat(19, 6), (decimal)i1065.p100_line3);
            club.DB.Param(cmd, "@p100_line4", new DecimalFormat(19, 6), (decimal)i1065.p100_line4);
            club.DB.Param(cmd, "@p100_line5", new DecimalFormat(19, 6), (decimal)i1065.p100_line5);
            club.DB.Param(cmd, "@p100_line6", new DecimalFormat(19, 6), (decimal)i1065.p100_line6);
            club.DB.Param(cmd, "@p100_line7", new DecimalFormat(19, 6), (decimal)i1065.p100_line7);
            club.DB.Param(cmd, "@p100_line8", new DecimalFormat(19, 6), (decimal)i1065.p100_line8);
            club.DB.Param(cmd, "@p100_line9", new DecimalFormat(19, 6), (decimal)i1065.p100_line9);
            // The vendor ID, scan-band line and p100 EIN are bound as text, the same as the other
            // string fields.
            club.DB.Param(cmd, "@p100_vendor_id", new StringFormat(100), i1065.p100_vendor_id);
            club.DB.Param(cmd, "@p100_scanband_line", new StringFormat(100), i1065.p100_scanband_line);
            club.DB.Param(cmd, "@p100_ein", new StringFormat(100), i1065.p100_ein);
            // The amended and refund values are bound without a format, from the form object's
            // fields.
            club.DB.Param(cmd, "@p100_amended", i1065.p100_amended);
            club.DB.Param(cmd, "@p100_refund", i1065.p100_refund);

            // The insert has to run before the identity query below, because that query reports
            // the identity value produced by the latest insert.
            cmd.ExecuteNonQuery();

            // @@IDENTITY is SQL Server's last identity value for the session. It is fetched with a
            // second command right after the insert so that it refers to the row just written.
            using ( IDataReader rd = club.DB.Cmd( "select @@IDENTITY" ).ExecuteReader() )
            {
                // Only the first row is read. If the reader returns no row, id stays 0.
                if ( rd.Read() )
                {
                    // @@IDENTITY comes back as a numeric type rather than an int. For that reason
                    // the value is converted through its string form instead of being unboxed with
                    // an (int) cast.
                    id = int.Parse(rd[0].ToString());
                }
            }
            // Returns the new row's identity, or 0 when none was read.
            return id;
        }


        /// <summary>
        /// Returns the Member objects of this club that already have a New Jersey K-1 row. The list
        /// follows the order the K-1 rows come back in. A stored member ID that matches no loaded
        /// member is skipped. Two K-1 rows for the same member add that member twice.
        /// </summary>
        public ArrayList MembersWithK1s_NJ()
        {

            // Only the member column is selected, filtered to the current club. No ORDER BY is
            // given, so the order of the result is whatever the database returns.
            IDbCommand cmd = club.DB.Cmd(
                "select tnj2_member " +
                "from " + club.DB.Prefix + "ICA_TAX06_NJ_K1 " +
                "where tnj2_club =      @club");
            
            club.DB.Param(cmd, "@club", club.ID);
            
            // All members are loaded once, before the reader is opened, so that each K-1 row can
            // be matched in memory. This means the method issues one query for the members and one
            // for the K-1 rows, not one query per member.
            ArrayList all = club.loadAllMembers();
            ArrayList list = new ArrayList();

            using (IDataReader rd = cmd.ExecuteReader())
            {
                while (rd.Read())
                {
                    // The (int) unbox needs the column value to be a boxed Int32. A DBNull value
                    // or another numeric type would throw InvalidCastException here.
                    int memberID = (int)rd["tnj2_member"];

                    // A linear search of the loaded members for each K-1 row. For example, 40 rows
                    // against 200 members can take up to 8,000 comparisons; this is acceptable
                    // because both lists are per club.
                    foreach (Member member in all)
                        if (member.ID == memberID)
                        {
                            // The Member object from loadAllMembers is added itself, so callers
                            // get the same instances that method returned.
                            list.Add(member);
                            // Stops at the first member with this ID. A repeated member ID in the
                            // loaded list can therefore produce only one entry per K-1 row.
                            break;
                        }
                }
            }
            // Returns an empty list when the club has no NJ K-1 rows, never null.
            return list;
        }




        /// <summary>
        /// Computes the club's Pennsylvania partnership return and member K-1s from the given club
        /// details, income amounts and checkbox flags, then replaces the saved PA rows for the club
        /// with the results. The ssnmembers and residents tables are passed through unchanged to
        /// the calculating overload, which decides how they are used.
        /// </summary>
        public void CalculateReportPA( string ClubName,
                                   string EIN,
                                   string Street,
                                   string City,
                                   string State,
                                   string Zip,
                                   DateTime ClubStartDate,
                                   int PartnershipType,
                                   string AccountNum,
                                   bool Amended,
                                   bool Final,
                                   bool Initial,
                                   bool AddressChange,
                                   string InterestUS,
                                   string InterestPA,
                                   string DividendUS,
                                   string DividendPA,
                                   string Gain,
                                   bool C2,
                                   bool C3,
                                   bool C4,
                                   bool C5,
                                   bool C6,
                                   bool C7,
                                   bool C8,
                                   bool C9,
                                   bool C10,
                                   bool C11,
                                   Hashtable ssnmembers,           // members with ssns
                                   Hashtable residents )
        {
            // Full Results

            C1065PA i1065 = new C1065PA();
            ArrayList k1list = new ArrayList();      


            // The full parameter list is handed on, with the two out arguments added, to the
            // overload that works out the return and the K-1s; the fresh objects made above are
            // replaced by what it returns.
            CalculateReportPA( ClubName,
                               EIN,
                               Street,            
                               City,              
                               State,             
                               Zip,               
                               ClubStartDate,       
                               PartnershipType,      
                               AccountNum,
                               Amended,
                               Final,
                               Initial,
                               AddressChange,
                               InterestUS,
                               InterestPA,
                               DividendUS,
                               DividendPA,
                               Gain,
                               C2,
                               C3,
                               C4,
                               C5,
                               C6,
                               C7,
                               C8,
                               C9,
                               C10,
                               C11,
                               ssnmembers,                              // members with ssns
                               residents,
                               out i1065,
                               out k1list );






            // The deletes and the inserts share one transaction, so the old rows and the new rows
            // are replaced as a unit. If any statement throws, CommitTran is never reached, and
            // the object from BeginTran is disposed as the using block exits.
            using (IDisposable tr = club.DB.BeginTran())
            {
                IDbCommand cmd;     

                // Retore this report to a fresh new version...
                cmd = club.DB.Cmd(
                "delete from " + club.DB.Prefix + "ICA_TAX06_PA_K1 " + 
                "             where tpa2_club =      @club");          
                // The delete is limited to the current club, so other clubs' PA K-1 rows are left
                // alone.
                club.DB.Param(cmd, "@club", club.ID);
                // The club's K-1 rows are deleted before its return row, and the inserts below add
                // them back in the opposite order: return first, then K-1s.
                cmd.ExecuteNonQuery();

                // Clears the club's existing PA return row, so that after this run the new return
                // is written in place of the earlier one rather than beside it.
                cmd = club.DB.Cmd(
                "delete from " + club.DB.Prefix + "ICA_TAX06_PA_1065 " + 
                "             where tpa1_club =      @club");          
                club.DB.Param(cmd, "@club", club.ID);

                // Both deletes run before any insert, so rows from an earlier run cannot remain
                // next to the new ones inside this transaction.
                cmd.ExecuteNonQuery();

                // The return row is written before any K-1 row, keeping the order opposite to the
                // deletes. Unlike the NJ return insert, no identity value is taken here.
                Insert1065_PA( i1065);

                // One K-1 row is written for each entry the calculation produced. If the list is
                // empty, only the return row is saved.
                foreach (CK1_PA k1 in k1list)
                {
                    InsertK1_PA( k1 );
                }

                // Commits only after every delete and insert has succeeded. Reaching this line is
                // the only way the new PA data becomes permanent.
                club.DB.CommitTran();
            }
        }
	}
}
