/*
 * Builds the Massachusetts partnership return data for one club: an F-3 summary and one K-1 per
 * member. CalculateReportMA fills the F-3 from club-wide distribution totals, the interest amounts
 * the caller enters, and a short-term gain/loss split drawn from the income and security ledgers
 * between StartDate and EndDate. It then loops over Members, computing ownership percentages,
 * allocated income and capital-basis lines from allocations and unit-ledger queries. The other
 * three methods read stored F-3 and K-1 rows back for the club. All of them rely on the shared
 * club, Members, StartDate, EndDate and unit-total fields of this partial class.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
  public partial class ReportTaxPrinter2009 : Report
  {
    /// <summary>
    /// Returns true only when gross interest plus dividends is at most 50000, fewer than 25 K-1s
    /// are built and total sales are at most 100000. The built F-3 and the list of CK1_MA objects
    /// come back through the out parameters.
    /// </summary>
    public bool CalculateReportMA(string ClubName, string EIN, string Street, string City, string State, string Zip,
                                  bool Amended, bool Final, bool Initial, bool NameChange, bool AddressChange,
                                  string MAInterest, string GovInterest, string NonMAInterest, Hashtable ssnmembers,
                                  Hashtable residents, out CF3MA iF3, out ArrayList K1s)
    {
      C1065 form1065 = new C1065();
      CSchedD schedD = new CSchedD();
      Load(form1065, schedD);

      CF3MA F3 = new CF3MA();  
      CK1_MA K1;

      double iMAInterest = 0;
      double iNonMAInterest = 0;
      double iGoverment = 0;

      // With NumberStyles.Number and a null provider, parsing uses the current culture. A blank or
      // malformed string leaves the value at 0, so an empty input field means no interest of that
      // kind.
      double.TryParse(MAInterest, NumberStyles.Number, null, out iMAInterest);
      double.TryParse(NonMAInterest, NumberStyles.Number, null, out iNonMAInterest);
      double.TryParse(GovInterest, NumberStyles.Number, null, out iGoverment);

      // FirstDate starts as now and is passed by ref, so it keeps that value unless
      // FirstTransactionDate replaces it. Formatted as MMddyyyy, 5 March 2009 becomes "03052009".
      DateTime FirstDate = DateTime.Now;
      AccountingBusinessLogic.FirstTransactionDate(club, ref FirstDate);
      F3.club_date = FirstDate.ToString("MMddyyyy");

      // Counts every member key, including members the loop below skips for having no share.
      F3.num_of_partners = Members.Keys.Count;
      F3.generated = true;
      F3.club_name = ClubName;
      // The EIN is stored without dashes, so "12-3456789" becomes "123456789".
      F3.club_ein = EIN.Replace("-", "");
      F3.club_address = Street;
      F3.club_city = City;
      F3.club_state = State;
      F3.club_zip = Zip;
      F3.c1_1 = Initial;
      F3.c1_2 = Final;
      F3.c1_3 = NameChange;
      F3.c1_4 = AddressChange;
      F3.c1_5 = Amended;

      //--------------------------------------------------------------------
      // Get Distributions info from generic Tax Distribution types
      //--------------------------------------------------------------------
      double dInterest = GetDistributionTotal(TAccount.DIST_INTEREST);
      // Money market dividends are counted with ordinary dividends.
      double dDividends = GetDistributionTotal(TAccount.DIST_DIVIDEND) + GetDistributionTotal(TAccount.DIST_MMDIVIDEND);
      double dUSSTCG = GetDistributionTotal(TAccount.DIST_US_STCG);
      double dUSLTCG = GetDistributionTotal(TAccount.DIST_US_LTCG);
      double dIncome = GetDistributionTotal(TAccount.DIST_INCOME);
      //--------------------------------------------------------------------

      // Form F-3 MA, fields
      F3.gross_income = F3.f15 = Math.Round(dInterest + dDividends, 2).ToString("0.00").Replace(".", "");
      // Amounts go on the form as cents with the point removed: 1234.5 becomes "1234.50", then
      // "123450". A field stays unset when its amount rounds to zero. f16 takes the parsed
      // GovInterest input.
      double dMAInterest = iGoverment;
      if (Math.Round(dMAInterest, 2) != 0)
        F3.f16 = Math.Round(dMAInterest, 2).ToString("0.00").Replace(".", "");

      // f17 takes the parsed MAInterest input.
      double dNonMAInterest = iMAInterest;
      if (Math.Round(dNonMAInterest, 2) != 0)
        F3.f17 = Math.Round(dNonMAInterest, 2).ToString("0.00").Replace(".", "");

      // f18 is the remainder of interest plus dividends after the f16 and f17 amounts. For
      // example, 1000 + 500 - 200 - 300 gives 1000, written as "100000".
      if (Math.Round((dInterest + dDividends - dMAInterest - dNonMAInterest), 2) != 0)
        F3.f18 = Math.Round((dInterest + dDividends - dMAInterest - dNonMAInterest), 2).ToString("0.00").Replace(".",
                                                                                                                 "");
      // f19 takes the parsed NonMAInterest input.
      double dIntMultistates = iNonMAInterest;
      if (Math.Round(dIntMultistates, 2) != 0)
        F3.f19 = Math.Round(dIntMultistates, 2).ToString("0.00").Replace(".", "");

      if (Math.Round(dIncome, 2) != 0)
      {
        F3.f21 = Math.Round(dIncome, 2).ToString("0.00").Replace(".", "");
      }

      #region GetShortTermGainAndLoss
      // Collects only positive short-term amounts: positive DIST_US_STCG income records plus
      // positive short-term lot sales. Losses are left out here and show up later as the
      // difference from the distributed total.
      double tempSTCG = 0d;

      IDbCommand cmd = club.DB.Cmd
        (" SELECT cin_amount AS Amount " +
         " FROM  " + club.DB.Prefix + "ICA_INCOME I " +
         " WHERE (cin_date <=      @end_date) AND " +
         "       (cin_club =      @club_id) AND " +
         "       (cin_date >=      @start_date) AND " +
         "       (I.cin_type = " + TAccount.DIST_US_STCG +
         ") "
          );
      // The end of the period is exclusive here, one day before EndDate, as in the unit-cost query
      // below.
      club.DB.Param(cmd, "@end_date", EndDate.AddDays(-1));
      club.DB.Param(cmd, "@club_id", club.ID);
      club.DB.Param(cmd, "@start_date", StartDate);
      using (IDataReader r = cmd.ExecuteReader())
        while (r.Read())
        {
          int colnum;
          colnum = r.GetOrdinal("Amount");
          if (!r.IsDBNull(colnum))
          {
            // The provider returns the column as decimal, so it is unboxed as decimal before the
            // conversion to double.
            double ammount = (double) (decimal) r["Amount"];
            if (ammount > 0)
            {
              tempSTCG += ammount;
            }
          }
        }

      // Each sale row's Amount is csl_sale_basis plus csl_cost_basis, paired with the tax date of
      // its lot. Rows come from SELL_SECURITY transactions or ledger rows whose csl_type is 1.
      cmd =
              club.DB.Cmd
              (" SELECT SL.csl_date AS DateStamp, " +
                      "        SL.csl_sale_basis + SL.csl_cost_basis AS Amount, " +
                      "        TL.ctl_tax_date as TaxDate " +
                      " FROM (" + club.DB.Prefix + "ICA_SECURITY_LEDGER SL INNER JOIN " +
                      "        " + club.DB.Prefix + "ICA_TRANSACTION T ON SL.csl_club = T.ctx_club AND " +
                      "        SL.csl_transaction = T.ctx_id) INNER JOIN " +
                      "        " + club.DB.Prefix + "ICA_TAX_LOT_DATE TL ON SL.csl_club = TL.ctl_club AND " +
                      "        SL.csl_tax_lot = TL.ctl_id " +
                      " WHERE (SL.csl_date <= @end_date) AND " +
                      "        (SL.csl_club = @club_id) AND " +
                      "        (SL.csl_date >= @start_date) AND " +
                      "        (T.ctx_type = " + TAccount.SELL_SECURITY + " or SL.csl_type = 1" +
                      ") "
              );
      club.DB.Param(cmd, "@end_date", EndDate.AddDays(-1));
      club.DB.Param(cmd, "@club_id", club.ID);
      club.DB.Param(cmd, "@start_date", StartDate);
      using (IDataReader r = cmd.ExecuteReader())
        while (r.Read())
        {
          // Compare the lot's tax_date with the sell date
          DateTime lotdate = (DateTime) r["TaxDate"];
          DateTime selldate = (DateTime) r["DateStamp"];
          double amount = (double) (decimal) r["Amount"];
          // Get_Gain_Type classifies the sale from its sell date, lot date and amount. Only rows
          // classified as DIST_US_STCG with a positive amount add to the gain total.
          int taxtype = Main.Get_Gain_Type(selldate, lotdate, amount);

          if ((taxtype == TAccount.DIST_US_STCG) && (amount > 0))
          {
            tempSTCG += amount;
          }
        }
      #endregion

      F3.stcg = tempSTCG;
      // stcl is the distributed short-term total minus the positive gains, so it is the net loss
      // part. With dUSSTCG 300 and tempSTCG 800, stcl is -500: f22 becomes "80000", and f23
      // becomes "50000" with c23_neg set.
      F3.stcl = dUSSTCG - tempSTCG;

      if (Math.Round(tempSTCG, 2) != 0)
        F3.f22 = Math.Round(tempSTCG, 2).ToString("0.00").Replace(".", "");

      if (Math.Round(dUSSTCG - tempSTCG, 2) != 0)
      {
        // The amount is written unsigned, and its sign is carried by the c23_neg checkbox.
        F3.f23 = Math.Round(Math.Abs(dUSSTCG - tempSTCG), 2).ToString("0.00").Replace(".", "");
        if ((dUSSTCG - tempSTCG) < 0) F3.c23_neg = true;
      }

      if (Math.Round(dUSLTCG, 2) != 0)
      {
        // Long-term gain is written unsigned too, with c26_neg marking a negative total.
        F3.f26 = Math.Round(Math.Abs(dUSLTCG), 2).ToString("0.00").Replace(".", "");
        if (dUSLTCG < 0) F3.c26_neg = true;
      }


      K1s = new ArrayList();

      foreach (int memberidkey in Members.Keys)
      {
        DistMember m = (DistMember) Members[memberidkey];

        // The end totals are forced to zero below 0.003, so a leftover fraction of a unit yields a
        // 0% share instead of a huge one. The start totals are not clamped.
        double sTotalStartUnits = totalStartUnits;
        double sTotalEndUnits = totalEndUnits;
        if (sTotalEndUnits < 0.003) sTotalEndUnits = 0;
        double sTotalStartUnitsPlusAnnounced = totalStartUnitsPlusAnnounced;
        double sTotalEndUnitsPlusAnnounced = totalEndUnitsPlusAnnounced;
        if (sTotalEndUnitsPlusAnnounced < 0.003) sTotalEndUnitsPlusAnnounced = 0;

        // Each share is a member's units over the club total, times 100: 25 of 200 units gives
        // 12.5. A zero total gives 0 instead of a division by zero.
        double sStartPerc = (sTotalStartUnits != 0) ? (100*m.StartUnits/sTotalStartUnits) : 0;
        double sEndPerc = (sTotalEndUnits != 0) ? (100*m.EndUnits/sTotalEndUnits) : 0;
        double sStartAnnPerc = (sTotalStartUnitsPlusAnnounced != 0)
                                 ? (100*m.StartUnitsPlusAnnounced/sTotalStartUnitsPlusAnnounced)
                                 : 0;
        double sEndAnnPerc = (sTotalEndUnitsPlusAnnounced != 0)
                               ? (100*m.EndUnitsPlusAnnounced/sTotalEndUnitsPlusAnnounced)
                               : 0;

        // A member gets a K-1 when any of the four shares is at least 0.00001 percent or the
        // member has allocations. Otherwise no K-1 is produced.
        if ((Math.Abs(sStartPerc) >= 0.00001)
            || (Math.Abs(sEndPerc) >= 0.00001)
            || (Math.Abs(sStartAnnPerc) >= 0.00001)
            || (Math.Abs(sEndAnnPerc) >= 0.00001)
            || MemberHasAllocations(memberidkey))
        {
          K1 = new CK1_MA();

          double memberInterest = GetMemberAllocation(memberidkey, TAccount.DIST_INTEREST);
          double dDividend = GetMemberAllocation(memberidkey, TAccount.DIST_DIVIDEND) +
                             GetMemberAllocation(memberidkey, TAccount.DIST_MMDIVIDEND);
          double memberUSSTCG = GetMemberAllocation(memberidkey, TAccount.DIST_US_STCG);
          double memberUSLTCG = GetMemberAllocation(memberidkey, TAccount.DIST_US_LTCG);
          double MemberIncome = GetMemberAllocation(memberidkey, TAccount.DIST_INCOME);

          // Charity, expense and foreign tax allocations are negated here, and the basis formula
          // below subtracts them again.
          double memberCharity = -GetMemberAllocation(memberidkey, TAccount.DIST_CHARITY);
          double memberExpenses = -GetMemberAllocation(memberidkey, TAccount.DIST_EXPENSE);
          double memberTaxFreeInterest = GetMemberAllocation(memberidkey, TAccount.DIST_TAX_FREE_INTEREST);
          double memberExpensesNonDeductible = GetMemberAllocation(memberidkey, TAccount.DIST_EXPENSE_NODEDUCT);
          double memberExpensesForeign = -GetMemberAllocation(memberidkey, TAccount.DIST_FOREIGN_TAX);

          // The entered interest amounts are prorated by the end-of-period share. With GovInterest
          // 1000 and sEndPerc 12.5, memberIntmultistates is 125. memberIntGovernment comes from
          // NonMAInterest and memberIntNoMAstates from MAInterest, matching F-3 lines f19 and f17.
          double memberIntGovernment = iNonMAInterest*sEndPerc/100;
          double memberIntNoMAstates = iMAInterest*sEndPerc/100;
          double memberIntmultistates = iGoverment*sEndPerc/100;

          // The member's short-term allocation is split in the club's gain-to-loss ratio. With
          // stcg 800, stcl -500 and a member allocation of 30, the gain part is 30*800/300 = 80
          // and the loss part is 30*-500/300 = -50, which together give back 30. A zero club net
          // gives 0 to both.
          double memberSTCGm = (F3.stcg + F3.stcl != 0) ? (memberUSSTCG * F3.stcg)/(F3.stcg + F3.stcl) : 0;
          double memberSTCGl = (F3.stcg + F3.stcl != 0) ? (memberUSSTCG * F3.stcl)/(F3.stcg + F3.stcl) : 0;

            // The caller's SSN is used only when the member's own SSN is the empty string. It is
            // written into the DistMember held in Members.
            if (m.SSN == "")
              if (ssnmembers.ContainsKey(memberidkey))
                m.SSN = (string)ssnmembers[memberidkey];

          K1.club_ein = EIN.Replace("-", "");
          K1.club_name = ClubName;
          K1.club_address = Street;
          K1.club_city = City;
          K1.club_state = State;
          K1.club_zip = Zip;
          K1.name = m.FirstName + " " + m.LastName;
          K1.ssn = m.SSN.Replace("-", "");
          K1.address = m.Street1 + " " + m.Street2;
          K1.city = m.City;
          K1.state = m.State;
          K1.zip = m.Zip;
          // The resident and nonresident boxes are always opposite. Residency is decided only by
          // the member's key being in residents.
          K1.c1_1 = residents.ContainsKey(memberidkey);
          K1.c1_2 = !K1.c1_1;
          K1.c1_3 = Final;
          K1.c1_4 = Amended;


          // Percentages are divided by 100 before the CUtils calls, so 12.5% is passed as 0.125.
          // Lines f31 and f32 both use the plain unit shares, and f33 uses the shares including
          // announced units.
          K1.f31_1 = CUtils.getIntPart(sStartPerc/100, false, true);
          K1.f31_2 = CUtils.getFloatPart(sStartPerc/100, false, true, 5);
          K1.f31_3 = CUtils.getIntPart(sEndPerc/100, false, true);
          K1.f31_4 = CUtils.getFloatPart(sEndPerc/100, false, true, 5);
          K1.f32_1 = CUtils.getIntPart(sStartPerc/100, false, true);
          K1.f32_2 = CUtils.getFloatPart(sStartPerc/100, false, true, 5);
          K1.f32_3 = CUtils.getIntPart(sEndPerc/100, false, true);
          K1.f32_4 = CUtils.getFloatPart(sEndPerc/100, false, true, 5);
          K1.f33_1 = CUtils.getIntPart(sStartAnnPerc/100, false, true);
          K1.f33_2 = CUtils.getFloatPart(sStartAnnPerc/100, false, true, 5);
          K1.f33_3 = CUtils.getIntPart(sEndAnnPerc/100, false, true);
          K1.f33_4 = CUtils.getFloatPart(sEndAnnPerc/100, false, true, 5);


          // K-1 amounts are whole dollars. Math.Round uses round-half-to-even by default, so 2.5
          // becomes 2 and 3.5 becomes 4.
          K1.f8 = Math.Round(memberIntmultistates, 0).ToString("0");
          K1.f9 = Math.Round(memberIntNoMAstates, 0).ToString("0");
          // f10 mirrors the F-3 f18 remainder: interest plus dividends minus the member's f8 and
          // f9 amounts.
          K1.f10 = Math.Round((memberInterest + dDividend - memberIntmultistates - memberIntNoMAstates), 0).ToString("0");
          K1.f11 = Math.Round(memberIntGovernment, 0).ToString("0");
          K1.f13 = Math.Round(MemberIncome, 0).ToString("0");
          K1.f14 = Math.Round(memberSTCGm, 0).ToString("0");
          K1.f15 = Math.Round(Math.Abs(memberSTCGl), 0).ToString("0");
          K1.f18 = Math.Round(Math.Abs(memberUSLTCG), 0).ToString("0");

          // f15 and f18 are unsigned, and c15 and c18 mark negative values.
          if (memberSTCGl < 0) K1.c15 = true;
          if (memberUSLTCG < 0) K1.c18 = true;

          // Opening capital is the member's basis as computed at StartDate.
          double memberBasisStart = Distributions.MemberBasis(club, StartDate, memberidkey);

          double sTotalBegGL = memberInterest + dDividend - memberIntmultistates +
                               memberIntGovernment + MemberIncome + memberSTCGm + memberSTCGl + memberUSLTCG;
          // Sums the allocated income items and tax-free interest, subtracts the negated charity,
          // expense and foreign tax amounts, and adds non-deductible expenses.
          double memberIncCashAndFees = memberInterest + dDividend + memberUSSTCG + memberUSLTCG + MemberIncome +
                                        memberTaxFreeInterest - memberCharity - memberExpenses - memberExpensesForeign
                                        + memberExpensesNonDeductible;
          double memberUnitCost = 0;

          // Cash deposits and member fees within the period, up to the day before EndDate, form
          // the member's paid-in cost.
          cmd =
            club.DB.Cmd
              (" SELECT SUM(cul_cost_basis) AS Basis " +
               " FROM  " + club.DB.Prefix + "ICA_UNIT_LEDGER UL INNER JOIN " + club.DB.Prefix +
               "ICA_TRANSACTION T on UL.cul_club=T.ctx_club and UL.cul_transaction=T.ctx_id and UL.cul_date=T.ctx_date " +
               " WHERE cul_date <=      @end_date AND " +
               "       cul_date >=      @start_date AND " +
               "       cul_club =      @club_id AND " +
               "       cul_member =      @member_id AND ctx_type in (" + TAccount.DEPOSIT_CASH + "," +
               TAccount.MEMBER_FEE + ")"
              );
          // The end-date parameter is kept so the same command can be rerun through EndDate
          // further down.
          IDataParameter endDate = club.DB.Param(cmd, "@end_date", EndDate.AddDays(-1));
          club.DB.Param(cmd, "@start_date", StartDate);
          club.DB.Param(cmd, "@club_id", club.ID);
          club.DB.Param(cmd, "@member_id", memberidkey);
          // SUM gives a single row, which is DBNull when the member had no deposits or fees,
          // leaving memberUnitCost at 0.
          using (IDataReader r = cmd.ExecuteReader())
            while (r.Read())
            {
              int colnum;
              colnum = r.GetOrdinal("Basis");
              if (!r.IsDBNull(colnum))
              {
                memberUnitCost = (double) (decimal) r["Basis"];
              }
            }

          double memberBasisEnd = Distributions.MemberBasis(club, EndDate, memberidkey);
          // memberBasisEnd counts the deposits and fees dated EndDate too; they belong to the next
          // period, as in memberUnitCost, so they come off memberBasisEnd as well.
          endDate.Value = EndDate;
          // Rerunning with EndDate included and subtracting the earlier sum leaves only the
          // deposits and fees dated EndDate. For example, 1200 through EndDate against 1000 before
          // it takes 200 off the end basis. A DBNull result is not decimal, so no adjustment is
          // made.
          object onEndDate = cmd.ExecuteScalar();
          if (onEndDate is decimal) memberBasisEnd -= (double) (decimal) onEndDate - memberUnitCost;

          // This is the balancing figure between opening and closing capital. For example, 5000
          // opening + 300 income + 1000 paid in - 6100 closing gives 200.
          double memberBasisExpEnd = memberBasisStart + memberIncCashAndFees + memberUnitCost - memberBasisEnd;


          // f25, f26, f27 and f30 are written unsigned with sign checkboxes. f28 and f29 keep
          // their own sign.
          K1.f25 = Math.Round(Math.Abs(memberBasisStart), 0).ToString("0");
          K1.f26 = Math.Round(Math.Abs(sTotalBegGL), 0).ToString("0");
          K1.f27 = Math.Round(Math.Abs(memberIncCashAndFees), 0).ToString("0");
          K1.f28 = Math.Round(memberUnitCost, 0).ToString("0");
          K1.f29 = Math.Round(memberBasisExpEnd, 0).ToString("0");
          K1.f30 = Math.Round(Math.Abs(memberBasisEnd), 0).ToString("0");

          if (memberBasisStart < 0) K1.c25 = true;
          if (sTotalBegGL < 0) K1.c26 = true;
          if (memberIncCashAndFees < 0) K1.c27 = true;
          if (memberBasisEnd < 0) K1.c30 = true;

          // Fields that round to "0" are blanked. Where a field has a sign checkbox, the box is
          // cleared with it, so a blank line never shows as negative.
          if (K1.f8.Equals("0")) K1.f8 = "";
          if (K1.f9.Equals("0")) K1.f9 = "";
          if (K1.f10.Equals("0")) K1.f10 = "";
          if (K1.f11.Equals("0")) K1.f11 = "";
          if (K1.f13.Equals("0")) K1.f13 = "";
          if (K1.f14.Equals("0")) K1.f14 = "";

          if (K1.f15.Equals("0"))
          {
            K1.f15 = "";
            K1.c15 = false;
          }

          if (K1.f18.Equals("0"))
          {
            K1.f18 = "";
            K1.c18 = false;
          }

          if (K1.f25.Equals("0"))
          {
            K1.f25 = "";
            K1.c25 = false;
          }

          if (K1.f26.Equals("0"))
          {
            K1.f26 = "";
            K1.c26 = false;
          }
          if (K1.f27.Equals("0"))
          {
            K1.f27 = "";
            K1.c27 = false;
          }

          if (K1.f28.Equals("0")) K1.f28 = "";
          if (K1.f29.Equals("0")) K1.f29 = "";

          if (K1.f30.Equals("0"))
          {
            K1.f30 = "";
            K1.c30 = false;
          }

          // memId ties the K-1 back to its member key.
          K1.memId = memberidkey;
          K1s.Add(K1);
        }
      }

      // If the sell transactions are more than $100,000, the simplified form cannot be used.
      cmd = club.DB.Cmd(
        " select sum(csl_sale_basis) as TotalSell " +
        "   from " + club.DB.Prefix + "ICA_SECURITY_LEDGER " +
        "  where csl_club =  @club " +
        "    and csl_date >= @start_date " +
        "    and csl_date <  @end_date ");

      // The end bound is exclusive with <, so sales dated EndDate are left out.
      club.DB.Param(cmd, "@club", club.ID);
      club.DB.Param(cmd, "@start_date", StartDate);
      club.DB.Param(cmd, "@end_date", EndDate);

      // This query has no transaction-type filter, so every security ledger row's sale basis in
      // the period is summed.
      double totalSell = 0;

      using (IDataReader r = cmd.ExecuteReader())
        while (r.Read())
        {
          int colnum;
          colnum = r.GetOrdinal("TotalSell");
          if (!r.IsDBNull(colnum))
          {
            totalSell += (double) (decimal) r["TotalSell"];
          }
        }

      // The out form is assigned only here, after all K-1s have been built.
      iF3 = F3;
      // For example, interest plus dividends of 48000, 20 K-1s and sales of 90000 returns true. A
      // 25th K-1 alone makes it false.
      return ((dInterest + dDividends) <= 50000) && (K1s.Count < 25) && (totalSell <= 100000);
    }

    /// <summary>
    /// Only the first stored row for this club and member is read. If there is none, an empty
    /// CK1_MA comes back. A DBNull column makes its cast throw.
    /// </summary>
    public CK1_MA getK1_MA(int MemberID)
    {
      IDbCommand cmd = club.DB.Cmd
        (" select *" +
         "   from " + club.DB.Prefix + "ICA_TAX09_MA_K1" +
         "   where tma2_club =      @club and tma2_member=@member"
        );
      club.DB.Param(cmd, "@club", club.ID);
      club.DB.Param(cmd, "@member", MemberID);
      CK1_MA k1  = new CK1_MA();
      using (IDataReader r = cmd.ExecuteReader())
        if (r.Read())
        {
          k1.name = (string)r["tma2_name"];
          k1.ssn = (string)r["tma2_ssn"];
          k1.address = (string)r["tma2_address"];
          k1.city = (string)r["tma2_city"];
          k1.state = (string)r["tma2_state"];
          k1.zip = (string)r["tma2_zip"];
          k1.club_name = (string)r["tma2_club_name"];
          k1.club_ein = (string)r["tma2_club_ein"];
          k1.club_address = (string)r["tma2_club_address"];
          k1.club_city = (string)r["tma2_club_city"];
          k1.club_state = (string)r["tma2_club_state"];
          k1.club_zip  = (string)r["tma2_club_zip"];
          k1.f8 = (string)r["tma2_f8"];
          k1.f9 = (string)r["tma2_f9"];
          k1.f10 = (string)r["tma2_f10"];
          k1.f11 = (string)r["tma2_f11"];
          k1.f13 = (string)r["tma2_f13"];
          k1.f14 = (string)r["tma2_f14"];
          k1.f15 = (string)r["tma2_f15"];
          k1.f18 = (string)r["tma2_f18"];
          k1.f25 = (string)r["tma2_f25"];
          k1.f26 = (string)r["tma2_f26"];
          k1.f27 = (string)r["tma2_f27"];
          k1.f28 = (string)r["tma2_f28"];
          k1.f29 = (string)r["tma2_f29"];
          k1.f30 = (string)r["tma2_f30"];
          k1.c1_1 = (bool)r["tma2_c1_1"];
          k1.c1_2 = (bool)r["tma2_c1_2"];
          k1.c15= (bool)r["tma2_c15"];
          k1.c18 = (bool)r["tma2_c18"];
          k1.c25 = (bool)r["tma2_c25"];
          k1.c26 = (bool)r["tma2_c26"];
          k1.c27 = (bool)r["tma2_c27"];
          k1.c30 = (bool)r["tma2_c30"];
          k1.f31_1 = (string)r["tma2_f31_1"];
          k1.f31_2 = (string)r["tma2_f31_2"];
          k1.f31_3 = (string)r["tma2_f31_3"];
          k1.f31_4 = (string)r["tma2_f31_4"];
          k1.f32_1 = (string)r["tma2_f32_1"];
          k1.f32_2 = (string)r["tma2_f32_2"];
          k1.f32_3 = (string)r["tma2_f32_3"];
          k1.f32_4 = (string)r["tma2_f32_4"];
          k1.f33_1 = (string)r["tma2_f33_1"];
          k1.f33_2 = (string)r["tma2_f33_2"];
          k1.f33_3 = (string)r["tma2_f33_3"];
          k1.f33_4 = (string)r["tma2_f33_4"];
        }
      return k1;
    }

    /// <summary>
    /// Reads the first stored F-3 row for the club, or returns an empty CF3MA when none exists.
    /// stcg and stcl are stored as decimal and converted to double.
    /// </summary>
    public CF3MA getF3_MA()
    {
      IDbCommand cmd = club.DB.Cmd
        (" select *" +
         "   from " + club.DB.Prefix + "ICA_TAX09_MA_F3" +
         "   where tma1_club =      @club"
        );
      club.DB.Param(cmd, "@club", club.ID);
      CF3MA f3 = new CF3MA();
      using (IDataReader r = cmd.ExecuteReader())
        if (r.Read())
        {
          f3.club_name = (string)r["tma1_club_name"];
          f3.club_ein = (string)r["tma1_club_ein"];
          f3.club_address = (string)r["tma1_club_address"];
          f3.club_city = (string)r["tma1_club_city"];
          f3.club_state = (string)r["tma1_club_state"];
          f3.club_zip = (string)r["tma1_club_zip"];
          f3.gross_income = (string)r["tma1_gross_income"];
          f3.f15 = (string)r["tma1_f15"];
          f3.f16 = (string)r["tma1_f16"];
          f3.f17 = (string)r["tma1_f17"];
          f3.f18 = (string)r["tma1_f18"];
          f3.f19 = (string)r["tma1_f19"];
          f3.f21 = (string)r["tma1_f21"];
          f3.f22 = (string)r["tma1_f22"];
          f3.f23 = (string)r["tma1_f23"];
          f3.f26 = (string)r["tma1_f26"];
          f3.num_of_partners = (int)r["tma1_num_of_partners"];
          f3.c1_1 = (bool)r["tma1_c1_1"];
          f3.c1_2 = (bool)r["tma1_c1_2"];
          f3.c1_3 = (bool)r["tma1_c1_3"];
          f3.c1_4 = (bool)r["tma1_c1_4"];
          f3.c1_5 = (bool)r["tma1_c1_5"];
          f3.c1_6 = (bool)r["tma1_c1_6"];
          f3.c1_7 = (bool)r["tma1_c1_7"];
          f3.c1_8 = (bool)r["tma1_c1_8"];
          f3.c1_9 = (bool)r["tma1_c1_9"];
          f3.c1_10 = (bool)r["tma1_c1_10"];
          f3.c1_11 = (bool)r["tma1_c1_11"];
          f3.c1_12 = (bool)r["tma1_c1_12"];
          f3.c23_neg = (bool)r["tma1_c23_neg"];
          f3.c26_neg = (bool)r["tma1_c26_neg"];
          f3.stcg = (double)(decimal)r["tma1_stcg"];
          f3.stcl = (double)(decimal)r["tma1_stcl"];
        }
      return f3;
    }

    /// <summary>
    /// True as soon as any stored F-3 row exists for the club. The row's contents are not looked
    /// at.
    /// </summary>
    public bool AlreadyGenerated_MA()
    {
      IDbCommand cmd = club.DB.Cmd
        (" select *" +
         "   from " + club.DB.Prefix + "ICA_TAX09_MA_F3" +
         "   where tma1_club =      @club"
        );
      club.DB.Param(cmd, "@club", club.ID);
      
      using (IDataReader r = cmd.ExecuteReader())
        if (r.Read())
        {
          return true;
        }
      return false;
    }
  }

}
