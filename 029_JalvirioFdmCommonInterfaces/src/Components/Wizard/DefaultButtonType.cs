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
		CreateNew,
		Custom1,
		Options,
		SaveAs,
		Update
	}
}
