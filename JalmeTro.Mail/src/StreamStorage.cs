/*
 * Storage over a seekable Stream: either a stream the caller supplies or a private temp file that
 * is deleted on dispose. Every constructor goes through SetStream, which checks the stream against
 * the requested access and stores its length. Read and Write seek to an absolute position on each
 * call and check bounds against the stored _length. Growth goes through the Length setter, so
 * MaximumCapacity is applied. Dispose closes the stream only when it is owned, then tries to
 * delete any temp file.
 */
using System;
using System.IO;

using JalmeTro.Testing;

namespace JalmeTro.Mail {

    public class StreamStorage : Storage {

        [TestCase(3)]
        static void TestCtor() {
            using (StreamStorage s = new StreamStorage())
                Test.OK(true);
            using (Storage a = new StreamStorage()) {
                a.Write(a.Length, System.Text.Encoding.ASCII.GetBytes("ABC123"));
                using (Storage s = new StreamStorage()) {
                    s.WriteStorage(a, FileMode.Truncate);
                    Test.Eq("ABC123".Length, s.Length);
                }
            }
            using (Storage s = new StreamStorage(new MemoryStream(new byte[] { 1, 2, 3 }), true)) {
                Test.Eq(3, s.Length);
            }
        }

        [TestCase(2)]
        static void TestCopyFromMemoryStream() {
            using (StreamStorage sStore = new StreamStorage()) {
                using (MemoryStorage mStore = new MemoryStorage()) {
                    byte[] data = new byte[5000];
                    for (int i = 0; i < data.Length; i++)
                        data[i] = (byte)(i % 255);
                    mStore.Write(0, data, 0, data.Length);
                    sStore.CopyFrom(mStore);
                    byte[] data2 = new byte[sStore.Length];
                    sStore.Read(0, data2, 0, data2.Length);
                    Test.Eq(data.Length, data2.Length);
                    bool all = true;
                    for (int i = 0; i < data.Length; i++)
                        all &= data[i] == data2[i];
                    Test.OK(all);
                }
            }
        }
        
        /// <summary>
        /// By default there is no practical limit on growth.
        /// </summary>
        private long _maximumCapacity = Int64.MaxValue;

        public StreamStorage() {
            bool success = false;
            try {
                // GetTempFileName creates the file. If setup fails, Dispose closes what was opened
                // and deletes the file.
                _tempFile = Path.GetTempFileName();
                SetStream(File.Open(_tempFile,
                    FileMode.OpenOrCreate,
                    FileAccess.ReadWrite,
                    FileShare.None),
                    FileAccess.ReadWrite, true, true);
                success = true;
            } finally {
                if (!success)
                    Dispose();
            }
        }

        public StreamStorage(string filename, FileMode mode, FileAccess access, FileShare share) {
            // The opened file is owned and closed on dispose, but not deleted.
            SetStream(File.Open(filename, mode, access, share), access, true, false);
        }

        public StreamStorage(Stream stream, bool ownsStream) {
            bool success = false;
            try {
                // Access follows what the stream can do: a stream that can only be read gives
                // Read, so IsReadOnly is true.
                SetStream(stream, (stream.CanRead ? FileAccess.Read : 0) | (stream.CanWrite ? FileAccess.Write : 0),
                    ownsStream, false);
                success = true;
            } finally {
                // The constructor throws before returning, so no Dispose will run; an owned stream
                // is closed here instead.
                if (ownsStream && !success)
                    stream.Close();
            }
        }

        public StreamStorage(Stream stream, FileAccess access, bool ownsStream) {
            bool success = false;
            try {
                SetStream(stream, access, ownsStream, false);
                success = true;
            } finally {
                if (ownsStream && !success)
                    stream.Close();
            }
        }

        /// <summary>
        /// Rejects a second call, a stream that cannot seek, and access the stream cannot provide.
        /// The length is taken once; later changes made to the stream through other references are
        /// not seen.
        /// </summary>
        protected void SetStream(Stream stream, FileAccess access, bool ownsStream, bool isTemp) {
            if (_stream != null)
                throw new InvalidOperationException();
            if (!stream.CanSeek)
                throw new ArgumentException();
            if ((access & FileAccess.Read) != 0 && !stream.CanRead)
                throw new ArgumentException();
            if ((access & FileAccess.Write) != 0 && !stream.CanWrite)
                throw new ArgumentException();

            _access = access;
            _ownsStream = ownsStream;
            _stream = stream;
            _length = stream.Length;
        }

        public void CopyFrom(Storage storage) {
            NotIfDisposed();
            // The destination is opened with FileMode.Truncate, and data is pumped through a
            // RingBuffer until ReadFrom returns false.
            using (Stream from = storage.OpenStream(FileMode.Open, FileAccess.Read))
            using (Stream to = OpenStream(FileMode.Truncate, FileAccess.Write)) {
                RingBuffer buffer = new RingBuffer();
                while (buffer.ReadFrom(from))
                    buffer.WriteTo(to);
            }
        }

        public override long MaximumCapacity {
            get {
                NotIfDisposed();
                return _maximumCapacity;
            }
            set {
                NotIfDisposed();
                _maximumCapacity = value;
            }
        }

        public override long Length {
            get {
                NotIfDisposed();
                return _length;
            }
            set {
                NotIfDisposed();
                if ((_access & FileAccess.Write) == 0)
                    throw new NotSupportedException();
                // Capacity is checked only when growing; shrinking is always allowed.
                if (value > _length && value > MaximumCapacity)
                    throw new IOException("Cannot increase length of this "
                        + GetType().Name + " beyond " + MaximumCapacity + " bytes.");

                _length = value;
                _stream.SetLength(value);
            }
        }

        public override void Read(long position, byte[] buffer, int offset, int count) {
            NotIfDisposed();
            // position may equal _length. The loop reads repeatedly because Stream.Read can return
            // fewer bytes than asked for, and throws IOException if the stream ends before count
            // bytes are read.
            if (position < 0 || position > _length)
                throw new IOException("Read position falls outside bounds of buffer.");
            if (offset < 0 || offset > buffer.Length)
                throw new ArgumentException("Invalid buffer offset.", "offset");
            if (count < 0 || offset + count > buffer.Length)
                throw new ArgumentException("Invalid byte count.", "count");

            _stream.Seek(position, SeekOrigin.Begin);
            while (count > 0) {
                int read = _stream.Read(buffer, offset, count);
                if (read <= 0)
                    throw new IOException();
                count -= read;
                offset += read;
            }
        }

        /// <summary>
        /// Read-only exactly when Write access was not requested or derived.
        /// </summary>
        public override bool IsReadOnly { get { return 0 == (_access & FileAccess.Write); } }

        [TestCase(2)]
        void TestIsReadOnly() {
            string tempFile = Path.GetTempFileName();
            try {
                using (Storage fs = new StreamStorage(tempFile, FileMode.Open, FileAccess.Read, FileShare.None)) {
                    Test.Eq(true, fs.IsReadOnly);
                }
                using (Storage fs = new StreamStorage(tempFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) {
                    Test.Eq(false, fs.IsReadOnly);
                }
            } finally {
                File.Delete(tempFile);
            }
        }

        public override void Write(long position, byte[] buffer, int offset, int count) {
            NotIfDisposed();
            if ((_access & FileAccess.Write) == 0)
                throw new NotSupportedException();
            // position may equal _length to append, but a position beyond it is rejected, so no
            // gap can appear.
            if (position < 0 || position > _length)
                throw new IOException("Write position falls outside bounds of buffer.");
            if (offset < 0 || offset > buffer.Length)
                throw new ArgumentException("Invalid buffer offset.", "offset");
            if (count < 0 || offset + count > buffer.Length)
                throw new ArgumentException("Invalid byte count.", "count");

            // Writes may start at the end to append. Growing through Length enforces
            // MaximumCapacity before any bytes are written.
            if (position + count > _length)
                Length = position + count;

            _stream.Seek(position, SeekOrigin.Begin);
            _stream.Write(buffer, offset, count);
        }

        protected override void Dispose(bool disposing) {
            // Each field is set to null before it is used, so a second Dispose does nothing. The
            // finally block still tries to delete the temp file if Close throws. The stream is
            // closed first because the temp file was opened with FileShare.None. A failed delete
            // is ignored.
            try {
                if (_stream != null) {
                    Stream stream = _stream;
                    _stream = null;
                    if (_ownsStream)
                        stream.Close();
                }
            } finally {
                if (_tempFile != null) {
                    string temp = _tempFile;
                    _tempFile = null;
                    try {
                        File.Delete(temp);
                    } catch (IOException) { }
                }
            }
            base.Dispose(disposing);
        }

        private bool _ownsStream;
        private string _tempFile;
        private Stream _stream;
        private long _length;
        private FileAccess _access;
    }
}
