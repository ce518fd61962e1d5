using System.Collections;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
	public class MeasurementDateComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			var firstMeasurement = (IMeasurement) x;
			var secondMeasurement = (IMeasurement) y;

			// Use standard comparison for measurement timestamp.
			var baseCompare = firstMeasurement.Timestamp.CompareTo(secondMeasurement.Timestamp);
			if (baseCompare != 0)
			{
				return baseCompare;
			}
			// if measurement has the same date

			// Normal measurements have higher priority than additional hour.
			if (firstMeasurement.IsAdditionalHour && !secondMeasurement.IsAdditionalHour)
			{
				return 1;
			}
			if (!firstMeasurement.IsAdditionalHour && secondMeasurement.IsAdditionalHour)
			{
				return -1;
			}

			return 0;
		}
	}
}
