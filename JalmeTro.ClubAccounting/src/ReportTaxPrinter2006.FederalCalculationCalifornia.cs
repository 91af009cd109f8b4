/*
 * Fills a federal partnership-return object (C1065), a Schedule D holder (CSchedD) and one C1065K1
 * per member from the caller's answers and the report's distribution totals. CalculateReport first
 * runs Load to fill in club data. It then turns the Schedule B answers into paired yes/no boxes
 * and sums club-level amounts by account type through GetDistributionTotal. Next it walks Members,
 * working out each member's ownership percentages and amounts through GetMemberAllocation. It
 * emits a K-1 for a member unless every value is near zero. InsertSchedD_CA takes a filled CSchedD
 * and writes one summary row plus one attachment row per record through club.DB.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2006 : Report
	{
		/// <summary>
		/// Results come back only through the three out parameters. EIN must not be null, because
		/// it is split on '-' without a check. ssnmembers is read only for members whose SSN is
		/// empty. SchedB1 picks one of six type boxes and also decides which Schedule K line gets
		/// the distribution total and which entity boxes each K-1 shows.
		/// </summary>
		public void CalculateReport(
				string ClubName,
				string EIN,
				string Street,
				string City,
				string State,
				string Zip,
				DateTime FoundingDate,
				int SchedB1,
				string SchedB1Other,
				bool SchedB2,
				bool SchedB3,
				bool SchedB4,
				string SchedB4Name,
				string SchedB4SSN,
				string SchedB4Street,
				string SchedB4City,
				string SchedB4State,
				string SchedB4Zip,
				bool SchedB5,
				bool SchedB6,
				bool SchedB7,
				bool SchedB8,
				string SchedB8ForeignCountry,
				bool SchedB9,
				bool SchedB10,
				string IRScenter,
				bool Amended,
				double hurricane_donations,
                Hashtable ssnmembers,
				out C1065 i1065,
				out CSchedD SchedD,
				out ArrayList K1s)
		{
			// use output arguments to return data
			i1065 = new C1065();
			// Both objects exist before Load runs, so Load can fill them in place; any field
			// assigned below replaces whatever Load gave it.
			SchedD = new CSchedD();

			// load club information
			Load(i1065, SchedD);

			// Schedule B-1
			if (SchedB1 == 1)
				i1065.c2_10 = true;
			else if (SchedB1 == 2)
				i1065.c2_11 = true;
			else if (SchedB1 == 3)
				i1065.c2_12 = true;
			else if (SchedB1 == 4)
				i1065.c2_13 = true;
			else if (SchedB1 == 5)
				i1065.c2_14 = true;
			else
			{
				// Any SchedB1 other than 1 through 5, including 0 or a negative value, lands here:
				// the last type box is checked and SchedB1Other is copied as its description.
				i1065.c2_15 = true;
				i1065.f2_18 = SchedB1Other;
			}

			// Schedule B-2
			i1065.c2_16 = SchedB2;
			// negative true:  no answer
			i1065.c2_26 = !SchedB2;

			// Schedule B-3
			i1065.c2_17 = SchedB3;
			// negative false:  no answer
			i1065.c2_27 = !SchedB3;

			// Schedule B-4
			i1065.c2_18 = SchedB4;
			// negative true:  no answer
			i1065.c2_28 = !SchedB4;

			// Schedule B-5
			i1065.c2_20 = SchedB5;
			// negative true:  no answer
			i1065.c2_30 = !SchedB5;

			// Schedule B-6
			i1065.c2_21 = SchedB6;
			// negative false:  no answer
			i1065.c2_31 = !SchedB6;

			// Schedule B-7
			i1065.c2_22 = SchedB7;
			// negative false:  no answer
			i1065.c2_32 = !SchedB7;

			// Schedule B-8
			i1065.c2_23 = SchedB8;
			// The country text is copied only when the box is checked; otherwise f2_101 keeps
			// whatever value it already had.
			if (i1065.c2_23)
				i1065.f2_101 = SchedB8ForeignCountry;
			// negative false:  no answer
			i1065.c2_33 = !SchedB8;

			// Schedule B-9
			i1065.c2_24 = SchedB9;
			// negative true:  no answer
			i1065.c2_34 = !SchedB9;

			// Schedule B-10
			i1065.c2_25 = SchedB10;
			// negative true:  no answer
			i1065.c2_35 = !SchedB10;

			// Signature of individual who prepares return
			// if a signature field, must fill this in
			i1065.c2_19 = true;

			// Summarize distributions
			double divInterest = GetDistributionTotal(TAccount.DIST_INTEREST);
			// Ordinary and money-market dividends are added into one dividend amount; the loop
			// below repeats the same pairing for each member.
			double divDividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) +
				GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double divQDividend = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
			double divCapitalGainST = GetDistributionTotal(TAccount.DIST_US_STCG);
			double divCapitalGainST_Post6504 = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
			double divCapitalGainLT = GetDistributionTotal(TAccount.DIST_US_LTCG);
			double divCapitalGainLT_Post6504 = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
			double divCapitalGain5YR = GetDistributionTotal(TAccount.DIST_US_5YCG);
			// Long-term and five-year gains make up the combined gain, while short-term gain stays
			// separate; the loop later uses the combined club figure as the base for splitting the
			// 1250 amount.
			double divCapitalGain = divCapitalGainLT + divCapitalGain5YR;
			double divUnrecap1250 = GetDistributionTotal(TAccount.DIST_UNRECAP_1250);
			// Charity, expense and foreign tax totals are negated as they are read, so the form
			// gets the opposite sign of the stored total.
			double divCharity = -GetDistributionTotal(TAccount.DIST_CHARITY);
			double divIncome = GetDistributionTotal(TAccount.DIST_INCOME);
			double divExpense = -GetDistributionTotal(TAccount.DIST_EXPENSE);
			double divTotal = divInterest + divDividend + divIncome;
			double divNetDeduction = divExpense;
			// Net income comes from TotalForTax rather than from an account type; gross income on
			// the next line is always 0, so its fields always receive zero.
			double divNetIncome = TotalForTax;
			double divGrossIncome = 0;
			double divTaxPaid = -GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
			double divTaxFree = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			double divNotDeductExpense = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
			double CashWithdrawn = TotalCashWithdrawn;
			double StockWithdrawn = TotalStockWithdrawn;
			// Example: totalDistributed 1000, non-deductible expense 50 and tax-free interest 30
			// give 920. sch carries this value to f4_10 when SchedB1 is 2, 3 or 4, and to f4_4
			// otherwise.
			double Schedule = totalDistributed - divNotDeductExpense - divTaxFree;
			double sch = Schedule;

			// Schedule K
			if (FoundingDate.Year == StartDate.Year)
				i1065.c1_1 = true;

			// End units within 0.0001 of zero, of either sign, count as none left and check c1_3.
			if (Math.Abs(totalEndUnits) < 0.0001)
				i1065.c1_3 = true;

			i1065.c1_7 = Amended;

			// Identification information
			string[] ein = EIN.Split('-');
			i1065.f1_4 = ClubName;
			i1065.f2_201 = ClubName;
			i1065.f3_201 = ClubName;
			i1065.f4_201 = ClubName;

			i1065.f1_5 = Street;
			i1065.f1_7 = City + " " + State + " " + Zip;
			// For "12-345", f1_58 gets "12" and f1_9 gets "345". An EIN without a dash goes whole
			// into f1_58, and f1_9 keeps its prior value.
			i1065.f1_58 = ein[0];
			if (ein.Length > 1)
				i1065.f1_9 = ein[1];
			i1065.f2_202 = EIN;
			i1065.f3_202 = EIN;
			i1065.f4_202 = EIN;

			// ToShortDateString follows the current culture's short date pattern.
			i1065.f1_10 = FoundingDate.ToShortDateString();

			// This counts every member, including those that get no K-1 because all their values
			// are near zero.
			i1065.f1_15 = Members.Count + "";

			// Schedule B-4
			i1065.f2_19 = SchedB4Name;
			i1065.f2_20 = SchedB4SSN;
			i1065.f2_21 = SchedB4Street;
			i1065.f2_22 = SchedB4City + " " + SchedB4State + " " + SchedB4Zip;

			// Schedule D
			i1065.f3_11 = CUtils.getIntPart(divInterest, true);
			// Each amount in this block fills two fields, one from CUtils.getIntPart and one from
			// CUtils.getFloatPart of the same value.
			i1065.f3_12 = CUtils.getFloatPart(divInterest, true);

			i1065.f3_13 = CUtils.getIntPart(divDividend, true);
			i1065.f3_14 = CUtils.getFloatPart(divDividend, true);

			// Single-field amounts are left blank when they round to 0.00. Otherwise they hold the
			// Format.Financial text with each period replaced by a space.
			i1065.f3_102 = Format.Financial(divQDividend);
			if (Math.Round(divQDividend, 2) == 0)
				i1065.f3_102 = "";
			else
				i1065.f3_102 = i1065.f3_102.Replace(".", " ");

			i1065.f3_107 = Format.Financial(divUnrecap1250);
			if (Math.Round(divUnrecap1250, 2) == 0)
				i1065.f3_107 = "";
			else
				i1065.f3_107 = i1065.f3_107.Replace(".", " ");

			// These fields keep the Format.Financial periods. f3_105 is blanked at zero, but
			// f3_106 is written even when its value is zero.
			i1065.f3_105 = Format.Financial(divCapitalGainST_Post6504);
			if (Math.Round(divCapitalGainST_Post6504, 2) == 0)
				i1065.f3_105 = "";
			i1065.f3_106 = Format.Financial(divCapitalGainLT_Post6504);

			i1065.f3_17 = CUtils.getIntPart(divCapitalGainST, true);
			i1065.f3_18 = CUtils.getFloatPart(divCapitalGainST, true);

			i1065.f3_19 = CUtils.getIntPart(divCapitalGain, true);
			i1065.f3_20 = CUtils.getFloatPart(divCapitalGain, true);

			i1065.f3_75 = Format.Financial(divCapitalGain5YR);
			if (Math.Round(divCapitalGain5YR, 2) == 0)
				i1065.f3_75 = "";

			i1065.f3_21 = CUtils.getIntPart(divIncome, true);
			i1065.f3_22 = CUtils.getFloatPart(divIncome, true);

			i1065.f3_29 = CUtils.getIntPart(divCharity, true);
			i1065.f3_30 = CUtils.getFloatPart(divCharity, true);

			i1065.f3_33 = CUtils.getIntPart(divExpense, true);
			i1065.f3_34 = CUtils.getFloatPart(divExpense, true);

			i1065.f3_55 = CUtils.getIntPart(divTotal, true);
			i1065.f3_56 = CUtils.getFloatPart(divTotal, true);

			i1065.f3_57 = CUtils.getIntPart(divNetDeduction, true);
			i1065.f3_58 = CUtils.getFloatPart(divNetDeduction, true);

			i1065.f3_103 = CUtils.getIntPart(divGrossIncome, true);
			i1065.f3_104 = CUtils.getFloatPart(divGrossIncome, true);

			i1065.f3_101 = Format.Financial(divNetIncome);
			if (Math.Round(divNetIncome, 2) == 0)
				i1065.f3_101 = "";

			i1065.f3_85 = CUtils.getIntPart(divTaxPaid, true);
			i1065.f3_86 = CUtils.getFloatPart(divTaxPaid, true);
			// The foreign-tax box is checked unless CUtils.isZero reports the tax as zero at two
			// decimal places; the K-1 repeats this test per member.
			i1065.c3_1 = !CUtils.isZero(divTaxPaid, 2);

			i1065.f3_91 = CUtils.getIntPart(divTaxFree, true);
			i1065.f3_92 = CUtils.getFloatPart(divTaxFree, true);

			// The non-deductible total is negated when written, the opposite of the charity,
			// expense and tax totals, which were negated when read.
			i1065.f3_95 = CUtils.getIntPart(-divNotDeductExpense, true);
			i1065.f3_96 = CUtils.getFloatPart(-divNotDeductExpense, true);

			// Distribution of property other than cash (section G)
			i1065.f3_97 = CUtils.getIntPart(CashWithdrawn, true);
			i1065.f3_98 = CUtils.getFloatPart(CashWithdrawn, true);

			i1065.f3_99 = CUtils.getIntPart(StockWithdrawn, true);
			i1065.f3_100 = CUtils.getFloatPart(StockWithdrawn, true);

			// Schedule K
			i1065.f4_1 = CUtils.getIntPart(Schedule, true);
			i1065.f4_2 = CUtils.getFloatPart(Schedule, true);

			// Schedule K, L1, M-1
			if (SchedB1 == 2 || SchedB1 == 3 || SchedB1 == 4)
				i1065.f4_10 = Format.Financial(sch);
			else
				i1065.f4_4 = Format.Financial(sch);

			// Club-wide charity, combined gain and 1250 totals are saved here because the loop
			// reuses the div* variables for each member's own amounts. These saved totals are the
			// bases for the 1250 and hurricane splits.
			double expence_for_allocation = divCharity;
			double totalCapitalGain = divCapitalGain;
			double totalUnrecap1250 = divUnrecap1250;

			// K-1s are added in the order Members.Keys yields. Each key must be an int and each
			// value a DistMember, or the cast throws.
			K1s = new ArrayList();
			foreach (int key in Members.Keys)
			{
				DistMember m = (DistMember)Members[key];
				C1065K1 i1065k1 = new C1065K1();

				// calculate percent interest
				double denominator = totalStartUnits;
				// These are club totals, the same for every member. End totals below 0.003 are set
				// to 0, so percent2 and percent4 become 0 instead of being divided by a tiny
				// leftover.
				double numerator = totalEndUnits;
				//this happens when investments/share are withdraw.
				if (numerator < 0.003) numerator = 0;

				double denominatorP = totalStartUnitsPlusAnnounced;
				double numeratorP = totalEndUnitsPlusAnnounced;
				if (numeratorP < 0.003) numeratorP = 0;

				// Example: 25 start units out of a club's 100 gives percent1 = 25.0. A zero
				// denominator gives 0 instead of a division.
				double percent1 = (denominator != 0) ? 100.0 * m.StartUnits / denominator : 0;
				double percent2 = (numerator != 0) ? 100.0 * m.EndUnits / numerator : 0;
				double percent3 = (denominatorP != 0) ? 100.0 * m.StartUnitsPlusAnnounced / denominatorP : 0;
				double percent4 = (numeratorP != 0) ? 100.0 * m.EndUnitsPlusAnnounced / numeratorP : 0;

				// Summarize member allocations
				divInterest = GetMemberAllocation(key, TAccount.DIST_INTEREST);
				divDividend = GetMemberAllocation(key, TAccount.DIST_DIVIDEND)
					+ GetMemberAllocation(key, TAccount.DIST_MMDIVIDEND);
				divQDividend = GetMemberAllocation(key, TAccount.DIST_QDIVIDEND);
				divCapitalGainST = GetMemberAllocation(key, TAccount.DIST_US_STCG);
				divCapitalGainST_Post6504 = GetMemberAllocation(key, TAccount.DIST_US_STCG_POST_55);
				divCapitalGainLT = GetMemberAllocation(key, TAccount.DIST_US_LTCG);
				divCapitalGainLT_Post6504 = GetMemberAllocation(key, TAccount.DIST_US_LTCG_POST_55);
				divCapitalGain5YR = GetMemberAllocation(key, TAccount.DIST_US_5YCG);
				divCapitalGain = divCapitalGainLT + divCapitalGain5YR;

				// Unrecaptured 1250 gain is apportioned by the member's share of long-term plus
				// five-year gain. For example, member gain 300, club gain 1200 and club 1250 total
				// 80 give 300 * 80 / 1200 = 20. When club gain is zero, it is split by
				// end-of-year ownership (percent2) instead.
				if (totalCapitalGain != 0)
					divUnrecap1250 = (divCapitalGainLT + divCapitalGain5YR) * totalUnrecap1250 / totalCapitalGain;
				else
					divUnrecap1250 = totalUnrecap1250 * percent2 / 100.0;

				divIncome = GetMemberAllocation(key, TAccount.DIST_INCOME);
				divCharity = -GetMemberAllocation(key, TAccount.DIST_CHARITY);
				divExpense = -GetMemberAllocation(key, TAccount.DIST_EXPENSE);
				divTotal = divInterest + divDividend + divIncome;
				divNetDeduction = divExpense;
				// Net income is split by end-of-year share: TotalForTax 2000 at percent2 25 gives
				// 500.
				divNetIncome = TotalForTax * percent2 / 100.0;
				divGrossIncome = 0;
				divTaxPaid = -GetMemberAllocation(key, TAccount.DIST_FOREIGN_TAX);
				divTaxFree = GetMemberAllocation(key, TAccount.DIST_TAX_FREE_INTEREST);
				divNotDeductExpense = GetMemberAllocation(key, TAccount.DIST_EXPENSE_NODEDUCT);
				CashWithdrawn = m.CashWithdrawn;
				StockWithdrawn = m.StockWithdrawn;

				// see if this member has any partnership data
				if (Math.Abs(percent1) < 1e-5
					&& Math.Abs(percent2) < 1e-5
					&& Math.Abs(percent3) < 1e-5
					&& Math.Abs(percent4) < 1e-5
					&& Math.Abs(divInterest) < 1e-5
					&& Math.Abs(divDividend) < 1e-5
					&& Math.Abs(divQDividend) < 1e-5
					&& Math.Abs(divCapitalGainST) < 1e-5
					&& Math.Abs(divCapitalGainST_Post6504) < 1e-5
					&& Math.Abs(divCapitalGainLT) < 1e-5
					&& Math.Abs(divCapitalGainLT_Post6504) < 1e-5
					&& Math.Abs(divCapitalGain5YR) < 1e-5
					&& Math.Abs(divIncome) < 1e-5
					&& Math.Abs(divCharity) < 1e-5
					&& Math.Abs(divExpense) < 1e-5
					&& Math.Abs(divNetIncome) < 1e-5
					&& Math.Abs(divTaxPaid) < 1e-5
					&& Math.Abs(divTaxFree) < 1e-5
					&& Math.Abs(divNotDeductExpense) < 1e-5
					&& Math.Abs(CashWithdrawn) < 1e-5
					&& Math.Abs(StockWithdrawn) < 1e-5)
					continue;

				// Summarize information
				bool fWithdrawn = m.Withdrawn;
				// Reached only when at least one percentage or amount is 1e-5 or larger in size;
				// divUnrecap1250 is not among the values tested. Parts are joined with single
				// spaces, so an empty Street2 leaves a trailing space.
				string name = m.FirstName + " " + m.LastName;
				string address1 = m.Street1 + " " + m.Street2;
				string address2 = m.City + " " + m.State + " " + m.Zip;

				// header information
				string dex_name = m.SSN;
				// The member's own SSN wins. Only an empty one, not a null one, falls back to the
				// ssnmembers entry for the same key.
				if (dex_name == "" && ssnmembers.ContainsKey(key))
					dex_name = (string)ssnmembers[key];

				string club = ClubName;
				string address3 = Street;
				string address4 = City + "  " + State + " " + Zip;

				// distribution reporting flags
				if (SchedB1 == 3 || SchedB1 == 4)
				{
					// SchedB1 values 3 and 4 clear c1_1 and set c1_3, and 2 clears c1_1 and sets
					// c1_2. Any other value keeps the C1065K1 defaults.
					i1065k1.c1_1 = false;
					i1065k1.c1_3 = true;
				}
				else if (SchedB1 == 2) // estate/ trust 
				{
					i1065k1.c1_1 = false;
					i1065k1.c1_2 = true;
				}

				i1065k1.userName = name + "    " + dex_name;

				i1065k1.f1_6 = dex_name;
				i1065k1.f1_7 = name;
				i1065k1.f1_8 = address1;
				i1065k1.f1_9 = address2;

				// Only an EIN with exactly one dash fills both parts. Otherwise f1_4 stays empty
				// and f1_5 holds the text before the first dash, or the whole EIN.
				i1065k1.f1_4 = (ein.Length == 2) ? ein[0] : "";
				i1065k1.f1_5 = (ein.Length == 2) ? ein[1] : ein[0];

				i1065k1.f1_10 = club;
				i1065k1.f1_11 = address3;
				i1065k1.f1_12 = address4;

				// The start share fills f1_13 and f1_14, and the end share fills f1_16 and f1_17.
				// The announced-unit variants go to f1_15 and f1_18.
				i1065k1.f1_13 = Format.Financial(percent1);
				i1065k1.f1_14 = Format.Financial(percent1);
				i1065k1.f1_15 = Format.Financial(percent3);
				i1065k1.f1_16 = Format.Financial(percent2);
				i1065k1.f1_17 = Format.Financial(percent2);
				i1065k1.f1_18 = Format.Financial(percent4);

				//following format the termainal zero!
				i1065k1.f1_33 = (Math.Round(divInterest, 2) == 0) ? "" : Format.Financial(divInterest) + ((divInterest >= 0.0) ? " " : ""); //this rounding upto 2 decimal.
				// Example: 12.5 becomes Format.Financial(12.5) followed by a space, -3 gets no
				// space, and 0.004 rounds to 0.00 and is left blank.
				i1065k1.f1_34 = (Math.Round(divDividend, 2) == 0) ? "" : Format.Financial(divDividend) + ((divDividend >= 0.0) ? " " : "");
				i1065k1.f1_48 = (Math.Round(divQDividend, 2) == 0) ? "" : Format.Financial(divQDividend) + ((divQDividend >= 0.0) ? " " : "");
				i1065k1.f1_49 = (Math.Round(divCapitalGainST_Post6504, 2) == 0) ? "" : Format.Financial(divCapitalGainST_Post6504) + ((divCapitalGainST_Post6504 >= 0.0) ? " " : "");
				i1065k1.f1_50 = (Math.Round(divCapitalGainLT_Post6504, 2) == 0) ? "" : Format.Financial(divCapitalGainLT_Post6504) + ((divCapitalGainLT_Post6504 >= 0.0) ? " " : "");
				i1065k1.f1_36 = (Math.Round(divCapitalGainST, 2) == 0) ? "" : Format.Financial(divCapitalGainST) + ((divCapitalGainST >= 0.0) ? " " : "");
				i1065k1.f1_38 = (Math.Round(divCapitalGain, 2) == 0) ? "" : Format.Financial(divCapitalGain) + ((divCapitalGain >= 0.0) ? " " : "");
				i1065k1.f1_37 = (Math.Round(divCapitalGain5YR, 2) == 0) ? "" : Format.Financial(divCapitalGain5YR) + ((divCapitalGain5YR >= 0.0) ? " " : "");
				i1065k1.f1_39 = (Math.Round(divIncome, 2) == 0) ? "" : Format.Financial(divIncome) + ((divIncome >= 0.0) ? " " : "");


				//following subtract donotations from set aside for charity!
				if (hurricane_donations != 0)
				{
					// The donation is split by the member's share of club charity: donations 100,
					// member charity 30 and club charity 120 give 25. With zero club charity the
					// share stays 0 and f1_52 is blank.
					double hurricane_donations_for_allocation = 0;
					if (expence_for_allocation != 0)
					{
						hurricane_donations_for_allocation = (hurricane_donations * divCharity) / expence_for_allocation;
					}
					i1065k1.f1_52 = (Math.Round(hurricane_donations_for_allocation, 2) == 0) ? "" : Format.Financial(hurricane_donations_for_allocation) + ((hurricane_donations_for_allocation >= 0.0) ? " " : "");
					// This subtraction comes before f1_43 is written, so the charity line shows 30
					// - 25 = 5 in the example. The skip test above used the amount before the
					// subtraction.
					divCharity -= hurricane_donations_for_allocation;
				}

				i1065k1.f1_43 = (Math.Round(divCharity, 2) == 0) ? "" : Format.Financial(divCharity) + ((divCharity >= 0.0) ? " " : "");
				i1065k1.f1_45 = (Math.Round(divExpense, 2) == 0) ? "" : Format.Financial(divExpense) + ((divExpense >= 0.0) ? " " : "");
				i1065k1.f1_51 = (Math.Round(divUnrecap1250, 2) == 0) ? "" : Format.Financial(divUnrecap1250) + ((divUnrecap1250 >= 0.0) ? " " : "");
				i1065k1.f2_2 = (Math.Round(divTotal, 2) == 0) ? "" : Format.Financial(divTotal) + ((divTotal >= 0.0) ? " " : "");
				i1065k1.f2_3 = (Math.Round(divNetDeduction, 2) == 0) ? "" : Format.Financial(divNetDeduction) + ((divNetDeduction >= 0.0) ? " " : "");
				i1065k1.f2_14 = (Math.Round(divGrossIncome, 2) == 0) ? "" : Format.Financial(divGrossIncome) + ((divGrossIncome >= 0.0) ? " " : "");
				i1065k1.f2_15 = (Math.Round(divNetIncome, 2) == 0) ? "" : Format.Financial(divNetIncome) + ((divNetIncome >= 0.0) ? " " : "");
				i1065k1.f2_23 = (Math.Round(divTaxPaid, 2) == 0) ? "" : Format.Financial(divTaxPaid) + ((divTaxPaid >= 0.0) ? " " : "");
				i1065k1.f2_27 = (Math.Round(divTaxFree, 2) == 0) ? "" : Format.Financial(divTaxFree) + ((divTaxFree >= 0.0) ? " " : "");
				// The blank test uses the stored value, but the text shows it negated, matching
				// f3_95 and f3_96 on the return.
				i1065k1.f2_29 = (Math.Round(divNotDeductExpense, 2) == 0) ? "" : Format.Financial(-divNotDeductExpense) + ((-divNotDeductExpense >= 0.0) ? " " : ""); //this rounding upto 2 decimal.
				i1065k1.f2_30 = (Math.Round(CashWithdrawn, 2) == 0) ? "" : Format.Financial(CashWithdrawn) + ((CashWithdrawn >= 0.0) ? " " : "");
				i1065k1.f2_31 = (Math.Round(StockWithdrawn, 2) == 0) ? "" : Format.Financial(StockWithdrawn) + ((StockWithdrawn >= 0.0) ? " " : "");

				// The same IRS center text fills both the printed field f1_47 and the IRSCenter
				// property.
				i1065k1.f1_47 = i1065k1.IRSCenter = IRScenter;

				// The withdrawn box comes from DistMember.Withdrawn, which the Member constructor
				// sets when the balance is exactly 0.
				i1065k1.c1_7 = fWithdrawn;

				i1065k1.c2_1 = !CUtils.isZero(divTaxPaid, 2);

				i1065k1.c1_8 = Amended;


				// to pass to next method for substituting ssn
				i1065k1.memId = key;

				// add line
				K1s.Add(i1065k1);
			}

			// Schedule D header fields are set after the member loop and reuse the same EIN split
			// as f1_58 and f1_9.
			if (Amended)
				SchedD.amended = "amended";
			SchedD.club_name = ClubName;
			SchedD.tin0 = ein[0];
			if (ein.Length > 1)
				SchedD.tin1 = ein[1];
		}


		/**
	 * Load General Club Information
	 */
		void Load(C1065 i1065, CSchedD SchedD)
		{
			// Calls the three-argument Load with false.
			Load(i1065, SchedD, false);
		}

		/// <summary>
		/// Writes the summary row first, then one attachment row per short term record followed by
		/// one per long term record, each tagged with its type.
		/// </summary>
		void InsertSchedD_CA(CSchedD SchedD)
		{
			// The table name is built from club.DB.Prefix; all values go in as named parameters,
			// not spliced into the SQL. Each text parameter carries a StringFormat with the length
			// given.
			IDbCommand cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX06_CA_SCHED_D (" +
			"    tca3_club, " +
			"	tca3_club_name, " +
			"	tca3_tin0, " +
			"	tca3_tin1, " +
			"	tca3_stcg_all, " +
			"	tca3_ltcg_all, " +
			"	tca3_gains_all, " +
			"	tca3_gain_dis) " +
			"  values (" +
			"        @club, " +
			"	@club_name, " +
			"	@tin0, " +
			"	@tin1, " +
			"	@stcg_all, " +
			"	@ltcg_all, " +
			"	@gains_all, " +
			"	@gain_dis)" +
			"  ");

			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@club_name", new StringFormat(200), SchedD.club_name);
			club.DB.Param(cmd, "@tin0", new StringFormat(15), SchedD.tin0);
			club.DB.Param(cmd, "@tin1", new StringFormat(30), SchedD.tin1);
			club.DB.Param(cmd, "@stcg_all", new StringFormat(15), SchedD.stcg_all);
			club.DB.Param(cmd, "@ltcg_all", new StringFormat(15), SchedD.ltcg_all);
			club.DB.Param(cmd, "@gains_all", new StringFormat(15), SchedD.gains_all);
			club.DB.Param(cmd, "@gain_dis", new StringFormat(15), SchedD.gain_dis);

			cmd.ExecuteNonQuery();

			// This one command is prepared once and reused for every attachment row in both loops.
			cmd = club.DB.Cmd("insert into " + club.DB.Prefix + "ICA_TAX06_CA_SCHED_D_ATT (" +
				"    tca4_club," +
				"    tca4_type," +
				"    tca4_line, " +
				"	tca4_a, " +
				"	tca4_b, " +
				"	tca4_c, " +
				"	tca4_d, " +
				"	tca4_e, " +
				"	tca4_f)  " +
				"  values (" +
				"        @club, " +
				"         @type, " +
				"         @line, " +
				"	@a, " +
				"	@b, " +
				"	@c, " +
				"	@d, " +
				"	@e, " +
				"	@f) ");

			// The loop index is shared and starts again at 0 in the second loop.
			int i;
			CSchedDrecord rec = null;
			for(i=0;i<SchedD.stcgRecords.Count;i++)
			{
				rec = (CSchedDrecord)SchedD.stcgRecords[i];

				// Param runs again for each row, so the collection is cleared first, leaving one
				// parameter per name.
				cmd.Parameters.Clear();
				club.DB.Param(cmd, "@club", club.ID);
				club.DB.Param(cmd, "@type", (byte)TAccount.DIST_US_STCG);
				// Line numbers start at 1 and follow list order, and the long-term rows start
				// again at 1; the type column tells the two series apart.
				club.DB.Param(cmd, "@line", i+1);
				club.DB.Param(cmd, "@a", new StringFormat(50), rec.a);
				club.DB.Param(cmd, "@b", new StringFormat(15), rec.b);
				club.DB.Param(cmd, "@c", new StringFormat(15), rec.c);
				club.DB.Param(cmd, "@d", new StringFormat(15), rec.d);
				club.DB.Param(cmd, "@e", new StringFormat(15), rec.e);
				club.DB.Param(cmd, "@f", new StringFormat(15), rec.f);

				cmd.ExecuteNonQuery();
			}

			// Mirrors the short-term loop, tagging rows with the long-term type code.
			for(i=0;i<SchedD.ltcgRecords.Count;i++)
			{
				rec = (CSchedDrecord)SchedD.ltcgRecords[i];

				cmd.Parameters.Clear();
				club.DB.Param(cmd, "@club", club.ID);
				club.DB.Param(cmd, "@type", (byte)TAccount.DIST_US_LTCG);
				club.DB.Param(cmd, "@line", i+1);
				club.DB.Param(cmd, "@a", new StringFormat(50), rec.a);
				club.DB.Param(cmd, "@b", new StringFormat(15), rec.b);
				club.DB.Param(cmd, "@c", new StringFormat(15), rec.c);
				club.DB.Param(cmd, "@d", new StringFormat(15), rec.d);
				club.DB.Param(cmd, "@e", new StringFormat(15), rec.e);
				club.DB.Param(cmd, "@f", new StringFormat(15), rec.f);

				cmd.ExecuteNonQuery();
			}
		}
	}
}
