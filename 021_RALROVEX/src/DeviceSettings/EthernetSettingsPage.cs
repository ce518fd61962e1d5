/*
 * Provides a WinForms page for editing an Ethernet connection: server IP or host name, port,
 * device address and an optional read-out PC number. Initialize loads the read-out PC list and
 * fills in the default port and server. The Setting property converts between the editor contents
 * and an OnlineCommunicationSetting using invariant culture, tagged with whatever DeviceType the
 * caller assigned. The multi-readout checkbox and ShowClientId keep the read-out PC controls in
 * step, and leaving the server box replaces empty or malformed text with localhost. Derived pages
 * override the virtual members and reuse the protected editors.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Resources;
using System.Globalization;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.BusinessEntities;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    [System.ComponentModel.ToolboxItem(false)]
    internal class EthernetSettingsPage : UserControl, IOnlineSettingsPageInfo, ISettingPageOptions
    {
        /// <summary>
        /// Fallback used by Initialize and whenever the server editor is left empty or with text
        /// matching neither pattern.
        /// </summary>
        private const string DefaultServer = "localhost";
        private const string ValidIpAddressRegex = "^(?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$";
        private const string ValidHostnameRegex = "^(([a-zA-Z0-9]|[a-zA-Z0-9][a-zA-Z0-9\\-]*[a-zA-Z0-9])\\.)*([A-Za-z]|[A-Za-z][A-Za-z0-9\\-]*[A-Za-z0-9])$";

        #region Constructor
        /// <summary>
        /// Replaces the designer texts with localized resource strings before the page is shown.
        /// </summary>
        public EthernetSettingsPage()
        {
            InitializeComponent();

            // Localization
            label1.Text = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_IpAddressHostName;
            label6.Text = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_Port;
            m_clientIdentifierLabel.Text = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_ReadoutPc;
            m_enableReadoutPC.Text = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_EnableMultiReadout;
            m_labelDeviceAddress.Text = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_DeviceAddress;

            // Adjusts the size of the server address textbox
            m_ServerAddress.Size = m_DeviceAddress.Size;
        }
        #endregion // Constructor

        #region IOnlineSettingsPageInfo Members
        /// <summary>
        /// Overwrites the port and server editors with 8000 and localhost, so a stored setting must
        /// be applied through Setting after this call or it is lost.
        /// </summary>
        public Control Initialize()
        {
            // Load Client ID combo box
            ComboHelper.InitClientIdentifiers(m_clientIdentifier);

            // Initialize port with default value
            this.m_EthernetPort.Text = "8000";

            // Initialize Server Address with default value
            m_ServerAddress.ResetText();
            this.m_ServerAddress.Text = DefaultServer;

            return this;
        }

        /// <summary>
        /// Empty hook that derived pages can override.
        /// </summary>
        public virtual void Activate()
        {
        }

        public string PageText
        {
            get
            {
                return Jalvirio.Fdm.Common.Resources.DeviceManagement.Resources.Str_EthernetSettings;
            }
        }

        /// <summary>
        /// Only stored here; the Setting getter copies it into the setting it builds.
        /// </summary>
        public DeviceCommunicationType DeviceType
        {
            get
            {
                return this.m_deviceType;
            }
            set
            {
                this.m_deviceType = value;
            }
        }

        public virtual bool SupportsAutomaticDeviceDetection
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Device address is parsed as a byte and port as an int with invariant culture, so empty
        /// or non-numeric text makes Parse throw; the editors limit them to 0–255 and 0–65535. For
        /// example, with "3" selected and the multi-readout box unchecked, the client identifier
        /// becomes 1.
        /// </summary>
        public virtual IOnlineCommunicationSetting Setting
        {
            get
            {
                int clientIdentifier = int.Parse(m_clientIdentifier.SelectedItem.ToString(), CultureInfo.InvariantCulture);
                if (!m_enableReadoutPC.Checked)
                {
                    clientIdentifier = 1;
                }
                return new OnlineCommunicationSetting(
                    byte.Parse(m_DeviceAddress.Text, CultureInfo.InvariantCulture),
                    int.Parse(m_EthernetPort.Text, CultureInfo.InvariantCulture),
                    this.m_ServerAddress.Text,
                    this.m_deviceType,
                    clientIdentifier) as IOnlineCommunicationSetting;
            }
            // The read-out PC number is selected by its invariant text through ComboHelper; the
            // checkbox and combo visibility are left as they are.
            set
            {
                this.m_DeviceAddress.Text = value.DeviceAddress.ToString(CultureInfo.InvariantCulture);
                this.m_ServerAddress.Text = value.EthernetServerAddress;
                this.m_EthernetPort.Text = value.EthernetPort.ToString();
                ComboHelper.SelectComboBoxItem(this.m_clientIdentifier, value.ClientIdentifier.ToString(CultureInfo.InvariantCulture));
            }
        }

        public event EventHandler<EventArgs> IsValidChanged;

        /// <summary>
        /// Assigning the checkbox raises CheckedChanged, whose handler calls this setter again with
        /// the same value; on that second pass Checked no longer changes, so no further event fires
        /// and the recursion stops.
        /// </summary>
        public virtual bool ShowClientId
        {
            get
            {
                return this.m_showClientId;
            }
            set
            {
                m_enableReadoutPC.Checked = value;
                this.m_showClientId = value;
                this.m_clientIdentifier.Visible = value;
                this.m_clientIdentifierLabel.Visible = value;
            }
        }

        /// <summary>
        /// Starts true and changes only through the ShowClientId setter.
        /// </summary>
        protected bool m_showClientId = true;
        protected DeviceCommunicationType m_deviceType;

        #endregion // IOnlineSettingsPageInfo Members

        #region ISettingPageInvalidating Members

        /// <summary>
        /// Always true; input is corrected inside the editors instead, through the numeric ranges
        /// and the server address fallback.
        /// </summary>
        public bool IsValid
        {
            get { return true; }
        }

        #endregion // ISettingPageInvalidating Members

        private void OnServerAddressAfterExitEditMode(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.m_ServerAddress.Text))
            {
                m_ServerAddress.Text = DefaultServer;
                return;
            }
            Regex ip = new Regex(EthernetSettingsPage.ValidIpAddressRegex);
            Regex host = new Regex(EthernetSettingsPage.ValidHostnameRegex);

            if (!(ip.IsMatch(this.m_ServerAddress.Text) || host.IsMatch(this.m_ServerAddress.Text)))
            {
                m_ServerAddress.Text = DefaultServer;
            }
        } // OnServerAddressAfterExitEditMode

        /// <summary>
        /// Keeps the combo and its label visible only while multi-readout is checked.
        /// </summary>
        private void EnableReadoutPCCheckedChanged(object sender, EventArgs e)
        {
            ShowClientId = m_enableReadoutPC.Checked;
        }
        /// <summary>
        /// Handles the validation error for numeric editors.
        /// Uses the specific resource string for a property, if found.
        /// </summary>
        /// <param name="sender">Editor sending the message.</param>
        /// <param name="e">Validation event arguments.</param>
        private void OnNumericEditorValidationError(object sender, Infragistics.Win.UltraWinEditors.ValidationErrorEventArgs e)
        {
            NumbericEditorHelper.OnNumericEditorValidationError(sender, e);
        }

        #region Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label6 = new System.Windows.Forms.Label();
            this.m_labelDeviceAddress = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_EthernetPort = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.m_DeviceAddress = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this.m_ServerAddress = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.m_clientIdentifierLabel = new Infragistics.Win.Misc.UltraLabel();
            this.m_clientIdentifier = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.m_enableReadoutPC = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            ((System.ComponentModel.ISupportInitialize)(this.m_EthernetPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DeviceAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ServerAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_clientIdentifier)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_enableReadoutPC)).BeginInit();
            this.SuspendLayout();
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(10, 43);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(29, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "&Port:";
            // 
            // m_labelDeviceAddress
            // 
            this.m_labelDeviceAddress.AutoSize = true;
            this.m_labelDeviceAddress.Location = new System.Drawing.Point(10, 70);
            this.m_labelDeviceAddress.Name = "m_labelDeviceAddress";
            this.m_labelDeviceAddress.Size = new System.Drawing.Size(84, 13);
            this.m_labelDeviceAddress.TabIndex = 4;
            this.m_labelDeviceAddress.Text = "&Device address:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(116, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "&IP address/Host name:";
            // 
            // m_EthernetPort
            // 
            this.m_EthernetPort.Location = new System.Drawing.Point(178, 39);
            this.m_EthernetPort.MaxValue = ((object)(65535));
            this.m_EthernetPort.MinValue = ((object)(0));
            this.m_EthernetPort.Name = "m_EthernetPort";
            this.m_EthernetPort.PromptChar = ' ';
            this.m_EthernetPort.Size = new System.Drawing.Size(114, 21);
            this.m_EthernetPort.TabIndex = 3;
            this.m_EthernetPort.ValidationError += new Infragistics.Win.UltraWinEditors.UltraNumericEditorBase.ValidationErrorEventHandler(this.OnNumericEditorValidationError);
            // 
            // m_DeviceAddress
            // 
            this.m_DeviceAddress.Location = new System.Drawing.Point(178, 66);
            this.m_DeviceAddress.MaxValue = ((object)(255));
            this.m_DeviceAddress.MinValue = ((object)(0));
            this.m_DeviceAddress.Name = "m_DeviceAddress";
            this.m_DeviceAddress.PromptChar = ' ';
            this.m_DeviceAddress.Size = new System.Drawing.Size(114, 21);
            this.m_DeviceAddress.TabIndex = 5;
            this.m_DeviceAddress.Value = ((object)(1));
            this.m_DeviceAddress.ValidationError += new Infragistics.Win.UltraWinEditors.UltraNumericEditorBase.ValidationErrorEventHandler(this.OnNumericEditorValidationError);
            // 
            // m_ServerAddress
            // 
            this.m_ServerAddress.Location = new System.Drawing.Point(178, 12);
            this.m_ServerAddress.Name = "m_ServerAddress";
            this.m_ServerAddress.Size = new System.Drawing.Size(114, 21);
            this.m_ServerAddress.TabIndex = 1;
            this.m_ServerAddress.AfterExitEditMode += new System.EventHandler(this.OnServerAddressAfterExitEditMode);
            // 
            // m_clientIdentifierLabel
            // 
            this.m_clientIdentifierLabel.AutoSize = true;
            this.m_clientIdentifierLabel.Location = new System.Drawing.Point(13, 123);
            this.m_clientIdentifierLabel.Name = "m_clientIdentifierLabel";
            this.m_clientIdentifierLabel.Size = new System.Drawing.Size(72, 14);
            this.m_clientIdentifierLabel.TabIndex = 7;
            this.m_clientIdentifierLabel.Text = "Read out PC:";
            // 
            // m_clientIdentifier
            // 
            this.m_clientIdentifier.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            this.m_clientIdentifier.Location = new System.Drawing.Point(178, 119);
            this.m_clientIdentifier.Name = "m_clientIdentifier";
            this.m_clientIdentifier.Size = new System.Drawing.Size(114, 21);
            this.m_clientIdentifier.TabIndex = 8;
            // 
            // m_enableReadoutPC
            // 
            this.m_enableReadoutPC.Location = new System.Drawing.Point(13, 93);
            this.m_enableReadoutPC.Name = "m_enableReadoutPC";
            this.m_enableReadoutPC.Size = new System.Drawing.Size(334, 20);
            this.m_enableReadoutPC.TabIndex = 6;
            this.m_enableReadoutPC.Text = "The device is read out by more than one Reporting Software";
            this.m_enableReadoutPC.CheckedChanged += new System.EventHandler(this.EnableReadoutPCCheckedChanged);
            // 
            // EthernetSettingsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_enableReadoutPC);
            this.Controls.Add(this.m_clientIdentifier);
            this.Controls.Add(this.m_clientIdentifierLabel);
            this.Controls.Add(this.m_ServerAddress);
            this.Controls.Add(this.m_DeviceAddress);
            this.Controls.Add(this.m_EthernetPort);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.m_labelDeviceAddress);
            this.Name = "EthernetSettingsPage";
            this.Size = new System.Drawing.Size(350, 147);
            ((System.ComponentModel.ISupportInitialize)(this.m_EthernetPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DeviceAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ServerAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_clientIdentifier)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_enableReadoutPC)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label label6;
        /// <summary>
        /// Editors are protected so derived pages can read and fill them in their own Setting
        /// overrides.
        /// </summary>
        protected System.Windows.Forms.Label m_labelDeviceAddress;
        private System.Windows.Forms.Label label1;
        protected Infragistics.Win.UltraWinEditors.UltraNumericEditor m_EthernetPort;
        protected Infragistics.Win.UltraWinEditors.UltraNumericEditor m_DeviceAddress;
        protected Infragistics.Win.UltraWinEditors.UltraTextEditor m_ServerAddress;
        protected Infragistics.Win.Misc.UltraLabel m_clientIdentifierLabel;
        protected Infragistics.Win.UltraWinEditors.UltraComboEditor m_clientIdentifier;
        protected Infragistics.Win.UltraWinEditors.UltraCheckEditor m_enableReadoutPC;
        
        #endregion Designer generated code
    }
}
