using System.Text;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Xunit;

namespace Fdm.Tests.BusinessEntities
{
  [Collection("BusinessEntities")] // one at a time: the first EventLogger.Instance of Jalvirio.Shared is not thread-safe
  public class ChecksumTests
  {
    [Fact]
    public void RowChecksumMatchesTheStoredValue()
    {
      // Standard CRC-32 check value.
      Assert.Equal(0xCBF43926u, Crc32.Compute(Encoding.ASCII.GetBytes("123456789")));

      // Tag (UTF-16), number, time zone, flags and data integrity, as the adapters store the configuration row.
      var configuration = new Configuration { Tag = "Cfg", Number = 2, TimeZone = (ConfigurationTimeZone)3, Flags = (ConfigurationFlags)1, DataIntegrity = (DataIntegrityType)0 };
      Assert.Equal(115091346, Checksum.CalculateChecksum(configuration));
    }

    [Fact]
    public void CalibrationSampleChecksumCoversTheWholeNominalValue()
    {
      var sample = new CalSampleBlock { NominalValue = 1f };
      var changed = new CalSampleBlock { NominalValue = 257.5f };
      Assert.NotEqual(Checksum.CalculateChecksum(sample), Checksum.CalculateChecksum(changed));
    }
  }
}
