using System;

namespace Com.Landezo.License.Dao
{
    /// <summary>
    /// Gets the quantity flags (https://www.wibu.com/support/user/user-manuals-3.html)
    /// </summary>
    [Flags]
    public enum LicenseQuantityFlags : uint
    {
        /// <summary>
        /// CmActLicenseInfo,
        /// FieldQuantityFlags Bit 0:
        /// Source is not allowed to be used if the requested number of user reaches the quantity.
        /// Only public and exclusive usage is allowed.
        /// </summary>
        DeniedUserLimit = 1,

        /// <summary>
        /// CmActLicenseInfo,
        /// FieldQuantityFlags Bit 1: Source is allowed to be used if the requested number of user reaches the quantity.
        /// </summary>
        DeniedNoUserLimit = 2,

        /// <summary>
        /// CmActLicenseInfo,
        /// FieldQuantityFlags Bit 2: Exclusive usage is not allowed.
        /// </summary>
        DeniedExclusive = 4,

        /// <summary>
        /// CmActLicenseInfo,
        /// FieldQuantityFlags Bit 3: Local and network station share usage is not allowed.
        /// Only usage is allowed.
        /// </summary>
        DeniedStationShare = 8,

        /// <summary>
        /// CmActLicenseInfo,
        /// FieldQuantityFlags Bits 0 to 3 combined.
        /// </summary>
        DeniedAll = 1 | 2 | 4 | 8, // Value=15

        /// <summary>
        /// CmActLicenseInfo,
        /// FieldQuantityFlags Bit 8: CmWAN allowed (no local license access)
        /// </summary>
        AllowCmWan = 0x0000000100, // Value=256

        /// <summary>
        /// Three mode redundancy
        /// </summary>
        TripleModeRedundancy = 0x0000000200, // Value=512

        /// <summary>
        /// Allow local access only. (Grid server, etc.)
        /// </summary>
        LocalAccessOnly = 0x0000000400,  // Value=1024

        /// <summary>
        /// Maximum legal value
        /// </summary>
        MaxValue = 0x000000070F, // Value=1807
    }
}
