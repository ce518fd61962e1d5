/*
 * Checks that a diagnostics logbook entry is turned into database columns and can be rebuilt from
 * its stored bytes. The wrapper derives the type, the category, the flags and the number from the
 * logbook and its diagnostics block, and its checksum is the CRC-32 of LogbookData.
 */
using System;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Xunit;

namespace Fdm.Tests.BusinessEntities
{
  [Collection("BusinessEntities")] // one at a time: the first EventLogger.Instance of Jalvirio.Shared is not thread-safe
  public class LogbookTests
  {
    [Fact]
    public void LogbookIsStoredAsBytesWithCategoryAndChecksumAndReadBack()
    {
      var block = new DiagBlock { TimeStamp = new DateTime(2024, 5, 1), DiagnosisCategory = 'M', DiagnosisNumber = 42, ShortDescription = "Clean sensor" };
      var wrapper = new LogbookDatabaseWrapper(new DiagnosticsLogbook(block.TimeStamp, true, block));

      Assert.Equal((short)LogbookType.DiagnosticsLogbook, wrapper.LogbookType);
      // The diagnosis category character M gives the maintenance category.
      Assert.Equal((short)LogbookCategory.Maintenance, wrapper.Category);
      // Passing true as the second constructor argument sets the daylight saving time flag.
      Assert.Equal((short)BlockFlags.DaylightSavingTime, wrapper.Flags);
      Assert.Equal(42, wrapper.Number);
      Assert.Equal((int)Crc32.Compute(wrapper.LogbookData), wrapper.Checksum);

      // The stored logbook type is passed along with the bytes, and the result must again be a
      // diagnostics logbook.
      var read = Assert.IsAssignableFrom<IDiagnosticsLogbook>(LogbookDatabaseWrapper.CreateLogbookFromByteArray(wrapper.LogbookType, wrapper.LogbookData));
      Assert.Equal("Clean sensor", read.DiagnosticsBlock.ShortDescription);
    }
  }
}
