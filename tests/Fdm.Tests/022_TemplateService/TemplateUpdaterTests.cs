/*
 * Checks how TemplateUpdater carries a template's data from one configuration of a device to
 * another. CreateNewTemplateData takes the new configuration, the device, the old configuration,
 * the old template data and a flag. Its result carries the new device and configuration ids and
 * keeps the template's name. Its channel data points at the matching channel of the new
 * configuration, and its batch setting ids are mapped to the new configuration. With the flag set,
 * a template whose report type the new configuration lacks gets no new data at all.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.TemplateService;
using Xunit;

namespace Fdm.Tests.TemplateServiceTests
{
  public class TemplateUpdaterTests
  {
    /// <summary>
    /// Analog channel with a fixed unit and value type; only the number and tag vary.
    /// </summary>
    private static AnalogChannel Channel(int number, string tag)
    {
      return new AnalogChannel(number, tag, "degC", 1, AnalogChannelValueType.ANA_INST, false, DataIntegrityType.OriginalData, string.Empty);
    }

    private static Configuration CreateConfiguration(long id, AnalysisType reportType, params IChannel[] channels)
    {
      var configuration = new Configuration { DatabaseId = id };
      configuration.AddChannels(channels);
      configuration.AddReportTypes(new IAnalysis[] { new Analysis(reportType, 0) });
      // Each configuration gets one batch setting with Number 3 and id 10 × id + 1, which is 11
      // for configuration 1 and 21 for configuration 2.
      configuration.AddBatchSettings(new IBatchSetting[] { new BatchSetting { DatabaseId = id * 10 + 1, Number = 3 } });
      return configuration;
    }

    [Fact]
    public void TemplateDataMovesToTheMatchingChannelAndBatchOfTheNewConfiguration()
    {
      Configuration oldConfiguration = CreateConfiguration(1, AnalysisType.Daily, Channel(1, "Flow"), Channel(2, "Temp"));
      var door = new DigitalChannel(1, "Door", "closed", "open", string.Empty, DigitalChannelValueType.Off, DataIntegrityType.OriginalData);
      // Channel number 1 becomes a digital channel here, while channel 2 keeps the tag Temp and
      // stays analog.
      Configuration newConfiguration = CreateConfiguration(2, AnalysisType.Daily, door, Channel(2, "Temp"));
      // The old data points at channel 2 (Temp) and batch setting 11. The result is expected to
      // point at the new configuration's Temp channel and at batch setting 21, which also has
      // Number 3.
      var oldData = new TemplateData(5, 1, AnalysisType.Daily, new List<ITemplateChannelData> { new TemplateChannelData(oldConfiguration.Channels[1]) }, new List<long> { 11 }) { Name = "Boiler" };

      ITemplateData newData = TemplateUpdater.CreateNewTemplateData(newConfiguration, new Device { DatabaseId = 6 }, oldConfiguration, oldData, true);

      Assert.Equal(6, newData.DeviceDatabaseId);
      Assert.Equal(2, newData.ConfigurationDatabaseId);
      Assert.Equal("Boiler", newData.Name);
      Assert.Same(newConfiguration.Channels[1], Assert.Single(newData.ChannelData).Channel);
      Assert.Equal(new long[] { 21 }, newData.BatchSettingsDatabaseId);
    }

    [Fact]
    public void ReportTemplateIsNotMovedToAConfigurationWithoutItsReportType()
    {
      Configuration oldConfiguration = CreateConfiguration(1, AnalysisType.Daily, Channel(1, "Flow"));
      Configuration newConfiguration = CreateConfiguration(2, AnalysisType.Hour1, Channel(1, "Flow"));
      var oldData = new TemplateData(5, 1, AnalysisType.Daily, new List<ITemplateChannelData> { new TemplateChannelData(oldConfiguration.Channels[0]) });

      // The old template is a Daily report, but the new configuration only offers Hour1. With the
      // flag true the result is null; with it false the data is still created.
      Assert.Null(TemplateUpdater.CreateNewTemplateData(newConfiguration, new Device(), oldConfiguration, oldData, true));
      Assert.NotNull(TemplateUpdater.CreateNewTemplateData(newConfiguration, new Device(), oldConfiguration, oldData, false));
    }
  }
}
