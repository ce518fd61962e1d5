/*
 * Builds a fixed-size modal dialog that shows the EditUser control above a strip of Help, Cancel
 * and OK buttons. The OK button is enabled only while EditUser.AllowSaving returns true, and that
 * is checked again on every UserInputTextChanged. Pressing OK calls EditUser.SaveUser and closes
 * the dialog with DialogResult.OK only when the save succeeds, so a failed save leaves the dialog
 * open. Cancel closes the dialog through CancelButton, and both the Help button and F1 open the
 * help topic for adding or for editing, depending on the mode flag.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Jalvirio.Fdm.Common.Resources.UserAdministration;
using Jalvirio.Fdm.Plugin.UserAdministration.Model;

namespace Jalvirio.Fdm.Plugin.UserAdministration
{
    /// <summary>
    /// Dialog around the <see cref="EditUser"/> control: adds a new user to the model or changes an existing one.
    /// </summary>
    public class EditUserDialog : Form
    {
        private readonly EditUser _editUser = new EditUser();
        private readonly Button _okButton = new Button();
        /// <summary>
        /// Picks the help topic in ShowHelp; the constructor picks the window title from the same
        /// flag.
        /// </summary>
        private readonly bool _isAddUser;

        public EditUserDialog(UserModel model, IDatabaseService databaseService, IAccessControlService accessControlService, bool isAddUser, IUser user)
        {
            _isAddUser = isAddUser;
            Text = isAddUser ? Resources.Str_AddUser : Resources.Str_EditUser;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;

            _editUser.Dock = DockStyle.Fill;
            // Initialize must run before AllowSaving is first read for the OK button's starting
            // state below.
            _editUser.Initialize(accessControlService, model, new CheckPasswordSettings(databaseService), isAddUser, user);
            _editUser.UserInputTextChanged += (sender, e) => _okButton.Enabled = _editUser.AllowSaving();

            _okButton.Text = Resources.EditUserDialog_Ok;
            // Sets the starting state directly, because the text-changed handler runs only after
            // the user types something.
            _okButton.Enabled = _editUser.AllowSaving();
            _okButton.Click += OnOkButtonClick;
            var cancelButton = new Button { Text = Resources.EditUserDialog_Cancel, DialogResult = DialogResult.Cancel };
            var helpButton = new Button { Text = Resources.EditUserDialog_Help };
            helpButton.Click += (sender, e) => ShowHelp();
            // Marking the request handled stops it from being passed on after the help topic has
            // opened.
            HelpRequested += (sender, e) => { ShowHelp(); e.Handled = true; };

            // With RightToLeft flow the first button added sits at the right edge, so the buttons
            // read OK, Cancel, Help from left to right.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(helpButton);
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(_okButton);

            ClientSize = new System.Drawing.Size(_editUser.Width, _editUser.Height + buttons.Height);
            Controls.Add(_editUser);
            // WinForms docks from the end of the control collection, so the Bottom strip claims
            // its space first and the Fill editor takes the rest.
            Controls.Add(buttons);
            AcceptButton = _okButton;
            CancelButton = cancelButton;
        }

        private void OnOkButtonClick(object sender, EventArgs e)
        {
            // DialogResult is left unset when SaveUser returns false, so the dialog stays open
            // with the input as entered.
            if (_editUser.SaveUser())
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void ShowHelp()
        {
            OnlineHelp.OpenHelp(this, _isAddUser ? OnlineHelpKey.UserAdministrationAddUser : OnlineHelpKey.UserAdministrationEditUser);
        }
    }
}
