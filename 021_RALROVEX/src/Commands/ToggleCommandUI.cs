/*
 * Keeps a state button's Checked flag and a toggle command's State in step both ways. A click
 * copies Checked into State, and a State change copies State back into Checked.
 */
using System;
using Infragistics.Win.UltraWinToolbars;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Commands
{
    public class ToggleCommandUI<TCommand> : CommandUIBase where TCommand : ToggleCommand
    {
        private readonly StateButtonTool m_tool;
        private readonly TCommand m_command;

        public ToggleCommandUI(StateButtonTool tool, TCommand command)
        {
            if (tool == null)
            {
                throw new ArgumentNullException("tool");
            }
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            m_tool = tool;
            m_command = command;
            m_tool.ToolClick += HandleToolClick;
            // State can also change from code, and this subscription makes the button follow it.
            m_command.StateChanged += HandleCommandStateChanged;
        }

        // Manually set "Checked" to prevent another Click event
        private void HandleCommandStateChanged(object sender, EventArgs args)
        {
            if (m_tool.Checked != m_command.State)
            {
                m_tool.Checked = m_command.State;
            }
        }

        private void HandleToolClick(object sender, ToolClickEventArgs e)
        {
            // The equality checks stop a loop. Setting State here raises StateChanged, and its
            // handler finds Checked already equal, so it does nothing.
            if (m_command.State != m_tool.Checked)
            {
                m_command.State = m_tool.Checked;
            }
        }
    }
}
