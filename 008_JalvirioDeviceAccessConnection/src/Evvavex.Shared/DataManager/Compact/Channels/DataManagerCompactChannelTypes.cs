namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.DataManager.Compact.Channels {
  public enum DataManagerCompactChannelType {
    VolumeFlow = 0,
    TemperatureWarm = 1,
    TemperatureCold = 2,
    EnergyPower = 3,
    VolumeCounter = 4,
    HeatCounter = 5,
    LadeEnergie = 6,
    EntladeEnergie = 7,
    DeficitCounter = 8
  }
}
