/*
 * Records a change in one member's liability under a transaction, storing both the amount and a
 * balance figure, as a visitable record. The balance is stored as given; nothing here computes it
 * from the amounts.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingLiabilityEntry : DrataRenRecord {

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
		/// The transaction and member must be non-null and cannot be replaced later.
		/// </summary>
		public StreamingLiabilityEntry(StreamingTransaction transaction, Member member) {
			if(transaction == null) {
				throw new ArgumentNullException("transaction");
			}
			if(member == null) {
				throw new ArgumentNullException("member");
			}
			_transaction = transaction;
			_member = member;
		}

		public void Visit(DrataRenVisitor visitor) {
			visitor.VisitLiabilityEntry(this);
		}

	}
}
