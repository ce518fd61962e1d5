using System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// Jalvirio.Fdm.LiveDataInterfaces.LiveChannelList
	/// implements the <see cref="Jalvirio.Fdm.LiveDataInterfaces.ILiveChannelList" />, <see cref="System.Collections.Generic.IEnumerable{T}" />, <see cref="System.Collections.IEnumerable" /> interfaces
	/// </summary>
	public class LiveChannelList : ILiveChannelList
	{
		#region private member variables

		private const byte SerializationVersion = 1;
		private ILiveDevice device;
		private List<ILiveChannel> channels = new List<ILiveChannel>();

		#endregion

		#region construction

		/// <summary>
		/// Initializes a new instance of the <see cref="Jalvirio.Fdm.LiveDataInterfaces.LiveChannelList" /> class.
		/// </summary>
		/// <param name="liveDevice">The <see cref="LiveDevice"/>.</param>
		/// <exception cref="System.NullReferenceException">liveDevice can't be null!</exception>
		public LiveChannelList(ILiveDevice liveDevice)
		{
			if (liveDevice == null)
				throw new NullReferenceException("liveDevice can't be null!");

			this.device = (ILiveDevice)liveDevice.Clone();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveChannelList" /> class.
		/// </summary>
		/// <param name="channel">The channels.</param>
		public LiveChannelList(ILiveChannel channel)
		{
			this.device = channel.Device;
			channels.Add(channel);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Jalvirio.Fdm.LiveDataInterfaces.LiveChannelList" /> class.
		/// </summary>
		/// <param name="data">The data.</param>
		public LiveChannelList(List<byte> data)
		{
			int idx = 0;
			Initialize(data.ToArray(), ref idx);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Jalvirio.Fdm.LiveDataInterfaces.LiveChannelList" /> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="idx">The index.</param>
		public LiveChannelList(byte[] data, ref int idx)
		{
			Initialize(data, ref idx);
		}

		/// <summary>
		/// Prevents a default instance of the <see cref="LiveChannelList"/> class from being created.
		/// </summary>
		/// <param name="orig">The original.</param>
		private LiveChannelList(LiveChannelList orig)
		{
			foreach (var channel in orig)
			{
				this.channels.Add((ILiveChannel)channel.Clone());
			}

			this.device = (LiveDevice)orig.device.Clone();
		}

		private void Initialize(byte[] data, ref int idx)
		{
			idx += 1;
			var count = BitConverter.ToInt32(data, idx);
			idx += 4;

			for (var i = 0; i < count; i++)
			{
				channels.Add(new LiveChannel(data, ref idx));
			}

			device = new LiveDevice(data, ref idx);
		}

		#endregion

		#region ILiveChannelList members

		/// <summary>
		/// Adds the specified <see cref="ILiveChannel" />.
		/// </summary>
		/// <param name="channel">The channel.</param>
		/// <exception cref="System.NullReferenceException">channel is null or contains a null reference.</exception>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public bool Add(ILiveChannel channel)
		{
			if (Exists(channel))
			{
				return true;
			}
			else if (!channel.Device.Equals(this.device))
			{
				return false;
			}

			channels.Add((ILiveChannel)channel.Clone());

			return true;
		}

		/// <summary>
		/// Removes the specified <see cref="ILiveChannel" />.
		/// </summary>
		/// <param name="channel">The channel.</param>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void Remove(ILiveChannel channel)
		{
			if (!Exists(channel))
			{
				// remove unnecessary
				return;
			}

			int ind = channels.FindIndex((c) => c.Equals(channel));
			if (ind < 0)
			{
				return;
			}

			channels.RemoveAt(ind);
		}

		/// <summary>
		/// Removes the specified <see cref="ILiveChannelList" />.
		/// </summary>
		/// <param name="channelList">The channel list.</param>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void Remove(ILiveChannelList channelList)
		{
			if (channelList == null)
			{
				// remove unnecessary
				return;
			}

			foreach (ILiveChannel channel in channelList)
			{
				Remove(channel);
			}
		}

		/// <summary>
		/// Checks if the specified channel belongs to this channel list.
		/// </summary>
		/// <param name="channel">The channel.</param>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public bool Exists(ILiveChannel channel)
		{
			if (channel == null || channel.Device == null)
			{
				return false;
			}

			if (channel.Device.DatabaseId != this.device.DatabaseId)
			{
				// different device
				return false;
			}

			return channels.Exists((c) => c.Equals(channel));
		}

		/// <summary>
		/// Gets a cloned instance of the <see cref="LiveDevice" /> that owns this channel list.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public ILiveDevice GetDevice()
		{
			return (ILiveDevice)device.Clone();
		}

		/// <summary>
		/// Checks if this channel list is empty.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this instance is empty; otherwise, <c>false</c>.
		/// </returns>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public bool IsEmpty()
		{
			return channels.Count == 0;
		}

		/// <summary>
		/// Clears this channel list.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void Clear()
		{
			channels.Clear();
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return channels.Count;
			}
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
			destination.AddRange(BitConverter.GetBytes(channels.Count));

			foreach (ILiveChannel channel in channels)
			{
				channel.ToBytes(destination);
			}

			device.ToBytes(destination);

			return destination;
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
			return new LiveChannelList(this);
		}

		#endregion

		#region implements IEnumerable<LiveChannel>

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.
		/// </returns>
		public IEnumerator<ILiveChannel> GetEnumerator()
		{
			foreach (ILiveChannel channel in channels)
			{
				if (channel == null)
				{
					break;
				}

				yield return channel;
			}
		}

		#endregion

		#region implements IEnumerable

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.
		/// </returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
