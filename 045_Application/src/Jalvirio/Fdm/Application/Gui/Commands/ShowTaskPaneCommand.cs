using Jalvirio.Fdm.Application.Gui.Tools;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;

namespace Jalvirio.Fdm.Application.Gui.Commands
{
  /// <summary>
  /// Shows or hides the task pane of the main window.
  /// </summary>
  internal class ShowTaskPaneCommand : ToggleCommand
  {
    protected override void Execute(bool state)
    {
      ServiceManager.Instance.WindowManager.TaskPaneVisible = state;
    }
  }
}
