namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
	public enum DefaultButtonType
	{
		Back,
		Next,
		Cancel,
		Help,
		Save
	}
}
