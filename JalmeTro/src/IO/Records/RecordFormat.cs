using System;
using System.Text;

namespace JalmeTro.IO.Records {
	/// <summary>
	/// The simplest record format: a whole line is a record with a single field.
	/// </summary>
	public class RecordFormat {
		/// <summary>
		/// The whole line becomes the one field; a null line produces a record holding a single
		/// null.
		/// </summary>
		public virtual Record ParseRecord(string line) {
			return new Record(new string[] { line });
		}

		public virtual string DeparseRecord(Record record) {
			switch (record.Count) {
				case 0:
					return "";
				case 1:
					return record[0];
				default:
					StringBuilder sb = new StringBuilder();
					// Several fields are joined with no separator, so "a" and "b" become "ab" and
					// the field boundary is lost.
					foreach (string field in record) {
						sb.Append(field);
					}
					return sb.ToString();
			}
		}
	}
}
