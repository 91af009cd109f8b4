// $Id$

using System;
using System.Runtime.Serialization;

namespace JalmeTro.ClubAccounting
{
    /// <summary>
    /// Exception with a reason for easier error handling...
    /// </summary>
    [Serializable]
    public class ClubDatabaseException : Exception
    {
        /// <summary>
        /// The reason stays InternalError unless a constructor is given one.
        /// </summary>
        private ClubDatabaseExceptionReason _reason = ClubDatabaseExceptionReason.InternalError;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClubDatabaseException">ClubDatabaseException</see> class.
        /// </summary>
		public ClubDatabaseException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClubDatabaseException">ClubDatabaseException</see> class.
        /// </summary>
		public ClubDatabaseException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClubDatabaseException">ClubDatabaseException</see> class.
        /// </summary>
		public ClubDatabaseException(string message, ClubDatabaseExceptionReason reason)
            : base(message)
        {
            _reason = reason;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClubDatabaseException">ClubDatabaseException</see> class.
        /// </summary>
		public ClubDatabaseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClubDatabaseException">ClubDatabaseException</see> class.
        /// </summary>
		public ClubDatabaseException(string message, Exception innerException, ClubDatabaseExceptionReason reason)
            : base(message, innerException)
        {
            _reason = reason;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClubDatabaseException">ClubDatabaseException</see> class.
        /// </summary>
        protected ClubDatabaseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads back the reason stored by GetObjectData. The key must match "reason" and be
            // stored as an int.
            _reason = (ClubDatabaseExceptionReason)info.GetInt32("reason");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Stored as an int so the reason survives serialization together with the base
            // exception data.
            info.AddValue("reason", (int)_reason);
        }

        public ClubDatabaseExceptionReason Reason
        {
            get { return _reason; }
        }
    }
}
