/*
 * Carries a measurement period together with a count of measurements; both are fixed at
 * construction and read back through the IMeasurementSizeInfo properties.
 */
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
	public class MeasurementSizeInfo : IMeasurementSizeInfo
	{
		#region Fields

		private readonly IPeriod m_measurementRange;
		private readonly long m_measurementCount;

		#endregion

		#region Constructor

		/// <summary>
		/// Both arguments are stored without checks, so a null range or a negative count passes
		/// straight through to the getters.
		/// </summary>
		public MeasurementSizeInfo(IPeriod measurementRange, long measurementCount)
		{
			m_measurementRange = measurementRange;
			m_measurementCount = measurementCount;
		}

		#endregion

		#region Interface IMeasurementSizeInfo

		public IPeriod MeasurementRange
		{
			get { return m_measurementRange; }
		}

		public long MeasurementCount
		{
			get { return m_measurementCount; }
		}

		#endregion
	}
}
