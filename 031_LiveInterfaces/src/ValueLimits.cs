using System;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// The limit flags of a <see cref="ILiveChannelData"/> value (bits 4..15, written as UInt16).
	/// </summary>
	[Flags]
	public enum ValueLimits : ushort
	{
		None = 0,
		Inside = None,
		NoLimitation = None,
		UpperLimit = 0x0010,
		LowerLimit = 0x0020,
		GradientLimitAsc = 0x0040,
		GradientLimitDes = 0x0080,
		CounterOverflow = 0x0100,
		Mechanical = 0x0200,
		Unknown = 0x8000
	}
}
