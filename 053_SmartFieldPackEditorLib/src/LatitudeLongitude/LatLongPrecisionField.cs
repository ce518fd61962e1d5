/*
 * A numeric field of exactly MaxChars digits that is left-aligned and shown zero-padded to full
 * width. An entry shorter than MaxChars is scaled up as leading digits when committed.
 */
namespace RenbeTra.SmartFieldPackEditor.LatitudeLongitude
{
    using System;
	using System.Windows.Forms;
    using RenbeTra.SmartFieldPackEditor.LatitudeLongitude;

    public class LatLongPrecisionField : NumericField
    {
        public static readonly string FieldName = "latlongMaxChars";

        public LatLongPrecisionField(int MaxChars)
            :
            base(FieldName, MaxChars, 0, (int)(Math.Pow(10, MaxChars) - 1))
        {
        }

        public override string Text
        {
            get
            {
                if (EditionInProgress)
                    return base.Text;

                string zeroString = new string('0', MaxChars);
                // Builds a pattern such as "{0:000}", so 7 displays as "007".
                string s = "{0:" + zeroString + "}";
                return string.Format(s, Value);
            }
        }

        public override Field.TextAlignments TextAlignment
        {
            get
            {
                return Field.TextAlignments.Left;
            }
        }

        protected override void CommitChanges()
        {
            // A short entry is padded on the right: with MaxChars 3 and "42" typed, 42 * 10^(3-2)
            // gives 420.
            OwnerFieldPack.ComputeAndSetValueFromField(this, ValueCurrentlyInEdition * (int)Math.Pow(10, (MaxChars - CurrentTypePos)));
            EditionInProgress = false;
        }
    }
}
