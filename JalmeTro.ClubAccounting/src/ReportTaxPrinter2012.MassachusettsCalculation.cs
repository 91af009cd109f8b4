/*
 * Builds the Massachusetts partnership return figures and one state K-1 record per member for an
 * investment club, and reads a stored K-1 back. CalculateReportMA first calls Load with fresh
 * federal form objects. It then sums distribution totals by account type into federal and state
 * lines, and queries the income and security ledgers to separate short-term gains from losses.
 * Every member with a nonzero share or any allocation gets a CK1_MA built from member allocations,
 * end-of-period share and basis queries. getK1_MA fills a CK1_MA from one saved row for a member.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Util;
using System.Globalization;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2012 : Report
    {
        /// <summary>
        /// Fills iF3 and K1s from the club's ledgers and the caller's entries, and returns false
        /// when any of three size limits is passed: interest plus dividends over 50000, 25 or more
        /// K-1s, or sales over 100000.
        /// </summary>
        public bool CalculateReportMA(string ClubName, string EIN, string Street, string City, string State, string Zip, Int32 Type, bool Audit, bool Amended, bool Final, bool Initial, bool NameChange, bool AddressChange, string MAInterest, string GovInterest, string NonMAInterest, Hashtable ssnmembers, Hashtable residents, out CF3MA iF3, out ArrayList K1s)
        {
            C1065 f1065 = new C1065();
            CSchedD fsched = new CSchedD();

            Load(f1065, fsched);

            iF3 = new CF3MA();

            double state = 0;
            double nonmastate = 0;
            double gov = 0;

            // With NumberStyles.Number and a null provider, parsing follows the current culture,
            // and a failed parse leaves the out value at 0. A blank or malformed box therefore
            // counts as no interest, while "1,234.50" gives 1234.5 under an en-US culture.
            double.TryParse(MAInterest, NumberStyles.Number, null, out state);
            double.TryParse(NonMAInterest, NumberStyles.Number, null, out nonmastate);
            double.TryParse(GovInterest, NumberStyles.Number, null, out gov);

            // The date is passed by ref, so if FirstTransactionDate leaves it unchanged the
            // current date is used.
            DateTime club_date = DateTime.Now;
            AccountingBusinessLogic.FirstTransactionDate(club, ref club_date);

            // Written as eight digits, so 5 March 2012 becomes "03052012".
            iF3.club_date = club_date.ToString("MMddyyyy");


            // Counts every member key, including members skipped below for having no share, so it
            // can differ from K1s.Count.
            iF3.num_of_partners = Members.Keys.Count;
            // For the next-year short return, both period ends move forward a year; each K-1 gets
            // the same shift below.
            if (CalculateNextYearShortReturn)
            {
                iF3.StartDate = iF3.StartDate.AddYears(1);
                iF3.EndDate = iF3.EndDate.AddYears(1);
            }
            iF3.generated = true;
            iF3.club_name = ClubName;
            // Dashes are removed, so "12-3456789" is stored as "123456789".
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
            iF3.type = Type;
            iF3.audit = Audit;

            // Each total is summed for the period by account type. Expense and foreign tax are
            // negated so that they print as positive amounts.
            double interest = GetDistributionTotal(TAccount.DIST_INTEREST);
            double dividend = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double qualifieddividend = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
            double USstcg = GetDistributionTotal(TAccount.DIST_US_STCG);
            double USltcg = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double UScg = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55) +
                          GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55) +
                          GetDistributionTotal(TAccount.DIST_US_5YCG) +
                          GetDistributionTotal(TAccount.DIST_UNRECAP_1250);
            double charity = GetDistributionTotal(TAccount.DIST_CHARITY);
            double income = GetDistributionTotal(TAccount.DIST_INCOME);
            double expense = -GetDistributionTotal(TAccount.DIST_EXPENSE);

            double gross = interest + dividend + income;
            double foreign_tax = -GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double taxfree = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
            double expensenodeduct = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
            // Total distributed, less nondeductible expense and tax-free interest, both of which
            // are left out of this line.
            double total = totalDistributed - expensenodeduct - taxfree;


            // Federal lines use the "0" format, which rounds to whole dollars with no decimal
            // point.
            iF3.fed_42 = interest.ToString("0");
            iF3.fed_43a = (dividend).ToString("0");
            iF3.fed_43b = (qualifieddividend).ToString("0");
            iF3.fed_45 = (USstcg).ToString("0");
            iF3.fed_46a = (USltcg).ToString("0");
            iF3.fed_48 = income.ToString("0");
            iF3.fed_50d = expense.ToString("0");
            iF3.fed_51c = expensenodeduct.ToString("0");
            iF3.fed_52a = "";
            iF3.fed_52b = TotalStockWithdrawn.ToString("0");
            iF3.fed_53a = gross.ToString("0");
            iF3.fed_53b = expense.ToString("0");
            iF3.fed_54 = total.ToString("0");


            // State lines are in cents with the point removed: 1234.5 rounds to "1234.50" and is
            // stored as "123450". gross_income and f15 share one string.
            iF3.gross_income = iF3.f15 = (Math.Round(interest + dividend, 2)).ToString("0.00").Replace(".", "");
            // Each state line is set only when its rounded value is nonzero; otherwise it keeps
            // its default.
            if (Math.Round(gov, 2) != 0)
                iF3.f16 = Math.Round(gov, 2).ToString("0.00").Replace(".", "");
            if (Math.Round(state, 2) != 0)
                iF3.f17 = Math.Round(state, 2).ToString("0.00").Replace(".", "");
            // Taxable interest and dividends net of U.S. government and Massachusetts interest:
            // 1000 + 500 - 200 - 100 = 1200, stored as "120000".
            if (Math.Round(interest + dividend - gov - state, 2) != 0)
                iF3.f18 = Math.Round(interest + dividend - gov - state, 2).ToString("0.00").Replace(".", "");

            if (Math.Round(nonmastate, 2) != 0)
                iF3.f19 = Math.Round(nonmastate, 2).ToString("0.00").Replace(".", "");

            if (Math.Round(income, 2) != 0)
                iF3.f21 = Math.Round(income, 2).ToString("0.00").Replace(".", "");

           

            // Collects only positive short-term gain amounts, from two sources: short-term capital
            // gain distributions in the income table, and security sales that Get_Gain_Type
            // classes as short-term.
            double stcg = 0;

            using (IDbCommand cmd = club.DB.Cmd(" SELECT cin_amount AS Amount " +
                                                " FROM  " + club.DB.Prefix + "ICA_INCOME I" +
                                                " WHERE (cin_date <=      @end_date) AND        (cin_club =      @club_id) AND        (cin_date >=      @start_date) AND        (I.cin_type = " + TAccount.DIST_US_STCG + ") "))
            {
                // The end bound is EndDate minus a day, used with <=, so rows dated EndDate are
                // left out; the sales query at the end uses < EndDate to the same effect.
                club.DB.Param(cmd, "@end_date", EndDate.AddDays(-1));
                club.DB.Param(cmd, "@club_id", club.ID);
                club.DB.Param(cmd, "@start_date", StartDate);
                using (IDataReader rd = cmd.ExecuteReader())
                {
                    int ord_amount = rd.GetOrdinal("Amount");
                    while (rd.Read())
                    {
                        // Null amounts are skipped. The column comes back as decimal, so it is
                        // unboxed before conversion, and zero or negative amounts are not added.
                        if (!rd.IsDBNull(ord_amount))
                        {
                            double amount = (double)(decimal)rd["Amount"];
                            if (amount > 0)
                                stcg += amount;

                        }

                    }
                }
            }


            // Returns each security ledger row in the period whose transaction is a sale or whose
            // ledger type is 1, together with its tax-lot date. The sale and cost bases are summed
            // into the gain amount.
            using (IDbCommand cmd = club.DB.Cmd(" SELECT SL.csl_date AS DateStamp," +
                                                "         SL.csl_sale_basis + SL.csl_cost_basis AS Amount," +
                                                "         TL.ctl_tax_date as TaxDate" +
                                                " FROM  (" + club.DB.Prefix + "ICA_SECURITY_LEDGER SL INNER JOIN" +
                                                "        " + club.DB.Prefix + "ICA_TRANSACTION T ON SL.csl_club = T.ctx_club AND SL.csl_transaction = T.ctx_id) INNER JOIN" +
                                                "        " + club.DB.Prefix + "ICA_TAX_LOT_DATE TL ON SL.csl_club = TL.ctl_club AND SL.csl_tax_lot = TL.ctl_id" +
                                                " WHERE (SL.csl_date <= @end_date) AND" +
                                                "        (SL.csl_club = @club_id) AND" +
                                                "        (SL.csl_date >= @start_date) AND" +
                                                "        (T.ctx_type = " + TAccount.SELL_SECURITY + " or SL.csl_type = 1) ")) 
            {
                club.DB.Param(cmd, "@end_date", EndDate.AddDays(-1));
                club.DB.Param(cmd, "@club_id", club.ID);
                club.DB.Param(cmd, "@start_date", StartDate);
                using (IDataReader rd = cmd.ExecuteReader())
                {
                    while (rd.Read())
                    {
                        DateTime TaxDate = (DateTime)rd["TaxDate"];
                        DateTime DateStamp = (DateTime)rd["DateStamp"];
                        double amount = (double)(decimal)rd["Amount"];
                        // The holding class comes from the sale date, the lot's tax date and the
                        // amount. Only rows classed as short-term with a positive amount add to
                        // stcg.
                        int type = Main.Get_Gain_Type(DateStamp, TaxDate, amount);
                        if (type == TAccount.DIST_US_STCG)
                        {
                            if (amount > 0)
                                stcg += amount;
                        }

                    }
                }
            }
            iF3.stcg = stcg;
            // stcl is the reported short-term total less the positive gains, so it holds the net
            // of the losses: USstcg 300 and stcg 500 give stcl -200.
            iF3.stcl = USstcg - stcg;

            if (Math.Round(stcg, 2) != 0)
                iF3.f22 = Math.Round(stcg, 2).ToString("0.00").Replace(".", "");
            if (Math.Round(USstcg - stcg, 2) != 0)
            {
                iF3.f23 = Math.Round(Math.Abs(USstcg - stcg), 2).ToString("0.00").Replace(".", "");
                if (USstcg - stcg < 0)
                    iF3.c23_neg = true;
            }
            if (Math.Round(USltcg, 2) != 0)
            {
                iF3.f26 = Math.Round(Math.Abs(USltcg), 2).ToString("0.00").Replace(".", "");
                if (USltcg < 0)
                    iF3.c26_neg = true;
            }
            K1s = new ArrayList();

            foreach (int memid in Members.Keys)
            {
                DistMember m = (DistMember)Members[memid];
                // Local copies of the unit totals. End totals below 0.003 are treated as zero, so
                // a club left with only a rounding remnant of units gives 0% end shares.
                double totalStartUnits = this.totalStartUnits;
                double totalEndUnits = this.totalEndUnits;
                if (totalEndUnits < 0.003)
                    totalEndUnits = 0;
                double totalStartUnitsPlusAnnounced = this.totalStartUnitsPlusAnnounced;
                double totalEndUnitsPlusAnnounced = this.totalEndUnitsPlusAnnounced;
                if (totalEndUnitsPlusAnnounced < 0.003)
                    totalEndUnitsPlusAnnounced = 0;

                // Shares are percentages, and a zero total gives 0: 25 of 200 units is 12.5. The
                // "plus announced" pair uses the announced-unit totals.
                double startpct = (totalStartUnits != 0) ? ((100 * m.StartUnits) / totalStartUnits) : 0;
                double endpcy = (totalEndUnits != 0) ? ((100 * m.EndUnits) / totalEndUnits) : 0;
                double startpctplus = (totalStartUnitsPlusAnnounced != 0) ? ((100 * m.StartUnitsPlusAnnounced) / totalStartUnitsPlusAnnounced) : 0;
                double endpcyplus = (totalEndUnitsPlusAnnounced != 0) ? ((100 * m.EndUnitsPlusAnnounced) / totalEndUnitsPlusAnnounced) : 0;

                // A member is left off only when all four percentages are under 0.00001 and
                // MemberHasAllocations returns false.
                if ((Math.Abs(startpct) < 0.00001) && (Math.Abs(endpcy) < 0.00001) &&
                    (Math.Abs(startpctplus) < 0.00001) && (Math.Abs(endpcyplus) < 0.00001) && !MemberHasAllocations(memid))
                    continue;

                CK1_MA k1 = new CK1_MA();
                if (CalculateNextYearShortReturn)
                {
                    k1.StartDate = k1.StartDate.AddYears(1);
                    k1.EndDate = k1.EndDate.AddYears(1);
                }

                double allocinterest = GetMemberAllocation(memid, TAccount.DIST_INTEREST);
                double allocdividends = GetMemberAllocation(memid, TAccount.DIST_DIVIDEND) + GetMemberAllocation(memid, TAccount.DIST_MMDIVIDEND);
                double allocshort = GetMemberAllocation(memid, TAccount.DIST_US_STCG);
                double alloclong = GetMemberAllocation(memid, TAccount.DIST_US_LTCG);
                double allocincome = GetMemberAllocation(memid, TAccount.DIST_INCOME);
                // Charity, expense and foreign tax allocations are negated, the same way as the
                // club totals above.
                double alloccharity = -GetMemberAllocation(memid, TAccount.DIST_CHARITY);
                double allocexpense = -GetMemberAllocation(memid, TAccount.DIST_EXPENSE);
                double alloctaxfree = GetMemberAllocation(memid, TAccount.DIST_TAX_FREE_INTEREST);
                double allocexpensenodeduct = GetMemberAllocation(memid, TAccount.DIST_EXPENSE_NODEDUCT);
                double allocforeigntax = -GetMemberAllocation(memid, TAccount.DIST_FOREIGN_TAX);

                // These three interest figures are split by end-of-period share alone: 1000 of
                // Massachusetts interest at 12.5% gives 125.
                double allocstate = state * endpcy / 100;
                double allocgov = gov * endpcy / 100;
                double allocnonstate = nonmastate * endpcy / 100;
                
                // The member's short-term allocation is split in the club's gain-to-loss
                // proportion, since stcg + stcl equals USstcg. With allocshort 30, stcg 500 and
                // stcl -200, allocgain is 50 and allocloss is -20. A zero club total gives 0 for
                // both.
                double allocgain = (iF3.stcg + iF3.stcl) != 0 ? allocshort * iF3.stcg / (iF3.stcg + iF3.stcl) : 0;
                double allocloss = (iF3.stcg + iF3.stcl) != 0 ? allocshort * iF3.stcl / (iF3.stcg + iF3.stcl) : 0;

                // An empty SSN is filled from the caller's table. This writes into the DistMember
                // held in Members, not only into the K-1.
                if (m.SSN == "" && ssnmembers.ContainsKey(memid))
                    m.SSN = (String)ssnmembers[memid];

                k1.club_ein = EIN.Replace("-", "");
                k1.club_name = ClubName;
                k1.club_address = Street;
                k1.club_city = City;
                k1.club_state = State;
                k1.club_zip = Zip;
                // Parts are joined with a space, so an empty Street2 leaves a trailing space.
                k1.name = m.FirstName + ' ' + m.LastName;
                k1.ssn = m.SSN.Replace("-", "");
                k1.address = m.Street1 + ' ' + m.Street2;
                k1.city = m.City;
                k1.state = m.State;
                k1.zip = m.Zip;
                // Residency is decided by whether the key is present, and c1_2 is its opposite, so
                // exactly one of the two boxes is set.
                k1.c1_1 = residents.ContainsKey(memid);
                k1.c1_2 = !k1.c1_1;
                k1.c1_3 = Final;
                k1.c1_4 = Amended;
                k1.f31_1 = CUtils.getIntPart(startpct / 100, false, true);
                k1.f31_2 = CUtils.getFloatPart(startpct / 100, false, true, 5);
                k1.f31_3 = CUtils.getIntPart(endpcy / 100, false, true);
                k1.f31_4 = CUtils.getFloatPart(endpcy / 100, false, true, 5);
                k1.f32_1 = CUtils.getIntPart(startpct / 100, false, true);
                k1.f32_2 = CUtils.getFloatPart(startpct / 100, false, true, 5);
                k1.f32_3 = CUtils.getIntPart(endpcy / 100, false, true);
                k1.f32_4 = CUtils.getFloatPart(endpcy / 100, false, true, 5);
                k1.f33_1 = CUtils.getIntPart(startpctplus / 100, false, true);
                k1.f33_2 = CUtils.getFloatPart(startpctplus / 100, false, true, 5);
                k1.f33_3 = CUtils.getIntPart(endpcyplus / 100, false, true);
                k1.f33_4 = CUtils.getFloatPart(endpcyplus / 100, false, true, 5);
                // Math.Round with no mode rounds halves to even, so 2.5 gives "2" and 3.5 gives
                // "4".
                k1.f8 = Math.Round(allocgov, 0).ToString("0");
                k1.f9 = Math.Round(allocstate, 0).ToString("0");
                k1.f10 = Math.Round(allocinterest + allocdividends - allocgov - allocstate, 0).ToString("0");
                k1.f11 = Math.Round(allocnonstate, 0).ToString("0");
                k1.f13 = Math.Round(allocincome, 0).ToString("0");
                k1.f14 = Math.Round(allocgain, 0).ToString("0");
                // Loss and long-term amounts print as magnitudes, and c15 and c18 below mark
                // negatives.
                k1.f15 = Math.Round(Math.Abs(allocloss), 0).ToString("0");
                k1.f18 = Math.Round(Math.Abs(alloclong), 0).ToString("0");

                if (allocloss < 0) k1.c15 = true;
                if(alloclong < 0) k1.c18 = true;

                // Member basis at the start and at the end of the period give the opening and
                // closing capital figures.
                double paid_in = Distributions.MemberBasis(club, StartDate, memid);
                double distributions = allocinterest + allocdividends - allocgov + allocnonstate +
                                            allocincome + allocgain + allocloss + alloclong;
                // Charity, expense and foreign tax are subtracted here after being negated above,
                // which adds back their stored values.
                double withdrawals = allocinterest + allocdividends + allocshort + alloclong + allocincome +
                                     alloctaxfree - alloccharity -
                                     allocexpense - allocforeigntax + allocexpensenodeduct;
                double capadjustment = 0;
                double paid_out = Distributions.MemberBasis(club, EndDate, memid);
                // Sums the cost basis of this member's unit ledger rows from cash deposits and
                // member fees in the period, joined to transactions on club, id and date.
                using (IDbCommand cmd = club.DB.Cmd(" SELECT SUM(cul_cost_basis) AS Basis" +
                                                    " FROM  " + club.DB.Prefix + "ICA_UNIT_LEDGER UL INNER JOIN " + club.DB.Prefix + "ICA_TRANSACTION T on UL.cul_club=T.ctx_club and UL.cul_transaction=T.ctx_id and UL.cul_date=T.ctx_date" +
                                                    " WHERE cul_date <=      @end_date AND        cul_date >=      @start_date AND        cul_club =      @club_id AND        cul_member =      @member_id AND        ctx_type in (" + TAccount.DEPOSIT_CASH + "," + TAccount.MEMBER_FEE + ")"))
                {
                    // Like the other period queries, this one stops the day before EndDate.
                    IDataParameter endDate = club.DB.Param(cmd, "@end_date", EndDate.AddDays(-1));
                    club.DB.Param(cmd, "@start_date", StartDate);
                    club.DB.Param(cmd, "@club_id", club.ID);
                    club.DB.Param(cmd, "@member_id", memid);
                    using (IDataReader rd = cmd.ExecuteReader())
                    {
                        while (rd.Read())
                        {
                            // SUM over no rows returns null, which leaves capadjustment at 0. The
                            // query returns a single row.
                            if(!rd.IsDBNull(rd.GetOrdinal("Basis")))
                                capadjustment = (double)(decimal)rd["Basis"];
                        }
                    }
                    // paid_out counts the deposits and fees dated EndDate too; they belong to the
                    // next period, as in capadjustment, so they come off paid_out as well.
                    endDate.Value = EndDate;
                    // The same command is run again with the wider end date, and its first column
                    // is read. A null result is not a decimal, so paid_out is left alone. A period
                    // sum of 1000 and 1300 through EndDate lowers paid_out by 300.
                    object onEndDate = cmd.ExecuteScalar();
                    if (onEndDate is decimal) paid_out -= (double)(decimal)onEndDate - capadjustment;
                }

                // Ending capital is opening basis plus withdrawals plus contributions, less
                // closing basis. For example, 5000 + 200 + 1000 - 6000 = 200.
                double endcapital = paid_in + withdrawals + capadjustment - paid_out;
                k1.f25 = Math.Round(Math.Abs(paid_in), 0).ToString("0");
                k1.f26 = Math.Round(Math.Abs(distributions), 0).ToString("0");
                k1.f27 = Math.Round(Math.Abs(withdrawals), 0).ToString("0");
                k1.f28 = Math.Round(capadjustment, 0).ToString("0");
                k1.f29 = Math.Round(endcapital, 0).ToString("0");
                k1.f30 = Math.Round(Math.Abs(paid_out), 0).ToString("0");
                if (paid_in < 0) k1.c25 = true;
                if (distributions < 0) k1.c26 = true;
                if (withdrawals < 0) k1.c27 = true;
                if (paid_out < 0) k1.c30 = true;

                // A line that rounds to "0" is blanked. Its negative flag is cleared too, so a
                // small negative that rounds to zero does not leave a checked box beside an empty
                // amount.
                if (k1.f8.Equals("0"))
                    k1.f8 = "";
                if (k1.f9.Equals("0"))
                    k1.f9 = "";
                if (k1.f10.Equals("0"))
                    k1.f10 = "";
                if (k1.f11.Equals("0"))
                    k1.f11 = "";
                if (k1.f13.Equals("0"))
                    k1.f13 = "";
                if (k1.f14.Equals("0"))
                    k1.f14 = "";
                if (k1.f15.Equals("0"))
                {
                    k1.f15 = "";
                    k1.c15 = false;
                }
                if (k1.f18.Equals("0"))
                {
                    k1.f18 = "";
                    k1.c18 = false;
                }
                if (k1.f25.Equals("0"))
                {
                    k1.f25 = "";
                    k1.c25 = false;
                }
                if (k1.f26.Equals("0"))
                {
                    k1.f26 = "";
                    k1.c26 = false;
                }
                if (k1.f27.Equals("0"))
                {
                    k1.f27 = "";
                    k1.c27 = false;
                }
                if (k1.f28.Equals("0"))
                {
                    k1.f28 = "";
                }
                if (k1.f29.Equals("0"))
                {
                    k1.f29 = "";
                }
                if (k1.f30.Equals("0"))
                {
                    k1.f30 = "";
                    k1.c30 = false;
                }

                // The member id is kept on the K-1 so that each record can be matched back to its
                // member.
                k1.memId = memid;
                K1s.Add(k1);
            }

            // Total sale basis of all security ledger rows dated from StartDate up to but not
            // including EndDate, used only for the size limit below.
            using (IDbCommand cmd = club.DB.Cmd(" select sum(csl_sale_basis) as TotalSell" +
                                                "    from " + club.DB.Prefix + "ICA_SECURITY_LEDGER" +
                                                "    where csl_club =  @club" +
                                                "      and csl_date >= @start_date" +
                                                "      and csl_date <  @end_date "))
            {
                club.DB.Param(cmd, "@club", club.ID);
                club.DB.Param(cmd, "@start_date", StartDate);
                club.DB.Param(cmd, "@end_date", EndDate);
                double selltotal = 0;
                using (IDataReader rd = cmd.ExecuteReader())
                {
                    while (rd.Read())
                    {
                        if (!rd.IsDBNull(rd.GetOrdinal("TotalSell")))
                            selltotal += (double)(decimal)rd["TotalSell"];
                    }
                }

                // For example, 10000 of interest and dividends, 24 K-1s and 90000 of sales return
                // true; a 25th K-1 alone makes it false.
                return (interest + dividend > 50000 || K1s.Count >= 25 || selltotal > 100000) ? false : true;
            }
        }

        /// <summary>
        /// Reads the saved K-1 row for this club and member into a CK1_MA. If there is no row, a
        /// default CK1_MA is returned. Each direct cast throws if its column is null, so every
        /// listed column must hold a value.
        /// </summary>
        public CK1_MA getK1_MA(int MemberID)
        {
            IDbCommand cmd = club.DB.Cmd("select *" +
                                         "   from " + club.DB.Prefix + "ICA_TAX12_MA_K1" +
                                         "   where tma2_club =      @club and tma2_member=@member");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", MemberID);

            CK1_MA k1 = new CK1_MA();
            using (IDataReader rd = cmd.ExecuteReader())
            {
                // Only the first matching row is read.
                if (rd.Read())
                {
                    k1.name = (string)rd["tma2_name"];
                    k1.ssn = (string)rd["tma2_ssn"];
                    k1.address = (string)rd["tma2_address"];
                    k1.city = (string)rd["tma2_city"];
                    k1.state = (string)rd["tma2_state"];
                    k1.zip = (string)rd["tma2_zip"];
                    k1.club_name = (string)rd["tma2_club_name"];
                    k1.club_ein = (string)rd["tma2_club_ein"];
                    k1.club_address = (string)rd["tma2_club_address"];
                    k1.club_city = (string)rd["tma2_club_city"];
                    k1.club_state = (string)rd["tma2_club_state"];
                    k1.club_zip = (string)rd["tma2_club_zip"];
                    k1.StartDate = (DateTime)rd["tma2_start_date"];
                    k1.EndDate = (DateTime)rd["tma2_end_date"];
                    k1.f8 = (string)rd["tma2_f8"];
                    k1.f9 = (string)rd["tma2_f9"];
                    k1.f10 = (string)rd["tma2_f10"];
                    k1.f11 = (string)rd["tma2_f11"];
                    k1.f13 = (string)rd["tma2_f13"];
                    k1.f14 = (string)rd["tma2_f14"];
                    k1.f15 = (string)rd["tma2_f15"];
                    k1.f18 = (string)rd["tma2_f18"];
                    k1.f25 = (string)rd["tma2_f25"];
                    k1.f26 = (string)rd["tma2_f26"];
                    k1.f27 = (string)rd["tma2_f27"];
                    k1.f28 = (string)rd["tma2_f28"];
                    k1.f29 = (string)rd["tma2_f29"];
                    k1.f30 = (string)rd["tma2_f30"];
                    k1.c1_1 = (bool)rd["tma2_c1_1"];
                    k1.c1_2 = (bool)rd["tma2_c1_2"];
                    k1.c15 = (bool)rd["tma2_c15"];
                    k1.c18 = (bool)rd["tma2_c18"];
                    k1.c25 = (bool)rd["tma2_c25"];
                    k1.c26 = (bool)rd["tma2_c26"];
                    k1.c27 = (bool)rd["tma2_c27"];
                    k1.c30 = (bool)rd["tma2_c30"];
                    k1.f31_1 = (string)rd["tma2_f31_1"];
                    k1.f31_2 = (string)rd["tma2_f31_2"];
                    k1.f31_3 = (string)rd["tma2_f31_3"];
                    k1.f31_4 = (string)rd["tma2_f31_4"];
                    k1.f32_1 = (string)rd["tma2_f32_1"];
                    k1.f32_2 = (string)rd["tma2_f32_2"];
                    k1.f32_3 = (string)rd["tma2_f32_3"];
                    k1.f32_4 = (string)rd["tma2_f32_4"];
                    k1.f33_1 = (string)rd["tma2_f33_1"];
                    k1.f33_2 = (string)rd["tma2_f33_2"];
                    k1.f33_3 = (string)rd["tma2_f33_3"];
                    k1.f33_4 = (string)rd["tma2_f33_4"];
                }
            }
            return k1;
        }

    }
}
