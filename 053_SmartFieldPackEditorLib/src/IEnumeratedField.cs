namespace RenbeTra.SmartFieldPackEditor
{
	/// <summary>
	/// Field whose value is one of a list of names; the editor completes what the user types among them.
	/// </summary>
	public interface IEnumeratedField
	{
		string[] GetValues();

		void SetEnumeratedValue(string value);
	}
}
