/*
 * Builds Massachusetts partnership return data for one club: a CF3MA club form and a list of
 * CK1_MA member forms, and reads saved copies back from the ICA_TAX07_MA tables. CalculateReportMA
 * fills the club form from distribution totals, the caller's interest strings and two short-term
 * gain queries, then loops over Members to work out ownership percentages, allocated income and
 * basis figures for each member. Club amounts are rounded to cents and written without the decimal
 * point, while member amounts are whole dollars and zeros become empty strings. The reader methods
 * query by club.ID and use only the first row returned.
 */
using System;                          // DateTime 
using System.Data;                     // IDbConnection, DataTable
using System.IO;                       // Stream, Path
using System.Collections;              // ArrayList 
using System.Reflection;				           // Assembly
using JalmeTro.Data;               // DataSource
using JalmeTro.Testing;            // Assert 
using JalmeTro.Util;               // Util class

namespace JalmeTro.ClubAccounting
{
	/// Generate Tax Packages Info for 2007 - Mass ( CF3MA , CK1MA )
	public partial class ReportTaxPrinter2007 : Report
	{
		/// <summary>
		/// The three interest strings are parsed leniently, ssnmembers supplies SSNs that members
		/// lack, and residents decides each member's resident box. Returns true only when interest
		/// plus dividends is at most 50000, fewer than 25 member forms were built, and sales in the
		/// period total at most 100000.
		/// </summary>
		public bool CalculateReportMA(
			string ClubName,
			string EIN,
			string Street,
			string City,
			string State,
			string Zip,
			bool Amended,
			bool Final,
			bool Initial,
			bool NameChange,
			bool AddressChange,
			string MAInterest,
			string GovInterest,
			string NonMAInterest,
			Hashtable ssnmembers,
			Hashtable residents,//new with GUI
			out CF3MA iF3,
			out ArrayList K1s)
		{

			C1065 F1065 = new C1065();
			CSchedD SchedD = new CSchedD();
			// Fresh form objects are handed to Load before any totals are read; neither object is
			// referenced again in this method.
			Load(F1065, SchedD);

			iF3 = new CF3MA();

			double MA = 0, nMA = 0, govD = 0;
			// NumberStyles.Number accepts a sign and thousands separators in the current culture,
			// and a failed parse leaves 0, so "1,234.50" gives 1234.5 and "" gives 0.
			double.TryParse(MAInterest, System.Globalization.NumberStyles.Number, null, out MA);
			double.TryParse(NonMAInterest, System.Globalization.NumberStyles.Number, null, out nMA);
			double.TryParse(GovInterest, System.Globalization.NumberStyles.Number, null, out govD);
			// OFE starts at the current time and is passed by ref, so the current date is printed
			// unless FirstTransactionDate changes it; for example March 5 2007 prints as
			// "03052007".
			DateTime OFE = DateTime.Now;
			AccountingBusinessLogic.FirstTransactionDate(club, ref OFE);
			iF3.club_date = OFE.ToString("MMddyyyy");
			// Counts every member key, including members skipped in the loop below, so this can
			// exceed K1s.Count.
			iF3.num_of_partners = Members.Keys.Count;
			iF3.generated = true;
			iF3.club_name = ClubName;
			iF3.club_ein = EIN.Replace("-", "");
			iF3.club_address = Street;
			iF3.club_city = City;
			iF3.club_state = State;
			iF3.club_zip = Zip;

			iF3.c1_1 = Initial;
			iF3.c1_2 = Final;
			iF3.c1_3 = NameChange;
			iF3.c1_4 = AddressChange;
			iF3.c1_5 = Amended;

			double incomeInterest = GetDistributionTotal(TAccount.DIST_INTEREST);
			double incomeDividend = (GetDistributionTotal(TAccount.DIST_DIVIDEND) +
				GetDistributionTotal(TAccount.DIST_MMDIVIDEND));
			double incomeSTCG = GetDistributionTotal(TAccount.DIST_US_STCG);
			double incomeLTCG = GetDistributionTotal(TAccount.DIST_US_LTCG);
			double incomeInc = GetDistributionTotal(TAccount.DIST_INCOME);

			//F3.15
			iF3.gross_income = iF3.f15 = System.Math.Round(incomeInterest + incomeDividend, 2)
				.ToString("0.00").Replace(".", "");

			//F3.16
			double sumGovInterest = govD;
			// Each club amount is rounded to cents, formatted and stripped of its point, so 1234.5
			// becomes "1234.50" and then "123450"; a field whose amount rounds to zero is left
			// unset.
			if (System.Math.Round(sumGovInterest, 2) != 0)
				iF3.f16 = System.Math.Round(sumGovInterest, 2).ToString("0.00").Replace(".", "");
			//F3.17
			double sumNonMAInterest = MA;
			// f17 takes the value parsed from MAInterest and f19 the value from NonMAInterest; f18
			// is interest plus dividends less the f16 and f17 amounts, so 1000 - 200 - 300 gives
			// "50000".
			if (System.Math.Round(sumNonMAInterest, 2) != 0)
				iF3.f17 = System.Math.Round(sumNonMAInterest, 2).ToString("0.00").Replace(".", "");
			//F3.18
			if (System.Math.Round((incomeInterest + incomeDividend) - sumGovInterest - sumNonMAInterest, 2) != 0)
				iF3.f18 = System.Math.Round((incomeInterest + incomeDividend) - sumGovInterest - sumNonMAInterest,
					2).ToString("0.00"
						).Replace(".", "");

			//F3.19
			double sumMAInterest = nMA;
			if (System.Math.Round(sumMAInterest, 2) != 0)
				iF3.f19 = System.Math.Round(sumMAInterest, 2).ToString("0.00").Replace(".", "");

			//F3.21
			if (System.Math.Round(incomeInc, 2) != 0)
				iF3.f21 = System.Math.Round(incomeInc, 2).ToString("0.00").Replace(".", "");


			// Q collects only positive short-term amounts from two sources: STCG distribution
			// income rows, and security ledger rows that Main.Get_Gain_Type classes as short-term.
			double Q = 0;
			// Both queries run from StartDate through the day before EndDate, so EndDate itself is
			// excluded; only the table prefix and type constants are concatenated, and the values
			// go in as parameters.
			IDbCommand cmd = club.DB.Cmd(
				@" SELECT cin_amount AS Amount
						  FROM " + club.DB.Prefix + @"ICA_INCOME I
						  WHERE (cin_date <= @end_date) AND
								(cin_club = @club_id) AND
								(cin_date >= @start_date) AND
								(I.cin_type = " + TAccount.DIST_US_STCG + @") ");
			// Convert the input arguments to appropiate constants for the SQL command
			club.DB.Param(cmd, "@end_date", EndDate.AddDays(-1));
			club.DB.Param(cmd, "@club_id", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			// Populate the table by executing the SQL command
			using (IDataReader rs = cmd.ExecuteReader())
			{
				int amountField = rs.GetOrdinal("Amount");
				while (rs.Read())
				{
					if (!rs.IsDBNull(amountField))
					{
						// The column is unboxed as decimal before conversion, so the provider must
						// return a decimal for this cast to succeed.
						double Amount = (double)(decimal)rs["Amount"];
						if (Amount > 0)
							Q += Amount;
					}
				}
			}
			// Joins each ledger row to its transaction and its tax lot date; rows count when the
			// transaction is a sale or the ledger row has type 1, and Amount is sale basis plus
			// cost basis.
			cmd = club.DB.Cmd(
				@" SELECT SL.csl_date AS DateStamp, 
						 SL.csl_sale_basis + SL.csl_cost_basis AS Amount, 
						 TL.ctl_tax_date as TaxDate
						  FROM (" + club.DB.Prefix + @"ICA_SECURITY_LEDGER SL INNER JOIN "
				+ club.DB.Prefix + @"ICA_TRANSACTION T
						ON SL.csl_club = T.ctx_club AND
						   SL.csl_transaction = T.ctx_id) INNER JOIN "
							  + club.DB.Prefix + @"ICA_TAX_LOT_DATE TL
						ON SL.csl_club = TL.ctl_club AND
						   SL.csl_tax_lot = TL.ctl_id
						  WHERE (SL.csl_date <= @end_date) AND
								(SL.csl_club = @club_id) AND
								(SL.csl_date >= @start_date) AND
								(T.ctx_type = " + TAccount.SELL_SECURITY + @" or SL.csl_type = 1) ");
			// Convert the input arguments to appropiate constants for the SQL command
			club.DB.Param(cmd, "@end_date", EndDate.AddDays(-1));
			club.DB.Param(cmd, "@club_id", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			// Populate the table by executing the SQL command
			using (IDataReader rs = cmd.ExecuteReader())
			{
				while (rs.Read())
				{
					DateTime closeDate = (DateTime)rs["TaxDate"];
					DateTime openDate = (DateTime)rs["DateStamp"];
					double Amount = (double)(decimal)rs["Amount"];
					// The ledger date is passed as the open date and the tax lot date as the close
					// date; only results equal to DIST_US_STCG with a positive amount are added.
					int gain = Main.Get_Gain_Type(openDate, closeDate, Amount);
					if (gain == TAccount.DIST_US_STCG && Amount > 0)
						Q += Amount;
				}
			}
			// stcg and stcl always add up to incomeSTCG, which the member loop uses as the
			// denominator; for example incomeSTCG 800 and Q 1000 give stcl -200.
			iF3.stcg = Q;//update with GUI
			iF3.stcl = incomeSTCG - Q;

			//F3.22
			if (System.Math.Round(Q, 2) != 0)
				iF3.f22 = System.Math.Round(Q, 2).ToString("0.00").Replace(".", "");
			//F3.23
			if (System.Math.Round(incomeSTCG - Q, 2) != 0)
			{
				// The absolute value is printed and the sign goes into a separate flag, so -200
				// prints "20000" with c23_neg set.
				iF3.f23 = System.Math.Round(System.Math.Abs(incomeSTCG - Q), 2).ToString("0.00").Replace(".", "");
				if ((incomeSTCG - Q) < 0)
					iF3.c23_neg = true;
			}


			//F3.26
			if (System.Math.Round(incomeLTCG, 2) != 0)
			{
				iF3.f26 = System.Math.Round(System.Math.Abs(incomeLTCG), 2).ToString("0.00").Replace(".", "");
				if ((incomeLTCG) < 0)
					iF3.c26_neg = true;
			}


			// Holds one CK1_MA per member that is not skipped below.
			K1s = new ArrayList();

			foreach (int member in Members.Keys)
			{
				DistMember D = (DistMember)Members[member];
				//1065 -- The total must add to 100%
				double tStartUnits = totalStartUnits;
				// The totals are class fields and do not change between iterations; an end total
				// below 0.003 counts as zero, so the percentages fall to 0 instead of being
				// divided by a residue.
				double tEndUnits = totalEndUnits;
				if (tEndUnits < 0.003)
					tEndUnits = 0;
				double tStartUnitsAnnounced = totalStartUnitsPlusAnnounced;
				double tEndUnitsAnnounced = totalEndUnitsPlusAnnounced;
				if (tEndUnitsAnnounced < 0.003)
					tEndUnitsAnnounced = 0;

				// Percentages run from 0 to 100, so 25 units out of 200 gives 12.5; the f33_
				// values use start-of-year units, the f32_ values end-of-year units, and the _Cap
				// values include announced units.
				double f33_Part = (tStartUnits != 0) ? 100 * D.StartUnits / tStartUnits : 0;
				double f32_Part = (tEndUnits != 0) ? 100 * D.EndUnits / tEndUnits : 0;
				double f33_Cap = (tStartUnitsAnnounced != 0) ? 100 * D.StartUnitsPlusAnnounced / tStartUnitsAnnounced : 0;
				double f32_Cap = (tEndUnitsAnnounced != 0) ? 100 * D.EndUnitsPlusAnnounced / tEndUnitsAnnounced : 0;

				// A member is skipped only when all four percentages are effectively zero and
				// MemberHasAllocations reports nothing for that member.
				if ((Math.Abs(f33_Part) < 0.00001) && (Math.Abs(f32_Part) < 0.00001) &&
					(Math.Abs(f33_Cap) < 0.00001) && (Math.Abs(f32_Cap) < 0.00001) &&
					!MemberHasAllocations(member))
					continue;


				CK1_MA iK1 = new CK1_MA();

				//1065.sk1.9a. distributions
				double member_incomeInterest = GetMemberAllocation(member, TAccount.DIST_INTEREST);
				double member_incomeDividend = (GetMemberAllocation(member, TAccount.DIST_DIVIDEND) +
					GetMemberAllocation(member, TAccount.DIST_MMDIVIDEND));
				double member_incomeSTCG = GetMemberAllocation(member, TAccount.DIST_US_STCG);
				double member_incomeLTCG = GetMemberAllocation(member, TAccount.DIST_US_LTCG);
				double member_incomeInc = GetMemberAllocation(member, TAccount.DIST_INCOME);
				// Charity, expense and foreign tax are negated here and subtracted again in t3, so
				// in t3 they enter with the allocation's own sign.
				double member_chargitableD = -GetMemberAllocation(member, TAccount.DIST_CHARITY);
				double member_expensesOff = -GetMemberAllocation(member, TAccount.DIST_EXPENSE);
				double member_TaxFreeInterest = GetMemberAllocation(member, TAccount.DIST_TAX_FREE_INTEREST);
				double member_ExpencesNDed = GetMemberAllocation(member, TAccount.DIST_EXPENSE_NODEDUCT);
				double member_ForeignTax = -GetMemberAllocation(member, TAccount.DIST_FOREIGN_TAX);


				// Caller-supplied interest amounts are shared by end-of-year participation, so
				// govD 400 at 25 percent gives 100.
				double member_govD = govD * f32_Part / 100;
				double member_nMA = nMA * f32_Part / 100;
				double member_MA = MA * f32_Part / 100;
				// Splits the member's STCG allocation in the ratio of stcg to stcl; with stcg
				// 1000, stcl -200 and a member allocation of 80, member_STCLpart is 100 and
				// member_STCGpart is -20, which add back to 80.
				double member_STCLpart = (iF3.stcg + iF3.stcl) != 0 ?
					member_incomeSTCG * (iF3.stcg) / (iF3.stcg + iF3.stcl) : 0;
				double member_STCGpart = (iF3.stcg + iF3.stcl) != 0 ?
					member_incomeSTCG * (iF3.stcl) / (iF3.stcg + iF3.stcl) : 0;

				// The lookup is used only when the stored SSN is the empty string.
				if (D.SSN == "" && ssnmembers.ContainsKey(member))
					D.SSN = (string)ssnmembers[member];

				iK1.club_ein = EIN.Replace("-", "");
				iK1.club_name = ClubName;
				iK1.club_address = Street;
				iK1.club_city = City;
				iK1.club_state = State;
				iK1.club_zip = Zip;
				iK1.name = D.FirstName + " " + D.LastName;

				iK1.ssn = D.SSN.Replace("-", "");
				// The two street lines are joined with a space, which leaves a trailing space when
				// Street2 is empty.
				iK1.address = D.Street1 + " " + D.Street2;
				iK1.city = D.City;
				iK1.state = D.State;
				iK1.zip = D.Zip;


				//aka GUI
				iK1.c1_1 = residents.ContainsKey(member);
				// The resident and nonresident boxes are exclusive: c1_1 when the member key is in
				// residents, c1_2 otherwise.
				iK1.c1_2 = !iK1.c1_1;


				//aka GUI
				iK1.c1_3 = Final;
				iK1.c1_4 = Amended;

				//f31 - income, loss & deduction, beginn of year;
				iK1.f31_1 = CUtils.getIntPart(f33_Part / 100, false, true);
				//remove period
				iK1.f31_2 = CUtils.getFloatPart(f33_Part / 100, false, true, 5);
				// Each pair passes the percentage divided by 100 to CUtils, with 5 as the
				// precision for the fractional part; f31 and f32 get the same participation
				// values, and f33 gets the capital values.
				iK1.f31_3 = CUtils.getIntPart(f32_Part / 100, false, true);
				//remove period
				iK1.f31_4 = CUtils.getFloatPart(f32_Part / 100, false, true, 5);

				//f32 - profit shring, loss & distr., beginn of year;
				iK1.f32_1 = CUtils.getIntPart(f33_Part / 100, false, true);
				//remove period
				iK1.f32_2 = CUtils.getFloatPart(f33_Part / 100, false, true, 5);
				iK1.f32_3 = CUtils.getIntPart(f32_Part / 100, false, true);
				//remove period
				iK1.f32_4 = CUtils.getFloatPart(f32_Part / 100, false, true, 5);

				//f33 - capital, beginn of year;
				iK1.f33_1 = CUtils.getIntPart(f33_Cap / 100, false, true);
				//remove period 
				iK1.f33_2 = CUtils.getFloatPart(f33_Cap / 100, false, true, 5);
				iK1.f33_3 = CUtils.getIntPart(f32_Cap / 100, false, true);
				//remove period 
				iK1.f33_4 = CUtils.getFloatPart(f32_Cap / 100, false, true, 5);




				// Member amounts are rounded to whole dollars with Math.Round's default to-even
				// rule, so 2.5 becomes "2" and 3.5 becomes "4".
				iK1.f8 = System.Math.Round(member_govD, 0).ToString("0");
				iK1.f9 = System.Math.Round(member_MA, 0).ToString("0");
				// Interest and dividends less the member's government and MA shares.
				iK1.f10 = System.Math.Round((member_incomeInterest + member_incomeDividend - member_govD - member_MA),
					0).ToString("0");
				iK1.f11 = System.Math.Round(member_nMA, 0).ToString("0");
				iK1.f13 = System.Math.Round(member_incomeInc, 0).ToString("0");
				iK1.f14 = System.Math.Round(member_STCLpart, 0).ToString("0");
				// f15 and f18 print absolute values; the sign goes into c15 and c18 below.
				iK1.f15 = System.Math.Round(System.Math.Abs(member_STCGpart), 0).ToString("0");

				iK1.f18 = System.Math.Round(System.Math.Abs(member_incomeLTCG), 0).ToString("0");


				if (member_STCGpart < 0)
					iK1.c15 = true;
				if (member_incomeLTCG < 0)
					iK1.c18 = true;

				// t1 and t5 are the member's basis at StartDate and EndDate, t3 sums all
				// allocations, t4 is period deposits and fees, and t6 = t1 + t3 + t4 - t5; for
				// example 1000 + 150 + 200 - 1300 gives 50.
				double t1 = Distributions.MemberBasis(club, StartDate, member);

				// Adds the member's income lines: interest and dividends less the government
				// share, plus nMA, other income, both STCG parts and LTCG.
				double t2 = member_incomeInterest + member_incomeDividend - member_govD +
					member_nMA +
					member_incomeInc +
					member_STCLpart +
					member_STCGpart +
					member_incomeLTCG;



				double t3 = member_incomeInterest + member_incomeDividend + member_incomeSTCG +
					member_incomeLTCG +
					member_incomeInc +
					member_TaxFreeInterest -
					member_chargitableD -
					member_expensesOff -
					member_ForeignTax +
					member_ExpencesNDed;

				double t4 = 0;

				IDbCommand cmdUZ = club.DB.Cmd(
					@" SELECT SUM(cul_cost_basis) AS Basis
								  FROM " + club.DB.Prefix + @"ICA_UNIT_LEDGER UL
									INNER JOIN " + club.DB.Prefix + @"ICA_TRANSACTION T
										on UL.cul_club=T.ctx_club and 
													UL.cul_transaction=T.ctx_id and
													UL.cul_date=T.ctx_date
								  WHERE cul_date <= @end_date AND
										cul_date >= @start_date AND
										cul_club = @club_id AND
										cul_member = @member_id AND
										ctx_type in (" + TAccount.DEPOSIT_CASH + @"," + TAccount.MEMBER_FEE + ")");

				// Convert the input arguments to appropiate constants for the SQL command
				IDataParameter endDate = club.DB.Param(cmdUZ, "@end_date", EndDate.AddDays(-1));
				// The end-date parameter object is kept so the same command can be run again with
				// EndDate for the scalar below.
				club.DB.Param(cmdUZ, "@start_date", StartDate);
				club.DB.Param(cmdUZ, "@club_id", club.ID);
				club.DB.Param(cmdUZ, "@member_id", member);

				using (IDataReader rsUZ = cmdUZ.ExecuteReader())
				{
					while (rsUZ.Read())
					{
						if (!rsUZ.IsDBNull(rsUZ.GetOrdinal("Basis")))
						{
							// SUM returns a single row, which is NULL when nothing matches, so t4
							// stays 0 in that case. Like the club-wide queries above, this query
							// stops the day before EndDate.
							t4 = (double)(decimal)rsUZ["Basis"];
						}
					}
				}

				double t5 = Distributions.MemberBasis(club, EndDate, member);
				// t5 counts the deposits and fees dated EndDate too; they belong to the next
				// period, as in t4, so they come off t5 and t6 still balances.
				endDate.Value = EndDate;
				// ExecuteScalar returns the single SUM; a DBNull result leaves t5 unchanged, and
				// otherwise 700 through EndDate against t4 of 600 takes 100 off t5.
				object onEndDate = cmdUZ.ExecuteScalar();
				if (onEndDate is decimal) t5 -= (double)(decimal)onEndDate - t4;

				double t6 = t1 + t3 + t4 - t5;

				// f25, f26, f27 and f30 print absolute values with sign flags, while f28 and f29
				// keep their sign in the text.
				iK1.f25 = System.Math.Round(System.Math.Abs(t1), 0).ToString("0");
				iK1.f26 = System.Math.Round(System.Math.Abs(t2), 0).ToString("0");
				iK1.f27 = System.Math.Round(System.Math.Abs(t3), 0).ToString("0");
				iK1.f28 = System.Math.Round(t4, 0).ToString("0");
				iK1.f29 = System.Math.Round(t6, 0).ToString("0");
				iK1.f30 = System.Math.Round(System.Math.Abs(t5), 0).ToString("0");

				if (t1 < 0) iK1.c25 = true;
				if (t2 < 0) iK1.c26 = true;
				if (t3 < 0) iK1.c27 = true;
				if (t5 < 0) iK1.c30 = true;

				// Zero amounts print as blanks, and for flagged fields the sign flag is cleared
				// with them.
				if (iK1.f8.Equals("0")) iK1.f8 = "";
				if (iK1.f9.Equals("0")) iK1.f9 = "";
				if (iK1.f10.Equals("0")) iK1.f10 = "";
				if (iK1.f11.Equals("0")) iK1.f11 = "";
				if (iK1.f13.Equals("0")) iK1.f13 = "";
				if (iK1.f14.Equals("0")) iK1.f14 = "";
				if (iK1.f15.Equals("0"))
				{ iK1.f15 = ""; iK1.c15 = false; }
				if (iK1.f18.Equals("0"))
				{ iK1.f18 = ""; iK1.c18 = false; }
				if (iK1.f25.Equals("0"))
				{ iK1.f25 = ""; iK1.c25 = false; }
				if (iK1.f26.Equals("0"))
				{ iK1.f26 = ""; iK1.c26 = false; }
				if (iK1.f27.Equals("0"))
				{ iK1.f27 = ""; iK1.c27 = false; }
				if (iK1.f28.Equals("0")) iK1.f28 = "";
				if (iK1.f29.Equals("0")) iK1.f29 = "";
				if (iK1.f30.Equals("0"))
				{ iK1.f30 = ""; iK1.c30 = false; }

				// memId ties the form to its Members key.
				iK1.memId = member;

				K1s.Add(iK1);
			}




			// Sums sale basis over every ledger row in the period with no type filter; the strict
			// less-than on EndDate matches the day-before bound used above for date-only values.
			cmd = club.DB.Cmd(
				@" select sum(csl_sale_basis) as TotalSell
				   from " + club.DB.Prefix + @"ICA_SECURITY_LEDGER
				   where csl_club =  @club
				     and csl_date >= @start_date
					   and csl_date <  @end_date ");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);

			double totSell = 0;

			using (IDataReader rs = cmd.ExecuteReader())
			{

				while (rs.Read())
				{
					if (!rs.IsDBNull(rs.GetOrdinal("TotalSell")))
						totSell += (double)(decimal)rs["TotalSell"];
				}
			}

			// Each limit is checked on the unrounded totals computed above.
			return !((incomeInterest + incomeDividend) > 50000) && (K1s.Count < 25) && !(totSell > 100000);
		}

		/// <summary>
		/// Returns the first saved row for the club and member, or a default CK1_MA when none
		/// exists; each column read here must be non-null for its cast to succeed, and fields not
		/// read keep their defaults.
		/// </summary>
		public CK1_MA getK1_MA(int MemberID)
		{


			IDbCommand cmd = club.DB.Cmd(
				@"select *
				   from " + club.DB.Prefix + @"ICA_TAX07_MA_K1
				   where tma2_club =  @club and tma2_member=@member");
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);

			CK1_MA iK1 = new CK1_MA();

			using (IDataReader rs = cmd.ExecuteReader())
			{
				if (rs.Read())
				{
					iK1.name = (string)rs["tma2_name"];
					iK1.ssn = (string)rs["tma2_ssn"];
					iK1.address = (string)rs["tma2_address"];
					iK1.city = (string)rs["tma2_city"];
					iK1.state = (string)rs["tma2_state"];
					iK1.zip = (string)rs["tma2_zip"];

					iK1.club_name = (string)rs["tma2_club_name"];
					iK1.club_ein = (string)rs["tma2_club_ein"];
					iK1.club_address = (string)rs["tma2_club_address"];
					iK1.club_city = (string)rs["tma2_club_city"];
					iK1.club_state = (string)rs["tma2_club_state"];
					iK1.club_zip = (string)rs["tma2_club_zip"];

					iK1.f8 = (string)rs["tma2_f8"];
					iK1.f9 = (string)rs["tma2_f9"];
					iK1.f10 = (string)rs["tma2_f10"];
					iK1.f11 = (string)rs["tma2_f11"];
					iK1.f13 = (string)rs["tma2_f13"];
					iK1.f14 = (string)rs["tma2_f14"];
					iK1.f15 = (string)rs["tma2_f15"];
					iK1.f18 = (string)rs["tma2_f18"];
					iK1.f25 = (string)rs["tma2_f25"];
					iK1.f26 = (string)rs["tma2_f26"];
					iK1.f27 = (string)rs["tma2_f27"];
					iK1.f28 = (string)rs["tma2_f28"];
					iK1.f29 = (string)rs["tma2_f29"];
					iK1.f30 = (string)rs["tma2_f30"];

					iK1.c1_1 = (bool)rs["tma2_c1_1"];
					iK1.c1_2 = (bool)rs["tma2_c1_2"];
					iK1.c15 = (bool)rs["tma2_c15"];
					iK1.c18 = (bool)rs["tma2_c18"];
					iK1.c25 = (bool)rs["tma2_c25"];
					iK1.c26 = (bool)rs["tma2_c26"];
					iK1.c27 = (bool)rs["tma2_c27"];
					iK1.c30 = (bool)rs["tma2_c30"];

					iK1.f31_1 = (string)rs["tma2_f31_1"];
					iK1.f31_2 = (string)rs["tma2_f31_2"];
					iK1.f31_3 = (string)rs["tma2_f31_3"];
					iK1.f31_4 = (string)rs["tma2_f31_4"];
					iK1.f32_1 = (string)rs["tma2_f32_1"];
					iK1.f32_2 = (string)rs["tma2_f32_2"];
					iK1.f32_3 = (string)rs["tma2_f32_3"];
					iK1.f32_4 = (string)rs["tma2_f32_4"];
					iK1.f33_1 = (string)rs["tma2_f33_1"];
					iK1.f33_2 = (string)rs["tma2_f33_2"];
					iK1.f33_3 = (string)rs["tma2_f33_3"];
					iK1.f33_4 = (string)rs["tma2_f33_4"];
				}
			}
			return iK1;
		}

		/// <summary>
		/// Reads the club's first saved form row, or returns a default CF3MA when none exists; it
		/// also reads c1_6 through c1_12, which CalculateReportMA does not set, and each column
		/// must be non-null for its cast.
		/// </summary>
		public CF3MA getF3_MA()
		{
			IDbCommand cmd = club.DB.Cmd(
				@"select *
				   from " + club.DB.Prefix + @"ICA_TAX07_MA_F3
				   where tma1_club =  @club");
			club.DB.Param(cmd, "@club", club.ID);


			CF3MA iF3 = new CF3MA();
			using (IDataReader rs = cmd.ExecuteReader())
			{
				if (rs.Read())
				{
					iF3.club_name = (string)rs["tma1_club_name"];
					iF3.club_ein = (string)rs["tma1_club_ein"];
					iF3.club_address = (string)rs["tma1_club_address"];
					iF3.club_city = (string)rs["tma1_club_city"];
					iF3.club_state = (string)rs["tma1_club_state"];
					iF3.club_zip = (string)rs["tma1_club_zip"];

					iF3.gross_income = (string)rs["tma1_gross_income"];
					iF3.f15 = (string)rs["tma1_f15"];
					iF3.f16 = (string)rs["tma1_f16"];
					iF3.f17 = (string)rs["tma1_f17"];
					iF3.f18 = (string)rs["tma1_f18"];
					iF3.f19 = (string)rs["tma1_f19"];
					iF3.f21 = (string)rs["tma1_f21"];
					iF3.f22 = (string)rs["tma1_f22"];
					iF3.f23 = (string)rs["tma1_f23"];
					iF3.f26 = (string)rs["tma1_f26"];

					iF3.num_of_partners = (int)rs["tma1_num_of_partners"];

					iF3.c1_1 = (bool)rs["tma1_c1_1"];
					iF3.c1_2 = (bool)rs["tma1_c1_2"];
					iF3.c1_3 = (bool)rs["tma1_c1_3"];
					iF3.c1_4 = (bool)rs["tma1_c1_4"];
					iF3.c1_5 = (bool)rs["tma1_c1_5"];
					iF3.c1_6 = (bool)rs["tma1_c1_6"];
					iF3.c1_7 = (bool)rs["tma1_c1_7"];
					iF3.c1_8 = (bool)rs["tma1_c1_8"];
					iF3.c1_9 = (bool)rs["tma1_c1_9"];
					iF3.c1_10 = (bool)rs["tma1_c1_10"];
					iF3.c1_11 = (bool)rs["tma1_c1_11"];
					iF3.c1_12 = (bool)rs["tma1_c1_12"];
					iF3.c23_neg = (bool)rs["tma1_c23_neg"];
					iF3.c26_neg = (bool)rs["tma1_c26_neg"];

					iF3.stcg = (double)(decimal)rs["tma1_stcg"];
					iF3.stcl = (double)(decimal)rs["tma1_stcl"];
				}
			}

			return iF3;
		}

		/// <summary>
		/// True when at least one saved club form row exists for this club; only the first row is
		/// read.
		/// </summary>
		public bool AlreadyGenerated_MA()
		{
			IDbCommand cmd = club.DB.Cmd(
				@"select *
				   from " + club.DB.Prefix + @"ICA_TAX07_MA_F3
				   where tma1_club =  @club");
			club.DB.Param(cmd, "@club", club.ID);

			using (IDataReader rs = cmd.ExecuteReader())
			{
				if (rs.Read())
				{
					return true;
				}
			}
			return false;
		}
	}
}
