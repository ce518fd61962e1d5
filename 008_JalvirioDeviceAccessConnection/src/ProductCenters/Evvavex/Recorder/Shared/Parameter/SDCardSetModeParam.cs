using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
    /// <summary>
    /// SDCardSetMode parameter
    /// </summary>
    internal class SDCardSetModeParam : ParamBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="communication">Communication</param>
        /// <param name="sessionId">Session Id</param>
        /// <param name="fileMode">Operation Mode</param>
        public SDCardSetModeParam(CDICommunicationBase communication, byte sessionId, SDCardFileMode fileMode)
            : base(communication)
        {
            SessionId = sessionId;
            FileMode = fileMode;
        }

        /// <summary>
        /// SDCard Operation Mode
        /// </summary>
        public enum SDCardFileMode
        {
            None = -1,
            Dat = 0,
            Csv = 1,
            All = 2
        };

        /// <summary>
        /// Session Identifier
        /// </summary>
        byte SessionId { get; set; }

        /// <summary>
        /// Operation Mode
        /// </summary>
        SDCardFileMode FileMode { get; set; }

        /// <summary>
        /// Info
        /// </summary>
        protected override CDIParameterInfo Info
            => new CDIParameterInfo
            {
                ArrayId = 0,
                ParamId = 28,
                BlockId = 100,
                Instance = SessionId
            };

        /// <summary>
        /// Data to send
        /// </summary>
        protected override byte[] SendData => System.BitConverter.GetBytes((int) FileMode);
    }
}
