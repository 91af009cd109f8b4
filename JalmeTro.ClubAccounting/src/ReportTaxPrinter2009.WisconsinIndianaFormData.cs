/*
 * Holds plain data records nested in the report class: a return-level record and a per-member
 * record for each of two sets of form fields. None of the four classes has a constructor or
 * methods, so callers read and write the public fields directly, and each field starts from its
 * initializer. Amounts start at zero as double, text as empty string, counts at zero and most
 * flags as false, so an unset field cannot be told apart from one set to those same values.
 */
namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2009 : Report
	{
		/// <summary>
		/// Amount fields follow a line-and-column naming pattern: a bare line field plus optional
		/// _2 and _3 suffixes. Only some lines have a _2 field, such as line5, so code walking
		/// these fields cannot assume every line has all three.
		/// </summary>
		public class C1065WI
		{
			/// <summary>
			/// Starts false, and nothing in this class ever sets it, so any change comes from the
			/// code holding the instance.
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
			/// These five flags are independent fields, and nothing stops several of them being
			/// true at once, so keeping a single choice is up to the caller.
			/// </summary>
			public bool c1_partnership = false;
			public bool c2_llp = false;
			public bool c3_lp = false;
			public bool c4_llc = false;
			public bool c5_other = false;
			public bool c_amended = false;
			public bool c_final = false;
			public int num_partners = 0;
			public int num_nonres_partners = 0;

			public double line5 = 0;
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
			public double line13d = 0;
			public double line13d_3 = 0;
			public double line16d = 0;
			public double line16d_3 = 0;
			public double line16l = 0;
			public double line16l_3 = 0;

			/// <summary>
			/// From here on the amount names put an underscore after "line", as in line_18a, while
			/// CK1_WI uses line18a for the same label, so code copying between the classes must
			/// match each spelling exactly.
			/// </summary>
			public bool c_paid = false;
			public double line_18a = 0;
			public double line_18a_2 = 0;
			public double line_18a_3 = 0;
			public double line_18c = 0;
			public double line_18c_3 = 0;
			public double line_19a = 0;
			public double line_19a_3 = 0;
			public double line_19b = 0;
			public double line_19b_3 = 0;
			public double line_20a = 0;
			public double line_20a_2 = 0;
			public double line_20a_3 = 0;
			public double line_20b = 0;
			public double line_20b_3 = 0;

			public double line_21 = 0;
			public double line_21_3 = 0;

			/// <summary>
			/// line_22_3 has no bare line_22 partner, unlike the amount fields above it.
			/// </summary>
			public double line_22_3 = 0;

			/// <summary>
			/// Three amounts that carry no line number, numbered like the three-column suffixes
			/// above.
			/// </summary>
			public double att_col1 = 0;
			public double att_col2 = 0;
			public double att_col3 = 0;
		}

		/// <summary>
		/// Several fields here start with non-default values, unlike the other classes: c_general
		/// and c_domestic start true, and partner_type and irs_center start non-empty. A newly
		/// created instance therefore already carries these values unless a caller overwrites them.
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

			public double line5 = 0;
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
			public double line19a_3 =  0;
			public double line19b = 0;
			public double line19b_2 = 0;
			public double line19b_3 =  0;
			public double line20 = 0;
			public double line20_2 = 0;
			public double line20_3 = 0;
			public double line21 = 0;

			public string club_ein = "";
			public string club_name = "";
			public string club_address = "";
			public string club_city = "";
			public string club_state = "";
			public string club_zip = "";

			public string irs_center = "Cincinnati, OH";

			public bool c_general = true;
			public bool c_domestic = true; 
			public string partner_type = "Individual";
			public string ssn = "";
			public string name = "";
			public string address = "";
			public string city = "";
			public string state = "";
			public string zip = "";
			public string res_state = "";
			/// <summary>
			/// Kept as text, whereas CK1_IN stores its percentage as a double, so the two need
			/// different formatting.
			/// </summary>
			public string app_percentage = "";
		
			/// <summary>
			/// The _text and _4 fields are strings, while the matching bare, _2 and _3 fields of
			/// the same line are doubles.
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
			/// memId starts at 0 and print starts true, so a new record is already marked for
			/// printing until a caller clears it.
			/// </summary>
			public int memId = 0;
			public bool print = true;
		}

		/// <summary>
		/// Period dates are split into separate month, day and year strings rather than one date
		/// value, and only the end of the period has a year field.
		/// </summary>
		public class C65IN
		{
			public bool generated = false;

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
			public string initial_return_year = "";

			public string year_start_month = "";
			public string year_start_day = "";
			public string year_end_month = "";
			public string year_end_day = "";
			public string year_end_year = "";
			public bool c_llc = false;
			public bool c_amended = false;
			public bool c_final = false;
			public bool c_initial = false;
			public bool c_cash = false;
			public bool c_extension = false;
			public bool c_member_of_other = false;
			/// <summary>
			/// Both counts start at zero, and nothing in the class ties num_nonres_partners to
			/// num_partners or keeps it within that count.
			/// </summary>
			public int num_partners = 0;
			public int num_nonres_partners = 0;

			public double line1 = 0;
			public double line2e = 0;
			public double line2g = 0;
			public double line3 = 0;
			public double line4 = 0;
		}


		/// <summary>
		/// Unlike CK1_WI, the holder's name is split into first_name and last_name, and
		/// tax_withheld is stored as text rather than as an amount.
		/// </summary>
		public class CK1_IN
		{
			public double percentage = 0;
			public string year_start_month = "";
			public string year_start_day = "";
			public string year_end_month = "";
			public string year_end_day = "";
			public string year_end_year = "";
			public string club_ein = "";
			public string club_name = "";
			public string ssn = "";
			public string first_name = "";
			public string last_name = "";
			public string state = "";
			public string tax_withheld = "";

			public double line5 = 0;
			public double line6 = 0;
			public double line8 = 0;
			public double line9a = 0;
			public double line11 = 0;
			public double line14 = 0;
			public double line15_2e = 0;
			public double line15a = 0;

			/// <summary>
			/// Starts false, the opposite of the true-valued starting flags in CK1_WI.
			/// </summary>
			public bool resident = false; 
		 
			public int memId = 0;
			public bool print = true;
		}

	}
}
