/*
 * Extends RecorderAnalogReport without adding state. Its fields and wire format come entirely from
 * that base. Clone still returns a MemographM_RSG45AnalogReport, so the concrete type is kept
 * through copying.
 */
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM_RSG45.Reports
{
    #region MemographM_RSG45AnalogReportClass

    public sealed class MemographM_RSG45AnalogReport : RecorderAnalogReport
    {
        #region Constructor

        public MemographM_RSG45AnalogReport()
        {
        }

        private MemographM_RSG45AnalogReport(MemographM_RSG45AnalogReport orig)
            : base(orig)
        {
        }

        #endregion

        #region DataTransfer

        public override object Clone()
        {
            return new MemographM_RSG45AnalogReport(this);
        }

        /// <summary>
        /// Writes only what RecorderAnalogReport and its bases write. No MemographM_RSG45-specific
        /// data follows.
        /// </summary>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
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
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        #endregion
    }

    #endregion
}
