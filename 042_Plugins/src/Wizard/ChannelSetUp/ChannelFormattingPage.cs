/*
 * Lets the user edit the drawing settings of one channel and moves them between the controls and
 * the shared channel set-up state. The constructor places all controls in a single flow panel.
 * LoadSetUp copies the state into the controls and clamps or replaces values they cannot hold.
 * SaveSetUp writes the controls back into the same formatting object. LoadSetUp has to run before
 * SaveSetUp, because the style box starts with no selection and SaveSetUp casts the selected item.
 */
using System;
using Dundas.Charting.WinControl;
using System.Windows.Forms;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Resources.Visualization;

namespace Jalvirio.Fdm.Plugin.Visualization.Wizard.ChannelSetUp
{
    /// <summary>
    /// Edits how one channel is drawn in the chart: visibility, line or bars, colour, pen width, line style and value marks.
    /// </summary>
    public class ChannelFormattingPage : UserControl, ISetUpPageInfo
    {
        private readonly IChannelSetUpState _setUpState;
        private readonly CheckBox _visible = new CheckBox { AutoSize = true, Text = Resources.Str_ChannelFormatting_Visible };
        private readonly RadioButton _line = new RadioButton { AutoSize = true, Text = Resources.Str_ChannelFormatting_Line };
        private readonly RadioButton _barChart = new RadioButton { AutoSize = true, Text = Resources.Str_ChannelFormatting_BarChart };
        private readonly Button _color = new Button { Width = 60 };
        private readonly NumericUpDown _penWidth = new NumericUpDown { Minimum = 1, Maximum = 10, Width = 60 };
        private readonly ComboBox _style = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
        private readonly CheckBox _displayValueMarks = new CheckBox { AutoSize = true, Text = Resources.Str_ChannelFormatting_DisplayValueMark };
        private readonly NumericUpDown _marksSize = new NumericUpDown { Minimum = 1, Maximum = 20, Width = 60 };

        public ChannelFormattingPage(IChannelSetUpState setUpState)
        {
            _setUpState = setUpState;
            // The items are boxed ChartDashStyle values, which SaveSetUp casts straight back; an
            // item of another type would make that cast throw.
            _style.Items.AddRange(new object[] { ChartDashStyle.Solid, ChartDashStyle.Dash, ChartDashStyle.DashDot, ChartDashStyle.DashDotDot, ChartDashStyle.Dot });
            // The chosen colour is held only in the button's BackColor, which SaveSetUp reads;
            // cancelling the dialog keeps the old colour.
            _color.Click += (sender, e) =>
            {
                using (var dialog = new ColorDialog { Color = _color.BackColor })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        _color.BackColor = dialog.Color;
                    }
                }
            };
            _displayValueMarks.CheckedChanged += (sender, e) => _marksSize.Enabled = _displayValueMarks.Checked;

            var layout = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true };
            layout.Controls.AddRange(new Control[]
            {
                _visible, _line, _barChart, _color,
                new Label { AutoSize = true, Text = Resources.Str_ChannelFormatting_PenWidth }, _penWidth,
                new Label { AutoSize = true, Text = Resources.Str_ChannelFormatting_Style }, _style,
                _displayValueMarks,
                new Label { AutoSize = true, Text = Resources.Str_ChannelFormatting_Size }, _marksSize
            });
            Controls.Add(layout);
            Height = 90;
        }

        public void LoadSetUp()
        {
            IChannelFormatting formatting = _setUpState.Formatting;
            _visible.Checked = _setUpState.Visible;
            _line.Checked = formatting.IsLine;
            _barChart.Checked = !formatting.IsLine;
            _color.BackColor = formatting.Color;
            // NumericUpDown.Value throws for values outside Minimum..Maximum, so the stored width
            // is clamped first: 0 becomes 1 and 15 becomes 10.
            _penWidth.Value = Math.Max(_penWidth.Minimum, Math.Min(_penWidth.Maximum, formatting.LinePenWidth));
            // Undefined numbers and NotSet fall back to Solid; for example, a stored 99 is shown
            // as Solid.
            _style.SelectedItem = Enum.IsDefined(typeof(ChartDashStyle), formatting.LineStyle) && formatting.LineStyle != (int)ChartDashStyle.NotSet
                ? (ChartDashStyle)formatting.LineStyle : ChartDashStyle.Solid;
            _displayValueMarks.Checked = formatting.DisplayValueMarks;
            _marksSize.Value = Math.Max(_marksSize.Minimum, Math.Min(_marksSize.Maximum, formatting.MarksSize));
            // Set directly because CheckedChanged does not fire when Checked already had this
            // value, which would leave the size box in the wrong enabled state.
            _marksSize.Enabled = formatting.DisplayValueMarks;
        }

        public void SaveSetUp()
        {
            IChannelFormatting formatting = _setUpState.Formatting;
            _setUpState.Visible = _visible.Checked;
            // Only the line button is read; the bar chart is whatever IsLine false means.
            formatting.IsLine = _line.Checked;
            formatting.Color = _color.BackColor;
            formatting.LinePenWidth = (int)_penWidth.Value;
            // Unboxes the selected item; if nothing is selected, the cast of null throws.
            formatting.LineStyle = (int)(ChartDashStyle)_style.SelectedItem;
            formatting.DisplayValueMarks = _displayValueMarks.Checked;
            formatting.MarksSize = (int)_marksSize.Value;
        }

        public bool ValidateBeforeSaving()
        {
            // Each control already limits its input to valid values, so there is nothing to reject
            // here.
            return true;
        }

        public UserControl Page
        {
            get { return this; }
        }
    }
}
