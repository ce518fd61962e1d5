/*
 * Parameter that closes a session: Info addresses a fixed block and parameter with the session id
 * as instance, and SendData carries the same id.
 */
using System;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
    /// <summary>
    /// Close session.
    /// </summary>
    internal class CloseParam : ParamBase
    {
        #region constructor
        /// <summary>
        /// Initializes a new instance of the CloseParam class.
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="communication"></param>
        public CloseParam(byte sessionId, CDICommunicationBase communication)
            : base(communication)
        {
            this.SessionId = sessionId;
        }
        #endregion

        #region properties

        protected override CDIParameterInfo Info
        {
            get
            {
                // Built on every read from the current SessionId, so changing the property after
                // construction also changes the instance addressed.
                return new CDIParameterInfo() { ArrayId = 0x00, BlockId = (ushort)0x0064, Instance = SessionId, ParamId = (ushort)0x0006 };
            }
        }

        public byte SessionId { set; get; }

        protected override Byte[] SendData
        {
            get
            {
                // The byte is widened to Int16 and encoded in machine byte order, giving two
                // bytes; on a little-endian machine id 5 becomes 05 00.
                return BitConverter.GetBytes((Int16)SessionId);
            } 
        }
        #endregion
    }
}
