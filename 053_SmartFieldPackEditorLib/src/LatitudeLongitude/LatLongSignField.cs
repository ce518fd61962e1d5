/*
 * Shows and flips the hemisphere letter of a latitude or longitude. The letter is taken from the
 * pack's value each time it is read, not stored in the field. Increment, Decrement and typing a
 * letter other than the current one all negate the value through the pack, and a zero value is
 * left unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor.LatitudeLongitude
{
	public class LatLongSignField : Field
	{
		public static readonly string LatLongSignFieldName = "latlongsign";

		public LatLongSignField() : base()
		{
			Name = LatLongSignFieldName;
			MaxChars = 1;
		}

		public override Size GetSize(Graphics graphics)
		{
			if (!OwnerFieldPack.FixedWidth)
				return base.GetSize (graphics);

			if (MaxSize == Size.Empty)
			{
				if (!OwnerFieldPack.FixedWidth)
					MaxSize = GetSize(graphics, Text);
				else
				{
					char[] signChars = ((LatLongFieldPack)OwnerFieldPack).SignChars;
					// The fixed width is the widest of the pack's sign letters, measured once and
					// cached in MaxSize.
					for (int i=0; i<signChars.Length; i++)
					{
						Size size = GetSize(graphics, new string(signChars[i], 1));
						if (MaxSize.Width < size.Width)
							MaxSize = size;
					}
				}
			}

			return MaxSize;
		}

		public override void Increment()
		{
			// The pack's value is checked for zero, since zero has no opposite sign, and then the
			// field's own Value is negated and handed back to the pack.
			if ((decimal)((LatLongFieldPack)OwnerFieldPack).Value != 0.0m)
				OwnerFieldPack.ComputeAndSetValueFromField(this, -(decimal)Value);
		}

		public override void Decrement()
		{
			Increment ();
		}

		public override bool IsValidChar(char c)
		{
			char[] signChars = ((LatLongFieldPack)OwnerFieldPack).SignChars;
			for (int i=0; i<signChars.Length; i++)
			{
				// The typed key is upper-cased before comparing, so lowercase letters also match.
				if (Char.ToUpper(c) == signChars[i])
					return true;
			}
			return false;
		}

		public override void OnKeyPress(KeyPressEventArgs e, out bool outOfEdition)
		{
			outOfEdition = true;

			// Any key other than the current letter flips the sign; typing the shown letter
			// changes nothing.
			if (((LatLongFieldPack)OwnerFieldPack).SignChar != Char.ToUpper(e.KeyChar))
				Increment();
		}

		public override string Text
		{
			get 
			{ 
				return new string(((LatLongFieldPack)OwnerFieldPack).SignChar, 1);
				}
		}
	}
}
