/*
 * Modal dialog, built in code, that takes the old password and the new one twice and hands them to
 * the access control service for the logged-in user. The OK button has no DialogResult of its own:
 * its click runs ChangePassword, which sets DialogResult to OK only after the two new entries
 * match and the service accepts the change. On any failure the dialog shows an error and stays
 * open for another try, while Cancel closes it through its DialogResult.
 */
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Resources.UserAdministration;

namespace Jalvirio.Fdm.Application.Gui
{
  /// <summary>
  /// Lets the logged in user change the password: old password, new password twice.
  /// </summary>
  internal class ChangePasswordDialog : Form
  {
    private readonly IAccessControlService m_accessControlService;
    private readonly TextBox m_oldPassword;
    private readonly TextBox m_newPassword;
    private readonly TextBox m_confirmPassword;

    public ChangePasswordDialog(IAccessControlService accessControlService)
    {
      m_accessControlService = accessControlService;
      Text = Resources.Str_ChangePasswordCaption;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = MaximizeBox = ShowInTaskbar = false;
      ClientSize = new Size(320, 130);

      m_oldPassword = AddPasswordRow(@"Old password", 12);
      m_newPassword = AddPasswordRow(@"New password", 40);
      m_confirmPassword = AddPasswordRow(@"Confirm password", 68);
      var okButton = new Button { Text = @"OK", Bounds = new Rectangle(152, 98, 75, 23) };
      okButton.Click += (sender, e) => ChangePassword();
      var cancelButton = new Button { Text = @"Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(233, 98, 75, 23) };
      AcceptButton = okButton;
      CancelButton = cancelButton;
      Controls.AddRange(new Control[] { okButton, cancelButton });
    }

    private TextBox AddPasswordRow(string label, int top)
    {
      // Each box masks its input and is capped at the service's maximum password length.
      var textBox = new TextBox { UseSystemPasswordChar = true, MaxLength = m_accessControlService.MaxPasswordLength, Bounds = new Rectangle(130, top, 178, 20) };
      // The label sits 3 pixels lower than its text box so the two line up.
      Controls.Add(new Label { Text = label, Bounds = new Rectangle(12, top + 3, 115, 20) });
      Controls.Add(textBox);
      return textBox;
    }

    private void ChangePassword()
    {
      // Checked before any service call, so a mismatch never reaches ChangePassword.
      if (m_newPassword.Text != m_confirmPassword.Text)
      {
        MessageBox.Show(this, Resources.Str_PasswordDoNotCorrespond, Resources.Str_PasswordErrorMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      // The user object is looked up from the current UserId on each attempt.
      var user = m_accessControlService.GetUserByUserId(m_accessControlService.UserId);
      if (!m_accessControlService.ChangePassword(user, m_oldPassword.Text, m_newPassword.Text))
      {
        MessageBox.Show(this, Resources.Str_ChangePasswordFailsMbox, Resources.Str_ChangePasswordFailsMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      // Setting DialogResult closes the modal dialog and makes ShowDialog return OK.
      DialogResult = DialogResult.OK;
    }
  }
}
