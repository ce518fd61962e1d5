/*
 * Shows and edits the password and account rules used when user authentication runs in Fdm mode,
 * as a sub-page of the program settings. The constructor fills the two combo boxes with fixed
 * choices. LoadSettings then copies the access control service's IUserAdminSettings into the
 * controls and records the enabled state at that moment. SaveSettings writes the control values
 * back and, if the FDA flag or the enabled state differs from what was loaded, records an audit
 * event. LoadSettings must succeed before SaveSettings does anything. The host form can lock the
 * controls through UserManagementEnabled.
 */
#region using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Infragistics.Win;

#endregion

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
  using Resources = Jalvirio.Fdm.Common.Resources.UserAdministration.Resources;
  using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

  #region FdmUserManagementSettings

  /// <summary>
  /// This class implements a program settings subpage that is used for user authentication configuration.
  /// </summary>
  public class FdmUserManagementSubPage : UserControl, IUserManagementSubPage
  {
    #region FdmUserManagementSettingsOnLoad

    /// <summary>
    /// This method is called when the form loads.  Used to initialize language strings for controls.
    /// </summary>
    private void FdmUserManagementSettingsOnLoad(object sender, EventArgs e)
    {
      // Runs on the Load event, after the constructor, and replaces the designer's default texts
      // with localized resource strings.
      groupAccountSettings.Text = SharedUserInterface.FdmUserManagementSettings_GroupAccountSettings;
      groupPasswordProtection.Text = SharedUserInterface.FdmUserManagementSettings_GroupPasswordProtection;
      _maxNumberOfRetriesLabel.Text = SharedUserInterface.FdmUserManagementSettings_MaxNumberOfRetries;
      _newPasswordMustBeDifferentLabel.Text = SharedUserInterface.FdmUserManagementSettings_NewPasswordMustBeDifferent;
      _passwordsLabel.Text = SharedUserInterface.FdmUserManagementSettings_Passwords;
      _expirationLabel.Text = SharedUserInterface.FdmUserManagementSettings_Expiration;
      _minimumPasswordLengthLabel.Text = SharedUserInterface.FdmUserManagementSettings_MinimumPasswordLength;
      m_fda21Enabled.Text = SharedUserInterface.FdmUserManagementSettings_Fda21Enabled;
      m_requiresNumbers.Text = SharedUserInterface.FdmUserManagementSettings_RequiresNumbers;
      m_requiresSpecialCharacters.Text = SharedUserInterface.FdmUserManagementSettings_RequiresSpecialCharacters;
      m_requiresUpperLowerCase.Text = SharedUserInterface.FdmUserManagementSettings_RequiresUpperLowerCase;
    }

    /// <summary>
    /// Injected by the constructor and not null-checked there, so the first failure from a null
    /// service shows up in LoadSettings.
    /// </summary>
    private readonly IAccessControlService _accessControlService;
    private readonly IAuditTrailService _auditTrailService;
    private readonly IDatabaseService _databaseService;

    #endregion

    #region FdmUserManagementSubPage

    public FdmUserManagementSubPage(IAccessControlService accessControlService, IAuditTrailService auditTrailService, IDatabaseService databaseService)
    {
      // Must come before InitExpiration and InitMaxRetries, because the combo boxes they fill are
      // created here.
      InitializeComponent();

      _accessControlService = accessControlService;
      _auditTrailService = auditTrailService;
      _databaseService = databaseService;

      // Items are added here so that LoadUserSettings can later select the one that matches a
      // stored enum value.
      InitExpiration();
      InitMaxRetries();
    }

    #endregion

    #region ISubPage implementation

    public UserAuthenticationMode Mode
    {
      get { return UserAuthenticationMode.Fdm; }
    }

    /// <summary>
    /// A snapshot of the service's Enabled flag taken in LoadSettings, which SaveSettings compares
    /// against the current value.
    /// </summary>
    private bool _userManagementInitiallyEnabled;
    /// <summary>
    /// Set only when LoadSettings found settings, and it gates SaveSettings.
    /// </summary>
    private bool _pageIsInitialized;

    /// <summary>
    /// This method loads the user administration settings from the access control service.
    /// </summary>
    public void LoadSettings()
    {
      IUserAdminSettings userSettings = _accessControlService.UserAdministrationSettings;

      // When the service has no settings, the page stays uninitialized and the controls keep their
      // defaults: Five retries, SixtyDays expiration, and 5 for both numeric fields.
      if (userSettings != null)
      {
        _userManagementInitiallyEnabled = userSettings.Enabled;
        LoadUserSettings(userSettings);
        EnablePasswordControls(userSettings.Enabled);
        _pageIsInitialized = true;
      }
    }

    /// <summary>
    /// This method writes the settings to the access control service and creates an audit trail event when the FDA21 mode was changed.
    /// </summary>
    public void SaveSettings()
    {
      // Without a prior load, saving would overwrite the stored settings with the designer and
      // combo defaults.
      if (_pageIsInitialized == false)
      {
        return;
      }

      IUserAdminSettings userSettings = _accessControlService.UserAdministrationSettings;

      if (userSettings == null)
      {
        return;
      }

      // Enabled is read fresh from the service rather than from this page, so this detects a
      // change to it made elsewhere since LoadSettings.
      bool userManagementWasChanged = (userSettings.Enabled != _userManagementInitiallyEnabled);
      // Example: if settings were loaded with Fda21Enabled false and the box is now checked, this
      // is true and FdaActivated is logged. If Enabled changed since load but the box did not, an
      // event is still logged for the current FDA value.
      bool fda21WasChanged = (userSettings.Fda21Enabled != m_fda21Enabled.Checked) || userManagementWasChanged;

      userSettings.Fda21Enabled = m_fda21Enabled.Checked;
      // DataValue holds the enum value that InitMaxRetries or InitExpiration attached to each
      // item.
      userSettings.MaxRetries = (MaxRetriesType) m_maxRetries.SelectedItem.DataValue;
      userSettings.Expiration = (PasswordExpirationType) m_expiration.SelectedItem.DataValue;
      // The NumericUpDown values are decimals limited to the range 0 to 10, so the byte conversion
      // stays in range.
      userSettings.MaxDifferentPasswords = Convert.ToByte(m_maxDifferentPasswords.Value);
      userSettings.MinimumLength = Convert.ToByte(m_minimumLength.Value);
      userSettings.RequiresNumbers = m_requiresNumbers.Checked;
      userSettings.RequiresSpecialCharacters = m_requiresSpecialCharacters.Checked;
      userSettings.RequiresUpperLowerCase = m_requiresUpperLowerCase.Checked;

      // Assigns the modified object back to the property so the service receives it, before any
      // audit event is created.
      _accessControlService.UserAdministrationSettings = userSettings;
      
      if (fda21WasChanged)
      {
        AuditTrailEventType eventType = (userSettings.Fda21Enabled) ? AuditTrailEventType.FdaActivated : AuditTrailEventType.FdaDeactivated;
        _auditTrailService.CreateAuditTrailEvent(eventType);

        // Printer settings are initialized only on activation, never on deactivation.
        if (userSettings.Fda21Enabled)
        {
          var settings = new FdaPrinterSettings(FdaPrinterSettingsType.Printing, null, _accessControlService, _auditTrailService, _databaseService);
          settings.InitializeSettings();
        }
      }
    }

    public bool ValidateSettings()
    {
      // Always reports success; no rule is checked across fields.
      return true;
    }

    public UserControl Control
    {
      get { return this; }
    }

    /// <summary>
    /// Allows Form-level control of the user management page.
    /// </summary>
    public bool UserManagementEnabled
    {
      // Reflects the whole group, because EnablePasswordControls sets this checkbox's Enabled
      // together with every other password control.
      get { return m_fda21Enabled.Enabled; }
      set
      {
        // Enabling keeps the current edits. Disabling reloads the stored values, which discards
        // unsaved edits, unless the service returns no settings.
        EnablePasswordControls(value);

        if (value == false)
        {
          IUserAdminSettings userSettings = _accessControlService.UserAdministrationSettings;

          if (userSettings == null)
          {
            return;
          }

          LoadUserSettings(userSettings);
        }
      }
    }

    #endregion

    #region helper methods

    /// <summary>
    /// Enables or disables all FDA21 password controls.
    /// </summary>
    /// <param name="allowEdit">True to allow editing of the controls.</param>
    private void EnablePasswordControls(bool allowEdit)
    {
      m_fda21Enabled.Enabled = allowEdit;
      m_maxRetries.Enabled = allowEdit;
      m_expiration.Enabled = allowEdit;
      m_maxDifferentPasswords.Enabled = allowEdit;
      m_minimumLength.Enabled = allowEdit;
      m_requiresNumbers.Enabled = allowEdit;
      m_requiresSpecialCharacters.Enabled = allowEdit;
      m_requiresUpperLowerCase.Enabled = allowEdit;
    }

    /// <summary>
    /// Loads password settings.
    /// </summary>
    /// <param name="userSettings">The user administration settings.</param>
    private void LoadUserSettings(IUserAdminSettings userSettings)
    {
      m_fda21Enabled.Checked = userSettings.Fda21Enabled;

      // If no item matches the stored value, the loop leaves the current selection unchanged,
      // which is the default index 1 or an earlier choice.
      foreach (ValueListItem item in m_maxRetries.Items)
      {
        if ((MaxRetriesType)item.DataValue == userSettings.MaxRetries)
        {
          m_maxRetries.SelectedItem = item;
          break;
        }
      }

      foreach (ValueListItem item in m_expiration.Items)
      {
        if ((PasswordExpirationType)item.DataValue == userSettings.Expiration)
        {
          m_expiration.SelectedItem = item;
          break;
        }
      }

      // The numeric fields accept 0 to 10, and assigning a stored value outside that range makes
      // the Value setter throw.
      m_maxDifferentPasswords.Value = userSettings.MaxDifferentPasswords;
      m_minimumLength.Value = userSettings.MinimumLength;
      m_requiresNumbers.Checked = userSettings.RequiresNumbers;
      m_requiresSpecialCharacters.Checked = userSettings.RequiresSpecialCharacters;
      m_requiresUpperLowerCase.Checked = userSettings.RequiresUpperLowerCase;
    }

    /// <summary>
    /// Initializes the Expiration combobox.
    /// </summary>
    private void InitExpiration()
    {
      // BeginUpdate and EndUpdate bracket the item changes, and Clear means repeated calls do not
      // duplicate items.
      m_expiration.BeginUpdate();

      m_expiration.Items.Clear();

      m_expiration.Items.Add(PasswordExpirationType.ThirtyDays, Resources.Str_30Days);
      m_expiration.Items.Add(PasswordExpirationType.SixtyDays, Resources.Str_60Days);
      m_expiration.Items.Add(PasswordExpirationType.NinetyDays, Resources.Str_90Days);
      m_expiration.Items.Add(PasswordExpirationType.OneHundredAndTwentyDays, Resources.Str_120Days);
      m_expiration.Items.Add(PasswordExpirationType.Infinite, Resources.Str_Infinite);

      // Index 1 is SixtyDays, which stays selected until LoadUserSettings finds a match.
      m_expiration.SelectedIndex = 1;

      m_expiration.EndUpdate();
    }

    /// <summary>
    /// Initializes the MaxRetries combobox.
    /// </summary>
    private void InitMaxRetries()
    {
      m_maxRetries.BeginUpdate();

      m_maxRetries.Items.Clear();

      m_maxRetries.Items.Add(MaxRetriesType.Three, Resources.Str_Three);
      m_maxRetries.Items.Add(MaxRetriesType.Five, Resources.Str_Five);
      m_maxRetries.Items.Add(MaxRetriesType.Infinite, Resources.Str_Infinite);

      // Index 1 is Five, which stays selected until LoadUserSettings finds a match.
      m_maxRetries.SelectedIndex = 1;

      m_maxRetries.EndUpdate();
    }

    #endregion

    #region designer

    private IContainer components;
    private Infragistics.Win.Misc.UltraGroupBox groupPasswordProtection;
    private Infragistics.Win.UltraWinEditors.UltraCheckEditor m_fda21Enabled;
    private Infragistics.Win.Misc.UltraGroupBox groupAccountSettings;
    private System.Windows.Forms.Label _expirationLabel;
    private System.Windows.Forms.Label _passwordsLabel;
    private System.Windows.Forms.NumericUpDown m_maxDifferentPasswords;
    private System.Windows.Forms.Label _newPasswordMustBeDifferentLabel;
    private System.Windows.Forms.Label _maxNumberOfRetriesLabel;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor m_expiration;
    private Infragistics.Win.UltraWinEditors.UltraCheckEditor m_requiresUpperLowerCase;
    private Infragistics.Win.UltraWinEditors.UltraCheckEditor m_requiresSpecialCharacters;
    private Infragistics.Win.UltraWinEditors.UltraCheckEditor m_requiresNumbers;
    private System.Windows.Forms.NumericUpDown m_minimumLength;
    private System.Windows.Forms.Label _minimumPasswordLengthLabel;
    private Infragistics.Win.UltraWinEditors.UltraComboEditor m_maxRetries;
    private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel4;
    private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel3;
    private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel2;
    private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel1;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the control tree and layout. Both numeric fields get a Maximum of 10 and a Value of
    /// 5, and the English texts set here are replaced by the Load handler.
    /// </summary>
    private void InitializeComponent()
    {
      this.groupPasswordProtection = new Infragistics.Win.Misc.UltraGroupBox();
      this.m_fda21Enabled = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.groupAccountSettings = new Infragistics.Win.Misc.UltraGroupBox();
      this._flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
      this._minimumPasswordLengthLabel = new System.Windows.Forms.Label();
      this.m_minimumLength = new System.Windows.Forms.NumericUpDown();
      this._flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
      this._newPasswordMustBeDifferentLabel = new System.Windows.Forms.Label();
      this.m_maxDifferentPasswords = new System.Windows.Forms.NumericUpDown();
      this._passwordsLabel = new System.Windows.Forms.Label();
      this._flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
      this._expirationLabel = new System.Windows.Forms.Label();
      this.m_expiration = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this._flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this._maxNumberOfRetriesLabel = new System.Windows.Forms.Label();
      this.m_maxRetries = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
      this.m_requiresUpperLowerCase = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.m_requiresSpecialCharacters = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      this.m_requiresNumbers = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
      ((System.ComponentModel.ISupportInitialize)(this.groupPasswordProtection)).BeginInit();
      this.groupPasswordProtection.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_fda21Enabled)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupAccountSettings)).BeginInit();
      this.groupAccountSettings.SuspendLayout();
      this._flowLayoutPanel4.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_minimumLength)).BeginInit();
      this._flowLayoutPanel3.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_maxDifferentPasswords)).BeginInit();
      this._flowLayoutPanel2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_expiration)).BeginInit();
      this._flowLayoutPanel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_maxRetries)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_requiresUpperLowerCase)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_requiresSpecialCharacters)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_requiresNumbers)).BeginInit();
      this.SuspendLayout();
      // 
      // groupPasswordProtection
      // 
      this.groupPasswordProtection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupPasswordProtection.Controls.Add(this.m_fda21Enabled);
      this.groupPasswordProtection.Location = new System.Drawing.Point(12, 3);
      this.groupPasswordProtection.Name = "groupPasswordProtection";
      this.groupPasswordProtection.Size = new System.Drawing.Size(406, 49);
      this.groupPasswordProtection.TabIndex = 0;
      this.groupPasswordProtection.Text = "Password protection";
      // 
      // m_fda21Enabled
      // 
      this.m_fda21Enabled.AutoSize = true;
      this.m_fda21Enabled.Location = new System.Drawing.Point(9, 23);
      this.m_fda21Enabled.Name = "m_fda21Enabled";
      this.m_fda21Enabled.Size = new System.Drawing.Size(233, 17);
      this.m_fda21Enabled.TabIndex = 1;
      this.m_fda21Enabled.Text = "FDA21 CFR PART 11 compliant operation";
      // 
      // groupAccountSettings
      // 
      this.groupAccountSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupAccountSettings.Controls.Add(this._flowLayoutPanel4);
      this.groupAccountSettings.Controls.Add(this._flowLayoutPanel3);
      this.groupAccountSettings.Controls.Add(this._flowLayoutPanel2);
      this.groupAccountSettings.Controls.Add(this._flowLayoutPanel1);
      this.groupAccountSettings.Controls.Add(this.m_requiresUpperLowerCase);
      this.groupAccountSettings.Controls.Add(this.m_requiresSpecialCharacters);
      this.groupAccountSettings.Controls.Add(this.m_requiresNumbers);
      this.groupAccountSettings.Location = new System.Drawing.Point(12, 58);
      this.groupAccountSettings.Name = "groupAccountSettings";
      this.groupAccountSettings.Size = new System.Drawing.Size(406, 208);
      this.groupAccountSettings.TabIndex = 1;
      this.groupAccountSettings.Text = "Password and account settings";
      // 
      // _flowLayoutPanel4
      // 
      this._flowLayoutPanel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._flowLayoutPanel4.Controls.Add(this._minimumPasswordLengthLabel);
      this._flowLayoutPanel4.Controls.Add(this.m_minimumLength);
      this._flowLayoutPanel4.Location = new System.Drawing.Point(9, 104);
      this._flowLayoutPanel4.Margin = new System.Windows.Forms.Padding(0);
      this._flowLayoutPanel4.Name = "_flowLayoutPanel4";
      this._flowLayoutPanel4.Size = new System.Drawing.Size(391, 23);
      this._flowLayoutPanel4.TabIndex = 15;
      // 
      // _minimumPasswordLengthLabel
      // 
      this._minimumPasswordLengthLabel.AutoSize = true;
      this._minimumPasswordLengthLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this._minimumPasswordLengthLabel.Location = new System.Drawing.Point(0, 0);
      this._minimumPasswordLengthLabel.Margin = new System.Windows.Forms.Padding(0);
      this._minimumPasswordLengthLabel.Name = "_minimumPasswordLengthLabel";
      this._minimumPasswordLengthLabel.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
      this._minimumPasswordLengthLabel.Size = new System.Drawing.Size(131, 17);
      this._minimumPasswordLengthLabel.TabIndex = 0;
      this._minimumPasswordLengthLabel.Text = "Minimum password length:";
      // 
      // m_minimumLength
      // 
      this.m_minimumLength.Location = new System.Drawing.Point(131, 0);
      this.m_minimumLength.Margin = new System.Windows.Forms.Padding(0);
      this.m_minimumLength.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
      this.m_minimumLength.Name = "m_minimumLength";
      this.m_minimumLength.Size = new System.Drawing.Size(49, 20);
      this.m_minimumLength.TabIndex = 1;
      this.m_minimumLength.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
      // 
      // _flowLayoutPanel3
      // 
      this._flowLayoutPanel3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._flowLayoutPanel3.Controls.Add(this._newPasswordMustBeDifferentLabel);
      this._flowLayoutPanel3.Controls.Add(this.m_maxDifferentPasswords);
      this._flowLayoutPanel3.Controls.Add(this._passwordsLabel);
      this._flowLayoutPanel3.Location = new System.Drawing.Point(9, 76);
      this._flowLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
      this._flowLayoutPanel3.Name = "_flowLayoutPanel3";
      this._flowLayoutPanel3.Size = new System.Drawing.Size(391, 23);
      this._flowLayoutPanel3.TabIndex = 14;
      // 
      // _newPasswordMustBeDifferentLabel
      // 
      this._newPasswordMustBeDifferentLabel.AutoSize = true;
      this._newPasswordMustBeDifferentLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this._newPasswordMustBeDifferentLabel.Location = new System.Drawing.Point(0, 0);
      this._newPasswordMustBeDifferentLabel.Margin = new System.Windows.Forms.Padding(0);
      this._newPasswordMustBeDifferentLabel.Name = "_newPasswordMustBeDifferentLabel";
      this._newPasswordMustBeDifferentLabel.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
      this._newPasswordMustBeDifferentLabel.Size = new System.Drawing.Size(210, 17);
      this._newPasswordMustBeDifferentLabel.TabIndex = 0;
      this._newPasswordMustBeDifferentLabel.Text = "New password must be different to the last ";
      // 
      // m_maxDifferentPasswords
      // 
      this.m_maxDifferentPasswords.Location = new System.Drawing.Point(210, 0);
      this.m_maxDifferentPasswords.Margin = new System.Windows.Forms.Padding(0);
      this.m_maxDifferentPasswords.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
      this.m_maxDifferentPasswords.Name = "m_maxDifferentPasswords";
      this.m_maxDifferentPasswords.Size = new System.Drawing.Size(49, 20);
      this.m_maxDifferentPasswords.TabIndex = 1;
      this.m_maxDifferentPasswords.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
      // 
      // _passwordsLabel
      // 
      this._passwordsLabel.AutoSize = true;
      this._passwordsLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this._passwordsLabel.Location = new System.Drawing.Point(259, 0);
      this._passwordsLabel.Margin = new System.Windows.Forms.Padding(0);
      this._passwordsLabel.Name = "_passwordsLabel";
      this._passwordsLabel.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
      this._passwordsLabel.Size = new System.Drawing.Size(57, 17);
      this._passwordsLabel.TabIndex = 2;
      this._passwordsLabel.Text = "passwords";
      // 
      // _flowLayoutPanel2
      // 
      this._flowLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._flowLayoutPanel2.Controls.Add(this._expirationLabel);
      this._flowLayoutPanel2.Controls.Add(this.m_expiration);
      this._flowLayoutPanel2.Location = new System.Drawing.Point(9, 49);
      this._flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
      this._flowLayoutPanel2.Name = "_flowLayoutPanel2";
      this._flowLayoutPanel2.Size = new System.Drawing.Size(391, 23);
      this._flowLayoutPanel2.TabIndex = 13;
      // 
      // _expirationLabel
      // 
      this._expirationLabel.AutoSize = true;
      this._expirationLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this._expirationLabel.Location = new System.Drawing.Point(0, 0);
      this._expirationLabel.Margin = new System.Windows.Forms.Padding(0);
      this._expirationLabel.Name = "_expirationLabel";
      this._expirationLabel.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
      this._expirationLabel.Size = new System.Drawing.Size(56, 17);
      this._expirationLabel.TabIndex = 0;
      this._expirationLabel.Text = "Expiration:";
      // 
      // m_expiration
      // 
      this.m_expiration.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_expiration.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
      this.m_expiration.Location = new System.Drawing.Point(56, 0);
      this.m_expiration.Margin = new System.Windows.Forms.Padding(0);
      this.m_expiration.Name = "m_expiration";
      this.m_expiration.Size = new System.Drawing.Size(255, 21);
      this.m_expiration.TabIndex = 1;
      // 
      // _flowLayoutPanel1
      // 
      this._flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._flowLayoutPanel1.Controls.Add(this._maxNumberOfRetriesLabel);
      this._flowLayoutPanel1.Controls.Add(this.m_maxRetries);
      this._flowLayoutPanel1.Location = new System.Drawing.Point(9, 22);
      this._flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
      this._flowLayoutPanel1.Name = "_flowLayoutPanel1";
      this._flowLayoutPanel1.Size = new System.Drawing.Size(391, 23);
      this._flowLayoutPanel1.TabIndex = 12;
      // 
      // _maxNumberOfRetriesLabel
      // 
      this._maxNumberOfRetriesLabel.AutoSize = true;
      this._maxNumberOfRetriesLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this._maxNumberOfRetriesLabel.Location = new System.Drawing.Point(0, 0);
      this._maxNumberOfRetriesLabel.Margin = new System.Windows.Forms.Padding(0);
      this._maxNumberOfRetriesLabel.Name = "_maxNumberOfRetriesLabel";
      this._maxNumberOfRetriesLabel.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
      this._maxNumberOfRetriesLabel.Size = new System.Drawing.Size(283, 17);
      this._maxNumberOfRetriesLabel.TabIndex = 0;
      this._maxNumberOfRetriesLabel.Text = "Maximum number of retries before account will be blocked:";
      // 
      // m_maxRetries
      // 
      this.m_maxRetries.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_maxRetries.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
      this.m_maxRetries.Location = new System.Drawing.Point(283, 0);
      this.m_maxRetries.Margin = new System.Windows.Forms.Padding(0);
      this.m_maxRetries.Name = "m_maxRetries";
      this.m_maxRetries.Size = new System.Drawing.Size(76, 21);
      this.m_maxRetries.TabIndex = 1;
      // 
      // m_requiresUpperLowerCase
      // 
      this.m_requiresUpperLowerCase.AutoSize = true;
      this.m_requiresUpperLowerCase.Location = new System.Drawing.Point(9, 185);
      this.m_requiresUpperLowerCase.Name = "m_requiresUpperLowerCase";
      this.m_requiresUpperLowerCase.Size = new System.Drawing.Size(283, 17);
      this.m_requiresUpperLowerCase.TabIndex = 2;
      this.m_requiresUpperLowerCase.Text = "Password must contain upper and lower case letters";
      // 
      // m_requiresSpecialCharacters
      // 
      this.m_requiresSpecialCharacters.AutoSize = true;
      this.m_requiresSpecialCharacters.Location = new System.Drawing.Point(9, 159);
      this.m_requiresSpecialCharacters.Name = "m_requiresSpecialCharacters";
      this.m_requiresSpecialCharacters.Size = new System.Drawing.Size(232, 17);
      this.m_requiresSpecialCharacters.TabIndex = 1;
      this.m_requiresSpecialCharacters.Text = "Password must contain special characters";
      // 
      // m_requiresNumbers
      // 
      this.m_requiresNumbers.AutoSize = true;
      this.m_requiresNumbers.Location = new System.Drawing.Point(9, 133);
      this.m_requiresNumbers.Name = "m_requiresNumbers";
      this.m_requiresNumbers.Size = new System.Drawing.Size(185, 17);
      this.m_requiresNumbers.TabIndex = 0;
      this.m_requiresNumbers.Text = "Password must contain numbers";
      // 
      // FdmUserManagementSettings
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoScroll = true;
      this.AutoScrollMinSize = new System.Drawing.Size(430, 280);
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add(this.groupAccountSettings);
      this.Controls.Add(this.groupPasswordProtection);
      this.Name = "FdmUserManagementSettings";
      this.Size = new System.Drawing.Size(430, 280);
      this.Load += new System.EventHandler(this.FdmUserManagementSettingsOnLoad);
      ((System.ComponentModel.ISupportInitialize)(this.groupPasswordProtection)).EndInit();
      this.groupPasswordProtection.ResumeLayout(false);
      this.groupPasswordProtection.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_fda21Enabled)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupAccountSettings)).EndInit();
      this.groupAccountSettings.ResumeLayout(false);
      this.groupAccountSettings.PerformLayout();
      this._flowLayoutPanel4.ResumeLayout(false);
      this._flowLayoutPanel4.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_minimumLength)).EndInit();
      this._flowLayoutPanel3.ResumeLayout(false);
      this._flowLayoutPanel3.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_maxDifferentPasswords)).EndInit();
      this._flowLayoutPanel2.ResumeLayout(false);
      this._flowLayoutPanel2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_expiration)).EndInit();
      this._flowLayoutPanel1.ResumeLayout(false);
      this._flowLayoutPanel1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_maxRetries)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_requiresUpperLowerCase)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_requiresSpecialCharacters)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_requiresNumbers)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion
  }

  #endregion
}
