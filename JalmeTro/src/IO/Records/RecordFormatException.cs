using System;

namespace JalmeTro.IO.Records {
	/// <summary>
	/// A record, or one of its fields, is not in the expected form. FieldNo is 1-based, and 0
	/// when no field is named.
	/// </summary>
	[Serializable]
	public class RecordFormatException : FormatException {
		private int _fieldNo;

		public RecordFormatException(string message) : base(message) {
		}

		public RecordFormatException(string message, Exception innerException) : base(message, innerException) {
		}

		public int FieldNo {
			get { return _fieldNo; }
			set { _fieldNo = value; }
		}
	}
}
