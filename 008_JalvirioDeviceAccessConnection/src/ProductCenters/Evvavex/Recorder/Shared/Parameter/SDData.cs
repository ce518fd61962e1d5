/*
 * Reads SD data one packet at a time for a session. Block 0x64 and parameter 0x001A are fixed, the
 * session id is the instance, and a counter is the array id. Info is built again on every access,
 * so each read asks for the current packet number. The counter moves on only after a successful
 * read. Device error 0x0204 returns a false DataParamValue, and other errors are thrown.
 */
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
	/// <summary>
	/// Data Cmd
	/// </summary>
	internal sealed class SDDataParam : ParamBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="comm">comm</param>
		/// <param name="sessionId">sessionId</param>
		public SDDataParam(CDICommunicationBase comm, byte sessionId)
			: base(comm)
		{
			SessionId = sessionId;
			// The counter starts at 0, so the first read asks for array id 0.
			PacketNr = 0;
		}

		/// <summary>
		/// SessionId
		/// </summary>
		byte SessionId { get; set; }

		/// <summary>
		/// PacketNr
		/// </summary>
		byte PacketNr { get; set; }

		/// <summary>
        /// Do read parameter
        /// </summary>
        /// <returns>Parameter value</returns>
        protected override ParamValueBase DoReadParameter()
        {
            try
            {
                var result = base.DoReadParameter();
                // The counter goes up only after the base read succeeds, so a failed read asks for
                // the same packet next time. After three good reads it is 3; as a byte in the
                // default unchecked context, the 256th increment wraps it back to 0.
                PacketNr++;

                return result;
            }
            catch (DeviceCommunicationException ex)
            {
                // Error 0x0204 returns a false value and leaves PacketNr where it was.
                if (ex.DeviceError == 0x0204)
                {
                    return new DataParamValue(false);
                }

                // Other errors are thrown again, and PacketNr is not advanced.
                throw;
            }
        }

		/// <summary>
		/// Info
		/// </summary>
		protected override CDIParameterInfo Info
			=> new CDIParameterInfo
			   {
				   ArrayId = PacketNr,
				   BlockId = 0x64,
				   Instance = SessionId,
				   ParamId = 0x001A
			   };

		protected override System.Type ResultType => typeof(DataParamValue);
	}
}
