using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace JalmeTro.Mail.SMTP {
    /// <summary>
    /// Contains an SMTP server's response to a command.
    /// </summary>
    public class SMTPResponse {
        /// <summary>
        /// A reply indicating that a command completed successfully.
        /// </summary>
        public static readonly SMTPResponse OK = new SMTPResponse(250, "ok");

        /// <summary>
        /// A reply indicating that a command was sent out of sequence.
        /// </summary>
        public static readonly SMTPResponse BadSequence =
            new SMTPResponse(503, "bad sequence of commands");

        /// <summary>
        /// A reply indicating that a command was not implemented.
        /// </summary>
        public static readonly SMTPResponse NotImplemented =
            new SMTPResponse(502, "not implemented");

        /// <summary>
        /// Whether the response was from the local SMTP server.
        /// </summary>
        public bool IsLocal {
            // Setting any property raises WillChange first; a read-only copy throws there, before
            // the field is changed.
            get {
                return _isLocal;
            }
            set {
                OnWillChange();
                _isLocal = value;
                OnChanged();
            }
        }

        /// <summary>
        /// The three-digit numeric status code.
        /// </summary>
        public int StatusCode {
            get {
                return _statusCode;
            }
            set {
                OnWillChange();
                _statusCode = value;
                OnChanged();
            }
        }

        /// <summary>
        /// An optional enhanced status code give more detailed information.
        /// </summary>
        public string EnhancedStatusCode {
            get {
                return _enhancedStatusCode;
            }
            set {
                OnWillChange();
                _enhancedStatusCode = value;
                OnChanged();
            }
        }

        /// <summary>
        /// A comment made by the SMTP server in response (e.g., "ok") to a command.
        /// </summary>
        public string Message {
            get {
                return _message;
            }
            set {
                OnWillChange();
                _message = value;
                OnChanged();
            }
        }

        public SMTPResponse() {
        }

        /// <summary>
        /// Goes through the setters, so handlers could fire, but none can be attached yet during
        /// construction.
        /// </summary>
        public SMTPResponse(int statusCode, string message) {
            StatusCode = statusCode;
            Message = message;
        }

        #region Change-notification event handlers

        private bool _isLocal;

        private int _statusCode;

        private string _enhancedStatusCode;

        private string _message;

        public event EventHandler WillChange;

        public event EventHandler Changed;

        private void OnWillChange() {
            if (WillChange != null) {
                WillChange(this, EventArgs.Empty);
            }
        }

        private void OnChanged() {
            if (Changed != null) {
                Changed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Each access builds a new copy whose WillChange throws on any set; IsLocal is not copied
        /// and is false on the copy. Changes to this instance do not reach copies already made.
        /// </summary>
        public SMTPResponse ReadOnly {
            get {
                SMTPResponse response = new SMTPResponse();
                response.StatusCode = StatusCode;
                response.EnhancedStatusCode = EnhancedStatusCode;
                response.Message = Message;
                // The handler is created lazily and kept in a static field so every copy shares
                // one delegate.
                if (_readOnlyCommandWillChangeHandler == null) {
                    _readOnlyCommandWillChangeHandler = new EventHandler(HandleReadOnlyCommandWillChange);
                }
                response.WillChange += _readOnlyCommandWillChangeHandler;
                return response;
            }
        }

        private static EventHandler _readOnlyCommandWillChangeHandler;

        private static void HandleReadOnlyCommandWillChange(object o, EventArgs args) {
            throw new InvalidOperationException("This SMTP response is read-only.");
        }

        #endregion

        #region Convenience

        public bool IsOK {
            get {
                // Codes 1xx through 3xx count as OK, so an intermediate 354 is OK as well.
                return 100 <= StatusCode && StatusCode < 400;
            }
        }

        public bool IsTemporaryFailure {
            get {
                return 400 <= StatusCode && StatusCode < 500;
            }
        }

        /// <summary>
        /// Anything from 500 up counts, including out-of-range codes such as 600.
        /// </summary>
        public bool IsPermanentFailure {
            get {
                return 500 <= StatusCode;
            }
        }

        #endregion

        /// <summary>
        /// Continuation lines are indented with dots as wide as the code: for 250, "a\nb" becomes
        /// "250 a\n... b". A null Message throws.
        /// </summary>
        public override string ToString() {
            return StatusCode + " " + Message.Replace(
                "\n",
                "\n" +
                    new String('.', StatusCode.ToString(CultureInfo.InvariantCulture).Length) +
                    " "
                );
        }
    }
}
