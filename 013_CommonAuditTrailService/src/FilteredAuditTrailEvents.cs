/*
 * Gathers audit trail events appended through AddRange, plus settable values for an event limit,
 * whether more events remain and whether the checksum check passed.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.AuditTrailService
{
    internal class FilteredAuditTrailEvents : IFilteredAuditTrailEvents
    {
        private readonly List<IAuditTrailEvent> _auditTrailEvents = new List<IAuditTrailEvent>(); 

        public void AddRange(IEnumerable<IAuditTrailEvent> auditTrailEvents)
        {
            _auditTrailEvents.AddRange(auditTrailEvents);
        }

        /// <summary>
        /// Returns the backing list itself rather than a copy, so callers who modify it change the
        /// stored events.
        /// </summary>
        public IList<IAuditTrailEvent> AuditTrailEvents
        {
            get
            {
                return _auditTrailEvents;
            }
        }

        public int MaxEvents { get; set; }

        public bool MoreEventsAvailable { get; set; }

        public bool IsChecksumValid { get; set; }
    }
}
