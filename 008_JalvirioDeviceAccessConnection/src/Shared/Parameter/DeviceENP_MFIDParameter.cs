using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.DeviceAccess.Communication.CDI;

namespace Jalvirio.DeviceAccess.Connection.Shared.Parameter
{
    /// <summary>
    /// Class for manufacturer id parameter.
    /// </summary>
    public class DeviceENP_MFIDParameter : DeviceParameterBase
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new DeviceENP_MFIDParameter instance.
        /// </summary>
        /// <param name="communication">CDI communcation object to use to access the device parameter.</param>
        public DeviceENP_MFIDParameter(CDICommunicationBase communication)
            : base(communication, Info)
        {
        }

        /// <summary>
        /// Initializes a new DeviceENP_MFIDParameter instance.
        /// </summary>
        /// <param name="value">Manufacturer id.</param>
        public DeviceENP_MFIDParameter(byte[] value) : base(value)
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
        /// Gets Manufatory Id.
        /// </summary>
        public virtual ushort ManufactoryId
        {
            get
            {
                if (!this.IsValid)
                {
                    return 0;
                }

                return this.Value<ushort>();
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
                    ParamId = (ushort)22,
                };
            }
        }

        #endregion Internal Properties
    }
}
