/*
 * Reads text one line at a time from a replaceable TextReader; ReadLine passes straight through to
 * Source, so Source must be set before it is called.
 */
using System;
using System.IO;

namespace JalmeTro.IO.Records {

    /// <summary>LineReader implements IDisposable.</summary>
	public class LineReader : IDisposable {

        #region Implementation

		private TextReader  _source;

        public LineReader() { }
        public LineReader(TextReader source) { Source = source; }

        #region Accessors

		public virtual TextReader Source { get { return _source; } set { _source = value; }}

        #endregion
		#region Methods

		public virtual string ReadLine() {
			return _source.ReadLine();
		}

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Closing and then nulling the source makes a second Dispose do nothing; afterwards the
        /// reader needs a new Source before ReadLine.
        /// </summary>
        public void Dispose() {
			if (_source != null) {
				_source.Close();
				_source = null;
			}
        }

        #endregion
        #endregion
    }
}
