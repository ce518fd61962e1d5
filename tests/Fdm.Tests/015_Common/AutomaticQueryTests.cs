/*
 * Checks that automatic job entities carry their SQL in attributes: the insert commands per
 * database, parameter names, the key column and field metadata. It also checks how a cloned read
 * job compares with its original once its trigger day changes.
 */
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

      // The PostgreSQL insert returns the new ID through RETURNING, the SQL Server variant uses
      // SCOPE_IDENTITY, and the Invalid database key yields null.
      string insert = AutomaticAttributeHelper.GetCommand(job, AutomaticQueryAttribute.QueryKeys.Insert, AutomaticQueryAttribute.DatabaseKeys.PostgreSql, AutomaticQueryAttribute.QueryNames.Insert);
      Assert.StartsWith("INSERT INTO \"AutomaticHostState\"", insert);
      Assert.EndsWith("RETURNING \"id\";", insert);
      Assert.Contains("SCOPE_IDENTITY", AutomaticAttributeHelper.GetCommand(job, AutomaticQueryAttribute.QueryKeys.Insert, AutomaticQueryAttribute.DatabaseKeys.SqlServer));
      // For the PostgreSQL select, the only parameter name is "host", the value given as Name.
      Assert.Equal(new[] { "host" }, AutomaticAttributeHelper.GetParamNames(job, AutomaticQueryAttribute.QueryKeys.Select, AutomaticQueryAttribute.DatabaseKeys.PostgreSql).ToArray());
      Assert.Null(AutomaticAttributeHelper.GetCommand(job, AutomaticQueryAttribute.QueryKeys.Insert, AutomaticQueryAttribute.DatabaseKeys.Invalid));

      // The key column comes from the field attribute's constructor.
      Assert.Equal("id", AutomaticAttributeHelper.GetKeyParamName(job));
      // Reads the field attribute of Id through reflection: a 64-bit integer that the database
      // generates.
      var field = typeof(AutomaticHostState).GetProperty("Id").GetCustomAttribute<AutomaticFieldAttribute>();
      Assert.Equal(DbType.Int64, field.DbType);
      Assert.True(field.IsAuto);
    }

    // The automatic wizard asks whether a loaded job was changed (IsDirty) by comparing it with its copy.
    [Fact]
    public void QuarterlyYearlyAndExternJobsEqualTheirCopyUntilTheirDayChanges()
    {
      // Changing the copy's trigger day leaves the job unequal for Quarterly and Yearly, so the
      // clone's trigger is a separate object. Extern jobs stay equal, so their comparison ignores
      // the day.
      foreach (var period in new[] { AutomaticTriggerTimeEvents.Quarterly, AutomaticTriggerTimeEvents.Yearly, AutomaticTriggerTimeEvents.Extern })
      {
        var job = new AutomaticReadJob { Trigger = new AutomaticJobTrigger { EventPeriod = period, Month = 4, Day = 3, Hour = 6 } };
        var copy = (AutomaticReadJob)job.Clone();
        Assert.True(job.Equals(copy), period.ToString());
        copy.Trigger.Day = 4;
        Assert.Equal(period == AutomaticTriggerTimeEvents.Extern, job.Equals(copy));
      }
    }
  }
}
