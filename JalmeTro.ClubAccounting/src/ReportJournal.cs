/*
 * Builds the club's journal report. Two grouped queries fill three lookup tables of summed ledger
 * bases, each keyed by transaction ID. A UNION query then returns transaction rows with one cash
 * amount each, ordered by date and then ID. Each row is sorted by transaction type into balance
 * fields, and into income and expense fields that are filled only for the requested year. Each
 * classified row adds to the end totals; rows dated before the start date also add to beg, and all
 * other rows are kept in Transactions. Posted earnings read the running end totals, so the row
 * order matters.
 */
using System;
using System.Collections;
using System.Data;

namespace JalmeTro.ClubAccounting
{
    /// <summary>
    /// This class represents the whole journal report.
    /// </summary>
    public class ReportJournal : Report
    {
        /// <summary>
        /// One journal line. The loader fills only the fields that fit the row's transaction type
        /// and leaves the others at zero, so summing a field over all lines gives the matching
        /// CTotal field.
        /// </summary>
        public class CTransaction
        {
            public int ID = 0; //transaction ID
            public int Type = 0; //transaction type
            public int IncType = 0; //income type
            public double ServiceCharge = 0; //service charge
            /// <summary>
            /// The loader treats any nonzero value as marked. For buys and DRIP buys dated on or
            /// after a fixed cutoff, the service charge is counted as an expense only when this is
            /// nonzero.
            /// </summary>
            public int ExpenseServiceCharge = 0; //1:Deductible; 2:Nondeductible; 0:not
            /// <summary>
            /// Read from the expense table's deductible flag through a left join, so it is 0 for
            /// rows with no expense record. The loader tests only for nonzero.
            /// </summary>
            public int DeductibleExpense = 0; //1:tax-deductible; 0:nondeductible
            /// <summary>
            /// Starts as the row's summed cash amount. For several types the loader moves it into
            /// another field and then sets it to 0, or recomputes it, so it is not always the
            /// ledger cash.
            /// </summary>
            public double Cash = 0.0; //membership cash balance
            public double Invested = 0.0; //membership invested cash
            public double Gain = 0.0; //earned gain
            public double PaidIn = 0.0; //paid-in money
            public double MiscReceived = 0.0; // other amounts received by member
            public double Expense = 0.0; // security expense
            public double ND_Expense = 0.0; // non-deductible expense
            public double UnrealizedGains = 0.0; // unrealized gains
            public double ForTax = 0.0; // foreign tax
            public double IncomeMisc = 0.0; // other income which affects member balance
            public double IncomeTFInt = 0.0; // tax-free interest
            public double IncomeInt = 0.0; // interest
            public double IncomeDiv = 0.0; // dividends
            public double DivAndInterest = 0.0; // realized dividends and interest
            public double WithdrawalLiabilities = 0.0; // cash reserved for member withdrawals		
            /// <summary>
            /// The default is the current time, but the loader always overwrites it with the row's
            /// date. Posted earnings dated on the first day of a year are moved back one day.
            /// </summary>
            public DateTime Date = DateTime.Now; //transaction date
            public string Remarks = ""; //user remarks
            public string Description = ""; //transaction description
        }

        /// <summary>
        /// Journal report needs a summary of transactions. In addition to the transaction list,
        /// this class contains the end results of all transactions: sum of all contributions, etc.
        /// </summary>
        /// 
        public class CTotal
        {
            /// <summary>
            /// Holds the same amount fields as CTransaction. The loader adds each transaction's
            /// fields into these field by field.
            /// </summary>
            public double Cash = 0.0; //membership cash balance
            public double Invested = 0.0; //membership invested cash
            public double Gain = 0.0; //earned gain
            public double PaidIn = 0.0; //paid-in money
            public double MiscReceived = 0.0; // other amounts received by member
            public double Expense = 0.0; // security expense
            public double ND_Expense = 0.0; // non-deductible expense
            public double ForTax = 0.0; // foreign tax
            public double UnrealizedGains = 0.0; // unrealized gains
            public double IncomeMisc = 0.0; // other income which affects member balance
            public double IncomeTFInt = 0.0; // tax-free interest
            public double IncomeInt = 0.0; // interest
            public double IncomeDiv = 0.0; // dividends
            public double DivAndInterest = 0.0; // realized dividends and interest
            public double WithdrawalLiabilities = 0.0; // cash reserved for member withdrawals
        }

        /// <summary>
        /// Holds CTransaction objects dated on or after StartDate, in the query's date-then-ID
        /// order. Earlier rows are folded into beg instead of being listed.
        /// </summary>
        public ArrayList Transactions; //all transactions

        /// <summary>
        /// Sum of every classified row, including the rows also summed in beg. The amounts for rows
        /// listed in Transactions therefore add up to end minus beg.
        /// </summary>
        public CTotal end; // total gain/loss
        /// <summary>
        /// Sum of the classified rows dated before StartDate, which are not placed in Transactions.
        /// </summary>
        public CTotal beg; // gains/loss before the starting date of this report

        /// <summary>
        /// Lists and totals start empty or at zero, and loading only adds to them. Call
        /// loadTransactions once per instance, or the totals and list will hold each row twice.
        /// </summary>
        public ReportJournal(Club club)
            : base(club)
        {
            // Stores the club whose database connection, table prefix and ID the queries below
            // use.
            this.club = club;
            Transactions = new ArrayList();
            end = new CTotal();
            beg = new CTotal();
        }

        /// <summary>
        /// Same load with no progress reporting: the null handler turns every progress call off.
        /// </summary>
        public bool loadTransactions(DateTime StartDate, DateTime EndDate, int Year)
        {
            return loadTransactions(StartDate, EndDate, Year, null);
        }

        /// <summary>
        /// Returns true whenever it finishes; the only return statement returns true, so database
        /// errors reach the caller as exceptions. Year selects which calendar year's transactions
        /// fill the income, expense and foreign-tax fields. StartDate splits rows between beg and
        /// the list, and EndDate limits which rows are read.
        /// </summary>
        public bool loadTransactions(DateTime StartDate, DateTime EndDate, int Year, IProgressHandler progressForm)
        {
            IDbCommand cmd;
            CTransaction tmpTr;
            string strSQL;
            // Every progress call below is guarded by this flag, so a null handler is never
            // called.
            bool updateProgress = (progressForm != null);

            // The three tables map a transaction ID, as a string, to a double: the summed security
            // cost basis, the summed security sale basis, and the summed member unit cost basis.
            Hashtable htBasis = new Hashtable();
            Hashtable htSaleBasis = new Hashtable();
            Hashtable htMemTrBasis = new Hashtable();

            if (updateProgress) progressForm.Progress(0.02, "Calculating security bases ...");

            //get basis of all securities **************
            cmd = club.DB.Cmd(
                " select csl_transaction as Trans," +
                "                        sum(csl_cost_basis) as CostBasis," +
                "                sum(csl_sale_basis) as SaleBasis" +
                "            from " + club.DB.Prefix + "ICA_Security_Ledger" +
                "      where csl_club = @club" +
                "                             and csl_date <= @date" +
                "                          group by csl_transaction" +
                "                       ");
            // The bound date is one day after EndDate, so ledger rows stamped on the following day
            // are also summed. The transaction loop later keeps only posted earnings past EndDate.
            club.DB.Param(cmd, "@club", club.ID);
            club.DB.Param(cmd, "@date", EndDate.AddDays(1.0));

            // Grouping by transaction yields one row per ID, so the Add calls below never meet a
            // duplicate key, which Hashtable.Add would reject with an exception.
            using (IDataReader rdrSecBasis = cmd.ExecuteReader())
            {
                int ord_Trans = rdrSecBasis.GetOrdinal("Trans");
                int ord_CostBasis = rdrSecBasis.GetOrdinal("CostBasis");
                int ord_SaleBasis = rdrSecBasis.GetOrdinal("SaleBasis");

                while (rdrSecBasis.Read())
                {
                    // Keys are stored as strings so they match the string IDs that the loop passes
                    // to getBasis.
                    string Trans = rdrSecBasis.GetInt32(ord_Trans).ToString();
                    // A null sum becomes 0, so a transaction whose ledger rows have no cost basis
                    // is still present with zero.
                    htBasis.Add(Trans, rdrSecBasis.IsDBNull(ord_CostBasis) ? 0d : (double)rdrSecBasis.GetDecimal(ord_CostBasis));
                    htSaleBasis.Add(Trans, rdrSecBasis.IsDBNull(ord_SaleBasis) ? 0d : (double)rdrSecBasis.GetDecimal(ord_SaleBasis));
                }
            }
            
            if (updateProgress) progressForm.Progress(0.03, "Calculating member unit bases ...");

            //get basis of all member unit transactions **************
            cmd = club.DB.Cmd(
                " select cul_transaction as Trans," +
                "                       sum(cul_cost_basis) as CostBasis" +
                "           from " + club.DB.Prefix + "ICA_UNIT_LEDGER" +
                "         where cul_club  = @club" +
                "                           and cul_date <= @date" +
                "                         group by cul_transaction" +
                "                      ");
            club.DB.Param(cmd, "@club", club.ID);
            // Same one-day-extended limit as the security bases, so the unit bases cover the same
            // rows as the main query.
            club.DB.Param(cmd, "@date", EndDate.AddDays(1.0));

            using (IDataReader rdrMemTrBasis = cmd.ExecuteReader())
            {
                int ord_Trans = rdrMemTrBasis.GetOrdinal("Trans");
                int ord_CostBasis = rdrMemTrBasis.GetOrdinal("CostBasis");
                while (rdrMemTrBasis.Read())
                {
                    string Trans = rdrMemTrBasis.GetInt32(ord_Trans).ToString();
                    // Unit cost bases are used for member-side amounts: withdrawals, withdrawal
                    // value and posted earnings.
                    htMemTrBasis.Add(Trans, rdrMemTrBasis.IsDBNull(ord_CostBasis) ? 0d : (double)rdrMemTrBasis.GetDecimal(ord_CostBasis));
                }
            }

            //get all transactions *********************
            strSQL =
                    "SELECT T.ctx_id AS ID,   " +
                    "       T.ctx_date AS DateStamp,    " +
                    "       T.ctx_type AS Type,    " +
                    "       I.cin_type AS IncType,    " +
                    "       TR.ctr_service_charge AS ServiceCharge,    " +
                    "       TR.ctr_service_charge_is_expense AS ExpenseServiceCharge,    " +
                    "       T.ctx_user_remarks AS Remarks,    " +
                    "       SUM(CL.ccl_amount) AS SumCash,    " +
                    "       T.ctx_user_remarks AS AffectedSecurity,   " +
                    "       EX.cex_is_deductable AS DeductibleExpense  " +
                    "FROM (((" + club.DB.Prefix + "ICA_TRANSACTION AS T LEFT JOIN " + club.DB.Prefix + "ICA_EXPENSE AS EX ON (T.ctx_id = EX.cex_transaction) AND (T.ctx_club = EX.cex_club)) LEFT JOIN " + club.DB.Prefix + "ICA_INCOME AS I ON (T.ctx_id = I.cin_transaction) AND (T.ctx_club = I.cin_club)) LEFT JOIN " + 
                    club.DB.Prefix + "ICA_TRADE AS TR ON (T.ctx_id = TR.ctr_transaction) AND (T.ctx_club = TR.ctr_club)) INNER JOIN (" +
                    club.DB.Prefix + "ICA_CASH_ACCOUNT AS CA INNER JOIN " + club.DB.Prefix + "ICA_CASH_LEDGER AS CL ON (CA.cca_id = CL.ccl_cash_account) AND (CA.cca_club = CL.ccl_club)) ON (T.ctx_id = CL.ccl_transaction) AND (T.ctx_club = CL.ccl_club) " +
                    "WHERE T.ctx_club = @club AND " + 
                    "       CA.cca_is_petty_cash = 0 AND " +
                    "       T.ctx_date<=@date " +
                    "GROUP BY T.ctx_id, " +
                    "         T.ctx_date, " +
                    "         I.cin_type, " +
                    "         T.ctx_type, " +
                    "         TR.ctr_service_charge, " +
                    "         TR.ctr_service_charge_is_expense, " +
                    "         T.ctx_user_remarks, " +
                    "         EX.cex_is_deductable " +
                    
					// *** withdrawal cash accrual transactions *** 

                    " UNION " +                    
                    "SELECT " +
				    "	T.ctx_id AS ID, " +
				    "	T.ctx_date AS DateStamp, " +
				    "	T.ctx_type AS Type, " +
                    "	0 AS IncType, " +
                    "	0 AS ServiceCharge, " +
                    "	0 AS ExpenseServiceCharge, " +
				    "	T.ctx_user_remarks AS Remarks, " +
				    "	-LL.cll_amount AS SumCash, " +
                    "   T.ctx_user_remarks As AffectedSecurity, " +
					"	0 AS DeductibleExpense " +
                    "FROM "+ club.DB.Prefix +"ICA_TRANSACTION T INNER JOIN " +
                    "      "+ club.DB.Prefix +"ICA_LIABILITY_LEDGER LL ON T.ctx_club = LL.cll_club AND T.ctx_date = LL.cll_date AND T.ctx_id = LL.cll_transaction " +
                    "WHERE (T.ctx_club = @club) AND " +
		            "      (T.ctx_date <= @date) AND " +
		            "      (T.ctx_type="+ TAccount.WITHDRAWAL_VALUE + ")" +					

                    // *** any other transactions which affects client portfolio *** 

                    " UNION " +                    
                    "SELECT T.ctx_id AS ID, " +
				    "        T.ctx_date AS DateStamp, " +
				    "        T.ctx_type AS Type, " +
                    "        I.cin_type AS IncType, " +
                    "        TR.ctr_service_charge AS ServiceCharge, " +
                    "        TR.ctr_service_charge_is_expense AS ExpenseServiceCharge, " +
				    "        T.ctx_user_remarks AS Remarks, " +
				    "        SUM(SL.csl_cost_basis) AS SumCash, " +
                    "        T.ctx_user_remarks As AffectedSecurity, " +
					"        0 AS DeductibleExpense " +
                    "FROM " + club.DB.Prefix + "ICA_SECURITY_LEDGER AS SL INNER JOIN ((" +
                    club.DB.Prefix + "ICA_TRANSACTION AS T LEFT JOIN " +
                    club.DB.Prefix + "ICA_INCOME AS I ON (T.ctx_id = I.cin_transaction) AND (T.ctx_club = I.cin_club)) LEFT JOIN " +
                    club.DB.Prefix + "ICA_TRADE AS TR ON (T.ctx_id = TR.ctr_transaction) AND (T.ctx_club = TR.ctr_club)) ON (SL.csl_transaction = T.ctx_id) AND (SL.csl_club = T.ctx_club) " +
                    "WHERE T.ctx_club = @club AND " +
                    "        T.ctx_type IN (" + TAccount.OPENING_BALANCE_SECURITY
                    + "," + TAccount.CHARGES_PAID+ "," + TAccount.DRIP_BUY + ") AND " +
                    "       T.ctx_date<=@date " +
                    "GROUP BY T.ctx_id, " +
                    "         T.ctx_date, " +
                    "         T.ctx_type, " +
                    "         I.cin_type, " +
                    "         TR.ctr_service_charge, " +
                    "         TR.ctr_service_charge_is_expense, " +
                    "         T.ctx_user_remarks " +

                    " UNION " +                    
                    "SELECT T.ctx_id AS ID, " +
				    "        T.ctx_date AS DateStamp, " +
				    "        T.ctx_type AS Type, " +
                    "        0 AS IncType, " +
                    "        0 AS ServiceCharge, " +
                    "        0 AS ExpenseServiceCharge, " +
				    "        T.ctx_user_remarks AS Remarks, " +
				    "        SUM(UL.cul_cost_basis) AS SumCash, " +
                    "        T.ctx_user_remarks As AffectedSecurity, " +
					"        0 AS DeductibleExpense " +
                    "FROM " + club.DB.Prefix + "ICA_TRANSACTION T INNER JOIN " +
                    "      " + club.DB.Prefix + "ICA_UNIT_LEDGER UL ON T.ctx_club = UL.cul_club AND T.ctx_id = UL.cul_transaction " +
                    "WHERE T.ctx_club = @club AND " +
                    "       T.ctx_type IN (" + TAccount.OPENING_BALANCE_MEMBER
                    + "," + TAccount.OPENING_BALANCE_EARNINGS + "," + TAccount.POST_EARNINGS + ") AND " +
                    "       T.ctx_date<=@date " +
                    "GROUP BY T.ctx_id, " +
                    "         T.ctx_date, " +
                    "         T.ctx_type, " +
                    "         T.ctx_user_remarks " +   
                    
					// *** cash opening balance *** 

                    " UNION " +                    
                    "SELECT T.ctx_id AS ID, " +
				    "        T.ctx_date AS DateStamp, " +
				    "        T.ctx_type AS Type, " +
                    "        0 AS IncType, " +
                    "        0 AS ServiceCharge, " +
                    "        0 AS ExpenseServiceCharge, " +
				    "        T.ctx_user_remarks AS Remarks, " +
				    "        I.cin_amount AS SumCash, " +
                    "        T.ctx_user_remarks As AffectedSecurity, " +
					"        0 AS DeductibleExpense " +
                    "FROM " + club.DB.Prefix + "ICA_TRANSACTION T INNER JOIN " +
                    "      " + club.DB.Prefix + "ICA_INCOME I ON T.ctx_club = I.cin_club AND T.ctx_id = I.cin_transaction " +
                    "WHERE T.ctx_club = @club AND " +
                    "        T.ctx_type = " + TAccount.FOREIGN_TAX +" AND " +
                    "       T.ctx_date<=@date order by 2,1";

            // The UNION has five branches. The first sums cash ledger amounts over non-petty-cash
            // accounts. The second takes the negated liability amount for withdrawal-value
            // transactions. The third sums security cost basis for opening securities, charges
            // paid and DRIP buys. The fourth sums unit cost basis for opening member balances,
            // opening earnings and posted earnings. The fifth takes the income amount for foreign
            // tax. Results are ordered by column 2 (date) and then column 1 (ID).
            cmd = club.DB.Cmd(strSQL);
            club.DB.Param(cmd, "@club", club.ID);
            // Again one day past EndDate. A posted-earnings row dated the day after a year-end
            // EndDate is read here, then kept and moved back one day further down.
            club.DB.Param(cmd, "@date", EndDate.AddDays(1.0));
            
            if (updateProgress) progressForm.Progress(0.05, "Retrieving transactions, please be patient ...");

            // Progress budget for the loop. Every tenth row spends 0.005 while budget remains, so
            // the first 1000 rows use it up. With 250 rows, 25 steps spend 0.125 and the remaining
            // 0.375 is reported after the loop.
            double rest = 0.5;
            int i = 0;
            // CommandTimeout is in seconds. The large UNION gets a minute instead of the provider
            // default.
            cmd.CommandTimeout = 60;
            using (IDataReader rdr = cmd.ExecuteReader())
            {
                int ord_ID = rdr.GetOrdinal("ID");
                int ord_Date = rdr.GetOrdinal("DateStamp");
                int ord_Type = rdr.GetOrdinal("Type");            // member fee etc.
                int ord_IncType = rdr.GetOrdinal("IncType");    // income type
                int ord_ServiceCharge = rdr.GetOrdinal("ServiceCharge"); // service charge 
                int ord_ExpenseServiceCharge = rdr.GetOrdinal("ExpenseServiceCharge"); // service charge 
                int ord_Remarks = rdr.GetOrdinal("Remarks");
                int ord_SumCash = rdr.GetOrdinal("SumCash");
                int ord_AffectedSecurity = rdr.GetOrdinal("AffectedSecurity");
                int ord_DeductibleExpense = rdr.GetOrdinal("DeductibleExpense");

                while (rdr.Read())
                {
                    tmpTr = new CTransaction();

                    tmpTr.ID = rdr.GetInt32(ord_ID);
                    tmpTr.Date = rdr.GetDateTime(ord_Date);
                    // The type column is read as a byte and widened to int so it can be compared
                    // with the TAccount constants.
                    tmpTr.Type = rdr.GetByte(ord_Type);
                    // IncType, ServiceCharge and ExpenseServiceCharge come from left joins or
                    // literal zeros, so null means the transaction has no income or trade record
                    // and is read as 0.
                    tmpTr.IncType = rdr.IsDBNull(ord_IncType) ? 0 : rdr.GetInt32(ord_IncType);
                    tmpTr.ServiceCharge = rdr.IsDBNull(ord_ServiceCharge) ? 0 : (double)rdr.GetDecimal(ord_ServiceCharge);
                    tmpTr.ExpenseServiceCharge = rdr.IsDBNull(ord_ExpenseServiceCharge) ? 0 : rdr.GetInt32(ord_ExpenseServiceCharge);
                    tmpTr.Remarks = rdr.IsDBNull(ord_Remarks) ? "" : rdr.GetString(ord_Remarks);
                    // AffectedSecurity is selected from the same remarks column as Remarks, so
                    // when it is not null it sets the same text.
                    if (!rdr.IsDBNull(ord_AffectedSecurity))
                        tmpTr.Remarks = rdr.GetString(ord_AffectedSecurity);
                    tmpTr.DeductibleExpense = rdr.IsDBNull(ord_DeductibleExpense) ? 0 : rdr.GetInt32(ord_DeductibleExpense);
                    // SumCash is a SUM or a ledger amount and is read as decimal. Null becomes 0.
                    tmpTr.Cash = rdr.IsDBNull(ord_SumCash) ? 0 : (double)rdr.GetDecimal(ord_SumCash);

                    //ignore transactions after the end date, except posted earnings
                    if (tmpTr.Date > EndDate && tmpTr.Type != TAccount.POST_EARNINGS)
                        continue;

                    // Only rows dated up to EndDate, or posted earnings, get here. Income
                    // transactions and DRIP buys are described by their distribution type; all
                    // other rows are described by their transaction type.
                    tmpTr.Description = (tmpTr.Type == TAccount.SECURITY_INCOME || tmpTr.Type == TAccount.ACCOUNT_INCOME || tmpTr.Type == TAccount.DRIP_BUY) ? TAccount.DistributionNames(tmpTr.IncType) : TAccount.TransactionText(tmpTr.Type);

                    string Trans = tmpTr.ID.ToString();						// transaction ID
                    // Cleared only by the final else. Rows with an unlisted type are then left out
                    // of the totals and the list entirely.
                    bool flagTransProcessed = true;

                    if (tmpTr.Type == TAccount.SELL_SECURITY || tmpTr.Type == TAccount.SPLIT
                        || tmpTr.Type == TAccount.SPINOFF || tmpTr.Type == TAccount.MERGER)
                    {
                            // For sells, splits, spin-offs and mergers, Gain is cash plus the
                            // summed cost basis. For example, cash 1000 with a summed basis of
                            // -800 gives Invested -800 and Gain 200.
                            tmpTr.Invested = this.getBasis(Trans, htBasis);
                            tmpTr.Gain += tmpTr.Cash + this.getBasis(Trans, htBasis);
                    }
                    else if (tmpTr.Type == TAccount.DEPOSIT_CASH || tmpTr.Type == TAccount.MEMBER_FEE)
                    {
                        // Deposits and member fees count fully as paid-in money, and the cash
                        // stays as read.
                        tmpTr.PaidIn = tmpTr.Cash;
                     }
                    else if (tmpTr.Type == TAccount.EXPENSE)
                    {
                        // The whole expense cash goes to MiscReceived in any year. The tax-year
                        // expense is the negated cash. For example, cash -50 gives Expense 50 when
                        // the deductible flag is nonzero, and ND_Expense 50 otherwise.
                        tmpTr.MiscReceived = tmpTr.Cash;
                        
                        if (tmpTr.Date.Year == Year)
                        {
                            if (tmpTr.DeductibleExpense != 0)
                                tmpTr.Expense = -tmpTr.Cash;
                            else
                                tmpTr.ND_Expense = -tmpTr.Cash;
                        }
                    }
                    else if (tmpTr.Type == TAccount.CHARITY)
                    {
						// For charity, Invested is the cost basis and MiscReceived is cash minus
						// sale basis. UnrealizedGains then works out to Invested plus sale basis.
						// For example, basis -300 and sale basis 100 with cash 0 give MiscReceived
						// -100 and UnrealizedGains -200.
						tmpTr.Invested = this.getBasis(Trans, htBasis);
						tmpTr.MiscReceived = tmpTr.Cash - this.getBasis(Trans, htSaleBasis);
                        tmpTr.UnrealizedGains = tmpTr.Cash + tmpTr.Invested - tmpTr.MiscReceived;
                    }
                    else if (tmpTr.Type == TAccount.ACCOUNT_INCOME)
                    {
                        // Plain account income affects the member balance through MiscReceived and
                        // IncomeMisc. Every other distribution type counts as dividends and
                        // interest.
                        if (tmpTr.IncType == TAccount.DIST_INCOME)           // income
                        {
                            tmpTr.MiscReceived = tmpTr.Cash;

                            if (tmpTr.Date.Year == Year)
                                tmpTr.IncomeMisc = tmpTr.Cash;
                        }
                        else
                        {
                            // DivAndInterest is set for any year, while one of IncomeInt,
                            // IncomeTFInt or IncomeDiv is set only when the row falls in Year.
                            // Types that are neither interest nor tax-free interest count as
                            // dividends.
                            tmpTr.DivAndInterest = tmpTr.Cash;
                            if (tmpTr.IncType == TAccount.DIST_INTEREST)         // interest
                            {
                                if (tmpTr.Date.Year == Year)
                                    tmpTr.IncomeInt = tmpTr.Cash;
                            }
                            else if (tmpTr.IncType == TAccount.DIST_TAX_FREE_INTEREST)   // municipal bond interest
                            {
                                if (tmpTr.Date.Year == Year)
                                    tmpTr.IncomeTFInt = tmpTr.Cash;
                            }
                            else
                            {
                                if (tmpTr.Date.Year == Year)
                                    tmpTr.IncomeDiv = tmpTr.Cash;
                            }
                        }
                    }
                    else if (tmpTr.Type == TAccount.OPENING_BALANCE_SECURITY)
                    {
 						// The security opening balance is held at cost basis in both Invested and
 						// UnrealizedGains, and cash is zeroed because no cash moved.
 						tmpTr.Invested = this.getBasis(Trans, htBasis);
                        tmpTr.UnrealizedGains = this.getBasis(Trans, htBasis);
                        tmpTr.Cash = 0;
                    }
                    else if (tmpTr.Type == TAccount.OPENING_BALANCE_CASH)
                    {
                        // The cash opening balance stays in Cash and is mirrored in
                        // UnrealizedGains.
                        tmpTr.UnrealizedGains = tmpTr.Cash;
                    }
                    else if (tmpTr.Type == TAccount.OPENING_BALANCE_MEMBER || tmpTr.Type == TAccount.OPENING_BALANCE_EARNINGS)
                    {
                        // PaidIn and UnrealizedGains cancel out. A unit-ledger sum of 500 gives
                        // PaidIn 500, UnrealizedGains -500 and Cash 0.
                        tmpTr.PaidIn = tmpTr.Cash;
                        tmpTr.UnrealizedGains = -tmpTr.Cash;
                        tmpTr.Cash = 0;
                    }
                    else if (tmpTr.Type == TAccount.SECURITY_INCOME)
                    {
                        // Capital gain distributions of the four listed kinds go to Gain. No
                        // income field is set, so they do not reach the tax-year income totals.
                        if (tmpTr.IncType == TAccount.DIST_US_STCG || tmpTr.IncType == TAccount.DIST_US_MTCG || tmpTr.IncType == TAccount.DIST_US_LTCG || tmpTr.IncType == TAccount.DIST_US_5YCG)
                        {                            
                            tmpTr.Gain = tmpTr.Cash;
                        }
                        else if (tmpTr.IncType == TAccount.DIST_INTEREST)       // interest
                        {
                            if (tmpTr.Date.Year == Year)
                                tmpTr.IncomeInt = tmpTr.Cash;
                            tmpTr.DivAndInterest = tmpTr.Cash;
                        }
                        else if (tmpTr.IncType == TAccount.DIST_TAX_FREE_INTEREST) // tax free interest
                        {
                            if (tmpTr.Date.Year == Year)
                                tmpTr.IncomeTFInt = tmpTr.Cash;
                            tmpTr.DivAndInterest = tmpTr.Cash;
                        }
                        else if (tmpTr.IncType == TAccount.DIST_RETURN_OF_CAPITAL)
                        {
                            // Return of capital sets Invested from the cost basis and leaves the
                            // cash in Cash.
                            tmpTr.Invested = this.getBasis(Trans, htBasis);
                        }
                        else
                        {
                            if (tmpTr.Date.Year == Year)
                                tmpTr.IncomeDiv = tmpTr.Cash;
                            tmpTr.DivAndInterest = tmpTr.Cash;
                        }
                    }
                    else if (tmpTr.Type == TAccount.DRIP_BUY)
                    {
                        // A DRIP buy moves no cash. The reinvested cost basis stands in for the
                        // income amount in every branch below.
                        tmpTr.Cash = 0;
						tmpTr.Invested = this.getBasis(Trans, htBasis);
						if (tmpTr.IncType == TAccount.DIST_US_STCG || tmpTr.IncType == TAccount.DIST_US_MTCG || tmpTr.IncType == TAccount.DIST_US_LTCG || tmpTr.IncType == TAccount.DIST_US_5YCG)
                        {                            
                            tmpTr.Gain = tmpTr.Invested;
                        }
                        else if (tmpTr.IncType == TAccount.DIST_INTEREST)       // interest
                        {
                            if (tmpTr.Date.Year == Year)
                                tmpTr.IncomeInt = tmpTr.Invested;
                            tmpTr.DivAndInterest = tmpTr.Invested;
                        }
                        else if (tmpTr.IncType == TAccount.DIST_TAX_FREE_INTEREST) // tax free interest
                        {
                            if (tmpTr.Date.Year == Year)
                                tmpTr.IncomeTFInt = tmpTr.Invested;
                            tmpTr.DivAndInterest = tmpTr.Invested;
                        }
                        else
                        {
                            if (tmpTr.Date.Year == Year)
                                tmpTr.IncomeDiv = tmpTr.Invested;
                            tmpTr.DivAndInterest = tmpTr.Invested;
                        }

                        // add DRIP commission as expense
                        if (tmpTr.Date < new DateTime(2001,01,01) || tmpTr.ExpenseServiceCharge != 0)
                        {
                            tmpTr.DivAndInterest += tmpTr.ServiceCharge;
                            if (tmpTr.Date.Year == Year)
                                tmpTr.IncomeDiv += tmpTr.ServiceCharge;
                            tmpTr.MiscReceived = -tmpTr.ServiceCharge;
                            if (tmpTr.Date.Year == Year)
                                tmpTr.Expense = tmpTr.ServiceCharge;
                        }
                    }
                    else if (tmpTr.Type == TAccount.BUY_SECURITY)
                    {
						// The read cash is replaced at the end of this branch by a value derived
						// from basis and expense.
						tmpTr.Invested = this.getBasis(Trans, htBasis);

                        // expenses are only for old transactions prior 01.01.2001
                        // or transactions with marked expense
                        if (tmpTr.Date < new DateTime(2001,01,01) || tmpTr.ExpenseServiceCharge != 0)
                        {
                            tmpTr.MiscReceived = -tmpTr.ServiceCharge;
                            if (tmpTr.Date.Year == Year)
                                tmpTr.Expense = tmpTr.ServiceCharge;
                        }

                        // DivAndInterest is always 0 here, so cash is minus the charge minus the
                        // basis. For example, basis 1000 with an expensed charge of 10 gives Cash
                        // -1010; with no expensed charge it gives Cash -1000.
                        tmpTr.Cash = tmpTr.MiscReceived + tmpTr.DivAndInterest - tmpTr.Invested;
                    }
                    else if (tmpTr.Type == TAccount.WITHDRAWAL)
                    {
						// For a withdrawal, UnrealizedGains is cash plus security basis minus
						// member unit basis, which ties the payout to both ledgers.
						tmpTr.Invested = this.getBasis(Trans, htBasis);
						tmpTr.PaidIn = this.getBasis(Trans, htMemTrBasis);
                        tmpTr.UnrealizedGains = tmpTr.Cash + tmpTr.Invested - tmpTr.PaidIn;
                    }
                    else if (tmpTr.Type == TAccount.WITHDRAWAL_VALUE)
                    {
						// The cash from the liability branch moves into WithdrawalLiabilities and
						// Cash is zeroed. For example, liability 400 with unit basis -300 gives
						// UnrealizedGains -100.
						tmpTr.PaidIn = this.getBasis(Trans, htMemTrBasis);
                        tmpTr.WithdrawalLiabilities = tmpTr.Cash;
						tmpTr.Cash = 0;
                        tmpTr.UnrealizedGains = -tmpTr.WithdrawalLiabilities - tmpTr.PaidIn;
                    }
                    else if (tmpTr.Type == TAccount.WITHDRAWAL_PAYMENT)  
                    {
						// Like charity, but the cash minus sale basis goes to
						// WithdrawalLiabilities instead of MiscReceived.
						tmpTr.Invested = this.getBasis(Trans, htBasis);
						tmpTr.WithdrawalLiabilities = tmpTr.Cash - this.getBasis(Trans, htSaleBasis);
                        tmpTr.UnrealizedGains = tmpTr.Cash + tmpTr.Invested - tmpTr.WithdrawalLiabilities;
                    }
                    else if (tmpTr.Type == TAccount.POST_EARNINGS)
                    {
						// Negates the running end totals built from the earlier rows, so after
						// this row is added, end's DivAndInterest, Gain and MiscReceived are 0.
						// For example, end.Gain 500 gives Gain -500. UnrealizedGains balances
						// PaidIn and those three fields so that their sum is zero.
						tmpTr.PaidIn = this.getBasis(Trans, htMemTrBasis);
                        tmpTr.DivAndInterest = -end.DivAndInterest;
						tmpTr.Gain = -end.Gain;
						tmpTr.MiscReceived = -end.MiscReceived;
                        tmpTr.UnrealizedGains = -(tmpTr.PaidIn + tmpTr.DivAndInterest + tmpTr.Gain + tmpTr.MiscReceived);
 					    tmpTr.Cash = 0;

                        // before 1.1, move this transactions to previous day
                        if (tmpTr.Date.Month == 1 && tmpTr.Date.Day == 1)                            
                            tmpTr.Date = tmpTr.Date.AddDays(-1);
                   }
                    else if (tmpTr.Type == TAccount.FOREIGN_TAX)           // foreign tax paid
                    {
                        // DivAndInterest and MiscReceived cancel, and cash is zeroed. The tax
                        // amount appears as dividend income and as foreign tax only in Year.
                        tmpTr.DivAndInterest = tmpTr.Cash;
                        tmpTr.MiscReceived = -tmpTr.Cash;
                        if (tmpTr.Date.Year == Year)
                            tmpTr.IncomeDiv = tmpTr.Cash;
                        if (tmpTr.Date.Year == Year)
                            tmpTr.ForTax = tmpTr.Cash;
                        tmpTr.Cash = 0;
                    }
                    else if (tmpTr.Type == TAccount.CHARGES_PAID)
                    {
                        // Charges paid are taken from the security ledger cost basis and counted
                        // as both invested money and dividends, with no cash movement.
                        tmpTr.Invested = tmpTr.Cash;
                        tmpTr.DivAndInterest = tmpTr.Cash;

                        if (tmpTr.Date.Year == Year)
                            tmpTr.IncomeDiv = tmpTr.Cash;

                        tmpTr.Cash = 0;
                    }

                    else
                    {
                        flagTransProcessed = false;
                    }

                    // Totals are added before the date split, so end always includes what beg
                    // holds.
                    if (flagTransProcessed)
                    {
                        end.Cash += tmpTr.Cash;
                        end.Invested += tmpTr.Invested;
                        end.Gain += tmpTr.Gain;
                        end.PaidIn += tmpTr.PaidIn;
                        end.MiscReceived += tmpTr.MiscReceived;
                        end.Expense += tmpTr.Expense;
                        end.ND_Expense += tmpTr.ND_Expense;
                        end.UnrealizedGains += tmpTr.UnrealizedGains;
                        end.ForTax += tmpTr.ForTax;
                        end.IncomeMisc += tmpTr.IncomeMisc;
                        end.IncomeTFInt += tmpTr.IncomeTFInt;
                        end.IncomeInt += tmpTr.IncomeInt;
                        end.IncomeDiv += tmpTr.IncomeDiv;
                        end.DivAndInterest += tmpTr.DivAndInterest;
                        end.WithdrawalLiabilities += tmpTr.WithdrawalLiabilities;

                        // Compared with the date after any posted-earnings shift. Rows on
                        // StartDate itself go to the list.
                        if (tmpTr.Date < StartDate)
                        {
                            beg.Cash += tmpTr.Cash;
                            beg.Invested += tmpTr.Invested;
                            beg.Gain += tmpTr.Gain;
                            beg.PaidIn += tmpTr.PaidIn;
                            beg.MiscReceived += tmpTr.MiscReceived;
                            beg.Expense += tmpTr.Expense;
                            beg.ND_Expense += tmpTr.ND_Expense;
                            beg.UnrealizedGains += tmpTr.UnrealizedGains;
                            beg.ForTax += tmpTr.ForTax;
                            beg.IncomeMisc += tmpTr.IncomeMisc;
                            beg.IncomeTFInt += tmpTr.IncomeTFInt;
                            beg.IncomeInt += tmpTr.IncomeInt;
                            beg.IncomeDiv += tmpTr.IncomeDiv;
                            beg.DivAndInterest += tmpTr.DivAndInterest;
                            beg.WithdrawalLiabilities += tmpTr.WithdrawalLiabilities;
                        }
                        else
                            Transactions.Add(tmpTr);
                    }

                    // The counter runs only with a handler. Once rest is spent, the handler still
                    // gets a message every tenth row, but with a zero amount.
                    if (updateProgress)
                    {
                        i++;
                        if ((rest > 0) && (i % 10 == 0))
                        {
                            progressForm.Progress(0.005, i.ToString() + " transactions processed ...");
                            rest -= 0.005;
                        }
                        else if ((i % 10 == 0))
                            progressForm.Progress(0, i.ToString() + " transactions processed ...");
                    }
                }
            }
            
            // Reports any unspent budget, so the loop and this call together always pass 0.5 in
            // total.
            if (updateProgress)
                if (rest > 0) progressForm.Progress(rest);

            return true;
        }

		/// <summary>
		/// A missing key makes the indexer return null, and the cast to double then throws. That
		/// exception, like any other, is caught here and the method returns 0, so a transaction
		/// with no ledger rows counts as zero basis.
		/// </summary>
		private double getBasis(string key, Hashtable hash)
		{
			double returnValue;

			try
			{
				returnValue = (double)hash[key];
			}
			catch( Exception )
			{
				returnValue = 0;
			}

			return returnValue;
		}
   }
}
