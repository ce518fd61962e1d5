using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;

namespace Jalvirio.Fdm.Common.BusinessEntities.Templates
{
    [Serializable]
    public class ChannelScale : IChannelScale, IEquatable<IChannelScale>, ICloneable, ITransferable<IChannelScale>, ISerializable
    {
        private const byte FDM_VERSION_NUMBER = 4;
        private string _uniqueKey;

        #region Public methods...

        /// <summary>
        /// Constructor for brand new IChannelScale
        /// </summary>
        public ChannelScale(bool isHelpLineAvailable, string measurementUnit, ChannelDataType channelDataType)
        {
            MeasurementUnit = measurementUnit;
            ChannelDataType = channelDataType;
            AutoScale = true;
            Minimum = double.NaN;
            Maximum = double.NaN;
            ScaleYAxisToMaxValue = false;
            LogarithmicScale = false;
            ScaleInverted = false;
            ScaleSpacingAutomaticGeneration = true;
            ScaleSpacing = 0;
            YAxisType = YAxisType.Manual;
            IsHelpLineAvailable = isHelpLineAvailable;
            IsHelpLineOneAvailable = false;
            HelpLineOne = 0;
            IsHelpLineTwoAvailable = false;
            HelpLineTwo = 0;
            IsHelpLineThreeAvailable = false;
            HelpLineThree = 0;
            IsExponentialYAxisLabelAllowed = true;
            DecimalPlaces = 2;
            GridLayout = GridLayout.EnabledWithAutomaticInterval;
            CustomGridInterval = 1;
        }

        /// <summary>
        /// Constructor for deserialisation
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming context</param>
        protected ChannelScale(SerializationInfo info, StreamingContext context)
        {
            var version = info.GetByte("FdmVersionNumber");

            IsHelpLineAvailable = info.GetBoolean("IsHelpLineAvailable");
            MeasurementUnit = info.GetString("MeasurementUnit");
            ScaleYAxisToMaxValue = info.GetBoolean("ScaleYAxisToMaxValue");
            LogarithmicScale = info.GetBoolean("LogarithmicScale");
            ScaleInverted = info.GetBoolean("ScaleInverted");
            AutoScale = info.GetBoolean("AutoScale");
            Minimum = info.GetDouble("Minimum");
            Maximum = info.GetDouble("Maximum");
            ScaleSpacingAutomaticGeneration = info.GetBoolean("ScaleSpacingAutomaticGeneration");
            ScaleSpacing = info.GetDouble("ScaleSpacing");
            YAxisType = (YAxisType) info.GetValue("YAxisType", typeof (YAxisType));

            IsHelpLineOneAvailable = info.GetBoolean("IsHelpLineOneAvailable");
            HelpLineOne = info.GetDouble("HelpLineOne");
            IsHelpLineTwoAvailable = info.GetBoolean("IsHelpLineTwoAvailable");
            HelpLineTwo = info.GetDouble("HelpLineTwo");
            IsHelpLineThreeAvailable = info.GetBoolean("IsHelpLineThreeAvailable");
            HelpLineThree = info.GetDouble("HelpLineThree");
            if (version > 0)
            {
                ChannelDataType = (ChannelDataType) info.GetInt32("ChannelDataType");
            }
            IsExponentialYAxisLabelAllowed = true;
            if (version > 1)
            {
                IsExponentialYAxisLabelAllowed = info.GetBoolean("IsExponentialYAxisLabelAllowed");
            }
            DecimalPlaces = 2;
            if (version > 2)
            {
                DecimalPlaces = info.GetByte("DecimalPlaces");
            }
            GridLayout = GridLayout.EnabledWithAutomaticInterval;
            CustomGridInterval = 2;
            if (version > 3)
            {
                GridLayout = (GridLayout) info.GetValue("GridLayout", typeof (GridLayout));
                CustomGridInterval = info.GetDouble("CustomGridInterval");
            }
        }
        #endregion
        /// <summary>
        /// Flag for new style helplines
        /// </summary>
        public bool IsHelpLineAvailable { get; private set; }

        /// <summary>
        /// The name for the measurement unit, which is typically shown on the axis.
        /// </summary>
        public string MeasurementUnit { get; set; }

        /// <summary>
        /// If true, the Y axis is scaled to the maximum value.
        /// </summary>
        public bool ScaleYAxisToMaxValue { get; set; }

        /// <summary>
        /// If true, the Y axis is logarithmically scaled.
        /// </summary>
        public bool LogarithmicScale { get; set; }

        /// <summary>
        /// If true, the Y axis is inverted.
        /// </summary>
        public bool ScaleInverted { get; set; }

        /// <summary>
        /// Automatic scaling for the Y axis. Overrides the minimum, maximum, scale spacing and  ScaleSpacingRecommendationOn settings
        /// </summary>
        public bool AutoScale { get; set; }

        /// <summary>
        /// The minimum value for the Y axis scaling.
        /// </summary>
        public double Minimum { get; set; }

        /// <summary>
        /// The maximum value for the Y axis scaling.
        /// </summary>
        public double Maximum { get; set; }

        /// <summary>
        /// If true, the Y axis scaling interval is determined automatically.
        /// If false, the Y axis scaling interval is determined manually. The value accessible over ScaleSpacing has to be set for this.
        /// </summary>
        public bool ScaleSpacingAutomaticGeneration { get; set; }

        /// <summary>
        /// The scaling desired for Y axis scale markings. This value is used for graphic representation only.
        /// </summary>
        public double ScaleSpacing { get; set; }

        /// <summary>
        /// Determines which type should be used to scale the Y Axis.
        /// </summary>
        public YAxisType YAxisType { get; set; }

        /// <summary>
        /// If true, the help line 1 is shown in the Y axis.
        /// </summary>
        public bool IsHelpLineOneAvailable { get; set; }

        /// <summary>
        /// The help line 1 for Y axis (may or may not be shown depending on setting above).
        /// </summary>
        public double HelpLineOne { get; set; }

        /// <summary>
        /// If true, the help line 2 is shown in the Y axis.
        /// </summary>
        public bool IsHelpLineTwoAvailable { get; set; }

        /// <summary>
        /// The help line 2 for Y axis (may or may not be shown depending on setting above).
        /// </summary>
        public double HelpLineTwo { get; set; }

        /// <summary>
        /// If true, the help line 3 is shown in the Y axis.
        /// </summary>
        public bool IsHelpLineThreeAvailable { get; set; }

        /// <summary>
        /// The help line 3 for Y axis (may or may not be shown depending on setting above).
        /// </summary>
        public double HelpLineThree { get; set; }

        public ChannelDataType ChannelDataType { get; private set; }

        /// <summary>
        /// An id which is unique within one device
        /// </summary>
        public string UniqueKey
        {
            get
            {
                if (string.IsNullOrEmpty(_uniqueKey))
                {
                    _uniqueKey = Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
                }
                return _uniqueKey;
            }
        }

        public bool IsExponentialYAxisLabelAllowed { get; set; }

        public byte DecimalPlaces { get; set; }

        public GridLayout GridLayout { get; set; }
        public double CustomGridInterval { get; set; }

        public void FixChannelDataType(ChannelDataType dataType)
        {
            if (ChannelDataType == ChannelDataType.Invalid)
            {
                ChannelDataType = dataType;
            }
        }

        #region Public methods...
        public bool Equals(IChannelScale other)
        {
            if (other == null)
            {
                return false;
            }
            bool isEqual = (IsHelpLineAvailable == other.IsHelpLineAvailable) &&
                           (MeasurementUnit == other.MeasurementUnit) &&
                           (ScaleYAxisToMaxValue == other.ScaleYAxisToMaxValue) &&
                           (LogarithmicScale == other.LogarithmicScale) && 
                           (ScaleInverted == other.ScaleInverted) &&
                           (AutoScale == other.AutoScale) &&
                           (ScaleSpacingAutomaticGeneration == other.ScaleSpacingAutomaticGeneration) &&
                           IsEqual(ScaleSpacing, other.ScaleSpacing) && 
                           (YAxisType == other.YAxisType) &&
                           (ChannelDataType == other.ChannelDataType) && 
                           (IsExponentialYAxisLabelAllowed == other.IsExponentialYAxisLabelAllowed) && 
                           (GridLayout == other.GridLayout) &&
                           IsEqual(CustomGridInterval, other.CustomGridInterval);
            if (!AutoScale && !other.AutoScale)
            {
                isEqual = isEqual && IsEqual(Minimum, other.Minimum) && IsEqual(Maximum, other.Maximum);
            }
            return isEqual;
        }

        /// <summary>
        /// Transfers the information and scaling from one IChannelScale to another.
        /// </summary>
        /// <param name="input">Target scale which gets the data.</param>
        public void Transfer(IChannelScale input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            if (input.IsHelpLineAvailable != IsHelpLineAvailable || input.ChannelDataType != ChannelDataType)
            {
                throw new ArgumentException("Cannot transfer settings to a different type.", "input");
            }
            input.MeasurementUnit = MeasurementUnit;
            input.ScaleYAxisToMaxValue = ScaleYAxisToMaxValue;
            input.LogarithmicScale = LogarithmicScale;
            input.ScaleInverted = ScaleInverted;
            input.AutoScale = AutoScale;
            input.Minimum = Minimum;
            input.Maximum = Maximum;
            input.ScaleSpacingAutomaticGeneration = ScaleSpacingAutomaticGeneration;
            input.ScaleSpacing = ScaleSpacing;
            input.YAxisType = YAxisType;
            input.IsHelpLineOneAvailable = IsHelpLineOneAvailable;
            input.HelpLineOne = HelpLineOne;
            input.IsHelpLineTwoAvailable = IsHelpLineTwoAvailable;
            input.HelpLineTwo = HelpLineTwo;
            input.IsHelpLineThreeAvailable = IsHelpLineThreeAvailable;
            input.HelpLineThree = HelpLineThree;
            input.IsExponentialYAxisLabelAllowed = IsExponentialYAxisLabelAllowed;
            input.DecimalPlaces = DecimalPlaces;
            input.GridLayout = GridLayout;
            input.CustomGridInterval = CustomGridInterval;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int result = IsHelpLineAvailable.GetHashCode();
                result = (result*397) ^ (MeasurementUnit != null ? MeasurementUnit.GetHashCode() : 0);
                result = (result*397) ^ ScaleYAxisToMaxValue.GetHashCode();
                result = (result*397) ^ LogarithmicScale.GetHashCode();
                result = (result*397) ^ ScaleInverted.GetHashCode();
                result = (result*397) ^ AutoScale.GetHashCode();
                result = (result*397) ^ ScaleSpacingAutomaticGeneration.GetHashCode();
                result = (result*397) ^ (int) YAxisType;
                result = (result*397) ^ (int) ChannelDataType;
                result = (result*397) ^ IsExponentialYAxisLabelAllowed.GetHashCode();
                return (result*397) ^ (int) GridLayout;
            }
        }

        private static bool IsEqual(double d1, double d2)
        {
            if (double.IsNaN(d1) && double.IsNaN(d2))
            {
                return true;
            }
            return Math.Abs(d1 - d2) < double.Epsilon;
        }

        public object Clone()
        {
            var semClone = new ChannelScale(IsHelpLineAvailable, MeasurementUnit, ChannelDataType)
            {
                IsHelpLineAvailable = IsHelpLineAvailable,
                MeasurementUnit = MeasurementUnit,
                ScaleYAxisToMaxValue = ScaleYAxisToMaxValue,
                LogarithmicScale = LogarithmicScale,
                ScaleInverted = ScaleInverted,
                AutoScale = AutoScale,
                Minimum = Minimum,
                Maximum = Maximum,
                ScaleSpacingAutomaticGeneration = ScaleSpacingAutomaticGeneration,
                ScaleSpacing = ScaleSpacing,
                YAxisType = YAxisType,
                IsHelpLineOneAvailable = IsHelpLineOneAvailable,
                HelpLineOne = HelpLineOne,
                IsHelpLineTwoAvailable = IsHelpLineTwoAvailable,
                HelpLineTwo = HelpLineTwo,
                IsHelpLineThreeAvailable = IsHelpLineThreeAvailable,
                HelpLineThree = HelpLineThree,
                IsExponentialYAxisLabelAllowed = IsExponentialYAxisLabelAllowed,
                DecimalPlaces = DecimalPlaces,
                GridLayout = GridLayout,
                CustomGridInterval = CustomGridInterval
            };
            return semClone;
        }

        /// <summary>
        /// Serialize the object - for platform independancy
        /// </summary>
        /// <param name="info">Serialization info</param>
        /// <param name="context">Streaming context</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public void GetObjectData(
            SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("FdmVersionNumber", FDM_VERSION_NUMBER);
            info.AddValue("IsHelpLineAvailable", IsHelpLineAvailable);
            info.AddValue("MeasurementUnit", MeasurementUnit);
            info.AddValue("ScaleYAxisToMaxValue", ScaleYAxisToMaxValue);
            info.AddValue("LogarithmicScale", LogarithmicScale);
            info.AddValue("ScaleInverted", ScaleInverted);
            info.AddValue("AutoScale", AutoScale);
            info.AddValue("Minimum", Minimum);
            info.AddValue("Maximum", Maximum);
            info.AddValue("ScaleSpacingAutomaticGeneration", ScaleSpacingAutomaticGeneration);
            info.AddValue("ScaleSpacing", ScaleSpacing);
            info.AddValue("YAxisType", YAxisType);
            info.AddValue("IsHelpLineOneAvailable", IsHelpLineOneAvailable);
            info.AddValue("HelpLineOne", HelpLineOne);
            info.AddValue("IsHelpLineTwoAvailable", IsHelpLineTwoAvailable);
            info.AddValue("HelpLineTwo", HelpLineTwo);
            info.AddValue("IsHelpLineThreeAvailable", IsHelpLineThreeAvailable);
            info.AddValue("HelpLineThree", HelpLineThree);
            info.AddValue("ChannelDataType", (int) ChannelDataType);
            info.AddValue("IsExponentialYAxisLabelAllowed", IsExponentialYAxisLabelAllowed);
            info.AddValue("DecimalPlaces", DecimalPlaces);
            info.AddValue("GridLayout", GridLayout);
            info.AddValue("CustomGridInterval", CustomGridInterval);
        }

        #endregion
    }
}
