using System.Collections.Generic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;

namespace Jalvirio.Fdm.Common.Interfaces.AuditTrailService
{
  /// <summary>
  /// Audit trail event filter.
  /// </summary>
  public interface IAuditTrailEventFilter
  {
    bool UseFromDateTimes { get; set; }
    bool UseToDateTimes { get; set; }
    IList<IPeriod> Periods { get; }
    string CategoryExpression { get; set; }
    string TextExpression { get; set; }
    string UserNameExpression { get; set; }
    IList<long> DeviceFilter { get; }
    IList<long> ConfigurationFilter { get; }

    /// <summary>
    /// Executing audit trail events to get the fitting ones.
    /// </summary>
    /// <param name="unfilteredEvents">Unfiltered events list.</param>
    /// <param name="maxEvents">Max. events to return.</param>
    /// <returns></returns>
    IList<IAuditTrailEvent> Execute(IList<IAuditTrailEvent> unfilteredEvents, int maxEvents);

    IList<string> FoundUserNames { get; }
    IList<string> FoundCategories { get; }
  }
}
