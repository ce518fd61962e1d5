using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Automatic.WindowsService.Database
{
  public class FdmAutomaticConfigurartion
  {
    #region Prop

    /// <summary>
    /// Gets or sets the device identifier.
    /// </summary>
    /// <value>
    /// The device identifier.
    /// </value>
    public long DeviceId { get; set; }

    /// <summary>
    /// Gets or sets the database identifier.
    /// </summary>
    /// <value>
    /// The database identifier.
    /// </value>
    public long DatabaseId { get; set; }

    /// <summary>
    /// Gets or sets the number.
    /// </summary>
    /// <value>
    /// The number.
    /// </value>
    public long Number { get; set; }

    /// <summary>
    /// Gets or sets the time interval.
    /// </summary>
    /// <value>
    /// The time interval.
    /// </value>
    public IPeriod Period { get; set; }

    #endregion

  }
}
