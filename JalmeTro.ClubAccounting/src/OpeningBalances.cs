/*
 * Writes a club's opening balances for cash, member units and security tax lots, each as an
 * account transaction with a matching ledger row. Each Record method creates the account
 * transaction when given ID 0, inserts its ledger row and returns the transaction ID. It opens and
 * commits its own database transaction only when club.DB.Tran is null, so it can also join a
 * caller's transaction. Each Change method opens a transaction, updates the existing account
 * transaction, deletes its old ledger rows, then calls the matching Record method with that ID and
 * commits.
 */
using System;
using System.Data;
using System.Collections;
using System.Security.Cryptography;
using JalmeTro.Util;

namespace JalmeTro.ClubAccounting{
    public sealed class OpeningBalances
    {
        /// <summary>
        /// Private constructor; all members are static.
        /// </summary>
        private OpeningBalances() {}

		/// <summary>
		/// Shorter overloads fill in a null progress handler and a TransactionID of 0, and an ID of
		/// 0 makes the full overload create a new transaction.
		/// </summary>
		public static int RecordCash( Club club, double amount, DateTime date, int cashAccountID, string userRemarks){
            return RecordCash(club, amount, date, cashAccountID, userRemarks, null);
        }
		public static int RecordCash( Club club, double amount, DateTime date, int cashAccountID, string userRemarks, IProgressHandler progressDialog){
            return RecordCash(club, amount, date, cashAccountID, userRemarks, 0, progressDialog);
        }
		public static int RecordCash( Club club, double amount, DateTime date, int cashAccountID, string userRemarks, int TransactionID){
			return RecordCash(club, amount, date, cashAccountID, userRemarks, TransactionID, null);
		}
		public static int RecordCash( Club club, double amount, DateTime date, int cashAccountID, string userRemarks, int TransactionID, IProgressHandler progressDialog){
            CUtils.UpdateProgressDialog(progressDialog, "Saving data ...", 0.05);

			// When no transaction is open, this call owns one: it begins it here and commits it
			// below. Otherwise its writes join the caller's transaction and are committed there.
			bool local_tran = club.DB.Tran == null;
			// A using on null is legal in C# and disposes nothing, so a nested call leaves the
			// outer transaction alone; if an insert throws, CommitTran is never reached.
			using(local_tran ? club.DB.BeginTran() : null ){
				// An ID of 0 creates a new opening-cash transaction; a nonzero ID, as ChangeCash
				// passes, is reused.
				if( TransactionID == 0)
					TransactionID = Main.CreateAccountTransaction(club, TAccount.OPENING_BALANCE_CASH, userRemarks, date);
				Main.InsertCashLedger(club, cashAccountID, TransactionID, date, amount);
				if( local_tran){
					club.DB.CommitTran();
				}
				return TransactionID;
			}
		}

		public static bool ChangeCash(Club club, double amount, DateTime date, int cashAccountID, string userRemarks, int transaction){
            return ChangeCash(club, amount, date, cashAccountID, userRemarks, transaction, null);
        }
		public static bool ChangeCash( Club club, double amount, DateTime date, int cashAccountID, string userRemarks, int transaction, IProgressHandler progressDialog){
			// The old cash ledger rows for the transaction are deleted before RecordCash inserts
			// the new row. Passing the existing ID keeps RecordCash from creating a second
			// transaction. The method returns true or throws; it never returns false.
			using(club.DB.BeginTran()){
				Main.UpdateAccountTransaction(club, TAccount.OPENING_BALANCE_CASH, userRemarks, date, transaction);
				Main.DeleteCashLedger(club, transaction);
				RecordCash(club, amount, date, cashAccountID, userRemarks, transaction, progressDialog);
				club.DB.CommitTran();
				return true;
			}
		}

		/// <summary>
		/// Returns the boxed int ctx_id values of this club's transactions of the given type dated
		/// on or before date, in the order the reader yields them, or an empty list if none match.
		/// </summary>
		public static ArrayList GetExistingEntries(Club club, DateTime date, int type)
		{
			ArrayList ret_val = new ArrayList();
			// Only the table prefix is concatenated into the SQL; club, date and type go in as
			// parameters.
			IDbCommand Cmd = club.DB.Cmd("SELECT ctx_id " +
				"  FROM " + club.DB.Prefix + "ICA_TRANSACTION " +
				" WHERE (ctx_club = @club)" +
				"   AND (ctx_date <= @date)" +
				"   AND (ctx_type = @type)");
			club.DB.Param(Cmd, "@club", club.ID);
			club.DB.Param(Cmd, "@date", date);
			club.DB.Param(Cmd, "@type", type);
			using(IDataReader rs = Cmd.ExecuteReader())
			{
				while (rs.Read())
					ret_val.Add(rs.GetInt32(0));
			}
			return ret_val;
		}

		public static int RecordMember(Club club, double amount, DateTime date, int member,
			       string userRemarks, int type, double units){
			return RecordMember(club, amount, date, member, 
				       userRemarks, type, units, null);
		}
		public static int RecordMember(Club club, double amount, DateTime date, int member,
			string userRemarks, int type, double units, IProgressHandler progressDialog){
			return RecordMember(club, amount, date, member,
				userRemarks, type, units, 0, progressDialog);
		}
		public static int RecordMember(Club club, double amount, DateTime date, int member,
			string userRemarks, int type, double units, int TransactionID){
			return RecordMember(club, amount, date, member, 
				       userRemarks, type, units, TransactionID, null);
		}
		public static int RecordMember(Club club, double amount, DateTime date, int member,
			string userRemarks, int type, double units, int TransactionID, IProgressHandler progressDialog){
            CUtils.UpdateProgressDialog(progressDialog, "Saving data ...", 0.05);

			bool local_tran = club.DB.Tran == null;
			using(local_tran ? club.DB.BeginTran() : null ){
				// A zero ID creates a transaction of the caller-supplied type; ChangeMember passes
				// its existing ID instead.
				if( TransactionID == 0)
					TransactionID = Main.CreateAccountTransaction(club, type, userRemarks, date);
				Main.InsertUnitLedger(club, date, TransactionID, member, 0, amount, units, false);
				if( local_tran){
					club.DB.CommitTran();
				}
				return TransactionID;
			}
		}

		public static bool ChangeMember(Club club, double amount, DateTime date, int member,
			       string userRemarks, int type, double units, int transaction){
			return ChangeMember(club, amount, date, member, 
				       userRemarks, type, units, transaction, null);
		}
		public static bool ChangeMember(Club club, double amount, DateTime date, int member,
			string userRemarks, int type, double units, int transaction, IProgressHandler progressDialog){
			// Same sequence as ChangeCash, on the unit ledger: update the transaction with the new
			// type, remarks and date, delete its unit ledger rows, re-record under the same ID,
			// then commit.
			using(club.DB.BeginTran()){
				Main.UpdateAccountTransaction(club, type, userRemarks, date, transaction);
				Main.DeleteUnitLedger(club, transaction);
				RecordMember(club, amount, date, member, userRemarks, type, units, transaction, progressDialog);
				club.DB.CommitTran();
				return true;
			}
		}

		public static int RecordLot(Club club, int security, double shares, double costBasis,
			DateTime lotDate, DateTime date, string userRemarks){
            return RecordLot(club, security, shares, costBasis, lotDate, date, userRemarks, null);
		}
		public static int RecordLot(Club club, int security, double shares, double costBasis,
			DateTime lotDate, DateTime date, string userRemarks, IProgressHandler progressDialog){
            return RecordLot(club, security, shares, costBasis, lotDate, date, userRemarks, 0, progressDialog);
		}
		public static int RecordLot(Club club, int security, double shares, double costBasis,
			DateTime lotDate, DateTime date, string userRemarks, int TransactionID){
			return RecordLot(club, security, shares, costBasis, lotDate, date, userRemarks, TransactionID, null);
		}
		public static int RecordLot(Club club, int security, double shares, double costBasis,
			DateTime lotDate, DateTime date, string userRemarks, int TransactionID, IProgressHandler progressDialog){
			// Passes LotID 0, so every shorter overload gets a newly created tax lot.
			return RecordLot(club, security, shares, costBasis, lotDate, date, userRemarks, TransactionID, progressDialog, 0);
		}
		public static int RecordLot(Club club, int security, double shares, double costBasis, DateTime lotDate, DateTime date, 
			string userRemarks, int TransactionID, IProgressHandler progressDialog, int LotID){
            CUtils.UpdateProgressDialog(progressDialog, "Saving data ...", 0.05);

			bool local_tran = club.DB.Tran == null;
			using(local_tran ? club.DB.BeginTran() : null ){
				// A newly created account transaction is dated lotDate, not date.
				if( TransactionID == 0)
					TransactionID = Main.CreateAccountTransaction(club, TAccount.OPENING_BALANCE_SECURITY, userRemarks, lotDate);

					int lot;
					// A nonzero LotID attaches the row to that existing tax lot; 0 creates one
					// through CreateTaxLot.
					if(LotID != 0)
						lot = LotID;
					else
						lot = Main.CreateTaxLot(club);
					Main.InsertSecurityLedger(club, lotDate, TransactionID,
						security, lot, 0, 0, shares, costBasis, 0);
				if( local_tran){
					club.DB.CommitTran();
				}
				return TransactionID;
			}
		}

		public static bool ChangeLot(Club club, int security, double shares, double costBasis, 
									 DateTime lotDate, DateTime date, string userRemarks, int transaction){
            return ChangeLot(club, security, shares, costBasis, lotDate, date, userRemarks, transaction, null);
        }
		public static bool ChangeLot(Club club, int security, double shares, double costBasis,
			DateTime lotDate, DateTime date, string userRemarks, int transaction, IProgressHandler progressDialog){
			// The account transaction is updated with date, but RecordLot gets lotDate in both
			// date arguments. Because no LotID is passed, the replacement row goes to a newly
			// created tax lot.
			using(club.DB.BeginTran()){
				Main.UpdateAccountTransaction(club, TAccount.OPENING_BALANCE_SECURITY, userRemarks, date, transaction);	
				Main.DeleteSecurityLedger(club, transaction);
				RecordLot(club, security, shares, costBasis, lotDate, lotDate, userRemarks, transaction, progressDialog);
				club.DB.CommitTran();
				return true;
			}
		}
	}
}
