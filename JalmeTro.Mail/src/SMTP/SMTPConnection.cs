/*
 * Drives the client side of one SMTP session over either a TCP socket or a supplied pair of
 * streams, and resolves mail exchange hosts and addresses. Endpoint-based connections first try to
 * take a socket from a shared ConnectionPool and only connect and negotiate EHLO/HELO when none is
 * available. Close hands a successfully negotiated socket back to that pool; otherwise it sends
 * QUIT and closes. SendMail pipelines MAIL FROM and every RCPT TO before reading replies, then
 * sends DATA and the escaped message, folding any failure into the per-recipient results.
 * Negotiation failures are stored rather than thrown and later reported for each recipient.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

using JalmeTro.Testing;

#endregion

#region Namespace JalmeTro.Mail.SMTP

namespace JalmeTro.Mail.SMTP {
    public class SMTPConnection : IDisposable {

        #region Public SMTPConnection(...) Members

        /// <summary>
        /// Resolves the host without a blacklist to one address chosen at random, then uses port 25
        /// on it.
        /// </summary>
        public SMTPConnection(string mailExchangeHost)
            : this(GetMailExchangeIP(mailExchangeHost, null)) { }

        public SMTPConnection(IPAddress address)
            : this(new IPEndPoint(address, 25)) { }

        #endregion

        #region Private SMTPConnection(...) Members

        /// <summary>
        /// Shared by every endpoint-based connection in the process and created on first use by
        /// GetPool.
        /// </summary>
        private static ConnectionPool pool;

        public static int GetConnectionPoolHits() {
            return GetPool().GetHits();
        }

        public static int GetConnectionPoolMisses() {
            return GetPool().GetMisses();
        }

        /// <summary>
        /// A pooled socket was negotiated before it was pooled and has just answered RSET, so
        /// Negotiate runs only for a freshly connected socket; connect failures surface as
        /// exceptions from Socket.Connect.
        /// </summary>
        public SMTPConnection(IPEndPoint endPoint) {
            this.endPoint = endPoint;
            smtpSocket = SMTPConnection.GetPool().GetSocket(endPoint);
            if (smtpSocket == null) {
                Socket socket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                socket.Connect(endPoint);
                NetworkStreamPair streamPair = new NetworkStreamPair(socket);
                smtpSocket = new SMTPSocket(streamPair.ReceiveStream, streamPair.TransmitStream);
                Negotiate();
            }
        }

        private IPEndPoint endPoint;
        private SMTPSocket smtpSocket;

        #endregion

        #region Public SMTPConnection(Stream, Stream) Members

        /// <summary>
        /// With no endpoint, Close never pools this connection and always ends with QUIT, which the
        /// tests rely on.
        /// </summary>
        public SMTPConnection(Stream receiveStream, Stream transmitStream) {
            smtpSocket = new SMTPSocket(receiveStream, transmitStream);
            Negotiate();
        }

        #endregion

        #region SMTP negotiation

        /// <summary>
        /// Double-checked creation under a lock on the type, so concurrent first callers end up
        /// sharing a single pool.
        /// </summary>
        private static ConnectionPool GetPool() {
            if (pool == null) {
                lock (typeof(SMTPConnection)) {
                    if (pool == null) {
                        pool = new ConnectionPool();
                    }
                }
            }
            return pool;
        }

        /// <summary>
        /// Reads the server greeting, then sends EHLO and falls back to HELO only on a permanent
        /// failure. A non-OK greeting or final reply is recorded through NegotiationFailed instead
        /// of thrown, and a failed greeting skips EHLO entirely.
        /// </summary>
        private void Negotiate() {
            SMTPResponse response = ReceiveResponse();
            if (!response.IsOK) {
                NegotiationFailed(response);
                return;
            }

            SendCommand("EHLO", "localhost");
            response = ReceiveResponse();
            if (response.IsPermanentFailure) {
                SendCommand("HELO", "localhost");
                response = ReceiveResponse();
            }
            if (!response.IsOK) {
                NegotiationFailed(response);
            }
        }

        protected TimeSpan DataTimeout {
            get {
                return TimeSpan.FromSeconds(60);
            }
        }
        
        /// <summary>
        /// A non-null error is required because NegotiationDidFail treats null as success.
        /// </summary>
        protected void NegotiationFailed(SMTPResponse negotiationError) {
            if (negotiationError == null) {
                throw new ArgumentNullException("negotiationError");
            }
            this.negotiationError = negotiationError;
        }

        protected bool NegotiationDidFail {
            get {
                return negotiationError != null;
            }
        }

        protected SMTPResponse NegotiationError {
            get {
                return negotiationError;
            }
        }

        private SMTPResponse negotiationError;

        #endregion

        #region Waiting to die

        void IDisposable.Dispose() {
            Close();
        }

        /// <summary>
        /// The socket field is set to null afterwards, so a second Close or Dispose does nothing. A
        /// connection whose negotiation failed is never returned to the pool.
        /// </summary>
        public void Close() {
            if (smtpSocket != null) {
                if (endPoint != null && !NegotiationDidFail) {
                    SMTPConnection.GetPool().PutSocket(endPoint, smtpSocket);
                }
                else {
                    SendCommand("QUIT");
                    ReceiveResponse();
                    smtpSocket.Close();
                }
                smtpSocket = null;
            }
        }

        #endregion

        #region Sending commands

        public void SendCommand(string verb) {
            SendCommand(new SMTPCommand(verb));
        }

        public void SendCommand(string verb, string parameter) {
            SendCommand(new SMTPCommand(verb, parameter));
        }

        public void SendCommand(string verb, string parameter, Email address) {
            SendCommand(new SMTPCommand(verb, parameter, address));
        }

        /// <summary>
        /// Only writes the line; replies are read separately, which lets SendMail pipeline several
        /// commands before reading any reply.
        /// </summary>
        public void SendCommand(SMTPCommand command) {
            smtpSocket.SendLine(command.ToString());
        }

        #endregion

        #region Receiving responses

        /// <summary>
        /// Never returns null. When the socket yields no reply, it builds a local 451 response, a
        /// code SMTP treats as transient, with a message that tells a timeout apart from a receive
        /// error, so callers can test IsOK directly.
        /// </summary>
        public SMTPResponse ReceiveResponse() {
            SMTPResponse response = smtpSocket.ReceiveResponse();
            if (response == null) {
                response = new SMTPResponse();
                response.IsLocal = true;
                response.StatusCode = 451;
                if (smtpSocket.ReceiveException == null) {
                    response.Message = "Timed out waiting for server response";
                }
                else {
                    response.Message = String.Format(CultureInfo.InvariantCulture, "receive error: {0}", smtpSocket.ReceiveException.Message);
                }
            }
            return response;
        }

        #endregion

        #region Sending data

        /// <summary>
        /// Pending command lines are flushed first so the DATA command reaches the server before
        /// any message bytes.
        /// </summary>
        public void SendData(Stream dataStream) {
            smtpSocket.Flush();

            StringBuilder b = new StringBuilder();

            // The transmit lock is held for the whole message so no other write interleaves with
            // it.
            lock (smtpSocket.TransmitLock) {

                if (!smtpSocket.TransmitHalfDead) {
                    // The escaper rewrites the message for the DATA phase: the test shows a line
                    // of three dots sent as four and a lone dot line appended as the terminator.
                    TranscoderStream processedStream = new TranscoderStream(new SMTPDataEscaper(), dataStream);
                    RingBuffer buffer = smtpSocket.TransmitBuffer;
                    Stream stream = smtpSocket.TransmitStream;

                    // Each pass refills the ring buffer from the escaped stream and writes its
                    // contiguous readable span. Bytes are discarded only after a completed write,
                    // so a timed-out or failed write leaves them in the buffer.
                    while (buffer.ReadFrom(processedStream)) {

                        byte[] writeBuffer;
                        int writeOffset, writeLength;

                        buffer.GetReadBuffer(out writeBuffer, out writeOffset, out writeLength, 0);

                        b.Append(Encoding.Default.GetString(writeBuffer, writeOffset, writeLength));

                        try {
                            IAsyncResult result = stream.BeginWrite(writeBuffer, writeOffset, writeLength, null, null);
                            // The write waits at most SendTimeout; on timeout the transmit side is
                            // marked half dead with no exception.
                            if (!result.AsyncWaitHandle.WaitOne(smtpSocket.SendTimeout, false)) {
                                //
                                // For some reason, .NET doesn't support RtlIsNtStatusTimeout() except as 
                                // an exception, so we can't use our type-safe Stream interface.
                                // That's okay because it means we have exactly two kinds of half death,
                                // write timeout and reset, and we can't distinguish them except by 
                                // looking for a stupid error code.  *sigh*
                                //
                                smtpSocket.TransmitHalfDied(null);
                                break;
                            }
                            stream.EndWrite(result);
                            buffer.Discard(writeLength);
                        }
                        catch (SocketException e) {
                            // A reset surfaces as a SocketException, which is recorded as the
                            // cause of the half death.
                            smtpSocket.TransmitHalfDied(e);
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region Sending entire messages

        /// <summary>
        /// Returns one response per recipient, in recipient order. With no recipients nothing is
        /// sent and the array is empty.
        /// </summary>
        public SMTPResponse[] SendMail(Email from, EmailCollection recipients, Stream message, SMTPOptions options) {
            if (from == null) {
                throw new ArgumentNullException("from");
            }
            if (recipients == null) {
                throw new ArgumentNullException("recipients");
            }
            if (message == null) {
                throw new ArgumentNullException("message");
            }

            // Takes ownership of the caller's stream, which is disposed on every path, including
            // thrown exceptions.
            using (Stream messageDispose = message) {

                SMTPResponse error = null;
                string errorCommand = null;

                SMTPResponse[] responses = new SMTPResponse[recipients.Count];
                if (recipients.Count > 0) {

                    // Each recipient gets the stored negotiation error and no command is sent.
                    if (NegotiationDidFail) {
                        for (int index = 0; index < responses.Length; ++index) {
                            responses[index] = NegotiationError;
                        }
                    }
                    else {

                        /* send MAIL FROM: */
                        SendCommand("MAIL", "FROM", from);

                        /* send RCPT TO: */
                        for (int index = 0, count = recipients.Count; index < count; ++index) {
                            // Every command goes out before any reply is read, and the replies
                            // come back in the same order.
                            SendCommand("RCPT", "TO", recipients[index]);
                        }

                        // The first reply read answers MAIL FROM, whatever the variable's name;
                        // the replies read after it match the recipients in order.
                        SMTPResponse rcptResponse = ReceiveResponse();
                        if (!rcptResponse.IsOK) {
                            error = rcptResponse; errorCommand = "MAIL FROM";
                        }

                        bool anyCanProceed = false;
                        for (int index = 0, count = recipients.Count; index < count; ++index) {
                            responses[index] = ReceiveResponse();
                            if (responses[index].IsOK) {
                                anyCanProceed = true;
                            }
                        }

                        // With AllOrNothing, a transient rejection of any recipient throws before
                        // DATA; permanent rejections do not throw here and stay in the results.
                        if ((options & SMTPOptions.AllOrNothing) != 0) {
                            for (int index = 0, count = recipients.Count; index < count; ++index) {
                                if (responses[index].IsTemporaryFailure) {
                                    throw new Exception(String.Format(CultureInfo.InvariantCulture, "Couldn't send mail. Remote host replied to RCPT TO: {0:000} {1}", responses[index].StatusCode, responses[index].Message));
                                }
                            }
                        }

                        // DATA is sent only when MAIL FROM was accepted and at least one recipient
                        // was accepted; otherwise nothing more is sent until Close.
                        if (rcptResponse.IsOK) {

                            /* send DATA */
                            if (anyCanProceed) {
                                if (error == null) {
                                    SendCommand("DATA");
                                    SMTPResponse dataResponse = ReceiveResponse();
                                    if (!dataResponse.IsOK) {
                                        error = dataResponse; 
                                        errorCommand = "DATA";
                                    }
                                }

                                /* send the message, if all was well */
                                if (error == null) {
                                    SendData(message);
                                    // This reply covers the whole message and comes after the
                                    // terminator added by the escaper.
                                    SMTPResponse dataCompletionResponse = ReceiveResponse();
                                    if (!dataCompletionResponse.IsOK) {
                                        error = dataCompletionResponse; 
                                        errorCommand = ".";
                                    }
                                }
                            }
                        }

                        // Without AllOrNothing, the error replaces each result with a lower status
                        // code. For example, a recipient's 250 becomes a failed DATA's 554, while
                        // a recipient's 550 is kept when the error is a 451.
                        if (error != null) {
                            if ((options & SMTPOptions.AllOrNothing) != 0) {
                                throw new Exception(String.Format(CultureInfo.InvariantCulture, "Couldn't send mail. Remote host replied to {0}: {1:000} {2}, 'from' address is {3}", errorCommand, error.StatusCode, error.Message, from.User + " at " + from.Domain));
                            }
                            else {
                                for (int index = 0; index < responses.Length; ++index) {
                                    if (error.StatusCode > responses[index].StatusCode) {
                                        responses[index] = error;
                                    }
                                }
                            }
                        }
                    }
                }

                /* return the responses */
                return responses;
            }
        }

        #endregion

        #region Tests

        /// <summary>
        /// Scripts the server side in one stream: greeting, multi-line EHLO reply, MAIL and RCPT
        /// replies, 354, final 250 and the QUIT reply. The expected transcript shows the body line
        /// of three dots sent as four, an added terminating dot line, and QUIT from Close, because
        /// a stream connection is never pooled.
        /// </summary>
        [TestCase]
        private static void TestSendMail() {
            using (MemoryStorage messageStorage = new MemoryStorage(), responseStorage = new MemoryStorage("220 [127.0.0.1] ESMTP\r\n250-[127.0.0.1]\r\n250-PIPELINING\r\n250 8BITMIME\r\n250 ok\r\n354 go ahead\r\n250 ok\r\n200 goodbye\r\n")) {
                using (SMTPConnection connection = new SMTPConnection(responseStorage.OpenStream(FileMode.Open, FileAccess.Read), messageStorage.OpenStream(FileMode.Open, FileAccess.Write))) {
                    connection.SendMail(new Email("test@one.example.com"), new EmailCollection(new Email[] { new Email("nobody@two.example.com") }), new MemoryStream(Encoding.ASCII.GetBytes("From: test@one.example.com\r\nTo: nobody@two.example.com\r\nSubject: Test\r\n\r\nHi\r\n...\r\n")), SMTPOptions.None);
                }
                Test.Eq("EHLO localhost\r\nMAIL FROM:<test@one.example.com>\r\nRCPT TO:<nobody@two.example.com>\r\nDATA\r\nFrom: test@one.example.com\r\nTo: nobody@two.example.com\r\nSubject: Test\r\n\r\nHi\r\n....\r\n.\r\nQUIT\r\n", messageStorage.ToString());
            }
        }

        /// <summary>
        /// Simulates the server hanging up after each exchange. Even-indexed strings are server
        /// replies written to commandsStorage, which the connection reads, and odd-indexed strings
        /// are the lines it should write, collected in responsesStorage. testCase steps 0, 2,
        /// through 12 over the 12 strings, giving the 7 cases the attribute declares.
        /// </summary>
        [TestCase(7)]
        private static void TestSendMailHangup() {
            string[] inputs = {
                "220 [127.0.0.1] ESMTP\r\n",
                "EHLO localhost\r\n",
                "250-[127.0.0.1]\r\n250-PIPELINING\r\n250 8BITMIME\r\n",
                "MAIL FROM:<test@one.example.com>\r\nRCPT TO:<nobody@two.example.com>\r\n",
                "250 ok\r\n",
                "",
                "250 ok\r\n",
                "DATA\r\n",
                "354 go ahead\r\n",
                "From: test@one.example.com\r\nTo: nobody@two.example.com\r\n\r\n.\r\n",
                "250 ok\r\n",
                ""
            };
            for (int testCase = 0; testCase <= inputs.Length; testCase += 2) {
                using (MemoryStorage messageStorage = new MemoryStorage(),
                    responsesStorage = new MemoryStorage(),
                    commandsStorage = new MemoryStorage()) {
                    for (int i = 0; i < testCase; ++i) {
                        Storage storage = ((i % 2) == 0) ? commandsStorage : responsesStorage;
                        storage.Write(storage.Length, Encoding.ASCII.GetBytes(inputs[i]));
                    }
                    // Every cut-off case must still end with QUIT from Close. With testCase 0 the
                    // greeting is missing, the synthesized 451 fails negotiation and only QUIT is
                    // written. With testCase 2 the EHLO reply is missing, HELO is not tried, and
                    // the transcript is EHLO followed by QUIT.
                    responsesStorage.Write(responsesStorage.Length, Encoding.ASCII.GetBytes("QUIT\r\n"));
                    using (SMTPConnection connection = new SMTPConnection(commandsStorage.OpenStream(FileMode.Open, FileAccess.Read), messageStorage.OpenStream(FileMode.Open, FileAccess.Write))) {
                        connection.SendMail(new Email("test@one.example.com"), new EmailCollection(new Email[] { new Email("nobody@two.example.com") }), new MemoryStream(Encoding.ASCII.GetBytes("From: test@one.example.com\r\nTo: nobody@two.example.com\r\n\r\n")), SMTPOptions.None);
                    }
                    Test.Log(commandsStorage.ToString());
                    Test.Eq(responsesStorage.ToString(), messageStorage.ToString());
                }
            }
        }

        #endregion
   
        #region DNS magic

        /// <summary>
        /// Returns null when the name has no data or every address is blacklisted; other resolution
        /// failures throw MailException. Allowed addresses are compacted to the front of the
        /// resolved array in place, e.g. [A, B, C] with B blacklisted becomes [A, C, C] with 2 in
        /// use, and one of those first addressesUsed entries is picked at random.
        /// </summary>
        public static IPAddress GetMailExchangeIP(string mailExchangeHost, IPBlacklist blacklist) {
            if (mailExchangeHost == null) {
                throw new ArgumentNullException("mailExchangeHost");
            }

            IPAddress[] addresses;
            try {
                addresses = Dns.Resolve(mailExchangeHost).AddressList;
            }
            catch (SocketException e) {
                if ((NativeError) e.NativeErrorCode == NativeError.SocketNoData) {
                    return null;
                }
                throw new MailException("MX IP resolution failed (error " + e.NativeErrorCode + ").", e);
            }

            int addressesUsed = addresses.Length;
            if (blacklist != null) {
                int index = 0;
                addressesUsed = 0;
                for (; index < addresses.Length; ++index) {
                    if (!blacklist.Contains(addresses[index])) {
                        addresses[addressesUsed++] = addresses[index];
                    }
                }
            }

            if (addressesUsed == 0) {
                return null;
            }

            return addresses[(new Random()).Next(addressesUsed)];
        }

        /// <summary>
        /// Status values compared against SocketException.NativeErrorCode and against the result of
        /// DnsQuery.
        /// </summary>
        private enum NativeError {
            None = 0,
            SocketNoData = 11004,
            Timeout = 1460,

            DnsServerFailure = 9002,
            DnsNameNotFound = 9003,
            DnsRecordsNotFound = 9501
        };

        /// <summary>
        /// Returns a status and, through ppQueryResults, the head of a native linked list of
        /// records that must be released with DnsRecordListFree.
        /// </summary>
        [DllImport("dnsapi", EntryPoint="DnsQuery_W", CharSet=CharSet.Unicode, SetLastError=true)]
        private static extern NativeError DnsQuery(string pszName, DnsRecordType wType, int options, IntPtr aipServers, out IntPtr ppQueryResults, IntPtr pReserved);

        [DllImport("dnsapi", EntryPoint="DnsRecordListFree", SetLastError=true)]
        private static extern void DnsRecordListFree(IntPtr pRecordList, int FreeType);

        private enum DnsRecordType : short {
            MX = 0x000f,
        };

        /// <summary>
        /// Sequential layout mirrors the native record header, so PtrToStructure can read a record
        /// and follow pNext to the next one.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class DnsRecord {
            public IntPtr pNext;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pName;
            public DnsRecordType wType;
            public short wDataLength;
            public Int32 flags;
            public Int32 dwTtl;
            public Int32 dwReserved;

            // Stop the compiler warning us about default = null
            private void Hush() {
                pNext = IntPtr.Zero;
                pName = null;
                wType = 0;
                wDataLength = 0;
                flags = 0;
                dwTtl = 0;
                dwReserved = 0;
            }
        };

        /// <summary>
        /// Its fields continue after the inherited header, so the same pointer can be marshalled
        /// again as an MX record. CompareTo sorts by ascending preference; the Int16 values are
        /// widened to int before subtracting, so the difference cannot overflow.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class DnsMxRecord : DnsRecord, IComparable {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pNameExchange;
            public Int16 wPreference;

            public int CompareTo(Object obj) {
                DnsMxRecord record = (DnsMxRecord) obj;
                return wPreference - record.wPreference;
            }

            // Stop the compiler warning us about default = null
            private void Hush() {
                pNext = IntPtr.Zero;
                pName = null;
                wType = 0;
                wDataLength = 0;
                flags = 0;
                dwTtl = 0;
                dwReserved = 0;
                pNameExchange = null;
                wPreference = 0;
            }
        };

        /// <summary>
        /// Never returns an empty array: with no matching MX records, the domain itself is the only
        /// host. A timeout or an unexpected status throws MailException, while server failure and
        /// name or records not found do not throw.
        /// </summary>
        public static string[] GetMailExchangeHosts(string domain) {
            int resultCount = 0;
            DnsMxRecord[] results = new DnsMxRecord[5];
            IntPtr resultValue = IntPtr.Zero;
            try {
                NativeError error = DnsQuery(domain, DnsRecordType.MX, 0, IntPtr.Zero, out resultValue, IntPtr.Zero);
                switch (error) {
                    case NativeError.None:
                        break;
                    case NativeError.Timeout:
                        throw new MailException("Timeout resolving MX host.");
                    case NativeError.DnsServerFailure:
                    case NativeError.DnsNameNotFound:
                    case NativeError.DnsRecordsNotFound:
                        break;
                    default:
                        throw new MailException("Error resolving MX host.", new Win32Exception());
                }

                DnsRecord record = new DnsRecord();
                // The single record object is reused for each node, and the pNext value that
                // PtrToStructure reads into it drives the walk. Only MX records whose owner name
                // equals domain exactly, case included, are kept.
                for (IntPtr p = resultValue; p != IntPtr.Zero; p = record.pNext) {
                    Marshal.PtrToStructure(p, record);
                    if (record.wType == DnsRecordType.MX && record.pName == domain) {
                        // Capacity doubles from 5 to 10, 20 and so on as matching records arrive.
                        if (resultCount == results.Length) {
                            DnsMxRecord[] newResults = new DnsMxRecord[results.Length * 2];
                            for (int i = 0; i < resultCount; ++i) {
                                newResults[i] = results[i];
                            }
                            results = newResults;
                        }
                        DnsMxRecord mxRecord = new DnsMxRecord();
                        Marshal.PtrToStructure(p, mxRecord);
                        results[resultCount++] = mxRecord;
                    }
                }
            }
            finally {
                // Runs even when a status throws, so the native list is released on every path.
                DnsRecordListFree(resultValue, 1);
            }

            if (resultCount == 0) {
                return new string[] { domain };
            }

            // After sorting, each run of equal preference is shuffled on its own, so lower
            // preferences still come first. For preferences [10, 10, 20, 30, 30] the runs are 0-1,
            // 2 and 3-4, and the single-entry run is left as is.
            Array.Sort(results, 0, resultCount);
            Random random = new Random();

            int batchedIndex = 0;
            int index;
            for (index = 1; index < resultCount; ++index) {
                if (results[batchedIndex].wPreference != results[index].wPreference) {
                    Shuffle(results, batchedIndex, index - batchedIndex, random);
                    batchedIndex = index;
                }
            }
            // The last run has no following preference change to close it, so it is shuffled after
            // the loop.
            Shuffle(results, batchedIndex, index - batchedIndex, random);

            string[] hosts = new string[resultCount];
            for (int i = 0; i < resultCount; ++i) {
                hosts[i] = results[i].pNameExchange;
            }
            return hosts;
        }

        /// <summary>
        /// Each position in the range is swapped with a random position in the same range; a range
        /// of 0 or 1 entries is untouched.
        /// </summary>
        private static void Shuffle(DnsMxRecord[] records, int index, int count, Random random) {
            if (count > 1) {
                for (int i = 0; i < count; ++i) {
                    int r = random.Next(count);
                    DnsMxRecord record = records[index + r];
                    records[index + r] = records[index + i];
                    records[index + i] = record;
                }
            }
        }

        delegate string[] GetMxHostsDelegate(string domain);
        /// <summary>
        /// BeginInvoke runs GetMailExchangeHosts on a thread-pool thread; EndInvoke returns its
        /// hosts or rethrows its exception.
        /// </summary>
        private static GetMxHostsDelegate _GetMxHostsDelegate = new GetMxHostsDelegate(GetMailExchangeHosts);

        public static IAsyncResult BeginGetMailExchangeHosts(string domain, AsyncCallback callback, object @object) {
            return _GetMxHostsDelegate.BeginInvoke(domain, callback, @object);
        }

        public static string[] EndGetMailExchangeHosts(IAsyncResult result) {
            return _GetMxHostsDelegate.EndInvoke(result);
        }

        #endregion

    }

}

#endregion
