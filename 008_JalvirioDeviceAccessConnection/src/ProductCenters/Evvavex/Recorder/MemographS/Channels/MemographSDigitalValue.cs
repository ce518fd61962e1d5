namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Channels {
    using System.Runtime.Serialization;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
    using Jalvirio.Shared.Serialization;

    /// <summary>
    /// <para>Memograph-S digital value class.</para>
    /// </summary>
    public sealed class MemographSDigitalValue : RecorderDigitalValue {
        #region Constructors

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="MemographSDigitalValue"/> class.</para>
        /// </summary>
        public MemographSDigitalValue() {
        }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="MemographSDigitalValue"/> class with a existing
        /// value object to copy.</para>
        /// </summary>
        /// <param name="orig">Original value object to copy.</param>
        private MemographSDigitalValue(MemographSDigitalValue orig)
            : base(orig) {
            this.IsHighSpeed = orig.IsHighSpeed;
        }
        #endregion

        #region Auto-Props

        /// <summary>
        /// <para>Gets or sets a flag that contains a valid value of the active memograph.</para>
        /// </summary>
        public bool IsHighSpeed { get; internal set; }

        #endregion

        #region IClonable Implementation

        /// <summary>
        /// <para>Creates a new object that is a copy of the current instance.</para>
        /// </summary>
        /// <returns>
        /// <para>A new object that is a copy of this instance.</para>
        /// </returns>
        public override object Clone() {
            return new MemographSDigitalValue(this);
        }

        #endregion

        #region Public Members

        /// <summary>
        /// <para>Returns the string representation of this Memograph-S digital channel value.</para>
        /// </summary>
        /// <returns>
        /// <para>String representation of this Memograph-S digital channel value.</para>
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
