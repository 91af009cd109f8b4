/*
 * Identifies one tax lot of a club by id, as a visitable record whose club is fixed at
 * construction.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingTaxLot : DrataRenRecord {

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

		/// <summary>
		/// Unlike cash accounts and securities, a tax lot accepts id 0.
		/// </summary>
		public StreamingTaxLot(Club club, int id) {
			if(club == null) {
				throw new ArgumentNullException("club");
			}
			_club = club;
			_id = id;
		}

		public void Visit(DrataRenVisitor visitor) {
			visitor.VisitTaxLot(this);
		}

	}

}
