using System;
using System.Runtime.Serialization;

using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    /// <summary>
    /// Representation of a digital channel for data storage.
    /// </summary>
    [Serializable]
    public class DigitalChannel : IDigitalChannel
    {
        // The Fdm-assemblies for Vii 4.3.x have a version number from 0 upwards.
        // When changing the serialization make sure to set this number to the next higher one!
        private const byte FdmVersionNumber = 0;
        private string _tag;
        private string _measurementUnit;
        private string _lowStateText;
        private string _highStateText;

        /// <summary>
        /// Required to be Serializable
        /// </summary>
        public DigitalChannel() { }

        public DigitalChannel(int channelNumber, string tag, string lowStateText, string highStateText, string measurementUnit, DigitalChannelValueType valueType, DataIntegrityType integrityType)
        {
            ChannelNumber = channelNumber;
            Tag = tag;
            LowStateText = lowStateText;
            HighStateText = highStateText;
            MeasurementUnit = measurementUnit;
            DigitalValueType = valueType;
            DataIntegrity = integrityType;
        }

        /// <summary>
        /// Deserialization constructor; required by ISerializable
        /// </summary>
        /// <param name="info">The instance to be deserialized with the serialization inforamtion</param>
        /// <param name="context">The streaming context</param>
        public DigitalChannel(SerializationInfo info, StreamingContext context)
        {
            // ReSharper disable UnusedVariable
#pragma warning disable 168
            var version = info.GetByte("FdmVersionNumber");
#pragma warning restore 168
            // ReSharper restore UnusedVariable

            DatabaseId = info.GetInt64("DatabaseId");
            DataIntegrity = (DataIntegrityType)info.GetValue("DataIntegrity", typeof(DataIntegrityType));
            ChannelNumber = info.GetInt32("ChannelNumber");
            Tag = info.GetString("Tag");
            MeasurementUnit = info.GetString("MeasurementUnit");
            LowStateText = info.GetString("LowStateText");
            HighStateText = info.GetString("HighStateText");
            DigitalValueType = (DigitalChannelValueType)info.GetValue("DigitalValueType", typeof(DigitalChannelValueType));
        }

        /// <summary>
        /// A copy constructor.
        /// </summary>
        /// <param name="digitalChannel">the channel to copy</param>
        protected DigitalChannel(IDigitalChannel digitalChannel)
        {
            DatabaseId = digitalChannel.DatabaseId;
            DataIntegrity = digitalChannel.DataIntegrity;
            ChannelNumber = digitalChannel.ChannelNumber;
            Tag = digitalChannel.Tag;
            MeasurementUnit = digitalChannel.MeasurementUnit;
            LowStateText = digitalChannel.LowStateText;
            HighStateText = digitalChannel.HighStateText;
            DigitalValueType = digitalChannel.DigitalValueType;
        }

        /// <summary>
        /// Gets/sets the Database ID of this particular channel. This
        /// value is invalid if the data has not been retrieved from the
        /// database. Because this object doesn't enforce immutability
        /// after the first ID has been set, care must be taken to not
        /// inadvertently set the ID more than once.
        /// </summary>
        public long DatabaseId { get; set; }

        /// <summary>
        /// Indicates whether the data in this channel has modified, added, or deleted entries.
        /// </summary>
        public DataIntegrityType DataIntegrity { get; set; }

        /// <summary>
        /// Gets/sets the number of this particular channel object.
        /// </summary>
        public int ChannelNumber { get; set; }

        /// <summary>
        /// Gets/sets the tag name of this channel.
        /// </summary>
        public string Tag
        {
            get { return _tag ?? (_tag = string.Empty); }
            set { _tag = value; }
        }

        /// <summary>
        /// Indicates whether this channel is an analog channel object
        /// </summary>
        public bool IsAnalog
        {
            get { return false; }
        }

        /// <summary>
        /// Gets/sets the measurement unit of this channel.
        /// </summary>
        public string MeasurementUnit
        {
            get { return _measurementUnit ?? (_measurementUnit = string.Empty); }
            set { _measurementUnit = value; }
        }

        /// <summary>
        /// Gets/sets the text to be displayed when the digital input is in an unasserted or low logic
        /// state.
        /// </summary>
        public string LowStateText
        {
            get { return _lowStateText ?? (_lowStateText = string.Empty); }
            set { _lowStateText = value; }
        }

        /// <summary>
        /// Gets/sets the text to be displayed when the digital input is in an asserted or high logic state.
        /// </summary>
        public string HighStateText
        {
            get { return _highStateText ?? (_highStateText = string.Empty); }
            set { _highStateText = value; }
        }

        /// <summary>
        /// Gets/sets the interpretation given to the digital values in this channel.
        /// </summary>
        public DigitalChannelValueType DigitalValueType { get; set; }

        /// <summary>
        /// Indicates whether this channel should be visible in any or the value types it supports.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return IsTrendVisible || IsReportVisible;
            }
        }

        /// <summary>
        /// Indicates whether the channel should be visible in the trend screens.
        /// </summary>
        public bool IsTrendVisible
        {
            get
            {
                return DigitalValueType == DigitalChannelValueType.ElapsedTimeState
                       || DigitalValueType == DigitalChannelValueType.Accumulator
                       || DigitalValueType == DigitalChannelValueType.RawCounter
                       || DigitalValueType == DigitalChannelValueType.RawBit;
            }
        }

        /// <summary>
        /// Indicates whether the channel should be visible in the report screens.
        /// </summary>
        public bool IsReportVisible
        {
            get
            {
                return DigitalValueType != DigitalChannelValueType.Unknown && DigitalValueType != DigitalChannelValueType.InstrumentationOutput;
            }
        }

        /// <summary>
        /// Indicates whether the channel should be an option in the trend screens.
        /// </summary>
        public bool IsTrendSelectable
        {
            get { return IsTrendVisible; }
        }

        /// <summary>
        /// Indicates whether the channel should be an option in the report screens.
        /// </summary>
        public bool IsReportSelectable
        {
            get
            {
                return DigitalValueType == DigitalChannelValueType.NaturalCounter
                       || DigitalValueType == DigitalChannelValueType.BacklightCounter
                       || DigitalValueType == DigitalChannelValueType.Accumulator
                       || DigitalValueType == DigitalChannelValueType.FlowCounter
                       || DigitalValueType == DigitalChannelValueType.ActiveEnergyMeterCounter
                       || DigitalValueType == DigitalChannelValueType.ReactiveEnergyMeterCounter;
            }
        }

        /// <summary>
        /// Indicates whether the channel should be rendered as a counter in the trend screens.
        /// </summary>
        public bool IsTrendCounter
        {
            get
            {
                return DigitalValueType == DigitalChannelValueType.Unknown
                       || DigitalValueType == DigitalChannelValueType.NaturalCounter
                       || DigitalValueType == DigitalChannelValueType.BacklightCounter
                       || DigitalValueType == DigitalChannelValueType.FlowCounter
                       || DigitalValueType == DigitalChannelValueType.InstrumentationOutput
                       || DigitalValueType == DigitalChannelValueType.ActiveEnergyMeterCounter
                       || DigitalValueType == DigitalChannelValueType.ReactiveEnergyMeterCounter;
            }
        }

        /// <summary>
        /// Indicates whether the channel should be rendered as a state in the trend screens.
        /// </summary>
        public bool IsTrendState
        {
            get
            {
                return DigitalValueType == DigitalChannelValueType.ElapsedTimeState
                       || DigitalValueType == DigitalChannelValueType.RawBit
                       || DigitalValueType == DigitalChannelValueType.Accumulator
                       || DigitalValueType == DigitalChannelValueType.SwitchClosure
                       || DigitalValueType == DigitalChannelValueType.RawCounter;
            }
        }

        /// <summary>
        /// Evaluates if this digital channel is equal to another channel.
        /// </summary>
        /// <param name="other">The object to compare.</param>
        /// <returns>true if the two object are equal; otherwise, false</returns>
        /// <seealso cref="M:System.IEquatable.Equals(System.Object)"/>
        public bool Equals(IChannel other)
        {
            if (other == null)
                return false;

            var otherDigital = other as IDigitalChannel;

            if (otherDigital == null)
                return false;

            return
                IsAnalog == other.IsAnalog &&
                DataIntegrity == other.DataIntegrity &&
                ChannelNumber == other.ChannelNumber &&
                Tag == other.Tag &&
                MeasurementUnit == other.MeasurementUnit &&
                LowStateText == otherDigital.LowStateText &&
                HighStateText == otherDigital.HighStateText &&
                DigitalValueType == otherDigital.DigitalValueType;
        }

        /// <summary>
        /// Determines if the other channel can merge into this channel
        /// </summary>
        /// <param name="destination">the channel being merged into</param>
        /// <returns>ChannelMergeResult.FullyCompatible if the channels are compatible
        /// for merging; otherwise an enumeration detailing the reason why the
        /// channels are incompatible is returned</returns>
        public ChannelMergeResult Mergeable(IChannel destination)
        {
            if (destination == null)
                return ChannelMergeResult.NotPossible;

            var dest = destination as IDigitalChannel;

            if (dest == null)
                return ChannelMergeResult.NotPossible;

            if (IsAnalog != dest.IsAnalog ||
                DataIntegrity != dest.DataIntegrity ||
                ChannelNumber != dest.ChannelNumber ||
                DigitalValueType != dest.DigitalValueType)
                return ChannelMergeResult.NotPossible;

            if (Tag != dest.Tag)
                return ChannelMergeResult.DifferentTag;

            if (MeasurementUnit != dest.MeasurementUnit)
                return ChannelMergeResult.DifferentMeasurementUnit;

            if (LowStateText != dest.LowStateText)
                return ChannelMergeResult.DifferentLowStateText;

            if (HighStateText != dest.HighStateText)
                return ChannelMergeResult.DifferentHighStateText;

            return ChannelMergeResult.FullyCompatible;
        }
        
        /// <summary>
        /// Evaluates if this digital channel is equal to another channel.
        /// </summary>
        /// <param name="other">The object to compare.</param>
        /// <returns>true if the two object are equal; otherwise, false</returns>
        /// <seealso cref="M:System.IEquatable.Equals(System.Object)"/>
        public bool EqualsIgnoreChannelNumber(IChannel other)
        {
            if (other == null)
                return false;

            var otherDigital = other as IDigitalChannel;

            if (otherDigital == null)
                return false;

            return
                IsAnalog == other.IsAnalog &&
                DataIntegrity == other.DataIntegrity &&
                Tag == other.Tag &&
                MeasurementUnit == other.MeasurementUnit &&
                LowStateText == otherDigital.LowStateText &&
                HighStateText == otherDigital.HighStateText &&
                DigitalValueType == otherDigital.DigitalValueType;
        }

        /// <summary>
        /// Serializes the data fields of the object
        /// </summary>
        /// <param name="info">The SerializationInfo to write to</param>
        /// <param name="context">The StreamingContext</param>
        /// <exception cref="ArgumentNullException"><paramref name="info"/> is a null reference.</exception>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("FdmVersionNumber", FdmVersionNumber);
            info.AddValue("DatabaseId", DatabaseId);
            info.AddValue("DataIntegrity", DataIntegrity);
            info.AddValue("ChannelNumber", ChannelNumber);
            info.AddValue("Tag", Tag);
            info.AddValue("MeasurementUnit", MeasurementUnit);
            info.AddValue("LowStateText", LowStateText);
            info.AddValue("HighStateText", HighStateText);
            info.AddValue("DigitalValueType", DigitalValueType);
        }

        /// <summary>
        /// Creates a copy of this channel.
        /// </summary>
        /// <returns>the copy</returns>
        public object Clone()
        {
            return new DigitalChannel(this);
        }
    }
}
