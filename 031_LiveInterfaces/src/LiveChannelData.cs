using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// This class represents the data of a channel value.
	/// </summary>
	public class LiveChannelData : ILiveChannelData
	{
		#region private member variables

		private const byte SerializationVersion = 1;

		#endregion

		#region construction

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveChannelData"/> class.
		/// </summary>
		/// <param name="deviceId">The <see cref="ILiveDevice.DatabaseId" /> of the device.</param>
		/// <param name="channelNumber">The channel number.</param>
		/// <param name="timeStamp">The time stamp.</param>
		/// <param name="value">The channel value.</param>
		/// <param name="state">The channel value state.</param>
		/// <param name="limit">The channel value limit state.</param>
		public LiveChannelData(long deviceId, int channelNumber, long timeStamp, double value, ValueStates state, ValueLimits limit)
		{
			this.DeviceId = deviceId;
			this.ChannelNumber = channelNumber;
			this.Timestamp = timeStamp;
			this.Value = value;
			this.State = state;
			this.Limit = limit;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveChannelData"/> class.
		/// </summary>
		/// <param name="data">The serialized <c>byte</c> array with all information of the channel object.</param>
		public LiveChannelData(List<byte> data)
		{
			int idx = 0;
			Initialize(data.ToArray(), ref idx);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveChannelData"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="idx">The index.</param>
		public LiveChannelData(byte[] data, ref int idx)
		{
			Initialize(data, ref idx);
		}

		/// <summary>
		/// Prevents a default instance of the <see cref="LiveChannelData"/> class from being created.
		/// </summary>
		/// <param name="orig">The original.</param>
		private LiveChannelData(LiveChannelData orig)
		{
			this.DeviceId = orig.DeviceId;
			this.ChannelNumber = orig.ChannelNumber;
			this.Timestamp = orig.Timestamp;
			this.Value = orig.Value;
			this.State = orig.State;
			this.Limit = orig.Limit;
		}

		private void Initialize(byte[] data, ref int idx)
		{
			idx += 1;

			DeviceId = BitConverter.ToInt64(data, idx);
			ChannelNumber = BitConverter.ToInt16(data, idx + 8);
			Timestamp = BitConverter.ToInt64(data, idx + 10);
			Value = BitConverter.ToDouble(data, idx + 18);
			State = (ValueStates)data[idx + 26];
			Limit = (ValueLimits)System.BitConverter.ToUInt16(data, idx + 27);

			idx += 29;
		}

		#endregion

		#region ILiveSerializer Members

		/// <summary>
		/// Gets the object's information as byte array.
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
			destination.AddRange(BitConverter.GetBytes((Int16)ChannelNumber));
			destination.AddRange(BitConverter.GetBytes(Timestamp));
			destination.AddRange(BitConverter.GetBytes(Value));
			destination.Add((byte)State);
			destination.AddRange(BitConverter.GetBytes((UInt16)Limit));

			return destination;
		}
		#endregion

		#region ILiveChannelData Members

		/// <summary>
		/// Gets the id of the device.
		/// </summary>
		public long DeviceId
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the channel number.
		/// </summary>
		public int ChannelNumber
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the time stamp.
		/// </summary>
		public long Timestamp
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		public double Value
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the state.
		/// </summary>
		public ValueStates State
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the limit.
		/// </summary>
		public ValueLimits Limit
		{
			get;
			private set;
		}
		#endregion

		#region ICloneable Members


		/// <summary>
		/// Creates a new object that is a copy of the current instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance.
		/// </returns>
		public object Clone()
		{
			return new LiveChannelData(this);
		}

		#endregion

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			string time = new DateTime(Timestamp).ToString("yy-MM-dd hh:mm:ss");
			string val = Value.ToString(string.Format("N{0}", 3));
			return string.Format("Device: {5}, Channel: {0}, Timestamp: {1}, Value: {2}, State: {3}, Limit: {4}", ChannelNumber, time, val, State, Limit, DeviceId);
		}
	}
}
