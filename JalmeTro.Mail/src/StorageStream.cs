/*
 * Lets Stream callers read and write a Storage at a position this object keeps for itself. Each
 * Read and Write hands that position to the storage and then moves it on by the count, while Seek
 * only sets it. After Dispose clears the storage, the Can properties return false, Length and
 * reading Position throw ObjectDisposedException, and Read, Write and SetLength throw
 * NotSupportedException.
 */
using System;
using System.IO;

namespace JalmeTro.Mail {
    /// <summary>
    /// A seekable stream over a storage. It holds a reference on the storage while open and gives
    /// it back on Close.
    /// </summary>
    public class StorageStream : Stream {

        private Storage _storage;

        private FileAccess _access;

        private long _position;

        /// <summary>
        /// Open starts at the beginning, Append at the end, and Truncate or Create empty the
        /// storage first.
        /// </summary>
        public StorageStream(Storage storage, FileMode mode, FileAccess access) {
            if (storage == null) {
                throw new ArgumentNullException("storage");
            }
            // Emptying happens before Retain, so if setting Length throws, no reference is taken.
            // Open, OpenOrCreate and CreateNew leave the position at 0.
            if (mode == FileMode.Truncate || mode == FileMode.Create) {
                storage.Length = 0L;
            }
            if (mode == FileMode.Append) {
                _position = storage.Length;
            }
            storage.Retain();
            _storage = storage;
            _access = access;
        }

        public override bool CanRead {
            get { return _storage != null && (_access & FileAccess.Read) != 0; }
        }

        public override bool CanWrite {
            get { return _storage != null && (_access & FileAccess.Write) != 0; }
        }

        public override bool CanSeek {
            get { return _storage != null; }
        }

        public override long Length {
            get { return Target.Length; }
        }

        public override long Position {
            get { NotIfClosed(); return _position; }
            set { Seek(value, SeekOrigin.Begin); }
        }

        private Storage Target {
            get { NotIfClosed(); return _storage; }
        }

        /// <summary>
        /// Begin uses the offset as given, while Current and End add the position or the length;
        /// for example, with length 8, Seek(-3, End) gives 5. A position past the end is allowed.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin) {
            switch (origin) {
            case SeekOrigin.Current: offset += Position; break;
            case SeekOrigin.End: offset += Length; break;
            }
            if (offset < 0L) {
                throw new IOException("Invalid attempt to seek before the beginning of the stream.");
            }
            return _position = offset;
        }

        public override void SetLength(long value) {
            if (!CanWrite) {
                throw new NotSupportedException();
            }
            Target.Length = value;
        }

        /// <summary>
        /// Returns 0 at or past the end of the storage.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count) {
            if (!CanRead) {
                throw new NotSupportedException();
            }
            // Clamps the count to the bytes left: with length 8, position 5 and count 10, it reads
            // 3. A position past the end makes left negative, and Read returns 0.
            long left = Target.Length - _position;
            if (count > left) {
                count = left > 0L ? (int) left : 0;
            }
            if (count == 0) {
                return 0;
            }
            _storage.Read(_position, buffer, offset, count);
            _position += count;
            return count;
        }

        public override void Write(byte[] buffer, int offset, int count) {
            if (!CanWrite) {
                throw new NotSupportedException();
            }
            Target.Write(_position, buffer, offset, count);
            _position += count;
        }

        public override void Flush() {
        }

        protected override void Dispose(bool disposing) {
            // The field is cleared before the storage is disposed, so a second Dispose releases
            // nothing more, and the stream counts as closed even if storage.Dispose throws.
            if (disposing && _storage != null) {
                Storage storage = _storage;
                _storage = null;
                storage.Dispose();
            }
            base.Dispose(disposing);
        }

        private void NotIfClosed() {
            if (_storage == null) {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }
    }
}
