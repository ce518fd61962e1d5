/*
 * Builds the grouped row data for alarm and channel reports from the template entries of a
 * ReportInfo. For each template entry, the device and its configuration are loaded through the
 * database layer. The tag comes from a matching entry in reportInfo.Configs when one exists, and
 * from the configuration otherwise. Alarm rows are the enabled limits of configurations that
 * support alarm reports, merged by CombinableLimitInfoComparer. Channel rows are collected per
 * device database id, merged within each device by CombinableChannelInfoComparer, and finally
 * ordered with CombinedChannelInfoDisplayOrderComparer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Jalvirio.Fdm.Common.BusinessEntities.Devices;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;
using Jalvirio.Fdm.Common.BusinessEntities.Tables;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.Resources;
using Jalvirio.Fdm.Common.BusinessEntities.Linq;
using Jalvirio.Fdm.Common.Interfaces.ArchivService;
using AnalysisType = Jalvirio.Fdm.Common.Interfaces.Enums.AnalysisType;


namespace Jalvirio.Fdm.Common.ArchivService.Export
{
    internal class BaseChannelReportTemplate : BaseReportTemplate
    {
        protected BaseChannelReportTemplate(ExportService exportService, OptionSettings optionSettings, ExportSettings exportSettings)
            : base(exportService, optionSettings, exportSettings)
        {
        }

        /// <summary>
        /// Only this class and derived classes can assign the value; it starts as the enum's
        /// default until they do.
        /// </summary>
        public AnalysisType ReportType
        { get; protected set; }

        /// <summary>
        /// Creates the infos for alarm report
        /// </summary>
        protected IList<CombinedLimitInfo> CreateCombinedLimits(ReportInfo reportInfo)
        {
            // Holds the enabled limits from every template entry as one flat list, so the grouping
            // after the loop can merge limits that come from different entries.
            List<LimitInfo> limitInfos = new List<LimitInfo>();

            foreach (ITemplateData itemplateData in reportInfo.TemplateData)
            {
                IDevice device = GetDeviceFromDatabase(reportInfo.DatabaseStructuralLayer, itemplateData.ConfigurationDatabaseId);
                IConfiguration configuration = GetConfigurationFromDevice(device, itemplateData.ConfigurationDatabaseId);
                string tag = configuration.Tag;

                // The first Configs entry with the same DatabaseId overrides the configuration's
                // own tag. If there is no such entry, configuration.Tag is kept.
                var wConfig = reportInfo.Configs.FirstOrDefault(c => c.DatabaseId == configuration.DatabaseId);
                if (wConfig != null)
                {
                    tag = wConfig.Tag;
                }

                // Skips the whole entry, with all of its limits, when the configuration does not
                // support an alarm report for this entry's analysis type.
                if (!DeviceInformation.SupportsAlarmReport(configuration, itemplateData.AnalysisType))
                {
                    continue;
                }

                foreach (ILimit limit in configuration.Limits)
                {
                    if (limit.IsLimitEnabled)
                    {
                        LimitInfo limitInfo = new LimitInfo(configuration, limit, itemplateData.AnalysisType, tag);
                        limitInfos.Add(limitInfo);
                    }
                }
            }

            // Limits that the comparer treats as equal end up in one group, and each group becomes
            // one CombinedLimitInfo row.
            var groupedInfos = limitInfos.GroupBy(l => l, new CombinableLimitInfoComparer());
            return groupedInfos.Select(l => new CombinedLimitInfo(l.ToList())).ToList();
        }

        /// <summary>
        /// Creates the infos for channel report
        /// </summary>
        protected IList<CombinedChannelInfo> CreateCombinedChannels(ReportInfo reportInfo)
        {
            // The keys are device objects, but the lookup below matches them by DatabaseId. Two
            // different device instances with the same id therefore share one list, keyed by the
            // instance seen first.
            Dictionary<IDevice, List<ChannelInfo>> deviceAssignedChannels = new Dictionary<IDevice, List<ChannelInfo>>();

            foreach (ITemplateData itemplateData in reportInfo.TemplateData)
            {
                IDevice device = GetDeviceFromDatabase(reportInfo.DatabaseStructuralLayer, itemplateData.ConfigurationDatabaseId);
                IConfiguration configuration = GetConfigurationFromDevice(device, itemplateData.ConfigurationDatabaseId);
                // Created once per template entry and reused for every channel of that entry.
                DeviceReportInfo drInfo = new DeviceReportInfo(reportInfo.DatabaseService, device);

                foreach (ITemplateChannelData itemplateChannelData in itemplateData.ChannelData)
                {
                    // Builds the type from the flags. For example, IsMin and IsAverage both true
                    // give Min | Average, and no flags set leaves None.
                    WizardChannelTypes channelType = WizardChannelTypes.None;
                    if (itemplateChannelData.IsMin) channelType |= WizardChannelTypes.Min;
                    if (itemplateChannelData.IsMax) channelType |= WizardChannelTypes.Max;
                    if (itemplateChannelData.IsAverage) channelType |= WizardChannelTypes.Average;
                    if (itemplateChannelData.IsCounter) channelType |= WizardChannelTypes.Counter;
                    if (itemplateChannelData.IsTotalCounter) channelType |= WizardChannelTypes.TotalCounter;

                    string tag = configuration.Tag;

                    var wConfig = reportInfo.Configs.FirstOrDefault(c => c.DatabaseId == configuration.DatabaseId);
                    if (wConfig != null)
                    {
                        tag = wConfig.Tag;
                    }

                    ChannelInfo channelInfo = new ChannelInfo(configuration, itemplateChannelData.Channel, itemplateData.AnalysisType, channelType, tag);

                    // The batch column flags use the entry's analysis type. The water report flags
                    // below use reportInfo.AnalysisType instead.
                    channelInfo.ShowBatchColumns = DeviceInformation.SupportsAnalogChannelReportBatches(device, itemplateData.AnalysisType);
                    channelInfo.ShowExternalBatchColumns = DeviceInformation.SupportsExternalBatches(configuration, itemplateData.AnalysisType);

                    channelInfo.ShowExternalWaterReportColumns = drInfo.SupportsExternalWaterReport(configuration, itemplateChannelData.Channel, reportInfo.AnalysisType);
                    channelInfo.ShowWasteWaterReportColumns = drInfo.SupportsWasteWaterReport(configuration, itemplateChannelData.Channel, reportInfo.AnalysisType);

                    IDevice similarDevice = null;

                    // A linear scan by DatabaseId is needed because the dictionary compares keys
                    // as objects, not by database id.
                    foreach (IDevice deviceInKeys in deviceAssignedChannels.Keys)
                    {
                        if (deviceInKeys.DatabaseId == device.DatabaseId)
                        {
                            similarDevice = deviceInKeys;
                            break;
                        }
                    }
                    if (similarDevice == null)
                    {
                        deviceAssignedChannels.Add(device, new List<ChannelInfo>() { channelInfo });
                    }
                    else
                    {
                        deviceAssignedChannels[similarDevice].Add(channelInfo);
                    }
                }
            }

            List<CombinedChannelInfo> combinedChannelList = new List<CombinedChannelInfo>();
            foreach (KeyValuePair<IDevice, List<ChannelInfo>> assignedInfo in deviceAssignedChannels)
            {
                // Channels are only combined within the same device, never across devices.
                IList<CombinedChannelInfo> similarCombinedChannels = CombineSimilarChannels(assignedInfo.Key, assignedInfo.Value);
                combinedChannelList.AddRange(similarCombinedChannels);
            }

            // Sorting happens after the lists of all devices are merged. The comparer receives
            // Configs to decide the display order.
            combinedChannelList.Sort(new CombinedChannelInfoDisplayOrderComparer(reportInfo.Configs));
            return combinedChannelList;
        }

        private IList<CombinedChannelInfo> CombineSimilarChannels(IDevice device, IList<ChannelInfo> channelInfoList)
        {
            var combinedSelection = channelInfoList.GroupBy(info => info, new CombinableChannelInfoComparer());
            return combinedSelection.Select(i => CreateCombinedChannelInfo(i, device)).ToList();
        }

        private CombinedChannelInfo CreateCombinedChannelInfo(IEnumerable<ChannelInfo> channels, IDevice device)
        {
            List<ChannelInfo> channelList = channels.ToList();
            // Every group that GroupBy produces is non-empty, so First does not throw. The first
            // channel's IsAnalog decides the data type for the whole combined row.
            ChannelInfo channelInfo = channelList.First();
            ChannelDataType dataType = channelInfo.Channel.IsAnalog ? ChannelDataType.AnalogChannel : ChannelDataType.DigitalChannel;
            CombinedChannelInfo combinedChannelInfo = new CombinedChannelInfo(device, channelList, dataType);
            return combinedChannelInfo;
        }
    }
}
