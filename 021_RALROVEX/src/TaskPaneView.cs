using System.Windows.Forms;
using global::Infragistics.Win.UltraWinExplorerBar;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Commands;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
    /// <summary>
    /// The task pane of the main window: the explorer bar that holds the task pane groups of the plug-ins.
    /// A click on an item runs the command the plug-in put in the item's Tag.
    /// </summary>
    public class TaskPaneView : UltraExplorerBar
    {
        public TaskPaneView()
        {
            Dock = DockStyle.Fill;
            ItemClick += OnItemClick;
        }

        private static void OnItemClick(object sender, ItemEventArgs e)
        {
            var command = e.Item.Tag as SimpleCommand;
            if (command != null)
            {
                command.Execute();
            }
        }
    }
}
