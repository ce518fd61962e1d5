/*
 * Defines an exception that carries an ArchivServiceErrorType alongside the usual message and
 * inner exception. Constructors that take no error type set it to UndefinedError. For
 * serialization, GetObjectData stores the type under the key "m_errorType", and the protected
 * constructor reads it back under the same key, so both must keep the same key.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.Exceptions
{
    [Serializable]
    public class FdmArchivServiceException : Exception
    {
        /************************************************************************************************/
		#region Private Member

        private ArchivServiceErrorType m_errorType;

        #endregion
        /************************************************************************************************/
		#region Constructors

        public FdmArchivServiceException() : base()
		{
            m_errorType = ArchivServiceErrorType.UndefinedError;
		}

        /// <summary>
        /// Calls the parameterless base constructor, so the message is the framework's default
        /// text.
        /// </summary>
        public FdmArchivServiceException(ArchivServiceErrorType errorType)
        {
            m_errorType = errorType;
        }

        public FdmArchivServiceException(String message)
            : base(message)
        {
            m_errorType = ArchivServiceErrorType.UndefinedError;
        }

        public FdmArchivServiceException(String message, Exception innerException)
            : base(message, innerException)
        {
            m_errorType = ArchivServiceErrorType.UndefinedError;
        }

        protected FdmArchivServiceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // If the key is missing from the data, GetValue throws a SerializationException.
            m_errorType = (ArchivServiceErrorType)info.GetValue("m_errorType", typeof(ArchivServiceErrorType));
        }

        #endregion
        /************************************************************************************************/
		#region Properties

        public ArchivServiceErrorType ErrorType
        {
            // The error type can still change after construction.
            set { m_errorType = value; }
            get { return m_errorType; }
        }

        #endregion

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("m_errorType", m_errorType);
            // The base call adds the message, stack trace and inner exception to the same data.
            base.GetObjectData(info, context);
        }

    }
}
