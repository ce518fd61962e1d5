/*
 * A wizard page that shows the chart settings held in an IChartSetUpState and writes the edited
 * values back. The constructor builds the controls and fills the combo boxes. LoadSetUp then
 * copies the state into the controls, and SaveSetUp reads the controls back into the same state
 * object. The combos must be filled before LoadSetUp runs, because the stored values are matched
 * against the item data values. While the page is open, two ValueChanged handlers keep the
 * analogue and digital percentages summing to 100. A third handler enables the interval editor
 * only for a concrete interval unit.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Resources.Visualization;
using Jalvirio.Fdm.Plugin.Visualization.Wizard.ChannelSetUp;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChartSetUp
{
	/// <summary>
	/// Main Settings page of the chart wizard
	/// </summary>
	public class ChartMainSettingsPage : UserControl, ISetUpPageInfo
	{
		#region Private fields

		/// <summary>
		/// Shared by LoadSetUp, which only reads it, and SaveSetUp, which only writes it.
		/// </summary>
		private readonly IChartSetUpState _setUpState;

		#endregion

		#region Ctor

		/// <summary>
		/// InitializeComponent must run first, because the Init helpers fill combo boxes that it
		/// creates. Both line-style combos get the same item list.
		/// </summary>
		public ChartMainSettingsPage(IChartSetUpState setUpState)
		{
			InitializeComponent();

			_setUpState = setUpState;
			InitHelpLineColorStyle(m_helpLineColorCombobox);
			InitLineStyles(m_lineStyleCombobox);
			InitLineStyles(_gridStyleComboEditor);
			InitGridIntervals(_gridIntervalTypeComboBox);
		}

        #endregion

        #region Implementation ISetUpPageInfo
        
        /// <summary>
		/// Loads new settings
		/// </summary>
		public void LoadSetUp()
		{
			m_allYAxesCheckBox.Checked = _setUpState.ShowMultiYAxis;
			m_eventsCheckBox.Checked = _setUpState.ShowEvents;
			m_legendCheckBox.Checked = _setUpState.ShowLegend;
			m_buttonsCheckBox.Checked = _setUpState.ShowBottomButtons;
			m_activatedCheckBox.Checked = _setUpState.BackgroundActivated;
			m_xAxisRadioBox.Checked = _setUpState.Zoom == ZoomDirectionType.XAxis;
			// Any Zoom value other than XAxis is shown as the x-and-y choice.
			m_xyAxisRadioBox.Checked = ! (m_xAxisRadioBox.Checked);
			// HelpLineColor is turned into its enum name and HelpLineStyle into an invariant
			// numeric string, matching the two kinds of data value that the Init helpers store.
			ChannelSetUpHelpClass.SelectComboBoxItem(m_helpLineColorCombobox, _setUpState.HelpLineColor.ToString());
			m_penWidthNumericEditor.Value = _setUpState.HelpLinePenWidth;
			ChannelSetUpHelpClass.SelectComboBoxItem(m_lineStyleCombobox, _setUpState.HelpLineStyle.ToString(CultureInfo.InvariantCulture));

			_gridLineWidthNumericEditor.Value = _setUpState.GridPenWidth;
			ChannelSetUpHelpClass.SelectComboBoxItem(_gridStyleComboEditor, _setUpState.GridLineStyle.ToString(CultureInfo.InvariantCulture));

            m_stepHeightNumericEditor.Value = _setUpState.StepHeight;

		    // When no display area is available, the group is hidden and SaveSetUp leaves
		    // DisplayArea alone.
		    if (_setUpState.IsDisplayAreaAvailable)
		    {
			    m_Analogue.Value = _setUpState.DisplayArea;
			    // Digital is the complement of analogue, so a DisplayArea of 70 shows as 70 and
			    // 30.
			    m_Digital.Value = 100 - _setUpState.DisplayArea;
		    }
	        else
	        {
	            _areaGroupBox.Visible = false;
	        }

            _gridIntervalEditor.Value = _setUpState.GridInterval;
			ChannelSetUpHelpClass.SelectComboBoxItem(_gridIntervalTypeComboBox, _setUpState.GridIntervalType);

		    // Called directly so that the interval editor's enabled state matches the loaded type
		    // even if the selection did not change.
		    RefreshGridIntervalSelection();
		}

		/// <summary>
		/// Saves new settings
		/// </summary>
		public void SaveSetUp()
		{
			_setUpState.ShowMultiYAxis = m_allYAxesCheckBox.Checked;
			_setUpState.ShowEvents = m_eventsCheckBox.Checked;
			_setUpState.ShowLegend = m_legendCheckBox.Checked;
			_setUpState.ShowBottomButtons = m_buttonsCheckBox.Checked;
			_setUpState.BackgroundActivated = m_activatedCheckBox.Checked;
			// Any radio state other than x-axis saves XAxisAndYAxis.
			_setUpState.Zoom = m_xAxisRadioBox.Checked ? ZoomDirectionType.XAxis : ZoomDirectionType.XAxisAndYAxis;
			// The data value here is an enum name string, parsed back into HelpLineColorType. The
			// combo starts at index 0, so an item is normally selected.
			_setUpState.HelpLineColor = (HelpLineColorType)Enum.Parse(typeof(HelpLineColorType), m_helpLineColorCombobox.SelectedItem.DataValue.ToString());
			_setUpState.HelpLinePenWidth = (int)m_penWidthNumericEditor.Value;
			// The data value is a numeric string. Enum.Parse accepts it, and the result is stored
			// as an int.
			_setUpState.HelpLineStyle = (int)Enum.Parse(typeof(ChartDashStyle), m_lineStyleCombobox.SelectedItem.DataValue.ToString());

			_setUpState.GridPenWidth = (int)_gridLineWidthNumericEditor.Value;
			_setUpState.GridLineStyle = (int)Enum.Parse(typeof(ChartDashStyle), _gridStyleComboEditor.SelectedItem.DataValue.ToString());

            _setUpState.StepHeight = (int)m_stepHeightNumericEditor.Value;

			if (_setUpState.IsDisplayAreaAvailable)
				_setUpState.DisplayArea = (int)m_Analogue.Value;

			// This combo stores boxed GridIntervalType values, so it is cast directly instead of
			// being parsed from text.
			var selectedGridIntervalType = (GridIntervalType)_gridIntervalTypeComboBox.SelectedItem.DataValue;
			// The interval is raised to at least 1 and capped for the chosen unit before it is
			// stored.
			int selectedGridInterval = GetSaveGridInterval((int)_gridIntervalEditor.Value, selectedGridIntervalType);
			_setUpState.GridIntervalType = selectedGridIntervalType;
			_setUpState.GridInterval = selectedGridInterval;
		}

		/// <summary>
		/// Validates settings
		/// </summary>
		/// <returns>Returns true if settings are valid</returns>
		public bool ValidateBeforeSaving()
		{
			return true;
		}

		/// <summary>
		/// User interface of the page
		/// </summary>
		public UserControl Page
		{
			// The page is its own user interface.
			get { return this; }
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Each item's data value is the enum name and its text comes from resources. ChannelColor,
		/// the first item, is the default.
		/// </summary>
		private static void InitHelpLineColorStyle(UltraComboEditor comboBox)
		{
			comboBox.Items.Clear();

			comboBox.Items.Add(HelpLineColorType.ChannelColor.ToString(), Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_HelpLineColor_ChannelColor);
			comboBox.Items.Add(HelpLineColorType.Black.ToString(), Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_HelpLineColor_Black);
			comboBox.Items.Add(HelpLineColorType.Gray.ToString(), Jalvirio.Fdm.Common.Resources.Visualization.Resources.Str_HelpLineColor_Grey);

			comboBox.SelectedIndex = 0;
		}

		/// <summary>
		/// Each item's data value is the style's integer as an invariant string, and its display
		/// text is the enum name. The first item, Solid, is the default.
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
		/// Items are keyed by the GridIntervalType values themselves. Auto is first and is the
		/// default, which leaves the interval editor disabled.
		/// </summary>
		private static void InitGridIntervals(UltraComboEditor comboBox)
		{
			comboBox.Items.Clear();

			comboBox.Items.Add(GridIntervalType.Auto, Resources.GridInterval_Auto);
			comboBox.Items.Add(GridIntervalType.Milliseconds, Resources.GridInterval_Milliseconds);
			comboBox.Items.Add(GridIntervalType.Seconds, Resources.GridInterval_Seconds);
			comboBox.Items.Add(GridIntervalType.Minutes, Resources.GridInterval_Minutes);
			comboBox.Items.Add(GridIntervalType.Hours, Resources.GridInterval_Hours);
			comboBox.Items.Add(GridIntervalType.Days, Resources.GridInterval_Days);
			comboBox.Items.Add(GridIntervalType.Weeks, Resources.GridInterval_Weeks);
			comboBox.Items.Add(GridIntervalType.Months, Resources.GridInterval_Months);
			comboBox.Items.Add(GridIntervalType.Years, Resources.GridInterval_Years);

			comboBox.SelectedIndex = 0;
		}
		#endregion

		#region Events

		/// <summary>
		/// Keeps analogue plus digital at 100 in steps of 5. A typed value that is not a multiple
		/// of 5, such as 73, is reset to 100 minus digital (for example 70 when digital is 30). A
		/// valid value such as 75 sets digital to 25. That in turn fires DigitalOnValueChanged,
		/// which writes the same 75 back. The editors' ranges (analogue 20 to 100, digital 0 to 80)
		/// match this sum.
		/// </summary>
		private void AnalogueOnValueChanged(object sender, EventArgs e)
		{
			if ((int)m_Analogue.Value % 5 != 0)
			{
				m_Analogue.Value = 100 - (int)m_Digital.Value;
			}
			else
			{
				m_Digital.Value = 100 - (int)m_Analogue.Value;
			}
		}

		/// <summary>
		/// Mirror of AnalogueOnValueChanged. A digital value that is not a multiple of 5 is reset
		/// from analogue. Otherwise analogue becomes 100 minus digital, so digital 40 gives
		/// analogue 60.
		/// </summary>
		private void DigitalOnValueChanged(object sender, EventArgs e)
		{
			if ((int)m_Digital.Value % 5 != 0)
			{
				m_Digital.Value = 100 - (int)m_Analogue.Value;
			}
			else
			{
				m_Analogue.Value = 100 - (int)m_Digital.Value;
			}
		}

		/// <summary>
		/// Replaces the designer captions with resource strings. The pen-width and style labels in
		/// the help-line and grid groups share one string each.
		/// </summary>
		private void ChartMainSettingsPageOnLoad(object sender, EventArgs e)
		{
			_generalGroupBox.Text = Resources.ChartMainSettingsPage_GeneralGroupBox;
            _zoomGroupBox.Text = Resources.ChartMainSettingsPage_ZoomGroupBox;
			_areaGroupBox.Text = Resources.ChartMainSettingsPage_AreaGroupBox;
            _helpLinesGroupBox.Text = Resources.ChartMainSettingsPage_HelpLinesGroupBox;
            _gridGroupBox.Text = Resources.ChartMainSettingsPage_GridGroupBox;

            m_allYAxesCheckBox.Text = Resources.ChartMainSettingsPage_AllYAxesCheckBox;
			m_eventsCheckBox.Text = Resources.ChartMainSettingsPage_EventsCheckBox;
			m_legendCheckBox.Text = Resources.ChartMainSettingsPage_LegendCheckBox;
            m_buttonsCheckBox.Text = Resources.ChartMainSettingsPage_ButtonsCheckBox;
			m_activatedCheckBox.Text = Resources.ChartMainSettingsPage_ActivatedCheckBox;

			_stepHeightLabel.Text = Resources.ChartMainSettingsPage_StepHeightLabel;
			_analogPercentageLabel.Text = Resources.ChartMainSettingsPage_AnalogPercentageLabel;
			_digitalPercentageLabel.Text = Resources.ChartMainSettingsPage_DigitalPercentageLabel;
			_penWidthLabel.Text = Resources.ChartMainSettingsPage_PenWidthLabel;
			_lineWidthLabel.Text = Resources.ChartMainSettingsPage_PenWidthLabel;
			_helpLineStyleLabel.Text = Resources.ChartMainSettingsPage_StyleLabel;
			_gridStyleLabel.Text = Resources.ChartMainSettingsPage_StyleLabel;
			m_xAxisRadioBox.Text = Resources.ChartMainSettingsPage_XAxisRadioBox;
			m_xyAxisRadioBox.Text = Resources.ChartMainSettingsPage_XYAxisRadioBox;

		    _gridIntervalLabel.Text = Resources.ChartMainSettingsPage_GridInterval;
		    _intervalStepLabel.Text = Resources.ChartMainSettingsPage_IntervalStep;
		}

		/// <summary>
		/// Wired in InitializeComponent, so each change of interval unit re-evaluates whether a
		/// step can be entered.
		/// </summary>
		private void GridIntervalTypeComboBoxOnValueChanged(object sender, EventArgs e)
		{
			RefreshGridIntervalSelection();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// The static Equals compares the boxed DataValue by value. An object == here would compare
		/// references and never match Auto.
		/// </summary>
		private void RefreshGridIntervalSelection()
		{
			bool isGridIntervalEnabled = _gridIntervalTypeComboBox.SelectedItem != null &&
			                             !Equals(_gridIntervalTypeComboBox.SelectedItem.DataValue, GridIntervalType.Auto);

			_gridIntervalEditor.Enabled = isGridIntervalEnabled;
		}

		/// <summary>
		/// Example: an interval of 0 in Days gives 1, and 20,000,000 Days gives 10675199. For
		/// Milliseconds, Seconds and Minutes the caps lie above the int range, so the result is
		/// always the raised interval itself.
		/// </summary>
		private static int GetSaveGridInterval(int interval, GridIntervalType intervalType)
		{
			var maxValue = Math.Max(1, interval);
			switch (intervalType)
			{
				// the largest value for milliseconds is 922 337 203 685 477
				case GridIntervalType.Milliseconds:
					{
						return (int)Math.Min(maxValue, (long)922337203685477);
					}
                // the largest value for seconds is 922 337 203 685
				case GridIntervalType.Seconds:
					{
						return (int)Math.Min(maxValue, (long)922337203685);
					}
                // the largest value for minutes is 15 372 286 728
				case GridIntervalType.Minutes:
					{
						return (int)Math.Min(maxValue, (long)15372286728);
					}
                // the largest value for hours is 256 204 778
				case GridIntervalType.Hours:
					{
						return Math.Min(maxValue, 256204778);
					}
               // the largest value for days is 10 675 199
				case GridIntervalType.Days:
					{
						return Math.Min(maxValue, 10675199);
					}
                // the largest value for weeks is 1 525 028
				case GridIntervalType.Weeks:
					{
						return Math.Min(maxValue, 1525028);
					}
                // the largest value for months is 344 361
				case GridIntervalType.Months:
					{
						return Math.Min(maxValue, 344361);
					}
                // the largest value for years is 29 247
				case GridIntervalType.Years:
					{
						return Math.Min(maxValue, 29247);
					}
				// Auto and any other unit only get the lower bound of 1.
				default:
					return maxValue;
			}
			
		}

		#endregion

		#region Designer
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are disposed on an explicit Dispose. The base class always
			// runs.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Creates and lays out the controls and sets the editor ranges: both pen widths 1 to 4,
		/// step height 1 to 10, interval at least 1. It also wires the ValueChanged handlers and
		/// the Load handler.
		/// </summary>
		private void InitializeComponent()
		{
			this._helpLinesGroupBox = new UltraGroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._helpLineStyleLabel = new System.Windows.Forms.Label();
            this.m_helpLineColorCombobox = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._penWidthLabel = new System.Windows.Forms.Label();
            this.m_lineStyleCombobox = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.m_penWidthNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this._generalGroupBox = new UltraGroupBox();
            this._tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_stepHeightNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this._stepHeightLabel = new System.Windows.Forms.Label();
            this.m_buttonsCheckBox = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.m_activatedCheckBox = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.m_allYAxesCheckBox = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.m_legendCheckBox = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.m_eventsCheckBox = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._zoomGroupBox = new UltraGroupBox();
            this.m_xAxisRadioBox = new System.Windows.Forms.RadioButton();
            this.m_xyAxisRadioBox = new System.Windows.Forms.RadioButton();
            this._areaGroupBox = new UltraGroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_Digital = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this._analogPercentageLabel = new System.Windows.Forms.Label();
            this.m_Analogue = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this._digitalPercentageLabel = new System.Windows.Forms.Label();
            this._gridGroupBox = new UltraGroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._lineWidthLabel = new System.Windows.Forms.Label();
            this._gridLineWidthNumericEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this._gridStyleLabel = new System.Windows.Forms.Label();
            this._gridStyleComboEditor = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._gridIntervalLabel = new System.Windows.Forms.Label();
            this._gridIntervalTypeComboBox = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._gridIntervalEditor = new Infragistics.Win.UltraWinEditors.UltraNumericEditor();
            this._intervalStepLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._helpLinesGroupBox)).BeginInit();
            this._helpLinesGroupBox.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_helpLineColorCombobox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lineStyleCombobox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_penWidthNumericEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._generalGroupBox)).BeginInit();
            this._generalGroupBox.SuspendLayout();
            this._tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_stepHeightNumericEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_buttonsCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_activatedCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_allYAxesCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_legendCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_eventsCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._zoomGroupBox)).BeginInit();
            this._zoomGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._areaGroupBox)).BeginInit();
            this._areaGroupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_Digital)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Analogue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridGroupBox)).BeginInit();
            this._gridGroupBox.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridLineWidthNumericEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridStyleComboEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridIntervalTypeComboBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridIntervalEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // _helpLinesGroupBox
            // 
            this._helpLinesGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._helpLinesGroupBox.Controls.Add(this.tableLayoutPanel2);
            this._helpLinesGroupBox.Location = new System.Drawing.Point(3, 190);
            this._helpLinesGroupBox.Name = "_helpLinesGroupBox";
            this._helpLinesGroupBox.Size = new System.Drawing.Size(529, 127);
            this._helpLinesGroupBox.TabIndex = 3;
            this._helpLinesGroupBox.Text = "Help lines";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel2.ColumnCount = 4;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 106F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this._helpLineStyleLabel, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.m_helpLineColorCombobox, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._penWidthLabel, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.m_lineStyleCombobox, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.m_penWidthNumericEditor, 1, 1);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(15, 25);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(511, 91);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // _helpLineStyleLabel
            // 
            this._helpLineStyleLabel.AutoSize = true;
            this._helpLineStyleLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._helpLineStyleLabel.Location = new System.Drawing.Point(3, 60);
            this._helpLineStyleLabel.MinimumSize = new System.Drawing.Size(80, 0);
            this._helpLineStyleLabel.Name = "_helpLineStyleLabel";
            this._helpLineStyleLabel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this._helpLineStyleLabel.Size = new System.Drawing.Size(80, 19);
            this._helpLineStyleLabel.TabIndex = 3;
            this._helpLineStyleLabel.Text = "&Style:";
            // 
            // m_helpLineColorCombobox
            // 
            this.tableLayoutPanel2.SetColumnSpan(this.m_helpLineColorCombobox, 2);
            this.m_helpLineColorCombobox.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_helpLineColorCombobox.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.m_helpLineColorCombobox.Location = new System.Drawing.Point(3, 3);
            this.m_helpLineColorCombobox.Name = "m_helpLineColorCombobox";
            this.m_helpLineColorCombobox.Size = new System.Drawing.Size(239, 21);
            this.m_helpLineColorCombobox.TabIndex = 0;
            // 
            // _penWidthLabel
            // 
            this._penWidthLabel.AutoSize = true;
            this._penWidthLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._penWidthLabel.Location = new System.Drawing.Point(3, 30);
            this._penWidthLabel.MinimumSize = new System.Drawing.Size(80, 0);
            this._penWidthLabel.Name = "_penWidthLabel";
            this._penWidthLabel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this._penWidthLabel.Size = new System.Drawing.Size(80, 19);
            this._penWidthLabel.TabIndex = 1;
            this._penWidthLabel.Text = "&Pen width:";
            // 
            // m_lineStyleCombobox
            // 
            this.m_lineStyleCombobox.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_lineStyleCombobox.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.m_lineStyleCombobox.Location = new System.Drawing.Point(86, 63);
            this.m_lineStyleCombobox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            this.m_lineStyleCombobox.Name = "m_lineStyleCombobox";
            this.m_lineStyleCombobox.Size = new System.Drawing.Size(156, 21);
            this.m_lineStyleCombobox.TabIndex = 4;
            // 
            // m_penWidthNumericEditor
            // 
            this.m_penWidthNumericEditor.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_penWidthNumericEditor.Location = new System.Drawing.Point(86, 33);
            this.m_penWidthNumericEditor.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            this.m_penWidthNumericEditor.MaxValue = 4;
            this.m_penWidthNumericEditor.MinValue = 1;
            this.m_penWidthNumericEditor.Name = "m_penWidthNumericEditor";
            this.m_penWidthNumericEditor.PromptChar = ' ';
            this.m_penWidthNumericEditor.Size = new System.Drawing.Size(156, 21);
            this.m_penWidthNumericEditor.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this.m_penWidthNumericEditor.TabIndex = 2;
            // 
            // _generalGroupBox
            // 
            this._generalGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._generalGroupBox.Controls.Add(this._tableLayoutPanel1);
            this._generalGroupBox.Controls.Add(this.m_buttonsCheckBox);
            this._generalGroupBox.Controls.Add(this.m_activatedCheckBox);
            this._generalGroupBox.Controls.Add(this.m_allYAxesCheckBox);
            this._generalGroupBox.Controls.Add(this.m_legendCheckBox);
            this._generalGroupBox.Controls.Add(this.m_eventsCheckBox);
            this._generalGroupBox.Location = new System.Drawing.Point(3, 3);
            this._generalGroupBox.Name = "_generalGroupBox";
            this._generalGroupBox.Size = new System.Drawing.Size(529, 95);
            this._generalGroupBox.TabIndex = 0;
            this._generalGroupBox.Text = "General";
            // 
            // _tableLayoutPanel1
            // 
            this._tableLayoutPanel1.ColumnCount = 2;
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel1.Controls.Add(this.m_stepHeightNumericEditor, 1, 0);
            this._tableLayoutPanel1.Controls.Add(this._stepHeightLabel, 0, 0);
            this._tableLayoutPanel1.Location = new System.Drawing.Point(15, 55);
            this._tableLayoutPanel1.Name = "_tableLayoutPanel1";
            this._tableLayoutPanel1.RowCount = 1;
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel1.Size = new System.Drawing.Size(223, 26);
            this._tableLayoutPanel1.TabIndex = 4;
            // 
            // m_stepHeightNumericEditor
            // 
            this.m_stepHeightNumericEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_stepHeightNumericEditor.Location = new System.Drawing.Point(73, 3);
            this.m_stepHeightNumericEditor.MaxValue = 10;
            this.m_stepHeightNumericEditor.MinValue = 1;
            this.m_stepHeightNumericEditor.Name = "m_stepHeightNumericEditor";
            this.m_stepHeightNumericEditor.PromptChar = ' ';
            this.m_stepHeightNumericEditor.Size = new System.Drawing.Size(147, 21);
            this.m_stepHeightNumericEditor.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this.m_stepHeightNumericEditor.TabIndex = 1;
            // 
            // _stepHeightLabel
            // 
            this._stepHeightLabel.AutoSize = true;
            this._stepHeightLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._stepHeightLabel.Location = new System.Drawing.Point(3, 0);
            this._stepHeightLabel.Name = "_stepHeightLabel";
            this._stepHeightLabel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this._stepHeightLabel.Size = new System.Drawing.Size(64, 19);
            this._stepHeightLabel.TabIndex = 0;
            this._stepHeightLabel.Text = "&Step height:";
            // 
            // m_buttonsCheckBox
            // 
            this.m_buttonsCheckBox.AutoSize = true;
            this.m_buttonsCheckBox.Location = new System.Drawing.Point(360, 28);
            this.m_buttonsCheckBox.Name = "m_buttonsCheckBox";
            this.m_buttonsCheckBox.Size = new System.Drawing.Size(60, 17);
            this.m_buttonsCheckBox.TabIndex = 3;
            this.m_buttonsCheckBox.Text = "Buttons";
            // 
            // m_activatedCheckBox
            // 
            this.m_activatedCheckBox.AutoSize = true;
            this.m_activatedCheckBox.Location = new System.Drawing.Point(255, 60);
            this.m_activatedCheckBox.Name = "m_activatedCheckBox";
            this.m_activatedCheckBox.Size = new System.Drawing.Size(153, 17);
            this.m_activatedCheckBox.TabIndex = 5;
            this.m_activatedCheckBox.Text = "Background color gradient";
            // 
            // m_allYAxesCheckBox
            // 
            this.m_allYAxesCheckBox.AutoSize = true;
            this.m_allYAxesCheckBox.Location = new System.Drawing.Point(17, 28);
            this.m_allYAxesCheckBox.Name = "m_allYAxesCheckBox";
            this.m_allYAxesCheckBox.Size = new System.Drawing.Size(70, 17);
            this.m_allYAxesCheckBox.TabIndex = 0;
            this.m_allYAxesCheckBox.Text = "All y-axes";
            // 
            // m_legendCheckBox
            // 
            this.m_legendCheckBox.AutoSize = true;
            this.m_legendCheckBox.Location = new System.Drawing.Point(255, 28);
            this.m_legendCheckBox.Name = "m_legendCheckBox";
            this.m_legendCheckBox.Size = new System.Drawing.Size(59, 17);
            this.m_legendCheckBox.TabIndex = 2;
            this.m_legendCheckBox.Text = "Legend";
            // 
            // m_eventsCheckBox
            // 
            this.m_eventsCheckBox.AutoSize = true;
            this.m_eventsCheckBox.Location = new System.Drawing.Point(138, 28);
            this.m_eventsCheckBox.Name = "m_eventsCheckBox";
            this.m_eventsCheckBox.Size = new System.Drawing.Size(56, 17);
            this.m_eventsCheckBox.TabIndex = 1;
            this.m_eventsCheckBox.Text = "Events";
            // 
            // _zoomGroupBox
            // 
            this._zoomGroupBox.Controls.Add(this.m_xAxisRadioBox);
            this._zoomGroupBox.Controls.Add(this.m_xyAxisRadioBox);
            this._zoomGroupBox.Location = new System.Drawing.Point(3, 104);
            this._zoomGroupBox.Name = "_zoomGroupBox";
            this._zoomGroupBox.Size = new System.Drawing.Size(203, 80);
            this._zoomGroupBox.TabIndex = 1;
            this._zoomGroupBox.Text = "Zoom";
            // 
            // m_xAxisRadioBox
            // 
            this.m_xAxisRadioBox.AutoSize = true;
            this.m_xAxisRadioBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_xAxisRadioBox.Location = new System.Drawing.Point(17, 24);
            this.m_xAxisRadioBox.Name = "m_xAxisRadioBox";
            this.m_xAxisRadioBox.Size = new System.Drawing.Size(51, 17);
            this.m_xAxisRadioBox.TabIndex = 0;
            this.m_xAxisRadioBox.TabStop = true;
            this.m_xAxisRadioBox.Text = "x-axis";
            this.m_xAxisRadioBox.UseVisualStyleBackColor = true;
            // 
            // m_xyAxisRadioBox
            // 
            this.m_xyAxisRadioBox.AutoSize = true;
            this.m_xyAxisRadioBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_xyAxisRadioBox.Location = new System.Drawing.Point(17, 51);
            this.m_xyAxisRadioBox.Name = "m_xyAxisRadioBox";
            this.m_xyAxisRadioBox.Size = new System.Drawing.Size(101, 17);
            this.m_xyAxisRadioBox.TabIndex = 1;
            this.m_xyAxisRadioBox.TabStop = true;
            this.m_xyAxisRadioBox.Text = "x-axis and y-axis";
            this.m_xyAxisRadioBox.UseVisualStyleBackColor = true;
            // 
            // _areaGroupBox
            // 
            this._areaGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._areaGroupBox.Controls.Add(this.tableLayoutPanel1);
            this._areaGroupBox.Location = new System.Drawing.Point(212, 104);
            this._areaGroupBox.Name = "_areaGroupBox";
            this._areaGroupBox.Size = new System.Drawing.Size(320, 80);
            this._areaGroupBox.TabIndex = 2;
            this._areaGroupBox.Text = "Display area distribution";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.m_Digital, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._analogPercentageLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_Analogue, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._digitalPercentageLabel, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(314, 61);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // m_Digital
            // 
            this.m_Digital.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Digital.Location = new System.Drawing.Point(155, 33);
            this.m_Digital.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.m_Digital.MaxValue = 80;
            this.m_Digital.MinValue = 0;
            this.m_Digital.Name = "m_Digital";
            this.m_Digital.PromptChar = ' ';
            this.m_Digital.Size = new System.Drawing.Size(139, 21);
            this.m_Digital.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this.m_Digital.SpinIncrement = 5;
            this.m_Digital.TabIndex = 3;
            this.m_Digital.ValueChanged += new System.EventHandler(this.DigitalOnValueChanged);
            // 
            // _analogPercentageLabel
            // 
            this._analogPercentageLabel.AutoSize = true;
            this._analogPercentageLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._analogPercentageLabel.Location = new System.Drawing.Point(3, 3);
            this._analogPercentageLabel.Name = "_analogPercentageLabel";
            this._analogPercentageLabel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this._analogPercentageLabel.Size = new System.Drawing.Size(149, 19);
            this._analogPercentageLabel.TabIndex = 0;
            this._analogPercentageLabel.Text = "Analogue and &counter values:";
            // 
            // m_Analogue
            // 
            this.m_Analogue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Analogue.Location = new System.Drawing.Point(155, 6);
            this.m_Analogue.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.m_Analogue.MaxValue = 100;
            this.m_Analogue.MinValue = 20;
            this.m_Analogue.Name = "m_Analogue";
            this.m_Analogue.PromptChar = ' ';
            this.m_Analogue.Size = new System.Drawing.Size(139, 21);
            this.m_Analogue.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this.m_Analogue.SpinIncrement = 5;
            this.m_Analogue.TabIndex = 1;
            this.m_Analogue.ValueChanged += new System.EventHandler(this.AnalogueOnValueChanged);
            // 
            // _digitalPercentageLabel
            // 
            this._digitalPercentageLabel.AutoSize = true;
            this._digitalPercentageLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._digitalPercentageLabel.Location = new System.Drawing.Point(3, 30);
            this._digitalPercentageLabel.Name = "_digitalPercentageLabel";
            this._digitalPercentageLabel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this._digitalPercentageLabel.Size = new System.Drawing.Size(74, 19);
            this._digitalPercentageLabel.TabIndex = 2;
            this._digitalPercentageLabel.Text = "&Digital signals:";
            // 
            // _gridGroupBox
            // 
            this._gridGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._gridGroupBox.Controls.Add(this.tableLayoutPanel3);
            this._gridGroupBox.Location = new System.Drawing.Point(3, 323);
            this._gridGroupBox.Name = "_gridGroupBox";
            this._gridGroupBox.Size = new System.Drawing.Size(529, 80);
            this._gridGroupBox.TabIndex = 4;
            this._gridGroupBox.Text = "Grid";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left))
                        | System.Windows.Forms.AnchorStyles.Right);
            this.tableLayoutPanel3.ColumnCount = 5;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Controls.Add(this._lineWidthLabel, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this._gridLineWidthNumericEditor, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this._gridStyleLabel, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this._gridStyleComboEditor, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this._gridIntervalLabel, 3, 0);
            this.tableLayoutPanel3.Controls.Add(this._gridIntervalTypeComboBox, 4, 0);
            this.tableLayoutPanel3.Controls.Add(this._gridIntervalEditor, 4, 1);
            this.tableLayoutPanel3.Controls.Add(this._intervalStepLabel, 3, 1);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(15, 16);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(511, 58);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // _lineWidthLabel
            // 
            this._lineWidthLabel.AutoSize = true;
            this._lineWidthLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._lineWidthLabel.Location = new System.Drawing.Point(3, 0);
            this._lineWidthLabel.MinimumSize = new System.Drawing.Size(80, 0);
            this._lineWidthLabel.Name = "_lineWidthLabel";
            this._lineWidthLabel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this._lineWidthLabel.Size = new System.Drawing.Size(80, 19);
            this._lineWidthLabel.TabIndex = 0;
            this._lineWidthLabel.Text = "Line width:";
            // 
            // _gridLineWidthNumericEditor
            // 
            this._gridLineWidthNumericEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridLineWidthNumericEditor.Location = new System.Drawing.Point(86, 3);
            this._gridLineWidthNumericEditor.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            this._gridLineWidthNumericEditor.MaxValue = 4;
            this._gridLineWidthNumericEditor.MinValue = 1;
            this._gridLineWidthNumericEditor.Name = "_gridLineWidthNumericEditor";
            this._gridLineWidthNumericEditor.PromptChar = ' ';
            this._gridLineWidthNumericEditor.Size = new System.Drawing.Size(156, 21);
            this._gridLineWidthNumericEditor.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this._gridLineWidthNumericEditor.SpinIncrement = 1;
            this._gridLineWidthNumericEditor.TabIndex = 1;
            // 
            // _gridStyleLabel
            // 
            this._gridStyleLabel.AutoSize = true;
            this._gridStyleLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this._gridStyleLabel.Location = new System.Drawing.Point(3, 29);
            this._gridStyleLabel.MinimumSize = new System.Drawing.Size(80, 0);
            this._gridStyleLabel.Name = "_gridStyleLabel";
            this._gridStyleLabel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this._gridStyleLabel.Size = new System.Drawing.Size(80, 19);
            this._gridStyleLabel.TabIndex = 2;
            this._gridStyleLabel.Text = "Style:";
            // 
            // _gridStyleComboEditor
            // 
            this._gridStyleComboEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridStyleComboEditor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this._gridStyleComboEditor.Location = new System.Drawing.Point(86, 32);
            this._gridStyleComboEditor.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
            this._gridStyleComboEditor.Name = "_gridStyleComboEditor";
            this._gridStyleComboEditor.Size = new System.Drawing.Size(156, 21);
            this._gridStyleComboEditor.TabIndex = 3;
            // 
            // _gridIntervalLabel
            // 
            this._gridIntervalLabel.AutoSize = true;
            this._gridIntervalLabel.Location = new System.Drawing.Point(268, 0);
            this._gridIntervalLabel.MinimumSize = new System.Drawing.Size(80, 0);
            this._gridIntervalLabel.Name = "_gridIntervalLabel";
            this._gridIntervalLabel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this._gridIntervalLabel.Size = new System.Drawing.Size(80, 19);
            this._gridIntervalLabel.TabIndex = 4;
            this._gridIntervalLabel.Text = "Grid interval:";
            // 
            // _gridIntervalTypeComboBox
            // 
            this._gridIntervalTypeComboBox.Dock = System.Windows.Forms.DockStyle.Top;
            this._gridIntervalTypeComboBox.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this._gridIntervalTypeComboBox.Location = new System.Drawing.Point(354, 3);
            this._gridIntervalTypeComboBox.Name = "_gridIntervalTypeComboBox";
            this._gridIntervalTypeComboBox.Size = new System.Drawing.Size(154, 21);
            this._gridIntervalTypeComboBox.TabIndex = 5;
            this._gridIntervalTypeComboBox.ValueChanged += new System.EventHandler(this.GridIntervalTypeComboBoxOnValueChanged);
            // 
            // _gridIntervalEditor
            // 
            this._gridIntervalEditor.Dock = System.Windows.Forms.DockStyle.Top;
            this._gridIntervalEditor.Location = new System.Drawing.Point(354, 32);
            this._gridIntervalEditor.MinValue = 1;
            this._gridIntervalEditor.Name = "_gridIntervalEditor";
            this._gridIntervalEditor.PromptChar = ' ';
            this._gridIntervalEditor.Size = new System.Drawing.Size(154, 21);
            this._gridIntervalEditor.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this._gridIntervalEditor.TabIndex = 7;
            // 
            // _intervalStepLabel
            // 
            this._intervalStepLabel.AutoSize = true;
            this._intervalStepLabel.Location = new System.Drawing.Point(268, 29);
            this._intervalStepLabel.MinimumSize = new System.Drawing.Size(80, 0);
            this._intervalStepLabel.Name = "_intervalStepLabel";
            this._intervalStepLabel.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this._intervalStepLabel.Size = new System.Drawing.Size(80, 19);
            this._intervalStepLabel.TabIndex = 6;
            this._intervalStepLabel.Text = "Interval step:";
            // 
            // ChartMainSettingsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(540, 405);
            this.Controls.Add(this._gridGroupBox);
            this.Controls.Add(this._areaGroupBox);
            this.Controls.Add(this._helpLinesGroupBox);
            this.Controls.Add(this._generalGroupBox);
            this.Controls.Add(this._zoomGroupBox);
            this.Name = "ChartMainSettingsPage";
            this.Size = new System.Drawing.Size(542, 406);
            this.Load += new System.EventHandler(this.ChartMainSettingsPageOnLoad);
            ((System.ComponentModel.ISupportInitialize)(this._helpLinesGroupBox)).EndInit();
            this._helpLinesGroupBox.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_helpLineColorCombobox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_lineStyleCombobox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_penWidthNumericEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._generalGroupBox)).EndInit();
            this._generalGroupBox.ResumeLayout(false);
            this._generalGroupBox.PerformLayout();
            this._tableLayoutPanel1.ResumeLayout(false);
            this._tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_stepHeightNumericEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_buttonsCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_activatedCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_allYAxesCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_legendCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_eventsCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._zoomGroupBox)).EndInit();
            this._zoomGroupBox.ResumeLayout(false);
            this._zoomGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._areaGroupBox)).EndInit();
            this._areaGroupBox.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_Digital)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_Analogue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridGroupBox)).EndInit();
            this._gridGroupBox.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridLineWidthNumericEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridStyleComboEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridIntervalTypeComboBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridIntervalEditor)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		private UltraGroupBox _helpLinesGroupBox;
		private UltraNumericEditor m_penWidthNumericEditor;
		private UltraComboEditor m_helpLineColorCombobox;
		private UltraComboEditor m_lineStyleCombobox;
		private Label _helpLineStyleLabel;
		private Label _penWidthLabel;
		private UltraGroupBox _generalGroupBox;
		private UltraNumericEditor m_stepHeightNumericEditor;
		
		private UltraCheckEditor m_allYAxesCheckBox;
		private UltraCheckEditor m_legendCheckBox;
		private UltraCheckEditor m_eventsCheckBox;
		private Label _stepHeightLabel;
		private UltraGroupBox _zoomGroupBox;
		private RadioButton m_xAxisRadioBox;
		private RadioButton m_xyAxisRadioBox;
		private UltraCheckEditor m_activatedCheckBox;
		private UltraCheckEditor m_buttonsCheckBox;

		private UltraGroupBox _areaGroupBox;
		/// <summary>
		/// Paired with m_Analogue. Each one's ValueChanged handler rewrites the other.
		/// </summary>
		private UltraNumericEditor m_Digital;
		private Label _digitalPercentageLabel;
		private UltraNumericEditor m_Analogue;
		private Label _analogPercentageLabel;
		private TableLayoutPanel tableLayoutPanel2;
		private TableLayoutPanel _tableLayoutPanel1;
		private IContainer components;
		private TableLayoutPanel tableLayoutPanel1;
		private UltraGroupBox _gridGroupBox;
		private TableLayoutPanel tableLayoutPanel3;
		private Label _lineWidthLabel;
		private UltraNumericEditor _gridLineWidthNumericEditor;
		private Label _gridStyleLabel;
		private UltraComboEditor _gridStyleComboEditor;
		private UltraNumericEditor _gridIntervalEditor;
		private UltraComboEditor _gridIntervalTypeComboBox;
		private Label _gridIntervalLabel;
		private Label _intervalStepLabel;
	}
}
