using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.Logging;

namespace Jalvirio.Fdm.Common.BusinessEntities.Logging
{
    /// <summary>
    /// <see cref="ISupportFileGroup"/> implementation.
    /// </summary>
    public class SupportFileGroup : ISupportFileGroup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SupportFileGroup"/> class.
        /// </summary>
        /// <param name="groupName">The group name of the new instance.</param>
        /// <param name="priority">The priority of the new instance.</param>
        public SupportFileGroup(string groupName, int priority)
        {
            GroupName = groupName;
            Priority = priority;
            Entries = new Dictionary<string, string>();
        }
        #region Properties

        /// <summary>
        /// Gets the priority.
        /// </summary>
        public int Priority { get; private set; }

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        public string GroupName { get; private set; }

        /// <summary>
        /// Gets the entries.
        /// </summary>
        public IDictionary<string, string> Entries { get; private set; }
        #endregion
    }
}
