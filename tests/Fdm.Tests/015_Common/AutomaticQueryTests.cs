using System.Data;
using System.Reflection;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Xunit;

namespace Fdm.Tests.BusinessEntities
{
  [Collection("BusinessEntities")] // one at a time: the first EventLogger.Instance of Jalvirio.Shared is not thread-safe
  public class AutomaticQueryTests
  {
    [Fact]
    public void JobCarriesItsPostgreSqlStatementInItsAttributes()
    {
      var job = new AutomaticHostState { Id = 4, Name = "host" };

      string insert = AutomaticAttributeHelper.GetCommand(job, AutomaticQueryAttribute.QueryKeys.Insert, AutomaticQueryAttribute.DatabaseKeys.PostgreSql, AutomaticQueryAttribute.QueryNames.Insert);
      Assert.StartsWith("INSERT INTO \"AutomaticHostState\"", insert);
      Assert.EndsWith("RETURNING \"id\";", insert);
      Assert.Contains("SCOPE_IDENTITY", AutomaticAttributeHelper.GetCommand(job, AutomaticQueryAttribute.QueryKeys.Insert, AutomaticQueryAttribute.DatabaseKeys.SqlServer));
      Assert.Equal(new[] { "host" }, AutomaticAttributeHelper.GetParamNames(job, AutomaticQueryAttribute.QueryKeys.Select, AutomaticQueryAttribute.DatabaseKeys.PostgreSql).ToArray());
      Assert.Null(AutomaticAttributeHelper.GetCommand(job, AutomaticQueryAttribute.QueryKeys.Insert, AutomaticQueryAttribute.DatabaseKeys.Invalid));

      // The key column comes from the field attribute's constructor.
      Assert.Equal("id", AutomaticAttributeHelper.GetKeyParamName(job));
      var field = typeof(AutomaticHostState).GetProperty("Id").GetCustomAttribute<AutomaticFieldAttribute>();
      Assert.Equal(DbType.Int64, field.DbType);
      Assert.True(field.IsAuto);
    }

    // The trigger control offers quarterly and yearly schedules: a job saved with one is compared by its day (and month)
    // and time when the wizard opens it again, instead of failing.
    [Fact]
    public void QuarterlyAndYearlyTriggersCompareByTheirDayMonthAndTime()
    {
      var quarterly = new AutomaticJobTrigger { EventPeriod = AutomaticTriggerTimeEvents.Quarterly, Day = 26, Hour = 8 };
      Assert.True(quarterly.Equals((IAutomaticJobTrigger)quarterly.Clone()));
      Assert.False(quarterly.Equals(new AutomaticJobTrigger { EventPeriod = AutomaticTriggerTimeEvents.Quarterly, Day = 7, Hour = 8 }));

      var yearly = new AutomaticJobTrigger { EventPeriod = AutomaticTriggerTimeEvents.Yearly, Month = 3, Day = 1, Hour = 8 };
      Assert.True(yearly.Equals((IAutomaticJobTrigger)yearly.Clone()));
      Assert.False(yearly.Equals(new AutomaticJobTrigger { EventPeriod = AutomaticTriggerTimeEvents.Yearly, Month = 4, Day = 1, Hour = 8 }));
    }
  }
}
