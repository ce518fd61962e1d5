using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Xunit;

namespace Fdm.Tests.SharedUserInterfaces
{
  public class WindowManagerTests
  {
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

        windowManager.GetTaskPaneGroup(TaskPaneGroup.ReadOut);
        windowManager.GetTaskPaneGroup(TaskPaneGroup.DataManagement);
        var visualization = windowManager.GetTaskPaneGroup(TaskPaneGroup.Visualization);
        windowManager.GetTaskPaneGroup(TaskPaneGroup.Reporting);

        Assert.Same(windowManager.TaskPane, taskPaneToolbar.Tools[0].Control);
        Assert.Same(visualization, windowManager.GetTaskPaneGroup(TaskPaneGroup.Visualization));
        Assert.Equal(
            new[] { "ReadOutData", "Visualization", "Reporting", "DataManagement" },
            windowManager.TaskPane.Groups.Cast<UltraExplorerBarGroup>().Select(g => g.Key));

        windowManager.RemoveTaskPaneGroup(TaskPaneGroup.Visualization);
        Assert.False(windowManager.ExistsTaskPaneGroup(TaskPaneGroup.Visualization));
      }
    }
  }
}
