using System;

using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
    /// <summary>
    /// Open a new session.
    /// </summary>
    internal class OpenParam : ParamBase
    {
        #region constructors
        /// <summary>
        /// Initializes a new instance of the OpenParam class.
        /// </summary>
        /// <param name="communication"></param>
        public OpenParam(CDICommunicationBase communication)
            : base(communication)
        {
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Read and initialize this instance of CDI parameter.
        /// If a max sesssion failure occurs, we need to cancel the reading process, because the device don't reply any more. 
        /// So we simulate a correct answer with a wrong <see cref="OpenParamValue.SessionId"/>.
        /// </summary>
        /// <returns>Value of the reading process. OpenParamValue with wrong SessionID in case of max sessions.</returns>
        protected override ParamValueBase DoReadParameter()
        {
            try
            {
                return base.DoReadParameter();
            }
            catch (DeviceCommunicationException ex)
            {
                if (ex.DeviceError == 518)
                {
                    return new OpenParamValue(false);
                }
                throw;
            }
        }
        #endregion

        #region local properties
        protected override CDIParameterInfo Info
        {
            get
            {
                return new CDIParameterInfo() { ArrayId = 0x00, ParamId = (ushort)0x0002, BlockId = (ushort)0x0064, Instance = 0x00 };
            }
        }
        #endregion

        protected override Type ResultType
        {
            get
            {
                return typeof(OpenParamValue);
            }
        }
    }
}
