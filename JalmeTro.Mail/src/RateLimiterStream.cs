using System;
using System.IO;

namespace JalmeTro.Mail {
    /// <summary>
    /// Reads from another stream a few bytes at a time, as a slow network connection does; the
    /// tests use it to check that readers handle short reads.
    /// </summary>
    internal class RateLimiterStream : Stream {

        private const int Limit = 3;

        private readonly Stream _stream;

        public RateLimiterStream(Stream stream) {
            _stream = stream;
        }

        public override int Read(byte[] buffer, int offset, int count) {
            return _stream.Read(buffer, offset, Math.Min(count, Limit));
        }

        public override bool CanRead { get { return true; } }
        public override bool CanWrite { get { return false; } }
        public override bool CanSeek { get { return false; } }

        public override void Write(byte[] buffer, int offset, int count) {
            throw new NotSupportedException();
        }

        public override void Flush() {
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
