using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// This class contains the information about the actual connection status, after trying to connect to a device.
	/// </summary>
	public class LiveConnectionData : ILiveSerializer
	{
		#region private member variables

		private const byte SerializationVersion = 1;

		#endregion

		#region construction

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveConnectionData"/> class.
		/// </summary>
		/// <param name="isConnected">Indicates if the device is successfully connected.</param>
		/// <param name="infoKey">Additional information about the state of the connection.</param>
		public LiveConnectionData(bool isConnected, ConnectInfoKeys infoKey)
		{
			this.IsConnected = isConnected;
			this.InfoKey = infoKey;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveConnectionData"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="idx">The index.</param>
		public LiveConnectionData(byte[] data, ref int idx)
		{
			idx += 1;
			IsConnected = System.BitConverter.ToBoolean(data, idx);
			InfoKey = (ConnectInfoKeys)System.BitConverter.ToInt32(data, idx += 1);

			idx += 4;
		}

		/// <summary>
		/// Prevents a default instance of the <see cref="LiveConnectionData"/> class from being created.
		/// </summary>
		/// <param name="orig">The original.</param>
		private LiveConnectionData(LiveConnectionData orig)
		{
			this.IsConnected = orig.IsConnected;
			this.InfoKey = orig.InfoKey;
		}

		#endregion

		#region ILiveConnectionData Members

		/// <summary>
		/// Gets a value indicating whether the device is successfully connected.
		/// </summary>
		public bool IsConnected
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the informational key.
		/// </summary>
		public ConnectInfoKeys InfoKey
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
			return new LiveConnectionData(this);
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
			destination.AddRange(BitConverter.GetBytes(IsConnected));
			destination.AddRange(BitConverter.GetBytes((Int32)InfoKey));

			return destination;
		}
		#endregion
	}
}
