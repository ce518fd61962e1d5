namespace Jalvirio.Fdm.Common.Interfaces.WebAccessService
{
	using System.Collections.Generic;

	public interface IWebAccessService : IServiceBase
	{
		bool IsServiceAvailable();
		List<IWebAccessResponse> UploadDeviceData(IWebAccessRequest request);
		/// <summary>
		/// After finishing all queued uploads, the response is passed to IEventHandler.TriggerLiveMondataResponse
		/// If the loadId cannot be accepted (e.g., the queue is full), the returned list contains only the response for this
		/// load and can be processed synchronously.
		/// The queued response may have a the key Ok or one of RetryFails or InternalError as well as Error
		/// </summary>
		List<IWebAccessResponse> BeginUploadDeviceData(IWebAccessRequest request);
		void AbortRequest(IWebAccessRequest request);
		void CancelRequest(IWebAccessRequest request);
	}
}
