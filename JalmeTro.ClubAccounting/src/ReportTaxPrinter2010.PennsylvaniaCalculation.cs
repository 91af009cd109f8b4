/*
 * Computes the Pennsylvania partnership return (C1065PA) and one CK1_PA schedule per member from
 * the club's distribution totals and per-member allocations, and reads stored copies of both back
 * from database tables keyed by the club ID. CalculateReportPA first loads the federal objects,
 * then fills the return's lines in order, since most later lines are sums or differences of
 * earlier ones. It then loops over Members, reusing the return's club fields and its PA interest
 * and dividend adjustments to prorate each resident's lines. getK1_PA and get1065_PA each copy a
 * single row into a new object, and AlreadyGenerated_PA only tests whether the return row exists.
 */
using System;
using System.Data;
using System.Collections;

using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2010 : Report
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
            CSchedD b = new CSchedD();
            // Load fills the federal objects; b must be loaded here because its gain_dis string is
            // parsed further down for the PA capital-gain figures.
            Load(a, b);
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
            // Negated, so an expense total of -120 becomes 120.
            double inv_expenses = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            double tax_credit = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double tax_free_interest = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
            double non_deductible = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
            double totalcash = TotalCashWithdrawn;
            double totalstock = TotalStockWithdrawn;
            // Distributed total less non-deductible expenses; it feeds line10, e.g. 5000
            // distributed with 200 non-deductible gives line10 = 4800.
            double p64_subst = totalDistributed - non_deductible;

            //get SSNs

            string preparer_ssn_digits = "";
            // Keeps only the digits, so "123-45-6789" becomes "123456789"; an empty input gives an
            // empty string.
            foreach(char c in preparer_ssn)
                if (c >= '0' && c <= '9') preparer_ssn_digits += c;

            i1065 = new C1065PA();
            i1065.preparer_ssn = preparer_ssn_digits;
            i1065.club_name = ClubName;
            i1065.club_address = Street;
            i1065.club_city = City;
            i1065.club_state = State;
            i1065.club_zip = Zip;
            // Month, day and four-digit year with no separators, always eight characters.
            i1065.start_date = ClubStartDate.ToString("MMddyyyy");
            EIN = EIN.Replace("-", "");
            // After the hyphens are removed, "12-3456789" splits into "12" and "3456789"; a
            // one-character EIN sets neither part, and exactly two characters sets only club_ein1.
            if (EIN.Length >= 2)
                i1065.club_ein1 = EIN.Substring(0, 2);
            if (EIN.Length > 2)
                i1065.club_ein2 = EIN.Substring(2, EIN.Length - 2);
            i1065.c_amended = Amended;
            i1065.c_final = Final;
            i1065.c_initial = Initial;
            i1065.c_addresschange = AddressChange;
            i1065.c_p65 = true;
            i1065.c_cash = true;
            i1065.pa_account = AccountNum;
            i1065.naic_code = "525990";
            i1065.pd2_c_blank = i1065.pd3_c_blank = i1065.pd4_c_blank = true;
            i1065.pa_line1 = us_interest;
            i1065.pa_line3 = i1065.pa_line1;
            double pa_interestpa = 0;
            // TryParse sets the out value to 0 when the text is empty or not a number, so bad
            // input counts as zero rather than throwing.
            double.TryParse(InterestPA, out pa_interestpa);
            i1065.pa_line4 = pa_interestpa;
            i1065.pa_line6 = pa_interestpa + us_interest;
            double pa_interestus = 0;
            double.TryParse(InterestUS, out pa_interestus);
            i1065.pa_line7 = pa_interestus;
            i1065.pa_line8 = pa_interestpa + us_interest - pa_interestus;
            // Each message is set only when its adjustment line is non-zero; otherwise it keeps
            // the object's default.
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
            // Schedule M-1 columns: interest and other income go to column c, dividends and the
            // Schedule D gain to column d, and short-term gain plus the rest of long-term gain to
            // column e.
            i1065.pm1_line4a = i1065.pm1_line4c = us_interest; //dividend too, but no deduction
            i1065.pm1_line5a = i1065.pm1_line5d = us_dividend;
            i1065.pm1_line7a = i1065.pm1_line7e = us_stcg;
            i1065.pm1_line8a = us_lt25cg;
            i1065.pm1_line8d = pa_gain;
            double gain;
            double.TryParse(Gain, out gain);
            // Long-term gain not already placed in column d or taken by the Gain argument, e.g.
            // 1000 - 200 - 100 = 700.
            i1065.pm1_line8e = i1065.pm1_line8a - i1065.pm1_line8d - gain;
            i1065.pm1_line11a = i1065.pm1_line11c = inv_income;
            // Column a total is the sum of every column-a line above; the column c, d and e totals
            // below add only their own column's lines.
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
            // Because line17 equals line16, line18 is always zero.
            i1065.pd1_line18 = i1065.pd1_line16 - i1065.pd1_line17;
            //re line 12 Act 55 schedule E Summary
            i1065.line3 = i1065.pa_line8;
            i1065.line4 = i1065.pb_line9;
            i1065.line5b = i1065.pd1_line16;
            // The return's income is net interest plus net dividends plus the Act 55 gain, e.g.
            // 330 + 620 + 950 = 1900.
            i1065.line9 = i1065.line3 + i1065.line4 + i1065.line5b;
            i1065.line10 = p64_subst;
            i1065.line11 = i1065.line9;
            // Distributions net of non-deductible expenses minus income, e.g. 4800 - 1900 = 2900.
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

            // Each key yields exactly one CK1_PA added to K1s, so K1s has one entry per member.
            foreach (int memid in Members.Keys)
            {
                DistMember dm = (DistMember)Members[memid];
                CK1_PA k1 = new CK1_PA();
                // The club totals are the same for every member; totals below 0.003 are treated as
                // zero so the percentage division below is skipped instead of dividing by a
                // near-zero remainder.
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
                // Charity and expense allocations are negated so they can be subtracted as
                // positive amounts in line16.
                double member_charity = -GetMemberAllocation(memid, TAccount.DIST_CHARITY);
                double member_expense = -GetMemberAllocation(memid, TAccount.DIST_EXPENSE);
                double member_tax = GetMemberAllocation(memid, TAccount.DIST_FOREIGN_TAX);
                double member_tax_free_int = GetMemberAllocation(memid, TAccount.DIST_TAX_FREE_INTEREST);
                double member_nondeduct = GetMemberAllocation(memid, TAccount.DIST_EXPENSE_NODEDUCT);

                double member_cash = dm.CashWithdrawn;
                double member_stock = dm.StockWithdrawn;

                if (residents.ContainsKey(memid))
                    k1.res_code = "RI";
                else
                    k1.res_code = "NR";

                k1.first_name = dm.FirstName;
                k1.last_name = dm.LastName;
                // The fallback SSN is used only when the member record has an empty SSN, and it is
                // written back onto the DistMember itself, so later reads of dm.SSN see it too.
                if (dm.SSN == "" && ssnmembers.ContainsKey(memid))
                    dm.SSN = (string)ssnmembers[memid];
                // Only hyphens, parentheses and spaces are stripped: "(555) 123 4567" becomes
                // "5551234567" and then "555-123-4567"; any other length is left as the stripped
                // string.
                k1.phone = dm.Phone.Replace("-", "").Replace("(", "").Replace(")", "").Replace(" ", "");
                if (k1.phone.Length == 10)
                    k1.phone = k1.phone.Substring(0, 3) + "-" +
                        k1.phone.Substring(3, 3) + "-" + k1.phone.Substring(6);
                string dm_ssn = dm.SSN.Replace("-", "");
                // The SSN splits 3-2-4, and a short value fills only the leading parts, e.g.
                // "12345" sets ssn1 "123" and ssn2 "45" but leaves ssn3 unset.
                if (dm_ssn.Length >= 3) k1.ssn1 = dm_ssn.Substring(0, 3);
                if (dm_ssn.Length >= 5) k1.ssn2 = dm_ssn.Substring(3, 2);
                if (dm_ssn.Length >= 9) k1.ssn3 = dm_ssn.Substring(5, 4);
                // The two street lines are joined with a space, so an empty Street2 leaves a
                // trailing space.
                k1.address = dm.Street1 + " " + dm.Street2;
                k1.state = dm.State;
                k1.city = dm.City;
                k1.zip = dm.Zip;
                // The percentage is scaled by 100, rounded to a whole number and zero-padded to
                // five characters: 12.5 gives "01250" and 100 gives "10000"; d1 and d2 both use
                // current units, while d3 uses units plus announced units.
                k1.d1 = addZeroes((ci_ed * 100).ToString("0"), 5);
                k1.d2 = addZeroes((ci_ed * 100).ToString("0"), 5);
                k1.d3 = addZeroes((ai_ed * 100).ToString("0"), 5);
                k1.club_ein1 = i1065.club_ein1;
                k1.club_ein2 = i1065.club_ein2;
                k1.club_name = i1065.club_name;
                k1.club_city = i1065.club_city;
                k1.club_state = i1065.club_state;
                k1.club_zip = i1065.club_zip;
                k1.club_account = AccountNum;
                // A member is marked final only when both percentages are under 0.02, which is
                // what a member with no remaining units gets.
                k1.c_final = (Math.Abs(ci_ed) < 0.02) && (Math.Abs(ai_ed) < 0.02);
                k1.c_amended = Amended;
                k1.c_individual = true;
                k1.c_general = true;
                // PartnershipType 1 marks a partnership; any other value marks an LLC.
                k1.c_partnership = (PartnershipType == 1);
                k1.c_llc = !k1.c_partnership;

                //construct line2/3/4
                //L_U.S. capital interest income (loss) in line 4a * (PA p1 5  / PA p1 3)
                if (residents.ContainsKey(memid))
                {

                    double parsed_gain = 0;
                    double.TryParse(b.gain_dis, out parsed_gain);
                    // The member's share of the Schedule D gain, prorated by long-term gain, e.g.
                    // gain_dis 200 with 250 of 1000 long-term gain gives 50; it is added to line3
                    // and removed from line4 so the gain is not counted twice.
                    double ratio = ((us_lt25cg == 0) ? (0) : (parsed_gain * member_ltcg / us_lt25cg));
                    // Interest plus a share of pa_line4 prorated by the member's share of tax-free
                    // interest, minus a share of pa_line7 prorated by the member's share of
                    // interest, e.g. 75 of 300 interest with pa_line7 = 20 removes 5.
                    k1.line2 = member_interest + (tax_free_interest == 0 ? 0 : (member_tax_free_int / tax_free_interest * i1065.pa_line4))
                    - ((us_interest == 0) ? (0) : (member_interest / us_interest * i1065.pa_line7));
                    // Dividends follow the same pattern: a tax-free-interest share of pb_line4 is
                    // added, the ratio gain is added, and a dividend share of pb_line8 is
                    // subtracted; every zero club total makes its term zero.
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

                k1.memId = memid;

                K1s.Add(k1);
            }

        }

        /// <summary>
        /// Left-pads with zeros to the requested length, e.g. ("125", 5) gives "00125"; a string
        /// already that long or longer comes back unchanged.
        /// </summary>
        private string addZeroes(string line, int length)
        {
            if (line.Length < length)
                for (int i = 0, missing = length - line.Length; i < missing; i++)
                    line = "0" + line;
            return line;
        }

        public CK1_PA getK1_PA(int MemberID)
        {
            // If no row matches the club and member, the new CK1_PA is returned with all fields at
            // their defaults; only the first matching row is read.
            CK1_PA k1pa = new CK1_PA();
            // The table prefix is joined into the SQL text, while the club and member IDs are
            // passed as parameters.
            IDbCommand cmd = club.DB.Cmd(
                "select *" +
                "  from " + club.DB.Prefix + "ICA_TAX10_PA_K1" +
                "  where tpa2_club =      @club and" +
                " tpa2_member=@member");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", MemberID);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                if (rs.Read())
                {
                    k1pa.first_name = (string)rs["tpa2_first_name"];
                    k1pa.last_name = (string)rs["tpa2_last_name"];
                    k1pa.ssn1 = (string)rs["tpa2_ssn1"];
                    k1pa.ssn2 = (string)rs["tpa2_ssn2"];
                    k1pa.ssn3 = (string)rs["tpa2_ssn3"];
                    k1pa.address = (string)rs["tpa2_address"];
                    k1pa.city = (string)rs["tpa2_city"];
                    k1pa.state = (string)rs["tpa2_state"];
                    k1pa.zip = (string)rs["tpa2_zip"];
                    k1pa.club_name = (string)rs["tpa2_club_name"];
                    k1pa.club_ein1 = (string)rs["tpa2_club_ein1"];
                    k1pa.club_ein2 = (string)rs["tpa2_club_ein2"];
                    k1pa.club_city = (string)rs["tpa2_club_city"];
                    k1pa.club_state = (string)rs["tpa2_club_state"];
                    k1pa.club_zip = (string)rs["tpa2_club_zip"];
                    k1pa.club_account = (string)rs["tpa2_club_account"];
                    k1pa.res_code = (string)rs["tpa2_res_code"];
                    k1pa.d1 = (string)rs["tpa2_d1"];
                    k1pa.d2 = (string)rs["tpa2_d2"];
                    k1pa.d3 = (string)rs["tpa2_d3"];
                    // Numeric columns are unboxed as decimal before converting to double, so a
                    // column of another numeric type or a null value throws InvalidCastException.
                    k1pa.line2 = (double)(decimal)rs["tpa2_line2"];
                    k1pa.line3 = (double)(decimal)rs["tpa2_line3"];
                    k1pa.line4 = (double)(decimal)rs["tpa2_line4"];
                    k1pa.line8 = (double)(decimal)rs["tpa2_line8"];
                    k1pa.line10 = (double)(decimal)rs["tpa2_line10"];
                    k1pa.line16 = (double)(decimal)rs["tpa2_line16"];
                    // c_loss and c_limited come only from the stored row; CalculateReportPA does
                    // not set them.
                    k1pa.c_loss = (bool)rs["tpa2_c_loss"];
                    k1pa.c_final = (bool)rs["tpa2_c_final"];
                    k1pa.c_amended = (bool)rs["tpa2_c_amended"];
                    k1pa.c_individual = (bool)rs["tpa2_c_individual"];
                    k1pa.c_general = (bool)rs["tpa2_c_general"];
                    k1pa.c_limited = (bool)rs["tpa2_c_limited"];
                    k1pa.c_partnership = (bool)rs["tpa2_c_partnership"];
                    k1pa.c_llc = (bool)rs["tpa2_c_llc"];
                }
            }
            return k1pa;
        }

        public C1065PA get1065_PA()
        {
            // Reads only the first row for this club; with no row, the returned C1065PA keeps all
            // its defaults.
            C1065PA tpa = new C1065PA();
            IDbCommand cmd = club.DB.Cmd(
                "select *" +
                "  from " + club.DB.Prefix + "ICA_TAX10_PA_1065" +
                "  where tpa1_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                if (rs.Read())
                {
                    // preparer_ssn is not among the columns read, so it stays at its default on
                    // the returned object.
                    tpa.club_ein1 = (string)rs["tpa1_club_ein1"];
                    tpa.club_ein2 = (string)rs["tpa1_club_ein2"];
                    tpa.club_name = (string)rs["tpa1_club_name"];
                    tpa.pa_account = (string)rs["tpa1_pa_account"];
                    tpa.naic_code = (string)rs["tpa1_naic_code"];
                    tpa.club_address = (string)rs["tpa1_club_address"];
                    tpa.club_city = (string)rs["tpa1_club_city"];
                    tpa.club_state = (string)rs["tpa1_club_state"];
                    tpa.club_zip = (string)rs["tpa1_club_zip"];
                    tpa.start_date = (string)rs["tpa1_start_date"];
                    // As in getK1_PA, numeric columns must come back as decimal or the cast
                    // throws.
                    tpa.line3 = (double)(decimal)rs["tpa1_line3"];
                    tpa.line4 = (double)(decimal)rs["tpa1_line4"];
                    tpa.line5b = (double)(decimal)rs["tpa1_line5b"];
                    tpa.line9 = (double)(decimal)rs["tpa1_line9"];
                    tpa.line10 = (double)(decimal)rs["tpa1_line10"];
                    tpa.line11 = (double)(decimal)rs["tpa1_line11"];
                    tpa.line12 = (double)(decimal)rs["tpa1_line12"];
                    tpa.line15 = (double)(decimal)rs["tpa1_line15"];
                    tpa.c_p65 = (bool)rs["tpa1_c_p65"];
                    tpa.c_cash = (bool)rs["tpa1_c_cash"];
                    tpa.c_initial = (bool)rs["tpa1_c_initial"];
                    tpa.c_final = (bool)rs["tpa1_c_final"];
                    tpa.c_addresschange = (bool)rs["tpa1_c_addresschange"];
                    tpa.c_amended = (bool)rs["tpa1_c_amended"];
                    tpa.c2 = (bool)rs["tpa1_c2"];
                    tpa.c3 = (bool)rs["tpa1_c3"];
                    tpa.c4 = (bool)rs["tpa1_c4"];
                    tpa.c5 = (bool)rs["tpa1_c5"];
                    tpa.c6 = (bool)rs["tpa1_c6"];
                    tpa.c7 = (bool)rs["tpa1_c7"];
                    tpa.c8 = (bool)rs["tpa1_c8"];
                    tpa.c9 = (bool)rs["tpa1_c9"];
                    tpa.c10 = (bool)rs["tpa1_c10"];
                    tpa.c11 = (bool)rs["tpa1_c11"];
                    tpa.pa_line1 = (double)(decimal)rs["tpa1_pa_line1"];
                    tpa.pa_line3 = (double)(decimal)rs["tpa1_pa_line3"];
                    tpa.pa_line4 = (double)(decimal)rs["tpa1_pa_line4"];
                    tpa.pa_line6 = (double)(decimal)rs["tpa1_pa_line6"];
                    tpa.pa_line7 = (double)(decimal)rs["tpa1_pa_line7"];
                    tpa.pa_line8 = (double)(decimal)rs["tpa1_pa_line8"];
                    tpa.pa_us_interest_message = (string)rs["tpa1_pa_us_interest_message"];
                    tpa.pa_pa_interest_message = (string)rs["tpa1_pa_pa_interest_message"];
                    tpa.pb_line1 = (double)(decimal)rs["tpa1_pb_line1"];
                    tpa.pb_line3 = (double)(decimal)rs["tpa1_pb_line3"];
                    tpa.pb_line4 = (double)(decimal)rs["tpa1_pb_line4"];
                    tpa.pb_line6 = (double)(decimal)rs["tpa1_pb_line6"];
                    tpa.pb_line7 = (double)(decimal)rs["tpa1_pb_line7"];
                    tpa.pb_line8 = (double)(decimal)rs["tpa1_pb_line8"];
                    tpa.pb_line9 = (double)(decimal)rs["tpa1_pb_line9"];
                    tpa.pb_us_dividend_message = (string)rs["tpa1_pb_us_dividend_message"];
                    tpa.pb_pa_dividend_message = (string)rs["tpa1_pb_pa_dividend_message"];
                    tpa.pd1_line3 = (double)(decimal)rs["tpa1_pd1_line3"];
                    tpa.pd1_line4 = (double)(decimal)rs["tpa1_pd1_line4"];
                    tpa.pd1_line7 = (double)(decimal)rs["tpa1_pd1_line7"];
                    tpa.pd1_line8 = (double)(decimal)rs["tpa1_pd1_line8"];
                    tpa.pd1_line10 = (double)(decimal)rs["tpa1_pd1_line10"];
                    tpa.pd1_line12 = (double)(decimal)rs["tpa1_pd1_line12"];
                    tpa.pd1_line14 = (double)(decimal)rs["tpa1_pd1_line14"];
                    tpa.pd1_line16 = (double)(decimal)rs["tpa1_pd1_line16"];
                    tpa.pd1_line17 = (double)(decimal)rs["tpa1_pd1_line17"];
                    tpa.pd1_line18 = (double)(decimal)rs["tpa1_pd1_line18"];
                    tpa.pd2_c_blank = (bool)rs["tpa1_pd2_c_blank"];
                    tpa.pd3_c_blank = (bool)rs["tpa1_pd3_c_blank"];
                    tpa.pd4_c_blank = (bool)rs["tpa1_pd4_c_blank"];
                    tpa.pm1_line4a = (double)(decimal)rs["tpa1_pm1_line4a"];
                    tpa.pm1_line4c = (double)(decimal)rs["tpa1_pm1_line4c"];
                    tpa.pm1_line5a = (double)(decimal)rs["tpa1_pm1_line5a"];
                    tpa.pm1_line5d = (double)(decimal)rs["tpa1_pm1_line5d"];
                    tpa.pm1_line7a = (double)(decimal)rs["tpa1_pm1_line7a"];
                    tpa.pm1_line7e = (double)(decimal)rs["tpa1_pm1_line7e"];
                    tpa.pm1_line8a = (double)(decimal)rs["tpa1_pm1_line8a"];
                    tpa.pm1_line8d = (double)(decimal)rs["tpa1_pm1_line8d"];
                    tpa.pm1_line8e = (double)(decimal)rs["tpa1_pm1_line8e"];
                    tpa.pm1_line11a = (double)(decimal)rs["tpa1_pm1_line11a"];
                    tpa.pm1_line11c = (double)(decimal)rs["tpa1_pm1_line11c"];
                    tpa.pm1_line12a = (double)(decimal)rs["tpa1_pm1_line12a"];
                    tpa.pm1_line12c = (double)(decimal)rs["tpa1_pm1_line12c"];
                    tpa.pm1_line12d = (double)(decimal)rs["tpa1_pm1_line12d"];
                    tpa.pm1_line12e = (double)(decimal)rs["tpa1_pm1_line12e"];
                }
            }
            return tpa;
        }

        /// <summary>
        /// Queries the same table and key as get1065_PA, so true means get1065_PA will return a
        /// populated object rather than a blank one.
        /// </summary>
        public bool AlreadyGenerated_PA()
        {
            IDbCommand cmd = club.DB.Cmd(
                "select *" +
                "  from " + club.DB.Prefix + "ICA_TAX10_PA_1065" +
                "  where tpa1_club =      @club");
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                if (rs.Read())
                {
                    // Returning inside the using block still disposes the reader before the method
                    // exits.
                    return true;
                }
            }
            return false;
        }

	}
}
