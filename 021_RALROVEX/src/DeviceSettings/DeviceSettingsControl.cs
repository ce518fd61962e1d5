/*
 * Lets the user pick a communication interface and a device type through two linked combo boxes,
 * shows the settings page that fits the pair, and offers a memory source choice. Initialize builds
 * one page per SettingPageKey and fixes the mode: either the interface is chosen first and the
 * device list is filtered to fit it, or the device is chosen first and the interface list is
 * filtered. Every selection change runs through ChangeSettingControl, which turns the pair into a
 * page key, and then ChangeCurrentPage, which creates the page's control on first use, hosts it
 * and tracks validity. The Setting property reads from and writes into the current page's info.
 * SettingTypeChanged, MemorySourceChanged and IsValidChanged report these changes to the host, and
 * Initialize must run once before Setting is assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using DeviceManagement = Jalvirio.Fdm.Common.Resources.DeviceManagement.Resources;
using Infragistics.Win;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    public partial class DeviceSettingsControl : UserControl
    {
        #region Private Enums

        /// <summary>
        /// One key per settings page held in _pageInfos. The Pcw and Cdi variants split each
        /// interface into two pages, and the Automatic keys are only reached through
        /// ConvertToAutomaticKeyIfNecessary.
        /// </summary>
        private enum SettingPageKey
        {
            None,
            PcwSerial,
            CdiSerial,
            PcwModem,
            CdiModem,
            PcwEthernet,
            CdiEthernet,
            PcwUsb,
            PcwUsbSerial,
            CdiUsb,
            AutomaticEthernet,
            AutomaticSerial,
            AutomaticUsb,
        }

        /// <summary>
        /// Interface groups shown in the settings type combo box; each group covers one or more
        /// OnlineCommunicationType values, as decided by IsCommunicationTypeCompatible.
        /// </summary>
        private enum CommunicationTypeKey
        {
            None,
            Serial,
            Ethernet,
            Usb,
            Modem,
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Links a page's info object to its hosted control; Control stays null until
        /// ChangeCurrentPage first shows the page and fills it from Info.Initialize().
        /// </summary>
        private class InternalPageInfo
        {
            public IOnlineSettingsPageInfo Info { get; set; }
            public Control Control { get; set; }
            public SettingPageKey Key { get; set; }
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Every page created in Initialize is added here so that Dispose can release it together
        /// with this control.
        /// </summary>
        private readonly IList<IDisposable> _disposables = new List<IDisposable>();
        /// <summary>
        /// Exactly one entry per SettingPageKey once Initialize has run; lookups by key before that
        /// throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<SettingPageKey, InternalPageInfo> _pageInfos;
        /// <summary>
        /// True when the interface is picked first and the device list is filtered to it; false
        /// when the device is picked first and the interface list is filtered instead.
        /// </summary>
        private bool _interfaceToDeviceType;
        /// <summary>
        /// Kept only to be handed to the automatic USB page in Initialize.
        /// </summary>
        private IDeviceDetection _deviceDetection;
        /// <summary>
        /// Null until Initialize shows the None page, so IsValid returns false and Setting returns
        /// a new empty setting before then.
        /// </summary>
        private InternalPageInfo _currentPage;
        /// <summary>
        /// Reapplied to the device combo box after every page switch in ChangeSettingControl, so it
        /// outlasts the enabling done there.
        /// </summary>
        private bool _isDeviceTypeSelectionEnabled = true;

        #endregion

        #region Constructors and Destructor

        public DeviceSettingsControl()
        {
            // Must come first: the lines below set texts and items on controls that it creates.
            InitializeComponent();

            _pageInfos = new Dictionary<SettingPageKey, InternalPageInfo>();

            // Translate controls and init settings types
            _sourceGroupBox.Text = SharedUserInterface.Resources.Str_SelectSource; // Select source
            m_deviceTypeultraLabel.Text = SharedUserInterface.Resources.Str_SelectDeviceType; // Select device type:
            _settingsGroupBox.Text = SharedUserInterface.Resources.Str_Settings; // "Settings";
            m_settingsTypeLabel.Text = SharedUserInterface.Resources.Str_SelectInterface; // Select interface:
            _sourceLabel.Text = SharedUserInterface.Resources.Str_Source; // Source
            _automaticDeviceDetection.Text = SharedUserInterface.Resources.Str_AutomaticDeviceDetection; // Automatic device detection

            // DeviceMemory is added first so that it sits at index 0, which
            // UpdateDeviceMemorySourceComboBox and its fallbacks select by index.
            _source.Items.Add(DeviceMemorySource.DeviceMemory, SharedUserInterface.Resources.Str_DeviceMemory); // Device memory
            _source.Items.Add(DeviceMemorySource.MemoryCardInDevice,
                SharedUserInterface.Resources.Str_MemoryCardInDevice); // Storage card
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Fills the page table, picks the mode and fills the combo boxes. A second call throws
        /// ArgumentException, because AddPage uses Dictionary.Add and the None key already exists.
        /// </summary>
        public void Initialize(bool interfaceToDeviceType, IDeviceDetection deviceDetection)
        {
            _deviceDetection = deviceDetection;
            _interfaceToDeviceType = interfaceToDeviceType;

            // None Page
            NoneSettingsPage noneSettingsPage = new NoneSettingsPage();
            // Each page is registered for disposal as soon as it is created, whether or not it is
            // ever shown.
            _disposables.Add(noneSettingsPage);
            AddPage(noneSettingsPage, SettingPageKey.None);

            // PCW Serial Page
            SerialinePcwSettingsPage serialinePcwSettingsPage = new SerialinePcwSettingsPage();
            _disposables.Add(serialinePcwSettingsPage);

            // CDI Serial Page
            SeriallineCdiSettingsPage seriallineCdiSettingsPage = new SeriallineCdiSettingsPage();
            _disposables.Add(seriallineCdiSettingsPage);

            // In interface-first mode the two serial pages do not offer their own auto detection.
            if (_interfaceToDeviceType)
            {
                serialinePcwSettingsPage.EnableAutoDetection = false;
                seriallineCdiSettingsPage.EnableAutoDetection = false;
            }

            AddPage(serialinePcwSettingsPage, SettingPageKey.PcwSerial);
            AddPage(seriallineCdiSettingsPage, SettingPageKey.CdiSerial);

            // PCW Modem Page
            ModemPcwSettingsPage modemPcwSettingsPage = new ModemPcwSettingsPage();
            _disposables.Add(modemPcwSettingsPage);
            // The modem pages and the CDI Ethernet page are the only ones whose IsValidChanged is
            // forwarded to this control's IsValidChanged.
            modemPcwSettingsPage.IsValidChanged += OnControlIsValidChanged;
            AddPage(modemPcwSettingsPage, SettingPageKey.PcwModem);

            // CDI Modem Page
            ModemCdiSettingsPage modemCdiSettingsPage = new ModemCdiSettingsPage();
            modemCdiSettingsPage.IsValidChanged += OnControlIsValidChanged;
            _disposables.Add(modemCdiSettingsPage);
            AddPage(modemCdiSettingsPage, SettingPageKey.CdiModem);

            // PCW Ethernet Page
            EthernetSettingsPage ethernetSettingsPage = new EthernetSettingsPage();
            _disposables.Add(ethernetSettingsPage);
            AddPage(ethernetSettingsPage, SettingPageKey.PcwEthernet);

            // CDI Ethernet Page
            EthernetCdiSettingsPage ethernetCdiSettingsPage = new EthernetCdiSettingsPage();
            ethernetCdiSettingsPage.IsValidChanged += OnControlIsValidChanged;
            _disposables.Add(ethernetCdiSettingsPage);
            AddPage(ethernetCdiSettingsPage, SettingPageKey.CdiEthernet);

            // PCW USB Page
            UsBSettingsPage usbSettingsPage = new UsBSettingsPage();
            _disposables.Add(usbSettingsPage);
            AddPage(usbSettingsPage, SettingPageKey.PcwUsb);

            // PCW SubLayer Usb to Serial Page
            UsbSerialSettingsPage usbSerialSettingsPage = new UsbSerialSettingsPage();
            _disposables.Add(usbSerialSettingsPage);
            AddPage(usbSerialSettingsPage, SettingPageKey.PcwUsbSerial);

            // CDI Usb Page
            UsbCdiSettingsPage usbCdiSettingsPage = new UsbCdiSettingsPage();
            _disposables.Add(usbCdiSettingsPage);
            AddPage(usbCdiSettingsPage, SettingPageKey.CdiUsb);

            // Ethernet Automatic Page
            EthernetAutomaticSettingsPage ethernetAutomaticSettingsPage = new EthernetAutomaticSettingsPage();
            _disposables.Add(ethernetAutomaticSettingsPage);
            AddPage(ethernetAutomaticSettingsPage, SettingPageKey.AutomaticEthernet);

            // Serial Automatic Page
            SerialLineAutomaticSettingsPage serialLineAutomaticSettingsPage = new SerialLineAutomaticSettingsPage();
            _disposables.Add(serialLineAutomaticSettingsPage);
            AddPage(serialLineAutomaticSettingsPage, SettingPageKey.AutomaticSerial);

            // Usb Automatic Page
            UsbAutomaticSettingsPage usbAutomaticSettingsPage = new UsbAutomaticSettingsPage(_deviceDetection);
            _disposables.Add(usbAutomaticSettingsPage);
            // The automatic USB page can change the setting type by itself, so its event is
            // forwarded as this control's SettingTypeChanged.
            usbAutomaticSettingsPage.SettingTypeChanged += OnUsbAutomaticSettingsPageSettingTypeChanged;
            AddPage(usbAutomaticSettingsPage, SettingPageKey.AutomaticUsb);

            // Shows the None page before the combo boxes are filled, so _currentPage is never null
            // once Initialize has reached this point.
            ChangeCurrentPage(_pageInfos[SettingPageKey.None]);

            // Automatic device detection
            if (_interfaceToDeviceType)
            {
                // Interface-first mode: the interface list is fixed and complete, and the device
                // list is built from the selected interface, which is None at this point.
                _automaticDeviceDetection.Checked = true;

                InitSettingsTypesList();
                UpdateDeviceTypeList();
            }
            else
            {
                // Device-first mode: the checkbox stays unchecked and disabled here, and the
                // device list is fixed while the interface list follows the chosen device.
                _automaticDeviceDetection.Checked = false;
                _automaticDeviceDetection.Enabled = false;

                // Subtract checkbox height so that layout changes for when checkbox is checked are more noticeable.
                _tableLayoutPanel.RowStyles[0].Height = m_SettingsType.Location.Y + 40;

                InitDeviceTypesList();
                UpdateSettingsTypeList();
            }

            // Uses the size after layout as the minimum scroll area, so scroll bars appear when
            // the host makes the control smaller than that.
            AutoScrollMinSize = this.Size;

            // The handlers are attached only after the initial fill above, so filling and
            // preselecting the combo boxes cannot reach them through these subscriptions.
            m_SettingsType.SelectionChanged += OnSettingSelectionChanged;
            m_deviceTypeUltraComboEditor.SelectionChanged += OnDeviceSelectionChanged;

            // Runs once by hand, because the device selection made during the initial fill did not
            // go through OnDeviceSelectionChanged.
            UpdateDeviceMemorySourceComboBox();
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Raised after every page switch in ChangeSettingControl and when the automatic USB page
        /// reports a change of its own.
        /// </summary>
        public event EventHandler<EventArgs> SettingTypeChanged;

        public event EventHandler<EventArgs> MemorySourceChanged;

        /// <summary>
        /// Raised when a forwarding page reports a change, and by ChangeCurrentPage when switching
        /// pages flips IsValid.
        /// </summary>
        public event EventHandler<EventArgs> IsValidChanged;

        #endregion

        #region Public Properties

        [Browsable(false)]
        public bool IsValid
        {
            get
            {
                // False before Initialize, when no page has been shown yet.
                if (_currentPage == null)
                {
                    return false;
                }

                // Pages that do not implement ISettingPageOptions have nothing to check and count
                // as valid.
                ISettingPageOptions pageSettings = _currentPage.Control as ISettingPageOptions;
                if (pageSettings == null)
                {
                    return true;
                }

                return pageSettings.IsValid;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IOnlineCommunicationSetting Setting
        {
            get
            {
                // Returns a new empty setting each time, so changes made to it before Initialize
                // are not kept anywhere.
                if (_currentPage == null)
                {
                    return new OnlineCommunicationSetting();
                }

                return _currentPage.Info.Setting;
            }
            set
            {
                // A null assignment is ignored and leaves the current selection as it is.
                if (value == null)
                {
                    return;
                }

                // Example: a SeriallineAuto setting for a device without CDI readout maps to
                // PcwSerial, and PcwSerial belongs to the Serial interface group.
                SettingPageKey settingPageKey =
                    MapOnlineCommunicationTypeToSettingsPageKey(value.CommunicationType, value.DeviceCommunicationType);

                if (_interfaceToDeviceType)
                {
                    // Interface-first order: select the interface by its enum name (ToString("G")
                    // gives e.g. "Serial"), rebuild the device list for it, then select the
                    // device.
                    ComboHelper.SelectComboBoxItem(m_SettingsType,
                        GetCommunicationTypeForSettingsPageKey(settingPageKey).ToString("G"));
                    UpdateDeviceTypeList();
                    ComboHelper.SelectComboBoxItem(m_deviceTypeUltraComboEditor,
                        value.DeviceCommunicationType.ToString("G"));
                }
                else
                {
                    // Device-first order: select the device, rebuild the interface list that fits
                    // it, then pick the first listed group compatible with the setting's type.
                    ComboHelper.SelectComboBoxItem(m_deviceTypeUltraComboEditor,
                        value.DeviceCommunicationType.ToString("G"));
                    UpdateSettingsTypeList();

                    foreach (ValueListItem item in m_SettingsType.Items)
                    {
                        CommunicationTypeKey key = (CommunicationTypeKey) item.DataValue;
                        if (IsCommunicationTypeCompatible(key, value.CommunicationType))
                        {
                            m_SettingsType.SelectedItem = item;
                            break;
                        }
                    }
                }

                // The value is stored on the page for the mapped key, not on an automatic page
                // that the checkbox may put in its place.
                _pageInfos[settingPageKey].Info.Setting = value;

                // The control exists only if the page has been shown before; otherwise
                // ChangeCurrentPage applies the same client id rule when it creates the control.
                ISettingPageOptions optionsPage = _pageInfos[settingPageKey].Control as ISettingPageOptions;
                if (optionsPage != null)
                {
                    // Identifiers 0 and 1 hide the client id field and every other value shows it,
                    // the same rule ChangeCurrentPage uses.
                    switch (value.ClientIdentifier)
                    {
                        case 1:
                        case 0:
                            optionsPage.ShowClientId = false;
                            break;

                        default:
                            optionsPage.ShowClientId = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The setter applies the value to the device combo box right away, and
        /// ChangeSettingControl applies it again after every page switch.
        /// </summary>
        [Browsable(true)]
        public bool EnableDeviceTypeSelection
        {
            get { return _isDeviceTypeSelectionEnabled; }
            set
            {
                _isDeviceTypeSelectionEnabled = value;
                m_deviceTypeUltraComboEditor.Enabled = _isDeviceTypeSelectionEnabled;
            }
        }

        /// <summary>
        /// Returns the chosen source only if the current device type offers it, otherwise that
        /// type's first source, and null when nothing is selected or the type offers none.
        /// </summary>
        [Browsable(true)]
        public DeviceMemorySource? SelectedMemorySource
        {
            get
            {
                if (_source.SelectedItem != null && _source.SelectedItem.DataValue != null)
                {
                    DeviceMemorySource selectedMemorySource = (DeviceMemorySource) _source.SelectedItem.DataValue;

                    IOnlineCommunicationSetting setting = Setting;
                    if (setting != null)
                    {
                        // Example: the card source is selected but this device type lists only
                        // DeviceMemory, so DeviceMemory is returned even though the combo box
                        // still shows the card.
                        IList<DeviceMemorySource> availableMemorySources = DeviceCommunicationInfo.GetMemorySources(setting.DeviceCommunicationType);

                        if (availableMemorySources.Contains(selectedMemorySource))
                        {
                            return selectedMemorySource;
                        }

                        if (availableMemorySources.Count > 0)
                        {
                            return availableMemorySources[0];
                        }
                    }
                }

                return null;
            }
        }

        #endregion

        #region Public Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if ((components != null))
                {
                    components.Dispose();
                }

                // Releases every page created by Initialize, including pages that were never
                // shown.
                foreach (IDisposable disposable in _disposables)
                {
                    disposable.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Registers a page without creating its control; ChangeCurrentPage does that on first
        /// display. A repeated key throws ArgumentException.
        /// </summary>
        private void AddPage(IOnlineSettingsPageInfo info, SettingPageKey key)
        {
            InternalPageInfo internalPageInfo = new InternalPageInfo {Info = info, Control = null, Key = key};
            _pageInfos.Add(key, internalPageInfo);
        }

        private void OnUsbAutomaticSettingsPageSettingTypeChanged(object sender, EventArgs e)
        {
            // Passes on the page's own event arguments, with this control as the sender.
            if (SettingTypeChanged != null)
                SettingTypeChanged(this, e);
        }

        /// <summary>
        /// Replaces the hosted page with the given one, creating its control on first use, and
        /// raises IsValidChanged if the switch changes IsValid.
        /// </summary>
        private void ChangeCurrentPage(InternalPageInfo pageInfo)
        {
            // Read before anything changes; it is compared with the value after the switch to
            // decide whether IsValidChanged fires.
            bool oldIsValid = IsValid;

            // Only the control is removed from the host; it stays stored on its page info and is
            // reused on the next display.
            m_PageHost.Controls.Clear();
            _settingsGroupBox.Visible = true;

            if (pageInfo.Control == null)
            {
                // The control is created only once per page; later visits reuse it, so the client
                // id rule below is applied only at that first creation.
                pageInfo.Control = pageInfo.Info.Initialize();
                ISettingPageOptions pageSettings = pageInfo.Control as ISettingPageOptions;
                if (pageSettings != null)
                {
                    switch (pageInfo.Info.Setting.ClientIdentifier)
                    {
                        case 0:
                        case 1:
                            pageSettings.ShowClientId = false;
                            break;

                        default:
                            pageSettings.ShowClientId = true;
                            break;
                    }
                }
            }

            Trace.Assert(pageInfo.Control != null, "pageInfo.Control != null");

            // If Initialize returned null, the host stays empty and _currentPage keeps pointing to
            // the previous page.
            if (pageInfo.Control != null)
            {
                pageInfo.Control.Dock = DockStyle.Fill;

                // Taking the page's size before docking it gives the host a scroll area as large
                // as the page's designed size.
                m_PageHost.AutoScrollMinSize = pageInfo.Control.Size;
                m_PageHost.Controls.Add(pageInfo.Control);

                // Pages whose setting has communication type None show the shared None caption;
                // every other page shows its own text.
                _settingsGroupBox.Text = pageInfo.Info.Setting.CommunicationType ==
                                         OnlineCommunicationType.None
                    ? DeviceManagement.Str_GroupBoxNone
                    : pageInfo.Info.PageText; // None (group header)

                // In device-first mode the interface combo box is kept in step with the page, e.g.
                // any serial page selects the Serial entry.
                if (!_interfaceToDeviceType)
                {
                    foreach (ValueListItem item in m_SettingsType.Items)
                    {
                        CommunicationTypeKey key = (CommunicationTypeKey) item.DataValue;
                        SettingPageKey setting = pageInfo.Key;
                        if (key == GetCommunicationTypeForSettingsPageKey(setting))
                        {
                            m_SettingsType.SelectedItem = item;
                            break;
                        }
                    }
                }

                // Activate runs before _currentPage is updated, while IsValid still refers to the
                // old page.
                pageInfo.Info.Activate();

                _currentPage = pageInfo;
            }

            // Raise IsValidChanged event if value changed, so that this control also raises the event when a new page is selected.
            bool currentIsValid = IsValid;
            if (oldIsValid != currentIsValid)
            {
                OnControlIsValidChanged(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// In interface-first mode the device list is rebuilt first, so the page is chosen with a
        /// device that fits the new interface.
        /// </summary>
        private void OnSettingSelectionChanged(object sender, EventArgs e)
        {
            if (_interfaceToDeviceType)
            {
                UpdateDeviceTypeList();
            }

            ChangeSettingControl();
            UpdateAutomaticCheckbox();
        }

        /// <summary>
        /// A page without automatic detection clears and disables the checkbox. A page that
        /// supports it enables the checkbox again, whichever mode Initialize chose.
        /// </summary>
        private void UpdateAutomaticCheckbox()
        {
            if (_currentPage != null)
            {
                if (_currentPage.Info.SupportsAutomaticDeviceDetection)
                {
                    _automaticDeviceDetection.Enabled = true;
                }
                else
                {
                    _automaticDeviceDetection.Checked = false;
                    _automaticDeviceDetection.Enabled = false;
                }
            }
        }

        /// <summary>
        /// In device-first mode the interface list is rebuilt first, so a group the new device
        /// lacks falls back to None before the page is chosen.
        /// </summary>
        private void OnDeviceSelectionChanged(object sender, EventArgs e)
        {
            if (!_interfaceToDeviceType)
            {
                UpdateSettingsTypeList();
            }

            ChangeSettingControl();

            UpdateDeviceMemorySourceComboBox();
        }

        private void OnMemorySourceValueChanged(object sender, EventArgs e)
        {
            if (MemorySourceChanged != null)
            {
                MemorySourceChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Also runs for programmatic changes to the checkbox; after the layout change it reruns
        /// the device selection path so that the page and memory source follow the new state.
        /// </summary>
        private void OnAutomaticDeviceDetectionCheckedChanged(object sender, EventArgs e)
        {
            // Do layout changes for when checkbox is checked or not
            if (_automaticDeviceDetection.Checked)
            {
                _tableLayoutPanel.RowStyles[0].Height = _automaticDeviceDetection.Location.Y + 37;
            }
            else
            {
                _tableLayoutPanel.RowStyles[0].Height = m_deviceTypeUltraComboEditor.Location.Y + 40;
            }

            // Swaps the page to or from its automatic variant and recomputes the memory sources,
            // which use the Automatic device type while checked.
            OnDeviceSelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Turns the selected device and interface group into one page and shows it. Example: a
        /// device supporting SeriallineCdi and Ethernet with Serial selected gives SeriallineCdi
        /// and CdiSerial, or AutomaticSerial when the checkbox is checked.
        /// </summary>
        private void ChangeSettingControl()
        {
            // Does nothing before Initialize has shown a first page.
            if (_currentPage == null || _currentPage.Info == null)
            {
                return;
            }

            // With no device selected, the lookup uses Unknown, so the page depends on what
            // Unknown is listed as supporting.
            DeviceCommunicationType deviceType = DeviceCommunicationType.Unknown;
            ValueListItem item = m_deviceTypeUltraComboEditor.SelectedItem;
            if (item != null && item.DataValue != null)
            {
                deviceType = (DeviceCommunicationType) item.DataValue;
            }

            CommunicationTypeKey communicationTypeKey = CommunicationTypeKey.None;
            item = m_SettingsType.SelectedItem;
            if (item != null && item.DataValue != null)
            {
                communicationTypeKey = (CommunicationTypeKey) item.DataValue;
            }

            // Stays None if no supported type fits the group, which leads to the None page.
            OnlineCommunicationType typeToUse = OnlineCommunicationType.None;
            IList<OnlineCommunicationType> supportedCommunicationTypes =
                DeviceCommunicationInfo.RetrieveSupportedCommunicationTypes(deviceType);

            // There could be multiple entries since we extracted this information from the CommunicationTypeKey, so find the first one which would be compatible.
            foreach (OnlineCommunicationType onlineCommunicationType in supportedCommunicationTypes)
            {
                if (IsCommunicationTypeCompatible(communicationTypeKey, onlineCommunicationType))
                {
                    typeToUse = onlineCommunicationType;
                    break;
                }
            }

            {
                SettingPageKey key = MapOnlineCommunicationTypeToSettingsPageKey(typeToUse, deviceType);
                // The checkbox can only redirect the key;
                // MapOnlineCommunicationTypeToSettingsPageKey itself never returns an automatic
                // key.
                key = ConvertToAutomaticKeyIfNecessary(key);
                ChangeCurrentPage(_pageInfos[key]);

                m_deviceTypeUltraComboEditor.Enabled = _isDeviceTypeSelectionEnabled;
                // The page learns the device type after it has been activated by
                // ChangeCurrentPage.
                _currentPage.Info.DeviceType = deviceType;
                if (SettingTypeChanged != null)
                    SettingTypeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// With the checkbox checked, every Ethernet, serial and USB page is replaced by the
        /// automatic page of its group. Modem pages and None are returned unchanged because they
        /// have no automatic page.
        /// </summary>
        private SettingPageKey ConvertToAutomaticKeyIfNecessary(SettingPageKey settingPageKey)
        {
            if (!_automaticDeviceDetection.Checked)
                return settingPageKey;

            SettingPageKey key = settingPageKey;

            // ReSharper disable SwitchStatementMissingSomeCases
            // Resharper Bug: Switch statement has missing cases
            switch (key)
            {
                case SettingPageKey.PcwEthernet:
                case SettingPageKey.CdiEthernet:
                case SettingPageKey.AutomaticEthernet:
                    return SettingPageKey.AutomaticEthernet;

                case SettingPageKey.PcwSerial:
                case SettingPageKey.CdiSerial:
                case SettingPageKey.AutomaticSerial:
                    return SettingPageKey.AutomaticSerial;

                case SettingPageKey.PcwUsb:
                case SettingPageKey.PcwUsbSerial:
                case SettingPageKey.CdiUsb:
                case SettingPageKey.AutomaticUsb:
                    return SettingPageKey.AutomaticUsb;


                case SettingPageKey.PcwModem:
                    return SettingPageKey.PcwModem;

                case SettingPageKey.CdiModem:
                    return SettingPageKey.CdiModem;
            }
            // ReSharper restore SwitchStatementMissingSomeCases

            return settingPageKey;
        }

        /// <summary>
        /// Interface-first list: all groups in fixed order None, Ethernet, Serial, USB, Modem, with
        /// None selected.
        /// </summary>
        private void InitSettingsTypesList()
        {
            this.m_SettingsType.BeginUpdate();

            m_SettingsType.Items.Clear();
            m_SettingsType.Items.Add(CommunicationTypeKey.None, GetNameForCommunicationType(CommunicationTypeKey.None));
            m_SettingsType.Items.Add(CommunicationTypeKey.Ethernet,
                GetNameForCommunicationType(CommunicationTypeKey.Ethernet));
            m_SettingsType.Items.Add(CommunicationTypeKey.Serial,
                GetNameForCommunicationType(CommunicationTypeKey.Serial));
            m_SettingsType.Items.Add(CommunicationTypeKey.Usb, GetNameForCommunicationType(CommunicationTypeKey.Usb));
            m_SettingsType.Items.Add(CommunicationTypeKey.Modem,
                GetNameForCommunicationType(CommunicationTypeKey.Modem));

            this.m_SettingsType.EndUpdate();

            // Set after EndUpdate. The selection handler is not attached yet during Initialize, so
            // this does not switch the page.
            m_SettingsType.SelectedIndex = 0;
        }

        /// <summary>
        /// Device-first list: the prompt entry for Unknown comes first, then every other supported
        /// device type sorted by display name, with the prompt selected.
        /// </summary>
        private void InitDeviceTypesList()
        {
            this.m_deviceTypeUltraComboEditor.BeginUpdate();

            m_deviceTypeUltraComboEditor.Items.Clear();
            m_deviceTypeUltraComboEditor.Items.Add(DeviceCommunicationType.Unknown,
                SharedUserInterface.Resources.Str_PleaseSelectADeviceType); // Please select a device type

            var remainingDeviceCommunicationTypes = new List<DeviceCommunicationType>();
            var allDeviceCommunicationTypes = (DeviceCommunicationType[]) Enum.GetValues(typeof(DeviceCommunicationType));
            
            foreach (DeviceCommunicationType deviceCommunicationType in allDeviceCommunicationTypes)
            {
                // In device-first mode IsDeviceCommunicationTypeSupported returns true for every
                // type, so all device types except Unknown are listed.
                if (deviceCommunicationType != DeviceCommunicationType.Unknown && IsDeviceCommunicationTypeSupported(deviceCommunicationType))
                {
                    remainingDeviceCommunicationTypes.Add(deviceCommunicationType);
                }
            }

            // Sorted by the text shown to the user (see
            // DeviceCommunicationTypeReadableNameComparer), not by enum order.
            remainingDeviceCommunicationTypes.Sort(new DeviceCommunicationTypeReadableNameComparer());

            foreach (DeviceCommunicationType remainingDeviceCommunicationType in remainingDeviceCommunicationTypes)
            {
                string deviceTypeName = GetNameForDeviceCommunicationType(remainingDeviceCommunicationType);
                m_deviceTypeUltraComboEditor.Items.Add(remainingDeviceCommunicationType, deviceTypeName);
            }

            this.m_deviceTypeUltraComboEditor.EndUpdate();

            m_deviceTypeUltraComboEditor.SelectedIndex = 0;
        }

        /// <summary>
        /// Filters device types only in interface-first mode; in device-first mode it always
        /// returns true.
        /// </summary>
        private bool IsDeviceCommunicationTypeSupported(DeviceCommunicationType deviceCommunicationType)
        {
            if (_interfaceToDeviceType)
            {
                IList<OnlineCommunicationType> supportedCommunicationTypes =
                    DeviceCommunicationInfo.RetrieveSupportedCommunicationTypes(deviceCommunicationType);

                // A type is dropped if it has no supported types or only None, e.g. a list holding
                // just None returns false.
                if (supportedCommunicationTypes == null || supportedCommunicationTypes.Count == 0
                    || supportedCommunicationTypes.Count == 1 && supportedCommunicationTypes[0] == OnlineCommunicationType.None)
                {
                    return false;
                }

                // The device type is also checked against the license whitelist before it may be
                // listed.
                DeviceType deviceType = DeviceTypeConversion.MapDeviceCommunicationType(deviceCommunicationType);
                if (!DeviceLicenseInfo.IsDeviceTypeSupportedByWhitelist(deviceType))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Device-first mode: rebuilds the interface list for the selected device and keeps the
        /// previous group if it is still offered, otherwise selects None.
        /// </summary>
        private void UpdateSettingsTypeList()
        {
            DeviceCommunicationType deviceCommunicationType = DeviceCommunicationType.Unknown;
            ValueListItem item = m_deviceTypeUltraComboEditor.SelectedItem;
            if (item != null && item.DataValue != null)
            {
                deviceCommunicationType = (DeviceCommunicationType) item.DataValue;
            }

            CommunicationTypeKey currentKey = CommunicationTypeKey.None;
            item = m_SettingsType.SelectedItem;
            if (item != null && item.DataValue != null)
            {
                currentKey = (CommunicationTypeKey) item.DataValue;
            }

            IList<OnlineCommunicationType> supportedCommunicationTypes =
                DeviceCommunicationInfo.RetrieveSupportedCommunicationTypes(deviceCommunicationType);
            List<CommunicationTypeKey> availableKeys = new List<CommunicationTypeKey>();

            // Each group is tested against every supported type, so a group can be added more than
            // once; the Contains checks below list it only once.
            foreach (CommunicationTypeKey key in (CommunicationTypeKey[]) Enum.GetValues(typeof(CommunicationTypeKey)))
            {
                foreach (OnlineCommunicationType onlineCommunicationType in supportedCommunicationTypes)
                {
                    if (IsCommunicationTypeCompatible(key, onlineCommunicationType))
                    {
                        availableKeys.Add(key);
                    }
                }
            }

            this.m_SettingsType.BeginUpdate();

            // None is always the first entry and the fallback at index 0, whatever the device
            // supports.
            m_SettingsType.Items.Clear();
            m_SettingsType.Items.Add(CommunicationTypeKey.None, GetNameForCommunicationType(CommunicationTypeKey.None));

            // The remaining groups keep the fixed order Ethernet, Serial, USB, Modem, skipping any
            // the device does not support.
            if (availableKeys.Contains(CommunicationTypeKey.Ethernet))
            {
                m_SettingsType.Items.Add(CommunicationTypeKey.Ethernet,
                    GetNameForCommunicationType(CommunicationTypeKey.Ethernet));
            }

            if (availableKeys.Contains(CommunicationTypeKey.Serial))
            {
                m_SettingsType.Items.Add(CommunicationTypeKey.Serial,
                    GetNameForCommunicationType(CommunicationTypeKey.Serial));
            }

            if (availableKeys.Contains(CommunicationTypeKey.Usb))
            {
                m_SettingsType.Items.Add(CommunicationTypeKey.Usb, GetNameForCommunicationType(CommunicationTypeKey.Usb));
            }

            if (availableKeys.Contains(CommunicationTypeKey.Modem))
            {
                m_SettingsType.Items.Add(CommunicationTypeKey.Modem,
                    GetNameForCommunicationType(CommunicationTypeKey.Modem));
            }

            this.m_SettingsType.EndUpdate();

            // The selection is restored after EndUpdate by comparing the stored enum values, not
            // the texts.
            foreach (ValueListItem valueListItem in m_SettingsType.Items)
            {
                if ((CommunicationTypeKey)valueListItem.DataValue == currentKey)
                {
                    m_SettingsType.SelectedItem = valueListItem;
                    return;
                }
            }

            // if the key is no longer available. fallback to none type
            m_SettingsType.SelectedIndex = 0;
        }

        /// <summary>
        /// Interface-first mode: rebuilds the device list for the selected group and keeps the
        /// previous device if it is still listed, otherwise selects index 0.
        /// </summary>
        private void UpdateDeviceTypeList()
        {
            CommunicationTypeKey communicationTypeKey = CommunicationTypeKey.None;
            ValueListItem item = m_SettingsType.SelectedItem;
            if (item != null && item.DataValue != null)
            {
                communicationTypeKey = (CommunicationTypeKey) item.DataValue;
            }

            DeviceCommunicationType currentDeviceType = DeviceCommunicationType.Unknown;
            item = m_deviceTypeUltraComboEditor.SelectedItem;
            if (item != null && item.DataValue != null)
            {
                currentDeviceType = (DeviceCommunicationType) item.DataValue;
            }

            // Generate a list of devices which can be used with CommunicationType
            ArrayList itemStrings = new ArrayList();
            foreach (DeviceCommunicationType deviceCommunicationType in (DeviceCommunicationType[]) Enum.GetValues(typeof(DeviceCommunicationType)))
            {
                // Unknown bypasses the filter, but like every other type it is listed only if one
                // of its supported types fits the group.
                if (deviceCommunicationType == DeviceCommunicationType.Unknown
                    || IsDeviceCommunicationTypeSupported(deviceCommunicationType))
                {
                    IList<OnlineCommunicationType> supportedCommunicationTypes =
                        DeviceCommunicationInfo.RetrieveSupportedCommunicationTypes(deviceCommunicationType);
                    foreach (OnlineCommunicationType onlineCommunicationType in supportedCommunicationTypes)
                    {
                        if (IsCommunicationTypeCompatible(communicationTypeKey, onlineCommunicationType))
                        {
                            // A new item is created for each compatible supported type of the
                            // device.
                            itemStrings.Add(CreateDeviceItem(deviceCommunicationType));
                        }
                    }
                }
            }

            // fill devices items into combo box
            this.m_deviceTypeUltraComboEditor.BeginUpdate();

            m_deviceTypeUltraComboEditor.Items.Clear();

            // Sort the itemStrings, since unknown overrides this
            SortedList sortedList = new SortedList();

            foreach (ValueListItem valueListItem in itemStrings)
            {
                if ((DeviceCommunicationType) valueListItem.DataValue == DeviceCommunicationType.Unknown)
                {
                    m_deviceTypeUltraComboEditor.Items.Add(valueListItem);
                }
                else
                    sortedList.Add(valueListItem.DataValue.ToString(), valueListItem);
            }

            foreach (string str in sortedList.Keys)
            {
                m_deviceTypeUltraComboEditor.Items.Add(sortedList[str]);
            }

            this.m_deviceTypeUltraComboEditor.EndUpdate();

            // When Unknown did not qualify, index 0 in the fallback below is the first sorted
            // device, not the prompt.
            foreach (ValueListItem valueListItem in m_deviceTypeUltraComboEditor.Items)
            {
                if ((DeviceCommunicationType)valueListItem.DataValue == currentDeviceType)
                {
                    m_deviceTypeUltraComboEditor.SelectedItem = valueListItem;
                    return;
                }
            }

            // if the key is no longer available. fallback to none type
            m_deviceTypeUltraComboEditor.SelectedIndex = 0;
        }

        /// <summary>
        /// Unknown gets the prompt text, while GetNameForDeviceCommunicationType would give the
        /// None text for it.
        /// </summary>
        private static ValueListItem CreateDeviceItem(DeviceCommunicationType deviceCommunicationType)
        {
            string str = deviceCommunicationType == DeviceCommunicationType.Unknown
                ? SharedUserInterface.Resources.Str_PleaseSelectADeviceType
                : GetNameForDeviceCommunicationType(deviceCommunicationType); // Please select a device type

            return new ValueListItem(deviceCommunicationType, str);
        }

        /// <summary>
        /// Maps a communication type to its manual page. SeriallineAuto picks the CDI serial page
        /// only when the device supports CDI readout, and types not listed, such as None, give the
        /// None page.
        /// </summary>
        private static SettingPageKey MapOnlineCommunicationTypeToSettingsPageKey(
            OnlineCommunicationType onlineCommunicationType, DeviceCommunicationType deviceCommunicationType)
        {
            OnlineCommunicationType onlineCommType = onlineCommunicationType;

            // ReSharper disable SwitchStatementMissingSomeCases
            // Resharper Bug: Switch statement has missing cases
            switch (onlineCommType)
            {
                case OnlineCommunicationType.Ethernet:
                    return SettingPageKey.PcwEthernet;
                case OnlineCommunicationType.CdiEthernet:
                    return SettingPageKey.CdiEthernet;

                case OnlineCommunicationType.Serialline:
                    return SettingPageKey.PcwSerial;
                case OnlineCommunicationType.SeriallineCdi:
                    return SettingPageKey.CdiSerial;
                case OnlineCommunicationType.SeriallineAuto:
                    if (!DeviceCommunicationInfo.SupportsCdiReadout(deviceCommunicationType))
                    {
                        return SettingPageKey.PcwSerial;
                    }
                    else
                    {
                        return SettingPageKey.CdiSerial;
                    }
                    
                case OnlineCommunicationType.CdiUsb:
                    return SettingPageKey.CdiUsb;
                case OnlineCommunicationType.UsbComplete:
                    return SettingPageKey.PcwUsb;
                case OnlineCommunicationType.UsbSubLayer:
                    return SettingPageKey.PcwUsbSerial;

                case OnlineCommunicationType.Modem:
                    return SettingPageKey.PcwModem;
                case OnlineCommunicationType.CdiModem:
                    return SettingPageKey.CdiModem;
            }
            // ReSharper restore SwitchStatementMissingSomeCases

            return SettingPageKey.None;
        }

        /// <summary>
        /// Groups communication types by interface: Ethernet, Serial, USB and Modem each accept
        /// their plain and CDI variants, Serial also accepts SeriallineAuto, USB also accepts
        /// UsbComplete and UsbSubLayer, and None accepts only None.
        /// </summary>
        private static bool IsCommunicationTypeCompatible(CommunicationTypeKey key,
            OnlineCommunicationType onlineCommunicationType)
        {
            CommunicationTypeKey communicationKey = key;

            // ReSharper disable SwitchStatementMissingSomeCases
            // Resharper Bug: Switch statement has missing cases
            switch (communicationKey)
            {
                case CommunicationTypeKey.None:
                    return onlineCommunicationType == OnlineCommunicationType.None;

                case CommunicationTypeKey.Ethernet:
                    return onlineCommunicationType == OnlineCommunicationType.Ethernet ||
                           onlineCommunicationType == OnlineCommunicationType.CdiEthernet;

                case CommunicationTypeKey.Serial:
                    switch (onlineCommunicationType)
                    {
                        case OnlineCommunicationType.SeriallineAuto:
                        case OnlineCommunicationType.Serialline:
                        case OnlineCommunicationType.SeriallineCdi:
                            return true;
                    }

                    return false;

                case CommunicationTypeKey.Usb:
                    switch (onlineCommunicationType)
                    {
                        case OnlineCommunicationType.CdiUsb:
                        case OnlineCommunicationType.UsbComplete:
                        case OnlineCommunicationType.UsbSubLayer:
                            return true;
                    }

                    return false;

                case CommunicationTypeKey.Modem:
                    return onlineCommunicationType == OnlineCommunicationType.Modem ||
                           onlineCommunicationType == OnlineCommunicationType.CdiModem;
            }

            // ReSharper restore SwitchStatementMissingSomeCases

            return false;
        }

        /// <summary>
        /// Reverse grouping of pages into interface groups; every manual and automatic page of an
        /// interface returns the same group.
        /// </summary>
        private static CommunicationTypeKey GetCommunicationTypeForSettingsPageKey(
            SettingPageKey settingPageKey)
        {
            SettingPageKey key = settingPageKey;

            // ReSharper disable SwitchStatementMissingSomeCases
            // Resharper Bug: Switch statement has missing cases
            switch (key)
            {
                case SettingPageKey.None:
                    return CommunicationTypeKey.None;

                case SettingPageKey.PcwEthernet:
                case SettingPageKey.CdiEthernet:
                case SettingPageKey.AutomaticEthernet:
                    return CommunicationTypeKey.Ethernet;

                case SettingPageKey.PcwSerial:
                case SettingPageKey.CdiSerial:
                case SettingPageKey.AutomaticSerial:
                    return CommunicationTypeKey.Serial;

                case SettingPageKey.PcwUsb:
                case SettingPageKey.PcwUsbSerial:
                case SettingPageKey.CdiUsb:
                case SettingPageKey.AutomaticUsb:
                    return CommunicationTypeKey.Usb;

                case SettingPageKey.PcwModem:
                case SettingPageKey.CdiModem:
                    return CommunicationTypeKey.Modem;
            }

            // ReSharper restore SwitchStatementMissingSomeCases

            return CommunicationTypeKey.None;
        }

        /// <summary>
        /// Display text for an interface group; a value outside the switch gives an empty string.
        /// </summary>
        private static String GetNameForCommunicationType(CommunicationTypeKey communicationTypeKey)
        {
            CommunicationTypeKey communicationKey = communicationTypeKey;


            // ReSharper disable SwitchStatementMissingSomeCases
            // Resharper Bug: Switch statement has missing cases
            switch (communicationKey)
            {
                case CommunicationTypeKey.None:
                    return DeviceManagement.Str_None; // None

                case CommunicationTypeKey.Ethernet:
                    return DeviceManagement.Str_EthernetSettings; // "Ethernet Settings"

                case CommunicationTypeKey.Usb:
                    return DeviceManagement.Str_UsbSettings; // "USB Settings";

                case CommunicationTypeKey.Modem:
                    return DeviceManagement.Str_ModemSettings; // "Modem Settings"

                case CommunicationTypeKey.Serial:
                    return DeviceManagement.Str_SerialLineSettings; // "Serial Line Settings"
            }

            // ReSharper restore SwitchStatementMissingSomeCases

            return "";
        }

        /// <summary>
        /// Display name for a device type, also used as the sort key in InitDeviceTypesList.
        /// Unknown gets the None text and types outside the switch get an empty string.
        /// </summary>
        private static string GetNameForDeviceCommunicationType(DeviceCommunicationType communicationType)
        {
            DeviceCommunicationType deviceCommunicationType = communicationType;

            // ReSharper disable SwitchStatementMissingSomeCases
            // Resharper Bug: Switch statement has missing cases
            switch (deviceCommunicationType)
            {
                case DeviceCommunicationType.Unknown:
                    return DeviceManagement.Str_None;
                case DeviceCommunicationType.MemographM:
                    return LANLAVAN.Fdm.Common.Branding.Properties.Resources.Str_DeviceTypeName_MemographM;
                case DeviceCommunicationType.EcographT:
                    return LANLAVAN.Fdm.Common.Branding.Properties.Resources.Str_DeviceTypeName_EcographT;
                case DeviceCommunicationType.EngyCal:
                    return LANLAVAN.Fdm.Common.Branding.Properties.Resources.Str_DeviceTypeName_EngyCal;
                case DeviceCommunicationType.DmBatchController:
                    return LANLAVAN.Fdm.Common.Branding.Properties.Resources.Str_DeviceTypeName_DMBatchController;
                case DeviceCommunicationType.Ecograph:
                    return LANLAVAN.Fdm.Common.Branding.Properties.Resources.Str_DeviceTypeName_Ecograph;
                case DeviceCommunicationType.EcographA:
                    return LANLAVAN.Fdm.Common.Branding.Properties.Resources.Str_DeviceTypeName_EcographA;
                case DeviceCommunicationType.EcographC:
                    return LANLAVAN.Fdm.Common.Branding.Properties.Resources.Str_DeviceTypeName_EcographC;
                case DeviceCommunicationType.Memograph:
                    return LANLAVAN.Fdm.Common.Branding.Properties.Resources.Str_DeviceTypeName_Memograph;
                case DeviceCommunicationType.MemographS:
                    return LANLAVAN.Fdm.Common.Branding.Properties.Resources.Str_DeviceTypeName_MemographS;
                case DeviceCommunicationType.ImportFromFile:
                    return LANLAVAN.Fdm.Common.Branding.Properties.Resources.Str_DeviceTypeName_Imported;
                case DeviceCommunicationType.Sampler:
                    return LANLAVAN.Fdm.Common.Branding.Properties.Resources.Str_DeviceTypeName_Sampler;
                case DeviceCommunicationType.EcographTRsg35:
                    return LANLAVAN.Fdm.Common.Branding.Properties.Resources.Str_DeviceTypeName_EcographTRsg35;
                case DeviceCommunicationType.MemographMRsg45:
                    return LANLAVAN.Fdm.Common.Branding.Properties.Resources.Str_DeviceTypeName_MemographMRsg45;
                case DeviceCommunicationType.LiquilineCm44:
                    return LANLAVAN.Fdm.Common.Branding.Properties.Resources.Str_DeviceTypeName_LiquilineCM44;
                case DeviceCommunicationType.LiquilineSystemCa80:
                    return LANLAVAN.Fdm.Common.Branding.Properties.Resources.Str_DeviceTypeName_LiquilineSystemCA80;
                case DeviceCommunicationType.Liquiport:
                    return LANLAVAN.Fdm.Common.Branding.Properties.Resources.Str_DeviceTypeName_Liquiport;
                case DeviceCommunicationType.Liquistation:
                    return LANLAVAN.Fdm.Common.Branding.Properties.Resources.Str_DeviceTypeName_Liquistation;
            }

            // ReSharper restore SwitchStatementMissingSomeCases

            return string.Empty;
        }

        /// <summary>
        /// Orders device types by display name with an ordinal compare: case-sensitive and by
        /// character code, so "Z..." comes before "a...", and an empty name comes before any other.
        /// </summary>
        private class DeviceCommunicationTypeReadableNameComparer : IComparer<DeviceCommunicationType>
        {
            public int Compare(DeviceCommunicationType x, DeviceCommunicationType y)
            {
                string nameX = GetNameForDeviceCommunicationType(x);
                string nameY = GetNameForDeviceCommunicationType(y);

                return string.Compare(nameX, nameY, StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// Brings the memory source combo box in line with the selected device and decides whether
        /// the user may change it.
        /// </summary>
        private void UpdateDeviceMemorySourceComboBox()
        {
            ValueListItem selectedDeviceValueListItem = m_deviceTypeUltraComboEditor.SelectedItem;
            // With no device selected there is nothing to offer, so the selection is cleared and
            // the box disabled.
            if (selectedDeviceValueListItem == null || selectedDeviceValueListItem.DataValue == null)
            {
                _source.SelectedItem = null;
                _source.Enabled = false;
                return;
            }

            // Device-first mode always shows the entry at index 0, DeviceMemory, and locks the
            // box.
            if (!_interfaceToDeviceType)
            {
                _source.SelectedIndex = 0;
                _source.Enabled = false;
                return;
            }

            DeviceCommunicationType currentDeviceType = (DeviceCommunicationType)selectedDeviceValueListItem.DataValue;
            if (_automaticDeviceDetection.Checked)
            {
                // When automatic device detection is on, there is no indication which device is being connected.
                currentDeviceType = DeviceCommunicationType.Automatic;
            }

            // Example: if the device offers only DeviceMemory, that entry is selected and the box
            // is locked; with two sources the user may choose.
            IList<DeviceMemorySource> memorySources = DeviceCommunicationInfo.GetMemorySources(currentDeviceType);

            if (memorySources.Count == 0)
            {
                _source.SelectedItem = null;
                _source.Enabled = false;
                return;
            }

            // If no entry matches the single source, the selection and enabled state are left as
            // they were.
            if (memorySources.Count == 1)
            {
                foreach (ValueListItem memoryValueListItem in _source.Items)
                {
                    if ((DeviceMemorySource)memoryValueListItem.DataValue == memorySources[0])
                    {
                        _source.SelectedItem = memoryValueListItem;
                        _source.Enabled = false;
                    }
                }
                return;
            }
            
            // DeviceMemory is the default when nothing was selected before, so the first choice
            // lands on index 0.
            DeviceMemorySource prevSelected = DeviceMemorySource.DeviceMemory;
            if (_source.SelectedItem != null && _source.SelectedItem.DataValue != null)
                prevSelected = (DeviceMemorySource)_source.SelectedItem.DataValue;

            _source.Enabled = true;
            
            foreach (ValueListItem memoryValueListItem in _source.Items)
            {
                if ((DeviceMemorySource) memoryValueListItem.DataValue == prevSelected)
                {
                    _source.SelectedItem = memoryValueListItem;
                    return;
                }
            }

            // Reached only if the previous value is not among the items; falls back to the first
            // entry.
            _source.SelectedIndex = 0;
        }

        /// <summary>
        /// Reraised with this control as the sender and empty arguments, so subscribers never see
        /// which page changed.
        /// </summary>
        private void OnControlIsValidChanged(object sender, System.EventArgs eventArgs)
        {
            if (IsValidChanged != null)
                IsValidChanged(this, System.EventArgs.Empty);
        }

        #endregion
    }
}
