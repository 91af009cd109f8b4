/*
 * Computes a club-level tax form (CF3MA) and one CK1_MA per member from the club's distribution
 * totals, per-member allocations and ledger queries, and reads saved copies of those forms back
 * from the ICA_TAX08_MA tables. CalculateReportMA first calls Load with fresh federal objects. It
 * then relies on class state (club, Members, the unit totals, StartDate and EndDate) to fill the
 * club form, add up short-term gains, build each member's K-1, and finally sum sales for its
 * boolean result. getK1_MA, getF3_MA and AlreadyGenerated_MA only read rows by club id; nothing in
 * this file writes them.
 */
namespace JalmeTro.ClubAccounting

{

	public partial class ReportTaxPrinter2008 : Report 
	{

		#region GenerateReport

        /// <summary>
        /// Fills iF3 and K1s as out values and returns true only when the club's interest plus
        /// dividends is at most 50000, fewer than 25 K-1s were produced, and the sale basis total
        /// in the period is at most 100000. Form amounts are written as strings: club lines are
        /// cents with the point removed, and member lines are whole numbers.
        /// </summary>
        public bool CalculateReportMA(string ClubName, string EIN, string Street, string City, string State, string Zip, bool Amended, bool Final, bool Initial, bool NameChange, bool AddressChange, string MAInterest, string GovInterest, string NonMAInterest, System.Collections.Hashtable ssnmembers, System.Collections.Hashtable residents, out CF3MA iF3,out System.Collections.ArrayList K1s) 
        {
            C1065 fed = new C1065();
            CSchedD federalTax = new CSchedD();
            // Load runs before anything else so that the class state read below (Members, unit
            // totals, distribution totals) is current.
            Load(fed, federalTax);

            iF3 = new CF3MA();
            double intMA =0;
            double intOther=0;
            double intGov =0;
            // Parsing uses the current culture with NumberStyles.Number, so a thousands separator
            // is accepted; an empty or unparsable string leaves the amount at 0 rather than
            // throwing.
            double.TryParse(MAInterest, System.Globalization.NumberStyles.Number, null,out intMA);
            double.TryParse(NonMAInterest, System.Globalization.NumberStyles.Number, null, out intOther);
            double.TryParse(GovInterest, System.Globalization.NumberStyles.Number, null, out intGov);

            // Now is only a fallback; it is passed by ref so FirstTransactionDate can replace it,
            // and it is then written as two-digit month, two-digit day and four-digit year with no
            // separators.
            System.DateTime firstTran = System.DateTime.Now;
            AccountingBusinessLogic.FirstTransactionDate(club, ref firstTran);
            iF3.club_date = firstTran.ToString("MMddyyyy");

            // Counts every key in Members, including members skipped later by the hasEntry test,
            // so it can exceed K1s.Count.
            iF3.num_of_partners = Members.Keys.Count;
            iF3.generated = true;
            iF3.club_name = ClubName;
            // Dashes are stripped from the EIN here and again for every K-1, so "12-3456789" is
            // stored as "123456789".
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
            // Dividend and money-market dividend totals are added together; the same pairing is
            // used for each member's dividendShare so club and member lines match.
            double taxExmpt = GetDistributionTotal(TAccount.DIST_INTEREST);
            double dividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double stcg = GetDistributionTotal(TAccount.DIST_US_STCG);
            double ltcg = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double other = GetDistributionTotal(TAccount.DIST_INCOME);

            // Both fields get the same string: the sum rounded to cents, with the decimal point
            // dropped, so 1234.5 becomes "1234.50" and then "123450".
            iF3.gross_income = iF3.f15 = System.Math.Round(taxExmpt + dividend, 2).ToString("0.00").Replace(".", "");
            double isf = intGov;
            // A line whose value rounds to zero is left unassigned, so it keeps whatever a new
            // CF3MA holds; the same pattern is used for f17 through f26.
            if (System.Math.Round(isf, 2) != 0)
                iF3.f16 = System.Math.Round(isf, 2).ToString("0.00").Replace(".", "");
            {
                double mainterest = intMA;
                if (System.Math.Round(mainterest, 2) != 0)
                    iF3.f17 = System.Math.Round(mainterest, 2).ToString("0.00").Replace(".", "");
            }

            // The remainder after removing government and MA interest: with taxExmpt 1000,
            // dividend 500, intGov 200 and intMA 300, f18 becomes "100000".
            if (System.Math.Round(taxExmpt + dividend - isf - intMA, 2) != 0)
                iF3.f18 = System.Math.Round(taxExmpt + dividend - isf - intMA, 2).ToString("0.00").Replace(".", "");


            double nontaxable = intOther;
            if (System.Math.Round(nontaxable, 2) != 0)
                iF3.f19 = System.Math.Round(nontaxable, 2).ToString("0.00").Replace(".", "");
               
            if (System.Math.Round(other, 2) != 0)
                iF3.f21 = System.Math.Round(other, 2).ToString("0.00").Replace(".", "");

            double stcggains = 0;
            //process sales
            //           ICA_INCOME shortterm
            System.Data.IDbCommand taxexemptCmd = club.DB.Cmd(@" SELECT cin_amount AS Amount  FROM  " + club.DB.Prefix + "ICA_INCOME I  WHERE (cin_date <=      @end_date) AND        (cin_club =      @club_id) AND        (cin_date >=      @start_date) AND        (I.cin_type = " + TAccount.DIST_US_STCG + ") ");

            // The end date is set one day before EndDate, so with inclusive bounds the query
            // covers StartDate through the day before EndDate; the sales query below uses the same
            // window.
            club.DB.Param(taxexemptCmd, "@end_date", EndDate.AddDays(-1));
			club.DB.Param(taxexemptCmd, "@club_id", club.ID);
			club.DB.Param(taxexemptCmd, "@start_date", StartDate);
            System.Data.IDataReader taxexemptReader = taxexemptCmd.ExecuteReader();
            try
            {
                int ColAmount = taxexemptReader.GetOrdinal("Amount");
                while (taxexemptReader.Read())
                {
                    if (!taxexemptReader.IsDBNull(ColAmount))
                    {
                        // Unboxing goes object to decimal first, so the column must hold a decimal
                        // or the cast throws InvalidCastException; only positive amounts are
                        // added, so negative short-term distributions do not reduce stcggains.
                        double taxexempttmp = (double)(double)(decimal)taxexemptReader["Amount"];
                        if (taxexempttmp > 0)
                        {
                            stcggains += taxexempttmp;
                        }
                    }
                }
            }
            finally
            {
                if (taxexemptReader != null)
                {
                    taxexemptReader.Dispose();
                }
            }

            
            // Amount is the sum of the sale basis and cost basis columns for each ledger row that
            // belongs to a sell transaction or has csl_type 1, joined to its tax lot for the
            // holding start date.
            System.Data.IDbCommand taxexemptCmdSales = club.DB.Cmd(@" SELECT SL.csl_date AS DateStamp,         SL.csl_sale_basis + SL.csl_cost_basis AS Amount,         TL.ctl_tax_date as TaxDate  FROM (" + club.DB.Prefix + "ICA_SECURITY_LEDGER SL INNER JOIN        " + club.DB.Prefix + "ICA_TRANSACTION T ON SL.csl_club = T.ctx_club AND SL.csl_transaction = T.ctx_id) INNER JOIN        " + club.DB.Prefix + "ICA_TAX_LOT_DATE TL ON SL.csl_club = TL.ctl_club AND SL.csl_tax_lot = TL.ctl_id  WHERE (SL.csl_date <= @end_date) AND        (SL.csl_club = @club_id) AND        (SL.csl_date >= @start_date) AND        (T.ctx_type = " + TAccount.SELL_SECURITY + " or SL.csl_type = 1) ");
            club.DB.Param(taxexemptCmdSales, "@end_date", EndDate.AddDays(-1));
			club.DB.Param(taxexemptCmdSales, "@club_id", club.ID);
			club.DB.Param(taxexemptCmdSales, "@start_date", StartDate);
            System.Data.IDataReader taxexemptReadersales = taxexemptCmdSales.ExecuteReader();
            try
            {
                while (taxexemptReadersales.Read())
                {
                    System.DateTime taxexemptdate2 = (System.DateTime)taxexemptReadersales["TaxDate"];
                    System.DateTime taxexemptdate1 = (System.DateTime)taxexemptReadersales["DateStamp"];
                    double taxexempttmp = (double)(double)(decimal)taxexemptReadersales["Amount"];
                    // Get_Gain_Type classifies each sale from its ledger date, its tax-lot date
                    // and its amount; only rows it reports as DIST_US_STCG with a positive amount
                    // are added to the gains already collected from income.
                    int long_term = Main.Get_Gain_Type(taxexemptdate1, taxexemptdate2, taxexempttmp);
                    if ((long_term == TAccount.DIST_US_STCG) && (taxexempttmp > 0))
                    {
                        stcggains += taxexempttmp;
                    }
                }
            }
            finally
            {
                if (taxexemptReadersales != null)
                {
                    taxexemptReadersales.Dispose();
                }
            }

            // stcl is whatever part of the distributed short-term total is not covered by the
            // gains: stcg 800 with stcggains 1000 gives stcl -200, f22 "100000" and f23 "20000"
            // with c23_neg set.
            iF3.stcg = stcggains;
            iF3.stcl = stcg - stcggains;
            if (System.Math.Round(stcggains, 2) != 0)
                iF3.f22 = System.Math.Round(stcggains, 2).ToString("0.00").Replace(".", "");

            if (System.Math.Round(stcg - stcggains, 2) != 0)
            {
                // f23 and f26 hold magnitudes only; the sign is carried in the c23_neg and c26_neg
                // flags.
                iF3.f23 = System.Math.Round(System.Math.Abs(stcg - stcggains), 2).ToString("0.00").Replace(".", "");
                if (stcg - stcggains < 0)
                    iF3.c23_neg = true;
            }
            if (System.Math.Round(ltcg, 2) != 0)
            {
                iF3.f26 = System.Math.Round(System.Math.Abs(ltcg), 2).ToString("0.00").Replace(".", "");
                if (ltcg < 0)
                    iF3.c26_neg = true;
            }

            K1s = new System.Collections.ArrayList();


			foreach (int Member in Members.Keys) 
            {

                //
                // calculate each target amounts
                //
                DistMember dMember = (DistMember)Members[Member];
                // Copies of the class-level unit totals. An end total below 0.003 is treated as
                // zero, so a nearly emptied club gives percentages of 0 instead of dividing by a
                // tiny leftover.
                double LocalStartUnits = totalStartUnits;
                double LocalEndUnits = totalEndUnits;
                if (LocalEndUnits < 0.003)
                    LocalEndUnits = 0;
                double LocalStartUnitsPlusAnnounced = totalStartUnitsPlusAnnounced;
                double LocalEndUnitsPlusAnnounced = totalEndUnitsPlusAnnounced;
                if (LocalEndUnitsPlusAnnounced < 0.003)
                    LocalEndUnitsPlusAnnounced = 0;

                // Each member's share is a percentage: 25 start units out of 200 gives StartGain
                // 12.5, and a zero total gives 0.
                double StartGain = (LocalStartUnits != 0) ? (100.0 * dMember.StartUnits / (LocalStartUnits)) : 0;
                double EndGain = (LocalEndUnits != 0) ? (100.0 * dMember.EndUnits / (LocalEndUnits)) : 0;
                double StartGainP = (LocalStartUnitsPlusAnnounced != 0) ? (100.0 * dMember.StartUnitsPlusAnnounced / (LocalStartUnitsPlusAnnounced)) : 0;
                double EndGainP = (LocalEndUnitsPlusAnnounced != 0) ? (100.0 * dMember.EndUnitsPlusAnnounced / (LocalEndUnitsPlusAnnounced)) : 0;
                // A member is skipped when all four percentages are under 0.00001 and
                // MemberHasAllocations reports nothing, so former members with allocations still
                // get a K-1.
                bool hasEntry = (System.Math.Abs(StartGain) >= 0.00001) ||
                    (System.Math.Abs(EndGain) >= 0.00001) ||
                    (System.Math.Abs(StartGainP) >= 0.00001) ||
                    (System.Math.Abs(EndGainP) >= 0.00001) || MemberHasAllocations(Member);
                if (!hasEntry)
                    continue;
                CK1_MA k1_ma = new CK1_MA();
                double exemptShare = GetMemberAllocation(Member, TAccount.DIST_INTEREST);
                double dividendShare = GetMemberAllocation(Member, TAccount.DIST_DIVIDEND) + GetMemberAllocation(Member, TAccount.DIST_MMDIVIDEND);
                double stcgShare = GetMemberAllocation(Member, TAccount.DIST_US_STCG);
                double ltcgShare = GetMemberAllocation(Member, TAccount.DIST_US_LTCG);
                double otherShare = GetMemberAllocation(Member, TAccount.DIST_INCOME);
                // Charity, expense and foreign tax allocations are negated here, so subtracting
                // them in asset lowers the total.
                double charityShare = -1 * GetMemberAllocation(Member, TAccount.DIST_CHARITY);
                double expenseShare = -1 * GetMemberAllocation(Member, TAccount.DIST_EXPENSE);
                double taxfreeShare = GetMemberAllocation(Member, TAccount.DIST_TAX_FREE_INTEREST);
                double expenseNonDeductShare = GetMemberAllocation(Member, TAccount.DIST_EXPENSE_NODEDUCT);
                double foreignTaxShare = -1 * GetMemberAllocation(Member, TAccount.DIST_FOREIGN_TAX);
                // State interest lines are split by the member's end percentage only: intMA 1000
                // with EndGain 12.5 gives MAEndShare 125.
                double otherEndShare = intOther * EndGain / 100;
                double MAEndShare = intMA * EndGain / 100;
                double GovEndShare = intGov * EndGain / 100;
                // iF3.stcg + iF3.stcl equals the club's distributed short-term total, so the
                // member's short-term share is split in the club's gain-to-loss ratio: stcg 1000
                // and stcl -200 with stcgShare 80 give 100 gain and -20 loss. A zero total gives 0
                // for both.
                double stcgGainsMember = iF3.stcg + iF3.stcl != 0 ? stcgShare * iF3.stcg / (iF3.stcg + iF3.stcl) : 0;
                double stclGainsMember = iF3.stcg + iF3.stcl != 0 ? stcgShare * iF3.stcl / (iF3.stcg + iF3.stcl) : 0;

                // The lookup table only fills an empty SSN, and the value is written into the
                // shared DistMember, so it stays on that entry after this call.
                if (dMember.SSN == "" && ssnmembers.ContainsKey(Member))
                    dMember.SSN = (string)ssnmembers[Member];
                k1_ma.club_ein = EIN.Replace("-", "");
                k1_ma.club_name = ClubName;
                k1_ma.club_address = Street;
                k1_ma.club_city = City;
                k1_ma.club_state = State;
                k1_ma.club_zip = Zip;
                k1_ma.name = dMember.FirstName + " " + dMember.LastName;
                k1_ma.ssn = dMember.SSN.Replace("-", "");
                k1_ma.address = dMember.Street1 + " " + dMember.Street2;
                k1_ma.city = dMember.City;
                k1_ma.state = dMember.State;
                k1_ma.zip = dMember.Zip;
                // Exactly one of the two boxes is set: c1_1 when the member id is a key in
                // residents, c1_2 otherwise.
                k1_ma.c1_1 = residents.ContainsKey(Member);
                k1_ma.c1_2 = !k1_ma.c1_1;
                k1_ma.c1_3 = Final;
                k1_ma.c1_4 = Amended;
                k1_ma.f31_1 = CUtils.getIntPart(StartGain / 100, false, true);
                k1_ma.f31_2 = CUtils.getFloatPart(StartGain / 100, false, true, 5);
                k1_ma.f31_3 = CUtils.getIntPart(EndGain / 100, false, true);
                k1_ma.f31_4 = CUtils.getFloatPart(EndGain / 100, false, true, 5);
                k1_ma.f32_1 = CUtils.getIntPart(StartGain / 100, false, true);
                k1_ma.f32_2 = CUtils.getFloatPart(StartGain / 100, false, true, 5);
                k1_ma.f32_3 = CUtils.getIntPart(EndGain / 100, false, true);
                k1_ma.f32_4 = CUtils.getFloatPart(EndGain / 100, false, true, 5);
                k1_ma.f33_1 = CUtils.getIntPart(StartGainP / 100, false, true);
                k1_ma.f33_2 = CUtils.getFloatPart(StartGainP / 100, false, true, 5);
                k1_ma.f33_3 = CUtils.getIntPart(EndGainP / 100, false, true);
                k1_ma.f33_4 = CUtils.getFloatPart(EndGainP / 100, false, true, 5);
                // Math.Round with no mode rounds halves to even, so 2.5 becomes "2" and 3.5
                // becomes "4"; member lines are whole numbers, unlike the cent strings on the club
                // form.
                k1_ma.f8 = System.Math.Round(GovEndShare, 0).ToString("0");
                k1_ma.f9 = System.Math.Round(MAEndShare, 0).ToString("0");
                // Mirrors club line f18 for one member: interest plus dividends minus the
                // government and MA interest shares.
                k1_ma.f10 = System.Math.Round(exemptShare + dividendShare - GovEndShare - MAEndShare, 0).ToString("0");
                k1_ma.f11 = System.Math.Round(otherEndShare, 0).ToString("0");
                k1_ma.f13 = System.Math.Round(otherShare, 0).ToString("0");
                k1_ma.f14 = System.Math.Round(stcgGainsMember, 0).ToString("0");
                // f15 and f18 are written as magnitudes; the c15 and c18 flags below carry the
                // negative sign.
                k1_ma.f15 = System.Math.Round(System.Math.Abs(stclGainsMember), 0).ToString("0");
                k1_ma.f18 = System.Math.Round(System.Math.Abs(ltcgShare), 0).ToString("0");
                if (stclGainsMember < 0)
                    k1_ma.c15 = true;
                if (ltcgShare < 0)
                    k1_ma.c18 = true;
                double BeginBasis = Distributions.MemberBasis(club, StartDate, Member);
                // contrib adds the income shares, the other-state interest share and the split
                // short-term amounts, while asset adds every allocation, including tax-free
                // interest and non-deductible expense.
                double contrib = exemptShare + dividendShare - GovEndShare + otherEndShare + otherShare + stcgGainsMember + stclGainsMember + ltcgShare;
                double asset = exemptShare + dividendShare + stcgShare + ltcgShare + otherShare + taxfreeShare -
                    charityShare - expenseShare - foreignTaxShare + expenseNonDeductShare;
                double bDeposits = 0;
                // Only deposits and member fees inside the period count as contributed capital.
                // The period stops the day before EndDate.
                System.Data.IDbCommand baseCost = club.DB.Cmd(@" SELECT SUM(cul_cost_basis) AS Basis  FROM  " + club.DB.Prefix + "ICA_UNIT_LEDGER UL INNER JOIN " + club.DB.Prefix + "ICA_TRANSACTION T on UL.cul_club=T.ctx_club and UL.cul_transaction=T.ctx_id and UL.cul_date=T.ctx_date  WHERE cul_date <=      @end_date AND        cul_date >=      @start_date AND        cul_club =      @club_id AND        cul_member =      @member_id AND        ctx_type in ("+TAccount.DEPOSIT_CASH+","+TAccount.MEMBER_FEE+")");
                // The parameter object is kept so its value can be moved to EndDate later and the
                // same command re-run for the ExecuteScalar call.
                System.Data.IDataParameter endDate = club.DB.Param(baseCost, "@end_date", EndDate.AddDays(-1));
                club.DB.Param(baseCost, "@start_date", StartDate);
                club.DB.Param(baseCost, "@club_id", club.ID);
                club.DB.Param(baseCost, "@member_id", Member);
                System.Data.IDataReader bdr = baseCost.ExecuteReader();
                try
                {
                    while (bdr.Read())
                    {
                        if (!bdr.IsDBNull(bdr.GetOrdinal("Basis")))
                        {
                            // SUM returns a single row, which is NULL when the member has no
                            // qualifying entries; bDeposits then stays 0.
                            bDeposits = (double)(double)(decimal)bdr["Basis"];
                        }
                    }
                }
                finally
                {
                    if (bdr != null)
                    {
                        bdr.Dispose();
                    }
                }
                double EndBasis = Distributions.MemberBasis(club, EndDate, Member);
                // EndBasis counts the deposits and fees dated EndDate too; they belong to the next
                // period, as in bDeposits, so they come off EndBasis as well.
                endDate.Value = EndDate;
                object onEndDate = baseCost.ExecuteScalar();
                // ExecuteScalar sums through EndDate itself, so subtracting bDeposits leaves only
                // the amounts dated EndDate: 700 through EndDate and 500 before it take 200 off
                // EndBasis. A null sum is not a decimal, so EndBasis is left unchanged.
                if (onEndDate is decimal) EndBasis -= (double)(decimal)onEndDate - bDeposits;
                // The balancing figure for the basis lines: BeginBasis 1000, asset 150, deposits
                // 200 and EndBasis 1250 give distributions of 100.
                double MDistributions = BeginBasis + asset + bDeposits - EndBasis;
                k1_ma.f25 = System.Math.Round(System.Math.Abs(BeginBasis), 0).ToString("0");
                k1_ma.f26 = System.Math.Round(System.Math.Abs(contrib), 0).ToString("0");
                k1_ma.f27 = System.Math.Round(System.Math.Abs(asset), 0).ToString("0");
                k1_ma.f28 = System.Math.Round(bDeposits, 0).ToString("0");
                k1_ma.f29 = System.Math.Round(MDistributions, 0).ToString("0");
                k1_ma.f30 = System.Math.Round(System.Math.Abs(EndBasis), 0).ToString("0");
                if (BeginBasis < 0) k1_ma.c25 = true;
                if (contrib < 0) k1_ma.c26 = true;
                if (asset < 0) k1_ma.c27 = true;
                if (EndBasis < 0) k1_ma.c30 = true;

                // A "0" string is cleared so the line prints blank, and for signed lines the
                // negative flag is cleared too so no sign shows next to an empty box.
                if (k1_ma.f8.Equals("0")) k1_ma.f8 = "";
                if (k1_ma.f9.Equals("0")) k1_ma.f9 = "";
                if (k1_ma.f10.Equals("0")) k1_ma.f10 = "";
                if (k1_ma.f11.Equals("0")) k1_ma.f11 = "";
                if (k1_ma.f13.Equals("0")) k1_ma.f13 = "";
                if (k1_ma.f14.Equals("0")) k1_ma.f14 = "";
                if (k1_ma.f15.Equals("0")) { k1_ma.f15 = ""; k1_ma.c15 = false; }
                if (k1_ma.f18.Equals("0")) { k1_ma.f18 = ""; k1_ma.c18 = false; }
                if (k1_ma.f25.Equals("0")) { k1_ma.f25 = ""; k1_ma.c25 = false; }
                if (k1_ma.f26.Equals("0")) { k1_ma.f26 = ""; k1_ma.c26 = false; }
                if (k1_ma.f27.Equals("0")) { k1_ma.f27 = ""; k1_ma.c27 = false; }
                if (k1_ma.f28.Equals("0")) k1_ma.f28 = "";
                if (k1_ma.f29.Equals("0")) k1_ma.f29 = "";
                if (k1_ma.f30.Equals("0")) { k1_ma.f30 = ""; k1_ma.c30 = false; }

                // memId lets callers match each K-1 back to the member key; only members that
                // passed the hasEntry test are added.
                k1_ma.memId = Member;
                K1s.Add(k1_ma);
            }

            // check sell transactions
            System.Data.IDbCommand total = club.DB.Cmd(@" select sum(csl_sale_basis) as TotalSell    from " + club.DB.Prefix + "ICA_SECURITY_LEDGER    where csl_club =  @club      and csl_date >= @start_date      and csl_date <  @end_date ");
			// Unlike the earlier queries, this one uses a strict less-than on EndDate itself,
			// covering the same days. It sums sale basis over every ledger row in the period with
			// no type filter.
			club.DB.Param(total, "@club", club.ID);
			club.DB.Param(total, "@start_date", StartDate);
			club.DB.Param(total, "@end_date", EndDate);
            double totalSale = 0;
            System.Data.IDataReader totalr = total.ExecuteReader();
            try
            {
                while (totalr.Read())
                {
                    if (!totalr.IsDBNull(totalr.GetOrdinal("TotalSell")))
                    {
                        totalSale += (double)(double)(decimal)totalr["TotalSell"];
                    }
                }
            }
            finally
            {
                if (totalr != null)
                {
                    totalr.Dispose();
                }
            }


            // The three limits are checked together; exceeding any one makes the method return
            // false, though iF3 and K1s are still fully built.
            return (taxExmpt+dividend <= 50000) && (K1s.Count < 25) && (totalSale <= 100000);
		}

        /// <summary>
        /// Reads the saved K-1 for one member of the current club. Only the first matching row is
        /// used, and when there is none a new empty CK1_MA is returned. Every column read must be
        /// non-null or the cast throws. c1_3, c1_4 and memId are not read here and keep their
        /// new-object values.
        /// </summary>
        public CK1_MA getK1_MA(int MemberID)
        {
            System.Data.IDbCommand allocs = club.DB.Cmd(@"select *   from " + club.DB.Prefix + "ICA_TAX08_MA_K1   where tma2_club =      @club and tma2_member=@member");
            club.DB.Param(allocs, "@club", club.ID);
            club.DB.Param(allocs, "@member", MemberID);
            CK1_MA k1 = new CK1_MA();
            System.Data.IDataReader ar = allocs.ExecuteReader();
            try
            {
                // Boolean columns are unboxed straight to bool, so the provider must return them
                // as bool and not as integers.
                if (ar.Read())
                {
                    k1.name = (string)ar["tma2_name"];
                    k1.ssn = (string)ar["tma2_ssn"];
                    k1.address = (string)ar["tma2_address"];
                    k1.city = (string)ar["tma2_city"];
                    k1.state = (string)ar["tma2_state"];
                    k1.zip = (string)ar["tma2_zip"];
                    k1.club_name = (string)ar["tma2_club_name"];
                    k1.club_ein = (string)ar["tma2_club_ein"];
                    k1.club_address = (string)ar["tma2_club_address"];
                    k1.club_city = (string)ar["tma2_club_city"];
                    k1.club_state = (string)ar["tma2_club_state"];
                    k1.club_zip = (string)ar["tma2_club_zip"];
                    k1.f8 = (string)ar["tma2_f8"];
                    k1.f9 = (string)ar["tma2_f9"];
                    k1.f10 = (string)ar["tma2_f10"];
                    k1.f11 = (string)ar["tma2_f11"];
                    k1.f13 = (string)ar["tma2_f13"];
                    k1.f14 = (string)ar["tma2_f14"];
                    k1.f15 = (string)ar["tma2_f15"];
                    k1.f18 = (string)ar["tma2_f18"];
                    k1.f25 = (string)ar["tma2_f25"];
                    k1.f26 = (string)ar["tma2_f26"];
                    k1.f27 = (string)ar["tma2_f27"];
                    k1.f28 = (string)ar["tma2_f28"];
                    k1.f29 = (string)ar["tma2_f29"];
                    k1.f30 = (string)ar["tma2_f30"];
                    k1.c1_1 = (bool)ar["tma2_c1_1"];
                    k1.c1_2 = (bool)ar["tma2_c1_2"];
                    k1.c15 = (bool)ar["tma2_c15"];
                    k1.c18 = (bool)ar["tma2_c18"];
                    k1.c25 = (bool)ar["tma2_c25"];
                    k1.c26 = (bool)ar["tma2_c26"];
                    k1.c27 = (bool)ar["tma2_c27"];
                    k1.c30 = (bool)ar["tma2_c30"];
                    k1.f31_1 = (string)ar["tma2_f31_1"];
                    k1.f31_2 = (string)ar["tma2_f31_2"];
                    k1.f31_3 = (string)ar["tma2_f31_3"];
                    k1.f31_4 = (string)ar["tma2_f31_4"];
                    k1.f32_1 = (string)ar["tma2_f32_1"];
                    k1.f32_2 = (string)ar["tma2_f32_2"];
                    k1.f32_3 = (string)ar["tma2_f32_3"];
                    k1.f32_4 = (string)ar["tma2_f32_4"];
                    k1.f33_1 = (string)ar["tma2_f33_1"];
                    k1.f33_2 = (string)ar["tma2_f33_2"];
                    k1.f33_3 = (string)ar["tma2_f33_3"];
                    k1.f33_4 = (string)ar["tma2_f33_4"];
                }
            }
            finally
            {
                if (ar != null)
                {
                    ar.Dispose();
                }
            }
            return k1;
        }

        /// <summary>
        /// Reads the saved club form for the current club from its first row, or returns a new
        /// empty CF3MA when there is none. club_date and generated are not read back. stcg and stcl
        /// are stored as decimals and converted to double so member short-term splits can be
        /// recomputed from them.
        /// </summary>
        public CF3MA getF3_MA()
        {
            System.Data.IDbCommand f3 = club.DB.Cmd(@"select *   from " + club.DB.Prefix + "ICA_TAX08_MA_F3   where tma1_club =      @club");
            club.DB.Param(f3, "@club", club.ID);
            CF3MA iF3 = new CF3MA();
            System.Data.IDataReader f3r = f3.ExecuteReader();
            try
            {
                if (f3r.Read())
                {
                    iF3.club_name = (string)f3r["tma1_club_name"];
                    iF3.club_ein = (string)f3r["tma1_club_ein"];
                    iF3.club_address = (string)f3r["tma1_club_address"];
                    iF3.club_city = (string)f3r["tma1_club_city"];
                    iF3.club_state = (string)f3r["tma1_club_state"];
                    iF3.club_zip = (string)f3r["tma1_club_zip"];
                    iF3.gross_income = (string)f3r["tma1_gross_income"];
                    iF3.f15 = (string)f3r["tma1_f15"];
                    iF3.f16 = (string)f3r["tma1_f16"];
                    iF3.f17 = (string)f3r["tma1_f17"];
                    iF3.f18 = (string)f3r["tma1_f18"];
                    iF3.f19 = (string)f3r["tma1_f19"];
                    iF3.f21 = (string)f3r["tma1_f21"];
                    iF3.f22 = (string)f3r["tma1_f22"];
                    iF3.f23 = (string)f3r["tma1_f23"];
                    iF3.f26 = (string)f3r["tma1_f26"];
                    iF3.num_of_partners = (int)f3r["tma1_num_of_partners"];
                    iF3.c1_1 = (bool)f3r["tma1_c1_1"];
                    iF3.c1_2 = (bool)f3r["tma1_c1_2"];
                    iF3.c1_3 = (bool)f3r["tma1_c1_3"];
                    iF3.c1_4 = (bool)f3r["tma1_c1_4"];
                    iF3.c1_5 = (bool)f3r["tma1_c1_5"];
                    iF3.c1_6 = (bool)f3r["tma1_c1_6"];
                    iF3.c1_7 = (bool)f3r["tma1_c1_7"];
                    iF3.c1_8 = (bool)f3r["tma1_c1_8"];
                    iF3.c1_9 = (bool)f3r["tma1_c1_9"];
                    iF3.c1_10 = (bool)f3r["tma1_c1_10"];
                    iF3.c1_11 = (bool)f3r["tma1_c1_11"];
                    iF3.c1_12 = (bool)f3r["tma1_c1_12"];
                    iF3.c23_neg = (bool)f3r["tma1_c23_neg"];
                    iF3.c26_neg = (bool)f3r["tma1_c26_neg"];
                    // The decimal unbox must come first; a direct double cast of the boxed value
                    // would throw.
                    iF3.stcg = (double)(decimal)f3r["tma1_stcg"];
                    iF3.stcl = (double)(decimal)f3r["tma1_stcl"];
                }
            }
            finally
            {
                if (f3r != null)
                {
                    f3r.Dispose();
                }
            }

            return iF3;
        }

        /// <summary>
        /// Returns true as soon as any saved club form row exists for this club; the return inside
        /// try still runs the finally block, so the reader is disposed on both paths.
        /// </summary>
        public bool AlreadyGenerated_MA()
        {
            System.Data.IDbCommand f3 = club.DB.Cmd(@"select *   from " + club.DB.Prefix + "ICA_TAX08_MA_F3   where tma1_club =      @club");
            club.DB.Param(f3, "@club", club.ID);
             System.Data.IDataReader f3r = f3.ExecuteReader();
             try
             {
                 if (f3r.Read())
                     return true;
             }
             finally
             {
                 if (f3r != null)
                 {
                     f3r.Dispose();
                 }
             }
             return false;
        }


		#endregion
	}
}
