using Jalvirio.Fdm.Common.BusinessEntities;

namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
  /// <summary>
  /// Needed for triggering when a external event request arrived 
  /// from <see cref="Jalvirio.Fdm.Common.BusinessEntities.Device"/> or 
  /// <see cref="Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic.IAutomaticJobConfiguration"/>.
  /// </summary>
  public class ExternalInfo
  {
    /// <summary>
    /// Gets or sets the device.
    /// </summary>
    /// <value>
    /// The device.
    /// </value>
    public Device Device { get; set; }
  }
}
