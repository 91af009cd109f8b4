using System;
using System.Data;
using System.Windows;
using System.Collections;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2008 : Report
    {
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
            public bool c1_partnership = false;
            public bool c2_llp = false;
            public bool c3_lp = false;
            public bool c4_llc = false;
            public bool c5_other = false;
            public string club_formation_state = "";
            public string club_formation_year = "";
            public bool c_amended = false;
            public bool c_final = false;
            public int num_partners = 0;
            public int num_nonres_partners = 0;

            public string contact_person = "";
            public string contact_phone = "";
            public string contact_fax = "";

            public double line5 = 0.0; // investment income
            public double line5_2 = 0.0; // interest income
            public double line5_3 = 0.0; // dividend income
            public double line6 = 0.0; // federal tax paid
            public double line6_3 = 0.0; // wi tax paid
            public double line8 = 0.0; // fees
            public double line8_3 = 0.0; // wi fees
            public double line9 = 0.0; // exp except 10
            public double line9_3 = 0.0; // wi exp
            public double line11 = 0.0; // subtotal 5-10
            public double line11_3 = 0.0; // wi 5-10
            public double line13a = 0.0; // quali appreciated
            public double line13a_3 = 0.0; // wi 
            public double line13d = 0.0; // total capital gain
            public double line13d_3 = 0.0; // wi
            public double line16d = 0.0; // Total distributions
            public double line16d_3 = 0.0; // wi
            public double line16l = 0.0; // Total ending capital
            public double line16l_3 = 0.0; // wi
            public bool c_paid = false;

            public double line_18a = 0.0; // subtraction to WI income = Interest from US obligations
            public double line_18a_2 = 0.0; // subtraction to WI income = Other nontaxable income
            public double line_18a_3 = 0.0; // wi total
            public double line_18c = 0.0; // Computation of total other additions

            public double line_18c_3 = 0.0; // wi total

            public double line_19a = 0.0; // Double weighted sales factor
            public double line_19a_3 = 0.0; // wi total
            public double line_19b = 0.0; // allocation of interest & dividend income
            public double line_19b_3 = 0.0; // wi total

            public double line_20a = 0.0; // Wisconsin tax
            public double line_20a_2 = 0.0;
            public double line_20a_3 = 0.0;
            public double line_20b = 0.0;
            public double line_20b_3 = 0.0;
            public double line_21 = 0.0;
            public double line_21_3 = 0.0;

            public double line_22_3 = 0.0;

            public double att_col1 = 0.0; // washington 
            public double att_col2 = 0.0; // minnesota
            public double att_col3 = 0.0; // illinois
        }
        
        public class CK1_WI
        {
            public bool c_limited = false; // not an LLC
            public double d1_1 = 0.0; // percentages
            public double d1_2 = 0.0; // percentages
            public double d1_3 = 0.0; // percentages
            public double d2_1 = 0.0; // sharing ratios
            public double d2_2 = 0.0; // sharing ratios
            public double d2_3 = 0.0; // sharing ratios
            public bool c_apportionment = false; 
            public bool c_final = false;
            public bool c_amended = false;
            public double line5 = 0.0;
            public double line5_2 = 0.0;
            public double line5_3 = 0.0;

            public double line6 = 0.0;
            public double line6_3 = 0.0;

            public double line8 = 0.0;
            public double line8_3 = 0.0;

            public double line9 = 0.0;
            public double line9_3 = 0.0;
            public double line11 = 0.0;
            public double line11_3 = 0.0;
            public double line13a = 0.0;
            public double line13a_3 = 0.0;
            public double line13b = 0.0;
            public double line13b_3 = 0.0;
            public double line13c = 0.0;
            public double line13c_3 = 0.0;
            public double line16a = 0.0;
            public double line16a_3 = 0.0;
            public double line16b = 0.0;
            public double line16b_3 = 0.0;
            public double line16c = 0.0;
            public double line16c_3 = 0.0;
            public double line18a = 0.0;
            public double line18a_2 = 0.0;
            public double line18a_3 = 0.0;
            public double line18b = 0.0;
            public double line18b_2 = 0.0;
            public double line18b_3 = 0.0;
            public double line18c = 0.0;
            public double line18c_2 = 0.0;
            public double line18c_3 = 0.0;
            public double line19a = 0.0;
            public double line19a_2 = 0.0;
            public double line19a_3 = 0.0;
            public double line19b = 0.0;
            public double line19b_2 = 0.0;
            public double line19b_3 = 0.0;
            public double line20 = 0.0;
            public double line20_2 = 0.0;
            public double line20_3 = 0.0;
            public double line21 = 0.0;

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

            public string irs_center = "Cincinnati, OH";
            public bool c_general = true;
            public bool c_domestic = true;
            public string partner_type = "Individual";
            public string res_state = "";
            public string app_percentage = "";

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

            public bool print = true;
        }

        public class C65IN
        {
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

            public double line1 = 0.0;
            public double line2e = 0.0;
            public double line2g = 0.0;
            public double line3 = 0.0;
            public double line4 = 0.0;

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
        }

        public class CK1_IN
        {
            public double percentage = 0.0;
            public double line5 = 0.0;
            public double line6 = 0.0;
            public double line8 = 0.0;
            public double line9a = 0.0;
            public double line11 = 0.0;
            public double line14 = 0.0;
            public double line15_2e = 0.0;
            public double line15a = 0.0;
            public bool resident = false;

            public int memId = 0;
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

            public bool print = true;
        }
    }
}
