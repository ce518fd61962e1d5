using System.Windows.Forms;
using global::Infragistics.Win.UltraWinExplorerBar;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
    /// <summary>
    /// The task pane of the main window: the explorer bar that holds the task pane groups of the plug-ins.
    /// </summary>
    public class TaskPaneView : UltraExplorerBar
    {
        public TaskPaneView()
        {
            Dock = DockStyle.Fill;
        }
    }
}
