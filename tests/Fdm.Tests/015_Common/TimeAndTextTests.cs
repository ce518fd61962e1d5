/*
 * Checks four helpers: rounding a time offset for an analysis type, wildcard text matching, the
 * text for Probenehmer state bits, and creating a unique plant node name among siblings.
 */
using System;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Xunit;
using SharedUserInterfaceResources = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

namespace Fdm.Tests.BusinessEntities
{
  [Collection("BusinessEntities")] // one at a time: the first EventLogger.Instance of Jalvirio.Shared is not thread-safe
  public class TimeAndTextTests
  {
    [Fact]
    public void OffsetIsRoundedUpToTheNextLargerInterval()
    {
      // The result is not always a multiple of the analysis interval. With Min15, 23 minutes
      // becomes 30, with Hour6, 7 hours becomes 8, and a negative offset mirrors the positive one.
      Assert.Equal(TimeSpan.FromMinutes(30), TimestampConverter.RoundOffset(TimeSpan.FromMinutes(23), AnalysisType.Min15));
      Assert.Equal(TimeSpan.FromMinutes(-30), TimestampConverter.RoundOffset(TimeSpan.FromMinutes(-23), AnalysisType.Min15));
      Assert.Equal(TimeSpan.FromHours(8), TimestampConverter.RoundOffset(TimeSpan.FromHours(7), AnalysisType.Hour6));
      Assert.Equal(TimeSpan.FromMinutes(1), TimestampConverter.RoundOffset(TimeSpan.FromSeconds(10), AnalysisType.Minute));
      // With Batch, the offset comes back unchanged.
      Assert.Equal(TimeSpan.FromSeconds(10), TimestampConverter.RoundOffset(TimeSpan.FromSeconds(10), AnalysisType.Batch));
    }

    [Fact]
    public void FilterMatchesWildcardsIgnoringCase()
    {
      // The asterisk matches any run of characters and the question mark exactly one, and case is
      // ignored, so boi*r? matches Boiler1 but not Boiler12.
      Assert.True(TextFilter.MatchText("boi*r?", "Boiler1"));
      Assert.False(TextFilter.MatchText("boi*r?", "Boiler12"));
      // A dot is a literal character here, not a wildcard.
      Assert.True(TextFilter.MatchText("a.b", "A.B"));
      Assert.False(TextFilter.MatchText("a.b", "axb"));
    }

    [Fact]
    public void ProbenehmerStateNamesTheSimulationAndOffsetBits()
    {
      // Each state bit must add its own translated text to the state string.
      Assert.Contains(SharedUserInterfaceResources.Str_StateSimulated, TranslationHelper.GetProbenehmerState((StateType)16));
      Assert.Contains(SharedUserInterfaceResources.Str_StateOffsetDefined, TranslationHelper.GetProbenehmerState((StateType)32));
    }

    [Fact]
    public void UniqueNameCountsOnFromTheHighestNumberedSibling()
    {
      var parent = new PlantNode();
      parent.AddChild(new PlantNode { Name = "Boiler" });
      parent.AddChild(new PlantNode { Name = "Boiler (1)" });
      // With the siblings Boiler and Boiler (1) present, starting from Boiler (1) yields the next
      // free number, 2.
      Assert.Equal("Boiler (2)", PlantNode.CreateUniqueName("Boiler (1)", parent, null));
    }
  }
}
