/*
 * Reads the device name as UTF-8 text from the parameter value, which can come from the device
 * communication or from raw bytes.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Parameter
{
  public sealed class LiquiSeries_DeviceNameParam : Connection.Shared.Parameter.DeviceENPParameter
  {

    public LiquiSeries_DeviceNameParam(Communication.CDI.CDICommunicationBase communication)
      : base(communication)
    { 
    }

    public LiquiSeries_DeviceNameParam(byte[] value) : base(value)
    {
    }

    public override string DeviceName
    {
      get
      {
        // An invalid value yields null instead of decoded text.
        if (!IsValid)
        {
          return null;
        }
        return Value<Connection.Shared.Parameter.UTF8String>().ToString();
      }
    }

  }

}
