/*
 * Records one amount posted to a cash account by a transaction, together with a balance value, as
 * a visitable record. The account and transaction links are fixed at construction.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingCashEntry : DrataRenRecord {

		private StreamingCashAccount _account;
		public StreamingCashAccount Account {
			get {
				return _account;
			}
		}

		private StreamingTransaction _transaction;
		public StreamingTransaction Transaction {
			get {
				return _transaction;
			}
		}

		private decimal _amount;
		public decimal Amount {
			get {
				return _amount;
			}
			set {
				_amount = value;
			}
		}

		private decimal _balance;
		public decimal Balance {
			get {
				return _balance;
			}
			set {
				_balance = value;
			}
		}

		/// <summary>
		/// The account is checked before the transaction, so when both are null the exception names
		/// "account".
		/// </summary>
		public StreamingCashEntry(StreamingTransaction transaction, StreamingCashAccount account) {
			if(account == null) {
				throw new ArgumentNullException("account");
			}
			if(transaction == null) {
				throw new ArgumentNullException("transaction");
			}
			_account = account;
			_transaction = transaction;
		}

		/// <summary>
		/// Passes this entry to the visitor's cash entry method.
		/// </summary>
		public void Visit(DrataRenVisitor visitor) {
			visitor.VisitCashEntry(this);
		}

	}

}
