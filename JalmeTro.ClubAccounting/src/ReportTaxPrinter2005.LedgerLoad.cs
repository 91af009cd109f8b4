/*
 * Builds the figures for a club's tax report over the StartDate–EndDate window by running a fixed
 * sequence of ledger queries and pouring the results into class-level state (Allocations, the
 * Members map, running totals, unit counts) and into the i1065 record lists and SchedD. The
 * Members map is the thread through the whole run. Distribution rows seed it, loadAllMembers
 * upgrades the entries, and the withdrawal rows add any missing ones. Later steps then read the
 * map for names and unit balances, so the steps must stay in this order. GetDistributionTotal and
 * GetMemberAllocation only give meaningful sums after Load has filled Allocations.
 * IsThereAWithdrawalThisYear runs its own count query and needs nothing from Load except the dates
 * and club.
 */
using System;
using System.Collections;
using JalmeTro.Util;
using System.Data;
using System.Security.Cryptography;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2005 : Report
    {
        /// <summary>
        /// Fills report state for one club and date window, reading club, StartDate and EndDate
        /// from the instance. totalDistributed, cashDist, TotalAssets, TotalCashWithdrawn,
        /// TotalStockWithdrawn and TotalForTax are only ever added to in this method, never reset.
        /// A second call on the same instance would therefore add onto the first call's totals.
        /// californiaTaxes changes only how the Schedule D gain rows and summary fields are built.
        /// </summary>
        private void Load(C1065 i1065, CSchedD SchedD, bool californiaTaxes)
        {
            // pull all distributions in the year from our allocations. The record will have the type, so we know how to parse it later
            IDbCommand dbCommand = club.DB.Cmd("select cdm_member, " +
                                               "       cdm_type, " +
                                               "       sum(cdm_amount) as amount " +
                                               "   from " + club.DB.Prefix + "ICA_DISTRIBUTION_TO_MEMBER " +
                                               "  where cdm_club =       @club and " +
                                               "        cdm_date >       @start_date and " +
                                               "        cdm_date <=      @end_date " + 
                                               "   group by cdm_member, cdm_type ");
            // This window excludes StartDate and includes EndDate. The grouping yields one row per
            // member and distribution type, with that pair's amounts summed.
            club.DB.Param(dbCommand, "@club", club.ID);
            club.DB.Param(dbCommand, "@start_date", StartDate);
            club.DB.Param(dbCommand, "@end_date", EndDate);

            using (IDataReader dr = dbCommand.ExecuteReader())
            {
                while (dr.Read())
                {
                    // A group whose amounts are all NULL sums to NULL and is read as 0. Otherwise
                    // the value is unboxed as decimal before being converted to double.
                    double amount = dr.IsDBNull(dr.GetOrdinal("amount")) ? 0 : (double)(decimal)dr["amount"];
                    byte memberType = (byte)dr["cdm_type"];
                    int memberId = (int)dr["cdm_member"];
                    // Every grouped row is kept, including the types left out of totalDistributed
                    // below. GetDistributionTotal and GetMemberAllocation later read these
                    // records.
                    Allocations.Add(new CDistRecord(memberId, memberType, amount));
                    // Placeholder entry so the member exists in the map. It is replaced by the
                    // full member record further down if loadAllMembers returns this id.
                    Members[memberId] = new DistMember("Member", "#"+memberId);
                    // The four excluded types are still stored in Allocations but do not count
                    // toward the total. Example: a member with rows of 100 in another type and 40
                    // as DIST_QDIVIDEND raises totalDistributed by 100, not 140.
                    if ((memberType != TAccount.DIST_QDIVIDEND) && (memberType != TAccount.DIST_BASIS_ADJ) && (memberType != TAccount.DIST_US_STCG_POST_55) && (memberType != TAccount.DIST_US_LTCG_POST_55))
                    {
                        totalDistributed += amount;
                    }
                }
            }

            // capital gain distributions received this year, count those too as distributions
            dbCommand = club.DB.Cmd("select cin_amount as amount " +
                               "  from " + club.DB.Prefix + "ICA_INCOME " +
                               "  where cin_club =       @club and " +
                               "        cin_date >=      @start_date and " +
                               "        cin_date <       @end_date " +
                               "   and " +
                               "        cin_type in (" + 
                                    TAccount.DIST_US_STCG + "," +
                                    TAccount.DIST_US_LTCG + "," +
                                    TAccount.DIST_US_5YCG + ")"
                               );
            // Unlike the query above, this window includes StartDate and excludes EndDate. Each
            // matching income row adds to cashDist, which ends up in SchedD.gain_dis and in
            // ltcg_all or gains_all at the end of the Schedule D step.
            club.DB.Param(dbCommand, "@club", club.ID);
            club.DB.Param(dbCommand, "@start_date", StartDate);
            club.DB.Param(dbCommand, "@end_date", EndDate);

            using (IDataReader dr = dbCommand.ExecuteReader())
            {
                while (dr.Read())
                {
                    double d = dr.IsDBNull(dr.GetOrdinal("amount")) ? 0 : (double)(decimal)dr["amount"];

                    cashDist += d;
                }
            }

            // now pull total club assets/capital

            // get capital from security cost basis
            dbCommand = club.DB.Cmd("select sum(cul_cost_basis) as amount " +
                                   "   from " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
                                   "  where cul_club =       @club and " +
                                   "        cul_date <=      @end_date " + 
                                   "");

            // There is no start bound, so this is the cumulative cost basis of all unit ledger
            // rows up to and including EndDate.
            club.DB.Param(dbCommand, "@club", club.ID);
            club.DB.Param(dbCommand, "@end_date", EndDate);
            using (IDataReader dr = dbCommand.ExecuteReader())
            {
                if (dr.Read())
                {
                    // With no matching rows, SUM returns NULL and nothing is added. TotalAssets
                    // becomes the cost basis sum plus the cash sum from the next query.
                    TotalAssets += dr.IsDBNull(dr.GetOrdinal("amount")) ? 0 : (double)(decimal)dr["amount"];
                }
            }

            dbCommand = club.DB.Cmd("select sum(ccl_amount) as amount " +
                                   "   from " + club.DB.Prefix + "ICA_CASH_LEDGER " +
                                   "  where ccl_club =       @club and " +
                                   "        ccl_date <=      @end_date and " +
                                   "        ccl_cash_account in (select cca_id from " + club.DB.Prefix + "ICA_CASH_ACCOUNT where cca_club=@club and cca_is_petty_cash=0)"
                                    );

            // Only cash accounts of this club that are not petty cash count. The subquery reuses
            // the same @club parameter.
            club.DB.Param(dbCommand, "@club", club.ID);
            club.DB.Param(dbCommand, "@end_date", EndDate);
            using (IDataReader dr = dbCommand.ExecuteReader())
            {
                if (dr.Read())
                {
                    TotalAssets += dr.IsDBNull(dr.GetOrdinal("amount")) ? 0 : (double)(decimal)dr["amount"];
                }
            }

            // load all members that have been in the club. This could be a member that has withdrawn their last unit
            ArrayList members = club.loadAllMembers(EndDate);

            // replace with the full list of members
            foreach (Member member in members)
            {
                // Only ids already put in the map by the distribution rows are upgraded. Members
                // who received no distribution are not added at this point.
                if (Members.ContainsKey(member.ID))
                {
                    Members[member.ID] = new DistMember(member);
                }
            }

            // Each row is one member's withdrawal cash amount on one date, with the cost basis of
            // any securities moved in the same transaction summed and negated. The security ledger
            // is joined with LEFT JOIN, so a cash-only withdrawal yields a NULL StockWithdrawn.
            dbCommand = club.DB.Cmd("select cul_member as Member," +
                                   "       -ccl_amount as CashWithdrawn," +
                                   "       ccl_date as DateStamp," +
                                   "       sum(-csl_cost_basis) as StockWithdrawn" +
                                   " FROM ((ICA_TRANSACTION AS T INNER JOIN ICA_UNIT_LEDGER AS UL ON (T.ctx_id = UL.cul_transaction) AND (T.ctx_date = UL.cul_date) AND (T.ctx_club = UL.cul_club)) LEFT JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) INNER JOIN ICA_CASH_LEDGER AS CL ON (T.ctx_id = CL.ccl_transaction) AND (T.ctx_date = CL.ccl_date) AND (T.ctx_club = CL.ccl_club)" + 
                                   "   where cul_club =       @club and " +
                                   "         cul_date >=      @start_date and " +
                                   "         cul_date <       @end_date " +
                                   "   and " +
                                   "         ctx_type in (" + TAccount.WITHDRAWAL + "," +
                                            TAccount.WITHDRAWAL_PAYMENT + ")" +
                                   "  group by cul_member, ccl_amount, ccl_date");

            club.DB.Param(dbCommand, "@club", club.ID);
            club.DB.Param(dbCommand, "@start_date", StartDate);
            club.DB.Param(dbCommand, "@end_date", EndDate);

            using (IDataReader dr = dbCommand.ExecuteReader())
            {
                while (dr.Read())
                {
                    // CashWithdrawn is the negated cash ledger amount and is read without a NULL
                    // check. StockWithdrawn falls back to 0 when it is NULL.
                    double withdrawn = (double)(decimal)dr["CashWithdrawn"];
                    double stockWithdrawn = dr.IsDBNull(dr.GetOrdinal("StockWithdrawn")) ? 0 : (double)(decimal)dr["StockWithdrawn"];
                    int member = (int)dr["Member"];
                    DateTime csl_date = (DateTime)dr["DateStamp"];
                    DistMember distMember;

                    // if it's not there, load it. It was a short term member
                    if (!Members.ContainsKey(member))
                    {
                        // Looks the id up in the list from loadAllMembers so a member with no
                        // distribution this year still gets a full name.
                        foreach (Member dMember in members)
                        {
                            if (dMember.ID == member)
                            {
                                Members[dMember.ID] = new DistMember(dMember);
                            }
                        }
                    }
                    // If the id is absent from that list too, a placeholder entry labelled with
                    // the id is used so the sums below always have a target.
                    if (!Members.ContainsKey(member))
                        Members[member] = new DistMember("Member", "#" + member);
                    distMember = (DistMember)Members[member];

                    // Adds rather than assigns because a member can have several withdrawal rows,
                    // one per cash amount and date.
                    distMember.CashWithdrawn += withdrawn;
                    distMember.StockWithdrawn += stockWithdrawn;

                    // The i22 list gets a row only for a nonzero cash amount. Rows with only stock
                    // moved still count in the member and club totals.
                    if (withdrawn != 0)
                        i1065.i22.addRecord(csl_date.ToShortDateString(), distMember.FirstName + " " + distMember.LastName, Format.Financial(withdrawn));

                    TotalCashWithdrawn += withdrawn;
                    TotalStockWithdrawn += stockWithdrawn;
                }
            }

            // add totals
            if (i1065.i22.records.Count > 0)
            {
                // A blank separator row and then the total are appended only when at least one
                // withdrawal row was written.
                i1065.i22.addRecord("", "", "");
                i1065.i22.addRecord("", "Total", Format.Financial(TotalCashWithdrawn));
            }

            /**********************************************
             *      Sales for schedule D
             */

            dbCommand = club.DB.Cmd("select csl_date," +
                                   "       -csl_cost_basis as StockWithdrawn," +
                                   "       -csl_shares as SharesWithdrawn," +
                                   "       csl_sale_basis as SaleBasis," +
                                   "       cse_name as SecurityName," +
                                   "       cul_member as Member" +
                                   " FROM ICA_SECURITY AS A INNER JOIN ((ICA_TRANSACTION AS T INNER JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) INNER JOIN ICA_UNIT_LEDGER AS UL ON (T.ctx_id = UL.cul_transaction) AND (T.ctx_date = UL.cul_date) AND (T.ctx_club = UL.cul_club)) ON (A.cse_id = SL.csl_security) AND (A.cse_club = SL.csl_club)" +
                                   "   where csl_club =       @club and " +
                                   "         csl_date >=      @start_date and " +
                                   "         csl_date <       @end_date " +
                                   "   and " +
                                   "         ctx_type in (" + TAccount.WITHDRAWAL + "," +
                                            TAccount.WITHDRAWAL_PAYMENT + ")" +
                                   "  order by csl_date, cul_member");

            // One row per security ledger line of a withdrawal transaction in the window. Each row
            // carries the negated cost basis and shares, the sale basis, the security name and the
            // member. Rows are ordered by date and then member.
            club.DB.Param(dbCommand, "@club", club.ID);
            club.DB.Param(dbCommand, "@start_date", StartDate);
            club.DB.Param(dbCommand, "@end_date", EndDate);

            // These hold one member group's running totals and the grand totals. A lastMember of 0
            // means no row has been written yet, so no subtotal is emitted before the first group.
            double memberTotStockWithdrawal = 0, memberTotSaleBasis = 0;
            int lastMember = 0;
            double totStockWithdrawal = 0, totSaleBasis = 0;

            using (IDataReader dr = dbCommand.ExecuteReader())
            {
                while (dr.Read())
                {
                    double StockWithdrawn = dr.IsDBNull(dr.GetOrdinal("StockWithdrawn")) ? 0 : (double)(decimal)dr["StockWithdrawn"];
                    double SharesWithdrawn = dr.IsDBNull(dr.GetOrdinal("SharesWithdrawn")) ? 0 : (double)(decimal)dr["SharesWithdrawn"];
                    double SaleBasis = dr.IsDBNull(dr.GetOrdinal("SaleBasis")) ? 0 : (double)(decimal)dr["SaleBasis"];
                    // Security names are cut to 15 characters before going into the i23 row.
                    string csl_security = (string)dr["SecurityName"];
                    if (csl_security.Length > 15)
                        csl_security = csl_security.Substring(0, 15);

                    int member = (int)dr["Member"];
                    DateTime csl_date = (DateTime)dr["csl_date"];

                    // only record those that are actually selling, not buying moving between tax lots
                    if (SharesWithdrawn != 0)
                    {
                        // show a grouping by total for the members
                        if (lastMember != 0 && lastMember != member)
                        {
                            // A subtotal is emitted when the member changes from the previous
                            // written row. Because rows sort by date first, one member can form
                            // several groups. Example: rows (day 1, member 5), (day 1, member 7),
                            // (day 2, member 5) give subtotals after member 5, after member 7, and
                            // then for member 5 again.
                            i1065.i23.addRecord("", "Total", Format.Financial(memberTotStockWithdrawal), "", "", Format.Financial(memberTotSaleBasis));
                            i1065.i23.addRecord("", "", "", "", "", "");
                            memberTotStockWithdrawal = memberTotSaleBasis = 0;
                        }
                        lastMember = member;

                        // find the user
                        DistMember distMember = new DistMember("Member", "#"+member);
                        // The placeholder is replaced by the map's entry when one exists, so the
                        // printed name matches the withdrawal list above.
                        if (Members.ContainsKey(member))
                            distMember = (DistMember)Members[member];

                        i1065.i23.addRecord(csl_date.ToShortDateString(), distMember.FirstName + " " + distMember.LastName, Format.Financial(StockWithdrawn), Format.Financial(SharesWithdrawn), csl_security, Format.Financial(SaleBasis));

                        memberTotStockWithdrawal += StockWithdrawn;
                        memberTotSaleBasis += SaleBasis;
                        totStockWithdrawal += StockWithdrawn;
                        totSaleBasis += SaleBasis;
                    }
                }
            }
            // Closes the last member's group with its subtotal, then adds the grand total. Nothing
            // is appended when no row had nonzero shares.
            if (i1065.i23.records.Count > 0)
            {
                i1065.i23.addRecord("", "Total", Format.Financial(memberTotStockWithdrawal), "", "", Format.Financial(memberTotSaleBasis));
                i1065.i23.addRecord("", "", "", "", "", "");
                i1065.i23.addRecord("", "Grand Total", Format.Financial(totStockWithdrawal), "", "", Format.Financial(totSaleBasis));
            }

            // foreign taxes paid
            dbCommand = club.DB.Cmd("select I.cin_amount," +
                                    "       (select sum(cin_amount) from " + club.DB.Prefix + "ica_income I2 where I2.cin_club=@club and I2.cin_date=I.cin_date and I2.cin_security=I.cin_security and I2.cin_type=" + TAccount.DIST_DIVIDEND + ") as AdditionalForTax " +
                                   " from " + club.DB.Prefix + "ICA_INCOME I " +
                                   "  where I.cin_club =       @club and " +
                                   "        I.cin_date >=      @start_date and " +
                                   "        I.cin_date <       @end_date " +
                                   "   and " +
                                   "        I.cin_type = " + TAccount.DIST_FOREIGN_TAX
                                   );

            // For each foreign-tax income row in the window, the correlated subquery sums the
            // club's DIST_DIVIDEND income for the same security on the same date. Example: a
            // foreign tax of 3 and a same-day dividend of 20 on that security add 23 to
            // TotalForTax.
            club.DB.Param(dbCommand, "@club", club.ID);
            club.DB.Param(dbCommand, "@start_date", StartDate);
            club.DB.Param(dbCommand, "@end_date", EndDate);

            using (IDataReader dr = dbCommand.ExecuteReader())
            {
                while (dr.Read())
                {
                    TotalForTax += (double)(decimal)dr["cin_amount"];
                    // The subquery gives NULL when no dividend matches, and then only the tax
                    // amount is added.
                    if (!dr.IsDBNull(dr.GetOrdinal("AdditionalForTax")))
                        TotalForTax += (double)(decimal)dr["AdditionalForTax"];
                }
            }

            // expenses show stuff that is noted as deducatble
            dbCommand = club.DB.Cmd("select cex_amount," +
                                    "       cex_date," +
                                    "       ctx_user_remarks" +
                                   "  from " + club.DB.Prefix + "ICA_EXPENSE E " +
                                    " inner join " + club.DB.Prefix + "ICA_TRANSACTION T on E.cex_club=T.ctx_club and E.cex_transaction=T.ctx_id and E.cex_date=T.ctx_date" +
                                   "  where cex_club =       @club and " +
                                   "        cex_date >=      @start_date and " +
                                   "        cex_date <       @end_date " +
                                   "   and " +
                                   "        cex_is_deductable <> 0 " +
                                   "   and " +
                                   "        ctx_type = " + TAccount.EXPENSE +
                                   " union all " +
                                   "select ctr_service_charge," +
                                   "       ctr_date," +
                                   "       ctx_user_remarks" +
                                   "  from " + club.DB.Prefix + "ICA_TRADE TR " +
                                    " inner join " + club.DB.Prefix + "ICA_TRANSACTION T on TR.ctr_club=T.ctx_club and TR.ctr_transaction=T.ctx_id and TR.ctr_date=T.ctx_date" +
                                   "  where ctr_club =       @club and " +
                                   "        ctr_date >=      @start_date and " +
                                   "        ctr_date <       @end_date " +
                                   "   and " +
                                   "        ctx_type in (" + TAccount.DRIP_BUY + "," + TAccount.BUY_SECURITY + ") and " +
                                   "        ctr_service_charge_is_expense<>0 and " +
                                   "        ctr_service_charge<>0 " +
                                   "  order by 2"
                                   );

            // The UNION ALL combines deductible expense rows with nonzero service charges on DRIP
            // or buy trades that are flagged as expenses. The result columns take the first
            // branch's names, and ORDER BY 2 sorts on the date column.
            club.DB.Param(dbCommand, "@club", club.ID);
            club.DB.Param(dbCommand, "@start_date", StartDate);
            club.DB.Param(dbCommand, "@end_date", EndDate);

            double tot = 0;
            using (IDataReader dr = dbCommand.ExecuteReader())
            {
                while (dr.Read())
                {
                    // Rows from the trade branch are read through the expense branch's column
                    // names, because those names label the combined result.
                    double amount = (double)(decimal)dr["cex_amount"];
                    DateTime date = (DateTime)dr["cex_date"];
                    string comment = (string)dr["ctx_user_remarks"];
                    // Remarks longer than 45 characters are cut to fit the i10 row.
                    if (comment.Length > 45)
                        comment = comment.Substring(0, 45);

                    i1065.i10.addRecord(date.ToShortDateString(), comment, Format.Financial(amount));
                    tot += amount;
                }
            }
            // The separator and total rows are only added when an expense row exists. tot covers
            // both union branches.
            if (i1065.i10.records.Count > 0)
            {
                i1065.i10.addRecord("", "", "");
                i1065.i10.addRecord("", "Total", Format.Financial(tot));
            }


            // other income to report on the 1040
            dbCommand = club.DB.Cmd("select cin_amount," +
                                    "       cin_date," +
                                    "       ctx_user_remarks" +
                                   "  from " + club.DB.Prefix + "ICA_INCOME I " +
                                   " inner join " + club.DB.Prefix + "ICA_TRANSACTION T on I.cin_club=T.ctx_club and I.cin_transaction=T.ctx_id and I.cin_date=T.ctx_date" +
                                   "  where cin_club =       @club and " +
                                   "        cin_date >=      @start_date and " +
                                   "        cin_date <       @end_date " +
                                   "   and " +
                                   "        cin_type = " + TAccount.DIST_INCOME
                                   );

            // Income rows of type DIST_INCOME in the window become dated rows in the i4f list,
            // each labelled with its transaction's remarks.
            club.DB.Param(dbCommand, "@club", club.ID);
            club.DB.Param(dbCommand, "@start_date", StartDate);
            club.DB.Param(dbCommand, "@end_date", EndDate);

            // tot is reused from the expense step, so it must be reset before this sum.
            tot = 0;
            using (IDataReader dr = dbCommand.ExecuteReader())
            {
                while (dr.Read())
                {
                    double amount = (double)(decimal)dr["cin_amount"];
                    DateTime date = (DateTime)dr["cin_date"];
                    string comment = (string)dr["ctx_user_remarks"];
                    if (comment.Length > 45)
                        comment = comment.Substring(0, 45);

                    i1065.i4f.addRecord(date.ToShortDateString(), comment, Format.Financial(amount));
                    tot += amount;
                }
            }
            if (i1065.i4f.records.Count > 0)
            {
                i1065.i4f.addRecord("", "", "");
                i1065.i4f.addRecord("", "Total", Format.Financial(tot));
            }

            /******************************************
                Unit totals
             */

            double StartDateValue = AccountingBusinessLogic.GetUnitValue(club, StartDate.AddDays(-1), true);
            // Both unit values are taken one day before their bound. They are used only to turn
            // liability amounts into units in the two adjustment steps below.
            double EndDateValue = AccountingBusinessLogic.GetUnitValue(club, EndDate.AddDays(-1), true);
       
            // capture start of year values, by member
            dbCommand = club.DB.Cmd("select cul_member, " +
                                   "       sum(cul_units) as units " +
                                   "  from " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
                                   "  where cul_club =       @club and " +
                                   "        cul_date <      @start_date " +
                                   " group by cul_member " 
                                   );

            // Units are summed over ledger rows strictly before StartDate. Ids not in the Members
            // map are ignored, and their units do not enter totalStartUnits.
            club.DB.Param(dbCommand, "@club", club.ID);
            club.DB.Param(dbCommand, "@start_date", StartDate);

            using (IDataReader dr = dbCommand.ExecuteReader())
            {
                while (dr.Read())
                {
                    double units = dr.IsDBNull(dr.GetOrdinal("units")) ? 0 : (double)(decimal)dr["units"];
                    int member = (int)dr["cul_member"];

                    if (Members.ContainsKey(member))
                    {
                        DistMember distMember = (DistMember)Members[member];
                        // Both start figures begin equal. Only the "PlusAnnounced" figure is then
                        // adjusted by the liability step that follows.
                        distMember.StartUnits = distMember.StartUnitsPlusAnnounced = units;
                        totalStartUnits += units;
                    }
                }
            }
            // The adjusted club total starts from the plain total and is reduced alongside each
            // member below.
            totalStartUnitsPlusAnnounced = totalStartUnits;
            dbCommand = club.DB.Cmd("select cll_member as member_id, " +
                                   "       sum(cll_amount) as amount  " +
                                   "  from   " + club.DB.Prefix + "ica_liability_ledger  " +
                                   "  where  cll_date<@start_date and " +
                                   "         cll_club=@club " +
                                   "  group by cll_member " +
                                   "");
            // This sums each member's liability ledger amounts dated strictly before StartDate.
            club.DB.Param(dbCommand, "@start_date", StartDate);
            club.DB.Param(dbCommand, "@club", club.ID);

            using (IDataReader dr = dbCommand.ExecuteReader())
            {
                while (dr.Read())
                {
                    double amount = 0;
                    if (!dr.IsDBNull(dr.GetOrdinal("amount")))
                    {
                        amount = (double)(decimal)dr["amount"];
                    }
                    int member = (int)dr["member_id"];

                    // Zero sums and members absent from the map are skipped, so the club total
                    // moves only with entries it has a member for.
                    if (amount != 0 && Members.ContainsKey(member))
                    {
                        DistMember distMember = (DistMember)Members[member];
                        // The amount is divided by the unit value to convert it to units. Example:
                        // a liability sum of 500 at a StartDateValue of 12.5 removes 40 units from
                        // the member and from the club total. The zero check keeps the division
                        // from producing an infinite result.
                        if (StartDateValue != 0)
                        {
                            distMember.StartUnitsPlusAnnounced -= amount / StartDateValue;
                            totalStartUnitsPlusAnnounced -= amount / StartDateValue;
                        }
                    }
                }
            }

            // capture end of year values, by member
            dbCommand = club.DB.Cmd("select cul_member, " +
                                   "       sum(cul_units) as units " +
                                   "  from " + club.DB.Prefix + "ICA_UNIT_LEDGER " +
                                   "  where cul_club =       @club and " +
                                   "        cul_date <=      @end_date " +
                                   " group by cul_member "
                                   );

            // End units include ledger rows dated on EndDate. As with the start units, only
            // members in the map are counted.
            club.DB.Param(dbCommand, "@club", club.ID);
            club.DB.Param(dbCommand, "@end_date", EndDate);

            using (IDataReader dr = dbCommand.ExecuteReader())
            {
                while (dr.Read())
                {
                    double units = dr.IsDBNull(dr.GetOrdinal("units")) ? 0 : (double)(decimal)dr["units"];
                    int member = (int)dr["cul_member"];

                    if (Members.ContainsKey(member))
                    {
                        DistMember distMember = (DistMember)Members[member];
                        distMember.EndUnits = distMember.EndUnitsPlusAnnounced = units;
                        totalEndUnits += units;
                    }
                }
            }
            // The adjusted end total starts equal to the plain end total, as the start total did.
            totalEndUnitsPlusAnnounced = totalEndUnits;
            dbCommand = club.DB.Cmd("select cll_member as member_id, " +
                                    "       sum(cll_amount) as amount  " +
                                    "  from   " + club.DB.Prefix + "ica_liability_ledger  " +
                                    "  where  cll_date<@end_date and " +
                                    "         cll_club=@club " +
                                    "  group by cll_member " +
                                    "");
            // Liabilities here are dated strictly before EndDate, while the end units above
            // include EndDate itself.
            club.DB.Param(dbCommand, "@end_date", EndDate);
            club.DB.Param(dbCommand, "@club", club.ID);

            using (IDataReader dr = dbCommand.ExecuteReader())
            {
                while (dr.Read())
                {
                    double amount = 0;
                    if (!dr.IsDBNull(dr.GetOrdinal("amount")))
                    {
                        amount = (double)(decimal)dr["amount"];
                    }
                    int member = (int)dr["member_id"];

                    if (amount != 0 && Members.ContainsKey(member))
                    {
                        DistMember distMember = (DistMember)Members[member];

                        // Example: a liability sum of 300 at an EndDateValue of 15 removes 20
                        // units from EndUnitsPlusAnnounced and from the club's adjusted end total.
                        if (EndDateValue != 0)
                        {
                            distMember.EndUnitsPlusAnnounced -= amount / EndDateValue;
                            totalEndUnitsPlusAnnounced -= amount / EndDateValue;
                        }
                    }
                }
            }

            /******************************************
                Short and long term sale total, based upon sales that were closed, since we
                want Schedule D. Don't bother with the cash withdrawals, because we don't need
                those to report Schedule D for cash transactions
             */

            dbCommand = club.DB.Cmd("select cse_symbol, " +
                                   "       cse_name, " +
                                   "       ctl_tax_date, " +
                                   "       csl_date, " +
                                   "       -csl_cost_basis as csl_cost_basis, " +
                                   "       csl_sale_basis, " +
                                   "       -csl_shares as csl_shares, " +
                                   "       csl_cost_basis+csl_sale_basis as gain" +
                                   " FROM (ICA_SECURITY AS S INNER JOIN (ICA_TRANSACTION AS T INNER JOIN ICA_SECURITY_LEDGER AS SL ON (T.ctx_id = SL.csl_transaction) AND (T.ctx_date = SL.csl_date) AND (T.ctx_club = SL.csl_club)) ON (S.cse_id = SL.csl_security) AND (S.cse_club = SL.csl_club)) INNER JOIN ICA_TAX_LOT_DATE AS TL ON (SL.csl_tax_lot = TL.ctl_id) AND (SL.csl_club = TL.ctl_club)" +
                                   "   where csl_club =       @club and " +
                                   "         csl_date >=      @start_date and " +
                                   "         csl_date <       @end_date " +
                                   "   and " +
                                   "         (ctx_type = " + TAccount.SELL_SECURITY + " or csl_type=1) " +
                                   " order by csl_date, csl_security, csl_tax_lot"
                                   );

            // Rows are security ledger lines in the window that belong to sell transactions or
            // have csl_type 1, joined to their tax lot date. The cost basis and shares are
            // negated. gain is the raw cost basis plus the sale basis.
            club.DB.Param(dbCommand, "@club", club.ID);
            club.DB.Param(dbCommand, "@start_date", StartDate);
            club.DB.Param(dbCommand, "@end_date", EndDate);

            // These are the short-term and long-term gain sums that feed the Schedule D summary
            // fields.
            double totalShortSale = 0, totalLongSale = 0;
            using (IDataReader dr = dbCommand.ExecuteReader())
            {
                while (dr.Read())
                {
                    string cse_symbol = (string)dr["cse_symbol"];
                    string cse_name = (string)dr["cse_name"];
                    // Security names are cut to 18 characters for the Schedule D rows.
                    if (cse_name.Length > 18)
                        cse_name = cse_name.Substring(0, 18);
                    DateTime ctl_tax_date = (DateTime)dr["ctl_tax_date"];
                    DateTime csl_date = (DateTime)dr["csl_date"];

                    double csl_cost_basis = dr.IsDBNull(dr.GetOrdinal("csl_cost_basis")) ? 0 : (double)(decimal)dr["csl_cost_basis"];
                    double csl_sale_basis = (double)(decimal)dr["csl_sale_basis"];
                    double csl_shares = (double)(decimal)dr["csl_shares"];
                    // If the SQL gain is NULL (a NULL cost basis), it is rebuilt from the values
                    // read. Example: a raw cost basis of -100 and a sale basis of 150 give 50
                    // either way. With a NULL cost basis the fallback yields the sale basis, 150.
                    double gain = dr.IsDBNull(dr.GetOrdinal("gain")) ? csl_sale_basis - csl_cost_basis : (double)(decimal)dr["gain"];
                    // Main.Get_Gain_Type classifies the row from its sale date, tax lot date and
                    // gain. The result is compared only against the short-term and long-term
                    // constants below.
                    int lt_type = Main.Get_Gain_Type(csl_date, ctl_tax_date, gain);

                    // only record transactions that had shares sold, otherwise they are just a mixture of
                    // tax lots (buy security) and represent a grand total of zero (and won't help fill our tax fields).
                    if (csl_shares != 0)
                    {
                        // With California taxes every sold lot is treated as long term, so no
                        // short-term rows or totals are produced.
                        if (californiaTaxes)
                            lt_type = TAccount.DIST_US_LTCG;

                        // A classification other than short term or long term drops the row from
                        // both the records and the totals.
                        if (lt_type == TAccount.DIST_US_STCG)
                        {
                            SchedD.addStcgRecord(cse_name, ctl_tax_date.ToShortDateString(), csl_date.ToShortDateString(), Format.Financial(csl_sale_basis), Format.Financial(csl_cost_basis), Format.Financial(gain));
                            totalShortSale += gain;
                        }
                        else if (lt_type == TAccount.DIST_US_LTCG)
                        {
                            SchedD.addLtcgRecord(cse_name, ctl_tax_date.ToShortDateString(), csl_date.ToShortDateString(), Format.Financial(csl_sale_basis), Format.Financial(csl_cost_basis), Format.Financial(gain));
                            totalLongSale += gain;
                        }
                    }
                }

                // if there are more than 4 lines, save on space and just place the security in the box
                if (!californiaTaxes)
                {
                    // Beyond four rows, three blank rows, a "See attachment" row carrying the
                    // total, a blank row and a TOTAL row are appended. The last two use the
                    // shorter addStcgRecord overload.
                    if (SchedD.stcgRecords.Count > 4)
                    {
                        SchedD.addStcgRecord("", "", "", "", "", "", 0);
                        SchedD.addStcgRecord("", "", "", "", "", "", 0);
                        SchedD.addStcgRecord("", "", "", "", "", "", 0);
                        SchedD.addStcgRecord("See", "attachment", "", "", "", Format.Financial(totalShortSale), 0);
                        SchedD.addStcgRecord("", "", "", "", "", "");
                        SchedD.addStcgRecord("TOTAL", "", "", "", "", Format.Financial(totalShortSale));
                    }

                    if (SchedD.ltcgRecords.Count > 4)
                    {
                        SchedD.addLtcgRecord("", "", "", "", "", "", 0);
                        SchedD.addLtcgRecord("", "", "", "", "", "", 0);
                        SchedD.addLtcgRecord("", "", "", "", "", "", 0);
                        SchedD.addLtcgRecord("See", "attachment", "", "", "", Format.Financial(totalLongSale), 0);
                        SchedD.addLtcgRecord("", "", "", "", "", "");
                        SchedD.addLtcgRecord("TOTAL", "", "", "", "", Format.Financial(totalLongSale));
                    }
                    // In the non-California case, capital gain distributions are folded into the
                    // long-term summary figure.
                    SchedD.ltcg_all = Format.Financial(totalLongSale + cashDist);
                }
                else
                {
                    // For California, ltcg_all holds only sale gains, and gains_all adds the
                    // capital gain distributions. The TOTAL rows are appended whenever any
                    // long-term row exists.
                    SchedD.ltcg_all = Format.Financial(totalLongSale);
                    SchedD.gains_all = Format.Financial(totalLongSale + cashDist);
                    if (SchedD.ltcgRecords.Count > 0)
                    {
                        SchedD.addLtcgRecord("", "", "", "", "", "");
                        SchedD.addLtcgRecord("TOTAL", "", "", "", "", Format.Financial(totalLongSale));
                    }
                }
                // These two fields are set in both branches. With California taxes, stcg_all is
                // always 0 because no row is classed short term.
                SchedD.stcg_all = Format.Financial(totalShortSale);
                SchedD.gain_dis = Format.Financial(cashDist);
            }
            /**************************************
                 *   Used for W4a updates, see if a member withdrew in the past year
                 */
            dbCommand = club.DB.Cmd("SELECT cll_date, " +
                                        "                                       ctx_date,  " +
                                        "                                       cwd_payment_transaction, " +
                                        "                                       cwd_member " +
                                        "                                FROM (ICA_TRANSACTION AS T LEFT JOIN ICA_LIABILITY_LEDGER AS LL ON (T.ctx_id = LL.cll_transaction) AND (T.ctx_date = LL.cll_date) AND (T.ctx_club = LL.cll_club)) INNER JOIN ICA_WITHDRAWAL AS W ON (T.ctx_id = W.cwd_transaction) AND (T.ctx_date = W.cwd_date) AND (T.ctx_club = W.cwd_club) " +
                                        " WHERE (T.ctx_club = @club) AND " +
                                        "                        (T.ctx_type = " + TAccount.WITHDRAWAL_VALUE + ")");

            // The query has no date filter: every WITHDRAWAL_VALUE transaction of the club is
            // read. Any liability row of the same transaction is LEFT JOINed, so cll_date is NULL
            // when there is none.
            club.DB.Param(dbCommand, "@club", club.ID);
            using (IDataReader dr = dbCommand.ExecuteReader())
            {
                while (dr.Read())
                {
                    DateTime ctx_date = (DateTime)dr["ctx_date"];
                    int cwd_member = (int)dr["cwd_member"];

                    // d falls back to the transaction date. postPaid is true only when a liability
                    // row was found, and d then takes that row's date.
                    DateTime d = ctx_date;
                    bool postPaid = false;
                    if (!(dr.IsDBNull(dr.GetOrdinal("cll_date"))))
                    {
                        d = (DateTime)dr["cll_date"];
                        postPaid = true;
                    }
                    // Withdrawn is cleared when there is no liability row, or when the transaction
                    // falls in StartDate's year but its liability is dated in another year.
                    // Example: a transaction in the report year with a liability in the following
                    // year qualifies. A liability in the same year does not.
                    if ((ctx_date.Year == StartDate.Year && d.Year != ctx_date.Year) || !postPaid)
                    {
                        // Members is indexed directly here. A withdrawing member who was never
                        // added to the map is not in this report and is skipped.
                        DistMember member = (DistMember)Members[cwd_member];
                        if (member != null)
                            member.Withdrawn = false;
                    }
                }
            }
        }

        /// <summary>
        /// Sums the amounts of all Allocations entries of one type across every member. It returns
        /// 0 when Load has not run or no entry has that type.
        /// </summary>
        double GetDistributionTotal(int DistType)
        {
            double amount = 0;
            foreach (CDistRecord dr in Allocations)
            {
                if (dr.type == DistType)
                    amount += dr.amount;
            }
            return amount;
        }

        /// <summary>
        /// Same as GetDistributionTotal but also filtered by member id. An unknown member or type
        /// yields 0.
        /// </summary>
        double GetMemberAllocation(int Member, int DistType)
        {
            double amount = 0;
            foreach (CDistRecord dr in Allocations)
            {
                if (dr.type == DistType && dr.member == Member)
                    amount += dr.amount;
            }
            return amount;
        }

        /******************************************
         *      Determines whether there is a withdrawal for the year or not, used for 
         *      printing W4a forms.
         */

        public bool IsThereAWithdrawalThisYear()
        {
            IDbCommand dbCommand;

            // The window excludes StartDate and includes EndDate, the same bounds as the
            // distribution query in Load. The count covers both withdrawal transaction types used
            // there.
            dbCommand = club.DB.Cmd("select count(*) as num_of_withd " +
                                   "   from " + club.DB.Prefix + "ICA_TRANSACTION " +
                                   "  where ctx_club =       @club and " +
                                   "             ctx_date >       @start_date and " +
                                   "             ctx_date <=      @end_date and " +
                                   "             ctx_type in (" + TAccount.WITHDRAWAL + "," + TAccount.WITHDRAWAL_PAYMENT + ")");
            club.DB.Param(dbCommand, "@club", club.ID);
            club.DB.Param(dbCommand, "@start_date", StartDate);
            club.DB.Param(dbCommand, "@end_date", EndDate);

            int withdrawalCount = 0;
            using (IDataReader dr = dbCommand.ExecuteReader())
            {
                while (dr.Read())
                {
                    // count(*) always returns exactly one row, so withdrawalCount is always set. The cast to
                    // int assumes the provider returns a 32-bit count.
                    withdrawalCount = (int)dr["num_of_withd"];
                }
            }
            // Any withdrawal transaction in the window, of either type, makes this true.
            if (withdrawalCount > 0)
                return true;
            return false;
        }
    }
}
