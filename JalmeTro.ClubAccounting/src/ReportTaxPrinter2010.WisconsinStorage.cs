/*
 * Reads and writes one club's Wisconsin partnership tax data through club.DB, always keyed by
 * club.ID and with table names built from club.DB.Prefix. get1065_WI loads the single
 * ICA_TAX10_WI_1065 row for the club into a C1065WI. AlreadyGenerated_WI runs the same query but
 * only reports whether such a row exists. InsertK1_WI writes one CK1_WI as a new row in
 * ICA_TAX10_WI_K1 for the club and the member id it carries. Reads convert stored decimals to
 * double, and the insert converts doubles back to decimal, so values cross that boundary in both
 * directions.
 */
using System.Data;

using JalmeTro.Data;
using JalmeTro.Testing;


namespace JalmeTro.ClubAccounting {
	/// <summary>
	/// Summary description for ReportTaxPrinter2010.
	/// </summary>
	public partial class ReportTaxPrinter2010 : Report {
    #region get1065_WI

		/// <summary>
		/// Always returns a new C1065WI, even when the club has no row, in which case every field
		/// keeps its default (null strings, false, 0). Only the first row the reader yields is
		/// copied, and the query has no ORDER BY, so if several rows share the club id, which one
		/// is used is not fixed by this code.
		/// </summary>
		public ReportTaxPrinter2010.C1065WI get1065_WI()
		{
			ReportTaxPrinter2010.C1065WI ret = new JalmeTro.ClubAccounting.ReportTaxPrinter2010.C1065WI();

			// Only the table prefix is concatenated into the SQL text, while the club id is passed
			// as the @club parameter bound just below, so the statement text is the same for every
			// club.
			IDbCommand cmd = club.DB.Cmd(
				"select *" +
				"   from " + club.DB.Prefix + "ICA_TAX10_WI_1065" +
				"   where twi1_club =      @club"
				);

			club.DB.Param(cmd, "@club", club.ID);

			// The using block disposes the reader even when one of the casts below throws partway
			// through filling ret.
			using (IDataReader dr = cmd.ExecuteReader()) {

				// A single Read call, not a loop, so at most one row is consumed.
				if (dr.Read()) {

					// == IDENT

					ret.club_name = (string)dr["twi1_club_name"];
					// Each string cast needs a non-null column, because casting DBNull.Value to
					// string throws InvalidCastException and aborts the whole load, leaving no
					// partial result for the caller.
					ret.club_ein = (string)dr["twi1_club_ein"];
					ret.club_address = (string)dr["twi1_club_address"];
					ret.club_business_code = (string)dr["twi1_club_business_code"];
					ret.club_city = (string)dr["twi1_club_city"];
					ret.club_state = (string)dr["twi1_club_state"];
					ret.club_zip = (string)dr["twi1_club_zip"];
					ret.club_formation_state = (string)dr["twi1_club_formation_state"];
					ret.club_formation_year = (string)dr["twi1_club_formation_year"];

					// == FORM HEADER

					ret.contact_person = (string)dr["twi1_contact_person"];
					ret.contact_phone = (string)dr["twi1_contact_phone"];
					ret.contact_fax = (string)dr["twi1_contact_fax"];

					// == FORM HEADER CHECK BOXES

					ret.c1_partnership = (bool)dr["twi1_c1_partnership"];
					ret.c2_llp = (bool)dr["twi1_c2_llp"];
					ret.c3_lp = (bool)dr["twi1_c3_lp"];
					ret.c4_llc = (bool)dr["twi1_c4_llc"];
					ret.c5_other = (bool)dr["twi1_c5_other"];
					ret.c_amended = (bool)dr["twi1_c_amended"];
					ret.c_final = (bool)dr["twi1_c_final"];

					// == NUMBER OF PARTNERS

					ret.num_partners = (int)dr["twi1_num_partners"];
					ret.num_nonres_partners = (int)dr["twi1_num_nonres_partners"];					

					// == INCOME

					ret.line5 = (double)(decimal)dr["twi1_line5"];
					ret.line5_2 = (double)(decimal)dr["twi1_line5_2"];
					ret.line5_3 = (double)(decimal)dr["twi1_line5_3"];
					ret.line6 = (double)(decimal)dr["twi1_line6"];
					ret.line6_3 = (double)(decimal)dr["twi1_line6_3"];
					ret.line8 = (double)(decimal)dr["twi1_line8"];
					ret.line8_3 = (double)(decimal)dr["twi1_line8_3"];
					ret.line9 = (double)(decimal)dr["twi1_line9"];
					ret.line9_3 = (double)(decimal)dr["twi1_line9_3"];
					ret.line11 = (double)(decimal)dr["twi1_line11"];
					ret.line11_3 = (double)(decimal)dr["twi1_line11_3"];
					ret.line13a = (double)(decimal)dr["twi1_line13a"];
					ret.line13a_3 = (double)(decimal)dr["twi1_line13a_3"];	                				
					ret.line13d = (double)(decimal)dr["twi1_line13d"];
					ret.line13d_3 = (double)(decimal)dr["twi1_line13d_3"];
					ret.line16d = (double)(decimal)dr["twi1_line16d"];
					ret.line16d_3 = (double)(decimal)dr["twi1_line16d_3"];
					ret.line16l = (double)(decimal)dr["twi1_line16l"];
					ret.line16l_3 = (double)(decimal)dr["twi1_line16l_3"];

					// == PAYMENTS

					ret.c_paid = (bool)dr["twi1_c_paid"];
					// c_paid follows the same bool rule as the header check boxes, while the
					// amounts around it use the decimal-then-double path.
					ret.line_18a = (double)(decimal)dr["twi1_line_18a"];
					ret.line_18a_2 = (double)(decimal)dr["twi1_line_18a_2"];
					ret.line_18a_3 = (double)(decimal)dr["twi1_line_18a_3"];
					ret.line_18c = (double)(decimal)dr["twi1_line_18c"];
					ret.line_18c_3 = (double)(decimal)dr["twi1_line_18c_3"];
					ret.line_19a = (double)(decimal)dr["twi1_line_19a"];
					ret.line_19a_3 = (double)(decimal)dr["twi1_line_19a_3"];
					ret.line_19b = (double)(decimal)dr["twi1_line_19b"];
					ret.line_19b_3 = (double)(decimal)dr["twi1_line_19b_3"];
					ret.line_20a = (double)(decimal)dr["twi1_line_20a"];
					ret.line_20a_2 = (double)(decimal)dr["twi1_line_20a_2"];
					ret.line_20a_3 = (double)(decimal)dr["twi1_line_20a_3"];
					ret.line_20b = (double)(decimal)dr["twi1_line_20b"];
					ret.line_20b_3 = (double)(decimal)dr["twi1_line_20b_3"];
					ret.line_21 = (double)(decimal)dr["twi1_line_21"];
					ret.line_21_3 = (double)(decimal)dr["twi1_line_21_3"];
					ret.line_22_3 = (double)(decimal)dr["twi1_line_22_3"];

					// The three att_col values go through the same decimal-to-double path as the
					// numbered lines.
					ret.att_col1 = (double)(decimal)dr["twi1_att_col1"];
					ret.att_col2 = (double)(decimal)dr["twi1_att_col2"];
					ret.att_col3 = (double)(decimal)dr["twi1_att_col3"];					
				}
			}

			// Callers cannot tell from the result alone whether a row was found;
			// AlreadyGenerated_WI answers that separately.
			return ret;
		}

    #endregion

    #region AlreadyGenerated_WI

		/// <summary>
		/// Returns true when at least one ICA_TAX10_WI_1065 row exists for club.ID, otherwise
		/// false. It selects every column but reads none, so only the presence of a first row
		/// matters.
		/// </summary>
		public bool AlreadyGenerated_WI()
		{
			IDbCommand cmd = club.DB.Cmd(
				"select *" +
				"   from " + club.DB.Prefix + "ICA_TAX10_WI_1065" +
				"   where twi1_club =      @club"
				);

			// Binds the same @club value as get1065_WI, so both methods see the same set of rows.
			club.DB.Param(cmd, "@club", club.ID);

			using (IDataReader dr = cmd.ExecuteReader()) {

				// Returning from inside the using block still disposes the reader before the value
				// reaches the caller.
				if (dr.Read())
					return true;
			}
			return false;
		}

    #endregion

    #region InsertK1_WI

		/// <summary>
		/// Adds exactly one row to ICA_TAX10_WI_K1 per call, keyed by club.ID and k1.memId. Nothing
		/// here looks for an existing row for that club and member, so a repeated call for the same
		/// member issues a second insert.
		/// </summary>
		private void InsertK1_WI(CK1_WI k1)
		{
			// memId is copied out once and bound as @member beside club.ID, which ties the row to
			// both the club and the member.
			int memId = k1.memId;

			// The column list and the values list are matched by position, so both must keep the
			// same count and order. Adding a column means adding it to both lists and adding a
			// matching Param call. The tabs and spaces inside the strings are only whitespace
			// within the SQL text.
			IDbCommand cmd = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX10_WI_K1 (" +
				"    twi2_club         , \t" +
        		"twi2_member       ,"+
      			"    twi2_club_ein \t\t  ,"+
     			"    twi2_club_name \t\t  ,"+
     			"    twi2_club_address \t\t  ,"+
     			"    twi2_club_city \t\t  ,"+
     			"    twi2_club_state \t\t  ,"+
     			"    twi2_club_zip \t\t  ,"+
    			"    twi2_ssn \t\t  ,"+
    			"    twi2_name \t\t  ,"+
     			"    twi2_address \t\t  ,"+
     			"    twi2_city \t\t  ,"+
     			"    twi2_state \t\t  ,"+
     			"    twi2_zip \t\t  ,"+
     			"    twi2_irs_center \t\t  ,"+
     			"    twi2_c_general \t\t  ,"+
     			"    twi2_c_limited \t\t  ,"+
     			"    twi2_c_domestic \t\t  ,"+
     			"    twi2_partner_type \t\t  ,"+
     			"    twi2_d1_1 \t\t  ,"+
     			"    twi2_d1_2 \t\t  ,"+
     			"    twi2_d1_3 \t\t  ,"+
     			"    twi2_d2_1 \t\t  ,"+
     			"    twi2_d2_2 \t\t  ,"+
     			"    twi2_d2_3 \t\t  ,"+
     			"    twi2_res_state \t\t  ,"+
     			"    twi2_c_apportionment \t\t  ,"+
     			"    twi2_app_percentage \t\t  ,"+
     			"    twi2_c_final \t\t  ,"+
     			"    twi2_c_amended \t\t  ,"+
    			"    twi2_line5 \t\t  ,"+
     			"    twi2_line5_2 \t\t  ,"+
     			"    twi2_line5_3 \t\t  ,"+
     			"    twi2_line5_4 \t\t  ,"+
   			"    twi2_line6 \t\t  ,"+
     			"    twi2_line6_3 \t\t  ,"+
     			"    twi2_line6_4 \t\t  ,"+
    			"    twi2_line8 \t\t  ,"+
    			"    twi2_line8_3 \t\t  ,"+
     			"    twi2_line8_4 \t\t  ,"+
    			"    twi2_line9 \t\t  ,"+
    			"    twi2_line9_3 \t\t  ,"+
    			"    twi2_line9_4 \t\t  ,"+
        		"    twi2_line11_text \t\t  ,"+
     			"    twi2_line11 \t\t  ,"+
     			"    twi2_line11_3 \t\t  ,"+
     			"    twi2_line11_4 \t\t  ,"+
     			"    twi2_line13a_text \t\t  ,"+
     			"    twi2_line13a \t\t  ,"+
     			"    twi2_line13a_3 \t\t  ,"+
    			"    twi2_line13a_4 \t\t  ,"+
			"    twi2_line13b_text \t\t  ,"+
     			"    twi2_line13b \t\t  ,"+
     			"    twi2_line13b_3 \t\t  ,"+
     			"    twi2_line13b_4 \t\t  ,"+
     			"    twi2_line13c_text \t\t  ,"+
     			"    twi2_line13c \t\t  ,"+
     			"    twi2_line13c_3 \t\t  ,"+
     			"    twi2_line13c_4 \t\t  ,"+
     			"    twi2_line16a_text \t\t  ,"+
     			"    twi2_line16a \t\t  ,"+
     			"    twi2_line16a_3 \t\t  ,"+
     			"    twi2_line16a_4 \t\t  ,"+
     			"    twi2_line16b_text \t\t  ,"+
     			"    twi2_line16b \t\t  ,"+
     			"    twi2_line16b_3 \t\t  ,"+
     			"    twi2_line16b_4 \t\t  ,"+
     			"    twi2_line16c_text \t\t  ,"+
     			"    twi2_line16c \t\t  ,"+
     			"    twi2_line16c_3 \t\t  ,"+
     			"    twi2_line16c_4 \t\t  ,"+
     			"    twi2_line18a \t\t  ,"+
     			"    twi2_line18a_2 \t\t  ,"+
     			"    twi2_line18a_3 \t\t  ,"+
     			"    twi2_line18b \t\t  ,"+
     			"    twi2_line18b_2 \t\t  ,"+
     			"    twi2_line18b_3 \t\t  ,"+
   			"    twi2_line18c \t\t  ,"+
     			"    twi2_line18c_2 \t\t  ,"+
     			"    twi2_line18c_3 \t\t  ,"+
     			"    twi2_line19a_text \t\t  ,"+
     			"    twi2_line19a \t\t  ,"+
     			"    twi2_line19a_2 \t\t  ,"+
     			"    twi2_line19a_3 \t\t  ,"+
    			"    twi2_line19b_text \t\t  ,"+
     			"    twi2_line19b \t\t  ,"+
     			"    twi2_line19b_2 \t\t  ,"+
     			"    twi2_line19b_3 \t\t  ,"+
     			"    twi2_line20_text \t\t  ,"+
     			"    twi2_line20 \t\t  ,"+
     			"    twi2_line20_2 \t\t  ,"+
     			"    twi2_line20_3 \t\t  ,"+
     			"    twi2_line21 \t\t  " +
				")" +
				" values (" +
				"   @club         , \t" +
        		"@member       ,"+
      			"    @club_ein \t\t  ,"+
     			"    @club_name \t\t  ,"+
     			"    @club_address \t\t  ,"+
     			"    @club_city \t\t  ,"+
     			"    @club_state \t\t  ,"+
     			"    @club_zip \t\t  ,"+
    			"    @ssn \t\t  ,"+
    			"    @name \t\t  ,"+
     			"    @address \t\t  ,"+
     			"    @city \t\t  ,"+
     			"    @state \t\t  ,"+
     			"    @zip \t\t  ,"+
     			"    @irs_center \t\t  ,"+
     			"    @c_general \t\t  ,"+
     			"    @c_limited \t\t  ,"+
     			"    @c_domestic \t\t  ,"+
     			"    @partner_type \t\t  ,"+
     			"    @d1_1 \t\t  ,"+
     			"    @d1_2 \t\t  ,"+
     			"    @d1_3 \t\t  ,"+
     			"    @d2_1 \t\t  ,"+
     			"    @d2_2 \t\t  ,"+
     			"    @d2_3 \t\t  ,"+
     			"    @res_state \t\t  ,"+
     			"    @c_apportionment \t\t  ,"+
     			"    @app_percentage \t\t  ,"+
     			"    @c_final \t\t  ,"+
     			"    @c_amended \t\t  ,"+
    			"    @line5 \t\t  ,"+
     			"    @line5_2 \t\t  ,"+
     			"    @line5_3 \t\t  ,"+
     			"    @line5_4 \t\t  ,"+
   			"    @line6 \t\t  ,"+
     			"    @line6_3 \t\t  ,"+
     			"    @line6_4 \t\t  ,"+
    			"    @line8 \t\t  ,"+
    			"    @line8_3 \t\t  ,"+
     			"    @line8_4 \t\t  ,"+
    			"    @line9 \t\t  ,"+
    			"    @line9_3 \t\t  ,"+
    			"    @line9_4 \t\t  ,"+
        		"    @line11_text \t\t  ,"+
     			"    @line11 \t\t  ,"+
     			"    @line11_3 \t\t  ,"+
     			"    @line11_4 \t\t  ,"+
     			"    @line13a_text \t\t  ,"+
     			"    @line13a \t\t  ,"+
     			"    @line13a_3 \t\t  ,"+
    			"    @line13a_4 \t\t  ,"+
			"    @line13b_text \t\t  ,"+
     			"    @line13b \t\t  ,"+
     			"    @line13b_3 \t\t  ,"+
     			"    @line13b_4 \t\t  ,"+
     			"    @line13c_text \t\t  ,"+
     			"    @line13c \t\t  ,"+
     			"    @line13c_3 \t\t  ,"+
     			"    @line13c_4 \t\t  ,"+
     			"    @line16a_text \t\t  ,"+
     			"    @line16a \t\t  ,"+
     			"    @line16a_3 \t\t  ,"+
     			"    @line16a_4 \t\t  ,"+
     			"    @line16b_text \t\t  ,"+
     			"    @line16b \t\t  ,"+
     			"    @line16b_3 \t\t  ,"+
     			"    @line16b_4 \t\t  ,"+
     			"    @line16c_text \t\t  ,"+
     			"    @line16c \t\t  ,"+
     			"    @line16c_3 \t\t  ,"+
     			"    @line16c_4 \t\t  ,"+
     			"    @line18a \t\t  ,"+
     			"    @line18a_2 \t\t  ,"+
     			"    @line18a_3 \t\t  ,"+
     			"    @line18b \t\t  ,"+
     			"    @line18b_2 \t\t  ,"+
     			"    @line18b_3 \t\t  ,"+
   			"    @line18c \t\t  ,"+
     			"    @line18c_2 \t\t  ,"+
     			"    @line18c_3 \t\t  ,"+
     			"    @line19a_text \t\t  ,"+
     			"    @line19a \t\t  ,"+
     			"    @line19a_2 \t\t  ,"+
     			"    @line19a_3 \t\t  ,"+
    			"    @line19b_text \t\t  ,"+
     			"    @line19b \t\t  ,"+
     			"    @line19b_2 \t\t  ,"+
     			"    @line19b_3 \t\t  ,"+
     			"    @line20_text \t\t  ,"+
     			"    @line20 \t\t  ,"+
     			"    @line20_2 \t\t  ,"+
     			"    @line20_3 \t\t  ,"+
     			"    @line21 \t\t  " +
				")" +
				" "
				);

			// The two keys are bound without a format object, while the rest pass a StringFormat
			// or DecimalFormat alongside the value. Every parameter named in the values list has
			// to be bound here, or the statement fails when it runs.
			club.DB.Param(cmd, "@club", club.ID);
        	club.DB.Param(cmd, "@member", memId);
      		// The club identity fields are copied onto each K1 row from the CK1_WI rather than
      		// looked up from the 1065 row, so the two tables hold separate copies of these values.
      		club.DB.Param(cmd, "@club_ein", new StringFormat(100), k1.club_ein);
     		club.DB.Param(cmd, "@club_name", new StringFormat(100), k1.club_name);	  
     		club.DB.Param(cmd, "@club_address", new StringFormat(100), k1.club_address);
     		club.DB.Param(cmd, "@club_city", new StringFormat(100), k1.club_city);
     		club.DB.Param(cmd, "@club_state", new StringFormat(100), k1.club_state);
     		club.DB.Param(cmd, "@club_zip", new StringFormat(100), k1.club_zip);
    		club.DB.Param(cmd, "@ssn", new StringFormat(100), k1.ssn);
    		club.DB.Param(cmd, "@name", new StringFormat(100), k1.name);
     		club.DB.Param(cmd, "@address", new StringFormat(100), k1.address);
     		club.DB.Param(cmd, "@city", new StringFormat(100), k1.city);
     		club.DB.Param(cmd, "@state", new StringFormat(100), k1.state);
     		club.DB.Param(cmd, "@zip", new StringFormat(100), k1.zip);
     		club.DB.Param(cmd, "@irs_center", new StringFormat(100), k1.irs_center);
     		// The check-box flags are bound as plain bools with no format object, the same way as
     		// the keys.
     		club.DB.Param(cmd, "@c_general", k1.c_general);
     		club.DB.Param(cmd, "@c_limited", k1.c_limited);
     		club.DB.Param(cmd, "@c_domestic", k1.c_domestic);
     		club.DB.Param(cmd, "@partner_type", new StringFormat(100), k1.partner_type);
     		// Each double is cast to decimal before binding. That explicit conversion throws
     		// OverflowException for NaN, infinity, or a magnitude beyond decimal's range, which
     		// stops the insert before any row is written.
     		club.DB.Param(cmd, "@d1_1", new DecimalFormat(19,6), (decimal)k1.d1_1);
     		club.DB.Param(cmd, "@d1_2", new DecimalFormat(19,6), (decimal)k1.d1_2);
     		club.DB.Param(cmd, "@d1_3", new DecimalFormat(19,6), (decimal)k1.d1_3);
     		club.DB.Param(cmd, "@d2_1", new DecimalFormat(19,6), (decimal)k1.d2_1);
     		club.DB.Param(cmd, "@d2_2", new DecimalFormat(19,6), (decimal)k1.d2_2);
     		club.DB.Param(cmd, "@d2_3", new DecimalFormat(19,6), (decimal)k1.d2_3);
     		club.DB.Param(cmd, "@res_state", new StringFormat(100), k1.res_state);
     		club.DB.Param(cmd, "@c_apportionment", k1.c_apportionment);
     		// app_percentage is bound as a string, not a decimal, so whatever text the CK1_WI
     		// holds is stored unchanged.
     		club.DB.Param(cmd, "@app_percentage", new StringFormat(100), k1.app_percentage);
     		club.DB.Param(cmd, "@c_final", k1.c_final);
     		club.DB.Param(cmd, "@c_amended", k1.c_amended);
    		club.DB.Param(cmd, "@line5", new DecimalFormat(19,6), (decimal)k1.line5);
     		club.DB.Param(cmd, "@line5_2", new DecimalFormat(19,6), (decimal)k1.line5_2);
     		club.DB.Param(cmd, "@line5_3", new DecimalFormat(19,6), (decimal)k1.line5_3);
     		club.DB.Param(cmd, "@line5_4", new StringFormat(100), k1.line5_4);
   			club.DB.Param(cmd, "@line6", new DecimalFormat(19,6), (decimal)k1.line6);
     		club.DB.Param(cmd, "@line6_3", new DecimalFormat(19,6), (decimal)k1.line6_3);
     		club.DB.Param(cmd, "@line6_4", new StringFormat(100), k1.line6_4);
    		club.DB.Param(cmd, "@line8", new DecimalFormat(19,6), (decimal)k1.line8);
    		club.DB.Param(cmd, "@line8_3", new DecimalFormat(19,6), (decimal)k1.line8_3);
     		club.DB.Param(cmd, "@line8_4", new StringFormat(100), k1.line8_4);
    		club.DB.Param(cmd, "@line9", new DecimalFormat(19,6), (decimal)k1.line9);
    		club.DB.Param(cmd, "@line9_3", new DecimalFormat(19,6), (decimal)k1.line9_3);
    		club.DB.Param(cmd, "@line9_4", new StringFormat(100), k1.line9_4);
        	// The _text parameters carry a label for the amount that follows them, and each one is
        	// bound as a string right before its numbers.
        	club.DB.Param(cmd, "@line11_text", new StringFormat(100), k1.line11_text);
     		club.DB.Param(cmd, "@line11", new DecimalFormat(19,6), (decimal)k1.line11);
     		club.DB.Param(cmd, "@line11_3", new DecimalFormat(19,6), (decimal)k1.line11_3);
     		club.DB.Param(cmd, "@line11_4", new StringFormat(100), k1.line11_4);
     		club.DB.Param(cmd, "@line13a_text", new StringFormat(100), k1.line13a_text);
     		club.DB.Param(cmd, "@line13a", new DecimalFormat(19,6), (decimal)k1.line13a);
     		club.DB.Param(cmd, "@line13a_3", new DecimalFormat(19,6), (decimal)k1.line13a_3);
    		club.DB.Param(cmd, "@line13a_4", new StringFormat(100), k1.line13a_4);
			club.DB.Param(cmd, "@line13b_text", new StringFormat(100), k1.line13b_text);
     		club.DB.Param(cmd, "@line13b", new DecimalFormat(19,6), (decimal)k1.line13b);
     		club.DB.Param(cmd, "@line13b_3", new DecimalFormat(19,6), (decimal)k1.line13b_3);
     		club.DB.Param(cmd, "@line13b_4", new StringFormat(100), k1.line13b_4);
     		club.DB.Param(cmd, "@line13c_text", new StringFormat(100), k1.line13c_text);
     		club.DB.Param(cmd, "@line13c", new DecimalFormat(19,6), (decimal)k1.line13c);
     		club.DB.Param(cmd, "@line13c_3", new DecimalFormat(19,6), (decimal)k1.line13c_3);
     		club.DB.Param(cmd, "@line13c_4", new StringFormat(100), k1.line13c_4);
     		club.DB.Param(cmd, "@line16a_text", new StringFormat(100), k1.line16a_text);
     		club.DB.Param(cmd, "@line16a", new DecimalFormat(19,6), (decimal)k1.line16a);
     		club.DB.Param(cmd, "@line16a_3", new DecimalFormat(19,6), (decimal)k1.line16a_3);
     		club.DB.Param(cmd, "@line16a_4", new StringFormat(100), k1.line16a_4);
     		club.DB.Param(cmd, "@line16b_text", new StringFormat(100), k1.line16b_text);
     		club.DB.Param(cmd, "@line16b", new DecimalFormat(19,6), (decimal)k1.line16b);
     		club.DB.Param(cmd, "@line16b_3", new DecimalFormat(19,6), (decimal)k1.line16b_3);
     		club.DB.Param(cmd, "@line16b_4", new StringFormat(100), k1.line16b_4);
     		club.DB.Param(cmd, "@line16c_text", new StringFormat(100), k1.line16c_text);
     		club.DB.Param(cmd, "@line16c", new DecimalFormat(19,6), (decimal)k1.line16c);
     		club.DB.Param(cmd, "@line16c_3", new DecimalFormat(19,6), (decimal)k1.line16c_3);
     		club.DB.Param(cmd, "@line16c_4", new StringFormat(100), k1.line16c_4);
     		club.DB.Param(cmd, "@line18a", new DecimalFormat(19,6), (decimal)k1.line18a);
     		club.DB.Param(cmd, "@line18a_2", new DecimalFormat(19,6), (decimal)k1.line18a_2);
     		club.DB.Param(cmd, "@line18a_3", new DecimalFormat(19,6), (decimal)k1.line18a_3);
     		club.DB.Param(cmd, "@line18b", new DecimalFormat(19,6), (decimal)k1.line18b);
     		club.DB.Param(cmd, "@line18b_2", new DecimalFormat(19,6), (decimal)k1.line18b_2);
     		club.DB.Param(cmd, "@line18b_3", new DecimalFormat(19,6), (decimal)k1.line18b_3);
   			club.DB.Param(cmd, "@line18c", new DecimalFormat(19,6), (decimal)k1.line18c);
     		club.DB.Param(cmd, "@line18c_2", new DecimalFormat(19,6), (decimal)k1.line18c_2);
     		club.DB.Param(cmd, "@line18c_3", new DecimalFormat(19,6), (decimal)k1.line18c_3);
     		club.DB.Param(cmd, "@line19a_text", new StringFormat(100), k1.line19a_text);
     		club.DB.Param(cmd, "@line19a", new DecimalFormat(19,6), (decimal)k1.line19a);
     		club.DB.Param(cmd, "@line19a_2", new DecimalFormat(19,6), (decimal)k1.line19a_2);
     		club.DB.Param(cmd, "@line19a_3", new DecimalFormat(19,6), (decimal)k1.line19a_3);
    		club.DB.Param(cmd, "@line19b_text", new StringFormat(100), k1.line19b_text);
     		club.DB.Param(cmd, "@line19b", new DecimalFormat(19,6), (decimal)k1.line19b);
     		club.DB.Param(cmd, "@line19b_2", new DecimalFormat(19,6), (decimal)k1.line19b_2);
     		club.DB.Param(cmd, "@line19b_3", new DecimalFormat(19,6), (decimal)k1.line19b_3);
     		club.DB.Param(cmd, "@line20_text", new StringFormat(100), k1.line20_text);
     		club.DB.Param(cmd, "@line20", new DecimalFormat(19,6), (decimal)k1.line20);
     		club.DB.Param(cmd, "@line20_2", new DecimalFormat(19,6), (decimal)k1.line20_2);
     		club.DB.Param(cmd, "@line20_3", new DecimalFormat(19,6), (decimal)k1.line20_3);
     		// line21 is the last entry in both lists and has no companion columns, so it is the
     		// only parameter without a trailing comma in the SQL.
     		club.DB.Param(cmd, "@line21", new DecimalFormat(19,6), (decimal)k1.line21);
			   
			// The affected-row count is discarded. A database error propagates to the caller as an
			// exception, and since this method opens no transaction, any grouping of several K1
			// inserts is up to the caller.
			cmd.ExecuteNonQuery();
		}
    #endregion
	}
}
