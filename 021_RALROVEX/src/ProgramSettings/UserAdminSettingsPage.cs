/*
 * Lets the user switch user management on or off, choose between two authentication modes, and set
 * the automatic log-off timeouts. The constructor builds one sub page per mode and loads each one.
 * Initialize copies the access control service's stored settings into the controls, docks the sub
 * page for the stored mode into the panel and marks the page initialized; until then OnOK and
 * ValidateSettings do nothing. ValidateSettings can refuse a change, and it raises
 * RestartRequiredChanged when the enabled state differs from the stored one. OnOK writes the flag,
 * mode, sub page and log-off settings back and records audit events, and OnDialogClosed disposes
 * every sub page control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.IAutoLogoffService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
    using Resources = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
    using UserAdministration = Jalvirio.Fdm.Common.Resources.UserAdministration.Resources;
    using AuditTrailResources = Jalvirio.Fdm.Common.Resources.AuditTrail.Resources;

    /// <summary>
    /// User control that enables the user to configure setup 
    /// </summary>
    [ToolboxItem(false)]
    public class UserAdminSettingsPage : UserControl, ISettingsPageInfo
    {
        /// <summary>
        /// Injected services. The access control service supplies and stores the user
        /// administration settings and user lists, and the auto log-off service holds the enabled
        /// flag and both timeout values.
        /// </summary>
        private readonly IAccessControlService _accessControlService;
        private readonly IAutoLogoffService _autoLogoffService;
        private readonly IAuditTrailService _auditTrailService;
        /// <summary>
        /// Used only by ValidateSettings, to close all open windows before the enabled state of
        /// user management is changed.
        /// </summary>
        private readonly IWindowManager _windowManager;

        /// <summary>
        /// Indicates that the user management enable flag has been changed
        /// </summary>
        private bool _userManagementEnableChanged;
        /// <summary>
        /// Reference to sub page for current user management mode
        /// </summary>
        private IUserManagementSubPage _currentPage;
        /// <summary>
        /// Sub pages for each user management mode
        /// </summary>
        private readonly Dictionary<UserAuthenticationMode, IUserManagementSubPage> _subPages = new Dictionary<UserAuthenticationMode, IUserManagementSubPage>();
        /// <summary>
        /// Set at the end of Initialize. While false, OnOK returns before saving anything and
        /// ValidateSettings returns true, so a page that was never shown cannot overwrite the
        /// stored settings.
        /// </summary>
        private bool _isInitialized;

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", MessageId = "Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings.UserAdminSettingsPage.AddPage(Jalvirio.Fdm.Common.Interfaces.AccessControlService.UserAuthenticationMode,Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings.IUserManagementSubPage)", Justification = "No overridable methods called public constructor")]
        public UserAdminSettingsPage(IAccessControlService accessControlService, IAutoLogoffService autoLogoffService, 
                    IWindowManager windowManager, IAuditTrailService auditTrailService, IDatabaseService databaseService)
        {
            _accessControlService = accessControlService;
            _autoLogoffService = autoLogoffService;
            _windowManager = windowManager;
            _auditTrailService = auditTrailService;

            // Must run first, because it creates _modeComboList and the other controls used below.
            InitializeComponent();
            
            // Each item carries the enum value as its DataValue, which the SelectedMode getter
            // casts back.
            _modeComboList.Items.Add(UserAuthenticationMode.Fdm, Resources.UserAdminSettingsPage_FdmAuthorization);
            _modeComboList.Items.Add(UserAuthenticationMode.Ldap, Resources.UserAdminSettingsPage_LdapAuthorization);
            
            // Both sub pages are built up front and given the service's current enabled state.
            // AddPage calls LoadSettings on each, so both are loaded even though only one is shown
            // at a time.
            var fdmUserManagementSubPage = new FdmUserManagementSubPage(accessControlService, auditTrailService, databaseService)
                                            {UserManagementEnabled = _accessControlService.IsUserAdministrationEnabled};
            AddPage(UserAuthenticationMode.Fdm, fdmUserManagementSubPage);
            
            var ldapUserManagementSubPage = new LdapUserManagementSubPage(accessControlService)
                                            {UserManagementEnabled = _accessControlService.IsUserAdministrationEnabled};
            AddPage(UserAuthenticationMode.Ldap, ldapUserManagementSubPage);
        }

        /// <summary>
        /// Raised by ValidateSettings after it updates _userManagementEnableChanged, so a handler
        /// that reads RestartRequired sees the new value.
        /// </summary>
        public event EventHandler<EventArgs> RestartRequiredChanged;

        /// <summary>
        /// True only after ValidateSettings found that the checkbox differs from the stored enabled
        /// flag.
        /// </summary>
        public bool RestartRequired
        {
          get { return _userManagementEnableChanged; }
        }

        public Control Initialize()
        {
            var settings = _accessControlService.UserAdministrationSettings;
            // When the service returns no settings, the controls keep their designer defaults, no
            // sub page is docked and _currentPage stays null, but the page is still marked
            // initialized.
            if (settings != null)
            {
                // Setting Checked fires UserManagementEnabledOnCheckedChanged, which unchecks the
                // box again if the ManageUsers permission is missing. On the first call
                // _currentPage is still null here, so only the log-off group is affected.
                _enableUserManagementCheckbox.Checked = settings.Enabled;
                // The setter detaches ModeComboListOnValueChanged, which would otherwise clear the
                // checkbox just loaded. UpdatePage is therefore called explicitly to dock the
                // matching sub page.
                SelectedMode = settings.AuthenticationMode;
                UpdatePage();
                LoadAutoLogoffSettings(settings);
            }

            // Outside the null check so the log-off group always follows the checkbox, even when
            // no settings were loaded.
            EnableAutoLogOffGroup(_enableUserManagementCheckbox.Checked);

            _isInitialized = true;
            return this;
        }

        public void OnOK()
        {
            if (!_isInitialized)        //don´t save settings if user management page is not initilaized(could cause problems if user don´t have permissions to read user management settings)
            { return; }
            var userSettings = _accessControlService.UserAdministrationSettings;
            if (userSettings == null)
            { return; }
            // Compared before the assignment below overwrites the stored flag.
            bool stateIsChanged = !(userSettings.Enabled).Equals(_enableUserManagementCheckbox.Checked); //Check if enabled state has changed

            userSettings.Enabled = _enableUserManagementCheckbox.Checked;
            // Any mode other than Ldap is stored as Fdm, including NotSet when nothing is
            // selected.
            if (SelectedMode == UserAuthenticationMode.Ldap)
            {
                userSettings.AuthenticationMode = UserAuthenticationMode.Ldap;
            }
            else
            {
                userSettings.AuthenticationMode = UserAuthenticationMode.Fdm;
            }
            // The changed object is assigned back to the service property.
            _accessControlService.UserAdministrationSettings = userSettings;

            if (stateIsChanged)
            {
                var auditTrailEvent = userSettings.Enabled ? AuditTrailEventType.UserManagementActivated : AuditTrailEventType.UserManagementDeactivated; // If user admin have changed state then log the new state in the audit trail
                _auditTrailService.CreateAuditTrailEvent(auditTrailEvent);
            }

            // The sub page is saved when it validates, or when user management is disabled and the
            // user answers Yes. For example, Enabled false, validation false and Yes leads to
            // SaveSettings. With user management enabled, an invalid sub page is skipped without a
            // prompt.
            if (_currentPage != null)
            {
                bool valid = _currentPage.ValidateSettings();
                if (!valid && !userSettings.Enabled)
                {
                    // Invalid credentials but the user admin is disabled so let the user 
                    // close without changing the credentials to a valid ones
                    var dialogResult = MessageBox.Show(this,
                                                       Resources.UserAdminSettingsPage_SaveInvalidSettingsMessage,
                                                       Resources.UserAdminSettingsPage_SaveInvalidSettingsTitle,
                                                       MessageBoxButtons.YesNo,
                                                       MessageBoxIcon.Exclamation,
                                                       MessageBoxDefaultButton.Button2);
                    // The dialog's default button is No (Button2), so confirming needs an explicit
                    // Yes.
                    if (dialogResult == DialogResult.Yes)
                    {
                        valid = true;
                    }
                }
                if (valid)
                {
                    _currentPage.SaveSettings();
                }
            }
            // Runs whatever the sub page outcome was.
            SaveAutoLogoffSettings();
        }

        public void OnHelp()
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.SettingsAdministration);
        }

        /// <summary>
        /// The panel is cleared before disposal, so the docked control is detached first. Then
        /// every sub page control is disposed, including those that were never shown.
        /// </summary>
        public void OnDialogClosed()
        {
            _settingsPanel.Controls.Clear();
            foreach (var page in _subPages.Values)
            {
                page.Control.Dispose();
            }
        }

        public bool ValidateSettings()
        {
            if (!_isInitialized)         //don´t validate the user management page settings if it´t not initialised
            { return true; }

            // An administrator must exist among the users of the selected mode. On failure the
            // checkbox is cleared, which fires CheckedChanged and disables the log-off group, and
            // false is returned.
            if (_enableUserManagementCheckbox.Checked && !AdminUserCreated(SelectedMode))
            {
                MessageBox.Show(this, 
                                UserAdministration.Str_UserManagementCannotBeActivatedMbox,
                                UserAdministration.Str_UserManagementCannotBeActivatedMboxTitle, 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Hand, 
                                MessageBoxDefaultButton.Button1);
                _enableUserManagementCheckbox.Checked = false;
                return false;
            }

            // Sub page validation only blocks the change while user management is being enabled.
            if (_enableUserManagementCheckbox.Checked && !_currentPage.ValidateSettings())
            {
                MessageBox.Show(this, 
                                UserAdministration.UserAdminSettingsPage_InvalidSettingsMessage, 
                                UserAdministration.UserAdminSettingsPage_InvalidSettingsTitle, 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Hand, 
                                MessageBoxDefaultButton.Button1);
                _enableUserManagementCheckbox.Checked = false;
                return false;
            }

            IUserAdminSettings currentSettings = _accessControlService.UserAdministrationSettings;
            if (currentSettings == null)
            { return false; }

            if (currentSettings.Enabled != _enableUserManagementCheckbox.Checked)
            {
                // The flag is set before the checks below, so it stays true on each early return
                // of false. RestartRequiredChanged is raised only when the change goes through.
                _userManagementEnableChanged = true;

                //Collect and unlock all resources (if it is possible)
                if (!_windowManager.CloseAllOpenWindows())
                { return false; }

                // Disabling needs confirmation. On No the checkbox is set back to true, which
                // fires CheckedChanged again, and the change is refused.
                if (!_enableUserManagementCheckbox.Checked)
                {
                    DialogResult dialogResult = MessageBox.Show(this, 
                                                                UserAdministration.Str_DisableUserManagementMbox, 
                                                                UserAdministration.Str_DisableUserManagementMboxTitle, 
                                                                MessageBoxButtons.YesNo, 
                                                                MessageBoxIcon.Exclamation, 
                                                                MessageBoxDefaultButton.Button1);
                    if (dialogResult == DialogResult.No)
                    {
                        _enableUserManagementCheckbox.Checked = true;
                        return false;
                    }
                }

                RaiseRestartRequiredChanged();
                MessageBox.Show(this, 
                                UserAdministration.Str_CloseApplication, 
                                UserAdministration.Str_Information,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information, 
                                MessageBoxDefaultButton.Button1);
            }
            else
            {
                // No change against the stored flag clears any restart flag left by an earlier
                // validation and notifies listeners.
                _userManagementEnableChanged = false;
                RaiseRestartRequiredChanged();
            }

            return true;
        }

        /// <summary>
        /// Also used as the caption of the settings group box in the Load handler.
        /// </summary>
        public string PageName { get { return UserAdministration.Str_UserAdminSettings; } }

        /// <summary>
        /// Gets or sets the selected user management mode
        /// </summary>
        private UserAuthenticationMode SelectedMode
        {
            get
            {
                var valueListItem = _modeComboList.SelectedItem;
                // NotSet when nothing is selected. The cast relies on the items added in the
                // constructor, which all hold UserAuthenticationMode values.
                return valueListItem == null ? UserAuthenticationMode.NotSet : (UserAuthenticationMode)valueListItem.DataValue;
            }
            set
            {
                // The handler is detached so a selection made in code neither clears the checkbox
                // nor swaps the sub page. If no item's value equals the given mode, the selection
                // is left unchanged.
                _modeComboList.ValueChanged -= ModeComboListOnValueChanged;
                foreach (var valueListItem in _modeComboList.Items)
                {
                    if (Equals(valueListItem.DataValue, value))
                    {
                        _modeComboList.SelectedItem = valueListItem;
                        break;
                    }
                }
                _modeComboList.ValueChanged += ModeComboListOnValueChanged;
            }
        }

        private void AddPage(UserAuthenticationMode pageType, IUserManagementSubPage page)
        {
            // Dictionary.Add throws if the same mode is added twice. LoadSettings runs
            // immediately, so each page holds its data before it is shown.
            _subPages.Add(pageType, page);
            page.LoadSettings();
        }

        private void UpdatePage()
        {            
            // The panel is always emptied. If the mode has no sub page, for example NotSet, it
            // stays empty and _currentPage keeps the previously shown page.
            _settingsPanel.Controls.Clear();
            var selectedMode = SelectedMode;
            if (_subPages.ContainsKey(selectedMode))
            {
                _currentPage = _subPages[selectedMode];
                _currentPage.Control.Dock = DockStyle.Fill;
                _settingsPanel.Controls.Add(_currentPage.Control);
            }
        }

        #region Event handlers
        private void ModeComboListOnValueChanged(object sender, EventArgs e)
        {
            // Changing the mode unchecks user management. CheckedChanged runs while _currentPage
            // is still the old page, and UpdatePage then switches pages, so the user must
            // re-enable user management for the new mode, which repeats the permission check.
            _enableUserManagementCheckbox.Checked = false;
            UpdatePage();
        }

        private void UserAdminSettingsPageOnLoad(object sender, EventArgs e)
        {
            // Replaces the designer's placeholder texts with resource strings.
            _settingsGroupBox.Text = PageName;
            _modeLabel.Text = Resources.UserAdminSettingsPage_Mode;
            _enableUserManagementCheckbox.Text = Resources.UserAdminSettingsPage_EnableUserManagement;
            _automaticLogoffGroup.Text = Resources.UserAdminSettingsPage_AutomaticLogOffGroup;
            _enableAutomaticLogOff.Text = Resources.UserAdminSettingsPage_EnableAutomaticLogOff;
            _timeoutLabel.Text = Resources.UserAdminSettingsPage_Timeout;
            _liveViewTimeoutLabel.Text = Resources.UserAdminSettingsPage_LiveViewTimeout;
            _minutes1Label.Text = Resources.UserAdminSettingsPage_Minutes;
            _minutes2Label.Text = Resources.UserAdminSettingsPage_Minutes;
        }

        private void UserAdminSettingsPageOnHelpRequested(object sender, HelpEventArgs helpEvent)
        {
            OnlineHelp.OpenHelp(this, OnlineHelpKey.SettingsAdministration);
            // Marks the event handled so the request does not also travel to parent controls.
            helpEvent.Handled = true;
        }

        private void UserManagementEnabledOnCheckedChanged(object sender, EventArgs e)
        {
            // Only checking the box is permission-checked. Setting Checked to false re-enters this
            // handler with the box unchecked; that inner call updates the sub page and disables
            // the log-off group, and then this call returns.
            if (_enableUserManagementCheckbox.Checked && !_accessControlService.IsAllowed(PermissionType.ManageUsers))
            {
                _enableUserManagementCheckbox.Checked = false;

                MessageBox.Show(this,
                                UserAdministration.Str_NotAllowedByLicenseMBox,
                                UserAdministration.Str_UserAdminSettings,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand,
                                MessageBoxDefaultButton.Button1);
                return;
            }

            if (_currentPage != null)
            {
                _currentPage.UserManagementEnabled = _enableUserManagementCheckbox.Checked;
            }
            EnableAutoLogOffGroup(_enableUserManagementCheckbox.Checked);
        }
        #endregion 

        private void RaiseRestartRequiredChanged()
        {
            // Copied to a local so the handler cannot become null between the check and the call.
            var handler = RestartRequiredChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private bool AdminUserCreated(UserAuthenticationMode mode)
        {
            var users = _accessControlService.AllUsersByMode(mode);
            // An empty user list yields false, as does a list with no user in the Administrator
            // role.
            return Enumerable.Any(users, u => u.AccessRole == UserRoleType.Administrator);
        }

        private void LoadAutoLogoffSettings(IUserAdminSettings userSettings)
        {
            // Shown checked only when both the service and user management are enabled. For
            // example, IsEnabled true with settings.Enabled false leaves the box unchecked.
            _enableAutomaticLogOff.Checked = _autoLogoffService.IsEnabled && userSettings.Enabled;
            _timeOut.Value = _autoLogoffService.Interval;
            _liveViewTimeout.Value = _autoLogoffService.LiveViewInterval;
        }

        private void SaveAutoLogoffSettings()
        {
            // The same rule as on loading: automatic log-off stays off whenever user management is
            // unchecked.
            bool isEnabled = _enableUserManagementCheckbox.Checked && _enableAutomaticLogOff.Checked;
            // The spin boxes are limited to 0 through 1440 by the designer, so the conversion fits
            // in an int.
            int interval = Convert.ToInt32(_timeOut.Value, System.Globalization.CultureInfo.InvariantCulture);
            int liveViewInterval = Convert.ToInt32(_liveViewTimeout.Value, System.Globalization.CultureInfo.InvariantCulture);

            // Audit events compare the service's current state with the new one, which is why the
            // service properties are assigned only afterwards.
            if (_autoLogoffService.IsEnabled && !isEnabled)
            {
                _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutoLogoffDisabled);
            }
            else if (!_autoLogoffService.IsEnabled && isEnabled)
            {
                _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutoLogoffEnabled);
            }
            // A single event covers a change to either interval, and its details carry both new
            // values.
            if (_autoLogoffService.Interval != interval || _autoLogoffService.LiveViewInterval != liveViewInterval)
            {
                string details = string.Format(System.Globalization.CultureInfo.InvariantCulture, AuditTrailResources.AutoLogoffSettingChangedDetails, interval, liveViewInterval);
                _auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.AutoLogoffSettingChanged, details);
            }

            _autoLogoffService.Interval = interval;
            _autoLogoffService.LiveViewInterval = liveViewInterval;
            _autoLogoffService.IsEnabled = isEnabled;
        }

        private void EnableAutoLogOffGroup(bool enable)
        {
            _automaticLogoffGroup.Enabled = enable;
        }

        #region Component Designer generated code

        private IContainer components;
        private TableLayoutPanel _tableLayoutPanel1;
        private Panel _settingsPanel;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor _modeComboList;
        private Infragistics.Win.Misc.UltraGroupBox _settingsGroupBox;
        private TableLayoutPanel _tableLayoutPanel2;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _enableUserManagementCheckbox;
        private Infragistics.Win.Misc.UltraLabel _modeLabel;
        private Infragistics.Win.Misc.UltraGroupBox _automaticLogoffGroup;
        private FlowLayoutPanel flowLayoutPanel1;
        private Infragistics.Win.Misc.UltraLabel _timeoutLabel;
        /// <summary>
        /// Maximum 1440, default 1, and the NumericUpDown default minimum of 0. _liveViewTimeout
        /// uses the same range.
        /// </summary>
        private NumericUpDown _timeOut;
        private Infragistics.Win.Misc.UltraLabel _minutes1Label;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _enableAutomaticLogOff;
        private FlowLayoutPanel flowLayoutPanel2;
        private Infragistics.Win.Misc.UltraLabel _liveViewTimeoutLabel;
        private NumericUpDown _liveViewTimeout;
        private Infragistics.Win.Misc.UltraLabel _minutes2Label;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Releases only the designer's component container. The sub page controls are
                // disposed in OnDialogClosed.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds three rows: a fixed 80-pixel group with the enable checkbox and mode combo, a sub
        /// page panel that takes the remaining height, and a fixed 120-pixel automatic log-off
        /// group. The captions set here are replaced in the Load handler.
        /// </summary>
        private void InitializeComponent()
        {
            this._tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._automaticLogoffGroup = new Infragistics.Win.Misc.UltraGroupBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._timeoutLabel = new Infragistics.Win.Misc.UltraLabel();
            this._timeOut = new System.Windows.Forms.NumericUpDown();
            this._minutes1Label = new Infragistics.Win.Misc.UltraLabel();
            this._enableAutomaticLogOff = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this._liveViewTimeoutLabel = new Infragistics.Win.Misc.UltraLabel();
            this._liveViewTimeout = new System.Windows.Forms.NumericUpDown();
            this._minutes2Label = new Infragistics.Win.Misc.UltraLabel();
            this._settingsPanel = new System.Windows.Forms.Panel();
            this._settingsGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this._tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._enableUserManagementCheckbox = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._modeComboList = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._modeLabel = new Infragistics.Win.Misc.UltraLabel();
            this._tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._automaticLogoffGroup)).BeginInit();
            this._automaticLogoffGroup.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._timeOut)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._enableAutomaticLogOff)).BeginInit();
            this.flowLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._liveViewTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._settingsGroupBox)).BeginInit();
            this._settingsGroupBox.SuspendLayout();
            this._tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._enableUserManagementCheckbox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._modeComboList)).BeginInit();
            this.SuspendLayout();
            // 
            // _tableLayoutPanel1
            // 
            this._tableLayoutPanel1.ColumnCount = 1;
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel1.Controls.Add(this._automaticLogoffGroup, 0, 2);
            this._tableLayoutPanel1.Controls.Add(this._settingsPanel, 0, 1);
            this._tableLayoutPanel1.Controls.Add(this._settingsGroupBox, 0, 0);
            this._tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanel1.Name = "_tableLayoutPanel1";
            this._tableLayoutPanel1.RowCount = 3;
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this._tableLayoutPanel1.Size = new System.Drawing.Size(300, 283);
            this._tableLayoutPanel1.TabIndex = 0;
            // 
            // _automaticLogoffGroup
            // 
            this._automaticLogoffGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._automaticLogoffGroup.Controls.Add(this.flowLayoutPanel1);
            this._automaticLogoffGroup.Controls.Add(this._enableAutomaticLogOff);
            this._automaticLogoffGroup.Controls.Add(this.flowLayoutPanel2);
            this._automaticLogoffGroup.Location = new System.Drawing.Point(11, 166);
            this._automaticLogoffGroup.Margin = new System.Windows.Forms.Padding(11, 3, 11, 3);
            this._automaticLogoffGroup.Name = "_automaticLogoffGroup";
            this._automaticLogoffGroup.Size = new System.Drawing.Size(278, 114);
            this._automaticLogoffGroup.TabIndex = 3;
            this._automaticLogoffGroup.Text = "Automatic log off";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.Controls.Add(this._timeoutLabel);
            this.flowLayoutPanel1.Controls.Add(this._timeOut);
            this.flowLayoutPanel1.Controls.Add(this._minutes1Label);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(9, 48);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(263, 23);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // _timeoutLabel
            // 
            this._timeoutLabel.AutoSize = true;
            this._timeoutLabel.Location = new System.Drawing.Point(3, 4);
            this._timeoutLabel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 3);
            this._timeoutLabel.Name = "_timeoutLabel";
            this._timeoutLabel.Size = new System.Drawing.Size(45, 14);
            this._timeoutLabel.TabIndex = 0;
            this._timeoutLabel.Text = "Timeout";
            // 
            // _timeOut
            // 
            this._timeOut.Location = new System.Drawing.Point(51, 0);
            this._timeOut.Margin = new System.Windows.Forms.Padding(0);
            this._timeOut.Maximum = new decimal(new int[] {
            1440,
            0,
            0,
            0});
            this._timeOut.Name = "_timeOut";
            this._timeOut.Size = new System.Drawing.Size(60, 20);
            this._timeOut.TabIndex = 1;
            this._timeOut.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _minutes1Label
            // 
            this._minutes1Label.AutoSize = true;
            this._minutes1Label.Location = new System.Drawing.Point(114, 4);
            this._minutes1Label.Margin = new System.Windows.Forms.Padding(3, 4, 3, 3);
            this._minutes1Label.Name = "_minutes1Label";
            this._minutes1Label.Size = new System.Drawing.Size(44, 14);
            this._minutes1Label.TabIndex = 2;
            this._minutes1Label.Text = "minutes";
            // 
            // _enableAutomaticLogOff
            // 
            this._enableAutomaticLogOff.AutoSize = true;
            this._enableAutomaticLogOff.Location = new System.Drawing.Point(9, 24);
            this._enableAutomaticLogOff.Name = "_enableAutomaticLogOff";
            this._enableAutomaticLogOff.Size = new System.Drawing.Size(142, 17);
            this._enableAutomaticLogOff.TabIndex = 0;
            this._enableAutomaticLogOff.Text = "Enable automatic log off";
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel2.Controls.Add(this._liveViewTimeoutLabel);
            this.flowLayoutPanel2.Controls.Add(this._liveViewTimeout);
            this.flowLayoutPanel2.Controls.Add(this._minutes2Label);
            this.flowLayoutPanel2.Location = new System.Drawing.Point(9, 77);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(263, 23);
            this.flowLayoutPanel2.TabIndex = 2;
            // 
            // _liveViewTimeoutLabel
            // 
            this._liveViewTimeoutLabel.AutoSize = true;
            this._liveViewTimeoutLabel.Location = new System.Drawing.Point(3, 4);
            this._liveViewTimeoutLabel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 3);
            this._liveViewTimeoutLabel.Name = "_liveViewTimeoutLabel";
            this._liveViewTimeoutLabel.Size = new System.Drawing.Size(93, 14);
            this._liveViewTimeoutLabel.TabIndex = 0;
            this._liveViewTimeoutLabel.Text = "Live View timeout";
            // 
            // _liveViewTimeout
            // 
            this._liveViewTimeout.Location = new System.Drawing.Point(99, 0);
            this._liveViewTimeout.Margin = new System.Windows.Forms.Padding(0);
            this._liveViewTimeout.Maximum = new decimal(new int[] {
            1440,
            0,
            0,
            0});
            this._liveViewTimeout.Name = "_liveViewTimeout";
            this._liveViewTimeout.Size = new System.Drawing.Size(60, 20);
            this._liveViewTimeout.TabIndex = 1;
            this._liveViewTimeout.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _minutes2Label
            // 
            this._minutes2Label.AutoSize = true;
            this._minutes2Label.Location = new System.Drawing.Point(162, 4);
            this._minutes2Label.Margin = new System.Windows.Forms.Padding(3, 4, 3, 3);
            this._minutes2Label.Name = "_minutes2Label";
            this._minutes2Label.Size = new System.Drawing.Size(44, 14);
            this._minutes2Label.TabIndex = 2;
            this._minutes2Label.Text = "minutes";
            // 
            // _settingsPanel
            // 
            this._settingsPanel.AutoScroll = true;
            this._settingsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._settingsPanel.Location = new System.Drawing.Point(0, 80);
            this._settingsPanel.Margin = new System.Windows.Forms.Padding(0);
            this._settingsPanel.Name = "_settingsPanel";
            this._settingsPanel.Size = new System.Drawing.Size(300, 83);
            this._settingsPanel.TabIndex = 0;
            // 
            // _settingsGroupBox
            // 
            this._settingsGroupBox.Controls.Add(this._tableLayoutPanel2);
            this._settingsGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._settingsGroupBox.Location = new System.Drawing.Point(11, 3);
            this._settingsGroupBox.Margin = new System.Windows.Forms.Padding(11, 3, 11, 3);
            this._settingsGroupBox.Name = "_settingsGroupBox";
            this._settingsGroupBox.Size = new System.Drawing.Size(278, 74);
            this._settingsGroupBox.TabIndex = 1;
            this._settingsGroupBox.Text = "User Administration";
            // 
            // _tableLayoutPanel2
            // 
            this._tableLayoutPanel2.ColumnCount = 2;
            this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel2.Controls.Add(this._enableUserManagementCheckbox, 0, 0);
            this._tableLayoutPanel2.Controls.Add(this._modeComboList, 1, 1);
            this._tableLayoutPanel2.Controls.Add(this._modeLabel, 0, 1);
            this._tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel2.Location = new System.Drawing.Point(3, 16);
            this._tableLayoutPanel2.Name = "_tableLayoutPanel2";
            this._tableLayoutPanel2.Padding = new System.Windows.Forms.Padding(3);
            this._tableLayoutPanel2.RowCount = 2;
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel2.Size = new System.Drawing.Size(272, 55);
            this._tableLayoutPanel2.TabIndex = 0;
            // 
            // _enableUserManagementCheckbox
            // 
            this._enableUserManagementCheckbox.AutoSize = true;
            this._tableLayoutPanel2.SetColumnSpan(this._enableUserManagementCheckbox, 2);
            this._enableUserManagementCheckbox.Location = new System.Drawing.Point(6, 6);
            this._enableUserManagementCheckbox.Name = "_enableUserManagementCheckbox";
            this._enableUserManagementCheckbox.Size = new System.Drawing.Size(151, 17);
            this._enableUserManagementCheckbox.TabIndex = 1;
            this._enableUserManagementCheckbox.Text = "Enable user management";
            this._enableUserManagementCheckbox.CheckedChanged += new System.EventHandler(this.UserManagementEnabledOnCheckedChanged);
            // 
            // _modeComboList
            // 
            this._modeComboList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._modeComboList.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this._modeComboList.Location = new System.Drawing.Point(45, 29);
            this._modeComboList.Name = "_modeComboList";
            this._modeComboList.Size = new System.Drawing.Size(221, 21);
            this._modeComboList.TabIndex = 0;
            this._modeComboList.ValueChanged += new System.EventHandler(this.ModeComboListOnValueChanged);
            // 
            // _modeLabel
            // 
            this._modeLabel.AutoSize = true;
            this._modeLabel.Location = new System.Drawing.Point(6, 32);
            this._modeLabel.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this._modeLabel.Name = "_modeLabel";
            this._modeLabel.Size = new System.Drawing.Size(33, 14);
            this._modeLabel.TabIndex = 2;
            this._modeLabel.Text = "Mode";
            // 
            // UserAdminSettingsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this._tableLayoutPanel1);
            this.Name = "UserAdminSettingsPage";
            this.Size = new System.Drawing.Size(300, 283);
            this.Load += new System.EventHandler(this.UserAdminSettingsPageOnLoad);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.UserAdminSettingsPageOnHelpRequested);
            this._tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._automaticLogoffGroup)).EndInit();
            this._automaticLogoffGroup.ResumeLayout(false);
            this._automaticLogoffGroup.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._timeOut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._enableAutomaticLogOff)).EndInit();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._liveViewTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._settingsGroupBox)).EndInit();
            this._settingsGroupBox.ResumeLayout(false);
            this._tableLayoutPanel2.ResumeLayout(false);
            this._tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._enableUserManagementCheckbox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._modeComboList)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
