using System;
using System.Collections.Generic;
using System.Text;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// this class describes a single channel
	/// </summary>
	public class LiveChannel : ILiveChannel
	{
		#region private member variables

		private const byte SerializationVersion = 1;

		#endregion

		#region construction

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveChannel"/> class.
		/// </summary>
		/// <param name="number">The number.</param>
		/// <param name="type">The type.</param>
		/// <param name="counterType">Type of the counter.</param>
		/// <param name="isActive">if set to <c>true</c> [is active].</param>
		/// <param name="name">The name.</param>
		/// <param name="unit">The unit.</param>
		/// <param name="upperZoom">The upper zoom.</param>
		/// <param name="lowerZoom">The lower zoom.</param>
		/// <param name="decimalPlaces">The decimal places.</param>
		/// <param name="device">The device.</param>
		public LiveChannel(int number, ChannelTypes type, bool isActive, string name, string unit, float upperZoom, float lowerZoom, byte decimalPlaces, ChannelCounterTypes counterType, ILiveDevice device)
		{
			Number = number;
			Type = type;
			IsActive = isActive;
			Name = name ?? string.Empty;
			Unit = unit ?? string.Empty;
			UpperZoom = upperZoom;
			LowerZoom = lowerZoom;
			DecimalPlaces = decimalPlaces;
			CounterType = counterType;

			if (device != null)
				Device = (LiveDevice)device.Clone();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveChannel"/> class.
		/// </summary>
		/// <param name="number"></param>
		/// <param name="isActive"></param>
		/// <param name="device"></param>
		public LiveChannel(int number, bool isActive, ILiveDevice device)
			: this(number, ChannelTypes.None, isActive, string.Empty, string.Empty, 0, 0, 0, ChannelCounterTypes.None, device)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveChannel"/> class.
		/// </summary>
		/// <param name="data">The serialized <c>byte</c> array with all information of the <see cref="LiveChannel"/> object.</param>
		/// <param name="idx">The idx.</param>
		public LiveChannel(byte[] data, ref int idx)
		{
			// skip the serialization version
			idx += 1;

			Device = new LiveDevice(data, ref idx);

			Number = BitConverter.ToInt32(data, idx);
			Type = (ChannelTypes)BitConverter.ToInt32(data, idx + 4);
			IsActive = BitConverter.ToBoolean(data, idx + 8);

			int nameLen = BitConverter.ToInt32(data, idx + 9);
			if (Device.IsUTF8Supported)
			{
				Name = Encoding.UTF8.GetString(data, idx + 13, nameLen);
			}
			else
			{
				Name = Encoding.ASCII.GetString(data, idx + 13, nameLen);
			}

			int unitLen = BitConverter.ToInt32(data, idx + 13 + nameLen);
			if (Device.IsUTF8Supported)
			{
				Unit = Encoding.UTF8.GetString(data, idx + 17 + nameLen, unitLen);
			}
			else
			{
				Unit = Encoding.ASCII.GetString(data, idx + 17 + nameLen, unitLen);
			}

			UpperZoom = BitConverter.ToSingle(data, idx + 17 + nameLen + unitLen);
			LowerZoom = BitConverter.ToSingle(data, idx + 21 + nameLen + unitLen);
			DecimalPlaces = data[idx + 25 + nameLen + unitLen];
			CounterType = (ChannelCounterTypes)BitConverter.ToInt32(data, idx + 26 + nameLen + unitLen);

			// some more idx management
			idx += 30 + nameLen + unitLen;
		}

		/// <summary>
		/// Prevents a default instance of the <see cref="LiveChannel"/> class from being created.
		/// </summary>
		/// <param name="orig">The original.</param>
		private LiveChannel(LiveChannel orig)
		{
			Number = orig.Number;
			Type = orig.Type;
			IsActive = orig.IsActive;
			Name = orig.Name;
			Unit = orig.Unit;
			UpperZoom = orig.UpperZoom;
			LowerZoom = orig.LowerZoom;
			DecimalPlaces = orig.DecimalPlaces;
			CounterType = orig.CounterType;

			if (orig.Device != null)
				Device = (LiveDevice)orig.Device.Clone();
		}

		#endregion

		#region ILiveChannel Members

		/// <summary>
		/// Gets the number/address of the channel.
		/// </summary>
		public int Number
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the type of the channel.
		/// </summary>
		public ChannelTypes Type
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the type of the counter.
		/// </summary>
		public ChannelCounterTypes CounterType
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets a value indicating whether this channel is active.
		/// </summary>
		public bool IsActive
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the name of the channel.
		/// </summary>
		public string Name
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the unit of the channel.
		/// </summary>
		public string Unit
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the lower zoom range value of the channel.
		/// </summary>
		public float LowerZoom
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the upper zoom range value of the channel.
		/// </summary>
		public float UpperZoom
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the number of decimal places.
		/// </summary>
		public byte DecimalPlaces
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the <see cref="LiveDevice"/> that owns this channel.
		/// </summary>
		public ILiveDevice Device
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
			return new LiveChannel(this);
		}

		#endregion

		#region ILiveSerializer Members

		/// <summary>
		/// Gets the object's information as <see cref="Byte"/> array.
		/// </summary>
		/// <returns></returns>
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
			Device.ToBytes(destination);
			destination.AddRange(BitConverter.GetBytes(Number));
			destination.AddRange(BitConverter.GetBytes((int)Type));
			destination.Add(Convert.ToByte(IsActive));
			if (Device.IsUTF8Supported)
			{
				destination.AddRange(BitConverter.GetBytes(UTF8Encoding.UTF8.GetByteCount(Name)));
			}
			else
			{
				destination.AddRange(BitConverter.GetBytes(ASCIIEncoding.ASCII.GetByteCount(Name)));
			}
			if (Device.IsUTF8Supported)
			{
				destination.AddRange(UTF8Encoding.UTF8.GetBytes(Name));
			}
			else
			{
				destination.AddRange(ASCIIEncoding.ASCII.GetBytes(Name));
			}
			if (Device.IsUTF8Supported)
			{
				destination.AddRange(BitConverter.GetBytes(UTF8Encoding.UTF8.GetByteCount(Unit)));
			}
			else
			{
				destination.AddRange(BitConverter.GetBytes(ASCIIEncoding.ASCII.GetByteCount(Unit)));
			}
			if (Device.IsUTF8Supported)
			{
				destination.AddRange(UTF8Encoding.UTF8.GetBytes(Unit));
			}
			else
			{
				destination.AddRange(ASCIIEncoding.ASCII.GetBytes(Unit));
			}
			destination.AddRange(BitConverter.GetBytes(UpperZoom));
			destination.AddRange(BitConverter.GetBytes(LowerZoom));
			destination.Add(DecimalPlaces);
			destination.AddRange(BitConverter.GetBytes((int)CounterType));

			return destination;
		}

		#endregion

		#region IEquatable<ILiveChannel> Members

		/// <summary>
		/// Determines whether the specified <paramref name="other"/> is equal to the current object.
		/// </summary>
		/// <param name="other">The channel to compare with the current channel.</param>
		/// <returns>true if the specified object is equal to the current object; otherwise, false. </returns>
		public bool Equals(ILiveChannel other)
		{
			if (other != null && other.Number == Number)
				return true;

			return false;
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
			return string.Format(
				"Number: {0}, Type: {1}, CounterType: {2}, IsActive: {3}, Name: {4}, Unit: {5}, LowerZoom: {6}, UpperZoom: {7}, DecimalPlaces: {8}, Device: {9}",
				Number,
				Type,
				CounterType,
				IsActive,
				Name,
				Unit,
				LowerZoom,
				UpperZoom,
				DecimalPlaces,
				Device);
		}
	}
}
