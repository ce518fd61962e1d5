/*
 * Translates device identifiers between the device access framework and FDM's own enums, as
 * extension methods. A framework device key maps to a DeviceType. A key plus a subtype maps to a
 * DeviceCommunicationType: DataManagerCompact and the Liquiline family are decided directly, and
 * every other key goes through the DeviceType mapping and then the private reverse table. A
 * DeviceCommunicationType maps back to a DeviceType. Any value without a case falls through to the
 * None member of the target enum.
 */
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.BusinessEntities.Devices
{
    /// <summary>
    /// Maps the device keys of the device access framework to the device types and communication types of FDM.
    /// </summary>
    public static class DeviceTypeConversion
    {
        /// <summary>The FDM device type of a device access framework device key.</summary>
        public static DeviceType MapDeviceType(this DeviceClientBase.DeviceTypeKeys deviceTypeKey)
        {
            // Each case pairs a framework key with the FDM type of the same name; the RSG35 and
            // RSG45 keys differ only in spelling.
            switch (deviceTypeKey)
            {
                case DeviceClientBase.DeviceTypeKeys.EcographT: return DeviceType.EcographT;
                case DeviceClientBase.DeviceTypeKeys.MemographM: return DeviceType.MemographM;
                case DeviceClientBase.DeviceTypeKeys.DataManagerCompact: return DeviceType.DataManagerCompact;
                case DeviceClientBase.DeviceTypeKeys.WelnevanLiquilineDevice: return DeviceType.WelnevanLiquilineDevice;
                case DeviceClientBase.DeviceTypeKeys.Ecograph: return DeviceType.Ecograph;
                case DeviceClientBase.DeviceTypeKeys.EcographA: return DeviceType.EcographA;
                case DeviceClientBase.DeviceTypeKeys.EcographC: return DeviceType.EcographC;
                case DeviceClientBase.DeviceTypeKeys.Memograph: return DeviceType.Memograph;
                case DeviceClientBase.DeviceTypeKeys.MemographS: return DeviceType.MemographS;
                case DeviceClientBase.DeviceTypeKeys.EcographT_RSG35: return DeviceType.EcographTRsg35;
                case DeviceClientBase.DeviceTypeKeys.MemographM_RSG45: return DeviceType.MemographMRsg45;
                // A key without a case gives None rather than an exception.
                default: return DeviceType.None;
            }
        }

        /// <summary>The communication type of a device access framework device key and subtype.</summary>
        public static DeviceCommunicationType MapDeviceCommunicationType(this DeviceClientBase.DeviceTypeKeys deviceTypeKey,
                                                                         DeviceClientBase.DeviceSubTypeKeys subTypeKey)
        {
            // The subtype only matters for the Liquiline key; for every other key it is ignored.
            switch (deviceTypeKey)
            {
                case DeviceClientBase.DeviceTypeKeys.DataManagerCompact:
                    // DataManagerCompact always gives Dph here, never Dph24, although both map
                    // back to DataManagerCompact below.
                    return DeviceCommunicationType.Dph;
                case DeviceClientBase.DeviceTypeKeys.WelnevanLiquilineDevice:
                    switch (subTypeKey)
                    {
                        case DeviceClientBase.DeviceSubTypeKeys.LiquilineCM44: return DeviceCommunicationType.LiquilineCm44;
                        case DeviceClientBase.DeviceSubTypeKeys.Liquistation: return DeviceCommunicationType.Liquistation;
                        case DeviceClientBase.DeviceSubTypeKeys.LiquiPort: return DeviceCommunicationType.Liquiport;
                        case DeviceClientBase.DeviceSubTypeKeys.LiquisystemCA80: return DeviceCommunicationType.LiquilineSystemCa80;
                        // A Liquiline key with an unlisted subtype still gets a Liquiline
                        // communication type, which maps back to WelnevanLiquilineDevice.
                        default: return DeviceCommunicationType.DeprecatedWelnevanLiquiline;
                    }
                default:
                    // Two steps, for example MemographS becomes DeviceType.MemographS and then
                    // DeviceCommunicationType.MemographS; a key that MapDeviceType turns into None
                    // ends as DeviceCommunicationType.None.
                    return ToCommunicationType(MapDeviceType(deviceTypeKey));
            }
        }

        /// <summary>The FDM device type of a communication type.</summary>
        public static DeviceType MapDeviceCommunicationType(this DeviceCommunicationType deviceCommunicationType)
        {
            // This overload shares its name with the one above but goes the other way and returns
            // a DeviceType; the receiver's type decides which one is called.
            switch (deviceCommunicationType)
            {
                case DeviceCommunicationType.MemographM: return DeviceType.MemographM;
                case DeviceCommunicationType.EcographT: return DeviceType.EcographT;
                // Imported and EngyCal are never produced by the key mappings above, so they occur
                // only in this direction.
                case DeviceCommunicationType.Imported: return DeviceType.Imported;
                case DeviceCommunicationType.Dph:
                case DeviceCommunicationType.Dph24: return DeviceType.DataManagerCompact;
                case DeviceCommunicationType.EngyCal: return DeviceType.EngyCal;
                case DeviceCommunicationType.DeprecatedWelnevanLiquiline:
                case DeviceCommunicationType.LiquilineCm44:
                case DeviceCommunicationType.Liquistation:
                case DeviceCommunicationType.Liquiport:
                // All five Liquiline communication types collapse into one device type, so the
                // subtype cannot be recovered from the result.
                case DeviceCommunicationType.LiquilineSystemCa80: return DeviceType.WelnevanLiquilineDevice;
                case DeviceCommunicationType.Ecograph: return DeviceType.Ecograph;
                case DeviceCommunicationType.EcographC: return DeviceType.EcographC;
                case DeviceCommunicationType.EcographA: return DeviceType.EcographA;
                case DeviceCommunicationType.Memograph: return DeviceType.Memograph;
                case DeviceCommunicationType.MemographS: return DeviceType.MemographS;
                case DeviceCommunicationType.EcographTRsg35: return DeviceType.EcographTRsg35;
                case DeviceCommunicationType.MemographMRsg45: return DeviceType.MemographMRsg45;
                default: return DeviceType.None;
            }
        }

        /// <summary>
        /// Reverse of MapDeviceType for keys that need no subtype; DataManagerCompact and
        /// WelnevanLiquilineDevice have no case because MapDeviceCommunicationType handles them
        /// before calling it.
        /// </summary>
        private static DeviceCommunicationType ToCommunicationType(DeviceType deviceType)
        {
            switch (deviceType)
            {
                case DeviceType.MemographM: return DeviceCommunicationType.MemographM;
                case DeviceType.EcographT: return DeviceCommunicationType.EcographT;
                case DeviceType.Ecograph: return DeviceCommunicationType.Ecograph;
                case DeviceType.EcographA: return DeviceCommunicationType.EcographA;
                case DeviceType.EcographC: return DeviceCommunicationType.EcographC;
                case DeviceType.Memograph: return DeviceCommunicationType.Memograph;
                case DeviceType.MemographS: return DeviceCommunicationType.MemographS;
                case DeviceType.EcographTRsg35: return DeviceCommunicationType.EcographTRsg35;
                case DeviceType.MemographMRsg45: return DeviceCommunicationType.MemographMRsg45;
                // None, and any device type without a case, gives DeviceCommunicationType.None.
                default: return DeviceCommunicationType.None;
            }
        }
    }
}
