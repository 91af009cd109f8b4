using System;
using System.Collections;
using System.Data;

namespace JalmeTro.ClubAccounting
{
    public class ReportExpenses : Report
    {        
        /// <summary>
        /// One expense line. Entries sort by date and then by transaction id, so entries sharing a
        /// date keep a stable, repeatable order.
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
            /// Throws ArgumentException for anything that is not a CEntry, including null, so the
            /// list passed to Sort must hold only CEntry objects.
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

        public bool loadTransactions(DateTime StartDate, DateTime EndDate, ArrayList AccountIds)
        {            
            return loadTransactions(StartDate, EndDate, AccountIds, null);
        }

        /// <summary>
        /// Rebuilds Transactions with the expenses dated from StartDate to EndDate, both days
        /// included. An empty AccountIds adds no account condition, so every cash account is read.
        /// </summary>
        public bool loadTransactions(DateTime StartDate, DateTime EndDate, ArrayList AccountIds, IProgressHandler progressForm)
        {            
            bool haveProgress = progressForm != null;
            if (haveProgress) { progressForm.Progress(0.05, "Retrieving transactions ..."); }

            // Cleared first so repeated calls do not pile up entries.
            Transactions.Clear();

            // Used only to turn account ids into brief names; accounts not in this list leave
            // Account empty.
            ArrayList accounts = club.loadAllAccounts(EndDate);

            string filter = "";
            // Builds a comma list such as "3,7,12". The ids are ints, so only digits and commas go
            // into the SQL text.
            foreach (int a in AccountIds)
            {
                filter += (filter != "" ? "," : "") + a.ToString();
            }

            // Reads expense rows plus trade service charges. The sign is flipped so both come out
            // positive. Service charges count as expenses for every trade before 2001 and, from
            // then on, only when flagged as an expense; they are never deductible. UNION also
            // drops exactly duplicate rows.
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
                        
            // Share of the progress bar set aside for this load: each block of 20 rows moves it
            // 0.005 until 0.40 is used up, and any unused rest is added at the end.
            double total = 0.40;
            int i = 0;

            using (IDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    CEntry entry = new CEntry();

                    entry.Type = TAccount.TransactionText((byte)r["MainType"]);
                    entry.Transaction = (int)r["TransactionID"];
                    entry.DateStamp = (DateTime)r["DateStamp"];
                    // Amount comes from the database as decimal and has to be unboxed as decimal
                    // before it is converted to double.
                    entry.Amount = (double)(decimal)r["Amount"];
                    // Parsed through the text form because the two halves of the union may return
                    // different numeric types for this column; any value other than 0 means
                    // deductible.
                    entry.Deductible = !(int.Parse(r["IsDeductable"].ToString()) == 0);
                    entry.Description = r.IsDBNull(r.GetOrdinal("Remarks")) ? "" : r["Remarks"].ToString();

                    int account = (int)r["AccountID"];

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
            // Sorted in memory because the union query has no ORDER BY.
            Transactions.Sort();
            return true;
        }
    }
}
