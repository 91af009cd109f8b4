/*
 * Builds the Pennsylvania partnership return and one K-1 record per member from the club's
 * distribution totals, then writes them to database tables. CalculateReportPA calls Load, reads
 * club and per-member totals through GetDistributionTotal and GetMemberAllocation, and fills a
 * C1065PA plus a list of CK1_PA objects that it hands back through out parameters. It also reads
 * unit totals, withdrawal totals and the Members collection, which the rest of the partial class
 * supplies. The schedule lines are computed in order, because later lines copy earlier ones.
 * InsertK1_PA and Insert1065_PA each take one of those built objects and write it as one row.
 */
using System;
using System.Data;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2006 : Report
	{
		/// <summary>
		/// Text amounts such as InterestPA or Gain are parsed with double.TryParse, so blank or
		/// unreadable text counts as 0. Both hashtables are keyed by member id: residents is
		/// checked only for the presence of a key, and ssnmembers supplies an SSN only when the
		/// member has none.
		/// </summary>
		public void CalculateReportPA(string ClubName, string EIN, string Street, string City, string State, string Zip, System.DateTime ClubStartDate, int PartnershipType, string AccountNum,
			 bool Amended,
			 bool Final,
			 bool Initial,
			 bool AddressChange,

			 string InterestUS,
			 string InterestPA,
			 string DividendUS,
			 string DividendPA,
			 string Gain,

			 bool C2,
			 bool C3,
			 bool C4,
			 bool C5,
			 bool C6,
			 bool C7,
			 bool C8,
			 bool C9,
			 bool C10,
			 bool C11,

			 System.Collections.Hashtable ssnmembers,

			 System.Collections.Hashtable residents,

			 out C1065PA i1065,
			 out System.Collections.ArrayList K1s
			 )
		{
			C1065 taxPage1 = new C1065();
			CSchedD taxScheduleD = new CSchedD();

			Load(taxPage1, taxScheduleD);

			double Interest = GetDistributionTotal(TAccount.DIST_INTEREST);
			double Dividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double QualifiedDividend = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
			double USSTCG = GetDistributionTotal(TAccount.DIST_US_STCG);
			double USLTCG = GetDistributionTotal(TAccount.DIST_US_LTCG);
			double USSTCGP = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
			double USLTCGP = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
			double US5YCG = GetDistributionTotal(TAccount.DIST_US_5YCG);
			double Charity = GetDistributionTotal(TAccount.DIST_CHARITY);
			double Income = GetDistributionTotal(TAccount.DIST_INCOME);
			double Expense = -GetDistributionTotal(TAccount.DIST_EXPENSE);
			double ForeignTax = GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
			double TotalFreeInterest = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			double NonDeductExpenses = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);

			double TotalCash = TotalCashWithdrawn;
			double TotalStock = TotalStockWithdrawn;


			// Feeds line10. For example, 1000 distributed minus 50 of nondeductible expenses gives
			// 950.
			double totalProfitAndLoss = (totalDistributed - NonDeductExpenses);

			i1065 = new C1065PA();
			i1065.club_name = ClubName;
			i1065.club_address = Street;
			i1065.club_city = City;
			i1065.club_state = State;
			i1065.club_zip = Zip;
			i1065.start_date = ClubStartDate.ToString("MMddyyyy");
			// Hyphens are removed before splitting, so "12-3456789" gives ein1 "12" and ein2
			// "3456789". With exactly two characters only ein1 is set, and with fewer neither is
			// set.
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

			// These three schedule boxes are always set to true, whatever the inputs.
			i1065.pd2_c_blank = i1065.pd3_c_blank = i1065.pd4_c_blank = true;
			i1065.pa_line1 = Interest;
			i1065.pa_line3 = i1065.pa_line1;
			double lpa_line4 = 0;
			// TryParse leaves 0 in the out variable when parsing fails, so a blank field adds
			// nothing.
			double.TryParse(InterestPA, out lpa_line4);
			i1065.pa_line4 = lpa_line4;
			// With Interest 200, InterestPA 30 and InterestUS 50, line6 is 230 and line8 is 230 -
			// 50 = 180.
			i1065.pa_line6 = lpa_line4 + Interest;
			double lpa_line7 = 0;
			double.TryParse(InterestUS, out lpa_line7);
			i1065.pa_line7 = lpa_line7;
			i1065.pa_line8 = lpa_line4 + Interest - lpa_line7;
			// The message fields are assigned only when the matching amount is nonzero. Otherwise
			// they keep whatever value C1065PA starts with.
			if (i1065.pa_line4 != 0)
				i1065.pa_us_interest_message = "SEE ATTACHED STATEMENT";
			if (i1065.pa_line7 != 0)
				i1065.pa_pa_interest_message = "SEE ATTACHED STATEMENT";
			i1065.pb_line1 = Dividend;
			i1065.pb_line3 = i1065.pb_line1;
			double lpb_line8 = 0;
			double.TryParse(DividendPA, out lpb_line8);
			i1065.pb_line4 = lpb_line8;
			double lpb_line9 = 0;
			double.TryParse(taxScheduleD.gain_dis, out lpb_line9);
			i1065.pb_line6 = lpb_line9;
			// With Dividend 400, DividendPA 20 and gain_dis 100, line7 is 520. If DividendUS is
			// 60, line9 becomes 460.
			i1065.pb_line7 = Dividend + lpb_line8 + lpb_line9;
			double lpb_line10 = 0;
			double.TryParse(DividendUS, out lpb_line10);
			i1065.pb_line8 = lpb_line10;
			i1065.pb_line9 = Dividend + lpb_line8 + lpb_line9 - lpb_line10;
			if (i1065.pb_line4 != 0)
				i1065.pb_us_dividend_message = "SEE ATTACHED STATEMENT";
			if (i1065.pb_line8 != 0)
				i1065.pb_pa_dividend_message = "SEE ATTACHED STATEMENT";


			i1065.pm1_line4a = i1065.pm1_line4c = Interest;
			i1065.pm1_line5a = i1065.pm1_line5d = Dividend;
			i1065.pm1_line7a = i1065.pm1_line7e = USSTCG ;
			i1065.pm1_line8a = USLTCG;
			i1065.pm1_line8d = lpb_line9;
			double lpm1_line8e = 0;
			double.TryParse(Gain, out lpm1_line8e);
			// Column e keeps the long-term gain that is left after the schedule D gain and the
			// typed Gain are removed. For example, 500 - 100 - 25 = 375.
			i1065.pm1_line8e = i1065.pm1_line8a - i1065.pm1_line8d - lpm1_line8e;

			i1065.pm1_line11a = i1065.pm1_line11c = Income ;
			// Column a adds every income line. Column c holds interest and other income, column d
			// holds dividends and the schedule D gain, and column e holds short-term gain plus
			// what is left of long-term gain.
			i1065.pm1_line12a = i1065.pm1_line4a + i1065.pm1_line5a + i1065.pm1_line7a + i1065.pm1_line8a + i1065.pm1_line11a;
			i1065.pm1_line12c = i1065.pm1_line4c + i1065.pm1_line11c;
			i1065.pm1_line12d = i1065.pm1_line8d + i1065.pm1_line5d;
			i1065.pm1_line12e = i1065.pm1_line7e + i1065.pm1_line8e;

			i1065.pd1_line3 = i1065.pm1_line7a;
			i1065.pd1_line4 = i1065.pm1_line8a;
			i1065.pd1_line7 = i1065.pm1_line8d;
			i1065.pd1_line8 = i1065.pd1_line3 + i1065.pd1_line4 - i1065.pd1_line7;
			i1065.pd1_line10 = i1065.pd1_line8;
			i1065.pd1_line12 = i1065.pd1_line10;
			i1065.pd1_line14 = i1065.pd1_line12;
			i1065.pd1_line16 = i1065.pd1_line14;
			i1065.pd1_line17 = i1065.pd1_line16;
			// Line17 is copied from line16, so this difference is zero for any finite amount.
			i1065.pd1_line18 = i1065.pd1_line16 - i1065.pd1_line17;

			i1065.line3 = i1065.pa_line8;
			i1065.line4 = i1065.pb_line9;
			i1065.line5b = i1065.pd1_line16;

			// Line9 and line11 are equal. Line12 is the profit from line10 less that sum; for
			// example, 950 - (180 + 460 + 480) = -170.
			i1065.line9 = i1065.line3 + i1065.line4 + i1065.line5b;
			i1065.line10 = totalProfitAndLoss;
			i1065.line11 = i1065.line9;
			i1065.line12 = i1065.line10 - i1065.line11;
			// Uses the club-wide withdrawal totals, which are the sums of cash and stock paid out.
			i1065.line15 = TotalCash + TotalStock;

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

			K1s = new System.Collections.ArrayList();
			// Each member key adds exactly one CK1_PA to K1s. The key is also used to look up
			// residency and to pick an SSN.
			foreach (int key in Members.Keys)
			{
				DistMember member = (DistMember)Members[key];
				CK1_PA i = new CK1_PA();

				// The club totals are the same on every pass. End totals below 0.003 are set to 0,
				// which turns the end percentages into 0 instead of dividing by a leftover
				// fraction of a unit.
				double periodStartUnitsTotal = totalStartUnits;
				double periodEndUnitsTotal = totalEndUnits;
				if (periodEndUnitsTotal < 0.003)
					periodEndUnitsTotal = 0;

				double periodStartUnitsPlusAnnouncedTotal = totalStartUnitsPlusAnnounced;
				double periodEndUnitsPlusAnnouncedTotal = totalEndUnitsPlusAnnounced;
				if (periodEndUnitsPlusAnnouncedTotal < 0.003)
					periodEndUnitsPlusAnnouncedTotal = 0;

				// Each value is a percentage of the matching club total. For example, 25 units out
				// of 200 gives 12.5, and a zero total gives 0.
				double allocStartUnits = periodStartUnitsTotal != 0 ? 100.0 * member.StartUnits / periodStartUnitsTotal : 0;
				double allocEndUnits = periodEndUnitsTotal != 0 ? 100.0 * member.EndUnits / periodEndUnitsTotal : 0;
				double allocStartUnitsPlusAnnounced = periodStartUnitsPlusAnnouncedTotal != 0 ? 100.0 * member.StartUnitsPlusAnnounced / periodStartUnitsPlusAnnouncedTotal : 0;
				double allocEndUnitsPlusAnnounced = periodEndUnitsPlusAnnouncedTotal != 0 ? 100.0 * member.EndUnitsPlusAnnounced / periodEndUnitsPlusAnnouncedTotal : 0;

				double memberInterest = GetMemberAllocation(key, TAccount.DIST_INTEREST);
				double memberDividend = GetMemberAllocation(key, TAccount.DIST_DIVIDEND) + GetMemberAllocation(key, TAccount.DIST_MMDIVIDEND);
				double memberQDividend = GetMemberAllocation(key, TAccount.DIST_QDIVIDEND);
				double memberUSSTCG = GetMemberAllocation(key, TAccount.DIST_US_STCG);
				double memberUSSTCGP = GetMemberAllocation(key, TAccount.DIST_US_STCG_POST_55);
				double memberUSLTCG = GetMemberAllocation(key, TAccount.DIST_US_LTCG);
				double memberUSLTCGP = GetMemberAllocation(key, TAccount.DIST_US_LTCG_POST_55);
				double memberUS5YCG = GetMemberAllocation(key, TAccount.DIST_US_5YCG);
				double memberIncome = GetMemberAllocation(key, TAccount.DIST_INCOME);
				// These two values are negated here and then subtracted in line16. The net effect
				// is that the raw allocations are added there.
				double memberCharity = -GetMemberAllocation(key, TAccount.DIST_CHARITY);
				double memberExpenses = -GetMemberAllocation(key, TAccount.DIST_EXPENSE);
				double memberForeignTax = GetMemberAllocation(key, TAccount.DIST_FOREIGN_TAX);
				double memberTaxFreeInterest = GetMemberAllocation(key, TAccount.DIST_TAX_FREE_INTEREST);
				double memberNonDeductExpenses = GetMemberAllocation(key, TAccount.DIST_EXPENSE_NODEDUCT);
				double memberCashWithdrawn = member.CashWithdrawn;
				double memberStockWithdrawn = member.StockWithdrawn;

				// Residency decides both this code and which set of K-1 lines is filled further
				// down.
				if (residents.ContainsKey(key))
					i.res_code = "RI";
				else
					i.res_code = "NR";
				i.first_name = member.FirstName;
				i.last_name = member.LastName;
				// The fallback SSN is written back into the shared member object, and only when
				// member.SSN is the empty string. member.SSN must not be null at this point,
				// because Replace is called on it next.
				if (member.SSN == "" && ssnmembers.ContainsKey(key))
					member.SSN = (string)ssnmembers[key];
				// "123-45-6789" splits into "123", "45" and "6789". Shorter strings fill only the
				// leading parts, so four digits set ssn1 alone.
				string memSSN = member.SSN.Replace("-", "");
				if (memSSN.Length >= 3)
					i.ssn1 = memSSN.Substring(0, 3);
				if (memSSN.Length >= 5)
					i.ssn2 = memSSN.Substring(3, 2);
				if (memSSN.Length >= 9)
					i.ssn3 = memSSN.Substring(5, 4);
				i.address = member.Street1 + " " + member.Street2;
				i.state = member.State;
				i.city = member.City;
				i.zip = member.Zip;

				// The percentage is scaled by 100, rounded and padded to five digits. So 12.5
				// becomes "01250", 12.3456 becomes "01235" and 100 becomes "10000".
				i.d1 = addZeroes( (allocEndUnits * 100.0).ToString("0"), 5); 
				i.d2 = addZeroes( (allocEndUnits * 100.0).ToString("0"), 5); 
				i.d3 = addZeroes( (allocEndUnitsPlusAnnounced * 100.0).ToString("0"), 5);
				i.club_ein1 = i1065.club_ein1;
				i.club_ein2 = i1065.club_ein2;
				i.club_name = i1065.club_name;
				i.club_city = i1065.club_city;
				i.club_state = i1065.club_state;
				i.club_zip = i1065.club_zip;
				i.club_account = AccountNum;
				// The member is flagged as final when both end percentages are close to zero,
				// meaning they hold essentially no units at period end.
				i.c_final = Math.Abs(allocEndUnits) < 0.02 && Math.Abs(allocEndUnitsPlusAnnounced) < 0.02;
				i.c_amended = Amended;
				i.c_individual = true;
				i.c_general = true;
				// Only a PartnershipType of 1 marks a partnership. Every other value marks an LLC,
				// so exactly one of the two boxes is checked.
				i.c_partnership = (PartnershipType == 1);
				i.c_llc = !i.c_partnership;
				if (residents.ContainsKey(key))
				{
					double usStockGains = 0;
					double.TryParse(taxScheduleD.gain_dis, out usStockGains);
					// The member gets a share of the schedule D gain in proportion to their
					// long-term gain. For example, 100 * 50 / 500 = 10, and it is 0 when the club
					// has no long-term gain.
					double memberUSLTCGPortion = USLTCG == 0 ? 0 : usStockGains * memberUSLTCG / USLTCG; //distributed to member
					i.line2 = memberInterest + (TotalFreeInterest == 0 ? 0 : memberTaxFreeInterest / TotalFreeInterest * i1065.pa_line4)
						- (Interest == 0 ? 0 : memberInterest / Interest * i1065.pa_line7);
					i.line3 = memberDividend + (TotalFreeInterest == 0 ? 0 : memberTaxFreeInterest / TotalFreeInterest * i1065.pb_line4)
						+ memberUSLTCGPortion - (Dividend == 0 ? 0 : memberDividend / Dividend * i1065.pb_line8);

					i.line4 = memberUSSTCG + memberUSLTCG - memberUSLTCGPortion;
					i.line10 = memberCashWithdrawn + memberStockWithdrawn;
					i.line16 = memberInterest + memberDividend + memberUSSTCG + memberUSLTCG + memberIncome - (memberCharity + memberExpenses) + memberTaxFreeInterest - memberNonDeductExpenses
						- i.line2 - i.line3 - i.line4;

				}
				else
					i.line8 = memberCashWithdrawn + memberStockWithdrawn;

				// memId is the member key that InsertK1_PA later writes to the member column.
				i.memId = key;
				K1s.Add(i);
			}
		}

		/// <summary>
		/// Pads on the left with zeros up to the given length. Strings already at or past that
		/// length come back unchanged and are never cut short.
		/// </summary>
		private string addZeroes(string line, int length)
		{
			if (line.Length < length)
			{
				int i = length - line.Length;
				for (int x = 0; x < i; x++)
					line = "0" + line;
			}


			return line;

		}

		/// <summary>
		/// Writes one K-1 row for the current club, tagged with the member id taken from the K-1
		/// object. Text values are sent as 100-character strings, amounts as decimal(19,6) and
		/// flags as booleans.
		/// </summary>
		private void
			InsertK1_PA(
			CK1_PA k1)
		{
			int MemberID = k1.memId;


			// The table name is built from the database prefix. Each @name in this text needs a
			// matching Param call below.
			IDbCommand command1 = club.DB.Cmd(@"insert into " + club.DB.Prefix + @"ICA_TAX06_PA_K1 (
    tpa2_club 	, 
	tpa2_member 	,
    tpa2_first_name	, 
	tpa2_last_name 	,
    tpa2_ssn1 	,
    tpa2_ssn2 	,
    tpa2_ssn3 	,
    tpa2_address 	,
    tpa2_city 	,
    tpa2_state 	,
    tpa2_zip 	,
    tpa2_club_name 	,
    tpa2_club_ein1 	,
    tpa2_club_ein2 	,
    tpa2_club_city 	,
    tpa2_club_state 	,
    tpa2_club_zip 	,
    tpa2_club_account 	,
    tpa2_res_code 	,
    tpa2_d1 	,
    tpa2_d2 	,
    tpa2_d3 	,
    tpa2_line2 	,
    tpa2_line3 	,
    tpa2_line4 	,
    tpa2_line8 	,
    tpa2_line10 	,
    tpa2_line16 	,
    tpa2_c_loss 	,
    tpa2_c_final 	,
    tpa2_c_amended 	,
    tpa2_c_individual 	,
    tpa2_c_general 	,
    tpa2_c_limited 	,
    tpa2_c_partnership 	,
    tpa2_c_llc)
  values (
     @club 	, 
	@member 	,
     @first_name	, 
	@last_name 	,
     @ssn1 	,
     @ssn2 	,
     @ssn3 	,
     @address 	,
     @city 	,
     @state 	,
     @zip 	,
     @club_name 	,
     @club_ein1 	,
     @club_ein2 	,
     @club_city 	,
     @club_state 	,
     @club_zip 	,
     @club_account 	,
     @res_code 	,
     @d1 	,
     @d2 	,
     @d3 	,
     @line2 	,
     @line3 	,
     @line4 	,
     @line8 	,
     @line10 	,
     @line16 	,
     @c_loss 	,
     @c_final 	,
     @c_amended 	,
     @c_individual 	,
     @c_general 	,
     @c_limited 	,
     @c_partnership 	,
     @c_llc) ");
			club.DB.Param(command1, "@club", club.ID);
			club.DB.Param(command1, "@member", MemberID);
			club.DB.Param(command1, "@first_name", new JalmeTro.Data.StringFormat(100), k1.first_name);
			club.DB.Param(command1, "@last_name", new JalmeTro.Data.StringFormat(100), k1.last_name);
			club.DB.Param(command1, "@ssn1", new JalmeTro.Data.StringFormat(100), k1.ssn1);
			club.DB.Param(command1, "@ssn2", new JalmeTro.Data.StringFormat(100), k1.ssn2);
			club.DB.Param(command1, "@ssn3", new JalmeTro.Data.StringFormat(100), k1.ssn3);
			club.DB.Param(command1, "@address", new JalmeTro.Data.StringFormat(100), k1.address);
			club.DB.Param(command1, "@city", new JalmeTro.Data.StringFormat(100), k1.city);
			club.DB.Param(command1, "@state", new JalmeTro.Data.StringFormat(100), k1.state);
			club.DB.Param(command1, "@zip", new JalmeTro.Data.StringFormat(100), k1.zip);
			club.DB.Param(command1, "@club_name", new JalmeTro.Data.StringFormat(100), k1.club_name);
			club.DB.Param(command1, "@club_ein1", new JalmeTro.Data.StringFormat(100), k1.club_ein1);
			club.DB.Param(command1, "@club_ein2", new JalmeTro.Data.StringFormat(100), k1.club_ein2);
			club.DB.Param(command1, "@club_city", new JalmeTro.Data.StringFormat(100), k1.club_city);
			club.DB.Param(command1, "@club_state", new JalmeTro.Data.StringFormat(100), k1.club_state);
			club.DB.Param(command1, "@club_zip", new JalmeTro.Data.StringFormat(100), k1.club_zip);
			club.DB.Param(command1, "@club_account", new JalmeTro.Data.StringFormat(100), k1.club_account);
			club.DB.Param(command1, "@res_code", new JalmeTro.Data.StringFormat(100), k1.res_code);
			club.DB.Param(command1, "@d1", new JalmeTro.Data.StringFormat(100), k1.d1);
			club.DB.Param(command1, "@d2", new JalmeTro.Data.StringFormat(100), k1.d2);
			club.DB.Param(command1, "@d3", new JalmeTro.Data.StringFormat(100), k1.d3);
			// Converting a double to decimal throws an OverflowException for NaN, infinity or
			// values outside the decimal range, so such an amount stops the insert.
			club.DB.Param(command1, "@line2", new JalmeTro.Data.DecimalFormat(19, 6), (decimal)k1.line2);
			club.DB.Param(command1, "@line3", new JalmeTro.Data.DecimalFormat(19, 6), (decimal)k1.line3);
			club.DB.Param(command1, "@line4", new JalmeTro.Data.DecimalFormat(19, 6), (decimal)k1.line4);
			club.DB.Param(command1, "@line8", new JalmeTro.Data.DecimalFormat(19, 6), (decimal)k1.line8);
			club.DB.Param(command1, "@line10", new JalmeTro.Data.DecimalFormat(19, 6), (decimal)k1.line10);
			club.DB.Param(command1, "@line16", new JalmeTro.Data.DecimalFormat(19, 6), (decimal)k1.line16);
			club.DB.Param(command1, "@c_loss", k1.c_loss);
			club.DB.Param(command1, "@c_final", k1.c_final);
			club.DB.Param(command1, "@c_amended", k1.c_amended);
			club.DB.Param(command1, "@c_individual", k1.c_individual);
			club.DB.Param(command1, "@c_general", k1.c_general);
			club.DB.Param(command1, "@c_limited", k1.c_limited);
			club.DB.Param(command1, "@c_partnership", k1.c_partnership);
			club.DB.Param(command1, "@c_llc", k1.c_llc);
			command1.ExecuteNonQuery();
		}

		/// <summary>
		/// Inserts one return row for the current club and returns the identity value the database
		/// assigned to it. It returns 0 when the identity query gives back no row.
		/// </summary>
		int Insert1065_PA(C1065PA i1065) {
			int id = 0;
			IDbCommand cmd = club.DB.Cmd("insert into "+ club.DB.Prefix +"ICA_TAX06_PA_1065 " +
				"(" +
				"       tpa1_club," +
				"       tpa1_club_ein1," +
				"       tpa1_club_ein2," +
				"       tpa1_club_name," +
				"       tpa1_pa_account," +
				"       tpa1_naic_code," +
				"       tpa1_club_address," +
				"       tpa1_club_city," +
				"       tpa1_club_state," +
				"       tpa1_club_zip," +
				"       tpa1_start_date," +
				"       tpa1_line3," +
				"       tpa1_line4," +
				"       tpa1_line5b," +
				"       tpa1_line9," +
				"       tpa1_line10," +
				"       tpa1_line11," +
				"       tpa1_line12," +
				"       tpa1_line15," +
				"       tpa1_c_p65," +
				"       tpa1_c_cash," +
				"       tpa1_c_initial," +
				"       tpa1_c_final," +
				"       tpa1_c_addresschange," +
				"       tpa1_c_amended," +
				"       tpa1_c2," +
				"       tpa1_c3," +
				"       tpa1_c4," +
				"       tpa1_c5," +
				"       tpa1_c6," +
				"       tpa1_c7," +
				"       tpa1_c8," +
				"       tpa1_c9," +
				"       tpa1_c10," +
				"       tpa1_c11," +
				"       tpa1_pa_line1," +
				"       tpa1_pa_line3," +
				"       tpa1_pa_line4," +
				"       tpa1_pa_line6," +
				"       tpa1_pa_line7," +
				"       tpa1_pa_line8," +
				"       tpa1_pa_us_interest_message," +
				"       tpa1_pa_pa_interest_message," +
				"       tpa1_pb_line1 ," +
				"       tpa1_pb_line3 ," +
				"       tpa1_pb_line4 ," +
				"       tpa1_pb_line6 ," +
				"       tpa1_pb_line7 ," +
				"       tpa1_pb_line8 ," +
				"       tpa1_pb_line9 ," +
				"       tpa1_pb_us_dividend_message," +
				"       tpa1_pb_pa_dividend_message," +
				"       tpa1_pd1_line3 ," +
				"       tpa1_pd1_line4 ," +
				"       tpa1_pd1_line7 ," +
				"       tpa1_pd1_line8 ," +
				"       tpa1_pd1_line10," +
				"       tpa1_pd1_line12," +
				"       tpa1_pd1_line14," +
				"       tpa1_pd1_line16," +
				"       tpa1_pd1_line17," +
				"       tpa1_pd1_line18," +
				"       tpa1_pd2_c_blank," +
				"       tpa1_pd3_c_blank," +
				"       tpa1_pd4_c_blank," +
				"       tpa1_pm1_line4a," +
				"       tpa1_pm1_line4c," +
				"       tpa1_pm1_line5a," +
				"       tpa1_pm1_line5d," +
				"       tpa1_pm1_line7a," +
				"       tpa1_pm1_line7e," +
				"       tpa1_pm1_line8a," +
				"       tpa1_pm1_line8d," +
				"       tpa1_pm1_line8e," +
				"       tpa1_pm1_line11a," +
				"       tpa1_pm1_line11c," +
				"       tpa1_pm1_line12a," +
				"       tpa1_pm1_line12c," +
				"       tpa1_pm1_line12d," +
				"       tpa1_pm1_line12e) " +
				" values " +
				"(" +
				"      @club                ," +
				"       @club_ein1," +
				"       @club_ein2," +
				"       @club_name," +
				"       @pa_account," +
				"       @naic_code," +
				"       @club_address," +
				"       @club_city," +
				"       @club_state," +
				"       @club_zip," +
				"       @start_date," +
				"       @line3," +
				"       @line4," +
				"       @line5b," +
				"       @line9," +
				"       @line10," +
				"       @line11," +
				"       @line12," +
				"       @line15," +
				"       @c_p65," +
				"       @c_cash," +
				"       @c_initial," +
				"       @c_final," +
				"       @c_addresschange," +
				"       @c_amended," +
				"       @c2," +
				"       @c3," +
				"       @c4," +
				"       @c5," +
				"       @c6," +
				"       @c7," +
				"       @c8," +
				"       @c9," +
				"       @c10," +
				"       @c11," +
				"       @pa_line1," +
				"       @pa_line3," +
				"       @pa_line4," +
				"       @pa_line6," +
				"       @pa_line7," +
				"       @pa_line8," +
				"       @pa_us_interest_message," +
				"       @pa_pa_interest_message," +
				"       @pb_line1 ," +
				"       @pb_line3 ," +
				"       @pb_line4 ," +
				"       @pb_line6 ," +
				"       @pb_line7 ," +
				"       @pb_line8 ," +
				"       @pb_line9 ," +
				"       @pb_us_dividend_message," +
				"       @pb_pa_dividend_message," +
				"       @pd1_line3 ," +
				"       @pd1_line4 ," +
				"       @pd1_line7 ," +
				"       @pd1_line8 ," +
				"  \t   @pd1_line10, " +
				"  \t   @pd1_line12, " +
				"  \t   @pd1_line14, " +
				"  \t   @pd1_line16," +
				"       @pd1_line17," +
				"       @pd1_line18," +
				"       @pd2_c_blank," +
				"       @pd3_c_blank," +
				"       @pd4_c_blank," +
				"       @pm1_line4a," +
				"       @pm1_line4c," +
				"       @pm1_line5a," +
				"       @pm1_line5d," +
				"       @pm1_line7a," +
				"       @pm1_line7e," +
				"       @pm1_line8a," +
				"       @pm1_line8d," +
				"       @pm1_line8e," +
				"       @pm1_line11a," +
				"       @pm1_line11c," +
				"       @pm1_line12a," +
				"       @pm1_line12c," +
				"       @pm1_line12d," +
				"       @pm1_line12e)" );
			// Text fields use a 100-character string format, and every amount is converted to
			// decimal(19,6), the same as in the K-1 insert.
			club.DB.Param(cmd,"@club", club.ID);
			club.DB.Param(cmd,"@club_ein1", new StringFormat(100), i1065.club_ein1);
			club.DB.Param(cmd,"@club_ein2", new StringFormat(100), i1065.club_ein2);
			club.DB.Param(cmd,"@club_name", new StringFormat(100), i1065.club_name);
			club.DB.Param(cmd,"@pa_account", new StringFormat(100), i1065.pa_account);
			club.DB.Param(cmd,"@naic_code", new StringFormat(100), i1065.naic_code);
			club.DB.Param(cmd,"@club_address", new StringFormat(100), i1065.club_address);
			club.DB.Param(cmd,"@club_city", new StringFormat(100), i1065.club_city);
			club.DB.Param(cmd,"@club_state", new StringFormat(100), i1065.club_state);
			club.DB.Param(cmd,"@club_zip", new StringFormat(100), i1065.club_zip);
			club.DB.Param(cmd,"@start_date", new StringFormat(100), i1065.start_date);
			club.DB.Param(cmd,"@line3", new DecimalFormat(19, 6),(decimal)i1065.line3);
			club.DB.Param(cmd,"@line4", new DecimalFormat(19, 6),(decimal)i1065.line4);
			club.DB.Param(cmd,"@line5b", new DecimalFormat(19, 6),(decimal)i1065.line5b);
			club.DB.Param(cmd,"@line9", new DecimalFormat(19, 6),(decimal)i1065.line9);
			club.DB.Param(cmd,"@line10", new DecimalFormat(19, 6),(decimal)i1065.line10);
			club.DB.Param(cmd,"@line11", new DecimalFormat(19, 6),(decimal)i1065.line11);
			club.DB.Param(cmd,"@line12", new DecimalFormat(19, 6),(decimal)i1065.line12);
			club.DB.Param(cmd,"@line15", new DecimalFormat(19, 6),(decimal)i1065.line15);
			club.DB.Param(cmd,"@c_p65", i1065.c_p65);
			club.DB.Param(cmd,"@c_cash", i1065.c_cash);
			club.DB.Param(cmd,"@c_initial", i1065.c_initial);
			club.DB.Param(cmd,"@c_final", i1065.c_final);
			club.DB.Param(cmd,"@c_addresschange", i1065.c_addresschange);
			club.DB.Param(cmd,"@c_amended", i1065.c_amended);
			club.DB.Param(cmd,"@c2", i1065.c2);
			club.DB.Param(cmd,"@c3", i1065.c3);
			club.DB.Param(cmd,"@c4", i1065.c4);
			club.DB.Param(cmd,"@c5", i1065.c5);
			club.DB.Param(cmd,"@c6", i1065.c6);
			club.DB.Param(cmd,"@c7", i1065.c7);
			club.DB.Param(cmd,"@c8", i1065.c8);
			club.DB.Param(cmd,"@c9", i1065.c9);
			club.DB.Param(cmd,"@c10", i1065.c10);
			club.DB.Param(cmd,"@c11", i1065.c11);
			club.DB.Param(cmd,"@pa_line1", new DecimalFormat(19, 6),(decimal)i1065.pa_line1);
			club.DB.Param(cmd,"@pa_line3", new DecimalFormat(19, 6),(decimal)i1065.pa_line3);
			club.DB.Param(cmd,"@pa_line4", new DecimalFormat(19, 6),(decimal)i1065.pa_line4);
			club.DB.Param(cmd,"@pa_line6", new DecimalFormat(19, 6),(decimal)i1065.pa_line6);
			club.DB.Param(cmd,"@pa_line7", new DecimalFormat(19, 6),(decimal)i1065.pa_line7);
			club.DB.Param(cmd,"@pa_line8", new DecimalFormat(19, 6),(decimal)i1065.pa_line8);
			club.DB.Param(cmd,"@pa_us_interest_message", new StringFormat(100), i1065.pa_us_interest_message);
			club.DB.Param(cmd,"@pa_pa_interest_message", new StringFormat(100), i1065.pa_pa_interest_message);
			club.DB.Param(cmd,"@pb_line1 ",new DecimalFormat(19, 6),(decimal)i1065.pb_line1 );
			club.DB.Param(cmd,"@pb_line3 ",new DecimalFormat(19, 6),(decimal)i1065.pb_line3 );
			club.DB.Param(cmd,"@pb_line4 ",new DecimalFormat(19, 6),(decimal)i1065.pb_line4 );
			club.DB.Param(cmd,"@pb_line6 ",new DecimalFormat(19, 6),(decimal)i1065.pb_line6 );
			club.DB.Param(cmd,"@pb_line7 ",new DecimalFormat(19, 6),(decimal)i1065.pb_line7 );
			club.DB.Param(cmd,"@pb_line8 ",new DecimalFormat(19, 6),(decimal)i1065.pb_line8 );
			club.DB.Param(cmd,"@pb_line9 ",new DecimalFormat(19, 6),(decimal)i1065.pb_line9 );
			club.DB.Param(cmd,"@pb_us_dividend_message", new StringFormat(100), i1065.pb_us_dividend_message);
			club.DB.Param(cmd,"@pb_pa_dividend_message", new StringFormat(100), i1065.pb_pa_dividend_message);
			club.DB.Param(cmd,"@pd1_line3 ",new DecimalFormat(19, 6),(decimal)i1065.pd1_line3 );
			club.DB.Param(cmd,"@pd1_line4 ",new DecimalFormat(19, 6),(decimal)i1065.pd1_line4 );
			club.DB.Param(cmd,"@pd1_line7 ",new DecimalFormat(19, 6),(decimal)i1065.pd1_line7 );
			club.DB.Param(cmd,"@pd1_line8 ",new DecimalFormat(19, 6),(decimal)i1065.pd1_line8 );
			club.DB.Param(cmd,"@pd1_line10",new DecimalFormat(19, 6),(decimal)i1065.pd1_line10);
			club.DB.Param(cmd,"@pd1_line12",new DecimalFormat(19, 6),(decimal)i1065.pd1_line12);
			club.DB.Param(cmd,"@pd1_line14",new DecimalFormat(19, 6),(decimal)i1065.pd1_line14);
			club.DB.Param(cmd,"@pd1_line16",new DecimalFormat(19, 6),(decimal)i1065.pd1_line16);
			club.DB.Param(cmd,"@pd1_line17",new DecimalFormat(19, 6),(decimal)i1065.pd1_line17);
			club.DB.Param(cmd,"@pd1_line18",new DecimalFormat(19, 6),(decimal)i1065.pd1_line18);
			club.DB.Param(cmd,"@pd2_c_blank", i1065.pd2_c_blank);
			club.DB.Param(cmd,"@pd3_c_blank", i1065.pd3_c_blank);
			club.DB.Param(cmd,"@pd4_c_blank", i1065.pd4_c_blank);
			club.DB.Param(cmd,"@pm1_line4a",new DecimalFormat(19, 6),(decimal)i1065.pm1_line4a);
			club.DB.Param(cmd,"@pm1_line4c",new DecimalFormat(19, 6),(decimal)i1065.pm1_line4c);
			club.DB.Param(cmd,"@pm1_line5a",new DecimalFormat(19, 6),(decimal)i1065.pm1_line5a);
			club.DB.Param(cmd,"@pm1_line5d",new DecimalFormat(19, 6),(decimal)i1065.pm1_line5d);
			club.DB.Param(cmd,"@pm1_line7a",new DecimalFormat(19, 6),(decimal)i1065.pm1_line7a);
			club.DB.Param(cmd,"@pm1_line7e",new DecimalFormat(19, 6),(decimal)i1065.pm1_line7e);
			club.DB.Param(cmd,"@pm1_line8a",new DecimalFormat(19, 6),(decimal)i1065.pm1_line8a);
			club.DB.Param(cmd,"@pm1_line8d",new DecimalFormat(19, 6),(decimal)i1065.pm1_line8d);
			club.DB.Param(cmd,"@pm1_line8e",new DecimalFormat(19, 6),(decimal)i1065.pm1_line8e);
			club.DB.Param(cmd,"@pm1_line11a",new DecimalFormat(19, 6),(decimal)i1065.pm1_line11a);
			club.DB.Param(cmd,"@pm1_line11c",new DecimalFormat(19, 6),(decimal)i1065.pm1_line11c);
			club.DB.Param(cmd,"@pm1_line12a",new DecimalFormat(19, 6),(decimal)i1065.pm1_line12a);
			club.DB.Param(cmd,"@pm1_line12c",new DecimalFormat(19, 6),(decimal)i1065.pm1_line12c);
			club.DB.Param(cmd,"@pm1_line12d",new DecimalFormat(19, 6),(decimal)i1065.pm1_line12d);
			club.DB.Param(cmd,"@pm1_line12e",new DecimalFormat(19, 6),(decimal)i1065.pm1_line12e);
			// The identity query has to run right after this insert, with no other insert between
			// them, so that it sees this row's id.
			cmd.ExecuteNonQuery();
			// In SQL Server, @@IDENTITY returns the last identity value generated on the
			// connection, on any table.
			using (IDataReader reader = club.DB.Cmd("select @@IDENTITY").ExecuteReader()) {
				if( reader.Read() ) {
					// The value is converted to text and then parsed. A DBNull result becomes an
					// empty string, and int.Parse throws on that.
					id = int.Parse(reader[0].ToString());
				}
			}
			return id; 
		}
	}
}
