using System;
using System.Windows.Forms;

namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>
	/// Field holding an integer between <see cref="MinValue"/> and <see cref="MaxValue"/>.
	/// Up/Down roll over at the bounds; typed digits are committed to the pack when the field is full.
	/// </summary>
	public class NumericField : Field
	{
		private int _minValue;
		private int _maxValue;

		public NumericField(string name, int maxChars, int minValue, int maxValue)
		{
			Name = name;
			MaxChars = maxChars;
			_minValue = minValue;
			_maxValue = maxValue;
			Value = minValue;
		}

		public int MinValue
		{
			get { return _minValue; }
			set { _minValue = value; }
		}

		public int MaxValue
		{
			get { return _maxValue; }
			set { _maxValue = value; }
		}

		public virtual string GetText(object value)
		{
			return value == null ? "" : value.ToString();
		}

		public virtual int Parse(string str)
		{
			return int.Parse(str);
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

		public override void Increment()
		{
			int value = ValueCurrentlyInEdition + 1;
			if (value > MaxValue)
				value = MinValue;

			OwnerFieldPack.ComputeAndSetValueFromField(this, value);
		}

		public override void Decrement()
		{
			int value = ValueCurrentlyInEdition - 1;
			if (value < MinValue)
				value = MaxValue;

			OwnerFieldPack.ComputeAndSetValueFromField(this, value);
		}

		public override void GoHome()
		{
			OwnerFieldPack.ComputeAndSetValueFromField(this, MinValue);
		}

		public override void GoEnd()
		{
			OwnerFieldPack.ComputeAndSetValueFromField(this, MaxValue);
		}

		protected override void CommitChanges()
		{
			int value = Math.Min(Math.Max(ValueCurrentlyInEdition, MinValue), MaxValue);
			OwnerFieldPack.ComputeAndSetValueFromField(this, value);

			base.CommitChanges();
		}

		/// <summary>
		/// Adds the typed digit; the edition ends when MaxChars digits are typed
		/// or when one more digit would pass MaxValue.
		/// </summary>
		public override void OnKeyPress(KeyPressEventArgs e, out bool outOfEdition)
		{
			EditionInProgress = true;
			EditionBuffer[CurrentTypePos] = (char)(e.KeyChar - '0');
			CurrentTypePos++;

			outOfEdition = CurrentTypePos >= MaxChars || (long)ValueCurrentlyInEdition * 10 > MaxValue;
			if (outOfEdition)
				EditionInProgress = false;
		}
	}
}
