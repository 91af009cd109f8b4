/*
 * Records a spinoff under a transaction: shares of a new security received from a source security,
 * as a visitable record. It also stores the fraction of cost basis moved, both per-share prices
 * and the number of shares received. The three links are fixed at construction. A static
 * DecimalFormat for the fraction is shared by every instance.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingSpinoff : DrataRenRecord {

		private StreamingTransaction _transaction;
		public StreamingTransaction Transaction {
			get {
				return _transaction;
			}
		}

		private StreamingSecurity _sourceSecurity;
		public StreamingSecurity SourceSecurity {
			get {
				return _sourceSecurity;
			}
		}

		private StreamingSecurity _spunoffSecurity;
		public StreamingSecurity SpunoffSecurity {
			get {
				return _spunoffSecurity;
			}
		}

		private decimal _costBasisFraction;
		public decimal CostBasisFraction {
			get {
				return _costBasisFraction;
			}
			set {
				_costBasisFraction = value;
			}
		}

		private decimal _pricePerShare;
		public decimal PricePerShare {
			get {
				return _pricePerShare;
			}
			set {
				_pricePerShare = value;
			}
		}

		private decimal _parentPricePerShare;
		public decimal ParentPricePerShare {
			get {
				return _parentPricePerShare;
			}
			set {
				_parentPricePerShare = value;
			}
		}
	
		private decimal _sharesReceived;
		public decimal SharesReceived {
			get {
				return _sharesReceived;
			}
			set {
				_sharesReceived = value;
			}
		}

		/// <summary>
		/// The checks run in the order transaction, source, spun-off security; nothing stops the
		/// source and the spun-off security from being the same object.
		/// </summary>
		public StreamingSpinoff(StreamingTransaction transaction, StreamingSecurity sourceSecurity, StreamingSecurity spunoffSecurity) {
			if(transaction == null) {
				throw new ArgumentNullException("transaction");
			}
			if(sourceSecurity == null) {
				throw new ArgumentNullException("sourceSecurity");
			}
			if(spunoffSecurity == null) {
				throw new ArgumentNullException("spunoffSecurity");
			}
			_transaction = transaction;
			_sourceSecurity = sourceSecurity;
			_spunoffSecurity = spunoffSecurity;
		}

		public void Visit(DrataRenVisitor visitor) {
			visitor.VisitSpinoff(this);
		}

		/// <summary>
		/// Created on first use and shared afterwards. The outer null check skips the lock once the
		/// format exists. The inner check, under a lock on the type object, stops two threads that
		/// both saw null from creating two formats.
		/// </summary>
		private static DecimalFormat _CostBasisFractionFormat;
		public static DecimalFormat CostBasisFractionFormat { 
			get {
				if(_CostBasisFractionFormat == null) {
					lock(typeof(StreamingSpinoff)) {
						if(_CostBasisFractionFormat == null) {
							_CostBasisFractionFormat = new DecimalFormat(13, 12);
						}
					}
				}
				return _CostBasisFractionFormat;
			}
		}
	}
}
