namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Jalvirio.Fdm.Common.Interfaces.Exceptions;

    using Jalvirio.Fdm.Common.BusinessEntities.Templates;
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;
    using Jalvirio.Shared.Logging;

    /// <summary>
    /// Represents an entry in the <see cref="PreviewData"/>. Provides information about a configuration including the name, child channels, channel setups etc.
    /// </summary>
    public class ConfigurationSelection
    {
        #region Private

        private readonly IDatabaseService _databaseService;

        private class ChannelNumberComparer : IComparer<IChannel>
        {
            public int Compare(IChannel x, IChannel y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }

                if (x == null)
                {
                    return -1;
                }

                if (y == null)
                {
                    return 1;
                }

                int result = x.ChannelNumber.CompareTo(y.ChannelNumber);

                if (result != 0)
                {
                    return result;
                }

                IAnalogChannel acx = x as IAnalogChannel;
                IAnalogChannel acy = y as IAnalogChannel;

                if (acx != null && acy != null)
                {
                    return acx.AnalogValueType.CompareTo(acy.AnalogValueType);
                }

                return result;
            }
        }

        private class SelectableItem
        {
            public SelectableItem(ChildSelection childSelection)
            {
                this.ChildSelection = childSelection;
                this.Number = childSelection.ChildNumber;
                this.Tag = childSelection.ChildName ?? string.Empty;
                this.Channel = childSelection.Channel;
            }

            public SelectableItem(IChannel channel, ChannelWithSetupState channelWithSetupState)
            {
                this.ChannelWithSetupState = channelWithSetupState;
                this.Number = channel.ChannelNumber;
                this.Tag = channel.Tag ?? string.Empty;
                this.Channel = channel;
            }

            public ChildSelection ChildSelection
            {
                get;
                private set;
            }

            public ChannelWithSetupState ChannelWithSetupState
            {
                get;
                private set;
            }

            public long Number
            {
                get;
                private set;
            }

            public string Tag
            {
                get;
                private set;
            }

            public IChannel Channel
            {
                get;
                private set;
            }

        }

        private class SelectableItemComparer : IComparer<SelectableItem>
        {
            public int Compare(SelectableItem x, SelectableItem y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }

                if (x == null)
                {
                    return -1;
                }

                if (y == null)
                {
                    return 1;
                }

                if (x.Channel != null && y.Channel != null)
                {
                    var chComparer = new ChannelNumberComparer();
                    return chComparer.Compare(x.Channel, y.Channel);
                }

                int result = x.Number.CompareTo(y.Number);

                if (result != 0)
                {
                    return result;
                }

                return string.Compare(x.Tag, y.Tag, System.StringComparison.OrdinalIgnoreCase);
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationSelection"/> class.
        /// </summary>
        /// <param name="name">The name of the configuration.</param>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="config">The <see cref="IConfiguration"/> object.</param>
        /// <param name="parentDevice">The parent device.</param>
        /// <param name="analysisType">Type of the analysis.</param>
        /// <param name="databaseService">An object with the database access.</param>
        public ConfigurationSelection(string name, string deviceName, IConfiguration config, IDevice parentDevice, AnalysisType analysisType, IDatabaseService databaseService)
        {
            _databaseService = databaseService;
            this.Name = name;
            this.DeviceName = deviceName;
            this.Configuration = config;
            this.ParentDevice = parentDevice;
            this.IsReport = analysisType != AnalysisType.TrendAnalysis;
            this.IsConfigurationSelected = null;
            this.AnalysisType = analysisType;
            this.SelectedChildren = new List<ChildSelection>();
            this.SelectedBatches = new List<SelectedBatch>();
            this.AvailableChildren = this.GetConfigurationChildren();
        }

        /// <summary>
        /// Gets or sets the name of the configuration.
        /// </summary>
        /// <value>The name of the configuration.</value>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>The name of the device.</value>
        public string DeviceName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        /// <value>The configuration.</value>
        public IConfiguration Configuration
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the parent device.
        /// </summary>
        /// <value>The parent device.</value>
        public IDevice ParentDevice
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the type of the analysis.
        /// </summary>
        /// <value>The type of the analysis.</value>
        public AnalysisType AnalysisType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether whole configuration is selected or some channels.
        /// </summary>
        /// <value>
        /// <see langword="null"/> if user has selected none of the available channels.<br/>
        /// <see langword="true"/> if user has selected all available channel at once with "Select All".<br/>
        /// <see langword="false"/> if user has selected some channels.
        /// </value>
        public bool? IsConfigurationSelected
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the available children of the selected configuration.
        /// </summary>
        /// <value>The available children of this configuration.</value>
        public IList<ChildSelection> AvailableChildren
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the selected children.
        /// </summary>
        /// <value>The selected children.</value>
        public IList<ChildSelection> SelectedChildren
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the selected batches.
        /// </summary>
        /// <value>The selected batches.</value>
        public IList<SelectedBatch> SelectedBatches
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the parent <see cref="PreviewData"/> object is a report.
        /// Data will consist of batches.
        /// </summary>
        public bool IsReport
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the selected channels corresponding to the selected children.
        /// </summary>
        public Collection<IChannel> SelectedChannels
        {
            get
            {
                Collection<IChannel> channels = new Collection<IChannel>();
                if (this.IsReport)
                {
                    return channels;
                }

                foreach (IChannel channel in this.Configuration.Channels)
                {
                    foreach (ChildSelection childSelection in this.SelectedChildren)
                    {
                        if ((childSelection.DeviceType == DisplayDeviceTypes.AnalogChannel) && (channel.IsAnalog) && (childSelection.Channel.DatabaseId == channel.DatabaseId))
                        {
                            channels.Add(channel);
                        }

                        if ((childSelection.DeviceType == DisplayDeviceTypes.DigitalChannel) && (!channel.IsAnalog) && (childSelection.Channel.DatabaseId == channel.DatabaseId))
                        {
                            channels.Add(channel);
                        }
                    }
                }

                return channels;
            }
        }

        /// <summary>
        /// Gets the selected channels with setup state corresponding to the selected children.
        /// </summary>
        public Collection<ChannelWithSetupState> SelectedChannelsWithSetUpState
        {
            get
            {
                List<SelectableItem> items = new List<SelectableItem>();
                if (this.IsReport)
                {
                    return new Collection<ChannelWithSetupState>();
                }

                foreach (IChannel channel in this.Configuration.Channels)
                {
                    foreach (ChildSelection childSelection in this.SelectedChildren)
                    {
                        if ((childSelection.DeviceType == DisplayDeviceTypes.AnalogChannel) && (channel.IsAnalog) && (childSelection.Channel.DatabaseId == channel.DatabaseId))
                        {
                            ChannelWithSetupState channelWithSetup = new ChannelWithSetupState(channel)
                                                                         {
                                                                             ChannelState =
                                                                                 childSelection.ChannelSetUp
                                                                         };
                            SelectableItem item = new SelectableItem(channel, channelWithSetup);
                            items.Add(item);
                        }

                        if ((childSelection.DeviceType == DisplayDeviceTypes.DigitalChannel) && (!channel.IsAnalog) && (childSelection.Channel.DatabaseId == channel.DatabaseId))
                        {
                            ChannelWithSetupState channelWithSetup = new ChannelWithSetupState(channel)
                                                                         {
                                                                             ChannelState =
                                                                                 childSelection.ChannelSetUp
                                                                         };
                            SelectableItem item = new SelectableItem(channel, channelWithSetup);
                            items.Add(item);
                        }
                    }
                }

                // sort selected channels and results
                items.Sort(new SelectableItemComparer());
                Collection<ChannelWithSetupState> chansSorted = new Collection<ChannelWithSetupState>();
                foreach (SelectableItem item in items)
                {
                    chansSorted.Add(item.ChannelWithSetupState);
                }

                return chansSorted;
            }
        }

        /// <summary>
        /// Gets the selected batches which corresponds to the child selections.
        /// </summary>
        /// <value>The selected batch settings.</value>
        public IList<IBatchSetting> SelectedBatchSettings
        {
            get
            {
                List<IBatchSetting> batches = new List<IBatchSetting>();

                foreach (ChildSelection childSelection in this.SelectedChildren)
                {
                    if (childSelection.DeviceType == DisplayDeviceTypes.BatchSettings)
                    {
                        batches.Add(childSelection.BatchSettings);
                    }
                }

                return batches;
            }
        }

        /// <summary>
        /// Creates a new visualization template based on the configuration selections.
        /// </summary>
        /// <param name="templateName">Name of the template. (Please set it to an appropriate value as it will be displayed to the user).</param>
        /// <param name="configurationSelections">Collection of <see cref="ConfigurationSelection"/> objects based on which a visualization template will be created.</param>
        /// <param name="reportType">Type of the report.</param>
        /// <returns>The created visualization template.</returns>
        /// <remarks>
        /// <para>
        /// Before calling this method:
        /// <list>
        /// <item><description>Ensure that the setup state for each selected channel is set. (E.g. using the wizard dialog that can be created with <see cref="ChannelSelectionWizardManager"/> which automatically sets the setup state).</description></item>
        /// <item><description>Ensure that <see cref="ConfigurationSelection.IsConfigurationSelected"/> is set correctly. Especially ensure that if user selected no channels in a configuration, the configuration is not even added to the previewData or the parameter <paramref name="configurationSelections"/> (or make setting <see cref="ConfigurationSelection.IsConfigurationSelected"/> to <see langword="null"/>)."/>.</description></item>
        /// </list>
        /// </para>
        /// <para>
        /// It is possible, that the parameter <paramref name="configurationSelections"/> contains more than one object for the same configuration (i.e. for the same <see cref="IConfiguration"/> object). In this case
        /// all items are added to a single <see cref="TemplateData"/> object as long as the <see cref="ConfigurationSelection.IsConfigurationSelected"/> does not differ. Hence make sure that this property is
        /// set accordingly for all selections, that effect the same configuration.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">If <paramref name="configurationSelections"/> is <see langword="null">null</see>.</exception>
        public static IVisualizationTemplate CreateVisualizationTemplate(string templateName, ICollection<ConfigurationSelection> configurationSelections, AnalysisType reportType)
        {
            return CreateVisualizationTemplate(templateName, configurationSelections, reportType, null, null);
        }

        /// <summary>
        /// Creates a new visualization template based on the configuration selections.
        /// </summary>
        /// <param name="templateName">Name of the template. (Please set it to an appropriate value as it will be displayed to the user).</param>
        /// <param name="configurationSelections">Collection of <see cref="ConfigurationSelection"/> objects based on which a visualization template will be created.</param>
        /// <param name="reportType">Type of the report.</param>
        /// <param name="chartSetUpState">The chart setup state.</param>
        /// <param name="visualizationZoomPosition">The chart region.</param>
        /// <returns>
        /// The created visualization template.
        /// </returns>
        /// <remarks>
        /// <para>
        /// Before calling this method:
        /// <list>
        /// <item>
        /// <description>
        /// Ensure that the setup state for each selected channel is set.
        /// (E.g. using the wizard dialog that can be created with <see cref="ChannelSelectionWizardManager"/> which automatically sets the setup state).
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// Ensure that <see cref="ConfigurationSelection.IsConfigurationSelected"/> is set correctly. Especially ensure that if user selected no channels in a configuration,
        /// the configuration is not even added to the previewData or the parameter <paramref name="configurationSelections"/> (or make setting <see cref="ConfigurationSelection.IsConfigurationSelected"/> to <see langword="null"/>)."/>.
        /// </description>
        /// </item>
        /// </list>
        /// </para>
        /// <para>
        /// It is possible, that the parameter <paramref name="configurationSelections"/> contains more than one object for the same configuration (i.e. for the same <see cref="IConfiguration"/> object). In this case
        /// all items are added to a single <see cref="TemplateData"/> object as long as the <see cref="IsConfigurationSelected"/> does not differ. Hence make sure that this property is
        /// set accordingly for all selections, that effect the same configuration.
        /// </para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">If <paramref name="configurationSelections"/> is <see langword="null">null</see>.</exception>
        public static IVisualizationTemplate CreateVisualizationTemplate(string templateName, ICollection<ConfigurationSelection> configurationSelections, AnalysisType reportType, IChartSetUpState chartSetUpState, IVisualizationZoomPosition visualizationZoomPosition)
        {
            if (configurationSelections == null)
            {
                throw new System.ArgumentNullException("configurationSelections");
            }

            IList<ITemplateData> templateDataList = new List<ITemplateData>();

            foreach (ConfigurationSelection configurationSelection in configurationSelections)
            {
                IList<ITemplateChannelData> templateChannelDataList = new List<ITemplateChannelData>();
                IList<long> batchTemplateChannelData = new List<long>();
                bool batchesSelected = configurationSelection.IsConfigurationSelected != null && configurationSelection.IsConfigurationSelected.Value;

                foreach (ChildSelection child in configurationSelection.SelectedChildren)
                {
                    if (child.DeviceType == DisplayDeviceTypes.BatchSettings)
                    {
                        IBatchSetting batchSettings = child.BatchSettings;
                        batchTemplateChannelData.Add(batchSettings.DatabaseId);
                    }
                    else if (child.DeviceType == DisplayDeviceTypes.AnalogChannel || child.DeviceType == DisplayDeviceTypes.DigitalChannel)
                    {
                        TemplateChannelData channelData = new TemplateChannelData(child.Channel, child.ChannelSetUp)
                        {
                            IsMin = child.IsMinSelected,
                            MinChannelSetUp = child.MinChannelState,
                            IsMax = child.IsMaxSelected,
                            MaxChannelSetUp = child.MaxChannelState,
                            IsAverage = child.IsAverageSelected,
                            AverageChannelSetUp = child.AverageChannelState,
                            IsCounter = child.IsCounterSelected,
                            CounterChannelSetUp = child.CounterChannelState,
                            IsTotalCounter = child.IsTotalCounterSelected,
                            TotalCounterChannelSetUp = child.TotalCounterChannelState
                        };
                        templateChannelDataList.Add(channelData);
                    }
                }

                if (templateChannelDataList.Count > 0 || batchTemplateChannelData.Count > 0 || batchesSelected)
                {
                    TemplateData templateData = new TemplateData(configurationSelection.ParentDevice.DatabaseId, configurationSelection.Configuration.DatabaseId, configurationSelection.AnalysisType, templateChannelDataList, batchTemplateChannelData)
                    {
                        Name = configurationSelection.Name
                    };
                    templateDataList.Add(templateData);
                }
            }

            VisualizationTemplate template;
            if (chartSetUpState == null && visualizationZoomPosition == null)
            {
                template = new VisualizationTemplate(reportType);
            }
            else
            {
                template = new VisualizationTemplate(reportType, chartSetUpState, visualizationZoomPosition);
            }

            template.Name = templateName ?? string.Empty;
            template.AddTemplateData(templateDataList);
            return template;
        }

        private IList<ChildSelection> GetConfigurationChildren()
        {
            ChannelNumberComparer chComparer = new ChannelNumberComparer();

            SortedDictionary<IChannel, ChildSelection> analogChannels = new SortedDictionary<IChannel, ChildSelection>(chComparer);
            SortedDictionary<IChannel, ChildSelection> digitalChannels = new SortedDictionary<IChannel, ChildSelection>(chComparer);

            ChildSelection child;

            foreach (IChannel channel in this.Configuration.Channels)
            {
                if (channel.IsAnalog)
                {
                    if (!analogChannels.TryGetValue(channel, out child))
                    {
                        child = new ChildSelection(channel);
                        analogChannels.Add(channel, child);
                    }
                }
                else
                {
                    if (!digitalChannels.TryGetValue(channel, out child))
                    {
                        child = new ChildSelection(channel);
                        digitalChannels.Add(channel, child);
                    }
                }
            }

            List<ChildSelection> children = new List<ChildSelection>();

            foreach (ChildSelection childSelection in analogChannels.Values)
            {
                if (this.IsInsertChannelAllowed(childSelection.Channel))
                {
                    children.Add(childSelection);
                }
                else
                {
                    // visible, but not in group or does not have data, but appears in the chart as part of envelope curve
                    if (EnvelopeCurveHelper.GetCorrespondingEnvelopeCurve(children, (IAnalogChannel)childSelection.Channel) != null)
                    {
                        children.Add(childSelection);
                    }
                }
            }

            foreach (ChildSelection childSelection in digitalChannels.Values)
            {
                // digital channels can never logically appear as part of an envelope curve.
                if (this.IsInsertChannelAllowed(childSelection.Channel))
                {
                    children.Add(childSelection);
                }
            }

            // insert the batch settings that are not group settings
            foreach (IBatchSetting batch in this.Configuration.BatchSettings)
            {
                if (!batch.IsGroupSetting)
                {
                    children.Add(new ChildSelection(batch));
                }
            }

            // sort addedChildren and results
            List<SelectableItem> selectableItems = new List<SelectableItem>();
            foreach (ChildSelection channel in children)
            {
                var item = new SelectableItem(channel);
                selectableItems.Add(item);
            }

            var comparer = new SelectableItemComparer();
            selectableItems.Sort(comparer);
            List<ChildSelection> result = new List<ChildSelection>();

            foreach (SelectableItem item in selectableItems)
            {
                result.Add(item.ChildSelection);
            }

            return result;

        }

        private bool IsInsertChannelAllowed(IChannel channel)
        {
            return this.IsChannelVisible(channel) && (this.IsChannelActivated(channel) || this.IsReportDataAvailableForChannel(channel));
        }

        private bool IsReportDataAvailableForChannel(IChannel channel)
        {
            if (_databaseService == null || _databaseService.StructuralDatabaseLayer == null)
            {
                return false;
            }

            try
            {
                return _databaseService.MeasurementDatabaseLayer.IsReportDataAvailable(this.Configuration.DatabaseId, channel);
            }
            catch (DatabaseException dbEx)
            {
                EventLogger.Instance.Error(dbEx);
            }

            return false;
        }

        private bool IsChannelVisible(IChannel channel)
        {
            return channel.IsVisible;
        }

        private bool IsChannelActivated(IChannel channel)
        {
            if (this.Configuration.BatchSettings.Count == 0)
            {
                return true;
            }

            IBatchSetting groupBatchSetting = null;

            foreach (IBatchSetting batchSetting in this.Configuration.BatchSettings)
            {
                if (batchSetting.IsGroupSetting)
                {
                    groupBatchSetting = batchSetting;
                    break;
                }
            }

            if (groupBatchSetting == null)
            {
                return true;
            }

            foreach (IChannelGroup group in groupBatchSetting.Groups)
            {
                foreach (IChannelNumber channelInGroup in group.ChannelInGroup)
                {
                    if (channel.ChannelNumber == channelInGroup.Number && channel.IsAnalog == channelInGroup.IsAnalog)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

    }
}
