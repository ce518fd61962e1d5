using System.Collections.Generic;
using System;
using System.Text;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// This class implements the <see cref="ILiveComSettings"/> interface.
	/// </summary>
	public class LiveSerialComSettings : ILiveComSettings, IComparable
	{
		#region private member variables

		private const byte SerializationVersion = 1;

		#endregion

		#region construction

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveSerialComSettings" /> class.
		/// </summary>
		/// <param name="comPort">The com port.</param>
		/// <param name="baudRate">The baud rate.</param>
		/// <param name="deviceAddress">The device address.</param>
		public LiveSerialComSettings(int comPort, int baudRate, byte deviceAddress)
		{
			ComPort = comPort;
			Baudrate = baudRate;
			DeviceAddress = deviceAddress;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Jalvirio.Fdm.LiveDataInterfaces.LiveSerialComSettings" /> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="idx">The index.</param>
		public LiveSerialComSettings(byte[] data, ref int idx)
		{
			DeviceAddress = data[++idx];
			ComPort = BitConverter.ToInt32(data, ++idx);
			Baudrate = BitConverter.ToInt32(data, idx += 4);
			idx += 4;
		}

		/// <summary>
		/// Prevents a default instance of the <see cref="LiveSerialComSettings"/> class from being created.
		/// </summary>
		/// <param name="orig">The original.</param>
		private LiveSerialComSettings(LiveSerialComSettings orig)
		{
			ComPort = orig.ComPort;
			Baudrate = orig.Baudrate;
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
		/// Gets the used com port.
		/// </summary>
		public int ComPort
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the used baudrate.
		/// </summary>
		public int Baudrate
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
			return new LiveSerialComSettings(this);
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
			destination.AddRange(BitConverter.GetBytes(ComPort));
			destination.AddRange(BitConverter.GetBytes(Baudrate));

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
			if (!(other is LiveSerialComSettings))
			{
				return -1;
			}

			int result = this.ComPort.CompareTo((other as LiveSerialComSettings).ComPort);
			if (result != 0)
			{
				return result;
			}

			return this.Baudrate.CompareTo((other as LiveSerialComSettings).Baudrate);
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
			return string.Format("DeviceAddress: {0}, ComPort: {1}, Baudrate: {2}", DeviceAddress, ComPort, Baudrate);
		}
	}
}
