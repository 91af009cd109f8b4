/*
 * Loads, checks and writes Wisconsin return data for the current club, as one region of a partial
 * report class. Every method builds its SQL by putting club.DB.Prefix in front of the table name
 * and binds club.ID as @club, so all reads and writes are scoped to the club this report was
 * created for. get1065_WI and AlreadyGenerated_WI run the same select on the ICA_TAX09_WI_1065
 * table. The first copies the first matching row into a C1065WI. The second only reports whether
 * such a row exists. InsertK1_WI adds one row per call to the ICA_TAX09_WI_K1 table, keyed by club
 * and member, from a CK1_WI passed in.
 */
using System.Data;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2009 : Report
	{
		#region Wisconsin
		/// <summary>
		/// Returns the stored return data for this club, or a freshly constructed C1065WI when the
		/// table has no row for it. The caller cannot tell those two cases apart from the result
		/// alone. AlreadyGenerated_WI runs the same query to answer that question.
		/// </summary>
		public C1065WI get1065_WI()
		{
			// Created before the query, so the method never returns null. With no matching row,
			// the fields keep whatever defaults C1065WI gives them.
			C1065WI We = new C1065WI();

			// The prefix is concatenated into the SQL text, but the club ID is sent as the @club
			// parameter rather than pasted in. Because of select *, the reads below depend on
			// column names, not column positions.
			IDbCommand Cmd = club.DB.Cmd(
				"select " +
				"  * " +
				"  from " + club.DB.Prefix + "ICA_TAX09_WI_1065 " +
				"  where twi1_club =  " +
				"  @club");
			// The name must match the @club placeholder in the text above, or the command fails
			// when it runs.
			club.DB.Param(Cmd, "@club", club.ID);

			// The using block closes the reader even if one of the casts below throws part-way
			// through filling the object.
			using (IDataReader R = Cmd.ExecuteReader())
			{
				// Read is called once, so only the first row is used. Any extra rows for the same
				// club are ignored, and the order of rows is not specified by the query.
				if (R.Read())
				{
					// These are direct casts from object. A NULL column comes back as DBNull.Value
					// and throws InvalidCastException, so every column read here must hold a
					// value. A throw leaves the method with nothing returned.
					We.club_name = (string)R["twi1_club_name"];
					We.club_ein = (string)R["twi1_club_ein"];
					We.club_address = (string)R["twi1_club_address"];
					We.club_business_code = (string)R["twi1_club_business_code"];
					We.club_city = (string)R["twi1_club_city"];
					We.club_state = (string)R["twi1_club_state"];
					We.club_zip = (string)R["twi1_club_zip"];
					We.club_formation_state = (string)R["twi1_club_formation_state"];
					We.club_formation_year = (string)R["twi1_club_formation_year"];
					We.contact_person = (string)R["twi1_contact_person"];
					We.contact_phone = (string)R["twi1_contact_phone"];
					We.contact_fax = (string)R["twi1_contact_fax"];
					// Unboxing to bool only works if the provider returns the column as a boolean.
					// A numeric 0/1 column would throw here.
					We.c1_partnership = (bool)R["twi1_c1_partnership"];
					We.c2_llp = (bool)R["twi1_c2_llp"];
					We.c3_lp = (bool)R["twi1_c3_lp"];
					We.c4_llc = (bool)R["twi1_c4_llc"];
					We.c5_other = (bool)R["twi1_c5_other"];
					We.c_amended = (bool)R["twi1_c_amended"];
					We.c_final = (bool)R["twi1_c_final"];
					// Unboxing needs an exact type match, so these columns must come back as
					// 32-bit integers. A 64-bit integer column would throw even when its value is
					// small.
					We.num_partners = (int)R["twi1_num_partners"];
					We.num_nonres_partners = (int)R["twi1_num_nonres_partners"];
					// The value is boxed as decimal, so it must first be unboxed as decimal and
					// then converted. Casting straight to double would throw. For example, a
					// stored 1250.500000 becomes the double 1250.5. Values needing more
					// significant digits than a double holds are rounded.
					We.line5 = (double)(decimal)R["twi1_line5"];
					We.line5_2 = (double)(decimal)R["twi1_line5_2"];
					We.line5_3 = (double)(decimal)R["twi1_line5_3"];
					We.line6 = (double)(decimal)R["twi1_line6"];
					We.line6_3 = (double)(decimal)R["twi1_line6_3"];
					We.line8 = (double)(decimal)R["twi1_line8"];
					We.line8_3 = (double)(decimal)R["twi1_line8_3"];
					We.line9 = (double)(decimal)R["twi1_line9"];
					We.line9_3 = (double)(decimal)R["twi1_line9_3"];
					We.line11 = (double)(decimal)R["twi1_line11"];
					We.line11_3 = (double)(decimal)R["twi1_line11_3"];
					We.line13a = (double)(decimal)R["twi1_line13a"];
					We.line13a_3 = (double)(decimal)R["twi1_line13a_3"];
					We.line13d = (double)(decimal)R["twi1_line13d"];
					We.line13d_3 = (double)(decimal)R["twi1_line13d_3"];
					We.line16d = (double)(decimal)R["twi1_line16d"];
					We.line16d_3 = (double)(decimal)R["twi1_line16d_3"];
					We.line16l = (double)(decimal)R["twi1_line16l"];
					We.line16l_3 = (double)(decimal)R["twi1_line16l_3"];
					// The one boolean among the amount columns. It is read the same way as the
					// flags above, so NULL is not allowed here either.
					We.c_paid = (bool)R["twi1_c_paid"];
					We.line_18a = (double)(decimal)R["twi1_line_18a"];
					We.line_18a_2 = (double)(decimal)R["twi1_line_18a_2"];
					We.line_18a_3 = (double)(decimal)R["twi1_line_18a_3"];
					We.line_18c = (double)(decimal)R["twi1_line_18c"];
					We.line_18c_3 = (double)(decimal)R["twi1_line_18c_3"];
					We.line_19a = (double)(decimal)R["twi1_line_19a"];
					We.line_19a_3 = (double)(decimal)R["twi1_line_19a_3"];
					We.line_19b = (double)(decimal)R["twi1_line_19b"];
					We.line_19b_3 = (double)(decimal)R["twi1_line_19b_3"];
					We.line_20a = (double)(decimal)R["twi1_line_20a"];
					We.line_20a_2 = (double)(decimal)R["twi1_line_20a_2"];
					We.line_20a_3 = (double)(decimal)R["twi1_line_20a_3"];
					We.line_20b = (double)(decimal)R["twi1_line_20b"];
					We.line_20b_3 = (double)(decimal)R["twi1_line_20b_3"];
					We.line_21 = (double)(decimal)R["twi1_line_21"];
					We.line_21_3 = (double)(decimal)R["twi1_line_21_3"];
					We.line_22_3 = (double)(decimal)R["twi1_line_22_3"];
					// The three att_col values go through the same decimal-to-double step as the
					// line amounts.
					We.att_col1 = (double)(decimal)R["twi1_att_col1"];
					We.att_col2 = (double)(decimal)R["twi1_att_col2"];
					We.att_col3 = (double)(decimal)R["twi1_att_col3"];
				}
			}
			// Holds the copied row, or untouched defaults when Read returned false.
			return We;
		}
		/// <summary>
		/// True when at least one row for this club exists in the Wisconsin 1065 table. No values
		/// are loaded. The select matches get1065_WI, so both methods agree on what "exists" means.
		/// </summary>
		public bool AlreadyGenerated_WI()
		{
			IDbCommand Cmd_exists = club.DB.Cmd(
				"select " +
				"  * " +
				"  from " + club.DB.Prefix + "ICA_TAX09_WI_1065 " +
				"  where twi1_club =  " +
				"  @club");
			// Binds the same club ID that get1065_WI uses, so both methods look at the same rows.
			club.DB.Param(Cmd_exists, "@club", club.ID);

			// The using block closes the reader on both return paths.
			using (IDataReader Reader_exists = Cmd_exists.ExecuteReader())
			{
				// One successful Read is enough. The count of rows and their contents are never
				// looked at.
				if (Reader_exists.Read())
					return true;
				else
					return false;
			}
		}

		/// <summary>
		/// Writes one K-1 row for a single member of the current club, taking every other column
		/// from k1. The method does not check for an existing row itself, so whether a repeat call
		/// for the same member adds a second row depends on the table's keys.
		/// </summary>
		private void InsertK1_WI(CK1_WI k1)
		{
			// The member ID is taken from the K-1 object itself, while the club ID comes from the
			// report's club.
			int MemId = k1.memId;

			// The column list and the values list must stay in the same order and have the same
			// count. Each placeholder is the column name without its twi2_ prefix. Adding a field
			// takes three matching edits: a column here, a placeholder below, and a Param call.
			// The \t sequences inside the literals only add whitespace to the SQL.
			IDbCommand Cmd_ins = club.DB.Cmd(
				"insert into " + club.DB.Prefix + "ICA_TAX09_WI_K1 (" +
				"   twi2_club         , " +
				"	twi2_member       , " +
				"   twi2_club_ein \t\t , " +
				"   twi2_club_name \t\t , " +
				"   twi2_club_address \t\t , " +
				"   twi2_club_city \t\t , " +
				"   twi2_club_state \t\t , " +
				"   twi2_club_zip \t\t , " +
				"   twi2_ssn \t\t , " +
				"   twi2_name \t\t , " +
				"   twi2_address \t\t , " +
				"   twi2_city \t\t , " +
				"   twi2_state \t\t , " +
				"   twi2_zip \t\t , " +
				"   twi2_irs_center \t\t , " +
				"   twi2_c_general \t\t , " +
				"   twi2_c_limited \t\t , " +
				"   twi2_c_domestic \t\t , " +
				"   twi2_partner_type \t\t , " +
				"   twi2_d1_1 \t\t , " +
				"   twi2_d1_2 \t\t , " +
				"   twi2_d1_3 \t\t , " +
				"   twi2_d2_1 \t\t , " +
				"   twi2_d2_2 \t\t , " +
				"   twi2_d2_3 \t\t , " +
				"   twi2_res_state \t\t , " +
				"   twi2_c_apportionment \t\t , " +
				"   twi2_app_percentage \t\t , " +
				"   twi2_c_final \t\t , " +
				"   twi2_c_amended \t\t , " +
				"   twi2_line5 \t\t , " +
				"   twi2_line5_2 \t\t , " +
				"   twi2_line5_3 \t\t , " +
				"   twi2_line5_4 \t\t , " +
				"   twi2_line6 \t\t , " +
				"   twi2_line6_3 \t\t , " +
				"   twi2_line6_4 \t\t , " +
				"   twi2_line8 \t\t , " +
				"   twi2_line8_3 \t\t , " +
				"   twi2_line8_4 \t\t , " +
				"   twi2_line9 \t\t , " +
				"   twi2_line9_3 \t\t , " +
				"   twi2_line9_4 \t\t , " +
				"   twi2_line11_text \t\t , " +
				"   twi2_line11 \t\t , " +
				"   twi2_line11_3 \t\t , " +
				"   twi2_line11_4 \t\t , " +
				"   twi2_line13a_text \t\t , " +
				"   twi2_line13a \t\t , " +
				"   twi2_line13a_3 \t\t , " +
				"   twi2_line13a_4 \t\t , " +
				"   twi2_line13b_text \t\t , " +
				"   twi2_line13b \t\t , " +
				"   twi2_line13b_3 \t\t , " +
				"   twi2_line13b_4 \t\t , " +
				"   twi2_line13c_text \t\t , " +
				"   twi2_line13c \t\t , " +
				"   twi2_line13c_3 \t\t , " +
				"   twi2_line13c_4 \t\t , " +
				"   twi2_line16a_text \t\t , " +
				"   twi2_line16a \t\t , " +
				"   twi2_line16a_3 \t\t , " +
				"   twi2_line16a_4 \t\t , " +
				"   twi2_line16b_text \t\t , " +
				"   twi2_line16b \t\t , " +
				"   twi2_line16b_3 \t\t , " +
				"   twi2_line16b_4 \t\t , " +
				"   twi2_line16c_text \t\t , " +
				"   twi2_line16c \t\t , " +
				"   twi2_line16c_3 \t\t , " +
				"   twi2_line16c_4 \t\t , " +
				"   twi2_line18a \t\t , " +
				"   twi2_line18a_2 \t\t , " +
				"   twi2_line18a_3 \t\t , " +
				"   twi2_line18b \t\t , " +
				"   twi2_line18b_2 \t\t , " +
				"   twi2_line18b_3 \t\t , " +
				"   twi2_line18c \t\t , " +
				"   twi2_line18c_2 \t\t , " +
				"   twi2_line18c_3 \t\t , " +
				"   twi2_line19a_text \t\t , " +
				"   twi2_line19a \t\t , " +
				"   twi2_line19a_2 \t\t , " +
				"   twi2_line19a_3 \t\t , " +
				"   twi2_line19b_text \t\t , " +
				"   twi2_line19b \t\t , " +
				"   twi2_line19b_2 \t\t , " +
				"   twi2_line19b_3 \t\t , " +
				"   twi2_line20_text \t\t , " +
				"   twi2_line20 \t\t , " +
				"   twi2_line20_2 \t\t , " +
				"   twi2_line20_3 \t\t , " +
				"   twi2_line21 \t\t " +
				"  ) " +
				"  values (" +
				"   @club         , " +
				"	@member       , " +
				"   @club_ein \t\t , " +
				"   @club_name \t\t , " +
				"   @club_address \t\t , " +
				"   @club_city \t\t , " +
				"   @club_state \t\t , " +
				"   @club_zip \t\t , " +
				"   @ssn \t\t , " +
				"   @name \t\t , " +
				"   @address \t\t , " +
				"   @city \t\t , " +
				"   @state \t\t , " +
				"   @zip \t\t , " +
				"   @irs_center \t\t , " +
				"   @c_general \t\t , " +
				"   @c_limited \t\t , " +
				"   @c_domestic \t\t , " +
				"   @partner_type \t\t , " +
				"   @d1_1 \t\t , " +
				"   @d1_2 \t\t , " +
				"   @d1_3 \t\t , " +
				"   @d2_1 \t\t , " +
				"   @d2_2 \t\t , " +
				"   @d2_3 \t\t , " +
				"   @res_state \t\t , " +
				"   @c_apportionment \t\t , " +
				"   @app_percentage \t\t , " +
				"   @c_final \t\t , " +
				"   @c_amended \t\t , " +
				"   @line5 \t\t , " +
				"   @line5_2 \t\t , " +
				"   @line5_3 \t\t , " +
				"   @line5_4 \t\t , " +
				"   @line6 \t\t , " +
				"   @line6_3 \t\t , " +
				"   @line6_4 \t\t , " +
				"   @line8 \t\t , " +
				"   @line8_3 \t\t , " +
				"   @line8_4 \t\t , " +
				"   @line9 \t\t , " +
				"   @line9_3 \t\t , " +
				"   @line9_4 \t\t , " +
				"   @line11_text \t\t , " +
				"   @line11 \t\t , " +
				"   @line11_3 \t\t , " +
				"   @line11_4 \t\t , " +
				"   @line13a_text \t\t , " +
				"   @line13a \t\t , " +
				"   @line13a_3 \t\t , " +
				"   @line13a_4 \t\t , " +
				"   @line13b_text \t\t , " +
				"   @line13b \t\t , " +
				"   @line13b_3 \t\t , " +
				"   @line13b_4 \t\t , " +
				"   @line13c_text \t\t , " +
				"   @line13c \t\t , " +
				"   @line13c_3 \t\t , " +
				"   @line13c_4 \t\t , " +
				"   @line16a_text \t\t , " +
				"   @line16a \t\t , " +
				"   @line16a_3 \t\t , " +
				"   @line16a_4 \t\t , " +
				"   @line16b_text \t\t , " +
				"   @line16b \t\t , " +
				"   @line16b_3 \t\t , " +
				"   @line16b_4 \t\t , " +
				"   @line16c_text \t\t , " +
				"   @line16c \t\t , " +
				"   @line16c_3 \t\t , " +
				"   @line16c_4 \t\t , " +
				"   @line18a \t\t , " +
				"   @line18a_2 \t\t , " +
				"   @line18a_3 \t\t , " +
				"   @line18b \t\t , " +
				"   @line18b_2 \t\t , " +
				"   @line18b_3 \t\t , " +
				"   @line18c \t\t , " +
				"   @line18c_2 \t\t , " +
				"   @line18c_3 \t\t , " +
				"   @line19a_text \t\t , " +
				"   @line19a \t\t , " +
				"   @line19a_2 \t\t , " +
				"   @line19a_3 \t\t , " +
				"   @line19b_text \t\t , " +
				"   @line19b \t\t , " +
				"   @line19b_2 \t\t , " +
				"   @line19b_3 \t\t , " +
				"   @line20_text \t\t , " +
				"   @line20 \t\t , " +
				"   @line20_2 \t\t , " +
				"   @line20_3 \t\t , " +
				"   @line21 \t\t " +
				"  ) ");

			// The two key values are bound without a format object, unlike the text and amount
			// fields that follow.
			club.DB.Param(Cmd_ins, "@club", club.ID);
			club.DB.Param(Cmd_ins, "@member", MemId);
			// Every text field gets a StringFormat(100), whatever the field holds, including short
			// values such as state and zip.
			club.DB.Param(Cmd_ins, "@club_ein", new StringFormat(100), k1.club_ein);
			club.DB.Param(Cmd_ins, "@club_name", new StringFormat(100), k1.club_name);
			club.DB.Param(Cmd_ins, "@club_address", new StringFormat(100), k1.club_address);
			club.DB.Param(Cmd_ins, "@club_city", new StringFormat(100), k1.club_city);
			club.DB.Param(Cmd_ins, "@club_state", new StringFormat(100), k1.club_state);
			club.DB.Param(Cmd_ins, "@club_zip", new StringFormat(100), k1.club_zip);
			club.DB.Param(Cmd_ins, "@ssn", new StringFormat(100), k1.ssn);
			club.DB.Param(Cmd_ins, "@name", new StringFormat(100), k1.name);
			club.DB.Param(Cmd_ins, "@address", new StringFormat(100), k1.address);
			club.DB.Param(Cmd_ins, "@city", new StringFormat(100), k1.city);
			club.DB.Param(Cmd_ins, "@state", new StringFormat(100), k1.state);
			club.DB.Param(Cmd_ins, "@zip", new StringFormat(100), k1.zip);
			club.DB.Param(Cmd_ins, "@irs_center", new StringFormat(100), k1.irs_center);
			// The boolean check-box flags are bound with the plain two-argument overload and no
			// format object.
			club.DB.Param(Cmd_ins, "@c_general", k1.c_general);
			club.DB.Param(Cmd_ins, "@c_limited", k1.c_limited);
			club.DB.Param(Cmd_ins, "@c_domestic", k1.c_domestic);
			club.DB.Param(Cmd_ins, "@partner_type", new StringFormat(100), k1.partner_type);
			// Amounts are kept as double in the K-1 object and converted to decimal here. The
			// explicit conversion throws OverflowException for NaN, infinity or values outside
			// decimal's range, which ends the method before the insert runs. For example, 0.25
			// becomes 0.25m.
			club.DB.Param(Cmd_ins, "@d1_1", new DecimalFormat(19, 6), (decimal)k1.d1_1);
			club.DB.Param(Cmd_ins, "@d1_2", new DecimalFormat(19, 6), (decimal)k1.d1_2);
			club.DB.Param(Cmd_ins, "@d1_3", new DecimalFormat(19, 6), (decimal)k1.d1_3);
			club.DB.Param(Cmd_ins, "@d2_1", new DecimalFormat(19, 6), (decimal)k1.d2_1);
			club.DB.Param(Cmd_ins, "@d2_2", new DecimalFormat(19, 6), (decimal)k1.d2_2);
			club.DB.Param(Cmd_ins, "@d2_3", new DecimalFormat(19, 6), (decimal)k1.d2_3);
			club.DB.Param(Cmd_ins, "@res_state", new StringFormat(100), k1.res_state);
			club.DB.Param(Cmd_ins, "@c_apportionment", k1.c_apportionment);
			// The apportionment percentage is stored as text, not as an amount like the d1/d2
			// values above.
			club.DB.Param(Cmd_ins, "@app_percentage", new StringFormat(100), k1.app_percentage);
			club.DB.Param(Cmd_ins, "@c_final", k1.c_final);
			club.DB.Param(Cmd_ins, "@c_amended", k1.c_amended);
			club.DB.Param(Cmd_ins, "@line5", new DecimalFormat(19, 6), (decimal)k1.line5);
			club.DB.Param(Cmd_ins, "@line5_2", new DecimalFormat(19, 6), (decimal)k1.line5_2);
			club.DB.Param(Cmd_ins, "@line5_3", new DecimalFormat(19, 6), (decimal)k1.line5_3);
			club.DB.Param(Cmd_ins, "@line5_4", new StringFormat(100), k1.line5_4);
			club.DB.Param(Cmd_ins, "@line6", new DecimalFormat(19, 6), (decimal)k1.line6);
			club.DB.Param(Cmd_ins, "@line6_3", new DecimalFormat(19, 6), (decimal)k1.line6_3);
			club.DB.Param(Cmd_ins, "@line6_4", new StringFormat(100), k1.line6_4);
			club.DB.Param(Cmd_ins, "@line8", new DecimalFormat(19, 6), (decimal)k1.line8);
			club.DB.Param(Cmd_ins, "@line8_3", new DecimalFormat(19, 6), (decimal)k1.line8_3);
			club.DB.Param(Cmd_ins, "@line8_4", new StringFormat(100), k1.line8_4);
			club.DB.Param(Cmd_ins, "@line9", new DecimalFormat(19, 6), (decimal)k1.line9);
			club.DB.Param(Cmd_ins, "@line9_3", new DecimalFormat(19, 6), (decimal)k1.line9_3);
			club.DB.Param(Cmd_ins, "@line9_4", new StringFormat(100), k1.line9_4);
			club.DB.Param(Cmd_ins, "@line11_text", new StringFormat(100), k1.line11_text);
			club.DB.Param(Cmd_ins, "@line11", new DecimalFormat(19, 6), (decimal)k1.line11);
			club.DB.Param(Cmd_ins, "@line11_3", new DecimalFormat(19, 6), (decimal)k1.line11_3);
			club.DB.Param(Cmd_ins, "@line11_4", new StringFormat(100), k1.line11_4);
			club.DB.Param(Cmd_ins, "@line13a_text", new StringFormat(100), k1.line13a_text);
			club.DB.Param(Cmd_ins, "@line13a", new DecimalFormat(19, 6), (decimal)k1.line13a);
			club.DB.Param(Cmd_ins, "@line13a_3", new DecimalFormat(19, 6), (decimal)k1.line13a_3);
			club.DB.Param(Cmd_ins, "@line13a_4", new StringFormat(100), k1.line13a_4);
			club.DB.Param(Cmd_ins, "@line13b_text", new StringFormat(100), k1.line13b_text);
			club.DB.Param(Cmd_ins, "@line13b", new DecimalFormat(19, 6), (decimal)k1.line13b);
			club.DB.Param(Cmd_ins, "@line13b_3", new DecimalFormat(19, 6), (decimal)k1.line13b_3);
			club.DB.Param(Cmd_ins, "@line13b_4", new StringFormat(100), k1.line13b_4);
			club.DB.Param(Cmd_ins, "@line13c_text", new StringFormat(100), k1.line13c_text);
			club.DB.Param(Cmd_ins, "@line13c", new DecimalFormat(19, 6), (decimal)k1.line13c);
			club.DB.Param(Cmd_ins, "@line13c_3", new DecimalFormat(19, 6), (decimal)k1.line13c_3);
			club.DB.Param(Cmd_ins, "@line13c_4", new StringFormat(100), k1.line13c_4);
			club.DB.Param(Cmd_ins, "@line16a_text", new StringFormat(100), k1.line16a_text);
			club.DB.Param(Cmd_ins, "@line16a", new DecimalFormat(19, 6), (decimal)k1.line16a);
			club.DB.Param(Cmd_ins, "@line16a_3", new DecimalFormat(19, 6), (decimal)k1.line16a_3);
			club.DB.Param(Cmd_ins, "@line16a_4", new StringFormat(100), k1.line16a_4);
			club.DB.Param(Cmd_ins, "@line16b_text", new StringFormat(100), k1.line16b_text);
			club.DB.Param(Cmd_ins, "@line16b", new DecimalFormat(19, 6), (decimal)k1.line16b);
			club.DB.Param(Cmd_ins, "@line16b_3", new DecimalFormat(19, 6), (decimal)k1.line16b_3);
			club.DB.Param(Cmd_ins, "@line16b_4", new StringFormat(100), k1.line16b_4);
			club.DB.Param(Cmd_ins, "@line16c_text", new StringFormat(100), k1.line16c_text);
			club.DB.Param(Cmd_ins, "@line16c", new DecimalFormat(19, 6), (decimal)k1.line16c);
			club.DB.Param(Cmd_ins, "@line16c_3", new DecimalFormat(19, 6), (decimal)k1.line16c_3);
			club.DB.Param(Cmd_ins, "@line16c_4", new StringFormat(100), k1.line16c_4);
			club.DB.Param(Cmd_ins, "@line18a", new DecimalFormat(19, 6), (decimal)k1.line18a);
			club.DB.Param(Cmd_ins, "@line18a_2", new DecimalFormat(19, 6), (decimal)k1.line18a_2);
			club.DB.Param(Cmd_ins, "@line18a_3", new DecimalFormat(19, 6), (decimal)k1.line18a_3);
			club.DB.Param(Cmd_ins, "@line18b", new DecimalFormat(19, 6), (decimal)k1.line18b);
			club.DB.Param(Cmd_ins, "@line18b_2", new DecimalFormat(19, 6), (decimal)k1.line18b_2);
			club.DB.Param(Cmd_ins, "@line18b_3", new DecimalFormat(19, 6), (decimal)k1.line18b_3);
			club.DB.Param(Cmd_ins, "@line18c", new DecimalFormat(19, 6), (decimal)k1.line18c);
			club.DB.Param(Cmd_ins, "@line18c_2", new DecimalFormat(19, 6), (decimal)k1.line18c_2);
			club.DB.Param(Cmd_ins, "@line18c_3", new DecimalFormat(19, 6), (decimal)k1.line18c_3);
			club.DB.Param(Cmd_ins, "@line19a_text", new StringFormat(100), k1.line19a_text);
			club.DB.Param(Cmd_ins, "@line19a", new DecimalFormat(19, 6), (decimal)k1.line19a);
			club.DB.Param(Cmd_ins, "@line19a_2", new DecimalFormat(19, 6), (decimal)k1.line19a_2);
			club.DB.Param(Cmd_ins, "@line19a_3", new DecimalFormat(19, 6), (decimal)k1.line19a_3);
			club.DB.Param(Cmd_ins, "@line19b_text", new StringFormat(100), k1.line19b_text);
			club.DB.Param(Cmd_ins, "@line19b", new DecimalFormat(19, 6), (decimal)k1.line19b);
			club.DB.Param(Cmd_ins, "@line19b_2", new DecimalFormat(19, 6), (decimal)k1.line19b_2);
			club.DB.Param(Cmd_ins, "@line19b_3", new DecimalFormat(19, 6), (decimal)k1.line19b_3);
			club.DB.Param(Cmd_ins, "@line20_text", new StringFormat(100), k1.line20_text);
			club.DB.Param(Cmd_ins, "@line20", new DecimalFormat(19, 6), (decimal)k1.line20);
			club.DB.Param(Cmd_ins, "@line20_2", new DecimalFormat(19, 6), (decimal)k1.line20_2);
			club.DB.Param(Cmd_ins, "@line20_3", new DecimalFormat(19, 6), (decimal)k1.line20_3);
			club.DB.Param(Cmd_ins, "@line21", new DecimalFormat(19, 6), (decimal)k1.line21);

			// Runs the insert. The affected-row count is discarded, and any database error is
			// passed on to the caller. A failure here leaves no row for this member from this
			// call.
			Cmd_ins.ExecuteNonQuery();
		}
		#endregion
	}
}
