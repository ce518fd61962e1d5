/*
 * Reads a device parameter (block 0x64, parameter 0x001B, instance 0) that answers whether an SD
 * card is present. Some device errors are turned into a result instead of an exception: error
 * 0x0209 gives a false value, error 0 gives a true value, and any other error code is thrown again
 * to the caller.
 */
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
	/// <summary>
	/// SDCardExists parameter
	/// </summary>
	internal class SDCardExistsParam : ParamBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="communication">Communication</param>
		/// <param name="sessionId">Session Id</param>
		public SDCardExistsParam(CDICommunicationBase communication, byte sessionId)
			: base(communication)
		{
			// The session id is kept here, but this parameter's Info always uses instance 0.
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
                // Error 0x0209 becomes a normal false result, so callers get a value and not an
                // exception.
                if (ex.DeviceError == 0x0209)
                {
                    return new SDCardExistsParamValue(false);
                }

                // Any other non-zero code is thrown again with its original stack trace.
                if (ex.DeviceError != 0)
                {
                    throw;
                }

                // An exception whose DeviceError is 0 counts as success and gives a true value.
                return new SDCardExistsParamValue(true);
            }
        }

		/// <summary>
		/// Info
		/// </summary>
		protected override CDIParameterInfo Info
			=> new CDIParameterInfo
			   {
				   ArrayId = 0,
				   ParamId = 0x001B,
				   BlockId = 0x64,
				   Instance = 0
			   };

		protected override System.Type ResultType => typeof(SDCardExistsParamValue);
	}
}
