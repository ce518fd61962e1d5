/*
 * Math channel settings for this recorder model, adding the same eight values and byte block as
 * the analog channel to RecorderMathChannel. Clone is backed by the private copy constructor.
 * Serialization writes ReferenzTemp before KKS_Description, the reverse of the analog channel, so
 * the two types' byte layouts differ even though their properties match.
 */
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Channels
{
    public sealed class EcographCMathChannel : RecorderMathChannel
    {
        #region Construction
        public EcographCMathChannel()
        {
        }

        private EcographCMathChannel(EcographCMathChannel orig)
            : base(orig)
        {
            // Value types and the immutable string can be assigned directly. The byte block is the
            // only property that needs a separate copy.
            ReferenzTemp = orig.ReferenzTemp;
            KKS_Description = orig.KKS_Description;
            LowerScale = orig.LowerScale;
            UpperScale = orig.UpperScale;
            FilterTime = orig.FilterTime;
            Integration = orig.Integration;
            Resolution = orig.Resolution;
            Diff = orig.Diff;
            if (orig.DummyS != null && orig.DummyS.Length > 1)
            {
                // A new array of the same length is filled with Array.Copy, so the clone's bytes
                // are independent of the original's.
                DummyS = new byte[orig.DummyS.Length];
                System.Array.Copy(orig.DummyS, DummyS, orig.DummyS.Length);
            }
            else
            {
                DummyS = new byte[0];
            }
        }
        #endregion

        #region IDM Methods
        /// <summary>
        /// Default value is <see langword="0" />!
        /// </summary>
        public ushort ReferenzTemp { get; internal set; }
        /// <summary>
        /// Default value is <see langword="0" />!
        /// </summary>
        public int LowerScale { get; internal set; }
        /// <summary>
        /// Default value is <see langword="0" />!
        /// </summary>
        public int UpperScale { get; internal set; }
        /// <summary>
        /// Default value is <see langword="0" />!
        /// </summary>
        public uint FilterTime { get; internal set; }
        /// <summary>
        /// Default value is <see langword="0" />!
        /// </summary>
        public ushort Integration { get; internal set; }
        /// <summary>
        /// Default value is <see langword="0" />!
        /// </summary>
        public ushort Resolution { get; internal set; }
        /// <summary>
        /// Default value is <see langword="0" />!
        /// </summary>
        public float Diff { get; internal set; }
        /// <summary>
        /// Raw bytes that are carried through cloning and serialization. This class does not
        /// interpret them.
        /// </summary>
        public byte[] DummyS { get; internal set; }
        public string KKS_Description { get; internal set; }
        #endregion

        #region ICloneable Methods
        public override object Clone()
        {
            return new EcographCMathChannel(this);
        }
        #endregion

        #region ISerializable Methods
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                // After the base fields, ReferenzTemp is written first and KKS_Description second.
                // Copying the analog channel's order here would break reading of data written by
                // this version.
                base.Serialize(sw);
                sw.Write(ReferenzTemp);
                sw.Write(KKS_Description);
                sw.Write(LowerScale);
                sw.Write(UpperScale);
                sw.Write(FilterTime);
                sw.Write(Integration);
                sw.Write(Resolution);
                sw.Write(Diff);
                sw.Write(DummyS);
            }
            catch (SerializationException ex)
            {
            }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
                // The reads mirror Serialize exactly, starting with ReadUInt16 for ReferenzTemp
                // and then ReadString for KKS_Description. Any change to the write order has to be
                // repeated here.
                ReferenzTemp = sr.ReadUInt16();
                KKS_Description = sr.ReadString();
                LowerScale = sr.ReadInt32();
                UpperScale = sr.ReadInt32();
                FilterTime = sr.ReadUInt32();
                Integration = sr.ReadUInt16();
                Resolution = sr.ReadUInt16();
                Diff = sr.ReadSingle();
                DummyS = sr.ReadByteArray();
            }
            catch (SerializationException ex)
            {
            }
        }
        #endregion
    }
}
