/*
 * Covers the event data manager, the graph generator and the Excel and multi-template PDF job
 * editors. Database layers are InterfaceFake objects returning fixed lists wrapped in
 * DatabaseResultList or DatabaseResult with a true flag. The Logbook helper builds the logbook
 * entries. JobDatabase builds the database the job-editor tests share. Each editor is initialised,
 * its Job and IsValid are read, and the job is changed and Initialize repeated to check validation
 * again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Tables;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Probenehmer;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using Xunit;

namespace Fdm.Tests.SharedUserInterfaces
{
  public class EventsAndExcelExportTests
  {
    /// <summary>
    /// Every entry is an IProgramLogbook, even for non-program types, and carries a program block
    /// of the given type, None by default.
    /// </summary>
    private static ILogbook Logbook(DateTime time, LogbookType type, ProgramBlockType blockType = ProgramBlockType.None)
    {
      var block = new InterfaceFake<IProgramBlock>().Returns("get_BlockType", blockType).Object;
      return new InterfaceFake<IProgramLogbook>()
        .Returns("get_Timestamp", time).Returns("get_LogbookType", type).Returns("get_ProgramBlock", block).Object;
    }

    [Fact]
    public void EventManagerLoadsTheSamplerLogbooksWithTheirEventCategories()
    {
      var start = new DateTime(2024, 5, 1, 8, 0, 0);
      var device = new InterfaceFake<IDevice>().Returns("get_IsLiquiline", true).Object;
      var configuration = new InterfaceFake<IConfiguration>().Returns("get_DatabaseId", 7L).Returns("get_Tag", "Sampler").Object;
      // Four entries, one minute apart, each map to a category. The version logbook gives
      // firmware_update, and Sampling gives start_sampling. StandardSampleEvent gives
      // start_program, and the state change gives digital_in_out.
      var logbooks = new List<ILogbook>
      {
        Logbook(start.AddMinutes(1), LogbookType.VersionLogbook),
        Logbook(start.AddMinutes(2), LogbookType.ProgramLogbook, ProgramBlockType.Sampling),
        Logbook(start.AddMinutes(3), LogbookType.ProgramLogbook, ProgramBlockType.StandardSampleEvent),
        Logbook(start.AddMinutes(4), LogbookType.StateChange),
      };
      // a device event of the repeated hour after the clock change, at the same local time as the last logbook, happened after it
      var repeatedHourEvent = new InterfaceFake<IDeviceEvent>().Returns("get_TimeStamp", start.AddMinutes(4))
        .Returns("get_Flags", DeviceEventTypes.IsHour25).Returns("get_EventCategory", DeviceEventCategoryType.PowerOnOff).Object;
      // One device event and the four logbooks are returned for any query of this layer.
      var measurements = new InterfaceFake<IMeasurementDatabaseLayer>()
        .Returns("GetDeviceEvents", new DatabaseResultList<IDeviceEvent>(new List<IDeviceEvent> { repeatedHourEvent }, true))
        .Returns("GetLogbookEntries", new DatabaseResultList<ILogbook>(logbooks, true)).Object;
      var structural = new InterfaceFake<IStructuralDatabaseLayer>()
        .Returns("GetDevice", new DatabaseResult<IDevice>(device, true)).Object;
      var database = new InterfaceFake<IDatabaseService>()
        .Returns("get_IsDatabaseLayerAvailable", true)
        .Returns("get_StructuralDatabaseLayer", structural)
        .Returns("get_MeasurementDatabaseLayer", measurements).Object;

      var manager = new EventDataManager2(database, null);
      // Configurations and the one-hour period are set before LoadEvents, which then reads events
      // for them.
      manager.InitOrUpdate(new[] { configuration }, new IPeriod[] { new Period(start, start.AddHours(1)) });
      manager.LoadEvents();

      Assert.True(manager.ContainsLogbook);
      Assert.True(manager.ContainsProgramLogbook);
      // The power event shares the state change's local time, yet it must come last, behind all
      // four logbook categories.
      Assert.Equal(
        new[] { DeviceEventCategoryType.firmware_update, DeviceEventCategoryType.start_sampling, DeviceEventCategoryType.start_program, DeviceEventCategoryType.digital_in_out, DeviceEventCategoryType.PowerOnOff },
        manager.AllEvents.Select(e => e.Category).ToArray());
      // Every event takes its device name from the configuration's tag.
      Assert.All(manager.AllEvents, e => Assert.Equal("Sampler", e.DeviceName));
    }

    [Fact]
    public void GraphGeneratorDrawsOneSeriesWithTheValuesOfEachSelectedChannel()
    {
      var start = new DateTime(2024, 6, 1, 0, 0, 0);
      var period = new Period(start, start.AddHours(1));
      var channelFake = new InterfaceFake<IAnalogChannel>()
        .Returns("get_Tag", "Flow").Returns("get_MeasurementUnit", "m3/h").Returns("get_IsAnalog", true);
      var channel = channelFake.Object;
      channelFake.On("Equals", args => ReferenceEquals(args[0], channel));
      var configuration = new InterfaceFake<IConfiguration>().Returns("get_DatabaseId", 7L).Object;
      var flow = new CombinedChannelInfo(new InterfaceFake<IDevice>().Object,
        new List<ChannelInfo> { new ChannelInfo(configuration, channel, AnalysisType.RawData, WizardChannelTypes.Measurement, "config") { ChannelState = new ChannelSetUpState() } },
        ChannelDataType.Analog);
      // The group covers the whole hour and holds the single flow channel.
      var group = new MeasurementGroup("Group", period);
      group.AddRange(new List<CombinedChannelInfo> { flow });
      // Six values, 0 to 5, are placed ten minutes apart across the hour.
      var values = Enumerable.Range(0, 6).Select(i => new ValueEntry(new AnalogMeasurement { Timestamp = start.AddMinutes(10 * i), Value = i }, 1)).ToList();
      // The data manager fake returns the same group, row count, period and values, whatever
      // GetValues is asked.
      var data = new InterfaceFake<IDataManager2>()
        .Returns("get_MeasurementGroups", new List<MeasurementGroup> { group }).Returns("get_RowCount", 6)
        .Returns("get_TotalPeriod", period).Returns("GetValues", values).Object;
      // The event manager is built over an empty database fake and never loaded, so the chart gets
      // no events.
      var events = new EventDataManager2(new InterfaceFake<IDatabaseService>().Object, null);

      using (var graph = new GraphGenerator())
      {
        graph.CreateChart(events, data, new VisualizationZoomPosition { RightZoomPosition = 100, LowerZoomPosition = 100 },
          new ChartSetUpState(), VisualizationDataIntegrityType.Ok);
        // SetDisplayArea runs after CreateChart, once the series exist.
        graph.SetDisplayArea();

        // Single throws unless exactly one series has points, so a second filled series or an
        // empty chart fails here.
        var series = graph.Chart.Series.Cast<Dundas.Charting.WinControl.Series>().Single(s => s.Points.Count > 0);
        // The points keep the input order, and their Y values equal the measurement values.
        Assert.Equal(new double[] { 0, 1, 2, 3, 4, 5 }, series.Points.Select(p => p.YValues[0]).ToArray());
      }
    }

    /// <summary>
    /// Returns the given template for any template request and an empty automatic layer, which is
    /// what the job editors read.
    /// </summary>
    private static IDatabaseService JobDatabase(IVisualizationTemplate template)
    {
      var structural = new InterfaceFake<IStructuralDatabaseLayer>().On("GetVisualizationTemplate", args => template).Object;
      return new InterfaceFake<IDatabaseService>()
        .Returns("get_IsDatabaseLayerAvailable", true)
        .Returns("get_AutomaticDatabaseLayer", new InterfaceFake<IAutomaticDatabaseLayer>().Object)
        .Returns("get_StructuralDatabaseLayer", structural).Object;
    }

    [Fact]
    public void ExcelJobEditorTakesTheWizardFileSettingsAndAcceptsAnActiveJobOnlyWithFormatAndContents()
    {
      var template = new VisualizationTemplate(AnalysisType.RawData) { Id = 5 };
      var database = JobDatabase(template);
      using (var control = new AutomaticExcelExportJobControl2())
      {
        control.SetModifyAccess(true);
        control.SetStartStopAccess(true);
        // The wizard overload builds a new job from the file settings. ValueHistoryAndEvents
        // becomes Data or Events, and Append becomes the Append file handling.
        control.Initialize(database, template, null, null, new List<IPeriod> { new Period(DateTime.Today, DateTime.Today.AddDays(1)) },
          "export", Path.GetTempPath(), FileFormatType.CSV, MaxFileSizeTypes.Size650, FileExportMode.Append, ExportTypes.ValueHistoryAndEvents);

        Assert.Equal(ExportTypes.Data | ExportTypes.Events, control.Job.ExportValues);
        Assert.Equal(ExportFileHandling.Append, control.Job.FileHandling);
        Assert.Equal(MaxFileSizeTypes.Size650, control.Job.MaxFileSize);
        Assert.Equal("export", control.Job.FileName);
      }

      // An active job in the temp folder with a name, Excel2003 format and Data exported is the
      // valid baseline.
      var job = new AutomaticExcelExportJob(template)
      {
        Id = 12, Activ = true, FilePath = Path.GetTempPath(), FileName = "values", FileFormat = FileFormatType.Excel2003, ExportValues = ExportTypes.Data
      };
      using (var control = new AutomaticExcelExportJobControl2())
      {
        control.Initialize(database, template, null, null, job);
        Assert.Same(job, control.Job);
        Assert.True(control.IsValid);

        // Exporting intervals alone must be refused, even though the folder, name and format are
        // unchanged.
        job.ExportValues = ExportTypes.Intervals;
        control.Initialize(database, template, null, null, job);
        Assert.False(control.IsValid);

        job.ExportValues = ExportTypes.Events;
        // The format also becomes None, and the job must be refused.
        job.FileFormat = FileFormatType.None;
        control.Initialize(database, template, null, null, job);
        Assert.False(control.IsValid);
      }
    }

    [Fact]
    public void MultiTemplatePdfEditorStartsANewJobForTheSelectedTemplatesInTheirOrder()
    {
      var first = new VisualizationTemplate(AnalysisType.RawData) { Id = 5 };
      var second = new VisualizationTemplate(AnalysisType.RawData) { Id = 6 };
      using (var control = new AutomaticMultiTemplatePdfExportJobControl())
      {
        // No job is given, so the control creates an inactive one; the templates are passed second
        // first.
        control.Initialize(JobDatabase(first), null, new List<IVisualizationTemplate> { second, first }, null);

        Assert.NotNull(control.Job);
        Assert.False(control.Job.Activ);
        Assert.True(control.IsValid);
        // Templates keeps the order it was given, 6 then 5, and does not sort by Id.
        Assert.Equal(new long[] { 6, 5 }, control.Templates.Select(t => t.Id).ToArray());
      }
    }

    [Fact]
    public void LayoutUpdateFillsOnlyTheMissingLayoutOfAStoredExcelJob()
    {
      var stored = new AutomaticExcelExportJob(new VisualizationTemplate()) { Id = 3 };
      // A stored job (Id 3) with no layout receives a non-empty layout.
      AutomaticExcelExportJobControl2.UpdateToLayoutSaving(stored, null);
      Assert.False(string.IsNullOrEmpty(stored.LayoutSettings));

      var withLayout = new AutomaticExcelExportJob(new VisualizationTemplate()) { Id = 4, LayoutSettings = "kept" };
      // A layout that is already present is left as it is.
      AutomaticExcelExportJobControl2.UpdateToLayoutSaving(withLayout, null);
      Assert.Equal("kept", withLayout.LayoutSettings);

      var unsaved = new AutomaticExcelExportJob(new VisualizationTemplate()) { Id = -1 };
      // A job with Id -1 ends with an empty string rather than null.
      AutomaticExcelExportJobControl2.UpdateToLayoutSaving(unsaved, null);
      Assert.Equal(string.Empty, unsaved.LayoutSettings);
    }
  }
}
