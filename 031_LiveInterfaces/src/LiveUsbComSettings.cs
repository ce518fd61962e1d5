using System.Text;
using System.Collections.Generic;
using System;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// This class implements the <see cref="ILiveComSettings"/> interface.
	/// </summary>
	public class LiveUsbComSettings : ILiveComSettings, IComparable
	{
		#region private member variables

		private const byte SerializationVersion = 1;

		#endregion

		#region construction

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveUsbComSettings"/> class.
		/// </summary>
		/// <param name="deviceTag">The device tag.</param>
		/// <param name="deviceSerialNumber">The device serial number.</param>
		public LiveUsbComSettings(string deviceTag, string deviceSerialNumber)
		{
			this.DeviceTag = deviceTag ?? string.Empty;
			this.DeviceSerialNumber = deviceSerialNumber ?? string.Empty;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveUsbComSettings"/> class.
		/// </summary>
		/// <param name="deviceAddress">The device address.</param>
		public LiveUsbComSettings(byte deviceAddress)
			: this(string.Empty, string.Empty)
		{
			this.DeviceAddress = deviceAddress;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Jalvirio.Fdm.LiveDataInterfaces.LiveUsbComSettings" /> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="idx">The index.</param>
		public LiveUsbComSettings(byte[] data, ref int idx)
		{
			DeviceAddress = data[++idx];

			var len = BitConverter.ToInt32(data, ++idx);
			idx += 4;
			if (len > 0)
			{
				DeviceTag = Encoding.ASCII.GetString(data, idx, len);
			}

			DeviceTag = DeviceTag ?? string.Empty;

			len = BitConverter.ToInt32(data, idx += len);
			idx += 4;
			if (len > 0)
			{
				DeviceSerialNumber = Encoding.ASCII.GetString(data, idx, len);
			}

			DeviceSerialNumber = DeviceSerialNumber ?? string.Empty;
			idx += len;
		}

		/// <summary>
		/// Prevents a default instance of the <see cref="LiveUsbComSettings"/> class from being created.
		/// </summary>
		/// <param name="orig">The original.</param>
		private LiveUsbComSettings(LiveUsbComSettings orig)
		{
			DeviceTag = orig.DeviceTag;
			DeviceSerialNumber = orig.DeviceSerialNumber;
			DeviceAddress = orig.DeviceAddress;
		}

		#endregion

		#region ILiveComSettings Members

		/// <summary>
		/// Gets the device address on the network.
		/// </summary>
		public byte DeviceAddress
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the device tag.
		/// </summary>
		public string DeviceTag
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the device serial number.
		/// </summary>
		public string DeviceSerialNumber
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
			return new LiveUsbComSettings(this);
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
		/// Gets the object's information as <see cref="Byte"/> array and adds it to the end of the specified <c>byte</c> list.
		/// </summary>
		/// <param name="destination">The destination.</param>
		public List<byte> ToBytes(List<byte> destination)
		{
			destination.Add(SerializationVersion);
			destination.Add(DeviceAddress);
			destination.AddRange(BitConverter.GetBytes(ASCIIEncoding.ASCII.GetByteCount(DeviceTag)));
			destination.AddRange(ASCIIEncoding.ASCII.GetBytes(DeviceTag));
			destination.AddRange(BitConverter.GetBytes(ASCIIEncoding.ASCII.GetByteCount(DeviceSerialNumber)));
			destination.AddRange(ASCIIEncoding.ASCII.GetBytes(DeviceSerialNumber));

			return destination;
		}

		#endregion

		#region IComparable Members

		/// <summary>
		/// Compares the current instance with another object of the same type and returns an integer
		/// that indicates whether the current instance precedes, follows, or occurs in the same
		/// position in the sort order as the other object.
		/// </summary>
		/// <param name="other">An object to compare with this instance.</param>
		/// <returns>
		/// A value that indicates the relative order of the objects being compared. The return
		/// value has these meanings: Value Meaning Less than zero This instance precedes
		/// <paramref name="other" /> in the sort order.
		/// <para>Zero This instance occurs in the same position in the sort order as
		/// <paramref name="other" />. </para>
		/// <para>Greater than zero This instance follows <paramref name="other" /> in the sort
		/// order.</para>
		/// </returns>
		public int CompareTo(object other)
		{
			if (!(other is LiveUsbComSettings))
				return -1;

			int result = string.CompareOrdinal(this.DeviceTag, ((LiveUsbComSettings)other).DeviceTag);
			if (result != 0)
				return result;

			return string.CompareOrdinal(this.DeviceSerialNumber, ((LiveUsbComSettings)other).DeviceSerialNumber);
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
			return string.Format("DeviceAddress: {0}, DeviceTag: {1}, DeviceSerialNumber: {2}", DeviceAddress, DeviceTag, DeviceSerialNumber);
		}
	}
}
