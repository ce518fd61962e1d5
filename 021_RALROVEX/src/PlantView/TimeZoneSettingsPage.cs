/*
 * Builds a settings page where the user picks how a device's time is handled: device time, or
 * another time zone from a list with optional manual summertime and wintertime start dates. The
 * constructor fills the zone list from the TimeZoneManager singleton and preselects the first
 * zero-offset zone. Initialize then checks the device option, disables the other option and
 * returns the control to its host. The two handlers enable the list, checkbox, pickers and labels
 * only where they apply. OnOK writes the choice into the device's CommunicationSetting and asks
 * the topology service to update the device, refreshing only on success.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DeviceAccessService;
using Jalvirio.Fdm.Common.Resources.DataManagement;
using Jalvirio.TimeZoneManager.TimeZoneHelper;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.Misc;
using RenbeTra.SmartFieldPackEditor.DateTimePack;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView
{
    /// <summary>
    /// Time zone settings page.
    /// </summary>
    public partial class TimeZoneSettingsPage : UserControl, ISettingsPageInfo
    {
        private readonly IDevice m_device;
        private readonly ITopologyService m_topologyService;

        #region Public Methods

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public TimeZoneSettingsPage(IDevice device, ITopologyService topologyService)
        {
            m_device = device;
            m_topologyService = topologyService;
            // The controls used below are created here, so the culture, format and caption
            // assignments must come after this call.
            InitializeComponent();

            //Display TimeZone-Items
            m_summertimePicker.CultureInfo = Jalvirio.Fdm.Common.BusinessEntities.Helper.DateTimeFormatter.RunningCulture;
            m_wintertimePicker.CultureInfo = Jalvirio.Fdm.Common.BusinessEntities.Helper.DateTimeFormatter.RunningCulture;
            // Replaces the designer's "g" format with the minute-precision format that OnOK relies
            // on when it stores the picker values.
            m_summertimePicker.CustomFormat = Jalvirio.Fdm.Common.BusinessEntities.Helper.DateTimeFormatter.MinuteTimestampFormat;
            m_wintertimePicker.CustomFormat = Jalvirio.Fdm.Common.BusinessEntities.Helper.DateTimeFormatter.MinuteTimestampFormat;

            // Replaces the placeholder captions set in the designer with resource strings.
            m_ultraGroupBox.Text = Resources.DataManagement.Resources.Str_TimeSetting;
            m_radioButtonDevice.Text = Resources.SharedUserInterface.Resources.Str_UseDeviceTime;
            m_radioButtonOther.Text = Resources.SharedUserInterface.Resources.Str_UseOtherTime;
            m_enableManual.Text = Resources.SharedUserInterface.Resources.Str_Manually;
            m_beginSummertimeLabel.Text = Resources.SharedUserInterface.Resources.Str_BeginSummertime;
            m_beginWintertimeLabel.Text = Resources.SharedUserInterface.Resources.Str_BeginWintertime;

            Jalvirio.TimeZoneManager.TimeZoneHelper.TimeZoneManager tzManager = Jalvirio.TimeZoneManager.TimeZoneHelper.TimeZoneManager.Instance;
            //Begin updating.
            m_timeZoneList.BeginUpdate();
            //Display all the time zones plus the remote time zone.
            int deviceTimeZoneIndex = -1;
            // Each zone object is the item's data value and its StandardName is the shown text.
            // List position follows enumeration order, and OnOK saves that position as the
            // device's TimeZone.
            foreach (var info in tzManager.TimeZoneInfos)
            {
                ValueListItem item = new ValueListItem(info, info.StandardName);
                int newItemIndex = m_timeZoneList.Items.Add(item);

                // Search for UTC time zone. This is the default configured time zone.
                if (deviceTimeZoneIndex == -1 && info.TimeZoneDiff == TimeSpan.Zero)
                {
                    // The -1 test keeps only the first zero-offset zone. If zones at positions 3
                    // and 7 both have a zero offset, position 3 is selected.
                    deviceTimeZoneIndex = newItemIndex;
                }
            }
            //End updating.
            m_timeZoneList.EndUpdate();

            // With no zero-offset zone, the first item is selected. An empty list is left with no
            // selection.
            if (deviceTimeZoneIndex != -1)
            {
                m_timeZoneList.SelectedIndex = deviceTimeZoneIndex;
            }
            else if (m_timeZoneList.Items.Count > 0)
            {
                m_timeZoneList.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Validates the current settings.
        /// </summary>
        /// <returns>True, if the settings are okay otherwise false.</returns>
        public bool ValidateSettings()
        {
            // No checks are made, so every state of the page is accepted.
            return true;
        }

        /// <summary>
        /// Initializes the page.
        /// </summary>
        /// <returns>The page.</returns>
        public Control Initialize()
        {
            //Check the correct radio button
            m_radioButtonDevice.Checked = true;
            // Checking the device option fires OnRadioButtonCheckedChanged, which disables the
            // list and checkbox. With the other option also disabled, those controls stay inactive
            // while this state lasts.
            m_radioButtonOther.Enabled = false;
            return this;
        }

        /// <summary>
        /// Apply changes in the page.
        /// </summary>
        public void OnOK()
        {
            if (m_radioButtonDevice.Checked)
            {
                // The time zone, manual flag and picker values are not written in this case.
                m_device.CommunicationSetting.TimeSetting = TimeSetting.TimeZoneUTC;
            }
            else if (m_radioButtonOther.Checked)
            {
                m_device.CommunicationSetting.TimeSetting = m_enableManual.Checked ? TimeSetting.TimeZoneManual : TimeSetting.TimeZoneAutomatic;
                // The selected list position is stored, not a zone object or identifier.
                m_device.CommunicationSetting.TimeZone = m_timeZoneList.SelectedIndex;
                //Manually
                if (m_enableManual.Checked)
                {
                    // The type test skips an unset picker value, so the stored BeginSummertime
                    // keeps its previous value.
                    if (m_summertimePicker.Value is DateTime)
                    {
                        // Special precision: Only minute timestamp is supported.
                        m_device.CommunicationSetting.BeginSummertime = (DateTime)m_summertimePicker.Value;
                    }
                    if (m_wintertimePicker.Value is DateTime)
                    {
                        // Special precision: Only minute timestamp is supported.
                        m_device.CommunicationSetting.BeginWintertime = (DateTime)m_wintertimePicker.Value;
                    }
                }
            }

            // Refresh runs only when UpdateDevice reports success.
            if (m_topologyService.UpdateDevice(m_device))
            {
                m_topologyService.Refresh();
            }
        }

        /// <summary>
        /// Show page specific help.
        /// </summary>
        public void OnHelp()
        {
        }

        /// <summary>
        /// Releases resources when dialog has been closed.
        /// </summary>
        public void OnDialogClosed()
        {
        }

        #endregion

        #region ISettingsPageInfo members

        /// <summary>
        /// Name of the page.
        /// </summary>
        public string PageName
        {
            // Uses the same resource string as the group box caption.
            get { return Resources.DataManagement.Resources.Str_TimeSetting; }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Checked new radio button.
        /// </summary>
        private void OnRadioButtonCheckedChanged(object sender, EventArgs e)
        {
            if (m_radioButtonDevice.Checked)
            {
                m_timeZoneList.Enabled = false;
                m_enableManual.Enabled = false;
            }
            else
            {
                m_timeZoneList.Enabled = true;
                m_enableManual.Enabled = true;
            }
            // The manual fields depend on both the radio choice and the checkbox. Leaving the
            // other option must therefore disable the pickers even when the checkbox does not
            // change.
            OnEnableManuallyCheckedChanged(this, EventArgs.Empty);
        }

        private void OnEnableManuallyCheckedChanged(object sender, EventArgs e)
        {
            // Both conditions must hold. A checked box under the device option still disables the
            // labels and pickers.
            if (m_enableManual.Checked && m_radioButtonOther.Checked)
            {
                m_beginSummertimeLabel.Enabled = true;
                m_beginWintertimeLabel.Enabled = true;
                m_summertimePicker.Enabled = true;
                m_wintertimePicker.Enabled = true;
            }
            else
            {
                m_beginSummertimeLabel.Enabled = false;
                m_beginWintertimeLabel.Enabled = false;
                m_summertimePicker.Enabled = false;
                m_wintertimePicker.Enabled = false;
            }
        }

        #endregion
    }
}
