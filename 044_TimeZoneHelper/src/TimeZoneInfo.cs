using System;
using Jalvirio.TimeZoneManager.TimeZoneHelper.IxmeRel;

namespace Jalvirio.TimeZoneManager.TimeZoneHelper
{
	public class TimeZoneInfo
	{
		/// <summary>
		/// Indicates if this timezone is standard
		/// </summary>
		/// <value><c>true</c> if this instance is standard; otherwise, <c>false</c>.</value>
		public bool IsStandard
		{
			get
			{
				return SMTimeZone.CurrentTimeZone.Equals(TimeZone);
			}
		}
		/// <summary>
		/// Gets the name of the display.
		/// </summary>
		/// <value>The name of the display.</value>
		public string DisplayName
		{
			get
			{
				return TimeZone.DisplayedName; 
			}
		}
		/// <summary>
		/// Gets the name of the standard.
		/// </summary>
		/// <value>The name of the standard.</value>
		public string StandardName
		{
            get
            {
                string format = "UTC{0}{1:d2}:{2:d2}  {3}";
                return String.Format(format,
                    (-TimeZone.TimeZoneInformation.Bias >= 0 ? "+" : "-"),
                    Math.Abs(-TimeZone.TimeZoneInformation.Bias) / 60,
                    Math.Abs(-TimeZone.TimeZoneInformation.Bias) % 60,
                    TimeZone.StandardName
                    );
            }
        }
		/// <summary>
		/// Gets the time zone diff.
		/// </summary>
		/// <value>The time zone diff.</value>
		public TimeSpan TimeZoneDiff
		{
			get
			{
				TimeSpan diff;
				lock (this)
				{
					SMDateTime nowSMDateTime = SMDateTime.Now;
					SMTimeSpan utcOff = nowSMDateTime.GetUtcOffset();

					SMTimeSpan dstUTCOff;
					nowSMDateTime.AdjustTimeZone(SMTimeZone.GetTimeZone(TimeZone.Name), out dstUTCOff);

					diff = (utcOff + dstUTCOff).ToTimeSpan();
				}
				return diff;
			}
		}
		/// <summary>
		/// Gets the SM time zone.
		/// </summary>
		/// <value>The SM time zone.</value>
		internal SMTimeZone TimeZone
		{
			get;
			private set;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TimeZoneInfo"/> class.
		/// </summary>
		/// <param name="tz">The tz.</param>
		internal TimeZoneInfo(SMTimeZone tz)
		{
			if (tz == null)
				throw new NullReferenceException("SMTimeZone tz == null");

			TimeZone = tz;
		}

		/// <summary>
		/// Returns a <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
		/// </returns>
		public override string ToString()
		{
			return DisplayName;
		}
	}
}
