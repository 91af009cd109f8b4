/*
 * Records and edits two kinds of corporate action against a club's security ledger: stock splits,
 * and mergers or spinoffs. Each Record method writes an account transaction header, cash ledger
 * entries and security ledger rows for each open tax lot. It then asks AccountingUpdate to
 * recompute the security and Valuations to refresh the unit ledger. A TransactionID of 0 makes a
 * Record method create the header and run inside its own database transaction. A nonzero ID means
 * the caller's transaction is already open; the Change methods use this to delete the old rows and
 * re-record under the same ID before they commit.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

namespace JalmeTro.ClubAccounting {
public sealed class SecurityTransaction
{
	/// <summary>
	/// The private constructor leaves the class with only static methods.
	/// </summary>
	private SecurityTransaction () {}

	//
	//  Splits
	//

	public static int RecordSplit (Club club, int security, double shares_received, double cash_received,
			int account, DateTime date, string remarks) {

		// The shorter overloads fill in no progress handler and a TransactionID of 0, which
		// creates a new transaction.
		return RecordSplit (club, security, shares_received, cash_received, account, date, remarks, null);
	}

	public static int RecordSplit (Club club, int security, double shares_received, double cash_received,
			int account, DateTime date, string remarks,
			IProgressHandler progressDialog) {

		return RecordSplit (club, security, shares_received, cash_received, account, date, remarks, 0, progressDialog);
	}

	public static int RecordSplit (Club club, int security, double shares_received, double cash_received,
			int account, DateTime date, string remarks,
			int TransactionID) {

		return RecordSplit (club, security, shares_received, cash_received, account, date, remarks, TransactionID, null);
	}

	public static int RecordSplit (Club club, int security, double shares_received, double cash_received,
			int account, DateTime date, string remarks,
			int TransactionID, IProgressHandler progressDialog) {

		//   --------
		//  | Saving |
		//   --------
		CUtils.UpdateProgressDialog (progressDialog,
		                             "Saving data ...",
		                              0.05);

		bool new_transaction = (TransactionID == 0);
		// A using block accepts null, so when the caller supplies a TransactionID nothing is begun
		// or disposed here and the caller's transaction stays in charge.
		using (IDisposable dbtran = new_transaction ? club.DB.BeginTran () : null) {
			//
			//  Create new account transaction
			//
			if (new_transaction) {
				TransactionID = Main.CreateAccountTransaction (club, TAccount.SPLIT, remarks, date);
			}

			//
			//  Update cash
			//
			Main.InsertCashLedger (club, account, TransactionID, date, cash_received);

			//
			//  Get tax lots
			//
			IDbCommand cmd = club.DB.Cmd
				("SELECT csl_tax_lot     AS TaxLot,        SUM(csl_shares) AS Shares " +
				 " FROM " + club.DB.Prefix + "ICA_SECURITY_LEDGER " +
				 " WHERE (csl_club = @club) AND " +
				 "       (csl_security = @security) AND " +
				 "       (csl_date <= @date) " +
				 " GROUP BY csl_tax_lot ");

			club.DB.Param (cmd, "@club", club.ID);
			club.DB.Param (cmd, "@security", security);
			club.DB.Param (cmd, "@date", date);

			ArrayList taxLots = new ArrayList ();
			double totalShares = 0;
			// Each row is one tax lot's net shares up to the split date. Every lot counts toward
			// totalShares, but only lots with nonzero holdings receive split rows.
			using (IDataReader reader = cmd.ExecuteReader ()) {
				while (reader.Read ()) {
					int tax_lot = reader.GetInt32(0);
					double shares = (double) reader.GetDecimal(1);
					totalShares += shares;
					if (shares != 0) {
						taxLots.Add (tax_lot);
					}
				}
			}

			shares_received = Math.Round (shares_received, 6);

			double fractional_received = 0;
			// Cash received means a fraction was paid out. For a forward split the fraction is
			// taken off the received shares: 10.5 becomes 10 whole shares and 0.5 fractional. For
			// a reverse split the fraction comes from the resulting holding: 100 held and -66.667
			// received leaves 33.333, so 0.333 is fractional and shares_received stays -66.667.
			if (cash_received != 0) {
				if (shares_received >= 0) {
					fractional_received = Math.Round (shares_received - Math.Floor (shares_received), 6);
					shares_received     = Math.Floor (shares_received);
				}
				else {
					double shares_final = totalShares + shares_received;
					fractional_received = Math.Round (shares_final - Math.Floor (shares_final), 6);
				}
			}

			// These running remainders let the last lot absorb rounding, so the per-lot amounts
			// add up exactly.
			double shares_total = shares_received;
			double fractional_total = fractional_received;
			int ii = 0;

			//  Purchase new shares
			foreach (int tax_lot in taxLots) {
				++ii;
				
				// Each lot gets an equal part. For example, 10 shares over 3 lots gives 3.333333
				// and 3.333333, and the last lot takes the remaining 3.333334.
				double our_amount = Math.Round (shares_received / taxLots.Count, 6);
				double our_fractional = Math.Round (fractional_received / taxLots.Count, 6);

				if (ii == taxLots.Count) {
					our_amount = Math.Round (shares_total, 6);
					our_fractional = fractional_total;
				}

				// Only a positive amount carries the fraction into the type 0 row. For a zero or
				// negative amount, the type 0 row holds just that amount.
				bool isPurchase = our_amount > 0;

				Main.InsertSecurityLedger (club, date,
						TransactionID, security, tax_lot,0, account,
						our_amount + (isPurchase ? our_fractional : 0),0,0);
				// The type 1 row sells the lot's fractional share. It is written for every lot,
				// with 0 shares when no cash was received.
				Main.InsertSecurityLedger (club, date,
						TransactionID, security, tax_lot,1, account, -our_fractional,0,0);

				shares_total -= our_amount;
				fractional_total -= our_fractional;
			}

			// The security is recomputed before the type 1 rows are read back, so the check below
			// sees the values stored after this update.
			new AccountingUpdate (club).Security (security, date, progressDialog);

			//
			//  Sell any remaining fractional shares
			//
			cmd = club.DB.Cmd
				("SELECT csl_tax_lot AS TaxLot, " +
				 "       csl_shares  AS SharesSold " +
				 " FROM " + club.DB.Prefix + "ICA_SECURITY_LEDGER " +
				 " WHERE (csl_club = @club) AND " +
				 "       (csl_transaction = @transaction) AND " +
				 "       (csl_type = 1) ");

			club.DB.Param (cmd, "@club", club.ID);
			club.DB.Param (cmd, "@transaction", TransactionID);

			double totalFractional = 0;
			Hashtable fractionalAmt = new Hashtable ();
			using (IDataReader reader = cmd.ExecuteReader ()) {
				while (reader.Read ()) {
					int tax_lot = (int) reader ["TaxLot"];
					double shares = (double) (decimal) reader ["SharesSold"];
					totalFractional += shares;
					fractionalAmt [tax_lot] = shares;
				}
			}

			// If the stored fractional sales no longer total exactly the fraction paid for, the
			// last lot enumerated is rewritten to take the difference. For example, with a
			// fraction of 0.5 and stored rows -0.25 and -0.24, 0.25 remains after the first lot,
			// so the last row is set to -0.25.
			if (Math.Round (totalFractional, 6) != Math.Round (-fractional_received, 6)) {
				fractional_total = fractional_received;
				ii = 0;
				// Hashtable key order is not defined, so which lot takes the adjustment is not
				// fixed.
				foreach (int tax_lot in fractionalAmt.Keys) {
					++ii;
					double shares = (double) fractionalAmt [tax_lot];
					
					if (ii == fractionalAmt.Count) {
						shares = - fractional_total;

						cmd = club.DB.Cmd
							("UPDATE " + club.DB.Prefix + "ICA_SECURITY_LEDGER " +
							 "SET csl_shares=@shares " +
							 " WHERE (csl_club = @club) AND " +
							 "       (csl_transaction = @transaction) AND " +
							 "       (csl_type = 1) AND " +
							 "       (csl_tax_lot=@tax_lot) ");

						club.DB.Param (cmd, "@shares", new JalmeTro.Data.DecimalFormat(19,6), (decimal) shares);
						club.DB.Param (cmd, "@club", club.ID);
						club.DB.Param (cmd, "@transaction", TransactionID);
						club.DB.Param (cmd, "@tax_lot", tax_lot);

						cmd.ExecuteNonQuery ();
					}

					fractional_total += shares;
				}
			}

			//	Update Unit Ledger and Pct.
			new Valuations (club).Update_Unit_Ledger (date, progressDialog);

			// Only a transaction begun here is committed here. When ChangeSplit is the caller, it
			// does the commit.
			if (new_transaction) {
				club.DB.CommitTran ();
			}

			return TransactionID;
		}
	}

	public static bool ChangeSplit (Club club, int security, double shares_received, double cash_received,
		int account, DateTime date, string remarks, int transaction) {

		return ChangeSplit (club, security, shares_received, cash_received, account, date, remarks, transaction, null);
	}


	public static bool ChangeSplit (Club club, int security, double shares_received, double cash_received,
		int account, DateTime date, string remarks, int transaction,
		IProgressHandler progressDialog) {

		// One database transaction covers the header update, the deletion of the old cash and
		// security rows, and the re-record, so all of it is committed together.
		using (club.DB.BeginTran ()) {
			Main.UpdateAccountTransaction (club, TAccount.SPLIT, remarks, date, transaction);
			Main.DeleteCashLedger (club, transaction);
			Main.DeleteSecurityLedger (club, transaction);
			// Passing the existing ID makes RecordSplit reuse this header and this transaction
			// instead of creating or committing its own.
			int resultTransaction = RecordSplit (club, security, shares_received, cash_received, account, date, remarks, transaction, progressDialog);

			club.DB.CommitTran ();
			return true;
		}

	}


	//
	//  Merger-Spinoff transaction
	//

	public static int RecordMergerSpinoff (Club club, int parent_id, double parent_price_per_share, ArrayList spunoff,
			double cash_received, int account, DateTime date, string remarks, int type) {

		return RecordMergerSpinoff (club, parent_id, parent_price_per_share, spunoff,
			cash_received, account, date, remarks, type, null);
	}

	public static int RecordMergerSpinoff (Club club, int parent_id, double parent_price_per_share, ArrayList spunoff,
			double cash_received, int account, DateTime date, string remarks, int type,
			IProgressHandler progressDialog) {

		return RecordMergerSpinoff (club, parent_id, parent_price_per_share, spunoff,
			cash_received, account, date, remarks, type, 0, progressDialog);
	}

	public static int RecordMergerSpinoff (Club club, int parent_id, double parent_price_per_share, ArrayList spunoff,
			double cash_received, int account, DateTime date, string remarks, int type,
			int TransactionID) {

		return RecordMergerSpinoff (club, parent_id, parent_price_per_share, spunoff,
			cash_received, account, date, remarks, type, TransactionID, null);
	}

	public static int RecordMergerSpinoff (Club club, int parent_id, double parent_price_per_share, ArrayList spunoff,
			double cash_received, int account, DateTime date, string remarks, int type,
			int TransactionID, IProgressHandler progressDialog) {

		//   --------
		//  | Saving |
		//   --------
		CUtils.UpdateProgressDialog (progressDialog,
		                             "Saving data ...",
		                              0.05);

		bool new_transaction = (TransactionID == 0);
		using (IDisposable dbtran = new_transaction ? club.DB.BeginTran () : null) {
			//
			//  Create new account transaction
			//
			if (TransactionID == 0) {
				// type is stored as the transaction kind, and it later selects the spinoff or
				// merger cost-basis rule.
				TransactionID = Main.CreateAccountTransaction (club, type, remarks, date);
			}

			//
			//  Update cash
			//
			if (cash_received != 0) {
				Main.InsertCashLedger (club, account, TransactionID, date, cash_received);
			}

			//
			//  Get tax lots
			//
			IDbCommand cmd = club.DB.Cmd
				("SELECT csl_tax_lot     AS TaxLot, " +
				 "       SUM(csl_shares) AS Shares " +
				 " FROM " + club.DB.Prefix + "ICA_SECURITY_LEDGER " +
				 " WHERE (csl_club = @club) AND " +
				 "       (csl_security = @security) AND " +
				 "       (csl_date <= @date) " +
				 " GROUP BY csl_tax_lot ");

			club.DB.Param (cmd, "@club", club.ID);
			club.DB.Param (cmd, "@security", parent_id);
			club.DB.Param (cmd, "@date", date);

			ArrayList taxLots = new ArrayList ();
			double totalShares = 0;
			using (IDataReader reader = cmd.ExecuteReader ()) {
				while (reader.Read ()) {
					int tax_lot = reader.GetInt32(0);
					double shares = (double) reader.GetDecimal(1);
					totalShares += shares;
					if (shares != 0) {
						taxLots.Add (tax_lot);
					}
				}
			}

			double totalMarketValue = 0;
			// spunoff must hold only CMergerRecord objects, because foreach casts each element and
			// throws on anything else.
			foreach (CMergerRecord record in spunoff) {
				totalMarketValue += record.Shares * record.PPS;
			}

			//
			//  Calculating CostBasis
			//  For Mergers:  spunoff.CostBasis = (share * pps_new) / TotalMarketValue
			//  For SpinOff:  spunoff.CostBasis = spunoff market value / (parent market value + spunoff market value)
			//
			foreach (CMergerRecord record in spunoff) {
				// For a spinoff, each security gets its own value as a share of that value plus
				// the value of the parent holding. For example, 100 parent shares at 20 (2000) and
				// 50 spun-off shares at 10 (500) give 500 / 2500 = 0.2. When the parent value is
				// 0, CostBasis keeps whatever the record already held.
				if (type == TAccount.SPINOFF) {
					
					double value = record.Shares * record.PPS;
					double parentValue = totalShares * parent_price_per_share;
			
					if (parentValue != 0) {
						record.CostBasis = value / (parentValue + value);
					}
				}
				else {
					// For a merger, each security gets its share of the combined value, so values
					// of 1500 and 500 give 0.75 and 0.25. A zero total leaves CostBasis unchanged.
					if (totalMarketValue != 0) {
						record.CostBasis = record.Shares * record.PPS / totalMarketValue;
					}
				}
			}

			foreach (CMergerRecord record in spunoff) {
				Main.InsertSpinoff (club, TransactionID, parent_id, record.security_id,
				                    record.CostBasis, record.PPS, parent_price_per_share, record.Shares, date);
			}

			// Each open lot of the parent gets a type 0 row, and each received security gets a
			// type 0 and a type 1 row. All of these are inserted with zero shares before the
			// parent security is recomputed.
			foreach (int tax_lot in taxLots) {
				Main.InsertSecurityLedger (club, date,
						TransactionID, parent_id, tax_lot,0, account,0,0,0);

				foreach (CMergerRecord record in spunoff) {
					Main.InsertSecurityLedger (club, date,
							TransactionID, record.security_id, tax_lot,0, account,0,0,0);
					Main.InsertSecurityLedger (club, date,
							TransactionID, record.security_id, tax_lot,1, account,0,0,0);
				}
			}

			new AccountingUpdate (club).Security (parent_id, date, progressDialog);

			//	Update Unit Ledger and Pct.
			new Valuations (club).Update_Unit_Ledger (date, progressDialog);

			if (new_transaction) {
				club.DB.CommitTran ();
			}

			return TransactionID;
		}
	}

	public static bool ChangeMergerSpinoff (Club club, int parent_id, double parent_price_per_share, ArrayList spunoff,
			double cash_received, int account, DateTime date, string remarks, int type, int transaction) {

		return ChangeMergerSpinoff (club, parent_id, parent_price_per_share, spunoff,
			cash_received, account, date, remarks, type, transaction, null);
	}

	public static bool ChangeMergerSpinoff (Club club, int parent_id, double parent_price_per_share, ArrayList spunoff,
			double cash_received, int account, DateTime date, string remarks, int type, int transaction,
			IProgressHandler progressDialog) {

		using (club.DB.BeginTran ()) {
			Main.UpdateAccountTransaction (club, type, remarks, date, transaction);
			// The old spinoff rows are removed too, because RecordMergerSpinoff inserts a fresh
			// set for every record.
			Main.DeleteSpinoff (club, transaction);
			Main.DeleteCashLedger (club, transaction);
			Main.DeleteSecurityLedger (club, transaction);
			int resultTransaction = RecordMergerSpinoff
				(club, parent_id, parent_price_per_share, spunoff,
				cash_received, account, date, remarks, type, transaction, progressDialog);

			club.DB.CommitTran ();
			return true;
		}
	}

}

}
