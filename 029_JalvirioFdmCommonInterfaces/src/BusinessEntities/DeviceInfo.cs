using System;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    /// <summary>
    /// Contains all device information
    /// </summary>
    public class DeviceInfo: IEquatable<DeviceInfo>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInfo"/> class.
        /// </summary>
        public DeviceInfo()
        {
            ResolveDuplicateDeviceConflict = DuplicateDeviceBehavior.AssignDataToExistingDevice;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInfo"/> class with a device object.
        /// </summary>
        /// <param name="device">The device object from which to fill this DeviceInfo with values.</param>
        public DeviceInfo(IDevice device) : this()
        {
            DataIntegrity = device.DataIntegrity;
            DeviceType = device.DeviceType;
            Subtype = device.Subtype;
            OnlineSetting = device.CommunicationSetting;
            Name = device.Name ?? string.Empty;
            SerialNumber = device.SerialNumber ?? string.Empty;
            VersionNumber = device.VersionNumber ?? string.Empty;
            OrderCode = device.OrderCode ?? string.Empty;
            OrderIdent = device.OrderIdent ?? string.Empty;
            ProgramInformation = device.ProgramInformation ?? string.Empty;
            EnpVersion = device.EnpVersion ?? string.Empty;
            ManufacturerIdent = device.ManufacturerIdent;
            Status = device.Status;
            HumanReadableDeviceName = device.HumanReadableDeviceName;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        public string HumanReadableDeviceName { get; set; }

        /// <summary>
        /// Gets or sets the name of the import source.
        /// </summary>
        /// <value>The name of the plant.</value>
        public string PlantNodeName { get; set; }
        /// <summary>
        /// Gets or sets the type of the device.
        /// </summary>
        /// <value>The type of the device.</value>
        public DeviceType DeviceType { get; set; }
        /// <summary>
        /// Gets or sets the sub type.
        /// </summary>
        /// <value>The sub type.</value>
        public short Subtype { get; set; }
        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>The serial number.</value>
        public string SerialNumber { get; set; }
        /// <summary>
        /// Gets or sets the version number.
        /// </summary>
        /// <value>The version number.</value>
        public string VersionNumber { get; set; }
        public DataIntegrityType DataIntegrity { get; set; }
        /// <summary>
        /// Gets or sets the online setting.
        /// </summary>
        /// <value>The online setting.</value>
        public IOnlineCommunicationSetting OnlineSetting { get; set; }
        public string OrderCode { get; set; }
        public string OrderIdent { get; set; }
        public string ProgramInformation { get; set; }
        public string EnpVersion { get; set; }
        public int ManufacturerIdent { get; set; }
        public DeviceStatus Status { get; set; }

        public DuplicateDeviceBehavior ResolveDuplicateDeviceConflict { get; set; }

        public long? ExistingDeviceDatabaseId { get; set; }

        public bool Equals(DeviceInfo other)
        {
            if (other == null)
            {
                return false;
            }

            if (Name == other.Name &&
                PlantNodeName == other.PlantNodeName &&
                DeviceType == other.DeviceType &&
                Subtype == other.Subtype &&
                SerialNumber == other.SerialNumber && 
                VersionNumber == other.VersionNumber &&
                DataIntegrity == other.DataIntegrity &&
                object.Equals(OnlineSetting, other.OnlineSetting) &&
                OrderCode == other.OrderCode &&
                OrderIdent == other.OrderIdent &&
                ProgramInformation == other.ProgramInformation &&
                EnpVersion == other.EnpVersion &&
                ManufacturerIdent == other.ManufacturerIdent &&
                Status == other.Status &&
                HumanReadableDeviceName == other.HumanReadableDeviceName &&
                ResolveDuplicateDeviceConflict == other.ResolveDuplicateDeviceConflict &&
                ExistingDeviceDatabaseId == other.ExistingDeviceDatabaseId)
            {
                return true;
            }
            return false;
        }
    }
}
