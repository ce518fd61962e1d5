using System.IO;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Reader
{
    /// <summary>
    /// Finds the version of a Liquiline logbook file and the reader for it.
    /// </summary>
    internal static class LogFileReaderFactory
    {
        /// <summary>
        /// Reads the version at the start of the file and leaves the stream at its start.
        /// </summary>
        public static LogFileVersion ReadLogFileVersionSafe(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            var version = BlockReader.ReadLogFileVersionSafe(new DataReaderVersion1(new ByteReader(stream, LogFileVersion.None)));
            stream.Seek(0, SeekOrigin.Begin);

            switch (version)
            {
                case 0:
                    return LogFileVersion.None;
                case 1:
                    return LogFileVersion.Version1;
                case 2:
                    return LogFileVersion.Version2;
                default:
                    return LogFileVersion.Invalid;
            }
        }

        public static ILogFileReader GetLogFileReader(LogFileVersion logFileVersion)
        {
            switch (logFileVersion)
            {
                case LogFileVersion.Version1:
                    return new LogFileReaderVersion1();
                case LogFileVersion.Version2:
                    return new LogFileReaderVersion2();
                default:
                    return null;
            }
        }
    }
}
