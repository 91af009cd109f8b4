/*
 * Builds the MA partnership return (a CF3MA form) and one CK1_MA form per member for the report
 * period. It also reads back forms already stored for the club. CalculateReportMA first calls Load
 * with fresh C1065 and CSchedD objects, then reads the period totals, the per-member unit totals
 * and the allocations. It also queries the income, security, unit and transaction tables directly,
 * all bounded by StartDate and EndDate. Form amounts are written as digit strings: F3 values in
 * cents with the decimal point removed, K1 values rounded to whole numbers. getK1_MA, getF3_MA and
 * AlreadyGenerated_MA only read the stored ICA_TAX06_MA tables, each filtered by the current club.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;

using System.Xml.Serialization;

using JalmeTro.Data;

namespace JalmeTro.ClubAccounting
{
	/// <summary>
	/// The new version of the tax report printer - supure implementation
	/// </summary>
	public partial class ReportTaxPrinter2006 : Report
	{
		// MA -------------------------------------------
		public Boolean CalculateReportMA(
									string ClubName, string EIN,
									string Street, string City, string State, string Zip,
									bool Amended, bool Final, bool Initial, bool NameChange, bool AddressChange,
									string MAInterest, string GovInterest, string NonMAInterest,
									Hashtable ssnmembers,
									Hashtable residents,
									out CF3MA iF3,
									out ArrayList K1s )
		{		
			// preparing the transaction
			C1065 report = new C1065();
			CSchedD rs = new CSchedD();

			// Load runs before any distribution total, member or unit total below is read.
			Load(report, rs);

			// filling the form header
			iF3 = new CF3MA();

			double dMAInterest   = 0;
			double dNonMAInterest= 0;
			double dGovInterest  = 0;

			// A string that fails to parse leaves its value at 0, so blank or malformed interest
			// inputs count as no interest.
			Double.TryParse(MAInterest,    NumberStyles.Number, null, out dMAInterest);
			Double.TryParse(NonMAInterest, NumberStyles.Number, null, out dNonMAInterest);
			Double.TryParse(GovInterest,   NumberStyles.Number, null, out dGovInterest);

			DateTime dt = DateTime.Now;
			// dt starts at the current time and is passed by ref, so whatever FirstTransactionDate
			// leaves in it is written as month, day and four-digit year with no separators.
			AccountingBusinessLogic.FirstTransactionDate( club, ref dt );
			iF3.club_date            = dt.ToString( "MMddyyyy");
			// Counts every member key, including members later skipped for having no units and no
			// allocations, so it can exceed the number of K1 forms.
			iF3.num_of_partners      = Members.Keys.Count;
			iF3.generated            = true;

			// pannel 1 (header)
			iF3.club_name            = ClubName;
			iF3.club_ein             = EIN.Replace("-", "");
			iF3.club_address         = Street;
			iF3.club_city            = City;
			iF3.club_state           = State;
			iF3.club_zip             = Zip;

			iF3.c1_1                 = Initial;
			iF3.c1_2                 = Final;
			iF3.c1_3                 = NameChange;
			iF3.c1_4                 = AddressChange;
			iF3.c1_5                 = Amended;

			// getting tax info
			double  taxableInterest       = GetDistributionTotal(TAccount.DIST_INTEREST);
			// Plain and money-market dividends are combined into one dividend figure; the K1
			// section below does the same per member.
			double  dividends             = GetDistributionTotal(TAccount.DIST_DIVIDEND) +
											GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
			double  netShortTermCapGains  = GetDistributionTotal(TAccount.DIST_US_STCG);
			double  netLongTermCapGains   = GetDistributionTotal(TAccount.DIST_US_LTCG);
			double  discountedIncome      = GetDistributionTotal(TAccount.DIST_INCOME);

			// filling the main form
			iF3.gross_income         = iF3.f15 = Math.Round(taxableInterest + dividends, 2).ToString("0.00").Replace(".", "");

			//  MA and non MA tax exempt income
			if (Math.Round(dGovInterest, 2) != 0)
				iF3.f16     = Math.Round(dGovInterest, 2).ToString("0.00").Replace(".", "");
			// Each F3 amount is rounded to cents, formatted with two decimals and stripped of the
			// point, e.g. 1234.5 becomes "1234.50" and then "123450". A field is only set when its
			// rounded value is non-zero, so zero amounts stay unset.
			if (Math.Round(dMAInterest, 2) != 0)
				iF3.f17     = Math.Round(dMAInterest, 2).ToString("0.00").Replace(".", "");
			// Taxable interest plus dividends, less the government and MA interest entered by the
			// caller.
			if (Math.Round(taxableInterest + dividends - dGovInterest - dMAInterest, 2) != 0)
				iF3.f18     = Math.Round(taxableInterest + dividends - dGovInterest - dMAInterest, 2).ToString("0.00").Replace(".",	"");
			if (Math.Round(dNonMAInterest, 2) != 0)
				iF3.f19     = Math.Round(dNonMAInterest, 2).ToString("0.00").Replace(".", "");

			if (Math.Round(discountedIncome, 2) != 0)
				iF3.f21     = Math.Round(discountedIncome, 2).ToString("0.00").Replace(".", "");
			
			
			// calculationg stcg
			double stcg = 0;
			// First part of the short-term gain total: positive DIST_US_STCG income rows in the
			// period; negative rows are ignored.
			IDbCommand  cmd = club.DB.Cmd(
				@" SELECT cin_amount AS Amount " +
				@"  FROM  " + club.DB.Prefix + "ICA_INCOME I " +
				@"  WHERE (cin_date <=      @end_date) AND " +
				@"        (cin_club =      @club_id) AND " +
				@"        (cin_date >=      @start_date) AND " +
				@"        (I.cin_type = " + TAccount.DIST_US_STCG + ") " );

			// The upper bound is the day before EndDate, inclusive, so the period runs from
			// StartDate through EndDate minus one day.
			club.DB.Param( cmd, "@end_date",      EndDate.AddDays(-1) );
			club.DB.Param( cmd, "@club_id",       club.ID );
			club.DB.Param( cmd, "@start_date",    StartDate );
	
			using (IDataReader re = cmd.ExecuteReader())
			{
				int Amount = re.GetOrdinal("Amount");
				while (re.Read())
				{
					if (!re.IsDBNull(Amount))
					{
						double temp = (double)(decimal)re["Amount"];
						if (temp > 0)
							stcg += temp;
					}
				}
			}


			// we need to find how much profit on positive sells we made
			cmd = club.DB.Cmd(
				@" SELECT SL.csl_date AS DateStamp, " +
				@"        SL.csl_sale_basis + SL.csl_cost_basis AS Amount, " +
				@"        TL.ctl_tax_date as TaxDate " +
				@"  FROM (" + club.DB.Prefix + "ICA_SECURITY_LEDGER SL INNER JOIN " +
				@"        " + club.DB.Prefix + "ICA_TRANSACTION T ON SL.csl_club = T.ctx_club AND SL.csl_transaction = T.ctx_id) INNER JOIN " +
				@"        " + club.DB.Prefix + "ICA_TAX_LOT_DATE TL ON SL.csl_club = TL.ctl_club AND SL.csl_tax_lot = TL.ctl_id " +
				@"  WHERE (SL.csl_date <= @end_date) AND " +
				@"        (SL.csl_club = @club_id) AND " +
				@"        (SL.csl_date >= @start_date) AND " +
				@"        (T.ctx_type = " + TAccount.SELL_SECURITY + @" or SL.csl_type = 1) " );

			club.DB.Param( cmd, "@end_date",      EndDate.AddDays(-1) );
			club.DB.Param( cmd, "@club_id",       club.ID );
			club.DB.Param( cmd, "@start_date",    StartDate );

			// Second part of the total: each sale's Amount (sale basis plus cost basis) is
			// classified by Main.Get_Gain_Type from the sale and tax-lot dates. Only positive
			// short-term results are added. TaxDate, DateStamp and Amount are cast directly, so
			// these columns must be non-null.
			using (IDataReader r = cmd.ExecuteReader())
			{
				while ( r.Read() )
				{
					DateTime taxDate = (DateTime)r["TaxDate"];
					DateTime dateStamp = (DateTime)r["DateStamp"];
					double profit = (double)(decimal)r["Amount"];
					int gain_type = Main.Get_Gain_Type( dateStamp, taxDate, profit );
					if (gain_type == TAccount.DIST_US_STCG && profit > 0)
						stcg += profit;
				}
			}

			{
				iF3.stcg = stcg;
				// stcl is defined so that stcg + stcl equals netShortTermCapGains. E.g. net 300
				// with stcg 500 gives stcl -200, which shows on the form as 200 with c23_neg set.
				iF3.stcl = netShortTermCapGains - stcg;
				if (Math.Round(stcg, 2) != 0)
					iF3.f22     = Math.Round(stcg, 2).ToString("0.00").Replace(".", "");
				if (Math.Round(netShortTermCapGains - stcg, 2) != 0)
				{
					iF3.f23     = Math.Round(Math.Abs(netShortTermCapGains - stcg), 2).ToString("0.00").Replace(".", "");
					if ((netShortTermCapGains - stcg) < 0)
						iF3.c23_neg = true;
				}
				// The long-term figure is written as an absolute value, with its sign carried by
				// c26_neg.
				if (Math.Round(netLongTermCapGains, 2) != 0)
				{
					iF3.f26     = Math.Round(Math.Abs(netLongTermCapGains), 2).ToString("0.00").Replace(".", "");
					if (netLongTermCapGains < 0)
						iF3.c26_neg = true;
				}

				// K1 MA generation
				K1s = new ArrayList();
				
				// Each member passing the filter below yields one K1 form, added in Members.Keys
				// order.
				foreach (int memberId in Members.Keys)
				{
					DistMember member = (DistMember)Members[memberId];

					double tSU = totalStartUnits;
					double tEU = totalEndUnits;
					// End totals below 0.003 are treated as zero, so the end percentages fall to 0
					// instead of being computed against a near-zero total. The start totals are
					// not clamped.
					if (tEU < 0.003)
						tEU = 0;
					double tSUPA = totalStartUnitsPlusAnnounced;
					double tEUPA = totalEndUnitsPlusAnnounced;
					if (tEUPA < 0.003)
						tEUPA = 0;
					
					// Percentages are 0 to 100 scale, e.g. 25 units of 200 gives 12.5.
					double unitsStartPercent			= (tSU != 0) ? ((100 * member.StartUnits) / tSU) : 0;
					double unitsEndPercent				= (tEU != 0) ? ((100 * member.EndUnits) / tEU) : 0;
					double unitsStartPercentPlusAnn		= (tSUPA != 0) ? ((100 * member.StartUnitsPlusAnnounced) / tSUPA) : 0;
					double unitsEndPercentPlusAnn		= (tEUPA != 0) ? ((100 * member.EndUnitsPlusAnnounced) / tEUPA) : 0;

					// A member is skipped only when all four percentages are effectively zero and
					// MemberHasAllocations reports nothing for them.
					if ( Math.Abs(unitsStartPercent) < 0.00001 &&
						 Math.Abs(unitsEndPercent) < 0.00001 &&
						 Math.Abs(unitsStartPercentPlusAnn) < 0.00001 &&
						 Math.Abs(unitsEndPercentPlusAnn) < 0.00001 && 
						 !MemberHasAllocations( memberId ))
						 continue;
					
					CK1_MA k1Form = new CK1_MA();

					double dist1 = GetMemberAllocation( memberId, TAccount.DIST_INTEREST ); // interest
					double dist2 = GetMemberAllocation( memberId, TAccount.DIST_DIVIDEND ) + 
						GetMemberAllocation( memberId, TAccount.DIST_MMDIVIDEND ); // dividends
					double dist3 = GetMemberAllocation( memberId, TAccount.DIST_US_STCG ); // US STCG
					double dist4 = GetMemberAllocation( memberId, TAccount.DIST_US_LTCG ); // US LTCG
					double dist5 = GetMemberAllocation( memberId, TAccount.DIST_INCOME ); // Income
					// Charity, deductible expense and foreign tax are negated as read, so later
					// sums subtract them to add the raw allocation back.
					double dist10 = -GetMemberAllocation( memberId, TAccount.DIST_CHARITY ); //charitable
					double dist11 = -GetMemberAllocation( memberId, TAccount.DIST_EXPENSE ); // deductible
					double dist8 = GetMemberAllocation( memberId, TAccount.DIST_TAX_FREE_INTEREST ); // tax free

					double dist15 = GetMemberAllocation(memberId, TAccount.DIST_EXPENSE_NODEDUCT); // non deductible
					double dist17 = -GetMemberAllocation(memberId, TAccount.DIST_FOREIGN_TAX); // foreign taxes

					
					// The caller-entered MA, non-MA and government interest are split by end-unit
					// percentage alone, e.g. 200 of MA interest at 12.5% gives 25.
					double dist6 = dMAInterest * unitsEndPercent / 100; // MA
					double dist7 = dNonMAInterest * unitsEndPercent / 100; // NonMA
					double dist19 = dGovInterest * unitsEndPercent / 100; // gov interest
					
					// Splits the member's short-term allocation in the club's stcg-to-stcl ratio.
					// With stcg 500, stcl -200 and dist3 30, dist13 is 50 and dist14 is -20. A
					// zero club net gives 0 for both.
					double dist13 = (iF3.stcg + iF3.stcl == 0) ?
						0.0 : (dist3 * iF3.stcg / (iF3.stcg + iF3.stcl)); // stcg portion
					double dist14 = (iF3.stcg + iF3.stcl == 0) ?
						0.0 : (dist3 * iF3.stcl / (iF3.stcg + iF3.stcl)); // stcl portion


                    // Pannel 1
                    {
                        k1Form.club_ein             = EIN.Replace("-", "");
                        k1Form.club_name            = ClubName;
                        k1Form.club_address         = Street;
                        k1Form.club_city            = City;
                        k1Form.club_state           = State;
                        k1Form.club_zip             = Zip;

                        // Name and address parts are joined with a single space, so an empty
                        // Street2 leaves a trailing space.
                        k1Form.name                 = member.FirstName + " " + member.LastName;
                        k1Form.ssn                  = member.SSN.Replace("-", "");
                        k1Form.address              = member.Street1 + " " + member.Street2;
                        k1Form.city                 = member.City;
                        k1Form.state                = member.State;
                        k1Form.zip                  = member.Zip;
                    }
					
					// Calculating Pannel 2
					{
						// Residency comes only from whether the caller's residents table holds the
						// member id; c1_2 is always its opposite.
						k1Form.c1_1					= residents.ContainsKey( memberId );
						k1Form.c1_2					= !k1Form.c1_1;
						k1Form.c1_3					= Final;
						k1Form.c1_4					= Amended;

						// Each percentage is passed to CUtils as a fraction (percent / 100) and
						// split into two strings, the second with 5 as its precision argument.
						k1Form.f31_1				= CUtils.getIntPart( unitsStartPercent / 100, false, true );
						k1Form.f31_2				= CUtils.getFloatPart( unitsStartPercent / 100, false, true, 5 );
						k1Form.f31_3				= CUtils.getIntPart( unitsEndPercent / 100, false, true );
						k1Form.f31_4				= CUtils.getFloatPart( unitsEndPercent / 100, false, true, 5 );

						// The f32 group receives exactly the same values as the f31 group.
						k1Form.f32_1				= CUtils.getIntPart( unitsStartPercent / 100, false, true );
						k1Form.f32_2				= CUtils.getFloatPart( unitsStartPercent / 100, false, true, 5 );
						k1Form.f32_3				= CUtils.getIntPart( unitsEndPercent / 100, false, true );
						k1Form.f32_4				= CUtils.getFloatPart( unitsEndPercent / 100, false, true, 5 );

						// The f33 group uses the unit totals that include announced units.
						k1Form.f33_1				= CUtils.getIntPart( unitsStartPercentPlusAnn / 100, false, true );
						k1Form.f33_2				= CUtils.getFloatPart( unitsStartPercentPlusAnn / 100, false, true, 5 );
						k1Form.f33_3				= CUtils.getIntPart( unitsEndPercentPlusAnn / 100, false, true );
						k1Form.f33_4				= CUtils.getFloatPart( unitsEndPercentPlusAnn / 100, false, true, 5 );

                        // K1 amounts use Math.Round with its default to-even rule, so 2.5 becomes
                        // "2" and 3.5 becomes "4".
                        k1Form.f8                   = Math.Round(dist19).ToString("0");
                        k1Form.f9                   = Math.Round(dist6).ToString("0");
                        k1Form.f10                  = Math.Round(dist1 + dist2 - dist19 - dist6).ToString("0");
                        k1Form.f11                  = Math.Round(dist7).ToString("0");

                        k1Form.f13                  = Math.Round(dist5).ToString("0");
                        k1Form.f14                  = Math.Round(dist13).ToString("0");
                        k1Form.f15                  = Math.Round(Math.Abs(dist14)).ToString("0");
                        k1Form.f18                  = Math.Round(Math.Abs(dist4)).ToString("0");

                        // f15 and f18 hold absolute values, so the sign is kept only in these
                        // flags.
                        if (dist14 < 0)
                            k1Form.c15 = true;
                        if (dist4 < 0)
                            k1Form.c18 = true;
					}

					// Calculating Pannel 3
					{
                        double beginAccountValue    = Distributions.MemberBasis(club, StartDate, memberId);
                        // Uses the non-MA interest share but not the MA share, and adds the
                        // short-term and long-term gain allocations.
                        double transactions         = dist1 + dist2 - dist19 + dist7 + dist5 + dist13 + dist14 + dist4;
						// Adds interest, dividends, both gain types, income, tax-free interest and
						// non-deductible expense. Subtracting the negated dist10, dist11 and
						// dist17 adds their raw allocations.
						double investmentIncome     = dist1 + dist2 + dist3 + dist4 + dist5 + dist8 - dist10 - dist11 - dist17 + dist15;
						double newFunds             = 0;

						// Member deposits and fees in the period, summed from the cost basis of
						// unit-ledger rows joined to their transactions.
						cmd = club.DB.Cmd(
							@" select sum(cul_cost_basis) as Basis " +
							@"  from " + club.DB.Prefix + "ICA_UNIT_LEDGER UL inner join " + club.DB.Prefix + "ICA_TRANSACTION T on UL.cul_club=T.ctx_club and UL.cul_transaction=T.ctx_id and UL.cul_date=T.ctx_date " +
							@"  where cul_date <=      @end_date and " +
							@"        cul_date >=      @start_date and " +
							@"        cul_club =      @club_id and " +
							@"        cul_member =      @member_id and " +
							@"        ctx_type in (" + TAccount.DEPOSIT_CASH + "," + TAccount.MEMBER_FEE + ")" );
						// Like the gain queries, this one stops the day before EndDate.
						IDataParameter endDate = club.DB.Param( cmd, "@end_date",      EndDate.AddDays( -1 ) );
						club.DB.Param( cmd, "@start_date",    StartDate );
						club.DB.Param( cmd, "@club_id",       club.ID );
						club.DB.Param( cmd, "@member_id",     memberId );

						// The aggregate yields one row; a null sum, when there are no matching
						// rows, leaves newFunds at 0.
						using (IDataReader ra = cmd.ExecuteReader()) // they have to be bank transactions by definition
						{
							while (ra.Read())
							{
								if (!ra.IsDBNull(ra.GetOrdinal("Basis")))
									newFunds				= (double)(decimal)ra["Basis"];
							}
						}

                        // This must run after newFunds is read, because the same command is re-run
                        // below with a widened end date.
                        double endAccountValue      = Distributions.MemberBasis(club, EndDate, memberId);
                        // endAccountValue counts the deposits and fees dated EndDate too; they
                        // belong to the next period, as in newFunds, so they come off it as well.
                        endDate.Value = EndDate;
                        // With end_date now EndDate, the scalar is deposits and fees from
                        // StartDate through EndDate. Subtracting newFunds leaves those dated
                        // EndDate itself, e.g. 1300 − 1000 removes 300. A DBNull result is not
                        // decimal, so no adjustment is made.
                        object onEndDate = cmd.ExecuteScalar();
                        if (onEndDate is decimal) endAccountValue -= (double)(decimal)onEndDate - newFunds;
                        // Withdrawals are the balancing figure, e.g. 5000 begin + 400 income +
                        // 1000 new funds − 6000 end gives 400.
                        double withdrawals          = beginAccountValue + investmentIncome + newFunds - endAccountValue;
						
						// Values shown as absolutes carry their sign in the matching c flags; f28
						// and f29 keep their own sign.
						k1Form.f25                  = Math.Round(Math.Abs(beginAccountValue)).ToString("0");
						k1Form.f26                  = Math.Round(Math.Abs(transactions)).ToString("0");
						k1Form.f27                  = Math.Round(Math.Abs(investmentIncome)).ToString("0");
						k1Form.f28                  = Math.Round(newFunds).ToString("0");
						k1Form.f29                  = Math.Round(withdrawals).ToString("0");
						k1Form.f30                  = Math.Round(Math.Abs(endAccountValue)).ToString("0");

						if (beginAccountValue < 0)
							k1Form.c25 = true;
						if (transactions < 0)
							k1Form.c26 = true;
						if (investmentIncome < 0)
							k1Form.c27 = true;
						if (endAccountValue < 0)
							k1Form.c30 = true;
					}
					
					// erasing zeros
					{
						// Any amount that rounds to "0" is blanked, and its sign flag is cleared
						// so an empty field never shows as negative.
						if (k1Form.f8.Equals("0")) k1Form.f8 = "";
						if (k1Form.f9.Equals("0")) k1Form.f9 = "";
						if (k1Form.f10.Equals("0")) k1Form.f10 = "";
						if (k1Form.f11.Equals("0")) k1Form.f11 = "";
						
						if (k1Form.f13.Equals("0")) k1Form.f13 = "";
						if (k1Form.f14.Equals("0")) k1Form.f14 = "";
						if (k1Form.f15.Equals("0"))
						{
							k1Form.f15 = "";
							k1Form.c15 = false;
						}
						if (k1Form.f18.Equals("0"))
						{
							k1Form.f18 = "";
							k1Form.c18 = false;
						}
						
						if (k1Form.f25.Equals("0"))
						{
							k1Form.f25 = "";
							k1Form.c25 = false;
						}
						if (k1Form.f26.Equals("0"))
						{
							k1Form.f26 = "";
							k1Form.c26 = false;
						}
						if (k1Form.f27.Equals("0"))
						{
							k1Form.f27 = "";
							k1Form.c27 = false;
						}
						if (k1Form.f28.Equals("0")) k1Form.f28 = "";
						if (k1Form.f29.Equals("0")) k1Form.f29 = "";
						if (k1Form.f30.Equals("0"))
						{
							k1Form.f30 = "";
							k1Form.c30 = false;
						}
					}
					
					// memId ties the form back to its member; it is not part of the stored columns
					// read by getK1_MA.
					k1Form.memId = memberId;
					K1s.Add(k1Form);
				}
			}
			
			// Sums sale basis over the period. Unlike the gain queries, it uses a strict less-than
			// on EndDate and no transaction-type filter.
			cmd = club.DB.Cmd(
				" select sum(csl_sale_basis) as TotalSell" +
				"    from " + club.DB.Prefix + "ICA_SECURITY_LEDGER" +
				"    where csl_club =  @club" +
				"      and csl_date >= @start_date" +
				"      and csl_date <  @end_date" );
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);

			double totalSell = 0;
			using (IDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
					// A null sum, when no sales fall in the period, leaves totalSell at 0.
					if (!r.IsDBNull(r.GetOrdinal("TotalSell")))
						totalSell += (double)(decimal)r["TotalSell"];
				}
			}

			// Returns true only when taxable interest plus dividends is at most 50000, fewer than
			// 25 K1 forms were produced and total sales are at most 100000. The forms are filled
			// either way.
			return !(taxableInterest + dividends > 50000) && K1s.Count < 25 && !(totalSell > 100000);
		}


		/// <summary>
		/// Reads the stored K1 row for one member of the current club.
		/// </summary>
		public CK1_MA getK1_MA( int MemberID )
		{
			IDbCommand  cmd = club.DB.Cmd(
				" select *" +
				"  from " + club.DB.Prefix + "ICA_TAX06_MA_K1" +
				"  where tma2_club =      @club and " +
				"        tma2_member=@member"
				);
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@member", MemberID);
			CK1_MA form = new CK1_MA();

			// Only the first matching row is used; with no row, a blank CK1_MA is returned. Every
			// column is cast directly, so a DBNull value throws. c1_3, c1_4 and memId keep their
			// default values.
			using (IDataReader r = cmd.ExecuteReader())
			{
				if (r.Read())
				{
					form.name = (string)r["tma2_name"];
					form.ssn = (string)r["tma2_ssn"];
					form.address = (string)r["tma2_address"];
					form.city = (string)r["tma2_city"];
					form.state = (string)r["tma2_state"];
					form.zip = (string)r["tma2_zip"];

					form.club_name = (string)r["tma2_club_name"];
					form.club_ein = (string)r["tma2_club_ein"];
					form.club_address = (string)r["tma2_club_address"];
					form.club_city = (string)r["tma2_club_city"];
					form.club_state = (string)r["tma2_club_state"];
					form.club_zip = (string)r["tma2_club_zip"];

					form.f8 = (string)r["tma2_f8"];
					form.f9 = (string)r["tma2_f9"];
					form.f10 = (string)r["tma2_f10"];
					form.f11 = (string)r["tma2_f11"];
					form.f13 = (string)r["tma2_f13"];
					form.f14 = (string)r["tma2_f14"];
					form.f15 = (string)r["tma2_f15"];
					form.f18 = (string)r["tma2_f18"];
					form.f25 = (string)r["tma2_f25"];
					form.f26 = (string)r["tma2_f26"];
					form.f27 = (string)r["tma2_f27"];
					form.f28 = (string)r["tma2_f28"];
					form.f29 = (string)r["tma2_f29"];
					form.f30 = (string)r["tma2_f30"];

					form.c1_1 = (bool)r["tma2_c1_1"];
					form.c1_2 = (bool)r["tma2_c1_2"];
					form.c15 = (bool)r["tma2_c15"];
					form.c18 = (bool)r["tma2_c18"];
					form.c25 = (bool)r["tma2_c25"];
					form.c26 = (bool)r["tma2_c26"];
					form.c27 = (bool)r["tma2_c27"];
					form.c30 = (bool)r["tma2_c30"];

					form.f31_1 = (string)r["tma2_f31_1"];
					form.f31_2 = (string)r["tma2_f31_2"];
					form.f31_3 = (string)r["tma2_f31_3"];
					form.f31_4 = (string)r["tma2_f31_4"];
					form.f32_1 = (string)r["tma2_f32_1"];
					form.f32_2 = (string)r["tma2_f32_2"];
					form.f32_3 = (string)r["tma2_f32_3"];
					form.f32_4 = (string)r["tma2_f32_4"];
					form.f33_1 = (string)r["tma2_f33_1"];
					form.f33_2 = (string)r["tma2_f33_2"];
					form.f33_3 = (string)r["tma2_f33_3"];
					form.f33_4 = (string)r["tma2_f33_4"];
				}
			}
			
			return form;
		}
		
		/// <summary>
		/// Reads the stored F3 row for the current club, using the first row if several match and
		/// returning a blank form when none does.
		/// </summary>
		public CF3MA getF3_MA()
		{
			IDbCommand  cmd = club.DB.Cmd(
				" select *" +
				"  from " + club.DB.Prefix + "ICA_TAX06_MA_F3" +
				"  where tma1_club =      @club"
				);
			club.DB.Param(cmd, "@club", club.ID);
			CF3MA form = new CF3MA();

			using (IDataReader r = cmd.ExecuteReader())
			{
				if (r.Read())
				{
					form.club_name = (string)r["tma1_club_name"];
					form.club_ein = (string)r["tma1_club_ein"];
					form.club_address = (string)r["tma1_club_address"];
					form.club_city = (string)r["tma1_club_city"];
					form.club_state = (string)r["tma1_club_state"];
					form.club_zip = (string)r["tma1_club_zip"];

					form.gross_income = (string)r["tma1_gross_income"];
					form.f15 = (string)r["tma1_f15"];
					form.f16 = (string)r["tma1_f16"];
					form.f17 = (string)r["tma1_f17"];
					form.f18 = (string)r["tma1_f18"];
					form.f19 = (string)r["tma1_f19"];
					form.f21 = (string)r["tma1_f21"];
					form.f22 = (string)r["tma1_f22"];
					form.f23 = (string)r["tma1_f23"];
					form.f26 = (string)r["tma1_f26"];

					// Numeric and flag columns are cast straight to int, bool and decimal, so they
					// must be non-null. stcg and stcl come back as doubles from decimal columns.
					form.num_of_partners = (int)r["tma1_num_of_partners"];

					form.c1_1 = (bool)r["tma1_c1_1"];
					form.c1_2 = (bool)r["tma1_c1_2"];
					form.c1_3 = (bool)r["tma1_c1_3"];
					form.c1_4 = (bool)r["tma1_c1_4"];
					form.c1_5 = (bool)r["tma1_c1_5"];
					form.c1_6 = (bool)r["tma1_c1_6"];
					form.c1_7 = (bool)r["tma1_c1_7"];
					form.c1_8 = (bool)r["tma1_c1_8"];
					form.c1_9 = (bool)r["tma1_c1_9"];
					form.c1_10 = (bool)r["tma1_c1_10"];
					form.c1_11 = (bool)r["tma1_c1_11"];
					form.c1_12 = (bool)r["tma1_c1_12"];
					form.c23_neg = (bool)r["tma1_c23_neg"];
					form.c26_neg = (bool)r["tma1_c26_neg"];
					form.stcg = (double)(decimal)r["tma1_stcg"];
					form.stcl = (double)(decimal)r["tma1_stcl"];
				}
			}
			
			return form;
		}
		
		/// <summary>
		/// True when any F3 row exists for the current club; the row's contents are not examined.
		/// </summary>
		public bool  AlreadyGenerated_MA()
		{
			IDbCommand cmd = club.DB.Cmd(
				" select *" +
				"  from " + club.DB.Prefix + "ICA_TAX06_MA_F3" +
				"  where tma1_club =      @club"
				);
			club.DB.Param( cmd, "@club", club.ID );
			using (IDataReader r = cmd.ExecuteReader())
			{
				if (r.Read())
				{
					// Returning inside the using block still disposes the reader.
					return true;
				}
			}
			return false;
		}
	}
}
