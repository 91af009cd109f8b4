/*
 * Records the value of one security within a club valuation, as a visitable record. The valuation
 * and security links are fixed at construction.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingSecurityValuation : DrataRenRecord {

		private StreamingClubValuation _clubValuation;
		public StreamingClubValuation ClubValuation {
			get {
				return _clubValuation;
			}
		}

		private StreamingSecurity _security;
		public StreamingSecurity Security {
			get {
				return _security;
			}
		}

		private decimal _value;
		public decimal Value {
			get {
				return _value;
			}
			set {
				_value = value;
			}
		}

		/// <summary>
		/// A null clubValuation raises ArgumentNullException, but a null security raises the base
		/// ArgumentException; a catch for ArgumentException covers both cases.
		/// </summary>
		public StreamingSecurityValuation(StreamingClubValuation clubValuation, StreamingSecurity security) {
			if(clubValuation == null) {
				throw new ArgumentNullException("clubValuation");
			}
			if(security == null) {
				throw new ArgumentException("security");
			}
			_clubValuation = clubValuation;
			_security = security;
		}

		public void Visit(DrataRenVisitor visitor) {
			visitor.VisitSecurityValuation(this);
		}

	}
}
