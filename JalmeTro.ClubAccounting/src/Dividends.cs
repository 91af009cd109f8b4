/*
 * Records security income and foreign-tax entries against a club's accounts, and rewrites them
 * when they change. Each short RecordIncome and RecordForTax overload forwards to the full form.
 * It fills in a null progress handler and a transaction ID of 0, and an ID of 0 makes the full
 * form create a new account transaction. A full form opens a database transaction only when none
 * is open and commits only that one, so calls made inside ChangeIncome, ChangeForTax or the
 * return-of-capital recursion share the caller's transaction. The Change methods rewrite the
 * transaction header, delete its rows and record again under the same ID. ExDivDate looks up an
 * ex-dividend date by ticker.
 */
using System;
using System.Data;
using System.Collections;
using JalmeTro.Util;
using JalmeTro.Testing;

namespace JalmeTro.ClubAccounting {
	public sealed class Dividends {
		
		/// <summary>
		/// The class has only static members, and the private constructor prevents instances.
		/// </summary>
		private Dividends() {
		}

		public static int RecordIncome(
			Club club,
			int security,
			double amount,
			int type,
			DateTime date,
			int cashAccountID,
			string userRemarks,
			DateTime exdivdate) {

			return RecordIncome(club, security, amount, type, date,
				cashAccountID, userRemarks, exdivdate, null);
			}

		public static int RecordIncome(
			Club club,
			int security,
			double amount,
			int type,
			DateTime date,
			int cashAccountID,
			string userRemarks,
			DateTime exdivdate,
			IProgressHandler progressDialog) {

			return RecordIncome(club, security, amount, type, date,
				cashAccountID, userRemarks, exdivdate, 0,progressDialog);
			}

		public static int RecordIncome(
			Club club,
			int security,
			double amount,
			int type,
			DateTime date,
			int cashAccountID,
			string userRemarks,
			DateTime exdivdate,
			int TransactionID) {

			return RecordIncome(club, security, amount, type, date,
				cashAccountID, userRemarks, exdivdate, TransactionID, null);
			}

		/// <summary>
		/// Returns the ID the rows were written under. A nonzero TransactionID reuses an existing
		/// transaction whose rows the caller has already removed, as ChangeIncome does.
		/// </summary>
		public static int RecordIncome(
			Club club,
			int security,
			double amount,
			int type,
			DateTime date,
			int cashAccountID,
			string userRemarks,
			DateTime exdivdate,
			int TransactionID,
			IProgressHandler progressDialog)
		{
			CUtils.UpdateProgressDialog(
				progressDialog,
				"Saving data ...",
				0.05
			);
			// True when no transaction is open yet, and only then does this call begin and commit
			// its own. When false, using(null) is legal and disposes nothing.
			bool ext_tran = (club.DB.Tran == null);
			
			using (ext_tran ? club.DB.BeginTran() : null)
			{
				// info for ROC
				Hashtable capGainIncome = new Hashtable();

				if (TransactionID == 0)
				{
					TransactionID = Main.CreateAccountTransaction(club,
						TAccount.SECURITY_INCOME, userRemarks, date);
				}
				bool addedShares = false;
				// Total of the per-lot excess computed below. It is subtracted from the cash and
				// income amounts, and the excess is recorded separately by the recursive calls at
				// the end.
				double roc_capGain = 0;

				if (type == TAccount.DIST_RETURN_OF_CAPITAL)
				{
					// For each tax lot, totals the share and cost-basis ledger rows dated on or
					// before the distribution date and adds the lot's tax date, so the amount can
					// be split by shares held.
					IDbCommand cmd = club.DB.Cmd(
						"SELECT csl_tax_lot AS TaxLot, " +
						"SUM(csl_shares) AS Shares, " +
						"SUM(csl_cost_basis) AS CostBasis, " +
						"ctl_tax_date as TaxDate " +
						"FROM " + club.DB.Prefix + "ICA_SECURITY_LEDGER SL " +
						"INNER JOIN " + club.DB.Prefix + "ICA_TAX_LOT_DATE TLD " +
						"on SL.csl_club = TLD.ctl_club " +
						"and SL.csl_tax_lot = TLD.ctl_id " +
						"WHERE (csl_club = @club) AND " +
						"(csl_security = @security) AND " +
						"(csl_date <= @date) " +
						"GROUP BY csl_tax_lot, ctl_tax_date");
					club.DB.Param(cmd, "@club", club.ID);
					club.DB.Param(cmd, "@security", security);
					club.DB.Param(cmd, "@date", date);

					// All three tables are keyed by tax lot ID. A lot whose share total is zero is
					// left out of shares but still gets a cost basis and a date.
					Hashtable shares = new Hashtable();
					Hashtable cost_basis = new Hashtable();
					Hashtable dates = new Hashtable();
					double totalShares=0;
					using (IDataReader rdr = cmd.ExecuteReader())
					{
						while (rdr.Read())
						{
							int taxlot = (int)rdr["TaxLot"];

							double numShares = 0;
							if (!rdr.IsDBNull(rdr.GetOrdinal("Shares")))
							{
								numShares = (double)(decimal)rdr["Shares"];
							}
							if (numShares != 0)
							{
								shares[taxlot] = numShares;
							}

							double cb = 0;
							if (!rdr.IsDBNull(rdr.GetOrdinal("CostBasis")))
							{
								cb = (double)(decimal)rdr["CostBasis"];
							}
							cost_basis[taxlot] = cb;

							// A lot with no tax date is dated as of now, and that date decides its
							// gain type below.
							DateTime taxDate = DateTime.Now;
							if (!rdr.IsDBNull(rdr.GetOrdinal("TaxDate")))
							{
								taxDate = (DateTime)rdr["TaxDate"];
							}
							dates[taxlot] = taxDate;

							totalShares += numShares;
						}
					}

					// Writes one security ledger row per lot still holding shares under this
					// transaction. addedShares records that at least one row was written.
					foreach (int taxlot in shares.Keys)
					{
						double numShares = (double)shares[taxlot];
						if (numShares != 0)
						{
							Main.InsertSecurityLedger(club, date,
								TransactionID, security, taxlot, 2,
								// make sure to include this so that security-transfers can be reversed...
								cashAccountID, 0, 0, 0);
							addedShares = true;
						}
					}

					// The guard avoids dividing by zero, and when the amount is not positive no
					// gain is computed.
					if (totalShares != 0 && amount > 0)
					{
						foreach (int taxlot in shares.Keys)
						{
							// Each lot's pro-rata part of the amount, less its cost basis, floored
							// at zero. Example: with amount 100, lot A holds 30 of 100 shares with
							// cost basis 20, giving 30 − 20 = 10. Lot B holds 70 shares with cost
							// basis 90, giving max(70 − 90, 0) = 0. So roc_capGain is 10.
							double dist = Math.Max((amount*((double)shares[taxlot]/totalShares))
								-((double)cost_basis[taxlot]), 0);

							if (dist != 0)
							{
								roc_capGain += dist;

								// Gains are grouped by the type Get_Gain_Type returns from the
								// distribution date, the lot's tax date and the gain, so each type
								// is recorded once at the end.
								int t = Main.Get_Gain_Type(date, (DateTime)dates[taxlot], dist);
								if (! capGainIncome.ContainsKey(t))
								{
									capGainIncome[t] = (double)0;
								}
								capGainIncome[t] = (double)capGainIncome[t] + dist;
							}
						}
					}
				}

				// If no security ledger row was written, the distribution is recorded as
				// DIST_US_LTCG instead. That also makes the subtractions below use zero.
				if (type == TAccount.DIST_RETURN_OF_CAPITAL && (! addedShares))
				{
					type = TAccount.DIST_US_LTCG;
				}

				// Continuing the example, the cash and income rows carry 100 − 10 = 90, and the 10
				// is recorded by a recursive call below.
				Main.InsertCashLedger(club, cashAccountID, TransactionID,
					date, amount -
					(type == TAccount.DIST_RETURN_OF_CAPITAL ? roc_capGain : 0));

				Main.InsertIncome(club, TransactionID, type, security,
					cashAccountID, amount -
					(type == TAccount.DIST_RETURN_OF_CAPITAL ? roc_capGain: 0),
					exdivdate, date);

				// Only a return of capital writes security ledger rows here, so only then are the
				// security's later balances recomputed from this date.
				if (type == TAccount.DIST_RETURN_OF_CAPITAL)
				{
					// security transfer - i.e. disribution of cash
					// we now need to recalculate all following ledger balances
					new JalmeTro.ClubAccounting.AccountingUpdate(club)
						.Security(security, date, progressDialog);

				}
				// Runs for every income type, after the cash and income rows are in place, so the
				// unit ledger is recomputed from the distribution date.
				new JalmeTro.ClubAccounting.Valuations(club)
					.Update_Unit_Ledger(date, progressDialog);

				// now apply any additional dist types..
				foreach (int t in capGainIncome.Keys)
				{
					// Each gain total is rounded to four places and skipped when that gives zero.
					// The recursive call passes no TransactionID, so it creates its own
					// transaction. Because it runs while the database transaction is open, it does
					// not commit.
					double val = Math.Round((double)capGainIncome[t],4);
					if (val != 0)
					{
						RecordIncome(club, security, val, t, date,
							cashAccountID, userRemarks, exdivdate);
					}
				}
				
				if (ext_tran)
				{
					club.DB.CommitTran();
				}
				return TransactionID;
			}
		} // RecordIncome

		public static bool ChangeIncome(
			Club club,
			int security,
			double amount,
			int type,
			DateTime date,
			int cashAccountID,
			string userRemarks,
			DateTime exdivdate,
			int transaction) {

			return ChangeIncome(club, security, amount, type, date,
				cashAccountID, userRemarks, exdivdate, transaction, null);
		}

		/// <summary>
		/// Unlike RecordIncome, this always begins its own database transaction. Returns true when
		/// nothing throws.
		/// </summary>
		public static bool ChangeIncome(
			Club club,
			int security,
			double amount,
			int type,
			DateTime date,
			int cashAccountID,
			string userRemarks,
			DateTime exdivdate,
			int transaction,
			IProgressHandler progressDialog)
		{
			using (club.DB.BeginTran())
			{
				Main.UpdateAccountTransaction(club,
					TAccount.SECURITY_INCOME, userRemarks, date, transaction);

				Main.DeleteIncome(club, transaction);
				Main.DeleteCashLedger(club, transaction);
				Main.DeleteSecurityLedger(club, transaction);

				// Passing the existing ID stops RecordIncome from creating a new transaction.
				// Because a transaction is open, RecordIncome leaves committing to this method.
				RecordIncome(club, security, amount, type, date,
					cashAccountID, userRemarks, exdivdate, transaction, progressDialog);

				club.DB.CommitTran();
				return true;
			}
		}

		public static int RecordForTax(
			Club club,
			int security,
			double amount,
			DateTime date,
			int cashAccountID,
			string userRemarks) {

			return RecordForTax(club, security, amount, date,
				cashAccountID, userRemarks, null);
			}

		public static int RecordForTax(
			Club club,
			int security,
			double amount,
			DateTime date,
			int cashAccountID,
			string userRemarks,
			IProgressHandler progressDialog) {

			return RecordForTax(club, security, amount, date,
				cashAccountID, userRemarks, 0, progressDialog);
			}

		public static int RecordForTax(
			Club club,
			int security,
			double amount,
			DateTime date,
			int cashAccountID,
			string userRemarks,
			int TransactionID) {

			return RecordForTax(club, security, amount, date,
				cashAccountID, userRemarks, TransactionID, null);
			}

		public static int RecordForTax(
			Club club,
			int security,
			double amount,
			DateTime date,
			int cashAccountID,
			string userRemarks,
			int TransactionID,
			IProgressHandler progressDialog)
		{
			CUtils.UpdateProgressDialog(
				progressDialog,
				"Saving data ...",
				0.05
			);
			
			bool ext_tran = (club.DB.Tran == null);
	
			using (ext_tran ? club.DB.BeginTran() : null)
			{
				if (TransactionID == 0)
				{
					TransactionID = Main.CreateAccountTransaction(club,
						TAccount.FOREIGN_TAX, userRemarks, date);
				}
				// Writes a single DIST_FOREIGN_TAX income row, with no cash or security ledger
				// rows, and uses date as both the ex-dividend date and the date.
				Main.InsertIncome(club, TransactionID, TAccount.DIST_FOREIGN_TAX,
					security, cashAccountID, amount, date, date);

				if (ext_tran)
				{
					club.DB.CommitTran();
				}
				return TransactionID;
			}
		} // RecordForTax

		public static bool ChangeForTax(
			Club club,
			int security,
			double amount,
			DateTime date,
			int cashAccountID,
			string userRemarks,
			int transaction) {

			return ChangeForTax(club, security, amount, date,
				cashAccountID, userRemarks, transaction, null);
			}

		public static bool ChangeForTax(
			Club club,
			int security,
			double amount,
			DateTime date,
			int cashAccountID,
			string userRemarks,
			int transaction,
			IProgressHandler progressDialog) {

			using (club.DB.BeginTran())
			{
				Main.UpdateAccountTransaction(club, TAccount.FOREIGN_TAX,
					userRemarks, date, transaction);

				// Only income rows are deleted, matching the single row RecordForTax writes.
				Main.DeleteIncome(club, transaction);

				RecordForTax(club, security, amount, date, cashAccountID,
					userRemarks, transaction, progressDialog);

				club.DB.CommitTran();
				return true;
			}
		}

		/// <summary>
		/// Returns div_date unchanged when no row matches. A row matches when it has this ticker
		/// and its pay date is within 29 days either side of div_date.
		/// </summary>
		public static DateTime ExDivDate(Club club, string ticker, DateTime div_date)
		{
			DateTime exdiv_date = div_date;
			
			IDbCommand exdiv_cmd = club.DB.Cmd(@"
SELECT 
  cast(DeclarationDate as datetime) as DeclaredDate,
  cast(ExDate as datetime) as ExDate, 
  cast(RecordDate as datetime) as RecordDate,  
  cast(PayDate as datetime) as PayDate
FROM  BI_SSG_MSTAR..MSTAR_Dividends mdiv
INNER JOIN BI_SSG_MSTAR..MSTAR_Company co on mdiv.shareclassid=co.iid
WHERE 
  Co.Ticker = @ticker 
  and ABS(DATEDIFF(DAY,PayDate,@date))<30
ORDER BY cast(ExDate as datetime) DESC
");
			club.DB.Param(exdiv_cmd, "@ticker", new JalmeTro.Data.StringFormat(20), ticker);
			club.DB.Param(exdiv_cmd, "@date", div_date);

			using (IDataReader r = exdiv_cmd.ExecuteReader())
			{
				// Rows arrive in descending ExDate order and each one overwrites the result, so
				// the last and earliest ex-date is returned. With two matches, the later ex-date
				// is read first and then replaced by the earlier one.
				while (r.Read())
				{
					exdiv_date = (DateTime)r["ExDate"];
				}
			}

			return exdiv_date;
		}

	} // Dividends
} // namespace
