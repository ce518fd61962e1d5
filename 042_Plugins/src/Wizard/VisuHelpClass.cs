/*
 * Turns stored device and data-server records into the objects the live-data layer and option
 * service use. CreateLiveDevice builds a LiveDevice and picks a TCP, USB or serial setting from
 * the device's communication type. It relies on ToDeviceTypes to map the device type.
 * GetDataServerSettings reads the data-server records from the database and returns the one
 * matching the host and port saved in the options. When there is no such match, SaveHighestSetting
 * picks the record with the largest Id and writes it back to the options.
 */
using System;
using Jalvirio.Fdm.LiveDataInterfaces;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.Exceptions;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard
{
    using Jalvirio.Fdm.Common.Interfaces;

    public static class VisuHelpClass
    {
        public static ILiveDevice CreateLiveDevice(Common.Interfaces.BusinessEntities.IDevice device, IPlantNode devicePlantNode)
        {
            if (device == null)
                throw new ArgumentNullException("device");

            // The plant node's name, when a node is given, replaces the device's own name as the
            // display name.
            string name = device.Name;
            if (devicePlantNode != null)
            {
                name = devicePlantNode.Name;
            }

            LiveDevice liveDevice = new LiveDevice(device.DatabaseId, ToDeviceTypes(device.DeviceType), name,
                                                   device.SerialNumber);
            var communication = device.CommunicationSetting;
            // A communication type with no case here, or a case whose guard fails, leaves
            // Communication as LiveDevice set it.
            switch (communication.CommunicationType)
            {
                case Common.Interfaces.Enums.OnlineCommunicationType.Ethernet:
                    // Without a port no TCP setting is built, because the port is needed for the
                    // address.
                    if (communication.EthernetPort.HasValue)
                        liveDevice.Communication = new LiveTcpComSettings(communication.EthernetServerAddress,
                                                                          (ushort)communication.EthernetPort.Value,
                                                                          communication.DeviceAddress);
                    break;
                case Common.Interfaces.Enums.OnlineCommunicationType.Opc:
                    // The setting is built only when EthernetPort has a value, but the port used
                    // is OpcPort, or 8002 when OpcPort is null. The device address is passed as 0.
                    if (communication.EthernetPort.HasValue)
                        liveDevice.Communication = new LiveTcpComSettings(communication.EthernetServerAddress,
                                                                          communication.OpcPort ?? 8002,
                                                                          0);
                    break;
                case Common.Interfaces.Enums.OnlineCommunicationType.LegacyUsb:
                    liveDevice.Communication = new LiveUsbComSettings(communication.DeviceAddress);
                    break;
                case Common.Interfaces.Enums.OnlineCommunicationType.Usb:
                    liveDevice.Communication = new LiveUsbComSettings(communication.DeviceTag, communication.DeviceSerialNumber);
                    break;
                case Common.Interfaces.Enums.OnlineCommunicationType.LegacySerial:
                    // A port name that PortNameToNumber cannot convert returns -1, and then no
                    // serial setting is made. This serial type always uses a fixed baud rate of
                    // 115200 instead of the stored one.
                    int legacyPortNumber = Common.BusinessEntities.OnlineCommunicationSetting.PortNameToNumber(communication.SerialPortName);
                    if (legacyPortNumber != -1)
                        liveDevice.Communication = new LiveSerialComSettings(legacyPortNumber, 115200,
                                                                   communication.DeviceAddress);
                    break;
                case Common.Interfaces.Enums.OnlineCommunicationType.SerialModbusRtu:
                    int portNumber = Common.BusinessEntities.OnlineCommunicationSetting.PortNameToNumber(communication.SerialPortName);
                    // Both a parsed port and a stored baud rate are needed. The device address is
                    // passed as 0 here, unlike the Serial case below.
                    if (portNumber != -1 && communication.SerialBaudRate.HasValue)
                        liveDevice.Communication = new LiveSerialComSettings(portNumber, communication.SerialBaudRate.Value, 0);
                    break;
                case Common.Interfaces.Enums.OnlineCommunicationType.Serial:
                    int portNumber2 = Common.BusinessEntities.OnlineCommunicationSetting.PortNameToNumber(communication.SerialPortName);
                    if (portNumber2 != -1 && communication.SerialBaudRate.HasValue)
                        liveDevice.Communication = new LiveSerialComSettings(portNumber2, communication.SerialBaudRate.Value,
                                                                   communication.DeviceAddress);
                    break;
            }

            return liveDevice;

        }

        public static DeviceTypes ToDeviceTypes(Common.Interfaces.Enums.DeviceType type)
        {
            // Device types with no case, including any added to the enum later, map to
            // DeviceTypes.Unknown instead of throwing.
            switch (type)
            {
                case Common.Interfaces.Enums.DeviceType.Rfx400:
                    return DeviceTypes.Rfx400;

                case Common.Interfaces.Enums.DeviceType.RX30:
                    return DeviceTypes.Rx30;

                case Common.Interfaces.Enums.DeviceType.EC30:
                    return DeviceTypes.Ec30;

                case Common.Interfaces.Enums.DeviceType.Air6A:
                    return DeviceTypes.Air6A;

                case Common.Interfaces.Enums.DeviceType.URR:
                    return DeviceTypes.Urr;

                default:
                    return DeviceTypes.Unknown;
            }
        }

        /// <summary>
        /// Gets the valid data server from database.
        /// By default the valid host with the highest id is used. The host saved in <see cref="IOptionService.DataServerHostName"/>
        /// has higher priority. If it is not valid, the one with the highest id is used.
        /// </summary>
        public static IAutomaticDataServerSettings GetDataServerSettings(IOptionService optionService,
            IDatabaseService databaseService)
        {
            try
            {
                IList<IAutomaticDataServerSettings> settings = databaseService.AutomaticDatabaseLayer.GetDataServerSettings();
                // When no host has been saved yet, the highest-Id record becomes the saved choice.
                // If there are no records, the loop below finds nothing and the method returns
                // null.
                if (string.IsNullOrEmpty(optionService.DataServerHostName) && settings.Count > 0)
                {
                    // first automatic settings. set it and it will be the starting point for the next login
                    return SaveHighestSetting(optionService, settings);
                }

                // existing setting is available. Use it and check if it's also existing in the database.
                foreach (IAutomaticDataServerSettings setting in settings)
                {
                    // A match needs the host name, ignoring case, and the port to be equal. A host
                    // saved without its port does not match.
                    if (string.Equals(setting.HostName, optionService.DataServerHostName, StringComparison.OrdinalIgnoreCase) &&
                        setting.Port == optionService.DataServerPort)
                    {
                        return setting;
                    }
                }

                if (settings.Count > 0)
                {
                    // cannot find existing setting. use the one with the highest id.
                    return SaveHighestSetting(optionService, settings);
                }
                // An empty result list gives null, and the saved options stay as they are.
                return null;
            }
            catch (DatabaseException)
            {
            }

            // A DatabaseException is swallowed and also gives null, so callers cannot tell a
            // database failure from an empty table.
            return null;
        }

        private static IAutomaticDataServerSettings SaveHighestSetting(IOptionService optionService,
            IList<IAutomaticDataServerSettings> settings)
        {
            IAutomaticDataServerSettings highestSetting = null;
            // For Ids 3, 7 and 5 the loop keeps 3, then 7, then leaves 7. The strict less-than
            // keeps the first of several equal Ids.
            foreach (IAutomaticDataServerSettings setting in settings)
            {
                if (highestSetting == null)
                {
                    highestSetting = setting;
                }
                else if (highestSetting.Id < setting.Id)
                {
                    highestSetting = setting;
                }
            }

            if (highestSetting != null)
            {
                optionService.DataServerHostName = highestSetting.HostName;
                // Convert.ToUInt16 throws OverflowException for a port outside 0 to 65535. The
                // catch above handles only DatabaseException, so this exception reaches the
                // caller.
                optionService.DataServerPort = System.Convert.ToUInt16(highestSetting.Port);
                optionService.Save();
            }

            return highestSetting;
        }
    }
}
