using System;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
    /// <summary>
    /// Represents recorded events of a channel.
    /// </summary>
    public class ChannelEvent : IChannelEvent
    {
        #region IBusinessEntity Members

        /// <summary>
        /// Gets or sets the database id.
        /// </summary>
        /// <value>The database id.</value>
        /// <returns>The database id.</returns>
        public Int64 DatabaseId { get; set; }

        /// <summary>
        /// Gets or sets the data integrity.
        /// </summary>
        /// <value>The data integrity.</value>
        /// <returns>The data integrity.</returns>
        public DataIntegrityType DataIntegrity { get; set; }

        /// <summary>
        /// Gets or sets the timestamp.
        /// </summary>
        /// <value>The timestamp.</value>
        /// <returns>The timestamp.</returns>
        public DateTime Timestamp { get; set; }

        string m_description;
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        /// <returns>The description.</returns>
        public string Description { get => m_description ?? (m_description = string.Empty); set => m_description = value; } 

        #endregion
    }
}
