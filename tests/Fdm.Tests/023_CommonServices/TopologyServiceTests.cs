/*
 * Exercises the topology service, which holds the plant tree of enterprise, sites, areas, devices
 * and configurations. CreateService wires it to fakes for the database, licensing and access
 * control, and can take a real structural layer instead. The first tests read a fixed raw plant
 * view, the import test feeds a CSV file, and two tests run against a PostgreSQL database created
 * for the run and dropped at its end. Those two open a fresh service after each change so the
 * asserts read what was stored. They also wait on NodeDeleted, because deletion finishes on
 * another thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.Events;
using Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView;
using Jalvirio.Fdm.Database.PostgreSqlAdapter;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Npgsql;
using Xunit;

namespace Fdm.Tests.TopologyServiceTests
{
  public class TopologyServiceTests
  {
    /// <summary>
    /// Base time for the configuration's event and data ranges in the raw view.
    /// </summary>
    private static readonly DateTime Start = new DateTime(2024, 3, 1);

    // The raw plant view as the database layer hands it: Enterprise > Site "North" > Device 10 > Configuration 20, and Site "South".
    private static DataTable RawPlantView()
    {
      var table = new DataTable();
      foreach (string column in new[] { "id", "name", "plantNodeType", "parentRef", "deviceOrConfigurationRef", "eventStartTime", "eventStopTime", "dataStartTime", "dataStopTime" })
      {
        table.Columns.Add(column, typeof(object));
      }
      table.Rows.Add(1, "Enterprise", (byte)PlantNodeType.Enterprise, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
      table.Rows.Add(2, "North", (byte)PlantNodeType.Site, 1, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
      table.Rows.Add(3, "Boiler", (byte)PlantNodeType.Device, 2, 10, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
      // Only the device and configuration rows carry a referenced id, 10 and 20. The
      // configuration's events run from Start + 1 to Start + 5 days and its data from Start to
      // Start + 3 days.
      table.Rows.Add(4, "Setup 1", (byte)PlantNodeType.Configuration, 3, 20, Start.AddDays(1), Start.AddDays(5), Start, Start.AddDays(3));
      table.Rows.Add(5, "South", (byte)PlantNodeType.Site, 1, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
      return table;
    }

    private static Jalvirio.Fdm.Common.TopologyService.TopologyService CreateService(IList<int> userAccessRights, bool mayEdit = true, IStructuralDatabaseLayer structuralLayer = null, Jalvirio.Fdm.Common.Interfaces.DatabaseService.Automatic.IAutomaticDatabaseLayer automaticLayer = null)
    {
      // Nodes made through CreatePlantNode get ids starting at 100, rising by one each call.
      long nextId = 100;
      // The default fake returns a fresh raw plant view on each call and builds new nodes from
      // CreatePlantNode's name and type arguments. It also answers every device lookup with a
      // MemographM device carrying the requested id.
      var layer = new InterfaceFake<IStructuralDatabaseLayer>()
        .On("get_RawPlantView", args => RawPlantView())
        .On("CreatePlantNode", args => new PlantNode { DatabaseId = (int)nextId++, Name = (string)args[1], PlantNodeType = (PlantNodeType)args[2] })
        .On("GetDevice", args => new DatabaseResult<IDevice>(new Device { DatabaseId = (long)args[0], DeviceType = DeviceType.MemographM }, true));
      // A passed-in structural layer replaces the fake, so the same setup runs against a real
      // database; the automatic layer stays null unless given.
      var database = new InterfaceFake<IDatabaseService>()
        .Returns("get_IsDatabaseLayerAvailable", true)
        .Returns("get_StructuralDatabaseLayer", structuralLayer ?? layer.Object)
        .Returns("get_AutomaticDatabaseLayer", automaticLayer);
      var licensing = new InterfaceFake<ILicensing>().Returns("get_CurrentLicense", LicenseType.FamilyPack);
      // userAccessRights is the list the service gets for the user, and IsAllowed answers mayEdit
      // to every check, which one move test uses to turn editing off.
      var accessControl = new InterfaceFake<IAccessControlService>()
        .Returns("get_Licensing", licensing.Object)
        .Returns("GetUserAccessRights", userAccessRights)
        .Returns("IsAllowed", mayEdit);
      return new Jalvirio.Fdm.Common.TopologyService.TopologyService(database.Object, null, accessControl.Object);
    }

    [Fact]
    public void TheTreeIsBuiltFromTheRawPlantViewWithRangesAndLicensedAccess()
    {
      using (var service = CreateService(null))
      {
        IPlantNode root = service.RootNode;
        Assert.Equal(PlantNodeType.Enterprise, root.PlantNodeType);
        Assert.Equal(new[] { "North", "South" }, root.Children.Select(c => c.Name));
        IPlantNode device = root.Children[0].Children.Single();
        IPlantNode configuration = device.Children.Single();

        Assert.Equal(20, configuration.DeviceOrConfigurationId);
        // The configuration's range covers both of its ranges. It starts at the data start (Start)
        // and stops at the event stop (Start + 5 days), the outer bounds of the two.
        Assert.Equal(Start, configuration.Range.StartTime);
        Assert.Equal(Start.AddDays(5), configuration.Range.StopTime);
        // The device's range starts where its configuration's range starts.
        Assert.Equal(Start, device.Range.StartTime);
        // With a null access-rights list and a FamilyPack license, the configuration is
        // unrestricted.
        Assert.Equal(AccessLevel.UnrestrictedAccess, configuration.Access);
        Assert.True(service.IsDataAvailable);
        // The device node is found by the device's database id, 10 in the raw view.
        Assert.Same(device, service.GetDeviceNode(new Device { DatabaseId = 10 }));
        // A configuration's device name is the name of its parent device node, Boiler.
        Assert.Equal("Boiler", service.GetDeviceNodeName(configuration));
      }
    }

    [Fact]
    public void ImportedTopologyAddsItsNodesBelowTheirParentsAndReportsTheRejectedLines()
    {
      // A header and six data rows; the first row quotes its fields, so quoted and bare values
      // must read alike.
      string file = Path.GetTempFileName();
      File.WriteAllLines(file, new[]
      {
        "PlantID,PlantParentID,PlantTag,PlantNodeType,Status,Monitored,ID,ParentID,Tag,Channel,Address,DTMName,DevType,DevVersion,SerialNo,SerialNoFacePlate,OrderCode,DevCategory",
        "\"P1\",,\"West\",\"ISA_SITE\",,,,,,,,,,,,,,",
        "P2,P1,Hall,ISA_AREA,,,,,,,,,,,,,,",
        "P3,P1,Sensor,TEMPERATURE,,,,,,,,,,,,,,",
        "P4,P9,Lost,ISA_AREA,,,,,,,,,,,,,,",
        "P5,P2,Wrong,ISA_SITE,,,,,,,,,,,,,,",
        "P6,,Odd,ISA_PLANET,,,,,,,,,,,,,,"
      });
      try
      {
        using (var service = CreateService(null))
        {
          IImportMessenger result = service.AddImportedTopology(file);
          Assert.Equal(2, result.SuccessAmount);
          Assert.Equal(3, result.FailAmount);
          // West, a site directly below the root, and Hall, an area below West, are the rows
          // checked to land in the tree.
          IPlantNode west = service.RootNode.Children.Single(n => n.Name == "West");
          Assert.Equal(PlantNodeType.Site, west.PlantNodeType);
          Assert.Equal("Hall", west.Children.Single().Name);
        }
      }
      finally
      {
        // The temp file is removed even when an assert fails.
        File.Delete(file);
      }
    }

    [Fact]
    public void NodesOutsideTheUsersAccessRightsAreHidden()
    {
      // The user's list holds only 3, the Boiler device's node id. North, on the path to it, stays
      // visible while South is hidden.
      using (var service = CreateService(new List<int> { 3 }))
      {
        IPlantNode root = service.RootNode;
        Assert.True(root.Children[0].CanSee);
        Assert.True(root.Children[0].Children[0].CanSee);
        Assert.False(root.Children[1].CanSee);
      }
    }

    [Fact]
    public void NodesGoOnlyBelowHigherLevelsAndNeverIntoTheirOwnBranch()
    {
      using (var service = CreateService(null))
      {
        // IsChildTypeAllowed takes the child type first, then the parent type. A site below the
        // enterprise and a device below an area are accepted. A site below an area and a
        // configuration directly below a site are refused.
        Assert.True(service.IsChildTypeAllowed(PlantNodeType.Site, PlantNodeType.Enterprise));
        Assert.True(service.IsChildTypeAllowed(PlantNodeType.Device, PlantNodeType.Area));
        Assert.False(service.IsChildTypeAllowed(PlantNodeType.Site, PlantNodeType.Area));
        Assert.False(service.IsChildTypeAllowed(PlantNodeType.Configuration, PlantNodeType.Site));

        IPlantNode north = service.RootNode.Children[0], south = service.RootNode.Children[1];
        IPlantNode device = north.Children[0];
        // Moving the device to South is accepted. Moving it to its current parent North, a
        // configuration into its own device or North into its own descendant is refused.
        Assert.True(service.CanMoveNode(device, south));
        Assert.False(service.CanMoveNode(device, north));
        Assert.False(service.CanMoveNode(device.Children[0], device));
        Assert.False(service.CanMoveNode(north, device));
      }

      // With IsAllowed answering false, even the otherwise accepted device-to-South move is
      // refused.
      using (var service = CreateService(null, mayEdit: false))
      {
        Assert.False(service.CanMoveNode(service.RootNode.Children[0].Children[0], service.RootNode.Children[1]));
      }
    }

    [Fact]
    public void ANodeRenamedAndMovedUnderAnotherSiteIsStoredInPostgreSql_AndTheEmptiedSiteIsDeleted()
    {
      var setting = new PostgreConnectionSetting(null);
      // The database name is unique to this run, and pooling is off so no pooled connection stays
      // open and blocks the DROP DATABASE in finally.
      var builder = new NpgsqlConnectionStringBuilder(setting.ConnectionString) { Database = "fdm_topology_" + Guid.NewGuid().ToString("N"), Pooling = false };
      setting.ConnectionString = builder.ConnectionString;
      var adapter = new PostgreDatabaseAdapter(setting);
      try
      {
        // The schema has to be created first so the new database has its tables.
        Assert.Equal(RecreateErrorCode.Success, adapter.UpdateDatabaseSchema(false));
        int hallId, southId, northId;
        using (var service = CreateService(null, structuralLayer: adapter.StructuralDatabaseLayer))
        {
          // Both sites are inserted at index 0 of the root, so later steps find nodes by database
          // id, not by position.
          IPlantNode north = service.CreateNodeAddTo(service.RootNode, PlantNodeType.Site, 0);
          IPlantNode south = service.CreateNodeAddTo(service.RootNode, PlantNodeType.Site, 0);
          IPlantNode hall = service.CreateNodeAddTo(north, PlantNodeType.Area, 0);
          Assert.True(service.RenameNode(hall, "Hall 7"));
          Assert.True(service.MoveNode(hall, south));
          // The ids are kept because the next service instance builds new node objects from the
          // database.
          hallId = hall.DatabaseId;
          southId = south.DatabaseId;
          northId = north.DatabaseId;
        }

        using (var service = CreateService(null, structuralLayer: adapter.StructuralDatabaseLayer))
        using (var deleted = new System.Threading.ManualResetEvent(false))
        {
          // This service was opened fresh, so Hall's name, parent and id here come from what was
          // stored.
          IPlantNode hall = service.RootNode.Children.Single(n => n.DatabaseId == southId).Children.Single();
          Assert.Equal("Hall 7", hall.Name);
          Assert.Equal(hallId, hall.DatabaseId);

          // Deleting the emptied site runs on the topology's delete thread, which reports when it is done.
          PlantNodeDeletedStatus status = PlantNodeDeletedStatus.ErrorOccured;
          service.NodeDeleted += (sender, e) => { status = e.Status; deleted.Set(); };
          // North is empty after Hall's move. RemoveNode returning true does not mean it is gone
          // yet; the outcome arrives through NodeDeleted.
          Assert.True(service.RemoveNode(service.RootNode.Children.Single(n => n.DatabaseId == northId)));
          // Waits at most ten seconds for the delete thread, so a lost event fails the test
          // instead of hanging it.
          Assert.True(deleted.WaitOne(10000));
          Assert.Equal(PlantNodeDeletedStatus.Successful, status);
        }

        using (var service = CreateService(null, structuralLayer: adapter.StructuralDatabaseLayer))
        {
          // Reopening shows South as the root's only remaining child.
          Assert.Equal(new[] { southId }, service.RootNode.Children.Select(n => n.DatabaseId));
        }
      }
      finally
      {
        // Connects to the postgres maintenance database, since a database cannot be dropped while
        // connected to it.
        using (var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(builder.ConnectionString) { Database = "postgres" }.ConnectionString))
        {
          connection.Open();
          using (var command = new NpgsqlCommand("DROP DATABASE IF EXISTS \"" + builder.Database + "\";", connection))
          {
            command.ExecuteNonQuery();
          }
        }
      }
    }

    [Fact]
    public void TheWholeRangeThePlantViewsDeleteDialogHandsOnRemovesTheDeviceNodeFromPostgreSql()
    {
      var setting = new PostgreConnectionSetting(null);
      var builder = new NpgsqlConnectionStringBuilder(setting.ConnectionString) { Database = "fdm_topology_" + Guid.NewGuid().ToString("N"), Pooling = false };
      setting.ConnectionString = builder.ConnectionString;
      var adapter = new PostgreDatabaseAdapter(setting);
      try
      {
        Assert.Equal(RecreateErrorCode.Success, adapter.UpdateDatabaseSchema(false));
        var database = new InterfaceFake<IDatabaseService>()
          .Returns("get_IsDatabaseLayerAvailable", true)
          .Returns("get_StructuralDatabaseLayer", adapter.StructuralDatabaseLayer);
        var deviceInfo = new DeviceInfo
        {
          Name = "Boiler", HumanReadableDeviceName = "Boiler", PlantNodeName = "Boiler", DeviceType = DeviceType.MemographM,
          SerialNumber = "SN-1", VersionNumber = "1.0", OnlineSetting = new OnlineCommunicationSetting(string.Empty),
          OrderCode = string.Empty, OrderIdent = string.Empty, ProgramInformation = string.Empty, EnpVersion = string.Empty
        };
        var configInfo = new ConfigurationInfo { Tag = "cfg", PlantNodeName = "cfg", ConfigNumber = 1 };
        configInfo.AddChannels(new IChannel[] { new AnalogChannel { ChannelNumber = 1, Tag = "T1", MeasurementUnit = "C", IntegrationDimension = string.Empty } });
        // Stores the device with one configuration holding one analog channel and keeps the device
        // id; the configuration id is then read back from the stored device.
        long deviceId = adapter.StructuralDatabaseLayer.CreateIfNewDevice(new Jalvirio.Fdm.Common.AccessControlService.AccessControlService(database.Object), deviceInfo, configInfo).Device.DatabaseId;
        long configurationId = adapter.StructuralDatabaseLayer.GetDevice(deviceId).Result.Configurations[0].DatabaseId;
        // Two device events five hours apart are stored for that configuration, so the device has
        // data in time.
        adapter.MeasurementDatabaseLayer.StoreIfNewDeviceEvents(configurationId, new List<IDeviceEvent>
        {
          new DeviceEvent { TimeStamp = Start, SeqNumber = 1, EventText = "on" },
          new DeviceEvent { TimeStamp = Start.AddHours(5), SeqNumber = 2, EventText = "off" }
        });

        // Only this service gets the automatic layer; the other tests leave it null.
        using (var service = CreateService(null, structuralLayer: adapter.StructuralDatabaseLayer, automaticLayer: adapter.AutomaticDatabaseLayer))
        using (var dialog = new DeleteTimeRangeDialog())
        using (var deleted = new System.Threading.ManualResetEvent(false))
        {
          // The device created above is the root's only child.
          IPlantNode device = service.RootNode.Children.Single();
          dialog.Initialize(device);

          // Every entry of the period list reads as text; the user picks all the device's data.
          var ranges = (UltraComboEditor)dialog.Controls.Find("m_Range", true)[0];
          Assert.DoesNotContain(ranges.Items.Cast<ValueListItem>(), item => string.IsNullOrEmpty(item.DisplayText));
          // The all-data entry is matched by its resource string, not by its position in the list.
          ranges.SelectedItem = ranges.Items.Cast<ValueListItem>().Single(item => item.DisplayText == Jalvirio.Fdm.Common.Resources.SharedUserInterface.Resources.Str_RangeAllDataAvailable);

          PlantNodeDeletedStatus status = PlantNodeDeletedStatus.ErrorOccured;
          service.NodeDeleted += (sender, e) => { status = e.Status; deleted.Set(); };
          // The range the dialog hands back and a reason text go to RemoveNode, and the outcome
          // again arrives through NodeDeleted.
          Assert.True(service.RemoveNode(device, dialog.SelectedTimeRange, "no longer used"));
          Assert.True(deleted.WaitOne(10000));
          Assert.Equal(PlantNodeDeletedStatus.Successful, status);
        }

        using (var service = CreateService(null, structuralLayer: adapter.StructuralDatabaseLayer))
        {
          // A fresh service shows the device node gone from the stored tree.
          Assert.Empty(service.RootNode.Children);
        }
      }
      finally
      {
        using (var connection = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(builder.ConnectionString) { Database = "postgres" }.ConnectionString))
        {
          connection.Open();
          using (var command = new NpgsqlCommand("DROP DATABASE IF EXISTS \"" + builder.Database + "\";", connection))
          {
            command.ExecuteNonQuery();
          }
        }
      }
    }
  }
}
