/*
 * Builds a petty cash journal for one club over a date range and leaves the result in the public
 * Result and Total fields. It runs three queries in a fixed order on the shared club.DB
 * connection. First it finds the petty cash account id, which the next two queries need. Then it
 * sums that account's ledger amounts dated before StartDate to get the opening balance. Last, it
 * loads each ledger row joined to its transaction in the range, ordered by date. Result is never
 * cleared, so calling CalculateReport twice on one instance appends to the first call's entries.
 */
using System;
using System.Collections;

using JalmeTro.Util;
using JalmeTro.Data;


namespace JalmeTro.ClubAccounting {
	using System;
	using System.Data;
	using System.Collections;


	public class ReportPettyCashJournal : Report {


		public ArrayList Result;
		public double Total;

		public ReportPettyCashJournal(Club club) : base(club) {
			// Sets the club field inherited from Report, which every query below reads for its ID,
			// connection and table prefix.
			this.club = club;
			this.Result = new ArrayList();
			this.Total = 0;
		}

		/// <summary>
		/// Passing null turns off every progress call in the full overload.
		/// </summary>
		public bool CalculateReport(DateTime StartDate, DateTime EndDate) {
			return this.CalculateReport(StartDate, EndDate, null);
		}

		public bool CalculateReport(DateTime StartDate, DateTime EndDate, IProgressHandler progressForm) {

			bool useProgress = (progressForm != null);

			int PettyCash = 0;
			// Only the first row returned is used, so the account picked depends on row order when
			// more than one account has the flag set.
			IDbCommand cmd = club.DB.Cmd(
				"SELECT cca_id FROM " +
				club.DB.Prefix +
				"ICA_CASH_ACCOUNT " +
				"WHERE (cca_club = @cca_club) " +
				"AND (cca_is_petty_cash <> 0)");
			club.DB.Param(cmd, "@cca_club", club.ID);
			if(useProgress) progressForm.Progress(0.05, "Retrieving petty cash account information ...");
			using(IDataReader reader = cmd.ExecuteReader()) {
				if(reader.Read()) {
					PettyCash = (int)reader["cca_id"];
				} else {
					// Without a petty cash account the report stops here, and Result and Total
					// keep whatever they held before.
					return false;
				}
			}

			if(useProgress) progressForm.Progress(0.05, "Retrieving petty cash balance ...");
			// Opening balance: the sum of ledger amounts for the account dated before
			// StartDate.
			cmd = club.DB.Cmd(
				"SELECT SUM(ccl_amount) AS balance " +
				"FROM " +
				club.DB.Prefix +
				"ICA_CASH_LEDGER " +
				"WHERE (ccl_club = @ccl_club) " +
				"AND (ccl_cash_account = @ccl_cash_account) " +
				"AND (ccl_date < @ccl_date)");
			club.DB.Param(cmd, "@ccl_club", club.ID);
			club.DB.Param(cmd, "@ccl_cash_account", PettyCash);
			club.DB.Param(cmd, "@ccl_date", StartDate);
			using(IDataReader reader = cmd.ExecuteReader()) {
				if(reader.Read()) {
					// SUM yields NULL when no rows match, so Total then stays at its prior value,
					// which is 0 on a fresh instance.
					if(!reader.IsDBNull(0)) {
						// The column must be unboxed as decimal, its exact boxed type, before it
						// can be converted to double.
						this.Total = (double)(decimal)reader["balance"];
					}
				}
			}

			// The range is inclusive at both ends and is filtered on ctx_date, the transaction's
			// date, while the opening balance above filters on ccl_date.
			cmd = club.DB.Cmd(
				" select ctx_id," +
				"                                           ctx_type," +
				"                                           ctx_date," +
				"                                           ccl_amount" +
				"                                     from " + club.DB.Prefix + "ICA_TRANSACTION T" +
				"           inner join " + club.DB.Prefix + "ICA_CASH_LEDGER CL" +
				"      on T.ctx_club = Cl.ccl_club" +
				"                        and T.ctx_id   = Cl.ccl_transaction" +
				"               where ctx_club = @ctx_club" +
				"                            and ccl_cash_account = @ccl_cash_account" +
				"            and ctx_date >= @start_date" +
				"                         and ctx_date <= @end_date" +
				"                        order by ctx_date" +
				"						        ");

			club.DB.Param(cmd, "@ctx_club", club.ID);
			club.DB.Param(cmd, "@ccl_cash_account", PettyCash);
			club.DB.Param(cmd, "@start_date", StartDate);
			club.DB.Param(cmd, "@end_date", EndDate);

			if(useProgress) progressForm.Progress(0.05, "Retrieving petty cash transactions ...");
			using(IDataReader reader = cmd.ExecuteReader()) {
				while(reader.Read()) {
					CEntry ce = new CEntry();
					ce.Amount = (double)(decimal)reader["ccl_amount"];
					ce.DateStamp = (DateTime)reader["ctx_date"];
					ce.TransactionID = (int)reader["ctx_id"];
					// The column is unboxed as byte, which is required, and then widened into the
					// int field.
					ce.TransactionType = (byte)reader["ctx_type"];
					this.Result.Add(ce);
				}
			}

			if(useProgress) progressForm.Progress(0.1);

			return true;
		}

		/// <summary>
		/// One journal line, copied from one joined transaction and ledger row.
		/// </summary>
		public class CEntry {

			public DateTime DateStamp;
			public int TransactionType;
			public int TransactionID;
			public double Amount;

			/// <summary>
			/// The parameter order (ID, date, type, amount) differs from the field order, so check
			/// the order at each call site.
			/// </summary>
			public CEntry(int TransactionID, DateTime DateStamp, int TransactionType, double Amount) {
				this.TransactionID = TransactionID;
				this.DateStamp = DateStamp;
				this.TransactionType = TransactionType;
				this.Amount = Amount;
			}

			/// <summary>
			/// CalculateReport uses this constructor and then fills the fields one by one.
			/// </summary>
			public CEntry() {
			}
		}
	}
}
