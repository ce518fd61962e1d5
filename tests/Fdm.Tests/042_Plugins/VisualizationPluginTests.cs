/*
 * Drives the visualization plug-in and its wizard against fakes of the host and services.
 * AccessControl and Services build those fakes with InterfaceFake, naming each faked property by
 * its getter name, such as get_Licensing. The first test builds a real WindowManager over
 * toolbars, a dock manager and a form, initializes the plug-in through a fake host and clicks New
 * in the task pane. The other tests drive the wizard engine, the live-device helper and the chart
 * setup page directly, and AllControls finds pages and editors at any depth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.IAutoLogoffService;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Wizard;
using Jalvirio.Fdm.Plugin.Visualization;
using Jalvirio.Fdm.Plugin.Visualization.Wizard;
using Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartSetUp;
using Xunit;

namespace Fdm.Tests.VisualizationTests
{
  public class VisualizationPluginTests
  {
    /// <summary>
    /// Permission checks go to isAllowed with the call's first argument cast to PermissionType, and
    /// the fake's Licensing reports the given licence; a predicate such as permission !=
    /// CanEditTemplates grants every permission but that one.
    /// </summary>
    internal static IAccessControlService AccessControl(LicenseType license, Func<PermissionType, bool> isAllowed)
    {
      var licensing = new InterfaceFake<ILicensing>().Returns("get_CurrentLicense", license).Object;
      return new InterfaceFake<IAccessControlService>().On("IsAllowed", args => isAllowed((PermissionType)args[0]))
        .Returns("get_Licensing", licensing).Object;
    }

    /// <summary>
    /// Every service the plug-in asks for is faked: topology reports data available, options give
    /// an empty list of recently used templates, and a null templates argument is replaced by a
    /// template service that reports a template available.
    /// </summary>
    internal static IServiceManager Services(IAccessControlService accessControl, IDatabaseService database, ITemplateService templates = null)
    {
      return new InterfaceFake<IServiceManager>()
        .Returns("get_AccessControlService", accessControl).Returns("get_DatabaseService", database)
        .Returns("get_TopologyService", new InterfaceFake<ITopologyService>().Returns("get_IsDataAvailable", true).Object)
        .Returns("get_TemplateService", templates ?? new InterfaceFake<ITemplateService>().Returns("get_IsTemplateAvailable", true).Object)
        .Returns("get_OptionService", new InterfaceFake<IOptionService>().Returns("get_RecentUsedTemplates", new List<ITemplateReference>()).Object)
        .Returns("get_AutoLogoffService", new InterfaceFake<IAutoLogoffService>().Object).Object;
    }

    [Fact]
    public void TheUserSeesTheEntriesHeMayUseAndNewOpensTheVisualizationWizardAtTheDevices()
    {
      using (var form = new Form())
      {
        // The TaskPane tool sits on a task-pane toolbar and the View popup on the main menu before
        // the WindowManager is built over these toolbars; the host fake later hands out the same
        // toolbars manager and File menu, so the plug-in and the window manager share one set of
        // tools.
        var toolbars = new UltraToolbarsManager();
        toolbars.Tools.Add(new TaskPaneTool("TaskPane"));
        var taskPaneToolbar = new UltraTaskPaneToolbar("TaskPane");
        toolbars.Toolbars.Add(taskPaneToolbar);
        taskPaneToolbar.Tools.AddTool("TaskPane");
        var fileMenu = new PopupMenuTool("File");
        toolbars.Tools.Add(fileMenu);
        toolbars.Tools.Add(new PopupMenuTool("View"));
        var mainMenu = new UltraToolbar("MainMenu");
        toolbars.Toolbars.Add(mainMenu);
        mainMenu.Tools.AddTool("View");
        var dockManager = new UltraDockManager { HostControl = form };
        var windowManager = new WindowManager(toolbars, dockManager, new UltraTabbedMdiManager(), new UltraStatusBar(), form);
        windowManager.Initialize();
        // A Professional licence grants every permission except CanEditTemplates; with it, the
        // asserts below expect New and Open in the task pane and no Change entry.
        var accessControl = AccessControl(LicenseType.Professional, permission => permission != PermissionType.CanEditTemplates);
        var database = new InterfaceFake<IDatabaseService>().Object;
        var host = new InterfaceFake<IPluginHost>()
          .Returns("get_Services", Services(accessControl, database)).Returns("get_WindowManager", windowManager)
          .Returns("get_AccessControlService", accessControl).Returns("get_ToolbarsManager", toolbars).Returns("get_FileMenu", fileMenu).Object;

        new VisualizationPlugin().Initialize(host);
        var items = windowManager.GetTaskPaneGroup(TaskPaneGroup.Visualization).Items;
        Assert.True(items.Exists("Visualization.New") && items.Exists("Visualization.Open"));
        Assert.False(items.Exists("Visualization.Change"));
        // Clicking New must dock a WizardHost as the first control pane, and its control tree must
        // hold a SelectConfigurationsPage, the device page the wizard starts at.
        windowManager.TaskPane.PerformClick(items["Visualization.New"]);

        Control window = dockManager.ControlPanes[0].Control;
        Assert.IsType<WizardHost>(window);
        Assert.Contains(AllControls(window), c => c is SelectConfigurationsPage);
      }
    }

    // Saved data: devices, channels, then the time slots (no batch settings chosen), loading, the chart, which ends the
    // wizard; back from the chart returns to the time slots. Live data: reading the channels, choosing them, the live view.
    [Fact]
    public void TheNewVisualizationWizardLeadsThroughTheHistoryOrTheLivePages()
    {
      var database = new InterfaceFake<IDatabaseService>().Returns("get_IsDatabaseLayerAvailable", false).Object;
      var services = Services(AccessControl(LicenseType.Professional, permission => true), database);
      var history = new VisuWizardEngine(services, null);
      // Initialize(null) leaves the engine on its first page, the devices, so each NextPage call
      // moves exactly one page on and returns the page it reaches.
      history.Initialize(null);
      Assert.IsType<SelectChannelsPage>(history.NextPage());
      Assert.IsType<SelectTimeSlotPage>(history.NextPage());
      history.VisuWizardState.InitializeDataManager();
      Assert.IsType<LoadingDataPage>(history.NextPage());
      Assert.IsType<ShowGraphPage>(history.NextPage());
      Assert.False(history.NextPageAvailable);
      Assert.IsType<SelectTimeSlotPage>(history.PreviousPage());
      history.Dispose();

      var live = new VisuWizardEngine(services, null);
      live.Initialize(null);
      // VisuType is switched after Initialize but before the first NextPage, and that choice alone
      // sends the engine down the live pages instead of the saved-data ones.
      live.VisuWizardState.VisuType = VisuType.CurrentData;
      Assert.IsType<ReadingChannelsPage>(live.NextPage());
      Assert.IsType<SelectLiveViewChannelsPage>(live.NextPage());
      Assert.IsType<LiveViewPage>(live.NextPage());
      live.Dispose();
    }

    // The live view reaches a device over Ethernet at the port saved with it.
    [Fact]
    public void TheLiveViewReachesAnEthernetDeviceAtItsSavedPort()
    {
      var device = new Jalvirio.Fdm.Common.BusinessEntities.Device
      {
        DeviceType = DeviceType.MemographM,
        CommunicationSetting = new Jalvirio.Fdm.Common.BusinessEntities.OnlineCommunicationSetting(1, 8005, "127.0.0.1",
          Jalvirio.Fdm.Common.Interfaces.DeviceAccessService.DeviceCommunicationType.MemographM, 0)
      };
      // CreateLiveDevice builds the live device from the saved communication setting; the cast
      // throws InvalidCastException if any other kind of communication comes back, and the port
      // must equal the one saved in the setting.
      var tcp = (Jalvirio.Fdm.LiveDataInterfaces.LiveTcpComSettings)VisuHelpClass.CreateLiveDevice(device, null).Communication;
      Assert.Equal(8005, tcp.Port);
    }

    // Chart config, main settings: the page loads the chart's display area, the analog and digital shares follow each
    // other, and saving keeps the analog share.
    [Fact]
    public void TheChartMainSettingsLoadAndSaveTheDisplayArea()
    {
      // The analog and digital shares add up to 100: a DisplayArea of 70 loads as 30 digital, and
      // setting the analog editor to 40 moves digital to 60.
      var chart = new ChartSetUpState { DisplayArea = 70 };
      using (var page = new ChartMainSettingsPage(chart))
      {
        page.LoadSetUp();
        // Editors are keyed by control Name across the whole page, so renaming m_Digital or
        // m_Analogue in the page breaks these lookups, and two editors with the same name make
        // ToDictionary throw.
        var editors = AllControls(page).OfType<UltraNumericEditor>().ToDictionary(editor => editor.Name);
        Assert.Equal(30, editors["m_Digital"].Value);
        editors["m_Analogue"].Value = 40;
        Assert.Equal(60, editors["m_Digital"].Value);
        page.SaveSetUp();
        Assert.Equal(40, chart.DisplayArea);
      }
    }

    /// <summary>
    /// Yields the control itself first, then each child's subtree depth-first and lazily; because
    /// the root is part of the result, a call on a page also tests the page itself.
    /// </summary>
    internal static IEnumerable<Control> AllControls(Control control)
    {
      return new[] { control }.Concat(control.Controls.OfType<Control>().SelectMany(AllControls));
    }
  }
}
