/*
 * Builds an HTML error report from one or more exceptions and emails it. The constructors keep a
 * private copy of the errors, and Error exposes the first one after passing it through the
 * UnwrapException hook. Send creates a mail message and has Compose fill it. Compose first
 * collects attachments through MakeAttachments, then sets the headers and writes the body through
 * WriteReportBody and WriteReportDetails. The sender and recipient list are built on first use and
 * cached, so the headers and the actual send use the same objects. Subclasses can change the
 * sender name, subject, attachments, body and unwrapping through the virtual members.
 */
using System;
using System.Configuration; 
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;

using JalmeTro.Data;
using JalmeTro.Web;
using JalmeTro.Mail;
using JalmeTro.Mail.MIME;
using JalmeTro.Testing;

namespace JalmeTro.Util {
    public class ErrorReport {

        #region Fields

        /// <summary>
        /// Never null after construction, but it can hold null entries: new
        /// ErrorReport((Exception)null) stores a one-element array whose only item is null.
        /// </summary>
        private Exception[] _allErrors;
        /// <summary>
        /// Cached sender, built on the first read of From.
        /// </summary>
        private Email _from;
        /// <summary>
        /// Cached recipients, assigned only after the fallback has run, so once set it is never
        /// empty.
        /// </summary>
        private EmailCollection _recipientList;

        #endregion

        #region Properties

        public Exception Error {
             // Only the first error drives the subject, heading and attachments; the others are
             // kept but not reported here.
             get { return _allErrors.Length == 0 ? null : this.UnwrapException(_allErrors[0]); }
        }
        
        #endregion

        #region API

        public Exception[] GetAllErrors() {
             // A copy is returned so callers cannot alter the stored errors.
             Exception[] copy = new Exception[_allErrors.Length];
             // Only the array is copied; the exception objects in it are the same references.
             _allErrors.CopyTo(copy, 0);
             return copy;
        }
        
        /// <summary>
        /// A null argument gives a one-element array holding null, not an empty one, so
        /// GetAllErrors returns one item even though Error is null.
        /// </summary>
        public ErrorReport(Exception error) : this(new Exception[] { error }) {}
        
        public ErrorReport(Exception[] errors) {
            // A null array yields an empty list, and Error then returns null, giving the
            // "Unmanaged exception" report.
            _allErrors = new Exception[errors == null ? 0 : errors.Length];
            if (errors != null) {
                errors.CopyTo(_allErrors, 0);
            }
        }

        #endregion

        #region Email

        private Email From {
            get {
                if (_from == null) {
                    // SenderName is read only the first time From is used; later changes to it do
                    // not reach the cached address.
                    _from = new Email(this.SenderName, "errors-owner@mailhost.example");
                }
                return _from;
            }
        }
        
        private EmailCollection Recipients {
            get {
                if (_recipientList == null) {

                    EmailCollection list = new EmailCollection();
                    try {
                        // The setting is parsed as a full address list; the catch below covers
                        // only the missing-key case, so any other exception from reading or
                        // parsing propagates.
                        list.ParseFull((string)new AppSettingsReader().GetValue("reportErrorsTo", typeof(string)));
                    }
                    catch (InvalidOperationException) {                     // No key present
                    }

                    if (list.Count == 0) {
                        // Used when the setting is absent or parses to no addresses.
                        list.Add(new Email(null, "root", "mailhost.example"));
                    }
                    _recipientList = list;
                }

                return _recipientList;
            }
        }

        private void Compose(Entity message) {
            Entity buffer = message;
            using (EntityCollection attachments = new EntityCollection()) {
                // Attachments are gathered before anything else because their count decides
                // whether the message is single-part or multipart.
                MakeAttachments(attachments);

                // With attachments the message becomes multipart and the report body moves into
                // its own first part; otherwise the body is written straight into the message.
                if (attachments.Count > 0) {
                    message.Type = ContentType.Mixed;

                    buffer = new Entity();
                    // The body part is added before any attachment so that it is the first part of
                    // the mixed message.
                    message.BodyParts.Add(buffer);

                    // Parts are moved out of the collection before it is disposed, so only parts
                    // left unmoved are disposed with it.
                    while (attachments.Count > 0) {
                        message.BodyParts.Add(attachments[0]);
                        attachments.RemoveAt(0);
                    }
                }
            }

            // The same cached From and Recipients objects are later passed to Send, so the headers
            // match the actual envelope.
            message.Header["From"] = this.From.ToString();
            message.Header["To"] = this.Recipients.ToString();
            // Subjects longer than 80 characters are shortened.
            message.Header["Subject"] = Str.Elide(Subject, 80);
            message.Header["Importance"] = "high";

            // Whichever entity ends up as buffer, either the message itself or its first part,
            // receives the HTML body.
            buffer.Type = ContentType.HTML;
            buffer.TransferEncoding = ContentEncoding.Base64;
            using (TextWriter writer = buffer.OpenTextWriter()) {
                WriteReportBody(writer);
            }
        }

        /// <summary>
        /// Any failure while composing or sending is swallowed, so a caller never learns whether
        /// the report went out; the bare catch also covers throws that do not derive from
        /// Exception.
        /// </summary>
        public void Send() {
            try {
                using (MailMessage message = new MailMessage()) {
                    Compose(message);
                    message.Send(this.From, this.Recipients);
                }
            }
            catch (Exception) {
            }
            catch {}
        }

        #endregion

        /// <summary>
        /// Walks the chain starting at Error, so a report with no error produces no attachments;
        /// for example, an HttpException wrapping another HttpException yields "ASP.NET Error.html"
        /// and "ASP.NET Error 2.html".
        /// </summary>
        protected virtual void MakeAttachments(EntityCollection attachments) {
            int count = 0;
            for (Exception e = this.Error; e != null; e = e.InnerException) {
                // The as cast yields null for other exception types, so e and httpError are equal
                // only when e is an HttpException.
                System.Web.HttpException httpError = e as System.Web.HttpException;
                // Only HttpException links in the inner chain get an attachment; others are
                // skipped.
                if (e != httpError)  {
                    continue;
                }

                ContentDisposition disposition = new ContentDisposition();
                disposition.Type = "attachment";
                // The first attachment has no number and later ones start at 2, since ++count has
                // already made count 1 before the second name is built.
                disposition.Attributes["filename"] = string.Format(
                    CultureInfo.InvariantCulture,
                    count == 0 ? "ASP.NET Error.html" : "ASP.NET Error {0}.html",
                    ++count);

                bool success = false;
                Entity attachment = new Entity();
                try {
                    attachment.Type = ContentType.HTML;
                    attachment.Header["Content-Disposition"] = disposition.ToString();
                    attachment.TransferEncoding = ContentEncoding.Base64;
                    // The attachment body is the HTML error page supplied by the exception itself.
                    attachment.Text = httpError.GetHtmlErrorMessage();
                    attachments.Add(attachment);
                    success = true;
                }
                finally {
                    // The attachment is disposed only if it never reached the collection, which
                    // otherwise owns it.
                    if (!success) {
                        attachment.Dispose();
                    }
                }
            }
        }

        #region Utility

        protected virtual string SenderName {
            get {
                // Invariant culture keeps the version format independent of the server locale.
                return string.Format(CultureInfo.InvariantCulture, "{0} {1}", AppInfo.Title, AppInfo.Version.ToString());
            }
        }
        
        /// <summary>
        /// An InvalidOperationException with the message "Bad state" gives
        /// "InvalidOperationException: Bad state"; the value feeds both the Subject header and the
        /// HTML title.
        /// </summary>
        protected virtual string Subject {
            get {
                Exception e = this.Error;
                if (e == null) {
                    return "Unmanaged exception";
                }
                return string.Format(CultureInfo.InvariantCulture, "{0}: {1}", e.GetType().Name, e.Message);
            }
        }

        public virtual void WriteReportBody(TextWriter writer) {
            writer.WriteLine("<html>");
            writer.WriteLine("<head>");
            writer.WriteLine("<style>");
            writer.WriteLine("body { font-family: Trebuchet MS; font-size: 85%; }");
            writer.WriteLine("h1 { font-size: 130%; margin-bottom: 0; }");
            writer.WriteLine("h2 { font-size: 100%; margin-bottom: 0; }");
            writer.WriteLine("p { margin-top: 0; }");
            writer.WriteLine("</style>");
            writer.Write("<title>");
            // The subject carries the exception message, so it is escaped before it goes into the
            // title element.
            writer.Write(XML.Escape(this.Subject));
            writer.WriteLine("</title>");
            writer.WriteLine("</head>");

            writer.WriteLine("<body>");
            WriteReportDetails(writer);
            writer.WriteLine("</body>");
            writer.WriteLine("</html>");
        }

        protected virtual void WriteReportDetails(TextWriter writer) {
            writer.WriteLine("<p style='float: right; text-align: right'>");
            writer.WriteLine("{0} {1}", AppInfo.Title, AppInfo.Version.ToString());
            writer.WriteLine("<br />");
            // The clock is read once so that the date and time lines describe the same moment.
            DateTime now = DateTime.Now;
            writer.Write(now.ToString("MMMM dd, yyyy", System.Globalization.DateTimeFormatInfo.InvariantInfo));
            writer.WriteLine("<br />");
            writer.Write(now.ToString("HH:mm:ss.fff zzz", System.Globalization.DateTimeFormatInfo.InvariantInfo));
            writer.WriteLine("</p>");

            Exception e = this.Error;
            writer.Write("<h1>");
            // The heading uses the full type name, while the subject uses only the short name.
            writer.Write(XML.Escape(e == null ? "Unmanaged Exception" : e.GetType().FullName));
            writer.WriteLine("</h1>");

            while (e != null) {
                writer.Write("<p>");
                // The message is escaped before it is split, so each original line ends with its
                // own <br /> and line breaks survive in HTML.
                using (StringReader sr = new StringReader(XML.Escape(e.Message))) {
                    for (string line; (line = sr.ReadLine()) != null; ) {
                        writer.Write(line);
                        writer.WriteLine("<br />");
                    }
                }
                writer.Write("</p>");

                // This follows the same rule as MakeAttachments over the same chain, so each
                // HttpException noted here as "Attached" has a matching attachment.
                if (e is System.Web.HttpException) {
                    writer.WriteLine("<h2>ASP.NET Error Message</h2>");
                    writer.WriteLine("<p>Attached.</p>");
                }

                // An exception that was never thrown has no stack trace, and its section is left
                // out.
                if (e.StackTrace != null) {
                    writer.WriteLine("<h2>Stack Trace</h2>");
                    writer.Write("<p>");
                    // Putting each " in " on its own line keeps the file path apart from the
                    // method in the HTML trace.
                    using (StringReader sr = new StringReader(XML.Escape(e.StackTrace.Replace(" in ", Environment.NewLine + "   in ")))) {
                        for (string line; (line = sr.ReadLine()) != null; ) {
                            writer.Write(line);
                            writer.WriteLine("<br />");
                        }
                    }
                    writer.Write("</p>");
                }
                e = e.InnerException;

                // The "Caused by" heading for the next link is written before that link's message,
                // which the next loop pass writes.
                if (e != null) {
                    writer.Write("<h2>Caused by ");
                    writer.Write(XML.Escape(e.GetType().FullName));
                    writer.WriteLine("</h2>");
                }
            }
        }

        /// <summary>
        /// Subclasses can override this to report an inner exception instead of a wrapper.
        /// </summary>
        protected virtual Exception UnwrapException(Exception exception) {
            // By default the exception is reported unchanged.
            return exception;
        }
        
        #endregion

        #region Test cases

        [TestCase(3)]
        static void TestCompose() {
            // Thrown and caught below, so it carries a stack trace; chained wraps it as its inner
            // exception.
            Exception managed = new Exception();
            Exception chained;
            try {
                try {
                    throw managed;
                } catch (Exception e) {
                    throw new Exception("Caught an exception!", e);
                }
            } catch (Exception e) {
                chained = e;
            }

            // Composes into a bare entity, so no mail is sent; each check passes as long as
            // Compose returns without throwing.
            using (Entity e = new Entity()) {
                new ErrorReport(managed).Compose(e);
            }
            Test.OK(true, "managed exception");
            
            using (Entity e = new Entity()) {
                new ErrorReport(chained).Compose(e);
            }
            Test.OK(true, "chained exception");

            using (Entity e = new Entity()) {
                // The cast selects the single-exception constructor, which covers the case where
                // Error is null.
                new ErrorReport((Exception)null).Compose(e);
            }
            Test.OK(true, "unmanaged exception");
        }

        #endregion
    }
}
