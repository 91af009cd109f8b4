/*
 * Presents a fixed-length slice of another Storage as a storage of its own: Read and Write check
 * positions against the window's length, then shift them by _base before calling the parent. Init
 * calls Retain on the parent and Dispose calls the parent's Dispose once. Length and
 * MaximumCapacity refuse to be set, streams open only without write access or truncation, and
 * nested windows are requested from the parent with offsets added.
 */
using System;
using System.IO;

namespace JalmeTro.Mail {

    /// <summary>
    /// Provides access to a segment of a previous existing storage.
    /// </summary>

    public class WindowedStorage : Storage {

        private Storage _parent;

        /// <summary>
        /// Offset in the parent where this window's position 0 lies.
        /// </summary>
        private long _base;

        private long _length;

        // CONSTRUCTION

        private WindowedStorage() {
            using (var temp = new MemoryStorage(5000)) {
                Init(temp, 0, temp.Length);
            }
        }

        internal WindowedStorage(Storage storage, long @base, long length) {
            Init(storage, @base, length);
        }

        /// <summary>
        /// Base and length are stored as given, so callers supply a range inside the parent; only a
        /// null storage is rejected.
        /// </summary>
        private void Init(Storage storage, long @base, long length) {
            if (storage == null) {
                throw new ArgumentNullException("storage");
            }
            _parent = storage;
            _base = @base;
            _length = length;
            _parent.Retain();
        }

        // PROPERTIES

        /// <summary>
        /// The backing storage.
        /// </summary>
        /// <seealso cref="OpenWindow" />

        public Storage BaseStorage {
            get {
                NotIfDisposed();
                return _parent;
            }
        }

        /// <summary>
        /// The start of the window into the backing storage.
        /// </summary>

        public long Base {
            get {
                NotIfDisposed();
                return _base;
            }
        }

        /// <summary>
        /// The end of the window into the backing storage.
        /// </summary>

        public long End {
            get {
                NotIfDisposed();
                // Exclusive end in parent positions: base 100 and length 50 give 150.
                return _base + _length;
            }
        }

        /// <summary>
        /// The length of the window into the backing storage.
        /// </summary>

        public override long Length {
            get {
                NotIfDisposed();
                return _length;
            }
            set {
                NotIfDisposed();
                throw new IOException("A storage window cannot be resized.");
            }
        }

        public override long MaximumCapacity {
            get {
                NotIfDisposed();
                return _length;
            }
            set {
                NotIfDisposed();
                throw new IOException("A storage window's capacity is fixed.");
            }
        }

        public override void Read(long position, byte[] buffer, int baseOffset, int count) {
            NotIfDisposed();
            if (position < 0) {
                throw new IOException("Invalid attempt to read data before start of buffer.");
            }
            // Example with base 100 and length 50: Read(10, buf, 0, 5) reads parent bytes 110 to
            // 114, while Read(48, buf, 0, 5) throws because 53 exceeds 50.
            if (position + count > Length) {
                throw new IOException("Invalid attempt to read data beyond end of buffer.");
            }
            _parent.Read(_base + position, buffer, baseOffset, count);
        }

        public override bool IsReadOnly {
            get {
                return true;
            }
        }

        public override void Write(long position, byte[] buffer, int baseOffset, int count) {
            NotIfDisposed();
            if (position < 0) {
                throw new IOException("Invalid attempt to write data before start of buffer.");
            }
            // Same bounds as Read, then the bytes go to the parent at _base + position.
            if (position + count > Length) {
                throw new IOException("Invalid attempt to write data beyond end of buffer.");
            }
            _parent.Write(_base + position, buffer, baseOffset, count);
        }

        /// <summary>
        /// Offsets are relative to this window: with base 100, OpenWindow(20, 10) asks the parent
        /// for 10 bytes at 120.
        /// </summary>
        public override WindowedStorage OpenWindow(long @base, long length) {
            NotIfDisposed();
            return _parent.OpenWindow(_base + @base, length);
        }

        public override StorageStream OpenStream(FileMode mode, FileAccess access) {
            NotIfDisposed();
            if (mode == FileMode.Truncate) {
                throw new IOException("This stream cannot be truncated.");
            }
            if ((access & FileAccess.Write) != 0) {
                throw new IOException("This stream is read-only.");
            }
            return base.OpenStream(mode, access);
        }

        protected override void Dispose(bool disposing) {
            // Nulling _parent makes a repeated Dispose skip the parent, so the Retain from Init is
            // matched by one parent Dispose.
            if (disposing && _parent != null) {
                _parent.Dispose();
                _parent = null;
            }
            base.Dispose(disposing);
        }
    }

}
