using System;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// Event data with a channel found while browsing a device.
	/// </summary>
	public class LiveChannelFoundEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LiveChannelFoundEventArgs"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="receiver">The client (remote end point) the data comes from or goes to.</param>
		public LiveChannelFoundEventArgs(LiveChannelFoundData data, string receiver)
		{
			Data = data;
			Receiver = receiver;
			ExistsReceiver = true;
		}

		/// <summary>
		/// Gets the data.
		/// </summary>
		public LiveChannelFoundData Data { get; private set; }

		/// <summary>
		/// Gets the client (remote end point) the data comes from or goes to.
		/// </summary>
		public string Receiver { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether the receiver is still connected.
		/// </summary>
		public bool ExistsReceiver { get; set; }
	}
}
