/*
 * Checks that every device type key reported by the device client maps to both a device type and a
 * communication type, and that mapping that communication type back gives the same device type.
 * The loop walks each enum value except None, so a newly added key that lacks either mapping fails
 * here.
 */
using System;
using System.Linq;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Xunit;

namespace Fdm.Tests.BusinessEntities
{
  public class DeviceTypeConversionTests
  {
    [Fact]
    public void EveryDetectedDeviceKeepsItsTypeThroughTheCommunicationTypeItIsReadWith()
    {
      foreach (DeviceClientBase.DeviceTypeKeys key in Enum.GetValues(typeof(DeviceClientBase.DeviceTypeKeys)).Cast<DeviceClientBase.DeviceTypeKeys>().Where(k => k != DeviceClientBase.DeviceTypeKeys.None))
      {
        DeviceType deviceType = key.MapDeviceType();
        DeviceCommunicationType communicationType = key.MapDeviceCommunicationType(DeviceClientBase.DeviceSubTypeKeys.None);

        Assert.NotEqual(DeviceType.None, deviceType);
        Assert.NotEqual(DeviceCommunicationType.None, communicationType);
        // The device type must survive the path key, then communication type, then back to device
        // type.
        Assert.Equal(deviceType, communicationType.MapDeviceCommunicationType());
      }

      // A Liquiline's subtype decides its client; all of them are stored as the one Liquiline device type.
      Assert.Equal(DeviceCommunicationType.Liquistation,
        DeviceClientBase.DeviceTypeKeys.WelnevanLiquilineDevice.MapDeviceCommunicationType(DeviceClientBase.DeviceSubTypeKeys.Liquistation));
      // A second communication type of that family also folds back onto the one device type, while
      // Unknown has no device type and gives None.
      Assert.Equal(DeviceType.WelnevanLiquilineDevice, DeviceTypeConversion.MapDeviceCommunicationType(DeviceCommunicationType.LiquilineSystemCa80));
      Assert.Equal(DeviceType.None, DeviceTypeConversion.MapDeviceCommunicationType(DeviceCommunicationType.Unknown));
    }
  }
}
