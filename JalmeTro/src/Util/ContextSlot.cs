using System;
using System.Web;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;

namespace JalmeTro.Util {
	/// <summary>
	/// Emulates thread-static information that works under ASP.NET or multithreaded application models.
	/// </summary>
	/// <remarks>
	/// This is the default (and sometimes, only) context that object should work with. You may subclass it to extend
	/// the contexts available to your application. To implement a singleton in your application, declare a static instance.
	/// </remarks>
	public class ContextSlot {
		private Type _type;

		/// <summary>
		/// Create a ContextSlot whose contexts are instances of given class.
		/// </summary>
		/// <param name="contextBaseType"></param>
		/// <remarks>
		/// There really ISN'T any reason to have a context of anything but a singleton object.
		/// </remarks>
		public ContextSlot(Type contextBaseType) {
			_type = contextBaseType;
		}

		/// <summary>
		/// Gets access to the underlying object.
		/// </summary>
		public virtual object Value {
			// Inside an ASP.NET request the value lives in HttpContext.Items and lasts only for
			// that request; outside one, it lives in the CallContext of the current logical
			// thread.
			get {
				HttpContext context = HttpContext.Current;
				if (context != null)
					return context.Items[SlotName];

				return CallContext.GetData(SlotName);
			}

			set {
				HttpContext context = HttpContext.Current;
				if (context != null) {
					// A value stored during a request is not visible later from CallContext, and
					// the reverse also holds, because the two stores are separate.
					context.Items[SlotName] = value;
					return;
				} else {
					CallContext.SetData(SlotName, value);
				}
			}
		}

		/// <summary>
		/// The key is the type's assembly-qualified name, so two slots built with the same type
		/// share one stored value.
		/// </summary>
		protected string SlotName {
			get {
				// no need to mangle more; within the same AppDomain AQN guarantees uniqueness
				return _type.AssemblyQualifiedName;
			}
		} /* SlotName */
	} /* ContextSlot */
}
