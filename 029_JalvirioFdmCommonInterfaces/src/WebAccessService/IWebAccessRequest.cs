/*
 * Web access request that exposes only a read-only retry count.
 */
namespace Jalvirio.Fdm.Common.Interfaces.WebAccessService
{
	public interface IWebAccessRequest
	{
		int RetryCount { get; }
	}
}
