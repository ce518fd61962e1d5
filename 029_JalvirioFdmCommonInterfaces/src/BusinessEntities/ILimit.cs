/*
 * A numbered limit with a mode byte, a description and a read-only IsLimitEnabled; it is stored as
 * a business entity.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
	public interface ILimit : IBusinessEntity, IEquatable<ILimit>, IBinaryDataAccess
    {
        ushort Number { get; set; }

        byte Mode { get; set; }

        bool IsLimitEnabled { get; }

        string Description { get; set; }
    }
}
