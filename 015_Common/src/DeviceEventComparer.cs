/*
 * Orders device events by timestamp, using the sequence number to break ties, so two events
 * compare equal only when both values match.
 */
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.BusinessEntities
{
  public class DeviceEventComparer : IComparer<IDeviceEvent>
  {
    public int Compare(IDeviceEvent x, IDeviceEvent y)
    {
      //Sorting order
      //1. TimeStamp
      //2. Seq.No.

      if (x.TimeStamp < y.TimeStamp)
      {
        return -1;
      }

      if (x.TimeStamp > y.TimeStamp)
      {
        return 1;
      }

      // Reached only when the timestamps are equal, so the sequence number decides the order
      // within the same instant.
      if (x.SeqNumber < y.SeqNumber)
      {
        return -1;
      }

      if (x.SeqNumber > y.SeqNumber)
      {
        return 1;
      }

      return 0;
    }
  }
}
