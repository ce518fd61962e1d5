/*
 * A settings page that lets the user edit, test and save LDAP connection settings held by the
 * access control service. LoadSettings copies the service's current settings into the editors.
 * SaveSettings, ValidateSettings and the Test button each rebuild a fresh settings object from the
 * editors through GetSettingsFromUi. ValidateSettings runs a test query and, when user management
 * is enabled and the settings changed since the last success, also requires a login through
 * LoginDialog. The Test button shows the outcome in a red or green label, and on an authentication
 * failure it first offers a login prompt.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
using Jalvirio.Fdm.Common.SharedUserInterfaces.UserManagement;
using Jalvirio.Fdm.Common.BusinessEntities;
using Infragistics.Win.Misc;

#pragma warning disable 1591
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
    public class LdapUserManagementSubPage : UserControl, IUserManagementSubPage
    {
        /// <summary>
        /// The service is both the source of the loaded settings and the place they are saved and
        /// tested. It is assigned before InitializeComponent runs.
        /// </summary>
        private readonly IAccessControlService _accessControlService;
        /// <summary>
        /// Holds the settings that last passed ValidateSettings. It stays null until the first
        /// success and lets later validations of equal settings skip the login prompt.
        /// </summary>
        private ILdapSettings _lastValidatedSettings;

        private IContainer components;
        private UltraGroupBox _ldapGroupBox;
        private TableLayoutPanel _tableLayoutPanel;
        private UltraLabel _ldapHostUrlLabel;
        private UltraLabel _userIdAttributeLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _ldapHostUrlTextEditor;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _userIdAttributeTextEditor;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _baseDnTextEditor;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _searchFilterTextEditor;
        private UltraLabel _baseDnLabel;
        private UltraLabel _searchFilterLabel;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _searchSubTreeCheckEditor;
        private UltraButton _testButton;
        private UltraLabel _testResultLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _nameTextEditor;
        private UltraLabel _nameLabel;

        public LdapUserManagementSubPage(IAccessControlService accessControlService  )
        {
            _accessControlService = accessControlService;
            InitializeComponent();
        }

        public UserAuthenticationMode Mode
        {
            // The value is fixed whatever the editors contain.
            get { return UserAuthenticationMode.Active_Directory; }
        }

        public void LoadSettings()
        {
            // The values are copied into the editors unchanged, with no defaulting or trimming.
            var settings = _accessControlService.Ldap.Settings;
            _ldapHostUrlTextEditor.Text = settings.HostUrl;
            _userIdAttributeTextEditor.Text = settings.UserIdAttribute;
            _nameTextEditor.Text = settings.NameAttribute;
            _baseDnTextEditor.Text = settings.DistinguishedName;
            _searchFilterTextEditor.Text = settings.Filter;
            _searchSubTreeCheckEditor.Checked = settings.SearchSubTree;
        }

        public void SaveSettings()
        {
            // Stores an object built from the current editor contents without testing it first.
            _accessControlService.Ldap.Settings = GetSettingsFromUi();
        }
    
        public bool ValidateSettings()
        {
            var settings = GetSettingsFromUi();
            var testResult = _accessControlService.Ldap.TestSettings(settings, null);
            // Success alone is not enough. A query that succeeds but finds 0 users makes result
            // false, and no login prompt follows.
            var result = testResult.Result == LdapResultType.Success && testResult.NumberOfFoundUsers > 0;

            // On the first call _lastValidatedSettings is null, so the static Equals returns false
            // and the dialog is shown. Whether a later call skips the dialog depends on how the
            // settings type defines equality.
            if (result && UserManagementEnabled && !Equals(_lastValidatedSettings, settings))
            {
                var testLogic = new LdapLoginValidationLogic(_accessControlService);
                using (var dialog = new LoginDialog(testLogic, _accessControlService))
                {
                    var dialogResult = dialog.ShowDialog(this);
                    if (dialogResult == DialogResult.OK)
                    {
                        result = testLogic.Result == LoginValidationLogicResult.Allowed;
                    }
                    else
                    {
                        // Cancelling or closing the dialog fails validation even though the LDAP
                        // query itself passed.
                        result = false;
                    }
                }
            }

            if (result)
            {
                // Only settings that passed are remembered, so a failure keeps the previous value.
                _lastValidatedSettings = settings;
            }

            return result;
        }

        public UserControl Control
        {
            get { return this; }
        }
        
        /// <summary>
        /// Controls whether ValidateSettings demands an interactive login on top of the LDAP query.
        /// </summary>
        public bool UserManagementEnabled { get; set; }

        /// <summary>
        /// Replaces the designer's English captions with resource strings at load time. The result
        /// label has no designer text and stays empty until Test is clicked.
        /// </summary>
        private void LdapUserManagementSubPageOnLoad(object sender, EventArgs e)
        {
            _ldapGroupBox.Text = SharedUserInterface.LdapUserManagementSubPage_Group;
            _ldapHostUrlLabel.Text = SharedUserInterface.LdapUserManagementSubPage_LdapHostUrl;
            _userIdAttributeLabel.Text = SharedUserInterface.LdapUserManagementSubPage_UserIdAttribute;
            _nameLabel.Text = SharedUserInterface.LdapUserManagementSubPage_NameAttribute;
            _baseDnLabel.Text = SharedUserInterface.LdapUserManagementSubPage_BaseDn;
            _searchFilterLabel.Text = SharedUserInterface.LdapUserManagementSubPage_SearchFilter;
            _searchSubTreeCheckEditor.Text = SharedUserInterface.LdapUserManagementSubPage_SearchSubtree;
            _testButton.Text = SharedUserInterface.LdapUserManagementSubPage_Test;
        }

        private void TestButtonOnClick(object sender, EventArgs eventArgs)
        {
            var settings = GetSettingsFromUi();
            var testResult = _accessControlService.Ldap.TestSettings(settings, null);

            // An authentication failure lets the user enter credentials. testResult is replaced by
            // the dialog logic's result only when the dialog returns OK, so cancelling keeps the
            // original failure.
            if (testResult.Result == LdapResultType.FailAuthentication)
            {
                var testLogic = new LdapTestValidationLogic(settings, _accessControlService);
                using (var dialog = new LoginDialog(testLogic, _accessControlService))
                {
                    var dialogResult = dialog.ShowDialog(this);
                    if (dialogResult == DialogResult.OK)
                    {
                        testResult = testLogic.Result;
                    }
                }
            }

            // This is checked before the user count, so a failed login shows the error message
            // rather than the no-users message.
            if (testResult.Result == LdapResultType.FailAuthentication)
            {
                _testResultLabel.Text = SharedUserInterface.LdapUserManagementSubPage_TestSettingsErrorMessage;
                _testResultLabel.ForeColor = System.Drawing.Color.Red;
                return;
            }

            // Any result other than FailAuthentication reaches this check, and a count of zero is
            // reported as a failure.
            if (testResult.NumberOfFoundUsers == 0)
            {
                _testResultLabel.Text = SharedUserInterface.LdapUserManagementSubPage_TestSettingsNoUsersMessage;
                _testResultLabel.ForeColor = System.Drawing.Color.Red;
                return;
            }

            // The found-user count fills the resource format string. For example, 12 users gives
            // the success text with 12 inserted.
            _testResultLabel.Text = string.Format(SharedUserInterface.LdapUserManagementSubPage_TestSettingsSuccessMessage, testResult.NumberOfFoundUsers);
            _testResultLabel.ForeColor = System.Drawing.Color.Green;
        }

        private ILdapSettings GetSettingsFromUi()
        {
            // A new object is built on every call, and strings are immutable, so later edits in
            // the UI cannot change an instance already saved or remembered.
            return new LdapSettings
            {
                HostUrl = _ldapHostUrlTextEditor.Text,
                UserIdAttribute = _userIdAttributeTextEditor.Text,
                NameAttribute = _nameTextEditor.Text,
                DistinguishedName = _baseDnTextEditor.Text,
                Filter = _searchFilterTextEditor.Text,
                SearchSubTree = _searchSubTreeCheckEditor.Checked
            };
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            // The standard WinForms dispose pattern applies. The container is released only on an
            // explicit dispose and only if it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Dispose

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _ldapGroupBox = new UltraGroupBox();
            _tableLayoutPanel = new TableLayoutPanel();
            _nameTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            _ldapHostUrlLabel = new UltraLabel();
            _ldapHostUrlTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            _baseDnLabel = new UltraLabel();
            _userIdAttributeLabel = new UltraLabel();
            _userIdAttributeTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            _baseDnTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            _searchSubTreeCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            _testButton = new UltraButton();
            _searchFilterLabel = new UltraLabel();
            _searchFilterTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            _testResultLabel = new UltraLabel();
            _nameLabel = new UltraLabel();
            ((ISupportInitialize)(_ldapGroupBox)).BeginInit();
            _ldapGroupBox.SuspendLayout();
            _tableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(_nameTextEditor)).BeginInit();
            ((ISupportInitialize)(_ldapHostUrlTextEditor)).BeginInit();
            ((ISupportInitialize)(_userIdAttributeTextEditor)).BeginInit();
            ((ISupportInitialize)(_baseDnTextEditor)).BeginInit();
            ((ISupportInitialize)(_searchSubTreeCheckEditor)).BeginInit();
            ((ISupportInitialize)(_searchFilterTextEditor)).BeginInit();
            SuspendLayout();
            _ldapGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _ldapGroupBox.Controls.Add(_tableLayoutPanel);
            _ldapGroupBox.Location = new System.Drawing.Point(12, 12);
            _ldapGroupBox.Name = "_ldapGroupBox";
            _ldapGroupBox.Size = new System.Drawing.Size(276, 220);
            _ldapGroupBox.TabIndex = 0;
            _ldapGroupBox.Text = "LDAP Connection Settings";
            _tableLayoutPanel.ColumnCount = 2;
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanel.Controls.Add(_nameTextEditor, 1, 3);
            _tableLayoutPanel.Controls.Add(_ldapHostUrlLabel, 0, 0);
            _tableLayoutPanel.Controls.Add(_ldapHostUrlTextEditor, 1, 0);
            _tableLayoutPanel.Controls.Add(_baseDnLabel, 0, 1);
            _tableLayoutPanel.Controls.Add(_userIdAttributeLabel, 0, 2);
            _tableLayoutPanel.Controls.Add(_userIdAttributeTextEditor, 1, 2);
            _tableLayoutPanel.Controls.Add(_baseDnTextEditor, 1, 1);
            _tableLayoutPanel.Controls.Add(_searchSubTreeCheckEditor, 0, 5);
            _tableLayoutPanel.Controls.Add(_testButton, 0, 6);
            _tableLayoutPanel.Controls.Add(_searchFilterLabel, 0, 4);
            _tableLayoutPanel.Controls.Add(_searchFilterTextEditor, 1, 4);
            _tableLayoutPanel.Controls.Add(_testResultLabel, 1, 6);
            _tableLayoutPanel.Controls.Add(_nameLabel, 0, 3);
            _tableLayoutPanel.Dock = DockStyle.Fill;
            _tableLayoutPanel.Location = new System.Drawing.Point(3, 16);
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            _tableLayoutPanel.Padding = new Padding(0, 5, 0, 0);
            _tableLayoutPanel.RowCount = 7;
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.RowStyles.Add(new RowStyle());
            _tableLayoutPanel.Size = new System.Drawing.Size(270, 201);
            _tableLayoutPanel.TabIndex = 0;
            _nameTextEditor.Dock = DockStyle.Fill;
            _nameTextEditor.Location = new System.Drawing.Point(99, 89);
            _nameTextEditor.Name = "_nameTextEditor";
            _nameTextEditor.Size = new System.Drawing.Size(168, 21);
            _nameTextEditor.TabIndex = 7;
            _ldapHostUrlLabel.AutoSize = true;
            _ldapHostUrlLabel.Location = new System.Drawing.Point(3, 11);
            _ldapHostUrlLabel.Margin = new Padding(3, 6, 3, 3);
            _ldapHostUrlLabel.Name = "_ldapHostUrlLabel";
            _ldapHostUrlLabel.Size = new System.Drawing.Size(87, 14);
            _ldapHostUrlLabel.TabIndex = 0;
            _ldapHostUrlLabel.Text = "LDAP host URL:";
            _ldapHostUrlTextEditor.Dock = DockStyle.Fill;
            _ldapHostUrlTextEditor.Location = new System.Drawing.Point(99, 8);
            _ldapHostUrlTextEditor.Name = "_ldapHostUrlTextEditor";
            _ldapHostUrlTextEditor.Size = new System.Drawing.Size(168, 21);
            _ldapHostUrlTextEditor.TabIndex = 1;
            _baseDnLabel.AutoSize = true;
            _baseDnLabel.Location = new System.Drawing.Point(3, 38);
            _baseDnLabel.Margin = new Padding(3, 6, 3, 3);
            _baseDnLabel.Name = "_baseDnLabel";
            _baseDnLabel.Size = new System.Drawing.Size(53, 14);
            _baseDnLabel.TabIndex = 2;
            _baseDnLabel.Text = "Base DN:";
            _userIdAttributeLabel.AutoSize = true;
            _userIdAttributeLabel.Location = new System.Drawing.Point(3, 65);
            _userIdAttributeLabel.Margin = new Padding(3, 6, 3, 3);
            _userIdAttributeLabel.Name = "_userIdAttributeLabel";
            _userIdAttributeLabel.Size = new System.Drawing.Size(90, 14);
            _userIdAttributeLabel.TabIndex = 4;
            _userIdAttributeLabel.Text = "User ID attribute:";
            _userIdAttributeTextEditor.Dock = DockStyle.Fill;
            _userIdAttributeTextEditor.Location = new System.Drawing.Point(99, 62);
            _userIdAttributeTextEditor.Name = "_userIdAttributeTextEditor";
            _userIdAttributeTextEditor.Size = new System.Drawing.Size(168, 21);
            _userIdAttributeTextEditor.TabIndex = 5;
            _baseDnTextEditor.Dock = DockStyle.Fill;
            _baseDnTextEditor.Location = new System.Drawing.Point(99, 35);
            _baseDnTextEditor.Name = "_baseDnTextEditor";
            _baseDnTextEditor.Size = new System.Drawing.Size(168, 21);
            _baseDnTextEditor.TabIndex = 3;
            _searchSubTreeCheckEditor.AutoSize = true;
            _tableLayoutPanel.SetColumnSpan(_searchSubTreeCheckEditor, 2);
            _searchSubTreeCheckEditor.Location = new System.Drawing.Point(3, 143);
            _searchSubTreeCheckEditor.Name = "_searchSubTreeCheckEditor";
            _searchSubTreeCheckEditor.Size = new System.Drawing.Size(98, 17);
            _searchSubTreeCheckEditor.TabIndex = 10;
            _searchSubTreeCheckEditor.Text = "Search subtree";
            _testButton.Location = new System.Drawing.Point(3, 166);
            _testButton.Name = "_testButton";
            _testButton.Size = new System.Drawing.Size(75, 23);
            _testButton.TabIndex = 11;
            _testButton.Text = "Test";
            _testButton.Click += TestButtonOnClick;
            _searchFilterLabel.AutoSize = true;
            _searchFilterLabel.Location = new System.Drawing.Point(3, 119);
            _searchFilterLabel.Margin = new Padding(3, 6, 3, 3);
            _searchFilterLabel.Name = "_searchFilterLabel";
            _searchFilterLabel.Size = new System.Drawing.Size(68, 14);
            _searchFilterLabel.TabIndex = 8;
            _searchFilterLabel.Text = "Search filter:";
            _searchFilterTextEditor.Dock = DockStyle.Fill;
            _searchFilterTextEditor.Location = new System.Drawing.Point(99, 116);
            _searchFilterTextEditor.Name = "_searchFilterTextEditor";
            _searchFilterTextEditor.Size = new System.Drawing.Size(168, 21);
            _searchFilterTextEditor.TabIndex = 9;
            _testResultLabel.Dock = DockStyle.Fill;
            _testResultLabel.Location = new System.Drawing.Point(99, 166);
            _testResultLabel.Name = "_testResultLabel";
            _testResultLabel.Size = new System.Drawing.Size(168, 32);
            _testResultLabel.TabIndex = 12;
            _nameLabel.AutoSize = true;
            _nameLabel.Location = new System.Drawing.Point(3, 92);
            _nameLabel.Margin = new Padding(3, 6, 3, 3);
            _nameLabel.Name = "_nameLabel";
            _nameLabel.Size = new System.Drawing.Size(82, 14);
            _nameLabel.TabIndex = 6;
            _nameLabel.Text = "Name attribute:";
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            AutoScrollMinSize = new System.Drawing.Size(300, 200);
            AutoSize = true;
            BackColor = System.Drawing.Color.White;
            Controls.Add(_ldapGroupBox);
            Name = "LdapUserManagementSubPage";
            Size = new System.Drawing.Size(300, 235);
            Load += LdapUserManagementSubPageOnLoad;
            ((ISupportInitialize)(_ldapGroupBox)).EndInit();
            _ldapGroupBox.ResumeLayout(false);
            _tableLayoutPanel.ResumeLayout(false);
            _tableLayoutPanel.PerformLayout();
            ((ISupportInitialize)(_nameTextEditor)).EndInit();
            ((ISupportInitialize)(_ldapHostUrlTextEditor)).EndInit();
            ((ISupportInitialize)(_userIdAttributeTextEditor)).EndInit();
            ((ISupportInitialize)(_baseDnTextEditor)).EndInit();
            ((ISupportInitialize)(_searchSubTreeCheckEditor)).EndInit();
            ((ISupportInitialize)(_searchFilterTextEditor)).EndInit();
            ResumeLayout(false);
        }
        #endregion Designer generated code
    }
}
