using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.Shared.Parameter
{
  /// <summary>
  /// This class represents the ENPParameter information
  /// </summary>
  public class DeviceENPParameter : DeviceParameterBase
  {
    #region Construction

    public DeviceENPParameter(CDICommunicationBase communication) : base(communication, Info)
    {
    }

    public DeviceENPParameter(byte[] value) : base(value)
    {
    }
    #endregion
    #region Properties
    public override bool IsValid
    {
      get
      {
        return base.IsValid && value.Length > 0;
      }
    }

    // specific parameter access
    public virtual string DeviceName
    {
      get
      {
        if (!IsValid)
        {
          return null;
        }
        return Value<string>();
      }
    }

    /// <summary>
    /// Required CDI-TcpStack information to read and write this parameter value
    /// </summary>
    public static CDIParameterInfo Info
    {
      get { return new CDIParameterInfo { ArrayId = 0, BlockId = 0, Instance = 0, ParamId = 20 }; }
    }
    #endregion
  }
}
