/*
 * Lists the enabled administrator accounts from the access control service and lets the user pick
 * one of them. The constructor fills the list once and selects the first entry. OK is enabled only
 * while an entry is selected; when no account matches, OK stays disabled and only Cancel can close
 * the dialog. After the dialog closes, the caller reads SelectedAdministrator, which is null when
 * nothing is selected.
 */
using System.Linq;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement
{
    using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

    /// <summary>
    /// Lets the user choose the administrator account to log in with
    /// (asked when the default administrator must change the password).
    /// </summary>
    public class SelectAdministratorDialog : Form
    {
        /// <summary>
        /// The list keeps the IUser objects themselves as its items, and DisplayMember shows each
        /// one by its UserId property.
        /// </summary>
        private readonly ListBox _administrators = new ListBox { Dock = DockStyle.Fill, DisplayMember = "UserId" };

        public SelectAdministratorDialog(IAccessControlService accessControlService)
        {
            Text = SharedUserInterface.SelectAdministratorDialog_Administrator;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;

            var info = new Label { Dock = DockStyle.Top, Height = 40, Text = SharedUserInterface.SelectAdministratorDialog_InfoText };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            // Added first, the Fill-docked list is laid out last, so it takes the space left
            // between the info label at the top and the button panel at the bottom.
            Controls.Add(_administrators);
            Controls.Add(info);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;

            // Only accounts that are enabled and have the Administrator role are listed.
            foreach (IUser user in accessControlService.AllUsers.Where(u => u.Enabled && u.AccessRole == UserRoleType.Administrator))
            {
                _administrators.Items.Add(user);
            }

            if (_administrators.Items.Count > 0)
            {
                _administrators.SelectedIndex = 0;
            }

            // With no matching accounts, OK starts disabled.
            ok.Enabled = _administrators.Items.Count > 0;
            // Keeps OK in step with the selection each time the user changes it.
            _administrators.SelectedIndexChanged += (sender, e) => ok.Enabled = _administrators.SelectedItem != null;
        }

        public IUser SelectedAdministrator
        {
            get { return _administrators.SelectedItem as IUser; }
        }
    }
}
