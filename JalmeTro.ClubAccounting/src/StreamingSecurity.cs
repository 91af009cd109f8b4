/*
 * Describes one security held by a club, as a visitable record. The club is fixed; the id must be
 * nonzero at construction but can be reassigned through ID. The remaining descriptive fields and
 * flags are set afterwards, and the flags start false.
 */
using System;

using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using System;

	using JalmeTro.Util;
	using JalmeTro.Data;

	public class StreamingSecurity : DrataRenRecord {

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

		private string _symbol;
		public string Symbol {
			get {
				return _symbol;
			}
			set {
				_symbol = value;
			}
		}

		private string _description;
		public string Description {
			get {
				return _description;
			}
			set {
				_description = value;
			}
		}
	
		private string _name;
		public string Name {
			get {
				return _name;
			}
			set {
				_name = value;
			}
		}
	
		/// <summary>
		/// SqlInt32 can hold SqlInt32.Null, which is separate from zero, so a missing quote id can
		/// be told apart from the value 0.
		/// </summary>
		private System.Data.SqlTypes.SqlInt32 _quoteID;
		public System.Data.SqlTypes.SqlInt32 QuoteID {
			get {
				return _quoteID;
			}
			set {
				_quoteID = value;
			}
		}

		private bool _isTaxFree;
		public bool IsTaxFree {
			get {
				return _isTaxFree;
			}
			set {
				_isTaxFree = value;
			}
		}

		private bool _isDRIP;
		public bool IsDRIP {
			get {
				return _isDRIP;
			}
			set {
				_isDRIP = value;
			}
		}

		private bool _usesAverageCostMethod;
		public bool UsesAverageCostMethod {
			get {
				return _usesAverageCostMethod;
			}
			set {
				_usesAverageCostMethod = value;
			}
		}

		private SecurityType _type;
		public SecurityType Type {
			get {
				return _type;
			}
			set {
				_type = value;
			}
		}

		private string _exchange;
		public string Exchange {
			get {
				return _exchange;
			}
			set {
				_exchange = value;
			}
		}

		/// <summary>
		/// The club must be non-null and the id nonzero. Zero is not checked again when ID is set
		/// later.
		/// </summary>
		public StreamingSecurity(Club club, int id) {
			if(club == null) {
				throw new ArgumentNullException("club");
			}
			if(id == 0) {
				throw new ArgumentException("id");
			}
			_club = club;
			_id = id;
		}

		/// <summary>
		/// Passes this security to the visitor's security method.
		/// </summary>
		public void Visit(DrataRenVisitor visitor) {
			visitor.VisitSecurity(this);
		}

	}

}
