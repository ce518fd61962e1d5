/*
 * Parses the recorder's time reply, ASCII text in TimeSyncParam.TimeFormat, into Time. Initialize
 * rejects replies that are too short and parses the rest with ParseExact, setting IsValid only
 * after that succeeds. Clone copies Time through the private constructor.
 */
using System;
using System.Globalization;
using System.Text;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
    /// <summary>
    /// Result of the <see href="TimeSyncParam">RSER Time sync command.</see>
    /// </summary>
    internal sealed class TimeSyncParamValue : ParamValueBase
    {
        #region constructors
        /// <summary>
        /// Create a new TimeSyncParamValue instance
        /// </summary>
        /// <param name="result">Result</param>
        public TimeSyncParamValue(byte[] result)
            : base(result)
        {
            Initialize();
        }

        private TimeSyncParamValue(TimeSyncParamValue orig)
            : base(orig)
        {
            this.Time = orig.Time;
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
                // TimeFormat is 14 characters long, so a reply of 13 bytes or fewer is rejected
                // before parsing. Time then keeps its default value.
                if (Result == null || Result.Length <= 13)
                {
                    Logger.Error("TimeSyncParamValue.Initialize Unknown Value.");
                    return;
                }
                String str = Encoding.ASCII.GetString(Result);
                // ParseExact requires the whole string to match the format, so a reply longer than
                // 14 bytes throws. The exception is caught below and marks the value invalid. The
                // invariant culture keeps parsing independent of the machine's regional settings.
                Time = DateTime.ParseExact(str, TimeSyncParam.TimeFormat, CultureInfo.InvariantCulture);
                IsValid = true;
            }
            catch (Exception ex)
            {
                IsValid = false;
                Logger.Error("TimeSyncParamValue Error. Message: ", ex.Message);
            }
        }
        #endregion

        #region interface
        public DateTime Time
        {
            get;
            private set;
        }
        #endregion

        public override object Clone()
        {
            return new TimeSyncParamValue(this);
        }
    }
}
