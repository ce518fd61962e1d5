/*
 * Edits a TimeSpan as a row of numeric and static fields built from a custom format string.
 * RecreateFields parses the format into day, hour, minute, second, sub-second and frame fields
 * with literal text between them, and bounds the most significant field by the whole of MaxValue.
 * It runs again whenever the format or the owner editor changes. Assigning Value clamps it to
 * MinValue/MaxValue and pushes its parts into the fields through UpdateFields, while
 * ComputeAndSetValueFromField rebuilds the TimeSpan from one edited field and routes it back
 * through Value. Parse reads a string in the same format using a separate pack.
 */
using System;
using System.Text.RegularExpressions;

namespace RenbeTra.SmartFieldPackEditor.Duration
{
    public class TimeSpanFieldPack : FieldPack
    {
        #region Static members

        /// <summary>
        /// Names given to static fields: text before any field gets the leading name, and the first
        /// run of text after a field gets the name chosen for that field's kind in RecreateFields.
        /// </summary>
        public static readonly string FieldPackName = "TimeSpan";
        public static readonly string StaticFieldNameDays = "StaticDays";
        public static readonly string StaticFieldNameHours = "StaticHours";
        public static readonly string StaticFieldNameMinutes = "StaticMinutes";
        public static readonly string StaticFieldNameSeconds = "StaticSeconds";
        public static readonly string StaticFieldNamePrecision = "StaticPrecision";
        public static readonly string StaticFieldNameFrames = "StaticFrames";
        public static readonly string StaticFieldNameLeading = "StaticLeading";

        #endregion

        #region Field members

        /// <summary>
        /// Digit count of the last f or t token. ComputeAndSetValueFromField scales edited
        /// sub-second values by 10^(7 − this).
        /// </summary>
        private int _precision;
        private bool _changeValueAtFieldBounds;
        /// <summary>
        /// One slot per unit, set by RecreateFields. A null slot means the format has no such unit,
        /// which the ...IsMostSignificantField checks rely on.
        /// </summary>
        private NumericField _durDayField;
        private NumericField _durHourField;
        private NumericField _durMinField;
        private NumericField _durSecField;
        private NumericField _durPrecField;
        private NumericField _durFrameField;

        private string _customFormat;
        /// <summary>
        /// Boxed TimeSpan, or null when the pack is empty (IsNull).
        /// </summary>
        private object _value;
        #endregion

        #region Field event members
        public event EventHandler CustomFormatChanged;
        #endregion

        #region Constructor

        public TimeSpanFieldPack(string customFormat)
        {
            PreviousValue = TimeSpan.Zero;
            Name = FieldPackName;
            FixedWidth = false;
            // The format is assigned last because its setter builds the fields.
            CustomFormat = customFormat;
        }

        public TimeSpanFieldPack(string customFormat, TimeSpan minValue, TimeSpan maxValue)
        {
            PreviousValue = TimeSpan.Zero;
            Name = FieldPackName;
            FixedWidth = false;
            // MinValue and MaxValue are set before CustomFormat so that the field rebuild it
            // triggers can size the most significant field from MaxValue.
            MinValue = minValue;
            MaxValue = maxValue;
            CustomFormat = customFormat;
        }

        #endregion

        public bool ChangeValueAtFieldBounds
        {
            get
            {
                return _changeValueAtFieldBounds;
            }
            set
            {
                _changeValueAtFieldBounds = value;
            }
        }

        #region FieldPack implementation

        public override FieldPackEditor OwnerEditor
        {
            get
            {
                return base.OwnerEditor;
            }
            set
            {
                // The fields are rebuilt on attach so the rebuild runs between the new editor's
                // BeginUpdate and EndUpdate.
                base.OwnerEditor = value;
                RecreateFields();
            }
        }

        /// <summary>
        /// A unit is most significant when its own field is present and the next larger unit's
        /// field is absent. Each check looks only one unit up. The most significant field shows the
        /// truncated total rather than the wrapped component, e.g. 26 hours instead of 2.
        /// </summary>
        public bool HourIsMostSignificantField
        {
            get 
            { 
                return _durDayField == null && _durHourField != null;
            }
        }

        public bool MinuteIsMostSignificantField
        {
            get
            {
                return _durHourField == null && _durMinField != null;
            }
        }

        public bool SecondIsMostSignificantField
        {
            get
            {
                return _durMinField == null && _durSecField != null;
            }
        }

        public bool PrecisionIsMostSignificantField
        {
            get
            {
                return _durSecField == null && _durPrecField != null;
            }
        }

        /// <summary>
        /// Rebuilds every field from _customFormat, and holds the owner editor, if any, in update
        /// mode for the whole rebuild.
        /// </summary>
        public void RecreateFields()
        {
            _durDayField = null;
            _durHourField = null;
            _durMinField = null;
            _durSecField = null;
            _durPrecField = null;

            if (OwnerEditor != null)
            {
                OwnerEditor.BeginUpdate();
            }
            
            ClearFields();

            // The groups are quoted literal text, the ':' separator, a unit token and a backslash
            // escape. A unit token is a single-letter d, h, m or s; 1–7 f or t; v followed by a
            // frame rate; or the end of the string. The empty match at $ flushes trailing literal
            // text without creating a field.
            Regex regEx = new Regex("(?<quotedstatic>'[^']+')|(?<timesep>:)|(?<knownfield>H|h|M|m|S|s|f{1,7}|F{1,7}|t{1,7}|T{1,7}|d|D|v[0-9]+(.[0-9]+)?|V[0-9]+(.[0-9]+)?|$)|(?<escapeseq>\\\\.)");
            MatchCollection matchCol = regEx.Matches(_customFormat);

            // staticText gathers literal text until the next field. index is the end of the last
            // match, so characters that no group matched are taken as literal text too.
            // staticFieldName names the next static that is flushed.
            string staticText = "";
            int index = 0;
            string staticFieldName = StaticFieldNameLeading;

            // Worked example for "d'd 'h:m". The d adds the day field. The quoted 'd ' adds "d "
            // to the pending text. The h flushes a static "d " named StaticDays and adds the hour
            // field. The ':' adds a separator static, and the m adds the minute field. The final $
            // match finds nothing pending.
            foreach (Match match in matchCol)
            {
                if (match.Groups["escapeseq"].Success)
                {
                    if (match.Index > index)
                    {
                        staticText += _customFormat.Substring(index, match.Index - index);
                    }
                    // Only the escaped character is kept, without the backslash.
                    staticText += match.Value[1];
                }
                else if (match.Groups["quotedstatic"].Success)
                {
                    if (match.Index > index)
                    {
                        staticText += _customFormat.Substring(index, match.Index - index);
                    }
                    // The surrounding quotes are stripped.
                    staticText += match.Value.Substring(1, match.Value.Length - 2);
                }
                else if (match.Groups["timesep"].Success)
                {
                    // Pending text is flushed as its own static before the separator, so the
                    // separator stays a separate unnamed field.
                    if (staticText.Length > 0 || match.Index > index)
                    {
                        staticText += _customFormat.Substring(index, match.Index - index);
                        AddField(new StaticField(staticText, staticFieldName));
                        // Only the first static after a field carries a name, and later ones are
                        // unnamed.
                        staticFieldName = "";
                        staticText = "";
                    }

                    // The ':' is shown as the culture's time separator.
                    AddField(new StaticField(match.Value.Replace(new String(':',1), CultureInfo.DateTimeFormat.TimeSeparator)));
                }
                else if (match.Groups["knownfield"].Success)
                {
                    if (staticText.Length > 0 || match.Index > index)
                    {
                        staticText += _customFormat.Substring(index, match.Index - index);
                        AddField(new StaticField(staticText, staticFieldName));
                        staticFieldName = "";
                        staticText = "";
                    }

                    // A zero-length value is the end-of-string match, which only flushes pending
                    // text.
                    if (match.Value.Length > 0)
                    {
                        if (match.Value[0] == 'H' || match.Value[0] == 'h')
                        {
                            _durHourField = new TimeSpanHourField(match.Value);
                            AddField(_durHourField);
                            staticFieldName = StaticFieldNameHours;
                        }
                        else if (match.Value[0] == 'm' || match.Value[0] == 'M')
                        {
                            _durMinField = new TimeSpanMinuteField(match.Value);
                            AddField(_durMinField);
                            staticFieldName = StaticFieldNameMinutes;
                        }
                        else if (match.Value[0] == 's' || match.Value[0] == 'S')
                        {
                            _durSecField = new TimeSpanSecondField(match.Value);
                            AddField(_durSecField);
                            staticFieldName = StaticFieldNamePrecision;
                        }
                        else if (match.Value[0] == 'd' || match.Value[0] == 'D')
                        {
                            _durDayField = new TimeSpanDayField(match.Value);
                            AddField(_durDayField);
                            staticFieldName = StaticFieldNameDays;
                        }
                        else if (match.Value[0] == 'f' || match.Value[0] == 'F')
                        {
                            // f and t both set the digit count, and they differ only in the flag
                            // passed to the precision field (true for f, false for t).
                            _precision = match.Value.Length;
                            _durPrecField = new TimeSpanPrecisionField(match.Value, true);
                            AddField(_durPrecField);
                            staticFieldName = StaticFieldNamePrecision;
                        }
                        else if (match.Value[0] == 't' || match.Value[0] == 'T')
                        {
                            _precision = match.Value.Length;
                            _durPrecField = new TimeSpanPrecisionField(match.Value, false);
                            AddField(_durPrecField);
                            staticFieldName = StaticFieldNamePrecision;
                        }  
                        else if (match.Value[0] == 'v' || match.Value[0] == 'V')
                        {
                            // The rate after v is read with the invariant culture, so a fractional
                            // rate uses a dot, e.g. v29.97.
                            double frames = double.Parse(match.Value.Substring(1), System.Globalization.CultureInfo.InvariantCulture);
                            _durFrameField = new TimeSpanFrameField(match.Value, frames);
                            AddField(_durFrameField);
                            staticFieldName = StaticFieldNameFrames;
                        }
                    }
                }

                // Advances past this match so the next gap of literal text starts here.
                index = match.Index + match.Length;
            }
            
            // Only the most significant unit is bounded by MaxValue, in whole units, with MaxChars
            // set to its digit count. For example, MaxValue 2.03:00:00 with format "h:m" gives the
            // hour field MaxValue 51 and MaxChars 2.
            if (MaxValue != null)
            {
                TimeSpan maxValue = (TimeSpan)MaxValue;

                if (HourIsMostSignificantField)
                {
                    _durHourField.MaxValue = (int)maxValue.TotalHours;
                    _durHourField.MaxChars = ((int)maxValue.TotalHours).ToString().Length;
                }
                else if (MinuteIsMostSignificantField)
                {
                    _durMinField.MaxValue = (int)maxValue.TotalMinutes;
                    _durMinField.MaxChars = ((int)maxValue.TotalMinutes).ToString().Length;
                }
                else if (SecondIsMostSignificantField)
                {
                    _durSecField.MaxValue = (int)maxValue.TotalSeconds;
                    _durSecField.MaxChars = ((int)maxValue.TotalSeconds).ToString().Length;
                }
                else if (PrecisionIsMostSignificantField)
                {
                    _durPrecField.MaxValue = (int)maxValue.Ticks;

                }
                else
                {
                    _durDayField.MaxValue = (int)maxValue.TotalDays;
                    _durDayField.MaxChars = ((int)maxValue.TotalDays).ToString().Length;
                }
            }
            
            // Refreshes the new fields from the current value.
            UpdateFields();

            if (OwnerEditor != null)
            {
                OwnerEditor.EndUpdate();
            }
        }
        
        #region Custom format   

        /// <summary>
        /// Custom format
        /// d, h, m, s  : days, hours, minutes, seconds
        /// f... , t... : fraction of second, 1 to 7 digits
        /// v...        : frame rate
        /// '...'       : static text and spaces
        /// \c          : escape sequence
        /// </summary>
        public string CustomFormat
        {
            get 
            {
                return _customFormat;
            }
            set
            {
                // The fields are rebuilt before CustomFormatChanged is raised, so handlers see the
                // new layout.
                _customFormat = value;
                RecreateFields();
                
                if (CustomFormatChanged != null)
                {
                    CustomFormatChanged(this, EventArgs.Empty);
                }
            }
        }
        #endregion

        #region Value
        public override object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // BeginValueSet and EndValueSet bracket the whole assignment, including the case
                // where nothing changes.
                BeginValueSet();

                // Nothing happens when the new value equals the current one or both are null.
                if ((_value == null && value != null) || (_value != null && !_value.Equals(value)))
                {                    
                    object previousValue = _value;
                    
                    // Only an exact TimeSpan counts. Null, DBNull or any other type empties the
                    // pack.
                    bool valueIsValid = value != null && value != DBNull.Value
                        && value.GetType() == typeof(TimeSpan);

                    if (valueIsValid)
                    {
                        TimeSpan time = (TimeSpan)value;

                        // Out-of-range values are clamped, e.g. with MaxValue 10:00:00, assigning
                        // 12:00:00 stores 10:00:00.
                        if (MaxValue != null && time > (TimeSpan)MaxValue)
                        {
                            _value = (TimeSpan)MaxValue;
                        }
                        else if (MinValue != null && time < (TimeSpan)MinValue)
                        {
                            _value = (TimeSpan)MinValue;
                        }
                        else
                        {
                            _value = time;
                        }
                        IsNull = false;
                    }
                    else
                    {
                        ResetEmptyFieldPack();

                        _value = null;
                        IsNull = true;
                    }                    
                    
                    // Fields are refreshed when the pack becomes empty or when the stored value,
                    // after clamping, differs from the previous one.
                    if (IsNull || (_value != null && (previousValue == null || !_value.Equals(previousValue))))
                    {
                        UpdateFields();
                    }


                    // The base is given the value only on a real change, so a clamp that lands on
                    // the previous value is not passed on.
                    if ((_value == null && previousValue != null)
                        || (_value != null && (previousValue == null || !_value.Equals(previousValue))))
                    {
                        base.Value = _value;
                    }
                }

                EndValueSet();
            }
        }

        protected override void UpdateFields()
        {
            BeginUpdateFields();

            // An empty pack leaves the fields as ResetEmptyFieldPack left them.
            if (!IsNull)
            {
                TimeSpan time = (TimeSpan)_value;

                // Each field is matched by name. The most significant unit gets its truncated
                // total and the others get their component, e.g. 1.02:30:00 with format "h:m" puts
                // 26 in hours and 30 in minutes.
                foreach (Field field in this)
                {
                    if (field.Name == TimeSpanDayField.FieldName)
                    {
                        field.Value = time.Days;
                    }
                    else if (field.Name == TimeSpanHourField.FieldName)
                    {
                        if (HourIsMostSignificantField)
                        {
                            field.Value = (int)time.TotalHours;
                        }
                        else
                        {
                            field.Value = time.Hours;
                        }
                    }
                    else if (field.Name == TimeSpanMinuteField.FieldName)
                    {
                        if (MinuteIsMostSignificantField)
                        {
                            field.Value = (int)time.TotalMinutes;
                        }
                        else
                        {
                            field.Value = time.Minutes;
                        }
                    }
                    else if (field.Name == TimeSpanSecondField.FieldName)
                    {
                        if (SecondIsMostSignificantField)
                        {
                            field.Value = (int)time.TotalSeconds;
                        }
                        else
                        {
                            field.Value = time.Seconds;
                        }
                    }
                    else if (field.Name == TimeSpanPrecisionField.FieldName)
                    {
                        TimeSpanPrecisionField precField = field as TimeSpanPrecisionField;
                        // Removing whole days and then whole seconds (10,000,000 ticks) leaves the
                        // sub-second ticks, which are scaled down to the field's digits. For
                        // example, 1,234,567 ticks with 3 digits gives 1,234,567 / 10,000 = 123
                        // after truncation.
                        long ticks = time.Ticks % 864000000000;
                        int precisionTicks = (int)(ticks % 10000000);
                        field.Value = (int)((decimal)precisionTicks / (decimal)Math.Pow(10d, (double)(7 - precField.MaxChars)));
                    }
                    else if (field.Name == TimeSpanFrameField.FieldName)
                    {
                        TimeSpanFrameField frameField = field as TimeSpanFrameField;

                        long ticks = time.Ticks % 864000000000;
                        int precisionTicks = (int)(ticks % 10000000);
                        // Sub-second ticks become rounded frames: 0.52 s at 25 fps is 5,200,000 ×
                        // 25 / 10,000,000 = 13.
                        field.Value = (int)Math.Round(precisionTicks * (double)frameField.FramesPerSecond / 10000000d);
                    }
                }
            }

            EndUpdateFields();
        }

        /// <summary>
        /// Rebuilds the whole TimeSpan with the edited unit replaced and assigns it to Value, so
        /// clamping and the field refresh apply. Returns false when the pack is empty or building
        /// the value throws, and true otherwise, even if clamping changed the result.
        /// </summary>
        public override bool ComputeAndSetValueFromField(Field editedField, object value)
        {
            if (this.Value == null)
            {
                return false;
            }

            TimeSpan time = (TimeSpan)_value;

            // The sub-second ticks are kept so they survive edits to whole units.
            long ticks = time.Ticks % 864000000000;
            int precisionTicks = (int)(ticks % 10000000);

            try
            {
                if (editedField is TimeSpanFrameField)
                {
                    // Frame and precision edits keep the whole seconds and replace the sub-second
                    // part. For example, 12 frames at 25 fps adds 0.48 s, which is 4,800,000
                    // ticks.
                    TimeSpan time2 = new TimeSpan(time.Days, time.Hours, time.Minutes, time.Seconds);
                    
                    Value = time2 + new TimeSpan((long)(((int)value / (editedField as TimeSpanFrameField).FramesPerSecond) * 10000000));
                }
                else if (editedField is TimeSpanPrecisionField)
                {
                    TimeSpan time2 = new TimeSpan(time.Days, time.Hours, time.Minutes, time.Seconds);

                    // The typed digits are scaled back to ticks: 123 with 3 digits gives 123 ×
                    // 10,000 = 1,230,000 ticks.
                    Value = time2 + TimeSpan.FromTicks((int)value * (long)Math.Pow(10d, (double)(7 - _precision)));
                }
                else if (editedField is TimeSpanSecondField)
                {
                    // As the most significant unit, the seconds value is the total count, so the
                    // larger units are dropped rather than kept.
                    if (SecondIsMostSignificantField)
                    {
                        Value = new TimeSpan(0, 0, (int)value) + TimeSpan.FromTicks(precisionTicks);
                    }
                    else
                    {
                        // The TimeSpan constructors carry out-of-range components, e.g. 75 seconds
                        // becomes 1 minute 15 seconds.
                        Value = new TimeSpan(time.Days, time.Hours, time.Minutes, (int)value) + TimeSpan.FromTicks(precisionTicks);
                    }
                }
                else if (editedField is TimeSpanMinuteField)
                {
                    if (MinuteIsMostSignificantField)
                    {
                        // Seconds are kept, and a large minute total carries into hours and days.
                        Value = new TimeSpan(0, (int)value, time.Seconds) + TimeSpan.FromTicks(precisionTicks);
                    }
                    else
                    {
                        Value = new TimeSpan(time.Days, time.Hours, (int)value, time.Seconds) + TimeSpan.FromTicks(precisionTicks);
                    }
                }
                else if (editedField is TimeSpanHourField)
                {
                    if (HourIsMostSignificantField)
                    {
                        Value = new TimeSpan((int)value, time.Minutes, time.Seconds) + TimeSpan.FromTicks(precisionTicks);
                    }
                    else
                    {
                        Value = new TimeSpan(time.Days, (int)value, time.Minutes, time.Seconds) + TimeSpan.FromTicks(precisionTicks);
                    }
                }
                else if (editedField is TimeSpanDayField)
                {
                    Value = new TimeSpan((int)value, time.Hours, time.Minutes, time.Seconds) + TimeSpan.FromTicks(precisionTicks);
                }
            }
            catch 
            { 
                // Overflow or a boxed value that is not an int lands here, before Value is
                // assigned, so the value stays as it was.
                return false; 
            }

            return true;
        }

        public override void GoHome()
        {
            // A null MinValue empties the pack, because the Value setter treats null as no value.
            this.Value = MinValue;
        }

        #endregion

        #region Parsing      
        /// <summary>
        /// Reads a string laid out in CustomFormat into a TimeSpan within MinValue/MaxValue. It
        /// works on a fresh pack, so this pack's value and fields are not touched.
        /// </summary>
        public TimeSpan Parse(string str)
        {
            try
            {
                TimeSpanFieldPack fp = new TimeSpanFieldPack(CustomFormat);
                fp.MinValue = MinValue;
                fp.MaxValue = MaxValue;
                fp.RecreateFields();
                // Starts at zero, clamped to the bounds, so units that are absent from the string
                // stay at zero.
                fp.Value = TimeSpan.Zero;

                foreach (Field field in fp)
                {
                    if (field is StaticField)
                    {
                        // A static field's Value is its literal text, which must appear verbatim
                        // at the start of the remaining string.
                        string strField = field.Value as string;

                        if (!str.Substring(0, strField.Length).Equals(strField))
                        {
                            throw new FormatException("String is not in the correct format.");
                        }
                        
                        str = str.Substring(strField.Length);
                    }
                    else if (field is NumericField)
                    {
                        // A numeric field takes all the leading digits, so adjacent numeric fields
                        // need text between them.
                        Regex regEx = new Regex("^[0-9]+");
                        Match match = regEx.Match(str);

                        if (!match.Success)
                        {
                            throw new FormatException("String is not in the correct format.");
                        }

                        str = str.Substring(match.Value.Length);
                        // Each parsed unit is applied in format order on top of the units before
                        // it.
                        fp.ComputeAndSetValueFromField(field, (field as NumericField).Parse(match.Value));
                    }

                    // Parsing stops once the input is used up, and the remaining fields keep their
                    // values.
                    if (str.Length == 0)
                    {
                        break;
                    }
                }
                
                return (TimeSpan) fp.Value;
            }
            catch
            {
                // Every failure, including a string shorter than a static field, surfaces as
                // FormatException.
                throw new FormatException("String is not in the correct format.");
            }
        }
        #endregion
        #endregion
    }       
}
