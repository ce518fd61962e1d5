/*
 * Digital channel settings for this recorder model. It adds a description string, type and control
 * codes, two ushort message values, a signed CommitMessage, a pulse factor and a raw byte block to
 * RecorderDigitalChannel. Clone is backed by the private copy constructor. Serialize and
 * Deserialize append these values after the base fields in an order that differs from the
 * declaration order.
 */
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Channels
{
    public sealed class EcographCDigitalChannel : RecorderDigitalChannel
    {
        #region Construction
        public EcographCDigitalChannel()
        {
        }

        private EcographCDigitalChannel(EcographCDigitalChannel orig)
            : base(orig)
        {
            // The string and numeric properties are immutable or value types, so plain assignment
            // is enough. Only DummyB gets its own array.
            KKS_Description = orig.KKS_Description;
            Typ = orig.Typ;
            ControlFunction = orig.ControlFunction;
            Message_0_1 = orig.Message_0_1;
            Message_1_0 = orig.Message_1_0;
            CommitMessage = orig.CommitMessage;
            PulseFactor = orig.PulseFactor;
            if (orig.DummyB != null && orig.DummyB.Length > 1)
            {
                // A new array of equal length is filled with Array.Copy, so edits to the clone's
                // bytes do not reach the original.
                DummyB = new byte[orig.DummyB.Length];
                System.Array.Copy(orig.DummyB, DummyB, orig.DummyB.Length);
            }
            else
            {
                DummyB = new byte[0];
            }
        }
        #endregion

        #region IDM Methods
        /// <summary>
        /// Default value is <see langword="0" />!
        /// </summary>
        public ushort Typ { get; internal set; }
        /// <summary>
        /// Default value is <see langword="0" />!
        /// </summary>
        public ushort ControlFunction { get; internal set; }
        /// <summary>
        /// Default value is <see langword="0" />!
        /// </summary>
        public int PulseFactor { get; internal set; }
        /// <summary>
        /// Default value is <see langword="0" />!
        /// </summary>
        public ushort Message_0_1 { get; internal set; }
        /// <summary>
        /// Default value is <see langword="0" />!
        /// </summary>
        public ushort Message_1_0 { get; internal set; }
        /// <summary>
        /// Default value is <see langword="0" />!
        /// </summary>
        public short CommitMessage { get; internal set; }
        /// <summary>
        /// Raw bytes that are carried through cloning and serialization. This class does not
        /// interpret them.
        /// </summary>
        public byte[] DummyB { get; internal set; }
        public string KKS_Description { get; internal set; }
        #endregion

        #region ICloneable Methods
        public override object Clone()
        {
            return new EcographCDigitalChannel(this);
        }
        #endregion

        #region ISerializable Methods
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                // The write order is KKS_Description, Typ, ControlFunction, Message_0_1,
                // Message_1_0, CommitMessage, PulseFactor and then DummyB. PulseFactor is declared
                // third but written seventh, so keep this list, not the property list, in step
                // with Deserialize.
                sw.Write(KKS_Description);
                sw.Write(Typ);
                sw.Write(ControlFunction);
                sw.Write(Message_0_1);
                sw.Write(Message_1_0);
                sw.Write(CommitMessage);
                sw.Write(PulseFactor);
                sw.Write(DummyB);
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
                // The reads follow the write order with matching types. CommitMessage is a short
                // and uses ReadInt16, so negative values survive. Using an unsigned read there, or
                // reordering any line, would decode the rest of the stream wrongly.
                KKS_Description = sr.ReadString();
                Typ = sr.ReadUInt16();
                ControlFunction = sr.ReadUInt16();
                Message_0_1 = sr.ReadUInt16();
                Message_1_0 = sr.ReadUInt16();
                CommitMessage = sr.ReadInt16();
                PulseFactor = sr.ReadInt32();
                DummyB = sr.ReadByteArray();
            }
            catch (SerializationException ex)
            {
            }
        }
        #endregion
    }
}
