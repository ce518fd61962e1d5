using System.Collections.Generic;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// An object of the live data protocol that can be written to a <c>byte</c> list.
	/// </summary>
	public interface ILiveSerializer
	{
		/// <summary>
		/// Gets the object's information as <c>byte</c> list.
		/// </summary>
		List<byte> ToBytes();

		/// <summary>
		/// Adds the object's information to the end of the specified <c>byte</c> list.
		/// </summary>
		/// <param name="destination">The destination.</param>
		List<byte> ToBytes(List<byte> destination);
	}
}
