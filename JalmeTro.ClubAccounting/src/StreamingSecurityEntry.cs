/*
 * Records a share movement of one security within one tax lot under a transaction, as a visitable
 * record. The transaction, security and lot are all required and cannot be changed after
 * construction. Shares, the security balance, the tax lot balance, the cost basis and the sale
 * basis are plain stored values, not computed here. CashAccount is optional and stays null until
 * it is set.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingSecurityEntry : DrataRenRecord {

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
		}

		private StreamingTaxLot _lot;
		public StreamingTaxLot Lot {
			get {
				return _lot;
			}
		}

		private SecurityEntryType _type;
		public SecurityEntryType Type {
			get {
				return _type;
			}
			set {
				_type = value;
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

		private decimal _securityBalance;
		public decimal SecurityBalance {
			get {
				return _securityBalance;
			}
			set {
				_securityBalance = value;
			}
		}

		private decimal _taxLotBalance;
		public decimal TaxLotBalance {
			get {
				return _taxLotBalance;
			}
			set {
				_taxLotBalance = value;
			}
		}

		private decimal _costBasis;
		public decimal CostBasis {
			get {
				return _costBasis;
			}
			set {
				_costBasis = value;
			}
		}

		private decimal _saleBasis;
		public decimal SaleBasis {
			get {
				return _saleBasis;
			}
			set {
				_saleBasis = value;
			}
		}

		private StreamingCashAccount _cashAccount;
		public StreamingCashAccount CashAccount {
			get {
				return _cashAccount;
			}
			set {
				_cashAccount = value;
			}
		}

		/// <summary>
		/// The checks run in the order transaction, security, lot, so the first null argument in
		/// that order names the exception.
		/// </summary>
		public StreamingSecurityEntry(StreamingTransaction transaction, StreamingSecurity security, StreamingTaxLot lot) {
			if(transaction == null) {
				throw new ArgumentNullException("transaction");
			}
			if(security == null) {
				throw new ArgumentNullException("security");
			}
			if(lot == null) {
				throw new ArgumentNullException("lot");
			}
			_transaction = transaction;
			_security = security;
			_lot = lot;
		}

		/// <summary>
		/// Passes this entry to the visitor's security entry method.
		/// </summary>
		public void Visit(DrataRenVisitor visitor) {
			visitor.VisitSecurityEntry(this);
		}

	}
}
