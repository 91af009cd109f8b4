/*
 * Loads stored Wisconsin partnership tax data for the current club from two tables named with
 * club.DB.Prefix: per-member K-1 rows from ICA_TAX08_WI_K1 and club-level rows from
 * ICA_TAX08_WI_1065. Each reader runs a parameterized select, looks only at the first returned
 * row, and copies its columns into a freshly constructed record with explicit casts. When nothing
 * matches, the new record is returned without any values copied into it, so callers never receive
 * null. AlreadyGenerated_WI runs the same query as get1065_WI and returns true exactly when
 * get1065_WI would find a row to copy.
 */
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using JalmeTro;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2008 : Report
	{
		#region Wisconsin
		
		/// <summary>
		/// Builds the K-1 record for one member of the current club. The query filters on both
		/// club.ID and MemberID, so a member ID belonging to another club yields the unfilled
		/// record.
		/// </summary>
		public CK1_WI getK1_WI(int MemberID)
		{
			CK1_WI r = new CK1_WI();
			
			// Only the table prefix is concatenated into the SQL text. The club and member values
			// travel as command parameters, so their contents never change the statement.
			IDbCommand cmd = club.DB.Cmd("select *	from " + club.DB.Prefix + "ICA_TAX08_WI_K1 " +
				" where twi2_club = 	@club and twi2_member=@member");
			club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", MemberID);
			
			// The using block disposes the reader even when a cast below throws partway through
			// the copy.
			using(IDataReader reader = cmd.ExecuteReader()) 
			{
				// Only the first row is read. If duplicate rows exist for the same club and
				// member, the rest are ignored, and with no ORDER BY which row comes first is up
				// to the database.
				if( reader.Read() ) 
				{
					// memId comes from the argument, not from a column, and is assigned only when
					// a row is found. Otherwise it keeps whatever value CK1_WI's constructor gives
					// it.
					r.memId		= MemberID;
					// Each string and bool cast unboxes the column value directly. A database NULL
					// arrives as DBNull, and the cast then throws InvalidCastException, so every
					// column read here must be non-null.
					r.club_ein		= (string)reader["twi2_club_ein"];
					r.club_name		= (string)reader["twi2_club_name"];
					r.club_address	= (string)reader["twi2_club_address"];
					r.club_city		= (string)reader["twi2_club_city"];
					r.club_state	= (string)reader["twi2_club_state"];
					r.club_zip		= (string)reader["twi2_club_zip"];
					r.ssn			= (string)reader["twi2_ssn"];
					r.name			= (string)reader["twi2_name"];
					r.address		= (string)reader["twi2_address"];
					r.city			= (string)reader["twi2_city"];
					r.state			= (string)reader["twi2_state"];
					r.zip			= (string)reader["twi2_zip"];
					r.irs_center	= (string)reader["twi2_irs_center"];
					r.c_general		= (bool)reader["twi2_c_general"];
					r.c_limited		= (bool)reader["twi2_c_limited"];
					r.c_domestic		= (bool)reader["twi2_c_domestic"];
					r.partner_type	= (string)reader["twi2_partner_type"];
					// The value is unboxed as decimal first and then converted, because unboxing a
					// boxed decimal straight to double throws. For example, a stored 1234.56
					// becomes the double 1234.56, and values with more precision than a double
					// holds are rounded.
					r.d1_1			= (double)(decimal)reader["twi2_d1_1"];
					r.d1_2			= (double)(decimal)reader["twi2_d1_2"];
					r.d1_3			= (double)(decimal)reader["twi2_d1_3"];
					r.d2_1			= (double)(decimal)reader["twi2_d2_1"];
					r.d2_2			= (double)(decimal)reader["twi2_d2_2"];
					r.d2_3			= (double)(decimal)reader["twi2_d2_3"];
					r.res_state			= (string)reader["twi2_res_state"];
					r.c_apportionment	= (bool)reader["twi2_c_apportionment"];
					// The apportionment percentage is kept as text exactly as stored; no numeric
					// conversion or range check happens here.
					r.app_percentage		= (string)reader["twi2_app_percentage"];
					r.c_final			= (bool)reader["twi2_c_final"];
					r.c_amended			= (bool)reader["twi2_c_amended"];
					r.line5				= (double)(decimal)reader["twi2_line5"];
					r.line5_2			= (double)(decimal)reader["twi2_line5_2"];
					r.line5_3			= (double)(decimal)reader["twi2_line5_3"];
					// The _4 columns are read as strings, while the base and _2/_3 columns of the
					// same line are numeric. A numeric column type here would make this cast
					// throw.
					r.line5_4		= (string)reader["twi2_line5_4"];
					r.line6				= (double)(decimal)reader["twi2_line6"];
					r.line6_3			= (double)(decimal)reader["twi2_line6_3"];
					r.line6_4			= (string)reader["twi2_line6_4"];
					r.line8				= (double)(decimal)reader["twi2_line8"];
					r.line8_3			= (double)(decimal)reader["twi2_line8_3"];
					r.line8_4			= (string)reader["twi2_line8_4"];
					r.line9				= (double)(decimal)reader["twi2_line9"];
					r.line9_3			= (double)(decimal)reader["twi2_line9_3"];
					r.line9_4			= (string)reader["twi2_line9_4"];
					// The _text columns hold free-text labels that are copied alongside the
					// amounts of the same line.
					r.line11_text		= (string)reader["twi2_line11_text"];
					r.line11			= (double)(decimal)reader["twi2_line11"];
					r.line11_3			= (double)(decimal)reader["twi2_line11_3"];
					r.line11_4			= (string)reader["twi2_line11_4"];
					r.line13a_text		= (string)reader["twi2_line13a_text"];
					r.line13a			= (double)(decimal)reader["twi2_line13a"];
					r.line13a_3			= (double)(decimal)reader["twi2_line13a_3"];
					r.line13a_4			= (string)reader["twi2_line13a_4"];
					r.line13b_text		= (string)reader["twi2_line13b_text"];
					r.line13b			= (double)(decimal)reader["twi2_line13b"];
					r.line13b_3			= (double)(decimal)reader["twi2_line13b_3"];
					r.line13b_4			= (string)reader["twi2_line13b_4"];
					r.line13c_text		= (string)reader["twi2_line13c_text"];
					r.line13c			= (double)(decimal)reader["twi2_line13c"];
					r.line13c_3			= (double)(decimal)reader["twi2_line13c_3"];
					r.line13c_4			= (string)reader["twi2_line13c_4"];
					r.line16a_text		= (string)reader["twi2_line16a_text"];
					r.line16a			= (double)(decimal)reader["twi2_line16a"];
					r.line16a_3			= (double)(decimal)reader["twi2_line16a_3"];
					r.line16a_4			= (string)reader["twi2_line16a_4"];
					r.line16b_text		= (string)reader["twi2_line16b_text"];
					r.line16b			= (double)(decimal)reader["twi2_line16b"];
					r.line16b_3			= (double)(decimal)reader["twi2_line16b_3"];
					r.line16b_4			= (string)reader["twi2_line16b_4"];
					r.line16c_text		= (string)reader["twi2_line16c_text"];
					r.line16c			= (double)(decimal)reader["twi2_line16c"];
					r.line16c_3			= (double)(decimal)reader["twi2_line16c_3"];
					r.line16c_4			= (string)reader["twi2_line16c_4"];
					r.line18a			= (double)(decimal)reader["twi2_line18a"];
					r.line18a_2			= (double)(decimal)reader["twi2_line18a_2"];
					r.line18a_3			= (double)(decimal)reader["twi2_line18a_3"];
					r.line18b			= (double)(decimal)reader["twi2_line18b"];
					r.line18b_2			= (double)(decimal)reader["twi2_line18b_2"];
					r.line18b_3			= (double)(decimal)reader["twi2_line18b_3"];
					r.line18c			= (double)(decimal)reader["twi2_line18c"];
					r.line18c_2			= (double)(decimal)reader["twi2_line18c_2"];
					r.line18c_3			= (double)(decimal)reader["twi2_line18c_3"];
					r.line19a_text		= (string)reader["twi2_line19a_text"];
					r.line19a			= (double)(decimal)reader["twi2_line19a"];
					r.line19a_2			= (double)(decimal)reader["twi2_line19a_2"];
					r.line19a_3			= (double)(decimal)reader["twi2_line19a_3"];
					r.line19b_text		= (string)reader["twi2_line19b_text"];
					r.line19b			= (double)(decimal)reader["twi2_line19b"];
					r.line19b_2			= (double)(decimal)reader["twi2_line19b_2"];
					r.line19b_3			= (double)(decimal)reader["twi2_line19b_3"];
					r.line20_text		= (string)reader["twi2_line20_text"];
					r.line20			= (double)(decimal)reader["twi2_line20"];
					r.line20_2			= (double)(decimal)reader["twi2_line20_2"];
					r.line20_3			= (double)(decimal)reader["twi2_line20_3"];
					r.line21			= (double)(decimal)reader["twi2_line21"];
				}
			}
			
			// Reached both when a row was copied and when none matched. Callers cannot tell the
			// two apart except through fields left at their defaults, such as memId.
			return r;						
		}

		/// <summary>
		/// Reads the club-level record. Unlike getK1_WI it filters only on club.ID, so it returns a
		/// single record per club regardless of member.
		/// </summary>
		public C1065WI get1065_WI() {
			C1065WI c1065 = new C1065WI();
			
			IDbCommand cmd = club.DB.Cmd("select *	from " + club.DB.Prefix + "ICA_TAX08_WI_1065 " +
				" where twi1_club = 	@club");
			club.DB.Param(cmd, "@club", club.ID);
			
			using(IDataReader reader = cmd.ExecuteReader()) 
			{
				if( reader.Read() ) 
				{
					c1065.club_name		= (string)reader["twi1_club_name"];
					c1065.club_ein			= (string)reader["twi1_club_ein"];
					c1065.club_address		= (string)reader["twi1_club_address"];
					c1065.club_business_code= (string)reader["twi1_club_business_code"];
					c1065.club_city		= (string)reader["twi1_club_city"];
					c1065.club_state		= (string)reader["twi1_club_state"];
					c1065.club_zip			= (string)reader["twi1_club_zip"];
					c1065.club_formation_state= (string)reader["twi1_club_formation_state"];
					c1065.club_formation_year= (string)reader["twi1_club_formation_year"];
					c1065.contact_person		= (string)reader["twi1_contact_person"];
					c1065.contact_phone		= (string)reader["twi1_contact_phone"];
					c1065.contact_fax		= (string)reader["twi1_contact_fax"];
					c1065.c1_partnership	= (bool)reader["twi1_c1_partnership"];
					c1065.c2_llp			= (bool)reader["twi1_c2_llp"];
					c1065.c3_lp			= (bool)reader["twi1_c3_lp"];
					c1065.c4_llc			= (bool)reader["twi1_c4_llc"];
					c1065.c5_other		= (bool)reader["twi1_c5_other"];
					c1065.c_amended		= (bool)reader["twi1_c_amended"];
					c1065.c_final			= (bool)reader["twi1_c_final"];
					// These two counts are unboxed as int, so the columns must come back as 32-bit
					// integers. A wider integer type or NULL would throw here.
					c1065.num_partners		= (int)reader["twi1_num_partners"];
					c1065.num_nonres_partners = (int)reader["twi1_num_nonres_partners"];
					c1065.line5			= (double)(decimal)reader["twi1_line5"];
					c1065.line5_2			= (double)(decimal)reader["twi1_line5_2"];
					c1065.line5_3			= (double)(decimal)reader["twi1_line5_3"];
					c1065.line6				= (double)(decimal)reader["twi1_line6"];
					c1065.line6_3			= (double)(decimal)reader["twi1_line6_3"];
					c1065.line8				= (double)(decimal)reader["twi1_line8"];
					c1065.line8_3			= (double)(decimal)reader["twi1_line8_3"];
					c1065.line9				= (double)(decimal)reader["twi1_line9"];
					c1065.line9_3			= (double)(decimal)reader["twi1_line9_3"];
					c1065.line11			= (double)(decimal)reader["twi1_line11"];
					c1065.line11_3			= (double)(decimal)reader["twi1_line11_3"];
					c1065.line13a			= (double)(decimal)reader["twi1_line13a"];
					c1065.line13a_3		= (double)(decimal)reader["twi1_line13a_3"];
					c1065.line13d			= (double)(decimal)reader["twi1_line13d"];
					c1065.line13d_3		= (double)(decimal)reader["twi1_line13d_3"];
					c1065.line16d			= (double)(decimal)reader["twi1_line16d"];
					c1065.line16d_3		= (double)(decimal)reader["twi1_line16d_3"];
					c1065.line16l			= (double)(decimal)reader["twi1_line16l"];
					c1065.line16l_3		= (double)(decimal)reader["twi1_line16l_3"];
					c1065.c_paid			= (bool)reader["twi1_c_paid"];
					// The columns from line_18a onward use a line_ prefix, unlike the lineN
					// columns above. The column names must match this spelling exactly or the
					// indexer throws.
					c1065.line_18a		= (double)(decimal)reader["twi1_line_18a"];
					c1065.line_18a_2		= (double)(decimal)reader["twi1_line_18a_2"];
					c1065.line_18a_3		= (double)(decimal)reader["twi1_line_18a_3"];
					c1065.line_18c		= (double)(decimal)reader["twi1_line_18c"];
					c1065.line_18c_3		= (double)(decimal)reader["twi1_line_18c_3"];
					c1065.line_19a		= (double)(decimal)reader["twi1_line_19a"];
					c1065.line_19a_3		= (double)(decimal)reader["twi1_line_19a_3"];
					c1065.line_19b		= (double)(decimal)reader["twi1_line_19b"];
					c1065.line_19b_3		= (double)(decimal)reader["twi1_line_19b_3"];
					c1065.line_20a		= (double)(decimal)reader["twi1_line_20a"];
					c1065.line_20a_2	= (double)(decimal)reader["twi1_line_20a_2"];
					c1065.line_20a_3	= (double)(decimal)reader["twi1_line_20a_3"];
					c1065.line_20b		= (double)(decimal)reader["twi1_line_20b"];
					c1065.line_20b_3	= (double)(decimal)reader["twi1_line_20b_3"];
					c1065.line_21			= (double)(decimal)reader["twi1_line_21"];
					c1065.line_21_3		= (double)(decimal)reader["twi1_line_21_3"];
					c1065.line_22_3		= (double)(decimal)reader["twi1_line_22_3"];
					// The three att_col values are read the same way as the line amounts: decimal
					// in the database, converted to double.
					c1065.att_col1	= (double)(decimal)reader["twi1_att_col1"];
					c1065.att_col2	= (double)(decimal)reader["twi1_att_col2"];
					c1065.att_col3	= (double)(decimal)reader["twi1_att_col3"];
				}
			}
			
			// As with getK1_WI, a new record with no values copied in is returned when no row
			// exists for the club.
			return c1065;
		}
		/// <summary>
		/// Answers whether a club-level row exists, using the same table and filter as get1065_WI.
		/// It reads no columns, so a row with NULL values still counts as present.
		/// </summary>
		public bool AlreadyGenerated_WI() 
		{
			IDbCommand cmd = club.DB.Cmd("select *	from " + club.DB.Prefix + "ICA_TAX08_WI_1065 " +
				" where twi1_club = 	@club");
			club.DB.Param(cmd, "@club", club.ID);
			
			using(IDataReader reader = cmd.ExecuteReader()) 
			{
				if( reader.Read() ) 
				{
					// Returning from inside the using block still disposes the reader before the
					// method exits.
					return true;
				}
			}
			return false;
		}
		#endregion
	
	}
}
