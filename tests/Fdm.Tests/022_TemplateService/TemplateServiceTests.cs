/*
 * Checks the template service's rules for moving a tree node. It also checks that an allowed move
 * updates the in-memory tree, the database layer and the audit trail. A faked structural layer
 * feeds the template table, and Refresh builds the tree from it. CanMoveNode is then asked about
 * several source and target pairs, and one move is carried out. The fakes record what the service
 * writes: the nodes passed to the layer and the audit event types.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Common.Interfaces.TemplateService;
using Xunit;

namespace Fdm.Tests.TemplateServiceTests
{
  public class TemplateServiceTests
  {
    [Fact]
    public void TemplatesMoveOnlyIntoFoldersOutsideTheirOwnBranchAndTheMoveIsAudited()
    {
      // The tree is All > Plant A > {Daily (template 30), Sub} and All > Plant B > Daily (template
      // 31). Children keep row order, which the index lookups below rely on.
      var table = new DataTable();
      foreach (string column in new[] { "id", "name", "nodeType", "parentRef", "visualizationTemplateRef" })
      {
        table.Columns.Add(column, typeof(object));
      }
      table.Rows.Add(1, "All", (byte)TemplateNodeType.ALL, DBNull.Value, DBNull.Value);
      table.Rows.Add(2, "Plant A", (byte)TemplateNodeType.FolderNode, 1, DBNull.Value);
      table.Rows.Add(3, "Daily", (byte)TemplateNodeType.TemplateNode, 2, 30);
      table.Rows.Add(4, "Plant B", (byte)TemplateNodeType.FolderNode, 1, DBNull.Value);
      table.Rows.Add(5, "Daily", (byte)TemplateNodeType.TemplateNode, 4, 31);
      table.Rows.Add(6, "Sub", (byte)TemplateNodeType.FolderNode, 2, DBNull.Value);

      var moved = new List<ITemplateNode>();
      var layer = new InterfaceFake<IStructuralDatabaseLayer>()
        .Returns("get_RawTemplateView", table)
        .On("UpdateTemplateNodeNameAndParent", args => { moved.Add((ITemplateNode)args[0]); return null; });
      var database = new InterfaceFake<IDatabaseService>()
        .Returns("get_IsDatabaseLayerAvailable", true)
        .Returns("get_StructuralDatabaseLayer", layer.Object);
      var audited = new List<AuditTrailEventType>();
      // Collects the event type, the first argument of each audit call.
      var auditTrail = new InterfaceFake<IAuditTrailService>().On("CreateAuditTrailEvent", args => { audited.Add((AuditTrailEventType)args[0]); return null; });

      using (var service = new Jalvirio.Fdm.Common.TemplateService.TemplateService(database.Object, new InterfaceFake<IAccessControlService>().Object, auditTrail.Object))
      {
        Assert.True(service.Refresh());
        ITemplateNode plantA = service.RootNode.Children[0], plantB = service.RootNode.Children[1];
        ITemplateNode daily = plantA.Children[0], sub = plantA.Children[1];

        Assert.Equal(ChangePermission.Allowed, service.CanMoveNode(daily, sub));
        // Plant B already holds a node named Daily, and there the answer is
        // AllowedWithConfirmOverride rather than Allowed.
        Assert.Equal(ChangePermission.AllowedWithConfirmOverride, service.CanMoveNode(daily, plantB));
        // Refused targets are a template node, a folder inside the moved node's own branch and the
        // node's current parent. Any move of the root is refused as well.
        Assert.Equal(ChangePermission.NotAllowed, service.CanMoveNode(daily, plantB.Children[0]));
        Assert.Equal(ChangePermission.NotAllowed, service.CanMoveNode(plantA, sub));
        Assert.Equal(ChangePermission.NotAllowed, service.CanMoveNode(daily, plantA));
        Assert.Equal(ChangePermission.NotAllowed, service.CanMoveNode(service.RootNode, plantB));

        // One move changes the parent and both child lists. It writes the node through the layer
        // once and records a single audit event.
        Assert.True(service.MoveNode(daily, sub));
        Assert.Same(sub, daily.Parent);
        Assert.Contains(daily, sub.Children);
        Assert.DoesNotContain(daily, plantA.Children);
        Assert.Equal(new[] { daily }, moved);
        Assert.Equal(AuditTrailEventType.TemplateNodeMoved, Assert.Single(audited));
      }
    }
  }
}
