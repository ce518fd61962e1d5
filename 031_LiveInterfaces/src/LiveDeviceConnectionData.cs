using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// This class contains the connection state of a device, as the server reports it.
	/// </summary>
	public class LiveDeviceConnectionData : ILiveSerializer
	{
		private const byte SerializationVersion = 1;

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveDeviceConnectionData"/> class.
		/// </summary>
		/// <param name="deviceId">The <see cref="ILiveDevice.DatabaseId" /> of the device.</param>
		/// <param name="isConnecting">Indicates if the server is connecting to the device.</param>
		/// <param name="isConnected">Indicates if the device is connected.</param>
		/// <param name="infoKey">Additional information about the state of the connection.</param>
		public LiveDeviceConnectionData(long deviceId, bool isConnecting, bool isConnected, ConnectInfoKeys infoKey)
		{
			DeviceId = deviceId;
			IsConnecting = isConnecting;
			IsConnected = isConnected;
			InfoKey = infoKey;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveDeviceConnectionData"/> class.
		/// </summary>
		/// <param name="data">The serialized <c>byte</c> list.</param>
		public LiveDeviceConnectionData(List<byte> data)
		{
			byte[] bytes = data.ToArray();
			DeviceId = BitConverter.ToInt64(bytes, 1);
			IsConnecting = BitConverter.ToBoolean(bytes, 9);
			IsConnected = BitConverter.ToBoolean(bytes, 10);
			InfoKey = (ConnectInfoKeys)BitConverter.ToInt32(bytes, 11);
		}

		/// <summary>
		/// Gets the id of the device.
		/// </summary>
		public long DeviceId { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the server is connecting to the device.
		/// </summary>
		public bool IsConnecting { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the device is connected.
		/// </summary>
		public bool IsConnected { get; private set; }

		/// <summary>
		/// Gets the informational key.
		/// </summary>
		public ConnectInfoKeys InfoKey { get; private set; }

		/// <summary>
		/// Gets the object's information as <c>byte</c> list.
		/// </summary>
		public List<byte> ToBytes()
		{
			return ToBytes(new List<byte>());
		}

		/// <summary>
		/// Adds the object's information to the specified byte list.
		/// </summary>
		/// <param name="destination">The destination.</param>
		public List<byte> ToBytes(List<byte> destination)
		{
			destination.Add(SerializationVersion);
			destination.AddRange(BitConverter.GetBytes(DeviceId));
			destination.Add(Convert.ToByte(IsConnecting));
			destination.Add(Convert.ToByte(IsConnected));
			destination.AddRange(BitConverter.GetBytes((int)InfoKey));
			return destination;
		}
	}
}
