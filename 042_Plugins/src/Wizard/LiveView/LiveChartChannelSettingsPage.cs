/*
 * Presents one chart channel's line formatting and Y-axis scale options as a wizard page. The
 * constructor sets up the editors, LoadSetUp copies values from the shared set-up state into them,
 * change handlers keep dependent controls enabled or disabled, and SaveSetUp writes the values
 * back. ValidateBeforeSaving checks min against max only after LoadSetUp has run. For digital
 * measurement channels the scaling options are locked to automatic.
 */
using System;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Plugin.Visualization.Wizard.ChannelSetUp;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using VisualizationResources = Jalvirio.Fdm.Common.Resources.Visualization.Resources;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.LiveView
{
	public class LiveChartChannelSettingsPage : UserControl, ISetUpPageInfo
	{
		/// <summary>
		/// Shared state that LoadSetUp reads and SaveSetUp writes; the scale-spacing handler also
		/// reads its stored spacing.
		/// </summary>
		readonly IChannelSetUpState m_setUpState;
		readonly bool m_isDigitalMeasurementChannel;
		/// <summary>
		/// Set by LoadSetUp; until then ValidateBeforeSaving accepts without checking the range.
		/// </summary>
		bool m_setupLoaded;
		System.ComponentModel.IContainer components;
		GroupBox groupBox1;
		UltraColorPicker m_colorPicker;
		UltraNumericEditor m_penWidthNumericEditor;
		UltraComboEditor m_lineStyleCombobox;
		Label label1;
		Label label2;
		GroupBox groupBox2;
		CheckBox m_automaticScalingCheckbox;
		CheckBox m_ScaleYAxisCheckbox;
		UltraComboEditor m_yAxisCombobox;
		CheckBox m_LogarithmicScaleCheckbox;
		CheckBox m_invertedCheckbox;
		Label label5;
		UltraNumericEditor m_minNumericEditor;
		Label m_minimumUnit;
		Label label7;
		UltraNumericEditor m_maxNumericEditor;
		Label m_maximumUnit;
		CheckBox m_scaleSpacingCheckbox;
		Label label10;
		Label label11;
		UltraNumericEditor m_scaleSpacingNumericEditor;
		Label m_scaleSpacingUnit;
		Label label3;

		public LiveChartChannelSettingsPage(IChannelSetUpState setUpState)
		{
			InitializeComponent();
			// Replaces the designer's two-decimal mask with the state's decimal places, e.g.
			// DecimalPlaces 3 gives "{double:-9.3}"; it must follow InitializeComponent, which
			// creates the editors.
			m_minNumericEditor.MaskInput = "{double:-9." + setUpState.Scale.DecimalPlaces + "}";
			m_maxNumericEditor.MaskInput = "{double:-9." + setUpState.Scale.DecimalPlaces + "}";
			m_scaleSpacingNumericEditor.MaskInput = "{double:-9." + setUpState.Scale.DecimalPlaces + "}";

			// Both combos are filled here so LoadSetUp can select items by data value.
			InitLineStyles(m_lineStyleCombobox);
			InitYAxisType(m_yAxisCombobox);
			m_setUpState = setUpState;
			m_isDigitalMeasurementChannel = setUpState.Formatting.DataType == ChannelDataType.DigitalMeasurements;
		}

		#region ISetUpPageInfo members

		public UserControl Page
		{
			get
			{
				return this;
			}
		}

		public void LoadSetUp()
		{
			m_colorPicker.Color = m_setUpState.Formatting.Color;
			m_penWidthNumericEditor.Value = m_setUpState.Formatting.LinePenWidth;
			ChannelSetUpHelpClass.SelectComboBoxItem(m_lineStyleCombobox, m_setUpState.Formatting.LineStyle);
			// Line style is editable only at pen width 1, the same rule the pen width handler
			// applies.
			m_lineStyleCombobox.Enabled = m_setUpState.Formatting.LinePenWidth == 1;
			m_setupLoaded = true;
			m_ScaleYAxisCheckbox.Checked = m_setUpState.Scale.ScaleYAxisToMaxValue;
			m_LogarithmicScaleCheckbox.Checked = m_setUpState.Scale.LogarithmicScale;
			m_invertedCheckbox.Checked = m_setUpState.Scale.ScaleInverted;
			m_automaticScalingCheckbox.Checked = m_setUpState.Scale.AutoScale;
			m_minNumericEditor.Enabled = !m_setUpState.Scale.ScaleYAxisToMaxValue;
			m_maxNumericEditor.Enabled = !m_setUpState.Scale.ScaleYAxisToMaxValue;
			// A NaN limit is shown as 0.
			m_minNumericEditor.Value = double.IsNaN(m_setUpState.Scale.Minimum) ? 0 : m_setUpState.Scale.Minimum;
			m_maxNumericEditor.Value = double.IsNaN(m_setUpState.Scale.Maximum) ? 0 : m_setUpState.Scale.Maximum;
			m_scaleSpacingCheckbox.Checked = m_setUpState.Scale.ScaleSpacingAutomaticGeneration;
			// Overwrites whatever the spacing checkbox handler put into the editor when the
			// checkbox was set just above.
			m_scaleSpacingNumericEditor.Value = m_setUpState.Scale.ScaleSpacing;
			m_scaleSpacingNumericEditor.Enabled = !m_setUpState.Scale.ScaleSpacingAutomaticGeneration;

			// Selects by enum name, which is the data value InitYAxisType stores.
			ChannelSetUpHelpClass.SelectComboBoxItem(m_yAxisCombobox, m_setUpState.Scale.YAxisType.ToString());

			m_minimumUnit.Text = m_setUpState.Scale.MeasurementUnit;
			m_maximumUnit.Text = m_setUpState.Scale.MeasurementUnit;
			m_scaleSpacingUnit.Text = m_setUpState.Scale.MeasurementUnit;

			// Sets the min/max editors from both the Y-axis and the automatic scaling checkboxes.
			EnableMinMax();

			// Digital channels get automatic scaling and spacing forced on and their controls
			// disabled. Through the checkbox handlers this also disables the min/max and spacing
			// editors.
			if (m_isDigitalMeasurementChannel)
			{
				m_ScaleYAxisCheckbox.Enabled = false;
				m_invertedCheckbox.Enabled = false;
				m_LogarithmicScaleCheckbox.Enabled = false;
				m_automaticScalingCheckbox.Checked = true;
				m_automaticScalingCheckbox.Enabled = false;
				m_scaleSpacingCheckbox.Checked = true;
				m_scaleSpacingCheckbox.Enabled = false;
				label5.Enabled = false;
				label7.Enabled = false;
				label10.Enabled = false;
			}
		}

		public void SaveSetUp()
		{
			m_setUpState.Formatting.Color = m_colorPicker.Color;
			// A disabled pen width editor is saved as width 1.
			m_setUpState.Formatting.LinePenWidth = m_penWidthNumericEditor.Enabled ? (int)m_penWidthNumericEditor.Value : 1;
			// When the combo is disabled (width not 1), Solid is saved instead of the selection.
			m_setUpState.Formatting.LineStyle = m_lineStyleCombobox.Enabled ? (int)m_lineStyleCombobox.SelectedItem.DataValue : (int)ChartDashStyle.Solid;
			m_setUpState.Scale.ScaleYAxisToMaxValue = m_ScaleYAxisCheckbox.Checked;
			m_setUpState.Scale.LogarithmicScale = m_LogarithmicScaleCheckbox.Checked;
			m_setUpState.Scale.ScaleInverted = m_invertedCheckbox.Checked;
			m_setUpState.Scale.AutoScale = m_automaticScalingCheckbox.Checked;

			// Min and max are written only for a manual range; otherwise the previously stored
			// limits stay untouched.
			if (!m_ScaleYAxisCheckbox.Checked && !m_automaticScalingCheckbox.Checked)
			{
				m_setUpState.Scale.Minimum = (double)m_minNumericEditor.Value;
				m_setUpState.Scale.Maximum = (double)m_maxNumericEditor.Value;
			}

			m_setUpState.Scale.ScaleSpacingAutomaticGeneration = m_scaleSpacingCheckbox.Checked;
			m_setUpState.Scale.ScaleSpacing = (double)m_scaleSpacingNumericEditor.Value;

			// Turns the selected data value, an enum name, back into YAxisType.
			m_setUpState.Scale.YAxisType = (YAxisType)Enum.Parse(typeof(YAxisType), m_yAxisCombobox.SelectedItem.DataValue.ToString());
		}

		/// <summary>
		/// Proved that max value is bigger than min value
		/// </summary>
		public bool ValidateBeforeSaving()
		{
			// Equal limits are rejected too, e.g. min 5 and max 5 fail, while min 5 and max 6
			// pass.
			if (m_setupLoaded && !m_ScaleYAxisCheckbox.Checked && !m_automaticScalingCheckbox.Checked && (double)m_minNumericEditor.Value >= (double)m_maxNumericEditor.Value)
			{
				MessageBox.Show(this, VisualizationResources.Str_MinValueAlert, Text, MessageBoxButtons.OK, MessageBoxIcon.Stop,
								MessageBoxDefaultButton.Button1, 0);
				return false;
			}
			
			return true;
		}

		#endregion

		/// <summary>
		/// Each item pairs the dash style's int value with its name; index 0 is Solid, which the
		/// pen width handler falls back to.
		/// </summary>
		static void InitLineStyles(UltraComboEditor comboBox)
		{
			comboBox.Items.Clear();
			comboBox.Items.Add((int)ChartDashStyle.Solid, ChartDashStyle.Solid.ToString("G"));
			comboBox.Items.Add((int)ChartDashStyle.Dash, ChartDashStyle.Dash.ToString("G"));
			comboBox.Items.Add((int)ChartDashStyle.DashDot, ChartDashStyle.DashDot.ToString("G"));
			comboBox.Items.Add((int)ChartDashStyle.DashDotDot, ChartDashStyle.DashDotDot.ToString("G"));
			comboBox.Items.Add((int)ChartDashStyle.Dot, ChartDashStyle.Dot.ToString("G"));
			comboBox.SelectedIndex = 0;
		}

		/// <summary>
		/// The data values are enum names so that LoadSetUp and SaveSetUp can round-trip the axis
		/// type as text.
		/// </summary>
		static void InitYAxisType(UltraComboEditor comboBox)
		{
			comboBox.Items.Clear();
			comboBox.Items.Add(YAxisType.Default.ToString(), VisualizationResources.Str_YAxisType_Default);
			comboBox.Items.Add(YAxisType.NoAxis.ToString(), VisualizationResources.Str_YAxisType_WithoutScale);
			comboBox.Items.Add(YAxisType.LeftSide.ToString(), VisualizationResources.Str_YAxisType_Left);
			comboBox.Items.Add(YAxisType.RightSide.ToString(), VisualizationResources.Str_YAxisType_Right);
			comboBox.SelectedIndex = 0;
		}

		/// <summary>
		/// Min and max are editable only while neither the Y-axis checkbox nor automatic scaling is
		/// checked.
		/// </summary>
		void EnableMinMax()
		{
			if (!m_ScaleYAxisCheckbox.Checked && !m_automaticScalingCheckbox.Checked)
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
		/// The designer limits width to 1–4; any width above 1 disables the style combo and resets
		/// it to Solid.
		/// </summary>
		void m_penWidthNumericEditor_ValueChanged(object sender, EventArgs e)
		{
			if ((int)m_penWidthNumericEditor.Value == 1)
			{
				m_lineStyleCombobox.Enabled = true;
			}
			else
			{
				m_lineStyleCombobox.Enabled = false;
				m_lineStyleCombobox.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Checking the box shows 0. Unchecking it restores the spacing stored in the state, not
		/// the last typed value.
		/// </summary>
		void m_scaleSpacingCheckbox_CheckedChanged(object sender, EventArgs e)
		{
			m_scaleSpacingNumericEditor.Enabled = !m_scaleSpacingCheckbox.Checked;
			m_scaleSpacingNumericEditor.Value = m_scaleSpacingCheckbox.Checked ? 0 : m_setUpState.Scale.ScaleSpacing;
		}

		/// <summary>
		/// Both scaling checkboxes share EnableMinMax, so either one can lock the range.
		/// </summary>
		void m_ScaleYAxisCheckbox_CheckedChanged(object sender, EventArgs e)
		{
			EnableMinMax();
		}

		void m_automaticScalingCheckbox_CheckedChanged(object sender, EventArgs e)
		{
			EnableMinMax();
		}

		#region Component designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the controls and wires the change handlers; the min, max and spacing masks set
		/// here are replaced in the constructor.
		/// </summary>
		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Jalvirio.Fdm.Plugin.Visualization.Wizard.LiveView.LiveChartChannelSettingsPage));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.m_colorPicker = new Infragistics.Win.UltraWinEditors.UltraColorPicker();
			this.m_penWidthNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
			this.m_lineStyleCombobox = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.m_automaticScalingCheckbox = new System.Windows.Forms.CheckBox();
			this.m_ScaleYAxisCheckbox = new System.Windows.Forms.CheckBox();
			this.m_yAxisCombobox = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.m_LogarithmicScaleCheckbox = new System.Windows.Forms.CheckBox();
			this.m_invertedCheckbox = new System.Windows.Forms.CheckBox();
			this.label5 = new System.Windows.Forms.Label();
			this.m_minNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
			this.m_minimumUnit = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.m_maxNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
			this.m_maximumUnit = new System.Windows.Forms.Label();
			this.m_scaleSpacingCheckbox = new System.Windows.Forms.CheckBox();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.m_scaleSpacingNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
			this.m_scaleSpacingUnit = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_colorPicker)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_penWidthNumericEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_lineStyleCombobox)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_yAxisCombobox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_minNumericEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_maxNumericEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_scaleSpacingNumericEditor)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.m_colorPicker);
			this.groupBox1.Controls.Add(this.m_penWidthNumericEditor);
			this.groupBox1.Controls.Add(this.m_lineStyleCombobox);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// m_colorPicker
			// 
			resources.ApplyResources(this.m_colorPicker, "m_colorPicker");
			this.m_colorPicker.Color = System.Drawing.SystemColors.Control;
			this.m_colorPicker.DefaultColor = System.Drawing.Color.Empty;
			this.m_colorPicker.Name = "m_colorPicker";
			// 
			// m_penWidthNumericEditor
			// 
			resources.ApplyResources(this.m_penWidthNumericEditor, "m_penWidthNumericEditor");
			this.m_penWidthNumericEditor.MaxValue = 4;
			this.m_penWidthNumericEditor.MinValue = 1;
			this.m_penWidthNumericEditor.Name = "m_penWidthNumericEditor";
			this.m_penWidthNumericEditor.PromptChar = ' ';
			this.m_penWidthNumericEditor.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
			this.m_penWidthNumericEditor.ValueChanged += new System.EventHandler(this.m_penWidthNumericEditor_ValueChanged);
			// 
			// m_lineStyleCombobox
			// 
			resources.ApplyResources(this.m_lineStyleCombobox, "m_lineStyleCombobox");
			this.m_lineStyleCombobox.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.m_lineStyleCombobox.Name = "m_lineStyleCombobox";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Controls.Add(this.m_automaticScalingCheckbox);
			this.groupBox2.Controls.Add(this.m_ScaleYAxisCheckbox);
			this.groupBox2.Controls.Add(this.m_yAxisCombobox);
			this.groupBox2.Controls.Add(this.m_LogarithmicScaleCheckbox);
			this.groupBox2.Controls.Add(this.m_invertedCheckbox);
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Controls.Add(this.m_minNumericEditor);
			this.groupBox2.Controls.Add(this.m_minimumUnit);
			this.groupBox2.Controls.Add(this.label7);
			this.groupBox2.Controls.Add(this.m_maxNumericEditor);
			this.groupBox2.Controls.Add(this.m_maximumUnit);
			this.groupBox2.Controls.Add(this.m_scaleSpacingCheckbox);
			this.groupBox2.Controls.Add(this.label10);
			this.groupBox2.Controls.Add(this.label11);
			this.groupBox2.Controls.Add(this.m_scaleSpacingNumericEditor);
			this.groupBox2.Controls.Add(this.m_scaleSpacingUnit);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// m_automaticScalingCheckbox
			// 
			resources.ApplyResources(this.m_automaticScalingCheckbox, "m_automaticScalingCheckbox");
			this.m_automaticScalingCheckbox.Name = "m_automaticScalingCheckbox";
			this.m_automaticScalingCheckbox.UseVisualStyleBackColor = true;
			this.m_automaticScalingCheckbox.CheckedChanged += new System.EventHandler(this.m_automaticScalingCheckbox_CheckedChanged);
			// 
			// m_ScaleYAxisCheckbox
			// 
			resources.ApplyResources(this.m_ScaleYAxisCheckbox, "m_ScaleYAxisCheckbox");
			this.m_ScaleYAxisCheckbox.Name = "m_ScaleYAxisCheckbox";
			this.m_ScaleYAxisCheckbox.UseVisualStyleBackColor = true;
			this.m_ScaleYAxisCheckbox.CheckedChanged += new System.EventHandler(this.m_ScaleYAxisCheckbox_CheckedChanged);
			// 
			// m_yAxisCombobox
			// 
			resources.ApplyResources(this.m_yAxisCombobox, "m_yAxisCombobox");
			this.m_yAxisCombobox.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			this.m_yAxisCombobox.Name = "m_yAxisCombobox";
			// 
			// m_LogarithmicScaleCheckbox
			// 
			resources.ApplyResources(this.m_LogarithmicScaleCheckbox, "m_LogarithmicScaleCheckbox");
			this.m_LogarithmicScaleCheckbox.Name = "m_LogarithmicScaleCheckbox";
			this.m_LogarithmicScaleCheckbox.UseVisualStyleBackColor = true;
			// 
			// m_invertedCheckbox
			// 
			resources.ApplyResources(this.m_invertedCheckbox, "m_invertedCheckbox");
			this.m_invertedCheckbox.Name = "m_invertedCheckbox";
			this.m_invertedCheckbox.UseVisualStyleBackColor = true;
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// m_minNumericEditor
			// 
			resources.ApplyResources(this.m_minNumericEditor, "m_minNumericEditor");
			this.m_minNumericEditor.MaskInput = "{double:-9.2}";
			this.m_minNumericEditor.Name = "m_minNumericEditor";
			this.m_minNumericEditor.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
			this.m_minNumericEditor.PromptChar = ' ';
			// 
			// m_minimumUnit
			// 
			resources.ApplyResources(this.m_minimumUnit, "m_minimumUnit");
			this.m_minimumUnit.Name = "m_minimumUnit";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// m_maxNumericEditor
			// 
			resources.ApplyResources(this.m_maxNumericEditor, "m_maxNumericEditor");
			this.m_maxNumericEditor.MaskInput = "{double:-9.2}";
			this.m_maxNumericEditor.Name = "m_maxNumericEditor";
			this.m_maxNumericEditor.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
			this.m_maxNumericEditor.PromptChar = ' ';
			// 
			// m_maximumUnit
			// 
			resources.ApplyResources(this.m_maximumUnit, "m_maximumUnit");
			this.m_maximumUnit.Name = "m_maximumUnit";
			// 
			// m_scaleSpacingCheckbox
			// 
			resources.ApplyResources(this.m_scaleSpacingCheckbox, "m_scaleSpacingCheckbox");
			this.m_scaleSpacingCheckbox.Name = "m_scaleSpacingCheckbox";
			this.m_scaleSpacingCheckbox.UseVisualStyleBackColor = true;
			this.m_scaleSpacingCheckbox.CheckedChanged += new System.EventHandler(this.m_scaleSpacingCheckbox_CheckedChanged);
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.Name = "label10";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// m_scaleSpacingNumericEditor
			// 
			resources.ApplyResources(this.m_scaleSpacingNumericEditor, "m_scaleSpacingNumericEditor");
			this.m_scaleSpacingNumericEditor.MaskInput = "{double:-9.2}";
			this.m_scaleSpacingNumericEditor.Name = "m_scaleSpacingNumericEditor";
			this.m_scaleSpacingNumericEditor.NumericType = Infragistics.Win.UltraWinEditors.NumericType.Double;
			this.m_scaleSpacingNumericEditor.PromptChar = ' ';
			// 
			// m_scaleSpacingUnit
			// 
			resources.ApplyResources(this.m_scaleSpacingUnit, "m_scaleSpacingUnit");
			this.m_scaleSpacingUnit.Name = "m_scaleSpacingUnit";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Name = "LiveChartChannelSettingsPage";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_colorPicker)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_penWidthNumericEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_lineStyleCombobox)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_yAxisCombobox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_minNumericEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_maxNumericEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_scaleSpacingNumericEditor)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
