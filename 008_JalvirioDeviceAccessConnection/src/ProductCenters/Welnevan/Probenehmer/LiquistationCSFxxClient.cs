using System;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.CDI.Detection;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Probenehmer
{
  /// <summary>
  /// Client for LiquiStation communication device.
  /// </summary>
  public sealed class LiquistationCSFxxClient : LiquilineClient
  {
    #region Construction
    /// <summary>
    /// Constructor with communication object
    /// </summary>
    /// <param name="communication">The communication object to be used.</param>
    public LiquistationCSFxxClient(IDeviceCommunication communication)
      : base(communication) { }

    /// <summary>
    /// Constructor with device name
    /// </summary>
    /// <param name="name">Name of the device.</param>
    public LiquistationCSFxxClient(string name)
      : base(name) { }

    /// <summary>
    /// Default constructor
    /// </summary>
    public LiquistationCSFxxClient()
      : this(String.Empty) { }

    /// <summary>
    /// Destructor
    /// </summary>
    ~LiquistationCSFxxClient()
    {
      Dispose();
    }
    #endregion

    #region Overwritten methods
    /// <summary>
    /// Checks if the given module ID is a supported device
    /// </summary>
    /// <param name="modId">The module id.</param>
    /// <returns>True if it is a supported device</returns>
    protected override bool IsDeviceSupported(CDIModuleIds modId)
    {
      // 4509 == PROBEFGECSFXX
      return ((Int32)modId == 4509);
    }
    #endregion
  }
}
