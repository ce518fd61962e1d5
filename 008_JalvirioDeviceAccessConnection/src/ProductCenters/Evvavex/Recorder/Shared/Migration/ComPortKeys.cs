/*
 * COM port choices where each value is the port number minus one, so cpCOM1 is 0 and cpCOM20 is
 * 19; None is -1.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Migration {
  public enum ComPortKeys {
    None   = -1,
    cpCOM1 =  0,
    cpCOM2 =  1,
    cpCOM3 =  2,
    cpCOM4 =  3,
    cpCOM5 =  4,
    cpCOM6 =  5,
    cpCOM7 =  6,
    cpCOM8 =  7,
    cpCOM9 =  8,
    cpCOM10=  9,
    cpCOM11= 10,
    cpCOM12= 11,
    cpCOM13= 12,
    cpCOM14= 13,
    cpCOM15= 14,
    cpCOM16= 15,
    cpCOM17= 16,
    cpCOM18= 17,
    cpCOM19= 18,
    cpCOM20= 19
  }
}
