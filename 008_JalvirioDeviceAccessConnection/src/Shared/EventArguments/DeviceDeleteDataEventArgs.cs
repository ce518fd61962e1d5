/*
 * Event data for a delete operation that adds no fields to DeviceClientEventArgBase. One
 * constructor sets the event id with code 0 and no message, the other an error code and message,
 * and Clone copies through the base copy constructor.
 */
using System;
using Jalvirio.DeviceAccess.Common;
using Jalvirio.Shared.Serialization;

namespace Jalvirio.DeviceAccess.Connection.Shared.EventArguments
{
  public sealed class DeviceDeleteDataEventArgs : DeviceClientEventArgBase
  {
    #region constructor's

    public DeviceDeleteDataEventArgs(uint userEventId)
      : base((DeviceAccessCodes)0, null, userEventId)
    {
    }

    public DeviceDeleteDataEventArgs(DeviceAccessCodes errorKey, String errorMessage, uint eventId)
      : base(errorKey, errorMessage, eventId)
    {
    }

    private DeviceDeleteDataEventArgs(DeviceDeleteDataEventArgs orig)
      : base(orig)
    {
    }

    #endregion

    #region methods

    public override object Clone()
    {
      return new DeviceDeleteDataEventArgs(this);
    }
    #endregion
  }
}
