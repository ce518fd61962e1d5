/*
 * Tests the offline read plugin's wizard. It checks that the task pane item opens the wizard at
 * the folder page, that the device page hands every browsed entry and their combined period to the
 * wizard state, and that without a licence nothing can be chosen. Shared helpers build faked
 * services: the option service lists the temp folder as the only history folder, the mass-storage
 * browser accepts every folder and exposes its browse-finished event through an action the test
 * calls, and access control allows every action under a chosen licence. The engine's private state
 * is read by reflection after the device page has been deactivated.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using Jalvirio.Fdm.Application.Plugin.ReadDataOffline;
using Jalvirio.Fdm.Application.Plugin.ReadDataOffline.Wizard;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Xunit;

namespace Fdm.Tests.ReadDataOffline
{
  public class ReadDataOfflinePluginTests
  {
    // A mass-storage browser that finds every folder browsable; found(entries) reports what a browse found, as the
    // device access service does when its browse has ended.
    private static IMassStorageBrowser Browser(out Action<IMassStorageEntry[]> found)
    {
      // Collects the handlers the device page subscribes; found raises them with the browser as
      // sender.
      EventHandler<DeviceRecordInfoEventArgs> browsed = null;
      IMassStorageBrowser browser = new InterfaceFake<IMassStorageBrowser>().On("CanBrowse", args => true)
        .On("add_DeviceRecordInfoBrowsed", args => { browsed += (EventHandler<DeviceRecordInfoEventArgs>)args[0]; return null; }).Object;
      // found may only be called after a page has subscribed, since browsed is null until then and
      // invoking it would throw.
      found = entries => browsed(browser, new DeviceRecordInfoEventArgs(entries, null));
      return browser;
    }

    private static IServiceManager Services(IAccessControlService accessControl, IMassStorageBrowser browser)
    {
      // The temp folder is the one remembered folder, so the folder page starts with a folder that
      // exists.
      var folders = new StringCollection { Path.GetTempPath() };
      var options = new InterfaceFake<IOptionService>().Returns("get_ReadOffLineFileHistory", folders).Object;
      return new InterfaceFake<IServiceManager>().Returns("get_AccessControlService", accessControl).Returns("get_OptionService", options)
        .Returns("get_DatabaseService", new InterfaceFake<IDatabaseService>().Object)
        .Returns("get_TopologyService", new InterfaceFake<ITopologyService>().Object)
        .Returns("get_AuditTrailService", new InterfaceFake<IAuditTrailService>().Object)
        .Returns("get_DeviceAccessService", new InterfaceFake<IDeviceAccessService>().Returns("get_MassStorageBrowser", browser).Object).Object;
    }

    // By default a licence that covers every device type, so that the device page disables no row.
    private static IAccessControlService AccessControl(LicenseType license = LicenseType.FamilyPack)
    {
      var licensing = new InterfaceFake<ILicensing>().Returns("get_CurrentLicense", license).Object;
      // IsAllowed answers true for every request, so only the licence type varies between the
      // tests.
      return new InterfaceFake<IAccessControlService>().On("IsAllowed", args => true).Returns("get_Licensing", licensing).Object;
    }

    [Fact]
    public void TheMassStorageItemOpensTheReadWizardAtTheFolderPage()
    {
      using (var form = new Form())
      {
        // Builds the toolbar layout the window manager is given: a task pane tool in its own
        // toolbar and a View popup in MainMenu, each tool registered with the manager before it is
        // added to its toolbar by key.
        var toolbars = new UltraToolbarsManager();
        toolbars.Tools.Add(new TaskPaneTool("TaskPane"));
        var taskPaneToolbar = new UltraTaskPaneToolbar("TaskPane");
        toolbars.Toolbars.Add(taskPaneToolbar);
        taskPaneToolbar.Tools.AddTool("TaskPane");
        var view = new PopupMenuTool("View");
        toolbars.Tools.Add(view);
        var mainMenu = new UltraToolbar("MainMenu");
        toolbars.Toolbars.Add(mainMenu);
        mainMenu.Tools.AddTool("View");
        var dockManager = new UltraDockManager { HostControl = form };
        var windowManager = new WindowManager(toolbars, dockManager, new UltraTabbedMdiManager(), new UltraStatusBar(), form);
        windowManager.Initialize();
        var accessControl = AccessControl();
        Action<IMassStorageEntry[]> found;
        var host = new InterfaceFake<IPluginHost>()
          .Returns("get_Services", Services(accessControl, Browser(out found))).Returns("get_WindowManager", windowManager)
          .Returns("get_AccessControlService", accessControl).Object;

        // Initializing the plugin must put its item into the ReadOut group under the key looked up
        // next, or the indexer finds nothing.
        new ReadDataOfflinePlugin().Initialize(host);
        var item = windowManager.GetTaskPaneGroup(TaskPaneGroup.ReadOut).Items["ReadOutData.MassStorage"];
        windowManager.TaskPane.PerformClick(item);

        // The opened wizard is expected as the control of the first pane of the dock manager
        // hosted on the form.
        Control window = dockManager.ControlPanes[0].Control;
        Assert.IsType<WizardHost>(window);
        Assert.Contains(AllControls(window), c => c.GetType().Name == "FolderSelectorPage");
      }
    }

    /// <summary>
    /// Every entry is a new Memograph device with no record files and no existing devices, so only
    /// the tag and times differ between entries.
    /// </summary>
    private static IMassStorageEntry Entry(string tag, DateTime start, DateTime stop)
    {
      return new InterfaceFake<IMassStorageEntry>().Returns("get_Tag", tag).Returns("get_StartTime", start).Returns("get_StopTime", stop)
        .Returns("get_Status", MassStorageStatus.NewDevice).Returns("get_DeviceType", DeviceType.Memograph)
        .Returns("get_RecordFullFileNames", new List<string>()).Returns("get_ExistingDevices", new List<IDevice>()).Object;
    }

    // The folder page hands its folder to the device page, which browses it and selects every recorder found there;
    // leaving it hands those entries to the reader with the period from the first start to the last stop.
    [Fact]
    public void TheDevicePageReadsEveryEntryFoundInTheFolderOverTheirWholePeriod()
    {
      var first = Entry("Boiler", new DateTime(2020, 1, 1), new DateTime(2020, 1, 5));
      var second = Entry("Pump", new DateTime(2019, 12, 30), new DateTime(2020, 1, 3));
      Action<IMassStorageEntry[]> found;
      var engine = new ReadDataWizardEngine(Services(AccessControl(), Browser(out found)));
      // Initialize returns the first page, the folder page; activating it lets it take up the
      // history folder before Next is asked for.
      engine.Initialize(null).Activate(new List<IDefaultButton>(), true);

      // Next on the folder page gives the device page; the browse report only reaches the device
      // page once its activation has subscribed it.
      IWizardPage devicePage = engine.NextPage();
      devicePage.Activate(new List<IDefaultButton>(), true);
      found(new[] { first, second });
      devicePage.Deactivate();

      object state = typeof(ReadDataWizardEngine).GetField("m_readDataState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(engine);
      object entries = state.GetType().GetProperty("SelectedMassStorageEntries").GetValue(state);
      // Example: Pump starts earliest and Boiler stops latest, so the expected period runs from
      // Pump's start to Boiler's stop, a span that neither entry covers alone.
      var period = (IPeriod)state.GetType().GetProperty("SelectedPeriod").GetValue(state);
      // The entries are expected in the order they were found, first then second.
      Assert.Equal(new[] { first, second }, (IEnumerable<IMassStorageEntry>)entries);
      Assert.Equal(new DateTime(2019, 12, 30), period.StartTime);
      Assert.Equal(new DateTime(2020, 1, 5), period.StopTime);
    }

    // Without a licence the device page greys each record's row and unticks it again after ticking every row found
    // (the grid initializes a row again when a value of it changes): nothing is handed to the reader, Next stays off.
    [Fact]
    public void WithoutALicenceNoRecordCanBeChosen()
    {
      Action<IMassStorageEntry[]> found;
      // NoLicense replaces the default FamilyPack, while IsAllowed still answers true.
      var engine = new ReadDataWizardEngine(Services(AccessControl(LicenseType.NoLicense), Browser(out found)));
      engine.Initialize(null).Activate(new List<IDefaultButton>(), true);
      IWizardPage devicePage = engine.NextPage();
      using (var form = new Form())
      {
        // Unlike the previous test, the page is shown on a real form here, so its grid builds and
        // initializes rows as it would in the application.
        form.Controls.Add(devicePage.Page);
        form.Show();
        devicePage.Activate(new List<IDefaultButton>(), true);
        bool allowNext = true;
        // Starts as true, so the assertion passes only if the page raised a state change with
        // AllowNext false.
        devicePage.PageStateChanged += (sender, e) => allowNext = e.AllowNext;

        // the message that the records need the professional version is answered as a user would
        var timer = new Timer { Interval = 300 };
        // Each tick closes every open form other than the test's own, so a dialog shown while
        // found runs is dismissed and found can return.
        timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f != form).ToList().ForEach(f => f.Close());
        timer.Start();
        found(new[] { Entry("Tank", new DateTime(2026, 3, 1), new DateTime(2026, 3, 2)) });
        // Stopped before the asserts so that it closes nothing afterwards.
        timer.Stop();
        devicePage.Deactivate();

        object state = typeof(ReadDataWizardEngine).GetField("m_readDataState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(engine);
        Assert.Empty((IEnumerable<IMassStorageEntry>)state.GetType().GetProperty("SelectedMassStorageEntries").GetValue(state));
        Assert.False(allowNext);
      }
    }

    /// <summary>
    /// Depth-first: the control itself comes first, then each child's subtree in order.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<Control> AllControls(Control control)
    {
      return new[] { control }.Concat(control.Controls.OfType<Control>().SelectMany(AllControls));
    }
  }
}
