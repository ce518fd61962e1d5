/*
 * Declares the result and state enums for server connections, reporting settings checks, database
 * recreation and licensing, plus a byte-sized product code. Only ReportingSettingsErrorCode is a
 * flags enum whose members combine bitwise. The others are plain value lists numbered in
 * declaration order.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
    public enum ReportServerConnectionState
    {
        Successful,
        ErrorNoConnection,
        Connected,
        FailedToConnect
    }

    /// <summary>
    /// Each member is a distinct power of two, so several can be set at once; for example,
    /// ErrorPasswordWrong | WarningUserDoesNotExist is 0x0C. Test one with (code &amp; flag) != 0.
    /// HasFlag(None) is true for any value because None is 0.
    /// </summary>
    [Flags]
    public enum ReportingSettingsErrorCode
    {
        None = 0x00,
        Successful = 0x01,
        ErrorReportingServerNotAvailable = 0x02,
        ErrorPasswordWrong = 0x04,
        WarningUserDoesNotExist = 0x08,
        WarningReadonlyUserHasTooManyAccessRights = 0x10,
        DatabaseServerNotAvailable = 0x20,
        NoServerAvailable = 0x40,
        NoUser = 0x80,
        ReadonlyUserCredentialInvalid = 0x100,
        ServerAccessibleButDatabaseNotAccessible = 0x200,
        ServerReachable = 0x400,
        UserHasTooManyRights = 0x800,
        WrongPasswordForAdministrator = 0x1000
    }

    public enum RecreateErrorCode
    {
        None,
        ErrorNewerDatabaseExists,
        ErrorGeneric,
        DatabaseTooNew,
        ERROR_AMOUNT_OF_RETURNED_TABLES_WRONG,
        ERROR_DATABASE_VERSION_COULD_NOT_BE_MATCHED,
        Failure,
        FoundNewerVersion,
        LicensingError,
        NoError,
        NotPossible,
        OperationFailed,
        SUCESS,
        Success,
        WrongDataFormat
    }

    public enum LicenseErrorState
    {
        None,
        Successful,
        ErrorSerialNumberAlreadyUsed,
        ErrorDatabaseAlreadyInUse,
        ErrorFloatingLicenseNotAvailable,
        WarningFloatingLicenseExpired,

        Free,
        Full,
        Invalid,
        LicenseAdded,
        LicenseExpiredOrMaxDevicesReached,
        MaxLicensesUsed,
        NoError,
        NoLicense,
        UnauthorizedSerialUsage
    }

    /// <summary>
    /// Backed by a byte, so each value, here 0 to 4, takes a single byte when stored or cast.
    /// </summary>
    public enum Product : byte
    {
        FieldDataManager,
        Reporting,
        AddinSoftware,
        SeeQ,
        SeeQReporting
    }


}
