/*
 * Base exception for mail errors, with the usual message, inner-exception and serialization
 * constructors so derived exceptions can be serialized and rebuilt.
 */
using System;
using System.Runtime.Serialization;

namespace JalmeTro.Mail {

    [Serializable]
    public class MailException : Exception {

        public MailException() { }
        public MailException(string message) : base(message) { }
        public MailException(string message, Exception innerException) : base(message, innerException) { }

        protected MailException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

}
