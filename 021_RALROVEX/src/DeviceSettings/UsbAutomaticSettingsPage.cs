/*
 * Lets the user pick a serial device attached through a USB adapter from a list filled by
 * automatic device detection. Activate starts a detection run through the injected
 * IDeviceDetection and subscribes to its progress and completion events. Progress text goes to a
 * label. On completion, the detected settings become list entries and a previously configured
 * device is reselected. The Setting setter only stores values, while the getter copies them into
 * the selected device's setting, so Setting should be assigned before detection finishes for the
 * saved device to be found again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.Resources.DeviceManagement;
using Infragistics.Win;
using Infragistics.Win.Misc;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    /// <summary>
    ///   This class implements the UI for automatic configuration of an serial
    ///   device connected via USB/RS232 adapter to the PC.
    /// </summary>
    [ToolboxItem(false)]
    internal class UsbAutomaticSettingsPage : UsbCdiSettingsPage
    {
        /// <summary>
        /// Detection service whose events this page is subscribed to only while a run is pending.
        /// </summary>
        private readonly IDeviceDetection _deviceDetection;
        /// <summary>
        /// The data block and the time fields below are copied from an assigned setting and written
        /// back into whichever detected device is selected when Setting is read.
        /// </summary>
        private string _dataBlock;
        private TimeSetting _timeSetting;
        private int _timeZone;
        private DateTime _beginSummertime;
        private DateTime _beginWintertime;
        /// <summary>
        /// Tag and serial number of the previously configured device, used only to reselect a
        /// matching entry when detection finishes.
        /// </summary>
        private string _deviceTag;
        private string _deviceSerialNumber;
        /// <summary>
        /// Set while a run is pending, so a repeated Activate neither starts a second run nor
        /// attaches the handlers twice.
        /// </summary>
        private bool _deviceDetectionInProgress;

        private IContainer components = null;
        private UltraLabel _progressLabel;

        public UsbAutomaticSettingsPage(IDeviceDetection deviceDetection)
        {
            InitializeComponent();
            _progressLabel.Text = string.Empty;
            _deviceDetection = deviceDetection;

            // Every selection change, including the programmatic ones made after detection, raises
            // SettingTypeChanged.
            m_deviceDropDownList.SelectionChanged += OnDeviceDropDownListSelectionChanged;
        }

        /// <summary>
        ///   Raised when the user selects another detected device.
        /// </summary>
        public event EventHandler<EventArgs> SettingTypeChanged;

        #region ISettingsPage Members

        public override Control Initialize()
        {
            return this;
        }

        public override void Activate()
        {
            // Each activation clears the list and starts a fresh detection run, unless one is
            // already pending.
            InitUsbDevices();
        }

        #endregion

        #region Implementation of ISettingPageOptions

        /// <summary>
        /// This property gets or sets the type of device, that shoul get configured.
        /// </summary>
        public override DeviceCommunicationType DeviceType { get; set; }

        public override bool SupportsAutomaticDeviceDetection
        {
            get { return true; }
        }

        /// <summary>
        ///   Property to define online communication settings for future readout.
        /// </summary>
        public override IOnlineCommunicationSetting Setting
        {
            get
            {
                if (m_deviceDropDownList.SelectedIndex == -1)
                {
                    // return empty setting for connected serial device, as user has not yet selected one in UI
                    return new OnlineCommunicationSetting(DeviceType);
                }

                // Entries added by detection carry a UsbDeviceEntry as DataValue, and other items
                // fall through to an empty setting.
                var selectedDevice = m_deviceDropDownList.SelectedItem.DataValue as UsbDeviceEntry;

                if (selectedDevice != null)
                {
                    // These assignments change the entry's own setting object, so the stored
                    // values stay on it after this getter returns.
                    selectedDevice.Setting.DataBlock = _dataBlock;
                    selectedDevice.Setting.TimeZone = _timeZone;
                    selectedDevice.Setting.TimeSetting = _timeSetting;
                    selectedDevice.Setting.BeginSummertime = _beginSummertime;
                    selectedDevice.Setting.BeginWintertime = _beginWintertime;

                    return selectedDevice.Setting;
                }

                return new OnlineCommunicationSetting(DeviceType);
            }

            set
            {
                // Nothing on screen changes here, because the tag and serial number take effect
                // only when the next detection run completes.
                _deviceTag = value.DeviceTag;
                _deviceSerialNumber = value.DeviceSerialNumber;
                _dataBlock = value.DataBlock;
                _timeZone = value.TimeZone;
                _timeSetting = value.TimeSetting;
                _beginSummertime = value.BeginSummertime;
                _beginWintertime = value.BeginWintertime;
            }
        }

        #endregion

        #region Methods

        private void InitUsbDevices()
        {
            try
            {
                if (!_deviceDetectionInProgress)
                {
                    _deviceDetectionInProgress = true;
                    // Clearing drops entries from earlier runs as well as the designer's
                    // placeholder items.
                    m_deviceDropDownList.Items.Clear();

                    const byte deviceAddress = 1;
                    // The detection is started with a fixed address and the UsbAutomatic
                    // communication type rather than with the stored setting.
                    IOnlineCommunicationSetting commSetting = new OnlineCommunicationSetting(deviceAddress, DeviceCommunicationType.UsbAutomatic, 1);

                    // Handlers are attached per run and detached in OnDetectionFinished, so they
                    // do not stack up across activations.
                    _deviceDetection.DetectionFinished += OnDetectionFinished;
                    _deviceDetection.Progress += OnDeviceDetectionProgress;
                    _deviceDetection.BeginDeviceAutoDetection(commSetting);
                }
            }
            catch (DeviceClientException e)
            {
                // A DeviceClientException from starting detection is only logged, and the list
                // stays empty.
                Logger.Error(e);
            }
        }

        #endregion

        private void OnDeviceDropDownListSelectionChanged(object sender, EventArgs e)
        {
            var eventHandler = SettingTypeChanged;
            if (eventHandler != null)
            {
                eventHandler.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnDetectionFinished(object sender, SerialDeviceAutoDetectionEventArgs args)
        {
            // Detaching and clearing the guard come first, so a new run can be started even when
            // this one failed.
            _deviceDetection.DetectionFinished -= OnDetectionFinished;
            _deviceDetection.Progress -= OnDeviceDetectionProgress;
            _deviceDetectionInProgress = false;
            
            // Any state other than Ok leaves the list empty, since it was cleared when the run
            // started, and disables it.
            if (args.State != DeviceDetectionState.Ok)
            {
                m_deviceDropDownList.Enabled = false;
                return;
            }

            foreach (var setting in args.Settings)
            {
                var entry = new UsbDeviceEntry(setting.DeviceTag, setting);
                m_deviceDropDownList.Items.Add(entry, entry.DeviceTag);
            }

            bool deviceFound = false;
            // Both tag and serial number must match, so for example a device with the same tag but
            // another serial number is not reselected and the first entry is chosen instead.
            if (!string.IsNullOrEmpty(_deviceTag) && !string.IsNullOrEmpty(_deviceSerialNumber))
            {
                foreach (Infragistics.Win.ValueListItem item in m_deviceDropDownList.Items)
                {
                    var entry = item.DataValue as UsbDeviceEntry;
                    if (entry != null && entry.DeviceTag == _deviceTag && entry.Setting.DeviceSerialNumber == _deviceSerialNumber)
                    {
                        m_deviceDropDownList.SelectedItem = item;
                        deviceFound = true;
                        break;
                    }
                }   
            }
            if (!deviceFound && m_deviceDropDownList.Items.Count > 0)
            {
                m_deviceDropDownList.SelectedIndex = 0;
            }

            // With one device found it is selected but the list is disabled, since there is
            // nothing to choose; with two or more the user can switch.
            m_deviceDropDownList.Enabled = m_deviceDropDownList.Items.Count > 1;
        }

        private void OnDeviceDetectionProgress(object sender, ProgressEventArgs args)
        {
            // Null information text clears the label instead of leaving old progress text.
            _progressLabel.Text = args.InformationText ?? string.Empty;
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer components are disposed before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ValueListItem valueListItem1 = new ValueListItem();
            ValueListItem valueListItem2 = new ValueListItem();
            this._progressLabel = new UltraLabel();
            ((ISupportInitialize)(this.m_deviceDropDownList)).BeginInit();
            this.SuspendLayout();
            // 
            // m_deviceDropDownList
            // 
            valueListItem1.DataValue = "ValueListItem0";
            valueListItem2.DisplayText = "";
            this.m_deviceDropDownList.Items.AddRange(new ValueListItem[] {
            valueListItem1,
            valueListItem2});
            this.m_deviceDropDownList.Text = "Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings.UsbCdiSettingsPage+UsbDeviceEntry";
            // 
            // _progressLabel
            // 
            this._progressLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this._progressLabel.Location = new Point(3, 65);
            this._progressLabel.Name = "_progressLabel";
            this._progressLabel.Size = new Size(266, 23);
            this._progressLabel.TabIndex = 1;
            this._progressLabel.Text = "PROGRESS_INFO";
            // 
            // UsbAutomaticSettingsPage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.Controls.Add(this._progressLabel);
            this.Name = "UsbAutomaticSettingsPage";
            this.Controls.SetChildIndex(this.m_deviceDropDownList, 0);
            this.Controls.SetChildIndex(this._progressLabel, 0);
            ((ISupportInitialize)(this.m_deviceDropDownList)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Nested type: UsbDeviceEntry

        /// <summary>
        ///   This class holds the essential information about an serial Device connected 
        ///   vi USB.
        /// </summary>
        private class UsbDeviceEntry
        {
            #region Constructors

            /// <summary>
            /// Pairs a detected setting with its device tag, which is also the text the list shows
            /// for the entry.
            /// </summary>
            public UsbDeviceEntry(string tag, IOnlineCommunicationSetting setting)
            {
                DeviceTag = tag;
                Setting = setting;
            }

            #endregion

            /// <summary>
            ///   Gets the device tag.
            /// </summary>
            /// <value>The device tag.</value>
            public string DeviceTag { get; private set; }

            /// <summary>
            ///   Gets the communication setting of the device.
            /// </summary>
            public IOnlineCommunicationSetting Setting { get; private set; }
        }

        #endregion
    }
}
