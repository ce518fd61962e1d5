namespace Jalvirio.Fdm.Common.BusinessEntities.Reports
{
	using System;
	using Jalvirio.Fdm.Common.Interfaces;
	using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
	using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Reports;
	using Jalvirio.Fdm.Common.Interfaces.Enums;

	/// <summary>
	/// Abstract base report class for interface IReportBase.
	/// </summary>
	public abstract class ReportBase : IReportBase
	{
		/// <summary>
		/// Gets or sets the database id.
		/// </summary>
		public long DatabaseId
		{
			get; set; 
		}

		/// <summary>
		/// Gets or sets data integrity reason.
		/// </summary>
		public DataIntegrityType DataIntegrity
		{
			get; set; 
		}

		/// <summary>
		/// Gets or sets the channel.
		/// </summary>
		/// <value>The channel.</value>
		public IChannel Channel
		{
			get; set; 
		}

		/// <summary>
		/// Gets or sets the start time of the symbolic report date understand it as day. This is independent from hours of the day and its values.
		/// For example in case of daily reports you will get the date for the day. In case of monthly reports StartTime will be first day of the month.
		/// </summary>
		/// <value>DateTime of the first contained day.</value>
		public DateTime StartTime
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the start hour time offset of report in case of an hourly report. In any other cases it has to be <c>TimeSpan.Zero</c>.
		/// </summary>
		/// <value>Start time offset as TimeSpan.</value>
		public TimeSpan StartTimeOffset
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the stop hour time offset of report in case of an hourly report. In any other cases it has to be <c>TimeSpan.Zero</c>.
		/// </summary>
		/// <value>Stop time offset as TimeSpan.</value>
		public TimeSpan StopTimeOffset
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the stop time. This is the end.
		/// </summary>
		/// <value>The stop time.</value>
		public DateTime StopTime
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the time period for which this is report has been calculated.
		/// </summary>
		public TimeSpan TimePeriod
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets the kind of the analysis.
		/// </summary>
		/// <value>The kind of the analysis.</value>
		public AnalysisType AnalysisKind
		{
			get; set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is additional hour. This is needed in case of hourly reports for daylight saving time because this user is able to see twice the same time. For example daylight saving time in germany 2.3.2008 03:00 - additional hour - 3.3.2008 03:00. So the SymbolicReportDate is the same but the time range ist not!
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is additional hour; otherwise, <c>false</c>.
		/// </value>
		public bool IsAdditionalHour
		{
			get; set;
		}
	}
}
