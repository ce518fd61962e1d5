/*
 * Managed copies of the Win32 SYSTEMTIME and TIME_ZONE_INFORMATION structures with sequential
 * layout, so they marshal field by field in declaration order; the Unicode name fields are fixed
 * buffers of 32 characters. Biases are in minutes, with UTC equal to local time plus Bias plus the
 * standard or daylight bias.
 */
using System;
using System.Runtime.InteropServices;

namespace Jalvirio.TimeZoneManager.TimeZoneHelper.IxmeRel
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential)]
	internal struct SYSTEMTIME
	{
		public short wYear;
		public short wMonth;
		public short wDayOfWeek;
		public short wDay;
		public short wHour;
		public short wMinute;
		public short wSecond;
		public short wMillisecond;
	}

	[Serializable]
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
	internal struct TIME_ZONE_INFORMATION
	{
		public int Bias;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)]
		public string StandardName;
		public SYSTEMTIME StandardDate;
		public int StandardBias;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)]
		public string DaylightName;
		public SYSTEMTIME DaylightDate;
		public int DaylightBias;
		// not filled by Win32: the "Display" text of the registry
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=256)]
		public string DisplayedName;
	}
}
