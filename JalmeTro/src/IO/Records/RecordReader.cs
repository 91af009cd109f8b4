namespace JalmeTro.IO.Records {
	using System;
	using System.IO;

	/// <summary>
	/// Reads "value objects" from the lines of a delimited text file.
	/// </summary>
	public class RecordReader : IObjectProducer, IDisposable
	{
		LineReader lineReader;

		/// <summary>
		/// Creates a record formatter with default settings.
		/// </summary>
		public RecordReader ()
		{
			// The parameterless constructor leaves the LineReader with no source; TextReader must
			// be set before Read.
			this.lineReader = new LineReader ();
			this.recordFormat = new DelimitedRecordFormat ();
		}

		/// <summary>
		/// A new record reader, attached to the reader, using the format.
		/// </summary>
		/// <param name="format"></param>
		/// <param name="reader"></param>
		public RecordReader (RecordFormat format, TextReader reader)
		{
			this.RecordFormat = format;
			this.LineReader = new LineReader (reader);
		}

		/// <summary>
		/// A new record reader, attached to the reader, using the format.
		/// </summary>
		/// <param name="format"></param>
		/// <param name="reader"></param>
		public RecordReader (RecordFormat format, LineReader reader)
		{
			this.RecordFormat = format;
			this.LineReader = reader;
		}

		/// <summary>
		/// Returns the most recently read Record.
		/// </summary>
		public Record Current
		{
			get { return this.current; }
		}

		object IObjectProducer.Current
		{
			get { return this.Current; }
		}

		/// <summary>
		/// Advances to the next line and parses it into the current Record.
		/// </summary>
		public bool Read ()
		{
			// The first call to Read fixes the format and source; the setters throw after it.
			this._open = true;
			this.current = null;
			String record = this.LineReader.ReadLine ();
			if (record != null)
				this.current = this.RecordFormat.ParseRecord (record);

			// Returns false at end of input and leaves Current null.
			return record != null;
		}

		/// <summary>
		/// Closes the TextReader.
		/// </summary>
		public void Dispose ()
		{
			if (this.lineReader != null)
				this.lineReader.Dispose ();
			// After Dispose, Read and TextReader throw NullReferenceException, since the line
			// reader is gone.
			this.lineReader = null;
		}

		private void _NotIfOpen ()
		{
			if (this._open)
				throw new InvalidOperationException ("This property can only be set before Read() is called.");
		}

		// Once Read() has been called, the layout can't be changed.
		private RecordFormat recordFormat = new DelimitedRecordFormat ();

		/// <summary>
		/// Specifies the layout of the record in terms of where the data fields
		/// are.
		/// </summary>
		public RecordFormat RecordFormat
		{
			get { return this.recordFormat; }
			set {
				this._NotIfOpen ();
				this.recordFormat = value;
			}
		}

		public LineReader LineReader
		{
			get { return this.lineReader; }
			set {
				this._NotIfOpen ();
				this.lineReader = value;
			}
		}

		/// <summary>
		/// Specifies the lines in the input file that get returned from the
		/// reader.
		/// </summary>
		public TextReader TextReader
		{
			// Delegates to the current LineReader, so a source set here belongs to that object and
			// is closed by its Dispose.
			get { return this.lineReader.Source; }
			set {
				this._NotIfOpen ();
				this.lineReader.Source = value;
			}
		}

		private Record current;
		private bool _open;
	}
}
