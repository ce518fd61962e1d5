/*
 * Describes a parameter entry: a UInt16 user id together with the user name, project type,
 * measured channel and parameter name.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  public interface IParamBlock : IBlockBase {
    UInt16         UserId            { get; }
    string         UserName          { get; }
    string         ProjectType       { get; }
    string         MeasuredChannel   { get; }
    string         ParameterName     { get; }
  }
}
