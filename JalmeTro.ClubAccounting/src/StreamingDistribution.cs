/*
 * Records a distribution of a given type and amount to one member under a transaction, as a
 * visitable record. The transaction and member are fixed at construction; type and amount are set
 * afterwards.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingDistribution : DrataRenRecord {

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

		/// <summary>
		/// The transaction is checked first, so when both arguments are null the exception names
		/// "transaction".
		/// </summary>
		public StreamingDistribution(StreamingTransaction transaction, Member member) {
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
		/// Passes this record to the visitor's distribution method.
		/// </summary>
		public void Visit(DrataRenVisitor visitor) {
			visitor.VisitDistribution(this);
		}

	}
}
