using System.IO.Ports;
using Jalvirio.Shared.Logging;
using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
  /// <summary>
  /// Defines the <see cref="UserCmdValue" />
  /// </summary>
  internal class UserCmdValue : RecorderCmdValue
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="UserCmdValue"/> class.
    /// </summary>
    /// <param name="succeeded">The succeeded<see cref="bool"/></param>
    public UserCmdValue(bool succeeded) : base("Write command with no result.")
    {
      IsValid = succeeded;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="UserCmdValue"/> class.
    /// </summary>
    /// <param name="orig">The orig<see cref="UserCmdValue"/></param>
    private UserCmdValue(UserCmdValue orig) : base(orig)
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
      return new UserCmdValue(this);
    }
    #endregion
  }
}
