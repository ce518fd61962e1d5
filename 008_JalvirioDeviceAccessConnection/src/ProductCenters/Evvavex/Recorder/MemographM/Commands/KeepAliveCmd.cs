/*
 * Sends a KEEPALIVE command and waits for an answer only on modem and serial connections. On other
 * connection types, DoWork just writes the command string and ResultType is null. On modem and
 * serial, it runs the base command flow, but DoWork still returns null, so that result is dropped.
 */
using System;
using Jalvirio.DeviceAccess.Communication;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Commands
{
  internal sealed class KeepAliveCmd : RecorderCmdBase
  {
    #region Construction

    public KeepAliveCmd(PCWCommunicationBase communication)
      : base(communication)
    {
      Cmd = "KEEPALIVE";
    }
    #endregion

    #region Methods

    protected override DeviceCmdValue DoWork()
    {
      try
      {
        if (!IsAnswerAvailable)
        {
          communication.Write(Cmd);
        }
        else
        {
          // Execute the KeepAliveCmd in the default manner
          base.DoWork();
        }
      }
      catch (ApplicationException)
      {
        // An ApplicationException from the write or from the base flow is logged and swallowed, so
        // keep-alive failures do not reach the caller.
        Logger.Error("DeviceCmdBase DoWork Key. See logging.");
      }
      return null;
    }
    #endregion

    #region Properties

    protected override Type ResultType
    {
      get
      {
        if (IsAnswerAvailable)
          return typeof(KeepAliveValue);
        else
          return null;
      }
    }
    #endregion

    #region Helpers

    private Boolean IsAnswerAvailable
    {
      get
      {
        return communication is PCWModemCommunication
          || communication is PCWSerialCommunication;
      }
    }
    #endregion
  }
}
