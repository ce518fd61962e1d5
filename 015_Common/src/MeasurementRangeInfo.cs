/*
 * Pairs a measurement period with a flag saying whether the database holds any measurements, and
 * exposes both through IMeasurementRangeInfo.
 */
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
	public class MeasurementRangeInfo : IMeasurementRangeInfo
	{
		public MeasurementRangeInfo(IPeriod measurementRange, bool databaseContainsMeasurements)
		{
			MeasurementRange = measurementRange;
			DatabaseContainsMeasurements = databaseContainsMeasurements;
		}

		/// <summary>
		/// Set only by the constructor, so the values never change afterwards; a null range is
		/// stored as given.
		/// </summary>
		public IPeriod MeasurementRange { get; private set; }
		public bool DatabaseContainsMeasurements { get; private set; }
	}
}
