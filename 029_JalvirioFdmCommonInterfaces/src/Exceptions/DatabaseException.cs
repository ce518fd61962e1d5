using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.Exceptions
{
	/// <summary>
	/// This exception class is used for all exceptions thrown by the database manager.
	/// </summary>
	[Serializable]
	public class DatabaseException : Exception
	{
        private readonly String m_Message;
        private DatabaseErrorType m_ErrorType;

		/// <summary>
		/// Constructor
		/// </summary>
		public DatabaseException()
		{
			m_Message = "A database exception was thrown.";
			m_ErrorType = DatabaseErrorType.UndefinedError;
   		}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="databaseErrorType">The type of database error.</param>
        public DatabaseException(DatabaseErrorType databaseErrorType)
        {
            m_Message = "A database exception was thrown.";
            m_ErrorType = databaseErrorType;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">The exception message to be displayed to the user.</param>
        public DatabaseException(string message) : base(message)
        {
            m_Message = message;
            m_ErrorType = DatabaseErrorType.UndefinedError;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The message to show.</param>
		/// <param name="innerException">The inner exception.</param>
        public DatabaseException(string message, Exception innerException) : base(message, innerException)
        {
            m_Message = message;
            m_ErrorType = DatabaseErrorType.UndefinedError;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="info">The serializatio info</param>
        /// <param name="context">The streaming context.</param>
        protected DatabaseException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            m_ErrorType = (DatabaseErrorType)info.GetValue("_errorType", typeof(DatabaseErrorType));
            m_Message = info.GetString("_message");
        }


        /// <summary>
        /// The type of the error.
        /// </summary>
        public DatabaseErrorType ErrorType
        {
            set { m_ErrorType = value; }
            get { return m_ErrorType; }
        }

        /// <summary>
        /// The exception message.
        /// </summary>
        public override String Message
        {
            get
            {
                if (InnerException != null)
                {
                    return  String.Format(CultureInfo.InvariantCulture, "{0} [{1}]", m_Message, InnerException.Message);
                }
                return m_Message;
            }
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("_errorType", m_ErrorType);
            info.AddValue("_message", m_Message);
            base.GetObjectData(info, context);
        }
        }
    }
