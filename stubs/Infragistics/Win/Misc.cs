// Stand-in for Infragistics NetAdvantage (Infragistics.Win.Misc): labels, buttons, group boxes, panels, the grid-bag
// panel and the validator, each on the nearest WinForms control. See README.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.Layout;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Jalvirio.Fdm.Common.SharedUserInterfaces")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Jalvirio.Fdm.Common.PrintService")]

namespace Infragistics.Win.Misc
{
    using Infragistics.Shared;

    /// <summary>
    /// Texts of the built-in messages. Internal, and shown only to the two assemblies that customise them: a public
    /// type named Resources here would make "Resources" ambiguous in the many files that import this namespace beside
    /// one of FDM's resource namespaces.
    /// </summary>
    internal static class Resources
    {
        public static readonly ResourceCustomizer Customizer = new ResourceCustomizer();
    }

    public enum ValidationTrigger { OnValidating, PropertyChanged, Manual, OnPropertyValueChanged = PropertyChanged }
    public enum EmptyValueCriteria { Default, NullOrDBNull, NullOrEmptyString, NullReferenceOrEmptyString = NullOrEmptyString, NullOrDBNullOrEmptyString, EmptyString, None }
    public enum NotificationAction { Default, Image, BalloonTip, MessageBox, None }

    /// <summary>Applies an appearance whenever it is set or the control is created.</summary>
    internal static class AppearanceHost
    {
        internal static void Apply(Control control, Appearance appearance)
        {
            if (appearance == null)
                return;
            appearance.ApplyTo(control);
        }
    }

    /// <summary>A label (a WinForms label) with an Infragistics appearance.</summary>
    public class UltraLabel : Label, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }

        private Appearance m_appearance = new Appearance();
        private Appearance m_hotTrackAppearance = new Appearance();

        public UltraLabel()
        {
            AutoSize = false;
            ImageAlign = ContentAlignment.MiddleLeft;
            TextAlign = ContentAlignment.TopLeft;
        }

        public Appearance Appearance
        {
            get { return m_appearance; }
            set { m_appearance = value ?? new Appearance(); ApplyAppearance(); }
        }

        /// <summary>
        /// This appearance is only stored, and UseHotTracking below is ignored as well. The
        /// Infragistics label can switch to its hot-track appearance while the mouse is over it;
        /// this stub never applies it.
        /// </summary>
        public Appearance HotTrackAppearance
        {
            get { return m_hotTrackAppearance; }
            set { m_hotTrackAppearance = value ?? new Appearance(); }
        }

        /// <summary>The space left and right (Width) and above and below (Height) the text.</summary>
        public new Size Padding
        {
            get { return new Size(base.Padding.Left, base.Padding.Top); }
            set { base.Padding = new Padding(value.Width, value.Height, value.Width, value.Height); }
        }

        /// <summary>
        /// WrapText is only stored and never read. A WinForms label that is not auto-sized wraps
        /// its text anyway, whereas the Infragistics label keeps the text on one line when WrapText
        /// is false.
        /// </summary>
        public bool WrapText { get; set; } = true;
        public UIElementBorderStyle BorderStyleOuter { get; set; }
        /// <summary>
        /// UseAppStyling is ignored here, as in every control of this file. In Infragistics it
        /// decides whether an application style library restyles the control.
        /// </summary>
        public bool UseAppStyling { get; set; }
        public DefaultableBoolean UseHotTracking { get; set; }

        public new UIElementBorderStyle BorderStyle
        {
            get { return m_borderStyle; }
            set
            {
                m_borderStyle = value;
                base.BorderStyle = value == UIElementBorderStyle.None || value == UIElementBorderStyle.Default
                    ? System.Windows.Forms.BorderStyle.None
                    : value == UIElementBorderStyle.Inset ? System.Windows.Forms.BorderStyle.Fixed3D : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        private UIElementBorderStyle m_borderStyle;

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ApplyAppearance();
        }

        private void ApplyAppearance()
        {
            m_appearance.ApplyTo(this);
            if (m_appearance.ImageValue != null)
                Image = m_appearance.ImageValue;
            TextAlign = Appearance.ToContentAlignment(m_appearance.TextHAlign, m_appearance.TextVAlign, TextAlign);
            ImageAlign = Appearance.ToContentAlignment(m_appearance.ImageHAlign, m_appearance.ImageVAlign, ImageAlign);
            AutoEllipsis = m_appearance.TextTrimming == TextTrimming.EllipsisCharacter || m_appearance.TextTrimming == TextTrimming.EllipsisWord;
        }
    }

    public enum UIElementButtonStyle { Default, Flat, Button, Button3D, PopupBorderless, Borderless, Office2007ScrollbarButton, WindowsVistaButton }
    public enum ButtonStyle { Default }

    /// <summary>A push button (a WinForms button) with an Infragistics appearance.</summary>
    public class UltraButton : Button, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }

        private Appearance m_appearance = new Appearance();

        public Appearance Appearance
        {
            get { return m_appearance; }
            set { m_appearance = value ?? new Appearance(); ApplyAppearance(); }
        }

        /// <summary>
        /// The hot-track and pressed appearances are only stored and never applied. The
        /// Infragistics button switches to them while the mouse hovers over it or presses it.
        /// </summary>
        public Appearance HotTrackAppearance { get; set; } = new Appearance();
        public Appearance PressedAppearance { get; set; } = new Appearance();
        public UIElementButtonStyle ButtonStyle { get; set; }
        public bool ShowFocusRect { get; set; } = true;
        public bool ShowOutline { get; set; } = true;
        public bool UseAppStyling { get; set; }
        public bool UseOsThemes { get; set; }
        public bool WrapText { get; set; } = true;
        public Size ImageSize { get; set; }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            ApplyAppearance();
        }

        private void ApplyAppearance()
        {
            if (!m_appearance.BackColor.IsEmpty)
                UseVisualStyleBackColor = false;
            m_appearance.ApplyTo(this);
            if (m_appearance.ImageValue != null)
            {
                Image = m_appearance.ImageValue;
                if (!string.IsNullOrEmpty(Text))
                    TextImageRelation = TextImageRelation.ImageBeforeText;
            }
            TextAlign = Appearance.ToContentAlignment(m_appearance.TextHAlign, m_appearance.TextVAlign, TextAlign);
            ImageAlign = Appearance.ToContentAlignment(m_appearance.ImageHAlign, m_appearance.ImageVAlign, ImageAlign);
        }
    }

    public enum GroupBoxViewStyle { Default, Office2000, Office2003, XP, VisualStudio2005, Office2007, Rectangular3D }
    public enum GroupBoxBorderStyle { Default, None, Rectangular3D, RectangularSolid, RectangularInset, HeaderSolid, HeaderDoubleSolid, Rounded, RectangularDotted, RectangularDashed }
    public enum GroupBoxHeaderPosition { Default, TopInsideBorder, TopOnBorder, TopOutsideBorder, LeftInsideBorder, LeftOnBorder, LeftOutsideBorder, RightInsideBorder, RightOnBorder, RightOutsideBorder, BottomInsideBorder, BottomOnBorder, BottomOutsideBorder }

    /// <summary>A group box (a WinForms group box) with an Infragistics appearance.</summary>
    public class UltraGroupBox : GroupBox, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }

        private Appearance m_appearance = new Appearance();

        public Appearance Appearance
        {
            get { return m_appearance; }
            set { m_appearance = value ?? new Appearance(); m_appearance.ApplyTo(this); }
        }

        /// <summary>
        /// The header and content-area appearances, view style, border style and header position
        /// are only stored. The control keeps the plain WinForms group box look, whereas the
        /// Infragistics group box draws itself by these settings.
        /// </summary>
        public Appearance HeaderAppearance { get; set; } = new Appearance();
        public Appearance ContentAreaAppearance { get; set; } = new Appearance();
        public GroupBoxViewStyle ViewStyle { get; set; }
        public GroupBoxBorderStyle BorderStyle { get; set; }
        public GroupBoxHeaderPosition HeaderPosition { get; set; }
        public bool UseAppStyling { get; set; }
        public bool SupportThemes { get; set; }
        public bool Expanded { get; set; } = true;

        /// <summary>The space between the border and the children (the group box's padding).</summary>
        public GroupBoxContentPadding ContentPadding
        {
            get { return new GroupBoxContentPadding(this); }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            m_appearance.ApplyTo(this);
        }
    }

    public class GroupBoxContentPadding
    {
        private readonly Control m_control;

        internal GroupBoxContentPadding(Control control)
        {
            m_control = control;
        }

        public int Left
        {
            get { return m_control.Padding.Left; }
            set { var p = m_control.Padding; p.Left = value; m_control.Padding = p; }
        }

        public int Top
        {
            get { return m_control.Padding.Top; }
            set { var p = m_control.Padding; p.Top = value; m_control.Padding = p; }
        }

        public int Right
        {
            get { return m_control.Padding.Right; }
            set { var p = m_control.Padding; p.Right = value; m_control.Padding = p; }
        }

        public int Bottom
        {
            get { return m_control.Padding.Bottom; }
            set { var p = m_control.Padding; p.Bottom = value; m_control.Padding = p; }
        }
    }

    /// <summary>The panel whose children are kept (Infragistics hosts them in a client area).</summary>
    public class UltraPanelClientArea : Panel
    {
    }

    /// <summary>A panel whose children sit in its <see cref="ClientArea"/>.</summary>
    public class UltraPanel : Panel, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }

        private readonly UltraPanelClientArea m_clientArea = new UltraPanelClientArea { Dock = DockStyle.Fill };
        private Appearance m_appearance = new Appearance();
        private UIElementBorderStyle m_borderStyle;

        public UltraPanel()
        {
            Controls.Add(m_clientArea);
            m_clientArea.MouseClick += (sender, e) => OnMouseClickClient(e);
        }

        public UltraPanelClientArea ClientArea { get { return m_clientArea; } }

        public event MouseEventHandler MouseClickClient;

        public Appearance Appearance
        {
            get { return m_appearance; }
            set { m_appearance = value ?? new Appearance(); m_appearance.ApplyTo(this); }
        }

        public new UIElementBorderStyle BorderStyle
        {
            get { return m_borderStyle; }
            set
            {
                m_borderStyle = value;
                base.BorderStyle = value == UIElementBorderStyle.None || value == UIElementBorderStyle.Default
                    ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        public bool AutoScrollClientArea
        {
            get { return m_clientArea.AutoScroll; }
            set { m_clientArea.AutoScroll = value; }
        }

        public bool UseAppStyling { get; set; }

        protected virtual void OnMouseClickClient(MouseEventArgs e)
        {
            MouseClickClient?.Invoke(this, e);
        }

        /// <summary>The client area takes the panel's size at once, not at the next layout, so that the children
        /// anchored in it keep their distances to its edges.</summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            m_clientArea.Size = DisplayRectangle.Size;
            base.OnSizeChanged(e);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            m_appearance.ApplyTo(this);
        }
    }

    /// <summary>A panel that lays its children out in a grid bag by their <see cref="GridBagConstraint"/>s.</summary>
    public class UltraGridBagLayoutPanel : Panel, ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }

        private readonly Dictionary<Control, GridBagConstraint> m_constraints = new Dictionary<Control, GridBagConstraint>();
        private readonly Dictionary<Control, Size> m_preferredSizes = new Dictionary<Control, Size>();

        public UltraGridBagLayoutPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public bool ExpandToFitHeight { get; set; }
        public bool ExpandToFitWidth { get; set; }
        public bool UseAppStyling { get; set; }

        public void SetGridBagConstraint(Control control, GridBagConstraint constraint)
        {
            m_constraints[control] = constraint;
            PerformLayout();
        }

        public GridBagConstraint GetGridBagConstraint(Control control)
        {
            GridBagConstraint constraint;
            if (!m_constraints.TryGetValue(control, out constraint))
            {
                constraint = new GridBagConstraint();
                m_constraints[control] = constraint;
            }
            return constraint;
        }

        public void SetPreferredSize(Control control, Size size)
        {
            m_preferredSizes[control] = size;
            PerformLayout();
        }

        public Size GetPreferredSize(Control control)
        {
            Size size;
            return m_preferredSizes.TryGetValue(control, out size) ? size : control.Size;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            var items = Controls.Cast<Control>().Where(c => c.Visible || !IsHandleCreated)
                .Select(c => new { Control = c, Constraint = GetGridBagConstraint(c) }).ToList();
            if (items.Count == 0)
                return;
            // A span of Remainder (0) counts as one cell here, whereas in the Infragistics grid
            // bag it stretches the control to the last cell of its row or column. Relative origins
            // are not resolved by this layout either.
            int columns = items.Max(i => i.Constraint.OriginX + Math.Max(1, i.Constraint.SpanX));
            int rows = items.Max(i => i.Constraint.OriginY + Math.Max(1, i.Constraint.SpanY));
            var widths = new int[columns];
            var heights = new int[rows];
            var weightsX = new float[columns];
            var weightsY = new float[rows];
            foreach (var item in items)
            {
                var c = item.Constraint;
                var size = GetPreferredSize(item.Control);
                int spanX = Math.Max(1, c.SpanX), spanY = Math.Max(1, c.SpanY);
                int width = (size.Width + c.Insets.Left + c.Insets.Right + spanX - 1) / spanX;
                int height = (size.Height + c.Insets.Top + c.Insets.Bottom + spanY - 1) / spanY;
                for (int x = c.OriginX; x < c.OriginX + spanX; x++)
                {
                    widths[x] = Math.Max(widths[x], width);
                    weightsX[x] = Math.Max(weightsX[x], c.WeightX / spanX);
                }
                for (int y = c.OriginY; y < c.OriginY + spanY; y++)
                {
                    heights[y] = Math.Max(heights[y], height);
                    weightsY[y] = Math.Max(weightsY[y], c.WeightY / spanY);
                }
            }
            var area = DisplayRectangle;
            Distribute(widths, weightsX, area.Width - Padding.Horizontal);
            Distribute(heights, weightsY, area.Height - Padding.Vertical);
            foreach (var item in items)
            {
                var c = item.Constraint;
                int spanX = Math.Max(1, c.SpanX), spanY = Math.Max(1, c.SpanY);
                int left = area.Left + Padding.Left + widths.Take(c.OriginX).Sum() + c.Insets.Left;
                int top = area.Top + Padding.Top + heights.Take(c.OriginY).Sum() + c.Insets.Top;
                int cellWidth = Math.Max(0, widths.Skip(c.OriginX).Take(spanX).Sum() - c.Insets.Left - c.Insets.Right);
                int cellHeight = Math.Max(0, heights.Skip(c.OriginY).Take(spanY).Sum() - c.Insets.Top - c.Insets.Bottom);
                var preferred = GetPreferredSize(item.Control);
                bool fillX = c.Fill == FillType.Both || c.Fill == FillType.Horizontal;
                bool fillY = c.Fill == FillType.Both || c.Fill == FillType.Vertical;
                int width = fillX ? cellWidth : Math.Min(preferred.Width, cellWidth);
                int height = fillY ? cellHeight : Math.Min(preferred.Height, cellHeight);
                string anchor = c.Anchor.ToString();
                int x = anchor.EndsWith("Left") ? left : anchor.EndsWith("Right") ? left + cellWidth - width : left + (cellWidth - width) / 2;
                int y = anchor.StartsWith("Top") ? top : anchor.StartsWith("Bottom") ? top + cellHeight - height : top + (cellHeight - height) / 2;
                item.Control.SetBounds(x, y, width, height);
            }
        }

        /// <summary>Gives the space left over (or takes the space missing) to the cells by their weights.</summary>
        private static void Distribute(int[] sizes, float[] weights, int available)
        {
            int extra = available - sizes.Sum();
            float total = weights.Sum();
            if (extra == 0 || total <= 0)
                return;
            for (int i = 0; i < sizes.Length; i++)
                sizes[i] = Math.Max(0, sizes[i] + (int)(extra * weights[i] / total));
        }
    }

    /// <summary>Validation settings of one control.</summary>
    public class ValidationSettings
    {
        public ValidationSettings(Control control)
        {
            Control = control;
        }

        public Control Control { get; private set; }
        public ICondition Condition { get; set; }
        public bool IsRequired { get; set; }
        public Type DataType { get; set; }
        public string ValidationGroupKey { get; set; }
        public string ValidationPropertyName { get; set; }
        public EmptyValueCriteria EmptyValueCriteria { get; set; }
        public ValidationTrigger ValidationTrigger { get; set; }
        public NotificationSettings NotificationSettings { get; } = new NotificationSettings();
    }

    /// <summary>How a failed validation is shown.</summary>
    public class NotificationSettings
    {
        public string Text { get; set; }
        public string Caption { get; set; }
        public Image Image { get; set; }
        public NotificationAction Action { get; set; }
    }

    /// <summary>A named group of validated controls.</summary>
    public class ValidationGroup
    {
        public ValidationGroup() { }

        public ValidationGroup(string key)
        {
            Key = key;
        }

        public string Key { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public class ValidationGroupsCollection : List<ValidationGroup>
    {
        public ValidationGroup this[string key]
        {
            get { return Find(g => g.Key == key); }
        }

        public bool Exists(string key)
        {
            return this[key] != null;
        }
    }

    /// <summary>The outcome of a validation.</summary>
    public class Validation
    {
        private readonly List<ValidationSettings> m_errors = new List<ValidationSettings>();

        public bool IsValid { get { return m_errors.Count == 0; } }
        public IList<ValidationSettings> Errors { get { return m_errors; } }

        internal void Add(ValidationSettings settings)
        {
            m_errors.Add(settings);
        }
    }

    public delegate void ValidatingHandler(object sender, ValidatingEventArgs e);
    public delegate void ValidationErrorHandler(object sender, ValidationErrorEventArgs e);

    public class ValidatingEventArgs : CancelEventArgs
    {
        public ValidatingEventArgs(ValidationSettings settings, object value)
        {
            ValidationSettings = settings;
            Value = value;
        }

        public ValidationSettings ValidationSettings { get; private set; }
        public object Value { get; private set; }
        public bool IsValid { get; set; } = true;
    }

    public class ValidationErrorEventArgs : EventArgs
    {
        public ValidationErrorEventArgs(ValidationSettings settings, object value)
        {
            ValidationSettings = settings;
            Value = value;
        }

        public ValidationSettings ValidationSettings { get; private set; }
        public object Value { get; private set; }
        public NotificationSettings NotificationSettings { get { return ValidationSettings.NotificationSettings; } }
    }

    /// <summary>Checks the values of the controls it is given settings for: required, type and condition.</summary>
    public class UltraValidator : Component, ISupportInitialize
    {
        private readonly Dictionary<Control, ValidationSettings> m_settings = new Dictionary<Control, ValidationSettings>();
        private readonly ErrorProvider m_errorProvider = new ErrorProvider();

        public UltraValidator() { }

        public UltraValidator(IContainer container)
        {
            container?.Add(this);
        }

        /// <summary>
        /// This trigger, the trigger in each control's settings and ContainingControl are only
        /// stored, so nothing is validated until Validate is called. The Infragistics validator
        /// validates a control by itself when its trigger fires, such as the control's Validating
        /// event.
        /// </summary>
        public ValidationTrigger ValidationTrigger { get; set; }
        public ValidationGroupsCollection ValidationGroups { get; } = new ValidationGroupsCollection();
        public NotificationSettings NotificationSettings { get; } = new NotificationSettings();
        public Control ContainingControl { get; set; }

        public event ValidatingHandler Validating;
        public event ValidationErrorHandler ValidationError;

        public ValidationSettings GetValidationSettings(Control control)
        {
            ValidationSettings settings;
            if (!m_settings.TryGetValue(control, out settings))
            {
                settings = new ValidationSettings(control);
                m_settings[control] = settings;
            }
            return settings;
        }

        public Validation Validate()
        {
            return Validate((ValidationGroup)null, true, false);
        }

        public Validation Validate(string validationGroupKey, bool showNotification, bool setFocusToFirstError)
        {
            return Validate(ValidationGroups[validationGroupKey] ?? new ValidationGroup(validationGroupKey), showNotification, setFocusToFirstError);
        }

        /// <summary>
        /// showNotification is ignored: every failing control gets an ErrorProvider message, and
        /// the Action, Caption and Image of the notification settings are never used. The
        /// Infragistics validator shows the kind of notification the Action names, and shows
        /// nothing when showNotification is false.
        /// </summary>
        public Validation Validate(ValidationGroup group, bool showNotification, bool setFocusToFirstError)
        {
            var validation = new Validation();
            foreach (var settings in m_settings.Values)
            {
                if (group != null && settings.ValidationGroupKey != group.Key)
                    continue;
                if (!string.IsNullOrEmpty(settings.ValidationGroupKey) && ValidationGroups.Exists(settings.ValidationGroupKey) &&
                    !ValidationGroups[settings.ValidationGroupKey].Enabled)
                    continue;
                if (!settings.Control.Enabled)
                    continue;
                var value = GetValue(settings);
                bool valid = IsValid(settings, value);
                var validating = new ValidatingEventArgs(settings, value) { IsValid = valid };
                Validating?.Invoke(this, validating);
                m_errorProvider.SetError(settings.Control, validating.IsValid ? string.Empty : MessageFor(settings, value));
                if (validating.IsValid)
                    continue;
                validation.Add(settings);
                ValidationError?.Invoke(this, new ValidationErrorEventArgs(settings, value));
                if (setFocusToFirstError && validation.Errors.Count == 1)
                    settings.Control.Focus();
            }
            return validation;
        }

        /// <summary>The settings' own text, else the validator's, else the (customisable) default text.</summary>
        private string MessageFor(ValidationSettings settings, object value)
        {
            bool missing = value == null || value is DBNull || (value is string && ((string)value).Length == 0);
            return settings.NotificationSettings.Text ?? NotificationSettings.Text ??
                (missing ? Resources.Customizer.GetCustomizedString("NotificationSettings_DefaultText_RequiredValueMissing") ?? "A value is required." :
                    Resources.Customizer.GetCustomizedString("NotificationSettings_DefaultText") ?? "The value is not valid.");
        }

        private static object GetValue(ValidationSettings settings)
        {
            var name = string.IsNullOrEmpty(settings.ValidationPropertyName) ? "Value" : settings.ValidationPropertyName;
            var property = settings.Control.GetType().GetProperty(name) ?? settings.Control.GetType().GetProperty("Text");
            return property.GetValue(settings.Control, null);
        }

        private static bool IsValid(ValidationSettings settings, object value)
        {
            // EmptyValueCriteria is ignored: null, DBNull and the empty string always count as
            // empty here, whereas the Infragistics validator decides what is empty by that
            // setting.
            bool empty = value == null || value is DBNull || (value is string && ((string)value).Length == 0);
            if (empty)
                return !settings.IsRequired;
            if (settings.DataType != null && value is string && settings.DataType != typeof(string))
            {
                try
                {
                    value = Convert.ChangeType(value, settings.DataType, System.Globalization.CultureInfo.CurrentCulture);
                }
                catch (FormatException)
                {
                    return false;
                }
                catch (OverflowException)
                {
                    return false;
                }
            }
            return settings.Condition == null || settings.Condition.Matches(value, null);
        }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_errorProvider.Dispose();
            base.Dispose(disposing);
        }
    }
}
