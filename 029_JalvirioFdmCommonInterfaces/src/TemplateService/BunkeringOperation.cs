/*
 * Bunkering operation kinds; None is 0, so default(BunkeringOperation) yields None.
 */
namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	public enum BunkeringOperation
	{
		None,
		Delivery,
		Loading,
		Average,
		Recieving
	}
}
