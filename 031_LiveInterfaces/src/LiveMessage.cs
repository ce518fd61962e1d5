using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// A frame of the live data protocol between <c>LiveDataClient</c> and <c>LiveDataServer</c>:
	/// STX, type (<see cref="LiveMessageKeys"/>), uuid (16 bytes), payload length (Int32), payload, ETX.
	/// </summary>
	public class LiveMessage
	{
		private const byte Stx = 0x02;
		private const byte Etx = 0x03;
		private const int HeaderLength = 22;

		private readonly int count;

		/// <summary>
		/// Creates a message to send: <see cref="Data"/> is the whole frame.
		/// </summary>
		/// <param name="data">The payload.</param>
		/// <param name="type">The <see cref="LiveMessageKeys"/> value.</param>
		public LiveMessage(List<byte> data, byte type)
			: this(data, type, Guid.NewGuid())
		{
		}

		/// <summary>
		/// Creates a message to send: <see cref="Data"/> is the whole frame.
		/// </summary>
		/// <param name="data">The payload.</param>
		/// <param name="type">The <see cref="LiveMessageKeys"/> value.</param>
		/// <param name="uuid">The id of the request this message belongs to.</param>
		public LiveMessage(List<byte> data, byte type, Guid uuid)
		{
			Type = type;
			Uuid = uuid;
			Data = new List<byte>(HeaderLength + data.Count + 1) { Stx, type };
			Data.AddRange(uuid.ToByteArray());
			Data.AddRange(BitConverter.GetBytes(data.Count));
			Data.AddRange(data);
			Data.Add(Etx);
			IsValid = true;
			count = Data.Count;
			Index = count;
		}

		/// <summary>
		/// Reads the first message of the received bytes: <see cref="Data"/> is its payload.
		/// </summary>
		/// <param name="sender">The remote end point the bytes come from.</param>
		/// <param name="bytes">The received bytes.</param>
		public LiveMessage(string sender, List<byte> bytes)
			: this(sender, bytes, 0)
		{
		}

		/// <summary>
		/// Reads the message that starts at <paramref name="index"/> of the received bytes: <see cref="Data"/> is its payload.
		/// </summary>
		/// <param name="sender">The remote end point the bytes come from.</param>
		/// <param name="bytes">The received bytes.</param>
		/// <param name="index">The index of the message's first byte.</param>
		public LiveMessage(string sender, List<byte> bytes, int index)
		{
			Sender = sender;
			count = bytes.Count;
			Index = count;
			Data = new List<byte>();

			int length = GetLength(bytes, index);
			if (length < 0 || count < index + HeaderLength + length + 1 || bytes[index + HeaderLength + length] != Etx)
			{
				return;
			}

			Type = bytes[index + 1];
			Uuid = new Guid(bytes.GetRange(index + 2, 16).ToArray());
			Data = bytes.GetRange(index + HeaderLength, length);
			Index = index + HeaderLength + length + 1;
			IsValid = true;
		}

		/// <summary>
		/// Gets the remote end point the message comes from.
		/// </summary>
		public string Sender { get; private set; }

		/// <summary>
		/// Gets the type (<see cref="LiveMessageKeys"/>).
		/// </summary>
		public byte Type { get; private set; }

		/// <summary>
		/// Gets the id of the request this message belongs to.
		/// </summary>
		public Guid Uuid { get; private set; }

		/// <summary>
		/// Gets the frame to send, or the payload of a received message.
		/// </summary>
		public List<byte> Data { get; private set; }

		/// <summary>
		/// Gets the index of the byte after this message.
		/// </summary>
		public int Index { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the message is complete and well framed.
		/// </summary>
		public bool IsValid { get; private set; }

		/// <summary>
		/// Checks if more bytes follow this message.
		/// </summary>
		public bool HasMore()
		{
			return Index < count;
		}

		/// <summary>
		/// Checks if the bytes start with a complete message.
		/// </summary>
		/// <param name="bytes">The received bytes.</param>
		public static bool IsComplete(List<byte> bytes)
		{
			int length = GetLength(bytes, 0);
			return length >= 0 && bytes.Count >= HeaderLength + length + 1 && bytes[HeaderLength + length] == Etx;
		}

		/// <summary>
		/// Checks if the bytes can still grow into a complete message.
		/// </summary>
		/// <param name="bytes">The received bytes.</param>
		public static bool IsParseable(List<byte> bytes)
		{
			if (bytes.Count == 0)
			{
				return true;
			}

			if (bytes[0] != Stx)
			{
				return false;
			}

			if (bytes.Count < HeaderLength)
			{
				return true;
			}

			int length = GetLength(bytes, 0);
			return length >= 0 && (bytes.Count <= HeaderLength + length || bytes[HeaderLength + length] == Etx);
		}

		// the payload length, or -1 if the bytes at index don't start a message header
		private static int GetLength(List<byte> bytes, int index)
		{
			if (index < 0 || bytes.Count < index + HeaderLength || bytes[index] != Stx)
			{
				return -1;
			}

			return BitConverter.ToInt32(bytes.GetRange(index + HeaderLength - 4, 4).ToArray(), 0);
		}
	}
}
