/*
 * Base type for byte stores addressed by position. Subclasses supply Read, Write, Length and
 * capacity, and this class builds stream copying, windows and shared ownership on top of them. A
 * new instance holds one reference: Retain adds one, each Dispose drops one, and the call that
 * reaches zero runs Dispose(bool). Storage.Empty is a shared instance holding no bytes. The
 * TestCase methods check that a subclass stores and returns bytes and rejects access past its end.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

using JalmeTro.Testing;

namespace JalmeTro.Mail {
    /// <summary>
    /// Reference-counted, randomly accessible byte storage.
    /// </summary>
    public abstract class Storage: IDisposable {
        /// <summary>
        /// Whether the storage refuses writes.
        /// </summary>
        public abstract bool IsReadOnly { get; }

        /// <summary>
        /// The number of bytes held in the storage.
        /// </summary>
        public abstract long Length { get; set; }

        /// <summary>
        /// The largest number of bytes the storage can hold.
        /// </summary>
        public abstract long MaximumCapacity { get; set; }

        public abstract void Read(long position, byte[] buffer, int offset, int count);

        public abstract void Write(long position, byte[] buffer, int offset, int count);

        protected Storage() {
        }

        [TestCase(4)]
        protected virtual void TestWriteRead() {
            // The size is at most 256 bytes, so each index from 0 to 255 fits the checked byte
            // cast, and smaller capacities cap it further. The Length check expects the storage to
            // start with no more bytes than are written.
            long size = 256L;
            if (MaximumCapacity < size) {
                size = MaximumCapacity;
            }
            byte[] written = new byte[size];
            for (int i = 0; i < written.Length; ++i) {
                written[i] = checked((byte)i);
            }
            Write(0L, written, 0, written.Length);
            Test.OK(Length == written.Length);

            byte[] read = new byte[checked((int)Length)];
            Read(0L, read, 0, read.Length);
            bool same = true;
            for (int i = 0; i < written.Length; ++i) {
                if (written[i] != read[i]) {
                    same = false;
                }
            }
            Test.OK(same);

            bool readFailed = false;
            try {
                // Reading the whole length from offset 1 runs one byte past the end and must throw
                // IOException.
                Read(1L, read, 0, read.Length);
            } catch (IOException) {
                readFailed = true;
            } finally {
                Test.OK(readFailed);
            }

            bool writeFailed = false;
            try {
                // Writing at Length + 1 would leave a one-byte gap and must throw IOException.
                Write(Length + 1L, read, 0, read.Length);
            } catch (IOException) {
                writeFailed = true;
            } finally {
                Test.OK(writeFailed);
            }
        }

        public virtual void Write(long position, byte[] bytes) {
            // Writes the whole array; a null array throws NullReferenceException on bytes.Length.
            Write(position, bytes, 0, bytes.Length);
        }

        public virtual void WriteStorage(Storage storage, FileMode mode) {
            // The source is opened read-only and its stream is disposed when the copy ends; mode
            // goes on to WriteStream.
            using (Stream stream = storage.OpenStream(FileMode.Open, FileAccess.Read)) {
                WriteStream(stream, mode);
            }
        }

        [TestCase]
        private void TestWriteStorage() {
            // Appends six ASCII bytes and reads back all of Length, so this test expects the
            // storage to start empty.
            using (Storage source = new MemoryStorage("ABC123")) {
                WriteStorage(source, FileMode.Append);
            }
            {
                byte[] data = new byte[Length];
                Read(0L, data, 0, data.Length);
                Test.Eq("ABC123", Encoding.ASCII.GetString(data));
            }
        }

        /// <summary>
        /// mode is passed to OpenStream, which decides where writing starts. The return value is
        /// the number of bytes copied, summed chunk by chunk until ReadFrom reports no more input.
        /// </summary>
        public virtual long WriteStream(Stream stream, FileMode mode) {
            using (Stream output = OpenStream(mode, FileAccess.Write)) {
                long total = 0L;
                RingBuffer buffer = new RingBuffer();
                while (buffer.ReadFrom(stream)) {
                    // Counted before WriteTo, which empties the buffer.
                    total += buffer.Length;
                    buffer.WriteTo(output);
                }
                return total;
            }
        }

        public virtual StorageStream OpenStream(FileMode mode, FileAccess access) {
            return new StorageStream(this, mode, access);
        }

        public WindowedStorage OpenWindow(long @base) {
            // The window runs from base to the current end; for example, Length 100 and base 30
            // give a 70-byte window.
            return OpenWindow(@base, Length - @base);
        }

        public virtual WindowedStorage OpenWindow(long @base, long length) {
            return new WindowedStorage(this, @base, length);
        }

        #region Reference counting

        private bool _disposed;

        /// <summary>
        /// Starts at 1 for the reference held by the creator.
        /// </summary>
        private int _refCount = 1;

        public void Retain() {
            NotIfDisposed();
            Interlocked.Increment(ref _refCount);
        }

        public void Dispose() {
            NotIfDisposed();
            // Only the call that brings the count to zero releases resources. For example, create
            // (1), Retain (2) and Dispose (1) release nothing, and a second Dispose (0) runs
            // Dispose(true). Any later Retain or Dispose throws ObjectDisposedException.
            if (Interlocked.Decrement(ref _refCount) == 0 && !_disposed) {
                Dispose(true);
                GC.SuppressFinalize(this);
                _disposed = true;
            }
        }

        protected virtual void Dispose(bool disposing) {
        }

        /// <summary>
        /// Protected so that subclasses can reject use after the last reference has been released.
        /// </summary>
        protected void NotIfDisposed() {
            if (_disposed) {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        #endregion

        /// <summary>
        /// A storage that holds no data.
        /// </summary>
        public static readonly Storage Empty = new EmptyStorage();

        private class EmptyStorage: Storage {
            internal EmptyStorage() {
                GC.SuppressFinalize(this);
            }

            public override long Length {
                get {
                    return 0L;
                }
                set {
                    throw new IOException();
                }
            }

            public override long MaximumCapacity {
                get {
                    return 0L;
                }
                set {
                    throw new IOException();
                }
            }

            /// <summary>
            /// Only a zero-length read at position 0 succeeds, and it copies nothing.
            /// </summary>
            public override void Read(long position, byte[] buffer, int offset, int count) {
                if (position < 0L) {
                    throw new IOException("Invalid attempt to read before the beginning of storage.");
                }
                if (position > 0L || count > 0) {
                    throw new IOException("Invalid attempt to read past the end of storage.");
                }
            }

            public override bool IsReadOnly {
                get {
                    return false;
                }
            }

            /// <summary>
            /// Writes follow the same rule as reads, so this storage never grows.
            /// </summary>
            public override void Write(long position, byte[] buffer, int offset, int count) {
                if (position < 0L) {
                    throw new IOException("Invalid attempt to read before the beginning of storage.");
                }
                if (position > 0L || count > 0) {
                    throw new IOException("Invalid attempt to read past the end of storage.");
                }
            }
        }
    }
}
