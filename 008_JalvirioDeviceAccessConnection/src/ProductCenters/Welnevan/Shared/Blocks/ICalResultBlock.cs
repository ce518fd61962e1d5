/*
 * Carries one named calibration result as a float with its unit, a GUI unit and a byte precision.
 */
using AutoRanging;

namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  public interface ICalResultBlock {
    string                          Description   { get; }
    float                           Result        { get; }
    UnitId                          ResultUnit    { get; }
    UnitId                          GuiUnit       { get; }
    byte                            GuiPrecision  { get; }
  }
}
