/*
 * Type converters for the property grid. One shows booleans as localized yes/no texts and reads
 * those texts back. The other limits an integer property to the group numbers listed by a
 * GroupNumberParam attribute on that property.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Jalvirio.Diagramer.Common;
using Jalvirio.Diagramer.Resources;

namespace Jalvirio.Diagramer.Application
{
    /// <summary>
    /// Shows a boolean property in the property grid with the localized yes/no texts.
    /// </summary>
    public class PropertyGridBooleanConverter : BooleanConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only a bool turned into a string is localized; every other pair of value and type
            // goes to the base BooleanConverter.
            if (value is bool && destinationType == typeof(string))
                return (bool)value ? Strings.PropertyTrueText : Strings.PropertyFalseText;
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A value that is not a string gives null here, matches neither text and falls through
            // to the base converter.
            var text = value as string;
            if (text == Strings.PropertyTrueText)
                return true;
            if (text == Strings.PropertyFalseText)
                return false;
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// Offers the group numbers that the property's <see cref="GroupNumberParam"/> allows.
    /// </summary>
    public class PropertyGridGroupNumberConverter : Int32Converter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return GetParam(context) != null;
        }

        /// <summary>
        /// True keeps the grid from taking typed numbers outside the offered list.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var param = GetParam(context);
            // Without the attribute the list is empty; for Values 1, 2 and 3 the grid offers
            // exactly those three.
            return new StandardValuesCollection(param == null ? new int[0] : param.Values.ToArray());
        }

        private static GroupNumberParam GetParam(ITypeDescriptorContext context)
        {
            if (context == null || context.PropertyDescriptor == null)
                return null;
            // Where the property carries several GroupNumberParam attributes, the first one is
            // used.
            return context.PropertyDescriptor.Attributes.OfType<GroupNumberParam>().FirstOrDefault();
        }
    }
}
