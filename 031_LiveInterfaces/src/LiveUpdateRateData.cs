using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// This class contains the new update rate of a device.
	/// </summary>
	public class LiveUpdateRateData : ILiveSerializer
	{
		private const byte SerializationVersion = 1;

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveUpdateRateData"/> class.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <param name="newUpdateRate">The new update rate in milliseconds.</param>
		public LiveUpdateRateData(ILiveDevice device, int newUpdateRate)
		{
			Device = device;
			NewUpdateRate = newUpdateRate;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveUpdateRateData"/> class.
		/// </summary>
		/// <param name="data">The serialized <c>byte</c> list.</param>
		public LiveUpdateRateData(List<byte> data)
		{
			byte[] bytes = data.ToArray();
			NewUpdateRate = BitConverter.ToInt32(bytes, 1);
			int idx = 5;
			Device = new LiveDevice(bytes, ref idx);
		}

		/// <summary>
		/// Gets the device.
		/// </summary>
		public ILiveDevice Device { get; private set; }

		/// <summary>
		/// Gets the new update rate in milliseconds.
		/// </summary>
		public int NewUpdateRate { get; private set; }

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
			destination.AddRange(BitConverter.GetBytes(NewUpdateRate));
			return Device.ToBytes(destination);
		}
	}
}
