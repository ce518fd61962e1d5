/*
 * Tests the visualization wizard's data path against a real PostgreSQL database created for each
 * test. It covers loading measured values for a time slot, drawing them on the show page's chart
 * and table, the error for an empty slot, opening a saved template under different licences, and
 * saving an edited template under a new name. RecorderDatabase builds the schema and one recorder
 * device with a single analog channel and its measurements, and it drops the database on dispose.
 * The wizard state is filled by hand as its pages would fill it, and LoadingDataActivity is run on
 * its own through Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using Jalvirio.Fdm.Common.TemplateService;
using Jalvirio.Fdm.Database.PostgreSqlAdapter;
using Jalvirio.Fdm.Plugin.Visualization;
using Jalvirio.Fdm.Plugin.Visualization.Wizard;
using Npgsql;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using Infragistics.Win.UltraWinGrid;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Xunit;

namespace Fdm.Tests.VisualizationTests
{
  public class VisualizationDataTests
  {
    /// <summary>
    /// Time of the first stored value; the tests derive their time slots from it in minutes and
    /// hours.
    /// </summary>
    private static readonly DateTime Start = new DateTime(2024, 1, 1);

    /// <summary>A fresh FDM database of its own on the PostgreSQL on 127.0.0.1 with a recorder of one analog channel
    /// holding ten values a minute apart from Start; dropped on dispose.</summary>
    private sealed class RecorderDatabase : IDisposable
    {
      /// <summary>
      /// Each instance gets a database name with a fresh GUID, so databases of separate runs don't
      /// collide.
      /// </summary>
      private readonly string _name = "fdm_visu_" + Guid.NewGuid().ToString("N");
      private readonly string _connectionString;

      public RecorderDatabase()
      {
        // The default connection string is taken with only its database name and pooling changed;
        // pooling is off so that no pooled connection keeps the database in use when Dispose drops
        // it.
        var setting = new PostgreConnectionSetting(null);
        setting.ConnectionString = _connectionString = new NpgsqlConnectionStringBuilder(setting.ConnectionString) { Database = _name, Pooling = false }.ConnectionString;
        var adapter = new PostgreDatabaseAdapter(setting);
        // Builds the tables in the new database that the layers below use.
        adapter.UpdateDatabaseSchema(false);
        // Only the availability flag and the two database layers are faked on the service, and the
        // layers themselves are the adapter's real ones.
        Service = new InterfaceFake<IDatabaseService>().Returns("get_IsDatabaseLayerAvailable", true)
          .Returns("get_StructuralDatabaseLayer", adapter.StructuralDatabaseLayer)
          .Returns("get_MeasurementDatabaseLayer", adapter.MeasurementDatabaseLayer).Object;

        var deviceInfo = new DeviceInfo
        {
          Name = "Recorder", HumanReadableDeviceName = "Recorder 1", PlantNodeName = "Recorder 1", DeviceType = DeviceType.MemographM,
          SerialNumber = "SN-1", VersionNumber = "1.0", OnlineSetting = new OnlineCommunicationSetting(string.Empty),
          OrderCode = string.Empty, OrderIdent = string.Empty, ProgramInformation = string.Empty, EnpVersion = string.Empty
        };
        var configInfo = new ConfigurationInfo { Tag = "cfg", PlantNodeName = "cfg", ConfigNumber = 1 };
        // The single channel is an instantaneous analog one, number 1, tagged T1 with precision 1,
        // which the table assertion relies on.
        configInfo.AddChannels(new IChannel[] { new AnalogChannel { ChannelNumber = 1, Tag = "T1", MeasurementUnit = "C", IntegrationDimension = string.Empty, Precision = 1, AnalogValueType = AnalogChannelValueType.Instantaneous } });
        var created = Service.StructuralDatabaseLayer.CreateIfNewDevice(new AccessControlService(Service), deviceInfo, configInfo);
        // Ten values at minutes 0 to 9, each with value i * 1.5, so 0, 1.5, 3 and so on up to
        // 13.5.
        Service.MeasurementDatabaseLayer.StoreIfNewAnalogMeasurements(
          Enumerable.Range(0, 10).Select(i => (IAnalogMeasurement)new AnalogMeasurement { Timestamp = Start.AddMinutes(i), Value = i * 1.5f }).ToList(),
          (IAnalogChannel)created.Device.Configurations[0].Channels[0]);
        // The device is read back so it carries the ids the database assigned.
        Device = Service.StructuralDatabaseLayer.GetDevice(created.Device.DatabaseId).Result;
      }

      /// <summary>Saves a measured-values template of the recorder's channel as the template tree's first node.</summary>
      public ITemplateNode SaveTemplate(ITemplateService templates)
      {
        templates.Refresh();
        var configuration = Device.Configurations[0];
        var template = new VisualizationTemplate(AnalysisType.Instantaneous) { Name = "Boiler" };
        template.AddTemplateData(new List<ITemplateData> { new TemplateData(Device.DatabaseId, configuration.DatabaseId, AnalysisType.Instantaneous, new List<ITemplateChannelData> { new TemplateChannelData(configuration.Channels[0]) }) });
        return templates.CreateTemplateNode(templates.RootNode, "Boiler", template);
      }

      public IDatabaseService Service { get; private set; }

      public IDevice Device { get; private set; }

      /// <summary>
      /// Connects to the postgres database instead, since a database can't be dropped over a
      /// connection to itself.
      /// </summary>
      public void Dispose()
      {
        using (var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(_connectionString) { Database = "postgres" }.ConnectionString))
        {
          connection.Open();
          using (var command = new NpgsqlCommand("DROP DATABASE IF EXISTS \"" + _name + "\";", connection))
          {
            command.ExecuteNonQuery();
          }
        }
      }
    }

    // A new visualization of a recorder's channel: the values of the chosen time slot are loaded from the database,
    // and the show page draws them in the chart and lists them in the value table.
    [Fact]
    public void ANewVisualizationShowsTheValuesOfTheChosenTimeSlotInTheChartAndTheTable()
    {
      using (var database = new RecorderDatabase())
      using (var form = new Form())
      {
        // Professional licence with every permission granted.
        var services = VisualizationPluginTests.Services(VisualizationPluginTests.AccessControl(LicenseType.Professional, permission => true), database.Service);
        var wizard = new VisuWizardEngine(services, null);
        wizard.Initialize(null);
        var state = wizard.VisuWizardState;
        var configuration = database.Device.Configurations[0];
        // as the device page creates it and the channel page marks it: measured values, no report
        var selection = new ConfigurationSelection("Recorder 1", "Recorder", configuration, database.Device, AnalysisType.None, database.Service) { IsReport = false };
        selection.SelectedChildren.Add(new ChildSelection(configuration.Channels[0]) { IsInstantaneousSelected = true });
        state.SelectedConfigurations.Add(selection);
        // The slot runs from minute 2 to minute 6 of the stored values.
        state.TimeSlots.Add(new Period(Start.AddMinutes(2), Start.AddMinutes(6)));
        state.SelectedReportType = AnalysisType.Instantaneous;
        // Two NextPage calls move past the first pages; the third must return the loading page
        // because loading is needed.
        wizard.NextPage();
        wizard.NextPage();
        state.InitializeDataManager();
        Assert.True(state.IsLoadingNecessary);
        Assert.IsType<LoadingDataPage>(wizard.NextPage());

        Assert.Equal(ActivityResultState.Success, Load(state).ResultState);

        var page = (ShowGraphPage)wizard.NextPage();
        page.Dock = DockStyle.Fill;
        form.Controls.Add(page);
        form.Show();
        page.Activate(new List<IDefaultButton>(), true);
        // Values at minutes 2 to 6 are 2*1.5=3 up to 6*1.5=9, so both ends of the slot are
        // included.
        var expected = new[] { 3f, 4.5f, 6f, 7.5f, 9f };
        var chart = VisualizationPluginTests.AllControls(page).OfType<Chart>().Single();
        // Points drawn transparent are left out, so only visible points are compared with the
        // values.
        Assert.Equal(expected, chart.Series.Cast<Series>().SelectMany(series => series.Points.Cast<DataPoint>()).Where(point => point.Color != System.Drawing.Color.Transparent).Select(point => (float)point.YValues[0]));
        // The value table is the grid that has as many rows as there are expected values.
        var table = VisualizationPluginTests.AllControls(page).OfType<UltraGrid>().First(grid => grid.Rows.Count == expected.Length);
        // Column 1 holds the value text, formatted with the channel's precision of 1 as the table
        // formats it.
        Assert.Equal(expected.Select(value => MeasurementFormatter.ConvertFloat(value, 1)), table.Rows.Cast<UltraGridRow>().Select(row => row.Cells[1].Text));
        // values whose checksums hold are not marked as manipulated (what print and PDF would write in their place)
        Assert.False(state.DataManager2.GetCellValue(1, 0).IsInvalidChecksum);
        // closing the window takes the page out of it (Mono lays the chart legend out again on hiding it)
        form.Controls.Remove(page);
      }
    }
    // A time slot without values loads nothing, and the loading page says so.
    [Fact]
    public void ATimeSlotWithoutValuesSaysThatThereIsNoData()
    {
      using (var database = new RecorderDatabase())
      {
        var state = new VisuWizardState(VisualizationPluginTests.Services(VisualizationPluginTests.AccessControl(LicenseType.Professional, permission => true), database.Service), null);
        var configuration = database.Device.Configurations[0];
        var selection = new ConfigurationSelection("Recorder 1", "Recorder", configuration, database.Device, AnalysisType.None, database.Service) { IsReport = false };
        selection.SelectedChildren.Add(new ChildSelection(configuration.Channels[0]) { IsInstantaneousSelected = true });
        state.SelectedConfigurations.Add(selection);
        // The slot lies one to two hours after Start, while the stored values span only minutes 0
        // to 9.
        state.TimeSlots.Add(new Period(Start.AddHours(1), Start.AddHours(2)));
        state.SelectedReportType = AnalysisType.Instantaneous;
        state.InitializeDataManager();

        var result = Load(state);
        Assert.Equal(ActivityResultState.Error, result.ResultState);
        // The error result carries the no-data message that the loading page shows.
        Assert.Equal(Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_NoDataAvailableMbox, result.ResultDescription);
      }
    }

    /// <summary>Runs the wizard's loading step, as its loading page does.</summary>
    private static ActivityResultInfo Load(VisuWizardState state)
    {
      // Returns the ActivityResultInfo passed to Completed and waits up to 60 seconds; the
      // ManualResetEvent lets Completed arrive from another thread.
      var activity = new LoadingDataActivity(state);
      ActivityResultInfo result = null;
      var done = new ManualResetEvent(false);
      activity.Completed += info => { result = info; done.Set(); };
      activity.Begin();
      Assert.True(done.WaitOne(60000), "loading did not end");
      return result;
    }

    // A saved template opens with its device, configuration and channel, behind the licence: a licence that doesn't
    // grant the device refuses it.
    [Fact]
    public void OpeningASavedTemplateSelectsItsChannelsOnlyUnderALicenceThatGrantsTheDevice()
    {
      using (var database = new RecorderDatabase())
      {
        var allowed = VisualizationPluginTests.AccessControl(LicenseType.FamilyPack, permission => true);
        // The template is stored through a service under the FamilyPack licence, and only its
        // database id is kept.
        long templateId = database.SaveTemplate(new TemplateService(database.Service, allowed)).VisualizationTemplateRef;

        var state = new VisuWizardState(VisualizationPluginTests.Services(allowed, database.Service), null);
        // FamilyPack grants the recorder, so the state takes the report type and the one channel
        // of the template.
        Assert.Equal(InitTemplateErrorType.Successful, state.InitializeFromTemplate(templateId));
        Assert.Equal(AnalysisType.Instantaneous, state.SelectedReportType);
        Assert.Equal("T1", state.SelectedConfigurations.Single().SelectedChildren.Single().Channel.Tag);

        var refused = new VisuWizardState(VisualizationPluginTests.Services(VisualizationPluginTests.AccessControl(LicenseType.Professional, permission => true), database.Service), null);
        // The template and database are the same, but under Professional the device is refused
        // with DeviceNotSupportedByLicense.
        Assert.Equal(InitTemplateErrorType.DeviceNotSupportedByLicense, refused.InitializeFromTemplate(templateId));
      }
    }

    // The template editor's last step saves the chosen configurations as a new template under the chosen node.
    [Fact]
    public void EditingATemplateSavesItUnderTheNewNameWithTheChosenChannels()
    {
      using (var database = new RecorderDatabase())
      {
        var accessControl = VisualizationPluginTests.AccessControl(LicenseType.FamilyPack, permission => true);
        var templates = new TemplateService(database.Service, accessControl);
        var original = database.Service.StructuralDatabaseLayer.GetVisualizationTemplate(database.SaveTemplate(templates).VisualizationTemplateRef);
        var configuration = database.Device.Configurations[0];
        // The configuration is selected with instantaneous analysis and T1 marked.
        var selection = new ConfigurationSelection("Recorder 1", "Recorder", configuration, database.Device, AnalysisType.Instantaneous, database.Service) { IsReport = false };
        selection.SelectedChildren.Add(new ChildSelection(configuration.Channels[0]) { IsInstantaneousSelected = true });

        Assembly plugin = typeof(VisualizationPlugin).Assembly;
        // The wizard state and activity types are created by name through reflection, and each
        // property is set as the earlier steps would set it.
        Type stateType = plugin.GetType("Jalvirio.Fdm.Plugin.Visualization.ChangeTemplate.ChangeTemplateWizardState");
        object state = Activator.CreateInstance(stateType, VisualizationPluginTests.Services(accessControl, database.Service, templates));
        stateType.GetProperty("VisualizationTemplate").SetValue(state, original);
        stateType.GetProperty("ReportType").SetValue(state, AnalysisType.Instantaneous);
        // The enum value is parsed from its name against the property's own type.
        stateType.GetProperty("TemplateAction").SetValue(state, Enum.Parse(stateType.GetProperty("TemplateAction").PropertyType, "SaveTemplateUnderNewName"));
        stateType.GetProperty("NewTemplateName").SetValue(state, "Boiler copy");
        stateType.GetProperty("NewParentNode").SetValue(state, templates.RootNode);
        stateType.GetMethod("AddRange").Invoke(state, new object[] { new List<ConfigurationSelection> { selection } });
        var activity = (IActivity)Activator.CreateInstance(plugin.GetType("Jalvirio.Fdm.Plugin.Visualization.ChangeTemplate.UpdateTemplateActivity"), state);
        ActivityResultInfo result = null;
        activity.Completed += info => result = info;
        // No wait follows Begin, so the assertion below needs Completed to have been raised by the
        // time Begin returns.
        activity.Begin();

        Assert.Equal(ActivityResultState.Success, result.ResultState);
        // A fresh service is refreshed to read the tree as stored, where the copy is the root's
        // child named Boiler copy.
        var saved = new TemplateService(database.Service, accessControl);
        saved.Refresh();
        var copy = (IVisualizationTemplate)database.Service.StructuralDatabaseLayer.GetVisualizationTemplate(saved.RootNode.Children.Single(node => node.Name == "Boiler copy").VisualizationTemplateRef);
        // The copy refers to the same configuration and the same channel T1 as the selection.
        Assert.Equal(configuration.DatabaseId, copy.TemplateData.Single().ConfigurationDatabaseId);
        Assert.Equal("T1", copy.TemplateData.Single().ChannelData.Single().Channel.Tag);
      }
    }
  }
}
