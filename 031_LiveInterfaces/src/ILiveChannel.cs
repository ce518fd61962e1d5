using System;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// A single channel of a <see cref="ILiveDevice"/>.
	/// </summary>
	public interface ILiveChannel : ILiveSerializer, ICloneable, IEquatable<ILiveChannel>
	{
		/// <summary>
		/// Gets the number/address of the channel.
		/// </summary>
		int Number { get; }

		/// <summary>
		/// Gets the type of the channel.
		/// </summary>
		ChannelTypes Type { get; }

		/// <summary>
		/// Gets the type of the counter.
		/// </summary>
		ChannelCounterTypes CounterType { get; }

		/// <summary>
		/// Gets a value indicating whether this channel is active.
		/// </summary>
		bool IsActive { get; }

		/// <summary>
		/// Gets the name of the channel.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the unit of the channel.
		/// </summary>
		string Unit { get; }

		/// <summary>
		/// Gets the lower zoom range value of the channel.
		/// </summary>
		float LowerZoom { get; }

		/// <summary>
		/// Gets the upper zoom range value of the channel.
		/// </summary>
		float UpperZoom { get; }

		/// <summary>
		/// Gets the number of decimal places.
		/// </summary>
		byte DecimalPlaces { get; }

		/// <summary>
		/// Gets the device that owns this channel.
		/// </summary>
		ILiveDevice Device { get; }
	}
}
