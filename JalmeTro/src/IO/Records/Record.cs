namespace JalmeTro.IO.Records {
	using System;
	using System.IO;

	/// <summary>
	/// Writes "value objects" as lines of a delimited text file.
	/// </summary>
	public class RecordWriter : IObjectConsumer, IDisposable
	{
		/// <summary>
		/// A new record formatter.
		/// </summary>
		public RecordWriter () { }

		/// <summary>
		/// A new record formatter, attached to the writer, using the format.
		/// </summary>
		/// <param name="format"></param>
		/// <param name="writer"></param>
		public RecordWriter (RecordFormat format, TextWriter writer)
		{
			this.RecordFormat = format;
			this.TextWriter = writer;
		}

		void IObjectConsumer.Write (object obj)
		{
			// Throws InvalidCastException when the object is not a Record.
			this.Write ((Record) obj);
		}

		/// <summary>
		/// Does nothing; the writer is ready once a TextWriter is connected.
		/// </summary>
		public void Open () { }

		/// <summary>
		/// Writes a Record to the TextWriter, in the current RecordFormat.
		/// </summary>
		/// <param name="record"></param>
		public void Write (Record record)
		{
			// Throws NullReferenceException if no TextWriter has been connected.
			TextWriter.WriteLine (this.RecordFormat.DeparseRecord (record));
		}

		/// <summary>
		/// Flushes and closes the TextWriter.
		/// </summary>
		public void Close ()
		{
			if (TextWriter != null) {
				// Closing the writer also closes the stream under it, for example the file stream
				// inside a StreamWriter.
				TextWriter.Close ();
				this.textWriter = null;
			}
		}

		/// <summary>
		/// Flushes and closes the TextWriter.
		/// </summary>
		public void Dispose () { this.Close (); }

		private RecordFormat recordFormat = new DelimitedRecordFormat ();

		/// <summary>
		/// The record layout.
		/// </summary>
		public RecordFormat RecordFormat
		{
			get { return this.recordFormat; }
			set { this.recordFormat = value; }
		}

		private TextWriter textWriter;

		/// <summary>
		/// Connects a TextWriter (usually a StreamWriter) to write records to.
		/// Closes any previously connected TextWriter.
		/// </summary>
		public TextWriter TextWriter
		{
			get { return this.textWriter; }
			set {
				// Setting TextWriter closes the previous writer first, and assigning the same
				// writer again closes it.
				this.Close ();
				this.textWriter = value;
			}
		}
	}
}
