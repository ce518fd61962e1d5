/*
 * Defines a serializable exception for a topology property that may be written only once; every
 * constructor passes its arguments straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Jalvirio.Fdm.Common.Interfaces.Exceptions
{
    [Serializable]
    public class TopologyWriteOncePropertyException:Exception
    {
        public TopologyWriteOncePropertyException()
            : base()
        {
        }

        public TopologyWriteOncePropertyException(String message)
            : base(message)
        {
        }

        public TopologyWriteOncePropertyException(String message, Exception innerException):base(message,innerException)
        {
        }

        /// <summary>
        /// The serialization runtime calls this constructor to rebuild the exception from stored
        /// data.
        /// </summary>
        protected TopologyWriteOncePropertyException(SerializationInfo info, StreamingContext context)
            : base(info,context)
        {
        }
    }
}
