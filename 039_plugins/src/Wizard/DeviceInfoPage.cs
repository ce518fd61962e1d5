/*
 * Drives the wizard page that finds a connected device, reads its identity and, for memory cards
 * held in the device, lists card files to pick. Activate clears state, subscribes to the device
 * access service and starts auto-detection. When detection finishes, the first found connection
 * setting is stored and a background thread starts an information read tagged with a fresh user
 * identifier. The result event fills the labels, checks licensing and loads matching database
 * devices into the assignment drop-down. Card contents arrive through a second event. Deactivate
 * unsubscribes and writes the chosen assignment back into the shared wizard state.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Interfaces.OptionService;
using Jalvirio.Fdm.Common.Interfaces.Wizard;
using Jalvirio.Fdm.Common.SharedUserInterfaces.WarningsDialog;
using Jalvirio.Shared.Logging;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Resources = Jalvirio.Fdm.Common.Resources.DataManagement.Resources;
using ImportResources = Jalvirio.Fdm.Common.Resources.Import.Resources;
using DocumentationResources = Jalvirio.Fdm.Common.Resources.DeviceManagement.Resources;
using PropertiesResources = Jalvirio.Fdm.Plugin.ReadDataOnline.Properties.Resources;

namespace Jalvirio.Fdm.Plugin.ReadDataOnline.Wizard
{
    [ToolboxItem(false)]
    internal partial class DeviceInfoPage : UserControl, IWizardPage
    {
        /// <summary>
        /// Wizard state shared with the other pages; this page reads the memory source and
        /// connection setting from it and writes the device tag, user identifier, selected card
        /// files and assignment choice into it.
        /// </summary>
        private readonly ReadFromInterfaceWizardState _wizardState;
        private readonly IToolBarItemCollection _toolBarItems = new ToolBarItemCollection();
        private readonly EventLogger _logger = EventLogger.Instance;
        /// <summary>
        /// Set only after a successful, licence-supported information read; IsValid returns false
        /// until then.
        /// </summary>
        private bool _deviceIdentificationSuccessfulFinished;
        /// <summary>
        /// True between StartDeviceAutoDetection and OnDetectionFinished, so CloseRequested knows
        /// whether a running detection must be cancelled.
        /// </summary>
        private bool _deviceAutoDetectionIsActive;
        /// <summary>
        /// Separate error texts for the device read and the card read; UpdateErrorLabel joins them
        /// into one label.
        /// </summary>
        private string _errorDeviceInformation;
        private string _errorMemoryCard;
        /// <summary>
        /// While true, UpdateErrorLabel leaves the label alone, so device errors are not shown
        /// before the card result arrives; marked volatile because it is written from event
        /// handlers.
        /// </summary>
        private volatile bool _memoryCardReadoutInProgress;

        public DeviceInfoPage(ReadFromInterfaceWizardState wizardState)
        {
            InitializeComponent();
            label1.Text = Resources.Str_DeviceTag;
            label2.Text = Resources.Str_DeviceType;
            label3.Text = Resources.Str_DeviceSerialNumber;
            m_deviceGroupBox.Text = Resources.Str_Device;

            _deviceAssignmentCheckEditor.Text = Resources.ShowDeviceAssignmentColumn;

            _wizardState = wizardState;
        }

        #region IWizardPage Members

        public event EventHandler<PageStateChangedEventArgs> PageStateChanged;

        /// <summary>
        /// Every activation starts from a clean state, whatever an earlier visit left behind, and
        /// then starts detection anew.
        /// </summary>
        public void Activate(ICollection<IDefaultButton> defaultButtons, bool forward)
        {
            ClearDeviceInformationLabel();
            m_errorInfoLabel.Text = string.Empty;
            _memoryCardReadoutInProgress = false;
            _deviceAutoDetectionIsActive = false;
            _deviceIdentificationSuccessfulFinished = false;
            _wizardState.ClearMemoryCardFiles();
            // Also resets DuplicateDeviceBehavior, NewDeviceName and ExistingDeviceDatabaseId,
            // because SaveDeviceAssignments does not clear these values itself.
            ResetDeviceAssignments();

            // These subscriptions stay in place until Deactivate removes them; both handlers then
            // see results from any request, which is why OnDeviceInformationRead filters by user
            // identifier.
            _wizardState.DeviceAccessService.DeviceInformationRead += OnDeviceInformationRead;
            _wizardState.DeviceAccessService.MemoryCardReaded += OnMemoryCardRead;

            if (_wizardState.DeviceMemorySource != null)
            {
                var deviceMemorySource = _wizardState.DeviceMemorySource.Value;
                var isDeviceMemoryCardMode = deviceMemorySource == DeviceMemorySource.MemoryCardInDevice;
                _memoryCardContentControl.Visible = isDeviceMemoryCardMode;
                
                // initialize with null so no nodes gets pre-selected, we don't want to read the content yet
                _memoryCardContentControl.Initialize(null);
                // In card mode the error label stays frozen from here until OnMemoryCardRead
                // clears the flag.
                _memoryCardReadoutInProgress = isDeviceMemoryCardMode;
            }

            var userAdmin = _wizardState.AccessControlService.UserAdministrationSettings;
            if (_wizardState.AccessControlService.IsUserAdministrationEnabled && userAdmin != null)
            {
                // The assignment check box is hidden only when user administration is enabled,
                // settings exist and Fda21Enabled is set; otherwise it keeps its designer
                // visibility.
                _deviceAssignmentCheckEditor.Visible = !userAdmin.Fda21Enabled;
            }

            // Detection runs asynchronously; the rest of the flow continues in
            // OnDetectionFinished.
            StartDeviceAutoDetection();
        }

        public void Deactivate()
        {
            // Must mirror the subscriptions made in Activate, or a later activation would add a
            // second handler and every result would be handled twice.
            _wizardState.DeviceAccessService.DeviceInformationRead -= OnDeviceInformationRead;
            _wizardState.DeviceAccessService.MemoryCardReaded -= OnMemoryCardRead;
            
            // Copies the assignment choice into the wizard state for later pages.
            SaveDeviceAssignments();
        }

        /// <summary>
        /// Reading this property has a side effect: in card mode it replaces the wizard state's
        /// card file list with the control's current selection, and the page is valid only if at
        /// least one file is selected.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (!_deviceIdentificationSuccessfulFinished)
                    return false;

                if (_wizardState.DeviceMemorySource != null)
                {
                    if (_wizardState.DeviceMemorySource.Value == DeviceMemorySource.MemoryCardInDevice)
                    {
                        // Cleared first so that repeated reads do not add the same files again.
                        _wizardState.ClearMemoryCardFiles();

                        var memoryCardFiles = _memoryCardContentControl.SelectedFiles;
                        _wizardState.AddMemoryCardFiles(memoryCardFiles);
                        return memoryCardFiles.Count > 0;
                    }
                }
                return true;
            }
        }

        public string HeaderString
        {
            get { return Resources.Str_DeviceInformation; }
        }

        public UserControl Page
        {
            get { return this; }
        }

        public IToolBarItemCollection ToolBarItems
        {
            get { return _toolBarItems; }
        }

        /// <summary>
        /// Never blocks closing; it only stops a running auto-detection so that no detection events
        /// arrive after the page is gone.
        /// </summary>
        public bool CloseRequested(bool isForced)
        {
            if (_deviceAutoDetectionIsActive)
            {
                IDeviceDetection deviceDetection = _wizardState.DeviceAccessService.DeviceDetection;
                deviceDetection.Cancel();
                _deviceAutoDetectionIsActive = false;
            }
            return true;
        }

        #endregion

        private void OnDeviceInformationRead(object sender, DeviceInformationEventArgs args)
        {
            // Skips results from earlier or other requests; each read creates a new identifier in
            // ReadDeviceInformationThread, so only the latest request matches.
            if (_wizardState.UserIdentifier != args.UserIdentifier)
            {
                return;
            }

            // Each of the four failure statuses shows the service's message, or a resource text if
            // that message is empty, and resets the labels to dashes.
            switch(args.Status)
            {
                case ReadDeviceInfoStatus.InvalidConnectionSettings:
                    _errorDeviceInformation = string.IsNullOrEmpty(args.ErrorMessage) ? Resources.Str_InvalidSettings : args.ErrorMessage;
                    UpdateErrorLabel();
                    ClearDeviceInformationLabel();
                    break;

                case ReadDeviceInfoStatus.NoDeviceFound:
                    _errorDeviceInformation = string.IsNullOrEmpty(args.ErrorMessage) ? Resources.Str_DeviceNotFound : args.ErrorMessage;
                    UpdateErrorLabel();
                    ClearDeviceInformationLabel();
                    break;

                case ReadDeviceInfoStatus.Canceled:
                    _errorDeviceInformation = string.IsNullOrEmpty(args.ErrorMessage) ? Resources.Str_Canceled : args.ErrorMessage;
                    UpdateErrorLabel();
                    ClearDeviceInformationLabel();
                    break;

                case ReadDeviceInfoStatus.Error:
                    _errorDeviceInformation = string.IsNullOrEmpty(args.ErrorMessage) ? Resources.Str_ReadError : args.ErrorMessage;
                    UpdateErrorLabel();
                    ClearDeviceInformationLabel();
                    break;

                // Any other status counts as success, but the data is used only after the
                // whitelist and licence checks pass.
                default:
                    const string messageFormat = "Firmware update warning message was displayed for device '{0}'.";
                    if (DeviceSupportedByLicense(args))
                    {
                        // _errorDeviceInformation was emptied by StartReadDeviceInformation and no
                        // failure path ran, so this shows at most the card error.
                        UpdateErrorLabel();
                        m_labelTag.Text = args.Tag;
                        _wizardState.DeviceTag = args.Tag;
                        m_labelSerialNumber.Text = args.SerialNumber;
                        m_labelDeviceType.Text = TranslationHelper.GetDeviceTypeName(args.DeviceType, args.DeviceSubType, string.Empty);
                        InitializeDeviceAssignments(args);
                        _deviceIdentificationSuccessfulFinished = true;

                        var optionService = _wizardState.OptionService;
                        // The prompt appears only if a newer firmware exists and the option
                        // service still allows the warning.
                        if (DeviceUpdateChecker.IsUpdateAvailable(args.DeviceType, args.ProgramName, args.Version) && optionService.ShowFirmwareWarning)
                        {
                            var dlg = new FirmwareUpdatePrompt(optionService, new StringCollection { args.Tag });
                            dlg.ShowDialog(this);

                            var msg = string.Format(CultureInfo.InvariantCulture, messageFormat, args.Tag);
                            _logger.Warn(msg);

                            var auditTrailService = _wizardState.AuditTrailService;
                            auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.FirmwareUpdateWarningDisplayed, args.Tag);
                            // The prompt receives the option service and may switch the warning
                            // off; if it did, a second audit event records that.
                            if (!optionService.ShowFirmwareWarning)
                            {
                                auditTrailService.CreateAuditTrailEvent(AuditTrailEventType.FirmwareUpdateWarningDisabled);
                            }
                        }

                        // Lets the wizard read IsValid again, which now passes the identification
                        // check.
                        FirePageStateChanged();
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns false and sets the error text when the device type and manufacturer are not
        /// whitelisted, or when the current licence gives the type AttributeNotSelectable access.
        /// </summary>
        private bool DeviceSupportedByLicense(DeviceInformationEventArgs args)
        {
            if (!DeviceLicenseInfo.IsDeviceSupportedByWhitelist(args.DeviceType, args.ManufacturerId))
            {
                _errorDeviceInformation = ImportResources.Str_DeviceNotSupported;
                UpdateErrorLabel();
                ClearDeviceInformationLabel();
                return false;
            }

            var currentLicense = _wizardState.AccessControlService.Licensing.CurrentLicense;
            
            // In this case the labels still show the device, but identification does not count as
            // finished, so the page stays invalid.
            if (DeviceLicenseInfo.DeviceAccessLevel(currentLicense, args.DeviceType) == AccessLevel.AttributeNotSelectable)
            {
                _errorDeviceInformation = Resources.Str_DeviceOnlySupportedInProfessionalVersionMBox;
                UpdateErrorLabel();
                m_labelTag.Text = args.Tag;
                _wizardState.DeviceTag = args.Tag;
                m_labelSerialNumber.Text = args.SerialNumber;
                m_labelDeviceType.Text = TranslationHelper.GetDeviceTypeName(args.DeviceType, args.DeviceSubType, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handlers are removed first so the next StartDeviceAutoDetection does not register them
        /// twice.
        /// </summary>
        private void OnDetectionFinished(object sender, SerialDeviceAutoDetectionEventArgs args)
        {
            _deviceAutoDetectionIsActive = false;
            var deviceDetection = _wizardState.DeviceAccessService.DeviceDetection;
            deviceDetection.DetectionFinished -= OnDetectionFinished;
            deviceDetection.Progress -= OnDeviceDetectionProgress;

            // Only the first found setting is used; with zero settings, even a Finished state
            // falls through to the not-found message.
            if (args.State == DeviceDetectionState.Finished && args.Settings.Count > 0)
            {
                _wizardState.OnlineCommunicationSetting = args.Settings[0];
                m_errorInfoLabel.Text = string.Empty;
                
                StartReadDeviceInformation();
                return;
            }

            if (args.State == DeviceDetectionState.LicenseViolation)
            {
                m_errorInfoLabel.Text = Resources.Str_DeviceOnlySupportedInProfessionalVersionMBox;
                m_errorInfoLabel.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                m_errorInfoLabel.Text = Resources.Str_DeviceNotFound;
                m_errorInfoLabel.ForeColor = System.Drawing.Color.Red;
            }
            // The first argument is false, matching the invalid state; the meaning of the two
            // further flags is not visible here.
            if (PageStateChanged != null)
            {
                PageStateChanged(this, new PageStateChangedEventArgs(false, true, true));
            }
        }

        /// <summary>
        /// Any error code other than the two handled ones counts as success and clears the card
        /// error.
        /// </summary>
        private void OnMemoryCardRead(object sender, MemoryCardContentEventArgs args)
        {
            _memoryCardReadoutInProgress = false;
            switch (args.ErrorCode)
            {
                case MemoryCardReadErrorCode.SdCardNotLocked:
                    _errorMemoryCard = DocumentationResources.Str_ErrorSdCardNotLocked;
                    break;

                case MemoryCardReadErrorCode.SdCardNotAvailableOrReady:
                    _errorMemoryCard = DocumentationResources.Str_ErrorSdCardNotFound;
                    break;

                default:
                    _errorMemoryCard = string.Empty;
                    break;
            }
            UpdateErrorLabel();

            // Fills the tree with the folders read from the card, now that the readout has ended;
            // until this point it was initialized empty in Activate.
            _memoryCardContentControl.Initialize(args.Folders);
        }

        /// <summary>
        /// A change in the file selection can change IsValid, so the wizard must be told again.
        /// </summary>
        private void OnMemoryCardSelectionChanged(object sender, System.EventArgs e)
        {
            FirePageStateChanged();
        }

        private void OnDeviceDetectionProgress(object sender, ProgressEventArgs e)
        {
            m_errorInfoLabel.Text = e.InformationText ?? string.Empty;
            m_errorInfoLabel.ForeColor = System.Drawing.Color.Black;
        }

        /// <summary>
        /// The drop-down for choosing an existing device is shown only while assignment is checked.
        /// </summary>
        private void DeviceAssignmentCheckEditorOnCheckedChanged(object sender, System.EventArgs e)
        {
            _assignedDeviceDropDown.Visible = _deviceAssignmentCheckEditor.Checked;
        }

        /// <summary>
        /// With no matching row the text names a new device: an icon marks it, empty text falls
        /// back to the device tag, and text over 255 characters is cut, so a 300-character name
        /// keeps its first 255 characters.
        /// </summary>
        private void AssignedDeviceDropDownOnTextChanged(object sender, System.EventArgs e)
        {
            UltraGridRow selectedRow = _assignedDeviceDropDown.SelectedRow;
            if (selectedRow == null)
            {
                _assignedDeviceDropDown.Appearance.Image = PropertiesResources.newdevice;
                if (string.IsNullOrEmpty(_assignedDeviceDropDown.Text))
                {
                    _assignedDeviceDropDown.Text = m_labelTag.Text;
                }

                if (!string.IsNullOrEmpty(_assignedDeviceDropDown.Text) && _assignedDeviceDropDown.Text.Length > 255)
                {
                    _assignedDeviceDropDown.Text = _assignedDeviceDropDown.Text.Substring(0, 255);
                }
            }
            else
            {
                _assignedDeviceDropDown.Appearance.ResetImage();
            }
        }

        /// <summary>
        /// Any connection held for an earlier identifier is released before a new detection starts.
        /// </summary>
        private void StartDeviceAutoDetection()
        {
            if (_wizardState.UserIdentifier != Guid.Empty)
            {
                _wizardState.DeviceAccessService.RemoveUser(_wizardState.UserIdentifier);
            }
            _errorDeviceInformation = string.Empty;
            m_errorInfoLabel.Text = Resources.Str_SearchDevice;
            m_errorInfoLabel.ForeColor = System.Drawing.Color.Black;
            _deviceAutoDetectionIsActive = true;

            IDeviceDetection deviceDetection = _wizardState.DeviceAccessService.DeviceDetection;
            deviceDetection.DetectionFinished += OnDetectionFinished;
            deviceDetection.Progress += OnDeviceDetectionProgress;

            IOnlineCommunicationSetting onlineCommunicationSetting = _wizardState.OnlineCommunicationSetting;
            deviceDetection.BeginDeviceAutoDetection(onlineCommunicationSetting);
        }

        /// <summary>
        /// The read is started on a separate thread that copies the UI cultures, so texts and
        /// formats produced there match the user's language.
        /// </summary>
        private void StartReadDeviceInformation()
        {
            _errorDeviceInformation = string.Empty;
            _errorMemoryCard = string.Empty;
            m_errorInfoLabel.Text =  Resources.Str_ReadingDeviceInfo;
            m_errorInfoLabel.ForeColor = System.Drawing.Color.Black;

            ThreadStart start = ReadDeviceInformationThread;
            var thread = new Thread(start)
            {
                CurrentCulture = CultureInfo.CurrentCulture,
                CurrentUICulture = CultureInfo.CurrentUICulture,
                Name = "ReadDeviceInformation"
            };
            thread.Start();
        }

        /// <summary>
        /// The old identifier is removed before a new one is created; only results with the new
        /// value pass the filter in OnDeviceInformationRead.
        /// </summary>
        private void ReadDeviceInformationThread()
        {
            if (_wizardState.UserIdentifier != Guid.Empty)
            {
                _wizardState.DeviceAccessService.RemoveUser(_wizardState.UserIdentifier);
            }
            _wizardState.UserIdentifier = Guid.NewGuid();

            // Without a memory source in the wizard state, the read uses DeviceInfoFile.
            var deviceMemorySource = DeviceMemorySource.DeviceInfoFile;
            if (_wizardState.DeviceMemorySource != null)
            {
                deviceMemorySource = _wizardState.DeviceMemorySource.Value;
            }

            _wizardState.DeviceAccessService.BeginReadDeviceInformationHoldConnection(_wizardState.OnlineCommunicationSetting, _wizardState.UserIdentifier, deviceMemorySource);
            // The method returns at once; results come back through the DeviceInformationRead and
            // MemoryCardReaded events.
            return;
        }

        private void ClearDeviceInformationLabel()
        {
            m_labelTag.Text = "-";
            m_labelSerialNumber.Text = "-";
            m_labelDeviceType.Text = "-";
        }

        /// <summary>
        /// For example, device error "A" and card error "B" give "A", a line break and "B"; with no
        /// device error and card error "B" the label starts with a line break.
        /// </summary>
        private void UpdateErrorLabel()
        {
            if (_memoryCardReadoutInProgress)
                return;

            var text = _errorDeviceInformation ?? string.Empty;
            if (!string.IsNullOrEmpty(_errorMemoryCard))
                text += "\n" + _errorMemoryCard;

            m_errorInfoLabel.Text = text;
        }

        /// <summary>
        /// Evaluates IsValid, so in card mode it also refreshes the selected files in the wizard
        /// state.
        /// </summary>
        private void FirePageStateChanged()
        {
            if (PageStateChanged != null)
            {
                PageStateChanged(this, new PageStateChangedEventArgs(IsValid));
            }
        }

        /// <summary>
        /// Disables assignment until a device is identified and restores the default choice of
        /// always creating a new device.
        /// </summary>
        private void ResetDeviceAssignments()
        {
            _deviceAssignmentCheckEditor.Checked = false;
            _deviceAssignmentCheckEditor.Enabled = false;

            _assignedDeviceDropDown.DataSource = null;
            _assignedDeviceDropDown.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;

            _wizardState.DuplicateDeviceBehavior = DuplicateDeviceBehavior.AlwaysCreate;
            _wizardState.NewDeviceName = null;
            _wizardState.ExistingDeviceDatabaseId = null;
        }

        /// <summary>
        /// Looks up database devices that match the read identity and offers those that have a node
        /// in the plant topology.
        /// </summary>
        private void InitializeDeviceAssignments(DeviceInformationEventArgs args)
        {
            _deviceAssignmentCheckEditor.Enabled = true;

            var device = new DeviceInfo
            {
                Name = args.Tag,
                SerialNumber = args.SerialNumber,
                DeviceType = args.DeviceType,
                Subtype = args.DeviceSubType,
                ManufacturerIdent = args.ManufacturerId
            };
            var items = new List<ExistingDevice>();
            try
            {
                // A failed lookup is logged and leaves the list empty, so the page still works and
                // offers only a new device.
                var devices = _wizardState.DatabaseService.StructuralDatabaseLayer.GetDevices(device);

                var deviceList = devices.Results;
                if (deviceList != null)
                {
                    foreach (var dbDevice in deviceList)
                    {
                        var plantNode = _wizardState.TopologyService.GetDeviceNode(dbDevice);
                        if (plantNode != null)
                        {
                            var existingDevice = new ExistingDevice(dbDevice, plantNode);
                            // Inserting at the front reverses the database order; for results A,
                            // B, C the list is C, B, A and C gets preselected.
                            items.Insert(0, existingDevice);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, "Cannot determine existing devices in the database.");
            }

            _assignedDeviceDropDown.DataSource = new BindingList<ExistingDevice>(items);
            // The column indexes follow the order of ExistingDevice's visible properties: Name,
            // StartTime and StopTime; Device is hidden by its Browsable attribute.
            _assignedDeviceDropDown.DisplayLayout.Bands[0].Columns[0].Header.Caption = Resources.Str_Tag;
            _assignedDeviceDropDown.DisplayLayout.Bands[0].Columns[1].Header.Caption = Resources.Str_BeginTime;
            _assignedDeviceDropDown.DisplayLayout.Bands[0].Columns[2].Header.Caption = Resources.Str_EndTime;
            _assignedDeviceDropDown.DisplayLayout.PerformAutoResizeColumns(true, PerformAutoSizeType.VisibleRows);

            // With matches the first row is preselected and the drop button appears; without
            // matches the tag becomes the proposed new device name.
            if (_assignedDeviceDropDown.Rows.Count > 0)
            {
                _assignedDeviceDropDown.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
                _assignedDeviceDropDown.SelectedRow = _assignedDeviceDropDown.Rows[0];
            }
            else
            {
                _assignedDeviceDropDown.Text = args.Tag;
            }
        }

        /// <summary>
        /// One drop-down row: the node's name plus its time range as text, keeping the database
        /// device for SaveDeviceAssignments.
        /// </summary>
        private class ExistingDevice
        {
            public ExistingDevice(IDevice device, IPlantNode plantNode)
            {
                Device = device;
                Name = plantNode.Name;
                // A node without a range shows empty start and stop times.
                if (plantNode.Range != null)
                {
                    StartTime = DateTimeFormatter.DateTimeFullString(plantNode.Range.StartTime); 
                    StopTime = DateTimeFormatter.DateTimeFullString(plantNode.Range.StopTime);
                }
                else
                {
                    StartTime = string.Empty;
                    StopTime = string.Empty;
                }
            }

            public string Name { get; private set; }

            public string StartTime { get; private set; }

            public string StopTime { get; private set; }

            [Browsable(false)]
            public IDevice Device { get; private set; }

            /// <summary>
            /// Returns the node name, which is what the drop-down shows as the text of the selected
            /// row.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// Unchecked assignment keeps AlwaysCreate; checked with typed text switches to AddNewNode
        /// under that name; checked with a selected row stores the device's database id.
        /// </summary>
        private void SaveDeviceAssignments()
        {
            _wizardState.DuplicateDeviceBehavior = DuplicateDeviceBehavior.AlwaysCreate;

            if (_deviceAssignmentCheckEditor.Checked)
            {
                var selectedRow = _assignedDeviceDropDown.SelectedRow;
                if (selectedRow == null)
                {
                    _wizardState.DuplicateDeviceBehavior = DuplicateDeviceBehavior.AddNewNode;
                    _wizardState.NewDeviceName = _assignedDeviceDropDown.Text;
                }
                else
                {
                    var selection = (ExistingDevice) selectedRow.ListObject;
                    _wizardState.DuplicateDeviceBehavior = DuplicateDeviceBehavior.AlwaysCreate;
                    _wizardState.ExistingDeviceDatabaseId = selection.Device.DatabaseId;
                }
            }
        }
    }
}
