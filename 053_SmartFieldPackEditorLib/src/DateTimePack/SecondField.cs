/*
 * Presents the seconds of a date-time value as an editable field holding 0 to 59 in up to two
 * characters. When the owner pack is fixed-width and the format starts with '%', the field is
 * measured once against "00" and right-aligned. Otherwise size and alignment come from the base
 * class.
 */
namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
    using System.Drawing;
    using System.Windows.Forms;

    public class SecondField : DateTimeField
    {
        public static readonly string FieldName = "second";

        private const int DefaultMaxChars = 2;
        private const int MinValue = 0;
        private const int MaxValue = 59;

        public SecondField(string customFormat)
            : base(FieldName, customFormat, DefaultMaxChars, MinValue, MaxValue)
        {
        }

        /// <summary>
        /// Gets max size.
        /// </summary>
        /// <returns></returns>
        public override Size GetSize(Graphics graphics)
        {
            // Only the fixed-width case with a '%' format bypasses the base measurement.
            if (!OwnerFieldPack.FixedWidth || (CustomFormat[0] != '%'))
                return base.GetSize(graphics);

            if ((this.MaxSize == Size.Empty) && (CustomFormat[0] == '%'))
            {
                //This is a fixed width field, so its size is always the same as its maximum value
                MaxSize = GetSize(graphics, "00");
            }
            return MaxSize;
        }

        public override Field.TextAlignments TextAlignment
        {
            get
            {
                if (OwnerFieldPack.FixedWidth && (CustomFormat[0] == '%'))
                    return Field.TextAlignments.Right;

                return base.TextAlignment;
            }
        }

        public override string GetText(object value)
        {
            // A '%' format prints single digits bare, so 5 shows as "5"; other formats pad them,
            // so 5 shows as "05". Values of 10 or more print unchanged either way.
            return (CustomFormat[0] == '%') || ((int)value >= 10) ? value.ToString() : string.Format("{0:00}", value);
        }

        public override string Text
        {
            get
            {
                // During typing the partial entry is returned; afterwards the committed Value is
                // formatted.
                if (EditionInProgress)
                    return base.Text;

                return GetText(Value);
            }
        }
    }
}
