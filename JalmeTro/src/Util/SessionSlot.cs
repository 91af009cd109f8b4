using System;
using System.Web;
using System.Runtime.Remoting;

namespace JalmeTro.Util {
	/// <summary>
	/// Emulates client-session or thread-static information that works under ASP.NET or multithreaded application models.
	/// </summary>
	/// <remarks>
	/// This extends ContextSlot to support association to clients. It is especially useful when taking advantage of
	/// ASP.NET's session-state support in web-stations, which can be session-agile or session-aware.
	///
	/// This class is a little different than ContextSlot in that a SessionSlot MAY have a different object for each context.
	/// </remarks>
	public class SessionSlot : ContextSlot {
		public SessionSlot(Type contextBaseType) : base(contextBaseType) {
		}

		/// <summary>
		/// Session state takes precedence when it exists; requests without a session, such as
		/// handlers that do not use session state, fall back to per-request storage.
		/// </summary>
		public override object Value {
			get {
				HttpContext context = HttpContext.Current;
				if (context != null && context.Session != null)
					return context.Session[SlotName];

				return base.Value;
			}

			set {
				HttpContext context = HttpContext.Current;
				if (context != null && context.Session != null) {
					// The value written here is visible only through Session, not through the
					// ContextSlot Items store.
					context.Session[SlotName] = value;
				} else {
					base.Value = value;
				}
			}
		} /* Value */
	} /* SessionSlot */
}
