/*
 * Holds the form data types for a tax report, plus two reports that gather club figures. C1065WI,
 * CK1_WI, C65IN and CK1_IN are bags of public fields whose numbers start at zero and whose strings
 * start empty. ReportValuationStatement.CalculateReport reads units, securities and cash accounts
 * as of a date and sums them into totals and a per-unit value. ReportExpenses.loadTransactions
 * runs one SQL query for expense postings and qualifying trade service charges in a date range,
 * turns each row into a CEntry and sorts the list by date and transaction.
 */
using System;
using System.Data;
using System.Windows;
using System.Collections;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting
{
    public partial class ReportTaxPrinter2008 : Report
    {
        /// <summary>
        /// Each field starts at 0, false or empty text, so an entry never assigned reads as zero or
        /// blank rather than null.
        /// </summary>
        public class C1065WI
        {
            public bool generated = false;

            public string club_name = "";
            public string club_ein = "";
            public string club_address = "";
            public string club_business_code = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            public bool c1_partnership = false;
            public bool c2_llp = false;
            public bool c3_lp = false;
            public bool c4_llc = false;
            public bool c5_other = false;
            public string club_formation_state = "";
            public string club_formation_year = "";
            public bool c_amended = false;
            public bool c_final = false;
            public int num_partners = 0;
            public int num_nonres_partners = 0;

            public string contact_person = "";
            public string contact_phone = "";
            public string contact_fax = "";

            public double line5 = 0.0; // investment income
            public double line5_2 = 0.0; // interest income
            public double line5_3 = 0.0; // dividend income
            public double line6 = 0.0; // federal tax paid
            public double line6_3 = 0.0; // wi tax paid
            public double line8 = 0.0; // fees
            public double line8_3 = 0.0; // wi fees
            public double line9 = 0.0; // exp except 10
            public double line9_3 = 0.0; // wi exp
            public double line11 = 0.0; // subtotal 5-10
            public double line11_3 = 0.0; // wi 5-10
            public double line13a = 0.0; // quali appreciated
            public double line13a_3 = 0.0; // wi 
            public double line13d = 0.0; // total capital gain
            public double line13d_3 = 0.0; // wi
            public double line16d = 0.0; // Total distributions
            public double line16d_3 = 0.0; // wi
            public double line16l = 0.0; // Total ending capital
            public double line16l_3 = 0.0; // wi
            public bool c_paid = false;

            public double line_18a = 0.0; // subtraction to WI income = Interest from US obligations
            public double line_18a_2 = 0.0; // subtraction to WI income = Other nontaxable income
            public double line_18a_3 = 0.0; // wi total
            public double line_18c = 0.0; // Computation of total other additions

            public double line_18c_3 = 0.0; // wi total

            public double line_19a = 0.0; // Double weighted sales factor
            public double line_19a_3 = 0.0; // wi total
            public double line_19b = 0.0; // allocation of interest & dividend income
            public double line_19b_3 = 0.0; // wi total

            public double line_20a = 0.0; // Wisconsin tax
            public double line_20a_2 = 0.0;
            public double line_20a_3 = 0.0;
            public double line_20b = 0.0;
            public double line_20b_3 = 0.0;
            public double line_21 = 0.0;
            public double line_21_3 = 0.0;

            public double line_22_3 = 0.0;

            public double att_col1 = 0.0; // washington 
            public double att_col2 = 0.0; // minnesota
            public double att_col3 = 0.0; // illinois
        }
        
        /// <summary>
        /// Carries a memId alongside club and person details; unlike most fields here, c_general,
        /// c_domestic and print start true and partner_type starts as Individual.
        /// </summary>
        public class CK1_WI
        {
            public bool c_limited = false; // not an LLC
            public double d1_1 = 0.0; // percentages
            public double d1_2 = 0.0; // percentages
            public double d1_3 = 0.0; // percentages
            public double d2_1 = 0.0; // sharing ratios
            public double d2_2 = 0.0; // sharing ratios
            public double d2_3 = 0.0; // sharing ratios
            public bool c_apportionment = false; 
            public bool c_final = false;
            public bool c_amended = false;
            public double line5 = 0.0;
            public double line5_2 = 0.0;
            public double line5_3 = 0.0;

            public double line6 = 0.0;
            public double line6_3 = 0.0;

            public double line8 = 0.0;
            public double line8_3 = 0.0;

            public double line9 = 0.0;
            public double line9_3 = 0.0;
            public double line11 = 0.0;
            public double line11_3 = 0.0;
            public double line13a = 0.0;
            public double line13a_3 = 0.0;
            public double line13b = 0.0;
            public double line13b_3 = 0.0;
            public double line13c = 0.0;
            public double line13c_3 = 0.0;
            public double line16a = 0.0;
            public double line16a_3 = 0.0;
            public double line16b = 0.0;
            public double line16b_3 = 0.0;
            public double line16c = 0.0;
            public double line16c_3 = 0.0;
            public double line18a = 0.0;
            public double line18a_2 = 0.0;
            public double line18a_3 = 0.0;
            public double line18b = 0.0;
            public double line18b_2 = 0.0;
            public double line18b_3 = 0.0;
            public double line18c = 0.0;
            public double line18c_2 = 0.0;
            public double line18c_3 = 0.0;
            public double line19a = 0.0;
            public double line19a_2 = 0.0;
            public double line19a_3 = 0.0;
            public double line19b = 0.0;
            public double line19b_2 = 0.0;
            public double line19b_3 = 0.0;
            public double line20 = 0.0;
            public double line20_2 = 0.0;
            public double line20_3 = 0.0;
            public double line21 = 0.0;

            public int memId = 0;
            public string club_ein = "";
            public string club_name = "";
            public string club_address = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";

            public string ssn = "";
            public string name = "";
            public string address = "";
            public string city = "";
            public string state = "";
            public string zip = "";

            public string irs_center = "Cincinnati, OH";
            public bool c_general = true;
            public bool c_domestic = true;
            public string partner_type = "Individual";
            public string res_state = "";
            public string app_percentage = "";

            public string line5_4 = "";
            public string line6_4 = "";
            public string line8_4 = "";
            public string line9_4 = "";
            public string line11_text = "";
            public string line11_4 = "";
            public string line13a_text = "";
            public string line13a_4 = "";
            public string line13b_text = "";
            public string line13b_4 = "";
            public string line13c_text = "";
            public string line13c_4 = "";
            public string line16a_text = "";
            public string line16a_4 = "";
            public string line16b_text = "";
            public string line16b_4 = "";
            public string line16c_text = "";
            public string line16c_4 = "";
            public string line19a_text = "";
            public string line19b_text = "";
            public string line20_text = "";

            public bool print = true;
        }

        /// <summary>
        /// Form-level data whose generated flag starts false; the year start and end fields keep
        /// month, day and year as separate strings.
        /// </summary>
        public class C65IN
        {
            public bool generated = false;

            public bool c_llc = false;
            public bool c_amended = false;
            public bool c_final = false;
            public bool c_initial = false;
            public bool c_cash = false;
            public bool c_extension = false;
            public bool c_member_of_other = false;
            public int num_partners = 0;
            public int num_nonres_partners = 0;

            public double line1 = 0.0;
            public double line2e = 0.0;
            public double line2g = 0.0;
            public double line3 = 0.0;
            public double line4 = 0.0;

            public string club_name = "";
            public string club_ein = "";
            public string club_address = "";
            public string club_business_code = "";
            public string club_city = "";
            public string club_state = "";
            public string club_zip = "";
            public string club_phone = "";
            public string club_county = "";
            public string club_founding_state = "";
            public string club_founding_year = "";
            public string initial_return_year = "";
            public string year_start_month = "";
            public string year_start_day = "";
            public string year_end_month = "";
            public string year_end_day = "";
            public string year_end_year = "";
        }

        /// <summary>
        /// print starts true and resident false; tax_withheld is held as text, not as a number.
        /// </summary>
        public class CK1_IN
        {
            public double percentage = 0.0;
            public double line5 = 0.0;
            public double line6 = 0.0;
            public double line8 = 0.0;
            public double line9a = 0.0;
            public double line11 = 0.0;
            public double line14 = 0.0;
            public double line15_2e = 0.0;
            public double line15a = 0.0;
            public bool resident = false;

            public int memId = 0;
            public string year_start_month = "";
            public string year_start_day = "";
            public string year_end_month = "";
            public string year_end_day = "";
            public string year_end_year = "";
            public string club_ein = "";
            public string club_name = "";

            public string ssn = "";
            public string first_name = "";
            public string last_name = "";
            public string state = "";
            public string tax_withheld = "";

            public bool print = true;
        }
    }

    /// <summary>
    /// Results of CalculateReport are left in the public fields; Securities and Accounts start as
    /// empty lists and PettyCash stays null until a calculation finds a petty cash account.
    /// </summary>
    public class ReportValuationStatement : Report
    {
        public double Units = 0;
        public double WithdrawalLiabilities = 0;
        public double CurrentUnitValue = 0;
        public double TotalCash = 0;
        public double TotalCostBasis = 0;
        public double TotalMarketValue = 0;
        public double TotalReturn = 0;
        public double TotalCAR = 0;
        public double Total = 0;


        public System.Collections.ArrayList Securities;
        public System.Collections.ArrayList Accounts;
        public CAccount PettyCash;

        public ReportValuationStatement(Club club)
            : base(club)
        {
            this.club = club;            
            this.Securities = new ArrayList();
            this.Accounts = new ArrayList();
        }
        
        /// <summary>
        /// Loads online quotes and reports no progress.
        /// </summary>
        public bool CalculateReport(DateTime Date, bool Expanded, DateTime CARFromDate)
        {
            return CalculateReport(Date, Expanded, CARFromDate, true, null);
        }
        
        /// <summary>
        /// Same calculation without progress reporting.
        /// </summary>
        public bool CalculateReport(DateTime Date, bool Expanded, DateTime CARFromDate, bool loadOnlineQuotes)
        {
            return CalculateReport(Date, Expanded, CARFromDate, loadOnlineQuotes, null);
        }
        
        /// <summary>
        /// Fills the public fields in order: units, a first unit value, securities, accounts,
        /// totals, a recomputed unit value and, if Expanded, the return figures. The totals are
        /// added to and never reset here, so they hold a single calculation only when they start at
        /// zero, as on a new instance. Exceptions from the loads propagate; otherwise the result is
        /// true.
        /// </summary>
        public bool CalculateReport(DateTime Date, bool Expanded, DateTime CARFromDate, bool loadOnlineQuotes, IProgressHandler progressForm)
        {
            // Start calculations            
            bool haveProgress = progressForm != null;

            // Before each stage progressForm gets a fraction and a message; with a null handler
            // every progress call is skipped.
            if (haveProgress) { progressForm.Progress(0.02, "Retrieving club units ..."); }
            this.Units = AccountingBusinessLogic.GetUnits(this.club, Date);

            if (haveProgress) { progressForm.Progress(0.03, "Calculating unit value ..."); }
            // This value is kept only when Units is zero; otherwise it is replaced below by Total
            // / Units.
            this.CurrentUnitValue = AccountingBusinessLogic.GetUnitValue(this.club, Date, false);

            // Securities
            if (haveProgress) { progressForm.Progress(0.05, "Retrieving security information ..."); }
            this.Securities = this.club.loadAllSecurities(Date, loadOnlineQuotes, 0, false, club.include_previous_ownership);
            // Sorted with CSecTickerSort before filtering; removing items afterwards keeps that
            // order.
            this.Securities.Sort(new CSecTickerSort());
            // Walks backwards so that removing an item does not shift the ones still to be
            // visited.
            for (int i = this.Securities.Count - 1; i >= 0; i--)
            {
                Security sec = (Security)this.Securities[i];
                // Holdings below 0.0001 shares either way count as gone: 0.00005 shares is
                // dropped, while -2 shares is kept and summed.
                if (Math.Abs(sec.shares) >= 0.0001)
                {
                    TotalCostBasis += sec.cost_basis;
                    TotalMarketValue += sec.market_value;
                }
                else
                {
                    Securities.Remove(sec);
                }
            }

            // accounts
            if (haveProgress) { progressForm.Progress(0.05, "Retrieving account information ..."); }
            this.Accounts = this.club.loadAllAccounts(Date, true);
            for (int i = 0; i < this.Accounts.Count; i++)
            {
                CAccount a = (CAccount)this.Accounts[i];
                // Only the first petty cash account is taken out, and the break ends the loop
                // right after the removal so shifted indices are never read; any further petty
                // cash accounts stay in Accounts and count toward TotalCash.
                if (a.cca_is_petty_cash)
                {
                    this.PettyCash = a;
                    this.Accounts.Remove(a);
                    break;
                }                
            }

            // The petty cash account removed above is left out of TotalCash and so out of Total.
            foreach (CAccount a in this.Accounts)
            {
                this.TotalCash += a.balance;
            }

            this.Total = this.TotalMarketValue + this.TotalCash;

            // current unit value
            if (this.Units != 0)
            {
                // Example: a Total of 12,000 over 1,500 units gives 8.00 per unit.
                CurrentUnitValue = this.Total / this.Units;
            }

            // calculate CAR
            if (Expanded)
            {
                // Receives the filtered Securities list, so near-zero holdings take no part;
                // TotalCAR and TotalReturn are written through ref.
                CAR.Get_Securities_CAR(club, Date, CARFromDate, Securities, ref TotalCAR, ref TotalReturn, club.include_previous_ownership, club.spinoff_on_market_value);
            }
            return true;
        }
    }

    /// <summary>
    /// Transactions holds the CEntry rows of the last loadTransactions call, sorted.
    /// </summary>
    public class ReportExpenses : Report
    {        
        /// <summary>
        /// One expense or service charge row; Amount is negated by the query, so it carries the
        /// opposite sign of the stored amount.
        /// </summary>
        public class CEntry : IComparable
        {
            public int Transaction = 0;
            public DateTime DateStamp;
            public double Amount = 0;
            public bool Deductible = true;
            public string Type = "";
            public string Account = "";
            public string Description = "";

            public CEntry()
            {
            }

            /// <summary>
            /// Orders by DateStamp, then by Transaction, so two entries on the same date with ids
            /// 12 and 9 sort 9 first; comparing with anything that is not a CEntry throws
            /// ArgumentException.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (obj is CEntry)
                {
                    CEntry me = this;
                    CEntry you = (CEntry)obj;
                    if (you.DateStamp == me.DateStamp)
                    {
                        return me.Transaction.CompareTo(you.Transaction);
                    }
                    return me.DateStamp.CompareTo(you.DateStamp);
                }
                throw new ArgumentException("object is not a CEntry");
            }
        }

        public ArrayList Transactions = new ArrayList();
        public double CostBasis = 0.0;
        public double Shares = 0;
        private int ClubID = 0; 

        public ReportExpenses(Club club)
            : base(club)
        {
            this.club = club; ;
            this.ClubID = club.ID;
       }

        /// <summary>
        /// Same load without progress reporting.
        /// </summary>
        public bool loadTransactions(DateTime StartDate, DateTime EndDate, ArrayList AccountIds)
        {            
            return loadTransactions(StartDate, EndDate, AccountIds, null);
        }

        /// <summary>
        /// Replaces Transactions with rows dated from StartDate through EndDate inclusive,
        /// optionally limited to the cash accounts in AccountIds; returns true unless a step
        /// throws.
        /// </summary>
        public bool loadTransactions(DateTime StartDate, DateTime EndDate, ArrayList AccountIds, IProgressHandler progressForm)
        {            
            bool haveProgress = progressForm != null;
            if (haveProgress) { progressForm.Progress(0.05, "Retrieving transactions ..."); }

            // Cleared first, so a repeated call replaces the list instead of appending to it.
            Transactions.Clear();

            // Accounts as of EndDate, used only to turn account ids into brief names.
            ArrayList accounts = club.loadAllAccounts(EndDate);

            string filter = "";
            // AccountIds must hold boxed ints or the foreach cast throws; [3, 7] becomes 3,7 and
            // adds an IN (3,7) condition, while an empty list adds no account condition at all.
            foreach (int a in AccountIds)
            {
                filter += (filter != "" ? "," : "") + a.ToString();
            }

            // The first half of the UNION takes expense transactions with their amount negated and
            // their own deductible flag. The second half takes service charges on security buys
            // and DRIP buys, also negated and marked non-deductible. These are included only when
            // dated before the @year2001 parameter or when the trade flags its charge as an
            // expense. UNION drops rows that match in every column, and each table name carries
            // the database prefix.
            IDbCommand cmd = club.DB.Cmd(
                " SELECT T.ctx_date AS DateStamp,         -EX.cex_amount AS Amount,         T.ctx_type AS MainType,         EX.cex_is_deductable as IsDeductable,         CL.ccl_cash_account as AccountID,         T.ctx_id AS TransactionID,         T.ctx_user_remarks AS Remarks  FROM  ("
                                + this.club.DB.Prefix + "ICA_TRANSACTION T INNER JOIN        "
                                + this.club.DB.Prefix + "ICA_EXPENSE EX ON T.ctx_club = EX.cex_club AND T.ctx_id = EX.cex_transaction) INNER JOIN        "
                                + this.club.DB.Prefix + "ICA_CASH_LEDGER CL ON T.ctx_club = CL.ccl_club AND T.ctx_id = CL.ccl_transaction  WHERE (T.ctx_date <= @end_date) AND        (T.ctx_club = @club_id) AND        (T.ctx_type IN ("
                                + TAccount.EXPENSE + ")) AND        (T.ctx_date >= @start_date) "
                                + ((filter != "") ? " AND (CL.ccl_cash_account in (" + filter + ")) " : "")

                                + "  union   SELECT T.ctx_date AS DateStamp,       - TR.ctr_service_charge AS Amount,         T.ctx_type as MainType,         0 as IsDeductable,         CL.ccl_cash_account as AccountID,         T.ctx_id AS TransactionID,         T.ctx_user_remarks AS Remarks  FROM  ("
                                + this.club.DB.Prefix + "ICA_TRANSACTION T INNER JOIN        "
                                + this.club.DB.Prefix + "ICA_TRADE TR ON T.ctx_club = TR.ctr_club AND T.ctx_id = TR.ctr_transaction) INNER JOIN        "
                                + this.club.DB.Prefix + "ICA_CASH_LEDGER CL ON T.ctx_club = CL.ccl_club AND T.ctx_id = CL.ccl_transaction  WHERE (T.ctx_date <= @end_date) AND        (T.ctx_club = @club_id) AND        (T.ctx_date >= @start_date) AND        (T.ctx_type IN ("
                                + TAccount.BUY_SECURITY + ", "
                                + TAccount.DRIP_BUY + ")) AND        ((T.ctx_date < @year2001) OR (TR.ctr_service_charge_is_expense <> 0)) "
                                + ((filter != "") ? " AND (CL.ccl_cash_account in (" + filter + ")) " : ""));

            club.DB.Param(cmd, "@end_date", EndDate);
            club.DB.Param(cmd, "@club_id", club.ID);
            club.DB.Param(cmd, "@start_date", StartDate);
            club.DB.Param(cmd, "@year2001", new DateTime(2001, 1, 1));
                        
            // Progress budget for reading rows: each 20th row reports 0.005 while budget remains,
            // then only the count, and the remainder is reported at the end; with 50 rows, 0.005
            // goes out at rows 20 and 40, then 0.39.
            double total = 0.40;
            int i = 0;

            using (IDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    CEntry entry = new CEntry();

                    // MainType must come back as a byte, TransactionID and AccountID as int, and
                    // Amount as decimal; other column types make these casts throw.
                    entry.Type = TAccount.TransactionText((byte)r["MainType"]);
                    entry.Transaction = (int)r["TransactionID"];
                    entry.DateStamp = (DateTime)r["DateStamp"];
                    entry.Amount = (double)(decimal)r["Amount"];
                    // Parsing the text form accepts the flag whatever integer type the database
                    // returns for either half of the union; any nonzero value means deductible.
                    entry.Deductible = !(int.Parse(r["IsDeductable"].ToString()) == 0);
                    // A null remark becomes empty text.
                    entry.Description = r.IsDBNull(r.GetOrdinal("Remarks")) ? "" : r["Remarks"].ToString();

                    int account = (int)r["AccountID"];

                    // Linear scan with no break; an id with no matching account leaves Account
                    // empty.
                    foreach (CAccount a in accounts)
                    {
                        if (account == a.cca_id)
                        {
                            entry.Account = a.cca_brief_name;
                        }
                    }

                    Transactions.Add(entry);

                    if (haveProgress)
                    {
                        // The row count only advances when a handler is present, since it feeds
                        // nothing but progress messages.
                        i++;
                        if ((total > 0) && ((i % 20) == 0))
                        {
                            progressForm.Progress(0.005, i.ToString() + " transactions processed ...");
                            total -= 0.005;
                        }
                        else if ((i % 20) == 0)
                        {
                            progressForm.Progress(0, i.ToString() + " transactions processed ...");
                        }
                    }
                }
            }

            if (haveProgress && (total > 0))
            {
                progressForm.Progress(total);
            }
            // Sorts with CEntry.CompareTo, because the union's rows arrive in no set order.
            Transactions.Sort();
            return true;
        }
    }
}
