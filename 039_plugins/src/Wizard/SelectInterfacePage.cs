using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.Resources.Automatic;
using Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings;
using Jalvirio.Shared.Service;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Rs = LANLAVAN.Fdm.Common.Branding.Properties.Resources;

namespace Jalvirio.Fdm.Plugin.ReadDataOnline.Wizard
{
    [ToolboxItem(false)]
    internal partial class SelectInterfacePage : UserControl, IWizardPage
    {
        private readonly ReadFromInterfaceWizardState _wizardState;
        private readonly IToolBarItemCollection _toolBarItems = new ToolBarItemCollection();
        private readonly IAccessControlService _accessControlService;
        private readonly IDeviceDetection _deviceDetection;
        
        private bool _isValid;

        /// <summary>
        /// Creates a new SelectInterfacePage
        /// </summary>
        /// <param name="wizardState">State in which the wizard is running</param>
        public SelectInterfacePage(ReadFromInterfaceWizardState wizardState)
        {
            InitializeComponent();

            _deviceDetection = wizardState.DeviceAccessService.DeviceDetection;
            m_onlineSettings.Initialize(true, _deviceDetection);

            _wizardState = wizardState;
            _accessControlService = wizardState.AccessControlService;

            m_onlineSettings.Setting = new OnlineCommunicationSetting();
            m_onlineSettings.SettingTypeChanged += OnSettingTypeChanged;
            m_onlineSettings.MemorySourceChanged += OnMemorySourceChanged;
            m_onlineSettings.Size = this.Size;
        }

        /// <summary>
        /// Event that gets raised when the state of this page is changed.
        /// </summary>
        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        /// <summary>
        /// Activate the page so that it is ready to use again.
        /// </summary>
        /// <param name="defaultButtons">
        /// Collection of actions that can be automatically executed when
        /// the user doesn't respond in time.
        /// If an action is executed automatically the <code>RunOnce</code>
        /// property of that <see cref="IDefaultButton"/> is set to <code>true</code>.
        /// A page may (but isn't required to) add unsupported buttons
        /// to this collection.
        /// The wizard itself will check for you if it is supported already.
        /// </param>
        /// <param name="forward">
        /// Boolean indicating if the page is activated after it already was active before.
        /// For example the user pressed <code>Next</code> on the next page to go back to this page.
        /// </param>
        public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
        {
            _deviceDetection.Progress += OnDeviceDetectionProgress;
            if (forward)
            {
                SetAutomaticEnabled();
            }
            OnSettingTypeChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Deactivate the page. Save all information and clean up.
        /// </summary>
        public void Deactivate()
        {
            _deviceDetection.Progress -= OnDeviceDetectionProgress;
            // save the settings
            _wizardState.OnlineCommunicationSetting = m_onlineSettings.Setting;
            _wizardState.DeviceMemorySource = m_onlineSettings.SelectedMemorySource;
        }

        /// <summary>
        /// Is the current page valid? Returns false when required information is missing or invalid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                _wizardState.IsReadoutRepeated = m_checkBoxRepeatRead.Checked;
                return _isValid;
            }
        }

        /// <summary>
        /// Header of the page to display (preferably without a trailing ':')
        /// </summary>
        public string HeaderString
        {
            get { return Jalvirio.Fdm.Common.Resources.DataManagement.Resources.Str_ConfigureOnlineInterface; }
        }

        /// <summary>
        /// Page to display in the wizard dialog.
        /// </summary>
        public UserControl Page
        {
            get { return this; }
        }

        /// <summary>
        /// Gets a collection of tool bar items that should be displayed on the toolbar
        /// between the default ok, cancel buttons etc.
        /// </summary>
        public IToolBarItemCollection ToolBarItems
        {
            get { return _toolBarItems; }
        }

        private void OnSettingTypeChanged(object sender, EventArgs e)
        {
            _isValid = m_onlineSettings.Setting.CommunicationType != OnlineCommunicationType.None && m_onlineSettings.IsValid;

            SetAutomaticEnabled();

            if (PageStateChanged != null)
            {
                PageStateChanged(this, new PageStateChangedEventArgs(_isValid));
            }
        }

        private void OnOnlineSettingsIsValidChanged(object sender, EventArgs e)
        {
            _isValid = m_onlineSettings.Setting.CommunicationType != OnlineCommunicationType.None && m_onlineSettings.IsValid;
            var handler = PageStateChanged;
            if (handler != null)
            {
                handler(this, new PageStateChangedEventArgs(_isValid));
            }
        }

        private void OnMemorySourceChanged(object sender, EventArgs e)
        {
            SetAutomaticEnabled();
        }

        private void OnDeviceDetectionProgress(object sender, ProgressEventArgs e)
        {
            _wizardState.SendProgress(e);
        }

        private void SetAutomaticEnabled()
        {
            m_checkBoxRepeatRead.Text = Resources.StrAutomaticRepeatReadoutPeridically;
            if (!IsAutomatServiceInstalled())
            {
                m_checkBoxRepeatRead.Text += " (" + Resources.StrAutomaticNotInstalled + ")";
                m_checkBoxRepeatRead.Checked = false;
                m_checkBoxRepeatRead.Enabled = false;
            }
            else if (!IsDevicesSupported())
            {
                m_checkBoxRepeatRead.Text += " (" + Resources.StrAutomaticUnsupportedDevice + ")";
                m_checkBoxRepeatRead.Checked = false;
                m_checkBoxRepeatRead.Enabled = false;
            }
            else if(!IsSourceSupported())
            {
                m_checkBoxRepeatRead.Text += " (" + Resources.StrAutomaticSdCardNotSupported + ")";
                m_checkBoxRepeatRead.Checked = false;
                m_checkBoxRepeatRead.Enabled = false;
            }
            else
            {
                m_checkBoxRepeatRead.Enabled = _accessControlService.IsAllowed(PermissionType.StartAutomatic);
            }
        }

        // Checks if the automatic service is installed.
        private static bool IsAutomatServiceInstalled()
        {
            if (!WindowsServiceController.Instance.Exists(Rs.AutomaticServiceName))
            {
                return false;
            }
            return true;
        }

        // Checks if the communication (and thus devices) is supported for automatic readout. The supplied device tree is setup to only supply compatible devices and settings.
        // To check if the communication type is supported. There is no switch on device type since it might be extended with configurable entries.
        private bool IsDevicesSupported()
        {
            if (m_onlineSettings.Setting != null)
            {
                var supportedComms = DeviceCommunicationInfo.RetrieveSupportedCommunicationTypes(m_onlineSettings.Setting.DeviceCommunicationType);

                if (supportedComms == null || supportedComms.Count == 0 || (supportedComms.Count == 1 && supportedComms[0] == OnlineCommunicationType.None))
                {
                    return false;
                }
            }
            return true;
        }

        // Excludes the SD card since the devices don't support it for automatic readout.
        private bool IsSourceSupported()
        {
            var selectedSource = m_onlineSettings.SelectedMemorySource;
            if (selectedSource.HasValue)
            {
                return (m_onlineSettings.SelectedMemorySource.Value != DeviceMemorySource.MemoryCardInDevice);
            }

            return true;
        }
    }
}
