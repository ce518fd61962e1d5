/*
 * Checks how the window manager builds the task pane that plug-ins add their groups to. The test
 * builds a bare toolbars manager with one task pane tool on a task pane toolbar. It passes that,
 * with dock, tabbed-MDI and status-bar managers and a form, to the window manager and calls
 * Initialize before any group is requested. It then requests groups in a mixed order and checks
 * that they keep a fixed display order and that a repeated request returns the same group. Finally
 * it clicks an item to run the command stored in its Tag and removes a group only after emptying
 * it.
 */
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;
using Xunit;

namespace Fdm.Tests.SharedUserInterfaces
{
  public class WindowManagerTests
  {
    /// <summary>
    /// Command double that counts its Execute calls, so the click test can tell the item ran it
    /// exactly once.
    /// </summary>
    private class CountingCommand : SimpleCommand
    {
      public int Count { get; private set; }

      public override void Execute()
      {
        Count++;
      }
    }

    [Fact]
    public void TaskPaneGroupsKeepTheirOrderWhateverOrderThePluginsAskIn()
    {
      using (var form = new Form())
      {
        // The main window's task pane toolbar, as FdmMainWindow's designer builds it.
        var toolbars = new UltraToolbarsManager();
        toolbars.Tools.Add(new TaskPaneTool("TaskPane"));
        var taskPaneToolbar = new UltraTaskPaneToolbar("TaskPane");
        toolbars.Toolbars.Add(taskPaneToolbar);
        taskPaneToolbar.Tools.AddTool("TaskPane");

        var windowManager = new WindowManager(toolbars, new UltraDockManager(), new UltraTabbedMdiManager(), new UltraStatusBar(), form);
        windowManager.Initialize();

        // Groups are requested in an order unlike the expected one, so the order check below rests
        // on where the manager places them, not on call order.
        windowManager.GetTaskPaneGroup(TaskPaneGroup.ReadOut);
        windowManager.GetTaskPaneGroup(TaskPaneGroup.DataManagement);
        var visualization = windowManager.GetTaskPaneGroup(TaskPaneGroup.Visualization);
        windowManager.GetTaskPaneGroup(TaskPaneGroup.Reporting);

        // The control shown by the toolbar's only tool is the manager's own explorer bar.
        Assert.Same(windowManager.TaskPane, taskPaneToolbar.Tools[0].Control);
        // A second request for the same group returns the existing group rather than adding
        // another.
        Assert.Same(visualization, windowManager.GetTaskPaneGroup(TaskPaneGroup.Visualization));
        Assert.Equal(
            new[] { "ReadOutData", "Visualization", "Reporting", "DataManagement" },
            windowManager.TaskPane.Groups.Cast<UltraExplorerBarGroup>().Select(g => g.Key));

        // A plug-in's item runs the command in its Tag when clicked.
        var command = new CountingCommand();
        var item = visualization.Items.Add("Visualization.Show");
        item.Tag = command;
        windowManager.TaskPane.PerformClick(item);
        Assert.Equal(1, command.Count);

        // A group is removed only once its plug-ins have taken out their items.
        windowManager.RemoveTaskPaneGroup(TaskPaneGroup.Visualization);
        // The first remove leaves the group in place because it still holds an item.
        Assert.True(windowManager.ExistsTaskPaneGroup(TaskPaneGroup.Visualization));
        visualization.Items.Remove(item);
        windowManager.RemoveTaskPaneGroup(TaskPaneGroup.Visualization);
        Assert.False(windowManager.ExistsTaskPaneGroup(TaskPaneGroup.Visualization));
      }
    }
  }
}
