/*
 * Cloneable live data for a template: a settable period and a get-only list of lists of live
 * channel data.
 */
namespace Jalvirio.Fdm.Common.Interfaces.TemplateService
{
	using System;
	using System.Collections.Generic;

	using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
	using Jalvirio.Fdm.LiveDataInterfaces;

	public interface ILiveTemplateData : ICloneable
	{
		IPeriod Period { get; set; }

		IList<IList<ILiveChannelData>> ChannelData { get; }
	}
}
