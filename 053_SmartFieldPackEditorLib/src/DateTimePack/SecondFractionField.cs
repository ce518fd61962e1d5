/*
 * Edits the fraction of a second, with the first format character choosing the style: 'f' shows
 * zero-padded digits, 'F' shows the digits with trailing zeros trimmed, and a leading '%' means a
 * single digit. Value holds the fraction scaled to MaxChars digits. In 'F' mode, stepping locks
 * the shown digit count in _decimalsCount and keeps the stepped number in _incDecLastValue.
 * Repeated up and down steps then stay at that precision until the field is deselected or a key is
 * typed, and either one unlocks it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor.DateTimePack
{
	public class SecondFractionField : DateTimeField
	{
		/// <summary>
		/// -1 means no step precision is locked; any other value is the digit count used to render
		/// _incDecLastValue.
		/// </summary>
		private int _decimalsCount = -1;
		private int _incDecLastValue = -1;
		public static readonly string FieldName = "secondfraction";
		
		public SecondFractionField(string customFormat) 
			: base(FieldName, customFormat, customFormat[0] == '%' ? 1 : customFormat.Length)
		{
			MinValue = 0;
			// For 3 digits this is 10^3 - 1 = 999.
			MaxValue = (int)Math.Pow(10, MaxChars) - 1;
		}

		public override Size GetSize(Graphics graphics)
		{
			if (CustomFormat[0] == 'f')
			{
				if (MaxSize == Size.Empty)
				{
					for (char c = '0'; c <= '9'; c++)
					{
						Size size = GetSize(graphics, new string(c, MaxChars));
						if (MaxSize.Width < size.Width)
							MaxSize = size;
					}
				}
				return MaxSize;
			}
			else
				return base.GetSize(graphics);
		}
		
		public override TextAlignments TextAlignment
		{
			get { return TextAlignments.Left; }
		}
		
		protected override void CommitChanges()
		{
			_incDecLastValue = ValueCurrentlyInEdition;
			// Typed digits are scaled up to full precision: with MaxChars 3 and CurrentTypePos 1,
			// a typed 5 is committed as 5 * 100 = 500.
			OwnerFieldPack.ComputeAndSetValueFromField(this, ValueCurrentlyInEdition * (int)Math.Pow(10, MaxChars - CurrentTypePos));
			EditionInProgress = false;			
		}
		
		public override string GetText(object value)
		{
			if (CustomFormat[0] == 'F')
			{
				// While a step precision is locked, shows the stepped number at that width: 7 with
				// a count of 2 renders "07".
				if (_decimalsCount != -1)
					return _incDecLastValue.ToString(new string('0', _decimalsCount));

				// Zero is returned early because trimming "000" would leave an empty string.
				if ((int)value == 0)
					return "0";
				
				string format = "{0:" + new String('0', MaxChars) + "}";
				string str = string.Format(format, (int)value);
				// Trailing zeros are dropped: 500 with 3 digits gives "500", then "5".
				str = str.TrimEnd(new char[]{'0'});
				return str;
			}
			else
			{
				string format = "{0:" + new String('0', MaxChars) + "}";
				return string.Format(format, (int)value);
			}

		}

		public override string Text
		{
			get 
			{
				if (EditionInProgress)
					return base.Text;
				
				return GetText(Value); 
			}
		}
		
		public override int Parse(string str)
		{
			if (CustomFormat[0] == 'F')
				return Int32.Parse(str) * (int)Math.Pow(10, MaxChars - str.Length);

			return base.Parse (str);
		}

		public override void Increment()
		{
			if (CustomFormat[0] == 'f')
			{
				int incValue = Int32.Parse(Text) + 1;
				// Wraps from MaxValue back to MinValue, so 999 steps to 0.
				if (incValue == MaxValue+1)
					incValue = MinValue;
				OwnerFieldPack.ComputeAndSetValueFromField(this, incValue);
			}
			else if (CustomFormat[0] == 'F')
			{
				int incValue;
				// incMul is one step at the shown precision in full-precision units: Text "5" with
				// MaxChars 3 gives 10^2 = 100.
				double incMul = Math.Pow(10, MaxChars - Text.Length);
				// At the top step for this precision, such as 900 with incMul 100, the value wraps
				// to MinValue / incMul.
				if (Value.Equals((int)(MaxValue / incMul) * (int)incMul))
					incValue = (int)(MinValue / incMul);
				else if (_decimalsCount != -1)
					incValue = _incDecLastValue + 1;
				else
					incValue = Int32.Parse(Text) + 1;
				if (_decimalsCount == -1)
					_decimalsCount = Text.Length;
				_incDecLastValue = incValue;
				incValue *= (int)incMul;
				OwnerFieldPack.ComputeAndSetValueFromField(this, incValue);
				// If the pack stored a different value than requested, the locked counter is
				// resynced from the stored Value and the editor is repainted.
				if ((int)Value != incValue)
				{
					_incDecLastValue = (int)((int)Value / incMul);
					OwnerFieldPack.OwnerEditor.Invalidate();
				}
			}
			else
				base.Increment ();
		}

		public override void Decrement()
		{
			if (CustomFormat[0] == 'f')
			{
				int decValue = Int32.Parse(Text) - 1;
				if (decValue == MinValue-1)
					decValue = MaxValue;
				OwnerFieldPack.ComputeAndSetValueFromField(this, decValue);
			}
			else if (CustomFormat[0] == 'F')
			{
				int decValue;
				double incMul = Math.Pow(10, MaxChars - Text.Length);
				// Wraps only from exactly MinValue, to the top step at this precision, MaxValue /
				// incMul.
				if (Value.Equals(MinValue))
					decValue = (int)(MaxValue / incMul);
				else if (_decimalsCount != -1)
					decValue = _incDecLastValue - 1;
				else
					decValue = Int32.Parse(Text) - 1;
				if (_decimalsCount == -1)
					_decimalsCount = Text.Length;
				_incDecLastValue = decValue;
				decValue *= (int)incMul;
				OwnerFieldPack.ComputeAndSetValueFromField(this, decValue);
				if ((int)Value != decValue)
				{
					_incDecLastValue = (int)((int)Value / incMul);
					OwnerFieldPack.OwnerEditor.Invalidate();
				}
			}
			else
				base.Decrement ();
		}
		
		public override void OnDeselect()
		{
			// Leaving the field unlocks the step precision, so the next step starts again from the
			// shown text.
			_decimalsCount = -1;
			base.OnDeselect();
		}
		
		public override void OnKeyPress(KeyPressEventArgs e, out bool outOfEdition)
		{
			_decimalsCount = -1;
			base.OnKeyPress(e, out outOfEdition);
		}
	}
}
