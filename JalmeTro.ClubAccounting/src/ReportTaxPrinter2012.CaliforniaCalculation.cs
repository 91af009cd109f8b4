/*
 * Computes the club's California partnership return (a C565 form, a Schedule D and one C565K1
 * share statement per member) from what Load puts into a C1065 and a Schedule D object and from
 * the shared Allocations distribution records, then saves it. The CalculateReportCA overload
 * without out parameters first calls the overload that builds all three objects, and only then
 * deletes the club's saved rows and inserts the new ones in one transaction. Form totals sum
 * Allocations by distribution type, member figures sum them by type and member id, and member
 * percentages divide each member's units by the class-wide unit totals. Two query helpers report
 * whether the period had a withdrawal and whether the club's balances emptied during the following
 * year.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	public partial class ReportTaxPrinter2012 : Report
	{
		/// <summary>
		/// Sums the amount of every allocation record of the given distribution type across all
		/// members; with no matching records the result is 0.
		/// </summary>
		private double GetDistributionTotal(int DistType)
		{
			double Ret = 0;

			foreach(CDistRecord D in Allocations)
				if (D.type == DistType) Ret += D.amount;
			return Ret;
		}

		/// <summary>
		/// Same sum as GetDistributionTotal but restricted to one member id, so summing this over
		/// all members of a type gives that type's total.
		/// </summary>
		private double GetMemberAllocation(int Member, int DistType)
		{
			double Ret = 0;

			foreach(CDistRecord D in Allocations)
				if (D.type == DistType && D.member == Member) Ret += D.amount;
			return Ret;
		}

		/// <summary>
		/// Stops at the first record for the member, so the cost is linear only when the member has
		/// no allocations.
		/// </summary>
		private bool MemberHasAllocations(int Member)
		{
			foreach(CDistRecord D in Allocations)
				if (D.member == Member) return true;
			return false;
		}

		public bool IsThereAWithdrawalThisYear()
		{
			// The start date is exclusive and the end date inclusive, so a withdrawal dated
			// exactly on StartDate is not counted; both withdrawal and withdrawal-payment
			// transaction types count.
			IDbCommand cmd =
				club.DB.Cmd(
					"select count(*) as num_of_withd " +
					"  from " + club.DB.Prefix + "ICA_TRANSACTION " +
					"  where ctx_club = 		@club and" +
					"        ctx_date > 		@start_date and" +
					"        ctx_date <= 		@end_date and" +
					"        ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_PAYMENT + ")");

			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);

			int num_of_withdrawals = 0;

			// The count query yields one row, so the loop reads it once; the reader is disposed in
			// the finally block even if the read or cast throws.
			IDataReader dr = cmd.ExecuteReader();
			try
			{
				while (dr.Read())
				{
					num_of_withdrawals = (int)dr["num_of_withd"];
				}
			}
			finally { if (dr != null) dr.Dispose(); }

			if (num_of_withdrawals > 0)	return true;
			else						return false;
		}

		/// <summary>
		/// Returns true only when at least one member held a balance at the first hard-coded year
		/// end and no member holds one at the next; e.g. balances 500 and 0 then 0 and 0 give true,
		/// while all-zero balances in the first year give false.
		/// </summary>
		public static bool ClubDissolvedNextYear(Club club)
		{
			// Balances at or below 0.0001 count as zero, which absorbs floating-point residue.
			bool AlwaysZero = true;
			foreach(Member m in club.loadAllMembers(new DateTime(2012,12,31)))
			{
				if (m.Balance > 0.0001)
					AlwaysZero = false;
			}
			// A club that already held nothing at the first year end is not reported as dissolving
			// in the next.
			if (AlwaysZero) return false;
			foreach(Member m in club.loadAllMembers(new DateTime(2013,12,31)))
			{
				if (m.Balance > 0.0001)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Replaces all saved 2012 California return data for the club: the return, Schedule D and
		/// the share statements are computed first, then the existing rows are deleted and the new
		/// ones inserted together.
		/// </summary>
		public void CalculateReportCA(
			string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime FoundingDate,
			int SchedB1, string SchedB1Other, bool SchedB2, bool SchedB3, bool SchedB4, bool SchedB5, bool SchedB6,
			bool SchedB7, bool SchedB8, bool SchedB9, bool SchedB10, bool SchedB11, bool SchedB12, bool SchedB13,
			bool Amended, double gov_interest, double gov_dividend, double tf_interest, double tf_dividend,
			Hashtable ssnmembers, Hashtable residents)
		{
			C565		c565;
			CSchedD		schedD;
			ArrayList	k1s;

			// The computation runs before the transaction opens, so a failure here leaves the
			// saved return as it was.
			CalculateReportCA(
				ClubName, EIN, Street, City, State, Zip, FoundingDate, SchedB1, SchedB1Other,
				SchedB2, SchedB3, SchedB4, SchedB5, SchedB6, SchedB7, SchedB8, SchedB9, SchedB10, SchedB11, SchedB12, SchedB13,
				Amended, gov_interest, gov_dividend, tf_interest, tf_dividend, ssnmembers, residents,
				out c565, out schedD, out k1s);
			// The deletions and the inserts run inside this transaction and commit or roll back
			// together.
			using (club.DB.BeginTran())
			{
				{
					// Every delete is limited to this club's id, so other clubs' saved returns
					// stay untouched; all six tables are cleared before any insert, so a rerun
					// never leaves old and new rows side by side.
					IDbCommand cmd = club.DB.Cmd(
						"delete from " + club.DB.Prefix + "ICA_TAX12_CA_565_ATT2 " +
						"        where tca6_club =      @club");
					club.DB.Param(cmd, "@club", club.ID);
					cmd.ExecuteNonQuery();
				}
				{
					IDbCommand cmd = club.DB.Cmd(
						"delete from " + club.DB.Prefix + "ICA_TAX12_CA_565_ATT1 " +
						"        where tca5_club =      @club");
					club.DB.Param(cmd, "@club", club.ID);
					cmd.ExecuteNonQuery();
				}
				{
					IDbCommand cmd = club.DB.Cmd(
						"delete from " + club.DB.Prefix + "ICA_TAX12_CA_SCHED_D_ATT " +
						"      where tca4_club =      @club");
					club.DB.Param(cmd, "@club", club.ID);
					cmd.ExecuteNonQuery();
				}
				{
					IDbCommand cmd = club.DB.Cmd(
						"delete from " + club.DB.Prefix + "ICA_TAX12_CA_SCHED_D " +
						"          where tca3_club =      @club");
					club.DB.Param(cmd, "@club", club.ID);
					cmd.ExecuteNonQuery();
				}
				{
					IDbCommand cmd = club.DB.Cmd(
						"delete from " + club.DB.Prefix + "ICA_TAX12_CA_K1 " +
						"               where tca2_club =      @club");
					club.DB.Param(cmd, "@club", club.ID);
					cmd.ExecuteNonQuery();
				}
				{
					IDbCommand cmd = club.DB.Cmd(
						"delete from " + club.DB.Prefix + "ICA_TAX12_CA_565 " +
						"              where tca1_club =      @club");
					club.DB.Param(cmd, "@club", club.ID);
					cmd.ExecuteNonQuery();
				}
				// The share statements are inserted one by one, so the saved row count matches the
				// number of C565K1 objects the calculation kept, not the member count.
				Insert565_CA(c565);
				InsertSchedD_CA(schedD);
				foreach(C565K1 k in k1s)
					InsertK1_CA(k);
				club.DB.CommitTran();
			}
		}

		public void CalculateReportCA(
			string ClubName, string EIN, string Street, string City, string State, string Zip, DateTime FoundingDate,
			int SchedB1, string SchedB1Other, bool SchedB2, bool SchedB3, bool SchedB4, bool SchedB5, bool SchedB6,
			bool SchedB7, bool SchedB8, bool SchedB9, bool SchedB10, bool SchedB11, bool SchedB12, bool SchedB13,
			bool Amended, double gov_interest, double gov_dividend, double tf_interest, double tf_dividend,
			Hashtable ssnmembers, Hashtable residents,
			out C565		i565,
			out CSchedD		SchedD,
			out ArrayList		K1s)
		{
			C1065		c1065 = new C1065();

			SchedD = new CSchedD();
			// Load fills both objects; the C1065 record lists are copied into the C565 below and
			// SchedD is returned after its header fields are set here.
			Load(c1065, SchedD, true);

			// Keeps only digits of the EIN, then splits after the second: "12-3456789" gives "12"
			// and "3456789". With fewer than two digits both parts stay empty; with exactly two
			// the second part is empty.
			string[] EINparts = new string[] { "", "" };
			string E = "";
			foreach(char c in EIN)
				if (c >= '0' && c <= '9') E += c;
			if (E.Length >= 2) EINparts[0] = E.Substring(0, 2);
			if (E.Length > 2) EINparts[1] = E.Substring(2);

			if (Amended) SchedD.amended = "amended";
			SchedD.club_name		= ClubName;
			SchedD.tin0 = EINparts[0];
			SchedD.tin1 = EINparts[1];

			i565 = new C565();

			foreach(C1065aux1record c in c1065.i4f.records) i565.i4f.addRecord(c.a,c.b,c.c);
			foreach(C1065aux1record c in c1065.i10.records) i565.i10.addRecord(c.a,c.b,c.c);
			foreach(C1065aux1record c in c1065.i22.records) i565.i22.addRecord(c.a,c.b,c.c);
			foreach(C1065aux2record c in c1065.i23.records) i565.i23.addRecord(c.a,c.b,c.c,c.d,c.e,c.f);

			#region Schedule B

			// Values 1 to 5 each tick one box; any other value, including 0 or 6, ticks c2_15.
			if (SchedB1==1)
				i565.c2_10 = true;
			else if (SchedB1==2)
				i565.c2_11 = true;
			else if (SchedB1==3)
				i565.c2_12 = true;
			else if (SchedB1==4)
				i565.c2_13 = true;
			else if (SchedB1==5)
				i565.c2_14 = true;
			else
				i565.c2_15 = true;
 
			// Each answer ticks exactly one box of its yes/no pair, so a false answer is recorded
			// explicitly rather than left unticked.
			if (SchedB2) i565.c2_40 = true; else i565.c2_60 = true; 
			if (SchedB3) i565.c2_41 = true; else i565.c2_61 = true; 
			if (SchedB4) i565.c2_42 = true; else i565.c2_62 = true; 
			if (SchedB5) i565.c2_44 = true; else i565.c2_64 = true; 
			if (SchedB6) i565.c2_45 = true; else i565.c2_65 = true; 
			if (SchedB7) i565.c2_46 = true; else i565.c2_66 = true; 
			if (SchedB8) i565.c2_47 = true; else i565.c2_67 = true; 
			if (SchedB9) i565.c2_48 = true; else i565.c2_68 = true; 
			if (SchedB10)i565.c2_49 = true; else i565.c2_69 = true; 
			if (SchedB11)i565.c2_50 = true; else i565.c2_70 = true; 
			if (SchedB12)i565.c2_51 = true; else i565.c2_71 = true; 
			if (SchedB13)i565.c2_54 = true; else i565.c2_74 = true; 
 
			#endregion

			#region Section 1

			// Net assets at EndDate are security cost basis plus account balances; e.g. 450000 in
			// securities and 200000 in cash give 650000, which ticks c2_29 instead of c2_19.
			double NetAssets = 0;
			foreach(Security sec in club.loadAllSecurities(EndDate))
				NetAssets += sec.cost_basis;
			foreach(CAccount acc in club.loadAllAccounts(EndDate, true, false, false))
				NetAssets += acc.balance;
			if (NetAssets < 600000) i565.c2_19 = true; else i565.c2_29 = true;

			double totalInterest		= GetDistributionTotal(TAccount.DIST_INTEREST);
			double totalIndivDividends	= GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double totalUST				= GetDistributionTotal(TAccount.DIST_US_STCG);
			double totalUSTL			= GetDistributionTotal(TAccount.DIST_US_LTCG);
			double totalUSTLFived		= GetDistributionTotal(TAccount.DIST_US_5YCG);
			double totalInInCa			= GetDistributionTotal(TAccount.DIST_INCOME);
			// Charity, expenses and foreign tax are negated, so an allocation total of -150 is
			// written as 150.
			double totalCharity			= -GetDistributionTotal(TAccount.DIST_CHARITY);
			double totalAdminExpenses	= -GetDistributionTotal(TAccount.DIST_EXPENSE);

			double totalA1	= totalInterest + totalIndivDividends + totalInInCa;
			double totalB1	= totalAdminExpenses;

			double totalC1	= TotalForTax;
			double totalD1	= 0d;
			double totalE1	= -GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
			double totalF1	= GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			double totalG1	= GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
			double totalH1	= TotalCashWithdrawn;
			double totalI1	= TotalStockWithdrawn;

			// This first total includes the California adjustments (tax-free minus government
			// amounts) and is kept in totalMax before totalIrs is reassigned below without them;
			// swapping the two steps would drop the adjustments from the Part IV amount.
			double totalIrs		= totalInterest + totalIndivDividends + totalUST + totalUSTL + totalUSTLFived
								+ totalInInCa - totalAdminExpenses
				+ tf_interest - gov_interest + tf_dividend - gov_dividend;
			double totalMax		= totalIrs;

			// N counts every member key, including members who later get no share statement
			// because all their figures are zero.
			int N = Members.Keys.Count;

			i565.c1_1 = (FoundingDate.Year == 2012);
			i565.c1_3 = true;
			// c1_3 stays ticked only if no member has a balance above 0.001 at EndDate.
			foreach(Member m in club.loadAllMembers(EndDate))
				if (m.Balance > 0.001)
					i565.c1_3 = false;
			i565.c1_7 = Amended;

			// The foreign-tax box is ticked when the negated foreign tax is under one cent.
			i565.c3_1 = totalE1 < 0.01;

			i565.generated = true;
			i565.f1_4 = i565.f2_201 = i565.f3_201 = i565.f4_201 = ClubName;
			i565.f1_5 = Street;
			i565.f1_7 = City;
			i565.f1_60 = Zip;
			i565.f1_58 = EINparts[0];
			i565.f1_9 = EINparts[1];
			i565.f2_202 = i565.f3_202 = i565.f4_202 = EIN;
			i565.f1_10 = FoundingDate.ToShortDateString();
			i565.f1_15 = N + "";
			i565.f2_18 = SchedB1Other;
			totalIrs = totalInterest + totalIndivDividends + totalUST + totalUSTL + totalUSTLFived + totalInInCa
				- totalAdminExpenses; // with gov, without tf
			// Each amount is split by CUtils into an integer field and a fraction field; the plain
			// fields hold the allocation totals, the c fields the adjustment and the t fields
			// their sum.
			i565.f3_11=CUtils.getIntPart(totalInterest, true);
			i565.f3_12=CUtils.getFloatPart(totalInterest, true);
			i565.f3_13=CUtils.getIntPart(totalIndivDividends, true);
			i565.f3_14=CUtils.getFloatPart(totalIndivDividends, true);

			// Example: interest 1000, tf_interest 200 and gov_interest 50 give 150 in f3_11c and
			// 1150 in f3_11t.
			i565.f3_11c=CUtils.getIntPart(tf_interest - gov_interest, true);
			i565.f3_12c=CUtils.getFloatPart(tf_interest - gov_interest, true);
			i565.f3_13c=CUtils.getIntPart(tf_dividend - gov_dividend, true);
			i565.f3_14c=CUtils.getFloatPart(tf_dividend - gov_dividend, true);

			i565.f3_11t=CUtils.getIntPart(tf_interest - gov_interest + totalInterest, true);
			i565.f3_12t=CUtils.getFloatPart(tf_interest - gov_interest + totalInterest, true);
			i565.f3_13t=CUtils.getIntPart(tf_dividend - gov_dividend + totalIndivDividends, true);
			i565.f3_14t=CUtils.getFloatPart(tf_dividend - gov_dividend + totalIndivDividends, true);

			i565.f3_17=CUtils.getIntPart(totalUST, true);
			i565.f3_18=CUtils.getFloatPart(totalUST, true);
			i565.f3_19=CUtils.getIntPart(totalUSTL + totalUSTLFived, true);
			i565.f3_20=CUtils.getFloatPart(totalUSTL + totalUSTLFived, true);
			// The five-year gain and TotalForTax fields are left blank when the amount rounds to
			// zero cents instead of showing a zero amount.
			i565.f3_75 = Format.Financial(totalUSTLFived);
			if (Math.Round(totalUSTLFived, 2) == 0)
				i565.f3_75 = "";

			i565.f3_21=CUtils.getIntPart(totalInInCa, true);
			i565.f3_22=CUtils.getFloatPart(totalInInCa, true);

			i565.f3_29=CUtils.getIntPart(totalCharity, true);
			i565.f3_30=CUtils.getFloatPart(totalCharity, true);

			i565.f3_33=CUtils.getIntPart(totalAdminExpenses, true);
			i565.f3_34=CUtils.getFloatPart(totalAdminExpenses, true);

			i565.f3_55=CUtils.getIntPart(totalA1, true);
			i565.f3_56=CUtils.getFloatPart(totalA1, true);
			i565.f3_55c=CUtils.getIntPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
			i565.f3_56c=CUtils.getFloatPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
			i565.f3_55t=CUtils.getIntPart(totalA1 + tf_dividend - gov_dividend + tf_interest - gov_interest, true);
			i565.f3_56t=CUtils.getFloatPart(totalA1 + tf_dividend - gov_dividend + tf_interest - gov_interest, true);

			i565.f3_57=CUtils.getIntPart(totalB1, true);
			i565.f3_58=CUtils.getFloatPart(totalB1, true);

			i565.f3_103=CUtils.getIntPart(totalD1, true);
			i565.f3_104=CUtils.getFloatPart(totalD1, true);

			i565.f3_101 = Format.Financial(totalC1);
			if (Math.Round(totalC1, 2) == 0)
				i565.f3_101 = "";

			i565.f3_85=CUtils.getIntPart(totalE1, true);
			i565.f3_86=CUtils.getFloatPart(totalE1, true);

			i565.f3_91=CUtils.getIntPart(totalF1, true);
			i565.f3_92=CUtils.getFloatPart(totalF1, true);

			// Tax-free interest and dividends appear negated in the adjustment columns.
			i565.f3_91c=CUtils.getIntPart(-tf_interest, true);
			i565.f3_92c=CUtils.getFloatPart(-tf_interest, true);
			i565.f3_91t=CUtils.getIntPart(-tf_interest + totalF1, true);
			i565.f3_92t=CUtils.getFloatPart(-tf_interest + totalF1, true);

			i565.f3_93c=CUtils.getIntPart(-tf_dividend, true);
			i565.f3_94c=CUtils.getFloatPart(-tf_dividend, true);
			i565.f3_93t=CUtils.getIntPart(-tf_dividend, true);
			i565.f3_94t=CUtils.getFloatPart(-tf_dividend, true);

			i565.f3_95=CUtils.getIntPart(-totalG1, true);
			i565.f3_96=CUtils.getFloatPart(-totalG1, true);

			i565.f3_97=CUtils.getIntPart(totalH1, true);
			i565.f3_98=CUtils.getFloatPart(totalH1, true);

			i565.f3_99=CUtils.getIntPart(totalI1, true);
			i565.f3_100=CUtils.getFloatPart(totalI1, true);

			i565.f4_1=CUtils.getIntPart(totalIrs, true);
			i565.f4_2=CUtils.getFloatPart(totalIrs, true);
			i565.f4_1c=CUtils.getIntPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
			i565.f4_2c=CUtils.getFloatPart(tf_dividend - gov_dividend + tf_interest - gov_interest, true);
			i565.f4_1t=CUtils.getIntPart(totalIrs + tf_dividend - gov_dividend + tf_interest - gov_interest, true);
			i565.f4_2t=CUtils.getFloatPart(totalIrs + tf_dividend - gov_dividend + tf_interest - gov_interest, true);

			// SchedB1 values 2, 3 and 4 put the adjusted total into f4_10; every other value,
			// including the fallback case of the Schedule B question, uses f4_4.
			if (SchedB1 == 2 || SchedB1 == 3 || SchedB1 == 4) // for withdraws bigger 1 year we need rather Part IV field 10 than Part IV field 4
				i565.f4_10 = Format.Financial(totalMax);
			else
				i565.f4_4 = Format.Financial(totalMax);
			#endregion

			K1s = new ArrayList();
			foreach(int id in Members.Keys)
			{
				DistMember m = (DistMember)Members[id];

				C565K1 k1 = new C565K1();

				// The unit totals are read fresh for each member; end totals below 0.003 are
				// treated as zero so the end percentages become 0 instead of dividing by a
				// near-zero total.
				double BigStart = totalStartUnits;
				double BigEnd = totalEndUnits;
				if (BigEnd < 0.003) BigEnd = 0;

				double BigGStart = totalStartUnitsPlusAnnounced;
				double BigGEnd = totalEndUnitsPlusAnnounced;
				if (BigGEnd < 0.003) BigGEnd = 0;

				// Percentages are member units times 100 over the total: 25 of 200 units gives
				// 12.5. A zero total gives 0 rather than a division by zero.
				double pStart = BigStart==0 ? 0 : 100*m.StartUnits/BigStart;
				double pEnd = BigEnd==0 ? 0 : 100*m.EndUnits/BigEnd;
				double pGStart = BigGStart==0 ? 0 : 100*m.StartUnitsPlusAnnounced/BigGStart;
				double pGEnd = BigGEnd==0 ? 0 : 100*m.EndUnitsPlusAnnounced/BigGEnd;

				// The member's share of each California adjustment is prorated by the
				// end-of-period percentage: tf_interest 400 at pEnd 12.5 gives 50.
				double n55c = tf_interest * pEnd / 100;
				double n56c = tf_dividend * pEnd / 100;
				double n33c = gov_interest * pEnd / 100;
				double n34c = gov_dividend * pEnd / 100;

				double mTotalInterest		= GetMemberAllocation(id, TAccount.DIST_INTEREST);
				double mTotalIndivDividends	= GetMemberAllocation(id, TAccount.DIST_DIVIDEND) + GetMemberAllocation(id, TAccount.DIST_MMDIVIDEND);
				double mTotalUST				= GetMemberAllocation(id, TAccount.DIST_US_STCG);
				double mTotalUSTL			= GetMemberAllocation(id, TAccount.DIST_US_LTCG);
				double mTotalUSTLFived		= GetMemberAllocation(id, TAccount.DIST_US_5YCG);
				double mTotalInInCa			= GetMemberAllocation(id, TAccount.DIST_INCOME);
				double mTotalCharity			= -GetMemberAllocation(id, TAccount.DIST_CHARITY);
				double mTotalAdminExpenses	= -GetMemberAllocation(id, TAccount.DIST_EXPENSE);

				double mA1	= mTotalInterest + mTotalIndivDividends + mTotalInInCa;
				double mB1	= mTotalAdminExpenses;

				// TotalForTax is prorated by the end percentage, while the other member figures
				// come directly from that member's allocation records.
				double mC1	= TotalForTax * pEnd / 100;
				double mD1	= 0d;
				double mE1	= -GetMemberAllocation(id, TAccount.DIST_FOREIGN_TAX);
				double mF1	= GetMemberAllocation(id, TAccount.DIST_TAX_FREE_INTEREST);
				double mG1	= GetMemberAllocation(id, TAccount.DIST_EXPENSE_NODEDUCT);
				double mH1	= m.CashWithdrawn;
				double mI1	= m.StockWithdrawn;

				// A share statement is built only if some percentage or amount reaches 0.00001 in
				// magnitude; members with every figure below that are skipped and added to K1s by
				// no path.
				if	(
					Math.Abs(pStart) >= 0.00001 ||
					Math.Abs(pEnd) >= 0.00001 ||
					Math.Abs(pGStart) >= 0.00001 ||
					Math.Abs(pGEnd) >= 0.00001 ||
					Math.Abs(mTotalInterest) >= 0.00001 ||
					Math.Abs(mTotalIndivDividends) >= 0.00001 ||
					Math.Abs(mTotalUST) >= 0.00001 ||
					Math.Abs(mTotalUSTL) >= 0.00001 ||
					Math.Abs(mTotalUSTLFived) >= 0.00001 ||
					Math.Abs(mTotalInInCa) >= 0.00001 ||
					Math.Abs(mTotalCharity) >= 0.00001 ||
					Math.Abs(mTotalAdminExpenses) >= 0.00001 ||
					Math.Abs(mA1) >= 0.00001 ||
					Math.Abs(mB1) >= 0.00001 ||
					Math.Abs(mC1) >= 0.00001 ||
					Math.Abs(mD1) >= 0.00001 ||
					Math.Abs(mE1) >= 0.00001 ||
					Math.Abs(mF1) >= 0.00001 ||
					Math.Abs(mG1) >= 0.00001 ||
					Math.Abs(mH1) >= 0.00001 ||
					Math.Abs(mI1) >= 0.00001
					)
				{
					bool Withdrawn = m.Withdrawn;
					string userName = m.FirstName + " " + m.LastName;
					string resAddr = m.Street1 + " " + m.Street2;
					string resCtSt = m.City + " " + m.State + " " + m.Zip;
					string ssn = m.SSN;
					// Only an empty SSN on the member falls back to the ssnmembers table keyed by
					// member id; a member id absent from that table leaves the SSN empty.
					if (ssn == "" && ssnmembers.ContainsKey(id)) ssn = (string)ssnmembers[id];

					string clubname = ClubName;
					string clubaddress = Street;
					string clubctst = City + "  " + State + " " + Zip;

					k1.userName = userName + " , " + CUtils.formatSSN(ssn);

					k1.f1_6 = ssn;
					k1.f1_7 = userName;
					k1.f1_8 = resAddr;
					k1.f1_9 = resCtSt;
					k1.f1_4 = EINparts[0];
					k1.f1_5 = EINparts[1];
					k1.f1_10 = clubname;
					k1.f1_11 = clubaddress;
					k1.f1_12 = clubctst;
					// Percentages are always written with two decimals, so a zero share shows
					// "0.00"; f1_13/f1_14 and f1_16/f1_17 each repeat the same value.
					k1.f1_13 = Math.Round(pStart, 2).ToString("0.00");
					k1.f1_14 = Math.Round(pStart, 2).ToString("0.00");
					k1.f1_15 = Math.Round(pGStart, 2).ToString("0.00");
					k1.f1_16 = Math.Round(pEnd, 2).ToString("0.00");
					k1.f1_17 = Math.Round(pEnd, 2).ToString("0.00");
					k1.f1_18 = Math.Round(pGEnd, 2).ToString("0.00");
					// Amount fields, unlike percentages, are left blank when the value rounds to
					// zero cents; the c and t fields use the prorated adjustments n55c-n33c and
					// n56c-n34c.
					k1.f1_33 = Math.Round(mTotalInterest, 2)==0?"":Math.Round(mTotalInterest, 2).ToString("0.00");
					k1.f1_34 = Math.Round(mTotalIndivDividends, 2)==0?"":Math.Round(mTotalIndivDividends, 2).ToString("0.00");
					k1.f1_33c = Math.Round(n55c - n33c, 2)==0?"":Math.Round(n55c - n33c, 2).ToString("0.00");
					k1.f1_34c = Math.Round(n56c - n34c, 2)==0?"":Math.Round(n56c - n34c, 2).ToString("0.00");
					k1.f1_33t = Math.Round(mTotalInterest + (n55c - n33c), 2)==0?"":Math.Round(mTotalInterest + (n55c - n33c), 2).ToString("0.00");
					k1.f1_34t = Math.Round(mTotalIndivDividends + (n56c - n34c), 2)==0?"":Math.Round(mTotalIndivDividends + (n56c - n34c), 2).ToString("0.00");
					k1.f1_36 = Math.Round(mTotalUST, 2)==0?"":Math.Round(mTotalUST, 2).ToString("0.00");
					k1.f1_38 = Math.Round(mTotalUSTL + mTotalUSTLFived, 2)==0?"":Math.Round(mTotalUSTL + mTotalUSTLFived, 2).ToString("0.00");
					k1.f1_37 = Math.Round(mTotalUSTLFived, 2)==0?"":Math.Round(mTotalUSTLFived, 2).ToString("0.00");
					k1.f1_39 = Math.Round(mTotalInInCa, 2)==0?"":Math.Round(mTotalInInCa, 2).ToString("0.00");
					k1.f1_43 = Math.Round(mTotalCharity, 2)==0?"":Math.Round(mTotalCharity, 2).ToString("0.00");
					k1.f1_45 = Math.Round(mTotalAdminExpenses, 2)==0?"":Math.Round(mTotalAdminExpenses, 2).ToString("0.00");
					k1.f2_2 = Math.Round(mA1, 2)==0?"":Math.Round(mA1, 2).ToString("0.00");
					k1.f2_2c = Math.Round((n55c - n33c) + (n56c - n34c), 2)==0?"":Math.Round((n55c - n33c) + (n56c - n34c), 2).ToString("0.00");
					k1.f2_2t = Math.Round(mA1 + (n55c - n33c) + (n56c - n34c), 2)==0?"":Math.Round(mA1 + (n55c - n33c) + (n56c - n34c), 2).ToString("0.00");
					k1.f2_3 = Math.Round(mB1, 2)==0?"":Math.Round(mB1, 2).ToString("0.00");
					k1.f2_14 = Math.Round(mD1, 2)==0?"":Math.Round(mD1, 2).ToString("0.00");
					k1.f2_15 = Math.Round(mC1, 2)==0?"":Math.Round(mC1, 2).ToString("0.00");
					k1.f2_23 = Math.Round(mE1, 2)==0?"":Math.Round(mE1, 2).ToString("0.00");
					k1.f2_27 = Math.Round(mF1, 2)==0?"":Math.Round(mF1, 2).ToString("0.00");
					k1.f2_27c = Math.Round(-n55c, 2)==0?"":Math.Round(-n55c, 2).ToString("0.00");
					k1.f2_27t = Math.Round(mF1 + (-n55c), 2)==0?"":Math.Round(mF1 + (-n55c), 2).ToString("0.00");
					k1.f2_28c = Math.Round(-n56c, 2)==0?"":Math.Round(-n56c, 2).ToString("0.00");
					k1.f2_28t = Math.Round(-n56c, 2)==0?"":Math.Round(-n56c, 2).ToString("0.00");
					k1.f2_29 = Math.Round(-mG1, 2)==0?"":Math.Round(-mG1, 2).ToString("0.00");
					k1.f2_30 = Math.Round(mH1, 2)==0?"":Math.Round(mH1, 2).ToString("0.00");
					k1.f2_31 = Math.Round(mI1, 2)==0?"":Math.Round(mI1, 2).ToString("0.00");

					// SchedB1 3 or 4 ticks c1_3 and 2 ticks c1_2, both clearing c1_1; other values
					// keep the defaults of a new C565K1.
					if (SchedB1 == 3 || SchedB1 == 4)
					{k1.c1_1 = false; k1.c1_3 = true; }
					else if (SchedB1 == 2)
					{k1.c1_1 = false; k1.c1_2 = true; }

					// The foreign-tax box follows whether the member's foreign tax rounds to a
					// nonzero cent amount.
					k1.c2_1 = !(Math.Round(mE1, 2)==0);
					if (Amended) k1.c1_8 = true;
					k1.c1_7 = Withdrawn;
					// Membership in the residents table decides residency, and c1_9 is its
					// negation, so exactly one of the two boxes is ticked.
					k1.c1_10 = residents.ContainsKey(id);
					k1.c1_9 = !k1.c1_10;
					k1.memId = id;

					// memId ties the statement back to its member id for the later insert.
					K1s.Add(k1);
				}
			}
		}

	}
}
