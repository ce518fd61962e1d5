/*
 * Edits the chart grid and live-update settings held in a shared IChartSetUpState as one wizard
 * page. The constructor fills the two combo boxes with fixed lists. LoadSetUp then copies the
 * state into the editors, and SaveSetUp writes the edited values back, parsing each combo's
 * DataValue into an enum. The numeric editors get their ranges in InitializeComponent: grid line
 * count 1–50, pen width 1–4 and step height 1–10. ValidateBeforeSaving accepts everything, so
 * those ranges and the list-only combos are what bound the values stored.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Plugin.Visualization.Wizard.ChannelSetUp;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.LiveView
{
	public class LiveChartMainSettingsPage : UserControl, ISetUpPageInfo
	{
		/// <summary>
		/// Shared setup state, read by LoadSetUp and written by SaveSetUp; it is passed in, not
		/// created here.
		/// </summary>
		private readonly IChartSetUpState m_setUpState;
		#region Controls

		private System.ComponentModel.IContainer components;

		#region

		private UltraGroupBox ultraGroupBox3;
		private UltraNumericEditor m_penWidthNumericEditor;
		private UltraComboEditor m_lineStyleCombobox;
		private Label label2;
		private Label label1;
		private UltraGroupBox ultraGroupBox2;
		private Label label3;
		private UltraComboEditor m_updateRateCombobox;
		private UltraNumericEditor m_stepHeightNumericEditor;
		private Label label4;
		private UltraNumericEditor m_lineNumberNumericEditor;
		private Label label5;
		#endregion

		#endregion

		/// <summary>
		/// The combo lists are built after InitializeComponent has created the editors, so
		/// LoadSetUp has items to select among.
		/// </summary>
		public LiveChartMainSettingsPage(IChartSetUpState setUpState)
		{
			InitializeComponent();
			m_setUpState = setUpState;

			InitDeviceUpdateRate(m_updateRateCombobox);

			InitLineStyles(m_lineStyleCombobox);
		}

		#region Implementation of ISetUpPageInfo

		public void LoadSetUp()
		{
			m_lineNumberNumericEditor.Value = m_setUpState.GridLineCount;
			m_penWidthNumericEditor.Value = m_setUpState.GridPenWidth;
			// GridLineStyle is stored as an int, and its invariant-culture string is the same text
			// InitLineStyles used as the item's DataValue, so formatting here must stay
			// culture-invariant too.
			ChannelSetUpHelpClass.SelectComboBoxItem(m_lineStyleCombobox,m_setUpState.GridLineStyle.ToString(CultureInfo.InvariantCulture));

			ChannelSetUpHelpClass.SelectComboBoxItem(m_updateRateCombobox,
													 m_setUpState.DeviceUpdateRate.ToString());
			m_stepHeightNumericEditor.Value = m_setUpState.StepHeight;

		}

		public void SaveSetUp()
		{
			m_setUpState.GridLineCount = (int) m_lineNumberNumericEditor.Value;
			m_setUpState.GridPenWidth = (int)m_penWidthNumericEditor.Value;
			// The DataValue is the integer string from InitLineStyles. Enum.Parse accepts numeric
			// strings, so the member with that value is found, and the cast turns it back into the
			// same int.
			m_setUpState.GridLineStyle = (int)Enum.Parse(typeof(ChartDashStyle), m_lineStyleCombobox.SelectedItem.DataValue.ToString());
			// Here the DataValue is the DeviceUpdateRateType itself: ToString gives the member
			// name and Enum.Parse reads it back. A null SelectedItem would throw, but both combos
			// are list-only and start at index 0.
			m_setUpState.DeviceUpdateRate = (DeviceUpdateRateType)Enum.Parse(typeof(DeviceUpdateRateType), m_updateRateCombobox.SelectedItem.DataValue.ToString()) ;
			m_setUpState.StepHeight = (int)m_stepHeightNumericEditor.Value;
		}

		/// <summary>
		/// No cross-field checks; the editors' min/max ranges and list-only combos are the only
		/// limits on input.
		/// </summary>
		public bool ValidateBeforeSaving()
		{
			return true;
		}

		public UserControl Page
		{
			get { return this; }
		}
		#endregion

		/// <summary>
		/// Each item's DataValue is the style's integer as an invariant string, and its display
		/// text is the enum name ("G" format). Solid, at index 0, is the default until LoadSetUp
		/// selects another.
		/// </summary>
		private static void InitLineStyles(UltraComboEditor comboBox)
		{
			comboBox.Items.Clear();
			comboBox.Items.Add(((int)ChartDashStyle.Solid).ToString(CultureInfo.InvariantCulture), ChartDashStyle.Solid.ToString("G"));
			comboBox.Items.Add(((int)ChartDashStyle.Dash).ToString(CultureInfo.InvariantCulture), ChartDashStyle.Dash.ToString("G"));
			comboBox.Items.Add(((int)ChartDashStyle.DashDot).ToString(CultureInfo.InvariantCulture), ChartDashStyle.DashDot.ToString("G"));
			comboBox.Items.Add(((int)ChartDashStyle.DashDotDot).ToString(CultureInfo.InvariantCulture), ChartDashStyle.DashDotDot.ToString("G"));
			comboBox.Items.Add(((int)ChartDashStyle.Dot).ToString(CultureInfo.InvariantCulture), ChartDashStyle.Dot.ToString("G"));
			comboBox.SelectedIndex = 0;
		}

		/// <summary>
		/// Items carry the enum value as DataValue with localized text for display; OneSecond, the
		/// first entry, is selected until LoadSetUp overrides it.
		/// </summary>
		private static void InitDeviceUpdateRate(UltraComboEditor comboBox)
		{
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
			comboBox.SelectedIndex = 0;
		}

		#region Auto Generated
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Text and layout come from this class's resources via ApplyResources; the numeric ranges
		/// and list-only drop-down styles are set in code below.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LiveChartMainSettingsPage));
			this.ultraGroupBox3 = new Infragistics.Win.Misc.UltraGroupBox();
			this.m_lineNumberNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
			this.m_penWidthNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
			this.m_lineStyleCombobox = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.label2 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.ultraGroupBox2 = new Infragistics.Win.Misc.UltraGroupBox();
			this.m_stepHeightNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
			this.label4 = new System.Windows.Forms.Label();
			this.m_updateRateCombobox = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
			this.label3 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox3)).BeginInit();
			this.ultraGroupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_lineNumberNumericEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_penWidthNumericEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_lineStyleCombobox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox2)).BeginInit();
			this.ultraGroupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_stepHeightNumericEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_updateRateCombobox)).BeginInit();
			this.SuspendLayout();
			// 
			// ultraGroupBox3
			// 
			resources.ApplyResources(this.ultraGroupBox3, "ultraGroupBox3");
			this.ultraGroupBox3.Controls.Add(this.m_lineNumberNumericEditor);
			this.ultraGroupBox3.Controls.Add(this.m_penWidthNumericEditor);
			this.ultraGroupBox3.Controls.Add(this.m_lineStyleCombobox);
			this.ultraGroupBox3.Controls.Add(this.label2);
			this.ultraGroupBox3.Controls.Add(this.label5);
			this.ultraGroupBox3.Controls.Add(this.label1);
			this.ultraGroupBox3.Name = "ultraGroupBox3";
			// 
			// m_lineNumberNumericEditor
			// 
			resources.ApplyResources(this.m_lineNumberNumericEditor, "m_lineNumberNumericEditor");
			this.m_lineNumberNumericEditor.MaxValue = 50;
			this.m_lineNumberNumericEditor.MinValue = 1;
			this.m_lineNumberNumericEditor.Name = "m_lineNumberNumericEditor";
			this.m_lineNumberNumericEditor.PromptChar = ' ';
			this.m_lineNumberNumericEditor.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
			// 
			// m_penWidthNumericEditor
			// 
			resources.ApplyResources(this.m_penWidthNumericEditor, "m_penWidthNumericEditor");
			this.m_penWidthNumericEditor.MaxValue = 4;
			this.m_penWidthNumericEditor.MinValue = 1;
			this.m_penWidthNumericEditor.Name = "m_penWidthNumericEditor";
			this.m_penWidthNumericEditor.PromptChar = ' ';
			this.m_penWidthNumericEditor.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
			// 
			// m_lineStyleCombobox
			// 
			this.m_lineStyleCombobox.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			resources.ApplyResources(this.m_lineStyleCombobox, "m_lineStyleCombobox");
			this.m_lineStyleCombobox.Name = "m_lineStyleCombobox";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// ultraGroupBox2
			// 
			resources.ApplyResources(this.ultraGroupBox2, "ultraGroupBox2");
			this.ultraGroupBox2.Controls.Add(this.m_stepHeightNumericEditor);
			this.ultraGroupBox2.Controls.Add(this.label4);
			this.ultraGroupBox2.Controls.Add(this.m_updateRateCombobox);
			this.ultraGroupBox2.Controls.Add(this.label3);
			this.ultraGroupBox2.Name = "ultraGroupBox2";
			// 
			// m_stepHeightNumericEditor
			// 
			resources.ApplyResources(this.m_stepHeightNumericEditor, "m_stepHeightNumericEditor");
			this.m_stepHeightNumericEditor.MaxValue = 10;
			this.m_stepHeightNumericEditor.MinValue = 1;
			this.m_stepHeightNumericEditor.Name = "m_stepHeightNumericEditor";
			this.m_stepHeightNumericEditor.PromptChar = ' ';
			this.m_stepHeightNumericEditor.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// m_updateRateCombobox
			// 
			this.m_updateRateCombobox.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
			resources.ApplyResources(this.m_updateRateCombobox, "m_updateRateCombobox");
			this.m_updateRateCombobox.Name = "m_updateRateCombobox";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// LiveChartMainSettingsPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.ultraGroupBox3);
			this.Controls.Add(this.ultraGroupBox2);
			this.Name = "LiveChartMainSettingsPage";
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox3)).EndInit();
			this.ultraGroupBox3.ResumeLayout(false);
			this.ultraGroupBox3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_lineNumberNumericEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_penWidthNumericEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_lineStyleCombobox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraGroupBox2)).EndInit();
			this.ultraGroupBox2.ResumeLayout(false);
			this.ultraGroupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_stepHeightNumericEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_updateRateCombobox)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}
}
