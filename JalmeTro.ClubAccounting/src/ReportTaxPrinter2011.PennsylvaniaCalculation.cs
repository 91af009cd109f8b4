/*
 * Builds a C1065PA state return and one CK1_PA per member, then loads previously stored versions
 * of both from the database. CalculateReportPA runs Load only to obtain the Schedule D gain text.
 * It takes club totals from GetDistributionTotal and parses user-entered adjustments with
 * TryParse. Its schedule lines feed one another in order: interest, dividends, column totals,
 * gains, then the summary lines. Its member loop reuses the club totals as divisors for each
 * resident's adjusted amounts and copies the club header fields from the finished return. getK1_PA
 * and get1065_PA each read the first matching stored row into a new object.
 */
using System;
using System.Collections;
using System.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2011 : Report
	{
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
			// Load fills b; its gain_dis text is parsed for pb_line6, pm1_line8d and each
			// resident's gain ratio.
			CSchedD b = new CSchedD();
			Load(a, b);
			// Unlike the federal calculation, only expenses are negated here; charity and foreign
			// tax keep the sign GetDistributionTotal returns.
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
			// This value subtracts only nondeductible expenses from totalDistributed and becomes
			// line10 of the summary.
			double p64_subst = totalDistributed - non_deductible;

			//get SSNs

			string preparer_ssn_digits = "";
			// Only digit characters of the preparer SSN are kept; foreach over a null string
			// throws, so the argument must not be null.
			foreach(char c in preparer_ssn)
				if (c >= '0' && c <= '9') preparer_ssn_digits += c;

			i1065 = new C1065PA();
			i1065.preparer_ssn = preparer_ssn_digits;
			i1065.club_name = ClubName;
			i1065.club_address = Street;
			i1065.club_city = City;
			i1065.club_state = State;
			i1065.club_zip = Zip;
			i1065.start_date = ClubStartDate.ToString("MMddyyyy");
			// Only hyphens are removed. The first two characters go to club_ein1 and the rest to
			// club_ein2, so "12-3456789" gives "12" and "3456789". With fewer than two characters,
			// both parts keep their defaults.
			EIN = EIN.Replace("-", "");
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
			// double.TryParse yields 0 when the text is empty or not a number under the current
			// culture, so blank user entries simply add nothing.
			double.TryParse(InterestPA, out pa_interestpa);
			i1065.pa_line4 = pa_interestpa;
			// Line6 adds the entered amount to club interest, and line8 subtracts the other
			// entered amount. For example, interest 500, InterestPA 40 and InterestUS 20 give
			// line6 540 and line8 520.
			i1065.pa_line6 = pa_interestpa + us_interest;
			double pa_interestus = 0;
			double.TryParse(InterestUS, out pa_interestus);
			i1065.pa_line7 = pa_interestus;
			i1065.pa_line8 = pa_interestpa + us_interest - pa_interestus;
			// Each message is set only when its line is nonzero; otherwise it keeps the C1065PA
			// default.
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
			// Line7 adds dividends, the entered PA amount and the Schedule D gain, and line9
			// subtracts the entered US amount. For example, 800 + 0 + 150 = 950, then 950 - 50 =
			// 900.
			i1065.pb_line7 = us_dividend + pa_dividendpa + pa_gain;
			double pa_dividendus = 0;
			double.TryParse(DividendUS, out pa_dividendus);
			i1065.pb_line8 = pa_dividendus;
			i1065.pb_line9 = us_dividend + pa_dividendpa + pa_gain - pa_dividendus;
			if (i1065.pb_line4 != 0)
				i1065.pb_us_dividend_message = "SEE ATTACHED STATEMENT";
			if (i1065.pb_line8 != 0)
				i1065.pb_pa_dividend_message = "SEE ATTACHED STATEMENT";
			i1065.pm1_line4a = i1065.pm1_line4c = us_interest; //dividend too, but no deduction
			i1065.pm1_line5a = i1065.pm1_line5d = us_dividend;
			i1065.pm1_line7a = i1065.pm1_line7e = us_stcg;
			i1065.pm1_line8a = us_lt25cg;
			i1065.pm1_line8d = pa_gain;
			double gain;
			double.TryParse(Gain, out gain);
			// Line8e is long-term gains minus the Schedule D gain minus the user's Gain entry. For
			// example, 1000 - 150 - 100 = 750.
			i1065.pm1_line8e = i1065.pm1_line8a - i1065.pm1_line8d - gain;
			i1065.pm1_line11a = i1065.pm1_line11c = inv_income;
			// 12a totals every "a" column. 12c, 12d and 12e total only the lines filled in their
			// own column, so they must be updated together if a line moves.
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
			// Because line17 copies line16, line18 is always 0.
			i1065.pd1_line18 = i1065.pd1_line16 - i1065.pd1_line17;
			//re line 12 Act 55 schedule E Summary
			i1065.line3 = i1065.pa_line8;
			i1065.line4 = i1065.pb_line9;
			i1065.line5b = i1065.pd1_line16;
			// Line9 totals the net interest, net dividends and gains. Line12 is line10 (p64_subst)
			// minus that total, so, for example, 2000 - 1570 gives 430.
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

			// Unlike the federal loop, no member is skipped: every key in Members produces a
			// CK1_PA.
			foreach (int memid in Members.Keys)
			{
				DistMember dm = (DistMember)Members[memid];
				CK1_PA k1 = new CK1_PA();
				// End totals below 0.003 are treated as zero, so both end percentages become 0
				// instead of dividing by a small leftover.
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

				// Membership in residents decides the residency code here and, further down, which
				// K1 lines get filled.
				if (residents.ContainsKey(memid))
					k1.res_code = "RI";
				else
					k1.res_code = "NR";

				k1.first_name = dm.FirstName;
				k1.last_name = dm.LastName;
				// Unlike the federal path, which keeps the fallback SSN in a local, this assigns
				// it to dm.SSN on the object taken from Members.
				if (dm.SSN == "" && ssnmembers.ContainsKey(memid))
					dm.SSN = (string)ssnmembers[memid];
				// Hyphens, parentheses and spaces are stripped; if exactly 10 characters remain
				// they are regrouped 3-3-4, so "(123) 456-7890" becomes "123-456-7890". Any other
				// length stays stripped.
				k1.phone = dm.Phone.Replace("-", "").Replace("(", "").Replace(")", "").Replace(" ", "");
				if (k1.phone.Length == 10)
					k1.phone = k1.phone.Substring(0, 3) + "-" +
						k1.phone.Substring(3, 3) + "-" + k1.phone.Substring(6);
				// The hyphen-free SSN is split 3-2-4, and each part is set only when the string is
				// long enough; a 4-character value fills only ssn1.
				string dm_ssn = dm.SSN.Replace("-", "");
				if (dm_ssn.Length >= 3) k1.ssn1 = dm_ssn.Substring(0, 3);
				if (dm_ssn.Length >= 5) k1.ssn2 = dm_ssn.Substring(3, 2);
				if (dm_ssn.Length >= 9) k1.ssn3 = dm_ssn.Substring(5, 4);
				k1.address = dm.Street1 + " " + dm.Street2;
				k1.state = dm.State;
				k1.city = dm.City;
				k1.zip = dm.Zip;
				// Percentages are multiplied by 100, rounded to whole text and left-padded to five
				// digits. For example, 12.5 becomes "1250" and then "01250", while 100 becomes
				// "10000".
				k1.d1 = addZeroes((ci_ed * 100).ToString("0"), 5);
				k1.d2 = addZeroes((ci_ed * 100).ToString("0"), 5);
				k1.d3 = addZeroes((ai_ed * 100).ToString("0"), 5);
				// Club fields are copied from the return just built, so every K1 shows the same
				// EIN split and address.
				k1.club_ein1 = i1065.club_ein1;
				k1.club_ein2 = i1065.club_ein2;
				k1.club_name = i1065.club_name;
				k1.club_city = i1065.club_city;
				k1.club_state = i1065.club_state;
				k1.club_zip = i1065.club_zip;
				k1.club_account = AccountNum;
				// The final box is checked only when both end shares are below 0.02 percent in
				// magnitude.
				k1.c_final = (Math.Abs(ci_ed) < 0.02) && (Math.Abs(ai_ed) < 0.02);
				k1.c_amended = Amended;
				k1.c_individual = true;
				k1.c_general = true;
				// A PartnershipType of 1 marks a partnership; any other value marks an LLC.
				k1.c_partnership = (PartnershipType == 1);
				k1.c_llc = !k1.c_partnership;

				if (residents.ContainsKey(memid))
				{

					double parsed_gain = 0;
					double.TryParse(b.gain_dis, out parsed_gain);
					// ratio is the member's share of the Schedule D gain, scaled by long-term
					// gains. For example, a gain of 150 with member long-term 200 of 1000 gives
					// 30, which moves from line4 to line3.
					double ratio = ((us_lt25cg == 0) ? (0) : (parsed_gain * member_ltcg / us_lt25cg));
					// Line2 is member interest, plus a share of pa_line4 split by tax-free
					// interest, minus a share of pa_line7 split by interest. For example, with 100
					// interest, 10 of 50 tax-free times 40 giving +8, and 100 of 500 times 20
					// giving -4, the result is 104.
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

				k1.memId = memid;

				K1s.Add(k1);
			}

		}

		/// <summary>
		/// Left-pads with zeros up to length; strings already that long or longer come back
		/// unchanged.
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
			CK1_PA k1pa = new CK1_PA();
			// Reads the stored K1 row for this club and member. If no row exists, a new CK1_PA
			// with constructor defaults is returned. Each cast needs a non-null column of the cast
			// type, and numeric columns are read as decimal and converted to double.
			IDbCommand cmd = club.DB.Cmd(
				"select *" +
				"  from " + club.DB.Prefix + "ICA_TAX11_PA_K1" +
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
					k1pa.line2 = (double)(decimal)rs["tpa2_line2"];
					k1pa.line3 = (double)(decimal)rs["tpa2_line3"];
					k1pa.line4 = (double)(decimal)rs["tpa2_line4"];
					k1pa.line8 = (double)(decimal)rs["tpa2_line8"];
					k1pa.line10 = (double)(decimal)rs["tpa2_line10"];
					k1pa.line16 = (double)(decimal)rs["tpa2_line16"];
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
			C1065PA tpa = new C1065PA();
			// Reads the first stored return row for the club; if none exists, a default C1065PA
			// comes back. The same non-null column rules as getK1_PA apply.
			IDbCommand cmd = club.DB.Cmd(
				"select *" +
				"  from " + club.DB.Prefix + "ICA_TAX11_PA_1065" +
				"  where tpa1_club =      @club");
			club.DB.Param(cmd, "@club", club.ID);
			using (IDataReader rs = cmd.ExecuteReader())
			{
				if (rs.Read())
				{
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
	}
}
