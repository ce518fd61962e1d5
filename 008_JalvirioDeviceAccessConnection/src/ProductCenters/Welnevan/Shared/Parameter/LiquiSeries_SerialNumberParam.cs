using System;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Parameter
{
    /// <summary>
    /// Serial number parameter.
    /// </summary>
    public sealed class LiquiSeries_SerialNumberParam : DeviceSerialParameter
    {
        /// <summary>
        /// Initializes a new LiquiSeries_SerialNumberParam instance.
        /// </summary>
        /// <param name="communication">Communication port object.</param>
        public LiquiSeries_SerialNumberParam(CDICommunicationBase communication) : base(communication)
        {
        }

        /// <summary>
        /// Initializes a new LiquiSeries_SerialNumberParam instance.
        /// </summary>
        /// <param name="value">Value to set.</param>
        public LiquiSeries_SerialNumberParam(byte[] value)
            : base(value)
        {
        }

        /// <summary>
        /// Gets Serial number - is read with UTF8 String because of UMlauts in some serial numbers.
        /// </summary>
        public override string Serial
        {
            get
            {
                if (!this.IsValid)
                {
                    return null;
                }

                return this.Value<UTF8String>().ToString();
            }
        }
    }
}
