/*
 * Shows the weekday name of the owning pack's date as a field that is read-only and cannot be
 * typed into, formatted with the pack's culture. In fixed-width mode its size is the widest of the
 * culture's day names, measured once and cached in MaxSize.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
	public class DayNameField : SpecialDateTimeField
	{
		public static readonly string FieldName = "dayname";
		
		public DayNameField(string customFormat) 
			: base(FieldName, customFormat)
		{
			ReadOnly = true;
			Typeable = false;
		}

		public override Size GetSize(Graphics graphics)
		{
			if (!OwnerFieldPack.FixedWidth)
				return base.GetSize(graphics);

			if (MaxSize == Size.Empty)
			{
				CultureInfo culture = ((DateTimeFieldPack)OwnerFieldPack).CultureInfo;
				string[] days;
				// Only the exact format "ddd" measures abbreviated names; any other format
				// measures full names.
				if (CustomFormat.Equals("ddd"))
					days = culture.DateTimeFormat.AbbreviatedDayNames;
				else
					days = culture.DateTimeFormat.DayNames;
				foreach (string dayName in days)
				{
					Size size = GetSize(graphics, dayName);
					if (MaxSize.Width < size.Width)
						MaxSize = size;
				}
			}

			return MaxSize;
		}

		public override string Text
		{
			get 
			{
				DateTime dt = (DateTime)OwnerFieldPack.Value;
				// Rebuilds the date with this field's Value as the day of month, keeping year and
				// month, so a Value outside that month's days throws.
				dt = new DateTime(dt.Year, dt.Month, (int)Value);
				CultureInfo culture = ((DateTimeFieldPack)OwnerFieldPack).CultureInfo;
				CultureInfo cIntl = culture;
				return string.Format(cIntl, "{0:" + CustomFormat  + "}", dt);
			}
		}
	}
}
