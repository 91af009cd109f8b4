/*
 * Builds a PA partnership return (C1065PA) and one CK1_PA record per member from the club's
 * distribution totals, per-member allocations and user-entered amounts, and reads stored copies of
 * both back from the database. CalculateReportPA first calls Load to fill a C1065 and a CSchedD,
 * then reads category totals through GetDistributionTotal and fills the return part by part, each
 * later line derived from earlier ones. It then walks Members, computes ownership percentages and
 * resident or nonresident amounts, and adds each record to K1s. get1065_PA and getK1_PA each read
 * at most one stored row into a new object, and AlreadyGenerated_PA checks only whether the club's
 * return row exists.
 */
using System;
using System.Web;
using System.Collections;
using System.Data;
using JalmeTro;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2012 : Report
    {
        // PA
        public void CalculateReportPA(
            string ClubName,
            string EIN,
            string Street,
            string City,
            string State,
            string Zip,
            DateTime ClubStartDate,
            int PartnershipType,
            string AccountNum,
            bool Amended,
            bool Final,
            bool Initial,
            bool AddressChange,
            //year
            string InterestUS, 
            string InterestPA, 
            string DividendUS,
            string DividendPA,
            string Gain,
            bool C2, bool C3, bool C4, bool C5, bool C6, bool C7, bool C8, bool C9, bool C10, bool C11,
            // preparer SSN
            String preparer_ssn,
            Hashtable ssnmembers,
            Hashtable residents,

            //outputs
            out C1065PA i1065,
            out ArrayList K1s


            ) {


            // Load fills these two objects. Only iSchedD.gain_dis is read later, both for the
            // return and again inside the member loop, so Load must run before any of those
            // parses.
            C1065 iCap = new C1065();
            CSchedD iSchedD = new CSchedD();
            this.Load(iCap, iSchedD);

            // Each total comes from GetDistributionTotal for one distribution category. Dividends
            // add the regular and money-market categories together. The expense total is negated,
            // so it holds the opposite sign from what GetDistributionTotal returns.
            double div_xempt_int = GetDistributionTotal(TAccount.DIST_INTEREST);
            double div_div = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double div_q_div = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
            double div_STCG = GetDistributionTotal(TAccount.DIST_US_STCG);
            double div_LTCG = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double div_STCGa = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
            double div_LTCGa = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
            double div_5YCG = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double div_ded = GetDistributionTotal(TAccount.DIST_CHARITY);
            double div_fn_int = GetDistributionTotal(TAccount.DIST_INCOME);
            double div_exp = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            double div_fed = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double div_fi = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
            double div_oexp = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
           
            double totalCashWithdrawn = TotalCashWithdrawn;
            double totalStockWithdrawn = TotalStockWithdrawn;
            // Nondeductible expense is taken out of totalDistributed. The result becomes line10
            // below, and line12 compares it with the income on line9.
            double totalIncDistribution = totalDistributed - div_oexp;

            // SSN
            String preparer_clean = "";
            // Keeps digits only, so "123-45-6789" becomes "123456789". An input with no digits
            // leaves an empty string.
            foreach (char c in preparer_ssn) {
                if (c >= '0' && c <= '9') {
                    preparer_clean += c;
                }
            }

            i1065 = new C1065PA();

            i1065.preparer_ssn = preparer_clean;

            i1065.club_name = ClubName;
            i1065.club_address = Street;
            i1065.club_city = City;
            i1065.club_state = State;
            i1065.club_zip = Zip;
            // The "MMddyyyy" pattern always gives eight digits: two for the month, two for the day
            // and four for the year, with no separators.
            i1065.start_date = ClubStartDate.ToString("MMddyyyy");

            // Dashes are removed, the first two characters go to club_ein1 and the rest to
            // club_ein2, so "12-3456789" gives "12" and "3456789". With fewer than two characters
            // neither part is set, and with exactly two only club_ein1 is set.
            EIN = EIN.Replace("-", "");
            if (EIN.Length >= 2){
                i1065.club_ein1 = EIN.Substring(0, 2);
            }
            if (EIN.Length > 2) {
                i1065.club_ein2 = EIN.Substring(2, EIN.Length - 2);
            }

            i1065.c_amended = Amended;
            i1065.c_final = Final;
            i1065.c_initial = Initial;
            i1065.c_addresschange = AddressChange;

            // These two flags are always set true and depend on no input.
            i1065.c_p65 = true;
            i1065.c_cash = true;

            // The short-year flag comes from CalculateNextYearShortReturn, and the same value is
            // copied onto every member record further down.
            i1065.c_short_year = CalculateNextYearShortReturn;

            // from setup
            i1065.pa_account = AccountNum;

            i1065.naic_code = "525990";

            // The chained assignment sets all three blank flags to true.
            i1065.pd2_c_blank =
            i1065.pd3_c_blank =
            i1065.pd4_c_blank = true;


            // Pass1 calc
            i1065.pa_line1 = div_xempt_int;
            i1065.pa_line3 = i1065.pa_line1;

            double InterestPAAmt = 0.0;
            // TryParse sets the out value to 0 when parsing fails, so an empty or non-numeric
            // InterestPA counts as 0 and no exception is raised. The same holds for every TryParse
            // in this method.
            Double.TryParse(InterestPA, out InterestPAAmt);
            i1065.pa_line4 = InterestPAAmt;
            // Example: interest 100 and InterestPA 20 give pa_line6 = 120. With InterestUS 30,
            // pa_line8 = 120 - 30 = 90.
            i1065.pa_line6 = InterestPAAmt + div_xempt_int;

            double InterestUSAmt = 0.0;
            Double.TryParse(InterestUS, out InterestUSAmt);
            i1065.pa_line7 = InterestUSAmt;
            i1065.pa_line8 = InterestPAAmt + div_xempt_int - InterestUSAmt;

            // A nonzero pa_line4 (from InterestPA) sets pa_us_interest_message, and a nonzero
            // pa_line7 (from InterestUS) sets pa_pa_interest_message. If a value is zero, its
            // message is not assigned here.
            if (i1065.pa_line4 != 0.0) {
                i1065.pa_us_interest_message = "SEE ATTACHED STATEMENT";
            }
            if (i1065.pa_line7 != 0.0) {
                i1065.pa_pa_interest_message = "SEE ATTACHED STATEMENT";
            }

            i1065.pb_line1 = div_div;
            i1065.pb_line3 = i1065.pb_line1;

            
            double DividendPAAmt = 0.0;
            Double.TryParse(DividendPA, out DividendPAAmt);
            i1065.pb_line4 = DividendPAAmt;

            double GainDividendAmt = 0.0;
            // gain_dis is held as a string on iSchedD and is parsed here. If it can't be parsed,
            // the amount is 0, which then flows into pb_line6, pm1_line8d and pd1_line7.
            Double.TryParse(iSchedD.gain_dis, out GainDividendAmt); // gdisCapShortValue
            i1065.pb_line6 = GainDividendAmt;

            // Example: dividends 200, DividendPA 10 and gain 50 give pb_line7 = 260. With
            // DividendUS 40, pb_line9 = 260 - 40 = 220.
            i1065.pb_line7 = div_div + DividendPAAmt + GainDividendAmt;

            double DividendUSAmt = 0.0;
            Double.TryParse(DividendUS, out DividendUSAmt);
            i1065.pb_line8 = DividendUSAmt;
            i1065.pb_line9 = div_div + DividendPAAmt + GainDividendAmt - DividendUSAmt;

            // Same pattern as for interest: pb_line4 (DividendPA) sets the US message and pb_line8
            // (DividendUS) sets the PA message.
            if (i1065.pb_line4 != 0.0) {
                i1065.pb_us_dividend_message = "SEE ATTACHED STATEMENT";
            }
            if (i1065.pb_line8 != 0.0) {
                i1065.pb_pa_dividend_message = "SEE ATTACHED STATEMENT";
            }
            
            
            // part 2
            i1065.pm1_line4a =
            i1065.pm1_line4c = div_xempt_int;

            i1065.pm1_line5a =
            i1065.pm1_line5d = div_div;

            i1065.pm1_line7a =
            i1065.pm1_line7e = div_STCG;

            // Long-term gain stays whole in column a, while column d carries only the parsed
            // gain_dis amount.
            i1065.pm1_line8a = div_LTCG;
            i1065.pm1_line8d = GainDividendAmt;

            double StateGainLossAmt = 0.0;
            Double.TryParse(Gain, out StateGainLossAmt);
            // Example: LTCG 500, gain_dis 50 and Gain 100 give pm1_line8e = 500 - 50 - 100 = 350.
            // A large Gain can make this negative.
            i1065.pm1_line8e = i1065.pm1_line8a
                - i1065.pm1_line8d
                - StateGainLossAmt;

            i1065.pm1_line11a =
            i1065.pm1_line11c = div_fn_int;

            // Column a sums interest, dividends, short-term gain, long-term gain and other income.
            // The other columns sum only the lines that carry a value in that column.
            i1065.pm1_line12a =
                i1065.pm1_line4a +
                i1065.pm1_line5a +
                i1065.pm1_line7a +
                i1065.pm1_line8a +
                i1065.pm1_line11a;
            i1065.pm1_line12c =
                i1065.pm1_line4c
                + i1065.pm1_line11c;
            i1065.pm1_line12d =
                i1065.pm1_line8d
                + i1065.pm1_line5d;
            i1065.pm1_line12e =
                i1065.pm1_line7e
                + i1065.pm1_line8e;

            // PD-41 Part 1
            i1065.pd1_line3 = i1065.pm1_line7a;
            i1065.pd1_line4 = i1065.pm1_line8a;
            i1065.pd1_line7 = i1065.pm1_line8d;
            i1065.pd1_line8 = i1065.pd1_line3 + i1065.pd1_line4 - i1065.pd1_line7;
            i1065.pd1_line10 = i1065.pd1_line8;
            i1065.pd1_line12 = i1065.pd1_line10;
            i1065.pd1_line14 = i1065.pd1_line12;
            i1065.pd1_line16 = i1065.pd1_line14;
            i1065.pd1_line17 = i1065.pd1_line16;
            i1065.pd1_line18 = i1065.pd1_line16 - i1065.pd1_line17;

            // Part 3
            i1065.line3 = i1065.pa_line8;
            i1065.line4 = i1065.pb_line9;
            i1065.line5b = i1065.pd1_line16;
            // line9 totals net interest (pa_line8), net dividends (pb_line9) and net gain
            // (pd1_line16). line11 copies it, and line12 = totalIncDistribution - line9, which is
            // positive when recorded distributions exceed that income.
            i1065.line9 = i1065.line3 + i1065.line4 + i1065.line5b;
            i1065.line10 = totalIncDistribution;
            i1065.line11 = i1065.line9;
            i1065.line12 = i1065.line10 - i1065.line11;

            // Part 4
            i1065.line15 = totalCashWithdrawn + totalStockWithdrawn; // Prior Year Distributed net proceeds withdrawals

            // PA 65 continued
            i1065.c2 = C2;
            // Checkbox answers c2 to c11 pass straight from the parameters onto the return.
            i1065.c3 = C3;
            i1065.c4 = C4;
            i1065.c5 = C5;
            i1065.c6 = C6;
            i1065.c7 = C7;
            i1065.c8 = C8;
            i1065.c9 = C9;
            i1065.c10 = C10;
            i1065.c11 = C11;


            // Memebers
            K1s = new ArrayList();

            // Builds one CK1_PA per key in Members, casting each value to DistMember. K1s ends
            // with one entry per member, and callers must cast its items back to CK1_PA.
            foreach (int memId in Members.Keys) {
                DistMember m = (DistMember) Members[memId];
                CK1_PA k1 = new CK1_PA();
                // Calc members units
                double startUnits = this.totalStartUnits;
                // Club-wide unit totals are the same on every pass. End totals below 0.003,
                // including negative ones, are treated as 0, so tiny leftovers produce 0% instead
                // of inflated percentages.
                double endUnits = this.totalEndUnits;
                if (endUnits < 0.003) {
                    endUnits = 0.0;
                }
                double startUnitsPlusAnnounced = this.totalStartUnitsPlusAnnounced;
                double endUnitsPlusAnnounced = this.totalEndUnitsPlusAnnounced;
                if (endUnitsPlusAnnounced < 0.003) {
                    endUnitsPlusAnnounced = 0.0;
                }
                // Percentages are on a 0–100 scale and are 0 when the club total is 0. Example: a
                // member with 25 of 200 units gets 12.5.
                double startUnitsPercentage =
                    (startUnits != 0.0 ?
                    ((100.0 * m.StartUnits) / startUnits) :
                    0.0);
                double unitsPercentage =
                    (endUnits != 0.0 ?
                    ((100.0 * m.EndUnits) / endUnits) :
                    0.0);
                double startUnitsPercentageAnnounced =
                    (startUnitsPlusAnnounced != 0.0 ?
                    ((100.0 * m.StartUnitsPlusAnnounced) / startUnitsPlusAnnounced) :
                    0.0);
                double unitsPercentageAnnounced =
                    (endUnitsPlusAnnounced != 0.0 ?
                    ((100.0 * m.EndUnitsPlusAnnounced) / endUnitsPlusAnnounced) :
                    0.0);

                // Calc members estimated distribution
                double member_div_xempt_int = this.GetMemberAllocation(memId, TAccount.DIST_INTEREST);
                // Member allocations use the same categories as the club totals. Charity and
                // expense are negated, and line16 relies on that sign.
                double member_div_div = this.GetMemberAllocation(memId, TAccount.DIST_DIVIDEND) + GetMemberAllocation(memId, TAccount.DIST_MMDIVIDEND);
                double member_div_q_div = this.GetMemberAllocation(memId, TAccount.DIST_QDIVIDEND);
                double member_div_STCG = this.GetMemberAllocation(memId, TAccount.DIST_US_STCG);
                double member_div_STCGa = this.GetMemberAllocation(memId, TAccount.DIST_US_STCG_POST_55);
                double member_div_LTCG = this.GetMemberAllocation(memId, TAccount.DIST_US_LTCG);
                double member_div_LTCGa = this.GetMemberAllocation(memId, TAccount.DIST_US_LTCG_POST_55);
                double member_div_5YCG = this.GetMemberAllocation(memId, TAccount.DIST_US_5YCG);
                double member_div_fn_int = this.GetMemberAllocation(memId, TAccount.DIST_INCOME);
                double member_div_ded = -this.GetMemberAllocation(memId, TAccount.DIST_CHARITY);
                double member_div_exp = -this.GetMemberAllocation(memId, TAccount.DIST_EXPENSE);
                double member_div_fed = this.GetMemberAllocation(memId, TAccount.DIST_FOREIGN_TAX);
                double member_div_fi = this.GetMemberAllocation(memId, TAccount.DIST_TAX_FREE_INTEREST);
                double member_div_oexp = this.GetMemberAllocation(memId, TAccount.DIST_EXPENSE_NODEDUCT);
                // Withdrawal amounts come from the member record and fill line10 for residents or
                // line8 for nonresidents.
                double member_div_tcWithdrawn = m.CashWithdrawn;
                double member_div_sWithdrawn = m.StockWithdrawn;

                // PD 41
                if (residents.ContainsKey(memId)){
                    // Only whether residents contains the member id matters; the stored value is
                    // never read.
                    k1.res_code = "RI";
                } else {
                    k1.res_code = "NR";
                }

                k1.first_name = m.FirstName;
                k1.last_name = m.LastName;

                // A member SSN from ssnmembers is used only when the record's own SSN is empty,
                // and it is written to m.SSN, which the split below reads.
                if (m.SSN == "" && ssnmembers.ContainsKey(memId)){
                    m.SSN = (String) ssnmembers[memId];
                }

                // Dashes, parentheses and spaces are stripped. Exactly ten remaining characters
                // are regrouped, so "(555) 123 4567" becomes "555-123-4567". Any other length
                // keeps the stripped form.
                k1.phone = m.Phone.Replace("-", "").Replace("(", "").Replace(")", "").Replace(" ", "");
                if (k1.phone.Length == 10) {
                    k1.phone = k1.phone.Substring(0, 3) + "-" + k1.phone.Substring(3, 3) + "-" + k1.phone.Substring(6);
                }

                // Dashes are removed and the string is split 3/2/4. Shorter values fill only the
                // parts they cover: five characters set ssn1 and ssn2, and characters past the
                // ninth are ignored.
                String ssn = m.SSN.Replace("-", "");
                if (ssn.Length >= 3){
                    k1.ssn1 = ssn.Substring(0, 3);
                }
                if (ssn.Length >= 5){
                    k1.ssn2 = ssn.Substring(3, 2);
                }
                if (ssn.Length >= 9){
                    k1.ssn3 = ssn.Substring(5, 4);
                }

                // Street1 and Street2 are joined with a space, which leaves a trailing space when
                // Street2 is empty.
                k1.address = m.Street1 + " " + m.Street2;
                k1.state = m.State;
                k1.city = m.City;
                k1.zip = m.Zip;

                //  pcamdpercent1 Percentage d) Profit - Percentage of ownership during previous tax year:
                k1.d1 = addZeroes((unitsPercentage * 100).ToString("0"), 5); // Percentage Of Ownership
                //  pcamdpercent2 e) Loss - percentage of ownership:
                k1.d2 = addZeroes((unitsPercentage * 100).ToString("0"), 5); // Percentage Of Ownership
                //  pcamdpercent3 f) Capital - percentage of ownership:  
                k1.d3 = addZeroes((unitsPercentageAnnounced * 100).ToString("0"), 5); // Percentage Of Ownership

                // Club identity fields are copied from the return built above, so every member
                // record matches it.
                k1.club_ein1 = i1065.club_ein1;
                k1.club_ein2 = i1065.club_ein2;
                k1.club_name = i1065.club_name;
                k1.club_city = i1065.club_city;
                k1.club_state = i1065.club_state;
                k1.club_zip = i1065.club_zip;
                k1.club_account = AccountNum;
                // The final flag is set when both end-of-year percentages are below 0.02 in
                // absolute value, meaning the member holds essentially no units by either measure.
                k1.c_final = Math.Abs(unitsPercentage) < 0.02 && Math.Abs(unitsPercentageAnnounced) < 0.02;
                k1.c_amended = Amended;
                k1.c_individual = true;
                k1.c_general = true;
                // PartnershipType 1 marks the record as a partnership. Any other value marks it as
                // an LLC, because c_llc is always the opposite of c_partnership.
                k1.c_partnership = PartnershipType == 1;
                k1.c_llc = !k1.c_partnership;
                k1.c_short_year = CalculateNextYearShortReturn;
                if (residents.ContainsKey(memId)){
                    double GainDisMemAmt = 0.0;
                    Double.TryParse(iSchedD.gain_dis, out GainDisMemAmt);

                    // gain_dis is split by each member's share of long-term gain. Example: gain
                    // 50, member LTCG 100 and club LTCG 500 give a share of 10. A zero club LTCG
                    // gives 0, which avoids dividing by zero.
                    double member_div_LTCGdis_share = (div_LTCG == 0.0 ? 0.0 : GainDisMemAmt * member_div_LTCG / div_LTCG);

                    // Column(d)  Partner’s Distibutive Share Items
                    // 2. Interest Income
                    k1.line2 = member_div_xempt_int 
                        + (div_fi == 0.0 ? 0.0 : (member_div_fi / div_fi * i1065.pa_line4)) 
                        - (div_xempt_int == 0.0 ? 0.0 :(member_div_xempt_int / div_xempt_int * i1065.pa_line7));

                    // 3. Ordinary Dividends
                    k1.line3 = member_div_div
                        + (div_fi == 0.0 ? 0.0 : (member_div_fi / div_fi * i1065.pb_line4))
                        + member_div_LTCGdis_share
                        - (div_div == 0.0 ? 0.0 : (member_div_div / div_div * i1065.pb_line8));

                    // 4. Net Short Term Capital Gain
                    k1.line4 = member_div_STCG
                        + member_div_LTCG
                        - member_div_LTCGdis_share;

                    // 10. Contributions during year
                    k1.line10 = member_div_tcWithdrawn + member_div_sWithdrawn;

                    // 16. Income
                    k1.line16 = member_div_xempt_int
                        + member_div_div
                        + member_div_STCG
                        + member_div_LTCG
                        + member_div_fn_int
                        - (member_div_ded + member_div_exp)
                        + member_div_fi
                        - member_div_oexp

                        - k1.line2
                        - k1.line3
                        - k1.line4
                        ;
                }  else {
                    // 8. Balance at beginning for non-residents
                    k1.line8 = member_div_tcWithdrawn + member_div_sWithdrawn;
                }

                // The member id is kept on the record so callers can match each K1s entry to its
                // member.
                k1.memId = memId;
                K1s.Add(k1);
            }
        }

        /// <summary>
        /// Left-pads a string with zeros up to length; strings already at or over length come back
        /// unchanged. The d1–d3 ownership fields use it on percentages multiplied by 100 and
        /// rounded: 12.5% becomes "1250", then "01250", and 100% gives "10000".
        /// </summary>
        private String addZeroes(String line, int length) {
	
	        if (line.Length < length){		
		        // The loop runs length minus the starting length times, adding one "0" in front on
		        // each pass.
		        for (int i = length - line.Length, prepared = 0; prepared < i; prepared++){
			        line = "0" + line;
                }
	        }
	        return line;
        }

        /// <summary>
        /// Reads the stored record for one club and member from the prefixed ICA_TAX12_PA_K1 table,
        /// using parameters rather than pasted values. With no row, the result is a new CK1_PA with
        /// none of these fields set. Phone, club_address, c_short_year and memId are not read back.
        /// </summary>
        public CK1_PA getK1_PA(int MemberID){
            CK1_PA result = new CK1_PA();

            IDbCommand cmdSQL = club.DB.Cmd("select * " +
                "  from " + club.DB.Prefix + "ICA_TAX12_PA_K1 " +
                "  where tpa2_club = " +
                "     @club and tpa2_member=@member");
            club.DB.Param(cmdSQL, "@club", club.ID);
            club.DB.Param(cmdSQL, "@member", MemberID);
            // Only the first row is read, and the using block disposes the reader even when a cast
            // throws.
            using (IDataReader ir = cmdSQL.ExecuteReader()) {
                if (ir.Read()) {
                    result.first_name = (string)ir["tpa2_first_name"];
                    result.last_name = (string)ir["tpa2_last_name"];
                    result.ssn1 = (string) ir["tpa2_ssn1"];
                    result.ssn2 = (string)ir["tpa2_ssn2"];
                    result.ssn3 = (string)ir["tpa2_ssn3"];
                    result.address = (string)ir["tpa2_address"];
                    result.city = (string)ir["tpa2_city"];
                    result.state = (string)ir["tpa2_state"];
                    result.zip = (string)ir["tpa2_zip"];
                    result.club_name = (string)ir["tpa2_club_name"];
                    result.club_ein1 = (string)ir["tpa2_club_ein1"];
                    result.club_ein2 = (string)ir["tpa2_club_ein2"];
                    result.club_city = (string)ir["tpa2_club_city"];
                    result.club_state = (string)ir["tpa2_club_state"];
                    result.club_zip = (string)ir["tpa2_club_zip"];
                    result.club_account = (string)ir["tpa2_club_account"];
                    result.res_code = (string)ir["tpa2_res_code"];
                    result.d1 = (string)ir["tpa2_d1"];
                    result.d2 = (string)ir["tpa2_d2"];
                    result.d3 = (string)ir["tpa2_d3"];
                    // Numeric columns are unboxed as decimal and then converted to double. The
                    // column must therefore hold a decimal value; a DBNull or other boxed type
                    // makes the cast throw.
                    result.line2 = (double)(decimal)(ir["tpa2_line2"]);
                    result.line3 = (double)(decimal)(ir["tpa2_line3"]);
                    result.line4 = (double)(decimal)(ir["tpa2_line4"]);
                    result.line8 = (double)(decimal)(ir["tpa2_line8"]);
                    result.line10 = (double)(decimal)(ir["tpa2_line10"]);
                    result.line16 = (double)(decimal)(ir["tpa2_line16"]);
                    result.c_loss = (bool)(ir["tpa2_c_loss"]);
                    result.c_final = (bool)(ir["tpa2_c_final"]);
                    result.c_amended = (bool)(ir["tpa2_c_amended"]);
                    result.c_individual = (bool)(ir["tpa2_c_individual"]);
                    result.c_general = (bool)(ir["tpa2_c_general"]);
                    result.c_limited = (bool)(ir["tpa2_c_limited"]);
                    result.c_partnership = (bool)(ir["tpa2_c_partnership"]);
                    result.c_llc = (bool)(ir["tpa2_c_llc"]);
                }
            }
            return result;
    }

        /// <summary>
        /// Reads the club's stored return from the prefixed ICA_TAX12_PA_1065 table, at most the
        /// first row. With no row, a blank C1065PA is returned. String, decimal and bool columns
        /// are cast directly, so null values would throw.
        /// </summary>
        public C1065PA get1065_PA(){
            C1065PA result = new C1065PA();

            IDbCommand cmdSQL = club.DB.Cmd("select * " +
                "  from " + club.DB.Prefix + "ICA_TAX12_PA_1065 " +
                "  where tpa1_club = " +
                "     @club");
            club.DB.Param(cmdSQL, "@club", club.ID);
            using (IDataReader ir = cmdSQL.ExecuteReader()) {
                if (ir.Read()) {
                    result.club_ein1 = (string)ir["tpa1_club_ein1"];
                    result.club_ein2 = (string)ir["tpa1_club_ein2"];
                    result.club_name = (string)ir["tpa1_club_name"];
                    result.pa_account = (string)ir["tpa1_pa_account"];
                    result.naic_code = (string)ir["tpa1_naic_code"];
                    result.club_address = (string)ir["tpa1_club_address"];
                    result.club_city = (string)ir["tpa1_club_city"];
                    result.club_state = (string)ir["tpa1_club_state"];
                    result.club_zip = (string)ir["tpa1_club_zip"];
                    result.start_date = (string)ir["tpa1_start_date"];
                    result.line3 = (double) (decimal)(ir["tpa1_line3"]);
                    result.line4 = (double)(decimal)(ir["tpa1_line4"]);
                    result.line5b = (double)(decimal)(ir["tpa1_line5b"]);
                    result.line9 = (double)(decimal)(ir["tpa1_line9"]);
                    result.line10 = (double)(decimal)(ir["tpa1_line10"]);
                    result.line11 = (double)(decimal)(ir["tpa1_line11"]);
                    result.line12 = (double)(decimal)(ir["tpa1_line12"]);
                    result.line15 = (double)(decimal)(ir["tpa1_line15"]);

                    result.c_p65 = (bool)(ir["tpa1_c_p65"]);
                    result.c_cash = (bool)(ir["tpa1_c_cash"]);
                    result.c_initial = (bool)(ir["tpa1_c_initial"]);
                    result.c_final = (bool)(ir["tpa1_c_final"]);
                    result.c_addresschange = (bool)(ir["tpa1_c_addresschange"]);
                    result.c_amended = (bool)(ir["tpa1_c_amended"]);

                    result.c2 = (bool)(ir["tpa1_c2"]);
                    result.c3 = (bool)(ir["tpa1_c3"]);
                    result.c4 = (bool)(ir["tpa1_c4"]);
                    result.c5 = (bool)(ir["tpa1_c5"]);
                    result.c6 = (bool)(ir["tpa1_c6"]);
                    result.c7 = (bool)(ir["tpa1_c7"]);
                    result.c8 = (bool)(ir["tpa1_c8"]);
                    result.c9 = (bool)(ir["tpa1_c9"]);
                    result.c10 = (bool)(ir["tpa1_c10"]);
                    result.c11 = (bool)(ir["tpa1_c11"]);

                    // The pa_ and pb_ lines and their messages are read back exactly as
                    // CalculateReportPA set them.
                    result.pa_line1 = (double)(decimal)(ir["tpa1_pa_line1"]); ;
                    result.pa_line3 = (double)(decimal)(ir["tpa1_pa_line3"]);
                    result.pa_line4 = (double)(decimal)(ir["tpa1_pa_line4"]);
                    result.pa_line6 = (double)(decimal)(ir["tpa1_pa_line6"]);
                    result.pa_line7 = (double)(decimal)(ir["tpa1_pa_line7"]);
                    result.pa_line8 = (double)(decimal)(ir["tpa1_pa_line8"]);

                    result.pa_us_interest_message = (string)ir["tpa1_pa_us_interest_message"];
                    result.pa_pa_interest_message = (string)ir["tpa1_pa_pa_interest_message"];


                    result.pb_line1 = (double)(decimal)(ir["tpa1_pb_line1"]);
                    result.pb_line3 = (double)(decimal)(ir["tpa1_pb_line3"]);
                    result.pb_line4 = (double)(decimal)(ir["tpa1_pb_line4"]);
                    result.pb_line6 = (double)(decimal)(ir["tpa1_pb_line6"]);
                    result.pb_line7 = (double)(decimal)(ir["tpa1_pb_line7"]);
                    result.pb_line8 = (double)(decimal)(ir["tpa1_pb_line8"]);
                    result.pb_line9 = (double)(decimal)(ir["tpa1_pb_line9"]);

                    result.pb_us_dividend_message = (string)ir["tpa1_pb_us_dividend_message"];
                    result.pb_pa_dividend_message = (string)ir["tpa1_pb_pa_dividend_message"];

                    result.pd1_line3 = (double)(decimal)(ir["tpa1_pd1_line3"]);
                    result.pd1_line4 = (double)(decimal)(ir["tpa1_pd1_line4"]);
                    result.pd1_line7 = (double)(decimal)(ir["tpa1_pd1_line7"]);
                    result.pd1_line8 = (double)(decimal)(ir["tpa1_pd1_line8"]);
                    result.pd1_line10 = (double)(decimal)(ir["tpa1_pd1_line10"]);
                    result.pd1_line12 = (double)(decimal)(ir["tpa1_pd1_line12"]);
                    result.pd1_line14 = (double)(decimal)(ir["tpa1_pd1_line14"]);
                    result.pd1_line16 = (double)(decimal)(ir["tpa1_pd1_line16"]);
                    result.pd1_line17 = (double)(decimal)(ir["tpa1_pd1_line17"]);
                    result.pd1_line18 = (double)(decimal)(ir["tpa1_pd1_line18"]);

                    result.pd2_c_blank = (bool)(ir["tpa1_pd2_c_blank"]);
                    result.pd3_c_blank = (bool)(ir["tpa1_pd3_c_blank"]);
                    result.pd4_c_blank = (bool)(ir["tpa1_pd4_c_blank"]);

                    result.pm1_line4a = (double)(decimal)(ir["tpa1_pm1_line4a"]);
                    result.pm1_line4c = (double)(decimal)(ir["tpa1_pm1_line4c"]);

                    result.pm1_line5a = (double)(decimal)(ir["tpa1_pm1_line5a"]);
                    result.pm1_line5d = (double)(decimal)(ir["tpa1_pm1_line5d"]);

                    result.pm1_line7a = (double)(decimal)(ir["tpa1_pm1_line7a"]);
                    result.pm1_line7e = (double)(decimal)(ir["tpa1_pm1_line7e"]);

                    result.pm1_line8a = (double)(decimal)(ir["tpa1_pm1_line8a"]);
                    result.pm1_line8d = (double)(decimal)(ir["tpa1_pm1_line8d"]);
                    result.pm1_line8e = (double)(decimal)(ir["tpa1_pm1_line8e"]);

                    result.pm1_line11a = (double)(decimal)(ir["tpa1_pm1_line11a"]);
                    result.pm1_line11c = (double)(decimal)(ir["tpa1_pm1_line11c"]);

                    result.pm1_line12a = (double)(decimal)(ir["tpa1_pm1_line12a"]);
                    result.pm1_line12c = (double)(decimal)(ir["tpa1_pm1_line12c"]);
                    result.pm1_line12d = (double)(decimal)(ir["tpa1_pm1_line12d"]);
                    result.pm1_line12e = (double)(decimal)(ir["tpa1_pm1_line12e"]);
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the same query as get1065_PA and returns true as soon as one row exists. A true
        /// result means get1065_PA will find data for this club.
        /// </summary>
        public bool AlreadyGenerated_PA() {
            IDbCommand cmdSQL = club.DB.Cmd("select * " +
                "  from " + club.DB.Prefix + "ICA_TAX12_PA_1065 " +
                "  where tpa1_club = " +
                "     @club");
            club.DB.Param(cmdSQL, "@club", club.ID);
            using (IDataReader ir = cmdSQL.ExecuteReader()) {
                if (ir.Read()) {
                    return true;
                }
            }
            return false;
        }


    }
}
