/*
 * Records income of a distribution type and amount under a transaction, as a visitable record. The
 * security, cash account and ex-dividend date are optional settable properties.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingIncome : DrataRenRecord {

		private StreamingTransaction _transaction;
		public StreamingTransaction Transaction {
			get {
				return _transaction;
			}
		}

		private StreamingSecurity _security;
		public StreamingSecurity Security {
			get {
				return _security;
			}
			set {
				_security = value;
			}
		}

		private StreamingCashAccount _account;
		public StreamingCashAccount Account {
			get {
				return _account;
			}
			set {
				_account = value;
			}
		}

		private DistributionType _type;
		public DistributionType Type {
			get {
				return _type;
			}
			set {
				_type = value;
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

		private DateTime _exDividendDate;
		public DateTime ExDividendDate {
			get {
				return _exDividendDate;
			}
			set {
				_exDividendDate = value;
			}
		}

		/// <summary>
		/// Only the transaction is required. Security and Account stay null, and ExDividendDate
		/// stays at DateTime.MinValue, until they are assigned.
		/// </summary>
		public StreamingIncome(StreamingTransaction transaction) {
			if(transaction == null) {
				throw new ArgumentNullException("transaction");
			}
			_transaction = transaction;
		}

		/// <summary>
		/// Passes this record to the visitor's income method.
		/// </summary>
		public void Visit(DrataRenVisitor visitor) {
			visitor.VisitIncome(this);
		}

	}
}
