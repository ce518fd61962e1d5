using System;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// Event data with the connection state of the server.
	/// </summary>
	public class LiveConnectEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LiveConnectEventArgs"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="receiver">The client (remote end point) the data comes from or goes to.</param>
		public LiveConnectEventArgs(LiveConnectionData data, string receiver)
		{
			Data = data;
			Receiver = receiver;
		}

		/// <summary>
		/// Gets the data.
		/// </summary>
		public LiveConnectionData Data { get; private set; }

		/// <summary>
		/// Gets the client (remote end point) the data comes from or goes to.
		/// </summary>
		public string Receiver { get; private set; }
	}
}
