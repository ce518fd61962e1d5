/*
 * Describes one online connection to a device: its communication type, address and client
 * identifier, the parameters for Ethernet, serial and modem links, time-zone and summertime
 * settings, and text summaries. IEquatable makes comparing two settings part of the contract.
 */
using System;
using System.IO.Ports;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.DeviceAccessService
{
    public interface IOnlineCommunicationSetting : IEquatable<IOnlineCommunicationSetting>
    {
        OnlineCommunicationType CommunicationType { get; }

        /// <summary>
        /// Settings and DataBlock are the only writable strings; the transport-specific properties
        /// are read-only.
        /// </summary>
        string Settings { get; set; }

        byte DeviceAddress { get; }

        DeviceCommunicationType DeviceCommunicationType { get; }

        int ClientIdentifier { get; }

        String EthernetServerAddress { get; }

        /// <summary>
        /// Nullable, so the contract allows a port to be absent.
        /// </summary>
        Int32? EthernetPort { get; }

        String SerialPortName { get; }

        Int32? SerialBaudRate { get; }

        Int32? SerialDataBits { get; }

        Parity? SerialParity { get; }

        StopBits? SerialStopBits { get; }

        Int32? SerialReadTimeOut { get; }

        String ModemCallNumber { get; }

        String ModemDialingPrefix { get; }

        ModemDialMode? ModemDialMode { get; }

        String ModemInitCommand { get; }

        Int32? ModemConnectWaitTimeOut { get; }

        string DataBlock { get; set; }

        string DeviceSerialNumber { get; }

        string DeviceTag { get; }

        /// <summary>
        /// The time fields below can be set, unlike most connection properties.
        /// </summary>
        TimeSetting TimeSetting { get; set; }

        int TimeZone { get; set; }

        DateTime BeginSummertime { get; set; }

        DateTime BeginWintertime { get; set; }

        UInt16? OpcPort { get; }

        /// <summary>
        /// Two text forms of the settings; only the second is named as English.
        /// </summary>
        string HumanReadableSettings { get; }

        string EnglishHumanReadableSettings { get; }
    }
}
