/*
 * Wizard page that lets the user choose how often a bar graph's device data updates, reading and
 * writing the choice on the chart set-up state passed to the constructor. The constructor builds
 * the combo box list once. LoadSetUp then copies the state's current rate into the selection, and
 * SaveSetUp copies the selection back. Each list item carries a DeviceUpdateRateType value as its
 * data, so the round trip goes through the enum member's name.
 */
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Plugin.Visualization.Wizard.ChannelSetUp;
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Resources.Visualization;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.LiveView
{
    public partial class BarGraphMainSettingsPagePage : UserControl, ISetUpPageInfo
    {
        private readonly IChartSetUpState m_setUpState;
        
        /// <summary>
        /// Creates new <see cref="BarGraphMainSettingsPagePage"/>
        /// </summary>
        public BarGraphMainSettingsPagePage(IChartSetUpState setUpState)
        {
            InitializeComponent();
            m_setUpState = setUpState;

            // The list is filled here, before LoadSetUp can run, so its items exist by the time
            // the stored rate is matched against them.
            InitDeviceUpdateRate(m_updateRateCombobox);
        }

        private static void InitDeviceUpdateRate(Infragistics.Win.UltraWinEditors.UltraComboEditor comboBox)
        {
            // Clear removes any earlier items so that entries are not duplicated. Each Add pairs
            // an enum value, kept as the item's DataValue, with its localized display text.
            comboBox.Clear();
            comboBox.Items.Add(DeviceUpdateRateType.OneSecond, Resources.Str_DeviceUpdateRate_OneSecond);
            comboBox.Items.Add(DeviceUpdateRateType.TwoSeconds, Resources.Str_DeviceUpdateRate_TwoSeconds);
            comboBox.Items.Add(DeviceUpdateRateType.FiveSeconds, Resources.Str_DeviceUpdateRate_FiveSeconds);
            comboBox.Items.Add(DeviceUpdateRateType.TenSeconds, Resources.Str_DeviceUpdateRate_TenSeconds);
            comboBox.Items.Add(DeviceUpdateRateType.FifteenSeconds, Resources.Str_DeviceUpdateRate_FifteenSeconds);
            comboBox.Items.Add(DeviceUpdateRateType.TwentySeconds, Resources.Str_DeviceUpdateRate_TwentySeconds);
            comboBox.Items.Add(DeviceUpdateRateType.ThirtySeconds, Resources.Str_DeviceUpdateRate_ThirtySeconds);
            comboBox.Items.Add(DeviceUpdateRateType.OneMinute, Resources.Str_DeviceUpdateRate_OneMinute);
            comboBox.Items.Add(DeviceUpdateRateType.TwoMinutes, Resources.Str_DeviceUpdateRate_TwoMinutes);
            comboBox.Items.Add(DeviceUpdateRateType.FiveMinutes, Resources.Str_DeviceUpdateRate_FiveMinutes);
            comboBox.Items.Add(DeviceUpdateRateType.TenMinutes, Resources.Str_DeviceUpdateRate_TenMinutes);
            comboBox.Items.Add(DeviceUpdateRateType.FifteenMinutes, Resources.Str_DeviceUpdateRate_FifteenMinutes);
            comboBox.Items.Add(DeviceUpdateRateType.ThirtyMinutes, Resources.Str_DeviceUpdateRate_ThirtyMinutes);
            // The first entry is shown until LoadSetUp selects the stored rate.
            comboBox.SelectedIndex = 0;
        }

        public void LoadSetUp()
        {
            // Passes the rate as its member name, e.g. "FiveSeconds", to the shared helper that
            // selects the matching item.
            ChannelSetUpHelpClass.SelectComboBoxItem(m_updateRateCombobox, m_setUpState.DeviceUpdateRate.ToString());
        }

        public void SaveSetUp()
        {
            // Reverses LoadSetUp: a selected DataValue of DeviceUpdateRateType.FiveSeconds becomes
            // "FiveSeconds" and is parsed back to the enum before it is stored.
            m_setUpState.DeviceUpdateRate = (DeviceUpdateRateType) Enum.Parse(typeof (DeviceUpdateRateType),
                                                                              m_updateRateCombobox.SelectedItem.DataValue
                                                                                  .ToString());
        }

        /// <summary>
        /// Every listed rate is acceptable, so nothing is checked.
        /// </summary>
        public bool ValidateBeforeSaving()
        {
            return true;
        }

        public UserControl Page
        {
            get { return this; }
        }
    }
}
