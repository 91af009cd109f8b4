/*
 * Holds the date of a club valuation and an official flag, as a visitable record tied to one club.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingClubValuation : DrataRenRecord {

		private Club _club;
		public Club Club {
			get {
				return _club;
			}
		}

		private DateTime _date;
		public DateTime Date {
			get {
				return _date;
			}
		}

		private bool _isOfficial;
		public bool IsOfficial {
			get {
				return _isOfficial;
			}
			set {
				_isOfficial = value;
			}
		}

		/// <summary>
		/// The date is stored unchecked, so a default DateTime is accepted.
		/// </summary>
		public StreamingClubValuation(Club club, DateTime date) {
			if(club == null) {
				throw new ArgumentNullException("club");
			}
			_club = club;
			_date = date;
		}

		public void Visit(DrataRenVisitor visitor) {
			visitor.VisitClubValuation(this);
		}

	}
}
