/*
 * Extends the channel report with a numeric Counter. Copying, printing and serializing handle it
 * after the channel fields, in the same parent-first order the rest of the report hierarchy uses.
 */
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Reports
{
    #region DeviceDigitalReportBaseClass

    public abstract class DeviceDigitalReportBase : DeviceChannelReportBase, IDeviceDigitalReport
    {
        #region Constructor

        protected DeviceDigitalReportBase()
        {
        }

        protected DeviceDigitalReportBase(DeviceDigitalReportBase orig)
            : base(orig)
        {
            Counter = orig.Counter;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Held as a double rather than an integer type, and written and read back as a double.
        /// </summary>
        public double Counter { get; internal set; }

        #endregion

        #region DataTransfer

        public override string ToString()
        {
            return string.Format("{0}, Counter: {1}", base.ToString(), Counter);
        }

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                // Counter follows the channel fields in the stream. Deserialize reads it back at
                // the same position with ReadDouble.
                sw.Write(Counter);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        public override void Deserialize(SerializationReader sr)
        {
            // If the base read or ReadDouble throws a SerializationException, it is dropped and
            // Counter keeps its previous value.
            try
            {
                base.Deserialize(sr);
                Counter = sr.ReadDouble();
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
            }
        }

        #endregion
    }

    #endregion
}
