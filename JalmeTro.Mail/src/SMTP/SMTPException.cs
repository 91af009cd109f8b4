/*
 * Exception that carries an SMTP server reply: its status code, enhanced status code and message.
 * The values are copied from an SMTPResponse, or default to a generic 500 / 5.0.0 "internal error"
 * when the exception is raised without a reply. GetObjectData and the private serialization
 * constructor store and read these three values under matching names, so they survive
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace JalmeTro.Mail.SMTP {

    [Serializable]
    public sealed class SMTPException : MailException {
        /// <summary>
        /// Defaults kept by every constructor that is not given a response.
        /// </summary>
        private int _statusCode = 500;
        private string _enhancedStatusCode = "5.0.0";
        private string _responseMessage = "internal error";

        internal SMTPException() {}
        internal SMTPException(string message) : base(message) {}
        internal SMTPException(string message, Exception innerException) : base(message, innerException) {}
        /// <summary>
        /// The response is dereferenced directly, so a null response throws NullReferenceException
        /// here.
        /// </summary>
        internal SMTPException(string message, SMTPResponse response) : base(message) {
            this._statusCode = response.StatusCode;
            this._enhancedStatusCode = response.EnhancedStatusCode;
            this._responseMessage = response.Message;
        }

        /// <summary>
        /// Reads the three values by name. GetObjectData writes them under the same names.
        /// </summary>
        private SMTPException(SerializationInfo info, StreamingContext context) : base(info, context) {
            this._statusCode = info.GetInt32("StatusCode");
            this._enhancedStatusCode = info.GetString("EnhancedStatusCode");
            this._responseMessage = info.GetString("ResponseMessage");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            // The base call comes first so the message and inner exception are stored next to the
            // three SMTP values.
            base.GetObjectData(info, context);
            info.AddValue("StatusCode", this._statusCode);
            info.AddValue("EnhancedStatusCode", this._enhancedStatusCode);
            info.AddValue("ResponseMessage", this._responseMessage);
        }

        public int StatusCode { get { return _statusCode; } }
        public string EnhancedStatusCode { get { return _enhancedStatusCode; } }
        public string ResponseMessage { get { return _responseMessage; } }
    }

}
