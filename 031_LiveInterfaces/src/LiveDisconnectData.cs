using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// This class carries a client's request to close its connection, and the server's answer.
	/// </summary>
	public class LiveDisconnectData : ILiveSerializer
	{
		private const byte SerializationVersion = 1;

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveDisconnectData"/> class.
		/// </summary>
		/// <param name="disconnect">Indicates if the connection is closed.</param>
		public LiveDisconnectData(bool disconnect)
		{
			Disconnect = disconnect;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveDisconnectData"/> class.
		/// </summary>
		/// <param name="data">The serialized <c>byte</c> list.</param>
		public LiveDisconnectData(List<byte> data)
		{
			Disconnect = BitConverter.ToBoolean(data.ToArray(), 1);
		}

		/// <summary>
		/// Gets a value indicating whether the connection is closed.
		/// </summary>
		public bool Disconnect { get; private set; }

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
			destination.Add(Convert.ToByte(Disconnect));
			return destination;
		}
	}
}
