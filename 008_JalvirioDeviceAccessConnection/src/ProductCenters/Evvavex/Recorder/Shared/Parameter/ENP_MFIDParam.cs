/*
 * A public, sealed class over DeviceENP_MFIDParameter that adds no behaviour. One constructor
 * forwards a device communication object and the other a raw byte array.
 */
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;
using Jalvirio.DeviceAccess.Connection.Shared.Parameter;
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Evvavex.Recorder.Shared.Parameter
{
  public sealed class ENP_MFIDParam : DeviceENP_MFIDParameter
  {
    public ENP_MFIDParam(CDICommunicationBase communication) : base(communication)
    {
    }

    public ENP_MFIDParam(Byte[] value) : base(value)
    {
    }
  }
}
