/*
 * Checks that an online communication setting survives the round trip through its Settings string.
 * A serial setting built by CreateCdiSerial is parsed again by the string constructor, and every
 * field must come back. Unreadable text gives an undefined setting, and a null string gives the
 * same text as the default constructor.
 */
using System.IO.Ports;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Xunit;

namespace Fdm.Tests.BusinessEntities
{
  [Collection("BusinessEntities")] // one at a time: the first EventLogger.Instance of Jalvirio.Shared is not thread-safe
  public class OnlineCommunicationSettingTests
  {
    [Fact]
    public void SettingIsParsedFromItsStringFormAndWrittenBack()
    {
      // The data block holds a semicolon and an equals sign, and the parsed setting must return it
      // unchanged.
      var original = OnlineCommunicationSetting.CreateCdiSerial(5, "COM3", 38400, 8, Parity.Even, StopBits.Two, 2000, DeviceCommunicationType.AnyCdiDevice, "block;a=b");
      // The tag is set after creation, so it has to be written into Settings for the parse to
      // carry it over.
      original.DeviceTag = "Boiler 1";

      var parsed = new OnlineCommunicationSetting(original.Settings);

      Assert.Equal(original.Settings, parsed.Settings);
      Assert.Equal(OnlineCommunicationType.CdiSerial, parsed.CommunicationType);
      Assert.Equal(DeviceCommunicationType.AnyCdiDevice, parsed.DeviceCommunicationType);
      Assert.Equal((byte)5, parsed.DeviceAddress);
      Assert.Equal("COM3", parsed.SerialPortName);
      Assert.Equal(38400, parsed.SerialBaudRate);
      Assert.Equal(Parity.Even, parsed.SerialParity);
      Assert.Equal(StopBits.Two, parsed.SerialStopBits);
      Assert.Equal("block;a=b", parsed.DataBlock);
      Assert.Equal("Boiler 1", parsed.DeviceTag);
      // A serial setting has no Ethernet port.
      Assert.Null(parsed.EthernetPort);
      Assert.True(parsed.Equals(original));
      // The port number is read from the port name, so COM3 gives 3.
      Assert.Equal(3, OnlineCommunicationSetting.PortNameToNumber(parsed.SerialPortName));
    }

    [Fact]
    public void EmptyOrForeignTextGivesAnUndefinedSetting()
    {
      // The text has no known type, a non-numeric port and an entry without a key, and parsing it
      // must not throw.
      var setting = new OnlineCommunicationSetting("garbage;Port=x;=1");
      Assert.Equal(OnlineCommunicationType.Undefined, setting.CommunicationType);
      Assert.Null(setting.EthernetPort);
      Assert.Equal(new OnlineCommunicationSetting().Settings, new OnlineCommunicationSetting((string)null).Settings);
    }
  }
}
