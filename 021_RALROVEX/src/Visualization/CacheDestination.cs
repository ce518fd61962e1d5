using System;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
	/// <summary>
	/// The cache destination type.
	/// </summary>
	[Flags]
	public enum CacheDestination
	{
		/// <summary>
		/// Nothing.
		/// </summary>
		None             = 0,
		/// <summary>
		/// Timestamp cache.
		/// </summary>
		TimestampCache   = 1,
		/// <summary>
		/// Measurement cache.
		/// </summary>
		MeasurementCache = 1 << 1,
		/// <summary>
		/// Both timestamp cache and measurement cache.
		/// </summary>
		Both             = TimestampCache | MeasurementCache
	}
}
