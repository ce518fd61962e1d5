/*
 * A read-only field with an empty name and no behavior of its own.
 */
namespace RenbeTra.SmartFieldPackEditor
{
	public class EmptyField : Field
	{
		public static readonly string EmptyFieldName = "";

		public EmptyField() : base()
		{
			Name = EmptyFieldName;
			ReadOnly = true;
		}
	}
}
