/*
 * Exception for device client failures. Every constructor builds Message from the error code
 * through DeviceAccessErrorHelper and keeps a separate InternalMessage, category and code. It can
 * be built from a code and category, with an optional internal message. It can also wrap a
 * DeviceClientException or a DeviceCommunicationException, taking all three fields from it and
 * chaining it as InnerException.
 */
#region

using System;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.DeviceAccess.Communication;

#endregion

namespace Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling
{
    public class DeviceClientException : Exception
    {
        #region constructor's

        /// <summary>
        /// The message argument goes to InternalMessage, not to Exception.Message.
        /// </summary>
        public DeviceClientException(DeviceAccessCodes errorCode, DeviceAccessCatgories category, string message)
            : base(DeviceAccessErrorHelper.GetMessage(errorCode))
        {
            InternalMessage = message;
            Category = category;
            ErrorCode = errorCode;
        }

        /// <summary>
        /// With this constructor InternalMessage stays null.
        /// </summary>
        public DeviceClientException(DeviceAccessCodes errorCode, DeviceAccessCatgories category)
            : base(DeviceAccessErrorHelper.GetMessage(errorCode))
        {
            Category = category;
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Inner must not be null, because inner.ErrorCode is read before the body runs.
        /// </summary>
        public DeviceClientException(DeviceClientException inner)
            : base(DeviceAccessErrorHelper.GetMessage(inner.ErrorCode), inner)
        {
            InternalMessage = inner.InternalMessage;
            ErrorCode = inner.ErrorCode;
            Category = inner.Category;
        }

        /// <summary>
        /// Copies the communication layer's fields, so callers see one exception type carrying the
        /// same code, category and internal message.
        /// </summary>
        public DeviceClientException(DeviceCommunicationException ex)
            : base(DeviceAccessErrorHelper.GetMessage(ex.ErrorCode), ex)
        {
            InternalMessage = ex.InternalMessage;
            ErrorCode = ex.ErrorCode;
            Category = ex.Category;
        }

        #endregion

        #region properties

        public string InternalMessage { get; internal set; }

        public DeviceAccessCatgories Category { get; internal set; }

        public DeviceAccessCodes ErrorCode { get; internal set; }

        #endregion

        /// <summary>
        /// base.ToString already holds the type, message, inner exception and stack trace, so
        /// Message appears twice in the result.
        /// </summary>
        public override string ToString()
        {
            return
                string.Format("{0}, Message: {1}, InternalMessage: {2}, Category: {3}, ErrorCode: {4}", base.ToString(),
                              Message, InternalMessage, Category, ErrorCode);
        }
    }
}
