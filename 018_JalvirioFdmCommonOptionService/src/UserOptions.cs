namespace Jalvirio.Fdm.Common.OptionService
{
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    /// <summary>
    /// Dient zum Abspeichern von User spezifische Einstellungen.
    /// Groesse und Platz werden jetzt fuer jeden User einzeln gesichert.
    /// </summary>
    [XmlRootAttribute("User", IsNullable = false)]
    public class UserOptions
    {
        #region Properties

        /// <summary>
        /// Holt oder setzt den UserName.
        /// </summary>
        [XmlElementAttribute("UserName", IsNullable = false)]
        public string UserName { get; set; }

        /// <summary>
        /// Holt oder setzt die Culture. Das Landeskennzeichen wie "de-DE", "en-US" usw.
        /// </summary>
        /// <value>The culture.</value>
        [XmlElementAttribute("Culture", IsNullable = false)]
        public string Culture { get; set; }

        /// <summary>
        /// Holt oder setzt den MainWindowState.
        /// </summary>
        [XmlElementAttribute("MainWindowState", IsNullable = false)]
        public FormWindowState MainWindowState { get; set; }

        /// <summary>
        /// Holt oder setzt den MainWindowLocation.
        /// </summary>
        [XmlElementAttribute("MainWindowLocation", IsNullable = false)]
        public Point MainWindowLocation { get; set; }

        /// <summary>
        /// Holt oder setzt den MainWindowSize.
        /// </summary>
        [XmlElementAttribute("MainWindowSize", IsNullable = false)]
        public Size MainWindowSize { get; set; }

        #endregion
    }
}
