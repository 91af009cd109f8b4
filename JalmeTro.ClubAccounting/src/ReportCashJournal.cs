/*
 * Builds a cash journal for one club. It loads every non-petty-cash account with its balance as of
 * the start date. It then reads the ledger-backed transactions in the date range and keeps only
 * those that post to a selected account. Results accumulate in the public AllAccounts, Accounts
 * and Transactions lists. The constructor creates these lists empty and CalculateReport only
 * appends to them, so calling it twice on one instance adds to the earlier results. A table of
 * security names, built between the two queries, replaces remarks on income and dividend rows, and
 * an optional progress handler receives fractions adding up to about 0.8.
 */
using System;
using System.Collections;

using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace JalmeTro.ClubAccounting
{
	public class ReportCashJournal : Report
	{
		/// <summary>
		/// One journal row per transaction per cash account, since the query groups ledger amounts
		/// by both.
		/// </summary>
		public class CTransaction
		{
			public int ID;
			public DateTime Date = DateTime.Now;
			public double Receipts;
			public double Expenditures;
			public int Account;
			public int Type;
			public int IncomeType = 0;
			public string TypeText = "";
			public string Remarks = "";
		}

		public class CAccount
		{
			public int ID;
			public double Balance;
			public string Name = "";
		}

        /// <summary>
        /// Sentinel value placed in the account list passed to CalculateReport to select every
        /// account.
        /// </summary>
        public static int ACCOUNTS_ALL = -1;

		/// <summary>
		/// AllAccounts receives every non-petty-cash account, while Accounts receives only the
		/// requested ones and is what decides which transactions are kept.
		/// </summary>
		public ArrayList AllAccounts;
		public ArrayList Accounts;
		public ArrayList Transactions;

		public ReportCashJournal(Club club) : base(club)
		{
			this.club = club;
			Accounts = new ArrayList();
			AllAccounts = new ArrayList();
			Transactions = new ArrayList();
		}

		public bool CalculateReport(ArrayList arrAccounts, DateTime StartDate, DateTime EndDate)
		{
			return CalculateReport(arrAccounts, StartDate, EndDate, null);
		}

		/// <summary>
		/// Runs two queries in order: the accounts query must fill Accounts first, because the
		/// transaction loop filters against it. Both date bounds go straight to SQL as parameters.
		/// Every path that completes returns true, and database or parse errors propagate as
		/// exceptions.
		/// </summary>
		public bool CalculateReport(ArrayList arrAccounts, DateTime StartDate, DateTime EndDate, IProgressHandler progressForm)
		{
			bool hasStatus = (progressForm != null);

			//
			// load in all the accounts, pre-store the starting balance
			//

			IDbCommand cmd = club.DB.Cmd(
				" select cca_id,                                                        " +
				"        cca_brief_name,                                                " +
				"        (select sum(ccl_amount)                                                     " +
				"           from " +club.DB.Prefix+"ICA_CASH_LEDGER                        " +
				"          where ccl_club = @cca_club                                       " +
				"            and ccl_cash_account = cca_id                                  " +
				"            and ccl_date < @start_date)*1 as balance    " +	// 2/24/06 multiplication by 1 casts possible integer result to double
				"   from " +club.DB.Prefix+"ICA_CASH_ACCOUNT                       " +
				"   where cca_club = @cca_club                                       " +
				"     and cca_is_petty_cash = 0                                  "
			);

			// The correlated subquery sums only ledger entries dated strictly before StartDate, so
			// an entry on StartDate itself shows in the journal rather than in the opening
			// balance.
			club.DB.Param(cmd, "@cca_club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);

			using(IDataReader reader = cmd.ExecuteReader())
			{
				int BALANCE = reader.GetOrdinal("balance");
				while(reader.Read())
				{
					CAccount ca = new CAccount();
					ca.ID = int.Parse(((IDataRecord)reader)["cca_id"].ToString());
					ca.Name = ((IDataRecord)reader)["cca_brief_name"].ToString();
					ca.Balance = 0;

					// The subquery yields NULL for an account with no earlier ledger entries,
					// which leaves Balance at 0.
					if(!reader.IsDBNull(BALANCE))
						ca.Balance = double.Parse(((IDataRecord)reader)[BALANCE].ToString());

					AllAccounts.Add(ca);

					// Contains compares boxed ints by value, so passing ACCOUNTS_ALL (-1) in the
					// list selects every account.
					if(arrAccounts.Contains(ca.ID) || arrAccounts.Contains(ACCOUNTS_ALL))
						Accounts.Add(ca);
				}
			}

			// First of two fixed 0.05 steps; the second follows once the transaction query has
			// executed.
			if (hasStatus)
				progressForm.Progress(0.05);

			//
			// build a lookup for security transactions and store it in a hashtable
			//

			Hashtable securityNameByID = new Hashtable();

			// Maps security ID to name so that income and dividend rows can show a readable
			// security in Remarks.
			foreach (Security security in club.loadAllSecurities(DateTime.Now))
				securityNameByID[security.ID] = security.cse_name;

			//
			// pull out the transactions.  we need the security id and name for security (Incomes and Expenses).
			//

			cmd = club.DB.Cmd( 
				" select ctx_id,                                               " +
				"        ctx_type,                                             " +
				"        ctx_date,                                             " +
				"        ctx_user_remarks,                                     " +
				"        ccl_cash_account,                                     " +
				"        cin_type,                                             " +
				"        sum(ccl_amount) as amount,                            " +
				"        cin_security,                                         " +
                "        (select top 1 csl_security from " +club.DB.Prefix+"ica_security_ledger where csl_transaction = ctx_id and csl_club=@club) AS AffectedSecurity" +  //only for CTX_deposit - with dividends
				"   FROM ("+club.DB.Prefix+"ICA_CASH_ACCOUNT AS CA                        " +
				"        INNER JOIN ("+club.DB.Prefix+"ICA_TRANSACTION AS T                    " +
				"                INNER JOIN "+club.DB.Prefix+"ICA_CASH_LEDGER AS CL            " +
				"                   ON (T.ctx_id = CL.ccl_transaction)                   " +
				"                  AND (T.ctx_date = CL.ccl_date)                        " +
				"                  AND (T.ctx_club = CL.ccl_club))                       " +
				"           ON (CA.cca_id = CL.ccl_cash_account)                 " +
				"          AND (CA.cca_club = CL.ccl_club))                    " +
				"             LEFT JOIN "+club.DB.Prefix+"ICA_INCOME AS I                " +
				"            ON (T.ctx_id = I.cin_transaction)                    " +
				"           AND (T.ctx_date = I.cin_date)                         " +
				"           AND (T.ctx_club = I.cin_club)                      " +
				"  where ctx_club = @club                                  " +
				"    and cca_is_petty_cash = 0                           " +
				"  group by ctx_id, ctx_type, ctx_date,                           " +
				"    ctx_user_remarks, ccl_cash_account,                   " +
				"    cin_type, cin_security                      " +
				" having ctx_date >= @start_date                           " +
				"    and ctx_date <= @end_date                           " +
				"  order by ctx_date, ctx_id                            ");

			// The query sums ledger amounts per transaction and account, keeps dates from
			// StartDate to EndDate inclusive, and returns rows ordered by date, then transaction
			// ID.
			club.DB.Param(cmd, "@club", club.ID);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);

			using (IDataReader reader = cmd.ExecuteReader())
			{
				if (hasStatus)
					progressForm.Progress (0.05);

				// pauser is the remaining progress budget (0.7), spent in 0.005 steps every third
				// row and flushed after the loop.
				double pauser = 0.7;
				int idx = 0;
				double amount= 0;

				int INCOME_TYPE = reader.GetOrdinal("cin_type");
				int INCOME_SECURITY_ID = reader.GetOrdinal("cin_security");
                int AFFECTED_SECURTIY_ID = reader.GetOrdinal("AffectedSecurity");     //most transactions will be DBnull
				while (reader.Read())
				{
					ReportCashJournal.CTransaction mc = new CTransaction();
					mc.ID = int.Parse(((IDataRecord)reader)["ctx_id"].ToString());
					mc.Date = DateTime.Parse(((IDataRecord)reader)["ctx_date"].ToString());
					mc.Type = int.Parse(((IDataRecord)reader)["ctx_type"].ToString());
					mc.IncomeType = (reader.IsDBNull(INCOME_TYPE) ? 0 : int.Parse(((IDataRecord)reader)["cin_type"].ToString()));
					mc.Account = int.Parse(((IDataRecord)reader)["ccl_cash_account"].ToString());
					amount = double.Parse(((IDataRecord)reader)["amount"].ToString());
					// A zero amount lands in Expenditures as 0. Negative sums are stored with
					// their sign, not negated.
					if(amount > 0)
						mc.Receipts = amount;
					else
						mc.Expenditures = amount;

					// Income transactions are labelled by their distribution kind (IncomeType from
					// the income join, 0 when absent); every other type is labelled by its
					// transaction type.
					if(mc.Type == TAccount.ACCOUNT_INCOME || mc.Type == TAccount.SECURITY_INCOME)
						mc.TypeText = TAccount.DistributionNames(mc.IncomeType);
					else
						mc.TypeText = TAccount.TransactionText(mc.Type);

					// The remarks are set in three steps and the last applicable one wins: user
					// remarks, then the income security name, then the affected security name.
					if(!reader.IsDBNull(reader.GetOrdinal("ctx_user_remarks")))
						mc.Remarks = ((IDataRecord)reader)["ctx_user_remarks"].ToString();

					//
					// for income and expenses we want to use the security name. 
					if (!reader.IsDBNull(INCOME_SECURITY_ID))
					{
						// The direct cast requires the column to come back as an int. A security
						// missing from the lookup leaves the earlier remarks in place.
						int securityID = (int)((IDataRecord)reader)[INCOME_SECURITY_ID];
						if (securityNameByID.ContainsKey(securityID))
							mc.Remarks =securityNameByID[securityID].ToString();
					}

                    //for security deposits with dividends we want to display Affected_security
                    if (!reader.IsDBNull(AFFECTED_SECURTIY_ID))
                    {
                        // Runs after the income-security step, so for a row that has both, the
                        // affected security name is the one kept.
                        int securityID = (int)((IDataRecord)reader)[AFFECTED_SECURTIY_ID];
                        if (securityNameByID.ContainsKey(securityID))
                            mc.Remarks = securityNameByID[securityID].ToString();
                    }

					// Transactions on cash accounts that were not selected are read but dropped
					// here.
					bool found = false;
					foreach(CAccount acct in Accounts)
					{
						if(mc.Account == acct.ID)
						{
							found = true;
						}
					}

					if(found)
						Transactions.Add(mc);

					if (hasStatus)	
					{
						// checked makes an overflow of the counter throw OverflowException rather
						// than wrap.
						idx = checked(idx + 1);

						// Example: with 30 rows, ten 0.005 steps are reported (0.05) and about
						// 0.65 of the budget remains. Once the budget runs out, only the message
						// updates, with a 0.0 step.
						if (pauser > 0 && idx % 3 == 0)
						{
							progressForm.Progress (0.005, idx.ToString() + " transactions processed ...");
							pauser -= 0.005;
						}
						else if (idx % 3 == 0)
						{
							progressForm.Progress (0.0, idx.ToString() + " transactions processed ...");
						}
					}

				}

				// Reports whatever budget is left, so the handler gets about the full 0.7 even
				// when there are few rows.
				if (hasStatus && pauser > 0) 
					progressForm.Progress (pauser);
			}

			return true;
		}
	}
}
