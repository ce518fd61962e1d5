using System;

using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.Messages
{
    /// <summary>
    /// Basismeldungsstruktur.
    /// </summary>
    public interface IDeviceMessage : ICloneable, IFastSerializer
    {
        /// <summary>
        /// Zeitstempel UTC.
        /// </summary>
        DateTime TimeStamp { get; }

        /// <summary>
        /// Zeitstempel UTC Offset.
        /// </summary>
        TimeSpan TimeUTCOffset { get; }

        /// <summary>
        /// Benutzerschlüssel.
        /// </summary>
        String UserId { get; }

        /// <summary>
        /// Benutzername.
        /// </summary>
        String UserName { get; }

        /// <summary>
        /// Meldungstext.
        /// </summary>
        String Text { get; }

        /// <summary>
        /// Meldungstyp.
        /// </summary>
        UInt16 Id { get; }

        /// <summary>
        /// Meldungskategorie.
        /// </summary>
        UInt16 Category { get; }

        /// <summary>
        /// Benutzerverwaltungsaktivität.
        /// </summary>
        bool IsUserAdministrationEnabled { get; }
    }
}
