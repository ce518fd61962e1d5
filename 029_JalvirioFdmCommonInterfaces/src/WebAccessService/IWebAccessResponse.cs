/*
 * Outcome of a web access call: a settable success flag, message and message id, plus a read-only
 * key, timestamp and URL.
 */
namespace Jalvirio.Fdm.Common.Interfaces.WebAccessService
{
	using System;

	public interface IWebAccessResponse
	{
		bool IsSucceeded { get; set; }
		string Message { get; set; }
		string MessageId { get; set; }
		ResponseKey Key { get; }
		DateTime Timestamp { get; }
		string Url { get; }
	}
}
