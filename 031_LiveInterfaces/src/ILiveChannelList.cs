using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// The channels of one <see cref="ILiveDevice"/>.
	/// </summary>
	public interface ILiveChannelList : ILiveSerializer, ICloneable, IEnumerable<ILiveChannel>
	{
		/// <summary>
		/// Adds the specified channel; <c>false</c> if it belongs to another device.
		/// </summary>
		bool Add(ILiveChannel channel);

		/// <summary>
		/// Removes the specified channel.
		/// </summary>
		void Remove(ILiveChannel channel);

		/// <summary>
		/// Removes the channels of the specified list.
		/// </summary>
		void Remove(ILiveChannelList channelList);

		/// <summary>
		/// Checks if the specified channel belongs to this channel list.
		/// </summary>
		bool Exists(ILiveChannel channel);

		/// <summary>
		/// Gets a cloned instance of the device that owns this channel list.
		/// </summary>
		ILiveDevice GetDevice();

		/// <summary>
		/// Checks if this channel list is empty.
		/// </summary>
		bool IsEmpty();

		/// <summary>
		/// Clears this channel list.
		/// </summary>
		void Clear();

		/// <summary>
		/// Gets the number of channels.
		/// </summary>
		int Count { get; }
	}
}
