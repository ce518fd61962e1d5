/*
 * Describes one audit trail entry: when it happened, its category and event id, its texts, the
 * user, a set of flags, and one id field for a device or a configuration, with equality and binary
 * data access.
 */
using System;

using Jalvirio.Fdm.Common.Interfaces.Enums;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
	/// <summary>
	/// Each member other than None is a single bit, so members combine; for example,
	/// IsDeviceRelatedEvent | DeviceId is 0x22.
	/// </summary>
	[Flags]
	public enum AuditTrailEventFlags
    {
        None = 0x0,
        UserAdministrationEnabled = 0x1,
        IsDeviceRelatedEvent = 0x2,
		IsConfigurationRelatedEvent = 0x4,
        IsMachineName = 0x8,
        ConfigurationId = 0x10,
        DeviceId = 0x20,
        IsAnonymousUserEvent = 0x40,
        IsHostSystem = 0x80
    }

	public interface IAuditTrailEvent : IBusinessEntity, IEquatable<IAuditTrailEvent>, IBinaryDataAccess
    {
        /// <summary>
        /// event timestamp
        /// </summary>
        DateTime TimeStamp { get; set; }

        /// <summary>
        /// event category
        /// =grouping
        /// </summary>
        AuditTrailCategoryType Category { get; set; }

        string CategoryText { get; }

        /// <summary>
        /// event id = building code
        /// </summary>
        short EventId { get; set; }

        string Text { get; set; }

        string FullEventText { get;}

        /// <summary>
        /// userId related to event
        /// </summary>
        string UserId { get; set; }

        string UserName { get; set; }

		bool IsUserAdministrationEnabled { get; }

		AuditTrailEventFlags Flags { get; set; }

		/// <summary>
		/// One long holds either a device id or a configuration id; Flags has separate bits for
		/// both kinds of event, IsDeviceRelatedEvent and IsConfigurationRelatedEvent.
		/// </summary>
		long DeviceOrConfigurationId { get; set; }
    }
}
