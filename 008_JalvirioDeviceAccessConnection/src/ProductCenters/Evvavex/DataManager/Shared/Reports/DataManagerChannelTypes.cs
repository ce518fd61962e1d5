/*
 * Numbers the channel kinds from -1 to 5, and default(DataManagerChannelTypes) is MinMaxAverage,
 * not None.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Shared.Reports {
  public enum DataManagerChannelTypes {
    None=-1,
    MinMaxAverage = 0,
    Average = 1,
    Counter = 2,
    CounterType2 = 3,
    Count = 4,
    EnergyCounter = 5
  }
}
