/*
 * Converts a text node's font style between FontStyleKeys values and the localized display strings
 * for Normal, Bold and Italic. The property grid uses it through the TypeConverter attribute on
 * TextNode.TextStyle.
 */
#region Usings

using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Runtime.Serialization.Formatters;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources; 

#endregion // Usings

namespace Jalvirio.Diagramer.Application.Nodes
{
    /// <summary>
    /// Font style converter.
    /// </summary>
    public sealed class FontStyleEnumConverter : EnumConverter
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public FontStyleEnumConverter(Type type) : base(type) { }

        /// <summary>
        /// The incoming text is compared with the three resource strings using exact,
        /// case-sensitive equality. Any non-string value, or text that matches none of them,
        /// returns null rather than throwing.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var strValue = value as string;

            if (strValue != null)
            {
                if (strValue.Equals(Strings.TextNodeFontStyleNormal))
                    return FontStyleKeys.Normal;
                if (strValue.Equals(Strings.TextNodeFontStyleBold))
                    return FontStyleKeys.Bold;
                if (strValue.Equals(Strings.TextNodeFontStyleItalic))
                    return FontStyleKeys.Italic;
            }

            return null;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // This accepts every source type, so non-string values still reach ConvertFrom, which
            // returns null for them.
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
                return Strings.ProjectFontSizeSmall;

            // The value must unbox to FontStyleKeys. A value outside the three cases falls through
            // to null.
            switch ((FontStyleKeys)value)
            {
                case FontStyleKeys.Normal:
                    return Strings.TextNodeFontStyleNormal;
                case FontStyleKeys.Bold:
                    return Strings.TextNodeFontStyleBold;
                case FontStyleKeys.Italic:
                    return Strings.TextNodeFontStyleItalic;
            }
            return null;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            // Only conversion to string is offered, which matches what ConvertTo produces.
            return destType == typeof(string);
        }
    }
}
