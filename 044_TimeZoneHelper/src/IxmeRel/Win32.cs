/*
 * Declares Kernel32 entry points for reading the current zone's settings and for converting a
 * SYSTEMTIME between UTC and a given zone's local time. The conversions write into their last ref
 * argument and return false on failure.
 */
using System.Runtime.InteropServices;

namespace Jalvirio.TimeZoneManager.TimeZoneHelper.IxmeRel
{
	internal class Win32
	{
		[DllImport("Kernel32.dll", CharSet=CharSet.Unicode)]
		public static extern uint GetTimeZoneInformation(ref TIME_ZONE_INFORMATION timezoneInformation);

		[DllImport("Kernel32.dll", CharSet=CharSet.Unicode)]
		public static extern bool SystemTimeToTzSpecificLocalTime(ref TIME_ZONE_INFORMATION timezoneInformation, ref SYSTEMTIME universalTime, ref SYSTEMTIME localTime);

		[DllImport("Kernel32.dll", CharSet=CharSet.Unicode)]
		public static extern bool TzSpecificLocalTimeToSystemTime(ref TIME_ZONE_INFORMATION timezoneInformation, ref SYSTEMTIME localTime, ref SYSTEMTIME universalTime);

		/// <summary>
		/// The private constructor prevents instances, so only the static declarations are used.
		/// </summary>
		private Win32()
		{}
	}
}
