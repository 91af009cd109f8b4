/*
 * Stores and reads the 2007 New Jersey and Pennsylvania partnership returns for the current club,
 * with club.DB and club.ID as the state every method shares. Insert1065_NJ writes one filled New
 * Jersey return as a single row and hands back the identity value the database assigned.
 * MembersWithK1s_NJ turns the stored New Jersey member schedule rows back into loaded Member
 * objects. CalculateReportPA gets the Pennsylvania return and its member schedules from an
 * overload with out parameters, then replaces the club's stored Pennsylvania rows with them inside
 * one transaction. Every statement builds its table name from club.DB.Prefix and binds the club ID
 * as @club.
 */
using System;
using System.Collections;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	public partial class ReportTaxPrinter2007 : JalmeTro.ClubAccounting.Report {


	        /// <summary>
	        /// Inserts one row for the given return into the prefixed ICA_TAX07_NJ_1065 table and
	        /// returns the identity value read back afterwards, or 0 when that query yields no row.
	        /// Columns and values are matched purely by position, so a new field needs a column
	        /// name, a placeholder at the same position in the values list, and a Param call that
	        /// binds that placeholder.
	        /// </summary>
	        private int Insert1065_NJ(C1065NJ i1065) {
			int results = 0;
			// The tabs and spaces inside each fragment are only whitespace to the SQL parser. Each
			// fragment starts with its comma, so the joined text forms one comma-separated list.
			// Dropping or reordering a fragment on one side shifts every later column onto the
			// wrong value.
			System.Data.IDbCommand cmd = club.DB.Cmd(
						"insert into " + club.DB.Prefix + "ICA_TAX07_NJ_1065 ( " +
							"      tnj1_club  \t\t\t    " +
							",      tnj1_online \t\t\t    " +
							",      tnj1_club_ein \t\t\t" +
							",      tnj1_club_factor \t\t" +
							",      tnj1_club_activity \t\t" +
							",      tnj1_club_start_date \t" +
							",      tnj1_club_name \t\t\t" +
							",      tnj1_club_address \t\t" +
							",      tnj1_club_city \t\t\t" +
							",      tnj1_club_state \t   \t    " +
							",      tnj1_club_zip \t\t\t" +
							",      tnj1_num_res \t\t\t" +
							",      tnj1_num_with \t\t\t" +
							",      tnj1_num_without \t\t" +
							",      tnj1_line5 \t\t\t\t" +
							",      tnj1_line6 \t\t\t\t" +
							",      tnj1_line8 \t\t\t\t" +
							",      tnj1_line10 \t\t\t\t" +
							",      tnj1_line11 \t\t\t\t" +
							",      tnj1_line12 \t\t\t\t" +
							",      tnj1_line13b \t\t\t" +
							",      tnj1_line13c \t\t\t" +
							",      tnj1_line14 \t\t\t    " +
							",      tnj1_interest_us \t\t" +
							",      tnj1_interest_nj \t\t" +
							",      tnj1_line15g \t\t\t" +
							",      tnj1_line15h \t\t\t" +
							",      tnj1_line16 \t\t\t    " +
							",      tnj1_line16b \t\t\t" +
							",      tnj1_line19 \t\t\t    " +
							",      tnj1_line19b \t\t\t" +
							",      tnj1_line21 \t\t\t    " +
							",      tnj1_line21b \t\t\t\t" +
							",      tnj1_c1 \t\t\t\t\t" +
							",      tnj1_c2 \t\t\t\t\t" +
							",      tnj1_c3 \t\t\t\t\t" +
							",      tnj1_c4 \t\t\t\t\t" +
							",      tnj1_c5 \t\t\t\t\t" +
							",      tnj1_c6 \t\t\t\t\t" +
							",      tnj1_c7 \t\t\t\t\t" +
							",      tnj1_c8 \t\t\t\t\t" +
							",      tnj1_c9 \t\t\t\t\t" +
							",      tnj1_c10 \t   \t\t        " +
							",      tnj1_schL_line5a \t   \t\t        " +
							",      tnj1_schL_line6a \t   \t\t        " +
							",      tnj1_schL_line8a \t   \t\t        " +
							",      tnj1_schL_line8b \t   \t\t        " +
							",      tnj1_schL_line8c \t   \t\t        " +
							",      tnj1_schL_line8d \t   \t\t        " +
							",      tnj1_schL_line8f \t   \t\t        " +
							",      tnj1_schL_line10a \t   \t\t        " +
							",      tnj1_schL_line10f \t   \t\t        " +
							",      tnj1_schL_line11a \t   \t\t        " +
							",      tnj1_schL_line11f \t   \t\t        " +
							",      tnj1_schL_line12d \t   \t\t        " +
							",      tnj1_schL_c1\t \t   \t\t        " +
							",      tnj1_schL_c2\t \t   \t\t        " +
							",      tnj1_schL_c3\t \t   \t\t        " +
							",      tnj1_schL_c1_date_1 \t   \t\t        " +
							",      tnj1_schL_c1_date_2 \t   \t\t        " +
							",      tnj1_schL_c1_date_3 \t   \t\t        " +
							",      tnj1_schL_c2_date_1 \t   \t\t        " +
							",      tnj1_schL_c2_date_2 \t   \t\t        " +
							",      tnj1_schL_c2_date_3 \t   \t\t        " +
							",      tnj1_p100_num_res \t\t\t" +
							",      tnj1_p100_num_with \t\t\t" +
							",      tnj1_p100_num_without \t    " +
							",      tnj1_p100_money_res \t\t    " +
							",      tnj1_p100_money_with \t    " +
							",      tnj1_p100_money_without \t    " +
							",      tnj1_p100_corporate_factor " +
							",      tnj1_p100_total_fee \t  \t    " +
							",      tnj1_p100_club_name \t\t    " +
							",      tnj1_p100_club_address \t    " +
							",      tnj1_p100_club_city \t        " +
							",      tnj1_p100_club_state \t    " +
							",      tnj1_p100_club_zip \t        " +
							",      tnj1_p100_line1 \t\t\t\t" +
							",      tnj1_p100_line2 \t\t\t\t" +
							",      tnj1_p100_line3 \t\t\t\t" +
							",      tnj1_p100_line4 \t\t\t\t" +
							",      tnj1_p100_line5 \t\t\t\t" +
							",      tnj1_p100_line6 \t\t\t\t" +
							",      tnj1_p100_line7 \t\t\t\t" +
							",      tnj1_p100_line8 \t\t\t\t" +
							",      tnj1_p100_line9 \t\t\t\t" +
							",      tnj1_p100_vendor_id\t\t    " +
							",      tnj1_p100_scanband_line \t    " +
							",      tnj1_p100_ein \t\t\t    " +
							",      tnj1_p100_amended \t\t    " +
							",      tnj1_p100_refund \t\t    " +
							") values ( " +
							"      @club                " +
							",      @online \t\t\t    " +
							",      @club_ein \t\t\t" +
							",      @club_factor \t\t" +
							",      @club_activity \t\t" +
							",      @club_start_date \t" +
							",      @club_name \t\t\t" +
							",      @club_address \t\t" +
							",      @club_city \t\t\t" +
							",      @club_state \t   \t    " +
							",      @club_zip \t\t\t" +
							",      @num_res \t\t\t" +
							",      @num_with \t\t\t" +
							",      @num_without \t\t" +
							",      @line5 \t\t\t\t" +
							",      @line6 \t\t\t\t" +
							",      @line8 \t\t\t\t" +
							",      @line10 \t\t\t\t" +
							",      @line11 \t\t\t\t" +
							",      @line12 \t\t\t\t" +
							",      @line13b \t\t\t" +
							",      @line13c \t\t\t" +
							",      @line14 \t\t\t    " +
							",      @interest_us \t\t" +
							",      @interest_nj \t\t" +
							",      @line15g \t\t\t" +
							",      @line15h \t\t\t" +
							",      @line16 \t\t\t    " +
							",      @line16b \t\t\t" +
							",      @line19 \t\t\t    " +
							",      @line19b \t\t\t" +
							", 	   @line21 \t\t\t    " +
							", 	   @line21b \t\t\t" +
							", 	   @c1 \t\t\t\t\t" +
							", 	   @c2 \t\t\t\t\t" +
							",      @c3 \t\t\t\t\t" +
							",      @c4 \t\t\t\t\t" +
							",      @c5 \t\t\t\t\t" +
							",      @c6 \t\t\t\t\t" +
							",      @c7 \t\t\t\t\t" +
							",      @c8 \t\t\t\t\t" +
							",      @c9 \t\t\t\t\t" +
							",      @c10 \t   \t\t    " +
							",      @schL_line5a \t   \t\t        " +
							",      @schL_line6a \t   \t\t        " +
							",      @schL_line8a \t   \t\t        " +
							",      @schL_line8b \t   \t\t        " +
							",      @schL_line8c \t   \t\t        " +
							",      @schL_line8d \t   \t\t        " +
							",      @schL_line8f \t   \t\t        " +
							",      @schL_line10a \t   \t\t        " +
							",      @schL_line10f \t   \t\t        " +
							",      @schL_line11a \t   \t\t        " +
							",      @schL_line11f \t   \t\t        " +
							",      @schL_line12d \t   \t\t        " +
							",      @schL_c1\t \t   \t\t        " +
							",      @schL_c2\t \t   \t\t        " +
							",      @schL_c3\t \t   \t\t        " +
							",      @schL_c1_date_1 \t   \t\t        " +
							",      @schL_c1_date_2 \t   \t\t        " +
							",      @schL_c1_date_3 \t   \t\t        " +
							",      @schL_c2_date_1 \t   \t\t        " +
							",      @schL_c2_date_2 \t   \t\t        " +
							",      @schL_c2_date_3 \t   \t\t        " +
							",      @p100_num_res \t\t" +
							",      @p100_num_with \t\t" +
							",      @p100_num_without \t" +
							",      @p100_money_res \t\t" +
							",      @p100_money_with \t" +
							",      @p100_money_without \t" +
							",      @p100_corporate_factor" +
							",      @p100_total_fee \t  \t" +
							",      @p100_club_name \t\t" +
							",      @p100_club_address \t" +
							",      @p100_club_city \t" +
							",      @p100_club_state \t" +
							",      @p100_club_zip \t" +
							",      @p100_line1 \t\t\t" +
							",      @p100_line2 \t\t\t" +
							",      @p100_line3 \t\t\t" +
							",      @p100_line4 \t\t\t" +
							",      @p100_line5 \t\t\t" +
							",      @p100_line6 \t\t\t" +
							",      @p100_line7 \t\t\t" +
							",      @p100_line8 \t\t\t" +
							",      @p100_line9 \t\t\t" +
							",      @p100_vendor_id\t\t" +
							",      @p100_scanband_line \t" +
							",      @p100_ein \t\t\t" +
							",      @p100_amended \t\t" +
							",      @p100_refund \t\t" +
							")");
		// The club column is bound from club.ID rather than from the return object, so the row is
		// filed under the current club whatever the object holds.
		club.DB.Param(cmd, "@club",			club.ID);
		club.DB.Param(cmd, "@online",				i1065.online);
		// Identity and address text is bound with StringFormat(100). The line amounts further down
		// use StringFormat(50), so those amounts are stored as text rather than as numbers.
		club.DB.Param(cmd, "@club_ein",				new StringFormat(100),	i1065.club_ein);
		club.DB.Param(cmd, "@club_factor",			new StringFormat(100),	i1065.club_factor);
		club.DB.Param(cmd, "@club_activity",		new StringFormat(100),	i1065.club_activity);
		club.DB.Param(cmd, "@club_start_date",		new StringFormat(100),	i1065.club_start_date);
		club.DB.Param(cmd, "@club_name",			new StringFormat(100),	i1065.club_name);
		club.DB.Param(cmd, "@club_address",			new StringFormat(100),	i1065.club_address);
		club.DB.Param(cmd, "@club_city",			new StringFormat(100),	i1065.club_city);
		club.DB.Param(cmd, "@club_state",			new StringFormat(100),	i1065.club_state);
		club.DB.Param(cmd, "@club_zip",				new StringFormat(100),	i1065.club_zip);
		// Member counts, and the c1 to c10 values below, are bound without a format argument, so
		// the Param overload that takes no format handles them.
		club.DB.Param(cmd, "@num_res",				i1065.num_res);
		club.DB.Param(cmd, "@num_with",				i1065.num_with);
		club.DB.Param(cmd, "@num_without",			i1065.num_without);
		club.DB.Param(cmd, "@line5",				new StringFormat(50),	i1065.line5);
		club.DB.Param(cmd, "@line6",				new StringFormat(50),	i1065.line6);
		club.DB.Param(cmd, "@line8",				new StringFormat(50),	i1065.line8);
		club.DB.Param(cmd, "@line10",				new StringFormat(50),	i1065.line10);
		club.DB.Param(cmd, "@line11",				new StringFormat(50),	i1065.line11);
		club.DB.Param(cmd, "@line12",				new StringFormat(50),	i1065.line12);
		club.DB.Param(cmd, "@line13b",				new StringFormat(50),	i1065.line13b);
		club.DB.Param(cmd, "@line13c",				new StringFormat(50),	i1065.line13c);
		club.DB.Param(cmd, "@line14",				new StringFormat(50),	i1065.line14);
		club.DB.Param(cmd, "@interest_us",			new StringFormat(50),	i1065.interest_us);
		club.DB.Param(cmd, "@interest_nj",			new StringFormat(50),	i1065.interest_nj);
		club.DB.Param(cmd, "@line15g",				new StringFormat(50),	i1065.line15g);
		club.DB.Param(cmd, "@line15h",				new StringFormat(50),	i1065.line15h);
		club.DB.Param(cmd, "@line16",				new StringFormat(50),	i1065.line16);
		club.DB.Param(cmd, "@line16b",				new StringFormat(50),	i1065.line16b);
		club.DB.Param(cmd, "@line19",				new StringFormat(50),	i1065.line19);
		club.DB.Param(cmd, "@line19b",				new StringFormat(50),	i1065.line19b);
		club.DB.Param(cmd, "@line21",				new StringFormat(50),	i1065.line21);
		club.DB.Param(cmd, "@line21b",				new StringFormat(50),	i1065.line21b);
		club.DB.Param(cmd, "@c1",					i1065.c1);
		club.DB.Param(cmd, "@c2",					i1065.c2);
		club.DB.Param(cmd, "@c3",					i1065.c3);
		club.DB.Param(cmd, "@c4",					i1065.c4);
		club.DB.Param(cmd, "@c5",					i1065.c5);
		club.DB.Param(cmd, "@c6",					i1065.c6);
		club.DB.Param(cmd, "@c7",					i1065.c7);
		club.DB.Param(cmd, "@c8",					i1065.c8);
		club.DB.Param(cmd, "@c9",					i1065.c9);
		club.DB.Param(cmd, "@c10",					i1065.c10);
		// Schedule L amounts are cast to decimal and bound with DecimalFormat(19,6), the same
		// format used for the p100 money values. If a field is a floating type, NaN or a value
		// outside decimal's range makes the cast throw OverflowException before the insert runs.
		club.DB.Param(cmd, "@schL_line5a",			new DecimalFormat(19,6),(decimal) i1065.schL_line5a);
		club.DB.Param(cmd, "@schL_line6a",			new DecimalFormat(19,6),(decimal) i1065.schL_line6a);
		club.DB.Param(cmd, "@schL_line8a",			new DecimalFormat(19,6),(decimal) i1065.schL_line8a);
		club.DB.Param(cmd, "@schL_line8b",			new DecimalFormat(19,6),(decimal) i1065.schL_line8b);
		club.DB.Param(cmd, "@schL_line8c",			new DecimalFormat(19,6),(decimal) i1065.schL_line8c);
		club.DB.Param(cmd, "@schL_line8d",			new DecimalFormat(19,6),(decimal) i1065.schL_line8d);
		club.DB.Param(cmd, "@schL_line8f",			new DecimalFormat(19,6),(decimal) i1065.schL_line8f);
		club.DB.Param(cmd, "@schL_line10a",			new DecimalFormat(19,6),(decimal) i1065.schL_line10a);
		club.DB.Param(cmd, "@schL_line10f",			new DecimalFormat(19,6),(decimal) i1065.schL_line10f);
		club.DB.Param(cmd, "@schL_line11a",			new DecimalFormat(19,6),(decimal) i1065.schL_line11a);
		club.DB.Param(cmd, "@schL_line11f",			new DecimalFormat(19,6),(decimal) i1065.schL_line11f);
		club.DB.Param(cmd, "@schL_line12d",			new DecimalFormat(19,6),(decimal) i1065.schL_line12d);
		club.DB.Param(cmd, "@schL_c1",				i1065.schL_c1);
		club.DB.Param(cmd, "@schL_c2",				i1065.schL_c2);
		club.DB.Param(cmd, "@schL_c3",				i1065.schL_c3);
		// The schedule dates are bound as text with StringFormat(50), so no date conversion
		// happens here and the stored value is whatever text the object holds.
		club.DB.Param(cmd, "@schL_c1_date_1",		new StringFormat(50),	i1065.schL_c1_date_1);
		club.DB.Param(cmd, "@schL_c1_date_2",		new StringFormat(50),	i1065.schL_c1_date_2);
		club.DB.Param(cmd, "@schL_c1_date_3",		new StringFormat(50),	i1065.schL_c1_date_3);
		club.DB.Param(cmd, "@schL_c2_date_1",		new StringFormat(50),	i1065.schL_c2_date_1);
		club.DB.Param(cmd, "@schL_c2_date_2",		new StringFormat(50),	i1065.schL_c2_date_2);
		club.DB.Param(cmd, "@schL_c2_date_3",		new StringFormat(50),	i1065.schL_c2_date_3);
		// The p100 counts follow the same unformatted binding as the earlier counts, while the
		// money fields next to them go through the decimal cast.
		club.DB.Param(cmd, "@p100_num_res",			i1065.p100_num_res);
		club.DB.Param(cmd, "@p100_num_with",		i1065.p100_num_with);
		club.DB.Param(cmd, "@p100_num_without",		i1065.p100_num_without);
		club.DB.Param(cmd, "@p100_money_res",			new DecimalFormat(19,6),(decimal) i1065.p100_money_res);
		club.DB.Param(cmd, "@p100_money_with",		new DecimalFormat(19,6),(decimal) i1065.p100_money_with);
		club.DB.Param(cmd, "@p100_money_without",		new DecimalFormat(19,6),(decimal) i1065.p100_money_without);
		// The corporate factor is bound without a format, unlike the money values around it, so it
		// keeps whatever type the field has.
		club.DB.Param(cmd, "@p100_corporate_factor",i1065.p100_corporate_factor);
		club.DB.Param(cmd, "@p100_total_fee",			new DecimalFormat(19,6),(decimal) i1065.p100_total_fee);
		club.DB.Param(cmd, "@p100_club_name",		new StringFormat(100),	i1065.p100_club_name);
		club.DB.Param(cmd, "@p100_club_address",	new StringFormat(100),	i1065.p100_club_address);
		club.DB.Param(cmd, "@p100_club_city",		new StringFormat(100),	i1065.p100_club_city);
		club.DB.Param(cmd, "@p100_club_state",		new StringFormat(100),	i1065.p100_club_state);
		club.DB.Param(cmd, "@p100_club_zip",		new StringFormat(100),	i1065.p100_club_zip);
		club.DB.Param(cmd, "@p100_line1",			new DecimalFormat(19,6),(decimal) i1065.p100_line1);
		club.DB.Param(cmd, "@p100_line2",			new DecimalFormat(19,6),(decimal) i1065.p100_line2);
		club.DB.Param(cmd, "@p100_line3",			new DecimalFormat(19,6),(decimal) i1065.p100_line3);
		club.DB.Param(cmd, "@p100_line4",			new DecimalFormat(19,6),(decimal) i1065.p100_line4);
		club.DB.Param(cmd, "@p100_line5",			new DecimalFormat(19,6),(decimal) i1065.p100_line5);
		club.DB.Param(cmd, "@p100_line6",			new DecimalFormat(19,6),(decimal) i1065.p100_line6);
		club.DB.Param(cmd, "@p100_line7",			new DecimalFormat(19,6),(decimal) i1065.p100_line7);
		club.DB.Param(cmd, "@p100_line8",			new DecimalFormat(19,6),(decimal) i1065.p100_line8);
		club.DB.Param(cmd, "@p100_line9",			new DecimalFormat(19,6),(decimal) i1065.p100_line9);
		club.DB.Param(cmd, "@p100_vendor_id",		new StringFormat(100),	i1065.p100_vendor_id);
		club.DB.Param(cmd, "@p100_scanband_line",		new StringFormat(100),	i1065.p100_scanband_line);
		club.DB.Param(cmd, "@p100_ein",				new StringFormat(100),	i1065.p100_ein);
		// The amended flag is bound unformatted, while the refund amount goes through the decimal
		// cast like the other p100 money lines.
		club.DB.Param(cmd, "@p100_amended",					i1065.p100_amended);
		club.DB.Param(cmd, "@p100_refund",					new DecimalFormat(19,6),(decimal) i1065.p100_refund);
		// Runs the insert. A database error raised here propagates to the caller, and the identity
		// query below never runs.
		cmd.ExecuteNonQuery();
		// @@IDENTITY gives the last identity value created in the session, so this depends on
		// club.DB issuing the query through the same session directly after the insert. The value
		// is read as text and parsed, so a provider that returns it as a decimal still yields an
		// int. A value above Int32.MaxValue would make Parse throw.
		using (System.Data.IDataReader sda = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) {
			if (sda.Read()) {
				results = Int32.Parse(sda[0].ToString());
			}
		}
		return results;
	}

        /// <summary>
        /// Returns the Member objects that have a stored New Jersey member schedule row for the
        /// current club, in the order the reader yields the rows. Each row's member ID is matched
        /// against the loaded members, so an ID with no loaded member is skipped and a repeated ID
        /// adds the same Member twice. When there are no rows, the result is an empty list.
        /// </summary>
        public System.Collections.ArrayList MembersWithK1s_NJ() 
	{
		System.Data.IDbCommand cmd = club.DB.Cmd("select tnj2_member " +
			"  from " + club.DB.Prefix + "ICA_TAX07_NJ_K1 " +
			" where tnj2_club =      @club");
		club.DB.Param(cmd, "@club", club.ID);
		// All members are loaded before the reader opens, so each row is matched against this
		// in-memory list instead of issuing a query per row. The cost grows with rows times
		// members.
		System.Collections.ArrayList members = club.loadAllMembers();
		System.Collections.ArrayList layer1 =  new System.Collections.ArrayList();
		using (System.Data.IDataReader dr = cmd.ExecuteReader()) {
			while (dr.Read()) {
				// The direct cast needs the column to come back as a 32-bit integer. A DBNull or
				// any other numeric type throws InvalidCastException.
				int report_member = (int) dr["tnj2_member"];
				foreach (Member m in members) {
					if (m.ID == report_member) {
						layer1.Add(m);
						// Stops at the first member with a matching ID, so each row adds at most
						// one Member.
						break;
					}
				}
			}
		}
		return layer1;
	}
	/// <summary>
	/// Rebuilds this state's return for the current club: recalculates from the given form values
	/// and member tables, then, in one transaction, deletes its stored return and member schedules
	/// and stores the return and every schedule. Calling it twice leaves only the second set of
	/// records.
	/// </summary>
	public void CalculateReportPA(
		string ClubName,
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
		string InterestUS, string InterestPA, 
		string DividendUS, string DividendPA, 
		string Gain, 
		bool C2, bool C3, bool C4, bool C5, bool C6, bool C7, bool C8, bool C9, bool C10, bool C11,
		System.Collections.Hashtable ssnmembers,
		System.Collections.Hashtable residents) {


		// These initial objects are replaced by the out arguments of the overload call below, as
		// out parameters require.
		ReportTaxPrinter2007.C1065PA i1065 = new ReportTaxPrinter2007.C1065PA();
		System.Collections.ArrayList K1s = new System.Collections.ArrayList();



		// The same-named overload with two extra out parameters does the calculation and supplies
		// the return and its list of member schedules. This method only stores what that overload
		// produces.
		CalculateReportPA(ClubName, EIN, Street, City, State, Zip, ClubStartDate, PartnershipType, AccountNum, Amended, Final, Initial, AddressChange, InterestUS, InterestPA, DividendUS, DividendPA, Gain, 
			C2, C3, C4, C5, C6, C7, C8, C9, C10, C11, 
			ssnmembers,
			residents,
			out i1065, out K1s);

		// Both deletes and all inserts run inside this transaction. CommitTran is reached only
		// when every step before it succeeded. If an exception occurs, commit is skipped and what
		// happens to the partial work depends on disposing the transaction object.
		using (club.DB.BeginTran()) {
			//clear out existing reports
			System.Data.IDbCommand cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX07_PA_K1 " +
				"              where tpa2_club =      @club");
			// Each delete is filtered only by club ID, so Pennsylvania rows belonging to other
			// clubs stay untouched.
			club.DB.Param(cmd, "@club", club.ID);
			cmd.ExecuteNonQuery();
			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX07_PA_1065 " +
				"            where tpa1_club =      @club");
			club.DB.Param(cmd, "@club", club.ID);
			cmd.ExecuteNonQuery();

			// The return row is stored first, then one row per schedule in list order. An empty
			// schedule list stores the return alone.
			this.Insert1065_PA(i1065);
			// Every element of K1s must be a CK1_PA, because foreach casts each element and throws
			// InvalidCastException otherwise.
			foreach (ReportTaxPrinter2007.CK1_PA k in K1s) {
				this.InsertK1_PA(k);
			}
			club.DB.CommitTran();
		}
	}


}
}
