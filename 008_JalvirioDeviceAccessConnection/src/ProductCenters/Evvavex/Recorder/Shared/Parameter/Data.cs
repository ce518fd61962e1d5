using System;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
    /// <summary>
    /// Data Cmd
    /// </summary>
    internal sealed class DataParam : ParamBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="comm">comm</param>
        /// <param name="sessionId">sessionId</param>
        public DataParam(CDICommunicationBase comm, byte sessionId)
            : base(comm)
        {
            SessionId = sessionId;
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
                PacketNr++;

                return result;
            }
            catch (DeviceCommunicationException ex)
            {
                if (ex.DeviceError == 0x0204)
                {
                    return new DataParamValue(false);
                }

                if (ex.CommError == 0x10000001 || ex.CommError == 0x10000000)
                {
                    return new DataParamValue(false, true, true);
                }

                return new DataParamValue(false, true);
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
                ParamId = 0x0005
            };

        protected override System.Type ResultType => typeof(DataParamValue);
    }

    /// <summary>
    /// Data result
    /// </summary>
    internal sealed class DataParamValue : ParamValueBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="result">Result</param>
        public DataParamValue(byte[] result)
            : base(result)
        {
            Initialize();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="existMore">Another paket exist.</param>
        public DataParamValue(bool existMore)
            : this(existMore, false)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="existMore">Another paket exist.</param>
        /// <param name="isErrorOccurred">An error has occurred.</param>
        public DataParamValue(bool existMore, bool isErrorOccurred)
            : this(existMore, isErrorOccurred, false)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="existMore">Another paket exist.</param>
        /// <param name="isErrorOccurred">An error has occurred.</param>
        /// <param name="isConnectionBroken">Connection broken</param>
        public DataParamValue(bool existMore, bool isErrorOccurred, bool isConnectionBroken)
            : base(new byte[0])
        {
            IsValid = true;
            Data = Result;
            ExistsMore = existMore;
            IsErrorOccurred = isErrorOccurred;
            IsConnectionBroken = isConnectionBroken;
        }

        private DataParamValue(DataParamValue orig) : base(orig)
        {
            IsErrorOccurred = orig.IsErrorOccurred;
            IsConnectionBroken = orig.IsConnectionBroken;
            ExistsMore = orig.ExistsMore;

            if (orig.Data != null)
            {
                Data = new byte[orig.Data.Length];
                orig.Data.CopyTo(Data, 0);
            }
        }

        /// <summary>
        /// Parse result to known properties
        /// </summary>
        private void Initialize()
        {
            try
            {
                IsErrorOccurred = false;
                IsConnectionBroken = false;

                if (Result == null || Result.Length <= 0)
                {
                    ExistsMore = false;
                    return;
                }

                ExistsMore = true;
                Data = Result;

                IsValid = true;
            }
            catch (System.Exception e)
            {
                IsValid = false;
                Logger.Error("DataParamValue Error. Message: ", e.Message);
            }
        }

        /// <summary>
        /// Result
        /// </summary>
        public byte[] Data { get; private set; }

        /// <summary>
        /// Another paket exist
        /// </summary>
        public bool ExistsMore { get; private set; }

        /// <summary>
        /// Previous action because of an error stopped
        /// </summary>
        public bool IsErrorOccurred { get; private set; }

        /// <summary>
        /// Connection was broken during communication
        /// </summary>
        public bool IsConnectionBroken { get; private set; }

        /// <summary>
        /// Creates a new Object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            return new DataParamValue(this);
        }
    }
}
