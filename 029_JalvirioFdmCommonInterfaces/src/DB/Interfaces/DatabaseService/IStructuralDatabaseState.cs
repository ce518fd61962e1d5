using System;

namespace Jalvirio.Fdm.Common.Interfaces.DatabaseService
{
    public enum ReportServerConnectionState
    {
        Successful,
        ErrorNoConnection,
    }

    [Flags]
    public enum ReportingSettingsErrorCode
    {
        None = 0x00,
        Successful = 0x01,
        ErrorReportingServerNotAvailable = 0x02,
        ErrorPasswordWrong = 0x04,
        WarningUserDoesNotExist = 0x08,
        WarningReadonlyUserHasTooManyAccessRights = 0x10
    }

    public enum RecreateErrorCode
    {
        None,
        ErrorNewerDatabaseExists,
        ErrorGeneric,
    }

    public enum LicenseErrorState
    {
        None,
        Successful,
        ErrorSerialNumberAlreadyUsed,
        ErrorDatabaseAlreadyInUse,
        ErrorFloatingLicenseNotAvailable,
        WarningFloatingLicenseExpired,

    }

    public enum Product : byte
    {
        FieldDataManager,
        Reporting,
    }


}
