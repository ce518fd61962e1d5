using System;
using System.ComponentModel;
using System.Globalization;

namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>Converts the durations of the editors; an empty text is a zero duration.</summary>
	public class SfpeTimeSpanConverter : TimeSpanConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string && ((string)value).Trim().Length == 0)
				return TimeSpan.Zero;

			return base.ConvertFrom(context, culture, value);
		}
	}
}
