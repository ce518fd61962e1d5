using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.BusinessEntities.Templates
{
    /// <summary>
    /// Implements the ITemplateChannelData interface.
    /// </summary>
    [Serializable]
    public class TemplateChannelData : ITemplateChannelData, ICloneable, ISerializable
    {
        const byte FdmVersionNumber = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateChannelData"/> class.
        /// </summary>
        /// <param name="channel">The channel.</param>
        public TemplateChannelData(IChannel channel)
        {
            Channel = channel;
            ChannelSetUp = new ChannelSetUpState();
            ChannelSetUp.Scale.DecimalPlaces = ChannelSetUpState.GetGuiPrecision(channel);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateChannelData"/> class.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="channelSetUpState">State of the channel set up.</param>
        public TemplateChannelData(IChannel channel, IChannelSetUpState channelSetUpState)
        {
            Channel = channel;
            ChannelSetUp = channelSetUpState;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateChannelData"/> class.
        /// </summary>
        /// <param name="info">Serialization Info</param>
        /// <param name="context">Streaming Context</param>
        public TemplateChannelData(SerializationInfo info, StreamingContext context)
        {
            byte fdmVersion = info.GetByte("FdmVersionNumber");

            Channel = (IChannel) info.GetValue("Channel", typeof (IChannel));
            ChannelSetUp = (IChannelSetUpState) info.GetValue("ChannelSetUp", typeof (IChannelSetUpState));
            IsMin = info.GetBoolean("IsMin");
            MinChannelSetUp = (IChannelSetUpState) info.GetValue("MinChannelSetUp", typeof (IChannelSetUpState));
            IsMax = info.GetBoolean("IsMax");
            MaxChannelSetUp = (IChannelSetUpState) info.GetValue("MaxChannelSetUp", typeof (IChannelSetUpState));
            IsAverage = info.GetBoolean("IsAverage");
            AverageChannelSetUp = (IChannelSetUpState) info.GetValue("AverageChannelSetUp", typeof (IChannelSetUpState));
            IsCounter = info.GetBoolean("IsCounter");
            CounterChannelSetUp = (IChannelSetUpState) info.GetValue("CounterChannelSetUp", typeof (IChannelSetUpState));


            if (fdmVersion == 0)
            {
                IsTotalCounter = IsCounter;
                if (IsTotalCounter)
                {
                    var analogChannel = Channel as IAnalogChannel;
                    if (analogChannel != null)
                    {
                        if (analogChannel.AnalogValueType == AnalogChannelValueType.Concentration_ppb ||
                            analogChannel.AnalogValueType == AnalogChannelValueType.Concentration_ppm ||
                            analogChannel.AnalogValueType == AnalogChannelValueType.Flow_m3_h ||
                            analogChannel.AnalogValueType == AnalogChannelValueType.MassFlow_kg_h)
                        {
                            IsTotalCounter = false;
                        }
                    }
                }

                if (CounterChannelSetUp != null)
                    TotalCounterChannelSetUp = (IChannelSetUpState)((ICloneable)CounterChannelSetUp).Clone();
                return;
            }

            if (fdmVersion > 0)
            {
                IsTotalCounter = info.GetBoolean("IsTotalCounter");
                TotalCounterChannelSetUp = (IChannelSetUpState) info.GetValue("TotalCounterChannelSetUp", typeof(IChannelSetUpState));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateChannelData"/> class.
        /// </summary>
        /// <param name="templateChannelData">The template channel data.</param>
        protected TemplateChannelData(ITemplateChannelData templateChannelData)
        {
            Channel = (IChannel) ((ICloneable) templateChannelData.Channel).Clone();
            if (templateChannelData.ChannelSetUp != null)
                ChannelSetUp = (IChannelSetUpState) ((ICloneable) templateChannelData.ChannelSetUp).Clone();
            IsMin = templateChannelData.IsMin;
            if (templateChannelData.MinChannelSetUp != null)
                MinChannelSetUp = (IChannelSetUpState) ((ICloneable) templateChannelData.MinChannelSetUp).Clone();
            IsMax = templateChannelData.IsMax;
            if (templateChannelData.MaxChannelSetUp != null)
                MaxChannelSetUp = (IChannelSetUpState) ((ICloneable) templateChannelData.MaxChannelSetUp).Clone();
            IsAverage = templateChannelData.IsAverage;
            if (templateChannelData.AverageChannelSetUp != null)
                AverageChannelSetUp = (IChannelSetUpState) ((ICloneable) templateChannelData.AverageChannelSetUp).Clone();
            IsCounter = templateChannelData.IsCounter;
            if (templateChannelData.CounterChannelSetUp != null)
                CounterChannelSetUp = (IChannelSetUpState) ((ICloneable) templateChannelData.CounterChannelSetUp).Clone();
            IsTotalCounter = templateChannelData.IsTotalCounter;
            if (templateChannelData.TotalCounterChannelSetUp != null)
                TotalCounterChannelSetUp = (IChannelSetUpState)((ICloneable)templateChannelData.TotalCounterChannelSetUp).Clone();
        }

        #region ITemplateChannelData Members

        /// <summary>
        /// the selected channel
        /// </summary>
        public IChannel Channel { get; set; }

        /// <summary>
        /// the channel settings of the master channel
        /// </summary>
        public IChannelSetUpState ChannelSetUp { get; set; }

        /// <summary>
        /// is selected for minimum export
        /// </summary>
        public bool IsMin { get; set; }

        /// <summary>
        /// the channel settings of the minimum channel
        /// </summary>
        public IChannelSetUpState MinChannelSetUp { get; set; }

        /// <summary>
        /// is selected for maximum export
        /// </summary>
        public bool IsMax { get; set; }

        /// <summary>
        /// the channel settings of the maximum
        /// </summary>
        public IChannelSetUpState MaxChannelSetUp { get; set; }

        /// <summary>
        /// is selected for average
        /// </summary>
        public bool IsAverage { get; set; }

        /// <summary>
        /// the channel settings of the average
        /// </summary>
        public IChannelSetUpState AverageChannelSetUp { get; set; }

        /// <summary>
        /// is selected for counter information
        /// </summary>
        public bool IsCounter { get; set; }

        /// <summary>
        /// the channel settings of the counter
        /// </summary>
        public IChannelSetUpState CounterChannelSetUp { get; set; }

        /// <summary>
        /// <see cref="ITemplateChannelData.IsTotalCounter"/>
        /// </summary>
        public bool IsTotalCounter { get; set; }

        /// <summary>
        /// <see cref="ITemplateChannelData.TotalCounterChannelSetUp"/>
        /// </summary>
        public IChannelSetUpState TotalCounterChannelSetUp { get; set; }

        #endregion
        #region ICloneable Members
        /// <summary>
        /// clone the object
        /// </summary>
        /// <returns>The cloned Template</returns>
        public object Clone()
        {
            return new TemplateChannelData(this);
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        ///  <see cref="System.Runtime.Serialization.ISerializable"/>
        /// </summary>
        /// <param name="info"><see cref="System.Runtime.Serialization.ISerializable"/></param>
        /// <param name="context"><see cref="System.Runtime.Serialization.ISerializable"/></param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Save genric information needed to deserialize this class
            info.AddValue("FdmVersionNumber", FdmVersionNumber);

            // Save serialization specific information
            info.AddValue("Channel", Channel);

            info.AddValue("ChannelSetUp", ChannelSetUp);
            info.AddValue("IsMin", IsMin);
            info.AddValue("MinChannelSetUp", MinChannelSetUp);
            info.AddValue("IsMax", IsMax);
            info.AddValue("MaxChannelSetUp", MaxChannelSetUp);
            info.AddValue("IsAverage", IsAverage);
            info.AddValue("AverageChannelSetUp", AverageChannelSetUp);
            info.AddValue("IsCounter", IsCounter);
            info.AddValue("CounterChannelSetUp", CounterChannelSetUp);
            info.AddValue("IsTotalCounter", IsTotalCounter);
            info.AddValue("TotalCounterChannelSetUp", TotalCounterChannelSetUp);
        }

        #endregion

    }
}
