/*
 * Describes one session-command request: which command to send, and the parameter address made
 * from the command block, the session-command parameter id, the session id as instance, and array
 * 0.
 */
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using System;
using System.Text;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
  internal sealed class ATCmdParam : ParamBase
  {
    /// <summary>
    /// Commands of the session command parameter (98-5040).
    /// </summary>
    internal static class CmdCode
    {
      public const byte ReadETResult = 1;
    }

    #region Construction

    /// <summary>
    /// The session id selects the instance addressed on the device, and cmd is one of the CmdCode
    /// values.
    /// </summary>
    public ATCmdParam(CDICommunicationBase comm, byte sessionId, byte cmd)
      : base(comm)
    {
      SessionId = sessionId;
      Cmd = cmd;
    }

    #endregion Construction

    #region Private Properties

    private byte SessionId
    {
      get;
      set;
    }

    private byte Cmd
    {
      get;
      set;
    }

    #endregion Private Properties

    #region Protected Properties

    protected override byte[] SendData
    {
      get
      {
        // The one-byte command is widened to ushort, so two bytes are sent in machine byte order.
        // For example, ReadETResult (1) gives {0x01, 0x00} on a little-endian host.
        return BitConverter.GetBytes((ushort)Cmd);
      }
    }

    protected override CDIParameterInfo Info
    {
      get
      {
        return
          new CDIParameterInfo
            {
              ArrayId = 0,
              BlockId = (ushort)CDIBlockID.Cmds,
              Instance = SessionId,
              ParamId = (ushort)CDIParameterIds.SessionCmd
            };
      }
    }

    #endregion Protected Properties
  }
}
