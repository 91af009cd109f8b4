/*
 * Holds the trade details of a transaction, as a visitable record: price, commission, service
 * charge and share count. It also holds two flags: whether average cost is used and whether the
 * service charge counts as an expense. Only the transaction link is fixed; the other values start
 * at zero or false.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingTrade : DrataRenRecord {

		private StreamingTransaction _transaction;
		public StreamingTransaction Transaction {
			get {
				return _transaction;
			}
		}

		private decimal _price;
		public decimal Price {
			get {
				return _price;
			}
			set {
				_price = value;
			}
		}

		private decimal _commission;
		public decimal Commission {
			get {
				return _commission;
			}
			set {
				_commission = value;
			}
		}

		private decimal _serviceCharge;
		public decimal ServiceCharge {
			get {
				return _serviceCharge;
			}
			set {
				_serviceCharge = value;
			}
		}

		private decimal _shares;
		public decimal Shares {
			get {
				return _shares;
			}
			set {
				_shares = value;
			}
		}

		private bool _doesUseAverageCost;
		public bool DoesUseAverageCost {
			get {
				return _doesUseAverageCost;
			}
			set {
				_doesUseAverageCost = value;
			}
		}

		private bool _serviceChargeIsExpense;
		public bool ServiceChargeIsExpense {
			get {
				return _serviceChargeIsExpense;
			}
			set {
				_serviceChargeIsExpense = value;
			}
		}

		/// <summary>
		/// Does not name a security; a trade is linked only to its transaction here.
		/// </summary>
		public StreamingTrade(StreamingTransaction transaction) {
			if(transaction == null) {
				throw new ArgumentNullException("transaction");
			}
			_transaction = transaction;
		}

		public void Visit(DrataRenVisitor visitor) {
			visitor.VisitTrade(this);
		}

	}
}
