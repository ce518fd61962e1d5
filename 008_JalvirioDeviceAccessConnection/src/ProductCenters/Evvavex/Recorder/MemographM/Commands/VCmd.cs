/*
 * Version request for MemographM recorders. It reuses VCmdBase unchanged and only points
 * ResultType at the MemographM VCmdValue, which adds model-specific option parsing.
 */
using System;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Commands
{
  internal sealed class VCmd : VCmdBase
  {
    #region Construction

    public VCmd(PCWCommunicationBase comm)
      : base(comm)
    {
    }
    #endregion

    #region Properties

    protected override Type ResultType
    {
      get
      {
        return typeof(VCmdValue);
      }
    }
    #endregion
  }
}
