/*
 * Builds the figures for a club's partnership tax report for the period from StartDate to EndDate
 * by running a series of queries against the club database. Load gathers per-member allocations
 * and a Members table keyed by member ID, and adds up totals for distributions, assets,
 * withdrawals, tax, contributions and units. It also adds detail and total rows to the i1065
 * sections and to the SchedD object. Steps depend on earlier ones: members found through
 * allocations or liabilities get their demographic data later, unit and liability figures count
 * only members already in Members, and cashDist must be summed before the Schedule D totals are
 * set. The three helpers at the end read the Allocations list filled by the first query.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Data;
using JalmeTro.ClubAccounting;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2009 : Report
    {
        /// <summary>
        /// Fills this report's shared fields, i1065 and SchedD in one pass. When californiaTaxes is
        /// true, Schedule D gets separate long-term and overall gain totals plus TOTAL rows. When
        /// false, long-term gains and capital gain distributions are combined.
        /// </summary>
        private void Load(C1065 i1065, ReportTaxPrinter2009.CSchedD SchedD, bool californiaTaxes)
        {
            // Get Allocations ------------------------------------------------	
            IDbCommand cmd = club.DB.Cmd(@"select cdm_member,
								cdm_type,
								sum(cdm_amount) as amount
							from " + club.DB.Prefix + @"ICA_DISTRIBUTION_TO_MEMBER
							where	cdm_club =       @club and 
									cdm_date >       @start_date and 
									cdm_date <=      @end_date
							group by cdm_member, cdm_type ");

            // Allocations are bounded as start < cdm_date <= end, so a row dated exactly StartDate
            // is left out and one dated EndDate is kept. Most income and ledger queries below use
            // start <= date < end instead.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);

            using (IDataReader R = cmd.ExecuteReader())
            {
                while (R.Read())
                {
                    // The sum arrives as a boxed decimal, so it is unboxed to decimal before the
                    // conversion to double; casting the object straight to double would throw. A
                    // NULL sum counts as 0.
                    double amt = R.IsDBNull(R.GetOrdinal("amount")) ? 0 : (double)(decimal)R["amount"];
                    byte type = (byte)R["cdm_type"];
                    int member = (int)R["cdm_member"];

                    // The query groups by member and type, so each record here is one member's
                    // total for one distribution type. The helpers at the end of the class read
                    // these records.
                    Allocations.Add(new CDistRecord(member, type, amt));

                    // Every allocated member first gets a placeholder entry named "Member #id". A
                    // member with several types is overwritten with the same placeholder on each
                    // row, until the demographic pass replaces it.
                    Members[member] = new DistMember("Member", "#" + member);

                    // Total for all types except ones handled separately
                    if (type != TAccount.DIST_QDIVIDEND
                        && type != TAccount.DIST_BASIS_ADJ
                        && type != TAccount.DIST_US_STCG_POST_55
                        && type != TAccount.DIST_US_LTCG_POST_55
                        )
                        totalDistributed += amt;
                }
            }

            // Add members with liabilities only
            cmd = club.DB.Cmd(@" Select distinct cll_member 
 FROM " + club.DB.Prefix + @"ICA_LIABILITY_LEDGER 
 WHERE cll_club=@club AND 
        cll_date>@start_date AND 
        cll_date<=@end_date ");

            // Members who had liability ledger entries in the window but no allocations still need
            // rows, so they are added here.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);

            using (IDataReader R = cmd.ExecuteReader())
            {
                while (R.Read())
                {
                    int member = (int)R["cll_member"];

                    // This check keeps placeholders already created from allocations, so each
                    // member ID appears only once.
                    if (!Members.ContainsKey(member))
                        Members[member] = new DistMember("Member", "#" + member);
                }
            }

            // Get Cash Distributions -----------------------------------------
            cmd = club.DB.Cmd(@"select cin_amount as amount 
				  from " + club.DB.Prefix + @"ICA_INCOME
				  where	cin_club =       @club and 
						cin_date >=      @start_date and 
						cin_date <       @end_date   and 
						cin_type in ("
                        + TAccount.DIST_US_STCG + ","
                        + TAccount.DIST_US_LTCG + ","
                        + TAccount.DIST_US_5YCG + ")"
            );

            // Sums every capital-gain distribution income row of the three listed types in the
            // window into cashDist. Schedule D uses that total later as the distributed-gain
            // figure.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);

            using (IDataReader R = cmd.ExecuteReader())
            {
                while (R.Read())
                {
                    double amt = R.IsDBNull(R.GetOrdinal("amount")) ? 0 : (double)(decimal)R["amount"];
                    cashDist += amt;
                }
            }

            // Total Assets: all unit ledger amounts
            cmd = club.DB.Cmd(@"select sum(cul_cost_basis) as amount 
				  from " + club.DB.Prefix + @"ICA_UNIT_LEDGER
				  where	cul_club =       @club and 
						  cul_date <=      @end_date  "
            );

            // This query has no start bound, so TotalAssets gets the cumulative unit-ledger cost
            // basis up to and including EndDate. The aggregate returns a single row, hence the
            // single Read.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@end_date", EndDate);

            using (IDataReader R = cmd.ExecuteReader())
            {
                if (R.Read())
                    TotalAssets += R.IsDBNull(R.GetOrdinal("amount")) ? 0 : (double)(decimal)R["amount"];
            }

            // Total Assets: cash accounts
            cmd = club.DB.Cmd(@"select sum(ccl_amount) as amount 
 from " + club.DB.Prefix + @"ICA_CASH_LEDGER 
 where ccl_club =       @club and 
 ccl_date <=      @end_date and 
 ccl_cash_account in (select cca_id from " + club.DB.Prefix + @"ICA_CASH_ACCOUNT where cca_club=@club and cca_is_petty_cash=0)"
            );

            // Adds the cumulative balance of the club's cash accounts up to EndDate to
            // TotalAssets. Accounts flagged as petty cash are left out by the subquery.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@end_date", EndDate);

            using (IDataReader R = cmd.ExecuteReader())
            {
                if (R.Read())
                    TotalAssets += R.IsDBNull(R.GetOrdinal("amount")) ? 0 : (double)(decimal)R["amount"];
            }

            // Get Member demographic info
            ArrayList memberList = club.loadAllMembers(EndDate);
            // Only IDs already in Members are upgraded to full DistMember data. A member in the
            // loaded list with no allocations or liabilities is not added. memberList is kept
            // because the withdrawal loop below searches it again.
            foreach (Member m in memberList)
            {
                if (Members.ContainsKey(m.ID))
                    Members[m.ID] = new DistMember(m);
            }

            // Load Member 1065 info
            cmd = club.DB.Cmd(@"select cul_member as Member,
								-ccl_amount as CashWithdrawn,
								ccl_date   as DateStamp,
								sum(-csl_cost_basis) as StockWithdrawn
						  FROM ((ICA_TRANSACTION AS T INNER JOIN ICA_UNIT_LEDGER AS UL ON (T.ctx_id = UL.cul_transaction) AND (T.ctx_date = UL.cul_date) AND (T.ctx_club = UL.cul_club)) LEFT JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) INNER JOIN ICA_CASH_LEDGER AS CL ON (T.ctx_id = CL.ccl_transaction) AND (T.ctx_date = CL.ccl_date) AND (T.ctx_club = CL.ccl_club)
						  where cul_club =       @club and 
								cul_date >=      @start_date and 
								cul_date <       @end_date   and 
								ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_PAYMENT
                                + @")  group by cul_member, ccl_amount, ccl_date");

            // The query groups by member, cash amount and date, so each row is one cash withdrawal
            // with the summed cost basis of any stock that moved in it. Signs are negated so
            // withdrawals read as positive. The security ledger is LEFT JOINed, so a withdrawal
            // with no stock gives NULL, which is read as 0 below.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);

            using (IDataReader R = cmd.ExecuteReader())
            {
                while (R.Read())
                {
                    // The cash ledger is inner joined, so CashWithdrawn is read without a NULL
                    // check.
                    double cash = (double)(decimal)R["CashWithdrawn"];
                    double stock = R.IsDBNull(R.GetOrdinal("StockWithdrawn")) ? 0 : (double)(decimal)R["StockWithdrawn"];
                    int member = (int)R["Member"];
                    DateTime date = (DateTime)R["DateStamp"];

                    if (!Members.ContainsKey(member))  // Would indicate an old, de-listed member with no assets as of EndDate
                    {
                        // This linear search finds the member among everyone loaded as of EndDate.
                        // If no one matches, the next check creates a placeholder, so the cast
                        // below always finds an entry.
                        foreach (Member m in memberList)
                        {
                            if (m.ID == member)
                                Members[m.ID] = new DistMember(m);
                        }
                    }

                    if (!Members.ContainsKey(member))
                        Members[member] = new DistMember("Member", "#" + member);

                    DistMember cm = (DistMember)Members[member];
                    // Withdrawal amounts add up on the shared DistMember, so a member with two
                    // withdrawals gets both summed.
                    cm.CashWithdrawn += cash;
                    cm.StockWithdrawn += stock;

                    // Add a detail for 1065 K-1
                    if (cash != 0)
                        i1065.i22.addRecord(date.ToShortDateString(), cm.FirstName + " " + cm.LastName, Format.Financial(cash));
                    // The totals count every row, including stock-only withdrawals with cash 0,
                    // even though those rows get no i22 detail line.
                    TotalCashWithdrawn += cash;
                    TotalStockWithdrawn += stock;
                }
            }
            // Add totals to 1065 K1
            if (i1065.i22.records.Count > 0)
            {
                // The blank row and the total are added only when at least one detail row exists.
                // A period with no cash withdrawals leaves i22 empty.
                i1065.i22.addRecord("", "", "");  // Dummy record
                i1065.i22.addRecord("", "Total", Format.Financial(TotalCashWithdrawn));
            }

            // Load Member 8949 info
            cmd = club.DB.Cmd(@"select csl_date, 
							  -csl_cost_basis as StockWithdrawn,
							  -csl_shares as SharesWithdrawn, 
							  csl_sale_basis as SaleBasis,
							  cse_name as SecurityName,
							  cul_member as Member
						FROM ICA_SECURITY AS A INNER JOIN ((ICA_TRANSACTION AS T INNER JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) INNER JOIN ICA_UNIT_LEDGER AS UL ON (T.ctx_id = UL.cul_transaction) AND (T.ctx_date = UL.cul_date) AND (T.ctx_club = UL.cul_club)) ON (A.cse_id = SL.csl_security) AND (A.cse_club = SL.csl_club)
						  where csl_club =       @club and 
								csl_date >=      @start_date and 
								csl_date <       @end_date   and 
								ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_PAYMENT
                                + @")  order by csl_date, cul_member"
            );

            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);

            // The two pairs of totals track cost basis (1) and sale basis (2), for the grand total
            // and for the current member. lastMember is 0 until the first member has been printed,
            // which suppresses a subtotal before the first row.
            double grandTotal1 = 0, grandTotal2 = 0;
            double member_total1 = 0, member_total2 = 0;  // Track totals for individual members
            int lastMember = 0;
            using (IDataReader R = cmd.ExecuteReader())
            {
                while (R.Read())
                {
                    double stock = R.IsDBNull(R.GetOrdinal("StockWithdrawn")) ? 0 : (double)(decimal)R["StockWithdrawn"];
                    double shares = R.IsDBNull(R.GetOrdinal("SharesWithdrawn")) ? 0 : (double)(decimal)R["SharesWithdrawn"];
                    double s_basis = R.IsDBNull(R.GetOrdinal("SaleBasis")) ? 0 : (double)(decimal)R["SaleBasis"];
                    string s_name = (string)R["SecurityName"];
                    // Security names are cut to 15 characters to fit the form column.
                    if (s_name.Length > 15)
                        s_name = s_name.Substring(0, 15);
                    int member = (int)R["Member"];
                    DateTime date = (DateTime)R["csl_date"];

                    // Add a detail for U.S. Form 8949 K-1
                    if (shares != 0) // Leave this check for blank rows in case we want to allow for blank row styling in the future...
                    {
                        // Rows are ordered by date and then member, so one member's rows are
                        // contiguous only within a date. For example, rows (Jan 1, A), (Jan 1, B),
                        // (Feb 1, A) print a subtotal for A, then one for B, then a final one for
                        // A.
                        if (lastMember != 0 && lastMember != member) // Print member subtotal if we're done with a member's security sales...
                        {
                            i1065.i23.addRecord("", "Total", Format.Financial(member_total1), "", "", Format.Financial(member_total2));
                            i1065.i23.addRecord("", "", "", "", "", ""); // Put a blank line between member subtotals...
                            member_total1 = member_total2 = 0;
                        }
                        lastMember = member;

                        // Members missing from the table get a temporary placeholder for the name
                        // only. It is not stored back into Members.
                        DistMember cm = new DistMember("Member", "#" + member);

                        if (Members.ContainsKey(member))
                            cm = (DistMember)Members[member];

                        i1065.i23.addRecord(date.ToShortDateString(), cm.FirstName + " " + cm.LastName, Format.Financial(stock), Format.Financial(shares), s_name, Format.Financial(s_basis));

                        member_total1 += stock;
                        member_total2 += s_basis;

                        grandTotal1 += stock;
                        grandTotal2 += s_basis;
                    }
                }
            }
            // Add totals to 1065 K1 form
            if (i1065.i23.records.Count > 0)
            {
                // The loop prints a subtotal only when the member changes, so the last member's
                // subtotal is written here, followed by a blank line and the grand totals.
                i1065.i23.addRecord("", "Total", Format.Financial(member_total1), "", "", Format.Financial(member_total2));
                i1065.i23.addRecord("", "", "", "", "", ""); // Blank line before pre-existing Grand Total...
                i1065.i23.addRecord("", "Grand Total", Format.Financial(grandTotal1), "", "", Format.Financial(grandTotal2));
            }

            // Load Total Tax Paid by Club
            cmd = club.DB.Cmd(@"select I.cin_amount,
								(select sum(cin_amount) from " + club.DB.Prefix + "ica_income I2 where I2.cin_club=@club and I2.cin_date=I.cin_date and I2.cin_security=I.cin_security and I2.cin_type=" + TAccount.DIST_DIVIDEND + @")+0.0 as AdditionalForTax
						  from " + club.DB.Prefix + @"ICA_INCOME I
						  where	I.cin_club =       @club and 
								I.cin_date >=      @start_date and 
								I.cin_date <       @end_date   and 
								I.cin_type = " + TAccount.DIST_FOREIGN_TAX
            );
            // For each foreign-tax income row in the window, the subquery sums dividend income on
            // the same date for the same security, and that sum is added as well. For example, tax
            // 3.00 with dividends of 40.00 and 10.00 that day adds 53.00 to TotalForTax.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);

            using (IDataReader R = cmd.ExecuteReader())
            {
                while (R.Read())
                {
                    TotalForTax += (double)(decimal)R["cin_amount"];
                    // Get any additional fields for 1099 section in 1065
                    if (!R.IsDBNull(R.GetOrdinal("AdditionalForTax")))
                    {
                        double otherValue = 0;
                        // The subquery value goes through ToString and TryParse, so whatever
                        // numeric type the provider returns is accepted. A value that fails to
                        // parse adds 0.
                        double.TryParse(R["AdditionalForTax"].ToString(), out otherValue);
                        TotalForTax += otherValue;
                    }
                }
            }

            // Get 1065 Cash Contributions
            cmd = club.DB.Cmd(@" SELECT EX.cex_amount
 FROM " + club.DB.Prefix + @"ICA_TRANSACTION T INNER JOIN 
        " + club.DB.Prefix + @"ICA_EXPENSE EX ON T.ctx_club = EX.cex_club AND T.ctx_id = EX.cex_transaction
 WHERE (T.ctx_date < @end_date) AND
        (T.ctx_club = @club) AND
        (T.ctx_type IN (" + TAccount.CHARITY + @")) AND
        (T.ctx_date >= @start_date)"
            );
            // Sums the expense amounts of every CHARITY transaction in the window. Parameters are
            // bound by name, so their order here does not matter.
            club.DB.Param(cmd, "@end_date", EndDate);
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);

            using (IDataReader R = cmd.ExecuteReader())
            {
                while (R.Read())
                {
                    TotalCashContributions += (double)(decimal)R["cex_amount"];
                }
            }

            // Get 1065 Schedule K Other deductions detail
            cmd = club.DB.Cmd(@"select cex_amount,
								cex_date,
								ctx_user_remarks 
						  from " + club.DB.Prefix + @"ICA_EXPENSE E
								inner join " + club.DB.Prefix + @"ICA_TRANSACTION T on E.cex_club=T.ctx_club and E.cex_transaction=T.ctx_id and E.cex_date=T.ctx_date
						  where cex_club =       @club and 
								cex_date >=      @start_date and 
								cex_date <       @end_date   and 
								cex_is_deductable <> 0  and 
								ctx_type = " + TAccount.EXPENSE
                                + @" union all
							select ctr_service_charge,
								ctr_date,
								ctx_user_remarks 
						  from " + club.DB.Prefix + @"ICA_TRADE TR 
								inner join " + club.DB.Prefix + @"ICA_TRANSACTION T on TR.ctr_club=T.ctx_club and TR.ctr_transaction=T.ctx_id and TR.ctr_date=T.ctx_date
						  where ctr_club =       @club and 
								ctr_date >=      @start_date and 
								ctr_date <       @end_date   and 
								ctx_type in (" + TAccount.DRIP_BUY + "," + TAccount.BUY_SECURITY + @") and 
								ctr_service_charge_is_expense<>0 and 
								ctr_service_charge<>0
						  order by 2");

            // The union combines deductible EXPENSE rows with nonzero service charges on buy and
            // DRIP buy trades that are flagged as expenses. "order by 2" sorts by the date column
            // of both parts.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);

            double exp_total = 0;
            using (IDataReader R = cmd.ExecuteReader())
            {
                while (R.Read())
                {
                    // Union result columns take their names from the first select, so trade rows
                    // are also read through cex_amount and cex_date.
                    double amt = (double)(decimal)R["cex_amount"];
                    DateTime date = (DateTime)R["cex_date"];
                    string remarks = (string)R["ctx_user_remarks"];
                    // Remarks are cut to 45 characters for the description column.
                    if (remarks.Length > 45)
                        remarks = remarks.Substring(0, 45);

                    i1065.i10.addRecord(date.ToShortDateString(), remarks, Format.Financial(amt));
                    exp_total += amt;
                }
                // Add totals to 1065 K deduction form
                if (i1065.i10.records.Count > 0)
                {
                    // A blank separator row and a total are added only if some deduction was
                    // listed.
                    i1065.i10.addRecord("", "", ""); // Dummy record
                    i1065.i10.addRecord("", "Total", Format.Financial(exp_total));
                }
            }

            // Get 1099 additional income
            cmd = club.DB.Cmd(@"select cin_amount,
								cin_date,
								ctx_user_remarks 
						  from " + club.DB.Prefix + @"ICA_INCOME I
								inner join " + club.DB.Prefix + @"ICA_TRANSACTION T on I.cin_club=T.ctx_club and I.cin_transaction=T.ctx_id and I.cin_date=T.ctx_date
						  where cin_club =       @club and 
								cin_date >=      @start_date and 
								cin_date <       @end_date   and 
								cin_type = " + TAccount.DIST_INCOME);

            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);

            // exp_total is reused here for the 1099 income total, so it is reset after the
            // deductions total has been written.
            exp_total = 0;
            using (IDataReader R = cmd.ExecuteReader())
            {
                while (R.Read())
                {
                    double amt = (double)(decimal)R["cin_amount"];
                    DateTime date = (DateTime)R["cin_date"];
                    string remarks = (string)R["ctx_user_remarks"];
                    if (remarks.Length > 45)
                        remarks = remarks.Substring(0, 45);

                    // Each DIST_INCOME row in the window becomes a dated i4f detail line with its
                    // transaction remarks, cut to 45 characters.
                    i1065.i4f.addRecord(date.ToShortDateString(), remarks, Format.Financial(amt));
                    exp_total += amt;
                }
                // Add totals to 1099 form
                if (i1065.i4f.records.Count > 0)
                {
                    i1065.i4f.addRecord("", "", ""); // Dummy record
                    i1065.i4f.addRecord("", "Total", Format.Financial(exp_total));
                }
            }

            // Load Member Units ----------------------------------------------
            // Units at start	
            double oldUnitValue = AccountingBusinessLogic.GetUnitValue(club, StartDate.AddDays(-1), true);
            // The unit values are taken on the day before StartDate and the day before EndDate.
            // The liability passes below use them to turn dollar amounts into units.
            double newUnitValue = AccountingBusinessLogic.GetUnitValue(club, EndDate.AddDays(-1), true);

            // Start units are each member's cumulative unit balance before StartDate. Members not
            // in the table are skipped, so totalStartUnits counts only reported members.
            cmd = club.DB.Cmd(@"select cul_member,
                              sum(cul_units) as units
                   from " + club.DB.Prefix + @"ICA_UNIT_LEDGER
                   where cul_club =       @club and 
                    cul_date <      @start_date 
             group by cul_member
                   ");

            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);

            using (IDataReader R = cmd.ExecuteReader())
            {
                while (R.Read())
                {
                    double value = R.IsDBNull(R.GetOrdinal("units")) ? 0 : (double)(decimal)R["units"];
                    int member = (int)R["cul_member"];
                    if (Members.ContainsKey(member))
                    {
                        DistMember cm = (DistMember)Members[member];
                        // Both fields start from the same balance. The next pass lowers only the
                        // "PlusAnnounced" field.
                        cm.StartUnits = cm.StartUnitsPlusAnnounced = value;
                        totalStartUnits += value;
                    }
                }
            } // End Start Units

            // The announced total begins equal to the plain start total and is then adjusted
            // member by member.
            totalStartUnitsPlusAnnounced = totalStartUnits;

            // Units Plus Adjustment to start date
            cmd = club.DB.Cmd(@"select cll_member as member_id,
                     sum(cll_amount) as amount
              from   " + club.DB.Prefix + @"ica_liability_ledger
                     where  cll_date<@start_date and
                     cll_club=@club
                     group by cll_member
                   "
            );

            // Liability amounts from all dates before StartDate are summed per member.
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@club", club.ID);

            using (IDataReader R = cmd.ExecuteReader())
            {
                while (R.Read())
                {
                    double amt = 0;
                    if (!R.IsDBNull(R.GetOrdinal("amount")))
                        amt = (double)(decimal)R["amount"];
                    int mem_id = (int)R["member_id"];

                    if (amt != 0 && Members.ContainsKey(mem_id))
                    {
                        DistMember cm = (DistMember)Members[mem_id];
                        // Compute unit amt as of Old Start date
                        if (oldUnitValue != 0)
                        {
                            // The dollar amount becomes units at the old unit value. For example,
                            // a liability sum of 500 at a unit value of 10 subtracts 50 units, and
                            // a negative sum adds units. A unit value of 0 skips the adjustment to
                            // avoid dividing by zero.
                            cm.StartUnitsPlusAnnounced -= amt / oldUnitValue;
                            totalStartUnitsPlusAnnounced -= amt / oldUnitValue;
                        }
                    }
                }
            }


            // Units at end
            cmd = club.DB.Cmd(@"select cul_member,
                              sum(cul_units) as units
                   from " + club.DB.Prefix + @"ICA_UNIT_LEDGER 
                   where cul_club =       @club and 
                    cul_date <=      @end_date 
             group by cul_member
                   "
            );

            // End units are cumulative through EndDate inclusive, again only for members in the
            // table.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@end_date", EndDate);

            using (IDataReader R = cmd.ExecuteReader())
            {
                while (R.Read())
                {
                    double value = R.IsDBNull(R.GetOrdinal("units")) ? 0 : (double)(decimal)R["units"];
                    int member = (int)R["cul_member"];
                    if (Members.ContainsKey(member))
                    {
                        DistMember cm = (DistMember)Members[member];
                        cm.EndUnits = cm.EndUnitsPlusAnnounced = value;
                        totalEndUnits += value;
                    }
                }
            } // End End Units

            // The end total is seeded the same way as the start total before liability
            // adjustments.
            totalEndUnitsPlusAnnounced = totalEndUnits;

            // Compute totalEndUnitsPlusAnnounced/EndUnitsPlusAnnounced: annouced units don't get finalized until later, hence are not reported in Members table 'cul_units, but are available in liability ledger.
            cmd = club.DB.Cmd(@"select cll_member as member_id,
                     sum(cll_amount) as amount
              from   " + club.DB.Prefix + @"ica_liability_ledger
                     where  cll_date<@end_date and
                     cll_club=@club
                     group by cll_member
                   "
            );

            // This liability sum uses cll_date < EndDate, while the end-unit query above includes
            // EndDate itself.
            club.DB.Param(cmd, "@end_date", EndDate);
            club.DB.Param(cmd, "@club", club.ID);

            using (IDataReader R = cmd.ExecuteReader())
            {
                while (R.Read())
                {
                    double amt = 0;
                    if (!(R.IsDBNull(R.GetOrdinal("amount"))))
                        amt = (double)(decimal)R["amount"];
                    int mem_id = (int)R["member_id"];

                    if (amt != 0 && Members.ContainsKey(mem_id))
                    {
                        DistMember cm = (DistMember)Members[mem_id];
                        // Compute unit amt as of new End date
                        if (newUnitValue != 0)
                        {
                            // This uses the same dollar-to-unit conversion at the end unit value.
                            // For example, a sum of -200 at a unit value of 20 adds 10 units.
                            cm.EndUnitsPlusAnnounced -= amt / newUnitValue;
                            totalEndUnitsPlusAnnounced -= amt / newUnitValue;
                        }
                    }
                }
            }

            // Load 1065 Sch D
            cmd = club.DB.Cmd(@"select cse_symbol, 
								cse_name, 
								ctl_tax_date, 
								csl_date,
								-csl_cost_basis as csl_cost_basis,
								csl_sale_basis,
								-csl_shares as csl_shares,
								csl_cost_basis+csl_sale_basis as gain
						  FROM (ICA_SECURITY AS S INNER JOIN (ICA_TRANSACTION AS T INNER JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) ON (S.cse_id = SL.csl_security) AND (S.cse_club = SL.csl_club)) INNER JOIN ICA_TAX_LOT_DATE AS TL ON (SL.csl_tax_lot = TL.ctl_id) AND (SL.csl_club = TL.ctl_club)
						  where	csl_club =       @club and 
								csl_date >=      @start_date and 
								csl_date <       @end_date   and 
								(ctx_type = " + TAccount.SELL_SECURITY + @" or csl_type=1)
						  order by csl_date, csl_security, csl_tax_lot");

            // Selects SELL_SECURITY transactions, or security ledger rows with csl_type 1, in the
            // window, joined to each lot's tax date. Cost basis and shares are negated for
            // display, and gain adds the raw (negative) cost basis to the sale basis. For example,
            // a raw cost of -800 and a sale of 1000 show a cost of 800 and a gain of 200.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@end_date", EndDate);

            double stcgTotal = 0, ltcgTotal = 0;
            using (IDataReader R = cmd.ExecuteReader())
            {
                while (R.Read())
                {
                    string symbol = (string)R["cse_symbol"];
                    string name = (string)R["cse_name"];
                    // Security names are cut to 18 characters for Schedule D.
                    if (name.Length > 18)
                        name = name.Substring(0, 18);
                    DateTime buyDate = (DateTime)R["ctl_tax_date"];
                    DateTime salDate = (DateTime)R["csl_date"];
                    double csl_cost_basis = R.IsDBNull(R.GetOrdinal("csl_cost_basis")) ? 0 : (double)(decimal)R["csl_cost_basis"];
                    double sale_basis = (double)(decimal)R["csl_sale_basis"];
                    double shares = (double)(decimal)R["csl_shares"];
                    // If the SQL gain is NULL, it is rebuilt from the already negated cost basis,
                    // which gives the same sale-minus-cost value.
                    double gain = R.IsDBNull(R.GetOrdinal("gain")) ? sale_basis - csl_cost_basis : (double)(decimal)R["gain"];

                    // The gain type comes from the sale date, the lot's tax date and the gain.
                    // Rows classified as anything other than STCG or LTCG add no record and no
                    // total.
                    int t = Main.Get_Gain_Type(salDate, buyDate, gain);

                    // Rows with zero shares are skipped after classification.
                    if (shares == 0)
                        continue;

                    if (t == TAccount.DIST_US_STCG)
                    {
                        SchedD.addStcgRecord(name, buyDate.ToShortDateString(), salDate.ToShortDateString(),
                            Format.Financial(sale_basis), Format.Financial(csl_cost_basis), Format.Financial(gain));

                        stcgTotal += gain;
                    }
                    else if (t == TAccount.DIST_US_LTCG)
                    {
                        SchedD.addLtcgRecord(name, buyDate.ToShortDateString(), salDate.ToShortDateString(),
                            Format.Financial(sale_basis), Format.Financial(csl_cost_basis), Format.Financial(gain));

                        ltcgTotal += gain;
                    }
                }
            }			
			
            // With California rules, ltcg_all holds only sold long-term gains and gains_all adds
            // cashDist. For example, ltcgTotal 1200 and cashDist 300 give ltcg_all 1200 and
            // gains_all 1500. Otherwise ltcg_all itself becomes 1500.
            if (californiaTaxes)
            {
                // Put some stuff at the start of Sch D, when writing to California 540
                SchedD.ltcg_all = Format.Financial(ltcgTotal);
                SchedD.stcg_all = Format.Financial(stcgTotal);
                SchedD.gains_all = Format.Financial(ltcgTotal + cashDist);

                // A blank row and a TOTAL row are added to each list only if it already has
                // records.
                if (SchedD.ltcgRecords.Count > 0)
                {
                    SchedD.addLtcgRecord("", "", "", "", "", "");
                    SchedD.addLtcgRecord("TOTAL", "", "", "", "", Format.Financial(ltcgTotal));
                }
                if (SchedD.stcgRecords.Count > 0)
                {
                    SchedD.addStcgRecord("", "", "", "", "", "");
                    SchedD.addStcgRecord("TOTAL", "", "", "", "", Format.Financial(stcgTotal));
                }
            }
            else
            {
                SchedD.ltcg_all = Format.Financial(ltcgTotal + cashDist);
            }

            // stcg_all and gain_dis are set after the branch, so both paths end with the same
            // short-term total and with cashDist as the distributed-gain figure.
            SchedD.stcg_all = Format.Financial(stcgTotal);
            SchedD.gain_dis = Format.Financial(cashDist);

            // Load the members' withdrawal transactions
            cmd = club.DB.Cmd(@"SELECT cll_date, 
									ctx_date, 
									cwd_payment_transaction, 
									cwd_member 
							FROM (ICA_TRANSACTION AS T LEFT JOIN ICA_LIABILITY_LEDGER AS LL ON (T.ctx_id = LL.cll_transaction) AND (T.ctx_date = LL.cll_date) AND (T.ctx_club = LL.cll_club)) INNER JOIN ICA_WITHDRAWAL AS W ON (T.ctx_id = W.cwd_transaction) AND (T.ctx_date = W.cwd_date) AND (T.ctx_club = W.cwd_club)
							WHERE (T.ctx_club =      @club) AND 
									(T.ctx_type = " + TAccount.WITHDRAWAL_VALUE + ")");

            // This query has no date filter: it covers every WITHDRAWAL_VALUE transaction the club
            // has. The liability ledger is LEFT JOINed, so cll_date is NULL when no liability
            // entry exists, and a transaction with several liability entries gives several rows.
            club.DB.Param(cmd, "@club", club.ID);
            using (IDataReader R = cmd.ExecuteReader())
            {
                while (R.Read())
                {
                    DateTime ctx_date = (DateTime)R["ctx_date"];
                    int member = (int)R["cwd_member"];

                    // Get its liability date if it has one, otherwise set it to the trans_date 
                    // This is done in case it was not paid with liabilities
                    DateTime cll_date = ctx_date;
                    bool isPaid = false;
                    if (!R.IsDBNull(R.GetOrdinal("cll_date")))
                    {
                        cll_date = (DateTime)R["cll_date"];
                        isPaid = true;
                    }

                    // Valued in the start year but paid in another year, or not paid with liabilities
                    if (Members.ContainsKey(member) && ((ctx_date.Year == StartDate.Year && cll_date.Year != ctx_date.Year) || !isPaid))
                        ((DistMember)Members[member]).Withdrawn = false;
                }
            }
        }

        /// <summary>
        /// Scans all allocation records and sums the amounts of one distribution type across
        /// members. It returns 0 when no record matches.
        /// </summary>
        double GetDistributionTotal(int DistType)
		{
			double total=0;
			foreach (CDistRecord c in Allocations)
				if (c.type==DistType)
					total+=c.amount;
			return total;
		}
		
		/// <summary>
		/// Sums only the records that match both the member and the type. Since Load groups
		/// allocations by member and type, usually at most one record matches.
		/// </summary>
		double GetMemberAllocation(int Member, int DistType)
		{
			double total=0;
			foreach (CDistRecord c in Allocations)
				if (c.type==DistType && c.member==Member)
					total+=c.amount;
			return total;
		}
		
		/// <summary>
		/// Returns true at the first record for the member, and false if the list has none, for
		/// example for members added only through liabilities or withdrawals.
		/// </summary>
		bool MemberHasAllocations(int Member)
		{
			foreach (CDistRecord c in Allocations)
				if (c.member==Member)
					return true;
			return false;
		}
    }
}
