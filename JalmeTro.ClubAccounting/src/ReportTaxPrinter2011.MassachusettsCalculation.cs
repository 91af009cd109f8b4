/*
 * Builds the Massachusetts partnership return and one member schedule per qualifying member, and
 * reads a saved member schedule back. CalculateReportMA fills the return's federal and state lines
 * from GetDistributionTotal and the interest strings passed in. It then splits short-term gains by
 * querying income and security-sale rows, and loops over Members to prorate each member's share
 * and work out basis figures. It reads shared report state such as StartDate, EndDate, Members,
 * the unit totals and club.DB. getK1_MA only loads stored columns and does no calculation.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;

using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2011 : Report
    {
        /// <summary>
        /// Returns true only when club interest plus dividends is at most 50000, fewer than 25
        /// member schedules were made, and the period's sale basis total is at most 100000. The
        /// filled return comes back in iF3 and the member schedules in K1s. ssnmembers supplies an
        /// SSN for a member whose own is blank, and residents decides which members get the
        /// full-year box.
        /// </summary>
        public bool CalculateReportMA(string ClubName, string EIN, string Street,
	                                     string City, string State, string Zip,
	                                     int Type, bool Audit, bool Amended,
	                                     bool Final, bool Initial,
                                         bool NameChange, bool AddressChange,
                                         string MAInterest, string GovInterest,
                                         string NonMAInterest,
	                                     Hashtable ssnmembers, Hashtable residents,
	                                     out CF3MA iF3, out ArrayList K1s)
	    {
		    C1065 iF1 = new C1065();
		    CSchedD iF2 = new CSchedD();

		    Load(iF1,iF2);
            iF3 = new CF3MA();
		    // TryParse leaves 0 when parsing fails, so an empty or malformed interest string adds
		    // nothing. NumberStyles.Number with a null provider uses the current culture and
		    // accepts thousands separators, as in "1,250.75".
		    double maInt = 0;
		    double nonMaInt = 0;
		    double govInt = 0;
		    double.TryParse(MAInterest, NumberStyles.Number, null, out maInt);
		    double.TryParse(NonMAInterest, NumberStyles.Number, null, out nonMaInt);
		    double.TryParse(GovInterest, NumberStyles.Number, null, out govInt);
		    // The ref argument starts at today's date, so if FirstTransactionDate leaves it
		    // unchanged the return shows today. It is written as eight digits: month, day, then
		    // the four-digit year.
		    DateTime startDate = DateTime.Now;
		    AccountingBusinessLogic.FirstTransactionDate(club, ref startDate);
		    iF3.club_date = startDate.ToString("MMddyyyy");
		    iF3.num_of_partners = Members.Keys.Count;

		    // For a next-year short return both period bounds move forward one year. AddYears
		    // turns February 29 into February 28 when the target year has no leap day.
		    if (CalculateNextYearShortReturn)
		    {
			    iF3.StartDate = iF3.StartDate.AddYears(1);
			    iF3.EndDate = iF3.EndDate.AddYears(1);
		    }
		    iF3.generated = true;
		    iF3.club_name = ClubName;
		    // Dashes are removed so the EIN is stored as digits only.
		    iF3.club_ein = EIN.Replace("-","");
		    iF3.club_address = Street;
		    iF3.club_city = City;
		    iF3.club_state = State;
		    iF3.club_zip = Zip;
		    iF3.c1_1 = Initial;
		    iF3.c1_2 = Final;
		    iF3.c1_3 = NameChange;
		    iF3.c1_4 = AddressChange;
		    iF3.c1_5 = Amended;
		    iF3.type = Type;
		    iF3.audit = Audit;

		    // Each total covers the whole club for the report period. Expense and foreign tax are
		    // negated as they are read, so a total stored as -200 is carried as 200.
		    double interest = GetDistributionTotal(TAccount.DIST_INTEREST);
		    double dividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
		    double qdividend = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
		    double stcg = GetDistributionTotal(TAccount.DIST_US_STCG);
		    double ltcg = GetDistributionTotal(TAccount.DIST_US_LTCG);
		    GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
		    GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
		    GetDistributionTotal(TAccount.DIST_US_5YCG);
		    GetDistributionTotal(TAccount.DIST_UNRECAP_1250);
		    GetDistributionTotal(TAccount.DIST_CHARITY);
		    double income = GetDistributionTotal(TAccount.DIST_INCOME);
		    double otherExpense = -GetDistributionTotal(TAccount.DIST_EXPENSE);
		    double totalIncome = interest + dividend + income;
		    double tax = -GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
		    double taxfreeinterests = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
		    double nondeductexpenses = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
		    // Takes non-deductible expenses and tax-free interest out of totalDistributed; for
		    // example, 5000 distributed with 100 and 300 of those gives 4600.
		    double totalPayout = totalDistributed - nondeductexpenses - taxfreeinterests;

		    // Federal reference lines are whole-number strings. The "0" format rounds halves away
		    // from zero, so 1234.5 becomes "1235" and 1234.4 becomes "1234".
		    iF3.fed_42 = interest.ToString("0");
		    iF3.fed_43a = dividend.ToString("0");
		    iF3.fed_43b = qdividend.ToString("0");
		    iF3.fed_45 = stcg.ToString("0");
		    iF3.fed_46a = ltcg.ToString("0");
		    iF3.fed_48 = income.ToString("0");
		    iF3.fed_50d = otherExpense.ToString("0");
		    iF3.fed_51c = nondeductexpenses.ToString("0");
		    iF3.fed_52a = "";
		    iF3.fed_52b = TotalStockWithdrawn.ToString("0");
		    iF3.fed_53a = totalIncome.ToString("0");
		    iF3.fed_53b = otherExpense.ToString("0");
		    iF3.fed_54 = totalPayout.ToString("0");

		    CF3MA workingForm3 = iF3;
		    CF3MA totalForm3 = iF3;
		    double dTemp = 0;
		    double calcstcg = 0;

		    // State money lines hold cents with the decimal point stripped: 1234.5 becomes 1234.50
		    // and is written as "123450". f18 is interest plus dividends less the user-entered
		    // government and MA interest, so 1000 - 200 - 300 gives "50000". A line whose value
		    // rounds to 0 is left unset.
		    totalForm3.gross_income = workingForm3.f15 = (Math.Round(interest + dividend,2)).ToString("0.00").Replace(".","");
		    // Tax exempt
		    dTemp = govInt;
		    if (Math.Round(dTemp,2) != 0) { workingForm3.f16 = Math.Round(dTemp,2).ToString("0.00").Replace(".",""); }
		    // Taxable from us gov
		    dTemp = maInt;
		    if (Math.Round(dTemp,2) != 0) { workingForm3.f17 = Math.Round(dTemp,2).ToString("0.00").Replace(".",""); }
		    // MA non-gov
		    if (Math.Round(interest+dividend-govInt-maInt,2) != 0) { workingForm3.f18 = Math.Round(interest+dividend-govInt-maInt,2).ToString("0.00").Replace(".",""); }
		    // Not MA
		    dTemp = nonMaInt;
		    if (Math.Round(dTemp,2) != 0) { workingForm3.f19 = Math.Round(dTemp,2).ToString("0.00").Replace(".",""); }
		    if (Math.Round(income,2) != 0) { workingForm3.f21 = Math.Round(income,2).ToString("0.00").Replace(".",""); }

		    // Calculate actual value of short term gains - sales made of options
		    // bought within the last 6 months (goes under NON-US STCG)
		    calcstcg = 0;

		    // Adds up only the positive short-term gain income rows in the period. The upper bound
		    // is EndDate minus one day with <=, so a row dated exactly EndDate is left out, like
		    // the strict < EndDate in the sale total query at the end.
		    IDbCommand cmd = club.DB.Cmd(
			    " SELECT cin_amount AS Amount "+
			    " FROM  " + club.DB.Prefix + "ICA_INCOME I " +
			    " WHERE (cin_date <=      @end_date) AND" +
			    "       (cin_club =      @club_id) AND" +
			    "       (cin_date >=      @start_date) AND" +
			    "       (I.cin_type = " + TAccount.DIST_US_STCG + ") "); 
		    club.DB.Param(cmd, "@end_date", EndDate.AddDays(-1));
		    club.DB.Param(cmd, "@club_id", club.ID);
		    club.DB.Param(cmd, "@start_date", StartDate);
		    using(IDataReader dataReader = cmd.ExecuteReader())
		    {
			    int colAmount = dataReader.GetOrdinal("Amount");
			    while (dataReader.Read())
			    {
				    if (!dataReader.IsDBNull(colAmount))
				    {
					    // The double cast needs the provider to return the amount as decimal; any
					    // other boxed type throws InvalidCastException.
					    double amt = (double)(decimal)dataReader["Amount"];
					    if (amt > 0) calcstcg += amt;
				    }
			    }
		    }

		    // Look for cash dividends resulting from options
		    cmd = club.DB.Cmd(
			    " SELECT SL.csl_date AS DateStamp, "+
			    "        SL.csl_sale_basis + SL.csl_cost_basis AS Amount, "+
			    "        TL.ctl_tax_date as TaxDate "+
			    " FROM (" + club.DB.Prefix + "ICA_SECURITY_LEDGER SL INNER JOIN "+
			    "       " + club.DB.Prefix + "ICA_TRANSACTION T ON SL.csl_club = T.ctx_club AND SL.csl_transaction = T.ctx_id) INNER JOIN "+
			    "       " + club.DB.Prefix + "ICA_TAX_LOT_DATE TL ON SL.csl_club = TL.ctl_club AND SL.csl_tax_lot = TL.ctl_id "+
			    " WHERE (SL.csl_date <= @end_date) AND" +
			    "       (SL.csl_club = @club_id) AND" +
			    "       (SL.csl_date >= @start_date) AND" +
			    "       (T.ctx_type = " + TAccount.SELL_SECURITY + " or SL.csl_type = 1) ");
		    club.DB.Param(cmd, "@end_date", EndDate.AddDays(-1));
		    club.DB.Param(cmd, "@club_id", club.ID);
		    club.DB.Param(cmd, "@start_date", StartDate);
		    using(IDataReader dataReader = cmd.ExecuteReader())
		    {
			    while (dataReader.Read())
			    {
				    // Each sale row, or ledger row with csl_type 1, is classified by
				    // Main.Get_Gain_Type from its sale date and the lot's tax date. Only positive
				    // amounts classified as short-term add to calcstcg. The direct casts throw if
				    // any of the three columns is null.
				    DateTime taxdate = (DateTime)dataReader["TaxDate"];
				    DateTime datestamp = (DateTime)dataReader["DateStamp"];
				    double amt = (double)(decimal)dataReader["Amount"];
				    int gainType = Main.Get_Gain_Type(datestamp,taxdate,amt);
				    // Short gain okay, all else ignor, else will show up wrong later
				    if (gainType == TAccount.DIST_US_STCG && amt > 0) calcstcg += amt;

			    }
		    }
		    // stcl is what is left of the club's short-term total after calcstcg, so stcg plus
		    // stcl equals that total. For example, a total of 1000 with calcstcg 300 gives stcg
		    // 300 and stcl 700, and this pair later splits each member's share.
		    iF3.stcg = calcstcg;
		    iF3.stcl = stcg-calcstcg;

		    // NON-US STCG value (neg amt: IRS LIMIT - keep as whole)
		    if (Math.Round(calcstcg,2) != 0) { workingForm3.f22 = Math.Round(calcstcg,2).ToString("0.00").Replace(".",""); }

		    // NON-US STCL value (neg amt: IRS LIMIT - keep as whole)
		    if (Math.Round(stcg-calcstcg,2) != 0)
		    {
			    // The line holds the magnitude and c23_neg carries the sign, so -450.25 is written
			    // as "45025" with the flag set. c26_neg works the same way for long-term gains
			    // below.
			    workingForm3.f23 = Math.Round(Math.Abs(stcg-calcstcg),2).ToString("0.00").Replace(".","");
			    if (stcg-calcstcg < 0) iF3.c23_neg = true;
		    }
		    // LTCG Gains (neg amt: IRS LIMIT - keep as whole)
		    if (Math.Round(ltcg,2) != 0)
		    {
			    workingForm3.f26 = Math.Round(Math.Abs(ltcg),2).ToString("0.00").Replace(".","");
			    if (ltcg < 0) iF3.c26_neg = true;
		    }
		    // A member gets a schedule only with a start or end share, in plain or announced
		    // units, of at least 0.00001 percent, or with any allocation. Members skipped here do
		    // not count in K1s.Count, which feeds the return value.
		    K1s = new ArrayList();
		    foreach (int mid in Members.Keys)
		    {
			    DistMember m = (DistMember)Members[mid];
			    double td_total = totalStartUnits;
			    double tde_total = totalEndUnits;
			    // Totals below 0.003 units count as zero, so a tiny leftover total gives
			    // percentages of 0. A zero total also gives 0 instead of a division by zero.
			    if (tde_total < .003) tde_total = 0;
			    double td_total_announced = totalStartUnitsPlusAnnounced;
			    double tde_total_announced = totalEndUnitsPlusAnnounced;
			    if (tde_total_announced < .003) tde_total_announced = 0;
			    // Percentages use a 0-100 scale: 25 units of 200 gives 12.5.
			    double td_percent = td_total != 0 ? (100 * m.StartUnits / td_total) : 0;
			    double tde_percent =  tde_total != 0 ? (100 * m.EndUnits / tde_total) : 0;
			    double td_percent_announced = td_total_announced != 0 ? (100 * m.StartUnitsPlusAnnounced / td_total_announced) : 0;
			    double tde_percent_announced =  tde_total_announced != 0 ? (100 * m.EndUnitsPlusAnnounced / tde_total_announced) : 0;
			    if (Math.Abs(td_percent) >= .00001 || Math.Abs(tde_percent) >= .00001 ||
				    Math.Abs(td_percent_announced) >= .00001 || Math.Abs(tde_percent_announced) >= .00001 ||
				    MemberHasAllocations(mid))
			    {
				    CK1_MA form3ma = new CK1_MA();
				    if (CalculateNextYearShortReturn)
				    {
					    form3ma.StartDate = form3ma.StartDate.AddYears(1);
					    form3ma.EndDate = form3ma.EndDate.AddYears(1);
				    }
				    double m_interest = GetMemberAllocation(mid,TAccount.DIST_INTEREST);
				    double m_dividend = GetMemberAllocation(mid,TAccount.DIST_DIVIDEND) + GetMemberAllocation(mid,TAccount.DIST_MMDIVIDEND);
				    double m_stcg = GetMemberAllocation(mid,TAccount.DIST_US_STCG);
				    double m_ltcg = GetMemberAllocation(mid,TAccount.DIST_US_LTCG);
				    double m_income = GetMemberAllocation(mid,TAccount.DIST_INCOME);
				    double m_charity = -GetMemberAllocation(mid,TAccount.DIST_CHARITY);
				    double m_otherexpenses = -GetMemberAllocation(mid,TAccount.DIST_EXPENSE);
				    double m_taxfreeinterests = GetMemberAllocation(mid,TAccount.DIST_TAX_FREE_INTEREST);
				    double m_nondeductexpenses = GetMemberAllocation(mid,TAccount.DIST_EXPENSE_NODEDUCT);
				    double m_foreigntax = -GetMemberAllocation(mid,TAccount.DIST_FOREIGN_TAX);
				    // The user-entered government, non-MA and MA interest amounts are prorated by
				    // the member's end-of-period share only. At 12.5 percent, 800 of government
				    // interest gives 100.
				    double m_govinterest = govInt*tde_percent/100;
				    double m_natinterest = nonMaInt*tde_percent/100;
				    double m_qint = maInt*tde_percent/100;
				    // Splits the member's short-term allocation in the club's stcg-to-stcl ratio:
				    // with 300 and 700, a member share of 100 becomes 30 and 70. If the two sum to
				    // zero, both parts are 0.
				    double m_stcg_other = (iF3.stcg + iF3.stcl) != 0 ? m_stcg*iF3.stcg/(iF3.stcg + iF3.stcl) : 0;
				    double m_stcl = (iF3.stcg + iF3.stcl) != 0 ? m_stcg*iF3.stcl/(iF3.stcg + iF3.stcl) : 0;

				    // A blank SSN on the member record is filled from ssnmembers, keyed by member
				    // id, before it is copied below with dashes removed.
				    if (m.SSN == "" && ssnmembers.ContainsKey(mid))
				    {
					    m.SSN = (string)ssnmembers[mid];
				    }


				    form3ma.club_ein = EIN.Replace("-","");
				    form3ma.club_name = ClubName;
				    form3ma.club_address = Street;
				    form3ma.club_city = City;
				    form3ma.club_state = State;
				    form3ma.club_zip = Zip;
				    // Names and street lines are joined with a space, so an empty Street2 leaves a
				    // trailing space in the address.
				    form3ma.name = m.FirstName + " " + m.LastName;
				    form3ma.ssn = m.SSN.Replace("-","");
				    form3ma.address = m.Street1 + " " + m.Street2;
				    form3ma.city = m.City;
				    form3ma.state = m.State;
				    form3ma.zip = m.Zip;
                    form3ma.c1_1 = residents.ContainsKey(mid); // MA Full Year
				    form3ma.c1_2 = !form3ma.c1_1; // MA Part Year
				    form3ma.c1_3 = Final;  // Final
				    form3ma.c1_4 = Amended; // Amended
				    // Shares are passed as 0-1 fractions, so 12.5 percent becomes 0.125. f31 and
				    // f32 get the same start and end shares, and f33 uses the announced-unit
				    // shares.
				    form3ma.f31_1 = CUtils.getIntPart(td_percent / 100, false, true);
			        form3ma.f31_2 = CUtils.getFloatPart(td_percent / 100, false, true, 5);
				    form3ma.f31_3 = CUtils.getIntPart(tde_percent / 100, false, true);
			        form3ma.f31_4 = CUtils.getFloatPart(tde_percent / 100, false, true, 5);

				    form3ma.f32_1 = CUtils.getIntPart(td_percent / 100, false, true);
			        form3ma.f32_2 = CUtils.getFloatPart(td_percent / 100, false, true, 5);
				    form3ma.f32_3 = CUtils.getIntPart(tde_percent / 100, false, true);
			        form3ma.f32_4 = CUtils.getFloatPart(tde_percent / 100, false, true, 5);

				    form3ma.f33_1 = CUtils.getIntPart(td_percent_announced / 100, false, true);
			        form3ma.f33_2 = CUtils.getFloatPart(td_percent_announced / 100, false, true, 5);
				    form3ma.f33_3 = CUtils.getIntPart(tde_percent_announced / 100, false, true);
			        form3ma.f33_4 = CUtils.getFloatPart(tde_percent_announced / 100, false, true, 5);

				    // Math.Round with no mode rounds halves to even, so 2.5 gives 2 and 3.5 gives
				    // 4. This differs from the "0" format used on the return's federal lines.
				    form3ma.f8 = Math.Round(m_govinterest,0).ToString("0");
				    form3ma.f9 = Math.Round(m_qint,0).ToString("0");
				    form3ma.f10 = Math.Round(m_interest+m_dividend-m_govinterest-m_qint,0).ToString("0");
				    form3ma.f11 = Math.Round(m_natinterest,0).ToString("0");
				    form3ma.f13 = Math.Round(m_income,0).ToString("0"); // Income
				    form3ma.f14 = Math.Round(m_stcg_other,0).ToString("0"); // NON-US STCG VALUE
				    form3ma.f15 = Math.Round(Math.Abs(m_stcl),0).ToString("0"); // NON-US STCL VALUE
				    form3ma.f18 = Math.Round(Math.Abs(m_ltcg),0).ToString("0"); // LTCG VALUE
				    if (m_stcl < 0) form3ma.c15 = true;
				    if (m_ltcg < 0) form3ma.c18 = true;

				    // basis is the member's basis as of StartDate. Charity, expense and foreign
				    // tax were negated when read, so subtracting them in caymemo means a raw
				    // charity allocation of -50 lowers caymemo by 50.
				    double basis = Distributions.MemberBasis(club,StartDate,mid);
				    double income_total =  m_interest + m_dividend - m_govinterest + m_natinterest + m_income + m_stcg_other + m_stcl + m_ltcg;
				    double caymemo = m_interest + m_dividend + m_stcg + m_ltcg + m_income + m_taxfreeinterests -
					    m_charity - m_otherexpenses - m_foreigntax + m_nondeductexpenses;

				    // Adds up the member's cash deposit and fee transactions in the period. SUM
				    // yields one row, which is null when nothing matches, and then period_cost
				    // stays 0.
				    double period_cost = 0;

				    cmd = club.DB.Cmd(
					    " SELECT SUM(cul_cost_basis) AS Basis "+
					    " FROM  " + club.DB.Prefix + "ICA_UNIT_LEDGER UL INNER JOIN " +
					    club.DB.Prefix + "ICA_TRANSACTION T on UL.cul_club=T.ctx_club and UL.cul_transaction=T.ctx_id and UL.cul_date=T.ctx_date " +
					    " WHERE cul_date <=      @end_date AND" +
					    "       cul_date >=      @start_date AND" +
					    "       cul_club =      @club_id AND" +
					    "       cul_member =      @member_id AND" +
					    "       ctx_type in ("+TAccount.DEPOSIT_CASH+","+TAccount.MEMBER_FEE+")");
				    // The end date is shifted back a day like the other inclusive queries, so a
				    // deposit or fee dated exactly on EndDate is left out of period_cost.
				    IDataParameter endDate = club.DB.Param(cmd, "@end_date", EndDate.AddDays(-1));
				    club.DB.Param(cmd, "@start_date", StartDate);
				    club.DB.Param(cmd, "@club_id", club.ID);
				    club.DB.Param(cmd, "@member_id", mid);
				    using(IDataReader dataReader = cmd.ExecuteReader())
				    {
					    while (dataReader.Read())
					    {
						    if (!dataReader.IsDBNull(dataReader.GetOrdinal("Basis")))
						    {
							    period_cost = (double)(decimal)dataReader["Basis"];
						    }
					    }
				    }

				    double distbasis = Distributions.MemberBasis(club,EndDate,mid);
				    // distbasis counts the deposits and fees dated EndDate too; they belong to the
				    // next period, as in period_cost, so they come off distbasis as well.
				    endDate.Value = EndDate;
				    // The same command runs again with the bound moved to EndDate; its sum minus
				    // period_cost is what is dated EndDate, so 700 - 500 takes 200 off distbasis.
				    // A null sum is not a decimal and leaves distbasis unchanged.
				    object onEndDate = cmd.ExecuteScalar();
				    if (onEndDate is decimal) distbasis -= (double)(decimal)onEndDate - period_cost;
				    // Balances opening basis plus the period's allocations and deposits against
				    // closing basis: 1000 + 120 + 300 - 1350 gives 70. f28 and f29 keep their
				    // sign, while the other basis lines print a magnitude with a flag.
				    double distended = basis + caymemo + period_cost - distbasis;
				    form3ma.f25 = Math.Round(Math.Abs(basis),0).ToString("0");
				    form3ma.f26 = Math.Round(Math.Abs(income_total),0).ToString("0");
				    form3ma.f27 = Math.Round(Math.Abs(caymemo),0).ToString("0");
				    form3ma.f28 = Math.Round(period_cost,0).ToString("0");
				    form3ma.f29 = Math.Round(distended,0).ToString("0");
				    form3ma.f30 = Math.Round(Math.Abs(distbasis),0).ToString("0");
				    if (basis < 0) form3ma.c25 = true;
				    if (income_total < 0) form3ma.c26 = true;
				    if (caymemo < 0) form3ma.c27 = true;
				    if (distbasis < 0) form3ma.c30 = true;

				    // A line that rounds to "0" is blanked and its negative flag cleared. So an
				    // m_stcl of -0.4, flagged above, prints as an empty, unflagged line.
				    if (form3ma.f8.Equals("0")) form3ma.f8 = "";
				    if (form3ma.f9.Equals("0")) form3ma.f9 = "";
				    if (form3ma.f10.Equals("0")) form3ma.f10 = "";
				    if (form3ma.f11.Equals("0")) form3ma.f11 = "";
				    if (form3ma.f13.Equals("0")) form3ma.f13 = "";
				    if (form3ma.f14.Equals("0")) form3ma.f14 = "";
				    if (form3ma.f15.Equals("0"))
				    {
					    form3ma.f15 = "";
					    form3ma.c15 = false;
				    }
				    if (form3ma.f18.Equals("0"))
				    {
					    form3ma.f18 = "";
					    form3ma.c18 = false;
				    }

				    if (form3ma.f25.Equals("0"))
				    {
					    form3ma.f25 = "";
					    form3ma.c25 = false;
				    }
				    if (form3ma.f26.Equals("0"))
				    {
					    form3ma.f26 = "";
					    form3ma.c26 = false;
				    }
				    if (form3ma.f27.Equals("0"))
				    {
					    form3ma.f27 = "";
					    form3ma.c27 = false;
				    }
				    if (form3ma.f28.Equals("0")) form3ma.f28 = "";
				    if (form3ma.f29.Equals("0")) form3ma.f29 = "";
				    if (form3ma.f30.Equals("0"))
				    {
					    form3ma.f30 = "";
					    form3ma.c30 = false;
				    }
				    form3ma.memId = mid;
				    K1s.Add(form3ma);
			    }
		    }
		    // Totals the sale basis of all security ledger rows from StartDate up to but not
		    // including EndDate. The single SUM row is null when there are no rows, which leaves
		    // TotalSell at 0.
		    cmd = club.DB.Cmd(
				    " select sum(csl_sale_basis) as TotalSell "+
				    " from " + club.DB.Prefix + "ICA_SECURITY_LEDGER " +
				    " where csl_club =  @club "+
				    "   and csl_date >= @start_date "+
				    "   and csl_date <  @end_date ");
		    club.DB.Param(cmd, "@club", club.ID);
		    club.DB.Param(cmd, "@start_date", StartDate);
		    club.DB.Param(cmd, "@end_date", EndDate);
		    double TotalSell = 0;

		    using(IDataReader dataReader = cmd.ExecuteReader())
		    {
			    while (dataReader.Read())
			    {
				    if (!dataReader.IsDBNull(dataReader.GetOrdinal("TotalSell")))
				    {
					    TotalSell += (double)(decimal)dataReader["TotalSell"];
				    }
			    }
		    }

		    return (interest + dividend <= 50000 && K1s.Count < 25 && TotalSell <= 100000);
	    }
	    /// <summary>
	    /// Loads the stored schedule for one member of this club, reading only the first matching
	    /// row. With no row, a new CK1_MA comes back holding only its constructor defaults. Each
	    /// column is cast directly, so a null column throws InvalidCastException.
	    /// </summary>
	    public CK1_MA getK1_MA(int MemberID)
	    {
		    IDbCommand cmd = club.DB.Cmd(
			    "select *"+
			    "   from " + club.DB.Prefix + "ICA_TAX11_MA_K1" +
			    "   where tma2_club =      @club and tma2_member=@member");

		    club.DB.Param(cmd, "@club", club.ID);
		    club.DB.Param(cmd, "@member", MemberID);

		    CK1_MA form3ma = new CK1_MA();
		    using(IDataReader dataReader = cmd.ExecuteReader())
		    {
			    if (dataReader.Read())
			    {
				    form3ma.name = (string)dataReader["tma2_name"];
				    form3ma.ssn = (string)dataReader["tma2_ssn"];
				    form3ma.address = (string)dataReader["tma2_address"];
				    form3ma.city = (string)dataReader["tma2_city"];
				    form3ma.state = (string)dataReader["tma2_state"];
				    form3ma.zip = (string)dataReader["tma2_zip"];
				    form3ma.club_name = (string)dataReader["tma2_club_name"];
				    form3ma.club_ein = (string)dataReader["tma2_club_ein"];
				    form3ma.club_address = (string)dataReader["tma2_club_address"];
				    form3ma.club_city = (string)dataReader["tma2_club_city"];
				    form3ma.club_state = (string)dataReader["tma2_club_state"];
				    form3ma.club_zip = (string)dataReader["tma2_club_zip"];
				    form3ma.StartDate = (DateTime)dataReader["tma2_start_date"];
				    form3ma.EndDate = (DateTime)dataReader["tma2_end_date"];
				    form3ma.f8 = (string)dataReader["tma2_f8"];
				    form3ma.f9 = (string)dataReader["tma2_f9"];
				    form3ma.f10 = (string)dataReader["tma2_f10"];
				    form3ma.f11 = (string)dataReader["tma2_f11"];
				    form3ma.f13 = (string)dataReader["tma2_f13"];
				    form3ma.f14 = (string)dataReader["tma2_f14"];
				    form3ma.f15 = (string)dataReader["tma2_f15"];
				    form3ma.f18 = (string)dataReader["tma2_f18"];
				    form3ma.f25 = (string)dataReader["tma2_f25"];
				    form3ma.f26 = (string)dataReader["tma2_f26"];
				    form3ma.f27 = (string)dataReader["tma2_f27"];
				    form3ma.f28 = (string)dataReader["tma2_f28"];
				    form3ma.f29 = (string)dataReader["tma2_f29"];
				    form3ma.f30 = (string)dataReader["tma2_f30"];
				    form3ma.c1_1 = (bool)dataReader["tma2_c1_1"];
				    form3ma.c1_2 = (bool)dataReader["tma2_c1_2"];
				    form3ma.c15 = (bool)dataReader["tma2_c15"];
				    form3ma.c18 = (bool)dataReader["tma2_c18"];
				    form3ma.c25 = (bool)dataReader["tma2_c25"];
				    form3ma.c26 = (bool)dataReader["tma2_c26"];
				    form3ma.c27 = (bool)dataReader["tma2_c27"];
				    form3ma.c30 = (bool)dataReader["tma2_c30"];
				    form3ma.f31_1 = (string)dataReader["tma2_f31_1"];
				    form3ma.f31_2 = (string)dataReader["tma2_f31_2"];
				    form3ma.f31_3 = (string)dataReader["tma2_f31_3"];
				    form3ma.f31_4 = (string)dataReader["tma2_f31_4"];
				    form3ma.f32_1 = (string)dataReader["tma2_f32_1"];
				    form3ma.f32_2 = (string)dataReader["tma2_f32_2"];
				    form3ma.f32_3 = (string)dataReader["tma2_f32_3"];
				    form3ma.f32_4 = (string)dataReader["tma2_f32_4"];
				    form3ma.f33_1 = (string)dataReader["tma2_f33_1"];
				    form3ma.f33_2 = (string)dataReader["tma2_f33_2"];
				    form3ma.f33_3 = (string)dataReader["tma2_f33_3"];
				    form3ma.f33_4 = (string)dataReader["tma2_f33_4"];
			    }
		    }
		    return form3ma;
	    }
    }
}
