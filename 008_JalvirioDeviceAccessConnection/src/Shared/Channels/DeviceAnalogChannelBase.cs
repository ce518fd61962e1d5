using System.IO;
using System.Runtime.Serialization;

using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Channels
{
    /// <summary>
    ///     Stellt die Basisklasse für Die Beschreibung eines Analog-Kanals
    /// </summary>
    public abstract class DeviceAnalogChannelBase : DeviceChannelBase, IDeviceAnalogChannel
    {
        #region Construction
        protected DeviceAnalogChannelBase()
        {
        }

        protected DeviceAnalogChannelBase(DeviceAnalogChannelBase orig) : base(orig)
        {
            CommaDigits = orig.CommaDigits;
        }
        #endregion

        #region public methods

        /// <summary>
        ///     Serialisiert die Daten des Analog-Kanal-Objekts
        /// </summary>
        /// <param name="sw">Der Stream-Writer, auf den die serialisierten Daten geschrieben werden sollen</param>
        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(CommaDigits);
            }
            catch (SerializationException)
            {
                // don't complain
            }
        }

        /// <summary>
        ///     Deserialisiert die Daten des Analog-Kanal-Objekts
        /// </summary>
        /// <param name="sr">Der Stream-Reader, von dem die serialisierten Daten gelesen werden sollen</param>
        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
                CommaDigits = sr.ReadUInt16();
            }
            catch (SerializationException)
            {
                // don't complain
            }
        }
        #endregion

        #region IAnalogChannel Members

        /// <summary>
        ///     Nachkommastellen des Analog-Kanals [0 bis 4]
        /// </summary>
        public ushort CommaDigits { get; internal set; }

        #endregion

        #region overriden methods

        public override string ToString()
        {
            return string.Format("{0}, CommaDigits: {1}", base.ToString(), CommaDigits);
        }

        #endregion
    }
}
