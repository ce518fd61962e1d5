using System;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
    /// <summary>
    /// FilePos parameter
    /// </summary>
    internal sealed class FilePosParam : ParamBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="comm">Communication</param>
        /// <param name="sessionId">sessionId</param>
        public FilePosParam(CDICommunicationBase comm, byte sessionId)
            : base(comm)
        {
            SessionId = sessionId;
        }

        /// <summary>
        /// SessionId
        /// </summary>
        byte SessionId { get; set; }

        /// <summary>
        /// FilePos
        /// </summary>
        public uint FilePos { get; set; }

        /// <summary>
        /// Info
        /// </summary>
        protected override CDIParameterInfo Info
            => new CDIParameterInfo
            {
                ArrayId = 0,
                BlockId = 0x64,
                Instance = SessionId,
                ParamId = 0x0004
            };

        /// <summary>
        /// Data to send
        /// </summary>
        protected override byte[] SendData => BitConverter.GetBytes(FilePos);

        /// <summary>
        /// Result type
        /// </summary>
        protected override System.Type ResultType => typeof(FilePosParamValue);
    }

    /// <summary>
    /// FilePos result
    /// </summary>
    internal sealed class FilePosParamValue : ParamValueBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="result">Result</param>
        public FilePosParamValue(byte[] result)
            : base(result)
        {
            Initialize();
        }

        private FilePosParamValue(FilePosParamValue orig) : base(orig)
        {
            Position = orig.Position;
        }

        /// <summary>
        /// Parse result to known properties
        /// </summary>
        private void Initialize()
        {
            try
            {
                if (Result == null || Result.Length <= 3)
                {
                    Logger.Error("SizeCmdValue.Initialize Unknown Value.");
                    return;
                }

                Position = BitConverter.ToUInt32(Result, 0);

                IsValid = true;
            }
            catch (Exception e)
            {
                IsValid = false;
                Logger.Error("SizeCmdValue Error. Message: ", e.Message);
            }
        }

        /// <summary>
        /// Actual file position
        /// </summary>
        public uint Position { get; private set; }

        /// <summary>
        /// Creates a new Object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            return new FilePosParamValue(this);
        }
    }
}
