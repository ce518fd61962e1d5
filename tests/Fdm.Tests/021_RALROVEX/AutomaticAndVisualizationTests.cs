/*
 * Covers the automatic-job editors, the licence check per job type, the automatic service state
 * controller, the measurement cache and the splitter host. Most tests build database and option
 * services with InterfaceFake and configure only the getters the test needs. They then drive a
 * WinForms control directly without showing it. The splitter test does show a form, because its
 * assertions compare real panel heights. Where the dialog offers no public setter, private fields
 * are reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Tables;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
using Jalvirio.Fdm.Common.SharedUserInterfaces.GenericSplitter;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization;
using Xunit;

namespace Fdm.Tests.SharedUserInterfaces
{
  public class AutomaticAndVisualizationTests
  {
    [Fact]
    public void BinaryExportJobDialogAppliesTheChosenFilePathToTheJob()
    {
      // The database reports itself available and hands out an empty automatic layer fake.
      var database = new InterfaceFake<IDatabaseService>().Returns("get_IsDatabaseLayerAvailable", true)
        .Returns("get_AutomaticDatabaseLayer", new InterfaceFake<IAutomaticDatabaseLayer>().Object).Object;
      using (var dialog = new AutomaticBinaryExportJobDialog(database,
        new InterfaceFake<Jalvirio.Fdm.Common.Interfaces.OptionService.IOptionService>()
          .Returns("get_ExportBinaryFileHistory", new System.Collections.Specialized.StringCollection()).Object, new InterfaceFake<IDevice>().Object, true, true))
      {
        // GetField returns null for an unknown name, so renaming either private field makes this
        // test fail with a NullReferenceException rather than an assertion.
        var fields = typeof(AutomaticBinaryExportJobDialog);
        ((System.Windows.Forms.Control)fields.GetField("filePathEditor", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog)).Text =
          Path.Combine(Path.GetTempPath(), "values.fdm");
        var job = ((AutomaticBinaryExportJobControl)fields.GetField("automaticBinaryExportJobControl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dialog)).Job;

        // The combined path is split back into its parts: the temp path plus the name values.fdm
        // gives FileName values.fdm and DirName equal to GetTempPath, which keeps its trailing
        // separator.
        Assert.Equal("values.fdm", job.FileName);
        Assert.Equal(Path.GetTempPath(), job.DirName);
      }
    }

    [Fact]
    public void AutomaticJobsAreLicensedByLicenceJobTypeAndDeviceType()
    {
      var helper = AutomaticEntityHelper.Instance;

      // The cases cover several combinations. Unknown licence refuses a read job. Professional
      // allows PDF export, while Advanced refuses it but allows reading. OEMAdvanced refuses
      // reading on the Jalvirio_UHW device type, and a null job type is refused even under
      // Professional.
      Assert.False(helper.IsAccessLicensed(typeof(AutomaticReadJob), DeviceType.Unknown, LicenseType.Unknown));
      Assert.True(helper.IsAccessLicensed(typeof(AutomaticPdfExportJob), DeviceType.Unknown, LicenseType.Professional));
      Assert.False(helper.IsAccessLicensed(typeof(AutomaticPdfExportJob), DeviceType.Unknown, LicenseType.Advanced));
      Assert.True(helper.IsAccessLicensed(typeof(AutomaticReadJob), DeviceType.Unknown, LicenseType.Advanced));
      Assert.False(helper.IsAccessLicensed(typeof(AutomaticReadJob), DeviceType.Jalvirio_UHW, LicenseType.OEMAdvanced));
      Assert.False(helper.IsAccessLicensed((Type)null, DeviceType.Unknown, LicenseType.Professional));
    }

    // A job triggered by the device (batch end) is stored with the period the service schedules on its read-out port.
    [Fact]
    public void TriggerEditorKeepsTheDeviceTriggeredPeriodAsTheServiceReadsIt()
    {
      // Extern triggers are allowed at construction, before any settings are loaded, so
      // UpdateUISettings can keep the Extern event.
      using (var control = new AutomaticTriggerControl { IsExternTriggerAllowed = true })
      {
        AutomaticTriggerSettings changed = null;
        // The handler captures the settings the control reports after applying them; the assert
        // checks that Extern survived.
        control.OnValueChanged += s => changed = s;
        control.UpdateUISettings(new AutomaticTriggerSettings { CanExtern = true, IsActiv = true, EventKey = AutomaticTriggerTimeEvents.Extern });

        Assert.Equal(AutomaticTriggerTimeEvents.Extern, changed.EventKey);
      }
    }

    // The wizard pages set the access after loading the job; a job changed by another client is loaded again later.
    [Fact]
    public void TriggerEditorLetsOnlyAnAllowedUserEditTheStartOfAnActiveJob()
    {
      // Each pass builds a new control, and the using disposes it before the next pass, so the two
      // access values never share state.
      foreach (var allowed in new[] { true, false })
      using (var control = new AutomaticTriggerControl())
      {
        control.UpdateUISettings(new AutomaticTriggerSettings { IsActiv = true, EventKey = AutomaticTriggerTimeEvents.Daily });
        control.SetModifyAccess(allowed);
        // Controls.Find searches all nested children; indexing [0] throws if the editor is renamed
        // or missing.
        Assert.Equal(allowed, control.Controls.Find("startTimeEditor", true)[0].Enabled);

        // Switching to Weekly after access was set checks that the earlier access also applies to
        // the day editor that the new event shows.
        control.UpdateUISettings(new AutomaticTriggerSettings { IsActiv = true, EventKey = AutomaticTriggerTimeEvents.Weekly });
        Assert.Equal(allowed, control.Controls.Find("startDayEditor", true)[0].Enabled);
      }
    }

    [Fact]
    public void ServiceStateControllerReportsUnknownWhileTheDatabaseIsUnavailable()
    {
      var database = new InterfaceFake<IDatabaseService>().Returns("get_IsDatabaseLayerAvailable", false);
      // The fake database reports its layer as unavailable, so the controller cannot reach the
      // service state through it.
      var controller = new AutomaticServiceStateController(database.Object);
      var reported = new ManualResetEvent(false);
      StateChangeArgs.ServiceStates? state = null;
      controller.OnStateChanged += args => { state = args.State; reported.Set(); };

      // Stop sits in finally, so the controller is stopped whether or not the state report arrives
      // within 30 seconds.
      controller.Start();
      try
      {
        Assert.True(reported.WaitOne(TimeSpan.FromSeconds(30)));
      }
      finally
      {
        controller.Stop();
      }

      // Both the reported state and CurrentState must read Unknown, so the event and the property
      // agree.
      Assert.Equal(StateChangeArgs.ServiceStates.Unknown, state);
      Assert.Equal(StateChangeArgs.ServiceStates.Unknown, controller.CurrentState);
    }

    [Fact]
    public void MeasurementCacheKeepsTheRowsOfTheFirstTimeSlotAndAnswersByPeriod()
    {
      var start = new DateTime(2024, 3, 1, 0, 0, 0);
      var channelFake = new InterfaceFake<IAnalogChannel>()
        .Returns("get_Tag", "T1").Returns("get_MeasurementUnit", "m").Returns("get_IsAnalog", true);
      var channel = channelFake.Object;
      // Equals on the fake compares by reference, so a lookup with this same channel object
      // matches it and any other object does not.
      channelFake.On("Equals", args => ReferenceEquals(args[0], channel));
      var configuration = new InterfaceFake<IConfiguration>().Returns("get_DatabaseId", 7L).Object;
      var channelInfo = new ChannelInfo(configuration, channel, AnalysisType.RawData, WizardChannelTypes.Measurement, "config");
      var combined = new CombinedChannelInfo(new InterfaceFake<IDevice>().Object, new List<ChannelInfo> { channelInfo }, ChannelDataType.AnalogMeasurements);
      var slot = new Period(start, start.AddHours(1));
      var measurements = new List<IAnalogMeasurement>();
      // Adds six measurements at minutes 0, 10, 20, 30, 40 and 50, each with a value equal to its
      // minute.
      for (int minute = 0; minute < 60; minute += 10)
      {
        measurements.Add(new AnalogMeasurement { Timestamp = start.AddMinutes(minute), Value = minute });
      }

      var cache = new MeasurementCache();
      // Time slots are set before results are added, and the results go into that same slot.
      cache.InitOrUpdateTimeSlots(new List<IPeriod> { slot });
      cache.AddResults(combined, slot, measurements);

      Assert.Equal(6, cache.RowCount);
      // Minute 15 to 40 returns 20, 30 and 40: 10 lies before the start, and 40 is kept because it
      // equals the end.
      var between = cache.GetAnalogMeasurements(combined, new Period(start.AddMinutes(15), start.AddMinutes(40)));
      Assert.Equal(new[] { 20f, 30f, 40f }, new[] { between[0].Value, between[1].Value, between[2].Value });
      Assert.Equal(3, between.Count);
      // A period whose end lies before its start returns no rows rather than throwing.
      Assert.Empty(cache.GetAnalogMeasurements(combined, new Period(start.AddMinutes(40), start.AddMinutes(15))));

      // Moving the slot to start at minute 25 drops the rows at 0, 10 and 20, leaving 30, 40 and
      // 50, so row 0 is minute 30.
      cache.InitOrUpdateTimeSlots(new List<IPeriod> { new Period(start.AddMinutes(25), start.AddHours(2)) });
      Assert.Equal(3, cache.RowCount);
      Assert.Equal(start.AddMinutes(30), cache.GetMainTimestampForRow(0).TimeStamp);
    }

    [Fact]
    public void SplitterHostGivesTheRoomOfCollapsedPanelsToTheOpenOneAndKeepsItOpen()
    {
      // The form is shown and the messages pumped so the docked host gets real heights before and
      // after collapsing.
      using (var form = new System.Windows.Forms.Form { ClientSize = new System.Drawing.Size(400, 600) })
      {
        var host = new GenericSplitterHost(3) { Dock = System.Windows.Forms.DockStyle.Fill };
        form.Controls.Add(host);
        form.Show();
        System.Windows.Forms.Application.DoEvents();
        // The height of the last panel is taken while all three panels are open and serves as the
        // reference.
        int openHeight = host.Panels[2].Height;

        host.CollapsePanel(0, true);
        host.CollapsePanel(1, true);
        System.Windows.Forms.Application.DoEvents();

        // With panels 0 and 1 collapsed, the last open panel may no longer collapse and takes
        // their room. The collapsed panel 0 stays collapsible.
        Assert.False(host.Panels[2].AllowCollapse);
        Assert.True(host.Panels[0].AllowCollapse);
        Assert.True(host.Panels[2].Height > openHeight);
        Assert.True(host.Panels[0].Height < openHeight);
      }
    }

    [Fact]
    public void PdfJobEditorAcceptsAnActiveJobOnlyWithAnExistingFolderAFileNameAndContents()
    {
      var template = new VisualizationTemplate(AnalysisType.RawData) { Id = 5 };
      // Every GetVisualizationTemplate call returns the same template, whatever its arguments.
      var structural = new InterfaceFake<IStructuralDatabaseLayer>().On("GetVisualizationTemplate", args => template).Object;
      var database = new InterfaceFake<IDatabaseService>()
        .Returns("get_IsDatabaseLayerAvailable", true)
        .Returns("get_AutomaticDatabaseLayer", new InterfaceFake<IAutomaticDatabaseLayer>().Object)
        .Returns("get_StructuralDatabaseLayer", structural).Object;
      // An active job with an existing folder, a file name and values exported is the valid
      // baseline.
      var job = new AutomaticPdfExportJob(template) { Id = 12, Activ = true, FilePath = Path.GetTempPath(), FileName = "report", AreValuesExported = true };

      using (var control = new AutomaticPdfExportJobControl())
      {
        // Access is granted before Initialize, which then loads the job into the editors.
        control.SetModifyAccess(true);
        control.SetStartStopAccess(true);
        control.Initialize(database, template, null, job);
        Assert.Same(job, control.Job);
        Assert.True(control.IsValid);

        // A GUID-named subfolder of the temp path does not exist, and Initialize is repeated so
        // validation sees the changed job.
        job.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        control.Initialize(database, template, null, job);
        Assert.False(control.IsValid);

        job.FilePath = Path.GetTempPath();
        // The folder is valid again, but with values no longer exported the job has no contents
        // and must be refused.
        job.AreValuesExported = false;
        control.Initialize(database, template, null, job);
        Assert.False(control.IsValid);
      }
    }

    // A new job is scheduled by the length of the exported period: a quarter quarterly, a year yearly.
    [Fact]
    public void NewPdfJobIsScheduledByTheLengthOfTheExportedPeriod()
    {
      var template = new VisualizationTemplate(AnalysisType.RawData) { Id = 5 };
      var database = new InterfaceFake<IDatabaseService>()
        .Returns("get_IsDatabaseLayerAvailable", true)
        .Returns("get_AutomaticDatabaseLayer", new InterfaceFake<IAutomaticDatabaseLayer>().Object)
        .Returns("get_StructuralDatabaseLayer", new InterfaceFake<IStructuralDatabaseLayer>().Object).Object;
      var start = new DateTime(2024, 7, 1);
      // Three months from the start maps to Quarterly and one year to Yearly; each key is the stop
      // of the exported period.
      var expected = new Dictionary<DateTime, AutomaticTriggerTimeEvents> { { start.AddMonths(3), AutomaticTriggerTimeEvents.Quarterly }, { start.AddYears(1), AutomaticTriggerTimeEvents.Yearly } };

      foreach (var stop in expected.Keys)
      {
        // A fresh control per period keeps the trigger chosen for one period from leaking into the
        // next.
        using (var control = new AutomaticPdfExportJobControl())
        {
          control.Initialize(database, template, null, new List<IPeriod> { new Period(start, stop) }, "report", Path.GetTempPath(),
            FileFormatType.None, MaxFileSizeTypes.Unlimited, FileExportMode.Override, false, true, false);
          Assert.Equal(expected[stop], control.Job.Trigger.EventPeriod);
        }
      }
    }
  }
}
