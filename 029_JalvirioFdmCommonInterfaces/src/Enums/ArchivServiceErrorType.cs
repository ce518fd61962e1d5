namespace Jalvirio.Fdm.Common.Interfaces.Enums
{
    /// <summary>
    /// This enum is used as your config storage for your different errors and warnings for the archive-service.
    /// This information will be stored as a string for your UI.
    /// </summary>
    public enum ArchivServiceErrorType
    {
        /// <summary>
        /// This enum-value is for no error or no warning
        /// </summary>
        None = 0,

        /// <summary>
        /// This enum-value is for an undefined error
        /// </summary>
        UndefinedError = 1,

        /// <summary>
        /// This enum-value is for a insuffient disk space error
        /// </summary>
        InsufficientDiskSpace = 2,
    }
}
