/*
 * Base command tied to an explorer-bar item that keeps an enabled flag and runs the subclass
 * action only while enabled. Setting IsEnabled to a new value first changes the item's alpha
 * level, moving onto the control's thread if needed. It then stores the flag and raises
 * EnabledChanged.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinExplorerBar;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Commands
{
    public abstract class TaskPaneCommand : SimpleCommand
    {
        private bool m_isEnabled = true;

        protected TaskPaneCommand(UltraExplorerBarItem taskPaneItem)
        {
            TaskPaneItem = taskPaneItem;
        }

        public UltraExplorerBarItem TaskPaneItem { get; private set; }

        public bool IsEnabled
        {
            get { return m_isEnabled; }
            set
            {
                // Setting the current value again changes nothing and raises no event.
                if (value != m_isEnabled)
                {
                    UpdateTaskPaneItem(value);
                    m_isEnabled = value;

                    if (EnabledChanged != null)
                    {
                        // The old value can be written as !value because this line is reached only
                        // when the flag actually changed.
                        EnabledChanged(this, new EnabledChangedEventArgs(!value, value));
                    }
                }
            }
        }

        public event EventHandler<EnabledChangedEventArgs> EnabledChanged;

        /// <summary>
        /// This method is sealed, so subclasses put their work in ExecuteIfEnabled and cannot
        /// bypass the enabled check.
        /// </summary>
        public sealed override void Execute()
        {
            if (IsEnabled)
            {
                ExecuteIfEnabled();
            }
        }

        public abstract void ExecuteIfEnabled(); 

        private void UpdateTaskPaneItem(bool value)
        {
            if (TaskPaneItem.ExplorerBar != null && TaskPaneItem.ExplorerBar.InvokeRequired)
            {
                // Invoke re-enters this method on the control's thread and waits for it to finish
                // before returning.
                TaskPaneItem.ExplorerBar.Invoke((MethodInvoker)(() => UpdateTaskPaneItem(value)));
                return;
            }
            
            // Enabled sets alpha level 0 and disabled sets 50.
            TaskPaneItem.Settings.AppearancesSmall.Appearance.AlphaLevel = (short)(value ? 0 : 50);
        }
    }
}
