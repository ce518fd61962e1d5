/*
 * Holds a device start block's header values (format version, logbook type, size, identifiers and
 * firmware data) as settable properties and carries them through .NET's ISerializable mechanism.
 * GetObjectData writes a format version byte and then each property under a string key, and the
 * deserializing constructor reads the same keys back, so both lists must use identical key names
 * and types.
 */
using System;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
    /// <summary>
    /// With both the attribute and ISerializable, a formatter calls GetObjectData to save and the
    /// (info, context) constructor to restore, instead of copying fields automatically.
    /// </summary>
    [Serializable]
    public class StartBlock : IStartBlock, ISerializable
    {
        #region Fields

        /// <summary>
        /// Version number of serialization format for de-/serializing via <see cref="ISerializable"/>.
        /// </summary>
        private const byte FdmVersionNumber = (byte)0;

        #endregion Fields

        #region Ctors

        /// <summary>
        /// All properties keep their defaults: zero for numbers and the enum, null for strings.
        /// </summary>
        public StartBlock()
        {
        }

        /// <summary>
        /// Each key must exist in info; SerializationInfo throws SerializationException when a
        /// requested name is missing.
        /// </summary>
        public StartBlock(SerializationInfo info, StreamingContext context)
        {
            // The stored format version is read, but its value is not used.
            info.GetByte("FdmVersionNumber");
            Version = info.GetUInt16("Version");
            // GetValue returns object, so the result is cast back to the enum.
            LogbookType = (LogbookType)info.GetValue("LogbookType", typeof(LogbookType));
            Size = info.GetUInt32("Size");
            SerialNumber = info.GetString("SerialNumber");
            OrderNumber = info.GetString("OrderNumber");
            OrderIdent = info.GetString("OrderIdent");
            FirmwareVersion = info.GetUInt32("FirmwareVersion");
            FirmwareBuildNumber = info.GetUInt16("FirmwareBuildNumber");
            EnpVersion = info.GetString("EnpVersion");
            DeviceTag = info.GetString("DeviceTag");
            DeviceName = info.GetString("DeviceName");
            ManufacturerId = info.GetUInt16("ManufacturerId");
            HumanReadableName = info.GetString("HumanReadableName");
        }

        #endregion Ctors

        /// <summary>
        /// Adding a property means writing it here and reading it in the constructor under the same
        /// key.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // the serialization format version number
            info.AddValue("FdmVersionNumber", FdmVersionNumber);

            // Values are looked up by name, so the order of these calls does not matter.
            info.AddValue("Version", Version);
            info.AddValue("LogbookType", LogbookType);
            info.AddValue("Size", Size);
            info.AddValue("SerialNumber", SerialNumber);
            info.AddValue("OrderNumber", OrderNumber);
            info.AddValue("OrderIdent", OrderIdent);
            info.AddValue("FirmwareVersion", FirmwareVersion);
            info.AddValue("FirmwareBuildNumber", FirmwareBuildNumber);
            info.AddValue("EnpVersion", EnpVersion);
            info.AddValue("DeviceTag", DeviceTag);
            info.AddValue("DeviceName", DeviceName);
            info.AddValue("ManufacturerId", ManufacturerId);
            info.AddValue("HumanReadableName", HumanReadableName);
        }

        public ushort Version { get; set; }
        public LogbookType LogbookType { get; set; }
        public uint Size { get; set; }
        public string SerialNumber { get; set; }
        public string OrderNumber { get; set; }
        public string OrderIdent { get; set; }
        public uint FirmwareVersion { get; set; }
        public ushort FirmwareBuildNumber { get; set; }
        public string EnpVersion { get; set; }
        public string DeviceTag { get; set; }
        public string DeviceName { get; set; }
        public ushort ManufacturerId { get; set; }
        public string HumanReadableName { get; set; }
    }
}
