using System;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using Jalvirio.Fdm.Common.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Xunit;

namespace Fdm.Tests.BusinessEntities
{
  public class LogbookTests
  {
    [Fact]
    public void LogbookIsStoredAsBytesWithCategoryAndChecksumAndReadBack()
    {
      var block = new DiagBlock { TimeStamp = new DateTime(2024, 5, 1), DiagnosisCategory = 'M', DiagnosisNumber = 42, ShortDescription = "Clean sensor" };
      var wrapper = new LogbookDatabaseWrapper(new DiagnosticsLogbook(block.TimeStamp, true, block));

      Assert.Equal((short)LogbookType.DiagnosticsLogbook, wrapper.LogbookType);
      Assert.Equal((short)LogbookCategory.Maintenance, wrapper.Category);
      Assert.Equal((short)BlockFlags.DaylightSavingTime, wrapper.Flags);
      Assert.Equal(42, wrapper.Number);
      Assert.Equal((int)Crc32.Compute(wrapper.LogbookData), wrapper.Checksum);

      var read = Assert.IsAssignableFrom<IDiagnosticsLogbook>(LogbookDatabaseWrapper.CreateLogbookFromByteArray(wrapper.LogbookType, wrapper.LogbookData));
      Assert.Equal("Clean sensor", read.DiagnosticsBlock.ShortDescription);
    }

    [Fact]
    public void WhitelistFromTheBrandingAdmitsOnlyListedDeviceFamilies()
    {
      Assert.True(DeviceLicenseInfo.IsDeviceTypeSupportedByWhitelist(DeviceType.MemographM));
      Assert.True(DeviceLicenseInfo.IsDeviceSupportedByWhitelist(DeviceType.Ecograph, 17));
      Assert.False(DeviceLicenseInfo.IsDeviceTypeSupportedByWhitelist(DeviceType.Camcorder));
    }
  }
}
