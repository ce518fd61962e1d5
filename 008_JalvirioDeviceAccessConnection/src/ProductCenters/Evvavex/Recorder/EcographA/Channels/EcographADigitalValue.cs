/*
 * Extends the shared recorder digital value with a high-speed flag and keeps that flag through
 * cloning, text output and binary serialization. Clone uses a private copy constructor. Serialize
 * writes the base fields first and the flag last, and Deserialize reads them in the same order.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographA.Channels
{
    using System.Runtime.Serialization;

    using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
    using Jalvirio.Shared.Serialization;

    /// <summary>
    /// Ecograph A specific instance of RecorderDigitalValue.
    /// </summary>
    public sealed class EcographADigitalValue : RecorderDigitalValue
    {
        public EcographADigitalValue()
        {
        }

        /// <summary>
        /// The base constructor copies the inherited state, and this body adds the flag.
        /// </summary>
        private EcographADigitalValue(EcographADigitalValue orig)
            : base(orig)
        {
            IsHighSpeed = orig.IsHighSpeed;
        }

        public bool IsHighSpeed { get; internal set; }

        public override object Clone()
        {
            return new EcographADigitalValue(this);
        }

        public override string ToString()
        {
            return string.Format(
                "{0}, IsHighSpeed: {1}",
                base.ToString(),
                IsHighSpeed);
        }

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(IsHighSpeed);
            }
            catch (SerializationException)
            {
            }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
                // The flag is read after the base fields because Serialize writes it last, so
                // reading it earlier would misalign the stream.
                IsHighSpeed = sr.ReadBoolean();
            }
            catch (SerializationException)
            {
            }
        }
    }
}
