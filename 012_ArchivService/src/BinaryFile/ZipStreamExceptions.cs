using System;
using System.Globalization;
using System.Runtime.Serialization;


namespace Jalvirio.Fdm.Common.ArchivService.BinaryFile
{
    /// <summary>
    /// The exception that shouldbe thrown when a wrongthing happens during use of ZipStream
    /// </summary>
    [Serializable]
    public class ZipStreamException : Exception
    {
        public ZipStreamException()
        {

        }

        /// <summary>
        /// Initializes a new instance of the ZipStreamException class
        /// </summary>
        /// <param name="message">Error message</param>
        public ZipStreamException(String message)
            : base(message)
        {

        }

        public ZipStreamException(String message, String fileName) :
            base(string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", message, "\n", fileName))
        {

        }
        /// <summary>
        ///  Initializes a new instance of the ZipStreamException class
        /// </summary>
        /// <param name="message">Error Message</param>
        /// <param name="innerException">Inner exception</param>
        public ZipStreamException(String message, Exception innerException)
            : base(message, innerException)
        {

        }

        /// <summary>
        /// Initializes a new instance of the ZipStreamException class
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ZipStreamException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
    }
    /// <summary>
    /// Exception that is to be thrown when a file is corrupt
    /// </summary>
    [Serializable]
    public class ZipStreamCorruptException: ZipStreamException
    {
        /// <summary>
        /// Initializes aa new instance of ZipStreamCorruptException class
        /// </summary>
        public ZipStreamCorruptException()
        {

        }

        /// <summary>
        /// Initializes aa new instance of ZipStreamCorruptException class
        /// </summary>
        /// <param name="fileName">name of the corrupt file</param>
        public ZipStreamCorruptException(String fileName):
            base(string.Format(CultureInfo.InvariantCulture, Resources.ArchiveService.Resources.Str_ZipStreamException_FileCorrupt, fileName))
        {

        }

        /// <summary>
        /// Initializes aa new instance of ZipStreamCorruptException class
        /// </summary>
        /// <param name="fileName">name of the corrupt file</param>
        /// <param name="innerException">Inner exception</param>
        public ZipStreamCorruptException(String fileName, Exception innerException):
            base(string.Format(CultureInfo.InvariantCulture, Resources.ArchiveService.Resources.Str_ZipStreamException_FileCorrupt, fileName), innerException)
        {

        }

        /// <summary>
        /// Initializes aa new instance of ZipStreamCorruptException class
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ZipStreamCorruptException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
    }

    /// <summary>
    /// Exception that is to be thrown when a file is not a valid zipstream file
    /// </summary>
    [Serializable]
    public class ZipStreamInvalidException:ZipStreamException
    {
        /// <summary>
        /// Initializes a new instance of ZipStreamInvalidException class
        /// </summary>
        public ZipStreamInvalidException()
        {

        }

        /// <summary>
        /// Initializes a new instance of ZipStreamInvalidException class
        /// </summary>
        /// <param name="fileName">name of the invalid file</param>
        public ZipStreamInvalidException(String fileName) : base(
    string.Format(CultureInfo.InvariantCulture, Resources.ArchiveService.Resources.Str_ZipStreamException_NotZipStreamFile, fileName))
        {

        }

        /// <summary>
        /// Initializes a new instance of ZipStreamInvalidException class
        /// </summary>
        /// <param name="message">Error Message</param>
        /// <param name="innerException">Inner Exception</param>
        public ZipStreamInvalidException(String message, Exception innerException)
            : base(message, innerException)
        {

        }

        /// <summary>
        /// Initializes a new instance of ZipStreamInvalidException class
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ZipStreamInvalidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
    }
}
