using System;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
    /// <summary>
    /// FileNr parameter
    /// </summary>
    internal sealed class FileNrParam : ParamBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="comm">Communication</param>
        /// <param name="sessionId">sessionId</param>
        public FileNrParam(CDICommunicationBase comm, byte sessionId)
            : base(comm)
        {
            SessionId = sessionId;
        }

        /// <summary>
        /// SessionId
        /// </summary>
        byte SessionId { get; set; }

        /// <summary>
        /// FileNr
        /// </summary>
        public uint FileNr { get; set; }

        /// <summary>
        /// Info
        /// </summary>
        protected override CDIParameterInfo Info
            => new CDIParameterInfo
            {
                ArrayId = 0,
                BlockId = 0x64,
                Instance = SessionId,
                ParamId = 0x0003
            };

        /// <summary>
        /// Data to send
        /// </summary>
        protected override byte[] SendData => BitConverter.GetBytes(FileNr);

        /// <summary>
        /// Result type
        /// </summary>
        protected override System.Type ResultType => typeof(FileNrParamValue);
    }

    /// <summary>
    /// FileNr result
    /// </summary>
    internal sealed class FileNrParamValue : ParamValueBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="result">Result</param>
        public FileNrParamValue(byte[] result)
            : base(result)
        {
            Initialize();
        }

        private FileNrParamValue(FileNrParamValue orig) : base(orig)
        {
            Number = orig.Number;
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
                    Logger.Error("FileNrParamValue.Initialize Unknown Value.");
                    return;
                }

                Number = BitConverter.ToUInt32(Result, 0);

                IsValid = true;
            }
            catch (Exception e)
            {
                IsValid = false;
                Logger.Error("FileNrParamValue Error. Message: ", e.Message);
            }
        }

        /// <summary>
        /// File number
        /// </summary>
        public uint Number { get; private set; }

        /// <summary>
        /// Creates a new Object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            return new FileNrParamValue(this);
        }
    }
}
