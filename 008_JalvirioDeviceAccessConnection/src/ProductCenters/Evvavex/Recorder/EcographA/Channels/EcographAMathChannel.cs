/*
 * Holds the Ecograph A fields of a math channel on top of the shared recorder math channel, and
 * copies and streams them. Clone uses the private copy constructor, which copies the base part
 * first and then each added field. Serialize and Deserialize stream the base part first and then
 * the added fields in one fixed order, so any change to one must be mirrored in the other.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Channels
{
    using System;
    using System.Runtime.Serialization;

    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
    using Jalvirio.Shared.Serialization;

    /// <summary>
    /// Ecograph A specific instance of RecorderMathChannel.
    /// </summary>
    public sealed class EcographAMathChannel : RecorderMathChannel
    {
        public EcographAMathChannel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EcographAMathChannel"/> class.
        /// </summary>
        /// <param name="orig">The original, to initialize a new instance from.</param>
        private EcographAMathChannel(EcographAMathChannel orig)
            : base(orig)
        {
            // Each added property is copied one by one, so a new property left out here comes back
            // as its default in the clone.
            ReferenzTemp = orig.ReferenzTemp;
            KKS_Description = orig.KKS_Description;
            LowerScale = orig.LowerScale;
            UpperScale = orig.UpperScale;
            FilterTime = orig.FilterTime;
            Integration = orig.Integration;
            Resolution = orig.Resolution;
            Diff = orig.Diff;

            // The copy branch gives the clone its own array, so changes to one channel's DummyS do
            // not show in the other. Every other case, null included, ends with an empty array
            // rather than null.
            if (orig.DummyS != null && orig.DummyS.Length > 1)
            {
                DummyS = new byte[orig.DummyS.Length];
                Array.Copy(orig.DummyS, DummyS, orig.DummyS.Length);
            }
            else
            {
                DummyS = new byte[0];
            }
        }

        public ushort ReferenzTemp { get; internal set; }

        public float LowerScale { get; internal set; }

        public float UpperScale { get; internal set; }

        public uint FilterTime { get; internal set; }

        public ushort Integration { get; internal set; }

        public ushort Resolution { get; internal set; }

        public float Diff { get; internal set; }

        /// <summary>
        /// Gets DummyS
        /// </summary>
        public byte[] DummyS { get; internal set; }

        /// <summary>
        /// Gets KKS_Description
        /// </summary>
        public string KKS_Description { get; internal set; }

        public override object Clone()
        {
            // Builds the copy through the private copy constructor.
            return new EcographAMathChannel(this);
        }

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                // Unlike the digital channel, ReferenzTemp comes before KKS_Description here.
                base.Serialize(sw);
                sw.Write(ReferenzTemp);
                sw.Write(KKS_Description);
                // LowerScale, UpperScale and Diff are floats, FilterTime is a 32-bit unsigned
                // value, and Integration and Resolution are 16-bit unsigned values. Deserialize
                // uses matching read calls.
                sw.Write(LowerScale);
                sw.Write(UpperScale);
                sw.Write(FilterTime);
                sw.Write(Integration);
                sw.Write(Resolution);
                sw.Write(Diff);
                sw.Write(DummyS);
            }
            catch (SerializationException)
            {
            }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                // Must follow the write order field by field. LowerScale and UpperScale are both
                // floats, so reading them in the wrong order would silently swap the scale limits.
                base.Deserialize(sr);
                ReferenzTemp = sr.ReadUInt16();
                KKS_Description = sr.ReadString();
                LowerScale = sr.ReadSingle();
                UpperScale = sr.ReadSingle();
                FilterTime = sr.ReadUInt32();
                Integration = sr.ReadUInt16();
                Resolution = sr.ReadUInt16();
                Diff = sr.ReadSingle();
                DummyS = sr.ReadByteArray();
            }
            catch (SerializationException)
            {
            }
        }
    }
}
