/*
 * Checks DeviceDataHistoryManager against a fake automatic database layer that records delete and
 * insert calls. A completed read deletes the stored history of that device and inserts one row
 * built from the read's ids and the given time. An unfinished read writes nothing, and a missing
 * database makes the update return false. History ids are joined into a string with underscores
 * and split back from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvirio.Fdm.Common.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.DeviceAccessService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities.Automatic;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Xunit;

namespace Fdm.Tests.DeviceAccessServiceTests
{
  public class DeviceDataHistoryManagerTests
  {
    /// <summary>
    /// Histories passed to the delete call, collected across every manager built in the same test.
    /// </summary>
    private readonly List<IAutomaticDeviceDataHistory> _deleted = new List<IAutomaticDeviceDataHistory>();
    private readonly List<IAutomaticDeviceDataHistory> _inserted = new List<IAutomaticDeviceDataHistory>();

    /// <summary>
    /// The layer holds histories for devices 7 and 8, so a read of device 7 must delete only the
    /// first.
    /// </summary>
    private DeviceDataHistoryManager CreateManager(bool isDatabaseAvailable)
    {
      var stored = new List<IAutomaticDeviceDataHistory>
      {
        new AutomaticDeviceDataHistory { DeviceId = 7 }, new AutomaticDeviceDataHistory { DeviceId = 8 }
      };
      var layer = new InterfaceFake<IAutomaticDatabaseLayer>()
        .On("GetDeviceDataHistory", args => stored)
        .On("DeleteDeviceDataHistory", args => { _deleted.AddRange((IEnumerable<IAutomaticDeviceDataHistory>)args[0]); return null; })
        .On("InsertOrUpdateDeviceDataHistory", args => { _inserted.Add((IAutomaticDeviceDataHistory)args[0]); return null; });
      var database = new InterfaceFake<IDatabaseService>()
        .Returns("get_IsDatabaseLayerAvailable", isDatabaseAvailable)
        .Returns("get_AutomaticDatabaseLayer", layer.Object);
      return new DeviceDataHistoryManager(database.Object);
    }

    /// <summary>
    /// Builds read-state arguments for the given device with one set of ids: configuration 3,
    /// analog measurements 10 to 20, and no report ids.
    /// </summary>
    private static DeviceDataReadStateEventArgs ReadOf(long deviceId, bool completed)
    {
      IDevice device = new InterfaceFake<IDevice>().Returns("get_DatabaseId", deviceId).Object;
      IConfiguration configuration = new InterfaceFake<IConfiguration>().Returns("get_DatabaseId", 3L).Object;
      var args = new DeviceDataReadStateEventArgs(RecordStateType.NoErrors, completed, false, Guid.NewGuid(), device);
      args.AddStopIds(new[] { new DatabaseIds { Configuration = configuration, AnalogMeasurementStartId = 10, AnalogMeasurementStopId = 20 } });
      return args;
    }

    [Fact]
    public void CompletedReadReplacesTheDevicesHistoryWithItsStopIds()
    {
      var time = new DateTime(2026, 5, 1, 12, 0, 0, DateTimeKind.Utc);
      Assert.True(CreateManager(true).UpdateDeviceDataHistory(ReadOf(7, true), time));

      // Only the history of device 7 is deleted, and device 8 keeps its history.
      Assert.Equal(new long[] { 7 }, _deleted.Select(h => h.DeviceId));
      IAutomaticDeviceDataHistory row = Assert.Single(_inserted);
      Assert.Equal(7, row.DeviceId);
      Assert.Equal(3, row.ConfigurationId);
      // FireTime holds the ticks of the time passed to the update.
      Assert.Equal(time.Ticks, row.FireTime);
      Assert.Equal(10, row.FirstAnalogMeasurementId);
      Assert.Equal(20, row.LastAnalogMeasurementId);
      // No report ids were set, and the row holds -1 for them.
      Assert.Equal(-1, row.FirstReportId);
      Assert.True(row.HasCurrentIds);
    }

    [Fact]
    public void UnfinishedReadWritesNothingAndAMissingDatabaseFails()
    {
      // The incomplete read succeeds without touching the layer, and with no database the
      // completed read returns false. Both managers write to the same lists, so both lists must
      // stay empty.
      Assert.True(CreateManager(true).UpdateDeviceDataHistory(ReadOf(7, false)));
      Assert.False(CreateManager(false).UpdateDeviceDataHistory(ReadOf(7, true)));
      Assert.Empty(_inserted);
      Assert.Empty(_deleted);
    }

    [Fact]
    public void HistoryIdsSurviveTheStoredString()
    {
      var manager = CreateManager(true);
      var histories = new List<IAutomaticDeviceDataHistory> { new AutomaticDeviceDataHistory { Id = 4 }, new AutomaticDeviceDataHistory { Id = 15 } };
      // Ids are joined with an underscore in list order, and null text splits into an empty list.
      Assert.Equal("4_15", manager.GetDataHistoryString(histories));
      Assert.Equal(new long[] { 4, 15 }, manager.SplitDataHistoryString("4_15"));
      Assert.Empty(manager.SplitDataHistoryString(null));
    }
  }
}
