/*
 * Defines flag bits that qualify a measurement, and the base measurement contract: a local
 * timestamp, its offset and those flags.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.BusinessEntities
{
    [Flags]
    public enum MeasurementType : byte
    {
        /// <summary>
        /// The eight single-bit values from 0x01 to 0x80 fill the byte exactly, so no further
        /// distinct bit can be added.
        /// </summary>
        None = 0x00,
        IsAdditionalHour = 0x01,
        IsHighspeed = 0x02,
        IsUntrustedData = 0x04,
        IsChecksumInvalid = 0x08,
        Aggregation = 0x10,
        Cloned = 0x20,
        DstStart = 0x40,
        Imported = 0x80,
        /// <summary>
        /// Manipulated, ManipulatedChecksum, ManipulatedValue and SourceMismatch all reuse the 0x08
        /// bit of IsChecksumInvalid, so they cannot be told apart once set; for example Manipulated
        /// | Imported equals 0x88.
        /// </summary>
        Manipulated = IsChecksumInvalid,
        ManipulatedChecksum = IsChecksumInvalid,
        ManipulatedValue = IsChecksumInvalid,
        SourceMismatch = IsChecksumInvalid
    }

    public interface IMeasurement : IBinaryDataAccess
    {
        /// <summary>
        /// timestamp in local time
        /// </summary>
        DateTime Timestamp { get; set; }

        /// <summary>
        /// offset from UTC
        /// </summary>
        TimeSpan TimestampOffset { get; set; }

        MeasurementType MeasurementType { get; set; }

        bool IsAdditionalHour { get;}

        bool IsHighspeed { get; }
    }
}
