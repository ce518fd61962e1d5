/*
 * Binds a channel to its main setup state. It also holds five more series: minimum, maximum,
 * average, counter and total counter. Each one pairs a bool flag with its own setup state, and all
 * of these members are settable.
 */
namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System;

	using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

	public interface ITemplateChannelData : ICloneable
	{
		IChannel Channel { get; set; }
		IChannelSetUpState ChannelSetUp { get; set; }
		bool IsMin { get; set; }
		IChannelSetUpState MinChannelSetUp { get; set; }
		bool IsMax { get; set; }
		IChannelSetUpState MaxChannelSetUp { get; set; }
		bool IsAverage { get; set; }
		IChannelSetUpState AverageChannelSetUp { get; set; }
		bool IsCounter { get; set; }
		IChannelSetUpState CounterChannelSetUp { get; set; }
		bool IsTotalCounter { get; set; }
		IChannelSetUpState TotalCounterChannelSetUp { get; set; }
	}
}
