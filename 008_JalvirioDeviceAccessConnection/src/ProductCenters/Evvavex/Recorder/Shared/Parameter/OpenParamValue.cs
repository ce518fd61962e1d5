/*
 * Extracts the recorder session id from the reply to an open request. The byte constructor takes
 * the first reply byte as SessionId. The bool constructor builds a value from an empty reply and
 * sets SessionId to -1 when the session is not usable. IsSessionValid derives validity from
 * SessionId alone, and Clone copies it through the private constructor.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
    /// <summary>
    /// Result of the <see href="OpenParam">Open command.</see>
    /// </summary>
    internal sealed class OpenParamValue : ParamValueBase
    {
        #region constructors
        /// <summary>
        /// Create a new OpenParamValue instance
        /// </summary>
        /// <param name="result">Result</param>
        public OpenParamValue(byte[] result)
            : base(result)
        {
            Initialize();
        }

        public OpenParamValue(bool isSessionIdValid)
            : base(new byte[] { })
        {
            if (!isSessionIdValid)
            {
                this.SessionId = -1;
            }
        }

        private OpenParamValue(OpenParamValue orig)
            : base(orig)
        {
            this.SessionId = orig.SessionId;
        }
        #endregion

        #region local methods
        /// <summary>
        /// Initialize the instance
        /// </summary>
        private void Initialize()
        {
            try
            {
                // A null or empty reply is logged and leaves SessionId at 0 and IsValid unchanged.
                if (Result == null || Result.Length <= 0)
                {
                    Logger.Error("OpenCmdValue.Initialize Unknown Value.");
                    return;
                }
                // Only the first byte is used, so SessionId ranges from 0 to 255; reply bytes {5,
                // 7} give SessionId 5.
                SessionId = Result[0];
                IsValid = true;
            }
            catch (Exception ex)
            {
                IsValid = false;
                Logger.Error("OpenCmdValue Error. Message: ", ex.Message);
            }
        }
        #endregion

        #region interface

        /// <summary>
        /// Gets the recorder SessionID.
        /// </summary>
        public int SessionId
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets if the session is not in use.
        /// </summary>
        public bool IsSessionValid
        {
            get
            {
                // Both 0 and the -1 set by the bool constructor count as invalid, while a
                // SessionId of 5 counts as valid.
                return SessionId > 0;
            }
        }
        #endregion

        public override object Clone()
        {
            return new OpenParamValue(this);
        }
    }
}
