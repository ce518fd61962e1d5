/*
 * Edits email notification settings on a WinForms form and converts them to and from an
 * EmailOptions object. Reading the EmailOptions property builds a new object from the editors
 * through GetCurrentSettings, and assigning it fills the editors through SetCurrentSettings. An
 * UltraValidator holds two groups, Basic and Authentication. The check box and mode combo handlers
 * switch these groups and the dependent editors on and off, and CheckIsValid runs them. On load,
 * captions come from the SharedUserInterface resources and address, server and port rules are
 * attached. The test button sends one message with the current field values and shows the outcome
 * in a message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Automatic.WindowsService.Email;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Conditions;
using Infragistics.Win;
using Infragistics.Win.Misc;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.ProgramSettings
{
    public class EmailSettingsControl : UserControl
    {
        /// <summary>
        /// These names must equal the literal ValidationGroupKey strings and group keys set in
        /// InitializeComponent, because groups are looked up by these names.
        /// </summary>
        private const String GROUP_NAME_BASIC = "Basic";
        private const String GROUP_NAME_AUTHENTICATION = "Authentication";
        /// <summary>
        /// These indexes follow the order in which InitializeComponent adds the combo items:
        /// Automatic, None, Plain, Login. Reordering the items without changing these constants
        /// would map a selection to the wrong EmailAuthentication.
        /// </summary>
        private const Int32 AUTH_AUTOMATIC_IDX = 0;
        private const Int32 AUTH_NONE_IDX = 1;
        private const Int32 AUTH_PLAIN_IDX = 2;
        private const Int32 AUTH_LOGIN_IDX = 3;

        private System.ComponentModel.IContainer components;

        private Infragistics.Win.Misc.UltraGroupBox _emailNotificationGroupBox;
        private Infragistics.Win.Misc.UltraButton _testEmailButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private Infragistics.Win.Misc.UltraLabel _emailReceiversLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _emailReceiversTextEditor;
        private Infragistics.Win.Misc.UltraGroupBox _emailSenderGroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private Infragistics.Win.Misc.UltraLabel _modeLabel;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor _authenticationMethodComboEditor;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _authenticationPasswordTextEditor;
        private Infragistics.Win.Misc.UltraLabel _authenticationNameLabel;
        private Infragistics.Win.Misc.UltraLabel _authenticationPasswordLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _authenticationNameTextEditor;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private Infragistics.Win.Misc.UltraLabel _smtpServerLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _smtpServerTextEditor;
        private Infragistics.Win.Misc.UltraLabel _smtpPortLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _smtpPortTextEditor;
        private Infragistics.Win.Misc.UltraLabel _senderNameLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _senderNameTextEditor;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _enableEmailNotificationCheckEditor;
        private UltraValidator _ultraValidator;
        private Panel panel1;
        private Infragistics.Win.Misc.UltraPanel ultraPanel1;
        private Panel panel2;
        private Panel panel3;
        private Panel panel4;
        private Panel panel5;
        private Panel panel6;

        public EmailSettingsControl()
        {
            // InitializeComponent leaves the check box checked, so setting it to false here
            // changes its value and lets the CheckedChanged handler disable the dependent editors
            // and validation groups when the control starts.
            InitializeComponent();
            _authenticationMethodComboEditor.SelectedIndex = AUTH_AUTOMATIC_IDX;
            _enableEmailNotificationCheckEditor.Checked = false;
        }

        /// <summary>
        /// Hidden from the property grid and from designer serialization, so the designer does not
        /// read or store the built options.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        [Browsable( false )]
        public EmailOptions EmailOptions
        {
            get
            {
                // Each read builds a new EmailOptions from the editors. Changes made to a returned
                // object do not reach the control.
                return GetCurrentSettings();
            }
            set
            {
                // A null assignment is replaced by a default EmailOptions, so SetCurrentSettings
                // always receives an object.
                SetCurrentSettings( value ?? new EmailOptions() );
            }
        }

        /// <summary>
        /// Returns true without validating when notification is off. Otherwise the Basic group is
        /// checked first, and the Authentication group is checked only for Plain or Login.
        /// Automatic and None pass with empty credentials.
        /// </summary>
        public Boolean CheckIsValid()
        {
            if ( _enableEmailNotificationCheckEditor.Checked )
            {
                ValidationGroup validationGroup = _ultraValidator.ValidationGroups[GROUP_NAME_BASIC];
                Validation result = _ultraValidator.Validate( validationGroup, true, false );
                if ( !result.IsValid )
                {
                    return false;
                }

                if ( ( _authenticationMethodComboEditor.SelectedIndex == AUTH_LOGIN_IDX ) || ( _authenticationMethodComboEditor.SelectedIndex == AUTH_PLAIN_IDX ) )
                {
                    ValidationGroup authenticationValidationGroup = _ultraValidator.ValidationGroups[GROUP_NAME_AUTHENTICATION];
                    result = _ultraValidator.Validate( authenticationValidationGroup, true, false );
                    if ( !result.IsValid )
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private EmailOptions GetCurrentSettings()
        {
            UInt16 port;
            // Text that fails UInt16 parsing falls back to port 25. For example, "abc", an empty
            // string or "70000" all give 25. "0" parses and is kept.
            if ( !UInt16.TryParse( _smtpPortTextEditor.Text, out port ) )
            {
                port = 25;
            }
            var receivers = new List<String>();
            String[] recs = _emailReceiversTextEditor.Text.Split( new[] { ',', ';', ' ' } );
            foreach (String rec in recs)
            {
                if ( !String.IsNullOrEmpty( rec ) )
                {
                    receivers.Add( rec );
                }
            }
            EmailAuthentication authentication;
            // Any index outside None, Plain and Login, including -1 when nothing is selected, is
            // treated as Automatic.
            switch ( _authenticationMethodComboEditor.SelectedIndex )
            {
                case AUTH_NONE_IDX:
                    authentication = EmailAuthentication.None;
                    break;
                case AUTH_PLAIN_IDX:
                    authentication = EmailAuthentication.Plain;
                    break;
                case AUTH_LOGIN_IDX:
                    authentication = EmailAuthentication.Login;
                    break;
                default:
                    authentication = EmailAuthentication.Automatic;
                    break;
            }

            return new EmailOptions
                {
                    IsEnabled = _enableEmailNotificationCheckEditor.Checked,
                    Sender = _senderNameTextEditor.Text,
                    Receivers = receivers,
                    SmtpServer = _smtpServerTextEditor.Text,
                    Port = port,
                    Authentication = authentication,
                    AuthenticationUserName = _authenticationNameTextEditor.Text,
                    AuthenticationPassword = _authenticationPasswordTextEditor.Text
                };
        }

        /// <summary>
        /// Null strings become empty text. Receivers are joined with "; ", which GetCurrentSettings
        /// splits back into the same list.
        /// </summary>
        private void SetCurrentSettings( IEmailOptions options )
        {
            _smtpServerTextEditor.Text = options.SmtpServer ?? String.Empty;
            // Uses the invariant culture so the port text has no group separators and parses back
            // in GetCurrentSettings.
            _smtpPortTextEditor.Text = options.Port.ToString( System.Globalization.CultureInfo.InvariantCulture );
            _senderNameTextEditor.Text = options.Sender ?? String.Empty;
            if ( ( options.Receivers != null ) && ( options.Receivers.Count > 0 ) )
            {
                _emailReceiversTextEditor.Text = String.Join( "; ", options.Receivers.ToArray() );
            }
            else
            {
                _emailReceiversTextEditor.Text = String.Empty;
            }
            switch ( options.Authentication )
            {
                case EmailAuthentication.None:
                    _authenticationMethodComboEditor.SelectedIndex = AUTH_NONE_IDX;
                    break;
                case EmailAuthentication.Plain:
                    _authenticationMethodComboEditor.SelectedIndex = AUTH_PLAIN_IDX;
                    break;
                case EmailAuthentication.Login:
                    _authenticationMethodComboEditor.SelectedIndex = AUTH_LOGIN_IDX;
                    break;
                default:
                    _authenticationMethodComboEditor.SelectedIndex = AUTH_AUTOMATIC_IDX;
                    break;
            }
            _authenticationNameTextEditor.Text = options.AuthenticationUserName ?? String.Empty;
            _authenticationPasswordTextEditor.Text = options.AuthenticationPassword ?? String.Empty;

            // The check box is set last so that its handler runs after the mode has been selected.
            // The Authentication group's enabled state then reflects the new mode.
            _enableEmailNotificationCheckEditor.Checked = options.IsEnabled;
        }

        private EmailSendResult SendTestEmail( IEmailOptions options )
        {
            // A new EmailSender is built from the given options for each test.
            var sender = new EmailSender( options );
            EmailSendResult result = sender.SendEmail( SharedUserInterface.EmailSettingsControl_TestEmailSubject, SharedUserInterface.EmailSettingsControl_TestEmailMessage );
            return result;
        }

        private void AuthenticationMethodComboEditorOnValueChanged( object sender, EventArgs e )
        {
            // Only None turns the credential editors and the Authentication group off. Automatic,
            // Plain and Login all leave them on.
            Boolean isEnabled = _authenticationMethodComboEditor.SelectedIndex != AUTH_NONE_IDX;
            _authenticationNameLabel.Enabled = isEnabled;
            _authenticationNameTextEditor.Enabled = isEnabled;
            _authenticationPasswordLabel.Enabled = isEnabled;
            _authenticationPasswordTextEditor.Enabled = isEnabled;
            _ultraValidator.ValidationGroups[GROUP_NAME_AUTHENTICATION].Enabled = isEnabled;
        }

        private void EnableEmailNotificationCheckEditorOnCheckedChanged( object sender, EventArgs e )
        {
            Boolean isEnabled = _enableEmailNotificationCheckEditor.Checked;
            _emailReceiversLabel.Enabled = isEnabled;
            _emailReceiversTextEditor.Enabled = isEnabled;
            _testEmailButton.Enabled = isEnabled;
            _emailSenderGroupBox.Enabled = isEnabled;
            _ultraValidator.ValidationGroups[GROUP_NAME_BASIC].Enabled = isEnabled;

            // The Authentication group needs both conditions: notification on and a mode other
            // than None.
            _ultraValidator.ValidationGroups[GROUP_NAME_AUTHENTICATION].Enabled = ( isEnabled && ( _authenticationMethodComboEditor.SelectedIndex != AUTH_NONE_IDX ) );
        }

        private void TestEmailButtonOnClick( object sender, EventArgs e )
        {
            // The current field values are sent as they stand. The port and receivers are parsed
            // in the same way as in GetCurrentSettings.
            EmailOptions options = GetCurrentSettings();
            EmailSendResult result = SendTestEmail( options );
            String message;
            MessageBoxIcon messageIcon;
            switch ( result.State )
            {
                case EmailResultErrorState.Successful:
                    message = SharedUserInterface.EmailSettingsControl_Result_Msg_Successful;
                    messageIcon = MessageBoxIcon.Information;
                    break;

                case EmailResultErrorState.CannotConnectToServer:
                    message = SharedUserInterface.EmailSettingsControl_Result_Msg_CannotConnectToServer;
                    messageIcon = MessageBoxIcon.Error;
                    break;

                case EmailResultErrorState.SmtpFailedRecipientsError:
                    // The sender's ErrorMessage is inserted into the resource format string. The
                    // default branch does the same for any state not listed.
                    message = String.Format( System.Globalization.CultureInfo.InvariantCulture, SharedUserInterface.EmailSettingsControl_Result_Msg_SmtpFailedRecipientsError, result.ErrorMessage );
                    messageIcon = MessageBoxIcon.Warning;
                    break;

                default:
                    message = String.Format( System.Globalization.CultureInfo.InvariantCulture, SharedUserInterface.EmailSettingsControl_Result_Msg_Error, result.ErrorMessage );
                    messageIcon = MessageBoxIcon.Error;
                    break;
            }

            // Passing this makes the control the owner of the message box.
            MessageBox.Show( this, message,
                             SharedUserInterface.EmailSettingsControl_Result_Title,
                             MessageBoxButtons.OK,
                             messageIcon,
                             MessageBoxDefaultButton.Button1, 0 );
        }

        /// <summary>
        /// Replaces the captions set in InitializeComponent with resource text. It also attaches
        /// the sender, receivers and server conditions, which therefore exist only after Load has
        /// run.
        /// </summary>
        private void EmailSettingsControlOnLoad( object sender, EventArgs e )
        {
            _emailNotificationGroupBox.Text = SharedUserInterface.EmailSettingsControl_EmailNotificationGroupBox;
            _enableEmailNotificationCheckEditor.Text = SharedUserInterface.EmailSettingsControl_EnableEmailNotification;
            _testEmailButton.Text = SharedUserInterface.EmailSettingsControl_TestEmailButton;
            _emailReceiversLabel.Text = SharedUserInterface.EmailSettingsControl_Receivers;
            _emailSenderGroupBox.Text = SharedUserInterface.EmailSettingsControl_EmailSenderGroupBox;
            _smtpServerLabel.Text = SharedUserInterface.EmailSettingsControl_SmtpServer;
            _smtpPortLabel.Text = SharedUserInterface.EmailSettingsControl_Port;
            _senderNameLabel.Text = SharedUserInterface.EmailSettingsControl_Sender;
            _modeLabel.Text = SharedUserInterface.EmailSettingsControl_Mode;
            // The combo items are addressed by the same index constants that GetCurrentSettings
            // and SetCurrentSettings use.
            _authenticationMethodComboEditor.Items[AUTH_AUTOMATIC_IDX].DisplayText = SharedUserInterface.EmailSettingsControl_Auth_Automatic;
            _authenticationMethodComboEditor.Items[AUTH_NONE_IDX].DisplayText = SharedUserInterface.EmailSettingsControl_Auth_None;
            _authenticationMethodComboEditor.Items[AUTH_PLAIN_IDX].DisplayText = SharedUserInterface.EmailSettingsControl_Auth_Plain;
            _authenticationMethodComboEditor.Items[AUTH_LOGIN_IDX].DisplayText = SharedUserInterface.EmailSettingsControl_Auth_Login;
            _authenticationNameLabel.Text = SharedUserInterface.EmailSettingsControl_Auth_Name;
            _authenticationPasswordLabel.Text = SharedUserInterface.EmailSettingsControl_Auth_Password;

            ValidationSettings validationSettings = _ultraValidator.GetValidationSettings( _senderNameTextEditor );
            validationSettings.Condition = new EmailAddressCondition();
            validationSettings.NotificationSettings.Text = SharedUserInterface.EmailSettingsControl_ErrorInvalidEmailAddress;

            validationSettings = _ultraValidator.GetValidationSettings( _emailReceiversTextEditor );
            // The receivers editor is checked against an EmailAddressesCondition built with the
            // argument 10.
            validationSettings.Condition = new EmailAddressesCondition( 10 );
            validationSettings.NotificationSettings.Text = SharedUserInterface.EmailSettingsControl_ErrorInvalidEmailAddresses;

            validationSettings = _ultraValidator.GetValidationSettings( _smtpServerTextEditor );
            validationSettings.Condition = new NetworkAddressCondition();
            validationSettings.NotificationSettings.Text = SharedUserInterface.EmailSettingsControl_ErrorInvalidServer;

            // The port editor keeps the 1 to 65535 UInt16 range condition from
            // InitializeComponent. Only its message text is set here.
            validationSettings = _ultraValidator.GetValidationSettings( _smtpPortTextEditor );
            validationSettings.NotificationSettings.Text = SharedUserInterface.EmailSettingsControl_ErrorInvalidPort;
        }

        protected override void Dispose( bool disposing )
        {
            // The components container owns the validator, so disposing the container disposes the
            // validator.
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds the layout and sets default texts, with the check box initially checked.
        /// Receivers, sender, server and port go in the Basic group, while name and password go in
        /// the Authentication group. The four combo items are added in index order. The handlers
        /// are wired, and the validator is set to validate on property change.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager( typeof( EmailSettingsControl ) );
            ValidationGroup validationGroup1 = new ValidationGroup( GROUP_NAME_BASIC );
            ValidationGroup validationGroup2 = new ValidationGroup( GROUP_NAME_AUTHENTICATION );
            this._emailNotificationGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this._testEmailButton = new Infragistics.Win.Misc.UltraButton();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._emailReceiversLabel = new Infragistics.Win.Misc.UltraLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this._emailReceiversTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._emailSenderGroupBox = new Infragistics.Win.Misc.UltraGroupBox();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this._modeLabel = new Infragistics.Win.Misc.UltraLabel();
            this._authenticationPasswordLabel = new Infragistics.Win.Misc.UltraLabel();
            this.panel4 = new System.Windows.Forms.Panel();
            this._authenticationMethodComboEditor = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.panel6 = new System.Windows.Forms.Panel();
            this._authenticationPasswordTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._authenticationNameLabel = new Infragistics.Win.Misc.UltraLabel();
            this.panel5 = new System.Windows.Forms.Panel();
            this._authenticationNameTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.ultraPanel1 = new Infragistics.Win.Misc.UltraPanel();
            this._smtpServerTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._smtpServerLabel = new Infragistics.Win.Misc.UltraLabel();
            this._smtpPortLabel = new Infragistics.Win.Misc.UltraLabel();
            this._senderNameLabel = new Infragistics.Win.Misc.UltraLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this._senderNameTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.panel3 = new System.Windows.Forms.Panel();
            this._smtpPortTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._enableEmailNotificationCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._ultraValidator = new Infragistics.Win.Misc.UltraValidator( this.components );
            ((System.ComponentModel.ISupportInitialize)(this._emailNotificationGroupBox)).BeginInit();
            this._emailNotificationGroupBox.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._emailReceiversTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._emailSenderGroupBox)).BeginInit();
            this._emailSenderGroupBox.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._authenticationMethodComboEditor)).BeginInit();
            this.panel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._authenticationPasswordTextEditor)).BeginInit();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._authenticationNameTextEditor)).BeginInit();
            this.tableLayoutPanel4.SuspendLayout();
            this.ultraPanel1.ClientArea.SuspendLayout();
            this.ultraPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._smtpServerTextEditor)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._senderNameTextEditor)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._smtpPortTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._enableEmailNotificationCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ultraValidator)).BeginInit();
            this.SuspendLayout();
            // 
            // _emailNotificationGroupBox
            // 
            this._emailNotificationGroupBox.Controls.Add( this._testEmailButton );
            this._emailNotificationGroupBox.Controls.Add( this.tableLayoutPanel3 );
            this._emailNotificationGroupBox.Controls.Add( this._emailSenderGroupBox );
            this._emailNotificationGroupBox.Controls.Add( this._enableEmailNotificationCheckEditor );
            this._emailNotificationGroupBox.Dock = DockStyle.Fill;
            this._emailNotificationGroupBox.Location = new System.Drawing.Point(0, 0);
            this._emailNotificationGroupBox.Margin = new System.Windows.Forms.Padding(0);
            this._emailNotificationGroupBox.Name = "_emailNotificationGroupBox";
            this._emailNotificationGroupBox.Size = new System.Drawing.Size(438, 285);
            this._emailNotificationGroupBox.TabIndex = 5;
            this._emailNotificationGroupBox.Text = "Email Notification";
            // 
            // _testEmailButton
            // 
            this._testEmailButton.Anchor = ( ( AnchorStyles.Top | AnchorStyles.Right ) );
            this._testEmailButton.AutoSize = true;
            this._testEmailButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._testEmailButton.Location = new System.Drawing.Point( 281, 27 );
            this._testEmailButton.MinimumSize = new System.Drawing.Size( 120, 0 );
            this._testEmailButton.Name = "_testEmailButton";
            this._testEmailButton.Size = new System.Drawing.Size( 120, 24 );
            this._testEmailButton.TabIndex = 1;
            this._testEmailButton.Text = "Send Test Email";
            this._testEmailButton.Click += new EventHandler( this.TestEmailButtonOnClick );
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.Anchor = ( ( ( AnchorStyles.Top | AnchorStyles.Left )
                                                | AnchorStyles.Right ) );
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this.tableLayoutPanel3.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tableLayoutPanel3.Controls.Add( this._emailReceiversLabel, 0, 0 );
            this.tableLayoutPanel3.Controls.Add( this.panel1, 1, 0 );
            this.tableLayoutPanel3.Location = new System.Drawing.Point(16, 65);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tableLayoutPanel3.Size = new System.Drawing.Size(407, 29);
            this.tableLayoutPanel3.TabIndex = 2;
            // 
            // _emailReceiversLabel
            // 
            this._emailReceiversLabel.AutoSize = true;
            this._emailReceiversLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._emailReceiversLabel.Location = new System.Drawing.Point( 3, 3 );
            this._emailReceiversLabel.MinimumSize = new System.Drawing.Size( 85, 0 );
            this._emailReceiversLabel.Name = "_emailReceiversLabel";
            this._emailReceiversLabel.Padding = new System.Drawing.Size( 0, 3 );
            this._emailReceiversLabel.Size = new System.Drawing.Size( 85, 20 );
            this._emailReceiversLabel.TabIndex = 0;
            this._emailReceiversLabel.Text = "Receivers:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add( this._emailReceiversTextEditor );
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point( 91, 0 );
            this.panel1.Margin = new System.Windows.Forms.Padding( 0 );
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size( 316, 29 );
            this.panel1.TabIndex = 1;
            // 
            // _emailReceiversTextEditor
            // 
            this._emailReceiversTextEditor.Anchor = ( ( ( AnchorStyles.Top | AnchorStyles.Left )
                                                        | AnchorStyles.Right ) );
            this._emailReceiversTextEditor.Location = new System.Drawing.Point( 4, 4 );
            this._emailReceiversTextEditor.Name = "_emailReceiversTextEditor";
            this._emailReceiversTextEditor.Size = new System.Drawing.Size( 290, 21 );
            this._emailReceiversTextEditor.TabIndex = 1;
            this._emailReceiversTextEditor.Text = "user1@example.com; user2@example.com";
            this._ultraValidator.GetValidationSettings( this._emailReceiversTextEditor ).EmptyValueCriteria = EmptyValueCriteria.NullReferenceOrEmptyString;
            this._ultraValidator.GetValidationSettings( this._emailReceiversTextEditor ).IsRequired = true;
            this._ultraValidator.GetValidationSettings( this._emailReceiversTextEditor ).ValidationGroupKey = "Basic";
            this._ultraValidator.GetValidationSettings( this._emailReceiversTextEditor ).ValidationPropertyName = "Text";
            // 
            // _emailSenderGroupBox
            // 
            this._emailSenderGroupBox.Anchor = ( ( ( AnchorStyles.Top | AnchorStyles.Left )
                                            | AnchorStyles.Right ) );
            this._emailSenderGroupBox.Controls.Add( this.tableLayoutPanel5 );
            this._emailSenderGroupBox.Controls.Add( this.tableLayoutPanel4 );
            this._emailSenderGroupBox.Location = new System.Drawing.Point(11, 111);
            this._emailSenderGroupBox.Name = "_emailSenderGroupBox";
            this._emailSenderGroupBox.Size = new System.Drawing.Size(418, 160);
            this._emailSenderGroupBox.TabIndex = 3;
            this._emailSenderGroupBox.Text = "Sender Settings";
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.Anchor = ( ( ( AnchorStyles.Top | AnchorStyles.Left )
                                                | AnchorStyles.Right ) );
            this.tableLayoutPanel5.ColumnCount = 4;
            this.tableLayoutPanel5.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this.tableLayoutPanel5.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tableLayoutPanel5.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this.tableLayoutPanel5.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 50F ) );
            this.tableLayoutPanel5.Controls.Add( this._modeLabel, 0, 0 );
            this.tableLayoutPanel5.Controls.Add( this._authenticationPasswordLabel, 2, 1 );
            this.tableLayoutPanel5.Controls.Add( this.panel4, 1, 0 );
            this.tableLayoutPanel5.Controls.Add( this.panel6, 3, 1 );
            this.tableLayoutPanel5.Controls.Add( this._authenticationNameLabel, 0, 1 );
            this.tableLayoutPanel5.Controls.Add( this.panel5, 1, 1 );
            this.tableLayoutPanel5.Location = new System.Drawing.Point(6, 89);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 2;
            this.tableLayoutPanel5.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 30F ) );
            this.tableLayoutPanel5.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 30F ) );
            this.tableLayoutPanel5.Size = new System.Drawing.Size(406, 60);
            this.tableLayoutPanel5.TabIndex = 1;
            // 
            // _modeLabel
            // 
            this._modeLabel.AutoSize = true;
            this._modeLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._modeLabel.Location = new System.Drawing.Point( 3, 3 );
            this._modeLabel.MinimumSize = new System.Drawing.Size( 90, 0 );
            this._modeLabel.Name = "_modeLabel";
            this._modeLabel.Padding = new System.Drawing.Size( 0, 3 );
            this._modeLabel.Size = new System.Drawing.Size( 90, 20 );
            this._modeLabel.TabIndex = 0;
            this._modeLabel.Text = "Mode:";
            // 
            // _authenticationPasswordLabel
            // 
            this._authenticationPasswordLabel.AutoSize = true;
            this._authenticationPasswordLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._authenticationPasswordLabel.Location = new System.Drawing.Point( 222, 33 );
            this._authenticationPasswordLabel.Name = "_authenticationPasswordLabel";
            this._authenticationPasswordLabel.Padding = new System.Drawing.Size( 0, 3 );
            this._authenticationPasswordLabel.Size = new System.Drawing.Size( 57, 20 );
            this._authenticationPasswordLabel.TabIndex = 4;
            this._authenticationPasswordLabel.Text = "Password:";
            // 
            // panel4
            // 
            this.tableLayoutPanel5.SetColumnSpan( this.panel4, 3 );
            this.panel4.Controls.Add( this._authenticationMethodComboEditor );
            this.panel4.Dock = DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point( 96, 0 );
            this.panel4.Margin = new System.Windows.Forms.Padding( 0 );
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size( 310, 30 );
            this.panel4.TabIndex = 6;
            // 
            // _authenticationMethodComboEditor
            // 
            this._authenticationMethodComboEditor.Anchor = ( ( ( AnchorStyles.Top | AnchorStyles.Left )
                                                               | AnchorStyles.Right ) );
            this._authenticationMethodComboEditor.DropDownStyle = DropDownStyle.DropDownList;
            valueListItem1.DataValue = "Automatic";
            valueListItem1.DisplayText = "AUTOMATIC";
            valueListItem2.DataValue = "None";
            valueListItem2.DisplayText = "NONE";
            valueListItem3.DataValue = "Plain";
            valueListItem3.DisplayText = "PLAIN";
            valueListItem4.DataValue = "Login";
            valueListItem4.DisplayText = "LOGIN";
            this._authenticationMethodComboEditor.Items.AddRange( new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3,
            valueListItem4} );
            this._authenticationMethodComboEditor.Location = new System.Drawing.Point( 5, 4 );
            this._authenticationMethodComboEditor.Name = "_authenticationMethodComboEditor";
            this._authenticationMethodComboEditor.Size = new System.Drawing.Size( 283, 21 );
            this._authenticationMethodComboEditor.TabIndex = 1;
            this._ultraValidator.GetValidationSettings( this._authenticationMethodComboEditor ).ValidationGroupKey = "Basic";
            this._authenticationMethodComboEditor.ValueChanged += new EventHandler( this.AuthenticationMethodComboEditorOnValueChanged );
            // 
            // panel6
            // 
            this.panel6.Controls.Add( this._authenticationPasswordTextEditor );
            this.panel6.Dock = DockStyle.Fill;
            this.panel6.Location = new System.Drawing.Point( 282, 30 );
            this.panel6.Margin = new System.Windows.Forms.Padding( 0 );
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size( 124, 30 );
            this.panel6.TabIndex = 8;
            // 
            // _authenticationPasswordTextEditor
            // 
            this._authenticationPasswordTextEditor.Anchor = ( ( ( AnchorStyles.Top | AnchorStyles.Left )
                                                                | AnchorStyles.Right ) );
            this._authenticationPasswordTextEditor.Location = new System.Drawing.Point( 12, 4 );
            this._authenticationPasswordTextEditor.Name = "_authenticationPasswordTextEditor";
            this._authenticationPasswordTextEditor.PasswordChar = '*';
            this._authenticationPasswordTextEditor.Size = new System.Drawing.Size( 90, 21 );
            this._authenticationPasswordTextEditor.TabIndex = 5;
            this._ultraValidator.GetValidationSettings( this._authenticationPasswordTextEditor ).ValidationGroupKey = "Authentication";
            // 
            // _authenticationNameLabel
            // 
            this._authenticationNameLabel.AutoSize = true;
            this._authenticationNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._authenticationNameLabel.Location = new System.Drawing.Point( 3, 33 );
            this._authenticationNameLabel.Name = "_authenticationNameLabel";
            this._authenticationNameLabel.Padding = new System.Drawing.Size( 0, 2 );
            this._authenticationNameLabel.Size = new System.Drawing.Size( 38, 18 );
            this._authenticationNameLabel.TabIndex = 2;
            this._authenticationNameLabel.Text = "Name:";
            // 
            // panel5
            // 
            this.panel5.Controls.Add( this._authenticationNameTextEditor );
            this.panel5.Dock = DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point( 96, 30 );
            this.panel5.Margin = new System.Windows.Forms.Padding( 0 );
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size( 123, 30 );
            this.panel5.TabIndex = 7;
            // 
            // _authenticationNameTextEditor
            // 
            this._authenticationNameTextEditor.Anchor = ( ( ( AnchorStyles.Top | AnchorStyles.Left )
                                                            | AnchorStyles.Right ) );
            this._authenticationNameTextEditor.Location = new System.Drawing.Point( 5, 4 );
            this._authenticationNameTextEditor.Name = "_authenticationNameTextEditor";
            this._authenticationNameTextEditor.Size = new System.Drawing.Size( 89, 21 );
            this._authenticationNameTextEditor.TabIndex = 3;
            this._ultraValidator.GetValidationSettings( this._authenticationNameTextEditor ).ValidationGroupKey = "Authentication";
            this._ultraValidator.GetValidationSettings( this._authenticationNameTextEditor ).ValidationPropertyName = "Text";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.Anchor = ( ( ( AnchorStyles.Top | AnchorStyles.Left )
                                                | AnchorStyles.Right ) );
            this.tableLayoutPanel4.ColumnCount = 4;
            this.tableLayoutPanel4.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this.tableLayoutPanel4.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tableLayoutPanel4.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this.tableLayoutPanel4.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Absolute, 80F ) );
            this.tableLayoutPanel4.Controls.Add( this.ultraPanel1, 1, 0 );
            this.tableLayoutPanel4.Controls.Add( this._smtpServerLabel, 0, 0 );
            this.tableLayoutPanel4.Controls.Add( this._smtpPortLabel, 2, 0 );
            this.tableLayoutPanel4.Controls.Add( this._senderNameLabel, 0, 1 );
            this.tableLayoutPanel4.Controls.Add( this.panel2, 1, 1 );
            this.tableLayoutPanel4.Controls.Add( this.panel3, 3, 0 );
            this.tableLayoutPanel4.Location = new System.Drawing.Point(6, 30);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 2;
            this.tableLayoutPanel4.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 30F ) );
            this.tableLayoutPanel4.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Absolute, 30F ) );
            this.tableLayoutPanel4.Size = new System.Drawing.Size(406, 59);
            this.tableLayoutPanel4.TabIndex = 0;
            // 
            // ultraPanel1
            // 
            this.ultraPanel1.ClientArea.Controls.Add( this._smtpServerTextEditor );
            this.ultraPanel1.Dock = DockStyle.Fill;
            this.ultraPanel1.Location = new System.Drawing.Point( 96, 0 );
            this.ultraPanel1.Margin = new System.Windows.Forms.Padding( 0 );
            this.ultraPanel1.Name = "ultraPanel1";
            this.ultraPanel1.Size = new System.Drawing.Size( 196, 30 );
            this.ultraPanel1.TabIndex = 4;
            // 
            // _smtpServerTextEditor
            // 
            this._smtpServerTextEditor.Anchor = ( ( ( AnchorStyles.Top | AnchorStyles.Left )
                                                    | AnchorStyles.Right ) );
            this._smtpServerTextEditor.AutoSize = false;
            this._smtpServerTextEditor.Location = new System.Drawing.Point( 5, 5 );
            this._smtpServerTextEditor.Name = "_smtpServerTextEditor";
            this._smtpServerTextEditor.Size = new System.Drawing.Size( 169, 21 );
            this._smtpServerTextEditor.TabIndex = 1;
            this._smtpServerTextEditor.Text = "localhost";
            this._ultraValidator.GetValidationSettings( this._smtpServerTextEditor ).IsRequired = true;
            this._ultraValidator.GetValidationSettings( this._smtpServerTextEditor ).ValidationGroupKey = "Basic";
            this._ultraValidator.GetValidationSettings( this._smtpServerTextEditor ).ValidationPropertyName = "Text";
            // 
            // _smtpServerLabel
            // 
            this._smtpServerLabel.AutoSize = true;
            this._smtpServerLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._smtpServerLabel.Location = new System.Drawing.Point( 3, 3 );
            this._smtpServerLabel.MinimumSize = new System.Drawing.Size( 90, 0 );
            this._smtpServerLabel.Name = "_smtpServerLabel";
            this._smtpServerLabel.Padding = new System.Drawing.Size( 0, 3 );
            this._smtpServerLabel.Size = new System.Drawing.Size( 90, 20 );
            this._smtpServerLabel.TabIndex = 0;
            this._smtpServerLabel.Text = "SMTP Server:";
            // 
            // _smtpPortLabel
            // 
            this._smtpPortLabel.AutoSize = true;
            this._smtpPortLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._smtpPortLabel.Location = new System.Drawing.Point( 295, 3 );
            this._smtpPortLabel.Name = "_smtpPortLabel";
            this._smtpPortLabel.Padding = new System.Drawing.Size( 0, 3 );
            this._smtpPortLabel.Size = new System.Drawing.Size( 28, 20 );
            this._smtpPortLabel.TabIndex = 2;
            this._smtpPortLabel.Text = "Port:";
            // 
            // _senderNameLabel
            // 
            this._senderNameLabel.AutoSize = true;
            this._senderNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._senderNameLabel.Location = new System.Drawing.Point( 3, 33 );
            this._senderNameLabel.MinimumSize = new System.Drawing.Size( 85, 0 );
            this._senderNameLabel.Name = "_senderNameLabel";
            this._senderNameLabel.Padding = new System.Drawing.Size( 0, 3 );
            this._senderNameLabel.Size = new System.Drawing.Size( 85, 20 );
            this._senderNameLabel.TabIndex = 4;
            this._senderNameLabel.Text = "Sender:";
            // 
            // panel2
            // 
            this.panel2.Controls.Add( this._senderNameTextEditor );
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point( 96, 30 );
            this.panel2.Margin = new System.Windows.Forms.Padding( 0 );
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size( 196, 30 );
            this.panel2.TabIndex = 5;
            // 
            // _senderNameTextEditor
            // 
            this._senderNameTextEditor.Anchor = ( ( ( AnchorStyles.Top | AnchorStyles.Left )
                                                    | AnchorStyles.Right ) );
            this._senderNameTextEditor.Location = new System.Drawing.Point( 5, 4 );
            this._senderNameTextEditor.Name = "_senderNameTextEditor";
            this._senderNameTextEditor.Size = new System.Drawing.Size( 169, 21 );
            this._senderNameTextEditor.TabIndex = 5;
            this._senderNameTextEditor.Text = "automatic@example.com";
            this._ultraValidator.GetValidationSettings( this._senderNameTextEditor ).IsRequired = true;
            this._ultraValidator.GetValidationSettings( this._senderNameTextEditor ).ValidationGroupKey = "Basic";
            this._ultraValidator.GetValidationSettings( this._senderNameTextEditor ).ValidationPropertyName = "Text";
            // 
            // panel3
            // 
            this.panel3.Controls.Add( this._smtpPortTextEditor );
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point( 326, 0 );
            this.panel3.Margin = new System.Windows.Forms.Padding( 0 );
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size( 80, 30 );
            this.panel3.TabIndex = 6;
            // 
            // _smtpPortTextEditor
            // 
            this._smtpPortTextEditor.Anchor = ( ( ( AnchorStyles.Top | AnchorStyles.Left )
                                                  | AnchorStyles.Right ) );
            this._smtpPortTextEditor.Location = new System.Drawing.Point( 3, 5 );
            this._smtpPortTextEditor.Name = "_smtpPortTextEditor";
            this._smtpPortTextEditor.Size = new System.Drawing.Size( 55, 21 );
            this._smtpPortTextEditor.TabIndex = 3;
            this._smtpPortTextEditor.Text = "25";
            this._ultraValidator.GetValidationSettings( this._smtpPortTextEditor ).Condition = new Infragistics.Win.RangeCondition( "1", "65535", typeof( UInt16 ) );
            this._ultraValidator.GetValidationSettings( this._smtpPortTextEditor ).DataType = typeof( UInt16 );
            this._ultraValidator.GetValidationSettings( this._smtpPortTextEditor ).IsRequired = true;
            this._ultraValidator.GetValidationSettings( this._smtpPortTextEditor ).ValidationGroupKey = "Basic";
            this._ultraValidator.GetValidationSettings( this._smtpPortTextEditor ).ValidationPropertyName = "Text";
            // 
            // _enableEmailNotificationCheckEditor
            // 
            this._enableEmailNotificationCheckEditor.AutoSize = true;
            this._enableEmailNotificationCheckEditor.Checked = true;
            this._enableEmailNotificationCheckEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            this._enableEmailNotificationCheckEditor.Location = new System.Drawing.Point( 19, 31 );
            this._enableEmailNotificationCheckEditor.Name = "_enableEmailNotificationCheckEditor";
            this._enableEmailNotificationCheckEditor.Size = new System.Drawing.Size( 144, 17 );
            this._enableEmailNotificationCheckEditor.TabIndex = 0;
            this._enableEmailNotificationCheckEditor.Text = "Enable email notification";
            this._enableEmailNotificationCheckEditor.CheckedChanged += new EventHandler( this.EnableEmailNotificationCheckEditorOnCheckedChanged );
            // 
            // _ultraValidator
            // 
            this._ultraValidator.NotificationSettings.Image = ( (System.Drawing.Image)( resources.GetObject( "_ultraValidator.NotificationSettings.Image" ) ) );
            validationGroup1.Key = "Basic";
            validationGroup2.Key = "Authentication";
            this._ultraValidator.ValidationGroups.Add( validationGroup1 );
            this._ultraValidator.ValidationGroups.Add( validationGroup2 );
            this._ultraValidator.ValidationTrigger = Infragistics.Win.Misc.ValidationTrigger.PropertyChanged;
            // 
            // EmailSettingsControl
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add( this._emailNotificationGroupBox );
            this.Name = "EmailSettingsControl";
            this.Size = new System.Drawing.Size(438, 285);
            this.Load += new EventHandler( this.EmailSettingsControlOnLoad );
            ((System.ComponentModel.ISupportInitialize)(this._emailNotificationGroupBox)).EndInit();
            this._emailNotificationGroupBox.ResumeLayout( false );
            this._emailNotificationGroupBox.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout( false );
            this.tableLayoutPanel3.PerformLayout();
            this.panel1.ResumeLayout( false );
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._emailReceiversTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._emailSenderGroupBox)).EndInit();
            this._emailSenderGroupBox.ResumeLayout( false );
            this.tableLayoutPanel5.ResumeLayout( false );
            this.tableLayoutPanel5.PerformLayout();
            this.panel4.ResumeLayout( false );
            this.panel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._authenticationMethodComboEditor)).EndInit();
            this.panel6.ResumeLayout( false );
            this.panel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._authenticationPasswordTextEditor)).EndInit();
            this.panel5.ResumeLayout( false );
            this.panel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._authenticationNameTextEditor)).EndInit();
            this.tableLayoutPanel4.ResumeLayout( false );
            this.tableLayoutPanel4.PerformLayout();
            this.ultraPanel1.ClientArea.ResumeLayout( false );
            this.ultraPanel1.ResumeLayout( false );
            ((System.ComponentModel.ISupportInitialize)(this._smtpServerTextEditor)).EndInit();
            this.panel2.ResumeLayout( false );
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._senderNameTextEditor)).EndInit();
            this.panel3.ResumeLayout( false );
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._smtpPortTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._enableEmailNotificationCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ultraValidator)).EndInit();
            this.ResumeLayout( false );

        }
    }
}
