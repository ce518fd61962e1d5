using System.IO.Ports;
using Jalvirio.Shared.Logging;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
  /// <summary>
  /// Defines the <see cref="DrCmdValue" />
  /// </summary>
  internal class DrCmdValue : RecorderCmdValue
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="DrCmdValue"/> class.
    /// </summary>
    /// <param name="result">The result<see cref="string"/></param>
    public DrCmdValue(string result) : base(result)
    {
      Initialize();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DrCmdValue"/> class.
    /// </summary>
    /// <param name="orig">The orig<see cref="DrCmdValue"/></param>
    private DrCmdValue(DrCmdValue orig) : base(orig)
    {
    }
    #endregion
    #region Implementation

    /// <summary>
    /// The Initialize
    /// </summary>
    private void Initialize()
    {
    }
    #endregion
    #region IClone

    /// <summary>
    /// Clone this object
    /// </summary>
    /// <returns>A copy of this object or a new object</returns>
    public override object Clone()
    {
      return new DrCmdValue(this);
    }
    #endregion
  }
}
