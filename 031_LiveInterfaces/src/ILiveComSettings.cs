using System;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// The communication settings of a <see cref="ILiveDevice"/>.
	/// </summary>
	public interface ILiveComSettings : ILiveSerializer, ICloneable, IComparable
	{
		/// <summary>
		/// Gets the device address on the network.
		/// </summary>
		byte DeviceAddress { get; }
	}
}
