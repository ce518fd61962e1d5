/*
 * Connects a toolbar button to a command. The constructor rejects a null button or command and
 * subscribes to the button's click, and each click runs the command's Execute.
 */
using System;
using Infragistics.Win.UltraWinToolbars;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Commands
{
    public class CommandUI<TCommand> : CommandUIBase where TCommand : SimpleCommand
    {
        private readonly ButtonTool m_tool;
        private readonly TCommand m_command;

        public CommandUI(ButtonTool tool, TCommand command)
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

            // Nothing in this class removes the handler, so the tool's event keeps a reference to
            // this object.
            m_tool.ToolClick += HandleToolClick;
        }

        private void HandleToolClick(object sender, ToolClickEventArgs e)
        {
            // The click arguments are ignored, and whatever Execute does happens for every click.
            m_command.Execute();
        }
    }
}
