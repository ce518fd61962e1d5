using System;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
    /// <summary>
    /// Informationen zum verwendeten Datenbank System.
    /// </summary>
    public class DatabaseInformation
    {
        /// <summary>
        /// Key für die Einstellung mit den Meldungswert für die Datenbank Größe.
        /// </summary>
        public const string SETTING_KEY_DATABASE_SIZE_WARNING_LIMIT = "DATABASE_SIZE_WARNING_LIMIT";

        /// <summary>
        /// Key für die Einstellung, die festlegt, ob die Datenbankwarnung angezeigt werden soll oder nicht.
        /// </summary>
        public const string SETTING_KEY_SHOW_DATABASE_SIZE_WARNING = "SHOW_DATABASE_SIZE_WARNING";

        /// <summary>
        /// Voreinstellung:
        /// SQL-Express verfügt über 4096MB.
        /// MsSql LocalDB verfügt über 10240MB.
        /// Warnung soll etwa 20% vorher kommen also 4096 - 20% (819.2), bei MsSql LocalDB 10240 - 20% (2048)    
        /// </summary>
        public const int LIMIT_DEFAULT = 2000;

        /// <summary>
        /// Initialisiert eine Instanz der <see cref="DatabaseInformation"/> Klasse.
        /// </summary>
        /// <param name="location">Ort der Datenbank-Datei</param>
        /// <param name="freeSize">freier Platz in Mbyte</param>
        public DatabaseInformation(string location, Int32? freeSize)
        {
            Location = location;
            FreeSizeInMegaBytes = freeSize;
        }

        /// <summary>
        /// Ort der Datenbank-Datei.
        /// </summary>
        public string Location { get; private set; }

        /// <summary>
        /// Freier Platz in Mbyte.
        /// </summary>
        public Int32? FreeSizeInMegaBytes { get; private set; }
    }
}
