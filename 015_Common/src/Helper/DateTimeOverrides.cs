/*
 * Holds six optional values, five strings and one flag, which XmlSerializer maps to child elements
 * of a Settings root element.
 */
using System.Xml.Serialization;

namespace Jalvirio.Fdm.Common.BusinessEntities.Helper
{
    [XmlRoot("Settings", IsNullable = false)]
    public class DateTimeOverrides
    {
        /// <summary>
        /// With IsNullable true, a null value is written as an element marked xsi:nil rather than
        /// being left out.
        /// </summary>
        [XmlElement("DateFormatString", IsNullable = true)]
        public string DateFormatString { get; set; }
        [XmlElement("ShortDateFormatString", IsNullable = true)]
        public string ShortDateFormatString { get; set; }
        [XmlElement("TimeFormatString", IsNullable = true)]
        public string TimeFormatString { get; set; }
        [XmlElement("ShortTimeFormatString", IsNullable = true)]
        public string ShortTimeFormatString { get; set; }
        /// <summary>
        /// Nullable so an unset value stays distinct from false.
        /// </summary>
        [XmlElement("FormatStringUpperCase", IsNullable = true)]
        public bool? FormatStringUpperCase { get; set; }

        [XmlElement("FormatStringCulture", IsNullable = true)]
        public string FormatStringCulture { get; set; }
    }
}
