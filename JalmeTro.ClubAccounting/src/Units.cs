/*
 * Gives one shared DecimalFormat for unit values, created on first use under a lock on the type
 * object.
 */
using JalmeTro.Util;
using JalmeTro.Data;

namespace JalmeTro.ClubAccounting {
	using JalmeTro.Util;
	using JalmeTro.Data;

	public sealed class Units {
		/// <summary>
		/// The private constructor stops instances from being created; only the static Format is
		/// used.
		/// </summary>
		private Units () {}

		private static DecimalFormat _Format;
		public static DecimalFormat Format {
			get {
				if(_Format == null) {
					lock(typeof(Units)) {
						if(_Format == null) {
							_Format = new DecimalFormat(19,6);
						}
					}
				}
				return _Format;
			}
		}

	}
}
