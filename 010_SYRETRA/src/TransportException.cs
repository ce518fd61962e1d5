/*
 * Exception for transport failures whose Message is looked up from the error code through
 * DeviceAccessErrorHelper, while any caller detail is kept apart in InternalMessage and category
 * and code are shown by ToString.
 */
using System;
using Jalvirio.DeviceAccess.Common;

namespace Jalvirio.DeviceAccess.Transport
{
	public class TransportException : Exception
	{
		public TransportException(DeviceAccessCodes errorCode, DeviceAccessCatgories category, string message) : base(DeviceAccessErrorHelper.GetMessage(errorCode))
		{
			InternalMessage = message;
			Category = category;
			ErrorCode = errorCode;
		}

		/// <summary>
		/// InternalMessage stays null with this overload.
		/// </summary>
		public TransportException(DeviceAccessCodes errorCode, DeviceAccessCatgories category) : base(DeviceAccessErrorHelper.GetMessage(errorCode))
		{
			Category = category;
			ErrorCode = errorCode;
		}

		/// <summary>
		/// Copies code, category and detail from the wrapped exception and keeps it as
		/// InnerException.
		/// </summary>
		public TransportException(TransportException inner) : base(DeviceAccessErrorHelper.GetMessage(inner.ErrorCode), inner)
		{
			InternalMessage = inner.InternalMessage;
			ErrorCode = inner.ErrorCode;
			Category = inner.Category;
		}

		public string InternalMessage { get; internal set; }
		public DeviceAccessCatgories Category { get; internal set; }
		public DeviceAccessCodes ErrorCode { get; internal set; }

		public override string ToString()
		{
			return string.Format("{0}, Category: {1}, ErrorCode: {2}", base.ToString(), Category, ErrorCode);
		}
	}
}
