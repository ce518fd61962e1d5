/*
 * Compact-variant analog channel description that inherits all stored data and adds a typed view
 * of the channel number. Copies are made through a private copy constructor, and serialization is
 * left to the base with SerializationException absorbed.
 */
using System.Runtime.Serialization;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Channels;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Channels
{
    /// <summary>
    ///     Beschreibung eines DataManager-Compact-Analog-Kanals
    /// </summary>
    public sealed class DataManagerCompactAnalogChannel : DataManagerAnalogChannelBase
    {
        #region Construction
        public DataManagerCompactAnalogChannel()
        {
        }

        /// <summary>
        /// Private, so copies are made only through Clone.
        /// </summary>
        private DataManagerCompactAnalogChannel(DataManagerCompactAnalogChannel orig)
            : base(orig)
        {
        }
        #endregion

        #region properties

        public DataManagerCompactChannelType Typ
        {
            // A plain enum cast of the inherited Number, which C# does not range-check, so a
            // number with no matching member comes back as that raw value.
            get { return (DataManagerCompactChannelType)Number; }
        }

        #endregion

        #region overriden methods

        public override object Clone()
        {
            return new DataManagerCompactAnalogChannel(this);
        }


        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
            }
            catch (SerializationException)
            {
                // dan't complain
            }
        }

        public override void Deserialize(SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
            }
            catch (SerializationException)
            {
                // dan't complain
            }
        }

        public override string ToString()
        {
            // Puts the type name in front of the base description, e.g.
            // "DataManagerCompactAnalogChannel: " followed by whatever the base returns.
            return "DataManagerCompactAnalogChannel: " + base.ToString();
        }

        #endregion
    }
}
