/*
 * Pairs a result of any type with a flag saying whether its checksum was valid; both values are
 * fixed at construction.
 */
namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
    public class DatabaseResult<T>
    {
        private readonly T m_T;
        private readonly bool m_IsChecksumValid;

        public DatabaseResult(T result, bool isChecksumValid)
        {
            m_T = result;
            m_IsChecksumValid = isChecksumValid;
        }

        public T Result
        {
            get { return m_T; }
        }

        public bool IsChecksumValid
        {
            get { return m_IsChecksumValid; }
        }
    }
}
