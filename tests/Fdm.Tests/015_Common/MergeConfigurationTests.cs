/*
 * Checks MergeConfigurationHelper, which pairs the channels of a source configuration with those
 * of a target configuration. Here, channels of the same number and kind are paired. A differing
 * tag or state text only adds a warning, while a differing unit makes the two configurations
 * incompatible.
 */
using AutoRanging;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.DataConversion;
using Xunit;

namespace Fdm.Tests.BusinessEntities
{
  [Collection("BusinessEntities")] // one at a time: the first EventLogger.Instance of Jalvirio.Shared is not thread-safe
  public class MergeConfigurationTests
  {
    /// <summary>
    /// Builds a configuration tagged Cfg that holds the given channels in the given order.
    /// </summary>
    private static Configuration With(params Jalvirio.Fdm.Common.Interfaces.BusinessEntities.IChannel[] channels)
    {
      var configuration = new Configuration { Tag = "Cfg" };
      foreach (var channel in channels)
      {
        configuration.Channels.Add(channel);
      }
      return configuration;
    }

    [Fact]
    public void CompatibleChannelsAreMappedWithAWarningForEachDifference()
    {
      var source = With(new AnalogChannel { DatabaseId = 11, ChannelNumber = 1, Tag = "Flow" }, new DigitalChannel { DatabaseId = 12, ChannelNumber = 2, Tag = "Pump", HighStateText = "On" });
      var target = With(new AnalogChannel { DatabaseId = 21, ChannelNumber = 1, Tag = "Flow in" }, new DigitalChannel { DatabaseId = 22, ChannelNumber = 2, Tag = "Pump", HighStateText = "Running" });

      var helper = new MergeConfigurationHelper(source, target);

      Assert.True(helper.IsCompatible);
      // One warning is for the tag Flow against Flow in, and one is for the high state text On
      // against Running.
      Assert.Equal(2, helper.Warnings.Count);
      // The references follow the source channel order and carry the database id of the target
      // channel.
      Assert.Equal(21, helper.ChannelReferences[0].TargetDatabaseId);
      Assert.Equal(22, helper.ChannelReferences[1].TargetDatabaseId);
    }

    [Fact]
    public void ChannelWithAnotherUnitCannotBeMerged()
    {
      var source = With(new AnalogChannel { ChannelNumber = 1, Tag = "Flow", StandardUnit = UnitId.None });
      // The only difference is the standard unit, None against Autorange, and that alone blocks
      // the merge.
      var target = With(new AnalogChannel { ChannelNumber = 1, Tag = "Flow", StandardUnit = UnitId.Autorange });

      Assert.False(new MergeConfigurationHelper(source, target).IsCompatible);
    }
  }
}
