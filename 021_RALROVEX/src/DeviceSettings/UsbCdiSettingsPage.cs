/*
 * Settings page that lists attached CDI USB devices of one device type in a drop-down and converts
 * between the selected entry and an OnlineCommunicationSetting. Assigning DeviceType enumerates
 * the devices and refills the list, so it must happen before Setting is assigned: a later refill
 * clears the entry the Setting setter selected. The setter selects the entry whose tag and serial
 * number both match, adding one when that device is not attached, and caches the data block and
 * time values. The getter returns those cached values together with the selected tag and serial
 * number.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Jalvirio.Shared.Logging;
using Jalvirio.DeviceAccess.Connection.Shared.Detection;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using DeviceManagement = Jalvirio.Fdm.Common.Resources.DeviceManagement.Resources;
using Jalvirio.DeviceAccess.Connection.Shared.ErrorHandling;
using SharedUserInterface = Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.DeviceSettings
{
    [ToolboxItem(false)]
    internal partial class UsbCdiSettingsPage : UserControl, IOnlineSettingsPageInfo
    {
        #region Fields

        /// <summary>
        /// Drives both the device filter in InitUsbDevices and every setting the getter creates.
        /// </summary>
        private DeviceCommunicationType _deviceType;
        /// <summary>
        /// Cached from the Setting setter and passed through unchanged by the getter; the page has
        /// no controls for these values.
        /// </summary>
        private string _dataBlock;
        private TimeSetting _timeSetting;
        private int _timeZone;
        private DateTime _beginSummertime;
        private DateTime _beginWintertime;
        /// <summary>
        /// Receives the DeviceClientException errors raised while enumerating USB devices.
        /// </summary>
        protected readonly EventLogger Logger = EventLogger.Instance;

        #endregion

        #region private class UsbDeviceEntry
        /// <summary>
        /// Enthält die Identifikationsdaten des Gerätes
        /// </summary>
        private class UsbDeviceEntry
        {
            /// <summary>
            /// Initialisiert eine neue Instanz der <see cref="UsbDeviceEntry"/>-Klasse.
            /// </summary>
            /// <param name="tag">The tag.</param>
            /// <param name="serial">The serial.</param>
            public UsbDeviceEntry(string tag, string serial)
            {
                // Immutable pair stored as a drop-down item's DataValue; only the tag is shown as
                // text, so two devices with the same tag look alike and differ only by serial
                // number.
                DeviceTag = tag;
                SerialNumber = serial;
            }

            /// <summary>
            /// Gets the tag.
            /// </summary>
            /// <value>The tag.</value>
            public String DeviceTag { get; private set; }

            /// <summary>
            /// Gets the serial number.
            /// </summary>
            /// <value>The serial number.</value>
            public string SerialNumber { get; private set; }
        }
        #endregion


        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="UsbCdiSettingsPage"/>-Klasse.
        /// </summary>
        public UsbCdiSettingsPage()
        {
            // Replaces the designer label text with the localized resource string.
            InitializeComponent();
            //Localize
            m_tagLabel.Text = SharedUserInterface.Str_Device;
        }

        #region IOnlineSettingsPage Members

        /// <summary>
        /// Erzeugt und liefert das Usercontrol für die Dialogseite.
        /// </summary>
        /// <returns></returns>
        public virtual Control Initialize()
        {
            // The page itself is the dialog control, so no separate control is created.
            return this;
        }

        /// <summary>
        /// Aktiviert die Usercontrol für die Dialogseite.
        /// </summary>
        public virtual void Activate()
        {
        }

        /// <summary>
        /// Liefert den Namen der Seite, der im Navigationsframework nach System.Windows.Forms.TabPage.Text weitergeleitet wird.
        /// </summary>
        public string PageText
        {
            get
            {
                // Localized resource text used as the page title.
                return DeviceManagement.Str_UsbSettings;
            }
        }

        #endregion

        #region IOnlineSettingsPageOptions Members

        public virtual DeviceCommunicationType DeviceType
        {
            get
            {
                return _deviceType;
            }
            set
            {
                _deviceType = value;
                // Refilling on every assignment discards the current selection, including one made
                // by the Setting setter.
                InitUsbDevices();
            }
        }

        public virtual bool SupportsAutomaticDeviceDetection
        {
            get
            {
                // Always true here; derived classes can override it because it is virtual.
                return true;
            }
        }

        public virtual IOnlineCommunicationSetting Setting
        {
            get
            {
                // With nothing selected, for example an empty list, the result holds only the
                // device type, without data block or time values.
                if(m_deviceDropDownList.SelectedIndex == -1)
                    return new OnlineCommunicationSetting(_deviceType);
                
                // Items whose DataValue is not a UsbDeviceEntry fall through to the same bare
                // setting.
                var entry = m_deviceDropDownList.SelectedItem.DataValue as UsbDeviceEntry;
                if (entry != null)
                {
                    IOnlineCommunicationSetting result = new OnlineCommunicationSetting(entry.DeviceTag, entry.SerialNumber, _deviceType, _dataBlock);
                    // Copies the cached time values so they round-trip through this page
                    // unchanged.
                    result.TimeZone = _timeZone;
                    result.TimeSetting = _timeSetting;
                    result.BeginSummertime = _beginSummertime;
                    result.BeginWintertime = _beginWintertime;
                    return result;
                }
                return new OnlineCommunicationSetting(_deviceType);
            }
            set
            {
                string deviceTag = value.DeviceTag;
                string deviceSerialNumber = value.DeviceSerialNumber;
                _dataBlock = value.DataBlock;
                _timeZone = value.TimeZone;
                _timeSetting = value.TimeSetting;
                _beginSummertime = value.BeginSummertime;
                _beginWintertime = value.BeginWintertime;

                bool deviceFound = false;

                // An item matches only when both tag and serial number are equal; the first match
                // is selected and the search stops.
                foreach (var item in m_deviceDropDownList.Items)
                {
                    var entry = item.DataValue as UsbDeviceEntry;
                    if (entry != null && entry.DeviceTag == deviceTag && entry.SerialNumber == deviceSerialNumber)
                    {
                        m_deviceDropDownList.SelectedItem = item;
                        deviceFound = true;
                        break;
                    }
                }

                // A saved device that is not attached is added as a new entry and selected, so a
                // later read of Setting still returns its tag and serial number; e.g. with nothing
                // plugged in, the list gains exactly this one item.
                if (!deviceFound)
                {
                    //Add not physically supported device
                    var entry = new UsbDeviceEntry(deviceTag, deviceSerialNumber);
                    var newItem = m_deviceDropDownList.Items.Add(entry, entry.DeviceTag);
                    m_deviceDropDownList.SelectedItem = newItem;
                }
            }
        }

        #endregion

        private void InitUsbDevices()
        {
            try
            {
                var usbBrowser = new USBDeviceBrowser();
                // Enumeration runs before the list is cleared, so a DeviceClientException here
                // leaves the previous entries in place; other exception types are not caught.
                var devices = usbBrowser.GetAllDevices(USBDeviceProtocol.CDI);

                m_deviceDropDownList.Items.Clear();

                foreach (var device in devices)
                {
                    // Each device's type and subtype are mapped to a communication type and
                    // compared with the DeviceType property; devices that do not match are
                    // skipped.
                    var deviceType = DeviceTypeConversion.MapDeviceCommunicationType(device.DeviceType, device.DeviceSubType);
                    if(deviceType == DeviceType)
                    {
                        var entry = new UsbDeviceEntry(device.Tag, device.Serial);
                        m_deviceDropDownList.Items.Add(entry, entry.DeviceTag);
                    }
                }


                // Preselects the first match so the getter has an entry; with no match nothing is
                // selected and the getter returns the bare setting.
                if (m_deviceDropDownList.Items.Count > 0)
                {
                    m_deviceDropDownList.SelectedIndex = 0;
                }
            }
            catch (DeviceClientException ex)
            {
                // The error is only logged; the page keeps whatever list it had before the call.
                Logger.Error(ex);
            }
        }
    }
}
