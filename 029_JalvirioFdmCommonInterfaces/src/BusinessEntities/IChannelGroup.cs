/*
 * A named, numbered group of channel numbers with its own database id. The list is get-only, so
 * members are added in place. Mergeable returns a bool for a target group.
 */
using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
	public interface IChannelGroup : IEquatable<IChannelGroup>, IBinaryDataAccess
    {
		long DatabaseId { get; set; }

        string Name { get; set; }

        ushort Number { get; set; }

        IList<IChannelNumber> ChannelInGroup { get; } // all channel numbers including digital and analog ones

		bool Mergeable(IChannelGroup target);
	}
}
