/*
 * Holds a single culture name, read from and written to an XML root element named Settings.
 */
using System.Xml.Serialization;


namespace Jalvirio.Fdm.Common.SharedUserInterfaces.Help
{
    [XmlRoot("Settings", IsNullable = false)]
    public class LanguageSetting
    {
        [XmlElement("Culture", IsNullable = false)]
        public string Culture { get; set; }
    }
}
