/*
 * Turns markup text into a LayoutLink and a LayoutLink back into text, so XAML can give a link as
 * a string. Strings go through LayoutLink.Parse and links through their ToString; every other type
 * is left to the TypeConverter base.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using LanriRen.QUALARO.Components.Models;

namespace LanriRen.QUALARO.Components.Converters
{
    /// <summary>
    /// Lets XAML give a <see cref="LayoutLink"/> as text, e.g. "p1 40 Black 1.5".
    /// </summary>
    public class LayoutLinkConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                return LayoutLink.Parse(text);
            }

            // Values that are not strings go to the base, which throws NotSupportedException when
            // it cannot convert them.
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A value that is not a LayoutLink, or a destination other than string, is handed to
            // the base converter.
            if (destinationType == typeof(string) && value is LayoutLink link)
            {
                return link.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
