/*
 * Defines the numeric and read-only fields that a DateTimeFieldPack builds from its format. Each
 * field keeps the format token it was created for and formats its text from it: a leading '%'
 * means no zero padding, otherwise numbers are padded to two digits. Month names come from the
 * owner pack's culture. The day field re-reads its maximum whenever the owner pack's value
 * changes. These fields read OwnerFieldPack, so they expect to be attached to a pack before texts
 * or sizes are asked for.
 */
using System;

namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
	/// <summary>
	/// Numeric field of a <see cref="DateTimeFieldPack"/>, shown with its part of the custom format ("HH", "%d", "yyyy"...).
	/// </summary>
	public class DateTimeField : NumericField
	{
		private string _customFormat;

		public DateTimeField(string name, string customFormat, int maxChars, int minValue, int maxValue)
			: base(name, maxChars, minValue, maxValue)
		{
			_customFormat = customFormat;
		}

		/// <summary>
		/// Without explicit bounds the range runs from 0 to the largest number of maxChars digits;
		/// for example, maxChars 3 gives 0..999.
		/// </summary>
		public DateTimeField(string name, string customFormat, int maxChars)
			: this(name, customFormat, maxChars, 0, (int)Math.Pow(10, maxChars) - 1)
		{
		}

		public string CustomFormat
		{
			get { return _customFormat; }
		}
	}

	/// <summary>Minutes (0-59), "mm" or "%m".</summary>
	public class MinuteField : DateTimeField
	{
		public static readonly string FieldName = "minute";

		public MinuteField(string customFormat)
			: base(FieldName, customFormat, 2, 0, 59)
		{
		}

		public override string GetText(object value)
		{
			// A "%m" token prints 5 as "5", while "mm" prints it as "05".
			return CustomFormat[0] == '%' ? value.ToString() : string.Format("{0:00}", value);
		}
	}

	/// <summary>Day of the month, "dd" or "%d"; its maximum follows the month of the pack's value.</summary>
	public class DayOfMonthField : DateTimeField
	{
		public static readonly string FieldName = "dayofmonth";

		public DayOfMonthField(string customFormat)
			: base(FieldName, customFormat, 2, 1, 31)
		{
			Value = 1;
		}

		public override FieldPack OwnerFieldPack
		{
			get { return base.OwnerFieldPack; }
			set
			{
				base.OwnerFieldPack = value;
				// The maximum is set once on attach and again on every owner value change, so a
				// value in February 2024 caps the day at 29.
				UpdateMaxValue();
				OwnerFieldPack.ValueChanged += new EventHandler(OwnerFieldPack_ValueChanged);
			}
		}

		private void OwnerFieldPack_ValueChanged(object sender, EventArgs e)
		{
			UpdateMaxValue();
		}

		private void UpdateMaxValue()
		{
			// A null pack value leaves the previous maximum unchanged.
			if (OwnerFieldPack.Value is DateTime)
			{
				DateTime dt = (DateTime)OwnerFieldPack.Value;
				MaxValue = DateTime.DaysInMonth(dt.Year, dt.Month);
			}
		}

		public override string GetText(object value)
		{
			return CustomFormat[0] == '%' ? value.ToString() : string.Format("{0:00}", value);
		}
	}

	/// <summary>Month number (1-12), "MM" or "%M".</summary>
	public class MonthField : DateTimeField
	{
		public static readonly string FieldName = "month";

		public MonthField(string customFormat)
			: base(FieldName, customFormat, 2, 1, 12)
		{
			Value = 1;
		}

		public override string GetText(object value)
		{
			return CustomFormat[0] == '%' ? value.ToString() : string.Format("{0:00}", value);
		}
	}

	/// <summary>Month name ("MMM" abbreviated, "MMMM" full) of the pack's culture; the value is the month number.</summary>
	public class MonthNameField : DateTimeField, IEnumeratedField
	{
		public static readonly string FieldName = "monthname";

		public MonthNameField(string customFormat)
			: base(FieldName, customFormat, 2, 1, 12)
		{
			Value = 1;
		}

		public string[] GetValues()
		{
			System.Globalization.DateTimeFormatInfo info = OwnerFieldPack.CultureInfo.DateTimeFormat;
			// Only the exact token "MMM" picks abbreviations; every other token, including "MMMM",
			// uses full names.
			string[] names = CustomFormat == "MMM" ? info.AbbreviatedMonthNames : info.MonthNames;
			string[] values = new string[12];
			// The culture's month-name arrays hold 13 entries, so only the first 12 are copied.
			Array.Copy(names, values, 12);
			return values;
		}

		public void SetEnumeratedValue(string value)
		{
			// IndexOf returns -1 for an unknown name, which gives month 0, and that is ignored.
			// "March" in an English culture gives 3.
			int month = Array.IndexOf(GetValues(), value) + 1;
			if (month > 0)
				OwnerFieldPack.ComputeAndSetValueFromField(this, month);
		}

		public override string GetText(object value)
		{
			// The value is a month number, so month 1 maps to index 0.
			return GetValues()[(int)value - 1];
		}

		public override System.Drawing.Size GetSize(System.Drawing.Graphics graphics)
		{
			// Without fixed width the base sizing is used; the widest-name measurement below
			// applies only to fixed-width packs.
			if (!OwnerFieldPack.FixedWidth)
				return base.GetSize(graphics);

			// The widest month name is measured once and cached in MaxSize; an empty size marks
			// the cache as not yet computed.
			if (MaxSize == System.Drawing.Size.Empty)
			{
				foreach (string name in GetValues())
				{
					System.Drawing.Size size = GetSize(graphics, name);
					if (MaxSize.Width < size.Width)
						MaxSize = size;
				}
			}
			return MaxSize;
		}
	}

	/// <summary>Kind of the date ("K": local offset, "Z" or nothing), shown read-only.</summary>
	public class DateKindField : SpecialDateTimeField
	{
		public static readonly string FieldName = "datekind";

		public DateKindField(string customFormat)
			: base(FieldName, customFormat)
		{
			// The kind text is derived from the pack's value, so it can be neither edited nor
			// typed into.
			ReadOnly = true;
			Typeable = false;
		}

		public override string Text
		{
			get
			{
				// Formats the whole pack value with the single-token format. "%K" yields the UTC
				// offset for local dates, "Z" for UTC dates, and an empty string for unspecified
				// ones.
				return ((DateTime)OwnerFieldPack.Value).ToString(CustomFormat, OwnerFieldPack.CultureInfo);
			}
		}
	}
}
