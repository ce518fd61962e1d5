using System;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Xunit;

namespace Fdm.Tests.BusinessEntities
{
  [Collection("BusinessEntities")] // one at a time: the first EventLogger.Instance of Jalvirio.Shared is not thread-safe
  public class TimeAndTextTests
  {
    [Fact]
    public void OffsetIsRoundedUpToTheNextLargerInterval()
    {
      Assert.Equal(TimeSpan.FromMinutes(30), TimestampConverter.RoundOffset(TimeSpan.FromMinutes(23), AnalysisType.Min15));
      Assert.Equal(TimeSpan.FromMinutes(-30), TimestampConverter.RoundOffset(TimeSpan.FromMinutes(-23), AnalysisType.Min15));
      Assert.Equal(TimeSpan.FromHours(8), TimestampConverter.RoundOffset(TimeSpan.FromHours(7), AnalysisType.Hour6));
      Assert.Equal(TimeSpan.FromMinutes(1), TimestampConverter.RoundOffset(TimeSpan.FromSeconds(10), AnalysisType.Minute));
      Assert.Equal(TimeSpan.FromSeconds(10), TimestampConverter.RoundOffset(TimeSpan.FromSeconds(10), AnalysisType.Batch));
    }

    [Fact]
    public void FilterMatchesWildcardsIgnoringCase()
    {
      Assert.True(TextFilter.MatchText("boi*r?", "Boiler1"));
      Assert.False(TextFilter.MatchText("boi*r?", "Boiler12"));
      Assert.True(TextFilter.MatchText("a.b", "A.B"));
      Assert.False(TextFilter.MatchText("a.b", "axb"));
    }
  }
}
