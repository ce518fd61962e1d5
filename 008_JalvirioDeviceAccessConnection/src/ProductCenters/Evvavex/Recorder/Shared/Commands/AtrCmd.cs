/*
 * Sends the fixed text command ATR and parses the reply into an AtrCmdValue that carries a
 * DateTime. Field 0 of the string list is a return code, and a nonzero number logs an error and
 * clears IsValid. Field 1 is the timestamp, and any further field also clears IsValid.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
  internal sealed class AtrCmd : RecorderCmdBase
  {
    public AtrCmd(PCWCommunicationBase communication)
      : base(communication)
    {
    }

    protected override Type ResultType
    {
      get { return typeof (AtrCmdValue); }
    }

    protected override String Cmd
    {
      get { return "ATR"; }
    }
  }

  internal class AtrCmdValue : RecorderCmdValue
  {
    public AtrCmdValue(String result)
      : base(result)
    {
      Initialize();
    }

    private AtrCmdValue(AtrCmdValue orig)
      : base(orig)
    {
      // The copy is rebuilt from the tick count of the original.
      DateTime = new DateTime(orig.DateTime.Ticks);
    }

    private void Initialize()
    {
      List<String> value = Value<List<String>>(typeof (PCWProtocolAdapter.AtrCmdDataKey));
      for (Int32 i = 0; i < value.Count; i++)
      {
        Int32 errorCode;
        switch (i)
        {
          case 0:
            // A return code that is 0, or that is not a whole number, leaves IsValid unchanged.
            if (!Int32.TryParse(value[i], out errorCode) || errorCode == 0) continue;
            switch (errorCode)
            {
              case 0:
                break;
              default:
                Logger.Error("AtrCmdValue.Initialize Unknown AtrCmdDataKey.ReturnCode.");
                IsValid = false;
                break;
            }
            break;
          case 1:
            // The timestamp must be exactly 14 digits: four for the year, then two each for month,
            // day, hour on a 24-hour clock, minute and second. Anything else makes ParseExact
            // throw a FormatException out of the constructor.
            DateTime =
              DateTime.ParseExact(value[i], "yyyyMMddHHmmss",
                new CultureInfo("de-DE").DateTimeFormat);
            break;
          default:
            Logger.Error("AtrCmdValue.Initialize Unknown Value.");
            IsValid = false;
            break;
        }
      }
    }

    public DateTime DateTime { get; private set; }

    #region Implementation of ICloneable

    public override Object Clone()
    {
      return new AtrCmdValue(this);
    }

    #endregion
  }
}
