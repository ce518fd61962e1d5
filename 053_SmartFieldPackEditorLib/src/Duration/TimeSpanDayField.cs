/*
 * Displays and edits the day count of a duration as one field of a time-span pack. It shows either
 * a plain number or a number zero-padded to the width of its custom format, and both its text and
 * its size depend on the first character of that format.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace RenbeTra.SmartFieldPackEditor.Duration
{
    public class TimeSpanDayField: TimeSpanField
    {
        public static readonly string FieldName = "durday";

        /// <summary>
        /// MaxChars is the format's length and the range is 0 to 999, so a format of "DDD" allows
        /// three digits.
        /// </summary>
        public TimeSpanDayField(string customFormat)
            :base(FieldName, customFormat, customFormat.Length, 0, 999)
        {
        }

        public override RenbeTra.SmartFieldPackEditor.Field.TextAlignments TextAlignment
        {
            get
            {
                return (TextAlignments.Right);
            }
        }

        public override System.Drawing.Size GetSize(System.Drawing.Graphics graphics)
        {
            // Only a fixed-width pack with an uppercase 'D' format uses a cached width, measured
            // once from MaxChars zeros so every value takes the same room.
            if (!OwnerFieldPack.FixedWidth || CustomFormat[0] == 'd')
                return (base.GetSize(graphics));

            // Calculate MaxSize
            if (MaxSize == System.Drawing.Size.Empty && CustomFormat[0] == 'D')
                MaxSize = GetSize(graphics, new string('0', MaxChars));

            return (MaxSize);
        }

        public override string GetText(Object value)
        {
            // A lowercase 'd' gives the bare number; otherwise 7 with "DDD" builds "{0:000}" and
            // yields "007".
            if (CustomFormat[0] == 'd')
                return (value.ToString());

            string format = new string('0', MaxChars);
            format = "{0:" + format + "}";
            return(String.Format(format, (int) value));
        }

        public override string Text
        {
            get
            {
                // While the user is typing, the raw edit text is shown rather than the formatted
                // value.
                if (EditionInProgress)
                    return (base.Text);
                else
                    return (GetText(Value));
            }
        }
    }
}
