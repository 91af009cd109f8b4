/*
 * Holds plain data for the tax printer's state forms: club-level return headers (C1065IA, C1065WI,
 * C65IN) and per-partner records (C1065record_IA, CK1_WI, CK1_IN). None of these classes has
 * methods. Every field is public apart from one private list, and each starts at a default: an
 * empty string, zero, false, or a preset value. Any field that nothing assigns is read as that
 * default.
 */
using System.Collections;
using JalmeTro.Testing;
namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2011 : Report
	{
		public partial class C1065IA
		{
			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_ein = "";
			public string date_started = "";
			/// <summary>
			/// This is the only flag in this class that starts as true. Every text field starts as
			/// the empty string rather than null.
			/// </summary>
			public bool partnership = true;
			public string contact_person = "";
			public string contact_person_phone = "";
			/// <summary>
			/// Unlike the other fields, this list is private, so only code inside C1065IA can reach
			/// it. It starts as an empty list, not null.
			/// </summary>
			ArrayList partners = new ArrayList(); // arraylist of member objects
		}
		/// <summary>
		/// Holds one row per partner. Its text fields start empty, while resident and every numeric
		/// column and line have no initializer and so start at false and 0.
		/// </summary>
		public class C1065record_IA
		{
			public string name = "";
			public string address = "";
			public bool resident;
			public string ssn = "";
			public double percent;
			public double col5;
			public double col6;
			public double col7;
			public string address2 = "";
			public double line5;
			public double line6;
			public double line8;
			public double line9;
			public double line10;
			public double line11;
			public double line13;
			public double line17;
			public double line18;
			public double line19;

			/// <summary>
			/// This stays 0 until assigned, so a record built but never filled carries member ID 0.
			/// </summary>
			public int memId = 0;
		}
		public class C1065WI
		{
			/// <summary>
			/// This starts false, so a new instance reads as not generated until something sets it.
			/// </summary>
			public bool generated = false;
			public string club_name = "";
			public string club_ein = "";
			public string club_address = "";
			public string club_business_code = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_formation_state = "";
			public string club_formation_year = "";
			public string contact_person = "";
			public string contact_phone = "";
			public string contact_fax = "";
			/// <summary>
			/// These five checkboxes all start false, so no choice is marked unless one is set.
			/// </summary>
			public bool c1_partnership = false;
			public bool c2_llp = false;
			public bool c3_lp = false;
			public bool c4_llc = false;
			public bool c5_other = false;
			public int num_partners = 0;
			public int num_nonres_partners = 0;
			public bool c_amended = false;
			public bool c_final = false;

			// final form lines
			public double line5 = 0; // Column 1 (Total)
			public double line5_2 = 0; // Column 2 (Aggregated - carried up)
			public double line5_3 = 0; // Column 3 (Within this fund)
			public double line6 = 0;
			public double line6_3 = 0; // Column 3 (Within this fund)
			public double line8 = 0; // Column 1 (Total)
			public double line8_3 = 0; // Column 3 (Within this fund)
			public double line9 = 0; // Column 1 (Total)
			public double line9_3 = 0; // Column 3 (Within this fund)
			public double line11 = 0; // Column 1 (Total)
			public double line11_3 = 0; // Column 3 (Within this fund)
			public double line13a = 0; // Column 1 (Total)
			public double line13a_3 = 0; // Column 3 (Within this fund)
			public double line13d = 0; // Column 1 (Total)
			public double line13d_3 = 0; // Column 3 (Within this fund)
			public double line16d = 0; // Column 1 (Total)
			public double line16d_3 = 0; // Column 3 (Within this fund)
			public double line16l = 0; // Column 1 (Total)
			public double line16l_3 = 0; // Column 3 (Within this fund)
			public bool c_paid = false;
			public double line_18a = 0; // Column 1 (Total)
			public double line_18a_2 = 0; // Column 2 (Aggregated - carried up)
			public double line_18a_3 = 0; // Column 3 (Within this fund)
			public double line_18c = 0; // Column 1 (Total)
			public double line_18c_3 = 0; // Column 3 (Within this fund)
			public double line_19a = 0; // Column 1 (Total)
			public double line_19a_3 = 0; // Column 3 (Within this fund)
			public double line_19b = 0; // Column 1 (Total)
			public double line_19b_3 = 0; // Column 3 (Within this fund)
			public double line_20a = 0; // Column 1 (Total)
			public double line_20a_2 = 0; // Column 2 (Aggregated - carried up)
			public double line_20a_3 = 0; // Column 3 (Within this fund)
			public double line_20b = 0; // Column 1 (Total)
			public double line_20b_3 = 0; // Column 3 (Within this fund)
			public double line_21 = 0; // Column 1 (Total)
			public double line_21_3 = 0; // Column 3 (Within this fund)
			public double line_22_3 = 0;
			/// <summary>
			/// These three have no initializer but, as class fields, still start at 0 like the
			/// explicitly zeroed lines.
			/// </summary>
			public double att_col1;
			public double att_col2;
			public double att_col3;
		}
		/// <summary>
		/// Holds one record per partner. It mixes numeric line values with string cells and club
		/// and partner identity text in the same object.
		/// </summary>
		public class CK1_WI
		{
			public bool c_limited = false;
			public double d1_1 = 0;
			public double d1_2 = 0;
			public double d1_3 = 0;
			public double d2_1 = 0;
			public double d2_2 = 0;
			public double d2_3 = 0;
			public bool c_apportionment = false;
			public bool c_final = false;
			public bool c_amended = false;

			// final wi k1 lines
			public double line5 = 0;
			/// <summary>
			/// The numeric lines follow the same naming as C1065WI's lines: a bare name, then _2
			/// and _3 variants. line21 has only its bare value.
			/// </summary>
			public double line5_2 = 0;
			public double line5_3 = 0;
			public double line6 = 0;
			public double line6_3 = 0;
			public double line8 = 0;
			public double line8_3 = 0;
			public double line9 = 0;
			public double line9_3 = 0;
			public double line11 = 0;
			public double line11_3 = 0;
			public double line13a = 0;
			public double line13a_3 = 0;
			public double line13b = 0;
			public double line13b_3 = 0;
			public double line13c = 0;
			public double line13c_3 = 0;
			public double line16a = 0;
			public double line16a_3 = 0;
			public double line16b = 0;
			public double line16b_3 = 0;
			public double line16c = 0;
			public double line16c_3 = 0;
			public double line18a = 0;
			public double line18a_2 = 0;
			public double line18a_3 = 0;
			public double line18b = 0;
			public double line18b_2 = 0;
			public double line18b_3 = 0;
			public double line18c = 0;
			public double line18c_2 = 0;
			public double line18c_3 = 0;
			public double line19a = 0;
			public double line19a_2 = 0;
			public double line19a_3 = 0;
			public double line19b = 0;
			public double line19b_2 = 0;
			public double line19b_3 = 0;
			public double line20 = 0;
			public double line20_2 = 0;
			public double line20_3 = 0;
			public double line21 = 0;
			
			public int memId = 0;
			public string club_ein = "";
			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string ssn = "";
			public string name = "";
			public string address = "";
			public string city = "";
			public string state = "";
			public string zip = "";
			/// <summary>
			/// Unlike the other text fields, this one and the few after it start pre-filled rather
			/// than empty. A record keeps these preset values unless they are overwritten.
			/// </summary>
			public string irs_center = "Cincinnati, OH";
			public bool c_general = true;
			public bool c_domestic = true;
			public string partner_type = "Individual";
			public string res_state = "";
			public string app_percentage = "";
			/// <summary>
			/// The _4 and _text members are strings rather than doubles, so these cells hold text
			/// instead of numbers.
			/// </summary>
			public string line5_4 = "";
			public string line6_4 = "";
			public string line8_4 = "";
			public string line9_4 = "";
			public string line11_text = "";
			public string line11_4 = "";
			public string line13a_text = "";
			public string line13a_4 = "";
			public string line13b_text = "";
			public string line13b_4 = "";
			public string line13c_text = "";
			public string line13c_4 = "";
			public string line16a_text = "";
			public string line16a_4 = "";
			public string line16b_text = "";
			public string line16b_4 = "";
			public string line16c_text = "";
			public string line16c_4 = "";
			public string line19a_text = "";
			public string line19b_text = "";
			public string line20_text = "";
			/// <summary>
			/// Every record starts with this flag on.
			/// </summary>
			public bool print = true;
		}
		public class C65IN
		{
			/// <summary>
			/// This starts false, like the matching flag in C1065WI, so a new instance reads as not
			/// generated until something sets it.
			/// </summary>
			public bool generated = false;
			public bool c_llc = false;
			public bool c_amended = false;
			public bool c_final = false;
			public bool c_initial = false;
			public bool c_cash = false;
			public bool c_extension = false;
			public bool c_member_of_other = false;
			public int num_partners = 0;
			public int num_nonres_partners = 0;
			/// <summary>
			/// The five numeric lines all start at 0. Every other value is a flag, a count or a
			/// string.
			/// </summary>
			public double line1 = 0;
			public double line2e = 0;
			public double line2g = 0;
			public double line3 = 0;
			public double line4 = 0;
			public string club_name = "";
			public string club_ein = "";
			public string club_address = "";
			public string club_business_code = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";
			public string club_phone = "";
			public string club_county = "";
			public string club_founding_state = "";
			public string club_founding_year = "";
			/// <summary>
			/// Dates are stored as separate string parts. The start has only month and day, while
			/// the end also has a year.
			/// </summary>
			public string initial_return_year = "";
			public string year_start_month = "";
			public string year_start_day = "";
			public string year_end_month = "";
			public string year_end_day = "";
			public string year_end_year = "";

		}
		
		public class CK1_IN
		{
			/// <summary>
			/// This holds a plain double starting at 0, whereas CK1_WI keeps its app_percentage as
			/// a string.
			/// </summary>
			public double percentage = 0;
			public string year_start_month = "";
			public string year_start_day = "";
			public string year_end_month = "";
			public string year_end_day = "";
			public string year_end_year = "";
			public double line5 = 0;
			public double line6 = 0;
			public double line8 = 0;
			public double line9a = 0;
			public double line11 = 0;
			public double line14 = 0;
			public double line15_2e = 0;
			public double line15a = 0;
			public bool resident = false;
			public string club_ein = "";
			public string club_name = "";
			public int memId = 0;
			public string ssn = "";
			public string first_name = "";
			public string last_name = "";
			public string state = "";
			/// <summary>
			/// This is text, not a double like the line fields, so a withheld amount is carried as
			/// a string.
			/// </summary>
			public string tax_withheld = "";
			/// <summary>
			/// This starts true, as in CK1_WI, so every record is marked for printing unless
			/// cleared.
			/// </summary>
			public bool print = true;
		}
	}
}
