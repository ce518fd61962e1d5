/*
 * A business entity holding a timestamp and description text.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    public interface IChannelEvent : IBusinessEntity
    {
        DateTime Timestamp { get; set; }

        string Description { get; set; }
    }
}
