using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Resources.Automatic;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic
{
    /// <summary>
    /// Simple dialog to identify execution user under specific windows account
    /// </summary>
    internal partial class AutomaticLoginDialog : Form
    {
        /// <summary>
        /// create a new form instance
        /// </summary>
        internal AutomaticLoginDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>The password.</value>
        public string Password
        {
            get
            {
                return AutomaticSecurityHelper.Encrypt(this.m_password.Text, true);
            }
        }

        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <value>The user.</value>
        public string User
        {
            get
            {
                return this.m_loginName.Text;
            }
        }

        /// <summary>
        /// Gets the whether user and password provided
        /// </summary>
        /// <value>The user.</value>
        public bool IsValid
        {
            get
            {
                return !string.IsNullOrEmpty(Password)
                    && !string.IsNullOrEmpty(User);
            }
        }

        /// <summary>
        /// On dialog load event provides static UI Texts
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoginDialogLoad(object sender, EventArgs e)
        {
            userLabel.Text = Resources.Automatic.Resources.StrUser;
            passwordLabel.Text = Resources.Automatic.Resources.StrPassword;
            this.Text = Resources.Automatic.Resources.StrLogin;
            this.buttonOk.Text = Resources.Automatic.Resources.StrOk;
            this.buttonCancel.Text = Resources.Automatic.Resources.Str_Cancel;
            this.loginIntro.Text = Resources.Automatic.Resources.StrNetworkIdentityIntro;
        }

        /// <summary>
        /// On ok button cllck event prevents dialog from quiting in case of empty arguments
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            DialogResult = !IsValid ? DialogResult.No : DialogResult;
        }

        /// <summary>
        /// Since no is actually a successful quit this forbids the dialog from closing additional possibilities: preventing close by other means e.g. alt-f4
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.FormClosingEventArgs"/> instance containing the event data.</param>
        private void AutomaticLoginDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.No)
            {
                e.Cancel = true;
            }
        }
    }
}
