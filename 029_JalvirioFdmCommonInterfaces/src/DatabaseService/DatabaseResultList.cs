using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
    /// <summary>
    /// Repräsentiert eine Ergebnisliste.
    /// </summary>
    public class DatabaseResultList<T>
    {
        /// <summary>
        /// Initialisiert eine Instanz der <see cref="DatabaseResultList&lt;T&gt;"/> Klasse.
        /// </summary>
        /// <param name="list">Liste der Datenbankeinträge.</param>
        /// <param name="isChecksumValid">Gibt an ob der Datenbank restriktiv ist oder nicht. D.h. ob die Daten überschrieben werden dürfen.</param>
        public DatabaseResultList(IList<T> list, bool isChecksumValid)
        {            
            m_list = list;
            m_IsChecksumValid = isChecksumValid;
        }

        private readonly IList<T> m_list;

        /// <summary>
        /// Liste der Datenbankeinträge.
        /// </summary>
        public IList<T> Results
        {
            get { return m_list; }
        }

        private readonly bool m_IsChecksumValid;

        /// <summary>
        /// Gibt an ob der Datenbank restriktiv ist oder nicht. D.h. ob die Daten überschrieben werden dürfen.
        /// </summary>
        public bool IsChecksumValid
        {
            get { return m_IsChecksumValid; }
        }        
    }
}
