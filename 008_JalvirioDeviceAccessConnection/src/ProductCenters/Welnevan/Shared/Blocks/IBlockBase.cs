/*
 * A contract for blocks that give a time stamp and a daylight-saving flag.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks
{
	public interface IBlockBase
	{
		DateTime TimeStamp
		{
			get;
		}

		bool DaylightSavingTime
		{
			get;
		}
	}
}
