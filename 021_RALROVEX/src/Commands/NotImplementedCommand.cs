/*
 * Command whose Execute only shows a modal message box saying it is not implemented.
 */
using System.Windows.Forms;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Commands
{
    public class NotImplementedCommand : SimpleCommand
    {
        public override void Execute()
        {
            MessageBox.Show("Not implemented.");
        }
    }
}
