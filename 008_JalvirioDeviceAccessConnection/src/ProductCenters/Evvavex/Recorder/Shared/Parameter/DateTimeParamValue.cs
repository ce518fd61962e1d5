/*
 * Decodes a date-time parameter response by reading the whole byte array as ASCII text. The text
 * is stored as it is, without any parsing into a DateTime.
 */
using System;
using System.Text;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
  internal sealed class DateTimeParamValue : ParamValueBase
  {
    #region Construction

    public DateTimeParamValue(byte[] result)
      : base(result)
    {
      Initialize();
    }

    private DateTimeParamValue(DateTimeParamValue orig)
      : base(orig)
    {
      DateTime = orig.DateTime;
    }

    #endregion Construction

    #region Private Methods

    private void Initialize()
    {
      try
      {
        // With null data IsValid keeps its default of false and DateTime stays null.
        if (Result == null)
        {
          Logger.Error("DateTimeParamValue.Initialize Unknown Value.");
          return;
        }

        IsValid = true;

        // Bytes above 0x7F turn into '?' under ASCII decoding, so the text is stored but may not
        // match the device bytes.
        DateTime = Encoding.ASCII.GetString(Result);
      }
      catch (Exception ex)
      {
        IsValid = false;
        Logger.Error("DateTimeParamValue Error. Message: ", ex.Message);
      }
    }

    #endregion Private Methods

    #region Public Properties

    public string DateTime
    {
      get;
      private set;
    }

    #endregion Public Properties

    #region Public Methods

    public override object Clone()
    {
      return new DateTimeParamValue(this);
    }

    #endregion Public Methods
  }
}
