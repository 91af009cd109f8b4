/*
 * Builds a list of dividend and foreign-tax income entries for chosen securities over a date
 * range, for one club. Rows are read from the income, security, transaction and cash-account
 * tables and then filtered in memory by security ID. The entries are sorted by date and
 * transaction, and each amount is split into qualifying and non-qualifying parts using
 * Distributions.Get_Qualifying_Dividend. Progress is reported in two phases, each with its own
 * 0.35 budget.
 */
using System;
using System.Collections;
using System.Data;


namespace JalmeTro.ClubAccounting
{
	public class ReportSecurityDividends : Report
	{
		private int ClubID;

		/// <summary>
		/// Holds CEntry items. loadTransactions clears and refills it.
		/// </summary>
		public ArrayList Transactions = new ArrayList();

		public ReportSecurityDividends(Club club) : base(club)
		{
			this.club = club;
			ClubID = club.ID;
		}
		
		public ReportSecurityDividends(int ClubID) : base(null)
		{
			this.club = null;
			this.ClubID = ClubID;
		}

		public bool loadTransactions(ArrayList SecurityIDs, DateTime StartDate, DateTime EndDate)
		{
			return loadTransactions(SecurityIDs, StartDate, EndDate, null);
		}

		public bool loadTransactions(
			ArrayList SecurityIDs,
			DateTime StartDate,
			DateTime EndDate,
			IProgressHandler progressForm)
		{
			bool updateProgress = (progressForm != null);
			Transactions.Clear();

			// Selects dividend and foreign-tax income rows dated within the range, inclusive at
			// both ends, and skips petty-cash accounts. The left join keeps rows that have no cash
			// account.
			IDbCommand cmd = club.DB.Cmd(@" SELECT T.ctx_date AS DateStamp, 
        I.cin_ex_div_date AS ExDivDate, 
        I.cin_amount AS Amount, 
        S.cse_name AS SecurityName, 
        I.cin_security AS SecurityID, 
        I.cin_transaction AS TransactionID, 
        T.ctx_user_remarks AS Remarks
FROM ((ICA_INCOME AS I LEFT JOIN ICA_CASH_ACCOUNT AS CA ON (I.cin_cash_account = CA.cca_id) AND (I.cin_club = CA.cca_club)) INNER JOIN ICA_SECURITY AS S ON (I.cin_club = S.cse_club) AND (I.cin_security = S.cse_id)) INNER JOIN ICA_TRANSACTION AS T ON (I.cin_transaction = T.ctx_id) AND (I.cin_club = T.ctx_club)
WHERE (T.ctx_date <= @end_date) AND
       (T.ctx_club = @club) AND
       (T.ctx_date >= @start_date) AND
       ((I.cin_type = " + TAccount.DIST_DIVIDEND + ") OR (I.cin_type = " +
TAccount.DIST_FOREIGN_TAX + @")) AND
       ((I.cin_cash_account IS NULL) OR (CA.cca_is_petty_cash = 0)) ");
			club.DB.Param(cmd, "@end_date", EndDate);
			club.DB.Param(cmd, "@club", ClubID);
			club.DB.Param(cmd, "@start_date", StartDate);

			if (updateProgress)
				progressForm.Progress(0.05, "Retrieving security transactions; please be patient ...");
			// Budget spent in 0.005 steps, one step per 10 matched rows. 0.35 / 0.005 = 70 steps,
			// so steps stop after about 700 rows, and after that only the count message is sent.
			double progress = 0.35;
			int numTransactions = 0;
			using (IDataReader r = cmd.ExecuteReader())
			{
				int idxTransaction = r.GetOrdinal("TransactionID");
				int idxDateStamp = r.GetOrdinal("DateStamp");
				int idxSecurityID = r.GetOrdinal("SecurityID");
				int idxSecurityName = r.GetOrdinal("SecurityName");
				int idxExDivDate = r.GetOrdinal("ExDivDate");
				int idxAmount = r.GetOrdinal("Amount");
				int idxRemarks = r.GetOrdinal("Remarks");

				while (r.Read())
				{
					if (!r.IsDBNull(idxSecurityID))
					{
						int security = (int)r[idxSecurityID];
						// Security filtering happens here row by row rather than in SQL, so an
						// empty list yields no entries.
						if (SecurityIDs.Contains(security))
						{
							CEntry e = new CEntry();

							e.Amount = r.IsDBNull(idxAmount) ? 0 : (double)r.GetDecimal(idxAmount);
							e.Transaction = r.GetInt32(idxTransaction);
							e.DateStamp = r.GetDateTime(idxDateStamp);
							e.ExDivDate = r.GetDateTime(idxExDivDate);
							e.Remarks = r[idxRemarks].ToString();
							e.SecurityName = r[idxSecurityName].ToString();

							Transactions.Add(e);
						
							if (updateProgress)
							{
								++numTransactions;
								if (progress > 0 && (numTransactions%10)==0)
								{
									progressForm.Progress(0.005, numTransactions.ToString() +
										" transactions processed ...");
									progress -= 0.005;
								}
								else if ((numTransactions%10)==0)
								{
									progressForm.Progress(0, numTransactions.ToString() +
										" transactions processed ...");
								}
							}
						}
					}
				}
			}
			
			if (updateProgress)
				progressForm.Progress(progress, "Calculating dividends ...");

			// sort results by date
			Transactions.Sort();

			// Passed by ref to every call, so whatever it holds carries across all entries in this
			// load.
			Hashtable quals = new Hashtable();

			progress = 0.35;
			numTransactions = 0;
			foreach (CEntry e in Transactions)
			{
				if (updateProgress)
				{
					++numTransactions;
					// In this phase a step is taken for every entry, so the budget runs out after
					// about 70 entries.
					if (progress > 0)
					{
						progressForm.Progress(0.005, "Calculating dividends (" + 
							numTransactions.ToString() + " of " +
							Transactions.Count.ToString() + ")");
						progress -= 0.005;
					}
					else 
					{
						progressForm.Progress(0, "Calculating dividends (" +
							numTransactions.ToString() + " of " +
							Transactions.Count.ToString() + ")");
					}
				}

				double amount = e.Amount;
				double qpct = Distributions.Get_Qualifying_Dividend(club, e.Transaction, ref quals, true);

				// Example: an amount of 50 with a qualifying fraction of 0.6 leaves Amount 30 and
				// NQAmount 20.
				e.Amount = amount * qpct;
				e.NQAmount = amount - e.Amount;
			}

			// Passes whatever budget is left, so the phase's steps add up to its full 0.35.
			if (updateProgress && progress>0)
				progressForm.Progress(progress);

			return true;
		}

		//////////////////////////////////// CEntry ////////////////////////////////////
		public class CEntry : IComparable
		{
			public int Transaction;
			public DateTime DateStamp;
			public DateTime ExDivDate;
			public double Amount;
			public double NQAmount;
			public string Remarks = "";
			public string SecurityName = "";

			public CEntry() {}

			/// <summary>
			/// Orders entries by DateStamp, and entries with the same date by transaction ID.
			/// Transactions.Sort relies on this order. Any argument that is not a CEntry throws.
			/// </summary>
			public int CompareTo(object obj)
			{
				if (obj is CEntry)
				{
					CEntry le = this;
					CEntry re = (CEntry)obj;

					if (re.DateStamp==le.DateStamp)
						return le.Transaction.CompareTo(re.Transaction);
					return le.DateStamp.CompareTo(re.DateStamp);
				}
				else
				{
					throw new ArgumentException("object is not a CEntry");
				}
			}

		}
	} // end class
} // end namespace
