using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// This class represents a list of channel values.
	/// </summary>
	public class LiveChannelDataList : ILiveSerializer
	{
		#region private member variables

		private const byte SerializationVersion = 1;
		private readonly List<ILiveChannelData> channelData = new List<ILiveChannelData>();

		#endregion

		#region construction

		/// <summary>
		/// Initializes a new instance of the <see cref="Jalvirio.Fdm.LiveDataInterfaces.LiveChannelDataList" /> class.
		/// </summary>
		public LiveChannelDataList()
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="Jalvirio.Fdm.LiveDataInterfaces.LiveChannelDataList" /> class.
		/// </summary>
		/// <param name="data">The data.</param>
		public LiveChannelDataList(List<byte> data)
		{
			int idx = 0;
			Initialize(data.ToArray(), ref idx);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Jalvirio.Fdm.LiveDataInterfaces.LiveChannelDataList" /> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="idx">The index.</param>
		public LiveChannelDataList(byte[] data, ref int idx)
		{
			Initialize(data, ref idx);
		}

		private void Initialize(byte[] data, ref int idx)
		{
			idx += 1;
			var count = BitConverter.ToInt32(data, idx);
			idx += 4;

			for (var i = 0; i < count; i++)
			{
				channelData.Add(new LiveChannelData(data, ref idx));
			}
		}

		#endregion

		#region ILiveSerializer Members

		/// <summary>
		/// Gets the next entry of the list.
		/// </summary>
		public IEnumerable<ILiveChannelData> Next
		{
			get
			{
				foreach (var data in channelData)
				{
					yield return data;
				}
			}
		}

		/// <summary>
		/// Add a list of entries to this list.
		/// </summary>
		/// <param name="data">The list of entries.</param>
		public void Add(List<ILiveChannelData> data)
		{
			channelData.AddRange(data);
		}

		/// <summary>
		/// Add an entry to this list.
		/// </summary>
		/// <param name="data">The entry.</param>
		public void Add(ILiveChannelData data)
		{
			channelData.Add(data);
		}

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
			List<byte> bytes = destination;

			bytes.Add(SerializationVersion);
			bytes.AddRange(BitConverter.GetBytes(channelData.Count));

			foreach (ILiveChannelData data in channelData)
			{
				data.ToBytes(bytes);
			}

			return bytes;
		}

		#endregion
	}
}
