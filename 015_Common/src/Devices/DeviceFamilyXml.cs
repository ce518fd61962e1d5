/*
 * Binds a Family XML element's name, id and manufacturer attributes to a device family object
 * through XmlSerializer.
 */
namespace Jalvirio.Fdm.Common.BusinessEntities.Devices
{
    using System.Xml.Serialization;

    [XmlRoot("Family", IsNullable = false)]
    public class DeviceFamily
    {
        [XmlAttribute(AttributeName = "name")]
        public string FamilyName { get; set; }

        [XmlAttribute(AttributeName = "id")]
        public int DeviceTypeId { get; set; }

        /// <summary>
        /// Held as plain text; nothing here compiles or checks it.
        /// </summary>
        [XmlAttribute(AttributeName = "manufacturer")]
        public string ManufacturerRegex { get; set; }
    }
}
