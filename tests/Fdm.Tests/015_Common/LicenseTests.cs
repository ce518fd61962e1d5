/*
 * Checks how DeviceLicenseInfo lets the licence type and the branding whitelist decide access to
 * device types. The same device type can be restricted under one licence and unrestricted under
 * another, and an unknown licence gives no access at all.
 */
using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Xunit;

namespace Fdm.Tests.BusinessEntities
{
  [Collection("BusinessEntities")]
  public class LicenseTests
  {
    [Fact]
    public void LicenceDecidesTheAccessToADeviceType()
    {
      Assert.Equal(AccessLevel.UnrestrictedAccess, DeviceLicenseInfo.DeviceAccessLevel(LicenseType.ProServices, DeviceType.Ehip3));
      Assert.Equal(AccessLevel.Restricted, DeviceLicenseInfo.DeviceAccessLevel(LicenseType.ProServices, DeviceType.MemographM));
      Assert.Equal(AccessLevel.UnrestrictedAccess, DeviceLicenseInfo.DeviceAccessLevel(LicenseType.FamilyPack, DeviceType.MemographM));
      Assert.Equal(AccessLevel.NoAccess, DeviceLicenseInfo.DeviceAccessLevel(LicenseType.Unknown, DeviceType.Ehip3));
    }

    [Fact]
    public void WhitelistFromTheBrandingAdmitsOnlyListedDeviceFamilies()
    {
      Assert.True(DeviceLicenseInfo.IsDeviceTypeSupportedByWhitelist(DeviceType.MemographM));
      Assert.True(DeviceLicenseInfo.IsDeviceSupportedByWhitelist(DeviceType.Ecograph, 17));
      // A device type that is not in the branding whitelist is refused.
      Assert.False(DeviceLicenseInfo.IsDeviceTypeSupportedByWhitelist(DeviceType.Camcorder));
    }
  }
}
