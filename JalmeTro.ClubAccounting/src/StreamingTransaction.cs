/*
 * Holds the header of one club transaction, as a visitable record: type, date, user remarks,
 * reconciled flag, and entered and modified timestamps. The other streaming records hold a
 * reference to an instance of this class.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingTransaction : DrataRenRecord {

		private Club _club;
		public Club Club {
			get {
				return _club;
			}
		}
	
		private int _id;
		public int ID {
			get {
				return _id;
			}
			set {
				_id = value;
			}
		}

		private TransactionType _type;
		public TransactionType Type {
			get {
				return _type;
			}
			set {
				_type = value;
			}
		}

		private DateTime _date;
		public DateTime Date {
			get {
				return _date;
			}
			set {
				_date = value;
			}
		}

		private string _userRemarks;
		public string UserRemarks {
			get {
				return _userRemarks;
			}
			set {
				_userRemarks = value;
			}
		}

		private bool _reconciled;
		public bool Reconciled {
			get {
				return _reconciled;
			}
			set {
				_reconciled = value;
			}
		}

		private DateTime _dateEntered;
		public DateTime DateEntered {
			get {
				return _dateEntered;
			}
			set {
				_dateEntered = value;
			}
		}

		private DateTime _dateModified;
		public DateTime DateModified {
			get {
				return _dateModified;
			}
			set {
				_dateModified = value;
			}
		}

		/// <summary>
		/// Only the club is checked; any id is accepted, including 0, and the ID setter can change
		/// it later.
		/// </summary>
		public StreamingTransaction(Club club, int id) {
			if(club == null) {
				throw new ArgumentNullException("club");
			}
			_club = club;
			_id = id;
		}

		/// <summary>
		/// Passes this transaction to the visitor's transaction method.
		/// </summary>
		public void Visit(DrataRenVisitor visitor) {
			visitor.VisitTransaction(this);
		}

	}

}
