/*
 * Parses the version reply for MemographM recorders and extends the option handling of
 * VCmdBaseValue. After the base has handled the options string, the override reads it again, one
 * character per position. It adds a recorder option key to Options for each position that holds a
 * positive digit.
 */
using System;

using Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Commands;


namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.MemographM.Commands
{
  internal sealed class VCmdValue : VCmdBaseValue
  {
    #region Construction

    #region Construct

    public VCmdValue(String result)
      : base(result)
    {
    }
    #endregion

    #region ConstructPrivate

    private VCmdValue(VCmdValue orig)
      : base(orig)
    {
    }

    #endregion

    #region Initialize

    protected override void InitializeOptions(String options)
    {
      // The base handling runs first, so keys added here come after whatever it puts into Options.
      base.InitializeOptions(options);
      for (int i = 0; i < options.Length; i++)
      {
        Int32 resultOption = 0;

        // Non-digits and 0 are skipped, and each position maps to its own option. For example,
        // "100100200" adds Slot1_AnalogCard, Slot4_AnalogCard and Anybus_ModbusRTU.
        if (!Int32.TryParse(options[i].ToString(), out resultOption) || resultOption <= 0)
          continue;

        switch (i)
        {
          case 0:
            Options.Add(RecorderBasicSettings.RecorderOptionKeys.Slot1_AnalogCard);
            break;
          case 1:
            Options.Add(RecorderBasicSettings.RecorderOptionKeys.Slot2_AnalogCard);
            break;
          case 2:
            Options.Add(RecorderBasicSettings.RecorderOptionKeys.Slot3_AnalogCard);
            break;
          case 3:
            Options.Add(RecorderBasicSettings.RecorderOptionKeys.Slot4_AnalogCard);
            break;
          case 4:
            // At position 4, digit 1 adds the analog card key and any other positive digit adds
            // the digital card key.
            if (resultOption == 1)
              Options.Add(RecorderBasicSettings.RecorderOptionKeys.Slot5_AnalogCard);
            else
              Options.Add(RecorderBasicSettings.RecorderOptionKeys.Slot5_DigitalCard);
            break;
          case 5:
            Options.Add(RecorderBasicSettings.RecorderOptionKeys.PowerSupply_DigitalInputs);
            break;
          case 6:
            // At position 6, digits 4 to 9 add no Anybus key.
            if (resultOption == 1)
              Options.Add(RecorderBasicSettings.RecorderOptionKeys.Anybus_ProfibusDP);
            else if (resultOption == 2)
              Options.Add(RecorderBasicSettings.RecorderOptionKeys.Anybus_ModbusRTU);
            else if (resultOption == 3)
              Options.Add(RecorderBasicSettings.RecorderOptionKeys.Anybus_ModbusETH);
            break;
          case 7:
            Options.Add(RecorderBasicSettings.RecorderOptionKeys.CommCard);
            break;
          case 8:
            Options.Add(RecorderBasicSettings.RecorderOptionKeys.DisplayTyp_TFT800x480);
            break;
          // Characters past position 8 are ignored.
          default:
            break;

        };
      }
    }
    #endregion

    #region Clone

    public override object Clone()
    {
      return new VCmdValue(this);
    }
    #endregion

    #endregion
  }
}
