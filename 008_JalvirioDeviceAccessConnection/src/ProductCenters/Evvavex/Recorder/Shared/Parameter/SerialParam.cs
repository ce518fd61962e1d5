/*
 * Serial-number parameter for the recorder that passes either a communication object or a byte
 * array to DeviceSerialParameter and exposes the value as a string.
 */
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
    public sealed class SerialParam : DeviceSerialParameter
    {
        #region constructors
        /// <summary>
        /// Create a new SerialParam instance.
        /// </summary>
        /// <param name="communication"></param>
        public SerialParam(CDICommunicationBase communication)
            : base(communication)
        {
        }

        /// <summary>
        /// Create a new SerialParam instance.
        /// </summary>
        /// <param name="value"></param>
        public SerialParam(Byte[] value)
            : base(value)
        {
        }
        #endregion

        #region method overrides

        public override String Serial
        {
            get
            {
                // Invalid data gives null; otherwise the bytes are decoded through UTF8String and
                // converted with ToString, so the serial is exactly the stored text.
                if(!IsValid)
                {
                    return null;
                }
                return this.Value<UTF8String>().ToString();
            }
        }
        #endregion
    }
}
