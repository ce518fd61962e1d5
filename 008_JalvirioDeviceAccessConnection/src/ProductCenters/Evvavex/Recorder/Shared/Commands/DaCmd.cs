/*
 * Builds the binary-reply DA command from the numeric values of ClientId and Typ, separated by a
 * semicolon, so enum values 2 and 1 give DA2;1. The reply is parsed as a DaCmdValue.
 */
using System;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
  internal sealed class DaCmd : RecorderBinaryCmdBase
  {
    public DaCmd(PCWCommunicationBase communication)
      : base(communication)
    {
    }

    protected override Type ResultType
    {
      get { return typeof (DaCmdValue); }
    }

    protected override String Cmd
    {
      get
      {
        return "DA" + (Int32) ClientId + ";" + (Int32) Typ;
      }
    }

    public ReadOutData Typ { get; set; }

    public DeviceClientIds ClientId { get; set; }
  }
}
