namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographS.Channels {
    using System;
    using System.Runtime.Serialization;
    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
    using Jalvirio.Shared.Serialization;

    /// <summary>
    /// <para>Memograph-S math channel class.</para>
    /// </summary>
    /// <remarks>
    /// <para>The properties of the math channel are equal with the analog channel.
    /// The descriptions are taken over from <see cref="MemographSAnalogChannel"/>.</para>
    /// </remarks>
    public sealed class MemographSMathChannel : RecorderMathChannel {
        #region Constructors

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="MemographSMathChannel"/> class.</para>
        /// </summary>
        public MemographSMathChannel() {
        }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="MemographSMathChannel"/> class with a existing
        /// channel object to copy.</para>
        /// </summary>
        /// <param name="orig">Original channel object to copy.</param>
        private MemographSMathChannel(MemographSMathChannel orig)
            : base(orig) {
            this.ReferenzTemp = orig.ReferenzTemp;
            this.LowerScale = orig.LowerScale;
            this.UpperScale = orig.UpperScale;
            this.FilterTime = orig.FilterTime;
            this.Integration = orig.Integration;
            this.Resolution = orig.Resolution;
            this.Diff = orig.Diff;
            if ((orig.DummyS != null) && (orig.DummyS.Length > 1)) {
                this.DummyS = new byte[orig.DummyS.Length];
                Array.Copy(orig.DummyS, this.DummyS, orig.DummyS.Length);
            } else {
                this.DummyS = new byte[0];
            }
        }

        #endregion

        #region Auto-Props

        /// <summary>
        /// <para>Gets or sets a reference temperature.</para>
        /// </summary>
        public ushort ReferenzTemp { get; internal set; }

        /// <summary>
        /// <para>Gets or sets the lower scale of the channel.</para>
        /// </summary>
        public float LowerScale { get; internal set; }

        /// <summary>
        /// <para>Gets or sets the upper scale of the channel.</para>
        /// </summary>
        public float UpperScale { get; internal set; }

        /// <summary>
        /// <para>Gets or sets the filter time in increments of 0.4s. If FF hex a user setting is easy.</para>
        /// </summary>
        public uint FilterTime { get; internal set; }

        /// <summary>
        /// <para>Gets or sets a flag which sets the integration type of the channel: mean value, sum, ...
        /// (not used).</para>
        /// </summary>
        public ushort Integration { get; internal set; }

        /// <summary>
        /// <para>Gets or sets the resolution of the channel (currently only 0).</para>
        /// </summary>
        public ushort Resolution { get; internal set; }

        /// <summary>
        /// <para>Gets or sets a D-D monitoring.</para>
        /// </summary>
        public float Diff { get; internal set; }

        /// <summary>
        /// <para>Gets or sets an array of byte dummy values.</para>
        /// </summary>
        public byte[] DummyS { get; internal set; }

        #endregion

        #region ICloneable Implementation

        /// <summary>
        /// <para>Creates a new object that is a copy of the current instance.</para>
        /// </summary>
        /// <returns>
        /// <para>A new object that is a copy of this instance.</para>
        /// </returns>
        public override object Clone() {
            return new MemographSMathChannel(this);
        }

        #endregion

        #region ISerializable Implementation

        /// <summary>
        /// <para>Writes the math channel components to a serialization writer.</para>
        /// </summary>
        /// <param name="sw">Serialization writer.</param>
        public override void Serialize(SerializationWriter sw) {
            try {
                base.Serialize(sw);
                sw.Write(this.ReferenzTemp);
                sw.Write(this.LowerScale);
                sw.Write(this.UpperScale);
                sw.Write(this.FilterTime);
                sw.Write(this.Integration);
                sw.Write(this.Resolution);
                sw.Write(this.Diff);
                sw.Write(this.DummyS);
            } catch (SerializationException) {
                /* Ignore exception */
            }
        }

        /// <summary>
        /// <para>Reads the math channel components from a serialization reader.</para>
        /// </summary>
        /// <param name="sr">Serialization reader.</param>
        public override void Deserialize(SerializationReader sr) {
            try {
                base.Deserialize(sr);
                this.ReferenzTemp = sr.ReadUInt16();
                this.LowerScale = sr.ReadSingle();
                this.UpperScale = sr.ReadSingle();
                this.FilterTime = sr.ReadUInt32();
                this.Integration = sr.ReadUInt16();
                this.Resolution = sr.ReadUInt16();
                this.Diff = sr.ReadSingle();
                this.DummyS = sr.ReadByteArray();
            } catch (SerializationException) {
                /* Ignore exception */
            }
        }

        #endregion
    }
}
