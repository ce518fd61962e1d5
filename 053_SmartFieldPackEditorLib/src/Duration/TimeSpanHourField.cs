/*
 * Shows and edits the hour part of a duration, limited to 0–23. When the owning TimeSpanFieldPack
 * asks for it, stepping past either end carries into the neighbouring day. Formatting and sizing
 * mirror the day field, with 'H' giving the bare number and 'h' a two-digit padded one.
 */
using System;

namespace RenbeTra.SmartFieldPackEditor.Duration
{
    public class TimeSpanHourField: TimeSpanField
    {
        public static readonly string FieldName = "durhour";

        public TimeSpanHourField(string customFormat)
            :base(FieldName, customFormat, 2, 0, 23)
        {
        }

        public override System.Drawing.Size GetSize(System.Drawing.Graphics graphics)
        {
            // Only a fixed-width pack with a lowercase 'h' format caches a width, measured once
            // from two zeros.
            if (!OwnerFieldPack.FixedWidth || CustomFormat[0] == 'H')
                return (base.GetSize(graphics));

            // Calculate MaxSize
            if (MaxSize == System.Drawing.Size.Empty && CustomFormat[0] == 'h')
                MaxSize = GetSize(graphics, new string('0', MaxChars));

            return (MaxSize);
        }

        public override string GetText(Object value)
        {
            if (CustomFormat[0] == 'H')
                return (value.ToString());

            // With MaxChars of 2 the format is "{0:00}", so 7 shows as "07".
            string format = new string('0', MaxChars);
            format = "{0:" + format + "}";
            return (String.Format(format, (int) value));
        }

        public override string Text
        {
            get
            {
                if (EditionInProgress)
                    return (base.Text);
                else
                    return (GetText(Value));
            }
        }

        public override void Increment()
        {
            TimeSpanFieldPack ownerPack = (TimeSpanFieldPack) OwnerFieldPack;

            // Adding one hour to the whole span rolls 0d 23h into 1d 0h instead of wrapping the
            // hour alone. When hours are the most significant field, the base step acts instead.
            if (ownerPack.ChangeValueAtFieldBounds
                && !ownerPack.HourIsMostSignificantField
                && (int) Value == MaxValue)
                // Need to inc day
                OwnerFieldPack.Value = ((TimeSpan)OwnerFieldPack.Value).Add(new TimeSpan(1, 0, 0));
            else
                // Standart inc
                base.Increment();
        }

        public override void Decrement()
        {
            TimeSpanFieldPack ownerPack = (TimeSpanFieldPack) OwnerFieldPack;

            // Taking one hour from the span turns 1d 0h into 0d 23h. This only applies when the
            // span exceeds one hour, so a span under an hour falls back to the base step. Unlike
            // Increment, this branch does not check HourIsMostSignificantField.
            if (ownerPack.ChangeValueAtFieldBounds && (int)Value == MinValue
                && (TimeSpan)OwnerFieldPack.Value > new TimeSpan(1, 0, 0))
                // Need to dec day
                OwnerFieldPack.Value = ((TimeSpan)OwnerFieldPack.Value).Add(new TimeSpan(-1, 0, 0));
            else
                // Standart dec
                base.Decrement();
        }

        public override RenbeTra.SmartFieldPackEditor.Field.TextAlignments TextAlignment
        {
            get
            {
                return (TextAlignments.Right);
            }
        }
    }
}
