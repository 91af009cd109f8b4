/*
 * Loads one reporting period's tax data for a club from the database into the report's member
 * table, its running totals, and the form and schedule objects passed in. A single method runs a
 * fixed sequence of queries, each bound to the club ID and mostly to StartDate and EndDate, and
 * reads each result with an IDataReader. Early steps fill Members with distribution, liability and
 * withdrawal entries, and later steps such as unit counts and withdrawal listings look members up
 * by ID, so the order of steps matters. Listing steps append detail rows to sections of the C1065
 * object, then blank and total rows. Sales, merger lots and capital-gain income become short- or
 * long-term records on the CSchedD object, and the californiaTaxes flag changes only how merger
 * lots are recorded and how the CSchedD summary fields are filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2012 : Report
    {
        /// <summary>
        /// Needs club, StartDate, EndDate, Members and Allocations to be set up, since every step
        /// reads them. Totals such as totalDistributed, cashDist, TotalAssets and the unit totals
        /// are only added to with += and never reset here, so each ends as its earlier value plus
        /// what this load adds.
        /// </summary>
        private void Load(
            C1065 i1065, CSchedD SchedD, bool californiaTaxes
            )
        {
            // Sums distributions per member and type for dates after StartDate up to and including
            // EndDate. The start date itself is excluded, unlike most later period queries, which
            // include the start date and exclude the end date.
            IDbCommand cmd = club.DB.Cmd(
                "select cdm_member," +
                "       cdm_type," +
                "       sum(cdm_amount) as amount " +
                "from " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER " +
                "where cdm_club =       @club and " +
                "      cdm_date >       @start_date and " +
                "      cdm_date <=      @end_date " +
                "group by cdm_member, cdm_type");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", this.StartDate);
            club.DB.Param(cmd, "@end_date", this.EndDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    // A NULL sum reads as 0, and zero totals are skipped. A member whose
                    // distributions net to zero therefore gets no allocation and is not added to
                    // Members at this step.
                    double amount = rs.IsDBNull(rs.GetOrdinal("amount")) ? 0 : (double)((decimal)rs["amount"]);
                    if (amount != 0)
                    {
                        byte type = (byte)rs["cdm_type"];
                        int member = (int)rs["cdm_member"];
                        // Every nonzero member/type total becomes an allocation record, including
                        // the four types that are left out of the club-wide total below.
                        Allocations.Add(new CDistRecord(member, type, amount));
                        // The placeholder, labelled with '#' and the ID, stands in until the
                        // member list is loaded. It is replaced further down, and only
                        // TotalDistributed is carried over.
                        if (!Members.ContainsKey(member))
                            Members[member] = new DistMember("Member", "#" + member);
                        DistMember mbr = (DistMember)Members[member];
                        mbr.TotalDistributed += amount;
                        // The member's own TotalDistributed includes every type, but the club-wide
                        // totalDistributed skips these four. For example, 100 of a listed type
                        // plus 400 of other types give the member 500 and the club total 400.
                        if (!(
                                type == TAccount.DIST_QDIVIDEND ||
                                type == TAccount.DIST_BASIS_ADJ ||
                                type == TAccount.DIST_US_STCG_POST_55 ||
                                type == TAccount.DIST_US_LTCG_POST_55)) {
                            this.totalDistributed += amount;
                        }
                    }
                }
            }

            // Members whose only activity in the period is a liability ledger entry still need an
            // entry, so they get placeholders too. Members already present are left unchanged.
            cmd = this.club.DB.Cmd(
                " Select distinct cll_member " +
                " FROM " + this.club.DB.Prefix + "ICA_LIABILITY_LEDGER " +
                " WHERE cll_club=@club AND " +
                "        cll_date>@start_date AND " +
                "        cll_date<=@end_date ");
            this.club.DB.Param(cmd, "@club", this.club.ID);
            this.club.DB.Param(cmd, "@start_date", this.StartDate);
            this.club.DB.Param(cmd, "@end_date", this.EndDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    int member = (int)rs["cll_member"];
                    if (!Members.ContainsKey(member)) Members[member] = new DistMember("Member", "#" + member);
                }
            }

            // Adds every DIST_US_STCG, DIST_US_LTCG and DIST_US_5YCG income amount in the period
            // into cashDist. Merger gains matched later in the method are subtracted from cashDist
            // again, on the non-California path only.
            cmd = this.club.DB.Cmd(
                "select cin_amount as amount " +
                "from " + this.club.DB.Prefix + "ICA_INCOME " +
                "where cin_club =       @club and " +
                "      cin_date >=      @start_date and " +
                "      cin_date <       @end_date " +
                "      and cin_type in ("
                + TAccount.DIST_US_STCG + "," + TAccount.DIST_US_LTCG + "," + TAccount.DIST_US_5YCG + ")");
            club.DB.Param(cmd, "@club", this.club.ID);
            club.DB.Param(cmd, "@start_date", this.StartDate);
            club.DB.Param(cmd, "@end_date", this.EndDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    double amount = rs.IsDBNull(rs.GetOrdinal("amount")) ? 0 : (double)((decimal)rs["amount"]);
                    this.cashDist += amount;
                }
            }
            // TotalAssets is built from two sums that run up to EndDate with no start date: unit
            // ledger cost basis plus cash ledger amounts.
            cmd = club.DB.Cmd(
                "select sum(cul_cost_basis) as amount " +
                "from " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
                "where cul_club =       @club and " +
                "       cul_date <=      @end_date ");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@end_date", EndDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                if (rs.Read())
                {
                    this.TotalAssets += rs.IsDBNull(rs.GetOrdinal("amount")) ? 0 : (double)((decimal)rs["amount"]);
                }
            }
            // Only cash accounts with cca_is_petty_cash = 0 count, and the subquery reuses the
            // same @club parameter. An empty result gives a NULL sum, which adds 0.
            cmd = club.DB.Cmd(
                "select sum(ccl_amount) as amount " +
                "from " + club.DB.Prefix + "ICA_CASH_LEDGER " +
                "where ccl_club =       @club and " +
                "       ccl_date <=      @end_date and ccl_cash_account in" +
                    "(select cca_id from " + club.DB.Prefix + "ICA_CASH_ACCOUNT where cca_club=@club and cca_is_petty_cash=0)");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@end_date", EndDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                if (rs.Read())
                {
                    this.TotalAssets += rs.IsDBNull(rs.GetOrdinal("amount")) ? 0 : (double)((decimal)rs["amount"]);
                }
            }

            // Swaps each placeholder for a DistMember built from the loaded Member and copies
            // TotalDistributed over, which is the only field changed on placeholders so far.
            // Listed members with no entry yet are not added, and placeholders with no matching
            // Member keep their '#' label.
            ArrayList allMembers = club.loadAllMembers(EndDate);
            foreach (Member mbr in allMembers)
            {
                if (Members.ContainsKey(mbr.ID))
                {
                    double dist = ((DistMember)Members[mbr.ID]).TotalDistributed;
                    Members[mbr.ID] = new DistMember(mbr);
                    DistMember member = (DistMember)Members[mbr.ID];
                    member.TotalDistributed = dist;
                }
            }

            // Lists withdrawals grouped by member, cash amount and date. The cash ledger is
            // inner-joined, so a withdrawal needs a cash ledger row to appear. The security ledger
            // is left-joined, so a cash-only withdrawal yields a NULL StockWithdrawn. Amounts are
            // negated, so a ledger value of -500 is reported as 500. Two withdrawals by one member
            // with the same date and cash amount fall into one group.
            cmd = club.DB.Cmd(
                "select cul_member as Member," +
                "        -ccl_amount as CashWithdrawn," +
                "        ccl_date   as DateStamp," +
                "        sum(-csl_cost_basis) as StockWithdrawn " +
                "FROM ((ICA_TRANSACTION AS T " +
                "INNER JOIN ICA_UNIT_LEDGER AS UL ON " +
                "(T.ctx_id = UL.cul_transaction) AND " +
                "(T.ctx_date = UL.cul_date) AND " +
                "(T.ctx_club = UL.cul_club)) LEFT JOIN " +
                "ICA_SECURITY_LEDGER AS SL ON " +
                "(T.ctx_id = SL.csl_transaction) AND " +
                "(T.ctx_date = SL.csl_date) AND " +
                "(T.ctx_club = SL.csl_club)) INNER JOIN " +
                "ICA_CASH_LEDGER AS CL ON " +
                "(T.ctx_id = CL.ccl_transaction) AND " +
                "(T.ctx_date = CL.ccl_date) AND " +
                "(T.ctx_club = CL.ccl_club) " +
                "  where cul_club =       @club and " +
                "       cul_date >=      @start_date and " +
                "       cul_date <       @end_date " +
                "       and ctx_type in ("
                + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_PAYMENT + ")" +
                " group by cul_member, ccl_amount, ccl_date");

            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    // CashWithdrawn is read directly. StockWithdrawn maps NULL to 0 because its
                    // table is left-joined.
                    double withdrawCash = (double)((decimal)rs["CashWithdrawn"]);
                    double withdrawSecurities = rs.IsDBNull(rs.GetOrdinal("StockWithdrawn")) ? 0 : (double)((decimal)rs["StockWithdrawn"]);
                    int member = (int)rs["Member"];
                    DateTime ts = (DateTime)rs["DateStamp"];
                    // A withdrawing member not yet in Members is added from allMembers, or as a
                    // placeholder when not found there.
                    if (!Members.ContainsKey(member))
                    {
                        // The loop keeps scanning after a match, and each Member with this ID
                        // overwrites the entry, so the last match wins.
                        foreach (Member mbr in allMembers)
                            if (mbr.ID == member)
                                Members[mbr.ID] = new DistMember(mbr);
                    }
                    if (!Members.ContainsKey(member)) Members[member] = new DistMember("Member", "#" + member);
                    DistMember m = (DistMember)Members[member];
                    // Cash and stock amounts add to the member's totals and to the report totals.
                    // Only nonzero cash withdrawals get a dated line in i22, and a stock-only
                    // withdrawal adds 0 to TotalCashWithdrawn.
                    m.CashWithdrawn += withdrawCash;
                    m.StockWithdrawn += withdrawSecurities;
                    if (withdrawCash != 0)
                        i1065.i22.addRecord(ts.ToShortDateString(), m.FirstName + " " + m.LastName, Format.Financial(withdrawCash));
                    TotalCashWithdrawn += withdrawCash;
                    TotalStockWithdrawn += withdrawSecurities;
                }
            }
            // The blank and Total rows are added only when at least one withdrawal line was
            // written, so an empty i22 stays empty.
            if (i1065.i22.records.Count > 0)
            {
                i1065.i22.addRecord("", "", "");
                i1065.i22.addRecord("", "Total", Format.Financial(TotalCashWithdrawn));
            }

            // Lists per-lot security withdrawals ordered by date, then member. All joins are
            // inner, so a row needs a security, a security ledger row and a unit ledger row for
            // the same transaction.
            cmd = club.DB.Cmd(
                "select csl_date,       -csl_cost_basis as StockWithdrawn,        -csl_shares as SharesWithdrawn,        csl_sale_basis as SaleBasis,        cse_name as SecurityName,        cul_member as Member  FROM ICA_SECURITY AS A INNER JOIN ((ICA_TRANSACTION AS T INNER JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) INNER JOIN ICA_UNIT_LEDGER AS UL ON (T.ctx_id = UL.cul_transaction) AND (T.ctx_date = UL.cul_date) AND (T.ctx_club = UL.cul_club)) ON (A.cse_id = SL.csl_security) AND (A.cse_club = SL.csl_club)   where csl_club =       @club and             csl_date >=      @start_date and         csl_date <       @end_date   and         ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_PAYMENT + ")  order by csl_date, cul_member");
            club.DB.Param(cmd, "@club", this.club.ID);
            club.DB.Param(cmd, "@start_date", this.StartDate);
            club.DB.Param(cmd, "@end_date", this.EndDate);
            // Running subtotals for the current member group and grand totals. The '...Cash' sums
            // collect StockWithdrawn cost basis, and the '...Stock' sums collect SaleBasis,
            // matching the columns they are written into. A withdrawSmryMember of 0 means no group
            // has started, so a member ID of 0 never closes a group.
            double withdrawSmryCash = 0;
            double withdrawSmryStock = 0;
            int withdrawSmryMember = 0;
            double withdrawGrandTotCash = 0;
            double withdrawGrandTotStock = 0;
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    double StockWithdrawn = rs.IsDBNull(rs.GetOrdinal("StockWithdrawn")) ? 0 : (double)((decimal)rs["StockWithdrawn"]);
                    double SharesWithdrawn = rs.IsDBNull(rs.GetOrdinal("SharesWithdrawn")) ? 0 : (double)((decimal)rs["SharesWithdrawn"]);
                    double SaleBasis = rs.IsDBNull(rs.GetOrdinal("SaleBasis")) ? 0 : (double)((decimal)rs["SaleBasis"]);
                    string SecurityName = (string)rs["SecurityName"];
                    // Names longer than 15 characters are cut to 15.
                    if (SecurityName.Length > 15) SecurityName = SecurityName.Substring(0, 15);
                    int Member = (int)rs["Member"];
                    DateTime DateStamp = (DateTime)rs["csl_date"];

                    // Rows with zero shares are skipped entirely: they are neither listed nor
                    // totalled.
                    if (SharesWithdrawn != 0)
                    {
                        // A group closes when this row's member differs from the previous listed
                        // row's member. Because rows are ordered by date first, one member can get
                        // several groups: member 5 on day 1, member 7 on day 2 and member 5 on day
                        // 3 give three Total blocks.
                        if (withdrawSmryMember != 0 && withdrawSmryMember != Member)
                        {
                            i1065.i23.addRecord("", "Total", Format.Financial(withdrawSmryCash), "", "", Format.Financial(withdrawSmryStock));
                            i1065.i23.addRecord("", "", "", "", "", "");
                            withdrawSmryCash = withdrawSmryStock = 0;
                        }
                        withdrawSmryMember = Member;
                        // The '#' placeholder is used for display only and is not stored in
                        // Members.
                        DistMember m = new DistMember("Member", "#" + Member);
                        if (Members.ContainsKey(Member))
                            m = (DistMember)Members[Member];
                        i1065.i23.addRecord(
                            DateStamp.ToShortDateString(),
                            m.FirstName + " " + m.LastName,
                            Format.Financial(StockWithdrawn),
                            Format.Financial(SharesWithdrawn),
                            SecurityName,
                            Format.Financial(SaleBasis));
                        withdrawSmryCash += StockWithdrawn;
                        withdrawSmryStock += SaleBasis;

                        withdrawGrandTotCash += StockWithdrawn;
                        withdrawGrandTotStock += SaleBasis;
                    }
                }
            }

            // The last group's subtotal is written here because the loop closes a group only when
            // a different member starts. The grand total follows only if any row was listed.
            if (i1065.i23.records.Count > 0)
            {
                i1065.i23.addRecord("", "Total", Format.Financial(withdrawSmryCash), "", "", Format.Financial(withdrawSmryStock));
                i1065.i23.addRecord("", "", "", "", "", "");
                i1065.i23.addRecord("", "Grand Total", Format.Financial(withdrawGrandTotCash), "", "", Format.Financial(withdrawGrandTotStock));
            }

            // For each foreign-tax income row, this also fetches the sum of dividend income on the
            // same date for the same security. With no matching dividend the sum is NULL and stays
            // NULL after adding 0.0, so only the tax amount counts.
            cmd = club.DB.Cmd(
                "select I.cin_amount," +
                "       (select sum(cin_amount) " +
                "        from " + club.DB.Prefix + "ica_income I2 " +
                "        where I2.cin_club=@club and " +
                "              I2.cin_date=I.cin_date and " +
                "              I2.cin_security=I.cin_security and " +
                "              I2.cin_type=" + TAccount.DIST_DIVIDEND + ")+0.0 as AdditionalForTax " +
                "from " + club.DB.Prefix + "ICA_INCOME I " +
                "where I.cin_club =       @club and " +
                "      I.cin_date >=      @start_date and " +
                "      I.cin_date <       @end_date " +
                "      and I.cin_type = " + TAccount.DIST_FOREIGN_TAX);
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    TotalForTax += (double)((decimal)rs["cin_amount"]);
                    // The subquery value is read through its text form and TryParse, so any
                    // numeric type the provider returns is accepted, and text that fails to parse
                    // leaves d at 0. Each foreign-tax row adds the full matching dividend sum, so
                    // two such rows for one date and security add that sum twice.
                    if (!rs.IsDBNull(rs.GetOrdinal("AdditionalForTax")))
                    {
                        double d = 0;
                        double.TryParse(rs["AdditionalForTax"].ToString(), out d);
                        TotalForTax += d;
                    }
                }
            }
            // Sums the expense amounts of CHARITY transactions in the period into
            // TotalCashContributions. No detail rows are written for them.
            cmd = club.DB.Cmd(
                " SELECT EX.cex_amount " +
                " FROM  " + club.DB.Prefix + "ICA_TRANSACTION T INNER JOIN " +
                "       " + club.DB.Prefix + "ICA_EXPENSE EX ON T.ctx_club = EX.cex_club AND T.ctx_id = EX.cex_transaction " +
                " WHERE (T.ctx_date < @end_date) AND " +
                "       (T.ctx_club = @club) AND " +
                "       (T.ctx_type IN ("+TAccount.CHARITY+")) AND " +
                "       (T.ctx_date >= @start_date) ");
            club.DB.Param(cmd, "@end_date", EndDate);
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    TotalCashContributions += (double)((decimal)rs["cex_amount"]);
                }
            }

            // Deductible expenses are combined with service charges on buys marked as expense.
            // UNION ALL keeps exact duplicate rows, so two identical amounts with the same date
            // and remarks each count. "order by 2" sorts by date. Columns are read by the first
            // branch's names.
            cmd = club.DB.Cmd(
                "select cex_amount," +
                "        cex_date," +
                "        ctx_user_remarks" +
                "   from " + club.DB.Prefix + "ICA_EXPENSE E" +
                "  inner join " + club.DB.Prefix + "ICA_TRANSACTION T" +
                "          on E.cex_club=T.ctx_club" +
                "         and E.cex_transaction=T.ctx_id" +
                "         and E.cex_date=T.ctx_date" +
                "   where cex_club =       @club and " +
                "         cex_date >=      @start_date and " +
                "         cex_date <       @end_date" +
                "   and cex_is_deductable <> 0" +
                "   and ctx_type = " + TAccount.EXPENSE +
                " union all" +
                " select ctr_service_charge," +
                "        ctr_date," +
                "        ctx_user_remarks" +
                "   from " + club.DB.Prefix + "ICA_TRADE TR" +
                "  inner join " + club.DB.Prefix + "ICA_TRANSACTION T" +
                "          on TR.ctr_club=T.ctx_club" +
                "         and TR.ctr_transaction=T.ctx_id" +
                "         and TR.ctr_date=T.ctx_date" +
                "   where ctr_club =       @club and " +
                "         ctr_date >=      @start_date and " +
                "         ctr_date <       @end_date and " +
                "         ctx_type in (" + TAccount.DRIP_BUY + "," + TAccount.BUY_SECURITY + ") and " +
                "         ctr_service_charge_is_expense<>0 and " +
                "         ctr_service_charge<>0 " +
                " order by 2");
            // Each row is listed in i10 with its remarks cut to 45 characters, and subtot collects
            // the amounts for the closing Total row.
            club.DB.Param(cmd, "@club", this.club.ID);
            club.DB.Param(cmd, "@start_date", this.StartDate);
            club.DB.Param(cmd, "@end_date", this.EndDate);
            double subtot = 0;
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    double Amount = (double)((decimal)rs["cex_amount"]);
                    DateTime Date = (DateTime)rs["cex_date"];
                    String Description = (string)rs["ctx_user_remarks"];
                    if (Description.Length > 45) Description = Description.Substring(0, 45);
                    i1065.i10.addRecord(Date.ToShortDateString(), Description, Format.Financial(Amount));
                    subtot += Amount;
                }
            }
            if (i1065.i10.records.Count > 0)
            {
                i1065.i10.addRecord("", "", "");
                i1065.i10.addRecord("", "Total", Format.Financial(subtot));
            }

            // Lists the period's DIST_INCOME income rows in i4f the same way as the expense
            // listing, after resetting subtot.
            cmd = club.DB.Cmd(
                "select cin_amount," +
                "        cin_date," +
                "        ctx_user_remarks" +
                "   from " + club.DB.Prefix + "ICA_INCOME I" +
                "  inner join " + club.DB.Prefix + "ICA_TRANSACTION T" +
                "          on I.cin_club=T.ctx_club" +
                "         and I.cin_transaction=T.ctx_id" +
                "         and I.cin_date=T.ctx_date" +
                "   where cin_club =       @club and " +
                "         cin_date >=      @start_date and " +
                "         cin_date <       @end_date and" +
                "         cin_type = " + TAccount.DIST_INCOME);
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);
            subtot = 0;
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    double Amount = (double)((decimal)rs["cin_amount"]);
                    DateTime Date = (DateTime)rs["cin_date"];
                    String Description = (string)rs["ctx_user_remarks"];
                    if (Description.Length > 45) Description = Description.Substring(0, 45);
                    i1065.i4f.addRecord(Date.ToShortDateString(), Description, Format.Financial(Amount));
                    subtot += Amount;
                }
            }
            if (i1065.i4f.records.Count > 0)
            {
                i1065.i4f.addRecord("", "", "");
                i1065.i4f.addRecord("", "Total", Format.Financial(subtot));
            }

            // Unit values are taken for the day before StartDate and the day before EndDate. They
            // convert liability amounts into units below, and a zero value skips that conversion.
            double startUnitValue = AccountingBusinessLogic.GetUnitValue(club, StartDate.AddDays(-1), true);
            double endUnitValue = AccountingBusinessLogic.GetUnitValue(club, EndDate.AddDays(-1), true);

            //units
            cmd = club.DB.Cmd(
                "select cul_member," +
                "                             sum(cul_units) as units " +
                "from " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
                "  where cul_club =       @club and " +
                "                   cul_date <      @start_date " +
                "         group by cul_member                    ");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    // Start units are the ledger sum strictly before StartDate. Only members
                    // already in Members receive them, and only their units enter totalStartUnits,
                    // so unit holders with no distribution, liability or withdrawal entry in the
                    // period are not counted.
                    double cul_units = rs.IsDBNull(rs.GetOrdinal("units")) ? 0 : (double)((decimal)rs["units"]);
                    int cul_member = (int)rs["cul_member"];
                    if (Members.ContainsKey(cul_member))
                    {
                        DistMember member = (DistMember)Members[cul_member];
                        member.StartUnits = member.StartUnitsPlusAnnounced = cul_units;
                        totalStartUnits += cul_units;
                    }
                }
            }
            // The club-wide 'plus announced' figure starts equal to the unit total, just as each
            // member's figure started equal to StartUnits. The liability step below then reduces
            // it.
            this.totalStartUnitsPlusAnnounced = this.totalStartUnits;
            // Each member's liability sum before StartDate is converted into units at
            // startUnitValue and subtracted. A sum of 1000 at a unit value of 12.5 removes 80
            // units from both the member's figure and the club's figure. Zero sums, unknown
            // members and a zero unit value change nothing.
            cmd = club.DB.Cmd(
                "select cll_member as member_id," +
                "                      sum(cll_amount) as amount " +
                "             from   " + club.DB.Prefix + "ica_liability_ledger where  cll_date<@start_date and " +
                "                      cll_club=@club " +
                "                        group by cll_member " +
                "                          ");
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    double width = 0;
                    if (!rs.IsDBNull(rs.GetOrdinal("amount")))
                        width = (double)((decimal)rs["amount"]);
                    int member_id = (int)rs["member_id"];
                    if (width != 0 && Members.ContainsKey(member_id))
                    {
                        DistMember member = (DistMember)Members[member_id];
                        if (startUnitValue != 0)
                        {
                            member.StartUnitsPlusAnnounced -= width / startUnitValue;
                            totalStartUnitsPlusAnnounced -= width / startUnitValue;
                        }
                    }
                }
            }

            // End units include ledger entries dated on EndDate itself, while the liability step
            // that follows takes only entries dated before EndDate.
            cmd = club.DB.Cmd(
                "select cul_member," +
                "                              sum(cul_units) as units " +
                "from " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
                " where cul_club =       @club and " +
                "                    cul_date <=      @end_date " +
                "              group by cul_member                    "
                );
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@end_date", EndDate);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    double cul_units = rs.IsDBNull(rs.GetOrdinal("units")) ? 0 : (double)((decimal)rs["units"]);
                    int cul_member = (int)rs["cul_member"];
                    if (Members.ContainsKey(cul_member))
                    {
                        DistMember member = (DistMember)Members[cul_member];
                        member.EndUnits = member.EndUnitsPlusAnnounced = cul_units;
                        totalEndUnits += cul_units;
                    }
                }
            }
            this.totalEndUnitsPlusAnnounced = this.totalEndUnits;

            // Uses the same conversion as the start figures but with endUnitValue: a liability sum
            // of 600 at a unit value of 15 removes 40 units.
            cmd = club.DB.Cmd(
                "select cll_member as member_id," +
                "                      sum(cll_amount) as amount " +
                "             from   " + club.DB.Prefix + "ica_liability_ledger where  cll_date<@end_date and " +
                "                        cll_club=@club " +
                "                        group by cll_member " +
                "                          ");
            club.DB.Param(cmd, "@end_date", EndDate);
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    double width = 0;
                    if (!rs.IsDBNull(rs.GetOrdinal("amount")))
                        width = (double)((decimal)rs["amount"]);
                    int member_id = (int)rs["member_id"];
                    if (width != 0 && Members.ContainsKey(member_id))
                    {
                        DistMember member = (DistMember)Members[member_id];
                        if (endUnitValue != 0)
                        {
                            member.EndUnitsPlusAnnounced -= width / endUnitValue;
                            this.totalEndUnitsPlusAnnounced -= width / endUnitValue;
                        }
                    }
                }
            }

            // Lists security ledger lots that left the club in the period, through SELL_SECURITY
            // transactions or ledger rows with csl_type 1, joined to their tax lot date. Cost
            // basis and shares are negated, and gain is the raw cost basis plus sale basis: a raw
            // cost of -800 with a sale basis of 1000 gives a cost of 800 and a gain of 200.
            cmd = club.DB.Cmd(
                "select cse_symbol," +
                "        cse_name," +
                "        ctl_tax_date," +
                "        csl_date," +
                "        -csl_cost_basis as csl_cost_basis," +
                "        csl_sale_basis," +
                "        -csl_shares as csl_shares," +
                "        csl_cost_basis+csl_sale_basis as gain," +
                "        csl_transaction, csl_security, csl_tax_lot" +
                "  FROM (ICA_SECURITY AS S " +
                "        INNER JOIN (ICA_TRANSACTION AS T" +
                "                    INNER JOIN ICA_SECURITY_LEDGER AS SL " +
                "                    ON (T.ctx_id = SL.csl_transaction) AND" +
                "                       (T.ctx_date = SL.csl_date) AND " +
                "                       (T.ctx_club = SL.csl_club)" +
                "                    ) " +
                "                    ON (S.cse_id = SL.csl_security) AND" +
                "                       (S.cse_club = SL.csl_club)" +
                " ) " +
                " INNER JOIN ICA_TAX_LOT_DATE AS TL " +
                " ON (SL.csl_tax_lot = TL.ctl_id) AND" +
                "    (SL.csl_club = TL.ctl_club)" +
                "  where csl_club =       @club and " +
                "        csl_date >=      @start_date and " +
                "        csl_date <       @end_date" +
                "  and (ctx_type = " + TAccount.SELL_SECURITY + " or csl_type=1) " +
                " order by csl_date, csl_security, csl_tax_lot");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);
            double LongTermSubTotal = 0;
            double ShortTermSubTotal = 0;
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    string Symbol = (string)rs["cse_symbol"];
                    String Name = (string)rs["cse_name"];
                    if (Name.Length > 18) Name = Name.Substring(0, 18);
                    DateTime TaxDate = (DateTime)rs["ctl_tax_date"];
                    DateTime Date = (DateTime)rs["csl_date"];
                    double CostBasis = rs.IsDBNull(rs.GetOrdinal("csl_cost_basis")) ? 0 : (double)((decimal)rs["csl_cost_basis"]);
                    double SaleBasis = (double)((decimal)rs["csl_sale_basis"]);
                    double Shares = (double)((decimal)rs["csl_shares"]);
                    // If either raw operand is NULL, the gain column is NULL. The gain is then
                    // recomputed from the values already read, with a NULL cost counted as 0.
                    double Gain = rs.IsDBNull(rs.GetOrdinal("gain")) ? SaleBasis - CostBasis : (double)((decimal)rs["gain"]);

                    // Main.Get_Gain_Type classifies the lot from its sale date, tax lot date and
                    // gain. Only DIST_US_STCG and DIST_US_LTCG results are recorded, and rows with
                    // zero shares are skipped.
                    int typeOfGain = Main.Get_Gain_Type(Date, TaxDate, Gain);

                    if (Shares != 0)
                    {
                        String transactionDesc = "Sold";
                        if (typeOfGain == TAccount.DIST_US_STCG)
                        {
                            // The record key joins the transaction, security and tax lot IDs with
                            // underscores, so each lot of a sale gets its own key. The gain also
                            // goes into the matching subtotal.
                            SchedD.addStcgRecord(
                                rs["csl_transaction"] + "_" + rs["csl_security"] + "_" + rs["csl_tax_lot"],
                                Shares, "a", "", Name, TaxDate.ToShortDateString(), Date.ToShortDateString(),
                                Format.Financial(SaleBasis), Format.Financial(CostBasis), Format.Financial(Gain));
                            ShortTermSubTotal += Gain;
                        }
                        else if (typeOfGain == TAccount.DIST_US_LTCG)
                        {
                            SchedD.addLtcgRecord(
                                rs["csl_transaction"] + "_" + rs["csl_security"] + "_" + rs["csl_tax_lot"],
                                Shares, "a", "", Name, TaxDate.ToShortDateString(), Date.ToShortDateString(),
                                Format.Financial(SaleBasis), Format.Financial(CostBasis), Format.Financial(Gain));
                            LongTermSubTotal += Gain;
                        }
                    }
                }
            }
            // Reads ledger rows for securities that appear as a spinoff source: merger rows with
            // csl_type 0 and security-income rows with csl_type 2. The same command is executed
            // twice below, first to collect merger lots and then to add the income rows' cost
            // basis to them.
            cmd = club.DB.Cmd(
                "select ctx_id," +
                "        ctx_type," +
                "        csl_type," +
                "        cse_symbol," +
                "        cse_name," +
                "        ctl_tax_date," +
                "        csl_date," +
                "        -csl_cost_basis as csl_cost_basis," +
                "        csl_sale_basis," +
                "        -csl_shares as csl_shares," +
                "        csl_cost_basis+csl_sale_basis as gain," +
                "        csl_transaction, csl_security, csl_tax_lot" +
                "  FROM ICA_SPINOFF" +
                "    INNER JOIN (ICA_TRANSACTION AS T" +
                "        INNER JOIN (ICA_SECURITY AS S" +
                "            INNER JOIN (ICA_SECURITY_LEDGER AS SL" +
                "               INNER JOIN ICA_TAX_LOT_DATE AS TL" +
                "                ON (SL.csl_club = TL.ctl_club) AND" +
                "                   (SL.csl_tax_lot = TL.ctl_id))" +
                "                    ON (S.cse_id = SL.csl_security) AND" +
                "                       (S.cse_club = SL.csl_club))" +
                "                    ON (T.ctx_id = SL.csl_transaction) AND" +
                "                       (T.ctx_date = SL.csl_date) AND " +
                "                       (T.ctx_club = SL.csl_club)" +
                "                    ) " +
                "             ON (ICA_SPINOFF.cso_source_security = SL.csl_security) AND" +
                "                (ICA_SPINOFF.cso_club = SL.csl_club)" +
                "  where csl_club =       @club and " +
                "        csl_date >=      @start_date and " +
                "        csl_date <       @end_date" +
                "  and ( (ctx_type=" + TAccount.MERGER + " and csl_type=0) or (ctx_type=" + TAccount.SECURITY_INCOME + " and csl_type=2) ) " +
                " order by csl_date, csl_security, csl_tax_lot");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);
            // Collects one Merger8949 per merger lot with positive shares. Its gain starts at 0,
            // and the matched gain is filled into additional_gain later.
            List<Merger8949> mergers = new List<Merger8949>();
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    byte ctx_type = (byte)rs["ctx_type"];
                    if (ctx_type == TAccount.MERGER)
                    {
                        string Symbol = (string)rs["cse_symbol"];
                        String Name = (string)rs["cse_name"];
                        if (Name.Length > 18) Name = Name.Substring(0, 18);
                        DateTime TaxDate = (DateTime)rs["ctl_tax_date"];
                        DateTime Date = (DateTime)rs["csl_date"];
                        double CostBasis = rs.IsDBNull(rs.GetOrdinal("csl_cost_basis")) ? 0 : (double)((decimal)rs["csl_cost_basis"]);
                        double SaleBasis = (double)((decimal)rs["csl_sale_basis"]);
                        double Shares = (double)((decimal)rs["csl_shares"]);
                        int Security = (int)rs["csl_security"];
                        int TaxLot = (int)rs["csl_tax_lot"];
                        int Transaction = (int)rs["csl_transaction"];

                        if (Shares > 0)
                        {
                            Merger8949 o = new Merger8949();
                            o.symbol = Symbol;
                            o.name = Name;
                            o.tax_date = TaxDate;
                            o.date = Date;
                            o.cost_basis = CostBasis;
                            o.sale_basis = SaleBasis;
                            o.gain = 0;
                            o.shares = Shares;
                            o.transaction = Transaction;
                            o.security = Security;
                            o.tax_lot = TaxLot;
                            mergers.Add(o);
                        }
                    }
                }
            }
            // Second pass over the same query. Each security-income row adds its cost basis to
            // every merger lot with the same tax lot and security that is dated 0 to 2 days after
            // it. An income row 2 days before the merger matches; one 3 days before, or any day
            // after, does not.
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    byte ctx_type = (byte)rs["ctx_type"];
                    if (ctx_type == TAccount.SECURITY_INCOME)
                    {
                        string Symbol = (string)rs["cse_symbol"];
                        String Name = (string)rs["cse_name"];
                        if (Name.Length > 18) Name = Name.Substring(0, 18);
                        DateTime TaxDate = (DateTime)rs["ctl_tax_date"];
                        DateTime Date = (DateTime)rs["csl_date"];
                        double CostBasis = rs.IsDBNull(rs.GetOrdinal("csl_cost_basis")) ? 0 : (double)((decimal)rs["csl_cost_basis"]);
                        double SaleBasis = (double)((decimal)rs["csl_sale_basis"]);
                        double Shares = (double)((decimal)rs["csl_shares"]);
                        int Security = (int)rs["csl_security"];
                        int TaxLot = (int)rs["csl_tax_lot"];
                        int Transaction = (int)rs["csl_transaction"];

                        foreach (Merger8949 m in mergers)
                        {
                            TimeSpan span = m.date - Date;
                            if (m.tax_lot == TaxLot && m.security == Security && span.TotalDays <= 2 && span.TotalDays >= 0)
                            {
                                m.cost_basis += CostBasis;
                            }
                        }
                    }
                }
            }
            // Loads the period's DIST_US_STCG and DIST_US_LTCG income rows. Each becomes a
            // Gain8949 that can be matched to at most one merger lot.
            cmd = club.DB.Cmd(@"
                select *
                from ICA_INCOME
                where cin_club =  @club and
                      cin_date >= @start_date and 
                      cin_date <  @end_date and
                      cin_type in (" + TAccount.DIST_US_STCG + ", " + TAccount.DIST_US_LTCG + @")
            ");
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);
            List<Gain8949> gains = new List<Gain8949>();
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    double amount = rs.IsDBNull(rs.GetOrdinal("cin_amount")) ? 0 : (double)((decimal)rs["cin_amount"]);
                    int security = (int)rs["cin_security"];
                    DateTime date = (DateTime)rs["cin_date"];
                    int type = (byte)rs["cin_type"];
                    Gain8949 o = new Gain8949();
                    o.security = security;
                    o.date = date;
                    o.amount = amount;
                    o.type = type;
                    gains.Add(o);
                }
            }
            // Gains are ordered by date, and on the same date by largest amount first, so the
            // matching loop offers a day's largest gain first.
            gains.Sort(delegate(Gain8949 g1, Gain8949 g2)
            {
                int cmp1 = g1.date.CompareTo(g2.date);
                if (0 == cmp1) return g2.amount.CompareTo(g1.amount);
                return cmp1;
            });
            // Merger lots are matched newest first.
            mergers.Sort(delegate(Merger8949 m1, Merger8949 m2) { return m2.date.CompareTo(m1.date); });

            // Each merger lot whose additional_gain is still 0 takes the first unused gain for the
            // same security that is dated 0 to 2 days before it and whose type equals the lot's
            // gain_type. Marking the gain processed stops a second lot from taking it, and the
            // break stops one lot from taking two gains.
            foreach (Merger8949 m in mergers)
            {
                if (0 == m.additional_gain)
                {
                    foreach (Gain8949 g in gains)
                    {
                        if (!g.processed)
                        {
                            TimeSpan span = m.date - g.date;
                            if (g.security == m.security && span.TotalDays <= 2 && span.TotalDays >= 0 && g.type == m.gain_type)
                            {
                                m.additional_gain = g.amount;
                                g.processed = true;
                                break;
                            }
                        }
                    }
                }
            }
            // Keeps every lot of any merger transaction where at least one lot has is_gain_set,
            // and drops all lots of other transactions. The removal loop runs backwards so that
            // RemoveAt does not shift entries still to be checked.
            List<int> transactions = new List<int>();
            foreach (Merger8949 m in mergers)
            {
                if (m.is_gain_set && !transactions.Contains(m.transaction)) transactions.Add(m.transaction);
            }
            for (int i = mergers.Count - 1; i >= 0; i--)
            {
                Merger8949 m = mergers[i];
                if (!transactions.Contains(m.transaction)) mergers.RemoveAt(i);
            }

            mergers.Sort(delegate(Merger8949 m1, Merger8949 m2) { return m2.date.CompareTo(m1.date); });

            // Outside the California path, each kept lot is classified by its date, tax lot date
            // and matched gain, then recorded with a sale basis of cost plus gain. Its gain moves
            // from cashDist into the short- or long-term subtotal: a gain of 300 raises the
            // subtotal by 300 and lowers cashDist by 300. Lots classified as neither type are
            // skipped.
            if (!californiaTaxes)
            {
                foreach (Merger8949 m in mergers)
                {
                    int gain_type = Main.Get_Gain_Type(m.date, m.tax_date, m.additional_gain);
                    string r = m.transaction + "_" + m.security + "_" + m.tax_lot;

                    if (gain_type == TAccount.DIST_US_STCG)
                    {
                        SchedD.addStcgRecord(r, m.shares, "a", "", m.name, m.tax_date.ToShortDateString(), m.date.ToShortDateString(),
                         Format.Financial(m.cost_basis + m.additional_gain), Format.Financial(m.cost_basis), Format.Financial(m.additional_gain));
                        ShortTermSubTotal += m.additional_gain;
                        cashDist -= m.additional_gain;
                    }
                    else if (gain_type == TAccount.DIST_US_LTCG)
                    {
                        SchedD.addLtcgRecord(r, m.shares, "a", "", m.name, m.tax_date.ToShortDateString(), m.date.ToShortDateString(),
                         Format.Financial(m.cost_basis + m.additional_gain), Format.Financial(m.cost_basis), Format.Financial(m.additional_gain));
                        LongTermSubTotal += m.additional_gain;
                        cashDist -= m.additional_gain;
                    }
                }
            }
            // On the California path, gains_all gets long-term gains plus cashDist, and blank and
            // TOTAL rows close each record list that has entries. No merger lots are recorded on
            // this path, so cashDist keeps all the capital-gain income read earlier.
            if (californiaTaxes)
            {
                SchedD.ltcg_all = Format.Financial(LongTermSubTotal);
                SchedD.stcg_all = Format.Financial(ShortTermSubTotal);
                SchedD.gains_all = Format.Financial(LongTermSubTotal + cashDist);
                if (SchedD.ltcgRecords.Count > 0)
                {
                    SchedD.addLtcgRecord("", "", "", "", "", "");
                    SchedD.addLtcgRecord("TOTAL", "", "", "", "", Format.Financial(LongTermSubTotal));
                }
                if (SchedD.stcgRecords.Count > 0)
                {
                    SchedD.addStcgRecord("", "", "", "", "", "");
                    SchedD.addStcgRecord("TOTAL", "", "", "", "", Format.Financial(ShortTermSubTotal));
                }
            }
            else
            {
                // Outside California, cashDist is added into the long-term figure instead, and no
                // TOTAL rows are added.
                SchedD.ltcg_all = Format.Financial(LongTermSubTotal + cashDist);
            }
            // stcg_all and gain_dis are set on both paths. For California this repeats the
            // stcg_all value set above.
            SchedD.stcg_all = Format.Financial(ShortTermSubTotal);
            SchedD.gain_dis = Format.Financial(cashDist);

            // Reads every WITHDRAWAL_VALUE transaction of the club, with no date filter,
            // left-joined to liability ledger rows of the same transaction, together with the
            // withdrawing member.
            cmd = club.DB.Cmd(
                "SELECT cll_date," +
                "                                         ctx_date," +
                "                                         cwd_payment_transaction," +
                "                                         cwd_member " +
                "                                 FROM (ICA_TRANSACTION AS T LEFT JOIN " +
                "                                         ICA_LIABILITY_LEDGER AS LL ON " +
                "                                         (T.ctx_id = LL.cll_transaction) AND (T.ctx_date = LL.cll_date) AND (T.ctx_club = LL.cll_club)) INNER JOIN " +
                "                                         ICA_WITHDRAWAL AS W ON (T.ctx_id = W.cwd_transaction) AND (T.ctx_date = W.cwd_date) AND (T.ctx_club = W.cwd_club) " +
                " WHERE (T.ctx_club =      @club) AND" +
                "                         (T.ctx_type = "+TAccount.WITHDRAWAL_VALUE+")");
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader rs = cmd.ExecuteReader())
            {
                while (rs.Read())
                {
                    DateTime ctx_date = (DateTime)rs["ctx_date"];
                    int cwd_member = (int)rs["cwd_member"];

                    // Without a liability row, the transaction date stands in and found stays
                    // false.
                    DateTime inDateToCompare = ctx_date;
                    bool found = false;
                    if (!rs.IsDBNull(rs.GetOrdinal("cll_date")))
                    {
                        inDateToCompare = (DateTime)rs["cll_date"];
                        found = true;
                    }
                    // A member present in Members is marked not withdrawn when the transaction has
                    // no liability row. The same happens when the transaction falls in StartDate's
                    // year but its liability row is in a different year, for example a withdrawal
                    // transacted in the start year and booked to the liability ledger early the
                    // next year. Members not in Members are ignored.
                    if (Members.ContainsKey(cwd_member) && ((ctx_date.Year == StartDate.Year && inDateToCompare.Year != ctx_date.Year) || !found))
                        ((DistMember)Members[cwd_member]).Withdrawn = false;
                }
            }
        }
    }
}
