/*
 * Lets the user edit a device's communication setting and, on OK, confirms the choice by running
 * device auto-detection before anything is saved. Initialize builds the DeviceSettingsControl and
 * must run before ValidateSettings or OnOK, because both read that control. OnOK subscribes to the
 * detection service's events, starts detection and pumps the message loop until
 * OnDetectionFinished clears the shared active flag. Only a detected setting whose device type and
 * serial number match is stored, saved through the topology service, written to the audit trail
 * when changed and announced through SettingChanged. Detection progress is passed on under one
 * progress id per OK press.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Automatic;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using AuditTrailResources = Jalvirio.Fdm.Common.Resources.AuditTrail.Resources;
using DataManagementResources = Jalvirio.Fdm.Common.Resources.DataManagement.Resources;
using Jalvirio.Fdm.Common.SharedUserInterfaces.Help;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    /// <summary>
    /// Implementation of <see cref="ISettingsPageInfo"/> for the <see cref="DeviceSettingsControl"/>.
    /// </summary>
    internal class DeviceSettingsPageInfo : ISettingsPageInfo, IDisposable
    {
        private readonly IDevice _device; // Device to edit

        private readonly ITopologyService _topologyService;
        private readonly IDatabaseService _databaseService;
        private readonly IDeviceAccessService _deviceAccessService;
        private DeviceSettingsControl _settingsControl; // Device specific settings control

        private readonly IAuditTrailService _auditTrailService;
        /// <summary>
        /// Set true by OnOK and cleared by OnDetectionFinished on each of its exit paths; OnOK's
        /// wait loop keeps spinning while this is true.
        /// </summary>
        private bool _deviceAutoDetectionIsActive;
        /// <summary>
        /// Stays null unless OnDetectionFinished accepted a detected setting for this device; OnOK
        /// saves only when it is non-null.
        /// </summary>
        private IOnlineCommunicationSetting _autoDetectedSetting;
        /// <summary>
        /// Identifies one detection run, so every relayed progress report and the final 100% report
        /// belong to the same progress display.
        /// </summary>
        private Guid _progressGuid;
        /// <summary>
        /// Taken from the current setting in Initialize for CDI types, then written onto the
        /// detected setting in OnOK so the data block survives the replacement.
        /// </summary>
        private string _lastDataBlock;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DeviceSettingsPageInfo(IDevice device, ITopologyService topologyService,
            IDeviceAccessService deviceAccessService, IDatabaseService databaseService, IAuditTrailService auditTrailService)
        {
            _databaseService = databaseService;
            _device = device;
            _topologyService = topologyService;
            _deviceAccessService = deviceAccessService;
            _auditTrailService = auditTrailService;
        }

        #region ISettingsPageInfo implementation

        /// <summary>
        /// Notifies subscribers about setting changes.
        /// </summary>
        public event EventHandler<EventArgs> SettingChanged;

        public event System.EventHandler<ProgressEventArgs> Progress;

        /// <summary>
        /// Device to edit.
        /// </summary>
        public IDevice Device
        {
            get { return _device; }
        }

        /// <summary>
        /// Validation of settings.
        /// </summary>
        public bool ValidateSettings()
        {
            // The conflict check runs only when the communication type itself changes; edits that
            // keep the same type skip it. When conflicts exist they are shown and validation
            // fails, whatever the control reports. Initialize must have run first, since the
            // control is read here.
            if(!_settingsControl.Setting.Equals(_device.CommunicationSetting) &&
                _settingsControl.Setting.CommunicationType != _device.CommunicationSetting.CommunicationType)
            {
                AutomaticEntityHelper automaticEntityHelper = AutomaticEntityHelper.Instance;
                if(automaticEntityHelper.ExistsExternTriggeredConflicts(_device, _databaseService))
                {
                    automaticEntityHelper.ShowExternTriggeredConflicts(_device, _databaseService);
                    return false;
                }
            }

            return _settingsControl.IsValid;
        }

        /// <summary>
        /// Initializes the settings.
        /// </summary>
        /// <returns>Editor control.</returns>
        public Control Initialize()
        {
            IOnlineCommunicationSetting setting = _device.CommunicationSetting;

            //If current communication type is usb, use specific usb type instead
            if(setting.DeviceCommunicationType == DeviceCommunicationType.UsbDevice)
            {
                switch(_device.SubtypeInfo)
                {
                    case SubDeviceType.Fv1Circuit8I4O:
                    case SubDeviceType.Fv3BlueFrameProType3:
                    case SubDeviceType.Fv3Relaybox:
                    case SubDeviceType.Fv3BlueFrameProType7:
                        setting = new OnlineCommunicationSetting(DeviceCommunicationType.Fv3UsbDevice);
                        break;
                    case SubDeviceType.Fv335WssModem:
                        setting = new OnlineCommunicationSetting(DeviceCommunicationType.Fv3RelayBoxExtension);
                        break;
                    case SubDeviceType.FvfaserRepeater:
                    case SubDeviceType.Fv3WssModemMkII:
                    case SubDeviceType.Fv3Csd:
                    case SubDeviceType.Fv3BlueFrameProType5:
                    case SubDeviceType.Fv3BlueFrameProType6:
                    case SubDeviceType.Fv3BlueFrameProType8:
                    case SubDeviceType.Fv3BlueFrameProType9:
                        setting = new OnlineCommunicationSetting(DeviceCommunicationType.ErrorHandlingModem);
                        break;
                    case SubDeviceType.Fv3Unset:
                        setting = new OnlineCommunicationSetting(DeviceCommunicationType.Fv3ModbusDevice);
                        break;
                }
            }

            _settingsControl = new DeviceSettingsControl();
            _settingsControl.Initialize(false, _deviceAccessService.DeviceDetection);
            _settingsControl.Setting = setting;

            // Lock device type for now
            _settingsControl.EnableDeviceTypeSelection = false;

            // Only CDI communication types carry a data block worth keeping for OnOK.
            if(DeviceCommunicationInfo.IsCdiCommunicationType(setting.CommunicationType))
            {
                _lastDataBlock = setting.DataBlock;
            }
            
            return _settingsControl;
        }

        /// <summary>
        /// OK button pressed, apply settings.
        /// </summary>
        public void OnOK()
        {
            // Returns without doing anything if Initialize never created the control.
            if(_settingsControl == null || _device == null)
            {
                return;
            }
            
            IOnlineCommunicationSetting newSetting = _settingsControl.Setting;

            // Cleared before each run so a result from an earlier OK press cannot be saved again.
            _deviceAutoDetectionIsActive = true;
            _autoDetectedSetting = null;

            IDeviceDetection deviceDetection = _deviceAccessService.DeviceDetection;
            // Both handlers are attached before detection starts so an early finish is not missed;
            // OnDetectionFinished detaches them again.
            deviceDetection.DetectionFinished += OnDetectionFinished;
            deviceDetection.Progress += OnDeviceDetectionProgress;
            deviceDetection.BeginDeviceAutoDetection(newSetting);

            _progressGuid = Guid.NewGuid();
            // Application.DoEvents keeps the dialog responsive and lets detection events reach the
            // UI thread; the loop wakes every 100 ms and ends only when OnDetectionFinished clears
            // the flag.
            while(_deviceAutoDetectionIsActive)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }

            // A last report at 100% under the same id closes the progress display, whatever the
            // outcome.
            OnDeviceDetectionProgress(this, new ProgressEventArgs(100, _progressGuid));

            // Null after a failed, unlicensed or mismatched detection: nothing is saved and
            // SettingChanged is not raised.
            if(_autoDetectedSetting != null)
            {
                var oldSetting = _device.CommunicationSetting;

                // Save the new setting in the device
                _device.CommunicationSetting = _autoDetectedSetting;

                if(DeviceCommunicationInfo.IsCdiCommunicationType(_autoDetectedSetting.CommunicationType))
                {
                    _device.CommunicationSetting.DataBlock = _lastDataBlock;
                }

                // If the update fails, the error is shown and the method returns without an audit
                // entry or SettingChanged, although the device object already holds the detected
                // setting.
                bool success = _topologyService.UpdateDevice(_device);
                if(!success)
                {
                    MessageBox.Show(_settingsControl, DataManagementResources.Str_ErrorUpdateDeviceMBox, DataManagementResources.Str_ErrorUpdateDeviceMBoxTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                    return;
                }
                else
                {
                    // An audit entry is written only when the detected setting differs from the
                    // old one, naming the device node and showing both settings in readable form.
                    if(!oldSetting.Equals(_autoDetectedSetting))
                    {
                        var node = _topologyService.GetDeviceNode(_device);
                        string message = String.Format(System.Globalization.CultureInfo.InvariantCulture, AuditTrailResources.OldAndNewSetting, node.Name,
                            oldSetting.HumanReadableSettings, _autoDetectedSetting.HumanReadableSettings);
                        _auditTrailService.CreateAuditTrailEventForDevice(AuditTrailEventType.ChangeCommunicationSettingManually, message, _device.DatabaseId);
                    }
                }

                // Copying the delegate first means a subscriber removed in between cannot leave a
                // null to invoke.
                EventHandler<EventArgs> handler = SettingChanged;
                if(handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Called after settings dialog has been closed.
        /// </summary>
        public void OnDialogClosed()
        {
        }

        /// <summary>
        /// Returns page name.
        /// </summary>
        public string PageName
        {
            get
            {
                return DataManagementResources.Str_CommunicationSettings;
            }
        }

        /// <summary>
        /// Shows help topic.
        /// </summary>
        public void OnHelp()
        {
            OnlineHelp.OpenHelp(null, OnlineHelpKey.DeviceInfoConfigureInterface);
        }

        #endregion

        #region Helper functions

        /// <summary>
        /// Standard dispose pattern: the control is disposed only on explicit disposal and only if
        /// the dialog has not already disposed it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(disposing)
            {
                //dispose of settings control if no one else has
                if(_settingsControl != null && !_settingsControl.IsDisposed)
                {
                    _settingsControl.Dispose();
                }
            }            
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Relays detection progress under this page's own id, in marquee mode, with a default
        /// search text when the detector sends none. Nothing happens when no one listens to
        /// Progress.
        /// </summary>
        private void OnDeviceDetectionProgress(object sender, ProgressEventArgs args)
        {
            EventHandler<ProgressEventArgs> handler = Progress;
            if(handler != null)
            {
                string info = String.IsNullOrEmpty(args.InformationText) ? DataManagementResources.Str_SearchDevice : args.InformationText;
                var progress = new ProgressEventArgs(args.Progress, _progressGuid) {EnableMarqueMode = true, InformationText = info};

                handler(this, progress);
            }
        }

        private void OnDetectionFinished(object sender, SerialDeviceAutoDetectionEventArgs args)
        {
            // Handlers are detached first, so every finished run leaves no subscriptions behind
            // for the next OK press.
            IDeviceDetection deviceDetection = _deviceAccessService.DeviceDetection;
            deviceDetection.DetectionFinished -= OnDetectionFinished;
            deviceDetection.Progress -= OnDeviceDetectionProgress;

            // Only the first detected setting is considered. It is accepted when its communication
            // type maps to the device's own type and the serial numbers are compatible; otherwise
            // control falls through to the messages below.
            if(args.State == DeviceDetectionState.DeviceFound && args.Settings.Count > 0)
            {
                IOnlineCommunicationSetting detectedSetting = args.Settings[0];
                IOnlineCommunicationSetting oldSetting = _device.CommunicationSetting;

                if(_device.DeviceType == DeviceTypeConversion.MapDeviceCommunicationType(
                        detectedSetting.DeviceCommunicationType) &&
                    CheckSerialNumbers(oldSetting.DeviceSerialNumber, detectedSetting.DeviceSerialNumber))
                {
                    _autoDetectedSetting = detectedSetting;
                    _deviceAutoDetectionIsActive = false;
                    return;
                }
            }

            // An unlicensed device gets its own message; every other outcome, including a found
            // but mismatched device, reports that the device was not found.
            if(args.State == DeviceDetectionState.DeviceFoundButNotLicensed)
            {
                MessageBox.Show(_settingsControl, DataManagementResources.Str_DeviceOnlySupportedInProfessionalVersionMBox,
                    DataManagementResources.Str_DeviceOnlySupportedInProfessionalVersionMBoxTitle, MessageBoxButtons.OK,
                    MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
                _deviceAutoDetectionIsActive = false;
                return;
            }

            MessageBox.Show(_settingsControl, DataManagementResources.Str_DeviceNotFound, DataManagementResources.Str_ErrorUpdateDeviceMBoxTitle,
                MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, 0);
            _deviceAutoDetectionIsActive = false;
        }

        /// <summary>
        /// Returns true when either serial number is null or empty, otherwise compares them trimmed
        /// and ignoring case. For example, "ab12 " against "AB12" gives true, "AB12" against "AB13"
        /// gives false, and null against "X" gives true.
        /// </summary>
        private static bool CheckSerialNumbers(string firstSerialNumber, string secondSerialNumber)
        {
            if(firstSerialNumber == null || firstSerialNumber.Length == 0)
            {
                return true;
            }

            if(secondSerialNumber == null || secondSerialNumber.Length == 0)
            {
                return true;
            }

            if(string.Compare(firstSerialNumber.Trim(), secondSerialNumber.Trim(), StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
