/*
 * Treats two LimitInfo entries as combinable when their analysis type matches, their configuration
 * names match ignoring case, and their Limit values are equal.
 */
using System;
using System.Collections.Generic;

namespace Jalvirio.Fdm.Common.BusinessEntities.Tables
{
  public class CombinableLimitInfoComparer : IEqualityComparer<LimitInfo>
  {
    public bool Equals(LimitInfo x, LimitInfo y)
    {
      if (x == null && y == null)
      {
        return true;
      }

      if (x == null || y == null)
      {
        return false;
      }

      if (x.AnalysisType != y.AnalysisType)
      {
        return false;
      }

      if (!String.Equals(x.ConfigName, y.ConfigName, StringComparison.OrdinalIgnoreCase))
      {
        return false;
      }

      return x.Limit.Equals(y.Limit);
    }

    public int GetHashCode(LimitInfo obj)
    {
      // Entries that differ only in analysis type or name but share a limit number fall in the
      // same bucket, and Equals then separates them.
      return obj.Limit.Number.GetHashCode();
    }
  }
}
