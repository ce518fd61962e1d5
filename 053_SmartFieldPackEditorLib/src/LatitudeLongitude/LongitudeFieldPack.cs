/*
 * Builds the field layout for longitude, a signed value from -180 to 180 shown with an E or W
 * sign. Degrees and, depending on the visible-fields mode, minutes and seconds follow, then
 * optional decimal digits and a closing unit symbol. RecreateFields rebuilds the whole list and
 * then sets the step Resolution from Precision.
 */
using System;

namespace RenbeTra.SmartFieldPackEditor.LatitudeLongitude
{
    public class LongitudeFieldPack : LatLongFieldPack
    {
        public static readonly string FieldPackName = "Longitude";

        public LongitudeFieldPack(LatLongEditor.VisibleFieldsMode visibleFields, int precision)
            : base(visibleFields, precision)
        {
            Name = FieldPackName;
        }

        protected override void RecreateFields()
        {
            // Updates are suspended on the owning editor, when one is attached, so clearing and
            // adding fields does not redraw at each step; RecalcLayout and EndUpdate close this at
            // the end.
            if (OwnerEditor != null)
                OwnerEditor.BeginUpdate();

            ClearFields();
            MinValue = -180.0M;
            MaxValue = 180.0M;

            AddField(new LatLongSignField());
            // The degree field is built with 180 as its bound, matching MaxValue.
            AddField(new LatLongDegreeField(180));
            if (VisibleFields != LatLongEditor.VisibleFieldsMode.Deg)
            {
                AddField(new StaticField("° "));
                AddField(new LatLongMinuteField());
                if (VisibleFields == LatLongEditor.VisibleFieldsMode.DegMinSec)
                {
                    AddField(new StaticField("' "));
                    AddField(new LatLongSecondField());
                }
            }
            if (Precision > 0)
            {
                AddField(new StaticField("."));
                AddField(new LatLongPrecisionField(Precision));
                // The step is 1/3600 of a unit divided by ten per decimal digit, so Precision 2
                // gives 1/360000.
                Resolution = 0.0002777777777777777777777778M / (decimal)Math.Pow(10, Precision);
            }
            else
                Resolution = 0.0002777777777777777777777778M;

            // The closing symbol follows the smallest shown unit: a degree sign after degrees
            // only, an apostrophe after minutes, and a double quote after seconds.
            if (VisibleFields == LatLongEditor.VisibleFieldsMode.Deg)
            {
                AddField(new StaticField("° "));
            }
            else if (VisibleFields == LatLongEditor.VisibleFieldsMode.DegMin)
            {
                AddField(new StaticField("' "));
            }
            else
            {
                AddField(new StaticField("\""));
            }
            UpdateFields();

            if (OwnerEditor != null)
            {
                OwnerEditor.RecalcLayout();
                OwnerEditor.EndUpdate();
            }
        }

        public override char SignChar
        {
            // Caution!: when adding sign chars, aso update SignChars property
            get { 
                // Zero counts as east, so 0 shows 'E'.
                if ((decimal)Value >= 0.0M)
                    return ('E');
                else
                    return ('W');
            }
        }

        public override char[] SignChars
        {
            // Caution!: when adding sign chars, aso update SignChar property
            get { return (_signChars); }
        }

        // Caution!: when adding sign chars, aso update SignChar property
        private static char[] _signChars = new char[] { 'E', 'W' };
    }
}
