using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using System;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// This class implements the <see cref="ILiveComSettings"/> interface.
	/// </summary>
	public class LiveTcpComSettings : ILiveComSettings, IComparable
	{
		#region private member variables

		private const byte SerializationVersion = 1;

		#endregion

		#region construction

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveTcpComSettings" /> class.
		/// </summary>
		/// <param name="address">The address.</param>
		/// <param name="port">The port.</param>
		/// <param name="deviceAddress">The device address.</param>
		public LiveTcpComSettings(string address, ushort port, byte deviceAddress)
		{
			this.Address = address ?? string.Empty;

			// removes leading zeros at tcp/ip address
			this.Address = Regex.IsMatch(this.Address, @"^[0-9]+(\.[0-9]+){3}$") ? Regex.Replace(this.Address, @"0*([0-9]+)", "${1}") : this.Address;

			this.Port = port;
			this.DeviceAddress = deviceAddress;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Jalvirio.Fdm.LiveDataInterfaces.LiveTcpComSettings" /> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="idx">The index.</param>
		public LiveTcpComSettings(byte[] data, ref int idx)
		{
			DeviceAddress = data[++idx];

			var len = BitConverter.ToInt32(data, ++idx);
			idx += 4;
			if (len > 0)
			{
				Address = Encoding.ASCII.GetString(data, idx, len);
			}

			Address = Address ?? string.Empty;

			// removes leading zeros at tcp/ip address
			Address = Regex.IsMatch(Address, @"^[0-9]+(\.[0-9]+){3}$") ? Regex.Replace(Address, @"0*([0-9]+)", "${1}") : Address;

			Port = BitConverter.ToUInt16(data, idx += len);
			idx += 2;
		}

		/// <summary>
		/// Prevents a default instance of the <see cref="LiveTcpComSettings"/> class from being created.
		/// </summary>
		/// <param name="orig">The original.</param>
		private LiveTcpComSettings(LiveTcpComSettings orig)
		{
			Address = orig.Address;
			Port = orig.Port;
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
		/// Gets the address.
		/// </summary>
		public string Address
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the port.
		/// </summary>
		public ushort Port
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
			return new LiveTcpComSettings(this);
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
			destination.AddRange(BitConverter.GetBytes(ASCIIEncoding.ASCII.GetByteCount(Address)));
			destination.AddRange(ASCIIEncoding.ASCII.GetBytes(Address));
			destination.AddRange(BitConverter.GetBytes(Port));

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
			if (!(other is LiveTcpComSettings))
			{
				return -1;
			}

			int result = string.CompareOrdinal(this.Address, ((LiveTcpComSettings)other).Address);
			if (result != 0)
			{
				return result;
			}

			return this.Port.CompareTo(((LiveTcpComSettings)other).Port);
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
			return string.Format("DeviceAddress: {0}, Port: {1}, Address: {2}", DeviceAddress, Port, Address);
		}
	}
}
