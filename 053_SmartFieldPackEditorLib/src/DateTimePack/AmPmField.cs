/*
 * Lets the user switch the half of the day of the owning pack's DateTime value, by moving the time
 * 12 hours forward or back and by reading key presses that match the first letter of the culture's
 * AM or PM designator. The same file holds a string converter that maps between the single-letter
 * standard date/time format specifiers and labelled drop-down entries. GetStandardValues supplies
 * the letters, ConvertTo turns a letter into its label, and ConvertFrom turns a chosen label back
 * into its letter.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;

namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{ 
	public class AmPmField : SpecialDateTimeField
	{
		public static readonly string FieldName = "ampm";

		public AmPmField (string customFormat)
			: base(FieldName, customFormat)
		{
		}

		public override void Increment()
		{
			// Adding or subtracting 12 hours toggles the half but keeps the date, because the hour
			// stays within 0..23. For example, 09:30 becomes 21:30, and 21:30 becomes 09:30.
			DateTime dt = (DateTime) OwnerFieldPack.Value;

			if (dt.Hour < 12)
				OwnerFieldPack.Value  = dt.AddHours (12);
			else
				OwnerFieldPack.Value  = dt.AddHours (-12);
		}

		public override void Decrement()
		{
			// With only two states, a step down is the same toggle as a step up.
			Increment ();
		}

		public override void GoHome()
		{
			DateTime dt = (DateTime) OwnerFieldPack.Value;

			// Forces AM. It does nothing if the time is already before noon.
			if (dt.Hour >= 12)
				OwnerFieldPack.Value  = dt.AddHours (-12);
		}

		public override void GoEnd()
		{
			DateTime dt = (DateTime) OwnerFieldPack.Value;

			// Forces PM. It does nothing if the time is already noon or later.
			if (dt.Hour < 12)
				OwnerFieldPack.Value  = dt.AddHours (12);
		}

		public override bool IsValidChar(char c)
		{
			CultureInfo ci = ((DateTimeFieldPack) OwnerFieldPack).CultureInfo;
			// Only the first character of each designator counts, and both sides are lower-cased.
			// With "AM"/"PM", the accepted keys are 'a', 'A', 'p' and 'P'.
			char amSymbol = ci.DateTimeFormat.AMDesignator [0];
			char pmSymbol = ci.DateTimeFormat.PMDesignator [0];
            c = Char.ToLower (c);
			return (Char.ToLower (amSymbol) == c || Char.ToLower(pmSymbol) == c);
		}

		public override void OnKeyPress(KeyPressEventArgs e, out bool outOfEdition)
		{
			// Set to true on every path, whether or not the key toggles the value.
			outOfEdition = true;

			CultureInfo ci = ((DateTimeFieldPack) OwnerFieldPack).CultureInfo;
			char amSymbol = ci.DateTimeFormat.AMDesignator [0];
			char pmSymbol = ci.DateTimeFormat.PMDesignator [0];

			// The shown text's first character is compared case-sensitively with the designators.
			// The key may match either the designator's own case or its lower case. Only the
			// letter of the other half toggles: with text "AM", pressing 'p' calls Increment,
			// while pressing 'a' changes nothing.
			string text = (string) Value;

			char currentSymbol = text [0];

			if ( (currentSymbol.Equals (amSymbol) && (e.KeyChar == pmSymbol || e.KeyChar == Char.ToLower(pmSymbol)) || 
				 ((currentSymbol.Equals (pmSymbol) && (e.KeyChar == amSymbol || e.KeyChar == Char.ToLower (amSymbol))))
				 ))
				 Increment ();
		}
	}

	/// <summary>
	/// Provides a drop down list to display only possible combinations of short date/time.
	/// This converter is called by the design-tiime environment.
	/// </summary>
	internal class DateTimeCustomFormatConverter : StringConverter 
	{
		/// <summary>
		/// This code is automatically called by the system to convert the selected item of the drop down back to its format.
		/// </summary>
		public override object ConvertFrom (ITypeDescriptorContext context, CultureInfo culture, object value) 
		{
			// Each label maps back to one letter, and "M or m", "R or r" and "Y or y" map to the
			// upper-case form. Non-string values and unknown strings are passed on to
			// StringConverter.
			if (value is string) 
			{
				string v = value as string;

				if (v.Equals ("d - Short date pattern"))
					return "d";
				else if (v.Equals ("D - Long date pattern"))
					return "D";
				else if (v.Equals ("f - Full date/time pattern (short time)"))
					return "f";
				else if (v.Equals ("F - Full date/time pattern (long time)"))
					return "F";
				else if (v.Equals ("g - General date/time pattern (short time)"))
					return "g";
				else if (v.Equals ("G - General date/time pattern (long time)"))
					return "G";
				else if (v.Equals ("M or m - Month day pattern"))
					return "M";
				else if (v.Equals ("o - Round-trip date/time pattern"))
					return "o";
				else if (v.Equals ("R or r - RFC1123 pattern"))
					return "R";
				else if (v.Equals ("s - Sortable date/time pattern; ISO8601"))
					return "s";
				else if (v.Equals ("t - Short time pattern"))
					return "t";
				else if (v.Equals ("T - Long time pattern"))
					return "T";
				else if (v.Equals ("u - Universal sortable date/time pattern"))
					return "u";
				else if (v.Equals ("U - Universal sortable date/time pattern"))
					return "U";
				else if (v.Equals ("Y or y - Year month pattern"))
					return "Y";
			}

			return base.ConvertFrom (context, culture, value);
		}

		/// <summary>
		/// This code is automatically called by the system to display the selected item  while not editing in the combo.
		/// </summary>
		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) 
		{
			if (destinationType == typeof(string))
			{
				// M, R and Y match in either case, so "m" shows the same label as "M". Every other
				// letter is case-sensitive, because pairs such as "d" and "D" are different
				// patterns.
				if (value.Equals ("d"))
					return "d - Short date pattern"; 
				else if (value.Equals ("D"))
					return "D - Long date pattern";
				else if (value.Equals ("f"))
					return "f - Full date/time pattern (short time)"; 
				else if (value.Equals ("F"))
					return "F - Full date/time pattern (long time)"; 
				else if (value.Equals ("g"))
					return "g - General date/time pattern (short time)"; 
				else if (value.Equals ("G"))
					return "G - General date/time pattern (long time)"; 
				else if (value.Equals ("m") || value.Equals ("M"))
					return "M or m - Month day pattern"; 
				else if (value.Equals ("o"))
					return "o - Round-trip date/time pattern"; 
				else if (value.Equals ("r") || value.Equals ("R"))
					return "R or r - RFC1123 pattern"; 
				else if (value.Equals ("s"))
					return "s - Sortable date/time pattern; ISO8601"; 
				else if (value.Equals ("t"))
					return "t - Short time pattern"; 
				else if (value.Equals ("T"))
					return "T - Long time pattern"; 
				else if (value.Equals ("u"))
					return "u - Universal sortable date/time pattern"; 
				else if (value.Equals ("U"))
					return "U - Universal sortable date/time pattern"; 
				else if (value.Equals ("y") || value.Equals ("Y"))
					return "Y or y - Year month pattern"; 
			}


			// Reached for non-string targets and for values that match no letter above.
			return base.ConvertTo (context, culture, value, destinationType);
		}

		/// <summary>
		/// Always returns true, because the format is chosen from a limited list of standard formats.
		/// </summary>
		public override bool GetStandardValuesSupported (ITypeDescriptorContext context) 
		{
			return true;
		}

		/// <summary>
		/// Populates the drop down with available values.
		/// </summary>
		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues (ITypeDescriptorContext context) 
		{
			// This array sets the drop-down order. Only the upper-case forms of M, R and Y are
			// listed, which matches what ConvertFrom returns.
			string[] customFormat = {"d", "D", "f", "F", "g", "G", "M", "o", "R", "s", "t", "T", "u", "U", "Y"};
			return new TypeConverter.StandardValuesCollection(customFormat);
		}
	}
}
