/*
 * Builds the PA partnership return (a C1065PA) and one CK1_PA per club member from the club's
 * distribution totals, and writes each one as a row in the ICA_TAX09_PA tables. CalculateReportPA
 * first calls Load to fill a federal C1065 and a CSchedD, then reads club-wide totals with
 * GetDistributionTotal and derives the interest (pa), dividend (pb), column (pm1), capital-gain
 * (pd1) and summary lines. It then walks Members, reads each member's share with
 * GetMemberAllocation, and builds a K-1 that copies its club fields from the return. Both results
 * come back through out parameters, so CalculateReportPA must run before InsertK1_PA or
 * Insert1065_PA, which only bind the fields they are given. Insert1065_PA also returns the
 * identity of the row it inserts.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2009 : Report
	{
        //this will run both the 1065-PA and K_1PA
        public void CalculateReportPA(string ClubName, string EIN, 
            string Street, string City, string State, string Zip,
            DateTime ClubStartDate, int PartnershipType, string AccountNum,
            Boolean Amended, Boolean Final, Boolean Initial, Boolean AddressChange,
            string InterestUS, string InterestPA,
            string DividendUS, string DividendPA, string Gain,
            Boolean C2, Boolean C3, Boolean C4, Boolean C5, Boolean C6, Boolean C7,
            Boolean C8, Boolean C9, Boolean C10, Boolean C11, string preparer_ssn,
            Hashtable ssnmembers, Hashtable residents,
            out C1065PA i1065, out ArrayList K1s)
        {
            //U.S. Individual
            C1065 a = new C1065();
            // Load fills the federal C1065 and the CSchedD. Of the two, only b is read again in
            // this method, through b.gain_dis, so Load must run before any line that parses that
            // field.
            CSchedD b = new CSchedD();
            Load(a, b);
            // Each total is read for one TAccount distribution category. Dividends combine the
            // ordinary and money-market categories, so 400 ordinary plus 25 money-market gives
            // us_dividend 425. The club expense total is negated here but charity is kept as
            // returned, while the member loop below negates both.
            double us_interest = GetDistributionTotal(TAccount.DIST_INTEREST);
            double us_dividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double us_qdividend = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
            double us_stcg = GetDistributionTotal(TAccount.DIST_US_STCG);
            double us_lt25cg = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double us_stpost = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
            double us_lt25pcg = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
            double us_lt28cg = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double charitable = GetDistributionTotal(TAccount.DIST_CHARITY);
            double inv_income = GetDistributionTotal(TAccount.DIST_INCOME);
            double inv_expenses = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            double tax_credit = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double tax_free_interest = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
            double non_deductible = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
            double totalcash = TotalCashWithdrawn;
            double totalstock = TotalStockWithdrawn;
            double p64_subst = totalDistributed - non_deductible;

            //get SSNs

            string preparer_ssn_digits = "";
            // Keeps only the characters '0' to '9' of the preparer number, so "111-22-3333"
            // becomes "111223333". An empty input gives an empty string rather than an error.
            foreach(char c in preparer_ssn)
                if (c >= '0' && c <= '9') preparer_ssn_digits += c;

            // The return is filled in before the member loop because every K-1 copies its club
            // name, city, state, zip and both EIN pieces from this object.
            i1065 = new C1065PA();
            i1065.preparer_ssn = preparer_ssn_digits;
            i1065.club_name = ClubName;
            i1065.club_address = Street;
            i1065.club_city = City;
            i1065.club_state = State;
            i1065.club_zip = Zip;
            // The start date is stored as text: a two-digit month, a two-digit day and a
            // four-digit year, with no separators.
            i1065.start_date = ClubStartDate.ToString("MMddyyyy");
            // Dashes are removed and the EIN is split after its second character, so "12-3456789"
            // gives club_ein1 "12" and club_ein2 "3456789". With exactly two characters only
            // club_ein1 is set. With fewer than two, neither piece is assigned.
            EIN = EIN.Replace("-", "");
            if (EIN.Length >= 2)
                i1065.club_ein1 = EIN.Substring(0, 2);
            if (EIN.Length > 2)
                i1065.club_ein2 = EIN.Substring(2, EIN.Length - 2);
            i1065.c_amended = Amended;
            i1065.c_final = Final;
            i1065.c_initial = Initial;
            i1065.c_addresschange = AddressChange;
            // These flags, the fixed code string and the three pd blank flags are set the same way
            // on every return, whatever the arguments are.
            i1065.c_p65 = true;
            i1065.c_cash = true;
            i1065.pa_account = AccountNum;
            i1065.naic_code = "525990";
            i1065.pd2_c_blank = i1065.pd3_c_blank = i1065.pd4_c_blank = true;
            i1065.pa_line1 = us_interest;
            i1065.pa_line3 = i1065.pa_line1;
            double pa_interestpa = 0;
            double.TryParse(InterestPA, out pa_interestpa);
            i1065.pa_line4 = pa_interestpa;
            i1065.pa_line6 = pa_interestpa + us_interest;
            double pa_interestus = 0;
            double.TryParse(InterestUS, out pa_interestus);
            i1065.pa_line7 = pa_interestus;
            i1065.pa_line8 = pa_interestpa + us_interest - pa_interestus;
            if (i1065.pa_line4 != 0)
                i1065.pa_us_interest_message = "SEE ATTACHED STATEMENT";
            if (i1065.pa_line7 != 0)
                i1065.pa_pa_interest_message = "SEE ATTACHED STATEMENT";
            i1065.pb_line1 = us_dividend;
            i1065.pb_line3 = i1065.pb_line1;
            double pa_dividendpa = 0;
            double.TryParse(DividendPA, out pa_dividendpa);
            i1065.pb_line4 = pa_dividendpa;
            double pa_gain = 0;
            double.TryParse(b.gain_dis, out pa_gain);
            i1065.pb_line6 = pa_gain;
            i1065.pb_line7 = us_dividend + pa_dividendpa + pa_gain;
            double pa_dividendus = 0;
            double.TryParse(DividendUS, out pa_dividendus);
            i1065.pb_line8 = pa_dividendus;
            i1065.pb_line9 = us_dividend + pa_dividendpa + pa_gain - pa_dividendus;
            if (i1065.pb_line4 != 0)
                i1065.pb_us_dividend_message = "SEE ATTACHED STATEMENT";
            if (i1065.pb_line8 != 0)
                i1065.pb_pa_dividend_message = "SEE ATTACHED STATEMENT";
            // Each income amount is placed in column a and again in one second column. Interest
            // goes to c, dividends to d and short-term gains to e. Long-term gains are split
            // further below.
            i1065.pm1_line4a = i1065.pm1_line4c = us_interest; //dividend too, but no deduction
            i1065.pm1_line5a = i1065.pm1_line5d = us_dividend;
            i1065.pm1_line7a = i1065.pm1_line7e = us_stcg;
            i1065.pm1_line8a = us_lt25cg;
            i1065.pm1_line8d = pa_gain;
            double gain;
            double.TryParse(Gain, out gain);
            i1065.pm1_line8e = i1065.pm1_line8a - i1065.pm1_line8d - gain;
            i1065.pm1_line11a = i1065.pm1_line11c = inv_income;
            i1065.pm1_line12a = i1065.pm1_line4a + i1065.pm1_line5a + i1065.pm1_line7a + i1065.pm1_line8a + i1065.pm1_line11a;
            i1065.pm1_line12c = i1065.pm1_line4c + i1065.pm1_line11c;
            i1065.pm1_line12d = i1065.pm1_line8d + i1065.pm1_line5d;
            i1065.pm1_line12e = i1065.pm1_line7e + i1065.pm1_line8e;
            //12.  Act 55 Sch D Cap gains, taken from line 8
            i1065.pd1_line3 = i1065.pm1_line7a;
            i1065.pd1_line4 = i1065.pm1_line8a;
            i1065.pd1_line7 = i1065.pm1_line8d;
            i1065.pd1_line8 = i1065.pd1_line3 + i1065.pd1_line4 - i1065.pd1_line7;
            i1065.pd1_line10 = i1065.pd1_line8;
            i1065.pd1_line12 = i1065.pd1_line10;
            i1065.pd1_line14 = i1065.pd1_line12;
            i1065.pd1_line16 = i1065.pd1_line14;
            //17 and 18 are optional elections.  Neither is blank, so they're equal
            i1065.pd1_line17 = i1065.pd1_line16;
            i1065.pd1_line18 = i1065.pd1_line16 - i1065.pd1_line17;
            //re line 12 Act 55 schedule E Summary
            i1065.line3 = i1065.pa_line8;
            i1065.line4 = i1065.pb_line9;
            i1065.line5b = i1065.pd1_line16;
            i1065.line9 = i1065.line3 + i1065.line4 + i1065.line5b;
            i1065.line10 = p64_subst;
            i1065.line11 = i1065.line9;
            i1065.line12 = i1065.line10 - i1065.line11;
            //line 13, 14 is blank
            i1065.line15 = totalcash + totalstock;
            //c_2 - c_11 booleans
            i1065.c2 = C2;
            i1065.c3 = C3;
            i1065.c4 = C4;
            i1065.c5 = C5;
            i1065.c6 = C6;
            i1065.c7 = C7;
            i1065.c8 = C8;
            i1065.c9 = C9;
            i1065.c10 = C10;
            i1065.c11 = C11;
            //now loop through the members for k_1's

            K1s = new ArrayList();

            // One CK1_PA is built for each key in Members, and each key must map to a DistMember.
            // The club totals are re-read on every pass but are the same each time.
            foreach (int memid in Members.Keys)
            {
                DistMember dm = (DistMember)Members[memid];
                CK1_PA k1 = new CK1_PA();
                // Club unit totals below 0.003 are treated as zero. That sends both percentages to
                // 0 instead of dividing by a tiny or zero total.
                double club_endunits = totalEndUnits;
                if (club_endunits < 0.003)
                    club_endunits = 0;
                double club_endunits_pa = totalEndUnitsPlusAnnounced;
                if (club_endunits_pa < 0.003)
                    club_endunits_pa = 0;
                //percentages, used for "cied", "aied", and final
                double ci_ed = (club_endunits == 0) ? 0 : 100 * dm.EndUnits / club_endunits;
                double ai_ed = (club_endunits_pa == 0) ? 0 : 100 * dm.EndUnitsPlusAnnounced / club_endunits_pa;

                //four locations for member amounts
                double member_interest = GetMemberAllocation(memid, TAccount.DIST_INTEREST);
                double member_dividend = GetMemberAllocation(memid, TAccount.DIST_DIVIDEND) + GetMemberAllocation(memid, TAccount.DIST_MMDIVIDEND);
                double member_qdividend = GetMemberAllocation(memid, TAccount.DIST_QDIVIDEND);
                double member_stcg = GetMemberAllocation(memid, TAccount.DIST_US_STCG);
                double member_st_post = GetMemberAllocation(memid, TAccount.DIST_US_STCG_POST_55);
                double member_ltcg = GetMemberAllocation(memid, TAccount.DIST_US_LTCG);
                double member_lt_post = GetMemberAllocation(memid, TAccount.DIST_US_LTCG_POST_55);
                double member_lt5 = GetMemberAllocation(memid, TAccount.DIST_US_5YCG);
                double member_income = GetMemberAllocation(memid, TAccount.DIST_INCOME);
                double member_charity = -GetMemberAllocation(memid, TAccount.DIST_CHARITY);
                double member_expense = -GetMemberAllocation(memid, TAccount.DIST_EXPENSE);
                double member_tax = GetMemberAllocation(memid, TAccount.DIST_FOREIGN_TAX);
                double member_tax_free_int = GetMemberAllocation(memid, TAccount.DIST_TAX_FREE_INTEREST);
                double member_nondeduct = GetMemberAllocation(memid, TAccount.DIST_EXPENSE_NODEDUCT);

                double member_cash = dm.CashWithdrawn;
                double member_stock = dm.StockWithdrawn;

                // Only the presence of the member id as a key in residents matters. Its value is
                // never read, and the same test picks the line set further down.
                if (residents.ContainsKey(memid))
                    k1.res_code = "RI";
                else
                    k1.res_code = "NR";

                k1.first_name = dm.FirstName;
                k1.last_name = dm.LastName;
                // The SSN is filled from ssnmembers only when the member has none. The value is
                // written back onto the DistMember itself, so it stays on that object after this
                // call.
                if (dm.SSN == "" && ssnmembers.ContainsKey(memid))
                    dm.SSN = (string)ssnmembers[memid];
                // Dashes, parentheses and spaces are removed, then only a 10-digit result is
                // regrouped 3-3-4. So "(555) 123 4567" becomes "555-123-4567", while any other
                // length stays as stripped digits.
                k1.phone = dm.Phone.Replace("-", "").Replace("(", "").Replace(")", "").Replace(" ", "");
                if (k1.phone.Length == 10)
                    k1.phone = k1.phone.Substring(0, 3) + "-" +
                        k1.phone.Substring(3, 3) + "-" + k1.phone.Substring(6);
                // After removing dashes, the SSN is cut 3-2-4, so "111-22-3333" gives "111", "22"
                // and "3333". Shorter values fill only the pieces they can reach, e.g. four digits
                // set only ssn1.
                string dm_ssn = dm.SSN.Replace("-", "");
                if (dm_ssn.Length >= 3) k1.ssn1 = dm_ssn.Substring(0, 3);
                if (dm_ssn.Length >= 5) k1.ssn2 = dm_ssn.Substring(3, 2);
                if (dm_ssn.Length >= 9) k1.ssn3 = dm_ssn.Substring(5, 4);
                k1.address = dm.Street1 + " " + dm.Street2;
                k1.state = dm.State;
                k1.city = dm.City;
                k1.zip = dm.Zip;
                // Each percentage is multiplied by 100, rounded to a whole number and left-padded
                // to five digits. A 12.5 share gives "1250" and then "01250", a full 100 gives
                // "10000", and d1 and d2 always match.
                k1.d1 = addZeroes((ci_ed * 100).ToString("0"), 5);
                k1.d2 = addZeroes((ci_ed * 100).ToString("0"), 5);
                k1.d3 = addZeroes((ai_ed * 100).ToString("0"), 5);
                // The club fields are copied from the return built above, so they match it
                // exactly, including any EIN piece that was left unassigned.
                k1.club_ein1 = i1065.club_ein1;
                k1.club_ein2 = i1065.club_ein2;
                k1.club_name = i1065.club_name;
                k1.club_city = i1065.club_city;
                k1.club_state = i1065.club_state;
                k1.club_zip = i1065.club_zip;
                k1.club_account = AccountNum;
                // A member is marked final only when both unit percentages are below 0.02, i.e.
                // they hold practically none of the club's units.
                k1.c_final = (Math.Abs(ci_ed) < 0.02) && (Math.Abs(ai_ed) < 0.02);
                k1.c_amended = Amended;
                k1.c_individual = true;
                k1.c_general = true;
                // Only a PartnershipType of 1 marks a partnership. Any other value, including 0,
                // marks the LLC box instead.
                k1.c_partnership = (PartnershipType == 1);
                k1.c_llc = !k1.c_partnership;

                //construct line2/3/4
                //L_U.S. capital interest income (loss) in line 4a * (PA p1 5  / PA p1 3)
                if (residents.ContainsKey(memid))
                {

                    // ratio is the member's part of the b.gain_dis amount, prorated by their share
                    // of long-term gains. With gain_dis 200, member_ltcg 30 and us_lt25cg 300,
                    // ratio is 20. It is 0 when the club has no long-term gains.
                    double parsed_gain = 0;
                    double.TryParse(b.gain_dis, out parsed_gain);
                    double ratio = ((us_lt25cg == 0) ? (0) : (parsed_gain * member_ltcg / us_lt25cg));
                    k1.line2 = member_interest + (tax_free_interest == 0 ? 0 : (member_tax_free_int / tax_free_interest * i1065.pa_line4))
                    - ((us_interest == 0) ? (0) : (member_interest / us_interest * i1065.pa_line7));
                    k1.line3 = member_dividend + (tax_free_interest == 0 ? 0 : (member_tax_free_int / tax_free_interest * i1065.pb_line4))
                    + ratio - ((us_dividend == 0) ? (0) : ((member_dividend / us_dividend * i1065.pb_line8)));
                    k1.line4 = member_stcg + member_ltcg - ratio;
                    k1.line10 = member_cash + member_stock;
                    k1.line16 = member_interest + member_dividend + member_stcg + member_ltcg + member_income
                        - (member_charity + member_expense) + member_tax_free_int - member_nondeduct
                        - k1.line2 - k1.line3 - k1.line4;
                }
                else
                {
                    k1.line8 = member_cash + member_stock;
                }

                // The member id travels with the K-1 because InsertK1_PA binds it as the @member
                // column.
                k1.memId = memid;

                K1s.Add(k1);
            }

        }

        /// <summary>
        /// Left-pads a string with '0' up to length characters. For example, ("7", 5) gives
        /// "00007", while a string already at or past length is returned unchanged and never cut.
        /// </summary>
        private string addZeroes(string line, int length)
        {
            // missing is computed once before the loop, so the loop condition does not change as
            // the string grows.
            if (line.Length < length)
                for (int i = 0, missing = length - line.Length; i < missing; i++)
                    line = "0" + line;
            return line;
        }

        /// <summary>
        /// Writes one CK1_PA as a row in the prefixed ICA_TAX09_PA_K1 table, tagged with the
        /// current club id and the K-1's member id.
        /// </summary>
        private void InsertK1_PA(CK1_PA k1)
        {
            int memId = k1.memId;
            // The column list and the values list pair up by position, so any new column needs a
            // placeholder at the same spot and a matching Param call below.
            IDbCommand cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX09_PA_K1 " +
                "(                                                " +
                "   tpa2_club         , 	                        " +
                "	tpa2_member       ,                         " +
                "   tpa2_first_name , 	                        " +
                "	tpa2_last_name ,                            " +
                "   tpa2_ssn1 ,                                 " +
                "   tpa2_ssn2 ,                                 " +
                "   tpa2_ssn3 ,                                 " +
                "   tpa2_address ,                              " +
                "   tpa2_city ,                                 " +
                "   tpa2_state ,                                " +
                "   tpa2_zip ,                                  " +
                "   tpa2_club_name ,                            " +
                "   tpa2_club_ein1 ,                            " +
                "   tpa2_club_ein2 ,                            " +
                "   tpa2_club_city ,                            " +
                "   tpa2_club_state ,                           " +
                "   tpa2_club_zip ,                             " +
                "   tpa2_club_account ,                         " +
                "   tpa2_res_code ,                             " +
                "   tpa2_d1 ,                                   " +
                "   tpa2_d2 ,                                   " +
                "   tpa2_d3 ,                                   " +
                "   tpa2_line2 ,                                " +
                "   tpa2_line3 ,                                " +
                "   tpa2_line4 ,                                " +
                "   tpa2_line8 ,                                " +
                "	tpa2_line10 ,                               " +
                "	tpa2_line16 ,                               " +
                "	tpa2_c_loss ,                               " +
                "	tpa2_c_final ,                              " +
                "	tpa2_c_amended ,                            " +
                "   tpa2_c_individual ,                         " +
                "   tpa2_c_general ,                            " +
                "   tpa2_c_limited ,                            " +
                "   tpa2_c_partnership ,                        " +
                "   tpa2_c_llc)                                 " +

                " values                                        " +
                "( " +
                "   @club         , 	                        " +
                "	@member       ,                         " +
                "   @first_name , 	                        " +
                "	@last_name ,                            " +
                "   @ssn1 ,                                 " +
                "   @ssn2 ,                                 " +
                "   @ssn3 ,                                 " +
                "   @address ,                              " +
                "   @city ,                                 " +
                "   @state ,                                " +
                "   @zip ,                                  " +
                "   @club_name ,                            " +
                "   @club_ein1 ,                            " +
                "   @club_ein2 ,                            " +
                "   @club_city ,                            " +
                "   @club_state ,                           " +
                "   @club_zip ,                             " +
                "   @club_account ,                         " +
                "   @res_code ,                             " +
                "   @d1 ,                                   " +
                "   @d2 ,                                   " +
                "   @d3 ,                                   " +
                "   @line2 ,                                " +
                "	@line3 ,                                " +
                "	@line4 ,                                " +
                "	@line8 ,                                " +
                "	@line10 ,                               " +
                "	@line16 ,                               " +
                "	@c_loss ,                               " +
                "	@c_final ,                              " +
                "	@c_amended ,                            " +
                "   @c_individual ,                         " +
                "   @c_general ,                            " +
                "   @c_limited ,                            " +
                "   @c_partnership ,                        " +
                "   @c_llc) "

            );
            // Text fields are bound with StringFormat(100) and amounts with DecimalFormat(19, 6).
            // The booleans and the two ids are bound without a format.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", memId);
            club.DB.Param(cmd, "@first_name", new StringFormat(100), k1.first_name);
            club.DB.Param(cmd, "@last_name", new StringFormat(100), k1.last_name);
            club.DB.Param(cmd, "@ssn1", new StringFormat(100), k1.ssn1);
            club.DB.Param(cmd, "@ssn2", new StringFormat(100), k1.ssn2);
            club.DB.Param(cmd, "@ssn3", new StringFormat(100), k1.ssn3);
            club.DB.Param(cmd, "@address", new StringFormat(100), k1.address);
            club.DB.Param(cmd, "@city", new StringFormat(100), k1.city);
            club.DB.Param(cmd, "@state", new StringFormat(100), k1.state);
            club.DB.Param(cmd, "@zip", new StringFormat(100), k1.zip);
            club.DB.Param(cmd, "@club_name", new StringFormat(100), k1.club_name);
            club.DB.Param(cmd, "@club_ein1", new StringFormat(100), k1.club_ein1);
            club.DB.Param(cmd, "@club_ein2", new StringFormat(100), k1.club_ein2);
            club.DB.Param(cmd, "@club_city", new StringFormat(100), k1.club_city);
            club.DB.Param(cmd, "@club_state", new StringFormat(100), k1.club_state);
            club.DB.Param(cmd, "@club_zip", new StringFormat(100), k1.club_zip);
            club.DB.Param(cmd, "@club_account", new StringFormat(100), k1.club_account);
            club.DB.Param(cmd, "@res_code", new StringFormat(100), k1.res_code);
            club.DB.Param(cmd, "@d1", new StringFormat(100), k1.d1);
            club.DB.Param(cmd, "@d2", new StringFormat(100), k1.d2);
            club.DB.Param(cmd, "@d3", new StringFormat(100), k1.d3);
            // The double amounts are cast to decimal before binding. A NaN or infinite amount
            // makes that cast throw OverflowException before the command runs.
            club.DB.Param(cmd, "@line2", new DecimalFormat(19, 6), (decimal)k1.line2);
            club.DB.Param(cmd, "@line3", new DecimalFormat(19, 6), (decimal)k1.line3);
            club.DB.Param(cmd, "@line4", new DecimalFormat(19, 6), (decimal)k1.line4);
            club.DB.Param(cmd, "@line8", new DecimalFormat(19, 6), (decimal)k1.line8);
            club.DB.Param(cmd, "@line10", new DecimalFormat(19, 6), (decimal)k1.line10);
            club.DB.Param(cmd, "@line16", new DecimalFormat(19, 6), (decimal)k1.line16);
            club.DB.Param(cmd, "@c_loss", k1.c_loss);
            club.DB.Param(cmd, "@c_final", k1.c_final);
            club.DB.Param(cmd, "@c_amended", k1.c_amended);
            club.DB.Param(cmd, "@c_individual", k1.c_individual);
            club.DB.Param(cmd, "@c_general", k1.c_general);
            club.DB.Param(cmd, "@c_limited", k1.c_limited);
            club.DB.Param(cmd, "@c_partnership", k1.c_partnership);
            club.DB.Param(cmd, "@c_llc", k1.c_llc);
            // One row is inserted per call, and unlike Insert1065_PA nothing is read back
            // afterwards.
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts the PA return into the prefixed ICA_TAX09_PA_1065 table for the current club and
        /// returns the identity value read after the insert.
        /// </summary>
        private int Insert1065_PA(C1065PA i1065)
        {
            // ident stays 0 if the identity query returns no row.
            int ident = 0;
            // The columns run in the same groups as the placeholders: club fields, summary lines,
            // check boxes, pa, pb, pd1, blank flags and pm1. A column added to one list needs its
            // twin at the same position in the other.
            IDbCommand cmd = club.DB.Cmd(
                "insert into " + club.DB.Prefix + "ICA_TAX09_PA_1065                   " +
                "(                                                                     " +
                "      tpa1_club,                                                      " +
                "      tpa1_club_ein1,                                                 " +
                "      tpa1_club_ein2,                                                 " +
                "      tpa1_club_name,                                                 " +      
                "      tpa1_pa_account,                                                " +
                "      tpa1_naic_code,                                                 " +
                "      tpa1_club_address,                                              " +
                "      tpa1_club_city,                                                 " +
                "      tpa1_club_state,                                                " +
                "      tpa1_club_zip,                                                  " +
                "      tpa1_start_date,                                                " +
                "      tpa1_line3,                                                     " +
                "      tpa1_line4,                                                     " +
                "      tpa1_line5b,                                                    " +
                "      tpa1_line9,                                                     " +
                "      tpa1_line10,                                                    " +
                "      tpa1_line11,                                                    " +
                "      tpa1_line12,                                                    " +
                "      tpa1_line15,                                                    " +


                "      tpa1_c_p65,                                                     " +
                "      tpa1_c_cash,                                                    " +
                "      tpa1_c_initial,                                                 " +
                "      tpa1_c_final,                                                   " +
                "      tpa1_c_addresschange,                                           " +
                "      tpa1_c_amended,                                                 " +

                "      tpa1_c2,                                                        " +
                "      tpa1_c3,                                                        " +
                "      tpa1_c4,                                                        " +
                "      tpa1_c5,                                                        " +
                "      tpa1_c6,                                                        " +
                "      tpa1_c7,                                                        " +
                "      tpa1_c8,                                                        " +
                "      tpa1_c9,                                                        " +
                "      tpa1_c10,                                                       " +
                "      tpa1_c11,                                                       " +

                "      tpa1_pa_line1,                                                  " +
                "      tpa1_pa_line3,                                                  " +
                "      tpa1_pa_line4,                                                  " +
                "      tpa1_pa_line6,                                                  " +
                "      tpa1_pa_line7,                                                  " +
                "      tpa1_pa_line8,                                                  " +
                "      tpa1_pa_us_interest_message,                                    " +
                "      tpa1_pa_pa_interest_message,                                    " +

                "      tpa1_pb_line1 ,                                                 " +
                "      tpa1_pb_line3 ,                                                 " +
                "      tpa1_pb_line4 ,                                                 " +
                "      tpa1_pb_line6 ,                                                 " +
                "      tpa1_pb_line7 ,                                                 " +
                "      tpa1_pb_line8 ,                                                 " +
                "      tpa1_pb_line9 ,                                                 " +
                "      tpa1_pb_us_dividend_message,                                    " +
                "      tpa1_pb_pa_dividend_message,                                    " +

                "      tpa1_pd1_line3 ,                                                " +
                "      tpa1_pd1_line4 ,                                                " +
                "      tpa1_pd1_line7 ,                                                " +
                "      tpa1_pd1_line8 ,                                                " +
                "	   tpa1_pd1_line10,                                                " +
                "	   tpa1_pd1_line12,                                                " +
                "	   tpa1_pd1_line14,                                                " +
                "	   tpa1_pd1_line16,                                                " +
                "      tpa1_pd1_line17,                                                " +
                "      tpa1_pd1_line18,                                                " +

                "      tpa1_pd2_c_blank,                                               " +
                "      tpa1_pd3_c_blank,                                               " +
                "      tpa1_pd4_c_blank,                                               " +

                "	   tpa1_pm1_line4a,                                                " +
                "      tpa1_pm1_line4c,                                                " +
                "      tpa1_pm1_line5a,                                                " +
                "      tpa1_pm1_line5d,                                                " +
                "      tpa1_pm1_line7a,                                                " +
                "      tpa1_pm1_line7e,                                                " +
                "      tpa1_pm1_line8a,                                                " +
                "      tpa1_pm1_line8d,                                                " +
                "      tpa1_pm1_line8e,                                                " +
                "      tpa1_pm1_line11a,                                               " +
                "      tpa1_pm1_line11c,                                               " +
                "      tpa1_pm1_line12a,                                               " +
                "      tpa1_pm1_line12c,                                               " +
                "      tpa1_pm1_line12d,                                               " +
                "      tpa1_pm1_line12e) " +
                
                " values " +
                "(    " +
                "      @club              ,                                                 " +
                "      @club_ein1,                                                     " +
                "      @club_ein2,                                                     " +
                "      @club_name,                                                     " +
                "      @pa_account,                                                    " +
                "      @naic_code,                                                     " +
                "      @club_address,                                                  " +
                "      @club_city,                                                     " +
                "      @club_state,                                                    " +
                "      @club_zip,                                                      " +
                "      @start_date,                                                    " +
                "      @line3,                                                         " +
                "      @line4,                                                         " +
                "      @line5b,                                                        " +
                "      @line9,                                                         " +
                "      @line10,                                                        " +
                "      @line11,                                                        " +
                "      @line12,                                                        " +
                "      @line15,                                                        " +


                "      @c_p65,                                                         " +
                "      @c_cash,                                                        " +
                "      @c_initial,                                                     " +
                "      @c_final,                                                       " +
                "      @c_addresschange,                                               " +
                "      @c_amended,                                                     " +

                "      @c2,                                                            " +
                "      @c3,                                                            " +
                "      @c4,                                                            " +
                "      @c5,                                                            " +
                "      @c6,                                                            " +
                "      @c7,                                                            " +
                "      @c8,                                                            " +
                "      @c9,                                                            " +
                "      @c10,                                                           " +
                "      @c11,                                                           " +

                "      @pa_line1,                                                      " +
                "      @pa_line3,                                                      " +
                "      @pa_line4,                                                      " +
                "      @pa_line6,                                                      " +
                "      @pa_line7,                                                      " +
                "      @pa_line8,                                                      " +
                "      @pa_us_interest_message,                                        " +
                "      @pa_pa_interest_message,                                        " +

                "      @pb_line1 ,                                                     " +
                "      @pb_line3 ,                                                     " +
                "      @pb_line4 ,                                                     " +
                "      @pb_line6 ,                                                     " +
                "      @pb_line7 ,                                                     " +
                "      @pb_line8 ,                                                     " +
                "      @pb_line9 ,                                                     " +
                "      @pb_us_dividend_message,                                        " +
                "      @pb_pa_dividend_message,                                        " +

                "      @pd1_line3 ,                                                    " +
                "      @pd1_line4 ,                                                    " +
                "      @pd1_line7 ,                                                    " +
                "      @pd1_line8 ,                                                    " +
                "	   @pd1_line10,                                                    " +
                "	   @pd1_line12,                                                    " +
                "	   @pd1_line14,                                                    " +
                "	   @pd1_line16,                                                    " +
                "      @pd1_line17,                                                    " +
                "      @pd1_line18,                                                    " +

                "      @pd2_c_blank,                                                   " +
                "      @pd3_c_blank,                                                   " +
                "      @pd4_c_blank,                                                   " +

                "	   @pm1_line4a,                                                    " +
                "      @pm1_line4c,                                                    " +
                "      @pm1_line5a,                                                    " +
                "      @pm1_line5d,                                                    " +
                "      @pm1_line7a,                                                    " +
                "      @pm1_line7e,                                                    " +
                "      @pm1_line8a,                                                    " +
                "      @pm1_line8d,                                                    " +
                "      @pm1_line8e,                                                    " +
                "      @pm1_line11a,                                                   " +
                "      @pm1_line11c,                                                   " +
                "      @pm1_line12a,                                                   " +
                "      @pm1_line12c,                                                   " +
                "      @pm1_line12d,                                                   " +
                "      @pm1_line12e)"
                );
           

            // Bindings follow the same formats as in InsertK1_PA: text at 100 characters and
            // amounts cast from double to decimal(19, 6).
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@club_ein1", new StringFormat(100), i1065.club_ein1);
            club.DB.Param(cmd, "@club_ein2", new StringFormat(100), i1065.club_ein2);
            club.DB.Param(cmd, "@club_name", new StringFormat(100), i1065.club_name);
            club.DB.Param(cmd, "@pa_account", new StringFormat(100), i1065.pa_account);
            club.DB.Param(cmd, "@naic_code", new StringFormat(100), i1065.naic_code);
            club.DB.Param(cmd, "@club_address", new StringFormat(100), i1065.club_address);
            club.DB.Param(cmd, "@club_city", new StringFormat(100), i1065.club_city);
            club.DB.Param(cmd, "@club_state", new StringFormat(100), i1065.club_state);
            club.DB.Param(cmd, "@club_zip", new StringFormat(100), i1065.club_zip);
            club.DB.Param(cmd, "@start_date", new StringFormat(100), i1065.start_date);
            club.DB.Param(cmd, "@line3", new DecimalFormat(19, 6), (decimal)i1065.line3);
            club.DB.Param(cmd, "@line4", new DecimalFormat(19, 6), (decimal)i1065.line4);
            club.DB.Param(cmd, "@line5b", new DecimalFormat(19, 6), (decimal)i1065.line5b);
            club.DB.Param(cmd, "@line9", new DecimalFormat(19, 6), (decimal)i1065.line9);
            club.DB.Param(cmd, "@line10", new DecimalFormat(19, 6), (decimal)i1065.line10);
            club.DB.Param(cmd, "@line11", new DecimalFormat(19, 6), (decimal)i1065.line11);
            club.DB.Param(cmd, "@line12", new DecimalFormat(19, 6), (decimal)i1065.line12);
            club.DB.Param(cmd, "@line15", new DecimalFormat(19, 6), (decimal)i1065.line15);


            // These check boxes come from fixed values and arguments set in CalculateReportPA, not
            // from any computed amount.
            club.DB.Param(cmd, "@c_p65", i1065.c_p65);
            club.DB.Param(cmd, "@c_cash", i1065.c_cash);
            club.DB.Param(cmd, "@c_initial", i1065.c_initial);
            club.DB.Param(cmd, "@c_final", i1065.c_final);
            club.DB.Param(cmd, "@c_addresschange", i1065.c_addresschange);
            club.DB.Param(cmd, "@c_amended", i1065.c_amended);

            club.DB.Param(cmd, "@c2", i1065.c2);
            club.DB.Param(cmd, "@c3", i1065.c3);
            club.DB.Param(cmd, "@c4", i1065.c4);
            club.DB.Param(cmd, "@c5", i1065.c5);
            club.DB.Param(cmd, "@c6", i1065.c6);
            club.DB.Param(cmd, "@c7", i1065.c7);
            club.DB.Param(cmd, "@c8", i1065.c8);
            club.DB.Param(cmd, "@c9", i1065.c9);
            club.DB.Param(cmd, "@c10", i1065.c10);
            club.DB.Param(cmd, "@c11", i1065.c11);

            club.DB.Param(cmd, "@pa_line1", new DecimalFormat(19, 6), (decimal)i1065.pa_line1);
            club.DB.Param(cmd, "@pa_line3", new DecimalFormat(19, 6), (decimal)i1065.pa_line3);
            club.DB.Param(cmd, "@pa_line4", new DecimalFormat(19, 6), (decimal)i1065.pa_line4);
            club.DB.Param(cmd, "@pa_line6", new DecimalFormat(19, 6), (decimal)i1065.pa_line6);
            club.DB.Param(cmd, "@pa_line7", new DecimalFormat(19, 6), (decimal)i1065.pa_line7);
            club.DB.Param(cmd, "@pa_line8", new DecimalFormat(19, 6), (decimal)i1065.pa_line8);
            club.DB.Param(cmd, "@pa_us_interest_message", new StringFormat(100), i1065.pa_us_interest_message);
            club.DB.Param(cmd, "@pa_pa_interest_message", new StringFormat(100), i1065.pa_pa_interest_message);

            club.DB.Param(cmd, "@pb_line1 ", new DecimalFormat(19, 6), (decimal)i1065.pb_line1);
            club.DB.Param(cmd, "@pb_line3 ", new DecimalFormat(19, 6), (decimal)i1065.pb_line3);
            club.DB.Param(cmd, "@pb_line4 ", new DecimalFormat(19, 6), (decimal)i1065.pb_line4);
            club.DB.Param(cmd, "@pb_line6 ", new DecimalFormat(19, 6), (decimal)i1065.pb_line6);
            club.DB.Param(cmd, "@pb_line7 ", new DecimalFormat(19, 6), (decimal)i1065.pb_line7);
            club.DB.Param(cmd, "@pb_line8 ", new DecimalFormat(19, 6), (decimal)i1065.pb_line8);
            club.DB.Param(cmd, "@pb_line9 ", new DecimalFormat(19, 6), (decimal)i1065.pb_line9);
            club.DB.Param(cmd, "@pb_us_dividend_message", new StringFormat(100), i1065.pb_us_dividend_message);
            club.DB.Param(cmd, "@pb_pa_dividend_message", new StringFormat(100), i1065.pb_pa_dividend_message);

            club.DB.Param(cmd, "@pd1_line3 ", new DecimalFormat(19, 6), (decimal)i1065.pd1_line3);
            club.DB.Param(cmd, "@pd1_line4 ", new DecimalFormat(19, 6), (decimal)i1065.pd1_line4);
            club.DB.Param(cmd, "@pd1_line7 ", new DecimalFormat(19, 6), (decimal)i1065.pd1_line7);
            club.DB.Param(cmd, "@pd1_line8 ", new DecimalFormat(19, 6), (decimal)i1065.pd1_line8);
            club.DB.Param(cmd, "@pd1_line10", new DecimalFormat(19, 6), (decimal)i1065.pd1_line10);
            club.DB.Param(cmd, "@pd1_line12", new DecimalFormat(19, 6), (decimal)i1065.pd1_line12);
            club.DB.Param(cmd, "@pd1_line14", new DecimalFormat(19, 6), (decimal)i1065.pd1_line14);
            club.DB.Param(cmd, "@pd1_line16", new DecimalFormat(19, 6), (decimal)i1065.pd1_line16);
            club.DB.Param(cmd, "@pd1_line17", new DecimalFormat(19, 6), (decimal)i1065.pd1_line17);
            club.DB.Param(cmd, "@pd1_line18", new DecimalFormat(19, 6), (decimal)i1065.pd1_line18);

            club.DB.Param(cmd, "@pd2_c_blank", i1065.pd2_c_blank);
            club.DB.Param(cmd, "@pd3_c_blank", i1065.pd3_c_blank);
            club.DB.Param(cmd, "@pd4_c_blank", i1065.pd4_c_blank);

            club.DB.Param(cmd, "@pm1_line4a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line4a);
            club.DB.Param(cmd, "@pm1_line4c", new DecimalFormat(19, 6), (decimal)i1065.pm1_line4c);
            club.DB.Param(cmd, "@pm1_line5a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line5a);
            club.DB.Param(cmd, "@pm1_line5d", new DecimalFormat(19, 6), (decimal)i1065.pm1_line5d);
            club.DB.Param(cmd, "@pm1_line7a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line7a);
            club.DB.Param(cmd, "@pm1_line7e", new DecimalFormat(19, 6), (decimal)i1065.pm1_line7e);
            club.DB.Param(cmd, "@pm1_line8a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line8a);
            club.DB.Param(cmd, "@pm1_line8d", new DecimalFormat(19, 6), (decimal)i1065.pm1_line8d);
            club.DB.Param(cmd, "@pm1_line8e", new DecimalFormat(19, 6), (decimal)i1065.pm1_line8e);
            club.DB.Param(cmd, "@pm1_line11a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line11a);
            club.DB.Param(cmd, "@pm1_line11c", new DecimalFormat(19, 6), (decimal)i1065.pm1_line11c);
            club.DB.Param(cmd, "@pm1_line12a", new DecimalFormat(19, 6), (decimal)i1065.pm1_line12a);
            club.DB.Param(cmd, "@pm1_line12c", new DecimalFormat(19, 6), (decimal)i1065.pm1_line12c);
            club.DB.Param(cmd, "@pm1_line12d", new DecimalFormat(19, 6), (decimal)i1065.pm1_line12d);
            club.DB.Param(cmd, "@pm1_line12e", new DecimalFormat(19, 6), (decimal)i1065.pm1_line12e);
            

            // The insert has to run before the identity query, since @@IDENTITY reports the last
            // identity value generated in the session it runs in.
            cmd.ExecuteNonQuery();
            // The reader is disposed by the using block whether or not a row is returned.
            using (IDataReader rdr = club.DB.Cmd("select @@IDENTITY").ExecuteReader())
            {
                if (rdr.Read())
                {
                    // The identity is read as text and parsed, so the first column must hold an
                    // integer value for int.Parse to succeed.
                    ident = int.Parse(rdr[0].ToString());
                }
            }
            return ident;
        }
	}
}
