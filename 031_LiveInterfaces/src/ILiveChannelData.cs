using System;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// A value of a channel.
	/// </summary>
	public interface ILiveChannelData : ILiveSerializer, ICloneable
	{
		/// <summary>
		/// Gets the id of the device.
		/// </summary>
		long DeviceId { get; }

		/// <summary>
		/// Gets the channel number.
		/// </summary>
		int ChannelNumber { get; }

		/// <summary>
		/// Gets the time stamp (ticks).
		/// </summary>
		long Timestamp { get; }

		/// <summary>
		/// Gets the value.
		/// </summary>
		double Value { get; }

		/// <summary>
		/// Gets the state.
		/// </summary>
		ValueStates State { get; }

		/// <summary>
		/// Gets the limit.
		/// </summary>
		ValueLimits Limit { get; }
	}
}
