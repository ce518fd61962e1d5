using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Parameter
{
    /// <summary>
    /// class for finish export parameter
    /// </summary>
    class LiquiSeries_FinishExportParam : LiquiSeries_ParamBase
    {
        private byte[] dummy = new byte[1];
        /// <summary>
        /// constructor
        /// </summary>
        public LiquiSeries_FinishExportParam(CDICommunicationBase communication)
            : base(communication)
        {
        }

        /// <summary>
        /// Gets the unique parameter access information of the device.
        /// </summary>
        protected override CDIParameterInfo Info
        {
            get
            {
                return new CDIParameterInfo
                {
                    ArrayId = (byte)0,
                    BlockId = (ushort)1,
                    Instance = (byte)0,
                    ParamId = (ushort)6,
                };
            }
        }
        /// <summary>
        /// Gets data to send.
        /// </summary>
        protected override byte[] SendData
        {
            get {return dummy; }
        }
    }
}
