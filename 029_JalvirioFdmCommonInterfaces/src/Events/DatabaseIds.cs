using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.Events
{
    /// <summary>
    /// Contains the database id
    /// </summary>
    public class DatabaseIds
    {
        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        /// <value>The configuration.</value>
        public IConfiguration Configuration { get; set; }

        /// <summary>
        /// Gets or sets the event start id.
        /// </summary>
        /// <value>The event start id.</value>
        public long? EventStartId { get; set; }

        /// <summary>
        /// Gets or sets the event stop id.
        /// </summary>
        /// <value>The event stop id.</value>
        public long? EventStopId { get; set; }

        /// <summary>
        /// Gets or sets the report start id.
        /// </summary>
        /// <value>The report start id.</value>
        public long? ReportStartId { get; set; }

        /// <summary>
        /// Gets or sets the report stop id.
        /// </summary>
        /// <value>The report stop id.</value>
        public long? ReportStopId { get; set; }

        /// <summary>
        /// Gets or sets the analog measurement start id.
        /// </summary>
        /// <value>The analog measurement start id.</value>
        public long? AnalogMeasurementStartId { get; set; }

        /// <summary>
        /// Gets or sets the analog measurement stop id.
        /// </summary>
        /// <value>The analog measurement stop id.</value>
        public long? AnalogMeasurementStopId { get; set; }

        /// <summary>
        /// Gets or sets the digital measurement start id.
        /// </summary>
        /// <value>The digital measurement start id.</value>
        public long? DigitalMeasurementStartId { get; set; }

        /// <summary>
        /// Gets or sets the digital measurement stop id.
        /// </summary>
        /// <value>The digital measurement stop id.</value>
        public long? DigitalMeasurementStopId { get; set; }
    }
}
