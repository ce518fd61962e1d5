/*
 * Provides two property grid converters for text nodes. FontFamilyEnumConverter maps
 * FontFamilyKeys values to their localized names and back. FontSizeConverter offers a list of
 * common sizes while ByteConverter still parses any typed value.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Jalvirio.Diagramer.Interfaces;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application.Nodes
{
    /// <summary>
    /// Shows the font family of a text node with its localized name.
    /// </summary>
    public sealed class FontFamilyEnumConverter : EnumConverter
    {
        public FontFamilyEnumConverter(Type type) : base(type) { }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var strValue = value as string;
            // The text is compared with the localized strings of the current resources; text that
            // matches none of them falls back to EnumConverter, which parses enum member names.
            if (strValue == Strings.TextNodeFontFamilyArial)
                return FontFamilyKeys.Arial;
            if (strValue == Strings.TextNodeFontFamilyTimes)
                return FontFamilyKeys.TimesNewRoman;
            if (strValue == Strings.TextNodeFontFamilyVerdana)
                return FontFamilyKeys.Verdana;
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only the three known keys get a localized name; other values and other target types
            // fall through to EnumConverter.
            if (value is FontFamilyKeys && destinationType == typeof(string))
            {
                switch ((FontFamilyKeys)value)
                {
                    case FontFamilyKeys.Arial:
                        return Strings.TextNodeFontFamilyArial;
                    case FontFamilyKeys.TimesNewRoman:
                        return Strings.TextNodeFontFamilyTimes;
                    case FontFamilyKeys.Verdana:
                        return Strings.TextNodeFontFamilyVerdana;
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Offers the usual font sizes of a text node; any other size may be typed.
    /// </summary>
    public sealed class FontSizeConverter : ByteConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Turns on the dropdown list in the grid; a typed size is still parsed by
            // ByteConverter, so it must fit a byte, from 0 to 255.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new byte[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 24, 28, 36, 48, 72 });
        }
    }
}
