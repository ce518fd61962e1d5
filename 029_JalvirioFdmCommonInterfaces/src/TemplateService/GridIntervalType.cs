namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	/// <summary>
	/// Grid interval types.
	/// </summary>
	/// <seealso cref="Jalvirio.Fdm.Common.Interfaces.TemplateService.IChannelScale"/>
	public enum GridIntervalType
	{
		/// <summary>
		/// Grid with automatic interval.
		/// </summary>
		Auto, 
		
		/// <summary>
		/// Grid with interval defaults to
		/// milliseconds.
		/// </summary>
		Milliseconds,

		/// <summary>
		/// Grid with interval defaults to
		/// seconds.
		/// </summary>
		Seconds,

		/// <summary>
		/// Grid with interval defaults to
		/// minutes.
		/// </summary>
		Minutes,

		/// <summary>
		/// Grid with interval defaults to
		/// hours.
		/// </summary>
		Hours,

		/// <summary>
		/// Grid with interval defaults to
		/// days.
		/// </summary>
		Days,

		/// <summary>
		/// Grid with interval defaults to
		/// weeks.
		/// </summary>
		Weeks,

		/// <summary>
		/// Grid with interval defaults to
		/// months.
		/// </summary>
		Months,

		/// <summary>
		/// Grid with interval defaults to
		/// years.
		/// </summary>
		Years,
		ByValue
	}
}
