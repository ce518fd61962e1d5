/*
 * Duration editor built on a single TimeSpanFieldPack, to which most properties forward. Format
 * and CustomFormat become a format string through GetFormat, and ApplyFormat pushes it to the
 * pack, recalculates the layout and reselects a field when none is selected. MinDuration and
 * MaxDuration rebuild the pack's fields and pull an out-of-range value back to the new bound. The
 * pack's ValueChanged is raised again as this editor's ValueChanged, with the editor as sender.
 */
using System;
using System.ComponentModel;

namespace RenbeTra.SmartFieldPackEditor.Duration
{
	/// <summary>
	/// Duration editor: one <see cref="TimeSpanFieldPack"/> laid out from <see cref="Format"/>
	/// (or <see cref="CustomFormat"/>). The value is a TimeSpan kept between
	/// <see cref="MinDuration"/> and <see cref="MaxDuration"/>, or null.
	/// </summary>
	[DefaultEvent("ValueChanged")]
	public class TimeSpanEditor : FieldPackEditor
	{
		public enum TimeSpanEditorFormat
		{
			DHMS,
			DaysToSeconds,
			Custom
		}

		public event EventHandler ValueChanged;

		/// <summary>
		/// 999 days, 23:59:59, the upper bound until MaxDuration is set.
		/// </summary>
		private static readonly TimeSpan DefaultMaxDuration = new TimeSpan(999, 23, 59, 59);

		private TimeSpanFieldPack _fieldPack;
		private TimeSpanEditorFormat _format = TimeSpanEditorFormat.DHMS;
		private string _customFormat;
		private CheckBoxModes _checkBoxMode = CheckBoxModes.Disable;

		public TimeSpanEditor()
		{
			// Starts with the range zero to DefaultMaxDuration and a zero value, using the DHMS
			// format because _format has its default here.
			_fieldPack = new TimeSpanFieldPack(GetFormat(), TimeSpan.Zero, DefaultMaxDuration);
			_fieldPack.Value = TimeSpan.Zero;
			_fieldPack.ValueChanged += new EventHandler(OnFieldPackValueChanged);
			AddFieldPack(_fieldPack);
		}

		[Category("Behavior")]
		[Bindable(true)]
		[TypeConverter(typeof(SfpeTimeSpanConverter))]
		public object Value
		{
			get { return _fieldPack.Value; }
			set { _fieldPack.Value = value; }
		}

		[Category("Appearance")]
		[DefaultValue(TimeSpanEditorFormat.DHMS)]
		public TimeSpanEditorFormat Format
		{
			get { return _format; }
			set
			{
				_format = value;
				ApplyFormat();
			}
		}

		/// <summary>
		/// Custom format (see <see cref="TimeSpanFieldPack.CustomFormat"/>); setting it sets <see cref="Format"/> to Custom.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(null)]
		public string CustomFormat
		{
			get { return _customFormat; }
			set
			{
				_customFormat = value;
				// Forces Custom even for a null or empty string; GetFormat then falls back to the
				// DHMS format.
				_format = TimeSpanEditorFormat.Custom;
				ApplyFormat();
			}
		}

		[Category("Behavior")]
		[TypeConverter(typeof(SfpeTimeSpanConverter))]
		public TimeSpan MinDuration
		{
			get { return (TimeSpan)_fieldPack.MinValue; }
			set
			{
				_fieldPack.MinValue = value;
				// The fields are rebuilt after a bound change, which can leave no field selected,
				// so the first editable one is picked again.
				_fieldPack.RecreateFields();
				if (SelectedField == null)
					SelectFirstEditableField();
				// A null value is left alone. Example: MinDuration 1 h with a value of 30 min sets
				// the value to 1 h.
				if (Value is TimeSpan && (TimeSpan)Value < value)
					Value = value;
			}
		}

		[Category("Behavior")]
		[TypeConverter(typeof(SfpeTimeSpanConverter))]
		public TimeSpan MaxDuration
		{
			get { return (TimeSpan)_fieldPack.MaxValue; }
			set
			{
				_fieldPack.MaxValue = value;
				_fieldPack.RecreateFields();
				if (SelectedField == null)
					SelectFirstEditableField();
				if (Value is TimeSpan && (TimeSpan)Value > value)
					Value = value;
			}
		}

		/// <summary>True: a field passing its bound changes the next field (59 s + 1 s = 1 min).</summary>
		[Category("Behavior")]
		[DefaultValue(false)]
		public bool ChangeValueAtFieldBounds
		{
			get { return _fieldPack.ChangeValueAtFieldBounds; }
			set { _fieldPack.ChangeValueAtFieldBounds = value; }
		}

		[Category("Behavior")]
		[DefaultValue(false)]
		public bool AcceptsDeleteKey
		{
			get { return _fieldPack.AcceptsDeleteKey; }
			set { _fieldPack.AcceptsDeleteKey = value; }
		}

		/// <summary>What unchecking the check box does: disable the editor, or set the value to null.</summary>
		[Category("Behavior")]
		[DefaultValue(CheckBoxModes.Disable)]
		public CheckBoxModes CheckBoxMode
		{
			get { return _checkBoxMode; }
			set { _checkBoxMode = value; }
		}

		[Category("Appearance")]
		[DefaultValue(false)]
		public bool FixedWidth
		{
			get { return _fieldPack.FixedWidth; }
			set { _fieldPack.FixedWidth = value; }
		}

		[Category("Appearance")]
		[DefaultValue("")]
		public string NullString
		{
			get { return _fieldPack.NullString; }
			set { _fieldPack.NullString = value; }
		}

		public override bool OnCheckboxChanged(CheckboxField field)
		{
			// Outside Nullify mode this returns false without touching the value.
			if (_checkBoxMode != CheckBoxModes.Nullify)
				return false;

			// Checking restores the pack's previous value and unchecking stores null; true reports
			// the change as handled.
			_fieldPack.Value = field.Checked ? _fieldPack.PreviousValue : null;
			return true;
		}

		protected virtual void OnValueChanged(FieldPack fieldPack, EventArgs eventargs)
		{
			if (ValueChanged != null)
				ValueChanged(this, eventargs);
		}

		private void OnFieldPackValueChanged(object sender, EventArgs e)
		{
			// The sender must be a FieldPack; only _fieldPack is subscribed.
			OnValueChanged((FieldPack)sender, e);
		}

		private string GetFormat()
		{
			switch (_format)
			{
				case TimeSpanEditorFormat.DaysToSeconds:
					return "d.h:m:s";
				case TimeSpanEditorFormat.Custom:
					if (_customFormat != null && _customFormat.Length > 0)
						return _customFormat;
					break;
			}
			// The DHMS pattern, also used for Custom when no custom format is set.
			return "d'd 'h'h 'm'm 's's'";
		}

		private void ApplyFormat()
		{
			_fieldPack.CustomFormat = GetFormat();
			// The layout is recalculated because the new format changes the fields and their
			// widths.
			RecalcLayout();
			if (SelectedField == null)
				SelectFirstEditableField();
		}
	}
}
