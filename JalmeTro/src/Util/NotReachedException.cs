using System;

namespace JalmeTro.Util {
	/// <summary>
	/// Indicates that code which should never be reached was reached.
	/// </summary>
	[Serializable]
	public class NotReachedException : Exception {
		/// <summary>
		/// The fixed message is aimed at end users, so none of the context of the failure is
		/// carried in it.
		/// </summary>
		public NotReachedException() : base("If you're seeing this message, there's a bug in the software. Please contact support.") {
		}
	}
}
