/*
 * Holds one club cash account as a record that a DrataRenVisitor handles through Visit. The
 * constructor fixes the club and requires a nonzero id; names and flags are set later through
 * properties.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingCashAccount : DrataRenRecord {

		/// <summary>
		/// The BriefName setter does not check this limit.
		/// </summary>
		public const int BriefNameMax = 10;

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

		private string _briefName = null;
		public string BriefName {
			get {
				return _briefName;
			}
			set {
				_briefName = value;
			}
		}

		private string _fullName = null;
		public string FullName {
			get {
				return _fullName;
			}
			set {
				_fullName = value;
			}
		}

		private bool _isPettyCash;
		public bool IsPettyCash {
			get {
				return _isPettyCash;
			}
			set {
				_isPettyCash = value;
			}
		}

		private bool _isInactive;
		public bool IsInactive {
			get {
				return _isInactive;
			}
			set {
				_isInactive = value;
			}
		}

		public StreamingCashAccount(Club club, int id) {
			if(club == null) {
				throw new ArgumentNullException("club");
			}
			// Zero is rejected only here; the ID setter accepts any value afterwards.
			if(id == 0) {
				throw new ArgumentException("id");
			}
			_club = club;
			_id = id;
		}

		/// <summary>
		/// Double dispatch: the visitor gets this object through its cash account method.
		/// </summary>
		public void Visit(DrataRenVisitor visitor) {
			visitor.VisitCashAccount(this);
		}

	}

}
