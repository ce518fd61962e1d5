/*
 * Tests the user administration plug-in in three ways: whether it adds its entry to the Extras
 * menu depending on the licence, that clicking that entry docks a window listing the users, and
 * how its user model queues changes and writes them on Save. The first two tests build toolbars
 * and host fakes around the plug-in's Initialize. The last drives UserModel directly over fakes
 * that log each service call in order, so its assertion checks both which calls are made and their
 * sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Jalvirio.Fdm.Common.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.AccessControlService;
using Jalvirio.Fdm.Common.Interfaces.AuditTrailService;
using Jalvirio.Fdm.Common.Interfaces.BusinessEntities;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabbedMdi;
using Jalvirio.Fdm.Common.SharedUserInterfaces;
using Jalvirio.Fdm.Plugin.UserAdministration;
using Jalvirio.Fdm.Plugin.UserAdministration.Model;
using Xunit;

namespace Fdm.Tests.UserAdministration
{
  public class UserAdministrationTests
  {
    /// <summary>
    /// Reports whether Initialize put exactly one tool into the Extras popup menu for a user who
    /// holds the user administration permission under the given licence.
    /// </summary>
    private static bool MenuEntryShownFor(LicenseType license)
    {
      // The control is only the window manager's invoke object.
      using (var invoker = new Control())
      {
        var toolbars = new UltraToolbarsManager();
        var extras = new PopupMenuTool("Extras");
        toolbars.Tools.Add(extras);
        var licensing = new InterfaceFake<ILicensing>().Returns("get_CurrentLicense", license).Object;
        var accessControl = new InterfaceFake<IAccessControlService>()
          .On("IsAllowed", args => (PermissionType)args[0] == PermissionType.UserAdministration)
          .Returns("get_Licensing", licensing).Object;
        var host = new InterfaceFake<IPluginHost>()
          .Returns("get_WindowManager", new InterfaceFake<IWindowManager>().Returns("get_InvokeObject", invoker).Object)
          .Returns("get_AccessControlService", accessControl)
          .Returns("get_ToolbarsManager", toolbars).Returns("get_ExtrasMenu", extras).Object;

        new UserAdministrationPlugin().Initialize(host);

        return extras.Tools.Count == 1;
      }
    }

    [Fact]
    public void TheUserAdministrationEntryNeedsTheLicenceThatAllowsIt()
    {
      // Demo is a licence that shows the entry and Professional one that hides it, although the
      // permission is granted in both.
      Assert.True(MenuEntryShownFor(LicenseType.Demo));
      Assert.False(MenuEntryShownFor(LicenseType.Professional));
    }

    [Fact]
    public void TheAdministratorOpensTheUserListFromTheExtrasMenu()
    {
      using (var form = new Form())
      {
        var toolbars = new UltraToolbarsManager();
        toolbars.Tools.Add(new TaskPaneTool("TaskPane"));
        var taskPaneToolbar = new UltraTaskPaneToolbar("TaskPane");
        toolbars.Toolbars.Add(taskPaneToolbar);
        taskPaneToolbar.Tools.AddTool("TaskPane");
        var extras = new PopupMenuTool("Extras");
        var view = new PopupMenuTool("View");
        toolbars.Tools.Add(extras);
        toolbars.Tools.Add(view);
        var mainMenu = new UltraToolbar("MainMenu");
        toolbars.Toolbars.Add(mainMenu);
        mainMenu.Tools.AddTool("Extras");
        mainMenu.Tools.AddTool("View");
        // The dock manager gets the form as host so the plug-in's window can be docked, and the
        // assertions below read it back through ControlPanes.
        var dockManager = new UltraDockManager { HostControl = form };
        var windowManager = new WindowManager(toolbars, dockManager, new UltraTabbedMdiManager(), new UltraStatusBar(), form);
        windowManager.Initialize();

        var users = new List<IUser>
        {
          new User { DatabaseId = 1, UserId = "admin", RealName = "Ada Admin", AccessRole = UserRoleType.Administrator, Enabled = true },
          new User { DatabaseId = 2, UserId = "op", RealName = "Otto Operator", AccessRole = UserRoleType.Operator, Enabled = true },
        };
        var licensing = new InterfaceFake<ILicensing>().Returns("get_CurrentLicense", LicenseType.Demo).Object;
        var accessControl = new InterfaceFake<IAccessControlService>()
          .Returns("IsAllowed", true).Returns("get_Licensing", licensing)
          .Returns("get_AllUsers", users).Returns("GetUserAccessRights", new List<int>()).Object;
        var topology = new InterfaceFake<Jalvirio.Fdm.Common.Interfaces.ITopologyService>().Object;
        var services = new InterfaceFake<Jalvirio.Fdm.Common.Interfaces.IServiceManager>()
          .Returns("get_AccessControlService", accessControl).Returns("get_TopologyService", topology)
          .Returns("get_DatabaseService", new InterfaceFake<IDatabaseService>().Object).Object;
        var host = new InterfaceFake<IPluginHost>()
          .Returns("get_Services", services).Returns("get_WindowManager", windowManager)
          .Returns("get_AccessControlService", accessControl)
          .Returns("get_ToolbarsManager", toolbars).Returns("get_ExtrasMenu", extras).Object;

        new UserAdministrationPlugin().Initialize(host);
        var button = extras.Tools[0];
        // OnToolClick is non-public on ToolBase, so reflection invokes it to raise the click as
        // the menu would.
        typeof(ToolBase).GetMethod("OnToolClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(button, null);

        // The window lists the users once it is shown.
        Control window = dockManager.ControlPanes[0].Control;
        form.Controls.Add(window);
        form.Show();
        // Single fails if the window holds no SelectUsers control or several of them.
        var grid = AllControls(window).OfType<SelectUsers>().Single();
        Assert.Equal(2, grid.UserCount);
        Assert.Equal("admin", grid.SelectedUser.UserId);
        // After the click the menu entry is disabled.
        Assert.False(button.SharedProps.Enabled);
      }
    }

    /// <summary>
    /// Yields the control followed by all its descendants depth-first, each parent before its
    /// children.
    /// </summary>
    private static IEnumerable<Control> AllControls(Control control)
    {
      return new[] { control }.Concat(control.Controls.OfType<Control>().SelectMany(AllControls));
    }

    [Fact]
    public void SavingWritesNewChangedAndDeletedUsersAndTheirPlantAccessRights()
    {
      // The stored users the model starts from: admin (id 1) is kept and updated, and old (id 2)
      // is deleted.
      var stored = new List<IUser>
      {
        new User { DatabaseId = 1, UserId = "admin", AccessRole = UserRoleType.Administrator },
        new User { DatabaseId = 2, UserId = "old" },
      };
      var calls = new List<string>();
      // Each handler logs the call with the user's UserId, and for UpdateUser its second argument
      // as well, then returns true as success.
      var accessControl = new InterfaceFake<IAccessControlService>()
        .Returns("get_AllUsers", stored)
        .Returns("GetUserAccessRights", new List<int> { 7 })
        .On("CreateUser", args => { calls.Add("create " + ((IUser)args[0]).UserId); return true; })
        .On("UpdateUser", args => { calls.Add("update " + ((IUser)args[0]).UserId + " " + args[1]); return true; })
        .On("RemoveUser", args => { calls.Add("remove " + ((IUser)args[0]).UserId); return true; }).Object;
      var structural = new InterfaceFake<IStructuralDatabaseLayer>()
        .On("RevokeUserFromTopology", args => { calls.Add("revoke " + ((IUser)args[0]).UserId); return null; })
        .On("AssignUserToTopology", args => { calls.Add("assign " + ((IUser)args[0]).UserId + " " + args[1]); return null; }).Object;
      var database = new InterfaceFake<IDatabaseService>().Returns("get_StructuralDatabaseLayer", structural).Object;
      var model = new UserModel(accessControl, database, null, new InterfaceFake<IAuditTrailService>().Object);

      var newUser = new User { UserId = "new" };
      model.AddUser(newUser);
      model.SetAccessRights(newUser, new List<int> { 3, 4 });
      // A user who is added and deleted before saving never reaches the database, so no call for
      // draft appears in the log.
      var discarded = new User { UserId = "draft" };
      model.AddUser(discarded);
      model.DeleteUser(discarded);
      model.DeleteUser(model.GetUserById("old"));
      var admin = model.GetUserById("admin");
      // Admin's rights are set to the 7 it already has from GetUserAccessRights, and the assertion
      // reads that list back; no revoke or assign call for admin appears after Save.
      model.SetAccessRights(admin, new List<int> { 7 });
      Assert.Equal(new[] { 7 }, model.GetAccessRights(admin));
      // The second argument reaches UpdateUser unchanged and is logged as True in the expected
      // calls.
      model.UpdateUser(admin, true);
      Assert.True(model.IsSaveNecessary);
      Assert.True(model.ContainsAdminUser);

      model.Save();

      // The expected order is removals first, then creations, then updates, and only afterwards
      // the access rights of the new user, revoked once and then assigned for each of 3 and 4.
      Assert.Equal(new[] { "remove old", "create new", "update admin True", "revoke new", "assign new 3", "assign new 4" }, calls);
      Assert.False(model.IsSaveNecessary);
      // After saving, the model's users are the kept admin and the created new user; old and draft
      // are gone.
      Assert.Equal(new[] { "admin", "new" }, model.Users.Select(u => u.UserId));
    }
  }
}
