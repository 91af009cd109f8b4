/*
 * Runs the mail library's built-in test cases under xunit and adds focused tests of its main jobs.
 * MailCases turns every case that PartCases.Of finds in the library's assembly into one theory row
 * and hands each name back to PartCases.Run. Its static constructor registers skip reasons in
 * PartCases.Skipped before Cases is read. MailTests builds real objects: addresses, encoder and
 * decoder streams, multipart entities, an SMTP connection over in-memory storages and storage
 * streams. It checks the bytes they produce or read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using JalmeTro.Mail;
using JalmeTro.Mail.MIME;
using JalmeTro.Mail.SMTP;
using Xunit;
using Lexer = JalmeTro.Mail.RFC822.FieldLexer;

namespace JalmeTro.Tests {
    /// <summary>
    /// The [TestCase] methods of JalmeTro.Mail, one xunit case each.
    /// </summary>
    public class MailCases {
        /// <summary>
        /// These reasons are shared by the static constructor and by the Skip arguments of the
        /// placeholder facts below, so both places give the same text.
        /// </summary>
        private const string AnsiDefault = "Expects Encoding.Default to be a single-byte ANSI code page (Windows); under Mono it is UTF-8.";
        private const string ReadOnlyStorage = "Storage's private TestWriteStorage appends to the storage, which this read-only or empty storage refuses by design.";

        /// <summary>
        /// C# runs a static constructor before any static member is used, so these entries are in
        /// PartCases.Skipped before xunit first reads Cases.
        /// </summary>
        static MailCases() {
            PartCases.Skipped["JalmeTro.Mail.RingBuffer.TestWriteStringEncoding"] = AnsiDefault;
            PartCases.Skipped["JalmeTro.Mail.WindowedStorage.TestWriteStorage (from Storage)"] = ReadOnlyStorage;
            PartCases.Skipped["JalmeTro.Mail.Storage+EmptyStorage.TestWriteStorage (from Storage)"] = ReadOnlyStorage;
        }

        /// <summary>
        /// Each row holds one case name, and xunit calls Run once per row.
        /// </summary>
        public static IEnumerable<object[]> Cases {
            get { return PartCases.Of(typeof(Email).Assembly); }
        }

        [Theory]
        [MemberData(nameof(Cases))]
        public void Run(string name) {
            // PartCases.Run looks the case up by this name and runs it.
            PartCases.Run(name);
        }

        /// <summary>
        /// Placeholder facts that carry the same skip reasons, so the three skipped cases are
        /// listed by name in the test report.
        /// </summary>
        [Fact(Skip = AnsiDefault)]
        public void RingBuffer_TestWriteStringEncoding() { }

        [Fact(Skip = ReadOnlyStorage)]
        public void WindowedStorage_TestWriteStorage() { }

        [Fact(Skip = ReadOnlyStorage)]
        public void EmptyStorage_TestWriteStorage() { }
    }

    /// <summary>
    /// The mail library's jobs: addresses, transfer encodings, composing a message, SMTP data and
    /// byte storage.
    /// </summary>
    public class MailTests {
        [Fact]
        public void DomainLiteralKeepsItsBrackets() {
            // A domain literal keeps its brackets, both in Domain and when the address is written
            // back.
            Email address = new Email("user@[127.0.0.1]");
            Assert.Equal("[127.0.0.1]", address.Domain);
            Assert.Equal("user@[127.0.0.1]", address.ToString());

            // Text after an atom domain is left to the caller, not taken as the domain.
            address = new Email();
            // Parsing stops after the atom domain b and still reports success, leaving the
            // trailing " [x]" in the lexer.
            Assert.True(address.ParseAddressSpec(new Lexer("a@b [x]"), false));
            Assert.Equal("b", address.Domain);
        }

        [Fact]
        public void EncodedWordWithUnknownCharsetStaysPlainText() {
            Email address = new Email();
            // The charset bogus is unknown, so the encoded word is not decoded and the display
            // name keeps its raw text.
            Assert.True(address.ParseFull("=?bogus?Q?abc?= <a@b.example>"));
            Assert.Equal("=?bogus?Q?abc?=", address.Name);
        }

        [Theory]
        [InlineData("base64")]
        [InlineData("quoted-printable")]
        public void TransferEncodingStreamsRoundTrip(string name) {
            // ContentEncoding.Get picks the encoding by its Content-Transfer-Encoding name, one
            // name per InlineData row.
            ContentEncoding encoding = ContentEncoding.Get(name);
            MemoryStream data = new MemoryStream();
            // The sample has trailing spaces before a CRLF, a tab, and a line that starts with a
            // dot.
            byte[] text = Encoding.ASCII.GetBytes("Mary had a little lamb   \r\n.its fleece was\twhite as snow\r\n");
            data.Write(text, 0, text.Length);
            // Then come 512 bytes of i * 7 cut to a byte, which covers high values too: i = 37
            // gives 259, written as 3.
            for (int i = 0; i < 512; ++i)
                data.WriteByte((byte)(i * 7));

            MemoryStream encoded = new MemoryStream();
            // The encoded bytes are read only after the using block, so whatever the encoder
            // stream writes when it is disposed is included.
            using (Stream stream = encoding.GetEncoderStream(encoded)) {
                stream.Write(data.ToArray(), 0, (int)data.Length);
            }
            // Splitting on LF leaves the CR at the end of each line, so the limit of 77 allows 76
            // characters of encoded text plus the CR.
            foreach (string line in Encoding.ASCII.GetString(encoded.ToArray()).Split('\n'))
                Assert.True(line.Length <= 77, line);

            MemoryStream decoded = new MemoryStream();
            using (Stream stream = encoding.GetDecoderStream(new MemoryStream(encoded.ToArray()))) {
                stream.CopyTo(decoded);
            }
            // Decoding must give back every byte, the binary tail included.
            Assert.Equal(data.ToArray(), decoded.ToArray());
        }

        [Fact]
        public void MultipartMessageIsWrittenWithItsParts() {
            using (Entity message = new Entity()) {
                // A mixed type makes the message multipart; the boundary is read from
                // Type.Attributes after WriteTo.
                message.Type = ContentType.Mixed;
                Entity body = new Entity();
                message.BodyParts.Add(body);
                Entity attachment = new Entity();
                message.BodyParts.Add(attachment);
                message.Header["From"] = new Email("Tax Printer 1.0", "errors@mail.example").ToString();
                message.Header["Subject"] = "Report";

                body.Type = ContentType.HTML;
                // Base64 is set only on the body. The attachment is given no encoding here and
                // comes out as quoted-printable.
                body.TransferEncoding = ContentEncoding.Base64;
                // Disposing the writer ends the body text before the message is written.
                using (TextWriter writer = body.OpenTextWriter()) {
                    writer.WriteLine("<p>");
                    writer.Write("line");
                }
                attachment.Type = ContentType.HTML;
                attachment.Header["Content-Disposition"] = "attachment; filename=\"a.html\"";
                attachment.Text = "<b>x</b>";

                MemoryStream output = new MemoryStream();
                message.WriteTo(output);
                string text = Encoding.ASCII.GetString(output.ToArray());

                string boundary = message.Type.Attributes["boundary"];
                Assert.NotNull(boundary);
                // Splitting on the delimiter gives four pieces: the top headers, the body part,
                // the attachment, and the closing -- with its CRLF after the last delimiter.
                string[] parts = text.Split(new string[] { "--" + boundary }, StringSplitOptions.None);
                Assert.Equal(4, parts.Length);
                // The headers set on the message come first, followed by the generated multipart
                // Content-Type and an 8bit Content-Transfer-Encoding.
                Assert.Equal("From: \"Tax Printer 1.0\" <errors@mail.example>\r\nSubject: Report\r\n"
                    + "Content-Type: multipart/mixed; boundary=" + boundary + "\r\n"
                    + "Content-Transfer-Encoding: 8bit\r\n\r\n", parts[0]);

                string head = "\r\nContent-Type: text/html\r\nContent-Transfer-Encoding: base64\r\n\r\n";
                Assert.StartsWith(head, parts[1]);
                // Everything after the part headers is base64 text; Trim removes the line end
                // before the next delimiter.
                string base64 = parts[1].Substring(head.Length);
                Assert.Equal("<p>\r\nline", Encoding.ASCII.GetString(Convert.FromBase64String(base64.Trim())));

                // The quoted-printable body ends in a soft line break, an = before the CRLF, so
                // the decoded text has no line end of its own.
                Assert.Equal("\r\nContent-Disposition: attachment; filename=\"a.html\"\r\n"
                    + "Content-Type: text/html\r\nContent-Transfer-Encoding: quoted-printable\r\n\r\n"
                    + "<b>x</b>=\r\n\r\n", parts[2]);
                Assert.Equal("--\r\n", parts[3]);
            }
        }

        [Fact]
        public void SentDataIsEscapedAndTerminated() {
            using (MemoryStorage sent = new MemoryStorage(),
                replies = new MemoryStorage("220 ready\r\n250 hello\r\n250 ok\r\n250 ok\r\n354 go ahead\r\n250 queued\r\n221 bye\r\n")) {
                SMTPResponse[] responses;
                using (SMTPConnection connection = new SMTPConnection(replies.OpenStream(FileMode.Open, FileAccess.Read), sent.OpenStream(FileMode.Open, FileAccess.Write))) {
                    responses = connection.SendMail(new Email("a@one.example"), new EmailCollection(new Email("b@two.example")),
                        new MemoryStream(Encoding.ASCII.GetBytes("Subject: x\r\n\r\n.Hi")), SMTPOptions.None);
                }
                Assert.Equal(250, responses[0].StatusCode);
                // A dot that starts a line is doubled, and data without a final CRLF gets one
                // before the closing dot.
                Assert.EndsWith("DATA\r\nSubject: x\r\n\r\n..Hi\r\n.\r\nQUIT\r\n", sent.ToString());
            }
        }

        [Fact]
        public void StorageStreamsWriteReadAndCount() {
            // The 10000 bytes count 0 to 255 over and over, so a block copied to the wrong place
            // shows up as wrong values.
            byte[] data = new byte[10000];
            for (int i = 0; i < data.Length; ++i)
                data[i] = (byte)i;
            using (SmartStorage storage = new SmartStorage(int.MaxValue, 4096)) {
                // As the backup code uses it: write through one stream, read back through another.
                using (Stream stream = storage.OpenStream(FileMode.Truncate, FileAccess.ReadWrite))
                    stream.Write(data, 0, data.Length);
                // Once the writing stream is closed, Length counts everything it wrote.
                Assert.Equal(data.Length, storage.Length);

                using (MemoryStorage copy = new MemoryStorage()) {
                    using (Stream stream = storage.OpenStream(FileMode.Open, FileAccess.Read))
                        Assert.Equal(data.Length, copy.WriteStream(stream, FileMode.Truncate));
                    byte[] read = new byte[copy.Length];
                    copy.Read(0, read, 0, read.Length);
                    Assert.Equal(data, read);
                }

                // Append adds the 2 bytes after the 10000, giving 10002. Truncate then empties the
                // storage, so its new stream starts at length 0.
                using (Stream stream = storage.OpenStream(FileMode.Append, FileAccess.Write))
                    stream.Write(data, 0, 2);
                Assert.Equal(data.Length + 2, storage.Length);
                using (Stream stream = storage.OpenStream(FileMode.Truncate, FileAccess.Write))
                    Assert.Equal(0, stream.Length);
            }
            // A storage opened for reading refuses a write inside its length as well.
            using (Storage readOnly = new StreamStorage(new MemoryStream(data), FileAccess.Read, true))
                Assert.Throws<NotSupportedException>(() => readOnly.Write(0, data, 0, 2));
        }

        [Fact]
        public void OpenStreamKeepsItsStorageAlive() {
            Storage storage = new SmartStorage();
            storage.Write(0, Encoding.ASCII.GetBytes("ABC"));
            // The stream is opened before the storage is disposed and can still read the three
            // bytes afterwards, while the storage itself throws on Length.
            Stream stream = storage.OpenStream(FileMode.Open, FileAccess.Read);
            storage.Dispose();
            using (StreamReader reader = new StreamReader(stream))
                Assert.Equal("ABC", reader.ReadToEnd());
            Assert.Throws<ObjectDisposedException>(() => storage.Length);
        }

        [Fact]
        public void EncodedHeaderWordEscapesQuestionMarks() {
            using (Entity message = new Entity()) {
                // The é puts this word outside ASCII, so it is written as a Q encoded word in
                // UTF-8, with é as =C3=A9. The ? becomes =3F because ? delimits the parts of an
                // encoded word. The ASCII word before it stays plain.
                message.Header["Subject"] = "Cotisation pay\u00e9e?";
                MemoryStream output = new MemoryStream();
                message.WriteTo(output);
                Assert.StartsWith("Subject: Cotisation =?utf-8?Q?pay=C3=A9e=3F?=\r\n", Encoding.ASCII.GetString(output.ToArray()));
            }
        }
    }
}
