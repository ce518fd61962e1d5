namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// The type byte of a <see cref="LiveMessage"/>. A request and its answer carry the same key,
	/// except the server's confirmation (<see cref="ClientConfirmationResponse"/>).
	/// </summary>
	public enum LiveMessageKeys : byte
	{
		ClientConfirmationResponse = 1,
		ClientUpdateDataResponse = 2,
		ClientConnectionResponse = 3,
		ClientDisconnectRequest = 4,
		ClientFindChannelsRequest = 5,
		ClientCancelFindChannelsRequest = 6,
		ClientSubscribeRequest = 7,
		ClientUnSubscribeRequest = 8,
		ClientChangeUpdateRateRequest = 9,
		ClientChangeCommunicationRequest = 10
	}
}
