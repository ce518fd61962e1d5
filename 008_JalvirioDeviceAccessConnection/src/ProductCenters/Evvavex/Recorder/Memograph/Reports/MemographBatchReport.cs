using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Reports
{
    /// <summary>
    /// Memograph BatchReport.
    /// </summary>
    public sealed class MemographBatchReport : DeviceBatchReportBase
    {
        #region Construction / Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="MemographBatchReport"/> class.
        /// </summary>
        public MemographBatchReport()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="MemographBatchReport"/> class.</summary>	
        /// <param name="orig">The orig.</param>
        private MemographBatchReport(MemographBatchReport orig)
            : base(orig)
        {
            Dummy = orig.Dummy;
        }

        #endregion Construction / Destruction
        #region Public Interface

        /// <summary>Dummy.</summary>
        public string Dummy { get; internal set; }

        /// <summary>The status.</summary>
        internal byte Status { get; set; }

        #endregion // Public Interface
        #region Interface member functions

        /// <summary>Clones this instance.</summary>
        public override object Clone()
        {
            return new MemographBatchReport(this);
        }
        #endregion
        #region Overrides

        /// <summary>Serializes the specified SerializationWriter.</summary>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(Dummy);
            }
            catch (SerializationException)
            {
            }
        }

        /// <summary>Deserializes the specified SerializationReader.</summary>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
                Dummy = sr.ReadString();
            }
            catch (SerializationException)
            {
            }
        }

        #endregion
    } // of class MemographBatchReport

} // of namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Reports
