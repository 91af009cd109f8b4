using System;
using System.Diagnostics;
using System.Globalization;

namespace JalmeTro.Util {
	/// <summary>
	/// Writes diagnostics to the trace listeners of the process.
	/// </summary>
	public sealed class Log {
		private Log() { // static class
		}

		public static void Error(string format, params object[] args) {
			Trace.TraceError(string.Format(CultureInfo.InvariantCulture, format, args));
		}

		public static void Warning(string message) {
			Trace.TraceWarning(message);
		}
	}
}
