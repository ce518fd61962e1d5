/*
 * Extends the Nevron diagram toolbar builder so the standard toolbar set gains a target node
 * command. The base builder produces the toolbars, each toolbar titled "Tools" gets the command
 * appended in place, and the list is returned as an array.
 */
namespace Jalvirio.Diagramer.Application.Diagram
{
    using System.Collections;

    using Jalvirio.Diagramer.Application.Diagram.Commands;

    using Nevron.Diagram.WinForm.Commands;
    using Nevron.UI.WinForm.Controls;

    /// <summary>
    /// This object builds all diagram toolbars, but we can add our commands.
    /// </summary>
    [System.Serializable]
    public class DocumentToolbarBuilder : NDiagramToolbarsBuilder
    {
        private const string ToolsToolbarName = "Tools";

        /// <summary>
        /// Builds the tool bars.
        /// </summary>
        /// <returns></returns>
        public override NDockingToolbar[] BuildToolbars()
        {
            // The base toolbars are copied into a list so they can be inspected one by one and
            // converted back to an array at the end.
            ArrayList toolbarsList = new ArrayList(base.BuildToolbars());

            for (int i = 0; i < toolbarsList.Count; i++)
            {
                NToolbar toolbar = toolbarsList[i] as NToolbar;

                // Entries that are not NToolbar instances are skipped, and the title must match
                // "Tools" exactly, case included.
                if (toolbar != null && toolbar.Text == ToolsToolbarName)
                {
                    toolbar.Commands.Add(this.GetTargetNodeCommand());
                }
            }

            // Passing the element type makes ToArray build an NDockingToolbar array, so the cast
            // succeeds.
            return (NDockingToolbar[])toolbarsList.ToArray(typeof(NDockingToolbar));
        }

		private NCommand GetTargetNodeCommand()
		{
			NCommand command = this.CreateCommand(TargetNodeCommand.CommandId, false);
			command.Properties.Name = TargetNodeCommand.CommandName;
			return command;
		}

        private NCommand GetImageNodeCommand()
        {
            NCommand command = this.CreateCommand((int)ImageNodeCommand.CommandId, false);
			command.Properties.Name = ImageNodeCommand.CommandName;
			return command;
        }

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DocumentToolbarBuilder()
        {
        }

        #endregion
    }
}
