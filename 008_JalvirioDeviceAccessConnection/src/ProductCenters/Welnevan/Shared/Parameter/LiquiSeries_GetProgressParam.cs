/*
 * Describes the progress request as a LiquiSeries_ParamBase with a fixed CDI address (block 1,
 * parameter 4) and GetProgressParamValue as its ResultType, the class that reads the first reply
 * byte as progress.
 */
using System;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Parameter
{
    /// <summary>
    /// class for progress parameter
    /// </summary>
    internal sealed class LiquiSeries_GetProgressParam : LiquiSeries_ParamBase
    {

        /// <summary>
        /// constructor
        /// </summary>
        public LiquiSeries_GetProgressParam(CDICommunicationBase comm)
            : base(comm)
        {
        }

        /// <summary>
        /// Gets the unique parameter access information of the device.
        /// </summary>
        protected override CDIParameterInfo Info
        {
            get
            {
                // Every LiquiSeries export and logbook parameter uses block 1, so only ParamId 4
                // sets this one apart.
                return new CDIParameterInfo
                {
                    ArrayId = (byte)0,
                    BlockId = (ushort)1,
                    Instance = (byte)0,
                    ParamId = (ushort)4,
                };
            }
        }

        /// <summary>
        /// GetProgressParamValue
        /// </summary>
        protected override System.Type ResultType
        {
            get
            {
                // GetProgressParamValue reads only Result[0]; an empty reply makes it log, set
                // IsValid to false and rethrow.
                return typeof(GetProgressParamValue);
            }
        }



    }

}
