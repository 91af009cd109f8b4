/*
 * Loads the stored WI tax figures for the current club: one club-level row from the
 * ICA_TAX07_WI_1065 table and one per-member row from the ICA_TAX07_WI_K1 table, each copied
 * column by column into a C1065WI or CK1_WI object. All three methods read the inherited club
 * object for the database handle, table prefix and club ID. The club and member values are bound
 * as parameters, and only the table prefix is concatenated into the SQL text. When no row matches,
 * the getters return a newly constructed object that was never filled, so AlreadyGenerated_WI,
 * which runs the same 1065 query, is how a caller tells a stored row from a missing one.
 */
using System.Data;


namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2007:Report
	{
		/// <summary>
		/// Returns the stored schedule row for one member of the current club. Only the first
		/// matching row is read, so a second row for the same club and member is ignored.
		/// </summary>
		public CK1_WI getK1_WI(int MemberID)
		{
			// Created before the query, so an unmatched member still yields a non-null object
			// whose fields keep whatever values CK1_WI starts them with.
			CK1_WI K1 = new CK1_WI();
			// The table name is built from club.DB.Prefix, and the WHERE clause must match both
			// the club and the member.
			IDbCommand dc = club.DB.Cmd("select *" +
			" from "+club.DB.Prefix+"ICA_TAX07_WI_K1" +
			" where twi2_club = "+
			" @club and twi2_member=@member");
			// Both parameters have to be bound before ExecuteReader, because the query text refers
			// to @club and @member.
			club.DB.Param(dc,"@club",club.ID);
			club.DB.Param(dc,"@member",MemberID);
			// The using block disposes the reader on every path, including when one of the casts
			// below throws.
			using(IDataReader dr = dc.ExecuteReader())
			{
				if(dr.Read())
				{
					// memId is taken from the argument, not from a column, and it is set only when
					// a row is found.
					K1.memId = MemberID;
					// Each direct cast needs the column to hold exactly that type. A NULL arrives
					// as DBNull and makes the cast throw InvalidCastException, so every column in
					// a stored row must be filled.
					K1.club_ein = (string)dr["twi2_club_ein"];
					K1.club_name = (string)dr["twi2_club_name"];
					K1.club_address = (string)dr["twi2_club_address"];
					K1.club_city = (string)dr["twi2_club_city"];
					K1.club_state = (string)dr["twi2_club_state"];
					K1.club_zip = (string)dr["twi2_club_zip"];
					K1.ssn = (string)dr["twi2_ssn"];
					K1.name = (string)dr["twi2_name"];
					K1.address = (string)dr["twi2_address"];
					K1.city = (string)dr["twi2_city"];
					K1.state = (string)dr["twi2_state"];
					K1.zip = (string)dr["twi2_zip"];
					K1.irs_center = (string)dr["twi2_irs_center"];
					K1.c_general = (bool)dr["twi2_c_general"];
					K1.c_limited = (bool)dr["twi2_c_limited"];
					K1.c_domestic = (bool)dr["twi2_c_domestic"];
					K1.partner_type = (string)dr["twi2_partner_type"];
					// Money columns come back boxed as decimal and must be unboxed to decimal
					// before they are converted. Casting the object straight to double would
					// throw. For example, a stored 1234.50 becomes the double 1234.5.
					K1.d1_1 = (double)(decimal)dr["twi2_d1_1"];
					K1.d1_2 = (double)(decimal)dr["twi2_d1_2"];
					K1.d1_3 = (double)(decimal)dr["twi2_d1_3"];
					K1.d2_1 = (double)(decimal)dr["twi2_d2_1"];
					K1.d2_2 = (double)(decimal)dr["twi2_d2_2"];
					K1.d2_3 = (double)(decimal)dr["twi2_d2_3"];
					K1.res_state = (string)dr["twi2_res_state"];
					K1.c_apportionment = (bool)dr["twi2_c_apportionment"];
					// The apportionment percentage is read as text rather than as a number, so it
					// is passed on exactly as stored.
					K1.app_percentage = (string)dr["twi2_app_percentage"];
					K1.c_final = (bool)dr["twi2_c_final"];
					K1.c_amended = (bool)dr["twi2_c_amended"];
					K1.line5 = (double)(decimal)dr["twi2_line5"];
					K1.line5_2 = (double)(decimal)dr["twi2_line5_2"];
					K1.line5_3 = (double)(decimal)dr["twi2_line5_3"];
					// Columns ending in _4 are read as strings while their sibling columns are
					// amounts, so these fields carry text alongside the numbers.
					K1.line5_4 = (string)dr["twi2_line5_4"];
					K1.line6 = (double)(decimal)dr["twi2_line6"];
					K1.line6_3 = (double)(decimal)dr["twi2_line6_3"];
					K1.line6_4 = (string)dr["twi2_line6_4"];
					K1.line8 = (double)(decimal)dr["twi2_line8"];
					K1.line8_3 = (double)(decimal)dr["twi2_line8_3"];
					K1.line8_4 = (string)dr["twi2_line8_4"];
					K1.line9 = (double)(decimal)dr["twi2_line9"];
					K1.line9_3 = (double)(decimal)dr["twi2_line9_3"];
					K1.line9_4 = (string)dr["twi2_line9_4"];
					K1.line11_text = (string)dr["twi2_line11_text"];
					K1.line11 = (double)(decimal)dr["twi2_line11"];
					K1.line11_3 = (double)(decimal)dr["twi2_line11_3"];
					K1.line11_4 = (string)dr["twi2_line11_4"];
					K1.line13a_text = (string)dr["twi2_line13a_text"];
					K1.line13a = (double)(decimal)dr["twi2_line13a"];
					K1.line13a_3 = (double)(decimal)dr["twi2_line13a_3"];
					K1.line13a_4 = (string)dr["twi2_line13a_4"];
					K1.line13b_text = (string)dr["twi2_line13b_text"];
					K1.line13b = (double)(decimal)dr["twi2_line13b"];
					K1.line13b_3 = (double)(decimal)dr["twi2_line13b_3"];
					K1.line13b_4 = (string)dr["twi2_line13b_4"];
					K1.line13c_text = (string)dr["twi2_line13c_text"];
					K1.line13c = (double)(decimal)dr["twi2_line13c"];
					K1.line13c_3 = (double)(decimal)dr["twi2_line13c_3"];
					K1.line13c_4 = (string)dr["twi2_line13c_4"];
					K1.line16a_text = (string)dr["twi2_line16a_text"];
					K1.line16a = (double)(decimal)dr["twi2_line16a"];
					K1.line16a_3 = (double)(decimal)dr["twi2_line16a_3"];
					K1.line16a_4 = (string)dr["twi2_line16a_4"];
					K1.line16b_text = (string)dr["twi2_line16b_text"];
					K1.line16b = (double)(decimal)dr["twi2_line16b"];
					K1.line16b_3 = (double)(decimal)dr["twi2_line16b_3"];
					K1.line16b_4 = (string)dr["twi2_line16b_4"];
					K1.line16c_text = (string)dr["twi2_line16c_text"];
					K1.line16c = (double)(decimal)dr["twi2_line16c"];
					K1.line16c_3 = (double)(decimal)dr["twi2_line16c_3"];
					K1.line16c_4 = (string)dr["twi2_line16c_4"];
					K1.line18a = (double)(decimal)dr["twi2_line18a"];
					K1.line18a_2 = (double)(decimal)dr["twi2_line18a_2"];
					K1.line18a_3 = (double)(decimal)dr["twi2_line18a_3"];
					K1.line18b = (double)(decimal)dr["twi2_line18b"];
					K1.line18b_2 = (double)(decimal)dr["twi2_line18b_2"];
					K1.line18b_3 = (double)(decimal)dr["twi2_line18b_3"];
					K1.line18c = (double)(decimal)dr["twi2_line18c"];
					K1.line18c_2 = (double)(decimal)dr["twi2_line18c_2"];
					K1.line18c_3 = (double)(decimal)dr["twi2_line18c_3"];
					K1.line19a_text = (string)dr["twi2_line19a_text"];
					K1.line19a = (double)(decimal)dr["twi2_line19a"];
					K1.line19a_2 = (double)(decimal)dr["twi2_line19a_2"];
					K1.line19a_3 = (double)(decimal)dr["twi2_line19a_3"];
					K1.line19b_text = (string)dr["twi2_line19b_text"];
					K1.line19b = (double)(decimal)dr["twi2_line19b"];
					K1.line19b_2 = (double)(decimal)dr["twi2_line19b_2"];
					K1.line19b_3 = (double)(decimal)dr["twi2_line19b_3"];
					K1.line20_text = (string)dr["twi2_line20_text"];
					K1.line20 = (double)(decimal)dr["twi2_line20"];
					K1.line20_2 = (double)(decimal)dr["twi2_line20_2"];
					K1.line20_3 = (double)(decimal)dr["twi2_line20_3"];
					K1.line21 = (double)(decimal)dr["twi2_line21"];
				}
			}
			// Reached both with a filled object and, when dr.Read() was false, with the unfilled
			// one.
			return K1;
		}

		/// <summary>
		/// Returns the club-level form row for the current club. Like getK1_WI, it returns an
		/// unfilled C1065WI when no row exists.
		/// </summary>
		public C1065WI get1065_WI()
		{
			C1065WI form = new C1065WI();
			IDbCommand dc = club.DB.Cmd("select *" +
			" from "+club.DB.Prefix+"ICA_TAX07_WI_1065" +
			" where twi1_club = "+
			" @club");
			club.DB.Param(dc,"@club",club.ID);
			using(IDataReader dr = dc.ExecuteReader())
			{
				// There is no loop: only the first row is copied, and any further rows for the
				// same club are skipped.
				if(dr.Read())
				{
					form.club_name = (string)dr["twi1_club_name"];
					form.club_ein = (string)dr["twi1_club_ein"];
					form.club_address = (string)dr["twi1_club_address"];
					form.club_business_code = (string)dr["twi1_club_business_code"];
					form.club_city = (string)dr["twi1_club_city"];
					form.club_state = (string)dr["twi1_club_state"];
					form.club_zip = (string)dr["twi1_club_zip"];
					form.club_formation_state = (string)dr["twi1_club_formation_state"];
					form.club_formation_year = (string)dr["twi1_club_formation_year"];
					form.contact_person = (string)dr["twi1_contact_person"];
					form.contact_phone = (string)dr["twi1_contact_phone"];
					form.contact_fax = (string)dr["twi1_contact_fax"];
					form.c1_partnership = (bool)dr["twi1_c1_partnership"];
					form.c2_llp = (bool)dr["twi1_c2_llp"];
					form.c3_lp = (bool)dr["twi1_c3_lp"];
					form.c4_llc = (bool)dr["twi1_c4_llc"];
					form.c5_other = (bool)dr["twi1_c5_other"];
					form.c_amended = (bool)dr["twi1_c_amended"];
					form.c_final = (bool)dr["twi1_c_final"];
					// The partner counts are unboxed straight to int, so these columns must hold a
					// 32-bit integer type. A bigint column, for example, would make the cast
					// throw.
					form.num_partners = (int)dr["twi1_num_partners"];
					form.num_nonres_partners = (int)dr["twi1_num_nonres_partners"];
					form.line5 = (double)(decimal)dr["twi1_line5"];
					form.line5_2 = (double)(decimal)dr["twi1_line5_2"];
					form.line5_3 = (double)(decimal)dr["twi1_line5_3"];
					form.line6 = (double)(decimal)dr["twi1_line6"];
					form.line6_3 = (double)(decimal)dr["twi1_line6_3"];
					form.line8 = (double)(decimal)dr["twi1_line8"];
					form.line8_3 = (double)(decimal)dr["twi1_line8_3"];
					form.line9 = (double)(decimal)dr["twi1_line9"];
					form.line9_3 = (double)(decimal)dr["twi1_line9_3"];
					form.line11 = (double)(decimal)dr["twi1_line11"];
					form.line11_3 = (double)(decimal)dr["twi1_line11_3"];
					form.line13a = (double)(decimal)dr["twi1_line13a"];
					form.line13a_3 = (double)(decimal)dr["twi1_line13a_3"];
					form.line13d = (double)(decimal)dr["twi1_line13d"];
					form.line13d_3 = (double)(decimal)dr["twi1_line13d_3"];
					form.line16d = (double)(decimal)dr["twi1_line16d"];
					form.line16d_3 = (double)(decimal)dr["twi1_line16d_3"];
					form.line16l = (double)(decimal)dr["twi1_line16l"];
					form.line16l_3 = (double)(decimal)dr["twi1_line16l_3"];
					// c_paid sits among the amounts but is a bool column, so it follows the same
					// exact-type rule as the other checkboxes.
					form.c_paid = (bool)dr["twi1_c_paid"];
					form.line_18a = (double)(decimal)dr["twi1_line_18a"];
					form.line_18a_2 = (double)(decimal)dr["twi1_line_18a_2"];
					form.line_18a_3 = (double)(decimal)dr["twi1_line_18a_3"];
					form.line_18c = (double)(decimal)dr["twi1_line_18c"];
					form.line_18c_3 = (double)(decimal)dr["twi1_line_18c_3"];
					form.line_19a = (double)(decimal)dr["twi1_line_19a"];
					form.line_19a_3 = (double)(decimal)dr["twi1_line_19a_3"];
					form.line_19b = (double)(decimal)dr["twi1_line_19b"];
					form.line_19b_3 = (double)(decimal)dr["twi1_line_19b_3"];
					form.line_20a = (double)(decimal)dr["twi1_line_20a"];
					form.line_20a_2 = (double)(decimal)dr["twi1_line_20a_2"];
					form.line_20a_3 = (double)(decimal)dr["twi1_line_20a_3"];
					form.line_20b = (double)(decimal)dr["twi1_line_20b"];
					form.line_20b_3 = (double)(decimal)dr["twi1_line_20b_3"];
					form.line_21 = (double)(decimal)dr["twi1_line_21"];
					form.line_21_3 = (double)(decimal)dr["twi1_line_21_3"];
					form.line_22_3 = (double)(decimal)dr["twi1_line_22_3"];
					form.att_col1 = (double)(decimal)dr["twi1_att_col1"];
					form.att_col2 = (double)(decimal)dr["twi1_att_col2"];
					form.att_col3 = (double)(decimal)dr["twi1_att_col3"];
				}
			}
			return form;
		}

		/// <summary>
		/// Reports whether a 1065 row already exists for the current club. It uses the same table
		/// and filter as get1065_WI, so true means get1065_WI will find a row to copy.
		/// </summary>
		public bool AlreadyGenerated_WI()
		{
			// select * runs here only to test whether a row exists; no column is read.
			IDbCommand dc = club.DB.Cmd("select *" +
			" from "+club.DB.Prefix+"ICA_TAX07_WI_1065" +
			" where twi1_club = "+
			" @club");
			club.DB.Param(dc,"@club",club.ID);
			using(IDataReader dr = dc.ExecuteReader())
			{
				// Returning from inside the using block still disposes the reader before the
				// method exits.
				if(dr.Read()){
					return true;
				}
			}
			// False when the query returns no rows, which is the case where get1065_WI would
			// return an unfilled form.
			return false;
		}
	}
}
