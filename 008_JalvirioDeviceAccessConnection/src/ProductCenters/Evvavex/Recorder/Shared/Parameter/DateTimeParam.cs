/*
 * Exposes the device's date and time setting through ParamBase. The base reads the raw bytes at
 * the address given here and wraps them in a DateTimeParamValue.
 */
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
  //Date/Time of device.
  internal sealed class DateTimeParam : ParamBase
  {
    #region Construction

    public DateTimeParam(CDICommunicationBase comm, byte sessionId)
      : base(comm)
    {
      SessionId = sessionId;
    }

    #endregion Construction

    #region Private Properties

    private byte SessionId
    {
      get;
      set;
    }

    #endregion Private Properties

    #region Protected Properties

    /// <summary>
    /// Unlike the date and time format parameters, this one sits in the settings block rather than
    /// the clock block. Array and instance stay 0, and a fresh object is returned on every access.
    /// </summary>
    protected override CDIParameterInfo Info
    {
      get
      {
        return
          new CDIParameterInfo
            {
              ArrayId = 0,
              BlockId = (ushort)CDIBlockID.Settings,
              Instance = (byte)0,
              ParamId = (ushort)CDIParameterIds.DateTime
            };
      }
    }

    protected override Type ResultType
    {
      get
      {
        return typeof(DateTimeParamValue);
      }
    }

    #endregion Protected Properties
  }
}
