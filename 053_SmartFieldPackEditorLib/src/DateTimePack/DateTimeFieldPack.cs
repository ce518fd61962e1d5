/*
 * Holds one nullable DateTime clamped to a min/max range and splits its display into fields parsed
 * from a .NET date format string. Setting CustomFormat or OwnerEditor rebuilds the field list: a
 * one-letter standard format is first expanded to the culture's pattern, then a regex splits it
 * into static text, separators and date parts. Setting Value pushes the date's components into the
 * fields through UpdateFields. Editing a field comes back through ComputeAndSetValueFromField,
 * which rebuilds the DateTime and assigns Value again. Patterns and separators use the base pack's
 * culture, except for the "r" format.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
	public class DateTimeFieldPack : FieldPack
	{
		public static readonly string FieldPackName = "DateTime";

		/// <summary>
		/// These are the default bounds; the constructor copies them into MinValue and MaxValue,
		/// which the Value setter clamps to.
		/// </summary>
		private static DateTime _absMinDate = new DateTime(1753,1,1);
		private static DateTime _absMaxDate = new DateTime(9998,12,31);

		public static DateTime MaximumDateTime
		{
			get
			{
				return _absMaxDate;
			}
		}

		public static DateTime MinimumDateTime
		{
			get
			{
				return _absMinDate;
			}
		}

		/// <summary>
		/// Holds a boxed DateTime, or null when the pack is empty; DBNull and non-DateTime inputs
		/// are stored as null.
		/// </summary>
		private object _dateTime;
		private string _format;

		#region Value
		public override object Value 
		{ 
			get 
			{ 
				return _dateTime;
			}
			set
			{
				BeginValueSet();

				// Only a real change enters this branch. Setting the same date, or null over null,
				// goes to the layout branch below.
				if ( (_dateTime == null && value != null) ||
					(_dateTime != null && !_dateTime.Equals(value)) )
				{
					object oldValue = _dateTime;

					// Only the exact DateTime type is accepted; anything else, such as DBNull or a
					// string, empties the pack.
					if ( value != null && value != System.DBNull.Value && value.GetType() == typeof(DateTime) )
					{
						DateTime dt = (DateTime)value;
					
						// Out-of-range dates are clamped; with the default range, 1 January 1700
						// is stored as 1 January 1753.
						if ( dt > (DateTime)this.MaxValue )
							_dateTime = (DateTime)MaxValue;		
						else if ( dt < (DateTime)this.MinValue  )
							_dateTime = (DateTime)MinValue;
						else
							_dateTime = dt;

						IsNull = false;
					}
					else
					{
						ResetEmptyFieldPack();
						_dateTime = null;
						IsNull = true;
					}

					// Fields are refreshed when the pack becomes null or when the stored date
					// differs from the old one. An input clamped to the date already stored does
					// not refresh them.
					if ( IsNull || (_dateTime != null && (oldValue == null || !_dateTime.Equals(oldValue))) )
						UpdateFields();

					// The base value is assigned only when the stored date actually changed, so an
					// input clamped back to the current date leaves it untouched.
					if ( (_dateTime == null && oldValue != null) ||
						(_dateTime != null && (oldValue == null || !_dateTime.Equals(oldValue))) )
						base.Value = _dateTime;
				}
				else if ( !FixedWidth )
				{
					// This branch dereferences OwnerEditor, so an unchanged assignment with
					// FixedWidth off needs an attached editor.
					OwnerEditor.CalculateHorizontalOffset();
					OwnerEditor.RecalcLayout();
				}

				EndValueSet();
			} 
		}
		#endregion
	
		#region Custom Members
		public event EventHandler CustomFormatChanged;
		public string CustomFormat 
		{
			get
			{
				return _format;
			}
			set
			{
				_format = value;
				// The fields are rebuilt before listeners are told, so CustomFormatChanged
				// handlers already see the new fields.
				RecreateFields();

				if ( CustomFormatChanged != null )
					CustomFormatChanged(this,EventArgs.Empty);
			}
		}
		#endregion

		#region Constructors
		public DateTimeFieldPack(string format)
		{
			PreviousValue = DateTime.Now;
			MaxValue = MaximumDateTime;
			MinValue = MinimumDateTime;
			_format = format;
			Name = FieldPackName;
			CanBeEditedWithDropDown = true;
		}
		#endregion

		#region CustomFormat formats
		[	
			TypeConverterAttribute(typeof(CultureInfoConverter))
		]
		public override System.Globalization.CultureInfo CultureInfo
		{
			get
			{
				// Both "r" and "R" force en-US, since RFC1123 text uses English day and month
				// names.
				if ( CustomFormat.ToLower().Equals("r") )
					return new System.Globalization.CultureInfo("en-us");

				return base.CultureInfo;
			}
		}

		//----------------------------
		// ExpandCustomFormat
		//----------------------------
		//
		// Expand special format (d,D,g,F,M,o,R,r,s,t,T,u,U,y,Y)

		private string ExpandCustomFormat(string format)
		{
			// A single-letter standard format is replaced by the culture's pattern; for example,
			// "d" becomes "M/d/yyyy" under en-US. A two-character "%x" loses its percent sign, so
			// "%d" reaches the regex as the day token d. Anything else passes through unchanged.
			if ( format == "d" )
				format = CultureInfo.DateTimeFormat.ShortDatePattern;
			else if ( format == "D" )
				format = CultureInfo.DateTimeFormat.LongDatePattern;
			else if ( format == "f" )
				format = CultureInfo.DateTimeFormat.LongDatePattern+" "+CultureInfo.DateTimeFormat.ShortTimePattern;
			else if ( format == "F" )
				format = CultureInfo.DateTimeFormat.FullDateTimePattern;
			else if ( format == "g" )
				format = CultureInfo.DateTimeFormat.ShortDatePattern+" "+CultureInfo.DateTimeFormat.ShortTimePattern;
			else if ( format == "G" )
				format = CultureInfo.DateTimeFormat.ShortDatePattern+" "+CultureInfo.DateTimeFormat.LongTimePattern;
			else if ( format == "m" || format == "M" )
				format = CultureInfo.DateTimeFormat.MonthDayPattern;
			else if ( format == "o" )
				format = "yyyy'-'MM'-'dd'T'HH':'mm':'ss.fffffffK";
			else if ( format == "r" || format == "R" ) 
				format = CultureInfo.DateTimeFormat.RFC1123Pattern;
			else if ( format == "s" )
				format = CultureInfo.DateTimeFormat.SortableDateTimePattern;
			else if ( format == "t" )
				format = CultureInfo.DateTimeFormat.ShortTimePattern;
			else if ( format == "T" )
				format = CultureInfo.DateTimeFormat.LongTimePattern;
			else if ( format == "u" )
				format = CultureInfo.DateTimeFormat.UniversalSortableDateTimePattern;
			else if ( format == "U" )
				format = CultureInfo.DateTimeFormat.FullDateTimePattern;
			else if ( format == "y" || format == "Y" )
				format = CultureInfo.DateTimeFormat.YearMonthPattern;

			else if ( format.Length == 2 && format[0] == '%' )
				format = format.Substring(1);

			return format;
		}
		#endregion

		#region RecreateFields
		//-----------------------------
		// RecreateFields
		//-----------------------------
		//
		// Create all fields of the fieldpack
		// Example of format : yyyy-MM-dd hh:mm:ss

		private void RecreateFields()
		{	
			if ( OwnerEditor != null )
				OwnerEditor.BeginUpdate();

			// Existing fields are cleared first, so every call yields exactly the fields of the
			// current format.
			ClearFields();

			string format = ExpandCustomFormat(_format);

			// Alternatives are tried in order: quoted text, ':', '/', then date tokens, then
			// backslash escapes. Each token takes the longest run of its letter up to its limit,
			// so "yyyy" matches once. The $ alternative matches the end of the string, so trailing
			// literal text is flushed as a static field. Tokens vN or VN carry a frame rate.
			Regex rex = new Regex(@"(?<quotedstatic>'[^']+')|(?<timesep>:)|(?<datesep>/)|(?<knownfield>hh?|HH?|mm?|ss?|tt?|z{1,3}|F{1,7}|f{1,7}|d{1,4}|K|M{1,4}|y{1,6}|gg?|v[0-9]+(.[0-9]+)?|V[0-9]+(.[0-9]+)?|$)|(?<escapeseq>\\.)");
			
			MatchCollection matches = rex.Matches(format);

			// Collects literal text (escapes, quoted runs and unmatched characters) until the next
			// separator or field flushes it as one StaticField.
			string staticText = "";
			int lastIdx = 0;

			foreach ( Match match in matches )
			{
				if ( match.Groups["escapeseq"].Success )
				{
					if ( match.Index > lastIdx )
						staticText += format.Substring(lastIdx,match.Index-lastIdx);

					// A backslash escape contributes only the character after the backslash.
					staticText += match.Value[1];
				}
				else if ( match.Groups["quotedstatic"].Success )
				{
					if ( match.Index > lastIdx )
						staticText += format.Substring(lastIdx,match.Index-lastIdx);

					// The quotes are stripped, so 'T' adds just T.
					staticText += match.Value.Substring(1,match.Value.Length-2);
				}
				else if ( match.Groups["timesep"].Success )
				{
					if ( staticText.Length > 0 || match.Index > lastIdx )
					{
						staticText += format.Substring(lastIdx,match.Index-lastIdx);
						AddField(new StaticField(staticText));
						staticText = "";
					}

					// ':' becomes the culture's time separator as its own static field; '/' below
					// is handled the same way with the date separator.
					AddField(new StaticField(match.Value.Replace(new String(':',1),
									CultureInfo.DateTimeFormat.TimeSeparator)));

				}
				else if ( match.Groups["datesep"].Success )
				{
					if ( staticText.Length > 0 || match.Index > lastIdx )
					{
						staticText += format.Substring(lastIdx,match.Index-lastIdx);
						AddField(new StaticField(staticText));
						staticText = "";
					}

					AddField(new StaticField(match.Value.Replace(new String('/',1),
									CultureInfo.DateTimeFormat.DateSeparator)));
				}
				else if ( match.Groups["knownfield"].Success )
				{
					if ( staticText.Length > 0 || match.Index > lastIdx )
					{
						// Text between the previous match and this one is literal, such as the
						// space in "dd MM", and becomes a static field before the date part.
						staticText += format.Substring(lastIdx,match.Index-lastIdx);
						AddField(new StaticField(staticText));
						staticText = "";
					}

					// Single-letter tokens get a '%' prefix, so each field formats itself as a
					// standalone custom token. "yyy" is stored as "yyyy". The empty end-of-string
					// match creates no field.
					if ( match.Value == "HH" || match.Value == "hh" )
						AddField(new HourField(match.Value));

					else if ( match.Value == "H" || match.Value == "h" )
						AddField(new HourField("%"+match.Value));

					else if ( match.Value == "mm" )
						AddField(new MinuteField("mm"));
			
					else if ( match.Value == "m" )
						AddField(new MinuteField("%m"));

					else if ( match.Value == "ss" )
						AddField(new SecondField("ss"));
			
					else if ( match.Value == "s" )
						AddField(new SecondField("%s"));

					else if ( match.Value == "t" )
						AddField(new AmPmField("%t"));
			
					else if ( match.Value == "tt" )
						AddField(new AmPmField(match.Value));

					else if ( match.Value == "z" )
						AddField(new TimeZoneField("%z"));
			
					else if ( match.Value == "zz" || match.Value == "zzz" )
						AddField(new TimeZoneField(match.Value));

					else if ( match.Value == "F" || match.Value == "f" )
						AddField(new SecondFractionField("%"+match.Value));

					else if ( match.Value == "ff" || match.Value == "fff" || match.Value == "ffff" || 
							  match.Value == "fffff" || match.Value == "ffffff" || match.Value == "fffffff" ||
						      match.Value == "FF" || match.Value == "FFF" || match.Value == "FFFF" || 
							  match.Value == "FFFFF" || match.Value == "FFFFFF" || match.Value == "FFFFFFF"	)
						AddField(new SecondFractionField(match.Value));

					else if ( match.Value == "d" )
						AddField(new DayOfMonthField("%d"));
			
					else if ( match.Value == "dd" )
						AddField(new DayOfMonthField(match.Value));

					else if ( match.Value == "ddd" || match.Value == "dddd" )
						AddField(new DayNameField(match.Value));

					else if ( match.Value == "K" )
						AddField(new DateKindField("%"+match.Value));

					else if ( match.Value == "M" )
						AddField(new MonthField("%M"));
					
					else if ( match.Value == "MM" )
						AddField(new MonthField(match.Value));

					else if ( match.Value == "MMM" || match.Value == "MMMM" )
						AddField(new MonthNameField(match.Value));

					else if ( match.Value == "y" )
						AddField(new YearField("%"+match.Value));
					
					else if ( match.Value == "yy")
						AddField(new YearField(match.Value));
						
					else if ( match.Value == "yyy" || match.Value == "yyyy" )
						AddField(new YearField("yyyy"));

					else if ( match.Value == "g" )
						AddField(new EraField("%g"));
					
					else if ( match.Value == "gg" )
						AddField(new EraField(match.Value));

					else if ( match.Value.Length > 1 )
					{
						// A frame token carries its frame rate after the letter; "v25" gives a
						// FrameField at 25 frames per second. The rate is parsed with the
						// invariant culture, so the dot is the decimal mark.
						if ( match.Value[0] == 'v' || match.Value[0] == 'V' )
							AddField(new FrameField(match.Value,double.Parse(match.Value.Substring(1),System.Globalization.CultureInfo.InvariantCulture)));
					}
				}

				// lastIdx moves past every match, so only characters that no alternative matched
				// remain as literal text.
				lastIdx = match.Index+match.Length;
			}

			// The new fields are filled from the current value before the editor's update block
			// ends.
			UpdateFields();	

			if ( OwnerEditor != null )
				OwnerEditor.EndUpdate();
		}
		#endregion

		#region Editor
		public override FieldPackEditor OwnerEditor
		{
			get
			{
				return base.OwnerEditor;
			}
			set
			{
				base.OwnerEditor = value;
				
				// Attaching an editor rebuilds the fields from the stored format; the constructor
				// only stores the format and never builds fields.
				RecreateFields();
			}
		}
		#endregion

		#region UpdateFields
		//----------------------
		// UpdateFields
		//----------------------
		//
		// Update field values from FieldPack value
		 
		protected override void UpdateFields()
		{
			// Field values are written between BeginUpdateFields and EndUpdateFields; while the
			// pack is null no field value is written here.
			BeginUpdateFields();

			if ( !IsNull )
			{
				DateTime dt = (DateTime)Value;

				foreach ( Field field in this )
				{
					// Fields are matched by name, so each kind gets its DateTime component
					// whatever its format token. The day-name field also receives the day of the
					// month.
					if ( field.Name == HourField.FieldName )
						field.Value = dt.Hour;

					else if ( field.Name == MinuteField.FieldName )
						field.Value = dt.Minute;

					else if ( field.Name == SecondField.FieldName )
						field.Value = dt.Second;

					else if ( field.Name == DateKindField.FieldName )
						field.Value = dt.Kind; 

					else if ( field.Name == DayNameField.FieldName )
						field.Value = dt.Day;

					else if ( field.Name == DayOfMonthField.FieldName )
						field.Value = dt.Day;

					else if ( field.Name == MonthField.FieldName )
						field.Value = dt.Month;

					else if ( field.Name == MonthNameField.FieldName )
						field.Value = dt.Month;

					else if ( field.Name == SecondFractionField.FieldName )
					{
						// Full precision is 7 numbers
						//    1234567
						// FF represent 10^(7-FF) so we have to divide our second number by 10^(7-FF)
						field.Value = (int)(dt.Ticks/(int)Math.Pow(10,(7-field.MaxChars))%(int)Math.Pow(10,field.MaxChars));
					}

					else if ( field.Name == YearField.FieldName ) 
						field.Value = dt.Year;

					else if ( field.Name == AmPmField.FieldName )
						field.Value = (dt.Hour < 12)?CultureInfo.DateTimeFormat.AMDesignator:CultureInfo.DateTimeFormat.PMDesignator;

					else if ( field.Name == FrameField.FieldName )
					{
						FrameField ff = field as FrameField;
						// Ticks modulo one day give the time of day; modulo one second then leaves
						// only the fraction of a second.
						long timeTicks = dt.Ticks % (24*TimeSpan.TicksPerHour);
                        int remainingTicks = (int)(timeTicks % TimeSpan.TicksPerSecond);
						// At 25 frames per second, a fraction of 5,000,000 ticks (half a second)
						// gives 12.5 frames, and Math.Round rounds that to even, 12.
						field.Value = (int)Math.Round(remainingTicks*ff.FramesPerSecond/TimeSpan.TicksPerSecond);
					}
				}

				GetField(TimeZoneField.FieldName).Value = GetField(TimeZoneField.FieldName).Text;
				GetField(AmPmField.FieldName).Value = GetField(AmPmField.FieldName).Text;
				GetField(EraField.FieldName).Value = GetField(EraField.FieldName).Text;		
			}

			EndUpdateFields();
		}
		#endregion

		#region GetDropDownContent
		public override IDropDownContent GetDropDownContent()
		{
			// The drop-down calendar is limited to the pack's current range.
			return new MonthCalendarDropDown( (DateTime)MinValue, (DateTime)MaxValue );
		}
		#endregion

		#region ComputeAndSetValueFromField
		/// <summary>
		/// Rebuilds the DateTime from the edited component and the remaining parts of the current
		/// value, then assigns Value, which clamps it and refreshes the fields. Returns false when
		/// there is no value or the combination is not a valid date.
		/// </summary>
		public override bool ComputeAndSetValueFromField(Field editedField, object value)
		{
			// Nothing can be adjusted without a current value
			if ( Value == null )
				return false;

			// Zero means the current day is kept.
			int lastDayOfMonth = 0;

			//
			// Determine what last day of month could be
			//
			try
			{
				// When the new month or year has fewer days than the current day, the day is
				// pulled back; 31 March 2023 with month set to 2 gives 28 February. An invalid
				// month or year makes DaysInMonth throw. That exception is ignored here, and the
				// DateTime constructor below then fails and returns false.
				if ( editedField is MonthField || editedField is MonthNameField )
				{
					int calculatedLastDayOfMonth = DateTime.DaysInMonth(((DateTime)this.Value).Year,(int)value);
					if (((DateTime)Value).Day > calculatedLastDayOfMonth)
						lastDayOfMonth = calculatedLastDayOfMonth;
				}
				else if ( editedField is YearField )
				{
					int calculatedLastDayOfMonth = DateTime.DaysInMonth((int)value,((DateTime)Value).Month);	
					if ( ((DateTime)Value).Day > calculatedLastDayOfMonth )
						lastDayOfMonth = calculatedLastDayOfMonth;
				}
			}
			catch ( ArgumentOutOfRangeException )
			{
			}

			DateTime old = (DateTime)Value;
			long timeTicks = old.Ticks % (24*TimeSpan.TicksPerHour);
            // The sub-second ticks are kept aside because the constructors below take whole
            // seconds only; they are added back after each rebuild.
            int remainingTicks = (int)(timeTicks % TimeSpan.TicksPerSecond);

			try
			{
				if ( editedField is DayOfMonthField )
				{
					DateTime newTicks = new DateTime(old.Year,old.Month,(int)value,old.Hour,old.Minute,old.Second);
					Value = newTicks + new TimeSpan(remainingTicks);	
				}

				else if ( editedField is MonthNameField || editedField is MonthField )
				{
					DateTime newTicks = new DateTime(old.Year,(int)value,((lastDayOfMonth>0)?lastDayOfMonth:old.Day),old.Hour,old.Minute,old.Second);
					Value = newTicks + new TimeSpan(remainingTicks);	
				}

				else if ( editedField is YearField )
				{
					DateTime newTicks =  new DateTime((int)value,old.Month,(lastDayOfMonth>0)?lastDayOfMonth:old.Day,old.Hour,old.Minute,old.Second);
					Value = newTicks + new TimeSpan(remainingTicks);	
				}

				else if ( editedField is HourField )
				{
					DateTime newTicks = new DateTime(old.Year,old.Month,old.Day,(int)value,old.Minute,old.Second);
					Value = newTicks + new TimeSpan(remainingTicks);	
				}

				else if ( editedField is MinuteField )
				{
					DateTime newTicks = new DateTime(old.Year,old.Month,old.Day,old.Hour,(int)value,old.Second);
					Value = newTicks + new TimeSpan(remainingTicks);	
				}

				else if ( editedField is SecondField )
				{
					DateTime newTicks = new DateTime(old.Year,old.Month,old.Day,old.Hour,old.Minute,(int)value);
					Value = newTicks + new TimeSpan(remainingTicks);	
				}

				else if ( editedField is SecondFractionField )
				{
					DateTime newTicks = new DateTime(old.Year,old.Month,old.Day,old.Hour,old.Minute,old.Second);
					// A fraction field of MaxChars digits counts units of 10^(7-MaxChars) ticks;
					// value 5 in an "fff" field is 5 × 10,000 ticks, or 5 ms. This replaces the
					// old sub-second ticks instead of adding them.
					Value = newTicks + new TimeSpan((int)value * (int)Math.Pow(10,7-editedField.MaxChars));
				}

				else if ( editedField is FrameField )
				{
					DateTime newTicks = new DateTime(old.Year,old.Month,old.Day,old.Hour,old.Minute,old.Second);
					// The frame count, converted to ticks, also replaces the old sub-second ticks.
					Value = newTicks + new TimeSpan((long)((int)value/(editedField as FrameField).FramesPerSecond*TimeSpan.TicksPerSecond));
				}
			}
			catch
			{
				// Any failure, such as day 31 in a 30-day month, leaves Value unchanged and
				// returns false.
				return false;
			}

			return true;
		}
		#endregion

		#region GoHome
		public override void GoHome()
		{
			// Home resets the value to the current local time.
			Value = DateTime.Now;
		}
		#endregion
	}
}
