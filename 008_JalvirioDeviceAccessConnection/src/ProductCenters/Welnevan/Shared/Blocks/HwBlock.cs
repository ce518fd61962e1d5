using System;
using System.Text;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    /// <summary>
    /// Describes a hardware change block containing logbook information about the device and related modules and sensors.
    /// </summary>
    [Serializable]
    public class HwBlock : IHwBlock
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HwBlock()
        {
        }

        /// <summary>
        /// Constructor for deserialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected HwBlock(SerializationInfo info, StreamingContext context)
        {
            var version = info.GetByte("FdmVersionNumber");

            TimeStamp = info.GetDateTime("TimeStamp");
            DaylightSavingTime = info.GetBoolean("DaylightSavingTime");

            DeviceClass = info.GetUInt16("DeviceClass");
            HardwareId = info.GetString("HardwareId");
            HardwareVersion = info.GetUInt32("HardwareVersion");
            FirmwareVersion = info.GetUInt32("FirmwareVersion");
            SerialNumber = info.GetString("SerialNumber");
            Slot = info.GetByte("Slot");
            Port = info.GetByte("Port");
            Event = info.GetString("Event");

            if (version > 0)
            {
                DeviceClassDisplayName = info.GetString("DeviceClassDisplayName");
            }

            if (version > 1)
            {
                IsDeviceClassDisplayNameAvailable = info.GetBoolean("IsDeviceClassDisplayNameAvailable");
            }
        }

        #region Implementation of IHwBlock

        /// <summary>
        /// The time stamp of the configuration or measurement change.
        /// </summary>
        public DateTime TimeStamp { get; set; }
        /// <summary>
        /// Value indicating whether the time stamp refers to winter or summer time.
        /// </summary>
        public bool DaylightSavingTime { get; set; }

        /// <summary>
        /// Class number of the smart device.
        /// </summary>
        public ushort DeviceClass { get; set; }
        private string _deviceClassDisplayName = string.Empty;
        /// <summary>
        /// The name of the device class.
        /// </summary>
        public string DeviceClassDisplayName
        {
            get { return _deviceClassDisplayName; }
            set { _deviceClassDisplayName = value; }
        }
        /// <summary>
        /// Indicates whether the name of the device class is available or not
        /// </summary>
        public bool IsDeviceClassDisplayNameAvailable { get; set; }
        /// <summary>
        /// The hardware (parameter) ID of the module.
        /// </summary>
        public string HardwareId { get; set; }
        /// <summary>
        /// The hardware version number of the smart device.
        /// </summary>
        public uint HardwareVersion { get; set; }
        /// <summary>
        /// The firmware version number of the smart device. Contents of this element may be omitted if no firmware version number is available.
        /// </summary>
        public uint FirmwareVersion { get; set; }

        /// <summary>
        /// A value "True" indicates the Firmware version is available.
        /// </summary>
        public bool IsFirmwareVersionAvailable { get { return !(FirmwareVersion == uint.MaxValue); } }

	    /// <summary>
        /// The serial number of the smart device.
        /// </summary>
        public string SerialNumber { get; set; }
        /// <summary>
        /// The slot number of the module that is used. A value of 255 (0xFF) indicates that the slot number is not available. In this case no slot number should be displayed.
        /// </summary>
        public byte Slot { get; set; }

        /// <summary>
        /// A value "True" indicates the Slot is available.
        /// </summary>
        public bool IsSlotAvailable { get { return !(Slot == 0xff); } }

        /// <summary>
        /// The port number of the module that is used. A value of 255 (0xFF) indicates that the port number is not available. In this case no port number should be displayed.
        /// </summary>
        public byte Port { get; set; }

        /// <summary>
        /// A value "True" indicates the Port is available.
        /// </summary>
        public bool IsPortAvailable { get { return !(Port == 0xff); } }

        /// <summary>
        /// Defines whether the inserted (arrived) or removed (passed) module is the master or the connected module. This element should always be present.
        /// </summary>
        public string Event { get; set; }

        #endregion

        #region Implementation of ISerializable

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param><param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
        /// <exception cref="ArgumentNullException">If the <paramref name="info"/> parameter is a null reference.</exception>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("FdmVersionNumber", FdmVersionNumber);



            info.AddValue("TimeStamp", TimeStamp);
            info.AddValue("DaylightSavingTime", DaylightSavingTime);
            info.AddValue("DeviceClass", DeviceClass);
            info.AddValue("HardwareId", HardwareId);
            info.AddValue("HardwareVersion", HardwareVersion);
            info.AddValue("FirmwareVersion", FirmwareVersion);
            info.AddValue("SerialNumber", SerialNumber);
            info.AddValue("Slot", Slot);
            info.AddValue("Port", Port);
            info.AddValue("Event", Event);
            info.AddValue("DeviceClassDisplayName", DeviceClassDisplayName);
            info.AddValue("IsDeviceClassDisplayNameAvailable", IsDeviceClassDisplayNameAvailable);
        }

        private const byte FdmVersionNumber = 2; 

        #endregion
    }
}
