using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Parameter
{
    /// <summary>
    /// class for start export parameter
    /// </summary>
    class LiquiSeries_StartExportParam : LiquiSeries_ParamBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        public LiquiSeries_StartExportParam(CDICommunicationBase communication)
            : base(communication)
        {
        }
        /// <summary>
        /// sets the lastUpdateMarker value
        /// </summary>
        public byte[] lastUpdateMarker { get; set;}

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
                    ParamId = (ushort)1,
                };
            }
        }
        /// <summary>
        /// Gets data to send.
        /// </summary>
        protected override byte[] SendData
        {
            get {return lastUpdateMarker; }
        }
    }
}
