using System.Collections.Generic;
using System.Net.Sockets;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// The state of an asynchronous socket receive: the socket, its buffer and the bytes received so far.
	/// </summary>
	public class LiveStateObject
	{
		/// <summary>
		/// Gets or sets the socket.
		/// </summary>
		public Socket WorkSocket { get; set; }

		/// <summary>
		/// Gets or sets the name the socket is listed under (its address when it was accepted).
		/// </summary>
		public string Receiver { get; set; }

		/// <summary>
		/// Gets or sets the receive buffer (32 kB).
		/// </summary>
		public byte[] Buffer { get; set; } = new byte[32768];

		/// <summary>
		/// Gets the bytes received so far.
		/// </summary>
		public List<byte> MessageBytes { get; } = new List<byte>();
	}
}
