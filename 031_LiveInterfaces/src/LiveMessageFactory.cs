namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// Creates the request messages that a client sends to the server.
	/// </summary>
	public class LiveMessageFactory
	{
		/// <summary>
		/// Creates a request message with a new uuid.
		/// </summary>
		/// <param name="data">The payload.</param>
		/// <param name="key">The request.</param>
		public LiveMessage CreateRequestMessage(ILiveSerializer data, LiveMessageKeys key)
		{
			return new LiveMessage(data.ToBytes(), (byte)key);
		}
	}
}
