namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Messages {
    using System;
    using System.Runtime.Serialization;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Messages;
    using Jalvirio.Shared.Serialization;

    /// <summary>
    /// <para>Ecograph information message class.</para>
    /// </summary>
    public sealed class EcographTextMessage : RecorderTextMessage {
        #region Constructors

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="EcographTextMessage"/> class.</para>
        /// </summary>
        public EcographTextMessage() {
            /* Empty */
        }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="EcographTextMessage"/> class with a existing message
        /// object to copy.</para>
        /// </summary>
        /// <param name="orig">Original message object to copy.</param>
        private EcographTextMessage(EcographTextMessage orig)
            : base(orig) {
            this.Reserve = orig.Reserve;
        }

        #endregion

        #region Auto-Props

        /// <summary>
        /// <para>Gets or sets free string value.</para>
        /// </summary>
        public string Reserve { get; internal set; }

        #endregion

        #region ICloneable Implementation

        /// <summary>
        /// <para>Creates a new object that is a copy of the current instance.</para>
        /// </summary>
        /// <returns>
        /// <para>A new object that is a copy of this instance.</para>
        /// </returns>
        public override object Clone() {
            return new EcographTextMessage(this);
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
                sw.Write(this.Reserve);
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
                this.Reserve = sr.ReadString();
            } catch (SerializationException) {
                /* Ignore exception */
            }
        }

        #endregion
    }
}
