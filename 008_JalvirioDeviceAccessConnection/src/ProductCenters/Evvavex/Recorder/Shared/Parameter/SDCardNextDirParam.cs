/*
 * Reads the next-directory parameter (block 0x64, parameter 0x0015) for one session, with the
 * session id used as the CDI instance. Each call gets a fresh Info, but the address never changes
 * while this object lives. Device error 0x0204 is returned as a false SDCardNextDirParamValue. All
 * other device errors go on to the caller.
 */
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
	/// <summary>
	/// SDCardNextDir parameter
	/// </summary>
	internal class SDCardNextDirParam : ParamBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="communication">Communication</param>
		/// <param name="sessionId">Session Id</param>
		public SDCardNextDirParam(CDICommunicationBase communication, byte sessionId)
			: base(communication)
		{
			// Set once here; this id is the Instance in every request from this object.
			SessionId = sessionId;
        }

		/// <summary>
		/// Session Identifier
		/// </summary>
		byte SessionId { get; set; }


        /// <summary>
        /// Do read parameter
        /// </summary>
        /// <returns>Parameter value</returns>
        protected override ParamValueBase DoReadParameter()
        {
            try
            {
                return base.DoReadParameter();
            }
            catch (DeviceCommunicationException ex)
            {
                // Only 0x0204 is caught and turned into a result; any other code, zero included,
                // is thrown again below.
                if (ex.DeviceError == 0x0204)
                {
                    return new SDCardNextDirParamValue(false);
                }
                throw;
            }
        }

		/// <summary>
		/// Info
		/// </summary>
		protected override CDIParameterInfo Info
			=> new CDIParameterInfo
			   {
				   ArrayId = 0,
				   ParamId = 0x0015,
				   BlockId = 0x64,
				   Instance = SessionId
			   };

		protected override System.Type ResultType => typeof(SDCardNextDirParamValue);
	}
}
