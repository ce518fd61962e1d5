using System;
using System.IO.Ports;
using System.Xml.Serialization;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;

namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
  /// <summary>
  /// <see cref="IOnlineCommunicationSetting"/> mapping to db tables.
  /// </summary>
  /// <remarks>
  /// Needed because <see cref="FdmDbAutomaticComSettings"/> consists of table
  /// structures which are serialized because they are not possible to serialize in one row.
  /// </remarks>
  public sealed class FdmDbAutomaticComSettings : IComparable<FdmDbAutomaticComSettings>
  {
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="FdmDbAutomaticComSettings"/> class.
    /// </summary>
    public FdmDbAutomaticComSettings()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FdmDbAutomaticComSettings"/> class.
    /// </summary>
    /// <param name="ocs">The ocs.</param>
    public FdmDbAutomaticComSettings(IOnlineCommunicationSetting ocs)
    {
      if (ocs == null)
      {
        throw new ArgumentException("FdmDbAutomaticComSettings Invalid Argument.");
      }

      DeviceAddress = ocs.DeviceAddress;
      EthernetAddress = ocs.EthernetServerAddress;
      EthernetPort = !ocs.EthernetPort.HasValue ? -1 : ocs.EthernetPort.Value;
      ModemCallNumber = ocs.ModemCallNumber;
      ModemConnectWaitTimeOut = !ocs.ModemConnectWaitTimeOut.HasValue ? -1 : ocs.ModemConnectWaitTimeOut.Value;
      ModemDialMode = !ocs.ModemDialMode.HasValue
                        ? DialModes.None
                        : (DialModes)Enum.Parse(typeof(DialModes), ocs.ModemDialMode.ToString());
      ModemInitCommand = ocs.ModemInitCommand;
      ClientId = (FdmDatabaseAdapter.ClientIds)Enum.Parse(typeof(FdmDatabaseAdapter.ClientIds), ocs.ClientIdentifier.ToString());
      Protocol = (CommunicationProtocol) Enum.Parse(typeof(CommunicationProtocol), ocs.CommunicationType.ToString());
      SerialBaudRate = !ocs.SerialBaudRate.HasValue
                         ? BaudRates.None
                         : (BaudRates)Enum.Parse(typeof(BaudRates), ocs.SerialBaudRate.ToString());
      SerialDataBits = !ocs.SerialDataBits.HasValue
                         ? DataBits.None
                         : (DataBits)Enum.Parse(typeof(DataBits), ocs.SerialDataBits.ToString());
      SerialParity = !ocs.SerialParity.HasValue
                         ? Parity.None
                         : (Parity)Enum.Parse(typeof(Parity), ocs.SerialParity.ToString());
      SerialStopBits = !ocs.SerialStopBits.HasValue
                         ? StopBits.None
                         : (StopBits)Enum.Parse(typeof(StopBits), ocs.SerialStopBits.ToString());
      SerialPortName = ocs.SerialPortName;
      SettingsAsStr = ocs.Settings;
    }

    #endregion

    #region Property

    /// <summary>
    /// Gets or sets the settings as STR.
    /// </summary>
    /// <value>
    /// The settings as STR.
    /// </value>
    [XmlElement("SettingsAsStr")]
    public string SettingsAsStr { get; set; }

    /// <summary>
    /// Gets or sets the client id.
    /// </summary>
    /// <value>
    /// The client id.
    /// </value>
    [XmlElement("ClientId")]
    public FdmDatabaseAdapter.ClientIds ClientId { get; set; }

    /// <summary>
    /// Gets or sets the protocol.
    /// </summary>
    /// <value>
    /// The protocol.
    /// </value>
    [XmlElement("Protocol")]
    public CommunicationProtocol Protocol { get; set; }

    /// <summary>
    /// Gets or sets the device address.
    /// </summary>
    /// <value>
    /// The device address.
    /// </value>
    [XmlElement("DeviceAddress")]
    public byte DeviceAddress { get; set; }

    /// <summary>
    /// Gets or sets the ethernet address.
    /// </summary>
    /// <value>
    /// The ethernet address.
    /// </value>
    [XmlElement("EthernetServerAddress", IsNullable = true)]
    public string EthernetAddress { get; set; }

    /// <summary>
    /// Gets or sets the ethernet port.
    /// </summary>
    /// <value>
    /// The ethernet port.
    /// </value>
    [XmlElement("EthernetPort")]
    public int EthernetPort { get; set; }

    /// <summary>
    /// Gets or sets the name of the serial port.
    /// </summary>
    /// <value>
    /// The name of the serial port.
    /// </value>
    [XmlElement("SerialPortName", IsNullable = true)]
    public string SerialPortName { get; set; }

    /// <summary>
    /// Gets or sets the serial baud rate.
    /// </summary>
    /// <value>
    /// The serial baud rate.
    /// </value>
    [XmlElement("SerialBaudRate")]
    public BaudRates SerialBaudRate { get; set; }

    /// <summary>
    /// Gets or sets the serial data bits.
    /// </summary>
    /// <value>
    /// The serial data bits.
    /// </value>
    [XmlElement("SerialDataBits")]
    public DataBits SerialDataBits { get; set; }

    /// <summary>
    /// Gets or sets the serial parity.
    /// </summary>
    /// <value>
    /// The serial parity.
    /// </value>
    [XmlElement("SerialParity")]
    public Parity SerialParity { get; set; }

    /// <summary>
    /// Gets or sets the serial stop bits.
    /// </summary>
    /// <value>
    /// The serial stop bits.
    /// </value>
    [XmlElement("SerialStopBits")]
    public StopBits SerialStopBits { get; set; }

    /// <summary>
    /// Gets or sets the modem call number.
    /// </summary>
    /// <value>
    /// The modem call number.
    /// </value>
    [XmlElement("ModemCallNumber", IsNullable = true)]
    public string ModemCallNumber { get; set; }

    /// <summary>
    /// Gets or sets the modem dial mode.
    /// </summary>
    /// <value>
    /// The modem dial mode.
    /// </value>
    [XmlElement("ModemDialMode")]
    public DialModes ModemDialMode { get; set; }

    /// <summary>
    /// Gets or sets the modem init command.
    /// </summary>
    /// <value>
    /// The modem init command.
    /// </value>
    [XmlElement("ModemInitCommand")]
    public string ModemInitCommand { get; set; }

    /// <summary>
    /// Gets or sets the modem connect wait time out.
    /// </summary>
    /// <value>
    /// The modem connect wait time out.
    /// </value>
    [XmlElement("ModemConnectWaitTimeOut")]
    public int ModemConnectWaitTimeOut { get; set; }

    /// <summary>
    /// Gets or sets the PID of the USB device.
    /// </summary>
    [XmlElement("UsbPid")]
    public int UsbPid { get; set; }

    /// <summary>
    /// Gets or sets the VID of the USB device.
    /// </summary>
    [XmlElement("UsbVid")]
    public int UsbVid { get; set; }

    #endregion

    #region IComparable<FdmDbAutomaticComSettings> Members

    /// <summary>
    /// Compares to.
    /// </summary>
    /// <param name="other">The other.</param>
    /// <returns></returns>
    public int CompareTo(FdmDbAutomaticComSettings other)
    {
      if (other == null)
      {
        return -1;
      }

      return (other.DeviceAddress != DeviceAddress ||
              other.UsbPid != UsbPid ||
              other.UsbVid != UsbVid ||
              !(other.EthernetAddress != null ? other.EthernetAddress.Equals(EthernetAddress) : EthernetAddress == null) ||
              other.EthernetPort != EthernetPort ||
              !(other.SerialPortName != null ? other.SerialPortName.Equals(SerialPortName) : SerialPortName == null) ||
              other.SerialBaudRate != SerialBaudRate ||
              other.SerialDataBits != SerialDataBits ||
              other.SerialParity != SerialParity ||
              other.SerialStopBits != SerialStopBits ||
              !(other.ModemCallNumber != null ? other.ModemCallNumber.Equals(ModemCallNumber) : ModemCallNumber == null) ||
              !(other.ModemInitCommand != null ? other.ModemInitCommand.Equals(ModemInitCommand) : ModemInitCommand == null) ||
              other.ModemDialMode != ModemDialMode ||
              other.ClientId != ClientId ||
              other.ModemConnectWaitTimeOut != ModemConnectWaitTimeOut ||
              other.Protocol != Protocol)
                ? -1
                : 0;
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Returns a <see cref="System.String"/> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String"/> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      return string.Format("SettingsAsStr: {0}, " +
                           "ClientId: {1}, " +
                           "Protocol: {2}, " +
                           "DeviceAddress: {3}, " +
                           "EthernetAddress: {4}, " +
                           "EthernetPort: {5}, " +
                           "SerialPortName: {6}, " +
                           "SerialBaudRate: {7}, " +
                           "SerialDataBits: {8}, " +
                           "SerialParity: {9}, " +
                           "SerialStopBits: {10}, " +
                           "ModemCallNumber: {11}, " +
                           "ModemDialMode: {12}, " +
                           "ModemInitCommand: {13}, " +
                           "ModemConnectWaitTimeOut: {14}, " +
                           "UsbPid: {15}, " +
                           "UsbVid: {16}",
                           SettingsAsStr, ClientId, Protocol, DeviceAddress, EthernetAddress, EthernetPort,
                           SerialPortName , SerialBaudRate, SerialDataBits, SerialParity, SerialStopBits,
                           ModemCallNumber, ModemDialMode, ModemInitCommand, ModemConnectWaitTimeOut, UsbPid, UsbVid);
    }

    #endregion
  }
}
