/*
 * Tests the online read plugin's wizard with faked services. It checks that the task pane item
 * opens the wizard at the device selection page, and which pages follow that page for each
 * combination of selected device, memory source and repeat flag. It also checks how the working
 * page reacts to the end of device detection and to the end of a read-out. The engine, state and
 * pages are internal types created by reflection, and their private handlers are invoked directly
 * with hand-made event arguments instead of being raised by the device access service. Access
 * control allows every action under a Professional licence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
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
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using Jalvirio.Fdm.Plugin.ReadDataOnline;
using Xunit;

namespace Fdm.Tests.ReadDataOnline
{
  public class ReadDataOnlinePluginTests
  {
    private static IServiceManager Services(IAccessControlService accessControl)
    {
      var options = new InterfaceFake<IOptionService>().Object;
      return new InterfaceFake<IServiceManager>().Returns("get_AccessControlService", accessControl).Returns("get_OptionService", options)
        .Returns("get_DatabaseService", new InterfaceFake<IDatabaseService>().Object)
        .Returns("get_TopologyService", new InterfaceFake<ITopologyService>().On("HasChildren", args => true).Object)
        .Returns("get_AuditTrailService", new InterfaceFake<IAuditTrailService>().Object)
        .Returns("get_DeviceAccessService", new InterfaceFake<IDeviceAccessService>().Object).Object;
    }

    private static IAccessControlService AccessControl()
    {
      var licensing = new InterfaceFake<ILicensing>().Returns("get_CurrentLicense", LicenseType.Professional).Object;
      return new InterfaceFake<IAccessControlService>().On("IsAllowed", args => true).Returns("get_Licensing", licensing).Object;
    }

    [Fact]
    public void TheOnlineInterfaceItemOpensTheReadWizardAtTheDevicePage()
    {
      using (var form = new Form())
      {
        // The window manager gets a task pane toolbar holding the TaskPane tool and a MainMenu
        // toolbar holding the View popup, each tool registered with the manager before it is added
        // by key.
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
        var host = new InterfaceFake<IPluginHost>()
          .Returns("get_Services", Services(accessControl)).Returns("get_WindowManager", windowManager)
          .Returns("get_AccessControlService", accessControl).Object;

        new ReadDataOnlinePlugin().Initialize(host);
        var item = windowManager.GetTaskPaneGroup(TaskPaneGroup.ReadOut).Items["ReadOutData.OnlineInterface"];
        // Clicking the item should open the wizard, whose host then sits in the first dock pane.
        windowManager.TaskPane.PerformClick(item);

        Control window = dockManager.ControlPanes[0].Control;
        Assert.IsType<WizardHost>(window);
        Assert.Contains(AllControls(window), c => c.GetType().Name == "DeviceSelectionPage");
      }
    }

    // A device of the plant is read at once from its memory, or after the device page from its memory card; a new
    // device first gets its interface, then the automatic read-out when it is to be repeated, then the device page.
    [Theory]
    [InlineData(true, DeviceMemorySource.DeviceMemory, false, "WorkingPage")]
    [InlineData(true, DeviceMemorySource.MemoryCardInDevice, false, "DeviceInfoPage WorkingPage")]
    [InlineData(false, DeviceMemorySource.DeviceMemory, false, "SelectInterfacePage DeviceInfoPage WorkingPage")]
    [InlineData(false, DeviceMemorySource.DeviceMemory, true, "SelectInterfacePage AutomaticPage DeviceInfoPage WorkingPage")]
    public void TheDeviceAndItsMemoryDecideWhichPagesFollowTheDeviceSelection(bool deviceSelected, DeviceMemorySource source, bool repeated, string pages)
    {
      Type engineType = typeof(ReadDataOnlinePlugin).Assembly.GetType("Jalvirio.Fdm.Plugin.ReadDataOnline.Wizard.ReadDataOnlineWizardEngine");
      // The engine's constructor is non-public, hence the instance and non-public binding flags,
      // with the services as its only argument.
      var engine = (IWizardEngine)Activator.CreateInstance(engineType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { Services(AccessControl()) }, null);
      // _wizardState is read only after Initialize, and its three flags are set before the first
      // NextPage.
      engine.Initialize(null);
      object state = engineType.GetField("_wizardState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(engine);
      state.GetType().GetProperty("IsDeviceSelected").SetValue(state, deviceSelected);
      state.GetType().GetProperty("DeviceMemorySource").SetValue(state, source);
      state.GetType().GetProperty("IsReadoutRepeated").SetValue(state, repeated);

      var followers = new List<string>();
      // Steps through the engine until no page follows, recording each page's type; for example,
      // no selected device, device memory and a repeated read-out give SelectInterfacePage,
      // AutomaticPage, DeviceInfoPage and WorkingPage.
      while (engine.NextPageAvailable)
      {
        followers.Add(engine.NextPage().GetType().Name);
      }
      Assert.Equal(pages, string.Join(" ", followers));
    }

    // The read-out's working page, as the wizard makes it for reading the memory of the given user's device.
    private static Control WorkingPage(IDeviceAccessService deviceAccess, Guid user)
    {
      Assembly plugin = typeof(ReadDataOnlinePlugin).Assembly;
      // The constructor takes the topology, device access, database, access control, audit trail,
      // option and template services in that order; of these, only device access is given per
      // test.
      object state = Activator.CreateInstance(plugin.GetType("Jalvirio.Fdm.Plugin.ReadDataOnline.Wizard.ReadFromInterfaceWizardState"),
        new InterfaceFake<ITopologyService>().Object, deviceAccess, new InterfaceFake<IDatabaseService>().Object, AccessControl(),
        new InterfaceFake<IAuditTrailService>().Object, new InterfaceFake<IOptionService>().Object, new InterfaceFake<ITemplateService>().Object);
      state.GetType().GetProperty("UserIdentifier").SetValue(state, user);
      state.GetType().GetProperty("DeviceMemorySource").SetValue(state, DeviceMemorySource.DeviceMemory);
      // The page is built over a state whose user and memory source are already set.
      return (Control)Activator.CreateInstance(plugin.GetType("Jalvirio.Fdm.Plugin.ReadDataOnline.Wizard.WorkingPage"), state);
    }

    private static void Raise(Control page, string handler, object args)
    {
      // Private handlers are found by name and take (sender, args); the sender is passed as null.
      page.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new[] { null, args });
    }

    // The read-out starts once the device detection has found the device; a device the licence doesn't cover is not read.
    [Theory]
    [InlineData(DeviceDetectionState.Finished, true)]
    [InlineData(DeviceDetectionState.LicenseViolation, false)]
    public void TheReadOutStartsWhenTheDetectionHasFoundTheDevice(DeviceDetectionState detection, bool read)
    {
      // A wait handle instead of a flag, so the wait works on whichever thread the page starts the
      // read.
      var readStarted = new ManualResetEventSlim();
      var deviceAccess = new InterfaceFake<IDeviceAccessService>().Returns("get_DeviceDetection", new InterfaceFake<IDeviceDetection>().Object)
        .On("BeginReadFromOnlineInterface", args => { readStarted.Set(); return null; }).Object;
      using (Control page = WorkingPage(deviceAccess, Guid.NewGuid()))
      {
        // The detection reports exactly one found setting.
        var settings = new List<IOnlineCommunicationSetting> { new InterfaceFake<IOnlineCommunicationSetting>().Object };
        Raise(page, "OnDetectionFinished", new SerialDeviceAutoDetectionEventArgs(settings, detection));

        // A read that should start is given up to ten seconds; one that should not start is
        // watched for one second, so the negative row always takes a second.
        Assert.Equal(read, readStarted.Wait(read ? 10000 : 1000));
      }
    }

    // When the read-out of the device memory has ended: a read-out without errors goes on to delete the data on
    // the device; after a database error the data stay on the device.
    [Theory]
    [InlineData(RecordStateType.Ok, true)]
    [InlineData(RecordStateType.DatabaseError, false)]
    public void OnlyAReadOutWithoutErrorsDeletesTheDataOnTheDevice(RecordStateType result, bool deleted)
    {
      bool deleteRequested = false;
      var deviceAccess = new InterfaceFake<IDeviceAccessService>().On("DeleteData", args => { deleteRequested = true; return null; })
        .Returns("get_DeviceDataHistoryManager", new InterfaceFake<IDeviceDataHistoryManager>().Object).Object;
      var user = Guid.NewGuid();
      using (Control page = WorkingPage(deviceAccess, user))
      {
        // The page's error field is set to Ok first, so the outcome depends only on the state
        // carried by the event.
        page.GetType().GetField("_errorsOccuredDuringImport", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(page, RecordStateType.Ok);
        // The event carries the page's own user identifier; its third argument is true for every
        // state other than Ok.
        Raise(page, "OnDataBlockRead", new DeviceDataReadStateEventArgs(result, true, result != RecordStateType.Ok, user, null));
      }

      // The fake records whether DeleteData was called while the event was handled; the check runs
      // after the page is disposed.
      Assert.Equal(deleted, deleteRequested);
    }

    private static System.Collections.Generic.IEnumerable<Control> AllControls(Control control)
    {
      return new[] { control }.Concat(control.Controls.OfType<Control>().SelectMany(AllControls));
    }
  }
}
