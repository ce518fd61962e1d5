/*
 * Describes the parameter at array 0, block 1, instance 0, parameter 5 and supplies the data sent
 * for it.
 */
using Jalvirio.DeviceAccess.Communication.CDI;
using Jalvirio.DeviceAccess.Communication.CDI.Shared;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Parameter
{
  internal class LiquiSeries_AbortExportParam : LiquiSeries_ParamBase
  {
    public LiquiSeries_AbortExportParam(CDICommunicationBase communication) : base(communication)
    {
    }

    /// <summary>
    /// Holds one zero byte; SendData returns this same array each time, so changing its contents
    /// changes what every later send uses.
    /// </summary>
    private byte[] dummy =  new byte[1];

    protected override CDIParameterInfo Info
    {
      get
      {
        return new CDIParameterInfo
        {
          ArrayId = (byte) 0,
          BlockId = 1,
          Instance = 0,
          ParamId = 5
        };
      }
    }

    protected override byte[] SendData
    {
      get
      {
        return this.dummy;
      }
    }
  }
}
