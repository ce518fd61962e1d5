/*
 * Describes the start block that ILogFileReader reads from a stream: format version, logbook type,
 * size, device identity strings, firmware version and build, manufacturer id, and a settable human
 * readable name. Unlike IVerBlock and IHwBlock, it does not extend IBlockBase.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  #region logbooktype definitions

  /// <summary>
  /// The enum is backed by a byte, so one raw byte casts directly: (LogbookType)0x05 is
  /// CalibrationLogbook, and any value above 0x0C is unnamed.
  /// </summary>
  public enum LogbookType : byte {
    None                         = 0x00,
    HardwareLogbook              = 0x01,
    VersionLogbook               = 0x02,
    DiagnosticsLogbook           = 0x03,
    OperationLogbook             = 0x04,
    CalibrationLogbook           = 0x05,
    DataLogbook                  = 0x06,
    ProgramLogbook               = 0x07,
    AnalyzerDataLogbook          = 0x08,
    AnalyzerEventLogbook         = 0x09,
    AnalyzerCalibrationLogbook   = 0x0A,
    PasswordChange               = 0x0B,
    StateChange                  = 0x0C,
  }

  #endregion

  public interface IStartBlock {
    UInt16      Version                     { get; }
    LogbookType LogbookType                 { get; }

    UInt32      Size                        { get; }
    string      SerialNumber                { get; }
    string      OrderNumber                 { get; }
    string      OrderIdent                  { get; }

    /// <summary>
    /// This pair has the same types as FirmwareVersion and FirmwareBuildNumber in IVerBlock.
    /// </summary>
    UInt32      FirmwareVersion             { get; }
    UInt16      FirmwareBuildNumber         { get; }
    string      EnpVersion                  { get; }
    string      DeviceTag                   { get; }
    string      DeviceName                  { get; }

    UInt16      ManufacturerId              { get; }

    string HumanReadableName { get; set; }
  }
}
