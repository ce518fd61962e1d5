/*
 * Carries structured details of a failure: an error code, a category, an internal message, and
 * optional device and communication error numbers. Every constructor except the message-only one
 * builds the public Message from the error code through DeviceAccessErrorHelper.GetMessage, so the
 * readable text follows the code. Two constructors wrap an existing DeviceCommunicationException
 * or TransportException, copying its fields and keeping it as InnerException. Properties have
 * internal setters, so only this assembly can change them after construction, and ToString joins
 * all of them.
 */
using System;
using Jalvirio.DeviceAccess.Transport;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Resources;

namespace Jalvirio.DeviceAccess.Communication
{
    public sealed class DeviceCommunicationException : Exception
    {
        #region Constructor

        /// <summary>
        /// Only the internal text is set; Message stays the default Exception text and ErrorCode
        /// and Category keep their enum default values.
        /// </summary>
        public DeviceCommunicationException(string message)
        {
            InternalMessage = message;
        }

        public DeviceCommunicationException(DeviceAccessCodes errorCode, DeviceAccessCatgories category,
                                            string message, int deviceError, string deviceMessage)
            : base(DeviceAccessErrorHelper.GetMessage(errorCode))
        {
            InternalMessage = message;
            Category = category;
            ErrorCode = errorCode;
            DeviceError = deviceError;
            DeviceMessage = deviceMessage;
        }

        /// <summary>
        /// Chains to the five-argument constructor, then adds the communication error number.
        /// </summary>
        public DeviceCommunicationException(DeviceAccessCodes errorCode, DeviceAccessCatgories category,
                                            string message, int deviceError, string deviceMessage,
                                            uint commError)
            : this(errorCode, category, message, deviceError, deviceMessage)
        {
            CommError = commError;
        }

        /// <summary>
        /// With this overload DeviceError and CommError stay zero and DeviceMessage stays null.
        /// </summary>
        public DeviceCommunicationException(DeviceAccessCodes errorCode, DeviceAccessCatgories category,
                                            string message)
            : base(DeviceAccessErrorHelper.GetMessage(errorCode))
        {
            InternalMessage = message;
            Category = category;
            ErrorCode = errorCode;
        }

        public DeviceCommunicationException(DeviceAccessCodes errorCode, DeviceAccessCatgories category,
                                            string message, uint commError)
            : base(DeviceAccessErrorHelper.GetMessage(errorCode))
        {
            InternalMessage = message;
            Category = category;
            ErrorCode = errorCode;
            CommError = commError;
        }

        public DeviceCommunicationException(DeviceAccessCodes errorCode, DeviceAccessCatgories category)
            : base(DeviceAccessErrorHelper.GetMessage(errorCode))
        {
            Category = category;
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Copies the fields of another instance and keeps it as InnerException; DeviceMessage is
        /// not among the copied fields, so the wrapper's is null.
        /// </summary>
        public DeviceCommunicationException(DeviceCommunicationException inner)
            : base(DeviceAccessErrorHelper.GetMessage(inner.ErrorCode), inner)
        {
            InternalMessage = inner.InternalMessage;
            ErrorCode = inner.ErrorCode;
            Category = inner.Category;
            DeviceError = inner.DeviceError;
            CommError = inner.CommError;
        }

        /// <summary>
        /// Takes code, category and internal message from the transport failure; the device and
        /// communication numbers stay zero.
        /// </summary>
        public DeviceCommunicationException(TransportException ex)
            : base(DeviceAccessErrorHelper.GetMessage(ex.ErrorCode), ex)
        {
            InternalMessage = ex.InternalMessage;
            ErrorCode = ex.ErrorCode;
            Category = ex.Category;
        }

        #endregion

        /// <summary>
        /// Gets the message that is internaly processed by the device
        /// </summary>
        public string InternalMessage { get; internal set; }

        public DeviceAccessCatgories Category { get; internal set; }

        public DeviceAccessCodes ErrorCode { get; internal set; }

        /// <summary>
        /// Zero unless a constructor taking deviceError, or a wrapped instance, supplied it.
        /// </summary>
        public int DeviceError { get; internal set; }

        /// <summary>
        /// Zero unless a constructor taking commError, or a wrapped instance, supplied it.
        /// </summary>
        public uint CommError { get; internal set; }

        public string DeviceMessage { get; internal set; }

        /// <summary>
        /// base.ToString() already holds the type, message and stack trace; the properties follow
        /// in a fixed order, with unset ones shown as zero or empty.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, Message: {1}, InternalMessage: {2}, Category: {3}, ErrorCode: {4}, DeviceError: {5}, CommError: {6}, DeviceMessage: {7}",
                                    base.ToString(),
                                    Message,
                                    InternalMessage,
                                    Category,
                                    ErrorCode,
                                    DeviceError,
                                    CommError,
                                    DeviceMessage);
        }
    }
}
