using Jalvirio.Shared.Logging;
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Ecograph.Commands
{
  using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;
  using Jalvirio.DeviceAccess.Communication.PCW;
  using static Jalvirio.DeviceAccess.Communication.PCW.Shared.PCWProtocolAdapter;
  using Jalvirio.DeviceAccess.Connection.Shared.Commands;

  /// <summary>
  /// Defines the AckCmd
  /// </summary>
  internal sealed class AckCmd : RecorderCmdBase
  {
    #region Fields

    private const byte ACK = 0x06; // ACK
    #endregion
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AckCmd"/> class.
    /// </summary>
    /// <param name="communication">The communication<see cref="PCWCommunicationBase"/></param>
    public AckCmd(PCWCommunicationBase communication, Type cmdType) : base(communication)
    {
      this.ReadOutKey = cmdType == typeof(DaCmd) ? ReadOutCmdKeys.DA : ReadOutCmdKeys.DK;
    }
    #endregion
    #region Properties

    /// <summary>
    /// Gets the ResultType
    /// </summary>
    protected override Type ResultType => typeof(AckCmdValue);

    /// <summary>
    /// Gets the ReadOutKey
    /// </summary>
    public ReadOutCmdKeys ReadOutKey { get; private set; }
    #endregion
    #region RecorderCmdBase

    /// <summary>
    /// The DoWork
    /// </summary>
    /// <returns>The <see cref="DeviceCmdValue"/></returns>
    protected override DeviceCmdValue DoWork()
    {
      byte[] result = communication.WriteUnpackedBytesReadProtocol(new byte[] { ACK }, 1);

      return new AckCmdValue(result, ReadOutKey);
    }
    #endregion
  }
}
