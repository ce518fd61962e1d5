/*
 * Wizard button kinds; CreateNew and SaveAs equal Custom1 (6), Update equals Next (1).
 */
namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
	public enum DefaultButtonType
	{
		Back,
		Next,
		Cancel,
		Help,
		Save,
		Automatic,
		Custom1,
		CreateNew = Custom1,
		/// <summary>
		/// Options follows CreateNew, so it takes the value 7.
		/// </summary>
		Options,
		SaveAs = Custom1,
		Update = Next
	}
}
