/*
 * Holds live channel data, grouped as a list of per-device channel lists, with an optional period,
 * and makes deep copies through Clone.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.LiveDataInterfaces;

namespace Jalvirio.Fdm.Common.BusinessEntities.Templates
{
    public class LiveTemplateData : ILiveTemplateData, ICloneable
    {
        public LiveTemplateData()
        {
            ChannelData = new List<IList<ILiveChannelData>>();
            Period = null;
        }

        /// <summary>
        /// Builds a deep copy: the nested lists are new, and each channel entry and the period are
        /// cloned, so each must implement ICloneable or the cast throws InvalidCastException.
        /// </summary>
        private LiveTemplateData(ILiveTemplateData templateData)
        {
            if (templateData == null)
            {
                // On null input both properties stay null; Clone never passes null, since it
                // passes this.
                return;
            }

            var channelData = new List<IList<ILiveChannelData>>();
            for (int i = 0; i < templateData.ChannelData.Count; i++)
            {
                var deviceData = new List<ILiveChannelData>();
                for (int j = 0; j < templateData.ChannelData[i].Count; j++)
                {
                    deviceData.Add((ILiveChannelData) ((ICloneable) templateData.ChannelData[i][j]).Clone());
                }
                channelData.Add(deviceData);
            }
            ChannelData = channelData;
            Period = templateData.Period != null ? (IPeriod) ((ICloneable) templateData.Period).Clone() : null;
        }

        public object Clone()
        {
            return new LiveTemplateData(this);
        }

        #region ITemplateData Members

        public IPeriod Period { get; set; }

        public IList<IList<ILiveChannelData>> ChannelData { get; private set; }

        #endregion
    }

}
