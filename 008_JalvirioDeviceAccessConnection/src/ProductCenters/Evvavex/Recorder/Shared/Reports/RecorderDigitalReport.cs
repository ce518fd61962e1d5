/*
 * Adds a total counter and limit and mode keys to DeviceDigitalReportBase, as an abstract base for
 * concrete recorder digital reports. Subclasses clone through the protected copy constructor.
 * Serialize appends TotalCounter as a double, then Limit and Mode as ints, after the base data,
 * and Deserialize reads them back in that order. A subclass that calls the base first places its
 * own fields after these three in the stream. A SerializationException is caught and dropped, so
 * fields after a failed read keep their prior values.
 */
using Jalvirio.DeviceAccess.Connection.Shared.Reports;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports
{
    /// <summary>
    /// RecorderDigitalReport
    /// </summary>
    public abstract class RecorderDigitalReport : DeviceDigitalReportBase
    {
        /// <summary>
        /// 
        /// </summary>
        public double TotalCounter { get; internal set; }

        /// <summary>
        /// 
        /// </summary>
        public RecorderDataBlockBase.ValueLimitKeys Limit { get; internal set; }

        /// <summary>
        /// 
        /// </summary>
        public RecorderDataBlockBase.ValueModeKeys Mode { get; internal set; }

        /// <summary>
        /// 
        /// </summary>
        protected RecorderDigitalReport() : base() { }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="orig"></param>
        protected RecorderDigitalReport(RecorderDigitalReport orig)
            : base(orig)
        {
            // The base has already copied its own data. These three values are the only ones this
            // level adds to a clone.
            TotalCounter = orig.TotalCounter;
            Limit = orig.Limit;
            Mode = orig.Mode;
        }

        /// <summary>
        /// 
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, TotalCounter: {1}, Limit: {2}, Mode: {3}", base.ToString(), TotalCounter, Limit, Mode);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sw"></param>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(TotalCounter);
                // The enums are stored as their int values, so renumbering a member of either enum
                // changes how earlier stored data is read.
                sw.Write((int)Limit);
                sw.Write((int)Mode);
            }
            catch (System.Runtime.Serialization.SerializationException) { }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sr"></param>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
                TotalCounter = sr.ReadDouble();
                // The casts accept any int. A number with no matching enum member is kept as that
                // raw value.
                Limit = (RecorderDataBlockBase.ValueLimitKeys)sr.ReadInt32();
                Mode = (RecorderDataBlockBase.ValueModeKeys)sr.ReadInt32();
            }
            catch (System.Runtime.Serialization.SerializationException) { }
        }
    }
}
