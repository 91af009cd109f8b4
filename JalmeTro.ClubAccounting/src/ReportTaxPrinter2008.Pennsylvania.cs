/*
 * Turns the club's distribution totals and a few hand-entered amounts into the figures for a PA
 * partnership return (a C1065PA) and one CK1_PA schedule per member, and moves those records to
 * and from database tables. CalculateReportPA first calls Load with fresh C1065 and CSchedD
 * objects, then reads taxScheduleD.gain_dis and the totals from GetDistributionTotal and
 * GetMemberAllocation. Member schedules copy the club identity fields from the finished C1065PA,
 * so the return is filled before the member loop starts. The getters and AlreadyGenerated_PA look
 * up stored rows by club.ID, and InsertK1_PA writes one member row keyed by club.ID and the
 * record's memId.
 */
using System;
using System.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2008 : Report
	{
		/// <summary>
		/// Builds the return and the member schedules in one pass; both are handed back through out
		/// parameters. The five amount strings are parsed with double.TryParse, so a blank or
		/// unparseable entry counts as 0. ssnmembers and residents are looked up by the same int
		/// keys used in Members.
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

			// Load runs before anything else here because taxScheduleD.gain_dis, read as a string
			// further down, is only meaningful once it has been filled.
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


			// Feeds line10. Line12 then subtracts line11 from it, so non-deductible expenses drop
			// out of the reported profit.
			double totalProfitAndLoss = (totalDistributed - NonDeductExpenses);

			i1065 = new C1065PA();
			i1065.club_name = ClubName;
			i1065.club_address = Street;
			i1065.club_city = City;
			i1065.club_state = State;
			i1065.club_zip = Zip;
			// Gives eight digits: month, day, then the four-digit year.
			i1065.start_date = ClubStartDate.ToString("MMddyyyy");
			// Splits the EIN after its first two digits once dashes are removed: "12-3456789"
			// becomes "12" and "3456789". With fewer than two digits neither part is set, and with
			// exactly two only club_ein1 is set.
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

			// Interest block. line6 adds the entered InterestPA to the club interest, and line8
			// subtracts the entered InterestUS. Example: Interest 100, InterestPA 20, InterestUS
			// 30 gives line6 120 and line8 90.
			i1065.pd2_c_blank = i1065.pd3_c_blank = i1065.pd4_c_blank = true;
			i1065.pa_line1 = Interest;
			i1065.pa_line3 = i1065.pa_line1;
			double lpa_line4 = 0;
			double.TryParse(InterestPA, out lpa_line4);
			i1065.pa_line4 = lpa_line4;
			i1065.pa_line6 = lpa_line4 + Interest;
			double lpa_line7 = 0;
			double.TryParse(InterestUS, out lpa_line7);
			i1065.pa_line7 = lpa_line7;
			i1065.pa_line8 = lpa_line4 + Interest - lpa_line7;
			// An attachment note is set only when its hand-entered amount is nonzero. Otherwise
			// the message field keeps whatever C1065PA starts with.
			if (i1065.pa_line4 != 0)
				i1065.pa_us_interest_message = "SEE ATTACHED STATEMENT";
			if (i1065.pa_line7 != 0)
				i1065.pa_pa_interest_message = "SEE ATTACHED STATEMENT";
			// Dividend block. line7 is Dividend + DividendPA + the Schedule D gain distribution,
			// and line9 subtracts DividendUS. Example: 400 + 50 + 300 = 750, less 100 gives 650.
			i1065.pb_line1 = Dividend;
			i1065.pb_line3 = i1065.pb_line1;
			double lpb_line8 = 0;
			double.TryParse(DividendPA, out lpb_line8);
			i1065.pb_line4 = lpb_line8;
			double lpb_line9 = 0;
			double.TryParse(taxScheduleD.gain_dis, out lpb_line9);
			i1065.pb_line6 = lpb_line9;
			i1065.pb_line7 = Dividend + lpb_line8 + lpb_line9;
			double lpb_line10 = 0;
			double.TryParse(DividendUS, out lpb_line10);
			i1065.pb_line8 = lpb_line10;
			i1065.pb_line9 = Dividend + lpb_line8 + lpb_line9 - lpb_line10;
			if (i1065.pb_line4 != 0)
				i1065.pb_us_dividend_message = "SEE ATTACHED STATEMENT";
			if (i1065.pb_line8 != 0)
				i1065.pb_pa_dividend_message = "SEE ATTACHED STATEMENT";


			// Each line's "a" column is the full club amount, and the later columns say where it
			// is reported. The gain distribution (pm1_line8d) is the part of long-term gain that
			// was moved into the dividend block above.
			i1065.pm1_line4a = i1065.pm1_line4c = Interest;
			i1065.pm1_line5a = i1065.pm1_line5d = Dividend;
			i1065.pm1_line7a = i1065.pm1_line7e = USSTCG ;
			i1065.pm1_line8a = USLTCG;
			i1065.pm1_line8d = lpb_line9;
			double lpm1_line8e = 0;
			double.TryParse(Gain, out lpm1_line8e);
			// Long-term gain is left after taking out both the gain distribution and the entered
			// Gain. Example: 1000 − 300 − 200 = 500.
			i1065.pm1_line8e = i1065.pm1_line8a - i1065.pm1_line8d - lpm1_line8e;

			i1065.pm1_line11a = i1065.pm1_line11c = Income ;
			// Row totals across the columns. 12a sums every "a" amount, 12c holds interest plus
			// other income, 12d holds dividends plus the moved gain, and 12e holds short-term gain
			// plus the remaining long-term gain.
			i1065.pm1_line12a = i1065.pm1_line4a + i1065.pm1_line5a + i1065.pm1_line7a + i1065.pm1_line8a + i1065.pm1_line11a;
			i1065.pm1_line12c = i1065.pm1_line4c + i1065.pm1_line11c;
			i1065.pm1_line12d = i1065.pm1_line8d + i1065.pm1_line5d;
			i1065.pm1_line12e = i1065.pm1_line7e + i1065.pm1_line8e;

			i1065.pd1_line3 = i1065.pm1_line7a;
			i1065.pd1_line4 = i1065.pm1_line8a;
			i1065.pd1_line7 = i1065.pm1_line8d;
			// Net gain is short-term plus long-term minus the gain distribution already counted as
			// dividends. Example: 200 + 1000 − 300 = 900.
			i1065.pd1_line8 = i1065.pd1_line3 + i1065.pd1_line4 - i1065.pd1_line7;
			// The net figure is copied unchanged down the later lines. Because line17 equals
			// line16, line18 works out to 0 for any finite amount.
			i1065.pd1_line10 = i1065.pd1_line8;
			i1065.pd1_line12 = i1065.pd1_line10;
			i1065.pd1_line14 = i1065.pd1_line12;
			i1065.pd1_line16 = i1065.pd1_line14;
			i1065.pd1_line17 = i1065.pd1_line16;
			i1065.pd1_line18 = i1065.pd1_line16 - i1065.pd1_line17;

			i1065.line3 = i1065.pa_line8;
			i1065.line4 = i1065.pb_line9;
			i1065.line5b = i1065.pd1_line16;

			// Income from the three blocks: net interest, net dividends and net gains. Example: 90
			// + 650 + 900 = 1640.
			i1065.line9 = i1065.line3 + i1065.line4 + i1065.line5b;
			i1065.line10 = totalProfitAndLoss;
			i1065.line11 = i1065.line9;
			i1065.line12 = i1065.line10 - i1065.line11;
			// Cash and stock withdrawn for the period are reported together in one amount.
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
			foreach (int key in Members.Keys)
			{
				DistMember member = (DistMember)Members[key];
				CK1_PA i = new CK1_PA();

				// The club-wide unit totals are read again for every member. End totals under
				// 0.003, including negative ones, are treated as 0, so a tiny leftover total gives
				// a 0% share instead of dividing by it.
				double periodStartUnitsTotal = totalStartUnits;
				double periodEndUnitsTotal = totalEndUnits;
				if (periodEndUnitsTotal < 0.003)
					periodEndUnitsTotal = 0;

				double periodStartUnitsPlusAnnouncedTotal = totalStartUnitsPlusAnnounced;
				double periodEndUnitsPlusAnnouncedTotal = totalEndUnitsPlusAnnounced;
				if (periodEndUnitsPlusAnnouncedTotal < 0.003)
					periodEndUnitsPlusAnnouncedTotal = 0;

				// Each share is a percentage of the matching club total and falls to 0 when that
				// total is 0. Example: 25 end units out of 200 gives 12.5.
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
				// Charity and expense allocations are sign-flipped here and later subtracted in
				// line16.
				double memberCharity = -GetMemberAllocation(key, TAccount.DIST_CHARITY);
				double memberExpenses = -GetMemberAllocation(key, TAccount.DIST_EXPENSE);
				double memberForeignTax = GetMemberAllocation(key, TAccount.DIST_FOREIGN_TAX);
				double memberTaxFreeInterest = GetMemberAllocation(key, TAccount.DIST_TAX_FREE_INTEREST);
				double memberNonDeductExpenses = GetMemberAllocation(key, TAccount.DIST_EXPENSE_NODEDUCT);
				double memberCashWithdrawn = member.CashWithdrawn;
				double memberStockWithdrawn = member.StockWithdrawn;

				// Membership in the residents table decides the residency code. It also decides
				// whether the member's income lines are filled or only the withdrawal line.
				if (residents.ContainsKey(key))
					i.res_code = "RI";
				else
					i.res_code = "NR";
				i.first_name = member.FirstName;
				i.last_name = member.LastName;
				// A blank SSN is filled from ssnmembers when that table has the key. The value is
				// written onto the shared DistMember object, not only onto this schedule.
				if (member.SSN == "" && ssnmembers.ContainsKey(key))
					member.SSN = (string)ssnmembers[key];
				// With dashes removed the SSN is split 3-2-4: "123-45-6789" gives "123", "45" and
				// "6789". A shorter string fills only the parts it fully covers; for example, 6
				// digits sets ssn1 and ssn2 but not ssn3.
				string memSSN = member.SSN.Replace("-", "");
				if (memSSN.Length >= 3)
					i.ssn1 = memSSN.Substring(0, 3);
				if (memSSN.Length >= 5)
					i.ssn2 = memSSN.Substring(3, 2);
				if (memSSN.Length >= 9)
					i.ssn3 = memSSN.Substring(5, 4);
				// The two street lines are joined with a space, so an empty Street2 leaves a
				// trailing space.
				i.address = member.Street1 + " " + member.Street2;
				i.state = member.State;
				i.city = member.City;
				i.zip = member.Zip;

				// The percentage is scaled to hundredths of a percent, rounded, and left-padded to
				// five digits. A 12.5% share becomes 1250 and then "01250", and 100% becomes
				// "10000". d1 and d2 both come from the end-unit share.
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
				// The schedule is marked final when both end shares, with and without announced
				// units, are below 0.02 percent in size.
				i.c_final = Math.Abs(allocEndUnits) < 0.02 && Math.Abs(allocEndUnitsPlusAnnounced) < 0.02;
				i.c_amended = Amended;
				i.c_individual = true;
				i.c_general = true;
				// A PartnershipType of 1 marks a partnership. Any other value marks the LLC box
				// instead.
				i.c_partnership = (PartnershipType == 1);
				i.c_llc = !i.c_partnership;
				if (residents.ContainsKey(key))
				{
					// The gain distribution is shared out in the same ratio as long-term gain.
					// Example: a 300 distribution, and 50 of the club's 500 long-term gain, gives
					// this member 30. The share is 0 when the club has no long-term gain.
					double usStockGains = 0;
					double.TryParse(taxScheduleD.gain_dis, out usStockGains);
					double memberUSLTCGPortion = USLTCG == 0 ? 0 : usStockGains * memberUSLTCG / USLTCG; //distributed to member
					// Interest line: the member's interest, plus a share of the entered InterestPA
					// in proportion to the member's tax-free interest, minus a share of the
					// entered InterestUS in proportion to the member's interest. Each ratio is
					// skipped when its club total is 0.
					i.line2 = memberInterest + (TotalFreeInterest == 0 ? 0 : memberTaxFreeInterest / TotalFreeInterest * i1065.pa_line4)
						- (Interest == 0 ? 0 : memberInterest / Interest * i1065.pa_line7);
					// Dividend line, built the same way from DividendPA and DividendUS. It also
					// adds the member's share of the gain distribution, which line4 then takes out
					// of the member's gains.
					i.line3 = memberDividend + (TotalFreeInterest == 0 ? 0 : memberTaxFreeInterest / TotalFreeInterest * i1065.pb_line4)
						+ memberUSLTCGPortion - (Dividend == 0 ? 0 : memberDividend / Dividend * i1065.pb_line8);

					i.line4 = memberUSSTCG + memberUSLTCG - memberUSLTCGPortion;
					i.line10 = memberCashWithdrawn + memberStockWithdrawn;
					i.line16 = memberInterest + memberDividend + memberUSSTCG + memberUSLTCG + memberIncome - (memberCharity + memberExpenses) + memberTaxFreeInterest - memberNonDeductExpenses
						- i.line2 - i.line3 - i.line4;

				}
				else
					i.line8 = memberCashWithdrawn + memberStockWithdrawn;

				// InsertK1_PA reads the member column from memId, so each schedule carries its
				// Members key.
				i.memId = key;
				K1s.Add(i);
			}
		}

		/// <summary>
		/// Left-pads with '0' characters up to the given length, so "1250" with length 5 becomes
		/// "01250". A string already that long or longer is returned unchanged.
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
		/// Reads the stored schedule for the current club and the given member, taking only the
		/// first matching row. When no row matches, a new CK1_PA with its default values is
		/// returned. Text columns are cast straight to string and amount columns through decimal to
		/// double, so a database NULL in any of them makes the cast throw.
		/// </summary>
		public CK1_PA
			getK1_PA(int MemberID)
		{
			CK1_PA
				C1065 = new CK1_PA();


			// Only the table prefix is joined into the SQL text. The club and member values are
			// passed as parameters.
			IDbCommand command1 = club.DB.Cmd(@"select *
  from " + club.DB.Prefix + @"ICA_TAX08_PA_K1
  where tpa2_club = 
     @club and tpa2_member=@member");
			club.DB.Param(command1, "@club", club.ID);
			club.DB.Param(command1, "@member", MemberID);
			using (IDataReader reader = command1.ExecuteReader())
			{
				if (reader.Read())
				{
					C1065.first_name = (string)reader["tpa2_first_name"];
					C1065.last_name = (string)reader["tpa2_last_name"];
					C1065.ssn1 = (string)reader["tpa2_ssn1"];
					C1065.ssn2 = (string)reader["tpa2_ssn2"];
					C1065.ssn3 = (string)reader["tpa2_ssn3"];
					C1065.address = (string)reader["tpa2_address"];
					C1065.city = (string)reader["tpa2_city"];
					C1065.state = (string)reader["tpa2_state"];
					C1065.zip = (string)reader["tpa2_zip"];
					C1065.club_name = (string)reader["tpa2_club_name"];
					C1065.club_ein1 = (string)reader["tpa2_club_ein1"];
					C1065.club_ein2 = (string)reader["tpa2_club_ein2"];
					C1065.club_city = (string)reader["tpa2_club_city"];
					C1065.club_state = (string)reader["tpa2_club_state"];
					C1065.club_zip = (string)reader["tpa2_club_zip"];
					C1065.club_account = (string)reader["tpa2_club_account"];
					C1065.res_code = (string)reader["tpa2_res_code"];
					C1065.d1 = (string)reader["tpa2_d1"];
					C1065.d2 = (string)reader["tpa2_d2"];
					C1065.d3 = (string)reader["tpa2_d3"];
					C1065.line2 = (double)(decimal)reader["tpa2_line2"];
					C1065.line3 = (double)(decimal)reader["tpa2_line3"];
					C1065.line4 = (double)(decimal)reader["tpa2_line4"];
					C1065.line8 = (double)(decimal)reader["tpa2_line8"];
					C1065.line10 = (double)(decimal)reader["tpa2_line10"];
					C1065.line16 = (double)(decimal)reader["tpa2_line16"];
					C1065.c_loss = (bool)reader["tpa2_c_loss"];
					C1065.c_final = (bool)reader["tpa2_c_final"];
					C1065.c_amended = (bool)reader["tpa2_c_amended"];
					C1065.c_individual = (bool)reader["tpa2_c_individual"];
					C1065.c_general = (bool)reader["tpa2_c_general"];
					C1065.c_limited = (bool)reader["tpa2_c_limited"];
					C1065.c_partnership = (bool)reader["tpa2_c_partnership"];
					C1065.c_llc = (bool)reader["tpa2_c_llc"];
				}
			}

			return C1065;
		}

		/// <summary>
		/// Reads the stored return for the current club, using the first row only. When none exists
		/// it returns a new C1065PA with its default values. As in getK1_PA, every column is cast
		/// directly, so each one needs a non-null value of the expected type.
		/// </summary>
		public C1065PA
			get1065_PA()
		{
			C1065PA
				C1065 = new C1065PA();


			IDbCommand command1 = club.DB.Cmd(@"select *
  from " + club.DB.Prefix + @"ICA_TAX08_PA_1065
  where tpa1_club = 
     @club");
			club.DB.Param(command1, "@club", club.ID);
			using (IDataReader reader = command1.ExecuteReader())
			{
				if (reader.Read())
				{
					C1065.club_ein1 = (string)reader["tpa1_club_ein1"];
					C1065.club_ein2 = (string)reader["tpa1_club_ein2"];
					C1065.club_name = (string)reader["tpa1_club_name"];
					C1065.pa_account = (string)reader["tpa1_pa_account"];
					C1065.naic_code = (string)reader["tpa1_naic_code"];
					C1065.club_address = (string)reader["tpa1_club_address"];
					C1065.club_city = (string)reader["tpa1_club_city"];
					C1065.club_state = (string)reader["tpa1_club_state"];
					C1065.club_zip = (string)reader["tpa1_club_zip"];
					C1065.start_date = (string)reader["tpa1_start_date"];
					C1065.line3 = (double)(decimal)reader["tpa1_line3"];
					C1065.line4 = (double)(decimal)reader["tpa1_line4"];
					C1065.line5b = (double)(decimal)reader["tpa1_line5b"];
					C1065.line9 = (double)(decimal)reader["tpa1_line9"];
					C1065.line10 = (double)(decimal)reader["tpa1_line10"];
					C1065.line11 = (double)(decimal)reader["tpa1_line11"];
					C1065.line12 = (double)(decimal)reader["tpa1_line12"];
					C1065.line15 = (double)(decimal)reader["tpa1_line15"];
					C1065.c_p65 = (bool)reader["tpa1_c_p65"];
					C1065.c_cash = (bool)reader["tpa1_c_cash"];
					C1065.c_initial = (bool)reader["tpa1_c_initial"];
					C1065.c_final = (bool)reader["tpa1_c_final"];
					C1065.c_addresschange = (bool)reader["tpa1_c_addresschange"];
					C1065.c_amended = (bool)reader["tpa1_c_amended"];
					C1065.c2 = (bool)reader["tpa1_c2"];
					C1065.c3 = (bool)reader["tpa1_c3"];
					C1065.c4 = (bool)reader["tpa1_c4"];
					C1065.c5 = (bool)reader["tpa1_c5"];
					C1065.c6 = (bool)reader["tpa1_c6"];
					C1065.c7 = (bool)reader["tpa1_c7"];
					C1065.c8 = (bool)reader["tpa1_c8"];
					C1065.c9 = (bool)reader["tpa1_c9"];
					C1065.c10 = (bool)reader["tpa1_c10"];
					C1065.c11 = (bool)reader["tpa1_c11"];
					C1065.pa_line1 = (double)(decimal)reader["tpa1_pa_line1"];
					C1065.pa_line3 = (double)(decimal)reader["tpa1_pa_line3"];
					C1065.pa_line4 = (double)(decimal)reader["tpa1_pa_line4"];
					C1065.pa_line6 = (double)(decimal)reader["tpa1_pa_line6"];
					C1065.pa_line7 = (double)(decimal)reader["tpa1_pa_line7"];
					C1065.pa_line8 = (double)(decimal)reader["tpa1_pa_line8"];
					C1065.pa_us_interest_message = (string)reader["tpa1_pa_us_interest_message"];
					C1065.pa_pa_interest_message = (string)reader["tpa1_pa_pa_interest_message"];
					C1065.pb_line1 = (double)(decimal)reader["tpa1_pb_line1"];
					C1065.pb_line3 = (double)(decimal)reader["tpa1_pb_line3"];
					C1065.pb_line4 = (double)(decimal)reader["tpa1_pb_line4"];
					C1065.pb_line6 = (double)(decimal)reader["tpa1_pb_line6"];
					C1065.pb_line7 = (double)(decimal)reader["tpa1_pb_line7"];
					C1065.pb_line8 = (double)(decimal)reader["tpa1_pb_line8"];
					C1065.pb_line9 = (double)(decimal)reader["tpa1_pb_line9"];
					C1065.pb_us_dividend_message = (string)reader["tpa1_pb_us_dividend_message"];
					C1065.pb_pa_dividend_message = (string)reader["tpa1_pb_pa_dividend_message"];
					C1065.pd1_line3 = (double)(decimal)reader["tpa1_pd1_line3"];
					C1065.pd1_line4 = (double)(decimal)reader["tpa1_pd1_line4"];
					C1065.pd1_line7 = (double)(decimal)reader["tpa1_pd1_line7"];
					C1065.pd1_line8 = (double)(decimal)reader["tpa1_pd1_line8"];
					C1065.pd1_line10 = (double)(decimal)reader["tpa1_pd1_line10"];
					C1065.pd1_line12 = (double)(decimal)reader["tpa1_pd1_line12"];
					C1065.pd1_line14 = (double)(decimal)reader["tpa1_pd1_line14"];
					C1065.pd1_line16 = (double)(decimal)reader["tpa1_pd1_line16"];
					C1065.pd1_line17 = (double)(decimal)reader["tpa1_pd1_line17"];
					C1065.pd1_line18 = (double)(decimal)reader["tpa1_pd1_line18"];
					C1065.pd2_c_blank = (bool)reader["tpa1_pd2_c_blank"];
					C1065.pd3_c_blank = (bool)reader["tpa1_pd3_c_blank"];
					C1065.pd4_c_blank = (bool)reader["tpa1_pd4_c_blank"];
					C1065.pm1_line4a = (double)(decimal)reader["tpa1_pm1_line4a"];
					C1065.pm1_line4c = (double)(decimal)reader["tpa1_pm1_line4c"];
					C1065.pm1_line5a = (double)(decimal)reader["tpa1_pm1_line5a"];
					C1065.pm1_line5d = (double)(decimal)reader["tpa1_pm1_line5d"];
					C1065.pm1_line7a = (double)(decimal)reader["tpa1_pm1_line7a"];
					C1065.pm1_line7e = (double)(decimal)reader["tpa1_pm1_line7e"];
					C1065.pm1_line8a = (double)(decimal)reader["tpa1_pm1_line8a"];
					C1065.pm1_line8d = (double)(decimal)reader["tpa1_pm1_line8d"];
					C1065.pm1_line8e = (double)(decimal)reader["tpa1_pm1_line8e"];
					C1065.pm1_line11a = (double)(decimal)reader["tpa1_pm1_line11a"];
					C1065.pm1_line11c = (double)(decimal)reader["tpa1_pm1_line11c"];
					C1065.pm1_line12a = (double)(decimal)reader["tpa1_pm1_line12a"];
					C1065.pm1_line12c = (double)(decimal)reader["tpa1_pm1_line12c"];
					C1065.pm1_line12d = (double)(decimal)reader["tpa1_pm1_line12d"];
					C1065.pm1_line12e = (double)(decimal)reader["tpa1_pm1_line12e"];
				}
			}

			return C1065;
		}

		/// <summary>
		/// True as soon as one return row exists for the club. The member schedule table is not
		/// checked.
		/// </summary>
		public bool AlreadyGenerated_PA()
		{
			IDbCommand command1 = club.DB.Cmd(@"select *
  from " + club.DB.Prefix + @"ICA_TAX08_PA_1065
  where tpa1_club = 
     @club");
			club.DB.Param(command1, "@club", club.ID);
			using (IDataReader reader = command1.ExecuteReader())
			{
				if (reader.Read())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Writes one member schedule row. The member column comes from k1.memId, and nothing
		/// checks for an existing row with the same club and member first.
		/// </summary>
		private void
			InsertK1_PA(
			CK1_PA k1)
		{
			int MemberID = k1.memId;


			IDbCommand command1 = club.DB.Cmd(@"insert into " + club.DB.Prefix + @"ICA_TAX08_PA_K1 (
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
			// Every text field is bound with StringFormat(100).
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
			// Amounts are converted from double to decimal before binding with DecimalFormat(19,
			// 6). The conversion throws OverflowException for NaN, infinity or values outside
			// decimal's range.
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
	}
}
