/*
 * Decides whether two ChannelInfo entries can be combined. Both need the same analysis type and
 * configuration name. Their channels must then both be analog and agree on value type, tag, unit,
 * GUI unit and standard unit, or both be digital and agree on value type, tag and unit. A mixed
 * pair, or any other kind of channel, never matches.
 */
using System;
using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.BusinessEntities.Tables
{
  public class CombinableChannelInfoComparer : IEqualityComparer<ChannelInfo>
  {
    public bool Equals(ChannelInfo x, ChannelInfo y)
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

      // The default String.Equals is ordinal and case-sensitive, unlike the case-insensitive name
      // check in CombinableLimitInfoComparer.
      if (!String.Equals(x.ConfigName, y.ConfigName))
      {
        return false;
      }

      var xChannel = x.Channel;
      var yChannel = y.Channel;

      var xAnalog = xChannel as IAnalogChannel;
      var yAnalog = yChannel as IAnalogChannel;
      if (xAnalog != null && yAnalog != null)
      {
        // Overload resolution picks the private IAnalogChannel overload here, not object.Equals.
        return Equals(xAnalog, yAnalog);
      }

      var xDigital = xChannel as IDigitalChannel;
      var yDigital = yChannel as IDigitalChannel;

      // An analog paired with a non-analog channel reaches this check and fails it.
      return xDigital != null && yDigital != null 
        && Equals(xDigital, yDigital);
    }

    public int GetHashCode(ChannelInfo obj)
    {
      var channel = obj.Channel;
      // Hashes only Tag and MeasurementUnit. Every path that returns true compares both, so equal
      // entries hash equal.
      var tmp = channel.Tag.GetHashCode();
      tmp = (tmp*397) ^ (channel.MeasurementUnit != null ? channel.MeasurementUnit.GetHashCode() : 0);
      return tmp;
    }

    private bool Equals(IAnalogChannel x, IAnalogChannel y)
    {
      return x.AnalogValueType == y.AnalogValueType 
        && String.Equals(x.Tag, y.Tag, StringComparison.Ordinal) 
        && String.Equals(x.MeasurementUnit, y.MeasurementUnit, StringComparison.Ordinal) 
        && x.GuiUnit == y.GuiUnit 
        && x.StandardUnit == y.StandardUnit;
    }

    private bool Equals(IDigitalChannel x, IDigitalChannel y)
    {
      return x.DigitalValueType == y.DigitalValueType 
        && String.Equals(x.Tag, y.Tag, StringComparison.Ordinal) 
        && String.Equals(x.MeasurementUnit, y.MeasurementUnit, StringComparison.Ordinal);
    }
  }
}
