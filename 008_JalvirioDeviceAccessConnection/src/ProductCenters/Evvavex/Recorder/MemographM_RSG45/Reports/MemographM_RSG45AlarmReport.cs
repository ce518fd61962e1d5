/*
 * Extends DeviceChannelReportBase with two ulong counts, LimitFailureCount and
 * LimitFailureTimeSpan. Serialize appends them after the base data, and Deserialize reads them
 * back in the same order. Clone uses the private copy constructor, which copies the base part and
 * then both counts.
 */
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Reports
{
    #region MemographM_RSG45AlarmReportClass

    public sealed class MemographM_RSG45AlarmReport : DeviceChannelReportBase
    {
        #region Constructor

        public MemographM_RSG45AlarmReport()
        {
        }

        private MemographM_RSG45AlarmReport(MemographM_RSG45AlarmReport orig)
            : base(orig)
        {
            LimitFailureCount = orig.LimitFailureCount;
            LimitFailureTimeSpan = orig.LimitFailureTimeSpan;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setters are internal, so only this assembly fills these counts. Outside code can
        /// only read them.
        /// </summary>
        public ulong LimitFailureCount { get; internal set; }
        public ulong LimitFailureTimeSpan { get; internal set; }

        #endregion

        #region DataTransfer

        public override object Clone()
        {
            return new MemographM_RSG45AlarmReport(this);
        }

        public override string ToString()
        {
            return string.Format("{0}, LimitFailureCount: {1}, LimitFailureTimeSpan: {2}",
                base.ToString(), LimitFailureCount, LimitFailureTimeSpan);
        }

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);

                // The count is written before the span. Both are 8-byte ulongs, so swapping the
                // order in only one of the two methods would exchange the values without any
                // error.
                sw.Write(LimitFailureCount);
                sw.Write(LimitFailureTimeSpan);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);

                LimitFailureCount = sr.ReadUInt64();
                LimitFailureTimeSpan = sr.ReadUInt64();
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        #endregion
    }

    #endregion
}
