/*
 * Records a member's withdrawal under a transaction, as a visitable record. It holds the amount, a
 * flat fee, a cash percent penalty and flags for full withdrawal, whether the penalty affects
 * cash, and IsJALVEFEN1Withdrawal. It can link a second, payment transaction. A static
 * DecimalFormat for the penalty value is shared by every instance.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingWithdrawal : DrataRenRecord {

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

		/// <summary>
		/// Null unless assigned, so code that reads it must allow for no linked payment.
		/// </summary>
		private StreamingTransaction _paymentTransaction = null;
		public StreamingTransaction PaymentTransaction {
			get {
				return _paymentTransaction;
			}
			set {
				_paymentTransaction = value;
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

		private decimal _flatFee;
		public decimal FlatFee {
			get {
				return _flatFee;
			}
			set {
				_flatFee = value;
			}
		}

		private decimal _cashPercentPenalty;
		public decimal CashPercentPenalty {
			get {
				return _cashPercentPenalty;
			}
			set {
				_cashPercentPenalty = value;
			}
		}

		private bool _isFullWithdrawal;
		public bool IsFullWithdrawal {
			get {
				return _isFullWithdrawal;
			}
			set {
				_isFullWithdrawal = value;
			}
		}

		private bool _penaltyAffectsCash;
		public bool PenaltyAffectsCash {
			get {
				return _penaltyAffectsCash;
			}
			set {
				_penaltyAffectsCash = value;
			}
		}

		private bool _isJALVEFEN1Withdrawal;
		public bool IsJALVEFEN1Withdrawal {
			get {
				return _isJALVEFEN1Withdrawal;
			}
			set {
				_isJALVEFEN1Withdrawal = value;
			}
		}

		/// <summary>
		/// The transaction is checked first, so when both arguments are null the exception names
		/// "transaction".
		/// </summary>
		public StreamingWithdrawal(StreamingTransaction transaction, Member member) {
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
			visitor.VisitWithdrawal(this);
		}

		/// <summary>
		/// Created once on first use. The outer null check avoids taking the lock afterwards; the
		/// inner check under the type lock stops two racing threads from each creating a format.
		/// </summary>
		private static DecimalFormat _CashPercentPenaltyFormat;
		public static DecimalFormat CashPercentPenaltyFormat {
			get {
				if(_CashPercentPenaltyFormat == null) {
					lock(typeof(StreamingWithdrawal)) {
						if(_CashPercentPenaltyFormat == null) {
							_CashPercentPenaltyFormat = new DecimalFormat(19, 6);
						}
					}
				}
				return _CashPercentPenaltyFormat;
			}
		}
	}
}
