/*
 * Edits the whole-degree part of the decimal latitude/longitude held by the owning pack and sends
 * every change through ComputeAndSetValueFromField. When the value has a fractional part, the
 * degrees are capped at MaxValue-1 so the total cannot exceed MaxValue.
 */
using System;
using System.Windows.Forms;
using RenbeTra.SmartFieldPackEditor;

namespace RenbeTra.SmartFieldPackEditor.LatitudeLongitude
{
	public class LatLongDegreeField: NumericField
	{
		public static readonly string FieldName = "latlongdegree";

		protected Decimal FloatingValue
		{
			get
			{
				// Fractional part of the absolute value. For example, -45.75 gives 45.75 - 45 =
				// 0.75. Any remainder below the pack's Resolution counts as zero.
				decimal val = (decimal) ((FieldPack) OwnerFieldPack).Value;
				int intValue = (int) val;
				decimal floatingValue = (decimal) (Math.Abs (val) - Math.Abs ((decimal) intValue));

				// No floating value
				if ( floatingValue < ((LatLongFieldPack) OwnerFieldPack).Resolution)
					floatingValue = 0.0M;

				return floatingValue;
			}
		}

		/// <summary>
		/// The second base argument is 2 when maxValue is 90 and 3 for any other maxValue.
		/// </summary>
		public LatLongDegreeField (int maxValue) : base(FieldName, (maxValue == 90)?2:3, 0, maxValue)
		{
		}

		public override string Text
		{
			get
			{
				if (EditionInProgress || !OwnerFieldPack.FixedWidth)
					return base.Text;

				string s;
				// When the width is fixed and no edit is in progress, the value is zero-padded.
				// For example, with MaxChars 3, the value 7 is shown as "007".
				s = new String('0', MaxChars);
				s = "{0:" + s + "}";
				s =  String.Format (s, Value);
				return s;
			}
		}

		public override void Increment ()
		{
			decimal value = (decimal) OwnerFieldPack.Value;
			int intValue = ValueCurrentlyInEdition;
			decimal floatingValue = FloatingValue;

			// With max 90 and value 89.5, the step gives 90 and a non-zero fraction, so it wraps
			// to 0. At 89.0 the step to 90 is kept, and 91 wraps to 0.
			intValue++;
			if (intValue >= MaxValue)
			{
				if ( floatingValue != 0 || intValue > MaxValue)
					// Note: it is possible to get the Longitude = -180.00. It equals +180.00.
					intValue = 0;
			}

			OwnerFieldPack.ComputeAndSetValueFromField (this, intValue);
		}

		public override void Decrement ()
		{
			decimal value = (decimal) OwnerFieldPack.Value;
			// Reads the truncated absolute pack value rather than ValueCurrentlyInEdition. Going
			// down from 0 wraps to the top: with max 180, 0.5 goes to 179 and 0.0 goes to 180.
			int intValue = (int) Math.Abs (value);
			decimal floatingValue = FloatingValue;

			intValue--;
			if (intValue == -1)
			{
				if ( floatingValue != 0 )
					intValue = MaxValue-1;
				else
					intValue = MaxValue;
			}

			OwnerFieldPack.ComputeAndSetValueFromField (this, intValue);
		}

		public override void GoEnd ()
		{
			decimal value = (decimal) OwnerFieldPack.Value;
			decimal floatingValue = FloatingValue;
			int intValue;
				
			if ( floatingValue == 0 )
				intValue = MaxValue;
			else
				intValue = MaxValue-1;

			OwnerFieldPack.ComputeAndSetValueFromField (this, intValue);
		}

		/// <summary>
		/// Commit changes to the pack. 
		/// </summary>
		protected override void CommitChanges ()
		{
			decimal floatingValue = FloatingValue;
			int intValue = ValueCurrentlyInEdition;
			// Clamps the typed degrees before the pack is updated. For example, with max 90 and a
			// fraction of 0.25, a typed 95 is stored as 89.
			int max = ( floatingValue == 0 )?MaxValue:MaxValue-1;
			
			if (intValue > max)
				intValue = max;

			OwnerFieldPack.ComputeAndSetValueFromField (this, intValue);

			base.CommitChanges();
		}
	}
}
