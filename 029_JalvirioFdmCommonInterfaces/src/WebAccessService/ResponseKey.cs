/*
 * Classifies a web response; None is first, so it is zero and the default.
 */
namespace Jalvirio.Fdm.Common.Interfaces.WebAccessService
{
	public enum ResponseKey
	{
		None,
		Ok,
		RetryFails,
		Error,
		InternalError,
		Cancel
	}
}
