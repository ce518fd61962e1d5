/*
 * Orders time zone objects by name alone, ignoring case under invariant culture rules, so equal
 * names compare as 0.
 */
using System.Collections;
using System.Globalization;

namespace Jalvirio.TimeZoneManager.TimeZoneHelper.IxmeRel
{
	internal class SMTimeZoneComparer : IComparer
	{
		public int Compare(object xx, object yy)
		{
			SMTimeZone x = (SMTimeZone)xx;
			SMTimeZone y = (SMTimeZone)yy;

			int result = 0;

			result = string.Compare(x.Name, y.Name, true, CultureInfo.InvariantCulture);
			if (result != 0) return result;

			return 0;
		}

	}
}
