using System;
using System.IO;

namespace JalmeTro.Mail {
    /// <summary>
    /// Passes a stream through a transcoder. Reading takes the inner stream's bytes through the
    /// transcoder; writing sends the transcoded bytes on to the inner stream, and Close finishes
    /// the output with the transcoder's EOF and closes the inner stream.
    /// </summary>
    public class TranscoderStream : Stream {

        private Transcoder _transcoder;

        private Stream _stream;

        private bool _eof;

        private bool _written;

        public TranscoderStream(Transcoder transcoder, Stream stream) {
            if (transcoder == null) {
                throw new ArgumentNullException("transcoder");
            }
            if (stream == null) {
                throw new ArgumentNullException("stream");
            }
            _transcoder = transcoder;
            _stream = stream;
        }

        public override bool CanRead { get { return _stream != null && _stream.CanRead; } }
        public override bool CanWrite { get { return _stream != null && _stream.CanWrite; } }
        public override bool CanSeek { get { return false; } }

        /// <summary>
        /// Fills the transcoder from the inner stream until it has output; the inner stream's end
        /// calls EOF once, and after that the remaining output is served and then 0.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count) {
            RingBuffer output = _transcoder.OutBuffer;
            while (output.Length == 0 && !_eof) {
                if (_transcoder.InBuffer.ReadFrom(_stream)) {
                    _transcoder.Transcode();
                }
                else {
                    _transcoder.EOF();
                    _eof = true;
                }
            }
            if (count > output.Length) {
                count = output.Length;
            }
            output.Read(buffer, offset, count);
            return count;
        }

        public override void Write(byte[] buffer, int offset, int count) {
            _written = true;
            _transcoder.InBuffer.Write(buffer, offset, count);
            _transcoder.Transcode();
            _transcoder.OutBuffer.WriteTo(_stream);
        }

        public override void Flush() {
            _stream.Flush();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && _stream != null) {
                try {
                    if (_written) {
                        _transcoder.EOF();
                        _transcoder.OutBuffer.WriteTo(_stream);
                    }
                }
                finally {
                    _stream.Close();
                    _stream = null;
                }
            }
            base.Dispose(disposing);
        }

        public override long Length { get { throw new NotSupportedException(); } }

        public override long Position {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override long Seek(long offset, SeekOrigin origin) {
            throw new NotSupportedException();
        }

        public override void SetLength(long value) {
            throw new NotSupportedException();
        }
    }
}
