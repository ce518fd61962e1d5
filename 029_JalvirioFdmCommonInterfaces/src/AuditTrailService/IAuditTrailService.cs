/*
 * Declares the audit-trail service contract. A filter can be obtained from CreateFilter and passed
 * to GetFilteredAuditTrailEvents, which returns the matching events together with a cap, a
 * more-available flag and a checksum result. The CreateAuditTrailEvent overloads record an event
 * by type, optionally with text and a device or configuration database id.
 */
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.AuditTrailService
{
	public interface IAuditTrailService : IServiceBase
	{
		IFilteredAuditTrailEvents GetFilteredAuditTrailEvents(IAuditTrailEventFilter filter);

		IAuditTrailEventFilter CreateFilter();

		void CreateAuditTrailEvent(AuditTrailEventType eventId);

		void CreateAuditTrailEvent(AuditTrailEventType eventId, string additionalText);

		void CreateAuditTrailEventForDevice(AuditTrailEventType eventId, string additionalText, long deviceDatabaseId);

		void CreateAuditTrailEventForConfiguration(AuditTrailEventType eventId, string additionalText, long configurationDatabaseId);
	}

	public interface IFilteredAuditTrailEvents
	{
		System.Collections.Generic.IList<IAuditTrailEvent> AuditTrailEvents { get; }

		int MaxEvents { get; }

		bool MoreEventsAvailable { get; }

		bool IsChecksumValid { get; }
	}
}
