/*
 * Defines data holders, nested in the partial report class, that carry the values printed on tax
 * forms and their per-partner schedules. Each class is a set of public fields with defaults and no
 * logic, so the code that fills them decides every value. C1065IA alone owns a collection:
 * addPartner stores a field-by-field copy of each C1065record_IA, and getNumOfPartners with
 * getPartner read the copies back by index in insertion order. C1065WI, CK1_WI, C65IN and CK1_IN
 * share no state and need no order of calls.
 */
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2012 : Report
    {

        /// <summary>
        /// Holds the header values, totals and partner rows for one return; a new instance has zero
        /// amounts, empty strings and no partners.
        /// </summary>
        public class C1065IA
        {
            public bool generated = false;
            public string club_name = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            public string club_ein = "";
            public string date_started = "";
            /// <summary>
            /// A fresh instance starts marked as a partnership with llc and llp false; these are
            /// independent bools, so nothing here stops both partnership and llc from being set.
            /// </summary>
            public bool partnership = true;
            /// <summary>
            /// The resident and non-resident counts are plain fields that are not derived from the
            /// partners list, so they stay at 0 unless set separately.
            /// </summary>
            public int residents = 0;
            public int non_residents = 0;
            public bool llc = false;
            public double line1 = 0;
            public double line2 = 0;
            public double line4 = 0;
            public double line5 = 0;
            public double line7 = 0;
            public double line8 = 0;
            public double line9 = 0;
            public double income_3y_ago = 0;
            public double income_2y_ago = 0;
            public double income_1y_ago = 0;
            public double col5_sum = 0;
            public double col6_sum = 0;
            public double col7_sum = 0;
            public string contact_person = "";
            public string contact_person_phone = "";
            public bool address_change = false;
            public bool amended = false;
            /// <summary>
            /// num_of_partners is separate from getNumOfPartners: adding partners does not change
            /// it, so the two counts can differ.
            /// </summary>
            public int num_of_partners = 0;
            public bool llp = false;
            public bool income_within_iowa = false;
            public bool rent_within_iowa = false;
            public bool other_activity = false;
            /// <summary>
            /// The list is non-generic but private and filled only by addPartner, so every element
            /// is a C1065record_IA and the cast in getPartner holds.
            /// </summary>
            private System.Collections.ArrayList partners = new System.Collections.ArrayList();

            /// <summary>
            /// Copies all twenty fields into a new record, so the caller can reuse or change its
            /// own object after the call without altering the stored row; strings are immutable, so
            /// a shallow copy is enough. Duplicates are not checked, and a null argument throws
            /// NullReferenceException on the first read.
            /// </summary>
            public void addPartner(C1065record_IA _record)
            {
                C1065record_IA rec = new C1065record_IA();
                rec.name = _record.name;
                rec.address = _record.address;
                rec.address2 = _record.address2;
                rec.resident = _record.resident;
                rec.ssn = _record.ssn;
                rec.percent = _record.percent;
                rec.col5 = _record.col5;
                rec.col6 = _record.col6;
                rec.col7 = _record.col7;
                rec.line5 = _record.line5;
                rec.line6 = _record.line6;
                rec.line8 = _record.line8;
                rec.line9 = _record.line9;
                rec.line10 = _record.line10;
                rec.line11 = _record.line11;
                rec.line13 = _record.line13;
                rec.line17 = _record.line17;
                rec.line18 = _record.line18;
                rec.line19 = _record.line19;
                rec.memId = _record.memId;
                this.partners.Add(rec);
            }
            /// <summary>
            /// Valid indexes run from 0 to getNumOfPartners() - 1; anything else makes ArrayList
            /// throw ArgumentOutOfRangeException. The stored copy itself is returned, so changes
            /// made through it do change the list's row.
            /// </summary>
            public C1065record_IA getPartner(int i)
            {
                return (C1065record_IA)this.partners[i];
            }

            /// <summary>
            /// Grows by exactly one per addPartner call and never shrinks, since nothing removes
            /// entries.
            /// </summary>
            public int getNumOfPartners()
            {
                return this.partners.Count;
            }
        }

        /// <summary>
        /// One partner row; every amount starts at 0 and every string at "", so unfilled fields
        /// print as blank or zero.
        /// </summary>
        public class C1065record_IA
        {
            public string name = "";
            public string address = "";
            public bool resident = false;
            public string ssn = "";
            public double percent = 0;
            public double col5 = 0;
            public double col6 = 0;
            public double col7 = 0;
            public double line5 = 0;
            public double line6 = 0;
            public double line8 = 0;
            public double line9 = 0;
            public double line10 = 0;
            public double line11 = 0;
            public double line13 = 0;
            public double line17 = 0;
            public double line18 = 0;
            public double line19 = 0;
            /// <summary>
            /// Integer key carried with the row; nothing here checks it against anything.
            /// </summary>
            public int memId = 0;
            public string address2 = "";
        }

        /// <summary>
        /// A flat set of fields with no methods; amounts ending in _2 or _3 sit beside the base
        /// field of the same name, and nothing here sums or relates them.
        /// </summary>
        public class C1065WI
        {
            public bool generated = false;
            public string club_name = "";
            public string club_ein = "";
            public string club_address = "";
            public string club_business_code = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            /// <summary>
            /// The five c1_ to c5_ flags are separate bools that all start false, so nothing here
            /// keeps exactly one of them set.
            /// </summary>
            public bool c1_partnership = false;
            public bool c2_llp = false;
            public bool c3_lp = false;
            public bool c4_llc = false;
            public bool c5_other = false;
            public bool c_amended = false;
            public bool c_final = false;
            public string club_formation_state = "";
            public string club_formation_year = "";
            /// <summary>
            /// Both partner counts are plain ints set by the caller, not taken from any partner
            /// list.
            /// </summary>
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
            public double line_22_3 = 0;
            public double att_col1 = 0;
            public double att_col2 = 0;
            public double att_col3 = 0;
            public string contact_person = "";
            public string contact_phone = "";
            public string contact_fax = "";
        }

        /// <summary>
        /// Unlike the other holders, a fresh instance is not blank: irs_center, partner_type,
        /// c_general, c_domestic and print all start with non-empty or true values, so a caller
        /// only has to override them when they differ.
        /// </summary>
        public class CK1_WI
        {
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
            public string irs_center = "Cincinnati, OH";
            public bool c_general = true;
            public bool c_limited = false;
            public bool c_domestic = true;
            public string partner_type = "Individual";
            public string res_state = "";
            /// <summary>
            /// app_percentage and the fields ending in _4 or _text are strings, not numbers, so
            /// they carry text already formatted for printing.
            /// </summary>
            public string app_percentage = "";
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
            public string line5_4 = "";
            public double line5_2 = 0;
            public double line5_3 = 0;
            public double line6 = 0;
            public string line6_4 = "";
            public double line6_3 = 0;
            public double line8 = 0;
            public string line8_4 = "";
            public double line8_3 = 0;
            public double line9 = 0;
            public string line9_4 = "";
            public double line9_3 = 0;
            public double line11 = 0;
            public string line11_text = "";
            public string line11_4 = "";
            public double line11_3 = 0;
            public double line13a = 0;
            public string line13a_text = "";
            public string line13a_4 = "";
            public double line13a_3 = 0;
            public double line13b = 0;
            public string line13b_text = "";
            public string line13b_4 = "";
            public double line13b_3 = 0;
            public double line13c = 0;
            public string line13c_text = "";
            public string line13c_4 = "";
            public double line13c_3 = 0;
            public double line16a = 0;
            public string line16a_text = "";
            public string line16a_4 = "";
            public double line16a_3 = 0;
            public double line16b = 0;
            public string line16b_text = "";
            public string line16b_4 = "";
            public double line16b_3 = 0;
            public double line16c = 0;
            public string line16c_text = "";
            public string line16c_4 = "";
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
            public string line19a_text = "";
            public double line19a_2 = 0;
            public double line19a_3 = 0;
            public double line19b = 0;
            public string line19b_text = "";
            public double line19b_2 = 0;
            public double line19b_3 = 0;
            public double line20 = 0;
            public string line20_text = "";
            public double line20_2 = 0;
            public double line20_3 = 0;
            public double line21 = 0;
            /// <summary>
            /// memId ties the schedule to a member record, and print starts true, so every new
            /// schedule is selected for printing until a caller clears it.
            /// </summary>
            public int memId = 0;
            public bool print = true;
        }

        /// <summary>
        /// Dates are kept as separate month, day and year strings rather than a DateTime, so
        /// nothing here validates them or checks that start comes before end.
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
            public bool c_llc = false;
            public bool c_amended = false;
            public bool c_final = false;
            public bool c_initial = false;
            public string initial_return_year = "";
            public string club_phone = "";
            public string club_county = "";
            public string club_founding_state = "";
            public string club_founding_year = "";
            public string year_start_month = "";
            public string year_start_day = "";
            public string year_end_month = "";
            public string year_end_day = "";
            public string year_end_year = "";
            public bool c_cash = false;
            public bool c_extension = false;
            public bool c_member_of_other = false;
            /// <summary>
            /// As in the other holders, these counts are set independently and are not derived from
            /// any stored partner data.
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
        /// One partner schedule; it repeats the period fields of C65IN as its own copies, so they
        /// must be filled for each instance.
        /// </summary>
        public class CK1_IN
        {
            public string year_start_month = "";
            public string year_start_day = "";
            public string year_end_month = "";
            public string year_end_day = "";
            public string year_end_year = "";

            /// <summary>
            /// percentage is a double while tax_withheld is a string, so only the numeric fields
            /// can be used in arithmetic without parsing.
            /// </summary>
            public double percentage = 0;
            public double line5 = 0;
            public double line6 = 0;
            public double line8 = 0;
            public double line9a = 0;
            public double line11 = 0;
            public double line14 = 0;
            public double line15_2e = 0;
            public double line15a = 0;
            public string club_ein = "";
            public string club_name = "";
            public string ssn = "";
            public string first_name = "";
            public string last_name = "";
            public string state = "";
            public bool resident = false;
            public string tax_withheld = "";
            public int memId = 0;
            /// <summary>
            /// print starts true, so a new schedule is selected for printing until a caller sets it
            /// to false.
            /// </summary>
            public bool print = true;
        }

    }
}
