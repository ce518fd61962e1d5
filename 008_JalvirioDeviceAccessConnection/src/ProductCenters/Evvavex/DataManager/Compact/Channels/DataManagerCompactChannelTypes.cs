/*
 * Numbers the channel kinds of a compact data manager from 0 to 19 with no gaps, so any raw
 * integer in that range casts straight to a member.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Channels {
  /// <summary>
  /// default(DataManagerCompactChannelType) is VolumeFlow, because it holds 0.
  /// </summary>
  public enum DataManagerCompactChannelType {
    VolumeFlow = 0,
    TemperatureWarm = 1,
    TemperatureCold = 2,
    EnergyPower = 3,
    VolumeCounter = 4,
    HeatCounter = 5,
    LadeEnergie = 6,
    EntladeEnergie = 7,
    DeficitCounter = 8,
    TempCompensatedMeasuring = 9,
    Meassuring = 10,
    AverageValueTeperatureCompensatedMeassure = 11,
    MinValueTepartureCompensatedMeassur = 12,
    MaxValueTemparatureCompensatedMeassur = 13,
    BranchingMeasuring = 14,
    SampleCollector = 15,
    AverageValueMeasuring = 16,
    MinValueMeasuring = 17,
    EnergyCounter = 18,
    PulseCounter = 19
  }
}
