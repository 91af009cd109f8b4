/*
 * Builds a Massachusetts partnership return (CF3MA) and one CK1_MA record per member for the
 * report period, and reads a stored CK1_MA back by member. CalculateReportMA takes distribution
 * totals and per-member allocations from the report's own state, then queries the income,
 * security-ledger and unit-ledger tables for short-term gains, capital contributions and gross
 * sales. Return amounts are stored as cent strings with the decimal point removed, while K-1
 * amounts are whole-dollar strings. Most K-1 fields that come out as "0" are blanked. getK1_MA
 * reads one saved row from the ICA_TAX10_MA_K1 table into a CK1_MA.
 */
using System;
using System.Collections;
using System.Data;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting {
    public partial class ReportTaxPrinter2010 : Report {

        /// <summary>
        /// Fills iF3 and K1s and returns true only when interest plus dividends is at most 50000,
        /// fewer than 25 K-1s were built and period gross sales are at most 100000; the outputs are
        /// filled whichever way the test goes. Members, the unit totals, StartDate, EndDate and
        /// club must already be set on the instance, because every figure below is read from them.
        /// </summary>
        public bool CalculateReportMA(string ClubName, string EIN, string Street, string City, string State, string Zip, int Type, bool Audit, bool Amended, bool Final, bool Initial, bool NameChange, bool AddressChange, string MAInterest, string GovInterest, string NonMAInterest, Hashtable ssnmembers, Hashtable residents, out CF3MA iF3, out ArrayList K1s) {
			C1065 defined = new C1065();
			CSchedD defineK = new CSchedD();
			Load(defined,defineK);
			//------------
			iF3  = new CF3MA();

			// An amount that fails to parse leaves 0, so a blank entry counts as no interest.
			// NumberStyles.Number with a null provider uses the current culture, so "1,234.50"
			// parses to 1234.5 under an en-US culture.
			double.TryParse(MAInterest, System.Globalization.NumberStyles.Number, null, out double mAInterestD);
			double.TryParse(NonMAInterest, System.Globalization.NumberStyles.Number, null, out double nonMaInterestD);
            double.TryParse(GovInterest, System.Globalization.NumberStyles.Number, null, out double govInterestD);
            // Starts as the current time and is passed by ref so FirstTransactionDate can replace
            // it; formatted as MMddyyyy, so March 5 becomes "0305" followed by the four-digit
            // year.
            DateTime firstTransactionDate = DateTime.Now;
			AccountingBusinessLogic.FirstTransactionDate(club,ref firstTransactionDate);
            iF3.club_date = firstTransactionDate.ToString("MMddyyyy");
            iF3.num_of_partners = Members.Keys.Count;
            // When the next-year short return is requested, both period dates move forward one
            // year; each K-1 gets the same shift further down.
            if(this.CalculateNextYearShortReturn) {
                iF3.StartDate = iF3.StartDate.AddYears(1);
                iF3.EndDate = iF3.EndDate.AddYears(1);
            }

			iF3.generated = true;
			iF3.club_name = ClubName;
			// Dashes are stripped, so an EIN typed as NN-NNNNNNN is stored as nine characters;
			// each K-1 gets the same treatment.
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

            double Interest = GetDistributionTotal(TAccount.DIST_INTEREST);
            double Dividends = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
            double QualDividends = GetDistributionTotal(TAccount.DIST_QDIVIDEND);
            double stcg = GetDistributionTotal(TAccount.DIST_US_STCG);
            double ltcg = GetDistributionTotal(TAccount.DIST_US_LTCG);
            double stcgp55 = GetDistributionTotal(TAccount.DIST_US_STCG_POST_55);
            double ltcgp55 = GetDistributionTotal(TAccount.DIST_US_LTCG_POST_55);
            double ltcg5y = GetDistributionTotal(TAccount.DIST_US_5YCG);
            double ltcgpost11postbet = GetDistributionTotal(TAccount.DIST_UNRECAP_1250);
            double Contributions = GetDistributionTotal(TAccount.DIST_CHARITY);
            double income = GetDistributionTotal(TAccount.DIST_INCOME);
            // The expense and foreign-tax totals are negated, so a negative distribution total
            // prints as a positive amount.
            double expense = -GetDistributionTotal(TAccount.DIST_EXPENSE);
            double TotalIncome = Interest + Dividends + income;
            double taxI = -GetDistributionTotal(TAccount.DIST_FOREIGN_TAX);
            double TaxFreeIntrest = GetDistributionTotal(TAccount.DIST_TAX_FREE_INTEREST);
            double expenseNoD = GetDistributionTotal(TAccount.DIST_EXPENSE_NODEDUCT);
            // Net income is everything distributed, less the non-deductible expense and the
            // tax-free interest.
            double NetCapIncome = totalDistributed - expenseNoD - TaxFreeIntrest;

			// The federal reference lines are whole dollars from the "0" format, e.g. 1234.56
			// becomes "1235".
			iF3.fed_42 = Interest.ToString("0");
			iF3.fed_43a = Dividends.ToString("0");
			iF3.fed_43b = QualDividends.ToString("0");
			iF3.fed_45 = stcg.ToString("0");
			iF3.fed_46a = ltcg.ToString("0");
			iF3.fed_48 = income.ToString("0");
			iF3.fed_50d = expense.ToString("0");
			iF3.fed_51c = expenseNoD.ToString("0");
			iF3.fed_52a = "";
            iF3.fed_52b = TotalStockWithdrawn.ToString("0");
			iF3.fed_53a = TotalIncome.ToString("0");
			iF3.fed_53b = expense.ToString("0");
			iF3.fed_54 = NetCapIncome.ToString("0");

			CF3MA F3 = iF3;

			// Interest plus dividends goes to both gross_income and f15 as cents without a point:
			// 1234.5 formats as "1234.50", then "123450". A negative keeps its minus sign.
			F3.gross_income =  F3.f15 = Math.Round(Interest + Dividends,2).ToString("0.00").Replace(".","");
			
			//do we have a gov income number
			double GovIncome = govInterestD;
			// f16, f17, f18, f19 and f21 are set only when the amount rounds to a nonzero cent
			// value; otherwise they keep whatever CF3MA starts with.
			if (Math.Round(GovIncome,2) != 0 )
				iF3.f16 = Math.Round(GovIncome,2).ToString("0.00").Replace(".","");
			//do we have a ma number
			double MAIncome = mAInterestD ;
			if (Math.Round(MAIncome,2) != 0 )
				iF3.f17 = Math.Round(MAIncome,2).ToString("0.00").Replace(".","");
			//does it make sense to have a remainder
			if (Math.Round(Interest + Dividends - GovIncome - MAIncome,2) != 0 )
				iF3.f18 = Math.Round(Interest + Dividends - GovIncome - MAIncome,2).ToString("0.00").Replace(".","");
			double intnonma = nonMaInterestD;
			if (Math.Round(intnonma,2) != 0)
				iF3.f19 = Math.Round(intnonma,2).ToString("0.00").Replace(".","");
			//do we have other income then
			if (Math.Round(income,2) != 0 )
				iF3.f21 = Math.Round(income,2).ToString("0.00").Replace(".","");
			//short and long capital gains
			double shortCap = 0.0;
			// Collects the short-term gain distributions recorded in the income table for the
			// period; the type constant is built into the SQL text and the dates are parameters.
			string query = " SELECT cin_amount AS Amount "
				+ " FROM  " + club.DB.Prefix + "ICA_INCOME I"
				+ "  WHERE (cin_date <=      @end_date) AND"
				+ "        (cin_club =      @club_id) AND"
				+ "        (cin_date >=      @start_date) AND"
				+ "        (I.cin_type = " + TAccount.DIST_US_STCG + ") " ;
            IDbCommand cmd = club.DB.Cmd(query);
            // The period end is exclusive here: with <=, subtracting a day keeps EndDate itself
            // out. The gross-sales query gets the same result with <; the contribution query below
            // shifts EndDate the same way.
            club.DB.Param(cmd, "@end_date", EndDate.AddDays(-1));
            club.DB.Param(cmd, "@club_id", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            using (IDataReader reader = cmd.ExecuteReader()) {
                int occurances = reader.GetOrdinal("Amount");
                while (reader.Read()) {
                    if (!reader.IsDBNull(occurances)) {
                        // The column is unboxed as decimal before conversion, so a provider that
                        // returns another numeric type throws here.
                        double amount = (double)(decimal)reader["Amount"];
                        // Only positive rows are summed, so losses recorded here never lower
                        // shortCap.
                        if (amount > 0) {
                            shortCap += amount;
                        }
                    }
                }
            }
            //see if there are any stock gifts
            query = " SELECT SL.csl_date AS DateStamp, "
                + "         SL.csl_sale_basis + SL.csl_cost_basis AS Amount, "
                + "         TL.ctl_tax_date as TaxDate"
                + "  FROM (" + club.DB.Prefix + "ICA_SECURITY_LEDGER SL INNER JOIN "
                + "        " + club.DB.Prefix + "ICA_TRANSACTION T ON SL.csl_club = T.ctx_club AND SL.csl_transaction = T.ctx_id) INNER JOIN "
                + "        " + club.DB.Prefix + "ICA_TAX_LOT_DATE TL ON SL.csl_club = TL.ctl_club AND SL.csl_tax_lot = TL.ctl_id"
                + "  WHERE (SL.csl_date <= @end_date) AND"
                + "        (SL.csl_club = @club_id) AND"
                + "        (SL.csl_date >= @start_date) AND"
                + "        (T.ctx_type = " + TAccount.SELL_SECURITY + " or SL.csl_type = 1) " ;
            cmd = club.DB.Cmd(query);
            club.DB.Param(cmd, "@end_date", EndDate.AddDays(-1));
            club.DB.Param(cmd, "@club_id", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            using (IDataReader reader = cmd.ExecuteReader()) {
                while (reader.Read()) {
                    DateTime buyDate = (DateTime) reader["TaxDate"];
                    DateTime sellDate = (DateTime) reader["DateStamp"];
                    double grossProceedsBasis = (double) (decimal) reader["Amount"];
                    // Get_Gain_Type classifies each row from its sell date, tax-lot date and
                    // amount; only short-term rows with a positive amount add to shortCap.
                    int GainType = Main.Get_Gain_Type(sellDate, buyDate, grossProceedsBasis);
					//query the gow.. see if it short or long term
					if (GainType == TAccount.DIST_US_STCG && grossProceedsBasis > 0 )
						shortCap += grossProceedsBasis;
				}
			}
            // stcl is the rest of the short-term distribution total, so stcg plus stcl always
            // equals that total. A total of 800 with 1000 of gains gives stcl -200, which f23
            // prints as "20000" with c23_neg set.
            iF3.stcg = shortCap;
            iF3.stcl = stcg - shortCap ;

			if (Math.Round(shortCap,2) != 0 )
				iF3.f22 = Math.Round(shortCap,2).ToString("0.00").Replace(".","");
			if (Math.Round(stcg - shortCap ,2) != 0 )
			{
				iF3.f23 = Math.Round(Math.Abs(stcg - shortCap),2).ToString("0.00").Replace(".","");
				if (stcg - shortCap < 0)
					iF3.c23_neg = true;
			}
			// Long-term gain is printed as an absolute value, and a separate flag carries its
			// sign.
			if (Math.Round(ltcg,2) != 0 )
			{
				iF3.f26 = Math.Round(Math.Abs(ltcg),2).ToString("0.00").Replace(".","");
				if (ltcg < 0)
					iF3.c26_neg = true;
			}
			K1s = new ArrayList();
            // Builds one K-1 per member. A member is skipped only when all four ownership
            // percentages are effectively zero and MemberHasAllocations reports nothing.
            foreach (int id in Members.Keys) {
                DistMember m = (DistMember)Members[id];
                double totalStart = this.totalStartUnits;
                double totalEnd = this.totalEndUnits;
                // End totals under .003 units are treated as zero, so the end percentages become 0
                // instead of being divided by a leftover fraction.
                if (totalEnd < .003) totalEnd = 0;
                double totalStartP = this.totalStartUnitsPlusAnnounced;
                double totalEndP = this.totalEndUnitsPlusAnnounced;
                if (totalEndP < .003) totalEndP = 0;
                // Percentages run from 0 to 100: 25 units out of 200 gives 12.5.
                double StartPrecent = totalStart != 0 ? (100 * m.StartUnits / totalStart) : 0;
                double EndPrecent = totalEnd != 0 ? (100 * m.EndUnits / totalEnd) : 0;
                double StartPrecentP = totalStartP != 0 ? (100 * m.StartUnitsPlusAnnounced / totalStartP) : 0;
                double EndPrecentP = totalEndP != 0 ? (100 * m.EndUnitsPlusAnnounced / totalEndP) : 0;
                if (Math.Abs(StartPrecent) < 0.00001 && Math.Abs(EndPrecent) < 0.00001 && Math.Abs(StartPrecentP) < 0.00001 && Math.Abs(EndPrecentP) < 0.00001 && !MemberHasAllocations(id)) continue;
                CK1_MA K = new CK1_MA();
                if(this.CalculateNextYearShortReturn) {
                    K.StartDate = K.StartDate.AddYears(1);
                    K.EndDate = K.EndDate.AddYears(1);
                }
                double InterestA = GetMemberAllocation(id, TAccount.DIST_INTEREST);
                double dividendA = GetMemberAllocation(id, TAccount.DIST_DIVIDEND) + GetMemberAllocation(id, TAccount.DIST_MMDIVIDEND);
                double stcgA = GetMemberAllocation(id, TAccount.DIST_US_STCG);
                double ltcgA = GetMemberAllocation(id, TAccount.DIST_US_LTCG);
                double incomeA = GetMemberAllocation(id, TAccount.DIST_INCOME);
                double charityA = -GetMemberAllocation(id, TAccount.DIST_CHARITY);
                double expenseA = -GetMemberAllocation(id, TAccount.DIST_EXPENSE);
                double taxFreeIntA = GetMemberAllocation(id, TAccount.DIST_TAX_FREE_INTEREST);
                double expenseNodA = GetMemberAllocation(id, TAccount.DIST_EXPENSE_NODEDUCT);
                double taxIA = -GetMemberAllocation(id, TAccount.DIST_FOREIGN_TAX);
                // Massachusetts, non-Massachusetts and government interest are shared by
                // end-of-period percentage only: 1000 of Massachusetts interest at 12.5 percent
                // gives 125.
                double InterestPMA = mAInterestD * EndPrecent / 100.0;
                double InterestNMA = nonMaInterestD * EndPrecent / 100.0;
                double InterestPG = govInterestD * EndPrecent / 100.0;
                // The member's short-term allocation is split in the club's ratio of gains to
                // losses. With stcgA 100, stcg 1000 and stcl -200 the denominator is 800, so stcgS
                // is 125 and stclL is -25, and the two still add up to 100.
                double stcgS = iF3.stcg + iF3.stcl != 0 ? stcgA * iF3.stcg / (iF3.stcg + iF3.stcl) : 0;
                double stclL = iF3.stcg + iF3.stcl != 0 ? stcgA * iF3.stcl / (iF3.stcg + iF3.stcl) : 0;
                // The supplied SSN is used only when the member's own SSN is the empty string.
                if (m.SSN == "" && ssnmembers.ContainsKey(id)) {
                    m.SSN = (string)ssnmembers[id];
                }

				K.club_ein = EIN.Replace("-","");
				K.club_name = ClubName;
				K.club_address = Street;
				K.club_city = City ;
				K.club_state = State;
				K.club_zip = Zip;
                K.name = m.FirstName + ' ' + m.LastName;
                K.ssn = m.SSN.Replace("-", "");
                K.address = m.Street1 + ' ' + m.Street2;
                K.city = m.City;
                K.state = m.State;
                K.zip = m.Zip;
                // Exactly one of the resident and nonresident boxes is checked, depending on
                // whether the id is a key in residents.
                K.c1_1 = residents.ContainsKey(id);
                K.c1_2 = !K.c1_1;
				K.c1_3 = Final;
				K.c1_4 = Amended;

                // The percentage is divided by 100 (12.5 becomes 0.125) and split by CUtils into
                // an integer part and a fractional part. f31 and f32 get the same figures, and f33
                // uses the counts that include announced units.
                K.f31_1 = CUtils.getIntPart(StartPrecent / 100.0, false, true);
                K.f31_2 = CUtils.getFloatPart(StartPrecent / 100.0, false, true, 5);
                K.f31_3 = CUtils.getIntPart(EndPrecent / 100.0, false, true);
                K.f31_4 = CUtils.getFloatPart(EndPrecent / 100.0, false, true, 5);

                K.f32_1 = CUtils.getIntPart(StartPrecent / 100.0, false, true);
                K.f32_2 = CUtils.getFloatPart(StartPrecent / 100.0, false, true, 5);
                K.f32_3 = CUtils.getIntPart(EndPrecent / 100.0, false, true);
                K.f32_4 = CUtils.getFloatPart(EndPrecent / 100.0, false, true, 5);

                
                K.f33_1 = CUtils.getIntPart(StartPrecentP / 100.0, false, true);
                K.f33_2 = CUtils.getFloatPart(StartPrecentP / 100.0, false, true, 5);
                K.f33_3 = CUtils.getIntPart(EndPrecentP / 100.0, false, true);
                K.f33_4 = CUtils.getFloatPart(EndPrecentP / 100.0, false, true, 5);

				K.f8 = Math.Round(InterestPG,0).ToString("0");
				K.f9 = Math.Round(InterestPMA,0).ToString("0");
				// Like the return's f18, f10 is the member's interest and dividends left over
				// after the government and Massachusetts shares.
				K.f10 = Math.Round(InterestA + dividendA - InterestPG - InterestPMA,0).ToString("0");
				K.f11 = Math.Round(InterestNMA,0).ToString("0");
				K.f13 = Math.Round(incomeA,0).ToString("0");
				K.f14 = Math.Round(stcgS,0).ToString("0");
				// The short-term loss and the long-term gain are printed as absolute values, with
				// c15 and c18 marking a negative.
				K.f15 = Math.Round(Math.Abs(stclL),0).ToString("0");
				K.f18 = Math.Round(Math.Abs(ltcgA),0).ToString("0");
				if (stclL < 0) K.c15 = true;
				if (ltcgA < 0) K.c18 = true;

				//capital acounts
                double prevCapAccount = Distributions.MemberBasis(club, StartDate, id);
                double curbalance = InterestA + dividendA - InterestPG + InterestNMA + incomeA + stcgS + stclL + ltcgA;
                // charityA, expenseA and taxIA hold negated allocations, so subtracting them adds
                // the raw allocations back. An expense allocation of -50 gives expenseA 50, which
                // lowers the total by 50.
                double HistCapAccount = InterestA + dividendA + stcgA + ltcgA + incomeA + taxFreeIntA - charityA - expenseA - taxIA + expenseNodA;
                double AddCapAccount = 0;
                // Sums the member's deposits and member fees from the unit ledger in the period;
                // the join also matches the ledger date to the transaction date.
                string sql = " SELECT SUM(cul_cost_basis) AS Basis "
                    + " FROM  " + club.DB.Prefix + "ICA_UNIT_LEDGER UL INNER JOIN " + club.DB.Prefix + "ICA_TRANSACTION T on UL.cul_club=T.ctx_club and UL.cul_transaction=T.ctx_id and UL.cul_date=T.ctx_date"
                    + " WHERE cul_date <=      @end_date AND"
                    + "        cul_date >=      @start_date AND"
                    + "        cul_club =      @club_id AND"
                    + "        cul_member =      @member_id AND"
                    + "        ctx_type in (" + TAccount.DEPOSIT_CASH + ","+TAccount.MEMBER_FEE+")" ;
                cmd = club.DB.Cmd(sql);
                // The end-date parameter is kept so the same command can be run again later with
                // EndDate itself as the limit.
                IDataParameter endDate = club.DB.Param(cmd, "@end_date", EndDate.AddDays(-1));
                club.DB.Param(cmd, "@start_date", StartDate);
                club.DB.Param(cmd, "@club_id", club.ID);
                club.DB.Param(cmd, "@member_id", id);
                using (IDataReader reader = cmd.ExecuteReader()) {
                    while (reader.Read()) {
                        if (!reader.IsDBNull(reader.GetOrdinal("Basis"))) {
                            // SUM yields a single row that is null when nothing matches, so
                            // AddCapAccount stays 0 in that case.
                            AddCapAccount = (double)(decimal)reader["Basis"];
                        }
                    }
                }
                double CapAccount = Distributions.MemberBasis(club, EndDate, id);
                // CapAccount counts the deposits and fees dated EndDate too; they belong to the
                // next period, as in AddCapAccount, so they come off CapAccount as well.
                endDate.Value = EndDate;
                object onEndDate = cmd.ExecuteScalar();
                // The rerun sums through EndDate, so the difference is what is dated exactly on
                // EndDate: 350 against 300 takes 50 off CapAccount. A null sum is not a decimal,
                // so CapAccount is left as it was.
                if (onEndDate is decimal) CapAccount -= (double)(decimal)onEndDate - AddCapAccount;
                // The result is whatever the movements leave unexplained: an opening balance of
                // 1000, 200 of income, 300 added and a closing balance of 1450 give 50.
                double CalCapAccount = prevCapAccount + HistCapAccount + AddCapAccount - CapAccount;

                // Capital-account fields print absolute values with sign flags. f28 and f29 are
                // not made absolute, so they can carry a minus sign.
                K.f25 = Math.Round(Math.Abs(prevCapAccount), 0).ToString("0");
                K.f26 = Math.Round(Math.Abs(curbalance), 0).ToString("0");
                K.f27 = Math.Round(Math.Abs(HistCapAccount), 0).ToString("0");
                K.f28 = Math.Round(AddCapAccount, 0).ToString("0");
                K.f29 = Math.Round(CalCapAccount, 0).ToString("0");
                K.f30 = Math.Round(Math.Abs(CapAccount), 0).ToString("0");

				if (prevCapAccount < 0)
					K.c25 = true;
				if (curbalance < 0)
					K.c26 = true;
				if (HistCapAccount < 0)
					K.c27 = true;
				if (CapAccount < 0)
					K.c30 = true;

				// Fields that rounded to exactly "0" are blanked. Their sign flags are cleared
				// too, so a small negative that rounds to zero shows no negative box.
				if ( K.f8.Equals("0") )
					K.f8 = "";
				if ( K.f9.Equals("0") )
					K.f9 = "";
				if ( K.f10.Equals("0") )
					K.f10 = "";
				if ( K.f11.Equals("0") )
					K.f11 = "";
				if ( K.f13.Equals("0") )
					K.f13 = "";
				if ( K.f14.Equals("0") )
					K.f14 = "";
				if ( K.f15.Equals("0") )
				{
					K.f15 = "";
					K.c15 = false;
				}
				if ( K.f18.Equals("0") )
				{
					K.f18 = "";
					K.c18 = false;
				}
				if ( K.f25.Equals("0") )
				{
					K.f25 = "";
					K.c25 = false;
				}
				if ( K.f26.Equals("0") )
				{
					K.f26 = "";
					K.c26 = false;
				}
				if ( K.f27.Equals("0") )
				{
					K.f27 = "";
					K.c27 = false;
				}
				if ( K.f28.Equals("0") )
					K.f28 = "";
				if ( K.f29.Equals("0") )
					K.f29 = "";
				if ( K.f30.Equals("0") )
				{
					K.f30 = "";
					K.c30 = false;
				}

				// memId ties the K-1 to its member; it is not among the fields getK1_MA reads
				// back.
				K.memId = id;
				K1s.Add(K);
			}
            //grossSales
			{
				IDbCommand grossSales;
				IDataReader r;
                // Sums sale basis over all security-ledger rows in the period, with no
                // transaction-type filter, for the gross-sales limit in the return value.
                grossSales = club.DB.Cmd(" select sum(csl_sale_basis) as TotalSell   "
                + " from " + club.DB.Prefix + "ICA_SECURITY_LEDGER   "
                + " where csl_club =  @club "
                + "     and csl_date >= @start_date "
                + "     and csl_date <  @end_date "
				);
                club.DB.Param(grossSales, "@club", club.ID);
                club.DB.Param(grossSales, "@start_date",StartDate);
                club.DB.Param(grossSales, "@end_date",EndDate);
				double TotalSell = 0;
				r = grossSales.ExecuteReader();
				using ( r ) {
					while(r.Read()){
						if ( !r.IsDBNull(r.GetOrdinal("TotalSell")) ) {
							TotalSell += (double) (decimal) r["TotalSell"];
						}
					}//end while 
				}//end using reader
			
				// All three limits are inclusive except the K-1 count: exactly 25 K-1s makes the
				// result false.
				return (Interest + Dividends <= 50000) && (K1s.Count < 25) && (TotalSell <= 100000);
			}
		}

		/// <summary>
		/// Reads the first stored row for this club and member. When there is none, an empty new
		/// CK1_MA is returned. A null column throws on its cast, because each value is cast
		/// directly to string, bool or DateTime.
		/// </summary>
		public CK1_MA getK1_MA (int MemberID ) {
			IDbCommand cmd ;
            cmd = club.DB.Cmd("select *  "
                + " from " + club.DB.Prefix + "ICA_TAX10_MA_K1  "
                + " where tma2_club =      @club and tma2_member=@member"
            );
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@member", MemberID);

			CK1_MA K = new CK1_MA();
			using(IDataReader reader = cmd.ExecuteReader()){
				if (reader.Read()) {
					K.name = (string) reader["tma2_name"];
					K.ssn = (string) reader["tma2_ssn"];
					K.address = (string) reader["tma2_address"];
					K.city = (string) reader["tma2_city"];
					K.state = (string) reader["tma2_state"];
					K.zip = (string) reader["tma2_zip"];
					K.club_name = (string) reader["tma2_club_name"];
					K.club_ein = (string) reader["tma2_club_ein"];
					K.club_address = (string) reader["tma2_club_address"];
					K.club_city = (string) reader["tma2_club_city"];
					K.club_state = (string) reader["tma2_club_state"];
					K.club_zip = (string) reader["tma2_club_zip"];
					K.StartDate = (DateTime) reader["tma2_start_date"];
					K.EndDate = (DateTime) reader["tma2_end_date"];
					K.f8 = (string) reader["tma2_f8"];
					K.f9 = (string) reader["tma2_f9"];
					K.f10 = (string) reader["tma2_f10"];
					K.f11 = (string) reader["tma2_f11"];
					K.f13 = (string) reader["tma2_f13"];
					K.f14  = (string) reader["tma2_f14"];
					K.f15 = (string) reader["tma2_f15"];
					K.f18 = (string) reader["tma2_f18"];
					K.f25 = (string) reader["tma2_f25"];
					K.f26 = (string) reader["tma2_f26"];
					K.f27 = (string) reader["tma2_f27"];
					K.f28 = (string) reader["tma2_f28"];
					K.f29 = (string) reader["tma2_f29"];
					K.f30 = (string) reader["tma2_f30"];
					K.c1_1 = (bool) reader["tma2_c1_1"];
					K.c1_2 = (bool) reader["tma2_c1_2"];
					K.c1_3 = (bool) reader["tma2_c1_3"];
					K.c1_4 = (bool) reader["tma2_c1_4"];
					K.c15 = (bool) reader["tma2_c15"];
					K.c18 = (bool) reader["tma2_c18"];
					K.c25 = (bool) reader["tma2_c25"];
					K.c26 = (bool) reader["tma2_c26"];
					K.c27 = (bool) reader["tma2_c27"];
					K.c30 = (bool) reader["tma2_c30"];
					K.f31_1 = (string) reader["tma2_f31_1"];
					K.f31_2 = (string) reader["tma2_f31_2"];
					K.f31_3 = (string) reader["tma2_f31_3"];
					K.f31_4 = (string) reader["tma2_f31_4"];
					K.f32_1 = (string) reader["tma2_f32_1"];
					K.f32_2 = (string) reader["tma2_f32_2"];
					K.f32_3 = (string) reader["tma2_f32_3"];
					K.f32_4 = (string) reader["tma2_f32_4"];
					K.f33_1 = (string) reader["tma2_f33_1"];
					K.f33_2 = (string) reader["tma2_f33_2"];
					K.f33_3 = (string) reader["tma2_f33_3"];
					K.f33_4 = (string) reader["tma2_f33_4"];

				}

			}
			
			return K;
		}

	}
}
