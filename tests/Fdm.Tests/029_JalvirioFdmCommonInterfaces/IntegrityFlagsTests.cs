/*
 * Checks that the integrity and measurement flag enums are read one bit at a time, so each
 * extension test answers for its own flag in a combined value, and that the four manipulation
 * flags together equal the checksum-invalid value.
 */
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Xunit;

namespace Fdm.Tests.CommonInterfaces
{
  public class IntegrityFlagsTests
  {
    [Fact]
    public void DataIntegrityFlagsAreReadBitByBit()
    {
      var both = DataIntegrityType.ImportedData | DataIntegrityType.ChecksumInvalid;
      Assert.True(both.IsImportedData());
      Assert.True(both.IsChecksumInvalid());
      Assert.False(both.IsOriginalData());
      // A value with only ChecksumInvalid set still reads as original data, so the original-data
      // test does not rule out a failed checksum.
      Assert.True(DataIntegrityType.ChecksumInvalid.IsOriginalData());
      Assert.False(DataIntegrityType.OriginalData.IsChecksumInvalid());
    }

    [Fact]
    public void MeasurementFlagsAreReadBitByBit()
    {
      var flags = MeasurementType.IsAdditionalHour | MeasurementType.IsChecksumInvalid;
      Assert.True(flags.IsAdditionalHour());
      Assert.True(flags.IsChecksumInvalid());
      Assert.False(flags.IsHighspeed());
      Assert.True(MeasurementType.IsHighspeed.IsHighspeed());

      // A value whose stored checksum fails is marked manipulated: it reads as checksum-invalid and nothing else.
      var manipulated = MeasurementType.Manipulated | MeasurementType.ManipulatedChecksum | MeasurementType.ManipulatedValue | MeasurementType.SourceMismatch;
      Assert.Equal(MeasurementType.IsChecksumInvalid, manipulated);
    }
  }
}
