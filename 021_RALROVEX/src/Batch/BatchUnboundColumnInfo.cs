using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Batch
{
    /// <summary>
    /// This class holds informations for batch-calculated values added as unbound columns
    /// </summary>
    public class BatchUnboundColumnInfo
    {
        public BatchUnboundColumnInfo(UnboundColumnType unboundColumnType, IChannel channel)
        {
            UnboundColumnType = unboundColumnType;
            Channel = channel;
        }

        /// <summary>
        /// The channel, whose data was analyzed
        /// </summary>
        public IChannel Channel { get; private set; }

        /// <summary>
        /// The unbound column type, describing the calculation applied
        /// </summary>
        public UnboundColumnType UnboundColumnType { get; private set; }
    }
}
