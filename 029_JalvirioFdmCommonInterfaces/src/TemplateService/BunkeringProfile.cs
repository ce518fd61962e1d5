/*
 * Bunkering profiles, implicitly numbered from 0, so ShipBunkering is the default.
 */
namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	public enum BunkeringProfile
	{
		ShipBunkering,
		BargeAndTanker,
		Loading,
		MARPOL13
	}
}
