/*
 * Splitter panel whose header also holds a device drop-down and a category drop-down for filtering
 * events. The constructor stores the device names, and then PopulateDevices and PopulateCatagories
 * fill the two lists. Each list starts with an "all" entry, and each ends with its first entry
 * selected. A selection change in either list reaches FilterEvents, which raises
 * DeviceEventsFilterHandler with the display text of both current selections. The base panel calls
 * HideFiltersOnTitle when it collapses or expands, and Dispose detaches both selection handlers.
 */
namespace Jalvirio.Fdm.Common.SharedUserInterfaces.GenericSplitter
{
    #region Using directives
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Jalvirio.Fdm.Common.BusinessEntities.Helper;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.Events;
    using Jalvirio.Fdm.Common.Resources.Visualization;
    #endregion

    public partial class EventsSplitterPanel : GenericSplitterPanel
    {
        public EventsSplitterPanel(ICollection<string> deviceNames)
        {
            _deviceNames = deviceNames;
            InitializeComponent();
        }

        /// <summary>
        /// Reads the selected item directly, so PopulateDevices must have run and set a selection
        /// first; until then SelectedItem is null.
        /// </summary>
        public string SelectedDeviceName => m_Devices.SelectedItem.DisplayText;

        public string SelectedCategory => m_Categories.SelectedItem.DisplayText;

        /// <summary>
        /// Called by the base Collapsed setter, so the filters hide when the panel collapses and
        /// show again when it expands.
        /// </summary>
        public override void HideFiltersOnTitle(bool hide)
        {
            // show/hide filtering possibilities in tilte
            m_deviceLabel.Visible = !hide;
            m_Devices.Visible = !hide;
            m_categoryLabel.Visible = !hide;
            m_Categories.Visible = !hide;
        }
        #region Events

        public event EventHandler<DeviceEventsFilterEventArgs> DeviceEventsFilterHandler;

        #endregion

        /// <summary>
        /// BeginUpdate and EndUpdate batch the refill. The "all" entry goes in first, so index 0 is
        /// always "all" and is the entry selected afterwards. The collection passed to the
        /// constructor must not be null, or the foreach throws.
        /// </summary>
        public void PopulateDevices()
        {
            m_Devices.BeginUpdate();
            m_Devices.Items.Clear();

            m_Devices.Items.Add(Resources.Str_All);
            foreach (var deviceName in this._deviceNames)
            {
                m_Devices.Items.Add(deviceName);
            }

            // Setting the index raises SelectionChanged, which calls FilterEvents; that call does
            // nothing while the category list has no selection yet.
            m_Devices.SelectedIndex = 0;
            m_Devices.EndUpdate();
            // The list is enabled only with two or more real devices: names {A} give items "all"
            // and A, a count of 2, so the list is disabled; {A, B} gives 3, so it is enabled.
            m_Devices.Enabled = m_Devices.Items.Count > 2;
        }

        /// <summary>
        /// Builds the category list in three groups: the event categories named in the switch, the
        /// logbook categories, and Custom, which is always added. With every flag false, the list
        /// holds only "all" and Custom.
        /// </summary>
        public void PopulateCatagories(bool devicesSupportEvents, bool devicesSupportLogbooks, bool devicesSupportProgramLogbook, bool devicesSupportAnalyzerLogbook)
        {
            m_Categories.Items.Clear();
            m_Categories.Items.Add(Resources.Str_All);

            // The key is the translated name and the value is the enum name, so the entries come
            // out sorted by translated text. Add throws ArgumentException if two categories
            // translate to the same text.
            var eventList = new SortedList<string, string>();

            if (devicesSupportEvents)
            {
                var categories = Enum.GetValues(typeof(DeviceEventCategoryType));

                foreach (DeviceEventCategoryType cat in categories)
                {
                    // Listed categories break out of the switch and are added; every other enum
                    // value reaches default and is skipped by continue.
                    switch (cat)
                    {
                        case DeviceEventCategoryType.Alarm:
                        case DeviceEventCategoryType.Failure:
                        case DeviceEventCategoryType.MaintenanceRequest:
                        case DeviceEventCategoryType.OperationStatusChange:
                        case DeviceEventCategoryType.ParameterChange:
                        case DeviceEventCategoryType.ApplicationSettingsChange:
                        case DeviceEventCategoryType.ApplicationException:
                        case DeviceEventCategoryType.ono_RPT:
                        case DeviceEventCategoryType.Warning:
                        case DeviceEventCategoryType.ono_AMX3_weighing_process:
                        case DeviceEventCategoryType.Communication:
                            break;

                        default:
                            continue;
                    }

                    eventList.Add(TranslationHelper.GetDeviceEventCategoryName(cat), cat.ToString("G"));
                }
            }

            //now the logbook type
            if (devicesSupportLogbooks)
            {
                eventList.Add(TranslationHelper.GetDeviceEventCategoryName(DeviceEventCategoryType.SystemLogbook), DeviceEventCategoryType.SystemLogbook.ToString());
                eventList.Add(TranslationHelper.GetDeviceEventCategoryName(DeviceEventCategoryType.ProcessLogbook), DeviceEventCategoryType.ProcessLogbook.ToString());
                eventList.Add(TranslationHelper.GetDeviceEventCategoryName(DeviceEventCategoryType.RecipeLogbook), DeviceEventCategoryType.RecipeLogbook.ToString());
                eventList.Add(TranslationHelper.GetDeviceEventCategoryName(DeviceEventCategoryType.FormulaLogbook), DeviceEventCategoryType.FormulaLogbook.ToString());
                eventList.Add(TranslationHelper.GetDeviceEventCategoryName(DeviceEventCategoryType.SampleTakerLogbook), DeviceEventCategoryType.SampleTakerLogbook.ToString());
                // Both the analyzer and the program flags are read only inside the logbook branch,
                // so each takes effect only when devicesSupportLogbooks is true.
                if (devicesSupportAnalyzerLogbook)
                {
                    eventList.Add(TranslationHelper.GetDeviceEventCategoryName(DeviceEventCategoryType.ReferenceLogbook), DeviceEventCategoryType.ReferenceLogbook.ToString());
                    eventList.Add(TranslationHelper.GetDeviceEventCategoryName(DeviceEventCategoryType.AnalyzerLogbook), DeviceEventCategoryType.AnalyzerLogbook.ToString());
                }

                if (devicesSupportProgramLogbook)
                {
                    eventList.Add(TranslationHelper.GetDeviceEventCategoryName(DeviceEventCategoryType.ProgramLogbook), DeviceEventCategoryType.ProgramLogbook.ToString());
                }
            }

            eventList.Add(TranslationHelper.GetDeviceEventCategoryName(DeviceEventCategoryType.Custom), DeviceEventCategoryType.Custom.ToString());

            foreach (var pair in eventList)
            {
                // Each item takes the enum name as its data value and the translated name as its
                // display text. FilterEvents passes on the display text, so subscribers receive
                // the translated name.
                m_Categories.Items.Add(pair.Value, pair.Key);
            }

            m_Categories.SelectedIndex = 0;
        }

        private void FilterEvents(object sender, EventArgs args)
        {
            // The guard prevents dereferencing an empty selection during population and skips the
            // call when nobody has subscribed.
            if (m_Devices.SelectedItem == null || m_Categories.SelectedItem == null || DeviceEventsFilterHandler == null)
                return;

            DeviceEventsFilterHandler.Invoke(sender, new DeviceEventsFilterEventArgs(m_Devices.SelectedItem.DisplayText, m_Categories.SelectedItem.DisplayText));
        }
        readonly ICollection<string> _deviceNames;

        /// <summary>
        /// The selection handlers are removed before the child controls are cleared and disposed,
        /// so no filter event can fire during teardown.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Devices.SelectionChanged -= this.FilterEvents;
                m_Categories.SelectionChanged -= this.FilterEvents;

                if (components != null)
                {
                    components.Dispose();
                }
                this.Controls.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
