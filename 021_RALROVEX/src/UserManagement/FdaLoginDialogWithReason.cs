/*
 * Modal dialog that shows a given user ID and asks for a password and a reason text. OK is enabled
 * only while the trimmed reason is at least five characters long. The constructor runs this check
 * once so the button starts in the right state. On Load, the localized resource strings replace
 * the designer's placeholder texts. After the dialog closes, callers read Reason and
 * EnteredPassword.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement
{
    public class FdaLoginDialogWithReason : Form
    {
        /// <summary>
        /// Compared with the trimmed reason: "  abcd  " trims to 4 characters and leaves OK
        /// disabled, while "abcde" enables it.
        /// </summary>
        private const int MIN_NEEDED_CHARACTERS = 5;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private UltraLabel _reasonIntroductionLabel;
        private UltraLabel _reasonLabel;
        private UltraTextEditor _deleteReason;
        private UltraButton _okButton;
        private UltraButton _cancelButton;
        private UltraLabel _userIdLabel;
        private UltraLabel _passwordLabel;
        private UltraLabel _userId;
        private UltraTextEditor _password;

        public FdaLoginDialogWithReason(string userId, int maxPasswordLength)
        {
            InitializeComponent();

            _userId.Text = userId;
            _password.MaxLength = maxPasswordLength;
            // Applies the reason-length rule to the initial reason text, so OK starts disabled
            // until enough is typed.
            DeleteReasonOnValueChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns the reason for the deletion of the data.
        /// </summary>
        public string Reason
        {
            get { return _deleteReason.Text; }
        }

        public string EnteredPassword
        {
            get
            {
                // Turns a null editor text into an empty string, so callers never receive null.
                return _password.Text ?? String.Empty;
            }
        }

        /// <summary>
        /// Wired to the reason editor's ValueChanged event in InitializeComponent and re-evaluated
        /// on every edit.
        /// </summary>
        private void DeleteReasonOnValueChanged(object sender, EventArgs e)
        {
            _okButton.Enabled = _deleteReason.Text.Trim().Length >= MIN_NEEDED_CHARACTERS;
        }

        private void DeleteReasonDialogOnLoad(object sender, EventArgs e)
        {
            Text = SharedUserInterface.FdaLoginDialog_Title;
            _userIdLabel.Text = SharedUserInterface.FdaLoginDialog_UserId;
            _passwordLabel.Text = SharedUserInterface.FdaLoginDialog_Password;
            _reasonIntroductionLabel.Text = SharedUserInterface.FdaLoginDialogWithReason_IntroductionLabel;
            _reasonLabel.Text = SharedUserInterface.FdaLoginDialogWithReason_ReasonLabel;
            _okButton.Text = SharedUserInterface.Str_Ok;
            _cancelButton.Text = SharedUserInterface.Str_Cancel;
        }

        /// <summary>
        /// Setting DialogResult on a modal form closes it; OK is also the AcceptButton, so Enter
        /// triggers it only while it is enabled.
        /// </summary>
        private void OkButtonOnClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void CancelButtonOnClick(object sender, EventArgs e)
        {
            // The cancel button also has DialogResult.Cancel and is the form's CancelButton, so
            // Escape closes the dialog the same way.
            DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var okButtonAppearance = new Infragistics.Win.Appearance();
            var resources = new ComponentResourceManager(typeof(FdaLoginDialogWithReason));
            var cancelButtonAppearance = new Infragistics.Win.Appearance();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this._reasonIntroductionLabel = new UltraLabel();
            this._reasonLabel = new UltraLabel();
            this._deleteReason = new UltraTextEditor();
            this._okButton = new UltraButton();
            this._cancelButton = new UltraButton();
            this._userIdLabel = new UltraLabel();
            this._passwordLabel = new UltraLabel();
            this._userId = new UltraLabel();
            this._password = new UltraTextEditor();
            this.tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)(this._deleteReason)).BeginInit();
            ((ISupportInitialize)(this._password)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this._reasonIntroductionLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._reasonLabel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._deleteReason, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._okButton, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this._cancelButton, 3, 4);
            this.tableLayoutPanel1.Controls.Add(this._userIdLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._passwordLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._userId, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._password, 1, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(5, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(384, 159);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // _reasonIntroductionLabel
            // 
            this._reasonIntroductionLabel.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._reasonIntroductionLabel, 4);
            this._reasonIntroductionLabel.Location = new Point(3, 60);
            this._reasonIntroductionLabel.Margin = new Padding(3, 13, 3, 3);
            this._reasonIntroductionLabel.MaximumSize = new Size(400, 0);
            this._reasonIntroductionLabel.Name = "_reasonIntroductionLabel";
            this._reasonIntroductionLabel.Size = new Size(367, 27);
            this._reasonIntroductionLabel.TabIndex = 4;
            this._reasonIntroductionLabel.Text = "Please enter a reason for the deletion of the data. This text will be added to the audit trail log.";
            // 
            // _reasonLabel
            // 
            this._reasonLabel.AutoSize = true;
            this._reasonLabel.Dock = DockStyle.Fill;
            this._reasonLabel.Location = new Point(3, 96);
            this._reasonLabel.Margin = new Padding(3, 6, 3, 3);
            this._reasonLabel.Name = "_reasonLabel";
            this._reasonLabel.Size = new Size(57, 18);
            this._reasonLabel.TabIndex = 5;
            this._reasonLabel.Text = "Reason";
            // 
            // _deleteReason
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._deleteReason, 3);
            this._deleteReason.Dock = DockStyle.Top;
            this._deleteReason.Location = new Point(66, 93);
            this._deleteReason.MaxLength = 500;
            this._deleteReason.Name = "_deleteReason";
            this._deleteReason.Size = new Size(315, 21);
            this._deleteReason.TabIndex = 6;
            this._deleteReason.ValueChanged += new EventHandler(this.DeleteReasonOnValueChanged);
            // 
            // _okButton
            // 
            okButtonAppearance.Image = resources.GetObject("appearance2.Image");
            this._okButton.Appearance = okButtonAppearance;
            this._okButton.Location = new Point(185, 127);
            this._okButton.Margin = new Padding(3, 10, 3, 3);
            this._okButton.MinimumSize = new Size(95, 0);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new Size(95, 23);
            this._okButton.TabIndex = 7;
            this._okButton.Text = "&Ok";
            this._okButton.Click += new EventHandler(this.OkButtonOnClick);
            // 
            // _cancelButton
            // 
            cancelButtonAppearance.Image = resources.GetObject("appearance1.Image");
            this._cancelButton.Appearance = cancelButtonAppearance;
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Location = new Point(286, 127);
            this._cancelButton.Margin = new Padding(3, 10, 3, 3);
            this._cancelButton.MinimumSize = new Size(95, 0);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new Size(95, 23);
            this._cancelButton.TabIndex = 8;
            this._cancelButton.Text = "&Cancel";
            this._cancelButton.Click += new EventHandler(this.CancelButtonOnClick);
            // 
            // _userIdLabel
            // 
            this._userIdLabel.AutoSize = true;
            this._userIdLabel.Location = new Point(3, 3);
            this._userIdLabel.Name = "_userIdLabel";
            this._userIdLabel.Size = new Size(46, 14);
            this._userIdLabel.TabIndex = 0;
            this._userIdLabel.Text = "User ID:";
            // 
            // _passwordLabel
            // 
            this._passwordLabel.AutoSize = true;
            this._passwordLabel.Location = new Point(3, 26);
            this._passwordLabel.Margin = new Padding(3, 6, 3, 3);
            this._passwordLabel.Name = "_passwordLabel";
            this._passwordLabel.Size = new Size(57, 14);
            this._passwordLabel.TabIndex = 2;
            this._passwordLabel.Text = "Password:";
            // 
            // _userId
            // 
            this._userId.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._userId, 3);
            this._userId.Location = new Point(66, 3);
            this._userId.Name = "_userId";
            this._userId.Size = new Size(75, 14);
            this._userId.TabIndex = 1;
            this._userId.Text = "<LoginName>";
            // 
            // _password
            // 
            this._password.AutoSize = false;
            this.tableLayoutPanel1.SetColumnSpan(this._password, 3);
            this._password.Dock = DockStyle.Top;
            this._password.Location = new Point(66, 23);
            this._password.Name = "_password";
            this._password.PasswordChar = '*';
            this._password.Size = new Size(315, 21);
            this._password.TabIndex = 3;
            // 
            // FdaLoginDialogWithReason
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new Size(394, 169);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FdaLoginDialogWithReason";
            this.Padding = new Padding(5);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "DeleteReasonDialog";
            this.Load += new EventHandler(this.DeleteReasonDialogOnLoad);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)(this._deleteReason)).EndInit();
            ((ISupportInitialize)(this._password)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
