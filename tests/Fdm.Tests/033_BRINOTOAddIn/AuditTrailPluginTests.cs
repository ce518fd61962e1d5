/*
 * Builds the main window's menus, task pane and docking over real Infragistics managers, wires the
 * audit trail plug-in to faked host services, and checks what it adds to the Extras menu. The
 * first test grants every permission, clicks the new menu entry through reflection, and reads the
 * opened window's private grid to count the events its default filter shows. The second denies the
 * permission and checks that no entry is added. InterfaceFake objects answer by member name, with
 * property getters named get_X.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Jalvirio.Fdm.Common.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Plugin.AuditTrail;
using Xunit;

namespace Fdm.Tests.AuditTrail
{
  public class AuditTrailPluginTests
  {
    /// <summary>
    /// A faked audit event whose getters return the given time, user and text. The category is
    /// always "Application".
    /// </summary>
    private static IAuditTrailEvent Event(DateTime timeStamp, string user, string text)
    {
      return new InterfaceFake<IAuditTrailEvent>()
        .Returns("get_TimeStamp", timeStamp).Returns("get_UserName", user)
        .Returns("get_CategoryText", "Application").Returns("get_FullEventText", text).Object;
    }

    [Fact]
    public void AllowedUserOpensTheAuditTrailFromTheExtrasMenuAndSeesTheFilteredEvents()
    {
      using (var form = new Form())
      {
        // The main window's menu and task pane as FdmMainWindow builds them: "MainMenu" with "Extras" and "View".
        var toolbars = new UltraToolbarsManager();
        toolbars.Tools.Add(new TaskPaneTool("TaskPane"));
        var taskPaneToolbar = new UltraTaskPaneToolbar("TaskPane");
        toolbars.Toolbars.Add(taskPaneToolbar);
        taskPaneToolbar.Tools.AddTool("TaskPane");
        var extras = new PopupMenuTool("Extras");
        var view = new PopupMenuTool("View");
        toolbars.Tools.Add(extras);
        toolbars.Tools.Add(view);
        var mainMenu = new UltraToolbar("MainMenu");
        toolbars.Toolbars.Add(mainMenu);
        mainMenu.Tools.AddTool("Extras");
        mainMenu.Tools.AddTool("View");
        // The form hosts the docking panes, so the audit trail window opens as dockManager's first
        // control pane.
        var dockManager = new UltraDockManager { HostControl = form };
        var windowManager = new WindowManager(toolbars, dockManager, new UltraTabbedMdiManager(), new UltraStatusBar(), form);
        windowManager.Initialize();

        var allowed = new List<PermissionType>();
        // Records every permission the plug-in asks about and grants each of them.
        var accessControl = new InterfaceFake<IAccessControlService>()
          .On("IsAllowed", args => { allowed.Add((PermissionType)args[0]); return true; }).Object;
        // The audit trail as the database holds it; the window's default filter shows the last four weeks.
        var stored = new List<IAuditTrailEvent>
        {
          Event(DateTime.Now.AddDays(-60), "admin", "Login"),
          Event(DateTime.Now.AddHours(-2), "admin", "Login"),
          Event(DateTime.Now.AddHours(-1), "operator", "Logout"),
        };
        // The database layer returns all three stored events, and filtering happens in the window.
        var structural = new InterfaceFake<IStructuralDatabaseLayer>()
          .Returns("GetAuditTrailEvents", new DatabaseResultList<IAuditTrailEvent>(stored, true)).Object;
        var database = new InterfaceFake<IDatabaseService>()
          .Returns("get_IsDatabaseLayerAvailable", true).Returns("get_StructuralDatabaseLayer", structural).Object;
        var auditTrail = new AuditTrailService(database, accessControl);
        var services = new InterfaceFake<IServiceManager>().Returns("get_AuditTrailService", auditTrail).Object;
        var host = new InterfaceFake<IPluginHost>()
          .Returns("get_Services", services).Returns("get_WindowManager", windowManager)
          .Returns("get_AccessControlService", accessControl).Returns("get_ToolbarsManager", toolbars)
          .Returns("get_ExtrasMenu", extras).Object;

        new AuditTrailPlugin().Initialize(host);

        // Initialization is expected to ask exactly one permission, ViewSoftwareLog.
        Assert.Equal("ViewSoftwareLog", string.Join(",", allowed));
        Assert.True(extras.Tools.Exists("AuditTrail"));
        var button = toolbars.Tools["AuditTrail"];
        // OnToolClick is not public, so the click is raised through reflection on the tool's base
        // type.
        typeof(ToolBase).GetMethod("OnToolClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, null);

        // While the window is open the menu button is disabled, and the View menu has gained one
        // entry.
        Assert.False(button.SharedProps.Enabled);
        Assert.Equal(1, view.Tools.Count);
        // The event grid is a private field of the docked window's control, read through
        // reflection.
        var grid = (UltraGrid)dockManager.ControlPanes[0].Control.GetType()
          .GetField("m_eventGrid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dockManager.ControlPanes[0].Control);
        // Only the events one and two hours old fall within the four-week filter. The one 60 days
        // old is left out.
        Assert.Equal(2, grid.Rows.Count);
      }
    }

    [Fact]
    public void UserWithoutTheAuditTrailPermissionGetsNoMenuEntry()
    {
      using (var invoker = new Control())
      {
        var toolbars = new UltraToolbarsManager();
        var extras = new PopupMenuTool("Extras");
        toolbars.Tools.Add(extras);
        // This host has no services, and its window manager fake offers only an invoke control.
        // The permission check answers false.
        var host = new InterfaceFake<IPluginHost>()
          .Returns("get_WindowManager", new InterfaceFake<IWindowManager>().Returns("get_InvokeObject", invoker).Object)
          .Returns("get_AccessControlService", new InterfaceFake<IAccessControlService>().Returns("IsAllowed", false).Object)
          .Returns("get_ToolbarsManager", toolbars).Returns("get_ExtrasMenu", extras).Object;

        new AuditTrailPlugin().Initialize(host);

        Assert.False(toolbars.Tools.Exists("AuditTrail"));
        Assert.False(extras.Tools.Exists("AuditTrail"));
      }
    }
  }
}
