/*
 * Builds the real main window without a database connection and runs its non-public startup steps
 * by reflection through Call. One test checks that plug-in loading finds the audit-trail plug-in
 * and creates no plug-in type twice. The other reaches the window manager through the service
 * manager's non-public property and toggles the task pane with the View menu's Task pane entry.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Jalvirio.Fdm.Application.Gui;
using Jalvirio.Fdm.Application.Gui.Tools;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Xunit;

namespace Fdm.Tests.FdmApplication
{
  public class StartupTests
  {
    [Fact]
    public void MainWindowStartUpLoadsAndInitializesThePlugins()
    {
      var pluginLoader = new PluginLoader();
      using (var mainWindow = new FdmMainWindow())
      {
        mainWindow.Initialize(CheckConnectionSettingsErrorCode.NoConnection, false, pluginLoader);

        // the window's Load and the plug-in part of its Shown handler, without the modal "no database" box
        Call(mainWindow, "OnFdmMainWindowLoad", mainWindow, EventArgs.Empty);
        Call(mainWindow, "InitializePlugins");

        Assert.Contains(pluginLoader.Plugins, plugin => plugin.GetType().FullName == "Jalvirio.Fdm.Plugin.AuditTrail.AuditTrailPlugin");
        // Equal counts of plug-ins and of distinct plug-in types fail as soon as one type is
        // loaded twice.
        Assert.Equal(pluginLoader.Plugins.Count, pluginLoader.Plugins.Select(plugin => plugin.GetType()).Distinct().Count());
      }
    }

    [Fact]
    public void ViewMenuTaskPaneEntryHidesAndShowsTheTaskPane()
    {
      using (var mainWindow = new FdmMainWindow())
      {
        mainWindow.Initialize(CheckConnectionSettingsErrorCode.NoConnection, false, new PluginLoader());
        Call(mainWindow, "OnFdmMainWindowLoad", mainWindow, EventArgs.Empty);
        // The service manager type is looked up by name in the PluginLoader assembly. Instance is
        // public and static, so GetValue gets null as its target, while WindowManager is a
        // non-public instance property.
        var services = typeof(PluginLoader).Assembly.GetType("Jalvirio.Fdm.Application.Gui.Tools.ServiceManager")
          .GetProperty("Instance", BindingFlags.Static | BindingFlags.Public).GetValue(null);
        var windowManager = (Jalvirio.Fdm.Common.SharedUserInterfaces.WindowManager)services.GetType()
          .GetProperty("WindowManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(services);
        var menuBar = Descendants(mainWindow).OfType<MenuStrip>().First();
        var viewMenu = menuBar.Items.OfType<ToolStripMenuItem>().Single(item => item.Text == "&View");
        var taskPaneEntry = viewMenu.DropDownItems.OfType<ToolStripMenuItem>().Single(item => item.Text == "Task pane");
        // The task pane starts visible, and each click on the entry toggles it.
        Assert.True(windowManager.TaskPaneVisible);

        taskPaneEntry.PerformClick();
        Assert.False(windowManager.TaskPaneVisible);

        viewMenu.DropDownItems.OfType<ToolStripMenuItem>().Single(item => item.Text == "Task pane").PerformClick();
        Assert.True(windowManager.TaskPaneVisible);
        // shown again where the designer docked it, which is the only place its settings allow
        Assert.Equal(DockStyle.Left, Descendants(mainWindow).Single(control => control.Name == "TaskPane").Parent.Dock);
      }
    }

    /// <summary>
    /// Yields every control below parent depth-first, without parent itself.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent)
    {
      return parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
    }

    /// <summary>
    /// Only non-public instance methods are found; for an unknown name GetMethod returns null and
    /// Invoke on it throws, and an exception raised inside the method arrives wrapped in
    /// TargetInvocationException.
    /// </summary>
    private static void Call(object target, string method, params object[] arguments)
    {
      target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, arguments);
    }
  }
}
