/*
 * Records a change in one member's units under a transaction, as a visitable record. It stores the
 * entry type, an optional cash account, the unit count, a balance figure and a nullable cost
 * basis. It also stores a flag for using a valuation statement.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingUnitEntry : DrataRenRecord {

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

		private UnitEntryType _type;
		public UnitEntryType Type {
			get {
				return _type;
			}
			set {
				_type = value;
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

		private decimal _units;
		public decimal Units {
			get {
				return _units;
			}
			set {
				_units = value;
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
		/// SqlDecimal can hold SqlDecimal.Null, so a cost basis can be left unset, which is
		/// separate from zero.
		/// </summary>
		private System.Data.SqlTypes.SqlDecimal _costBasis;
		public System.Data.SqlTypes.SqlDecimal CostBasis {
			get {
				return _costBasis;
			}
			set {
				_costBasis = value;
			}
		}

		private bool _useValuationStatement;
		public bool UseValuationStatement {
			get {
				return _useValuationStatement;
			}
			set {
				_useValuationStatement = value;
			}
		}

		/// <summary>
		/// The transaction and member must be non-null and cannot be replaced; Account stays null
		/// until it is set.
		/// </summary>
		public StreamingUnitEntry(StreamingTransaction transaction, Member member) {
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
		/// Passes this entry to the visitor's unit entry method.
		/// </summary>
		public void Visit(DrataRenVisitor visitor) {
			visitor.VisitUnitEntry(this);
		}

	}

}
