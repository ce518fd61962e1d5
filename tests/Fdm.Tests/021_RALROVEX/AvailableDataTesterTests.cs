/*
 * Checks how AvailableDataTester merges data ranges into its longest measurement period and its
 * longest report period. Fakes stand in for two analog channels, a configuration that holds them,
 * a configuration without channels, and a database. The measurement layer answers each channel
 * with its own range, chosen by reference identity. The structural layer gives the same
 * configuration range for every call. The expected periods are the union of these ranges.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Xunit;

namespace Fdm.Tests.SharedUserInterfaces
{
  public class AvailableDataTesterTests
  {
    [Fact]
    public void LongestPeriodSpansAllSelectedChannelsAndAWholeConfigurationCountsWithItsRange()
    {
      // All ranges are whole days after this date, so each expected start and stop can be traced
      // as a day offset from it.
      var first = new DateTime(2024, 3, 1);
      IChannel flow = new InterfaceFake<IAnalogChannel>().Returns("get_DatabaseId", 11L).Returns("get_IsAnalog", true).Object;
      IChannel level = new InterfaceFake<IAnalogChannel>().Returns("get_DatabaseId", 12L).Returns("get_IsAnalog", true).Object;
      IConfiguration withChannels = new InterfaceFake<IConfiguration>().Returns("get_DatabaseId", 7L).Returns("get_Channels", new List<IChannel> { flow, level })
        .Returns("get_BatchSettings", new List<IBatchSetting>()).Object;
      IConfiguration whole = new InterfaceFake<IConfiguration>().Returns("get_DatabaseId", 8L).Returns("get_Channels", new List<IChannel>())
        .Returns("get_BatchSettings", new List<IBatchSetting>()).Object;
      IDevice device = new Device { DatabaseId = 3, DeviceType = DeviceType.MemographM };

      // The flow channel answers days 1 to 3 and every other channel answers days 2 to 5, for both
      // kinds of range. The channel is the first argument of the measurement query and the second
      // argument of the report query.
      var measurements = new InterfaceFake<IMeasurementDatabaseLayer>()
        .On("GetAvailableMeasurementsRange", args => ReferenceEquals(args[0], flow)
          ? new MeasurementRangeInfo(new Period(first.AddDays(1), first.AddDays(3)), true)
          : new MeasurementRangeInfo(new Period(first.AddDays(2), first.AddDays(5)), true))
        .On("GetAvailableReportsRange", args => ReferenceEquals(args[1], flow)
          ? new MeasurementRangeInfo(new Period(first.AddDays(1), first.AddDays(3)), true)
          : new MeasurementRangeInfo(new Period(first.AddDays(2), first.AddDays(5)), true));
      // Every configuration gets days 0 to 2, whichever one is asked.
      var structure = new InterfaceFake<IStructuralDatabaseLayer>()
        .On("GetConfigurationRange", args => new Period(first, first.AddDays(2)));
      var database = new InterfaceFake<IDatabaseService>()
        .Returns("get_IsDatabaseLayerAvailable", true)
        .Returns("get_MeasurementDatabaseLayer", measurements.Object)
        .Returns("get_StructuralDatabaseLayer", structure.Object).Object;

      var channels = new ConfigurationSelection("Setup 1", "Boiler", withChannels, device, AnalysisType.TrendAnalysis, database);
      channels.SelectedChildren.Add(new ChildSelection(flow));
      channels.SelectedChildren.Add(new ChildSelection(level));
      var configurations = new Collection<ConfigurationSelection> { channels };

      // This is the union of the two channels: the start comes from flow (day 1) and the stop from
      // level (day 5).
      IPeriod longest = new AvailableDataTester(database, configurations, AnalysisType.Measurement).LongestMeasurementPeriod;
      Assert.Equal(first.AddDays(1), longest.StartTime);
      Assert.Equal(first.AddDays(5), longest.StopTime);

      // A configuration chosen as a whole, without channels, adds its own range.
      configurations.Add(new ConfigurationSelection("Setup 2", "Boiler", whole, device, AnalysisType.TrendAnalysis, database) { IsConfigurationSelected = true });
      // The whole configuration's range, days 0 to 2, moves the start to day 0, while level's day
      // 5 stays the stop.
      longest = new AvailableDataTester(database, configurations, AnalysisType.Measurement).LongestMeasurementPeriod;
      Assert.Equal(first, longest.StartTime);
      Assert.Equal(first.AddDays(5), longest.StopTime);

      // The report range spans every selected channel's reports, not only the first channel's.
      longest = new AvailableDataTester(database, configurations, AnalysisType.Measurement).LongestReportPeriod;
      // The expected start stays at day 1 although the whole configuration is in the list, so its
      // day-0 configuration range is not expected to widen the report period.
      Assert.Equal(first.AddDays(1), longest.StartTime);
      Assert.Equal(first.AddDays(5), longest.StopTime);
    }
  }
}
