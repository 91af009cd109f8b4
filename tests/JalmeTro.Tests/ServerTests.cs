/*
 * Runs the library's mail, error-report, quote-lookup and RPC-pool code against servers on
 * loopback. StandIn starts a Python server script as a child process in a fresh folder and learns
 * its address from the script's first output line. ServerProgram compiles a small program into a
 * folder of its own, with a .config that points at that address, and Run starts it under Mono and
 * collects the lines it prints. Most tests nest a ServerProgram inside a StandIn, so the program
 * is disposed before the server it talks to. They check the printed lines and, for mail, the files
 * the sink stored; the RPC pool tests drive an in-process TcpListener instead.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using JalmeTro.ClubAccounting;
using JalmeTro.ClubAccounting.Desktop;
using JalmeTro.Mail;
using JalmeTro.Mail.SMTP;
using JalmeTro.Util;
using JalmeTro.Util.JavaRPC;
using Xunit;

namespace JalmeTro.Tests {
    /// <summary>
    /// The library jobs that talk to servers, each against its loopback stand-in: mail and error
    /// reports through stubs/servers/smtpsink.py, online prices through stubs/servers/quotes.py,
    /// and the Java RPC client pool against a loopback listener. The jobs that read their server
    /// from the program's settings run in ServerProgram, a program started as its own process with
    /// a .config naming the stand-ins, as an installed product runs.
    /// </summary>
    public class ServerTests {
        const string Secretary = "secretary@club.example";

        [Fact]
        public void MessagesGoToTheConfiguredServerOverOneConnection() {
            using (StandIn sink = StandIn.SMTP())
            using (ServerProgram program = new ServerProgram(sink.Address, null)) {
                // "mail 2" sends two messages to two recipients and prints one status per
                // recipient for each. The last line is the pool hit count after both messages,
                // which must be 1.
                Assert.Equal(new[] { "250 250", "250 250", "pool hits 1" },
                    program.Run("mail", "2", Secretary, "ann@one.example", "\"Bob Ray\" <bob@two.example>"));
                // As the sink stores it, the first message starts with a Return-Path line for the
                // sender and one Delivered-To line per recipient, before the headers the program
                // set. The quoted display name reappears without its quotes in To.
                string[] first = sink.Message(1);
                Assert.Equal(new[] { "Return-Path: <" + Secretary + ">", "Delivered-To: ann@one.example", "Delivered-To: bob@two.example",
                    "From: " + Secretary, "To: ann@one.example, Bob Ray <bob@two.example>", "Subject: Minutes 1" }, first.Take(6));
                Assert.Contains("MIME-Version: 1.0", first);
                Assert.Contains(first, line => line.StartsWith("Date: "));
                // The body starts after the first empty line. The program's text includes a line
                // holding a single dot, and that line must arrive as a line of its own.
                Assert.Equal(new[] { "The club meets on Tuesday.", "." }, first.Skip(Array.IndexOf(first, "") + 1));
                Assert.Contains("Subject: Minutes 2", sink.Message(2));
            }
        }

        [Fact]
        public void RefusedRecipientKeepsItsReplyAndTheOthersGetTheMail() {
            using (StandIn sink = StandIn.SMTP("--refuse-rcpt", "bob@two.example"))
            using (ServerProgram program = new ServerProgram(sink.Address, null)) {
                // The sink refuses the second recipient with 550. That reply is kept in the
                // printed list, while the message is still stored for the first recipient only.
                Assert.Equal("250 550", program.Run("mail", "1", Secretary, "ann@one.example", "bob@two.example")[0]);
                Assert.Equal(new[] { "Return-Path: <" + Secretary + ">", "Delivered-To: ann@one.example", "From: " + Secretary }, sink.Message(1).Take(3));
            }
        }

        [Fact]
        public void RefusedMessageReplacesTheAcceptedRecipientsReplies() {
            using (StandIn sink = StandIn.SMTP("--max-size", "100"))
            using (ServerProgram program = new ServerProgram(sink.Address, null)) {
                // With --max-size 100 the sink refuses the message itself with 552, and that reply
                // replaces the 250 each recipient got before; nothing is stored.
                Assert.Equal("552 552", program.Run("mail", "1", Secretary, "ann@one.example", "bob@two.example")[0]);
                Assert.Empty(Directory.GetFiles(Path.Combine(sink.Store, "mail")));
            }
        }

        [Fact]
        public void ErrorReportIsMailedToReportErrorsTo() {
            using (StandIn sink = StandIn.SMTP())
            using (ServerProgram program = new ServerProgram(sink.Address, null)) {
                // The program reports an IOException wrapped in an InvalidOperationException. The
                // mail goes to the reportErrorsTo address in the .config, and its From display
                // name carries the assembly title compiled into the program.
                Assert.Equal(new[] { "sent" }, program.Run("errors"));
                string[] message = sink.Message(1);
                Assert.Equal(new[] { "Return-Path: <errors-owner@mailhost.example>", "Delivered-To: support@clubs.example",
                    "From: \"Server Test Program 0.0.0x\" <errors-owner@mailhost.example>", "To: Club Support <support@clubs.example>",
                    "Subject: InvalidOperationException: The books do not balance.", "Importance: high" }, message.Take(6));
                Assert.Contains("Content-Transfer-Encoding: base64", message);
                // The body is base64: its lines after the first empty line are joined and decoded
                // as UTF-8 before the HTML is searched.
                string body = Encoding.UTF8.GetString(Convert.FromBase64String(string.Concat(message.Skip(Array.IndexOf(message, "") + 1))));
                Assert.Contains("<h1>System.InvalidOperationException</h1>", body);
                Assert.Contains("<h2>Caused by System.IO.IOException</h2>", body);
                Assert.Contains("Club Data.mdb is locked.", body);
                Assert.Contains("<h2>Stack Trace</h2>", body);
            }
        }

        [Fact]
        public void HeaderTextOutsideAsciiArrivesAsGiven() {
            using (StandIn sink = StandIn.SMTP())
            using (ServerProgram program = new ServerProgram(sink.Address, null)) {
                Assert.Equal(new[] { "250 250" }, program.Run("letter"));
                // Decoded runs Python's email package over the stored file, so the subject and the
                // display names are compared after the package undoes whatever header encoding the
                // program used.
                Assert.Equal(new[] { ServerProgram.Subject, "Ann Lee", "René Dupont" },
                    sink.Decoded(1, "[m['Subject']] + [a.display_name for a in m['To'].addresses]"));
            }
        }

        [Fact]
        public void Utf8BodiesCarryNoByteOrderMark() {
            using (StandIn sink = StandIn.SMTP())
            using (ServerProgram program = new ServerProgram(sink.Address, null)) {
                program.Run("letter");
                // A UTF-8 byte-order mark would survive decoding as a leading U+FEFF and break
                // this equality.
                Assert.Equal(new[] { ServerProgram.Body, ServerProgram.Attachment },
                    sink.Decoded(1, "[p.get_content() for p in m.iter_parts()]"));
            }
        }

        [Fact]
        public void UnreachableServerFailsTheMailButNotTheErrorReport() {
            // FreePort gives a port nothing listens on, so connecting fails; the mail command
            // catches the exception and prints its type. The errors command still prints sent, and
            // it can only get there if ErrorReport.Send returned without throwing. An exception
            // there would end the program with a nonzero exit code, which Run asserts against.
            using (ServerProgram program = new ServerProgram("127.0.0.1:" + StandIn.FreePort(), null)) {
                Assert.Equal(new[] { "failed SocketException" }, program.Run("mail", "1", Secretary, "ann@one.example"));
                Assert.Equal(new[] { "sent" }, program.Run("errors"));
            }
        }

        // A security whose quote id is not known yet (ABC) is looked up by its symbol; one whose
        // stored price is of the day asked for (OLD), or that has no quote (GON), keeps that price.
        const string Prices = "id,symbol,exchange,name,date,price\n" +
            "501,ABC,NYSE,ABC Corp,20111229,41.5\n501,ABC,NYSE,ABC Corp,20111230,42.25\n501,ABC,NYSE,ABC Corp,20120103,43\n" +
            "502,XYZ,NASDAQ,XYZ Inc,20111230,7.5\n503,OLD,NYSE,Old Co,20111230,99\n505,NEW,NYSE,\"New Horizons, Inc\",20111228,10\n";

        [Fact]
        public void OnlinePricesComeFromTheQuoteService() {
            using (StandIn quotes = StandIn.Quotes(Prices))
            using (ServerProgram program = new ServerProgram(null, quotes.Address)) {
                // ABC has rows for three days and is priced at 42.25, the row for the day asked
                // for, not 41.5 or 43. Its quote id 501 and its exchange are found through the
                // symbol and saved. NEW is created with the service's name, whose quoted field
                // keeps its comma.
                Assert.Equal(new[] {
                    "ABC 42.25 20111230 online 501 NYSE", "GON 11 20110630 stored 504 AMEX", "OLD 12 20111230 stored 503 NYSE", "XYZ 7.5 20111230 online 502 NASDAQ",
                    "saved ABC 501 NYSE", "created NEW: New Horizons, Inc 505 NYSE" }, program.Run("prices"));
            }
        }

        [Fact]
        public void QuoteServiceDownLeavesTheStoredPrices() {
            using (ServerProgram program = new ServerProgram(null, "127.0.0.1:" + StandIn.FreePort())) {
                // With no service, every security keeps its stored price. ABC and XYZ fall back to
                // 11 from the earlier valuation, ABC stays at quote id 0 with no exchange, and NEW
                // gets its symbol as its name and no quote id.
                Assert.Equal(new[] {
                    "ABC 11 20110630 stored 0 ", "GON 11 20110630 stored 504 AMEX", "OLD 12 20111230 stored 503 NYSE", "XYZ 11 20110630 stored 502 NASDAQ",
                    "saved ABC 0 ", "created NEW: NEW 0 " }, program.Run("prices"));
            }
        }

        [Fact]
        public void QuoteFaultLeavesTheStoredPricesAndSavesNoLookup() {
            // The service answers at most three quotes at once; the club holds four securities.
            using (StandIn quotes = StandIn.Quotes(Prices, "--max-results", "3"))
            using (ServerProgram program = new ServerProgram(null, quotes.Address)) {
                // Asking for all four at once draws a fault, so every security keeps its stored
                // price. ABC's listed line shows 501 from the symbol lookup, yet the reload prints
                // 0, so the looked-up id is not saved. NEW is still created from the service's
                // data.
                Assert.Equal(new[] {
                    "ABC 11 20110630 stored 501 NYSE", "GON 11 20110630 stored 504 AMEX", "OLD 12 20111230 stored 503 NYSE", "XYZ 11 20110630 stored 502 NASDAQ",
                    "saved ABC 0 ", "created NEW: New Horizons, Inc 505 NYSE" }, program.Run("prices"));
            }
        }

        [Fact]
        public void RPCPoolHandsOutConnectedClientsFirst() {
            // Accepts three connections, numbered 1 to 3, and serves each one on its own thread.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Each connection answers with its number; the first hangs up on its second request.
            Thread server = new Thread(() => {
                try {
                    for (int n = 1; n <= 3; n++) {
                        TcpClient client = listener.AcceptTcpClient();
                        // A for loop has one n shared by all its iterations, so each thread copies
                        // it before the lambda captures it.
                        int number = n;
                        new Thread(() => {
                            using (client)
                            using (StreamReader reader = new StreamReader(client.GetStream()))
                            using (StreamWriter writer = new StreamWriter(client.GetStream())) {
                                // Runs until the client closes. Connection 1 answers once, then
                                // reads the next request without answering and closes, which the
                                // client reports as the server closing the connection.
                                while (reader.ReadLine() != null) {
                                    writer.Write("i" + number + ";\n");
                                    writer.Flush();
                                    if (number == 1) {
                                        reader.ReadLine();
                                        break;
                                    }
                                }
                            }
                        }).Start();
                    }
                } catch (SocketException) {
                }
            });
            server.Start();
            try {
                RPCClientPool pool = new RPCClientPool("localhost", ((IPEndPoint) listener.LocalEndpoint).Port);
                RPCClient first = pool.AcquireRPCClient(), second = pool.AcquireRPCClient();
                // first opens connection 1 and second opens connection 2.
                Assert.Equal(1, first.Call("who"));
                Assert.Equal(2, second.Call("who"));
                Assert.Equal("The server closed the connection.", Assert.Throws<RPCProtocolException>(() => first.Call("who")).Message);
                Assert.False(first.Connected);

                // Both clients are returned. Only two clients were ever created, so HighwaterMark
                // is 2. Acquiring again gives the still-connected second client first; the dropped
                // first client comes next, and its call opens connection 3.
                pool.ReturnRPCClient(first);
                pool.ReturnRPCClient(second);
                Assert.Equal(2, pool.HighwaterMark);
                Assert.Same(second, pool.AcquireRPCClient());
                // The dropped client comes out last and opens a new connection for its next call.
                Assert.Same(first, pool.AcquireRPCClient());
                Assert.Equal(3, first.Call("who"));

                pool.ReturnRPCClient(first);
                // Dispose disconnects the clients held in the pool, here only first. second was
                // acquired again and never returned, so it stays connected until it is
                // disconnected by hand.
                pool.Dispose();
                Assert.False(first.Connected);
                Assert.True(second.Connected);
                second.Disconnect();
            } finally {
                listener.Stop();
                server.Join(5000);
            }
        }

        [Fact]
        public void RPCCallToARefusingServerFails() {
            // A call to a port with no listener surfaces the SocketException with
            // ConnectionRefused and leaves the client disconnected.
            RPCClient rpc = new RPCClientPool("localhost", StandIn.FreePort()).AcquireRPCClient();
            Assert.Equal(SocketError.ConnectionRefused, Assert.Throws<SocketException>(() => rpc.Call("who")).SocketErrorCode);
            Assert.False(rpc.Connected);
        }
    }

    /// <summary>
    /// A stand-in of stubs/servers on a free loopback port, for at most two minutes.
    /// </summary>
    internal sealed class StandIn : IDisposable {
        private readonly Process process;
        public readonly string Address;
        /// <summary>
        /// Each instance gets its own folder from a new GUID; the constructor creates it and
        /// Dispose deletes it.
        /// </summary>
        public readonly string Store = Path.Combine(Path.GetTempPath(), "ServerTests-" + Guid.NewGuid().ToString("N"));

        /// <summary>Starts the script with its arguments; Store, a new folder, stands for "STORE" in them.</summary>
        private StandIn(string script, string prices, params string[] args) {
            Directory.CreateDirectory(Store);
            if (prices != null)
                File.WriteAllText(Path.Combine(Store, "prices.csv"), prices);
            // Runs python3 with the script, with port 0 so the script picks a free port, with a
            // stop after 120, and then with the extra args. Each argument is wrapped in double
            // quotes, and every STORE in it becomes the Store path; for example, STORE/mail
            // becomes the folder's mail subfolder.
            ProcessStartInfo info = new ProcessStartInfo("python3", string.Join(" ",
                new[] { AppServicesTests.Repo("stubs/servers/" + script), "--port", "0", "--stop-after", "120" }.Concat(args)
                    .Select(a => "\"" + a.Replace("STORE", Store) + "\"")));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            process = Process.Start(info);
            // Blocks until the script prints its first line, which must start with "listening on
            // "; Address is the text after that prefix.
            Address = process.StandardOutput.ReadLine().Substring("listening on ".Length);
        }

        public static StandIn SMTP(params string[] args) {
            // Stored mail goes to Store/mail; the caller's args follow, such as a recipient to
            // refuse or a size limit.
            return new StandIn("smtpsink.py", null, new[] { "--store", "STORE/mail" }.Concat(args).ToArray());
        }

        public static StandIn Quotes(string prices, params string[] args) {
            // The prices text is written to Store/prices.csv before the script starts, so the file
            // is there when the script reads it.
            return new StandIn("quotes.py", prices, new[] { "--prices", "STORE/prices.csv" }.Concat(args).ToArray());
        }

        /// <summary>A loopback port that nothing listens on.</summary>
        public static int FreePort() {
            // Binds to port 0, reads the port it was given and releases it, so nothing is
            // listening on that port when it is returned.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>The lines of the n-th message the sink stored.</summary>
        public string[] Message(int n) {
            // Trailing line ends are trimmed before the split on CRLF, so there is no empty last
            // element: "A\r\nB\r\n" gives A and B. An empty line inside the message stays as "",
            // and callers use it to find the body.
            return File.ReadAllText(Path.Combine(Store, "mail", n + ".eml")).TrimEnd('\r', '\n').Split(new[] { "\r\n" }, StringSplitOptions.None);
        }

        /// <summary>
        /// The items of a Python list expression over m, the n-th message as Python's email package
        /// reads it.
        /// </summary>
        public string[] Decoded(int n, string expression) {
            // The expression must evaluate to a list of strings. They are joined with newlines and
            // written to stdout as UTF-8 bytes; the message path reaches the script as
            // sys.argv[1].
            ProcessStartInfo info = new ProcessStartInfo("python3", "-c \"import email, email.policy, sys; " +
                "m = email.message_from_binary_file(open(sys.argv[1], 'rb'), policy=email.policy.default); " +
                "sys.stdout.buffer.write('\\n'.join(" + expression + ").encode())\" \"" + Path.Combine(Store, "mail", n + ".eml") + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process python = Process.Start(info)) {
                // Read as bytes: a reader would take a byte-order mark at the start for its own.
                MemoryStream output = new MemoryStream();
                // All output is read before WaitForExit, so the child cannot block on a full pipe
                // while this side waits for it to exit.
                python.StandardOutput.BaseStream.CopyTo(output);
                python.WaitForExit();
                // Encoding.UTF8.GetString keeps a leading byte-order mark as U+FEFF, so a mark in
                // the content shows up in the result.
                return Encoding.UTF8.GetString(output.ToArray()).Split('\n');
            }
        }

        /// <summary>
        /// Kills the script if it is still running and waits for it to exit, then deletes the
        /// folder with everything the script stored.
        /// </summary>
        public void Dispose() {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
            Directory.Delete(Store, true);
        }
    }

    /// <summary>
    /// ServerProgram installed in a folder of its own: a small exe (compiled here) with a title, and
    /// a .config whose mailExchangeHost, reportErrorsTo and quote service URL name the stand-ins.
    /// Commands: "mail COUNT FROM TO...", "letter", "errors", "prices".
    /// </summary>
    public sealed class ServerProgram : IDisposable {
        /// <summary>
        /// Each instance compiles and runs its program in its own folder, named from a new GUID.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ServerProgram-" + Guid.NewGuid().ToString("N"));

        public ServerProgram(string mailExchangeHost, string quotes) {
            // The home subfolder becomes HOME for each run.
            Directory.CreateDirectory(Path.Combine(folder, "home"));
            // Exe is compiled with an entry point that calls Main with the command-line args, and
            // with title and company attributes; the title is what the error report's From display
            // name shows.
            DriverProgram.Compile(Exe, "JalmeTro.Tests.ServerProgram.Main(args)",
                "[assembly: System.Reflection.AssemblyTitle(\"Server Test Program\")]\n" +
                "[assembly: System.Reflection.AssemblyCompany(\"Test Company\")]\n");
            const string SystemAssembly = "System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
            // A null argument joins as empty text. A mail test therefore gets a quote URL with an
            // empty host, and a prices test an empty mailExchangeHost; each test uses only the
            // setting it supplied. The angle brackets in reportErrorsTo are written as XML
            // entities.
            File.WriteAllText(Exe + ".config",
                "<configuration>\n<configSections>\n" +
                "<sectionGroup name=\"applicationSettings\" type=\"System.Configuration.ApplicationSettingsGroup, " + SystemAssembly + "\">\n" +
                "<section name=\"JalmeTro.ClubAccounting.Properties.Settings\" type=\"System.Configuration.ClientSettingsSection, " + SystemAssembly + "\"/>\n" +
                "</sectionGroup>\n</configSections>\n" +
                "<appSettings>\n" +
                "<add key=\"mailExchangeHost\" value=\"" + mailExchangeHost + "\"/>\n" +
                "<add key=\"reportErrorsTo\" value=\"Club Support &lt;support@clubs.example&gt;\"/>\n" +
                "</appSettings>\n" +
                "<applicationSettings><JalmeTro.ClubAccounting.Properties.Settings>\n" +
                "<setting name=\"JalmeTro_ClubAccounting_QuoteService_Quotes\" serializeAs=\"String\"><value>http://" + quotes + "/quotes.asmx</value></setting>\n" +
                "</JalmeTro.ClubAccounting.Properties.Settings></applicationSettings>\n" +
                "</configuration>\n");
        }

        private string Exe {
            get { return Path.Combine(folder, "ServerProgram.exe"); }
        }

        /// <summary>Runs the program to its end and returns what it printed, a line each.</summary>
        public string[] Run(params string[] args) {
            // Each argument is wrapped in double quotes, with inner double quotes
            // backslash-escaped, so a quoted display name reaches Main unchanged: "A B" <x> is
            // passed as "\"A B\" <x>".
            ProcessStartInfo info = new ProcessStartInfo("mono", string.Join(" ", new[] { Exe }.Concat(args).Select(a => "\"" + a.Replace("\"", "\\\"") + "\"")));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            // MONO_PATH lets Mono find the built library assemblies. HOME is confined to the
            // program's folder, and the proxy variables are removed so HTTP to the loopback quote
            // service goes direct.
            info.EnvironmentVariables["MONO_PATH"] = AppServicesTests.Bin;
            info.EnvironmentVariables["HOME"] = Path.Combine(folder, "home");
            info.EnvironmentVariables.Remove("http_proxy");
            info.EnvironmentVariables.Remove("HTTP_PROXY");
            using (Process process = Process.Start(info)) {
                string error = null;
                // Standard error is drained on a second thread while standard output is read here,
                // so neither pipe can fill and stall the child.
                Thread errors = new Thread(() => error = process.StandardError.ReadToEnd());
                errors.Start();
                string output = process.StandardOutput.ReadToEnd();
                // Waits at most one minute. The error thread is joined so that error holds all of
                // stderr before the exit-code check prints it.
                Assert.True(process.WaitForExit(60000), "the program did not end");
                errors.Join();
                Assert.True(process.ExitCode == 0, output + error);
                // Empty entries are dropped, so the trailing newline adds no empty line.
                return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>
        /// An IOException while deleting is ignored.
        /// </summary>
        public void Dispose() {
            try {
                Directory.Delete(folder, true);
            } catch (IOException) {
            }
        }

        public static void Main(string[] args) {
            // Dispatches on the first argument; an unknown command prints nothing.
            switch (args[0]) {
                case "mail":
                    Mail(int.Parse(args[1]), new Email(args[2]), args.Skip(3));
                    break;
                case "errors":
                    // The IOException becomes the inner exception of the
                    // InvalidOperationException, which gives the report its cause section.
                    try {
                        try {
                            throw new IOException("Club Data.mdb is locked.");
                        } catch (IOException e) {
                            throw new InvalidOperationException("The books do not balance.", e);
                        }
                    } catch (InvalidOperationException e) {
                        new ErrorReport(e).Send();
                    }
                    // Printed only after Send has returned.
                    Console.WriteLine("sent");
                    break;
                case "letter":
                    Letter();
                    break;
                case "prices":
                    Prices();
                    break;
            }
        }

        /// <summary>Sends count messages and prints the server's replies to each.</summary>
        private static void Mail(int count, Email from, System.Collections.Generic.IEnumerable<string> to) {
            EmailCollection recipients = new EmailCollection();
            foreach (string address in to) {
                Email recipient = new Email();
                // ParseFull takes either a bare address or a display name with an address in angle
                // brackets.
                recipient.ParseFull(address);
                recipients.Add(recipient);
            }
            try {
                for (int n = 1; n <= count; n++) {
                    using (MailMessage message = new MailMessage()) {
                        message.Header["From"] = from.ToString();
                        message.Header["To"] = recipients.ToString();
                        message.Header["Subject"] = "Minutes " + n;
                        message.Type = JalmeTro.Mail.MIME.ContentType.Text;
                        message.Text = "The club meets on Tuesday.\r\n.\r\n";
                        // One status code per recipient, in recipient order, separated by spaces.
                        Console.WriteLine(string.Join(" ", message.Send(from, recipients).Select(r => r.StatusCode)));
                    }
                }
                Console.WriteLine("pool hits " + SMTPConnection.GetConnectionPoolHits());
            } catch (Exception e) {
                Console.WriteLine("failed " + e.GetType().Name);
            }
        }

        /// <summary>
        /// These strings contain accented letters, an en dash and a euro sign; the tests compare
        /// the decoded mail with these same constants.
        /// </summary>
        public const string Subject = "Réunion de mars – cotisation €50", Body = "La réunion a lieu mardi à 19 h.",
            Attachment = "Cotisation de mars : 50 €";

        /// <summary>
        /// Sends the Subject to Ann Lee and René Dupont, with the Body and the Attachment in UTF-8,
        /// and prints the server's replies.
        /// </summary>
        private static void Letter() {
            EmailCollection recipients = new EmailCollection();
            recipients.Add(new Email("Ann Lee", "ann@one.example"));
            recipients.Add(new Email("René Dupont", "rene@two.example"));
            using (MailMessage message = new MailMessage()) {
                message.Header["From"] = "secretary@club.example";
                message.Header["To"] = recipients.ToString();
                message.Header["Subject"] = Subject;
                // A mixed message with two UTF-8 text parts; the second part is marked as an
                // attachment and encoded in base64.
                message.Type = JalmeTro.Mail.MIME.ContentType.Mixed;
                foreach (string text in new[] { Body, Attachment }) {
                    JalmeTro.Mail.MIME.Entity part = new JalmeTro.Mail.MIME.Entity();
                    part.Type = JalmeTro.Mail.MIME.ContentType.UTF8Text;
                    message.BodyParts.Add(part);
                    part.Text = text;
                }
                message.BodyParts[1].Header["Content-Disposition"] = "attachment; filename=\"cotisation.txt\"";
                message.BodyParts[1].TransferEncoding = ContentEncoding.Base64;
                Console.WriteLine(string.Join(" ", message.Send(new Email("secretary@club.example"), recipients).Select(r => r.StatusCode)));
            }
        }

        /// <summary>
        /// A club holding four securities, valued at 11 on 30 June 2011 and OLD at 12 on 30
        /// December: prints their prices for 30 December with online prices, the quote ids saved,
        /// and the security that Security.getID creates for a new symbol.
        /// </summary>
        private static void Prices() {
            // Builds a club in a temporary database, and one member's deposit pays for buying four
            // securities. All four are valued at 11 on an earlier day; on date, OLD is valued at
            // 12 and the rest at 0. ABC is created with quote id 0 and no exchange, so only its
            // symbol is known.
            DateTime date = new DateTime(2011, 12, 30);
            using (DesktopClubAccountingFactory db = DesktopClubAccountingFactory.OpenTemporary()) {
                DesktopClub club = db.MakeClub();
                club.Name = "Pantera";
                club.Insert();
                int broker = JalmeTro.ClubAccounting.Main.NewCashAccount(club, "Broker");
                DesktopMember ann = db.MakeMember(club);
                ann.Insert();
                ann.FirstName = "Ann";
                ann.LastName = "Lee";
                ann.InsertProfile();
                MemberTransactions.RecordDeposit(club, new DateTime(2011, 1, 10), broker, TAccount.DEPOSIT_CASH, new Hashtable { { ann.ID, 10000.0 } }, new Hashtable(), "dues");
                int[] held = { Security.Create(club, "ABC", "ABC Corp", 0, 1, ""), Security.Create(club, "XYZ", "XYZ Inc", 502, 1, "NASDAQ"),
                    Security.Create(club, "OLD", "Old Co", 503, 1, "NYSE"), Security.Create(club, "GON", "Gone Ltd", 504, 1, "AMEX") };
                foreach (int security in held)
                    RecordTrade.RecordBuy(club, security, 1000, new DateTime(2011, 2, 1), "buy", 100, 0, 0, broker);
                ArrayList securities = club.loadAllSecurities(date);
                foreach (Security security in securities)
                    security.price = 11;
                ValuationDate.CreateValuation(club, new DateTime(2011, 6, 30), securities);
                foreach (Security security in securities)
                    security.price = security.cse_symbol == "OLD" ? 12 : 0;
                ValuationDate.CreateValuation(club, date, securities);

                // This load, with true as its second argument, is the one whose lines show online
                // prices. Each line gives symbol, price in invariant culture, quote date, online
                // or stored, quote id and exchange.
                foreach (Security security in club.loadAllSecurities(date, true))
                    Console.WriteLine(string.Join(" ", security.cse_symbol, security.price.ToString(System.Globalization.CultureInfo.InvariantCulture),
                        security.QuoteDate.ToString("yyyyMMdd"), security.is_online_quote ? "online" : "stored", security.cse_quote_id, security.Exchange));
                // A fresh load shows what was saved, so it reveals whether ABC's looked-up quote
                // id was written.
                foreach (Security security in club.loadAllSecurities(date))
                    if (security.cse_symbol == "ABC")
                        Console.WriteLine("saved ABC " + security.cse_quote_id + " " + security.Exchange);

                bool created;
                // created tells whether getID made a new security for NEW or found an existing
                // one. The security is then located by its id among those loaded with these extra
                // arguments.
                int id = Security.getID(club, date, "NEW", out created, true);
                foreach (Security security in club.loadAllSecurities(date, false, 0, true))
                    if (security.ID == id)
                        Console.WriteLine((created ? "created " : "found ") + security.cse_symbol + ": " + security.cse_name + " " + security.cse_quote_id + " " + security.Exchange);
            }
        }
    }
}
