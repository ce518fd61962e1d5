/*
 * Starts a readout with the binary DR command built from ClientId and Typ. The reply becomes a
 * DrCmdValue with the same fields as a DN reply: return code flags, a block number and the raw
 * data. Unlike the DN value, a DataSizeInvalid code here also clears IsValid. No counter is kept
 * on the command side.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
  internal sealed class DrCmd : RecorderBinaryCmdBase
  {
    public DrCmd(PCWCommunicationBase communication)
      : base(communication)
    {
    }

    protected override Type ResultType
    {
      get { return typeof (DrCmdValue); }
    }

    protected override String Cmd
    {
      get
      {
        // The text ends with a semicolon after Typ, so ClientId value 2 and Typ value 1 give
        // DR2;1;.
        return "DR" + (Int32)ClientId + ";" + (Int32)Typ + ";";
      }
    }

    public ReadOutData Typ { get; set; }

    public DeviceClientIds ClientId { get; set; }
  }

  internal class DrCmdValue : RecorderBinaryCmdValue, IReadOutCmdValue
  {
    public DrCmdValue(Byte[] result)
      : base(result)
    {
      Initialize();
    }

    private DrCmdValue(DrCmdValue orig)
      : base(orig)
    {
      Number = orig.Number;
      Data = orig.Data;
      ExistMore = orig.ExistMore;
      PCIdAlreadyInUse = orig.PCIdAlreadyInUse;
      DataSizeInvalid = orig.DataSizeInvalid;
    }

    private void Initialize()
    {
      List<Byte[]> value = Value<List<Byte[]>>(typeof (PCWProtocolAdapter.DrCmdDataKey));
      for (Int32 i = 0; i < value.Count; i++)
      {
        Int32 errorCode;
        UInt16 number;
        switch (i)
        {                                                        
          case 0:
            // All three flags are reset first, so a code of 0, or one that does not parse as an
            // integer, leaves them false and IsValid unchanged.
            ExistMore = false;
            PCIdAlreadyInUse = false;
            DataSizeInvalid = false;
            if (!Int32.TryParse(Encoding.Default.GetString(value[i]), out errorCode) || errorCode == 0) continue;
            // Code 1 means more data follows, and 7 and 6 set their flags. Every other nonzero
            // code is logged and invalidates the value.
            switch (errorCode)
            {
              case 1:
                ExistMore = true;
                break;
              case 7:
                PCIdAlreadyInUse = true;
                break;
              case 6:
                DataSizeInvalid = true;
                IsValid = false;
                break;
              default:
                Logger.Error("DrCmdValue.Initialize Unknown DrCmdDataKey.ReturnCode.");
                IsValid = false;
                break;
            }
            break;
          case 1:
            // The block number is decoded with the system default encoding, and text that is not a
            // UInt16 leaves Number at 0.
            if (!UInt16.TryParse(Encoding.Default.GetString(value[i]), out number))
            {
              continue;
            }
            Number = number;
            break; 
          case 2:
            // Data keeps the reply array itself, and the copy constructor shares that same
            // reference with the clone.
            Data = value[i];
            break;
          // A fourth field is not expected and marks the value invalid.
          default:
            Logger.Error("DrCmdValue.Initialize Unknown Value.");
            IsValid = false;
            break;
        }
      }
    }

    public UInt16 Number { get; set; }

    public Byte[] Data { get; set; }

    public Boolean ExistMore { get; set; }

    public Boolean PCIdAlreadyInUse { get; set; }

    public Boolean DataSizeInvalid { get; set; }

    #region Implementation of ICloneable

    public override Object Clone()
    {
      return new DrCmdValue(this);
    }

    #endregion
  }
}
