using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections;
using Jalvirio.Fdm.Plugin.Export.Wizard;
using Xunit;

namespace Fdm.Tests.Export
{
  /// <summary>
  /// The export wizard's pages and its exporting activity over the real services, against a database of the test's own.
  /// </summary>
  public sealed class ExportWizardDatabaseTests : IDisposable
  {
    private static readonly DateTime Start = new DateTime(2024, 5, 1, 8, 0, 0);
    private readonly TestDatabase _database = new TestDatabase();
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "fdm_wizard_" + Guid.NewGuid().ToString("N"));
    private readonly ITopologyService _topology;
    private readonly Jalvirio.Fdm.Common.ArchivService.ArchivService _archive;
    private readonly ExportWizardState _state;

    public ExportWizardDatabaseTests()
    {
      Directory.CreateDirectory(_folder);
      // The archive service posts its events to the context it is created on: the thread pool's, not a form's.
      SynchronizationContext.SetSynchronizationContext(null);
      // Behind the licence check: without a licence the device selector refuses every device (no access).
      var accessControl = new LicensedAccessControl(_database.Service, Jalvirio.Fdm.Common.Interfaces.AccessControlService.LicenseType.FamilyPack);
      var auditTrail = new Jalvirio.Fdm.Common.AuditTrailService.AuditTrailService(_database.Service, accessControl);
      var options = new Jalvirio.Fdm.Common.OptionService.OptionService();
      _topology = new Jalvirio.Fdm.Common.TopologyService.TopologyService(_database.Service, auditTrail, accessControl);
      _archive = new Jalvirio.Fdm.Common.ArchivService.ArchivService(options, _database.Service, _topology, auditTrail, accessControl);

      // A device imported from CSV, as the import wizard does it: two channels, ten values a minute apart.
      string csv = Path.Combine(_folder, "import.csv");
      File.WriteAllLines(csv, new[] { "dd.MM.yyyy HH:mm;Temp;Pressure", ";C;bar" }
        .Concat(Enumerable.Range(0, 10).Select(i => Start.AddMinutes(i).ToString("dd.MM.yyyy HH:mm") + ";" + (20 + i) + ";" + (100 + i))));
      _topology.Refresh();
      Run(() => _archive.ImportFromCsv(_topology.RootNode, csv));
      _topology.Refresh();
      var templates = new Jalvirio.Fdm.Common.TemplateService.TemplateService(_database.Service, accessControl, auditTrail, _topology);
      templates.Refresh();
      var settings = new Jalvirio.Fdm.Common.ArchivService.Settings.SettingsArchiveService(_database.Service, options, templates, _topology, auditTrail, accessControl);
      // The wizard's own option service only records the file history, which stays out of the machine's settings file.
      var history = new InterfaceFake<Jalvirio.Fdm.Common.Interfaces.OptionService.IOptionService>()
        .Returns("get_ExportBinaryFileHistory", new System.Collections.Specialized.StringCollection())
        .Returns("get_ExportCsvFileHistory", new System.Collections.Specialized.StringCollection()).Object;
      _state = new ExportWizardState(_topology, null, _database.Service, history, _archive, templates, auditTrail, accessControl, settings);
    }

    public void Dispose()
    {
      _database.Dispose();
      Directory.Delete(_folder, true);
    }

    private void Run(Action job)
    {
      var done = new ManualResetEvent(false);
      EventHandler<ArchivingCompleteEventArgs> complete = (s, e) => done.Set();
      _archive.ActionComplete += complete;
      job();
      Wait(done, "the archive job");
      _archive.ActionComplete -= complete;
    }

    private static void Wait(WaitHandle done, string job)
    {
      Assert.True(done.WaitOne(60000), job + " did not end");
    }

    private static IEnumerable<Control> AllControls(Control control)
    {
      return new[] { control }.Concat(control.Controls.OfType<Control>().SelectMany(AllControls));
    }

    private static IEnumerable<UltraTreeNode> AllNodes(IEnumerable<UltraTreeNode> nodes)
    {
      return nodes.SelectMany(n => new[] { n }.Concat(AllNodes(n.Nodes)));
    }

    /// <summary>Selects the node in the page's plant view and presses its Add button, as a user does.</summary>
    private static void AddNode(UserControl page, PlantNodeType type)
    {
      var tree = AllControls(page).OfType<UltraTree>().Single();
      foreach (UltraTreeNode selected in tree.SelectedNodes.Cast<UltraTreeNode>().ToList())
      {
        selected.Selected = false;
      }
      AllNodes(tree.Nodes).First(n => ((IPlantNode)n.Tag).PlantNodeType == type).Selected = true;
      var selector = AllControls(page).Single(c => c.GetType().Name == "PlantViewSelector");
      ((Button)selector.GetType().GetField("m_AddButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(selector)).PerformClick();
    }

    /// <summary>Shows the file name page for the state's format with the file name typed in.</summary>
    private SelectFileNameAndSizePage ActivateFilePage(Form form, string fileName)
    {
      var filePage = new SelectFileNameAndSizePage(_state);
      form.Controls.Add(filePage);
      filePage.Activate(null, true);
      ((Control)typeof(SelectFileNameAndSizePage).GetField("m_FileName", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(filePage)).Text = Path.Combine(_folder, fileName);
      return filePage;
    }

    /// <summary>Runs the exporting page's activity (data or settings) and returns its result.</summary>
    private ActivityResultInfo Export(FileFormatType format, string fileName)
    {
      _state.FileType = format;
      _state.FilePath = _folder;
      _state.FileName = fileName;
      IActivity activity;
      if (format == FileFormatType.Settings)
      {
        var settingsActivity = new ExportSettingsActivity(_state);
        settingsActivity.Owner = new ExportingSettingsPage(settingsActivity, _state);
        activity = settingsActivity;
      }
      else
      {
        Type activityType = typeof(ExportWizardState).Assembly.GetType("Jalvirio.Fdm.Plugin.Export.Wizard.ExportWizardActivity");
        activity = (IActivity)Activator.CreateInstance(activityType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { _state, null }, null);
        activityType.GetProperty("Owner").SetValue(activity, new ExportingDataPage(activity, _state));
      }
      ActivityResultInfo result = null;
      var done = new ManualResetEvent(false);
      activity.Completed += info => { result = info; done.Set(); };
      activity.ProgressChanged += progress => { };
      activity.Begin();
      Wait(done, "the export");
      return result;
    }

    // Excel/CSV: the devices page hands on the configurations of the chosen device, the channels page
    // offers its channels, and the export writes their values of the period; with no device the page refuses.
    [Fact]
    public void ADevicesPeriodExportsToCsvAndToExcel()
    {
      using (var form = new Form())
      {
        var devicesPage = new SelectDevicesPage(_state);
        form.Controls.Add(devicesPage);
        form.Show();
        bool? allowNext = null;
        devicesPage.PageStateChanged += (s, e) => allowNext = e.AllowNext;
        devicesPage.Activate(null, true);
        Assert.False(allowNext);

        AddNode(devicesPage, PlantNodeType.Device);
        Assert.True(allowNext);
        Assert.True(devicesPage.IsValid);
        ConfigurationSelection selection = _state.SelectedConfigurations.Single();
        Assert.Equal(new[] { "Temp", "Pressure" }, selection.Configuration.Channels.Select(c => c.Tag));

        var channelsPage = new SelectChannelsPage(_state);
        form.Controls.Add(channelsPage);
        channelsPage.Activate(null, true);
        var channelTree = AllControls(channelsPage).OfType<UltraTree>().Single();
        Assert.Equal(new[] { "Temp", "Pressure" }, channelTree.Nodes[0].Nodes[0].Nodes.Select(n => ((ChildSelection)n.Tag).ChildName));

        // A click on the channel group's check box selects its channels.
        devicesPage.Hide();
        channelsPage.Dock = DockStyle.Fill;
        Application.DoEvents();
        Rectangle group = channelTree.Nodes[0].Nodes[0].Bounds;
        typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic)
          .Invoke(channelTree, new object[] { new MouseEventArgs(MouseButtons.Left, 1, group.Left + 8, group.Top + group.Height / 2, 0) });
        Assert.True(channelsPage.IsValid);
        Assert.Equal(2, selection.SelectedChannels.Count);

        var timePage = new SelectTimeSlotsPage(_state);
        form.Controls.Add(timePage);
        timePage.Activate(new List<IDefaultButton>(), true);
        Assert.True(timePage.IsValid);
        Assert.Equal(Start, _state.TimeSlots.Single().StartTime);

        // The file page offers values, events or both for CSV; it finds values in the period.
        _state.FileType = FileFormatType.CSV;
        var filePage = ActivateFilePage(form, "boiler.csv");
        Control data = (Control)typeof(SelectFileNameAndSizePage).GetField("m_data", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(filePage);
        data.GetType().GetProperty("SelectedIndex").SetValue(data, 0);
        Assert.True(filePage.IsValid);
        Assert.True(_state.IsValuesExported);
      }

      Assert.Equal(ActivityResultState.Success, Export(FileFormatType.CSV, "boiler.csv").ResultState);
      string[] lines = File.ReadAllLines(Directory.GetFiles(_folder, "boiler*.csv").Single());
      Assert.Equal("Date,Time,Status,Limit,Temp,Status,Limit,Pressure", lines[1]);
      Assert.Equal(Enumerable.Range(0, 10).Select(i => (20 + i) + ",State ok,Limit ok," + (100 + i)), lines.Skip(4).Select(l => string.Join(",", l.Split(',').Skip(4))));

      Assert.Equal(ActivityResultState.Success, Export(FileFormatType.Excel2003, "boiler.xls").ResultState);
      using (var stream = File.OpenRead(Directory.GetFiles(_folder, "boiler*.xls").Single()))
      {
        var sheet = NPOI.SS.UserModel.WorkbookFactory.Create(stream).GetSheetAt(0);
        Assert.Equal("Pressure", sheet.GetRow(1).GetCell(7).ToString());
        Assert.Equal(Enumerable.Range(0, 10).Select(i => (20 + i) + "," + (100 + i)), Enumerable.Range(4, 10).Select(r => sheet.GetRow(r).GetCell(4) + "," + sheet.GetRow(r).GetCell(7)));
      }
    }

    // Binary: the device page offers the configurations under their devices and hands on the device of the chosen one;
    // the file page asks for a new archive, which holds the device, its channels and values (read back behind the
    // licence check of the binary import, with the test's own licence).
    [Fact]
    public void AConfigurationExportsToABinaryArchive()
    {
      using (var form = new Form())
      {
        var devicePage = new SelectDevicePage(_state);
        form.Controls.Add(devicePage);
        form.Show();
        AddNode(devicePage, PlantNodeType.Configuration);
        Assert.True(devicePage.IsValid);
        Assert.Equal(new[] { "Temp", "Pressure" }, _state.SelectedDevices.Single().Configurations.Single().Channels.Select(c => c.Tag));

        Type timePageType = typeof(ExportWizardState).Assembly.GetType("Jalvirio.Fdm.Plugin.Export.Wizard.BinarySelectTimeSlotPage");
        var timePage = (IWizardPage)Activator.CreateInstance(timePageType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { _state }, null);
        timePage.Activate(null, true);
        Assert.True(timePage.IsValid);

        _state.FileType = FileFormatType.Binary;
        Assert.True(ActivateFilePage(form, "boiler.fdm").IsValid);
        Assert.Equal(FileExportMode.CreateNew, _state.FileExportMode);
      }

      Assert.Equal(ActivityResultState.Success, Export(FileFormatType.Binary, "boiler.fdm").ResultState);
      using (var target = new TestDatabase())
      {
        var accessControl = new LicensedAccessControl(target.Service, Jalvirio.Fdm.Common.Interfaces.AccessControlService.LicenseType.FamilyPack);
        var auditTrail = new Jalvirio.Fdm.Common.AuditTrailService.AuditTrailService(target.Service, accessControl);
        var topology = new Jalvirio.Fdm.Common.TopologyService.TopologyService(target.Service, auditTrail, accessControl);
        SynchronizationContext.SetSynchronizationContext(null);
        var archive = new Jalvirio.Fdm.Common.ArchivService.ArchivService(new Jalvirio.Fdm.Common.OptionService.OptionService(), target.Service, topology, auditTrail, accessControl);
        var done = new ManualResetEvent(false);
        ArchivingCompleteEventArgs imported = null;
        archive.ActionComplete += (s, e) => { imported = e; done.Set(); };
        archive.ActionFailed += (s, e) => done.Set();
        archive.ImportFromBinary(Path.Combine(_folder, "boiler.fdm"));
        Wait(done, "the import");
        Assert.Equal(ActivityResultState.Success, imported.ResultState);
        IChannel pressure = target.Service.StructuralDatabaseLayer.GetAllDevices().Results.Single().Configurations.Single().Channels.Last();
        Assert.Equal("Pressure", pressure.Tag);
        var values = target.Service.MeasurementDatabaseLayer.GetAnalogMeasurements((IAnalogChannel)pressure, new Period(Start, Start.AddHours(1)), 100).Results;
        Assert.Equal(Enumerable.Range(100, 10).Select(v => (float)v), values.Select(v => v.Value));
      }
    }

    // Settings backup: the zip holds every settings file, the visualization templates among them (the template tree's root is in the schema).
    [Fact]
    public void TheSettingsBackupWritesEverySettingsFile()
    {
      Assert.Equal(ActivityResultState.Success, Export(FileFormatType.Settings, "settings.zip").ResultState);
      using (var zip = System.IO.Compression.ZipFile.OpenRead(Path.Combine(_folder, "settings.zip")))
      {
        // The CodeMeter settings file is saved only where CodeMeter has written one (none here), the database
        // connection file only where the program's database set-up has saved one (not on a fresh machine).
        var expected = new[] { "Users.settings", "UserAdministration.settings", "Templates.zip.settings", "Devices.zip.settings", "AutomaticJobs.zip.settings", "Database.settings", "FdmSettings.xml.settings", "DbConfig.xml.settings" };
        Assert.Equal(File.Exists(PathUtilities.GetLoadFile(EH.Fdm.Common.Branding.Properties.Resources.DbConfigPath, EH.Fdm.Common.Branding.Properties.Resources.DbConfigName)) ? expected : expected.Take(7), zip.Entries.Select(e => e.FullName));
      }
    }
  }
}
