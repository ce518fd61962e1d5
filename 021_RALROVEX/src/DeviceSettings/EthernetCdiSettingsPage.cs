/*
 * Edits an online Ethernet connection through three editors: server address, Ethernet port and OPC
 * port. Initialize loads defaults and returns the control for hosting. DeviceType hides the OPC
 * fields for the two EngyCal types. Writing Setting fills the editors and keeps the fields the
 * page does not show; reading Setting builds a new OnlineCommunicationSetting from both. The two
 * port editors share one handler that marks the page invalid while the ports are equal, and the
 * address editor falls back to localhost when left empty or unmatched.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolTip;
using Resources_DM = Jalvirio.Fdm.Common.Resources.DeviceManagement.Resources;
using Resources_UI = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    public class EthernetCdiSettingsPage : UserControl, IOnlineSettingsPageInfo, ISettingPageOptions
    {
        private const string DEFAULT_SERVER = "localhost";
        private const int DEFAULT_PORT = 8000;
        private const int DEFAULT_OPC_PORT = 8002;

        /// <summary>
        /// Values from the last Setting assignment that have no editor here; the Setting getter
        /// passes them back unchanged.
        /// </summary>
        private string _dataBlock;
        private TimeSetting _timeSetting;
        private int _timezone;
        private DateTime _beginSummertime;
        private DateTime _beginWintertime;
        /// <summary>
        /// Starts false, so the page counts as invalid until PortsOnValueChanged finds two
        /// different ports.
        /// </summary>
        private bool _isValid;
        private DeviceCommunicationType _deviceType;

        private System.ComponentModel.IContainer components;
        protected UltraTextEditor m_ServerAddress;
        private Label label1;
        private Label label6;
        private UltraNumericEditor m_EthernetPort;
        private UltraNumericEditor _opcPort;
        private Label _labelOpcPort;
        private UltraPictureBox _ethernetPortWarning;
        private UltraPictureBox _opcPortWarning;
        private UltraToolTipManager _toolTipManager;

        public EthernetCdiSettingsPage()
        {
            InitializeComponent();
            label1.Text = Resources_UI.Str_IpAddressHostName;
            label6.Text = Resources_UI.Str_Port;
            _labelOpcPort.Text = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.StrOpcPort;
        }

        #region IDeviceSettingsPageInfo Member
        /// <summary>
        /// Resets the editors to their defaults; 8000 and 8002 differ, so the port check passes.
        /// </summary>
        public Control Initialize()
        {
            //Set some default values
            m_EthernetPort.Value = DEFAULT_PORT;
            _opcPort.Value = DEFAULT_OPC_PORT;
            m_ServerAddress.ResetText();
            m_ServerAddress.Text = DEFAULT_SERVER;
            return this;
        }

        public virtual void Activate()
        {
        }

        #endregion
        public string PageText
        {
            get { return Resources_DM.Str_EthernetSettings; }
        }

        public DeviceCommunicationType DeviceType
        {
            get => _deviceType;
            // The OPC editor, its warning icon and its label show for every type except the two
            // EngyCal types.
            set
            {
                _deviceType = value;
                var isVisible = !IsEngyCalClass(_deviceType);
                _opcPort.Visible = isVisible;
                _opcPortWarning.Visible = isVisible;
                _labelOpcPort.Visible = isVisible;
            }
        }

        public virtual bool SupportsAutomaticDeviceDetection => true;

        public IOnlineCommunicationSetting Setting
        {
            get
            {
                var ethernetPort = Convert.ToInt32(m_EthernetPort.Value);

                var optPort = Convert.ToUInt16(_opcPort.Value);
                // For EngyCal types the OPC port is taken from the Ethernet port, so the hidden
                // OPC editor has no effect; if the conversion overflows, the OPC editor's value is
                // kept.
                if (IsEngyCalClass(_deviceType))
                {
                    try
                    {
                        optPort = Convert.ToUInt16(ethernetPort);
                    }
                    catch (OverflowException)
                    {
                        // can not convert;
                    }
                }

                return new OnlineCommunicationSetting(ethernetPort, m_ServerAddress.Text, _deviceType, _dataBlock,
                                                      optPort)
                           {
                               TimeSetting = _timeSetting,
                               TimeZone = _timezone,
                               BeginSummertime = _beginSummertime,
                               BeginWintertime = _beginWintertime
                           };
            }

            set
            {
                m_ServerAddress.Text = value.EthernetServerAddress;
                // A missing port in the incoming setting falls back to 8000 or 8002.
                m_EthernetPort.Value = value.EthernetPort ?? DEFAULT_PORT;
                _opcPort.Value = value.OpcPort ?? DEFAULT_OPC_PORT;
                _dataBlock = value.DataBlock;
                _timeSetting = value.TimeSetting;
                _timezone = value.TimeZone;
                _beginSummertime = value.BeginSummertime;
                _beginWintertime = value.BeginWintertime;
            }
        }

        /// <summary>
        /// Always reports false and ignores assignments.
        /// </summary>
        public bool ShowClientId
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public event EventHandler<EventArgs> IsValidChanged;

        public bool IsValid
        {
            get { return _isValid; }
            private set
            {
                // Raises IsValidChanged only when validity actually flips, so repeated equal-port
                // edits fire it once.
                if (_isValid != value)
                {
                    _isValid = value;
                    OnIsValidChanged();
                }
            }
        }

        private void ServerAddressOnAfterExitEditMode(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(m_ServerAddress.Text))
            {
                m_ServerAddress.Text = DEFAULT_SERVER;
            }
            else
            {
                // Accepts dotted IPv4 with each part in 0–255, such as 192.168.0.10.
                var regexIpAddress =
                    new Regex("^(?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$");
                var regexHostName =
                    new Regex(
                        "^(([a-zA-Z0-9]|[a-zA-Z0-9][a-zA-Z0-9\\-]*[a-zA-Z0-9])\\.)*([A-Za-z]|[A-Za-z][A-Za-z0-9\\-]*[A-Za-z0-9])$");
                if (!regexIpAddress.IsMatch(m_ServerAddress.Text) && !regexHostName.IsMatch(m_ServerAddress.Text))
                {
                    m_ServerAddress.Text = DEFAULT_SERVER;
                }
            }
        }

        protected virtual void OnIsValidChanged()
        {
            IsValidChanged?.Invoke(this, EventArgs.Empty);
        }

        private void PortsOnValueChanged(object sender, EventArgs e)
        {
            // Both port editors use this handler, so a change to either rechecks the pair. Equal
            // values, such as 8000 and 8000, make the page invalid and put a forbidden icon with
            // the same tooltip on both ports.
            if (Equals(m_EthernetPort.Value, _opcPort.Value))
            {
                IsValid = false;
                _opcPortWarning.Image = Jalvirio.Fdm.Common.Resources.Properties.Resources.forbidden;
                _ethernetPortWarning.Image = Jalvirio.Fdm.Common.Resources.Properties.Resources.forbidden;
                var info = new UltraToolTipInfo
                           {
                               ToolTipTitle = Resources_UI.EthernetSettingsPageOpcWarningTitle,
                               ToolTipText = Resources_UI.EthernetSettingsPageOpcWarning
                           };
                _toolTipManager.SetUltraToolTip(_opcPortWarning, info);
                _toolTipManager.SetUltraToolTip(_ethernetPortWarning, info);
            }
            else
            {
                // Different ports clear both icons and tooltips, so a warning never outlives the
                // conflict.
                IsValid = true;
                _opcPortWarning.Image = null;
                _ethernetPortWarning.Image = null;
                _toolTipManager.SetUltraToolTip(_opcPortWarning, null);
                _toolTipManager.SetUltraToolTip(_ethernetPortWarning, null);
            }
        }

        /// <summary>
        /// Treats both EngyCal variants alike: the OPC port is hidden in the UI and taken from the
        /// Ethernet port in Setting.
        /// </summary>
        private bool IsEngyCalClass(
            DeviceCommunicationType communicationType)
        {
            return communicationType == DeviceCommunicationType.Ethernet_EngyCalII ||
                   communicationType == DeviceCommunicationType.Ethernet_EngyCalII_and_PTB;
        }

        /// <summary>
        /// Disposes the container that owns the tooltip manager, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Limits both port editors to 0–65535 and gives the OPC editor 8002 before its handler is
        /// attached. The tooltip manager is placed in the components container, so Dispose releases
        /// it.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var ethernetPortWarningAppearance = new Infragistics.Win.Appearance();
            var opcPortWarningAppearance = new Infragistics.Win.Appearance();
            m_ServerAddress = new UltraTextEditor();
            m_EthernetPort = new UltraNumericEditor();
            label1 = new Label();
            label6 = new Label();
            _opcPort = new UltraNumericEditor();
            _labelOpcPort = new Label();
            _ethernetPortWarning = new UltraPictureBox();
            _opcPortWarning = new UltraPictureBox();
            _toolTipManager = new UltraToolTipManager(components);
            ((System.ComponentModel.ISupportInitialize)m_ServerAddress).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_EthernetPort).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_opcPort).BeginInit();
            SuspendLayout();
            //
            // m_ServerAddress
            //
            m_ServerAddress.Location = new Point(188, 16);
            m_ServerAddress.Name = "m_ServerAddress";
            m_ServerAddress.Size = new Size(114, 21);
            m_ServerAddress.TabIndex = 5;
            m_ServerAddress.AfterExitEditMode += ServerAddressOnAfterExitEditMode;
            //
            // m_EthernetPort
            //
            m_EthernetPort.Location = new Point(188, 43);
            m_EthernetPort.MaxValue = 65535;
            m_EthernetPort.MinValue = 0;
            m_EthernetPort.Name = "m_EthernetPort";
            m_EthernetPort.PromptChar = ' ';
            m_EthernetPort.Size = new Size(114, 21);
            m_EthernetPort.TabIndex = 7;
            m_EthernetPort.ValueChanged += PortsOnValueChanged;
            //
            // label1
            //
            label1.AutoSize = true;
            label1.Location = new Point(20, 20);
            label1.Name = "label1";
            label1.Size = new Size(116, 13);
            label1.TabIndex = 4;
            label1.Text = "&IP address/Host name:";
            //
            // label6
            //
            label6.AutoSize = true;
            label6.Location = new Point(20, 47);
            label6.Name = "label6";
            label6.Size = new Size(29, 13);
            label6.TabIndex = 6;
            label6.Text = "&Port:";
            //
            // _opcPort
            //
            _opcPort.Location = new Point(188, 89);
            _opcPort.MaxValue = 65535;
            _opcPort.MinValue = 0;
            _opcPort.Name = "_opcPort";
            _opcPort.PromptChar = ' ';
            _opcPort.Size = new Size(114, 21);
            _opcPort.TabIndex = 8;
            _opcPort.Value = DEFAULT_OPC_PORT;
            _opcPort.ValueChanged += PortsOnValueChanged;
            //
            // _labelOpcPort
            //
            _labelOpcPort.AutoSize = true;
            _labelOpcPort.Location = new Point(20, 93);
            _labelOpcPort.Name = "_labelOpcPort";
            _labelOpcPort.Size = new Size(54, 13);
            _labelOpcPort.TabIndex = 9;
            _labelOpcPort.Text = "&OPC Port:";
            //
            // _ethernetPortWarning
            //
            ethernetPortWarningAppearance.ImageHAlign = HAlign.Center;
            ethernetPortWarningAppearance.ImageVAlign = VAlign.Middle;
            _ethernetPortWarning.Appearance = ethernetPortWarningAppearance;
            _ethernetPortWarning.BorderShadowColor = Color.Empty;
            _ethernetPortWarning.Location = new Point(308, 37);
            _ethernetPortWarning.Name = "_ethernetPortWarning";
            _ethernetPortWarning.Size = new Size(32, 32);
            _ethernetPortWarning.TabIndex = 10;
            //
            // _opcPortWarning
            //
            opcPortWarningAppearance.ImageHAlign = HAlign.Center;
            opcPortWarningAppearance.ImageVAlign = VAlign.Middle;
            _opcPortWarning.Appearance = opcPortWarningAppearance;
            _opcPortWarning.BorderShadowColor = Color.Empty;
            _opcPortWarning.Location = new Point(308, 84);
            _opcPortWarning.Name = "_opcPortWarning";
            _opcPortWarning.Size = new Size(32, 32);
            _opcPortWarning.TabIndex = 11;
            //
            // _toolTipManager
            //
            _toolTipManager.ContainingControl = this;
            //
            // EthernetCdiSettingsPage
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_opcPortWarning);
            Controls.Add(_ethernetPortWarning);
            Controls.Add(_labelOpcPort);
            Controls.Add(_opcPort);
            Controls.Add(m_ServerAddress);
            Controls.Add(m_EthernetPort);
            Controls.Add(label1);
            Controls.Add(label6);
            Name = "EthernetCdiSettingsPage";
            Size = new Size(350, 263);
            ((System.ComponentModel.ISupportInitialize)m_ServerAddress).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_EthernetPort).EndInit();
            ((System.ComponentModel.ISupportInitialize)_opcPort).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
