using System;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting {
	/// <summary>
	/// Call AccountIncome.RecordAccountIncome to record an income transaction, which is one without a security.
	/// </summary>
	public sealed class AccountIncome {

		#region constructors

		/// <summary>
		/// Private constructor: this class only exposes static methods.
		/// </summary>
		private AccountIncome() {
		}
		#endregion	
		
		/// <summary>
		/// Record an income transaction, which is one without a security
		/// </summary>
		/// <param name="club">the current club</param>
		/// <param name="amount">the amount of the transaction</param>
		/// <param name="date">the date of the transaction</param>
		/// <param name="cashAccountID">the cash account ID associated with this transaction</param>
		/// <param name="userRemarks">a given comment by the user</param>
		/// <param name="type">the type of income</param>
		public static int RecordAccountIncome(Club club, double amount, DateTime date,
			int cashAccountID, string userRemarks, Int32 type) {
			return RecordAccountIncome(club, amount, date, cashAccountID, userRemarks, type, null);
		}

		/// <summary>
		/// Record an income transaction, which is one without a security
		/// </summary>
		/// <param name="club">the current club</param>
		/// <param name="amount">the amount of the transaction</param>
		/// <param name="date">the date of the transaction</param>
		/// <param name="cashAccountID">the cash account ID associated with this transaction</param>
		/// <param name="userRemarks">a given comment by the user</param>
		/// <param name="type">the type of income</param>
		/// <param name="progressDialog">progress dialog to update user</param>
		public static int RecordAccountIncome(Club club, double amount, DateTime date,
			int cashAccountID, string userRemarks, Int32 type, IProgressHandler progressDialog) {
				return RecordAccountIncome(club, amount, date, cashAccountID, userRemarks, type, 0, progressDialog);
		}

		/// <summary>
		/// A nonzero TransactionID reuses that existing transaction instead of creating a new
		/// account-income transaction.
		/// </summary>
		public static int RecordAccountIncome(Club club, double amount, DateTime date,
			int cashAccountID, string userRemarks, Int32 type, int TransactionID) {
				return RecordAccountIncome(club, amount, date, cashAccountID, userRemarks, type, TransactionID, null);
		}

		public static int RecordAccountIncome(Club club, double amount, DateTime date,
			int cashAccountID, string userRemarks, Int32 type, int TransactionID, IProgressHandler progressDialog) {

			Boolean bTran = false;

			CUtils.UpdateProgressDialog(progressDialog, "Saving data ...", 0.05);

			// Opens its own database transaction only when none is active, so a caller's
			// transaction, as in ChangeAccountIncome, wraps this work and is committed by that
			// caller.
			if(club.DB.Tran == null) {
				bTran = true;
			}

			CUtils.UpdateProgressDialog(progressDialog, "Saving data ...", 0.05);

			// A null using resource is allowed in C#, so no transaction object is disposed when
			// the caller owns it.
			using (bTran ? club.DB.BeginTran() : null) {
				// Insert transaction
				if (TransactionID == 0) {
					TransactionID = Main.CreateAccountTransaction(
						club,
						TAccount.ACCOUNT_INCOME,
						userRemarks,
						date);
				}

				// Insert income from club to cash account
				Main.InsertIncome(
					club,
					TransactionID,
					type,
					0,
					cashAccountID,
					amount,
					date,
					date);

				// Insert "Income" to cash account side
				Main.InsertCashLedger(club, cashAccountID, TransactionID, date, amount);

				// update unit ledger
				new Valuations(club).Update_Unit_Ledger(
					date,
					progressDialog);

				// Commits only the transaction this call opened; a caller-owned one is left for
				// the caller to commit.
				if (bTran) {
					club.DB.CommitTran();
				}

				return TransactionID;				
			}
		}

		public static Boolean ChangeAccountIncome(Club club, double amount, DateTime date,
			int cashAccountID, string userRemarks, int type, int transaction) {
				return ChangeAccountIncome(
					club,
					amount,
					date,
					cashAccountID,
					userRemarks,
					type,
					transaction,
					null);
		}

		/// <summary>
		/// Rewrites an income in place: the transaction is kept and its income and cash ledger rows
		/// are deleted and re-inserted under the same ID inside one database transaction.
		/// </summary>
		public static Boolean ChangeAccountIncome(Club club, double amount, DateTime date,
			int cashAccountID, string userRemarks, int type, int transaction, IProgressHandler progressDialog) {
			using(club.DB.BeginTran()) {
				Main.UpdateAccountTransaction(club, TAccount.ACCOUNT_INCOME, userRemarks, date, transaction);
				Main.DeleteIncome(club, transaction);
				Main.DeleteCashLedger(club, transaction);
				AccountIncome.RecordAccountIncome(
					club, amount, date, cashAccountID,
					userRemarks, type, transaction, progressDialog);
				club.DB.CommitTran();
				return true;
			}
		}
	}
}
