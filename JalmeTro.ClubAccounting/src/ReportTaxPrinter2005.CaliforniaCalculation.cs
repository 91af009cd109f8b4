/*
 * Builds the California partnership return for a club (Form 565 data, its Schedule D and one K-1
 * per member) and saves it to the database. The storing overload of CalculateReportCA opens a
 * transaction and deletes any saved rows for the club. It then calls the computing overload,
 * inserts the resulting 565, Schedule D and K-1 records, and commits. The computing overload
 * starts from the federal 1065 data loaded by Load. It then fills the forms from its parameters
 * and from shared report state such as club, EndDate, Members and the distribution totals.
 * ClubDissolvedNextYear is a separate static check on member balances at the ends of 2005 and
 * 2006.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Data;

using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2005 : Report
	{
		/// <summary>
		/// Returns true only when at least one member had a balance above 0.0001 on 2005-12-31 and
		/// no member has one on 2006-12-31; if nobody had a positive balance at the end of 2005 it
		/// returns false without loading the 2006 members.
		/// </summary>
		public static bool ClubDissolvedNextYear(Club club)
		{
			// Check if the club had any members at the end of last year
			bool ActiveClub = true;
			// Any single member with a positive balance is enough to clear the flag, so the loop
			// does not stop early.
			foreach (Member m1 in club.loadAllMembers(new DateTime(2005,12,31)))
			if (m1.Balance > 0.0001)
			{
				// The flag name reads the other way round: false here means a positive balance was
				// found.
				ActiveClub = false;
			}
			if (ActiveClub) return false;

			// Check if the club will be out existence at the end of this year
			foreach (Member m2 in club.loadAllMembers(new DateTime(2006,12,31)))
			if (m2.Balance > 0.0001)
			{
				// One positive balance at the end of 2006 settles the result, so the loop exits at
				// once.
				return false;
			}
			return true;
		}

	    /// <summary>
	    /// Replaces the club's saved California return: clears old rows, computes new forms,
	    /// inserts them and commits, all inside one transaction.
	    /// </summary>
	    public void CalculateReportCA (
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
			bool SchedB5,
			bool SchedB6,
			bool SchedB7,
			bool SchedB8,
			bool SchedB9,
			bool SchedB10,
			bool SchedB11,
			bool SchedB12,
			bool SchedB13,
			bool Amended,
			double gov_interest,
			double gov_dividend,
			double tf_interest,
			double tf_dividend,
			Hashtable ssnmembers,
			Hashtable residents)
		{
			// Erase any previously saved tax report

			C565 i565 = new C565();
			// These initial objects are replaced, because the computing overload assigns all three
			// through its out parameters.
			CSchedD SchedD = new CSchedD();
			ArrayList K1s = new ArrayList();

			// The deletes and the inserts share this transaction, so the old return is only
			// removed for good when CommitTran runs after every insert.
			using (club.DB.BeginTran())
			{
			// Attachment and K-1 tables are cleared before the main 565 table; each delete is
			// scoped to the current club by its ID.
			IDbCommand cmdDelCA = club.DB.Cmd (
				"delete from " + club.DB.Prefix + "ICA_TAX05_CA_565_ATT2 " +
				"where tca6_club =      @club");
			// The club ID is bound as a parameter; only the table prefix is concatenated into the
			// SQL text.
			club.DB.Param (cmdDelCA, "@club", club.ID);
			cmdDelCA.ExecuteNonQuery();

			cmdDelCA = club.DB.Cmd (
				"delete from " + club.DB.Prefix + "ICA_TAX05_CA_565_ATT1 " +
				"where tca5_club =      @club");
			club.DB.Param (cmdDelCA, "@club", club.ID);
			cmdDelCA.ExecuteNonQuery();

			cmdDelCA = club.DB.Cmd (
				"delete from " + club.DB.Prefix + "ICA_TAX05_CA_SCHED_D_ATT " +
				"where tca4_club =      @club");
			club.DB.Param (cmdDelCA, "@club", club.ID);
			cmdDelCA.ExecuteNonQuery();

			cmdDelCA = club.DB.Cmd (
				"delete from " + club.DB.Prefix + "ICA_TAX05_CA_SCHED_D " +
				"where tca3_club =      @club");
			club.DB.Param (cmdDelCA, "@club", club.ID);
			cmdDelCA.ExecuteNonQuery();
			
			cmdDelCA = club.DB.Cmd (
				"delete from " + club.DB.Prefix + "ICA_TAX05_CA_K1 " +
				"where tca2_club =      @club");
			club.DB.Param (cmdDelCA, "@club", club.ID);
			cmdDelCA.ExecuteNonQuery();

			// The 565 table is cleared last, after all the tables that hold its detail rows.
			cmdDelCA = club.DB.Cmd (
				"delete from " + club.DB.Prefix + "ICA_TAX05_CA_565 " +
				"where tca1_club =      @club");
			club.DB.Param (cmdDelCA, "@club", club.ID);
			cmdDelCA.ExecuteNonQuery();

			
			// Compute the tax

			CalculateReportCA (
				ClubName,
				EIN,
				Street, 
				City,
				State,
				Zip,
				FoundingDate,
				SchedB1,
				SchedB1Other,
				SchedB2,
				SchedB3,
				SchedB4,
				SchedB5,
				SchedB6,
				SchedB7,
				SchedB8,
				SchedB9,
				SchedB10,
				SchedB11,
				SchedB12,
				SchedB13,
				Amended,
				gov_interest,
				gov_dividend,
				tf_interest,
				tf_dividend,
				ssnmembers,
				residents,
				out i565,
				out SchedD,
				out K1s);

			{
				// The 565 is inserted before its Schedule D and K-1 records, mirroring the delete
				// order in reverse.
				Insert565_CA (i565);
				InsertSchedD_CA (SchedD);
				// Only members that passed the all-zero filter in the computing overload appear in
				// K1s.
				foreach (C565K1 k1 in K1s)
				{
					InsertK1_CA (k1);
				}
				// Reached only if every insert succeeded; an exception skips the commit.
				club.DB.CommitTran();
			}
			}
		}

		// This routine is for California Tax Form
		public void CalculateReportCA (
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
			bool SchedB5,
			bool SchedB6,
			bool SchedB7,
			bool SchedB8,
			bool SchedB9,
			bool SchedB10,
			bool SchedB11,
			bool SchedB12,
			bool SchedB13,
			bool Amended,
			double gov_interest,
			double gov_dividend,
			double tf_interest,
			double tf_dividend,
			Hashtable ssnmembers,
			Hashtable residents,
			out C565 i565,
			out CSchedD SchedD,
			out ArrayList K1s)
		{
			// Load from 1065
			C1065 report1065 = new C1065();
			// Schedule D is created here and filled by Load together with the 1065, so federal
			// Schedule D data carries over before the California header fields are set.
			SchedD = new CSchedD();
			Load(report1065, SchedD, true);
			string[] st;
			st = new string[] {"", ""};
			// Splits the EIN into its two-digit prefix and the rest. For example "12-3456789"
			// gives "12" and "3456789". An unhyphenated "123456789" is cut after two characters to
			// the same result.
			st[0] = EIN.Split('-')[0];
			if (EIN.Split('-').Length>1) st[1] = EIN.Split('-')[1];
			else
			{
				// An EIN of two characters or fewer with no hyphen leaves the second part as an
				// empty string.
				if (st[0].Length>2)
				{
					st[1] = st[0].Substring(2);
					st[0] = st[0].Substring(0,2);
				}
			}
			if (Amended) SchedD.amended = "amended";
			SchedD.club_name = ClubName;
			SchedD.tin0 = st[0];
			if (st.Length > 1) SchedD.tin1 = st[1];

			// Fill 565 form

			i565 = new C565 ();

			// Attachment records from the federal return are copied field by field into the
			// matching 565 attachments.
			foreach (C1065aux1record r in report1065.i4f.records)
				i565.i4f.addRecord(r.a,r.b,r.c);
			foreach (C1065aux1record r in report1065.i10.records)
				i565.i10.addRecord(r.a,r.b,r.c);
			foreach (C1065aux1record r in report1065.i22.records)
				i565.i22.addRecord(r.a,r.b,r.c);
			foreach (C1065aux2record r in report1065.i23.records)
				i565.i23.addRecord(r.a,r.b,r.c,r.d,r.e,r.f);

			// SchedB1 values 1 through 5 tick boxes c2_10 to c2_14. Any other value, such as 0 or
			// 6, ticks c2_15.
			if (SchedB1 == 1) i565.c2_10 = true;
			else if (SchedB1 == 2) i565.c2_11 = true;
			else if (SchedB1 == 3) i565.c2_12 = true;
			else if (SchedB1 == 4) i565.c2_13 = true;
			else if (SchedB1 == 5) i565.c2_14 = true;
			else i565.c2_15 = true;

			// Each yes/no answer ticks exactly one box of a pair; the "no" box number is the "yes"
			// box number plus 20, for example 40 and 60.
			if (SchedB2) i565.c2_40 = true; else i565.c2_60 = true;
			if (SchedB3) i565.c2_41 = true; else i565.c2_61 = true;
			if (SchedB4) i565.c2_42 = true; else i565.c2_62 = true;
			if (SchedB5) i565.c2_44 = true; else i565.c2_64 = true;
			if (SchedB6) i565.c2_45 = true; else i565.c2_65 = true;
			if (SchedB7) i565.c2_46 = true; else i565.c2_66 = true;
			if (SchedB8) i565.c2_47 = true; else i565.c2_67 = true;
			if (SchedB9) i565.c2_48 = true; else i565.c2_68 = true;
			if (SchedB10) i565.c2_49 = true; else i565.c2_69 = true;
			if (SchedB11) i565.c2_50 = true; else i565.c2_70 = true;
			if (SchedB12) i565.c2_51 = true; else i565.c2_71 = true;
			if (SchedB13) i565.c2_54 = true; else i565.c2_74 = true;

			FoundingDate.ToShortDateString();

			// Total of security cost bases plus account balances as of EndDate; below 600000 ticks
			// c2_19, otherwise c2_29.
			double totalSecValue = 0;
			foreach (Security s in club.loadAllSecurities(this.EndDate))
				totalSecValue += s.cost_basis;

			foreach (CAccount p in club.loadAllAccounts(this.EndDate,true,false,false))
				totalSecValue += p.balance;

			if (totalSecValue < 600000) i565.c2_19 = true; else i565.c2_29 = true;

			// c1_1 is ticked only for a club founded in 2005.
			i565.c1_1 = FoundingDate.Year == 2005;
			// c1_3 stays true only if no member has a balance above 0.001 at EndDate.
			i565.c1_3 = true;
			foreach (Member p in club.loadAllMembers(this.EndDate))
			{
				if (p.Balance > 0.001) i565.c1_3 = false; 
			}

			// Club-wide totals per distribution type; these variables are reused later for each
			// member's allocation.
			double interest = GetDistributionTotal(TAccount.DIST_INTEREST);
			double dividends = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double stcg = GetDistributionTotal(TAccount.DIST_US_STCG);
			double ltcg = GetDistributionTotal(TAccount.DIST_US_LTCG);
			double fiveYearGain = GetDistributionTotal(TAccount.DIST_US_5YCG);
			double otherIncome = GetDistributionTotal(TAccount.DIST_INCOME);
			// Charity, expenses and foreign tax are negated, so the form shows the opposite sign
			// of their distribution totals.
			double charity = - GetDistributionTotal(TAccount.DIST_CHARITY);
			double expenses = - GetDistributionTotal(TAccount.DIST_EXPENSE);
			double ordinaryIncome = interest + dividends + otherIncome;
			double puna = expenses;
			double totalForTax = TotalForTax;
			// fctp is always zero here, so the fields filled from it always show zero.
			double fctp = 0;
			double foreignTax = - GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
			double taxFreeInterest = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			double nondeductibleExpenses = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);

			// Withdrawals are taken from the report's running totals rather than from
			// distributions.
			double lcd = TotalCashWithdrawn;
			double sd = TotalStockWithdrawn;

			// This first total includes the adjustments from the tf_ and gov_ parameters. For
			// example, interest 100, dividends 50, expenses 10, tf_interest 5 and gov_interest 20
			// give 140 + 5 - 20 = 125.
			double totalIncome = interest + dividends + stcg + ltcg + fiveYearGain + otherIncome - expenses
				+ tf_interest - gov_interest + tf_dividend - gov_dividend;

			// ccb keeps the adjusted total for page 4, because totalIncome is recomputed without
			// the adjustments before page 3. In the example above ccb stays 125 while totalIncome
			// becomes 140.
			double ccb = totalIncome;

			// Counts every entry in Members, including members later skipped when K-1s are built.
			int mem = this.Members.Keys.Count;
			i565.c1_7 = Amended;
			// The box is ticked when foreign tax is under 0.01, which also covers zero and
			// negative values.
			i565.c3_1 = foreignTax < 0.01;
			i565.generated = true;

			// Page 1
			i565.f1_4 = i565.f2_201 = i565.f3_201 = i565.f4_201 = ClubName;
			i565.f1_5 = Street;
			i565.f1_7 = City;
			i565.f1_60 = Zip;
			i565.f1_58 = st[0];
			i565.f1_9 = st[1];
			i565.f2_202 = i565.f3_202 = i565.f4_202 = EIN;
			i565.f1_10 = FoundingDate.ToShortDateString();
			i565.f1_15 = mem + "";

		 	// Page 2
			i565.f2_18 = SchedB1Other;

			// Page 3
			totalIncome = interest + dividends + stcg + ltcg + fiveYearGain + otherIncome - expenses;
			// Amounts are split into two fields each by the CUtils helpers. The plain field holds
			// the amount from distributions, the "c" field the tf_ minus gov_ difference, and the
			// "t" field their sum.
			i565.f3_11 = CUtils.getIntPart(interest, true);
			i565.f3_12 = CUtils.getFloatPart(interest, true);
			i565.f3_13 = CUtils.getIntPart(dividends, true);
			i565.f3_14 = CUtils.getFloatPart(dividends, true);
			i565.f3_11c = CUtils.getIntPart(tf_interest - gov_interest, true);
			i565.f3_12c = CUtils.getFloatPart(tf_interest - gov_interest, true);
			i565.f3_13c = CUtils.getIntPart(tf_dividend - gov_dividend, true);
			i565.f3_14c = CUtils.getFloatPart(tf_dividend - gov_dividend, true);
			i565.f3_11t = CUtils.getIntPart(tf_interest - gov_interest + interest, true);
			i565.f3_12t = CUtils.getFloatPart(tf_interest - gov_interest + interest, true);
			i565.f3_13t = CUtils.getIntPart(tf_dividend - gov_dividend + dividends, true);
			i565.f3_14t = CUtils.getFloatPart(tf_dividend - gov_dividend + dividends, true);
			i565.f3_17 = CUtils.getIntPart(stcg, true);
			i565.f3_18 = CUtils.getFloatPart(stcg, true);
			i565.f3_19 = CUtils.getIntPart(stcg + ltcg + fiveYearGain, true);
			i565.f3_20 = CUtils.getFloatPart(stcg + ltcg + fiveYearGain, true);
			// The five-year gain is shown as one formatted string and blanked when it rounds to
			// zero, for example 0.004 gives "".
			i565.f3_75 = Format.Financial(fiveYearGain);
			if (System.Math.Round(fiveYearGain,2)==0) i565.f3_75 = "";

			i565.f3_21 = CUtils.getIntPart(otherIncome, true);
			i565.f3_22 = CUtils.getFloatPart(otherIncome, true);
			i565.f3_29 = CUtils.getIntPart(charity, true);
			i565.f3_30 = CUtils.getFloatPart(charity, true);
			i565.f3_33 = CUtils.getIntPart(expenses, true);
			i565.f3_34 = CUtils.getFloatPart(expenses, true);
			i565.f3_55 = CUtils.getIntPart(ordinaryIncome, true);
			i565.f3_56 = CUtils.getFloatPart(ordinaryIncome, true);

			i565.f3_55c = CUtils.getIntPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
			i565.f3_56c = CUtils.getFloatPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
			i565.f3_55t = CUtils.getIntPart(ordinaryIncome + tf_dividend - gov_dividend + tf_interest - gov_interest, true);
			i565.f3_56t = CUtils.getFloatPart(ordinaryIncome + tf_dividend - gov_dividend + tf_interest - gov_interest, true);

			i565.f3_57 = CUtils.getIntPart(puna, true);
			i565.f3_58 = CUtils.getFloatPart(puna, true);
			i565.f3_103 = CUtils.getIntPart(fctp, true);
			i565.f3_104 = CUtils.getFloatPart(fctp, true);
			// Same blanking rule as the five-year gain, applied to the report's TotalForTax.
			i565.f3_101 = Format.Financial(totalForTax);
			if (System.Math.Round(totalForTax,2)==0) i565.f3_101 = "";
			i565.f3_85 = CUtils.getIntPart(foreignTax, true);
			i565.f3_86 = CUtils.getFloatPart(foreignTax, true);
			i565.f3_91 = CUtils.getIntPart(taxFreeInterest, true);
			i565.f3_92 = CUtils.getFloatPart(taxFreeInterest, true);
			// Tax-free interest from the parameter enters the adjustment column negated; the total
			// column adds it to the distributed tax-free interest.
			i565.f3_91c = CUtils.getIntPart(- tf_interest, true);
			i565.f3_92c = CUtils.getFloatPart(- tf_interest, true);
			i565.f3_91t = CUtils.getIntPart(- tf_interest + taxFreeInterest, true);
			i565.f3_92t = CUtils.getFloatPart(- tf_interest + taxFreeInterest, true);

			i565.f3_93c = CUtils.getIntPart(- tf_dividend, true);
			i565.f3_94c = CUtils.getFloatPart(- tf_dividend, true);
			// The total column for tax-free dividends has no distributed amount to add, so it
			// equals the adjustment alone.
			i565.f3_93t = CUtils.getIntPart(- tf_dividend, true);
			i565.f3_94t = CUtils.getFloatPart(- tf_dividend, true);

			i565.f3_95 = CUtils.getIntPart(- nondeductibleExpenses, true);
			i565.f3_96 = CUtils.getFloatPart(- nondeductibleExpenses, true);
			i565.f3_97 = CUtils.getIntPart(lcd, true);
			i565.f3_98 = CUtils.getFloatPart(lcd, true);
			i565.f3_99 = CUtils.getIntPart(sd, true);
			i565.f3_100 = CUtils.getFloatPart(sd, true);

			// Page 4
			i565.f4_1 = CUtils.getIntPart(ccb, true);
			i565.f4_2 = CUtils.getFloatPart(ccb, true);

			i565.f4_1c = CUtils.getIntPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
			i565.f4_2c = CUtils.getFloatPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);

			i565.f4_1t = CUtils.getIntPart(ccb, true);
			i565.f4_2t = CUtils.getFloatPart(ccb, true);

			// SchedB1 values 2, 3 and 4 put the unadjusted total income on f4_10; every other
			// value puts it on f4_4.
			if (SchedB1 == 2 || SchedB1 == 3 || SchedB1 == 4) i565.f4_10 = Format.Financial(totalIncome);
			else i565.f4_4 = Format.Financial(totalIncome);

			// Fill K-1 Forms for each member:
			K1s = new ArrayList();

			// For each member
			foreach (int memID in Members.Keys)
			{
				// Each Members entry is cast to DistMember; the value must be of that type or the
				// cast throws.
				DistMember memb = (DistMember)Members[memID];
				C565K1 i = new C565K1();
				double tsu = totalStartUnits;
				double teu = totalEndUnits;
				// Tiny ending totals below 0.003 are treated as zero, so every member's ending
				// percentage becomes 0 instead of a huge ratio.
				if (teu < 0.00300) teu = 0;
				double tsup = totalStartUnitsPlusAnnounced;
				double teup = totalEndUnitsPlusAnnounced;
				if (teup < 0.00300) teup = 0;
				// Ownership percentages divide member units by club units, guarded against zero.
				// For example 25 of 200 starting units gives 12.5.
				double ppspp = tsu!=0 ? 100 * memb.StartUnits/tsu : 0;
				double ppepp = teu!=0 ? 100 * memb.EndUnits / teu : 0;
				double ppspa = (tsup!=0) ? 100 * memb.StartUnitsPlusAnnounced / tsup : 0;
				double ppepa = (teup!=0) ? 100 * memb.EndUnitsPlusAnnounced / teup : 0;
				// The tf_ and gov_ parameters are shared out by the ending percentage. For example
				// tf_interest 1000 and ppepp 12.5 give 125.
				double tf_interest_pp = tf_interest * ppepp / 100;
				double tf_dividend_pp = tf_dividend * ppepp / 100;
				double gov_interest_pp = gov_interest * ppepp / 100;
				double gov_dividend_pp = gov_dividend * ppepp / 100;

				// The club-level variables are overwritten with this member's allocations, so
				// after the loop they no longer hold club totals.
				interest = GetMemberAllocation(memID,TAccount.DIST_INTEREST);
				dividends = GetMemberAllocation(memID,TAccount.DIST_DIVIDEND)+GetMemberAllocation(memID,TAccount.DIST_MMDIVIDEND);
				stcg = GetMemberAllocation(memID,TAccount.DIST_US_STCG);
				ltcg = GetMemberAllocation(memID,TAccount.DIST_US_LTCG);
				fiveYearGain = GetMemberAllocation(memID,TAccount.DIST_US_5YCG);
				otherIncome = GetMemberAllocation(memID,TAccount.DIST_INCOME);
				charity = -GetMemberAllocation(memID,TAccount.DIST_CHARITY);
				expenses = -GetMemberAllocation(memID,TAccount.DIST_EXPENSE);
				ordinaryIncome = interest + dividends + otherIncome;
				puna = expenses;
				// TotalForTax is prorated by the ending percentage, unlike the other amounts,
				// which come from per-member allocations.
				totalForTax = TotalForTax * ppepp / 100;
				fctp = 0;
				foreignTax = -GetMemberAllocation(memID,TAccount.DIST_FOREIGN_TAX);
				taxFreeInterest = GetMemberAllocation(memID,TAccount.DIST_TAX_FREE_INTEREST);
				nondeductibleExpenses = GetMemberAllocation(memID,TAccount.DIST_EXPENSE_NODEDUCT);
				lcd = memb.CashWithdrawn;
				sd = memb.StockWithdrawn;

				// A member whose percentages and amounts are all within 0.00001 of zero gets no
				// K-1.
				if (Math.Abs(ppspp) < 0.00001 && Math.Abs(ppepp) < 0.00001 
					&& Math.Abs(ppspa) < 0.00001 && Math.Abs(ppepa) < 0.00001 
					&& Math.Abs(interest) < 0.00001 && Math.Abs(dividends) < 0.00001 
					&& Math.Abs(stcg) < 0.00001 && Math.Abs(ltcg) < 0.00001 
					&& Math.Abs(fiveYearGain) < 0.00001 && Math.Abs(otherIncome) < 0.00001 
					&& Math.Abs(charity) < 0.00001 && Math.Abs(expenses) < 0.00001 
					&& Math.Abs(ordinaryIncome) < 0.00001 && Math.Abs(puna) < 0.00001 
					&& Math.Abs(totalForTax) < 0.00001 && Math.Abs(fctp) < 0.00001 
					&& Math.Abs(foreignTax) < 0.00001 && Math.Abs(taxFreeInterest) < 0.00001 
					&& Math.Abs(nondeductibleExpenses) < 0.00001 && Math.Abs(lcd) < 0.00001 
					&& Math.Abs(sd) < 0.00001) continue;

				if (memb.Withdrawn) i.c1_7 = true;
			
				string lastname, ssn, street, citystatezip, ccsz;
				
				// Despite its name, lastname holds the full name as "First Last".
				lastname = memb.FirstName + " " + memb.LastName;
				
				street = memb.Street1 + " " + memb.Street2;
				citystatezip = memb.City + " " + memb.State + " " + memb.Zip;
				ssn = memb.SSN;
				// When the member record's SSN is an empty string, the SSN supplied for that
				// member ID in ssnmembers is used instead.
				if (ssn=="" && ssnmembers.ContainsKey (memID)) 
					ssn = (string)ssnmembers[memID];
				ccsz = ClubName;
				string vstreet = Street;
				string vccsz = City + "  " + State + " " + Zip;

				// The form label combines the full name and SSN, for example "Ann Lee , 123".
				i.userName = lastname + " , " + ssn;
				i.f1_6 = ssn;
				i.f1_7 = lastname;
				i.f1_8 = street;
				i.f1_9 = citystatezip;
				i.f1_4 = st[0];
				i.f1_5 = st[1];
				i.f1_10 = ccsz;
				i.f1_11 = vstreet;
				i.f1_12 = vccsz;
				// Percentages are rounded to two decimals and always printed, for example 12.5
				// becomes "12.50". f1_13/f1_14 and f1_16/f1_17 receive the same starting and
				// ending values.
				i.f1_13 = System.Math.Round(ppspp,2).ToString("0.00");
				i.f1_14 = System.Math.Round(ppspp,2).ToString("0.00");
				i.f1_15 = System.Math.Round(ppspa,2).ToString("0.00");
				i.f1_16 = System.Math.Round(ppepp,2).ToString("0.00");
				i.f1_17 = System.Math.Round(ppepp,2).ToString("0.00");
				i.f1_18 = System.Math.Round(ppepa,2).ToString("0.00");
				// Each amount field is blanked when it rounds to zero at two decimals, otherwise
				// printed with two decimals.
				i.f1_33 = System.Math.Round(interest, 2) != 0 ? System.Math.Round(interest,2).ToString("0.00") : "";
				i.f1_34 = System.Math.Round(dividends, 2) != 0 ? System.Math.Round(dividends,2).ToString("0.00") : "";
				i.f1_33c = System.Math.Round(tf_interest_pp - gov_interest_pp,2) != 0 ? System.Math.Round(tf_interest_pp - gov_interest_pp,2).ToString("0.00") : "";
				i.f1_34c = System.Math.Round(tf_dividend_pp - gov_dividend_pp,2) != 0 ? System.Math.Round(tf_dividend_pp - gov_dividend_pp,2).ToString("0.00") : "";
				i.f1_33t = (System.Math.Round(interest + tf_interest_pp - gov_interest_pp,2)) != 0 ? System.Math.Round(interest + tf_interest_pp - gov_interest_pp,2).ToString("0.00"):"";
				i.f1_34t = (System.Math.Round(dividends + tf_dividend_pp - gov_dividend_pp,2)) != 0 ? System.Math.Round(dividends + tf_dividend_pp - gov_dividend_pp,2).ToString("0.00"):"";
				i.f1_36 = (System.Math.Round(stcg,2)) != 0 ? System.Math.Round(stcg,2).ToString("0.00"):"";
				i.f1_38 = (System.Math.Round(stcg + ltcg + fiveYearGain,2)) != 0 ? System.Math.Round(stcg + ltcg + fiveYearGain,2).ToString("0.00"):"";
				i.f1_37 = (System.Math.Round(fiveYearGain,2)) != 0 ? System.Math.Round(fiveYearGain,2).ToString("0.00"):"";
				i.f1_39 = (System.Math.Round(otherIncome,2)) != 0 ? System.Math.Round(otherIncome,2).ToString("0.00"):"";
				i.f1_43 = (System.Math.Round(charity,2)) != 0 ? System.Math.Round(charity,2).ToString("0.00"):"";
				i.f1_45 = (System.Math.Round(expenses,2)) != 0 ? System.Math.Round(expenses,2).ToString("0.00"):"";

				// Page 2

				i.f2_2 = (System.Math.Round(ordinaryIncome,2)) != 0 ? System.Math.Round(ordinaryIncome,2).ToString("0.00"):"";
				// The "c" and "t" columns follow the same pattern as on the 565, using this
				// member's prorated tf_ and gov_ amounts.
				i.f2_2c = (System.Math.Round(tf_interest_pp - gov_interest_pp + tf_dividend_pp - gov_dividend_pp,2)) != 0 ? System.Math.Round(tf_interest_pp - gov_interest_pp + tf_dividend_pp - gov_dividend_pp,2).ToString("0.00"):"";
				i.f2_2t = (System.Math.Round(ordinaryIncome + tf_interest_pp - gov_interest_pp + tf_dividend_pp - gov_dividend_pp,2)) != 0 ? System.Math.Round(ordinaryIncome + tf_interest_pp - gov_interest_pp + tf_dividend_pp - gov_dividend_pp,2).ToString("0.00"):"";

				i.f2_3 = (System.Math.Round(puna,2)) != 0 ? System.Math.Round(puna,2).ToString("0.00"):"";
				i.f2_14 = (System.Math.Round(fctp,2)) != 0 ? System.Math.Round(fctp,2).ToString("0.00"):"";
				i.f2_15 = (System.Math.Round(totalForTax,2)) != 0 ? System.Math.Round(totalForTax,2).ToString("0.00"):"";
				i.f2_23 = (System.Math.Round(foreignTax,2)) != 0 ? System.Math.Round(foreignTax,2).ToString("0.00"):"";
				i.f2_27 = (System.Math.Round(taxFreeInterest,2)) != 0 ? System.Math.Round(taxFreeInterest,2).ToString("0.00"):"";
				i.f2_27c = (System.Math.Round(- tf_interest_pp,2)) != 0 ? System.Math.Round(- tf_interest_pp,2).ToString("0.00"):"";
				i.f2_27t = (System.Math.Round(- tf_interest_pp + taxFreeInterest,2)) != 0 ? System.Math.Round(- tf_interest_pp + taxFreeInterest,2).ToString("0.00"):"";
				i.f2_28c = (System.Math.Round(- tf_dividend_pp,2)) != 0 ? System.Math.Round(- tf_dividend_pp,2).ToString("0.00"):"";
				// As on the 565, the total column for tax-free dividends equals the adjustment
				// alone.
				i.f2_28t = (System.Math.Round(- tf_dividend_pp,2)) != 0 ? System.Math.Round(- tf_dividend_pp,2).ToString("0.00"):"";
				i.f2_29 = (System.Math.Round(-nondeductibleExpenses,2)) != 0 ? System.Math.Round(-nondeductibleExpenses,2).ToString("0.00"):"";
				i.f2_30 = (System.Math.Round(lcd,2)) != 0 ? System.Math.Round(lcd,2).ToString("0.00"):"";
				i.f2_31 = (System.Math.Round(sd,2)) != 0 ? System.Math.Round(sd,2).ToString("0.00"):"";

				// SchedB1 values 3 and 4 switch c1_1 to c1_3, and value 2 switches it to c1_2.
				// Other values leave these flags as C565K1 initializes them.
				if (SchedB1 == 3 || SchedB1 == 4)
				{
					i.c1_1 = false;
					i.c1_3 = true;
				}
				else if (SchedB1 == 2) 
				{
					i.c1_1 = false;
					i.c1_2 = true;
				}

				// Foreign-tax box is ticked whenever the member's foreign tax rounds to a nonzero
				// amount.
				i.c2_1 = (System.Math.Round(foreignTax,2) != 0);

				if (Amended) i.c1_8 = true;

				// The withdrawn flag is assigned from memb.Withdrawn, so it ends false for members
				// who have not withdrawn.
				i.c1_7 = memb.Withdrawn;
				// Residency comes from the residents table keyed by member ID, and exactly one of
				// c1_9 and c1_10 is ticked.
				i.c1_10 = residents.ContainsKey (memID);
				i.c1_9 = !i.c1_10;
				// The member ID travels with the form so the saved K-1 row can be tied to its
				// member.
				i.memId = memID;
				
				K1s.Add (i);
			}
		}
	}
}
