/*
 * Holds the Ecograph A fields of a digital channel on top of the shared recorder digital channel,
 * and copies and streams them. Clone goes through the private copy constructor, which starts from
 * the base copy and then takes each added field. Serialize and Deserialize let the base class
 * handle its part first, then write or read the added fields in one fixed order, so the two
 * methods must always be changed together.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Channels
{
    using System;
    using System.Runtime.Serialization;

    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
    using Jalvirio.Shared.Serialization;

    /// <summary>
    /// Ecograph A specific instance of RecorderDigitalChannel.
    /// </summary>
    public sealed class EcographADigitalChannel : RecorderDigitalChannel
    {
        /// <summary>
        /// Leaves every added property at its default, with DummyB null, until Deserialize or the
        /// internal setters fill them.
        /// </summary>
        public EcographADigitalChannel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EcographADigitalChannel"/> class.
        /// </summary>
        /// <param name="orig">The original, to initialize a new instance from.</param>
        private EcographADigitalChannel(EcographADigitalChannel orig)
            : base(orig)
        {
            // Any property added to this class must also be copied here, or Clone returns a
            // channel holding that property's default.
            KKS_Description = orig.KKS_Description;
            Typ = orig.Typ;
            ControlFunction = orig.ControlFunction;
            Message_0_1 = orig.Message_0_1;
            Message_1_0 = orig.Message_1_0;
            CommitMessage = orig.CommitMessage;
            PulseFactor = orig.PulseFactor;

            // The copy branch allocates a new array and fills it, so writes into one channel's
            // DummyB never reach the other. Every other case, null included, ends with an empty
            // array rather than null.
            if (orig.DummyB != null && orig.DummyB.Length > 1)
            {
                DummyB = new byte[orig.DummyB.Length];
                Array.Copy(orig.DummyB, DummyB, orig.DummyB.Length);
            }
            else
            {
                DummyB = new byte[0];
            }
        }

        /// <summary>
        /// Gets Typ
        /// </summary>
        public ushort Typ { get; internal set; }

        /// <summary>
        /// Gets ControlFunction
        /// </summary>
        public ushort ControlFunction { get; internal set; }

        /// <summary>
        /// Gets PulseFactor
        /// </summary>
        public short PulseFactor { get; internal set; }

        /// <summary>
        /// Gets Message_0_1
        /// </summary>
        public ushort Message_0_1 { get; internal set; }

        /// <summary>
        /// Gets Message_1_0
        /// </summary>
        public ushort Message_1_0 { get; internal set; }

        /// <summary>
        /// Gets CommitMessage
        /// </summary>
        public short CommitMessage { get; internal set; }

        /// <summary>
        /// Gets DummyB
        /// </summary>
        public byte[] DummyB { get; internal set; }

        /// <summary>
        /// Gets KKS_Description
        /// </summary>
        public string KKS_Description { get; internal set; }

        public override object Clone()
        {
            // Delegates to the private copy constructor, which runs the base copy before the
            // Ecograph A fields.
            return new EcographADigitalChannel(this);
        }

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                // Base fields go first because Deserialize reads the base part first.
                base.Serialize(sw);
                // Writes a string, four 16-bit values, two signed 16-bit values and a byte array.
                // The writer overload is chosen by each property's type, so changing a property's
                // type changes the stream layout.
                sw.Write(KKS_Description);
                sw.Write(Typ);
                sw.Write(ControlFunction);
                sw.Write(Message_0_1);
                sw.Write(Message_1_0);
                sw.Write(CommitMessage);
                sw.Write(PulseFactor);
                sw.Write(DummyB);
            }
            catch (SerializationException)
            {
            }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                // Reads back in exactly the order Serialize wrote. CommitMessage and PulseFactor
                // are both Int16, so swapping these two reads would not fail and would quietly
                // exchange their values.
                base.Deserialize(sr);
                KKS_Description = sr.ReadString();
                Typ = sr.ReadUInt16();
                ControlFunction = sr.ReadUInt16();
                Message_0_1 = sr.ReadUInt16();
                Message_1_0 = sr.ReadUInt16();
                CommitMessage = sr.ReadInt16();
                PulseFactor = sr.ReadInt16();
                DummyB = sr.ReadByteArray();
            }
            catch (SerializationException)
            {
            }
        }
    }
}
