/*
 * Compact-variant analog value that keeps only inherited data. It copies through a private copy
 * constructor used by Clone and passes serialization to the base, absorbing any
 * SerializationException so a failed read or write raises nothing for the caller.
 */
using System.Runtime.Serialization;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Channels;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Channels
{
    /// <summary>
    ///     Analog-Wert für einen DataManagerCompact-Analog-Kanal
    /// </summary>
    public sealed class DataManagerCompactAnalogValue : DataManagerAnalogValueBase
    {
        #region Construction
        public DataManagerCompactAnalogValue()
        {
        }

        private DataManagerCompactAnalogValue(DataManagerCompactAnalogValue orig)
            : base(orig)
        {
        }
        #endregion

        #region public mehods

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
                // On a SerializationException the object keeps the fields the base managed to read
                // before the failure and its earlier values for the rest.
                base.Deserialize(sr);
            }
            catch (SerializationException)
            {
                // don't complain
            }
        }

        #endregion

        #region overriden mehods

        public override object Clone()
        {
            return new DataManagerCompactAnalogValue(this);
        }
        #endregion
    }
}
