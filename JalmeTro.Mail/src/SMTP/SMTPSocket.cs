/*
 * Line-based SMTP transport over separate receive and transmit streams, with each direction
 * buffered in a RingBuffer. Outgoing lines get CRLF added and are queued in TransmitBuffer.
 * _FlushGuts starts one BeginWrite at a time and runs again from a thread-pool wait callback when
 * that write completes or times out, continuing while data remains and the cork allows it. Flush
 * removes the cork and blocks on _doneFlushing. Receiving scans for LF and sends pending output
 * before each blocking read, so a command goes out before its reply is awaited. Either direction
 * can "half die": its stream is closed, set to null and the cause is kept.
 */
using System;
using System.IO;
using System.Threading;
using System.Text;

namespace JalmeTro.Mail.SMTP {

    internal class SMTPSocket : IDisposable {

        /// <summary>
        /// CRLF is added after every line passed to SendLine.
        /// </summary>
        private static readonly byte[] _CRLF = new byte[]{ (byte)'\r', (byte)'\n' };
        /// <summary>
        /// While corked, buffered output smaller than this many bytes is held back.
        /// </summary>
        private const int _EstimatedMTU = 1500;

        /// <summary>
        /// Guards TransmitBuffer, _pendingTxLen, _flushing and _txCork, which are shared between
        /// callers and the thread-pool write callback.
        /// </summary>
        public readonly object TransmitLock = new object();
        public readonly RingBuffer TransmitBuffer = new RingBuffer(3000);
        public readonly RingBuffer ReceiveBuffer = new RingBuffer(3000);

        private Stream _txStream;
        private Stream _rxStream;

        private Exception _txEx;
        private int _pendingTxLen;
        /// <summary>
        /// True means hold small output. Flush clears it until the current flush cycle ends, and
        /// the finally block in _FlushGuts sets it again.
        /// </summary>
        private bool _txCork = true;

        private Exception _rxEx;
        private bool _flushing;
        /// <summary>
        /// One delegate instance is reused for every wait registration.
        /// </summary>
        private readonly WaitOrTimerCallback _flushCB;

        private bool _closed;

        private char[] textBuffer;
        private byte[] _lineBuf = new byte[80];
        /// <summary>
        /// Signaled when no write is in flight and reset when one starts. It starts out set, so
        /// Flush with nothing queued does not block.
        /// </summary>
        private ManualResetEvent _doneFlushing = new ManualResetEvent(true);

        public TimeSpan SendTimeout {
            // Both timeouts are fixed at 60 seconds.
            get {
                NotIfClosed();
                return TimeSpan.FromSeconds(60d);
            }
        }

        public TimeSpan ReceiveTimeout {
            get {
                NotIfClosed();
                return TimeSpan.FromSeconds(60d);
            }
        }

        public Stream TransmitStream {
            get { NotIfClosed(); return _txStream; }
        }

        public Stream ReceiveStream {
            get { NotIfClosed(); return _rxStream; }
        }

        public bool TransmitHalfDead {
            // Becomes true once TransmitHalfDied has run, or when no transmit stream was given.
            get { NotIfClosed(); return _txStream == null; }
        }

        public Exception ReceiveException {
            get { NotIfClosed(); return _rxEx; }
        }

        public SMTPSocket(Stream receiveStream, Stream transmitStream) {
            _flushCB = new WaitOrTimerCallback(_FlushGuts);
            _rxStream = receiveStream;
            _txStream = transmitStream;
        }

        public void SendLine(string command) {
            NotIfClosed();
            byte[] b = Encoding.ASCII.GetBytes(command);
            SendLine(b, 0, b.Length);
        }

        public void SendLine(byte[] buffer, int offset, int length) {
            NotIfClosed();
            // Any LF in the payload throws before anything is queued, because the line ending is
            // added here as CRLF.
            for (int z = 0; z < length; z++)
                if (buffer[offset + z] == (byte)'\n')
                    throw new IOException("Illegal bare LF in SMTP data.");
            lock (TransmitLock) {
                // Once the transmit half is dead, lines are dropped without error; _txEx holds the
                // cause.
                if (TransmitHalfDead)
                    return;
                TransmitBuffer.Write(buffer, offset, length);
                TransmitBuffer.Write(_CRLF);
                // Passing false keeps the cork, so short lines can build up before a write starts.
                _Flush(false);
            }
        }

        /// <summary>
        /// A write starts only when none is in flight. An in-flight write's callback picks up any
        /// data queued meanwhile.
        /// </summary>
        private void _Flush(bool flushAll) {
            lock (TransmitLock) {
                if (flushAll)
                    _txCork = false;
                if (!_flushing)
                    _FlushGuts(null, false);
            }
        }

        /// <summary>
        /// Called directly with state null, or as the wait callback with the write's IAsyncResult
        /// as state and the timeout flag set if SendTimeout ran out.
        /// </summary>
        private void _FlushGuts(object state, bool timeout) {
            lock (TransmitLock) {
                RegisteredWaitHandle rwh = null;
                try {
                    bool success = false;
                    try {
                        // On completion, exactly the bytes handed to BeginWrite are discarded from
                        // the buffer.
                        if (state != null && !timeout) {
                            TransmitStream.EndWrite((IAsyncResult)state);
                            TransmitBuffer.Discard(_pendingTxLen);
                            _pendingTxLen = 0;
                            success = true;
                        }

                        // A callback whose write timed out marks the transmit half dead.
                        if (state != null && !success)
                            TransmitHalfDied(null);
                        else if (TransmitStream == null || TransmitBuffer.Length == 0)
                            return;
                        else if (_txCork && TransmitBuffer.Length < _EstimatedMTU)
                            return;

                        _flushing = true;
                        _doneFlushing.Reset();
                        int pos;
                        byte[] first;
                        // Each pass writes only the region returned here; anything left is written
                        // on the next callback.
                        TransmitBuffer.GetReadBuffer(out first, out pos, out _pendingTxLen, 0);
                        IAsyncResult iarTx = TransmitStream.BeginWrite(first, pos,
                            _pendingTxLen, null, null);

                        // executeOnlyOnce is true, so the callback runs once, either when the
                        // write finishes or after SendTimeout with the timeout flag set.
                        if (iarTx != null)
                            rwh = ThreadPool.RegisterWaitForSingleObject(iarTx.AsyncWaitHandle,
                                _flushCB, iarTx, SendTimeout, true);

                    } catch (Exception ex) {
                        TransmitHalfDied(ex);
                    } catch {
                        TransmitHalfDied(null);
                    }
                } finally {
                    // A null handle means no write is outstanding, whether nothing was sent, the
                    // call returned early or an error occurred. So the flushing state is cleared,
                    // waiters are released and the cork is restored. When a write is pending, the
                    // callback's own pass does this later.
                    if (rwh == null) {
                        _doneFlushing.Set();
                        _flushing = false;
                        _txCork = true;
                    }
                }
            }
        }

        /// <summary>
        /// Blocks with no timeout until the flush cycle ends. Each write's wait is itself limited
        /// by SendTimeout.
        /// </summary>
        public void Flush() {
            NotIfClosed();

            _Flush(true);

            _doneFlushing.WaitOne(-1, false);
        }

        /// <summary>
        /// Closing a stream that is already disposed is ignored. _txEx is overwritten even when ex
        /// is null.
        /// </summary>
        public void TransmitHalfDied(Exception ex) {
            if (_txStream != null) {
                try { _txStream.Close(); } catch (ObjectDisposedException) { }
                _txStream = null;
            }
            _txEx = ex;
        }

        private void ResizeTextBuffer(int characterCount) {
            if (textBuffer == null || textBuffer.Length < characterCount)
                textBuffer = new char[characterCount];
        }

        /// <summary>
        /// Each reply line starts with digits for the status, then '-' if more lines follow or ' '
        /// on the last line. For "250-first" then "250 last", the status is 250 and the message is
        /// "first", a newline, then "last". The status comes from the last line only. Returns null
        /// if input ends partway through a reply.
        /// </summary>
        public SMTPResponse ReceiveResponse() {
            StringBuilder responseText = new StringBuilder();
            SMTPResponse response = new SMTPResponse();

            while (true) {
                byte[] buffer;
                int offset, length;
                if (!ReceiveLine(out buffer, out offset, out length))
                    return null;
                int status = 0;
                while (length > 0 && '0' <= buffer[offset] && buffer[offset] <= '9') {
                    // checked makes a very long run of digits throw OverflowException instead of
                    // wrapping.
                    status = checked(status * 10 + buffer[offset] - '0');
                    offset++;
                    length--;
                }
                bool more = false;
                if (length > 0) {
                    if (buffer[offset] == '-') {
                        more = true;
                        offset++;
                        length--;
                    } else if (buffer[offset] == ' ') {
                        offset++;
                        length--;
                    }
                }

                // UTF-8 never decodes to more characters than bytes, so a char buffer of the byte
                // length is enough.
                ResizeTextBuffer(length);
                int characterCount = Encoding.UTF8.GetChars(buffer, offset, length, textBuffer, 0);
                responseText.Append(textBuffer, 0, characterCount);
                if (more) {
                    responseText.Append(Environment.NewLine);
                    continue;
                }

                response.StatusCode = status;
                response.Message = responseText.ToString();
                break;
            }

            return response;
        }

        public string ReceiveLine() {
            NotIfClosed();
            byte[] buf;
            int offset, len;
            if (!ReceiveLine(out buf, out offset, out len))
                return null;
            return Encoding.UTF8.GetString(buf, offset, len);
        }

        /// <summary>
        /// The line is returned in the shared _lineBuf, which is valid only until the next receive
        /// call. The length leaves out the LF and any CR just before it.
        /// </summary>
        public bool ReceiveLine(out byte[] buffer, out int offset, out int length) {
            NotIfClosed();
            int i = 0;
            bool died = false;
            Exception ex = null;
            while (true) {
                // i is not reset between outer passes, so bytes already scanned are not scanned
                // again after more data arrives.
                for (; i < ReceiveBuffer.Length; i++) {
                    if (ReceiveBuffer[i] == '\n') {
                        // The buffer size doubles until the line fits: 80 becomes 160, then 320,
                        // for a 200-byte line. Old contents are not copied because the whole line
                        // is read in fresh.
                        if (_lineBuf.Length < i + 1) {
                            int newLen = _lineBuf.Length;
                            while (newLen < i + 1)
                                newLen *= 2;
                            byte[] newLineBuf = new byte[newLen];
                            _lineBuf = newLineBuf;
                        }

                        // The LF is read too, which removes the full line from ReceiveBuffer.
                        ReceiveBuffer.Read(_lineBuf, 0, i + 1);

                        buffer = _lineBuf;
                        offset = 0;
                        length = i;

                        // Chop off a traiting CR, if it's there
                        if (length > 0 && buffer[offset + i - 1] == '\r')
                            --length;

                        return true;
                    }
                }

                // Flush, just in case someone is expecting a response based
                // on the most recent write.
                _Flush(true);

                // With the receive half dead, the method returns false without blocking.
                if (ReceiveStream == null)
                    break;

                int pos, len;
                byte[] buf;
                ReceiveBuffer.GetWriteBuffer(out buf, out pos, out len);

                try {
                    IAsyncResult iar = ReceiveStream.BeginRead(buf, pos, len, null, null);
                    // If no data arrives within ReceiveTimeout, the receive half is marked dead
                    // with a null exception.
                    if (!iar.CompletedSynchronously && !iar.AsyncWaitHandle.WaitOne(ReceiveTimeout, false)) {
                        died = true;
                        break;
                    }
                    int read = ReceiveStream.EndRead(iar);
                    // A zero-byte read means end of stream. The method returns false but leaves
                    // the receive half open.
                    if (read == 0)
                        break;
                    ReceiveBuffer.Wrote(read);
                } catch (ObjectDisposedException ode) {
                    ex = ode;
                    died = true;
                    break;
                } catch (System.Net.Sockets.SocketException se) {
                    ex = se;
                    died = true;
                    break;
                }
            }

            if (died)
                ReceiveHalfDied(ex);

            // The out parameters must be set, so a zero-length line is returned. Bytes of a final
            // line with no LF stay in ReceiveBuffer.
            buffer = _lineBuf;
            offset = 0;
            length = 0;
            return false;
        }

        public void ReceiveHalfDied(Exception ex) {
            if (_rxStream != null) {
                try { _rxStream.Close(); } catch (ObjectDisposedException) { }
                _rxStream = null;
            }
            _rxEx = ex;
        }

        /// <summary>
        /// Used by most members, so they throw ObjectDisposedException after Close.
        /// </summary>
        public void NotIfClosed() {
            if (_closed) throw new ObjectDisposedException(this.ToString());
        }

        public bool IsClosed { get { return _closed; } }
        /// <summary>
        /// The first Close sends all pending output, blocking, and only then marks the socket
        /// closed. Later calls skip the flush but still run both half-close steps, which do nothing
        /// once the streams are null.
        /// </summary>
        public void Close() {
            if (!_closed) {
                // Freshen the buffers for a moment, trying to send all the
                // data we can.
                Flush();

                _closed = true; // Flush requires us to not be closed, temporarily
            }

            ReceiveHalfDied(null);
            TransmitHalfDied(null);
        }

        void IDisposable.Dispose() {
            Close();
        }
    }

}
