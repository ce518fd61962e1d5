using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace Jalvirio.TimeZoneManager.TimeZoneHelper
{
	public class TimeZoneManager
	{
		/// <summary>
		/// Gets the current instance.
		/// </summary>
		/// <value>The instance.</value>
		public static TimeZoneManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new TimeZoneManager();
				}
				return instance;
			}
		}
		/// <summary>
		/// Gets the instance.
		/// </summary>
		private static TimeZoneManager instance;

		/// <summary>
		/// Get's all available time zone informations.
		/// </summary>
		/// <value>The time zone infos.</value>
		public ReadOnlyCollection<TimeZoneInfo> TimeZoneInfos
		{
			get
			{
				return new ReadOnlyCollection<TimeZoneInfo>(timeZoneInfos);
			}
		}
		/// <summary>
		/// Gets the time zone infos.
		/// </summary>
		private readonly List<TimeZoneInfo> timeZoneInfos = new List<TimeZoneInfo>();

		/// <summary>
		/// Prevents a default instance of the <see cref="TimeZoneManager"/> class from being created.
		/// </summary>
		private TimeZoneManager()
		{
			InitializeTimeZones();
		}

		/// <summary>
		/// Converts a DateTime of one given TimeZone to a DateTime in another TimeZone.
		/// </summary>
		/// <param name="toTimeZone">To time zone.</param>
		/// <param name="fromTimeZone">From time zone.</param>
		/// <param name="dt">DateTime to calculate time zone difference for.</param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public DateTime FromToLocalTime(TimeZoneInfo toTimeZone, TimeZoneInfo fromTimeZone, DateTime dt)
		{
			return ToLocalTime(toTimeZone, ToUtcTime(fromTimeZone, dt));
		}

		/// <summary>
		/// Converts a DateTime to a local time in a given time zone.
		/// </summary>
		/// <param name="localTimeZone">Time zone.</param>
		/// <param name="utcDateTime">utcDateTime to calculate time zone difference for.</param>
		/// <returns>Local time</returns>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public DateTime ToLocalTime(TimeZoneInfo localTimeZone, DateTime utcDateTime)
		{
			IxmeRel.SMDateTime dtSTZ = IxmeRel.SMDateTime.FromDateTime(utcDateTime);

			// Utc-Offset
			IxmeRel.SMTimeSpan utcOffset = dtSTZ.GetUtcOffset();
			IxmeRel.SMTimeSpan tmpDifference;

			// Calc difference
			dtSTZ.AdjustTimeZone(localTimeZone.TimeZone, out tmpDifference);

			// diff specified time zone and local time, compute local time
			return utcDateTime.Add(utcOffset.ToTimeSpan()).Add(tmpDifference.ToTimeSpan());
		}

		/// <summary>
		/// Converts a DateTime to a UTC time in a given time zone.
		/// </summary>
		/// <param name="localTimeZone">Time zone.</param>
		/// <param name="localDateTime">DateTime to convert from.</param>
		/// <returns>Utc time</returns>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public DateTime ToUtcTime(TimeZoneInfo localTimeZone, DateTime localDateTime)
		{
			IxmeRel.SMDateTime tmpLTZ = IxmeRel.SMDateTime.FromDateTime(localDateTime);

			IxmeRel.SMTimeSpan dstTimeDifference;
			IxmeRel.SMDateTime tmpTZ = tmpLTZ.AdjustTimeZone(localTimeZone.TimeZone, out dstTimeDifference);

			DateTime tmpUDT = tmpTZ.ToUniversalTime().ToDateTime();

			return tmpUDT.Subtract(dstTimeDifference.ToTimeSpan());
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public bool IsNormalDateTime(TimeZoneInfo timeZone, DateTime dt)
		{
			if (timeZone == null) return false;

			IxmeRel.SMDateTime smDateTime = IxmeRel.SMDateTime.FromDateTime(dt);
            
			IxmeRel.SMTimeSpan delta;
			IxmeRel.SMDateTime start, end;
			if (timeZone.TimeZone.GetDaylightChanges(dt.Year, out start, out end, out delta))
			{
				return start.CompareTo(end) <= 0
					? (start.CompareTo(smDateTime) > 0 || end.CompareTo(smDateTime) < 0)
					: (start.CompareTo(smDateTime) > 0 && end.CompareTo(smDateTime) < 0);
			}
            
			return false;
		}

		/// <summary>
		/// Initializes the time zones.
		/// </summary>
		private void InitializeTimeZones()
		{
			IxmeRel.SMDateTime nowSMDateTime = IxmeRel.SMDateTime.Now;

			foreach (string timeZoneName in IxmeRel.SMTimeZone.GetTimeZones())
			{
				IxmeRel.SMTimeZone smTimeZone = IxmeRel.SMTimeZone.GetTimeZone(timeZoneName);
				if (smTimeZone.TimeZoneInformation.DaylightDate.wDay <= 5)
				{
					IxmeRel.SMTimeSpan delta;
					IxmeRel.SMDateTime newTimeZone = nowSMDateTime.AdjustTimeZone(smTimeZone, out delta);
					timeZoneInfos.Add(new TimeZoneInfo(newTimeZone.TimeZone));

					timeZoneInfos.Sort(delegate(TimeZoneInfo first, TimeZoneInfo second)
					{
						if (first.TimeZoneDiff < second.TimeZoneDiff)
							return -1;
						if (first.TimeZoneDiff == second.TimeZoneDiff)
							return 0;
						return 1;
					});
				}
			}
		}
	}
}
