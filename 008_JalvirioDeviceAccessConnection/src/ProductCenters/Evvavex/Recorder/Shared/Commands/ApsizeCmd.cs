/*
 * Sends the fixed text command APSIZE and turns the reply into an ApsizeCmdValue that holds a
 * 16-bit Size. The value reads the reply as a list of strings. Field 0 is taken as a return code,
 * and field 1 as the size. A nonzero return code, or any field after the second, logs an error and
 * clears IsValid.
 */
using System;
using System.Collections.Generic;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
  internal sealed class ApsizeCmd : RecorderCmdBase
  {
    public ApsizeCmd(PCWCommunicationBase communication)
      : base(communication)
    {
    }

    protected override Type ResultType
    {
      get { return typeof (ApsizeCmdValue); }
    }

    protected override String Cmd
    {
      get { return "APSIZE"; }
    }
  }
 
  internal class ApsizeCmdValue : RecorderCmdValue
  {
    public ApsizeCmdValue(String result)
      : base(result)
    {
      Initialize();
    }

    private ApsizeCmdValue(ApsizeCmdValue orig)
      : base(orig)
    {
      Size = orig.Size;
    }

    private void Initialize()
    {
      // Only the first character of field 0 is parsed, so a field starting with 3 gives code 3. An
      // unparsable character or a 0 moves on to the next field without touching IsValid.
      List<String> value = Value<List<String>>(typeof (PCWProtocolAdapter.ApsizeCmdDataKey));
      for (Int32 i = 0; i < value.Count; i++)
      {
        Int32 errorCode;
        UInt16 size;

        switch (i)
        {
          case 0:
            if (!Int32.TryParse(value[i][0].ToString(), out errorCode) || errorCode == 0) continue;
            switch (errorCode)
            {
              case 0:
                break;
              default:
                Logger.Error("ApsizeCmdValue.Initialize Unknown ApsizeCmdDataKey.ReturnCode.");
                IsValid = false;
                break;
            }
            break;
          case 1:
            // A field that does not parse as UInt16, such as a negative number or one above 65535,
            // is skipped, and Size keeps its default of 0.
            if (!UInt16.TryParse(value[i], out size))
            {
              continue;
            }
            Size = size;
            break;
          default:
            Logger.Error("ApsizeCmdValue.Initialize Unknown DbCmdDataKey.");
            IsValid = false;
            break;
        }
      }
    }

    public UInt16 Size { get; set; }

    #region Implementation of ICloneable

    /// <summary>
    /// The private copy constructor copies Size after the base constructor copies its own state.
    /// </summary>
    public override Object Clone()
    {
      return new ApsizeCmdValue(this);
    }

    #endregion
  }
}
