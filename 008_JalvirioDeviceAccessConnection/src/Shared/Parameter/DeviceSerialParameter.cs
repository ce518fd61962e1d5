using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.DeviceAccess.Communication.CDI;

namespace Jalvirio.DeviceAccess.Connection.Shared.Parameter
{
    /// <summary>
    /// Class for serial parameter.
    /// </summary>
    public class DeviceSerialParameter : DeviceParameterBase
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new DeviceSerialParameter instance.
        /// </summary>
        /// <param name="communication">CDI communcation object to use to access the device parameter.</param>
        public DeviceSerialParameter(CDICommunicationBase communication)
            : base(communication, Info)
        {
        }

        /// <summary>
        /// Initializes a new DeviceSerialParameter instance.
        /// </summary>
        /// <param name="value">Serial number.</param>
        public DeviceSerialParameter(byte[] value) : base(value)
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether the value from the device is valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {

                return base.IsValid && value.Length > 0;
            }

        }

        /// <summary>
        /// Gets Serial.
        /// </summary>
        public virtual string Serial
        {
            get
            {
                if(!this.IsValid)
                {
                    return null;
                }

                return this.Value<string>();
            }
        }

        #endregion Public Properties

        #region Internal Properties


        /// <summary>
        /// Gets the unique parameter access information of the device.
        /// </summary>
        public static CDIParameterInfo Info
        {
            get
            {
                return new CDIParameterInfo
                {
                    ArrayId = (byte)0,
                    BlockId = (ushort)0,
                    Instance = (byte)0,
                    ParamId = (ushort)27,
                };
            }
        }

        #endregion Internal Properties
    }
}
