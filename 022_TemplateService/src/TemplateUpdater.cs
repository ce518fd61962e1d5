/*
 * Derives template data for a new configuration from existing template data of an older one.
 * CreateNewTemplateData checks the report type, maps each channel to a mergeable channel of the
 * new configuration, and maps batch settings by their Number. It returns null when the report type
 * does not fit or when no channel maps.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;

namespace Jalvirio.Fdm.Common.TemplateService
{
    public static class TemplateUpdater
    {
        /// <summary>
        /// A report template accepts a new configuration that has report types only if one of them
        /// matches the old data's analysis type. Live templates and configurations without report
        /// types always pass. The result keeps the old data's analysis type and name but refers to
        /// the new device and configuration.
        /// </summary>
        public static ITemplateData CreateNewTemplateData(IConfiguration newConfiguration, IDevice newDevice, IConfiguration oldConfiguration, ITemplateData oldTemplateData, bool isReportTemplate)
        {
            // check, if new configuration contains report of same analysis type as in old template data
            bool reportTypeAccepted;
            if (newConfiguration.ReportTypes.Count == 0)
            {
                // not reports
                reportTypeAccepted = true;
            }
            else if (!isReportTemplate)
            {
                // live template
                reportTypeAccepted = true;
            }
            else
            {
                reportTypeAccepted = false;
                foreach (IAnalysis report in newConfiguration.ReportTypes)
                {
                    if (report.AnalysisType == oldTemplateData.AnalysisType)
                    {
                        reportTypeAccepted = true;
                        break;
                    }
                }
            }

            if (!reportTypeAccepted)
            {
                return null;
            }

            // for all channel datas: migrate old channels to new configuration
            IList<ITemplateChannelData> channelDatas = new List<ITemplateChannelData>();
            foreach (ITemplateChannelData oldTemplateChannelData in oldTemplateData.ChannelData)
            {
                ITemplateChannelData newTemplateChannel = CreateNewTemplateChannelData(oldTemplateChannelData, newConfiguration);
                if (newTemplateChannel != null)
                {
                    channelDatas.Add(newTemplateChannel);
                }
            }
            // Channels without a counterpart are dropped, and the data is created only if at least
            // one channel survives.
            if (channelDatas.Count == 0)
            {
                return null;
            }

            // for all batch settings: migrate old batch settings to new configuration
            IList<long> batchSettings = new List<long>();
            // With no old configuration the old batch setting ids cannot be resolved, so the new
            // data gets no batch settings; unmatched settings are dropped as well.
            if (oldConfiguration != null)
            {
                foreach (long oldBatch in oldTemplateData.BatchSettingsDatabaseId)
                {
                    long? newBatch = SearchNewBatchSetting(oldBatch, oldConfiguration, newConfiguration);
                    if (newBatch != null)
                    {
                        batchSettings.Add((long)newBatch);
                    }
                }
            }

            // create new template data
            TemplateData data = new TemplateData(newDevice.DatabaseId, newConfiguration.DatabaseId, oldTemplateData.AnalysisType, channelDatas, batchSettings)
            {
                Name = oldTemplateData.Name
            };
            return data;
        }

        /// <summary>
        /// Takes the first channel of the configuration, in list order, whose Mergeable result is
        /// neither DifferentType nor NotPossible, then clones the old channel data and points the
        /// clone at that channel. Returns null if no channel qualifies.
        /// </summary>
        private static ITemplateChannelData CreateNewTemplateChannelData(ITemplateChannelData oldTemplateChannelData,
            IConfiguration configuration)
        {
            IChannel oldChannel = oldTemplateChannelData.Channel;
            IChannel newChannel = null;
            foreach (IChannel channel in configuration.Channels)
            {
                ChannelMergeResult result = oldChannel.Mergeable(channel);
                if (result != ChannelMergeResult.DifferentType
                    && result != ChannelMergeResult.NotPossible)
                {
                    newChannel = channel;
                    break;
                }
            }
            if (newChannel == null)
            {
                return null;
            }

            ITemplateChannelData newTemplateChannel = (ITemplateChannelData)oldTemplateChannelData.Clone();
            newTemplateChannel.Channel = newChannel;
            return newTemplateChannel;
        }

        /// <summary>
        /// Maps by batch setting Number rather than by id. Example: old id 17 with Number 3 in the
        /// old configuration maps to the id of the setting numbered 3 in the new configuration.
        /// Returns null if the old id is not in the old configuration or if no new setting has that
        /// Number.
        /// </summary>
        private static long? SearchNewBatchSetting(long oldBatchSettingId,
            IConfiguration oldConfiguration, IConfiguration newConfiguration)
        {
            // search old batch setting
            IBatchSetting oldSetting = null;
            foreach (IBatchSetting setting in oldConfiguration.BatchSettings)
            {
                if (setting.DatabaseId == oldBatchSettingId)
                {
                    oldSetting = setting;
                    break;
                }
            }
            if (oldSetting == null)
            {
                return null;
            }

            // search new batch setting
            foreach (IBatchSetting setting in newConfiguration.BatchSettings)
            {
                if (oldSetting.Number == setting.Number)
                {
                    return setting.DatabaseId;
                }
            }

            return null;
        }
    }
}
