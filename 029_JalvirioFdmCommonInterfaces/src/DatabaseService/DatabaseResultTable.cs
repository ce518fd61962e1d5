/*
 * Pairs a dictionary of business entities, keyed by database id, with a checksum validity flag.
 * The dictionary passed in is stored by reference, so later changes to it show through Results.
 * The type is marked obsolete.
 */
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
    [System.Obsolete("Should not be used anymore. Use DatabaseResultList instead.")]
    public class DatabaseResultTable<TDatabaseId, TBusinessEntity>
    {
        private readonly IDictionary<TDatabaseId, TBusinessEntity> m_results;
        private readonly bool m_isChecksumValid;

        public DatabaseResultTable(IDictionary<TDatabaseId, TBusinessEntity> dictionary, bool isChecksumValid)
        {
            m_results = dictionary;
            m_isChecksumValid = isChecksumValid;
        }

        public IDictionary<TDatabaseId, TBusinessEntity> Results
        {
            get { return m_results; }
        }

        public bool IsChecksumValid
        {
            get { return m_isChecksumValid; }
        }
    }
}
