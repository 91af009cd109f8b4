/*
 * Fills one club-level form object (C1065) and a CSchedD object for a reporting period, then
 * builds one C1065K1 object for each member who has anything to report. Both form objects are
 * created and passed to Load first, so every assignment after that overwrites what Load put in
 * them. Club totals come from GetDistributionTotal and go onto the club form. The member loop then
 * reuses the same local variables for each member's amounts from GetMemberAllocation. The *SchD
 * copies keep the club figures that the per-member shares need. The EIN is split once, and its
 * parts are reused on the club form, on every member object and on the CSchedD object.
 */
namespace JalmeTro.ClubAccounting {
	using System;
	using System.Web;
	using System.Web.Services;
	using System.Data.SqlClient;
	using System.Collections;
	using System.Configuration.Assemblies;
	using JalmeTro.Util;
	
	public partial class ReportTaxPrinter2007 : Report {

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
			out ArrayList K1s
			)
		{
			i1065 = new C1065();
			SchedD = new CSchedD();

			// Load runs before any field is set, so the explicit assignments below win over
			// anything it fills in.
			Load(i1065, SchedD);

			// SchedB1 values 1 through 5 each tick one of c2_10 to c2_14. Any other value,
			// including 0 or 6, ticks c2_15 and copies SchedB1Other into f2_18.
			if (SchedB1 == 1) {
				i1065.c2_10 = true;
			}
			else if (SchedB1 == 2) {
				i1065.c2_11 = true;
			}
			else if (SchedB1 == 3) {
				i1065.c2_12 = true;
			}
			else if (SchedB1 == 4) {
				i1065.c2_13 = true;
			}
			else if (SchedB1 == 5) {
				i1065.c2_14 = true;
			}
			else {
				i1065.c2_15 = true;
				i1065.f2_18 = SchedB1Other;
			}
			
			// Each yes/no answer sets one box and its opposite in a pair, so exactly one box of
			// each pair is true.
			i1065.c2_16 = SchedB2;
			i1065.c2_26 = !SchedB2;

			i1065.c2_17 = SchedB3;
			i1065.c2_27 = !SchedB3;

			i1065.c2_18 = SchedB4;
			i1065.c2_28 = !SchedB4;

			i1065.c2_20 = SchedB5;
			i1065.c2_30 = !SchedB5;

			i1065.c2_21 = SchedB6;
			i1065.c2_31 = !SchedB6;

			i1065.c2_22 = SchedB7;
			i1065.c2_32 = !SchedB7;

			i1065.c2_23 = SchedB8;
			// The foreign country text is copied only when SchedB8 is true. Otherwise f2_101 keeps
			// whatever Load left there.
			if (i1065.c2_23) {
				i1065.f2_101 = SchedB8ForeignCountry;
			}
			i1065.c2_33 = !SchedB8;

			i1065.c2_24 = SchedB9;
			i1065.c2_34 = !SchedB9;

			i1065.c2_25 = SchedB10;
			i1065.c2_35 = !SchedB10;

			// c2_19 is set to true whatever the inputs are, unlike the paired boxes above.
			i1065.c2_19 = true;

			double totalInterestIncome = 0;
			double totalDividends = 0;

			double totalCapitalGainSchD = 0;
			double totalLT_CGain = 0;
			double totalST_CGain_Post_55 = 0;
			double totalLT_CGain_Post_55 = 0;
			double total5Y_CGain = 0;
			double totalUnrecap_1250Gain = 0;
			double totalUnrecap_1250GainSchD = 0;
			double totalCharity = 0;

			
			// These locals are first filled with club-wide totals, then overwritten with
			// per-member values inside the loop below.
			totalInterestIncome = GetDistributionTotal(TAccount.DIST_INTEREST);
			totalDividends = 
				GetDistributionTotal(TAccount.DIST_DIVIDEND) +
				GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double totalQDividends = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
			double totalCapitalGain = GetDistributionTotal(TAccount.DIST_US_STCG);  
			totalLT_CGain = GetDistributionTotal(TAccount.DIST_US_LTCG);
			totalST_CGain_Post_55 = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
			totalLT_CGain_Post_55 = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
			total5Y_CGain = GetDistributionTotal(TAccount.DIST_US_5YCG);
			// The club's long-term plus 5-year total is kept apart, because the loop needs it as
			// the divisor for each member's unrecaptured 1250 share.
			totalCapitalGainSchD = totalLT_CGain + total5Y_CGain;
			totalUnrecap_1250Gain = GetDistributionTotal(TAccount.DIST_UNRECAP_1250);
			// totalUnrecap_1250Gain is reassigned per member, so the club total is kept here for
			// the loop's scaling.
			totalUnrecap_1250GainSchD = totalUnrecap_1250Gain;
			// The sign is flipped, so an account total of -120 is reported as 120. The same is
			// done for expenses and foreign tax.
			totalCharity = -GetDistributionTotal(TAccount.DIST_CHARITY);

			double totalOtherIncome = GetDistributionTotal(TAccount.DIST_INCOME);
			double totalExpenses = -GetDistributionTotal(TAccount.DIST_EXPENSE);

			double totalIncome = totalInterestIncome + totalDividends + totalOtherIncome;
			double totalDeductions = totalExpenses;
			double totalDistTax = TotalForTax;
			double totalOtherDed = 0;
			double totalForeignTax = -GetDistributionTotal(TAccount.DIST_FOREIGN_TAX); 
			double totalTaxFreeInc = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			double totalExpensesNoDeduct = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
			double totalCashWD = TotalCashWithdrawn;
			double totalStockWD = TotalStockWithdrawn;

			// For example, a totalDistributed of 5000 with non-deductible expenses of 200 and
			// tax-free interest of 300 gives 4500.
			double totalTaxContrib = totalDistributed - totalExpensesNoDeduct - totalTaxFreeInc;

			// c1_1 is ticked only when the founding year matches the year of StartDate.
			if (FoundingDate.Year == StartDate.Year) {
				i1065.c1_1 = true;
			}

			// The tolerance treats tiny leftover units, such as 0.00005, as no units remaining at
			// period end.
			if (Math.Abs(totalEndUnits) < 0.0001) {
				i1065.c1_3 = true;
			}

			i1065.c1_7 = Amended;

			string tin = EIN;
			// An EIN with one dash splits into two parts. An EIN without a dash gives a single
			// element, so f1_9 is then left untouched.
			string[] fedEmplId = tin.Split(new char[] { '-' });

			//page 1
			i1065.f1_4 = ClubName;
			i1065.f2_201 = ClubName;
			i1065.f3_201 = ClubName;
			i1065.f4_201 = ClubName;

			i1065.f1_5 = Street;
			i1065.f1_7 = City + " " + State + " " + Zip;
			i1065.f1_58 = fedEmplId[0];
			if (fedEmplId.Length > 1) {
				i1065.f1_9 = fedEmplId[1];
			}

			i1065.f2_202 = EIN;
			i1065.f3_202 = EIN;
			i1065.f4_202 = EIN;
			i1065.f1_10 = FoundingDate.ToShortDateString();

			i1065.f1_15 = Members.Count.ToString();

			//page 1 (schedule b)

			i1065.f2_19 = SchedB4Name;
			i1065.f2_20 = SchedB4SSN;
			i1065.f2_21 = SchedB4Street;
			i1065.f2_22 = SchedB4City + " " + SchedB4State + " " + SchedB4Zip;

			//page 2

			i1065.f3_11 = CUtils.getIntPart(totalInterestIncome, true);
			i1065.f3_12 = CUtils.getFloatPart(totalInterestIncome, true);
			i1065.f3_13 = CUtils.getIntPart(totalDividends, true);
			i1065.f3_14 = CUtils.getFloatPart(totalDividends, true);
			i1065.f3_102 = Format.Financial(totalQDividends);
			// The field is blanked when the amount rounds to zero at two decimals. Otherwise every
			// '.' in the formatted text becomes a space.
			if (Math.Round(totalQDividends,2) == 0) i1065.f3_102 = "";
			else i1065.f3_102 = i1065.f3_102.Replace(".", " ");
			i1065.f3_107 = Format.Financial(totalUnrecap_1250Gain);
			if (Math.Round(totalUnrecap_1250Gain,2) == 0) i1065.f3_107 = "";
			else i1065.f3_107 = i1065.f3_107.Replace(".", " ");
			i1065.f3_105 = Format.Financial(totalST_CGain_Post_55);
			// This field is blanked on zero but keeps its decimal point. f3_106 below is written
			// even when the amount is zero.
			if (Math.Round(totalST_CGain_Post_55,2) == 0) i1065.f3_105 = "";
			i1065.f3_106 = Format.Financial(totalLT_CGain_Post_55);

			i1065.f3_17 = CUtils.getIntPart(totalCapitalGain, true);
			i1065.f3_18 = CUtils.getFloatPart(totalCapitalGain, true);
			// Long-term and 5-year gains are reported together here, and the 5-year part is shown
			// again on its own in f3_75.
			i1065.f3_19 = CUtils.getIntPart(totalLT_CGain + total5Y_CGain, true);
			i1065.f3_20 = CUtils.getFloatPart(totalLT_CGain + total5Y_CGain, true);
			i1065.f3_75 = Format.Financial(total5Y_CGain);
			if (Math.Round(total5Y_CGain,2) == 0) i1065.f3_75 = "";

			i1065.f3_21 = CUtils.getIntPart(totalOtherIncome, true);
			i1065.f3_22 = CUtils.getFloatPart(totalOtherIncome, true);

			i1065.f3_29 = CUtils.getIntPart(totalCharity, true);
			i1065.f3_30 = CUtils.getFloatPart(totalCharity, true);
			i1065.f3_33 = CUtils.getIntPart(totalExpenses, true);
			i1065.f3_34 = CUtils.getFloatPart(totalExpenses, true);
			i1065.f3_55 = CUtils.getIntPart(totalIncome, true);
			i1065.f3_56 = CUtils.getFloatPart(totalIncome, true);
			i1065.f3_57 = CUtils.getIntPart(totalDeductions, true);
			i1065.f3_58 = CUtils.getFloatPart(totalDeductions, true);
			i1065.f3_103 = CUtils.getIntPart(totalOtherDed, true);
			i1065.f3_104 = CUtils.getFloatPart(totalOtherDed, true);
			i1065.f3_101 = Format.Financial(totalDistTax);
			if (Math.Round(totalDistTax,2) == 0) i1065.f3_101 = "";
			i1065.f3_85 = CUtils.getIntPart(totalForeignTax, true);
			i1065.f3_86 = CUtils.getFloatPart(totalForeignTax, true);
			// The box is ticked only when foreign tax is nonzero at two decimals.
			i1065.c3_1 = !CUtils.isZero(totalForeignTax, 2);
			
			i1065.f3_91 = CUtils.getIntPart(totalTaxFreeInc, true);
			i1065.f3_92 = CUtils.getFloatPart(totalTaxFreeInc, true);

			// The non-deductible expense total is negated before it is printed, unlike the
			// tax-free income total above.
			i1065.f3_95 = CUtils.getIntPart(-totalExpensesNoDeduct, true);
			i1065.f3_96 = CUtils.getFloatPart(-totalExpensesNoDeduct, true);

			i1065.f3_97 = CUtils.getIntPart(totalCashWD, true);
			i1065.f3_98 = CUtils.getFloatPart(totalCashWD, true);
			i1065.f3_99 = CUtils.getIntPart(totalStockWD, true);
			i1065.f3_100 = CUtils.getFloatPart(totalStockWD, true);

			//page 3

			i1065.f4_1 = CUtils.getIntPart(totalTaxContrib, true);
			i1065.f4_2 = CUtils.getFloatPart(totalTaxContrib, true);
			// SchedB1 values 2, 3 and 4 put the contribution amount in f4_10. Every other value,
			// including the "other" case, uses f4_4.
			if (SchedB1 == 2 || SchedB1 == 3 || SchedB1 == 4) {
				i1065.f4_10 = Format.Financial(totalTaxContrib);
			}
			else {
				i1065.f4_4 = Format.Financial(totalTaxContrib);
			}
			
			// Keeps the club charity total, because totalCharity is overwritten per member and the
			// charity split below needs the club figure as its divisor.
			double totalCharitySchD = totalCharity;

			//report for each member
			//----------------------

			K1s = new ArrayList();

			foreach (int memberId in Members.Keys) {
				DistMember member = (DistMember)Members[memberId];

				C1065K1 i1065K1 = new C1065K1();

				// The clamping does not depend on the member, so it gives the same result on every
				// pass. An end total below 0.003, negative ones included, counts as zero, which
				// makes the matching end percentages 0. Start totals are not clamped.
				double totalStartUnitsEnd = totalStartUnits;
				double totalEndUnitsEnd = totalEndUnits;
				if (totalEndUnitsEnd < 0.003) totalEndUnitsEnd = 0;
				double totalStartUnitsPlusAnnouncedEnd = totalStartUnitsPlusAnnounced;
				double totalEndUnitsPlusAnnouncedEnd = totalEndUnitsPlusAnnounced;
				if (totalEndUnitsPlusAnnouncedEnd < 0.003) totalEndUnitsPlusAnnouncedEnd = 0;

				// Each percentage is 100 times the member's units over the club total, so 25 units
				// of 200 gives 12.5. A zero total gives 0 instead of dividing by zero.
				double startPerUnits = (totalStartUnitsEnd != 0)? 100 * member.StartUnits / totalStartUnitsEnd: 0;
				double endPerUnits = (totalEndUnitsEnd != 0)? 100 * member.EndUnits / totalEndUnitsEnd: 0;
				double startPerAnnUnits = (totalStartUnitsPlusAnnouncedEnd != 0)? 100 * member.StartUnitsPlusAnnounced / totalStartUnitsPlusAnnouncedEnd: 0;
				double endPerAnnUnits = (totalEndUnitsPlusAnnouncedEnd != 0)? 100 * member.EndUnitsPlusAnnounced / totalEndUnitsPlusAnnouncedEnd: 0;

				totalInterestIncome = GetMemberAllocation(memberId, TAccount.DIST_INTEREST);
				totalDividends = GetMemberAllocation(memberId, TAccount.DIST_DIVIDEND) + GetMemberAllocation(memberId, TAccount.DIST_MMDIVIDEND);
				totalQDividends = GetMemberAllocation(memberId, TAccount.DIST_QDIVIDEND);
				totalCapitalGain = GetMemberAllocation(memberId, TAccount.DIST_US_STCG);  
				totalST_CGain_Post_55 = GetMemberAllocation(memberId, TAccount.DIST_US_STCG_POST_55);
				totalLT_CGain = GetMemberAllocation(memberId, TAccount.DIST_US_LTCG);
				totalLT_CGain_Post_55 = GetMemberAllocation(memberId, TAccount.DIST_US_LTCG_POST_55);
				total5Y_CGain = GetMemberAllocation(memberId, TAccount.DIST_US_5YCG);
				if (totalCapitalGainSchD != 0) {
					// Unrecaptured 1250 gain is not allocated per member; each member gets the
					// club total scaled by their share of long-term plus 5-year gain. Example:
					// club 1250 gain 200, club long-term plus 5-year 1000, member long-term plus
					// 5-year 250, so 250 * 200 / 1000 = 50. When the club long-term plus 5-year
					// total is zero it is split by ending unit percentage instead.
					totalUnrecap_1250Gain = (totalLT_CGain + total5Y_CGain) * totalUnrecap_1250GainSchD / totalCapitalGainSchD;
				}
				else {
					// For example, a club 1250 gain of 200 with endPerUnits of 12.5 gives 25 to
					// this member.
					totalUnrecap_1250Gain = totalUnrecap_1250GainSchD * endPerUnits / 100;
				}

				totalOtherIncome = GetMemberAllocation(memberId, TAccount.DIST_INCOME);
				totalCharity = -GetMemberAllocation(memberId, TAccount.DIST_CHARITY);
				totalExpenses = -GetMemberAllocation(memberId, TAccount.DIST_EXPENSE);

				totalIncome = totalInterestIncome + totalDividends + totalOtherIncome;
				totalDeductions = totalExpenses;
				// TotalForTax is split by ending unit percentage, so 400 at 12.5 percent gives 50.
				totalDistTax =  TotalForTax * endPerUnits / 100;
				totalOtherDed =  0;
				totalForeignTax =  -GetMemberAllocation(memberId, TAccount.DIST_FOREIGN_TAX);
				totalTaxFreeInc =  GetMemberAllocation(memberId, TAccount.DIST_TAX_FREE_INTEREST);
				totalExpensesNoDeduct =  GetMemberAllocation(memberId, TAccount.DIST_EXPENSE_NODEDUCT);
				totalCashWD = member.CashWithdrawn;
				totalStockWD = member.StockWithdrawn;

				// A statement is built only if some percentage or amount is nonzero, so members
				// with nothing to report get none.
				if (
					Math.Abs(startPerUnits) >= 0.00001 ||
					Math.Abs(endPerUnits) >= 0.00001 ||
					Math.Abs(startPerAnnUnits) >= 0.00001 ||
					Math.Abs(endPerAnnUnits) >= 0.00001 ||
					Math.Abs(totalInterestIncome) >= 0.00001 ||
					Math.Abs(totalDividends) >= 0.00001 ||
					Math.Abs(totalQDividends) >= 0.00001 ||
					Math.Abs(totalCapitalGain) >= 0.00001 ||
					Math.Abs(totalST_CGain_Post_55) >= 0.00001 ||
					Math.Abs(totalLT_CGain) >= 0.00001 ||
					Math.Abs(totalLT_CGain_Post_55) >= 0.00001 ||
					Math.Abs(total5Y_CGain) >= 0.00001 ||
					Math.Abs(totalOtherIncome) >= 0.00001 ||
					Math.Abs(totalCharity) >= 0.00001 ||
					Math.Abs(totalExpenses) >= 0.00001 ||
					Math.Abs(totalDistTax) >= 0.00001 ||
					Math.Abs(totalForeignTax) >= 0.00001 ||
					Math.Abs(totalTaxFreeInc) >= 0.00001 ||
					Math.Abs(totalCashWD) >= 0.00001 ||
					Math.Abs(totalStockWD) >= 0.00001 ||
					Math.Abs(totalExpensesNoDeduct) >= 0.00001
				) {
					// addSep is true when the member holds effectively no units, announced ones
					// included, at period end. It ends up in c1_7.
					bool addSep = (Math.Abs(endPerAnnUnits) < 0.00001);
					string memberName = member.FirstName + " " + member.LastName;
					string memberStreet = member.Street1 + " " + member.Street2;
					string memberCity = member.City + " " + member.State + " " + member.Zip;
					string memberSSN = member.SSN;
					
					// Only an empty SSN triggers the lookup in ssnmembers, and only when that
					// table has an entry for this member id.
					if (memberSSN == "" && ssnmembers.ContainsKey(memberId)) {
						memberSSN = (string)ssnmembers[memberId];
					}
					
					string partName =  ClubName;
					string partStreet =  Street;
					string partCity = City + "  " + State + " " + Zip;
					
					// SchedB1 values 3 and 4 tick c1_3, and 2 ticks c1_2. Both clear c1_1. Any
					// other value leaves these boxes as a new C1065K1 has them.
					if (SchedB1 == 3 || SchedB1 == 4) {
						i1065K1.c1_1 = false;
						i1065K1.c1_3 = true;
					}
					else if (SchedB1 == 2) {
						i1065K1.c1_1 = false;
						i1065K1.c1_2 = true;
					}
						
					// The member's share of club charity splits the club's cash contributions, and
					// the rest of the member's charity counts as stock. For example, club charity
					// 1000, member charity 100 and cash contributions 600 give a share of 0.1,
					// cash 60 and stock 40.
					double percentage = (totalCharitySchD != 0 ? totalCharity / totalCharitySchD : 0);
					double cashContributions = percentage * TotalCashContributions;
					double stockContributions = totalCharity - cashContributions;

					i1065K1.userName = memberName + "    " + memberSSN;
					i1065K1.f1_6 = memberSSN;
					i1065K1.f1_7 = memberName;
					i1065K1.f1_8 = memberStreet;
					i1065K1.f1_9 = memberCity;
					// A two-part EIN is split across f1_4 and f1_5. With any other number of
					// parts, f1_4 is empty and f1_5 gets the first part only.
					i1065K1.f1_4 = fedEmplId.Length == 2 ? fedEmplId[0] : "";
					i1065K1.f1_5 = fedEmplId.Length == 2 ? fedEmplId[1] : fedEmplId[0];
					i1065K1.f1_10 = partName;
					i1065K1.f1_11 = partStreet;
					i1065K1.f1_12 = partCity;

					// Start and end unit percentages each fill two fields with the same text.
					i1065K1.f1_13 = Format.Financial(startPerUnits);
					i1065K1.f1_14 = Format.Financial(startPerUnits);
					i1065K1.f1_15 = Format.Financial(startPerAnnUnits);
					i1065K1.f1_16 = Format.Financial(endPerUnits);
					i1065K1.f1_17 = Format.Financial(endPerUnits);
					i1065K1.f1_18 = Format.Financial(endPerAnnUnits);

					// Every amount field follows one rule. It is blank when the amount rounds to
					// zero at two decimals. Otherwise it is formatted, with one trailing space
					// added when the amount is zero or positive.
					i1065K1.f1_33 = (Math.Round(totalInterestIncome,2) == 0? "": Format.Financial(totalInterestIncome)  + (totalInterestIncome >= 0?" ":""));
					i1065K1.f1_34 = (Math.Round(totalDividends,2) == 0? "": Format.Financial(totalDividends)  + (totalDividends >= 0?" ":""));
					i1065K1.f1_48 = (Math.Round(totalQDividends,2) == 0? "": Format.Financial(totalQDividends)  + (totalQDividends >= 0?" ":""));
					i1065K1.f1_49 = (Math.Round(totalST_CGain_Post_55,2) == 0? "": Format.Financial(totalST_CGain_Post_55)  + (totalST_CGain_Post_55 >= 0?" ":""));
					i1065K1.f1_50 = (Math.Round(totalLT_CGain_Post_55,2) == 0? "": Format.Financial(totalLT_CGain_Post_55)  + (totalLT_CGain_Post_55 >= 0?" ":""));
					i1065K1.f1_36 = (Math.Round(totalCapitalGain,2) == 0? "": Format.Financial(totalCapitalGain)  + (totalCapitalGain >= 0?" ":""));
					i1065K1.f1_38 = (Math.Round(totalLT_CGain + total5Y_CGain,2) == 0? "": Format.Financial(totalLT_CGain + total5Y_CGain)  + (totalLT_CGain + total5Y_CGain >= 0?" ":""));
					i1065K1.f1_37 = (Math.Round(total5Y_CGain,2) == 0? "": Format.Financial(total5Y_CGain)  + (total5Y_CGain >= 0?" ":""));
					i1065K1.f1_39 = (Math.Round(totalOtherIncome,2) == 0? "": Format.Financial(totalOtherIncome)  + (totalOtherIncome >= 0?" ":""));
					
					i1065K1.f1_43 = (Math.Round(cashContributions,2) == 0?"":Format.Financial(cashContributions)  + (cashContributions >= 0?" ":""));
					i1065K1.f1_52 = (Math.Round(stockContributions,2) == 0?"":Format.Financial(stockContributions)  + (stockContributions >= 0?" ":""));

					i1065K1.f1_45 = (Math.Round(totalExpenses,2) == 0? "": Format.Financial(totalExpenses)  + (totalExpenses >= 0?" ":""));
					i1065K1.f1_51 = (Math.Round(totalUnrecap_1250Gain,2) == 0? "": Format.Financial(totalUnrecap_1250Gain)  + (totalUnrecap_1250Gain >= 0?" ":""));

					i1065K1.f2_2 = (Math.Round(totalIncome,2) == 0?"":Format.Financial(totalIncome)  + (totalIncome >= 0?" ":""));
					i1065K1.f2_3 = (Math.Round(totalDeductions,2) == 0?"":Format.Financial(totalDeductions)  + (totalDeductions >= 0?" ":""));
					i1065K1.f2_14 = (Math.Round(totalOtherDed,2) == 0?"":Format.Financial(totalOtherDed)  + (totalOtherDed >= 0?" ":""));
					i1065K1.f2_15 = (Math.Round(totalDistTax,2) == 0?"":Format.Financial(totalDistTax)  + (totalDistTax >= 0?" ":""));
					
					i1065K1.f2_23 = (Math.Round(totalForeignTax,2) == 0?"":Format.Financial(totalForeignTax)  + (totalForeignTax >= 0?" ":""));
					i1065K1.f2_27 = (Math.Round(totalTaxFreeInc,2) == 0?"":Format.Financial(totalTaxFreeInc)  + (totalTaxFreeInc >= 0?" ":""));
					// The zero test uses the stored value, but the negated amount is what gets
					// printed.
					i1065K1.f2_29 = (Math.Round(totalExpensesNoDeduct,2) == 0?"":Format.Financial(-totalExpensesNoDeduct)  + (-totalExpensesNoDeduct >= 0?" ":""));
					i1065K1.f2_30 = (Math.Round(totalCashWD,2) == 0?"":Format.Financial(totalCashWD)  + (totalCashWD >= 0?" ":""));
					i1065K1.f2_31 = (Math.Round(totalStockWD,2) == 0?"":Format.Financial(totalStockWD)  + (totalStockWD >= 0?" ":""));
					
					// The chained assignment gives f1_47 and IRSCenter the same text.
					i1065K1.f1_47 = i1065K1.IRSCenter = IRScenter;

					i1065K1.c1_7 = addSep;
					i1065K1.c2_1 = !CUtils.isZero(totalForeignTax, 2);
					i1065K1.c1_8 = Amended;
					// memId ties each statement back to its member id in Members.
					i1065K1.memId = memberId;

					// Only members who passed the nonzero test above are added, so K1s can hold
					// fewer entries than Members.
					K1s.Add(i1065K1); 	
				}
			}
			
			// schedule D
	
			if (Amended) {
				// The amended marker is set only for amended returns. Otherwise the field keeps
				// whatever Load put there.
				SchedD.amended = "amended";
			}

			SchedD.club_name = ClubName;
			// Schedule D reuses the EIN split from above, and the second part is copied only when
			// a dash was present.
			SchedD.tin0 = fedEmplId[0];
			if (fedEmplId.Length > 1) {
				SchedD.tin1 = fedEmplId[1];
			}
		}

		/// <summary>
		/// The two-argument form always calls the three-argument Load with false.
		/// </summary>
		private void Load(C1065 i1065, CSchedD SchedD) {
			Load(i1065, SchedD, false);
		}
	}
}
