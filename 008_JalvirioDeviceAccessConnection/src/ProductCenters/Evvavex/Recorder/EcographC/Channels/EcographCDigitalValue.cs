/*
 * Digital channel value for the EcographC recorder that adds an IsHighSpeed flag to the shared
 * recorder digital value. Cloning, ToString and serialization each run the base behavior first and
 * then handle IsHighSpeed, so the flag always comes after the base data.
 */
using System.Runtime.Serialization;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Channels;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographC.Channels
{
    public sealed class EcographCDigitalValue : RecorderDigitalValue
    {
        #region Construction
        public EcographCDigitalValue()
        {
        }
        
        private EcographCDigitalValue(EcographCDigitalValue orig)
            : base(orig)
        {
            IsHighSpeed = orig.IsHighSpeed;
        }
        #endregion

        #region IDM Methods
        public bool IsHighSpeed { get; internal set; }
        #endregion

        #region ICloneable Methods
        public override object Clone()
        {
            return new EcographCDigitalValue(this);
        }
        #endregion

        #region Overrides of RecorderDigitalValue
        #region IObject Methods
        /// <summary>
        /// Appends the flag to the base text, for example "&lt;base text&gt;, IsHighSpeed: True".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, IsHighSpeed: {1}", base.ToString(), IsHighSpeed);
        }
        #endregion
        #endregion

        #region ISerializable Methods
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                // The flag is written after all base fields, and Deserialize reads it at that same
                // position, so the two orders must change together.
                sw.Write(IsHighSpeed);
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
                // ReadBoolean matches the Write(bool) in Serialize; reading it before
                // base.Deserialize would misalign every field that follows.
                IsHighSpeed = sr.ReadBoolean();
            }
            catch (SerializationException ex)
            {
            }
        }
        #endregion
    }
}
