namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
    /// <summary>
    /// Repräsentiert den ersten und letzten Datensatz in der Datenbank.
    /// </summary>
    public class DatabaseIdInfo
    {
        /// <summary>
        /// Initialisiert eine Instanz der <see cref="DatabaseIdInfo"/> Klasse.
        /// </summary>
        /// <param name="startId">Startwert.</param>
        /// <param name="stopId">Endwert.</param>
        public DatabaseIdInfo(long startId, long stopId)
        {
            StartId = startId;
            StopId = stopId;
        }

        /// <summary>
        /// Startwert.
        /// </summary>
        public long StartId { get; set; }

        /// <summary>
        /// Endwert.
        /// </summary>
        public long StopId { get; set; }
    }
}
