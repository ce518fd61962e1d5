using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Reports
{
    /// <summary>
    /// Memograph S DigitalReport.
    /// </summary>
    public sealed class MemographSDigitalReport : RecorderDigitalReport
    {
        #region Construction / Destruction

        /// <summary>Initializes a new instance of the <see cref="MemographSDigitalReport"/> class.</summary>
        public MemographSDigitalReport()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="MemographSDigitalReport"/> class.</summary>
        /// <param name="orig">The original.</param>
        private MemographSDigitalReport(MemographSDigitalReport orig)
            : base(orig)
        {
        }

        #endregion
        #region Public Methods

        /// <summary>Clones this instance.</summary>
        public override object Clone()
        {
            return new MemographSDigitalReport(this);
        }

        /// <summary>Serializes the specified SerializationWriter.</summary>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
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
            }
            catch (SerializationException)
            {
            }
        }
        #endregion
    } // of class MemographSDigitalReport

} // of namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Reports
