/*
 * Decodes an 11-byte CDI identification stream into read-only properties and attaches a
 * caller-supplied tag and serial number; ModuleFamily is not read from the stream and stays
 * publicly settable.
 */
namespace Jalvirio.DeviceAccess.Communication.CDI.Detection
{
    public class CDIDeviceIdentity
    {
        public const short IdentStreamLength = 11;

        public CDIDeviceIdentity(byte[] identStream)
            : this(identStream, string.Empty, string.Empty)
        {
        }


        public CDIDeviceIdentity(byte[] identStream, string tag, string serialNumber)
        {
            // A null or wrongly sized stream makes the constructor return early, leaving every
            // property, tag and serial number included, at its default value.
            if (identStream == null || identStream.Length != IdentStreamLength)
            {
                return;
            }

            ushort moduleId = System.BitConverter.ToUInt16(identStream, 0);
            // Ids that CDIModuleIds does not define fall back to None rather than becoming an
            // undefined enum value.
            if (System.Enum.IsDefined(typeof(CDIModuleIds), (int) moduleId))
            {
                ModuleId = (CDIModuleIds)System.Enum.Parse(typeof(CDIModuleIds), moduleId.ToString());
            }
            else
            {
                ModuleId = CDIModuleIds.None;
            }

            FieldBusType = identStream[2];
            // Stream layout: bytes 0-1 module id, 2 fieldbus type, 3-6 firmware version, 7-8 max
            // length, 9 protocol version, 10 supported commands; multi-byte fields use the
            // machine's byte order.
            ModuleFirmwareVersion = System.BitConverter.ToUInt32(identStream, 3);
            CDIMaxLength = System.BitConverter.ToUInt16(identStream, 7);
            CDIProtocolVersion = identStream[9];
            CDISupportedCommands = identStream[10];
            Tag = tag;
            SerialNumber = serialNumber;
        }


        public string SerialNumber { get; private set; }

        public string Tag { get; private set; }

        public CDIModuleIds ModuleId { get; private set; }

        public CDIModuleFamily ModuleFamily { get; set; }

        public byte FieldBusType { get; private set; }

        public uint ModuleFirmwareVersion { get; private set; }

        public ushort CDIMaxLength { get; private set; }

        public byte CDIProtocolVersion { get; private set; }

        public byte CDISupportedCommands { get; private set; }
    }
}
