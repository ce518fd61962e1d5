/*
 * Compact-variant data block with no fields of its own. It can be created empty or with a block
 * number, is copied through the private copy constructor used by Clone, and serializes only
 * through the base class.
 */
using System.Runtime.Serialization;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Configuration;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Configuration
{
    public sealed class DataManagerCompactDataBlock : DataManagerDataBlockBase
    {
        #region Construction
        public DataManagerCompactDataBlock()
        {
        }
		
        public DataManagerCompactDataBlock(uint blockNr)
        {
            // Sets the inherited Number after the base default constructor has run, so all other
            // block fields keep their defaults.
            Number = blockNr;
        }
		
        private DataManagerCompactDataBlock(DataManagerCompactDataBlock orig)
            : base(orig)
        {
        }
        #endregion

        #region overriden methods

        public override object Clone()
        {
            return new DataManagerCompactDataBlock(this);
        }

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
            }
            catch (SerializationException)
            {
                // don't complain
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
