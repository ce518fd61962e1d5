/*
 * Enumerates channel kinds with explicit values 0 through 15, none shared.
 */
namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// The type of a <see cref="ILiveChannel"/>.
	/// </summary>
	public enum ChannelTypes
	{
		/// <summary>
		/// Zero, so an unset ChannelTypes field reads as None.
		/// </summary>
		None = 0,
		Analog = 1,
		Digital = 2,
		Counter = 3,
		Mechanical = 4,
		Scaled64Counter = 5,
		Unscaled128Counter = 6,
		Operation = 7,
		Accumulated = 8,
		AccumulatedDateTime = 9,
		Binar = 10,
		Frequency = 11,
		Interval = 12,
		MaximumDemand = 13,
		Measurement = 14,
		Time = 15
	}
}
