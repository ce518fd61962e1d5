/*
 * Sends the TAG command and names the MemographM TagCmdValue as the type that parses its reply;
 * sending and receiving are left to RecorderCmdBase.
 */
using System;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Commands
{
  internal sealed class TagCmd : RecorderCmdBase
  {
    #region Construction

    public TagCmd(PCWCommunicationBase communication)
      : base(communication)
    {
    }
    #endregion

    #region Properties

    protected override Type ResultType
    {
      get
      {
        return typeof(TagCmdValue);
      }
    }
    #endregion

    #region Properties

    protected override String Cmd
    {
      get
      {
        return "TAG";
      }
    }
    #endregion
  }
}
