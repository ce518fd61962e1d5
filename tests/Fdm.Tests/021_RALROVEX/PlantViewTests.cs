/*
 * Checks how PlantView and PlantViewSelector build their trees from the structural layer's raw
 * plant view. RawPlantView gives a table in which each row names its parent by id, and device and
 * configuration rows carry the database id of the object behind them. GetDevice turns those device
 * ids into a MemographM device without a communication setting, or into offline EcographT devices.
 * Both tests wire these fakes into a real TopologyService with a FamilyPack licence, then search
 * the control tree for its single UltraTree.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces.PlantView;
using Xunit;

namespace Fdm.Tests.SharedUserInterfaces
{
  public class PlantViewTests
  {
    /// <summary>
    /// Every configuration row uses this date for both its event range and its data range, each one
    /// day long.
    /// </summary>
    private static readonly DateTime Start = new DateTime(2024, 3, 1);

    // Enterprise > Site "North" > Device "Boiler" (10, Memograph M, two configurations), Device "Pump" (11, Ecograph T, offline, one configuration)
    // and Device "Tank" (12, Ecograph T, offline, not read yet: no configuration).
    private static DataTable RawPlantView()
    {
      // Columns are typed object so that one column can hold DBNull next to ids, dates and node
      // types.
      var table = new DataTable();
      foreach (string column in new[] { "id", "name", "plantNodeType", "parentRef", "deviceOrConfigurationRef", "eventStartTime", "eventStopTime", "dataStartTime", "dataStopTime" })
      {
        table.Columns.Add(column, typeof(object));
      }
      // The node type is stored as a byte. parentRef links each row to the id of its parent row,
      // and the root has none.
      table.Rows.Add(1, "Enterprise", (byte)PlantNodeType.Enterprise, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
      table.Rows.Add(2, "North", (byte)PlantNodeType.Site, 1, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
      table.Rows.Add(3, "Boiler", (byte)PlantNodeType.Device, 2, 10, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
      table.Rows.Add(4, "Setup 1", (byte)PlantNodeType.Configuration, 3, 20, Start, Start.AddDays(1), Start, Start.AddDays(1));
      table.Rows.Add(5, "Setup 2", (byte)PlantNodeType.Configuration, 3, 21, Start, Start.AddDays(1), Start, Start.AddDays(1));
      table.Rows.Add(6, "Pump", (byte)PlantNodeType.Device, 2, 11, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
      table.Rows.Add(7, "Setup A", (byte)PlantNodeType.Configuration, 6, 22, Start, Start.AddDays(1), Start, Start.AddDays(1));
      // Tank is a device with no configuration row under it.
      table.Rows.Add(8, "Tank", (byte)PlantNodeType.Device, 2, 12, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
      return table;
    }

    private static IDevice GetDevice(long id)
    {
      // Only id 10 becomes a MemographM device. Every other id, here 11 and 12, becomes an offline
      // EcographT device.
      return id == 10
        ? new Device { DatabaseId = id, DeviceType = DeviceType.MemographM }
        : new Device { DatabaseId = id, DeviceType = DeviceType.EcographT, CommunicationSetting = new OnlineCommunicationSetting("Type=Offline") };
    }

    [Fact]
    public void TreeShowsTheTopologyWithConfigurationsAsTopNodesAndFiltersByDeviceType()
    {
      var layer = new InterfaceFake<IStructuralDatabaseLayer>()
        .On("get_RawPlantView", args => RawPlantView())
        .On("GetDevice", args => new DatabaseResult<IDevice>(GetDevice((long)args[0]), true));
      var database = new InterfaceFake<IDatabaseService>()
        .Returns("get_IsDatabaseLayerAvailable", true)
        .Returns("get_StructuralDatabaseLayer", layer.Object);
      var licensing = new InterfaceFake<ILicensing>().Returns("get_CurrentLicense", LicenseType.FamilyPack);
      var accessControl = new InterfaceFake<IAccessControlService>().Returns("get_Licensing", licensing.Object);

      using (var form = new Form())
      using (var topology = new Jalvirio.Fdm.Common.TopologyService.TopologyService(database.Object, null, accessControl.Object))
      {
        var view = new PlantView();
        form.Controls.Add(view);
        // Walks every nested control; the view must contain exactly one UltraTree.
        var tree = view.Controls.OfType<Control>().SelectMany(AllControls).OfType<UltraTree>().Single();
        // All device types, each configuration of a device as a node of its own; offline devices are shown but
        // disabled where a job can't run on them (the automatic job wizard's device page).
        view.AreOfflineDevicesEnabled = false;
        view.Init(database.Object, topology, accessControl.Object, null, null, null, DeviceType.Invalid, false, true, false);
        UltraTreeNode north = tree.Nodes.Single().Nodes.Single();
        // The three configurations hang directly under the site and are sorted for comparison.
        // Tank has no configuration and is not expected at all.
        Assert.Equal(new[] { "Setup 1", "Setup 2", "Setup A" }, north.Nodes.Select(n => ((IPlantNode)n.Tag).Name).OrderBy(n => n));
        // Setup A is the only disabled node, because it belongs to the offline Pump and offline
        // devices are disabled here.
        Assert.Equal(new[] { true, true, false }, north.Nodes.OrderBy(n => ((IPlantNode)n.Tag).Name).Select(n => n.Enabled));

        // Only the Memograph M devices, without configurations.
        view.Init(database.Object, topology, accessControl.Object, null, null, null, DeviceType.MemographM, false, false, false);
        // Enterprise and North each have a single child here, because only Boiler passes the
        // device type filter.
        UltraTreeNode boiler = tree.Nodes.Single().Nodes.Single().Nodes.Single();
        Assert.Equal("Boiler", boiler.GetCellValue(tree.ColumnSettings.RootColumnSet.Columns[0]));
        Assert.Empty(boiler.Nodes);
      }
    }

    [Fact]
    public void SelectorForConfigurationsShowsThemUnderTheirDevices()
    {
      var layer = new InterfaceFake<IStructuralDatabaseLayer>()
        .On("get_RawPlantView", args => RawPlantView())
        .On("GetDevice", args => new DatabaseResult<IDevice>(GetDevice((long)args[0]), true));
      var database = new InterfaceFake<IDatabaseService>()
        .Returns("get_IsDatabaseLayerAvailable", true)
        .Returns("get_StructuralDatabaseLayer", layer.Object);
      var licensing = new InterfaceFake<ILicensing>().Returns("get_CurrentLicense", LicenseType.FamilyPack);
      var accessControl = new InterfaceFake<IAccessControlService>().Returns("get_Licensing", licensing.Object);

      using (var form = new Form())
      using (var topology = new Jalvirio.Fdm.Common.TopologyService.TopologyService(database.Object, null, accessControl.Object))
      {
        // The binary export's and the visualization's device pages pick configurations.
        var selector = new PlantViewSelector();
        form.Controls.Add(selector);
        // Initialize comes before Init and gives the node type that can be selected.
        selector.Initialize(new PlantViewSelectorInfo(PlantNodeType.Configuration, "Selected"));
        selector.Init(topology, database.Object, accessControl.Object, null, null, null);
        var tree = AllControls(selector).OfType<UltraTree>().Single();
        // Boiler is looked up by name because North holds more than one device in this view.
        UltraTreeNode boiler = tree.Nodes.Single().Nodes.Single().Nodes.Single(n => ((IPlantNode)n.Tag).Name == "Boiler");
        // The configurations are compared in tree order, without sorting.
        Assert.Equal(new[] { "Setup 1", "Setup 2" }, boiler.Nodes.Select(n => ((IPlantNode)n.Tag).Name));
      }
    }

    /// <summary>
    /// Returns the control itself, followed by all its descendants, depth first.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<Control> AllControls(Control control)
    {
      return new[] { control }.Concat(control.Controls.OfType<Control>().SelectMany(AllControls));
    }
  }
}
