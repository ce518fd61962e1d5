namespace Jalvirio.Fdm.Common.OptionService
{
    using System.Xml.Serialization;
    using Interfaces.OptionService;

    /// <summary>
    /// TemplateReferenz: Dien zum Abspeichern der letzten benutzten Vorlagen.
    /// </summary>
    [XmlRoot("TemplateReference", IsNullable = false)]
    public class TemplateReference : ITemplateReference
    {
        #region ITemplateReference Members

        /// <summary>
        /// Holt oder setzt den MenuEntry.
        /// </summary>
        /// <value>The menu entry.</value>
        [XmlElement("MenuEntry", IsNullable = false)]
        public string MenuEntry { get; set; }

        /// <summary>
        /// Holt oder setzt die TemplateId.
        /// </summary>
        /// <value>The ID of the template.</value>
        [XmlElement("TemplateId", IsNullable = false)]
        public long TemplateId { get; set; }

        #endregion
    }
}
