/*
 * Wraps a single checkbox field so the pack's value mirrors that field's value. Setting either one
 * goes through ComputeAndSetValueFromField, which writes the field and the pack together.
 */
namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>
	/// Pack holding one <see cref="CheckboxField"/>; its value is the checked state.
	/// </summary>
	public class CheckBoxFieldPack : FieldPack
	{
		public static readonly string FieldPackName = "CheckBox";

		public CheckBoxFieldPack()
		{
			Name = FieldPackName;
			IsNull = false;
			// The field is added first, so GetField(0) in CheckboxField finds it.
			AddField(new CheckboxField(true));
		}

		public CheckboxField CheckboxField
		{
			get { return (CheckboxField)GetField(0); }
		}

		public override object Value
		{
			get { return CheckboxField.Value; }
			set { ComputeAndSetValueFromField(CheckboxField, value); }
		}

		public override bool ComputeAndSetValueFromField(Field editedField, object value)
		{
			// An equal value returns early, so neither the field nor the base Value is written.
			if (editedField.Value.Equals(value))
				return true;

			editedField.Value = value;
			base.Value = value;
			return true;
		}
	}
}
