/*
 * Presents the hour of a date-time value as an editable field holding 0 to 23 in up to two typed
 * characters. Size, alignment and text all depend on whether the custom format starts with '%'. In
 * a fixed-width owner pack, such a field is measured once against "00" and right-aligned. Text
 * shows the in-progress edit while typing and otherwise formats the stored value through GetText.
 */
namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
    using System.Drawing;
    using System.Windows.Forms;

    public class HourField : DateTimeField
    {
        public static readonly string FieldName = "hour";

        private const int DefaultMaxChars = 2;
        private const int MinValue = 0;
        private const int MaxValue = 23;

        public HourField(string customFormat)
            : base(FieldName, customFormat, DefaultMaxChars, MinValue, MaxValue)
        {
        }

        /// <summary>
        /// Gets max size.
        /// </summary>
        /// <returns></returns>
        public override Size GetSize(Graphics graphics)
        {
            // The cached "00" measurement is used only in fixed-width packs with a '%' format;
            // every other case uses the base size.
            if (!OwnerFieldPack.FixedWidth || (CustomFormat[0] != '%'))
                return base.GetSize(graphics);

            // MaxSize stays Size.Empty until the first call, so the text is measured once and then
            // reused.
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
            int Hour = (int)value;
            // These three formats map 0–23 onto a 12-hour clock: 0 becomes 12, 13 becomes 1, and
            // 1–12 stay unchanged.
            if ((CustomFormat == "h") || (CustomFormat == "hh") || (CustomFormat == "%h") )
            {
                if (Hour == 0)
                {
                    Hour = 12;
                }
                else if (Hour > 12)
                {
                    Hour = Hour - 12;
                }
            }

            // With a '%' format or a two-digit hour the number prints as is; otherwise it is
            // zero-padded, so 7 gives "07" under "HH" but "7" under "%H".
            return ((CustomFormat[0] == '%') || (Hour >= 10)) ? Hour.ToString() : string.Format("{0:00}", Hour);
        }

        public override string Text
        {
            get
            {
                // While digits are being typed, the partial entry is shown instead of the
                // committed value.
                if (EditionInProgress)
                    return base.Text;

                return GetText(Value);
            }
        }

    }
}
