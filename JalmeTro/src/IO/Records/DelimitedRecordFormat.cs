using System;
using System.Collections;
using System.Text;

namespace JalmeTro.IO.Records {
	/// <summary>
	/// A record format whose fields are separated by a delimiter (comma by default) and may be
	/// enclosed in quotes (double quote by default). Inside quotes the delimiter is plain text and
	/// a doubled quote stands for one quote.
	/// </summary>
	public class DelimitedRecordFormat : RecordFormat {
		private char _quote;
		private char _delimiter;

		public DelimitedRecordFormat() : this('"', ',') {
		}

		public DelimitedRecordFormat(char quote, char delimiter) {
			_quote = quote;
			_delimiter = delimiter;
		}

		public override Record ParseRecord(string line) {
			ArrayList fields = new ArrayList();
			StringBuilder field = new StringBuilder();
			bool quoted = false;

			for (int i = 0; i < line.Length; i++) {
				char c = line[i];
				if (quoted) {
					if (c != _quote)
						field.Append(c);
					else if (i + 1 < line.Length && line[i + 1] == _quote)
						field.Append(line[++i]);
					else
						quoted = false;
				} else if (c == _quote) {
					quoted = true;
				} else if (c == _delimiter) {
					fields.Add(field.ToString());
					field.Length = 0;
				} else {
					field.Append(c);
				}
			}
			if (quoted)
				throw new RecordFormatException("Unterminated quoted field.");

			fields.Add(field.ToString());
			return new Record((string[]) fields.ToArray(typeof(string)));
		}

		/// <summary>
		/// A field is quoted only when it holds the delimiter or the quote, so ParseRecord gives
		/// back the same fields.
		/// </summary>
		public override string DeparseRecord(Record record) {
			StringBuilder sb = new StringBuilder();
			int count = record.Count;

			for (int i = 0; i < count; i++) {
				if (i > 0)
					sb.Append(_delimiter);

				string field = record[i];
				if (field != null && field.IndexOfAny(new char[] { _quote, _delimiter }) >= 0) {
					string quote = _quote.ToString();
					sb.Append(_quote).Append(field.Replace(quote, quote + quote)).Append(_quote);
				} else {
					sb.Append(field);
				}
			}

			return sb.ToString();
		}
	}
}
