/*
 * Reads the clock format from the first response byte: 0 means a 24-hour clock and 1 means a
 * 12-hour clock. Any other value, or an empty array, marks the value invalid and leaves Format at
 * 0.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
  internal sealed class TimeFmtParamValue : ParamValueBase
  {
    #region Construction

    public TimeFmtParamValue(byte[] result)
      : base(result)
    {
      Initialize();
    }

    private TimeFmtParamValue(TimeFmtParamValue orig)
      : base(orig)
    {
      Format = orig.Format;
    }

    #endregion Construction

    #region Private Methods

    private void Initialize()
    {
      try
      {
        if (Result == null)
        {
          Logger.Error("TimeFmtParamValue.Initialize Unknown Value.");
          return;
        }

        // Set before the switch so that only the recognised cases stay valid; the default branch
        // clears it again.
        IsValid = true;
        switch (Result[0])
        {
          case 0x00:
            Format = 24;
            break;
          case 0x01:
            Format = 12;
            break;
          default:
            IsValid = false;
            break;
        }
      }
      catch (Exception ex)
      {
        // Reached when the array is empty and Result[0] throws.
        IsValid = false;
        Logger.Error("TimeFmtParamValue Error. Message: ", ex.Message);
      }
    }

    #endregion Private Methods

    #region Public Properties

    public int Format
    {
      get;
      private set;
    }

    #endregion Public Properties

    #region Public Methods

    public override object Clone()
    {
      return new TimeFmtParamValue(this);
    }

    #endregion Public Methods
  }
}
