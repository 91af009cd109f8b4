using System;
using System.IO;
using System.Net;

namespace JalmeTro.IO.Records {
	public delegate void ProgressDelegate(FileLoader fl);

	/// <summary>
	/// Loads a text file into a consumer, one record a line. A line that fails to parse or to be
	/// written is handed to LineExceptionDelegate and the load goes on with the next line; with no
	/// such delegate the load stops there. Cancelling stops the load before the next line.
	/// </summary>
	public class FileLoader {
		RecordFormat _format;
		IObjectConsumer _consumer;
		ExceptionDelegate _lineExceptionDelegate;
		ProgressDelegate _progressDelegate;
		long _lineCount;
		long _lineNo;
		volatile bool _cancelled;

		public FileLoader(RecordFormat format, IObjectConsumer consumer) {
			_format = format;
			_consumer = consumer;
		}

		public ExceptionDelegate LineExceptionDelegate {
			get { return _lineExceptionDelegate; }
			set { _lineExceptionDelegate = value; }
		}

		/// <summary>
		/// Called after each line.
		/// </summary>
		public ProgressDelegate ProgressDelegate {
			get { return _progressDelegate; }
			set { _progressDelegate = value; }
		}

		/// <summary>
		/// The number of records written to the consumer.
		/// </summary>
		public long LineCount {
			get { return _lineCount; }
		}

		/// <summary>
		/// The number of the line last read, counting from 1.
		/// </summary>
		public long LineNo {
			get { return _lineNo; }
		}

		public bool Cancelled {
			get { return _cancelled; }
			set { _cancelled = value; }
		}

		public void LoadFile(string filename) {
			using (Stream stream = File.OpenRead(filename))
				LoadStream(stream);
		}

		public void LoadURL(string url) {
			using (WebResponse response = WebRequest.Create(url).GetResponse())
			using (Stream stream = response.GetResponseStream())
				LoadStream(stream);
		}

		public void LoadStream(Stream stream) {
			_lineCount = 0;
			_lineNo = 0;
			_consumer.Open();
			try {
				LineReader lines = new LineReader(new StreamReader(stream));
				for (string line; !_cancelled && (line = lines.ReadLine()) != null; ) {
					_lineNo++;
					try {
						_consumer.Write(_format.ParseRecord(line));
						_lineCount++;
					} catch (Exception e) {
						if (_lineExceptionDelegate == null)
							throw;
						_lineExceptionDelegate(e);
					}
					if (_progressDelegate != null)
						_progressDelegate(this);
				}
			} finally {
				_consumer.Close();
			}
		}
	}
}
