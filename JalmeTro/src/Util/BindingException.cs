using System;

namespace JalmeTro.Util {
	/// <summary>
	/// A member path cannot be bound to the members of a type or object.
	/// </summary>
	[Serializable]
	public class BindingException : Exception {
		public BindingException(string message) : base(message) {
		}

		public BindingException(string message, Exception innerException) : base(message, innerException) {
		}
	}
}
