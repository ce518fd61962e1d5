/*
 * Edits the minutes of a duration as a two-character field from 0 to 59. Lowercase 'm' pads to two
 * digits and caches a fixed width, while uppercase 'M' prints the plain number and uses the base
 * size. When the pack allows changes at field bounds, stepping past 59 or below 0 adds or removes
 * one minute on the whole duration, so the hours change, instead of wrapping this field.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor.Duration
{
	public class TimeSpanMinuteField: TimeSpanField
	{
		public static readonly string FieldName = "durminute";

		public TimeSpanMinuteField(string customFormat) : base(FieldName, customFormat, 2, 0, 59)
		{
		}

		public override TextAlignments TextAlignment
		{
			get { return TextAlignments.Right; }
		}

		public override Size GetSize(Graphics graphics)
		{
			if (!OwnerFieldPack.FixedWidth || CustomFormat[0] == 'M')
				return base.GetSize(graphics);

			// The fixed width is measured once from a string of zeros MaxChars long and cached in
			// MaxSize.
			if (MaxSize == Size.Empty && CustomFormat[0] == 'm')
				MaxSize = GetSize(graphics, new String('0', MaxChars));

			return MaxSize;
		}

		public override string GetText(object value)
		{
			if (CustomFormat[0] == 'M')
				return value.ToString();

			string format = new String('0', MaxChars);
			format = "{0:" + format + "}";
			return string.Format(format, (int)value);
		}

		public override string Text
		{
			get 
			{ 
				if (EditionInProgress)
					return base.Text;
				return GetText(Value); 
			}
		}

		public override void Increment()
		{
			// When minutes are the most significant field there is no higher field to change, so
			// base stepping is used; otherwise 0:10:59 steps to 0:11:00.
			if (((TimeSpanFieldPack)OwnerFieldPack).ChangeValueAtFieldBounds && 
				!((TimeSpanFieldPack)OwnerFieldPack).MinuteIsMostSignificantField &&
				(int)Value == MaxValue)
			{
				OwnerFieldPack.Value = ((TimeSpan)OwnerFieldPack.Value).Add(new TimeSpan(0, 1, 0));
			}
			else
				base.Increment ();
		}

		public override void Decrement()
		{
			// Needs a total above one minute: 1:00:00 at minute 0 becomes 0:59:00, but a duration
			// of exactly one minute falls back to base stepping.
			if (((TimeSpanFieldPack)OwnerFieldPack).ChangeValueAtFieldBounds && (int)Value == MinValue
				&& (TimeSpan)OwnerFieldPack.Value > new TimeSpan(0,1,0))
			{
				OwnerFieldPack.Value = ((TimeSpan)OwnerFieldPack.Value).Add(new TimeSpan(0, -1, 0));
			}
			else
				base.Decrement();
		}
	}
}
