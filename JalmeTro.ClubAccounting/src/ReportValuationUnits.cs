/*
 * Builds a per-member unit valuation report for one club over a date range. CalculateReport reads
 * the club's unit-ledger rows up to the end date, in date and transaction order. Each row that is
 * not a petty-cash deposit becomes a CTransaction whose paid-in and cost figures come from joined
 * withdrawal and sale data. Rows dated before the start date are folded into the member's CTotal
 * starting figures, and later rows go into Transactions, which is then sorted. Each member's
 * ending value is ending units times the unit value on the end date. CalculateReport adds to both
 * collections without clearing them, so a second call on the same instance accumulates.
 */
using System;
using System.Collections;
using System.Data;

namespace JalmeTro.ClubAccounting
{
    public class ReportValuationUnits : Report
    {
        /// <summary>
        /// One processed ledger row. It sorts by Date and then ID, the same order the query returns
        /// rows in.
        /// </summary>
        public class CTransaction : IComparable
        {
            public DateTime Date = DateTime.Now;
            public int ID;
            public int Type;
            public double Units;
            public double PaidIn;
            public double ThisDate;
            public double PIPE;
            public int MemberID;

            public CTransaction()
            {
            }

            /// <summary>
            /// An earlier date sorts first, and rows on the same date fall back to the transaction
            /// ID, so the order is fully defined after post-earnings dates are shifted.
            /// </summary>
            public int CompareTo(object obj)
            {
                CTransaction sourceC = this;
                CTransaction tagC = obj as CTransaction;

                if (sourceC.Date != tagC.Date) //dates are not equal
                    return sourceC.Date.CompareTo(tagC.Date);
                else
                    return sourceC.ID.CompareTo(tagC.ID);
            }
        }
        /// <summary>
        /// Running totals for one member, stored in MemberBalance. The Starting fields sum rows
        /// dated before StartDate, EndingUnits sums every included row, and EndingValue is filled
        /// in only after all rows are read.
        /// </summary>
        public class CTotal
        {
            public double StartingUnits;
            public double EndingUnits;
            public double EndingValue;
            public double StartingPIPE;
            public double StartingPaidIn;
        }
        /// <summary>
        /// Starts with empty collections that CalculateReport fills.
        /// </summary>
        public ReportValuationUnits(Club club)
            : base(club)
        {
            this.club = club;
            Transactions = new ArrayList();
            MemberBalance = new Hashtable();
        }

        public static int C_AllMembers = -3;
        public static int C_InactiveMembers = -2;
        public static int C_ActiveMembers = -1;

        /// <summary>
        /// CTransaction rows dated on or after StartDate, sorted by date then ID once
        /// CalculateReport finishes.
        /// </summary>
        public ArrayList Transactions;
        /// <summary>
        /// Keyed by the member ID as a decimal string (from Int32.ToString), so every row for a
        /// member maps to the same CTotal.
        /// </summary>
        public Hashtable MemberBalance;

        /// <summary>
        /// Uses online quotes and shows no progress.
        /// </summary>
        public bool CalculateReport(DateTime StartDate, DateTime EndDate)
        {
            return CalculateReport(StartDate, EndDate, true);
        }
        /// <summary>
        /// Shows no progress.
        /// </summary>
        public bool CalculateReport(DateTime StartDate, DateTime EndDate, bool UseOnlineQuotes)
        {
            return CalculateReport(StartDate, EndDate, UseOnlineQuotes, null);
        }
        /// <summary>
        /// Returns true whenever it completes; errors from the database or the unit-value lookup
        /// propagate to the caller.
        /// </summary>
        public bool CalculateReport(DateTime StartDate, DateTime EndDate, bool UseOnlineQuotes, IProgressHandler progressForm)
        {
            bool showProgress = progressForm != null;
            JalmeTro.Data.DataSource DB = club.DB;
            IDataReader Results;
            IDbCommand SqlCommand;
            double progressLeft;
            int transactionCount;
            // We will get all transactions up to and including the end date.
            // Then we add transactions to the MemberBalance and
            // Transactions collections, depending on the date they occurred.
            SqlCommand = DB.Cmd(
                " select cul_transaction as ID,                                 " +
                "        cul_date as DateStamp,                                 " +
                "        cul_units as Units,                                    " +
                "        cul_cost_basis as PIPE_CB,                             " +
                "        ctx_type as Type,                                      " +
                "        W.cwd_cash_amount as CashWithdrawn,                    " +
                "        W.cwd_flat_fee as FlatFee,                             " +
                "        W.cwd_cash_percent_penalty as PercentPenalty,          " +
                "        W2.cwd_cash_amount as CashWithdrawn2,                  " +
                "        W2.cwd_flat_fee as FlatFee2,                           " +
                "        W2.cwd_cash_percent_penalty as PercentPenalty2,        " +
                "        sum(-csl_sale_basis) as SaleBasis,                     " +
                "        cul_member as MemberID                          " +
                "  FROM  ((" + club.DB.Prefix + "ICA_WITHDRAWAL AS W     " +
                "  RIGHT JOIN (" + club.DB.Prefix + "ICA_TRANSACTION AS T    " +
                "  INNER JOIN " + club.DB.Prefix + "ICA_UNIT_LEDGER AS UL    " +
                "  ON (T.ctx_id = UL.cul_transaction) AND                    " +
                "     (T.ctx_club = UL.cul_club))                            " +
                "  ON (W.cwd_transaction = T.ctx_id) AND                     " +
                "     (W.cwd_club = T.ctx_club))                             " +
                "  LEFT JOIN " + club.DB.Prefix + "ICA_SECURITY_LEDGER AS SL          " +
                "  ON (T.ctx_id = SL.csl_transaction) AND                    " +
                "     (T.ctx_club = SL.csl_club))                            " +
                "  LEFT JOIN " + club.DB.Prefix + "ICA_WITHDRAWAL AS W2               " +
                "  ON (T.ctx_id =W2.cwd_payment_transaction) AND             " +
                "     (T.ctx_club =W2.cwd_club)                              " +
                "  where cul_club  = @club                                            " +
                "  and (cul_date <= @end_date or (cul_date=@end_date_plus_one" +
                " and ctx_type="+TAccount.POST_EARNINGS+" ) )"+
                "  group by cul_transaction, cul_date, cul_units, cul_cost_basis,     " +
                "           ctx_type, W.cwd_cash_amount, W.cwd_flat_fee,               " +
                "           W.cwd_cash_percent_penalty, W2.cwd_cash_amount,            " +
                "           W2.cwd_flat_fee, W2.cwd_cash_percent_penalty,              " +
                "           cul_member                                        " +
                "  order by cul_date, cul_transaction                               "
                    );
            // The day-after parameter lets post-earnings rows stored on the day after EndDate join
            // the result. For example, with EndDate Dec 31, an earnings row dated Jan 1 is read
            // and later moved back to Dec 31.
            club.DB.Param(SqlCommand, "@club", club.ID);
            club.DB.Param(SqlCommand, "@end_date", EndDate);
            club.DB.Param(SqlCommand, "@end_date_plus_one", EndDate.AddDays(1));
            // Progress uses 0.05 up front and a 0.40 share handed out while reading, with the
            // remainder reported after the loop.
            if (showProgress)
                progressForm.Progress(0.05, "Retrieving club transactions; please be patient ...");
            // progressLeft is the unreported part of the 0.40 share: 80 reports of 0.005 (800 rows
            // at one report per 10 rows) use it up.
            progressLeft = 0.40;
            transactionCount = 0;
            using (Results = SqlCommand.ExecuteReader())
            {
                // Ordinals are resolved once so the loop reads each column by index.
                int idColumn = Results.GetOrdinal("ID");
                int dateStampColumn = Results.GetOrdinal("DateStamp");
                int unitValueColumn = Results.GetOrdinal("PIPE_CB");
                int cashPaidColumn = Results.GetOrdinal("CashWithdrawn");
                int flatFeeColumn = Results.GetOrdinal("FlatFee");
                int percentPenaltyColumn = Results.GetOrdinal("PercentPenalty");

                int cashPaidColumn2 = Results.GetOrdinal("CashWithdrawn2");
                int flatFeeColumn2 = Results.GetOrdinal("FlatFee2");
                int percentPenaltyColumn2 = Results.GetOrdinal("PercentPenalty2");

                int saleBasisCol = Results.GetOrdinal("SaleBasis");
                int memberIDCol = Results.GetOrdinal("MemberID");
                int typeIDCol = Results.GetOrdinal("Type");
                int unitsColumn = Results.GetOrdinal("Units");
                string memberID;
                int type;
                
                while (Results.Read())
                {
                    // Converted to a string so it matches the Hashtable keys.
                    memberID = Results.GetInt32(memberIDCol).ToString();
                    // The type column is read as a byte, so ctx_type must come back as a
                    // byte-sized value.
                    type = Results.GetByte(typeIDCol);
                    // Petty-cash deposits are skipped entirely: they add no units, create no
                    // totals or transactions, and do not advance the progress count.
                    if (type != TAccount.DEPOSIT_PETTY_CASH)
                    {
                        double totalUnits = (double)Results.GetDecimal(unitsColumn);
                        // A member's first row creates that member's totals entry.
                        if (!MemberBalance.ContainsKey(memberID))
                        {
                            CTotal total = new CTotal();
                            MemberBalance.Add(memberID, total);
                        }
                        CTotal memberTotal = (CTotal)MemberBalance[memberID];
                        // Ending units count every row through the end date, whether or not it
                        // falls before StartDate.
                        memberTotal.EndingUnits += totalUnits;
                        CTransaction t = new CTransaction();
                        t.Date = Results.GetDateTime(dateStampColumn);
                        t.ID = Results.GetInt32(idColumn);
                        // A null cost basis counts as 0.
                        t.PIPE = Results.IsDBNull(unitValueColumn) ? 0 : (double)Results.GetDecimal(unitValueColumn);
                        t.Type = type;
                        t.Units = (double)Results.GetDecimal(unitsColumn);
                        t.MemberID = Results.GetInt32(memberIDCol);
                        // NOTE: This is a kluge to fix reports that combine immediately before year-end with immediately into new year.
                        // Really, earnings are kept all year, but now they should occur on December 31 of one year and January 1 of the next year.
                        // The clubs used to post earnings on December 31 of the current year.  However, because reports now
                        // include the year data, the cut-off date is removed from the record for purposes of the report.
                        // This date is stored in the database as December 31, but is really December 31 of the new year.
                        if (type == TAccount.POST_EARNINGS)
                        {
                            // A Jan 1 earnings row is treated as Dec 31 of the prior year. With
                            // StartDate Jan 1, the shift puts that row before the start date, so
                            // it lands in the starting totals.
                            if (t.Date.Month == 1 && t.Date.Day == 1)
                            {
                                t.Date = t.Date.AddDays(-1);
                            }
                        }
                        // Need to extract and estimate the transaction's before and after effect
                        // on the amount paid in for the club   
                        if (type == TAccount.WITHDRAWAL) //unit liquidation withdrawal
                        {
                            // A unit-liquidation withdrawal reads the W columns, which join
                            // withdrawals recorded on this transaction. The payment branch below
                            // reads W2 instead, which joins withdrawals whose payment transaction
                            // is this one.
                            double Percent = Results.IsDBNull(percentPenaltyColumn) ? 
                                    0 : (double)Results.GetDecimal(percentPenaltyColumn); // Penalty in percentage
                            // A 100% penalty would divide by zero, so the cost basis is used
                            // instead. Otherwise cash, fee and sale basis are grossed up by the
                            // penalty. For example, cash 900, fee 10, sale basis 90 and penalty
                            // 0.1 give -(1000)/0.9 = -1111.11.
                            if (Percent == 1)
                                t.ThisDate = t.PIPE;   // during a withdrawal
                            else
                                t.ThisDate = -((Results.IsDBNull(cashPaidColumn) ? 0 : (double)Results.GetDecimal(cashPaidColumn)) +
                                        (Results.IsDBNull(flatFeeColumn) ? 0 : (double)Results.GetDecimal(flatFeeColumn)) +
                                         Math.Abs(Results.IsDBNull(saleBasisCol) ? 0 : (double)Results.GetDecimal(saleBasisCol)))
                                               / (1d - Percent);
                            // Paid-in leaves out the flat fee and the penalty. With the same
                            // numbers it is -(900 + 90) = -990.
                            t.PaidIn = -((Results.IsDBNull(cashPaidColumn) ? 0 : (double)Results.GetDecimal(cashPaidColumn)) +
                                         Math.Abs(Results.IsDBNull(saleBasisCol) ? 0 : (double)Results.GetDecimal(saleBasisCol)));
                        }
                        else
                        {
                            // Same calculation as the liquidation branch, using the W2 withdrawal
                            // columns.
                            if (type == TAccount.WITHDRAWAL_PAYMENT)   //cash withdrawal
                            {
                                double Percent = Results.IsDBNull(percentPenaltyColumn2) ? 
                                                    0 : (double)Results.GetDecimal(percentPenaltyColumn2); // Penalty in percentage
                                if (Percent == 1)
                                    t.ThisDate = t.PIPE;   // during a withdrawal
                                else
                                    t.ThisDate = -((Results.IsDBNull(cashPaidColumn2) ? 0 : (double)Results.GetDecimal(cashPaidColumn2)) +
                                            (Results.IsDBNull(flatFeeColumn2) ? 0 : (double)Results.GetDecimal(flatFeeColumn2)) +
                                             Math.Abs(Results.IsDBNull(saleBasisCol) ? 0 : (double)Results.GetDecimal(saleBasisCol)))
                                                   / (1d - Percent);
                                t.PaidIn = -((Results.IsDBNull(cashPaidColumn2) ? 0 : (double)Results.GetDecimal(cashPaidColumn2)) +
                                             Math.Abs(Results.IsDBNull(saleBasisCol) ? 0 : (double)Results.GetDecimal(saleBasisCol)));
                            }
                            else
                            {
                                // For every other type, the effect on the date is the cost basis
                                // itself.
                                t.ThisDate = t.PIPE;
                                // Earnings and gains change the value of the units but not the
                                // amount members paid in.
                                if (type == TAccount.POST_EARNINGS || type == TAccount.OPENING_BALANCE_EARNINGS ||
                                        type == TAccount.REALIZED_GAIN) //The amount paid in has not changed.
                                    t.PaidIn = 0;
                                else
                                    t.PaidIn = t.PIPE; //The amount paid in by new members.
                            }
                        }
                        // This test uses the date after the Jan 1 shift. Rows on or after
                        // StartDate never touch the Starting fields.
                        if (t.Date < StartDate)
                        {
                            memberTotal.StartingUnits += t.Units;
                            memberTotal.StartingPIPE += t.PIPE;
                            memberTotal.StartingPaidIn += t.PaidIn;
                        }
                        else
                        {
                            Transactions.Add(t);
                        }
                        // The counter only advances when progress is shown.
                        if (showProgress)
                        {
                            transactionCount++;
                            // Once the 0.40 share is used up, reports continue every 10 rows with
                            // 0 added.
                            if (progressLeft > 0 && transactionCount % 10 == 0)
                            {
                                progressForm.Progress(0.005, transactionCount.ToString() +
                                    " transactions processed ...");
                                progressLeft -= 0.005;
                            }
                            else if (transactionCount % 10 == 0)
                                progressForm.Progress(0, transactionCount.ToString() +
                                    " transactions processed ...");
                        }
                    }
                }
            }
            // Sorting restores date-then-ID order after shifted earnings rows have been moved onto
            // the previous day.
            Transactions.Sort();
            if (showProgress)
                progressForm.Progress(progressLeft+0.05, "Retrieving unit value " +
                    "and calculating member values...");
            // One unit value at EndDate is used for every member; UseOnlineQuotes is passed
            // through to decide whether online quotes are used.
            double Value=AccountingBusinessLogic.
                GetUnitValue(club, EndDate, false, true, UseOnlineQuotes);
            // Every member with any included row gets a value, including members whose rows all
            // fall before StartDate.
            foreach (CTotal memberData in MemberBalance.Values)
            {
                memberData.EndingValue = memberData.EndingUnits * Value;
            }
            return true;
        }
    }
}
