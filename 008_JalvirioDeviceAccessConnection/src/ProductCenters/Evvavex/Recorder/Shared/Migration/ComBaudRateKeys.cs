/*
 * Serial baud rates stored as zero-based indexes rather than rates; for example br9600 is 6, and
 * no member's value equals its rate.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration {
  public enum ComBaudRateKeys {
    None      = -1,
    br110     =  0,
    br300     =  1,
    br600     =  2,
    br1200    =  3,
    br2400    =  4,
    br4800    =  5,
    br9600    =  6,
    br14400   =  7,
    br19200   =  8,
    br38400   =  9,
    br56000   = 10,
    br57600   = 11,
    br115200  = 12,
    br128000  = 13,
    br256000  = 14
  }
}
