using System;

using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    /// <summary>
    /// This class encapsulates the information about the database adapter module <see cref="IDatabaseAdapter"/> loaded in this adapter server..
    /// </summary>
    public class DatabaseAdapterInfo : IDatabaseAdapterInfo
    {
        private string m_adapterName;

        /// <summary>
        /// Instantiates this class with passed items.
        /// </summary>
        /// <param name="adapterType"><see cref="DatabaseAdapterType"/></param>
        /// <param name="adapterName"> User friendly name for the adapter.</param>
        public DatabaseAdapterInfo(DatabaseAdapterType adapterType, string adapterName)
        {
            AdapterType = adapterType;
            AdapterName = adapterName;
        }

        /// <summary>
        /// Gets the type of the adapter.
        /// </summary>
        public DatabaseAdapterType AdapterType { get; private set; }

        /// <summary>
        /// Gets the name of the adapter as given in the constructor.
        /// </summary>
        public string AdapterName
        {
            get
            {
                if (m_adapterName == null)
                {
                    m_adapterName = String.Empty;
                }

                return m_adapterName;
            }
            private set
            {
                m_adapterName = value;
            }
        }

        /// <summary>
        /// Provides a text representation suitable for displaying.
        /// </summary>
        /// <returns>A text representation suitable for displaying.</returns>
        public override string ToString()
        {
            return AdapterName;
        }
    }
}
