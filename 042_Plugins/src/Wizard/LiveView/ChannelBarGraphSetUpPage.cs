/*
 * Wizard page for one channel in a bar graph: its colour, whether automatic scaling is on, and a
 * minimum and maximum with the channel's measurement unit shown beside them. LoadSetUp copies
 * these from the channel set-up state into the controls. ValidateBeforeSaving rejects a range
 * whose minimum is not below its maximum, and SaveSetUp writes the controls back without
 * validating. The min/max editors are enabled only while the scaling checkbox is checked, and the
 * checkbox's change handler keeps them in step.
 */
using System;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Resources.Visualization;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.LiveView
{
    /// <summary>
    /// Setup interface for channel in Bar Graph.
    /// </summary>
    public partial class ChannelBarGraphSetUpPage : UserControl, ISetUpPageInfo
    {
        private readonly IChannelSetUpState m_setUpState;

        /// <summary>
        /// Worked out once from the channel's data type. For boolean channels, LoadSetUp forces the
        /// checkbox off and locks it.
        /// </summary>
        private readonly bool m_isDigitalMeasurementChannel;

        public UserControl Page
        {
            get { return this; }
        }

        public ChannelBarGraphSetUpPage(IChannelSetUpState setUpState)
        {
            InitializeComponent();

            m_setUpState = setUpState;
            m_isDigitalMeasurementChannel = setUpState.Formatting.DataType == Common.Interfaces.Enums.ChannelDataType.BooleanNumericDataType;
        }

        public void LoadSetUp()
        {
            m_colorPicker.Color = m_setUpState.Formatting.Color;

            m_automaticScalingCheckbox.Checked = m_setUpState.Scale.AutoScale;

            // Unset limits arrive as NaN and are shown as 0. For example, a NaN minimum with a
            // maximum of 100 shows 0 and 100.
            m_minNumericEditor.Value = Double.IsNaN(m_setUpState.Scale.Minimum) ? 0 : m_setUpState.Scale.Minimum;
            m_maxNumericEditor.Value = Double.IsNaN(m_setUpState.Scale.Maximum) ? 0 : m_setUpState.Scale.Maximum;

            m_minimumUnit.Text = m_setUpState.Scale.MeasurementUnit;
            m_maximumUnit.Text = m_setUpState.Scale.MeasurementUnit;

            // Runs after the stored AutoScale is applied, so for digital channels it overrides the
            // stored value.
            if (m_isDigitalMeasurementChannel)
            {
                m_automaticScalingCheckbox.Checked = false;
                m_automaticScalingCheckbox.Enabled = false;
            }

            // Needed because setting Checked to the value it already has raises no CheckedChanged
            // event, which would leave the editors' enabled state unsynced.
            EnableMinMax();
        }

        public void SaveSetUp()
        {
            m_setUpState.Formatting.Color = m_colorPicker.Color;

            m_setUpState.Scale.AutoScale = m_automaticScalingCheckbox.Checked;
            // Minimum and maximum are written only when the checkbox is checked. Otherwise the
            // state keeps its earlier limits.
            if (m_automaticScalingCheckbox.Checked)
            {
                m_setUpState.Scale.Minimum = (Double) m_minNumericEditor.Value;
                m_setUpState.Scale.Maximum = (Double) m_maxNumericEditor.Value;
            }
        }

        public bool ValidateBeforeSaving()
        {
            if (m_automaticScalingCheckbox.Checked)
            {
                // Equal values also fail, e.g. 5 and 5. The alert uses the page's Text as its
                // caption.
                if (((Double) m_minNumericEditor.Value) >= ((Double) m_maxNumericEditor.Value))
                {
                    MessageBox.Show(this, Resources.Str_MinValueAlert, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);

                    return false;
                }
            }

            return true;
        }

        void EnableMinMax()
        {
            if (m_automaticScalingCheckbox.Checked)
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

        private void m_automaticScalingCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            EnableMinMax();
        }
    }
}
