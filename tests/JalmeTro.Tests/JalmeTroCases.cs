/*
 * Runs the library's built-in test cases through xunit, and adds focused xunit tests of record
 * parsing and background loading, observer notification, data sources, version and template
 * formats, URL handling, and the Java RPC and UDP semaphore clients. JalmeTroCases asks
 * PartCases.Of for the case names in the library assembly and turns each one into a row of the Run
 * theory. Before that, its static constructor records the cases that cannot run here. Each of the
 * other classes tests one area against in-memory data, a temporary database copy or a loopback
 * socket. Results of background work come back to the test thread through delegates, events or
 * captured variables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using JalmeTro.Data;
using JalmeTro.IO;
using JalmeTro.IO.Records;
using JalmeTro.Util;
using JalmeTro.Util.JavaRPC;
using JalmeTro.Web;
using Xunit;
using Record = JalmeTro.IO.Records.Record;

namespace JalmeTro.Tests {
    /// <summary>
    /// The [TestCase] methods of JalmeTro, one xunit case each.
    /// </summary>
    public class JalmeTroCases {
        /// <summary>
        /// Each reason text has two uses: the static constructor stores it in PartCases.Skipped,
        /// and it is the Skip text of one empty fact below, so the reason shows in the xunit
        /// report.
        /// </summary>
        private const string SqlServer = "Connects to SQL Server at db.example, which cannot be had here.";
        private const string CrLf = "Expects WriteLine to end lines with \\r\\n (Windows); under Mono on Linux it writes \\n.";
        private const string NoEntryAssembly = "Names the program through AppInfo.Title, which reads the entry assembly; the xunit test host runs tests in an AppDomain that has none (Assembly.GetEntryAssembly() is null).";

        /// <summary>
        /// A static constructor runs before the first access to any static member, so these entries
        /// are in PartCases.Skipped before MemberData enumerates Cases. The keys are full method
        /// names: namespace, type and method.
        /// </summary>
        static JalmeTroCases() {
            PartCases.Skipped["JalmeTro.Data.SqlDataSource.TestEndTran"] = SqlServer;
            PartCases.Skipped["JalmeTro.Util.MergeTemplate._TestMerge"] = CrLf;
            PartCases.Skipped["JalmeTro.Util.ErrorReport.TestCompose"] = NoEntryAssembly;
        }

        public static IEnumerable<object[]> Cases {
            // MemberData matches each object[] against Run's parameters, so each row must hold
            // exactly one case-name string.
            get { return PartCases.Of(typeof(AppInfo).Assembly); }
        }

        [Theory]
        [MemberData(nameof(Cases))]
        public void Run(string name) {
            // Any exception that comes out of PartCases.Run fails this row.
            PartCases.Run(name);
        }

        /// <summary>
        /// These facts have empty bodies; they exist only to carry a Skip reason into the report.
        /// </summary>
        [Fact(Skip = SqlServer)]
        public void SqlDataSource_TestEndTran() { }

        [Fact(Skip = CrLf)]
        public void MergeTemplate_TestMerge() { }

        [Fact(Skip = NoEntryAssembly)]
        public void ErrorReport_TestCompose() { }
    }

    /// <summary>
    /// Delimited records: the country list of the registration dialog, and loading a file of
    /// records in the background.
    /// </summary>
    public class RecordTests {
        [Fact]
        public void QuotedFieldsKeepTheirDelimiters() {
            // The text has three lines: a quoted field that holds the delimiter, a quoted field
            // with doubled quotes, and unquoted fields. For example, the second line's name reads
            // back as The "Other" Place, each "" giving one quote.
            string csv = "\"KR\",\"Korea, Republic of\"\n\"XX\",\"The \"\"Other\"\" Place\"\nUS,United States\n";
            ArrayList codes = new ArrayList(), names = new ArrayList();
            // The quote and delimiter characters are passed explicitly here; the writer and parser
            // further down use the default format.
            RecordReader countries = new RecordReader(new DelimitedRecordFormat('"', ','), new StringReader(csv));
            // Read returns false once the records run out; Current is the record just read.
            while (countries.Read()) {
                Record country = countries.Current;
                codes.Add(country[0]);
                names.Add(country[1]);
            }
            Assert.Equal(new object[] { "KR", "XX", "US" }, codes.ToArray());
            Assert.Equal(new object[] { "Korea, Republic of", "The \"Other\" Place", "United States" }, names.ToArray());

            // Written back, the fields read the same.
            StringWriter written = new StringWriter();
            // A default format writes the record and a fresh default format parses it back. The
            // test passes only if the writer quotes the comma and the embedded quotes in a way the
            // parser undoes.
            RecordWriter writer = new RecordWriter(new DelimitedRecordFormat(), written);
            writer.Write(new Record("Korea, Republic of", "The \"Other\" Place", "plain"));
            // TrimEnd removes any line ending after the written record, so ParseRecord gets the
            // text of a single record.
            Record again = new DelimitedRecordFormat().ParseRecord(written.ToString().TrimEnd('\r', '\n'));
            Assert.Equal(new string[] { "Korea, Republic of", "The \"Other\" Place", "plain" }, ToArray(again));
        }

        [Fact]
        public void UnterminatedQuoteIsAFormatError() {
            // The opening quote never closes, so the comma after KR stays inside the field to the
            // end of the text. Parsing must throw rather than return a partial record.
            Assert.Throws<RecordFormatException>(() => new DelimitedRecordFormat().ParseRecord("\"KR,Korea"));
        }

        [Fact]
        public void BackgroundLoadReportsBadLinesAndFinishes() {
            Sink sink = new Sink();
            FileLoaderThreadController controller = new FileLoaderThreadController(new FileLoader(new DelimitedRecordFormat(), sink));
            List<Exception> lineErrors = new List<Exception>();
            List<long> progress = new List<long>();
            // The second line opens a quote that never closes, so it is the one bad line; the
            // first and third lines still reach the sink.
            string outcome = Load(controller, "a,1\n\"b,2\nc,3\n", lineErrors, progress);

            Assert.Equal("finished", outcome);
            Assert.Single(lineErrors);
            Assert.IsType<RecordFormatException>(lineErrors[0]);
            Assert.Equal(new string[] { "a", "c" }, sink.Firsts.ToArray());
            // For this input the progress delegate is called three times, with line numbers 1, 1
            // and 2; the test pins that exact sequence.
            Assert.Equal(new long[] { 1, 1, 2 }, progress.ToArray());
            // By the time the test checks, the load must also have closed the consumer.
            Assert.True(sink.Closed);
        }

        [Fact]
        public void CancelStopsTheLoadAndReportsIt() {
            Sink sink = new Sink();
            FileLoaderThreadController controller = new FileLoaderThreadController(new FileLoader(new DelimitedRecordFormat(), sink));
            // Cancel runs inside the first Write, on the loader's thread, so the load must stop
            // before a second record is written. Only "a" reaches the sink, and the cancel
            // delegate, not the finish delegate, reports the outcome.
            sink.OnWrite = controller.Cancel;
            string outcome = Load(controller, "a\nb\nc\nd\n", new List<Exception>(), new List<long>());

            Assert.Equal("cancelled", outcome);
            Assert.Equal(new string[] { "a" }, sink.Firsts.ToArray());
        }

        /// <summary>
        /// Wires every controller delegate either to record into the caller's lists or to set
        /// outcome, then starts the load. It polls outcome every 50 ms for at most 100 rounds,
        /// about five seconds. It returns the first outcome seen, or null if none arrived in time,
        /// which then fails the caller's Assert.Equal.
        /// </summary>
        private static string Load(FileLoaderThreadController controller, string text, List<Exception> lineErrors, List<long> progress) {
            string outcome = null;
            controller.LineExceptionDelegate = e => lineErrors.Add(e);
            // Only the line number is kept; the segment number is dropped.
            controller.ProgressDelegate = (linenr, segnr) => progress.Add(linenr);
            controller.FinishDelegate = fl => outcome = "finished";
            controller.CancelDelegate = fl => outcome = "cancelled";
            controller.FailureDelegate = (fl, e) => outcome = "failed: " + e;
            controller.LoadStreamAsync(new MemoryStream(Encoding.UTF8.GetBytes(text)));
            for (int i = 0; i < 100 && outcome == null; i++)
                Thread.Sleep(50);
            return outcome;
        }

        /// <summary>
        /// Copies the record's fields into a string array so that Assert.Equal can compare them
        /// element by element.
        /// </summary>
        private static string[] ToArray(Record record) {
            string[] fields = new string[record.Count];
            record.CopyTo(fields, 0);
            return fields;
        }

        /// <summary>
        /// A consumer that keeps the first field of each written record and notes Close. It can run
        /// OnWrite after each write, which the cancel test uses to cancel in the middle of a load.
        /// </summary>
        private class Sink : IObjectConsumer {
            public readonly List<string> Firsts = new List<string>();
            public bool Closed;
            public Action OnWrite;

            public void Open() { }
            public void Write(object obj) {
                Firsts.Add(((Record) obj)[0]);
                if (OnWrite != null)
                    OnWrite();
            }
            public void Close() { Closed = true; }
        }
    }

    /// <summary>
    /// Observers of a model are told of each change, and only of real changes.
    /// </summary>
    public class ObserverTests {
        [Fact]
        public void SelectionTellsObserversOfRealChangesOnly() {
            UserSelection selection = new UserSelection();
            Counter first = new Counter(), second = new Counter();
            selection.AddObserver(first);
            selection.AddObserver(second);

            // Trace: adding a new item and removing a present one are real changes. The second
            // Add, the Remove of an absent item and the Clear of the now-empty selection are not.
            // So first sees two changes, and second, removed after the first change, sees one.
            Assert.True(selection.Add("x"));
            Assert.False(selection.Add("x"));
            Assert.True(selection.Contains("x"));
            selection.RemoveObserver(second);
            Assert.False(selection.Remove("y"));
            Assert.True(selection.Remove("x"));
            selection.Clear();

            Assert.Equal(2, first.Count);
            Assert.Equal(1, second.Count);
            // The observer receives the selection itself as the model argument.
            Assert.Same(selection, first.Model);
            Assert.Equal(0, selection.Count);
        }

        private class Counter : IObserver {
            public int Count;
            public IObservable Model;
            public void ModelChanged(IObservable model, EventArgs e) {
                Count++;
                Model = model;
            }
        }
    }

    /// <summary>
    /// Data sources: the state of a closed source, OleDb's positional parameters, and transactions
    /// on the club database.
    /// </summary>
    public class DataSourceTests {
        [Fact]
        public void ClosedSourceCanBeInitializedAgain() {
            // InitState gets a connection string that cannot open, so the source stays
            // uninitialized. After Close, DisposeAll and a second InitState it must still be in
            // that state, so reading Prefix throws DataSourceInitializationException, which is
            // compared by type name.
            SqlDataSource ds = new SqlDataSource("TEST");
            try {
                ds.InitState("Gobbledygook");
                ds.Close();
                DataSource.DisposeAll();
                ds.InitState("Gobbledygook");
                ds.Close();
                Assert.Equal("DataSourceInitializationException", Xunit.Record.Exception(() => ds.Prefix).GetType().Name);
            } finally {
                // Runs even when an assertion fails.
                DataSource.DisposeAll();
            }
        }

        [Fact]
        public void OleDbParametersFollowTheCommandText() {
            // Club.ConvertNoncommnIncomeToDividends adds @capgain_type before @club.
            OleDbDataSource ds = new OleDbDataSource("ICA");
            // The SqlCommand only holds the text and the parameter list; nothing is executed.
            // Parameters are added out of text order, and @unused does not occur in the text at
            // all.
            IDbCommand cmd = new SqlCommand("update T set t = @dividend_type where c = @club_id and k = @club and g = @capgain_type and d >= @start_date");
            ds.Param(cmd, "@dividend_type", 1);
            ds.Param(cmd, "@capgain_type", 2);
            ds.Param(cmd, "@start_date", SqlDateTime.Null);
            ds.Param(cmd, "@club", new SqlInt32(3));
            ds.Param(cmd, "@club_id", 4);
            ds.Param(cmd, "@unused", 5);

            string[] names = new string[cmd.Parameters.Count];
            object[] values = new object[cmd.Parameters.Count];
            for (int i = 0; i < names.Length; i++) {
                names[i] = ((IDataParameter) cmd.Parameters[i]).ParameterName;
                values[i] = ((IDataParameter) cmd.Parameters[i]).Value;
            }
            // The expected order is each name's first place in the command text, with names that
            // are not in the text last. @club_id comes before @club because it appears first, and
            // @club is not taken as the start of @club_id. Values are unwrapped: SqlInt32(3)
            // becomes 3 and SqlDateTime.Null becomes DBNull.Value.
            Assert.Equal(new string[] { "@dividend_type", "@club_id", "@club", "@capgain_type", "@start_date", "@unused" }, names);
            Assert.Equal(new object[] { 1, 4, 3, 2, DBNull.Value, 5 }, values);
        }

        [Fact]
        public void OleDbSourceKeepsCommittedWorkOnly() {
            // A blank club database, as DesktopClubAccountingFactory copies it.
            string blank = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the base directory until an ancestor folder holds the blank database.
            // TrimEnd('/') is needed because GetDirectoryName of a path ending in '/' returns that
            // same folder. For /a/b/ it gives /a/b, then /a; without the trim the loop would not
            // climb.
            while (!File.Exists(Path.Combine(blank, "JalmeTro.ClubAccounting.Desktop/src/Desktop/Blank.mdb")))
                blank = Path.GetDirectoryName(blank.TrimEnd('/'));
            // The test works on a temporary copy, so the blank database stays untouched; the
            // finally block deletes the copy.
            string path = Path.GetTempFileName();
            File.Copy(Path.Combine(blank, "JalmeTro.ClubAccounting.Desktop/src/Desktop/Blank.mdb"), path, true);

            OleDbDataSource db = new OleDbDataSource("ICA");
            try {
                db.InitState("Provider=Microsoft.Jet.OLEDB.4.0;User ID=Admin;Password=;Jet OLEDB:Database Password=DB_PASSWORD;Data Source='" + path + "'");
                db.Cmd("create table T (k INTEGER, t INTEGER, v TEXT(20))").ExecuteNonQuery();
                // The outer transaction inserts row 1. A committed inner transaction inserts row
                // 3, and an inner one disposed without CommitTran inserts row 7; then the outer
                // one is committed. A separate top-level transaction inserts row 5 and is disposed
                // uncommitted. The expected rows 1 and 3 show that the uncommitted inner
                // transaction discards only its own row.
                using (db.BeginTran()) {
                    Insert(db, 1, 2, "kept");
                    using (db.BeginTran()) {
                        Insert(db, 3, 4, "nested");
                        db.CommitTran();
                    }
                    using (db.BeginTran()) {
                        Insert(db, 7, 8, "rolled back");
                    }
                    db.CommitTran();
                }
                using (db.BeginTran()) {
                    Insert(db, 5, 6, "dropped");
                }
                // Once every using block has ended, no transaction may remain open.
                Assert.Equal(0, db.TransactionNestingLevel);

                List<string> rows = new List<string>();
                using (IDataReader reader = db.Cmd("select k, t, v from T order by k").ExecuteReader())
                    while (reader.Read())
                        rows.Add(reader.GetInt32(0) + " " + reader.GetInt32(1) + " " + reader.GetString(2));
                Assert.Equal(new string[] { "1 2 kept", "3 4 nested" }, rows.ToArray());
            } finally {
                // Runs even on failure; the copy is deleted after the sources are disposed.
                DataSource.DisposeAll();
                File.Delete(path);
            }
        }

        /// <summary>
        /// Parameters are added in the order v, t, k, the reverse of the text. The insert stores
        /// the right values only if Param orders them by the command text, as the parameter-order
        /// test shows. StringFormat(20) matches the TEXT(20) column.
        /// </summary>
        private static void Insert(OleDbDataSource db, int k, int t, string v) {
            IDbCommand cmd = db.Cmd("insert into T (k, t, v) values (@k, @t, @v)");
            db.Param(cmd, "@v", new StringFormat(20), v);
            db.Param(cmd, "@t", t);
            db.Param(cmd, "@k", k);
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Version formats and templates.
    /// </summary>
    public class UtilTests {
        [Fact]
        public void VersionFormatRejectsEscapedAlphanumerics() {
            // An escaped letter such as \a is rejected as soon as the format is built. An escaped
            // punctuation mark such as \. is a literal, so the second format parses 1.2 and prints
            // it back unchanged.
            Assert.Throws<FormatException>(() => new VersionFormat(@"[0-9]# \a"));
            Assert.Equal("1.2", new VersionFormat(@"[0-9]# \. [0-9]#").Parse("1.2").ToString());
        }

        [Fact]
        public void UnclosedFieldIsATemplateError() {
            // The field opened by ${ never closes, so Merge must throw; the exception is matched
            // by type name.
            Exception e = Xunit.Record.Exception(() => new MergeTemplate("${a  ").Merge(new Hashtable()));
            Assert.Equal("TemplateFormatException", e.GetType().Name);
        }

    }

    /// <summary>
    /// Form data and URL checks of the update and registration clients.
    /// </summary>
    public class URITests {
        [Fact]
        public void EscapeAcceptsNullValues() {
            NameValueCollection parameters = new NameValueCollection();
            parameters["Product"] = "Tax Printer & more";
            parameters["SerialNumber"] = null;
            // A null value is written as nothing after '='. Spaces become %20 and & becomes %26,
            // so the value cannot split into an extra pair. Escape puts '?' in front for a query
            // string; EncodeFormData returns bytes without it, decoded here as ASCII.
            Assert.Equal("?Product=Tax%20Printer%20%26%20more&SerialNumber=", URI.Escape(parameters));
            Assert.Equal("Product=Tax%20Printer%20%26%20more&SerialNumber=", Encoding.ASCII.GetString(URI.EncodeFormData(parameters)));
        }

        [Fact]
        public void SplitHierarchicalGivesTheBareHost() {
            string scheme, user, password, host, port, path, query, fragment;
            // The query and fragment come back without their '?' and '#' marks.
            Assert.True(URI.SplitHierarchical("https://me:pw@www.taxservices.example:8443/webservices/update/?a=1#top",
                out scheme, out user, out password, out host, out port, out path, out query, out fragment));
            Assert.Equal(new string[] { "https", "me", "pw", "www.taxservices.example", "8443", "/webservices/update/", "a=1", "top" },
                new string[] { scheme, user, password, host, port, path, query, fragment });

            // The '#' ends the authority, so everything after it belongs to the fragment and the
            // host is only the part before it.
            Assert.True(URI.SplitHierarchical("http://evil.example#.taxservices.example",
                out scheme, out user, out password, out host, out port, out path, out query, out fragment));
            Assert.Equal("evil.example", host);

            // A mailto URI has no // authority, so the call returns false and host is left null.
            Assert.False(URI.SplitHierarchical("mailto:root@mailhost.example",
                out scheme, out user, out password, out host, out port, out path, out query, out fragment));
            Assert.Null(host);
        }
    }

    /// <summary>
    /// The Java RPC client against a loopback server, and the UDP semaphore against a loopback
    /// socket.
    /// </summary>
    public class RemoteTests {
        [Fact]
        public void RPCCallRoundTripsAndRaisesRemoteErrors() {
            // Port 0 lets the system pick a free port, which the pool reads back from
            // LocalEndpoint.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The server answers the first request with it, the second with an error, the third
            // with an unknown escape.
            Thread server = new Thread(() => {
                // Serves one connection and three requests, reading each request before writing
                // its reply. Because the first reply is the request line itself, the client
                // decodes its own encoded call as the result. In the second reply \s decodes to
                // ';', as the expected message shows. The final ReadLine waits until the client
                // drops the connection.
                using (TcpClient client = listener.AcceptTcpClient())
                using (StreamReader reader = new StreamReader(client.GetStream()))
                using (StreamWriter writer = new StreamWriter(client.GetStream())) {
                    writer.Write(reader.ReadLine() + "\n");
                    writer.Flush();
                    reader.ReadLine();
                    writer.Write("eNo such method\\s sorry;\n");
                    writer.Flush();
                    reader.ReadLine();
                    writer.Write("s\\q;\n");
                    writer.Flush();
                    reader.ReadLine();
                }
            });
            server.Start();
            try {
                RPCClientPool pool = new RPCClientPool(listener.LocalEndpoint);
                RPCClient rpc = pool.AcquireRPCClient();

                // The arguments include ';' and '\', so the echo checks that their encoding
                // round-trips. The int and the bool must also keep their types.
                IList echoed = (IList) rpc.Call("quote", 5, "a;b\\c", true);
                Assert.Equal(new object[] { "quote", 5, "a;b\\c", true }, new ArrayList(echoed).ToArray());

                RPCRemoteException remote = Assert.Throws<RPCRemoteException>(() => rpc.Call("missing"));
                Assert.Equal("No such method; sorry", remote.Message);
                // A remote error is still a well-formed answer, so the connection stays usable.
                Assert.True(rpc.Connected);

                RPCProtocolException bad = Assert.Throws<RPCProtocolException>(() => rpc.Call("bad"));
                Assert.Equal("Unknown escape sequence: q", bad.Message);
                // A protocol error leaves the client disconnected.
                Assert.False(rpc.Connected);
            } finally {
                // Stops the listener first, then waits at most five seconds for the server thread.
                listener.Stop();
                server.Join(5000);
            }
        }

        [Fact]
        public void SemaphoreSignalSendsOneDatagram() {
            // Binding to loopback port 0 gives a free port, which the semaphore client is then
            // pointed at.
            using (UdpClient receiver = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0))) {
                UDPSemaphoreClient semaphore = new UDPSemaphoreClient((IPEndPoint) receiver.Client.LocalEndPoint);
                ManualResetEvent finished = new ManualResetEvent(false);
                // Starts at Failed, so the last check passes only if Finished reports Succeeded.
                SemaphoreStatus status = SemaphoreStatus.Failed;
                semaphore.Finished += (sender, e) => { status = e.Status; finished.Set(); };

                semaphore.Signal();
                IPEndPoint from = null;
                // Without a timeout, Receive would block forever if no datagram came; with one, it
                // throws after five seconds.
                receiver.Client.ReceiveTimeout = 5000;
                // The signal is a single datagram holding one zero byte.
                Assert.Equal(new byte[] { 0 }, receiver.Receive(ref from));
                Assert.True(finished.WaitOne(6000));
                Assert.Equal(SemaphoreStatus.Succeeded, status);
            }
        }
    }
}
