/*
 * Builds the data behind a club report for the period from StartDate to EndDate by running a
 * series of SQL queries against the club's ledgers and adding the results to this report's shared
 * state. That state is the Members table keyed by member ID (DistMember entries), the Allocations
 * list of CDistRecord, several running totals, and row lists on the passed i1065 and SchedD
 * objects. Order matters: the first two queries create placeholder members, the loadAllMembers
 * pass swaps those for full entries while keeping TotalDistributed, and later sections look up
 * names and units in Members. cashDist must be summed before the gains section uses it.
 * GetDistributionTotal reads Allocations after Load has filled it. Every query binds @club, and
 * table prefixes and TAccount type codes are concatenated into the SQL text.
 */
using JalmeTro.Data;
using System;
using System.Collections;
using System.Data;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2010 : Report
    {
        /// <summary>
        /// Fills report state in one pass. Totals are updated with += and rows with Add/addRecord,
        /// so they build on whatever they held before the call. californiaTaxes changes only how
        /// the final gain totals are written to SchedD.
        /// </summary>
        private void Load(
            C1065 i1065, 
            CSchedD SchedD,
            bool californiaTaxes)
        {
            #region distributions to members

            // Grouping by member and type gives one row per member per distribution type, summed
            // over the period. The start date is excluded and the end date is included.
            IDbCommand cmd = club.DB.Cmd(
                "select cdm_member,        cdm_type,        sum(cdm_amount) as amount   " +
                "from " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER   " +
                "where cdm_club =       @club and             " +
                "      cdm_date >       @start_date and         " +
                "      cdm_date <=      @end_date        " +
                "group by cdm_member, cdm_type  ");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    // SUM returns NULL when every summed value is NULL, and that case becomes 0.
                    // Otherwise the value is unboxed as decimal, so the provider must return a
                    // decimal for this column or the cast throws InvalidCastException.
                    double amount =
                        rs.IsDBNull(rs.GetOrdinal("amount")) 
                        ? 0.0 
                        : (double)(decimal)rs["amount"];
                    // Unboxing needs the exact boxed type, so cdm_type must come back as a byte
                    // and cdm_member as an int.
                    byte type = (byte)rs["cdm_type"];
                    int member_id = (int)rs["cdm_member"];
                    // Each grouped row becomes one CDistRecord. GetDistributionTotal later filters
                    // these by type to get club-wide totals per type.
                    Allocations.Add(new CDistRecord(member_id, type, amount));

                    // Entries created here are placeholders with a generic name. The
                    // loadAllMembers loop below replaces them with full records when the ID is
                    // found there.
                    if (!Members.ContainsKey(member_id))
                        Members[member_id] = new DistMember("Member", "#" + member_id);
                    DistMember member = (DistMember)Members[member_id];
                    // The member's own total counts every distribution type. The club-wide
                    // totalDistributed below skips four types: a member with 100 of another type
                    // and 30 of DIST_QDIVIDEND gets 130 here, while totalDistributed rises by only
                    // 100.
                    member.TotalDistributed += amount;
                    if (type != TAccount.DIST_QDIVIDEND &&
                        type != TAccount.DIST_BASIS_ADJ &&
                        type != TAccount.DIST_US_STCG_POST_55 &&
                        type != TAccount.DIST_US_LTCG_POST_55)
                    {
                        totalDistributed += amount;
                    }

                }
            }

            // add members that only have a withdrawal
            cmd = club.DB.Cmd(
                " Select distinct cll_member " +
                " FROM " + club.DB.Prefix + "ICA_LIABILITY_LEDGER " +
                " WHERE cll_club=@club AND        " +
                "       cll_date>@start_date AND        " +
                "       cll_date<=@end_date ");

            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    // Members with liability-ledger rows in the period but no distribution rows
                    // get a placeholder entry. Existing entries are left alone, so their
                    // TotalDistributed stays intact.
                    int member_id = (int)rs["cll_member"];
                    if (!Members.ContainsKey(member_id))
                        Members[member_id] = new DistMember("Member", "#" + member_id);
                }
            }

            #endregion

            #region capital gain distributions

            // Sums income rows of the three capital-gain distribution types into cashDist. Here
            // the start date is included and the end date excluded. The gains section near the end
            // reads cashDist, so this query must run first.
            cmd = club.DB.Cmd(
                "select cin_amount as amount   " +
                "from " + club.DB.Prefix + "ICA_INCOME   " +
                "where cin_club =       @club and             " +
                "      cin_date >=      @start_date and         " +
                "      cin_date <       @end_date   and         " +
                "      cin_type in (" + TAccount.DIST_US_STCG + "," + TAccount.DIST_US_LTCG + "," + TAccount.DIST_US_5YCG + ")");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    double amount =
                        rs.IsDBNull(rs.GetOrdinal("amount"))
                        ? 0.0
                        : (double)(decimal)rs["amount"];
                    cashDist += amount;
                }
            }

            #endregion

            #region total assets

            // Cost basis from the unit ledger has no start bound, so this is the cumulative sum up
            // to EndDate. It is the first of two amounts added to TotalAssets.
            cmd = club.DB.Cmd(
                "select sum(cul_cost_basis) as amount   " +
                "from " + club.DB.Prefix + "ICA_UNIT_LEDGER   " +
                "where cul_club =       @club and               " +
                "      cul_date <=      @end_date       ");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@end_date", EndDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                if (rs.Read())
                {
                    TotalAssets += rs.IsDBNull(rs.GetOrdinal("amount")) ? 0.0 : (double)(decimal)rs["amount"];
                }
            }

            // Adds the cash-ledger balance up to EndDate to TotalAssets, counting only cash
            // accounts whose petty-cash flag is 0. An empty result yields a NULL sum and adds 0.
            cmd = club.DB.Cmd(
                "select sum(ccl_amount) as amount   " +
                "from " + club.DB.Prefix + "ICA_CASH_LEDGER   " +
                "where ccl_club =       @club and               " +
                "      ccl_date <=      @end_date and           " +
                "      ccl_cash_account in (select cca_id from " + club.DB.Prefix + "ICA_CASH_ACCOUNT where cca_club=@club and cca_is_petty_cash=0)");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@end_date", EndDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                if (rs.Read())
                {
                    TotalAssets += rs.IsDBNull(rs.GetOrdinal("amount")) ? 0.0 : (double)(decimal)rs["amount"];
                }
            }

            #endregion

            #region members cash and stock withdrawn + annual report entries

            // Each element of the returned ArrayList is cast to Member by the foreach loops below.
            ArrayList membersList = club.loadAllMembers(EndDate);

            foreach (Member m in membersList)
            {
                // Only IDs already in Members are upgraded; members with no distributions or
                // liability rows are not added here.
                if (Members.ContainsKey(m.ID))
                {
                    // A new DistMember built from the member record would start without the
                    // distributed sum from the first query. The sum is saved and written back so
                    // it survives the swap.
                    double tempDist = ((DistMember)Members[m.ID]).TotalDistributed;
                    Members[m.ID] = new DistMember(m);
                    DistMember temp = (DistMember)Members[m.ID];
                    temp.TotalDistributed = tempDist;
                }
            }

            #region cash and stock withdrawn

            // The left join on the security ledger keeps cash-only withdrawals, which get a NULL
            // StockWithdrawn. Grouping by member, cash amount and date folds the stock rows of one
            // withdrawal into a single row. Signs are negated so withdrawals read as positive
            // numbers: stored cash -200 with stock cost bases -500 and -300 gives CashWithdrawn
            // 200 and StockWithdrawn 800.
            cmd = club.DB.Cmd(
                    "select " +
                    "cul_member as Member, " +
                    "-ccl_amount as CashWithdrawn, " +
                    "ccl_date   as DateStamp, " +
                    "sum(-csl_cost_basis) as StockWithdrawn " +
                    "FROM " +
                    "((ICA_TRANSACTION AS T " +
                    "INNER JOIN ICA_UNIT_LEDGER AS UL ON (T.ctx_id = UL.cul_transaction) AND " +
                        "(T.ctx_date = UL.cul_date) AND " +
                        "(T.ctx_club = UL.cul_club)) " +
                    "LEFT JOIN ICA_SECURITY_LEDGER AS SL ON " +
                        "(T.ctx_id = SL.csl_transaction) AND " +
                        "(T.ctx_date = SL.csl_date) AND " +
                        "(T.ctx_club = SL.csl_club)) " +
                    "INNER JOIN ICA_CASH_LEDGER AS CL ON " +
                        "(T.ctx_id = CL.ccl_transaction) AND " +
                        "(T.ctx_date = CL.ccl_date) AND " +
                        "(T.ctx_club = CL.ccl_club)   " +
                    "where cul_club =       @club and             " +
                    "      cul_date >=      @start_date and         " +
                    "      cul_date <       @end_date   and         " +
                    "      ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_PAYMENT + ")  " +
                    "group by cul_member, ccl_amount, ccl_date");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
               while (rs.Read())
                {
                    // CashWithdrawn is unboxed without a NULL check, so it expects a cash-ledger
                    // amount on every row. StockWithdrawn can be NULL because of the left join and
                    // falls back to 0.
                    double cashWithdrawn = (double)(decimal)rs["CashWithdrawn"];
                    double stockWithdrawn = 
                        rs.IsDBNull(rs.GetOrdinal("StockWithdrawn")) 
                        ? 0.0 
                        : (double)(decimal)rs["StockWithdrawn"];
                    int member_id = (int)rs["Member"];
                    DateTime withdrawalDate = (DateTime)rs["DateStamp"];
                    
                    // A withdrawing member with no entry yet is looked up in the member list; if
                    // the ID is not in that list either, a placeholder entry is created.
                    if (!Members.ContainsKey(member_id))
                    {
                        // A withdrawing member missing from Members is looked up by ID in the
                        // loaded list and given a full entry when a match is found.
                        foreach (Member m in membersList)
                        {
                            if (m.ID == member_id)
                            {
                                Members[m.ID] = new DistMember(m);
                            }
                        }                        
                    }

                    if (!Members.ContainsKey(member_id))
                        Members[member_id] = new DistMember("Member", "#" + member_id);

                    // Per-member withdrawal sums build up across all of that member's rows in the
                    // period.
                    DistMember member = (DistMember)Members[member_id];
                    member.CashWithdrawn += cashWithdrawn;
                    member.StockWithdrawn += stockWithdrawn;

                    #region add withdrawal lines to annual report

                    // Rows with zero cash add nothing to i22, but their stock amount is still
                    // added to the member and club totals.
                    if (cashWithdrawn != 0.0)
                    {
                        i1065.i22.addRecord(
                            withdrawalDate.ToShortDateString(),
                            member.FirstName + " " + member.LastName,
                            Format.Financial(cashWithdrawn));
                    }

                    #endregion add withdrawal lines to annual report
                    // These club totals come from the grouped query above. The i23 grand totals
                    // below are summed separately from a different query.
                    TotalCashWithdrawn += cashWithdrawn;
                    TotalStockWithdrawn += stockWithdrawn;
                }
            }
            
            // add totals to i1065, line 22
            if (i1065.i22.records.Count > 0)
            {
                // A blank row and a total row are added only when i22 holds at least one record,
                // so no empty total is written.
                i1065.i22.addRecord("", "", "");
                i1065.i22.addRecord("", "Total", Format.Financial(TotalCashWithdrawn));
            }

            #endregion cash and stock withdrawn

            #region stock withdrawn
            // Each row is one security-ledger entry of a withdrawal, with its security name and
            // member. The inner joins drop withdrawals with no security-ledger row. Rows are
            // sorted by date, then member, and the subtotal logic below depends on that order.
            cmd = club.DB.Cmd(
                "select " +
                    "csl_date, " +
                    "-csl_cost_basis as StockWithdrawn, " +
                    "-csl_shares as SharesWithdrawn, " +
                    "csl_sale_basis as SaleBasis, " +
                    "cse_name as SecurityName, " +
                    "cul_member as Member " +
                "FROM " +
                "ICA_SECURITY AS A " +
                    "INNER JOIN ((ICA_TRANSACTION AS T " +
                    "INNER JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND " +
                        "(T.ctx_date = SL.csl_date) AND " +
                        "(T.ctx_club = SL.csl_club)) " +
                    "INNER JOIN ICA_UNIT_LEDGER AS UL ON " +
                        "(T.ctx_id = UL.cul_transaction) AND " +
                        "(T.ctx_date = UL.cul_date) AND " +
                        "(T.ctx_club = UL.cul_club)) ON " +
                    "(A.cse_id = SL.csl_security) AND " +
                    "(A.cse_club = SL.csl_club)   " +
                "where csl_club =       @club and             " +
                "      csl_date >=      @start_date and         " +
                "      csl_date <       @end_date   and         " +
                "      ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_PAYMENT + ")  " +
                "order by csl_date, cul_member");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);

            // totalStockW and totalSaleBasis hold the subtotal of the current run of same-member
            // rows, while the grand totals are never reset. A previousID of 0 means no row has
            // been written yet.
            double totalStockW = 0;
            double totalSaleBasis = 0;
            int previousID = 0;

            double grandTotalStockW = 0;
            double grandTotalSaleBasis = 0;

            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    double stockWithdrawn =
                        rs.IsDBNull(rs.GetOrdinal("StockWithdrawn"))
                        ? 0.0
                        : (double)(decimal)rs["StockWithdrawn"];
                    double sharesWithdrawn =
                        rs.IsDBNull(rs.GetOrdinal("SharesWithdrawn"))
                        ? 0.0
                        : (double)(decimal)rs["SharesWithdrawn"];
                    double saleBasis =
                        rs.IsDBNull(rs.GetOrdinal("SaleBasis"))
                        ? 0.0
                        : (double)(decimal)rs["SaleBasis"];
                    string securityName = (string)rs["SecurityName"];
                    // Names longer than 15 characters are cut to their first 15. The length check
                    // keeps Substring in range.
                    if (securityName.Length > 15)
                    {
                        securityName = securityName.Substring(0, 15);
                    }

                    int memberID = (int)rs["Member"];

                    DateTime withdrawalDate = (DateTime)rs["csl_date"];

                    // Rows with zero shares are skipped entirely: they add no line and change no
                    // subtotal or grand total.
                    if (sharesWithdrawn != 0.0)
                    {
                        // A subtotal is closed whenever the member changes from the previous
                        // written row. Because rows are sorted by date first, a member's rows are
                        // grouped only within a date. Rows (d1, A), (d1, B), (d2, A) give a
                        // subtotal after A, one after B, then A's d2 row, which is closed by the
                        // final subtotal below.
                        if (previousID != 0 && previousID != memberID)
                        {
                            i1065.i23.addRecord("", "Total", Format.Financial(totalStockW), "", "", Format.Financial(totalSaleBasis));
                            i1065.i23.addRecord("", "", "", "", "", "");
                            totalStockW = totalSaleBasis = 0;
                        }
                        previousID = memberID;

                        // The placeholder is used just for the printed name when the ID is not in
                        // Members. It is not stored in the dictionary.
                        DistMember member = new DistMember("Member", "#" + memberID);
                        if (Members.ContainsKey(memberID))
                        {
                            member = (DistMember)Members[memberID];
                        }

                        i1065.i23.addRecord(
                            withdrawalDate.ToShortDateString(),
                            member.FirstName + " " + member.LastName,
                            Format.Financial(stockWithdrawn),
                            Format.Financial(sharesWithdrawn),
                            securityName,
                            Format.Financial(saleBasis));

                        totalStockW += stockWithdrawn;
                        totalSaleBasis += saleBasis;
                        grandTotalStockW += stockWithdrawn;
                        grandTotalSaleBasis += saleBasis;
                    }
                }
            }

            // Closes the subtotal of the last member, then adds the grand total. This runs only
            // when i23 has records.
            if (i1065.i23.records.Count > 0)
            {
                i1065.i23.addRecord("", "Total", Format.Financial(totalStockW), "", "", Format.Financial(totalSaleBasis));
                i1065.i23.addRecord("", "", "", "", "", "");
                i1065.i23.addRecord("", "Grand Total", Format.Financial(grandTotalStockW), "", "", Format.Financial(grandTotalSaleBasis));
            }

            #endregion stock withdrawn

            #endregion members cash and stock withdrawn + annual report entries

            #region for tax

            #region foreign for income and deductions (section xii), line 45

            // For each foreign-tax income row, a correlated subquery sums the DIST_DIVIDEND
            // amounts with the same club, date and security. That sum is NULL when no dividend
            // matches. Adding 0.0 gives the expression a numeric result.
            cmd = club.DB.Cmd(
            "select I.cin_amount,        (select sum(cin_amount) from " + club.DB.Prefix + "ica_income I2 where I2.cin_club=@club and I2.cin_date=I.cin_date and I2.cin_security=I.cin_security and I2.cin_type=" + TAccount.DIST_DIVIDEND + ")+0.0 as AdditionalForTax   " +
            "from " + club.DB.Prefix + "ICA_INCOME I  " +
            "where I.cin_club =       @club and             " +
            "      I.cin_date >=      @start_date and         " +
            "      I.cin_date <       @end_date   and         " +
            "      I.cin_type = " + TAccount.DIST_FOREIGN_TAX);
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);

            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    // cin_amount is unboxed without a NULL check.
                    TotalForTax += (double)(decimal)rs["cin_amount"];
                    if (!rs.IsDBNull(rs.GetOrdinal("AdditionalForTax")))
                    {
                        double addForTax = 0.0;
                        // Going through a string and TryParse works whatever numeric type the
                        // provider gives the computed column. ToString and TryParse both use the
                        // current culture, and a failed parse leaves addForTax at 0.
                        double.TryParse("" + rs["AdditionalForTax"], out addForTax);
                        TotalForTax += addForTax;
                    }
                }
            }

            #endregion

            #region cash contributions

            // line 14
            cmd = club.DB.Cmd(
            " SELECT EX.cex_amount" +
            " FROM "+ club.DB.Prefix +"ICA_TRANSACTION T INNER JOIN " +
            "        "+ club.DB.Prefix + "ICA_EXPENSE EX" +
            " ON T.ctx_club = EX.cex_club" +
            " AND T.ctx_id = EX.cex_transaction" +
            " WHERE (T.ctx_date < @end_date)" +
            " AND (T.ctx_club = @club) " +
            " AND (T.ctx_type IN (" + TAccount.CHARITY +"))" +
            " AND (T.ctx_date >= @start_date)");
            club.DB.Param(cmd, "@end_date", EndDate);
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    // Amounts of CHARITY transactions in the period are only totalled. No per-row
                    // listing is produced for them.
                    TotalCashContributions += (double)(decimal)rs["cex_amount"];
                }
            }

            #endregion

            #region tax from expenses

            // line 10
            cmd = club.DB.Cmd(
                "select cex_amount,        cex_date,        ctx_user_remarks   " +
                "from " + club.DB.Prefix + "ICA_EXPENSE E  inner join " + club.DB.Prefix + "ICA_TRANSACTION T on E.cex_club=T.ctx_club and E.cex_transaction=T.ctx_id and E.cex_date=T.ctx_date   " +
                "where cex_club =       @club and             " +
                "      cex_date >=      @start_date and         " +
                "      cex_date <       @end_date   and         " +
                "      cex_is_deductable <> 0  and         " +
                "      ctx_type = " + TAccount.EXPENSE + "  " +
                "union all " +
                "select ctr_service_charge,        ctr_date,        ctx_user_remarks   " +
                "from " + club.DB.Prefix + "ICA_TRADE TR   inner join " + club.DB.Prefix + "ICA_TRANSACTION T on TR.ctr_club=T.ctx_club and TR.ctr_transaction=T.ctx_id and TR.ctr_date=T.ctx_date   " +
                "where ctr_club =       @club and             " +
                "      ctr_date >=      @start_date and         " +
                "      ctr_date <       @end_date   and         " +
                "      ctx_type in (" + TAccount.DRIP_BUY + "," + TAccount.BUY_SECURITY + ") and         " +
                "      ctr_service_charge_is_expense<>0 and         " +
                "      ctr_service_charge<>0  " +
                "order by 2");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);

            // Holds the running total of the rows listed into i10. The variable is reused, after a
            // reset, for the other-income section.
            double tempTotalExpenses = 0.0;

            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    // The UNION ALL takes its column names from the first branch, so trade service
                    // charges are read through cex_amount and cex_date too. Only deductible
                    // EXPENSE rows and nonzero expensed service charges of buy and DRIP-buy trades
                    // are included. "order by 2" sorts the combined rows by date.
                    double amount = (double)(decimal)rs["cex_amount"];
                    DateTime dateIncurred = (DateTime)rs["cex_date"];
                    string expenseDescriptionString = (string)rs["ctx_user_remarks"];
                    // Remarks longer than 45 characters are cut to their first 45. The string cast
                    // expects ctx_user_remarks to be non-NULL.
                    if (expenseDescriptionString.Length > 45)
                    {
                        expenseDescriptionString = expenseDescriptionString.Substring(0, 45);
                    }

                    i1065.i10.addRecord(
                        dateIncurred.ToShortDateString(),
                        expenseDescriptionString,
                        Format.Financial(amount));
                    tempTotalExpenses += amount;
                }
            }

            // if there are expenses
            if (i1065.i10.records.Count > 0)
            {
                // A blank row and the total are added only when i10 has at least one record.
                i1065.i10.addRecord("", "", "");
                i1065.i10.addRecord("", "Total", Format.Financial(tempTotalExpenses));
            }

            #endregion

            #region other income (dist. income -> other income section) from button 9

            cmd = club.DB.Cmd(
                "select cin_amount,        cin_date,        ctx_user_remarks   " +
                "from " + club.DB.Prefix + "ICA_INCOME I  inner join " + club.DB.Prefix + "ICA_TRANSACTION T on I.cin_club=T.ctx_club and I.cin_transaction=T.ctx_id and I.cin_date=T.ctx_date   " +
                "where cin_club =       @club and             " +
                "      cin_date >=      @start_date and         " +
                "      cin_date <       @end_date   and         " +
                "      cin_type = " + TAccount.DIST_INCOME + "");

            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);

            // Reset so the other-income total does not include the expense total summed above.
            tempTotalExpenses = 0.0;

            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    double amount = (double)(decimal)rs["cin_amount"];
                    DateTime dateIncurred = (DateTime)rs["cin_date"];
                    string expenseDescriptionString = (string)rs["ctx_user_remarks"];
                    // Same 45-character limit as the expense descriptions.
                    if (expenseDescriptionString.Length > 45)
                    {
                        expenseDescriptionString = expenseDescriptionString.Substring(0, 45);
                    }

                    i1065.i4f.addRecord(
                        dateIncurred.ToShortDateString(),
                        expenseDescriptionString,
                        Format.Financial(amount));
                    tempTotalExpenses += amount;
                }
            }

            // if there is other income
            if (i1065.i4f.records.Count > 0)
            {
                // As with i10, the closing rows are added only when i4f has rows.
                i1065.i4f.addRecord("", "", "");
                i1065.i4f.addRecord("", "Total", Format.Financial(tempTotalExpenses));
            }

            #endregion

            #endregion for tax

            #region number of units and ownership calculations

            // Unit values are taken for the day before StartDate and the day before EndDate. Below
            // they turn announced liability amounts into units.
            double previousUnitValue = AccountingBusinessLogic.GetUnitValue(club, StartDate.AddDays(-1), true);
            double lastUnitValue = AccountingBusinessLogic.GetUnitValue(club, EndDate.AddDays(-1), true);

            #region for total units owned at start of tax year
            // Units held before StartDate, per member. Only members already in Members get values,
            // and totalStartUnits sums just those.
            cmd = club.DB.Cmd(
                    "select cul_member,                              sum(cul_units) as units   " +
                    "from " + club.DB.Prefix + "ICA_UNIT_LEDGER   " +
                    "where cul_club =       @club and                    " +
                    "      cul_date <      @start_date             " +
                    "group by cul_member                    ");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    double units = 0.0;
                    if (!rs.IsDBNull(rs.GetOrdinal("units")))
                    {
                        units = (double)(decimal)rs["units"];
                    }
                    int memberID = (int)rs["cul_member"];
                    if (Members.ContainsKey(memberID))
                    {
                        DistMember member = (DistMember)Members[memberID];
                        member.StartUnits = units;
                        member.StartUnitsPlusAnnounced = units;
                        totalStartUnits += units;
                    }
                }
            }
            #endregion

            #region announced withdrawals at start of this tax year
            // The announced total starts equal to the plain unit total and is then lowered by each
            // member's converted liability.
            totalStartUnitsPlusAnnounced = totalStartUnits;
            // Liability amounts recorded before StartDate are summed per member for conversion
            // into units.
            cmd = club.DB.Cmd(
                " select cll_member as member_id,                      " +
                "    sum(cll_amount) as amount              " +
                " from   " + club.DB.Prefix + "ica_liability_ledger" +
                " where  cll_date<@start_date and                      " +
                "        cll_club=@club                         " +
                " group by cll_member                           ");
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    double amount = 0;
                    if (!rs.IsDBNull(rs.GetOrdinal("amount")))
                    {
                        amount = (double)(decimal)rs["amount"];
                    }
                    int memberID = (int)rs["member_id"];
                    if (amount != 0 && Members.ContainsKey(memberID))
                    {
                        DistMember member = (DistMember)Members[memberID];
                        // With a zero unit value the division would give Infinity or NaN in double
                        // arithmetic, so the step is skipped. Example: a 500 liability at a unit
                        // value of 12.5 is 40 units, so StartUnits 100 leaves
                        // StartUnitsPlusAnnounced at 60.
                        if (previousUnitValue != 0.0) 
                        {
                            member.StartUnitsPlusAnnounced -= amount / previousUnitValue;
                            totalStartUnitsPlusAnnounced -= amount / previousUnitValue;
                        }
                    }
                }
            }
            #endregion

            #region for total units owned at end of tax year
            // Here the end date is included (<=), while the start-unit query excludes StartDate
            // (<).
            cmd = club.DB.Cmd(
                 "select cul_member,                              sum(cul_units) as units   " +
                 "from " + club.DB.Prefix + "ICA_UNIT_LEDGER   " +
                 "where cul_club =       @club and                    " +
                 "      cul_date <=      @end_date              " +
                 "group by cul_member                    ");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@end_date", EndDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    double units = 0.0;
                    if (!rs.IsDBNull(rs.GetOrdinal("units")))
                    {
                        units = (double)(decimal)rs["units"];
                    }
                    int memberID = (int)rs["cul_member"];
                    if (Members.ContainsKey(memberID))
                    {
                        DistMember member = (DistMember)Members[memberID];
                        // Both end figures start at the ledger units. The next query lowers the
                        // announced one.
                        member.EndUnits = units;
                        member.EndUnitsPlusAnnounced = units;
                        totalEndUnits += units;
                    }
                }
            }
            #endregion

            #region announced withdrawals at the end of this tax year
            totalEndUnitsPlusAnnounced = totalEndUnits;
            // Liabilities strictly before EndDate are converted at lastUnitValue, in the same way
            // the start figures use previousUnitValue.
            cmd = club.DB.Cmd(
                " select cll_member as member_id,                      " +
                "    sum(cll_amount) as amount              " +
                " from   " + club.DB.Prefix + "ica_liability_ledger" +
                " where  cll_date<@end_date and                        " +
                "        cll_club=@club                         " +
                " group by cll_member                           ");
            club.DB.Param(cmd, "@end_date", EndDate);
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    double amount = 0;
                    if (!rs.IsDBNull(rs.GetOrdinal("amount")))
                    {
                        amount = (double)(decimal)rs["amount"];
                    }
                    int memberID = (int)rs["member_id"];
                    if (amount != 0 && Members.ContainsKey(memberID))
                    {
                        DistMember member = (DistMember)Members[memberID];
                        if (lastUnitValue != 0.0) 
                        {
                            member.EndUnitsPlusAnnounced -= amount / lastUnitValue;
                            totalEndUnitsPlusAnnounced -= amount / lastUnitValue;
                        }
                    }
                }
            }
            #endregion

            #endregion number of units and ownership calculations

            #region filling out schedule d, gains

            // Selects sell transactions and security-ledger rows with csl_type 1, each joined to
            // its tax-lot date. Cost basis and shares are negated for display. The SQL gain adds
            // the stored cost basis and sale basis as they are. Rows are sorted by date, security
            // and tax lot.
            cmd = club.DB.Cmd(
                "select cse_symbol,        cse_name,        ctl_tax_date,        csl_date,        " +
                "-csl_cost_basis as csl_cost_basis,        csl_sale_basis,        " +
                "-csl_shares as csl_shares,        csl_cost_basis+csl_sale_basis as gain  " +
                "FROM (ICA_SECURITY AS S " +
                "INNER JOIN (ICA_TRANSACTION AS T " +
                "INNER JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND " +
                    "(T.ctx_date = SL.csl_date) AND " +
                    "(T.ctx_club = SL.csl_club)) ON " +
                "(S.cse_id = SL.csl_security) AND " +
                "(S.cse_club = SL.csl_club)) " +
                "INNER JOIN ICA_TAX_LOT_DATE AS TL ON " +
                    "(SL.csl_tax_lot = TL.ctl_id) AND " +
                    "(SL.csl_club = TL.ctl_club)   " +
                "where csl_club =       @club and             " +
                "      csl_date >=      @start_date and         " +
                "      csl_date <       @end_date   and         " +
                "      (ctx_type = " + TAccount.SELL_SECURITY + " or csl_type=1)  " +
                "order by csl_date, csl_security, csl_tax_lot");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);

            double totalStcg = 0.0;
            double totalLtcg = 0.0;

            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    string securityName = (string)rs["cse_name"];
                    // Names longer than 18 characters are cut to their first 18.
                    if (securityName.Length > 18)
                    {
                        securityName = securityName.Substring(0, 18);
                    }
                    DateTime taxDate = (DateTime)rs["ctl_tax_date"];
                    DateTime saleDate = (DateTime)rs["csl_date"];
                    double costBasis =
                        rs.IsDBNull(rs.GetOrdinal("csl_cost_basis"))
                        ? 0.0
                        : (double)(decimal)rs["csl_cost_basis"];
                    // The sale basis is unboxed without a NULL check. So a NULL gain in practice
                    // comes from a NULL cost basis: costBasis is then 0 and the gain equals
                    // saleBasis.
                    double saleBasis = (double)(decimal)rs["csl_sale_basis"];
                    double shares = (double)(decimal)rs["csl_shares"];
                    // Both paths agree on normal data: stored cost -800 and sale 1000 give
                    // costBasis 800 and a gain of 200 either way.
                    double gain = rs.IsDBNull(rs.GetOrdinal("gain")) ? saleBasis - costBasis : (double)(decimal)rs["gain"];
                    // Main.Get_Gain_Type classifies the row from sale date, tax date and gain.
                    // Results other than DIST_US_STCG or DIST_US_LTCG add no record and change
                    // neither total.
                    int gainType = Main.Get_Gain_Type(saleDate, taxDate, gain);

                    // Zero-share rows are left out of both lists and totals.
                    if (shares != 0.0)
                    {
                        if (gainType == TAccount.DIST_US_STCG)
                        {
                            SchedD.addStcgRecord(
                                securityName,
                                taxDate.ToShortDateString(),
                                saleDate.ToShortDateString(),
                                Format.Financial(saleBasis),
                                Format.Financial(costBasis),
                                Format.Financial(gain));
                            totalStcg += gain;
                        }
                        else if (gainType == TAccount.DIST_US_LTCG)
                        {
                            SchedD.addLtcgRecord(
                                securityName,
                                taxDate.ToShortDateString(),
                                saleDate.ToShortDateString(),
                                Format.Financial(saleBasis),
                                Format.Financial(costBasis),
                                Format.Financial(gain));
                            totalLtcg += gain;
                        }
                    }
                }

                // With californiaTaxes, ltcg_all holds just the sold-lot gains, gains_all adds
                // cashDist, and TOTAL rows are appended. Otherwise cashDist is folded into
                // ltcg_all. Example: totalLtcg 300 and cashDist 50 give ltcg_all 300 and gains_all
                // 350, or ltcg_all 350 in the other branch.
                if (californiaTaxes)
                {
                    SchedD.ltcg_all = Format.Financial(totalLtcg);
                    SchedD.gains_all = Format.Financial(totalLtcg + cashDist);
                    if (SchedD.ltcgRecords.Count > 0)
                    {
                        SchedD.addLtcgRecord("", "", "", "", "", "");
                        SchedD.addLtcgRecord("TOTAL", "", "", "", "", Format.Financial(totalLtcg));
                    }
                    if (SchedD.stcgRecords.Count > 0)
                    {
                        SchedD.addStcgRecord("", "", "", "", "", "");
                        SchedD.addStcgRecord("TOTAL", "", "", "", "", Format.Financial(totalStcg));
                    }
                }
                else
                {
                    SchedD.ltcg_all = Format.Financial(totalLtcg + cashDist);
                }
                // These two fields are set the same way in both branches.
                SchedD.stcg_all = Format.Financial(totalStcg);
                SchedD.gain_dis = Format.Financial(cashDist);
            }

            #endregion

            #region withdrawal status

            // Reads every WITHDRAWAL_VALUE transaction of the club, with no date filter. The
            // liability ledger is left-joined, so a NULL cll_date means no matching liability row.
            cmd = club.DB.Cmd(
                "SELECT cll_date,                                         " +
                "       ctx_date,                                         " +
                "       cwd_payment_transaction,                          " +
                "	    cwd_member                                  " +
                "FROM " +
                "(ICA_TRANSACTION AS T " +
                "LEFT JOIN " +
                "ICA_LIABILITY_LEDGER AS LL ON " +
                "(T.ctx_id = LL.cll_transaction) AND " +
                "(T.ctx_date = LL.cll_date) AND " +
                "(T.ctx_club = LL.cll_club)) " +
                "INNER JOIN ICA_WITHDRAWAL AS W ON " +
                "(T.ctx_id = W.cwd_transaction) AND " +
                "(T.ctx_date = W.cwd_date) AND " +
                "(T.ctx_club = W.cwd_club) " +
                " WHERE (T.ctx_club =      @club) AND " +
                "       (T.ctx_type = " + TAccount.WITHDRAWAL_VALUE + ")");
            club.DB.Param(cmd, "@club", club.ID);

            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    DateTime withdrawalSubmitted = (DateTime)rs["ctx_date"];
                    int memberID = (int)rs["cwd_member"];
                    // The paid date defaults to the submitted date, and the processed flag alone
                    // marks the unpaid case.
                    DateTime withdrawalPaid = withdrawalSubmitted;
                    bool processed = false;
                    if (!rs.IsDBNull(rs.GetOrdinal("cll_date")))
                    {
                        withdrawalPaid = (DateTime)rs["cll_date"];
                        processed = true;
                    }

                    // not paid in the year it was submitted, or not paid yet
                    if ((withdrawalSubmitted.Year == StartDate.Year &&
                         withdrawalPaid.Year != withdrawalSubmitted.Year) ||
                        !processed)
                    {
                        // Withdrawn is only ever cleared here. A withdrawal submitted in
                        // StartDate's year and paid in a later year, or not paid at all, sets it
                        // to false. Members not matched keep the value set elsewhere.
                        if (Members.ContainsKey(memberID))
                        {
                            ((DistMember)Members[memberID]).Withdrawn = false;
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Scans Allocations and sums the amounts whose type equals DistType. Each record is one
        /// member's total of one type, so the result is the club total of that type for the period.
        /// It returns 0 when nothing matches or before Load has run.
        /// </summary>
        private double GetDistributionTotal(int DistType)
        {
            double amount = 0.0;
            foreach (CDistRecord dist in Allocations)
            {
                if (dist.type == DistType)
                {
                    amount += dist.amount;
                }
            }
            return amount;
        }
    }
}
