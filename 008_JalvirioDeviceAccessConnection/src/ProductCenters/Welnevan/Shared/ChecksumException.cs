using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared
{
    /// <summary>
    /// Thrown when the CRC of a logbook file differs from the one stored in it.
    /// </summary>
    public class ChecksumException : Exception
    {
        public ChecksumException(string message) : base(message)
        {
        }

        public uint CalculatedChecksum { get; set; }

        public uint ExpectedChecksum { get; set; }
    }
}
