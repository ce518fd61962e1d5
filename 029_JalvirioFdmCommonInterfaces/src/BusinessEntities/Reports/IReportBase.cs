using System;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports
{
	/// <summary>
	/// ReportBase base class.
	/// </summary>
	public interface IReportBase : IBusinessEntity
	{
		/// <summary>
		/// Gets or sets the channel.
		/// </summary>
		/// <value>
		/// The channel.
		/// </value>
		IChannel Channel { get; set; }

		/// <summary>
		/// Gets or sets the start time.
		/// </summary>
		/// <value>
		/// The start time.
		/// </value>
		DateTime StartTime { get; set; }

		/// <summary>
		/// Gets or sets the start time offset.
		/// </summary>
		/// <value>
		/// The start time offset.
		/// </value>
		TimeSpan StartTimeOffset { get; set; }

		/// <summary>
		/// Gets or sets the stop time.
		/// </summary>
		/// <value>
		/// The stop time.
		/// </value>
		DateTime StopTime { get; set; }

		/// <summary>
		/// Gets or sets the stop time offset.
		/// </summary>
		/// <value>
		/// The stop time offset.
		/// </value>
		TimeSpan StopTimeOffset { get; set; }

		/// <summary>
		/// Gets or sets the time period.
		/// </summary>
		/// <value>
		/// The time period.
		/// </value>
		TimeSpan TimePeriod { get; set; }

		/// <summary>
		/// Gets or sets the type of the analysis.
		/// </summary>
		/// <value>
		/// The type of the analysis.
		/// </value>
		AnalysisType AnalysisKind { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is additional hour.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is additional hour; otherwise, <c>false</c>.
		/// </value>
		bool IsAdditionalHour { get; set; }
	}
}
