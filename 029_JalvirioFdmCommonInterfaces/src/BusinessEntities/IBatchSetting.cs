/*
 * A numbered batch setting with a description, integer flags and a get-only list of channel
 * groups. Mergeable takes a target setting and returns a bool.
 */
using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
	public interface IBatchSetting : IBusinessEntity, IEquatable<IBatchSetting>
    {
        ushort Number { get; set; }

		string Description { get; set; }

        int Flags { get; set; }

        IList<IChannelGroup> Groups { get; }
		
        bool IsGroupSetting { get; }

		bool Mergeable(IBatchSetting target);
	}
}
