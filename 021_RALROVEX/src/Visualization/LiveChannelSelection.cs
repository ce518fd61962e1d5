#region Using directives

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.LiveDataInterfaces;
using Jalvirio.Fdm.Common.BusinessEntities.Templates;
using Jalvirio.Fdm.Common.BusinessEntities.Helper;

#endregion

namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Visualization
{
    /// <summary>
    /// Represents an instance of a <see cref="ILiveChannel"/> and its options and settings.
    /// </summary>
    [Serializable]
    public class LiveChannelSelection : ILiveChannelSelection, ISerializable, ICloneable
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="LiveChannelSelection"/> class.
		/// </summary>
        /// <param name="channel">The <see cref="ILiveChannel"/>.</param>
        public LiveChannelSelection(ILiveChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            LiveChannel = channel;

			switch (channel.Type)
			{
				case ChannelTypes.Frequency:
					ChannelSetUp = new ChannelSetUpState(ChartSequenceType.DiscreteSequence, ChannelDataType.Frequency, channel.Unit, channel.DecimalPlaces);
					break;
				case ChannelTypes.Interval:
					ChannelSetUp = new ChannelSetUpState(ChartSequenceType.IntervalSequence, ChannelDataType.Interval, channel.Unit, channel.DecimalPlaces);
					break;
				default:
					ChannelSetUp = new ChannelSetUpState(ChartSequenceType.DiscreteSequence, ChannelDataType.Frequency, channel.Unit, channel.DecimalPlaces);
				    break;
			}
			
			string counterType = TranslationHelper.GetCounterTypeText(((LiveChannel)LiveChannel).CounterType);
            ChannelSetUp.ChannelDisplayText = String.IsNullOrEmpty(counterType) ? string.Format("{0}: {1}", channel.Device.Name, channel.Name) : string.Format("{0}: {1} ({2})", channel.Device.Name, channel.Name, counterType);
            ChannelSetUp.Scale.MeasurementUnit = channel.Unit;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveChannelSelection"/> class.
        /// </summary>
        /// <param name="channel">The <see cref="ILiveChannelSelection"/> to clone.</param>
        public LiveChannelSelection(ILiveChannelSelection channel)
        {
            LiveChannel = ((ICloneable)channel.LiveChannel).Clone() as ILiveChannel;
            ChannelSetUp = channel.ChannelSetUp != null ? (IChannelSetUpState)channel.ChannelSetUp.Clone() : null;
        }

        /// <summary>
        /// Gets the <see cref="ILiveChannel"/>.
        /// </summary>
        public ILiveChannel LiveChannel { get; private set; }

        /// <summary>
        /// Gets or sets the channel set up state.
        /// </summary>
        public IChannelSetUpState ChannelSetUp { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveChannelSelection"/> class.
        /// </summary>
        /// <param name="info">A SerializationInfo object that contains the information required to deserialize the new object.</param>
        /// <param name="context">A StreamingContext object that contains contextual information about the source or destination.</param>
        public LiveChannelSelection(SerializationInfo info, StreamingContext context)
        {
            var channelData = (List<byte>)info.GetValue("LiveChannel", typeof(List<byte>));

            var index = 0;
            LiveChannel = new LiveChannel(channelData.ToArray(), ref index);

            ChannelSetUp = (ChannelSetUpState)info.GetValue("ChannelSetUp", typeof(ChannelSetUpState));
        }

        /// <summary>
        /// When implemented by a class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with information about the object.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"/>) for this serialization.</param>
        /// <exception cref="T:System.Security.Permissions.SecurityPermission">
        /// The caller does not have the required permission.
        /// </exception>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("LiveChannel", ((ILiveSerializer)LiveChannel).ToBytes());
            info.AddValue("ChannelSetUp", ChannelSetUp);
        }

        /// <summary>
        /// Creates a copy of this <see cref="LiveChannelSelection"/>.
        /// </summary>
        /// <returns>
        /// The clone, which is a copy of this <see cref="LiveChannelSelection"/>.
        /// </returns>
        public object Clone()
        {
            return new LiveChannelSelection((ILiveChannelSelection)this);
        }
    }
}
