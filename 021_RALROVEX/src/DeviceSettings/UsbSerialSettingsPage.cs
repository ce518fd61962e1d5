/*
 * A WinForms page that edits the communication settings of a serial device reached through a USB
 * adapter, and turns them into an OnlineCommunicationSetting. Initialize fills the port and
 * client-identifier combos and returns the control for the host to embed. The Setting getter reads
 * the address editor, the port text, the stored device type and the client id, and its setter
 * writes them back. The multi-readout checkbox and ShowClientId keep each other in step and show
 * or hide the client-identifier controls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;
using DeviceManagement = Jalvirio.Fdm.Common.Resources.DeviceManagement.Resources;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    /// <summary>
    ///   This class implements the UI for configuration of an serial
    ///   device connected via USB/RS232 adapter to the PC.
    /// </summary>
    [ToolboxItem(false)]
    public class UsbSerialSettingsPage : UserControl, IOnlineSettingsPageInfo, ISettingPageOptions
    {
        #region Private Fields

        // device type used via usb adapter:
        private DeviceCommunicationType _deviceType;
        /// <summary>
        /// Captured once at construction and used both to format and to parse the device address
        /// text, so both directions use the same culture.
        /// </summary>
        private readonly CultureInfo _cultureInfo = CultureInfo.CurrentCulture;

        /// <summary>
        /// Tracks whether the client-identifier combo and label are visible and whether
        /// multi-readout is enabled.
        /// </summary>
        private bool _showClientId = true;

        private IContainer components = null;
        private Label label2;
        private UltraComboEditor m_Port;
        private Label label6;
        private UltraNumericEditor m_DeviceAddress;
        private UltraLabel m_clientIdentifierLabel;
        private UltraComboEditor m_clientIdentifier;
        private UltraCheckEditor m_enableReadoutPC;
        #endregion

        #region Constructors

        public UsbSerialSettingsPage()
        {
            // Must run first, because the label assignments below need the controls it creates;
            // they replace the designer's English texts with resource strings.
            InitializeComponent();

            label2.Text = SharedUserInterface.Str_DeviceAddress2;
            label6.Text = SharedUserInterface.Str_Port;
            m_clientIdentifierLabel.Text = SharedUserInterface.Str_ReadoutPc2;
            m_enableReadoutPC.Text = SharedUserInterface.Str_EnableMultiReadout;
        }

        #endregion

        #region ISettingsPage Members

        /// <summary>
        /// Port and client-identifier lists are filled here rather than in the constructor, so the
        /// host is expected to call this before using Setting.
        /// </summary>
        public Control Initialize()
        {
            // Init the list of available ports.
            ComboHelper.InitDevicePorts(m_Port);

            ComboHelper.InitClientIdentifiers(m_clientIdentifier);
            return this;
        }

        public void Activate()
        {
        }

        #endregion

        #region Implementation of IOnlineSettingsPageInfo

        /// <summary>
        ///   Property to get info text that might be displayed to the user.
        /// </summary>
        public string PageText
        {
            get { return DeviceManagement.Str_UsbSettings; }
        }

        #endregion

        #region Implementation of ISettingPageOptions

        public DeviceCommunicationType DeviceType
        {
            get { return _deviceType; }
            set { _deviceType = value; }
        }

        /// <summary>
        /// Support device auto detection
        /// </summary>
        public bool SupportsAutomaticDeviceDetection
        {
            // Fixed to true for this page.
            get { return true; }
        }

        /// <summary>
        ///   Property to define online communication settings for future readout.
        /// </summary>
        public IOnlineCommunicationSetting Setting
        {
            get
            {
                // Parsed with the invariant culture, which matches how the setter formats
                // ClientIdentifier, so values round-trip. The parse runs even when multi-readout
                // is off, so a client-identifier item must be selected.
                int clientId = int.Parse(m_clientIdentifier.SelectedItem.ToString(), CultureInfo.InvariantCulture);
                if (!m_enableReadoutPC.Checked)
                {
                    // Example: item "3" is selected but the box is unchecked, so the setting gets
                    // client id 1.
                    clientId = 1;
                }
                
                // The address editor is limited to 0–255, so its text fits the byte parse.
                return new OnlineCommunicationSetting(
                    byte.Parse(m_DeviceAddress.Text, _cultureInfo), 
                    m_Port.Text, 
                    2000,
                    _deviceType,
                    clientId);
            }
            set
            {
                // A null setting leaves every control as it is.
                if (value == null)
                    return;
                m_DeviceAddress.Text = value.DeviceAddress.ToString(_cultureInfo);
                // Only the combo selection is set here; the multi-readout checkbox keeps its
                // current state.
                ComboHelper.SelectComboBoxItem(m_clientIdentifier, value.ClientIdentifier.ToString(CultureInfo.InvariantCulture));
                // With no port name, the current port selection stays.
                if (value.SerialPortName != null)
                    m_Port.Value = value.SerialPortName;
            }
        }

        /// <summary>
        ///   fire event when configuration is valid or invalid...
        /// </summary>
        public event EventHandler<EventArgs> IsValidChanged;

        public bool ShowClientId
        {
            get
            {
                return _showClientId;
            }

            set
            {
                // Writing Checked can raise CheckedChanged, whose handler calls this setter again
                // with the same value.
                m_enableReadoutPC.Checked = value;
                _showClientId = value;
                m_clientIdentifier.Visible = value;
                m_clientIdentifierLabel.Visible = value;
            }
        }

        #endregion

        /// <summary>
        ///   Property, that defines that UI contains valid values
        /// </summary>
        public bool IsValid
        {
            // Always reports valid; IsValidChanged is never raised here.
            get { return true; }
        }
        
        private void EnableReadoutPcCheckedChanged(object sender, EventArgs e)
        {
            // Keeps the visibility of the client-identifier controls in step with the user's
            // toggle of the checkbox.
            ShowClientId = m_enableReadoutPC.Checked;
        }
        
        private void OnNumericEditorValidationError(object sender, Infragistics.Win.UltraWinEditors.ValidationErrorEventArgs e)
        {
            // Validation errors from the address editor are handed to the shared helper.
            NumbericEditorHelper.OnNumericEditorValidationError(sender, e);
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the address editor's range to 0–255 with a default of 1 and wires the validation
        /// and checkbox handlers; the constructor overwrites the label texts set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.label2 = new Label();
            this.m_Port = new UltraComboEditor();
            this.label6 = new Label();
            this.m_DeviceAddress = new UltraNumericEditor();
            this.m_clientIdentifierLabel = new UltraLabel();
            this.m_clientIdentifier = new UltraComboEditor();
            this.m_enableReadoutPC = new UltraCheckEditor();
            ((ISupportInitialize)(this.m_Port)).BeginInit();
            ((ISupportInitialize)(this.m_DeviceAddress)).BeginInit();
            ((ISupportInitialize)(this.m_clientIdentifier)).BeginInit();
            ((ISupportInitialize)(this.m_enableReadoutPC)).BeginInit();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(10, 14);
            this.label2.Name = "label2";
            this.label2.Size = new Size(85, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Device &Address:";
            // 
            // m_Port
            // 
            this.m_Port.DropDownStyle = DropDownStyle.DropDown;
            this.m_Port.Location = new Point(123, 37);
            this.m_Port.Name = "m_Port";
            this.m_Port.Size = new Size(70, 21);
            this.m_Port.TabIndex = 3;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(10, 41);
            this.label6.Name = "label6";
            this.label6.Size = new Size(29, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "&Port:";
            // 
            // m_DeviceAddress
            // 
            this.m_DeviceAddress.Location = new Point(123, 10);
            this.m_DeviceAddress.MaxValue = 255;
            this.m_DeviceAddress.MinValue = 0;
            this.m_DeviceAddress.Name = "m_DeviceAddress";
            this.m_DeviceAddress.PromptChar = ' ';
            this.m_DeviceAddress.Size = new Size(70, 21);
            this.m_DeviceAddress.TabIndex = 1;
            this.m_DeviceAddress.Value = 1;
            this.m_DeviceAddress.ValidationError += new UltraNumericEditorBase.ValidationErrorEventHandler(this.OnNumericEditorValidationError);
            // 
            // m_clientIdentifierLabel
            // 
            this.m_clientIdentifierLabel.AutoSize = true;
            this.m_clientIdentifierLabel.Location = new Point(13, 94);
            this.m_clientIdentifierLabel.Name = "m_clientIdentifierLabel";
            this.m_clientIdentifierLabel.Size = new Size(72, 14);
            this.m_clientIdentifierLabel.TabIndex = 5;
            this.m_clientIdentifierLabel.Text = "Read out PC:";
            // 
            // m_clientIdentifier
            // 
            this.m_clientIdentifier.DropDownStyle = DropDownStyle.DropDown;
            this.m_clientIdentifier.Location = new Point(123, 90);
            this.m_clientIdentifier.Name = "m_clientIdentifier";
            this.m_clientIdentifier.Size = new Size(70, 21);
            this.m_clientIdentifier.TabIndex = 6;
            // 
            // m_enableReadoutPC
            // 
            this.m_enableReadoutPC.Location = new Point(13, 64);
            this.m_enableReadoutPC.Name = "m_enableReadoutPC";
            this.m_enableReadoutPC.Size = new Size(334, 20);
            this.m_enableReadoutPC.TabIndex = 4;
            this.m_enableReadoutPC.Text = "The device is read out by more than one Reporting Software";
            this.m_enableReadoutPC.CheckedChanged += new EventHandler(this.EnableReadoutPcCheckedChanged);
            // 
            // UsbSerialSettingsPage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_enableReadoutPC);
            this.Controls.Add(this.m_clientIdentifier);
            this.Controls.Add(this.m_clientIdentifierLabel);
            this.Controls.Add(this.m_DeviceAddress);
            this.Controls.Add(this.m_Port);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label2);
            this.Name = "UsbSerialSettingsPage";
            this.Size = new Size(350, 132);
            ((ISupportInitialize)(this.m_Port)).EndInit();
            ((ISupportInitialize)(this.m_DeviceAddress)).EndInit();
            ((ISupportInitialize)(this.m_clientIdentifier)).EndInit();
            ((ISupportInitialize)(this.m_enableReadoutPC)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
