using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Parameter
{
    /// <summary>
    /// Manufacturer id parameter.
    /// </summary>
    public sealed class LiquiSeries_ManufactorIdParam : DeviceENP_MFIDParameter
    {
        /// <summary>
        /// Initializes a new LiquiSeries_ManufactorIdParam instance.
        /// </summary>
        /// <param name="communication">Communication port object.</param>
        public LiquiSeries_ManufactorIdParam(CDICommunicationBase communication) : base(communication)
        {
        }

        /// <summary>
        /// Initializes a new LiquiSeries_ManufactorIdParam instance.
        /// </summary>
        /// <param name="value">Value to set.</param>
        public LiquiSeries_ManufactorIdParam(byte[] value)
            : base(value)
        {
        }
    }
}
