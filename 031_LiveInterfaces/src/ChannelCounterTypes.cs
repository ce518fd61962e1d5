/*
 * Enumerates the counter kinds a live channel can have, each with an explicit integer from 0 to
 * 29. Two names share the value 0, so converting 0 back to text may give either name.
 */
namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// The counter type of a <see cref="ILiveChannel"/>.
	/// </summary>
	public enum ChannelCounterTypes
	{
		ChannelCounterTypeNone = 0,
		/// <summary>
		/// Alias of ChannelCounterTypeNone; both are 0, which is also what an unset field holds.
		/// </summary>
		None = ChannelCounterTypeNone,
		ChannelCounterTypeInterval = 1,
		ChannelCounterTypeDay = 2,
		ChannelCounterTypeWeek = 3,
		ChannelCounterTypeMonth = 4,
		ChannelCounterTypeYear = 5,
		ChannelCounterTypeBillingDay = 6,
		ChannelCounterTypeTotalCounter = 7,
		ChannelCounterTypeExternal = 8,
		ChannelCounterTypeInterval1 = 9,
		ChannelCounterTypeInterval2 = 10,
		ChannelCounterTypeInterval3 = 11,
		ChannelCounterTypeInterval4 = 12,
		ChannelCounterTypeExternal1 = 13,
		ChannelCounterTypeExternal2 = 14,
		ChannelCounterTypeExternal3 = 15,
		ChannelCounterTypeStandard2 = 16,
		ChannelCounterTypeStandard3 = 17,
		ChannelCounterTypeStandard4 = 18,
		ChannelCounterTypeMathInterval = 19,
		ChannelCounterTypeMathDay = 20,
		ChannelCounterTypeMathWeek = 21,
		ChannelCounterTypeMathMonth = 22,
		ChannelCounterTypeMathYear = 23,
		ChannelCounterTypeMathBillingDay = 24,
		/// <summary>
		/// Value 25, distinct from None, so a check against None does not match it.
		/// </summary>
		NoCounter = 25,
		Unknown = 26,
		UpwardCounter = 27,
		DownwardCounter = 28,
		Timer = 29
	}
}
