using System;
using System.Text;

namespace JalmeTro.IO.Records {
	/// <summary>
	/// A record format whose fields are separated by a single delimiter character (tab by default).
	/// </summary>
	public class SimpleDelimitedRecordFormat : RecordFormat {
		private char[] _delimiters;

		public SimpleDelimitedRecordFormat() : this('\t') {
		}

		public SimpleDelimitedRecordFormat(char delimiter) {
			_delimiters = new char[] { delimiter };
		}

		public override Record ParseRecord(string line) {
			// Empty fields are kept: with a tab delimiter, "a\t\tb" gives the three fields "a",
			// "", "b".
			return new Record(line.Split(_delimiters));
		}

		/// <summary>
		/// This is the inverse of ParseRecord as long as no field contains the delimiter; such a
		/// field would split into more fields on reparse.
		/// </summary>
		public override string DeparseRecord(Record record) {
			StringBuilder sb = new StringBuilder();
			int count = record.Count;

			for (int i = 0; i < count; i++) {
				if (i > 0)
					sb.Append(_delimiters[0]);

				sb.Append(record[i]);
			}

			return sb.ToString();
		}
	}
}
