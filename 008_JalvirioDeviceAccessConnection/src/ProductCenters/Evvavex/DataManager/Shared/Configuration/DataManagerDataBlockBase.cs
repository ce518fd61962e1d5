/*
 * Abstract base for DataManager data blocks that adds a length and three stream positions to the
 * device data block. The copy constructor, Serialize and Deserialize handle the same four fields
 * in the same order after the base fields: Length as UInt16, then the CRC start, CRC stop and
 * start positions as Int64.
 */
using System.Runtime.Serialization;

using Jalvirio.DeviceAccess.Connection.Shared.Configuration;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Configuration
{
    public abstract class DataManagerDataBlockBase : DeviceDataBlockBase
    {
        #region Construction
        protected DataManagerDataBlockBase()
        {
        }
        protected DataManagerDataBlockBase(DataManagerDataBlockBase orig)
            : base(orig)
        {
            // All four values are value types, so the clone does not depend on the original.
            Length = orig.Length;
            CRCStartPosition = orig.CRCStartPosition;
            CRCStopPosition = orig.CRCStopPosition;
            StartPosition = orig.StartPosition;
        }
        #endregion

        #region properties

        internal ushort Length { get; set; }

        internal long CRCStartPosition { get; set; }

        internal long CRCStopPosition { get; set; }

        internal long StartPosition { get; set; }

        #endregion

        #region public methods

        public override void Serialize(SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
                sw.Write(Length);
                sw.Write(CRCStartPosition);
                sw.Write(CRCStopPosition);
                sw.Write(StartPosition);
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
                // Each read must use the same type as its write, in the written order: UInt16 for
                // Length, then Int64 for each position.
                Length = sr.ReadUInt16();
                CRCStartPosition = sr.ReadInt64();
                CRCStopPosition = sr.ReadInt64();
                StartPosition = sr.ReadInt64();
            }
            catch (SerializationException)
            {
                // don't complain
            }
        }
        #endregion
    }
}
