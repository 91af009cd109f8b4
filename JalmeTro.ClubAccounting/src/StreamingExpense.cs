/*
 * Records an expense amount paid from a cash account under a transaction, as a visitable record.
 * It also holds two flags: whether the expense is split by member and whether it is deductible.
 * The transaction and account cannot change after construction.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingExpense : DrataRenRecord {

		private StreamingTransaction _transaction;
		public StreamingTransaction Transaction {
			get {
				return _transaction;
			}
		}

		private StreamingCashAccount _account;
		public StreamingCashAccount Account {
			get {
				return _account;
			}
		}

		private bool _doesDistributeByMember;
		public bool DoesDistributeByMember {
			get {
				return _doesDistributeByMember;
			}
			set {
				_doesDistributeByMember = value;
			}
		}
	
		/// <summary>
		/// Both flags start as false until they are set.
		/// </summary>
		private bool _isDeductable;
		public bool IsDeductable {
			get {
				return _isDeductable;
			}
			set {
				_isDeductable = value;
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

		/// <summary>
		/// The transaction is checked before the account, so when both are null the exception names
		/// "transaction".
		/// </summary>
		public StreamingExpense(StreamingTransaction transaction, StreamingCashAccount account) {
			if(transaction == null) {
				throw new ArgumentNullException("transaction");
			}
			if(account == null) {
				throw new ArgumentNullException("account");
			}
			_transaction = transaction;
			_account = account;
		}

		public void Visit(DrataRenVisitor visitor) {
			visitor.VisitExpense(this);
		}

	}
}
