using System;
using System.ComponentModel;
using System.Globalization;

namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
	/// <summary>
	/// Summary description for DateTimeSmartFieldPack/DateTimeConverter.
	/// </summary>
	public class DateTimeValueConverter : DateTimeConverter
	{
		#region DateTimeConverter Overrides

		/// <summary>
		/// This method convert the value stored as a date/time into a string using fomat information form the DateTimePicker this object is bound to.
		/// </summary>
		/// <param name="context">ITypeDescriptorContext that is passed in.  This parameter can not be Nothing.</param>
		/// <param name="culture">CultureInfo that is passed in.  This parameter can not be Nothing.</param>
		/// <param name="value">Object that is passed in.</param>
		/// <param name="destinationType">Type that is passed in.  This parameter can not be Nothing.</param>
		/// <returns>Object that was passed in converted to the destionation type.  Other conversions are handled by the base converter.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is System.DateTime)
			{
				System.DateTime date = (System.DateTime)value;
				if (context.Instance is DateTimePicker)
				{
					DateTimePicker dtp = (DateTimePicker)context.Instance;
					string formattedDateTime;
					CultureInfo info = dtp.CultureInfo;
					try
					{
						if (dtp.Format == System.Windows.Forms.DateTimePickerFormat.Long)
							formattedDateTime = date.ToString("D", info);
						else if (dtp.Format == System.Windows.Forms.DateTimePickerFormat.Short)
							formattedDateTime = date.ToString("d", info);
						else if (dtp.Format == System.Windows.Forms.DateTimePickerFormat.Time)
							formattedDateTime = date.ToString("T", info);
						else
						{
							formattedDateTime = date.ToString(dtp.CustomFormat, info);

							FieldPack fieldPack = dtp.GetFieldPack(DateTimeFieldPack.FieldPackName);
							Field field = fieldPack.GetField(FrameField.FieldName);

							if (field != fieldPack.EmptyField)
							{
								FrameField frameField = field as FrameField;

								long ticksInDay = date.Ticks % TimeSpan.TicksPerDay;
								int ticksInTenMillisecond = (int)(ticksInDay % TimeSpan.TicksPerSecond);

								int frameNumber = (int)System.Math.Round((double)ticksInTenMillisecond * frameField.FramesPerSecond / TimeSpan.TicksPerSecond);

								formattedDateTime = formattedDateTime.Replace((field as FrameField).CustomFormat, frameField.GetText(frameNumber));
							}
						}
					}
					catch (FormatException)
					{
						formattedDateTime = date.ToString();
					}

					return formattedDateTime;
				}
				return "";
			}
			else
				return base.ConvertTo(context,culture,value,destinationType);
		}

		/// <summary>
		/// This method converts a datetime string into a compatible DateTime object
		/// </summary>
		/// <param name="context">ITypeDescriptorContext that is passed in.  This parameter can not be Nothing.</param>
		/// <param name="culture">CultureInfo that is passed in.  This parameter can not be Nothing.</param>
		/// <param name="value">Object to be converted</param>
		/// <returns>A date object representing the converted object.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string && context.Instance is DateTimePicker)
			{
				DateTimePicker dtp = (DateTimePicker)context.Instance;
				CultureInfo info = dtp.CultureInfo;
				string formatString;
				if (dtp.Format == System.Windows.Forms.DateTimePickerFormat.Long)
					formatString = "D";
				else if (dtp.Format == System.Windows.Forms.DateTimePickerFormat.Short)
					formatString = "d";
				else if (dtp.Format == System.Windows.Forms.DateTimePickerFormat.Time)
					formatString = "T";
				else
					formatString = ((DateTimePicker)context.Instance).CustomFormat;
				string strValue = ((string)value).Trim();
				if (strValue.Length == 0 || strValue.Equals(dtp.NullString))
					return DateTime.MinValue;
				try
				{
					return DateTime.ParseExact(strValue, formatString, info);
				}
				catch (FormatException)
				{
					// Let the default impl be called
				}
			}
			return base.ConvertFrom(context,culture,value);
		}

		#endregion

	}
}
