namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Channels {
    using System;
    using System.Runtime.Serialization;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
    using Jalvirio.Shared.Serialization;

    /// <summary>
    /// <para>Memograph-S digital channel class.</para>
    /// </summary>
    public sealed class MemographSDigitalChannel : RecorderDigitalChannel {
        #region Constructors

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="MemographSDigitalChannel"/> class.</para>
        /// </summary>
        public MemographSDigitalChannel() {
        }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="MemographSDigitalChannel"/> class with a existing
        /// channel object to copy.</para>
        /// </summary>
        /// <param name="orig">Original channel object to copy.</param>
        private MemographSDigitalChannel(MemographSDigitalChannel orig)
            : base(orig) {
            this.Typ = orig.Typ;
            this.ControlFunction = orig.ControlFunction;
            this.Message_0_1 = orig.Message_0_1;
            this.Message_1_0 = orig.Message_1_0;
            this.CommitMessage = orig.CommitMessage;
            this.PulseFactor = orig.PulseFactor;
            if ((orig.DummyB != null) && (orig.DummyB.Length > 1)) {
                this.DummyB = new byte[orig.DummyB.Length];
                Array.Copy(orig.DummyB, this.DummyB, orig.DummyB.Length);
            } else {
                this.DummyB = new byte[0];
            }
        }

        #endregion

        #region Auto-Props

        /// <summary>
        /// <para>Gets or sets a type code(8 = Alarm as impulse counter).</para>
        /// </summary>
        public ushort Typ { get; internal set; }

        /// <summary>
        /// <para>Gets or sets the control function of the digital channel.</para>
        /// </summary>
        public ushort ControlFunction { get; internal set; }

        /// <summary>
        /// <para>Gets or sets a pulse factor (Impuls factor, Puls = ±1).</para>
        /// </summary>
        public short PulseFactor { get; internal set; }

        /// <summary>
        /// <para>Gets or sets a 0/1 Message.</para>
        /// </summary>
        public ushort Message_0_1 { get; internal set; }

        /// <summary>
        /// <para>Gets or sets a 1/0 Message.</para>
        /// </summary>
        public ushort Message_1_0 { get; internal set; }

        /// <summary>
        /// <para>Gets or sets a commit message.</para>
        /// </summary>
        public short CommitMessage { get; internal set; }

        /// <summary>
        /// <para>Gets or sets an array of byte dummy values.</para>
        /// </summary>
        public byte[] DummyB { get; internal set; }
        #endregion

        #region ICloneable Implementation

        /// <summary>
        /// <para>Creates a new object that is a copy of the current instance.</para>
        /// </summary>
        /// <returns>
        /// <para>A new object that is a copy of this instance.</para>
        /// </returns>
        public override object Clone() {
            return new MemographSDigitalChannel(this);
        }

        #endregion

        #region ISerializable Implementation

        /// <summary>
        /// <para>Writes the digital channel components to a serialization writer.</para>
        /// </summary>
        /// <param name="sw">Serialization writer.</param>
        public override void Serialize(SerializationWriter sw) {
            try {
                base.Serialize(sw);
                sw.Write(this.Typ);
                sw.Write(this.ControlFunction);
                sw.Write(this.Message_0_1);
                sw.Write(this.Message_1_0);
                sw.Write(this.CommitMessage);
                sw.Write(this.PulseFactor);
                sw.Write(this.DummyB);
            } catch (SerializationException) {
                /* Ignore exception */
            }
        }

        /// <summary>
        /// <para>Reads the digital channel components from a serialization reader.</para>
        /// </summary>
        /// <param name="sr">Serialization reader.</param>
        public override void Deserialize(SerializationReader sr) {
            try {
                base.Deserialize(sr);
                this.Typ = sr.ReadUInt16();
                this.ControlFunction = sr.ReadUInt16();
                this.Message_0_1 = sr.ReadUInt16();
                this.Message_1_0 = sr.ReadUInt16();
                this.CommitMessage = sr.ReadInt16();
                this.PulseFactor = sr.ReadInt16();
                this.DummyB = sr.ReadByteArray();
            } catch (SerializationException) {
                /* Ignore exception */
            }
        }

        #endregion
    }
}
