namespace Jalvirio.Fdm.Common.SharedUserInterfaces.CommonSelections
{
    using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
    using Jalvirio.Fdm.Common.Interfaces.Enums;
    using Jalvirio.Fdm.Common.Interfaces.TemplateService;

    using Jalvirio.Fdm.Common.BusinessEntities.Helper;
    using Jalvirio.Fdm.Common.BusinessEntities.Templates;

    /// <summary>
    /// Represents a channel or batch setting in the configuration.
    /// </summary>
    public class ChildSelection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChildSelection"/> class.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <exception cref="System.ArgumentNullException">If <paramref name="channel"/> is <see langword="null">null</see>.</exception>
        public ChildSelection(IChannel channel)
        {
            if (channel == null)
            {
                throw new System.ArgumentNullException("channel");
            }

            this.ChildNumber = channel.ChannelNumber;
            this.ChildName = channel.Tag;
            this.DeviceType = channel.IsAnalog ? DisplayDeviceTypes.AnalogChannel : DisplayDeviceTypes.DigitalChannel;
            this.Channel = channel;

            IAnalogChannel analogChannel = channel as IAnalogChannel;
            if (analogChannel != null)
            {
                byte precision = ChannelSetUpState.GetGuiPrecision(channel);
                string convertedMeasurementUnit = ColumnFormatter.GetConvertedMeasurementUnit(analogChannel, analogChannel.GuiUnit);
                this.ChannelSetUp = new ChannelSetUpState(ChartSequenceType.Trend, ChannelDataType.Instantaneous, convertedMeasurementUnit, precision);

                this.MinChannelState = new ChannelSetUpState(ChartSequenceType.Trend, ChannelDataType.Average, channel.MeasurementUnit, precision);
                this.MaxChannelState = new ChannelSetUpState(ChartSequenceType.Trend, ChannelDataType.Average, channel.MeasurementUnit, precision);
                this.AverageChannelState = new ChannelSetUpState(ChartSequenceType.Trend, ChannelDataType.Average, channel.MeasurementUnit, precision);

                string counterMeasurementUnit = MeasurementFormatter.GetCounterMeasurementUnit(analogChannel);
                this.CounterChannelState = new ChannelSetUpState(ChartSequenceType.TrendCounter, ChannelDataType.Average, counterMeasurementUnit, precision);
                this.TotalCounterChannelState = new ChannelSetUpState(ChartSequenceType.TrendCounter, ChannelDataType.Average, counterMeasurementUnit, precision);
            }
            else
            {
                this.ChannelSetUp = new ChannelSetUpState(ChartSequenceType.TrendState, ChannelDataType.State, this.Channel.MeasurementUnit, 0);

                this.MinChannelState = new ChannelSetUpState(ChartSequenceType.Trend, ChannelDataType.AverageOn, string.Empty, 0);
                this.MaxChannelState = new ChannelSetUpState(ChartSequenceType.Trend, ChannelDataType.AverageOn, string.Empty, 0);
                this.AverageChannelState = new ChannelSetUpState(ChartSequenceType.Trend, ChannelDataType.AverageOn, string.Empty, 0);

                string counterMeasurementUnit = MeasurementFormatter.GetCounterMeasurementUnit((IDigitalChannel)channel);
                this.CounterChannelState = new ChannelSetUpState(ChartSequenceType.TrendCounter, ChannelDataType.AverageOn, counterMeasurementUnit, 0);
                this.TotalCounterChannelState = new ChannelSetUpState(ChartSequenceType.TrendCounter, ChannelDataType.AverageOn, counterMeasurementUnit, 0);
            }

            this.InitializeAvailableChannelTypes();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChildSelection"/> class.
        /// </summary>
        /// <param name="batchSetting">The batch settings.</param>
        /// <exception cref="System.ArgumentNullException">If <paramref name="batchSetting"/> is <see langword="null">null</see>.</exception>
        public ChildSelection(IBatchSetting batchSetting)
        {
            if (batchSetting == null)
            {
                throw new System.ArgumentNullException("batchSetting");
            }

            this.ChildNumber = batchSetting.DatabaseId;
            this.ChildName = batchSetting.Description;
            this.DeviceType = DisplayDeviceTypes.BatchSettings;
            this.BatchSettings = batchSetting;

            this.InitializeAvailableChannelTypes();
        }

        /// <summary>
        /// Gets or sets the channel/batch setting number.
        /// </summary>
        /// <value>The channel/batch setting number.</value>
        public long ChildNumber
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the name of the child.
        /// </summary>
        /// <value>The name of the child.</value>
        public string ChildName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type of the device.
        /// </summary>
        /// <value>The type of the device.</value>
        public DisplayDeviceTypes DeviceType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the channel set up. An instance of <see cref="IChannelSetUpState"/>.
        /// </summary>
        /// <value>The channel set up.</value>
        public IChannelSetUpState ChannelSetUp
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the available channel types.
        /// </summary>
        /// <value>The available channel types.</value>
        public WizardChannelTypes AvailableChannelTypes
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the selected channel types.
        /// </summary>
        /// <value>The selected channel types.</value>
        public WizardChannelTypes SelectedChannelTypes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the inner channel presented by this <see cref="ChildSelection"/>.
        /// </summary>
        /// <value>The channel.</value>
        public IChannel Channel
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the inner batch settings presented by this <see cref="ChildSelection"/>.
        /// </summary>
        /// <value>The batch settings.</value>
        public IBatchSetting BatchSettings
        {
            get;
            private set;
        }

        /* Channel Setups */
        #region Setup States / Selections

        /// <summary>
        /// Gets or sets a value indicating whether instantaneous setup is selected.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if instantaneous setup is selected; otherwise, <see langword="false"/>.
        /// </value>
        public bool IsInstantaneousSelected
        {
            get
            {
                return (this.SelectedChannelTypes & WizardChannelTypes.Instantaneous) == WizardChannelTypes.Instantaneous;
            }

            set
            {
                if (value)
                {
                    this.SelectedChannelTypes |= WizardChannelTypes.Instantaneous;
                }
                else
                {
                    this.SelectedChannelTypes &= ~WizardChannelTypes.Instantaneous;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether min setup is selected.
        /// </summary>
        /// <value>
        /// 	<see langword="true"/> if min setup is selected; otherwise, <see langword="false"/>.
        /// </value>
        public bool IsMinSelected
        {
            get
            {
                return (this.SelectedChannelTypes & WizardChannelTypes.Min) == WizardChannelTypes.Min;
            }

            set
            {
                if (value)
                {
                    this.SelectedChannelTypes |= WizardChannelTypes.Min;
                }
                else
                {
                    this.SelectedChannelTypes &= ~WizardChannelTypes.Min;
                }
            }
        }

        /// <summary>
        /// Gets or sets the min chart channel set up.
        /// </summary>
        /// <value>The min chart channel set up.</value>
        public IChannelSetUpState MinChannelState
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether max setup is selected.
        /// </summary>
        /// <value>
        /// 	<see langword="true"/> if max setup is selected; otherwise, <see langword="false"/>.
        /// </value>
        public bool IsMaxSelected
        {
            get
            {
                return (this.SelectedChannelTypes & WizardChannelTypes.Max) == WizardChannelTypes.Max;
            }

            set
            {
                if (value)
                {
                    this.SelectedChannelTypes |= WizardChannelTypes.Max;
                }
                else
                {
                    this.SelectedChannelTypes &= ~WizardChannelTypes.Max;
                }
            }
        }

        /// <summary>
        /// Gets or sets the max chart channel set up.
        /// </summary>
        /// <value>The max chart channel set up.</value>
        public IChannelSetUpState MaxChannelState
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether average setup is selected.
        /// </summary>
        /// <value>
        ///     <see langword="true"/> if average setup is selected; otherwise, <see langword="false"/>.
        /// </value>
        public bool IsAverageSelected
        {
            get
            {
                return (this.SelectedChannelTypes & WizardChannelTypes.Average) == WizardChannelTypes.Average;
            }

            set
            {
                if (value)
                {
                    this.SelectedChannelTypes |= WizardChannelTypes.Average;
                }
                else
                {
                    this.SelectedChannelTypes &= ~WizardChannelTypes.Average;
                }
            }
        }

        /// <summary>
        /// Gets or sets the average chart channel set up.
        /// </summary>
        /// <value>The average chart channel set up.</value>
        public IChannelSetUpState AverageChannelState
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether counter setup is selected.
        /// </summary>
        /// <value>
        ///     <see langword="true"/> if counter setup is selected; otherwise, <see langword="false"/>.
        /// </value>
        public bool IsCounterSelected
        {
            get
            {
                return (this.SelectedChannelTypes & WizardChannelTypes.Counter) == WizardChannelTypes.Counter;
            }

            set
            {
                if (value)
                {
                    this.SelectedChannelTypes |= WizardChannelTypes.Counter;
                }
                else
                {
                    this.SelectedChannelTypes &= ~WizardChannelTypes.Counter;
                }
            }
        }

        /// <summary>
        /// Gets or sets the counter chart channel set up.
        /// </summary>
        /// <value>The counter chart channel set up.</value>
        public IChannelSetUpState CounterChannelState
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether total counter setup is selected.
        /// </summary>
        /// <value>
        ///     <see langword="true"/> if total counter setup is selected; otherwise, <see langword="false"/>.
        /// </value>
        public bool IsTotalCounterSelected
        {
            get
            {
                return (this.SelectedChannelTypes & WizardChannelTypes.TotalCounter) == WizardChannelTypes.TotalCounter;
            }

            set
            {
                if (value)
                {
                    this.SelectedChannelTypes |= WizardChannelTypes.TotalCounter;
                }
                else
                {
                    this.SelectedChannelTypes &= ~WizardChannelTypes.TotalCounter;
                }
            }
        }

        /// <summary>
        /// Gets or sets the total counter chart channel set up.
        /// </summary>
        /// <value>The total counter chart channel set up.</value>
        public IChannelSetUpState TotalCounterChannelState
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether status setup is selected.
        /// </summary>
        /// <value>
        /// 	<see langword="true"/> if status setup is selected; otherwise, <see langword="false"/>.
        /// </value>
        public bool IsStatusSelected
        {
            get
            {
                return (this.SelectedChannelTypes & WizardChannelTypes.Status) == WizardChannelTypes.Status;
            }

            set
            {
                if (value)
                {
                    this.SelectedChannelTypes |= WizardChannelTypes.Status;
                }
                else
                {
                    this.SelectedChannelTypes &= ~WizardChannelTypes.Status;
                }
            }
        }
        #endregion

        /// <summary>
        /// Initializes the available channel types.
        /// </summary>
        private void InitializeAvailableChannelTypes()
        {
            this.AvailableChannelTypes = WizardChannelTypes.None;

            if (this.Channel == null)
            {
                return;
            }

            IAnalogChannel analogChannel = this.Channel as IAnalogChannel;
            if (analogChannel != null)
            {
                if (analogChannel.IsInstantaneous)
                {
                    this.AvailableChannelTypes |= WizardChannelTypes.Instantaneous;
                }

                if (analogChannel.IsMin)
                {
                    this.AvailableChannelTypes |= WizardChannelTypes.Min;
                }

                if (analogChannel.IsMax)
                {
                    this.AvailableChannelTypes |= WizardChannelTypes.Max;
                }

                if (analogChannel.IsAverage)
                {
                    this.AvailableChannelTypes |= WizardChannelTypes.Average;
                }

                if (analogChannel.IsCounter)
                {
                    this.AvailableChannelTypes |= WizardChannelTypes.Counter;
                }
            }
            else
            {
                IDigitalChannel digitalChannel = this.Channel as IDigitalChannel;
                if (digitalChannel != null)
                {
                    if (digitalChannel.IsTrendCounter)
                    {
                        this.AvailableChannelTypes |= WizardChannelTypes.Counter;
                    }

                    if (digitalChannel.IsTrendState)
                    {
                        this.AvailableChannelTypes |= WizardChannelTypes.Status;
                    }
                }
            }
        }
    }
}
