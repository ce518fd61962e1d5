/*
 * Abstract base shared by DataManager analog values. It adds no data to DeviceAnalogValue and only
 * passes copying and serialization on to it, absorbing SerializationException in both directions.
 */
using System.Runtime.Serialization;

using Jalvirio.DeviceAccess.Connection.Shared.Channels;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Channels
{
    /// <summary>
    ///     Basisklasse für einen DataManager-Analog-Kanal
    /// </summary>
    public abstract class DataManagerAnalogValueBase : DeviceAnalogValue
    {
        #region Construction
        protected DataManagerAnalogValueBase()
        {
        }

        protected DataManagerAnalogValueBase(DataManagerAnalogValueBase orig)
            : base(orig)
        {
        }
        #endregion

        #region public mehods

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                // A SerializationException from the base stops the write at that point and is not
                // rethrown, so subclasses that call this see no error.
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
                // don't complain
            }
        }

        #endregion
    }
}
