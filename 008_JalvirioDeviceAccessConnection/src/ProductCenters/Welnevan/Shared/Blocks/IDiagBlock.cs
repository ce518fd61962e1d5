/*
 * Describes one diagnosis entry: a char category with a UInt16 number, four description strings
 * and an event state string.
 */
using System;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  public interface IDiagBlock : IBlockBase {
    char           DiagnosisCategory  { get; }
    UInt16         DiagnosisNumber    { get; }

    string         ShortDescription   { get; }
    string         LongDescription    { get; }
    string         DetailDescription  { get; }
    string         AdditionalInformation { get; }

    string         EventState         { get; }
  }
}
