using System;
using System.Runtime.Serialization;

namespace JalmeTro.Util {
	/// <summary>
	/// An exception caused by a parse error while processing a template.
	/// 
	/// The Position member indicates the parse index of the error, which is very useful for throwing diagnostics to
	/// templaters.
	/// </summary>
	/// <remarks>
	/// Parsing exceptions are generally thrown inside another one in deployment code, since they are caused by the
	/// user's input (and may be recoverable), so will be wrapped inside another exception. This is used for producing
	/// diagnostics.
	/// </remarks>
	[Serializable]
	internal class TemplateFormatException : Exception {
		int _position;
		public int Position {
			get { return _position; }
		}

		internal TemplateFormatException(string message, int position) : base(message) {
			_position = position;
		}

		internal TemplateFormatException(string message, Exception innerException, int position) : base(message, innerException) {
			_position = position;
		}

		internal TemplateFormatException(SerializationInfo info, StreamingContext context) : base(info, context) {
			// The key must match the name used in GetObjectData, otherwise deserialization throws.
			_position = info.GetInt32("_position");
		}

		/// <summary>
		/// Position is written alongside the base data so it survives serialization, for example
		/// across remoting boundaries.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData (info, context);
			info.AddValue("_position", _position);
		}
	}
}
