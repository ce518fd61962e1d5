namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Channels {
    using System.Runtime.Serialization;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
    using Jalvirio.Shared.Serialization;

    /// <summary>
    /// <para>Memograph-S analog value class.</para>
    /// </summary>
    public sealed class MemographSAnalogValue : RecorderAnalogValue {
        #region Constructors

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="MemographSAnalogValue"/> class.</para>
        /// </summary>
        public MemographSAnalogValue() {
        }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="MemographSAnalogValue"/> class with a existing value
        /// object to copy.</para>
        /// </summary>
        /// <param name="orig">Original value object to copy.</param>
        private MemographSAnalogValue(MemographSAnalogValue orig)
            : base(orig) {
            this.IsHighSpeed = orig.IsHighSpeed;
        }

        #endregion

        #region Auto-Props

        /// <summary>
        /// <para>Gets or sets a flag that contains a valid value of the active memograph.</para>
        /// </summary>
        public bool IsHighSpeed {
            get; internal set;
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
            return new MemographSAnalogValue(this);
        }

        #endregion

        #region Public Members

        /// <summary>
        /// <para>Returns the string representation of this memograph analog channel value.</para>
        /// </summary>
        /// <returns>
        /// <para>String representation of this memograph analog channel value.</para>
        /// </returns>
        public override string ToString() {
            return string.Format("{0}, IsHighSpeed: {1}", base.ToString(), this.IsHighSpeed);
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
                sw.Write(this.IsHighSpeed);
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
                this.IsHighSpeed = sr.ReadBoolean();
            } catch (SerializationException) {
                /* Ignore exception */
            }
        }

        #endregion
    }
}
