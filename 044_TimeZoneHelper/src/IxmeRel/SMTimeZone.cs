/*
 * Keeps one process-wide registry of time zones and works out each zone's yearly daylight-saving
 * transitions from its TIME_ZONE_INFORMATION. The static constructor fills the shared list in a
 * fixed layout: UTC at index 0, the current zone at index 1, then every other zone that Util can
 * resolve, sorted with SMTimeZoneComparer. Adding, removing and looking up named zones all
 * binary-search only that sorted tail, so each change re-sorts it or removes in place. UTC and
 * Current are reached by position and can never be added or removed.
 */
using System;
using System.Globalization;
using System.Security.Permissions;

namespace Jalvirio.TimeZoneManager.TimeZoneHelper.IxmeRel
{
	[Serializable]
	internal class SMTimeZone : IEquatable<SMTimeZone>
	{
		/// <summary>
		/// Shared by all instances. Positions 0 and 1 are fixed, so every search and sort starts at
		/// index 2.
		/// </summary>
		private static SMTimeZoneList mtzs = new SMTimeZoneList(100);

		private string name;		// unique name
		private TIME_ZONE_INFORMATION tzi;

		public static void AddTimeZone(string tzname, TIME_ZONE_INFORMATION timeZoneInformation)
		{
			if (tzname == null) throw new ArgumentNullException("tzname");

			if (string.Compare(tzname, "UTC", true, CultureInfo.InvariantCulture) == 0)
				throw new ArgumentException("UTC and Current timezone can not be added or removed.");
			if (string.Compare(tzname, "Current", true, CultureInfo.InvariantCulture) == 0)
				throw new ArgumentException("UTC and Current timezone can not be added or removed.");
			
			SMTimeZone tz = new SMTimeZone(tzname);	// tzi does not matter for BinarySearch
			// The search covers only indexes 2 and up, so a hit is always 2 or more. A result of 0
			// or 1 should not be possible, and a negative result means the name is absent.
			int p = mtzs.BinarySearch(2, mtzs.Count-2, tz, new SMTimeZoneComparer());
			if (p >= 2) throw new ArgumentException("Timezone " + tzname + " exists already.");
			if (p >= 0)
			{
				Util.AssertImpossible();
				return;
			}
			
			tz.tzi = timeZoneInformation;
			mtzs.Add(tz);
			// Re-sorting the tail after appending keeps later binary searches valid.
			mtzs.Sort(2, mtzs.Count-2, new SMTimeZoneComparer());
		}

		public static void RemoveTimeZone(string tzname)
		{
			if (tzname == null) throw new ArgumentNullException("tzname");

			if (string.Compare(tzname, "UTC", true, CultureInfo.InvariantCulture) == 0)
				throw new ArgumentException("UTC and Current timezone can not be added or removed.");
			if (string.Compare(tzname, "Current", true, CultureInfo.InvariantCulture) == 0)
				throw new ArgumentException("UTC and Current timezone can not be added or removed.");

			SMTimeZone tz = new SMTimeZone(tzname);	// tzi does not matter for BinarySearch
			// A negative result means the name is absent, so the call does nothing rather than
			// throw.
			int p = mtzs.BinarySearch(2, mtzs.Count-2, tz, new SMTimeZoneComparer());
			if (p >= 2)
			{
				mtzs.RemoveAt(p);
				return;
			}
			if (p >= 0) Util.AssertImpossible();
		}

		private static SMTimeZone CheckAndThrowTZ(string sParamName, string tzname)
		{
			if (tzname == null) throw new ArgumentNullException(sParamName);

			int pos;

			// Reserved names are matched case-insensitively and map straight to their fixed slots
			// without a search.
			if (string.Compare(tzname, "UTC", true, CultureInfo.InvariantCulture) == 0) pos = 0;
			else if (string.Compare(tzname, "Current", true, CultureInfo.InvariantCulture) == 0) pos = 1;
			else
			{
				SMTimeZone tz = new SMTimeZone(tzname);	// tzi does not matter for BinarySearch
				pos = mtzs.BinarySearch(2, mtzs.Count-2, tz, new SMTimeZoneComparer());

				if (pos < 0)
				{
					string message = String.Format("Argument {0} must be a valid timezone.", sParamName);
					throw new ArgumentOutOfRangeException(sParamName, tzname, message);
				}
			}

			return mtzs[pos];
		}

		public static SMTimeZone CurrentTimeZone
		{
			get
			{
				return mtzs[1];
			}
		}

		public bool GetDaylightChanges(int year, out SMDateTime start, out SMDateTime end, out SMTimeSpan delta)
		{
			// A zero wMonth means no rule. Daylight time applies only when both the start and end
			// rules are set.
			if (tzi.DaylightDate.wMonth != 0 && tzi.StandardDate.wMonth != 0)
			{
				SMDateTime tmpStart = new SMDateTime(mtzs[0], year, tzi.DaylightDate.wMonth, 1);
				// The rule gives a local standard-time clock reading, and adding Bias turns it
				// into UTC. For example, Bias -60 with a 02:00 start gives 01:00 UTC.
				start = tmpStart.SetDayOfWeekInMonth(tzi.DaylightDate.wDay, (DayOfWeek)tzi.DaylightDate.wDayOfWeek).SetTimeOfDay(tzi.DaylightDate.wHour, tzi.DaylightDate.wMinute, 0).AddMinutes(tzi.Bias);

				SMDateTime tmpEnd = new SMDateTime(mtzs[0], year, tzi.StandardDate.wMonth, 1);
				// The end is read on the daylight clock, so DaylightBias is added too. For
				// example, 03:00 with Bias -60 and DaylightBias -60 gives 01:00 UTC.
				end = tmpEnd.SetDayOfWeekInMonth(tzi.StandardDate.wDay, (DayOfWeek)tzi.StandardDate.wDayOfWeek).SetTimeOfDay(tzi.StandardDate.wHour, tzi.StandardDate.wMinute, 0).AddMinutes(tzi.Bias + tzi.DaylightBias);

				delta = new SMTimeSpan(0, 0, -tzi.DaylightBias, 0);

				return true;
			}
			else
			{
				start = SMDateTime.Init;
				end = SMDateTime.Init;
				delta = SMTimeSpan.Zero;
			
				return false;
			}
		}

		public string DaylightName
		{
			get
			{
				if (tzi.DaylightDate.wMonth != 0 && tzi.StandardDate.wMonth != 0) 
					return tzi.DaylightName;
				else
					return "";
			}
		}

		public bool HasDaylightChanges()
		{
			return tzi.DaylightDate.wMonth != 0 && tzi.StandardDate.wMonth != 0;
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public string StandardName
		{
			get
			{
				return tzi.StandardName;
			}
		}

		public string DisplayedName
		{
			get
			{
				return tzi.DisplayedName;
			}
		}

		public TIME_ZONE_INFORMATION TimeZoneInformation
		{
			get
			{
				return tzi;
			}
		}

		public string ToStringRaw()
		{
			// The offset shown is -Bias. Bias 300 gives "UTC-05:00", and Bias -90 gives
			// "UTC+01:30". "*" marks a zone with daylight changes and "=" one without.
			string format = "UTC{0}{1:d2}:{2:d2}{3}{4}";
			return String.Format(format,
				(-tzi.Bias >= 0 ? "+" : "-"),
				Math.Abs(-tzi.Bias)/60,
				Math.Abs(-tzi.Bias)%60,
				(HasDaylightChanges() ? "*" : "="),
				Util.ShortenTimeZoneName(name, 8)
				);
		}

		public static SMTimeZone GetTimeZone(string tzname)
		{
			return CheckAndThrowTZ("tzname", tzname);
		}

		public static string[] GetTimeZones()
		{
			// The two fixed entries are left out, so only named zones are returned.
			string[] tzs = new string[mtzs.Count-2];
			
			for (int i = 2; i < mtzs.Count; i++)
			{
				tzs[i-2] = mtzs[i].name;
			}
			
			return tzs;
		}

		public static SMTimeZone UtcTimeZone
		{
			get
			{
				return mtzs[0];
			}
		}

		static SMTimeZone()
		{
			SMTimeZone tz = new SMTimeZone("UTC");
			// UTC must be added first so it lands at index 0. Current must follow at index 1, and
			// if it is missing the type initializer throws.
			if (Util.GetTimeZoneInformation(tz.Name, out tz.tzi))
			{
				mtzs.Add(tz);
			}
			else
			{
				Util.AssertImpossible();
			} 

			tz = new SMTimeZone("Current");
			if (Util.GetTimeZoneInformation(tz.Name, out tz.tzi))
			{
				mtzs.Add(tz);
			}
			else
			{
				throw new ArgumentException("Current timezone not found.");
			}

			string[] allNames = Util.GetTimeZones();
			
			foreach (string tzname in allNames)
			{
				tz = new SMTimeZone(tzname);
				// Zones whose information cannot be read are skipped without an error.
				if (Util.GetTimeZoneInformation(tz.Name, out tz.tzi))
				{
					mtzs.Add(tz);
				}
			}
			
			mtzs.Sort(2, mtzs.Count-2, new SMTimeZoneComparer());
		}

		private SMTimeZone(string tzname)
		{
			name = tzname;
		}

		// IEquatable<SMTimeZone> Member

		public bool Equals(SMTimeZone other)
		{
			// Equality looks only at StandardName, not at the registry name.
			if (StandardName == null) return other.StandardName == null;
			return StandardName.Equals(other.StandardName);
		}

	}
}
