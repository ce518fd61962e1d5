/*
 * Requests recorder readout data in numbered blocks with the binary DN command and decodes each
 * reply into a DnCmdValue. Every Execute call advances a private block counter that is sent inside
 * the command. Revert steps the counter back so the next Execute sends the same number again. The
 * reply is a list of byte arrays holding a return code, a block number and the raw data. The
 * return code sets ExistMore, PCIdAlreadyInUse or DataSizeInvalid.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Jalvirio.DeviceAccess.Communication.PCW;
using Jalvirio.DeviceAccess.Communication.PCW.Shared;
using Jalvirio.DeviceAccess.Connection.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Commands;
using Jalvirio.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands
{
  internal sealed class DnCmd : RecorderBinaryCmdBase, IReadOutCmd
  {
    public DnCmd(PCWCommunicationBase communication)
      : base(communication)
    {
      // A BufferSize of zero leaves the size parameter out of the command text.
      BufferSize = 0;
    }

    protected override Type ResultType
    {
      get { return typeof (DnCmdValue); }
    }

    protected override String Cmd
    {
      get
      {
        // With ClientId value 2, Typ value 1, Number 3 and BufferSize 0 the text is DN2;1;3, and
        // with BufferSize 512 it is DN2;1;3;512.
        return "DN" + (Int32) ClientId + ";" + (Int32) Typ + ";" + Number 
          + (BufferSize > 0 ? ";" + BufferSize : "");
      }
    }

    public override DeviceCmdValue Execute()
    {
      // Number starts at 0, so the first Execute sends 1. After 8 the counter wraps to 0, giving
      // the cycle 1 to 8 and then 0.
      Number += 1;
      if (Number >= 9) Number = 0;
      return base.Execute();
    }

    private Byte Number { get; set; }

    #region Members of IReadOutCmd

    public ReadOutData Typ { get; set; }

    public DeviceClientIds ClientId { get; set; }

    public UInt16 BufferSize { get; set; }

    #endregion
    
    #region Implementation of IReadOutCmd

    public void Revert()
    {
      // From 3, Revert gives 2 and the next Execute sends 3 again. From 0 it gives 9, which
      // Execute raises to 10 and wraps back to 0, so 0 is sent again.
      if (Number <= 0) Number = 9;
      else Number -= 1;
    }

    #endregion
  }

  internal class DnCmdValue : RecorderBinaryCmdValue, IReadOutCmdValue
  {
    public DnCmdValue(Byte[] result)
      : base(result)
    {
      Initialize();
    }

    private DnCmdValue(DnCmdValue orig)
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
      List<Byte[]> value = Value<List<Byte[]>>(typeof (PCWProtocolAdapter.DnCmdDataKey));
      for (Int32 i = 0; i < value.Count; i++)
      {
        Int32 errorCode;
        UInt16 number;
        switch (i)
        {
          case 0:
            // The flags are cleared before parsing, so a code of 0 or an unreadable code leaves
            // all three false. The code bytes are decoded with the system default encoding.
            ExistMore = false;
            PCIdAlreadyInUse = false;
            DataSizeInvalid = false;
            if (!Int32.TryParse(Encoding.Default.GetString(value[i]), out errorCode) || errorCode == 0) continue;
            // Code 1 marks that more data follows, 7 and 6 set their own flags, and any other
            // nonzero code is logged and invalidates the value.
            switch (errorCode)
            {
              case 0:
                break;
              case 1:
                ExistMore = true;
                break;
              case 7:
                PCIdAlreadyInUse = true;
                break;
              case 6:
                DataSizeInvalid = true;
                break;
              default:
                Logger.Error("DnCmdValue.Initialize Unknown DnCmdDataKey.ReturnCode.");
                IsValid = false;
                break;
            }
            break;
          case 1:
            // If the block number is not a UInt16, Number stays at 0.
            if (!UInt16.TryParse(Encoding.Default.GetString(value[i]), out number))
            {
              continue;
            }
            Number = number;            
            break;
          case 2:
            // The array is kept by reference, and the copy constructor copies that reference, so a
            // clone and its original share the same bytes.
            Data = value[i];            
            break;
          default:
            Logger.Error("DnCmdValue.Initialize Unknown Value.");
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
      return new DnCmdValue(this);
    }

    #endregion
  }
}
