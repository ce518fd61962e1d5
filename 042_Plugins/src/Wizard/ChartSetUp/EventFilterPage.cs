/*
 * A wizard page of checkboxes, one per device event or logbook category, that reads and writes the
 * filter list held by the shared chart set-up state. The constructor hides boxes the selected
 * devices cannot produce. LoadSetUp ticks the box for each category already in the list, and
 * SaveSetUp rebuilds the list from whichever boxes are checked. The program logbook box and its
 * eight sub-entry boxes are kept in step by two CheckedChanged handlers. Each handler detaches the
 * other while it writes, so one click never starts a chain of updates back and forth.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartSetUp
{
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Resources.Visualization;

    /// <summary>
    /// user control for 'Event filter' page
    /// </summary>
    public partial class EventFilterPage : UserControl, ISetUpPageInfo
    {
        /// <summary>
        /// Shared set-up state whose FilteredDeviceEvents list is the only data this page reads or
        /// writes: LoadSetUp reads it and SaveSetUp clears and refills it.
        /// </summary>
        private readonly IChartSetUpState _setUpState;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventFilterPage"/> class.
        /// </summary>
        /// <param name="setUpState">The set up state.</param>
        /// <param name="visuWizardState">The wizard state.</param>
        /// <exception cref="System.ArgumentNullException">visuWizardState</exception>
        public EventFilterPage(IChartSetUpState setUpState, VisuWizardState visuWizardState)
        {
            // The wizard state is checked before InitializeComponent, so a null argument fails
            // before any control is created. The set-up state is stored without a check, so a null
            // one only fails later when LoadSetUp or SaveSetUp touches it.
            if (visuWizardState == null)
            {
                throw new ArgumentNullException("visuWizardState");
            }

            // The designer controls must exist before the translation and visibility steps below,
            // because both assign properties on those fields.
            InitializeComponent();

            // Labels are assigned after InitializeComponent, so the resource strings replace any
            // text the designer set.
            InitTranslation();
            _setUpState = setUpState;

            // Four device capability flags drive visibility: recorder events, the whole logbook
            // group, the program logbook block, and the two analyzer logbooks.
            ChangeVisibilityOfRecorderEvents(visuWizardState.DevicesSupportEvents);
            _logbookCategoriesGroup.Visible = visuWizardState.DevicesSupportLogbooks;
            SetProgramLogbookGroupVisibility(visuWizardState.DevicesSupportProgramLogbook);
            // The analyzer boxes are only ever hidden here and never explicitly shown, so when
            // analyzer logbooks are supported they keep whatever visibility the designer gave
            // them.
            if (!visuWizardState.DevicesSupportAnalyzerLogbooks)
            {
                _AnalysatorEventLogbook.Visible = false;
                _AnalyzerCalibrationLogbook.Visible = false;
            }
        }

        #region ISetUpPageInfo Members

        /// <summary>
        /// Gets the page.
        /// </summary>
        /// <value>The page.</value>
        public UserControl Page
        {
            // Returns the control itself, so the wizard hosts this same instance, and the checkbox
            // state survives between LoadSetUp and SaveSetUp.
            get { return this; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows or hides the program logbook parent box and all eight of its sub-entries together,
        /// so the parent and its children never differ in visibility.
        /// </summary>
        private void SetProgramLogbookGroupVisibility(bool isVisible)
        {
            _programLogbook.Visible = isVisible;
            _basicProgramConfig.Visible = isVisible;
            _standardProgramConfig.Visible = isVisible;
            _subprogramConfig.Visible = isVisible;
            _basicProgramSampleEvent.Visible = isVisible;
            _standardProgramSampleEvent.Visible = isVisible;
            _programStop.Visible = isVisible;
            _subProgramStop.Visible = isVisible;
            _genericEvent.Visible = isVisible;
        }

        /// <summary>
        /// inits the translation.
        /// </summary>
        private void InitTranslation()
        {
            // Sets one resource string per box and group caption. The user comment box is labelled
            // here, but ChangeVisibilityOfRecorderEvents does not toggle it.
            _eventCategoriesGroup.Text               = Resources.EventFilterPage_EventCategoriesGroup;
            _offLimitEvent.Text                      = Resources.EventFilterPage_OffLimitEvent;
            _powerOnOff.Text                         = Resources.EventFilterPage_PowerOnOff;
            _memoryCard.Text                         = Resources.EventFilterPage_MemoryCard;
            _setupChanged.Text                       = Resources.EventFilterPage_SetupChanged;
            _miscellaneous.Text                      = Resources.EventFilterPage_Miscellaneous;
            _messageAcknowledgement.Text             = Resources.EventFilterPage_MessageAcknowledgement;
            _service.Text                            = Resources.EventFilterPage_Service;
            _userAdmin.Text                          = Resources.EventFilterPage_UserAdministration;
            _selfCalibration.Text                    = Resources.EventFilterPage_SelfCalibration;
            _batch.Text                              = Resources.EventFilterPage_Batch;
            _digitalInputEvent.Text                  = Resources.EventFilterPage_DigitalInputEvent;
            _userComment.Text                        = Resources.EventFilterPage_UserComment;
            _logbookCategoriesGroup.Text             = Resources.EventFilterPage_LogbookCategoriesGroup;
            _hardwareLogbook.Text                    = Resources.EventFilterPage_HardwareLogbook;
            _versionLogbook.Text                     = Resources.EventFilterPage_VersionLogbook;
            _dianosisLogbook.Text                    = Resources.EventFilterPage_DiagnosticsLogbook;
            _operationLogbook.Text                   = Resources.EventFilterPage_ConfigurationLogbook;
            _calibrationLogbook.Text                 = Resources.EventFilterPage_CalibrationLogbook;
            _AnalysatorEventLogbook.Text             = Resources.EventFilterPage_AnalyzerEventLogbook;
            _AnalyzerCalibrationLogbook.Text         = Resources.EventFilterPage_AnalyzerCalibrationLogbook;
            _programLogbook.Text                     = Resources.EventFilterPage_ProgramLogbook;
            _basicProgramConfig.Text                 = Resources.EventFilterPage_BasicProgramConfig;
            _standardProgramConfig.Text              = Resources.EventFilterPage_StandardProgramConfig;
            _subprogramConfig.Text                   = Resources.EventFilterPage_SubprogramConfig;
            _basicProgramSampleEvent.Text            = Resources.EventFilterPage_BasicProgramSampleEvent;
            _standardProgramSampleEvent.Text         = Resources.EventFilterPage_StandardProgramSampleEvent;
            _programStop.Text                        = Resources.EventFilterPage_ProgramStop;
            _subProgramStop.Text                     = Resources.EventFilterPage_SubProgramStop;
            _genericEvent.Text                       = Resources.EventFilterPage_GenericEvent;
        }

        /// <summary>
        /// Changes the visibility of recorder events
        /// </summary>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        private void ChangeVisibilityOfRecorderEvents(bool isVisible)
        {
            // Eleven recorder event boxes share the one flag. The user comment box is not among
            // them, so it keeps its designer visibility whatever the flag says.
            _offLimitEvent.Visible = isVisible;
            _digitalInputEvent.Visible = isVisible;
            _setupChanged.Visible = isVisible;
            _powerOnOff.Visible = isVisible;
            _service.Visible = isVisible;
            _miscellaneous.Visible = isVisible;
            _memoryCard.Visible = isVisible;
            _userAdmin.Visible = isVisible;
            _messageAcknowledgement.Visible = isVisible;
            _batch.Visible = isVisible;
            _selfCalibration.Visible = isVisible;
        }

        /// <summary>
        /// Saves the logbooks as an event filter
        /// </summary>
        private void SaveLogbooks()
        {
            // Each checked box appends exactly one category. Boxes are read by Checked only,
            // whatever their visibility, and the order of the if blocks sets the order of entries
            // in the list.
            if (_AnalysatorEventLogbook.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.AnalysatorEventLogbook);
            }
            if (_hardwareLogbook.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.HardwareLogbook);
            }
            if (_versionLogbook.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.VersionLogbook);
            }
            if (_dianosisLogbook.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.DiagnosticsLogbook);
            }
            if (_operationLogbook.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.OperationLogbook);
            }
            if (_calibrationLogbook.Checked)
            {
                // The calibration logbook box maps to the Calibration category, not to a
                // logbook-named one. LoadSetUp uses the same mapping in reverse, so keep the two
                // in step.
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.Calibration);
            }
            if (_AnalyzerCalibrationLogbook.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.AnalyzerCalibrationLogbook);
            }
            // The parent program logbook category is saved on its own, in addition to any
            // sub-entries. For example, ticking the parent checks all eight children through its
            // handler, so nine entries are added.
            if (_programLogbook.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.ProgramLogbook);
            }
            if (_basicProgramConfig.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.BasicConfiguration);
            }
            if (_standardProgramConfig.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.StandardConfiguration);
            }
            if (_subprogramConfig.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.SubProgramConfiguration);
            }
            if (_basicProgramSampleEvent.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.BasicSampleEvent);
            }
            if (_standardProgramSampleEvent.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.StandardSampleEvent);
            }
            if (_programStop.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.ProgramStop);
            }
            if (_subProgramStop.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.SubProgramStop);
            }
            if (_genericEvent.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.GenericEvent);
            }
        }

        /// <summary>
        /// Saves the device events as an event filter
        /// </summary>
        private void SaveDeviceEvents()
        {
            // The recorder event boxes are mapped one to one to categories. The memory card box
            // stores MemoryCardOrUsbStick, and LoadSetUp maps that value back to the same box.
            if (_offLimitEvent.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.OffLimit);
            }
            if (_digitalInputEvent.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.DigitalInputEvent);
            }
            if (_setupChanged.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.SetupChanged);
            }
            if (_powerOnOff.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.PowerOnOff);
            }
            if (_service.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.Service);
            }
            if (_miscellaneous.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.Miscellaneous);
            }
            if (_memoryCard.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.MemoryCardOrUsbStick);
            }
            if (_userAdmin.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.UserAdministration);
            }
            if (_messageAcknowledgement.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.MessageAcknowledgement);
            }
            if (_batch.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.Batch);
            }
            // The user comment box is saved here with the recorder events even though it is not in
            // the visibility block above.
            if (_userComment.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.UserComment);
            }
            if (_selfCalibration.Checked)
            {
                _setUpState.FilteredDeviceEvents.Add(DeviceEventCategoryType.SelfCalibration);
            }
        }


        /// <summary>
        /// Loads the setup from the state object
        /// </summary>
        public void LoadSetUp()
        {
            // All nine program logbook handlers are removed before loading. Otherwise ticking the
            // parent would tick all eight children, and ticking any child would tick the parent,
            // so the loaded state would not match the saved list.
            _programLogbook.CheckedChanged              -= ProgramLogbookCheckedChanged;
            _basicProgramConfig.CheckedChanged          -= ProgramLogbookSubEntryCheckedChanged;
            _standardProgramConfig.CheckedChanged       -= ProgramLogbookSubEntryCheckedChanged;
            _subprogramConfig.CheckedChanged            -= ProgramLogbookSubEntryCheckedChanged;
            _basicProgramSampleEvent.CheckedChanged     -= ProgramLogbookSubEntryCheckedChanged;
            _standardProgramSampleEvent.CheckedChanged  -= ProgramLogbookSubEntryCheckedChanged;
            _programStop.CheckedChanged                 -= ProgramLogbookSubEntryCheckedChanged;
            _subProgramStop.CheckedChanged              -= ProgramLogbookSubEntryCheckedChanged;
            _genericEvent.CheckedChanged                -= ProgramLogbookSubEntryCheckedChanged;

            // Loading only ever sets Checked to true and never clears a box. A box whose category
            // is absent keeps its current state, and a category listed twice just sets the same
            // box twice.
            foreach (DeviceEventCategoryType type in _setUpState.FilteredDeviceEvents)
            {
                switch (type)
                {
                    case DeviceEventCategoryType.OffLimit:
                        _offLimitEvent.Checked = true;
                        break;
                    case DeviceEventCategoryType.DigitalInputEvent:
                        _digitalInputEvent.Checked = true;
                        break;
                    case DeviceEventCategoryType.SetupChanged:
                        _setupChanged.Checked = true;
                        break;
                    case DeviceEventCategoryType.PowerOnOff:
                        _powerOnOff.Checked = true;
                        break;
                    case DeviceEventCategoryType.Service:
                        _service.Checked = true;
                        break;
                    case DeviceEventCategoryType.Miscellaneous:
                        _miscellaneous.Checked = true;
                        break;
                    case DeviceEventCategoryType.MemoryCardOrUsbStick:
                        _memoryCard.Checked = true;
                        break;
                    case DeviceEventCategoryType.UserAdministration:
                        _userAdmin.Checked = true;
                        break;
                    case DeviceEventCategoryType.MessageAcknowledgement:
                        _messageAcknowledgement.Checked = true;
                        break;
                    case DeviceEventCategoryType.UserComment:
                        _userComment.Checked = true;
                        break;
                    case DeviceEventCategoryType.Batch:
                        _batch.Checked = true;
                        break;
                    case DeviceEventCategoryType.SelfCalibration:
                        _selfCalibration.Checked = true;
                        break;
                    case DeviceEventCategoryType.HardwareLogbook:
                        _hardwareLogbook.Checked = true;
                        break;
                    case DeviceEventCategoryType.VersionLogbook:
                        _versionLogbook.Checked = true;
                        break;
                    case DeviceEventCategoryType.AnalysatorEventLogbook:
                        _AnalysatorEventLogbook.Checked = true;
                        break;
                    case DeviceEventCategoryType.DiagnosticsLogbook:
                        _dianosisLogbook.Checked = true;
                        break;
                    case DeviceEventCategoryType.OperationLogbook:
                        _operationLogbook.Checked = true;
                        break;
                    case DeviceEventCategoryType.Calibration:
                        _calibrationLogbook.Checked = true;
                        break;
                    case DeviceEventCategoryType.AnalyzerCalibrationLogbook:
                        _AnalyzerCalibrationLogbook.Checked = true;
                        break;
                    // Parent and children are restored independently while the handlers are
                    // detached. For example, a list holding ProgramLogbook and ProgramStop leaves
                    // those two ticked and the other seven children as they were.
                    case DeviceEventCategoryType.ProgramLogbook:
                        _programLogbook.Checked = true;
                        break;
                    case DeviceEventCategoryType.BasicConfiguration:
                        _basicProgramConfig.Checked = true;
                        break;
                    case DeviceEventCategoryType.StandardConfiguration:
                        _standardProgramConfig.Checked = true;
                        break;
                    case DeviceEventCategoryType.SubProgramConfiguration:
                        _subprogramConfig.Checked = true;
                        break;
                    case DeviceEventCategoryType.BasicSampleEvent:
                        _basicProgramSampleEvent.Checked = true;
                        break;
                    case DeviceEventCategoryType.StandardSampleEvent:
                        _standardProgramSampleEvent.Checked = true;
                        break;
                    case DeviceEventCategoryType.ProgramStop:
                        _programStop.Checked = true;
                        break;
                    case DeviceEventCategoryType.SubProgramStop:
                        _subProgramStop.Checked = true;
                        break;
                    case DeviceEventCategoryType.GenericEvent:
                        _genericEvent.Checked = true;
                        break;

                    // These categories have no box on this page, so they are ignored. Any value
                    // not named in the switch is ignored too, because there is no default branch.
                    case DeviceEventCategoryType.MinMaxInLimit:
                    case DeviceEventCategoryType.ReadingError:
                    case DeviceEventCategoryType.InputReading:
                    case DeviceEventCategoryType.Manual:
                    case DeviceEventCategoryType.TrendInput:
                    case DeviceEventCategoryType.Timed:
                    case DeviceEventCategoryType.TriggerEntry:
                    case DeviceEventCategoryType.BatteryStatus:
                    case DeviceEventCategoryType.HardwareModified:
                    case DeviceEventCategoryType.DisplayHoldPeak:
                    case DeviceEventCategoryType.InputText:
                    case DeviceEventCategoryType.HmiBarcode:
                    case DeviceEventCategoryType.SystemStatus:
                    case DeviceEventCategoryType.Alarm:
                    case DeviceEventCategoryType.ChannelStatus:
                    case DeviceEventCategoryType.AnalyzerStatus:
                    case DeviceEventCategoryType.Math:
                        break;
                }
            }

            // The handlers are attached again here. Because each was first removed, every handler
            // ends up attached once even if LoadSetUp is called repeatedly, since removing a
            // handler that is not attached does nothing.
            _programLogbook.CheckedChanged               += ProgramLogbookCheckedChanged;
            _basicProgramConfig.CheckedChanged           += ProgramLogbookSubEntryCheckedChanged;
            _standardProgramConfig.CheckedChanged        += ProgramLogbookSubEntryCheckedChanged;
            _subprogramConfig.CheckedChanged             += ProgramLogbookSubEntryCheckedChanged;
            _basicProgramSampleEvent.CheckedChanged      += ProgramLogbookSubEntryCheckedChanged;
            _standardProgramSampleEvent.CheckedChanged   += ProgramLogbookSubEntryCheckedChanged;
            _programStop.CheckedChanged                  += ProgramLogbookSubEntryCheckedChanged;
            _subProgramStop.CheckedChanged               += ProgramLogbookSubEntryCheckedChanged;
            _genericEvent.CheckedChanged                 += ProgramLogbookSubEntryCheckedChanged;
        }

        /// <summary>
        /// Saves the setup to the state object
        /// </summary>
        public void SaveSetUp()
        {
            // The list is cleared first so that categories unticked since the last save are
            // dropped. It is then refilled in a fixed order: recorder events, then logbooks.
            _setUpState.FilteredDeviceEvents.Clear();
            // Both helpers append to the list that was just cleared, so calling them without the
            // Clear before them would leave duplicates from earlier saves.
            SaveDeviceEvents();
            SaveLogbooks();
        }

        /// <summary>
        /// Validates the before saving.
        /// </summary>
        /// <returns>if the page is valid</returns>
        public bool ValidateBeforeSaving()
        {
            // No condition is checked, so the wizard can always save this page, including with no
            // box ticked, which leaves an empty filter list.
            return true;
        }

        #endregion

        /// <summary>
        /// Pushes the parent's state down to all eight sub-entries, so ticking or unticking the
        /// parent selects or clears the whole program logbook block.
        /// </summary>
        private void ProgramLogbookCheckedChanged(object sender, EventArgs e)
        {
            // The child handler is detached first. Otherwise, when the parent is unticked,
            // clearing the first child would make the child handler compute the OR of the seven
            // children still ticked, re-tick the parent, and fire this handler again with true.
            _basicProgramConfig.CheckedChanged           -= ProgramLogbookSubEntryCheckedChanged;
            _standardProgramConfig.CheckedChanged        -= ProgramLogbookSubEntryCheckedChanged;
            _subprogramConfig.CheckedChanged             -= ProgramLogbookSubEntryCheckedChanged;
            _basicProgramSampleEvent.CheckedChanged      -= ProgramLogbookSubEntryCheckedChanged;
            _standardProgramSampleEvent.CheckedChanged   -= ProgramLogbookSubEntryCheckedChanged;
            _programStop.CheckedChanged                  -= ProgramLogbookSubEntryCheckedChanged;
            _subProgramStop.CheckedChanged               -= ProgramLogbookSubEntryCheckedChanged;
            _genericEvent.CheckedChanged                 -= ProgramLogbookSubEntryCheckedChanged;

            // Every child gets the parent's current value. With the child handler detached, the
            // parent itself is not changed while these eight assignments run.
            _basicProgramConfig.Checked = _programLogbook.Checked;
            _standardProgramConfig.Checked = _programLogbook.Checked;
            _subprogramConfig.Checked = _programLogbook.Checked;
            _basicProgramSampleEvent.Checked = _programLogbook.Checked;
            _standardProgramSampleEvent.Checked = _programLogbook.Checked;
            _programStop.Checked = _programLogbook.Checked;
            _subProgramStop.Checked = _programLogbook.Checked;
            _genericEvent.Checked = _programLogbook.Checked;

            // The child handlers are reattached only after all eight children match, so later
            // clicks on individual children update the parent again.
            _basicProgramConfig.CheckedChanged           += ProgramLogbookSubEntryCheckedChanged;
            _standardProgramConfig.CheckedChanged        += ProgramLogbookSubEntryCheckedChanged;
            _subprogramConfig.CheckedChanged             += ProgramLogbookSubEntryCheckedChanged;
            _basicProgramSampleEvent.CheckedChanged      += ProgramLogbookSubEntryCheckedChanged;
            _standardProgramSampleEvent.CheckedChanged   += ProgramLogbookSubEntryCheckedChanged;
            _programStop.CheckedChanged                  += ProgramLogbookSubEntryCheckedChanged;
            _subProgramStop.CheckedChanged               += ProgramLogbookSubEntryCheckedChanged;
            _genericEvent.CheckedChanged                 += ProgramLogbookSubEntryCheckedChanged;
        }

        /// <summary>
        /// Recomputes the parent as the OR of all eight children. For example, if only the program
        /// stop child is ticked the parent is ticked, and unticking that child leaves every child
        /// false, so the parent is unticked too.
        /// </summary>
        private void ProgramLogbookSubEntryCheckedChanged(object sender, EventArgs args)
        {
            var state = _basicProgramConfig.Checked || _standardProgramConfig.Checked || _subprogramConfig.Checked ||
                        _basicProgramSampleEvent.Checked || _standardProgramSampleEvent.Checked || _programStop.Checked ||
                        _subProgramStop.Checked || _genericEvent.Checked;

            // The parent handler is detached around this write. Otherwise setting the parent to
            // true after one child is ticked would run the parent handler and tick all eight
            // children.
            _programLogbook.CheckedChanged -= ProgramLogbookCheckedChanged;
            _programLogbook.Checked = state;
            // The parent handler is reattached right away, so the parent box keeps its ability to
            // tick or clear the whole block on a direct click.
            _programLogbook.CheckedChanged += ProgramLogbookCheckedChanged;
        }
    }
}
