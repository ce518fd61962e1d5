namespace Jalvirio.Shared.IO
{
    /// <summary>
    /// A time stamp as the recorders store it, read by <see cref="EndianBinaryReader.ReadStDateTimeUtc"/>.
    /// </summary>
    public class StDateTimeUtc
    {
        public StDateTimeUtc(ushort days, uint milliseconds, int offset, bool is25Hour)
        {
            Days = days;
            Milliseconds = milliseconds;
            Offset = offset;
            Is25Hour = is25Hour;
        }

        /// <summary>Days since 01.01.1984.</summary>
        public ushort Days { get; private set; }

        /// <summary>Milliseconds since the start of the day.</summary>
        public uint Milliseconds { get; private set; }

        /// <summary>Offset to UTC in quarter hours.</summary>
        public int Offset { get; private set; }

        /// <summary>True within the hour that repeats when the clock is set back.</summary>
        public bool Is25Hour { get; private set; }
    }
}
