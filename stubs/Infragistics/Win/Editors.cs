// Stand-in for Infragistics NetAdvantage (Infragistics.Win.UltraWinEditors and friends): text, combo, numeric,
// check, option-set, picture and colour editors, each on the nearest WinForms control. See README.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinMaskedEdit
{
    /// <summary>
    /// These stubs stand each Infragistics editor on the nearest WinForms control and keep only its
    /// value and event behaviour. They do not draw the Infragistics look. Styling settings such as
    /// UseAppStyling, UseOsThemes and DisplayStyle are stored but never read. Infragistics uses
    /// them to choose how the editors are rendered.
    /// </summary>
    public enum MaskMode { Raw, IncludeLiterals, IncludePromptChars, IncludeBoth, IncludeLiteralsWithPadding }
}

namespace Infragistics.Win.UltraWinEditors
{
    public enum NumericType { Integer, Double, Decimal }
    public enum EditorWithTextDisplayStyle { Default, Office2000, OfficeXP, Office2003, VisualStudio2005, Office2007, WindowsVista }

    /// <summary>A text box holding a value; raises ValueChanged and the edit-mode events.</summary>
    public class UltraTextEditor : TextBox, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }

        private Appearance m_appearance = new Appearance();

        public UltraTextEditor()
        {
            TextChanged += (sender, e) => OnValueChanged(EventArgs.Empty);
        }

        public event EventHandler ValueChanged;
        /// <summary>
        /// Setting Cancel in BeforeEnterEditMode only suppresses AfterEnterEditMode here. The box
        /// still takes focus and stays editable, whereas Infragistics keeps the editor out of edit
        /// mode.
        /// </summary>
        public event CancelEventHandler BeforeEnterEditMode;
        /// <summary>
        /// Setting Cancel in BeforeExitEditMode only suppresses AfterExitEditMode here. Focus still
        /// leaves, whereas Infragistics keeps the editor in edit mode.
        /// </summary>
        public event BeforeExitEditModeEventHandler BeforeExitEditMode;
        public event EventHandler AfterEnterEditMode;
        public event EventHandler AfterExitEditMode;

        public object Value
        {
            get { return Text; }
            set { Text = value == null || value is DBNull ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture); }
        }

        public Appearance Appearance
        {
            get { return m_appearance; }
            set { m_appearance = value ?? new Appearance(); ApplyAppearance(); }
        }

        /// <summary>
        /// NullText is stored and never shown here. Infragistics displays it while the value is
        /// empty.
        /// </summary>
        public string NullText { get; set; }
        public bool AlwaysInEditMode { get; set; }
        public bool UseAppStyling { get; set; }
        public bool UseOsThemes { get; set; }
        public EditorWithTextDisplayStyle DisplayStyle { get; set; }

        public new UIElementBorderStyle BorderStyle
        {
            get { return m_borderStyle; }
            set
            {
                m_borderStyle = value;
                base.BorderStyle = value == UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.Fixed3D;
            }
        }

        private UIElementBorderStyle m_borderStyle;

        protected virtual void OnValueChanged(EventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }

        protected override void OnEnter(EventArgs e)
        {
            var args = new CancelEventArgs();
            BeforeEnterEditMode?.Invoke(this, args);
            base.OnEnter(e);
            if (!args.Cancel)
                AfterEnterEditMode?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnLeave(EventArgs e)
        {
            var args = new BeforeExitEditModeEventArgs(false, true);
            BeforeExitEditMode?.Invoke(this, args);
            base.OnLeave(e);
            if (!args.Cancel)
                AfterExitEditMode?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ApplyAppearance();
        }

        private void ApplyAppearance()
        {
            m_appearance.ApplyTo(this);
            if (m_appearance.TextHAlign != HAlign.Default)
                TextAlign = m_appearance.TextHAlign == HAlign.Right ? HorizontalAlignment.Right :
                    m_appearance.TextHAlign == HAlign.Center ? HorizontalAlignment.Center : HorizontalAlignment.Left;
        }
    }

    /// <summary>A combo box holding <see cref="ValueListItem"/>s; its Value is the selected item's DataValue.</summary>
    public class UltraComboEditor : ComboBox, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }

        private readonly ValueListItemsCollection m_items = new ValueListItemsCollection();
        private Appearance m_appearance = new Appearance();
        private DropDownStyle m_dropDownStyle;
        private bool m_syncing;

        public UltraComboEditor()
        {
            m_items.Changed += (sender, e) => SyncItems();
            base.DropDownStyle = ComboBoxStyle.DropDown;
        }

        public event EventHandler ValueChanged;
        public event EventHandler SelectionChanged;

        public new ValueListItemsCollection Items { get { return m_items; } }

        public new DropDownStyle DropDownStyle
        {
            get { return m_dropDownStyle; }
            set
            {
                m_dropDownStyle = value;
                base.DropDownStyle = value == DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            }
        }

        public new ValueListItem SelectedItem
        {
            get { return SelectedIndex >= 0 && SelectedIndex < m_items.Count ? m_items[SelectedIndex] : null; }
            set { SelectedIndex = value == null ? -1 : m_items.IndexOf(value); }
        }

        /// <summary>The selected item's DataValue, else (in a DropDown) the text typed.</summary>
        public object Value
        {
            get
            {
                var item = SelectedItem;
                if (item != null)
                    return item.DataValue;
                return m_dropDownStyle == DropDownStyle.DropDownList || string.IsNullOrEmpty(Text) ? null : Text;
            }
            set
            {
                for (int i = 0; i < m_items.Count; i++)
                {
                    // a number of another type (a short day for int items) finds the item of the same number
                    object dataValue = m_items[i].DataValue;
                    if (Equals(dataValue, value) || (IsNumber(dataValue) && IsNumber(value)
                        && Convert.ToDouble(dataValue, CultureInfo.InvariantCulture) == Convert.ToDouble(value, CultureInfo.InvariantCulture)))
                    {
                        SelectedIndex = i;
                        return;
                    }
                }
                SelectedIndex = -1;
                if (m_dropDownStyle != DropDownStyle.DropDownList)
                    Text = value == null ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
            }
        }

        private static bool IsNumber(object value)
        {
            return value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint
                || value is long || value is ulong || value is float || value is double || value is decimal;
        }

        public Appearance Appearance
        {
            get { return m_appearance; }
            set { m_appearance = value ?? new Appearance(); m_appearance.ApplyTo(this); }
        }

        public bool Nullable { get; set; } = true;
        public string NullText { get; set; }
        /// <summary>
        /// MaxMRUItems, SortStyle and Nullable are stored and never read. The list keeps insertion
        /// order, with no most-recently-used entries.
        /// </summary>
        public int MaxMRUItems { get; set; }
        public bool UseAppStyling { get; set; }
        public bool UseOsThemes { get; set; }
        public ValueListSortStyle SortStyle { get; set; }
        public EditorWithTextDisplayStyle DisplayStyle { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        /// <summary>
        /// ReadOnly here only swallows typed characters. Picking from the drop-down still changes
        /// the selection and raises ValueChanged, whereas Infragistics blocks edits of any kind.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>Empties the editor: no item selected, no text.</summary>
        public void Clear()
        {
            SelectedIndex = -1;
            Text = string.Empty;
        }

        private void SyncItems()
        {
            m_syncing = true;
            try
            {
                var selected = SelectedItem;
                base.Items.Clear();
                base.Items.AddRange(m_items.All);
                if (selected != null && m_items.Contains(selected))
                    base.SelectedIndex = m_items.IndexOf(selected);
            }
            finally
            {
                m_syncing = false;
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (m_syncing)
                return;
            SelectionChanged?.Invoke(this, e);
            ValueChanged?.Invoke(this, e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!m_syncing && m_dropDownStyle != DropDownStyle.DropDownList && SelectedIndex < 0)
                ValueChanged?.Invoke(this, e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (ReadOnly)
                e.Handled = true;
            base.OnKeyPress(e);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            m_appearance.ApplyTo(this);
        }
    }

    public delegate void EditorValidationErrorEventHandler(object sender, ValidationErrorEventArgs e);

    /// <summary>What a numeric editor reports when its text is not a valid value.</summary>
    public class ValidationErrorEventArgs : EventArgs
    {
        public ValidationErrorEventArgs(object lastValidValue, string invalidText, string errorMessage)
        {
            LastValidValue = lastValidValue;
            InvalidText = invalidText;
            ErrorMessage = errorMessage;
            RetainFocus = true;
            ErrorCode = string.IsNullOrEmpty(invalidText) ? EditorValidationErrorCode.InvalidText : EditorValidationErrorCode.ValueConstraint;
        }

        public object LastValidValue { get; private set; }
        public string InvalidText { get; private set; }
        public string ErrorMessage { get; set; }
        public bool RetainFocus { get; set; }
        public bool Beep { get; set; }
        public EditorValidationErrorCode ErrorCode { get; internal set; }
    }

    public enum EditorValidationErrorCode { InvalidText, ValueConstraint, MinValueExceeded, MaxValueExceeded }

    /// <summary>The numeric editors' shared part.</summary>
    public abstract class UltraNumericEditorBase : TextBox, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }

        public delegate void ValidationErrorEventHandler(object sender, ValidationErrorEventArgs e);
    }

    /// <summary>A text box that holds an int or double between MinValue and MaxValue; Up/Down keys spin it.</summary>
    public class UltraNumericEditor : UltraNumericEditorBase
    {
        private Appearance m_appearance = new Appearance();
        private object m_lastValidValue = 0;
        private bool m_setting;

        public UltraNumericEditor()
        {
            Text = "0";
        }

        public event EventHandler ValueChanged;
        public event ValidationErrorEventHandler ValidationError;

        public NumericType NumericType { get; set; }
        public object MinValue { get; set; }
        public object MaxValue { get; set; }
        public char PromptChar { get; set; } = '_';
        /// <summary>
        /// MaskInput is only checked for a leading {double to switch the value type to double. No
        /// input mask is applied, so PromptChar is only stripped before parsing. Infragistics
        /// enforces the mask while typing.
        /// </summary>
        public string MaskInput { get; set; }
        public string FormatString { get; set; }
        public string NullText { get; set; }
        public bool Nullable { get; set; }
        public object SpinIncrement { get; set; } = 1;
        /// <summary>
        /// SpinButtonDisplayStyle is stored but no spin buttons are drawn. Only the Up and Down
        /// keys step the value, unlike Infragistics, which shows spin buttons as this property
        /// asks.
        /// </summary>
        public ButtonDisplayStyle SpinButtonDisplayStyle { get; set; }
        /// <summary>
        /// MaskDisplayMode is stored and never read.
        /// </summary>
        public UltraWinMaskedEdit.MaskMode MaskDisplayMode { get; set; }
        public bool UseAppStyling { get; set; }

        public Appearance Appearance
        {
            get { return m_appearance; }
            set { m_appearance = value ?? new Appearance(); m_appearance.ApplyTo(this); }
        }

        private Type ValueType
        {
            get
            {
                if (NumericType == NumericType.Double || (MaskInput != null && MaskInput.StartsWith("{double", StringComparison.OrdinalIgnoreCase)))
                    return typeof(double);
                return NumericType == NumericType.Decimal ? typeof(decimal) : typeof(int);
            }
        }

        /// <summary>The value as an int (double where the editor is a double one); the last valid value while the text is not one.</summary>
        public object Value
        {
            get
            {
                object value;
                if (TryParse(Text, out value))
                    return value;
                return Nullable && string.IsNullOrWhiteSpace(Text) ? null : m_lastValidValue;
            }
            set
            {
                object converted = value == null || value is DBNull ? null : Convert.ChangeType(value, ValueType, CultureInfo.CurrentCulture);
                bool changed = !Equals(converted, Value);
                m_setting = true;
                try
                {
                    Text = converted == null ? string.Empty : Format(converted);
                }
                finally
                {
                    m_setting = false;
                }
                if (converted != null)
                    m_lastValidValue = converted;
                if (changed)
                    ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private string Format(object value)
        {
            if (!string.IsNullOrEmpty(FormatString))
                return ((IFormattable)value).ToString(FormatString, CultureInfo.CurrentCulture);
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        private bool TryParse(string text, out object value)
        {
            value = null;
            text = (text ?? string.Empty).Replace(PromptChar.ToString(), string.Empty).Trim();
            double number;
            if (!double.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out number))
                return false;
            try
            {
                value = Convert.ChangeType(number, ValueType, CultureInfo.CurrentCulture);
            }
            catch (OverflowException)
            {
                return false;
            }
            if (MinValue != null && Convert.ToDouble(MinValue, CultureInfo.CurrentCulture) > number)
                return false;
            if (MaxValue != null && Convert.ToDouble(MaxValue, CultureInfo.CurrentCulture) < number)
                return false;
            return true;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (m_setting)
                return;
            object value;
            if (TryParse(Text, out value))
            {
                m_lastValidValue = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                double step = Convert.ToDouble(SpinIncrement ?? 1, CultureInfo.CurrentCulture) * (e.KeyCode == Keys.Up ? 1 : -1);
                double next = Convert.ToDouble(Value ?? 0, CultureInfo.CurrentCulture) + step;
                if (MinValue != null)
                    next = Math.Max(next, Convert.ToDouble(MinValue, CultureInfo.CurrentCulture));
                if (MaxValue != null)
                    next = Math.Min(next, Convert.ToDouble(MaxValue, CultureInfo.CurrentCulture));
                Value = next;
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            object value;
            if (TryParse(Text, out value) || (Nullable && string.IsNullOrWhiteSpace(Text)))
                return;
            var args = new ValidationErrorEventArgs(m_lastValidValue, Text, "The value is not valid.");
            ValidationError?.Invoke(this, args);
            if (args.RetainFocus)
                e.Cancel = true;
        }
    }

    /// <summary>A check box (a WinForms check box); BeforeCheckStateChanged may cancel a change.</summary>
    public class UltraCheckEditor : CheckBox, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }

        private Appearance m_appearance = new Appearance();

        /// <summary>
        /// BeforeCheckStateChanged fires only on a click here, not when Checked or CheckState is
        /// set in code.
        /// </summary>
        public event CheckEditor.BeforeCheckStateChangedHandler BeforeCheckStateChanged;

        public Appearance Appearance
        {
            get { return m_appearance; }
            set { m_appearance = value ?? new Appearance(); m_appearance.ApplyTo(this); }
        }

        public bool UseAppStyling { get; set; }
        public bool UseOsThemes { get; set; }
        public bool WrapText { get; set; }
        public EditorWithTextDisplayStyle DisplayStyle { get; set; }

        public bool UseMnemonics
        {
            get { return UseMnemonic; }
            set { UseMnemonic = value; }
        }

        protected override void OnClick(EventArgs e)
        {
            if (BeforeCheckStateChanged != null)
            {
                var next = CheckState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
                var args = new BeforeCheckStateChangedEventArgs(CheckState, next);
                BeforeCheckStateChanged(this, args);
                if (args.Cancel)
                    return;
            }
            base.OnClick(e);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            m_appearance.ApplyTo(this);
        }
    }

    /// <summary>A set of option buttons, one per <see cref="ValueListItem"/>; CheckedIndex is the one chosen.</summary>
    public class UltraOptionSet : Panel, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }

        private readonly ValueListItemsCollection m_items = new ValueListItemsCollection();
        private Appearance m_appearance = new Appearance();
        private int m_checkedIndex = -1;
        private int m_updating;

        public UltraOptionSet()
        {
            m_items.Changed += (sender, e) => BuildButtons();
        }

        public event EventHandler ValueChanged;

        public ValueListItemsCollection Items { get { return m_items; } }
        /// <summary>
        /// ItemSpacingVertical and ItemSpacingHorizontal are read by the layout below.
        /// TextIndentation and BorderStyle are stored and never read.
        /// </summary>
        public int ItemSpacingHorizontal { get; set; }
        public int ItemSpacingVertical { get; set; }
        public int TextIndentation { get; set; }

        /// <summary>The option that has the focus (the option set's own focus goes to it).</summary>
        public int FocusedIndex
        {
            get { return Controls.Cast<Control>().ToList().FindIndex(c => c.Focused); }
            set { if (value >= 0 && value < Controls.Count) Controls[value].Focus(); }
        }
        public bool UseAppStyling { get; set; }
        public Color BackColorInternal { get { return BackColor; } set { BackColor = value; } }
        public UIElementBorderStyle BorderStyle { get; set; }

        public Appearance Appearance
        {
            get { return m_appearance; }
            set { m_appearance = value ?? new Appearance(); m_appearance.ApplyTo(this); }
        }

        public int CheckedIndex
        {
            get { return m_checkedIndex; }
            set
            {
                if (value >= m_items.Count)
                    value = -1;
                if (m_checkedIndex == value)
                    return;
                m_checkedIndex = value;
                for (int i = 0; i < Controls.Count; i++)
                    ((RadioButton)Controls[i]).Checked = i == value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public ValueListItem CheckedItem
        {
            get { return m_checkedIndex >= 0 && m_checkedIndex < m_items.Count ? m_items[m_checkedIndex] : null; }
            set { CheckedIndex = value == null ? -1 : m_items.IndexOf(value); }
        }

        public object Value
        {
            get { return CheckedItem == null ? null : CheckedItem.DataValue; }
            set
            {
                for (int i = 0; i < m_items.Count; i++)
                {
                    if (Equals(m_items[i].DataValue, value))
                    {
                        CheckedIndex = i;
                        return;
                    }
                }
                CheckedIndex = -1;
            }
        }

        public void BeginUpdate()
        {
            m_updating++;
        }

        public void EndUpdate()
        {
            m_updating--;
            BuildButtons();
        }

        private void BuildButtons()
        {
            if (m_updating > 0)
                return;
            SuspendLayout();
            Controls.Clear();
            for (int i = 0; i < m_items.Count; i++)
            {
                int index = i;
                var button = new RadioButton { Text = m_items[i].ToString(), AutoSize = true, Checked = i == m_checkedIndex };
                button.CheckedChanged += (sender, e) =>
                {
                    if (((RadioButton)sender).Checked)
                        CheckedIndex = index;
                };
                Controls.Add(button);
            }
            ResumeLayout(true);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int x = Padding.Left, y = Padding.Top, rowHeight = 0;
            foreach (Control button in Controls)
            {
                var size = button.GetPreferredSize(Size.Empty);
                if (x > Padding.Left && x + size.Width > ClientSize.Width)
                {
                    x = Padding.Left;
                    y += rowHeight + ItemSpacingVertical;
                    rowHeight = 0;
                }
                button.SetBounds(x, y, size.Width, size.Height);
                x += size.Width + Math.Max(ItemSpacingHorizontal, 4);
                rowHeight = Math.Max(rowHeight, size.Height);
            }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            m_appearance.ApplyTo(this);
        }
    }

    /// <summary>A picture box (a WinForms picture box) that scales its image to fit.</summary>
    public class UltraPictureBox : PictureBox
    {
        private Appearance m_appearance = new Appearance();
        private readonly ToolTip m_toolTip = new ToolTip();
        private string m_toolTipText;

        public UltraPictureBox()
        {
            SizeMode = PictureBoxSizeMode.Zoom;
        }

        public new object Image
        {
            get { return base.Image; }
            set { base.Image = value as Image; }
        }

        /// <summary>
        /// BorderShadowColor, BorderColor, BorderStyle and ScaleImage are stored and never read.
        /// The image is always zoomed to fit, whatever ScaleImage says.
        /// </summary>
        public Color BorderShadowColor { get; set; }
        public Color BorderColor { get; set; }
        public new UIElementBorderStyle BorderStyle { get; set; }
        public bool UseAppStyling { get; set; }
        public bool ScaleImage { get; set; }

        public string ToolTip
        {
            get { return m_toolTipText; }
            set { m_toolTipText = value; m_toolTip.SetToolTip(this, value); }
        }

        public Appearance Appearance
        {
            get { return m_appearance; }
            set
            {
                m_appearance = value ?? new Appearance();
                m_appearance.ApplyTo(this);
                if (m_appearance.ImageValue != null)
                    base.Image = m_appearance.ImageValue;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_toolTip.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>A button that shows a colour and lets the user pick another.</summary>
    public class UltraColorPicker : Button, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }

        private Color m_color;

        public event EventHandler ColorChanged;

        /// <summary>
        /// DefaultColor is stored and never read.
        /// </summary>
        public Color DefaultColor { get; set; }

        public Color Color
        {
            get { return m_color; }
            set
            {
                m_color = value;
                BackColor = value.IsEmpty ? SystemColors.Control : value;
                ColorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public object Value
        {
            get { return m_color; }
            set { Color = value is Color ? (Color)value : Color.Empty; }
        }

        /// <summary>
        /// A click here opens the system colour dialog. Infragistics instead shows its own
        /// drop-down palette.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            using (var dialog = new ColorDialog { Color = m_color })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    Color = dialog.Color;
            }
        }
    }
}
