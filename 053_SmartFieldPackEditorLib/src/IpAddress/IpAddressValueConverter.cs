/*
 * Converts IP address values as unsigned 32-bit integers. When reading, an empty string maps to
 * null, and when writing, null maps to an empty string, so an empty address survives a round trip
 * through text.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace RenbeTra.SmartFieldPackEditor.IpAddress
{
	public class IpAddressValueConverter : UInt32Converter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string && (value as string).Length == 0)
				return null;

			return base.ConvertFrom (context, culture, value);
		}
		
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value == null)
				return "";

			return base.ConvertTo (context, culture, value, destinationType);
		}
	}
}
