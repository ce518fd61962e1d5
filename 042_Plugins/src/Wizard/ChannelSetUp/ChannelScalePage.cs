/*
 * Shows a channel's scale settings from a shared set-up state, lets the user edit them, and writes
 * them back. The constructor sets the editor masks and fills the y-axis and grid lists. LoadSetUp
 * then copies the state into the controls and, for digital measurement channels, forces and locks
 * several of them. ValidateBeforeSaving checks that minimum is below maximum, but only once a load
 * has happened. SaveSetUp calls HasChanged, records the result in IsChanged and writes back only
 * when something differs. The checkbox and list handlers keep each editor's enabled state and
 * value in step with its controlling option.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChannelSetUp
{
    /// <summary>
    /// This user control allows its user to set up the scale of a channel.
    /// </summary>
    public partial class ChannelScalePage : UserControl, ISetUpPageInfo
    {
        /// <summary>
        /// Shared state read by LoadSetUp, HasChanged and the checkbox handlers, and written by
        /// SaveSetUp; the handlers restore editor values from it rather than from what the user
        /// last typed.
        /// </summary>
        private readonly IChannelSetUpState _setUpState;
        /// <summary>
        /// Fixed once from the formatting data type; LoadSetUp uses it to override and lock
        /// controls for digital measurement channels.
        /// </summary>
        private readonly bool _isDigitalMeasurementChannel;
        
        /// <summary>
        /// Stays false until the first LoadSetUp, so before that ValidateBeforeSaving skips the
        /// min/max check and always returns true.
        /// </summary>
        private bool _setupLoaded;

        public ChannelScalePage(IChannelSetUpState setUpState)
        {
            // The null check runs before InitializeComponent, so a null state fails before any
            // controls are built.
            if (setUpState == null)
            {
                throw new ArgumentNullException("setUpState");
            }

            InitializeComponent();
            InitLocalization();

            // The decimal count is read only here, so the masks do not follow later changes to
            // DecimalPlaces; for example, 2 builds the mask "{double:-9.2}", and all seven numeric
            // editors get that same mask.
            byte decimalPlaces = setUpState.Scale.DecimalPlaces;
            m_minNumericEditor.MaskInput = "{double:-9." + decimalPlaces + "}";
            m_maxNumericEditor.MaskInput = "{double:-9." + decimalPlaces + "}";
            m_scaleSpacingNumericEditor.MaskInput = "{double:-9." + decimalPlaces + "}";
            m_helpLineOneNumericEditor.MaskInput = "{double:-9." + decimalPlaces + "}";
            m_helpLineTwoNumericEditor.MaskInput = "{double:-9." + decimalPlaces + "}";
            m_helpLineThreeNumericEditor.MaskInput = "{double:-9." + decimalPlaces + "}";
            _gridInterval.MaskInput = "{double:-9." + decimalPlaces + "}";

            _setUpState = setUpState;
            _isDigitalMeasurementChannel = setUpState.Formatting.DataType == ChannelDataType.DigitalMeasurementChannel;
            
            // Both lists are filled before LoadSetUp selects items in them by value; until then
            // y-axis shows its first item and the grid list its second.
            InitYAxisType(m_yAxisCombobox);
            InitGridLayout(_gridLayoutDropDownList);
        }
        
        /// <summary>
        /// Resets IsChanged to false and pushes every stored scale setting into the controls, then
        /// recomputes dependent enabled states.
        /// </summary>
        public void LoadSetUp()
        {
            _setupLoaded = true;
            IsChanged = false;
            _ScaleYAxisCheckbox.Checked = _setUpState.Scale.ScaleYAxisToMaxValue;
            _LogarithmicScaleCheckbox.Checked = _setUpState.Scale.LogarithmicScale;
            _invertedCheckbox.Checked = _setUpState.Scale.ScaleInverted;
            _automaticScalingCheckbox.Checked = _setUpState.Scale.AutoScale;
            // This first enabled state looks only at ScaleYAxisToMaxValue; EnableMinMax further
            // down recomputes it with the auto-scaling box included.
            m_minNumericEditor.Enabled = !_setUpState.Scale.ScaleYAxisToMaxValue;
            m_maxNumericEditor.Enabled = !_setUpState.Scale.ScaleYAxisToMaxValue;
            // A NaN minimum or maximum is shown as 0; HasChanged then compares the stored NaN with
            // 0.
            m_minNumericEditor.Value = double.IsNaN(_setUpState.Scale.Minimum) ? 0 : _setUpState.Scale.Minimum;
            m_maxNumericEditor.Value = double.IsNaN(_setUpState.Scale.Maximum) ? 0 : _setUpState.Scale.Maximum;
            _scaleSpacingCheckbox.Checked = _setUpState.Scale.ScaleSpacingAutomaticGeneration;
            m_scaleSpacingNumericEditor.Value = _setUpState.Scale.ScaleSpacing;
            m_scaleSpacingNumericEditor.Enabled = !_setUpState.Scale.ScaleSpacingAutomaticGeneration;
            
            // Matched by enum name, which is the string InitYAxisType stores as each item's value.
            ChannelSetUpHelpClass.SelectComboBoxItem(m_yAxisCombobox, _setUpState.Scale.YAxisType.ToString());

            // IsHelpLineAvailable gates whether all three help-line boxes can be clicked; each
            // box's checked state still comes from its own per-line flag below.
            _helpLineOneCheckbox.Enabled = _setUpState.Scale.IsHelpLineAvailable;
            _helpLineTwoCheckbox.Enabled = _setUpState.Scale.IsHelpLineAvailable;
            _helpLineThreeCheckbox.Enabled = _setUpState.Scale.IsHelpLineAvailable;
            
            // Each editor's Value is assigned after its box's Checked, so the editor ends with the
            // stored value even when that help line is off.
            _helpLineOneCheckbox.Checked = _setUpState.Scale.IsHelpLineOneAvailable;
            m_helpLineOneNumericEditor.Enabled = _setUpState.Scale.IsHelpLineOneAvailable;
            m_helpLineOneNumericEditor.Value = _setUpState.Scale.HelpLineOne;

            _helpLineTwoCheckbox.Checked = _setUpState.Scale.IsHelpLineTwoAvailable;
            m_helpLineTwoNumericEditor.Enabled = _setUpState.Scale.IsHelpLineTwoAvailable;
            m_helpLineTwoNumericEditor.Value = _setUpState.Scale.HelpLineTwo;

            _helpLineThreeCheckbox.Checked = _setUpState.Scale.IsHelpLineThreeAvailable;
            m_helpLineThreeNumericEditor.Enabled = _setUpState.Scale.IsHelpLineThreeAvailable;
            m_helpLineThreeNumericEditor.Value = _setUpState.Scale.HelpLineThree;

            m_minimumUnit.Text = _setUpState.Scale.MeasurementUnit;
            m_maximumUnit.Text = _setUpState.Scale.MeasurementUnit;
            m_scaleSpacingUnit.Text = _setUpState.Scale.MeasurementUnit;
            m_helplineOneUnit.Text = _setUpState.Scale.MeasurementUnit;
            m_helplineTwoUnit.Text = _setUpState.Scale.MeasurementUnit;
            m_helplineThreeUnit.Text = _setUpState.Scale.MeasurementUnit;
            _allowExponentialLabels.Checked = _setUpState.Scale.IsExponentialYAxisLabelAllowed;
            // The item is found by comparing boxed enum values with Equals; First throws if the
            // stored GridLayout is not one of the three values InitGridLayout adds.
            _gridLayoutDropDownList.SelectedItem = _gridLayoutDropDownList.Items.Cast<Infragistics.Win.ValueListItem>().First(i => Equals(i.DataValue, _setUpState.Scale.GridLayout));
            _gridInterval.Value = _setUpState.Scale.CustomGridInterval;
            _gridIntervalUnitLabel.Text = _setUpState.Scale.MeasurementUnit;

            // Run after all checkboxes and the grid list are set, because both derive enabled
            // states from them.
            EnableDisableCustomGridInterval();
            EnableMinMax();

            //Digital measurement channels
            if (_isDigitalMeasurementChannel)
            {
                // For digital measurement channels, auto scaling and automatic spacing are forced
                // on, and help lines and exponential labels are forced off, whatever the state
                // held. Those controls are then locked. SaveSetUp writes these forced values back
                // whenever they differ from the state.
                _ScaleYAxisCheckbox.Enabled = false;
                _invertedCheckbox.Enabled = false;
                _LogarithmicScaleCheckbox.Enabled = false;

                _automaticScalingCheckbox.Checked = true;
                _automaticScalingCheckbox.Enabled = false;

                _scaleSpacingCheckbox.Checked = true;
                _scaleSpacingCheckbox.Enabled = false;

                _helpLineOneCheckbox.Checked = false;
                _helpLineOneCheckbox.Enabled = false;

                _helpLineTwoCheckbox.Checked = false;
                _helpLineTwoCheckbox.Enabled = false;

                _helpLineThreeCheckbox.Checked = false;
                _helpLineThreeCheckbox.Enabled = false;

                _minimumLabel.Enabled = false;
                _maximumLabel.Enabled = false;
                _scaleSpacingLabel.Enabled = false;

                _allowExponentialLabels.Checked = false;
                _allowExponentialLabels.Enabled = false;
            }
        }

        /// <summary>
        /// Does nothing beyond updating IsChanged when HasChanged finds no difference, so an
        /// untouched page leaves the state as it was.
        /// </summary>
        public void SaveSetUp()
        {
            IsChanged = HasChanged();
            if (!IsChanged)
            {
                return;
            }
            
            _setUpState.Scale.ScaleYAxisToMaxValue = _ScaleYAxisCheckbox.Checked;
            _setUpState.Scale.LogarithmicScale = _LogarithmicScaleCheckbox.Checked;
            _setUpState.Scale.ScaleInverted = _invertedCheckbox.Checked;
            _setUpState.Scale.AutoScale = _automaticScalingCheckbox.Checked;
            _setUpState.Scale.IsExponentialYAxisLabelAllowed = _allowExponentialLabels.Checked;

            // Minimum and maximum are written only when both manual conditions hold, so the stored
            // range is kept while auto or max-value scaling is on; this matches the condition
            // HasChanged uses.
            if (!_ScaleYAxisCheckbox.Checked && !_automaticScalingCheckbox.Checked)
            {
                _setUpState.Scale.Minimum = (double)m_minNumericEditor.Value;
                _setUpState.Scale.Maximum = (double)m_maxNumericEditor.Value;
            }

            _setUpState.Scale.ScaleSpacingAutomaticGeneration = _scaleSpacingCheckbox.Checked;
            // Spacing is written even in automatic mode, where the editor holds 0 if the box was
            // toggled on during this session.
            _setUpState.Scale.ScaleSpacing = (double)m_scaleSpacingNumericEditor.Value;
            // The selected item's value is the enum name string, parsed back here; this throws if
            // no item is selected.
            _setUpState.Scale.YAxisType = (YAxisType)Enum.Parse(typeof(YAxisType), m_yAxisCombobox.SelectedItem.DataValue.ToString());

            // When help lines are unavailable, their stored flags and values are left untouched,
            // the same rule HasChanged applies.
            if (_setUpState.Scale.IsHelpLineAvailable)
            {
                _setUpState.Scale.IsHelpLineOneAvailable = _helpLineOneCheckbox.Checked;
                _setUpState.Scale.HelpLineOne = (double)m_helpLineOneNumericEditor.Value;
                _setUpState.Scale.IsHelpLineTwoAvailable = _helpLineTwoCheckbox.Checked;
                _setUpState.Scale.HelpLineTwo = (double)m_helpLineTwoNumericEditor.Value;
                _setUpState.Scale.IsHelpLineThreeAvailable = _helpLineThreeCheckbox.Checked;
                _setUpState.Scale.HelpLineThree = (double)m_helpLineThreeNumericEditor.Value;
            }

            // The direct cast works because InitGridLayout stored the GridLayout values themselves
            // as item values.
            _setUpState.Scale.GridLayout = (GridLayout)_gridLayoutDropDownList.SelectedItem.DataValue;
            _setUpState.Scale.CustomGridInterval = (double)_gridInterval.Value;
        }
        
        public UserControl Page
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// False after LoadSetUp; each SaveSetUp replaces it with the result of HasChanged.
        /// </summary>
        public bool IsChanged
        {
            get;

            private set;
        }

        /// <summary>
        /// Uses the same condition that enables the min/max editors. For example, min 10 and max 10
        /// fails because the test is greater-or-equal. The user is shown an error box captioned
        /// with this control's Text, and false keeps the wizard from saving.
        /// </summary>
        public bool ValidateBeforeSaving()
        {
            // Check min value
            if (_setupLoaded &&
                !_ScaleYAxisCheckbox.Checked &&
                !_automaticScalingCheckbox.Checked &&
                (double)m_minNumericEditor.Value >= (double)m_maxNumericEditor.Value)
            {
                MessageBox.Show(
                    this,
                    Resources.Str_MinValueAlert,
                    Text,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                return false;
            }

            return true;
        }
        
        #region privatemethoden

        /// <summary>
        /// Initializes all controls, which displaying text.
        /// </summary>
        private void InitLocalization()
        {
            _groupBox.Text = Resources.ChannelScalePage_GroupBox;
            _scaleSpacingLabel.Text = Resources.ChannelScalePage_ScaleSpacingLabel;
            _yAxisLabel.Text = Resources.ChannelScalePage_YAxisLabel;
            _minimumLabel.Text = Resources.ChannelScalePage_MinimumLabel;
            _maximumLabel.Text = Resources.ChannelScalePage_MaximumLabel;
            _automaticScalingCheckbox.Text = Resources.ChannelScalePage_AutomaticScalingCheckbox;
            _helpLineOneCheckbox.Text = Resources.ChannelScalePage_HelpLineOneCheckbox;
            _helpLineTwoCheckbox.Text = Resources.ChannelScalePage_HelpLineTwoCheckbox;
            _helpLineThreeCheckbox.Text = Resources.ChannelScalePage_HelpLineThreeCheckbox;
            _invertedCheckbox.Text = Resources.ChannelScalePage_InvertedCheckbox;
            _LogarithmicScaleCheckbox.Text = Resources.ChannelScalePage_LogarithmicScaleCheckbox;
            _scaleSpacingCheckbox.Text = Resources.ChannelScalePage_ScaleSpacingCheckbox;
            _ScaleYAxisCheckbox.Text = Resources.ChannelScalePage_ScaleYAxisCheckbox;
            _allowExponentialLabels.Text = Resources.ChannelScalePage_AllowExponentialLabels;
            _gridLabel.Text = Resources.ChannelScalePage_GridLabel;
            _gridIntervalLabel.Text = Resources.ChannelScalePage_GridSpacing;
        }

        /// <summary>
        /// Initializes a given ComboBox with the different scale types defined in <see cref="YAxisType"/>.
        /// </summary>
        private static void InitYAxisType(UltraComboEditor comboBox)
        {
            // Each item's value is the enum name as a string, which LoadSetUp selects by and
            // SaveSetUp and HasChanged parse back; Default is selected until a load.
            comboBox.Items.Clear();
            comboBox.Items.Add(YAxisType.Default.ToString(), Resources.Str_YAxisType_Default);
            comboBox.Items.Add(YAxisType.WithoutScale.ToString(), Resources.Str_YAxisType_WithoutScale);
            comboBox.Items.Add(YAxisType.LeftSide.ToString(), Resources.Str_YAxisType_Left);
            comboBox.Items.Add(YAxisType.RightSide.ToString(), Resources.Str_YAxisType_Right);
            comboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Initializes a given ComboBox with the different grid objects defined in <see cref="GridLayout"/>.
        /// </summary>
        private static void InitGridLayout(UltraComboEditor dropDownList)
        {
            // Items carry the enum values themselves; index 1, the custom-interval option, is the
            // preselection until LoadSetUp replaces it.
            dropDownList.Items.Clear();
            dropDownList.Items.Add(GridLayout.EnabledWithAutomaticInterval, Resources.GridLayout_EnabledAutomaticInterval);
            dropDownList.Items.Add(GridLayout.EnabledWithCustomInterval, Resources.GridLayout_EnabledCustomInterval);
            dropDownList.Items.Add(GridLayout.Disabled, Resources.GridLayout_Disabled);
            dropDownList.SelectedIndex = 1;
        }
        
        /// <summary>
        /// Called when the scale spacing check box is checked or unchecked.
        /// </summary>
        private void OnScaleSpacingCheckedChanged(object sender, EventArgs e)
        {
            // Checking automatic spacing clears the editor to 0; unchecking restores the stored
            // spacing, not a value typed earlier in this session.
            m_scaleSpacingNumericEditor.Enabled = !_scaleSpacingCheckbox.Checked;
            m_scaleSpacingNumericEditor.Value = _scaleSpacingCheckbox.Checked ? 0 : _setUpState.Scale.ScaleSpacing;
        }

        /// <summary>
        /// Called when the scale y-axis check box is checked or unchecked.
        /// </summary>
        private void OnScaleYAxisCheckedChanged(object sender, EventArgs e)
        {
            EnableMinMax();
        }

        /// <summary>
        /// Called when the automatic scaling check box is checked or unchecked.
        /// </summary>
        private void OnAutomaticScalingCheckedChanged(object sender, EventArgs e)
        {
            EnableMinMax();
        }

        /// <summary>
        /// Minimum and maximum are editable only when neither max-value scaling nor auto scaling is
        /// checked; shared by LoadSetUp and both checkbox handlers.
        /// </summary>
        private void EnableMinMax()
        {
            if (!_ScaleYAxisCheckbox.Checked && !_automaticScalingCheckbox.Checked)
            {
                m_minNumericEditor.Enabled = true;
                m_maxNumericEditor.Enabled = true;
            }
            else
            {
                m_minNumericEditor.Enabled = false;
                m_maxNumericEditor.Enabled = false;
            }
        }

        /// <summary>
        /// Called when the help line one check box is checked or unchecked.
        /// </summary>
        private void OnHelpLineOneCheckedChanged(object sender, EventArgs e)
        {
            // Checking restores the stored help-line value and unchecking shows 0, so a value
            // typed before unchecking is lost.
            m_helpLineOneNumericEditor.Enabled = _helpLineOneCheckbox.Checked;
            m_helpLineOneNumericEditor.Value = _helpLineOneCheckbox.Checked ? _setUpState.Scale.HelpLineOne : 0;
        }

        /// <summary>
        /// Called when the help line two check box is checked or unchecked.
        /// </summary>
        private void OnHelpLineTwoCheckedChanged(object sender, EventArgs e)
        {
            m_helpLineTwoNumericEditor.Enabled = _helpLineTwoCheckbox.Checked;
            m_helpLineTwoNumericEditor.Value = _helpLineTwoCheckbox.Checked ? _setUpState.Scale.HelpLineTwo : 0;
        }

        /// <summary>
        /// Called when the help line three check box is checked or unchecked.
        /// </summary>
        private void OnHelpLineThreeCheckedChanged(object sender, EventArgs e)
        {
            m_helpLineThreeNumericEditor.Enabled = _helpLineThreeCheckbox.Checked;
            m_helpLineThreeNumericEditor.Value = _helpLineThreeCheckbox.Checked ? _setUpState.Scale.HelpLineThree : 0;
        }

        private void GridLayoutDropDownListOnValueChanged(object sender, EventArgs e)
        {
            EnableDisableCustomGridInterval();
        }

        /// <summary>
        /// Checks the groups in order and returns true at the first difference, comparing only the
        /// values SaveSetUp would write. Range and spacing use a 0.01 tolerance: stored 5.000
        /// against 5.005 differ by 0.005, so they count as unchanged. Help lines and the grid
        /// interval use double.Epsilon, so any nonzero difference counts.
        /// </summary>
        private bool HasChanged()
        {
            if (_setUpState.Scale.ScaleYAxisToMaxValue != _ScaleYAxisCheckbox.Checked ||
                _setUpState.Scale.LogarithmicScale != _LogarithmicScaleCheckbox.Checked ||
                _setUpState.Scale.ScaleInverted != _invertedCheckbox.Checked ||
                _setUpState.Scale.AutoScale != _automaticScalingCheckbox.Checked ||
                _setUpState.Scale.IsExponentialYAxisLabelAllowed != _allowExponentialLabels.Checked)
            {
                return true;
            }

            // The range is compared only while editable, so values left in disabled editors never
            // mark the page as changed.
            if (!_ScaleYAxisCheckbox.Checked && !_automaticScalingCheckbox.Checked)
            {
                if (Math.Abs(_setUpState.Scale.Minimum - (double)m_minNumericEditor.Value) > 0.01 ||
                    Math.Abs(_setUpState.Scale.Maximum - (double)m_maxNumericEditor.Value) > 0.01)
                {
                    return true;
                }
            }

            if (_setUpState.Scale.ScaleSpacingAutomaticGeneration != _scaleSpacingCheckbox.Checked ||
                Math.Abs(_setUpState.Scale.ScaleSpacing - (double)m_scaleSpacingNumericEditor.Value) > 0.01)
            {
                return true;
            }

            // Parses the selected item's enum name the same way SaveSetUp does, so both agree on
            // the chosen type.
            if (_setUpState.Scale.YAxisType != (YAxisType)Enum.Parse(typeof(YAxisType), m_yAxisCombobox.SelectedItem.DataValue.ToString()))
            {
                return true;
            }

            // Skipped when help lines are unavailable, mirroring SaveSetUp, so locked help-line
            // controls never trigger a save.
            if (_setUpState.Scale.IsHelpLineAvailable)
            {
                if (_setUpState.Scale.IsHelpLineOneAvailable != _helpLineOneCheckbox.Checked ||
                    Math.Abs(_setUpState.Scale.HelpLineOne - (double)m_helpLineOneNumericEditor.Value) > double.Epsilon ||
                    _setUpState.Scale.IsHelpLineTwoAvailable != _helpLineTwoCheckbox.Checked ||
                    Math.Abs(_setUpState.Scale.HelpLineTwo - (double)m_helpLineTwoNumericEditor.Value) > double.Epsilon ||
                    _setUpState.Scale.IsHelpLineThreeAvailable != _helpLineThreeCheckbox.Checked ||
                    Math.Abs(_setUpState.Scale.HelpLineThree - (double)m_helpLineThreeNumericEditor.Value) > double.Epsilon)
                {
                    return true;
                }
            }

            // Grid layout and interval are always compared, even when the interval editor is
            // disabled.
            if (_setUpState.Scale.GridLayout != (GridLayout)_gridLayoutDropDownList.SelectedItem.DataValue || 
                Math.Abs(_setUpState.Scale.CustomGridInterval - (double)_gridInterval.Value) > double.Epsilon)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Enables the interval editor and both its labels only for the custom-interval option.
        /// Equals is needed because the item value is a boxed object. Called from LoadSetUp and
        /// whenever the grid list value changes.
        /// </summary>
        private void EnableDisableCustomGridInterval()
        {
            bool customGridIntervalEnabled = Equals(
                _gridLayoutDropDownList.SelectedItem.DataValue,
                GridLayout.EnabledWithCustomInterval);
            
            _gridInterval.Enabled = customGridIntervalEnabled;
            _gridIntervalLabel.Enabled = customGridIntervalEnabled;
            _gridIntervalUnitLabel.Enabled = customGridIntervalEnabled;
        }

        #endregion
    }
}
