using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace JalmeTro.Mail.MIME {
    /// <summary>
    /// A MIME entity: header fields, a content type and transfer encoding, and either a body or,
    /// for a multipart type, body parts. The body is kept as written, in a <see cref="SmartStorage"/>,
    /// and is encoded when the entity is written out.
    /// </summary>
    public class Entity : IDisposable {

        private readonly FieldCollection _header = new FieldCollection();

        private readonly ContentType _type = new ContentType();

        private ContentEncoding _transferEncoding;

        private EntityCollection _bodyParts;

        private Storage _body = new SmartStorage();

        /// <summary>
        /// Header fields other than Content-Type and Content-Transfer-Encoding, which are written
        /// from <see cref="Type"/> and <see cref="TransferEncoding"/>.
        /// </summary>
        public FieldCollection Header {
            get { return _header; }
        }

        /// <summary>
        /// Assigning copies the value, so a read-only type such as ContentType.HTML can be given.
        /// </summary>
        public ContentType Type {
            get { return _type; }
            set { _type.CopyFrom(value); }
        }

        /// <summary>
        /// Unless set, the default of the content type: base64 for data, quoted-printable for text.
        /// </summary>
        public ContentEncoding TransferEncoding {
            get { return _transferEncoding != null ? _transferEncoding : Type.DefaultTransferEncoding; }
            set { _transferEncoding = value; }
        }

        public EntityCollection BodyParts {
            get {
                if (_bodyParts == null) {
                    _bodyParts = new EntityCollection();
                }
                return _bodyParts;
            }
        }

        /// <summary>
        /// Replaces the body with text written in the charset of <see cref="Type"/> (UTF-8 without
        /// a byte-order mark), with CRLF line ends.
        /// </summary>
        public TextWriter OpenTextWriter() {
            Encoding charset = Type.Charset is UTF8Encoding ? new UTF8Encoding(false) : Type.Charset;
            StreamWriter writer = new StreamWriter(_body.OpenStream(FileMode.Truncate, FileAccess.Write), charset);
            writer.NewLine = "\r\n";
            return writer;
        }

        public string Text {
            set {
                using (TextWriter writer = OpenTextWriter()) {
                    writer.Write(value);
                }
            }
        }

        /// <summary>
        /// Writes the entity in RFC 822 form: the header, an empty line, then the encoded body or
        /// the body parts between boundary lines. A multipart type gets a boundary if it has none.
        /// </summary>
        public void WriteTo(Stream output) {
            bool multipart = Type.Class == EntityClass.Multipart;
            if (multipart && Type.Attributes["boundary"] == null) {
                Type.Attributes["boundary"] = "_NextPart_" + Guid.NewGuid().ToString("N");
            }
            StringBuilder header = new StringBuilder();
            foreach (Field field in Header) {
                header.Append(field.Name).Append(": ").Append(EncodeWords(field.Value)).Append("\r\n");
            }
            if (!Type.IsNull) {
                header.Append("Content-Type: ").Append(Type.ToString()).Append("\r\n");
            }
            header.Append("Content-Transfer-Encoding: ").Append(TransferEncoding.Name).Append("\r\n\r\n");
            Write(output, header.ToString());
            if (multipart) {
                string boundary = Type.Attributes["boundary"];
                foreach (Entity part in BodyParts) {
                    Write(output, "--" + boundary + "\r\n");
                    part.WriteTo(output);
                    Write(output, "\r\n");
                }
                Write(output, "--" + boundary + "--\r\n");
            }
            else {
                using (Stream body = TransferEncoding.GetEncoderStream(_body.OpenStream(FileMode.Open, FileAccess.Read))) {
                    RingBuffer buffer = new RingBuffer();
                    while (buffer.ReadFrom(body)) {
                        buffer.WriteTo(output);
                    }
                }
            }
        }

        /// <summary>
        /// Writes each run of words that is not plain ASCII as one RFC 2047 encoded word in UTF-8,
        /// with the spaces inside the run; a value in plain ASCII is returned as it is.
        /// </summary>
        private static string EncodeWords(string value) {
            return Regex.Replace(value, @"[^ ]*[^\x00-\x7F][^ ]*( [^ ]*[^\x00-\x7F][^ ]*)*", delegate(Match run) {
                QPEncoder encoder = new QPEncoder(QPRules.RFC2047);
                encoder.InBuffer.Write(Encoding.UTF8.GetBytes(run.Value));
                encoder.EOF();
                return "=?utf-8?Q?" + encoder.OutBuffer + "?=";
            });
        }

        private static void Write(Stream output, string text) {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            output.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Disposes the body and the body parts; a second call does nothing.
        /// </summary>
        public void Dispose() {
            if (_body != null) {
                _body.Dispose();
                _body = null;
                if (_bodyParts != null) {
                    _bodyParts.Dispose();
                }
            }
        }
    }
}
