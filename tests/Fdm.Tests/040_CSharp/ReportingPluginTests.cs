/*
 * Tests the reporting plug-in's entries in the task pane. A real window manager with a task pane
 * toolbar is built on a form, the plug-in is initialized against faked services, and the items of
 * the reporting group are read back. The dashboard service fake reports reporting as available and
 * returns three dashboards, one of them without an owner. The access control fake grants only the
 * reporting permission, so user administration is refused. Whether the dashboard server can be
 * reached is the one input that differs between the tests.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DashboardAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Plugin.Reporting;
using Xunit;

namespace Fdm.Tests.Reporting
{
  public class ReportingPluginTests
  {
    /// <summary>
    /// The namespace part that the keys of the expected command entries begin with.
    /// </summary>
    private const string Prefix = "Jalvirio.Fdm.Plugin.Reporting.";

    /// <summary>
    /// Builds a dashboard fake whose HasOwner is true exactly when an owner is given, so passing
    /// null makes it a public one.
    /// </summary>
    private static IDashboard Dashboard(string id, string name, string owner)
    {
      return new InterfaceFake<IDashboard>().Returns("get_Id", id).Returns("get_Name", name)
        .Returns("get_Owner", owner).Returns("get_HasOwner", owner != null).Object;
    }

    // The reporting group of the task pane after the plug-in started for a user with the reporting permission.
    private static IList<UltraExplorerBarItem> ReportingItems(bool canConnect)
    {
      using (var form = new Form())
      {
        var toolbars = new UltraToolbarsManager();
        toolbars.Tools.Add(new TaskPaneTool("TaskPane"));
        var taskPaneToolbar = new UltraTaskPaneToolbar("TaskPane");
        toolbars.Toolbars.Add(taskPaneToolbar);
        taskPaneToolbar.Tools.AddTool("TaskPane");
        var windowManager = new WindowManager(toolbars, new UltraDockManager(), new UltraTabbedMdiManager(), new UltraStatusBar(), form);
        // The window manager is initialized on the task pane toolbar built above before the
        // plug-in adds its entries to it.
        windowManager.Initialize();

        var dashboards = new InterfaceFake<IDashboardAccessService>()
          .Returns("IsReportingAvailable", true).Returns("CanConnect", canConnect)
          .Returns("get_ServerAddress", "localhost")
          .Returns("GetDashboardList", new List<IDashboard> { Dashboard("b", "Energy", null), Dashboard("a", "Private", "someone"), Dashboard("c", "Alpha private", "someone") }).Object;
        var services = new InterfaceFake<IServiceManager>().Returns("get_DashboardService", dashboards)
          .Returns("get_OptionService", new InterfaceFake<IOptionService>().Returns("get_Culture", CultureInfo.InvariantCulture).Object).Object;
        var accessControl = new InterfaceFake<IAccessControlService>()
          .On("IsAllowed", args => (PermissionType)args[0] == PermissionType.PermBpiReporting).Object;
        var host = new InterfaceFake<IPluginHost>()
          .Returns("get_Services", services).Returns("get_WindowManager", windowManager)
          .Returns("get_AccessControlService", accessControl).Object;

        new ReportingPlugin().Initialize(host);

        return windowManager.GetTaskPaneGroup(TaskPaneGroup.Reporting).Items.ToList();
      }
    }

    [Fact]
    public void TheReportingGroupListsThePublicDashboardsAndTheNewAndProjectEntries()
    {
      IList<UltraExplorerBarItem> items = ReportingItems(true);

      // Without user administration a private dashboard is not shown, nor the assignment of dashboards; a hidden one
      // sorting first leaves no gap before the shown ones.
      Assert.Equal(new[] { "b", Prefix + "NewDashboardCommand", Prefix + "ReportProjectCommand" }, items.Select(i => i.Key));
      // The dashboard entry carries its command in Tag, which is checked here only by type name.
      Assert.Equal("OpenDashboardCommand", items[0].Tag.GetType().Name);
    }

    [Fact]
    public void AnUnreachableDashboardServerShowsOnlyTheErrorEntry()
    {
      IList<UltraExplorerBarItem> items = ReportingItems(false);

      // Single also fails if any dashboard or command entry is present beside the error entry.
      Assert.Equal(Prefix + "ShowErrorCommand", items.Single().Key);
    }
  }
}
