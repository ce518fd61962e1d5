/*
 * Wraps a TimeSpan in a serializable value type that adds decimal totals, a sub-millisecond tick
 * count and a fixed-width text form. Every operation forwards to the inner TimeSpan and builds a
 * new value from the resulting ticks, so results and comparisons match TimeSpan's. Conversions in
 * both directions go through the tick count.
 */
using System;

namespace Jalvirio.TimeZoneManager.TimeZoneHelper.IxmeRel
{
	[Serializable]
	internal struct SMTimeSpan : IComparable
	{
		/// <summary>
		/// One tick is 100 nanoseconds, so these are exact tick counts per unit.
		/// </summary>
		public const long TicksPerDay = 864000000000;
		public const long TicksPerHour = 36000000000;
		public const long TicksPerMillisecond = 10000;
		public const long TicksPerMinute = 600000000;
		public const long TicksPerSecond = 10000000;

		/// <summary>
		/// This is the only state, and a default instance holds zero ticks.
		/// </summary>
		private TimeSpan mts;

		public static readonly SMTimeSpan MaxValue;
		public static readonly SMTimeSpan MinValue;
		public static readonly SMTimeSpan Zero;

		public string ToStringRaw()
		{
			// Gives the sign, an eight-digit day count, then the clock fields and the seven-digit
			// tick remainder of the current second, all as magnitudes. Minus 1 day 2:03:04.5 gives
			// -00000001.02:03:04.5000000.
			string format = "{0}{1:d8}.{2:d2}:{3:d2}:{4:d2}.{5:d7}";

			return String.Format(format,
				mts.Ticks>=0 ? "+" : "-",
				Math.Abs(mts.Days),
				Math.Abs(mts.Hours),
				Math.Abs(mts.Minutes),
				Math.Abs(mts.Seconds),
				Math.Abs(SMMath.Rem(mts.Ticks, SMTimeSpan.TicksPerSecond))
				);
		}
		// Interoperability

		public static explicit operator TimeSpan(SMTimeSpan ts)
		{
			return ts.mts;
		}

		public TimeSpan ToTimeSpan()
		{
			return mts;
		}

		public static explicit operator SMTimeSpan(TimeSpan ts)
		{
			return new SMTimeSpan(ts.Ticks);
		}

		public static SMTimeSpan FromTimeSpan(TimeSpan ts)
		{
			return new SMTimeSpan(ts.Ticks);
		}

		public SMTimeSpan(int days,int hours,int minutes,int seconds)
		{
			// The constructors pass their fields to the matching TimeSpan constructors, so the
			// same range checks and carries apply; 25 hours becomes 1 day 1 hour.
			mts = new TimeSpan(days, hours, minutes, seconds);
		}

		public SMTimeSpan(int days,int hours,int minutes,int seconds,int milliseconds)
		{
			mts = new TimeSpan(days, hours, minutes, seconds, milliseconds);
		}

		public SMTimeSpan(int hours,int minutes,int seconds)
		{
			mts = new TimeSpan(hours, minutes, seconds);
		}

		public SMTimeSpan(long ticks)
		{
			mts = new TimeSpan(ticks);
		}

		public SMTimeSpan(int days,int hours,int minutes,int seconds,int milliseconds,int nano100s)
		{
			TimeSpan temp = new TimeSpan(days, hours, minutes, seconds, milliseconds);
			// nano100s is added as raw ticks with no range check, so a value of 10000 carries into
			// one more millisecond.
			mts = new TimeSpan(temp.Ticks + nano100s);
		}

		// Properties

		public int Days
		{
			get
			{
				return mts.Days;
			}
		}

		public int Hours
		{
			get
			{
				return mts.Hours;
			}
		}

		public int Milliseconds
		{
			get
			{
				return mts.Milliseconds;
			}
		}

		public int Minutes
		{
			get
			{
				return mts.Minutes;
			}
		}

		public int Seconds
		{
			get
			{
				return mts.Seconds;
			}
		}

		public long Ticks
		{
			get
			{
				return mts.Ticks;
			}
		}

		public int Nano100s
		{
			get
			{
				// Gives the ticks inside the current millisecond, from -9999 to 9999 with the
				// value's sign; 12,345 ticks give 2345.
				return (int)SMMath.Rem(mts.Ticks, TicksPerMillisecond);
			}
		}
		
		public decimal TotalDays
		{
			get
			{
				// Decimal division keeps fractions exact to decimal precision; 36,000,000,000
				// ticks give 0.041666... days.
				return SMMath.Quo((decimal)mts.Ticks, (decimal)TicksPerDay);
			}
		}

		public decimal TotalHours
		{
			get
			{
				return SMMath.Quo((decimal)mts.Ticks, (decimal)TicksPerHour);
			}
		}

		public decimal TotalMilliseconds
		{
			get
			{
				return SMMath.Quo((decimal)mts.Ticks, (decimal)TicksPerMillisecond);
			}
		}

		public decimal TotalMinutes
		{
			get
			{
				return SMMath.Quo((decimal)mts.Ticks, (decimal)TicksPerMinute);
			}
		}

		public decimal TotalSeconds
		{
			get
			{
				return SMMath.Quo((decimal)mts.Ticks, (decimal)TicksPerSecond);
			}
		}

		public long TotalNano100s
		{
			get
			{
				return mts.Ticks;
			}
		}

		// Methods

		public SMTimeSpan Add(SMTimeSpan value)
		{
			// Add, Subtract, Duration and the binary operators throw TimeSpan's OverflowException
			// when the result leaves its range.
			return new SMTimeSpan(mts.Add(value.mts).Ticks);
		}

		public SMTimeSpan Subtract(SMTimeSpan value)
		{
			return new SMTimeSpan(mts.Subtract(value.mts).Ticks);
		}
        
		public SMTimeSpan Duration()
		{
			return new SMTimeSpan(mts.Duration().Ticks);
		}

		public SMTimeSpan Negate()
		{
			return new SMTimeSpan(mts.Negate().Ticks);
		}

		public static int Compare(SMTimeSpan t1, SMTimeSpan t2)
		{
			return TimeSpan.Compare(t1.mts, t2.mts);
		}

		public int CompareTo(object value)
		{
			// Any instance sorts after null, and an argument of another type is rejected.
			if (value == null)
				return 1;
			if (!(value is SMTimeSpan))
				throw new ArgumentException("Argument must be a SMTimeSpan");
			return mts.CompareTo(((SMTimeSpan)value).mts);
		}

		public static bool Equals(SMTimeSpan t1, SMTimeSpan t2)
		{
			return TimeSpan.Equals(t1.mts, t2.mts);
		}

		public override bool Equals(object value)
		{
			return value is SMTimeSpan && mts.Equals(((SMTimeSpan)value).mts);
		}

		public override int GetHashCode()
		{
			return mts.GetHashCode();
		}

		public static SMTimeSpan FromDays(decimal value)
		{
			// Every From method follows this pattern. The decimal product is cast to long,
			// dropping any fraction of a tick toward zero, so FromHours(1.5) gives 54,000,000,000
			// ticks. A product outside the long range throws OverflowException.
			return new SMTimeSpan((long)(value * (decimal)TicksPerDay));
		}

		public static SMTimeSpan FromHours(decimal value)
		{
			return new SMTimeSpan((long)(value * (decimal)TicksPerHour));
		}

		public static SMTimeSpan FromMilliseconds(decimal value)
		{
			return new SMTimeSpan((long)(value * (decimal)TicksPerMillisecond));
		}

		public static SMTimeSpan FromMinutes(decimal value)
		{
			return new SMTimeSpan((long)(value * (decimal)TicksPerMinute));
		}

		public static SMTimeSpan FromSeconds(decimal value)
		{
			return new SMTimeSpan((long)(value * (decimal)TicksPerSecond));
		}

		public static SMTimeSpan FromTicks(long value)
		{
			// FromTicks and FromNano100s take the same 100-nanosecond count.
			return new SMTimeSpan(TimeSpan.FromTicks(value).Ticks);
		}

		public static SMTimeSpan FromNano100s(long value)
		{
			return new SMTimeSpan(TimeSpan.FromTicks(value).Ticks);
		}

		public static SMTimeSpan Parse(string s)
		{
			// Parsing and the default ToString follow TimeSpan's text format, unlike ToStringRaw.
			return new SMTimeSpan(TimeSpan.Parse(s).Ticks);
		}

		public override string ToString()
		{
			return mts.ToString();
		}

		// Operators

		public static SMTimeSpan operator +(SMTimeSpan t1, SMTimeSpan t2)
		{
			return new SMTimeSpan((t1.mts + t2.mts).Ticks);
		}

		public static SMTimeSpan operator - (SMTimeSpan t1, SMTimeSpan t2)
		{
			return new SMTimeSpan((t1.mts - t2.mts).Ticks);
		}

		public static bool operator == (SMTimeSpan t1, SMTimeSpan t2)
		{
			return t1.mts == t2.mts;
		}

		public static bool operator != (SMTimeSpan t1, SMTimeSpan t2)
		{
			return t1.mts != t2.mts;
		}

		public static bool operator < (SMTimeSpan t1, SMTimeSpan t2)
		{
			return t1.mts < t2.mts;
		}

		public static bool operator <= (SMTimeSpan t1, SMTimeSpan t2)
		{
			return t1.mts <= t2.mts;
		}

		public static bool operator > (SMTimeSpan t1, SMTimeSpan t2)
		{
			return t1.mts > t2.mts;
		}

		public static bool operator >= (SMTimeSpan t1, SMTimeSpan t2)
		{
			return t1.mts >= t2.mts;
		}

		public static SMTimeSpan operator + (SMTimeSpan t)
		{
			return new SMTimeSpan(t.mts.Ticks);
		}

		public static SMTimeSpan operator -(SMTimeSpan t)
		{
			// This negates the tick count directly, while Negate goes through TimeSpan.Negate.
			return new SMTimeSpan(-t.mts.Ticks);
		}

		// static

		static SMTimeSpan()
		{
			// These static fields mirror TimeSpan's limits and zero, so comparisons against them
			// agree with the wrapped value.
			TimeSpan tmpMaxValue = TimeSpan.MaxValue;
			MaxValue = new SMTimeSpan(tmpMaxValue.Ticks);
			TimeSpan tmpMinValue = TimeSpan.MinValue;
			MinValue = new SMTimeSpan(tmpMinValue.Ticks);
			TimeSpan tmpZero = TimeSpan.Zero;
			Zero = new SMTimeSpan(tmpZero.Ticks);
		}
	}
}
