/*
 * Passes records on to another consumer and holds one record's string fields. RecordPipe forwards
 * Open, Write and Close unchanged to its sink, so a subclass can override any of them to act on
 * the stream. Record gives out fields by index, remembers the last index read, and raises format
 * errors that carry that position as a one-based field number.
 */
using System;
using System.Collections;

namespace JalmeTro.IO.Records {
	public class RecordPipe : IObjectConsumer, IDisposable {
		private IObjectConsumer _sink;

		public RecordPipe(IObjectConsumer sink) {
			_sink = sink;
		}

		public virtual void Open() {
			_sink.Open();
		}

		public virtual void Write(object obj) {
			_sink.Write(obj);
		}

		public virtual void Close() {
			_sink.Close();
		}

		/// <summary>
		/// Disposing goes through the virtual Close, so an override also runs at the end of a using
		/// block.
		/// </summary>
		public void Dispose() {
			Close();
		}
	}

	public sealed class Record : ICollection {
		public Record(params string[] fields) {
			this.fields = fields;
			windowLength = fields.Length;
		}

		private Record(string[] fields, int windowStart) {
			this.fields = fields;
			windowLength = fields.Length;
		}

		public int Count {
			get { return windowLength; }
		}

		/// <summary>
		/// Copies length fields from start into a new record, so Window(1, 2) on fields a, b, c
		/// gives b, c; a span past the end throws from the array access.
		/// </summary>
		public Record Window(int start, int length) {
			string[] subFields = new string[length];
			for (int i = 0; i < length; ++i)
				subFields[i] = fields[start + i];
			return new Record(subFields, start);
		}

		public string this[int index] {
			get {
				lastIndex = index;
				return fields[index];
			}
		}

		/// <summary>
		/// Throws rather than returns, so a caller's throw in front of the call is never reached.
		/// </summary>
		public Exception RecordFormatError(string message) {
			RecordFormatException e = new RecordFormatException(message);
			throw e;
		}

		public Exception RecordFormatError(string message, Exception innerException) {
			RecordFormatException e = new RecordFormatException(message, innerException);
			throw e;
		}

		public Exception FieldValidationError(string message) {
			RecordFormatException e = new RecordFormatException(message);
			// One-based: if record[2] was the last field read, FieldNo becomes 3; before any read
			// it is 1.
			e.FieldNo = lastIndex + 1;
			throw e;
		}

		public Exception FieldValidationError(string message, Exception innerException) {
			RecordFormatException e = new RecordFormatException(message, innerException);
			e.FieldNo = lastIndex + 1;
			throw e;
		}

		public void CopyTo(Array array, int index) {
			Array.Copy(fields, 0, array, index, fields.Length);
		}

		bool ICollection.IsSynchronized {
			get { return false; }
		}

		object ICollection.SyncRoot {
			get { return this; }
		}

		public IEnumerator GetEnumerator() {
			return new Enumerator(this);
		}

		private class Enumerator : IEnumerator {
			private Record mom;
			private int pos;

			public Enumerator(Record mom) {
				this.mom = mom;
				Reset();
			}

			public string Current {
				// Reads through the indexer, so enumerating also moves lastIndex.
				get { return mom[pos]; }
			}

			Object IEnumerator.Current {
				get { return Current; }
			}

			public bool MoveNext() {
				return ++pos < mom.Count;
			}

			public void Reset() {
				pos = -1;
			}
		}

		private string[] fields;
		private int windowLength; // Length of "virtual subFields".
		private int lastIndex;
	}
}
