using System.Xml.Serialization;

using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Configuration;
using Jalvirio.Shared.Serialization;
using System.Runtime.Serialization;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.EcographT.Configuration
{
    /// <summary>
    /// This class implements a Data Block of a Recorder E4.
    /// </summary>
    public sealed class EcographTDataBlock : RecorderDataBlockBase
    {
        public EcographTDataBlock()
        { }
        /// <summary>
        /// Creates a new instance of the class <see cref="EcographTDataBlock"/>.
        /// </summary>
        /// <param name="blockNr">The Data Block number. This value is set to <see cref="EcographTDataBlock.Number"/>.</param>
        public EcographTDataBlock(ushort blockNr)
        {
            this.Number = blockNr;
        }

        private EcographTDataBlock(EcographTDataBlock orig)
            : base(orig)
        { }

        public override object Clone()
        {
            return new EcographTDataBlock(this);
        }

        public override void Serialize(Jalvirio.Shared.Serialization.SerializationWriter sw)
        {
            try
            {
                base.Serialize(sw);
            }
            catch (SerializationException)
            {
            }
        }
        public override void Deserialize(Jalvirio.Shared.Serialization.SerializationReader sr)
        {
            try
            {
                base.Deserialize(sr);
            }
            catch (SerializationException)
            {
            }
        }
    }
}
