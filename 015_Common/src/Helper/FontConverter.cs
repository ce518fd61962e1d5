namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;

    /// <summary>
    /// Converts a font to its invariant text form and back (stored in templates and option files).
    /// </summary>
    public class FontConverter
    {
        private readonly TypeConverter _converter = TypeDescriptor.GetConverter(typeof(Font));

        public string ConvertFontToString(Font font)
        {
            return font == null ? null : _converter.ConvertToString(null, CultureInfo.InvariantCulture, font);
        }

        public Font ConvertStringToFont(string text)
        {
            return string.IsNullOrEmpty(text) ? null : (Font)_converter.ConvertFromString(null, CultureInfo.InvariantCulture, text);
        }
    }
}
