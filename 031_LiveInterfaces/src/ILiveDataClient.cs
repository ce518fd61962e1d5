using System;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// A client of the live data server.
	/// </summary>
	public interface ILiveDataClient : IDisposable
	{
		/// <summary>
		/// Gets or sets whether received frames are written to the console.
		/// </summary>
		bool IsLogging { get; set; }

		/// <summary>
		/// Gets whether the client socket is connected with the server socket.
		/// </summary>
		bool IsConnected { get; }

		/// <summary>
		/// Begins a connection with a server.
		/// </summary>
		void BeginConnect(string serverAddress, ushort portNumber);

		/// <summary>
		/// Gracefully closes the connection to the server.
		/// </summary>
		void BeginDisconnect();

		/// <summary>
		/// Starts the auto-scanning to find the channels of the given device.
		/// </summary>
		void BeginFindChannels(ILiveDevice device);

		/// <summary>
		/// Cancels the auto-scanning.
		/// </summary>
		void BeginCancelFindChannels(ILiveDevice device);

		/// <summary>
		/// Subscribes the specified list of channels on the server side.
		/// </summary>
		void BeginSubscribe(ILiveChannelList channels);

		/// <summary>
		/// Unsubscribes the specified list of channels on the server side.
		/// </summary>
		void BeginUnSubscribe(ILiveChannelList channels);

		/// <summary>
		/// Changes the update rate for the given device.
		/// </summary>
		void ChangeUpdateRate(ILiveDevice device, int updateRateInMs);

		/// <summary>
		/// Changes the communication settings for the given device.
		/// </summary>
		void ChangeCommunication(long deviceId, ILiveComSettings newSettings);

		/// <summary>
		/// Called when the connection to the server changes.
		/// </summary>
		event EventHandler<LiveConnectEventArgs> OnLiveServerConnectionChangedEvent;

		/// <summary>
		/// Called when device data has been sent back.
		/// </summary>
		event EventHandler<LiveDataEventArgs> OnLiveDeviceDataUpdateEvent;

		/// <summary>
		/// Called when a new channel has been found.
		/// </summary>
		event EventHandler<LiveChannelFoundEventArgs> OnLiveDeviceChannelFoundEvent;

		/// <summary>
		/// Called when the connection to a device changes.
		/// </summary>
		event EventHandler<LiveDeviceConnectionEventArgs> OnLiveDeviceConnectionChangedEvent;
	}
}
