/*
 * Builds the ATW command by appending the caller-set DateTime string to the command text. The
 * reply goes into an AtwCmdValue that carries no data of its own. The reply is expected to hold
 * only a return code, and a nonzero code or any second field logs an error and clears IsValid.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
  internal sealed class AtwCmd : RecorderCmdBase
  {
    public AtwCmd(PCWCommunicationBase communication)
      : base(communication)
    {
    }

    protected override Type ResultType
    {
      get { return typeof (AtwCmdValue); }
    }

    protected override String Cmd
    {
      // The string is appended unchecked, so DateTime must already be in the form the device
      // expects. When it is null the command is just ATW, because concatenation treats null as
      // empty.
      get { return "ATW" + DateTime; }
    }

    public String DateTime { get; set; }
  }

  internal class AtwCmdValue : RecorderCmdValue
  {
    public AtwCmdValue(String result)
      : base(result)
    {
      Initialize();
    }

    /// <summary>
    /// Only the base state needs copying, because this value has no fields of its own.
    /// </summary>
    private AtwCmdValue(AtwCmdValue orig)
      : base(orig)
    {
    }

    private void Initialize()
    {
      List<String> value = Value<List<String>>(typeof (PCWProtocolAdapter.AtwCmdDataKey));
      for (Int32 i = 0; i < value.Count; i++)
      {
        Int32 errorCode;
        switch (i)
        {
          case 0:
            if (!Int32.TryParse(value[i], out errorCode) || errorCode == 0) continue;
            switch (errorCode)
            {
              case 0:
                break;
              default:
                Logger.Error("AtwCmdValue.Initialize Unknown AtwCmdDataKey.ReturnCode.");
                IsValid = false;
                break;
            }
            break;
          default:
            Logger.Error("AtwCmdValue.Initialize Unknown Value.");
            IsValid = false;
            break;
        }
      }
    }

    #region Implementation of ICloneable

    public override Object Clone()
    {
      return new AtwCmdValue(this);
    }

    #endregion
  }
}
