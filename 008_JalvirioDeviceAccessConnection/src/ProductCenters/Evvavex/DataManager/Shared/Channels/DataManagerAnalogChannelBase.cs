using System.IO;
using System.Runtime.Serialization;

using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Channels
{
    /// <summary>
    ///     Basisklasse für Die Beschreibung eines FluSi-/BatchController-Analog-Kanals
    /// </summary>
    public abstract class DataManagerAnalogChannelBase : DeviceAnalogChannelBase
    {
        #region Construction
        protected DataManagerAnalogChannelBase()
        {
        }

        protected DataManagerAnalogChannelBase(DataManagerAnalogChannelBase orig)
            : base(orig)
        {
            UpperScale = orig.UpperScale;
            LowerScale = orig.LowerScale;
        }
        #endregion

        #region properties

        /// <summary>
        ///     Obere Bereichsgrenze des Analog-Kanals [z.B. 20,00000mA bis 100,00000mA]
        /// </summary>
        public float UpperScale { get; internal set; }

        /// <summary>
        ///     Untere Bereichsgrenze des Analog-Kanals [z.B. 4,00000mA]
        /// </summary>
        public float LowerScale { get; internal set; }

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
                sw.Write(UpperScale);
                sw.Write(LowerScale);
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
                UpperScale = sr.ReadSingle();
                LowerScale = sr.ReadSingle();
            }
            catch (SerializationException)
            {
                // don't complain
            }
        }
        #endregion

        #region overriden methods

        public override string ToString()
        {
            return string.Format("{0}, UpperScale: {1}, LowerScale: {2}", base.ToString(), UpperScale, LowerScale);
        }

        #endregion
    }
}
