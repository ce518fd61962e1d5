/*
 * Import outcome codes; the default value 0 is None rather than Ok, so success must be checked
 * against Ok, which is 1.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration {
  public enum ImportKeys {
    None                 = 0,
    Ok                   = 1,
    Canceled             = 2,
    NotEnoughSpace       = 3,
    UnSupportedDevice    = 4,
    UnSupportedFileFormat= 5,
    UnknownFileFormat    = 6,
    GeneralError         = 7,
    CabFileNotFound      = 8,
    FileManipulated      = 9,
    PathNotFound         = 10,
    ConvertError         = 11
  }
}
