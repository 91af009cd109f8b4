/*
 * Writes one Wisconsin partnership return row and lists the members that have stored Wisconsin K-1
 * rows for the current club. Insert1065_WI binds the fields of a C1065WI to named parameters and
 * runs the insert. It then reads the new row's identity with a separate command and returns it.
 * MembersWithK1s_WI reads member ids from the K-1 table for club.ID and maps each one to a Member
 * object from club.loadAllMembers().
 */
namespace JalmeTro.ClubAccounting
{
	using System.Data;
	using System.Collections;
	using JalmeTro.Data;
	using JalmeTro.Util;


	public partial class ReportTaxPrinter2008	
	{
		/// <summary>
		/// Returns the identity value read after the insert, or 0 when that query yields no row.
		/// The club key is taken from club.ID, not from the C1065WI.
		/// </summary>
		private int Insert1065_WI( C1065WI i1065)
		{
			int id =0;

			// Columns and values are matched by position. A new field needs a column name, a
			// parameter name in the same place in the values list, and a Param call below; a
			// mismatch in order writes values into the wrong columns.
			IDbCommand cmd = club.DB.Cmd(
				"insert into "+ club.DB.Prefix+"ICA_TAX08_WI_1065 "+
						" (" + 
						"       twi1_club  						"+
						"       ,       twi1_club_name 			"+
						"       ,       twi1_club_ein 			"+
						"       ,       twi1_club_address 			"+
						"       ,       twi1_club_business_code 			"+
						"       ,       twi1_club_city 			"+
						"       ,       twi1_club_state 			"+
						"       ,       twi1_club_zip 			"+
						"       ,       twi1_club_formation_state 			"+
						"       ,       twi1_club_formation_year 			"+
						"       ,       twi1_contact_person 			"+
						"       ,       twi1_contact_phone 			"+
						"       ,       twi1_contact_fax 			"+
						"       ,       twi1_c1_partnership 			"+
						"       ,       twi1_c2_llp 			"+
						"       ,       twi1_c3_lp 			"+
						"       ,       twi1_c4_llc 			"+
						"       ,       twi1_c5_other 			"+
						"       ,       twi1_c_amended 			"+
						"       ,       twi1_c_final 			"+
						"       ,       twi1_num_partners 			"+
						"       ,       twi1_num_nonres_partners 			"+
						"       ,       twi1_line5 			"+
						"       ,       twi1_line5_2 			"+
						"       ,       twi1_line5_3 			"+
						"       ,       twi1_line6 			"+
						"       ,       twi1_line6_3 			"+
						"       ,       twi1_line8 			"+
						"       ,       twi1_line8_3 			"+
						"       ,       twi1_line9 			"+
						"       ,       twi1_line9_3 			"+
						"       ,       twi1_line11 			"+
						"       ,       twi1_line11_3 			"+
						"       ,       twi1_line13a 			"+
						"       ,       twi1_line13a_3 			"+
						"       ,       twi1_line13d 			"+
						"       ,       twi1_line13d_3 			"+
						"       ,       twi1_line16d 			"+
						"       ,       twi1_line16d_3 			"+
						"       ,       twi1_line16l 			"+
						"       ,       twi1_line16l_3 			"+
						"       ,       twi1_c_paid 			"+
						"       ,       twi1_line_18a 			"+
						"       ,       twi1_line_18a_2 			"+
						"       ,       twi1_line_18a_3 			"+
						"       ,       twi1_line_18c 			"+
						"       ,       twi1_line_18c_3 			"+
						"       ,       twi1_line_19a 			"+
						"       ,       twi1_line_19a_3 			"+
						"       ,       twi1_line_19b 			"+
						"       ,       twi1_line_19b_3 			"+
						"       ,       twi1_line_20a 			"+
						"       ,       twi1_line_20a_2 			"+
						"       ,       twi1_line_20a_3 			"+
						"       ,       twi1_line_20b 			"+
						"       ,       twi1_line_20b_3 			"+
						"       ,       twi1_line_21 			"+
						"       ,       twi1_line_21_3 			"+
						"       ,       twi1_line_22_3 			"+
						"       ,       twi1_att_col1 			"+
						"       ,       twi1_att_col2 			"+
						"       ,       twi1_att_col3 			"+
						"              ) " + 
					" values " +
						"  ( "+
						"      @club                "+
						"       ,       @club_name 			"+
						"       ,       @club_ein 			"+
						"       ,       @club_address 			"+
						"       ,       @club_business_code 			"+
						"       ,       @club_city 			"+
						"       ,       @club_state 			"+
						"       ,       @club_zip 			"+
						"       ,       @club_formation_state 			"+
						"       ,       @club_formation_year 			"+
						"       ,       @contact_person 			"+
						"       ,       @contact_phone 			"+
						"       ,       @contact_fax 			"+
						"       ,       @c1_partnership 			"+
						"       ,       @c2_llp 			"+
						"       ,       @c3_lp 			"+
						"       ,       @c4_llc 			"+
						"       ,       @c5_other 			"+
						"       ,       @c_amended 			"+
						"       ,       @c_final 			"+
						"       ,       @num_partners 			"+
						"       ,       @num_nonres_partners 			"+
						"       ,       @line5 			"+
						"       ,       @line5_2 			"+
						"       ,       @line5_3 			"+
						"       ,       @line6 			"+
						"       ,       @line6_3 			"+
						"       ,       @line8 			"+
						"       ,       @line8_3 			"+
						"       ,       @line9 			"+
						"       ,       @line9_3 			"+
						"       ,       @line11 			"+
						"       ,       @line11_3 			"+
						"       ,       @line13a 			"+
						"       ,       @line13a_3 			"+
						"       ,       @line13d 			"+
						"       ,       @line13d_3 			"+
						"       ,       @line16d 			"+
						"       ,       @line16d_3 			"+
						"       ,       @line16l 			"+
						"       ,       @line16l_3 			"+
						"       ,       @c_paid 			"+
						"       ,       @line_18a 			"+
						"       ,       @line_18a_2 			"+
						"       ,       @line_18a_3 			"+
						"       ,       @line_18c 			"+
						"       ,       @line_18c_3 			"+
						"       ,       @line_19a 			"+
						"       ,       @line_19a_3 			"+
						"       ,       @line_19b 			"+
						"       ,       @line_19b_3 			"+
						"       ,       @line_20a 			"+
						"       ,       @line_20a_2 			"+
						"       ,       @line_20a_3 			"+
						"       ,       @line_20b 			"+
						"       ,       @line_20b_3 			"+
						"       ,       @line_21 			"+
						"       ,       @line_21_3 			"+
						"       ,       @line_22_3 			"+
						"       ,       @att_col1 			"+
						"       ,       @att_col2 			"+
						"       ,       @att_col3 			"+
						"            )"	
			);

			// The club key is bound through the plain overload, with no size or precision format.
			club.DB.Param(cmd,	"@club", club.ID);
			// Every text field goes through the same StringFormat(100) overload, including the
			// EIN, zip and formation year.
			club.DB.Param(cmd,	"@club_name", new StringFormat(100), i1065.club_name);
			club.DB.Param(cmd,	"@club_ein", new StringFormat(100), i1065.club_ein);
			club.DB.Param(cmd,	"@club_address", new StringFormat(100), i1065.club_address);
			club.DB.Param(cmd,	"@club_business_code", new StringFormat(100), i1065.club_business_code);
			club.DB.Param(cmd,	"@club_city", new StringFormat(100), i1065.club_city);
			club.DB.Param(cmd,	"@club_state", new StringFormat(100), i1065.club_state);
			club.DB.Param(cmd,	"@club_zip", new StringFormat(100), i1065.club_zip);
			club.DB.Param(cmd,	"@club_formation_state", new StringFormat(100), i1065.club_formation_state);
			club.DB.Param(cmd,	"@club_formation_year", new StringFormat(100), i1065.club_formation_year);
			club.DB.Param(cmd,	"@contact_person", new StringFormat(100), i1065.contact_person);
			club.DB.Param(cmd,	"@contact_phone", new StringFormat(100), i1065.contact_phone);
			club.DB.Param(cmd,	"@contact_fax", new StringFormat(100), i1065.contact_fax);
			// Checkbox flags and the partner counts below are bound with the plain overload,
			// keeping their C# types.
			club.DB.Param(cmd,	"@c1_partnership", i1065.c1_partnership);
			club.DB.Param(cmd,	"@c2_llp", i1065.c2_llp);
			club.DB.Param(cmd,	"@c3_lp", i1065.c3_lp);
			club.DB.Param(cmd,	"@c4_llc", i1065.c4_llc);
			club.DB.Param(cmd,	"@c5_other", i1065.c5_other);
			club.DB.Param(cmd,	"@c_amended", i1065.c_amended);
			club.DB.Param(cmd,	"@c_final", i1065.c_final);
			club.DB.Param(cmd,	"@num_partners", i1065.num_partners);
			club.DB.Param(cmd,	"@num_nonres_partners", i1065.num_nonres_partners);
			// Amounts are doubles cast to decimal before binding with DecimalFormat(19,6). A NaN,
			// infinite or out-of-range double makes that cast throw OverflowException before the
			// insert runs.
			club.DB.Param(cmd,	"@line5", new DecimalFormat(19,6), (decimal)i1065.line5);
			club.DB.Param(cmd,	"@line5_2", new DecimalFormat(19,6), (decimal)i1065.line5_2);
			club.DB.Param(cmd,	"@line5_3", new DecimalFormat(19,6), (decimal)i1065.line5_3);
			club.DB.Param(cmd,	"@line6", new DecimalFormat(19,6), (decimal)i1065.line6);
			club.DB.Param(cmd,	"@line6_3", new DecimalFormat(19,6), (decimal)i1065.line6_3);
			club.DB.Param(cmd,	"@line8", new DecimalFormat(19,6), (decimal)i1065.line8);
			club.DB.Param(cmd,	"@line8_3", new DecimalFormat(19,6), (decimal)i1065.line8_3);
			club.DB.Param(cmd,	"@line9", new DecimalFormat(19,6), (decimal)i1065.line9);
			club.DB.Param(cmd,	"@line9_3", new DecimalFormat(19,6), (decimal)i1065.line9_3);
			club.DB.Param(cmd,	"@line11", new DecimalFormat(19,6), (decimal)i1065.line11);
			club.DB.Param(cmd,	"@line11_3", new DecimalFormat(19,6), (decimal)i1065.line11_3);
			club.DB.Param(cmd,	"@line13a", new DecimalFormat(19,6), (decimal)i1065.line13a);
			club.DB.Param(cmd,	"@line13a_3", new DecimalFormat(19,6), (decimal)i1065.line13a_3);
			club.DB.Param(cmd,	"@line13d", new DecimalFormat(19,6), (decimal)i1065.line13d);
			club.DB.Param(cmd,	"@line13d_3", new DecimalFormat(19,6), (decimal)i1065.line13d_3);
			club.DB.Param(cmd,	"@line16d", new DecimalFormat(19,6), (decimal)i1065.line16d);
			club.DB.Param(cmd,	"@line16d_3", new DecimalFormat(19,6), (decimal)i1065.line16d_3);
			club.DB.Param(cmd,	"@line16l", new DecimalFormat(19,6), (decimal)i1065.line16l);
			club.DB.Param(cmd,	"@line16l_3", new DecimalFormat(19,6), (decimal)i1065.line16l_3);
			club.DB.Param(cmd,	"@c_paid", i1065.c_paid);
			club.DB.Param(cmd,	"@line_18a", new DecimalFormat(19,6), (decimal)i1065.line_18a);
			// Some lines carry both a _2 and a _3 column and others only _3. Each parameter named
			// here must also appear in the SQL text above.
			club.DB.Param(cmd,	"@line_18a_2", new DecimalFormat(19,6), (decimal)i1065.line_18a_2);
			club.DB.Param(cmd,	"@line_18a_3", new DecimalFormat(19,6), (decimal)i1065.line_18a_3);
			club.DB.Param(cmd,	"@line_18c", new DecimalFormat(19,6), (decimal)i1065.line_18c);
			club.DB.Param(cmd,	"@line_18c_3", new DecimalFormat(19,6), (decimal)i1065.line_18c_3);
			club.DB.Param(cmd,	"@line_19a", new DecimalFormat(19,6), (decimal)i1065.line_19a);
			club.DB.Param(cmd,	"@line_19a_3", new DecimalFormat(19,6), (decimal)i1065.line_19a_3);
			club.DB.Param(cmd,	"@line_19b", new DecimalFormat(19,6), (decimal)i1065.line_19b);
			club.DB.Param(cmd,	"@line_19b_3", new DecimalFormat(19,6), (decimal)i1065.line_19b_3);
			club.DB.Param(cmd,	"@line_20a", new DecimalFormat(19,6), (decimal)i1065.line_20a);
			club.DB.Param(cmd,	"@line_20a_2", new DecimalFormat(19,6), (decimal)i1065.line_20a_2);
			club.DB.Param(cmd,	"@line_20a_3", new DecimalFormat(19,6), (decimal)i1065.line_20a_3);
			club.DB.Param(cmd,	"@line_20b", new DecimalFormat(19,6), (decimal)i1065.line_20b);
			club.DB.Param(cmd,	"@line_20b_3", new DecimalFormat(19,6), (decimal)i1065.line_20b_3);
			club.DB.Param(cmd,	"@line_21", new DecimalFormat(19,6), (decimal)i1065.line_21);
			club.DB.Param(cmd,	"@line_21_3", new DecimalFormat(19,6), (decimal)i1065.line_21_3);
			club.DB.Param(cmd,	"@line_22_3", new DecimalFormat(19,6), (decimal)i1065.line_22_3);
			// The three attachment amounts are the last values in both lists.
			club.DB.Param(cmd,	"@att_col1", new DecimalFormat(19,6), (decimal)i1065.att_col1);
			club.DB.Param(cmd,	"@att_col2", new DecimalFormat(19,6), (decimal)i1065.att_col2);
			club.DB.Param(cmd,	"@att_col3", new DecimalFormat(19,6), (decimal)i1065.att_col3);

			// The insert must run before the identity query, because that query reads the last
			// identity value generated in the session.
			cmd.ExecuteNonQuery();


			// @@IDENTITY is SQL Server's last identity value for the session in any table,
			// including rows a trigger inserts. The value is turned into text and parsed, so a
			// NULL result becomes an empty string, which int.Parse rejects with FormatException.
			using ( IDataReader rdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader() )
			{
				// The else branch covers only a reader with no row, and sets the same 0 that id
				// already holds.
				if (rdr.Read())
				    id = int.Parse(rdr[0].ToString());
				else 
				    id = 0;   
			}	
			return id;
		}
	

		
		/// <summary>
		/// Returns the Member objects whose ids appear in this club's Wisconsin K-1 rows, in the
		/// order the reader returns them. The list is empty, not null, when there are no rows.
		/// </summary>
		public ArrayList MembersWithK1s_WI()
		{
			//--------------
			IDbCommand cmd = club.DB.Cmd(
				"select twi2_member "+
				"  from "+club.DB.Prefix+"ICA_TAX08_WI_K1 "+
				"  where twi2_club =      @club");

			club.DB.Param(cmd, "@club", club.ID);

			ArrayList retval = new ArrayList();

			// All members are loaded once before reading, so each K-1 row is matched in memory by
			// a linear scan rather than by another query.
			ArrayList all = club.loadAllMembers();

			using (IDataReader rdr = cmd.ExecuteReader() )
			{
				// For each row the scan stops at the first Member with that ID. An id with no
				// matching member is skipped, and two rows for the same member add that member
				// twice.
				while (rdr.Read())
				{
					// The column is unboxed straight to int, so it must be an integer column
					// holding no NULLs, or the cast throws.
					int memberid = (int)rdr["twi2_member"];
					foreach (Member m in all)
					{
						if (m.ID == memberid)
						{
							retval.Add(m);
							break;
						}
					}
				}
			}

			// The result can be shorter than the number of K-1 rows when some stored ids match no
			// loaded member.
			return retval;
		}
	}
	
}
