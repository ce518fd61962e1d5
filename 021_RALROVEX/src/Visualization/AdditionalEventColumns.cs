using System;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
	/// <summary>
	/// The additional columns which may be added to the event binding.
	/// </summary>
	[Flags]
	public enum AdditionalEventColumns
	{
		/// <summary>
		/// There are no additional columns.
		/// </summary>
		None = 0,

		/// <summary>
		/// Additional User column.
		/// </summary>
		UserInformation     = 1,

		/// <summary>
		/// Additional Rainwater Starttime column.
		/// </summary>
		RainWaterStartTime  = 1 << 1,

		/// <summary>
		/// Additional Rainwater Duration column.
		/// </summary>
		RainWaterDuration   = 1 << 2,

		/// <summary>
		/// Additional Rainwater Max. Value column.
		/// </summary>
		RainWaterMaxValue   = 1 << 3,

		/// <summary>
		/// Additional Rainwater Quantity column.
		/// </summary>
		RainWaterQuantity   = 1 << 4
	}
}
