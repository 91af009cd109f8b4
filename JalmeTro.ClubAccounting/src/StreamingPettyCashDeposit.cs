/*
 * Records an amount a member deposits to petty cash under a transaction, as a visitable record.
 * The transaction and member are fixed at construction.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingPettyCashDeposit : DrataRenRecord {

		private StreamingTransaction _transaction;
		public StreamingTransaction Transaction {
			get {
				return _transaction;
			}
		}

		private Member _member;
		public Member Member {
			get {
				return _member;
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
		/// The transaction is checked first, so when both arguments are null the exception names
		/// "transaction".
		/// </summary>
		public StreamingPettyCashDeposit(StreamingTransaction transaction, Member member) {
			if(transaction == null) {
				throw new ArgumentNullException("transaction");
			}
			if(member == null) {
				throw new ArgumentNullException("member");
			}
			_transaction = transaction;
			_member = member;
		}

		/// <summary>
		/// Passes this record to the visitor's petty cash deposit method.
		/// </summary>
		public void Visit(DrataRenVisitor visitor) {
			visitor.VisitPettyCashDeposit(this);
		}

	}
}
