/*
 * Builds a club's partnership tax return for the year: Schedule B answers, Schedule K and L
 * totals, a Schedule D header and one K1 per member with anything to report. The overload with out
 * parameters does all the arithmetic in memory. It reads club-wide totals through
 * GetDistributionTotal and per-member amounts through GetMemberAllocation, and it uses unit
 * totals, the Members table and StartDate held on the class. The public overload calls it first
 * and then replaces this club's saved rows in one transaction. Load runs before any field is set,
 * so anything set here overrides what Load supplied.
 */
namespace JalmeTro.ClubAccounting {
using System;
using System.Data;
using System.Collections;

public partial class ReportTaxPrinter2009 : Report {

	/// <summary>
	/// Public entry point. It recomputes every figure through the overload below and then, in one
	/// transaction, removes this club's saved return and stores the partnership return, Schedule D
	/// and one K1 per reported member.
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
		string SchedB8Num,
		bool SchedB9,
		string SchedB9ForeignCountry,
		bool SchedB10,
		string SchedB10Num,
		string SchedB11Num,
		string IRScenter,
		bool Amended,
		double hurricane_donations,
		Hashtable ssnmembers)
		{
		
		// The out parameters of the overload below fill these three, so they hold the finished
		// return before any row is touched.
		C1065 i1065;
		CSchedD SchedD;
		ArrayList K1s;
		
		// One command variable is reused for every delete; each statement is built, given its
		// @club parameter and run before the next replaces it.
		IDbCommand cmd;
		
		
		// Call calculate report
		CalculateReport(ClubName, EIN, Street, City, State, Zip, FoundingDate, SchedB1, SchedB1Other, SchedB2, SchedB3, SchedB4, SchedB4Name, SchedB4SSN, 
		SchedB4Street, SchedB4City, SchedB4State, SchedB4Zip, SchedB5, SchedB6, SchedB7, SchedB8Num, SchedB9, SchedB9ForeignCountry, SchedB10, SchedB10Num,
		SchedB11Num, IRScenter, Amended, hurricane_donations, ssnmembers,
		out i1065, out SchedD, out K1s);
		
		
		// Insert records into 1065 tables
	IDisposable t = club.DB.BeginTran();
		// The deletes and all inserts commit together. If any of them throws, CommitTran is
		// skipped and the transaction is disposed without being committed.
		try {
			// Delete any previous returns
			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX09_1065_ATT2 " +
				@"where ct6_club = 		@club");
			// The deletes run before the inserts, so each save replaces this club's return instead
			// of adding a second copy.
			club.DB.Param(cmd, "@club", club.ID);
			cmd.ExecuteNonQuery();
		
			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX09_1065_ATT1 " +
				@"where ct5_club = 		@club");
			club.DB.Param(cmd, "@club", club.ID);
			cmd.ExecuteNonQuery();
		
			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX09_SCHED_D_ATT " +
				@"where ct4_club = 		@club");
			club.DB.Param(cmd, "@club", club.ID);
			cmd.ExecuteNonQuery();
		
			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX09_SCHED_D " +
				@"where ct3_club = 		@club");
			club.DB.Param(cmd, "@club", club.ID);
			cmd.ExecuteNonQuery();

			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX09_K1 " +
				@"where ct2_club = 		@club");
			club.DB.Param(cmd, "@club", club.ID);
			cmd.ExecuteNonQuery();
		
			cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX09_1065 " +
				@"where ct1_club = 		@club");
			club.DB.Param(cmd, "@club", club.ID);
			cmd.ExecuteNonQuery();
		
			// Insert1065, InsertSchedD and InsertK1 write inside the same transaction that the
			// deletes opened.
			Insert1065(i1065);
			InsertSchedD(SchedD);
		
			// Insert K1 records
			foreach(C1065K1 k1 in K1s) {
				InsertK1(k1);
			}
			// CommitTran is reached only after the last K1 insert returns, so a partly saved
			// return is never committed.
			club.DB.CommitTran();
		} 
		finally {
			if (t != null) t.Dispose();
		}

	}

	/// <summary>
	/// Computes every field of the return without touching the database. It returns the 1065 form,
	/// its Schedule D header and a list of C1065K1 objects through out parameters, and K1s is
	/// assigned only at the very end.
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
		string SchedB8Num,
		bool SchedB9,
		string SchedB9ForeignCountry,
		bool SchedB10,
		string SchedB10Num,
		string SchedB11Num,
		string IRScenter,
		bool Amended,
		double hurricane_donations,
		Hashtable ssnmembers,
		
		out C1065 i1065,
		out CSchedD SchedD,
		out ArrayList K1s)
		{
		
		// Both objects are new on every call, so the values here come only from Load and the code
		// below.
		i1065 = new C1065();
		SchedD = new CSchedD();

		// Load values that stay the same from year to year
		Load(i1065, SchedD);
			
		// Schedule B
		if (SchedB1 == 1) {
			// SchedB1 picks exactly one of the boxes c2_10 to c2_15; any value outside 1 to 5, for
			// example 0 or 7, checks c2_15 and copies SchedB1Other into f2_18.
			i1065.c2_10 = true;
		}else if (SchedB1 == 2) {
			i1065.c2_11 = true;
		}else if (SchedB1 == 3) {
			i1065.c2_12 = true;
		}else if (SchedB1 == 4) {
			i1065.c2_13 = true;
		}else if (SchedB1 == 5) {
			i1065.c2_14 = true;
		}else {
			i1065.c2_15 = true;
			i1065.f2_18 = SchedB1Other;
		}
		
		// Each yes/no answer drives a pair of boxes, one set to the answer and the other to its
		// negation, so exactly one box in each pair is checked.
		i1065.c2_16 = SchedB2; i1065.c2_26 = !SchedB2;
		i1065.c2_17 = SchedB3; i1065.c2_27 = !SchedB3;
		i1065.c2_18 = SchedB4; i1065.c2_28 = !SchedB4; 
		i1065.c2_20 = SchedB5; i1065.c2_30 = !SchedB5; 
		i1065.c2_21 = SchedB6; i1065.c2_31 = !SchedB6;
		i1065.c2_22 = SchedB7; i1065.c2_32 = !SchedB7; 	i1065.f2_102 = SchedB8Num;
		i1065.c2_23 = SchedB9; 
			// The country is written only on a yes answer; on no, f2_101 keeps whatever Load put
			// there.
			if (SchedB9) i1065.f2_101 = SchedB9ForeignCountry;
			i1065.c2_33 = !SchedB9;
		i1065.c2_25 = SchedB10;
			// As with the country above, f2_103 is written only when SchedB10 is true.
			if (SchedB10) i1065.f2_103 = SchedB10Num;
			i1065.c2_35 = !SchedB10;
		i1065.f2_104 = SchedB11Num;
		
		// Attachments
		i1065.c2_19 = true;
		
		// Tally values
		// Get total to split by fraction
		double dblInterestTotal = 0,
			dblDividendTotal = 0,
			dblQDividendTotal,
			dblUSSTCG = 0, dblUSSTCGPost55, 
			dblUSLTCG = 0, dblUSLTCGPost55, dblUS5YCG, 
			dblUSRecaptureTotal,
			dblCharityTotal, 
			dblIncomeTotal, dblExpenseTotal,
			stmp1,
			dblUS1250LTCG = 0,
			dblForeignTax, dblForeignTaxK1,
			dblTaxFreeIncome,
			dblTaxFreeExpense, dblCashWithdrawn, dblStockWithdrawn,
			dblSchedInterestTotal, dblSchedInvestmentTotal,
			dblSchedDDistributedTotal, dblSchedDDistributed;
		
		// The dividend total adds the ordinary and money-market categories together.
		dblInterestTotal = GetDistributionTotal(TAccount.DIST_INTEREST);
		dblDividendTotal = GetDistributionTotal(TAccount.DIST_DIVIDEND) + 
			GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
		dblQDividendTotal = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
		dblUSSTCG = GetDistributionTotal(TAccount.DIST_US_STCG);
		// dblUSLTCG starts as the long-term total, and the 5-year gain is added to it two lines
		// down, so from then on it includes the 5-year gain.
		dblUSLTCG = dblUSSTCGPost55 = GetDistributionTotal(TAccount.DIST_US_LTCG);
		dblUSSTCGPost55 = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
		dblUSLTCGPost55 = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
		dblUS5YCG = GetDistributionTotal(TAccount.DIST_US_5YCG);
		dblUSLTCG += dblUS5YCG;
		// The unrecaptured 1250 total goes into both dblUS1250LTCG and dblUSRecaptureTotal.
		dblUS1250LTCG = dblUSRecaptureTotal = GetDistributionTotal(TAccount.DIST_UNRECAP_1250);
		// Charity, expense and foreign tax are negated, so a raw charity total of -250 is reported
		// as 250.
		dblCharityTotal = -GetDistributionTotal(TAccount.DIST_CHARITY);
		dblIncomeTotal = GetDistributionTotal(TAccount.DIST_INCOME);
		dblExpenseTotal = -GetDistributionTotal(TAccount.DIST_EXPENSE);
		
		// The schedule interest figure adds interest, dividends and other income; 100 + 200 + 50
		// gives 350.
		dblSchedInterestTotal = dblInterestTotal + dblDividendTotal + dblIncomeTotal;
		dblSchedInvestmentTotal = dblExpenseTotal;
		dblSchedDDistributedTotal = TotalForTax;
		dblForeignTax = dblForeignTaxK1 = -GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
		dblTaxFreeIncome = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
		dblTaxFreeExpense = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
		dblCashWithdrawn = TotalCashWithdrawn;
		dblStockWithdrawn = TotalStockWithdrawn;
		// Don't subtract hurricane_donations because they are included in
		// expenses
		dblSchedDDistributed = totalDistributed - dblTaxFreeExpense - dblTaxFreeIncome;
		// stmp1 carries the distributed amount net of non-deductible expense and tax-free income
		// into Schedule L below; 1000 distributed, 30 non-deductible and 70 tax-free leaves 900.
		stmp1 = dblSchedDDistributed;
		
		// Enter in date of existing entity
		if (FoundingDate.Year == StartDate.Year) {
			// c1_1 is checked only when the founding year equals the year of the report's
			// StartDate.
			i1065.c1_1 = true;
		}
		
		// c1_3 is checked when the club ends the period with fewer than 0.0001 units in either
		// direction.
		if (System.Math.Abs(totalEndUnits) < 0.0001) {
			i1065.c1_3 = true;
		}
		
		i1065.c1_7 = Amended;
		
		// Fill in un-calculated fields
		// Calculate Club's values first
			
		// Calculate EIN
		string XXPart;
		// Only the digits of the EIN are kept. "12-3456789" becomes "123456789" and splits into
		// "12" and "3456789". With fewer than two digits both parts stay empty, and with exactly
		// two digits the second part stays empty.
		XXPart = "";
		string[] strEINParts = new String[]{"", ""};
		string strEIN2 = EIN;
		foreach(char chr in strEIN2) {
			if (chr >= '0' && chr <= '9') {
				XXPart += chr;
			}
		}
		if (XXPart.Length >= 2) {
			strEINParts[0] = XXPart.Substring(0, 2);
		}
		if (XXPart.Length > 2) {
			strEINParts[1] = XXPart.Substring(2);
		}
		
		i1065.f1_4 = ClubName;
		// K3 Fields
		i1065.f2_201 = ClubName;
		// The K3 pages repeat the club name on three more fields.
		i1065.f3_201 = ClubName;
		i1065.f4_201 = ClubName;
		
		i1065.f1_5 = Street;
		// City, state and zip are joined with single spaces into one address line.
		i1065.f1_7 = City + " " + State + " " + Zip;
		i1065.f1_58 = strEINParts[0];
		if (strEINParts.Length > 1) {
			i1065.f1_9 = strEINParts[1];
		}

		// K3 Fields (2, 3, 4)
		i1065.f2_202 = EIN;
		i1065.f3_202 = EIN;
		i1065.f4_202 = EIN;
		

		// ToShortDateString formats with the current culture's short date pattern.
		i1065.f1_10 = FoundingDate.ToShortDateString();
		// The count covers every entry in Members, including members later skipped for having
		// nothing to report.
		i1065.f1_15 = Members.Count + "";
		
		
		// Schedule B
		i1065.f2_19 = SchedB4Name;
		i1065.f2_20 = SchedB4SSN;
		i1065.f2_21 = SchedB4Street;
		i1065.f2_22 = SchedB4City + " " + SchedB4State + " " + SchedB4Zip;
		
		// Schedule K
		i1065.f3_11 = CUtils.getIntPart(
			dblInterestTotal, true);
			
		// Each amount fills a pair of fields through CUtils.getIntPart and CUtils.getFloatPart.
		i1065.f3_12 = CUtils.getFloatPart(
			dblInterestTotal, true);
			
		i1065.f3_13 = CUtils.getIntPart(
			dblDividendTotal, true);
		i1065.f3_14 = CUtils.getFloatPart(
			dblDividendTotal, true);
		i1065.f3_102 = Format.Financial(dblQDividendTotal);
		// A qualified-dividend figure that rounds to 0.00 is left blank; otherwise every '.' in
		// the formatted text is replaced by a space.
		if (System.Math.Round(dblQDividendTotal, 2) == 0) {
			i1065.f3_102 = "";
		} else {
			i1065.f3_102 = i1065.f3_102.Replace(".", " ");
		}
		i1065.f3_107 = Format.Financial(dblUS1250LTCG);
		if (System.Math.Round(dblUS1250LTCG, 2) == 0) {
			i1065.f3_107 = "";
		} else {
			i1065.f3_107 = i1065.f3_107.Replace(".", " ");
		}
		// The post-55 short-term figure is blanked when it rounds to zero but keeps its '.', and
		// the long-term figure on the next line is never blanked.
		i1065.f3_105 = Format.Financial(dblUSSTCGPost55);
		if (System.Math.Round(dblUSSTCGPost55, 2) == 0) {
			i1065.f3_105 = "";
		}
		i1065.f3_106 = Format.Financial(dblUSLTCGPost55);
		
		// Various Others
		i1065.f3_17 = CUtils.getIntPart(
			dblUSSTCG, true);
		i1065.f3_18 = CUtils.getFloatPart(
			dblUSSTCG, true);
		i1065.f3_19 = CUtils.getIntPart(
			dblUSLTCG, true);
		i1065.f3_20 = CUtils.getFloatPart(
			dblUSLTCG, true);
		i1065.f3_75 = Format.Financial(dblUS5YCG);
		if (System.Math.Round(dblUS5YCG, 2) == 0) {
			i1065.f3_75 = "";
		}
		i1065.f3_21 = CUtils.getIntPart(
			dblIncomeTotal, true);
		i1065.f3_22 = CUtils.getFloatPart(
			dblIncomeTotal, true);
		i1065.f3_29 = CUtils.getIntPart(
			dblCharityTotal, true);
		i1065.f3_30 = CUtils.getFloatPart(
			dblCharityTotal, true);
		i1065.f3_33 = CUtils.getIntPart(
			dblExpenseTotal, true);
		i1065.f3_34 = CUtils.getFloatPart(
			dblExpenseTotal, true);
		i1065.f3_55 = CUtils.getIntPart(
			dblSchedInterestTotal, true);
		i1065.f3_56 = CUtils.getFloatPart(
			dblSchedInterestTotal, true);
		i1065.f3_57 = CUtils.getIntPart(
			dblSchedInvestmentTotal, true);
		i1065.f3_58 = CUtils.getFloatPart(
			dblSchedInvestmentTotal, true);
		// f3_103 and f3_104 are always filled from zero.
		i1065.f3_103 = CUtils.getIntPart(0, true);
		i1065.f3_104 = CUtils.getFloatPart(0, true);
		i1065.f3_101 = Format.Financial(dblSchedDDistributedTotal);
		if (System.Math.Round(dblSchedDDistributedTotal, 2) == 0) {
			i1065.f3_101 = "";
		}
		i1065.f3_85 = CUtils.getIntPart(
			dblForeignTax, true);
		i1065.f3_86 = CUtils.getFloatPart(
			dblForeignTax, true);
		// c3_1 is checked when CUtils.isZero reports the foreign tax as nonzero at two places.
		i1065.c3_1 = !CUtils.isZero(dblForeignTax, 2);
 		i1065.f3_91 = CUtils.getIntPart(
			dblTaxFreeIncome, true);
		i1065.f3_92 = CUtils.getFloatPart(
			dblTaxFreeIncome, true);
		// The non-deductible expense total is negated when written, so its sign is the opposite of
		// the raw total.
		i1065.f3_95 = CUtils.getIntPart(
			-dblTaxFreeExpense, true);
		i1065.f3_96 = CUtils.getFloatPart(
			-dblTaxFreeExpense, true);
		i1065.f3_97 = CUtils.getIntPart(
			dblCashWithdrawn, true);
		i1065.f3_98 = CUtils.getFloatPart(
			dblCashWithdrawn, true);
		i1065.f3_99 = CUtils.getIntPart(
			dblStockWithdrawn, true);
		i1065.f3_100 = CUtils.getFloatPart(
			dblStockWithdrawn, true);

		// Schedule L
		i1065.f4_1 = CUtils.getIntPart(
			stmp1, true);
		i1065.f4_2 = CUtils.getFloatPart(
			stmp1, true);
		
		// The same stmp1 amount goes to f4_10 when SchedB1 is 2, 3 or 4, and to f4_4 for every
		// other answer.
		if (SchedB1 == 2 || SchedB1 == 3 || SchedB1 == 4) {
			i1065.f4_10 = Format.Financial(stmp1);
		}else {
			i1065.f4_4 = Format.Financial(stmp1);
		}
			
		// Calculate each member's values
		double
			k1Interest, 
			k1Dividend,
			k1QDividend,
			k1USSTCG, k1USSTCGPost55,
			k1USLTCG, k1USLTCGPost55, k1US5YCG,
			k1Charity,
			k1Income,
			k1Expense,
			k1US1250LTCG,
			k1ForeignTax,
			k1TaxFreeIncome,
			k1TaxFreeExpense, k1CashWithdrawn, k1StockWithdrawn,
			k1SchedInterest, k1SchedInvestment,
			k1SchedDDistributed,
			totalSchedDAdjustments;

		double shareStartUnits, shareEndUnits, shareStartUnitsPlusAnnounced, shareEndUnitsPlusAnnounced;
		
		// This copy of the club charity total is the denominator for each member's share of the
		// hurricane donations below.
		double dblNCharityTotal = dblCharityTotal;
		ArrayList allK1s = new ArrayList();
		
		// Each member's K1 is built in turn, but it is added to allK1s only if the member has at
		// least one nonzero share or amount.
		foreach(int memId in Members.Keys) {
			DistMember member = (DistMember) Members[memId];
			C1065K1 K1 = new C1065K1();
			
			// End totals below 0.003 are forced to zero so that the shares below become 0 instead
			// of a division by a tiny remainder; the start totals are used as they are.
			double shareTotalStartUnits = totalStartUnits,
				   shareTotalEndUnits = totalEndUnits,
				   shareTotalStartUnitsPlusAnnounced = totalStartUnitsPlusAnnounced,
			       shareTotalEndUnitsPlusAnnounced = totalEndUnitsPlusAnnounced;
			if(shareTotalEndUnits < 0.003)
				shareTotalEndUnits = 0.0;
			if(shareTotalEndUnitsPlusAnnounced < 0.003)
				shareTotalEndUnitsPlusAnnounced = 0.0;

			
			// Shares are percentages: 25 units out of 200 gives 12.5, and a zero total gives 0.
			shareStartUnits = shareTotalStartUnits != 0 ? 
				100 * member.StartUnits / shareTotalStartUnits :
				0.0;

				shareEndUnits = shareTotalEndUnits != 0 ? 
					100 * member.EndUnits / shareTotalEndUnits :
					0.0;
			
				shareStartUnitsPlusAnnounced = shareTotalStartUnitsPlusAnnounced != 0 ? 
					100 * member.StartUnitsPlusAnnounced / shareTotalStartUnitsPlusAnnounced :
					0.0;
			
				shareEndUnitsPlusAnnounced = shareTotalEndUnitsPlusAnnounced != 0 ? 
					100 * member.EndUnitsPlusAnnounced / shareTotalEndUnitsPlusAnnounced :
					0.0;
			
			k1Interest = GetMemberAllocation(memId, TAccount.DIST_INTEREST);
			k1Dividend = GetMemberAllocation(memId, TAccount.DIST_DIVIDEND) + GetMemberAllocation(memId, TAccount.DIST_MMDIVIDEND);
			k1QDividend = GetMemberAllocation(memId, TAccount.DIST_QDIVIDEND);
			k1USSTCG = GetMemberAllocation(memId, TAccount.DIST_US_STCG);
			k1USSTCGPost55 = GetMemberAllocation(memId, TAccount.DIST_US_STCG_POST_55);
			k1USLTCG = GetMemberAllocation(memId, TAccount.DIST_US_LTCG);
			k1USLTCGPost55 = GetMemberAllocation(memId, TAccount.DIST_US_LTCG_POST_55);
			k1US5YCG = GetMemberAllocation(memId, TAccount.DIST_US_5YCG);
			// The member's 1250 gain is split by the member's long-term plus 5-year gain over the
			// club's dblUSLTCG. With a club 1250 gain of 300, a club long-term total of 1500 and a
			// member total of 500, the member gets 100; a zero club total gives 0.
			if(dblUSLTCG != 0)
				k1US1250LTCG = (k1USLTCG + k1US5YCG) * dblUS1250LTCG / dblUSLTCG;
			else
				k1US1250LTCG = 0;
			k1Income = GetMemberAllocation(memId, TAccount.DIST_INCOME);
			k1Charity = -GetMemberAllocation(memId, TAccount.DIST_CHARITY);
			k1Expense = -GetMemberAllocation(memId, TAccount.DIST_EXPENSE);
			
			k1SchedInterest = k1Interest + k1Dividend + k1Income;
			k1SchedInvestment = k1Expense;
			// The adjustment stays 0, so f2_14 is always left blank.
			totalSchedDAdjustments = 0;

			k1ForeignTax = -GetMemberAllocation(memId, TAccount.DIST_FOREIGN_TAX);
			// If the club's foreign tax rounds to more than 0.01, the distributed Schedule D total
			// is split by foreign tax share; 900 with 20 of 80 gives 225. Otherwise it is split by
			// end-unit percentage; 900 at 12.5 gives 112.5.
			if(System.Math.Abs(System.Math.Round(dblForeignTaxK1, 2)) > 0.01)
				k1SchedDDistributed = dblSchedDDistributedTotal * k1ForeignTax / dblForeignTaxK1;
			else
				k1SchedDDistributed = dblSchedDDistributedTotal * shareEndUnits / 100.0;
				
			k1TaxFreeIncome = GetMemberAllocation(memId, TAccount.DIST_TAX_FREE_INTEREST);
			k1TaxFreeExpense = GetMemberAllocation(memId, TAccount.DIST_EXPENSE_NODEDUCT);
			k1CashWithdrawn = member.CashWithdrawn;
			k1StockWithdrawn = member.StockWithdrawn;
		
			// The K1 is skipped only when every listed share and amount is below 0.00001 in
			// magnitude; one nonzero value is enough to produce it.
			if(	!(System.Math.Abs(shareStartUnits) < 0.00001 &&
				System.Math.Abs(shareEndUnits) < 0.00001 &&
				System.Math.Abs(shareStartUnitsPlusAnnounced) < 0.00001 &&
				System.Math.Abs(shareEndUnitsPlusAnnounced) < 0.00001 &&
				System.Math.Abs(k1Interest) < 0.00001 &&
				System.Math.Abs(k1Dividend) < 0.00001 &&
				System.Math.Abs(k1QDividend) < 0.00001 &&
				System.Math.Abs(k1USSTCG) < 0.00001 &&
				System.Math.Abs(k1USSTCGPost55) < 0.00001 &&
				System.Math.Abs(k1USLTCG) < 0.00001 &&
				System.Math.Abs(k1USLTCGPost55) < 0.00001 &&
				System.Math.Abs(k1US5YCG) < 0.00001 &&
				System.Math.Abs(k1Income) < 0.00001 &&
				System.Math.Abs(k1Charity) < 0.00001 &&
				System.Math.Abs(k1Expense) < 0.00001 &&
				System.Math.Abs(k1SchedDDistributed) < 0.00001 &&
				System.Math.Abs(k1ForeignTax) < 0.00001 &&
				System.Math.Abs(k1TaxFreeIncome) < 0.00001 &&
				System.Math.Abs(k1CashWithdrawn) < 0.00001 &&
				System.Math.Abs(k1StockWithdrawn) < 0.00001 &&
				System.Math.Abs(k1TaxFreeExpense) < 0.00001)) {
					

			// c1_7 is checked when the member's end share including announced units is zero.
			bool k1c1_7 = System.Math.Abs(shareEndUnitsPlusAnnounced) < 0.00001;
			string k1f1_7 = member.FirstName + " " + member.LastName;
			string k1f1_8 = member.Street1 + " " + member.Street2;
			string k1f1_9 = member.City + " " + member.State + " " + member.Zip;
			string k1f1_6 = member.SSN;
			// The SSN from ssnmembers, keyed by member id, is used only when the member's own SSN
			// is an empty string.
			if(k1f1_6 == "" && ssnmembers.ContainsKey(memId))
				k1f1_6 = (string)ssnmembers[memId];
			string k1f1_10 = ClubName;
			string k1f1_11 = Street;
			string k1f1_12 = City + "  " + State + " " + Zip;

			// SchedB1 3 or 4 moves the K1's check from c1_1 to c1_3, and 2 moves it to c1_2; any
			// other answer leaves the boxes as the new C1065K1 has them.
			if(SchedB1 == 3 || SchedB1 == 4) {
				K1.c1_1 = false;
				K1.c1_3 = true;
			} else if(SchedB1 == 2) {
				K1.c1_1 = false;
				K1.c1_2 = true;
			}

			// The member's hurricane share is their charity over the club's charity, applied to
			// TotalCashContributions. With 50 of 200 and 80 contributed, 20 is hurricane and the
			// remaining 30 is ordinary charity.
			double dblShareHurricaneDonations = dblNCharityTotal != 0 ? 
				k1Charity / dblNCharityTotal
				: 0.0;
			double k1HurricaneDonations = dblShareHurricaneDonations * TotalCashContributions;
			double k1NCCharity = k1Charity - k1HurricaneDonations;
				     
			// userName joins the name and the SSN with four spaces between them.
			K1.userName = k1f1_7 + "    " + k1f1_6;
			K1.f1_6 = k1f1_6;
			K1.f1_7 = k1f1_7;
			K1.f1_8 = k1f1_8;
			K1.f1_9 = k1f1_9;
			// strEINParts always has two entries, so f1_4 gets the first two digits and f1_5 gets
			// the rest.
			K1.f1_4 = strEINParts.Length == 2 ? strEINParts[0] : "";
			K1.f1_5 = strEINParts.Length == 2 ? strEINParts[1] : strEINParts[0];
			K1.f1_10 = k1f1_10;
			K1.f1_11 = k1f1_11;
			K1.f1_12 = k1f1_12;
			// The percentages are written through Format.Financial without blanking, so zero
			// shares still appear.
			K1.f1_13 = Format.Financial(shareStartUnits);
			K1.f1_14 = Format.Financial(shareStartUnits);
			K1.f1_15 = Format.Financial(shareStartUnitsPlusAnnounced);
			K1.f1_16 = Format.Financial(shareEndUnits);
			K1.f1_17 = Format.Financial(shareEndUnits);
			K1.f1_18 = Format.Financial(shareEndUnitsPlusAnnounced);
			// Each money field is blank when it rounds to 0.00. Otherwise it holds
			// Format.Financial text with a trailing space for values of zero or more, so 12.5 gets
			// a space and -3 does not.
			K1.f1_33 = System.Math.Round(k1Interest, 2) == 0 ? "" :
				Format.Financial(k1Interest) + (k1Interest >= 0 ? " " : "");
			K1.f1_34 = System.Math.Round(k1Dividend, 2) == 0 ? "" :
				Format.Financial(k1Dividend) + (k1Dividend >= 0 ? " " : "");
			K1.f1_48 = System.Math.Round(k1QDividend, 2) == 0 ? "" :
				Format.Financial(k1QDividend) + (k1QDividend >= 0 ? " " : "");
			K1.f1_49 = System.Math.Round(k1USSTCGPost55, 2) == 0 ? "" :
				Format.Financial(k1USSTCGPost55) + (k1USSTCGPost55 >= 0 ? " " : "");
			K1.f1_50 = System.Math.Round(k1USLTCGPost55, 2) == 0 ? "" :
				Format.Financial(k1USLTCGPost55) + (k1USLTCGPost55 >= 0 ? " " : "");
			K1.f1_36 = System.Math.Round(k1USSTCG, 2) == 0 ? "" :
				Format.Financial(k1USSTCG) + (k1USSTCG >= 0 ? " " : "");
			// f1_38 reports long-term plus 5-year gain, while f1_37 shows the 5-year part by
			// itself.
			K1.f1_38 = System.Math.Round(k1USLTCG + k1US5YCG, 2) == 0 ? "" :
				Format.Financial(k1USLTCG + k1US5YCG) + (k1USLTCG + k1US5YCG >= 0 ? " " : "");
			K1.f1_37 = System.Math.Round(k1US5YCG, 2) == 0 ? "" :
				Format.Financial(k1US5YCG) + (k1US5YCG >= 0 ? " " : "");
			K1.f1_39 = System.Math.Round(k1Income, 2) == 0 ? "" :
				Format.Financial(k1Income) + (k1Income >= 0 ? " " : "");
			K1.f1_43 = System.Math.Round(k1HurricaneDonations, 2) == 0 ? "" :
				Format.Financial(k1HurricaneDonations) + (k1HurricaneDonations >= 0 ? " " : "");
			K1.f1_52 = System.Math.Round(k1NCCharity, 2) == 0 ? "" :
				Format.Financial(k1NCCharity) + (k1NCCharity >= 0 ? " " : "");
			K1.f1_45 = System.Math.Round(k1Expense, 2) == 0 ? "" :
				Format.Financial(k1Expense) + (k1Expense >= 0 ? " " : "");
			K1.f1_51 = System.Math.Round(k1US1250LTCG, 2) == 0 ? "" :
				Format.Financial(k1US1250LTCG) + (k1US1250LTCG >= 0 ? " " : "");
			
			K1.f2_2 = System.Math.Round(k1SchedInterest, 2) == 0 ? "" :
				Format.Financial(k1SchedInterest) + (k1SchedInterest >= 0 ? " " : "");
			K1.f2_3 = System.Math.Round(k1SchedInvestment, 2) == 0 ? "" :
				Format.Financial(k1SchedInvestment) + (k1SchedInterest >= 0 ? " " : "");
			
			K1.f2_14 = System.Math.Round(totalSchedDAdjustments, 2) == 0 ? "" :
				Format.Financial(totalSchedDAdjustments) + (totalSchedDAdjustments >= 0 ? " " : "");
			K1.f2_15 = System.Math.Round(k1SchedDDistributed, 2) == 0 ? "" :
				Format.Financial(k1SchedDDistributed) + (k1SchedDDistributed >= 0 ? " " : "");
			K1.f2_23 = System.Math.Round(k1ForeignTax, 2) == 0 ? "" :
				Format.Financial(k1ForeignTax) + (k1ForeignTax >= 0 ? " " : "");
			K1.f2_27 = System.Math.Round(k1TaxFreeIncome, 2) == 0 ? "" :
				Format.Financial(k1TaxFreeIncome) + (k1TaxFreeIncome >= 0 ? " " : "");
			// The blank test uses the raw non-deductible expense, but the written value is its
			// negation.
			K1.f2_29 = System.Math.Round(k1TaxFreeExpense, 2) == 0 ? "" :
				Format.Financial(-k1TaxFreeExpense) + (-k1TaxFreeExpense >= 0 ? " " : "");
			K1.f2_30 = System.Math.Round(k1CashWithdrawn, 2) == 0 ? "" :
				Format.Financial(k1CashWithdrawn) + (k1CashWithdrawn >= 0 ? " " : "");
			K1.f2_31 = System.Math.Round(k1StockWithdrawn, 2) == 0 ? "" :
				Format.Financial(k1StockWithdrawn) + (k1StockWithdrawn >= 0 ? " " : "");
			
			// The same IRS center string goes into both f1_47 and IRSCenter.
			K1.f1_47 = K1.IRSCenter = IRScenter;
			
			K1.c1_7 = k1c1_7;
			K1.c2_1 = !CUtils.isZero(k1ForeignTax, 2);
			K1.c1_8 = Amended;
			
			// The K1 keeps the member id alongside its form fields.
			K1.memId = memId;
			allK1s.Add(K1);
			}
				
		} // foreach member.
		
		// Schedule D receives the "amended" marker only for amended returns.
		if(Amended) {
			SchedD.amended = "amended";
		}
		SchedD.club_name = ClubName;
		// Schedule D uses the same two-part, digits-only split of the EIN as page one of the 1065.
		SchedD.tin0 = strEINParts[0];
		if(strEINParts.Length > 1)
			SchedD.tin1 = strEINParts[1];
		
		// Only members that passed the nonzero test appear in the list returned to the caller.
		K1s = allK1s;
	}

	/// <summary>
	/// The two-argument Load forwards to the three-argument version with false.
	/// </summary>
	private void Load(C1065 i1065, CSchedD SchedD) {
		Load(i1065, SchedD, false);
	}
}
} // namespace
