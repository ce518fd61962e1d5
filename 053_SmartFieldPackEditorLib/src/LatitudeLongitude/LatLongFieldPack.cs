/*
 * Holds a latitude or longitude angle as a nullable boxed decimal and keeps it in step with the
 * editor's degree, minute, second, precision and sign fields. Setting Value converts the input to
 * decimal, stores it and, when it changed, splits it into the fields through UpdateFields. Editing
 * one field goes the other way: ComputeAndSetValueFromField rebuilds the decimal from that field's
 * new value plus the current values of the others, and commits it only inside MinValue..MaxValue.
 * Changing Precision, VisibleFields or OwnerEditor calls RecreateFields, whose body here is empty.
 */
using System;

namespace RenbeTra.SmartFieldPackEditor.LatitudeLongitude
{
    public class LatLongFieldPack : FieldPack
    {
        /// <summary>
        /// Null when there is no value, otherwise a boxed decimal from Convert.ToDecimal.
        /// </summary>
        private Object _angleValue;
        private int    _precision;
        /// <summary>
        /// Only the Value getter uses this: stored magnitudes below it read back as 0; at 0 nothing
        /// is snapped.
        /// </summary>
        private decimal _resolution;
        private LatLongEditor.VisibleFieldsMode _visibleFields;

        public int Precision
        {
            get { return (_precision); }
            set
            {
                // Accepted range is 0..4; a bad value throws before anything is stored or
                // recreated.
                if (value > 4 || value < 0)
                {
                    throw new ArgumentException("Precision must be positive and lower or equal to 4");
                }
                _precision = value;
                RecreateFields();
            }
        }
        public decimal Resolution
        {
            get { return (_resolution); }
            set { _resolution = value; }
        }
        public LatLongEditor.VisibleFieldsMode VisibleFields
        {
            get { return (_visibleFields); }
            set
            {
                _visibleFields = value;
                RecreateFields();
            }
        }
        public LatLongFieldPack(LatLongEditor.VisibleFieldsMode visibleFields, int precision)
        {
            // Precision is assigned before VisibleFields, so RecreateFields runs once for each
            // setter during construction.
            PreviousValue = 0M;
            Precision = precision;
            VisibleFields = visibleFields;
        }
  
        public override Object Value
        {
            get
            {
                // If it is so near to zero, then return zero
                if (_angleValue != null && Math.Abs((decimal)_angleValue) < Resolution)
                {
                    return(0M);
                }
                return (_angleValue);
            }
            set
            {
                BeginValueSet();

                // Null and DBNull stay null, and a string Convert.ToDecimal cannot parse becomes
                // null through the caught FormatException; other conversion exceptions are not
                // caught here.
                Object convValue = null;
                if (value != null && value != System.DBNull.Value)
                {
                    try
                    {
                        convValue = Convert.ToDecimal(value);
                    }
                    catch (FormatException)
                    {
                        convValue = null;
                    }
                }

                // Nothing is stored or raised when the converted value equals the current one,
                // including null set over null.
                if (_angleValue == null && convValue != null 
                    || _angleValue != null && !_angleValue.Equals(convValue))
                {
                    IsNull = (convValue == null || convValue == System.DBNull.Value);

                    Object savePreviousValue = _angleValue;

                    if (!IsNull)
                    {
                        _angleValue = convValue;
                    }
                    else
                    {
                        _angleValue = null;
                    }

                    if ((_angleValue == null && savePreviousValue != null) ||
                        (_angleValue != null && savePreviousValue == null) ||
                        (_angleValue != null && !_angleValue.Equals(savePreviousValue)))
                    {
                        // ComputeAndSetValueFromField sets Value between BeginUpdateFields and
                        // EndUpdateFields, and this check keeps it from rewriting the fields it
                        // just read.
                        if (!IsInsideUpdateFields)
                            UpdateFields();
                        base.Value = convValue;
                    }
                }

                EndValueSet();
            }
        }

        public override FieldPackEditor OwnerEditor
        {
            get
            {
                return (base.OwnerEditor);
            }
            set
            {
                base.OwnerEditor = value;
                RecreateFields(); // Called each time because our needs change with OwnerEditor
                NullString = "No data to display";
            }
        }

        protected virtual void RecreateFields()
        {
        }

        public virtual char SignChar
        {
            get { return ('\0'); }
        }

        public virtual char[] SignChars
        {
            get { return (null); }
        }

        /// <summary>
        /// Returns false only when there is no value; otherwise true, even when the result is out
        /// of range and rejected. Example in DegMinSec mode with Precision 2: degree 12, minute 30,
        /// second 15, precision field 50, sign -1 gives -(12 + 0.5 + 0.0041666… + 50/3600/100) =
        /// -12.5043055….
        /// </summary>
        public override bool ComputeAndSetValueFromField(Field editedField, Object value)
        {
            if (Value == null)
                return (false);

            decimal newValue = 0M;

            if (editedField is LatLongDegreeField)
            {
                newValue = (int)value;
            }
            else
            {
                // The degree field is required; its value is cast straight to int.
                Field fld = GetField(LatLongDegreeField.FieldName); // Must exists
                newValue = (int)fld.Value;
            }

            if (editedField is LatLongMinuteField)
            {
                newValue += (int)value / 60M;
            }
            else
            {
                Field fld = GetField(LatLongMinuteField.FieldName);
                // Minute, second and precision fields are optional: a missing one comes back as
                // EmptyField and adds nothing.
                if (fld != EmptyField)
                    newValue += (int)fld.Value / 60M;
            }
            if (editedField is LatLongSecondField)
            {
                newValue += (int)value / 3600M;
            }
            else
            {
                Field fld = GetField(LatLongSecondField.FieldName);
                if (fld != EmptyField)
                    newValue += (int)fld.Value / 3600M;
            }

            // The precision digits are a decimal fraction of the last visible unit, so this
            // divisor turns them into degrees: 1 for Deg, 60 for DegMin, 3600 otherwise.
            decimal main60 = 60M;

            if (VisibleFields == LatLongEditor.VisibleFieldsMode.Deg)
                main60 = 1M;
            else if (VisibleFields == LatLongEditor.VisibleFieldsMode.DegMin)
                main60 = 60M;
            else
                main60 = 3600M;

            if (editedField is LatLongPrecisionField)
            {
                newValue += (int)value / main60 
                    / (decimal)Math.Pow(10, Precision);
            }
            else
            {
                Field fld = GetField(LatLongPrecisionField.FieldName);
                if (fld != EmptyField)
                    newValue += (int)fld.Value / main60 
                        / (decimal)Math.Pow(10, Precision);
            }

            // The sign field holds a boxed decimal of 1 or -1, which flips the whole magnitude.
            if (editedField is LatLongSignField)
            {
                newValue *= (decimal)value;
            }
            else
            {
                LatLongSignField sfld =
                    (LatLongSignField)GetField(LatLongSignField.LatLongSignFieldName);
                newValue *= (decimal)sfld.Value;
            }
            BeginUpdateFields();
            // Out of range, neither the edited field nor Value changes.
            if (newValue >= Convert.ToDecimal(MinValue) && newValue <= Convert.ToDecimal(MaxValue))
            {
                editedField.Value = value;
                Value = newValue;
            }
            EndUpdateFields();
            return (true);
        }

        /// <summary>
        /// Splits the stored angle into the fields; from -12.5043055… with Precision 2 and a
        /// two-character precision field it yields degree 12, minute 30, second 15, precision 50
        /// and sign -1.
        /// </summary>
        protected override void UpdateFields()
        {
            BeginUpdateFields();
            if (!IsNull)
            {
                decimal angleValue = (decimal)Value;

                // Split angle value into components
                decimal absAngleValue = Math.Abs(angleValue);
                int degreeValue = (int)absAngleValue;
                // Despite its name this holds whole minutes plus their fraction, e.g. 0.5043055… ×
                // 60 rounded to Precision + 3 places gives 30.25833.
                decimal secondsValue = Math.Round(
                    (absAngleValue - degreeValue) * 60M, Precision + 3);
                int minuteValue = (int)secondsValue;
                // Seconds with their fraction, rounded to Precision places: 0.25833 × 60 gives
                // 15.50.
                decimal precisionValue = decimal.Round(
                    (secondsValue - minuteValue) * 60M, Precision);
                // Rounding can give 60 seconds, e.g. 59.996 at Precision 2 becomes 60.00; this
                // carries it into the minutes when seconds are shown.
                if (VisibleFields != LatLongEditor.VisibleFieldsMode.Deg &&
                    VisibleFields != LatLongEditor.VisibleFieldsMode.DegMin && precisionValue >= 60M)
                {
                    precisionValue -= 60M;
                    minuteValue++;
                }
                // Carries 60 minutes into a degree; secondsValue drops by 60 too, so the DegMin
                // precision digits below stay between 0 and 1 minute.
                if (VisibleFields != LatLongEditor.VisibleFieldsMode.Deg && minuteValue >= 60)
                {
                    minuteValue -= 60;
                    secondsValue -= 60M;
                    degreeValue++;
                }
                // Whole seconds, truncated; the remaining fraction goes to the precision field.
                int intSecondValue = (int)precisionValue;

                foreach (Field fld in this)
                {
                    if (fld.Name == LatLongDegreeField.FieldName)
                        fld.Value = degreeValue;
                    else
                        if (fld.Name == LatLongMinuteField.FieldName)
                            fld.Value = minuteValue;
                    else
                        if (fld.Name == LatLongSecondField.FieldName)
                            fld.Value = intSecondValue;
                    else
                        if (fld.Name == LatLongSignField.LatLongSignFieldName)
                            // Avoiding -0M as sign
                            fld.Value = (angleValue == 0M ? 1M : Math.Sign(angleValue));
                    else
                        if (fld.Name == LatLongPrecisionField.FieldName)
                        {
                            // Each mode takes the fraction of its last visible unit and scales it
                            // by 10 to the field's MaxChars, truncating to int.
                            if (VisibleFields == LatLongEditor.VisibleFieldsMode.Deg)
                                fld.Value = (int)((absAngleValue - degreeValue) * 
                                    (decimal)Math.Pow(10, ((LatLongPrecisionField)fld).MaxChars));
                            else if (VisibleFields == LatLongEditor.VisibleFieldsMode.DegMin)
                                fld.Value = (int)((secondsValue - minuteValue) *
                                    (decimal)Math.Pow(10, ((LatLongPrecisionField)fld).MaxChars));
                            else
                                fld.Value = (int)((precisionValue - intSecondValue) *
                                    (decimal)Math.Pow(10, ((LatLongPrecisionField)fld).MaxChars));
                        }
                }
            }
            EndUpdateFields();
        }

        // Convenience Methods
        public override void GoHome()
        {
            // Resets the angle to zero, which goes through the Value setter and so refreshes the
            // fields.
            Value = 0M;
        }
    }
}
