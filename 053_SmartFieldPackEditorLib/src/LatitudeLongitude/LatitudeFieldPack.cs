/*
 * Builds the field layout for a latitude editor limited to -90 to 90 degrees, showing 'N' for zero
 * and positive values and 'S' for negative ones. RecreateFields rebuilds the sign and degree
 * fields, the optional minute and second fields, and the optional decimal fields from
 * VisibleFields and Precision. It also sets the value step and wraps the rebuild in the owner
 * editor's update calls.
 */
using System;

namespace RenbeTra.SmartFieldPackEditor.LatitudeLongitude
{
	public class LatitudeFieldPack : LatLongFieldPack
	{
		public static readonly string FieldPackName = "Latitude";
		private static char[] _signChars = new char[]{'N', 'S'};
		
		public LatitudeFieldPack(LatLongEditor.VisibleFieldsMode visibleFields, int precision) 
			: base(visibleFields, precision)
		{
			Name = FieldPackName;
		}

		protected override void RecreateFields()
		{
			if (OwnerEditor != null)
				OwnerEditor.BeginUpdate();

			ClearFields();
			MinValue = -90.0m;
			MaxValue = 90.0m;

			AddField(new LatLongSignField());
			AddField(new LatLongDegreeField(90));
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
				// The step is one arc second divided by 10^Precision whatever fields are visible:
				// Precision 2 gives (1/3600)/100 = 1/360000 degree.
				Resolution = (1m / 3600m) / (decimal)Math.Pow(10, Precision);
			}
			else
			{
				Resolution = 1m / 3600m;
			}
			// The closing unit mark follows the last visible field: the degree sign, the minute
			// mark or the seconds quote.
			if (VisibleFields == LatLongEditor.VisibleFieldsMode.Deg)
				AddField(new StaticField("° "));
			else if (VisibleFields == LatLongEditor.VisibleFieldsMode.DegMin)
				AddField(new StaticField("' "));
			else
				AddField(new StaticField("\""));

			// Fields are updated before the owner recalculates its layout and ends the update, so
			// the layout is measured on the new fields.
			UpdateFields();

			if (OwnerEditor != null)
			{
				OwnerEditor.RecalcLayout();
				OwnerEditor.EndUpdate();
			}
		}

		public override char SignChar
		{
			get
			{
				if ((decimal)Value >= 0m)
					return _signChars[0];
				return _signChars[1];
			}
		}

		public override char[] SignChars
		{
			get { return _signChars; }
		}
	}
}
