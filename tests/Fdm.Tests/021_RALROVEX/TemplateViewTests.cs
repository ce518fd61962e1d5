/*
 * Checks that the template tree view lets a template be cut and pasted into another folder only in
 * edit mode with the toolbar. The view is backed by a template service that reads a faked database
 * layer. Refresh builds the service's tree first so the view has nodes to show. The same view is
 * then initialized twice, once per mode, and selection is driven through its embedded tree
 * control. The paste shows up both in the fake layer's rename-and-reparent call and in the
 * selected node's full path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Jalvirio.Fdm.Common.SharedUserInterfaces.TemplateView;
using Xunit;

namespace Fdm.Tests.SharedUserInterfaces
{
  public class TemplateViewTests
  {
    [Fact]
    public void EditModeMovesACutTemplateIntoTheChosenFolderWhileSelectModeCannotEdit()
    {
      // Rows mirror the raw template view, where parentRef points at the parent's id, so the tree
      // is All > Plant A > {Daily, Sub}. Only the template row carries a visualizationTemplateRef.
      var table = new DataTable();
      foreach (string column in new[] { "id", "name", "nodeType", "parentRef", "visualizationTemplateRef" })
      {
        table.Columns.Add(column, typeof(object));
      }
      table.Rows.Add(1, "All", (byte)TemplateNodeType.ALL, DBNull.Value, DBNull.Value);
      table.Rows.Add(2, "Plant A", (byte)TemplateNodeType.FolderNode, 1, DBNull.Value);
      table.Rows.Add(3, "Daily", (byte)TemplateNodeType.TemplateNode, 2, 30);
      table.Rows.Add(6, "Sub", (byte)TemplateNodeType.FolderNode, 2, DBNull.Value);

      // Collects each node handed to the layer's rename-and-reparent call, so the test can see
      // that the paste reached the database exactly once.
      var moved = new List<ITemplateNode>();
      var layer = new InterfaceFake<IStructuralDatabaseLayer>()
        .Returns("get_RawTemplateView", table)
        .On("UpdateTemplateNodeNameAndParent", args => { moved.Add((ITemplateNode)args[0]); return null; });
      var database = new InterfaceFake<IDatabaseService>()
        .Returns("get_IsDatabaseLayerAvailable", true)
        .Returns("get_StructuralDatabaseLayer", layer.Object);

      using (var service = new Jalvirio.Fdm.Common.TemplateService.TemplateService(database.Object, new InterfaceFake<IAccessControlService>().Object))
      using (var view = new TemplateView())
      {
        Assert.True(service.Refresh());
        var tree = view.Controls.OfType<UltraTree>().Single();

        view.Initialize(TemplateViewOperationModes.Default, service, database.Object, null);
        // Nodes.Single() is the All root, its first child is Plant A and Plant A's first child is
        // Daily, following the row order above.
        tree.Nodes.Single().Nodes.First().Nodes.First().Selected = true;
        Assert.Equal("Daily", view.SelectedTemplateNode.Name);
        // In Default mode a template can still be selected, but cut, delete and rename all stay
        // disabled.
        Assert.False(view.IsCutButtonEnabled || view.IsDeleteButtonEnabled || view.IsRenameButtonEnabled);

        view.Initialize(TemplateViewOperationModes.EditVisualizationTemplate | TemplateViewOperationModes.ShowToolbar, service, database.Object, null);
        tree.Nodes.Single().Nodes.First().Nodes.First().Selected = true;
        Assert.Equal("All\\Plant A\\Daily", view.SelectedTemplateNodeFullPath);
        // Cutting alone changes nothing in the layer; paste is only enabled once a folder is
        // chosen as the target.
        view.CutClick();
        tree.Nodes.Single().Nodes.First().Nodes.Single(n => n.Text == "Sub").Selected = true;
        Assert.True(view.IsPasteButtonEnabled);

        view.PasteClick();

        Assert.Equal("Daily", Assert.Single(moved).Name);
        Assert.Equal("All\\Plant A\\Sub\\Daily", view.SelectedTemplateNodeFullPath);
        // The moved node stays selected under its new parent, and the paste button is off again
        // afterwards.
        Assert.False(view.IsPasteButtonEnabled);
        view.Terminate();
      }
    }
  }
}
