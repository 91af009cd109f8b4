/*
 * Holds the field values for a Wisconsin partnership return (C1065WI) and for each partner's
 * schedule (CK1_WI), nested in the partial ReportTaxPrinter2007 class. Both are plain holders with
 * only public fields and no methods, so whatever fills them and whatever prints them share the
 * same instances directly. Strings start empty rather than null, numbers start at zero, and most
 * flags start false, with a few noted defaults. Fields named lineN hold amounts under a form line
 * label, and suffixes such as _2, _3, _4 and _text carry further values for that same label.
 */
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2007 : Report
    {
        /// <summary>
        /// Club-level data for the return: entity-type checkboxes, identity and address, partner
        /// counts, contact details, and amounts grouped by form part.
        /// </summary>
        public class C1065WI	// Click Form options button  while selecting the tax form in Tax Tab
        {
            /// <summary>
            /// Starts false; no code in this class sets it.
            /// </summary>
            public bool generated;

            // page1 part 1  left column  set in Form options dialog
            public bool c1_partnership;
            public bool c2_llp;
            public bool c3_lp;
            public bool c4_llc;
            public bool c5_other;
            /// <summary>
            /// Initialised to empty so string fields can be printed or concatenated without null
            /// checks.
            /// </summary>
            public string club_name = "";
            public string club_ein = "";
            public string club_address = "";
            public string club_business_code = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            public string club_formation_state = "";
            public string club_formation_year = "";
            public bool c_amended;
            public bool c_final;
            /// <summary>
            /// Both partner counts default to 0 until set.
            /// </summary>
            public int num_partners;
            public int num_nonres_partners;
            public string contact_person = "";
            public string contact_phone = "";
            public string contact_fax = "";

            // page1 part 1 right column data from ly
            public double line5;
            /// <summary>
            /// Each base line value is followed by its column variants under the same label; they
            /// default to 0.
            /// </summary>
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
            public bool c_paid;

            // page1 part 3 data
            public double line_18a;
            /// <summary>
            /// Part 3 amounts follow the same naming scheme, with suffix _3 present on every label
            /// and _2 only on some.
            /// </summary>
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

            // attach options screen values
            public double att_col1;
            /// <summary>
            /// These three values come from the attach options screen rather than from the form
            /// lines above.
            /// </summary>
            public double att_col2;
            public double att_col3;
        }

        /// <summary>
        /// Per-partner data for one schedule: club and partner identity, partner classification,
        /// and line amounts. Several lines also carry a _text description and a _4 string next to
        /// the numbers.
        /// </summary>
        public class CK1_WI	// Click Form options button  while selecting the tax form in Tax Tab
        {
            public bool c_limited;
            /// <summary>
            /// The d1 and d2 fields each come in three numbered parts with no label in the code.
            /// </summary>
            public double d1_1;
            public double d1_2;
            public double d1_3;
            public double d2_1;
            public double d2_2;
            public double d2_3;
            public bool c_apportionment;
            public bool c_final;
            public bool c_amended;
            public string club_ein = "";
            public string club_name = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            /// <summary>
            /// Partner identification, kept as a string and defaulting to empty like the other text
            /// fields.
            /// </summary>
            public string ssn = "";
            public int memId;	// we only get it
            public string name = "";
            public string address = "";
            public string city = "";
            public string state = "";
            public string zip = "";
            /// <summary>
            /// One of the few strings with a non-empty default, so it prints something even when
            /// never set.
            /// </summary>
            public string irs_center = "Cincinnati, OH";
            // Part 2
            public bool c_general = true;
            public bool c_domestic = true;
            /// <summary>
            /// partner_type likewise starts with a fixed text instead of empty.
            /// </summary>
            public string partner_type = "Individual";
            public string res_state = "";
            public string app_percentage = "";
            public double line5;
            public double line5_2;
            public double line5_3;
            /// <summary>
            /// The _4 fields are strings, not numbers, unlike the _2 and _3 amounts on the same
            /// line.
            /// </summary>
            public string line5_4 = "";
            public double line6;
            public double line6_3;
            public string line6_4 = "";
            public double line8;
            public double line8_3;
            public string line8_4 = "";
            public double line9;
            public double line9_3;
            public string line9_4 = "";
            public double line11;
            public double line11_3;
            /// <summary>
            /// _text fields hold a description printed beside the line's amount and default to
            /// empty.
            /// </summary>
            public string line11_text = "";
            public string line11_4 = "";
            public double line13a;
            public double line13a_3;
            public string line13a_text = "";
            public string line13a_4 = "";
            public double line13b;
            public double line13b_3;
            public string line13b_text = "";
            public string line13b_4 = "";
            public double line13c;
            public double line13c_3;
            public string line13c_text = "";
            public string line13c_4 = "";
            public double line16a;		//	Q14 Credit for federal tax paid on capital gains (15% for taxable years
            public double line16a_3;	//		beginning before January 1, 2008 and 20% for taxable years beginning
            public string line16a_text = "";	//	after December 31, 2008) A4089
            public string line16a_4 = "";		//	j16a
            public double line16b;	//	Q17 Credit for sale or exchange or disposition of Wisconsin agricultural land  A4154
            public double line16b_3;	//	j16b
            public string line16b_text = "";
            public string line16b_4 = "";
            public double line16c;	//	Q20 Credit for other refundable credits not otherwise listed on Wis. K-1, Schedule A.
            public double line16c_3;	//	j16c
            public string line16c_text = "";
            public string line16c_4 = "";	//	Attachment to Wis. Schedule K-1, pages 2 and 3
            public double line18a;
            public double line18a_2;
            public double line18a_3;
            public double line18b;
            public double line18b_2;
            public double line18b_3;
            public double line18c;
            public double line18c_2;
            public double line18c_3;
            public double line19a;
            public double line19a_2;
            public double line19a_3;
            public string line19a_text = "";
            public double line19b;
            public double line19b_2;
            public double line19b_3;
            public string line19b_text = "";
            public double line20;
            public double line20_2;
            public double line20_3;
            public string line20_text = "";
            /// <summary>
            /// line21 has a single amount with no column variants or text.
            /// </summary>
            public double line21;
            /// <summary>
            /// Defaults to true; unlike the other flags, it must be cleared explicitly.
            /// </summary>
            public bool print = true;		// client enters that "preparer is a paid preparer..."
        }

    }
}
