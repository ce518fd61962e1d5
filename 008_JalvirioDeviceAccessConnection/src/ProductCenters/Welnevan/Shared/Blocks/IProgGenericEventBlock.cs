/*
 * Program block that carries both a short and a long event text.
 */
namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  public interface IProgGenericEventBlock : IProgramBlock, IBlockBase {
    string  EventTextShort    { get; }
    string  EventTextLong     { get; }
  }
}
