/*
 * Holds a named group of combined channel entries and limit entries for one period. Both lists
 * only grow, through the two AddRange overloads, which append items in call order.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Tables;

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
	public class MeasurementGroup
	{
		private readonly List<CombinedChannelInfo> _channelChannelList = new List<CombinedChannelInfo>();
		private readonly List<CombinedLimitInfo> _limitInfoList = new List<CombinedLimitInfo>();

		public MeasurementGroup(string name, IPeriod period)
		{
			Name = name;
			Period = period;
		}

		public IPeriod Period { get; private set; }

		public string Name { get; private set; }


		/// <summary>
		/// Returns the backing list itself, so changes a caller makes through it change this group.
		/// </summary>
		public IList<CombinedChannelInfo> ChannelList
		{ get { return _channelChannelList; } }

		/// <summary>
		/// Appends every item, keeping duplicates; a null list throws.
		/// </summary>
		public void AddRange(IList<CombinedChannelInfo> channelInfoList)
		{
			_channelChannelList.AddRange(channelInfoList);
		}

		public IList<CombinedLimitInfo> LimitList
		{ get { return _limitInfoList; } }

		public void AddRange(IList<CombinedLimitInfo> limitInfoList)
		{
			_limitInfoList.AddRange(limitInfoList);
		}
	}
}
