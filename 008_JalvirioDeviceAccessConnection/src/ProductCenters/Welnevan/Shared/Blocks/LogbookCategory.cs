namespace Jalvirio.DeviceAccess.Connection.ProductCenters.Welnevan.Shared.Blocks {
  /// <summary>Category of a diagnostics logbook entry (from the diagnosis category letter).</summary>
  public enum LogbookCategory : short {
    NoCategory                   = 0,
    Failure                      = 1,
    Maintenance                  = 2,
    OutOfSpecification           = 3,
    FunctionControl              = 4,
  }
}
