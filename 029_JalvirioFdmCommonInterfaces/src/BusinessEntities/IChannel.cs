using System;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    public interface IChannel : IBusinessEntity, ICloneable, IEquatable<IChannel>
    {
        string Tag { get; set; }
		
        int ChannelNumber { get; set; }
		
        bool IsAnalog { get; }

        /// <summary>
        /// contains name of measurement e.g. °C, °F
        /// </summary>
        string MeasurementUnit { get; set; }

        /// <summary>
        /// channel is relevant and should be treated during analysis
        /// </summary>
        bool IsVisible { get; }

        bool EqualsIgnoreChannelNumber(IChannel other);
		ChannelMergeResult Mergeable(IChannel destination);
	}
}
