/*
 * Answers capability questions about device connections as fixed lookup tables. It tells whether
 * an online communication type is one of the CDI kinds, which connection types allow CDI readout
 * or deletion of device data, which online communication types and memory sources a connection
 * type offers, and which device types allow memory-card readout. Each method is a self-contained
 * switch with no shared state, so they can be called in any order. The methods that return lists
 * build a new list on each call, so a caller may change it without touching later results. Values
 * a switch does not name fall to a default of false, an empty list, or a list holding only None.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Devices
{
    using System;
    using System.Collections.Generic;

    using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;

    public static class DeviceCommunicationInfo
    {
        /// <summary>
        /// Only these five values count as CDI; every other value, including CdiEthernet, CdiUsb,
        /// CdiModem and SeriallineCdi, returns false.
        /// </summary>
        public static bool IsCdiCommunicationType(OnlineCommunicationType onlineCommunicationType)
        {
            switch (onlineCommunicationType)
            {
                case OnlineCommunicationType.CdiCdma:
                case OnlineCommunicationType.CdiSms:
                case OnlineCommunicationType.CdiGsm:
                case OnlineCommunicationType.CdiSatellite:
                case OnlineCommunicationType.CdiIridium:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// The eight types listed here are exactly those whose list from
        /// RetrieveSupportedCommunicationTypes holds a value that IsCdiCommunicationType accepts.
        /// Editing one table without the other breaks that match.
        /// </summary>
        public static bool SupportsCdiReadout(DeviceCommunicationType deviceCommunicationType)
        {
            switch (deviceCommunicationType)
            {
                case DeviceCommunicationType.UsbLogSet:
                case DeviceCommunicationType.AdccpSet:
                case DeviceCommunicationType.CdmaModem:
                case DeviceCommunicationType.Rs485Gateway:
                case DeviceCommunicationType.BlueTooth:
                case DeviceCommunicationType.UsbPhysical:
                case DeviceCommunicationType.UsbCdmaModem:
                case DeviceCommunicationType.UsbGsmModem:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// The seven types listed here are exactly those whose supported list offers Ehip and Hart.
        /// None of them supports CDI readout, so this set and the CDI readout set do not overlap.
        /// </summary>
        public static bool SupportsDeviceDataDeletion(DeviceCommunicationType deviceCommunicationType)
        {
            switch (deviceCommunicationType)
            {
                case DeviceCommunicationType.Rs232Cable:
                case DeviceCommunicationType.OpticalCable:
                case DeviceCommunicationType.Rs232Modem:
                case DeviceCommunicationType.MmcCard:
                case DeviceCommunicationType.SdCard:
                case DeviceCommunicationType.CfCard:
                case DeviceCommunicationType.CompactFlashCard:
                    return true;

                default:
                    return false;
            }
        }

        public static IList<OnlineCommunicationType> RetrieveSupportedCommunicationTypes(
            DeviceCommunicationType deviceCommunicationType)
        {
            // A new list per call. Every branch adds None first, so the result is never empty and
            // None is always at index 0.
            var supportedCommunicationTypes = new List<OnlineCommunicationType>();

            switch (deviceCommunicationType)
            {
                // The serial cable adds Modbus to the common None, Auto, Ehip and Hart set.
                case DeviceCommunicationType.Rs232Cable:
                    supportedCommunicationTypes.Add(OnlineCommunicationType.None);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.Auto);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.Ehip);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.Hart);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.Modbus);
                    break;
                // The optical cable adds EhipIrLogger instead of Modbus.
                case DeviceCommunicationType.OpticalCable:
                    supportedCommunicationTypes.Add(OnlineCommunicationType.None);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.Auto);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.Ehip);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.Hart);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.EhipIrLogger);
                    break;
                case DeviceCommunicationType.Rs232Modem:
                case DeviceCommunicationType.MmcCard:
                case DeviceCommunicationType.SdCard:
                case DeviceCommunicationType.CfCard:
                case DeviceCommunicationType.CompactFlashCard:
                    supportedCommunicationTypes.Add(OnlineCommunicationType.None);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.Auto);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.Ehip);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.Hart);
                    break;
                // The two CDMA modem types offer four CDI kinds, the widest CDI set in this
                // method. CdiIridium, though accepted by IsCdiCommunicationType, appears in no
                // list here.
                case DeviceCommunicationType.CdmaModem:
                case DeviceCommunicationType.UsbCdmaModem:
                    supportedCommunicationTypes.Add(OnlineCommunicationType.None);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.CdiCdma);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.CdiSms);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.CdiGsm);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.CdiSatellite);
                    break;
                // The log set and ADCCP set offer only the CDMA and SMS kinds.
                case DeviceCommunicationType.UsbLogSet:
                case DeviceCommunicationType.AdccpSet:
                    supportedCommunicationTypes.Add(OnlineCommunicationType.None);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.CdiCdma);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.CdiSms);
                    break;
                // UsbPhysical offers GSM only, while the group below adds SMS.
                case DeviceCommunicationType.UsbPhysical:
                    supportedCommunicationTypes.Add(OnlineCommunicationType.None);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.CdiGsm);
                    break;
                case DeviceCommunicationType.BlueTooth:
                case DeviceCommunicationType.UsbGsmModem:
                case DeviceCommunicationType.Rs485Gateway:
                    supportedCommunicationTypes.Add(OnlineCommunicationType.None);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.CdiGsm);
                    supportedCommunicationTypes.Add(OnlineCommunicationType.CdiSms);
                    break;
                // A network server offers nothing beyond None, the same result the default branch
                // gives.
                case DeviceCommunicationType.NetworkServer:
                    supportedCommunicationTypes.Add(OnlineCommunicationType.None);
                    break;
                // This product's devices, by the communications their device access clients take; Unknown is the type
                // that the automatic device detection finds.
                case DeviceCommunicationType.Unknown:
                    supportedCommunicationTypes.AddRange(new[] { OnlineCommunicationType.None, OnlineCommunicationType.Ethernet, OnlineCommunicationType.SeriallineAuto, OnlineCommunicationType.UsbComplete });
                    break;
                // MemographM and EcographT differ from the group below only by UsbComplete.
                case DeviceCommunicationType.MemographM:
                case DeviceCommunicationType.EcographT:
                    supportedCommunicationTypes.AddRange(new[] { OnlineCommunicationType.None, OnlineCommunicationType.Ethernet, OnlineCommunicationType.Serialline, OnlineCommunicationType.UsbComplete, OnlineCommunicationType.Modem });
                    break;
                case DeviceCommunicationType.Ecograph:
                case DeviceCommunicationType.EcographA:
                case DeviceCommunicationType.EcographC:
                case DeviceCommunicationType.Memograph:
                case DeviceCommunicationType.MemographS:
                    supportedCommunicationTypes.AddRange(new[] { OnlineCommunicationType.None, OnlineCommunicationType.Ethernet, OnlineCommunicationType.Serialline, OnlineCommunicationType.Modem });
                    break;
                // These two use the CDI variants of Ethernet, serial line, USB and modem.
                case DeviceCommunicationType.EcographTRsg35:
                case DeviceCommunicationType.MemographMRsg45:
                    supportedCommunicationTypes.AddRange(new[] { OnlineCommunicationType.None, OnlineCommunicationType.CdiEthernet, OnlineCommunicationType.SeriallineCdi, OnlineCommunicationType.CdiUsb, OnlineCommunicationType.CdiModem });
                    break;
                // These four use CDI Ethernet and CDI serial line only.
                case DeviceCommunicationType.LiquilineCm44:
                case DeviceCommunicationType.Liquistation:
                case DeviceCommunicationType.Liquiport:
                case DeviceCommunicationType.LiquilineSystemCa80:
                    supportedCommunicationTypes.AddRange(new[] { OnlineCommunicationType.None, OnlineCommunicationType.CdiEthernet, OnlineCommunicationType.SeriallineCdi });
                    break;
                // Any unlisted type, for example CradleCable, gets a list holding only None.
                default:
                    supportedCommunicationTypes.Add(OnlineCommunicationType.None);
                    break;
            }

            return supportedCommunicationTypes;
        }

        /// <summary>
        /// Returns a new list per call, so callers can change it freely. Among this class's
        /// switches, CradleCable is named only here, where it gets both sources.
        /// </summary>
        public static IList<DeviceMemorySource> GetMemorySources(DeviceCommunicationType communicationType)
        {
            switch (communicationType)
            {
                case DeviceCommunicationType.Rs232Cable:
                case DeviceCommunicationType.OpticalCable:
                case DeviceCommunicationType.CdmaModem:
                case DeviceCommunicationType.UsbCdmaModem:
                case DeviceCommunicationType.CradleCable:
                    return new List<DeviceMemorySource> { DeviceMemorySource.Memory, DeviceMemorySource.FileSystem };
                case DeviceCommunicationType.UsbLogSet:
                case DeviceCommunicationType.AdccpSet:
                case DeviceCommunicationType.Rs232Modem:
                case DeviceCommunicationType.MmcCard:
                case DeviceCommunicationType.SdCard:
                case DeviceCommunicationType.CfCard:
                case DeviceCommunicationType.CompactFlashCard:
                case DeviceCommunicationType.BlueTooth:
                case DeviceCommunicationType.Rs485Gateway:
                case DeviceCommunicationType.UsbPhysical:
                case DeviceCommunicationType.UsbGsmModem:
                    return new List<DeviceMemorySource> { DeviceMemorySource.Memory };
                // Adccp and NetworkServer are named but get the same empty list as the default
                // branch.
                case DeviceCommunicationType.Adccp:
                case DeviceCommunicationType.NetworkServer:
                    return new List<DeviceMemorySource>();
                default:
                    return new List<DeviceMemorySource>();
            }
        }

        /// <summary>
        /// Keyed by device type, not connection type. The four types here also get unrestricted
        /// access under the Pro licenses in DeviceLicenseInfo.DeviceAccessLevel.
        /// </summary>
        public static bool SupportsMemoryCardReadout(DeviceType deviceType)
        {
            switch (deviceType)
            {
                case DeviceType.EhipEasyGo:
                case DeviceType.Ehip3:
                case DeviceType.MicroLogGo:
                case DeviceType.MicroLog3:
                    return true;
                default:
                    return false;
            }
        }
    }
}
