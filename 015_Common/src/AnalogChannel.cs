using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using AutoRanging;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    /// <summary>
    /// Represents the data of a analog input setting
    /// </summary>
    [Serializable]
    public class AnalogChannel : IAnalogChannel
    {
        private const byte FdmVersionNumber = 3;

        #region IBusinessEntity Members

        /// <summary>
        /// Gets or sets the database id.
        /// </summary>
        /// <value>The database id.</value>
        /// <returns>The database id.</returns>
        public Int64 DatabaseId { get; set; }

        /// <summary>
        /// Gets or sets the data integrity.
        /// </summary>
        /// <value>The data integrity.</value>
        /// <returns>The data integrity.</returns>
        public DataIntegrityType DataIntegrity { get; set; }

        #endregion

        #region IChannel Members

        /// <summary>
        /// Gets or sets the channel number.
        /// </summary>
        /// <value>The channel number.</value>
        /// <returns>The channel number.</returns>
        public Int32 ChannelNumber { get; set; }

        private string _tag;
        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        /// <value>The tag.</value>
        /// <returns>The tag.</returns>
        public String Tag
        {
            get { return _tag ?? (_tag = string.Empty); }
            set { _tag = value; }
        }

        private string _measurementUnit;
        /// <summary>
        /// Gets or sets the measurement unit.
        /// </summary>
        /// <value>The measurement unit.</value>
        /// <returns>The measurement unit.</returns>
        public String MeasurementUnit
        {
            get { return _measurementUnit ?? (_measurementUnit = string.Empty); }
            set { _measurementUnit = value; }
        }

        #endregion

        #region IAnalogChannel Members

        /// <summary>
        /// Gets or sets the type of the analog value.
        /// </summary>
        /// <value>The type of the analog value.</value>
        /// <returns>The type of the analog value.</returns>
        public AnalogChannelValueType AnalogValueType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is integration.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is integration; otherwise, <c>false</c>.
        /// </value>
        /// <returns><c>true</c> if this instance is integration; otherwise, <c>false</c>.</returns>
        public Boolean IsIntegration { get; set; }

        string _integrationDimension;
        /// <summary>
        /// Gets or sets the int dimension.
        /// </summary>
        /// <value>The int dimension.</value>
        /// <returns>The int dimension.</returns>
        public String IntegrationDimension 
        {
            get => _integrationDimension ?? (_integrationDimension = string.Empty);
            set => _integrationDimension = value;
        }

        /// <summary>
        /// Gets or sets the precision.
        /// </summary>
        /// <value>The precision.</value>
        /// <returns>The precision.</returns>
        public Byte Precision { get; set; }

        string _processValue;
        /// <summary>
        /// Gets or sets the process value.
        /// </summary>
        /// <value>The process value.</value>
        /// <returns>The process value.</returns>
        public String ProcessValue 
        {
            get => _processValue ?? (_processValue = string.Empty);
            set => _processValue = value;
        }

        /// <summary>
        /// Gets or sets the scale.
        /// </summary>
        /// <value>The scale.</value>
        /// <returns>The scale.</returns>
        public Single Scale { get; set; }

        /// <summary>
        /// Gets or sets the standard unit.
        /// </summary>
        /// <value>The standard unit.</value>
        /// <returns>The standard unit.</returns>
        public UnitId StandardUnit { get; set; }

        /// <summary>
        /// Gets or sets the GUI unit.
        /// </summary>
        /// <value>The GUI unit.</value>
        /// <returns>The GUI unit.</returns>
        public UnitId GuiUnit { get; set; }

        /// <summary>
        /// Gets or sets the standard format.
        /// </summary>
        /// <value>The standard format.</value>
        /// <returns>The standard format.</returns>
        public FormatId StandardFormat { get; set; }

        /// <summary>
        /// Gets or sets the GUI format.
        /// </summary>
        /// <value>The GUI format.</value>
        /// <returns>The GUI format.</returns>
        public FormatId GuiFormat { get; set; }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalogChannel"/> class.
        /// </summary>
        public AnalogChannel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalogChannel"/> class.
        /// </summary>
        public AnalogChannel(int channelNumber, string tag, string measurementUnit, byte precision, AnalogChannelValueType valueType,
                             bool isIntegration, DataIntegrityType integrityType, string integrationDimension)
        {
            ChannelNumber = channelNumber;
            Tag = tag;
            MeasurementUnit = measurementUnit;
            Precision = precision;
            AnalogValueType = valueType;
            IsIntegration = isIntegration;
            DataIntegrity = integrityType;
            ProcessValue = string.Empty;
            Scale = 1.0f;
            IntegrationDimension = integrationDimension;
            StandardUnit = UnitId.Undefined;
            GuiUnit = UnitId.Undefined;
            StandardFormat = FormatId.Undefined;
            GuiFormat = FormatId.Undefined;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalogChannel"/> class.
        /// </summary>
        /// <param name="info">Holds the serialized object data for the analog channel.</param>
        /// <param name="context">Describes the source and destination of the serialized stream specified by info.</param>
        public AnalogChannel(SerializationInfo info, StreamingContext context)
        {
            byte version = info.GetByte("FdmVersionNumber");

            DatabaseId = info.GetInt64("DatabaseId");
            DataIntegrity = (DataIntegrityType)info.GetValue("DataIntegrity", typeof(DataIntegrityType));

            ChannelNumber = info.GetInt32("ChannelNumber");
            Tag = info.GetString("Tag");
            MeasurementUnit = info.GetString("MeasurementUnit");

            AnalogValueType = (AnalogChannelValueType)info.GetValue("AnalogValueType", typeof(AnalogChannelValueType));
            IsIntegration = info.GetBoolean("IsIntegration");
            Precision = info.GetByte("Precision");
            ProcessValue = string.Empty;
            Scale = 1.0F;
            if (version >= 1)
            {
                ProcessValue = info.GetString("ProcessValue");
                Scale = info.GetSingle("Scale");
            }
            IntegrationDimension = string.Empty;
            if (version >= 2)
            {
                IntegrationDimension = info.GetString("IntegrationDimension");
            }
            StandardUnit = UnitId.Undefined;
            GuiUnit = UnitId.Undefined;
            StandardFormat = FormatId.Undefined;
            GuiFormat = FormatId.Undefined;
            if (version >= 3)
            {
                StandardUnit = (UnitId)info.GetValue("StandardUnit", typeof(UnitId));
                GuiUnit = (UnitId)info.GetValue("GuiUnit", typeof(UnitId));
                StandardFormat = (FormatId)info.GetValue("StandardFormat", typeof(FormatId));
                GuiFormat = (FormatId)info.GetValue("GuiFormat", typeof(FormatId));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalogChannel"/> class.
        /// </summary>
        /// <param name="analogChannel">the analog input setting to copy.</param>
        protected AnalogChannel(IAnalogChannel analogChannel)
        {
            DatabaseId = analogChannel.DatabaseId;
            DataIntegrity = analogChannel.DataIntegrity;

            ChannelNumber = analogChannel.ChannelNumber;
            Tag = analogChannel.Tag;
            MeasurementUnit = analogChannel.MeasurementUnit;

            AnalogValueType = analogChannel.AnalogValueType;
            IsIntegration = analogChannel.IsIntegration;
            IntegrationDimension = analogChannel.IntegrationDimension;
            Precision = analogChannel.Precision;
            ProcessValue = analogChannel.ProcessValue;
            Scale = analogChannel.Scale;
            StandardUnit = analogChannel.StandardUnit;
            GuiUnit = analogChannel.GuiUnit;
            StandardFormat = analogChannel.StandardFormat;
            GuiFormat = analogChannel.GuiFormat;
        }

        #endregion

        #region IChannel Members

        /// <summary>
        /// Gets a value indicating whether this instance is analog.
        /// </summary>
        /// <value><c>true</c> if this instance is analog; otherwise, <c>false</c>.</value>
        /// <returns><c>true</c> if this instance is analog; otherwise, <c>false</c>.</returns>
        public Boolean IsAnalog => true;

        /// <summary>
        /// Gets or sets the measuring channel.  This is a wrapper for <see cref="IntegrationDimension"/>.
        /// </summary>
        /// <value>The measuring channel.</value>
        /// <returns>The measuring channel.</returns>
        /// <remarks>Though perhaps not ideal, I am wrapping the <see cref="IntegrationDimension"/> property
        /// so that my controls work uniformly for both <see cref="AnalogChannel"/> and <see cref="DigitalChannel"/>
        /// instances.</remarks>
        /// <seealso cref="DigitalChannel"/>
        public String MeasuringChannel
        {
            get => IntegrationDimension; 
            set => IntegrationDimension = value; 
        }

        /// <summary>
        /// Gets a value indicating whether this instance represents an instantaneous value.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance represents an instantaneous value; otherwise, <c>false</c>.
        /// </value>
        /// <returns>
        /// <c>true</c> if this instance represents an instantaneous value; otherwise, <c>false</c>.
        /// </returns>
        public Boolean IsInstantaneous =>
            (this.AnalogValueType == AnalogChannelValueType.Instantaneous) ||
            (this.AnalogValueType == AnalogChannelValueType.LOGARITHMIC_INSTANTANEUS) ||
            (this.AnalogValueType == AnalogChannelValueType.INST_VALUE) ||
            (this.AnalogValueType == AnalogChannelValueType.ANA_HART1);
        
        /// <summary>
        /// Gets a value indicating whether this instance represents a minimum value.
        /// </summary>
        /// <value><c>true</c> if this instance represents a minimum value; otherwise, <c>false</c>.</value>
        /// <returns><c>true</c> if this instance represents a minimum value; otherwise, <c>false</c>.</returns>
        public Boolean IsMin =>
            (this.AnalogValueType == AnalogChannelValueType.Min) ||
            (this.AnalogValueType == AnalogChannelValueType.LOGARITHMIC_MINIMUM) ||
            (this.AnalogValueType == AnalogChannelValueType.MIN_AVG_MAX_MIN) ||
            (this.AnalogValueType == AnalogChannelValueType.MIN_AVG_MAX_AVG);
        
        /// <summary>
        /// Gets a value indicating whether this instance represents a maximum value.
        /// </summary>
        /// <value><c>true</c> if this instance represents a maximum value; otherwise, <c>false</c>.</value>
        /// <returns><c>true</c> if this instance represents a maximum value; otherwise, <c>false</c>.</returns>
        public Boolean IsMax =>
            (this.AnalogValueType == AnalogChannelValueType.Max) ||
            (this.AnalogValueType == AnalogChannelValueType.OPERATING_VALUE) ||
            (this.AnalogValueType == AnalogChannelValueType.MAX_AVG_MAX_MAX) ||
            (this.AnalogValueType == AnalogChannelValueType.MAX_AVG_MAX_AVG);
        
        /// <summary>
        /// Gets a value indicating whether this instance represents a average value.
        /// </summary>
        /// <value><c>true</c> if this instance represents a average value; otherwise, <c>false</c>.</value>
        /// <returns><c>true</c> if this instance represents a average value; otherwise, <c>false</c>.</returns>
        public Boolean IsAverage => (this.AnalogValueType == AnalogChannelValueType.Average) ||
                                    (this.AnalogValueType == AnalogChannelValueType.AVG_AVG);
        
        /// <summary>
        /// Gets a value indicating whether this instance represents a counter value.
        /// </summary>
        /// <value><c>true</c> if this instance represents a counter value; otherwise, <c>false</c>.</value>
        /// <returns><c>true</c> if this instance represents a counter value; otherwise, <c>false</c>.</returns>
        public Boolean IsCounter =>
            (this.AnalogValueType == AnalogChannelValueType.Counter) ||
            (this.AnalogValueType == AnalogChannelValueType.COUNTER_FORWARD) ||
            (this.AnalogValueType == AnalogChannelValueType.COUNTER_REVERSE) ||
            (this.AnalogValueType == AnalogChannelValueType.COUNTER_NET);

        /// <summary>
        /// Gets a value indicating whether this instance represents a visible value.
        /// </summary>
        /// <value><c>true</c> if this instance represents a visible; otherwise, <c>false</c>.</value>
        /// <returns><c>true</c> if this instance represents a visible; otherwise, <c>false</c>.</returns>
        public Boolean IsVisible =>
            (this.AnalogValueType != AnalogChannelValueType.LOGARITHMIC_DEFAULT) && (this.AnalogValueType != AnalogChannelValueType.ANA_NOT_USED);

        /// <summary>
        /// Determines whether the specified analog input setting is equal to this instance.
        /// </summary>
        /// <param name="other">The analog input setting to compare to.</param>
        /// <returns><c>true</c> if the analog input setting is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public Boolean Equals(IChannel other)
        {
            if (other == null)
            {
                return false;
            }
            if (!(other is IAnalogChannel analog))
            {
                return false;
            }
            return IsAnalog == other.IsAnalog &&
                DataIntegrity == other.DataIntegrity &&
                this.ChannelNumber == other.ChannelNumber &&
                Tag == other.Tag &&
                MeasurementUnit == other.MeasurementUnit &&
                AnalogValueType == analog.AnalogValueType &&
                IsIntegration == analog.IsIntegration &&
                IntegrationDimension == analog.IntegrationDimension &&
                Precision == analog.Precision &&
                ProcessValue == analog.ProcessValue &&
                Scale == analog.Scale &&
                StandardUnit == analog.StandardUnit &&
                GuiUnit == analog.GuiUnit &&
                StandardFormat == analog.StandardFormat &&
                GuiFormat == analog.GuiFormat;
        }

        /// <summary>
        /// Determines whether the specified channel is mergeable into this instance.
        /// </summary>
        /// <param name="destination">The channel to compare to.</param>
        /// <returns>
        /// An enumeration of the result of the merging the specified target into this instance.
        /// </returns>
        public ChannelMergeResult Mergeable(IChannel destination)
        {
            if (destination == null)
            {
                return ChannelMergeResult.NotPossible;
            }
            if (!(destination is IAnalogChannel analog))
            {
                return ChannelMergeResult.NotPossible;
            }
            // The scaling and formatting properties are only present in some Fieldmate versions.
            var isScaling = StandardFormat == 0 && GuiFormat == 0;
            // If scaling is not supported, the channel numbers must fit together.
            // Otherwise, we always want to try to merge channels.
            if (isScaling && this.ChannelNumber != analog.ChannelNumber)
            {
                return ChannelMergeResult.NotPossible;
            }
            if (IsAnalog != analog.IsAnalog || 
                DataIntegrity != analog.DataIntegrity ||
                StandardUnit != analog.StandardUnit ||
                GuiUnit != analog.GuiUnit ||
                StandardFormat != analog.StandardFormat ||
                Scale != analog.Scale ||
                ProcessValue != analog.ProcessValue
                )
            {
                return ChannelMergeResult.NotPossible;
            }
            if (AnalogValueType != analog.AnalogValueType)
            {
                if (IsMergeable(AnalogValueType, analog.AnalogValueType))
                {
                    return ChannelMergeResult.DifferentType;
                }
                return ChannelMergeResult.NotPossible;
            }
            if (Tag != analog.Tag)
            {
                return ChannelMergeResult.DifferentTag;
            }
            if (MeasurementUnit != analog.MeasurementUnit)
            {
                return ChannelMergeResult.DifferentMeasurementUnit;
            }
            if (IsIntegration && !analog.IsIntegration)
            {
                return ChannelMergeResult.NotPossible;
            }
            // For >= V2.50 .MeasuringChannel is used
            if (isScaling && IntegrationDimension != analog.IntegrationDimension && IsIntegration)
            {
                return ChannelMergeResult.DifferentIntegrationDimension;
            }
            // For <= 2.4x .IntegrationDimension is used (the same property is used here twice, for clarity of code)
            if (!isScaling && MeasuringChannel != analog.MeasuringChannel)
            {
                return ChannelMergeResult.NotPossible;
            }
            return ChannelMergeResult.FullyCompatible;
        }

        /// <summary>
        /// Determines whether the specified analog input setting in own number is equal to this instance.
        /// </summary>
        /// <param name="other">The analog input setting to compare to.</param>
        /// <returns><c>true</c> if the analog input setting is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public Boolean EqualsIgnoreChannelNumber(IChannel other)
        {
            if (other == null)
            {
                return false;
            }
            if (!(other is IAnalogChannel analog))
            {
                return false;
            }
            return IsAnalog == other.IsAnalog &&
                   DataIntegrity == other.DataIntegrity &&
                   Tag == other.Tag &&
                   MeasurementUnit == other.MeasurementUnit &&
                   AnalogValueType == analog.AnalogValueType &&
                   IsIntegration == analog.IsIntegration &&
                   IntegrationDimension == analog.IntegrationDimension &&
                   Precision == analog.Precision &&
                   ProcessValue == analog.ProcessValue &&
                   Scale == analog.Scale &&
                   StandardUnit == analog.StandardUnit &&
                   GuiUnit == analog.GuiUnit &&
                   StandardFormat == analog.StandardFormat &&
                   GuiFormat == analog.GuiFormat &&
                   MeasuringChannel == analog.MeasuringChannel;
        }

        #endregion

        #region ISerialized Members

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="StreamingContext"/>) for this serialization.</param>
        /// <exception cref="ArgumentNullException"><paramref name="info"/></exception>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }
            info.AddValue("FdmVersionNumber", FdmVersionNumber);

            info.AddValue("DatabaseId", DatabaseId);
            info.AddValue("DataIntegrity", DataIntegrity);

            info.AddValue("ChannelNumber", ChannelNumber);
            info.AddValue("Tag", Tag);
            info.AddValue("MeasurementUnit", MeasurementUnit);

            info.AddValue("AnalogValueType", AnalogValueType);
            info.AddValue("IsIntegration", IsIntegration);
            info.AddValue("Precision", Precision);
            info.AddValue("ProcessValue", ProcessValue);
            info.AddValue("Scale", Scale);
            info.AddValue("IntegrationDimension", IntegrationDimension);
            info.AddValue("StandardUnit", StandardUnit);
            info.AddValue("GuiUnit", GuiUnit);
            info.AddValue("StandardFormat", StandardFormat);
            info.AddValue("GuiFormat", GuiFormat);
        }

        #endregion
        /// <summary>
        /// Determines whether the types are mergable or not.
        /// </summary>
        /// <param name="sourceType">The type of the source.</param>
        /// <param name="destinationType">The type of the destination.</param>
        /// <returns>
        /// true if the types are mergeable; otherwise, false.
        /// </returns>
        private static bool IsMergeable(AnalogChannelValueType sourceType, AnalogChannelValueType destinationType)
        {
            IList<AnalogChannelValueType> standardTypes = new List<AnalogChannelValueType>
                                                              {AnalogChannelValueType.Instantaneous,
                                                                  AnalogChannelValueType.Min,
                                                                  AnalogChannelValueType.Max,
                                                                  AnalogChannelValueType.Average,
                                                                  AnalogChannelValueType.LOGARITHMIC_INSTANTANEUS,
                                                                  AnalogChannelValueType.INST_VALUE,
                                                                  AnalogChannelValueType.OPERATING_VALUE,
                                                                  AnalogChannelValueType.LOGARITHMIC_MINIMUM,
                                                                  AnalogChannelValueType.AVG_AVG};
            IList<AnalogChannelValueType> counterTypes = new List<AnalogChannelValueType>
                                                             {AnalogChannelValueType.Counter,
                                                                 AnalogChannelValueType.COUNTER_FORWARD,
                                                                 AnalogChannelValueType.COUNTER_REVERSE,
                                                                 AnalogChannelValueType.COUNTER_NET};
            switch (sourceType)
            {
                case AnalogChannelValueType.Instantaneous:
                case AnalogChannelValueType.Min:
                case AnalogChannelValueType.Max:
                case AnalogChannelValueType.Average:
                case AnalogChannelValueType.LOGARITHMIC_INSTANTANEUS:
                case AnalogChannelValueType.INST_VALUE:
                case AnalogChannelValueType.OPERATING_VALUE:
                case AnalogChannelValueType.LOGARITHMIC_MINIMUM:
                case AnalogChannelValueType.AVG_AVG:
                    return standardTypes.Contains(destinationType);
                case AnalogChannelValueType.Counter:
                case AnalogChannelValueType.COUNTER_FORWARD:
                case AnalogChannelValueType.COUNTER_REVERSE:
                case AnalogChannelValueType.COUNTER_NET:
                    return counterTypes.Contains(destinationType);
                case AnalogChannelValueType.ANA_NOT_USED:
                    return destinationType == AnalogChannelValueType.ANA_NOT_USED ||
                            standardTypes.Contains(destinationType) ||
                            counterTypes.Contains(destinationType);
                case AnalogChannelValueType.MIN_AVG_MAX_MIN:
                case AnalogChannelValueType.MIN_AVG_MAX_AVG:
                    IList<AnalogChannelValueType> minTypes = new List<AnalogChannelValueType>
                                                            { AnalogChannelValueType.MIN_AVG_MAX_MIN,
                                                                AnalogChannelValueType.MIN_AVG_MAX_AVG};
                    return minTypes.Contains(destinationType);
                case AnalogChannelValueType.MAX_AVG_MAX_MAX:
                case AnalogChannelValueType.MAX_AVG_MAX_AVG:
                    IList<AnalogChannelValueType> maxTypes = new List<AnalogChannelValueType>
                                                            { AnalogChannelValueType.MAX_AVG_MAX_MAX,
                                                                AnalogChannelValueType.MAX_AVG_MAX_AVG};
                    return maxTypes.Contains(destinationType);
                case AnalogChannelValueType.LOGARITHMIC_DEFAULT:
                    IList<AnalogChannelValueType> logTypes = new List<AnalogChannelValueType>
                                                            {AnalogChannelValueType.LOGARITHMIC_DEFAULT,
                                                                AnalogChannelValueType.LOGARITHMIC_LINEAR,
                                                                AnalogChannelValueType.LOGARITHMIC_LOGARITHMIC_OUTPUT,
                                                                AnalogChannelValueType.LOGARITHMIC_INSTANTANEUS_NET,
                                                                AnalogChannelValueType.LOGARITHMIC_INSTANTANEUS_MEAN_RECTIFIED,
                                                                AnalogChannelValueType.LOGARITHMIC_INSTANTANEUS_RMS,
                                                                AnalogChannelValueType.LOGARITHMIC_MAXIMUM,
                                                                AnalogChannelValueType.LOGARITHMIC_OFFSET_NET,
                                                                AnalogChannelValueType.LOGARITHMIC_OFFSET_MEAN_RECTIFIED,
                                                                AnalogChannelValueType.LOGARITHMIC_OFFSET_RMS};
                    return logTypes.Contains(destinationType);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            return new AnalogChannel(this);
        }
    }
}
