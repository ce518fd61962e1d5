/*
 * Builds a small fixed-size password prompt in code that shows the given user id as a label next
 * to a masked password box. The caller shows it as a modal dialog; OK and Cancel set the
 * DialogResult, and after OK the caller reads EnteredPasswort. The length limit for the password
 * box comes from the constructor, and the dialog does not check the password itself.
 */
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement
{
    /// <summary>
    /// Asks the logged in user for the password to sign an action (FDA 21 CFR Part 11).
    /// </summary>
    public class FdaLoginDialog : Form
    {
        /// <summary>
        /// The password box masks input with '*', so the typed text cannot be read on screen.
        /// </summary>
        private readonly UltraTextEditor _password = new UltraTextEditor { PasswordChar = '*', Width = 200 };

        public FdaLoginDialog(string userId, int maxPasswordLength)
        {
            Text = SharedUserInterface.FdaLoginDialog_Title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            // With AutoSize and GrowAndShrink the form fits itself to the layout panel, so no
            // explicit size is set.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _password.MaxLength = maxPasswordLength;

            var ok = new UltraButton { Text = SharedUserInterface.Str_Ok, DialogResult = DialogResult.OK };
            var cancel = new UltraButton { Text = SharedUserInterface.Str_Cancel, DialogResult = DialogResult.Cancel };
            // Two columns; rows 0, 1 and 2 hold the user id, the password and the buttons.
            var layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
            layout.Controls.Add(new UltraLabel { Text = SharedUserInterface.FdaLoginDialog_UserId, AutoSize = true }, 0, 0);
            layout.Controls.Add(new UltraLabel { Text = userId, AutoSize = true }, 1, 0);
            layout.Controls.Add(new UltraLabel { Text = SharedUserInterface.FdaLoginDialog_Password, AutoSize = true }, 0, 1);
            layout.Controls.Add(_password, 1, 1);
            layout.Controls.Add(ok, 0, 2);
            layout.Controls.Add(cancel, 1, 2);
            Controls.Add(layout);
            // With these two assignments, Enter triggers OK and Escape triggers Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// The password the user entered.
        /// </summary>
        public string EnteredPasswort
        {
            // Never returns null: a null editor text becomes an empty string.
            get { return _password.Text ?? string.Empty; }
        }
    }
}
