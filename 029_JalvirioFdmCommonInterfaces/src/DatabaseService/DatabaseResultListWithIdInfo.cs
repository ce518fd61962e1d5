using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
    /// <summary>
    /// Repräsentiert eine Ergebnisliste mit informationen zum virutellen Ende der Datenbank.
    /// </summary>
    public class DatabaseResultListWithIdInfo<T> : DatabaseResultList<T>
    {
        /// <summary>
        /// Initialisiert eine Instanz der <see cref="DatabaseResultListWithIdInfo&lt;T&gt;"/> Klasse.
        /// </summary>
        /// <param name="list">Liste der Datenbankeinträge.</param>
        /// <param name="isChecksumValid">Gibt an ob der Datenbank restriktiv ist oder nicht. D.h. ob die Daten überschrieben werden dürfen.</param>
        /// <param name="stopId">virtuelles Ende der Datenbank.</param>
        public DatabaseResultListWithIdInfo(IList<T> list, bool isChecksumValid, long stopId)
            : base(list, isChecksumValid)
        {
            StopId = stopId;
        }

        /// <summary>
        /// virtuelles Ende der Datenbank.
        /// </summary>
        public long StopId { get; private set; }
    }
}
