/*
 * Device-name parameter for the recorder: both constructors hand their argument to
 * DeviceENPParameter, and DeviceName decodes the stored value as UTF-8 text.
 */
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
    public sealed class ENPParam : DeviceENPParameter
    {
        #region constructors
        /// <summary>
        /// Create a new ENPParam instance.
        /// </summary>
        /// <param name="communication"></param>
        public ENPParam(CDICommunicationBase communication)
            : base(communication)
        {
        }

        /// <summary>
        /// Create a new ENPParam instance.
        /// </summary>
        /// <param name="value"></param>
        public ENPParam(Byte[] value)
            : base(value)
        {
        }
        #endregion

        #region method overrides

        public override string DeviceName
        {
            get
            {
                // When IsValid is false the name is null rather than an empty string, so callers
                // must check for null before using it.
                if (!IsValid)
                {
                    return null;
                }
                return this.Value<UTF8String>().ToString();
            }
        }
        #endregion
    }
}
