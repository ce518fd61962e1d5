using System;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports
{
	/// <summary>
	/// WasteWaterReport.
	/// </summary>
	public interface IWasteWaterReport : IReportBase, IBusinessEntity, IEquatable<IWasteWaterReport>, IBinaryDataAccess
	{
		/// <summary>
		/// Gets or sets the min.
		/// </summary>
		/// <value>
		/// The min.
		/// </value>
		double Min { get; set; }

		/// <summary>
		/// Gets or sets the min time stamp.
		/// </summary>
		/// <value>
		/// The min time stamp.
		/// </value>
		DateTime MinTimestamp { get; set; }

		/// <summary>
		/// Gets or sets the min timestamp offset.
		/// </summary>
		/// <value>
		/// The min timestamp offset.
		/// </value>
		TimeSpan MinTimestampOffset { get; set; }

		/// <summary>
		/// Gets or sets the max.
		/// </summary>
		/// <value>
		/// The max.
		/// </value>
		double Max { get; set; }

		/// <summary>
		/// Gets or sets the max time stamp.
		/// </summary>
		/// <value>
		/// The max time stamp.
		/// </value>
		DateTime MaxTimestamp { get; set; }

		/// <summary>
		/// Gets or sets the max timestamp offset.
		/// </summary>
		/// <value>
		/// The max timestamp offset.
		/// </value>
		TimeSpan MaxTimestampOffset { get; set; }

		/// <summary>
		/// Gets or sets the state type.
		/// </summary>
		/// <value>
		/// The state type.
		/// </value>
		StateType State { get; set; }
	}

	/// <summary>
	/// ReportBatchStates.
	/// </summary>
	[Flags]
	public enum ReportBatchStates : byte
	{
		/// <summary>
		/// No flags.
		/// </summary>
		None = 0,
		/// <summary>
		/// No flow error.
		/// </summary>
		NoFlowError = 1,
		/// <summary>
		/// Over flow error.
		/// </summary>
		OverFlowError = 2,
		/// <summary>
		/// Under flow error.
		/// </summary>
		UnderFlowError = 4,
		/// <summary>
		/// Power off/on.
		/// </summary>
		PowerOffOn = 8,
		/// <summary>
		/// Batch aborted.
		/// </summary>
		BatchAborted = 16,
		Ok = 32
	}
}
