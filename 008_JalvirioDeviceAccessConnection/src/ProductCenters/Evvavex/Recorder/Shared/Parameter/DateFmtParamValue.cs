/*
 * Turns a date-format parameter response into a .NET date format string. The first byte chooses
 * one of four known patterns; any other value makes the whole byte array the pattern, one
 * character per byte.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
  internal sealed class DateFmtParamValue : ParamValueBase
  {
    #region Construction

    public DateFmtParamValue(byte[] result)
      : base(result)
    {
      // At least two bytes are required even though only the first picks a known pattern, so a
      // one-byte reply throws here before parsing.
      if (result == null || result.Length < 2)
      {
        throw new ArgumentOutOfRangeException("result");
      }
      Initialize();
    }

    private DateFmtParamValue(DateFmtParamValue orig)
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
          Logger.Error("DateFmtParamValue.Initialize fRec.Value is null.");
          return;
        }

        IsValid = true;

        switch (Result[0])
        {
          case 0x00:
            Format = "MM/dd/yyyy";
            break;
          case 0x01:
            Format = "dd.MM.yyyy";
            break;
          case 0x80:
            Format = "MMM dd, yyyy";
            break;
          case 0x81:
            Format = "dd. MMM yyyy";
            break;
          default:
            {
              // Each byte becomes the character with that code. For example, {0x79, 0x79} gives
              // "yy".
              string text = string.Empty;
              foreach (var c in Result)
                text += Convert.ToChar(c);

              Format = text;
            }
            break;
        }
      }
      catch (Exception ex)
      {
        // If any step throws, the value is marked invalid and Format keeps whatever was set before
        // the exception.
        IsValid = false;
        Logger.Error("DateFmtParamValue Error. Message: ", ex.Message);
      }
    }

    #endregion Private Methods

    #region Public Properties

    public string Format
    {
      get;
      private set;
    }

    #endregion Public Properties

    #region Public Methods

    public override object Clone()
    {
      return new DateFmtParamValue(this);
    }

    #endregion Public Methods
  }
}
