/*
 * Wraps a single DateTimeFieldPack in an editor and maps the picker's settings onto it. The Format
 * enum and CustomFormat resolve to one format string handed to the pack, and a culture change
 * reapplies it so culture-dependent patterns and separators are rebuilt. The pack's ValueChanged
 * is forwarded as the picker's own event with the picker as sender. MinDate and MaxDate move the
 * pack's range and pull an out-of-range value inside it. Calendar settings are only stored here
 * and are copied into the drop-down calendar when it is initialized.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
	/// <summary>
	/// Date and time editor: one <see cref="DateTimeFieldPack"/> laid out from <see cref="Format"/>
	/// (or <see cref="CustomFormat"/>), with a drop-down calendar. The value is a DateTime kept
	/// between <see cref="MinDate"/> and <see cref="MaxDate"/>, or null.
	/// </summary>
	[DefaultEvent("ValueChanged")]
	public class DateTimePicker : FieldPackEditor
	{
		public event EventHandler ValueChanged;

		private DateTimeFieldPack _fieldPack;
		private DateTimePickerFormat _format = DateTimePickerFormat.Long;
		private string _customFormat;
		private bool _showCalendarTodayButton = true;
		private string _calendarTodayLabel = "Today";
		private Color _calendarForeColor = SystemColors.WindowText;
		private Color _calendarMonthBackground = SystemColors.Window;

		public DateTimePicker()
		{
			// The pack starts with the default Long format, "D". It gets the current time before
			// the handler is attached, so that first value raises no picker event.
			_fieldPack = new DateTimeFieldPack(GetFormat());
			_fieldPack.Value = DateTime.Now;
			_fieldPack.ValueChanged += new EventHandler(OnFieldPackValueChanged);
			AddFieldPack(_fieldPack);

			ShowDropDown = true;
			CultureInfoChanged += new EventHandler(OnCultureInfoChanged);
		}

		[Category("Behavior")]
		[Bindable(true)]
		[TypeConverter(typeof(DateTimeValueConverter))]
		public object Value
		{
			get { return _fieldPack.Value; }
			set { _fieldPack.Value = value; }
		}

		[Category("Appearance")]
		[DefaultValue(DateTimePickerFormat.Long)]
		public DateTimePickerFormat Format
		{
			get { return _format; }
			set
			{
				_format = value;
				ApplyFormat();
			}
		}

		/// <summary>Format used when <see cref="Format"/> is Custom.</summary>
		[Category("Appearance")]
		[DefaultValue(null)]
		[TypeConverter(typeof(DateTimeCustomFormatConverter))]
		public string CustomFormat
		{
			get { return _customFormat; }
			set
			{
				_customFormat = value;
				// The format is reapplied even when Format is not Custom, but GetFormat then
				// ignores CustomFormat.
				ApplyFormat();
			}
		}

		[Category("Behavior")]
		public DateTime MinDate
		{
			get { return (DateTime)_fieldPack.MinValue; }
			set
			{
				_fieldPack.MinValue = value;
				// Raising the minimum above the current date moves the value up to the new
				// minimum; a null value stays null.
				if (Value is DateTime && (DateTime)Value < value)
					Value = value;
			}
		}

		[Category("Behavior")]
		public DateTime MaxDate
		{
			get { return (DateTime)_fieldPack.MaxValue; }
			set
			{
				_fieldPack.MaxValue = value;
				// Lowering the maximum below the current date moves the value down to it.
				if (Value is DateTime && (DateTime)Value > value)
					Value = value;
			}
		}

		[Category("Appearance")]
		[DefaultValue(true)]
		public override bool ShowDropDown
		{
			get { return base.ShowDropDown; }
			set { base.ShowDropDown = value; }
		}

		[Category("Appearance")]
		[DefaultValue(true)]
		public bool FixedWidth
		{
			get { return _fieldPack.FixedWidth; }
			set { _fieldPack.FixedWidth = value; }
		}

		/// <summary>Text shown while the value is null.</summary>
		[Category("Appearance")]
		[DefaultValue("")]
		public string NullString
		{
			get { return _fieldPack.NullString; }
			set { _fieldPack.NullString = value; }
		}

		[Category("Calendar")]
		[DefaultValue(true)]
		public bool ShowCalendarTodayButton
		{
			get { return _showCalendarTodayButton; }
			set { _showCalendarTodayButton = value; }
		}

		[Category("Calendar")]
		[DefaultValue("Today")]
		public string CalendarTodayLabel
		{
			get { return _calendarTodayLabel; }
			set { _calendarTodayLabel = value; }
		}

		[Category("Calendar")]
		public Color CalendarForeColor
		{
			get { return _calendarForeColor; }
			set { _calendarForeColor = value; }
		}

		[Category("Calendar")]
		public Color CalendarMonthBackground
		{
			get { return _calendarMonthBackground; }
			set { _calendarMonthBackground = value; }
		}

		/// <summary>Gives the drop-down calendar this picker's culture, colors and today button.</summary>
		public override void InitDropDownContent(IDropDownContent content)
		{
			// Only a MonthCalendar is configured; any other content is left as it is.
			MonthCalendar calendar = content as MonthCalendar;
			if (calendar != null)
			{
				calendar.Font = Font;
				calendar.CultureInfo = CultureInfo;
				calendar.ForeColor = CalendarForeColor;
				calendar.BackColor = CalendarMonthBackground;
				calendar.TodayLabel = CalendarTodayLabel;
				calendar.ShowTodayButton = ShowCalendarTodayButton;
			}
		}

		protected virtual void OnValueChanged(FieldPack fieldPack, EventArgs eventargs)
		{
			if (ValueChanged != null)
				ValueChanged(this, eventargs);
		}

		private void OnFieldPackValueChanged(object sender, EventArgs e)
		{
			// The pack's event args are passed through unchanged, but the sender becomes the
			// picker.
			OnValueChanged((FieldPack)sender, e);
		}

		private void OnCultureInfoChanged(object sender, EventArgs e)
		{
			// Reapplying rebuilds the fields, since expanded standard patterns and separators
			// depend on the culture.
			ApplyFormat();
		}

		private string GetFormat()
		{
			// Short maps to "d" and Time to "T". Long, or Custom with a null or empty
			// CustomFormat, falls back to "D".
			switch (_format)
			{
				case DateTimePickerFormat.Short:
					return "d";
				case DateTimePickerFormat.Time:
					return "T";
				case DateTimePickerFormat.Custom:
					if (_customFormat != null && _customFormat.Length > 0)
						return _customFormat;
					break;
			}
			return "D";
		}

		private void ApplyFormat()
		{
			// Setting the pack's CustomFormat rebuilds its fields, so the layout is recalculated
			// and the first editable field is selected when nothing is selected.
			_fieldPack.CustomFormat = GetFormat();
			RecalcLayout();
			if (SelectedField == null)
				SelectFirstEditableField();
		}
	}
}
