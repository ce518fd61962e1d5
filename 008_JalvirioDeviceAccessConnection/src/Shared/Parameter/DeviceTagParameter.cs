using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;


namespace Jalvirio.DeviceAccess.Connection.Shared.Parameter
  {
  /// <summary>
  /// This class represents the TAG Parameter informations
  /// </summary>
    public class DeviceTagParameter : DeviceParameterBase
    {
      #region Construction

      public DeviceTagParameter(CDICommunicationBase communication) : base(communication, Info)
      {
      }

      public DeviceTagParameter(byte[] value) : base(value)
      {
      }
      #endregion Construction

      #region Properties
      public override bool IsValid
      {
        get
        {
          return base.IsValid && value.Length > 0;
        }
      }

      // specific parameter access
      public virtual string Tag
      {
        get
        {
          if (!IsValid)
          {
            return null;
          }
          return Value<string>();
        }
        set
        {
          Value(value);
        }
      }

      /// <summary>
      /// Required CDI-TcpStack information to read and write this parameter value
      /// </summary>
      public static CDIParameterInfo Info
      {
        get { return new CDIParameterInfo { ArrayId = 0, BlockId = 0, Instance = 0, ParamId = 31 }; }
      }
      #endregion
    }

}
