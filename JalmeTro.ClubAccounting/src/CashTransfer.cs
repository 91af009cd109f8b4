/*
 * Records a cash move between two cash accounts as one account transaction carrying two cash
 * ledger rows, with the amount negated on the source and positive on the destination, then
 * refreshes the unit ledger from the transfer date. Every RecordTransfer overload ends in the
 * eight-argument one, which fills in no progress handler and transaction 0. Changing a transfer
 * opens a database transaction, updates the existing transaction row, deletes its ledger rows and
 * records them again under the same number.
 */
using System;
using System.Data.OleDb;

namespace JalmeTro.ClubAccounting
{
	//Note: A cash transfer involves two accounts and is recorded using two cash ledger entries but is only one transaction num.
	public sealed class CashTransfer
	{
		/// <summary>
		/// Private, so the class is used only through its static methods.
		/// </summary>
		private CashTransfer()
		{
		}

        public static int RecordTransfer(Club club, double amount, DateTime date, int cashAccountIDFrom, int cashAccountIDTo, string userRemarks)
        {
            return RecordTransfer(club, amount, date, cashAccountIDFrom, cashAccountIDTo, userRemarks, null);
        }

        public static int RecordTransfer(Club club, double amount, DateTime date, int cashAccountIDFrom, int cashAccountIDTo, string userRemarks, IProgressHandler progressDialog)
        {
            return CashTransfer.RecordTransfer(club, amount, date, cashAccountIDFrom, cashAccountIDTo, userRemarks, 0, progressDialog);
        }

        public static int RecordTransfer(Club club, double amount, DateTime date, int cashAccountIDFrom, int cashAccountIDTo, string userRemarks, int TransactionID)
        {
            return CashTransfer.RecordTransfer(club, amount, date, cashAccountIDFrom, cashAccountIDTo, userRemarks, TransactionID, null);
        }

        public static int RecordTransfer(Club club, double amount, DateTime date, int cashAccountIDFrom, int cashAccountIDTo, string userRemarks, int TransactionID, IProgressHandler progressDialog)
        {
            CUtils.UpdateProgressDialog(progressDialog, "Saving data ...", 0.05);
            // When a caller already holds a database transaction, the rows join it and committing
            // is left to that caller; ChangeTransfer relies on this so its one commit covers the
            // update, delete and re-insert together.
            bool hasExternalDBT = (club.DB.Tran != null);

            // A null using resource is allowed and just skips disposal, so only a transaction
            // opened here is disposed.
            using (hasExternalDBT ? null : club.DB.BeginTran())
            {
                // Zero means a new transfer, so a fresh transaction number is created;
                // ChangeTransfer passes its existing number instead.
                if (TransactionID == 0)
                    TransactionID = Main.CreateAccountTransaction(club, TAccount.CASH_TRANSFER, userRemarks, date);

                Main.InsertCashLedger(club, cashAccountIDFrom, TransactionID, date, -amount);
                Main.InsertCashLedger(club, cashAccountIDTo, TransactionID, date, amount);

                Valuations vals = new Valuations(club);
                vals.Update_Unit_Ledger(date, progressDialog);

                if (!hasExternalDBT)
                    club.DB.CommitTran();

                return TransactionID;
            }
        }

		public static bool ChangeTransfer(Club club, double amount, System.DateTime date, int cashAccountIDFrom, int cashAccountIDTo, string userRemarks, int transaction)
        {
            return CashTransfer.ChangeTransfer(club, amount, date, cashAccountIDFrom, cashAccountIDTo, userRemarks, transaction, null);
        }
        
        public static bool ChangeTransfer(Club club, double amount, System.DateTime date, int cashAccountIDFrom, int cashAccountIDTo, string userRemarks, int transaction, IProgressHandler progressDialog)
		{
			using (club.DB.BeginTran())
			{
				Main.UpdateAccountTransaction(club, TAccount.CASH_TRANSFER, userRemarks, date, transaction);
				Main.DeleteCashLedger(club, transaction);
				CashTransfer.RecordTransfer(club, amount, date, cashAccountIDFrom, cashAccountIDTo, userRemarks, transaction, progressDialog);

				club.DB.CommitTran();

				return true;
			}
		}
	}
}
