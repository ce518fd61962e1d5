/*
 * Numeric fields of a duration pack, each keeping the format token it was built from. The frame
 * field takes its range and width from the frame rate: 29.97 fps gives a maximum of round(29.97)-1
 * = 29 and a width of "29".Length = 2. GetText writes the value unpadded for a 'V' token,
 * otherwise zero-padded to that width, so 7 becomes "07".
 */
using System;
using System.Drawing;

namespace RenbeTra.SmartFieldPackEditor.Duration
{
	/// <summary>
	/// Numeric field of a <see cref="TimeSpanFieldPack"/>: days, hours, minutes, seconds, fractions or frames.
	/// </summary>
	public class TimeSpanField : NumericField
	{
		private string _customFormat;

		public TimeSpanField(string name, string customFormat, int maxChars, int minValue, int maxValue)
			: base(name, maxChars, minValue, maxValue)
		{
			_customFormat = customFormat;
		}

		public string CustomFormat
		{
			get { return _customFormat; }
		}
	}

	/// <summary>Frames of the current second ("v25", "V30"...).</summary>
	public class TimeSpanFrameField : TimeSpanField
	{
		public static readonly string FieldName = "durframe";

		private double _framesPerSecond;

		public TimeSpanFrameField(string customFormat, double framesPerSecond)
			: base(FieldName, customFormat, ((int)framesPerSecond).ToString().Length, 0, (int)Math.Round(framesPerSecond) - 1)
		{
			_framesPerSecond = framesPerSecond;
		}

		public double FramesPerSecond
		{
			get { return _framesPerSecond; }
		}

		public override TextAlignments TextAlignment
		{
			get { return TextAlignments.Left; }
		}

		public override string GetText(object value)
		{
			if (CustomFormat[0] == 'V')
				return value.ToString();

			return string.Format("{0:" + new string('0', MaxChars) + "}", (int)value);
		}
	}
}
