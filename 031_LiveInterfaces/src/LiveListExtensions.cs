using System.Collections.Generic;

namespace Jalvirio.Fdm.LiveDataInterfaces
{
	/// <summary>
	/// Extensions for the received byte lists.
	/// </summary>
	public static class LiveListExtensions
	{
		/// <summary>
		/// Adds the first <paramref name="count"/> bytes of <paramref name="source"/>, from <paramref name="offset"/> on.
		/// </summary>
		public static void AddRange(this List<byte> destination, byte[] source, int count, int offset)
		{
			for (int i = offset; i < offset + count; i++)
			{
				destination.Add(source[i]);
			}
		}
	}
}
