using System;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// Event data with the connection state of a device.
	/// </summary>
	public class LiveDeviceConnectionEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LiveDeviceConnectionEventArgs"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="receiver">The client (remote end point) the data comes from or goes to.</param>
		public LiveDeviceConnectionEventArgs(LiveDeviceConnectionData data, string receiver)
		{
			Data = data;
			Receiver = receiver;
			ExistsReceiver = true;
		}

		/// <summary>
		/// Gets the data.
		/// </summary>
		public LiveDeviceConnectionData Data { get; private set; }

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
