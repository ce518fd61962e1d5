namespace Jalvirio.Fdm.Common.Interfaces
{
  /// <summary>
  /// base service interface with name
  /// </summary>
  public interface IServiceBase
  {
    string Name { get; }
  }
}
