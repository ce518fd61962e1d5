/*
 * Provides a settings page that lets the user enter a USB device address and, optionally, a
 * readout PC client identifier, and turns them into an online communication setting. The host
 * calls Initialize to get the control, sets DeviceType, and reads or writes Setting. The Enable
 * checkbox and ShowClientId keep each other in step: the checkbox handler writes into
 * ShowClientId, and ShowClientId writes back into the checkbox.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using Jalvirio.TimeZoneManager.TimeZoneHelper;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    [ToolboxItem(false)]
    internal partial class UsBSettingsPage: UserControl, IOnlineSettingsPageInfo, ISettingPageOptions
    {
        #region Fields

        /// <summary>
        /// Stored as given and passed unchanged into every setting that Setting builds.
        /// </summary>
        private DeviceCommunicationType _deviceType;
        /// <summary>
        /// The device address is parsed and formatted with the culture current when the page was
        /// created, while the client identifier always uses the invariant culture.
        /// </summary>
        private readonly CultureInfo _cultureInfo = CultureInfo.CurrentCulture;
        private bool _showClientId = true;
        #endregion

        #region Ctors

        public UsBSettingsPage()
        {
            InitializeComponent();
            // Fills the client identifier combo before anything reads SelectedItem in Setting.
            ComboHelper.InitClientIdentifiers(m_clientIdentifier);
            label2.Text = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_DeviceAddress2;
            m_clientIdentifierLabel.Text = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_ReadoutPc2;
            m_enableReadoutPC.Text = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_EnableMultiReadout;

        }
        #endregion

        #region IOnlineSettingsPageInfo Members

        public Control Initialize()
        {
            return this;
        }

        public void Activate()
        {
        }

        public string PageText
        {
            get { return Jalvirio.Fdm.Common.Resources.DeviceManagement.Resources.Str_UsbSettings; }
        }

        public DeviceCommunicationType DeviceType
        {
            get { return _deviceType; }
            set { _deviceType = value; }
        }

        public bool SupportsAutomaticDeviceDetection
        {
            get
            {
                return true;
            }
        }

        public IOnlineCommunicationSetting Setting
        {
            get
            {
                // Client identifier 1 is used whenever multi-readout is disabled, whatever the
                // combo shows.
                var clientId = 1;
                if (m_enableReadoutPC.Checked)
                {
                    // Throws if no combo item is selected or the item text is not an integer.
                    clientId = int.Parse(m_clientIdentifier.SelectedItem.ToString(), CultureInfo.InvariantCulture);
                }
                // byte.Parse rejects empty text and values outside 0 to 255, so an address of
                // "300" throws here instead of producing a setting.
                return new OnlineCommunicationSetting(byte.Parse(m_DeviceAddress.Text, _cultureInfo),
                                                      _deviceType, 
                                                      clientId);
            }
            set
            {
               m_DeviceAddress.Text = value.DeviceAddress.ToString(_cultureInfo);
               // Only the address and combo selection are restored; the Enable checkbox keeps its
               // current state.
               ComboHelper.SelectComboBoxItem(m_clientIdentifier, value.ClientIdentifier.ToString(CultureInfo.InvariantCulture));
           }
        }

        public event EventHandler<EventArgs> IsValidChanged;

        public bool ShowClientId
        {
            get
            {
                return _showClientId;
            }
            set
            {
                // this must be done, otherwise the user will miss changes of the variable 
                // "_showClientId" if he changes this variable from within the parent while
                // this control is visible and the user is somewhere else on the control
                m_enableReadoutPC.Checked = value;
                // Hides or shows both the combo and its label, so a disabled client identifier is
                // not shown.
                _showClientId = value;
                m_clientIdentifier.Visible = value;
                m_clientIdentifierLabel.Visible = value;
            }
        }

        public bool IsValid
        {
            // Always valid, so a host waiting on IsValidChanged gets no change from this page.
            get { return true; }
        }

        #endregion
        #region Event Handlers

        /// <summary>
        /// Routes checkbox changes through ShowClientId so the field and the visibility of the
        /// client identifier controls follow the checkbox.
        /// </summary>
        private void EnableReadoutPcCheckedChanged(object sender, EventArgs e)
        {
            ShowClientId = m_enableReadoutPC.Checked;
        }

        #endregion
        #region NumericEditor ValidationError

        private void OnNumericEditorValidationError(object sender, ValidationErrorEventArgs e)
        {
            NumbericEditorHelper.OnNumericEditorValidationError(sender, e);
        }
        #endregion
    }
}
