/*
 * Pairs a DateTime with a flag marking an additional hour.
 */
using System;

namespace Jalvirio.Fdm.Common.Interfaces
{
  public interface IExtendedDateTime
  {
    DateTime TimeStamp { get; }
    bool IsAdditionalHour { get; }
  }
}
