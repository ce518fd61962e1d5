/*
 * Builds the text command DD from the numeric values of ClientId and Typ. The reply becomes a
 * DdCmdValue that reports only success or failure. The reply list is expected to contain just a
 * return code, and a nonzero code or any extra field logs an error and clears IsValid.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
  internal sealed class DdCmd : RecorderCmdBase
  {
    public DdCmd(PCWCommunicationBase communication)
      : base(communication)
    {
    }

    protected override Type ResultType
    {
      get { return typeof (DdCmdValue); }
    }

    protected override String Cmd
    {
      get
      {
        // The enums are cast to Int32 so their numbers, not their names, go into the command, so
        // ClientId 2 and Typ 1 give DD2;1.
        return "DD" + (Int32) ClientId + ";" + (Int32) Typ;
      }
    }

    public ReadOutData Typ { get; set; }

    public DeviceClientIds ClientId { get; set; }
  }

  internal class DdCmdValue : RecorderCmdValue
  {
    public DdCmdValue(String result)
      : base(result)
    {
      Initialize();
    }

    private DdCmdValue(DdCmdValue orig)
      : base(orig)
    {
    }

    private void Initialize()
    {
      List<String> value = Value<List<String>>(typeof (PCWProtocolAdapter.DdCmdDataKey));
      for (Int32 i = 0; i < value.Count; i++)
      {
        Int32 errorCode;
        switch (i)
        {
          case 0:
            // A code of 0, or one that is not a whole number, skips the check and leaves IsValid
            // unchanged.
            if (!Int32.TryParse(value[i], out errorCode) || errorCode == 0) continue;
            switch (errorCode)
            {
              case 0:
                break;
              default:
                Logger.Error("DdCmdValue.Initialize Unknown DdCmdDataKey.ReturnCode.");
                IsValid = false;
                break;
            }
            break; 
          // DD expects no second field, so one here makes the value invalid.
          default:
            Logger.Error("DdCmdValue.Initialize Unknown Value.");
            IsValid = false;
            break;
        }
      }
    }

    #region Implementation of ICloneable

    public override Object Clone()
    {
      return new DdCmdValue(this);
    }

    #endregion
  }
}
