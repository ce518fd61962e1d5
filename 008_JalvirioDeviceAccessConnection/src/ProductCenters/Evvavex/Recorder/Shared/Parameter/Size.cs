using System;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
    /// <summary>
    /// Size parameter
    /// </summary>
    internal sealed class SizeParam : ParamBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="comm">Communication</param>
        /// <param name="sessionId">sessionId</param>
        public SizeParam(CDICommunicationBase comm, byte sessionId)
            : base(comm)
        {
            SessionId = sessionId;
        }

        /// <summary>
        /// SessionId
        /// </summary>
        byte SessionId { get; set; }

        /// <summary>
        /// File Nr
        /// </summary>
        public byte FileNr { get; set; }

        /// <summary>
        /// File Pos
        /// </summary>
        public byte FilePos { get; set; }

        /// <summary>
        /// Info
        /// </summary>
        protected override CDIParameterInfo Info
            => new CDIParameterInfo
            {
                ArrayId = 0,
                BlockId = 0x64,
                Instance = SessionId,
                ParamId = 0x0007
            };

        /// <summary>
        /// Result type
        /// </summary>
        protected override System.Type ResultType => typeof(SizeParamValue);
    }

    /// <summary>
    /// Size result
    /// </summary>
    internal sealed class SizeParamValue : ParamValueBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="result">Result</param>
        public SizeParamValue(byte[] result)
            : base(result)
        {
            Initialize();
        }

        private SizeParamValue(SizeParamValue orig) : base(orig)
        {
            Size = orig.Size;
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
                    IsValid = false;
                    Logger.Error("SizeCmdValue.Initialize Unknown Value.");
                    return;
                }

                Size = BitConverter.ToUInt32(Result, 0);

                IsValid = true;
            }
            catch (Exception e)
            {
                IsValid = false;
                Logger.Error("SizeCmdValue Error. Message: ", e.Message);
            }
        }

        /// <summary>
        /// File size
        /// </summary>
        public uint Size { get; private set; }

        /// <summary>
        /// Creates a new Object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            return new SizeParamValue(this);
        }
    }
}
