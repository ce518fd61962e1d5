/*
 * Adds two parameters. The device tag is read back as UTF-8 text and written through the base
 * Value method. The device time sits at array 0, block 1, instance 0, parameter 0, and its result
 * is read as a DeviceTimeParamValue.
 */
using System;
using Jalvirio.DeviceAccess.Communication.CDI;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Parameter
{
  public class LiquiSeries_DeviceTagParam : Connection.Shared.Parameter.DeviceTagParameter
  {
    public LiquiSeries_DeviceTagParam(CDICommunicationBase communication)
      : base(communication)
    { 
    }

    public LiquiSeries_DeviceTagParam(byte[] value) : base(value)
    {
      
    }

    public override string Tag
    {
      get
      {
        // Returns null for an invalid value; the setter has no such check and passes the string
        // straight to Value.
        if (!IsValid)
        {
          return null;
        }
        return Value<Connection.Shared.Parameter.UTF8String>().ToString();
      }
      set
      {
        Value(value);
      }
    }

  }

  /// <summary>
  /// DeviceTimeParam is necessary because Welnevan goes to 01-01-2000 if there is no battery
  /// </summary>
  internal sealed class LiquiSeries_DeviceTimeParam : LiquiSeries_ParamBase
  {
    public LiquiSeries_DeviceTimeParam(Communication.CDI.CDICommunicationBase comm)
      : base(comm)
    {
    }

    protected override Communication.CDI.Shared.CDIParameterInfo Info
    {
      get { return new Communication.CDI.Shared.CDIParameterInfo { ArrayId = 0, BlockId = 1, Instance = 0, ParamId = 0 }; }
    }

    protected override Type ResultType
    {
      get
      { return typeof(DeviceTimeParamValue); }
    }

    public static readonly DateTime MinDateTime = new DateTime(2000, 1, 1, 0, 0, 0);
  }

}
