using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;

namespace Jalvirio.Fdm.Common.BusinessEntities.DataConversion
{
    /// <summary>
    /// Holds measurement data in a binary form, as stored in the db. Implementation of <see cref="IBlob"/>. 
    /// </summary>
    public class Blob : IBlob
    {
        private readonly Period m_period;
        private readonly byte[] m_values;
        private readonly int m_valueCount;

        /// <summary>
        /// Constructor that sets the properties of the blob.
        /// </summary>
        /// <param name="period">time period</param>
        /// <param name="values">array with measured values</param>
        /// <param name="valueCount">number of measured values in the 'values' array</param>
        public Blob(Period period, byte[] values, int valueCount)
        {
            m_period = period;
            m_values = values;
            m_valueCount = valueCount;
        }

        /// <summary>
        /// gets time period for which this block contains measurement data
        /// </summary>
        public Period Period
        {
            get { return m_period; }
        }

        /// <summary>
        /// gets array containing all blob measurement values
        /// </summary>
        public byte[] Values
        {
            get { return m_values; }
        }

        /// <summary>
        /// count of values in the internal value array
        /// </summary>
        public int ValueCount
        {
            get { return m_valueCount; }
        }
    }
}
