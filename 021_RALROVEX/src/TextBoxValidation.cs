namespace Jalvirio.Fdm.Common.SharedUserInterfaces
{
	/// <summary>
	/// Validates the text of a text box.
	/// </summary>
	/// <param name="text">The text to validate.</param>
	/// <returns>The validation result.</returns>
	public delegate string TextBoxValidation(string text);
}
