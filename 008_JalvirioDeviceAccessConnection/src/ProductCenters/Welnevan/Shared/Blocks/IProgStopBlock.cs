/*
 * Program block that adds a program name as text.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  public interface IProgStopBlock : IProgramBlock, IBlockBase {
    string    ProgramName     { get; }
  }
}
