/*
 * Attaches free-text remarks from one member to a transaction, as a visitable record. Both links
 * are required and cannot be changed after construction.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingDepositRemark : DrataRenRecord {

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

		private string _remarks;
		public string Remarks {
			get {
				return _remarks;
			}
			set {
				_remarks = value;
			}
		}

		/// <summary>
		/// Remarks stays null until it is set.
		/// </summary>
		public StreamingDepositRemark(StreamingTransaction transaction, Member member) {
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
			visitor.VisitDepositRemark(this);
		}

	}
}
