/*
 * Edits the sub-second part of a TimeSpan duration, storing it as an integer from 0 to 10^n−1,
 * where n is the format length. The first character of the custom format picks the behaviour: 'f'
 * is fixed width and wraps, 'F' shows trailing-zero-trimmed decimals and steps at the shown
 * precision, and 'T' shows the raw value. During increment and decrement in 'F' mode,
 * _decimalsCount and _incDecLastValue hold the displayed digit count and digit value so that
 * repeated steps keep the same precision. Deselecting the field or typing a key clears that state.
 */
namespace RenbeTra.SmartFieldPackEditor.Duration
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    
    
    /// <summary>
    /// This field is a duration field allowing to configure the precision you want (from seconds to milliseconds).
    /// </summary>
    public class TimeSpanPrecisionField : TimeSpanField
    {
        
        public static readonly string FieldName= "durmillisecond";
        
        private bool _isFraction;

        public bool IsFraction
        {
            get { return _isFraction; }
        }

        /// <summary>
        /// Number of decimals frozen during an 'F' increment/decrement run; -1 means no run is
        /// active and GetText falls back to trimming.
        /// </summary>
        private int _decimalsCount= -1;

        /// <summary>
        /// The last stepped value at the _decimalsCount precision, e.g. 6 for a shown "6", not 600.
        /// </summary>
        private int _incDecLastValue= -1;

        /// <summary>
        /// The base receives the format length and 10^length−1, so a three-character format gives 3
        /// and 999.
        /// </summary>
        public TimeSpanPrecisionField(string customFormat, bool isFraction)
            :
                base(FieldName, customFormat, customFormat.Length, 0, 
                (int)Math.Pow(10, customFormat.Length)-1)
        {
            _isFraction = isFraction;
        }

        public override Field.TextAlignments TextAlignment
        {
            get
            {
                // Fractions are left-aligned so the digits read as decimals following the point.
                return (_isFraction) ? TextAlignments.Left : TextAlignments.Right;
            }
        }

        public override Size GetSize(Graphics graphics)
        {
            // In 'fraction' mode we must see all decimals
            if (this.CustomFormat[0] == 'f' || this.CustomFormat[0] == 't')
            {
                if (MaxSize == Size.Empty)
                {
                    // Measured once from MaxChars zeros and cached, so the field width doesn't
                    // change as digits change.
                    MaxSize = GetSize(graphics, new string('0', MaxChars));
                }
                return MaxSize;
            }

            return base.GetSize(graphics);
        }

        public override string GetText(object value)
        {
            if (this.CustomFormat[0] == 'T')
                return value.ToString();
            else if (this.CustomFormat[0] == 'F')
            {
                if (_decimalsCount != -1)
                {
                    // During a step run the stored value is ignored and the frozen digits are
                    // shown, e.g. 6 with one decimal shows "6".
                    return _incDecLastValue.ToString(new string('0', _decimalsCount));
                }
                else
                {
                    if ((int)value == 0) return "0";
                    else
                    {
                        string strTxt = string.Format("{0:" + new string('0', MaxChars) + "}", (int)value);
                        // With MaxChars 3, value 50 pads to "050" and trims to "05", and 500
                        // becomes "5".
                        return strTxt.TrimEnd('0');
                    }
                }
            }
            else
                return string.Format("{0:" + new string('0', MaxChars) + "}", (int)value);
        }

        public override int Parse(string str)
        {
            if (this.CustomFormat[0] == 'F')
                return int.Parse(str) * (int)Math.Pow(10, MaxChars - str.Length);

            return base.Parse(str);
        }

        /// <summary>
        /// Returns the text to draw in control. While the field is not being edited,
        /// this method returns the text of the current value.
        /// </summary>
        public override string Text
        {
            get
            {
                if (EditionInProgress)
                    return base.Text;

                return GetText(this.Value);
            }
        }

        public override void Increment()
        {
            if (((TimeSpanFieldPack)OwnerFieldPack).ChangeValueAtFieldBounds 
                && (int)this.Value == MaxValue)
            {
                TimeSpan time = (System.TimeSpan)OwnerFieldPack.Value;
                // Rolls into the next second and drops the sub-second part, e.g. 1.999 s becomes 2
                // s.
                time = new TimeSpan(time.Days, time.Hours, time.Minutes, time.Seconds + 1);
                OwnerFieldPack.Value = time;
                return;
            }

            int val;

            if (this.CustomFormat[0] == 'f')
            {
                val = int.Parse(this.Text);
                val++;

                // With MaxValue 999, 999 steps to 1000 and wraps to 0.
                if (val == MaxValue + 1)
                    val = MinValue;

                OwnerFieldPack.ComputeAndSetValueFromField(this, val);
                return;
            }
            else if (this.CustomFormat[0] == 'F')
            {
                // All decimals computation must be multiplied by the reverse of the length of the current value.
                // For example, for .xxxx0, all decimals must be multiplied by 10.
                // 
                // For ..xxx10, all decimals must be multiplied by 100.

                double decimalMultiplier = Math.Pow(10, MaxChars - this.Text.Length);


                // If value reaches its maximum, roll back to the minimum.
                if (Value.Equals((int)(MaxValue / decimalMultiplier) * (int)decimalMultiplier)
                    || OwnerFieldPack.Value.Equals(OwnerFieldPack.MaxValue))
                {
                    // With MaxChars 3 and text "9", the multiplier is 100, and 900 equals
                    // (999/100)×100, so it wraps to 0.
                    val = (int)(MinValue / decimalMultiplier);
                }
                else
                {
                    if (_decimalsCount != -1)
                        val = _incDecLastValue + 1;
                    else
                        val = int.Parse(Text) + 1;
                }

                // Freezing the digit count keeps Text.Length, and so the multiplier, the same on
                // the next step.
                if (_decimalsCount == -1)
                    _decimalsCount = Text.Length;

                _incDecLastValue = val;
                // Scales back to full precision, e.g. 6 × 100 = 600.
                val *= (int)decimalMultiplier;

                OwnerFieldPack.ComputeAndSetValueFromField(this, val);

                // Recompute incdec val in case an author code changed the current value.
                if ((int)this.Value != val)
                {
                    // If the stored value differs from the requested one, the step state is
                    // resynced to it and the control is redrawn.
                    _incDecLastValue = (int)((int)this.Value / decimalMultiplier);
                    OwnerFieldPack.OwnerEditor.Invalidate();
                }
                return;
            }

            base.Increment();
        }

        public override void Decrement()
        {
            if (((TimeSpanFieldPack)OwnerFieldPack).ChangeValueAtFieldBounds
                && (int)this.Value == MinValue
                && (TimeSpan)OwnerFieldPack.Value > new TimeSpan((long)Math.Pow(10, (7 - MaxChars))))
            {
                TimeSpan time = (TimeSpan)OwnerFieldPack.Value;
                // Truncates to whole seconds, then subtracts one unit, e.g. 2.000 s becomes 1.999
                // s.
                time = new TimeSpan(time.Days, time.Hours, time.Minutes, time.Seconds)
                             - new TimeSpan((long)Math.Pow(10, (7 - MaxChars)));
                OwnerFieldPack.Value = time;
                return;
            }

            int val;

            if (this.CustomFormat[0] == 'f')
            {
                val = int.Parse(this.Text);
                val--;

                // Wraps 0 − 1 to MaxValue.
                if (val == MinValue - 1)
                    val = MaxValue;

                OwnerFieldPack.ComputeAndSetValueFromField(this, val);
                return;
            }
            else if (this.CustomFormat[0] == 'F')
            {
                double decimalMultiplier = Math.Pow(10, MaxChars - this.Text.Length);

                if (this.Value.Equals(MinValue))
                {
                    // Wraps to the largest value at the shown precision, e.g. 999/100 gives 9,
                    // stored as 900.
                    val = (int)(MaxValue / decimalMultiplier);
                }
                else
                {
                    if (_decimalsCount != -1)
                        val = _incDecLastValue - 1;
                    else
                        val = int.Parse(this.Text) - 1;
                }

                if (_decimalsCount == -1)
                    _decimalsCount = Text.Length;

                _incDecLastValue = val;
                val *= (int)decimalMultiplier;

                OwnerFieldPack.ComputeAndSetValueFromField(this,  val);

                // Recompute incdec val in case an author code changed the current value.
                if ((int)this.Value != val)
                {
                    _incDecLastValue = (int)((int)this.Value / decimalMultiplier);
                    OwnerFieldPack.OwnerEditor.Invalidate();
                }
                return;
            }

            base.Decrement();
        }

        public override void OnDeselect()
        {
            // Ends any step run so the next display trims zeros and the next step re-reads the
            // digit count.
            _decimalsCount = -1;
            base.OnDeselect();
        }

        public override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e, out bool outOfEdition)
        {
            // Typing also ends a step run, so typed digits are not masked by the frozen value.
            _decimalsCount = -1;
            base.OnKeyPress(e, out outOfEdition);
        }

        protected override void CommitChanges()
        {
            if (IsFraction)
            {
                // Typed digits are scaled up to MaxChars places; with MaxChars 3 and
                // CurrentTypePos 1, a typed 5 becomes 500.
                OwnerFieldPack.ComputeAndSetValueFromField(
                    this, ValueCurrentlyInEdition * (int)Math.Pow(10, this.MaxChars - this.CurrentTypePos));
            }
            else
            {
                OwnerFieldPack.ComputeAndSetValueFromField(this, ValueCurrentlyInEdition);
            }


            // Clearing the flag makes Text show the committed formatted value again.
            EditionInProgress = false;
        }
    }
}
