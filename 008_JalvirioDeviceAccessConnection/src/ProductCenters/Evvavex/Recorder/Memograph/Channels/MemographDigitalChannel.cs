using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Channels
{
    /// <summary>
    /// Memograph DigitalChannel.
    /// </summary>
    public sealed class MemographDigitalChannel : RecorderDigitalChannel
    {
        #region Construction / Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="MemographDigitalChannel"/> class.
        /// </summary>
        public MemographDigitalChannel()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="MemographDigitalChannel"/> class.</summary>	
        /// <param name="orig">The orig.</param>
        private MemographDigitalChannel(MemographDigitalChannel orig)
            : base(orig)
        {
            Typ = orig.Typ;
            ControlFunction = orig.ControlFunction;
            Message_0_1 = orig.Message_0_1;
            Message_1_0 = orig.Message_1_0;
            CommitMessage = orig.CommitMessage;
            PulseFactor = orig.PulseFactor;
            TotalYearCounter = orig.TotalYearCounter;
        }

        #endregion Construction / Destruction
        #region Public Interface

        /// <summary>Gets or sets the typ.</summary>
        public ushort Typ { get; internal set; }

        /// <summary>Gets or sets the control function.</summary>
        public ushort ControlFunction { get; internal set; }

        /// <summary>Gets or sets the pulse factor.</summary>
        public short PulseFactor { get; internal set; }

        /// <summary>Gets or sets the message_0_1.</summary>
        public ushort Message_0_1 { get; internal set; }

        /// <summary>Gets or sets the message_1_0.</summary>
        public ushort Message_1_0 { get; internal set; }

        /// <summary>Gets or sets the commit message.</summary>
        public short CommitMessage { get; internal set; }

        /// <summary>Gets or sets the total year counter.</summary>
        public double TotalYearCounter { get; internal set; }

        #endregion // Public Interface
        #region Interface Member Functions
        /// <summary>Clones this instance.</summary>
        public override object Clone()
        {
            return new MemographDigitalChannel(this);
        }
        #endregion 
        #region Overrides
        /// <summary>Serializes the specified SerializationWriter.</summary>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(Typ);
                sw.Write(ControlFunction);
                sw.Write(Message_0_1);
                sw.Write(Message_1_0);
                sw.Write(CommitMessage);
                sw.Write(PulseFactor);
                sw.Write(TotalYearCounter);
            }
            catch (SerializationException)
            {
            }
        }

        /// <summary>Deserializes the specified SerializationReader.</summary>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
                Typ = sr.ReadUInt16();
                ControlFunction = sr.ReadUInt16();
                Message_0_1 = sr.ReadUInt16();
                Message_1_0 = sr.ReadUInt16();
                CommitMessage = sr.ReadInt16();
                PulseFactor = sr.ReadInt16();
                TotalYearCounter = sr.ReadDouble();
            }
            catch (SerializationException)
            {
            }
        }

        #endregion
    } // of class MemographDigitalChannel

} // of namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Memograph.Channels
