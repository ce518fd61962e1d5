namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Reports {
    using System.Runtime.Serialization;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Reports;
    using Jalvirio.Shared.Serialization;

    /// <summary>
    /// <para>Ecograph analog channel report class.</para>
    /// </summary>
    public sealed class EcographAnalogReport : RecorderAnalogReport {
        #region Constructors

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="EcographAnalogReport"/> class.</para>
        /// </summary>
        public EcographAnalogReport() {
            /* Empty */
        }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="EcographAnalogReport"/> class with a existing report
        /// object to copy.</para>
        /// </summary>
        /// <param name="orig">Original report object to copy.</param>
        private EcographAnalogReport(EcographAnalogReport orig)
            : base(orig) {
            /* Empty */
        }

        #endregion

        #region ICloneable Implementation

        /// <summary>
        /// <para>Creates a new object that is a copy of the current instance.</para>
        /// </summary>
        /// <returns>
        /// <para>A new object that is a copy of this instance.</para>
        /// </returns>
        public override object Clone() {
            return new EcographAnalogReport(this);
        }

        #endregion

        #region ISerializable Implementation

        /// <summary>
        /// <para>Writes the analog event value components to a serialization writer.</para>
        /// </summary>
        /// <param name="sw">Serialization writer.</param>
        public override void Serialize(SerializationWriter sw) {
            try {
                base.Serialize(sw);
            } catch (SerializationException) {
                /* Ignore exception */
            }
        }

        /// <summary>
        /// <para>Reads the analog event value components from a serialization reader.</para>
        /// </summary>
        /// <param name="sr">Serialization reader.</param>
        public override void Deserialize(SerializationReader sr) {
            try {
                base.Deserialize(sr);
            } catch (SerializationException) {
                /* Ignore exception */
            }
        }

        #endregion
    }
}
