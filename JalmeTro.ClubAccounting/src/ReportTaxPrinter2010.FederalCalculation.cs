/*
 * Builds the 2010 federal partnership return data (form 1065, Schedule D and one K-1 per member)
 * from the club's distribution totals and stores it. The second CalculateReport overload fills new
 * C1065 and CSchedD objects through Load, then maps Schedule B answers, club identity and
 * club-wide distribution totals onto form fields. It then walks Members, scales each member's
 * allocations, and builds a C1065K1 for every member with any non-zero figure. The first overload
 * runs that calculation, then in one transaction deletes this club's rows from six tax tables and
 * inserts the new 1065, Schedule D and K-1s before committing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

using JalmeTro.Util;
using JalmeTro.Testing;


namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// Summary description for ReportTaxPrinter2010.
	/// </summary>
	public partial class ReportTaxPrinter2010 : Report
	{
		/// <summary>
		/// Computes the return and replaces this club's stored 2010 tax rows with it; every
		/// argument is passed unchanged to the overload below.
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
			Hashtable ssnmembers
			)
		{

			// Filled only through the out arguments of the calculating overload.
			C1065 f1065;
			CSchedD SchedD;
			ArrayList K1s;

			IDbCommand cmd;

			// The full calculation runs before any database work, so if it throws, no rows have
			// been deleted yet.
			this.CalculateReport(
				ClubName,				EIN,						Street,				City,
				State,					Zip,						FoundingDate,		SchedB1,
				SchedB1Other,			SchedB2,					SchedB3,			SchedB4,
				SchedB4Name,			SchedB4SSN,					SchedB4Street,		SchedB4City,
				SchedB4State,			SchedB4Zip,					SchedB5,			SchedB6,
				SchedB7,				SchedB8Num,					SchedB9,			SchedB9ForeignCountry,
				SchedB10,				SchedB10Num,				SchedB11Num,		IRScenter,
				Amended,                hurricane_donations,        ssnmembers,

				out f1065,				out SchedD,					out K1s				
				);

			// The deletes and inserts share one transaction, and CommitTran is reached only after
			// every insert has run.
			using (club.DB.BeginTran())
			{
				//clean up the old info sometimes it gets screwed up.
				cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX10_1065_ATT2        where ct6_club =      @club");
				// Each delete is limited to the current club through the @club parameter, so other
				// clubs' rows in these prefixed tables stay in place.
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX10_1065_ATT1        where ct5_club =      @club");
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX10_SCHED_D_ATT      where ct4_club =      @club");
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX10_SCHED_D          where ct3_club =      @club");
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX10_K1               where ct2_club =      @club");
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				cmd = club.DB.Cmd("delete from " + club.DB.Prefix + "ICA_TAX10_1065             where ct1_club =      @club");
				club.DB.Param(cmd, "@club", club.ID);
				cmd.ExecuteNonQuery();

				// Inserts run only after all six deletes, so the club ends with just the freshly
				// computed rows; members skipped by the all-zero test get no K-1 row.
				this.Insert1065(f1065);
				this.InsertSchedD(SchedD);
				foreach( C1065K1 k1 in K1s )
				{
					this.InsertK1( k1 );
				}
				club.DB.CommitTran();
			}
		}
		
		/// <summary>
		/// Pure calculation with no database writes; the form objects and the K-1 list are handed
		/// back through the out parameters.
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
									out ArrayList K1s
									)
		{
			// Both objects start new and are filled by Load first; every field assigned below
			// overrides what Load put there.
			i1065 = new C1065();
			SchedD = new CSchedD();

			Load(i1065,SchedD);

			

			// SchedB1 values 1 to 5 each check one box; any other value, including 0 or a
			// negative, checks c2_15 and copies SchedB1Other into f2_18. For example, SchedB1 = 7
			// sets c2_15 and f2_18.
			if (SchedB1 == 1) i1065.c2_10 = true;
			else if (SchedB1 == 2) i1065.c2_11 = true;
			else if (SchedB1 == 3) i1065.c2_12 = true;
			else if (SchedB1 == 4) i1065.c2_13 = true;
			else if (SchedB1 == 5) i1065.c2_14 = true;
			else
			{
				i1065.c2_15 = true;
				i1065.f2_18 = SchedB1Other;
			}

			// Each yes/no answer sets a pair of boxes to opposite values, so exactly one box of
			// each pair ends up checked.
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

			i1065.f2_102 = SchedB8Num;

			i1065.c2_23 = SchedB9;
			// The foreign country text is copied only for a yes answer; otherwise f2_101 keeps
			// whatever Load gave it.
			if (SchedB9)
			{
				i1065.f2_101 = SchedB9ForeignCountry;
			}
			i1065.c2_33 = !SchedB9;

			i1065.c2_25 = SchedB10;
			if (SchedB10)
			{
				i1065.f2_103 = SchedB10Num;
			}
			i1065.c2_35 = !SchedB10;

			i1065.f2_104 = SchedB11Num;

			i1065.c2_19 = true; // we do supplement schedule D for all clubs now.

			// club_sec1231 collects club long-term plus 5-year gain and club_unrecap_1250 the club
			// unrecaptured 1250 total; both stay fixed as the divisor and dividend of the
			// per-member 1250 split in the loop.
			double club_sec1231 = 0;
			double club_unrecap_1250 = 0;
			// Club totals come from GetDistributionTotal per account type. Charity, expense and
			// foreign tax are negated here and again for each member below, so club and member
			// figures keep matching signs.
			double year_interest = GetDistributionTotal(TAccount.DIST_INTEREST);
			double year_dividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double year_qdiv = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
			double year_stcg = GetDistributionTotal(TAccount.DIST_US_STCG);
			double year_sec1231 = club_sec1231 = GetDistributionTotal(TAccount.DIST_US_LTCG);
			double year_sec1245 = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
			double year_sec1231_post55 = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
			double sec1231_5year = GetDistributionTotal(TAccount.DIST_US_5YCG);
			club_sec1231 += sec1231_5year;
			double year_unrecap_1250 = club_unrecap_1250 = GetDistributionTotal(TAccount.DIST_UNRECAP_1250);
			double year_charity = -GetDistributionTotal(TAccount.DIST_CHARITY);
			double year_income = GetDistributionTotal(TAccount.DIST_INCOME);
			double year_expenses = -GetDistributionTotal(TAccount.DIST_EXPENSE);
			double year_total_income = year_interest + year_dividend + year_income;
			double year_total_loss = year_expenses;
			double year_taxable_income = TotalForTax;
			double year_tax_due = 0;
			double year_foreign_tax = -GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
			// Holds the club-wide foreign tax, because year_foreign_tax is overwritten for each
			// member and this total is later the divisor for splitting TotalForTax.
			double ta_foreign_tax = year_foreign_tax;
			double year_tax_free_interest = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
			double year_expenses_undeductable = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
			double year_cash_withdrawn = TotalCashWithdrawn;
			double year_stock_withdrawn = TotalStockWithdrawn;
			// Derived from totalDistributed less non-deductible expenses and tax-free interest.
			// For example, 1000 distributed, 50 non-deductible and 30 tax-free interest give 920.
			double year_hurricane_donations = this.totalDistributed - year_expenses_undeductable - year_tax_free_interest;
			double membersOnlyDonations = year_hurricane_donations;

			// Checked when the club's founding year equals the report's start year.
			if (FoundingDate.Year == StartDate.Year) i1065.c1_1 = true;

			// Checked when total ending units are within 0.0001 of zero.
			if (Math.Abs(totalEndUnits) < 0.0001) i1065.c1_3 = true;

			i1065.c1_7 = Amended;

			// The EIN is reduced to its digits; the first two go to tinparts[0] and the rest to
			// tinparts[1]. For example, "12-3456789" becomes "12" and "3456789". With fewer than
			// two digits, both parts stay empty.
			String[] tinparts = new String[2] {"", ""};
			String digits = "";
			foreach (char c in EIN)
			{
				if (c >= '0' && c <= '9') digits = digits + c;
			}

			if (digits.Length >= 2)
			{
				tinparts[0] = digits.Substring(0, 2);
			}
			if (digits.Length > 2)
			{
				tinparts[1] = digits.Substring(2);
			}

			i1065.f1_4 = ClubName;
			i1065.f2_201 = ClubName;
			i1065.f3_201 = ClubName;
			i1065.f4_201 = ClubName;
			i1065.f1_5 = Street;
			i1065.f1_7 = City + " " + State + " " + Zip;
			i1065.f1_58 = tinparts[0];
			if (tinparts.Length > 1) i1065.f1_9 = tinparts[1];
			i1065.f2_202 = EIN;
			i1065.f3_202 = EIN;
			i1065.f4_202 = EIN;


			i1065.f1_10 = FoundingDate.ToShortDateString();
			
			// Counts only members with a non-zero TotalDistributed; the K-1 loop below uses a
			// broader test, so the two counts can differ.
			int member_count = 0; // count them as we go
			foreach (DistMember member in this.Members.Values)
			{
				member_count += ( member.TotalDistributed == 0 ? 0 : 1 );
			}
			
			i1065.f1_15 = member_count + "";
			i1065.f2_19 = SchedB4Name;
			i1065.f2_20 = SchedB4SSN;
			i1065.f2_21 = SchedB4Street;
			i1065.f2_22 = SchedB4City + " " + SchedB4State + " " + SchedB4Zip;

			// Most amounts are written as a pair of fields, the CUtils.getIntPart and getFloatPart
			// of the same value.
			i1065.f3_11  = CUtils.getIntPart(year_interest,true);
			i1065.f3_12  = CUtils.getFloatPart(year_interest,true);

			i1065.f3_13  = CUtils.getIntPart(year_dividend,true);
			i1065.f3_14  = CUtils.getFloatPart(year_dividend,true);
			
			// Qualified dividends and unrecaptured 1250 are blanked when they round to zero cents.
			// Otherwise the decimal point becomes a space, so "12.50" would be written as "12 50".
			i1065.f3_102 = Format.Financial(year_qdiv);
			if (Math.Round(year_qdiv,2) == 0)
				i1065.f3_102 = "";
			else
				i1065.f3_102 = i1065.f3_102.Replace(".", " ");
			i1065.f3_107 = Format.Financial(year_unrecap_1250);	//PDF fix
			if (Math.Round(year_unrecap_1250,2) == 0)
				i1065.f3_107 = "";
			else
				i1065.f3_107 = i1065.f3_107.Replace(".", " ");

			// Section 1245 and the 5-year gain below are blanked on zero but keep their decimal
			// point; f3_106 is written even when zero.
			i1065.f3_105 = Format.Financial(year_sec1245);
			if (Math.Round(year_sec1245,2) == 0)
			{
				i1065.f3_105 = "";
            }

			i1065.f3_106 = Format.Financial(year_sec1231_post55);


			i1065.f3_17  = CUtils.getIntPart(year_stcg,true);
			i1065.f3_18  = CUtils.getFloatPart(year_stcg,true);

			// The long-term pair holds long-term and 5-year gain combined, while f3_75 shows the
			// 5-year part alone.
			i1065.f3_19  = CUtils.getIntPart(year_sec1231 + sec1231_5year,true);
			i1065.f3_20  = CUtils.getFloatPart(year_sec1231 + sec1231_5year,true);

			i1065.f3_75  = Format.Financial(sec1231_5year);
			if (Math.Round(sec1231_5year,2) == 0)
			{
				i1065.f3_75 = "";
			}

			i1065.f3_21  = CUtils.getIntPart(year_income,true);
			i1065.f3_22  = CUtils.getFloatPart(year_income,true);

			i1065.f3_29  = CUtils.getIntPart(year_charity,true);
			i1065.f3_30  = CUtils.getFloatPart(year_charity,true);

			i1065.f3_33  = CUtils.getIntPart(year_expenses,true);
			i1065.f3_34  = CUtils.getFloatPart(year_expenses,true);

			i1065.f3_55  = CUtils.getIntPart(year_total_income,true);
			i1065.f3_56  = CUtils.getFloatPart(year_total_income,true);

			i1065.f3_57  = CUtils.getIntPart(year_total_loss,true);
			i1065.f3_58  = CUtils.getFloatPart(year_total_loss,true);

			i1065.f3_103 = CUtils.getIntPart(year_tax_due,true);
			i1065.f3_104 = CUtils.getFloatPart(year_tax_due,true);

			i1065.f3_101 = Format.Financial(year_taxable_income);
			if (Math.Round(year_taxable_income,2) == 0)
				i1065.f3_101 = "";

			i1065.f3_85  = CUtils.getIntPart(year_foreign_tax,true);
			i1065.f3_86  = CUtils.getFloatPart(year_foreign_tax,true);
			// Checked when foreign tax is non-zero at two decimals.
			i1065.c3_1   = !CUtils.isZero(year_foreign_tax,2);
			
			i1065.f3_91  = CUtils.getIntPart(year_tax_free_interest,true);
			i1065.f3_92  = CUtils.getFloatPart(year_tax_free_interest,true);

			// Non-deductible expenses are negated only when written; the variable itself keeps the
			// sign GetDistributionTotal returned.
			i1065.f3_95  = CUtils.getIntPart(-year_expenses_undeductable,true);
			i1065.f3_96  = CUtils.getFloatPart(-year_expenses_undeductable,true);

			i1065.f3_97  = CUtils.getIntPart(year_cash_withdrawn,true);
			i1065.f3_98  = CUtils.getFloatPart(year_cash_withdrawn,true);

			i1065.f3_99  = CUtils.getIntPart(year_stock_withdrawn,true);
			i1065.f3_100 = CUtils.getFloatPart(year_stock_withdrawn,true);


			i1065.f4_1 = CUtils.getIntPart(year_hurricane_donations,true);
			i1065.f4_2 = CUtils.getFloatPart(year_hurricane_donations,true);

			// Tax types 2, 3 and 4 put the donation amount in f4_10; every other SchedB1 value
			// puts it in f4_4.
			if (SchedB1 == 2 || SchedB1 == 3 || SchedB1 == 4)
			{
				i1065.f4_10 = Format.Financial(membersOnlyDonations);
			}
			else
			{
				i1065.f4_4 = Format.Financial(membersOnlyDonations);
			}

			// Keeps the club-wide charity total before year_charity is overwritten per member; it
			// is the divisor for each member's cash-contribution share.
			double total_memberCashContributions = year_charity;

			// done with i1065


			K1s = new ArrayList();
			

			// The club-level variables above are reused here for each member's figures; only the
			// club_, ta_ and total_ values keep club totals.
			foreach (int memId in this.Members.Keys)
			{
				DistMember member = (DistMember)this.Members[memId];
				C1065K1 k1 = new C1065K1();
				
				// End totals below 0.003 are treated as zero, which makes the matching end
				// percentages 0 instead of dividing by a tiny remainder.
				double startUnits = totalStartUnits;
				double endUnits = totalEndUnits;
				if (endUnits < 0.003) endUnits = 0;
				double startUnitsPlusAnnounced = totalStartUnitsPlusAnnounced;
				double endUnitsPlusAnnounced = totalEndUnitsPlusAnnounced;
				if (endUnitsPlusAnnounced < 0.003) endUnitsPlusAnnounced = 0;
	
				// Each percentage is the member's units over club units times 100, or 0 when the
				// club total is 0. For example, 25 of 200 units gives 12.5.
				double percentStart = startUnits != 0 ? (100.0 * member.StartUnits / startUnits) : 0;
				double percentEnd = endUnits != 0 ? (100.0 * member.EndUnits / endUnits) : 0;
				double percentStart2 = startUnitsPlusAnnounced != 0 ? (100.0 * member.StartUnitsPlusAnnounced / startUnitsPlusAnnounced) : 0;
				double percentEnd2 = endUnitsPlusAnnounced != 0 ? (100.0 * member.EndUnitsPlusAnnounced / endUnitsPlusAnnounced) : 0;

				year_interest = GetMemberAllocation(memId, TAccount.DIST_INTEREST);
				year_dividend = GetMemberAllocation(memId, TAccount.DIST_DIVIDEND) + 
								GetMemberAllocation(memId, TAccount.DIST_MMDIVIDEND);
				year_qdiv = GetMemberAllocation(memId, TAccount.DIST_QDIVIDEND);
				year_stcg = GetMemberAllocation(memId, TAccount.DIST_US_STCG);
				year_sec1245 = GetMemberAllocation(memId, TAccount.DIST_US_STCG_POST_55);
				year_sec1231 = GetMemberAllocation(memId, TAccount.DIST_US_LTCG);
				year_sec1231_post55 = GetMemberAllocation(memId, TAccount.DIST_US_LTCG_POST_55);
				sec1231_5year = GetMemberAllocation(memId, TAccount.DIST_US_5YCG);
				// A member's unrecaptured 1250 share is the club total scaled by the member's
				// share of club long-term gains. For example, a club with 1000 long-term and
				// 5-year gain and 200 unrecaptured 1250 gives a member with 250 of those gains 250
				// * 200 / 1000 = 50. When the club total is zero, it is split by the ending unit
				// percentage instead.
				if (club_sec1231 != 0)
					year_unrecap_1250 = (year_sec1231 + sec1231_5year) * club_unrecap_1250 / club_sec1231;
				else
					year_unrecap_1250 = club_unrecap_1250 * percentEnd / 100;
				year_income = GetMemberAllocation(memId, TAccount.DIST_INCOME);
				year_charity = -GetMemberAllocation(memId, TAccount.DIST_CHARITY);
				year_expenses = -GetMemberAllocation(memId, TAccount.DIST_EXPENSE);
				year_total_income = year_interest + year_dividend + year_income;
				year_total_loss = year_expenses;
				year_tax_due = 0;
				year_foreign_tax = -GetMemberAllocation(memId, TAccount.DIST_FOREIGN_TAX);
				// Taxable income follows the member's share of foreign tax when the club foreign
				// tax rounds to more than 0.01 in magnitude. Otherwise it follows the ending
				// percentage. For example, TotalForTax 400 with club foreign tax 20 and member tax
				// 5 gives 100; with no foreign tax and a 12.5 percent ending share it gives 50.
				if (Math.Abs(Math.Round(ta_foreign_tax, 2)) > 0.01)
					year_taxable_income = TotalForTax * year_foreign_tax / ta_foreign_tax;
				else
					year_taxable_income = TotalForTax * (percentEnd) / 100;
				year_tax_free_interest = GetMemberAllocation(memId, TAccount.DIST_TAX_FREE_INTEREST);
				year_expenses_undeductable = GetMemberAllocation(memId, TAccount.DIST_EXPENSE_NODEDUCT);
				year_cash_withdrawn = member.CashWithdrawn;
				year_stock_withdrawn = member.StockWithdrawn;


				// A member gets a K-1 only if at least one percentage or amount is non-zero beyond
				// 1e-05. year_unrecap_1250 is not part of this test.
				if (!(
					(Math.Abs(percentStart ) < 1e-05) && 
					(Math.Abs(percentEnd   ) < 1e-05) && 
					(Math.Abs(percentStart2) < 1e-05) && 
					(Math.Abs(percentEnd2  ) < 1e-05) && 
					
					(Math.Abs(year_interest        ) < 1e-05) && 
					(Math.Abs(year_dividend        ) < 1e-05) && 
					(Math.Abs(year_qdiv            ) < 1e-05) && 
					(Math.Abs(year_stcg            ) < 1e-05) && 
					(Math.Abs(year_sec1245         ) < 1e-05) && 
					(Math.Abs(year_sec1231         ) < 1e-05) &&
					(Math.Abs(year_sec1231_post55  ) < 1e-05) &&
					(Math.Abs(sec1231_5year        ) < 1e-05) && 
					(Math.Abs(year_income          ) < 1e-05) && 
					(Math.Abs(year_charity         ) < 1e-05) && 
					(Math.Abs(year_expenses        ) < 1e-05) && 
					(Math.Abs(year_taxable_income  ) < 1e-05) && 
					(Math.Abs(year_foreign_tax     ) < 1e-05) && 
					(Math.Abs(year_tax_free_interest    ) < 1e-05) && 
					(Math.Abs(year_cash_withdrawn  ) < 1e-05) && 
					(Math.Abs(year_stock_withdrawn ) < 1e-05) &&
					(Math.Abs(year_expenses_undeductable) < 1e-05)
				))   // skip members whose values are all 0
				{

					// True when the member's ending percentage including announced units is zero;
					// it goes into k1.c1_7.
					bool M = (Math.Abs(percentEnd2) < 1e-05);

					String name = member.FirstName + " " + member.LastName;
					String street = member.Street1 + " " + member.Street2;
					String cityStateZip = member.City + " " + member.State + " " + member.Zip;
					String memberSSN = member.SSN;
					// The ssnmembers lookup is used only when the member's SSN is exactly an empty
					// string. ssnmembers must be non-null whenever that happens.
					if (memberSSN == "" && ssnmembers.ContainsKey(memId))
						memberSSN = (String) ssnmembers[memId];

					String clubName = ClubName;
					String clubAddr = Street;
					String clubCityZip = City + "  " + State + " " + Zip;

					// Partnership and corporation types check c1_3, the family limited partnership
					// type checks c1_2, and any other type leaves these boxes as the new C1065K1
					// set them.
					if (SchedB1 == (int) TClubOrgTaxType.FederalPartnership ||
						SchedB1 == (int) TClubOrgTaxType.FederalCorporation)
					{
						k1.c1_1 = false;
						k1.c1_3 = true;
					}
					else if (SchedB1 == (int) TClubOrgTaxType.FederalPartnershipFamilyLimitedPartnership)
					{
						k1.c1_1 = false;
						k1.c1_2 = true;
					}



					// The member's share of club charity is applied to TotalCashContributions, and
					// the rest of the member's charity counts as relief. For example, 100 of 1000
					// club charity gives 0.1; with 600 cash contributions that is 60 cash and 40
					// relief.
					double percentcharity = (total_memberCashContributions != 0) ? year_charity / total_memberCashContributions : 0;
					double memberCashContributions = percentcharity * this.TotalCashContributions;
					double memberRelief = year_charity - memberCashContributions;

					#region K1 fields
					// The display name is the member name and SSN separated by four spaces.
					k1.userName	= name + "    "+memberSSN;
					k1.f1_6	= memberSSN;
					k1.f1_7	= name;
					k1.f1_8	= street;
					k1.f1_9	= cityStateZip;
					// tinparts always has two entries, so f1_4 gets the first two EIN digits and
					// f1_5 the rest.
					k1.f1_4	= (tinparts.Length == 2 ? tinparts[0]: "");
					k1.f1_5	= (tinparts.Length == 2 ? tinparts[1]: tinparts[0]);
					k1.f1_10 = clubName;
					k1.f1_11	= clubAddr;
					k1.f1_12	= clubCityZip;
					// Start and end percentages are each written to two fields; the announced-unit
					// percentages go to f1_15 and f1_18.
					k1.f1_13	= Format.Financial(percentStart);
					k1.f1_14	= Format.Financial(percentStart);
					k1.f1_15	= Format.Financial(percentStart2);
					k1.f1_16	= Format.Financial(percentEnd);
					k1.f1_17	= Format.Financial(percentEnd);
					k1.f1_18	= Format.Financial(percentEnd2);
					// Each amount is blank when it rounds to zero cents; otherwise it is
					// formatted, with a trailing space added for non-negative values only.
					k1.f1_33	= Math.Round(year_interest,2) == 0          ? "" : Format.Financial( year_interest         )  + ( (year_interest         >= 0 ) ? " " : "");
					k1.f1_34	= Math.Round(year_dividend,2) == 0          ? "" : Format.Financial( year_dividend         )  + ( (year_dividend         >= 0 ) ? " " : "");
					k1.f1_48	= Math.Round(year_qdiv,2) == 0				? "" : Format.Financial( year_qdiv			   )  + ( (year_qdiv			 >= 0 ) ? " " : "");
					k1.f1_49    = Math.Round(year_sec1245,2) == 0			? "" : Format.Financial( year_sec1245		   )  + ( (year_sec1245			 >= 0 ) ? " " : "");
					k1.f1_50	= Math.Round(year_sec1231_post55,2) == 0	? "" : Format.Financial( year_sec1231_post55   )  + ( (year_sec1231_post55	 >= 0 ) ? " " : "");
					k1.f1_36	= Math.Round(year_stcg,2) == 0              ? "" : Format.Financial( year_stcg             )  + ( (year_stcg             >= 0 ) ? " " : "");
					k1.f1_38	= Math.Round(year_sec1231 + sec1231_5year,2) == 0 ? "" : Format.Financial(year_sec1231 + sec1231_5year) + ( (year_sec1231  + sec1231_5year >= 0 ) ? " " : "");
					k1.f1_37    = Math.Round(sec1231_5year,2) == 0          ? "" : Format.Financial( sec1231_5year         )  + ( (sec1231_5year         >= 0 ) ? " " : "");
					k1.f1_39	= Math.Round(year_income,2) == 0            ? "" : Format.Financial( year_income           )  + ( (year_income           >= 0 ) ? " " : "");
					k1.f1_43	= Math.Round(memberCashContributions,2) == 0?"" : Format.Financial( memberCashContributions)  + ( (memberCashContributions>= 0 ) ? " " : "");
					k1.f1_52	= Math.Round(memberRelief,2) == 0? "" : Format.Financial( memberRelief)  + ( (memberRelief>= 0 ) ? " " : "");
					k1.f1_45	= Math.Round(year_expenses,2) == 0          ? "" : Format.Financial( year_expenses         )  + ( (year_expenses         >= 0 ) ? " " : "");
					k1.f1_51	= Math.Round(year_unrecap_1250,2) == 0      ? "" : Format.Financial( year_unrecap_1250     )  + ( (year_unrecap_1250     >= 0 ) ? " " : "");
					k1.f2_2		= Math.Round(year_total_income,2) == 0      ? "" : Format.Financial( year_total_income     )  + ( (year_total_income     >= 0 ) ? " " : "");
					k1.f2_3		= Math.Round(year_total_loss,2) == 0        ? "" : Format.Financial( year_total_loss       )  + ( (year_total_income     >= 0 ) ? " " : "");

					k1.f2_14	= Math.Round(year_tax_due,2) == 0           ? "" : Format.Financial( year_tax_due          )  + ( (year_tax_due          >= 0 ) ? " " : "");
					k1.f2_15	= Math.Round(year_taxable_income,2) == 0    ? "" : Format.Financial( year_taxable_income   )  + ( (year_taxable_income   >= 0 ) ? " " : "");
					k1.f2_23	= Math.Round(year_foreign_tax,2) == 0       ? "" : Format.Financial( year_foreign_tax      )  + ( (year_foreign_tax      >= 0 ) ? " " : "");
					k1.f2_27	= Math.Round(year_tax_free_interest,2) == 0 ? "" : Format.Financial( year_tax_free_interest) + ( (year_tax_free_interest >= 0 ) ? " " : "");
					// Non-deductible expenses are negated for display, matching the 1065 field
					// above.
					k1.f2_29	= Math.Round(year_expenses_undeductable,2) == 0 ? "" : Format.Financial( -year_expenses_undeductable ) + ( (-year_expenses_undeductable >= 0 ) ? " " : "");
					k1.f2_30	= Math.Round(year_cash_withdrawn,2) == 0    ? "" : Format.Financial( year_cash_withdrawn   )  + ( (year_cash_withdrawn   >= 0 ) ? " " : "");
					k1.f2_31	= Math.Round(year_stock_withdrawn,2) == 0   ? "" : Format.Financial( year_stock_withdrawn  )  + ( (year_stock_withdrawn  >= 0 ) ? " " : "");
					// The IRS center string goes into both the printed field and the IRSCenter
					// property.
					k1.f1_47	= k1.IRSCenter = IRScenter;

					k1.c1_7		= M;
					// Uses the same non-zero foreign-tax test as the 1065's c3_1.
					k1.c2_1		= !CUtils.isZero(year_foreign_tax, 2);		//PDF fix
					k1.c1_8		= Amended;
					#endregion
					k1.memId = memId;
					K1s.Add(k1);
				}
			}

			// Schedule D gets only its amended marker, club name and the two EIN parts here.
			if (Amended) SchedD.amended = "amended";
			SchedD.club_name = ClubName;
			SchedD.tin0 = tinparts[0];
			if (tinparts.Length > 1) SchedD.tin1 = tinparts[1];
		}




		/// <summary>
		/// Shorthand for the three-argument Load with false as its last argument.
		/// </summary>
		private void Load(C1065 i1065, CSchedD SchedD)
		{
			Load(i1065, SchedD, false);
		}
	}
}
