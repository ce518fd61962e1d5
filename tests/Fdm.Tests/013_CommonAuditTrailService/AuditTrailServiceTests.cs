/*
 * Tests the audit trail service and its event filter. CreateService connects the service to fakes:
 * events the service writes go into the in-memory list _stored, and reads return a snapshot of
 * that list, so whatever a test creates can be read back through GetFilteredAuditTrailEvents. The
 * access-control fake supplies the acting user's name. The last two tests call
 * AuditTrailEventFilter.Execute directly on hand-built events, passing a result limit where -1
 * means no limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Xunit;
using AuditTrailResources = Jalvirio.Fdm.Common.Resources.AuditTrail.Resources;

namespace Fdm.Tests.AuditTrailServiceTests
{
  public class AuditTrailServiceTests
  {
    /// <summary>
    /// xUnit creates a new class instance for every test, so this list starts empty in each one.
    /// </summary>
    private readonly List<IAuditTrailEvent> _stored = new List<IAuditTrailEvent>();

    private Jalvirio.Fdm.Common.AuditTrailService.AuditTrailService CreateService(string userName)
    {
      // The write handler appends the event and returns null. The read handler copies the list
      // with ToList, so events added later do not change a result already returned.
      var layer = new InterfaceFake<IStructuralDatabaseLayer>()
        .On("CreateAuditTrailEvent", args => { _stored.Add((IAuditTrailEvent)args[0]); return null; })
        .On("GetAuditTrailEvents", args => new DatabaseResultList<IAuditTrailEvent>(_stored.ToList(), true));
      // Property getters are matched by their compiled names, hence the get_ prefix.
      var database = new InterfaceFake<IDatabaseService>()
        .Returns("get_IsDatabaseLayerAvailable", true)
        .Returns("get_StructuralDatabaseLayer", layer.Object);
      // Both the user name and the user ID return the same given name.
      var accessControl = new InterfaceFake<IAccessControlService>()
        .Returns("get_UserName", userName)
        .Returns("get_UserId", userName);
      return new Jalvirio.Fdm.Common.AuditTrailService.AuditTrailService(database.Object, accessControl.Object);
    }

    [Fact]
    public void CreatedEventsAreReadBackThroughTheFilter()
    {
      var service = CreateService("alice");
      // One general event followed by one event for device 7; the reads below return them in this
      // creation order.
      service.CreateAuditTrailEvent(AuditTrailEventType.StartApplication);
      service.CreateAuditTrailEventForDevice(AuditTrailEventType.TopologyNodeRenamed, "Boiler", 7);

      IAuditTrailEventFilter filter = service.CreateFilter();
      // Even with device 7 selected, both events come back: the general event is not
      // device-related, so the device filter does not drop it.
      filter.DeviceFilter.Add(7);
      IFilteredAuditTrailEvents result = service.GetFilteredAuditTrailEvents(filter);

      Assert.True(result.IsChecksumValid);
      Assert.Equal(2, result.AuditTrailEvents.Count);
      IAuditTrailEvent deviceEvent = result.AuditTrailEvents[1];
      Assert.Equal("alice", deviceEvent.UserName);
      Assert.Equal(7, deviceEvent.DeviceOrConfigurationId);
      // Masking with the flag checks that the device bit is set, whatever other flags the event
      // carries.
      Assert.Equal(AuditTrailEventFlags.IsDeviceRelatedEvent, deviceEvent.Flags & AuditTrailEventFlags.IsDeviceRelatedEvent);
    }

    // Each event is filed under the category its text names: the program's own events as well as the spellings of
    // later code (ImportUsb, the database settings, the options' user management switch, the CSV import's new device); the
    // category filter lists the categories found and keeps one.
    [Fact]
    public void StoredEventsReadBackWithTheirCategoryAndText_AndTheCategoryFilterKeepsOne()
    {
      var service = CreateService("alice");
      service.CreateAuditTrailEvent(AuditTrailEventType.StartApplication);
      service.CreateAuditTrailEvent(AuditTrailEventType.ArchivingImportCSV, "boiler.csv");
      service.CreateAuditTrailEvent(AuditTrailEventType.DatabaseSettingChanged);
      service.CreateAuditTrailEvent(AuditTrailEventType.ImportUsb, "Boiler");
      service.CreateAuditTrailEvent(AuditTrailEventType.UserManagementActivated);
      service.CreateAuditTrailEvent(AuditTrailEventType.UserManagementDeactivated);
      service.CreateAuditTrailEventForDevice(AuditTrailEventType.AddDevice, "Boiler", 7);

      IAuditTrailEventFilter filter = service.CreateFilter();
      IList<IAuditTrailEvent> events = service.GetFilteredAuditTrailEvents(filter).AuditTrailEvents;
      // The expected list follows creation order. The database-setting event is filed under
      // Application although its text is a user-administration text, and the USB import falls
      // under ReadoutData.
      Assert.Equal(new[] { AuditTrailResources.Category_Application, AuditTrailResources.Category_Archiving, AuditTrailResources.Category_Application, AuditTrailResources.Category_ReadoutData,
                           AuditTrailResources.Category_UserAdministration, AuditTrailResources.Category_UserAdministration, AuditTrailResources.Category_Topology },
                   events.Select(e => e.CategoryText));
      // Where an argument was passed, it follows the event's text after a colon; events without
      // one show only their resource text.
      Assert.Equal(new[] { AuditTrailResources.Event_StartApplication, "Archiving import CSV: boiler.csv", AuditTrailResources.Event_UserAdministrationDatabaseSettingChanged, "Readout online sd card: Boiler",
                           AuditTrailResources.Event_UserAdministrationActivated, AuditTrailResources.Event_UserAdministrationDeActivated, "Device created: Boiler" },
                   events.Select(e => e.FullEventText));
      // FoundCategories begins with the all-categories entry, followed by each category once in
      // order of first appearance, so Application is listed once although two events carry it.
      Assert.Equal(new[] { AuditTrailResources.Str_FilterAllCategories, AuditTrailResources.Category_Application, AuditTrailResources.Category_Archiving, AuditTrailResources.Category_ReadoutData, AuditTrailResources.Category_UserAdministration,
                           AuditTrailResources.Category_Topology },
                   filter.FoundCategories);

      // Only the CSV import remains, and its Text is just the argument, without the prefix that
      // FullEventText carries.
      filter.CategoryExpression = AuditTrailResources.Category_Archiving;
      Assert.Equal(new[] { "boiler.csv" }, service.GetFilteredAuditTrailEvents(filter).AuditTrailEvents.Select(e => e.Text));
    }

    /// <summary>
    /// The event type is stored in EventId as a short. By default the helper builds a non-device
    /// event of type TopologyNodeRenamed.
    /// </summary>
    private static AuditTrailEvent Event(DateTime time, string user, string text, AuditTrailEventFlags flags = AuditTrailEventFlags.None, long id = 0, AuditTrailEventType type = AuditTrailEventType.TopologyNodeRenamed)
    {
      return new AuditTrailEvent { TimeStamp = time, UserName = user, Text = text, Flags = flags, DeviceOrConfigurationId = id, EventId = (short)type };
    }

    [Fact]
    public void FilterKeepsEventsInPeriodByUserAndTextAndStopsAtTheLimit()
    {
      DateTime now = DateTime.Now;
      var events = new List<IAuditTrailEvent>
      {
        Event(now.AddDays(-40), "alice", "old", type: AuditTrailEventType.TopologyNodeMoved),
        Event(now.AddHours(-2), "alice", "Boiler 1", type: AuditTrailEventType.TopologyNodeMoved),
        Event(now.AddHours(-1), "bob", "Boiler 2", type: AuditTrailEventType.TopologyNodeMoved),
        Event(now.AddMinutes(-1), "alice", "Pump")
      };
      // None of the raw Text values contains "moved", yet the second event is kept, so the text
      // expression is matched against more than Text; here the node-moved type decides. The last
      // event belongs to the matching user but has the renamed type, so it is dropped. The
      // 40-day-old event falls outside the filter's default period.
      var filter = new Jalvirio.Fdm.Common.AuditTrailService.AuditTrailEventFilter { UserNameExpression = "ali*", TextExpression = "*moved*" };

      IList<IAuditTrailEvent> result = filter.Execute(events, -1);
      Assert.Single(result);
      Assert.Equal(events[1], result[0]);
      // Only the kept event's user is listed after the wildcard entry. The other user's event is
      // inside the period but fails the user expression, and that user does not appear.
      Assert.Equal(new[] { AuditTrailResources.Str_FilterWildcard, "alice" }, filter.FoundUserNames);

      // A wildcard user expression and a null text expression drop only the 40-day-old event,
      // leaving 3; a limit of 2 cuts the result to 2.
      filter.UserNameExpression = AuditTrailResources.Str_FilterWildcard;
      filter.TextExpression = null;
      Assert.Equal(3, filter.Execute(events, -1).Count);
      Assert.Equal(2, filter.Execute(events, 2).Count);
    }

    [Fact]
    public void DeviceAndConfigurationFiltersDropOnlyEventsOfOtherDevicesOrConfigurations()
    {
      DateTime now = DateTime.Now;
      var events = new List<IAuditTrailEvent>
      {
        Event(now, "alice", "general"),
        Event(now, "alice", "device 1", AuditTrailEventFlags.IsDeviceRelatedEvent, 1),
        Event(now, "alice", "device 2", AuditTrailEventFlags.IsDeviceRelatedEvent, 2),
        Event(now, "alice", "configuration 2", AuditTrailEventFlags.IsConfigurationRelatedEvent, 2)
      };
      var filter = new Jalvirio.Fdm.Common.AuditTrailService.AuditTrailEventFilter();
      filter.DeviceFilter.Add(1);
      // Events 2 and 4 share ID 2 and differ only in their flags. The device filter removes only
      // device-related events with other IDs and leaves configuration events alone; the
      // configuration filter at 243 works the same way for configuration events.
      Assert.Equal(new[] { "general", "device 1", "configuration 2" }, filter.Execute(events, -1).Select(e => e.Text));

      filter.DeviceFilter.Clear();
      filter.ConfigurationFilter.Add(5);
      Assert.Equal(new[] { "general", "device 1", "device 2" }, filter.Execute(events, -1).Select(e => e.Text));
    }
  }
}
