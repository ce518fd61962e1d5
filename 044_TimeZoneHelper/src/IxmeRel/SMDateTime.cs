using System;

namespace Jalvirio.TimeZoneManager.TimeZoneHelper.IxmeRel
{
	/// <summary>
	/// A wall-clock time in a given <see cref="SMTimeZone"/>.
	/// </summary>
	[Serializable]
	internal struct SMDateTime
	{
		private DateTime mdt;		// the time as read on a clock in mtz
		private SMTimeZone mtz;

		private SMDateTime(SMTimeZone tz, DateTime dt)
		{
			mtz = tz;
			mdt = DateTime.SpecifyKind(dt, DateTimeKind.Unspecified);
		}

		public SMDateTime(SMTimeZone tz, int year, int month, int day)
			: this(tz, new DateTime(year, month, day))
		{}

		public static SMDateTime Init
		{
			get
			{
				return new SMDateTime(SMTimeZone.UtcTimeZone, DateTime.MinValue);
			}
		}

		public static SMDateTime Now
		{
			get
			{
				return FromDateTime(DateTime.Now);
			}
		}

		/// <summary>
		/// Takes a .NET time as a time of the current time zone.
		/// </summary>
		public static SMDateTime FromDateTime(DateTime dt)
		{
			return new SMDateTime(SMTimeZone.CurrentTimeZone, dt);
		}

		public SMTimeZone TimeZone
		{
			get
			{
				return mtz;
			}
		}

		public DateTime ToDateTime()
		{
			return mdt;
		}

		/// <summary>
		/// Gets the offset of this time zone to UTC at this time (daylight saving included).
		/// </summary>
		public SMTimeSpan GetUtcOffset()
		{
			TIME_ZONE_INFORMATION tzi = mtz.TimeZoneInformation;
			return GetUtcOffset(mtz, mdt.AddMinutes(tzi.Bias + tzi.StandardBias));
		}

		public SMDateTime ToUniversalTime()
		{
			return new SMDateTime(SMTimeZone.UtcTimeZone, mdt - GetUtcOffset().ToTimeSpan());
		}

		/// <summary>
		/// Gets the same instant in the time zone tz; difference is the change of the clock time.
		/// </summary>
		public SMDateTime AdjustTimeZone(SMTimeZone tz, out SMTimeSpan difference)
		{
			DateTime utc = ToUniversalTime().mdt;
			SMDateTime adjusted = new SMDateTime(tz, utc + GetUtcOffset(tz, utc).ToTimeSpan());
			difference = SMTimeSpan.FromTicks((adjusted.mdt - mdt).Ticks);
			return adjusted;
		}

		/// <summary>
		/// Gets the day of this month on which the week-th dayOfWeek falls; 5 is the last one.
		/// </summary>
		public SMDateTime SetDayOfWeekInMonth(int week, DayOfWeek dayOfWeek)
		{
			DateTime first = new DateTime(mdt.Year, mdt.Month, 1);
			DateTime day = first.AddDays(SMMath.Mod((int)dayOfWeek - (int)first.DayOfWeek, 7) + 7 * (week - 1));
			while (day.Month != mdt.Month)
			{
				day = day.AddDays(-7);
			}
			return new SMDateTime(mtz, day + mdt.TimeOfDay);
		}

		public SMDateTime SetTimeOfDay(int hour, int minute, int second)
		{
			return new SMDateTime(mtz, mdt.Date + new TimeSpan(hour, minute, second));
		}

		public SMDateTime AddMinutes(double minutes)
		{
			return new SMDateTime(mtz, mdt.AddMinutes(minutes));
		}

		/// <summary>
		/// Compares the instants, whatever their time zones.
		/// </summary>
		public int CompareTo(SMDateTime value)
		{
			return ToUniversalTime().mdt.CompareTo(value.ToUniversalTime().mdt);
		}

		private static SMTimeSpan GetUtcOffset(SMTimeZone tz, DateTime utc)
		{
			TIME_ZONE_INFORMATION tzi = tz.TimeZoneInformation;
			int bias = tzi.Bias + tzi.StandardBias;

			SMDateTime start, end;
			SMTimeSpan delta;
			if (tz.GetDaylightChanges(utc.Year, out start, out end, out delta))
			{
				bool daylight = start.mdt <= end.mdt
					? utc >= start.mdt && utc < end.mdt
					: utc >= start.mdt || utc < end.mdt;
				if (daylight)
				{
					bias = tzi.Bias + tzi.DaylightBias;
				}
			}
			return new SMTimeSpan(0, 0, -bias, 0);
		}
	}
}
