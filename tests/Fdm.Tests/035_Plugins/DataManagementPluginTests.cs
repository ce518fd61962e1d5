/*
 * Builds a main window, feeds the data management plug-in a four-row raw plant view through a
 * faked database layer, and checks that the plug-in's task pane item opens a docked window whose
 * plant tree shows the device. A real TopologyService is built over the fake database and access
 * control, so the tree comes from the raw view's rows. Only the DataManagementView permission is
 * granted and the licence is Professional. Two helpers walk the control tree and the plant tree
 * recursively to find a tree control and collect node names.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Plugin.DataManagementPlugin;
using Xunit;

namespace Fdm.Tests.DataManagement
{
  public class DataManagementPluginTests
  {
    /// <summary>
    /// A fixed date for the configuration's event and data times, which span one day from it.
    /// </summary>
    private static readonly DateTime Start = new DateTime(2024, 3, 1);

    // Enterprise > Site "North" > Device "Boiler" > Configuration "Setup 1".
    private static DataTable RawPlantView()
    {
      // Every column is typed object, so the rows can mix ids, bytes, DBNull and dates. parentRef
      // links each row to its parent's id, and the device row's reference 10 matches the
      // DatabaseId of the device that GetDevice returns.
      var table = new DataTable();
      foreach (string column in new[] { "id", "name", "plantNodeType", "parentRef", "deviceOrConfigurationRef", "eventStartTime", "eventStopTime", "dataStartTime", "dataStopTime" })
      {
        table.Columns.Add(column, typeof(object));
      }
      table.Rows.Add(1, "Enterprise", (byte)PlantNodeType.Enterprise, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
      table.Rows.Add(2, "North", (byte)PlantNodeType.Site, 1, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
      table.Rows.Add(3, "Boiler", (byte)PlantNodeType.Device, 2, 10, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
      table.Rows.Add(4, "Setup 1", (byte)PlantNodeType.Configuration, 3, 20, Start, Start.AddDays(1), Start, Start.AddDays(1));
      return table;
    }

    [Fact]
    public void ThePlantViewItemOpensThePlantTreeInTheMainWindow()
    {
      using (var form = new Form())
      {
        var toolbars = new UltraToolbarsManager();
        toolbars.Tools.Add(new TaskPaneTool("TaskPane"));
        var taskPaneToolbar = new UltraTaskPaneToolbar("TaskPane");
        toolbars.Toolbars.Add(taskPaneToolbar);
        taskPaneToolbar.Tools.AddTool("TaskPane");
        var view = new PopupMenuTool("View");
        toolbars.Tools.Add(view);
        var mainMenu = new UltraToolbar("MainMenu");
        toolbars.Toolbars.Add(mainMenu);
        mainMenu.Tools.AddTool("View");
        var dockManager = new UltraDockManager { HostControl = form };
        var windowManager = new WindowManager(toolbars, dockManager, new UltraTabbedMdiManager(), new UltraStatusBar(), form);
        windowManager.Initialize();

        // Each read of RawPlantView builds a fresh table. GetDevice returns device 10, a
        // MemographM, whatever arguments it gets.
        var layer = new InterfaceFake<IStructuralDatabaseLayer>().On("get_RawPlantView", args => RawPlantView())
          .On("GetDevice", args => new DatabaseResult<IDevice>(new Device { DatabaseId = 10, DeviceType = DeviceType.MemographM }, true)).Object;
        var database = new InterfaceFake<IDatabaseService>()
          .Returns("get_IsDatabaseLayerAvailable", true).Returns("get_StructuralDatabaseLayer", layer).Object;
        var licensing = new InterfaceFake<ILicensing>().Returns("get_CurrentLicense", LicenseType.Professional).Object;
        // Only DataManagementView is granted, and any other permission check answers false.
        var accessControl = new InterfaceFake<IAccessControlService>()
          .On("IsAllowed", args => (PermissionType)args[0] == PermissionType.DataManagementView)
          .Returns("get_Licensing", licensing).Object;
        using (var topology = new Jalvirio.Fdm.Common.TopologyService.TopologyService(database, null, accessControl))
        {
          var services = new InterfaceFake<IServiceManager>()
            .Returns("get_DatabaseService", database).Returns("get_TopologyService", topology)
            .Returns("get_AccessControlService", accessControl).Object;
          var host = new InterfaceFake<IPluginHost>()
            .Returns("get_Services", services).Returns("get_WindowManager", windowManager)
            .Returns("get_AccessControlService", accessControl).Object;

          new DataManagementPlugin().Initialize(host);
          // Clicking the plug-in's DataManagement item in the task pane opens its window as
          // dockManager's first control pane.
          var item = windowManager.GetTaskPaneGroup(TaskPaneGroup.DataManagement).Items["DataManagement.DataManagement"];
          windowManager.TaskPane.PerformClick(item);

          Control window = dockManager.ControlPanes[0].Control;
          Assert.IsType<DataManagementWindow>(window);
          // The plant tree sits somewhere among the window's nested controls, so every control is
          // walked and the first tree is taken.
          UltraTree tree = AllControls(window).OfType<UltraTree>().First();
          Assert.Contains("Boiler", Names(tree.Nodes));
        }
      }
    }

    /// <summary>
    /// Lists each node's plant-node name before the names under it, depth first. A chain Enterprise
    /// &gt; North &gt; Boiler &gt; Setup 1 gives those four in that order.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<string> Names(TreeNodesCollection nodes)
    {
      return nodes.Cast<UltraTreeNode>().SelectMany(n => new[] { ((IPlantNode)n.Tag).Name }.Concat(Names(n.Nodes)));
    }

    /// <summary>
    /// Yields the control itself, then all controls below it in depth-first order.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<Control> AllControls(Control control)
    {
      return new[] { control }.Concat(control.Controls.OfType<Control>().SelectMany(AllControls));
    }
  }
}
