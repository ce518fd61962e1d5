/*
 * Specializes DataManagerAnalogReportBase without adding fields, so construction, copying and
 * serialization all defer to the base class. Clone goes through the private copy constructor so
 * the copy keeps this sealed type. Serialize and Deserialize forward to the base but catch any
 * SerializationException it raises.
 */
using System.Runtime.Serialization;
using Jalvirio.Shared.Serialization;


using Jalvirio.DeviceAccess.Connection.Shared.Messages;
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports;
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Connection.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Reports
{
    /// <summary>
    /// Implements a reading of <see cref="DataManager"/>
    /// </summary>
    public sealed class DataManagerCompactAnalogReport : DataManagerAnalogReportBase
    {
        public DataManagerCompactAnalogReport()
        { }

        /// <summary>
        /// Reached only through Clone; the body is empty, so whatever is copied from orig is copied
        /// by the base constructor.
        /// </summary>
        private DataManagerCompactAnalogReport(DataManagerCompactAnalogReport orig)
            : base(orig)
        { }

        public override object Clone()
        {
            return new DataManagerCompactAnalogReport(this);
        }

        public override void Serialize(Jalvirio.Shared.Serialization.SerializationWriter sw)
        {
            // A SerializationException from the base is discarded, so the call returns normally
            // even if the base stopped partway through writing.
            try
            {
                base.Serialize(sw);
            }
            catch (SerializationException)
            {
            }
        }
        public override void Deserialize(Jalvirio.Shared.Serialization.SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
            }
            catch (SerializationException)
            {
            }
        }
    }
}
