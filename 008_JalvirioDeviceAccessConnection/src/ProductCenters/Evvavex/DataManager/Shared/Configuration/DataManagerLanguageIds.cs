/*
 * Data manager language ids numbered 0 to 9, following the alphabetical order of the codes.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Configuration {
  public enum DataManagerLanguageIds {
    CZ  =  0,
    DE  =  1,
    EN  =  2,
    ES  =  3,
    FR  =  4,
    IT  =  5,
    NL  =  6,
    PL  =  7,
    PT  =  8,
    RU  =  9
  }
}
