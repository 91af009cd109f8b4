namespace JalmeTro.ClubAccounting
{
	using System;
	using System.Collections;

	public partial class ReportTaxPrinter2010:Report
	{
		#region  Creato Iowa Objects
		public partial class C1065IA
		{
			/// <summary>
			/// Fields are public and filled directly by the Iowa printer; every string starts empty
			/// so a field left unset prints blank rather than throwing.
			/// </summary>
			public String club_name;
			public String club_address;
			public String club_city;
			public String club_state;
			public String club_zip;
			public String club_ein;
			/// <summary>
			/// Holds a four-digit year as text, not a DateTime.
			/// </summary>
			public String date_started; // YYYY
			public bool partnership;
			public String contact_person;
			public String contact_person_phone;
			/// <summary>
			/// Private and never exposed by this class, so partner rows cannot be reached through
			/// it; the per-partner Iowa data lives in C1065record_IA instead.
			/// </summary>
			private ArrayList partners;

			public C1065IA()
			{
				club_name = "";
				club_address = "";
				club_city = "";
				club_state = "";
				club_zip = "";
				club_ein = "";
				date_started = "";
				// Defaults to a partnership return; callers must clear it explicitly for any other
				// entity type.
				partnership = true;
				contact_person = "";
				contact_person_phone = "";
				partners = new ArrayList();
			}
		}
		/// <summary>
		/// One Iowa partner row; the col fields feed the line fields, and memId ties the row back
		/// to a club member.
		/// </summary>
		public class C1065record_IA
		{
			public String name;
			public String address;
			public String ssn;
			public String address2;
			public bool resident;
			/// <summary>
			/// Share of the partnership as a double; whether it is a fraction or a whole percentage
			/// is decided by whoever fills it.
			/// </summary>
			public double percent;
			public double col5;
			public double col6;
			public double col7;
			//line calculations from col calculations.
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
			/// Left at zero by the constructor, so a record not yet bound to a member carries memId
			/// 0.
			/// </summary>
			public int memId;

			/// <summary>
			/// Only the text fields are initialised; numeric fields and resident rely on the C#
			/// defaults of 0 and false.
			/// </summary>
			public C1065record_IA()
			{
				name = "";
				address = "";
				ssn = "";
				address2 = "";
			}

		}
		#endregion
		#region Created WI objects
		/// <summary>
		/// Wisconsin partnership return. The suffixes _2 and _3 hold further amount columns for the
		/// same form line, and generated marks that the values have been computed.
		/// </summary>
		public class C1065WI
		{
			public bool generated;
			//Code for club type...
			//1-partners none are LLP or LP
			//2-at least one partner is a LLP and the remainder may be any other type of partner
			//3-at least one partner LP and the remainder are partners other than limited partners
			//4-at least one partner LLC member or other non-partner
			//5-other
			public bool c1_partnership;
			/// <summary>
			/// Only one of c1 to c5 is meant to be set; nothing here enforces that.
			/// </summary>
			public bool c2_llp;
			public bool c3_lp;
			public bool c4_llc;
			public bool c5_other;
			// Code for amended or final return 
			public bool c_amended;
			public bool c_final;
			/// <summary>
			/// Counts are plain ints with no check that the nonresident count stays at or below the
			/// total.
			/// </summary>
			public int num_partners;
			public int num_nonres_partners;
			public double line5;
			public double line5_2;
			public double line5_3;

			public double line6;
			public double line6_3;
			
			public double line8;
			public double line8_3;

			public double line9;
			public double line9_3;

			public double line11;
			public double line11_3;
			public double line13a;
			public double line13a_3;
			
			public double line13d;
			public double line13d_3;
			
			public double line16d;
			public double line16d_3;
			
			public double line16l;
			public double line16l_3;

			//balance due
			public bool c_paid;
			// amount paid
			public double line_18a;
			public double line_18a_2;
			public double line_18a_3;

			public double line_18c;
			public double line_18c_3;

			public double line_19a;
			public double line_19a_3;

			public double line_19b;
			public double line_19b_3;

			public double line_20a;
			public double line_20a_2;
			public double line_20a_3;

			public double line_20b;
			public double line_20b_3;

			public double line_21;
			public double line_21_3;

			public double line_22_3;

			// Attachments
			public double att_col1;
			public double att_col2;
			public double att_col3;


			//club info
			public String club_name;
			public String club_ein;
			public String club_address;
			public String club_business_code;
			public String club_city;
			public String club_state;
			public String club_zip;
			public String club_formation_state;
			public String club_formation_year;
			public String contact_person;
			public String contact_phone;
			public String contact_fax;

			/// <summary>
			/// Every text field starts empty so the printer never meets a null; amounts and flags
			/// keep their defaults.
			/// </summary>
			public C1065WI() {
				club_name = "";
				club_ein = "";
				club_address = "";
				club_business_code = "";
				club_city = "";
				club_state = "";
				club_zip = "";
				club_formation_state = "";
				club_formation_year = "";
				contact_person = "";
				contact_phone = "";
				contact_fax = "";
			}
		}
		/// <summary>
		/// Wisconsin partner schedule. The upper group of fields repeats club data on each partner
		/// form, and the lower group is that partner's share.
		/// </summary>
		public class CK1_WI
		{
			//first half of first form to appear on CK-1
			public String club_ein;
			public String club_name;
			public String club_address;
			public String club_city;
			public String club_state;
			public String club_zip;
			/// <summary>
			/// Fixed default printed on every schedule unless a caller overwrites it.
			/// </summary>
			public String irs_center = "Cincinnati, OH";
			
			/// <summary>
			/// Defaults describe a general, domestic partner, and partner_type below starts as
			/// "Individual"; other partner kinds have to be set by hand.
			/// </summary>
			public bool c_general=true;
			public bool c_domestic=true;
			
			//second half of the tax forms...
			public String ssn;
			public String name;
			public String address;
			public String city;
			public String state;
			public String zip;
			public String partner_type="Individual";
			public String res_state;
			/// <summary>
			/// Kept as text so the percentage prints as formatted rather than as a computed double.
			/// </summary>
			public String app_percentage;

			public bool c_limited;
			public double d1_1;
			public double d1_2;
			public double d1_3;
			public double d2_1;
			public double d2_2;
			public double d2_3;
			public bool c_apportionment;
			// Code for amended or final return 
			public bool c_final;
			public bool c_amended;
			// Money stuffs
			public double line5;
			/// <summary>
			/// Fields ending in _4 hold text for the form's table column, not amounts.
			/// </summary>
			public string line5_4; //table help
			public double line5_2;
			public double line5_3;
			public double line6; //interest income
			public string line6_4; //table help
			public double line6_3;
			public double line8; //royalty income
			public string line8_4; //table help
			public double line8_3;
			public double line9; //net short-term capital gain
			public string line9_4; //table help
			public double line9_3;
			public string line11_text; //other desc.
			public double line11; //other income
			public string line11_4; //table help
			public double line11_3;
			public string line13a_text; //section 179 items desc.
			public double line13a; //section 179 itmes
			public string line13a_4; //table help
			public double line13a_3;
			public string line13b_text; //section 179 items a desc.
			public double line13b; //section 179 items a
			public string line13b_4; //table help
			public double line13b_3;
			public string line13c_text; //section 179 items b desc.
			public double line13c; //section 179 items b
			public string line13c_4; //table help
			public double line13c_3;
			public string line16a_text; // Cash distributions desc.
			public double line16a; // Cash distributions
			public string line16a_4; //table help
			public double line16a_3;
			public string line16b_text; // Cash distributions a
			public double line16b; // Cash distributions a
			public string line16b_4; //table help
			public double line16b_3;
			public string line16c_text; //marketable securities distributions desc.
			public double line16c; // marketable securities distributions
			public string line16c_4; //table help
			public double line16c_3;
			public double line18a; // Loss limitations
			public double line18a_2;
			public double line18a_3;
			public double line18b; // Section 465 loss limitations
			public double line18b_2;
			public double line18b_3;
			public double line18c; // Section 704 (d) loss limitations
			public double line18c_2;
			public double line18c_3;
			public double line19a; //recpature of section 179 amounts
			public string line19a_text; //desc...
			public double line19a_2;
			public double line19a_3;
			public string line19b_text; // items affecting partner's share
			public double line19b; // items affecting partner's share
			public double line19b_2;
			public double line19b_3;
			public double line20; //overpayment previously claimed
			public string line20_text; //overpayment desc...
			public double line20_2;
			public double line20_3;
			public double line21; //Recovery of overpayment

			/// <summary>
			/// Defaults to true so a schedule prints unless a caller turns it off.
			/// </summary>
			public bool print = true;
			public int memId;

			/// <summary>
			/// Every string field, including the _4 and _text helpers, starts empty; the fields
			/// with initialisers above keep their given values.
			/// </summary>
			public CK1_WI() {
				club_ein = "";
				club_name = "";
				club_address = "";
				club_city = "";
				club_state = "";
				club_zip = "";
				name = "";
				address = "";
				city = "";
				state = "";
				zip = "";
				ssn = "";
				res_state = "";
				app_percentage = "";
				line5_4 = "";
				line6_4 = "";
				line8_4 = "";
				line9_4 = "";
				line11_text = "";
				line11_4 = "";
				line13a_text = "";
				line13a_4 = "";
				line13b_text = "";
				line13b_4 = "";
				line13c_text = "";
				line13c_4 = "";
				line16a_text = "";
				line16a_4 = "";
				line16b_text = "";
				line16b_4 = "";
				line16c_text = "";
				line16c_4 = "";
				line19a_text = "";
				line19b_text = "";
				line20_text = "";
			}
		}
		#endregion
		#region Created IN objects
		/// <summary>
		/// Indiana partnership return; the tax-year start and end dates are split into separate
		/// text parts the way the form lays them out.
		/// </summary>
		public class C65IN
		{
			public bool generated;
			public bool c_llc;
			public bool c_amended;
			public bool c_final;
			public bool c_initial;
			public bool c_cash;
			public bool c_extension;
			public bool c_member_of_other;
			public int num_partners;
			public int num_nonres_partners;

			/// <summary>
			/// Form line amounts; they stay zero until the Indiana printer fills them.
			/// </summary>
			public double line1;
			public double line2e;
			public double line2g;
			public double line3;
			public double line4;



			//Club Information
			public String club_name;
			public String club_ein;
			public String club_address;
			public String club_business_code;
			public String club_city;
			public String club_state;
			public String club_zip;
			public String club_phone;
			public String club_county;
			public String club_founding_state;
			public String club_founding_year;
			public String initial_return_year;
			public String year_start_month;
			public String year_start_day;
			public String year_end_month;
			public String year_end_day;
			public String year_end_year;
			

			public C65IN() {
				club_name = "";
				club_ein = "";
				club_address = "";
				club_business_code = "";
				club_city = "";
				club_state = "";
				club_zip = "";
				club_phone = "";
				club_county = "";
				club_founding_state = "";
				club_founding_year = "";
				initial_return_year = "";
				year_start_month = "";
				year_start_day = "";
				year_end_month = "";
				year_end_day = "";
				year_end_year = "";
			}
		}
		/// <summary>
		/// Indiana partner schedule; memId ties it to a club member and resident chooses the
		/// resident or nonresident treatment.
		/// </summary>
		public class CK1_IN
		{
			//PAGE 1
			public double percentage; //percentage on side..
			public double line5; // Interest Income 
			public double line6; //dividends
			public double line8; //short-term capital gains
			public double line9a; //section 179 deduction
			public double line11; // Other income
			public double line14; // Earned income ownership
			public double line15_2e; //section 43-sched E income
						
			//PAGE 2
			public double line15a; //Cash + Wire Transfers etc...
			
			public bool resident;//whether they are a resident or not.
			public int memId;

			//Club Information
			public String year_start_month;
			public String year_start_day;
			public String year_end_month;
			public String year_end_day;
			public String year_end_year;
			//B club ein
			public String club_ein;
			//C club name
			public String club_name;
			//Partner information:
			//Filer's DTIN
			public String ssn;
			//Filer's First Name
			public String first_name;
			//Filers Last name
			public String last_name;
			//State
			public String state;


			/// <summary>
			/// Kept as text, so a blank withholding prints blank rather than 0.
			/// </summary>
			public String tax_withheld;



			/// <summary>
			/// Defaults to true, so every schedule prints unless a caller excludes it.
			/// </summary>
			public bool print = true;

			public CK1_IN()
			{
				year_start_month = "";
				year_start_day = "";
				year_end_month = "";
				year_end_day = "";
				year_end_year = "";
				club_ein = "";
				club_name = "";
				ssn = "";
				first_name = "";
				last_name = "";
				state = "";
				tax_withheld = "";
			}
		}
		#endregion
	}
}
