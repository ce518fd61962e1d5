/*
 * Defines a serializable diagram node for one channel of a target device, along with the type
 * converters the property grid uses to edit its properties. Each channel-property setter stores
 * its value and then raises a property-change event carrying the node's Uuid, so listeners see
 * every edit, including the assignments made inside the constructors. The string converters cut
 * and filter typed text before it reaches the ChannelName and ChannelUnit setters. The enum
 * converters map enum values to and from localized or branded display strings. GetObjectData and
 * the serialization constructor must use the same keys and value types, or a saved node cannot be
 * read back.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Jalvirio.Diagramer.Branding;
using Jalvirio.Diagramer.Common;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Nodes
{
    [Serializable]
    public class TargetNode : GlobalizedNodeBase
    {
        /// <summary>
        /// Creates a node for a new channel with small, left-aligned text, the default name and
        /// unit, and the name hidden. Every assignment goes through a setter, so each one raises a
        /// change event.
        /// </summary>
        public TargetNode(TargetKeys targetType, int channelNumber)
        {
            DeviceTypes = targetType;
            ChannelNumber = channelNumber;
            ChannelName = Strings.ChannelNodeDefaultChannelName;
            FontSize = FontSizeKeys.Small;
            TextOrientation = TextOrientationKeys.Left;
            ChannelUnit = Strings.DefaultUnit;
            IsChannelNameShown = false;
        }

        /// <summary>
        /// Takes font size, text orientation and device type from an existing target. The channel
        /// number starts at 0, so IsActive returns false until a positive number is set. A null
        /// target throws before any property is assigned.
        /// </summary>
        public TargetNode(ITarget target)
        {
            if (target == null)
            {
                throw new NullReferenceException("target");
            }

            ChannelNumber = 0;
            ChannelName = Strings.ChannelNodeDefaultChannelName;
            FontSize = target.FontSize;
            TextOrientation = target.TextOrientation;
            DeviceTypes = target.Target;
            ChannelUnit = Strings.DefaultUnit;
            IsChannelNameShown = false;
        }

        /// <summary>
        /// Rebuilds a node from plain stored values. Null or empty strings fall back to defaults:
        /// device type RSG40, the default unit and the default channel name. A non-empty device
        /// type goes through Enum.Parse, which throws for text it cannot parse; for example,
        /// "RSG45" gives TargetKeys.RSG45.
        /// </summary>
        public TargetNode(
            string deviceType,
            int channelNumber,
            string channelName,
            string channelUnit,
            FontSizeKeys fontSize,
            TextOrientationKeys textOrientation,
            int locationX,
            int locationY,
            bool isChannelNameShown)
        {
            ChannelNumber = channelNumber;
            DeviceTypes = string.IsNullOrEmpty(deviceType) ?
                              TargetKeys.RSG40 :
                              (TargetKeys)Enum.Parse(typeof(TargetKeys), deviceType);
            ChannelUnit = string.IsNullOrEmpty(channelUnit) ? Strings.DefaultUnit : channelUnit;
            ChannelName = string.IsNullOrEmpty(channelName) ? Strings.ChannelNodeDefaultChannelName : channelName;
            TextOrientation = textOrientation;
            IsChannelNameShown = isChannelNameShown;
            FontSize = fontSize;
            X = locationX;
            Y = locationY;
        }

        /// <summary>
        /// Backs Clone. base(orig) copies the base node state, and the body copies the seven
        /// channel properties through their setters, so the new copy raises its own change events.
        /// </summary>
        private TargetNode(TargetNode orig)
            : base(orig)
        {
            ChannelNumber = orig.ChannelNumber;
            ChannelName = orig.ChannelName;
            ChannelUnit = orig.ChannelUnit;
            DeviceTypes = orig.DeviceTypes;
            TextOrientation = orig.TextOrientation;
            FontSize = orig.FontSize;
            IsChannelNameShown = orig.IsChannelNameShown;
        }

        /// <summary>
        /// Reads back the values GetObjectData wrote, under the same keys. The enum properties were
        /// stored as int, so each is read as int and then cast back. A key missing from the stream
        /// makes GetValue throw.
        /// </summary>
        public TargetNode(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            ChannelNumber = (int)info.GetValue("ChannelNumber", typeof(int));
            ChannelName = (string)info.GetValue("ChannelName", typeof(string));
            ChannelUnit = (string)info.GetValue("ChannelUnit", typeof(string));
            DeviceTypes = (TargetKeys)info.GetValue("DeviceTypes", typeof(int));
            TextOrientation = (TextOrientationKeys)info.GetValue("TextOrientation", typeof(int));
            FontSize = (FontSizeKeys)info.GetValue("FontSize", typeof(int));
            IsChannelNameShown = (bool)info.GetValue("IsChannelNameShown", typeof(bool));
        }

        public override string Description
        {
            get
            {
                return Strings.ChannelNodeDescription;
            }
        }

        [GlobalizedProperty("NodeBaseNameName", "NodeBaseNameDescription", "DocumentCommonCategory", 0)]
        public override string Name
        {
            get
            {
                // Joins the localized node name and the Id with a single space; for example, a
                // name text N and Id 3 give "N 3".
                return string.Format("{0} {1}", Strings.ChannelNodeName, Id);
            }
        }

        public override string Tooltip
        {
            get
            {
                return Strings.ChannelNodeTooltip;
            }
        }

        private int channelNumber;

        /// <summary>
        /// ChannelNumberConverter turns any text typed in the grid into an int, falling back to 0,
        /// so typed input reaches this setter as a number rather than a conversion error.
        /// </summary>
        [TypeConverter(typeof(ChannelNumberConverter))]
        [GlobalizedProperty("ChannelNodeChannelNumberName", "ChannelNodeChannelNumberDescription", "NodeTargetChannelCategory", 16)]
        public int ChannelNumber
        {
            get
            {
                return channelNumber;
            }

            set
            {
                channelNumber = value;
                // The event carries the raw int. The ChannelName fallback reads this value only at
                // the moment an empty name is assigned, so changing the number later does not
                // rename the channel.
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.ChannelNumber, Uuid, value));
            }
        }

        private string channelName;

        [GlobalizedProperty("ChannelNodeChannelNameName", "ChannelNodeChannelNameDescription", "NodeTargetChannelCategory", 15)]
        [TypeConverter(typeof(ChannelNameConverter))]
        public string ChannelName
        {
            get
            {
                return channelName;
            }

            set
            {
                // An empty name is replaced by the default name formatted with the current
                // ChannelNumber. ChannelNameConverter returns an empty name for empty input and
                // for input made only of filtered characters.
                if (string.IsNullOrEmpty(value))
                {
                    value = string.Format(Strings.ChannelNodeDefaultChannelName, ChannelNumber);
                }

                channelName = value;
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.ChannelName, Uuid, value));
            }
        }

        private bool isChannelNameShown;

        [TypeConverter(typeof(PropertyGridBooleanConverter))]
        [GlobalizedProperty("ChannelNameShownName", "ChannelNameShownDescription", "NodeTargetChannelCategory", 18)]
        public bool IsChannelNameShown
        {
            get
            {
                return isChannelNameShown;
            }

            set
            {
                isChannelNameShown = value;
                // Listeners receive this change under the ChannelNameShown key.
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.ChannelNameShown, Uuid, value));
            }
        }

        private FontSizeKeys fontSizeKey;

        [GlobalizedProperty("ChannelNodeFontSizeName", "ChannelNodeFontSizeDescription", "NodeTargetChannelCategory", 19)]
        [TypeConverter(typeof(TargetEnumConverter))]
        public FontSizeKeys FontSize
        {
            get
            {
                return fontSizeKey;
            }

            set
            {
                fontSizeKey = value;
                // Enum-valued properties send their value in the event as an int, not as the enum.
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.FontSize, Uuid, (int)value));
            }
        }

        private TextOrientationKeys textAlignKey;

        [TypeConverter(typeof(TargetTextOrientationEnumConverter))]
        [GlobalizedProperty("ChannelNodeTextOrientationName", "ChannelNodeTextOrientationDescription", "NodeTargetChannelCategory", 20)]
        public TextOrientationKeys TextOrientation
        {
            get
            {
                return textAlignKey;
            }

            set
            {
                textAlignKey = value;
                // The event key here is TextAlign rather than a key named after TextOrientation,
                // so listeners must match on TextAlign.
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.TextAlign, Uuid, (int)value));
            }
        }

        /// <summary>
        /// The setter is private, so only this class's constructors assign the device type. In the
        /// grid it is displayed through TargetDeviceTypeEnumConverter.
        /// </summary>
        [GlobalizedProperty("ChannelNodeDeviceTypeName", "ChannelNodeDeviceTypeDescription", "NodeTargetChannelCategory", 14)]
        [TypeConverter(typeof(TargetDeviceTypeEnumConverter))]
        public TargetKeys DeviceTypes
        {
            get;
            private set;
        }

        /// <summary>
        /// Width and ZOrder below follow the same pattern. The new modifier with Browsable(false)
        /// hides the base value from the property grid while forwarding reads and writes to the
        /// base property. Code holding a base-typed reference uses the base member directly.
        /// </summary>
        [Browsable(false)]
        public new float Height
        {
            get
            {
                return base.Height;
            }

            set
            {
                base.Height = value;
            }
        }

        [Browsable(false)]
        public new float Width
        {
            get
            {
                return base.Width;
            }

            set
            {
                base.Width = value;
            }
        }

        [Browsable(false)]
        public new int ZOrder
        {
            get
            {
                return base.ZOrder;
            }

            set
            {
                base.ZOrder = value;
            }
        }

        private string channelUnit;

        [TypeConverter(typeof(ChannelUnitConverter))]
        [GlobalizedProperty("ChannelNodeUnitName", "ChannelNodeUnitDescription", "NodeTargetChannelCategory", 17)]
        public string ChannelUnit
        {
            get
            {
                return channelUnit;
            }

            set
            {
                // Unlike ChannelName, an empty unit is stored as it is. ChannelUnitConverter
                // returns an empty string for empty input.
                channelUnit = value;
                FireOnProperyChangedEvent(new NodePropertyChangeArgs(NodePropertyChangeKeys.UnitText, Uuid, value));
            }
        }

        public bool IsActive()
        {
            // A channel counts as active only with a positive number and a non-negative position.
            // For example, channel 2 at (10, 0) is active, while channel 0, or any channel at X =
            // -1, is not.
            return ChannelNumber > 0
                   && X >= 0
                   && Y >= 0;
        }

        /// <summary>
        /// Background, Border and BackgroundImagePath are hidden from the property grid and are not
        /// among the values GetObjectData writes.
        /// </summary>
        [Browsable(false)]
        public Color Background
        {
            get;
            set;
        }

        [Browsable(false)]
        public Color Border
        {
            get;
            set;
        }

        [Browsable(false)]
        public string BackgroundImagePath
        {
            get;
            set;
        }

        public override object Clone()
        {
            return new TargetNode(this);
        }

        /// <summary>
        /// Base data is written first, then the channel values. Enums are written as int so the
        /// serialization constructor can read them with typeof(int). The keys must stay in step
        /// with that constructor.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            base.GetObjectData(info, context);
            info.AddValue("ChannelNumber", ChannelNumber);
            info.AddValue("ChannelName", ChannelName);
            info.AddValue("ChannelUnit", ChannelUnit);
            info.AddValue("DeviceTypes", (int)DeviceTypes);
            info.AddValue("TextOrientation", (int)TextOrientation);
            info.AddValue("FontSize", (int)FontSize);
            info.AddValue("IsChannelNameShown", IsChannelNameShown);
        }
    }

    /// <summary>
    /// Cleans channel-name text typed in the grid, but only when the object being edited is a
    /// TargetNode. For any other instance the value passes through unchanged.
    /// </summary>
    public class ChannelNameConverter : StringConverter
    {
        #region TypeConverter Members

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(context.Instance is TargetNode))
            {
                return value;
            }

            // A non-string value becomes null here and is then returned as an empty string.
            var val = value as string;

            if (string.IsNullOrEmpty(val))
            {
                return string.Empty;
            }

            // The text is cut to 50 characters before filtering, so the result can be shorter than
            // 50. Only ASCII letters, digits and spaces survive; for example, "Temp#1 (A)" becomes
            // "Temp1 A".
            val = val.Length > 50 ? val.Remove(50) : val;

            return Regex.Replace(val, @"[^a-zA-Z0-9 ]+", "");
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Accepts every source type, relying on the null-to-empty path above for anything that
            // is not a string.
            return true;
        }

        #endregion
    }

    /// <summary>
    /// Works like ChannelNameConverter, except that the degree sign and the percent sign are also
    /// kept.
    /// </summary>
    public class ChannelUnitConverter : StringConverter
    {
        #region TypeConverter Members

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(context.Instance is TargetNode))
            {
                return value;
            }

            var val = value as string;

            if (string.IsNullOrEmpty(val))
            {
                return string.Empty;
            }

            val = val.Length > 50 ? val.Remove(50) : val;

            // For example, "25 °C!" becomes "25 °C" and "80%*" becomes "80%".
            return Regex.Replace(val, @"[^a-zA-Z0-9 °%]+", "");
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        #endregion
    }

    /// <summary>
    /// Converts font sizes between FontSizeKeys and localized display strings. Matching uses
    /// string.Equals, so it is exact and case-sensitive, and text matching none of the four sizes
    /// converts to null.
    /// </summary>
    public sealed class TargetEnumConverter : EnumConverter
    {
        public TargetEnumConverter(Type type)
            : base(type)
        {
        }

        #region TypeConverter Members

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var val = value as string;

            if (val != null)
            {
                if ((val.Equals(Strings.ProjectFontSizeSmall)))
                {
                    return FontSizeKeys.Small;
                }

                if ((val.Equals(Strings.ProjectFontSizeMedium)))
                {
                    return FontSizeKeys.Medium;
                }

                if ((val.Equals(Strings.ProjectFontSizeLarge)))
                {
                    return FontSizeKeys.Large;
                }

                if ((val.Equals(Strings.ProjectFontSizeExtraLarge)))
                {
                    return FontSizeKeys.ExtraLarge;
                }
            }

            return null;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
            {
                // A null value is displayed as the small-size text.
                return Strings.ProjectFontSizeSmall;
            }

            switch ((FontSizeKeys)value)
            {
                case FontSizeKeys.Small:
                    return Strings.ProjectFontSizeSmall;
                case FontSizeKeys.Medium:
                    return Strings.ProjectFontSizeMedium;
                case FontSizeKeys.Large:
                    return Strings.ProjectFontSizeLarge;
                case FontSizeKeys.ExtraLarge:
                    return Strings.ProjectFontSizeExtraLarge;
                default:
                    // Any value other than the four named sizes is displayed as null.
                    return null;
            }
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        #endregion
    }

    /// <summary>
    /// Converts between the two TextOrientationKeys values and their localized display strings.
    /// Unmatched text, a null value or an unknown value all give null.
    /// </summary>
    public sealed class TargetTextOrientationEnumConverter : EnumConverter
    {
        public TargetTextOrientationEnumConverter(Type type)
            : base(type)
        {
        }

        #region TypeConverter Members

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string val = value as string;

            if (val != null)
            {
                if ((val.Equals(Strings.ProjectTextLeftAlign)))
                {
                    return TextOrientationKeys.Left;
                }

                if ((val.Equals(Strings.ProjectTextRightAlign)))
                {
                    return TextOrientationKeys.Right;
                }
            }

            return null;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
            {
                return null;
            }

            switch ((TextOrientationKeys)value)
            {
                case TextOrientationKeys.Left:
                    return Strings.ProjectTextLeftAlign;
                case TextOrientationKeys.Right:
                    return Strings.ProjectTextRightAlign;
                default:
                    return null;
            }
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        #endregion
    }

    /// <summary>
    /// Converts between the three TargetKeys device types and their branded display names.
    /// Unmatched text or an unknown value gives null.
    /// </summary>
    public sealed class TargetDeviceTypeEnumConverter : EnumConverter
    {
        public TargetDeviceTypeEnumConverter(Type type)
            : base(type)
        {
        }

        #region TypeConverter Members

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var val = value as string;

            if (val != null)
            {
                if ((val.Equals(Brandix.TargetRSG40Name)))
                {
                    return TargetKeys.RSG40;
                }

                if ((val.Equals(Brandix.TargetRSG45Name)))
                {
                    return TargetKeys.RSG45;
                }

                if ((val.Equals(Brandix.TargetRSG45TouchName)))
                {
                    return TargetKeys.RSG45Touch;
                }
            }

            return null;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
            {
                return null;
            }

            switch ((TargetKeys)value)
            {
                case TargetKeys.RSG40:
                    return Brandix.TargetRSG40Name;
                case TargetKeys.RSG45:
                    return Brandix.TargetRSG45Name;
                case TargetKeys.RSG45Touch:
                    return Brandix.TargetRSG45TouchName;
                default:
                    return null;
            }
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        #endregion
    }

    /// <summary>
    /// Turns grid text into a channel number by keeping only the leading run of digits.
    /// </summary>
    public class ChannelNumberConverter : Int32Converter
    {
        /// <summary>
        /// The characters counted as digits when scanning the input.
        /// </summary>
        private const string allowed = "1234567890";

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var val = value as string;
            if (val == null)
            {
                // Values that are not strings, such as an int already, pass through unchanged.
                return value;
            }

            string str = val; 
            if (val.StartsWith("-"))
            {
                str = str.TrimStart(new[] { '-' });
            }

            // Cuts the text at its first non-digit character. For example, "12ab" is cut to "12"
            // and parses to 12, and "abc" is cut to "" and becomes 0.
            for (var i = 0; i < val.Length; i++)
            {
                if (allowed.IndexOf(val[i]) < 0)
                {
                    str = val.Remove(i);
                    break;
                }
            }

            int channelNumber = 0;

            // Any text that fails to parse becomes 0, including a value too large for int such as
            // "99999999999". A channel number of 0 makes IsActive return false.
            if (!int.TryParse(str, out channelNumber))
            {
                channelNumber = 0;
            }

            return channelNumber;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }
    }
}
