/*
 * Toolbar item used as a separator, carrying a settable description.
 */
namespace Jalvirio.Fdm.Common.Interfaces.Wizard
{
	public interface IToolbarSeparator : IToolbarItem
	{
		string Description { get; set; }
	}
}
