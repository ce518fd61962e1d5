/*
 * Static helpers for Windows time zone data: listing zone names from the registry, filling a
 * TIME_ZONE_INFORMATION for a named zone, checking the OS platform and padding names to a fixed
 * width. On NT, GetTimeZones strips the " Standard Time" suffix and GetTimeZoneInformation adds it
 * back, so listed names can be passed straight to the lookup.
 */
using System;

using System.Globalization;
using System.Diagnostics;
using System.Security.Permissions;
using Microsoft.Win32;

namespace Jalvirio.TimeZoneManager.TimeZoneHelper.IxmeRel
{
	internal class Util
	{
		private Util()
		{}

		public static void AssertImpossible()
		{
			// The assertion always fails when TRACE is defined, and the failure is reported
			// through the Trace listeners.
			Trace.Assert(false);
		}

		/// <summary>
		/// Calls to this empty method are compiled out unless the calling code defines EVAL.
		/// </summary>
		[Conditional("EVAL")]
		public static void Eval()
		{
		}

		public static bool GetTimeZoneInformation(string tzname, out TIME_ZONE_INFORMATION tzi)
		{
			tzi = new TIME_ZONE_INFORMATION();
			
			// Returns false for a null name, a failed OS query or a missing registry key. tzi is
			// assigned first, so the out parameter is set on every path.
			if (tzname == null) return false;

			if (string.Compare(tzname, "UTC", true, CultureInfo.InvariantCulture) == 0) 
			{
				tzi.Bias = 0;
				tzi.StandardName = "Universal Coordinated Time";
				tzi.StandardDate = new SYSTEMTIME();
				tzi.StandardBias = 0;
				tzi.DaylightName = "Universal Coordinated Time";
				tzi.DaylightDate = new SYSTEMTIME();
				tzi.DaylightBias = 0;
				tzi.DisplayedName = "(UTC) Coordinated Time";
			}
			else if (string.Compare(tzname, "Current", true, CultureInfo.InvariantCulture) == 0) 
			{
				// 0xffffffff is the failure value of the Windows call.
				if (Win32.GetTimeZoneInformation(ref tzi) == 0xffffffff)
				{
					return false;
				}
			}
			else
			{
				// tzi reg key
				// HKEY_LOCAL_MACHINE
				// SOFTWARE\Microsoft [Windows NT]\CurrentVersion\Time Zones

				string sKey = @"SOFTWARE\Microsoft\Windows" + (IsWinNT() ? " NT" : "") + @"\CurrentVersion\Time Zones\" + tzname;
				// On NT a name without the suffix gets it appended, to match the subkey names that
				// GetTimeZones trimmed.
				if (IsWinNT() && tzname.IndexOf(" Standard Time") < 0) 
				{
					sKey += " Standard Time";
				}

				RegistryKey tzikey = Registry.LocalMachine.OpenSubKey(sKey);
				if (tzikey == null) 
				{
					return false;
				}

				byte[] btzi = (byte[])tzikey.GetValue("TZI", new byte[0]);
				// The layout is three 32-bit biases at offsets 0, 4 and 8, then the standard and
				// daylight dates as eight 16-bit fields each, starting at offsets 12 and 28. A
				// shorter value leaves these fields at their defaults, but the names are still
				// read.
				if (btzi.Length >= 2*4+2*(6*2))
				{
					tzi.Bias = BitConverter.ToInt32(btzi,0);

					tzi.StandardBias = BitConverter.ToInt32(btzi,4);
					tzi.DaylightBias = BitConverter.ToInt32(btzi,8);

					tzi.StandardDate.wYear = BitConverter.ToInt16(btzi,12);
					tzi.StandardDate.wMonth = BitConverter.ToInt16(btzi,14);
					tzi.StandardDate.wDayOfWeek = BitConverter.ToInt16(btzi,16);
					tzi.StandardDate.wDay = BitConverter.ToInt16(btzi,18);
					tzi.StandardDate.wHour = BitConverter.ToInt16(btzi,20);
					tzi.StandardDate.wMinute = BitConverter.ToInt16(btzi,22);
					tzi.StandardDate.wSecond = BitConverter.ToInt16(btzi,24);
					tzi.StandardDate.wMillisecond = BitConverter.ToInt16(btzi,26);

					tzi.DaylightDate.wYear = BitConverter.ToInt16(btzi,28);
					tzi.DaylightDate.wMonth = BitConverter.ToInt16(btzi,30);
					tzi.DaylightDate.wDayOfWeek = BitConverter.ToInt16(btzi,32);
					tzi.DaylightDate.wDay = BitConverter.ToInt16(btzi,34);
					tzi.DaylightDate.wHour = BitConverter.ToInt16(btzi,36);
					tzi.DaylightDate.wMinute = BitConverter.ToInt16(btzi,38);
					tzi.DaylightDate.wSecond = BitConverter.ToInt16(btzi,40);
					tzi.DaylightDate.wMillisecond = BitConverter.ToInt16(btzi,42);
				}
			
				// Missing values fall back to fixed placeholder names instead of null.
				tzi.StandardName = (string)tzikey.GetValue("Std", "Unknown Standard Time");
				tzi.DaylightName = (string)tzikey.GetValue("Dlt", "Unknown Daylight Time");
				tzi.DisplayedName= (string)tzikey.GetValue("Display", "Unknown Display Name");
				
				tzikey.Close();
			}

			return true;
		}


		public static string[] GetTimeZones() 
		{
			string[] tzs;
			string sKey = @"SOFTWARE\Microsoft\Windows" + (IsWinNT() ? " NT" : "") + @"\CurrentVersion\Time Zones";
			RegistryKey tzsKey = Registry.LocalMachine.OpenSubKey(sKey);
			
			if (tzsKey == null) {
				return new string[0];
			}

			tzs = tzsKey.GetSubKeyNames();
			tzsKey.Close();

			if (IsWinNT()) {
				for (int i=0; i<tzs.Length; i++) {
					int lastStrLen = tzs[i].Length - (" Standard Time").Length;
					// The check lastStrLen > 0 leaves a name that is only the suffix unchanged.
					if (lastStrLen > 0 && tzs[i].Substring(lastStrLen) == " Standard Time") {
						tzs[i] = tzs[i].Substring(0, lastStrLen);
					} 
				}
			}

			return tzs;
		}

		public static bool IsWinNT()
		{
			return Environment.OSVersion.Platform == PlatformID.Win32NT;
		}

		public static bool IsWinXP()
		{
			Version version = Environment.OSVersion.Version;
			// True for NT version 5.1 or later, so 5.2 or 6.0 count but 5.0 does not.
			return Environment.OSVersion.Platform == PlatformID.Win32NT && (version.Major > 5 || (version.Major == 5 && version.Minor >= 1));
		}

		public static string ShortenTimeZoneName(string s, int max)
		{
			// A name that is too long gets dashes for spaces and is cut to max-1 characters plus a
			// dot. Every result is padded with spaces to exactly max characters, so Pacific
			// Standard Time at 10 gives Pacific-S.
			if (s.Length > max) s = s.Replace(' ', '-').Substring(0, max-1) + ".";
			return String.Format("{0}{1}", s, new string(' ', max-s.Length));
		}

	}
}
